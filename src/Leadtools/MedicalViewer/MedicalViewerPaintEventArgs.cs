/*
 * Adds the cell and sub-cell indexes to the standard paint arguments, whose base keeps the
 * graphics object and the clip rectangle.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This class provides arguments for the Paint events
   /// </summary>
   public class MedicalViewerPaintEventArgs : PaintEventArgs
   {
      #region Private Data

      int _cellIndex;
      int _subCellIndex;

      #endregion

      #region Constructors And Destructors

      public MedicalViewerPaintEventArgs(Graphics graphics, Rectangle clipRectangle, int cellIndex, int subCellIndex)
         : base(graphics, clipRectangle)
      {
         // If the body throws, the base arguments are disposed before the exception is rethrown
         // with its original stack, so a half-built object does not keep base resources.
         try
         {
            _cellIndex = cellIndex;
            _subCellIndex = subCellIndex;
         }
         catch
         {
            base.Dispose(true);
            throw;
         }
      }
      #endregion

      #region Public

      public int CellIndex
      {
         get { return _cellIndex; }
      }

      public int SubCellIndex
      {
         get { return _subCellIndex; }
      }

      #endregion
   }
}

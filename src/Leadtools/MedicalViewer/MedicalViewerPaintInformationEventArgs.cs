/*
 * Paint arguments for a cell that add the cell and sub-cell indexes, the image rectangle and a
 * writable Draw flag. Draw starts true, so a handler can set it to false and the raising code can
 * read that choice back.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This class provides arguments for the Paint events
   /// </summary>
   public class MedicalViewerPaintInformationEventArgs : PaintEventArgs
   {
      #region Private Data

      int _cellIndex;
      int _subCellIndex;
      Rectangle _imageRectangle;
      bool _draw;

      #endregion

      #region Constructors And Destructors

      public MedicalViewerPaintInformationEventArgs(Graphics graphics, Rectangle rectangle, Rectangle imageRectangle, int cellIndex, int subCellIndex)
         : base(graphics, rectangle)
      {
         // If field setup throws, the base paint arguments are disposed and the exception is
         // rethrown unchanged, so the caller never receives a partly built object.
         try
         {
            _cellIndex = cellIndex;
            _subCellIndex = subCellIndex;
            _imageRectangle = imageRectangle;
            _draw = true;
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

      public Rectangle ImageRectangle
      {
         get { return _imageRectangle; }
      }

      public bool Draw
      {
         get { return _draw; }
         set { _draw = value; }
      }
      #endregion
   }
}

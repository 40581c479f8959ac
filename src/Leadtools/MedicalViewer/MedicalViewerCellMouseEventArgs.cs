/*
 * Extends the standard mouse arguments with the cell and sub-cell the event belongs to, plus two
 * rectangles: the cell rectangle and the image rectangle. Button, clicks, position and wheel delta
 * go straight to the MouseEventArgs base. The extra values are read-only after construction.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This area provides arguments for the  CellMouse events
   /// </summary>
   public class MedicalViewerCellMouseEventArgs : MouseEventArgs
   {
      #region Private Data

      int _cellIndex;
      int _subCellIndex;
      Rectangle _rectangle;
      Rectangle _imageRectangle;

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

      public Rectangle Rectangle
      {
         get { return _rectangle; }
      }

      public Rectangle ImageRectangle
      {
         get { return _imageRectangle; }
      }
      #endregion

      #region Constructors And Destructors

      public MedicalViewerCellMouseEventArgs(int cellIndex, int subCellIndex, Rectangle rectangle, Rectangle imageRectangle, 
          MouseButtons button, int clicks, int x, int y, int delta) : base(button, clicks, x, y, delta)
      {
         _cellIndex = cellIndex;
         _subCellIndex = subCellIndex;
         _rectangle = rectangle;
         // Rectangle is a struct, so both rectangles are stored as copies and later changes to the
         // caller's variables do not reach these arguments.
         _imageRectangle = imageRectangle;
      }
      #endregion
   }
}

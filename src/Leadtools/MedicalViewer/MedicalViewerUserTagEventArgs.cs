/*
 * Paint arguments for drawing user tags; they add only the cell index to the graphics and clip
 * rectangle kept by the PaintEventArgs base.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This class provides arguments for the UserTagPaint events
   /// </summary>
   public class MedicalViewerUserTagEventArgs : PaintEventArgs
   {
      #region Private Data

      int _cellIndex;

      #endregion

      #region Constructors and Destructors

      public MedicalViewerUserTagEventArgs(Graphics graphics, Rectangle clipRectangle, int cellIndex)
         : base(graphics, clipRectangle)
      {
         // On failure the base is disposed and the exception rethrown, the same pattern as the
         // other paint argument classes.
         try
         {
            _cellIndex = cellIndex;

         }
         catch
         {
            base.Dispose(true);
            throw;
         }
      }

      #endregion

      #region Public
      /// <summary>
      /// Gets the cell index.
      /// </summary>

      public int CellIndex
      {
         get { return _cellIndex; }
      }
      #endregion
   }
}

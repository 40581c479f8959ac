/*
 * Extends the standard mouse arguments with an array of raster images and the ID of the action
 * that raised the event. Unlike the key variant, it has no cell index. The images array is stored
 * by reference.
 */
using System.Linq;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This are the events arguments needed by the mouse events trigerred from the action.
   /// </summary>
   public class MedicalViewerMouseEventArgs : MouseEventArgs
   {
      #region Private Data

      RasterImage[] _images;
      int _actionID;

      #endregion

      #region Constructors and Destructors
      public MedicalViewerMouseEventArgs(RasterImage[] images, int actionID, MouseButtons button, int clicks, int x, int y, int delta)
         : base(button, clicks, x, y, delta)
      {
         _images = images;
         _actionID = actionID;
      }
      #endregion

      #region Public
      public RasterImage[] Images
      {
         get { return _images; }
      }

      public int ActionID
      {
         get { return _actionID; }
      }
      #endregion
   }
}

/*
 * Extends the standard key arguments with a cell index, an array of raster images and the numeric
 * ID of the action that raised the key event. The key data goes to the KeyEventArgs base, which
 * derives the key code and modifiers from it.
 */
using System.Linq;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This are the events arguments needed by the key events trigerred from the action.
   /// </summary>
   public class MedicalViewerKeyEventArgs : KeyEventArgs
   {
      #region Private Data

      int _cellIndex;
      RasterImage[] _images;
      int _actionID;

      #endregion

      #region Constructors and Destructors

      public MedicalViewerKeyEventArgs(int cellIndex, RasterImage[] images, int actionID, Keys keyData)
         : base(keyData)
      {
         _cellIndex = cellIndex;
         // The images array is stored by reference, not copied.
         _images = images;
         _actionID = actionID;
      }
      #endregion

      #region Public

      public int CellIndex
      {
         get { return _cellIndex; }
      }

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

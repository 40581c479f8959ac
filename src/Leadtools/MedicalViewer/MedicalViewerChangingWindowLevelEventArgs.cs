/*
 * Reports a window-level change for one sub-cell as new and old values of width and center, so a
 * handler sees both the new values and the ones they replace. Every value is set once in the
 * constructor.
 */
using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This class provides arguments for the ratio contrast events
   /// </summary>
   public class MedicalViewerChangingWindowLevelEventArgs : EventArgs
   {
      #region Private Data

      int _subCellIndex;
      int _width;
      int _oldWidth;
      int _center;
      int _oldCenter;
      #endregion

      #region Public

      public int SubCellIndex
      {
         get { return _subCellIndex; }
      }

      public int Width
      {
         get { return _width; }
      }

      public int OldWidth
      {
         get { return _oldWidth; }
      }

      public int Center
      {
         get { return _center; }
      }

      public int OldCenter
      {
         get { return _oldCenter; }
      }
      #endregion

      #region Constructors And Destructors

      /// <summary>
      /// The parameters alternate new and old: width, old width, center, old center. Because all of
      /// them are int, a swapped argument still compiles.
      /// </summary>
      public MedicalViewerChangingWindowLevelEventArgs(int subCellIndex, int width, int oldWidth, int center, int oldCenter)
         : base()
      {
         _subCellIndex = subCellIndex;
         _width = width;
         _center = center;
         _oldWidth = oldWidth;
         _oldCenter = oldCenter;
      }
      #endregion
   }
}

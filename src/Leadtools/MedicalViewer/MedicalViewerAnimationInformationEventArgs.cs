using System;

namespace Leadtools.MedicalViewer
{
   public class MedicalViewerAnimationInformationEventArgs : EventArgs
   {
      #region Private Data

      int _cellIndex;

      #endregion

      #region Constructors And Destructors


      /// <summary>
      /// Carries only the index of the cell concerned.
      /// </summary>
      public MedicalViewerAnimationInformationEventArgs(int cellIndex)
      {
         _cellIndex = cellIndex;
      }
      #endregion

      #region Public

      /// <summary>
      /// Gets the cell index for which the animation is created
      /// </summary>
      public int CellIndex
      {
         get { return _cellIndex; }
      }
      #endregion
   }
}

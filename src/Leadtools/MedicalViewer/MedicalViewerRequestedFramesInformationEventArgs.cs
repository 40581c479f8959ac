/*
 * Carries a cell index and the array of frame indexes being requested for that cell, both
 * read-only.
 */
using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This area provides arguments for the event MedicalViewerRequestedFramesInformationEventArgs
   /// </summary>
   public class MedicalViewerRequestedFramesInformationEventArgs : EventArgs
   {
      #region Private Data

      int _cellIndex;
      int[] _frameIndexes;

      #endregion

      #region Public

      public int CellIndex
      {
         get { return _cellIndex; }
      }

      public int[] RequestedFramesIndexes
      {
         get { return _frameIndexes; }
      }

      #endregion

      #region Constructors and Destructors

      public MedicalViewerRequestedFramesInformationEventArgs(int cellIndex, int[] requestedFramesIndexes)
         : base()
      {
         _cellIndex = cellIndex;
         // The array is kept by reference with no copy or null check, so handlers see and can
         // change the exact array the caller passed.
         _frameIndexes = requestedFramesIndexes;
      }
      #endregion
   }
}

/*
 * Tells handlers which frames of a cell have been loaded, as a cell index plus an array of frame
 * indexes.
 */
using System;


namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This area provides arguments for the event FramesLoaded
   /// </summary>
   public class MedicalViewerFramesLoadedEventArgs : EventArgs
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

      public int[] FramesLoadedIndexes
      {
         get { return _frameIndexes; }
      }      
      
      #endregion

      #region Constructors and Destructors

      public MedicalViewerFramesLoadedEventArgs(int cellIndex, int[] framesLoadedIndexes)
         : base()
      {
         _cellIndex = cellIndex;
         // The array reference is kept as passed and not cloned, unlike the delete arguments, so
         // the caller and the handlers share one array.
         _frameIndexes = framesLoadedIndexes;
      }
      #endregion
   }
}

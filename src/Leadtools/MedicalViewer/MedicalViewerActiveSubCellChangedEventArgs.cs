/*
 * Carries one change of the active sub-cell in a cell: the cell index, the newly active sub-cell
 * index and the one active before it. All three are set once by the constructor and are read-only
 * afterwards.
 */
using System;

namespace Leadtools.MedicalViewer
{
   public class MedicalViewerActiveSubCellChangedEventArgs : EventArgs
   {
      #region Private Data

      int _cellIndex;
      int _subCellIndex;
      int _previousSubCellIndex;

      #endregion

      #region Constructors and Destructors

      public MedicalViewerActiveSubCellChangedEventArgs(int cellIndex, int subCellIndex, int previousSubCellIndex)
      {
         _cellIndex = cellIndex;
         _subCellIndex = subCellIndex;
         _previousSubCellIndex = previousSubCellIndex;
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

      /// <summary>
      /// The sub-cell that was active before the change, so a handler can compare it with
      /// SubCellIndex.
      /// </summary>
      public int PreviousSubCellIndex
      {
         get { return _previousSubCellIndex; }
      }
      #endregion
   }
}

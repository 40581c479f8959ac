using System;

namespace Leadtools.MedicalViewer
{
	/// <summary>
	/// A class that contains data associated with a MedicalViewerSelectedCellsChanged event.
	/// </summary>
	public class MedicalViewerSelectedCellsChangedEventArgs : EventArgs
	{
      private int _cellIndex;
      private int[] _selectedCellsIndexes;
      /// <summary>
      /// Constructs a new MedicalViewerSelectedCellsChangedEventArgs
      /// </summary>
      public MedicalViewerSelectedCellsChangedEventArgs(int cellIndex, int[] selectedCellsIndexes)
      {
         this._cellIndex = cellIndex;
         // The array is stored as given, not copied, so changes by the caller show through
         // SelectedCellsIndexes.
         this._selectedCellsIndexes = selectedCellsIndexes;
      }
      /// <summary>
      /// The cell index of the cell that cause SelectedCellsChanged event
      /// </summary>
      public int CellIndex
      {
         get
         {
            return this._cellIndex;
         }
      }
      /// <summary>
      /// The indexes of the selected cells
      /// </summary>
      public int[] SelectedCellsIndexes
      {
         get
         {
            return this._selectedCellsIndexes;
         }
      }
   }
}

/*
 * Wraps the standard drag-and-drop arguments with the cell and sub-cell indexes and a reference to
 * the cell object. The data, key state, position and effects pass unchanged to the DragEventArgs
 * base.
 */
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   public class MedicalViewerDragEventArgs : DragEventArgs 
   {
      #region Private Data

      int _cellIndex;
      int _subCellIndex;
      MedicalViewerBaseCell _cell;

      #endregion

      #region Constructors And Destructors

      public MedicalViewerDragEventArgs(MedicalViewerBaseCell cell, int cellIndex, int subCellIndex, IDataObject data, int keyState, int x, int y, DragDropEffects allowedEffect, DragDropEffects effect) : base(data, keyState, x, y, allowedEffect, effect)
      {
         _cell = cell ;
         _cellIndex = cellIndex;
         // The indexes are copied as given; nothing checks them against the cell.
         _subCellIndex = subCellIndex;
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

      #endregion
   }
}

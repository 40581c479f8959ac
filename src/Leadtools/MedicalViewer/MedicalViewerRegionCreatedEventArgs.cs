/*
 * Reports a region event for a cell and sub-cell with a GDI+ Region object and a state value. All
 * of these are fixed at construction and read-only.
 */
using System;
using System.Drawing;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This class provides arguments for the RegionCreated event
   /// </summary>
   public class MedicalViewerRegionCreatedEventArgs : EventArgs
   {
      #region Private Data

      Region _region;
      int _cellIndex;
      int _subCellIndex;
      MedicalViewerRegionState _state;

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

      public Region Region
      {
         get { return _region; }
      }

      public MedicalViewerRegionState State
      {
         get { return _state; }
      }
      #endregion

      #region Constructors And Destructors

      public MedicalViewerRegionCreatedEventArgs(Region region, int cellIndex, int subCellIndex, MedicalViewerRegionState state)
      {
         // The Region is stored by reference, not copied, so disposing it in a handler also
         // affects the raising code's object.
         _region = region;
         _cellIndex = cellIndex;
         _subCellIndex = subCellIndex;
         _state = state;
      }
      #endregion
   }
}

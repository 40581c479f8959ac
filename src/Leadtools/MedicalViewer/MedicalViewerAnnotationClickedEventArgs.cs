/*
 * Describes a click on an annotation: the cell and sub-cell that were hit, the click position and
 * the viewer's own mouse-button value. All of these are fixed by the constructor and exposed
 * read-only.
 */
using System;

namespace Leadtools.MedicalViewer
{
   public class MedicalViewerAnnotationClickedEventArgs : EventArgs
   {
      #region Private Data

      int _cellIndex;
      int _subCellIndex;
      /// <summary>
      /// X and Y are plain integers kept exactly as the caller passes them; no conversion between
      /// coordinate spaces happens here.
      /// </summary>
      int _x;
      int _y;
      MedicalViewerMouseButtons _mouseButton;

      #endregion

      #region Constructors and Destructors

      public MedicalViewerAnnotationClickedEventArgs(int cellIndex, int subCellIndex, int x, int y, MedicalViewerMouseButtons mouseButton)
      {
         _cellIndex = cellIndex;
         _subCellIndex = subCellIndex;
         _mouseButton = mouseButton;
         _x = x;
         _y = y;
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

      public int X
      {
         get { return _x; }
      }

      public int Y
      {
         get { return _y; }
      }

      public MedicalViewerMouseButtons Button
      {
         get { return _mouseButton; }
      }
      #endregion
   }
}

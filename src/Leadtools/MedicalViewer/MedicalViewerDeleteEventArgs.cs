/*
 * Lists the cells about to be deleted and lets a handler cancel the deletion by setting Delete to
 * false; the flag starts true.
 */
using System;
using System.Runtime.InteropServices;

namespace Leadtools.MedicalViewer
{
   public class MedicalViewerDeleteEventArgs : EventArgs
   {
      #region Private Data

      int[] _cellIndexes;
      bool _delete = true;

      #endregion

      #region Constructors and Destructors

      public MedicalViewerDeleteEventArgs(int[] cellIndexes)
      {
         _delete = true;
         // The array is cloned, so later changes the caller makes do not alter this list; a null
         // argument throws here.
         _cellIndexes = (int[])cellIndexes.Clone();
      }

      #endregion

      #region Public

      public int[] CellIndexes
      {
         get { return _cellIndexes; }
      }

      public bool Delete
      {
         get { return _delete; }
         set { _delete = value; }
      }
      #endregion
   }
}

/*
 * Packages one annotation change for handlers: the sub-cell index, the annotation object involved
 * and the kind of change. These are set once in the constructor and can only be read afterwards.
 * Unlike the clicked and created arguments, it carries no cell index.
 */
using System;
using Leadtools.Annotations.Engine;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This class provides arguments for the annotation changed event
   /// </summary>
   public class MedicalViewerAnnotationChangedEventArgs : EventArgs
   {
      #region Private Data

      MedicalViewerAnnotationChangeType _changeType;
      int _subCellIndex;
      AnnObject _annObject;

      #endregion

      #region Constructors and Destructors

      public MedicalViewerAnnotationChangedEventArgs(int subCellIndex, AnnObject annObject, MedicalViewerAnnotationChangeType changeType)
      {
         _changeType = changeType;
         _subCellIndex = subCellIndex;
         // The annotation reference is stored as given with no null check, so Object may return
         // null.
         _annObject = annObject;
      }

      #endregion

      #region Public

      public int SubCellIndex
      {
         get { return _subCellIndex; }
      }

      public AnnObject Object
      {
         get { return _annObject; }
      }

      public MedicalViewerAnnotationChangeType ChangeType
      {
         get { return _changeType; }
      }
      #endregion
   }
}

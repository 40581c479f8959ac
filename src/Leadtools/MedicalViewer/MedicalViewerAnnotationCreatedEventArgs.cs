/*
 * Reports a newly created annotation with its cell and sub-cell indexes, its action type and, when
 * one exists, the annotation object. There are two constructors, and the shorter one leaves the
 * object unset.
 */
using System;
using Leadtools.Annotations.Engine;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This class provides arguments for the annotation created event
   /// </summary>
   public class MedicalViewerAnnotationCreatedEventArgs : EventArgs
   {
      #region Private Data

      int _cellIndex;
      int _subCellIndex;
      MedicalViewerActionType _annotationType;
      AnnObject _annObject;

      #endregion

      #region Constructors and Destructors

      public MedicalViewerAnnotationCreatedEventArgs(int cellIndex, int subCellIndex,
                                                     MedicalViewerActionType annotationType, AnnObject annObject)
      {
         _cellIndex = cellIndex;
         _subCellIndex = subCellIndex;
         _annotationType = annotationType;
         _annObject = annObject;
      }

      /// <summary>
      /// Unlike the four-argument constructor, this one never assigns _annObject, so the field
      /// keeps its default of null.
      /// </summary>
      public MedicalViewerAnnotationCreatedEventArgs(int cellIndex, int subCellIndex,
                                                     MedicalViewerActionType annotationType)
      {
         _cellIndex = cellIndex;
         _subCellIndex = subCellIndex;
         _annotationType = annotationType;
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

      public MedicalViewerActionType AnnotationType
      {
         get { return _annotationType; }
      }

      /// <summary>
      /// Returns null when the three-argument constructor built these arguments, so handlers must
      /// check it before use.
      /// </summary>
      public AnnObject Object
      {
         get { return _annObject; }
      }
      #endregion
   }
}

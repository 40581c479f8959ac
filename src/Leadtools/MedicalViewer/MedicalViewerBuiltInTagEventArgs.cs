/*
 * Carries the text of a built-in tag for one sub-cell together with the tag type. TagType and
 * SubCellIndex are read-only, but Text has a setter, so the raising code can read back any text a
 * handler assigns.
 */
using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This class provides arguments for the BuiltInTagModifying events
   /// </summary>
   public class MedicalViewerBuiltInTagEventArgs : EventArgs
   {
      #region Private Data

      string _text;
      MedicalViewerTagType _tagType;
      int _subCellIndex;

      #endregion

      #region Public

      public string Text
      {
         get { return _text; }
         set { _text = value; }
      }

      public MedicalViewerTagType TagType
      {
         get { return _tagType; }
      }

      public int SubCellIndex
      {
         get { return _subCellIndex; }
      }
      #endregion

      #region Constructors And Destructors

      public MedicalViewerBuiltInTagEventArgs(int subCellIndex, MedicalViewerTagType tagType, string text)
      {
         _text = text;
         _tagType = tagType;
         _subCellIndex = subCellIndex;
      }
      #endregion
   }
}

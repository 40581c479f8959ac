using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This class contains the hotspot attributes/properties that can be changed at run-time and run-level.
   /// </summary>
   public class MedicalViewerAnnotationAttributes
   {
      #region Data Members

      MedicalViewerActionType _type;

      #endregion Data Members

      #region ctors/Dtor

      /// <summary>
      /// Type starts as None and changes only through the internal SetType.
      /// </summary>
      public MedicalViewerAnnotationAttributes()
      {
         _type = MedicalViewerActionType.None;
      }

      #endregion

      #region Internal

      internal void SetType(MedicalViewerActionType type)
      {
         _type = type;
      }
      #endregion

      #region Public

      public MedicalViewerActionType Type
      {
         get { return _type; }
      }

      #endregion
   }
}

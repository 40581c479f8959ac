/*
 * Holds a scale value for an action built on the shared action base and records where that action
 * applies. The constructors that take a value, and the Scale setter, add cell level to the
 * applying level. The full constructor assigns both levels.
 */
using System;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// MedicalViewerScale action class.
   /// </summary>
   public class MedicalViewerScale : MedicalViewerCommonActions
   {
      #region Internal members

      private Int32 _scale;

      #endregion

      #region Constructor / Destructor

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerScale(Int32 scale, Int32 sensitivity,
                                Boolean circularMouseMove, Cursor cursor)
         : base(sensitivity, circularMouseMove, cursor)
      {
         // Assignment replaces the base constructor's level with both levels.
         ActionApplyingLevel = MedicalViewerApplyingLevel.Both;
         _scale = scale;
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerScale(Int32 scale)
         : base()
      {
         // OR keeps the base constructor's level and adds cell level.
         ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
         _scale = scale;
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerScale()
         : base()
      {
         // This constructor falls back to 100 and, unlike the others, leaves the applying level as
         // the base set it.
         _scale = 100;
      }
      #endregion

      #region Public Properties

      /// <summary>
      /// Gets and sets the scale value.
      /// </summary>
      public Int32 Scale
      {
         get { return _scale; }
         set
         {
            // Cell level is only ever added here, never cleared.
            ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
            _scale = value;
         }
      }

      #endregion
   }
}

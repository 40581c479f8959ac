/*
 * Holds an alpha value for an action built on the shared action base and records where that action
 * applies. The constructors that take a value, and the Alpha setter, add cell level to the
 * applying level. The full constructor assigns both levels outright.
 */
using System;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// MedicalViewerAlpha action class
   /// </summary>
   public class MedicalViewerAlpha : MedicalViewerCommonActions
   {
      #region Internal Members

      private Int32 _alpha;

      #endregion

      #region Constructor & Destructor

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerAlpha(Int32 alpha, Int32 sensitivity, Boolean circularMouseMove, Cursor cursor)
         : base(sensitivity, circularMouseMove, cursor)
      {
         // Plain assignment replaces whatever level the base constructor chose with both levels.
         ActionApplyingLevel = MedicalViewerApplyingLevel.Both;
         _alpha = alpha;
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerAlpha(Int32 alpha)
         : base()
      {
         // The OR keeps the level the base constructor set and adds cell level to it. The
         // parameterless constructor adds nothing.
         ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
         _alpha = alpha;
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerAlpha()
         : base()
      {
         _alpha = 0;
      }

      #endregion

      #region public Properties

      /// <summary>
      /// Gets and sets the alpha value.
      /// </summary>
      public Int32 Alpha
      {
         get { return _alpha; }
         set
         {
            // Setting Alpha only ever adds cell level, even when the value is unchanged. A viewer
            // level set earlier stays.
            ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
            _alpha = value;
         }
      }
      #endregion
   }
}

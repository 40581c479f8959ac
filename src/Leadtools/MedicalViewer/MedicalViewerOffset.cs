using System;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// MedicalViewerOffset action class
   /// </summary>
   public class MedicalViewerOffset : MedicalViewerCommonActions
   {
      #region Internal Members

      private Int32 _x;
      private Int32 _y;

      #endregion

      #region Constructor & Destructor


      /// <summary>
      /// Constructor.
      /// </summary>
      public MedicalViewerOffset(Int32 x, Int32 y, Int32 sensitivity, Boolean circularMouseMove, Cursor cursor)
         : base(sensitivity, circularMouseMove, cursor)
      {
         // The full overload applies at both levels, replacing the level chosen by the base
         // constructor.
         ActionApplyingLevel = MedicalViewerApplyingLevel.Both;
         _x = x;
         _y = y;
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      public MedicalViewerOffset(Int32 x, Int32 y)
         : base()
      {
         // Adds cell level without dropping any level already set by the base.
         ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
         _x = x;
         _y = y;
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerOffset()
         : base()
      {
         // A zero offset adds no applying level; setting X or Y later adds cell level.
         _x = 0;
         _y = 0;
      }
      #endregion

      #region public Properties

      /// <summary>
      /// Gets and sets the X of Offset.
      /// </summary>
      public Int32 X
      {
         get { return _x; }
         set
         {
            // X and Y each add the cell-level flag on their own, so setting either one is enough
            // to mark the offset.
            ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
            _x = value;
         }
      }

      /// <summary>
      /// Gets and sets the Y of Offset.
      /// </summary>
      public Int32 Y
      {
         get { return _y; }
         set
         {
            ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
            _y = value;
         }
      }
      #endregion
   }
}

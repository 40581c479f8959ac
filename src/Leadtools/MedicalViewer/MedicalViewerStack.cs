/*
 * Holds a scroll value and an active sub-cell index for a stack action built on the shared action
 * base. Setting either property adds cell level to the applying level. The full constructor
 * assigns both levels. The two-value constructor adds cell level to whatever the base chose, and
 * the parameterless one leaves that level untouched.
 */
using System;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// MedicalViewerStack action class.
   /// </summary>
   public class MedicalViewerStack : MedicalViewerCommonActions
   {
      #region Internal Members

      private Int32 _scrollValue;
      private Int32 _activeSubCell;

      #endregion

      #region Constructor & Destructor


      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerStack(Int32 scrollValue, Int32 activeSubCell, Int32 sensitivity,
                                Boolean circularMouseMove, Cursor cursor)
         : base(sensitivity, circularMouseMove, cursor)
      {
         // Assignment replaces the level the base constructor set.
         ActionApplyingLevel = MedicalViewerApplyingLevel.Both;
         _scrollValue = scrollValue;
         _activeSubCell = activeSubCell;
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerStack(Int32 scrollValue, Int32 activeSubCell)
         : base()
      {
         // The OR adds cell level and keeps any level already present.
         ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
         _scrollValue = scrollValue;
         _activeSubCell = activeSubCell;
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerStack()
         : base()
      {
         // Both values start at zero, and no level change is made.
         _scrollValue = 0;
         _activeSubCell = 0;
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// Gets and sets the scroll value.
      /// </summary>
      public Int32 ScrollValue
      {
         get { return _scrollValue; }
         set
         {
            // The flag is added even when the same value is set again. Repeated sets leave the
            // flags as they are, since OR-ing the same bit changes nothing.
            ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
            _scrollValue = value;
         }
      }

      /// <summary>
      /// Gets and sets the active subcell.
      /// </summary>
      public Int32 ActiveSubCell
      {
         get { return _activeSubCell; }
         set
         {
            // Like ScrollValue, any assignment marks the action for cell level. No range check is
            // made against the number of sub-cells.
            ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
            _activeSubCell = value;
         }
      }

      #endregion
   }
}

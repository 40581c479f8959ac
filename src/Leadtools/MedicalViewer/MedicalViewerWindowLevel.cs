/*
 * Holds window-level settings (start and end colors, width, center and lookup table type) plus a
 * relative-sensitivity switch for an action on the shared action base. Each setter records where a
 * change applies. Changes to the colors, width, center or table add cell level, while
 * RelativeSensitivity adds viewer level instead. The constructors differ in how they set the
 * applying level: the parameterless one leaves the base's choice, the value constructor assigns
 * cell level alone, and the full one assigns both levels.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Leadtools;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// MedicalViewerWindowLevel action class.
   /// </summary>
   public class MedicalViewerWindowLevel : MedicalViewerCommonActions
   {
      #region Internal Members

      private Color _startColor;
      private Color _endColor;
      private Int32 _width;
      private Int32 _center;
      /// <summary>
      /// This starts false in each constructor, and only the RelativeSensitivity property changes
      /// it.
      /// </summary>
      private Boolean _relativeSensitivity;
      private MedicalViewerLookupTableType _lookupTableType;

      #endregion

      #region Constructor & Destructor

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerWindowLevel()
         : base()
      {
         // The defaults map from opaque black to opaque white, with width 1, center 0 and an
         // exponential table.
         _startColor = Color.FromArgb(255, 0, 0, 0);
         _endColor = Color.FromArgb(255, 255, 255, 255);
         _width = 1;
         _center = 0;
         _lookupTableType = MedicalViewerLookupTableType.Exponential;
         _relativeSensitivity = false;
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerWindowLevel(Color startColor, Color endColor, Int32 width, Int32 center, MedicalViewerLookupTableType lookupTableType)
         : base()
      {
         // Plain assignment replaces any level set by the base constructor with cell level alone.
         // The value constructors of the other action classes OR the level in instead.
         ActionApplyingLevel = MedicalViewerApplyingLevel.CellLevel;
         _startColor = startColor;
         _endColor = endColor;
         _width = width;
         _center = center;
         _lookupTableType = lookupTableType;
         _relativeSensitivity = false;
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      public MedicalViewerWindowLevel(Color startColor, Color endColor, Int32 width, Int32 center,
         MedicalViewerLookupTableType lookupTableType, Int32 sensitivity, Boolean circularMouseMove, Cursor cursor)
         : base(sensitivity, circularMouseMove, cursor)
      {
         // This constructor takes sensitivity, mouse mode and cursor, and assigns both levels.
         ActionApplyingLevel = MedicalViewerApplyingLevel.Both;
         _startColor = startColor;
         _endColor = endColor;
         _width = width;
         _center = center;
         _lookupTableType = lookupTableType;
         _relativeSensitivity = false;
      }
      #endregion

      #region public Properties

      /// <summary>
      /// Gets and sets the start color.
      /// </summary>
      public Color StartColor
      {
         get { return _startColor; }
         set
         {
            ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
            _startColor = value;
         }
      }

      /// <summary>
      /// Gets and sets the end color.
      /// </summary>
      public Color EndColor
      {
         get { return _endColor; }
         set
         {
            ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
            _endColor = value;
         }
      }

      /// <summary>
      /// Gets and sets the width.
      /// </summary>
      public Int32 Width
      {
         get { return _width; }
         set
         {
            ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
            // Any Int32 is stored as given, with no check against zero or a negative width.
            _width = value;
         }
      }

      /// <summary>
      /// Gets and sets the center.
      /// </summary>
      public Int32 Center
      {
         get { return _center; }
         set
         {
            ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
            // The center is stored as given, with no range check against the width.
            _center = value;
         }
      }

      /// <summary>
      /// Gets and sets the lookup table type.
      /// </summary>
      public MedicalViewerLookupTableType LookupTableType
      {
         get { return _lookupTableType; }
         set
         {
            ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
            _lookupTableType = value;
         }
      }

      /// <summary>
      /// Gets and sets the RelativeSensitivity.
      /// </summary>
      public Boolean RelativeSensitivity
      {
         get { return _relativeSensitivity; }
         set
         {
            // Unlike the other setters, this one adds viewer level, so changing the switch marks
            // the action for the viewer rather than for cell level.
            ActionApplyingLevel |= MedicalViewerApplyingLevel.ViewerLevel;
            _relativeSensitivity = value;
         }
      }
      #endregion
   }
}

using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// The actions a cell can bind to a mouse button or key. The values are the engine's action
   /// numbers: annotation actions are 7 to 13 and 32 to 52, values above 100 are custom actions.
   /// </summary>
   public enum MedicalViewerActionType
   {
      None = 0,
      WindowLevel = 1,
      Scale = 2,
      Offset = 3,
      Stack = 4,
      MagnifyGlass = 5,
      Alpha = 6,
      AnnotationRuler = 7,
      AnnotationAngle = 8,
      AnnotationText = 9,
      AnnotationArrow = 10,
      AnnotationRectangle = 11,
      AnnotationEllipse = 12,
      AnnotationHilite = 13,
      RectangleRegion = 14,
      EllipseRegion = 15,
      FreeHandRegion = 16,
      PolygonRegion = 17,
      MagicWandRegion = 18,
      ColorRangeRegion = 19,
      CircleRegion = 20,
      SquareRegion = 21,
      NudgeTool = 22,
      ShrinkTool = 23,
      CutPlane = 24,
      DoubleCutPlane = 25,
      AnnotationLine = 32,
      AnnotationPolyline = 33,
      AnnotationPolygon = 34,
      AnnotationCurve = 35,
      AnnotationClosedCurve = 36,
      AnnotationTextPointer = 37,
      AnnotationFreeHand = 38,
      AnnotationTextRollup = 39,
      AnnotationNote = 40,
      AnnotationStamp = 41,
      AnnotationHotSpot = 42,
      AnnotationFreeHandHotSpot = 43,
      AnnotationButton = 44,
      AnnotationPoint = 45,
      AnnotationPolyRuler = 46,
      AnnotationCrossProduct = 47,
      AnnotationRedaction = 48,
      AnnotationEncrypt = 49,
      AnnotationAudio = 50,
      AnnotationMedia = 51,
      AnnotationRubberStamp = 52,
      PanoramicPolygon = 53,
      Logarithmic = 54,
      Exponential = 55,
      Sigmoid = 56,
      ProbeTool = 57,
      ClickZoomIn = 59,
      ClickZoomOut = 60,
      ZoomToRectangle = 61,
      SpyGlass = 62,
      FusionTranslucency = 63,
      AnnotationProtractor = AnnotationAngle,
      AnnotationRuberStamp = AnnotationRubberStamp,
   }

   /// <summary>
   /// Which mouse or keyboard operation an action is bound to; 0 leaves the flags out of a check.
   /// </summary>
   [Flags]
   public enum MedicalViewerActionFlags
   {
   }

   /// <summary>
   /// The state of a user action reported by the UIChanged event.
   /// </summary>
   public enum MedicalViewerActionStatus
   {
   }

   /// <summary>
   /// Where action settings apply. The engine's level number is the value minus one.
   /// </summary>
   [Flags]
   public enum MedicalViewerApplyingLevel
   {
      ViewerLevel = 1,
      CellLevel = 2,
      Both = ViewerLevel | CellLevel,
   }

   /// <summary>
   /// Mouse buttons, numbered as the engine numbers them (0 leaves the button out of a check).
   /// </summary>
   public enum MedicalViewerMouseButtons
   {
      None = 0,
      Left = 1,
      Right = 2,
      Middle = 3,
      Xbutton1 = 5,
      Xbutton2 = 6,
   }

   /// <summary>
   /// Modifier keys of a keyboard action.
   /// </summary>
   public enum MedicalViewerModifiers
   {
      None,
   }

   /// <summary>
   /// The cursor a cell shows over annotations.
   /// </summary>
   public enum MedicalViewerCurrentCursor
   {
      None,
      AnnotationRuler,
      AnnotationAngle,
      AnnotationText,
      AnnotationArrow,
      AnnotationRectangle,
      AnnotationEllipse,
      AnnotationHilite,
      AnnotationLine,
      AnnotationPolyline,
      AnnotationPolygon,
      AnnotationCurve,
      AnnotationClosedCurve,
      AnnotationTextPointer,
      AnnotationFreeHand,
      AnnotationTextRollup,
      AnnotationNote,
      AnnotationStamp,
      AnnotationHotSpot,
      AnnotationFreeHandHotSpot,
      AnnotationButton,
      AnnotationPoint,
      AnnotationPolyRuler,
      AnnotationCrossProduct,
      AnnotationRedaction,
      AnnotationEncrypt,
      AnnotationAudio,
      RunTimeHand,
      MoveObject,
      RotateHandle,
      MoveRotationCenter,
      ResizeVertical,
      ResizeHorizontal,
      ResizeNESW,
      ResizeNWSE,
      MoveFreeHandle,
   }

   /// <summary>
   /// The stage of the action in progress on a cell.
   /// </summary>
   public enum MedicalViewerCurrentAction
   {
      None,
      Create,
      Modify,
      ModifyThickness,
   }

   /// <summary>
   /// The lookup table used by the window level action.
   /// </summary>
   public enum MedicalViewerLookupTableType
   {
      Exponential,
   }

   /// <summary>
   /// The crosshair drawn inside the magnify glass.
   /// </summary>
   public enum MedicalViewerCrosshairStyle
   {
   }

   /// <summary>
   /// The shape of the nudge tool.
   /// </summary>
   public enum MedicalViewerNudgeToolShape
   {
   }

   /// <summary>
   /// The text the spy glass shows beside the glass.
   /// </summary>
   public enum MedicalViewerSpyGlassTextType
   {
   }

   /// <summary>
   /// The state of a region reported by the RegionCreated event.
   /// </summary>
   public enum MedicalViewerRegionState
   {
   }

   /// <summary>
   /// Units of the rulers and the calibration.
   /// </summary>
   public enum MedicalViewerMeasurementUnit
   {
      Inches,
      Feet,
      Micrometers,
      Millimeters,
      Centimeters,
      Meters,
   }

   /// <summary>
   /// The axes a calibration applies to.
   /// </summary>
   public enum MedicalViewerCalibrationAxis
   {
      Both,
      XAxis,
      YAxis,
   }
}

using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// The border drawn around a cell.
   /// </summary>
   public enum MedicalViewerBorderStyle
   {
   }

   /// <summary>
   /// The quality of the text drawn on a cell.
   /// </summary>
   public enum MedicalViewerTextQuality
   {
   }

   /// <summary>
   /// The look of the cell rulers.
   /// </summary>
   public enum MedicalViewerRulerStyle
   {
   }

   /// <summary>
   /// Which rulers a cell shows.
   /// </summary>
   public enum MedicalViewerRulers
   {
      Both,
   }

   /// <summary>
   /// How an image is scaled into its cell.
   /// </summary>
   public enum MedicalViewerScaleMode
   {
   }

   /// <summary>
   /// The ruler length unit of the scale tag.
   /// </summary>
   public enum MedicalViewerScaleTagType
   {
   }

   /// <summary>
   /// The look of the viewer splitters.
   /// </summary>
   public enum MedicalViewerSplitterStyle
   {
   }

   /// <summary>
   /// Where a tag is drawn on a cell.
   /// </summary>
   public enum MedicalViewerTagAlignment
   {
      TopLeft,
   }

   /// <summary>
   /// What a tag shows.
   /// </summary>
   public enum MedicalViewerTagType
   {
      UserData,
   }

   /// <summary>
   /// The state of a title bar icon.
   /// </summary>
   public enum MedicalViewerIconStatus
   {
      Unchecked,
      Checked,
   }

   /// <summary>
   /// The mode annotations are handled in.
   /// </summary>
   public enum MedicalViewerUserMode
   {
      Design,
   }

   /// <summary>
   /// The tool used in design mode.
   /// </summary>
   public enum MedicalViewerDesignTool
   {
   }

   /// <summary>
   /// The palette applied to a sub-cell.
   /// </summary>
   public enum MedicalViewerPaletteType
   {
      Gray = 0,
      Cool = 1,
      CyanHot = 2,
      Fire = 3,
      ICA2 = 4,
      Ice = 5,
      OrangeHot = 6,
      RainbowRGB = 7,
      RedHot = 8,
      Spectrum = 9,
   }

   /// <summary>
   /// What a cell image captured by GetCellImage includes.
   /// </summary>
   [Flags]
   public enum MedicalViewerCellImageFeatures
   {
   }

   /// <summary>
   /// Options of a cell animation.
   /// </summary>
   [Flags]
   public enum MedicalViewerAnimationFlags
   {
      Loop = 1,
      PaintBicubic = 2,
      PlayOnSelection = 4,
      ShowAnnotations = 8,
   }

   /// <summary>
   /// The unit of the animation interval.
   /// </summary>
   public enum MedicalViewerAnimationIntervalType
   {
   }
}

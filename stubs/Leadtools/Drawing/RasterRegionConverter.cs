// Replacement written for this project for an outside imaging library that cannot be had here:
// GDI+ regions into the region of an image page.
using System.Drawing;

namespace Leadtools.Drawing
{
   public static class RasterRegionConverter
   {
      /// <summary>Combines region (none when null) into the region of image's current page; Set replaces it.</summary>
      public static void AddRegionToRegion(RasterImage image, RasterRegionXForm xform, Region region, RasterRegionCombineMode combineMode)
      {
         image.CombineRegion(region, combineMode);
      }
   }
}

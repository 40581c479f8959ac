// Replacement written for this project for an outside imaging library that cannot be had here:
// its display exports for the region of a bitmap (bitmap struct layout in RasterImage.cs).
using System.Drawing;

namespace Leadtools.Internal
{
   public static unsafe class LtDisExports
   {
      /// <summary>Gives a GDI region handle of the bitmap's page region, null when the page has none.</summary>
      public static int L_GetBitmapRgnHandle(void* pBitmap, void* pXForm, void** phRgn)
      {
         Region region = RasterImage.RegionOf((byte*)pBitmap);
         using (Bitmap bitmap = new Bitmap(1, 1))
         using (Graphics g = Graphics.FromImage(bitmap))
            *phRgn = region == null ? null : (void*)region.GetHrgn(g);
         return 1;
      }

      public static int L_BitmapHasRgn(void* pBitmap) => RasterImage.RegionOf((byte*)pBitmap) != null ? 1 : 0;
   }
}

// Replacement written for this project for an outside imaging library that cannot be had here:
// its kernel exports for bitmap lists. A bitmap list is RasterImage.BitmapList; the bitmap struct
// layout is described in RasterImage.cs.
using System;

namespace Leadtools.Internal
{
   public static unsafe class LtKrnExports
   {
      /// <summary>Writes page index (0-based) of the list into bitmap; 1 on success, -13 when there is no such page.</summary>
      public static int L_GetBitmapListItem(void* list, uint index, void* bitmap, uint structSize)
      {
         RasterImage image = RasterImage.FromBitmapList((IntPtr)list);
         if (image == null || index >= image.PageCount)
            return -13;
         image.WriteBitmap((int)index, (byte*)bitmap, structSize);
         return 1;
      }

      public static int L_CopyBitmap(void* pBitmapDst, void* pBitmapSrc, uint uStructSize) { RasterImage.CreateFromBitmapHandle((IntPtr)pBitmapSrc, false).WriteBitmap(0, (byte*)pBitmapDst, uStructSize); return 1; }
      public static int L_CopyBitmapHandle(void* pBitmapDst, void* pBitmapSrc, uint uStructSize) { Buffer.MemoryCopy(pBitmapSrc, pBitmapDst, uStructSize, uStructSize); return 1; }
      public static int L_CopyBitmapListItems(void** phList, void* hList, uint uIndex, uint uCount)
      {
         RasterImage source = RasterImage.FromBitmapList((IntPtr)hList).Clone();
         for (int i = source.PageCount - 1; i >= 0; i--)
            if (i < uIndex || i >= uIndex + uCount)
               source.RemovePage(i, true);
         *phList = (void*)source.BitmapList;
         return 1;
      }
      public static int L_DestroyBitmapList(void* hList) { RasterImage.FromBitmapList((IntPtr)hList).Dispose(); return 1; }
      public static int L_RemoveBitmapListItem(void* hList, uint uIndex, void* pBitmap)
      {
         RasterImage image = RasterImage.FromBitmapList((IntPtr)hList);
         image.WriteBitmap((int)uIndex, (byte*)pBitmap, 216);
         image.RemovePage((int)uIndex, false);
         return 1;
      }
   }
}

// Replacement written for this project for an outside imaging library that cannot be had here:
// a multi-page image whose pages live in native memory, so they can be handed on as bitmap structs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Leadtools
{
   public enum RasterViewPerspective { TopLeft = 1, TopRight, BottomRight, BottomLeft, LeftTop, RightTop, RightBottom, LeftBottom }

   public enum RasterWindowLevelMode { PaintAndProcessing }

   [Flags]
   public enum RasterImageChangedFlags { Data = 2, ViewPerspective = 8, Region = 128 }

   public enum RasterImagePagesChangedAction { Added = 1, Removed = 2 }

   public enum RasterRegionCombineMode { Set, And, Or, Xor }

   public class RasterImageChangedEventArgs : EventArgs
   {
      public RasterImageChangedEventArgs(RasterImageChangedFlags flags) { Flags = flags; }
      public RasterImageChangedFlags Flags { get; }
   }

   public class RasterImagePagesChangedEventArgs : EventArgs
   {
      public RasterImagePagesChangedAction Action { get; }
      public int StartIndex { get; }
      public int Count { get; }
   }

   public class RasterRegionXForm
   {
      public RasterViewPerspective ViewPerspective { get; set; }
   }

   public unsafe class RasterImage : IDisposable
   {
      // _BITMAPHANDLE (216 bytes) as L_GetBitmapListItem writes it and CreateFromBitmapHandle reads it, the
      // rest zero: 0 int size (216), 4 int width, 8 int height, 12 int bits per pixel (8/12/16 grayscale,
      // 24/32 colour), 16 int bytes per line, 20 int RasterViewPerspective, 24 int palette entries, 28 int
      // lookup-table entries, 32 byte* pixels (rows top to bottom, no padding; 8 bpp a byte, 12/16 bpp a
      // ushort, 24 bpp B,G,R, 32 bpp B,G,R,A), 40 RasterColor* palette (grayscale when null), 48 RasterColor*
      // lookup table (none when null), 56 BitmapList of the image holding the page, 64 int page index (0-based).
      private sealed class PageData
      {
         internal int Width, Height, BitsPerPixel, BytesPerLine, PaletteCount, LutCount;
         internal IntPtr Data, Palette, Lut;
         internal bool OwnsData;
         internal RasterViewPerspective ViewPerspective = RasterViewPerspective.TopLeft;
         internal Region Region;

         internal PageData Copy()
         {
            PageData c = (PageData)MemberwiseClone();
            c.Data = Duplicate(Data, BytesPerLine * Height);
            c.OwnsData = true;
            c.Palette = Duplicate(Palette, PaletteCount * 4);
            c.Lut = Duplicate(Lut, LutCount * 4);
            c.Region = Region?.Clone();
            return c;
         }

         internal void Free()
         {
            if (OwnsData)
               Marshal.FreeHGlobal(Data);
            Marshal.FreeHGlobal(Palette);
            Marshal.FreeHGlobal(Lut);
            Region?.Dispose();
         }
      }

      // The sides (0 top, 1 right, 2 bottom, 3 left) showing the first row and the first column of the data, per perspective.
      private static readonly int[] RowSide = { 0, 0, 2, 2, 3, 1, 1, 3 }, ColumnSide = { 3, 1, 1, 3, 0, 0, 2, 2 };
      private readonly List<PageData> _pages = new List<PageData>();
      private int _page = 1;
      private GCHandle _list;

      /// <summary>A one-page image; data holds the rows top to bottom, (bitsPerPixel + 7) / 8 bytes a pixel, no padding.</summary>
      public RasterImage(int width, int height, int bitsPerPixel, byte[] data)
      {
         PageData p = new PageData { Width = width, Height = height, BitsPerPixel = bitsPerPixel, BytesPerLine = width * ((bitsPerPixel + 7) / 8), OwnsData = true };
         p.Data = Marshal.AllocHGlobal(p.BytesPerLine * height);
         Marshal.Copy(data, 0, p.Data, p.BytesPerLine * height);
         _pages.Add(p);
      }

      private RasterImage()
      {
      }

      public event EventHandler<RasterImageChangedEventArgs> Changed;

      public int PageCount { get { return _pages.Count; } }

      /// <summary>The current page, from 1; the page that the palette, window-level, perspective and region calls act on.</summary>
      public int Page { get { return _page; } set { _page = value; } }

      private PageData Current { get { return _pages[_page - 1]; } }

      public int Width { get { return Current.Width; } }

      public int Height { get { return Current.Height; } }

      public int BitsPerPixel { get { return Current.BitsPerPixel; } }

      /// <summary>Handle of the list of pages, valid until Dispose; LtKrnExports.L_GetBitmapListItem reads a page through it.</summary>
      public IntPtr BitmapList
      {
         get
         {
            if (!_list.IsAllocated)
               _list = GCHandle.Alloc(this);
            return GCHandle.ToIntPtr(_list);
         }
      }

      /// <summary>Appends a copy of every page of image.</summary>
      public void AddPage(RasterImage image)
      {
         foreach (PageData p in image._pages)
            _pages.Add(p.Copy());
      }

      public RasterImage Clone()
      {
         RasterImage clone = new RasterImage { _page = _page };
         foreach (PageData p in _pages)
            clone._pages.Add(p.Copy());
         return clone;
      }

      public void Dispose()
      {
         foreach (PageData p in _pages)
            p.Free();
         _pages.Clear();
         if (_list.IsAllocated)
            _list.Free();
      }

      /// <summary>A one-page image on the bitmap struct at bitmapHandle; with wrap it uses the struct's pixels in place, else a copy.</summary>
      public static RasterImage CreateFromBitmapHandle(IntPtr bitmapHandle, bool wrap)
      {
         byte* b = (byte*)bitmapHandle;
         int* f = (int*)b;
         PageData p = new PageData { Width = f[1], Height = f[2], BitsPerPixel = f[3], BytesPerLine = f[4], ViewPerspective = (RasterViewPerspective)f[5], PaletteCount = f[6], LutCount = f[7], OwnsData = !wrap };
         p.Data = wrap ? *(IntPtr*)(b + 32) : Duplicate(*(IntPtr*)(b + 32), p.BytesPerLine * p.Height);
         p.Palette = Duplicate(*(IntPtr*)(b + 40), p.PaletteCount * 4);
         p.Lut = Duplicate(*(IntPtr*)(b + 48), p.LutCount * 4);
         RasterImage image = new RasterImage();
         image._pages.Add(p);
         return image;
      }

      internal static RasterImage FromBitmapList(IntPtr list)
      {
         return list == IntPtr.Zero ? null : (RasterImage)GCHandle.FromIntPtr(list).Target;
      }

      internal static Region RegionOf(byte* bitmap)
      {
         return FromBitmapList(*(IntPtr*)(bitmap + 56))?._pages[*(int*)(bitmap + 64)].Region;
      }

      internal void WriteBitmap(int index, byte* bitmap, uint size)
      {
         PageData p = _pages[index];
         for (int i = 0; i < size; i++)
            bitmap[i] = 0;
         int* f = (int*)bitmap;
         f[0] = 216; f[1] = p.Width; f[2] = p.Height; f[3] = p.BitsPerPixel; f[4] = p.BytesPerLine;
         f[5] = (int)p.ViewPerspective; f[6] = p.PaletteCount; f[7] = p.LutCount; f[16] = index;
         *(IntPtr*)(bitmap + 32) = p.Data;
         *(IntPtr*)(bitmap + 40) = p.Palette;
         *(IntPtr*)(bitmap + 48) = p.Lut;
         *(IntPtr*)(bitmap + 56) = BitmapList;
      }

      internal void RemovePage(int index, bool free)
      {
         if (free)
            _pages[index].Free();
         _pages.RemoveAt(index);
      }

      public void SetPalette(RasterColor[] palette, int start, int count)
      {
         PageData p = Current;
         if (p.PaletteCount < start + count)
         {
            p.Palette = p.Palette == IntPtr.Zero ? Marshal.AllocHGlobal((start + count) * 4) : Marshal.ReAllocHGlobal(p.Palette, (IntPtr)((start + count) * 4));
            p.PaletteCount = start + count;
         }
         for (int i = 0; i < count; i++)
            ((RasterColor*)p.Palette)[start + i] = palette[i];
         OnChanged(RasterImageChangedFlags.Data);
      }

      /// <summary>Installs the table that painting maps the current page's values through.</summary>
      public void SetLookupTable(RasterColor[] lookupTable)
      {
         PageData p = Current;
         Marshal.FreeHGlobal(p.Lut);
         p.Lut = Marshal.AllocHGlobal(lookupTable.Length * 4);
         p.LutCount = lookupTable.Length;
         for (int i = 0; i < lookupTable.Length; i++)
            ((RasterColor*)p.Lut)[i] = lookupTable[i];
         OnChanged(RasterImageChangedFlags.Data);
      }

      /// <summary>
      /// Levels the current page through lookupTable, bits lowBit..highBit: a grayscale page keeps its values and
      /// gets the table, colours and all, as its lookup table; a colour page has each channel mapped into the data.
      /// </summary>
      public void WindowLevel(int lowBit, int highBit, RasterColor[] lookupTable, RasterWindowLevelMode mode)
      {
         PageData p = Current;
         if (p.BitsPerPixel <= 16)
         {
            SetLookupTable(lookupTable);
            return;
         }
         int mask = (1 << (highBit - lowBit + 1)) - 1, bytes = (p.BitsPerPixel + 7) / 8;
         for (int y = 0; y < p.Height; y++)
         {
            byte* row = (byte*)p.Data + y * p.BytesPerLine;
            for (int x = 0; x < p.Width; x++)
            {
               byte* px = row + x * bytes;
               px[0] = lookupTable[(px[0] >> lowBit) & mask].B;
               px[1] = lookupTable[(px[1] >> lowBit) & mask].G;
               px[2] = lookupTable[(px[2] >> lowBit) & mask].R;
            }
         }
         OnChanged(RasterImageChangedFlags.Data);
      }

      /// <summary>Flips the current page's view perspective: horizontal swaps left and right, otherwise top and bottom.</summary>
      public void FlipViewPerspective(bool horizontal)
      {
         MoveViewPerspective(s => horizontal ? (s % 2 == 1 ? 4 - s : s) : (s % 2 == 0 ? 2 - s : s));
      }

      /// <summary>Turns the current page's view perspective clockwise by angle degrees (a multiple of 90).</summary>
      public void RotateViewPerspective(int angle)
      {
         MoveViewPerspective(s => (s + angle / 90 % 4 + 4) % 4);
      }

      public void MakeRegionEmpty()
      {
         Current.Region?.Dispose();
         Current.Region = null;
         OnChanged(RasterImageChangedFlags.Region);
      }

      internal void CombineRegion(Region region, RasterRegionCombineMode mode)
      {
         PageData p = Current;
         Region r = mode == RasterRegionCombineMode.Set || p.Region == null ? new Region(Rectangle.Empty) : p.Region;
         if (region != null && mode == RasterRegionCombineMode.And)
            r.Intersect(region);
         else if (region != null && mode == RasterRegionCombineMode.Xor)
            r.Xor(region);
         else if (region != null)
            r.Union(region);
         if (r != p.Region)
            p.Region?.Dispose();
         p.Region = r;
         OnChanged(RasterImageChangedFlags.Region);
      }

      private void MoveViewPerspective(Func<int, int> move)
      {
         PageData p = Current;
         int v = (int)p.ViewPerspective - 1, row = move(RowSide[v]), column = move(ColumnSide[v]);
         for (int i = 0; i < RowSide.Length; i++)
            if (RowSide[i] == row && ColumnSide[i] == column)
               p.ViewPerspective = (RasterViewPerspective)(i + 1);
         OnChanged(RasterImageChangedFlags.ViewPerspective);
      }

      private void OnChanged(RasterImageChangedFlags flags)
      {
         Changed?.Invoke(this, new RasterImageChangedEventArgs(flags));
      }

      private static IntPtr Duplicate(IntPtr source, int bytes)
      {
         if (source == IntPtr.Zero)
            return IntPtr.Zero;
         IntPtr copy = Marshal.AllocHGlobal(bytes);
         Buffer.MemoryCopy((void*)source, (void*)copy, bytes, bytes);
         return copy;
      }
   }
}

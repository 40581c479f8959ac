// Replacement written for this project for an outside imaging library that cannot be had here:
// its system exports (memory, resource log, locale, screen and GDI objects) on .NET and GDI+.
// GDI objects are System.Drawing objects behind a GCHandle; delete, release and free dispose them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Leadtools.Internal
{
   public enum RESOURCE_TYPE { }

   public enum RESOURCE_LOG_TYPE { }

   public static unsafe class LtSystemExports
   {
      private static readonly Dictionary<IntPtr, string> Resources = new Dictionary<IntPtr, string>();
      private static StringBuilder _log;
      private static bool _leakDetect;

      private static void* Alloc(uint bytes, bool zero)
      {
         byte* p = (byte*)Marshal.AllocHGlobal((int)bytes);
         for (uint i = 0; zero && i < bytes; i++)
            p[i] = 0;
         return p;
      }

      private static void* Realloc(void* ptr, uint bytes) { return (void*)Marshal.ReAllocHGlobal((IntPtr)ptr, (IntPtr)bytes); }
      private static void* Handle(object o) { return (void*)GCHandle.ToIntPtr(GCHandle.Alloc(o)); }
      private static int Free(void* handle)
      {
         GCHandle h = GCHandle.FromIntPtr((IntPtr)handle);
         (h.Target as IDisposable)?.Dispose();
         h.Free();
         return 1;
      }
      private static int ToLower(byte b) { return b >= 'A' && b <= 'Z' ? b + 32 : b; }

      public static void* L_GlobalAlloc(uint num, uint size, int line, char* fileName) => Alloc(num * size, false);
      public static void* L_GlobalAllocInit(uint num, uint size, int line, char* fileName) => Alloc(num * size, true);
      public static void* L_GlobalRealloc(void* ptr, uint size, int line, char* fileName) => Realloc(ptr, size);
      public static int L_GlobalFree(void* ptr, int line, char* fileName) { Marshal.FreeHGlobal((IntPtr)ptr); return 1; }
      public static void* L_LocalAlloc(uint num, uint size, int line, char* fileName) => Alloc(num * size, false);
      public static void* L_LocalAllocInit(uint num, uint size, int line, char* fileName) => Alloc(num * size, true);
      public static void* L_LocalRealloc(void* ptr, uint size, int line, char* fileName) => Realloc(ptr, size);
      public static void* L_LocalReallocInit(void* ptr, uint oldSize, uint newSize, int line, char* fileName)
      {
         byte* p = (byte*)Realloc(ptr, newSize);
         for (uint i = oldSize; i < newSize; i++)
            p[i] = 0;
         return p;
      }
      public static void L_LocalFree(void* ptr, int line, char* fileName) => Marshal.FreeHGlobal((IntPtr)ptr);
      public static void* L_OsAllocHandle(uint type, uint size, int line, char* fileName) => Alloc(size, false);
      public static void* L_OsAllocHandleInit(uint flags, uint size, int line, char* fileName) => Alloc(size, true);
      public static void* L_OsReallocHandle(void* handle, uint size, uint flags, int line, char* fileName) => Realloc(handle, size);
      public static void* L_OsLockHandle(void* handle) => handle;
      public static int L_OsUnlockHandle(void* handle) => 1;
      public static void* L_OsFreeHandle(void* handle, int line, char* fileName) { Marshal.FreeHGlobal((IntPtr)handle); return null; }

      public static void* L_MemoryCopy(void* dest, void* src, uint count) { Buffer.MemoryCopy(src, dest, count, count); return dest; }
      public static void L_MemoryMove(void* dest, void* src, uint count) => Buffer.MemoryCopy(src, dest, count, count);
      public static int L_MemoryCompare(void* dest, void* src, uint count)
      {
         for (uint i = 0; i < count; i++)
            if (((byte*)dest)[i] != ((byte*)src)[i])
               return Math.Sign(((byte*)dest)[i] - ((byte*)src)[i]);
         return 0;
      }
      public static int L_MemoryCompareI(void* dest, void* src, uint count)
      {
         for (uint i = 0; i < count; i++)
            if (ToLower(((byte*)dest)[i]) != ToLower(((byte*)src)[i]))
               return Math.Sign(ToLower(((byte*)dest)[i]) - ToLower(((byte*)src)[i]));
         return 0;
      }
      public static void L_MemorySet(void* dest, int c, uint count)
      {
         for (uint i = 0; i < count; i++)
            ((byte*)dest)[i] = (byte)c;
      }
      public static void* L_MemoryChr(void* buf, int c, uint count)
      {
         for (uint i = 0; i < count; i++)
            if (((byte*)buf)[i] == (byte)c)
               return (byte*)buf + i;
         return null;
      }

      public static void L_ResourceAdd(RESOURCE_TYPE type, void* handle, int line, char* fileName) => Resources[(IntPtr)handle] = $"{type} {(long)handle:X} {new string(fileName)}({line})";
      public static void L_ResourceRemove(RESOURCE_TYPE type, void* handle, int line, char* fileName) => Resources.Remove((IntPtr)handle);
      public static void L_ResourceLogStart(uint maxAllocSize) => _log = new StringBuilder();
      public static void L_ResourceLog(RESOURCE_LOG_TYPE type, ulong size, uint width, uint height, uint bitsPerPixel, int line, char* fileName) => _log?.AppendLine($"{type} {size} {width}x{height}x{bitsPerPixel} {new string(fileName)}({line})");
      public static void L_ResourceLogStop(char* logFileName) { File.WriteAllText(new string(logFileName), _log?.ToString() ?? ""); _log = null; }
      public static void L_ResourceLeakDetect(int enable) => _leakDetect = enable != 0;
      public static void L_ResourceLeakReport(char* fileName) { if (_leakDetect) File.WriteAllLines(new string(fileName), Resources.Values.ToArray()); }
      /// <summary>
      /// Category is ignored and the given pointer comes back; for a null locale this stub returns
      /// null, while C setlocale returns the current locale's name.
      /// </summary>
      public static sbyte* L_Setlocale(int category, sbyte* locale)
      {
         if (locale != null && *locale != 0)
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo(new string(locale));
         return locale;
      }
      public static int L_GetScreenDpiX() { using (Graphics g = Graphics.FromHwnd(IntPtr.Zero)) return (int)g.DpiX; }
      public static int L_GetScreenDpiY() { using (Graphics g = Graphics.FromHwnd(IntPtr.Zero)) return (int)g.DpiY; }

      // Struct fields read by offset: BITMAP and BITMAPINFOHEADER width at 4, height at 8; LOGPEN width at 4,
      // colour at 12; LOGBRUSH colour at 4; a packed DIB's pixels follow its header (size at 0).
      public static void* L_WinCreateBitmap(int nWidth, int nHeight, uint nPlanes, uint nBitCount, void* lpBits, int line, char* fileName) => Handle(new Bitmap(nWidth, nHeight));
      public static void* L_WinCreateBitmapIndirect(void* pbm, int line, char* fileName) => Handle(new Bitmap(((int*)pbm)[1], ((int*)pbm)[2]));
      public static void* L_WinCreateCompatibleBitmap(void* hdc, int cx, int cy, int line, char* fileName) => Handle(new Bitmap(cx, cy));
      /// <summary>
      /// This makes a blank bitmap: flInit and pjBits are ignored, so no pixels are copied in,
      /// unlike CreateDIBitmap with CBM_INIT.
      /// </summary>
      public static void* L_WinCreateDIBitmap(void* hdc, void* pbmih, uint flInit, void* pjBits, void* pbmi, uint iUsage, int line, char* fileName) => Handle(new Bitmap(((int*)pbmih)[1], Math.Abs(((int*)pbmih)[2])));
      /// <summary>
      /// This is always 32 bits per pixel over a zeroed buffer, whatever bit count the header
      /// gives, and hSection and offset are ignored, unlike CreateDIBSection.
      /// </summary>
      public static void* L_WinCreateDIBSection(void* hdc, void* lpbmi, uint usage, void** ppvBits, void* hSection, uint offset, int line, char* fileName)
      {
         int width = ((int*)lpbmi)[1], height = Math.Abs(((int*)lpbmi)[2]);
         *ppvBits = Alloc((uint)(width * 4 * height), true);
         return Handle(new Bitmap(width, height, width * 4, PixelFormat.Format32bppRgb, (IntPtr)(*ppvBits)));
      }
      /// <summary>
      /// The name is opened as an image file and hInstance is ignored, whereas LoadBitmap reads a
      /// bitmap resource from the module.
      /// </summary>
      public static void* L_WinLoadBitmapA(void* hInstance, sbyte* lpBitmapName, int line, char* fileName) => Handle(new Bitmap(new string(lpBitmapName)));
      public static void* L_WinLoadBitmapW(void* hInstance, char* lpBitmapName, int line, char* fileName) => Handle(new Bitmap(new string(lpBitmapName)));
      public static void* L_WinLoadImageA(void* hInstance, sbyte* name, uint type, int cx, int cy, uint fuLoad, int line, char* fileName) => Handle(new Bitmap(new string(name)));
      public static void* L_WinLoadImageW(void* hInstance, char* name, uint type, int cx, int cy, uint fuLoad, int line, char* fileName) => Handle(new Bitmap(new string(name)));
      public static void* L_WinCreatePen(int iStyle, int cWidth, uint color, int line, char* fileName) => Handle(new Pen(ColorTranslator.FromWin32((int)color), cWidth));
      public static void* L_WinCreatePenIndirect(void* plpen, int line, char* fileName) => Handle(new Pen(ColorTranslator.FromWin32(((int*)plpen)[3]), ((int*)plpen)[1]));
      public static void* L_WinExtCreatePen(uint iPenStyle, uint cWidth, void* plbrush, uint cStyle, uint* pstyle, int line, char* fileName) => Handle(new Pen(ColorTranslator.FromWin32(((int*)plbrush)[1]), cWidth));
      public static void* L_WinCreateBrushIndirect(void* plbrush, int line, char* fileName) => Handle(new SolidBrush(ColorTranslator.FromWin32(((int*)plbrush)[1])));
      public static void* L_WinCreateDIBPatternBrushPt(void* lpPackedDIB, uint iUsage, int line, char* fileName)
      {
         int* h = (int*)lpPackedDIB;
         return Handle(new TextureBrush(new Bitmap(h[1], Math.Abs(h[2]), h[1] * 4, PixelFormat.Format32bppRgb, (IntPtr)((byte*)h + h[0]))));
      }
      public static void* L_WinCreateCompatibleDC(void* hdc, int line, char* fileName) => Handle(Graphics.FromImage(new Bitmap(1, 1)));
      public static void* L_WinCreateDCA(sbyte* pwszDriver, sbyte* pwszDevice, sbyte* pszPort, void* pdm, int line, char* fileName) => Handle(Graphics.FromHwnd(IntPtr.Zero));
      public static void* L_WinCreateDCW(char* pwszDriver, char* pwszDevice, char* pszPort, void* pdm, int line, char* fileName) => Handle(Graphics.FromHwnd(IntPtr.Zero));
      public static void* L_WinGetDC(void* hWnd, int line, char* fileName) => Handle(Graphics.FromHwnd((IntPtr)hWnd));
      public static void* L_WinGetWindowDC(void* hWnd, int line, char* fileName) => Handle(Graphics.FromHwnd((IntPtr)hWnd));
      public static void* L_WinGetDCEx(void* hWnd, void* hrgnClip, uint flags, int line, char* fileName)
      {
         Graphics g = Graphics.FromHwnd((IntPtr)hWnd);
         if (hrgnClip != null)
            g.Clip = Region.FromHrgn((IntPtr)hrgnClip);
         return Handle(g);
      }
      public static int L_WinReleaseDC(void* hWnd, void* hDC, int line, char* fileName) => Free(hDC);
      public static int L_WinDeleteDC(void* hdc, int line, char* fileName) => Free(hdc);
      public static int L_WinDeleteObject(void* ho, int line, char* fileName) => Free(ho);
   }
}

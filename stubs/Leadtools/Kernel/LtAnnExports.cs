// Replacement written for this project for an outside imaging library that cannot be had here:
// its annotation-kernel exports; an annotation handle keeps the values set on it.
using System;
using System.Collections.Generic;

namespace Leadtools.Kernel.Annotations
{
   public static unsafe class LtAnnExports
   {
      private static readonly Dictionary<IntPtr, Dictionary<string, object>> Objects = new Dictionary<IntPtr, Dictionary<string, object>>();

      private static int Set(void* hObject, string name, object value)
      {
         if (!Objects.TryGetValue((IntPtr)hObject, out Dictionary<string, object> values))
            Objects[(IntPtr)hObject] = values = new Dictionary<string, object>();
         values[name] = value;
         return 1;
      }

      public static int L_AnnGetType(void* hObject, uint* puObjectType)
      {
         *puObjectType = Objects.TryGetValue((IntPtr)hObject, out Dictionary<string, object> values) && values.TryGetValue("Type", out object type) ? (uint)type : 0;
         return 1;
      }

      public static int L_AnnSetBackColor(void* hObject, uint crBack, uint uFlags) => Set(hObject, "BackColor", crBack);
      public static int L_AnnSetBitmapDpiX(void* hObject, double dDpiX, uint uFlags) => Set(hObject, "BitmapDpiX", dDpiX);
      public static int L_AnnSetBitmapDpiY(void* hObject, double dDpiY, uint uFlags) => Set(hObject, "BitmapDpiY", dDpiY);
      public static int L_AnnSetFillMode(void* hObject, uint uFillMode, int nAlpha, uint uFlags) { Set(hObject, "FillMode", uFillMode); return Set(hObject, "Alpha", nAlpha); }
      public static int L_AnnSetLineFixedWidth(void* hObject, int bLineFixedWidth, uint uFlags) => Set(hObject, "LineFixedWidth", bLineFixedWidth);
      public static int L_AnnSetLineWidth(void* hObject, double dLineWidth, uint uFlags) => Set(hObject, "LineWidth", dLineWidth);
      public static int L_AnnSetTextFixedSize(void* hObject, int bTextFixedSize, uint uFlags) => Set(hObject, "TextFixedSize", bTextFixedSize);
   }
}

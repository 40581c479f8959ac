// Replacement written for this project for an outside imaging library that cannot be had here:
// colours, palettes and the window-level lookup table.
using System;
using System.Runtime.InteropServices;

namespace Leadtools
{
   /// <summary>Four bytes R, G, B, 0: read as a little-endian uint it is a COLORREF (red in the low byte).</summary>
   [StructLayout(LayoutKind.Sequential)]
   public struct RasterColor
   {
      private byte _r, _g, _b, _reserved;
      public RasterColor(int r, int g, int b) { _r = (byte)r; _g = (byte)g; _b = (byte)b; _reserved = 0; }
      public byte R { get { return _r; } set { _r = value; } }
      public byte G { get { return _g; } set { _g = value; } }
      public byte B { get { return _b; } set { _b = value; } }
   }

   /// <summary>The curve of the ramp in the low bits; Signed makes the upper half of the table stand for negative values.</summary>
   [Flags]
   public enum RasterPaletteWindowLevelFlags
   {
      Logarithmic = 1,
      Exponential = 2,
      Signed = 16,
   }

   public static class RasterPalette
   {
      /// <summary>
      /// Fills every entry of lookupTable: entry i stands for the value i &lt;&lt; lowBit (negative when
      /// Signed and bit highBit-lowBit of i is set), clamped to minValue..maxValue; values up to low
      /// get startColor, values from high on get endColor, and between them the colour follows the
      /// linear, logarithmic or exponential ramp whose steepness is factor.
      /// </summary>
      public static void WindowLevelFillLookupTable(RasterColor[] lookupTable, RasterColor startColor, RasterColor endColor, int low, int high, int lowBit, int highBit, int minValue, int maxValue, int factor, RasterPaletteWindowLevelFlags flags)
      {
         int sign = 1 << (highBit - lowBit);
         for (int i = 0; i < lookupTable.Length; i++)
         {
            int value = ((flags & RasterPaletteWindowLevelFlags.Signed) != 0 && (i & sign) != 0 ? i - 2 * sign : i) << lowBit;
            if (minValue < maxValue)
               value = Math.Min(Math.Max(value, minValue), maxValue);
            double t = high <= low ? (value < high ? 0 : 1) : Math.Min(Math.Max((value - low) / (double)(high - low), 0), 1);
            if (factor > 0 && (flags & RasterPaletteWindowLevelFlags.Logarithmic) != 0)
               t = Math.Log(1 + factor * t) / Math.Log(1 + factor);
            else if (factor > 0 && (flags & RasterPaletteWindowLevelFlags.Exponential) != 0)
               t = (Math.Exp(factor * t) - 1) / (Math.Exp(factor) - 1);
            lookupTable[i] = new RasterColor(Ramp(startColor.R, endColor.R, t), Ramp(startColor.G, endColor.G, t), Ramp(startColor.B, endColor.B, t));
         }
      }

      private static int Ramp(int start, int end, double t) { return (int)Math.Round(start + (end - start) * t); }
   }
}

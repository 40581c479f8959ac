/*
 * Static helpers for the viewer: color and text conversion, angle and distance math, disposal
 * helpers, native bitmap lookup, and mapping of native return codes to exceptions. The class is
 * abstract and all its members are static.
 */
using System;

using Leadtools.Internal;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   internal abstract class PrivateUtilities
   {
      /// <summary>
      /// Formats a byte value as two uppercase hex digits, adding a leading zero below 16; for
      /// example 10 gives "0A" and 200 gives "C8".
      /// </summary>
      static string GetComponant(int componant)
      {
         return ((componant) > 15 ? componant.ToString("X") : ("0" + componant.ToString("X")));
      }

      public static string ColorToString(Color myColor)
      {
         // Produces "#AARRGGBB" with alpha first; for example opaque red (255, 255, 0, 0) becomes
         // "#FFFF0000".
         return string.Format("#{0}{1}{2}{3}", GetComponant(myColor.A), GetComponant(myColor.R), GetComponant(myColor.G), GetComponant(myColor.B));
      }

      public static Color StringToColor(string myString)
      {
         // ColorConverter reads the "#" hex ARGB form that ColorToString writes, so the two
         // round-trip; text it cannot parse causes an exception.
         ColorConverter converter = new ColorConverter();
         return (Color)converter.ConvertFromString(myString);
      }

      public static unsafe char* StringToCharArray(string @string)
      {
         // Copies the string into unmanaged COM task memory; the caller owns that memory and must
         // free it with Marshal.FreeCoTaskMem.
         return (char*)Marshal.StringToCoTaskMemAuto(@string).ToPointer();
      }

      public static double GetLineAngle(LeadPointD point1, LeadPointD point2)
      {
         // Returns radians from -π to π, measured from the positive X axis; for example (0,0) to
         // (1,1) gives about 0.785.
         return Math.Atan2((point2.Y - point1.Y), (point2.X - point1.X));
      }

      public static bool PointsEqual(LeadPointD point1, LeadPointD point2)
      {
         return (point1.X == point2.X && point1.Y == point2.Y);
      }

      public static void CallDispose(IDisposable obj)
      {
         if (obj != null)
            obj.Dispose();
      }

      public static float Distance(double x1, double y1, double x2, double y2)
      {
         // Euclidean distance from the squared differences, narrowed to float; for example (0,0)
         // and (3,4) give 5.
         double dxplus2 = ((x1) - (x2));
         dxplus2 *= dxplus2;

         double dyplus2 = ((y1) - (y2));
         dyplus2 *= dyplus2;

         return (float)(Math.Sqrt(dxplus2 + dyplus2));
      }

      public static float Distance(int x1, int y1, int x2, int y2)
      {
         // The ints are converted before subtracting, so a difference such as int.MaxValue minus
         // int.MinValue cannot overflow int.
         double dxplus2 = ((float)x1 - (float)x2);
         dxplus2 *= dxplus2;

         double dyplus2 = ((float)y1 - (float)y2);
         dyplus2 *= dyplus2;

         return (float)(Math.Sqrt(dxplus2 + dyplus2));
      }

      public static void DrawTextW(Graphics graphics, double angle)
      {
         using (Font font = new Font("Arial", 40, FontStyle.Bold))
         using (StringFormat format = new StringFormat())
         {
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Far;
            // The text is centered horizontally with its bottom at the fixed point (400, 400),
            // whatever the size of the graphics.
            Point p = new Point(400, 400);
            graphics.DrawString(angle.ToString() + "°", font, Brushes.Blue, p, format);
         }
      }

      public static Point GetCenterPoint(Rectangle rectangle)
      {
         int halfHeight, halfWidth;
         halfHeight = rectangle.Height / 2;
         halfWidth = rectangle.Width / 2;
         // Integer halving truncates, so odd sizes round toward the top-left; a 5 by 5 rectangle
         // at (0,0) gives (2,2).
         return new Point((rectangle.Left + halfWidth), (rectangle.Top + halfHeight));
      }

      public static bool DoubleValueIsZero(double value)
      {
         if (Math.Abs(value) < 0.00001)
            return true;
         else
            return false;
      }

      public static void CloseAndDisposeForm(Form form)
      {
         if (form != null)
         {
            form.Close();
            form.Dispose();
         }
      }

      /// <summary>
      /// This function returns the bitmap handle for specific page in a rastar image
      /// </summary>
      public static unsafe void GetBitmapHandle(_BITMAPHANDLE* pBitmap, RasterImage image, int page)
      {
         // Page is one-based: the list item index is page minus one, so page 1 reads item 0.
         LtKrnExports.L_GetBitmapListItem(image.BitmapList.ToPointer(), (uint)(page-1), pBitmap, 216u);
      }

      public static void CheckTheReturnValueForErrors(int ret)
      {
         // Throws for each listed negative code; any other value, including unlisted errors,
         // returns without throwing.
         switch (ret)
         {
            case -1:
               throw new Exception("Not enough memory");
            case -13:
               throw new Exception("Invalid parameter passed");
            case -16:
               throw new Exception("Feature is not supported");
            case -295:
               throw new Exception("Error, not enough disk space");
            case -314:
               throw new Exception("Medical capability is required");
            case -318:
               throw new Exception("Medical Network capability is required");
            case -1490:
               throw new Exception("Error creating a temporary file on the hard drive");
            case -1538:
               throw new Exception("Action is not added, use the method AddAction to add the action first");
            case -1539:
               throw new Exception("Action is already added");
            case -2000:
               throw new Exception("Data3DRequested Event is not registered");
            case -2001:
               throw new Exception("Data3DFrameRequested Event is not registered");
            case -2002:
               throw new Exception("Medical 3D capability is required");
         }
      }
   }
}

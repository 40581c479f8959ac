// Replacement written for this project for an outside imaging library that cannot be had here:
// the geometry value types (points, sizes, rectangles, lengths, lines) and the affine matrix.
using System;
using System.Drawing;

namespace Leadtools
{
   public struct LeadPoint
   {
      public static LeadPoint Empty { get { return new LeadPoint(); } }
   }

   public struct LeadPointD
   {
      public LeadPointD(double x, double y) { X = x; Y = y; }
      public double X { get; set; }
      public double Y { get; set; }
      public static LeadPointD Create(double x, double y) { return new LeadPointD(x, y); }
   }

   public struct LeadSizeD
   {
      public LeadSizeD(double width, double height) { Width = width; Height = height; }
      public double Width { get; set; }
      public double Height { get; set; }
      public static LeadSizeD Create(double width, double height) { return new LeadSizeD(width, height); }
   }

   public struct LeadRectD
   {
      public LeadRectD(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
      public static LeadRectD Create(double x, double y, double width, double height) { return new LeadRectD(x, y, width, height); }
      public double X { get; set; }
      public double Y { get; set; }
      public double Width { get; set; }
      public double Height { get; set; }
      public double Left { get { return X; } }
      public double Top { get { return Y; } }
      public double Right { get { return X + Width; } }
      public double Bottom { get { return Y + Height; } }
      public LeadPointD Location { get { return new LeadPointD(X, Y); } set { X = value.X; Y = value.Y; } }
      public bool ContainsPoint(LeadPointD point) { return point.X >= X && point.X <= Right && point.Y >= Y && point.Y <= Bottom; }
   }

   public struct LeadLengthD
   {
      public LeadLengthD(double value) { Value = value; }
      public double Value { get; set; }
   }

   public static class LeadLengthDExtensions
   {
      public static LeadLengthD Create(double value) { return new LeadLengthD(value); }
   }

   /// <summary>A line given by its two end points.</summary>
   public class LeadLine
   {
      public PointF[] Points { get; } = new PointF[2];
   }

   /// <summary>Affine matrix for row vectors: (x, y) maps to (x*M11 + y*M21 + OffsetX, x*M12 + y*M22 + OffsetY).</summary>
   public struct LeadMatrix
   {
      public LeadMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
      {
         M11 = m11; M12 = m12; M21 = m21; M22 = m22; OffsetX = offsetX; OffsetY = offsetY;
      }
      public double M11 { get; set; }
      public double M12 { get; set; }
      public double M21 { get; set; }
      public double M22 { get; set; }
      public double OffsetX { get; set; }
      public double OffsetY { get; set; }
      public static LeadMatrix Identity { get { return new LeadMatrix(1, 0, 0, 1, 0, 0); } }
      public LeadMatrix Clone() { return this; }
      public void SetIdentity() { this = Identity; }
      // Scale and Translate are appended: they act after what the matrix already does.
      public void Scale(double scaleX, double scaleY)
      {
         this = new LeadMatrix(M11 * scaleX, M12 * scaleY, M21 * scaleX, M22 * scaleY, OffsetX * scaleX, OffsetY * scaleY);
      }
      public void Translate(double offsetX, double offsetY) { OffsetX += offsetX; OffsetY += offsetY; }
      public LeadPointD Transform(LeadPointD point)
      {
         return new LeadPointD(point.X * M11 + point.Y * M21 + OffsetX, point.X * M12 + point.Y * M22 + OffsetY);
      }
      /// <summary>
      /// A zero determinant is not checked here, so the division gives infinities or NaN, where the
      /// library's matrix throws when it has no inverse.
      /// </summary>
      public void Invert()
      {
         double d = M11 * M22 - M12 * M21;
         this = new LeadMatrix(M22 / d, -M12 / d, -M21 / d, M11 / d, (M21 * OffsetY - M22 * OffsetX) / d, (M12 * OffsetX - M11 * OffsetY) / d);
      }
   }
}

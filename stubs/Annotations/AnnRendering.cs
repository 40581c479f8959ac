// Replacement written for this project for an outside annotation library that cannot be had here:
// the engine that draws a container's objects onto a GDI+ Graphics.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using Leadtools.Annotations.Engine;

namespace Leadtools.Annotations.Rendering
{
   public class AnnWinFormsRenderingEngine : AnnRenderingEngine
   {
      readonly ObjectRenderer _renderer;

      public AnnWinFormsRenderingEngine() { _renderer = new ObjectRenderer(this); }

      /// <summary>The target while attached; null otherwise.</summary>
      public Graphics Context { get; private set; }

      public void Attach(AnnContainer container, Graphics context)
      {
         // This stub ignores container, unlike the library, whose Attach also keeps it as the
         // engine's Container.
         Context = context;
      }

      public void Detach()
      {
         Context = null;
      }

      public override IAnnObjectRenderer GetObjectRenderer(AnnObject annObject) { return _renderer; }

      /// <summary>Draws every object of a visible container, clipped to clipRect (container coordinates).</summary>
      public void RenderContainer(LeadRectD clipRect, AnnContainer container, bool runMode)
      {
         if (Context == null || !container.IsVisible)
            return;
         GraphicsState state = Context.Save();
         try
         {
            LeadRectD clip = container.Mapper.RectFromContainerCoordinates(clipRect, AnnFixedStateOperations.None);
            Context.SetClip(new RectangleF((float)clip.X, (float)clip.Y, (float)clip.Width, (float)clip.Height), CombineMode.Intersect);
            Context.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (AnnObject annObject in container.Children)
            {
               // Hotspots are click areas that show only while designing.
               if (!runMode || !(annObject is AnnHotspotObject))
                  _renderer.Render(container.Mapper, annObject);
            }
         }
         finally
         {
            Context.Restore(state);
         }
      }

      public static Font ToFont(AnnFont font)
      {
         return new Font(font.FontFamilyName, (float)font.FontSize, FontStyle.Regular, GraphicsUnit.Point);
      }

      class ObjectRenderer : IAnnObjectRenderer
      {
         readonly AnnWinFormsRenderingEngine _engine;
         public ObjectRenderer(AnnWinFormsRenderingEngine engine) { _engine = engine; }

         public void Render(AnnContainerMapper mapper, AnnObject annObject)
         {
            Graphics g = _engine.Context;
            PointF[] pts = annObject.Points.Select(p => ToScreen(mapper, p)).ToArray();
            double scale = mapper.ScaleFactor;
            using (Pen pen = CreatePen(annObject, scale))
            {
               if (annObject is AnnGroupObject)
               {
                  foreach (AnnObject child in ((AnnGroupObject)annObject).Children)
                     Render(mapper, child);
               }
               else if (annObject is AnnSelectionObject)
               {
                  if (((AnnSelectionObject)annObject).SelectedObjects.Count == 0)
                     return;
                  LeadRectD r = mapper.RectFromContainerCoordinates(annObject.Bounds, AnnFixedStateOperations.None);
                  using (Pen dash = new Pen(Color.Black) { DashStyle = DashStyle.Dash })
                     g.DrawRectangle(dash, (float)r.X, (float)r.Y, (float)r.Width, (float)r.Height);
               }
               else if (annObject is AnnPointObject)
               {
                  if (pts.Length > 0)
                     g.FillEllipse(pen.Brush, pts[0].X - 4, pts[0].Y - 4, 8, 8);
               }
               else if (annObject is AnnCrossProductObject)
               {
                  for (int i = 0; i + 1 < pts.Length; i += 2)
                  {
                     g.DrawLine(pen, pts[i], pts[i + 1]);
                     DrawLabel(g, annObject, mapper, Length(mapper, annObject.Points[i], annObject.Points[i + 1]), pts[i + 1]);
                  }
               }
               else if (annObject is AnnPolyRulerObject)
                  DrawRuler(g, pen, mapper, (AnnPolyRulerObject)annObject, pts);
               else if (annObject is AnnPolylineObject)
               {
                  if (pts.Length < 2)
                     return;
                  if (annObject is AnnPointerObject)
                     pen.CustomStartCap = new AdjustableArrowCap(4, 4);
                  if (annObject is AnnCurveObject && annObject.IsClosed)
                     g.DrawClosedCurve(pen, pts);
                  else if (annObject is AnnCurveObject)
                     g.DrawCurve(pen, pts);
                  else if (annObject.IsClosed)
                     g.DrawPolygon(pen, pts);
                  else
                     g.DrawLines(pen, pts);
               }
               else if (annObject is AnnFreehandHotspotObject)
               {
                  if (pts.Length > 1)
                     g.DrawPolygon(pen, pts);
               }
               else if (pts.Length == 4)
                  DrawBox(g, pen, mapper, annObject, pts, scale);
            }
         }

         void DrawBox(Graphics g, Pen pen, AnnContainerMapper mapper, AnnObject annObject, PointF[] pts, double scale)
         {
            PointF[] outline = pts;
            if (annObject is AnnEllipseObject)
            {
               // Parametric ellipse over the corner frame, so rotated and mirrored ellipses draw right.
               PointF c = new PointF((pts[0].X + pts[2].X) / 2, (pts[0].Y + pts[2].Y) / 2);
               outline = new PointF[72];
               for (int i = 0; i < outline.Length; i++)
               {
                  double t = i * 2 * Math.PI / outline.Length, cos = Math.Cos(t) / 2, sin = Math.Sin(t) / 2;
                  outline[i] = new PointF((float)(c.X + (pts[1].X - pts[0].X) * cos + (pts[3].X - pts[0].X) * sin), (float)(c.Y + (pts[1].Y - pts[0].Y) * cos + (pts[3].Y - pts[0].Y) * sin));
               }
            }
            if (annObject is AnnHiliteObject)
            {
               Color color = AnnSolidColorBrush.ToColor(((AnnHiliteObject)annObject).HiliteColor);
               using (Brush brush = new SolidBrush(Color.FromArgb(Math.Min((int)color.A, 128), color)))
                  g.FillPolygon(brush, outline);
               return;
            }
            if (annObject is AnnRedactionObject)
               g.FillPolygon(Brushes.Black, outline);
            else if (annObject is AnnNoteObject)
               g.FillPolygon(Brushes.LightYellow, outline);
            if (annObject.Stroke != null)
               g.DrawPolygon(pen, outline);

            string text = annObject is AnnTextObject ? ((AnnTextObject)annObject).Text : null;
            if (!string.IsNullOrEmpty(text) && annObject.Font != null)
            {
               float width = Distance(pts[0], pts[1]), height = Distance(pts[0], pts[3]);
               if (width < 1 || height < 1)
                  return;
               GraphicsState state = g.Save();
               // Maps the box (0,0,width,height) onto the corners, so the text turns and mirrors with the object.
               g.MultiplyTransform(new Matrix(new RectangleF(0, 0, width, height), new[] { pts[0], pts[1], pts[3] }));
               using (Font font = CreateFont(annObject.Font, annObject, scale))
               using (Brush brush = new SolidBrush(ColorOf(((AnnTextObject)annObject).TextForeground, Color.Black)))
                  g.DrawString(text, font, brush, new RectangleF(0, 0, width, height));
               g.Restore(state);
            }
         }

         void DrawRuler(Graphics g, Pen pen, AnnContainerMapper mapper, AnnPolyRulerObject ruler, PointF[] pts)
         {
            if (pts.Length < 2)
               return;
            g.DrawLines(pen, pts);
            if (ruler is AnnProtractorObject)
            {
               AnnLabel label = ruler.Labels.ContainsKey("AngleText") ? ruler.Labels["AngleText"] : new AnnLabel();
               label.Text = ((AnnProtractorObject)ruler).Angle.ToString("F1", CultureInfo.InvariantCulture) + "\u00B0";
               DrawText(g, ruler, mapper, label, pts[1]);
               return;
            }
            // Gauge and tick lengths are in control pixels when fixed, in container units otherwise.
            float gauge = (float)(10 * ((ruler.FixedStateOperations & AnnFixedStateOperations.GaugeLength) != 0 ? 1 : mapper.ScaleFactor));
            double length = 0;
            for (int i = 1; i < pts.Length; i++)
            {
               length += Length(mapper, ruler.Points[i - 1], ruler.Points[i]);
               PointF a = pts[i - 1], b = pts[i];
               float len = Distance(a, b);
               if (len == 0)
                  continue;
               float nx = -(b.Y - a.Y) / len, ny = (b.X - a.X) / len;
               void Across(PointF p, float size) { g.DrawLine(pen, p.X - nx * size / 2, p.Y - ny * size / 2, p.X + nx * size / 2, p.Y + ny * size / 2); }
               if (ruler.ShowGauge && i == 1)
                  Across(a, gauge);
               if (ruler.ShowGauge && i == pts.Length - 1)
                  Across(b, gauge);
               // One tick for every ten container units along the segment.
               double step = 10 * mapper.ScaleFactor;
               for (double d = step; ruler.ShowTickMarks && step > 2 && d < len; d += step)
                  Across(new PointF(a.X + (b.X - a.X) * (float)(d / len), a.Y + (b.Y - a.Y) * (float)(d / len)), gauge / 2);
            }
            PointF end = pts[pts.Length - 1], before = pts[pts.Length - 2];
            DrawLabel(g, ruler, mapper, length, new PointF((end.X + before.X) / 2, (end.Y + before.Y) / 2));
         }

         // The length of a segment in inches, from the container's resolution.
         static double Length(AnnContainerMapper mapper, LeadPointD a, LeadPointD b)
         {
            double dx = (b.X - a.X) / mapper.SourceDpiX * mapper.CalibrationScaleX, dy = (b.Y - a.Y) / mapper.SourceDpiY * mapper.CalibrationScaleY;
            return Math.Sqrt(dx * dx + dy * dy);
         }

         static void DrawLabel(Graphics g, AnnObject annObject, AnnContainerMapper mapper, double inches, PointF at)
         {
            AnnUnit unit = annObject is AnnPolyRulerObject ? ((AnnPolyRulerObject)annObject).MeasurementUnit : AnnUnit.Millimeter;
            double value = inches * UnitsPerInch(unit);
            DrawText(g, annObject, mapper, new AnnLabel { Text = value.ToString("F2", CultureInfo.InvariantCulture) + " " + Abbreviation(unit) }, at);
         }

         static double UnitsPerInch(AnnUnit unit)
         {
            switch (unit)
            {
               case AnnUnit.Feet: return 1.0 / 12;
               case AnnUnit.Micrometer: return 25400;
               case AnnUnit.Millimeter: return 25.4;
               case AnnUnit.Centimeter: return 2.54;
               case AnnUnit.Meter: return 0.0254;
               default: return 1;
            }
         }

         static string Abbreviation(AnnUnit unit)
         {
            switch (unit)
            {
               case AnnUnit.Feet: return "ft";
               case AnnUnit.Micrometer: return "um";
               case AnnUnit.Millimeter: return "mm";
               case AnnUnit.Centimeter: return "cm";
               case AnnUnit.Meter: return "m";
               default: return "in";
            }
         }

         static void DrawText(Graphics g, AnnObject annObject, AnnContainerMapper mapper, AnnLabel label, PointF at)
         {
            using (Font font = CreateFont(annObject.Font ?? new AnnFont("Arial", 12), annObject, mapper.ScaleFactor))
            using (Brush brush = new SolidBrush(ColorOf(annObject.Stroke?.Stroke, Color.Black)))
            {
               SizeF extent = g.MeasureString(label.Text, font);
               PointF location = new PointF(at.X + 4, at.Y + 4);
               if (label.RestrictionMode == AnnLabelRestriction.RestrictToContainer && annObject.Parent != null)
               {
                  // The label is moved back inside the container's area on screen.
                  LeadSizeD s = annObject.Parent.Size;
                  LeadRectD area = mapper.RectFromContainerCoordinates(new LeadRectD(0, 0, s.Width, s.Height), AnnFixedStateOperations.None);
                  location.X = (float)Math.Max(area.Left, Math.Min(location.X, area.Right - extent.Width));
                  location.Y = (float)Math.Max(area.Top, Math.Min(location.Y, area.Bottom - extent.Height));
               }
               g.DrawString(label.Text, font, brush, location);
            }
         }

         static Pen CreatePen(AnnObject annObject, double scale)
         {
            AnnStroke stroke = annObject.Stroke;
            double width = stroke == null ? 1 : stroke.StrokeThickness.Value * ((annObject.FixedStateOperations & AnnFixedStateOperations.StrokeWidth) != 0 ? 1 : scale);
            Pen pen = new Pen(ColorOf(stroke?.Stroke, Color.Red), (float)Math.Max(width, 1));
            if (stroke != null && stroke.StrokeDashArray != null && stroke.StrokeDashArray.Length > 0)
               pen.DashPattern = Array.ConvertAll(stroke.StrokeDashArray, d => (float)Math.Max(d, 0.1));
            return pen;
         }

         static Font CreateFont(AnnFont annFont, AnnObject annObject, double scale)
         {
            double size = annFont.FontSize * 96 / 72 * ((annObject.FixedStateOperations & AnnFixedStateOperations.FontSize) != 0 ? 1 : scale);
            return new Font(annFont.FontFamilyName, (float)Math.Max(size, 1), FontStyle.Regular, GraphicsUnit.Pixel);
         }

         static Color ColorOf(AnnBrush brush, Color fallback) { return brush is AnnSolidColorBrush ? AnnSolidColorBrush.ToColor(((AnnSolidColorBrush)brush).Color) : fallback; }

         static PointF ToScreen(AnnContainerMapper mapper, LeadPointD p)
         {
            LeadPointD s = mapper.PointFromContainerCoordinates(p, AnnFixedStateOperations.None);
            return new PointF((float)s.X, (float)s.Y);
         }

         static float Distance(PointF a, PointF b) { return (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y)); }
      }
   }
}

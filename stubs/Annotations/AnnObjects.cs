// Replacement written for this project for an outside annotation library that cannot be had here:
// the annotation objects. Every object keeps its shape as points in container coordinates, so
// rotating, scaling and mirroring act on those points.
using System;
using System.Collections.Generic;

namespace Leadtools.Annotations.Engine
{
   public abstract class AnnObject
   {
      protected AnnObject(int id)
      {
         Id = id;
         Points = new List<LeadPointD>();
         Stroke = AnnStroke.Create(AnnSolidColorBrush.Create("red"), LeadLengthDExtensions.Create(1));
         Font = new AnnFont("Arial", 12);
         Labels = new Dictionary<string, AnnLabel>();
      }

      public int Id { get; private set; }
      public void SetId(int id) { Id = id; }
      /// <summary>The container whose Children hold this object.</summary>
      public AnnContainer Parent { get; internal set; }
      public IList<LeadPointD> Points { get; private set; }
      public AnnStroke Stroke { get; set; }
      public AnnFont Font { get; set; }
      public AnnFixedStateOperations FixedStateOperations { get; set; }
      public IDictionary<string, AnnLabel> Labels { get; private set; }
      /// <summary>A closed shape joins its last point to its first and is hit inside.</summary>
      public virtual bool IsClosed { get { return false; } set { } }

      public virtual LeadRectD Bounds { get { return AnnContainerMapper.Bounds(Points); } }

      public virtual LeadPointD RotateCenter
      {
         get
         {
            LeadRectD r = Bounds;
            return new LeadPointD(r.X + r.Width / 2, r.Y + r.Height / 2);
         }
      }

      /// <summary>Turns the object by angle degrees (clockwise on screen) about origin.</summary>
      public void Rotate(double angle, LeadPointD origin)
      {
         double a = angle * Math.PI / 180, cos = Math.Cos(a), sin = Math.Sin(a);
         TransformPoints(p => new LeadPointD(origin.X + (p.X - origin.X) * cos - (p.Y - origin.Y) * sin, origin.Y + (p.X - origin.X) * sin + (p.Y - origin.Y) * cos));
      }

      public void Scale(double scaleX, double scaleY, LeadPointD origin)
      {
         TransformPoints(p => new LeadPointD(origin.X + (p.X - origin.X) * scaleX, origin.Y + (p.Y - origin.Y) * scaleY));
      }

      public void Translate(double offsetX, double offsetY)
      {
         TransformPoints(p => new LeadPointD(p.X + offsetX, p.Y + offsetY));
      }

      protected internal virtual void TransformPoints(Func<LeadPointD, LeadPointD> transform)
      {
         for (int i = 0; i < Points.Count; i++)
            Points[i] = transform(Points[i]);
      }

      /// <summary>True when point lies within hitTestBuffer of the outline, or inside a closed shape.</summary>
      public virtual bool HitTestPoint(LeadPointD point, double hitTestBuffer)
      {
         double buffer = hitTestBuffer + (Stroke != null ? Stroke.StrokeThickness.Value / 2 : 0);
         int n = Points.Count;
         if (n == 1)
            return Distance(point, Points[0], Points[0]) <= buffer;
         for (int i = 0; i + 1 < n || (IsClosed && i < n); i++)
         {
            if (Distance(point, Points[i], Points[(i + 1) % n]) <= buffer)
               return true;
         }
         return IsClosed && IsInside(point);
      }

      bool IsInside(LeadPointD p)
      {
         bool inside = false;
         for (int i = 0, j = Points.Count - 1; i < Points.Count; j = i++)
         {
            LeadPointD a = Points[i], b = Points[j];
            if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
               inside = !inside;
         }
         return inside;
      }

      internal static LeadRectD UnionBounds(IEnumerable<AnnObject> objects)
      {
         List<LeadPointD> corners = new List<LeadPointD>();
         foreach (AnnObject item in objects)
         {
            LeadRectD r = item.Bounds;
            corners.Add(r.Location);
            corners.Add(new LeadPointD(r.Right, r.Bottom));
         }
         return AnnContainerMapper.Bounds(corners);
      }

      internal static double Distance(LeadPointD p, LeadPointD a, LeadPointD b)
      {
         double dx = b.X - a.X, dy = b.Y - a.Y, len = dx * dx + dy * dy;
         double t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len));
         double x = a.X + t * dx - p.X, y = a.Y + t * dy - p.Y;
         return Math.Sqrt(x * x + y * y);
      }

      /// <summary>Deep copy of the same runtime type, not in any container.</summary>
      public virtual AnnObject Clone()
      {
         AnnObject copy = (AnnObject)MemberwiseClone();
         copy.Parent = null;
         copy.Points = new List<LeadPointD>(Points);
         copy.Stroke = Stroke == null ? null : Stroke.Clone();
         copy.Font = Font == null ? null : Font.Clone();
         copy.Labels = new Dictionary<string, AnnLabel>();
         foreach (KeyValuePair<string, AnnLabel> label in Labels)
            copy.Labels.Add(label.Key, label.Value.Clone());
         return copy;
      }
   }

   public class AnnPolylineObject : AnnObject
   {
      bool _isClosed;
      public AnnPolylineObject() : base(-5) { }
      public override bool IsClosed { get { return _isClosed; } set { _isClosed = value; } }
   }

   public class AnnCurveObject : AnnPolylineObject
   {
      public AnnCurveObject() { SetId(-7); }
   }

   /// <summary>Arrow from Points[1] to the tip at Points[0].</summary>
   public class AnnPointerObject : AnnPolylineObject
   {
      public AnnPointerObject() { SetId(-9); }
   }

   /// <summary>A measured polyline; its length shows in MeasurementUnit.</summary>
   public class AnnPolyRulerObject : AnnPolylineObject
   {
      public AnnPolyRulerObject() { SetId(-24); ShowTickMarks = true; ShowGauge = true; }
      public AnnUnit MeasurementUnit { get; set; }
      public bool ShowGauge { get; set; }
      public bool ShowTickMarks { get; set; }

      /// <summary>Length of the polyline in container units times calibrationScale.</summary>
      public LeadLengthD GetRulerLength(double calibrationScale)
      {
         double length = 0;
         for (int i = 1; i < Points.Count; i++)
            length += Distance(Points[i], Points[i - 1], Points[i - 1]);
         return LeadLengthDExtensions.Create(length * calibrationScale);
      }
   }

   public class AnnRulerObject : AnnPolyRulerObject
   {
      public AnnRulerObject() { SetId(-23); }
   }

   /// <summary>Angle at the vertex Points[1] between the arms to Points[0] and Points[2]; shown by the "AngleText" label.</summary>
   public class AnnProtractorObject : AnnPolyRulerObject
   {
      public AnnProtractorObject() { SetId(-25); Labels.Add("AngleText", new AnnLabel()); }

      internal double Angle
      {
         get
         {
            if (Points.Count < 3)
               return 0;
            double a1 = Math.Atan2(Points[0].Y - Points[1].Y, Points[0].X - Points[1].X);
            double a2 = Math.Atan2(Points[2].Y - Points[1].Y, Points[2].X - Points[1].X);
            double angle = Math.Abs(a1 - a2) * 180 / Math.PI;
            return angle > 180 ? 360 - angle : angle;
         }
      }
   }

   /// <summary>Two crossing measured lines: Points[0]-Points[1] and Points[2]-Points[3].</summary>
   public class AnnCrossProductObject : AnnObject
   {
      public AnnCrossProductObject() : base(-26) { }
   }

   public class AnnPointObject : AnnObject
   {
      public AnnPointObject() : base(-21) { Points.Add(new LeadPointD()); }
   }

   /// <summary>Corners in Points: top-left, top-right, bottom-right, bottom-left.</summary>
   public class AnnRectangleObject : AnnObject
   {
      public AnnRectangleObject() : base(-3) { Rect = new LeadRectD(); }
      public override bool IsClosed { get { return true; } set { } }

      public LeadRectD Rect
      {
         get { return Bounds; }
         set
         {
            Points.Clear();
            foreach (LeadPointD corner in AnnContainerMapper.Corners(value))
               Points.Add(corner);
         }
      }
   }

   public class AnnEllipseObject : AnnRectangleObject
   {
      public AnnEllipseObject() { SetId(-4); }

      public override bool HitTestPoint(LeadPointD point, double hitTestBuffer)
      {
         // The point is written as centre + a*u + b*v over the half axes u and v; inside when a²+b² <= 1.
         LeadPointD c = RotateCenter;
         double ux = (Points[1].X - Points[0].X) / 2, uy = (Points[1].Y - Points[0].Y) / 2;
         double vx = (Points[3].X - Points[0].X) / 2, vy = (Points[3].Y - Points[0].Y) / 2;
         double det = ux * vy - uy * vx;
         if (det == 0)
            return base.HitTestPoint(point, hitTestBuffer);
         double px = point.X - c.X, py = point.Y - c.Y;
         double a = (px * vy - py * vx) / det, b = (ux * py - uy * px) / det;
         double slack = hitTestBuffer / Math.Max(1e-9, Math.Min(Math.Sqrt(ux * ux + uy * uy), Math.Sqrt(vx * vx + vy * vy)));
         return Math.Sqrt(a * a + b * b) <= 1 + slack;
      }
   }

   public class AnnHiliteObject : AnnRectangleObject
   {
      public AnnHiliteObject() { SetId(-11); HiliteColor = "yellow"; }
      /// <summary>A colour name or "#AARRGGBB".</summary>
      public string HiliteColor { get; set; }
   }

   public class AnnHotspotObject : AnnRectangleObject
   {
      public AnnHotspotObject() { SetId(-18); }
   }

   /// <summary>A hotspot whose outline is any closed polygon of Points.</summary>
   public class AnnFreehandHotspotObject : AnnHotspotObject
   {
      public AnnFreehandHotspotObject() { SetId(-19); Points.Clear(); }
   }

   public class AnnRedactionObject : AnnRectangleObject
   {
      public AnnRedactionObject() { SetId(-22); }
   }

   public class AnnEncryptObject : AnnRectangleObject
   {
      public AnnEncryptObject() { SetId(-27); }
   }

   public class AnnAudioObject : AnnRectangleObject
   {
      public AnnAudioObject() { SetId(-28); }
   }

   public class AnnRubberStampObject : AnnRectangleObject
   {
      public AnnRubberStampObject() { SetId(-17); }
   }

   public class AnnTextObject : AnnRectangleObject
   {
      public AnnTextObject() { SetId(-12); Text = string.Empty; TextForeground = AnnSolidColorBrush.Create("black"); }
      public string Text { get; set; }
      public AnnBrush TextForeground { get; set; }

      public override AnnObject Clone()
      {
         AnnTextObject copy = (AnnTextObject)base.Clone();
         copy.TextForeground = TextForeground == null ? null : TextForeground.Clone();
         return copy;
      }
   }

   public class AnnTextRollupObject : AnnTextObject
   {
      public AnnTextRollupObject() { SetId(-13); }
   }

   public class AnnNoteObject : AnnTextObject
   {
      public AnnNoteObject() { SetId(-15); }
   }

   public class AnnTextPointerObject : AnnTextObject
   {
      public AnnTextPointerObject() { SetId(-14); }
   }

   /// <summary>Objects moved together; they leave their container when they join the group.</summary>
   public class AnnGroupObject : AnnObject
   {
      public AnnGroupObject() : base(0) { Children = new AnnObjectCollection(); }
      public AnnObjectCollection Children { get; private set; }

      public override LeadRectD Bounds { get { return UnionBounds(Children); } }

      protected internal override void TransformPoints(Func<LeadPointD, LeadPointD> transform)
      {
         foreach (AnnObject child in Children)
            child.TransformPoints(transform);
      }

      public override bool HitTestPoint(LeadPointD point, double hitTestBuffer)
      {
         foreach (AnnObject child in Children)
         {
            if (child.HitTestPoint(point, hitTestBuffer))
               return true;
         }
         return false;
      }

      public override AnnObject Clone()
      {
         AnnGroupObject copy = (AnnGroupObject)base.Clone();
         copy.Children = new AnnObjectCollection();
         foreach (AnnObject child in Children)
            copy.Children.Add(child.Clone());
         return copy;
      }
   }

   /// <summary>The objects selected together in a container; they stay in that container.</summary>
   public class AnnSelectionObject : AnnObject
   {
      public AnnSelectionObject() : base(-1) { SelectedObjects = new List<AnnObject>(); }
      public IList<AnnObject> SelectedObjects { get; private set; }

      public override LeadRectD Bounds { get { return UnionBounds(SelectedObjects); } }

      protected internal override void TransformPoints(Func<LeadPointD, LeadPointD> transform)
      {
         foreach (AnnObject item in SelectedObjects)
            item.TransformPoints(transform);
      }

      public override bool HitTestPoint(LeadPointD point, double hitTestBuffer)
      {
         LeadRectD r = Bounds;
         return point.X >= r.Left - hitTestBuffer && point.X <= r.Right + hitTestBuffer && point.Y >= r.Top - hitTestBuffer && point.Y <= r.Bottom + hitTestBuffer;
      }

      public override AnnObject Clone()
      {
         AnnSelectionObject copy = (AnnSelectionObject)base.Clone();
         copy.SelectedObjects = new List<AnnObject>(SelectedObjects);
         return copy;
      }
   }
}

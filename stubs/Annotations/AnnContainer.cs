// Replacement written for this project for an outside annotation library that cannot be had here:
// the annotation container, its object collection and the mapper between control pixels and
// container coordinates.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Leadtools.Annotations.Engine
{
   /// <summary>Objects of a container or a group; a container's collection makes itself the Parent of what it holds.</summary>
   public class AnnObjectCollection : Collection<AnnObject>
   {
      readonly AnnContainer _owner;
      static readonly AnnObject[] None = new AnnObject[0];

      public AnnObjectCollection() { }
      internal AnnObjectCollection(AnnContainer owner) { _owner = owner; }

      public event EventHandler<AnnNotifyCollectionChangedEventArgs> CollectionChanged;

      protected override void InsertItem(int index, AnnObject item)
      {
         base.InsertItem(index, item);
         if (_owner != null)
            item.Parent = _owner;
         OnCollectionChanged(new[] { item }, None);
      }

      protected override void RemoveItem(int index)
      {
         AnnObject old = this[index];
         base.RemoveItem(index);
         Release(old);
         OnCollectionChanged(None, new[] { old });
      }

      protected override void ClearItems()
      {
         AnnObject[] old = new AnnObject[Count];
         CopyTo(old, 0);
         base.ClearItems();
         foreach (AnnObject item in old)
            Release(item);
         OnCollectionChanged(None, old);
      }

      void Release(AnnObject item)
      {
         if (_owner != null && item.Parent == _owner)
            item.Parent = null;
      }

      void OnCollectionChanged(AnnObject[] newItems, AnnObject[] oldItems)
      {
         EventHandler<AnnNotifyCollectionChangedEventArgs> handler = CollectionChanged;
         if (handler != null)
            handler(this, new AnnNotifyCollectionChangedEventArgs(newItems, oldItems));
      }
   }

   /// <summary>
   /// Maps container coordinates to control pixels: a point is scaled by TargetDpi / SourceDpi, then
   /// by Transform (zoom and pan), then moved by Offset.
   /// </summary>
   public class AnnContainerMapper
   {
      LeadMatrix _transform = LeadMatrix.Identity;

      public AnnContainerMapper(double sourceDpiX, double sourceDpiY, double targetDpiX, double targetDpiY)
      {
         MapResolutions(sourceDpiX, sourceDpiY, targetDpiX, targetDpiY);
      }

      public double SourceDpiX { get; private set; }
      public double SourceDpiY { get; private set; }
      public double TargetDpiX { get; private set; }
      public double TargetDpiY { get; private set; }
      public LeadPointD Offset { get; set; }
      /// <summary>Real length of a container unit over its length at SourceDpi, per axis; rulers measure with it, the drawing does not use it.</summary>
      public double CalibrationScaleX { get; set; } = 1;
      public double CalibrationScaleY { get; set; } = 1;
      public LeadMatrix Transform { get { return _transform; } }

      public void MapResolutions(double sourceDpiX, double sourceDpiY, double targetDpiX, double targetDpiY)
      {
         SourceDpiX = sourceDpiX;
         SourceDpiY = sourceDpiY;
         TargetDpiX = targetDpiX;
         TargetDpiY = targetDpiY;
      }

      public void UpdateTransform(LeadMatrix transform) { _transform = transform; }

      public LeadPointD PointFromContainerCoordinates(LeadPointD point, AnnFixedStateOperations operations)
      {
         LeadPointD p = _transform.Transform(new LeadPointD(point.X * TargetDpiX / SourceDpiX, point.Y * TargetDpiY / SourceDpiY));
         return new LeadPointD(p.X + Offset.X, p.Y + Offset.Y);
      }

      public LeadPointD PointToContainerCoordinates(LeadPointD point)
      {
         LeadMatrix inverse = _transform;
         inverse.Invert();
         LeadPointD p = inverse.Transform(new LeadPointD(point.X - Offset.X, point.Y - Offset.Y));
         return new LeadPointD(p.X * SourceDpiX / TargetDpiX, p.Y * SourceDpiY / TargetDpiY);
      }

      public LeadRectD RectFromContainerCoordinates(LeadRectD rect, AnnFixedStateOperations operations)
      {
         return Bounds(Array.ConvertAll(Corners(rect), p => PointFromContainerCoordinates(p, operations)));
      }

      public LeadRectD RectToContainerCoordinates(LeadRectD rect)
      {
         return Bounds(Array.ConvertAll(Corners(rect), PointToContainerCoordinates));
      }

      public LeadSizeD SizeToContainerCoordinates(LeadSizeD size)
      {
         LeadRectD r = RectToContainerCoordinates(new LeadRectD(0, 0, size.Width, size.Height));
         return new LeadSizeD(r.Width, r.Height);
      }

      /// <summary>Pixels that one container unit covers on screen (the mean of both axes).</summary>
      public double ScaleFactor
      {
         get
         {
            double det = Math.Abs(_transform.M11 * _transform.M22 - _transform.M12 * _transform.M21);
            return Math.Sqrt(det * TargetDpiX / SourceDpiX * TargetDpiY / SourceDpiY);
         }
      }

      public AnnContainerMapper Clone() { return (AnnContainerMapper)MemberwiseClone(); }

      internal static LeadPointD[] Corners(LeadRectD r)
      {
         return new[] { r.Location, new LeadPointD(r.Right, r.Top), new LeadPointD(r.Right, r.Bottom), new LeadPointD(r.Left, r.Bottom) };
      }

      /// <summary>The smallest axis-aligned rectangle holding the points.</summary>
      internal static LeadRectD Bounds(IEnumerable<LeadPointD> points)
      {
         double left = double.MaxValue, top = double.MaxValue, right = double.MinValue, bottom = double.MinValue;
         foreach (LeadPointD p in points)
         {
            left = Math.Min(left, p.X);
            top = Math.Min(top, p.Y);
            right = Math.Max(right, p.X);
            bottom = Math.Max(bottom, p.Y);
         }
         return left > right ? new LeadRectD() : new LeadRectD(left, top, right - left, bottom - top);
      }
   }

   public class AnnContainer
   {
      public AnnContainer()
      {
         Children = new AnnObjectCollection(this);
         Mapper = new AnnContainerMapper(96, 96, 96, 96);
         IsVisible = true;
         IsEnabled = true;
      }

      public AnnObjectCollection Children { get; private set; }
      public AnnContainerMapper Mapper { get; private set; }
      /// <summary>Container origin in control pixels.</summary>
      public LeadPointD Offset { get { return Mapper.Offset; } set { Mapper.Offset = value; } }
      /// <summary>Size in container units.</summary>
      public LeadSizeD Size { get; set; }
      /// <summary>A hidden container is not rendered.</summary>
      public bool IsVisible { get; set; }
      /// <summary>A disabled container is not hit by HitTestPoint.</summary>
      public bool IsEnabled { get; set; }

      /// <summary>Objects under a container point, topmost first; an empty array when none is hit.</summary>
      public AnnObject[] HitTestPoint(LeadPointD point)
      {
         List<AnnObject> hits = new List<AnnObject>();
         if (IsEnabled)
         {
            // The tolerance is three control pixels whatever the zoom.
            double buffer = 3 / Mapper.ScaleFactor;
            for (int i = Children.Count - 1; i >= 0; i--)
            {
               if (Children[i].HitTestPoint(point, buffer))
                  hits.Add(Children[i]);
            }
         }
         return hits.ToArray();
      }

      /// <summary>Deep copy: the objects are cloned, so changes to the copy do not reach this container.</summary>
      public AnnContainer Clone()
      {
         AnnContainer copy = new AnnContainer();
         copy.Mapper = Mapper.Clone();
         copy.Size = Size;
         copy.IsVisible = IsVisible;
         copy.IsEnabled = IsEnabled;
         foreach (AnnObject child in Children)
            copy.Children.Add(child.Clone());
         return copy;
      }
   }
}

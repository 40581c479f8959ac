/*
 * Holds the points of a multi-planar reconstruction polygon, along with per-point path data and
 * the paraxial cut cells attached to its segments. Initialize wires both collections. Adding or
 * removing a point resizes three bookkeeping lists and reruns RecalculateDistance. Adding or
 * removing a cut links the cut back to this polygon and redraws the owning cell and the panoramic
 * cell. Recalculate also asks the owning cell to rebuild the panoramic image once the polygon has
 * at least one segment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents a MPR (Multi-planner reconstruction polygon)
   /// </summary>
   public partial class MedicalViewerMPRPolygon
   {      
      private MedicalViewerPointCollection<PointF> _points;
      private MedicalViewerBaseCell               _parent;
      private MedicalViewerPanoramicCell         _panoramicRepresentation;
      private MedicalViewerCollection<MedicalViewerParaxialCutCell> _paraxialCuts;
      
      /// <summary>
      /// One entry per point. X is the path length from the first point up to this one, and Y is
      /// the length of the segment that leaves it. The last point's Y is 0.
      /// </summary>
      internal List<PointF> _distance;
      /// <summary>
      /// For each point, the vector to the next point; PointF.Empty for the last point.
      /// </summary>
      internal List<PointF> _lineDifference;
      /// <summary>
      /// For each segment start, the number of paraxial slices that fit along it; 0 when no cut on
      /// that segment has a positive ParaxialDistance.
      /// </summary>
      internal List<int> _numberOfSlices;
      internal List<LeadLine> ThicknessLines;
      /// <summary>
      /// Represents the color of the polygon
      /// </summary>
      private Color  _color;
      private int    _thickness;
      private bool  _enableDragThickness;

      /// <summary>
      /// The back-reference must be set first, because the Recalculate call goes through
      /// e.Item.Polygon. Only the cut's own segment is passed on.
      /// </summary>
      private void OnParaxialCutAdded(object sender, MedicalViewerCollectionEventArgs<MedicalViewerParaxialCutCell> e)
      {
         e.Item.Polygon = this;
         e.Item.Polygon.Recalculate(e.Item.PolygonLineIndex);
         MedicalViewerPanoramicCell pan = _panoramicRepresentation;
         if (pan != null)
         {
            pan.RefreshAnnotation();
         }
         MedicalViewerBaseCell parent = _parent;
         if (parent != null)
         {
            parent.RefreshAnnotation();
         }
      }
      /// <summary>
      /// Slice counts depend on the remaining cuts, so distances are recomputed, but only when the
      /// polygon is attached to a cell.
      /// </summary>
      private void OnParaxialCutRemoved(object sender, MedicalViewerCollectionEventArgs<MedicalViewerParaxialCutCell> e)
      {
         MedicalViewerPanoramicCell pan = _panoramicRepresentation;
         if (pan != null)
         {
            pan.RefreshAnnotation();
         }
         MedicalViewerBaseCell parent = _parent;
         if (parent != null)
         {
            parent.RefreshAnnotation();
            RecalculateDistance();
         }
      }

      /// <summary>
      /// Swaps the bitmap list of the panoramic cell's first image in place, then has the native
      /// container redraw that cell.
      /// </summary>
      private void UpdatePanormicImage(MedicalViewerPanoramicCell panoramicRepresentation, RasterImage image)
      {
         unsafe
         {
            {
               NativeMethods.UpdateImage((HWND__*)panoramicRepresentation.Handle.ToPointer(), 0, (HBITMAPLIST__*)image.BitmapList.ToPointer());
               NativeMethods.L_DispContainerUpdateCellView((HWND__*)panoramicRepresentation.Handle.ToPointer(), 0);
            }
         }
      }

      private void SetPanormicImageForTheFirstTime(MedicalViewerPanoramicCell panoramicRepresentation, RasterImage image)
      {
         panoramicRepresentation.Image = image;
      }
      /// <summary>
      /// Constructs a new medical viewer MPR polygon
      /// </summary>
      /// <param name="parent">Cell that contain the polygon</param>
      public MedicalViewerMPRPolygon(MedicalViewerCell parent)
      {
         Initialize(parent);
      }
      /// <summary>
      /// Constructs a new medical viewer MPR polygon
      /// </summary>
      public MedicalViewerMPRPolygon()
      {
         Initialize(null);
      }
      /// <summary>
      /// Gets or sets the thickness of the polygon lines
      /// </summary>
      public int Thickness
      {
         get
         {
            return this._thickness;
         }
         set
         {
            // Thickness redraws both the panoramic cell and the owning cell, whereas Color below
            // redraws only the owning cell.
            this._thickness = value;
            MedicalViewerPanoramicCell pan = _panoramicRepresentation;
                  if (pan != null)
                  {
                     pan.RefreshAnnotation();
                  }
            MedicalViewerBaseCell parent = _parent;
            if (parent != null)
            {
                    parent.RefreshAnnotation();
            }
         }
      }

      public bool EnableDragThickness
      {
         get
         {
            return this._enableDragThickness;
         }
         set
         {
            this._enableDragThickness = value;
         }
      }
      /// <summary>
      /// gets the points of the polygon
      /// </summary>
      public MedicalViewerPointCollection<PointF> Points
      {
         get
         {
            return this._points;
         }
      }
      /// <summary>
      /// Gets or sets the parent of the polygon
      /// </summary>
      public MedicalViewerBaseCell Parent
      {
         get
         {
            return this._parent;
         }
         internal set
         {
            this._parent = value;
         }
      }
      /// <summary>
      /// Gets or sets the panoramic representation cell
      /// </summary>
      public MedicalViewerPanoramicCell PanoramicRepresentation
      {
         get
         {
            return this._panoramicRepresentation;
         }
         set
         {
            // Assigning the same cell again does nothing, and assigning null only clears the
            // field.
            if (this._panoramicRepresentation != value)
            {
               this._panoramicRepresentation = value;
               if (value != null)
               {
                  MedicalViewerCell cell = null;
                  // The owner is found through the assigned cell's own Polygon, which must belong
                  // to a MedicalViewerCell. Otherwise the exception below is thrown after the
                  // field has already been changed.
                  if (value.Polygon._parent is MedicalViewerCell)
                  {
                     cell = (MedicalViewerCell)value.Polygon._parent;
                  }
                  if (cell == null)
                  {
                     throw new Exception("The polygon is not assigned to any parent");
                  }
                  int index = cell.Polygons.IndexOf(value.Polygon);
                  cell.UpdatePanoramicImage(index, -2);
               }
            }
         }
      }

      /// <summary>
      /// Gets the related parax
      /// </summary>
      public MedicalViewerCollection<MedicalViewerParaxialCutCell> ParaxialCuts
      {
         get
         {
            return this._paraxialCuts;
         }
      }
      /// <summary>
      /// Gets or sets polygon color
      /// </summary>
      public Color Color
      {
         get
         {
            return this._color;
         }
         set
         {
            this._color = value;
            MedicalViewerBaseCell parent = _parent;
            if (parent != null)
            {
               parent.RefreshAnnotation();
            }
         }
      }

      private void OnPointAdded(object sender, MedicalViewerCollectionEventArgs<PointF> e)
      {
         // Zero placeholders keep the lists as long as _points; RecalculateDistance overwrites
         // every entry.
         this._distance.Add(new PointF(0, 0));
         this._lineDifference.Add(new PointF(0, 0));
         this._numberOfSlices.Add(0);


         RecalculateDistance();
      }
      private void OnPointRemoved(object sender, MedicalViewerCollectionEventArgs<PointF> e)
      {
         // removing related paraxials
         for (int i = 0; i < _paraxialCuts.Count; i++)
         {
            // After the removal, valid segment indexes run from 0 to Count - 2, so cuts on any
            // later segment are dropped. For example, going from 4 to 3 points drops cuts on
            // segment 2. i steps back because RemoveAt shifts the following cuts down.
            if (_paraxialCuts[i].PolygonLineIndex >= _points.Count - 1)
            {
               _paraxialCuts.RemoveAt(i);
               i--;
            }
         }
         // The last entry goes whichever point was removed, because the recalculation rewrites all
         // remaining entries from the points.
         this._distance.RemoveAt(_distance.Count - 1);
         this._lineDifference.RemoveAt(_lineDifference.Count - 1);
         this._numberOfSlices.RemoveAt(_numberOfSlices.Count - 1);

         RecalculateDistance();
      }
      private void Initialize(MedicalViewerCell parent)
      {
         this._points = new MedicalViewerPointCollection<PointF>();
         // Handlers are attached before any point or cut exists, so the bookkeeping lists match
         // _points from the start.
         this._points.ItemAdded += OnPointAdded;
         this._points.ItemRemoved += OnPointRemoved;
         this._distance = new List<PointF>();
         this._lineDifference = new List<PointF>();
         this._numberOfSlices = new List<int>();
         this._color = Color.FromArgb(0, 128, 255);
         this._parent = parent;
         this._paraxialCuts = new MedicalViewerCollection<MedicalViewerParaxialCutCell>();
         _paraxialCuts.ItemAdded += OnParaxialCutAdded;
         _paraxialCuts.ItemRemoved += OnParaxialCutRemoved;
         
      }
      private void RemoveThePolygon()
      {
         // Needs a parent; it removes this polygon from that parent's own list.
         this._parent._polygons.Remove(this);
      }
      /// <summary>
      /// Per point: the path length up to it with the length of its segment, and the step to the
      /// next point; per segment, how many paraxial slices of its cut fit along it.
      /// </summary>
      internal void RecalculateDistance()
      {
         float total = 0;
         for (int i = 0; i < _points.Count; i++)
         {
            // Example: points (0,0), (3,4), (3,10) give steps (3,4), (0,6) and Empty, with lengths
            // 5, 6 and 0. _distance then becomes (0,5), (5,6), (11,0).
            PointF step = i + 1 < _points.Count ? new PointF(_points[i + 1].X - _points[i].X, _points[i + 1].Y - _points[i].Y) : PointF.Empty;
            float length = (float)Math.Sqrt(step.X * step.X + step.Y * step.Y);
            _distance[i] = new PointF(total, length);
            _lineDifference[i] = step;
            _numberOfSlices[i] = 0;
            for (int j = 0; j < _paraxialCuts.Count; j++)
            {
               // A cut on segment 0 with ParaxialDistance 2 gives (int)(5 / 2) + 1 = 3 slices.
               // When several cuts share a segment, the last one in ParaxialCuts wins.
               if (_paraxialCuts[j].PolygonLineIndex == i && _paraxialCuts[j].ParaxialDistance > 0)
                  _numberOfSlices[i] = (int)(length / _paraxialCuts[j].ParaxialDistance) + 1;
            }
            total += length;
         }
      }

      /// <summary>
      /// Shared redraw, called when a cut's LinesColor, ActiveLineColor or ShowLines changes.
      /// </summary>
      internal void RefreshAll()
      {
         MedicalViewerPanoramicCell pan = _panoramicRepresentation;
         if (pan != null)
         {
            pan.RefreshAnnotation();
         }
         MedicalViewerBaseCell parent = _parent;
         if (parent != null)
         {
            parent.RefreshAnnotation();
         }
      }
      /// <summary>
      /// Recalculates the polygon
      /// </summary>
      public void Recalculate(int lineIndex)
      {
         RecalculateDistance();
         if (_points.Count > 1 && _parent != null)
         {
            // With fewer than two points there is no line, and outside a cell no panoramic
            // image, so only distances are updated.
            _parent.UpdatePanoramicImage(_parent._polygons.IndexOf(this), lineIndex);
         }
      }
      /// <summary>
      /// Same as the overload above, but passes -1 rather than a specific line index.
      /// </summary>
      public void Recalculate()
      {
         RecalculateDistance();
         if (_points.Count > 1 && _parent != null)
         {
            _parent.UpdatePanoramicImage(_parent._polygons.IndexOf(this), -1);
         }
      }
   }
}

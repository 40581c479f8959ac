using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents a <see cref="MedicalViewerBaseCell"/> used to display a slice that is orthogonal(90 degree) to the axis of a Multi-Planer Reconstruction polygon,
   /// the image supposed to contains <see cref="MedicalViewerBaseCell.Length"/> and the user using the <see cref="MedicalViewerParaxialCutCell.ParaxialDistance"/> to control the distance of the image from the axis of the polygon
   /// </summary>
   public class MedicalViewerParaxialCutCell : MedicalViewerMultiCell
   {
      private MedicalViewerMPRPolygon _polygon;
      internal float _distance;
      internal float _length;
      private int _polygonLineIndex;
      private Color _linesColor;
      private Color _activelineColor;
      private bool _showLines;
      private bool _efficientMemoryEnabled;
      /// <summary>
      /// Called when the cell asks for frames; it fills the requested pages for this cut's polygon
      /// line. BeginUpdate and EndUpdate bracket the change so the cell redraws once.
      /// </summary>
      internal void Cell_FramesRequested(object sender, MedicalViewerRequestedFramesInformationEventArgs e)
      {
         unsafe
         {
            BeginUpdate();
            // Reads _polygon directly, so a cut with no polygon throws here.
            MedicalViewerMPRPolygon p = _polygon;
            _polygon.Parent.GetParaxialPages(p.Parent._polygons.IndexOf(p), this.PolygonLineIndex, e.RequestedFramesIndexes);
            NativeMethods.RecalculateCellImageDimensions((HWND__*)Handle.ToPointer());
            EndUpdate();
         }
      }
      /// <summary>
      /// Undoes the low-memory mode: it clears both flags, stops answering frame requests, and
      /// drops frames that are not loaded.
      /// </summary>
      internal void DetattchParaxial()
      {
         if (this._efficientMemoryEnabled)
         {
            this._efficientMemoryEnabled = false;
            this._lowMemoryEnabled = false;
            FramesRequested -= new EventHandler<MedicalViewerRequestedFramesInformationEventArgs>(Cell_FramesRequested);
            RemoveAllExceptTheLoadedImages();
         }
      }
      /// <summary>
      /// Constructs a new MedicalViewerParaxialCutCell
      /// </summary>
      public MedicalViewerParaxialCutCell()
      {
         // If Initialize throws, the partly built control is disposed in finally, so it does not
         // leak its native handle.
         bool ok = false;
         try
         {
            Initialize(null, 0);
            ok = true;
         }
         finally
         {
            if (!ok)
            {
               base.Dispose(true);
            }
         }
      }
      /// <summary>
      /// Constructs a new MedicalViewerParaxialCutCell
      /// </summary>
      public MedicalViewerParaxialCutCell(MedicalViewerMPRPolygon polygon,int polygonLineIndex)
      {
         bool ok = false;
         try
         {
            Initialize(polygon, polygonLineIndex);
            ok = true;
         }
         finally
         {
            if (!ok)
            {
               base.Dispose(true);
            }
         }
      }

      /// <summary>
      /// Constructs a new MedicalViewerParaxialCutCell
      /// </summary>
      public MedicalViewerParaxialCutCell(MedicalViewerMPRPolygon polygon)
      {
         bool ok = false;
         try
         {
            Initialize(polygon, 0);
            ok = true;
         }
         finally
         {
            if (!ok)
            {
               base.Dispose(true);
            }
         }
      }
      
      private void Initialize(MedicalViewerMPRPolygon polygon,int polygonLineIndex)
      {
         // Defaults: a distance of 5 and a length of 100, in the same units as ParaxialDistance
         // and ParaxialLength.
         this._polygonLineIndex = polygonLineIndex;
         this._linesColor = Color.FromArgb(128, 128, 0);
         this._activelineColor = Color.Yellow;
         this._distance = 5;
         this._length = 100;
         this._showLines = true;
         if (polygon != null)
         {
            // The polygon must already belong to a cell, because adding to ParaxialCuts
            // recalculates the panoramic image through that cell.
            if (polygon.Parent == null)
            {
               throw new Exception("The polygon assigned must be added to the source cell first");
            }
            this._polygon = polygon;
            // Adding raises OnParaxialCutAdded, which sets the back reference and recalculates.
            polygon.ParaxialCuts.Add(this);
            MedicalViewerMPRPolygon p = this._polygon;
            if (p.Parent != null)
            {
               p.Parent.RefreshAnnotation();
            }

         }
      }
      /// <summary>
      /// Gets or sets the related polygon
      /// </summary>
      
      public MedicalViewerMPRPolygon Polygon
      {
         get
         {
            return this._polygon;
         }
         // Set by the polygon when the cut is added to its ParaxialCuts.
         internal set
         {
            this._polygon = value;
         }
      }
      /// <summary>
      /// Gets or sets the distance of the image from the polygon line marked by PolygonLineIndex
      /// </summary>
      public float ParaxialDistance
      {
         get
         {
            return this._distance;
         }
         set
         {
            // No range check is made; zero and negative values are stored as given.
            this._distance = value;
            MedicalViewerMPRPolygon p = this._polygon;
            if (p != null)
            {
               p.Recalculate(this._polygonLineIndex);
               MedicalViewerMPRPolygon p2 = this._polygon;
               if (p2.Parent != null)
               {
                  p2.Parent.RefreshAnnotation();
               }
            }   
         }
      }
      /// <summary>
      /// Gets or sets the length of the image that located at <see cref="MedicalViewerParaxialCutCell.ParaxialDistance"/>
      /// </summary>
      public float ParaxialLength
      {
         get
         {
            return this._length;
         }
         set
         {
            // Rejects lengths below 0.001, including zero and negative values. The old value is
            // kept when the exception is thrown.
            if (value < 0.001)
            {
               throw new Exception("Length value of the paraxial images cannot be less than 0.001");
            }
            this._length = value;
            MedicalViewerMPRPolygon p = this._polygon;
            if (p != null)
            {
               p.Recalculate(this._polygonLineIndex);
               MedicalViewerMPRPolygon p2 = this._polygon;
               if (p2.Parent != null)
               {
                  p2.Parent.RefreshAnnotation();
               }
            }
         }
      }
      /// <summary>
      /// Gets or sets the index of the polygon line where the image must be projected
      /// </summary>
      public int PolygonLineIndex
      {
         get
         {
            return this._polygonLineIndex;
         }
         set
         {
            // The index is not checked against the polygon's line count here. Out-of-range cuts
            // are removed only when points are removed.
            this._polygonLineIndex = value;
            MedicalViewerMPRPolygon p = this._polygon;
            if (p != null)
            {
               p.Recalculate(value);
               MedicalViewerMPRPolygon p2 = this._polygon;
               if (p2.Parent != null)
               {
                  p2.Parent.RefreshAnnotation();
               }
            }

         }
      }
      /// <summary>
      /// Gets or sets the color of the paraxial lines
      /// </summary>
      
      public Color LinesColor
      {
         get
         {
            return this._linesColor;
         }
         set
         {
            // The refresh happens only on a real change. The same applies to ActiveLineColor and
            // ShowLines.
            if (this._linesColor != value)
            {
               this._linesColor = value;
               MedicalViewerMPRPolygon p = this._polygon;
               if (p != null)
               {
                  p.RefreshAll();
               }

            }
         }
      }
      /// <summary>
      /// Gets or sets the color of the paraxial active lines
      /// </summary>
      public Color ActiveLineColor
      {
         get
         {
            return this._activelineColor;
         }
         set
         {
            if (this._activelineColor != value)
            {
               this._activelineColor = value;
               MedicalViewerMPRPolygon p = this._polygon;
               if (p != null)
               {
                  p.RefreshAll();
               }

            }
         }
      }
      /// <summary>
      /// Gets or sets a bool value indicating whether or not the parax lines must be shown
      /// </summary>
      public bool ShowLines
      {
         get
         {
            return this._showLines;
         }
         set
         {
            if (this._showLines != value)
            {
               this._showLines = value;
               MedicalViewerMPRPolygon p = this._polygon;
               if (p != null)
               {
                  p.RefreshAll();
               }
            }
         }
      }
      /// <summary>
      /// Gets or sets a bool value indicating whether or not the paraxial cell must work on this memory level.
      /// </summary>

      public bool EfficientMemoryEnabled
      {
         get
         {
            return this._efficientMemoryEnabled;
         }
         set
         {
            // One-way switch: false can become true, but true can never go back to false, because
            // that throws.
            bool efficientMemoryEnabled = _efficientMemoryEnabled;
            if (efficientMemoryEnabled != value)
            {
               if (efficientMemoryEnabled)
               {
                  throw new Exception("You can't set this property back to false");
               }
               this._efficientMemoryEnabled = value;
               MedicalViewerMPRPolygon p = this._polygon;
               if (p != null && p.Parent != null && value == true)
               {
                  // Turning it on rebuilds the panoramic data for this cut's line.
                  _polygon.Parent.UpdatePanoramicImage(p.Parent._polygons.IndexOf(p), this.PolygonLineIndex);
               }
            }
         }
      }

      private void RemoveFromPolygon()
      {
         MedicalViewerMPRPolygon p = this._polygon;
         if (p != null)
         {
            // The cut is removed only if it is still listed. That raises OnParaxialCutRemoved
            // before the reference is cleared.
            if (p.ParaxialCuts.IndexOf(this) != -1)
            {
               _polygon.ParaxialCuts.Remove(this);
            }
            _polygon = null;
         }
      }

      void FramesRequestedCallBack(object sender, MedicalViewerRequestedFramesInformationEventArgs args)
      {

      }
      [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            // The base dispose runs in finally, so the native cell is released even if the detach
            // throws.
            try
            {
               RemoveFromPolygon();
               
            }
            finally
            {
               base.Dispose(true);
            }
            return;
         }
         base.Dispose(false);
      }
   }
}

using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents an image that is displayed on top of the currently displayed image in a subcell, in order to show details such as tumors.
   /// </summary>
   public class MedicalViewerFusion
   {
		#region Members
		private RasterImage _fusedImage;
		private float _fusionScale;
		private MedicalViewerPaletteType _colorPalette;
		internal RasterImage FusedCopy;
		private float _rotation;
		private int _offsetY, _offsetX;
		private double _scale;
		private bool _fit;
		private int _width;
		private int _center;
		private RectangleF _displayRectangle;
		internal MedicalViewerSubCell Parent;
		#endregion

      private unsafe void UpdateView()
      {
         MedicalViewerSubCell subCell = this.Parent;
         if (subCell != null)
         {
            var subCellIndex = subCell._parent.SubCells.IndexOf(subCell);
            // When the subcell is not visible, nothing is copied or repainted; the change is
            // stored and shown on a later update.
            var wnd = (HWND__*)subCell._parent.Handle.ToPointer();
            if (NativeMethods.SubCellVisible(wnd, subCellIndex) == 0)
               return;
         }

         if (_fusedImage != null)
         {
            // The earlier copy is disposed before it is replaced, so only one copy of the fused
            // image is held at a time.
            PrivateUtilities.CallDispose(FusedCopy);
            FusedCopy = _fusedImage.Clone();
         }

         subCell = this.Parent;
         if (subCell != null)
         {
            // The cell repaints its active subcell, which is not always the subcell that owns this
            // fusion.
            if (subCell._parent != null)
               NativeMethods.RepaintCell((HWND__*)subCell._parent.Handle.ToPointer(), this.Parent._parent.Base_ActiveSubCell);
         }
      }

		#region Public methods
		/// <summary>
		/// Constructor for the MedicalViewerFusion class. Creates a Fused image.
		/// </summary>
		public MedicalViewerFusion()
		{
			_fusedImage = null;
			_fusionScale = 0;
			_displayRectangle = RectangleF.Empty;
		}

		/// <summary>
		/// Gets or sets the display portion of the image.
		/// </summary>
		public RectangleF DisplayRectangle
		{
			get { return _displayRectangle; }
			set
			{
				_displayRectangle = value;
				UpdateView();
			}
		}

		/// <summary>
		/// Gets or sets the image being displayed.
		/// </summary>
		public RasterImage FusedImage
		{
			get { return _fusedImage; }
			set
			{
				_fusedImage = value;
				UpdateView();
			}
		}

		/// <summary>
		/// Gets or sets the transparency value of the image.
		/// </summary>
		public float FusionScale
		{
			get { return _fusionScale; }
			set
			{
				_fusionScale = value;
				UpdateView();
			}
		}

		/// <summary>
		/// Gets or sets the color palette assigned to the image. The image is drawn using the assigned color palette.
		/// </summary>
		public MedicalViewerPaletteType ColorPalette
		{
			get { return _colorPalette; }
			set
			{
				_colorPalette = value;
				UpdateView();
			}
		}

      /// <summary>
      /// Gets or sets the width of the displayed data.
      /// </summary>
		public int Width
		{
			get { return _width; }
			set
			{
				_width = value;
				UpdateView();
			}
		}

      /// <summary>
      /// Gets or sets the center of the displayed data.
      /// </summary>
      public int Center
		{
			get { return _center; }
			set
			{
				_center = value;
				UpdateView();
			}
		}

      /// <summary>
      /// Indicates whether the image being displayed is fitted to the subcell.
      /// </summary>
      public bool Fit
		{
			[return: MarshalAs(UnmanagedType.I1)]
         get { return _fit; }
			[param: MarshalAs(UnmanagedType.I1)]
         set
         {
				// UpdateView runs only when the value really changes.
				if (_fit != value)
				{
					_fit = value;
					UpdateView();
				}
         }
		}

      /// <summary>
      /// Gets or sets the rotation angle for the image.
      /// </summary>
      public float Rotation
		{
         get { return _rotation; }
			set
			{
				_rotation = value;
				UpdateView();
			}
		}

      /// <summary>
      /// Gets or sets the X offset of the image.
      /// </summary>
      public int OffsetX
		{
			get { return _offsetX; }
			// Setting an offset does not call UpdateView, so the change shows only after another
			// property causes a repaint.
			set { _offsetX = value; }
		}

      /// <summary>
      /// Gets or sets the Y offset of the image.
      /// </summary>
      public int OffsetY
		{
			get { return _offsetY; }
			set { _offsetY = value; }
		}

      /// <summary>
      /// Gets or sets the scale of the image.
      /// </summary>
      public double Scale
		{
			get { return _scale; }
			set
			{
				if (value < 0)
					throw new Exception("scale value cannot be less than zero");

				if (_scale != value)
				{
					_scale = value;
					UpdateView();
				}
			}
		}
		#endregion
	}
}

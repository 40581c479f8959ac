/*
 * Holds the data and settings objects that a viewer cell and its title bar expose: image size and
 * resolution, per-frame virtual images, reference-line settings, layout corners and event
 * arguments. Objects built with a parent cell pass each query or setting on to native display
 * calls through that cell's window handle. Objects without a parent only keep values in fields.
 * MedicalViewerReferenceLineProperties also owns the cell's single and double cut-line
 * collections, and gives both the same parent when it is initialized.
 */
using System;
using System.Drawing;

namespace Leadtools.MedicalViewer
{
	/// <summary>
	/// Image size and resolution record with no validation. The parameterless constructor starts
	/// every value at zero, and each property reads or writes its field directly, so negative or
	/// zero sizes are kept as given.
	/// </summary>
	public class MedicalViewerImageInformation
	{
		/// <summary>X resolution of the image.</summary>
		int _xResolution;
		/// <summary>Y resolution of the image.</summary>
		int _yResolution;
		/// <summary>Width of the image.</summary>
		int _imageWidth;
		/// <summary>Height of the image.</summary>
		int _imageHeight;
		// A "MedicalViewerImageInformation" is a place holder (holds Width, Resolution, Height, ...) of each image

		#region construction
		public MedicalViewerImageInformation(int xResolution, int yResolution, int imageWidth, int imageHeight)
		{
			_xResolution = xResolution;
			_yResolution = yResolution;
			_imageWidth = imageWidth;
			_imageHeight = imageHeight;
		}
		//-----------------------------------------------------------------------------------------------------------
		public MedicalViewerImageInformation()
		{
			_xResolution = 0;
			_yResolution = 0;
			_imageWidth = 0;
			_imageHeight = 0;
		}
		#endregion
		#region Public properties
		/// <summary>Gets or sets X resolution of the image.</summary>
		public int XResolution
		{
			get { return this._xResolution; }
			set { this._xResolution = value; }
		}
		/// <summary>Gets or sets Y resolution of the image.</summary>
		public int YResolution
		{
			get { return this._yResolution; }
			set { this._yResolution = value; }
		}
		/// <summary>Gets or sets image width of the image.</summary>
		public int ImageWidth
		{
			get { return this._imageWidth; }
			set { this._imageWidth = value; }
		}
		/// <summary>Gets or sets image height of the image.</summary>
		public int ImageHeight
		{
			get { return this._imageHeight; }
			set { this._imageHeight = value; }
		}
		#endregion
	}

	//--------------------------------------------------------------------------
	public class MedicalViewerVirtualImage
	{
		/// <summary>
		/// Owning cell. It is null when the public constructor is used, and then both properties
		/// below throw instead of calling native code.
		/// </summary>
		private MedicalViewerCell _parent;
		#region construction
		internal MedicalViewerVirtualImage(MedicalViewerCell parent)
		{
			_parent = parent;
		}

		public MedicalViewerVirtualImage()
		{
		}
		#endregion

		/// <summary>
		/// True when the given sub-cell index equals the parent's active sub-cell. It dereferences
		/// _parent, so it needs a non-null parent.
		/// </summary>
		private bool IsMPRImageExit(int index)
		{
			return _parent.Base_ActiveSubCell == index;
		}
		#region public properties

		//-----------------------------------------
		public unsafe bool ImageExist
		{
			get
			{
				if (this._parent != null)
				{
					// The position of this object in the parent's VirtualImage list is used as the
					// frame index. If the object is not in that list, IndexOf gives -1 and that
					// value is passed on unchanged.
					int virtualImageIndex = this._parent.VirtualImage.IndexOf(this);
					// MPR cells and derivative cells count only the active sub-cell as present, so
					// at most one of their virtual images reports true at a time. Other cells ask
					// the native container whether the frame is loaded.
					bool bCheckMPRImageAvailablity = this._parent is MedicalViewerMPRCell || this._parent.Derivative;
					if (bCheckMPRImageAvailablity)
					{
						return this._parent.Base_ActiveSubCell == virtualImageIndex;
					}
					else
					{
						return NativeMethods.L_DispContainerIsFrameLoaded((global::HWND__*)this._parent.Handle.ToPointer(), virtualImageIndex) != 0;
					}
				}
				else
				{
					throw new Exception("This virtual image doesn't belong to any cell");
				}
			}
		}

		//----------------------------------------

		public unsafe bool HasRegion
		{
			get
			{
				if (this._parent != null)
				{
					// As in ImageExist, the position in the parent's VirtualImage list picks the
					// sub-cell whose region is checked, and a nonzero native result means true.
					int subcell = this._parent.VirtualImage.IndexOf(this);
					return NativeMethods.IsRegionExist((global::HWND__*)this._parent.Handle.ToPointer(), subcell) != 0;
				}
				else
				{
					throw new Exception("This virtual image doesn't belong to any cell");
				}
			}
		}
		#endregion
	}


	public class MedicalViewerReferenceLineProperties
	{
		Color _color;
		bool _enabled;
		bool _showFirstAndLast;

		/// <summary>
		/// Parent cell handed to Initalize. It is null for the public constructor, and then every
		/// setter below only stores its value without a native call.
		/// </summary>
		MedicalViewerCell _parent;
		MedicalViewerPlaneCutLinesCollection<MedicalViewerPlaneCutLine> _PlaneCutLines;
		MedicalViewerDoublePlaneCutLinesCollection<MedicalViewerDoublePlaneCutLine> _doublePlaneCutLines;


		bool _movable;
		public MedicalViewerReferenceLineProperties()
		{
			this.Initalize(null);
		}

		internal MedicalViewerReferenceLineProperties(MedicalViewerCell parent)
		{
			this.Initalize(parent);
		}



		/// <summary>
		/// Sets the color to yellow and turns the line off, then creates two new, empty cut-line
		/// collections bound to the same parent. ShowFirstAndLast and Movable keep their current
		/// values. Calling this again drops the reference to any collections created earlier.
		/// </summary>
		internal void Initalize(MedicalViewerCell parent)
		{
			this._parent = parent;

			this._color = global::System.Drawing.Color.Yellow;
			this._enabled = false;

		   _PlaneCutLines = new MedicalViewerPlaneCutLinesCollection<MedicalViewerPlaneCutLine>();
			_PlaneCutLines.SetCellsCollectionParent(parent);


		   _doublePlaneCutLines = new MedicalViewerDoublePlaneCutLinesCollection<MedicalViewerDoublePlaneCutLine>();
			_doublePlaneCutLines.SetCellsCollectionParent(parent);
		}

		#region public properties
		public unsafe global::System.Drawing.Color Color
		{
			get
			{
				return _color;
			}
			set
			{
			  _color = value;
			  if (this._parent != null)
			  {
				 // The field is set first, so the getter reflects the value even with no parent.
				 // The color is packed with R in the low byte, G in the next and B in the third,
				 // and alpha is dropped. For example, yellow (255, 255, 0) becomes 0x00FFFF.
				 NativeMethods.APISetReferenceColor((global::HWND__*)this._parent.Handle.ToPointer(), (((uint)value.R) | ((((uint)value.G) << 8) | (((uint)value.B) << 8) << 8)));
			  }
			}
		}
		//-----------------------------------------------------------------
		public unsafe bool Enabled
		{
		  get
		  {
			 return _enabled;
		  }
		  set
		  {
			 _enabled = value;
			 // The native flag is 1 for true and 0 for false. ShowFirstAndLast and Movable use the
			 // same mapping.
			 if (this._parent != null)
				NativeMethods.APIEnabledReferenceLine((global::HWND__*)this._parent.Handle.ToPointer(), (value) ? 1 : 0);
		  }
		}



		public unsafe bool ShowFirstAndLast
		{
		  get
		  {
			 return _showFirstAndLast;
		  }
		  set
		  {
			 _showFirstAndLast = value;
			 if (this._parent != null)
				NativeMethods.L_SetFirstAndLastFlag((global::HWND__*)this._parent.Handle.ToPointer(), value ? 1 : 0);
		  }
		}
		//-----------------------------------------------------------------
		public MedicalViewerPlaneCutLinesCollection<MedicalViewerPlaneCutLine> CutLines	{ get { return this._PlaneCutLines; } }
		/// <summary>
		/// Both collections are created only in Initalize, so a reference returned here stays
		/// current until Initalize runs again.
		/// </summary>
		public MedicalViewerDoublePlaneCutLinesCollection<MedicalViewerDoublePlaneCutLine> DoubleCutLines	{ get { return this._doublePlaneCutLines; } }
		#endregion
		//-----------------------------------------------------------------


		/// <summary>Gets or sets if the reference line is movable</summary>
		public unsafe bool Movable
		{
			get { return _movable; }
			set
			{
				this._movable = value;
				if (this._parent != null)
					NativeMethods.L_APISetReferenceLineMovable((global::HWND__*)this._parent.Handle.ToPointer(), value ? 1 : 0);
			}
		}
	}

	#region Classes for reference line
	/// <summary>
	/// Two corner points of a layout area. The parameterless constructor leaves both corners at
	/// (0,0) because PointF is a struct. Nothing checks that LeftTop lies above and to the left of
	/// RightBottom.
	/// </summary>
	public class MedicalViewerLayoutPosition
	{
		/// <summary>Viewer's top-left position.</summary>
		System.Drawing.PointF _leftTop;
		/// <summary>Viewer's bottom-right position.</summary>
		System.Drawing.PointF _rightBottom;


		#region Construction
		public MedicalViewerLayoutPosition(float leftTopX, float leftTopY, float rightBottomX, float rightBottomY)
		{
			this._leftTop = new System.Drawing.PointF(leftTopX, leftTopY);
			this._rightBottom = new System.Drawing.PointF(rightBottomX, rightBottomY);
		}

		public MedicalViewerLayoutPosition(System.Drawing.PointF leftTop, System.Drawing.PointF rightBottom)
		{
			this._leftTop = leftTop;
			this._rightBottom = rightBottom;
		}
		public MedicalViewerLayoutPosition()
		{
		}
		#endregion

		#region Public Properties

		public System.Drawing.PointF LeftTop { get { return this._leftTop; } set { this._leftTop = value; } }
		public System.Drawing.PointF RightBottom { get { return this._rightBottom; } set { this._rightBottom = value; } }

		#endregion
	}
	#endregion
	#region Event argument classes
	//-------------------------------------------------------------------------------
	public class MedicalViewerDerivativeGeneratedEventArgs : EventArgs
	{
		MedicalViewerCell _derivativeCell;
		/// <summary>
		/// Carries the derivative cell that was generated. The reference is stored as given,
		/// including null.
		/// </summary>
		public MedicalViewerDerivativeGeneratedEventArgs(MedicalViewerCell cell)
		{
			this._derivativeCell = cell;
		}

		public MedicalViewerCell DerivativeCell
		{
			get { return this._derivativeCell; }
		}
	}
	//-----------------------------------------------------------------------------------------------------------------------------
	#region MedicalViewerPlaneCutLineEventArgs class
	//args class for MedicalViewerPlaneCutLineEventArgs events
	public class MedicalViewerPlaneCutLineEventArgs : EventArgs
	{

		int _cellIndex;
		int _cutLineIndex;
		int _x;
		int _y;
		MedicalViewerMouseButtons _button;

		/// <summary>
		/// Records which cell and which cut line were hit, along with the mouse position and
		/// button. Values are stored without range checks and are exposed read-only.
		/// </summary>
		public MedicalViewerPlaneCutLineEventArgs(int cellIndex, int cutLineIndex, int x, int y, MedicalViewerMouseButtons mouseButton)
		{
			this._cellIndex = cellIndex;
			this._cutLineIndex = cutLineIndex;
			this._x = x;
			this._y = y;
			this._button = mouseButton;
		}

		/// <summary>The index of the cell who owen the cut plane</summary>
		public int CellIndex
		{
			get { return this._cellIndex; }
		}

		/// <summary>The index of the cut plane in the cell's pre collection</summary>
		public int CutLineIndex
		{
			get { return _cutLineIndex; }
		}

		public int X
		{
			get { return _x; }
		}

		public int Y
		{
			get { return _y; }
		}

		public MedicalViewerMouseButtons Button
		{
			get { return _button; }
		}
	}
	#endregion
	#endregion
  #region MedicalViewerIcon class

   ///<summary>MedicalViewerIcon Class
   ///This class is used to hold the predefined icons showed in the title bar
   ///</summary>
   public class MedicalViewerIcon
   {
      /// <summary>
      /// State fields are private and have only getters in this class, so outside code cannot
      /// change an icon's look through it.
      /// </summary>
      bool _visible;
      bool _readOnly;
      Color _color;
      Color _colorHover;
      Color _colorPressed;
      MedicalViewerTitlebar _titlebar;

      /// <summary>
      /// Builds an icon with no title bar, so _titlebar stays null.
      /// </summary>
      public MedicalViewerIcon()
      {
      }

      // An icon of a title bar knows its owner.
      internal MedicalViewerIcon(MedicalViewerTitlebar titlebar, int index)
      {
         // Only the title bar is kept. The index argument is not stored.
         this._titlebar = titlebar;
      }

      /// <summary>
      /// Gets if the icon is visible.
      /// </summary>
      public bool Visible
      {
         get { return this._visible; }
      }

      /// <summary>
      /// Gets if the icon is read only.
      /// </summary>
      public bool ReadOnly
      {
         get { return this._readOnly; }
      }

      /// <summary>
      /// Gets the icon info color.
      /// </summary>
      public Color Color
      {
         get { return this._color; }
      }

      /// <summary>
      /// Gets color when press on the icon.
      /// </summary>
      public Color ColorPressed
      {
         get { return this._colorPressed; }
      }

      /// <summary>
      /// Gets icon color when cursor hover on the icon.
      /// </summary>
      public Color ColorHover
      {
         get { return this._colorHover; }
      }
   }
   #endregion
}

/*
 * Holds the state and behaviour of one viewer cell control, which drives a native display
 * container through its window handle and keeps an annotation container for each sub-cell.
 * Annotation text is edited in a child TextBox whose Tag carries the text object. When the box
 * loses focus, RemoveText writes the text back and removes the box. When the cell's parent
 * changes, the cell is taken out of the old viewer's Cells collection and added to the new
 * viewer's. Drawing helpers paint with a GDI+ Graphics built from the device context in the native
 * cell-info structure. Several events are raised only when their matching counter field is
 * nonzero, and the colour palettes are built once, when the type is initialised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   public partial class MedicalViewerBaseCell : Control, INotifyPropertyChanged, Leadtools.Annotations.Engine.IAnnAutomationControl
   {
      unsafe MedicalViewerBaseCellThunk* _thunk;
      /// <summary>
      /// Cleared by FreeCellData; IsDoubleClickAllowed reads FullExplode from it, so it must be set
      /// before that method runs.
      /// </summary>
      internal MedicalViewer _parentViewer;
      internal object _source;
      internal object _panoramicObject;
      internal MedicalViewerTitlebar _titlebar;
      internal bool _frozen;
      internal MedicalViewerAnimation _animation;
      /// <summary>
      /// IsDoubleClickAllowed treats a product above 1 as a cell showing several sub-cells at once.
      /// </summary>
      internal int _rows, _columns;
      internal bool _applyActionOnMove;
      internal bool _applyOnIndividualSubCell;
      internal bool _added;
      internal bool _exploded;
      internal bool _enableExplodeMode;
      internal bool _selected;
      internal MedicalViewerRulers _displayRulers;
      internal bool _showTags;
      internal RasterImage _image;
      RasterImage _annotationImage;
      internal bool _lowMemoryEnabled;
      internal System.Drawing.Color _backgroundColor, _textColor, _textShadowColor;
      internal System.Drawing.Color _rulerInColor, _rulerOutColor;
      internal System.Drawing.Color _activeBorderColor, _nonActiveBorderColor;
      System.Drawing.Color _activeSubCellBorderColor;
      internal Cursor _defaultCursor, _annotationMoveCursor, _annotationSelectCursor, _annotationDefaultCursor;
      internal int _overlayTextSize;
      internal MedicalViewerBorderStyle _borderStyle;
      internal MedicalViewerTextQuality _textQuality;
      internal MedicalViewerRulerStyle _rulerStyle;
      internal MedicalViewerMeasurementUnit _measurementUnit;
      bool _alignScrollBarToLeft;
      internal bool _beginUpdate;
      /// <summary>
      /// The last entry is the polygon being built: AddPoint appends to it and PolygonCreated
      /// validates or discards it.
      /// </summary>
      internal MedicalViewerCollection<MedicalViewerMPRPolygon> _polygons;
      internal MedicalViewerSpyGlass _spyGlass;
      //						editing annotations
      internal Leadtools.Annotations.Designers.AnnRunDesigner _runDesigner;
      internal Leadtools.Annotations.Engine.AnnSolidColorBrush _currentBrush;
      bool _annotationPrecedency;
      bool _keepDrawingAnnotation;
      /// <summary>
      /// Set when a text editing box opens and cleared by RemoveText.
      /// </summary>
      bool _editingText;
      Leadtools.Annotations.Automation.AnnAutomation _automationObject;
      Leadtools.Annotations.Automation.AnnAutomationManager _automation;
      internal bool _startSelection;
      internal int _xSelection1, _ySelection1, _xSelection2, _ySelection2;
      internal int _counterX;
      internal Leadtools.Annotations.Designers.AnnDrawDesigner _drawDesigner;
      MouseEventArgs _globalMouseEventArgs;
      bool _draw;
      internal bool _editOpened;
      bool _handleClicked;

      Control _testControl;
      bool _useAdvanceAnnotation;
      internal int _currentAction;
      internal bool _rightMouseButton;
      internal bool _annotationActionStarted;
      bool _editAnnotation;
      int _currentMouseButton;
      internal MedicalViewerCurrentAction _actionStarted;
      /// <summary>
      /// Last mouse position in cell pixels, decoded in IsDoubleClickAllowed and converted to image
      /// coordinates by AddPoint.
      /// </summary>
      internal int _currentX;
      internal int _currentY;

      float _oldFusion = 0;
      float _LocationX = 0;
      float _LocationY = 0;

      Leadtools.Annotations.Engine.AnnRubberStampType _defaultRubberStampType;
      internal MedicalViewerCollection<MedicalViewerSubCell> _subCells;
      /// <summary>
      /// Index of the sub-cell whose annotation container is hit-tested and whose image receives
      /// new polygon points.
      /// </summary>
      int _subCellIndex;
      MedicalViewerActionType _annotationType;
      MedicalViewerCurrentCursor _currentCursor;
      MedicalViewerCollection<MedicalViewerCustomAnnotationData> _customAnnotation;
      List<int> _customAnnotationActionList;
      List<Type> _customAnnotationTypeList;
      bool _maintainAspectRatio, _showControlPoints, _showRotationHandle;
      System.Drawing.Color _defaultAnnotationColor;
      Leadtools.Annotations.Engine.AnnUnit _defaultAnnotationUnit;
      bool _defaultSimpleRuler;
      System.Drawing.Color _defaultTextColor;
      bool _createFromCenter;

      float _defaultAnnotationThickness;
      bool _maintainAnnotationThickness;
      internal bool _maintainTextOrientation;
      Control _childControl;

      int _polygonIndex;
      int _pointIndex;
      bool _paraxialHandles;
      bool _paraxialLines;
      int _paraxialLineIndex;

      PointF _imagePoint1;
      PointF _imagePoint2;
      Leadtools.Annotations.Engine.AnnFont _defaultFont;
      bool _selectMultipleAnnotation;
      internal MedicalViewerCollection<RasterColor[]> _customLookupTable;
      internal bool _autoMagnifyGlassEnabled;
      Font _font;

      MedicalViewerScaleTagType _scaleTagType;

      int _rulerLength;
      bool _showRulerLength;

      bool _enableRulerLongTicks;
      int _rulerTickSize;

      bool _showCellRulerUnit;

      internal MedicalViewerSynchronization _synchronization;
      System.Drawing.Imaging.Metafile _designImage;
      /// <summary>
      /// These static members are shared by every cell instance, so there is one probe tool and one
      /// spy-glass image and text set across all cells.
      /// </summary>
      internal static MedicalViewerProbeTool propControl;
      internal static RasterImage SpyGlassImage;
      internal static MedicalViewerSpyGlassAccessories SpyGlassTopText;
      internal static MedicalViewerSpyGlassAccessories SpyGlassBottomText;

      int _activeSubCell;
      Leadtools.Annotations.Engine.AnnObject _currentObject;
      bool _forEmpty;
      internal bool _fixedTextSize;
      internal MedicalViewerCollection<MedicalViewerVirtualImage> _virtualImage;
      int[] _annotationMap;
      /// <summary>
      /// Each palette holds 768 bytes: 256 entries, each stored as interleaved red, green and blue
      /// bytes. They are built during type initialisation.
      /// </summary>
      internal static byte[] coolGradient = Gradient(0x00FFFF, 0xFF00FF);
      internal static byte[] cyanHotGradient = Gradient(0x000000, 0x00FFFF, 0xFFFFFF);
      internal static byte[] fireGradient = Gradient(0x000000, 0x800080, 0xFF0000, 0xFFFF00, 0xFFFFFF);
      internal static byte[] iCA2Gradient = Gradient(0x000000, 0x0000FF, 0x00FF00, 0xFF0000, 0xFFFFFF);
      internal static byte[] iceGradient = Gradient(0x000080, 0x0080FF, 0x80FFFF, 0xFFFFFF);
      internal static byte[] orangeHotGradient = Gradient(0x000000, 0xFF8000, 0xFFFFFF);
      internal static byte[] rainbowRGBGradient = Gradient(0xFF0000, 0x00FF00, 0x0000FF);
      internal static byte[] redHotGradient = Gradient(0x000000, 0xFF0000, 0xFFFF00, 0xFFFFFF);
      internal static byte[] spectrumGradient = Gradient(0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF);

      // A palette's 256 RGB entries, running evenly through the given colours (0xRRGGBB).
      static byte[] Gradient(params int[] colours)
      {
         // Three bytes per entry, so i / 3 is the entry index and i % 3 is the channel.
         byte[] gradient = new byte[256 * 3];
         for (int i = 0; i < gradient.Length; i++)
         {
            // Maps the entry index 0..255 onto 0..(n-1) along the colour list. With three colours,
            // entry 128 gives 256 / 255 ≈ 1.004, which falls just past the second colour.
            double position = i / 3 * (colours.Length - 1) / 255.0;
            // The clamp keeps from + 1 inside the list at the last entry: with three colours,
            // entry 255 gives position 2 but from 1. The shift selects red (16), green (8) or blue
            // (0) from 0xRRGGBB.
            int from = Math.Min((int)position, colours.Length - 2), shift = 16 - i % 3 * 8;
            // Linear blend of the two neighbouring colours' channel, weighted by the distance from
            // each. At the last entry the weight on colours[from] is 0, so the final colour is
            // reproduced exactly.
            gradient[i] = (byte)Math.Round((colours[from] >> shift & 255) * (from + 1 - position) + (colours[from + 1] >> shift & 255) * (position - from));
         }
         return gradient;
      }
      internal MedicalViewerLayoutPosition _layoutPosition;
      int _overlapPriority;

      int _userTagSubclassed;
      internal int _activeSubCellSubclassed;
      int _deleteAnnotationSubClassed;
      event EventHandler<MedicalViewerDeleteEventArgs> _deleteAnnotationRequest;
      int _annotationClickedSubclassed;
      int _annotationCreatedSubClassed;
      int _builtInTagSubclassed;
      internal int _selectedSubCellChangedSubclassed;
      internal int _MPRPolygonCreatedSubClassed;
      internal int _MPRPolygonClickedSubClassed;
      int _designerCreatedSubClassed;
      int _startDrawingAnnotationSubClassed;
      event EventHandler<EventArgs> _cellParentChanged;
      int _cellDragDropSubClassed;
      int _cellDragOverSubClassed;
      int _spyGlassStartedSubclassed;
      int _changingWindowLevelSubClassed;
      int _customAnnotationDataRequestedSubClassed;
      internal AnnStreamRedirects _streamRedirects;
      internal int _data3DRequestedSubclassed;
      #region Events that Public for Automation
      event EventHandler<Leadtools.Annotations.Engine.AnnPointerEventArgs> _automationDoubleClick;
      event EventHandler _automationEnabledChanged;
      event EventHandler _automationGotFocus;
      event EventHandler _automationLostFocus;
      event EventHandler _automationTap;
      event EventHandler _automationVisibilityChanged;
      event EventHandler _automationInputEnabled;
      #endregion

      System.Drawing.Size ImageExtraPixelSize;
      internal static Leadtools.Annotations.Rendering.AnnWinFormsRenderingEngine _renderingEngine;
      private Leadtools.Annotations.Engine.AnnDataProvider _dataProvider;
      internal Leadtools.Annotations.Engine.AnnContainer _container;
      bool _isAttached;
      Leadtools.Annotations.Engine.AnnAutomationControlGetContainersCallback _automationGetContainersCallback;
      bool _automationAntiAlias;
      int _automationContainerIndex;
      object _automationAnnotationObject;

      [Description("Align Cell Scroll to Left")]
      [Category("Misc")]
      public bool AlignScrollBarToLeft
      {
         get
         {
            return _alignScrollBarToLeft;
         }
         // The flag is cached locally and then sent to the native container as 1 or 0. Reading
         // Handle creates the window handle if it does not exist yet.
         set
         {
            _alignScrollBarToLeft = value;

            unsafe
            {
               int val = value ? 1 : 0;
               NativeMethods.L_DispContainerSetCellScrollAlignLeft((HWND__*)Handle.ToPointer(), val);
            }
         }
      }

      public event EventHandler<EventArgs> CellParentChanged
      {
         add
         {
            _cellParentChanged += value;
         }
         remove
         {
            _cellParentChanged -= value;
         }
      }

      public void raise_CellParentChanged(object sender, EventArgs e)
      {
         // The delegate is copied to a local first, so a handler removed on another thread between
         // the null check and the call cannot cause a null invocation.
         EventHandler<EventArgs> handler = _cellParentChanged;
         if (handler != null)
         {
            handler(sender, e);
         }
      }

      #region Events
      private void automation_EditText(object sender, Leadtools.Annotations.Engine.AnnEditTextEventArgs e)
      {
         // The box is added as a child of this cell and lives until RemoveText disposes it.
         TextBox textBox = new TextBox();

         var rect = e.Bounds;
         var boxRect = new System.Drawing.Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height);
         // Grows the annotation bounds by 12 pixels on each side. A 100 x 20 text object gets a
         // 124 x 44 box at an offset of (-12, -12).
         boxRect.Inflate(12, 12);

         textBox.Location = boxRect.Location;
         textBox.Size = boxRect.Size;
         textBox.AutoSize = false;
         textBox.Tag = e.TextObject;
         textBox.Text = e.TextObject.Text;
         textBox.ForeColor = System.Drawing.Color.FromName(((Leadtools.Annotations.Engine.AnnSolidColorBrush)e.TextObject.TextForeground).Color);
         textBox.Font = Leadtools.Annotations.Rendering.AnnWinFormsRenderingEngine.ToFont(e.TextObject.Font);
         textBox.WordWrap = false;
         textBox.AcceptsReturn = true;
         textBox.Multiline = true;

         textBox.Tag = e.TextObject;
         // Losing focus is what ends editing: the handler calls RemoveText, which copies the typed
         // text back into the object held in Tag.
         textBox.LostFocus += new EventHandler(text_LostFocus);


         Controls.Add(textBox);

         textBox.Focus();
         textBox.SelectAll();

         // _editingText remains true until RemoveText runs, which happens when the box loses focus.
         _editingText = true;
      }

      void ParentChangedMethod(object sender, EventArgs args)
      {
         // Handles a cell moving between parents by keeping each viewer's Cells collection in step
         // with the actual control hierarchy.
         MedicalViewerBaseCell currentCell = (MedicalViewerBaseCell)sender;
         MedicalViewer viewer = currentCell.ParentViewer;

         // if it was in another control, __remove
         if (viewer != null && currentCell.Parent != viewer)
         {
            // Guarding with IndexOf keeps removal a no-op when the collection has already dropped
            // the cell.
            if (viewer.Cells.IndexOf(currentCell) != -1)
            {
               viewer.Cells.Remove(currentCell);
            }
         }

         // If it's in our control, __add
         if (currentCell.Parent is MedicalViewer)
         {
            viewer = (MedicalViewer)currentCell.Parent;

            // The IndexOf check stops the cell being listed twice when it is re-parented to the
            // viewer it is already in.
            if (viewer.Cells.IndexOf(currentCell) == -1)
            {
               viewer.Cells.Add(currentCell);
            }
         }
         raise_CellParentChanged(sender, args);
      }

      void text_LostFocus(object sender, EventArgs e)
      {
         RemoveText();
      }

      /// <summary>
      /// Ends text editing by finding each TextBox child, copying its text into the annotation
      /// object stored in its Tag, and then unhooking, removing and disposing the box.
      /// </summary>
      internal void RemoveText()
      {
         foreach (Control control in Controls)
         {
            if (control is TextBox)
            {
               Leadtools.Annotations.Engine.AnnTextObject textObject = (Leadtools.Annotations.Engine.AnnTextObject)control.Tag;

               if (textObject != null)
               {
                  textObject.Text = control.Text;
               }

               // A new delegate removes the earlier subscription because delegate equality
               // compares the target and method.
               control.LostFocus -= new EventHandler(text_LostFocus);
               Controls.Remove(control);

               if (control != null)
               {
                  PrivateUtilities.CallDispose(control);
               }
            }
         }

         _editingText = false;
      }
      #endregion

      public bool AnnotationPrecedency
      {
         get { return _annotationPrecedency; }
         set
         {
            _annotationPrecedency = value;
         }
      }

      public bool KeepDrawingAnnotation
      {
         get { return _keepDrawingAnnotation; }
         set
         {
            _keepDrawingAnnotation = value;
         }
      }

      void InitSynchronization()
      {
         _synchronization = new MedicalViewerSynchronization(this);
         _synchronization.InitActionsCollection();
      }

      public MedicalViewerSynchronization Synchronization
      {
         get { return _synchronization; }
      }

      public Leadtools.Annotations.Automation.AnnAutomationManager AutomationManager
      {
         get
         {
            // Created lazily on first access, with the default object set. The rendering engine is
            // static, so every cell shares one engine even though each cell gets its own manager.
            if (_automation == null)
            {
               if (_renderingEngine == null)
               {
                  _renderingEngine = new Leadtools.Annotations.Rendering.AnnWinFormsRenderingEngine();
               }

               _automation = Leadtools.Annotations.Automation.AnnAutomationManager.Create(_renderingEngine);
               _automation.CreateDefaultObjects();

               // The AngleText label of one default object template is restricted to the
               // container, which affects every object later created from that template.
               _automation.FindObjectById(-25).ObjectTemplate.Labels["AngleText"].RestrictionMode = Leadtools.Annotations.Engine.AnnLabelRestriction.RestrictToContainer;
            }

            return _automation;
         }
      }

      internal void DisableImageChanged()
      {
         // This must pair with EnableImageChanged. Enabling twice without disabling would
         // subscribe the handler twice and run it twice for each change.
         _image.Changed -= new EventHandler<RasterImageChangedEventArgs>(MedicalViewerCell_ImageChanged);
      }

      internal void EnableImageChanged()
      {
         _image.Changed += new EventHandler<RasterImageChangedEventArgs>(MedicalViewerCell_ImageChanged);
      }

      internal void FreeCellData()
      {
         // Removes the cell from its viewer's Cells and forgets the viewer, so a second call does
         // nothing.
         MedicalViewer viewer = _parentViewer;
         if (viewer != null)
         {
            viewer.Cells.Remove(this);
            _parentViewer = null;
         }
      }

      internal unsafe void CalibrateAnnotationContainers()
      {
         LeadMatrix saveTransform, newTransform, cal;
         Leadtools.Annotations.Engine.AnnContainer container;
         int index;
         // -1 marks the case where the container is not derivative, and no resolution remapping
         // happens then.
         int w = -1;
         int h = -1;
         int cCount;
         if (NativeMethods.L_DispContainerIsDerivative((HWND__*)Handle.ToPointer(), 0) != 0)
         {
            MedicalViewerCell cell = (MedicalViewerCell)this;
            // 25.4 is millimetres per inch, so with spacing in millimetres per pixel this gives
            // pixels per inch, rounded. A spacing of 0.5 gives 50.8 + 0.5 = 51.3, truncated to 51.
            w = (int)(25.4f / cell.PixelSpacing.X + 0.5);
            h = (int)(25.4f / cell.PixelSpacing.Y + 0.5);
         }
         cCount = _subCells.Count;
         index = 0;
         // The do-while body runs only when there is at least one sub-cell.
         if (0 < cCount)
         {
            do
            {
               container = _subCells[index]._container;

               // Each sub-cell container gets its own transform back.
               saveTransform = container.Mapper.Transform;
               newTransform = saveTransform.Clone();

               // The mapper is reset to identity before the resolutions are remapped, so the
               // mapping is computed without the current pan or zoom. The cloned transform is then
               // reapplied.
               cal = LeadMatrix.Identity;
               container.Mapper.UpdateTransform(cal);

               if (w != -1)
               {
                  container.Mapper.MapResolutions(container.Mapper.SourceDpiX, container.Mapper.SourceDpiY, w, h);
               }

               container.Mapper.UpdateTransform(newTransform);
               index = index + 1;
            } while (index < cCount);
         }
      }

      unsafe void StopMangnifyGlass(HWND__* hWnd, int lParam)
      {
         NativeMethods.API_StopMangnifyGlass(hWnd, lParam);
      }

      unsafe void MoveMangnifyGlass(HWND__* hWnd, int lParam)
      {
         NativeMethods.API_MoveMangnifyGlass(hWnd, lParam);
      }

      unsafe void ShowMangnifyGlass(HWND__* hWnd, int lParam)
      {
         // Invalidates the whole window and paints it synchronously before the native glass
         // starts, so the glass starts over a fully repainted window.
         NativeMethods.InvalidateRect(hWnd, null, 0);
         NativeMethods.UpdateWindow(hWnd);

         NativeMethods.API_ShowMangnifyGlass(hWnd, lParam);
      }

      bool IsDoubleClickAllowed(uint uAction, int lParam)
      {
         bool isDouble = NativeMethods.IsMultipleClickAction((int)uAction) != 0;
         // Cells showing several sub-cells, or a viewer in full explode mode, always accept double
         // clicks. Only a single sub-cell is hit-tested.
         if (_columns * _rows > 1 || _parentViewer.FullExplode)
            return true;

         // lParam packs x in the low 16 bits and y in the high 16 bits. Casting to short keeps
         // negative coordinates, so 0xFFFF becomes -1.
         _currentX = (short)(lParam);
         _currentY = (short)(lParam >> 16);
         var container = _subCells[_subCellIndex].AnnotationContainer;
         var point = container.Mapper.PointToContainerCoordinates(LeadPointD.Create(_currentX, _currentY));
         var hitList = container.HitTestPoint(point);
         if (hitList == null)
            return isDouble;
         if (hitList.Length == 0)
            return isDouble;

         // A double click over an editable annotation at the top of the hit list is always
         // allowed. Otherwise the native multiple-click test decides.
         if (IsEditableObject(hitList[0]))
         {
            return true;
         }

         return isDouble;
      }

      internal unsafe int DrawCobbAngle(tagDISPCONTAINERCELLINFO* pCellInfo, MedicalViewerCobbAngle cobbAngle)
      {
         // The angle is recalculated only when it is marked stale, so repeated paints reuse the
         // earlier result. The method reports 1 in every case.
         if (cobbAngle.NeedsRecalculation)
         {
            cobbAngle.Calculate();
         }

         cobbAngle.Draw(pCellInfo, this);
         return 1;
      }

      internal void MoveAnnotationContainerToCenter(Int32 subCellIndex, Double angle)
      {
      }

      // A quarter turn of the image swaps the width and height of the sub-cell's container; a half
      // turn turns every object about the centre of the displayed image.
      internal void MoveContainersToCenter(Int32 subCellIndex, Double angle)
      {
         Leadtools.Annotations.Engine.AnnContainer container = _subCells[subCellIndex]._container;
         // Angles are compared exactly, so any value other than 90, 180 or 270 leaves the
         // container unchanged.
         if (angle == 90 || angle == 270)
         {
            container.Size = new LeadSizeD(container.Size.Height, container.Size.Width);
         }
         else if (angle == 180)
         {
            Rectangle displayRect = SubCell_GetDisplayedClippedImageRectangle(subCellIndex);
            // The midpoint uses integer division, so a rectangle from 10 to 21 centres at 15
            // before it is mapped into container coordinates.
            LeadPointD center = container.Mapper.PointToContainerCoordinates(new LeadPointD((displayRect.Left + displayRect.Right) / 2, (displayRect.Top + displayRect.Bottom) / 2));
            foreach (Leadtools.Annotations.Engine.AnnObject annObject in container.Children)
               annObject.Rotate(180, center);
         }
      }

      private void AddPoint()
      {
         // Requires at least one polygon in the list. The point is taken from the last decoded
         // mouse position and converted into the active sub-cell's image coordinates.
         MedicalViewerMPRPolygon polygon = _polygons[_polygons.Count - 1];

         PointF newPoint = PointToImageF(_currentX, _currentY, _subCellIndex);
         polygon.Points.Add(newPoint);
      }

      unsafe internal void UpdatePropText(PointF point, int nSubCellIndex, int nValue, int bInside)
      {
         MedicalViewerProbeToolTextChangedEventArgs clickArgs;
         string text;
         if (bInside != 0)
         {
            // Coordinates are truncated to whole pixels and the frame is shown 1-based. Point
            // (12.7, 3.2) in sub-cell 0 gives "X = 12, Y = 3", then the value, then "Frame 1".
            object[] args = new object[] { (int)point.X, (int)point.Y, nValue, nSubCellIndex + 1 };
            text = string.Format("X = {0}, Y = {1} \nValue = {2} \nFrame {3}", args);
            clickArgs = new MedicalViewerProbeToolTextChangedEventArgs(nSubCellIndex, point.X, point.Y, text);
         }
         else
         {
            object[] args = new object[] { };
            text = string.Format("X = N/A, Y = N/A \nValue = N/A \nFrame N/A", args);
            // Outside the image the event carries -1, -1 as coordinates and N/A text.
            clickArgs = new MedicalViewerProbeToolTextChangedEventArgs(nSubCellIndex, -1, -1, text);
         }

         raise_ProbeToolTextChanged(this, clickArgs);
         // The shared static probe tool shows the same text for whichever cell updated it last.
         MedicalViewerBaseCell.StaticPropControl.SetText(clickArgs.Text);
      }

      void PolygonCreated()
      {
         MedicalViewerMPRPolygon polygon = _polygons[_polygons.Count - 1];
         int pointCount = polygon.Points.Count;
         // A one-point polygon is discarded with no event.
         if (pointCount == 1)
         {
            _polygons.RemoveAt(_polygons.Count - 1);
            return;
         }

         if (pointCount == 2)
         {
            // Two points less than 1 image unit apart count as an accidental click. For example,
            // (0,0) and (0.6,0.6) are 0.85 apart, so the polygon is removed.
            if (Math.Sqrt(Math.Pow(polygon.Points[0].X - polygon.Points[1].X, 2) + Math.Pow(polygon.Points[0].Y - polygon.Points[1].Y, 2)) < 1)
            {
               _polygons.RemoveAt(_polygons.Count - 1);
               return;
            }
         }

         RefreshAnnotation();
         // The created event is raised only while its counter is nonzero. It receives the polygon
         // that was just kept.
         if (this._MPRPolygonCreatedSubClassed != 0)
         {
            MedicalViewerMPRPolygonEventsArgs clickArgs = new MedicalViewerMPRPolygonEventsArgs(_polygons[_polygons.Count - 1]);
            raise__MPRPolygonCreated(this, clickArgs);
         }
      }

      private void DrawBorder(System.Drawing.Graphics g, List<Polygon> list, int xShift, int yShift)
      {
         // The saved state is restored at the end, so the anti-aliasing setting does not leak to
         // later drawing on the same Graphics.
         System.Drawing.Drawing2D.GraphicsState state = g.Save();
         g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

         Region borderRegion = new Region();
         borderRegion.MakeEmpty();
         for (int i = 0; i < list.Count; i++)
         {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            // With winding fill, self-overlapping polygons are filled completely rather than
            // leaving holes where they overlap.
            path.FillMode = System.Drawing.Drawing2D.FillMode.Winding;
            path.AddPolygon(list[i].Points.ToArray());

            Region polygonRegion = new Region(path);
            borderRegion.Union(polygonRegion);
            polygonRegion.Dispose();
            path.Dispose();
         }

         Region fillRegion = new Region(borderRegion.GetRegionData());
         fillRegion.Translate(xShift, yShift);
         // Removing a shifted copy of the shape leaves a band only on the side facing away from
         // the shift. A shift of (3, 3) leaves a 3-pixel band along the top and left edges.
         borderRegion.Exclude(fillRegion);


         System.Drawing.Color light = System.Drawing.Color.LightBlue;
         System.Drawing.Color lightC = System.Drawing.Color.FromArgb(128, light);
         System.Drawing.Color Bkg = System.Drawing.Color.White;
         System.Drawing.Color BkgC = System.Drawing.Color.FromArgb(128, Bkg);

         // Both hatch colours have alpha 128, so the image stays visible through the band.
         System.Drawing.Drawing2D.HatchBrush myIndirectBrush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DiagonalCross, BkgC, lightC);

         g.FillRegion(myIndirectBrush, borderRegion);
         myIndirectBrush.Dispose();
         fillRegion.Dispose();
         borderRegion.Dispose();

         g.Restore(state);
      }

      unsafe internal void DrawOverPanoramicImage(tagDISPCONTAINERCELLINFO* pStruct)
      {
         System.Drawing.Rectangle clipRect = Tools.ConvertRect(&(*pStruct).clip);
         System.Drawing.Rectangle cellRect = Tools.ConvertRect(&(*pStruct).cell);
         IntPtr hdc = new IntPtr((*pStruct).hdc);
         // The Graphics wraps the device context supplied in the native structure and is clipped
         // to its clip rectangle before any drawing.
         System.Drawing.Graphics g = System.Drawing.Graphics.FromHdc(hdc);
         g.SetClip(clipRect);

         if (this is MedicalViewerPanoramicCell)
         {
            MedicalViewerPanoramicCell cell = (MedicalViewerPanoramicCell)this;
            // The cell height is the absolute difference of the bottom and top edges.
            int cellBottom = (*pStruct).cell.bottom;
            int cellTop = (*pStruct).cell.top;
            int cellHeight = cellBottom - cellTop;

            if (cellHeight < 0)
            {
               cellHeight = cellTop - cellBottom;
            }

            MedicalViewerMPRPolygon polygon = cell.Polygon;
            if (polygon == null)
            {
               PrivateUtilities.CallDispose(g);
               return;
            }

            // A polygon with one point or none has no segments to place slice lines on.
            if (polygon.Points.Count <= 1)
            {
               PrivateUtilities.CallDispose(g);
               return;
            }


            float imageRatio = NativeMethods.GetBitmapDisplayRatio((HWND__*)Handle.ToPointer());

            // Labelled lines run from a quarter of the cell height down to the bottom edge, and
            // other lines start one twentieth of the height lower. With a height of 400 they start
            // at top + 100 and top + 120.
            int y = cellHeight / 4 + (*pStruct).cell.top;
            int lineHeight = cellHeight / 20;


            int bottom = (*pStruct).cell.bottom - 1;

            Font textFont = new Font("Arial", 10, FontStyle.Bold);
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            // Labels are centred on the line horizontally and bottom-aligned at y, so the text
            // sits just above the top of the line.
            stringFormat.LineAlignment = StringAlignment.Far;
            for (int i = 0; i < polygon.ParaxialCuts.Count; i++)
            {
               MedicalViewerParaxialCutCell paraxialCut = polygon.ParaxialCuts[i];
               if (!paraxialCut.ShowLines)
               {
                  continue;
               }

               // Start and end are the distances along the polygon to this segment's first and
               // second vertices, scaled to screen pixels, rounded, and offset by the cell's left
               // edge.
               int start = (int)(FindDistance(polygon.Points, paraxialCut.PolygonLineIndex) * imageRatio + 0.5) + (*pStruct).cell.left;
               int end = (int)(FindDistance(polygon.Points, paraxialCut.PolygonLineIndex + 1) * imageRatio + 0.5) + (*pStruct).cell.left;
               float spacing = paraxialCut.ParaxialDistance * imageRatio;

               int labelInterval = 1;

               // If slice lines are closer than 14 pixels, only every labelInterval-th line gets a
               // full-height line and a label. For example, spacing = 5 gives labelInterval =
               // ceil(2.8) = 3, so every third line is labeled.
               if (spacing < 14)
               {
                  labelInterval = (int)Math.Ceiling(14 / spacing);
               }

               // position starts one step before start, so the first pass through the loop lands
               // exactly on start.
               float position = start - spacing;
               int activeSubCell = paraxialCut.ActiveSubCell;

               int count = 0;
               Pen activePen = new Pen(paraxialCut.ActiveLineColor, 2);
               Pen pen = new Pen(paraxialCut.LinesColor);
               // One line is drawn per slice of this polygon segment. Lines outside the range from
               // 0 up to end are counted but not drawn.
               for (int j = 0; j < polygon._numberOfSlices[paraxialCut.PolygonLineIndex]; j++)
               {
                  position += spacing;
                  int lineX = (int)(position + 0.5);


                  // count cycles through 1..labelInterval, so the labeled line is the one where
                  // count reaches labelInterval. With labelInterval = 1, every line is labeled.
                  if (count == labelInterval)
                  {
                     count = 0;
                  }
                  // With labelInterval 3, count runs 1, 2, 3, 1, and so on, so slices 2, 5, 8 and
                  // so on get labels.
                  count++;

                  if (lineX >= 0 && lineX < end)
                  {
                     // The active slice uses a 2-pixel pen in the active colour and a white label.
                     // Other slices use the normal pen and a gray label.
                     if (activeSubCell == j)
                     {
                        if (count == labelInterval)
                        {
                           g.DrawLine(activePen, lineX, y, lineX, bottom);

                           // A black copy is drawn at (+1, +1) and the coloured copy at (0, -1),
                           // which gives the label a dark shadow that keeps it readable over the
                           // image.
                           PointF pt = new PointF(lineX + 1, y + 1);
                           g.DrawString(j.ToString(), textFont, System.Drawing.Brushes.Black, pt, stringFormat);
                           PointF pt2 = new PointF(lineX, y - 1);
                           g.DrawString(j.ToString(), textFont, System.Drawing.Brushes.White, pt2, stringFormat);
                        }
                        else
                        {
                           g.DrawLine(activePen, lineX, lineHeight + y, lineX, bottom);
                        }
                     }
                     else
                     {
                        if (count == labelInterval)
                        {
                           g.DrawLine(pen, lineX, y, lineX, bottom);

                           PointF pt = new PointF(lineX + 1, y + 1);
                           g.DrawString(j.ToString(), textFont, System.Drawing.Brushes.Black, pt, stringFormat);
                           PointF pt2 = new PointF(lineX, y - 1);
                           g.DrawString(j.ToString(), textFont, System.Drawing.Brushes.Gray, pt2, stringFormat);
                        }
                        else
                        {
                           g.DrawLine(pen, lineX, lineHeight + y, lineX, bottom);
                        }
                     }
                  }
               }
               activePen.Dispose();
               pen.Dispose();
            }

            textFont.Dispose();
            stringFormat.Dispose();
            PrivateUtilities.CallDispose(g);
            return;
         }
      }

      public unsafe void Match(MedicalViewerActionType action, MedicalViewerBaseCell sourceCell)
      {
         // Only Scale is matched. The scale is read from frame 0 of the source cell and applied to
         // every frame of this cell, and any other action type leaves the cell unchanged.
         int framesCount = NativeMethods.GetFramesCount((HWND__*)Handle.ToPointer(), 0);
         if (action == MedicalViewerActionType.Scale)
         {
            MedicalViewerScale scale = (MedicalViewerScale)sourceCell.GetCellActionProperties(MedicalViewerActionType.Scale, 0);
            for (int frameIndex = 0; frameIndex < framesCount; frameIndex++)
            {
               SetCellActionProperties(MedicalViewerActionType.Scale, scale, frameIndex);
            }
         }
      }
   }
}

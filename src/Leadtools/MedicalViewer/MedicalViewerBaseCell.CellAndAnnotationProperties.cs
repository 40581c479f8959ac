using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Leadtools;
using Leadtools.Annotations.Engine;
using Leadtools.Annotations.Designers;
using Leadtools.Annotations.Rendering;

namespace Leadtools.MedicalViewer
{
   public partial class MedicalViewerBaseCell : Control, INotifyPropertyChanged, IAnnAutomationControl
   {
      // Loads the annotations saved in the given file into one subcell, or into all subcells when the index is -1
      internal unsafe void SubCell_LoadAnnotations(string fileName, int subCellIndex, int startPage)
      {
         // An index of -2 stands for the active subcell and -1 for all subcells, so -2 is resolved
         // here before the -1 test below.
         if (subCellIndex == (int)MedicalViewerCurrentSubCell.CurrentSubCell)
            subCellIndex = Base_ActiveSubCell;

         AnnCodecs codecs = new AnnCodecs();
         int pageCount = 0;
         // The page count is read only when the file exists. Without the file, pageCount stays 0,
         // so the all-subcells branch builds an empty array and changes no subcell.
         if (File.Exists(fileName))
         {
            pageCount = codecs.GetInfo(fileName).Pages.Length;
            // startPage is 1-based, so loading stops only when it points past the last page. For
            // example, a 3-page file with startPage 4 returns here, while startPage 3 goes on.
            if (pageCount < startPage)
               return;
         }

         if (subCellIndex != (int)MedicalViewerCurrentSubCell.AllSubCells)
         {
            // Only the chosen subcell's objects are removed here. The loaded page is then passed
            // to the multi-cell, which attaches it for that subcell.
            AnnContainer container = _subCells[subCellIndex]._container;
            container.Children.Clear();
            for (int i = container.Children.Count - 1; i >= 0; i--)
               container.Children.RemoveAt(i);

            ((MedicalViewerMultiCell)this).SetAnnotationContainer(codecs.Load(fileName, startPage), subCellIndex);
         }
         else
         {
            // Every page is loaded up front, and page numbers passed to Load are 1-based (page +
            // 1).
            AnnContainer[] containers = new AnnContainer[pageCount];
            for (int page = 0; page < pageCount; page++)
               containers[page] = codecs.Load(fileName, page + 1);

            // Subcells are paired with pages in order, and no more pairs are made than either side
            // holds. For example, 5 subcells and 3 pages give at most 3 pairs.
            int count = Math.Min(_subCells.Count, containers.Length);
            for (int index = 0; index < count; index++)
            {
               // Any edit session open on the subcell is ended before its objects are replaced.
               if (_subCells[index].SelectedObject != null)
                  EndEditDesigner(index);

               // This stops once the page for this subcell would lie past the last page. For
               // example, with startPage 2 and 3 pages, subcell 0 gets page 2, subcell 1 gets page
               // 3, and subcell 2 stops, because 2 + 2 > 3.
               if (index + startPage > containers.Length)
                  break;

               // Subcell index + startPage - 1 gives the zero-based slot of the page paired with
               // this subcell.
               AnnContainer source = containers[startPage + index - 1];
               // The source objects are copied into an array first, so the add loop below works on
               // a fixed set rather than the live source collection.
               AnnObject[] objects = new AnnObject[source.Children.Count];
               source.Children.CopyTo(objects, 0);

               // Existing objects are removed from the end, so the indexes still to visit do not
               // shift.
               for (int i = _subCells[index]._container.Children.Count - 1; i >= 0; i--)
                  _subCells[index]._container.Children.RemoveAt(i);

               for (int i = 0; i < objects.Length; i++)
                  _subCells[index]._container.Children.Add(objects[i]);
            }
         }

         // Loaded objects take on the cell's current measurement unit before anything is drawn.
         UpdateAnnotationMeasurementUnit();
         // The native update is skipped while a batch update is open (_beginUpdate). The
         // annotations are still refreshed below.
         if (!_beginUpdate)
            NativeMethods.UpdateNetAnnotation((HWND__*)Handle.ToPointer());
         RefreshAnnotation();
      }

      /// <summary>Rotates the annotation containers of all subcells.</summary>
      /// <param name='angle'>Rotation angle, must be a multiple of 90</param>
      public void RotateAnnotationContainer(double angle)
      {
         // Each subcell is rotated on its own, with the same angle.
         for (int i = 0; i < _subCells.Count; i++)
            SubCell_RotateAnnotationContainer(angle, i);
      }

      internal void SubCell_RotateAnnotationContainer(double angle, int subCellIndex)
      {
         // The angle is rounded half away from zero before it is checked. For example, 89.6
         // becomes 90, -89.6 becomes -90, and 45 fails the check below.
         int roundedAngle = (angle < 0) ? (int)(angle - 0.5) : (int)(angle + 0.5);

         if (roundedAngle % 90 != 0)
            throw new Exception("Angle value must be a multiple of 90");

         // Negative angles are mapped into the positive range. For example, -90 becomes 270 and
         // -360 becomes 0. Positive values, including 360, are kept as they are.
         int positiveAngle = roundedAngle;
         if (roundedAngle < 0)
            positiveAngle = roundedAngle + 360;

         // -1 hands the original, unrounded angle to the all-subcells overload, which calls back
         // here once for each subcell index.
         if (subCellIndex == (int)MedicalViewerCurrentSubCell.AllSubCells)
         {
            RotateAnnotationContainer(angle);
            return;
         }
         else if (subCellIndex == (int)MedicalViewerCurrentSubCell.CurrentSubCell)
            subCellIndex = Base_ActiveSubCell;

         // The containers are moved for the angle before any object is turned.
         MoveContainersToCenter(subCellIndex, positiveAngle);

         // At 180 only the container move above applies. For any other multiple of 90, each object
         // is also turned by the angle (270 is a quarter turn anticlockwise).
         if (positiveAngle != 180)
         {
            AnnContainer container = _subCells[subCellIndex]._container;
            Rectangle displayRect = SubCell_GetDisplayedClippedImageRectangle(subCellIndex);
            // The center of the displayed image rectangle uses integer division. For example, Left
            // 0 and Right 101 give an X of 50. The point is then mapped into container
            // coordinates, because objects rotate in container space.
            LeadPointD center = new LeadPointD((displayRect.Left + displayRect.Right) / 2, (displayRect.Top + displayRect.Bottom) / 2);
            center = container.Mapper.PointToContainerCoordinates(center);

            foreach (AnnObject annObject in container.Children)
            {
               annObject.Rotate(positiveAngle, center);
               // When text orientation is kept, objects that carry text are turned back by the angle
               // about their own rotate center. This way their position follows the rotation while
               // the text stays upright.
               if (_maintainTextOrientation && AnnotationHasText(annObject))
                  annObject.Rotate(-positiveAngle, annObject.RotateCenter);
            }

            RefreshAnnotation();
            // The automation view is invalidated over the whole control size.
            if (_automationObject != null)
               _automationObject.Invalidate(LeadRectD.Create(0, 0, Width, Height));
         }
      }

      /// <summary>Reverses the annotation containers of all subcells.</summary>
      public void ReverseAnnotationContainer()
      {
         // Reverses each subcell's container in turn.
         for (int i = 0; i < _subCells.Count; i++)
            SubCell_ReverseAnnotationContainer(i);
      }

      /// <summary>Flips the annotation containers of all subcells.</summary>
      public void FlipAnnotationContainer()
      {
         // false is passed as the second argument for every subcell.
         for (int i = 0; i < _subCells.Count; i++)
            SubCell_FlipAnnotationContainer(i, false);
      }

      /// <summary>
      /// Occurs when an annotation object has been created in the cell.
      /// </summary>
      public unsafe event EventHandler<MedicalViewerAnnotationCreatedEventArgs> AnnotationCreated
      {
         add
         {
            // The subscriber count decides when the native callback can be turned off. The
            // callback is switched on for every add, which is harmless after the first one.
            _annotationCreatedSubClassed++ ;
            _annotationCreated += value;

            NativeMethods.L_DispContainerSetAnnotationCreatedCallBack(Handle.ToPointer(), 1, 0);
         }
         remove
         {
            _annotationCreated -= value;

            // The count is kept from going below zero when more handlers are removed than were
            // added. The native callback is switched off only when the count reaches zero.
            _annotationCreatedSubClassed-- ;
            if (_annotationCreatedSubClassed < 0)
               _annotationCreatedSubClassed = 0;

            if (_annotationCreatedSubClassed == 0)
               NativeMethods.L_DispContainerSetAnnotationCreatedCallBack(Handle.ToPointer(), 0, 0);
         }
      }

      public void raise_AnnotationCreated(object sender, MedicalViewerAnnotationCreatedEventArgs e)
      {
         raise__annotationCreated(sender, e);
      }

      internal event EventHandler<MedicalViewerData3DRequestedEventArgs> _data3DRequested;

      protected void raise__data3DRequested(object sender, MedicalViewerData3DRequestedEventArgs e)
      {
         // The delegate is copied to a local first, so it cannot become null between the check and
         // the call.
         EventHandler<MedicalViewerData3DRequestedEventArgs> handler = _data3DRequested;
         if (handler != null)
            handler(sender, e);
      }

      /// <summary>
      /// Occurs when a property value changes.
      /// </summary>
      public virtual event PropertyChangedEventHandler PropertyChanged;

      protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // The delegate is copied to a local first, so it cannot become null between the check and
         // the call.
         PropertyChangedEventHandler handler = PropertyChanged;
         if (handler != null)
            handler(sender, e);
      }

      protected void OnPropertyChanged(string info)
      {
         raise_PropertyChanged(this, new PropertyChangedEventArgs(info));
      }

      /// <summary>Calibrates the cell rulers along the given axis.</summary>
      /// <param name='sourceDistance'>The measured distance</param>
      /// <param name='sourceMeasurementUnit'>The unit of the measured distance</param>
      /// <param name='targetDistance'>The real distance</param>
      /// <param name='targetMeasurementUnit'>The unit of the real distance</param>
      /// <param name='axis'>The calibrated axis</param>
      public unsafe void Calibrate(double sourceDistance, MedicalViewerMeasurementUnit sourceMeasurementUnit, double targetDistance, MedicalViewerMeasurementUnit targetMeasurementUnit, MedicalViewerCalibrationAxis axis)
      {
         // After the native calibration, the rulers of every frame are redrawn for the calibrated
         // axis only.
         NativeMethods.L_DispContainerCalibrateCell((HWND__*)Handle.ToPointer(), (int)MedicalViewerCurrentSubCell.AllSubCells, sourceDistance, (uint)sourceMeasurementUnit, targetDistance, (uint)targetMeasurementUnit, (uint)axis);

         int framesCount = NativeMethods.GetFramesCount((HWND__*)Handle.ToPointer(), 0);
         for (int frameIndex = 0; frameIndex < framesCount; frameIndex++)
            UpdateRulers(frameIndex, axis);
      }

      /// <summary>Calibrates the cell rulers along both axes.</summary>
      /// <param name='sourceDistance'>The measured distance</param>
      /// <param name='sourceMeasurementUnit'>The unit of the measured distance</param>
      /// <param name='targetDistance'>The real distance</param>
      /// <param name='targetMeasurementUnit'>The unit of the real distance</param>
      public unsafe void Calibrate(double sourceDistance, MedicalViewerMeasurementUnit sourceMeasurementUnit, double targetDistance, MedicalViewerMeasurementUnit targetMeasurementUnit)
      {
         // The native call receives 0 as the axis value here, and each frame's rulers are redrawn
         // for both axes.
         NativeMethods.L_DispContainerCalibrateCell((HWND__*)Handle.ToPointer(), (int)MedicalViewerCurrentSubCell.AllSubCells, sourceDistance, (uint)sourceMeasurementUnit, targetDistance, (uint)targetMeasurementUnit, 0);

         int framesCount = NativeMethods.GetFramesCount((HWND__*)Handle.ToPointer(), 0);
         for (int frameIndex = 0; frameIndex < framesCount; frameIndex++)
            UpdateRulers(frameIndex, MedicalViewerCalibrationAxis.Both);
      }

      // Gets or sets if the cell is selected
      /// <summary>Gets or sets if the cell is selected. Default value for this property is <B>true.</B></summary>
      [Category("State")]
      [Description("Gets or sets if the cell is selected")]
      [Browsable(true)]
      [EditorBrowsable(EditorBrowsableState.Always)]
      [DefaultValue(true)]
      public unsafe bool Selected
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            // The getter reads the native selection state and updates the cached field with it, so
            // the field follows changes made natively.
            bool result = NativeMethods.L_DispContainerIsCellSelected((HWND__*)Handle.ToPointer(), 0) != 0;
            _selected = result;
            return result;
         }

         [param:MarshalAs(UnmanagedType.U1)]
         set
         {
            _selected = value;
            // The native state is set first, and then the cell information is sent with the new
            // selection.
            NativeMethods.L_DispContainerSelectCell((HWND__*)Handle.ToPointer(), (_selected ? 1 : 0), 0);
            SendCellInformation();
         }
      }

      // Gets or sets if the cell is frozen
      /// <summary>Gets or sets if the cell is frozen.</summary>
      /// <param name='Frozen'>Cell state.</param>
      /// <example>
      /// This example demonstates the usage of the <see cref='Frozen'/> property.
      /// <code lang="CS">
      /// selectionRectangle=new Rectangle(segment.X,segment.Y,segment.Width,segment.Height);
      /// if((mdvController.SelectedObject!=null)&amp;&amp;(mdvController.Cells[0].GetAnnotationContainer().HitTest(new LeadRect(segment.X, segment.Y,segment.Width,segment.Height),null,false)==true ) selectionRectangle=new Rectangle(0,0,0,0);
      /// if((mdvController.SelectedObject!=null)&amp;&amp;(mdvController.SelectedObject.GetObjectType()==AnnObjectType.Line))
      /// this.mdvController.Frozen=true;
      /// </code>
      /// </example>
      [Category("State")]
      [Description("Gets or sets if the cell is frozen")]
      [Browsable(true)]
      [EditorBrowsable(EditorBrowsableState.Always)]
      [DefaultValue(false)]
      public unsafe bool Frozen
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            // The getter reads the native freeze state and updates the cached field with it.
            bool result = NativeMethods.L_DispContainerIsCellFrozen((HWND__*)Handle.ToPointer(), 0) != 0;
            _frozen = result;
            return result;
         }

         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            _frozen = value;
            NativeMethods.L_DispContainerFreezeCell((HWND__*)Handle.ToPointer(), (_frozen ? 1 : 0), 0);
         }
      }

      ///<summary>Gets or sets if the fontsize of the fixed text attached to the cell is fixed</summary>
      /// <value>Type: <c>boolean</c><br />
      ///         Default is true. FixedTextSize when true, the size of the Text object does not change when the cell is resized or pan/zoomed.
      /// </value>
      /// <example>
      /// This example demonstates the usage of the <see cref='FixedTextSize'/> property.
      /// <code lang="CS">
      /// int nWidth = 0;
      /// int nHeight = 0;
      /// int nRows = tableLayoutPanel1.RowCount;
      /// int nColumns = tableLayoutPanel1.ColumnCount;
      /// foreach(Control c in tableLayoutPanel1.Controls)
      /// {
      ///    nWidth += c.Width;
      ///    nHeight += c.Height;
      /// }
      /// this.mdvController.FixedTextSize = false;
      /// this.mdvController.HBorder = 0; 
      /// </code>
      /// </example>
      [Category("State")]
      [Description("Gets or sets if the fontsize of the fixed text attached to the cell is fixed")]
      [Browsable(false)]
      [EditorBrowsable(EditorBrowsableState.Always)]
      [DefaultValue(true)]
      public bool FixedTextSize
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return _fixedTextSize;
         }

         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            // The flag is stored before the loop, because each existing object is given the result
            // of GetFixedState here. This lets the new setting reach objects already in the
            // containers, not only new ones.
            _fixedTextSize = value;
            for (int subCellIndex = 0; subCellIndex < _subCells.Count; subCellIndex++)
            {
               for (int i = 0; i < _subCells[subCellIndex]._container.Children.Count; i++)
               {
                  _subCells[subCellIndex]._container.Children[i].FixedStateOperations = GetFixedState();
               }
               // Fixed text in each subcell is updated after its objects, and the annotations are
               // refreshed once at the end.
               UpdateFixedText(subCellIndex, true);
            } // for
            RefreshAnnotation();
         }
      }  

      // Gets or sets if it is allowed to select multiple annotation objects in the cell
      /// <summary>Gets or sets a value indicating whether multiple annotation objects are allowed to be selected.</summary>
      /// <remarks>Setting this property to false will de-select any previously-selected, multiple annotation objects.</remarks>
      [Category("Misc")]
      [Description("Gets or sets the state of the cell")]
      [Browsable(true)]
      [EditorBrowsable(EditorBrowsableState.Always)]
      [DefaultValue(false)]
      [RefreshProperties(RefreshProperties.All)]
      public bool SelectMultipleAnnotation
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return _selectMultipleAnnotation;
         }

         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            _selectMultipleAnnotation = value;
            if (value == false)
            {
               // When the user selects multiple annotations and then disables this feature, we must de-select the multiple annotations such that the next mouse-over / pointer to the cell will not have multiple
               // annotation objects selected.
               Rectangle rect = new Rectangle();
               for (int i = 0; i < _subCells.Count; i++)
               {
                  // Only subcells whose edit target is a group object are searched, using an empty
                  // rectangle.
                  if (_subCells[i].EditDesigner != null && _subCells[i].EditDesigner.TargetObject != null && _subCells[i].EditDesigner.TargetObject is AnnGroupObject)
                     GetBestObjectInsideRectangle(_subCells[i].AnnotationContainer, rect, false);
               }
            }
         }
      }

      // Gets or sets the measurement unit for the cell ruler
      /// <summary>Gets or sets the measurement unit for the cell ruler.</summary>
      /// <example>
      /// This example demonstates the usage of the <see cref='MeasurementUnit'/> property.
      /// <code lang="CS">
      /// dlgMeasuringRuler.BaseVal = this.mdvController.RulerTickSize;
      /// dlgMeasuringRuler.Factor = this.mdvController.Cells[0].AnnotationContainer.Mapper.Factor;
      /// dlgMeasuringRuler.ValueUnit = this.mdvController.Cells[0].AnnotationContainer.BaseUnit;
      /// dlgMeasuringRuler.ValueUnitString = this.mdvController.Cells[0].AnnotationContainer.BaseUnitString;
      /// dlgMeasuringRuler.DisplayUnit = this.mdvController.MeasurementUnit;             
      /// </code>
      /// </example>
      [Category("Cell ruler properties")]
      [Description("The ruler measurement unit")]
      public unsafe MedicalViewerMeasurementUnit MeasurementUnit
      {
         get { return _measurementUnit; }
         set
         {
            // The native return value is checked before the cached unit changes. The annotations
            // and cell information are then updated to match.
            PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerSetRulerUnit((HWND__*)Handle.ToPointer(), (uint)value, 0));
            _measurementUnit = value;
            UpdateAnnotationMeasurementUnit();
            SendCellInformation();
         }
      }

      /// <summary>Gets the cursor that is displayed when the mouse pointer is over a control.</summary>
      public override Cursor Cursor
      {
         get
         {
            // The setter is not overridden, so only reading the cursor is redefined here.
            return base.Cursor;
         }
      }

       /// <summary>
      /// Gets or sets the mouse pointer used when the mouse is over the current annotation object.
      /// </summary>
      /// <remarks>
      /// Assigning <c>null</c> means no cursor will be displayed.
      /// </remarks>
      /// <example>
      /// This example demonstates the usage of the <see cref='AnnotationMoveCursor'/> property.
      /// <code lang="CS">
      /// if ((mdvController.SmartScrapbookPointer == AnnotationPointerTool.Rectangle)&amp;&amp;(mdvController.Cells[0].GetAnnotationContainer().Children.Count!=0 ))
      /// {
      ///    mdvController.Frozen=true;
      ///    mdvController.AnnotationMoveCursor= new Cursor(image.Handle);
      /// }
      /// else
      ///    mdvController.AnnotationMoveCursor=Cursors.Default;
      /// </code>
      /// </example>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public Cursor AnnotationMoveCursor
      {
         get
         {
            return _annotationMoveCursor;
         }

         set
         {
            _annotationMoveCursor = value;
         }
      }

      /// <summary>
      /// Gets or sets the mouse pointer used when the mouse is over selected annotation objects' handles.
      /// </summary>
      /// <example>
      /// This example demonstates the usage of the <see cref='AnnotationSelectCursor'/> property.
      /// <code lang="CS">
      /// default:
      ///  mdvController.AnnotationSelectCursor = new Cursor(image.Handle);
      ///  mdvController.AnnotationMoveCursor = new Cursor(image.Handle);
      /// </code>
      /// </example>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public Cursor AnnotationSelectCursor
      {
         get
         {
            return _annotationSelectCursor;
         }

         set
         {
            _annotationSelectCursor = value;
         }
      }

      /// <summary>
      /// Gets or sets the default mouse pointer.
      /// </summary>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public Cursor AnnotationDefaultCursor
      {
         get
         {
            return _annotationDefaultCursor;
         }
         set
         {
            _annotationDefaultCursor = value;
         }
      }

      /// <summary>OnHandleCreated is raised</summary>
      /// <param name='e'>Event arguments, not relevant</param>
      protected override void OnHandleCreated(EventArgs e)
      {
         base.OnHandleCreated(e);

         // Initialize runs after the base call, once a window handle exists, since the native
         // calls here use Handle.
         Initialize();
      }      

      // Creates what the cell holds (once), then registers the cell's callbacks with the engine
      // for its window, each with the thunk record that carries the cell as user data.
      private unsafe void Initialize()
      {
         if (_thunk == null)
         {
            _subCells = new MedicalViewerCollection<MedicalViewerSubCell>();
            _polygons = new MedicalViewerCollection<MedicalViewerMPRPolygon>();
            _polygons.ItemAdded += OnMPRPolygonItemAdded;
            _polygons.ItemRemoved += OnMPRPolygonItemRemoved;
            _virtualImage = new MedicalViewerCollection<MedicalViewerVirtualImage>();
            _customAnnotation = new MedicalViewerCollection<MedicalViewerCustomAnnotationData>();
            _streamRedirects = new AnnStreamRedirects();
            _titlebar = new MedicalViewerTitlebar();
            _titlebar._parent = this;
            _animation = new MedicalViewerAnimation();
            _animation._parentCell = this;
            _defaultCursor = Cursors.Default;
            _rulerInColor = Color.White;
            _rulerOutColor = Color.Black;
            _automationObject = new Leadtools.Annotations.Automation.AnnAutomation(this);
            _automationObject.EditText += automation_EditText;
            // The cells paint their annotations with the one shared rendering engine.
            if (_renderingEngine == null)
               _renderingEngine = new Leadtools.Annotations.Rendering.AnnWinFormsRenderingEngine();
            // One annotation object id per mouse button value (None to Xbutton2).
            _annotationMap = new int[(int)MedicalViewerMouseButtons.Xbutton2 + 1];
            InitSynchronization();
            InitAnnotationUI();
            _thunk = NativeMethods.MedicalViewerBaseCellThunk_Wrap((MedicalViewerBaseCellThunk*)NativeMethods.@new((uint)sizeof(MedicalViewerBaseCellThunk)), this);
         }

         void* hWnd = Handle.ToPointer();
         void* user = _thunk;
         NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerBaseCell_UserTagCallback), (delegate*<HWND__*, int, HDC__*, tagRECT*, void*, int>)&NativeMethods.MedicalViewerBaseCell_UserTagCallback, user);
         NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerBaseCell_AnnotationClickedCallback), (delegate*<HWND__*, uint, int, int, int, int, void*, int>)&NativeMethods.MedicalViewerBaseCell_AnnotationClickedCallback, user);
         NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerBaseCell_ChangingWindowLevelCallBack), (delegate*<int, int, int, int, int, void*, int>)&NativeMethods.MedicalViewerBaseCell_ChangingWindowLevelCallBack, user);
         NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerBaseCell_AnnotationCreatedCallback), (delegate*<int, int, uint, void*, int>)&NativeMethods.MedicalViewerBaseCell_AnnotationCreatedCallback, user);
         NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerBaseCell_BuiltInTagCallBack), (delegate*<HWND__*, int, uint, char*, void*, char*>)&NativeMethods.MedicalViewerBaseCell_BuiltInTagCallBack, user);
         if (this is MedicalViewerCell)
         {
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_Request3DFrameCallback), (delegate*<tagDATA3DINFORMATION*, void*, int>)&NativeMethods.MedicalViewerCell_Request3DFrameCallback, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_Request3DDataCallback), (delegate*<tagDATA3DINFORMATION*, void*, int>)&NativeMethods.MedicalViewerCell_Request3DDataCallback, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_PrePaintCallBack), (delegate*<HWND__*, tagDISPCONTAINERCELLINFO*, void*, int>)&NativeMethods.MedicalViewerCell_PrePaintCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_PostPaintCallBack), (delegate*<HWND__*, tagDISPCONTAINERCELLINFO*, void*, int>)&NativeMethods.MedicalViewerCell_PostPaintCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_PaintImageCallBack), (delegate*<HWND__*, tagDISPCONTAINERCELLINFO*, void*, int>)&NativeMethods.MedicalViewerCell_PaintImageCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_DotNetCallBack), (delegate*<HRGN__*, _RGNXFORM*, int, int, void*, int>)&NativeMethods.MedicalViewerCell_DotNetCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_WindowLevelDotNetCallBack), (delegate*<int, int, int, int, uint, uint, int, int, int, int, int, uint, void*, int, double, double, int>)&NativeMethods.MedicalViewerCell_WindowLevelDotNetCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_AnnotationDotNetCallBack), (delegate*<int, void*, uint, void*, int>)&NativeMethods.MedicalViewerCell_AnnotationDotNetCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_UIChangedCallBack), (delegate*<int, int, int, int, int, uint, void*, int>)&NativeMethods.MedicalViewerCell_UIChangedCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_GenerateCellCallBack), (delegate*<int, int, void*, HWND__**, int, uint, int>)&NativeMethods.MedicalViewerCell_GenerateCellCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_GeneratorCreatedCallBack), (delegate*<int, int, tagGENERATORREFERENCELINE*, void*, uint, int>)&NativeMethods.MedicalViewerCell_GeneratorCreatedCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_GeneratorClickedCallBack), (delegate*<int, int, int, int, int, void*, int>)&NativeMethods.MedicalViewerCell_GeneratorClickedCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_AnimationStartedCallBack), (delegate*<HWND__*, int, void*, int>)&NativeMethods.MedicalViewerCell_AnimationStartedCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_AnimationStoppedCallBack), (delegate*<HWND__*, int, void*, int>)&NativeMethods.MedicalViewerCell_AnimationStoppedCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_LowMemoryUsageCallBack), (delegate*<int, uint*, uint, void*, int>)&NativeMethods.MedicalViewerCell_LowMemoryUsageCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_FramesLoadedCallBack), (delegate*<int, uint*, uint, void*, int>)&NativeMethods.MedicalViewerCell_FramesLoadedCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_UserActionCallback), (delegate*<HBITMAPLIST__**, uint, int, uint, uint, tagPOINT*, void*, int>)&NativeMethods.MedicalViewerCell_UserActionCallback, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_RegionCreatedCallback), (delegate*<HWND__*, HRGN__*, int, int, uint, void*, int>)&NativeMethods.MedicalViewerCell_RegionCreatedCallback, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_MouseCallBack), (delegate*<HWND__*, uint, tagDISPCONTAINERCELLINFO*, void*, int>)&NativeMethods.MedicalViewerCell_MouseCallBack, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_CustomPaintCallback), (delegate*<HWND__*, HDC__*, tagRECT*, int, int, void*, int>)&NativeMethods.MedicalViewerCell_CustomPaintCallback, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_SelectedSubCellChangedCallback), (delegate*<HWND__*, int, int, int, void*, int>)&NativeMethods.MedicalViewerCell_SelectedSubCellChangedCallback, user);
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerCell_SpyGlassStartedCallback), (delegate*<HWND__*, int, int, _BITMAPHANDLE*, _BITMAPHANDLE*, void*, _BITMAPHANDLE*>)&NativeMethods.MedicalViewerCell_SpyGlassStartedCallback, user);
         }
         if (this is MedicalViewerMultiCell)
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerMultiCell_ActiveSubCellChangedCallback), (delegate*<HWND__*, int, int, int, void*, int>)&NativeMethods.MedicalViewerMultiCell_ActiveSubCellChangedCallback, user);
         if (this is MedicalViewerMPRCell)
            NativeMethods.L_DispContainerSetCallBack(hWnd, nameof(NativeMethods.MedicalViewerMPRCell_MPRDataRequestedCallBack), (delegate*<uint, void*, int>)&NativeMethods.MedicalViewerMPRCell_MPRDataRequestedCallBack, user);
      }

      // Gets the inner color of the ruler
      /// <summary>Gets the inner color of the ruler if the <see cref='ShowCellRulerBorder'/> property is set to true.</summary>
      /// <returns><see cref='Color'/>Inner color of the ruler</returns>
      /// <example>
      /// This example demonstates the usage of the <see cref='RulerInColor'/> property.
      /// <code lang="CS">
      /// scrPaletteBox.Color = this.mdvController.RulerInColor;
      /// scrPaletteBox.Color = this.mdvController.RulerOutColor;
      /// </code>
      /// </example>
      [Category("Cell ruler properties")]
      [Description("The inner color of the ruler, valid if the ruler is bordered")]
      public Color RulerInColor
      {
         get
         {
            return _rulerInColor;
         }
      }

      // Gets the outer color of the ruler
      /// <summary>Gets the outer color of the ruler if the <see cref='ShowCellRulerBorder'/> property is set to true.</summary>
      /// <returns>Outer color of the ruler</returns>
      /// <example>
      /// This example demonstates the usage of the <see cref='RulerOutColor'/> property.
      /// <code lang="CS">
      /// scrPaletteBox.Color = this.mdvController.RulerInColor;
      /// scrPaletteBox.Color = this.mdvController.RulerOutColor;
      /// </code>
      /// </example>
      [Category("Cell ruler properties")]
      [Description("The outer color of the ruler, valid if the ruler is bordered")]
      public Color RulerOutColor
      {
         get
         {
            return _rulerOutColor;
         }
      }
         
      /// <summary>Gets or set the default rubber stamp type for the container to create.</summary>
      /// <returns><see cref ='AnnRubberStampType'/> type of default the rubber stamp</returns>
      [Browsable(false)]
      public AnnRubberStampType DefaultRubberStampType
      {
         get
         {
            return _defaultRubberStampType;
         }

         set
         {
            _defaultRubberStampType = value;
         }
      }

      /// <summary>Gets or sets the style for text displayed in the container.</summary>
      /// <example>
      /// This example demonstates the usage of the <see cref='Font'/> property.
      /// <code lang="CS">
      /// default: this.mdvController.Font = dlgFontChooser.Font;break;   
      /// </code>
      /// </example>
      [Browsable(false)]
      public override unsafe Font Font
      {
         get
         {
            // When no font has been set here, the control's inherited font is returned.
            return _font != null ? _font : base.Font;
         }

         set
         {
            // The font is stored both on the base control and in the field that the getter
            // prefers.
            base.Font = value;
            _font = value;

            // A null font is sent to the native side as an empty name, regular style and size 0.
            string fontName = value == null ? "" : value.FontFamily.Name;
            char* fontNameArray = PrivateUtilities.StringToCharArray(fontName);

            FontStyle fontStyle = value == null ? FontStyle.Regular : value.Style;

            // Only bold, italic and underline are carried over. Other FontStyle bits, such as
            // strikeout, are not sent.
            AnnStyleOperations operations = 0;

            if ((fontStyle & FontStyle.Bold) == FontStyle.Bold)
               operations |= AnnStyleOperations.Bold;

            if ((fontStyle & FontStyle.Italic) == FontStyle.Italic)
               operations |= AnnStyleOperations.Italic;

            if ((fontStyle & FontStyle.Underline) == FontStyle.Underline)
               operations |= AnnStyleOperations.Underline;

            float emSize = value == null ? 0f : value.Size;

            // -1 applies the font to the tags of all subcells.
            NativeMethods.UpdateAllTagsFont((HWND__*)Handle.ToPointer(), (int)MedicalViewerCurrentSubCell.AllSubCells, fontNameArray, (int)operations, emSize);
         }
      }

      /// <summary>Gets or sets if the aspect ratio of object is fixed</summary>
      /// <param name='MaintainAnnotationObjectAspectRatio'>Aspect ratio state</param>
      [Browsable(false)]
      public bool MaintainAnnotationObjectAspectRatio
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return _maintainAspectRatio;
         }

         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            _maintainAspectRatio = value;
            // Open edit designers pick up the new aspect ratio setting at once. Subcells without a
            // designer are skipped.
            for (int i = 0; i < _subCells.Count; i++)
            {
               if (_subCells[i].EditDesigner != null)
                  UpdateEditDesigner(_subCells[i].EditDesigner);
            }
         }
      }

      /// <summary>Gets or sets if the Target <see cref='Rotate'/> handle thumb is visible</summary>
      /// <param name='ShowRotationHandle'>Rotate visibility</param>
      /// <example>
      /// This example demonstates the usage of the <see cref='ShowRotationHandle'/> property.
      /// <code lang="CS">
      /// panelAnnPencil.Visible = false;
      /// this.mdvController.ShowRotationHandle = true;
      /// this.mdvController.ResizeLocation = ResizeLocation.TopRight;
      /// </code>
      /// </example>
      [Browsable(false)]
      public bool ShowRotationHandle
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return _showRotationHandle;
         }

         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            _showRotationHandle = value;
            // Open edit designers pick up the new handle visibility, and the annotations are then
            // redrawn.
            for (int i = 0; i < _subCells.Count; i++)
            {
               if (_subCells[i].EditDesigner != null)
                  UpdateEditDesigner(_subCells[i].EditDesigner);
            }
            RefreshAnnotation();
         }
      }

      /// <summary>Gets or sets the mode of annotation creation.</summary>
      /// <param name='CreateFromCenter'>Creation mode</param>
      [Browsable(false)]
      public bool CreateFromCenter
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return _createFromCenter;
         }

         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            _createFromCenter = value;
         }
      }

      /// <summary>Gets or sets the default annotation object color.</summary>
      /// <param name='DefaultAnnotationColor'>new annotation color</param>
      /// <remarks>The default annotation color is used when creating and editing a new annotation object.</remarks>
      [Browsable(false)]
      public Color DefaultAnnotationColor
      {
         get
         {
            return _defaultAnnotationColor;
         }
         set
         {
            _defaultAnnotationColor = value;
         }
      }

      /// <summary>Gets or sets the default annotation measurement unit.</summary>
      /// <param name='DefaultAnnotationUnit'>new measurement unit</param>
      /// <remarks>The default measurement unit is used when creating and editing a new annotation object.</remarks>
      /// <example>
      /// This example demonstates the usage of the <see cref='DefaultAnnotationUnit'/> property.
      /// <code lang="CS">
      /// comboBoxAnnotationUnit.DataSource=typeof(AnnUnit);
      /// comboBoxAnnotationUnit.SelectedIndex=0;
      /// mdvController.DefaultAnnotationUnit =(AnnUnit)comboBoxAnnotationUnit.SelectedItem; 
      /// </code>
      /// </example>
      [Browsable(false)]
      public AnnUnit DefaultAnnotationUnit
      {
         get
         {
            return _defaultAnnotationUnit;
         }
         set
         {
            _defaultAnnotationUnit = value;
         }
      }

      // Gets or sets the default annotation line thickness
      /// <summary>Gets or sets the default annotation line thickness, and is only used when drawing or editing an annotation container</summary>
      /// <param name='DefaultAnnotationThickness'>New default annotation line thickness</param>
      /// <example>
      /// This example demonstates the usage of the <see cref='DefaultAnnotationThickness'/> property.
      /// <code lang="CS">
      /// public void FormThickness(string dt)
      /// {
      ///    DefaultThickness = float.Parse(dt);
      ///    mdvController.DefaultAnnotationThickness = DefaultThickness;
      ///    StyleDlg.Thickness = DefaultThickness;
      /// }
      /// </code>
      /// </example>
      [Browsable(false)]
      public float DefaultAnnotationThickness
      {
         get
         {
            return _defaultAnnotationThickness;
         }
         set
         {
            _defaultAnnotationThickness = value;
         }
      }

      /// <summary>Gets or sets a Boolean value indicates whether if annotation thickness should be independent of the scale level changes or not.</summary>
      /// <param name='MaintainAnnotationThickness'> thickness of the annotation object</param>
      /// <returns><i><b>true</b></i> if annotation thickness should be fixed, <i><b>false</b></i> if not</returns>
      /// <example>
      /// This example demonstates the usage of the <see cref='MaintainAnnotationThickness'/> property.
      /// <code lang="CS">
      /// private void checkBoxKeepLineThickness_CheckedChanged(object sender, EventArgs e)
      ///{
      ///   mdvController.MaintainAnnotationThickness = checkBoxKeepLineThickness.Enabled;
      ///}
      /// </code>
      /// </example>
      [Browsable(false)]
      [Description("Indicates whether annotation thickness should be independent of the scale level changes or not")]
      public bool MaintainAnnotationThickness
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return _maintainAnnotationThickness;
         }
         [param: MarshalAs(UnmanagedType.U1)]
         set 
         {
            _maintainAnnotationThickness = value;
            // Every existing object is given the current GetFixedState result, so a change in
            // thickness handling also applies to objects already drawn.
            for (int i = 0; i < _subCells.Count; i++)
            {
               for (int j = 0; j < _subCells[i]._container.Children.Count; j++)
               {                  
                  _subCells[i]._container.Children[j].FixedStateOperations = GetFixedState();
               }
            }
            RefreshAnnotation();
         }
      }      

      // Gets or sets a Boolean value which indicates if text is rotated when editing an annotation container
      /// <summary>Gets or sets a Boolean value which indicates if text object is rotatable when editing or rotating an annotation container.</summary>
      /// <param name='MaintainTextOrientation'> Boolean value</param>
      /// <returns>Current text rotatbility state</returns>
      /// <example>
      /// This example demonstates the usage of the <see cref='MaintainTextOrientation'/> property.
      /// <code lang="CS">
      /// private void checkBoxMaintainTextOrientation_CheckedChanged(object sender, EventArgs e)
      ///{
      ///   mdvController.MaintainTextOrientation = checkBoxMaintainTextOrientation.Checked;
      ///}
      /// </code>
      /// </example>
      [Browsable(false)]
      public bool MaintainTextOrientation
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return _maintainTextOrientation;
         }
         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            _maintainTextOrientation = value;
         }
      }

      // Gets or sets at what length ruler tags must be displayed as centimeters or inches
      /// <summary>Gets or sets at what length ruler tags must be displayed as centimeters or inches</summary>
      /// <param name='ScaleTagType'>The scale tag type</param>
      [Browsable(false)]
      public unsafe MedicalViewerScaleTagType ScaleTagType
      {
         get
         {
            return _scaleTagType;
         }
         set
         {
            _scaleTagType = value;
            // The cached value is stored before the native call, so the getter returns it whatever
            // the native side does.
            NativeMethods.L_DispContainerSetScaleTagType((HWND__*)Handle.ToPointer(), (uint)_scaleTagType);
         }
      }

      // Gets Boolean value which indicates if ruler long ticks are displayed
      /// <summary>Gets Boolean value which indicates if ruler long ticks are displayed</summary>
      /// <param name='EnableRulerLongTicks'>Current ruler long ticks state</param>
      [Browsable(false)]
      public bool EnableRulerLongTicks
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return _enableRulerLongTicks;
         }
      }

      // Gets Boolean value which indicates if the cell ruler unit is displayed
      /// <summary>Gets Boolean value which indicates if the cell ruler unit is displayed</summary>
      /// <param name='ShowCellRulerUnit'>Current cell ruler unit display state</param>
      [Browsable(false)]
      public bool ShowCellRulerUnit
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return _showCellRulerUnit;
         }
      }

      // Gets the length of the ruler
      /// <summary>Gets the length of the ruler</summary>
      /// <param name='RulerLength'>The cell ruler length</param>
      [Browsable(false)]
      public int RulerLength
      {
         get
         {
            return _rulerLength;
         }
      }

      // Gets the tag size of the ruler
      /// <summary>Gets the tag size of the ruler</summary>
      /// <param name='RulerTickSize'>The cell ruler tag size</param>
      [Browsable(false)]
      public int RulerTickSize
      {
         get
         {
            return _rulerTickSize;
         }
      }

      public Metafile DesignImage
      {
         get
         {
            // The design image is returned only while a parent viewer is set. Otherwise the result
            // is null.
            return _parentViewer == null ? null : _designImage;
         }
      }

      /// <summary>
      /// Occurs when annotation objects need to be deleted but the application has to intervene in the deleting process.
      /// </summary>
      /// <remarks>
      /// In this event the application may look into the AnnotationsCancel to be deleted, and can cancel the deletion of some of
      /// those outer object. In this event you are in control of what to do with annotation object and typically remove it
      /// yourself. An example is when Undo stack does not keep track of the fixed annotation option and when the object is deleted, undoing the
      /// object creation will fail if the anntation object is not removed from the container by yourself. This event gives you the chace to do do this.
      /// </remarks>
      [Description("The callback that's called to allow intervention in deleting annotation objects")]
      public event EventHandler<MedicalViewerDeleteEventArgs> DeleteAnnotation
      {
         add
         {
            // This count is kept with the handlers, but unlike the other events it toggles no
            // native callback.
            _deleteAnnotationSubClassed++ ;
            _deleteAnnotation += value;
         }
         remove
         {
            _deleteAnnotationSubClassed-- ;
            _deleteAnnotation -= value;
            // The count is kept from going below zero when more handlers are removed than were
            // added.
            if (_deleteAnnotationSubClassed < 0)
               _deleteAnnotationSubClassed = 0;
         }
      }

      public void raise_DeleteAnnotation(object sender, MedicalViewerDeleteEventArgs e)
      {
         raise__deleteAnnotation(sender, e);
      }

      /// <summary>
      /// Occurs when the mouse is left-clicked on an annotation object.
      /// </summary>
      /// <remarks>
      /// Set the <see cref="MedicalViewerBaseCell.Activated"/> property to false to prevent the cell from firing the <see cref="MedicalViewerBaseCell.AnnotationClicked"/> event.<br />
      /// Call <see cref="MedicalViewerBaseCell.ApplyChanges"/> whenever the properties within the AnnotationsPointerEventArgs.Annotations parameter has been modified to update the cell visually.<br />
      /// <br />
      /// The AnnotationClicked event handler receives an argument of type <see cref='MedicalViewerAnnotationClickedEventArgs'/> containing data related to this event. 
      /// The following MedicalViewerAnnotationClickedEventArgs properties provide information specific to this event.<br />
      /// <br />
      /// <i>Property</i>| <i>Description</i><br />
      /// <see cref="MedicalViewerAnnotationClickedEventArgs.Annotations"/>| Returns a collection of AnnObjects that where clicked on. Index 0 is always the topmost AnnObject on the container which means that your application should work with this object most of the time.<br />
      /// <br />
      /// </remarks>
      [Description("Occurs when the mouse pointer is left-clicked within the mdv component")]
      public unsafe event EventHandler<MedicalViewerAnnotationClickedEventArgs> AnnotationClicked
      {
         add
         {
            // The native annotation callback is switched on for every add and switched off only
            // when the count drops to zero.
            _annotationClickedSubclassed++ ;
            _annotationClicked += value;

            NativeMethods.L_DispContainerSetAnnotationCallBack(Handle.ToPointer(), 1, 0);
         }
         remove
         {
            _annotationClicked -= value;

            // The count is kept from going below zero. The native callback is released only when
            // the last handler goes.
            _annotationClickedSubclassed-- ;
            if (_annotationClickedSubclassed < 0)
               _annotationClickedSubclassed = 0;

            if (_annotationClickedSubclassed == 0)
               NativeMethods.L_DispContainerSetAnnotationCallBack(Handle.ToPointer(), 0, 0);
         }
      }

      public void raise_AnnotationClicked(object sender, MedicalViewerAnnotationClickedEventArgs e)
      {
         raise__annotationClicked(sender, e);
      }

      /// <summary>Occurs when activating edit session for the index'th annotation tag in the container when in <br />
      /// <see cref="MedicalViewerBaseCell.AnnotationMode"/> == <see cref="MDVAnnotationAutomationMode.Edit"/></summary>
      /// <remarks>The UserTag event handler receives an argument of type MedicalViewerUserTagEventArgs containing data related to this event. 
      /// The following MedicalViewerUserTagEventArgs properties provide information specific to this event.<br />
      /// <br />
      /// <i>Property</i>| <i>Description</i><br />
      /// <see cref="MedicalViewerUserTagEventArgs.Annotations"/>
      /// | The annotation container that contains the tag being edited<br />
      /// <see cref="MedicalViewerUserTagEventArgs.HasToolBusy"/>
      /// | Specifies if another tool is active<br />
      /// <see cref="MedicalViewerUserTagEventArgs.Index"/>
      /// | Specifies the index of the tag within the VisibleTags collection<br />
      /// <br />
      /// </remarks>
      /// <example>
      /// This example demonstates the UserTag event.
      /// <code lang="CS">
      /// private void mdvController_UserTag(object sender, MedicalViewerUserTagEventArgs e)
      /// {         
      ///    // Ensure that we have a handle to the LEADTOOLS medical control       
      ///    if (mdvController.IsHandleCreated())         
      ///    {            
      ///       // Does the cell support custom tags?            
      ///       if (mdvController.SupportCustomTags != 0)            
      ///       {               
      ///          // Get the collection of visible tag texts               
      ///          List&lt;string&gt; items = new List&lt;string&gt;();               
      ///          item.Clear();               
      ///          if (mdvController.VisibleTags != null)                  
      ///             foreach (MedicalViewerTag mdvTag in mdvController.VisibleTags)                  
      ///             {                     
      ///                items.Add(mdvTag.Text);                  
      ///             }               
      ///             // Load tags into list dialog               
      ///             CustomTagsDlg dlg = new CustomTagsDlg(items);               
      ///             // Show the dialog and check the result               
      ///             if (dlg.ShowDialog(this) == DialogResult.OK)               
      ///             {                  
      ///                // Make tags visible                  
      ///                mdvController.IsTagVisible((e.Index), true);                  
      ///                // Notify edit has changed                  
      ///                mdvController.NotifyImageEdited();                  
      ///             }            
      ///             else            
      ///                e.Cancel = true;         
      ///             }         
      ///             else         
      ///             {            
      ///                e.Cancel = true;         
      ///             }      
      ///          }   
      /// }</code>
      /// </example>
      [Browsable(true)]
      [Description("Occurs when activating edit session for the index'th annotation tag in the container when in edit mode")]
      public unsafe event EventHandler<MedicalViewerUserTagEventArgs> UserTag
      {
         add
         {
            // The native tag callback is switched on for every add and switched off only when the
            // count drops to zero.
            _userTagSubclassed++ ;
            _userTag += value;

            NativeMethods.L_DispContainerSetTagCallBack(Handle.ToPointer(), 1, 0);
         }
         remove
         {
            _userTag -= value;

            // The count is kept from going below zero. The native callback is released only when
            // the last handler goes.
            _userTagSubclassed-- ;
            if (_userTagSubclassed < 0)
               _userTagSubclassed = 0;

            if (_userTagSubclassed == 0)
               NativeMethods.L_DispContainerSetTagCallBack(Handle.ToPointer(), 0, 0);
         }
      }

      public void raise_UserTag(object sender, MedicalViewerUserTagEventArgs e)
      {
         raise__userTag(sender, e);
      }
      /// <summary>Sets the annotation container for the active subcell.</summary>
      /// <param name='annContainer'>New attaches annotation container</param>
      public void SetAnnotationContainer(AnnContainer annContainer)
      {
         // -2 selects the active subcell.
         SubCell_SetAnnotationContainer(annContainer, (int)MedicalViewerCurrentSubCell.CurrentSubCell);
      }

      /// <summary>Gets the annotation container for the active subcell</summary>
      /// <returns>Current attaches annotation container</returns>
      public AnnContainer GetAnnotationContainer()
      {
         // -2 selects the active subcell.
         return SubCell_GetAnnotationContainer((int)MedicalViewerCurrentSubCell.CurrentSubCell);
      }

      #region IAnnAutomationControl Members

      /// <summary>
      /// Gets the active automation container.
      /// </summary>
      /// <remarks>
      /// You use this method when you are working with the AnnAutomation engine to return the active automation container.
      /// </remarks>
      public virtual AnnContainer AutomationContainer
      {
         get { return _container; }
      }

      /// <summary>
      /// Detaches the automation engine from the automation container.
      /// </summary>
      /// <remarks>
      /// You use this method when you are working with the AnnAutomation engine to release the automation container.
      /// </remarks>
      public virtual void AutomationDetach()
      {
         _container = null;
         _isAttached = false;
      }

      /// <summary>
      /// Attaches the automation engine to the automation container.
      /// </summary>
      /// <param name="container">An <see cref='Leadtools.Annotations.Engine.AnnContainer'> containing the automation objects to be attached to the automation container, and then detaches the automation object from the automation container. </see></param>
      /// <remarks>
      /// You use this method when you are working with the AnnAutomation engine to set the automation container's active automation tool.
      /// </remarks>
      public virtual void AutomationAttach(AnnContainer container)
      {
         _container = container;
         _isAttached = true;
      }

      /// <summary>
      /// Gets the horizontal resolution of the automation container.
      /// </summary>
      /// <remarks>
      /// You use this method when you are working with the AnnAutomation engine to return the dots per inch resolution of the object being annotated in the automation container.
      /// </remarks>
      public virtual double AutomationDpiX
      {
         // The resolution is fixed at 96 dpi, whatever the image or the display.
         get { return 96; }
      }

      /// <summary>
      /// Gets the vertical resolution of the automation container.
      /// </summary>
      /// <remarks>
      /// You use this method when you are working with the AnnAutomation engine to return the dots per inch resolution of the object being annotated in the automation container.
      /// </remarks>
      public virtual double AutomationDpiY
      {
         // The resolution is fixed at 96 dpi, whatever the image or the display.
         get { return 96; }
      }

      /// <summary>
      /// Gets the rotation angle of the automation container.
      /// </summary>
      /// <remarks>
      /// You use this method when you are working with the AnnAutomation engine to return the automation container's rotation angle.
      /// </remarks>
      public virtual double AutomationRotateAngle
      {
         // The annotations are drawn unrotated over the image.
         get { return 0; }
      }

      /// <summary>
      /// Gets the automation container's scale factor.
      /// </summary>
      /// <remarks>
      /// You use this method when you are working with the AnnAutomation engine to get the automation container's scale factor.
      /// </remarks>
      public virtual double AutomationScaleFactor
      {
         // The scale of the active container's mapper; 1 when there is none.
         get { return _container != null ? _container.Mapper.Transform.M11 : 1; }
      }

      /// <summary>
      /// Gets or sets  value indicating whether the automation events are hooked up.
      /// </summary>
      public virtual bool IsAutomationEventsHooked
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get { return false; }
         [param: MarshalAs(UnmanagedType.U1)]
         set { }
      }

      /// <summary>
      /// Gets or sets a value indicating whether or not your are allowed to automate on the automation container.
      /// </summary>
      /// <remarks>
      /// You use this method when you are working with the AnnAutomation engine to enable automation on the automation container.
      /// </remarks>
      public virtual bool AutomationEnabled
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get { return true; }
      }

      /// <summary>
      /// Updates the rectangle within the user interface.
      /// </summary>
      /// <param name="invalidateRect">A <see cref='Leadtools.LeadRectD'> with the rectangle structure to update. </see></param>
      /// <remarks>
      /// You use this method when you are working with the AnnAutomation engine to tell the automation container to update part of the user interface.
      /// </remarks>
      public virtual void AutomationInvalidate(LeadRectD invalidateRect)
      {
         // The rectangle is not used. The whole annotation layer is refreshed instead.
         RepaintAnnnotation(null, invalidateRect);
      }

      void RepaintAnnnotation(Graphics graphics, LeadRectD invalidateRect)
      {
         // Since we do not know exactly what part of the screen to update let's call RefreshAnnotation.
         RefreshAnnotation();
      }

      internal void RenderContainer(System.Drawing.Graphics graphics, AnnWinFormsRenderingEngine engine, AnnContainer container, LeadRectD invalidateRect)
      {
         try
         {
            engine.Attach(container, graphics);
            // The invalid rectangle arrives in control coordinates and is mapped into container
            // coordinates before rendering.
            LeadRectD rc = container.Mapper.RectToContainerCoordinates(invalidateRect);
            invalidateRect = rc;
            engine.RenderContainer(rc, container, false);
         }
         finally
         {
            // The engine is detached in finally, so it never stays bound to the graphics object if
            // rendering throws.
            engine.Detach();
         }
      }

      /// <summary>
      /// Occurs when the control is double-clicked.
      /// </summary>
      public virtual event EventHandler<AnnPointerEventArgs> AutomationDoubleClick;
      /// <summary>
      /// Raises the <see cref = "AutomationDoubleClick"/> event.
      /// </summary>
      /// <param name="sender">The Automation Container adding the image.</param>
      /// <param name="e">A <see cref='Leadtools.Annotations.Engine.AnnPointerEventArgs'> that contains data for the event. </see></param>
      /// <remarks>
      /// The pointer and click point is the same for double click event.
      /// </remarks>
      public virtual void raise_AutomationDoubleClick(object sender, AnnPointerEventArgs e)
      {
         // A null check guards the call, so raising the event with no handlers does nothing.
         if (AutomationDoubleClick != null)
            AutomationDoubleClick(sender, e);
      }

      /// <summary>
      /// Occurs when the <see cref="AutomationEnabled"/> property has changed.
      /// </summary>
      public virtual event EventHandler AutomationEnabledChanged;
      /// <summary>
      /// Implements the automation engine.
      /// </summary>
      /// <param name="sender"> The Automation Container.  </param>
      /// <param name="e"> This value is not used and always null. </param>
      /// <remarks>
      /// You use this method when you are working with the AnnAutomation engine to tell the automation container to implement the automation engine.
      /// </remarks>
      public virtual void raise_AutomationEnabledChanged(object sender, EventArgs e)
      {
         // A null check guards the call, so raising the event with no handlers does nothing.
         if (AutomationEnabledChanged != null)
            AutomationEnabledChanged(sender, e);
      }  

      /// <summary>
      /// Occurs when the control receives focus.
      /// </summary>
      public virtual event EventHandler AutomationGotFocus;
      /// <summary>
      /// Raises the <see cref = "AutomationGotFocus"/> event.
      /// </summary>
      /// <param name="sender"> The Automation Container. </param>
      /// <param name="e"> This value is not used and always null. </param>
      /// <remarks>
      /// You use this method when you are working with the AnnAutomation engine to tell the automation container to enable
      /// automation receiving focus.
      /// </remarks>
      public virtual void raise_AutomationGotFocus(object sender, EventArgs e)
      {
         // A null check guards the call, so raising the event with no handlers does nothing.
         if (AutomationGotFocus != null)
            AutomationGotFocus(sender, e);
      }
      #endregion
   }
}

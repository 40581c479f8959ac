namespace Leadtools.Annotations.Designers
{
   public abstract class AnnDesigner
   {
      private bool _isMouseLeftButtonDown;
      private Leadtools.Annotations.Engine.AnnObject _targetObject;
      private Leadtools.Annotations.Engine.AnnContainer _container;


      private bool _restrictDesigners;
      private Leadtools.Annotations.Engine.IAnnAutomationControl _automationControl;

      private bool _hasStarted;

      /// <summary>
      /// Snap step of 5/3600 of a unit, roughly 0.00139 for each step, so 720 steps span 1.0; kept
      /// as a compile-time constant shared by every designer.
      /// </summary>
      private const double Unit = 5.0 / 3600.0;
      private Leadtools.Annotations.Engine.AnnSnapToGridOptions _snapToGridOptions;
      /// <summary>
      /// True when snap options are set and enabled; otherwise points are not snapped.
      /// </summary>
      internal bool EnableSnapToGrid
      {
         get
         {
            return _snapToGridOptions != null && _snapToGridOptions.EnableSnap;
         }
      }

      /// <summary>
      /// Set by the pointer handlers while the left button is down.
      /// </summary>
      public bool IsMouseLeftButtonDown
      {
         get
         {
            return _isMouseLeftButtonDown;
         }

         set
         {
            _isMouseLeftButtonDown = value;
         }
      }

      /// <summary>
      /// The object this designer draws, edits or runs.
      /// </summary>
      public Leadtools.Annotations.Engine.AnnObject TargetObject
      {
         get
         {
            return _targetObject;
         }

         set
         {
            _targetObject = value;
         }
      }
      
      public abstract void Cancel();

      /// <summary>
      /// Virtual so a designer can hand back an object other than TargetObject once drawing ends,
      /// as the freehand selection designer does.
      /// </summary>
      public virtual Leadtools.Annotations.Engine.AnnObject FinalTargetObject
      {
         get
         {
            return _targetObject;
         }
      }

      protected Leadtools.Annotations.Engine.AnnContainer Container
      {
         get
         {
            return _container;
         }
      }

      /// <summary>
      /// When true (the default), points are kept inside the container.
      /// </summary>
      public virtual bool RestrictDesigners
      {
         get
         {
            return _restrictDesigners;
         }
         set
         {
            _restrictDesigners = value;
         }
      }


      /// <summary>
      /// The container's area in container coordinates; empty when designers are not restricted.
      /// </summary>
      protected virtual LeadRectD ClipRectangle
      {
         get
         {
            if (!_restrictDesigners || _container == null)
               return default(LeadRectD);
            return LeadRectD.Create(0, 0, _container.Size.Width, _container.Size.Height);
         }
      }

      /// <summary>
      /// Moves the point to the nearest point inside clipRect; an empty clipRect leaves it as is.
      /// </summary>
      protected virtual LeadPointD ClipPoint(LeadPointD point, LeadRectD clipRect)
      {
         if (clipRect.Width <= 0 || clipRect.Height <= 0)
            return point;
         return LeadPointD.Create(System.Math.Min(System.Math.Max(point.X, clipRect.Left), clipRect.Right), System.Math.Min(System.Math.Max(point.Y, clipRect.Top), clipRect.Bottom));
      }
      
      /// <summary>
      /// Private so every derived designer has to go through the constructor that takes the
      /// automation control, container and object.
      /// </summary>
      private AnnDesigner()
      {
      }

      protected AnnDesigner(Leadtools.Annotations.Engine.IAnnAutomationControl automationControl, Leadtools.Annotations.Engine.AnnContainer container, Leadtools.Annotations.Engine.AnnObject annObject)
      {
         _automationControl = automationControl;
         _container = container;
         _targetObject = annObject;
         _restrictDesigners = true;
      }

      /// <summary>
      /// The renderer the control's rendering engine uses for the target object, or null.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
      public Leadtools.Annotations.Engine.IAnnObjectRenderer GetRenderer()
      {
         if (_automationControl == null || _automationControl.RenderingEngine == null || _targetObject == null)
            return null;
         return _automationControl.RenderingEngine.GetObjectRenderer(_targetObject);
      }
      
      public Leadtools.Annotations.Engine.IAnnAutomationControl AutomationControl
      {
         get
         {
            return _automationControl;
         }
      }

      /// <summary>
      /// The automation attached to the control, if any.
      /// </summary>
      internal Leadtools.Annotations.Automation.AnnAutomation Automation
      {
         get
         {
            return _automationControl != null ? _automationControl.AutomationObject as Leadtools.Annotations.Automation.AnnAutomation : null;
         }
      }

      public virtual void Invalidate(LeadRectD rc)
      {
         if (_automationControl != null)
            _automationControl.AutomationInvalidate(rc);
      }

      public virtual bool HasStarted
      {
         get
         {
            return _hasStarted;
         }
      }

      /// <summary>
      /// Starts the designer; it becomes the current designer of the control's automation, which
      /// then sends it the pointer events.
      /// </summary>
      public virtual void Start()
      {
         _hasStarted = true;
         if (Automation != null)
            Automation.CurrentDesigner = this;
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "End")]
      public virtual void End()
      {
         _hasStarted = false;
         _isMouseLeftButtonDown = false;
         if (Automation != null && Automation.CurrentDesigner == this)
            Automation.CurrentDesigner = null;
      }

      /// <summary>
      /// The base handlers only track the left button and return false (not handled); overrides
      /// decide their own result.
      /// </summary>
      public virtual bool OnPointerDoubleClick(Leadtools.Annotations.Engine.AnnContainer sender, Leadtools.Annotations.Engine.AnnPointerEventArgs e)
      {
         return false;
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
      public virtual bool OnPointerDown(Leadtools.Annotations.Engine.AnnContainer sender, Leadtools.Annotations.Engine.AnnPointerEventArgs e)
      {
         if (e.Button == Leadtools.Annotations.Engine.AnnMouseButton.Left)
            _isMouseLeftButtonDown = true;
         return false;
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
      public virtual bool OnPointerUp(Leadtools.Annotations.Engine.AnnContainer sender, Leadtools.Annotations.Engine.AnnPointerEventArgs e)
      {
         if (e.Button == Leadtools.Annotations.Engine.AnnMouseButton.Left)
            _isMouseLeftButtonDown = false;
         return false;
      }

      public virtual bool OnPointerMove(Leadtools.Annotations.Engine.AnnContainer sender, Leadtools.Annotations.Engine.AnnPointerEventArgs e)
      {
         return false;
      }

      /// <summary>
      /// The rotation of the matrix in degrees.
      /// </summary>
      internal double GetRotationAngle(LeadMatrix matrix)
      {
         return System.Math.Atan2(matrix.M12, matrix.M11) * 180.0 / System.Math.PI;
      }

      /// <summary>
      /// A pointer position (control pixels) in container coordinates, snapped to the grid when
      /// snapping is on, and kept inside the container when clipToContainer is set.
      /// </summary>
      public virtual LeadPointD SnapPointToGrid(LeadPointD position, bool clipToContainer)
      {
         LeadPointD point = _container != null ? _container.Mapper.PointToContainerCoordinates(position) : position;
         if (EnableSnapToGrid)
         {
            LeadSizeD unit = GetSnapUnit();
            point = LeadPointD.Create(SnapToUnit(point.X, unit.Width), SnapToUnit(point.Y, unit.Height));
         }

         return clipToContainer ? ClipPoint(point, ClipRectangle) : point;
      }

      private LeadSizeD GetSnapUnit()
      {
         return LeadSizeD.Create(_snapToGridOptions.GridLength, _snapToGridOptions.GridLength);
      }

      private double SnapToUnit(double value, double unit)
      {
         // A grid finer than one snap step leaves the value as it is.
         if (unit < Unit)
            return value;
         return System.Math.Round(value / unit) * unit;
      }

      /// <summary>
      /// Null (the default) means no snapping.
      /// </summary>
      public virtual Leadtools.Annotations.Engine.AnnSnapToGridOptions SnapToGridOptions
      {
         get
         {
            return _snapToGridOptions;
         }
         
         set
         {
            _snapToGridOptions = value;
         }
      }
   }
}

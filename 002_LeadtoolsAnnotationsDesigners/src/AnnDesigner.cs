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
      /// Always true here, so callers that check it never skip the snapping path.
      /// </summary>
      internal bool EnableSnapToGrid
      {
         get
         {
            return true;
         }
      }

      /// <summary>
      /// The getter always returns true and the setter drops its value, so a caller cannot clear
      /// this flag through the property.
      /// </summary>
      public bool IsMouseLeftButtonDown
      {
         get
         {
            return true;
         }

         set
         {
         }
      }

      /// <summary>
      /// Always null, and assignments are ignored; code that sets a target and reads it back gets
      /// null.
      /// </summary>
      public Leadtools.Annotations.Engine.AnnObject TargetObject
      {
         get
         {

            return null;
         }

         set
         {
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

            return null;
         }
      }

      protected Leadtools.Annotations.Engine.AnnContainer Container
      {
         get
         {
            return null;
         }
      }

      /// <summary>
      /// Reads true whatever was last assigned, because the setter discards the value.
      /// </summary>
      public virtual bool RestrictDesigners
      {
         get
         {
            return true;
         }
         set
         {
         }
      }


      protected virtual LeadRectD ClipRectangle
      {
         get
         {

            return default(LeadRectD);
         }
      }

      /// <summary>
      /// Returns the default point whatever the input, so a caller that clips a pointer position
      /// receives the origin, not a point inside clipRect.
      /// </summary>
      protected virtual LeadPointD ClipPoint(LeadPointD point, LeadRectD clipRect)
      {

         return default(LeadPointD);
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
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
      public Leadtools.Annotations.Engine.IAnnObjectRenderer GetRenderer()
      {

         return null;
      }
      
      public Leadtools.Annotations.Engine.IAnnAutomationControl AutomationControl
      {
         get
         {
            return null;
         }
      }

      public virtual void Invalidate(LeadRectD rc)
      {
      }

      public virtual bool HasStarted
      {
         get
         {
            return true;
         }
      }

      public virtual void Start()
      {
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "End")]
      public virtual void End()
      {
      }

      /// <summary>
      /// Pointer handlers return true here whatever the event; overrides decide their own result.
      /// </summary>
      public virtual bool OnPointerDoubleClick(Leadtools.Annotations.Engine.AnnContainer sender, Leadtools.Annotations.Engine.AnnPointerEventArgs e)
      {

         return true;
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
      public virtual bool OnPointerDown(Leadtools.Annotations.Engine.AnnContainer sender, Leadtools.Annotations.Engine.AnnPointerEventArgs e)
      {

         return true;
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
      public virtual bool OnPointerUp(Leadtools.Annotations.Engine.AnnContainer sender, Leadtools.Annotations.Engine.AnnPointerEventArgs e)
      {

         return true;
      }

      public virtual bool OnPointerMove(Leadtools.Annotations.Engine.AnnContainer sender, Leadtools.Annotations.Engine.AnnPointerEventArgs e)
      {

         return true;
      }

      /// <summary>
      /// Returns 0 for any matrix, so rotation-aware snapping sees no rotation.
      /// </summary>
      internal double GetRotationAngle(LeadMatrix matrix)
      {
         return default(double);

      }

      /// <summary>
      /// Gives the default point, so a snapped position collapses to the origin unless an override
      /// supplies its own.
      /// </summary>
      public virtual LeadPointD SnapPointToGrid(LeadPointD position, bool clipToContainer)
      {

         return default(LeadPointD);

      }

      private LeadSizeD GetSnapUnit()
      {

         return default(LeadSizeD);
      }

      private double SnapToUnit(double value, double unit)
      {
         return default(double);

      }

      /// <summary>
      /// Always null on read, and the setter discards the value, so callers must allow for missing
      /// options.
      /// </summary>
      public virtual Leadtools.Annotations.Engine.AnnSnapToGridOptions SnapToGridOptions
      {
         get
         {
            return null;
         }
         
         set
         {
         }
      }
   }
}

namespace Leadtools.Annotations.Designers
{
   public abstract class AnnDrawDesigner : AnnDesigner
   {
      private LeadRectD _invalidateRect;

      private Leadtools.Annotations.Engine.AnnDesignerOperationStatus _operationStatus;

      private System.EventHandler<Leadtools.Annotations.Engine.AnnDrawDesignerEventArgs> _draw;

      private bool _isTargetObjectAdded;

      private bool _extendedMode;
      private Leadtools.Annotations.Engine.AnnKeys _extendedModeModifierKey;
      /// <summary>
      /// Always the default enum value, whatever stage the drawing has reached.
      /// </summary>
      public Leadtools.Annotations.Engine.AnnDesignerOperationStatus OperationStatus
      {
         get
         {
            return default(Leadtools.Annotations.Engine.AnnDesignerOperationStatus);
         }

      }

      /// <summary>
      /// Draw event
      /// </summary>
      public event System.EventHandler<Leadtools.Annotations.Engine.AnnDrawDesignerEventArgs> Draw
      {
         add
         {
         }
         remove
         {
         }
      }

      protected AnnDrawDesigner(Leadtools.Annotations.Engine.IAnnAutomationControl automationControl, Leadtools.Annotations.Engine.AnnContainer container, Leadtools.Annotations.Engine.AnnObject annObject)
         
      {
      }

      public override void Start()
      {
      }

      public override void End()
      {
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
      protected virtual void OnDraw(Leadtools.Annotations.Engine.AnnDrawDesignerEventArgs e)
      {
      }

      /// <summary>
      /// Always true, even before anything has been added to the container.
      /// </summary>
      public virtual bool IsTargetObjectAdded
      {
         get
         {
            return true;
         }
      }

      /// <summary>
      /// StartWorking, Working and EndWorking each return true unconditionally; overrides replace
      /// them to drive the draw stages.
      /// </summary>
      protected virtual bool StartWorking()
      {
         return true;
      }

      protected virtual bool Working()
      {
         return true;
      }

      public override void Cancel()
      {
      }

      protected virtual bool EndWorking()
      {
         return true;
      }
      /// <summary>
      /// The setter drops its value and the getter stays true, so extended mode cannot be turned
      /// off through this property.
      /// </summary>
      public virtual bool ExtendedMode
      {
         get
         {
            return true;
         }
         set
         {
         }
      }

      public virtual Leadtools.Annotations.Engine.AnnKeys ExtendedModeModifierKey
      {
         get
         {

            return default(Leadtools.Annotations.Engine.AnnKeys);
         }
         
         set
         {
         }
      }

      /// <summary>
      /// Always true, no matter which modifier key is pressed.
      /// </summary>
      protected virtual bool IsExtendedMode
      {
         get
         {

            return true;
         }
      }
   }
}

using Leadtools.Annotations.Engine;

namespace Leadtools.Annotations.Designers
{
   public abstract class AnnDrawDesigner : AnnDesigner
   {
      private LeadRectD _invalidateRect;

      private AnnDesignerOperationStatus _operationStatus;

      private System.EventHandler<AnnDrawDesignerEventArgs> _draw;

      private bool _isTargetObjectAdded;

      private bool _extendedMode;
      private AnnKeys _extendedModeModifierKey;
      /// <summary>
      /// The stage the drawing has reached: Start, Working, End or Canceled.
      /// </summary>
      public AnnDesignerOperationStatus OperationStatus
      {
         get
         {
            return _operationStatus;
         }

      }

      /// <summary>
      /// Draw event
      /// </summary>
      public event System.EventHandler<AnnDrawDesignerEventArgs> Draw
      {
         add
         {
            _draw += value;
         }
         remove
         {
            _draw -= value;
         }
      }

      protected AnnDrawDesigner(IAnnAutomationControl automationControl, AnnContainer container, AnnObject annObject)
         : base(automationControl, container, annObject)
      {
      }

      public override void Start()
      {
         base.Start();
      }

      /// <summary>
      /// Ending a drawing that has not finished cancels it.
      /// </summary>
      public override void End()
      {
         if (HasStarted && _isTargetObjectAdded && _operationStatus != AnnDesignerOperationStatus.End)
            Cancel();
         base.End();
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
      protected virtual void OnDraw(AnnDrawDesignerEventArgs e)
      {
         System.EventHandler<AnnDrawDesignerEventArgs> handler = _draw;
         if (handler != null)
            handler(this, e);
      }

      /// <summary>
      /// True once StartWorking has added the target object to the container.
      /// </summary>
      public virtual bool IsTargetObjectAdded
      {
         get
         {
            return _isTargetObjectAdded;
         }
      }

      /// <summary>
      /// StartWorking adds the target object to the container, Working redraws it, and EndWorking
      /// ends the designer; each raises Draw with its stage. When a handler sets Cancel in Start or
      /// Working, the drawing is cancelled and false is returned. Derived designers call them from
      /// the pointer handlers once they have set the object's points.
      /// </summary>
      protected virtual bool StartWorking()
      {
         if (!_isTargetObjectAdded)
         {
            if (Automation != null)
               Automation.SaveUndo(Container);
            Container.Children.Add(TargetObject);
            _isTargetObjectAdded = true;
         }
         return RaiseOrCancel(AnnDesignerOperationStatus.Start);
      }

      protected virtual bool Working()
      {
         return RaiseOrCancel(AnnDesignerOperationStatus.Working);
      }

      /// <summary>
      /// Takes the target object out of the container again and raises Draw with Canceled.
      /// </summary>
      public override void Cancel()
      {
         if (_isTargetObjectAdded)
         {
            Container.Children.Remove(TargetObject);
            _isTargetObjectAdded = false;
         }
         Raise(AnnDesignerOperationStatus.Canceled, TargetObject);
         base.End();
      }

      protected virtual bool EndWorking()
      {
         Raise(AnnDesignerOperationStatus.End, FinalTargetObject);
         base.End();
         return true;
      }

      private bool RaiseOrCancel(AnnDesignerOperationStatus status)
      {
         if (Raise(status, TargetObject))
            return true;
         Cancel();
         return false;
      }

      private bool Raise(AnnDesignerOperationStatus status, AnnObject annObject)
      {
         _operationStatus = status;
         if (annObject != null)
            _invalidateRect = annObject.Bounds;
         Invalidate(_invalidateRect);
         AnnDrawDesignerEventArgs e = new AnnDrawDesignerEventArgs(annObject, status);
         OnDraw(e);
         return !e.Cancel;
      }

      /// <summary>
      /// In extended mode a multi-point object gets a point for every click, and a double click
      /// ends it.
      /// </summary>
      public virtual bool ExtendedMode
      {
         get
         {
            return _extendedMode;
         }
         set
         {
            _extendedMode = value;
         }
      }

      public virtual AnnKeys ExtendedModeModifierKey
      {
         get
         {
            return _extendedModeModifierKey;
         }
         
         set
         {
            _extendedModeModifierKey = value;
         }
      }

      /// <summary>
      /// True in extended mode, or while the extended-mode modifier key is held down.
      /// </summary>
      protected virtual bool IsExtendedMode
      {
         get
         {
            return _extendedMode || (_extendedModeModifierKey != AnnKeys.None && ((int)System.Windows.Forms.Control.ModifierKeys & (int)_extendedModeModifierKey) == (int)_extendedModeModifierKey);
         }
      }
   }
}

using global::System;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.Diagnostics.CodeAnalysis;
using global::System.Linq;
using global::System.Text;
using global::Leadtools;
using global::Leadtools.Annotations.Engine;
using global::System.Collections;
using global::System.Diagnostics;
using global::System.Globalization;
namespace Leadtools.Annotations.Designers {
   /// <summary>
   /// Summary for AnnRunDesigner
   /// </summary>
   public class AnnRunDesigner : AnnDesigner {
      #region Public Events

      /// <summary>
      /// Raised when the run is triggered; handlers receive an AnnRunDesignerEventArgs describing
      /// the run.
      /// </summary>
      public event EventHandler<AnnRunDesignerEventArgs> Run;

      #endregion Public Events

      /// <summary>
      /// Hit-test margin; stays zero until HitTestBuffer is set.
      /// </summary>
      private int _hitTestBuffer;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="automationControl">Automation control</param>
      /// <param name="container">Container</param>
      /// <param name="annObject">Annotation object instance</param>
      public AnnRunDesigner(IAnnAutomationControl automationControl, AnnContainer container, AnnObject annObject) : base(automationControl, container, annObject)
      {
      }

     /// <summary>
     /// Stored as given, with no range check, so negative values pass through unchanged.
     /// </summary>
     public virtual int HitTestBuffer {
      get
      {
         return _hitTestBuffer;
      }
      set
      {
         _hitTestBuffer = value;
      }
      }
     /// <summary>
     /// Drops a run in progress; Run is raised with Canceled.
     /// </summary>
     public override void Cancel()
     {
      if (IsMouseLeftButtonDown)
      {
         IsMouseLeftButtonDown = false;
         OnRun(new AnnRunDesignerEventArgs(TargetObject, AnnDesignerOperationStatus.Canceled));
      }
      }

     /// <summary>
     /// First step of the start, work and end sequence; each step raises Run with its stage, and
     /// true lets the sequence go on.
     /// </summary>
     protected virtual bool StartWorking()
     {
      OnRun(new AnnRunDesignerEventArgs(TargetObject, AnnDesignerOperationStatus.Start));
      return true;
     }

     protected virtual bool Working()
     {
      OnRun(new AnnRunDesignerEventArgs(TargetObject, AnnDesignerOperationStatus.Working));
      return true;
     }

     /// <summary>
     /// Last step of the sequence; overrides return false to signal the run should not finish.
     /// </summary>
     protected virtual bool EndWorking()
     {
      OnRun(new AnnRunDesignerEventArgs(TargetObject, AnnDesignerOperationStatus.End));
      return true;
     }

     /// <summary>
     /// Raises Run; subclasses act on the object and call this base version.
     /// </summary>
     protected virtual void OnRun(AnnRunDesignerEventArgs e)
     {
      EventHandler<AnnRunDesignerEventArgs> handler = Run;
      if (handler != null)
         handler(this, e);
      }

     /// <summary>
     /// True when the pointer (control pixels) is on the target object or within HitTestBuffer
     /// pixels of it.
     /// </summary>
     private bool HitTestTarget(LeadPointD location)
     {
      double buffer = Container.Mapper.SizeToContainerCoordinates(LeadSizeD.Create(_hitTestBuffer, _hitTestBuffer)).Width;
      return TargetObject != null && TargetObject.HitTestPoint(Container.Mapper.PointToContainerCoordinates(location), buffer);
     }

     /// <summary>
     /// A left press on the target starts a run, a release on it ends the run, and a release
     /// elsewhere cancels it; other input is left unhandled.
     /// </summary>
     [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
      public override bool OnPointerDown(AnnContainer sender, AnnPointerEventArgs e)
      {
      if (e.Button != AnnMouseButton.Left || !HitTestTarget(e.Location))
         return false;
      base.OnPointerDown(sender, e);
      return StartWorking();
      }

     public override bool OnPointerMove(AnnContainer sender, AnnPointerEventArgs e)
     {
      return IsMouseLeftButtonDown && Working();
     }

     public override bool OnPointerUp(AnnContainer sender, AnnPointerEventArgs e)
     {
      if (!IsMouseLeftButtonDown || e.Button != AnnMouseButton.Left)
         return false;
      if (!HitTestTarget(e.Location))
      {
         Cancel();
         return true;
      }
      base.OnPointerUp(sender, e);
      return EndWorking();
     }

     public override bool OnPointerDoubleClick(AnnContainer sender, AnnPointerEventArgs e)
     {
      return false;
     }

   }
}

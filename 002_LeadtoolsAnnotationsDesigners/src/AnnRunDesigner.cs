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
      public AnnRunDesigner(IAnnAutomationControl automationControl, AnnContainer container, AnnObject annObject) : base()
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
     public override void Cancel()
     {
      }

     /// <summary>
     /// First step of the start, work and end sequence; true lets the sequence go on.
     /// </summary>
     protected virtual bool StartWorking()
     {
      return true;
     }

     protected virtual bool Working()
     {
      return true;
     }

     /// <summary>
     /// Last step of the sequence; overrides return false to signal the run should not finish.
     /// </summary>
     protected virtual bool EndWorking()
     {
      return true;
     }

     /// <summary>
     /// Hook for subclasses; this base version does nothing with the event arguments.
     /// </summary>
     protected virtual void OnRun(AnnRunDesignerEventArgs e)
     {
      }

     [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
      public override bool OnPointerDown(AnnContainer sender, AnnPointerEventArgs e)
      {
      // Returning true reports the pointer input as handled by this designer.
      return true;
      }

     public override bool OnPointerMove(AnnContainer sender, AnnPointerEventArgs e)
     {
      return true;
     }

     public override bool OnPointerUp(AnnContainer sender, AnnPointerEventArgs e)
     {
      return true;
     }

     public override bool OnPointerDoubleClick(AnnContainer sender, AnnPointerEventArgs e)
     {
      return true;
     }

   }
}

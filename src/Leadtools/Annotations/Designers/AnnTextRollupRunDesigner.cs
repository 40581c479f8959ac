using global::System;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.Diagnostics.CodeAnalysis;
using global::System.Linq;
using global::System.Text;
using global::Leadtools;
using global::Leadtools.Annotations.Engine;

namespace Leadtools.Annotations.Designers { 
   /// <summary>
   /// Summary for AnnTextRollupRunDesigner
   /// </summary>
   public partial class AnnTextRollupRunDesigner : AnnRunDesigner {

      public AnnTextRollupRunDesigner(IAnnAutomationControl automationControl, AnnContainer container, AnnTextRollupObject annObject) : base(automationControl, container, annObject)
      {
      }

      /// <summary>
      /// Overrides the run hook for text roll-up runs: a finished run redraws the object, then
      /// Run is raised.
      /// </summary>
      [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
      protected override void OnRun(AnnRunDesignerEventArgs e){
         if (e.Object != null && e.OperationStatus == AnnDesignerOperationStatus.End)
            Invalidate(e.Object.Bounds);
         base.OnRun(e);
      }
   }
}

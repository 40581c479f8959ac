using global::System;
using global::Leadtools.Annotations.Engine;

namespace Leadtools.Annotations.Designers {
   /// <summary>
   /// Arguments of AnnRunDesigner.Run: the object being run and the stage of the run.
   /// </summary>
   public class AnnRunDesignerEventArgs : EventArgs {
      public AnnRunDesignerEventArgs(AnnObject annObject, AnnDesignerOperationStatus operationStatus)
      {
         Object = annObject;
         OperationStatus = operationStatus;
      }

      public AnnObject Object { get; private set; }

      public AnnDesignerOperationStatus OperationStatus { get; private set; }
   }
}

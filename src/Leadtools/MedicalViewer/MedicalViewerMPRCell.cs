using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// A cell that shows a multi-planar reconstruction slice of a volume.
   /// </summary>
   public class MedicalViewerMPRCell : MedicalViewerCell
   {
      /// <summary>
      /// Occurs when the engine asks the MPR cell for data. A handler may change the request type,
      /// which is returned to the engine.
      /// </summary>
      public event EventHandler<MedicalViewerMPRRequestedEventArgs> MPRRequested;

      /// <summary>
      /// MPR slices follow the same rules as derivative cells.
      /// </summary>
      public override bool CanExecuteAction(MedicalViewerActionType actionType)
      {
         return CanExecuteActionForDerivative(actionType);
      }

      /// <summary>
      /// The 3D object that holds the volume this cell slices; it is the source of the cell's
      /// volume requests.
      /// </summary>
      internal object Control3DHolder;

      internal unsafe int MPRDataRequestedCallBack(uint uRequestType, void* pUserData)
      {
         MedicalViewerMPRRequestedEventArgs e = new MedicalViewerMPRRequestedEventArgs((MedicalViewerMPRRequestType)uRequestType);
         EventHandler<MedicalViewerMPRRequestedEventArgs> handler = MPRRequested;
         if (handler != null)
            handler(this, e);
         return (int)e.RequestType;
      }
   }
}

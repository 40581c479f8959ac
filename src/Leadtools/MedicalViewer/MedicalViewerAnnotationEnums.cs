using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Which existing annotations new annotation colors apply to.
   /// </summary>
   [Flags]
   public enum MedicalViewerAnnotationFlags
   {
      AllAnnotation = 1,
      AllObjects = 2,
   }

   /// <summary>
   /// What happened to the annotation reported by the AnnotationChanged event.
   /// </summary>
   public enum MedicalViewerAnnotationChangeType
   {
      Creating,
      Created,
      Changed,
      Canceled,
   }

   /// <summary>
   /// What the CustomAnnotationDataRequested event asks for.
   /// </summary>
   public enum MedicalViewerCustomAnnotationRequestedObject
   {
      AnnotationObject,
      DrawDesigner,
      EditDesigner,
   }

   /// <summary>
   /// The kind of designer reported by the DesignerCreated event.
   /// </summary>
   public enum MedicalViewerDesignerType
   {
      EditDesigner,
      RunDesigner,
   }

   /// <summary>
   /// The part of an MPR polygon that was hit.
   /// </summary>
   public enum MedicalViewerMPRPolygonHitTest
   {
      Body,
      Handle,
   }
}

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// The points of an MPR polygon.
   /// </summary>
   public class MedicalViewerPointCollection<T> : MedicalViewerCollection<T>
   {
   }
}

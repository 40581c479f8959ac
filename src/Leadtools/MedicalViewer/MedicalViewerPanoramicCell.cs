namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// A cell that shows the panoramic image of an MPR polygon. Assign it to the polygon's
   /// PanoramicRepresentation to create the image.
   /// </summary>
   public class MedicalViewerPanoramicCell : MedicalViewerCell
   {
      private MedicalViewerMPRPolygon _polygon;

      /// <summary>
      /// Constructs a new panoramic cell for the given polygon.
      /// </summary>
      public MedicalViewerPanoramicCell(MedicalViewerMPRPolygon polygon)
      {
         _polygon = polygon;
      }

      /// <summary>
      /// Gets the polygon whose panoramic image this cell shows.
      /// </summary>
      public MedicalViewerMPRPolygon Polygon
      {
         get { return _polygon; }
         // Cleared when the polygon is removed from its cell.
         internal set { _polygon = value; }
      }
   }
}

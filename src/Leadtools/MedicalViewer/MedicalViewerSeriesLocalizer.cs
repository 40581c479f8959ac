namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// A localizer image that the series manager kept out of the stacks.
   /// </summary>
   public class MedicalViewerSeriesLocalizer
   {
      private MedicalViewerImageData _imageData;
      private MedicalViewerSortSeparationCriteria _criteria;

      internal MedicalViewerSeriesLocalizer(MedicalViewerImageData imageData)
      {
         _imageData = imageData;
      }

      public MedicalViewerImageData ImageData
      {
         get { return _imageData; }
      }

      /// <summary>
      /// Gets the condition that made this image a localizer.
      /// </summary>
      public MedicalViewerSortSeparationCriteria Criteria
      {
         get { return _criteria; }
         internal set { _criteria = value; }
      }
   }
}

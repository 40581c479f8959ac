namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents options to control the behavior of the <see cref="MedicalViewer"/>
   /// </summary>
   public class MedicalViewerLayoutOptions
   {
      /// <summary>
      /// Owning viewer; null until the viewer attaches these options.
      /// </summary>
      internal MedicalViewer _Parent;

      private bool _layoutDesign;
      private MedicalViewerUserMode _userMode;
      private MedicalViewerDesignTool _designTool;

      /// <summary>
      /// The default constructor
      /// </summary>
      public MedicalViewerLayoutOptions()
      {

      }
   }
}

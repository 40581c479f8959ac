using System.Collections.Generic;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// A stack of images that the series manager found to belong together.
   /// </summary>
   public class MedicalViewerSeriesStack
   {
      private Point2D _pixelSpacing;
      private int _echoNumber;
      private string _sequenceName;
      private MedicalViewerSortSeparationCriteria _criteria;
      private List<MedicalViewerImageData> _items = new List<MedicalViewerImageData>();

      public Point2D PixelSpacing
      {
         get { return _pixelSpacing; }
         internal set { _pixelSpacing = value; }
      }

      public int EchoNumber
      {
         get { return _echoNumber; }
         internal set { _echoNumber = value; }
      }

      public string SequenceName
      {
         get { return _sequenceName; }
         internal set { _sequenceName = value; }
      }

      /// <summary>
      /// Gets the conditions that split the series into this and other stacks.
      /// </summary>
      public MedicalViewerSortSeparationCriteria Criteria
      {
         get { return _criteria; }
         internal set { _criteria = value; }
      }

      /// <summary>
      /// Gets the images of the stack, in sorted order.
      /// </summary>
      public List<MedicalViewerImageData> Items
      {
         get { return _items; }
      }
   }
}

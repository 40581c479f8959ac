using System;
using System.Globalization;
using Leadtools;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// One image of a series, with the position and orientation data the series manager sorts by.
   /// </summary>
   public class MedicalViewerImageData
   {
      private RasterImage _image;
      private Point3D _imagePosition;
      private string _imageOrientation;
      private Point2D _pixelSpacing;
      private int _echoNumber;
      private string _frameOfReferenceUID;
      private int _instanceNumber;
      private string _sequenceName;
      private DateTime _acquisitionTime;

      /// <summary>
      /// Constructor. The orientation is the six backslash-separated direction cosines, or null.
      /// </summary>
      public MedicalViewerImageData(RasterImage image, Point3D imagePosition, string imageOrientation, Point2D pixelSpacing, int echoNumber, string frameOfReferenceUID, int instanceNumber)
      {
         _image = image;
         _imagePosition = imagePosition;
         _imageOrientation = imageOrientation;
         _pixelSpacing = pixelSpacing;
         _echoNumber = echoNumber;
         _frameOfReferenceUID = frameOfReferenceUID;
         _instanceNumber = instanceNumber;
      }

      public RasterImage Image
      {
         get { return _image; }
      }

      public Point3D ImagePosition
      {
         get { return _imagePosition; }
      }

      public string ImageOrientation
      {
         get { return _imageOrientation; }
      }

      /// <summary>
      /// Gets the orientation as numbers, or null when there is no orientation.
      /// </summary>
      public float[] ImageOrientationArray
      {
         get
         {
            if (_imageOrientation == null)
               return null;
            // DICOM decimal strings always use '.', whatever the machine's culture.
            return Array.ConvertAll(_imageOrientation.Split('\\'), value => float.Parse(value, CultureInfo.InvariantCulture));
         }
      }

      public Point2D PixelSpacing
      {
         get { return _pixelSpacing; }
      }

      public int EchoNumber
      {
         get { return _echoNumber; }
      }

      public string FrameOfReferenceUID
      {
         get { return _frameOfReferenceUID; }
      }

      public int InstanceNumber
      {
         get { return _instanceNumber; }
      }

      public string SequenceName
      {
         get { return _sequenceName; }
         set { _sequenceName = value; }
      }

      public DateTime AcquisitionTime
      {
         get { return _acquisitionTime; }
         set { _acquisitionTime = value; }
      }
   }
}

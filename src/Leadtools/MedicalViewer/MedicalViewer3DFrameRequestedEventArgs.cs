using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents the parameters for the Frame3DRequested event, which is raised when one of the user controlled cells needs to display an image. This image is based on the IStack or IDVT imagery added to the cell.
   /// </summary>
   public class MedicalViewer3DFrameRequestedEventArgs : EventArgs
   {
      private int _imageIndex;
      private RasterImage _image;

      /// <summary>
      /// Constructor for the MedicalViewer3DFrameRequestedEventArgs. This initializes the parameters to use when the Frame3DRequested event is raised, indicating that an image is required.
      /// </summary>
      /// <param name="frameIndex">The index of the frame that needs to be displayed.</param>
      public MedicalViewer3DFrameRequestedEventArgs(int frameIndex)
      {
         // The frame index is fixed when the event is built; the handler is expected to supply the
         // image for that frame through Image.
         _imageIndex = frameIndex;
      }

      /// <summary>
      /// Gets or sets the image to be displayed.
      /// </summary>
      public RasterImage Image
      {
         // Image stays null until a handler sets it.
         get { return _image; }
         set { _image = value; }
      }

      /// <summary>
      /// Gets the frame index of the requested image.
      /// </summary>
      public int ImageIndex
      {
         get { return _imageIndex; }
         internal set { _imageIndex = value; }
      }
   }
}

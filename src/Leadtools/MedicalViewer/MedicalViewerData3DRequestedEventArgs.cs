using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents the parameters for the Data3DRequested event, which is raised when the MPR-related information is needed to render the views. This information is chosen using the MedicalViewer3DRequestedInformationType.
   /// </summary>
   public class MedicalViewerData3DRequestedEventArgs : EventArgs
   {
      private int _imageIndex;
      internal int uMPRType = 0;
      internal MedicalViewer3DRequestedInformationType _informationType;
      internal MedicalViewerBaseCell _cell;
      internal object _source;
      private MedicalViewerLowMemoryUsageState _state;
      private RasterImage _image;
      internal bool Exist = false;
      internal bool _updateScroll = false;
      internal int ReferenceLineIndex;
      /// <summary>
      /// The request counts as failed until the handler sets Succeed to true.
      /// </summary>
      private bool _succeed = false;

      /// <summary>
      /// The fields below hold request and result values that are passed between the viewer and the
      /// host with each event.
      /// </summary>
      internal bool _createdInternally = false;

      internal int error;
      internal int row;
      internal int index;
      internal int polygonIndex;
      internal int paraxialIndex;
      internal int[] indexes;
      internal MedicalViewerTagAlignment alignment;
      internal double dX1;
      internal double dY1;
      internal double dX2;
      internal double dY2;
      internal double dXThickness1;
      internal double dYThickness1;
      internal double dXThickness2;
      internal double dYThickness2;
      internal MedicalViewerBaseCell _cell1;
      internal MedicalViewerBaseCell _cell2;

      /// <summary>
      /// Constructor for MedicalViewerData3DRequestedEventArgs class. This initializes the parameters to use when the Data3DRequested event is raised, indicating that MPR information is needed to display the images.
      /// </summary>
      /// <param name="cell">The cell to which the information is needed.</param>
      /// <param name="informationType">The type of information requested.</param>
      public MedicalViewerData3DRequestedEventArgs(MedicalViewerBaseCell cell, MedicalViewer3DRequestedInformationType informationType)
      {
         // The cell and information type are fixed when the event is built; only the result fields
         // are meant to be filled in afterwards.
         _cell = cell;
         _informationType = informationType;
      }

      /// <summary>
      /// Gets the type of information required.
      /// </summary>
      public MedicalViewer3DRequestedInformationType InformationType
      {
         get
         {
            return _informationType;
         }
      }

      /// <summary>
      /// Gets and sets the current memory state of the program.
      /// </summary>
      internal MedicalViewerLowMemoryUsageState LowMemoryUsageState
      {
         get { return _state; }
         set { _state = value; }
      }

      /// <summary>
      /// Gets or sets the RasterImage that is required if it is one of the DVT images.
      /// </summary>
      internal RasterImage Image
      {
         get { return _image; }
         set { _image = value; }
      }

      /// <summary>
      /// Gets the index of the frame to utilize if the imagery is a DVT image.
      /// </summary>
      public int ImageIndex
      {
         get { return _imageIndex; }
         internal set { _imageIndex = value; }
      }

      /// <summary>
      /// Gets or sets whether the request for the information has succeeded.
      /// </summary>
      public bool Succeed
      {
         get { return _succeed; }
         set { _succeed = value; }
      }
   }
}

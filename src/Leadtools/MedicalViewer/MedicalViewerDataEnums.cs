using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// The information the Data3DRequested event asks for.
   /// </summary>
   public enum MedicalViewer3DRequestedInformationType
   {
      CellViewInformation,
      RequestFrame,
      CreatePanoramicImage,
      UpdatePanoramicImage,
      GetParaxialPages,
      Create3DObject,
      Create3DCouple,
      Draw3DObject,
      InitD3DDevice,
      SaveCurrent3DObject,
      RestoreCurrent3DObject,
      UpdateVirtualCamera,
      Continue3DAnimation,
      Get3DRotationParameters,
      Get3DPerspective,
      Set3DPerspective,
      GetCross3DPoint,
      Get3DOprAndPresetsFileNames,
      Use3DOpr,
      Use3DPreset,
      GetReferenceLineExistence,
      VolumeSliceBestFit,
      VolumeGetReferenceLine,
      VolumeGetProjectionLines,
      VolumeCenterReferenceLineAt3DPoint,
      VolumeGetSliceThickness,
      VolumeGetSlicesInformation,
      VolumeGetSlicesLocationAndVector,
   }

   /// <summary>
   /// The request an MPR cell makes.
   /// </summary>
   public enum MedicalViewerMPRRequestType
   {
   }

   /// <summary>
   /// The kind of a reference line.
   /// </summary>
   public enum MedicalViewerReferenceLineType
   {
      Reference,
      Cut,
   }

   /// <summary>
   /// The steps of loading frames in low memory usage mode: Begin, AddFrame for each frame, End.
   /// </summary>
   public enum MedicalViewerLowMemoryUsageState
   {
      Begin,
      AddFrame,
      End,
   }

   /// <summary>
   /// How the viewer synchronizes its cells; also the index of the matching synchronization object.
   /// </summary>
   public enum MedicalViewerSynchronizationType
   {
      Automatic,
      ServeAsMaster3DDataCells,
   }

   /// <summary>
   /// How the series manager orders the images of a stack.
   /// </summary>
   public enum MedicalViewerSortCriteria
   {
      AcquisitionTime,
      SortFor3D,
   }

   /// <summary>
   /// The conditions by which the series manager puts images into separate stacks.
   /// </summary>
   [Flags]
   public enum MedicalViewerSortSeparationCriteria
   {
      None = 0,
      Orientation = 1,
      DuplicateInstanceNumber = 2,
      SequenceName = 4,
      EchoNumber = 8,
   }

   /// <summary>
   /// Whether annotations are being loaded or saved.
   /// </summary>
   public enum MedicalViewerFileOperation
   {
   }

   /// <summary>
   /// How a requested image is put into a cell.
   /// </summary>
   public enum MedicalViewerSetImageOptions
   {
      Insert,
   }
}

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Sub-cell selectors the public wrappers pass in place of a sub-cell index.
   /// </summary>
   internal enum MedicalViewerCurrentSubCell
   {
      AllSubCells = -1,
      CurrentSubCell = -2,
   }

   /// <summary>
   /// The engine's numbers of the actions a cell handles itself while the mouse is down; they
   /// match MedicalViewerActionType where both name the same action.
   /// </summary>
   internal enum MedicalViewerAction
   {
      None = (int)MedicalViewerActionType.None,
      WindowLevel = (int)MedicalViewerActionType.WindowLevel,
      AddPolygon = (int)MedicalViewerActionType.PanoramicPolygon,
      ZoomToRectangle = (int)MedicalViewerActionType.ZoomToRectangle,
      ChangeTranslusency = (int)MedicalViewerActionType.FusionTranslucency,
      ModifyPolygon,
      CummulativeRotatePolygon,
   }

   /// <summary>
   /// Engine results; errors are negative.
   /// </summary>
   internal enum MedicalViewerRetCode
   {
      SUCCESS = 1,
   }

   /// <summary>
   /// What a paint callback tells the engine: go on with its own painting or skip it.
   /// </summary>
   internal enum CallbackReturnValue
   {
      CALLBACK_RETURN_FALSE = 0,
      CALLBACK_RETURN_TRUE = 1,
   }

   /// <summary>
   /// The requests the engine sends to a cell's annotation callback.
   /// </summary>
   internal static class ANNECB
   {
      internal const uint ANNECB_PAINT = 0;
      internal const uint ANNECB_SETZOOM = 1;
      internal const uint ANNECB_UPDATEFACTOR = 2;
      internal const uint ANNECB_CHANGE = 3;
      internal const uint ANNECB_ROTATEIMAGE = 4;
      internal const uint ANNECB_SETPERSPECTIVE = 5;
      internal const uint ANNECB_GENERATEFUSION = 6;
      internal const uint ANNECB_POSTKEYDOWN = 7;
      internal const uint ANNECB_DRAWMAGNIFYGLASS = 8;
      internal const uint ANNECB_APIADDGRADIENTTOLOOKUPTABLE = 9;
      internal const uint ANNECB_RENDERFUSEDIMAGES = 10;
      internal const uint ANNECB_UPDATESUBCELLSVISIBILITY = 11;
      internal const uint ANNECB_FREEFUSEDIMAGE = 12;
      internal const uint ANNECB_DISPLAYSPYGLASSTEXTINFO = 13;
      internal const uint ANNECB_UPDATESPYGLASSTEXTINFO = 14;
      internal const uint ANNECB_SETSPYGLASSTEXTINFO = 15;
      internal const uint ANNECB_SIZE = 16;
   }

   /// <summary>
   /// Flags of the container calls.
   /// </summary>
   internal static class ReturnedMapFlags
   {
      internal const uint DONTMAP = 0;
   }

   /// <summary>
   /// SetWindowPos flags.
   /// </summary>
   internal static class PrivateSWP
   {
      internal const uint SWP_NOSIZE = 0x0001;
      internal const uint SWP_NOMOVE = 0x0002;
   }

   /// <summary>
   /// The direction a sub-cell grows when it becomes active.
   /// </summary>
   internal static class InflateDirectionEnum
   {
      internal const int None = 0;
   }
}

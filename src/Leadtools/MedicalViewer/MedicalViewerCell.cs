using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Leadtools.Annotations.Engine;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

namespace Leadtools.MedicalViewer
{
   public unsafe partial class MedicalViewerCell : MedicalViewerBaseCell
   {
      string _axialName, _sagittalName, _coronalName, _synchronizationID;
      bool _snapRulers, _showViewerBoundaries, _alwaysInterplate, _interactiveInterpolation;
      Color _regionBorderColor1, _regionBorderColor2;
      int _prePaintSubclassed, _postPaintSubclassed, _paintImageSubclassed, _panoramicDataRequestedSubclassed;
      MedicalViewerReferenceLineProperties _referenceLine;
      MedicalViewerCell _generatorCell;
      bool _autoCutLineDataDelete = true, _autoDisposeInternalData = true;

      #region Events

      #region Data 3D Requested
      /// <summary>
      /// Subscriber count for Data3DRequested. When the last handler is removed, the native 3D data
      /// request callback is cleared by passing zeros. Adding a handler does not register the
      /// callback here.
      /// </summary>
      public event EventHandler<MedicalViewerData3DRequestedEventArgs> Data3DRequested
      {
         add
         {
            _data3DRequested += value;
            // This counter is separate from the delegate list. Removing a handler that was never
            // added still decrements it, so the native callback can be cleared while other
            // handlers remain.
            _data3DRequestedSubclassed = _data3DRequestedSubclassed + 1;
         }
         remove
         {
            _data3DRequested -= value;
            _data3DRequestedSubclassed = _data3DRequestedSubclassed - 1;
            // Clamp at zero so unmatched removals cannot drive the count negative and block the
            // reset on the next removal.
            if (_data3DRequestedSubclassed < 0)
               _data3DRequestedSubclassed = 0;

            if (_data3DRequestedSubclassed == 0)
            {
               IntPtr thisViewerHWND;
               thisViewerHWND = this.Handle;
               NativeMethods.L_DispContainerSetRequest3DDataCallback(thisViewerHWND.ToPointer(), 0, 0);
            }
         }
      }

      public void raise_Data3DRequested(System.Object sender, MedicalViewerData3DRequestedEventArgs e)
      {
         raise__data3DRequested(sender, e);
      }

      EventHandler<MedicalViewer3DFrameRequestedEventArgs> _data3DFrameRequested;
      int _data3DFrameRequestedSubclassed;

      /// <summary>
      /// Asks for the slices of a volume; the volume build fails (-2001) while nothing is
      /// subscribed.
      /// </summary>
      public event EventHandler<MedicalViewer3DFrameRequestedEventArgs> Data3DFrameRequested
      {
         add
         {
            _data3DFrameRequested += value;
            _data3DFrameRequestedSubclassed = _data3DFrameRequestedSubclassed + 1;
         }
         remove
         {
            _data3DFrameRequested -= value;
            _data3DFrameRequestedSubclassed = _data3DFrameRequestedSubclassed - 1;
            if (_data3DFrameRequestedSubclassed < 0)
               _data3DFrameRequestedSubclassed = 0;
         }
      }

      public void raise_Data3DFrameRequested(System.Object sender, MedicalViewer3DFrameRequestedEventArgs e)
      {
         EventHandler<MedicalViewer3DFrameRequestedEventArgs> handler = _data3DFrameRequested;
         if (handler != null)
            handler(sender, e);
      }

      /// <summary>
      /// Occurs when the engine resizes the cell.
      /// </summary>
      public event EventHandler<EventArgs> Resized;

      public void raise_Resized(System.Object sender, EventArgs e)
      {
         EventHandler<EventArgs> handler = Resized;
         if (handler != null)
            handler(sender, e);
      }

      /// <summary>
      /// Occurs when the engine creates or changes a region on a sub-cell.
      /// </summary>
      public event EventHandler<MedicalViewerRegionCreatedEventArgs> RegionCreated;

      #endregion

      #region CreatePolygonMPR
      /// <summary>
      /// Each setter stores the name and pushes it to the native MPR views. Index 0 is axial, 1
      /// sagittal and 2 coronal. The string is marshalled to unmanaged memory that is not freed
      /// here.
      /// </summary>
      public string AxialName
      {
         get { return _axialName; }
         set
         {
            _axialName = value;
            //convert the string to BSTR pointer
            IntPtr BSTRAxialName = Marshal.StringToCoTaskMemAuto(value);
            IntPtr thisViewerHWND;
            thisViewerHWND = Handle;
            NativeMethods.SetMPRName((HWND__*)thisViewerHWND.ToPointer(), 0, (char*)BSTRAxialName.ToPointer());
         }
      }

      public string SagittalName
      {
         get { return _sagittalName; }
         set
         {
            _sagittalName = value;
            //convert the string to BSTR pointer
            IntPtr BSTRSagittalName = Marshal.StringToCoTaskMemAuto(value);
            IntPtr thisViewerHWND;
            thisViewerHWND = Handle;
            NativeMethods.SetMPRName((HWND__*)thisViewerHWND.ToPointer(), 1, (char*)BSTRSagittalName.ToPointer());
         }
      }

      public string CoronalName
      {
         get { return _coronalName; }
         set
         {
            _coronalName = value;
            //convert the string to BSTR pointer
            IntPtr BSTRCoronalName = Marshal.StringToCoTaskMemAuto(value);
            IntPtr thisViewerHWND;
            thisViewerHWND = Handle;
            NativeMethods.SetMPRName((HWND__*)thisViewerHWND.ToPointer(), 2, (char*)BSTRCoronalName.ToPointer());
         }
      }

      /// <summary>
      /// Counted like the other events, but reaching zero sends nothing to the native viewer.
      /// </summary>
      public event EventHandler<MedicalViewerMPRPolygonEventsArgs> MPRPolygonCreated
      {
         add
         {
            _MPRPolygonCreated += value;
            _MPRPolygonCreatedSubClassed = _MPRPolygonCreatedSubClassed + 1;
         }
         remove
         {
            _MPRPolygonCreated -= value;

            _MPRPolygonCreatedSubClassed = _MPRPolygonCreatedSubClassed - 1;
            if (_MPRPolygonCreatedSubClassed < 0)
               _MPRPolygonCreatedSubClassed = 0;
         }
      }

      public void raise_MPRPolygonCreated(System.Object sender, MedicalViewerMPRPolygonEventsArgs e)
      {
         raise__MPRPolygonCreated(sender, e);
      }

      public event EventHandler<MedicalViewerMPRPolygonClickedEventsArgs> MPRPolygonClicked
      {
         add
         {
            _MPRPolygonClicked += value;
            _MPRPolygonClickedSubClassed = _MPRPolygonClickedSubClassed + 1;
         }
         remove
         {
            _MPRPolygonClicked -= value;

            _MPRPolygonClickedSubClassed = _MPRPolygonClickedSubClassed - 1;
            if (_MPRPolygonClickedSubClassed < 0)
               _MPRPolygonClickedSubClassed = 0;
         }
      }

      public void raise_MPRPolygonClicked(System.Object sender, MedicalViewerMPRPolygonClickedEventsArgs e)
      {
         raise__MPRPolygonClicked(sender, e);
      }

      // synchronizes all the 3D cells as you click to other cells
      internal unsafe void SynchronizeCells()
      {

         foreach (MedicalViewerBaseCell cell in Synchronization.Objects[(int)MedicalViewerSynchronizationType.ServeAsMaster3DDataCells].Cells)
         {
            IntPtr cellHandle;
            IntPtr thisHandle;
            thisHandle = this.Handle;
            cellHandle = cell.Handle;
            NativeMethods.AlignCellWithThis((HWND__*)cellHandle.ToPointer(), (HWND__*)thisHandle.ToPointer());
         }
      }

      #endregion

      #region Misc Section
      //Misc

      public bool SnapRulers
      {
         // Every setter below reads Handle, which creates the window handle if it does not exist
         // yet. The native state is applied right away rather than deferred.
         get { return _snapRulers; }
         set
         {
            _snapRulers = value;
            IntPtr thisViewerHWND;  // declare IntPtr to hold the native HWND
            //get the native HWND from the control
            thisViewerHWND = this.Handle;
            //Send message to native viewer
            NativeMethods.L_DispContainerSetSnapRuler((HWND__*)thisViewerHWND.ToPointer(), value ? 1 : 0, 0);
         }
      }

      #region PrePaint
      //PrePaint
      EventHandler<MedicalViewerPaintInformationEventArgs> _prePaintHandlers;
      private event EventHandler<MedicalViewerPaintInformationEventArgs> _prePaint
      {
         // Synchronized accessors lock on the instance, so concurrent subscriptions to the backing
         // delegate cannot lose a handler.
         [MethodImpl(MethodImplOptions.Synchronized)]
         add { _prePaintHandlers += value; }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove { _prePaintHandlers -= value; }
      }

      protected void raise__prePaint(System.Object sender, MedicalViewerPaintInformationEventArgs e)
      {
         // The delegate is copied to a local first, so a handler removed on another thread between
         // the null check and the call cannot cause a null invocation.
         EventHandler<MedicalViewerPaintInformationEventArgs> handler = _prePaintHandlers;
         if (handler != null)
            handler(sender, e);
      }

      /// <summary>
      /// Subscriber count for PrePaint. Only the transition to zero handlers unregisters the native
      /// pre-paint callback.
      /// </summary>
      public event EventHandler<MedicalViewerPaintInformationEventArgs> PrePaint
      {
         add
         {
            _prePaint += value;

            _prePaintSubclassed = _prePaintSubclassed + 1;
         }
         remove
         {
            _prePaint -= value;

            _prePaintSubclassed = _prePaintSubclassed - 1;
            if (_prePaintSubclassed < 0)
               _prePaintSubclassed = 0;

            if (_prePaintSubclassed == 0)
            {
               IntPtr thisViewerHWND;  // declare IntPtr to hold the native HWND
               //get the native HWND from the control
               thisViewerHWND = this.Handle;
               //Send message to native viewer
               NativeMethods.L_DispContainerSetPrePaintCallBack(thisViewerHWND.ToPointer(), 0, 0);
            }
         }
      }

      public void raise_PrePaint(System.Object sender, MedicalViewerPaintInformationEventArgs e)
      {
         raise__prePaint(sender, e);
      }
      #endregion

      #region PostPaint
      //PostPaint
      EventHandler<MedicalViewerPaintInformationEventArgs> _postPaintHandlers;
      private event EventHandler<MedicalViewerPaintInformationEventArgs> _postPaint
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add { _postPaintHandlers += value; }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove { _postPaintHandlers -= value; }
      }

      protected void raise__postPaint(System.Object sender, MedicalViewerPaintInformationEventArgs e)
      {
         EventHandler<MedicalViewerPaintInformationEventArgs> handler = _postPaintHandlers;
         if (handler != null)
            handler(sender, e);
      }

      /// <summary>
      /// Same counting rule as PrePaint. Zero handlers clears the native post-paint callback.
      /// </summary>
      public event EventHandler<MedicalViewerPaintInformationEventArgs> PostPaint
      {
         add
         {
            _postPaint += value;
            _postPaintSubclassed = _postPaintSubclassed + 1;
         }
         remove
         {
            _postPaint -= value;

            _postPaintSubclassed = _postPaintSubclassed - 1;
            if (_postPaintSubclassed < 0)
               _postPaintSubclassed = 0;

            if (_postPaintSubclassed == 0)
            {
               IntPtr thisViewerHWND;  // declare IntPtr to hold the native HWND
               //get the native HWND from the control
               thisViewerHWND = this.Handle;
               //Send message to native viewer
               NativeMethods.L_DispContainerSetPostPaintCallBack(thisViewerHWND.ToPointer(), 0, 0);
            }
         }
      }

      public void raise_PostPaint(System.Object sender, MedicalViewerPaintInformationEventArgs e)
      {
         raise__postPaint(sender, e);
      }
      #endregion

      #region RegisterPaintImageCallback

      EventHandler<MedicalViewerPaintInformationEventArgs> _paintImageHandlers;
      private event EventHandler<MedicalViewerPaintInformationEventArgs> _paintImage
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add { _paintImageHandlers += value; }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove { _paintImageHandlers -= value; }
      }

      protected void raise__paintImage(System.Object sender, MedicalViewerPaintInformationEventArgs e)
      {
         EventHandler<MedicalViewerPaintInformationEventArgs> handler = _paintImageHandlers;
         if (handler != null)
            handler(sender, e);
      }

      /// <summary>
      /// Same counting rule. Zero handlers clears the native paint-image callback, so the native
      /// viewer stops calling PaintImageCallBack.
      /// </summary>
      public event EventHandler<MedicalViewerPaintInformationEventArgs> PaintImage
      {
         add
         {
            _paintImage += value;

            _paintImageSubclassed = _paintImageSubclassed + 1;
         }
         remove
         {
            _paintImage -= value;

            _paintImageSubclassed = _paintImageSubclassed - 1;
            if (_paintImageSubclassed < 0)
               _paintImageSubclassed = 0;

            if (_paintImageSubclassed == 0)
            {
               IntPtr thisViewerHWND;  // declare IntPtr to hold the native HWND
               //get the native HWND from the control
               thisViewerHWND = this.Handle;
               //Send message to native viewer
               NativeMethods.L_DispContainerSetPaintImageCallBack(thisViewerHWND.ToPointer(), 0, 0);
            }
         }
      }

      public void raise_PaintImage(System.Object sender, MedicalViewerPaintInformationEventArgs e)
      {
         raise__paintImage(sender, e);
      }
      #endregion

      #region RegisterPanoramicDataRequestCallback
      EventHandler<MedicalViewerPanoramicDataRequestedEventArgs> _panoramicDataRequestedHandlers;
      private event EventHandler<MedicalViewerPanoramicDataRequestedEventArgs> _panoramicDataRequested
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add { _panoramicDataRequestedHandlers += value; }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove { _panoramicDataRequestedHandlers -= value; }
      }

      protected void raise__panoramicDataRequested(System.Object sender, MedicalViewerPanoramicDataRequestedEventArgs e)
      {
         EventHandler<MedicalViewerPanoramicDataRequestedEventArgs> handler = _panoramicDataRequestedHandlers;
         if (handler != null)
            handler(sender, e);
      }

      /// <summary>
      /// Counted like MPRPolygonCreated. Reaching zero does not unregister any native callback.
      /// </summary>
      public event EventHandler<MedicalViewerPanoramicDataRequestedEventArgs> PanoramicDataRequested
      {
         add
         {
            _panoramicDataRequested += value;
            _panoramicDataRequestedSubclassed = _panoramicDataRequestedSubclassed + 1;
         }
         remove
         {
            _panoramicDataRequested -= value;

            _panoramicDataRequestedSubclassed = _panoramicDataRequestedSubclassed - 1;
            if (_panoramicDataRequestedSubclassed < 0)
               _panoramicDataRequestedSubclassed = 0;
         }
      }

      public void raise_PanoramicDataRequested(System.Object sender, MedicalViewerPanoramicDataRequestedEventArgs e)
      {
         raise__panoramicDataRequested(sender, e);
      }
      #endregion

      #endregion

      #endregion

      #region Public Properties

      [Description("The first color of the region marching ants")]
      [Category("Misc")]
      public Color RegionBorderColor1
      {
         get { return _regionBorderColor1; }
      }

      [Description("The second color of the region marching ants")]
      [Category("Misc")]
      public Color RegionBorderColor2
      {
         get { return _regionBorderColor2; }
      }

      [Description("Make the viewer interpolate the image before release the mouse button of the keyboard key")]
      [Category("Misc")]
      public bool InteractiveInterpolation
      {
         get { return _interactiveInterpolation; }
      }

      [Description("Shows or hide the boundaries that indicates the color of the reference line")]
      [Category("Reference Line")]
      public bool ShowCellBoundaries
      {
         get { return _showViewerBoundaries; }
         set
         {
            _showViewerBoundaries = value;
            IntPtr thisViewerHWND;  // declare IntPtr to hold the native HWND

            //get the native HWND from the control
            thisViewerHWND = this.Handle;

            //Send message to native viewer
            NativeMethods.L_DispContainerDrawReferenceLineBoundaries((HWND__*)thisViewerHWND.ToPointer(), value ? 1 : 0, 0);
         }
      }

      [Description("Make the viewer always use the interpolation even when in the middle of applying any action")]
      [Category("Misc")]
      public bool AlwaysInterpolate
      {
         get { return _alwaysInterplate; }
         set
         {
            _alwaysInterplate = value;
            IntPtr thisViewerHWND;  // declare IntPtr to hold the native HWND
            //get the native HWND from the control
            thisViewerHWND = this.Handle;
            //Send message to native viewer
            NativeMethods.L_DispContainerAlwaysInterplate((HWND__*)thisViewerHWND.ToPointer(), value ? 1 : 0, 0);

         }
      }

      /// <summary>
      /// The ID is marshalled to unmanaged memory and handed to the native viewer. This method
      /// never frees that memory.
      /// </summary>
      public string SynchronizationID
      {
         get { return _synchronizationID; }
         set
         {
            _synchronizationID = value;
            //convert the string to BSTR pointer
            IntPtr BSTRSynchronizationID = Marshal.StringToCoTaskMemAuto(value);
            IntPtr thisViewerHWND;
            thisViewerHWND = Handle;
            NativeMethods.SetSynchronizationID((HWND__*)thisViewerHWND.ToPointer(), (char*)BSTRSynchronizationID.ToPointer());
         }
      }

      #endregion

      #region Public Functions

      #region Region and Rotate/Revert/Flip

      /// <summary>
      /// Removes any the region from the currently displayed image
      /// </summary>
      public unsafe void RemoveRegion()
      {
         IntPtr thisViewerHWND;           // declare IntPtr to hold the native HWND

         //get the native HWND from the control
         thisViewerHWND = Handle;

         //Send message to native viewer
         int result = NativeMethods.L_DispContainerRemoveBitmapRegion((HWND__*)thisViewerHWND.ToPointer(), -1, 0);

         //If there is an error then throw an exception
         if (result != 1)
         {
            throw new System.Exception("Invalid parameter passed");
         }
      }

      /// <summary>
      /// Makes the viewer refresh the cell view of the current image
      /// </summary>
      public override void Refresh()
      {
         // Invalidate alone would repaint the stale view. UpdateView asks the native viewer to
         // refresh the cell first.
         Invalidate();
         UpdateView();
      }

      /// <summary>
      /// Sets the text that is displayed when there is no image in any cell
      /// </summary>
      /// <param name="text">The text displayed on the cell that has no image in it</param>
      public void SetNoImageText(string text)
      {
         SubCell_SetNoImageText((int)MedicalViewerCurrentSubCell.AllSubCells, text);
      }

      /// <summary>
      /// Rotates the image by perspective (using GDI+) by a certain angle
      /// </summary>
      /// <param name="angle">The angle of rotation of the image</param>
      public unsafe void RotateImagePerspective(int angle)
      {
         IntPtr thisViewerHWND;           // declare IntPtr to hold the native HWND
         // Derivative cells operate on subcell 0, others on -1. Flip and Reverse use the same
         // rule, while Invert always uses -1.
         int activeSubCell = this.Derivative ? 0 : -1;

         //get the native HWND from the control
         thisViewerHWND = this.Handle;

         //Send message to native viewer
         int result = NativeMethods.L_DispContainerRotateBitmapPerspective((HWND__*)thisViewerHWND.ToPointer(), activeSubCell, angle, 0);

         //If there is an error then throw an exception
         if (result != 1)
         {
            throw new System.Exception("Invalid parameter passed");
         }
      }

      /// <summary>
      /// Flips the image around the vertical axis based on the active subcell index index
      /// </summary>
      public unsafe void FlipImage()
      {
         IntPtr thisViewerHWND = Handle;
         int result;

         int activeSubCell = this.Derivative ? 0 : -1;

         //Send the flip message to the native viewer from which the mouse does not move over it
         result = NativeMethods.L_DispContainerFlipBitmap((HWND__*)thisViewerHWND.ToPointer(), activeSubCell, 0);

         //If there is an error, throw an exception
         if (result != 1)
         {
            throw new System.Exception("Invalid paramter passed");
         }
      }

      /// <summary>
      /// Reverses the image around the horizonatal axis based on the active subcell index
      /// </summary>
      public unsafe void ReverseImage()
      {
         IntPtr thisViewerHWND = Handle;
         int result;

         int activeSubCell = this.Derivative ? 0 : -1;

         //Send the reverse message to the native viewer from which the mouse does not move over it
         result = NativeMethods.L_DispContainerReverseBitmap((HWND__*)thisViewerHWND.ToPointer(), activeSubCell, 0);

         //If there is an error, throw an exception
         if (result != 1)
         {
            throw new System.Exception("Invalid parameter passed");
         }
      }

      /// <summary>
      /// Iverts the image bacsed on the subcell index
      /// </summary>
      public unsafe void InvertImage()
      {
         IntPtr thisViewerHWND = Handle;

         //Send the invert message to the native viewer from which the mouse does not move over it
         int result = NativeMethods.L_DispContainerInvertBitmap((HWND__*)thisViewerHWND.ToPointer(), -1, 0);

         //If there is an error, throw an exception
         if (result != 1)
         {
            throw new System.Exception("Invalid paramter passed");
         }
      }

      /// <summary>
      /// Converts the annotation objects in the currently displayed image into a region
      /// </summary>
      /// <param name="combineMode">The combine mode when creating the region</param>
      /// <param name="deleteAnnotation">Indicates wether the annotation objects will be deleted</param>
      public void ConvertAnnotationToRegion(RasterRegionCombineMode combineMode, bool deleteAnnotation)
      {
         // -2 is another target selector passed through to the subcell helper. The reversed,
         // flipped, inverted and point queries below use it too.
         SubCell_ConvertAnnotationToRegion((int)MedicalViewerCurrentSubCell.CurrentSubCell, combineMode, deleteAnnotation);
      }

      #endregion

      /// <summary>
      /// Updates the cell view after changing the LUT
      /// </summary>
      public unsafe void UpdateView()
      {
         IntPtr thisViewerHWND;  // declare IntPtr to hold the native HWND

         //get the native HWND from the control
         thisViewerHWND = Handle;

         NativeMethods.L_DispContainerUpdateCellView((HWND__*)thisViewerHWND.ToPointer(), 0);
      }

      /// <summary>
      /// Sets the requested image in the cell
      /// </summary>
      /// <param name="image">The Image that will displayed as a thumbnail</param>
      /// <param name="index">The Image index that will be displayed in the thumbnail</param>
      public void SetRequestedImage(RasterImage image, int index)
      {
         // Only single-page images are accepted. A one-element index array is built, and the image
         // is inserted through the array overload.
         if (image == null)
            throw new System.Exception("No image was sent");

         if (image.PageCount > 1)
            throw new System.Exception("More than one page is sent");

         SetRequestedImage(image, new int[] { index }, MedicalViewerSetImageOptions.Insert);
      }

      /// <summary>
      /// Sets the requested images in the cell: page i + 1 of the image becomes frame indexes[i]
      /// </summary>
      public unsafe void SetRequestedImage(RasterImage image, int[] indexes, MedicalViewerSetImageOptions options)
      {
         _BITMAPHANDLE* bitmaps = stackalloc _BITMAPHANDLE[indexes.Length];
         for (int i = 0; i < indexes.Length; i++)
            PrivateUtilities.GetBitmapHandle(bitmaps + i, image, i + 1);
         fixed (int* pIndexes = indexes)
            PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerSetRequestedImage((HWND__*)Handle.ToPointer(), bitmaps, pIndexes, indexes.Length, (uint)options));
      }

      /// <summary>
      /// Sets the requested image array in the cell
      /// </summary>
      /// <param name="image">The RasterImage to be processed</param>
      /// <param name="indexes">The array of Image indices to be sent back</param>
      /// <param name="widthArray">The width of each thumbnail image</param>
      /// <param name="heightArray">The height of each thumbnail image</param>
      public unsafe void SetRequestedImageThumbnail(RasterImage image, int[] indexes, int[] widthArray, int[] heightArray)
      {
         IntPtr thisViewerHWND;  // declare IntPtr to hold the native HWND
         //get the native HWND from the control
         thisViewerHWND = Handle;

         // All three arrays must match the image page count. Null arguments fail with
         // NullReferenceException before any check runs.
         int sizeOfIntegerArray = indexes.Length;
         if (sizeOfIntegerArray != image.PageCount)
            throw new System.Exception("the image count are not the same as the indexes");

         if (sizeOfIntegerArray != widthArray.Length)
            throw new System.Exception("the image count are not the same as the width array");

         if (sizeOfIntegerArray != heightArray.Length)
            throw new System.Exception("the image count are not the same as the height array");

         // Repaint is suspended while the thumbnails are set one by one, then restored with the
         // saved lock state, also when one of them throws. The cell is repainted once at the end.
         int thisLockPaint = NativeMethods.DisableRepaint((HWND__*)thisViewerHWND.ToPointer());

         int page = image.Page;
         try
         {
            for (int i = 0; i != heightArray.Length; i++)
            {
               image.Page = i + 1;
               SetRequestedImageThumbnail(image, indexes[i], widthArray[i], heightArray[i]);
            }
         }
         finally
         {
            image.Page = page;

            NativeMethods.RenableRepaint((HWND__*)thisViewerHWND.ToPointer(), thisLockPaint);
         }

         IntPtr thisViewerCellHWND;  // declare IntPtr to hold the native HWND
         //get the native HWND from the control
         thisViewerCellHWND = Handle;

         NativeMethods.RepaintCell((HWND__*)thisViewerCellHWND.ToPointer(), -1);
      }

      // The image's current page becomes the thumbnail of frame index, at the given size.
      internal unsafe void SetRequestedImageThumbnail(RasterImage image, int index, int width, int height)
      {
         _BITMAPHANDLE bitmap;
         PrivateUtilities.GetBitmapHandle(&bitmap, image, image.Page);
         PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.SetRequestedFrameThumbnail((HWND__*)Handle.ToPointer(), &bitmap, index, width, height));
      }

      /// <summary>
      /// Sets the scale of the active cell
      /// </summary>
      /// <param name="scale">The scale of the image being displayed</param>
      public unsafe void SetScale(double scale)
      {
         IntPtr thisViewerHWND;  // declare IntPtr to hold the native HWND

         //get the native HWND from the control
         thisViewerHWND = Handle;
         if (NativeMethods.L_DispContainerSetCellScale((HWND__*)thisViewerHWND.ToPointer(), -1, scale, 0) != 1)
         {
            throw new System.Exception("Invalid parameter passed");
         }
      }

      /// <summary>
      /// Sets the scale mode by the scale mode 
      /// </summary>
      /// <param name="scaleMode"></param>
      public unsafe void SetScaleMode(MedicalViewerScaleMode scaleMode)
      {
         IntPtr thisViewerHWND;  // declare IntPtr to hold the native HWND

         //get the native HWND from the control
         thisViewerHWND = Handle;

         int res = NativeMethods.L_DispContainerSetCellScaleMode((HWND__*)thisViewerHWND.ToPointer(), -1, (uint)scaleMode, 0);
         // A native result of 0 is read as FitImageToCell still being on. Any other result except
         // 1 counts as a bad parameter.
         if (res == 0)
         {
            throw new System.Exception("You must set the FitImageToCell property to false before using this method");
         }
         else if (res != 1)
         {
            throw new System.Exception("Invalid parameter passed");
         }
      }

      #endregion

      #region Properties
      /**
      <summary>
      Accesses the animation class object, which is used for playing back an animation
      </summary>
      */
      public MedicalViewerAnimation Animation
      {
         get { return _animation; }
      }

      /**
      <summary>
      Accesses the titlebar class object of the currently displayed cell
      </summary>
      */
      [Browsable(false)]
      public MedicalViewerTitlebar Titlebar
      {
         get { return _titlebar; }
      }

      /**
      <summary>
      Returns the VirutalImage collection
      </summary>
      */
      public MedicalViewerCollection<MedicalViewerVirtualImage> VirtualImage
      {
         get { return _virtualImage; }
      }

      /// <summary>
      /// Gets or sets the image shown in the cell. Each page is a frame with its own sub-cell and
      /// annotation container; null leaves the cell empty.
      /// </summary>
      public RasterImage Image
      {
         get { return _image; }
         set
         {
            if (_image != null)
               DisableImageChanged();
            UpdateAdvancedAnnotationData(0, _subCells.Count, RasterImagePagesChangedAction.Removed);
            _image = value;
            NativeMethods.L_DispContainerSetCellBitmapList((HWND__*)Handle.ToPointer(), value == null ? null : (HBITMAPLIST__*)value.BitmapList.ToPointer(), 0, 0);
            if (value != null)
            {
               EnableImageChanged();
               UpdateAdvancedAnnotationData(value.PageCount);
            }
            else
               UpdateAdvancedAnnotationData(true);
         }
      }

      /// <summary>
      /// Gets the reference line properties of the cell, with its cut lines.
      /// </summary>
      public MedicalViewerReferenceLineProperties ReferenceLine
      {
         get
         {
            if (_referenceLine == null)
               _referenceLine = new MedicalViewerReferenceLineProperties(this);
            return _referenceLine;
         }
      }

      /// <summary>
      /// Indicates whether the cell shows a cut plane generated from another cell.
      /// </summary>
      public bool Derivative
      {
         get { return _generatorCell != null; }
      }

      /// <summary>
      /// Gets the cell whose cut line generates this derivative cell, or null.
      /// </summary>
      public MedicalViewerCell GeneratorCell
      {
         get { return _generatorCell; }
      }

      internal MedicalViewerCell DerivativeSource
      {
         set { _generatorCell = value; }
      }

      /// <summary>
      /// Gets or sets whether the cut-plane data is freed when the last cut line is removed.
      /// </summary>
      public bool AutoCutLineDataDelete
      {
         get { return _autoCutLineDataDelete; }
         set { _autoCutLineDataDelete = value; }
      }

      /// <summary>
      /// Gets or sets whether the internal 3D data is freed when the last MPR polygon is removed.
      /// </summary>
      public bool AutoDisposeInternalData
      {
         get { return _autoDisposeInternalData; }
         set { _autoDisposeInternalData = value; }
      }

      /// <summary>
      /// Gets the pixel spacing of the cell image, in millimetres.
      /// </summary>
      public Point2D PixelSpacing
      {
         get
         {
            double x = 0, y = 0;
            NativeMethods.L_GetPixelSpacing((HWND__*)Handle.ToPointer(), &x, &y);
            return new Point2D(x, y);
         }
      }

      /// <summary>
      /// Gets the MPR polygons drawn on the cell.
      /// </summary>
      public MedicalViewerCollection<MedicalViewerMPRPolygon> Polygons
      {
         get { return _polygons; }
      }
      #endregion


      #region Methods

      /**
      <summary>
      Returns the current scale of the active cell
      </summary>
      <returns>The current scale is returned</returns>
      */
      public double GetScale()
      {
         // The scale reported is the one for the base active subcell, while SetScale applies to
         // -1.
         return SubCell_GetScale(Base_ActiveSubCell);
      }

      /**
      <summary>
      Indicates to the viewer that a dynamic change is going to be made and do not redraw the screen until EndUpdate is called
      </summary>
      */
      public void BeginUpdate()
      {
         Base_BeginUpdate();
      }

      /**
      <summary>
      Indicates to the viewer that dynamic change has been completed
      </summary>
      */
      public void EndUpdate()
      {
         Base_EndUpdate();
      }

      /**
      <summary>
       Sets the action key to the current cell
      </summary>
      <param name="actionType">Kind of action of wich the key will be assigned to</param>
      <param name="keyClass">The key that will be assigned to the action</param>
      */
      public unsafe void SetActionKeys(MedicalViewerActionType actionType, MedicalViewerKeys keyClass)
      {
         try
         {
            // Action types 1 to 4 and those above 100 bind mouse-down (slot 1) and mouse-up (slot
            // 0) keys. Types 5 to 100 skip this step.
            if (((int)actionType > 0) &&
                 ((int)actionType <= 4))
            {
               NativeMethods.L_DispContainerSetKeyboardAction((HWND__*)Handle.ToPointer(), (int)actionType, 1,
                                                   unchecked((uint)keyClass.MouseDown),
                                                   unchecked((uint)keyClass.Modifiers));

               NativeMethods.L_DispContainerSetKeyboardAction((HWND__*)Handle.ToPointer(), (int)actionType, 0,
                                                   unchecked((uint)keyClass.MouseUp),
                                                   unchecked((uint)keyClass.Modifiers));
            }
            else if ((int)actionType > 100)
            {
               NativeMethods.L_DispContainerSetKeyboardAction((HWND__*)Handle.ToPointer(), (int)actionType,
                                                1,
                                                unchecked((uint)keyClass.MouseDown),
                                                unchecked((uint)keyClass.Modifiers));
               NativeMethods.L_DispContainerSetKeyboardAction((HWND__*)Handle.ToPointer(), (int)actionType,
                                                0,
                                                unchecked((uint)keyClass.MouseUp),
                                                unchecked((uint)keyClass.Modifiers));
            }

            // Left (slot 2) and right (slot 3) keys are bound only for WindowLevel, Offset, Alpha
            // and action types above 100. Other actions keep their existing left and right
            // bindings.
            switch (actionType)
            {
               case MedicalViewerActionType.WindowLevel:
               case MedicalViewerActionType.Offset:
               case MedicalViewerActionType.Alpha:
                  NativeMethods.L_DispContainerSetKeyboardAction((HWND__*)Handle.ToPointer(), (int)actionType,
                                                   2,
                                                   unchecked((uint)keyClass.MouseLeft),
                                                   unchecked((uint)keyClass.Modifiers));
                  NativeMethods.L_DispContainerSetKeyboardAction((HWND__*)Handle.ToPointer(), (int)actionType,
                                                   3,
                                                   unchecked((uint)keyClass.MouseRight),
                                                   unchecked((uint)keyClass.Modifiers));
                  break;

               default:
                  if ((int)actionType > 100)
                  {
                     NativeMethods.L_DispContainerSetKeyboardAction((HWND__*)Handle.ToPointer(), (int)actionType,
                                                      2,
                                                      unchecked((uint)keyClass.MouseLeft),
                                                      unchecked((uint)keyClass.Modifiers));

                     NativeMethods.L_DispContainerSetKeyboardAction((HWND__*)Handle.ToPointer(), (int)actionType,
                                                      3,
                                                      unchecked((uint)keyClass.MouseRight),
                                                      unchecked((uint)keyClass.Modifiers));
                  }
                  break;
            }
         }
         finally
         {

         }
      }
      #endregion

      #region Internal Methods

      internal unsafe void SubCell_FreezeSubCell(int subCellIndex, bool frozen)
      {
         IntPtr thisViewerHWND;  // declare IntPtr to hold the native HWND
         thisViewerHWND = Handle;
         if (NativeMethods.L_DispContainerFreezeSubCell((HWND__*)thisViewerHWND.ToPointer(), subCellIndex, frozen ? 1 : 0, 0) != 1)
            throw new System.Exception("Invalid paramter");
      }

      internal unsafe bool SubCell_SubCellFrozen(int subCellIndex)
      {
         bool frozen;
         IntPtr thisViewerHWND;  // declare IntPtr to hold the native HWND
         thisViewerHWND = Handle;
         // Any nonzero native value means frozen, so the result does not depend on the exact true
         // value.
         frozen = NativeMethods.L_DispContainerIsSubCellFrozen((HWND__*)thisViewerHWND.ToPointer(), subCellIndex, 0) != 0;

         return frozen;
      }

      internal unsafe MedicalViewerIconStatus SubCell_GetTitlebarIconState(int subCellIndex, int iconIndex)
      {
         MedicalViewerIconStatus iconState;
         IntPtr thisViewerHWND;  // declare IntPtr to hold the native HWND
         thisViewerHWND = Handle;
         // Any nonzero native state is mapped to Checked.
         iconState = NativeMethods.L_DispContainerIsTitlebarIconChecked((HWND__*)thisViewerHWND.ToPointer(), subCellIndex, iconIndex, 0) == 0 ? MedicalViewerIconStatus.Unchecked : MedicalViewerIconStatus.Checked;
         return iconState;
      }

      internal unsafe bool SubCell_IsImageReversed(int subCellIndex)
      {
         return NativeMethods.L_DispContainerIsBitmapReversed((HWND__*)Handle.ToPointer(), subCellIndex, 0) != 0;
      }

      internal unsafe bool SubCell_IsImageFlipped(int subCellIndex)
      {
         return NativeMethods.L_DispContainerIsBitmapFlipped((HWND__*)Handle.ToPointer(), subCellIndex, 0) != 0;
      }

      internal unsafe bool SubCell_IsImageInverted(int subCellIndex)
      {
         return NativeMethods.L_DispContainerIsBitmapInverted((HWND__*)Handle.ToPointer(), subCellIndex, 0) != 0;
      }

      internal unsafe double SubCell_GetScale(int subCellIndex)
      {
         double scale = 0;
         NativeMethods.L_DispContainerGetCellScale((HWND__*)Handle.ToPointer(), subCellIndex, &scale, 0);
         return scale;
      }

      internal unsafe void SubCell_SetNoImageText(int subCellIndex, string text)
      {
         char* pText = PrivateUtilities.StringToCharArray(text);
         NativeMethods.L_DispContainerSetErrorText((HWND__*)Handle.ToPointer(), subCellIndex, pText, 0);
         Marshal.FreeCoTaskMem(new IntPtr(pText));
      }

      // The engine renders the whole cell (exploded) or one sub-cell into a GDI bitmap, which is
      // copied into a managed image and then deleted; null when the engine fails.
      internal unsafe Image SubCell_GetCellImage(int subCellIndex, bool exploded, MedicalViewerCellImageFeatures features)
      {
         if (subCellIndex == (int)MedicalViewerCurrentSubCell.AllSubCells && !exploded)
            subCellIndex = Base_ActiveSubCell;
         HBITMAP__* hBitmap = exploded ? NativeMethods.L_DispContainerPrintCell((HWND__*)Handle.ToPointer(), (uint)features)
                                       : NativeMethods.L_DispContainerPrintSubCell((HWND__*)Handle.ToPointer(), subCellIndex, (uint)features);
         if (hBitmap == null)
            return null;
         Image image = System.Drawing.Image.FromHbitmap(new IntPtr(hBitmap));
         NativeMethods.DeleteObject(hBitmap);
         return image;
      }

      // Converts a point in image pixels of the sub-cell to client coordinates of the cell.
      internal unsafe Point SubCell_PointToClient(int subCellIndex, Point point)
      {
         tagPOINT source, client;
         source.x = point.X;
         source.y = point.Y;
         client.x = client.y = 0;
         NativeMethods.L_DispContainerGetClientPixel((HWND__*)Handle.ToPointer(), subCellIndex, &source, &client, 0);
         return new Point(client.x, client.y);
      }

      // The outlines of the sub-cell's annotation objects are combined into the region of its
      // image page, and the objects are removed when deleteAnnotation is set.
      internal unsafe void SubCell_ConvertAnnotationToRegion(int subCellIndex, RasterRegionCombineMode combineMode, bool deleteAnnotation)
      {
         if (subCellIndex == (int)MedicalViewerCurrentSubCell.CurrentSubCell)
            subCellIndex = Base_ActiveSubCell;
         AnnContainer container = _subCells[subCellIndex]._container;
         int page = _image.Page;
         _image.Page = subCellIndex + 1;
         RasterRegionXForm xform = new RasterRegionXForm();
         xform.ViewPerspective = RasterViewPerspective.TopLeft;
         // With an identity transform the mapper gives image pixels instead of display points.
         LeadMatrix transform = container.Mapper.Transform;
         container.Mapper.UpdateTransform(LeadMatrix.Identity);
         foreach (AnnObject annObject in container.Children)
         {
            PointF[] points = new PointF[annObject.Points.Count];
            for (int i = 0; i < points.Length; i++)
            {
               LeadPointD point = container.Mapper.PointFromContainerCoordinates(annObject.Points[i], AnnFixedStateOperations.None);
               points[i] = new PointF((float)point.X, (float)point.Y);
            }
            if (points.Length < 3)
               continue;
            using (GraphicsPath path = new GraphicsPath())
            {
               path.AddPolygon(points);
               using (Region region = new Region(path))
                  Leadtools.Drawing.RasterRegionConverter.AddRegionToRegion(_image, xform, region, combineMode);
            }
            // Each later object is added to the region the earlier ones made.
            combineMode = RasterRegionCombineMode.Or;
         }
         container.Mapper.UpdateTransform(transform);
         _image.Page = page;
         if (deleteAnnotation)
            container.Children.Clear();
         NativeMethods.RecalcalculateRegionCount((HWND__*)Handle.ToPointer());
         RefreshAnnotation(subCellIndex);
      }

      /// <summary>
      /// Gets or sets the sub-cell that is active, the one the cell's actions apply to.
      /// </summary>
      public int ActiveSubCell
      {
         get { return Base_ActiveSubCell; }
         set { Base_ActiveSubCell = value; }
      }

      /// <summary>
      /// Turns low memory mode on: the cell holds framesCount frames but keeps only those it shows,
      /// and asks for the others through FramesRequested. imagesInformation, when given, holds the
      /// resolution and size of each frame from startIndex on.
      /// </summary>
      public unsafe void EnableLowMemoryUsage(int startIndex, int framesCount, MedicalViewerImageInformation[] imagesInformation)
      {
         int count = imagesInformation == null ? 0 : imagesInformation.Length;
         int* information = stackalloc int[4 * count + 1];
         for (int i = 0; i < count; i++)
         {
            information[4 * i] = imagesInformation[i].XResolution;
            information[4 * i + 1] = imagesInformation[i].YResolution;
            information[4 * i + 2] = imagesInformation[i].ImageWidth;
            information[4 * i + 3] = imagesInformation[i].ImageHeight;
         }
         _lowMemoryEnabled = true;
         PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerEnableCellLowMemoryUsage((HWND__*)Handle.ToPointer(), startIndex, framesCount,
                                                       count == 0 ? null : (tagDISPCONTAINERBITMAPINFO*)information, 0));
         UpdateAdvancedAnnotationData(framesCount, true);
      }

      // Leaving low memory mode, the frames that were never loaded are dropped from the cell.
      internal unsafe void RemoveAllExceptTheLoadedImages()
      {
         for (int i = _subCells.Count - 1; i >= 0; i--)
         {
            if (NativeMethods.L_DispContainerIsFrameLoaded((HWND__*)Handle.ToPointer(), i) == 0)
            {
               UpdateAdvancedAnnotationData(i, 1, RasterImagePagesChangedAction.Removed);
               NativeMethods.UpdateCellData((HWND__*)Handle.ToPointer(), (int)RasterImagePagesChangedAction.Removed, i, 1);
            }
         }
      }

      // The 3D data built from Data3DRequested is released; the next request builds it again.
      internal void DisposeInternalData()
      {
         PrivateUtilities.CallDispose(_source as IDisposable);
         _source = null;
      }

      // Cut planes are cut from the cell's 3D data, so that data is what goes.
      internal void DisposeCutPlanesData()
      {
         DisposeInternalData();
      }

      // Unlinks a derivative cell from the cell that generated it.
      internal void CleanDerivativeInformation()
      {
         _generatorCell = null;
      }
      #endregion

      #region Private Members

      /**
      <summary>
      The callback method that handles applying Cobb angles
      </summary>
      <param name="pCellInfo">A pointer to the tagDISPCONTAINERCELLINFO struct in the unmanaged callback</param>
      <returns>An integer that indicates if the callback method is successful</returns>
      */
      private unsafe int ApplyCobbAngle(tagDISPCONTAINERCELLINFO* pCellInfo)
      {
         // Cobb angles flagged as stale are recalculated before drawing, so each painted angle
         // reflects current geometry. An empty CobbAngles list draws nothing and still returns
         // TRUE.
         MedicalViewerSubCell subCell = _subCells[pCellInfo->uSubCellIndex];

         for (int iCobbAngle = 0; iCobbAngle < subCell.CobbAngles.Count; iCobbAngle++)
         {
            if (subCell.CobbAngles[iCobbAngle].NeedsRecalculation)
               subCell.CobbAngles[iCobbAngle].Recalculate();

            DrawCobbAngle(pCellInfo, subCell.CobbAngles[iCobbAngle]);
         }

         return (int)CallbackReturnValue.CALLBACK_RETURN_TRUE;
      }

      #endregion

      #region Callbacks

      #region AnnotationPostPaint

      /**
      <summary>
      Image Viewer viewer annotation POST paint callback handler
      </summary>
      <param name="pCellInfo">A pointer to the tagDISPCONTAINERCELLINFO struct in the unmanaged callback</param>
      <param name="pUserData">A pointer to user defined data, can be NULL if no user data is used</param>
      */
      private unsafe int AnnotationPostPaint(tagDISPCONTAINERCELLINFO* pCellInfo, void* pUserData)
      {
         // Draws the subcell's annotation container and, while a selection is in progress, the
         // hatched selection rectangle onto the native DC. FINAL_RETURN is assigned only on the
         // success path. An exception propagates after the Graphics is disposed.
         Graphics graphics = null;
         int FINAL_RETURN;

         try
         {
            //converting rect0 from native to managed
            Rectangle rectNative;
            rectNative = Tools.ConvertRect(&pCellInfo->rcCell);

            // Rect0 will be used as the cliprect for annotations
            Rectangle rect0 = rectNative;

            //nothing is drawn when the cell rectangle is empty
            if (pCellInfo->rcCell.right - pCellInfo->rcCell.left < 0 || pCellInfo->rcCell.bottom - pCellInfo->rcCell.top < 0)
               return 1;

            IntPtr tempDC = new IntPtr(pCellInfo->hDC);
            graphics = System.Drawing.Graphics.FromHdc(tempDC);

            //clipping the rectangle where the annotations will appear
            graphics.SetClip(rect0);

            int tempLeft = pCellInfo->rcCell.left;
            int tempTop = pCellInfo->rcCell.top;
            int tempWidth = pCellInfo->rcCell.right - tempLeft;
            int tempHeight = pCellInfo->rcCell.bottom - tempTop;
            // Height is made positive but width is not. A cell whose right edge is left of its
            // left edge already returned above, so width is never negative here.
            if (tempHeight < 0)
               tempHeight = -tempHeight;

            LeadRectD rect = LeadRectD.Create(tempLeft, tempTop, tempWidth, tempHeight);

            //passing the container for the subcell to render it.
            AnnContainer container = _subCells[pCellInfo->uSubCellIndex]._container;

            RenderContainer(graphics, _renderingEngine, container, rect);


            //drawing the selection rectangle
            if (this._startSelection)
            {
               //creating a rectangle for selectiion
               Rectangle SelectionRect = CreateARectangle(this._xSelection1, this._ySelection1, this._xSelection2, this._ySelection2);

               //creating an HatchBrush object for the pen.
               Color hatchColor = Color.Black;
               Color backgroundColor = Color.White;

               using (HatchBrush hatchbrush = new HatchBrush(HatchStyle.WideDownwardDiagonal, backgroundColor, hatchColor))
               using (Pen SelectionPen = new Pen(hatchbrush))
               {
                  //drawing the rectangle
                  graphics.DrawRectangle(SelectionPen, SelectionRect);
               }
            }

            FINAL_RETURN = 1;
         }
         finally
         {
            PrivateUtilities.CallDispose(graphics);
         }
         return FINAL_RETURN;
      }
      #endregion

      #region IsImageReversed
      [return: MarshalAsAttribute(UnmanagedType.U1)]
      public bool IsImageReversed()
      {
         return SubCell_IsImageReversed((int)MedicalViewerCurrentSubCell.CurrentSubCell);
      }
      #endregion

      #region IsImageFlipped
      [return: MarshalAsAttribute(UnmanagedType.U1)]
      public bool IsImageFlipped()
      {
         return SubCell_IsImageFlipped((int)MedicalViewerCurrentSubCell.CurrentSubCell);
      }
      #endregion

      #region IsImageInverted
      [return: MarshalAsAttribute(UnmanagedType.U1)]
      public bool IsImageInverted()
      {
         return SubCell_IsImageInverted((int)MedicalViewerCurrentSubCell.CurrentSubCell);
      }
      #endregion

      #region GetCellImage
      public Image GetCellImage([MarshalAsAttribute(UnmanagedType.U1)]bool exploded, MedicalViewerCellImageFeatures features)
      {
         return SubCell_GetCellImage((int)MedicalViewerCurrentSubCell.AllSubCells, exploded, features);
      }
      #endregion

      #region PointToClient
      public Point PointToClient(Point point)
      {
         return SubCell_PointToClient((int)MedicalViewerCurrentSubCell.CurrentSubCell, point);
      }
      #endregion
      #region Native Callbacks

      #region PrePaintCallBack

      /// <summary>
      /// Pre-paint hook called from the native viewer for each cell or subcell. Returning
      /// CALLBACK_RETURN_FALSE when a handler clears Draw tells the native side to skip its
      /// drawing. The Graphics wraps the native DC and is valid only during the callback.
      /// </summary>
      unsafe internal int PrePaintCallBack(tagDISPCONTAINERCELLINFO* pCellInfo, void* pUserData)
      {
         Graphics graphics = null;

         try
         {
            //Checking and converting so we can raise view paintinformationeventargs so it can be passed on to the view.paint event
            Rectangle tempBitmapBounds = Tools.ConvertRect(&pCellInfo->rcBitmapBounds);
            Rectangle tempCellBounds = Tools.ConvertRect(&pCellInfo->rcCell);
            IntPtr tempDC = new IntPtr(pCellInfo->hDC);

            graphics = System.Drawing.Graphics.FromHdc(tempDC);
            graphics.SetClip(tempCellBounds);
            MedicalViewerPaintInformationEventArgs paintInfo = new MedicalViewerPaintInformationEventArgs(graphics, tempCellBounds,
                tempBitmapBounds, (int)pCellInfo->uCellIndex, (int)pCellInfo->uSubCellIndex);
            raise_PrePaint(this, paintInfo);
            // The Graphics is disposed here and again in finally. The second call is reached with
            // the same object, so CallDispose has to tolerate an already disposed Graphics.
            PrivateUtilities.CallDispose(graphics);

            if (paintInfo.Draw == false)
            {
               return (int)CallbackReturnValue.CALLBACK_RETURN_FALSE;
            }
            else
            {
               return (int)CallbackReturnValue.CALLBACK_RETURN_TRUE;
            }
         }
         finally
         {
            PrivateUtilities.CallDispose(graphics);
         }
      }
      #endregion

      #region PostPaintCallBack

      /// <summary>
      /// Post-paint hook. It always returns CALLBACK_RETURN_TRUE, so handlers cannot change the
      /// outcome. They can only draw over the finished cell inside the cell clip.
      /// </summary>
      unsafe internal int PostPaintCallBack(tagDISPCONTAINERCELLINFO* pCellInfo, void* pUserData)
      {
         Graphics graphics = null;
         try
         {
            Rectangle TempBitmapBounds = Tools.ConvertRect(&pCellInfo->rcBitmapBounds);
            Rectangle TempCellBounds = Tools.ConvertRect(&pCellInfo->rcCell);
            IntPtr TempDC = new IntPtr(pCellInfo->hDC);
            graphics = System.Drawing.Graphics.FromHdc(TempDC);
            graphics.SetClip(TempCellBounds);
            MedicalViewerPaintInformationEventArgs paintInfo = new MedicalViewerPaintInformationEventArgs(graphics, TempCellBounds,
                TempBitmapBounds, (int)pCellInfo->uCellIndex, (int)pCellInfo->uSubCellIndex);
            raise_PostPaint(this, paintInfo);
         }
         finally
         {
            PrivateUtilities.CallDispose(graphics);
         }
         return (int)CallbackReturnValue.CALLBACK_RETURN_TRUE;
      }
      #endregion

      #region PaintImageCallBack

      /// <summary>
      /// Paint-image hook: the handler can veto the native image drawing by clearing Draw. Unlike
      /// PrePaint, the Graphics stays alive until the finally block, so handlers only see it while
      /// they run and must not keep it afterwards.
      /// </summary>
      unsafe internal int PaintImageCallBack(tagDISPCONTAINERCELLINFO* pCellInfo, void* pUserData)
      {
         Graphics graphics = null;
         try
         {
            Rectangle tempBitmapBounds = Tools.ConvertRect(&pCellInfo->rcBitmapBounds);
            Rectangle tempCellBounds = Tools.ConvertRect(&pCellInfo->rcCell);
            IntPtr tempDC = new IntPtr(pCellInfo->hDC);

            graphics = System.Drawing.Graphics.FromHdc(tempDC);
            graphics.SetClip(tempCellBounds);
            MedicalViewerPaintInformationEventArgs paintInfo = new MedicalViewerPaintInformationEventArgs(graphics, tempCellBounds,
                tempBitmapBounds, (int)pCellInfo->uCellIndex, (int)pCellInfo->uSubCellIndex);
            raise_PaintImage(this, paintInfo);
            if (paintInfo.Draw == false)
            {
               return (int)CallbackReturnValue.CALLBACK_RETURN_FALSE;
            }
            else
            {
               return (int)CallbackReturnValue.CALLBACK_RETURN_TRUE;
            }
         }
         finally
         {
            PrivateUtilities.CallDispose(graphics);
         }
      }
      #endregion

      #region Engine Notifications

      unsafe internal int UIChangedCallBack(int nAction, int nCellIndex, int nSubCellIndex, int nX, int nY, uint uState, void* pUserData)
      {
         raise__UIChanged(this, new MedicalViewerUIChangedEventArgs((MedicalViewerActionType)nAction, nCellIndex, nSubCellIndex, nX, nY, (MedicalViewerActionStatus)uState));
         return 1;
      }

      /// <summary>
      /// Before the engine makes a derivative (cut-plane) cell for a generator line, a new cell
      /// linked to this one is added to the viewer and its window handed back in phWnd. After it
      /// made the line (uType 0) or the second line of a double one (uType 2, whose first line's
      /// cell was added just before), the line joins ReferenceLine's lists as one the engine
      /// already holds.
      /// </summary>
      unsafe internal int GenerateCellCallBack(int nCellIndex, int nGeneratorIndex, void* pUserData, HWND__** phWnd, int bAfter, uint uType)
      {
         if (bAfter == 0 && _parentViewer != null)
         {
            MedicalViewerCell cell = new MedicalViewerCell();
            cell.DerivativeSource = this;
            _parentViewer.Cells.Add(cell);
            *phWnd = (HWND__*)cell.Handle.ToPointer();
         }
         else if (bAfter != 0 && _parentViewer != null && uType != 1)
         {
            MedicalViewerCell cell = (MedicalViewerCell)Control.FromHandle((IntPtr)(*phWnd));
            ReferenceLine.CutLines._alreadyCreatedInAPI = ReferenceLine.DoubleCutLines._alreadyCreatedInAPI = true;
            if (uType == 0)
               ReferenceLine.CutLines.Add(new MedicalViewerPlaneCutLine(cell));
            else
               ReferenceLine.DoubleCutLines.Add(new MedicalViewerDoublePlaneCutLine((MedicalViewerCell)_parentViewer.Cells[_parentViewer.Cells.IndexOf(cell) - 1], cell));
            ReferenceLine.CutLines._alreadyCreatedInAPI = ReferenceLine.DoubleCutLines._alreadyCreatedInAPI = false;
         }
         return 1;
      }

      // A new generator line is shown at once.
      unsafe internal int GeneratorCreatedCallBack(int nCellIndex, int nReferenceLineIndex, tagGENERATORREFERENCELINE* pReferenceLineProperties, void* pUserData, uint uFlags)
      {
         Invalidate();
         return 1;
      }

      unsafe internal int GeneratorClickedCallBack(int nCellIndex, int nX, int nY, int nSubCellIndex, int nGeneratorIndex, void* pUserData)
      {
         // The engine's generator index is turned into the index of the cut line in ReferenceLine.
         int cutLineIndex = NativeMethods.GetNETGeneratorIndex((HWND__*)Handle.ToPointer(), nGeneratorIndex, 0);
         MouseButtons buttons = Control.MouseButtons;
         MedicalViewerMouseButtons button = (buttons & MouseButtons.Right) != 0 ? MedicalViewerMouseButtons.Right : (buttons & MouseButtons.Middle) != 0 ? MedicalViewerMouseButtons.Middle : MedicalViewerMouseButtons.Left;
         raise__planeCutLineClicked(this, new MedicalViewerPlaneCutLineEventArgs(nCellIndex, cutLineIndex, nX, nY, button));
         return 1;
      }

      unsafe internal int AnimationStartedCallBack(int nCellIndex, void* pAnimationStartedUserData)
      {
         raise__animationStarted(this, new MedicalViewerAnimationInformationEventArgs(nCellIndex));
         return 1;
      }

      unsafe internal int AnimationStoppedCallBack(int nCellIndex, void* pAnimationStoppedUserData)
      {
         raise__animationStopped(this, new MedicalViewerAnimationInformationEventArgs(nCellIndex));
         return 1;
      }

      // In low memory mode the engine asks for the frames it is about to show.
      unsafe internal int LowMemoryUsageCallBack(int nCellIndex, uint* puFramesRequested, uint uLength, void* pUserData)
      {
         int[] frames = new int[uLength];
         for (int i = 0; i < frames.Length; i++)
            frames[i] = (int)puFramesRequested[i];
         raise__framesRequested(this, new MedicalViewerRequestedFramesInformationEventArgs(nCellIndex, frames));
         return 1;
      }

      unsafe internal int FramesLoadedCallBack(int nCellIndex, uint* puFramesLoaded, uint uLength, void* pUserData)
      {
         int[] frames = new int[uLength];
         for (int i = 0; i < frames.Length; i++)
            frames[i] = (int)puFramesLoaded[i];
         raise__framesLoaded(this, new MedicalViewerFramesLoadedEventArgs(nCellIndex, frames));
         return 1;
      }

      /// <summary>
      /// A user-defined action (above 100) gets the mouse and key messages of the cell, with one
      /// image for each bitmap list the engine hands over.
      /// </summary>
      unsafe internal int UserActionCallback(HBITMAPLIST__** phBitmapList, uint uCount, int nAction, uint uMessage, uint wParam, tagPOINT* ptMousePos, void* pUserData)
      {
         RasterImage[] images = new RasterImage[uCount];
         _BITMAPHANDLE bitmap;
         for (int i = 0; i < images.Length; i++)
         {
            Leadtools.Internal.LtKrnExports.L_GetBitmapListItem(phBitmapList[i], 0, &bitmap, 216u);
            images[i] = RasterImage.CreateFromBitmapHandle(new IntPtr(&bitmap), true);
         }
         int x = ptMousePos != null ? ptMousePos->x : 0;
         int y = ptMousePos != null ? ptMousePos->y : 0;
         MouseButtons button = (wParam & 1) != 0 ? MouseButtons.Left : (wParam & 2) != 0 ? MouseButtons.Right : (wParam & 0x10) != 0 ? MouseButtons.Middle : MouseButtons.None;
         switch (uMessage)
         {
            case 0x0100: // WM_KEYDOWN
            case 0x0101: // WM_KEYUP
               MedicalViewerKeyEventArgs key = new MedicalViewerKeyEventArgs(_parentViewer != null ? _parentViewer.Cells.IndexOf(this) : 0, images, nAction, (Keys)wParam | Control.ModifierKeys);
               if (uMessage == 0x0100)
                  raise__userActionKeyDown(this, key);
               else
                  raise__userActionKeyUp(this, key);
               break;
            case 0x0200: // WM_MOUSEMOVE
               raise__userActionMouseMove(this, new MedicalViewerMouseEventArgs(images, nAction, button, 0, x, y, 0));
               break;
            case 0x0201: // WM_LBUTTONDOWN
            case 0x0204: // WM_RBUTTONDOWN
            case 0x0207: // WM_MBUTTONDOWN
               raise__userActionMouseDown(this, new MedicalViewerMouseEventArgs(images, nAction, button, 1, x, y, 0));
               break;
            case 0x0202: // WM_LBUTTONUP
            case 0x0205: // WM_RBUTTONUP
            case 0x0208: // WM_MBUTTONUP
               raise__userActionMouseUp(this, new MedicalViewerMouseEventArgs(images, nAction, NativeMethods.WParamToMouseButtons(uMessage), 1, x, y, 0));
               break;
            case 0x020A: // WM_MOUSEWHEEL, the delta is the high word of wParam
               raise__userActionMouseWheel(this, new MedicalViewerMouseEventArgs(images, nAction, button, 0, x, y, (short)(wParam >> 16)));
               break;
         }
         return 1;
      }

      unsafe internal int RegionCreatedCallback(HRGN__* hRgn, int nCellIndex, int nSubCellIndex, uint uOperation, void* pUserData)
      {
         Region region = hRgn != null ? Region.FromHrgn(new IntPtr(hRgn)) : null;
         EventHandler<MedicalViewerRegionCreatedEventArgs> handler = RegionCreated;
         if (handler != null)
            handler(this, new MedicalViewerRegionCreatedEventArgs(region, nCellIndex, nSubCellIndex, (MedicalViewerRegionState)uOperation));
         return 1;
      }

      /// <summary>
      /// The engine's cell window takes the mouse; its messages come back here and are raised as
      /// the control's own mouse events, with the cell and image rectangles.
      /// </summary>
      unsafe internal int MouseCallBack(uint uMessage, tagDISPCONTAINERCELLINFO* pCellInfo, void* pUserData)
      {
         Point point = base.PointToClient(Control.MousePosition);
         // A double click is read as its button-down message; a move takes the buttons held.
         int downMessage = NativeMethods.ConvertMouseButtonsToMessage(uMessage);
         MouseButtons button = NativeMethods.WParamToMouseButtons(downMessage != 0 ? (uint)downMessage : uMessage);
         MedicalViewerCellMouseEventArgs e = new MedicalViewerCellMouseEventArgs((int)pCellInfo->uCellIndex, pCellInfo->uSubCellIndex, Tools.ConvertRect(&pCellInfo->rcCell),
             Tools.ConvertRect(&pCellInfo->rcBitmapBounds), button == MouseButtons.None ? Control.MouseButtons : button, downMessage != 0 ? 2 : 1, point.X, point.Y, 0);
         switch (uMessage)
         {
            case 0x0200: OnMouseMove(e); break;
            case 0x0201: case 0x0204: case 0x0207: OnMouseDown(e); break;
            case 0x0202: case 0x0205: case 0x0208: OnMouseUp(e); break;
            case 0x0203: case 0x0206: case 0x0209: OnMouseDoubleClick(e); break;
         }
         return 1;
      }

      // Lets the control's Paint handlers draw on the engine's memory DC of a cell or sub-cell.
      unsafe internal int CustomPaintCallback(HDC__* hMemDC, tagRECT* lpRect, int nCellIndex, int nSubCellIndex, void* pUserData)
      {
         Graphics graphics = null;
         try
         {
            graphics = Graphics.FromHdc(new IntPtr(hMemDC));
            Rectangle rect = Tools.ConvertRect(lpRect);
            graphics.SetClip(rect);
            OnPaint(new MedicalViewerPaintEventArgs(graphics, rect, nCellIndex, nSubCellIndex));
         }
         finally
         {
            PrivateUtilities.CallDispose(graphics);
         }
         return 1;
      }

      #endregion

      #endregion

      #endregion
   }
}

#pragma warning restore 1591 // Missing XML comment for publicly visible type or member

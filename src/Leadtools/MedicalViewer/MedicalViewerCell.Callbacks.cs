/*
 * Connects a viewer cell to its native display engine through events that host code subscribes to
 * and callbacks that the engine calls with raw pointers to structures. Each event keeps its
 * delegates in a field behind a private event with synchronized accessors, a public event forwards
 * to that private event, and a protected raise method invokes the field. The window-level callback
 * builds colour lookup tables for a sub-cell's image page or for a fusion copy. The annotation
 * callback sends paint, zoom, spy-glass, fusion and visibility notices to the helpers below it,
 * and the region callback writes a native region into the image. The two 3D callbacks turn engine
 * requests into Data3DRequested events and copy the answers back into the native structure.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Security.AccessControl;
using System.Windows.Forms;
using Leadtools;
using Leadtools.Annotations.Automation;
using Leadtools.Annotations.Designers;
using Leadtools.Annotations.Engine;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using Leadtools.Drawing;
using System.Runtime.CompilerServices;
using HWND = System.IntPtr;
using HRGN = System.IntPtr;
using HMODULE = System.IntPtr;
using LPARAM = System.IntPtr;
using WPARAM = System.IntPtr;
using LRESULT = System.IntPtr;

namespace Leadtools.MedicalViewer
{
  public partial class MedicalViewerCell : MedicalViewerBaseCell
  {
    #region Events
    /// <summary>
    /// Holds the combined delegate list for FramesRequested; it is null while no handler is
    /// attached, which is why every raise method checks for null.
    /// </summary>
    EventHandler<MedicalViewerRequestedFramesInformationEventArgs> _framesRequestedHandlers;
    private event EventHandler<MedicalViewerRequestedFramesInformationEventArgs> _framesRequested
    {
      // Synchronized makes each accessor lock on the cell instance, so concurrent subscriptions
      // cannot lose one another's += or -= on the shared field.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _framesRequestedHandlers += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _framesRequestedHandlers -= value; }
    }

    /// <summary>
    /// Like every raise method here, it reads the field once into a local, so a handler removed on
    /// another thread between the null check and the call cannot leave a null delegate to invoke.
    /// </summary>
    protected void raise__framesRequested(object sender, MedicalViewerRequestedFramesInformationEventArgs e)
    {
      EventHandler<MedicalViewerRequestedFramesInformationEventArgs> handler = _framesRequestedHandlers;
      if (handler != null)
        handler(sender, e);
    }

    /// <summary>
    /// Occurs in low memory mode when the engine needs frames that are not loaded.
    /// </summary>
    public event EventHandler<MedicalViewerRequestedFramesInformationEventArgs> FramesRequested
    {
      // Forwards to the private event, so handlers go into the same synchronized field that
      // raise__framesRequested reads.
      add { _framesRequested += value; }
      remove { _framesRequested -= value; }
    }

    /// <summary>
    /// Follows the same field, synchronized event and raise pattern as FramesRequested, and the
    /// public FramesLoaded event below forwards to it.
    /// </summary>
    EventHandler<MedicalViewerFramesLoadedEventArgs> _framesLoadedHandlers;
    private event EventHandler<MedicalViewerFramesLoadedEventArgs> _framesLoaded
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _framesLoadedHandlers += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _framesLoadedHandlers -= value; }
    }

    protected void raise__framesLoaded(object sender, MedicalViewerFramesLoadedEventArgs e)
    {
      EventHandler<MedicalViewerFramesLoadedEventArgs> handler = _framesLoadedHandlers;
      if (handler != null)
        handler(sender, e);
    }

    /// <summary>
    /// Animation start and stop keep separate delegate fields but use the same argument type.
    /// </summary>
    EventHandler<MedicalViewerAnimationInformationEventArgs> _animationStartedHandlers;
    private event EventHandler<MedicalViewerAnimationInformationEventArgs> _animationStarted
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _animationStartedHandlers += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _animationStartedHandlers -= value; }
    }

    protected void raise__animationStarted(object sender, MedicalViewerAnimationInformationEventArgs e)
    {
      EventHandler<MedicalViewerAnimationInformationEventArgs> handler = _animationStartedHandlers;
      if (handler != null)
        handler(sender, e);
    }

    EventHandler<MedicalViewerAnimationInformationEventArgs> _animationStoppedHandlers;
    private event EventHandler<MedicalViewerAnimationInformationEventArgs> _animationStopped
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _animationStoppedHandlers += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _animationStoppedHandlers -= value; }
    }

    protected void raise__animationStopped(object sender, MedicalViewerAnimationInformationEventArgs e)
    {
      EventHandler<MedicalViewerAnimationInformationEventArgs> handler = _animationStoppedHandlers;
      if (handler != null)
        handler(sender, e);
    }

    EventHandler<MedicalViewerPlaneCutLineEventArgs> _planeCutLineClickedHandlers;
    private event EventHandler<MedicalViewerPlaneCutLineEventArgs> _planeCutLineClicked
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _planeCutLineClickedHandlers += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _planeCutLineClickedHandlers -= value; }
    }

    protected void raise__planeCutLineClicked(object sender, MedicalViewerPlaneCutLineEventArgs e)
    {
      EventHandler<MedicalViewerPlaneCutLineEventArgs> handler = _planeCutLineClickedHandlers;
      if (handler != null)
        handler(sender, e);
    }

    EventHandler<MedicalViewerUIChangedEventArgs> _UIChangedHandlers;
    private event EventHandler<MedicalViewerUIChangedEventArgs> _UIChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _UIChangedHandlers += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _UIChangedHandlers -= value; }
    }

    protected void raise__UIChanged(object sender, MedicalViewerUIChangedEventArgs e)
    {
      EventHandler<MedicalViewerUIChangedEventArgs> handler = _UIChangedHandlers;
      if (handler != null)
        handler(sender, e);
    }

    /// <summary>
    /// The four mouse events and two key events below each keep their own delegate field, so a
    /// handler attached to one of them is never called for another.
    /// </summary>
    EventHandler<MedicalViewerMouseEventArgs> _userActionMouseMoveHandlers;
    private event EventHandler<MedicalViewerMouseEventArgs> _userActionMouseMove
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _userActionMouseMoveHandlers += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _userActionMouseMoveHandlers -= value; }
    }

    protected void raise__userActionMouseMove(object sender, MedicalViewerMouseEventArgs e)
    {
      EventHandler<MedicalViewerMouseEventArgs> handler = _userActionMouseMoveHandlers;
      if (handler != null)
        handler(sender, e);
    }

    EventHandler<MedicalViewerMouseEventArgs> _userActionMouseUpHandlers;
    private event EventHandler<MedicalViewerMouseEventArgs> _userActionMouseUp
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _userActionMouseUpHandlers += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _userActionMouseUpHandlers -= value; }
    }

    protected void raise__userActionMouseUp(object sender, MedicalViewerMouseEventArgs e)
    {
      EventHandler<MedicalViewerMouseEventArgs> handler = _userActionMouseUpHandlers;
      if (handler != null)
        handler(sender, e);
    }

    EventHandler<MedicalViewerMouseEventArgs> _userActionMouseDownHandlers;
    private event EventHandler<MedicalViewerMouseEventArgs> _userActionMouseDown
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _userActionMouseDownHandlers += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _userActionMouseDownHandlers -= value; }
    }

    protected void raise__userActionMouseDown(object sender, MedicalViewerMouseEventArgs e)
    {
      EventHandler<MedicalViewerMouseEventArgs> handler = _userActionMouseDownHandlers;
      if (handler != null)
        handler(sender, e);
    }

    EventHandler<MedicalViewerMouseEventArgs> _userActionMouseWheelHandlers;
    private event EventHandler<MedicalViewerMouseEventArgs> _userActionMouseWheel
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _userActionMouseWheelHandlers += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _userActionMouseWheelHandlers -= value; }
    }

    protected void raise__userActionMouseWheel(object sender, MedicalViewerMouseEventArgs e)
    {
      EventHandler<MedicalViewerMouseEventArgs> handler = _userActionMouseWheelHandlers;
      if (handler != null)
        handler(sender, e);
    }

    EventHandler<MedicalViewerKeyEventArgs> _userActionKeyUpHandlers;
    private event EventHandler<MedicalViewerKeyEventArgs> _userActionKeyUp
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _userActionKeyUpHandlers += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _userActionKeyUpHandlers -= value; }
    }

    protected void raise__userActionKeyUp(object sender, MedicalViewerKeyEventArgs e)
    {
      EventHandler<MedicalViewerKeyEventArgs> handler = _userActionKeyUpHandlers;
      if (handler != null)
        handler(sender, e);
    }

    EventHandler<MedicalViewerKeyEventArgs> _userActionKeyDownHandlers;
    private event EventHandler<MedicalViewerKeyEventArgs> _userActionKeyDown
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _userActionKeyDownHandlers += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _userActionKeyDownHandlers -= value; }
    }

    protected void raise__userActionKeyDown(object sender, MedicalViewerKeyEventArgs e)
    {
      EventHandler<MedicalViewerKeyEventArgs> handler = _userActionKeyDownHandlers;
      if (handler != null)
        handler(sender, e);
    }

    /// <summary>Occurs when the frames the host sent (SetRequestedImage) are loaded.</summary>
    public event EventHandler<MedicalViewerFramesLoadedEventArgs> FramesLoaded
    {
      // The public accessors only forward; the locking happens in the private event's synchronized
      // accessors.
      add { _framesLoaded += value; }
      remove { _framesLoaded -= value; }
    }

    /// <summary>Occurs when a cut line of the cell is clicked.</summary>
    public event EventHandler<MedicalViewerPlaneCutLineEventArgs> PlaneCutLineClicked
    {
      add { _planeCutLineClicked += value; }
      remove { _planeCutLineClicked -= value; }
    }

    /// <summary>Occurs as an action bound to the mouse or keys runs on the cell.</summary>
    public event EventHandler<MedicalViewerUIChangedEventArgs> UIChanged
    {
      add { _UIChanged += value; }
      remove { _UIChanged -= value; }
    }

    /// <summary>Occurs when a button bound to a user-defined action (above 100) is pressed on the cell.</summary>
    public event EventHandler<MedicalViewerMouseEventArgs> UserActionMouseDown
    {
      add { _userActionMouseDown += value; }
      remove { _userActionMouseDown -= value; }
    }

    /// <summary>Occurs when the mouse moves while a user-defined action runs.</summary>
    public event EventHandler<MedicalViewerMouseEventArgs> UserActionMouseMove
    {
      add { _userActionMouseMove += value; }
      remove { _userActionMouseMove -= value; }
    }

    /// <summary>Occurs when the button of a user-defined action is released.</summary>
    public event EventHandler<MedicalViewerMouseEventArgs> UserActionMouseUp
    {
      add { _userActionMouseUp += value; }
      remove { _userActionMouseUp -= value; }
    }

    /// <summary>Occurs when a key bound to a user-defined action is pressed.</summary>
    public event EventHandler<MedicalViewerKeyEventArgs> UserActionKeyDown
    {
      add { _userActionKeyDown += value; }
      remove { _userActionKeyDown -= value; }
    }
    #endregion

    #region DotNetCallBack
    #region WindowLevel
    /// <summary>
    /// Builds a window-level lookup table from the engine's range and colours and applies it to a
    /// fusion copy or to the sub-cell's image page. It returns 1 in every path, including when the
    /// cell has no image.
    /// </summary>
    internal unsafe int WindowLevelDotNetCallBack(int nFrom, int nTo, int nLowBit, int nHighBit, uint crColorStart, uint crColorEnd,
                                                  int nMin, int nMax, int nCellIndex, int nSubCellIndex, int nFactor,
                                                  uint uFlags, void* pUserData, int bInitalize, double dCenter, double dWidth)
    {
      // Colours arrive as Win32 COLORREF values (0x00BBGGRR), so the low byte is red, the next is
      // green and the third is blue.
      RasterColor ColorStart;
      RasterColor ColorEnd;

      RasterImage Source = Image;
      RasterColor[] LUT = null;

      // A non-zero bInitalize is a 1-based index into the sub-cell's fusion list: 1 selects
      // Fusion[0], 2 selects Fusion[1].
      if (bInitalize != 0)
      {
        MedicalViewerFusion Fusion = _subCells[nSubCellIndex].Fusion[bInitalize - 1];

        Source = Fusion.FusedCopy;
        // The fused copy exists only between RenderFusedImages and FreeFusedImage; outside that
        // window nothing is updated.
        if (Source != null)
        {
          // Paletted fusion images get a palette with one entry per possible pixel value, so 8
          // bits per pixel gives 1 << 8 = 256 entries.
          if (Source.BitsPerPixel <= 8)
          {
            uint count = 1u << Source.BitsPerPixel;
            RasterColor[] lut = new RasterColor[count];

            ColorEnd = new RasterColor((byte)crColorEnd, (byte)(crColorEnd >> 8), (byte)(crColorEnd >> 16));
            ColorStart = new RasterColor((byte)crColorStart, (byte)(crColorStart >> 8), (byte)(crColorStart >> 16));

            RasterPalette.WindowLevelFillLookupTable(lut, ColorStart, ColorEnd, nFrom, nTo, nLowBit, nHighBit, nMin, nMax, nFactor, (RasterPaletteWindowLevelFlags)uFlags);
            // Fusions are coloured with their own ColorPalette, not with the sub-cell's palette.
            AddGradientToLookupTable(lut, Fusion.ColorPalette);

            Source.SetPalette(lut, 0, (int)count);
          }
          else
          {
            // Deeper images get a table covering the used bit range; low bit 0 and high bit 11
            // give 1 << 12 = 4096 entries.
            LUT = new RasterColor[1 << (((nHighBit - nLowBit) + 1))];

            ColorEnd = new RasterColor((byte)crColorEnd, (byte)(crColorEnd >> 8), (byte)(crColorEnd >> 16));
            ColorStart = new RasterColor((byte)crColorStart, (byte)(crColorStart >> 8), (byte)(crColorStart >> 16));

            RasterPalette.WindowLevelFillLookupTable(LUT, ColorStart, ColorEnd, nFrom, nTo, nLowBit, nHighBit, nMin, nMax, nFactor, (RasterPaletteWindowLevelFlags)uFlags);
            AddGradientToLookupTable(LUT, Fusion.ColorPalette);

            Source.SetLookupTable(LUT);
          }
        }
      }
      else
      {
        if (Source == null)
          return 1;

        // Image pages are 1-based, so sub-cell 2 maps to page 3; the current page is saved so it
        // can be restored afterwards.
        int iPage = Source.Page;
        if (iPage != nSubCellIndex + 1)
          Source.Page = nSubCellIndex + 1;

        LUT = new RasterColor[1 << (((nHighBit - nLowBit) + 1))];

        ColorEnd = new RasterColor((byte)crColorEnd, (byte)(crColorEnd >> 8), (byte)(crColorEnd >> 16));
        ColorStart = new RasterColor((byte)crColorStart, (byte)(crColorStart >> 8), (byte)(crColorStart >> 16));

        RasterPalette.WindowLevelFillLookupTable(LUT, ColorStart, ColorEnd, nFrom, nTo, nLowBit, nHighBit, nMin, nMax, nFactor, (RasterPaletteWindowLevelFlags)uFlags);

        AddGradientToLookupTable(LUT, _subCells[nSubCellIndex].PaletteType);

        // PaintAndProcessing makes the table apply to both the displayed and the processed pixels
        // of the selected page.
        Source.WindowLevel(nLowBit, nHighBit, LUT, RasterWindowLevelMode.PaintAndProcessing);

        // Restores the page only if it was changed, so the cell's current page is the same before
        // and after the callback.
        if (iPage != nSubCellIndex + 1)
          Source.Page = iPage;
      }
      return 1;
    }
    #endregion

    #region AnnotationCallBack
    /// <summary>
    /// Dispatches one engine notice by uType, with pStruct cast to the structure that notice
    /// carries. Every path returns 1.
    /// </summary>
    internal unsafe int AnnotationDotNetCallBack(int nCellIndex, void* pStruct, uint uType, void* pUserData)
    {
      // The cases that index _subCells are not handled while the cell has none.
      if (this._subCells.Count == 0 && uType != ANNECB.ANNECB_SIZE && uType != ANNECB.ANNECB_CHANGE)
        return 1;

      switch (uType)
      {
        case ANNECB.ANNECB_PAINT:
          {
            bool bSkipAnnotations = false;
            // While an animation runs, annotations, the shutter and the Cobb angle are drawn only
            // if the animation flags include ShowAnnotations.
            if (this != null && this.Animation.Animated)
            {
              bool bCheck = (this.Animation.Flags & MedicalViewerAnimationFlags.ShowAnnotations) == MedicalViewerAnimationFlags.ShowAnnotations;
              if (bCheck == false)
              {
                bSkipAnnotations = true;
              }
            }

            if (!bSkipAnnotations)
            {
              // The shutter is drawn first, so annotations drawn after it stay visible over the
              // darkened area.
              RenderShutter((tagDISPCONTAINERCELLINFO*)pStruct);
              AnnotationPostPaint((tagDISPCONTAINERCELLINFO*)pStruct, null);

              ApplyCobbAngle((tagDISPCONTAINERCELLINFO*)pStruct);
            }
            // The polygon and the panoramic overlay are drawn even when annotations are skipped
            // during animation.
            DrawPanoramicPolygon((tagDISPCONTAINERCELLINFO*)pStruct);
            DrawOverPanoramicImage((tagDISPCONTAINERCELLINFO*)pStruct);
          }
          break;
        case ANNECB.ANNECB_SETZOOM:
          {
            double Height = ((NativeMethods.tagSETCELLINFOSTRUCT*)pStruct)->Height;
            double Width = ((NativeMethods.tagSETCELLINFOSTRUCT*)pStruct)->Width;
            int CellIndex = ((NativeMethods.tagSETCELLINFOSTRUCT*)pStruct)->CellIndex;

            AnnContainer Container = _subCells[CellIndex]._container;
            LeadMatrix NewMatrix = Container.Mapper.Transform.Clone();

            if (((NativeMethods.tagSETCELLINFOSTRUCT*)pStruct)->DoUpdate != 0)
            {
              NewMatrix.SetIdentity();
              // Height and Width are zoom percentages, so a value of 200 scales by 2.0; x and y
              // then shift the container to the image's place in the cell.
              NewMatrix.Scale((float)Height / 100d, (float)Width / 100d);

              NewMatrix.Translate(((NativeMethods.tagSETCELLINFOSTRUCT*)pStruct)->x,
                                  ((NativeMethods.tagSETCELLINFOSTRUCT*)pStruct)->y);
            }
            else
            {
              // Without DoUpdate the transform becomes a zero scale, which maps every container
              // point to the origin.
              NewMatrix.SetIdentity();
              NewMatrix.Scale(0, 0);
            }

            UpdateFixedText(CellIndex, false);
            Container.Mapper.UpdateTransform(NewMatrix);
          }
          break;
        case ANNECB.ANNECB_UPDATEFACTOR:
          {
            AnnContainer Container = _subCells[((NativeMethods.tagUPDATEFACTORSTRUCT*)pStruct)->CellIndex]._container;

            LeadRectD LeadRect = new LeadRectD(0, 0, (float)(((NativeMethods.tagUPDATEFACTORSTRUCT*)pStruct)->Width), (float)(((NativeMethods.tagUPDATEFACTORSTRUCT*)pStruct)->Height));
            // The sub-cell bounds become the new image size at the origin, and the container
            // offset is reset to zero before its size is recomputed.
            _subCells[((NativeMethods.tagUPDATEFACTORSTRUCT*)pStruct)->CellIndex].Bounds = LeadRect;

            Container.Offset = new LeadPointD(0, 0);

            UpdateContainer(Container,
                            ((NativeMethods.tagUPDATEFACTORSTRUCT*)pStruct)->CellIndex,
                            ((NativeMethods.tagUPDATEFACTORSTRUCT*)pStruct)->Width,
                            ((NativeMethods.tagUPDATEFACTORSTRUCT*)pStruct)->Height,
                            (float)((NativeMethods.tagUPDATEFACTORSTRUCT*)pStruct)->Height,
                            (float)((NativeMethods.tagUPDATEFACTORSTRUCT*)pStruct)->Width);
          }
          break;
        case ANNECB.ANNECB_CHANGE:
          {
            // Only a paraxial cut cell reacts here: it asks the parent cell and the panoramic cell
            // of its polygon to redraw their annotations so they follow the change.
            if (this is MedicalViewerParaxialCutCell)
            {
              MedicalViewerMPRPolygon currentPolygon = ((MedicalViewerParaxialCutCell)this).Polygon;

              if (currentPolygon != null)
              {
                if (currentPolygon.Parent != null)
                  currentPolygon.Parent.RefreshAnnotation();
                if (currentPolygon.PanoramicRepresentation != null)
                  currentPolygon.PanoramicRepresentation.RefreshAnnotation();
              }
            }
          }
          break;
        case ANNECB.ANNECB_ROTATEIMAGE:
          {
            RasterImage Source = _image;
            if (Source != null)
            {
              // The struct's page is 0-based while image pages are 1-based; a page equal to or
              // above PageCount is ignored, so page 0 of a 3-page image selects page 1.
              int iPage = ((NativeMethods.tagROTATESTRUCT*)pStruct)->Page;
              if (iPage >= Source.PageCount)
                return 1;

              _image.Page = iPage + 1;
              _image.RotateViewPerspective(((NativeMethods.tagROTATESTRUCT*)pStruct)->Angle);
            }
          }
          break;
        case ANNECB.ANNECB_SETPERSPECTIVE:
          {
            RasterImage Source = _image;
            if (Source != null)
            {
              int iPage = ((NativeMethods.tagSETPERSPECTIVESTRUCT*)pStruct)->Page;
              if (iPage >= Source.PageCount)
                return 1;

              // The same 0-based to 1-based conversion applies here; ApplyImagePerspective sets
              // the page itself.
              ApplyImagePerspective(iPage + 1, ((NativeMethods.tagSETPERSPECTIVESTRUCT*)pStruct)->uViewPerspective);
            }
          }
          break;
        case ANNECB.ANNECB_GENERATEFUSION:
          UnHidePropTool();
          break;
        case ANNECB.ANNECB_POSTKEYDOWN:
          break;
        case ANNECB.ANNECB_DRAWMAGNIFYGLASS:
          DrawAnnotationOverMagnifyGlass((NativeMethods.tagANNOTATIONSTRUCT*)pStruct);
          break;
        case ANNECB.ANNECB_APIADDGRADIENTTOLOOKUPTABLE:
          API_AddGradientToLookupTable((NativeMethods.tagUPDATEIMAGESTRUCT*)pStruct);
          break;
        case ANNECB.ANNECB_RENDERFUSEDIMAGES:
          RenderFusedImages((NativeMethods.tagANNOTATIONSTRUCT*)pStruct);
          break;
        case ANNECB.ANNECB_UPDATESUBCELLSVISIBILITY:
          {
            int i;
            int nNumSubCells = _subCells.Count;

            HWND hWnd = Handle;

            for (i = 0; i < nNumSubCells; i++)
            {
              AnnContainer container = _subCells[i]._container;

              // Each container is shown and enabled exactly when the engine reports its sub-cell
              // as visible, so hidden sub-cells do not take annotation input.
              bool bValue = NativeMethods.SubCellVisible((HWND__*)hWnd.ToPointer(), i) != 0;

              container.IsVisible = bValue;
              container.IsEnabled = bValue;

              // The active sub-cell's container becomes the automation's active container, so new
              // annotations go to that sub-cell.
              if (i == Base_ActiveSubCell)
                Automation.ActiveContainer = container;
            }
          }
          break;
        case ANNECB.ANNECB_FREEFUSEDIMAGE:
          FreeFusedImage((NativeMethods.tagANNOTATIONSTRUCT*)pStruct);
          break;
        case ANNECB.ANNECB_DISPLAYSPYGLASSTEXTINFO:
          // The top and bottom flags are independent, so one notice can show both texts.
          if (((NativeMethods.tagANNOTATIONSTRUCT*)pStruct)->bTop != 0)
          {
            // SpyGlassTopText is passed by reference so that ShowSpyGlassText can create it on
            // first use and store it in the field.
            ShowSpyGlassText(ref SpyGlassTopText, true, (NativeMethods.tagANNOTATIONSTRUCT*)pStruct);
          }

          if (((NativeMethods.tagANNOTATIONSTRUCT*)pStruct)->bBottom != 0)
          {
            ShowSpyGlassText(ref SpyGlassBottomText, false, (NativeMethods.tagANNOTATIONSTRUCT*)pStruct);
          }
          break;
        case ANNECB.ANNECB_UPDATESPYGLASSTEXTINFO:
          if (((NativeMethods.tagANNOTATIONSTRUCT*)pStruct)->bTop != 0)
          {
            UpdateSpyGlassText(SpyGlassTopText, (NativeMethods.tagANNOTATIONSTRUCT*)pStruct);
          }

          if (((NativeMethods.tagANNOTATIONSTRUCT*)pStruct)->bBottom != 0)
          {
            UpdateSpyGlassText(SpyGlassBottomText, (NativeMethods.tagANNOTATIONSTRUCT*)pStruct);
          }
          break;
        // This notice only updates the top text, and only if it already exists.
        case ANNECB.ANNECB_SETSPYGLASSTEXTINFO:
          if (((NativeMethods.tagANNOTATIONSTRUCT*)pStruct)->bTop != 0)
          {
            UpdateSpyGlassText(SpyGlassTopText, (NativeMethods.tagANNOTATIONSTRUCT*)pStruct);
          }
          break;
        case ANNECB.ANNECB_SIZE:
          raise_Resized(this, EventArgs.Empty);
          break;
        default:
          break;
      }

      return 1;
    }
    #endregion

    #region Annotation Callback Handlers
    // The rest of the sub-cell outside the shutter rectangles is darkened by the shutter's
    // transparency.
    internal unsafe void RenderShutter(tagDISPCONTAINERCELLINFO* pCellInfo)
    {
      MedicalViewerSubCell subCell = _subCells[pCellInfo->uSubCellIndex];
      // With no shutter objects nothing is drawn, so the cell is not darkened at all.
      if (subCell.Shutter.Objects.Count == 0)
        return;
      Rectangle cellRect = Tools.ConvertRect(&pCellInfo->rcCell);
      using (Graphics graphics = Graphics.FromHdc(new IntPtr(pCellInfo->hDC)))
      using (Region region = new Region(cellRect))
      using (SolidBrush brush = new SolidBrush(Color.FromArgb((int)(subCell.Shutter.Transparency * 255), Color.Black)))
      {
        foreach (AnnRectangleObject shutter in subCell.Shutter.Objects)
        {
          // Shutter bounds are stored in container coordinates and are mapped to client pixels
          // before they are cut out of the region.
          LeadRectD rect = subCell._container.Mapper.RectFromContainerCoordinates(shutter.Bounds, AnnFixedStateOperations.None);
          region.Exclude(new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height));
        }
        // Clipping to the cell rectangle keeps the fill from spilling onto neighbouring cells that
        // share the device context.
        graphics.SetClip(cellRect);
        graphics.FillRegion(brush, region);
      }
    }

    // Each MPR polygon is drawn with its vertex handles, and the paraxial cut lines of its
    // segments, the active one of each cut highlighted.
    internal unsafe void DrawPanoramicPolygon(tagDISPCONTAINERCELLINFO* pCellInfo)
    {
      if (_polygons == null || _polygons.Count == 0)
        return;
      using (Graphics graphics = Graphics.FromHdc(new IntPtr(pCellInfo->hDC)))
      {
        graphics.SetClip(Tools.ConvertRect(&pCellInfo->rcCell));
        foreach (MedicalViewerMPRPolygon polygon in _polygons)
        {
          PointF[] points = new PointF[polygon.Points.Count];
          for (int i = 0; i < points.Length; i++)
            points[i] = ImageToClientF(polygon.Points[i], pCellInfo->uSubCellIndex);
          using (Pen pen = new Pen(polygon.Color))
          {
            if (points.Length > 1)
              graphics.DrawLines(pen, points);
            foreach (PointF point in points)
              graphics.DrawRectangle(pen, point.X - 3, point.Y - 3, 6, 6);
          }
          foreach (MedicalViewerParaxialCutCell cut in polygon.ParaxialCuts)
          {
            System.Collections.Generic.List<PointF> ends1 = new System.Collections.Generic.List<PointF>();
            System.Collections.Generic.List<PointF> ends2 = new System.Collections.Generic.List<PointF>();
            // CreateLineList fills the two lists with matching start and end points of the cut
            // lines for the cut's polygon segment.
            CreateLineList(polygon, ends1, ends2, cut.PolygonLineIndex);
            using (Pen pen = new Pen(cut.LinesColor))
            using (Pen activePen = new Pen(cut.ActiveLineColor, 2))
            {
              // Line j is drawn with the 2-pixel active pen when j equals the cut's active
              // sub-cell; with ShowLines off the loop body never runs.
              for (int j = 0; j < ends1.Count && cut.ShowLines; j++)
                graphics.DrawLine(j == cut.ActiveSubCell ? activePen : pen, ends1[j], ends2[j]);
            }
          }
        }
      }
    }

    // The engine built a lookup table of its own; the palette of the sub-cell is added to it.
    internal unsafe void API_AddGradientToLookupTable(NativeMethods.tagUPDATEIMAGESTRUCT* pStruct)
    {
      // The engine's table is copied into a managed array, coloured, and written back entry by
      // entry, so the engine sees the change in its own memory.
      RasterColor* pLookupTable = (RasterColor*)pStruct->pLookupTable;
      RasterColor[] lut = new RasterColor[pStruct->nLookupTableSize];
      for (int i = 0; i < lut.Length; i++)
        lut[i] = pLookupTable[i];
      AddGradientToLookupTable(lut, _subCells[pStruct->nSubCellIndex].PaletteType);
      for (int i = 0; i < lut.Length; i++)
        pLookupTable[i] = lut[i];
    }

    /// <summary>
    /// Colours a grey lookup table with a palette: the grey level of each entry picks the RGB
    /// entry of the palette's 256-entry gradient. The grey palette (0), or a gradient that is not
    /// loaded, leaves the table as it is.
    /// </summary>
    internal static void AddGradientToLookupTable(RasterColor[] lut, MedicalViewerPaletteType paletteType)
    {
      byte[][] gradients = { coolGradient, cyanHotGradient, fireGradient, iCA2Gradient, iceGradient, orangeHotGradient, rainbowRGBGradient, redHotGradient, spectrumGradient };
      // Palette type 1 selects the first gradient, so type 3 gives index 2, the fire gradient; a
      // value of 0 or one past the last gradient gives null and the method returns.
      int index = (int)paletteType - 1;
      byte[] gradient = index >= 0 && index < gradients.Length ? gradients[index] : null;
      if (gradient == null)
        return;
      for (int i = 0; i < lut.Length; i++)
      {
        // The grey level is the channel average, from 0 to 255; an entry (30, 60, 90) gives 60 and
        // takes bytes 180, 181 and 182 of the gradient, so each gradient must hold at least 768
        // bytes.
        int level = (lut[i].R + lut[i].G + lut[i].B) / 3;
        lut[i] = new RasterColor(gradient[level * 3], gradient[level * 3 + 1], gradient[level * 3 + 2]);
      }
    }

    // Before the engine blends the fused images of a sub-cell, each gets its working copy.
    internal unsafe void RenderFusedImages(NativeMethods.tagANNOTATIONSTRUCT* pStruct)
    {
      foreach (MedicalViewerFusion fusion in _subCells[pStruct->CellIndex].Fusion)
      {
        // A copy is cloned only when none exists, so repeated render notices reuse the same copy
        // until FreeFusedImage releases it.
        if (fusion.FusedCopy == null && fusion.FusedImage != null)
          fusion.FusedCopy = fusion.FusedImage.Clone();
      }
    }

    // The engine is done with the fused images of a sub-cell; their working copies go.
    internal unsafe void FreeFusedImage(NativeMethods.tagANNOTATIONSTRUCT* pStruct)
    {
      foreach (MedicalViewerFusion fusion in _subCells[pStruct->CellIndex].Fusion)
      {
        PrivateUtilities.CallDispose(fusion.FusedCopy);
        // Setting the copy to null lets the next RenderFusedImages clone a fresh copy, and stops
        // the window-level callback from touching a disposed image.
        fusion.FusedCopy = null;
      }
    }

    // Shows a text window above (top) or below the spy glass, made on first use.
    internal unsafe void ShowSpyGlassText(ref MedicalViewerSpyGlassAccessories accessory, bool top, NativeMethods.tagANNOTATIONSTRUCT* pStruct)
    {
      if (accessory == null)
        accessory = new MedicalViewerSpyGlassAccessories(top);
      // The parent is set on every call, not only on creation, and the text is refreshed before
      // the window is shown.
      accessory.Parent = this;
      UpdateSpyGlassText(accessory, pStruct);
      accessory.Show();
    }

    // Moves the text with the glass: the zoom above it, the image position under it below.
    internal unsafe void UpdateSpyGlassText(MedicalViewerSpyGlassAccessories accessory, NativeMethods.tagANNOTATIONSTRUCT* pStruct)
    {
      if (accessory == null)
        return;
      accessory.X = pStruct->x;
      accessory.Y = pStruct->y;
      accessory.MagWidth = (int)pStruct->Width;
      accessory.MagHeight = (int)pStruct->Height;
      // The glass position is converted to image coordinates of the given cell; the bottom text
      // truncates them, so 12.7 shows as 12.
      PointF point = PointToImageF(pStruct->x, pStruct->y, pStruct->CellIndex);
      // The top text shows the stretch size as a percentage, for example a size of 200 gives "Zoom
      // 200%".
      accessory.SetText(accessory.IsTop ? string.Format("Zoom {0}%", pStruct->StretchSize) : string.Format("X = {0}, Y = {1}", (int)point.X, (int)point.Y));
    }

    // The container of a sub-cell takes the new size of its image, measured without the zoom.
    internal void UpdateContainer(AnnContainer container, int subCellIndex, int width, int height, float heightFactor, float widthFactor)
    {
      // The transform is set to identity so the image size converts to container units without
      // zoom or offset, and it is then restored so the current view does not change.
      LeadMatrix transform = container.Mapper.Transform;
      container.Mapper.UpdateTransform(LeadMatrix.Identity);
      container.Size = container.Mapper.SizeToContainerCoordinates(new LeadSizeD(width, height));
      container.Mapper.UpdateTransform(transform);
      UpdateFixedText(subCellIndex, false);
    }
    #endregion

    #region DrawAnnotationOverMagnifyGlass
    /// <summary>
    /// Renders a sub-cell's annotations into the magnifying glass's memory DC by temporarily
    /// swapping in a glass transform on the container's mapper. It returns 1.
    /// </summary>
    internal unsafe int DrawAnnotationOverMagnifyGlass(NativeMethods.tagANNOTATIONSTRUCT* pStruct)
    {
      IntPtr hMemDC = new IntPtr(pStruct->hMemDC);

      Graphics graphics = Graphics.FromHdc(hMemDC);

      double CellFactorHeight = pStruct->Height;
      double CellFactorWidth = pStruct->Width;
      int CellNewLocationOffsetX = (int)pStruct->NewLocationOffsetX;
      int CellNewLocationOffsetY = (int)pStruct->NewLocationOffsetY;

      int MovableWidth = pStruct->rcMove.right -
                         pStruct->rcMove.left;
      // Half the width of the movable rectangle centres the glass horizontally; the height is
      // halved later in the translation.
      MovableWidth = MovableWidth >> 1;

      int MovableHeight = pStruct->rcMove.bottom -
                          pStruct->rcMove.top;

      int MovableHeightTemp = MovableHeight;
      // An inverted rectangle gives a negative height, which is made positive here.
      if (MovableHeightTemp < 0)
        MovableHeight = MovableHeightTemp * -1;

      LeadMatrix savedTransform;
      LeadMatrix glassTransform;

      AnnContainer Container = _subCells[pStruct->CellIndex]._container;

      savedTransform = Container.Mapper.Transform.Clone();

      glassTransform = Container.Mapper.Transform.Clone();
      glassTransform.SetIdentity();

      // The cell factors are percentages, so 150 scales by 1.5.
      glassTransform.Scale((CellFactorHeight / 100), (CellFactorWidth / 100));

      int MoveSize = pStruct->StretchSize;

      int x = pStruct->x;
      int y = pStruct->y;

      float Factor = (float)(MoveSize) / 100;

      // The point is shifted by the cell offset, scaled by the stretch size and centred; for x =
      // 150, offset 50, stretch 200 and a rectangle 100 wide, the result is (100 × 2) + 50 = 250.
      glassTransform.Translate((((x - CellNewLocationOffsetX) * Factor) + (MovableWidth)),

                        (((y - CellNewLocationOffsetY) * Factor) + (MovableHeight >> 1)));

      Container.Mapper.UpdateTransform(glassTransform);

      int bottom = pStruct->rcDraw.bottom;
      int top = pStruct->rcDraw.top;

      // The draw rectangle's height is made positive in the same way as the movable height.
      int signedHeight = bottom - top;

      int height;
      if (signedHeight < 0)
        height = top - bottom;
      else
        height = signedHeight;



      int left = pStruct->rcDraw.left;
      int right = pStruct->rcDraw.right;

      int width = right - left;

      LeadRectD draw = LeadRectD.Create(left, top, width, height);

      RenderContainer(graphics, _renderingEngine, Container, draw);
      // Restoring the saved transform keeps the normal cell painting from using the glass mapping.
      Container.Mapper.UpdateTransform(savedTransform);

      PrivateUtilities.CallDispose(graphics);

      return 1;
    }
    #endregion ANNECB_DRAWMAGNIFYGLASS

    #region ANNECB_UPDATEPRESENTATIONIMAGEPERSPECTIVE
    /// <summary>
    /// Sets the given 1-based page and reaches each view perspective from top-left by a flip, a
    /// rotation, or both. TopLeft, and any value not listed, leave the page unchanged apart from
    /// selecting it.
    /// </summary>
    internal void ApplyImagePerspective(int page, uint uViewPerspective)
    {
      _image.Page = page;
      switch ((RasterViewPerspective)uViewPerspective)
      {
        case RasterViewPerspective.TopLeft:
          break;
        case RasterViewPerspective.TopRight:
          _image.FlipViewPerspective(false);
          _image.RotateViewPerspective(180);
          break;
        case RasterViewPerspective.BottomRight:
          _image.RotateViewPerspective(180);
          break;
        case RasterViewPerspective.BottomLeft:
          // BottomLeft needs only the flip, while BottomRight needs only the 180-degree rotation;
          // the other values combine these steps with 90 or 270 degrees.
          _image.FlipViewPerspective(false);
          break;
        case RasterViewPerspective.LeftTop:
          _image.FlipViewPerspective(false);
          _image.RotateViewPerspective(90);
          break;
        case RasterViewPerspective.RightTop:
          _image.RotateViewPerspective(90);
          break;
        case RasterViewPerspective.RightBottom:
          _image.FlipViewPerspective(false);
          _image.RotateViewPerspective(270);
          break;
        case RasterViewPerspective.LeftBottom:
          _image.RotateViewPerspective(270);
          break;
      }
    }
    #endregion

    #region ANNECB_REGIONPROCESS
    /// <summary>
    /// Copies a native region into the image region of sub-cell page nSubCellIndex + 1, using a
    /// top-left view transform, and returns 0 in every case.
    /// </summary>
    unsafe internal int DotNetCallBack(HRGN hRgn, _RGNXFORM* pRgnXForm, int nCellIndex, int nSubCellIndex,
                                       void* pUserData)
    {
      Region region = null;
      // A zero handle leaves region null, and the image region is then emptied below.
      if (hRgn != IntPtr.Zero)
      {
        region = Region.FromHrgn(hRgn);
      }

      RasterRegionXForm Xform = new RasterRegionXForm();
      Xform.ViewPerspective = RasterViewPerspective.TopLeft;

      int PageCache = Image.Page;

      Image.Page = nSubCellIndex + 1;

      // Set mode replaces any region that the page already had instead of combining with it.
      Leadtools.Drawing.RasterRegionConverter.AddRegionToRegion(Image, Xform, region, RasterRegionCombineMode.Set);
      if (region != null)
        region.Dispose();

      if (hRgn == IntPtr.Zero)
      {
        Image.MakeRegionEmpty();
      }

      // The page that was current before the call is restored, so later painting uses the same
      // page.
      Image.Page = PageCache;

      return 0;
    }
    #endregion

    #region ExternalDataRequestCallBacks
    /// <summary>
    /// Builds the 3D source from the host in low-memory mode through a Begin, per-slice AddFrame
    /// and End sequence of Data3DRequested events. With 3 slices this gives 5 Data3DRequested
    /// raises and 3 Data3DFrameRequested raises.
    /// </summary>
    internal unsafe int Request3DFrameCallback(tagDATA3DINFORMATION* pInfo3D, void* pRequest3DDataUserData)
    {
      MedicalViewerData3DRequestedEventArgs Event3D = new MedicalViewerData3DRequestedEventArgs(this, (MedicalViewer3DRequestedInformationType)((*pInfo3D).Type));
      Event3D._createdInternally = true;

      // -2000 means no Data3DRequested handler is attached and -2001 means no frame handler is
      // attached; both checks come before any event is raised.
      if (_data3DRequestedSubclassed == 0)
        return -2000;

      if (this._data3DFrameRequestedSubclassed == 0)
        return -2001;

      Event3D._source = _source;
      // An existing source skips the whole sequence and the method returns 1.
      if (Event3D._source == null)
      {
        Type cellType = this.GetType();

        // Only these two exact types run the sequence; derived cell types skip it and return 1.
        if ((typeof(MedicalViewerCell) == cellType) ||
            (typeof(MedicalViewerMultiCell) == cellType))
        {
          Event3D.LowMemoryUsageState = MedicalViewerLowMemoryUsageState.Begin;
          raise_Data3DRequested(this, Event3D);

          // If Begin fails, any source the handler set on the arguments is disposed and the
          // handler's error code is returned.
          if (!Event3D.Succeed)
          {
            if (Event3D._source != null)
            {
              PrivateUtilities.CallDispose((IDisposable)Event3D._source);
              Event3D._source = null;
            }

            return Event3D.error;
          }

          _source = Event3D._source;
          Event3D._informationType = MedicalViewer3DRequestedInformationType.RequestFrame;
          Event3D.LowMemoryUsageState = MedicalViewerLowMemoryUsageState.AddFrame;
          int nSliceIndex;
          for (nSliceIndex = 0; nSliceIndex < (*pInfo3D).nSlices; nSliceIndex++)
          {
            MedicalViewer3DFrameRequestedEventArgs frameEvent = new MedicalViewer3DFrameRequestedEventArgs(nSliceIndex);
            frameEvent.ImageIndex = nSliceIndex;

            raise_Data3DFrameRequested(this, frameEvent);

            // Each slice image comes from the frame event and is handed to Data3DRequested under
            // the AddFrame state.
            Event3D.Image = frameEvent.Image;

            Event3D.ImageIndex = nSliceIndex;

            // Succeed is reset before every slice, so a handler must set it each time or the
            // sequence stops.
            Event3D.Succeed = false;
            raise_Data3DRequested(this, Event3D);

            // The slice image is disposed right after the handler returns, so a handler that needs
            // the pixels must copy them.
            if (Event3D.Image != null)
              Event3D.Image.Dispose();

            if (!Event3D.Succeed)
            {
              // A failed slice disposes the partly built source and clears the field, so the next
              // request starts again from Begin.
              if (_source != null)
              {
                PrivateUtilities.CallDispose((IDisposable)_source);
                _source = null;
              }
              return Event3D.error;
            }
          }
          Event3D._informationType = MedicalViewer3DRequestedInformationType.Create3DObject;
          Event3D.LowMemoryUsageState = MedicalViewerLowMemoryUsageState.End;
          raise_Data3DRequested(this, Event3D);

          if (!Event3D.Succeed)
          {
            if (_source != null)
            {
              PrivateUtilities.CallDispose((IDisposable)_source);
              _source = null;
            }
            return Event3D.error;
          }
          _source = Event3D._source;

          // A successful End that still leaves no source returns -1.
          if (_source == null)
            return -1;
        }
      }
      return 1;
    }


    /// <summary>
    /// Forwards one engine query as a Data3DRequested event, then writes the handler's answer back
    /// into the native structure. It returns 1.
    /// </summary>
    internal unsafe int Request3DDataCallback(tagDATA3DINFORMATION* pInfo3D, void* pRequest3DDataUserData)
    {
      MedicalViewerData3DRequestedEventArgs Event3D = new MedicalViewerData3DRequestedEventArgs(this, (MedicalViewer3DRequestedInformationType)((*pInfo3D).Type));
      Event3D._createdInternally = true;
      Event3D.ReferenceLineIndex = (*pInfo3D).nReferenceLinesIndex;

      Event3D._source = _source;

      switch (((MedicalViewer3DRequestedInformationType)((*pInfo3D).Type)))
      {
        // Volume, reference-line and 3D-perspective queries go to the MPR cell's 3D holder, so for
        // these types the cell must be a MedicalViewerMPRCell or the cast throws.
        case MedicalViewer3DRequestedInformationType.VolumeSliceBestFit:
        case MedicalViewer3DRequestedInformationType.VolumeGetReferenceLine:
        case MedicalViewer3DRequestedInformationType.VolumeGetProjectionLines:
        case MedicalViewer3DRequestedInformationType.VolumeCenterReferenceLineAt3DPoint:
        case MedicalViewer3DRequestedInformationType.VolumeGetSliceThickness:
        case MedicalViewer3DRequestedInformationType.VolumeGetSlicesInformation:
        case MedicalViewer3DRequestedInformationType.Get3DPerspective:
          Event3D._source = ((MedicalViewerMPRCell)this).Control3DHolder;

          Event3D.uMPRType = (*pInfo3D).uMPR;
          break;
        case MedicalViewer3DRequestedInformationType.Set3DPerspective:
          Event3D._source = _source;
          // A non-zero PrintMode asks the handler to update the scroll position when the
          // perspective is set.
          Event3D._updateScroll = (*pInfo3D).PrintMode != 0;
          break;
        case MedicalViewer3DRequestedInformationType.GetCross3DPoint:
          break;
        case MedicalViewer3DRequestedInformationType.Get3DOprAndPresetsFileNames:
          break;
        case MedicalViewer3DRequestedInformationType.Use3DOpr:
          break;
        case MedicalViewer3DRequestedInformationType.VolumeGetSlicesLocationAndVector:
          Event3D._source = _source;
          break;
        case MedicalViewer3DRequestedInformationType.Use3DPreset:
          Event3D._source = _source;
          break;
        case MedicalViewer3DRequestedInformationType.Create3DObject:
          break;
        case MedicalViewer3DRequestedInformationType.InitD3DDevice:
          break;
        case MedicalViewer3DRequestedInformationType.Draw3DObject:
          break;
        case MedicalViewer3DRequestedInformationType.RequestFrame:
          break;
        case MedicalViewer3DRequestedInformationType.SaveCurrent3DObject:
          break;
        case MedicalViewer3DRequestedInformationType.RestoreCurrent3DObject:
          break;
        case MedicalViewer3DRequestedInformationType.UpdateVirtualCamera:
          break;
        case MedicalViewer3DRequestedInformationType.Continue3DAnimation:
          break;
        case MedicalViewer3DRequestedInformationType.Get3DRotationParameters:
          break;
      }
      raise_Data3DRequested(this, Event3D);

      switch ((MedicalViewer3DRequestedInformationType)((*pInfo3D).Type))
      {
        case MedicalViewer3DRequestedInformationType.GetReferenceLineExistence:
          (*pInfo3D).ReferenceLineExistence = (Event3D.Exist) ? 1 : 0;
          break;
        case MedicalViewer3DRequestedInformationType.Create3DCouple:
          (*pInfo3D).pRCell = new System.IntPtr(Event3D._cell1.Handle.ToPointer());
          (*pInfo3D).pScell = new System.IntPtr(Event3D._cell2.Handle.ToPointer());
          break;
      }
      return 1;
    }
    #endregion
    #endregion
  }
}

// Plain stand-in for the native display engine, written for this project: the cell functions.
// Setters store what the getters read back; EnginePaint.cs draws the stored state.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Leadtools;
using Leadtools.MedicalViewer;

internal partial class NativeMethods
{
    /****************************************************************/
    /* Image Frames                                                 */
    /****************************************************************/

    // The frames of a bitmap list are the pages of the cell's image, which holds that list.
    static unsafe int EngineFramesOf(HWND__* hWnd, HBITMAPLIST__* hList)
    {
        MedicalViewerBaseCell cell = EngineCellControl(hWnd);
        return hList == null || cell == null || cell._image == null ? 0 : cell._image.PageCount;
    }

    // A new image starts at its first frame with the window level over the whole range of its
    // values; the engine has not levelled any of its frames yet.
    internal static unsafe partial void AddCellNewImageData(HWND__* p0, HBITMAPLIST__* p1)
    {
        EngineCell cell = EngineCellOf(p0);
        bool added = cell.BitmapList != (IntPtr)p1;
        cell.BitmapList = (IntPtr)p1;
        cell.FrameCount = EngineFramesOf(p0, p1);
        byte* bitmap = stackalloc byte[216];
        if (!added || !EngineFrameBitmap(cell, 0, bitmap))
            return;
        cell.Originals.Clear();
        cell.FirstFrame = cell.ActiveSubCell = 0;
        foreach (EngineSubCell subCell in cell.SubCells.Values)
            EngineWholeRange(subCell, bitmap);
        EngineReadRegions(p0, -1);
    }

    // The window level over the whole range of the frame's values.
    static unsafe void EngineWholeRange(EngineSubCell subCell, byte* bitmap)
    {
        int range = 1 << Math.Min(((int*)bitmap)[3], 16);
        subCell.Width = subCell.DefaultWidth = range;
        subCell.Center = subCell.DefaultCenter = range / 2;
    }

    internal static unsafe partial int L_DispContainerSetCellBitmapList(HWND__* p0, HBITMAPLIST__* p1, int p2, uint p3)
    {
        AddCellNewImageData(p0, p1);
        return EngineInvalidate(p0);
    }

    internal static unsafe partial void UpdateImage(HWND__* p0, int p1, HBITMAPLIST__* p2) => AddCellNewImageData(p0, p2);

    internal static unsafe partial void AddCellNewImageData_LowMemory(HWND__* p0, int p1) => EngineCellOf(p0).FrameCount = p1;

    internal static unsafe partial void AddEmptyImage(HWND__* p0)
    {
        EngineCell cell = EngineCellOf(p0);
        cell.BitmapList = IntPtr.Zero;
        cell.FrameCount = 0;
    }

    internal static unsafe partial int GetFramesCount(HWND__* p0, int p1) => EngineCellOf(p0).FrameCount;

    // p1 is the pages-changed action of the image, p3 the number of pages it concerns.
    internal static unsafe partial int UpdateCellData(HWND__* p0, int p1, int p2, int p3)
    {
        EngineCell cell = EngineCellOf(p0);
        if (p1 == (int)RasterImagePagesChangedAction.Added)
            cell.FrameCount += p3;
        else if (p1 == (int)RasterImagePagesChangedAction.Removed)
            cell.FrameCount = Math.Max(0, cell.FrameCount - p3);
        return 1;
    }

    internal static unsafe partial int L_DispContainerIsFrameLoaded(HWND__* p0, int p1)
    {
        EngineCell cell = EngineCellOf(p0);
        return p1 >= 0 && p1 < cell.FrameCount && (cell.Loaded == null || cell.Loaded.Contains(p1)) ? 1 : 0;
    }

    // Low memory usage: the cell has p2 frames and holds none of them; the frames it shows are
    // asked for through the low memory callback and arrive through SetRequestedImage.
    internal static unsafe partial int L_DispContainerEnableCellLowMemoryUsage(HWND__* p0, int p1, int p2, tagDISPCONTAINERBITMAPINFO* p3, uint p4)
    {
        EngineCell cell = EngineCellOf(p0);
        cell.FrameCount = p2;
        cell.Loaded = new System.Collections.Generic.HashSet<int>();
        cell.Requested = new System.Collections.Generic.HashSet<int>();
        cell.ViewerLowMemory = false;
        return EngineInvalidate(p0);
    }

    // p1 holds p3 bitmap structs of 216 bytes, the frames p2[i].
    internal static unsafe partial int L_DispContainerSetRequestedImage(HWND__* p0, _BITMAPHANDLE* p1, int* p2, int p3, uint p4)
    {
        EngineCell cell = EngineCellOf(p0);
        for (int i = 0; i < p3; i++)
        {
            EngineKeepSentFrame(cell, p2[i], (byte*)p1 + 216 * i);
            cell.Loaded?.Add(p2[i]);
        }
        EngineFramesLoaded(p0, p2, p3);
        return EngineInvalidate(p0);
    }

    // A thumbnail stands for its frame until the frame itself arrives; the frame is still not loaded.
    internal static unsafe partial int SetRequestedFrameThumbnail(HWND__* p0, _BITMAPHANDLE* p1, int p2, int p3, int p4)
    {
        EngineCell cell = EngineCellOf(p0);
        if (cell.Loaded == null || !cell.Loaded.Contains(p2))
            EngineKeepSentFrame(cell, p2, (byte*)p1);
        return EngineInvalidate(p0);
    }

    // The engine keeps a copy of a sent frame. A cell that has no window level yet takes the whole
    // range of the frame's values.
    static unsafe void EngineKeepSentFrame(EngineCell cell, int frame, byte* bitmap)
    {
        Leadtools.RasterImage previous;
        if (cell.Sent.TryGetValue(frame, out previous))
            previous.Dispose();
        cell.Sent[frame] = RasterImage.CreateFromBitmapHandle((IntPtr)bitmap, false);
        foreach (EngineSubCell subCell in cell.SubCells.Values)
            if (subCell.Width == 0)
                EngineWholeRange(subCell, bitmap);
    }

    // The text shown where a sub-cell has no image.
    internal static unsafe partial int L_DispContainerSetErrorText(HWND__* p0, int p1, char* p2, uint p3)
    {
        EngineCellOf(p0).NoImageText = Marshal.PtrToStringAuto((IntPtr)p2);
        return EngineInvalidate(p0);
    }

    // The value of pixel (p2, p3) of the sub-cell's frame as it was before the engine levelled it
    // (a colour pixel as 0x00BBGGRR).
    internal static unsafe partial int GetGrayBitmapPixelColor(HWND__* p0, int p1, int p2, int p3)
    {
        EngineCell cell = EngineCellOf(p0);
        int frame = p1 < 0 ? cell.ActiveSubCell : p1;
        byte* bitmap = stackalloc byte[216];
        int* f = (int*)bitmap;
        if (!EngineFrameBitmap(cell, frame, bitmap) || p2 < 0 || p3 < 0 || p2 >= f[1] || p3 >= f[2])
            return 0;
        int bytes = (f[3] + 7) / 8, offset = p3 * f[4] + p2 * bytes;
        byte[] original;
        byte[] pixel = new byte[bytes];
        if (cell.Originals.TryGetValue(frame, out original))
            Array.Copy(original, offset, pixel, 0, bytes);
        else
            System.Runtime.InteropServices.Marshal.Copy(*(IntPtr*)(bitmap + 32) + offset, pixel, 0, bytes);
        return bytes == 1 ? pixel[0] : bytes == 2 ? pixel[0] | pixel[1] << 8 : pixel[2] | pixel[1] << 8 | pixel[0] << 16;
    }

    // The sub-cells in view are the frames from the first shown one, one a slot.
    internal static unsafe partial int SubCellVisible(HWND__* p0, int p1)
    {
        EngineCell cell = EngineCellOf(p0);
        return p1 >= cell.FirstFrame && p1 < cell.FirstFrame + EngineSlotCount(EngineCellControl(p0)) && p1 < Math.Max(1, cell.FrameCount) ? 1 : 0;
    }

    internal static unsafe partial int L_DispContainerGetActiveSubCell(HWND__* p0, int* p1, uint p2)
    {
        *p1 = EngineCellOf(p0).ActiveSubCell;
        return 1;
    }

    internal static unsafe partial void SetActiveSubCellIndex(HWND__* p0, int p1, int p2, int p3, int p4) => EngineSetActiveSubCell(p0, p1);

    internal static unsafe partial void RecalculateCellImageDimensions(HWND__* p0) => EngineInvalidate(p0);

    // Low memory usage: the cell drops the frames it was sent and asks again for those it shows.
    internal static unsafe partial void FreeEveryThingAndRequestNewFrames(HWND__* p0)
    {
        EngineCell cell = EngineCellOf(p0);
        foreach (Leadtools.RasterImage frame in cell.Sent.Values)
            frame.Dispose();
        cell.Sent.Clear();
        cell.Loaded?.Clear();
        cell.Requested?.Clear();
        EngineInvalidate(p0);
    }

    internal static unsafe partial int UpdateViewPerspectiveData(HWND__* p0, int p1) => 1;

    /****************************************************************/
    /* Repaint                                                      */
    /****************************************************************/

    internal static unsafe partial void RepaintCell(HWND__* p0, int p1) => EngineInvalidate(p0);

    internal static unsafe partial void RepaintSubCell(HWND__* p0, int p1) => EngineInvalidate(p0);

    internal static unsafe partial int L_DispContainerRepaintCell(HWND__* p0, uint p1) => EngineInvalidate(p0);

    internal static unsafe partial int L_DispContainerUpdateCellView(HWND__* p0, uint p1) => EngineInvalidate(p0);

    // Returns the lock it replaces, so RenableRepaint can put it back.
    internal static unsafe partial int DisableRepaint(HWND__* p0)
    {
        EngineCell cell = EngineCellOf(p0);
        int previous = cell.RepaintLock;
        cell.RepaintLock = 1;
        return previous;
    }

    internal static unsafe partial int RenableRepaint(HWND__* p0, int p1)
    {
        EngineCellOf(p0).RepaintLock = p1;
        return EngineInvalidate(p0);
    }

    /****************************************************************/
    /* Window Level                                                 */
    /****************************************************************/

    static void EngineSetWindowLevel(EngineSubCell subCell, int width, int center)
    {
        if (subCell.BoundsEnabled != 0)
        {
            width = Math.Min(Math.Max(width, subCell.MinimumWidth), subCell.MaximumWidth);
            center = Math.Min(Math.Max(center, subCell.MinimumCenter), subCell.MaximumCenter);
        }
        subCell.Width = width;
        subCell.Center = center;
    }

    internal static unsafe partial int L_DispContainerSetCellWidthCenter(HWND__* p0, int p1, int p2, int p3)
    {
        foreach (EngineSubCell subCell in EngineCellOf(p0).Targets(p1))
            EngineSetWindowLevel(subCell, p2, p3);
        EngineApplyWindowLevel(p0, p1);
        return EngineInvalidate(p0);
    }

    internal static unsafe partial int L_DispContainerGetCellWidthCenter(HWND__* p0, int p1, int* p2, int* p3)
    {
        EngineSubCell subCell = EngineCellOf(p0).SubCell(p1);
        *p2 = subCell.Width;
        *p3 = subCell.Center;
        return 1;
    }

    internal static unsafe partial int L_DispContainerSetDefaultWindowLevelValues(HWND__* p0, int p1, int p2, int p3, uint p4)
    {
        foreach (EngineSubCell subCell in EngineCellOf(p0).Targets(p1))
        {
            subCell.DefaultWidth = p2;
            subCell.DefaultCenter = p3;
        }
        return 1;
    }

    internal static unsafe partial int L_DispContainerResetWindowLevelValues(HWND__* p0, int p1, uint p2)
    {
        foreach (EngineSubCell subCell in EngineCellOf(p0).Targets(p1))
            EngineSetWindowLevel(subCell, subCell.DefaultWidth, subCell.DefaultCenter);
        EngineApplyWindowLevel(p0, p1);
        return EngineInvalidate(p0);
    }

    // p2 switches the bounds on (1) or off (0).
    internal static unsafe partial int L_DispContainerSetWindowLevelBounds(HWND__* p0, int p1, int p2, int p3, int p4, int p5, int p6)
    {
        foreach (EngineSubCell subCell in EngineCellOf(p0).Targets(p1))
        {
            subCell.BoundsEnabled = p2;
            subCell.MinimumCenter = p3;
            subCell.MaximumCenter = p4;
            subCell.MinimumWidth = p5;
            subCell.MaximumWidth = p6;
            if (p2 != 0)
                EngineSetWindowLevel(subCell, subCell.Width, subCell.Center);
        }
        return 1;
    }

    internal static unsafe partial void ApplyWindowLevelEffect(HWND__* p0) => EngineInvalidate(p0);

    // The sub-cell is levelled again, with the palette it may have been given.
    internal static unsafe partial void RepaintCellAndApplyWindowLevel(HWND__* p0, int p1)
    {
        EngineApplyWindowLevel(p0, p1);
        EngineInvalidate(p0);
    }

    /****************************************************************/
    /* Scale, Offset, Rulers, Calibration                           */
    /****************************************************************/

    // Changes the sub-cells an index addresses (-1 all) and draws the cell again.
    static unsafe int EngineSetSubCells(HWND__* hWnd, int index, Action<EngineSubCell> set)
    {
        foreach (EngineSubCell subCell in EngineCellOf(hWnd).Targets(index))
            set(subCell);
        return EngineInvalidate(hWnd);
    }

    internal static unsafe partial int L_DispContainerSetCellScale(HWND__* p0, int p1, double p2, uint p3) => EngineSetSubCells(p0, p1, subCell => subCell.Scale = p2);

    // A cell whose image is fitted to it takes no scale mode (0); the stand-in draws every frame fitted.
    internal static unsafe partial int L_DispContainerSetCellScaleMode(HWND__* p0, int p1, uint p2, uint p3)
    {
        MedicalViewerBaseCell control = EngineCellControl(p0);
        return control != null && control.FitImageToCell ? 0 : 1;
    }

    internal static unsafe partial int L_DispContainerSetCellOffset(HWND__* p0, int p1, double p2, double p3) => EngineSetSubCells(p0, p1, subCell =>
    {
        subCell.OffsetX = p2;
        subCell.OffsetY = p3;
    });

    internal static unsafe partial int L_DispContainerGetCellOffset(HWND__* p0, int p1, double* p2, double* p3)
    {
        EngineSubCell subCell = EngineCellOf(p0).SubCell(p1);
        *p2 = subCell.OffsetX;
        *p3 = subCell.OffsetY;
        return 1;
    }

    // The frame's display scale in percent.
    internal static unsafe partial double GetImageScale(HWND__* p0, int p1) => EngineDisplayScale(p0, p1) * 100;

    internal static unsafe partial int L_DispContainerGetCellScale(HWND__* p0, int p1, double* p2, uint p3)
    {
        *p2 = EngineCellOf(p0).SubCell(p1).Scale;
        return 1;
    }

    // The client rectangle the frame of a sub-cell covers (empty when it is not shown).
    internal static unsafe partial int L_DispContainerGetDisplayRectangle(HWND__* p0, int p1, tagRECT* p2, uint p3)
    {
        EngineCell cell = EngineCellOf(p0);
        using (System.Drawing.Drawing2D.Matrix matrix = EngineMatrixOf(p0, p1))
            *p2 = EngineRect(EngineImageBounds(cell, p1 < 0 ? cell.ActiveSubCell : p1, matrix));
        return 1;
    }

    internal static unsafe partial float GetBitmapDisplayRatio(HWND__* p0) => (float)EngineDisplayScale(p0, -2);

    internal static unsafe partial void SetRulerMeasurment(HWND__* p0, int p1, float p2, float p3)
    {
        foreach (EngineSubCell subCell in EngineCellOf(p0).Targets(p1))
        {
            subCell.DpiX = p2;
            subCell.DpiY = p3;
        }
    }

    // A sub-cell's resolution in pixels per inch: the one calibrated or set, else (0) the image's.
    // The replacement images carry no resolution: theirs is 96, as the annotation containers take.
    static PointF EngineDpi(EngineSubCell subCell) => new PointF(subCell.DpiX > 0 ? subCell.DpiX : 96, subCell.DpiY > 0 ? subCell.DpiY : 96);

    internal static unsafe partial void GetRulerMeasurment(HWND__* p0, int p1, float* p2, float* p3)
    {
        PointF dpi = EngineDpi(EngineCellOf(p0).SubCell(p1));
        *p2 = dpi.X;
        *p3 = dpi.Y;
    }

    // The ruler runs along the cell: 0 the vertical ruler, 1 the horizontal one, in pixels.
    internal static unsafe partial int L_DispContainerGetRulerLength(HWND__* p0, int p1)
    {
        MedicalViewerBaseCell cell = EngineCellControl(p0);
        return cell == null ? 0 : p1 == 0 ? cell.ClientSize.Height : cell.ClientSize.Width;
    }

    // The cell is drawn again with the new ruler unit (p1, a MedicalViewerMeasurementUnit, in which
    // its rulers measure) or scale tag type; a unit it does not know is an invalid parameter (-13).
    internal static unsafe partial int L_DispContainerSetRulerUnit(HWND__* p0, uint p1, uint p2)
    {
        if (p1 >= _engineUnitsPerInch.Length)
            return -13;
        EngineCellOf(p0).RulerUnit = p1;
        return EngineInvalidate(p0);
    }

    internal static unsafe partial int L_DispContainerSetScaleTagType(HWND__* p0, uint p1) => EngineInvalidate(p0);

    // MedicalViewerMeasurementUnit's units in an inch.
    static readonly double[] _engineUnitsPerInch = { 1, 1 / 12.0, 25400, 25.4, 2.54, 0.0254 };

    // A length p2 (unit p3) as measured on the sub-cells' frames is really p4 (unit p5): their
    // resolution on the axes p6 (0 both, 1 x, 2 y) is scaled by the measured over the real length.
    internal static unsafe partial int L_DispContainerCalibrateCell(HWND__* p0, int p1, double p2, uint p3, double p4, uint p5, uint p6)
    {
        double ratio = p2 / _engineUnitsPerInch[p3] / (p4 / _engineUnitsPerInch[p5]);
        foreach (EngineSubCell subCell in EngineCellOf(p0).Targets(p1))
        {
            PointF dpi = EngineDpi(subCell);
            if (p6 != 2)
                subCell.DpiX = (float)(dpi.X * ratio);
            if (p6 != 1)
                subCell.DpiY = (float)(dpi.Y * ratio);
        }
        return EngineInvalidate(p0);
    }

    // Zooms the sub-cells that are not frozen by factor about the client point (x, y), moving that
    // point to (toX, toY).
    static unsafe void EngineZoom(HWND__* hWnd, double factor, int x, int y, int toX, int toY)
    {
        EngineCell cell = EngineCellOf(hWnd);
        MedicalViewerBaseCell control = EngineCellControl(hWnd);
        int frame = GetSubCellIndex(hWnd, x, y);
        if (control == null || frame == -1)
            return;
        Rectangle slot = EngineSlot(control, frame - cell.FirstFrame);
        EngineSubCell subCell = cell.SubCell(frame);
        double centerX = slot.X + slot.Width / 2.0, centerY = slot.Y + slot.Height / 2.0, scale = subCell.Scale * factor;
        double offsetX = toX - centerX - factor * (x - centerX - subCell.OffsetX), offsetY = toY - centerY - factor * (y - centerY - subCell.OffsetY);
        foreach (int index in EngineUnfrozen(cell, -1))
        {
            L_DispContainerSetCellScale(hWnd, index, scale, 0);
            L_DispContainerSetCellOffset(hWnd, index, offsetX, offsetY);
        }
    }

    // The rectangle (p1, p3)-(p2, p4) fills its sub-cell.
    internal static unsafe partial int API_ZoomToRectangle(HWND__* p0, int p1, int p2, int p3, int p4)
    {
        MedicalViewerBaseCell control = EngineCellControl(p0);
        int x = (p1 + p2) / 2, y = (p3 + p4) / 2, frame = GetSubCellIndex(p0, x, y);
        if (control == null || frame == -1 || p1 == p2 || p3 == p4)
            return 1;
        Rectangle slot = EngineSlot(control, frame - EngineCellOf(p0).FirstFrame);
        EngineZoom(p0, Math.Min(slot.Width / (double)Math.Abs(p2 - p1), slot.Height / (double)Math.Abs(p4 - p3)), x, y, slot.X + slot.Width / 2, slot.Y + slot.Height / 2);
        return 1;
    }

    // A click zooms in twice (p2 1) or out by half (p2 0) about the point in p1 (lParam form).
    internal static unsafe partial int API_ZoomOnClick(HWND__* p0, int p1, int p2, int p3)
    {
        EngineZoom(p0, p2 != 0 ? 2.0 : 0.5, (short)p1, (short)(p1 >> 16), (short)p1, (short)(p1 >> 16));
        return 1;
    }

    /****************************************************************/
    /* Flip, Reverse, Invert, Rotate                                */
    /****************************************************************/

    // A flip or reverse mirrors the shown image on the screen, as the annotations are mirrored: a
    // mirror after a turn is the mirror before the opposite turn, so the rotation turns back.
    internal static unsafe partial int L_DispContainerFlipBitmap(HWND__* p0, int p1, uint p2) => EngineSetSubCells(p0, p1, subCell =>
    {
        subCell.Flipped = !subCell.Flipped;
        subCell.Rotation = (360 - subCell.Rotation) % 360;
    });

    internal static unsafe partial int L_DispContainerReverseBitmap(HWND__* p0, int p1, uint p2) => EngineSetSubCells(p0, p1, subCell =>
    {
        subCell.Reversed = !subCell.Reversed;
        subCell.Rotation = (360 - subCell.Rotation) % 360;
    });

    internal static unsafe partial int L_DispContainerInvertBitmap(HWND__* p0, int p1, uint p2) => EngineSetSubCells(p0, p1, subCell => subCell.Inverted = !subCell.Inverted);

    internal static unsafe partial int L_DispContainerIsBitmapFlipped(HWND__* p0, int p1, uint p2) => EngineCellOf(p0).SubCell(p1).Flipped ? 1 : 0;

    internal static unsafe partial int L_DispContainerIsBitmapReversed(HWND__* p0, int p1, uint p2) => EngineCellOf(p0).SubCell(p1).Reversed ? 1 : 0;

    internal static unsafe partial int L_DispContainerIsBitmapInverted(HWND__* p0, int p1, uint p2) => EngineCellOf(p0).SubCell(p1).Inverted ? 1 : 0;

    internal static unsafe partial int L_DispContainerRotateBitmapPerspective(HWND__* p0, int p1, int p2, uint p3) => EngineSetSubCells(p0, p1, subCell => subCell.Rotation = ((subCell.Rotation + p2) % 360 + 360) % 360);

    // The orientation labels follow the image; they are drawn with it.
    internal static unsafe partial int L_FlipLabels(HWND__* p0) => 1;

    internal static unsafe partial int L_ReverseLabels(HWND__* p0) => 1;

    internal static unsafe partial int L_RotateLabels(HWND__* p0) => 1;

    internal static unsafe partial int L_DispContainerFlipOrientation(HWND__* p0, int p1) => 1;

    internal static unsafe partial int L_DispContainerReverseOrientation(HWND__* p0, int p1) => 1;

    internal static unsafe partial int L_DispContainerRotateOrientation(HWND__* p0, int p1, int p2) => 1;

    // p8 is the pixel spacing of the image, which L_GetPixelSpacing gives back for both axes.
    internal static unsafe partial void APISetOrientationAndMeasurement(HWND__* p0, int p1, uint p2, uint p3, uint p4, uint p5, uint p6, uint p7, float p8) => EngineCellOf(p0).PixelSpacing = p8;

    internal static unsafe partial int L_GetPixelSpacing(HWND__* p0, double* p1, double* p2)
    {
        *p1 = *p2 = EngineCellOf(p0).PixelSpacing;
        return 1;
    }

    /****************************************************************/
    /* Sub-cells, Regions                                           */
    /****************************************************************/

    internal static unsafe partial int L_DispContainerFreezeSubCell(HWND__* p0, int p1, int p2, uint p3)
    {
        foreach (EngineSubCell subCell in EngineCellOf(p0).Targets(p1))
            subCell.Frozen = p2 != 0;
        return 1;
    }

    internal static unsafe partial int L_DispContainerIsSubCellFrozen(HWND__* p0, int p1, uint p2) => EngineCellOf(p0).SubCell(p1).Frozen ? 1 : 0;

    internal static unsafe partial int IsRegionExist(HWND__* p0, int p1) => EngineCellOf(p0).SubCell(p1).Region != null ? 1 : 0;

    // The frames (-1 all) that have a region are each handed a null region through the cell's
    // region callback, which empties the region of the frame's page.
    internal static unsafe partial int L_DispContainerRemoveBitmapRegion(HWND__* p0, int p1, uint p2)
    {
        EngineCell cell = EngineCellOf(p0);
        EngineCallBack callBack = EngineCallBackOf((IntPtr)p0, nameof(MedicalViewerCell_DotNetCallBack));
        foreach (int frame in EngineFramesAddressed(cell, p1))
            if (cell.SubCell(frame).Region != null && callBack != null)
                ((delegate*<HRGN__*, _RGNXFORM*, int, int, void*, int>)callBack.Function)(null, null, EngineCellIndex(EngineCellControl(p0)), frame, (void*)callBack.UserData);
        EngineReadRegions(p0, p1);
        return 1;
    }

    internal static unsafe partial void RecalcalculateRegionCount(HWND__* p0) => EngineReadRegions(p0, -1);

    // The frames a sub-cell index stands for: -1 all of them, below -1 the active one.
    static System.Collections.Generic.IEnumerable<int> EngineFramesAddressed(EngineCell cell, int index)
    {
        int first = index == -1 ? 0 : index < -1 ? cell.ActiveSubCell : index;
        for (int frame = first; frame < (index == -1 ? cell.FrameCount : first + 1); frame++)
            yield return frame;
    }

    // The engine reads the region of each frame (-1 all) from the frame's page, and draws it.
    static unsafe void EngineReadRegions(HWND__* hWnd, int index)
    {
        EngineCell cell = EngineCellOf(hWnd);
        byte* bitmap = stackalloc byte[216];
        foreach (int frame in EngineFramesAddressed(cell, index))
        {
            EngineSubCell subCell = cell.SubCell(frame);
            HRGN__* hRgn = null;
            subCell.Region?.Dispose();
            subCell.Region = null;
            if (EngineFrameBitmap(cell, frame, bitmap) && L_GetBitmapRgnHandle((_BITMAPHANDLE*)bitmap, null, &hRgn) == 1 && hRgn != null)
            {
                subCell.Region = Region.FromHrgn((IntPtr)hRgn);
                subCell.Region.ReleaseHrgn((IntPtr)hRgn);
            }
        }
        EngineInvalidate(hWnd);
    }

    // The sub-cells fill the cell in a rows x columns grid, each showing the frame of its slot;
    // -1 is outside the cell or a slot past the last frame.
    internal static unsafe partial int GetSubCellIndex(HWND__* p0, int p1, int p2)
    {
        MedicalViewerBaseCell cell = EngineCellControl(p0);
        if (cell == null || !cell.ClientRectangle.Contains(p1, p2))
            return -1;
        int rows = Math.Max(1, cell._rows), columns = Math.Max(1, cell._columns);
        EngineCell state = EngineCellOf(p0);
        int frame = state.FirstFrame + p2 * rows / cell.ClientSize.Height * columns + p1 * columns / cell.ClientSize.Width;
        return state.FrameCount > 0 && frame >= state.FrameCount ? -1 : frame;
    }

    internal static unsafe partial int GetSubCell(HWND__* p0, int p1, int p2) => GetSubCellIndex(p0, p1, p2);

    // A derivative cell is one made from another cell's cut line.
    internal static unsafe partial int L_DispContainerIsDerivative(HWND__* p0, uint p1) => (EngineCellControl(p0) as MedicalViewerCell)?.Derivative == true ? 1 : 0;

    /****************************************************************/
    /* Animation                                                    */
    /****************************************************************/

    // Cine: a timer shows the frames from p1, p2 of them (0 to the last one), one every 100 ms.
    internal static unsafe partial int L_DispContainerStartAnimation(HWND__* p0, int p1, int p2, int p3, uint p4)
    {
        EngineCell cell = EngineCellOf(p0);
        cell.Animated = true;
        cell.AnimationStart = p1;
        cell.AnimationCount = p2;
        if (cell.Timer == null)
        {
            IntPtr hWnd = (IntPtr)p0;
            cell.Timer = new System.Windows.Forms.Timer { Interval = 100 };
            cell.Timer.Tick += (sender, e) => EngineAnimate(hWnd);
        }
        cell.Timer.Start();
        EngineAnimationCallBack(p0, nameof(MedicalViewerCell_AnimationStartedCallBack));
        return 1;
    }

    static unsafe void EngineAnimate(IntPtr hWnd)
    {
        EngineCell cell = EngineCellOf((HWND__*)hWnd);
        int count = cell.AnimationCount > 0 ? Math.Min(cell.AnimationCount, cell.FrameCount - cell.AnimationStart) : cell.FrameCount - cell.AnimationStart;
        if (EngineCellControl((HWND__*)hWnd) == null)
            cell.Timer.Stop();
        else if (count > 0)
            EngineSetActiveSubCell((HWND__*)hWnd, cell.AnimationStart + ((cell.ActiveSubCell - cell.AnimationStart + 1) % count + count) % count);
    }

    static unsafe void EngineAnimationCallBack(HWND__* hWnd, string name)
    {
        EngineCallBack callBack = EngineCallBackOf((IntPtr)hWnd, name);
        if (callBack != null)
            ((delegate*<HWND__*, int, void*, int>)callBack.Function)(hWnd, EngineCellIndex(EngineCellControl(hWnd)), (void*)callBack.UserData);
    }

    internal static unsafe partial int DispContainerStartAnimation(HWND__* p0, int p1, int p2, int p3, uint p4) => L_DispContainerStartAnimation(p0, p1, p2, p3, p4);

    internal static unsafe partial int L_DispContainerStopAnimation(HWND__* p0, uint p1)
    {
        EngineCell cell = EngineCellOf(p0);
        cell.Timer?.Stop();
        if (cell.Animated)
        {
            cell.Animated = false;
            EngineAnimationCallBack(p0, nameof(MedicalViewerCell_AnimationStoppedCallBack));
        }
        return 1;
    }

    internal static unsafe partial int L_IntDispContainerStopAnimation(HWND__* p0, uint p1) => L_DispContainerStopAnimation(p0, p1);

    internal static unsafe partial int L_DispContainerIsCellAnimated(HWND__* p0, uint p1) => EngineCellOf(p0).Animated ? 1 : 0;

    /****************************************************************/
    /* Annotations                                                  */
    /****************************************************************/

    internal static unsafe partial void UpdateNetAnnotation(HWND__* p0) => EngineInvalidate(p0);

    internal static unsafe partial int L_DispContainerSetCellScrollAlignLeft(HWND__* p0, int p1) => 1;

    internal static unsafe partial int L_DispContainerSetShowCellRulerLength(HWND__* p0, int p1)
    {
        EngineCellOf(p0).ShowRulerLength = p1 != 0;
        return EngineInvalidate(p0);
    }

    internal static unsafe partial int L_DispContainerSetSnapRuler(HWND__* p0, int p1, uint p2) => 1;

    // Kept only: the code does not show what the engine does with the synchronization ID.
    internal static unsafe partial void SetSynchronizationID(HWND__* p0, char* p1) => EngineCellOf(p0).SynchronizationID = p1 == null ? null : new string(p1);

    // p0 shows the frame p1 shows, as far as it has frames.
    internal static unsafe partial void AlignCellWithThis(HWND__* p0, HWND__* p1)
    {
        int frames = EngineCellOf(p0).FrameCount;
        if (frames > 0)
            EngineSetActiveSubCell(p0, Math.Min(frames - 1, EngineCellOf(p1).ActiveSubCell));
    }

    /****************************************************************/
    /* Reference Lines                                              */
    /****************************************************************/

    internal static unsafe partial void SetMPRName(HWND__* p0, uint p1, char* p2) => EngineInvalidate(p0);

    internal static unsafe partial int L_DispContainerDrawReferenceLineBoundaries(HWND__* p0, int p1, uint p2) => EngineInvalidate(p0);

    internal static unsafe partial void APIEnabledReferenceLine(HWND__* p0, int p1) => EngineInvalidate(p0);

    internal static unsafe partial int L_APISetReferenceLineMovable(HWND__* p0, int p1) => 1;

    internal static unsafe partial void L_SetFirstAndLastFlag(HWND__* p0, int p1) => EngineInvalidate(p0);
}

// Plain stand-in for the native display engine, written for this project: painting a cell with
// GDI+. Each sub-cell slot shows its frame fitted to the slot with the sub-cell's scale, offset,
// rotation, flip, reverse, invert and window level, its region tinted and its cut lines, then the
// cell's paint callbacks are called in the engine's order: PrePaint, PaintImage, the tags, the
// annotations, the custom paint and PostPaint.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Leadtools;
using Leadtools.Internal;
using Leadtools.MedicalViewer;

internal partial class Module1
{
    // The bitmap struct of a frame (layout in the RasterImage replacement), from the cell's bitmap
    // list or else from the frames the host sent: false when there is none.
    static unsafe bool EngineFrameBitmap(EngineCell cell, int frame, byte* bitmap)
    {
        RasterImage sent;
        if (frame < 0 || frame >= cell.FrameCount)
            return false;
        if (cell.BitmapList != IntPtr.Zero && LtKrnExports.L_GetBitmapListItem((void*)cell.BitmapList, (uint)frame, bitmap, 216) == 1)
            return true;
        return cell.Sent.TryGetValue(frame, out sent) && LtKrnExports.L_GetBitmapListItem((void*)sent.BitmapList, 0, bitmap, 216) == 1;
    }

    static int EngineCellIndex(MedicalViewerBaseCell control)
    {
        return control?.ParentViewer == null ? 0 : Math.Max(0, control.ParentViewer.Cells.IndexOf(control));
    }

    // The number of sub-cell slots of a cell (one when there is no cell).
    static int EngineSlotCount(MedicalViewerBaseCell control) => control == null ? 1 : Math.Max(1, control._rows) * Math.Max(1, control._columns);

    // Slot k of a cell: its client area split in the cell's rows x columns sub-cells.
    static Rectangle EngineSlot(MedicalViewerBaseCell control, int slot)
    {
        int rows = Math.Max(1, control._rows), columns = Math.Max(1, control._columns);
        Size size = control.ClientSize;
        int row = slot / columns, column = slot % columns;
        return Rectangle.FromLTRB(column * size.Width / columns, row * size.Height / rows, (column + 1) * size.Width / columns, (row + 1) * size.Height / rows);
    }

    // Image pixels of a frame to client pixels: fitted to the slot, then the sub-cell's scale,
    // reverse (mirror), flip (upside down), rotation and offset. Null when the frame is not shown.
    static unsafe Matrix EngineViewMatrix(MedicalViewerBaseCell control, EngineCell cell, int frame)
    {
        byte* bitmap = stackalloc byte[216];
        int slot = frame - cell.FirstFrame;
        if (!EngineFrameBitmap(cell, frame, bitmap) || slot < 0 || slot >= EngineSlotCount(control))
            return null;
        int width = ((int*)bitmap)[1], height = ((int*)bitmap)[2];
        Rectangle rect = EngineSlot(control, slot);
        EngineSubCell subCell = cell.SubCell(frame);
        bool turned = subCell.Rotation % 180 != 0;
        double fit = Math.Min(rect.Width / (double)(turned ? height : width), rect.Height / (double)(turned ? width : height));
        float scale = (float)(fit * subCell.Scale);
        Matrix matrix = new Matrix();
        matrix.Translate(rect.X + rect.Width / 2f + (float)subCell.OffsetX, rect.Y + rect.Height / 2f + (float)subCell.OffsetY);
        matrix.Rotate(subCell.Rotation);
        matrix.Scale(subCell.Reversed ? -scale : scale, subCell.Flipped ? -scale : scale);
        matrix.Translate(-width / 2f, -height / 2f);
        return matrix;
    }

    // The client rectangle a frame covers.
    static unsafe RectangleF EngineImageBounds(EngineCell cell, int frame, Matrix matrix)
    {
        byte* bitmap = stackalloc byte[216];
        if (matrix == null || !EngineFrameBitmap(cell, frame, bitmap))
            return RectangleF.Empty;
        PointF[] corners = { new PointF(0, 0), new PointF(((int*)bitmap)[1], ((int*)bitmap)[2]) };
        matrix.TransformPoints(corners);
        return RectangleF.FromLTRB(Math.Min(corners[0].X, corners[1].X), Math.Min(corners[0].Y, corners[1].Y), Math.Max(corners[0].X, corners[1].X), Math.Max(corners[0].Y, corners[1].Y));
    }

    // A frame as a GDI+ bitmap. Grayscale values go through the palette or lookup table when the
    // frame has one; otherwise through the sub-cell's window level, or over their whole range when
    // the cell levels the data itself (levelled).
    static unsafe Bitmap EngineBitmapImage(byte* bitmap, EngineSubCell subCell, bool levelled)
    {
        int* f = (int*)bitmap;
        int width = f[1], height = f[2], bpp = f[3], stride = f[4], paletteCount = f[6], lutCount = f[7];
        byte* data = *(byte**)(bitmap + 32);
        RasterColor* palette = *(RasterColor**)(bitmap + 40), lut = *(RasterColor**)(bitmap + 48);
        double low = levelled ? 0 : subCell.Center - subCell.Width / 2.0;
        double range = levelled ? (1L << Math.Min(bpp, 16)) - 1 : Math.Max(1, subCell.Width);
        Bitmap image = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        BitmapData bits = image.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        for (int y = 0; y < height; y++)
        {
            byte* row = data + y * stride;
            byte* target = (byte*)bits.Scan0 + y * bits.Stride;
            for (int x = 0; x < width; x++, target += 4)
            {
                int r, g, b;
                if (bpp > 16)
                {
                    byte* pixel = row + x * (bpp / 8);
                    r = pixel[2]; g = pixel[1]; b = pixel[0];
                }
                else
                {
                    int value = bpp <= 8 ? row[x] : ((ushort*)row)[x];
                    RasterColor color = palette != null && value < paletteCount ? palette[value] : lut != null && lutCount > 0 ? lut[value % lutCount] : default(RasterColor);
                    if (palette != null && value < paletteCount || lut != null && lutCount > 0)
                    {
                        r = color.R; g = color.G; b = color.B;
                    }
                    else
                        r = g = b = (int)Math.Min(255, Math.Max(0, (value - low) * 255 / range));
                }
                if (subCell.Inverted)
                {
                    r = 255 - r; g = 255 - g; b = 255 - b;
                }
                target[0] = (byte)b; target[1] = (byte)g; target[2] = (byte)r; target[3] = (byte)subCell.Alpha;
            }
        }
        image.UnlockBits(bits);
        return image;
    }

    // Levels the frames of a sub-cell (-1 all) through the cell's window level callback, each time
    // from the values the frame had before the engine first levelled it.
    internal static unsafe void EngineApplyWindowLevel(HWND__* hWnd, int subCellIndex)
    {
        MedicalViewerBaseCell control = EngineCellControl(hWnd);
        EngineCallBack callBack = EngineCallBackOf((IntPtr)hWnd, nameof(MedicalViewerCell_WindowLevelDotNetCallBack));
        if (control == null || callBack == null || control.SubCells == null)
            return;
        EngineCell cell = EngineCellOf(hWnd);
        byte* bitmap = stackalloc byte[216];
        int* f = (int*)bitmap;
        for (int frame = subCellIndex < 0 ? 0 : subCellIndex; frame <= (subCellIndex < 0 ? cell.FrameCount - 1 : subCellIndex) && frame < control.SubCells.Count; frame++)
        {
            if (!EngineFrameBitmap(cell, frame, bitmap) || f[3] > 16 || f[6] > 0 || cell.Sent.ContainsKey(frame))
                continue;
            int bytes = f[4] * f[2];
            IntPtr data = *(IntPtr*)(bitmap + 32);
            byte[] original;
            if (!cell.Originals.TryGetValue(frame, out original))
            {
                cell.Originals[frame] = original = new byte[bytes];
                Marshal.Copy(data, original, 0, bytes);
            }
            else
                Marshal.Copy(original, 0, data, bytes);
            EngineSubCell subCell = cell.SubCell(frame);
            ((delegate*<int, int, int, int, uint, uint, int, int, int, int, int, uint, void*, int, double, double, int>)callBack.Function)(
                subCell.Center - subCell.Width / 2, subCell.Center + subCell.Width / 2, 0, f[3] - 1, 0u, 0xFFFFFFu, 0, (1 << f[3]) - 1,
                EngineCellIndex(control), frame, 0, 0u, (void*)callBack.UserData, 0, subCell.Center, subCell.Width);
        }
    }

    // The annotation container of a frame follows the image: its size (ANNECB_UPDATEFACTOR) and the
    // zoom and offset of the display (ANNECB_SETZOOM, in percent and client pixels).
    static unsafe void EngineAnnotationView(MedicalViewerBaseCell control, EngineCell cell, int frame)
    {
        EngineCallBack callBack = EngineCallBackOf(control.Handle, nameof(MedicalViewerCell_AnnotationDotNetCallBack));
        byte* bitmap = stackalloc byte[216];
        if (callBack == null || control.SubCells == null || frame >= control.SubCells.Count || !EngineFrameBitmap(cell, frame, bitmap))
            return;
        using (Matrix matrix = EngineViewMatrix(control, cell, frame))
        {
            if (matrix == null)
                return;
            EngineSubCell subCell = cell.SubCell(frame);
            var call = (delegate*<int, void*, uint, void*, int>)callBack.Function;
            Size size = new Size(((int*)bitmap)[1], ((int*)bitmap)[2]);
            if (subCell.AnnotationSize != size)
            {
                subCell.AnnotationSize = size;
                tagUPDATEFACTORSTRUCT factor = new tagUPDATEFACTORSTRUCT { CellIndex = frame, Width = size.Width, Height = size.Height };
                call(EngineCellIndex(control), &factor, ANNECB.ANNECB_UPDATEFACTOR, (void*)callBack.UserData);
            }
            double scale = EngineDisplayScale((HWND__*)control.Handle, frame);
            PointF offset = EngineImageBounds(cell, frame, matrix).Location;
            if (subCell.AnnotationScale != scale || subCell.AnnotationOffset != offset)
            {
                subCell.AnnotationScale = scale;
                subCell.AnnotationOffset = offset;
                tagSETCELLINFOSTRUCT zoom = new tagSETCELLINFOSTRUCT { CellIndex = frame, Width = scale * 100, Height = scale * 100, x = offset.X, y = offset.Y, DoUpdate = 1 };
                call(EngineCellIndex(control), &zoom, ANNECB.ANNECB_SETZOOM, (void*)callBack.UserData);
            }
        }
    }

    // A paint callback gets the paint's device context; 1 (go on) when it is not registered.
    static unsafe int EnginePaintCallBack(Graphics graphics, MedicalViewerBaseCell control, string name, tagDISPCONTAINERCELLINFO info)
    {
        EngineCallBack callBack = EngineCallBackOf(control.Handle, name);
        if (callBack == null)
            return 1;
        IntPtr hdc = graphics.GetHdc();
        try
        {
            info.hDC = info.hdc = hdc.ToPointer();
            if (name == nameof(MedicalViewerCell_AnnotationDotNetCallBack))
                return ((delegate*<int, void*, uint, void*, int>)callBack.Function)((int)info.uCellIndex, &info, ANNECB.ANNECB_PAINT, (void*)callBack.UserData);
            if (name == nameof(MedicalViewerCell_CustomPaintCallback))
                return ((delegate*<HWND__*, HDC__*, tagRECT*, int, int, void*, int>)callBack.Function)((HWND__*)control.Handle, (HDC__*)info.hDC, &info.rcCell, (int)info.uCellIndex, info.uSubCellIndex, (void*)callBack.UserData);
            if (name == nameof(MedicalViewerBaseCell_UserTagCallback))
                return ((delegate*<HWND__*, int, HDC__*, tagRECT*, void*, int>)callBack.Function)((HWND__*)control.Handle, (int)info.uCellIndex, (HDC__*)info.hDC, &info.rcCell, (void*)callBack.UserData);
            return ((delegate*<HWND__*, tagDISPCONTAINERCELLINFO*, void*, int>)callBack.Function)((HWND__*)control.Handle, &info, (void*)callBack.UserData);
        }
        finally
        {
            graphics.ReleaseHdc(hdc);
        }
    }

    static tagRECT EngineRect(RectangleF rect)
    {
        return new tagRECT { left = (int)rect.Left, top = (int)rect.Top, right = (int)Math.Ceiling(rect.Right), bottom = (int)Math.Ceiling(rect.Bottom) };
    }

    // The custom paint callback raises the cell's Paint with MedicalViewerPaintEventArgs, which the
    // engine leaves alone.
    static unsafe void EnginePaint(object sender, PaintEventArgs e)
    {
        if (e is MedicalViewerPaintEventArgs)
            return;
        MedicalViewerBaseCell control = (MedicalViewerBaseCell)sender;
        HWND__* hWnd = (HWND__*)control.Handle.ToPointer();
        EngineCell cell = EngineCellOf(hWnd);
        Graphics graphics = e.Graphics;
        graphics.Clear(Color.Black);
        bool levelled = EngineCallBackOf(control.Handle, nameof(MedicalViewerCell_WindowLevelDotNetCallBack)) != null;
        int slots = EngineSlotCount(control);
        byte* bitmap = stackalloc byte[216];
        for (int slot = 0; slot < slots && (slot == 0 || cell.FirstFrame + slot < cell.FrameCount); slot++)
        {
            int frame = cell.FirstFrame + slot;
            Rectangle rect = EngineSlot(control, slot);
            using (Bitmap image = EngineFrameBitmap(cell, frame, bitmap) ? EngineBitmapImage(bitmap, cell.SubCell(frame), levelled && !cell.Sent.ContainsKey(frame)) : null)
            using (Matrix matrix = EngineViewMatrix(control, cell, frame))
            {
                EngineAnnotationView(control, cell, frame);
                tagDISPCONTAINERCELLINFO info = new tagDISPCONTAINERCELLINFO { rcCell = EngineRect(rect), cell = EngineRect(rect), clip = EngineRect(rect),
                    rcBitmapBounds = EngineRect(EngineImageBounds(cell, frame, matrix)), uCellIndex = (uint)EngineCellIndex(control), uSubCellIndex = frame };
                if (EnginePaintCallBack(graphics, control, nameof(MedicalViewerCell_PrePaintCallBack), info) != 0
                    && EnginePaintCallBack(graphics, control, nameof(MedicalViewerCell_PaintImageCallBack), info) != 0 && image != null)
                {
                    EngineDrawImage(graphics, image, matrix, rect);
                    if (cell.SubCell(frame).Region != null)
                        using (Region shown = cell.SubCell(frame).Region.Clone())
                        using (Brush tint = new SolidBrush(Color.FromArgb(80, Color.Yellow)))
                        {
                            shown.Transform(matrix);
                            graphics.FillRegion(tint, shown);
                        }
                    EngineDrawCutLines(graphics, control, cell, frame, rect);
                    if (cell.Magnifier.HasValue && rect.Contains(cell.Magnifier.Value))
                        EngineDrawMagnifier(graphics, cell.SpyGlassImage ?? image, matrix, cell.Magnifier.Value, EngineMagnifierBlock(cell, frame));
                }
                if (image == null && cell.NoImageText != null)
                    graphics.DrawString(cell.NoImageText, control.Font, Brushes.White, rect);
                EngineRequestFrame(control, cell, frame);
                EnginePaintCallBack(graphics, control, nameof(MedicalViewerBaseCell_UserTagCallback), info);
                if (image != null)
                    EnginePaintCallBack(graphics, control, nameof(MedicalViewerCell_AnnotationDotNetCallBack), info);
                if (slots > 1 && frame == cell.ActiveSubCell)
                    graphics.DrawRectangle(Pens.Yellow, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                EnginePaintCallBack(graphics, control, nameof(MedicalViewerCell_CustomPaintCallback), info);
                EnginePaintCallBack(graphics, control, nameof(MedicalViewerCell_PostPaintCallBack), info);
            }
        }
        if (cell.Selected)
            graphics.DrawRectangle(Pens.Red, 0, 0, control.ClientSize.Width - 1, control.ClientSize.Height - 1);
    }

    static void EngineDrawImage(Graphics graphics, Bitmap image, Matrix matrix, Rectangle clip)
    {
        graphics.SetClip(clip);
        graphics.Transform = matrix;
        graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
        graphics.PixelOffsetMode = PixelOffsetMode.Half;
        graphics.DrawImage(image, 0, 0, image.Width, image.Height);
        graphics.ResetTransform();
        graphics.ResetClip();
    }

    // The magnify glass's property block of the frame (or of all sub-cells); null when none is set.
    static byte[] EngineMagnifierBlock(EngineCell cell, int frame)
    {
        byte[] block = null;
        foreach (var entry in cell.ActionProperties)
            if (entry.Key.Item1 == (int)MedicalViewerActionType.MagnifyGlass && (entry.Key.Item2 == frame || entry.Key.Item2 == -1 && block == null))
                block = entry.Value;
        return block;
    }

    // The magnify glass: the image around the point, enlarged by its zoom (in percent), in a
    // rectangle of its width and height; without properties 150 x 150 at 200%.
    static void EngineDrawMagnifier(Graphics graphics, Bitmap image, Matrix matrix, Point point, byte[] block)
    {
        int width = block == null || BitConverter.ToInt32(block, 16) <= 0 ? 150 : BitConverter.ToInt32(block, 16);
        int height = block == null || BitConverter.ToInt32(block, 20) <= 0 ? 150 : BitConverter.ToInt32(block, 20);
        float factor = block == null || BitConverter.ToInt32(block, 24) <= 0 ? 2 : BitConverter.ToInt32(block, 24) / 100f;
        Rectangle glass = new Rectangle(point.X - width / 2, point.Y - height / 2, width, height);
        using (Matrix zoom = new Matrix())
        {
            zoom.Translate(point.X, point.Y);
            zoom.Scale(factor, factor);
            zoom.Translate(-point.X, -point.Y);
            zoom.Multiply(matrix);
            graphics.FillRectangle(Brushes.Black, glass);
            EngineDrawImage(graphics, image, zoom, glass);
        }
        graphics.DrawRectangle(Pens.White, glass);
    }

    // The matrix of the frame a sub-cell index (below 0 the active one) stands for.
    static unsafe Matrix EngineMatrixOf(HWND__* hWnd, int subCellIndex)
    {
        MedicalViewerBaseCell control = EngineCellControl(hWnd);
        EngineCell cell = EngineCellOf(hWnd);
        return control == null ? null : EngineViewMatrix(control, cell, subCellIndex < 0 ? cell.ActiveSubCell : subCellIndex);
    }

    // Client pixels per image pixel of the frame a sub-cell index (below 0 the active one) stands
    // for: the fit and the scale; the scale alone when the frame is not shown.
    static unsafe double EngineDisplayScale(HWND__* hWnd, int subCellIndex)
    {
        using (Matrix matrix = EngineMatrixOf(hWnd, subCellIndex))
        {
            if (matrix == null)
                return EngineCellOf(hWnd).SubCell(subCellIndex < 0 ? -2 : subCellIndex).Scale;
            float[] m = matrix.Elements;
            return Math.Sqrt(m[0] * m[0] + m[1] * m[1]);
        }
    }

    static unsafe PointF EngineMap(HWND__* hWnd, int subCellIndex, PointF point, bool toImage)
    {
        PointF[] points = { point };
        using (Matrix matrix = EngineMatrixOf(hWnd, subCellIndex))
        {
            if (matrix == null)
                return point;
            if (toImage)
                matrix.Invert();
            matrix.TransformPoints(points);
        }
        return points[0];
    }

    // Client point p2 to image point p3 of the sub-cell's frame.
    internal static unsafe partial void GetBitmapPointF(HWND__* p0, int p1, tagPOINT* p2, _ANNPOINT* p3)
    {
        PointF point = EngineMap(p0, p1, new PointF(p2->x, p2->y), true);
        p3->x = point.X;
        p3->y = point.Y;
    }

    // Image point (p2, p3) of the sub-cell's frame to client point p4.
    internal static unsafe partial void GetClientCorr(HWND__* p0, int p1, double p2, double p3, tagPOINT* p4)
    {
        PointF point = EngineMap(p0, p1, new PointF((float)p2, (float)p3), false);
        p4->x = (int)Math.Round(point.X);
        p4->y = (int)Math.Round(point.Y);
    }

    internal static unsafe partial int L_DispContainerGetClientPixel(HWND__* p0, int p1, tagPOINT* p2, tagPOINT* p3, uint p4)
    {
        GetClientCorr(p0, p1, p2->x, p2->y, p3);
        return 1;
    }

    // The client rectangle of a sub-cell's slot.
    internal static unsafe partial int L_DispContainerGetRectangle(HWND__* p0, int p1, tagRECT* p2, uint p3)
    {
        MedicalViewerBaseCell control = EngineCellControl(p0);
        EngineCell cell = EngineCellOf(p0);
        *p2 = control == null ? default(tagRECT) : EngineRect(EngineSlot(control, (p1 < 0 ? cell.ActiveSubCell : p1) - cell.FirstFrame));
        return 1;
    }

    // The cell painted into a bitmap, whole or the slot of one sub-cell. The bitmap's handle is
    // a handle of the replaced system library, which L_WinDeleteObject frees.
    static unsafe HBITMAP__* EnginePrint(HWND__* hWnd, int subCellIndex)
    {
        MedicalViewerBaseCell control = EngineCellControl(hWnd);
        if (control == null || control.ClientSize.Width <= 0 || control.ClientSize.Height <= 0)
            return null;
        EngineCell cell = EngineCellOf(hWnd);
        Rectangle area = subCellIndex == -1 ? control.ClientRectangle : Rectangle.Intersect(control.ClientRectangle, EngineSlot(control, subCellIndex - cell.FirstFrame));
        if (area.Width <= 0 || area.Height <= 0)
            return null;
        using (Bitmap whole = new Bitmap(control.ClientSize.Width, control.ClientSize.Height, PixelFormat.Format32bppArgb))
        {
            using (Graphics graphics = Graphics.FromImage(whole))
                EnginePaint(control, new PaintEventArgs(graphics, control.ClientRectangle));
            return (HBITMAP__*)GCHandle.ToIntPtr(GCHandle.Alloc(whole.Clone(area, PixelFormat.Format32bppArgb)));
        }
    }

    internal static unsafe partial HBITMAP__* L_DispContainerPrintCell(HWND__* p0, uint p1) => EnginePrint(p0, -1);

    internal static unsafe partial HBITMAP__* L_DispContainerPrintSubCell(HWND__* p0, int p1, uint p2) => EnginePrint(p0, p1 < 0 ? EngineCellOf(p0).ActiveSubCell : p1);

    // Text burned into the bitmap: row p1 of lines of the font (p4 name, p5 bold 1 italic 2
    // underline 4, p6 size in points), from the left, at the brightest value of the pixels.
    internal static unsafe partial int L_DispContainerBurnTag(_BITMAPHANDLE* p0, uint p1, uint p2, char* p3, char* p4, int p5, float p6, int p7, int p8, int p9, uint p10)
    {
        int* f = (int*)p0;
        int width = f[1], height = f[2], bpp = f[3], stride = f[4];
        byte* data = *(byte**)((byte*)p0 + 32);
        if (data == null || width <= 0 || height <= 0)
            return -1;
        using (Bitmap mask = new Bitmap(width, height, PixelFormat.Format32bppArgb))
        using (Font font = new Font(new string(p4), p6, (FontStyle)(p5 & 7)))
        {
            using (Graphics graphics = Graphics.FromImage(mask))
                graphics.DrawString(new string(p3), font, Brushes.White, 0, p1 * font.GetHeight(graphics));
            long max = (1L << Math.Min(bpp, 16)) - 1;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    if (mask.GetPixel(x, y).A < 128)
                        continue;
                    byte* row = data + y * stride;
                    if (bpp <= 8)
                        row[x] = (byte)max;
                    else if (bpp <= 16)
                        ((ushort*)row)[x] = (ushort)max;
                    else
                        row[x * (bpp / 8)] = row[x * (bpp / 8) + 1] = row[x * (bpp / 8) + 2] = 255;
                }
        }
        return 1;
    }

    // In low memory usage a frame in view that the cell does not hold is asked for once.
    static unsafe void EngineRequestFrame(MedicalViewerBaseCell control, EngineCell cell, int frame)
    {
        EngineCallBack callBack = EngineCallBackOf(control.Handle, nameof(MedicalViewerCell_LowMemoryUsageCallBack));
        if (cell.Loaded == null || cell.Loaded.Contains(frame) || frame >= cell.FrameCount || !cell.Requested.Add(frame) || callBack == null)
            return;
        uint requested = (uint)frame;
        ((delegate*<int, uint*, uint, void*, int>)callBack.Function)(EngineCellIndex(control), &requested, 1u, (void*)callBack.UserData);
    }
}

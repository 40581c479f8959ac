// Plain stand-in for the native display engine, written for this project: painting a cell with
// GDI+. Each sub-cell slot shows its frame fitted to the slot with the sub-cell's scale, offset,
// rotation, flip, reverse, invert and window level, its fused images over it, its region tinted
// and its cut lines, then the cell's paint callbacks are called in the engine's order: PrePaint,
// PaintImage, the tags, the annotations and PostPaint.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Leadtools;
using Leadtools.Internal;
using Leadtools.MedicalViewer;

internal partial class NativeMethods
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
    // frame has one, otherwise through the engine's table (EngineFrameTable).
    static unsafe Bitmap EngineBitmapImage(byte* bitmap, EngineSubCell subCell, RasterColor[] table)
    {
        int* f = (int*)bitmap;
        int width = f[1], height = f[2], bpp = f[3], stride = f[4], paletteCount = f[6], lutCount = f[7];
        byte* data = *(byte**)(bitmap + 32);
        RasterColor* palette = *(RasterColor**)(bitmap + 40), lut = *(RasterColor**)(bitmap + 48);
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
                    RasterColor color = palette != null && value < paletteCount ? palette[value] : lut != null && lutCount > 0 ? lut[value % lutCount] : table[Math.Min(value, table.Length - 1)];
                    r = color.R; g = color.G; b = color.B;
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

    // A table for values of bpp bits running from the start colour at low to the end colour at
    // high (0x00BBGGRR); null for colour data.
    static RasterColor[] EngineTable(int bpp, int low, int high, uint start, uint end)
    {
        if (bpp > 16)
            return null;
        RasterColor[] table = new RasterColor[1 << bpp];
        RasterPalette.WindowLevelFillLookupTable(table, new RasterColor((int)(start & 255), (int)(start >> 8 & 255), (int)(start >> 16 & 255)),
            new RasterColor((int)(end & 255), (int)(end >> 8 & 255), (int)(end >> 16 & 255)), low, high, 0, bpp - 1, 0, 0, 0, 0);
        return table;
    }

    // The engine's table of a frame: grey over the whole range when the cell levels the data itself
    // (levelled); otherwise the sub-cell's window level in the window-level action's colours, which
    // the cell colours with the sub-cell's palette (ANNECB_APIADDGRADIENTTOLOOKUPTABLE).
    static unsafe RasterColor[] EngineFrameTable(MedicalViewerBaseCell control, EngineCell cell, int frame, byte* bitmap, bool levelled)
    {
        int bpp = ((int*)bitmap)[3];
        EngineSubCell subCell = cell.SubCell(frame);
        if (levelled)
            return EngineTable(bpp, 0, (1 << Math.Min(bpp, 16)) - 1, 0, 0xFFFFFF);
        RasterColor[] table = EngineTable(bpp, subCell.Center - subCell.Width / 2, subCell.Center + subCell.Width / 2, EngineLevelColour(cell, frame, 16, 0), EngineLevelColour(cell, frame, 20, 0xFFFFFF));
        EngineCallBack callBack = EngineCallBackOf(control.Handle, nameof(MedicalViewerCell_AnnotationDotNetCallBack));
        if (table != null && callBack != null && control.SubCells != null && frame < control.SubCells.Count)
            fixed (RasterColor* entries = table)
            {
                tagUPDATEIMAGESTRUCT update = new tagUPDATEIMAGESTRUCT { pLookupTable = entries, nLookupTableSize = table.Length, nSubCellIndex = frame };
                ((delegate*<int, void*, uint, void*, int>)callBack.Function)(EngineCellIndex(control), &update, ANNECB.ANNECB_APIADDGRADIENTTOLOOKUPTABLE, (void*)callBack.UserData);
            }
        return table;
    }

    // The start (offset 16) or end (20) colour of the window-level action's block of a frame.
    static uint EngineLevelColour(EngineCell cell, int frame, int offset, uint fallback)
    {
        byte[] block = EngineActionBlock(cell, (int)MedicalViewerActionType.WindowLevel, frame);
        return block == null ? fallback : BitConverter.ToUInt32(block, offset) & 0xFFFFFF;
    }

    // Levels the frames of a sub-cell (-1 all) through the cell's window level callback, in the
    // window-level action's colours, each time from the values the frame had before the engine
    // first levelled it.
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
                subCell.Center - subCell.Width / 2, subCell.Center + subCell.Width / 2, 0, f[3] - 1, EngineLevelColour(cell, frame, 16, 0), EngineLevelColour(cell, frame, 20, 0xFFFFFF), 0, (1 << f[3]) - 1,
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

    // The engine's cell window takes its paint (the cell's OnPaint hands it here); the custom paint
    // callback raises the cell's Paint with MedicalViewerPaintEventArgs.
    internal static unsafe void EnginePaint(object sender, PaintEventArgs e)
    {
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
            using (Bitmap image = EngineFrameBitmap(cell, frame, bitmap) ? EngineBitmapImage(bitmap, cell.SubCell(frame), EngineFrameTable(control, cell, frame, bitmap, levelled && !cell.Sent.ContainsKey(frame))) : null)
            using (Matrix matrix = EngineViewMatrix(control, cell, frame))
            {
                EngineAnnotationView(control, cell, frame);
                tagDISPCONTAINERCELLINFO info = new tagDISPCONTAINERCELLINFO { rcCell = EngineRect(rect), cell = EngineRect(rect), clip = EngineRect(rect),
                    rcBitmapBounds = EngineRect(EngineImageBounds(cell, frame, matrix)), uCellIndex = (uint)EngineCellIndex(control), uSubCellIndex = frame };
                if (EnginePaintCallBack(graphics, control, nameof(MedicalViewerCell_PrePaintCallBack), info) != 0
                    && EnginePaintCallBack(graphics, control, nameof(MedicalViewerCell_PaintImageCallBack), info) != 0 && image != null)
                {
                    EngineDrawImage(graphics, image, matrix, rect, cell.Interpolate);
                    EngineDrawFusions(graphics, control, frame, matrix, rect, image.Size);
                    if (cell.SubCell(frame).Region != null)
                        using (Region shown = cell.SubCell(frame).Region.Clone())
                        using (Brush tint = new SolidBrush(Color.FromArgb(80, Color.Yellow)))
                        {
                            shown.Transform(matrix);
                            graphics.FillRegion(tint, shown);
                        }
                    EngineDrawCutLines(graphics, control, cell, frame, rect);
                    if (cell.Magnifier.HasValue && rect.Contains(cell.Magnifier.Value))
                        EngineDrawMagnifier(graphics, cell.SpyGlassImage ?? image, matrix, cell.Magnifier.Value, EngineActionBlock(cell, _engineDrag?.Action ?? (int)MedicalViewerActionType.MagnifyGlass, frame));
                }
                if (image == null && cell.NoImageText != null)
                    graphics.DrawString(cell.NoImageText, control.Font, Brushes.White, rect);
                EngineRequestFrame(control, cell, frame);
                EngineDrawText(graphics, control, cell, frame, rect);
                EnginePaintCallBack(graphics, control, nameof(MedicalViewerBaseCell_UserTagCallback), info);
                if (image != null)
                    EnginePaintCallBack(graphics, control, nameof(MedicalViewerCell_AnnotationDotNetCallBack), info);
                if (slots > 1 && frame == cell.ActiveSubCell)
                    graphics.DrawRectangle(Pens.Yellow, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                EnginePaintCallBack(graphics, control, nameof(MedicalViewerCell_CustomPaintCallback), info);
                EnginePaintCallBack(graphics, control, nameof(MedicalViewerCell_PostPaintCallBack), info);
            }
        }
        EngineDrawRulers(graphics, control, cell);
        if (cell.Selected)
            graphics.DrawRectangle(Pens.Red, 0, 0, control.ClientSize.Width - 1, control.ClientSize.Height - 1);
    }

    static void EngineDrawImage(Graphics graphics, Bitmap image, Matrix matrix, Rectangle clip, bool interpolate = false)
    {
        graphics.SetClip(clip);
        graphics.Transform = matrix;
        graphics.InterpolationMode = interpolate ? InterpolationMode.Bilinear : InterpolationMode.NearestNeighbor;
        graphics.PixelOffsetMode = PixelOffsetMode.Half;
        graphics.DrawImage(image, 0, 0, image.Width, image.Height);
        graphics.ResetTransform();
        graphics.ResetClip();
    }

    // The fused images of a frame over it (size, its image size), each at its FusionScale opacity:
    // the cell makes their working copies (ANNECB_RENDERFUSEDIMAGES), levels each through its window
    // level callback (the fusion counted from 1; its width and center, or its whole range while
    // the width is 0) and frees them after (ANNECB_FREEFUSEDIMAGE). The display rectangle of a fused
    // image (all of it when empty) is centred on the frame, stretched to it when fitted, then scaled,
    // turned and moved in frame pixels.
    static unsafe void EngineDrawFusions(Graphics graphics, MedicalViewerBaseCell control, int frame, Matrix matrix, Rectangle clip, Size size)
    {
        EngineCallBack callBack = EngineCallBackOf(control.Handle, nameof(MedicalViewerCell_AnnotationDotNetCallBack));
        EngineCallBack level = EngineCallBackOf(control.Handle, nameof(MedicalViewerCell_WindowLevelDotNetCallBack));
        if (callBack == null || control.SubCells == null || frame >= control.SubCells.Count || control.SubCells[frame].Fusion.Count == 0)
            return;
        var call = (delegate*<int, void*, uint, void*, int>)callBack.Function;
        tagANNOTATIONSTRUCT fused = new tagANNOTATIONSTRUCT { CellIndex = frame };
        call(EngineCellIndex(control), &fused, ANNECB.ANNECB_RENDERFUSEDIMAGES, (void*)callBack.UserData);
        byte* bitmap = stackalloc byte[216];
        for (int i = 0; i < control.SubCells[frame].Fusion.Count; i++)
        {
            MedicalViewerFusion fusion = control.SubCells[frame].Fusion[i];
            RasterImage copy = fusion.FusedCopy;
            if (copy == null)
                continue;
            int bpp = copy.BitsPerPixel, max = (1 << Math.Min(bpp, 16)) - 1;
            bool whole = fusion.Width <= 0;
            if (level != null && bpp <= 16)
                ((delegate*<int, int, int, int, uint, uint, int, int, int, int, int, uint, void*, int, double, double, int>)level.Function)(
                    whole ? 0 : fusion.Center - fusion.Width / 2, whole ? max : fusion.Center + fusion.Width / 2, 0, bpp - 1, 0u, 0xFFFFFFu, 0, max,
                    EngineCellIndex(control), frame, 0, 0u, (void*)level.UserData, i + 1, fusion.Center, fusion.Width);
            if (LtKrnExports.L_GetBitmapListItem((void*)copy.BitmapList, (uint)(copy.Page - 1), bitmap, 216) != 1)
                continue;
            RectangleF part = fusion.DisplayRectangle.IsEmpty ? new RectangleF(0, 0, copy.Width, copy.Height) : fusion.DisplayRectangle;
            float scale = fusion.Scale > 0 ? (float)fusion.Scale : 1;
            using (Bitmap image = EngineBitmapImage(bitmap, new EngineSubCell(), EngineTable(bpp, 0, max, 0, 0xFFFFFF)))
            using (Matrix place = matrix.Clone())
            using (ImageAttributes opacity = new ImageAttributes())
            {
                place.Translate(size.Width / 2f + fusion.OffsetX, size.Height / 2f + fusion.OffsetY);
                place.Rotate(fusion.Rotation);
                place.Scale(fusion.Fit ? scale * size.Width / part.Width : scale, fusion.Fit ? scale * size.Height / part.Height : scale);
                place.Translate(-part.Width / 2, -part.Height / 2);
                opacity.SetColorMatrix(new ColorMatrix { Matrix33 = Math.Max(0, Math.Min(1, fusion.FusionScale)) });
                graphics.SetClip(clip);
                graphics.Transform = place;
                graphics.DrawImage(image, new Rectangle(0, 0, (int)part.Width, (int)part.Height), part.X, part.Y, part.Width, part.Height, GraphicsUnit.Pixel, opacity);
                graphics.ResetTransform();
                graphics.ResetClip();
            }
        }
        call(EngineCellIndex(control), &fused, ANNECB.ANNECB_FREEFUSEDIMAGE, (void*)callBack.UserData);
    }

    // A size or zoom of a glass's block, or the value without properties.
    static int EngineGlassValue(byte[] block, int offset, int fallback) => block == null || BitConverter.ToInt32(block, offset) <= 0 ? fallback : BitConverter.ToInt32(block, offset);

    // The magnify glass (or spy glass) of its block: the image around the point, enlarged by its
    // zoom (in percent), in a rectangle or ellipse of its width and height, rimmed in its pen colour
    // and border size (lit from the top left when 3D), crossed through the point when it has a
    // crosshair; without properties 150 x 150 at 200% in a white rim.
    static void EngineDrawMagnifier(Graphics graphics, Bitmap image, Matrix matrix, Point point, byte[] block)
    {
        int width = EngineGlassValue(block, 16, 150), height = EngineGlassValue(block, 20, 150);
        float factor = EngineGlassValue(block, 24, 200) / 100f;
        Color color = block == null ? Color.White : Color.FromArgb(block[28], block[29], block[30]);
        Rectangle glass = new Rectangle(point.X - width / 2, point.Y - height / 2, width, height);
        using (GraphicsPath shape = new GraphicsPath())
        using (Matrix zoom = new Matrix())
        using (Bitmap view = new Bitmap(width, height))
        using (Brush rim = block != null && BitConverter.ToInt32(block, 40) != 0 ? new LinearGradientBrush(glass, ControlPaint.LightLight(color), ControlPaint.Dark(color), 45f) : (Brush)new SolidBrush(color))
        using (Pen pen = new Pen(rim, EngineGlassValue(block, 36, 1)))
        {
            if (block != null && BitConverter.ToInt32(block, 32) != 0)
                shape.AddEllipse(glass);
            else
                shape.AddRectangle(glass);
            zoom.Translate(point.X - glass.X, point.Y - glass.Y);
            zoom.Scale(factor, factor);
            zoom.Translate(-point.X, -point.Y);
            zoom.Multiply(matrix);
            using (Graphics inner = Graphics.FromImage(view))
            {
                inner.Clear(Color.Black);
                EngineDrawImage(inner, image, zoom, new Rectangle(Point.Empty, glass.Size));
            }
            using (TextureBrush fill = new TextureBrush(view))
            {
                fill.TranslateTransform(glass.X, glass.Y);
                graphics.FillPath(fill, shape);
            }
            if (block != null && BitConverter.ToInt32(block, 44) != 0)
                using (Pen cross = new Pen(color))
                {
                    graphics.SetClip(shape);
                    graphics.DrawLine(cross, glass.Left, point.Y, glass.Right, point.Y);
                    graphics.DrawLine(cross, point.X, glass.Top, point.X, glass.Bottom);
                    graphics.ResetClip();
                }
            graphics.DrawPath(pen, shape);
        }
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

    // The cell painted into a bitmap, whole or the slot of one sub-cell, handed out as a GDI
    // bitmap handle, which DeleteObject frees.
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
            using (Bitmap picture = whole.Clone(area, PixelFormat.Format32bppArgb))
                return (HBITMAP__*)picture.GetHbitmap();
        }
    }

    internal static unsafe partial HBITMAP__* L_DispContainerPrintCell(HWND__* p0, uint p1) => EnginePrint(p0, -1);

    internal static unsafe partial HBITMAP__* L_DispContainerPrintSubCell(HWND__* p0, int p1, uint p2) => EnginePrint(p0, p1 < 0 ? EngineCellOf(p0).ActiveSubCell : p1);

    // Text burned into the bitmap: row p1 of lines of the font (p4 name, p5 bold 1 italic 2
    // underline 4, p6 size in points, or p7 pixels high when p7 is above 0) from the left (p2
    // TopLeft, the only alignment the library names), the characters p8 pixels wide on average
    // when p8 is above 0, at the brightest value of the pixels.
    internal static unsafe partial int L_DispContainerBurnTag(_BITMAPHANDLE* p0, uint p1, uint p2, char* p3, char* p4, int p5, float p6, int p7, int p8, int p9, uint p10)
    {
        int* f = (int*)p0;
        int width = f[1], height = f[2], bpp = f[3], stride = f[4];
        byte* data = *(byte**)((byte*)p0 + 32);
        if (data == null || width <= 0 || height <= 0)
            return -1;
        using (Bitmap mask = new Bitmap(width, height, PixelFormat.Format32bppArgb))
        using (Font font = new Font(Marshal.PtrToStringAuto((IntPtr)p4), p7 > 0 ? p7 : p6, (FontStyle)(p5 & 7), p7 > 0 ? GraphicsUnit.Pixel : GraphicsUnit.Point))
        {
            using (Graphics graphics = Graphics.FromImage(mask))
            {
                string text = Marshal.PtrToStringAuto((IntPtr)p3);
                if (p8 > 0 && text.Length > 0)
                    graphics.ScaleTransform(p8 * text.Length / graphics.MeasureString(text, font).Width, 1);
                graphics.DrawString(text, font, Brushes.White, 0, p1 * font.GetHeight(graphics));
            }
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

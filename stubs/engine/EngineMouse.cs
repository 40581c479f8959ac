// Plain stand-in for the native display engine, written for this project: the mouse and the
// keyboard on a cell. A press selects the cell and makes the sub-cell under it active; a press on
// a cut line is the line's, else the action bound to the button (SetAction) follows the drag:
// annotation, zoom, probe, polygon and translucency actions through the cell's managed handlers;
// window level, scale, offset, stack, magnify and spy glass, alpha, regions and cut planes by the
// engine's own state, with a repaint and the matching callback (the spy glass also its texts, and
// the wheel zooms it), leaving frozen cells and sub-cells as they are; UI changed and (for a
// caller-defined action) the user action callback hear of each step. Keys bound to an action
// (SetActionKeys) move it as a short drag would. The action's viewer-level block gives the cursor
// shown while dragging.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Leadtools;
using Leadtools.Annotations.Engine;
using Leadtools.MedicalViewer;

internal partial class NativeMethods
{
    sealed class EngineDrag
    {
        public MedicalViewerBaseCell Cell;
        public int Action, Handler, Stack;
        public uint Up;
        public Point Start, Last;
        public bool OverAnnotation;
        public Cursor CellCursor;
        // The points the pointer moved through (a free hand region's outline).
        public readonly List<Point> Trace = new List<Point>();
    }

    static EngineDrag _engineDrag;

    // Handlers: 0 the engine, 1 the cell's mouse handlers, 2 the cell's annotation handlers.
    static int EngineHandlerOf(MedicalViewerBaseCell control, int action)
    {
        if (action != 0 && control.IsAnnotationAction((uint)action))
            return 2;
        switch ((MedicalViewerActionType)action)
        {
            case MedicalViewerActionType.PanoramicPolygon:
            case MedicalViewerActionType.ProbeTool:
            case MedicalViewerActionType.ClickZoomIn:
            case MedicalViewerActionType.ClickZoomOut:
            case MedicalViewerActionType.ZoomToRectangle:
            case MedicalViewerActionType.FusionTranslucency:
                return 1;
        }
        return 0;
    }

    static int EngineLParam(int x, int y) => (y << 16) | (x & 0xFFFF);

    // The engine's button numbers and the messages of a press (the release is the next message).
    static int EngineButton(MouseButtons button) => button == MouseButtons.Left ? 1 : button == MouseButtons.Right ? 2 : button == MouseButtons.Middle ? 3 : button == MouseButtons.XButton1 ? 5 : button == MouseButtons.XButton2 ? 6 : 0;

    static uint EngineDownMessage(MouseButtons button) => button == MouseButtons.Right ? 0x204u : button == MouseButtons.Middle ? 0x207u : button == MouseButtons.XButton1 || button == MouseButtons.XButton2 ? 0x20Bu : 0x201u;

    static unsafe void EngineMouseDown(object sender, MouseEventArgs e)
    {
        MedicalViewerBaseCell control = (MedicalViewerBaseCell)sender;
        HWND__* hWnd = (HWND__*)control.Handle.ToPointer();
        EngineCell cell = EngineCellOf(hWnd);
        EngineMouseCallBack(control, EngineDownMessage(e.Button), e.Location);
        control.Focus();
        MedicalViewer viewer = control.Parent as MedicalViewer;
        bool toggle = viewer != null && EngineContainerOf(viewer.Handle.ToPointer()).AllowMultipleSelection != 0 && (Control.ModifierKeys & Keys.Control) != 0;
        bool changed = false;
        foreach (IntPtr hCell in EngineSiblingsOf(hWnd))
            changed |= EngineSetSelected((HWND__*)hCell, hCell == (IntPtr)hWnd ? !toggle || !EngineCellOf((HWND__*)hCell).Selected : toggle && EngineCellOf((HWND__*)hCell).Selected);
        if (changed)
            EngineSelectionChanged(hWnd);
        int frame = GetSubCellIndex(hWnd, e.X, e.Y);
        if (frame != -1)
            EngineSetActiveSubCell(hWnd, frame);
        if (frame != -1 && EngineCutLineClicked(control, cell, frame, e.Location))
            return;
        // The cell lost the capture in the mouse callback when the button was released there (by
        // a drag and drop that the caller's MouseDown ran): no action starts.
        (int Action, uint Flags) binding;
        if (!control.Capture || EngineTitlebarPressed(control, cell, frame, e.Location) || !cell.Buttons.TryGetValue(EngineButton(e.Button), out binding) || binding.Action == 0)
            return;
        int lParam = EngineLParam(e.X, e.Y);
        uint down = EngineDownMessage(e.Button);
        EngineDrag drag = new EngineDrag { Cell = control, Action = binding.Action, Handler = EngineHandlerOf(control, binding.Action), Up = down + 1, Start = e.Location, Last = e.Location };
        for (int i = 0; control.SubCells != null && i < control.SubCells.Count; i++)
            EngineAnnotationView(control, cell, i);
        if (frame != -1 && control.SubCells != null && frame < control.SubCells.Count)
        {
            AnnContainer container = control.SubCells[frame].AnnotationContainer;
            drag.OverAnnotation = container.HitTestPoint(container.Mapper.PointToContainerCoordinates(LeadPointD.Create(e.X, e.Y))).Length != 0;
        }
        // A frozen cell keeps its fusion translucency too.
        if (drag.Action == (int)MedicalViewerActionType.FusionTranslucency && cell.Frozen)
            return;
        _engineDrag = drag;
        HICON__* cursor = API_GetActionCursor(hWnd, (uint)drag.Action);
        if (drag.Handler == 0 && cursor != null)
        {
            drag.CellCursor = control.Cursor;
            control.Cursor = new Cursor((IntPtr)cursor);
        }
        EngineUIChanged(control, drag.Action, e.Location, 0);
        EngineUserAction(control, drag.Action, down, EngineMouseKeys(e.Button), e.Location);
        if (drag.Handler == 2)
            control.HandleAnnotationMouseDown(lParam, (uint)drag.Action);
        else if (drag.Handler == 1)
            control.HandleMouseDown(down, lParam, drag.Action == (int)MedicalViewerActionType.ProbeTool ? (uint)MedicalViewerAction.WindowLevel : (uint)drag.Action);
        else if (drag.Action == (int)MedicalViewerActionType.MagnifyGlass || drag.Action == (int)MedicalViewerActionType.SpyGlass)
        {
            if (drag.Action == (int)MedicalViewerActionType.SpyGlass && frame != -1)
                EngineSpyGlassStarted(control, cell, frame);
            API_ShowMangnifyGlass(hWnd, lParam);
            if (drag.Action == (int)MedicalViewerActionType.SpyGlass)
                EngineSpyGlassText(control, cell, ANNECB.ANNECB_DISPLAYSPYGLASSTEXTINFO, e.Location);
        }
    }

    static unsafe void EngineMouseMove(object sender, MouseEventArgs e)
    {
        EngineMouseCallBack((MedicalViewerBaseCell)sender, 0x200u, e.Location);
        EngineDrag drag = _engineDrag;
        // Between the presses of an object drawn point by point, the pointer still moves its last point.
        if (drag == null && ((MedicalViewerBaseCell)sender)._drawDesigner != null)
            ((MedicalViewerBaseCell)sender).HandleAnnotationMouseMove(EngineLParam(e.X, e.Y));
        if (drag == null || drag.Cell != sender)
            return;
        int lParam = EngineLParam(e.X, e.Y);
        drag.Trace.Add(e.Location);
        EngineUIChanged(drag.Cell, drag.Action, e.Location, 1);
        EngineUserAction(drag.Cell, drag.Action, 0x200u, EngineMouseKeys(e.Button), e.Location);
        if (drag.Handler == 2)
            drag.Cell.HandleAnnotationMouseMove(lParam);
        else if (drag.Handler == 1)
            drag.Cell.HandleMouseMove(0x200u, lParam);
        else
        {
            EngineAct(drag, e.X - drag.Last.X, e.Y - drag.Last.Y, lParam);
            // A circular mouse move takes the pointer that leaves the cell to the opposite side,
            // and the drag goes on from there.
            Size size = drag.Cell.ClientSize;
            Point wrapped = new Point((e.X % size.Width + size.Width) % size.Width, (e.Y % size.Height + size.Height) % size.Height);
            if (wrapped != e.Location && EngineActionValues(EngineCellOf((HWND__*)drag.Cell.Handle), drag.Action, -2, 0)[3] != 0)
            {
                Cursor.Position = drag.Cell.PointToScreen(wrapped);
                drag.Last = wrapped;
                return;
            }
        }
        drag.Last = e.Location;
    }

    static unsafe void EngineMouseUp(object sender, MouseEventArgs e)
    {
        EngineMouseCallBack((MedicalViewerBaseCell)sender, EngineDownMessage(e.Button) + 1, e.Location);
        EngineDrag drag = _engineDrag;
        if (drag == null || drag.Cell != sender)
            return;
        _engineDrag = null;
        MedicalViewerBaseCell control = drag.Cell;
        if (drag.CellCursor != null)
            control.Cursor = drag.CellCursor;
        HWND__* hWnd = (HWND__*)control.Handle.ToPointer();
        int lParam = EngineLParam(e.X, e.Y);
        if (drag.Handler == 2)
            control.HandleAnnotationMouseUp(lParam);
        else if (drag.Handler == 1)
            control.HandleMouseUp(drag.Up, lParam, drag.Action == (int)MedicalViewerActionType.ProbeTool ? (uint)MedicalViewerAction.WindowLevel : (uint)drag.Action);
        else if (drag.Action == (int)MedicalViewerActionType.MagnifyGlass || drag.Action == (int)MedicalViewerActionType.SpyGlass)
            API_StopMangnifyGlass(hWnd, lParam);
        else if (drag.Action == (int)MedicalViewerActionType.CutPlane || drag.Action == (int)MedicalViewerActionType.DoubleCutPlane)
            EngineCutPlane(drag, e.Location);
        else
            EngineRegion(drag, e.Location);
        EngineUIChanged(control, drag.Action, e.Location, 2);
        EngineUserAction(control, drag.Action, drag.Up, 0, e.Location);
        EngineCallBack callBack = EngineCallBackOf(control.Handle, nameof(MedicalViewerBaseCell_AnnotationClickedCallback));
        if (drag.OverAnnotation && callBack != null)
            ((delegate*<HWND__*, uint, int, int, int, int, void*, int>)callBack.Function)(hWnd, drag.Up, e.X, e.Y, EngineCellIndex(control), EngineCellOf(hWnd).ActiveSubCell, (void*)callBack.UserData);
    }

    static unsafe void EngineMouseDoubleClick(object sender, MouseEventArgs e)
    {
        MedicalViewerBaseCell control = (MedicalViewerBaseCell)sender;
        EngineMouseCallBack(control, EngineDownMessage(e.Button) + 2, e.Location);
        if (!control.HandleAnnotationMouseDoubleClick(EngineLParam(e.X, e.Y), 0))
            control.HandleMouseDoubleClick(EngineLParam(e.X, e.Y), 0);
    }

    // Key slots: 0 up, 1 down, 2 left, 3 right; each press moves the action by 8 pixels.
    static unsafe void EngineKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
        MedicalViewerBaseCell control = (MedicalViewerBaseCell)sender;
        EngineCell cell = EngineCellOf((HWND__*)control.Handle.ToPointer());
        foreach (var key in cell.Keys)
        {
            if (key.Value != (uint)e.KeyCode || !cell.Actions.Contains(key.Key.Item1) || EngineHandlerOf(control, key.Key.Item1) != 0)
                continue;
            int slot = key.Key.Item2;
            EngineDrag drag = new EngineDrag { Cell = control, Action = key.Key.Item1 };
            EngineAct(drag, slot == 2 ? -8 : slot == 3 ? 8 : 0, slot == 0 ? -8 : slot == 1 ? 8 : 0, EngineLParam(control.Width / 2, control.Height / 2));
            EngineUIChanged(control, drag.Action, new Point(control.Width / 2, control.Height / 2), 1);
            EngineUserAction(control, drag.Action, 0x100u, key.Value, new Point(control.Width / 2, control.Height / 2));
        }
    }

    // The sub-cells an action step changes: the target, or -1 for all, unless frozen; in a frozen
    // cell none. With some frames frozen, -1 becomes the frames that are not.
    static List<int> EngineUnfrozen(EngineCell cell, int target)
    {
        if (cell.Frozen || target != -1 && cell.SubCell(target).Frozen)
            return new List<int>();
        List<int> frames = new List<int>();
        for (int frame = 0; target == -1 && frame < cell.FrameCount; frame++)
            if (!cell.SubCell(frame).Frozen)
                frames.Add(frame);
        return target != -1 || frames.Count == cell.FrameCount ? new List<int> { target } : frames;
    }

    // One step of an engine action by the pointer's move (dx, dy), each pixel counted Sensitivity
    // times (once when unset). Window level: 1/256 of the value range a pixel (of the current width
    // with RelativeSensitivity), right widens, down raises the center. Scale: up zooms in. Offset:
    // the image follows. Stack: ScrollValue frames (one when unset) every 8 pixels. Alpha: right
    // makes the image more opaque.
    static unsafe void EngineAct(EngineDrag drag, int dx, int dy, int lParam)
    {
        MedicalViewerBaseCell control = drag.Cell;
        HWND__* hWnd = (HWND__*)control.Handle.ToPointer();
        EngineCell cell = EngineCellOf(hWnd);
        int active = cell.ActiveSubCell, target = control._applyOnIndividualSubCell ? active : -1;
        EngineSubCell subCell = cell.SubCell(active);
        int[] settings = EngineActionValues(cell, drag.Action, active, 0);
        dx *= Math.Max(1, settings[2]);
        dy *= Math.Max(1, settings[2]);
        List<int> targets = EngineUnfrozen(cell, target);
        switch ((MedicalViewerActionType)drag.Action)
        {
            case MedicalViewerActionType.WindowLevel:
                if (dx == 0 && dy == 0 || targets.Count == 0)
                    break;
                byte* bitmap = stackalloc byte[216];
                int step = settings[9] != 0 ? Math.Max(1, subCell.Width / 256) : EngineFrameBitmap(cell, active, bitmap) ? Math.Max(1, (1 << ((int*)bitmap)[3]) / 256) : 1;
                int width = Math.Max(1, subCell.Width + dx * step), center = subCell.Center + dy * step;
                EngineCallBack callBack = EngineCallBackOf(control.Handle, nameof(MedicalViewerBaseCell_ChangingWindowLevelCallBack));
                if (callBack != null)
                    ((delegate*<int, int, int, int, int, void*, int>)callBack.Function)(active, subCell.Width, subCell.Center, width, center, (void*)callBack.UserData);
                foreach (int index in targets)
                    L_DispContainerSetCellWidthCenter(hWnd, index, width, center);
                break;
            case MedicalViewerActionType.Scale:
                double scale = Math.Max(0.01, subCell.Scale * Math.Exp(-dy / 200.0));
                for (int i = 0; dy != 0 && i < targets.Count; i++)
                    L_DispContainerSetCellScale(hWnd, targets[i], scale, 0);
                break;
            case MedicalViewerActionType.Offset:
                double offsetX = subCell.OffsetX + dx, offsetY = subCell.OffsetY + dy;
                for (int i = 0; (dx != 0 || dy != 0) && i < targets.Count; i++)
                    L_DispContainerSetCellOffset(hWnd, targets[i], offsetX, offsetY);
                break;
            case MedicalViewerActionType.Stack:
                drag.Stack += dy;
                if (Math.Abs(drag.Stack) >= 8 && cell.FrameCount > 0 && targets.Count > 0)
                {
                    int frame = Math.Min(cell.FrameCount - 1, Math.Max(0, active + drag.Stack / 8 * Math.Max(1, EngineActionValues(cell, drag.Action, active, 1)[4])));
                    drag.Stack %= 8;
                    if (frame != active)
                    {
                        cell.FirstFrame = Math.Max(0, cell.FirstFrame + frame - active);
                        EngineSetActiveSubCell(hWnd, frame);
                    }
                }
                break;
            case MedicalViewerActionType.MagnifyGlass:
            case MedicalViewerActionType.SpyGlass:
                API_MoveMangnifyGlass(hWnd, lParam);
                if (drag.Action == (int)MedicalViewerActionType.SpyGlass)
                    EngineSpyGlassText(control, cell, ANNECB.ANNECB_UPDATESPYGLASSTEXTINFO, new Point((short)lParam, (short)(lParam >> 16)));
                break;
            case MedicalViewerActionType.Alpha:
                foreach (int index in targets)
                    foreach (EngineSubCell each in cell.Targets(index))
                        each.Alpha = Math.Min(255, Math.Max(0, each.Alpha + dx));
                EngineInvalidate(hWnd);
                break;
        }
    }

    // The spy glass hands the frame to the cell's spy glass callback; the glass then magnifies the
    // image the callback gives back (handlers may have changed it).
    static unsafe void EngineSpyGlassStarted(MedicalViewerBaseCell control, EngineCell cell, int frame)
    {
        EngineCallBack callBack = EngineCallBackOf(control.Handle, nameof(MedicalViewerCell_SpyGlassStartedCallback));
        byte* bitmap = stackalloc byte[216], updated = stackalloc byte[216];
        if (callBack == null || !EngineFrameBitmap(cell, frame, bitmap))
            return;
        for (int i = 0; i < 216; i++)
            updated[i] = 0;
        ((delegate*<HWND__*, int, int, _BITMAPHANDLE*, _BITMAPHANDLE*, void*, _BITMAPHANDLE*>)callBack.Function)((HWND__*)control.Handle, EngineCellIndex(control), frame, (_BITMAPHANDLE*)bitmap, (_BITMAPHANDLE*)updated, (void*)callBack.UserData);
        cell.SpyGlassImage?.Dispose();
        cell.SpyGlassImage = *(byte**)(updated + 32) == null ? null : EngineBitmapImage(updated, cell.SubCell(frame), EngineFrameTable(control, cell, frame, updated, EngineCallBackOf(control.Handle, nameof(MedicalViewerCell_WindowLevelDotNetCallBack)) != null));
    }

    // The spy glass's texts as its block asks for them (the zoom above the glass, the image point
    // below it): shown when it starts (ANNECB_DISPLAYSPYGLASSTEXTINFO), then moved with it; they go
    // with the glass (API_StopMangnifyGlass).
    static unsafe void EngineSpyGlassText(MedicalViewerBaseCell control, EngineCell cell, uint message, Point point)
    {
        EngineCallBack callBack = EngineCallBackOf(control.Handle, nameof(MedicalViewerCell_AnnotationDotNetCallBack));
        byte[] block = EngineActionBlock(cell, (int)MedicalViewerActionType.SpyGlass, cell.ActiveSubCell);
        if (callBack == null || block == null || BitConverter.ToInt32(block, 0) == 0 && BitConverter.ToInt32(block, 4) == 0)
            return;
        tagANNOTATIONSTRUCT text = new tagANNOTATIONSTRUCT { CellIndex = cell.ActiveSubCell, x = point.X, y = point.Y, Width = EngineGlassValue(block, 16, 150), Height = EngineGlassValue(block, 20, 150),
            StretchSize = EngineGlassValue(block, 24, 200), bTop = BitConverter.ToInt32(block, 0), bBottom = BitConverter.ToInt32(block, 4) };
        ((delegate*<int, void*, uint, void*, int>)callBack.Function)(EngineCellIndex(control), &text, message, (void*)callBack.UserData);
    }

    // With ZoomOnScroll in its block, the wheel during a spy glass drag changes the glass's zoom by
    // 10 percent a notch (up zooms in, down to 10 at least); the zoom text follows.
    static unsafe void EngineMouseWheel(object sender, MouseEventArgs e)
    {
        EngineDrag drag = _engineDrag;
        if (drag == null || drag.Cell != sender || drag.Action != (int)MedicalViewerActionType.SpyGlass)
            return;
        EngineCell cell = EngineCellOf((HWND__*)drag.Cell.Handle);
        byte[] block = EngineActionBlock(cell, drag.Action, cell.ActiveSubCell);
        if (block == null || BitConverter.ToInt32(block, 8) == 0)
            return;
        Buffer.BlockCopy(BitConverter.GetBytes(Math.Max(10, EngineGlassValue(block, 24, 200) + e.Delta / 120 * 10)), 0, block, 24, 4);
        EngineSpyGlassText(drag.Cell, cell, ANNECB.ANNECB_SETSPYGLASSTEXTINFO, drag.Last);
        EngineInvalidate((HWND__*)drag.Cell.Handle);
    }

    // The active sub-cell changes: it is brought into view, and the cell's sub-cell callbacks
    // hear of it.
    internal static unsafe void EngineSetActiveSubCell(HWND__* hWnd, int frame)
    {
        EngineCell cell = EngineCellOf(hWnd);
        MedicalViewerBaseCell control = EngineCellControl(hWnd);
        int previous = cell.ActiveSubCell, slots = EngineSlotCount(control);
        if (frame < cell.FirstFrame || frame >= cell.FirstFrame + slots)
            cell.FirstFrame = frame < cell.FirstFrame ? frame : frame - slots + 1;
        cell.ActiveSubCell = frame;
        EngineInvalidate(hWnd);
        if (frame == previous)
            return;
        int index = EngineCellIndex(control);
        foreach (string name in new[] { nameof(MedicalViewerCell_SelectedSubCellChangedCallback), nameof(MedicalViewerMultiCell_ActiveSubCellChangedCallback) })
        {
            EngineCallBack callBack = EngineCallBackOf((IntPtr)hWnd, name);
            if (callBack != null)
                ((delegate*<HWND__*, int, int, int, void*, int>)callBack.Function)(hWnd, index, frame, previous, (void*)callBack.UserData);
        }
    }

    // A resized cell keeps its frames fitted; the annotations follow at the next paint.
    static unsafe void EngineCellResized(MedicalViewerBaseCell control)
    {
        EngineCallBack callBack = EngineCallBackOf(control.Handle, nameof(MedicalViewerCell_AnnotationDotNetCallBack));
        if (callBack != null)
            ((delegate*<int, void*, uint, void*, int>)callBack.Function)(EngineCellIndex(control), null, ANNECB.ANNECB_SIZE, (void*)callBack.UserData);
        control.Invalidate();
    }

    // The rectangle, square, ellipse, circle and free hand region actions: the dragged shape (from
    // its centre with the action's CreateFromCenter), or the traced outline, in image pixels, is
    // combined with the frame's region by the action's Operation; the result goes to the frame
    // through the cell's region callback, the shape and the operation to the region created one.
    static unsafe void EngineRegion(EngineDrag drag, Point end)
    {
        MedicalViewerActionType action = (MedicalViewerActionType)drag.Action;
        if (action != MedicalViewerActionType.RectangleRegion && action != MedicalViewerActionType.SquareRegion && action != MedicalViewerActionType.EllipseRegion && action != MedicalViewerActionType.CircleRegion && action != MedicalViewerActionType.FreeHandRegion)
            return;
        HWND__* hWnd = (HWND__*)drag.Cell.Handle.ToPointer();
        EngineCell cell = EngineCellOf(hWnd);
        int frame = GetSubCellIndex(hWnd, drag.Start.X, drag.Start.Y), index = EngineCellIndex(drag.Cell);
        EngineCallBack callBack = EngineCallBackOf(drag.Cell.Handle, nameof(MedicalViewerCell_DotNetCallBack));
        if (frame == -1 || callBack == null)
            return;
        byte[] block = EngineActionBlock(cell, drag.Action, frame, 0) ?? new byte[MedicalViewerBaseCell.ActionBlockSize];
        RasterRegionCombineMode operation = (RasterRegionCombineMode)BitConverter.ToInt32(block, 4);
        PointF start = EngineMap(hWnd, frame, drag.Start, true), stop = EngineMap(hWnd, frame, end, true);
        if (BitConverter.ToInt32(block, 0) != 0)
            start = new PointF(2 * start.X - stop.X, 2 * start.Y - stop.Y);
        float width = Math.Abs(stop.X - start.X), height = Math.Abs(stop.Y - start.Y);
        if (action == MedicalViewerActionType.SquareRegion || action == MedicalViewerActionType.CircleRegion)
            width = height = Math.Min(width, height);
        RectangleF shape = new RectangleF(stop.X < start.X ? start.X - width : start.X, stop.Y < start.Y ? start.Y - height : start.Y, width, height);
        using (GraphicsPath path = new GraphicsPath())
        {
            if (action == MedicalViewerActionType.FreeHandRegion)
            {
                if (drag.Trace.Count > 2)
                    path.AddPolygon(drag.Trace.ConvertAll(point => EngineMap(hWnd, frame, point, true)).ToArray());
            }
            else if (action == MedicalViewerActionType.RectangleRegion || action == MedicalViewerActionType.SquareRegion)
                path.AddRectangle(shape);
            else
                path.AddEllipse(shape);
            if (path.GetBounds().Width < 1 || path.GetBounds().Height < 1)
                return;
            using (Region created = new Region(path))
            using (Region region = operation == RasterRegionCombineMode.Set || cell.SubCell(frame).Region == null ? new Region(Rectangle.Empty) : cell.SubCell(frame).Region.Clone())
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                if (operation == RasterRegionCombineMode.And)
                    region.Intersect(created);
                else if (operation == RasterRegionCombineMode.Xor)
                    region.Xor(created);
                else
                    region.Union(created);
                IntPtr hRgn = region.GetHrgn(graphics), hCreated = created.GetHrgn(graphics);
                ((delegate*<HRGN__*, _RGNXFORM*, int, int, void*, int>)callBack.Function)((HRGN__*)hRgn, null, index, frame, (void*)callBack.UserData);
                EngineCallBack createdCallBack = EngineCallBackOf(drag.Cell.Handle, nameof(MedicalViewerCell_RegionCreatedCallback));
                if (createdCallBack != null)
                    ((delegate*<HWND__*, HRGN__*, int, int, uint, void*, int>)createdCallBack.Function)(hWnd, (HRGN__*)hCreated, index, frame, (uint)operation, (void*)createdCallBack.UserData);
                region.ReleaseHrgn(hRgn);
                created.ReleaseHrgn(hCreated);
            }
        }
        EngineReadRegions(hWnd, frame);
    }
}

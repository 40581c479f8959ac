// Plain stand-in for the native display engine, written for this project: the engine's windows.
// The engine drew and drove the viewer and cell windows itself; here it hooks their WinForms
// events, places the cells of a viewer in its rows x columns grid (explode mode: by each cell's
// LayoutPosition) and places them again when the viewer is resized. The splitters of the grid are
// gaps of the viewer between the cells, which the mouse drags.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Leadtools.MedicalViewer;

internal partial class NativeMethods
{
    static readonly HashSet<Control> _engineHooked = new HashSet<Control>();

    // A window becomes the engine's when it registers its callbacks or joins a container.
    static void EngineHook(IntPtr hWnd)
    {
        Control control = Control.FromHandle(hWnd);
        if (control == null || !_engineHooked.Add(control))
            return;
        control.Disposed += (sender, e) => _engineHooked.Remove(control);
        MedicalViewer viewer = control as MedicalViewer;
        if (viewer != null)
        {
            viewer.ClientSizeChanged += (sender, e) => EngineLayout(viewer);
            viewer.ControlAdded += (sender, e) => EngineLayout(viewer);
            viewer.ControlRemoved += (sender, e) => EngineLayout(viewer);
            viewer.MouseDown += EngineSplitterMouseDown;
            viewer.MouseMove += EngineSplitterMouseMove;
            viewer.MouseUp += (sender, e) => { _engineSplitterDrag = null; EngineSplitterCursor(viewer, e.Location); };
            viewer.MouseLeave += (sender, e) => EngineSplitterCursor(viewer, null);
            return;
        }
        MedicalViewerBaseCell cell = control as MedicalViewerBaseCell;
        if (cell == null)
            return;
        cell.Disposed += (sender, e) => EngineDropCell(hWnd);
        EngineSubclass();
        cell.PreviewKeyDown += EngineKeyDown;
        cell.ClientSizeChanged += (sender, e) => EngineCellResized(cell);
        cell.MouseWheel += EngineMouseWheel;
    }

    // The splitters of a grid side: count - 1 positions in parts of the viewer, evenly spaced
    // unless set.
    static unsafe double[] EngineSplitters(void* hContainer, int horizontal, int count)
    {
        EngineContainer container = EngineContainerOf(hContainer);
        double[] positions = new double[Math.Max(0, count - 1)];
        for (int i = 0; i < positions.Length; i++)
            if (!container.SplitterPositions.TryGetValue((horizontal, i), out positions[i]))
                positions[i] = (i + 1) / (double)count;
        return positions;
    }

    // p2 1 for the row splitters, 0 for the column splitters; p3 of them.
    internal static unsafe partial void L_DispContainerFillSplitterArray(void* p0, double* p1, int p2, int p3)
    {
        double[] positions = EngineSplitters(p0, p2, p3 + 1);
        for (int i = 0; i < p3; i++)
            p1[i] = positions[i];
    }

    // Grid mode: cell i sits at row i / columns (less the first visible row) and column
    // i % columns, between the splitters; cells outside the visible rows are hidden. An exploded
    // viewer shows its first selected cell over the whole viewer. Explode mode places each cell by
    // its LayoutPosition, in parts of the viewer.
    internal static unsafe void EngineLayout(MedicalViewer viewer)
    {
        void* hContainer = viewer.Handle.ToPointer();
        EngineContainer container = EngineContainerOf(hContainer);
        Size size = viewer.ClientSize;
        int rows = Math.Max(1, viewer.Rows), columns = Math.Max(1, viewer.Columns);
        double[] rowSplitters = EngineSplitters(hContainer, 1, rows), columnSplitters = EngineSplitters(hContainer, 0, columns);
        IntPtr exploded = IntPtr.Zero;
        if (viewer.GridMode && container.Exploded != 0)
            foreach (IntPtr hCell in container.Cells)
                if (exploded == IntPtr.Zero && EngineCellOf((HWND__*)hCell).Selected)
                    exploded = hCell;
        for (int i = 0; i < container.Cells.Count; i++)
        {
            MedicalViewerBaseCell cell = EngineCellControl((HWND__*)container.Cells[i]);
            if (cell == null)
                continue;
            Rectangle bounds;
            bool visible = true;
            if (!viewer.GridMode)
            {
                MedicalViewerLayoutPosition position = cell.LayoutPosition;
                bounds = position.RightBottom.X > position.LeftTop.X && position.RightBottom.Y > position.LeftTop.Y
                    ? Rectangle.FromLTRB((int)(position.LeftTop.X * size.Width), (int)(position.LeftTop.Y * size.Height), (int)(position.RightBottom.X * size.Width), (int)(position.RightBottom.Y * size.Height))
                    : new Rectangle(Point.Empty, size);
            }
            else if (exploded != IntPtr.Zero)
            {
                bounds = new Rectangle(Point.Empty, size);
                visible = container.Cells[i] == exploded;
            }
            else
            {
                int row = i / columns - (int)container.FirstVisibleRow, column = i % columns;
                visible = row >= 0 && row < rows;
                bounds = visible ? Rectangle.FromLTRB(EngineEdge(columnSplitters, column, size.Width, 1), EngineEdge(rowSplitters, row, size.Height, 1),
                                                      EngineEdge(columnSplitters, column + 1, size.Width, -1), EngineEdge(rowSplitters, row + 1, size.Height, -1)) : Rectangle.Empty;
            }
            if (visible)
                cell.Bounds = bounds;
            cell.Visible = visible;
        }
    }

    // Edge index of a side cut by splitters: 0 is the start, splitters.Length + 1 the end. A
    // splitter is a gap EngineSplitterGap pixels wide: side 1 gives the edge of the cell after it,
    // -1 of the cell before it.
    static int EngineEdge(double[] splitters, int index, int length, int side)
    {
        return index <= 0 ? 0 : index > splitters.Length ? length : (int)(splitters[index - 1] * length) + side * EngineSplitterGap / 2;
    }

    const int EngineSplitterGap = 4;

    // The viewer and the row and column splitters (-1 for none) that the left button drags.
    static (MedicalViewer Viewer, int Row, int Column)? _engineSplitterDrag;

    // The splitter whose gap holds the point of a side, or -1.
    static int EngineSplitterAt(double[] splitters, int at, int length)
    {
        for (int i = 0; i < splitters.Length; i++)
        {
            int edge = (int)(splitters[i] * length);
            if (at >= edge - EngineSplitterGap / 2 && at < edge + EngineSplitterGap / 2)
                return i;
        }
        return -1;
    }

    // The row and column splitters under a point of the viewer: none outside the grid mode's
    // unexploded grid.
    static unsafe (int Row, int Column) EngineSplittersAt(MedicalViewer viewer, Point p)
    {
        void* hContainer = viewer.Handle.ToPointer();
        if (!viewer.GridMode || EngineContainerOf(hContainer).Exploded != 0)
            return (-1, -1);
        return (EngineSplitterAt(EngineSplitters(hContainer, 1, Math.Max(1, viewer.Rows)), p.Y, viewer.ClientSize.Height),
                EngineSplitterAt(EngineSplitters(hContainer, 0, Math.Max(1, viewer.Columns)), p.X, viewer.ClientSize.Width));
    }

    static void EngineSplitterMouseDown(object sender, MouseEventArgs e)
    {
        MedicalViewer viewer = (MedicalViewer)sender;
        (int row, int column) = EngineSplittersAt(viewer, e.Location);
        if (e.Button == MouseButtons.Left && (row >= 0 || column >= 0))
            _engineSplitterDrag = (viewer, row, column);
    }

    // The viewer shows the cursor its Cursor reads back: over a splitter (a point of the viewer)
    // its resize cursor, elsewhere the default one. The cells that keep no cursor of their own show
    // the viewer's.
    static void EngineSplitterCursor(MedicalViewer viewer, Point? p)
    {
        (int row, int column) = p == null ? (-1, -1) : EngineSplittersAt(viewer, p.Value);
        Cursor cursor = row >= 0 && column >= 0 ? viewer.ResizeBoth : row >= 0 ? viewer.ResizeVerticalCursor : column >= 0 ? viewer.ResizeHorizontalCursor : Cursors.Default;
        viewer._defaultCursor = cursor;
        viewer.Cursor = cursor;
    }

    // A drag moves the splitter (both at an intersection), which stays 0.01 from its neighbours
    // within 0 to 0.99.
    static unsafe void EngineSplitterMouseMove(object sender, MouseEventArgs e)
    {
        MedicalViewer viewer = (MedicalViewer)sender;
        if (_engineSplitterDrag == null || _engineSplitterDrag.Value.Viewer != viewer)
        {
            EngineSplitterCursor(viewer, e.Location);
            return;
        }
        void* hContainer = viewer.Handle.ToPointer();
        EngineMoveSplitter(hContainer, 1, _engineSplitterDrag.Value.Row, Math.Max(1, viewer.Rows), e.Y / (double)viewer.ClientSize.Height);
        EngineMoveSplitter(hContainer, 0, _engineSplitterDrag.Value.Column, Math.Max(1, viewer.Columns), e.X / (double)viewer.ClientSize.Width);
        EngineGridChanged(hContainer);
    }

    static unsafe void EngineMoveSplitter(void* hContainer, int horizontal, int index, int count, double position)
    {
        if (index < 0)
            return;
        double[] splitters = EngineSplitters(hContainer, horizontal, count);
        double min = index == 0 ? 0 : splitters[index - 1] + 0.01, max = index == splitters.Length - 1 ? 0.99 : splitters[index + 1] - 0.01;
        EngineContainerOf(hContainer).SplitterPositions[(horizontal, index)] = Math.Max(min, Math.Min(max, position));
    }

    // A grid change (splitters, explode, first row) is laid out and reported to the viewer.
    static unsafe void EngineGridChanged(void* hContainer)
    {
        MedicalViewer viewer = Control.FromHandle((IntPtr)hContainer) as MedicalViewer;
        if (viewer == null)
            return;
        EngineLayout(viewer);
        EngineCallBack callBack = EngineCallBackOf((IntPtr)hContainer, nameof(MedicalViewer_GenericCallBack));
        if (callBack != null)
            ((delegate*<void*, uint, void*, int>)callBack.Function)(null, 1u, (void*)callBack.UserData);
    }
}

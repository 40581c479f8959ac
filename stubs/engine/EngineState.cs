// Plain stand-in for the native display engine, written for this project: the engine's state,
// kept per viewer (container) and per cell, keyed by window handle and created on first use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Leadtools.MedicalViewer;

internal partial class NativeMethods
{
    // A registered callback: the NativeMethods thunk's function pointer and its user data record.
    internal sealed class EngineCallBack
    {
        public IntPtr Function;
        public IntPtr UserData;
        public bool Enabled;
    }

    internal sealed class EngineContainer
    {
        public readonly List<IntPtr> Cells = new List<IntPtr>();
        public int AllowMultipleSelection, Exploded;
        public uint FirstVisibleRow, SynchronizationFlag;
        // The viewer's low memory usage switch, which the cells added while it is on follow too.
        public bool LowMemory;
        public readonly Dictionary<(int, int), double> SplitterPositions = new Dictionary<(int, int), double>();
    }

    internal sealed class EngineSubCell
    {
        public int Width, Center, DefaultWidth, DefaultCenter, Rotation;
        public int BoundsEnabled, MinimumCenter, MaximumCenter, MinimumWidth, MaximumWidth;
        public double OffsetX, OffsetY, Scale = 1.0;
        public bool Flipped, Reversed, Inverted, Frozen;
        public float DpiX, DpiY;
        public int Alpha = 255;
        // The region of the frame, in image pixels, as the engine last read it from its page (null
        // when it has none).
        public Region Region;
        // What the annotation container was last told: the image size and the zoom and offset.
        public Size AnnotationSize;
        public PointF AnnotationOffset;
        public double AnnotationScale;

        public EngineSubCell Clone() => (EngineSubCell)MemberwiseClone();
    }

    internal sealed partial class EngineCell
    {
        public bool Selected, Frozen, Animated;
        public int AnimationStart, AnimationCount;
        public int FrameCount, RepaintLock, ActiveSubCell, FirstFrame;
        public Point? Magnifier;
        // What the spy glass shows in place of the frame: the image its started handler gave back.
        public Bitmap SpyGlassImage;
        public string NoImageText, SynchronizationID;
        public Timer Timer;
        // Low memory usage: the frames the cell holds and those asked for (null otherwise).
        public HashSet<int> Loaded, Requested;
        // Low memory usage by the viewer's switch rather than the cell's own.
        public bool ViewerLowMemory;
        // Low memory usage: copies of the frames (or thumbnails) the host sent, shown where the
        // cell's bitmap list has no such frame.
        public readonly Dictionary<int, Leadtools.RasterImage> Sent = new Dictionary<int, Leadtools.RasterImage>();
        // The values of each frame before the engine first levelled it through the cell.
        public readonly Dictionary<int, byte[]> Originals = new Dictionary<int, byte[]>();
        public IntPtr BitmapList;
        public double PixelSpacing;
        public readonly HashSet<int> Actions = new HashSet<int>();
        // The cut lines of a generator cell, in the engine's order (EngineCutLines.cs).
        public readonly List<EngineCutLine> CutLines = new List<EngineCutLine>();
        public readonly Dictionary<int, (int Action, uint Flags)> Buttons = new Dictionary<int, (int, uint)>();
        public readonly Dictionary<(int, int), uint> Keys = new Dictionary<(int, int), uint>();
        public readonly Dictionary<(int, int, uint), byte[]> ActionProperties = new Dictionary<(int, int, uint), byte[]>();
        // Key -1 holds the values for all sub-cells; a sub-cell gets a copy of it on first use.
        public readonly Dictionary<int, EngineSubCell> SubCells = new Dictionary<int, EngineSubCell> { { -1, new EngineSubCell() } };

        public EngineSubCell SubCell(int index)
        {
            if (index < -1)
                index = ActiveSubCell;
            EngineSubCell subCell;
            if (!SubCells.TryGetValue(index, out subCell))
                SubCells[index] = subCell = SubCells[-1].Clone();
            return subCell;
        }

        // -1 addresses every sub-cell, and the values given to sub-cells that appear later.
        public IEnumerable<EngineSubCell> Targets(int index)
        {
            return index == -1 ? new List<EngineSubCell>(SubCells.Values) : new List<EngineSubCell> { SubCell(index) };
        }
    }

    static readonly Dictionary<IntPtr, EngineContainer> _engineContainers = new Dictionary<IntPtr, EngineContainer>();
    static readonly Dictionary<IntPtr, EngineCell> _engineCells = new Dictionary<IntPtr, EngineCell>();
    static readonly Dictionary<IntPtr, int> _engineUpdateCounts = new Dictionary<IntPtr, int>();
    static readonly Dictionary<(IntPtr, string), EngineCallBack> _engineCallBacks = new Dictionary<(IntPtr, string), EngineCallBack>();

    // The container handle is the viewer's window handle (L_IntDispContainerGetHandle).
    internal static unsafe EngineContainer EngineContainerOf(void* hContainer)
    {
        EngineContainer container;
        if (!_engineContainers.TryGetValue((IntPtr)hContainer, out container))
            _engineContainers[(IntPtr)hContainer] = container = new EngineContainer();
        return container;
    }

    internal static unsafe EngineCell EngineCellOf(HWND__* hWnd)
    {
        EngineCell cell;
        if (!_engineCells.TryGetValue((IntPtr)hWnd, out cell))
            _engineCells[(IntPtr)hWnd] = cell = new EngineCell();
        return cell;
    }

    // The cells of the container that holds the given cell (only the cell itself when it is in none).
    internal static unsafe List<IntPtr> EngineSiblingsOf(HWND__* hWnd)
    {
        foreach (EngineContainer container in _engineContainers.Values)
            if (container.Cells.Contains((IntPtr)hWnd))
                return container.Cells;
        return new List<IntPtr> { (IntPtr)hWnd };
    }

    internal static unsafe MedicalViewerBaseCell EngineCellControl(HWND__* hWnd)
    {
        return Control.FromHandle((IntPtr)hWnd) as MedicalViewerBaseCell;
    }

    // Where the engine raises a callback it calls this: the registered pair, or null when the
    // callback is not registered or is switched off.
    internal static EngineCallBack EngineCallBackOf(IntPtr hWnd, string name)
    {
        EngineCallBack callBack;
        return _engineCallBacks.TryGetValue((hWnd, name), out callBack) && callBack.Enabled && callBack.Function != IntPtr.Zero ? callBack : null;
    }

    // A window repaints only when neither it nor its viewer is inside BeginUpdate/EndUpdate.
    internal static unsafe bool EngineCanUpdate(HWND__* hWnd)
    {
        int count;
        if (_engineUpdateCounts.TryGetValue((IntPtr)hWnd, out count) && count > 0)
            return false;
        Control control = Control.FromHandle((IntPtr)hWnd);
        return control == null || control.Parent == null || !_engineUpdateCounts.TryGetValue(control.Parent.Handle, out count) || count <= 0;
    }

    // Returns 1, the engine's success, for the functions that only draw the window again.
    internal static unsafe int EngineInvalidate(HWND__* hWnd)
    {
        Control control = Control.FromHandle((IntPtr)hWnd);
        if (control != null && EngineCanUpdate(hWnd) && (!_engineCells.ContainsKey((IntPtr)hWnd) || _engineCells[(IntPtr)hWnd].RepaintLock == 0))
            control.Invalidate(true);
        return 1;
    }
}

// Plain stand-in for the native display engine, written for this project: the container (viewer)
// functions, the cell list, selection, freezing and update batching.
using System;
using System.Collections.Generic;
using Leadtools.MedicalViewer;

internal partial class NativeMethods
{
    // The void* container handle the other calls take is the viewer's window handle itself.
    internal static unsafe partial void* L_IntDispContainerGetHandle(HWND__* p0) => p0;

    // p0 the cell window, p1 the container, p2 the index (past the end or -1 appends).
    internal static unsafe partial int L_DispContainerInsertCellForDotNetVersion(HWND__* p0, void* p1, int p2, uint p3, int p4, int p5, uint p6)
    {
        List<IntPtr> cells = EngineContainerOf(p1).Cells;
        cells.Remove((IntPtr)p0);
        cells.Insert(p2 < 0 || p2 > cells.Count ? cells.Count : p2, (IntPtr)p0);
        EngineCellOf(p0);
        if (EngineContainerOf(p1).LowMemory)
            EngineViewerLowMemory(p0, true);
        EngineHook((IntPtr)p0);
        EngineHook((IntPtr)p1);
        EngineGridChanged(p1);
        return 1;
    }

    internal static unsafe partial int L_DispContainerRemoveCell(void* p0, int p1, uint p2)
    {
        List<IntPtr> cells = EngineContainerOf(p0).Cells;
        if (p1 >= 0 && p1 < cells.Count)
        {
            // A removed cell's animation stops with it; the cell keeps its state until its window goes.
            EngineCellOf((HWND__*)cells[p1]).Timer?.Stop();
            cells.RemoveAt(p1);
            EngineGridChanged(p0);
        }
        return 1;
    }

    // The cell's window goes, and its state with it.
    static void EngineDropCell(IntPtr hWnd)
    {
        EngineCell cell;
        if (_engineCells.TryGetValue(hWnd, out cell))
            cell.Timer?.Dispose();
        _engineCells.Remove(hWnd);
    }

    internal static unsafe partial int L_DispContainerGetCellCount(void* p0, uint p1) => EngineContainerOf(p0).Cells.Count;

    internal static partial int NumberOfCells()
    {
        int count = 0;
        foreach (EngineContainer container in _engineContainers.Values)
            count += container.Cells.Count;
        return count;
    }

    internal static unsafe partial int L_DispContainerExplodeViewer(void* p0, int p1, uint p2)
    {
        EngineContainerOf(p0).Exploded = p1;
        EngineGridChanged(p0);
        return 1;
    }

    // The exploded cell already fills the whole viewer.
    internal static unsafe partial int L_DispContainerSetFullExploded(void* p0, int p1, uint p2) => 1;

    internal static unsafe partial void L_DispContainerSetPosition(void* p0, int p1, int p2, double p3)
    {
        EngineContainerOf(p0).SplitterPositions[(p1, p2)] = p3;
        EngineGridChanged(p0);
    }

    internal static unsafe partial int L_DispContainerSetFirstVisibleRow(void* p0, uint p1, uint p2)
    {
        EngineContainer container = EngineContainerOf(p0);
        // A row outside the grid (the rows the viewer shows or its cells fill) is an invalid parameter.
        MedicalViewer viewer = System.Windows.Forms.Control.FromHandle((IntPtr)p0) as MedicalViewer;
        int columns = viewer == null ? 1 : Math.Max(1, viewer.Columns);
        if (viewer != null && p1 >= Math.Max(viewer.Rows, (container.Cells.Count + columns - 1) / columns))
            return -13;
        if (container.FirstVisibleRow == p1)
            return 1;
        container.FirstVisibleRow = p1;
        EngineGridChanged(p0);
        // The rows scroll as the engine's scroll bar would move them.
        EngineCallBack callBack = EngineCallBackOf((IntPtr)p0, nameof(MedicalViewer_ViewerScrollCallBack));
        if (callBack != null)
            ((delegate*<void*, int, void*, int>)callBack.Function)(p0, (int)p1, (void*)callBack.UserData);
        return 1;
    }

    internal static unsafe partial void SetAllowMultipleSelection(void* p0, int p1) => EngineContainerOf(p0).AllowMultipleSelection = p1;

    // Kept only: the code does not show what the engine does with the synchronization type.
    internal static unsafe partial void SetSynchronizationFlag(void* p0, uint p1) => EngineContainerOf(p0).SynchronizationFlag = p1;

    internal static unsafe partial int L_DispContainerSetViewerScrollAlignLeft(void* p0, int p1) => 1;

    internal static unsafe partial int L_SetShowReferenceLineForSelectedCellsOnly(void* p0, int p1) => 1;

    // Low memory usage for every cell of the container and those added while it is on, as the
    // cell's own switch sets it: the cell holds none of its frames and asks for those it shows;
    // switched off, it holds them all again. A cell already in low memory usage (by its own switch)
    // is left as it is.
    internal static unsafe partial int APIUpdateAllCells(void* p0, int p1)
    {
        EngineContainerOf(p0).LowMemory = p1 != 0;
        foreach (IntPtr hCell in EngineContainerOf(p0).Cells)
            EngineViewerLowMemory((HWND__*)hCell, p1 != 0);
        return 1;
    }

    static unsafe void EngineViewerLowMemory(HWND__* hWnd, bool on)
    {
        EngineCell cell = EngineCellOf(hWnd);
        if (on ? cell.Loaded != null : !cell.ViewerLowMemory)
            return;
        cell.ViewerLowMemory = on;
        cell.Loaded = on ? new HashSet<int>() : null;
        cell.Requested = on ? new HashSet<int>() : null;
        EngineInvalidate(hWnd);
    }

    // uFlags 0x10000000 addresses every cell of the container, 0x20000000 its selected cells.
    static unsafe List<IntPtr> EngineAddressed(HWND__* hWnd, uint uFlags)
    {
        if ((uFlags & 0x30000000u) == 0)
            return new List<IntPtr> { (IntPtr)hWnd };
        List<IntPtr> cells = new List<IntPtr>();
        foreach (IntPtr cell in EngineSiblingsOf(hWnd))
            if ((uFlags & 0x10000000u) != 0 || EngineCellOf((HWND__*)cell).Selected)
                cells.Add(cell);
        return cells;
    }

    internal static unsafe partial int L_DispContainerSelectCell(HWND__* p0, int p1, uint p2)
    {
        bool changed = false;
        foreach (IntPtr cell in EngineAddressed(p0, p2))
            changed |= EngineSetSelected((HWND__*)cell, p1 != 0);
        // Without multiple selection a cell selected on its own is the only selected one.
        MedicalViewer viewer = EngineCellControl(p0)?.Parent as MedicalViewer;
        if (p1 != 0 && (p2 & 0x30000000u) == 0 && viewer != null && EngineContainerOf(viewer.Handle.ToPointer()).AllowMultipleSelection == 0)
            foreach (IntPtr cell in EngineSiblingsOf(p0))
                if (cell != (IntPtr)p0)
                    changed |= EngineSetSelected((HWND__*)cell, false);
        if (changed)
            EngineSelectionChanged(p0);
        return 1;
    }

    static unsafe bool EngineSetSelected(HWND__* hWnd, bool selected)
    {
        EngineCell cell = EngineCellOf(hWnd);
        if (cell.Selected == selected)
            return false;
        cell.Selected = selected;
        EngineInvalidate(hWnd);
        return true;
    }

    // The viewer hears of a new selection with the index of the cell that changed and the indexes
    // of all selected cells; an exploded viewer shows the new selection.
    static unsafe void EngineSelectionChanged(HWND__* hWnd)
    {
        MedicalViewerBaseCell control = EngineCellControl(hWnd);
        MedicalViewer viewer = control?.Parent as MedicalViewer;
        if (viewer == null)
            return;
        List<IntPtr> cells = EngineContainerOf(viewer.Handle.ToPointer()).Cells;
        List<int> selected = new List<int>();
        for (int i = 0; i < cells.Count; i++)
            if (EngineCellOf((HWND__*)cells[i]).Selected)
                selected.Add(i);
        if (EngineContainerOf(viewer.Handle.ToPointer()).Exploded != 0)
            EngineLayout(viewer);
        EngineCallBack callBack = EngineCallBackOf(viewer.Handle, nameof(MedicalViewer_SelectedCellsChangedCallBack));
        int[] indexes = selected.ToArray();
        if (callBack != null)
            fixed (int* pIndexes = indexes)
                ((delegate*<int, int*, int, void*, int>)callBack.Function)(cells.IndexOf((IntPtr)hWnd), pIndexes, indexes.Length, (void*)callBack.UserData);
    }

    internal static unsafe partial int L_DispContainerIsCellSelected(HWND__* p0, uint p1) => EngineCellOf(p0).Selected ? 1 : 0;

    internal static unsafe partial int L_DispContainerFreezeCell(HWND__* p0, int p1, uint p2)
    {
        foreach (IntPtr cell in EngineAddressed(p0, p2))
            EngineCellOf((HWND__*)cell).Frozen = p1 != 0;
        return 1;
    }

    internal static unsafe partial int L_DispContainerIsCellFrozen(HWND__* p0, uint p1) => EngineCellOf(p0).Frozen ? 1 : 0;

    // Update batching takes the viewer window or a cell window.
    internal static unsafe partial int L_DispContainerBeginUpdate(HWND__* p0, uint p1)
    {
        int count;
        _engineUpdateCounts.TryGetValue((IntPtr)p0, out count);
        _engineUpdateCounts[(IntPtr)p0] = count + 1;
        return 1;
    }

    internal static unsafe partial int L_DispContainerEndUpdate(HWND__* p0, uint p1)
    {
        int count;
        _engineUpdateCounts.TryGetValue((IntPtr)p0, out count);
        _engineUpdateCounts[(IntPtr)p0] = count > 0 ? count - 1 : 0;
        if (count <= 1)
            EngineInvalidate(p0);
        return 1;
    }

    internal static unsafe partial int CanUpdateView(HWND__* p0) => EngineCanUpdate(p0) ? 1 : 0;

    internal static unsafe partial int IsDerivedFromBaseCell(HWND__* p0, uint p1) => 1;

    internal static partial int TestAvailabeGDIMemory() => 1;

    internal static unsafe partial int GetPotentialNumberOfHandles(HWND__* p0) => 0;

    internal static unsafe partial int IsThereEnoughUserObjects(HWND__* p0, int p1) => 1;
}

// Plain stand-in for the native display engine, written for this project: the actions of a cell,
// their mouse buttons, keys and property blocks.
using System;
using System.Runtime.InteropServices;
using Leadtools.MedicalViewer;

internal partial class NativeMethods
{
    internal static unsafe partial int L_DispContainerAddAction(HWND__* p0, int p1, uint p2) => EngineCellOf(p0).Actions.Add(p1) ? 1 : -1539;

    internal static unsafe partial int L_DispContainerRemoveAction(HWND__* p0, int p1, uint p2)
    {
        EngineCell cell = EngineCellOf(p0);
        if (!cell.Actions.Remove(p1))
            return -1538;
        foreach (int button in new System.Collections.Generic.List<int>(cell.Buttons.Keys))
            if (cell.Buttons[button].Action == p1)
                cell.Buttons.Remove(button);
        return 1;
    }

    internal static unsafe partial int L_DispContainerIsActionActive(HWND__* p0, int p1, uint p2) => EngineCellOf(p0).Actions.Contains(p1) ? 1 : 0;

    // A mouse button carries one action at a time, one that was added (or none, 0).
    internal static unsafe partial int L_DispContainerSetAction(HWND__* p0, int p1, int p2, uint p3)
    {
        EngineCell cell = EngineCellOf(p0);
        if (p1 != 0 && !cell.Actions.Contains(p1))
            return -1538;
        cell.Buttons[p2] = (p1, p3);
        return 1;
    }

    // A button or flags of 0 leave that part out of the check.
    internal static unsafe partial int L_DispContainerIsButtonValid(HWND__* p0, int p1, int p2, uint p3)
    {
        foreach (var button in EngineCellOf(p0).Buttons)
            if (button.Value.Action == p1 && (p2 == 0 || button.Key == p2) && (p3 == 0 || button.Value.Flags == p3))
                return 1;
        return 0;
    }

    // p2 is the key slot: 0 mouse up, 1 mouse down, 2 left, 3 right.
    internal static unsafe partial int L_DispContainerSetKeyboardAction(HWND__* p0, int p1, int p2, uint p3, uint p4)
    {
        EngineCellOf(p0).Keys[(p1, p2)] = p3;
        return 1;
    }

    // The block of (action, sub-cell, level) is kept as given; -1 stores it for every sub-cell. A
    // cell level (1) block also sets the values it carries: the window level, the scale in
    // percent, the offset and the stack's active sub-cell. A block of no level (-1: the region
    // and nudge tool setters mark none) is kept as the viewer level (0) one.
    internal static unsafe partial int L_DispContainerSetActionProperties(HWND__* p0, int p1, int p2, void* p3, uint p4)
    {
        EngineCell cell = EngineCellOf(p0);
        p4 = p4 > 1 ? 0 : p4;
        byte[] block = new byte[MedicalViewerBaseCell.ActionBlockSize];
        Marshal.Copy((IntPtr)p3, block, 0, MedicalViewerBaseCell.ActionBlockSize);
        if (p2 == -1)
            foreach (var key in new System.Collections.Generic.List<(int, int, uint)>(cell.ActionProperties.Keys))
                if (key.Item1 == p1 && key.Item3 == p4)
                    cell.ActionProperties.Remove(key);
        cell.ActionProperties[(p1, p2, p4)] = block;
        int* values = (int*)p3;
        if (p4 == 1)
            switch ((MedicalViewerActionType)p1)
            {
                case MedicalViewerActionType.WindowLevel:
                    L_DispContainerSetCellWidthCenter(p0, p2, values[6], values[7]);
                    break;
                case MedicalViewerActionType.Scale:
                    if (values[5] > 0)
                        L_DispContainerSetCellScale(p0, p2, values[5] / 100.0, 0);
                    break;
                case MedicalViewerActionType.Offset:
                    L_DispContainerSetCellOffset(p0, p2, values[4], values[5]);
                    break;
                case MedicalViewerActionType.Stack:
                    if (values[5] >= 0 && values[5] < cell.FrameCount)
                        EngineSetActiveSubCell(p0, values[5]);
                    break;
            }
        return 1;
    }

    // The block of (action, sub-cell, level) as ints (a sub-cell below -1 is the active one); zeros
    // for none.
    static int[] EngineActionValues(EngineCell cell, int action, int subCell, uint level)
    {
        int[] values = new int[MedicalViewerBaseCell.ActionBlockSize / 4];
        byte[] block = EngineActionBlock(cell, action, subCell < -1 ? cell.ActiveSubCell : subCell, level);
        if (block != null)
            Buffer.BlockCopy(block, 0, values, 0, block.Length);
        return values;
    }

    // A sub-cell without a block of its own reads the block stored for every sub-cell; with none
    // stored the caller's block stays as it is. The cell level carries the sub-cell's current values.
    internal static unsafe partial int L_DispContainerGetActionProperties(HWND__* p0, int p1, int p2, void* p3, uint p4)
    {
        EngineCell cell = EngineCellOf(p0);
        byte[] block;
        if (cell.ActionProperties.TryGetValue((p1, p2 < -1 ? cell.ActiveSubCell : p2, p4), out block) || cell.ActionProperties.TryGetValue((p1, -1, p4), out block))
            Marshal.Copy(block, 0, (IntPtr)p3, MedicalViewerBaseCell.ActionBlockSize);
        EngineSubCell subCell = cell.SubCell(p2);
        int* values = (int*)p3;
        if (p4 == 1)
            switch ((MedicalViewerActionType)p1)
            {
                case MedicalViewerActionType.WindowLevel:
                    values[6] = subCell.Width;
                    values[7] = subCell.Center;
                    break;
                case MedicalViewerActionType.Scale:
                    values[5] = (int)Math.Round(subCell.Scale * 100);
                    break;
                case MedicalViewerActionType.Offset:
                    values[4] = (int)subCell.OffsetX;
                    values[5] = (int)subCell.OffsetY;
                    break;
                case MedicalViewerActionType.Stack:
                    values[5] = cell.ActiveSubCell;
                    break;
            }
        return 1;
    }

    // The block kept for (action, sub-cell, level), else the one for every sub-cell; null for none.
    static byte[] EngineActionBlock(EngineCell cell, int action, int subCell, uint level)
    {
        byte[] block;
        return cell.ActionProperties.TryGetValue((action, subCell, level), out block) || cell.ActionProperties.TryGetValue((action, -1, level), out block) ? block : null;
    }

    // The block of an action of the frame (or of all sub-cells), the cell level's before the viewer
    // level's; null for none.
    static byte[] EngineActionBlock(EngineCell cell, int action, int frame) => EngineActionBlock(cell, action, frame, 1) ?? EngineActionBlock(cell, action, frame, 0);

    // A panoramic polygon is traced by one click a point.
    internal static partial int IsMultipleClickAction(int p0) => p0 == (int)Leadtools.MedicalViewer.MedicalViewerActionType.PanoramicPolygon ? 1 : 0;

    internal static unsafe partial int CheckIfMouseOverOtherStuff(HWND__* p0, int p1, int p2, int p3) => 0;

    // The cursor of the action's viewer-level block; null (the cell keeps its cursor) when none was
    // set. Only the window level, scale, offset, stack and alpha blocks carry one (their second word).
    internal static unsafe partial HICON__* API_GetActionCursor(HWND__* p0, uint p1) => p1 < (uint)MedicalViewerActionType.WindowLevel || p1 > (uint)MedicalViewerActionType.Alpha || p1 == (uint)MedicalViewerActionType.MagnifyGlass
        ? null : (HICON__*)EngineActionValues(EngineCellOf(p0), (int)p1, -2, 0)[1];

    // Distance of the point (p2, p3) from the segment (p4, p5)-(p6, p7).
    internal static unsafe partial double GetDistanceFromTwoPoints(HWND__* p0, int p1, float p2, float p3, float p4, float p5, float p6, float p7)
    {
        double dx = p6 - p4, dy = p7 - p5, length = dx * dx + dy * dy;
        double t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((p2 - p4) * dx + (p3 - p5) * dy) / length));
        double x = p4 + t * dx - p2, y = p5 + t * dy - p3;
        return Math.Sqrt(x * x + y * y);
    }

    // The magnify glass is drawn over the point in p1 (lParam form) until it stops.
    internal static unsafe partial int API_ShowMangnifyGlass(HWND__* p0, int p1)
    {
        EngineCellOf(p0).Magnifier = new System.Drawing.Point((short)p1, (short)(p1 >> 16));
        return EngineInvalidate(p0);
    }

    internal static unsafe partial int API_MoveMangnifyGlass(HWND__* p0, int p1) => API_ShowMangnifyGlass(p0, p1);

    // The glass goes, and with it the image the spy glass showed and its text windows (no message of
    // the annotation callback hides them, so the stand-in hides them itself).
    internal static unsafe partial int API_StopMangnifyGlass(HWND__* p0, int p1)
    {
        EngineCell cell = EngineCellOf(p0);
        cell.Magnifier = null;
        MedicalViewerBaseCell.SpyGlassTopText?.Hide();
        MedicalViewerBaseCell.SpyGlassBottomText?.Hide();
        cell.SpyGlassImage?.Dispose();
        cell.SpyGlassImage = null;
        return EngineInvalidate(p0);
    }
}

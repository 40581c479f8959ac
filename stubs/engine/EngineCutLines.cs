// Plain stand-in for the native display engine, written for this project: the cut lines of a
// generator cell. Each line the library hands over (L_DispContainerAddGeneratorLine) or a cut plane
// drag makes is kept with its derivative cell, colour, slice thickness and centre; the cell draws
// it across each of its frames, and a click on it raises the generator clicked callback.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Leadtools.MedicalViewer;

internal partial class NativeMethods
{
    internal sealed class EngineCutLine
    {
        public IntPtr Derivative;
        // 0 a single cut line, 1 and 2 the first and second line of a double one.
        public uint Kind;
        public uint Color;
        public double Thickness;
        // The line's centre in image pixels from the frame's centre, where a new line starts.
        public PointF Center;
    }

    // A CutPlane drag makes a cut line through the point where it ends (a DoubleCutPlane drag two,
    // level and upright). The generate cell callback gives each line its derivative cell before the
    // line is made (the library adds the cell and hands its window back) and hears of it after; the
    // line takes the derivative cell's reference colour.
    static unsafe void EngineCutPlane(EngineDrag drag, Point end)
    {
        HWND__* hWnd = (HWND__*)drag.Cell.Handle.ToPointer();
        EngineCell cell = EngineCellOf(hWnd);
        int frame = GetSubCellIndex(hWnd, end.X, end.Y), index = EngineCellIndex(drag.Cell);
        EngineCallBack callBack = EngineCallBackOf(drag.Cell.Handle, nameof(MedicalViewerCell_GenerateCellCallBack));
        byte* bitmap = stackalloc byte[216];
        if (frame == -1 || callBack == null || drag.Cell.ParentViewer == null || !EngineFrameBitmap(cell, frame, bitmap))
            return;
        PointF point = EngineMap(hWnd, frame, end, true);
        var generate = (delegate*<int, int, void*, HWND__**, int, uint, int>)callBack.Function;
        bool single = drag.Action == (int)MedicalViewerActionType.CutPlane;
        for (uint kind = single ? 0u : 1u; kind <= (single ? 0u : 2u); kind++)
        {
            HWND__* derivative = null;
            generate(index, cell.CutLines.Count, (void*)callBack.UserData, &derivative, 0, kind);
            if (derivative == null)
                return;
            tagGENERATORREFERENCELINE properties = new tagGENERATORREFERENCELINE { Color = (uint)ColorTranslator.ToWin32(((MedicalViewerCell)EngineCellControl(derivative)).ReferenceLine.Color) };
            L_DispContainerAddGeneratorLine(drag.Cell.ParentViewer.Handle.ToPointer(), index, derivative, &properties, (int)kind, 0);
            cell.CutLines[cell.CutLines.Count - 1].Center = new PointF(point.X - ((int*)bitmap)[1] / 2f, point.Y - ((int*)bitmap)[2] / 2f);
            generate(index, cell.CutLines.Count - 1, (void*)callBack.UserData, &derivative, 1, kind);
        }
    }

    // p0 the container, p1 the index of the generator cell in it, p2 the derivative cell, p3 the
    // line's properties, p4 which line it is. A line runs level through its centre (the second
    // line of a double one upright).
    internal static unsafe partial int L_DispContainerAddGeneratorLine(void* p0, int p1, HWND__* p2, tagGENERATORREFERENCELINE* p3, int p4, uint p5)
    {
        IntPtr hWnd = EngineContainerOf(p0).Cells[p1];
        List<EngineCutLine> lines = EngineCellOf((HWND__*)hWnd).CutLines;
        lines.Add(new EngineCutLine { Derivative = (IntPtr)p2, Kind = (uint)p4, Color = p3->Color });
        EngineInvalidate((HWND__*)hWnd);
        EngineCallBack callBack = EngineCallBackOf(hWnd, nameof(MedicalViewerCell_GeneratorCreatedCallBack));
        if (callBack != null)
            ((delegate*<int, int, tagGENERATORREFERENCELINE*, void*, uint, int>)callBack.Function)(p1, lines.Count - 1, p3, (void*)callBack.UserData, p5);
        return 1;
    }

    // The engine's number of the p1-th line of kind p2 of the cell (-1 when there is none).
    internal static unsafe partial int GetGeneratorIndexInAPI(HWND__* p0, int p1, uint p2, int p3)
    {
        List<EngineCutLine> lines = EngineCellOf(p0).CutLines;
        for (int i = 0, count = 0; i < lines.Count; i++)
            if (lines[i].Kind == p2 && count++ == p1)
                return i;
        return -1;
    }

    // The place of the engine's line p1 among the cell's lines of its kind.
    internal static unsafe partial int GetNETGeneratorIndex(HWND__* p0, int p1, uint p2)
    {
        List<EngineCutLine> lines = EngineCellOf(p0).CutLines;
        return p1 < 0 || p1 >= lines.Count ? -1 : lines.GetRange(0, p1).FindAll(line => line.Kind == lines[p1].Kind).Count;
    }

    // Removes the p1-th line of kind p2; gives the index of its derivative cell in the viewer (-1
    // when there is no such line).
    internal static unsafe partial int L_DispContainerRemoveCutPlaneLines(HWND__* p0, int p1, uint p2)
    {
        int index = GetGeneratorIndexInAPI(p0, p1, p2, 0);
        if (index == -1)
            return -1;
        IntPtr derivative = EngineCellOf(p0).CutLines[index].Derivative;
        EngineCellOf(p0).CutLines.RemoveAt(index);
        EngineInvalidate(p0);
        return EngineSiblingsOf((HWND__*)derivative).IndexOf(derivative);
    }

    internal static unsafe partial void L_SetReferenceLineThickness(HWND__* p0, int p1, double p2)
    {
        if (p1 >= 0 && p1 < EngineCellOf(p0).CutLines.Count)
            EngineCellOf(p0).CutLines[p1].Thickness = p2;
    }

    // The line (and the second line of a double one with its first) moves by the offset.
    internal static unsafe partial void L_DispContainerMoveReferenceBy(HWND__* p0, int p1, double p2, double p3)
    {
        List<EngineCutLine> lines = EngineCellOf(p0).CutLines;
        for (int i = p1; i >= 0 && i < lines.Count && (i == p1 || lines[i].Kind == 2); i++)
            lines[i].Center += new SizeF((float)p2, (float)p3);
        EngineInvalidate(p0);
    }

    // A derivative cell's reference colour is the colour of its cut lines.
    internal static unsafe partial void APISetReferenceColor(HWND__* p0, uint p1)
    {
        foreach (KeyValuePair<IntPtr, EngineCell> cell in _engineCells)
            foreach (EngineCutLine line in cell.Value.CutLines)
                if (line.Derivative == (IntPtr)p0)
                {
                    line.Color = p1;
                    EngineInvalidate((HWND__*)cell.Key);
                }
        EngineInvalidate(p0);
    }

    // The ends of each cut line across the slot of a frame, in client pixels (none when the frame
    // is not shown).
    static unsafe List<PointF[]> EngineCutLineEnds(MedicalViewerBaseCell control, EngineCell cell, int frame)
    {
        List<PointF[]> ends = new List<PointF[]>();
        byte* bitmap = stackalloc byte[216];
        using (Matrix matrix = EngineViewMatrix(control, cell, frame))
            for (int i = 0; matrix != null && EngineFrameBitmap(cell, frame, bitmap) && i < cell.CutLines.Count; i++)
            {
                PointF center = new PointF(((int*)bitmap)[1] / 2f + cell.CutLines[i].Center.X, ((int*)bitmap)[2] / 2f + cell.CutLines[i].Center.Y);
                PointF[] points = { center, cell.CutLines[i].Kind == 2 ? new PointF(center.X, center.Y + 1) : new PointF(center.X + 1, center.Y) };
                matrix.TransformPoints(points);
                Rectangle slot = EngineSlot(control, frame - cell.FirstFrame);
                float dx = points[1].X - points[0].X, dy = points[1].Y - points[0].Y;
                float reach = (Math.Abs(points[0].X - slot.X) + Math.Abs(points[0].Y - slot.Y) + slot.Width + slot.Height) / (float)Math.Sqrt(dx * dx + dy * dy);
                ends.Add(new[] { new PointF(points[0].X - dx * reach, points[0].Y - dy * reach), new PointF(points[0].X + dx * reach, points[0].Y + dy * reach) });
            }
        return ends;
    }

    static void EngineDrawCutLines(Graphics graphics, MedicalViewerBaseCell control, EngineCell cell, int frame, Rectangle slot)
    {
        List<PointF[]> ends = EngineCutLineEnds(control, cell, frame);
        graphics.SetClip(slot);
        for (int i = 0; i < ends.Count; i++)
            using (Pen pen = new Pen(ColorTranslator.FromWin32((int)cell.CutLines[i].Color)))
                graphics.DrawLine(pen, ends[i][0], ends[i][1]);
        graphics.ResetClip();
    }

    // A press within 3 pixels of a cut line is the line's: the generator clicked callback hears of
    // it (with the engine's number of the line) and the action of the button does not start.
    static unsafe bool EngineCutLineClicked(MedicalViewerBaseCell control, EngineCell cell, int frame, Point point)
    {
        List<PointF[]> ends = EngineCutLineEnds(control, cell, frame);
        EngineCallBack callBack = EngineCallBackOf(control.Handle, nameof(MedicalViewerCell_GeneratorClickedCallBack));
        for (int i = 0; i < ends.Count; i++)
            if (GetDistanceFromTwoPoints(null, 0, point.X, point.Y, ends[i][0].X, ends[i][0].Y, ends[i][1].X, ends[i][1].Y) <= 3)
            {
                if (callBack != null)
                    ((delegate*<int, int, int, int, int, void*, int>)callBack.Function)(EngineCellIndex(control), point.X, point.Y, frame, i, (void*)callBack.UserData);
                return true;
            }
        return false;
    }
}

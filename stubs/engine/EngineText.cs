// Plain stand-in for the native display engine, written for this project: what a cell shows over
// its frames. Tags of the whole cell and of single sub-cells, drawn in the tag font row by row
// (TopLeft, the only alignment the library names, from the top of the slot); the title bar of a
// cell, with its visible icons, whose checked state a press on them toggles; the interpolation
// switch; the cell's rulers. Strings the library hands over were written by Marshal's Auto
// marshalling.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Leadtools.MedicalViewer;

internal partial class NativeMethods
{
    internal sealed partial class EngineCell
    {
        // The tags by (sub-cell, -1 the whole cell; row; alignment).
        public readonly Dictionary<(int, uint, uint), (uint Type, string Text)> Tags = new Dictionary<(int, uint, uint), (uint, string)>();
        public Font TagFont;
        public bool TitlebarVisible, Interpolate, ShowRulerLength;
        // The unit of the cell's rulers (MedicalViewerMeasurementUnit).
        public uint RulerUnit;
        // The checked title bar icons by (sub-cell, icon).
        public readonly HashSet<(int, int)> CheckedIcons = new HashSet<(int, int)>();
    }

    const int EngineTitlebarHeight = 16;

    internal static unsafe partial int L_DispContainerSetCellTag(HWND__* p0, uint p1, uint p2, uint p3, char* p4, uint p5) => L_DispContainerSetSubCellTag(p0, -1, p1, p2, p3, p4, p5);

    // Sub-cell -1 is the whole cell, below -1 the active sub-cell; a tag replaces the one in its place.
    internal static unsafe partial int L_DispContainerSetSubCellTag(HWND__* p0, int p1, uint p2, uint p3, uint p4, char* p5, uint p6)
    {
        EngineCell cell = EngineCellOf(p0);
        cell.Tags[(p1 < -1 ? cell.ActiveSubCell : p1, p2, p3)] = (p4, Marshal.PtrToStringAuto((IntPtr)p5));
        return EngineInvalidate(p0);
    }

    // The engine's invalid parameter code (-13) where there is no tag.
    internal static unsafe partial int L_DispContainerGetCellTag(HWND__* p0, uint p1, uint p2, tagDISPCELLTAGINFO* p3, uint p4)
    {
        (uint Type, string Text) tag;
        if (!EngineCellOf(p0).Tags.TryGetValue((-1, p1, p2), out tag))
            return -13;
        *p3 = new tagDISPCELLTAGINFO { uFlags = 15, nRow = (int)p1, uAlign = p2, uType = tag.Type, pszText = (char*)Marshal.StringToCoTaskMemAuto(tag.Text) };
        return 1;
    }

    // An edit changes the fields its flags mark (1 row, 2 alignment, 4 type, 8 text); a tag moved to
    // another place replaces the one there.
    internal static unsafe partial int L_DispContainerEditCellTag(HWND__* p0, uint p1, uint p2, tagDISPCELLTAGINFO* p3, uint p4)
    {
        EngineCell cell = EngineCellOf(p0);
        (uint Type, string Text) tag;
        if (!cell.Tags.TryGetValue((-1, p1, p2), out tag))
            return -13;
        uint flags = p3->uFlags;
        cell.Tags.Remove((-1, p1, p2));
        cell.Tags[(-1, (flags & 1) != 0 ? (uint)p3->nRow : p1, (flags & 2) != 0 ? p3->uAlign : p2)] = ((flags & 4) != 0 ? p3->uType : tag.Type, (flags & 8) != 0 ? Marshal.PtrToStringAuto((IntPtr)p3->pszText) : tag.Text);
        return EngineInvalidate(p0);
    }

    internal static unsafe partial int L_DispContainerDeleteCellTag(HWND__* p0, uint p1, uint p2, uint p3) => L_DispContainerDeleteSubCellTag(p0, -1, p1, p2, p3);

    internal static unsafe partial int L_DispContainerDeleteSubCellTag(HWND__* p0, int p1, uint p2, uint p3, uint p4)
    {
        EngineCell cell = EngineCellOf(p0);
        return cell.Tags.Remove((p1 < -1 ? cell.ActiveSubCell : p1, p2, p3)) ? EngineInvalidate(p0) : -13;
    }

    // The tag font: p2 name, p3 bold 1 italic 2 underline 4, p4 size in points; with no name or
    // size the tags take the cell's font.
    internal static unsafe partial int UpdateAllTagsFont(HWND__* p0, int p1, char* p2, int p3, float p4)
    {
        string name = Marshal.PtrToStringAuto((IntPtr)p2);
        EngineCell cell = EngineCellOf(p0);
        cell.TagFont?.Dispose();
        cell.TagFont = string.IsNullOrEmpty(name) || p4 <= 0 ? null : new Font(name, p4, (FontStyle)(p3 & 7));
        return EngineInvalidate(p0);
    }

    internal static unsafe partial int L_DispContainerShowTitlebar(HWND__* p0, uint p1, uint p2)
    {
        EngineCellOf(p0).TitlebarVisible = p1 != 0;
        return EngineInvalidate(p0);
    }

    internal static unsafe partial int L_DispContainerIsTitlebarIconChecked(HWND__* p0, int p1, int p2, uint p3) => EngineCellOf(p0).CheckedIcons.Contains((p1 < 0 ? EngineCellOf(p0).ActiveSubCell : p1, p2)) ? 1 : 0;

    internal static unsafe partial int L_DispContainerAlwaysInterplate(HWND__* p0, int p1, uint p2)
    {
        EngineCellOf(p0).Interpolate = p1 != 0;
        return EngineInvalidate(p0);
    }

    // Icon k of the title bar over a slot.
    static Rectangle EngineIconRect(Rectangle slot, int icon) => new Rectangle(slot.X + 2 + icon * 16, slot.Y + 1, 13, 13);

    // A tag's text as the cell's built-in tag callback gives it back (the same when it gives none).
    static unsafe string EngineBuiltInTag(MedicalViewerBaseCell control, int frame, uint type, string text)
    {
        EngineCallBack callBack = EngineCallBackOf(control.Handle, nameof(MedicalViewerBaseCell_BuiltInTagCallBack));
        char* changed;
        if (callBack == null || text == null)
            return text;
        fixed (char* pText = text)
            changed = ((delegate*<HWND__*, int, uint, char*, void*, char*>)callBack.Function)((HWND__*)control.Handle, frame, type, pText, (void*)callBack.UserData);
        if (changed == null)
            return text;
        text = Marshal.PtrToStringAuto((IntPtr)changed);
        Marshal.FreeCoTaskMem((IntPtr)changed);
        return text;
    }

    // Over a sub-cell's slot: its tags and the cell's (a sub-cell's tag hides the cell's in the
    // same place) in white, below the title bar when it is shown; then the title bar in its colour
    // (the system caption colour unless it has a custom one) with its visible icons, each in its
    // colour, or its pressed colour while checked.
    static void EngineDrawText(Graphics graphics, MedicalViewerBaseCell control, EngineCell cell, int frame, Rectangle rect)
    {
        Font font = cell.TagFont ?? control.Font;
        int top = rect.Top + (cell.TitlebarVisible ? EngineTitlebarHeight : 0);
        foreach (var tag in new List<KeyValuePair<(int, uint, uint), (uint Type, string Text)>>(cell.Tags))
            if (tag.Key.Item1 == frame || tag.Key.Item1 == -1 && !cell.Tags.ContainsKey((frame, tag.Key.Item2, tag.Key.Item3)))
                graphics.DrawString(EngineBuiltInTag(control, frame, tag.Value.Type, tag.Value.Text), font, Brushes.White, rect.Left, top + tag.Key.Item2 * font.GetHeight(graphics));
        MedicalViewerTitlebar titlebar = control._titlebar;
        if (!cell.TitlebarVisible || titlebar == null)
            return;
        using (SolidBrush bar = new SolidBrush(titlebar.UseCustomColor ? titlebar.Color : SystemColors.ActiveCaption))
            graphics.FillRectangle(bar, rect.X, rect.Y, rect.Width, EngineTitlebarHeight);
        for (int i = 0; i < titlebar.Icons.Length; i++)
            if (titlebar.Icons[i].Visible)
                using (SolidBrush icon = new SolidBrush(cell.CheckedIcons.Contains((frame, i)) ? titlebar.Icons[i].ColorPressed : titlebar.Icons[i].Color))
                {
                    graphics.FillRectangle(icon, EngineIconRect(rect, i));
                    graphics.DrawRectangle(SystemPens.ActiveCaptionText, EngineIconRect(rect, i));
                }
    }

    // The cell's rulers (Both, the only value the cell names) along its right and bottom edges, as
    // long as L_DispContainerGetRulerLength gives, measured on the active frame in the ruler unit
    // with its sub-cell's resolution (calibrated, else 96 pixels an inch): a tick at each step of a
    // power of ten of the unit at least 5 pixels apart, a long one at each tenth, in the cell's ruler
    // colours (RulerInColor rimmed with RulerOutColor). With ShowRulerLength the length of each in
    // the unit (the number: the cell shows no unit) stands beside it.
    static unsafe void EngineDrawRulers(Graphics graphics, MedicalViewerBaseCell control, EngineCell cell)
    {
        HWND__* hWnd = (HWND__*)control.Handle;
        using (Matrix matrix = EngineMatrixOf(hWnd, -2))
            if (matrix == null)
                return;
        PointF dpi = EngineDpi(cell.SubCell(-2));
        Size size = control.ClientSize;
        Font font = cell.TagFont ?? control.Font;
        List<Point[]> lines = new List<Point[]>();
        // A point (along the ruler, in from the edge) of the vertical (0) or horizontal (1) ruler.
        Func<int, double, int, Point> at = (horizontal, along, across) => horizontal == 1 ? new Point((int)Math.Round(along), size.Height - 2 - across) : new Point(size.Width - 2 - across, (int)Math.Round(along));
        using (Pen outer = new Pen(control._rulerOutColor, 3), inner = new Pen(control._rulerInColor))
        using (Brush shadow = new SolidBrush(control._rulerOutColor), text = new SolidBrush(control._rulerInColor))
        {
            for (int horizontal = 0; horizontal < 2; horizontal++)
            {
                int length = L_DispContainerGetRulerLength(hWnd, horizontal);
                double perUnit = EngineDisplayScale(hWnd, -2) * (horizontal == 1 ? dpi.X : dpi.Y) / _engineUnitsPerInch[cell.RulerUnit];
                double step = Math.Pow(10, Math.Ceiling(Math.Log10(5 / perUnit))) * perUnit;
                lines.Add(new[] { at(horizontal, 0, 0), at(horizontal, length, 0) });
                for (int i = 0; i * step <= length; i++)
                    lines.Add(new[] { at(horizontal, i * step, 0), at(horizontal, i * step, i % 10 == 0 ? 8 : 4) });
                if (!cell.ShowRulerLength)
                    continue;
                string value = (length / perUnit).ToString("0.##");
                SizeF extent = graphics.MeasureString(value, font);
                Point place = horizontal == 1 ? at(1, (length - extent.Width) / 2, 10 + (int)extent.Height) : at(0, (length - extent.Height) / 2, 10 + (int)extent.Width);
                graphics.DrawString(value, font, shadow, place.X + 1, place.Y + 1);
                graphics.DrawString(value, font, text, place);
            }
            foreach (Pen pen in new[] { outer, inner })
                foreach (Point[] line in lines)
                    graphics.DrawLine(pen, line[0], line[1]);
        }
    }

    // A press on the shown title bar of a sub-cell starts no action; on a visible icon that is not
    // read-only it toggles the icon's checked state for the sub-cell.
    static bool EngineTitlebarPressed(MedicalViewerBaseCell control, EngineCell cell, int frame, Point point)
    {
        if (!cell.TitlebarVisible || frame == -1 || point.Y >= EngineSlot(control, frame - cell.FirstFrame).Y + EngineTitlebarHeight)
            return false;
        for (int i = 0; i < control._titlebar.Icons.Length; i++)
            if (control._titlebar.Icons[i].Visible && !control._titlebar.Icons[i].ReadOnly && EngineIconRect(EngineSlot(control, frame - cell.FirstFrame), i).Contains(point) && !cell.CheckedIcons.Remove((frame, i)))
                cell.CheckedIcons.Add((frame, i));
        control.Invalidate();
        return true;
    }
}

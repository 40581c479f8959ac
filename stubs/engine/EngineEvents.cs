// Plain stand-in for the native display engine, written for this project: the callbacks the
// engine raises as the mouse and keys drive a cell (the mouse callback, UI changed and the user
// action callback of a caller-defined action) and as frames arrive (frames loaded). As the engine
// subclassed its cell windows, a message filter of the UI thread takes a cell window's mouse
// messages (not the wheel) before the window sees them and hands them to the engine's mouse
// handling.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Leadtools;
using Leadtools.MedicalViewer;

internal partial class NativeMethods
{
    // The engine's cell window hands each mouse message to the mouse callback, with the slot and
    // image rectangles of the sub-cell under the pointer (the active one outside them). The
    // callback raises the cell's mouse events with MedicalViewerCellMouseEventArgs, the only mouse
    // events the cell raises.
    static unsafe void EngineMouseCallBack(MedicalViewerBaseCell control, uint message, Point point)
    {
        EngineCallBack callBack = EngineCallBackOf(control.Handle, nameof(MedicalViewerCell_MouseCallBack));
        EngineCell cell = EngineCellOf((HWND__*)control.Handle);
        int frame = GetSubCellIndex((HWND__*)control.Handle, point.X, point.Y);
        frame = frame == -1 ? cell.ActiveSubCell : frame;
        if (callBack == null)
            return;
        Rectangle slot = EngineSlot(control, frame - cell.FirstFrame);
        using (Matrix matrix = EngineViewMatrix(control, cell, frame))
        {
            tagDISPCONTAINERCELLINFO info = new tagDISPCONTAINERCELLINFO { rcCell = EngineRect(slot), cell = EngineRect(slot), clip = EngineRect(slot),
                rcBitmapBounds = EngineRect(EngineImageBounds(cell, frame, matrix)), uCellIndex = (uint)EngineCellIndex(control), uSubCellIndex = frame };
            ((delegate*<HWND__*, uint, tagDISPCONTAINERCELLINFO*, void*, int>)callBack.Function)((HWND__*)control.Handle, message, &info, (void*)callBack.UserData);
        }
    }

    [ThreadStatic]
    static bool _engineSubclassing;

    // The first cell window of a UI thread adds the thread's message filter.
    static void EngineSubclass()
    {
        if (_engineSubclassing)
            return;
        _engineSubclassing = true;
        Application.AddMessageFilter(new EngineCellWindows());
    }

    // A cell window's moves, presses, releases and double clicks (0x200 to 0x209) go to the
    // engine's mouse handling, the position from lParam and the button from the message (a move's
    // from wParam), and not to the window. The cell keeps the capture while a button is held; a
    // double click is a press, and its release raises the double click before the release, as
    // the window did.
    sealed class EngineCellWindows : IMessageFilter
    {
        MedicalViewerBaseCell _doubleClicked;

        public bool PreFilterMessage(ref Message m)
        {
            MedicalViewerBaseCell cell = m.Msg >= 0x200 && m.Msg <= 0x209 ? Control.FromHandle(m.HWnd) as MedicalViewerBaseCell : null;
            if (cell == null || !_engineHooked.Contains(cell))
                return false;
            int lParam = (int)m.LParam.ToInt64(), keys = (int)m.WParam.ToInt64(), step = (m.Msg - 0x201) % 3;
            MouseButtons button = m.Msg == 0x200 ? ((keys & 1) != 0 ? MouseButtons.Left : 0) | ((keys & 2) != 0 ? MouseButtons.Right : 0) | ((keys & 0x10) != 0 ? MouseButtons.Middle : 0)
                : m.Msg < 0x204 ? MouseButtons.Left : m.Msg < 0x207 ? MouseButtons.Right : MouseButtons.Middle;
            MouseEventArgs e = new MouseEventArgs(button, m.Msg == 0x200 ? 0 : step == 2 ? 2 : 1, (short)lParam, (short)(lParam >> 16), 0);
            if (m.Msg == 0x200)
                EngineMouseMove(cell, e);
            else if (step == 1)
            {
                if (_doubleClicked == cell)
                    EngineMouseDoubleClick(cell, e);
                _doubleClicked = null;
                EngineMouseUp(cell, e);
                cell.Capture = false;
            }
            else
            {
                cell.Capture = true;
                _doubleClicked = step == 2 ? cell : null;
                EngineMouseDown(cell, e);
            }
            return true;
        }
    }

    // The action that runs, the cell, its active sub-cell and the client point. The status is 0 at
    // the press, 1 as the pointer moves (or a key steps the action), 2 at the release.
    static unsafe void EngineUIChanged(MedicalViewerBaseCell control, int action, Point point, uint status)
    {
        EngineCallBack callBack = EngineCallBackOf(control.Handle, nameof(MedicalViewerCell_UIChangedCallBack));
        if (callBack != null)
            ((delegate*<int, int, int, int, int, uint, void*, int>)callBack.Function)(action, EngineCellIndex(control), EngineCellOf((HWND__*)control.Handle).ActiveSubCell, point.X, point.Y, status, (void*)callBack.UserData);
    }

    // The MK_ flags of the buttons held (wParam of a mouse message).
    static uint EngineMouseKeys(MouseButtons buttons) => ((buttons & MouseButtons.Left) != 0 ? 1u : 0) | ((buttons & MouseButtons.Right) != 0 ? 2u : 0) | ((buttons & MouseButtons.Middle) != 0 ? 0x10u : 0);

    // A caller-defined action (above 100) gets the messages of the mouse and its keys with one
    // bitmap list: the active frame.
    static unsafe void EngineUserAction(MedicalViewerBaseCell control, int action, uint message, uint wParam, Point point)
    {
        EngineCell cell = EngineCellOf((HWND__*)control.Handle);
        EngineCallBack callBack = EngineCallBackOf(control.Handle, nameof(MedicalViewerCell_UserActionCallback));
        byte* bitmap = stackalloc byte[216];
        if (action <= 100 || callBack == null || !EngineFrameBitmap(cell, cell.ActiveSubCell, bitmap))
            return;
        using (RasterImage frame = RasterImage.CreateFromBitmapHandle((IntPtr)bitmap, true))
        {
            HBITMAPLIST__* list = (HBITMAPLIST__*)frame.BitmapList.ToPointer();
            tagPOINT at = new tagPOINT { x = point.X, y = point.Y };
            ((delegate*<HBITMAPLIST__**, uint, int, uint, uint, tagPOINT*, void*, int>)callBack.Function)(&list, 1u, action, message, wParam, &at, (void*)callBack.UserData);
        }
    }

    // The count frames the host sent are loaded.
    static unsafe void EngineFramesLoaded(HWND__* hWnd, int* frames, int count)
    {
        EngineCallBack callBack = EngineCallBackOf((IntPtr)hWnd, nameof(MedicalViewerCell_FramesLoadedCallBack));
        if (callBack != null)
            ((delegate*<int, uint*, uint, void*, int>)callBack.Function)(EngineCellIndex(EngineCellControl(hWnd)), (uint*)frames, (uint)count, (void*)callBack.UserData);
    }
}

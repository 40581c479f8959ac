// Plain stand-in for the Windows API (USER32, KERNEL32 and the C runtime), written for this
// project on WinForms and System.Drawing.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal partial class Module1
{
    internal static unsafe partial int ClipCursor(tagRECT* p0)
    {
        Cursor.Clip = p0 == null ? Rectangle.Empty : Rectangle.FromLTRB(p0->left, p0->top, p0->right, p0->bottom);
        return 1;
    }

    // Only the z-order is used: p0 goes right behind p1.
    internal static unsafe partial int SetWindowPos(HWND__* p0, HWND__* p1, int p2, int p3, int p4, int p5, uint p6)
    {
        Control control = Control.FromHandle((IntPtr)p0), after = Control.FromHandle((IntPtr)p1);
        if (control == null || control.Parent == null)
            return 0;
        if (after != null && after.Parent == control.Parent)
            control.Parent.Controls.SetChildIndex(control, control.Parent.Controls.GetChildIndex(after) + 1);
        return 1;
    }

    internal static unsafe partial int UpdateWindow(HWND__* p0)
    {
        Control.FromHandle((IntPtr)p0)?.Update();
        return 1;
    }

    internal static unsafe partial int InvalidateRect(HWND__* p0, tagRECT* p1, int p2)
    {
        Control control = Control.FromHandle((IntPtr)p0);
        if (control == null)
            return 0;
        if (p1 == null)
            control.Invalidate();
        else
            control.Invalidate(Rectangle.FromLTRB(p1->left, p1->top, p1->right, p1->bottom));
        return 1;
    }

    // The high bit (negative value) tells a key is down: shift keys from the modifiers, the
    // mouse buttons from the button state.
    internal static partial short GetKeyState(int p0)
    {
        Keys key = (Keys)p0;
        bool down = key == Keys.ShiftKey || key == Keys.LShiftKey || key == Keys.RShiftKey ? (Control.ModifierKeys & Keys.Shift) != 0
            : key == Keys.ControlKey || key == Keys.LControlKey || key == Keys.RControlKey ? (Control.ModifierKeys & Keys.Control) != 0
            : key == Keys.Menu || key == Keys.LMenu || key == Keys.RMenu ? (Control.ModifierKeys & Keys.Alt) != 0
            : key == Keys.LButton ? (Control.MouseButtons & MouseButtons.Left) != 0
            : key == Keys.RButton ? (Control.MouseButtons & MouseButtons.Right) != 0
            : key == Keys.MButton && (Control.MouseButtons & MouseButtons.Middle) != 0;
        return down ? unchecked((short)0x8000) : (short)0;
    }

    // The managed Cursor owns its handle and frees it when disposed.
    internal static unsafe partial int DestroyCursor(HICON__* p0) => 1;

    internal static unsafe partial void* @new(uint p0) => Marshal.AllocHGlobal((int)p0).ToPointer();

    internal static unsafe partial void delete(void* p0) => Marshal.FreeHGlobal((IntPtr)p0);

    internal static partial double ceil(double p0) => Math.Ceiling(p0);
}

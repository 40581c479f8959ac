// Plain stand-in for the Windows API (USER32, GDI32, KERNEL32 and the C runtime), written for this
// project on WinForms and System.Drawing.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal partial class NativeMethods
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

    // The code invalidates whole windows only (p1 null).
    internal static unsafe partial int InvalidateRect(HWND__* p0, tagRECT* p1, int p2)
    {
        Control.FromHandle((IntPtr)p0)?.Invalidate();
        return 1;
    }

    // The high bit (negative value) tells a key is down; the code asks for the shift keys only.
    internal static partial short GetKeyState(int p0)
    {
        Keys key = (Keys)p0;
        bool shift = key == Keys.ShiftKey || key == Keys.LShiftKey || key == Keys.RShiftKey;
        return shift && (Control.ModifierKeys & Keys.Shift) != 0 ? unchecked((short)0x8000) : (short)0;
    }

    // The managed Cursor owns its handle and frees it when disposed.
    internal static unsafe partial int DestroyCursor(HICON__* p0) => 1;

    internal static unsafe partial void* @new(uint p0) => Marshal.AllocHGlobal((int)p0).ToPointer();

    internal static unsafe partial void delete(void* p0) => Marshal.FreeHGlobal((IntPtr)p0);

    internal static partial double ceil(double p0) => Math.Ceiling(p0);

    // A bitmap handle of Bitmap.GetHbitmap is here an image of the GDI+ library under
    // System.Drawing, which that library frees.
    [DllImport("gdiplus.dll")]
    static extern int GdipDisposeImage(IntPtr image);

    internal static unsafe partial int DeleteObject(void* p0) => GdipDisposeImage((IntPtr)p0) == 0 ? 1 : 0;
}

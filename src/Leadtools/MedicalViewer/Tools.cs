/*
 * Static conversions between WinForms and native values: key codes and modifier masks, cursors and
 * cursor handles, and native rectangles to Rectangle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Leadtools.MedicalViewer
{
   internal static class Tools
   {
      public static void SetFlag(uint flags, uint value, [MarshalAs(UnmanagedType.Bool)] bool set)
      {
      }

      [return: MarshalAs(UnmanagedType.Bool)]
      public static bool IsFlagged(uint flags, uint value)
      { return ((flags & value) == value); }

      public static int GetVK(Keys key)
      {
         // Keeps the low 16 bits, which hold the key code, and drops the modifier bits that Keys
         // stores above them.
         return ((int)key) & 0xFFFF;
      }

      public static uint GetMOD(Keys key)
      {
         Keys mods;
         uint retValue;
         mods = key & Keys.Modifiers;
         retValue = 0;
         // Builds a mask with Alt 1, Control 2 and Shift 4; for example Control+Shift+A gives 6.
         if ((mods & Keys.Alt) == Keys.Alt)
            retValue = 0x0001;
         if ((mods & Keys.Control) == Keys.Control)
            retValue |= 0x0002;
         if ((mods & Keys.Shift) == Keys.Shift)
            retValue |= 0x0004; ;

         return retValue;
      }

      public static Keys GetKey(int vk, uint mod)
      {
         Keys retKey = Keys.None;

         if ((mod & 0x0001) == 0x0001)
            retKey = Keys.Alt;

         if ((mod & 0x0002) == 0x0002)
            retKey |= Keys.Control;

         if ((mod & 0x0004) == 0x0004)
            retKey |= Keys.Shift;

         // Reverses GetVK and GetMOD: mask 6 with key code 65 returns Control | Shift | A.
         return (Keys)((int)retKey | vk);
      }

      public static unsafe Cursor ConvertCursor(HICON__* value)
      {
         if (value != null)
         {
            return new Cursor(new IntPtr(value));
         }
         else
            return null;
      }

      public static unsafe HICON__* ConvertCursor(Cursor value)
      {
         if (value != null)
         {
            // CopyHandle returns a separate handle copy owned by the receiver, so the Cursor
            // object can still be disposed on its own.
            return (HICON__*)value.CopyHandle().ToPointer();
         }
         else
         {
            return null;
         }

      }

      
      public static unsafe Rectangle ConvertRect(tagRECT* lpRect)
      {
         Rectangle rect = new Rectangle();
         rect.X = lpRect->left;
         rect.Y = lpRect->top;
         // Width and height come from right minus left and bottom minus top, so right and bottom
         // are exclusive edges.
         rect.Width = lpRect->right - lpRect->left;
         rect.Height = lpRect->bottom - lpRect->top;

         return rect;
      }
   }
}

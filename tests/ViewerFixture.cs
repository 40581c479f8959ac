using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Leadtools;
using Leadtools.MedicalViewer;
using MedicalViewerControl = Leadtools.MedicalViewer.MedicalViewer;

// WinForms under Mono wants one thread at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MedicalViewer.Tests
{
   /// <summary>A shown Form holding a viewer; cells show generated images. Dispose closes the form.</summary>
   public sealed class ViewerForm : IDisposable
   {
      public readonly Form Form;
      public readonly MedicalViewerControl Viewer;

      public ViewerForm(MedicalViewerControl viewer)
      {
         Form = new Form { Width = 600, Height = 600 };
         Viewer = viewer;
         viewer.Dock = DockStyle.Fill;
         Form.Controls.Add(viewer);
         Form.Show();
      }

      /// <summary>A cell not yet in the viewer, whose image has the given number of frames.</summary>
      public static MedicalViewerMultiCell NewCell(int frames = 1)
      {
         return new MedicalViewerMultiCell(MakeImage(frames));
      }

      public MedicalViewerMultiCell AddCell(int frames = 1)
      {
         MedicalViewerMultiCell cell = NewCell(frames);
         Viewer.Cells.Add(cell);
         return cell;
      }

      /// <summary>A cell added to the viewer with the action bound to the left button.</summary>
      public MedicalViewerMultiCell AddTool(MedicalViewerActionType action, int frames = 1)
      {
         MedicalViewerMultiCell cell = AddCell(frames);
         cell.AddAction(action);
         cell.SetAction(action, MedicalViewerMouseButtons.Left, 0);
         Application.DoEvents();
         return cell;
      }

      /// <summary>What the cell shows.</summary>
      public static Bitmap Shot(MedicalViewerCell cell)
      {
         return (Bitmap)cell.GetCellImage(true, 0);
      }

      /// <summary>Raises a control's WinForms event (OnMouseDown for "MouseDown", ...) the way a window message would.</summary>
      public static void Raise(Control control, string name, EventArgs e)
      {
         typeof(Control).GetMethod("On" + name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
      }

      /// <summary>Sends the control the mouse message ("Down", "Move", "Up"; a down with two clicks is a
      /// double click) at the client point as the message loop does: through the message filters,
      /// then to the window.</summary>
      public static void Mouse(Control control, string what, Point p, MouseButtons button = MouseButtons.Left, int clicks = 1)
      {
         int down = button == MouseButtons.Right ? 0x204 : button == MouseButtons.Middle ? 0x207 : 0x201;
         int keys = what == "Up" ? 0 : button == MouseButtons.Left ? 1 : button == MouseButtons.Right ? 2 : button == MouseButtons.Middle ? 0x10 : 0;
         Message m = Message.Create(control.Handle, what == "Move" ? 0x200 : what == "Up" ? down + 1 : clicks == 2 ? down + 2 : down, (IntPtr)keys, (IntPtr)((p.Y << 16) | (p.X & 0xFFFF)));
         if (!Application.FilterMessage(ref m))
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
      }

      /// <summary>A drag with the button from one client point to another, through the point halfway.</summary>
      public static void Drag(Control control, Point from, Point to, MouseButtons button = MouseButtons.Left)
      {
         Mouse(control, "Down", from, button);
         Mouse(control, "Move", new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2), button);
         Mouse(control, "Move", to, button);
         Mouse(control, "Up", to, button);
      }

      /// <summary>The client point at the middle of image pixel (x, y).</summary>
      public static Point At(MedicalViewerCell cell, int x, int y)
      {
         Point a = cell.PointToClient(new Point(x, y)), b = cell.PointToClient(new Point(x + 1, y + 1));
         return new Point((a.X + b.X) / 2, (a.Y + b.Y) / 2);
      }

      /// <summary>An 8-bit grayscale 64 x 64 image, a gradient that differs per frame.</summary>
      public static RasterImage MakeImage(int frames)
      {
         RasterImage image = null;
         for (int frame = 0; frame < frames; frame++)
         {
            byte[] data = new byte[64 * 64];
            for (int i = 0; i < data.Length; i++)
               data[i] = (byte)(i % 64 * 4 + frame * 16);
            RasterImage page = new RasterImage(64, 64, 8, data);
            if (image == null)
               image = page;
            else
               image.AddPage(page);
         }
         return image;
      }

      public void Dispose()
      {
         Form.Dispose();
      }
   }
}

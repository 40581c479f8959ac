using System;
using System.Windows.Forms;
using Leadtools;
using Leadtools.MedicalViewer;

namespace Example
{
   // The library's example: a Form holding a 2 x 2 viewer whose cells show generated images.
   internal static class Program
   {
      [STAThread]
      private static void Main()
      {
         Application.EnableVisualStyles();
         Form form = new Form { Text = "Medical viewer", Width = 800, Height = 800 };
         MedicalViewer viewer = new MedicalViewer(2, 2) { Dock = DockStyle.Fill };
         form.Controls.Add(viewer);
         for (int i = 0; i < 4; i++)
         {
            // The last cell holds a multi-frame image that the stack action scrolls through.
            RasterImage image = MakeImage(256, 256, i);
            for (int frame = 1; i == 3 && frame < 8; frame++)
               image.AddPage(MakeImage(256, 256, i + frame * 4));
            MedicalViewerMultiCell cell = new MedicalViewerMultiCell(image);
            viewer.Cells.Add(cell);
            cell.AddAction(MedicalViewerActionType.WindowLevel);
            cell.AddAction(MedicalViewerActionType.Scale);
            cell.AddAction(MedicalViewerActionType.Offset);
            cell.AddAction(MedicalViewerActionType.Stack);
            cell.AddAction(MedicalViewerActionType.AnnotationRectangle);
            // The left button draws rectangles in the second cell, browses the frames in the last one
            // and changes the window level in the others.
            cell.SetAction(i == 1 ? MedicalViewerActionType.AnnotationRectangle : i == 3 ? MedicalViewerActionType.Stack : MedicalViewerActionType.WindowLevel, MedicalViewerMouseButtons.Left, 0);
            cell.SetAction(MedicalViewerActionType.Offset, MedicalViewerMouseButtons.Right, 0);
            cell.SetAction(MedicalViewerActionType.Scale, MedicalViewerMouseButtons.Middle, 0);
         }
         Application.Run(form);
      }

      // An 8-bit grayscale image: rings around the centre, shifted by seed.
      private static RasterImage MakeImage(int width, int height, int seed)
      {
         byte[] data = new byte[width * height];
         for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
               data[y * width + x] = (byte)(Math.Sqrt((x - width / 2) * (x - width / 2) + (y - height / 2) * (y - height / 2)) * 4 + seed * 24);
         return new RasterImage(width, height, 8, data);
      }
   }
}

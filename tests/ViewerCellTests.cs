using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Leadtools;
using Leadtools.Annotations.Engine;
using Leadtools.MedicalViewer;
using Xunit;
using static MedicalViewer.Tests.ViewerForm;
using MedicalViewerControl = Leadtools.MedicalViewer.MedicalViewer;

namespace MedicalViewer.Tests
{
   public class ViewerCellTests
   {
      const string Axial = "1\\0\\0\\0\\1\\0", Sagittal = "0\\1\\0\\0\\0\\-1";

      static Point Center(Control control) => new Point(control.ClientSize.Width / 2, control.ClientSize.Height / 2);

      static MedicalViewerImageData Slice(double z, string orientation, int echo, int instance, string frame = "1.2.3")
      {
         return new MedicalViewerImageData(null, new Point3D(0, 0, z), orientation, new Point2D(0.5, 0.8), echo, frame, instance);
      }

      [Fact]
      public void Layout_SavedLoadedAndSavedAgain_KeepsEachCellOneByOne()
      {
         using (ViewerForm source = new ViewerForm(new MedicalViewerControl(false)))
         using (ViewerForm target = new ViewerForm(new MedicalViewerControl(false)))
         {
            MedicalViewerMultiCell cell = NewCell(3);
            cell.LayoutPosition = new MedicalViewerLayoutPosition(0, 0, 0.5f, 1);
            source.Viewer.Cells.Add(cell);
            MemoryStream first = new MemoryStream(), second = new MemoryStream();

            source.Viewer.SaveLayout(first);
            first.Position = 0;
            target.Viewer.LoadLayout(first);
            target.Viewer.SaveLayout(second);
            MedicalViewerMultiCell loaded = (MedicalViewerMultiCell)target.Viewer.Cells[0];
            Assert.Equal((1, 1), (loaded.Rows, loaded.Columns));
            Assert.Contains("rows=\"1\" columns=\"1\"", Encoding.UTF8.GetString(first.ToArray()));
            Assert.Equal(Encoding.UTF8.GetString(first.ToArray()), Encoding.UTF8.GetString(second.ToArray()));
         }
      }

      [Fact]
      public void DropOnTheViewer_NamesTheSubCellTheStackShows()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            // Away from the screen's origin, so that screen and client points differ.
            f.Form.Location = new Point(150, 150);
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.Stack, 3);
            f.Viewer.AllowDrop = true;
            Drag(cell, Center(cell), Center(cell) + new Size(0, 16));
            Assert.Equal(2, cell.ActiveSubCell);
            MedicalViewerDragEventArgs dropped = null;
            f.Viewer.ViewerDragDrop += (s, e) => dropped = e;

            Point screen = cell.PointToScreen(new Point(cell.ClientSize.Width - 4, cell.ClientSize.Height - 4));
            Raise(f.Viewer, "DragDrop", new DragEventArgs(new DataObject("text", "dropped"), 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.Copy));
            Assert.Equal(0, dropped.CellIndex);
            Assert.Equal(2, dropped.SubCellIndex);
         }
      }

      [Fact]
      public void SeriesManager_SortsEachEchoAlongTheNormal_WithTheLocalizerFirstOrLast()
      {
         List<MedicalViewerImageData> slices = new List<MedicalViewerImageData>();
         for (int echo = 1; echo <= 2; echo++)
            foreach (int slice in new[] { 2, 0, 3, 1 })
               slices.Add(Slice(slice * 5, Axial, echo, echo * 10 + slice));
         MedicalViewerImageData localizer = Slice(20, Sagittal, 1, 9);
         List<MedicalViewerImageData> localizerFirst = new List<MedicalViewerImageData> { localizer }, localizerLast = new List<MedicalViewerImageData>(slices) { localizer };
         localizerFirst.AddRange(slices);
         // An image of another frame of reference is left out.
         localizerFirst.Add(Slice(40, Axial, 1, 30, "4.5.6"));

         foreach (List<MedicalViewerImageData> series in new[] { localizerFirst, localizerLast })
         {
            MedicalViewerSeriesManager manager = new MedicalViewerSeriesManager();
            Assert.True(manager.Sort(series));
            Assert.Same(localizer, Assert.Single(manager.Localizers).ImageData);
            Assert.Equal(new[] { 1, 2 }, manager.Stacks.Select(stack => stack.EchoNumber));
            foreach (MedicalViewerSeriesStack stack in manager.Stacks)
            {
               Assert.All(stack.Items, item => Assert.Equal(stack.EchoNumber, item.EchoNumber));
               Assert.Equal(new double[] { 15, 10, 5, 0 }, stack.Items.Select(item => (double)item.ImagePosition.Z));
               Assert.Equal((0.5, 0.8), (Math.Round(stack.PixelSpacing.X, 5), Math.Round(stack.PixelSpacing.Y, 5)));
            }
         }
      }

      [Fact]
      public void CobbAngle_InsertedIntoASubCell_ReadsItsAngle()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerSubCell subCell = f.AddCell().SubCells[0];
            AnnPolylineObject line1 = new AnnPolylineObject(), line2 = new AnnPolylineObject();
            line1.Points.Add(LeadPointD.Create(0, 0));
            line1.Points.Add(LeadPointD.Create(100, 0));
            line2.Points.Add(LeadPointD.Create(0, 10));
            line2.Points.Add(LeadPointD.Create(100, 110));

            subCell.CobbAngles.Insert(0, new MedicalViewerCobbAngle(line1, line2));
            Assert.Equal(45, subCell.CobbAngles[0].Angle, 3);
         }
      }
   }
}

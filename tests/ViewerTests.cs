using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using Leadtools.MedicalViewer;
using Xunit;
using MedicalViewerControl = Leadtools.MedicalViewer.MedicalViewer;

namespace MedicalViewer.Tests
{
   public class ViewerTests
   {
      static void AssertOrder(MedicalViewerControl viewer, params MedicalViewerBaseCell[] cells)
      {
         Assert.Equal(cells, viewer.Cells);
         // Each cell is a child window of the viewer at the index it has in the collection.
         foreach (MedicalViewerBaseCell cell in cells)
            Assert.Equal(viewer.Cells.IndexOf(cell), viewer.Controls.GetChildIndex(cell));
      }

      [Fact]
      public void Cells_AddRepositionRemoveAndClear_KeepTheViewersChildWindowsInStep()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(2, 2)))
         {
            List<MedicalViewerBaseCell> added = new List<MedicalViewerBaseCell>(), removed = new List<MedicalViewerBaseCell>();
            f.Viewer.Cells.ItemAdded += (s, e) => added.Add(e.Item);
            f.Viewer.Cells.ItemRemoved += (s, e) => removed.Add(e.Item);
            MedicalViewerMultiCell a = f.AddCell(), b = f.AddCell(), c = f.AddCell();
            Assert.Equal(new[] { a, b, c }, added);
            Assert.Same(f.Viewer, b.ParentViewer);
            AssertOrder(f.Viewer, a, b, c);

            // With false the cell is moved: a leaves index 0 and the others shift down, giving b,
            // c, a.
            f.Viewer.Cells.Reposition(0, 2, false);
            AssertOrder(f.Viewer, b, c, a);
            // With true the two cells are swapped: from b, c, a, indexes 2 and 0 trade, giving a,
            // c, b.
            f.Viewer.Cells.Reposition(2, 0, true);
            AssertOrder(f.Viewer, a, c, b);

            // A cell given the viewer as its parent window joins the collection by itself.
            MedicalViewerMultiCell d = ViewerForm.NewCell();
            d.Parent = f.Viewer;
            AssertOrder(f.Viewer, a, c, b, d);

            // Reset so that the list holds only what Remove and Clear report, whatever the
            // reorderings raised.
            removed.Clear();
            Assert.True(f.Viewer.Cells.Remove(c));
            // Removing a cell also detaches it as a child window.
            Assert.Null(c.Parent);
            AssertOrder(f.Viewer, a, b, d);
            f.Viewer.Cells.Clear();
            Assert.Empty(f.Viewer.Cells);
            Assert.Empty(f.Viewer.Controls);
            // Remove(c) reports c first, then Clear reports the remaining cells in their
            // collection order.
            Assert.Equal(new[] { c, a, b, d }, removed);
         }
      }

      [Fact]
      public void Cells_RemovingAnAbsentCellOrRepositioningOntoItself_ChangesNothing()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
         {
            MedicalViewerMultiCell a = f.AddCell(), b = f.AddCell();
            int events = 0;
            f.Viewer.Cells.ItemAdded += (s, e) => events++;
            f.Viewer.Cells.ItemRemoved += (s, e) => events++;
            MedicalViewerMultiCell stranger = ViewerForm.NewCell();
            Assert.False(f.Viewer.Cells.Remove(stranger));
            // This is a swap of index 1 with itself, which must raise neither event.
            f.Viewer.Cells.Reposition(1, 1, true);
            Assert.Equal(0, events);
            AssertOrder(f.Viewer, a, b);
            // The stranger never joined a viewer, so the form's disposal does not reach it.
            stranger.Dispose();
         }
      }

      [Fact]
      public void SaveLayout_WritesEachCellsPosition_AndLoadLayoutRebuildsTheCells()
      {
         using (ViewerForm source = new ViewerForm(new MedicalViewerControl(false)))
         using (ViewerForm target = new ViewerForm(new MedicalViewerControl(false)))
         {
            MedicalViewerMultiCell left = ViewerForm.NewCell(), right = ViewerForm.NewCell(3);
            left.LayoutPosition = new MedicalViewerLayoutPosition(0, 0, 0.5f, 1);
            right.LayoutPosition = new MedicalViewerLayoutPosition(0.5f, 0.25f, 1, 0.75f);
            source.Viewer.Cells.Add(left);
            source.Viewer.Cells.Add(right);
            // The target already holds a cell, so a count of 2 after loading shows that LoadLayout
            // replaces cells rather than appending.
            target.AddCell();

            MemoryStream stream = new MemoryStream();
            source.Viewer.SaveLayout(stream);
            stream.Position = 0;
            XmlDocument xml = new XmlDocument();
            xml.Load(stream);
            XmlNodeList cells = xml.SelectNodes("MVLAYOUT/cells/cell");
            Assert.Equal(2, cells.Count);
            // A cell shows one frame at a time: 1 x 1.
            Assert.Equal("1", cells[1].Attributes["rows"].Value);
            Assert.Equal("1", cells[1].Attributes["columns"].Value);
            // The expected text is formatted with the current culture, matching how the file is
            // expected to store floats.
            Assert.Equal(0.25f.ToString(), cells[1].SelectSingleNode("position/lefttop").Attributes["y"].Value);
            Assert.Equal(0.75f.ToString(), cells[1].SelectSingleNode("position/rightbottom").Attributes["y"].Value);

            stream.Position = 0;
            target.Viewer.LoadLayout(stream);
            Assert.Equal(2, target.Viewer.Cells.Count);
            // Cells load in file order, so index 1 is the saved right cell.
            MedicalViewerBaseCell loaded = target.Viewer.Cells[1];
            Assert.IsType<MedicalViewerMultiCell>(loaded);
            Assert.Equal((1, 1), (((MedicalViewerMultiCell)loaded).Rows, ((MedicalViewerMultiCell)loaded).Columns));
            Assert.Equal(new PointF(0.5f, 0.25f), loaded.LayoutPosition.LeftTop);
            Assert.Equal(new PointF(1, 0.75f), loaded.LayoutPosition.RightBottom);
            // The file holds no fit setting, yet a loaded cell fits its image.
            Assert.True(loaded.FitImageToCell);
         }
      }

      [Fact]
      public void SaveAndLoadLayout_RejectANullStreamAndAGridViewer()
      {
         using (ViewerForm explode = new ViewerForm(new MedicalViewerControl(false)))
         using (ViewerForm grid = new ViewerForm(new MedicalViewerControl(1, 1)))
         {
            Assert.Throws<ArgumentNullException>(() => explode.Viewer.SaveLayout(null));
            Assert.Throws<ArgumentNullException>(() => explode.Viewer.LoadLayout(null));
            // A viewer built with a row and column count refuses layout files both ways.
            Assert.Throws<InvalidOperationException>(() => grid.Viewer.SaveLayout(new MemoryStream()));
            Assert.Throws<InvalidOperationException>(() => grid.Viewer.LoadLayout(new MemoryStream()));
         }
      }

      // expectedCells -1: the file is refused.
      [Theory]
      [InlineData("<MVLAYOUT><layout/></MVLAYOUT>", -1)]
      [InlineData("<MVLAYOUT><cells><cell rows='1' columns='1'/><cell><position><lefttop x='0' y='0.5'/></position></cell></cells></MVLAYOUT>", 1)]
      public void LoadLayout_ClearsTheViewer_ThenAddsOnlyCellsThatHaveAPosition(string layout, int expectedCells)
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(false)))
         {
            f.AddCell();
            f.AddCell();
            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(layout));
            if (expectedCells < 0)
            {
               // The viewer is already empty when the missing tag is found, so it is cleared
               // before the file is checked.
               Assert.Equal("Can't find cells tag", Assert.Throws<ArgumentException>(() => f.Viewer.LoadLayout(stream)).Message);
               Assert.Empty(f.Viewer.Cells);
               return;
            }
            f.Viewer.LoadLayout(stream);
            Assert.Equal(expectedCells, f.Viewer.Cells.Count);
            // The first cell in the file has no position and is skipped, so the survivor is the
            // second. Its missing rightbottom leaves that corner at the empty point.
            Assert.Equal(new PointF(0, 0.5f), f.Viewer.Cells[0].LayoutPosition.LeftTop);
            Assert.Equal(PointF.Empty, f.Viewer.Cells[0].LayoutPosition.RightBottom);
         }
      }

      [Fact]
      public void Actions_AddBindAndConfigure_AndReadBackThroughTheCell()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            cell.AddAction(MedicalViewerActionType.WindowLevel);
            cell.SetAction(MedicalViewerActionType.WindowLevel, MedicalViewerMouseButtons.Left, 0);
            Assert.True(cell.IsActionAdded(MedicalViewerActionType.WindowLevel));
            Assert.False(cell.IsActionAdded(MedicalViewerActionType.Scale));

            cell.SetActionProperties(MedicalViewerActionType.WindowLevel, new MedicalViewerWindowLevel { Width = 400, Center = 40, Sensitivity = 7, CircularMouseMove = true });
            MedicalViewerWindowLevel read = Assert.IsType<MedicalViewerWindowLevel>(cell.GetActionProperties(MedicalViewerActionType.WindowLevel));
            Assert.Equal(400, read.Width);
            Assert.Equal(40, read.Center);
            Assert.Equal(7, read.Sensitivity);
            Assert.True(read.CircularMouseMove);

            cell.RemoveAction(MedicalViewerActionType.WindowLevel);
            Assert.False(cell.IsActionAdded(MedicalViewerActionType.WindowLevel));
         }
      }

      [Theory]
      [InlineData(100, false)]
      [InlineData(63, true)]
      [InlineData(101, true)]
      public void SetAction_TakesTheListedActionsAndAnyAbove100_AndRefusesTheRest(int action, bool supported)
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            MedicalViewerActionType type = (MedicalViewerActionType)action;
            Assert.Equal(supported, cell.CanExecuteAction(type));
            if (supported)
            {
               cell.AddAction(type);
               cell.SetAction(type, MedicalViewerMouseButtons.Right, 0);
            }
            else
               Assert.Equal("Action Not Supported", Assert.Throws<Exception>(() => cell.SetAction(type, MedicalViewerMouseButtons.Right, 0)).Message);
         }
      }

      [Theory]
      [InlineData(MedicalViewerActionType.AnnotationLine)]
      [InlineData(MedicalViewerActionType.CutPlane)]
      public void GetActionProperties_IsNullForActionsWithoutProperties(MedicalViewerActionType type)
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            cell.AddAction(type);
            // These actions can be added, but they carry no properties object.
            Assert.Null(cell.GetActionProperties(type));
         }
      }

      [Fact]
      public void AddAndRemoveAction_ReportAnActionAddedTwiceOrNeverAdded()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            cell.AddAction(MedicalViewerActionType.Offset);
            // Adding an action a second time is refused rather than ignored.
            Assert.Equal("Action is already added", Assert.Throws<Exception>(() => cell.AddAction(MedicalViewerActionType.Offset)).Message);
            // Only the start of the message is fixed, because more text may follow it.
            Assert.StartsWith("Action is not added", Assert.Throws<Exception>(() => cell.RemoveAction(MedicalViewerActionType.Scale)).Message);
         }
      }
   }
}

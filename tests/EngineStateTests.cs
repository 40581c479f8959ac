using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Leadtools.MedicalViewer;
using Xunit;
using static MedicalViewer.Tests.ViewerForm;
using MedicalViewerControl = Leadtools.MedicalViewer.MedicalViewer;

namespace MedicalViewer.Tests
{
   // What the engine keeps for a cell and how its actions follow the cell's settings: moved and
   // re-added cells, frozen cells, the first visible row, action sensitivity and low memory usage.
   public class EngineStateTests
   {
      /// <summary>
      /// Presses at the cell's centre, moves once by (dx, dy) and releases there, so the active
      /// action sees a single step of exactly that size.
      /// </summary>
      static void Drag(Control cell, int dx, int dy)
      {
         Point from = new Point(cell.ClientSize.Width / 2, cell.ClientSize.Height / 2);
         Mouse(cell, "Down", from);
         Mouse(cell, "Move", from + new Size(dx, dy));
         Mouse(cell, "Up", from + new Size(dx, dy));
      }

      // The generated images are not black in the middle of the cell.
      static bool ShowsImage(MedicalViewerMultiCell cell)
      {
         // Only the centre pixel is sampled, so a cell that paints no image shows black there.
         Bitmap shot = Shot(cell);
         return shot.GetPixel(shot.Width / 2, shot.Height / 2).ToArgb() != Color.Black.ToArgb();
      }

      [Fact]
      public void RepositionedAndReAddedCells_StillShowTheirImage()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
         {
            MedicalViewerMultiCell first = f.AddCell(), second = f.AddCell();
            // Moving cell 0 to index 1 must keep the same cell object and its loaded image, and it
            // must still draw that image.
            f.Viewer.Cells.Reposition(0, 1, false);
            Assert.Same(first, f.Viewer.Cells[1]);
            Assert.True(first.VirtualImage[0].ImageExist);
            Assert.True(ShowsImage(first));

            // Moved cells stay in the engine: an animated cell swapped with another keeps playing.
            MedicalViewerMultiCell cine = f.AddCell(3);
            cine.Animation.Animated = true;
            // With true the cells at 2 and 0 swap places, as the assertion on index 0 checks.
            f.Viewer.Cells.Reposition(2, 0, true);
            Assert.Same(cine, f.Viewer.Cells[0]);
            int frame = cine.ActiveSubCell;
            // Polls for up to 50 × 10 ms, about half a second, pumping messages so the animation
            // can advance, and stops early once the frame changes.
            for (int i = 0; i < 50 && cine.ActiveSubCell == frame; i++)
            {
               Application.DoEvents();
               System.Threading.Thread.Sleep(10);
            }
            Assert.NotEqual(frame, cine.ActiveSubCell);

            // Removing a cell and adding it back must not drop its image.
            f.Viewer.Cells.Remove(second);
            f.Viewer.Cells.Add(second);
            Assert.True(second.VirtualImage[0].ImageExist);
            Assert.True(ShowsImage(second));
         }
      }

      [Fact]
      public void FrozenCell_KeepsItsWindowLevelUnderADrag()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.WindowLevel);
            // A frozen cell ignores the drag, so window level keeps its starting width 256 and
            // centre 128.
            cell.Frozen = true;
            Drag(cell, -50, -20);
            Assert.Equal((256, 128), (cell.GetWindowLevelWidth(), cell.GetWindowLevelCenter()));

            cell.Frozen = false;
            Drag(cell, -50, -20);
            // Unfrozen, the same drag applies one unit per pixel: width 256 - 50 = 206, centre 128
            // - 20 = 108.
            Assert.Equal((206, 108), (cell.GetWindowLevelWidth(), cell.GetWindowLevelCenter()));
         }
      }

      [Fact]
      public void VisibleRow_OutsideTheGridThrows_AndLeavesTheRows()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(2, 2)))
         {
            for (int i = 0; i < 6; i++)
               f.AddCell();
            // Six cells in two columns make rows 0 to 2, so row 3 is outside the grid, and so is
            // -1 on the other side.
            Assert.Equal("Invalid parameter passed", Assert.Throws<Exception>(() => f.Viewer.VisibleRow = 3).Message);
            Assert.Throws<Exception>(() => f.Viewer.VisibleRow = -1);
            // After both failed sets the first row is still shown: the first cell stays at the
            // origin and visible.
            Assert.Equal(Point.Empty, f.Viewer.Cells[0].Location);
            Assert.True(f.Viewer.Cells[0].Visible);
         }
      }

      [Fact]
      public void Sensitivity_MultipliesTheStepOfADrag_AndTheActionCursorShowsWhileDragging()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.WindowLevel);
            Drag(cell, 10, 0);
            // At the default sensitivity the 10-pixel drag widens 256 to 266.
            Assert.Equal(266, cell.GetWindowLevelWidth());

            Cursor cursor = Cursors.Hand, shown = null;
            // With sensitivity 4 the same drag adds 10 × 4 = 40, so 266 becomes 306.
            cell.SetActionProperties(MedicalViewerActionType.WindowLevel, new MedicalViewerWindowLevel { Sensitivity = 4, ActionCursor = cursor });
            // The cursor is recorded during the move because it only shows while dragging; after
            // the release the cell goes back to its own cursor.
            cell.MouseMove += (s, e) => shown = cell.Cursor;
            Drag(cell, 10, 0);
            Assert.Equal(306, cell.GetWindowLevelWidth());
            Assert.Equal(cursor.Handle, shown.Handle);
            Assert.NotEqual(cursor.Handle, cell.Cursor.Handle);
         }
      }

      [Fact]
      public void ViewerLowMemoryUsage_MakesItsCellsAskForTheFramesTheyShow()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell(2);
            List<int> requested = new List<int>();
            cell.FramesRequested += (s, e) => requested.AddRange(e.RequestedFramesIndexes);
            Shot(cell);
            // While low memory usage is off, painting the cell requests no frames.
            Assert.Empty(requested);
            // A cell in low memory usage by its own switch, holding its first frame.
            MedicalViewerMultiCell own = new MedicalViewerMultiCell();
            f.Viewer.Cells.Add(own);
            // This cell turns low memory usage on by itself, before the viewer switch, and is then
            // given frame 0.
            own.EnableLowMemoryUsage(0, 2, null);
            own.SetRequestedImage(MakeImage(1), 0);

            f.Viewer.LowMemoryUsageEnabled = true;
            // The viewer switch drops the frames of the cells it switches, but not the frame this
            // cell was handed.
            Assert.False(cell.VirtualImage[0].ImageExist);
            Assert.True(own.VirtualImage[0].ImageExist);
            Shot(cell);
            // Painting asks only for frame 0, the one on show, and not the whole cell.
            Assert.Equal(new[] { 0 }, requested);
            // A cell added while the switch is on follows it.
            MedicalViewerMultiCell added = f.AddCell(2);
            added.FramesRequested += (s, e) => requested.AddRange(e.RequestedFramesIndexes);
            Shot(added);
            // A cell added after the switch asks for its shown frame as well, so a second 0 is
            // logged.
            Assert.Equal(new[] { 0, 0 }, requested);

            // Switched off, the cells it switched hold their frames again; the cell's own switch stays.
            f.Viewer.LowMemoryUsageEnabled = false;
            Assert.True(cell.VirtualImage[1].ImageExist);
            Assert.True(added.VirtualImage[1].ImageExist);
            Assert.False(own.VirtualImage[1].ImageExist);
         }
      }
   }
}

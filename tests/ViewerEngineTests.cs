using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Leadtools;
using Leadtools.MedicalViewer;
using Xunit;
using static MedicalViewer.Tests.ViewerForm;
using MedicalViewerControl = Leadtools.MedicalViewer.MedicalViewer;

namespace MedicalViewer.Tests
{
   // The viewer and its cells as a person sees and drives them: the grid, selection, scrolling,
   // repaints, drops, and the image a cell shows and how the mouse and the calls change it.
   public class ViewerEngineTests
   {
      /// <summary>
      /// Down, move and up, with the button held throughout; when from equals to it is a plain
      /// click, which is how the selection test uses it.
      /// </summary>
      static void Drag(Control control, MouseButtons button, Point from, Point to)
      {
         Mouse(control, "Down", from, button);
         Mouse(control, "Move", to, button);
         Mouse(control, "Up", to, button);
      }

      /// <summary>
      /// Integer halves, so an odd size rounds down: a client 301 wide gives x 150.
      /// </summary>
      static Point Center(Control control) => new Point(control.ClientSize.Width / 2, control.ClientSize.Height / 2);

      // The gray level at (fx, fy) of the square an image fitted to the cell, unscaled, covers.
      static int Gray(Bitmap shot, double fx, double fy)
      {
         // For a 200 x 100 shot the side is 100 and the square starts at x 50, so fx 0.26 reads
         // column 76. Only red is read, which is the level of a gray pixel.
         int side = Math.Min(shot.Width, shot.Height);
         return shot.GetPixel((shot.Width - side) / 2 + (int)(fx * side), (shot.Height - side) / 2 + (int)(fy * side)).R;
      }

      // The first and last rows of the middle column that are not black: where the image lies
      // down the cell (the generated images are not black in the middle).
      static (int Top, int Bottom) Extent(Bitmap shot)
      {
         int top = -1, bottom = -1, x = shot.Width / 2;
         // Two rows are skipped at each edge. When every sampled row is black, both ends stay -1,
         // which the low-memory test expects for a cell that has no frame yet.
         for (int y = 2; y < shot.Height - 2; y++)
            if (shot.GetPixel(x, y).ToArgb() != Color.Black.ToArgb())
            {
               if (top < 0)
                  top = y;
               bottom = y;
            }
         return (top, bottom);
      }

      // 64 x 64, 8 bits: the value grows three times faster to the right than downwards.
      static MedicalViewerMultiCell CornerCell()
      {
         byte[] data = new byte[64 * 64];
         for (int i = 0; i < data.Length; i++)
            data[i] = (byte)(i % 64 * 3 + i / 64);
         return new MedicalViewerMultiCell(new RasterImage(64, 64, 8, data));
      }

      // A cell keeps 2 pixels from a splitter: the splitter's gap lies between the cells.
      static void AssertNear(Rectangle expected, Rectangle actual)
      {
         // Each edge may be off by up to 2 pixels, each on its own.
         Assert.True(Math.Abs(expected.Left - actual.Left) <= 2 && Math.Abs(expected.Top - actual.Top) <= 2 && Math.Abs(expected.Right - actual.Right) <= 2 && Math.Abs(expected.Bottom - actual.Bottom) <= 2,
                     $"expected {expected}, got {actual}");
      }

      static void AssertGrid(MedicalViewerControl viewer, int rows, int columns)
      {
         Size size = viewer.ClientSize;
         for (int i = 0; i < viewer.Cells.Count; i++)
         {
            // Cells fill the grid row by row. Edges use integer division, so a client 301 wide
            // with 3 columns puts them at 0, 100, 200 and 301.
            int row = i / columns, column = i % columns;
            Assert.True(viewer.Cells[i].Visible);
            AssertNear(Rectangle.FromLTRB(column * size.Width / columns, row * size.Height / rows, (column + 1) * size.Width / columns, (row + 1) * size.Height / rows), viewer.Cells[i].Bounds);
         }
      }

      static IEnumerable<bool> Pixels(int width, int height, Func<int, int, bool> test)
      {
         // Starts at 2 on both axes and leaves out width and height. It is lazy, so
         // Assert.Contains stops at the first match.
         for (int y = 2; y < height; y++)
            for (int x = 2; x < width; x++)
               yield return test(x, y);
      }

      static void Pump(int milliseconds)
      {
         // Runs the message loop for wall-clock time so queued paints and timers fire; the 10 ms
         // sleep keeps the wait from spinning.
         DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
         while (DateTime.Now < end)
         {
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
         }
      }

      [Fact]
      public void Viewer_PlacesItsCellsInTheRowsByColumnsGrid_AndAgainWhenResized()
      {
         ViewerForm f = new ViewerForm(new MedicalViewerControl(2, 3));
         for (int i = 0; i < 6; i++)
            Assert.Same(f.Viewer, f.AddCell().Parent);
         AssertGrid(f.Viewer, 2, 3);
         int resized = 0;
         f.Viewer.SizeChanged += (s, e) => resized++;
         // 301 x 203 divides by neither 3 nor 2, so the rounding of the cell edges is checked too.
         f.Form.ClientSize = new Size(301, 203);
         // The new layout is only seen after the queued messages run.
         Application.DoEvents();
         Assert.Equal(new Size(301, 203), f.Viewer.ClientSize);
         Assert.NotEqual(0, resized);
         AssertGrid(f.Viewer, 2, 3);
         // Closing the window takes the cells out of the viewer.
         MedicalViewerBaseCell first = f.Viewer.Cells[0];
         // Disposing the form also disposes the viewer's cells and empties the collection.
         f.Dispose();
         Assert.Empty(f.Viewer.Cells);
         Assert.True(first.IsDisposed);
      }

      [Fact]
      public void Selection_FollowsClicksAndCalls_AndFreezingTheSelectedOrAllCells()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 3)))
         {
            MedicalViewerMultiCell a = f.AddCell(), b = f.AddCell(), c = f.AddCell();
            List<string> events = new List<string>();
            f.Viewer.SelectedCellsChanged += (s, e) => events.Add(e.CellIndex + ":" + string.Join(",", e.SelectedCellsIndexes));
            Func<string> selected = () => $"{a.Selected} {b.Selected} {c.Selected}";

            // Without multiple selection a click replaces the selection, so after these clicks
            // only b is selected. Each event reads "cell:selection after the change".
            Drag(a, MouseButtons.Left, Center(a), Center(a));
            Drag(b, MouseButtons.Left, Center(b), Center(b));
            Assert.Equal("False True False", selected());
            Assert.Equal(new[] { "0:0", "1:1" }, events);

            // With this on, selecting c in code keeps b selected.
            f.Viewer.AllowMultipleSelection = true;
            c.Selected = true;
            Assert.Equal("False True True", selected());
            f.Viewer.Cells.FreezeSelected(true);
            Assert.Equal("False True True", $"{a.Frozen} {b.Frozen} {c.Frozen}");
            // InvertSelection raises one event per cell in index order, each showing the selection
            // at that moment: "0:0,1,2", "1:0,2", "2:0". SelectAll raises one event, and the
            // freeze calls raise none.
            f.Viewer.Cells.InvertSelection();
            Assert.Equal("True False False", selected());
            f.Viewer.Cells.SelectAll(true);
            Assert.Equal("True True True", selected());
            f.Viewer.Cells.FreezeAll(false);
            Assert.Equal("False False False", $"{a.Frozen} {b.Frozen} {c.Frozen}");
            Assert.Equal(new[] { "0:0", "1:1", "2:1,2", "0:0,1,2", "1:0,2", "2:0", "0:0,1,2" }, events);
         }
      }

      [Fact]
      public void Splitters_FollowTheGridAndMoveTheCells_AndVisibleRowScrollsTheRows()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(2, 2)))
         {
            for (int i = 0; i < 6; i++)
               f.AddCell();
            // Splitters divide the grid's rows and columns, not the cells: a 2 x 2 grid holding 6
            // cells still has one of each.
            Assert.Single(f.Viewer.RowSplitters);
            Assert.Single(f.Viewer.ColumnSplitters);
            Assert.Equal(0.5, f.Viewer.ColumnSplitters[0].Position, 3);

            // Positions are fractions of the client size: 0.25 makes the first column a quarter
            // wide.
            f.Viewer.ColumnSplitters[0].Position = 0.25;
            Size size = f.Viewer.ClientSize;
            AssertNear(new Rectangle(0, 0, size.Width / 4, size.Height / 2), f.Viewer.Cells[0].Bounds);
            AssertNear(Rectangle.FromLTRB(size.Width / 4, 0, size.Width, size.Height / 2), f.Viewer.Cells[1].Bounds);

            int scrolls = 0;
            f.Viewer.ViewerScroll += (s, e) => scrolls++;
            // Showing from row 1 scrolls by one row. Cells 2 to 5 fill the grid, cells 0 and 1 are
            // hidden, and ViewerScroll is raised once.
            f.Viewer.VisibleRow = 1;
            Assert.Equal(1, scrolls);
            Assert.False(f.Viewer.Cells[1].Visible);
            AssertNear(new Rectangle(0, 0, size.Width / 4, size.Height / 2), f.Viewer.Cells[2].Bounds);
            AssertNear(Rectangle.FromLTRB(size.Width / 4, size.Height / 2, size.Width, size.Height), f.Viewer.Cells[5].Bounds);

            // The gaps between the cells are the splitters: the pointer shows a resize cursor over
            // them, and a drag at their intersection moves both.
            Point intersection = new Point(size.Width / 4, size.Height / 2);
            Mouse(f.Viewer, "Move", intersection, MouseButtons.None);
            // ResizeBoth shows only at the intersection. On the column splitter alone, as at (w/2,
            // h/4) below, the horizontal cursor shows.
            Assert.Same(f.Viewer.ResizeBoth, f.Viewer.Cursor);
            // Both splitters follow the pointer, to 0.5 and 0.75.
            Drag(f.Viewer, MouseButtons.Left, intersection, new Point(size.Width / 2, size.Height * 3 / 4));
            Assert.Equal(0.5, f.Viewer.ColumnSplitters[0].Position, 2);
            Assert.Equal(0.75, f.Viewer.RowSplitters[0].Position, 2);
            AssertNear(new Rectangle(0, 0, size.Width / 2, size.Height * 3 / 4), f.Viewer.Cells[2].Bounds);
            AssertNear(Rectangle.FromLTRB(size.Width / 2, size.Height * 3 / 4, size.Width, size.Height), f.Viewer.Cells[5].Bounds);
            Mouse(f.Viewer, "Move", new Point(size.Width / 2, size.Height / 4), MouseButtons.None);
            Assert.Same(f.Viewer.ResizeHorizontalCursor, f.Viewer.Cursor);
            Raise(f.Viewer, "MouseLeave", EventArgs.Empty);
            Assert.Same(Cursors.Default, f.Viewer.Cursor);
         }
      }

      [Theory]
      [InlineData(0.2, 0.5, null)]
      [InlineData(0.95, 0.5, "(0) to (0.89)")]
      [InlineData(0.5, 0.3, "(0.51) to (0.99)")]
      public void SplitterPosition_MustStayBetweenItsNeighbours(double first, double second, string range)
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 3)))
         {
            MedicalViewerSplitterCollection<MedicalViewerSplitter> splitters = f.Viewer.ColumnSplitters;
            // Set first, so each case checks splitters[0] against a right neighbour at 0.9.
            splitters[1].Position = 0.9;
            Action set = () => { splitters[0].Position = first; splitters[1].Position = second; };
            if (range == null)
            {
               set();
               Assert.Equal(second, splitters[1].Position);
               return;
            }
            // The message gives the allowed range. At 0.95 the first splitter passes its neighbour
            // at 0.9 (limit 0.89). At 0.3 the second falls below the first at 0.5 (range 0.51 to
            // 0.99).
            Assert.Equal($"Invalid Range, valid values are from {range}", Assert.Throws<Exception>(set).Message);
         }
      }

      [Fact]
      public void BeginUpdate_HoldsBackRepaintsUntilEndUpdate_AndInvalidateRepaintsTheCells()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
         {
            MedicalViewerMultiCell a = f.AddCell(), b = f.AddCell();
            // The handlers hear each paint once, from the engine's custom paint.
            int paints = 0;
            bool plain = false;
            PaintEventHandler heard = (s, e) => { paints++; plain |= !(e is MedicalViewerPaintEventArgs); };
            a.Paint += heard;
            b.Paint += heard;
            // Lets the first paints after showing finish, so counting starts from zero.
            Pump(50);
            paints = 0;

            f.Viewer.BeginUpdate();
            a.SetWindowLevel(50, 100);
            b.FlipImage();
            f.Viewer.Invalidate();
            Pump(50);
            // While the viewer's update is held, neither the changes nor Invalidate paint
            // anything.
            Assert.Equal(0, paints);
            f.Viewer.EndUpdate();
            Pump(50);
            // At least one paint per cell once released; more are allowed.
            Assert.True(paints >= 2, "both cells are drawn again");

            paints = 0;
            // A cell's own update hold merges both changes into exactly one paint at EndUpdate.
            a.BeginUpdate();
            a.SetWindowLevel(60, 100);
            a.RefreshAnnotation();
            Pump(50);
            Assert.Equal(0, paints);
            a.EndUpdate();
            Pump(50);
            Assert.Equal(1, paints);
            b.Invalidate();
            Pump(50);
            Assert.Equal(2, paints);
            Assert.False(plain);
         }
      }

      [Fact]
      public void Drops_OnTheViewerOrACell_NameTheCellAndSubCellUnderThePointer()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
         {
            // Away from the screen's origin, so that screen and client points differ.
            f.Form.Location = new Point(150, 150);
            MedicalViewerMultiCell a = f.AddCell(), b = f.AddTool(MedicalViewerActionType.Stack, 3);
            f.Viewer.AllowDrop = b.AllowDrop = true;
            // Dragging the stack cell down shows its last frame, so drops over it name sub-cell 2.
            Drag(b, MouseButtons.Left, Center(b), Center(b) + new Size(0, 16));
            List<MedicalViewerDragEventArgs> viewerDrops = new List<MedicalViewerDragEventArgs>(), cellDrops = new List<MedicalViewerDragEventArgs>();
            f.Viewer.ViewerDragDrop += (s, e) => viewerDrops.Add(e);
            b.CellDragDrop += (s, e) => cellDrops.Add(e);
            // A second subscriber of each hears each drop once, as the first does.
            List<MedicalViewerDragEventArgs> others = new List<MedicalViewerDragEventArgs>();
            f.Viewer.ViewerDragDrop += (s, e) => others.Add(e);
            b.CellDragDrop += (s, e) => others.Add(e);
            DataObject data = new DataObject("text", "dropped");
            // DragEventArgs carries screen coordinates, hence PointToScreen below.
            Func<Point, DragEventArgs> drop = p => new DragEventArgs(data, 0, p.X, p.Y, DragDropEffects.Copy, DragDropEffects.Copy);

            Point overB = b.PointToScreen(Center(b));
            Raise(f.Viewer, "DragDrop", drop(overB));
            Raise(b, "DragDrop", drop(overB));
            Assert.Equal(1, viewerDrops[0].CellIndex);
            Assert.Equal(2, viewerDrops[0].SubCellIndex);
            Assert.Equal(1, cellDrops[0].CellIndex);
            Assert.Equal(2, cellDrops[0].SubCellIndex);
            Assert.Equal("dropped", cellDrops[0].Data.GetData("text"));
            // Each of the first handlers hears one drop. The second list gets two: one from the
            // viewer and one from the cell.
            Assert.Equal((1, 1, 2), (viewerDrops.Count, cellDrops.Count, others.Count));
            // The effect a drag-over handler chooses is the drag's.
            b.CellDragOver += (s, e) => e.Effect = DragDropEffects.Move;
            DragEventArgs over = drop(overB);
            Raise(b, "DragOver", over);
            Assert.Equal(DragDropEffects.Move, over.Effect);

            // A hidden cell is not under the pointer.
            b.Visible = false;
            Raise(f.Viewer, "DragDrop", drop(overB));
            // Both indexes are -1 when no visible cell lies under the point.
            Assert.Equal(-1, viewerDrops[1].CellIndex);
            Assert.Equal(-1, viewerDrops[1].SubCellIndex);
         }
      }

      [Fact]
      public void Cell_ShowsItsImageFittedToTheCell_WithOneSubCellAFrame()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell(3), empty = new MedicalViewerMultiCell();
            Assert.Equal(3, cell.SubCells.Count);
            // A sub-cell a caller makes stands alone until a cell takes it.
            Assert.Empty(new MedicalViewerSubCell().AnnotationContainer.Children);
            Assert.Equal(3, cell.VirtualImage.Count);
            Assert.True(cell.VirtualImage[2].ImageExist);
            Bitmap shot = Shot(cell);
            (int top, int bottom) = Extent(shot);
            // The fitted image spans the cell's shorter side, less up to 6 pixels.
            Assert.InRange(bottom - top, Math.Min(shot.Width, shot.Height) - 6, Math.Min(shot.Width, shot.Height));
            // The gradient runs from dark on the left (column 16 holds 64) to bright on the right.
            Assert.InRange(Gray(shot, 0.26, 0.5), 62, 66);
            Assert.InRange(Gray(shot, 0.76, 0.5), 190, 194);

            f.Viewer.Cells.Add(empty);
            empty.SetNoImageText("No image");
            Bitmap text = Shot(empty);
            // The text shows as at least one bright pixel in the top-left third of the cell.
            Assert.Contains(true, Pixels(text.Width / 3, text.Height / 3, (x, y) => text.GetPixel(x, y).R > 128));
            // A virtual image made on its own throws on ImageExist instead of answering false.
            Assert.Equal("This virtual image doesn't belong to any cell", Assert.Throws<Exception>(() => new MedicalViewerVirtualImage().ImageExist).Message);
         }
      }

      [Fact]
      public void StackDrag_BrowsesTheFrames_RaisingSelectedSubCellChanged_AndCinePlaysThem()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
         {
            f.AddCell();
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.Stack, 4);
            List<MedicalViewerActiveSubCellChangedEventArgs> changes = new List<MedicalViewerActiveSubCellChangedEventArgs>();
            cell.SelectedSubCellChanged += (s, e) => changes.Add(e);
            // Sampled on frame 0, before the drag.
            int before = Gray(Shot(cell), 0.5, 0.5);

            // The cell index is 1 because the plain cell was added first; this 20-pixel drag down
            // moves from frame 0 to frame 2.
            Drag(cell, MouseButtons.Left, Center(cell), Center(cell) + new Size(0, 20));
            Assert.Equal(2, cell.ActiveSubCell);
            Assert.Equal((1, 2, 0), (changes[0].CellIndex, changes[0].SubCellIndex, changes[0].PreviousSubCellIndex));
            // Two frames on, the centre is about 32 brighter, 16 per frame.
            Assert.InRange(Gray(Shot(cell), 0.5, 0.5), before + 30, before + 34);

            // Setting ActiveSubCell in the Stack properties moves the cell to that frame.
            cell.SetActionProperties(MedicalViewerActionType.Stack, new MedicalViewerStack { ActiveSubCell = 1 });
            Assert.Equal(1, cell.ActiveSubCell);

            cell.Animation.Animated = true;
            // A wall-clock wait lets the cine timer step through frames; the test needs only that
            // Animated stays on and that frames change several times.
            Pump(350);
            Assert.True(cell.Animation.Animated);
            cell.Animation.Animated = false;
            Assert.False(cell.Animation.Animated);
            Assert.True(changes.Count >= 4, "cine moves through the frames");
         }
      }

      [Fact]
      public void LowMemoryCell_AsksOnceForTheFramesItShows_AndShowsThumbnailsAndFramesItIsGiven()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = new MedicalViewerMultiCell();
            f.Viewer.Cells.Add(cell);
            // Low-memory use is turned on for the viewer before the cell declares its 3 frames.
            f.Viewer.LowMemoryUsageEnabled = true;
            List<int> requested = new List<int>();
            cell.FramesRequested += (s, e) => requested.AddRange(e.RequestedFramesIndexes);
            cell.EnableLowMemoryUsage(0, 3, null);
            // No frame has been supplied, so the cell is all black. The second shot asks for
            // nothing new, so frame 0 is requested once.
            Assert.Equal((-1, -1), Extent(Shot(cell)));
            Assert.Equal((-1, -1), Extent(Shot(cell)));
            Assert.Equal(new[] { 0 }, requested);

            // A thumbnail is shown until its frame arrives, but does not count as the frame.
            cell.SetRequestedImageThumbnail(ViewerForm.MakeImage(1), new[] { 0 }, new[] { 16 }, new[] { 16 });
            Assert.False(cell.VirtualImage[0].ImageExist);
            // The thumbnail's gradient reads about 4 x 48 = 192 three quarters across.
            Assert.InRange(Gray(Shot(cell), 0.76, 0.5), 188, 194);
            byte[] flat = new byte[64 * 64];
            for (int i = 0; i < flat.Length; i++)
               flat[i] = 200;
            cell.SetRequestedImage(new RasterImage(64, 64, 8, flat), 0);
            Assert.True(cell.VirtualImage[0].ImageExist);
            Assert.False(cell.VirtualImage[1].ImageExist);
            // The frame replaces the thumbnail: every pixel of the flat image is 200.
            Assert.InRange(Gray(Shot(cell), 0.76, 0.5), 196, 200);

            cell.ActiveSubCell = 1;
            // Painting frame 1 is what requests it; frame 0 is not asked for again.
            Shot(cell);
            Assert.Equal(new[] { 0, 1 }, requested);
         }
      }

      [Fact]
      public void SetRequestedImage_RefusesNoImageOrSeveralPages()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            Assert.Equal("No image was sent", Assert.Throws<Exception>(() => cell.SetRequestedImage(null, 0)).Message);
            Assert.Equal("More than one page is sent", Assert.Throws<Exception>(() => cell.SetRequestedImage(ViewerForm.MakeImage(2), 0)).Message);
            // A thumbnail call needs one width per frame index, so an empty width array is
            // refused.
            Assert.Equal("the image count are not the same as the width array", Assert.Throws<Exception>(() => cell.SetRequestedImageThumbnail(ViewerForm.MakeImage(1), new[] { 0 }, new int[0], new[] { 8 })).Message);
         }
      }

      [Fact]
      public void WindowLevelDrag_ChangesTheContrast_RaisingChangingWindowLevel()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.WindowLevel);
            List<MedicalViewerChangingWindowLevelEventArgs> changes = new List<MedicalViewerChangingWindowLevelEventArgs>();
            cell.ChangingWindowLevel += (s, e) => changes.Add(e);
            // An 8-bit image starts at width 256 and center 128, which covers 0 to 255.
            Assert.Equal((256, 128), (cell.GetWindowLevelWidth(), cell.GetWindowLevelCenter()));
            Bitmap before = Shot(cell);

            // Narrower (left) and lower (up): the dark end stays black and the bright end saturates sooner.
            Drag(cell, MouseButtons.Left, Center(cell), Center(cell) + new Size(-128, -64));
            // Each pixel of drag moves one unit: 128 left halves the width to 128, and 64 up
            // lowers the center to 64.
            Assert.Equal((128, 64), (cell.GetWindowLevelWidth(), cell.GetWindowLevelCenter()));
            MedicalViewerChangingWindowLevelEventArgs change = Assert.Single(changes);
            Assert.Equal((128, 256, 64, 128), (change.Width, change.OldWidth, change.Center, change.OldCenter));
            // Arguments a caller makes read back as given.
            change = new MedicalViewerChangingWindowLevelEventArgs(0, 128, 256, 64, 128);
            Assert.Equal((128, 256, 64, 128), (change.Width, change.OldWidth, change.Center, change.OldCenter));
            Bitmap after = Shot(cell);
            Assert.InRange(Gray(before, 0.26, 0.5), 62, 66);
            // The window now spans 0 to 128, so a value near 64 maps to about 128. Values above
            // 128, as at 0.6 across, show 255.
            Assert.InRange(Gray(after, 0.26, 0.5), 125, 130);
            Assert.Equal(255, Gray(after, 0.6, 0.5));

            cell.SetDefaultWindowLevelValues(100, 50);
            cell.SetWindowLevel(400, 300);
            Assert.Equal((400, 300), (cell.GetWindowLevelWidth(), cell.GetWindowLevelCenter()));
            // This resets to the defaults just set, 100 and 50, not to the starting 256 and 128.
            cell.ResetWindowLevelValues();
            Assert.Equal((100, 50), (cell.GetWindowLevelWidth(), cell.GetWindowLevelCenter()));

            // A range bounds what the mouse may set; none frees it again.
            cell.SubCells[0].WindowLevelValueRange = new WindowLevelRange(40, 60, 80, 120);
            // From (100, 50) this drag would reach (200, 150); the range holds the width at 120
            // and the center at 60.
            Drag(cell, MouseButtons.Left, Center(cell), Center(cell) + new Size(100, 100));
            Assert.Equal((120, 60), (cell.GetWindowLevelWidth(), cell.GetWindowLevelCenter()));
            cell.SubCells[0].WindowLevelValueRange = null;
            cell.SetWindowLevel(10, 5);
            Assert.Equal((10, 5), (cell.GetWindowLevelWidth(), cell.GetWindowLevelCenter()));

            // The release taken within MouseDown (as by a drag and drop there) leaves no drag running.
            cell.MouseDown += (s, e) => Mouse(cell, "Up", Center(cell));
            Mouse(cell, "Down", Center(cell));
            Mouse(cell, "Move", Center(cell) + new Size(50, 50), MouseButtons.None);
            Assert.Equal((10, 5), (cell.GetWindowLevelWidth(), cell.GetWindowLevelCenter()));
         }
      }

      [Fact]
      public void SetScale_ZoomsTheImage_AndMatchCopiesTheScaleToAnotherCell()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
         {
            MedicalViewerMultiCell source = f.AddCell(), target = f.AddCell(2);
            (int top, int bottom) = Extent(Shot(source));
            // Half scale halves the image's height on screen, within 2 pixels.
            source.SetScale(0.5);
            Assert.Equal(0.5, source.GetScale());
            (int zoomedTop, int zoomedBottom) = Extent(Shot(source));
            Assert.InRange(zoomedBottom - zoomedTop, (bottom - top) / 2 - 2, (bottom - top) / 2 + 2);

            // Matching the offset leaves the scale alone; only a Scale match copies it.
            target.Match(MedicalViewerActionType.Offset, source);
            Assert.Equal(1.0, target.GetScale());
            target.Match(MedicalViewerActionType.Scale, source);
            Assert.Equal(0.5, target.GetScale());
            target.ActiveSubCell = 1;
            // The copied scale holds on the other frame as well.
            Assert.Equal(0.5, target.GetScale());
         }
      }

      [Fact]
      public void SetScaleMode_ReportsAnEngineRefusalAsTheImageStillFittedToTheCell()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            cell.FitImageToCell = true;
            // Throws while FitImageToCell is true.
            Assert.Equal("You must set the FitImageToCell property to false before using this method", Assert.Throws<Exception>(() => cell.SetScaleMode((MedicalViewerScaleMode)1)).Message);
         }
      }

      [Fact]
      public void SetOffset_MovesTheImage()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
         {
            MedicalViewerMultiCell cell = f.AddCell(2);
            (int top, int bottom) = Extent(Shot(cell));
            cell.SetOffset(0, 40);
            Assert.Equal((0.0, 40.0), (cell.GetOffset().X, cell.GetOffset().Y));
            // An offset of 40 moves the image 40 pixels down on screen, and the offset stays when
            // the frame changes.
            Assert.Equal((top + 40, bottom + 40), Extent(Shot(cell)));
            cell.ActiveSubCell = 1;
            Assert.Equal(40.0, cell.GetOffset().Y);
         }
      }

      [Theory]
      [InlineData("flip", 63, 252)]
      [InlineData("reverse", 189, 0)]
      [InlineData("invert", 255, 66)]
      [InlineData("rotate", 63, 0)]
      public void FlipReverseInvertAndRotate_TurnTheShownImage(string operation, int topLeft, int topRight)
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = CornerCell();
            f.Viewer.Cells.Add(cell);
            Bitmap shot = Shot(cell);
            // Before any change the top left reads 0 and the top right 189, as CornerCell builds
            // them.
            Assert.Equal((0, 189), (Gray(shot, 0.005, 0.005), Gray(shot, 0.995, 0.005)), new ToleranceComparer());
            switch (operation)
            {
               case "flip": cell.FlipImage(); break;
               case "reverse": cell.ReverseImage(); break;
               case "invert": cell.InvertImage(); break;
               case "rotate": cell.RotateImagePerspective(90); break;
            }
            Assert.Equal((operation == "flip", operation == "reverse", operation == "invert"), (cell.IsImageFlipped(), cell.IsImageReversed(), cell.IsImageInverted()));
            shot = Shot(cell);
            // Flip turns the image upside down (63 and 252 from the bottom row). Reverse mirrors
            // it left to right (189 and 0). Invert gives 255 minus each value (255 and 66). A
            // 90-degree rotation brings the left column to the top (63 and 0).
            Assert.Equal((topLeft, topRight), (Gray(shot, 0.005, 0.005), Gray(shot, 0.995, 0.005)), new ToleranceComparer());
         }
      }

      /// <summary>
      /// Two pairs match when each item is within 4 of the other.
      /// </summary>
      sealed class ToleranceComparer : IEqualityComparer<(int, int)>
      {
         public bool Equals((int, int) x, (int, int) y) => Math.Abs(x.Item1 - y.Item1) <= 4 && Math.Abs(x.Item2 - y.Item2) <= 4;
         /// <summary>
         /// The hash is constant because values within tolerance must hash alike; every comparison
         /// therefore falls through to Equals.
         /// </summary>
         public int GetHashCode((int, int) obj) => 0;
      }

      [Fact]
      public void RotateLabels_RefusesADegreeThatIsNotAMultipleOf90()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            Assert.Equal("Invalid rotation degree, the degree must be a multiple of 90", Assert.Throws<Exception>(() => cell.RotateLabels(45)).Message);
         }
      }
   }
}

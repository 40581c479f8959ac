using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Leadtools;
using Leadtools.Annotations.Engine;
using Leadtools.MedicalViewer;
using Xunit;
using static MedicalViewer.Tests.ViewerForm;
using MedicalViewerControl = Leadtools.MedicalViewer.MedicalViewer;

namespace MedicalViewer.Tests
{
   // A cell's tools, paint hooks, regions, fusion, shutter, annotations, synchronization and 3D
   // links as the engine stand-in runs them: each cell shows a 64 x 64 gradient (image x gives the
   // value 4x + 16 * frame).
   public class ViewerEngineTests2
   {
      /// <summary>
      /// Wraps the shared Mouse with separate x and y; the button defaults to left and the click
      /// count to one.
      /// </summary>
      static void Mouse(Control cell, string what, int x, int y, MouseButtons button = MouseButtons.Left, int clicks = 1)
      {
         ViewerForm.Mouse(cell, what, new Point(x, y), button, clicks);
      }

      static void Near(int expected, int actual, int tolerance)
      {
         Assert.InRange(actual, expected - tolerance, expected + tolerance);
      }

      static int Gray(Bitmap bitmap, Point p)
      {
         // The red channel of a gray pixel is its gray level.
         return bitmap.GetPixel(p.X, p.Y).R;
      }

      [Fact]
      public void MagnifyGlass_ShowsTheImageAroundThePointerEnlarged_WhileTheButtonIsDown()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.MagnifyGlass);
            cell.SetActionProperties(MedicalViewerActionType.MagnifyGlass, new MedicalViewerMagnifyGlass(100, 100, 400, Color.Red, false, 1, false, 0));
            // near is 4 image pixels right of the centre. beyond is 60 client pixels away, outside
            // a glass 100 wide.
            Point centre = At(cell, 32, 32), near = At(cell, 36, 32), beyond = new Point(centre.X + 60, centre.Y);
            int before = Gray(Shot(cell), near);
            Mouse(cell, "Down", centre.X, centre.Y);
            // Four times enlarged about the pointer: 4 image pixels right shows 1 pixel right; the
            // glass is 100 pixels wide.
            Bitmap shot = Shot(cell);
            int during = Gray(shot, near);
            // Outside the glass the shot matches the plain image.
            Assert.Equal(Gray(Shot(cell), beyond), Gray(shot, beyond));
            Mouse(cell, "Up", centre.X, centre.Y);
            // Under the glass, near shows image x 33, which reads 4 x 33 = 132 instead of 144.
            Assert.Equal(Gray(Shot(cell), At(cell, 33, 32)), during);
            Assert.NotEqual(before, during);
            Assert.Equal(before, Gray(Shot(cell), near));
         }
      }

      [Fact]
      public void SpyGlass_HandsTheFrameToSpyGlassStarted_AndMagnifiesWhatTheHandlerMadeOfIt()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.SpyGlass, 2);
            cell.ActiveSubCell = 1;
            List<MedicalViewerSpyGlassStartedEventArgs> started = new List<MedicalViewerSpyGlassStartedEventArgs>();
            // The handler gets a copy of the frame: its red lookup table shows only inside the
            // glass, and the cell turns gray again after release.
            cell.SpyGlassStarted += (s, e) =>
            {
               started.Add(e);
               RasterColor[] red = new RasterColor[256];
               for (int i = 0; i < red.Length; i++)
                  red[i] = new RasterColor(i, 0, 0);
               e.Image.SetLookupTable(red);
            };
            MedicalViewerSpyGlass glass = new MedicalViewerSpyGlass(150, 150, 300, Color.White, false, 1, false, 0);
            // With ZoomText 1, exactly one text pop-up opens, as checked below.
            glass.ZoomText = (MedicalViewerSpyGlassTextType)1;
            glass.ZoomOnScroll = true;
            cell.SetActionProperties(MedicalViewerActionType.SpyGlass, glass);
            Point centre = At(cell, 32, 32);
            Mouse(cell, "Down", centre.X, centre.Y);
            Color during = Shot(cell).GetPixel(centre.X, centre.Y);
            // The glass's text windows are borderless pop-ups: all their window is their text.
            List<Form> popups = new List<Form>();
            foreach (Form form in Application.OpenForms)
               if (form != f.Form && form.Visible)
                  popups.Add(form);
            Assert.All(popups, p => Assert.Equal(p.Size, p.ClientSize));
            // The wheel during the drag zooms the glass a step, and the zoom text above it (a window
            // showing its text as a picture) is drawn again; the text goes with the glass.
            Form zoom = Assert.Single(popups);
            Image zoomText = zoom.BackgroundImage;
            Raise(cell, "MouseWheel", new MouseEventArgs(MouseButtons.Left, 0, centre.X, centre.Y, 120));
            // One wheel notch (delta 120) raises the zoom from 300 to 310.
            Assert.Equal(310, ((MedicalViewerSpyGlass)cell.GetActionProperties(MedicalViewerActionType.SpyGlass)).Zoom);
            Assert.NotSame(zoomText, zoom.BackgroundImage);
            Mouse(cell, "Up", centre.X, centre.Y);
            // Releasing the button hides the zoom text pop-up.
            Assert.False(zoom.Visible);
            MedicalViewerSpyGlassStartedEventArgs e1 = Assert.Single(started);
            // Frame 1 is active, so the handler got that frame, 64 pixels wide.
            Assert.Equal(1, e1.SubCellIndex);
            Assert.Equal(64, e1.Image.Width);
            // The centre is image x 32 on frame 1: 4 x 32 + 16 = 144. It shows red while the glass
            // is up and gray after.
            Assert.Equal(Color.FromArgb(16 + 128, 0, 0), during);
            Assert.Equal(Color.FromArgb(144, 144, 144), Shot(cell).GetPixel(centre.X, centre.Y));
         }
      }

      [Fact]
      public void ProbeTool_ReportsThePixelUnderThePointer_AndNAOutsideTheImage()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.ProbeTool, 2);
            List<MedicalViewerProbeToolTextChangedEventArgs> texts = new List<MedicalViewerProbeToolTextChangedEventArgs>();
            cell.ProbeToolTextChanged += (s, e) => texts.Add(e);
            Point p = At(cell, 10, 20);
            Mouse(cell, "Down", p.X, p.Y);
            // (1, 1) in client coordinates lies off the image, so the last report has X -1 and
            // "N/A".
            Mouse(cell, "Move", 1, 1);
            Mouse(cell, "Up", 1, 1);
            // Value 40 is 4 x 10 on frame 0; the text counts frames from 1.
            Assert.Equal("X = 10, Y = 20 \nValue = 40 \nFrame 1", texts[0].Text);
            Assert.Equal(-1, texts[texts.Count - 1].X);
            Assert.Contains("X = N/A", texts[texts.Count - 1].Text);
         }
      }

      [Fact]
      public void CalibrateRuler_MakesTheSelectedRulerMeasureTheGivenDistance_WhereItWasDrawn()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.AnnotationRuler);
            AnnContainer container = cell.SubCells[0].AnnotationContainer;
            AnnPolyRulerObject other = new AnnPolyRulerObject();
            container.Children.Add(other);
            // The drawn ruler is left selected; the other one is half as long.
            Drag(cell, At(cell, 10, 10), At(cell, 40, 50));
            // Index 1, because the other ruler was added first.
            AnnPolyRulerObject ruler = (AnnPolyRulerObject)container.Children[1];
            other.Points.Add(ruler.Points[0]);
            // Ending halfway makes the other ruler half as long, so it reads 10 mm once the drawn
            // one is calibrated to 20.
            other.Points.Add(LeadPointD.Create((ruler.Points[0].X + ruler.Points[1].X) / 2, (ruler.Points[0].Y + ruler.Points[1].Y) / 2));

            LeadPointD end = container.Mapper.PointFromContainerCoordinates(ruler.Points[1], AnnFixedStateOperations.None);
            cell.CalibrateRuler(20, MedicalViewerMeasurementUnit.Millimeters);
            // The ruler stays where it was drawn.
            Assert.Equal(end, container.Mapper.PointFromContainerCoordinates(ruler.Points[1], AnnFixedStateOperations.None));
            // A ruler shows its calibrated container length over the source resolution, in its unit.
            Func<AnnPolyRulerObject, double> millimeters = r => r.GetRulerLength(container.Mapper.CalibrationScaleX).Value / container.Mapper.SourceDpiX * 25.4;
            // Calibrating also gives the other ruler the unit.
            Assert.Equal(AnnUnit.Millimeter, other.MeasurementUnit);
            // Length over dots per inch gives inches; 25.4 turns them into millimetres.
            Assert.Equal(20, millimeters(ruler), 3);
            Assert.Equal(10, millimeters(other), 3);

            cell.MeasurementUnit = MedicalViewerMeasurementUnit.Centimeters;
            // Changing the cell's unit changes the rulers' unit too.
            Assert.Equal(AnnUnit.Centimeter, ruler.MeasurementUnit);
         }
      }

      [Fact]
      public void BurnTag_WritesTheTextIntoTheImagePixels()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
         {
            // An all-zero image, cloned so that only the copy carries the tag.
            RasterImage plain = new RasterImage(64, 64, 8, new byte[64 * 64]), burned = plain.Clone();
            MedicalViewerControl.BurnTag(burned, 0, MedicalViewerTagAlignment.TopLeft, "TAG", new Font(FontFamily.GenericSansSerif, 12));
            MedicalViewerMultiCell a = new MedicalViewerMultiCell(plain), b = new MedicalViewerMultiCell(burned);
            f.Viewer.Cells.Add(a);
            f.Viewer.Cells.Add(b);
            Func<MedicalViewerCell, int> bright = cell =>
            {
               Bitmap shot = Shot(cell);
               int count = 0;
               // Left of the cell's ruler along the right edge.
               for (int y = 0; y < 64; y++)
                  for (int x = 0; x < 60; x++)
                     count += Gray(shot, At(cell, x, y)) > 200 ? 1 : 0;
               return count;
            };
            Assert.Equal(0, bright(a));
            // At least 10 bright pixels, and no more than half of the 64 x 64 area.
            Assert.InRange(bright(b), 10, 64 * 32);
            Assert.Throws<ArgumentNullException>(() => MedicalViewerControl.BurnTag(null, 0, MedicalViewerTagAlignment.TopLeft, "x"));
            // A frame index of -1 is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => MedicalViewerControl.BurnTag(plain, -1, MedicalViewerTagAlignment.TopLeft, "x"));
         }
      }

      [Fact]
      public void UserTag_DrawsOverTheCellWhileSubscribed()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            Rectangle tagArea = Rectangle.Empty;
            EventHandler<MedicalViewerUserTagEventArgs> tag = (s, e) => { tagArea = e.ClipRectangle; e.Graphics.FillRectangle(Brushes.Lime, 2, 2, 6, 6); };
            cell.UserTag += tag;
            // The tag is drawn only while the handler is subscribed; without it the pixel is
            // black.
            Assert.Equal(Color.FromArgb(0, 255, 0), Shot(cell).GetPixel(4, 4));
            Assert.True(tagArea.Contains(4, 4));
            cell.UserTag -= tag;
            Assert.Equal(Color.FromArgb(0, 0, 0), Shot(cell).GetPixel(4, 4));
         }
      }

      [Fact]
      public void PaintHooks_ComeInOrder_AndDrawFalseInPrePaintSkipsTheImage()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            List<string> order = new List<string>();
            Rectangle imageRectangle = Rectangle.Empty;
            bool draw = true;
            cell.PrePaint += (s, e) => { order.Add("pre"); e.Draw = draw; imageRectangle = e.ImageRectangle; };
            cell.PaintImage += (s, e) => order.Add("image");
            cell.PostPaint += (s, e) => { order.Add("post"); e.Graphics.FillRectangle(Brushes.Red, 0, 0, 4, 4); };
            Bitmap shot = Shot(cell);
            // PrePaint, PaintImage and PostPaint come in that order, and PostPaint draws over the
            // image.
            Assert.Equal(new[] { "pre", "image", "post" }, order);
            Point p = At(cell, 40, 32);
            // Image x 40 reads 4 x 40 = 160, inside the ImageRectangle that PrePaint reported.
            Near(160, Gray(shot, p), 2);
            Assert.True(imageRectangle.Contains(p));
            Assert.Equal(Color.FromArgb(255, 0, 0), shot.GetPixel(1, 1));

            order.Clear();
            // With Draw false, PaintImage is not raised and no image is drawn, but PostPaint still
            // runs.
            draw = false;
            shot = Shot(cell);
            Assert.Equal(new[] { "pre", "post" }, order);
            Assert.Equal(0, Gray(shot, p));
         }
      }

      [Fact]
      public void RectangleRegion_DragMakesARegionOfTheFrame_AndRemoveRegionClearsIt()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 3)))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.RectangleRegion, 2);
            Assert.False(cell.VirtualImage[0].HasRegion);
            Drag(cell, At(cell, 10, 10), At(cell, 30, 30));
            Assert.True(cell.VirtualImage[0].HasRegion);
            // The region is made on the active frame only; frame 1 has none and still has its
            // image.
            Assert.False(cell.VirtualImage[1].HasRegion);
            Assert.True(cell.VirtualImage[1].ImageExist);
            // The region is the image's page's: another cell of the image shows it too.
            MedicalViewerMultiCell before = new MedicalViewerMultiCell(cell.Image);
            f.Viewer.Cells.Add(before);
            Assert.True(before.VirtualImage[0].HasRegion);
            cell.RemoveRegion();
            Assert.False(cell.VirtualImage[0].HasRegion);
            // Removing the region clears it from the page, so a new cell on the same image has
            // none.
            MedicalViewerMultiCell after = new MedicalViewerMultiCell(cell.Image);
            f.Viewer.Cells.Add(after);
            Assert.False(after.VirtualImage[0].HasRegion);
         }
      }

      [Fact]
      public void FusionTranslucency_AHorizontalDragChangesTheFusionScale_WithinZeroToOne()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.FusionTranslucency);
            MedicalViewerFusion fusion = new MedicalViewerFusion { FusionScale = 0.5f };
            cell.SubCells[0].Fusion.Add(fusion);
            // Only the horizontal move counts. 100 pixels right adds 0.1, so going from 0 to 1
            // takes 1000 pixels.
            Drag(cell, new Point(100, 100), new Point(200, 130));
            Assert.Equal(0.6f, fusion.FusionScale, 3);
            // 500 pixels would add 0.5 and reach 1.1; the scale stops at 1.
            Drag(cell, new Point(10, 100), new Point(510, 100));
            Assert.Equal(1f, fusion.FusionScale, 3);
         }
      }

      [Fact]
      public void Shutter_DarkensTheCellOutsideItsRectangles()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            MedicalViewerSubCell subCell = cell.SubCells[0];
            AnnContainer container = subCell.AnnotationContainer;
            Point inside = At(cell, 40, 20), outside = At(cell, 40, 50);
            Bitmap before = Shot(cell);
            // The rectangle covers image rows 0 to 30 across the full width, mapped from client to
            // container coordinates.
            subCell.Shutter.Objects.Add(new AnnRectangleObject { Rect = container.Mapper.RectToContainerCoordinates(LeadRectD.Create(At(cell, 0, 0).X, At(cell, 0, 0).Y, At(cell, 63, 30).X - At(cell, 0, 0).X, At(cell, 63, 30).Y - At(cell, 0, 0).Y)) });
            Bitmap after = Shot(cell);
            Assert.Equal(Gray(before, inside), Gray(after, inside));
            // Outside the rectangle the gray drops to 55/255 of its value, within 2.
            Near((int)(Gray(before, outside) * 55 / 255.0), Gray(after, outside), 2);
         }
      }

      [Fact]
      public void GetCellImage_ShowsTheFrameWhereverPointToClientPutsItsPixels()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell(2);
            Bitmap whole = Shot(cell);
            // The shot is the cell's whole client area.
            Assert.Equal(cell.ClientSize, whole.Size);
            // Image x 0 reads 0, and x 63 reads 4 x 63 = 252.
            Near(0, Gray(whole, At(cell, 0, 5)), 2);
            Near(252, Gray(whole, At(cell, 63, 5)), 2);
            cell.ActiveSubCell = 1;
            // Frame 1 adds 16, so x 20 reads 80 + 16.
            Near(16 + 80, Gray(Shot(cell), At(cell, 20, 5)), 2);
         }
      }

      [Fact]
      public void AnnotationTool_ADragLeavesAnObject_AndRaisesTheAnnotationEvents()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.AnnotationRectangle);
            List<MedicalViewerAnnotationCreatedEventArgs> created = new List<MedicalViewerAnnotationCreatedEventArgs>();
            List<MedicalViewerAnnotationChangeType> changes = new List<MedicalViewerAnnotationChangeType>();
            List<MedicalViewerAnnotationClickedEventArgs> clicks = new List<MedicalViewerAnnotationClickedEventArgs>();
            cell.AnnotationCreated += (s, e) => created.Add(e);
            cell.AnnotationChanged += (s, e) => changes.Add(e.ChangeType);
            cell.AnnotationClicked += (s, e) => clicks.Add(e);
            Drag(cell, At(cell, 10, 10), At(cell, 40, 30));

            AnnObject drawn = Assert.Single(cell.GetAnnotationContainer().Children);
            Assert.IsType<AnnRectangleObject>(drawn);
            // Mapped back to client coordinates, the width equals the drag's width.
            LeadRectD bounds = cell.SubCells[0].AnnotationContainer.Mapper.RectFromContainerCoordinates(drawn.Bounds, AnnFixedStateOperations.None);
            Assert.Equal(At(cell, 40, 30).X - At(cell, 10, 10).X, bounds.Width, 0);
            Assert.Equal(MedicalViewerActionType.AnnotationRectangle, Assert.Single(created).AnnotationType);
            Assert.Contains(MedicalViewerAnnotationChangeType.Creating, changes);
            Assert.Equal(MedicalViewerAnnotationChangeType.Created, changes[changes.Count - 1]);

            // A click on the object raises AnnotationClicked and draws no new object.
            Point on = At(cell, 25, 20);
            Mouse(cell, "Down", on.X, on.Y);
            Mouse(cell, "Up", on.X, on.Y);
            Assert.Equal(MedicalViewerMouseButtons.Left, Assert.Single(clicks).Button);
            Assert.Single(cell.SubCells[0].AnnotationContainer.Children);
         }
      }

      [Fact]
      public void StackSynchronization_AFrameChangeInOneCellMovesTheOthers_AndAutomaticModeAlignsThem()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 3)))
         {
            MedicalViewerMultiCell a = f.AddTool(MedicalViewerActionType.Stack, 5), b = f.AddCell(5), c = f.AddCell(3);
            MedicalViewerStackSynchronizationObject sync = new MedicalViewerStackSynchronizationObject();
            a.Synchronization.Objects.Add(sync);
            sync.Cells.Add(b);
            sync.Cells.Add(c);
            Assert.Same(a, sync.Parent);

            // a moves to its last frame, 4, and b follows it to 4. c has 3 frames and goes to its
            // last, 2.
            Drag(a, new Point(50, 50), new Point(50, 82));
            Assert.Equal(4, a.ActiveSubCell);
            Assert.Equal(4, b.ActiveSubCell);
            Assert.Equal(2, c.ActiveSubCell);
            // A change in a member cell moves the others too, including the object's own cell.
            b.ActiveSubCell = 1;
            Assert.Equal(1, a.ActiveSubCell);
            Assert.Equal(1, c.ActiveSubCell);

            // A cell added to the object is aligned with the object's cell once the mode turns
            // Automatic again.
            MedicalViewerMultiCell d = f.AddCell(5);
            sync.Cells.Add(d);
            sync.Mode = MedicalViewerSynchronizationType.ServeAsMaster3DDataCells;
            // In this mode the newly added cell keeps frame 0.
            Assert.Equal(0, d.ActiveSubCell);
            sync.Mode = MedicalViewerSynchronizationType.Automatic;
            Assert.Equal(1, d.ActiveSubCell);
         }
      }

      [Fact]
      public void CutLines_LinkTheDerivativeCell_AndRemovingOneUnlinksIt()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
         {
            MedicalViewerMultiCell generator = f.AddCell(4), derivative = f.AddCell();
            MedicalViewerPlaneCutLine line = new MedicalViewerPlaneCutLine(derivative);
            generator.ReferenceLine.CutLines.Add(line);
            // Adding the line links the derivative cell to its generator.
            Assert.Same(generator, derivative.GeneratorCell);
            Assert.True(derivative.Derivative);
            Assert.Equal("Cut plane collection doesn't support insert", Assert.Throws<Exception>(() => generator.ReferenceLine.CutLines.Insert(0, line)).Message);
            // A line needs both of its cells.
            Assert.StartsWith("you must assign two cells", Assert.Throws<Exception>(() => generator.ReferenceLine.CutLines.Add(new MedicalViewerPlaneCutLine())).Message);
            generator.ReferenceLine.CutLines.RemoveAt(0);
            // Removing the line undoes the link.
            Assert.False(derivative.Derivative);
         }
      }

      [Fact]
      public void PanoramicPolygon_ClicksTraceAPolygon_AndItsPanoramicCellIsAskedOfTheHost()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.PanoramicPolygon, 3);
            MedicalViewerMPRPolygon created = null;
            cell.MPRPolygonCreated += (s, e) => created = e.Polygon;
            List<MedicalViewer3DRequestedInformationType> requests = new List<MedicalViewer3DRequestedInformationType>();
            // Succeed answers the request; the test expects only one request.
            cell.Data3DRequested += (s, e) => { requests.Add(e.InformationType); e.Succeed = true; };
            List<int> doubleClicks = new List<int>();
            cell.MouseDoubleClick += (s, e) => doubleClicks.Add(((MedicalViewerCellMouseEventArgs)e).SubCellIndex);
            Point[] clicks = { At(cell, 10, 40), At(cell, 30, 20), At(cell, 50, 40) };
            foreach (Point p in clicks)
            {
               Mouse(cell, "Down", p.X, p.Y);
               Mouse(cell, "Up", p.X, p.Y);
            }
            // A double-click (clicks 2) at the last point finishes the polygon, and its event
            // names sub-cell 0.
            Mouse(cell, "Down", clicks[2].X, clicks[2].Y, MouseButtons.Left, 2);
            Mouse(cell, "Up", clicks[2].X, clicks[2].Y);
            Assert.Equal(new[] { 0 }, doubleClicks);
            Assert.Same(Assert.Single(cell.Polygons), created);
            // Points are kept in image coordinates: the second click was at image (30, 20).
            Assert.Equal(30, created.Points[1].X, 0);
            Assert.Equal(20, created.Points[1].Y, 0);

            created.PanoramicRepresentation = new MedicalViewerPanoramicCell(created);
            // Assigning a panoramic representation asks the host once, for the panoramic image.
            Assert.Equal(MedicalViewer3DRequestedInformationType.CreatePanoramicImage, Assert.Single(requests));

            // A single click makes no polygon.
            Mouse(cell, "Down", 20, 20);
            Mouse(cell, "Up", 20, 20);
            Mouse(cell, "Down", 20, 20, MouseButtons.Left, 2);
            Mouse(cell, "Up", 20, 20);
            Assert.Single(cell.Polygons);
         }
      }

      [Fact]
      public void PolygonsAndParaxialCuts_RefuseAPolygonOutsideACellAndInvalidSettings()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell(3);
            MedicalViewerMPRPolygon loose = new MedicalViewerMPRPolygon(), polygon = new MedicalViewerMPRPolygon(cell);
            Assert.Equal("The polygon is not assigned to any parent", Assert.Throws<Exception>(() => loose.PanoramicRepresentation = new MedicalViewerPanoramicCell(loose)).Message);
            Assert.Equal("The polygon assigned must be added to the source cell first", Assert.Throws<Exception>(() => new MedicalViewerParaxialCutCell(loose)).Message);
            // Outside a cell a polygon of two points recalculates its distances only.
            loose.Points.Add(new PointF(0, 0));
            loose.Points.Add(new PointF(30, 40));
            loose.Recalculate();
            polygon.Points.Add(new PointF(5, 5));
            polygon.Points.Add(new PointF(40, 30));
            cell.Polygons.Add(polygon);
            MedicalViewerParaxialCutCell cut = new MedicalViewerParaxialCutCell(polygon, 0);
            // A length below the minimum is refused, and 0.0005 is below it.
            Assert.StartsWith("Length value of the paraxial images cannot be less than", Assert.Throws<Exception>(() => cut.ParaxialLength = 0.0005f).Message);
            cut.EfficientMemoryEnabled = true;
            // Once EfficientMemoryEnabled is true it cannot be turned off.
            Assert.Equal("You can't set this property back to false", Assert.Throws<Exception>(() => cut.EfficientMemoryEnabled = false).Message);
         }
      }
   }
}

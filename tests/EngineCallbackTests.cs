using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Leadtools;
using Leadtools.Annotations.Engine;
using Leadtools.MedicalViewer;
using Xunit;
using static MedicalViewer.Tests.ViewerForm;
using MedicalViewerControl = Leadtools.MedicalViewer.MedicalViewer;

namespace MedicalViewer.Tests
{
   // Calibration, regions, cut lines and the events the engine raises as frames arrive and the
   // mouse drives a cell. The cells show a 64 x 64 gradient (image x gives the value 4x).
   public class EngineCallbackTests
   {
      // The region tint shows as more red than blue on the gray image.
      static bool Tinted(Bitmap shot, Point p)
      {
         Color c = shot.GetPixel(p.X, p.Y);
         return c.R - c.B > 20;
      }

      // A red pixel within a pixel above or below p.
      static bool RedNear(Bitmap shot, Point p)
      {
         for (int y = p.Y - 1; y <= p.Y + 1; y++)
            if (shot.GetPixel(p.X, y) == Color.FromArgb(255, 0, 0))
               return true;
         return false;
      }

      [Fact]
      public void Calibrate_ChangesTheLengthARulerMeasuresOnTheGivenAxis()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            AnnContainer container = cell.SubCells[0].AnnotationContainer;
            AnnPolyRulerObject ruler = new AnnPolyRulerObject();
            ruler.Points.Add(LeadPointD.Create(0, 0));
            ruler.Points.Add(LeadPointD.Create(96, 0));
            container.Children.Add(ruler);
            Func<double> millimeters = () => ruler.GetRulerLength(container.Mapper.CalibrationScaleX).Value / container.Mapper.SourceDpiX * 25.4;
            Assert.Equal(25.4, millimeters(), 3);
            // The cell's own ruler along the bottom ticks each millimetre of the frame as shown (at
            // 96 pixels an inch): the distance between its first two ticks, in white on black.
            cell.MeasurementUnit = MedicalViewerMeasurementUnit.Millimeters;
            double millimetre = (At(cell, 63, 0).X - At(cell, 0, 0).X) / 63.0 * 96 / 25.4;
            Func<Bitmap, int> tick = shot =>
            {
               List<int> ticks = new List<int>();
               for (int x = 1; x < shot.Width && ticks.Count < 2; x++)
                  if (shot.GetPixel(x, shot.Height - 5).ToArgb() == Color.White.ToArgb() && shot.GetPixel(x - 1, shot.Height - 5).ToArgb() != Color.White.ToArgb())
                     ticks.Add(x);
               return ticks.Count < 2 ? 0 : ticks[1] - ticks[0];
            };
            Bitmap plain = Shot(cell);
            Assert.InRange(tick(plain), millimetre - 1, millimetre + 1);
            // A unit the enumeration does not name is refused; the cell keeps its unit and paints.
            Assert.Throws<Exception>(() => cell.MeasurementUnit = (MedicalViewerMeasurementUnit)42);
            Assert.Equal(MedicalViewerMeasurementUnit.Millimeters, cell.MeasurementUnit);
            Assert.InRange(tick(Shot(cell)), millimetre - 1, millimetre + 1);

            // 10 mm as measured are really 2 cm: the ruler measures twice as long, and the cell's
            // ruler ticks twice as close.
            cell.Calibrate(10, MedicalViewerMeasurementUnit.Millimeters, 2, MedicalViewerMeasurementUnit.Centimeters, MedicalViewerCalibrationAxis.XAxis);
            Assert.Equal(50.8, millimeters(), 3);
            Assert.Equal(1, container.Mapper.CalibrationScaleY, 3);
            Assert.InRange(tick(Shot(cell)), millimetre / 2 - 1, millimetre / 2 + 1);

            // ShowRulerLength writes the rulers' lengths beside them, and nothing else.
            plain = Shot(cell);
            Func<Bitmap, bool> same = shot => Enumerable.Range(0, shot.Width * shot.Height).All(i => shot.GetPixel(i % shot.Width, i / shot.Width) == plain.GetPixel(i % shot.Width, i / shot.Width));
            cell.ShowRulerLength = true;
            Assert.False(same(Shot(cell)));
            cell.ShowRulerLength = false;
            Assert.True(same(Shot(cell)));
         }
      }

      [Fact]
      public void RegionDrag_TakesTheActionsProperties_AndRaisesRegionCreated()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.RectangleRegion);
            cell.SetActionProperties(MedicalViewerActionType.RectangleRegion, new MedicalViewerRegion { CreateFromCenter = true, Operation = RasterRegionCombineMode.Or });
            MedicalViewerRegion properties = (MedicalViewerRegion)cell.GetActionProperties(MedicalViewerActionType.RectangleRegion);
            Assert.True(properties.CreateFromCenter);
            Assert.Equal(RasterRegionCombineMode.Or, properties.Operation);
            List<MedicalViewerRegionCreatedEventArgs> created = new List<MedicalViewerRegionCreatedEventArgs>();
            cell.RegionCreated += (s, e) => created.Add(e);
            // The block's second word is the operation, not a cursor: the cell keeps its own.
            Cursor before = cell.Cursor, shown = null;
            cell.MouseMove += (s, e) => shown = cell.Cursor;

            Drag(cell, At(cell, 20, 20), At(cell, 30, 30));
            Assert.Equal(before.Handle, shown.Handle);
            Drag(cell, At(cell, 50, 50), At(cell, 55, 55));
            Assert.Equal(2, created.Count);
            Assert.Equal(0, created[0].SubCellIndex);
            Assert.Equal(RasterRegionCombineMode.Or, (RasterRegionCombineMode)created[1].State);
            using (Graphics g = cell.CreateGraphics())
            {
               RectangleF bounds = created[0].Region.GetBounds(g);
               Assert.InRange(bounds.X, 9, 11);
               Assert.InRange(bounds.Right, 29, 31);
            }
            // Both shapes make the frame's region, which is drawn.
            Bitmap shot = Shot(cell);
            Assert.True(Tinted(shot, At(cell, 12, 12)));
            Assert.True(Tinted(shot, At(cell, 52, 52)));
            Assert.False(Tinted(shot, At(cell, 40, 40)));
         }
      }

      [Fact]
      public void ConvertAnnotationToRegion_GivesTheFrameARegion_ThatIsDrawn()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            Application.DoEvents();
            AnnContainer container = cell.SubCells[0].AnnotationContainer;
            Point from = At(cell, 10, 10), to = At(cell, 30, 30);
            container.Children.Add(new AnnRectangleObject { Rect = container.Mapper.RectToContainerCoordinates(LeadRectD.Create(from.X, from.Y, to.X - from.X, to.Y - from.Y)) });

            cell.ConvertAnnotationToRegion(RasterRegionCombineMode.Set, true);
            Assert.True(cell.VirtualImage[0].HasRegion);
            Assert.Empty(container.Children);
            Bitmap shot = Shot(cell);
            Assert.True(Tinted(shot, At(cell, 20, 20)));
            Assert.False(Tinted(shot, At(cell, 40, 20)));
         }
      }

      [Fact]
      public void SetRequestedImage_RaisesFramesLoaded()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = new MedicalViewerMultiCell();
            f.Viewer.Cells.Add(cell);
            f.Viewer.LowMemoryUsageEnabled = true;
            cell.EnableLowMemoryUsage(0, 3, null);
            List<int> loaded = new List<int>();
            cell.FramesLoaded += (s, e) => loaded.AddRange(e.FramesLoadedIndexes);
            cell.SetRequestedImage(MakeImage(1), 2);
            Assert.Equal(new[] { 2 }, loaded);
         }
      }

      [Fact]
      public void CallerDefinedAction_GetsTheMouseWithTheFrame_AndUIChangedFollowsIt()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool((MedicalViewerActionType)101, 2);
            List<string> heard = new List<string>();
            cell.UserActionMouseDown += (s, e) => heard.Add("down " + e.ActionID + " " + e.Images[0].Width + " " + (e.X, e.Y));
            cell.UserActionMouseMove += (s, e) => heard.Add("move " + (e.X, e.Y));
            cell.UserActionMouseUp += (s, e) => heard.Add("up " + e.Button);
            cell.UIChanged += (s, e) => heard.Add("ui " + (int)e.ActionType + " " + (int)e.ActionState);
            // The cell's own mouse events come once each, from the engine's mouse callback.
            cell.MouseDown += (s, e) => heard.Add("cell down " + ((MedicalViewerCellMouseEventArgs)e).SubCellIndex);
            cell.MouseMove += (s, e) => heard.Add("cell move " + ((MedicalViewerCellMouseEventArgs)e).SubCellIndex);
            cell.MouseUp += (s, e) => heard.Add("cell up " + ((MedicalViewerCellMouseEventArgs)e).SubCellIndex);

            Mouse(cell, "Down", new Point(100, 120));
            Mouse(cell, "Move", new Point(110, 130));
            Mouse(cell, "Up", new Point(110, 130));
            Assert.Equal(new[] { "cell down 0", "ui 101 0", "down 101 64 (100, 120)", "cell move 0", "ui 101 1", "move (110, 130)", "cell up 0", "ui 101 2", "up Left" }, heard);
         }
      }

      [Fact]
      public void CutLine_IsDrawnAcrossTheGenerator_InItsColour_AndCenterMovesIt()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
         {
            MedicalViewerMultiCell generator = f.AddCell(4), derivative = f.AddCell();
            MedicalViewerPlaneCutLine line = new MedicalViewerPlaneCutLine(derivative) { Color = Color.Red };
            generator.ReferenceLine.CutLines.Add(line);
            Assert.Equal(Color.Red, line.Color);
            Assert.True(RedNear(Shot(generator), generator.PointToClient(new Point(5, 32))));

            line.Center = new Point2D(0, 10);
            Bitmap shot = Shot(generator);
            Assert.True(RedNear(shot, generator.PointToClient(new Point(5, 42))));
            Assert.False(RedNear(shot, generator.PointToClient(new Point(5, 32))));

            // A double line's colours set before it is added are kept too.
            MedicalViewerDoublePlaneCutLine lines = new MedicalViewerDoublePlaneCutLine(derivative, f.AddCell()) { SecondLineColor = Color.Blue };
            generator.ReferenceLine.DoubleCutLines.Add(lines);
            Assert.Equal(Color.Red, lines.FirstLineColor);
            Assert.Equal(Color.Blue, lines.SecondLineColor);
         }
      }

      [Fact]
      public void ClickOnACutLine_RaisesPlaneCutLineClicked_WithTheLinesIndex()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 3)))
         {
            MedicalViewerMultiCell generator = f.AddCell(4), first = f.AddCell(), second = f.AddCell();
            MedicalViewerPlaneCutLinesCollection<MedicalViewerPlaneCutLine> lines = generator.ReferenceLine.CutLines;
            lines.Add(new MedicalViewerPlaneCutLine(first));
            List<MedicalViewerPlaneCutLine> added = new List<MedicalViewerPlaneCutLine>();
            lines.ItemAdded += (s, e) => added.Add(e.Item);
            List<MedicalViewerPlaneCutLineEventArgs> clicked = new List<MedicalViewerPlaneCutLineEventArgs>();
            generator.PlaneCutLineClicked += (s, e) => clicked.Add(e);

            // A cut plane drag makes a line (level, through where it ends) and its derivative cell,
            // which join the cut lines after the one the code added; a line the code adds next
            // comes after it, and moves, is clicked and is removed as itself.
            generator.AddAction(MedicalViewerActionType.CutPlane);
            generator.SetAction(MedicalViewerActionType.CutPlane, MedicalViewerMouseButtons.Right, 0);
            Drag(generator, At(generator, 10, 10), At(generator, 20, 20), MouseButtons.Right);
            Assert.Same(f.Viewer.Cells[3], Assert.Single(added).DerivativeCell);
            lines.Add(new MedicalViewerPlaneCutLine(second));
            lines[2].Center = new Point2D(0, 16);
            Point on = generator.PointToClient(new Point(20, 48));
            Mouse(generator, "Down", on);
            Mouse(generator, "Up", on);
            Mouse(generator, "Down", generator.PointToClient(new Point(20, 40)));
            Assert.Single(clicked);
            Assert.Equal(2, clicked[0].CutLineIndex);
            Assert.Equal(on.X, clicked[0].X);
            lines.RemoveAt(1);
            Assert.Null(((MedicalViewerCell)f.Viewer.Cells[3]).GeneratorCell);
            Mouse(generator, "Down", on);
            Assert.Equal(1, clicked[1].CutLineIndex);

            // A double cut plane drag makes two lines through where it ends, each with a derivative
            // cell that the library adds; they join the double cut lines, and are drawn and clicked
            // as the others.
            generator.AddAction(MedicalViewerActionType.DoubleCutPlane);
            generator.SetAction(MedicalViewerActionType.DoubleCutPlane, MedicalViewerMouseButtons.Left, 0);
            Drag(generator, At(generator, 30, 10), At(generator, 40, 56));
            Assert.Equal(6, f.Viewer.Cells.Count);
            MedicalViewerDoublePlaneCutLine both = Assert.Single(generator.ReferenceLine.DoubleCutLines);
            Assert.Same(f.Viewer.Cells[4], both.FirstDerivativeCell);
            Assert.Same(f.Viewer.Cells[5], both.SecondDerivativeCell);
            Assert.Same(generator, both.SecondDerivativeCell.GeneratorCell);
            both.FirstLineColor = Color.Red;
            Assert.True(RedNear(Shot(generator), generator.PointToClient(new Point(10, 56))));
            Mouse(generator, "Down", generator.PointToClient(new Point(10, 56)));
            Assert.Equal(3, clicked.Count);
            Assert.Equal(0, clicked[2].CutLineIndex);

            // Clear after a RemoveAt takes every line off the generator.
            lines.Add(new MedicalViewerPlaneCutLine(f.AddCell()));
            lines.RemoveAt(2);
            lines.Clear();
            Mouse(generator, "Down", on);
            Assert.Equal(3, clicked.Count);
         }
      }
   }
}

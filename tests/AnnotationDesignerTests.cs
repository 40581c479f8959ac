using System.Collections.Generic;
using Leadtools;
using Leadtools.Annotations.Designers;
using Leadtools.Annotations.Engine;
using Xunit;

namespace MedicalViewer.Tests
{
   public class AnnotationDesignerTests
   {
      /// <summary>
      /// Builds pointer input at a container point; the left button is the default.
      /// </summary>
      static AnnPointerEventArgs At(double x, double y, AnnMouseButton button = AnnMouseButton.Left)
      {
         return AnnPointerEventArgs.Create(button, LeadPointD.Create(x, y));
      }

      /// <summary>
      /// Subscribe before Start so the Start stage is recorded too. The list is live and keeps
      /// filling as later events arrive.
      /// </summary>
      static List<AnnDesignerOperationStatus> Record(AnnDrawDesigner designer)
      {
         List<AnnDesignerOperationStatus> stages = new List<AnnDesignerOperationStatus>();
         designer.Draw += (s, e) => stages.Add(e.OperationStatus);
         return stages;
      }

      [Fact]
      public void RectangleDrawDesigner_DragAddsAnObjectOfTheDraggedSizeAndRaisesDraw()
      {
         AnnContainer container = new AnnContainer();
         AnnEllipseObject ellipse = new AnnEllipseObject();
         AnnRectangleDrawDesigner designer = new AnnRectangleDrawDesigner(null, container, ellipse);
         List<AnnDesignerOperationStatus> stages = Record(designer);
         designer.Start();

         // The drag runs up and to the left, from (60, 70) to (10, 20). The rectangle is still
         // normalised: x = 10, y = 20, and both width and height are 60 - 10 = 70 - 20 = 50.
         Assert.True(designer.OnPointerDown(container, At(60, 70)));
         Assert.True(designer.OnPointerMove(container, At(30, 40)));
         Assert.True(designer.OnPointerUp(container, At(10, 20)));

         Assert.Same(ellipse, Assert.Single(container.Children));
         Assert.Equal(LeadRectD.Create(10, 20, 50, 50), ellipse.Rect);
         // One Draw event per pointer step: Start on down, Working on move, End on up.
         Assert.Equal(new[] { AnnDesignerOperationStatus.Start, AnnDesignerOperationStatus.Working, AnnDesignerOperationStatus.End }, stages.ToArray());
         Assert.Equal(AnnDesignerOperationStatus.End, designer.OperationStatus);
         // After End the designer no longer counts as started.
         Assert.False(designer.HasStarted);
      }

      [Fact]
      public void PolylineDrawDesigner_InExtendedModeAddsAPointPerClickUntilADoubleClick()
      {
         AnnContainer container = new AnnContainer();
         AnnPolylineObject polyline = new AnnPolylineObject();
         // In extended mode each click adds a point, and a double click finishes the line.
         AnnPolylineDrawDesigner designer = new AnnPolylineDrawDesigner(null, container, polyline) { ExtendedMode = true };
         designer.Start();

         designer.OnPointerDown(container, At(0, 0));
         designer.OnPointerUp(container, At(0, 0));
         designer.OnPointerMove(container, At(10, 0));
         designer.OnPointerDown(container, At(10, 0));
         designer.OnPointerUp(container, At(10, 0));
         designer.OnPointerMove(container, At(10, 10));
         designer.OnPointerDown(container, At(10, 10));
         // The double click at the last point ends the line without adding a fourth point.
         designer.OnPointerDoubleClick(container, At(10, 10));

         Assert.Equal(new[] { LeadPointD.Create(0, 0), LeadPointD.Create(10, 0), LeadPointD.Create(10, 10) }, polyline.Points);
         Assert.Equal(AnnDesignerOperationStatus.End, designer.OperationStatus);
         Assert.Same(container, polyline.Parent);
      }

      [Fact]
      public void PolylineDrawDesigner_OutsideExtendedModeDrawsALineByADrag()
      {
         AnnContainer container = new AnnContainer();
         AnnPolylineObject line = new AnnPolylineObject();
         // Without extended mode a single drag makes a two-point line.
         AnnPolylineDrawDesigner designer = new AnnPolylineDrawDesigner(null, container, line);
         designer.Start();

         designer.OnPointerDown(container, At(1, 2));
         designer.OnPointerMove(container, At(5, 6));
         designer.OnPointerUp(container, At(5, 6));

         // The down point (1, 2) and the up point (5, 6).
         Assert.Equal(2, line.Points.Count);
         Assert.Equal(LeadPointD.Create(5, 6), line.Points[1]);
         Assert.Equal(AnnDesignerOperationStatus.End, designer.OperationStatus);
      }

      [Fact]
      public void FreehandDrawDesigner_AddsAPointForEveryMove()
      {
         AnnContainer container = new AnnContainer();
         AnnPolylineObject freehand = new AnnPolylineObject();
         AnnFreehandDrawDesigner designer = new AnnFreehandDrawDesigner(null, container, freehand);
         designer.Start();

         // The down gives the first point and each move adds one: (0,0), (1,1), (2,3). The up at
         // the last move's point adds none.
         designer.OnPointerDown(container, At(0, 0));
         designer.OnPointerMove(container, At(1, 1));
         designer.OnPointerMove(container, At(2, 3));
         designer.OnPointerUp(container, At(2, 3));
         // Once the drawing has ended, a further move is not handled.
         Assert.False(designer.OnPointerMove(container, At(9, 9)));

         Assert.Equal(3, freehand.Points.Count);
         Assert.Same(freehand, Assert.Single(container.Children));
      }

      [Fact]
      public void FreeHandSelectionDrawDesigner_HandsBackARectangleAroundTheObjectsInsideTheLasso()
      {
         AnnContainer container = new AnnContainer();
         AnnRectangleObject inside = new AnnRectangleObject { Rect = LeadRectD.Create(10, 10, 10, 10) };
         AnnRectangleObject alsoInside = new AnnRectangleObject { Rect = LeadRectD.Create(30, 40, 5, 5) };
         AnnRectangleObject outside = new AnnRectangleObject { Rect = LeadRectD.Create(200, 200, 10, 10) };
         container.Children.Add(inside);
         container.Children.Add(alsoInside);
         container.Children.Add(outside);
         // A selection designer takes no target object; it builds the rectangle it hands back.
         AnnFreeHandSelectionDrawDesigner designer = new AnnFreeHandSelectionDrawDesigner(null, container);
         AnnObject drawn = null;
         designer.Draw += (s, e) => { if (e.OperationStatus == AnnDesignerOperationStatus.End) drawn = e.Object; };
         designer.Start();

         // The lasso is the square from (0, 0) to (100, 100). It holds (10,10,10,10) and
         // (30,40,5,5) but not the one at (200, 200). Their union spans x 10..35 and y 10..45,
         // which gives (10, 10, 25, 35).
         designer.OnPointerDown(container, At(0, 0));
         designer.OnPointerMove(container, At(100, 0));
         designer.OnPointerMove(container, At(100, 100));
         designer.OnPointerMove(container, At(0, 100));
         designer.OnPointerUp(container, At(0, 100));

         Assert.Equal(LeadRectD.Create(10, 10, 25, 35), ((AnnRectangleObject)drawn).Rect);
         Assert.Same(drawn, designer.FinalTargetObject);
         // The handed-back rectangle is not added to the container.
         Assert.Equal(3, container.Children.Count);
      }

      [Fact]
      public void EditDesigner_DragsAThumbOrTheWholeObject()
      {
         AnnContainer container = new AnnContainer();
         AnnPolylineObject line = new AnnPolylineObject();
         line.Points.Add(LeadPointD.Create(10, 10));
         line.Points.Add(LeadPointD.Create(100, 10));
         container.Children.Add(line);
         // With rotate thumbs off, only the point thumbs and the body can be grabbed.
         AnnEditDesigner designer = new AnnEditDesigner(null, container, line) { UseRotateThumbs = false };
         designer.Start();

         // (12, 9) is near the thumb of point 0 at (10, 10), so the drag moves only that point.
         Assert.True(designer.OnPointerDown(container, At(12, 9)));
         designer.OnPointerMove(container, At(20, 30));
         designer.OnPointerUp(container, At(20, 30));
         Assert.Equal(LeadPointD.Create(20, 30), line.Points[0]);

         // (60, 20) is the midpoint of (20, 30) and (100, 10), on the line but away from both
         // thumbs. The drag therefore moves the whole line by (10, 5).
         Assert.True(designer.OnPointerDown(container, At(60, 20)));
         designer.OnPointerMove(container, At(70, 25));
         designer.OnPointerUp(container, At(70, 25));
         Assert.Equal(LeadPointD.Create(30, 35), line.Points[0]);
         Assert.Equal(LeadPointD.Create(110, 15), line.Points[1]);
      }

      [Fact]
      public void RunDesigner_AClickOnItsObjectRaisesRun()
      {
         AnnContainer container = new AnnContainer();
         AnnHotspotObject hotspot = new AnnHotspotObject { Rect = LeadRectD.Create(10, 10, 20, 20) };
         container.Children.Add(hotspot);
         // The hotspot spans 10..30 on both axes.
         AnnRunDesigner designer = new AnnRunDesigner(null, container, hotspot) { HitTestBuffer = 3 };
         List<AnnDesignerOperationStatus> stages = new List<AnnDesignerOperationStatus>();
         designer.Run += (s, e) => { Assert.Same(hotspot, e.Object); stages.Add(e.OperationStatus); };
         designer.Start();

         // A press outside the object is not handled and raises no Run.
         Assert.False(designer.OnPointerDown(container, At(100, 100)));
         // A press and release both inside the object give Start then End.
         Assert.True(designer.OnPointerDown(container, At(15, 15)));
         Assert.True(designer.OnPointerUp(container, At(16, 15)));
         // A press inside and a release outside give Start then Canceled.
         designer.OnPointerDown(container, At(15, 15));
         designer.OnPointerUp(container, At(100, 100));

         Assert.Equal(new[] { AnnDesignerOperationStatus.Start, AnnDesignerOperationStatus.End, AnnDesignerOperationStatus.Start, AnnDesignerOperationStatus.Canceled }, stages.ToArray());
      }

      [Fact]
      public void SnapPointToGrid_RoundsToTheGridAndClipsToTheContainer()
      {
         // The container is 100 x 50, which is the clip bounds below.
         AnnContainer container = new AnnContainer { Size = LeadSizeD.Create(100, 50) };
         AnnRectangleDrawDesigner designer = new AnnRectangleDrawDesigner(null, container, new AnnRectangleObject());

         // Snapping is off until options enable it, so the point comes back unchanged.
         Assert.Equal(LeadPointD.Create(13, 27), designer.SnapPointToGrid(LeadPointD.Create(13, 27), true));
         designer.SnapToGridOptions = new AnnSnapToGridOptions { EnableSnap = true, GridLength = 10 };
         // The point goes to the nearest multiple of 10: 13 becomes 10 and 27 becomes 30.
         Assert.Equal(LeadPointD.Create(10, 30), designer.SnapPointToGrid(LeadPointD.Create(13, 27), true));
         // The snapped (140, -10) is clipped to the container's 100 x 50.
         Assert.Equal(LeadPointD.Create(100, 0), designer.SnapPointToGrid(LeadPointD.Create(143, -7), true));
         // With false as the second argument there is no clipping.
         Assert.Equal(LeadPointD.Create(140, -10), designer.SnapPointToGrid(LeadPointD.Create(143, -7), false));
         // Clipping needs RestrictDesigners as well as the argument; with it off, true no longer
         // clips.
         designer.RestrictDesigners = false;
         Assert.Equal(LeadPointD.Create(140, -10), designer.SnapPointToGrid(LeadPointD.Create(143, -7), true));
      }

      [Fact]
      public void DrawDesigner_ClickWithoutDragEndOrCancelByAHandler_CancelsAndTakesTheObjectOut()
      {
         AnnContainer container = new AnnContainer();
         // A press and release at one spot, with no move, give Start then Canceled and leave
         // nothing in the container.
         AnnRectangleDrawDesigner click = new AnnRectangleDrawDesigner(null, container, new AnnRectangleObject());
         List<AnnDesignerOperationStatus> stages = Record(click);
         click.Start();
         click.OnPointerDown(container, At(5, 5));
         click.OnPointerUp(container, At(5, 5));
         Assert.Equal(new[] { AnnDesignerOperationStatus.Start, AnnDesignerOperationStatus.Canceled }, stages.ToArray());
         Assert.Empty(container.Children);

         AnnRectangleDrawDesigner ended = new AnnRectangleDrawDesigner(null, container, new AnnRectangleObject());
         ended.Start();
         ended.OnPointerDown(container, At(5, 5));
         // Ending after only a press also cancels and takes the object out.
         ended.End();
         Assert.Equal(AnnDesignerOperationStatus.Canceled, ended.OperationStatus);
         Assert.Empty(container.Children);

         AnnRectangleDrawDesigner vetoed = new AnnRectangleDrawDesigner(null, container, new AnnRectangleObject());
         // The handler vetoes the Working stage, so the object is never added.
         vetoed.Draw += (s, e) => e.Cancel = e.OperationStatus == AnnDesignerOperationStatus.Working;
         vetoed.Start();
         vetoed.OnPointerDown(container, At(5, 5));
         vetoed.OnPointerMove(container, At(9, 9));
         Assert.False(vetoed.IsTargetObjectAdded);
         Assert.Empty(container.Children);
         // After the veto, a further press, here with the right button, is not handled.
         Assert.False(vetoed.OnPointerDown(container, At(5, 5, AnnMouseButton.Right)));
      }

      [Fact]
      public void EditDesigner_ThumbRules()
      {
         AnnContainer container = new AnnContainer();
         AnnRectangleObject rect = new AnnRectangleObject { Rect = LeadRectD.Create(0, 0, 20, 10) };
         container.Children.Add(rect);
         AnnEditDesigner designer = new AnnEditDesigner(null, container, rect) { UseRotateThumbs = false, MaintainAspectRatio = true };
         designer.Start();

         // A corner resizes against the opposite corner, keeping the 2:1 ratio.
         designer.OnPointerDown(container, At(20, 10));
         // Dragging the (20, 10) corner to (40, 12) gives width 40. With the 2:1 ratio kept, the
         // height is 20, not 12.
         designer.OnPointerMove(container, At(40, 12));
         designer.OnPointerUp(container, At(40, 12));
         Assert.Equal(LeadRectD.Create(0, 0, 40, 20), rect.Rect);

         // Away from the object nothing is handled; with hidden thumbs a corner drag moves it.
         Assert.False(designer.OnPointerDown(container, At(200, 200)));
         // (40, 20) is a corner, but with the thumbs hidden it grabs the body, so the rectangle
         // moves by (5, 0).
         designer.ShowThumbs = false;
         designer.OnPointerDown(container, At(40, 20));
         designer.OnPointerMove(container, At(45, 20));
         designer.OnPointerUp(container, At(45, 20));
         Assert.Equal(LeadRectD.Create(5, 0, 40, 20), rect.Rect);

         // The rotate gripper sits above the object's centre and turns it.
         designer.UseRotateThumbs = true;
         // The object's centre is (25, 10); the gripper sits 30 above it.
         LeadPointD gripper = designer.GetRotateGripper();
         Assert.Equal(LeadPointD.Create(25, -20), gripper);
         // The gripper goes from straight above the centre to (55, 10), straight to its right,
         // which is a 90 degree turn. A 40 x 20 box turned about (25, 10) has bounds (15, -10, 20,
         // 40).
         designer.OnPointerDown(container, At(gripper.X, gripper.Y));
         designer.OnPointerMove(container, At(55, 10));
         designer.OnPointerUp(container, At(55, 10));
         // Rounded because the turned bounds carry floating-point error.
         Assert.Equal(LeadRectD.Create(15, -10, 20, 40), Round(rect.Bounds));
      }

      /// <summary>
      /// Rounds to 6 decimals so that exact equality holds after trigonometry.
      /// </summary>
      static LeadRectD Round(LeadRectD r)
      {
         return LeadRectD.Create(System.Math.Round(r.X, 6), System.Math.Round(r.Y, 6), System.Math.Round(r.Width, 6), System.Math.Round(r.Height, 6));
      }
   }
}

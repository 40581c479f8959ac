using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Leadtools;
using Leadtools.Annotations.Designers;
using Leadtools.Annotations.Engine;
using Leadtools.MedicalViewer;
using Xunit;
using static MedicalViewer.Tests.ViewerForm;
using MedicalViewerControl = Leadtools.MedicalViewer.MedicalViewer;

namespace MedicalViewer.Tests
{
   // A caller's own annotation type.
   public class MyMark : AnnRectangleObject
   {
   }

   // The annotation tools as a caller uses them with the mouse on a 1 x 1 viewer whose cell shows a
   // 64 x 64 image.
   public class AnnotationToolTests
   {
      /// <summary>
      /// Each click is a button-less move to the point, then a press and a release there.
      /// </summary>
      static void Click(Control cell, Point p)
      {
         Mouse(cell, "Move", p, MouseButtons.None, 0);
         Mouse(cell, "Down", p);
         Mouse(cell, "Up", p);
      }

      /// <summary>
      /// Maps a cell client point through the first sub cell's mapper, into the coordinates the
      /// annotation objects store.
      /// </summary>
      static LeadPointD ToContainer(MedicalViewerCell cell, Point p)
      {
         return cell.SubCells[0].AnnotationContainer.Mapper.PointToContainerCoordinates(LeadPointD.Create(p.X, p.Y));
      }

      [Fact]
      public void ADrawnRectangle_TakesTheToolsColourThicknessAndCreateFromCenter()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.AnnotationRectangle);
            cell.SetActionProperties(MedicalViewerActionType.AnnotationRectangle, new MedicalViewerAnnotationRectangle(true) { AnnotationColor = Color.Navy, Flags = MedicalViewerAnnotationFlags.AllObjects });
            cell.DefaultAnnotationThickness = 3.5f;
            Point centre = At(cell, 30, 30), corner = At(cell, 40, 35);
            Drag(cell, centre, corner);

            AnnRectangleObject rect = Assert.IsType<AnnRectangleObject>(Assert.Single(cell.SubCells[0].AnnotationContainer.Children));
            // Navy is (0, 0, 128) with full alpha, which gives #FF000080.
            Assert.Equal("#FF000080", ((AnnSolidColorBrush)rect.Stroke.Stroke).Color);
            Assert.Equal(3.5, rect.Stroke.StrokeThickness.Value);
            LeadPointD middle = ToContainer(cell, centre), far = ToContainer(cell, corner);
            // With create-from-centre the press marks the centre and the release a corner. If they
            // map to (30, 30) and (40, 35), the rectangle is (20, 25, 20, 10).
            Assert.Equal(LeadRectD.Create(2 * middle.X - far.X, 2 * middle.Y - far.Y, 2 * (far.X - middle.X), 2 * (far.Y - middle.Y)), rect.Rect);
         }
      }

      [Fact]
      public void AngleTool_TakesThreeClickedPoints_AndShowsTheirAngle()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.AnnotationAngle);
            // a to b is horizontal and b to c vertical, so the angle at b is 90 degrees.
            Point a = At(cell, 10, 40), b = At(cell, 30, 40), c = At(cell, 30, 20);
            Click(cell, a);
            Click(cell, b);
            Click(cell, c);
            // Clicking c a second time finishes the angle, and it adds no fourth point.
            Click(cell, c);

            AnnProtractorObject angle = Assert.IsType<AnnProtractorObject>(Assert.Single(cell.SubCells[0].AnnotationContainer.Children));
            Assert.Equal(new[] { ToContainer(cell, a), ToContainer(cell, b), ToContainer(cell, c) }, angle.Points);
            // The angle text is checked only after the cell has been painted.
            Shot(cell);
            Assert.Equal("90.0\u00B0", angle.Labels["AngleText"].Text);

            // Another tool set while an angle takes its points cancels it: a drag draws the tool's object.
            Click(cell, At(cell, 50, 10));
            Click(cell, At(cell, 50, 30));
            cell.AddAction(MedicalViewerActionType.AnnotationRectangle);
            cell.SetAction(MedicalViewerActionType.AnnotationRectangle, MedicalViewerMouseButtons.Left, 0);
            Drag(cell, At(cell, 40, 50), At(cell, 60, 60));
            // The unfinished angle is gone; only the first angle and the new rectangle remain, in
            // that order.
            Assert.Equal(new[] { typeof(AnnProtractorObject), typeof(AnnRectangleObject) }, new List<AnnObject>(cell.SubCells[0].AnnotationContainer.Children).ConvertAll(o => o.GetType()));
         }
      }

      [Fact]
      public void StartEditing_SelectsTheObject_UntilItIsDeleted()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            MedicalViewerSubCell subCell = cell.SubCells[0];
            AnnRectangleObject rect = new AnnRectangleObject { Rect = LeadRectD.Create(10, 10, 20, 20) };
            AnnEllipseObject ellipse = new AnnEllipseObject { Rect = LeadRectD.Create(40, 10, 20, 20) };
            subCell.AnnotationContainer.Children.Add(rect);
            subCell.AnnotationContainer.Children.Add(ellipse);

            subCell.StartEditing(ellipse);
            Assert.Same(ellipse, subCell.SelectedObject);
            // The selected object's attributes report the matching action type.
            Assert.Equal(MedicalViewerActionType.AnnotationEllipse, cell.GetSelectedAnnotationAttributes().Type);

            cell.DeleteSelectedAnnotation();
            Assert.Equal(new AnnObject[] { rect }, subCell.AnnotationContainer.Children);
            // Deleting removes only the selected object and clears the selection.
            Assert.Null(subCell.SelectedObject);

            // Removed by code, the selected object's designer ends: Delete then finds no annotation.
            subCell.StartEditing(rect);
            subCell.AnnotationContainer.Children.Remove(rect);
            Assert.Null(cell.Automation.CurrentEditObject);
            Assert.Equal(MedicalViewerActionType.None, cell.GetSelectedAnnotationAttributes().Type);
            int deleteAnnotation = 0;
            cell.DeleteAnnotation += (s, e) => deleteAnnotation++;
            // Refusing DeleteCell keeps the cell in place in case the Delete key reaches the cell.
            f.Viewer.DeleteCell += (s, e) => e.Delete = false;
            // The cell must be selected for it to take the key press.
            cell.Selected = true;
            Raise(cell, "KeyDown", new KeyEventArgs(Keys.Delete));
            // No annotation was left to delete, so DeleteAnnotation is not raised.
            Assert.Equal(0, deleteAnnotation);
         }
      }

      [Fact]
      public void DeclaredAnnotationAction_DrawsTheCallersObject_WithTheCallersDesigners()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            // A custom action value, declared below as an annotation action drawing MyMark.
            MedicalViewerActionType custom = (MedicalViewerActionType)101;
            MedicalViewerMultiCell cell = f.AddCell();
            cell.DeclareActionAsAnnotation(custom, typeof(MyMark));
            cell.AddAction(custom);
            cell.SetAction(custom, MedicalViewerMouseButtons.Left, 0);
            AnnContainer container = cell.SubCells[0].AnnotationContainer;
            MyMark mark = new MyMark();
            AnnEditDesigner editDesigner = new AnnEditDesigner(cell, container, mark);
            List<MedicalViewerCustomAnnotationRequestedObject> requests = new List<MedicalViewerCustomAnnotationRequestedObject>();
            // Only the object and edit-designer requests are answered; any others are just
            // recorded.
            cell.CustomAnnotationDataRequested += (s, e) =>
            {
               Assert.Equal(custom, e.AnnotationAction);
               requests.Add(e.RequestedObject);
               if (e.RequestedObject == MedicalViewerCustomAnnotationRequestedObject.AnnotationObject)
                  e.AnnotationObject = mark;
               else if (e.RequestedObject == MedicalViewerCustomAnnotationRequestedObject.EditDesigner)
                  e.EditDesigner = editDesigner;
            };
            Drag(cell, At(cell, 10, 10), At(cell, 40, 30));

            Assert.Contains(MedicalViewerCustomAnnotationRequestedObject.AnnotationObject, requests);
            Assert.Same(mark, Assert.Single(container.Children));
            // The drawn width equals the drag's width in container units, to 3 decimals.
            Assert.Equal(ToContainer(cell, At(cell, 40, 30)).X - ToContainer(cell, At(cell, 10, 10)).X, mark.Rect.Width, 3);
            // After drawing, the caller's edit designer is the one in use.
            Assert.Same(editDesigner, cell.Automation.CurrentDesigner);
         }
      }

      [Fact]
      public void TurningFlippingAndReversing_KeepAnObjectOverTheSamePixels()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            Shot(cell);
            AnnPolylineObject line = new AnnPolylineObject();
            line.Points.Add(ToContainer(cell, At(cell, 10, 20)));
            line.Points.Add(ToContainer(cell, At(cell, 40, 50)));
            cell.SubCells[0].AnnotationContainer.Children.Add(line);

            // A turn of 270, a flip and a reverse after it, then a quarter turn after the flip:
            // image and objects move alike in any order.
            foreach (Action step in new Action[] {
               () => { cell.RotateImagePerspective(270); cell.RotateAnnotationContainer(270); },
               () => { cell.FlipImage(); cell.FlipAnnotationContainer(); },
               () => { cell.ReverseImage(); cell.ReverseAnnotationContainer(); },
               () => { cell.RotateImagePerspective(90); cell.RotateAnnotationContainer(90); } })
            {
               step();
               // The cell is painted after each step before the points are mapped back.
               Shot(cell);
               AnnContainerMapper mapper = cell.SubCells[0].AnnotationContainer.Mapper;
               foreach (var (point, pixel) in new[] { (line.Points[0], At(cell, 10, 20)), (line.Points[1], At(cell, 40, 50)) })
               {
                  LeadPointD shown = mapper.PointFromContainerCoordinates(point, AnnFixedStateOperations.None);
                  // One pixel of slack absorbs rounding in the mapping.
                  Assert.InRange(shown.X, pixel.X - 1, pixel.X + 1);
                  Assert.InRange(shown.Y, pixel.Y - 1, pixel.Y + 1);
               }
            }
         }
      }
   }
}

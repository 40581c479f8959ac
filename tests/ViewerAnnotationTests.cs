using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Leadtools;
using Leadtools.Annotations.Designers;
using Leadtools.Annotations.Engine;
using Leadtools.MedicalViewer;
using Xunit;
using MedicalViewerControl = Leadtools.MedicalViewer.MedicalViewer;

namespace MedicalViewer.Tests
{
   public class ViewerAnnotationTests
   {
      /// <summary>
      /// The cast expects a solid brush. Colours come back as stored strings: "red" by default, or
      /// "#FF0000FF" once Color.Blue is applied.
      /// </summary>
      static string Colour(AnnObject annObject)
      {
         return ((AnnSolidColorBrush)annObject.Stroke.Stroke).Color;
      }

      static AnnPolylineObject Line(double x1, double y1, double x2, double y2)
      {
         AnnPolylineObject line = new AnnPolylineObject();
         line.Points.Add(LeadPointD.Create(x1, y1));
         line.Points.Add(LeadPointD.Create(x2, y2));
         return line;
      }

      static void AssertNear(double expected, double actual)
      {
         Assert.Equal(expected, actual, 3);
      }

      static string TempFile()
      {
         // GetTempFileName creates an empty file. Deleting it leaves an unused path, so the first
         // save creates the file and a load finds nothing before then.
         string file = Path.GetTempFileName();
         File.Delete(file);
         return file;
      }

      // The cell's first sub-cell gets a rectangle and, beside it, an ellipse.
      static AnnContainer AddRectangleAndEllipse(MedicalViewerMultiCell cell, out AnnRectangleObject rect, out AnnEllipseObject ellipse)
      {
         AnnContainer container = cell.SubCells[0].AnnotationContainer;
         rect = new AnnRectangleObject { Rect = LeadRectD.Create(10, 10, 20, 20) };
         ellipse = new AnnEllipseObject { Rect = LeadRectD.Create(40, 10, 20, 20) };
         container.Children.Add(rect);
         container.Children.Add(ellipse);
         return container;
      }

      [Fact]
      public void AnnotationProperties_RecolourTheObjectsOfTheirType_AndBecomeTheToolDefaults()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            AnnContainer container = AddRectangleAndEllipse(cell, out AnnRectangleObject rect, out AnnEllipseObject ellipse);

            // AllObjects recolours every rectangle in the cell but not the ellipse, which keeps
            // its default red.
            cell.SetActionProperties(MedicalViewerActionType.AnnotationRectangle, new MedicalViewerAnnotationRectangle(true) { AnnotationColor = Color.Blue, Flags = MedicalViewerAnnotationFlags.AllObjects });
            Assert.Equal("#FF0000FF", Colour(rect));
            Assert.Equal("red", Colour(ellipse));

            // Rectangle, ellipse and hilite share one create-from-center setting; the colour is the cell's default.
            MedicalViewerAnnotationHilite hilite = Assert.IsType<MedicalViewerAnnotationHilite>(cell.GetActionProperties(MedicalViewerActionType.AnnotationHilite));
            Assert.True(hilite.CreateFromCenter);
            Assert.Equal(Color.Blue.ToArgb(), hilite.AnnotationColor.ToArgb());

            AnnPolyRulerObject ruler = new AnnPolyRulerObject();
            container.Children.Add(ruler);
            // A simple-ruler setting turns off tick marks and the gauge on rulers already in the
            // container.
            cell.SetActionProperties(MedicalViewerActionType.AnnotationRuler, new MedicalViewerAnnotationRuler(true) { AnnotationColor = Color.Lime, Flags = MedicalViewerAnnotationFlags.AllObjects });
            Assert.False(ruler.ShowTickMarks);
            Assert.False(ruler.ShowGauge);
            Assert.True(Assert.IsType<MedicalViewerAnnotationRuler>(cell.GetActionProperties(MedicalViewerActionType.AnnotationRuler)).SimpleRuler);
         }
      }

      // The ellipse is being edited in every case.
      [Theory]
      [InlineData(MedicalViewerAnnotationFlags.AllObjects, true, false)]
      [InlineData(MedicalViewerAnnotationFlags.AllAnnotation, true, true)]
      [InlineData((MedicalViewerAnnotationFlags)0, false, true)]
      public void AnnotationProperties_Flags_ChooseWhichObjectsAreRecoloured(MedicalViewerAnnotationFlags flags, bool rectangleRecoloured, bool ellipseRecoloured)
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            AnnContainer container = AddRectangleAndEllipse(cell, out AnnRectangleObject rect, out AnnEllipseObject ellipse);
            // Editing makes the ellipse the selected object.
            new AnnEditDesigner(cell, container, ellipse).Start();

            cell.SetActionProperties(MedicalViewerActionType.AnnotationRectangle, new MedicalViewerAnnotationRectangle { AnnotationColor = Color.Blue, Flags = flags });
            Assert.Equal(rectangleRecoloured ? "#FF0000FF" : "red", Colour(rect));
            Assert.Equal(ellipseRecoloured ? "#FF0000FF" : "red", Colour(ellipse));
         }
      }

      [Fact]
      public void SelectedAnnotation_ReportsItsTypeAndCanBeDeleted_WhileGetAnnotationContainerHandsOutACopy()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            AnnContainer container = AddRectangleAndEllipse(cell, out AnnRectangleObject rect, out AnnEllipseObject ellipse);

            // The returned container is a copy: clearing it leaves the cell's two objects in
            // place.
            AnnContainer copy = cell.GetAnnotationContainer();
            Assert.Equal(2, copy.Children.Count);
            copy.Children.Clear();
            Assert.Equal(2, container.Children.Count);

            // With nothing selected the type is None and delete does nothing.
            Assert.Equal(MedicalViewerActionType.None, cell.GetSelectedAnnotationAttributes().Type);
            cell.DeleteSelectedAnnotation();
            Assert.Equal(2, container.Children.Count);

            // Once the ellipse is being edited it is the selected annotation, and delete removes
            // only it.
            new AnnEditDesigner(cell, container, ellipse).Start();
            Assert.Same(ellipse, cell.Automation.CurrentEditObject);
            Assert.Equal(MedicalViewerActionType.AnnotationEllipse, cell.GetSelectedAnnotationAttributes().Type);
            cell.DeleteSelectedAnnotation();
            Assert.Equal(new AnnObject[] { rect }, container.Children);
         }
      }

      [Theory]
      [InlineData(typeof(AnnGroupObject), MedicalViewerActionType.AnnotationRectangle)]
      [InlineData(typeof(AnnProtractorObject), MedicalViewerActionType.AnnotationAngle)]
      [InlineData(typeof(AnnPolyRulerObject), MedicalViewerActionType.AnnotationPolyRuler)]
      [InlineData(typeof(AnnTextObject), MedicalViewerActionType.AnnotationText)]
      [InlineData(typeof(AnnPolylineObject), MedicalViewerActionType.AnnotationPolyline)]
      [InlineData(typeof(AnnPointerObject), MedicalViewerActionType.AnnotationArrow)]
      public void SelectedAnnotationAttributes_NameTheToolOfTheEditedObject(Type objectType, MedicalViewerActionType expected)
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            AnnContainer container = cell.SubCells[0].AnnotationContainer;
            AnnObject annObject = (AnnObject)Activator.CreateInstance(objectType);
            container.Children.Add(annObject);
            new AnnEditDesigner(cell, container, annObject).Start();
            Assert.Equal(expected, cell.GetSelectedAnnotationAttributes().Type);
         }
      }

      [Fact]
      public void StartEditing_RefusesAnObjectOfAnotherContainer()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            AnnContainer other = new AnnContainer();
            AnnRectangleObject rect = new AnnRectangleObject();
            other.Children.Add(rect);
            // Editing is only started for an object that is a child of this sub-cell's container.
            Assert.Equal("Object doesn't belong to the container", Assert.Throws<Exception>(() => cell.SubCells[0].StartEditing(rect)).Message);
         }
      }

      [Fact]
      public void SaveAndLoadAnnotations_CarryEachSubCellsObjectsThroughAFile()
      {
         string file = TempFile();
         try
         {
            using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
            {
               MedicalViewerMultiCell source = f.AddCell(2), target = f.AddCell(2);
               // A caller's own object type comes back as well.
               source.SubCells[0].AnnotationContainer.Children.Add(new MyMark { Rect = LeadRectD.Create(1, 2, 30, 40) });
               source.SubCells[1].AnnotationContainer.Children.Add(new AnnEllipseObject { Rect = LeadRectD.Create(5, 5, 10, 10) });
               source.SubCells[1].AnnotationContainer.Children.Add(Line(0, 0, 8, 9));
               // The point in the target's second sub-cell must be replaced by the loaded objects,
               // not kept alongside them.
               target.SubCells[1].AnnotationContainer.Children.Add(new AnnPointObject());

               source.SaveAnnotations(file);
               target.LoadAnnotations(file);
               // The file holds one page per sub-cell, and each page loads into the sub-cell at
               // the same position.
               AnnObject rect = Assert.Single(target.SubCells[0].AnnotationContainer.Children);
               Assert.Equal(LeadRectD.Create(1, 2, 30, 40), Assert.IsType<MyMark>(rect).Rect);
               Assert.Equal(new[] { typeof(AnnEllipseObject), typeof(AnnPolylineObject) }, target.SubCells[1].AnnotationContainer.Children.Select(o => o.GetType()));
               Assert.Equal(LeadPointD.Create(8, 9), target.SubCells[1].AnnotationContainer.Children[1].Points[1]);
            }
         }
         finally
         {
            File.Delete(file);
         }
      }

      [Fact]
      public void LoadAnnotations_LeavesSubCellsWithoutAPageAlone()
      {
         string file = TempFile();
         try
         {
            using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
            {
               MedicalViewerMultiCell source = f.AddCell(1), target = f.AddCell(2);
               source.SubCells[0].AnnotationContainer.Children.Add(new AnnEllipseObject());
               AnnPointObject point0 = new AnnPointObject(), point1 = new AnnPointObject();
               target.SubCells[0].AnnotationContainer.Children.Add(point0);
               target.SubCells[1].AnnotationContainer.Children.Add(point1);

               // The file does not exist yet, so the load throws nothing and leaves the point in
               // place.
               target.LoadAnnotations(file);
               Assert.Same(point0, Assert.Single(target.SubCells[0].AnnotationContainer.Children));

               // The source has one sub-cell, so its file has one page. Only the target's first
               // sub-cell is replaced, and the second keeps its point.
               source.SaveAnnotations(file);
               target.LoadAnnotations(file);
               Assert.IsType<AnnEllipseObject>(Assert.Single(target.SubCells[0].AnnotationContainer.Children));
               Assert.Same(point1, Assert.Single(target.SubCells[1].AnnotationContainer.Children));
            }
         }
         finally
         {
            File.Delete(file);
         }
      }

      [Theory]
      [InlineData(false, 3)]
      [InlineData(true, 2)]
      public void ViewerSaveAnnotations_WritesTheSubCellsOfAllOrOfTheSelectedCellsInOrder(bool selectedOnly, int expectedPages)
      {
         string file = TempFile();
         try
         {
            using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
            {
               MedicalViewerMultiCell first = f.AddCell(1), second = f.AddCell(2);
               first.SubCells[0].AnnotationContainer.Children.Add(new AnnRectangleObject());
               second.SubCells[1].AnnotationContainer.Children.Add(new AnnEllipseObject());
               second.Selected = true;
               first.Selected = false;

               f.Viewer.SaveAnnotations(file, selectedOnly);
               AnnCodecs codecs = new AnnCodecs();
               Assert.Equal(expectedPages, codecs.GetInfo(file).Pages.Length);
               // The last page holds the ellipse of the second cell's second sub-cell, so cells
               // and sub-cells are written in order.
               Assert.IsType<AnnEllipseObject>(Assert.Single(codecs.Load(file, expectedPages).Children));
            }
         }
         finally
         {
            File.Delete(file);
         }
      }

      [Fact]
      public void ViewerSaveAnnotations_RefusesACellThatIsNotAMedicalViewerCell()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
         {
            f.AddCell();
            f.Viewer.Cells.Add(new MedicalViewerBaseCell());
            // A plain base cell among the cells makes saving throw, even though the first cell is
            // valid.
            Assert.Throws<InvalidCastException>(() => f.Viewer.SaveAnnotations(TempFile(), false));
         }
      }

      [Fact]
      public void FlipReverseAndRotate_TurnAllObjectsAboutOneCentre_KeepingTextUpright()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            AnnContainer container = cell.SubCells[0].AnnotationContainer;
            // Line a runs (20, 10) from its start, and b starts 40 below a.
            AnnPolylineObject a = Line(10, 10, 30, 20), b = Line(10, 50, 30, 60);
            AnnTextObject text = new AnnTextObject { Rect = LeadRectD.Create(20, 30, 40, 10) };
            container.Children.Add(a);
            container.Children.Add(b);
            container.Children.Add(text);
            cell.MaintainTextOrientation = true;

            // Flip mirrors top to bottom; both lines mirror about the same axis, so b ends up above a.
            cell.FlipAnnotationContainer();
            AssertNear(20, a.Points[1].X - a.Points[0].X);
            // After the flip a runs (20, -10), and b's start moves to 40 above a's.
            AssertNear(-10, a.Points[1].Y - a.Points[0].Y);
            AssertNear(-40, b.Points[0].Y - a.Points[0].Y);
            AssertNear(0, b.Points[0].X - a.Points[0].X);

            // Reverse mirrors left to right.
            cell.ReverseAnnotationContainer();
            AssertNear(-20, a.Points[1].X - a.Points[0].X);
            // After the reverse a runs (-20, -10).
            AssertNear(-10, a.Points[1].Y - a.Points[0].Y);

            // A quarter turn clockwise; text keeps its 40 x 10 shape.
            cell.RotateAnnotationContainer(90);
            // Turning (-20, -10) a quarter clockwise with y pointing down gives (10, -20), and b's
            // offset (0, -40) becomes (40, 0).
            AssertNear(10, a.Points[1].X - a.Points[0].X);
            AssertNear(-20, a.Points[1].Y - a.Points[0].Y);
            AssertNear(40, b.Points[0].X - a.Points[0].X);
            AssertNear(40, text.Bounds.Width);
            AssertNear(10, text.Bounds.Height);
         }
      }

      [Fact]
      public void RotateAnnotationContainer_RefusesAnAngleThatIsNotAMultipleOf90()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            // The message is checked because the exception is a plain Exception.
            Assert.Equal("Angle value must be a multiple of 90", Assert.Throws<Exception>(() => cell.RotateAnnotationContainer(45)).Message);
         }
      }

      [Fact]
      public void DeclareActionAsAnnotation_MakesACustomActionCountAsAnAnnotationTool()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.AnnotationRectangle);
            MedicalViewerActionType custom = (MedicalViewerActionType)150;
            // Before it is declared, the custom action is not valid for the left button, even
            // though an annotation tool is set on the cell.
            Assert.False(cell.IsValidForAction(custom, MedicalViewerMouseButtons.Left));

            // Validity of every annotation tool is that of the rectangle tool.
            cell.DeclareActionAsAnnotation(custom, typeof(AnnPolylineObject));
            Assert.True(cell.IsValidForAction(custom, MedicalViewerMouseButtons.Left));
         }
      }

      [Fact]
      public void CobbAngle_AddedToASubCell_MeasuresTheAcuteAngleBetweenItsLines()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerSubCell subCell = f.AddCell().SubCells[0];
            // The lines run at 0, 45, 135 and 30 degrees.
            AnnPolylineObject line1 = Line(0, 0, 100, 0), line2 = Line(0, 10, 100, 110), line3 = Line(0, 30, -100, 130), line4 = Line(0, 0, 100, 100 * Math.Tan(Math.PI / 6));
            foreach (AnnPolylineObject line in new[] { line1, line2, line3, line4 })
               subCell.AnnotationContainer.Children.Add(line);

            MedicalViewerCobbAngle angle = new MedicalViewerCobbAngle(line1, line2);
            subCell.CobbAngles.Add(angle);
            Assert.Same(subCell, angle.Parent);
            AssertNear(45, angle.Angle);

            // Lines at 135 and 30 degrees meet at 105 degrees: the acute angle is reported.
            MedicalViewerCobbAngle obtuse = new MedicalViewerCobbAngle(line3, line4);
            subCell.CobbAngles.Add(obtuse);
            AssertNear(75, obtuse.Angle);
         }
      }

      [Fact]
      public void CobbAngle_IsCalculatedOnceAddedToASubCell()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerSubCell subCell = f.AddCell().SubCells[0];
            MedicalViewerCobbAngle angle = new MedicalViewerCobbAngle(Line(0, 0, 100, 0), Line(0, 10, 100, 110));
            // Before the angle is added to a sub-cell it is not calculated, so changing a line
            // leaves it at 0.
            angle.Line2 = Line(0, 10, 100, 60);
            Assert.Equal(0, angle.Angle);

            subCell.CobbAngles.Insert(0, angle);
            Assert.Same(subCell, angle.Parent);
            Assert.Equal(26.565, angle.Angle, 3);
         }
      }

      [Fact]
      public void CobbAngles_APolylineBelongsToOneAngle_AndDeletingItDropsTheAngle()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerSubCell subCell = f.AddCell().SubCells[0];
            AnnPolylineObject line1 = Line(0, 0, 100, 0), line2 = Line(0, 10, 100, 110), line3 = Line(0, 10, 100, 60);
            foreach (AnnPolylineObject line in new[] { line1, line2, line3 })
               subCell.AnnotationContainer.Children.Add(line);
            MedicalViewerCobbAngle first = new MedicalViewerCobbAngle(line1, line2), second = new MedicalViewerCobbAngle(line1, line3);
            subCell.CobbAngles.Add(first);
            subCell.CobbAngles.Add(second);
            // line1 is in both angles, so adding the second angle drops the first.
            Assert.Equal(new[] { second }, subCell.CobbAngles);

            subCell.AnnotationContainer.Children.Remove(line3);
            // Removing a line from the container also removes the angle built on it.
            Assert.Empty(subCell.CobbAngles);
         }
      }
   }
}

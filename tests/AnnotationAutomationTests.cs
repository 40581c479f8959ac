using System;
using System.Windows.Forms;
using Leadtools;
using Leadtools.Annotations.Automation;
using Leadtools.Annotations.Designers;
using Leadtools.Annotations.Engine;
using Xunit;

namespace MedicalViewer.Tests
{
   /// <summary>A bare automation host: raises the pointer events a control would and counts repaints.</summary>
   public class TestAutomationControl : IAnnAutomationControl
   {
      /// <summary>
      /// This counts AutomationInvalidate calls; the tests only check that it grew.
      /// </summary>
      public int Invalidated;
      public event EventHandler<AnnPointerEventArgs> AutomationPointerDown, AutomationPointerMove, AutomationPointerUp, AutomationDoubleClick;
      public AnnRenderingEngine RenderingEngine { get { return null; } }
      public object AutomationObject { get; set; }
      public void AutomationInvalidate(LeadRectD invalidateRect) { Invalidated++; }

      /// <summary>
      /// Raising an event with no subscriber throws NullReferenceException, so call these only
      /// after an AnnAutomation has been built on this control.
      /// </summary>
      public void Down(double x, double y) { AutomationPointerDown(this, AnnPointerEventArgs.Create(AnnMouseButton.Left, LeadPointD.Create(x, y))); }
      public void Move(double x, double y) { AutomationPointerMove(this, AnnPointerEventArgs.Create(AnnMouseButton.Left, LeadPointD.Create(x, y))); }
      public void Up(double x, double y) { AutomationPointerUp(this, AnnPointerEventArgs.Create(AnnMouseButton.Left, LeadPointD.Create(x, y))); }
      public void DoubleClick(double x, double y) { AutomationDoubleClick(this, AnnPointerEventArgs.Create(AnnMouseButton.Left, LeadPointD.Create(x, y))); }
   }

   public class AnnotationAutomationTests
   {
      /// <summary>
      /// The automation's only container is the one returned, and the designers in the tests are
      /// made on this same control and container.
      /// </summary>
      static AnnAutomation NewAutomation(out TestAutomationControl control, out AnnContainer container)
      {
         control = new TestAutomationControl();
         container = new AnnContainer();
         AnnAutomation automation = new AnnAutomation(control);
         automation.Containers.Add(container);
         return automation;
      }

      [Fact]
      public void DefaultObjects_FollowTheViewersCursorAndActionTables()
      {
         AnnAutomationManager manager = AnnAutomationManager.Create(null);
         manager.CreateDefaultObjects();

         // Cursor table positions 2..28 and the action table ids -1..-30.
         Assert.Equal(30, manager.Objects.Count);
         Assert.IsType<AnnRulerObject>(manager.Objects[22].ObjectTemplate);
         Assert.IsType<AnnProtractorObject>(manager.Objects[24].ObjectTemplate);
         Assert.IsType<AnnTextObject>(manager.Objects[12].ObjectTemplate);
         Assert.IsType<AnnPointerObject>(manager.Objects[9].ObjectTemplate);
         Assert.IsType<AnnRectangleObject>(manager.Objects[3].ObjectTemplate);
         Assert.IsType<AnnEllipseObject>(manager.Objects[4].ObjectTemplate);
         Assert.IsType<AnnHiliteObject>(manager.Objects[11].ObjectTemplate);
         Assert.IsType<AnnPolyRulerObject>(manager.Objects[23].ObjectTemplate);
         Assert.IsType<AnnCrossProductObject>(manager.Objects[25].ObjectTemplate);
         Assert.IsType<AnnRedactionObject>(manager.Objects[26].ObjectTemplate);
         // Index and id do not follow one another: index 22 has id -23 but index 26 has id -22, so
         // look objects up by id, not by position.
         Assert.Equal(-23, manager.Objects[22].Id);
         Assert.Equal(-25, manager.Objects[24].Id);
         Assert.Equal(-22, manager.Objects[26].Id);
         Assert.True(manager.Objects[6].ObjectTemplate.IsClosed);
         for (int id = -1; id >= -30; id--)
            Assert.Equal(id, manager.FindObjectById(id).ObjectTemplate.Id);
         Assert.NotNull(manager.FindObjectById(-25).ObjectTemplate.Labels["AngleText"]);
         Assert.IsType<Cursor>(manager.Objects[2].DrawCursor);
         // Positive ids are not in the table.
         Assert.Null(manager.FindObjectById(5));
      }

      [Fact]
      public void Automation_SendsTheControlsPointerEventsToTheStartedDesigner()
      {
         AnnAutomation automation = NewAutomation(out TestAutomationControl control, out AnnContainer container);
         AnnRectangleObject rect = new AnnRectangleObject();
         AnnRectangleDrawDesigner designer = new AnnRectangleDrawDesigner(control, container, rect);
         designer.Start();
         Assert.Same(designer, automation.CurrentDesigner);

         // Dragging from (10,10) to (30,40) gives a width of 30-10=20 and a height of 40-10=30.
         control.Down(10, 10);
         control.Move(30, 40);
         control.Up(30, 40);

         Assert.Same(container, rect.Parent);
         Assert.Equal(20, rect.Rect.Width);
         Assert.Equal(30, rect.Rect.Height);
         // The draw designer ends on pointer up, so the automation holds none afterwards.
         Assert.Null(automation.CurrentDesigner);
         Assert.True(control.Invalidated > 0);
      }

      [Fact]
      public void DeleteSelectedObjects_RemovesTheEditedObject_AndUndoRedoReplayIt()
      {
         AnnAutomation automation = NewAutomation(out TestAutomationControl control, out AnnContainer container);
         AnnRectangleObject rect = new AnnRectangleObject { Rect = LeadRectD.Create(0, 0, 10, 10) };
         container.Children.Add(rect);
         new AnnEditDesigner(control, container, rect).Start();
         Assert.Same(rect, automation.CurrentEditObject);

         // The only selection is the object under the edit designer, so that is what goes.
         automation.DeleteSelectedObjects();
         Assert.Empty(container.Children);
         Assert.Null(automation.CurrentEditObject);

         // Undo puts the object back with its 10-wide bounds, and redo deletes it again.
         automation.Undo();
         Assert.Single(container.Children);
         Assert.Equal(10, container.Children[0].Bounds.Width);
         automation.Redo();
         Assert.Empty(container.Children);
      }

      [Fact]
      public void EditDesigner_MovesAPoint_AndUndoRestoresIt()
      {
         AnnAutomation automation = NewAutomation(out TestAutomationControl control, out AnnContainer container);
         AnnPolylineObject line = new AnnPolylineObject();
         line.Points.Add(LeadPointD.Create(10, 10));
         line.Points.Add(LeadPointD.Create(100, 10));
         container.Children.Add(line);
         new AnnEditDesigner(control, container, line).Start();

         // A press at (101,11) is one unit off the end point (100,10), near enough to grab it; the
         // move then sets that point's Y to 60.
         control.Down(101, 11);
         control.Move(100, 60);
         control.Up(100, 60);
         Assert.Equal(60, line.Points[1].Y);

         automation.Undo();
         Assert.Equal(10, container.Children[0].Points[1].Y);
         Assert.Null(automation.CurrentDesigner);
      }

      [Fact]
      public void TextEditDesigner_DoubleClickAsksTheAutomationToEditTheText_AndEndSizesItToTheText()
      {
         AnnAutomation automation = NewAutomation(out TestAutomationControl control, out AnnContainer container);
         // The offset shifts the bounds the edit event reports: X is 10+5=15, and the width stays
         // 50.
         container.Offset = LeadPointD.Create(5, 5);
         AnnTextObject text = new AnnTextObject { Rect = LeadRectD.Create(10, 10, 50, 20), Text = "abc" };
         container.Children.Add(text);
         AnnEditTextEventArgs edit = null;
         automation.EditText += (s, e) => edit = e;
         AnnTextEditDesigner designer = new AnnTextEditDesigner(control, container, text) { AutoSizeAfterEdit = true };
         designer.Start();

         control.DoubleClick(30, 25);

         Assert.Same(text, edit.TextObject);
         Assert.Equal(15, edit.Bounds.X);
         Assert.Equal(50, edit.Bounds.Width);
         // Ending the edit sizes the object to its text, from the same corner.
         designer.End();
         Assert.Equal(10, text.Rect.X);
         // Sizing to "abc" gives a width narrower than the 50 set and above zero.
         Assert.InRange(text.Rect.Width, 1, 49);
      }

      [Fact]
      public void Automation_WithNothingSelectedOrNothingToUndo_ChangesNothing()
      {
         AnnAutomation automation = NewAutomation(out TestAutomationControl control, out AnnContainer container);
         container.Children.Add(new AnnRectangleObject());
         // Nothing is being edited, so there is nothing to delete, and the undo and redo that
         // follow have nothing to replay.
         automation.DeleteSelectedObjects();
         automation.Undo();
         automation.Redo();
         Assert.Single(container.Children);
      }
   }
}

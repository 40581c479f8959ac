using System;
using System.Collections.Generic;
using Leadtools.Annotations.Designers;
using Leadtools.Annotations.Engine;

namespace Leadtools.Annotations.Automation
{
   /// <summary>
   /// Automation of one control: the control's pointer events go to the designer that was
   /// started last, with the active container as sender; it keeps the undo history of the edits.
   /// </summary>
   public class AnnAutomation
   {
      private readonly IAnnAutomationControl _automationControl;
      private readonly List<AnnContainer> _containers = new List<AnnContainer>();
      private readonly UndoRedoStack _undoRedo = new UndoRedoStack();
      private AnnContainer _activeContainer;

      /// <summary>
      /// Raised when a text edit designer asks for the text of its object to be edited.
      /// </summary>
      public event EventHandler<AnnEditTextEventArgs> EditText;

      public AnnAutomation(IAnnAutomationControl automationControl)
      {
         _automationControl = automationControl;
         // Designers built on this control find their automation through it.
         automationControl.AutomationObject = this;
         automationControl.AutomationPointerDown += (sender, e) => { if (CurrentDesigner != null) CurrentDesigner.OnPointerDown(ActiveContainer, e); };
         automationControl.AutomationPointerMove += (sender, e) => { if (CurrentDesigner != null) CurrentDesigner.OnPointerMove(ActiveContainer, e); };
         automationControl.AutomationPointerUp += (sender, e) => { if (CurrentDesigner != null) CurrentDesigner.OnPointerUp(ActiveContainer, e); };
         automationControl.AutomationDoubleClick += (sender, e) => { if (CurrentDesigner != null) CurrentDesigner.OnPointerDoubleClick(ActiveContainer, e); };
      }

      public List<AnnContainer> Containers
      {
         get { return _containers; }
      }

      /// <summary>
      /// The container the pointer events are sent for; the first container until one is set.
      /// </summary>
      public AnnContainer ActiveContainer
      {
         get { return _activeContainer != null || _containers.Count == 0 ? _activeContainer : _containers[0]; }
         set { _activeContainer = value; }
      }

      /// <summary>
      /// The designer that was started last and has not ended; designers set it from Start and
      /// clear it from End.
      /// </summary>
      public AnnDesigner CurrentDesigner { get; internal set; }

      /// <summary>
      /// The object the current edit designer works on (an AnnSelectionObject for a group
      /// selection), or null when nothing is being edited.
      /// </summary>
      public AnnObject CurrentEditObject
      {
         get { return CurrentDesigner is AnnEditDesigner ? CurrentDesigner.TargetObject : null; }
      }

      /// <summary>
      /// Removes the edited object, or every object of a selection, from its container; the
      /// removal can be undone.
      /// </summary>
      public void DeleteSelectedObjects()
      {
         AnnObject editObject = CurrentEditObject;
         if (editObject == null)
            return;

         AnnSelectionObject selection = editObject as AnnSelectionObject;
         AnnObject[] objects = selection != null ? new List<AnnObject>(selection.SelectedObjects).ToArray() : new AnnObject[] { editObject };
         CurrentDesigner.End();
         foreach (AnnObject annObject in objects)
         {
            AnnContainer container = annObject.Parent;
            if (container == null)
               continue;
            SaveUndo(container);
            container.Children.Remove(annObject);
         }
         Invalidate(default(LeadRectD));
      }

      public void Undo()
      {
         EndCurrentDesigner();
         _undoRedo.Undo();
         Invalidate(default(LeadRectD));
      }

      public void Redo()
      {
         EndCurrentDesigner();
         _undoRedo.Redo();
         Invalidate(default(LeadRectD));
      }

      public void Invalidate(LeadRectD rc)
      {
         _automationControl.AutomationInvalidate(rc);
      }

      /// <summary>
      /// Records the state of a container before a designer or the automation changes it.
      /// </summary>
      internal void SaveUndo(AnnContainer container)
      {
         _undoRedo.Push(container);
      }

      internal void OnEditText(AnnEditTextEventArgs e)
      {
         EventHandler<AnnEditTextEventArgs> handler = EditText;
         if (handler != null)
            handler(this, e);
      }

      // The objects of an undone state are copies, so a designer still holding the old ones is ended.
      private void EndCurrentDesigner()
      {
         if (CurrentDesigner != null)
            CurrentDesigner.End();
      }
   }
}

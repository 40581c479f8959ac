namespace Leadtools.Annotations.Automation
{
   /// <summary>
   /// Represents an undo/redo operation of an <see cref="AnnAutomation"/> class.
   /// </summary>
   public class AnnAutomationUndoRedoObject
   {
      /// <summary>
      /// Null until SetUndoRedo is called; GetUndoRedo returns it unchanged.
      /// </summary>
      private UndoRedoStack _undoRedo;

      /// <summary>
      /// Internal constructor: only code in this assembly can create instances, so callers outside
      /// obtain them from the automation.
      /// </summary>
      internal AnnAutomationUndoRedoObject()
      {
      }

      internal UndoRedoStack GetUndoRedo()
      {
         return _undoRedo;
      }

      internal void SetUndoRedo(UndoRedoStack value)
      {
         _undoRedo = value;
      }
   }
}

using System.Collections.Generic;
using Leadtools.Annotations.Engine;

namespace Leadtools.Annotations.Automation
{
   /// <summary>
   /// Undo and redo history of an automation: each entry is a copy of a container's objects taken
   /// before a change, and undoing puts that copy back.
   /// </summary>
   internal class UndoRedoStack
   {
      private readonly Stack<KeyValuePair<AnnContainer, AnnObject[]>> _undo = new Stack<KeyValuePair<AnnContainer, AnnObject[]>>();
      private readonly Stack<KeyValuePair<AnnContainer, AnnObject[]>> _redo = new Stack<KeyValuePair<AnnContainer, AnnObject[]>>();

      /// <summary>
      /// Records the state of the container before a change; a new change drops the redo history.
      /// </summary>
      internal void Push(AnnContainer container)
      {
         _undo.Push(Snapshot(container));
         _redo.Clear();
      }

      internal void Undo()
      {
         Move(_undo, _redo);
      }

      internal void Redo()
      {
         Move(_redo, _undo);
      }

      // With nothing to undo or redo this does nothing.
      private static void Move(Stack<KeyValuePair<AnnContainer, AnnObject[]>> from, Stack<KeyValuePair<AnnContainer, AnnObject[]>> to)
      {
         if (from.Count == 0)
            return;
         KeyValuePair<AnnContainer, AnnObject[]> state = from.Pop();
         to.Push(Snapshot(state.Key));
         state.Key.Children.Clear();
         foreach (AnnObject annObject in state.Value)
            state.Key.Children.Add(annObject);
      }

      private static KeyValuePair<AnnContainer, AnnObject[]> Snapshot(AnnContainer container)
      {
         AnnObject[] objects = new AnnObject[container.Children.Count];
         for (int i = 0; i < objects.Length; i++)
            objects[i] = container.Children[i].Clone();
         return new KeyValuePair<AnnContainer, AnnObject[]>(container, objects);
      }
   }
}

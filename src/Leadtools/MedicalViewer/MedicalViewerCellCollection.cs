using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents the Controls collection inside the <see cref="MedicalViewer"/> object
   /// </summary>
   [DefaultMember("Item")]
   public partial class MedicalViewerCellCollection<T> : MedicalViewerCollection<MedicalViewerBaseCell> where T : MedicalViewerBaseCell
   {
      /// <summary>
      /// Native container index used by DeAttachFromParent. A value of -1 skips the native removal,
      /// 0 is the resting value, and Remove and RemoveAt set it before removing.
      /// </summary>
      internal int Index = 0;
      /// <summary>
      /// While true, OnItemRemoved leaves the control and the native cell in place.
      /// </summary>
      internal bool _dontRemove = false;
      internal IntPtr hContainer;
      internal MedicalViewer _parent;

      /// <summary>
      /// The cell window becomes a child of the viewer, at the index it has in this collection
      /// both among the viewer's controls and in the native container.
      /// </summary>
      internal void AttachToParent(MedicalViewer parent, MedicalViewerBaseCell cell)
      {
         int index = base.IndexOf(cell);
         cell._parentViewer = parent;
         parent.Controls.Add(cell);
         parent.Controls.SetChildIndex(cell, index);
         unsafe
         {
            NativeMethods.L_DispContainerInsertCellForDotNetVersion((HWND__*)cell.Handle.ToPointer(), parent.hContainer.ToPointer(), index, 0U, cell._rows, cell._columns, 0U);
         }
      }
      internal void DeAttachFromParent(MedicalViewerBaseCell control)
      {
         if (control.ParentViewer == null)
         {
            throw new Exception("Invalid operation");
         }
         // The control and the native cell are removed only for ordinary removals.
         if (!this._dontRemove && this.Index != -1)
         {
            control.ParentViewer.Controls.Remove(control);
            unsafe
            {
               {
                  NativeMethods.L_DispContainerRemoveCell((this._parent.hContainer).ToPointer(), this.Index, 0U);
               }
            }
         }
      }
      /// <summary>
      /// Removes the item from the list only; the control and native cell stay in place.
      /// </summary>
      internal void RemoveAtWithoutOnItemRemoved(int index)
      {
         this._dontRemove = true;
         base.RemoveAt(index);
         this._dontRemove = false;
      }
      internal void SetCellsCollectionParent(MedicalViewer parent)
      {
         this.hContainer = parent.hContainer;
         this._parent = parent;
         foreach (MedicalViewerBaseCell current in this)
         {
            this.AttachToParent(parent, current);
         }
      }

      /// <summary>
      /// Removes an item from the collection. The value parameter must not be null
      /// </summary>
      /// <param name="item">The item to remove</param>
      /// <returns>True if successful; otherwise, false</returns>
      
      public override bool Remove(MedicalViewerBaseCell item)
      {
         // Records the index so the removal handler can remove the matching native cell, then
         // resets it to 0.
         this.Index = base.IndexOf(item);
         bool result = false;
         if (this.Index != -1)
         {
            result = base.Remove(item);
         }
         this.Index = 0;
         return result;
      }
      /// <summary>
      /// The list index and the native index can differ, so the caller gives both. The native cell
      /// and the control are removed directly.
      /// </summary>
      internal void RemoveCellNoTrigger(int index,int APIIndex)
      {
         this._dontRemove = true;
         base.RemoveAt(index);
         unsafe
         {
            {
               NativeMethods.L_DispContainerRemoveCell((this._parent.hContainer).ToPointer(), APIIndex, 0U);
               this._parent.Controls.RemoveAt(APIIndex);
            }
         }
         this._dontRemove = false;
      }

      /// <summary>
      /// Called when the collection changed
      /// </summary>
      /// <param name="e">Argument</param>
      protected override void OnItemAdded(MedicalViewerCollectionEventArgs<MedicalViewerBaseCell> e)
      {
         MedicalViewerBaseCell cell = e.Item;
         AttachToParent(this._parent, cell);
         base.OnItemAdded(e);
      }
      /// <summary>
      /// Called when the collection changed
      /// </summary>
      /// <param name="e">Argument</param>
      protected override void OnItemRemoved(MedicalViewerCollectionEventArgs<MedicalViewerBaseCell> e)
      {
         MedicalViewerBaseCell cell = e.Item;
         DeAttachFromParent(cell);
         base.OnItemRemoved(e);
      }

      /// <summary>
      /// Removes an item the collection at the specified index
      /// </summary>
      /// <param name="index">The item index</param>

      
      public override void RemoveAt(int index)
      {
         this.Index = index;
         base.RemoveAt(index);
      }
      /// <summary>
      /// Removes all items from the collection
      /// </summary>
      public override void Clear()
      {
         // Removes index 0 each pass, so every cell goes through RemoveAt and its native removal.
         if (0 < this._parent.Cells.Count)
         {
         do
         {
            this._parent.Cells.RemoveAt(0);
         }
         while (0 < this._parent.Cells.Count);
         }
      }
      /// <summary>
      /// Selects or unsleect all cells
      /// </summary>
      /// <param name="select">Vallue determining whether or not to select or unselect all cells</param>
      public unsafe void SelectAll(bool select)
      {
         try
         {
            if (base.Count != 0)
            {
               // A single call on the first cell uses a flag that applies to all cells in the
               // container. An empty collection does nothing.
               PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerSelectCell((HWND__*)this[0].Handle.ToPointer(), (select ? 1 : 0), 268435456U));
            }
         }
         finally
         {
         }
      }
      /// <summary>
      /// Invert the selection
      /// </summary>
      public unsafe void InvertSelection()
      {
         try
         {
            for (int i = 0; i < base.Count; i++)
            {
               // Reads the current state and asks for the opposite one. Each cell is handled
               // separately.
               int selected = NativeMethods.L_DispContainerIsCellSelected((HWND__*)this[i].Handle.ToPointer(), 0U) == 0 ? 1 : 0;
               
                  PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerSelectCell((HWND__*)this[i].Handle.ToPointer(), selected, 0U));

            }
         }
         finally
         {
         }
      }
      /// <summary>
      /// Freeze or unfreeze all cells
      /// </summary>
      /// <param name="freeze">Vallue determining whether or not to freeze or defreeze all cells</param>
      public unsafe void FreezeAll(bool freeze)
      {
         try
         {
            if (base.Count != 0)
            {
               PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerFreezeCell((HWND__*)this[0].Handle.ToPointer(), (freeze ? 1 : 0), 268435456U));
            }
         }
         finally
         {
         }
      }
      /// <summary>
      /// Freeze or unfreeze selected cells
      /// </summary>
      /// <param name="freeze">Vallue determining whether or not to freeze or defreeze selected cells</param>
      public unsafe void FreezeSelected(bool freeze)
      {
         try
         {
            if (base.Count != 0)
            {
               // A different flag from FreezeAll, which limits the change to selected cells.
               PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerFreezeCell((HWND__*)this[0].Handle.ToPointer(), (freeze ? 1 : 0), 536870912U));
            }
         }
         finally
         {
         }
      }
      /// <summary>
      /// Changes the order of the specified cell in the collection
      /// </summary>
      /// <param name="cellIndex">Cell index</param>
      /// <param name="targetCellIndex">Index in which the cell will be at afterword</param>
      /// <param name="swap">Value determining whether or not to swap the specified cells</param>

      public void Reposition(int cellIndex, int targetCellIndex, bool swap)
      {
         int firstIndex = cellIndex;
         int secondIndex = targetCellIndex;
         if (cellIndex != targetCellIndex)
         {
            // -1 stops the removals from detaching the native cells while the list is reordered.
            this.Index = -1;
            if (swap)
            {
               // Orders the pair so the lower index is removed first and filled first. For
               // example, swapping 4 and 1: cell 1 and cell 4 are taken, both are removed, then 4
               // is inserted at 1 and 1 at 4.
               if (cellIndex > targetCellIndex)
               {
                  firstIndex = targetCellIndex;
                  secondIndex = cellIndex;
               }
               MedicalViewerBaseCell cell = this[firstIndex];
               MedicalViewerBaseCell cell2 = this[secondIndex];
               base.RemoveAt(firstIndex);
               base.Remove(cell2);
               this.Insert(firstIndex, cell2);
               this.Insert(secondIndex, cell);
            }
            else
            {
               MedicalViewerBaseCell cell = this[cellIndex];
               base.RemoveAt(cellIndex);
               this.Insert(targetCellIndex, cell);
            }
            this.Index = 0;
         }
      }
   }
   
}

/*
 * Holds the synchronization objects attached to one cell and keeps the two-way link with each
 * object's cell collection in step. Adding an object here also adds the owning cell to that
 * object's Cells and sets the object's Parent to that cell, and removing the object takes the cell
 * back out. The NoEvent methods change only this list, and they are what the counterpart cell
 * collection calls, so the two sides never recurse into each other. A cell may hold at most one
 * object per action type: Add and Insert throw on a duplicate. Lookup by type is a linear scan.
 */
using System;
using System.Collections.Generic;
using Leadtools;

namespace Leadtools.MedicalViewer
{
    /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObjectCollection{T}"]/*' />
    public class MedicalViewerSynchronizationObjectCollection<T> : MedicalViewerCollection<MedicalViewerSynchronizationObject>
        where T : MedicalViewerSynchronizationObject
    {
        private MedicalViewerBaseCell _parent;
        private int _index;

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObjectCollection{T}"]/Property[@name="Parent"]/*' />
        public MedicalViewerBaseCell Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObjectCollection{T}"]/Property[@name="Index"]/*' />
        public virtual MedicalViewerSynchronizationObject this[MedicalViewerActionType type]
        {
            // Returns the first object whose Type matches, or null when none does, rather than
            // throwing.
            get
            {
                int index = FindObject(type);
                MedicalViewerSynchronizationObject obj;

                if (index == -1)
                    obj = null;
                else
                    obj = this[index];

                return obj;
            }
        }

        /// <summary>
        /// Until this is called, _parent is null and Add, Insert and Remove only change this list
        /// without linking anything.
        /// </summary>
        internal void SetCollectionParent(MedicalViewerBaseCell parent)
        {
            _parent = parent;
        }

        private void RemoveCellFromObject(MedicalViewerSynchronizationObject item)
        {
            if (_parent != null)
            {
                item.Cells.NoEventRemove(_parent);
            }
        }


        /// <summary>
        /// Scans from index 0 and returns the position of the first match, or -1 when there is
        /// none. IsSynchronized and the type indexer both rely on this.
        /// </summary>
        private int FindObject(MedicalViewerActionType type)
        {
            int i;

            for (i = 0; i < this.Count; i++)
            {
                if (this[i].Type == type)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObjectCollection{T}"]/Method[@name="IsSynchronized|MedicalViewerActionType"]/*' />
        public bool IsSynchronized(MedicalViewerActionType type)
        {
            return FindObject(type) != -1;
        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObjectCollection{T}"]/Method[@name="CanSynchronize|MedicalViewerActionType"]/*' />
        public bool CanSynchronize(MedicalViewerActionType action)
        {
            // Answers from the action type alone: only Stack returns true, whatever this
            // collection holds.
            return action == MedicalViewerActionType.Stack;
        }

        private bool AddCellToObject(MedicalViewerSynchronizationObject item)
        {
            // The duplicate check reads the parent cell's Synchronization._objects, not this
            // instance's own list.
            if (_parent != null && Parent.Synchronization._objects.IsSynchronized(item.Type))
                return false;

            if (_parent != null)
            {
                // NoEventAdd is used so the object's cell collection does not call back into this
                // collection. The object's Parent is then overwritten with this cell, even if
                // another cell set it before.
                item.Cells.NoEventAdd(_parent);
                item.Parent = _parent;
            }

            return true;
        }

        internal void NoEventRemove(MedicalViewerSynchronizationObject item)
        {
            // Both NoEvent methods skip the overrides below, so there is no linking and no
            // duplicate check.
            base.Remove(item);
        }

        internal void NoEventAdd(MedicalViewerSynchronizationObject item)
        {
            base.Add(item);
        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObjectCollection{T}"]/Method[@name="Remove|MedicalViewerSynchronizationObject"]/*' />
        public override bool Remove(MedicalViewerSynchronizationObject item)
        {
            if (_parent != null)
            {
                // The cell is unlinked from the object even when the item is not in this list. The
                // object's Parent is left unchanged.
                item.Cells.NoEventRemove(_parent);
            }

            return base.Remove(item);

        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObjectCollection{T}"]/Method[@name="RemoveAt|System.Int32"]/*' />
        public override void RemoveAt(int index)
        {
            // The item is read before it is removed so that it can still be unlinked.
            MedicalViewerSynchronizationObject obj = this[index];
            if (_parent != null)
            {
                obj.Cells.NoEventRemove(_parent);
            }
            base.RemoveAt(index);
        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObjectCollection{T}"]/Method[@name="Add|MedicalViewerSynchronizationObject"]/*' />
        public override void Add(MedicalViewerSynchronizationObject item)
        {
            // Linking happens inside AddCellToObject before the base add runs. A duplicate type
            // raises a general Exception that names the type.
            if (AddCellToObject(item))
                base.Add(item);
            else
                throw(new Exception(
                    string.Format("A Synchronization Object of type \" {0} \" Is already added to this cell", item.Type))
                    ); 

        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObjectCollection{T}"]/Method[@name="Insert|System.Int32|MedicalViewerSynchronizationObject"]/*' />
        public override void Insert(int index, MedicalViewerSynchronizationObject item)
        {
            if (AddCellToObject(item))
                base.Insert(index, item);
            else
                throw(new Exception(
                    string.Format("A Synchronization Object of type \" {0} \" Is already added to this cell", item.Type))
                    );
        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObjectCollection{T}"]/Method[@name="Clear"]/*' />
        public override void Clear()
        {
            // Goes from the back through RemoveAt so that each removal unlinks its cell and the
            // remaining indices do not shift under the loop.
            for (int i = Count - 1; i >= 0; i--)
            {
                this.RemoveAt(i);
            }
        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObjectCollection{T}"]/Method[@name="AddRange|System.Collections.Generic.ICollection{MedicalViewerSynchronizationObject}"]/*' />
        public override void AddRange(ICollection<MedicalViewerSynchronizationObject> objectArray)
        {
            // Each item goes through Add. A duplicate part-way through throws and leaves the
            // earlier items added and linked.
            foreach (MedicalViewerSynchronizationObject obj in objectArray)
            {
                this.Add(obj);
            }
        }
    }
}

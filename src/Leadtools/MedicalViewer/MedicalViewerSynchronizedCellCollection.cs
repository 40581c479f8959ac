/*
 * Holds the cells that belong to one synchronization object, mirroring the per-cell object
 * collection. Each Add, Insert or Remove also updates the cell's own list of objects, so both
 * sides agree. A cell may join only if it has no object of this object's action type yet. The
 * NoEvent methods change only this list and are what the counterpart collection calls, which
 * prevents mutual recursion. Nothing here calls Synchronize on an added cell or sets the object's
 * Parent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Leadtools;

namespace Leadtools.MedicalViewer
{
    /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizedCellCollection{T}"]/*' />
    public class MedicalViewerSynchronizedCellCollection<T> : MedicalViewerCollection<MedicalViewerBaseCell>
        where T : MedicalViewerBaseCell
    {
        private MedicalViewerSynchronizationObject _object;

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizedCellCollection{T}"]/Property[@name="Parent"]/*' />
        public MedicalViewerSynchronizationObject Parent
        {
            get
            {
                return _object;
            }
        }

        private void RemoveObjectFromCell(MedicalViewerBaseCell item)
        {
            if (_object != null)
            {
                item.Synchronization._objects.NoEventRemove(_object);
            }
        }

        /// <summary>
        /// Returns false only when an owner object is set and the cell already holds an object of
        /// that type. With no owner set, every cell is accepted and nothing is linked.
        /// </summary>
        private bool AddObjectToCell(MedicalViewerBaseCell item)
        {
            if (_object != null && item.Synchronization._objects.IsSynchronized(_object.Type))
            {
                return false;
            }

            if (_object != null)
            {
                item.Synchronization._objects.NoEventAdd(_object);
            }
            return true;
        }

        internal void SetCollectionParent(MedicalViewerSynchronizationObject @object)
        {
            _object = @object;
        }

        internal void NoEventRemove(MedicalViewerBaseCell item)
        {
            base.Remove(item);
        }

        internal void NoEventAdd(MedicalViewerBaseCell item)
        {
            base.Add(item);
        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizedCellCollection{T}"]/Method[@name="Remove|MedicalViewerBaseCell"]/*' />
        public override bool Remove(MedicalViewerBaseCell item)
        {
            if (_object != null)
            {
                item.Synchronization._objects.NoEventRemove(_object);
            }

            return base.Remove(item);
        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizedCellCollection{T}"]/Method[@name="RemoveAt|System.Int32"]/*' />
        public override void RemoveAt(int index)
        {
            MedicalViewerBaseCell baseCell = this[index];
            if (_object != null)
            {
                // The cell is read before removal so that the reverse link can be dropped before
                // the base removes it.
                baseCell.Synchronization._objects.NoEventRemove(_object);
            }

            base.RemoveAt(index);
        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizedCellCollection{T}"]/Method[@name="Add|MedicalViewerBaseCell"]/*' />
        public override void Add(MedicalViewerBaseCell item)
        {
            // AddObjectToCell returns false only when _object is non-null, so the _object.Type in
            // the error message cannot be reached through a null owner.
            if (AddObjectToCell(item))
                base.Add(item);
            else
                throw(new Exception(
                    string.Format(
                        @"The cell is already synchronized to "" {0} "" ", _object.Type)
                        ));
        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizedCellCollection{T}"]/Method[@name="Insert|System.Int32|MedicalViewerBaseCell"]/*' />
        public override void Insert(int index, MedicalViewerBaseCell item)
        {
            if (AddObjectToCell(item))
                base.Insert(index, item);
            else
                throw (new Exception(
                    string.Format(
                        @"The cell is already synchronized to "" {0} "" ", _object.Type)
                        ));
        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizedCellCollection{T}"]/Method[@name="Clear"]/*' />
        public override void Clear()
        {
            // Runs from the back through RemoveAt so that each cell is unlinked and the loop
            // indices stay valid.
            for (int i = Count - 1; i >= 0; i--)
            {
                RemoveAt(i);
            }
        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizedCellCollection{T}"]/Method[@name="AddRange|System.Collections.Generic.ICollection{MedicalViewerBaseCell}"]/*' />
        public override void AddRange(ICollection<MedicalViewerBaseCell> cellArray)
        {
            // Each cell goes through Add. A cell that is already synchronized throws part-way
            // through, and the cells before it stay added.
            foreach (MedicalViewerBaseCell baseCell in cellArray)
            {
                Add(baseCell);
            }
        }
    }
}

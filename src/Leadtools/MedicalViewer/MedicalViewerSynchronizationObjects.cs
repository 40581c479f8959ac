/*
 * Defines the abstract synchronization object, which gathers cells around one parent cell for a
 * single action type, and its stack implementation. Subclasses supply DoSynchronize and
 * DoUnSynchronize to attach and detach behaviour on each cell. The internal Synchronize and
 * UnSynchronize calls forward to them. Setting Mode to Automatic aligns every member cell with the
 * parent through a native call. The stack object listens for active sub-cell changes on each cell
 * and aligns all the other cells to the one that changed.
 */
using System;
using System.Collections.Generic;
using Leadtools;

namespace Leadtools.MedicalViewer
{
    /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObject"]/*' />
    public abstract class MedicalViewerSynchronizationObject
    {
        private MedicalViewerSynchronizationType _mode;
        private MedicalViewerSynchronizedCellCollection<MedicalViewerBaseCell> _cells;
        private MedicalViewerActionType _type;
        /// <summary>
        /// Internal so that the owning cell collection can set it directly. It stays null until the
        /// object is added to a cell.
        /// </summary>
        internal MedicalViewerBaseCell _parent;

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObject"]/Method[@name="DoSynchronize|MedicalViewerBaseCell"]/*' />
        protected abstract void DoSynchronize(MedicalViewerBaseCell baseCell);
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObject"]/Method[@name="DoUnSynchronize|MedicalViewerBaseCell"]/*' />
        protected abstract void DoUnSynchronize(MedicalViewerBaseCell baseCell);

        private unsafe void Synchronize()
        {
            // Alignment runs only in Automatic mode, and it needs _parent and every member cell to
            // have a window handle. The handles are passed to the native call as raw window
            // pointers.
            if (_mode == MedicalViewerSynchronizationType.Automatic)
            {
                foreach (MedicalViewerBaseCell baseCell in _cells)
                {
                    NativeMethods.AlignCellWithThis((HWND__*)baseCell.Handle.ToPointer(), (HWND__*)_parent.Handle.ToPointer());

                }
            }
        }

        internal void Synchronize(MedicalViewerBaseCell baseCell)
        {
            this.DoSynchronize(baseCell);
        }

        internal void UnSynchronize(MedicalViewerBaseCell baseCell)
        {
            this.DoUnSynchronize(baseCell);
        }

        /// <summary>
        /// Clears the parent and swaps in a new, empty cell collection linked back to this object.
        /// The cells held before are dropped without being unlinked from their own object lists.
        /// </summary>
        private void InitializeAction()
        {
            _parent = null;

            _cells = new MedicalViewerSynchronizedCellCollection<MedicalViewerBaseCell>();
            _cells.SetCollectionParent(this);
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObject"]/Constructor[@name="MedicalViewerActionType"]/*' />
        public MedicalViewerSynchronizationObject(MedicalViewerActionType type)
        {
            _type = type;

            _parent = null;

            _cells = new MedicalViewerSynchronizedCellCollection<MedicalViewerBaseCell>();
            // Linking the cell collection back to this object means that adding a cell to Cells
            // also registers this object in that cell's own synchronization list.
            _cells.SetCollectionParent(this);
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObject"]/Constructor[@name="X"]/*' />
        public MedicalViewerSynchronizationObject()
        {
            // With no type given, the object defaults to Stack.
            _type = MedicalViewerActionType.Stack;
            _parent = null;
            _cells = new MedicalViewerSynchronizedCellCollection<MedicalViewerBaseCell>();
            _cells.SetCollectionParent(this);
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObject"]/Property[@name="Mode"]/*' />
        public MedicalViewerSynchronizationType Mode
        {
            get { return _mode; }
            set
            {
                // Acts only on a real change of value. Of the possible modes, only switching to
                // Automatic triggers alignment, and switching away does not undo it.
                if (_mode != value)
                {
                    _mode = value;

                    switch (value)
                    {
                        case MedicalViewerSynchronizationType.Automatic:
                            {
                                Synchronize();
                                break;
                            }
                    }
                }
            }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObject"]/Property[@name="Type"]/*' />
        public MedicalViewerActionType Type
        {
            get { return _type; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObject"]/Property[@name="Parent"]/*' />
        public MedicalViewerBaseCell Parent
        {
            get { return _parent; }
            // The setter is internal; the object collection assigns it when this object is added
            // to a cell.
            internal set { _parent = value; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSynchronizationObject"]/Property[@name="Cells"]/*' />
        public MedicalViewerSynchronizedCellCollection<MedicalViewerBaseCell> Cells
        {
            get { return _cells; }
        }
    }

    /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerStackSynchronizationObject"]/*' />
    public class MedicalViewerStackSynchronizationObject : MedicalViewerSynchronizationObject
    {
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerStackSynchronizationObject"]/Constructor[@name="X"]/*' />
        public MedicalViewerStackSynchronizationObject()
            :
            base(MedicalViewerActionType.Stack)

        {
        }

        /// <summary>
        /// The sender must be a MedicalViewerBaseCell, or the cast throws. Each other member cell
        /// has its handler detached, is aligned to the sender, and then has the handler attached
        /// again, so any sub-cell change the alignment causes there does not run this handler for
        /// that cell. For example, with cells A, B and C and a change in B, A and C are aligned to
        /// B and B is skipped by reference.
        /// </summary>
        private void SubCellChanged(object sender, MedicalViewerActiveSubCellChangedEventArgs e)
        {
            MedicalViewerBaseCell senderCell = (MedicalViewerBaseCell)sender;

            foreach (MedicalViewerBaseCell cell in base.Cells)
            {
                if (senderCell != cell)
                {
                    DoUnSynchronize(cell);

                    unsafe
                    {
                        NativeMethods.AlignCellWithThis((HWND__*)cell.Handle.ToPointer(), (HWND__*)senderCell.Handle.ToPointer());

                    }

                    DoSynchronize(cell);
                }
            }

        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerStackSynchronizationObject"]/Method[@name="DoSynchronize|MedicalViewerBaseCell"]/*' />
        protected override void DoSynchronize(MedicalViewerBaseCell baseCell)
        {
            // Subscribing this handler is the whole of stack synchronization: cells without it are
            // not followed when another cell changes.
            baseCell.AddActiveSubCellChanged(SubCellChanged);
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerStackSynchronizationObject"]/Method[@name="DoUnSynchronize|MedicalViewerBaseCell"]/*' />
        protected override void DoUnSynchronize(MedicalViewerBaseCell baseCell)
        {
            baseCell.RemoveActiveSubCellChanged(SubCellChanged);
        }
    }
}

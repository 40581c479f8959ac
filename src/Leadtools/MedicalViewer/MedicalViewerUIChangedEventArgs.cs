using System;
#if !LEADTOOLS_V20_OR_LATER
using System.Windows.Forms;
#endif // !LEADTOOLS_V20_OR_LATER

using Leadtools;
namespace Leadtools.MedicalViewer
{
    /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerUIChangedEventArgs"]/*' />
    public class MedicalViewerUIChangedEventArgs : EventArgs
    {
        private int _cellIndex;
        private int _subCellIndex;
        private int _x;
        private int _y;
        private MedicalViewerActionType _actionType;
        private MedicalViewerActionStatus _status;

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerUIChangedEventArgs"]/Constructor[@name="MedicalViewerActionType|System.Int32|System.Int32|System.Int32|System.Int32|MedicalViewerActionStatus"]/*' />
        public MedicalViewerUIChangedEventArgs(MedicalViewerActionType action,
                                               int cellIndex, //The Cell index that triggered the event
                                               int subCellIndex, //The SubCell index that triggered the event
                                               int x, //relative to cell
                                               int y, //relative to cell
                                               MedicalViewerActionStatus status
            )
        {
            _cellIndex = cellIndex;
            _subCellIndex = subCellIndex;
            _x = x;
            _y = y;
            _status = status;
            _actionType = action;
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerUIChangedEventArgs"]/Property[@name="CellIndex"]/*' />
        public int CellIndex
        {
            get { return _cellIndex; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerUIChangedEventArgs"]/Property[@name="SubCellIndex"]/*' />
        public int SubCellIndex
        {
            get { return _subCellIndex; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerUIChangedEventArgs"]/Property[@name="X"]/*' />
        public int X
        {
            get { return _x; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerUIChangedEventArgs"]/Property[@name="Y"]/*' />
        public int Y
        {
            get { return _y; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerUIChangedEventArgs"]/Property[@name="ActionType"]/*' />
        public MedicalViewerActionType ActionType
        {
            get { return _actionType; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerUIChangedEventArgs"]/Property[@name="ActionState"]/*' />
        public MedicalViewerActionStatus ActionState
        {
            get { return _status; }
        }
    }
}

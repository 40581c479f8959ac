using System;
#if !LEADTOOLS_V20_OR_LATER
#endif // !LEADTOOLS_V20_OR_LATER
using Leadtools;

using Leadtools.Annotations.Engine;


namespace Leadtools.MedicalViewer
{
    /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerDrawingAnnotationsEventArgs"]/*' />
    public  class MedicalViewerDrawingAnnotationsEventArgs : EventArgs
    {
        private int _subCellIndex;
        private AnnContainer _container;
        private AnnObject _object;
        private MedicalViewerActionType _type;


        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerDrawingAnnotationsEventArgs"]/Constructor[@name="System.Int32|Leadtools.Annotations.Engine.AnnObject|MedicalViewerActionType|Leadtools.Annotations.Engine.AnnContainer"]/*' />
        public MedicalViewerDrawingAnnotationsEventArgs(int subCellIndex,
                                                        AnnObject annObject,
                                                        MedicalViewerActionType type,
                                                        AnnContainer  container)
        {
            _subCellIndex = subCellIndex;
            _object = annObject;
            _type = type;
            _container = container;
        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerDrawingAnnotationsEventArgs"]/Property[@name="SubCellIndex"]/*' />
        public int SubCellIndex
        {
            get { return _subCellIndex; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerDrawingAnnotationsEventArgs"]/Property[@name="Container"]/*' />
        public AnnContainer Container
        {
            get { return _container; }
        }


        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerDrawingAnnotationsEventArgs"]/Property[@name="Object"]/*' />
        public AnnObject Object
        {
            get { return _object; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerDrawingAnnotationsEventArgs"]/Property[@name="Type"]/*' />
        public MedicalViewerActionType Type
        {
            get { return _type; }
        }
    }
}

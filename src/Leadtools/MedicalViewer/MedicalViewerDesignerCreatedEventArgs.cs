/*
 * Carries the details of a newly created annotation designer as an event payload: the kind of
 * designer, the designer itself, the sub-cell index it works in, and the annotation container and
 * object it applies to. The constructor sets all five values and they are exposed only through
 * read-only properties, so handlers can inspect them but none can change what a later handler
 * receives. No argument is checked, so null references and any index value, including negative
 * ones, are stored and returned unchanged.
 */
using System;

using Leadtools;
using Leadtools.Annotations.Automation;
using Leadtools.Annotations.Designers;
using Leadtools.Annotations.Engine;

namespace Leadtools.MedicalViewer
{
    /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerDesignerCreatedEventArgs"]/*' />
   public class MedicalViewerDesignerCreatedEventArgs : EventArgs
    {

        /// <summary>
        /// These backing fields are assigned only in the constructor, which keeps each instance
        /// unchanged after creation.
        /// </summary>
        private int _subCellIndex;
        private AnnDesigner _designer;
        private MedicalViewerDesignerType _type;
        private AnnContainer _container;
        private AnnObject _object;

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerDesignerCreatedEventArgs"]/Constructor[@name="MedicalViewerDesignerType|Leadtools.Annotations.Designers.AnnDesigner|System.Int32|Leadtools.Annotations.Engine.AnnContainer|Leadtools.Annotations.Engine.AnnObject"]/*' />
        public MedicalViewerDesignerCreatedEventArgs(MedicalViewerDesignerType type,
                                                     AnnDesigner designer,
                                                     int subCellIndex,
                                                     AnnContainer container,
                                                     AnnObject annObject)
        {
            // The parameters arrive in the order type, designer, index, container, object, which
            // is not the order the fields are declared in. Callers must follow the constructor
            // signature rather than the field layout.
            _type = type;
            _designer = designer;
            _subCellIndex = subCellIndex;
            _container = container;
            _object = annObject;
           
            
        }
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerDesignerCreatedEventArgs"]/Property[@name="SubCellIndex"]/*' />
        public int SubCellIndex
        {
            get { return _subCellIndex; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerDesignerCreatedEventArgs"]/Property[@name="Designer"]/*' />
        public AnnDesigner Designer
        {
            get { return _designer; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerDesignerCreatedEventArgs"]/Property[@name="Type"]/*' />
        public MedicalViewerDesignerType Type
        {
            get { return _type; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerDesignerCreatedEventArgs"]/Property[@name="Container"]/*' />
        public AnnContainer Container
        {
            get { return _container; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerDesignerCreatedEventArgs"]/Property[@name="Object"]/*' />
        public AnnObject Object
        {
            get { return _object; }
        }



    }
}

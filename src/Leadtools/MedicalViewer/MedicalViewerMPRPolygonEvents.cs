using System;
using System.Windows.Forms;
#if !LEADTOOLS_V20_OR_LATER
#endif // !LEADTOOLS_V20_OR_LATER
using Leadtools;

namespace Leadtools.MedicalViewer
{
    /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerMPRPolygonClickedEventsArgs"]/*' />
    public class MedicalViewerMPRPolygonClickedEventsArgs:MouseEventArgs
    {
        private MedicalViewerMPRPolygon _polygon;
        private int _index;
        private MedicalViewerMPRPolygonHitTest _type;

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerMPRPolygonClickedEventsArgs"]/Constructor[@name="MedicalViewerMPRPolygon|System.Int32|MedicalViewerMPRPolygonHitTest|System.Windows.Forms.MouseButtons|System.Int32|System.Int32|System.Int32|System.Int32"]/*' />
        public MedicalViewerMPRPolygonClickedEventsArgs(MedicalViewerMPRPolygon polygon, int index, 
                                                        MedicalViewerMPRPolygonHitTest type, MouseButtons button, 
                                                        int clicks, int x, int y, int delta)
            :base(button,clicks,x,y,delta)
        {
            _polygon = polygon;
            _index = index;
            _type = type;
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerMPRPolygonClickedEventsArgs"]/Property[@name="Polygon"]/*' />
        public MedicalViewerMPRPolygon Polygon
        {
            get { return _polygon; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerMPRPolygonClickedEventsArgs"]/Property[@name="Index"]/*' />
        public int Index
        {
            get { return _index; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerMPRPolygonClickedEventsArgs"]/Property[@name="Type"]/*' />
        public MedicalViewerMPRPolygonHitTest Type
        {
            get { return _type; }
        }
    }

    /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerMPRPolygonEventsArgs"]/*' />
    public class MedicalViewerMPRPolygonEventsArgs:EventArgs
    {
        private MedicalViewerMPRPolygon _polygon;


        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerMPRPolygonEventsArgs"]/Constructor[@name="MedicalViewerMPRPolygon"]/*' />
        public MedicalViewerMPRPolygonEventsArgs(MedicalViewerMPRPolygon polygon)
        {
            _polygon = polygon;
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerMPRPolygonEventsArgs"]/Property[@name="Polygon"]/*' />
        public MedicalViewerMPRPolygon Polygon
        {
            get { return _polygon; }
        }
    }
}

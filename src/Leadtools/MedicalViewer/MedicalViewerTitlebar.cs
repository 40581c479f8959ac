/*
 * Holds the title-bar state for one cell: its visibility, eight icons created up front, and
 * read-only colour settings. Setting Visible always stores the value. Once _parent is assigned, it
 * also shows or hides the cell's title bar through a native container call; before that, the value
 * is only recorded.
 */
using System;
using Leadtools;
using System.Drawing;

namespace Leadtools.MedicalViewer
{
    /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerTitlebar"]/*' />
    public class MedicalViewerTitlebar
    {
        private bool _visible;
        private Color _color;
        private bool _useCustomColor;

        private MedicalViewerIcon[] _icons;

        internal MedicalViewerBaseCell _parent;

        /// <exclude/>
        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerTitlebar"]/Constructor[@name="X"]/*' />
        public MedicalViewerTitlebar()
        {
            // The icon count is fixed at eight, and each icon receives this title bar and its
            // index, 0 to 7.
            _icons = new MedicalViewerIcon[8];

            for (int i = 0; i < _icons.Length; ++i)
            {
                _icons[i] = new MedicalViewerIcon(this, i);
            }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerTitlebar"]/Property[@name="Visible"]/*' />
        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;

                if (_parent != null)
                {
                    unsafe
                    {
                        // The flag is passed to the native call as 1 for true and 0 for false.
                        NativeMethods.L_DispContainerShowTitlebar((HWND__*)_parent.Handle.ToPointer(), (value ? 1u : 0u), ReturnedMapFlags.DONTMAP);
                    }
                }
            }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerTitlebar"]/Property[@name="UseCustomColor"]/*' />
        public bool UseCustomColor
        {
            get { return _useCustomColor; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerTitlebar"]/Property[@name="Color"]/*' />
        public Color Color
        {
            get { return _color; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerTitlebar"]/Property[@name="Icons"]/*' />
        public MedicalViewerIcon[] Icons
        {
            get { return _icons; }
        }
    }
}

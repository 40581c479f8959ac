/*
 * Carries the kind of MPR request raised by an event. Unlike the read-only payloads beside it, its
 * single value can be reassigned after construction.
 */
using System;
using Leadtools;

namespace Leadtools.MedicalViewer
{
    /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerMPRRequestedEventArgs"]/*' />
    public class MedicalViewerMPRRequestedEventArgs : EventArgs
    {
        private MedicalViewerMPRRequestType _MPRRequested;

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerMPRRequestedEventArgs"]/Constructor[@name="MedicalViewerMPRRequestType"]/*' />
        public MedicalViewerMPRRequestedEventArgs(MedicalViewerMPRRequestType MPRRequested)
        {
            _MPRRequested = MPRRequested;
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerMPRRequestedEventArgs"]/Property[@name="RequestType"]/*' />
        public MedicalViewerMPRRequestType RequestType
        {
            get { return _MPRRequested; }
            // The setter lets a handler overwrite the request type on the instance that the sender
            // and any later handlers also hold.
            set { _MPRRequested = value; }
        }
    }
}

/*
 * Declares the blittable thunk structs that the native medical viewer engine holds for the managed
 * viewer, each cell kind and the annotation stream redirect. Each struct has a single receiver
 * pointer. NativeMethods fills it in its Wrap helpers with the address of a GCHandle to the
 * managed object, and its callbacks turn that address back into the object. Release, where
 * present, pins the struct and passes its address to the matching NativeMethods Destroy helper,
 * which frees the handle and sets receiver to null. Sequential layout keeps receiver at offset
 * zero, so those helpers can read it through their wrapper casts.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable 1591

namespace Leadtools.MedicalViewer
{
    /****************************************************************/
    /* MedicalViewer Classes                                        */
    /****************************************************************/


    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct MedicalViewerThunk
    {
        /// <summary>
        /// GCHandle of the managed viewer, kept as a raw pointer so the engine can carry it as the
        /// user data of the viewer callbacks.
        /// </summary>
        public void* receiver;
    }

    /****************************************************************/
    /* AnnStreamRedirect Classes                                    */
    /****************************************************************/


    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct AnnStreamRedirectThunk
    {
        public void Release()
        {

            unsafe
            {
                // Pinning this gives a stable address for the native call. Release acts on this
                // instance only, so a copy of the struct keeps its old receiver pointer after the
                // handle is freed.
                fixed (AnnStreamRedirectThunk* pThunk = &this)
                {
                    // Frees the handle to the AnnStreamRedirects object through the wrapper layout
                    // and leaves receiver null.
                    NativeMethods.AnnStreamRedirectThunk_Destroy(pThunk);
                }
            }
        }

        /// <summary>
        /// Address of the GCHandle to the AnnStreamRedirects object, written by
        /// AnnStreamRedirectThunk_Wrap; null after Release.
        /// </summary>
        public void* receiver;
    }

    /****************************************************************/
    /* MedicalViewerBaseCell Classes                                */
    /****************************************************************/


    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct MedicalViewerBaseCellThunk
    {
        public void Release()
        {

            unsafe
            {
                fixed (MedicalViewerBaseCellThunk* pThunk = &this)
                {
                    // Frees the handle to the base cell and clears receiver; the struct must be
                    // wrapped again before callbacks can reach a cell.
                    NativeMethods.MedicalViewerBaseCellThunk_Destroy(pThunk);
                }
            }
        }

        /// <summary>
        /// Handle address for a MedicalViewerBaseCell, written by MedicalViewerBaseCellThunk_Wrap.
        /// </summary>
        public void* receiver;
    }

    /****************************************************************/
    /* MedicalViewerCell Classes                                    */
    /****************************************************************/


    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct MedicalViewerCellThunk
    {
        public void Release()
        {

            unsafe
            {
                fixed (MedicalViewerCellThunk* pThunk = &this)
                {
                    // Goes through the cell free helper, which in turn uses the base cell free
                    // path.
                    NativeMethods.MedicalViewerCellThunk_Destroy(pThunk);
                }
            }
        }

        /// <summary>
        /// Handle address for a MedicalViewerCell; null after Release.
        /// </summary>
        public void* receiver;
    }


    /****************************************************************/
    /* MedicalViewerMPRCell Classes                                 */
    /****************************************************************/


    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct MedicalViewerMPRCellThunk
    {
        public void Release()
        {

            unsafe
            {
                fixed (MedicalViewerMPRCellThunk* pThunk = &this)
                {
                    // Frees the handle to the MPR cell through the shared base cell free path.
                    NativeMethods.MedicalViewerMPRCellThunk_Destroy(pThunk);
                }
            }
        }

        /// <summary>
        /// Handle address for a MedicalViewerMPRCell; the MPR callbacks cast its target to that
        /// type.
        /// </summary>
        public void* receiver;
    }


    /****************************************************************/
    /* MedicalViewerMultiCell Classes                               */
    /****************************************************************/


    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct MedicalViewerMultiCellThunk
    {
        public void Release()
        {

            unsafe
            {
                fixed (MedicalViewerMultiCellThunk* pThunk = &this)
                {
                    // Frees the handle to the multi cell through the shared base cell free path.
                    NativeMethods.MedicalViewerMultiCellThunk_Destroy(pThunk);
                }
            }
        }

        /// <summary>
        /// Handle address for a MedicalViewerMultiCell, written by
        /// MedicalViewerMultiCellThunk_Wrap.
        /// </summary>
        public void* receiver;
    }
}

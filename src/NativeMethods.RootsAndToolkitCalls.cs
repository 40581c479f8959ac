using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using Leadtools.MedicalViewer;
using Leadtools.Annotations.Engine;
using Leadtools.Internal;
using Leadtools.Kernel.Annotations;

internal partial class NativeMethods {
        /// <summary>
        /// Reads the handle value that InitCellRoot stored, frees the GCHandle so the cell can be
        /// collected, then zeroes the slot so the root no longer holds the old value. The root must
        /// have been filled by InitCellRoot and not freed since. DebuggerStepThrough makes the
        /// debugger step over this body.
        /// </summary>
        [SecurityCriticalAttribute()]
        [DebuggerStepThroughAttribute()]
        internal static unsafe void FreeCellRoot(CellRoot* root) { GCHandle handle = (GCHandle)new IntPtr(*(int*)(root)); handle.Free(); *(int*)(root) = 0; }
        /// <summary>
        /// Allocates a normal GCHandle for the multi-cell and stores the handle's pointer value as
        /// an int in the receiver's first four bytes. It returns the same pointer so the call can
        /// be used inline. Nothing here frees the handle; it stays allocated until a Free routine
        /// reads and frees those four bytes.
        /// </summary>
        internal static unsafe NativeReceivers.MultiCellReceiver* InitMultiCellReceiver(NativeReceivers.MultiCellReceiver* root, MedicalViewerMultiCell receiver) { IntPtr handle = (IntPtr)GCHandle.Alloc(receiver); *(int*)(root) = (int)handle.ToPointer(); return root; }
        /// <summary>
        /// Reinterprets the receiver as a MultiCellRoot. This works only because both layouts keep the
        /// handle in their first four bytes, as InitMultiCellReceiver writes it.
        /// </summary>
        internal static unsafe MedicalViewerMultiCell GetMultiCellReceiver(NativeReceivers.MultiCellReceiver* root) { return GetMultiCell((MultiCellRoot*)(root)); }
        /// <summary>
        /// Reinterprets an opaque user-data pointer as a multi-cell receiver without any check. The
        /// pointer passed in must really point at such a receiver, for example one filled by
        /// InitMultiCellReceiver.
        /// </summary>
        internal static unsafe NativeReceivers.MultiCellReceiver* ToMultiCellUserData(void* userData) { return (NativeReceivers.MultiCellReceiver*)userData; }

        /// <summary>
        /// Frees the handle that InitMultiCellRoot stored and zeroes the four-byte slot. After
        /// this, GetMultiCell must not be called on the root until it is initialized again.
        /// </summary>
        [SecurityCriticalAttribute()]
        [DebuggerStepThroughAttribute()]
        internal static unsafe void FreeMultiCellRoot(MultiCellRoot* root) { GCHandle handle = (GCHandle)new IntPtr(*(int*)(root)); handle.Free(); *(int*)(root) = 0; }
        /// <summary>
        /// Reads the MPR cell through the MprCellRoot layout. The handle must sit in the first four bytes.
        /// </summary>
        internal static unsafe MedicalViewerMPRCell GetMprCellReceiver(NativeReceivers.MprCellReceiver* root) { return GetMprCell((MprCellRoot*)(root)); }
        /// <summary>
        /// Same unchecked cast as ToMultiCellUserData, for MPR receivers whose first four bytes
        /// GetMprCellReceiver will read as a handle.
        /// </summary>
        internal static unsafe NativeReceivers.MprCellReceiver* ToMprCellUserData(void* userData) { return (NativeReceivers.MprCellReceiver*)userData; }

        /// <summary>
        /// Frees the handle in an MprCellRoot and zeroes it, which releases the managed MPR cell to
        /// collection. GetMprCell reads the same slot, so it must be called before this.
        /// </summary>
        [SecurityCriticalAttribute()]
        [DebuggerStepThroughAttribute()]
        internal static unsafe void FreeMprCellRoot(MprCellRoot* root) { GCHandle handle = (GCHandle)new IntPtr(*(int*)(root)); handle.Free(); *(int*)(root) = 0; }
        /// <summary>
        /// Roots an AnnStreamRedirects object the same way the cell roots are made: GCHandle.Alloc,
        /// then the handle value written as an int into the first four bytes. The same root pointer
        /// is returned.
        /// </summary>
        internal static unsafe StreamRedirectsRoot* InitStreamRedirectsRoot(StreamRedirectsRoot* root, AnnStreamRedirects redirects) { IntPtr handle = (IntPtr)GCHandle.Alloc(redirects); *(int*)(root) = (int)handle.ToPointer(); return root; }
        /// <summary>
        /// Accepts any MedicalViewerBaseCell, including derived cell types. GetBaseCell casts back
        /// only to the base type, and IsMprBaseCell or IsPanoramicCell can then tell which kind it
        /// is.
        /// </summary>
        internal static unsafe BaseCellRoot* InitBaseCellRoot(BaseCellRoot* root, MedicalViewerBaseCell cell) { IntPtr handle = (IntPtr)GCHandle.Alloc(cell); *(int*)(root) = (int)handle.ToPointer(); return root; }
        /// <summary>
        /// Rebuilds the GCHandle from the stored int and returns its target. The slot is left
        /// unchanged, so the object stays rooted and the call can be repeated. The explicit cast
        /// throws InvalidCastException if the handle refers to an object that is not a base cell,
        /// such as a stream-redirect object.
        /// </summary>
        [SecuritySafeCriticalAttribute()]
        internal static unsafe MedicalViewerBaseCell GetBaseCell(BaseCellRoot* root) { GCHandle handle = (GCHandle)new IntPtr(*(int*)(root)); return (MedicalViewerBaseCell)handle.Target; }
        /// <summary>
        /// Stores a handle to a MedicalViewerCell; FreeCellRoot is the matching release.
        /// </summary>
        internal static unsafe CellRoot* InitCellRoot(CellRoot* root, MedicalViewerCell cell) { IntPtr handle = (IntPtr)GCHandle.Alloc(cell); *(int*)(root) = (int)handle.ToPointer(); return root; }
        /// <summary>
        /// Returns the cell rooted by InitCellRoot without releasing it. If InitCellRoot was given
        /// null, null comes back; a target of another type makes the cast throw.
        /// </summary>
        [SecuritySafeCriticalAttribute()]
        internal static unsafe MedicalViewerCell GetCell(CellRoot* root) { GCHandle handle = (GCHandle)new IntPtr(*(int*)(root)); return (MedicalViewerCell)handle.Target; }
        /// <summary>
        /// Pairs with FreeMultiCellRoot. The returned pointer is the same root that was passed in.
        /// </summary>
        internal static unsafe MultiCellRoot* InitMultiCellRoot(MultiCellRoot* root, MedicalViewerMultiCell cell) { IntPtr handle = (IntPtr)GCHandle.Alloc(cell); *(int*)(root) = (int)handle.ToPointer(); return root; }
        /// <summary>
        /// Also used by GetMultiCellReceiver, which passes a receiver pointer cast to
        /// MultiCellRoot*. Both depend only on the first four bytes holding the handle.
        /// </summary>
        [SecuritySafeCriticalAttribute()]
        internal static unsafe MedicalViewerMultiCell GetMultiCell(MultiCellRoot* root) { GCHandle handle = (GCHandle)new IntPtr(*(int*)(root)); return (MedicalViewerMultiCell)handle.Target; }
        /// <summary>
        /// Used directly on MprCellRoot pointers and, through GetMprCellReceiver, on receiver
        /// pointers. The cast throws if the handle refers to anything other than an MPR cell or a
        /// subclass of it.
        /// </summary>
        [SecuritySafeCriticalAttribute()]
        internal static unsafe MedicalViewerMPRCell GetMprCell(MprCellRoot* root) { GCHandle handle = (GCHandle)new IntPtr(*(int*)(root)); return (MedicalViewerMPRCell)handle.Target; }
        /// <summary>
        /// The return attribute marshals the bool as a single byte across the native boundary, as
        /// on every predicate that follows. The is test is false for null and true for MPR cells
        /// and any subclass of them.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsMprCell(MedicalViewerCell cell) { return cell is MedicalViewerMPRCell; }
        /// <summary>
        /// A plain null test; unlike the type tests, it says nothing about which kind of cell it
        /// is.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool HasBaseCell(MedicalViewerBaseCell cell) { return cell != null; }
        /// <summary>
        /// Each annotation predicate from here tests one class with is, so null gives false and an
        /// instance of a subclass gives true. If two of the tested classes are related by
        /// inheritance, more than one predicate can return true for the same object, and code that
        /// branches on them depends on the order of its tests.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsSelectionObject(AnnObject annObject) { return annObject is AnnSelectionObject; }
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsPolyRulerObject(AnnObject annObject) { return annObject is AnnPolyRulerObject; }
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsEllipseObject(AnnObject annObject) { return annObject is AnnEllipseObject; }
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsProtractorObject(AnnObject annObject) { return annObject is AnnProtractorObject; }
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsHiliteObject(AnnObject annObject) { return annObject is AnnHiliteObject; }
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsCurveObject(AnnObject annObject) { return annObject is AnnCurveObject; }
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsNoteObject(AnnObject annObject) { return annObject is AnnNoteObject; }
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsRubberStampObject(AnnObject annObject) { return annObject is AnnRubberStampObject; }
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsFreehandHotspotObject(AnnObject annObject) { return annObject is AnnFreehandHotspotObject; }
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsHotspotObject(AnnObject annObject) { return annObject is AnnHotspotObject; }
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsPointObject(AnnObject annObject) { return annObject is AnnPointObject; }
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsCrossProductObject(AnnObject annObject) { return annObject is AnnCrossProductObject; }
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsRedactionObject(AnnObject annObject) { return annObject is AnnRedactionObject; }
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsEncryptObject(AnnObject annObject) { return annObject is AnnEncryptObject; }
        /// <summary>
        /// Takes an AnnObject, while IsPolylineInstance below makes the same test on any Object.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsPolylineObject(AnnObject annObject) { return annObject is AnnPolylineObject; }
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsPointerObject(AnnObject annObject) { return annObject is AnnPointerObject; }

        /// <summary>
        /// Same test as IsMprCell but on the base cell type, so it can be applied to what
        /// GetBaseCell returns.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsMprBaseCell(MedicalViewerBaseCell cell) { return cell is MedicalViewerMPRCell; }
        /// <summary>
        /// Tests a Windows Forms Control. It is false for null and for any control that is neither
        /// the viewer nor a subclass of it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsMedicalViewer(Control control) { return control is MedicalViewer; }
        /// <summary>
        /// Takes a base cell, so it can classify what GetBaseCell returns without a cast to
        /// MedicalViewerCell first.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsPanoramicCell(MedicalViewerBaseCell cell) { return cell is MedicalViewerPanoramicCell; }
        /// <summary>
        /// Unlike IsPanoramicCell, this takes a MedicalViewerCell, matching what GetCell returns.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsParaxialCutCell(MedicalViewerCell cell) { return cell is MedicalViewerParaxialCutCell; }
        /// <summary>
        /// The null test for MedicalViewerCell, the counterpart of HasBaseCell.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool HasCell(MedicalViewerCell cell) { return cell != null; }
        /// <summary>
        /// Matches TextBox and its subclasses only. A RichTextBox, which derives from TextBoxBase
        /// rather than TextBox, gives false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsTextBox(Control control) { return control is TextBox; }
        /// <summary>
        /// Accepts any object, so a value that is not an annotation at all just gives false and
        /// needs no cast first.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsPolylineInstance(Object obj) { return obj is AnnPolylineObject; }

        /// <summary>
        /// The Win* and resource wrappers from here take a line number and a fileName pointer after
        /// their own arguments and forward both unchanged. fileName is a char pointer, so the
        /// export receives a pointer to 16-bit characters.
        /// </summary>
        internal static unsafe int L_WinDeleteDC(HDC__* hdc, 
            int line, char* fileName) {
            return LtSystemExports.L_WinDeleteDC(
                hdc, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Takes the window and the device context in that order and returns the export's int
        /// result unchanged.
        /// </summary>
        internal static unsafe int L_WinReleaseDC(HWND__* hWnd, 
            HDC__* hDC, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_WinReleaseDC(
                hWnd, 
                 hDC, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// The explicit cast retypes the export's return value as an HDC__ pointer. No null check
        /// is made, so a failed creation reaches the caller as whatever the export returned.
        /// </summary>
        internal static unsafe HDC__* L_WinCreateCompatibleDC(HDC__* hdc, 
            int line, 
            char* fileName) {
            return (HDC__*)LtSystemExports.L_WinCreateCompatibleDC(
                hdc, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Same retyping as L_WinCreateCompatibleDC; the line and fileName follow the window
        /// handle.
        /// </summary>
        internal static unsafe HDC__* L_WinGetDC(HWND__* hWnd, 
            int line, 
            char* fileName) {
            return (HDC__*)LtSystemExports.L_WinGetDC(
                hWnd, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Forwards the destination first, then the source, then uStructSize, all unchanged, and
        /// returns the export's int as is.
        /// </summary>
        internal static unsafe int L_CopyBitmap(_BITMAPHANDLE* pBitmapDst, 
            _BITMAPHANDLE* pBitmapSrc, 
            uint uStructSize) {
            return LtKrnExports.L_CopyBitmap(
                pBitmapDst, 
                 pBitmapSrc, 
                 uStructSize);
        }

        /// <summary>
        /// Both float overloads widen to double, call the double ceil and narrow the result back to
        /// float, so ceilf and the float ceil give the same result for the same input.
        /// </summary>
        internal static float ceilf(float _X) { return (float)(ceil((double) _X)); }
        internal static float ceil(float _X) { return (float)(ceil((double) _X)); }

        /// <summary>
        /// Returns the pointer without touching the memory, so the three components keep whatever
        /// bytes were already there.
        /// </summary>
        internal static unsafe D3DXVECTOR3* InitVector3(D3DXVECTOR3* vector) { return vector; }
        /// <summary>
        /// Writes x, y and z as 4-byte floats at offsets 0, 4 and 8, so the vector needs at least
        /// 12 bytes with its components in that order. For example, InitVector3(v, 1, 2, 3) puts 1f
        /// in bytes 0 to 3, 2f in bytes 4 to 7 and 3f in bytes 8 to 11, then returns v.
        /// </summary>
        internal static unsafe D3DXVECTOR3* InitVector3(D3DXVECTOR3* vector, float x, float y, float z) { *(float*)(vector) = x; *(float*)((unchecked((nint) vector) + 4)) = y; *(float*)((unchecked((nint) vector) + 8)) = z; return vector; }

        /// <summary>
        /// Passes the list handle straight through and returns the export's int. The wrapper keeps
        /// no record of the list.
        /// </summary>
        internal static unsafe int L_DestroyBitmapList(HBITMAPLIST__* hList) {
            return LtKrnExports.L_DestroyBitmapList(hList);
        }

        /// <summary>
        /// Forwards the list, the unsigned item index and the bitmap pointer in that order.
        /// </summary>
        internal static unsafe int L_RemoveBitmapListItem(HBITMAPLIST__* hList, 
            uint uIndex, 
            _BITMAPHANDLE* pBitmap) {
            return LtKrnExports.L_RemoveBitmapListItem(
                hList, 
                 uIndex, 
                 pBitmap);
        }

        /// <summary>
        /// Same argument order as L_CopyBitmap, destination before source, but calls the export's
        /// handle-copy entry point instead.
        /// </summary>
        internal static unsafe int L_CopyBitmapHandle(_BITMAPHANDLE* pBitmapDst, 
            _BITMAPHANDLE* pBitmapSrc, 
            uint uStructSize) {
            return LtKrnExports.L_CopyBitmapHandle(
                pBitmapDst, 
                 pBitmapSrc, 
                 uStructSize);
        }

        /// <summary>
        /// The out parameter is cast from HBITMAPLIST__** to void** to match the export's untyped
        /// pointer-to-pointer. The cast changes only the static type, not the address, so anything
        /// the export writes there lands in the caller's variable.
        /// </summary>
        internal static unsafe int L_CopyBitmapListItems(HBITMAPLIST__** phList, 
            HBITMAPLIST__* hList, 
            uint uIndex, 
            uint uCount) {
            return LtKrnExports.L_CopyBitmapListItems(
                (void**)phList, 
                 hList, 
                 uIndex, 
                 uCount);
        }

        /// <summary>
        /// The annotation setters from here take the object as an untyped void pointer plus a
        /// uFlags value, and forward both unchanged along with the setting.
        /// </summary>
        internal static unsafe int L_AnnSetBitmapDpiY(void* hObject, 
            double dDpiY, 
            uint uFlags) {
            return LtAnnExports.L_AnnSetBitmapDpiY(
                hObject, 
                 dDpiY, 
                 uFlags);
        }

        internal static unsafe int L_AnnSetBitmapDpiX(void* hObject, 
            double dDpiX, 
            uint uFlags) {
            return LtAnnExports.L_AnnSetBitmapDpiX(
                hObject, 
                 dDpiX, 
                 uFlags);
        }

        /// <summary>
        /// The colour is passed as a uint exactly as the caller built it; no conversion happens
        /// here.
        /// </summary>
        internal static unsafe int L_AnnSetBackColor(void* hObject, 
            uint crBack, 
            uint uFlags) {
            return LtAnnExports.L_AnnSetBackColor(
                hObject, 
                 crBack, 
                 uFlags);
        }

        /// <summary>
        /// The alpha value is an int and is not clamped to any range before it is forwarded.
        /// </summary>
        internal static unsafe int L_AnnSetFillMode(void* hObject, 
            uint uFillMode, 
            int nAlpha, 
            uint uFlags) {
            return LtAnnExports.L_AnnSetFillMode(
                hObject, 
                 uFillMode, 
                 nAlpha, 
                 uFlags);
        }

        /// <summary>
        /// Takes an int rather than a bool for the setting, so it reaches the export as a full
        /// 32-bit value.
        /// </summary>
        internal static unsafe int L_AnnSetTextFixedSize(void* hObject, 
            int bTextFixedSize, 
            uint uFlags) {
            return LtAnnExports.L_AnnSetTextFixedSize(
                hObject, 
                 bTextFixedSize, 
                 uFlags);
        }

        /// <summary>
        /// Same int-as-setting pattern as L_AnnSetTextFixedSize.
        /// </summary>
        internal static unsafe int L_AnnSetLineFixedWidth(void* hObject, 
            int bLineFixedWidth, 
            uint uFlags) {
            return LtAnnExports.L_AnnSetLineFixedWidth(
                hObject, 
                 bLineFixedWidth, 
                 uFlags);
        }

        /// <summary>
        /// The line width is a double; no rounding or range check is applied.
        /// </summary>
        internal static unsafe int L_AnnSetLineWidth(void* hObject, 
            double dLineWidth, 
            uint uFlags) {
            return LtAnnExports.L_AnnSetLineWidth(
                hObject, 
                 dLineWidth, 
                 uFlags);
        }

        /// <summary>
        /// The export writes the object type through puObjectType, which must point at writable
        /// storage. The int return is a separate value from the type.
        /// </summary>
        internal static unsafe int L_AnnGetType(void* hObject, 
            uint* puObjectType) {
            return LtAnnExports.L_AnnGetType(
                hObject, 
                 puObjectType);
        }

        /// <summary>
        /// Returns nothing, so unlike the creation wrappers there is no result to check. The
        /// RESOURCE_TYPE, the handle, the line and the fileName go to the export in that order.
        /// </summary>
        internal static unsafe void L_ResourceAdd(RESOURCE_TYPE type, 
            void* handle, 
            int line, 
            char* fileName) {
            LtSystemExports.L_ResourceAdd(
                type, 
                 handle, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Takes no arguments and returns the export's value on each call. Nothing is cached here,
        /// so X and Y are read separately.
        /// </summary>
        internal static int L_GetScreenDpiX() {
            return LtSystemExports.L_GetScreenDpiX();
        }

        internal static int L_GetScreenDpiY() {
            return LtSystemExports.L_GetScreenDpiY();
        }

        /// <summary>
        /// Returns the export's pointer result, while L_MemoryMove below returns nothing. count is
        /// a uint, so a caller holding an int length must convert it.
        /// </summary>
        internal static unsafe void* L_MemoryCopy(void* dest, 
            void* src, 
            uint count) {
            return LtSystemExports.L_MemoryCopy(
                dest, 
                 src, 
                 count);
        }

        internal static unsafe void L_MemoryMove(void* dest, 
            void* src, 
            uint count) {
            LtSystemExports.L_MemoryMove(
                dest, 
                 src, 
                 count);
        }

        /// <summary>
        /// Returns the export's int comparison result unchanged; L_MemoryCompareI below has the
        /// same shape.
        /// </summary>
        internal static unsafe int L_MemoryCompare(void* dest, 
            void* src, 
            uint count) {
            return LtSystemExports.L_MemoryCompare(
                dest, 
                 src, 
                 count);
        }

        internal static unsafe int L_MemoryCompareI(void* dest, 
            void* src, 
            uint count) {
            return LtSystemExports.L_MemoryCompareI(
                dest, 
                 src, 
                 count);
        }

        /// <summary>
        /// The fill value c is an int and is forwarded as is.
        /// </summary>
        internal static unsafe void L_MemorySet(void* dest, 
            int c, 
            uint count) {
            LtSystemExports.L_MemorySet(
                dest, 
                 c, 
                 count);
        }

        /// <summary>
        /// The search happens in the export; this wrapper returns its pointer without inspecting
        /// it.
        /// </summary>
        internal static unsafe void* L_MemoryChr(void* buf, 
            int c, 
            uint count) {
            return LtSystemExports.L_MemoryChr(
                buf, 
                 c, 
                 count);
        }

        /// <summary>
        /// num and size are forwarded separately rather than multiplied here, so any product of the
        /// two is computed by the export.
        /// </summary>
        internal static unsafe void* L_GlobalAlloc(uint num, 
            uint size, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_GlobalAlloc(
                num, 
                 size, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Same arguments as L_GlobalAlloc, sent to the Init export.
        /// </summary>
        internal static unsafe void* L_GlobalAllocInit(uint num, 
            uint size, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_GlobalAllocInit(
                num, 
                 size, 
                 line, 
                 fileName);
        }

        internal static unsafe void* L_GlobalRealloc(void* ptr, 
            uint size, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_GlobalRealloc(
                ptr, 
                 size, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Returns the export's int. The pointer is not cleared here, so the caller's copy still
        /// holds the old address.
        /// </summary>
        internal static unsafe int L_GlobalFree(void* ptr, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_GlobalFree(
                ptr, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Uses the same argument order as L_GlobalAlloc: count, size, line, fileName.
        /// </summary>
        internal static unsafe void* L_LocalAlloc(uint num, 
            uint size, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_LocalAlloc(
                num, 
                 size, 
                 line, 
                 fileName);
        }

        internal static unsafe void* L_LocalRealloc(void* ptr, 
            uint size, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_LocalRealloc(
                ptr, 
                 size, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Unlike L_LocalRealloc, this also forwards oldSize, placed before newSize.
        /// </summary>
        internal static unsafe void* L_LocalReallocInit(void* ptr, 
            uint oldSize, 
            uint newSize, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_LocalReallocInit(
                ptr, 
                 oldSize, 
                 newSize, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// The first argument is named type here but flags in L_OsAllocHandleInit; both are
        /// forwarded unchanged as the first uint.
        /// </summary>
        internal static unsafe void* L_OsAllocHandle(uint type, 
            uint size, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_OsAllocHandle(
                type, 
                 size, 
                 line, 
                 fileName);
        }

        internal static unsafe void* L_OsAllocHandleInit(uint flags, 
            uint size, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_OsAllocHandleInit(
                flags, 
                 size, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// The order here is handle, size, then flags, unlike the two allocators above, which put
        /// their uint type or flags first.
        /// </summary>
        internal static unsafe void* L_OsReallocHandle(void* handle, 
            uint size, 
            uint flags, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_OsReallocHandle(
                handle, 
                 size, 
                 flags, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Returns the export's pointer for the handle; L_OsUnlockHandle below takes the same kind
        /// of handle and returns an int.
        /// </summary>
        internal static unsafe void* L_OsLockHandle(void* handle) {
            return LtSystemExports.L_OsLockHandle(handle);
        }

        internal static unsafe int L_OsUnlockHandle(void* handle) {
            return LtSystemExports.L_OsUnlockHandle(handle);
        }

        /// <summary>
        /// Returns the export's pointer result rather than an int.
        /// </summary>
        internal static unsafe void* L_OsFreeHandle(void* handle, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_OsFreeHandle(
                handle, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Takes only a maximum allocation size; the log file name is given only to
        /// L_ResourceLogStop.
        /// </summary>
        internal static void L_ResourceLogStart(uint maxAllocSize) {
            LtSystemExports.L_ResourceLogStart(maxAllocSize);
        }

        internal static unsafe void L_ResourceLogStop(char* logFileName) {
            LtSystemExports.L_ResourceLogStop(logFileName);
        }

        /// <summary>
        /// size is a ulong while width, height and bitsPerPixel are uint, so sizes beyond the
        /// 32-bit range reach the export intact.
        /// </summary>
        internal static unsafe void L_ResourceLog(RESOURCE_LOG_TYPE type, 
            ulong size, 
            uint width, 
            uint height, 
            uint bitsPerPixel, 
            int line, 
            char* fileName) {
            LtSystemExports.L_ResourceLog(
                type, 
                 size, 
                 width, 
                 height, 
                 bitsPerPixel, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// The switch is an int and is forwarded without being mapped to a bool.
        /// </summary>
        internal static void L_ResourceLeakDetect(int enable) {
            LtSystemExports.L_ResourceLeakDetect(enable);
        }

        internal static unsafe void L_ResourceLeakReport(char* fileName) {
            LtSystemExports.L_ResourceLeakReport(fileName);
        }

        /// <summary>
        /// The category and locale are forwarded in that order. The locale and the returned string
        /// are sbyte pointers, that is 8-bit text, unlike the char-based fileName arguments
        /// elsewhere.
        /// </summary>
        internal static unsafe sbyte* L_Setlocale(int category, 
            sbyte* locale) {
            return LtSystemExports.L_Setlocale(
                category, 
                 locale);
        }

        /// <summary>
        /// The A form takes sbyte pointers for the driver, device and port strings and a
        /// _devicemodeA. The W form below takes char pointers and a _devicemodeW. Only fileName is
        /// a char pointer in both.
        /// </summary>
        internal static unsafe HDC__* L_WinCreateDCA(sbyte* pwszDriver, 
            sbyte* pwszDevice, 
            sbyte* pszPort, 
            _devicemodeA* pdm, 
            int line, 
            char* fileName) {
            return (HDC__*)LtSystemExports.L_WinCreateDCA(
                pwszDriver, 
                 pwszDevice, 
                 pszPort, 
                 pdm, 
                 line, 
                 fileName);
        }

        internal static unsafe HDC__* L_WinCreateDCW(char* pwszDriver, 
            char* pwszDevice, 
            char* pszPort, 
            _devicemodeW* pdm, 
            int line, 
            char* fileName) {
            return (HDC__*)LtSystemExports.L_WinCreateDCW(
                pwszDriver, 
                 pwszDevice, 
                 pszPort, 
                 pdm, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// The clip region and the flags go between the window and the line arguments.
        /// </summary>
        internal static unsafe HDC__* L_WinGetDCEx(HWND__* hWnd, 
            HRGN__* hrgnClip, 
            uint flags, 
            int line, 
            char* fileName) {
            return (HDC__*)LtSystemExports.L_WinGetDCEx(
                hWnd, 
                 hrgnClip, 
                 flags, 
                 line, 
                 fileName);
        }

        internal static unsafe HDC__* L_WinGetWindowDC(HWND__* hWnd, 
            int line, 
            char* fileName) {
            return (HDC__*)LtSystemExports.L_WinGetWindowDC(
                hWnd, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Takes the object as an untyped pointer, so the pen, brush and bitmap pointers returned
        /// by the wrappers below can be passed through an implicit conversion.
        /// </summary>
        internal static unsafe int L_WinDeleteObject(void* ho, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_WinDeleteObject(
                ho, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Same argument order as L_ResourceAdd.
        /// </summary>
        internal static unsafe void L_ResourceRemove(RESOURCE_TYPE type, 
            void* handle, 
            int line, 
            char* fileName) {
            LtSystemExports.L_ResourceRemove(
                type, 
                 handle, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Width and height are signed ints, while the plane count and bit count are uint; lpBits
        /// is forwarded as given.
        /// </summary>
        internal static unsafe HBITMAP__* L_WinCreateBitmap(int nWidth, 
            int nHeight, 
            uint nPlanes, 
            uint nBitCount, 
            void* lpBits, 
            int line, 
            char* fileName) {
            return (HBITMAP__*)LtSystemExports.L_WinCreateBitmap(
                nWidth, 
                 nHeight, 
                 nPlanes, 
                 nBitCount, 
                 lpBits, 
                 line, 
                 fileName);
        }

        internal static unsafe HBITMAP__* L_WinCreateBitmapIndirect(tagBITMAP* pbm, 
            int line, 
            char* fileName) {
            return (HBITMAP__*)LtSystemExports.L_WinCreateBitmapIndirect(
                pbm, 
                 line, 
                 fileName);
        }

        internal static unsafe HBITMAP__* L_WinCreateCompatibleBitmap(HDC__* hdc, 
            int cx, 
            int cy, 
            int line, 
            char* fileName) {
            return (HBITMAP__*)LtSystemExports.L_WinCreateCompatibleBitmap(
                hdc, 
                 cx, 
                 cy, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Eight arguments are forwarded in declaration order. Both the header pointer and the info
        /// pointer are passed, with flInit and pjBits between them.
        /// </summary>
        internal static unsafe HBITMAP__* L_WinCreateDIBitmap(HDC__* hdc, 
            tagBITMAPINFOHEADER* pbmih, 
            uint flInit, 
            void* pjBits, 
            tagBITMAPINFO* pbmi, 
            uint iUsage, 
            int line, 
            char* fileName) {
            return (HBITMAP__*)LtSystemExports.L_WinCreateDIBitmap(
                hdc, 
                 pbmih, 
                 flInit, 
                 pjBits, 
                 pbmi, 
                 iUsage, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// ppvBits is a pointer to a pointer that the export can write through, so the caller's
        /// variable receives whatever the export stores there.
        /// </summary>
        internal static unsafe HBITMAP__* L_WinCreateDIBSection(HDC__* hdc, 
            tagBITMAPINFO* lpbmi, 
            uint usage, 
            void** ppvBits, 
            void* hSection, 
            uint offset, 
            int line, 
            char* fileName) {
            return (HBITMAP__*)LtSystemExports.L_WinCreateDIBSection(
                hdc, 
                 lpbmi, 
                 usage, 
                 ppvBits, 
                 hSection, 
                 offset, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// The A loader takes the bitmap name as an sbyte pointer; L_WinLoadBitmapW below takes a
        /// char pointer.
        /// </summary>
        internal static unsafe HBITMAP__* L_WinLoadBitmapA(HINSTANCE__* hInstance, 
            sbyte* lpBitmapName, 
            int line, 
            char* fileName) {
            return (HBITMAP__*)LtSystemExports.L_WinLoadBitmapA(
                hInstance, 
                 lpBitmapName, 
                 line, 
                 fileName);
        }

        internal static unsafe HBITMAP__* L_WinLoadBitmapW(HINSTANCE__* hInstance, 
            char* lpBitmapName, 
            int line, 
            char* fileName) {
            return (HBITMAP__*)LtSystemExports.L_WinLoadBitmapW(
                hInstance, 
                 lpBitmapName, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// Unlike the bitmap loaders, the result stays an untyped void pointer and is not retyped.
        /// </summary>
        internal static unsafe void* L_WinLoadImageA(HINSTANCE__* hInstance, 
            sbyte* name, 
            uint type, 
            int cx, 
            int cy, 
            uint fuLoad, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_WinLoadImageA(
                hInstance, 
                 name, 
                 type, 
                 cx, 
                 cy, 
                 fuLoad, 
                 line, 
                 fileName);
        }

        internal static unsafe void* L_WinLoadImageW(HINSTANCE__* hInstance, 
            char* name, 
            uint type, 
            int cx, 
            int cy, 
            uint fuLoad, 
            int line, 
            char* fileName) {
            return LtSystemExports.L_WinLoadImageW(
                hInstance, 
                 name, 
                 type, 
                 cx, 
                 cy, 
                 fuLoad, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// color is a uint, as in L_AnnSetBackColor. Style and width are signed ints here but uint
        /// in L_WinExtCreatePen.
        /// </summary>
        internal static unsafe HPEN__* L_WinCreatePen(int iStyle, 
            int cWidth, 
            uint color, 
            int line, 
            char* fileName) {
            return (HPEN__*)LtSystemExports.L_WinCreatePen(
                iStyle, 
                 cWidth, 
                 color, 
                 line, 
                 fileName);
        }

        internal static unsafe HPEN__* L_WinCreatePenIndirect(tagLOGPEN* plpen, 
            int line, 
            char* fileName) {
            return (HPEN__*)LtSystemExports.L_WinCreatePenIndirect(
                plpen, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// cStyle and pstyle are forwarded together; pstyle is a raw uint pointer.
        /// </summary>
        internal static unsafe HPEN__* L_WinExtCreatePen(uint iPenStyle, 
            uint cWidth, 
            tagLOGBRUSH* plbrush, 
            uint cStyle, 
            uint* pstyle, 
            int line, 
            char* fileName) {
            return (HPEN__*)LtSystemExports.L_WinExtCreatePen(
                iPenStyle, 
                 cWidth, 
                 plbrush, 
                 cStyle, 
                 pstyle, 
                 line, 
                 fileName);
        }

        internal static unsafe HBRUSH__* L_WinCreateBrushIndirect(tagLOGBRUSH* plbrush, 
            int line, 
            char* fileName) {
            return (HBRUSH__*)LtSystemExports.L_WinCreateBrushIndirect(
                plbrush, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// The packed DIB is passed as an untyped pointer along with iUsage; the result is retyped
        /// as an HBRUSH__ pointer.
        /// </summary>
        internal static unsafe HBRUSH__* L_WinCreateDIBPatternBrushPt(void* lpPackedDIB, 
            uint iUsage, 
            int line, 
            char* fileName) {
            return (HBRUSH__*)LtSystemExports.L_WinCreateDIBPatternBrushPt(
                lpPackedDIB, 
                 iUsage, 
                 line, 
                 fileName);
        }

        /// <summary>
        /// As in L_CopyBitmapListItems, the HRGN__** out pointer is cast to void** only to match
        /// the export's untyped signature.
        /// </summary>
        internal static unsafe int L_GetBitmapRgnHandle(_BITMAPHANDLE* pBitmap, 
            _RGNXFORM* pXForm, 
            HRGN__** phRgn) {
            return LtDisExports.L_GetBitmapRgnHandle(
                pBitmap, 
                 pXForm, 
                 (void**)phRgn);
        }

        /// <summary>
        /// Returns the export's int as is, so callers test the value themselves.
        /// </summary>
        internal static unsafe int L_BitmapHasRgn(_BITMAPHANDLE* pBitmap) {
            return LtDisExports.L_BitmapHasRgn(pBitmap);
        }

        /// <summary>
        /// Copies the 16-bit pattern of source into destination through ushort pointers, so no
        /// float conversion or rounding takes place. It returns destination so that assignments can
        /// be chained. SpecialName sets the special-name flag on the method in its metadata.
        /// </summary>
        [SpecialName]
        internal static unsafe D3DXFLOAT16* AssignFloat16(D3DXFLOAT16* destination, D3DXFLOAT16* source) { *(ushort*)(destination) = *(ushort*)(source); return destination; }
  }

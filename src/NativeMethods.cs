/*
 * Bridges the native medical viewer engine and its managed objects. Wrap helpers allocate a
 * GCHandle for a viewer, cell or stream redirect and store its address in a struct's receiver
 * field. A pointer to that struct comes back as callback user data, and each static callback casts
 * it to a wrapper, recovers the object through the handle and forwards to the same-named instance
 * method. FreeNativeData helpers, reached through Destroy and DeletingDestroy, free the handle and
 * null receiver, so wrapping must come before the first callback and none may follow the free.
 * Remaining helpers convert mouse messages, test types and forward to Win32 or internal exports.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Globalization;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Leadtools;
using Leadtools.Annotations.Engine;
using Leadtools.Annotations.Rendering;
using Leadtools.Annotations.Designers;
using Leadtools.Drawing;
using Leadtools.MedicalViewer;

#pragma warning disable 1591

/****************************************************************/
/* Static Global Functions                                      */
/****************************************************************/

internal partial class NativeMethods
{
    /****************************************************************/
    /* AnnStreamRedirect Functions                                  */
    /****************************************************************/

    internal static unsafe L_HFILE__* AnnStreamRedirect_Open(
    char* pFile,
    int nMode,
    int nShare,
    void* pUserData)
    {
        // Every AnnStreamRedirect callback treats pUserData as an AnnStreamRedirects_Wrapper whose
        // receiver holds the GCHandle, and passes pUserData on unchanged. The file handle returned
        // by the managed Open goes straight back to the native caller.
        return AnnStreamRedirects_MarshalFromNative((AnnStreamRedirects_Wrapper*)pUserData).Open(pFile, nMode, nShare, pUserData);
    }

    internal static unsafe uint AnnStreamRedirect_Read(
    L_HFILE__* nFd,
    byte* pBuf,
    uint uCount,
    void* pUserData)
    {
        // The returned count is the managed Read's result and is not compared with uCount here.
        return AnnStreamRedirects_MarshalFromNative((AnnStreamRedirects_Wrapper*)pUserData).Read(nFd, pBuf, uCount, pUserData);
    }

    internal static unsafe uint AnnStreamRedirect_Write(
    L_HFILE__* nFd,
    byte* pBuf,
    uint uCount,
    void* pUserData)
    {
        // As with Read, pBuf and uCount are forwarded without copying the buffer into managed
        // memory.
        return AnnStreamRedirects_MarshalFromNative((AnnStreamRedirects_Wrapper*)pUserData).Write(nFd, pBuf, uCount, pUserData);
    }

    internal static unsafe long AnnStreamRedirect_Seek(
    L_HFILE__* nFd,
    long nPos,
    int nOrigin,
    void* pUserData)
    {
        // nOrigin is forwarded as a raw int; its meaning is left to the managed Seek.
        return AnnStreamRedirects_MarshalFromNative((AnnStreamRedirects_Wrapper*)pUserData).Seek(nFd, nPos, nOrigin, pUserData);
    }

    internal static unsafe int AnnStreamRedirect_Close(
    L_HFILE__* nFd,
    void* pUserData)
    {
        // The redirect object is resolved, but no method is called on it and nFd is not used; the
        // native caller receives 1.
        AnnStreamRedirects_MarshalFromNative((AnnStreamRedirects_Wrapper*)pUserData);
        return 1;
    }

    /// <summary>
    /// NativeReceivers.AnnStreamRedirect is read through the wrapper type, so both types must keep
    /// receiver at the same offset.
    /// </summary>
    internal static unsafe AnnStreamRedirects LMAnnStreamRedirect_MarshalFromNative(NativeReceivers.AnnStreamRedirect* redirect)
    {
        return AnnStreamRedirects_MarshalFromNative((AnnStreamRedirects_Wrapper*)redirect);
    }

    internal static unsafe NativeReceivers.AnnStreamRedirect* LMAnnStreamRedirect_FromUserData(void* userData)
    {
        // This is a plain reinterpretation with no check. userData must point at a
        // NativeReceivers.AnnStreamRedirect set up by LMAnnStreamRedirect_Wrap.
        return (NativeReceivers.AnnStreamRedirect*)userData;
    }

    [SecuritySafeCritical]
    internal unsafe static AnnStreamRedirects AnnStreamRedirects_MarshalFromNative(AnnStreamRedirects_Wrapper* wrapper)
    {
        // AnnStreamRedirects is a class.  That class is embedded as a void* in the wrapper data structure
        IntPtr addr = (IntPtr)(wrapper->receiver);
        // The stored address is the GCHandle's own IntPtr value, so converting it back gives the
        // same handle that Alloc returned.
        GCHandle handle = (GCHandle)addr;
        // Target is the object given to Alloc; the cast throws InvalidCastException if the handle
        // holds another type.
        return (AnnStreamRedirects)(handle.Target);
    }

    internal static unsafe tagDATA3DINFORMATION* IdentityData3DInformation(
        tagDATA3DINFORMATION* info)
    {
        // Returns its argument unchanged; nothing is copied.
        return info;
    }

    /****************************************************************/
    /* MedicalViewer Functions                                      */
    /****************************************************************/

    internal static unsafe MedicalViewerThunk* MedicalViewerThunk_Wrap(
    MedicalViewerThunk* thunk,
    MedicalViewer receiver)
    {
        // GCHandle.Alloc makes a normal, unpinned handle that keeps receiver from being collected
        // until the handle is freed. Any earlier receiver value is overwritten without being
        // freed, so the matching free must run before the same thunk is wrapped again.
        IntPtr addr = (IntPtr)GCHandle.Alloc(receiver);
        thunk->receiver = addr.ToPointer();

        return thunk;
    }

    internal unsafe static int MedicalViewer_ViewerScrollCallBack(
    void* hCon,
    int nCurPos,
    void* pViewerScrollUserData)
    {
        // hCon and pViewerScrollUserData are forwarded as raw pointers, and the managed method's
        // int result is returned to the engine.
        return MedicalViewerThunk_MarshalFromNative((MedicalViewerThunk_Wrapper*)pViewerScrollUserData).ViewerScrollCallBack(hCon, nCurPos, pViewerScrollUserData);
    }

    internal unsafe static int MedicalViewer_SelectedCellsChangedCallBack(
    int cellIndex,
    int* selectedCellsArray,
    int nCount,
    void* pUserData)
    {
        // selectedCellsArray and nCount are forwarded as they are; the array is not copied into
        // managed memory.
        return MedicalViewerThunk_MarshalFromNative((MedicalViewerThunk_Wrapper*)pUserData).SelectedCellsChangedCallBack(cellIndex, selectedCellsArray, nCount, pUserData);
    }

    internal static unsafe int MedicalViewer_GenericCallBack(
    void* Struct,
    uint uFlags,
    void* pUserData)
    {
        // Struct and uFlags pass through untouched, because this trampoline does not inspect them.
        return MedicalViewerThunk_MarshalFromNative((MedicalViewerThunk_Wrapper*)pUserData).GenericCallBack(Struct, uFlags, pUserData);
    }

    /// <summary>
    /// Frees the handle held by a NativeReceivers.MedicalViewerThunk, the same way
    /// MedicalViewerThunk_Destroy does.
    /// </summary>
    internal static unsafe void LMMedicalViewerThunk_Free(NativeReceivers.MedicalViewerThunk* thunk)
    {
        // The NativeReceivers struct is reinterpreted as the wrapper, so it must share its receiver layout.
        MedicalViewerThunk_FreeNativeData((MedicalViewerThunk_Wrapper*)thunk);
    }

    /// <summary>
    /// Maps a button-down or button-up window message to the WinForms MouseButtons value. uMessage
    /// is matched as a message id; for example, 516 (WM_RBUTTONDOWN) gives Right.
    /// </summary>
    internal static MouseButtons WParamToMouseButtons(
        uint uMessage
    )
    {
        switch (uMessage)
        {
            case 513:      //  WM_LBUTTONDOWN
            case 514:      //  WM_LBUTTONUP
                return MouseButtons.Left;

            case 516:      //  WM_RBUTTONDOWN
            case 517:      //  WM_RBUTTONUP
                return MouseButtons.Right;

            case 519:      //  WM_MBUTTONDOWN
            case 520:      //  WM_MBUTTONUP
                return MouseButtons.Middle;

            // The extra buttons, as in ConvertMouseButtonsFromMessage.
            case 555:
            case 556:
                return MouseButtons.XButton1;

            case 587:
            case 588:
                return MouseButtons.XButton2;

            // Double-click messages, mouse moves and every other message fall through to None.
            default:
                return MouseButtons.None;
        }
    }

    // These are the values we return
    // 1 = left button
    // 2 = right button
    // 3 = middle button
    // 5 = first extra button
    // 6 = second extra button
    internal static int ConvertMouseButtonsFromMessage(
        uint uMessage
    )
    {
        // Recognizes the same messages as WParamToMouseButtons but returns the
        // MedicalViewerMouseButtons value as an int. For example, 514 (WM_LBUTTONUP) gives
        // (int)MedicalViewerMouseButtons.Left, which ConvertMouseButtonsFromValue can turn back
        // into MouseButtons.Left.
        switch (uMessage)
        {
            case 513:		//  WM_LBUTTONDOWN
            case 514:		//  WM_LBUTTONUP
                return (int)MedicalViewerMouseButtons.Left;		// left button

            case 516:		//  WM_RBUTTONDOWN
            case 517:		//  WM_RBUTTONUP
                return (int)MedicalViewerMouseButtons.Right;		// right button

            case 519:		//  WM_MBUTTONDOWN
            case 520:		//  WM_MBUTTONUP
                return (int)MedicalViewerMouseButtons.Middle;		// middle button

            case 555:
            case 556:
                return (int)MedicalViewerMouseButtons.Xbutton1;		// first extra button

            case 587:
            case 588:
                return (int)MedicalViewerMouseButtons.Xbutton2;		// second extra button

            default:
                return (int)MedicalViewerMouseButtons.None;       // no mouse button
        }
    }


    // Returns the button-down message that matches the given double-click message,
    // or 0 if the message is not a double-click message.
    internal static int ConvertMouseButtonsToMessage(
        uint uMessage
    )
    {
        // Only the four double-click ids match, so a down message passed in also gives 0. For
        // example, 0x206 returns 0x204.
        switch (uMessage)
        {
            case 0x203: // WM_LBUTTONDBLCLK
                return 0x201; // WM_LBUTTONDOWN

            case 0x206: // WM_RBUTTONDBLCLK
                return 0x204; // WM_RBUTTONDOWN

            case 0x209: // WM_MBUTTONDBLCLK
                return 0x207; // WM_MBUTTONDOWN

            // Both X buttons share this one double-click id and map to the single WM_XBUTTONDOWN
            // id. Which X button was pressed is not part of the message id, so it is not carried
            // by the result.
            case 0x20D: // WM_XBUTTONDBLCLK
                return 0x20B; // WM_XBUTTONDOWN

            default:
                return 0;
        }
    }

    /// <summary>
    /// Frees the GCHandle first, then releases the thunk's memory only when bit 0 of flags is set.
    /// The pointer is returned either way, so with that bit set the caller must not dereference it.
    /// </summary>
    internal static unsafe void* MedicalViewerThunk_DeletingDestroy(MedicalViewerThunk* thunk, uint flags)
    {
        MedicalViewerThunk_FreeNativeData((MedicalViewerThunk_Wrapper*)thunk);
        if ((flags & 1u) != 0u)
        {
            delete(thunk);
        }
        return thunk;
    }

    /// <summary>
    /// Frees only the handle; the thunk's own memory stays with its owner.
    /// </summary>
    internal static unsafe void MedicalViewerThunk_Destroy(MedicalViewerThunk* thunk)
    {
        MedicalViewerThunk_FreeNativeData((MedicalViewerThunk_Wrapper*)thunk);
    }

    internal static double atof(string inputString)
    {
        // Passing false for useUserOverride stops user-customized regional settings from changing
        // the separators. As a result, "1,234.5" parses as 1234.5 whatever the thread culture is.
        CultureInfo provider = new CultureInfo("en-US", false);
        // Text that is not a number throws FormatException, and null throws ArgumentNullException.
        return double.Parse(inputString, provider);
    }

    internal static unsafe NativeReceivers.MedicalViewerThunk* LMMedicalViewerThunk_Wrap(
    NativeReceivers.MedicalViewerThunk* thunk,
    MedicalViewer receiver)
    {
        // Same allocation as MedicalViewerThunk_Wrap, but on the NativeReceivers form of the
        // thunk; LMMedicalViewerThunk_Free releases the handle.
        IntPtr addr = (IntPtr)GCHandle.Alloc(receiver);
        thunk->receiver = addr.ToPointer();

        return thunk;
    }

    internal static unsafe MedicalViewer LMMedicalViewerThunk_MarshalFromNative(NativeReceivers.MedicalViewerThunk* thunk)
    {
        // Resolves the viewer through the same GCHandle path that the viewer callbacks use.
        return MedicalViewerThunk_MarshalFromNative((MedicalViewerThunk_Wrapper*)thunk);
    }

    internal static unsafe NativeReceivers.MedicalViewerThunk* LMMedicalViewerThunk_FromUserData(void* userData)
    {
        // This cast is unchecked, so userData must be a pointer that LMMedicalViewerThunk_Wrap
        // filled.
        return (NativeReceivers.MedicalViewerThunk*)userData;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void MedicalViewerThunk_FreeNativeData(
        MedicalViewerThunk_Wrapper* wrapper)
    {
        // receiver must still hold a live handle from one of the Wrap helpers, so each wrap pairs
        // with exactly one free.
        IntPtr addr = (IntPtr)(wrapper->receiver);
        GCHandle handle = (GCHandle)addr;
        // Freeing lets the viewer be collected once nothing else references it. The old handle
        // value is invalid after this call.
        handle.Free();
        // Clearing receiver marks the struct as unwrapped, so a callback after this point has no
        // handle to resolve.
        wrapper->receiver = null;
    }

    internal static unsafe MedicalViewerThunk_Wrapper* MedicalViewerThunk_WrapReceiver(
    MedicalViewerThunk_Wrapper* wrapper,
    MedicalViewer receiver)
    {
        // Writes straight into the wrapper type; the one-free-per-wrap rule still holds.
        IntPtr addr = (IntPtr)GCHandle.Alloc(receiver);
        wrapper->receiver = addr.ToPointer();

        return wrapper;
    }

    [SecuritySafeCritical]
    internal static unsafe MedicalViewer MedicalViewerThunk_MarshalFromNative(MedicalViewerThunk_Wrapper* wrapper)
    {
        // MedicalViewer is a class.  That class is embedded as a void* in the wrapper
        //  data structure.  Pull it out and use it's to get a reference to the receiver.
        IntPtr addr = (IntPtr)(wrapper->receiver);
        GCHandle handle = (GCHandle)addr;
        // Throws InvalidCastException if the handle was made for an object that is not a
        // MedicalViewer.
        return (MedicalViewer)(handle.Target);
    }

    /****************************************************************/
    /* Type Checks                                                  */
    /****************************************************************/

    // The selection object that groups the selected annotations is never picked itself.
    internal static bool IsAnnSelectionObject(AnnObject annObject)
    {
        return annObject is AnnSelectionObject;
    }

    internal static bool IsGroupObject(AnnObject annObject)
    {
        // Uses the 'is' test, so a null argument gives false rather than throwing.
        return annObject is AnnGroupObject;
    }

    internal static bool IsAudioObject(AnnObject annObject)
    {
        // Matches AnnAudioObject and any subclass of it.
        return annObject is AnnAudioObject;
    }

    internal static bool IsTextRollupObject(AnnObject annObject)
    {
        return annObject is AnnTextRollupObject;
    }

    internal static bool IsTextEditDesigner(AnnEditDesigner designer)
    {
        // The check is on the designer's runtime type, so a variable typed as AnnEditDesigner
        // still passes when it holds an AnnTextEditDesigner.
        return designer is AnnTextEditDesigner;
    }

    internal static bool IsTextObject(AnnObject annObject)
    {
        // Matches AnnTextObject and every type derived from it, so a caller that needs a narrower
        // kind must test for that kind first.
        return annObject is AnnTextObject;
    }

    internal static bool IsTextPointerObject(AnnObject annObject)
    {
        return annObject is AnnTextPointerObject;
    }

    internal static bool IsEditDesigner(AnnDesigner designer)
    {
        return designer is AnnEditDesigner;
    }

    internal static bool IsMedicalViewerCell(MedicalViewerBaseCell cell)
    {
        // Any MedicalViewerBaseCell whose type does not derive from MedicalViewerCell gives false.
        return cell is MedicalViewerCell;
    }

    internal static bool IsRectangleObject(AnnObject annObject)
    {
        return annObject is AnnRectangleObject;
    }

    internal static bool IsParaxialCutCell(MedicalViewerBaseCell cell)
    {
        return cell is MedicalViewerParaxialCutCell;
    }

    /****************************************************************/
    /* Native Helpers                                               */
    /****************************************************************/

    internal static unsafe int DispatchMessage(tagMSG* lpMsg)
    {
        // Calls the Unicode entry point DispatchMessageW directly and returns its result.
        return DispatchMessageW(lpMsg);
    }

    internal static unsafe int SendMessage(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        // wParam and lParam are declared here as 32-bit values and are passed to SendMessageW as
        // they are.
        return SendMessageW(hWnd, Msg, wParam, lParam);
    }

    internal static unsafe void L_LocalFree(void* ptr, int line, char* fileName)
    {
        // Forwards to the internal export; ptr, line and fileName are handed over unchanged.
        Leadtools.Internal.LtSystemExports.L_LocalFree(ptr, line, fileName);
    }

    internal static unsafe void* L_LocalAllocInit(uint num, uint size, int line, char* fileName)
    {
        // Forwards num, size and the caller's line and file to the internal allocator export and
        // returns its pointer.
        return Leadtools.Internal.LtSystemExports.L_LocalAllocInit(num, size, line, fileName);
    }

    internal static unsafe D3DXVECTOR2* IdentityVector2(
        D3DXVECTOR2* vector)
    {
        return vector;
    }

    internal static float fabsf(
        float _X)
    {
        // System.Math.Abs(float) already returns float, so the cast does not change the value;
        // fabsf(-2.5f) is 2.5f.
        return (float)System.Math.Abs(_X);
    }

    internal static float fabs(
        float _X)
    {
        // Takes and returns float; fabs(-0.75f) returns 0.75f.
        return System.Math.Abs(_X);
    }

    internal static unsafe int L_GetBitmapListItem(
        HBITMAPLIST__* hList,
        uint uIndex,
        _BITMAPHANDLE* pBitmap,
        uint uStructSize)
    {
        // Forwards all four arguments to the kernel export and returns its result.
        return Leadtools.Internal.LtKrnExports.L_GetBitmapListItem(hList, uIndex, pBitmap, uStructSize);
    }

    /****************************************************************/
    /* AnnStreamRedirect Classes                                    */
    /****************************************************************/

    internal static unsafe AnnStreamRedirectThunk* AnnStreamRedirectThunk_Wrap(
    AnnStreamRedirectThunk* thunk,
    AnnStreamRedirects receiver)
    {
        // Gives the redirect object a handle that AnnStreamRedirectThunk_Destroy, or Release on
        // the struct, later frees.
        IntPtr addr = (IntPtr)GCHandle.Alloc(receiver);
        thunk->receiver = addr.ToPointer();

        return thunk;
    }

    internal static unsafe void LMAnnStreamRedirect_Free(NativeReceivers.AnnStreamRedirect* redirect)
    {
        // Frees through the AnnStreamRedirects_Wrapper layout, the same path that
        // AnnStreamRedirectThunk_Destroy uses.
        AnnStreamRedirects_FreeNativeData((AnnStreamRedirects_Wrapper*)redirect);
    }

    /****************************************************************/
    /* MedicalViewerBaseCell Classes                                */
    /****************************************************************/

    internal static unsafe MedicalViewerBaseCellThunk* MedicalViewerBaseCellThunk_Wrap(
    MedicalViewerBaseCellThunk* thunk,
    MedicalViewerBaseCell receiver)
    {
        // The base cell callbacks resolve the handle stored here. It stays allocated until
        // MedicalViewerBaseCellThunk_Destroy or DeletingDestroy runs.
        IntPtr addr = (IntPtr)GCHandle.Alloc(receiver);
        thunk->receiver = addr.ToPointer();

        return thunk;
    }


    internal static unsafe int MedicalViewerBaseCell_UserTagCallback(
    HWND__* hWnd,
    int nCellIndex,
    HDC__* hMemDC,
    tagRECT* lpRect,
    void* pUserData)
    {
        // hWnd is dropped, so the managed method receives only the cell index, the memory DC, the
        // rectangle and the user data.
        return MedicalViewerBaseCell_MarshalFromNative((MedicalViewerBaseCell_Wrapper*)pUserData).UserTagCallback(nCellIndex, hMemDC, lpRect, pUserData);
    }


    internal static unsafe int MedicalViewerBaseCell_AnnotationClickedCallback(
    HWND__* hWnd,
    uint uMessage,
    int nX,
    int nY,
    int nCellIndex,
    int nSubCellIndex,
    void* pUserData)
    {
        // hWnd is dropped and uMessage stays a raw message id, which the mouse conversion helpers
        // in this class can translate.
        return MedicalViewerBaseCell_MarshalFromNative((MedicalViewerBaseCell_Wrapper*)pUserData).AnnotationClickedCallback(uMessage, nX, nY, nCellIndex, nSubCellIndex, pUserData);
    }


    internal static unsafe int MedicalViewerBaseCell_ChangingWindowLevelCallBack(
    int nSubCellIndex,
    int nOldWidth,
    int nOldCenter,
    int nWidth,
    int nCenter,
    void* pUserData)
    {
        // The old and new width and center are all forwarded, so the managed side sees both sides
        // of the change.
        return MedicalViewerBaseCell_MarshalFromNative((MedicalViewerBaseCell_Wrapper*)pUserData).ChangingWindowLevelCallBack(nSubCellIndex, nOldWidth, nOldCenter, nWidth, nCenter, pUserData);
    }


    internal static unsafe int MedicalViewerBaseCell_AnnotationCreatedCallback(
    int nCellIndex,
    int nSubCellIndex,
    uint uAnnotationType,
    void* pUserData)
    {
        return MedicalViewerBaseCell_MarshalFromNative((MedicalViewerBaseCell_Wrapper*)pUserData).AnnotationCreatedCallback(nCellIndex, nSubCellIndex, uAnnotationType, pUserData);
    }


    internal static unsafe char* MedicalViewerBaseCell_BuiltInTagCallBack(
    HWND__* hWnd,
    int nSubCellIndex,
    uint uTagType,
    char* pString,
    void* pUserData)
    {
        // The returned string pointer comes straight from the managed method; this trampoline
        // neither allocates nor frees it.
        return MedicalViewerBaseCell_MarshalFromNative((MedicalViewerBaseCell_Wrapper*)pUserData).BuiltInTagCallBack(nSubCellIndex, uTagType, pString, pUserData);
    }

    internal static unsafe void LMMedicalViewerBaseCellPlusCallbacks_Free(NativeReceivers.MedicalViewerBaseCellPlusCallbacks* callbacks)
    {
        // Shares the base cell wrapper layout, so the NativeReceivers struct must start with receiver.
        MedicalViewerBaseCellPlusCallbacks_FreeNativeData((MedicalViewerBaseCell_Wrapper*)callbacks);
    }

    [SecuritySafeCritical]
    internal static unsafe MedicalViewerBaseCell MedicalViewerBaseCell_MarshalFromNative(MedicalViewerBaseCell_Wrapper* wrapper)
    {
        // The receiver holds the GCHandle of the cell that registered the callback.
        GCHandle handle = (GCHandle)(IntPtr)(wrapper->receiver);
        // Target yields the cell as a MedicalViewerBaseCell; the derived cell marshalers cast this
        // result further.
        return (MedicalViewerBaseCell)(handle.Target);
    }

    // The thunk's destructor: the handle is freed while the memory stays for delete.
    internal static unsafe void MedicalViewerBaseCellThunk_MedicalViewerBaseCellThunk(MedicalViewerBaseCellThunk* thunk)
    {
        MedicalViewerBaseCellThunk_Destroy(thunk);
    }

    /****************************************************************/
    /* MedicalViewerCell Classes                                    */
    /****************************************************************/

    internal static unsafe MedicalViewerCellThunk* MedicalViewerCellThunk_Wrap(
    MedicalViewerCellThunk* thunk,
    MedicalViewerCell receiver)
    {
        // Because the cell wrappers share the base cell layout, MedicalViewerCellThunk_Destroy
        // later frees this handle through the base cell free helper.
        IntPtr addr = (IntPtr)GCHandle.Alloc(receiver);
        thunk->receiver = addr.ToPointer();

        return thunk;
    }


    internal static unsafe int MedicalViewerCell_Request3DFrameCallback(
    tagDATA3DINFORMATION* pInfo3D,
    void* pRequest3DDataUserData)
    {
        // pInfo3D is forwarded as a raw pointer, and the managed method's int result goes back to
        // the engine unchanged.
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pRequest3DDataUserData).Request3DFrameCallback(pInfo3D, pRequest3DDataUserData);
    }


    internal static unsafe int MedicalViewerCell_Request3DDataCallback(
    tagDATA3DINFORMATION* pInfo3D,
    void* pRequest3DDataUserData)
    {
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pRequest3DDataUserData).Request3DDataCallback(pInfo3D, pRequest3DDataUserData);
    }


    internal static unsafe int MedicalViewerCell_PrePaintCallBack(
    HWND__* hWnd,
    tagDISPCONTAINERCELLINFO* pCellInfo,
    void* pUserData)
    {
        // The three paint callbacks drop hWnd and pass pCellInfo by pointer, so no cell
        // information is copied.
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).PrePaintCallBack(pCellInfo, pUserData);
    }


    internal static unsafe int MedicalViewerCell_PostPaintCallBack(
    HWND__* hWnd,
    tagDISPCONTAINERCELLINFO* pCellInfo,
    void* pUserData)
    {
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).PostPaintCallBack(pCellInfo, pUserData);
    }


    internal static unsafe int MedicalViewerCell_PaintImageCallBack(
    HWND__* hWnd,
    tagDISPCONTAINERCELLINFO* pCellInfo,
    void* pUserData)
    {
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).PaintImageCallBack(pCellInfo, pUserData);
    }


    internal static unsafe int MedicalViewerCell_DotNetCallBack(
    HRGN__* hRgn,
    _RGNXFORM* pRgnXForm,
    int nCellIndex,
    int nSubCellIndex,
    void* pUserData)
    {
        // Of the cell callbacks, only this one wraps its region handle in an IntPtr before
        // forwarding; RegionCreatedCallback passes hRgn as a raw pointer.
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).DotNetCallBack(new IntPtr(hRgn), pRgnXForm, nCellIndex, nSubCellIndex, pUserData);
    }


    internal static unsafe int MedicalViewerCell_WindowLevelDotNetCallBack(
    int nFrom,
    int nTo,
    int nLowBit,
    int nHighBit,
    uint crColorStart,
    uint crColorEnd,
    int nMin,
    int nMax,
    int nCellIndex,
    int nSubCellIndex,
    int nFactor,
    uint uFlags,
    void* pUserData,
    int bInitalize,
    double dCenter,
    double dWidth)
    {
        // All sixteen arguments are forwarded in their native order, including pUserData in the
        // middle of the list.
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).WindowLevelDotNetCallBack(nFrom, nTo, nLowBit, nHighBit, crColorStart, crColorEnd, nMin, nMax, nCellIndex, nSubCellIndex, nFactor, uFlags, pUserData, bInitalize, dCenter, dWidth);
    }


    internal static unsafe int MedicalViewerCell_AnnotationDotNetCallBack(
    int nCellIndex,
    void* pStruct,
    uint uType,
    void* pUserData)
    {
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).AnnotationDotNetCallBack(nCellIndex, pStruct, uType, pUserData);
    }


    internal static unsafe int MedicalViewerCell_UIChangedCallBack(
    int nAction,
    int nCellIndex,
    int nSubCellIndex,
    int nX,
    int nY,
    uint uState,
    void* pUserData)
    {
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).UIChangedCallBack(nAction, nCellIndex, nSubCellIndex, nX, nY, uState, pUserData);
    }


    internal static unsafe int MedicalViewerCell_GenerateCellCallBack(
    int nCellIndex,
    int nGeneratorIndex,
    void* pUserData,
    HWND__** phWnd,
    int bAfter,
    uint uType)
    {
        // phWnd is the address of a window handle and is passed on unchanged, so the managed
        // method works on the caller's own handle slot.
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).GenerateCellCallBack(nCellIndex, nGeneratorIndex, pUserData, phWnd, bAfter, uType);
    }


    internal static unsafe int MedicalViewerCell_GeneratorCreatedCallBack(
    int nCellIndex,
    int nReferenceLineIndex,
    tagGENERATORREFERENCELINE* pReferenceLineProperties,
    void* pUserData,
    uint uFlags)
    {
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).GeneratorCreatedCallBack(nCellIndex, nReferenceLineIndex, pReferenceLineProperties, pUserData, uFlags);
    }


    internal static unsafe int MedicalViewerCell_GeneratorClickedCallBack(
    int nCellIndex,
    int nX,
    int nY,
    int nSubCellIndex,
    int nGeneratorIndex,
    void* pUserData)
    {
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).GeneratorClickedCallBack(nCellIndex, nX, nY, nSubCellIndex, nGeneratorIndex, pUserData);
    }


    internal static unsafe int MedicalViewerCell_AnimationStartedCallBack(
    HWND__* hWnd,
    int nCellIndex,
    void* pAnimationStartedUserData)
    {
        // The user data has an event-specific name but is the same wrapper pointer as in the other
        // cell callbacks.
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pAnimationStartedUserData).AnimationStartedCallBack(nCellIndex, pAnimationStartedUserData);
    }


    internal static unsafe int MedicalViewerCell_AnimationStoppedCallBack(
    HWND__* hWnd,
    int nCellIndex,
    void* pAnimationStoppedUserData)
    {
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pAnimationStoppedUserData).AnimationStoppedCallBack(nCellIndex, pAnimationStoppedUserData);
    }


    internal static unsafe int MedicalViewerCell_LowMemoryUsageCallBack(
    int nCellIndex,
    uint* puFramesRequested,
    uint uLength,
    void* pUserData)
    {
        // puFramesRequested points at uLength entries; only the pointer and the length cross into
        // managed code.
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).LowMemoryUsageCallBack(nCellIndex, puFramesRequested, uLength, pUserData);
    }


    internal static unsafe int MedicalViewerCell_FramesLoadedCallBack(
    int nCellIndex,
    uint* puFramesLoaded,
    uint uLength,
    void* pUserData)
    {
        // puFramesLoaded is passed the same way, as a pointer plus its length uLength.
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).FramesLoadedCallBack(nCellIndex, puFramesLoaded, uLength, pUserData);
    }


    internal static unsafe int MedicalViewerCell_UserActionCallback(
    HBITMAPLIST__** phBitmapList,
    uint uCount,
    int nAction,
    uint uMessage,
    uint wParam,
    tagPOINT* ptMousePos,
    void* pUserData)
    {
        // phBitmapList, wParam and ptMousePos pass through unchanged; this callback has no hWnd to
        // drop.
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).UserActionCallback(phBitmapList, uCount, nAction, uMessage, wParam, ptMousePos, pUserData);
    }


    internal static unsafe int MedicalViewerCell_RegionCreatedCallback(
    HWND__* hWnd,
    HRGN__* hRgn,
    int nCellIndex,
    int nSubCellIndex,
    uint uOperation,
    void* pUserData)
    {
        // hWnd is dropped, and hRgn is forwarded as a raw pointer.
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).RegionCreatedCallback(hRgn, nCellIndex, nSubCellIndex, uOperation, pUserData);
    }


    internal static unsafe int MedicalViewerCell_MouseCallBack(
    HWND__* hWnd,
    uint uMessage,
    tagDISPCONTAINERCELLINFO* pCellInfo,
    void* pUserData)
    {
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).MouseCallBack(uMessage, pCellInfo, pUserData);
    }


    internal static unsafe int MedicalViewerCell_CustomPaintCallback(
    HWND__* hWnd,
    HDC__* hMemDC,
    tagRECT* lpRect,
    int nCellIndex,
    int nSubCellIndex,
    void* pUserData)
    {
        // hWnd is dropped, so painting is described only by hMemDC and lpRect.
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).CustomPaintCallback(hMemDC, lpRect, nCellIndex, nSubCellIndex, pUserData);
    }


    internal static unsafe int MedicalViewerCell_SelectedSubCellChangedCallback(
    HWND__* hWnd,
    int nCellIndex,
    int nSubCellIndex,
    int nPreviousSubCellIndex,
    void* pUserData)
    {
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).SelectedSubCellChangedCallback(nCellIndex, nSubCellIndex, nPreviousSubCellIndex, pUserData);
    }


    internal static unsafe _BITMAPHANDLE* MedicalViewerCell_SpyGlassStartedCallback(
    HWND__* hWnd,
    int nCellIndex,
    int nSubCellIndex,
    _BITMAPHANDLE* pBitmap,
    _BITMAPHANDLE* pUpdatedBitmap,
    void* pUserData)
    {
        // The bitmap handle pointer that the managed method returns is handed back to the engine
        // as is.
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)pUserData).SpyGlassStartedCallback(nCellIndex, nSubCellIndex, pBitmap, pUpdatedBitmap, pUserData);
    }

    internal static unsafe void LMMedicalViewerCellPlusCallbacks_Free(NativeReceivers.MedicalViewerCellPlusCallbacks* callbacks)
    {
        // Frees the handle by reading the NativeReceivers struct through the cell wrapper layout.
        MedicalViewerCellPlusCallbacks_FreeNativeData((MedicalViewerCell_Wrapper*)callbacks);
    }

    // The wrappers share the base cell's layout. The cast throws if the cell behind the handle
    // is not a MedicalViewerCell.
    [SecuritySafeCritical]
    internal static unsafe MedicalViewerCell MedicalViewerCell_MarshalFromNative(MedicalViewerCell_Wrapper* wrapper)
    {
        return (MedicalViewerCell)MedicalViewerBaseCell_MarshalFromNative((MedicalViewerBaseCell_Wrapper*)wrapper);
    }

    [SecurityCritical]
    internal static unsafe void MedicalViewerCellPlusCallbacks_FreeNativeData(MedicalViewerCell_Wrapper* wrapper)
    {
        // Cell wrappers keep the base cell layout, so freeing goes through the base helper.
        MedicalViewerBaseCellPlusCallbacks_FreeNativeData((MedicalViewerBaseCell_Wrapper*)wrapper);
    }

    /****************************************************************/
    /* MedicalViewerMultiCell Classes                               */
    /****************************************************************/

    internal static unsafe MedicalViewerMultiCellThunk* MedicalViewerMultiCellThunk_Wrap(
    MedicalViewerMultiCellThunk* thunk,
    MedicalViewerMultiCell receiver)
    {
        // Handle for a multi cell, freed by MedicalViewerMultiCellThunk_Destroy or
        // DeletingDestroy.
        IntPtr addr = (IntPtr)GCHandle.Alloc(receiver);
        thunk->receiver = addr.ToPointer();

        return thunk;
    }


    internal static unsafe int MedicalViewerMultiCell_ActiveSubCellChangedCallback(
    HWND__* hWnd,
    int nCellIndex,
    int nSubCellIndex,
    int nPreviousSubCellIndex,
    void* pUserData)
    {
        // The handle is read through the multi cell wrapper, and the result is cast to
        // MedicalViewerMultiCell.
        return MedicalViewerMultiCell_MarshalFromNative((MedicalViewerMultiCell_Wrapper*)pUserData).ActiveSubCellChangedCallback(nCellIndex, nSubCellIndex, nPreviousSubCellIndex, pUserData);
    }

    internal static unsafe void LMMedicalViewerMultiCellPlusCallbacks_Free(NativeReceivers.MedicalViewerMultiCellPlusCallbacks* callbacks)
    {
        MedicalViewerMultiCellPlusCallbacks_FreeNativeData((MedicalViewerMultiCell_Wrapper*)callbacks);
    }

    [SecuritySafeCritical]
    internal static unsafe MedicalViewerMultiCell MedicalViewerMultiCell_MarshalFromNative(MedicalViewerMultiCell_Wrapper* wrapper)
    {
        // Throws InvalidCastException when the cell behind the handle is not a
        // MedicalViewerMultiCell.
        return (MedicalViewerMultiCell)MedicalViewerBaseCell_MarshalFromNative((MedicalViewerBaseCell_Wrapper*)wrapper);
    }

    [SecurityCritical]
    internal static unsafe void MedicalViewerMultiCellPlusCallbacks_FreeNativeData(MedicalViewerMultiCell_Wrapper* wrapper)
    {
        MedicalViewerBaseCellPlusCallbacks_FreeNativeData((MedicalViewerBaseCell_Wrapper*)wrapper);
    }

    /****************************************************************/
    /* MedicalViewerMPRCell Classes                                 */
    /****************************************************************/

    internal static unsafe int MedicalViewerMPRCell_MPRDataRequestedCallBack(
    uint uRequestType,
    void* pUserData)
    {
        // uRequestType is forwarded as received.
        return MedicalViewerMPRCell_MarshalFromNative((MedicalViewerMPRCell_Wrapper*)pUserData).MPRDataRequestedCallBack(uRequestType, pUserData);
    }

    internal static unsafe void LMMedicalViewerMPRCellPlusCallbacks_Free(NativeReceivers.MedicalViewerMPRCellPlusCallbacks* callbacks)
    {
        MedicalViewerMPRCellPlusCallbacks_FreeNativeData((MedicalViewerMPRCell_Wrapper*)callbacks);
    }

    [SecuritySafeCritical]
    internal static unsafe MedicalViewerMPRCell MedicalViewerMPRCell_MarshalFromNative(MedicalViewerMPRCell_Wrapper* wrapper)
    {
        // Throws InvalidCastException when the cell behind the handle is not a
        // MedicalViewerMPRCell.
        return (MedicalViewerMPRCell)MedicalViewerBaseCell_MarshalFromNative((MedicalViewerBaseCell_Wrapper*)wrapper);
    }

    [SecurityCritical]
    internal static unsafe void MedicalViewerMPRCellPlusCallbacks_FreeNativeData(MedicalViewerMPRCell_Wrapper* wrapper)
    {
        MedicalViewerBaseCellPlusCallbacks_FreeNativeData((MedicalViewerBaseCell_Wrapper*)wrapper);
    }

    internal static bool IsDerivedCell(MedicalViewerCell cell)
    {
        // MPR cells count as derived regardless of the flag, and any other cell depends on
        // Derivative. A null cell fails the is test and then throws NullReferenceException when
        // Derivative is read.
        return cell is MedicalViewerMPRCell || cell.Derivative;
    }

    /// <summary>
    /// Builds the native style bits: Bold is 1, Italic 2 and Underline 4, while Strikeout is not
    /// mapped. Bold | Underline gives 1 | 4 = 5, and Regular gives 0.
    /// </summary>
    internal static int FontStyleToFlags(FontStyle style)
    {
        int flags = 0;
        if ((style & FontStyle.Bold) == FontStyle.Bold)
        {
            // Plain assignment is enough here because flags is still 0.
            flags = 1;
        }
        if ((style & FontStyle.Italic) == FontStyle.Italic)
        {
            flags = flags | 2;
        }
        if ((style & FontStyle.Underline) == FontStyle.Underline)
        {
            flags = flags | 4;
        }
        return flags;
    }

    /****************************************************************/
    /* Thunk Destruction                                            */
    /****************************************************************/

    internal static unsafe void AnnStreamRedirectThunk_Destroy(AnnStreamRedirectThunk* thunk)
    {
        // Reached from AnnStreamRedirectThunk.Release with a pinned pointer to the struct.
        AnnStreamRedirects_FreeNativeData((AnnStreamRedirects_Wrapper*)thunk);
    }

    internal static unsafe void* MedicalViewerCellThunk_DeletingDestroy(MedicalViewerCellThunk* thunk, uint flags)
    {
        // Frees the handle through the cell free helper before any memory is released.
        MedicalViewerCellPlusCallbacks_FreeNativeData((MedicalViewerCell_Wrapper*)thunk);
        if ((flags & 1u) != 0u)
        {
            delete(thunk);
        }
        return thunk;
    }

    internal static unsafe void MedicalViewerCellThunk_Destroy(MedicalViewerCellThunk* thunk)
    {
        MedicalViewerCellPlusCallbacks_FreeNativeData((MedicalViewerCell_Wrapper*)thunk);
    }

    internal static unsafe void* MedicalViewerMPRCellThunk_DeletingDestroy(MedicalViewerMPRCellThunk* thunk, uint flags)
    {
        // Same sequence as the other DeletingDestroy functions: free the handle, then release the
        // memory only when bit 0 of flags is set.
        MedicalViewerMPRCellPlusCallbacks_FreeNativeData((MedicalViewerMPRCell_Wrapper*)thunk);
        if ((flags & 1u) != 0u)
        {
            delete(thunk);
        }
        return thunk;
    }

    internal static unsafe void MedicalViewerMPRCellThunk_Destroy(MedicalViewerMPRCellThunk* thunk)
    {
        MedicalViewerMPRCellPlusCallbacks_FreeNativeData((MedicalViewerMPRCell_Wrapper*)thunk);
    }

    internal static unsafe void* MedicalViewerMultiCellThunk_DeletingDestroy(MedicalViewerMultiCellThunk* thunk, uint flags)
    {
        // Frees the multi cell's handle before the optional delete, matching the order in the
        // other DeletingDestroy functions.
        MedicalViewerMultiCellPlusCallbacks_FreeNativeData((MedicalViewerMultiCell_Wrapper*)thunk);
        if ((flags & 1u) != 0u)
        {
            delete(thunk);
        }
        return thunk;
    }

    internal static unsafe void MedicalViewerMultiCellThunk_Destroy(MedicalViewerMultiCellThunk* thunk)
    {
        MedicalViewerMultiCellPlusCallbacks_FreeNativeData((MedicalViewerMultiCell_Wrapper*)thunk);
    }

    internal static unsafe void* MedicalViewerBaseCellThunk_DeletingDestroy(MedicalViewerBaseCellThunk* thunk, uint flags)
    {
        // Uses the base helper directly, the same one that every cell kind's free ends in.
        MedicalViewerBaseCellPlusCallbacks_FreeNativeData((MedicalViewerBaseCell_Wrapper*)thunk);
        if ((flags & 1u) != 0u)
        {
            delete(thunk);
        }
        return thunk;
    }

    internal static unsafe void MedicalViewerBaseCellThunk_Destroy(MedicalViewerBaseCellThunk* thunk)
    {
        MedicalViewerBaseCellPlusCallbacks_FreeNativeData((MedicalViewerBaseCell_Wrapper*)thunk);
    }

    /****************************************************************/
    /* Mouse Button Conversion                                      */
    /****************************************************************/

    internal static MouseButtons ConvertMouseButtons(MedicalViewerMouseButtons mouseButton)
    {
        // Values outside the six named members fall to default and become None.
        switch (mouseButton)
        {
            case MedicalViewerMouseButtons.None:
                return MouseButtons.None;

            case MedicalViewerMouseButtons.Left:
                return MouseButtons.Left;

            case MedicalViewerMouseButtons.Right:
                return MouseButtons.Right;

            case MedicalViewerMouseButtons.Middle:
                return MouseButtons.Middle;

            case MedicalViewerMouseButtons.Xbutton1:
                return MouseButtons.XButton1;

            case MedicalViewerMouseButtons.Xbutton2:
                return MouseButtons.XButton2;

            default:
                return MouseButtons.None;
        }
    }

    /// <summary>
    /// uMessage is a MedicalViewerMouseButtons value as an unsigned number, as produced by
    /// ConvertMouseButtonsFromMessage, not a window message. For example, message 517 becomes
    /// (int)Right there and MouseButtons.Right here.
    /// </summary>
    internal static MouseButtons ConvertMouseButtonsFromValue(uint uMessage)
    {
        switch (uMessage)
        {
            case (uint)MedicalViewerMouseButtons.None:
                return MouseButtons.None;

            case (uint)MedicalViewerMouseButtons.Left:
                return MouseButtons.Left;

            case (uint)MedicalViewerMouseButtons.Right:
                return MouseButtons.Right;

            case (uint)MedicalViewerMouseButtons.Middle:
                return MouseButtons.Middle;

            case (uint)MedicalViewerMouseButtons.Xbutton1:
                return MouseButtons.XButton1;

            case (uint)MedicalViewerMouseButtons.Xbutton2:
                return MouseButtons.XButton2;

            default:
                return MouseButtons.None;
        }
    }

    /****************************************************************/
    /* Native Wrapper Data                                          */
    /****************************************************************/

    internal static unsafe NativeReceivers.AnnStreamRedirect* LMAnnStreamRedirect_Wrap(
    NativeReceivers.AnnStreamRedirect* redirect,
    AnnStreamRedirects receiver)
    {
        // Same allocation as AnnStreamRedirectThunk_Wrap but on the NativeReceivers form;
        // LMAnnStreamRedirect_Free releases it.
        IntPtr addr = (IntPtr)GCHandle.Alloc(receiver);
        redirect->receiver = addr.ToPointer();

        return redirect;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void AnnStreamRedirects_FreeNativeData(
        AnnStreamRedirects_Wrapper* wrapper)
    {
        // receiver must still hold a live handle; after this call it is null.
        IntPtr addr = (IntPtr)(wrapper->receiver);
        GCHandle handle = (GCHandle)addr;
        handle.Free();
        wrapper->receiver = null;
    }

    internal static unsafe NativeReceivers.MedicalViewerBaseCellPlusCallbacks* LMMedicalViewerBaseCellPlusCallbacks_Wrap(
    NativeReceivers.MedicalViewerBaseCellPlusCallbacks* callbacks,
    MedicalViewerBaseCell receiver)
    {
        // Handle for the NativeReceivers base cell struct, released by
        // LMMedicalViewerBaseCellPlusCallbacks_Free.
        IntPtr addr = (IntPtr)GCHandle.Alloc(receiver);
        callbacks->receiver = addr.ToPointer();

        return callbacks;
    }

    internal static unsafe MedicalViewerBaseCell LMMedicalViewerBaseCellPlusCallbacks_MarshalFromNative(NativeReceivers.MedicalViewerBaseCellPlusCallbacks* callbacks)
    {
        // Uses the same handle lookup as the base cell callbacks.
        return MedicalViewerBaseCell_MarshalFromNative((MedicalViewerBaseCell_Wrapper*)callbacks);
    }

    internal static unsafe NativeReceivers.MedicalViewerBaseCellPlusCallbacks* LMMedicalViewerBaseCellPlusCallbacks_FromUserData(void* userData)
    {
        // An unchecked cast of the callback user data; the pointer must come from
        // LMMedicalViewerBaseCellPlusCallbacks_Wrap.
        return (NativeReceivers.MedicalViewerBaseCellPlusCallbacks*)userData;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void MedicalViewerBaseCellPlusCallbacks_FreeNativeData(
        MedicalViewerBaseCell_Wrapper* wrapper)
    {
        // The cell, multi cell and MPR cell free helpers all end here, so one handle is freed per
        // wrap whatever the cell type.
        IntPtr addr = (IntPtr)(wrapper->receiver);
        GCHandle handle = (GCHandle)addr;
        handle.Free();
        // Nulling receiver leaves the struct in its unwrapped state.
        wrapper->receiver = null;
    }

    internal static unsafe NativeReceivers.MedicalViewerCellPlusCallbacks* LMMedicalViewerCellPlusCallbacks_Wrap(
    NativeReceivers.MedicalViewerCellPlusCallbacks* callbacks,
    MedicalViewerCell receiver)
    {
        // The receiver is typed as MedicalViewerCell, so the cast in
        // LMMedicalViewerCellPlusCallbacks_MarshalFromNative succeeds for handles made here.
        IntPtr addr = (IntPtr)GCHandle.Alloc(receiver);
        callbacks->receiver = addr.ToPointer();

        return callbacks;
    }

    internal static unsafe MedicalViewerCell LMMedicalViewerCellPlusCallbacks_MarshalFromNative(NativeReceivers.MedicalViewerCellPlusCallbacks* callbacks)
    {
        // Goes through MedicalViewerCell_MarshalFromNative, which casts the base cell result to
        // MedicalViewerCell.
        return MedicalViewerCell_MarshalFromNative((MedicalViewerCell_Wrapper*)callbacks);
    }

    internal static unsafe NativeReceivers.MedicalViewerCellPlusCallbacks* LMMedicalViewerCellPlusCallbacks_FromUserData(void* userData)
    {
        // userData must have been filled by LMMedicalViewerCellPlusCallbacks_Wrap.
        return (NativeReceivers.MedicalViewerCellPlusCallbacks*)userData;
    }
}

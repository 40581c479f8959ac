/*
 * Declares, in one partial class, the native entry points and fixed-address static state that
 * managed code uses to drive Win32 windows, GDI, the C runtime and a large set of L_DispContainer
 * and related functions. Three binding styles appear. Some are DllImport declarations naming
 * KERNEL32, USER32, GDI32 or MSVCR100 with a set calling convention, some are extern declarations
 * marked MethodImplOptions.Unmanaged | PreserveSig that name no library, and some are bodiless
 * partial declarations. Data crosses the boundary as raw pointers: window handles as HWND__*, a
 * container-level handle as void*, and results written back through pointer parameters into
 * caller-owned locals or structs. Every call therefore needs an unsafe context, and each pointer
 * must stay valid and unmoved until the call returns. The static fields at the top are the only
 * state declared here.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal partial class NativeMethods
{
	/// <summary>
	/// FixedAddressValueType keeps each of these static value-type fields at one address for its
	/// whole lifetime, so a pointer to it that native code holds stays valid while the runtime
	/// moves other managed data.
	/// </summary>
	[FixedAddressValueType] internal static int commode;
	[FixedAddressValueType] internal static CrtImplementationDetails.Progress.State progress;
	[FixedAddressValueType] internal static bool nativeStartupState;
	/// <summary>
	/// Despite its name, crtImageBase, like imageBase, is typed as
	/// CrtImplementationDetails.Progress.State and not as a pointer, so it holds a state value and
	/// cannot be used as an address.
	/// </summary>
	[FixedAddressValueType] internal static CrtImplementationDetails.Progress.State crtImageBase;
	[FixedAddressValueType] internal static int literalD;
	[FixedAddressValueType] internal static CrtImplementationDetails.Progress.State imageBase;
	[FixedAddressValueType] internal static CrtImplementationDetails.Progress.State moduleState;
	/// <summary>
	/// An unsigned count. Code that decrements it must check for zero first, or it wraps around to
	/// 4294967295 instead of going negative.
	/// </summary>
	[FixedAddressValueType] internal static uint __exit_list_size_app_domain;
	/// <summary>
	/// Typed as a pointer to delegate*&lt;void&gt; slots, each a parameterless function pointer
	/// returning nothing, called with the managed calling convention because no unmanaged[...] is
	/// given. Paired with the end pointer below, pointer subtraction counts slots and not bytes:
	/// with 8-byte pointers, an end 24 bytes past the begin gives 3.
	/// </summary>
	[FixedAddressValueType] internal unsafe static delegate*<void>* __onexitbegin_app_domain;
	[FixedAddressValueType] internal unsafe static delegate*<void>* __onexitend_app_domain;
	[FixedAddressValueType] internal unsafe static void* securityCookieComplement;
	[FixedAddressValueType] internal static int fmode;

	/// <summary>
	/// DecodePointer reverses EncodePointer, so DecodePointer(EncodePointer(p)) returns p within
	/// the same process. The secret used is per process, so an encoded value means nothing in
	/// another process. No CallingConvention is set, so the platform default (Winapi, StdCall on
	/// x86) applies. SetLastError is off, so no error code is captured.
	/// </summary>
	[DllImport("KERNEL32.dll")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* DecodePointer(void* Ptr);

	/// <summary>
	/// Cdecl matches how MSVCR100 exports its C-runtime functions. Declaring it StdCall would leave
	/// the stack unbalanced on x86, because caller and callee would each expect the other to clean
	/// it up.
	/// </summary>
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* _encoded_null();

	/// <summary>
	/// SecurityCritical with ReliabilityContract(WillNotCorruptState, Cer.Success) marks this and
	/// its two neighbours as callable inside a constrained execution region. There the runtime
	/// prepares them ahead of time, so binding them cannot fail midway through a finally block.
	/// Encoding is deterministic within a process, so two encodings of the same pointer compare
	/// equal.
	/// </summary>
	[DllImport("KERNEL32.dll")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* EncodePointer(void* Ptr);

	/// <summary>
	/// Declarations like this carry MethodImplOptions.Unmanaged | PreserveSig and no DllImport, so
	/// no library name, calling convention or SetLastError capture is set on them. PreserveSig
	/// hands the int result back exactly as the native function returns it, never as an exception,
	/// so the caller must test it.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerSetBorderThickness(HWND__* p0, int p1);

	/// <summary>
	/// The setter and the getter below share one signature, including double* p2. The declaration
	/// fixes no element count for p2, so the caller's buffer must be as large as the native code
	/// reads or writes, and it must stay pinned for the whole call.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int APISetSubCellImageOrientation(HWND__* p0, int p1, double* p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int APIGetSubCellImageOrientation(HWND__* p0, int p1, double* p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int APISetResumeCalculation(HWND__* p0, int p1);

	/// <summary>
	/// Returns nothing, so the only output is what lands behind p3, and the return value gives no
	/// sign that p0 or p1 was rejected.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void L_DispContainerGetPosition(void* p0, int p1, int p2, double* p3);

	/// <summary>
	/// Takes p3 as a double value, whereas L_DispContainerGetPosition writes through a double
	/// pointer. Pass a value here and an address there.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void L_DispContainerSetPosition(void* p0, int p1, int p2, double p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerExplodeViewer(void* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetFullExploded(void* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int GetSubCell(HWND__* p0, int p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void AlignCellWithThis(HWND__* p0, HWND__* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void SetPhotometricInterpretation(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerGetClientPixel(HWND__* p0, int p1, tagPOINT* p2, tagPOINT* p3, uint p4);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetSnapRuler(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerRemoveCell(void* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerRemoveCutPlaneLines(HWND__* p0, int p1, uint p2);

	/// <summary>
	/// Mixes a container-level void* (p0) with a window handle (p2). Any C# pointer, HWND__*
	/// included, converts implicitly to void*, so a window handle passed as p0 compiles without
	/// complaint and the compiler cannot catch the swap.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerAddGeneratorLine(void* p0, int p1, HWND__* p2, tagGENERATORREFERENCELINE* p3, int p4, uint p5);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void L_SetReferenceLineThickness(HWND__* p0, int p1, double p2);

	/// <summary>
	/// Writes one double through p2 and returns nothing, so pass the address of a double local. Its
	/// setter L_SetReferenceLineThickness takes the value directly.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void L_GetReferenceLineThickness(HWND__* p0, int p1, double* p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void L_DispContainerMoveReferenceBy(HWND__* p0, int p1, double p2, double p3);

	/// <summary>
	/// Two separate double pointers receive the results. Both must point at writable doubles, and
	/// passing the same address twice leaves only whichever value the native code writes last.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void L_DispContainerGetReferenceCenter(HWND__* p0, int p1, double* p2, double* p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void L_DispContainerSetReferenceLinePoint(HWND__* p0, int p1, int p2, _ANNPOINT* p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void L_DispContainerGetReferenceLinePoint(HWND__* p0, int p1, int p2, _ANNPOINT* p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int GetGeneratorIndexInAPI(HWND__* p0, int p1, uint p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void APIEnabledReferenceLine(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void APISetReferenceColor(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_APISetReferenceLineMovable(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerShowTitlebar(HWND__* p0, uint p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetIconProperties(HWND__* p0, int p1, tagDISPCONTAINERTITLEBARICONPROPS* p2, uint p3);

	/// <summary>
	/// The action data travels as an untyped void* p3, so the compiler checks nothing about the
	/// struct behind it. L_DispContainerGetActionProperties has the same parameter list, so the
	/// same buffer type fits both calls.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetActionProperties(HWND__* p0, int p1, int p2, void* p3, uint p4);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerFreezeCell(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSelectCell(HWND__* p0, int p1, uint p2);

	/// <summary>
	/// Converts the point at p1 in place from screen coordinates to the client coordinates of
	/// window p0. For example, with the client area's top-left at screen (100, 50), the point (130,
	/// 80) becomes (30, 30). Returns zero on failure, and SetLastError lets
	/// Marshal.GetLastWin32Error report why.
	/// </summary>
	[DllImport("USER32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int ScreenToClient(HWND__* p0, tagPOINT* p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int IsThereEnoughUserObjects(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int GetPotentialNumberOfHandles(HWND__* p0);

	/// <summary>
	/// Writes an unsigned value through p1. L_DispContainerSetFirstVisibleRow takes the same void*
	/// handle and a uint by value, so a value read here can be passed back unchanged.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetFirstVisibleRow(void* p0, uint* p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetFirstVisibleRow(void* p0, uint p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void SetAllowMultipleSelection(void* p0, int p1);

	/// <summary>
	/// Shares tagDISPCONTAINERTITLEBARICONPROPS with L_DispContainerGetIconProperties, so a struct
	/// filled by that getter can be edited field by field and passed back here.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerSetIconProperties(HWND__* p0, int p1, tagDISPCONTAINERTITLEBARICONPROPS* p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerSetTitlebarProperties(HWND__* p0, tagDISPCONTAINERTITLEBARPROPS* p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerIsCellSelected(HWND__* p0, uint p1);

	/// <summary>
	/// Its first parameter is the container-level void*, not the window handle that
	/// L_DispContainerIsCellSelected above takes.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerGetCellCount(void* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int ClipCursor(tagRECT* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int ConfineCursorWithinRect(HWND__* p0, tagRECT* p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int SetWindowPos(HWND__* p0, HWND__* p1, int p2, int p3, int p4, int p5, uint p6);

	/// <summary>
	/// Fills p0 with left p1, top p2, right p3 and bottom p4, without checking their order. Right
	/// and bottom lie just outside the rectangle, so SetRect(&amp;r, 10, 20, 110, 70) gives one 100
	/// wide and 50 high.
	/// </summary>
	[DllImport("USER32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int SetRect(tagRECT* p0, int p1, int p2, int p3, int p4);

	/// <summary>
	/// Takes the container-level void* and a tagDISPCONTAINERPROPERTIES pointer.
	/// L_DispContainerSetProperties takes the same pair, so one struct can go through both calls.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetProperties(void* p0, tagDISPCONTAINERPROPERTIES* p1, uint p2);

	/// <summary>
	/// Takes a window handle and returns a void*, the pointer type that container-level calls such
	/// as L_DispContainerGetProperties, L_DispContainerGetCellCount and L_DispContainerRemoveCell
	/// take as p0.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void* L_IntDispContainerGetHandle(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerSetProperties(void* p0, tagDISPCONTAINERPROPERTIES* p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void delete(void* p0);

	/// <summary>
	/// The @ prefix lets the C# keyword new serve as the method name and is not part of it. The
	/// size is a uint, so one request is capped at 4294967295 bytes.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void* @new(uint p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int CallDefaultWindowProc(HWND__* p0, uint p1, uint p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void SendActionCallBack(tagCONTAINER* p0, HWND__* p1, uint p2, uint p3, int p4);

	/// <summary>
	/// Passes the message to the window procedure of its target window and returns that procedure's
	/// result. The tagMSG must come from PeekMessageW or a similar call on the same thread, because
	/// a window's procedure runs on the thread that owns the window.
	/// </summary>
	[DllImport("USER32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int DispatchMessageW(tagMSG* p0);

	/// <summary>
	/// Returns nonzero when the message was a key message that produced a character message. That
	/// character message is posted to the queue for a later PeekMessageW, not delivered here.
	/// </summary>
	[DllImport("USER32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int TranslateMessage(tagMSG* p0);

	/// <summary>
	/// Never blocks: returns nonzero when a message was waiting and zero otherwise. With p1 null
	/// and p2, p3 both 0 it looks at every message of the calling thread, and p4 chooses whether
	/// the message is removed (PM_REMOVE is 1, PM_NOREMOVE 0). A drain loop calls this, then
	/// TranslateMessage, then DispatchMessageW. Without TranslateMessage, key presses produce no
	/// WM_CHAR.
	/// </summary>
	[DllImport("USER32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int PeekMessageW(tagMSG* p0, HWND__* p1, uint p2, uint p3, uint p4);

	/// <summary>
	/// Blocks until the target window's procedure has handled the message, then returns its result.
	/// If the window belongs to another thread, the call waits for that thread to process the
	/// message, so it never returns while that thread is itself waiting on the caller.
	/// </summary>
	[DllImport("USER32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int SendMessageW(HWND__* p0, uint p1, uint p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe uint GetActionType(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int IsActionStarted(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void ApplySelectionOnMouseDown(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int UpdateActiveSubCell(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void CancelWheelTimerIfOn(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int API_ShowMangnifyGlass(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int UpdateWindow(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int InvalidateRect(HWND__* p0, tagRECT* p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int API_MoveMangnifyGlass(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int API_StopMangnifyGlass(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int API_ShowMangifyIfCursorIsOverTheCell(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int API_EnableAutomaticMangifyGlass(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int GetGrayBitmapPixelColor(HWND__* p0, int p1, int p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int InsideSubCellImage(HWND__* p0, int p1, int p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial double GetDistanceFromTwoPoints(HWND__* p0, int p1, float p2, float p3, float p4, float p5, float p6, float p7);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void RecalculateCellImageDimensions(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void AddCellNewImageData(HWND__* p0, HBITMAPLIST__* p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void ApplyWindowLevelEffect(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int GetFramesCount(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetCellBitmapList(HWND__* p0, HBITMAPLIST__* p1, int p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void AddEmptyImage(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void AddCellNewImageData_LowMemory(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void FreeEveryThingAndRequestNewFrames(HWND__* p0);

	/// <summary>
	/// Writes the cursor position in screen coordinates. Pass the same tagPOINT to ScreenToClient
	/// to get it relative to a window's client area. A zero return means failure, explained by
	/// Marshal.GetLastWin32Error.
	/// </summary>
	[DllImport("USER32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int GetCursorPos(tagPOINT* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static partial int IsMultipleClickAction(int p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int API_ZoomToRectangle(HWND__* p0, int p1, int p2, int p3, int p4);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int API_ZoomOnClick(HWND__* p0, int p1, int p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	internal static partial short GetKeyState(int p0);

	/// <summary>
	/// Returns an HICON__*, the same pointer type DestroyCursor takes.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial HICON__* API_GetActionCursor(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerRequestOnScroll(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void GetClientCorr(HWND__* p0, int p1, double p2, double p3, tagPOINT* p4);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void GetBitmapPointF(HWND__* p0, int p1, tagPOINT* p2, _ANNPOINT* p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetViewerScrollAlignLeft(void* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetCellScrollAlignLeft(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void SetSynchronizationFlag(void* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void GetRulerMeasurment(HWND__* p0, int p1, float* p2, float* p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int CheckIfMouseOverOtherStuff(HWND__* p0, int p1, int p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int GetSubCellIndex(HWND__* p0, int p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_SetShowReferenceLineForSelectedCellsOnly(void* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void L_DispContainerFillSplitterArray(void* p0, double* p1, int p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial double GetImageScale(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int APIUpdateAllCells(void* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe uint GetMPRType(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int DestroyCursor(HICON__* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int GetDefaultWidthAndCenter(_BITMAPHANDLE* p0, int* p1, int* p2);

	/// <summary>
	/// p2 and p3 give the window's new screen position and size, p4 and p5 the source device
	/// context and the point to copy from, p6 a colour key, p7 the blend settings and p8 flags
	/// choosing among them. A null p2 or p3 keeps the current position or size. Returns zero on
	/// failure.
	/// </summary>
	[DllImport("USER32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int UpdateLayeredWindow(HWND__* p0, HDC__* p1, tagPOINT* p2, tagSIZE* p3, HDC__* p4, tagPOINT* p5, uint p6, _BLENDFUNCTION* p7, uint p8);

	/// <summary>
	/// Returns the object that was selected into device context p0 before this call, or null on
	/// failure. That earlier object should be selected back before the DC is released, because GDI
	/// will not delete an object while it is still selected into a DC.
	/// </summary>
	[DllImport("GDI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* SelectObject(HDC__* p0, void* p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int DeleteObject(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerSetSpyGlassProperties(HWND__* p0, tagSPYGLASSSTRUCT* p1);

	/// <summary>
	/// Set and Get both take a tagSPYGLASSSTRUCT pointer and nothing else besides the window, so
	/// one struct can be read, changed and written back. The int results come back unchanged, so
	/// failures show only in the value returned.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetSpyGlassProperties(HWND__* p0, tagSPYGLASSSTRUCT* p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void RepaintCellAndApplyWindowLevel(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerSetZoomCenterPoint(HWND__* p0, double p1, double p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void API_SetScaleType(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerGetRulerLength(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetShowCellRulerLength(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerSetRulerAttributes(HWND__* p0, tagRULERATTRIBS* p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetScaleTagType(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int SetRequestedFrameThumbnail(HWND__* p0, _BITMAPHANDLE* p1, int p2, int p3, int p4);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int RenableRepaint(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int DisableRepaint(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int SetEnableCellLowMemoryUsage(HWND__* p0, int p1, int p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void L_SetFirstAndLastFlag(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int DisableLowMemoryUsage(HWND__* p0);

	/// <summary>
	/// Two separate int pointers receive results. Pass the addresses of two distinct int locals;
	/// the int p1 is passed by value.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int GetFirstAndLastVisiblePosition(HWND__* p0, int p1, int* p2, int* p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void UpdateImage(HWND__* p0, int p1, HBITMAPLIST__* p2);

	/// <summary>
	/// Takes no window handle, only four double pointers. Each must point at writable memory for
	/// the duration of the call.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void GetPerpendcularLine(double* p0, double* p1, double* p2, double* p3);

	/// <summary>
	/// A C# char is a 16-bit UTF-16 unit, so p2 points at wide characters. A managed string passed
	/// here must be pinned, for example with fixed (char* s = name), which also gives a buffer
	/// ending in a null character.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void SetMPRName(HWND__* p0, uint p1, char* p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetWindowLevelBounds(HWND__* p0, int p1, int p2, int p3, int p4, int p5, int p6);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerSetMPRColor(HWND__* p0, uint p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerShowMPRCrossHair(HWND__* p0, int p1, uint p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerShowSlabBoundaries(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerIsSlabEnabled(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int IsDerivedFromBaseCell(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerDrawReferenceLineBoundaries(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int GetNETGeneratorIndex(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void ApplyFusedImageWindowLevel(HWND__* p0, _BITMAPHANDLE* p1, int p2, int p3, int p4, int p5);

	/// <summary>
	/// Copies the rectangle at p1 into p0, destination first. Returns nonzero on success and zero
	/// on failure, so swapping the arguments silently overwrites the source.
	/// </summary>
	[DllImport("USER32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int CopyRect(tagRECT* p0, tagRECT* p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int SubCellVisible(HWND__* p0, int p1);

	/// <summary>
	/// p3 is a pointer to a pointer, so the caller passes the address of a double* variable, not a
	/// double buffer. D3DXVECTOR3* p2 is a single pointer beside it.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int FindBestAligned(HWND__* p0, int p1, D3DXVECTOR3* p2, double** p3, int p4);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void APISetOrientationAndMeasurement(HWND__* p0, int p1, uint p2, uint p3, uint p4, uint p5, uint p6, uint p7, float p8);

	/// <summary>
	/// Rounds toward positive infinity: 2.1 gives 3.0 and -2.1 gives -2.0.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static partial double ceil(double p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial float GetBitmapDisplayRatio(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void GetClientDistance(HWND__* p0, int p1, double p2, double p3, tagMYPOINTF* p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe uint GetCurrentPressedMouseButton(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void RepaintSubCell(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int CanUpdateView(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetRulerUnit(HWND__* p0, uint* p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetRulerUnit(HWND__* p0, uint p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerEndUpdate(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerBeginUpdate(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetActionCount(HWND__* p0, int* p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetKeyboardAction(HWND__* p0, int p1, int p2, uint* p3, uint* p4, uint p5);

	/// <summary>
	/// The getter writes through two uint pointers, p3 and p4, and this setter takes the same two
	/// values as plain uints in the same positions, so a pair read there can be passed here
	/// unchanged.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetKeyboardAction(HWND__* p0, int p1, int p2, uint p3, uint p4);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerGetActionProperties(HWND__* p0, int p1, int p2, void* p3, uint p4);

	/// <summary>
	/// This overload takes a std.nothrow_t pointer, the C++ nothrow form of new, which reports
	/// allocation failure as a null result instead of throwing. Callers must check the result for
	/// null before using it.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* @new(uint p0, std.nothrow_t* p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerIsButtonValid(HWND__* p0, int p1, int p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerIsActionActive(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerAlwaysInterplate(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetAction(HWND__* p0, int p1, int p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerAddAction(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerRemoveAction(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static partial int NumberOfCells();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerEnableExploded(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerIsEnableExploded(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerIsDerivative(HWND__* p0, uint p1);

	/// <summary>
	/// Has the same parameter list as L_DispContainerStartAnimation below, so the compiler cannot
	/// tell a call to one from a call to the other. The names differ only by the L_ prefix.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int DispContainerStartAnimation(HWND__* p0, int p1, int p2, int p3, uint p4);

	/// <summary>
	/// L_IntDispContainerStopAnimation and L_DispContainerStopAnimation also share one signature
	/// (window handle and uint), so a call to the other one compiles without complaint.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_IntDispContainerStopAnimation(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerStopAnimation(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerStartAnimation(HWND__* p0, int p1, int p2, int p3, uint p4);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerIsCellAnimated(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerSetAnimationProperties(HWND__* p0, tagDISPANIMATIONPROPS* p1, uint p2);

	/// <summary>
	/// Set and Get take the same tagDISPANIMATIONPROPS pointer and trailing uint, so a struct read
	/// here can be edited and passed back to L_DispContainerSetAnimationProperties.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetAnimationProperties(HWND__* p0, tagDISPANIMATIONPROPS* p1, uint p2);

	/// <summary>
	/// Shows a modal box owned by p0 (null for none) with text p1 and caption p2, both
	/// null-terminated UTF-16, and waits for the user. Returns the id of the button pressed, such
	/// as 1 (IDOK) or 2 (IDCANCEL). Zero means it could not be shown; the reason comes from
	/// Marshal.GetLastWin32Error.
	/// </summary>
	[DllImport("USER32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int MessageBoxW(HWND__* p0, char* p1, char* p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetCellPosition(void* p0, int p1, uint* p2, uint* p3, uint p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void UpdateCellTagFont(HWND__* p0, int p1, uint p2, char* p3, int p4, float p5, uint p6);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerSetScaleMinMaxValue(HWND__* p0, int p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void SetSynchronizationID(HWND__* p0, char* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int GetBitmapInfo(HWND__* p0, int p1, tagDISPCONTAINERBITMAPINFO* p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void GetImageWidthHeight(HWND__* p0, int p1, int* p2, int* p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerIsCellFrozen(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerRepaintSubCell(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetCellTag(HWND__* p0, uint p1, uint p2, uint p3, char* p4, uint p5);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int UpdateAllTagsFont(HWND__* p0, int p1, char* p2, int p3, float p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerLoadRegion(HWND__* p0, char* p1, int p2, int p3, uint p4);

	/// <summary>
	/// L_DispContainerLoadRegion and L_DispContainerSaveRegion share one signature, so swapping
	/// them compiles. The char* p1 is a UTF-16 buffer that must stay pinned for the call.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerSaveRegion(HWND__* p0, char* p1, int p2, int p3, uint p4);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void UpdateNetAnnotation(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetBitmapPixel(HWND__* p0, int p1, tagPOINT* p2, tagPOINT* p3, uint p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetCellScaleMode(HWND__* p0, int p1, uint* p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetCellScaleMode(HWND__* p0, int p1, uint p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerGetCellScale(HWND__* p0, int p1, double* p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetCellScale(HWND__* p0, int p1, double p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerEditSubCellTag(HWND__* p0, int p1, uint p2, uint p3, tagDISPCELLTAGINFO* p4, uint p5);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerEditCellTag(HWND__* p0, uint p1, uint p2, tagDISPCELLTAGINFO* p3, uint p4);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerDeleteCellTag(HWND__* p0, uint p1, uint p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerDeleteSubCellTag(HWND__* p0, int p1, uint p2, uint p3, uint p4);

	/// <summary>
	/// The sub-cell tag calls add a leading int p1 in front of the arguments their cell-level
	/// counterparts take: L_DispContainerGetCellTag is (HWND__*, uint, uint, tagDISPCELLTAGINFO*,
	/// uint) and this is (HWND__*, int, uint, uint, tagDISPCELLTAGINFO*, uint). Because all these
	/// slots are integers, a shifted argument list compiles silently.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetSubCellTag(HWND__* p0, int p1, uint p2, uint p3, tagDISPCELLTAGINFO* p4, uint p5);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerGetCellTag(HWND__* p0, uint p1, uint p2, tagDISPCELLTAGINFO* p3, uint p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int UpdateSubCellFont(HWND__* p0, int p1, int p2, uint p3, char* p4, int p5, float p6, uint p7);

	/// <summary>
	/// Unlike the other tag calls, its first parameter is a _BITMAPHANDLE* and it takes no window
	/// handle. Its two char* arguments are separate UTF-16 buffers that must both stay pinned.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerBurnTag(_BITMAPHANDLE* p0, uint p1, uint p2, char* p3, char* p4, int p5, float p6, int p7, int p8, int p9, uint p10);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetSubCellTag(HWND__* p0, int p1, uint p2, uint p3, uint p4, char* p5, uint p6);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerCheckTitlebarIcon(HWND__* p0, int p1, int p2, int p3, uint p4);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerIsTitlebarIconChecked(HWND__* p0, int p1, int p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerIsSubCellFrozen(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerFreezeSubCell(HWND__* p0, int p1, int p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerRectToRgn(HWND__* p0, int p1, uint p2, int p3, int p4, _ANNRECT* p5, double p6, double p7, uint p8);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerCalibrateCell(HWND__* p0, int p1, double p2, uint p3, double p4, uint p5, uint p6);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_ReverseLabels(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_FlipLabels(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void RepaintCell(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_RotateLabels(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerRepaintCell(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void SetRulerMeasurment(HWND__* p0, int p1, float p2, float p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerInsertCellForDotNetVersion(HWND__* p0, void* p1, int p2, uint p3, int p4, int p5, uint p6);

	/// <summary>
	/// The four D3DXVECTOR3 arguments are passed by value, so the native code receives copies and
	/// none of its changes reach the caller's vectors. Only p3 and p4, passed as pointers, point
	/// back into caller memory.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerSetAdditionalProperties(HWND__* p0, D3DXVECTOR3 p1, D3DXVECTOR3 p2, double* p3, char* p4, D3DXVECTOR3 p5, D3DXVECTOR3 p6, uint p7, int p8);

	/// <summary>
	/// Returns a pseudo-random int from 0 to RAND_MAX, which is 32767 in this runtime, drawn from
	/// the C runtime's own state, so System.Random and its seeding have no effect on it. For
	/// example, rand() % 10 gives 0 to 9, with slightly uneven odds because 32768 is not a multiple
	/// of 10.
	/// </summary>
	[DllImport("MSVCR100.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int rand();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerSetExploded(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerIsExploded(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int APIInit(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static partial int TestAvailabeGDIMemory();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerSetCellProperties(HWND__* p0, tagDISPCELLPROPERTIES* p1, uint p2);

	/// <summary>
	/// Set and Get share tagDISPCELLPROPERTIES and a trailing uint, so the usual pattern is to
	/// read, change fields and write the same struct back.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetCellProperties(HWND__* p0, tagDISPCELLPROPERTIES* p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial HBITMAP__* L_DispContainerPrintSubCell(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial HBITMAP__* L_DispContainerPrintCell(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerResetWindowLevelValues(HWND__* p0, int p1, uint p2);

	/// <summary>
	/// Writes two ints through p2 and p3. L_DispContainerSetDefaultWindowLevelValues takes the same
	/// two values as plain ints in the same positions, so a pair read here can be passed there
	/// unchanged.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetDefaultWindowLevelValues(HWND__* p0, int p1, int* p2, int* p3, uint p4);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetDefaultWindowLevelValues(HWND__* p0, int p1, int p2, int p3, uint p4);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerIsBitmapInverted(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerInvertBitmap(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerIsBitmapFlipped(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerIsBitmapReversed(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerReverseBitmap(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerFlipBitmap(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetRotateBitmapPerspectiveAngle(HWND__* p0, int p1, int* p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerRotateBitmapPerspective(HWND__* p0, int p1, int p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerGetCellWidthCenter(HWND__* p0, int p1, int* p2, int* p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetCellWidthCenter(HWND__* p0, int p1, int p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int EnableCellWindowLevelBoundaries(HWND__* p0, int p1);

	/// <summary>
	/// Reads two doubles into p2 and p3. L_DispContainerSetCellOffset takes them by value in the
	/// same order, so an offset read here can be adjusted and written back.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerGetCellOffset(HWND__* p0, int p1, double* p2, double* p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetCellOffset(HWND__* p0, int p1, double p2, double p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int UpdateCellData(HWND__* p0, int p1, int p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int APISetCellVoxelSpacing(HWND__* p0, float p1, float p2, float p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int APISetPatientOrientation(HWND__* p0, char* p1, char* p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void APIGetSubCellImagePosition(HWND__* p0, int p1, D3DXVECTOR3* p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void APISetSubCellImagePosition(HWND__* p0, int p1, float p2, float p3, float p4, int p5, uint p6);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int APISetCellImageOrientation(HWND__* p0, float p1, float p2, float p3, float p4, float p5, float p6);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_GetPixelSpacing(HWND__* p0, double* p1, double* p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int APISetCellFrameOfReference(HWND__* p0, char* p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerGetRectangle(HWND__* p0, int p1, tagRECT* p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetImageRectangle(HWND__* p0, int p1, tagRECT* p2, uint p3);

	/// <summary>
	/// L_DispContainerGetRectangle, L_DispContainerGetImageRectangle and this one share one
	/// signature, so calling the wrong one compiles. Each receives a tagRECT pointer in p2, which
	/// must point at a writable struct.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerGetDisplayRectangle(HWND__* p0, int p1, tagRECT* p2, uint p3);

	/// <summary>
	/// Reports through int* p1, so the caller passes the address of an int local. Only the returned
	/// int, not the value written to p1, carries the call's status.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerGetActiveSubCell(HWND__* p0, int* p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void SetActiveSubCellIndex(HWND__* p0, int p1, int p2, int p3, int p4);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int UpdateViewPerspectiveData(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerUpdateCellView(HWND__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetActionButton(HWND__* p0, int p1, int* p2, uint* p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetRequestedImage(HWND__* p0, _BITMAPHANDLE* p1, int* p2, int p3, uint p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetErrorText(HWND__* p0, int p1, char* p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetErrorText(HWND__* p0, int p1, char* p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void RequestFirstWaveFrames(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void ReAttachEveryCellsBasedOnFrameOfReference(tagCONTAINER* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerEnableCellLowMemoryUsage(HWND__* p0, int p1, int p2, tagDISPCONTAINERBITMAPINFO* p3, uint p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void SetUseDPIFeature(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int SetFrameViewPerspective(HWND__* p0, uint p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void SetSubCellInfo(HWND__* p0, int p1, int p2, int p3, int p4, int p5);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerRotateOrientation(HWND__* p0, int p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerReverseOrientation(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerFlipOrientation(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerRemoveBitmapRegion(HWND__* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerIsFrameLoaded(HWND__* p0, int p1);

	/// <summary>
	/// Takes eight separate double pointers after the handle and index. Each must point at a
	/// writable double, and none may be null unless the native code allows it.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void GetDerivative(HWND__* p0, int p1, double* p2, double* p3, double* p4, double* p5, double* p6, double* p7, double* p8, double* p9);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe uint GetGeneratorIndex(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int GetCellIndex(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void RecalcalculateRegionCount(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_MVSetBitmapRgn(HWND__* p0, int p1, HRGN__* p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetLowMemoryUsageFrame(HWND__* p0, _BITMAPHANDLE* p1, int p2);

	/// <summary>
	/// Takes the address of an HBITMAPLIST__* variable, a double pointer, so the native side can
	/// store a list pointer into the caller's variable: pass &amp;local, not the list itself.
	/// L_DispContainerSetCellBitmapList and UpdateImage take the single pointer instead.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int L_DispContainerGetCellBitmapList(HWND__* p0, HBITMAPLIST__** p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int IsRegionExist(HWND__* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int RefereshNETAnnotation(HWND__* p0, tagSUBCLASSDATA* p1, int p2);

	/// <summary>
	/// This and the neighbouring cut-plane, slab and cross-hair calls take a tagSUBCLASSDATA
	/// pointer instead of a window handle, so the caller must already hold that struct's address.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int RotateCutPlane(tagSUBCLASSDATA* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int ReverseCutPlane(tagSUBCLASSDATA* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int FlipCutPlane(tagSUBCLASSDATA* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int FlipSlab(tagSUBCLASSDATA* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int ReverseSlab(tagSUBCLASSDATA* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int FlipCrossHair(tagSUBCLASSDATA* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int ReverseCrossHair(tagSUBCLASSDATA* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int RotateCrossHair(tagSUBCLASSDATA* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int RotateSlab(tagSUBCLASSDATA* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int AllocateDerivativeBuffers(tagSUBCLASSDATA* p0, HWND__* p1, int p2, int p3, int p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void ApplyImageProcessingFunctions(tagSUBCLASSDATA* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void ApplyWindowLevel(tagSUBCLASSDATA* p0, tagWINDOWLEVELDATA* p1, int p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void SendSelectedCellsChanged(tagCONTAINER* p0, tagSUBCLASSDATA* p1, HWND__* p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int EndProgressPaint(HWND__* p0);

	/// <summary>
	/// Takes the same window and double as UpdateProgress, plus an HDC__* placed between them, so
	/// the caller must supply a device context that stays valid for the call.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int UpdateProgressHDC(HWND__* p0, HDC__* p1, double p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int UpdateProgress(HWND__* p0, double p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int StartPaint(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void FreeSubClassData(tagSUBCLASSDATA* p0, int p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int PrepareBitmapListData(HWND__* p0, int p1);

	/// <summary>
	/// tagCREATESTRUCTW is the structure Windows passes in lParam with WM_CREATE and WM_NCCREATE,
	/// so this takes the same pointer a window procedure receives there.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int InitializeCell(HWND__* p0, tagCREATESTRUCTW* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int GetAccessoriesHeight(tagRECT* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int DrawCellBorder(HWND__* p0, HDC__* p1, uint p2, uint p3, uint p4, uint p5, tagSUBCLASSDATA* p6, tagRECT* p7, int p8);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int DrawRuler(HDC__* p0, tagRECT* p1, tagSUBCLASSDATA* p2, uint p3, uint p4, int p5, int p6, uint p7);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int DrawInvRuler(HDC__* p0, tagRECT* p1, tagSUBCLASSDATA* p2, int p3, int p4, uint p5);

	[DllImport("MSVCR100.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void uz(void* p0);

	/// <summary>
	/// Returns nonzero on success and zero on failure, for example when the file does not exist or
	/// is open without delete sharing. SetLastError is on, so the cause comes from
	/// Marshal.GetLastWin32Error. p0 is a null-terminated UTF-16 path.
	/// </summary>
	[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int DeleteFileW(char* p0);

	/// <summary>
	/// Copies the file named by p0 to p1, both null-terminated UTF-16 paths. When p2 is nonzero and
	/// p1 already exists the call fails instead of overwriting; with p2 zero, an existing file is
	/// replaced.
	/// </summary>
	[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int CopyFileW(char* p0, char* p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* _getFiberPtrId();

	/// <summary>
	/// Ends the process with a C-runtime error message for the given code, so control does not come
	/// back to the caller.
	/// </summary>
	[DllImport("MSVCR100.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _amsg_exit(int p0);

	/// <summary>
	/// Sets up the stack-protection cookie checked by /GS-compiled native functions. A function
	/// entered before it runs and returning after it would see a changed cookie and fail its check,
	/// so it has to run before any such function.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void __security_init_cookie();

	/// <summary>
	/// Suspends the calling thread for at least p0 milliseconds; Sleep(0) only gives up the rest of
	/// the current time slice. On a thread that owns windows, messages go unprocessed while it
	/// sleeps.
	/// </summary>
	[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void Sleep(uint p0);

	/// <summary>
	/// Does the C runtime's exit-time work, such as running registered atexit handlers and flushing
	/// streams, but leaves the process running, unlike exit.
	/// </summary>
	[DllImport("MSVCR100.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _cexit();

	[DllImport("MSVCR100.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	/// <summary>
	/// Registers callback p1 (the name of its NativeMethods thunk) of window p0, a cell or the container
	/// handle: where the engine raises that callback it calls the function pointer p2 with the user
	/// data p3. A null p2 removes it.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetCallBack(void* p0, string p1, void* p2, void* p3);

	/// <summary>
	/// Switches the registered callback of window p0 on (p1 nonzero, or not null where it is a
	/// pointer) or off; p2 is unused.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetActiveSubCellChangedCallBack(void* p0, int p1, int p2);

	/// <summary>
	/// The callback setters differ in whether p1 and p2 are int or void*:
	/// L_DispContainerSetScrollCallBack takes void* p1, while this one takes int p1. Putting a
	/// pointer into an int slot needs an explicit cast that drops the upper 32 bits on 64-bit, so
	/// each must be called with its declared types.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetAnnotationCallBack(void* p0, int p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetAnnotationCreatedCallBack(void* p0, int p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetBuiltInTagCallBack(void* p0, int p1, void* p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetChangingWindowLevelCallBack(void* p0, int p1, void* p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetPaintImageCallBack(void* p0, int p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetPostPaintCallBack(void* p0, int p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetPrePaintCallBack(void* p0, int p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetRequest3DDataCallback(void* p0, int p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetScrollCallBack(void* p0, void* p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetSelectedCellsCallBack(void* p0, void* p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetSelectedSubCellChangedCallBack(void* p0, int p1, void* p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetSpyGlassStartedCallBack(void* p0, int p1, void* p2);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int L_DispContainerSetTagCallBack(void* p0, int p1, int p2);

	/// <summary>
	/// Takes only a window handle and returns nothing, as does TopLeftExplodeThemeChanged below, so
	/// neither reports a failure to its caller.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void TopLeftGridThemeChanged(HWND__* p0);

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial void TopLeftExplodeThemeChanged(HWND__* p0);
}

// Plain stand-in for the native display engine, written for this project: the callbacks. Each
// registration keeps a NativeMethods thunk's function pointer and its user data per window handle;
// EngineCallBackOf (EngineState.cs) gives them back where the engine raises the callback.
using System;

internal partial class NativeMethods
{
    internal static unsafe partial int L_DispContainerSetCallBack(void* p0, string p1, void* p2, void* p3)
    {
        if (p2 == null)
            _engineCallBacks.Remove(((IntPtr)p0, p1));
        else
        {
            _engineCallBacks[((IntPtr)p0, p1)] = new EngineCallBack { Function = (IntPtr)p2, UserData = (IntPtr)p3, Enabled = true };
            EngineHook((IntPtr)p0);
        }
        return 1;
    }

    static unsafe int EngineEnableCallBack(void* hWnd, string name, int enable)
    {
        EngineCallBack callBack;
        if (_engineCallBacks.TryGetValue(((IntPtr)hWnd, name), out callBack))
            callBack.Enabled = enable != 0;
        return 1;
    }

    internal static unsafe partial int L_DispContainerSetScrollCallBack(void* p0, void* p1, int p2) => EngineEnableCallBack(p0, nameof(MedicalViewer_ViewerScrollCallBack), p1 != null ? 1 : 0);

    internal static unsafe partial int L_DispContainerSetSelectedCellsCallBack(void* p0, void* p1, int p2) => EngineEnableCallBack(p0, nameof(MedicalViewer_SelectedCellsChangedCallBack), p1 != null ? 1 : 0);

    internal static unsafe partial int L_DispContainerSetTagCallBack(void* p0, int p1, int p2) => EngineEnableCallBack(p0, nameof(MedicalViewerBaseCell_UserTagCallback), p1);

    internal static unsafe partial int L_DispContainerSetAnnotationCallBack(void* p0, int p1, int p2) => EngineEnableCallBack(p0, nameof(MedicalViewerBaseCell_AnnotationClickedCallback), p1);

    internal static unsafe partial int L_DispContainerSetChangingWindowLevelCallBack(void* p0, int p1, void* p2) => EngineEnableCallBack(p0, nameof(MedicalViewerBaseCell_ChangingWindowLevelCallBack), p1);

    internal static unsafe partial int L_DispContainerSetAnnotationCreatedCallBack(void* p0, int p1, int p2) => EngineEnableCallBack(p0, nameof(MedicalViewerBaseCell_AnnotationCreatedCallback), p1);

    internal static unsafe partial int L_DispContainerSetBuiltInTagCallBack(void* p0, int p1, void* p2) => EngineEnableCallBack(p0, nameof(MedicalViewerBaseCell_BuiltInTagCallBack), p1);

    internal static unsafe partial int L_DispContainerSetRequest3DDataCallback(void* p0, int p1, int p2) => EngineEnableCallBack(p0, nameof(MedicalViewerCell_Request3DDataCallback), p1);

    internal static unsafe partial int L_DispContainerSetPrePaintCallBack(void* p0, int p1, int p2) => EngineEnableCallBack(p0, nameof(MedicalViewerCell_PrePaintCallBack), p1);

    internal static unsafe partial int L_DispContainerSetPostPaintCallBack(void* p0, int p1, int p2) => EngineEnableCallBack(p0, nameof(MedicalViewerCell_PostPaintCallBack), p1);

    internal static unsafe partial int L_DispContainerSetPaintImageCallBack(void* p0, int p1, int p2) => EngineEnableCallBack(p0, nameof(MedicalViewerCell_PaintImageCallBack), p1);

    internal static unsafe partial int L_DispContainerSetSelectedSubCellChangedCallBack(void* p0, int p1, void* p2) => EngineEnableCallBack(p0, nameof(MedicalViewerCell_SelectedSubCellChangedCallback), p1);

    internal static unsafe partial int L_DispContainerSetSpyGlassStartedCallBack(void* p0, int p1, void* p2) => EngineEnableCallBack(p0, nameof(MedicalViewerCell_SpyGlassStartedCallback), p1);

    internal static unsafe partial int L_DispContainerSetActiveSubCellChangedCallBack(void* p0, int p1, int p2) => EngineEnableCallBack(p0, nameof(MedicalViewerMultiCell_ActiveSubCellChangedCallback), p1);

    // A theme change only needs the viewer and its cells drawn again.
    internal static unsafe partial void TopLeftGridThemeChanged(HWND__* p0) => EngineInvalidate(p0);

    internal static unsafe partial void TopLeftExplodeThemeChanged(HWND__* p0) => EngineInvalidate(p0);
}

using System;
using System.Runtime.InteropServices;

#pragma warning disable 1591

/****************************************************************/
/* Native Handles                                               */
/****************************************************************/

// Handles are only carried as pointers (a window handle is Control.Handle cast to HWND__*), so
// their structs hold nothing.
public struct HWND__ { }
public struct HDC__ { }
public struct HICON__ { }
public struct HRGN__ { }
public struct HBITMAP__ { }
public struct HBRUSH__ { }
public struct HPEN__ { }
public struct HINSTANCE__ { }
public struct HBITMAPLIST__ { }
public struct L_HFILE__ { }

/****************************************************************/
/* Native Structures                                            */
/****************************************************************/

// The kernel is told the bitmap handle is 216 bytes (PrivateUtilities.GetBitmapHandle).
[StructLayout(LayoutKind.Sequential, Size = 216)]
public struct _BITMAPHANDLE { }

[StructLayout(LayoutKind.Sequential)]
public struct tagRECT
{
    public int left;
    public int top;
    public int right;
    public int bottom;
}

[StructLayout(LayoutKind.Sequential)]
public struct _ANNRECT
{
    public double left;
    public double top;
    public double right;
    public double bottom;
}

// Handed to the paint, mouse and annotation callbacks of a cell; both spellings of the DC and of
// the cell rectangle are read, so the engine fills both.
[StructLayout(LayoutKind.Sequential)]
public unsafe struct tagDISPCONTAINERCELLINFO
{
    public void* hDC;
    public void* hdc;
    public tagRECT rcCell;
    public tagRECT cell;
    public tagRECT rcBitmapBounds;
    public tagRECT clip;
    public uint uCellIndex;
    public int uSubCellIndex;
}

// A cell or sub-cell tag: its row, alignment, type and text. uFlags marks the fields an edit
// changes (1 row, 2 alignment, 4 type, 8 text); the text the engine gives back is the caller's
// to free (FreeCoTaskMem).
[StructLayout(LayoutKind.Sequential)]
public unsafe struct tagDISPCELLTAGINFO
{
    public uint uFlags;
    public int nRow;
    public uint uAlign;
    public uint uType;
    public char* pszText;
}

[StructLayout(LayoutKind.Sequential)]
public struct tagDATA3DINFORMATION
{
    public uint uSizeStruct;
    public uint Type;
    public int nReferenceLinesIndex;
    public int uMPR;
    public int PrintMode;
    public int nSlices;
    public int ReferenceLineExistence;
    public IntPtr pRCell;
    public IntPtr pScell;
}

// InitVector3 writes x, y and z at byte offsets 0, 4 and 8; AssignFloat16 copies one ushort.
[StructLayout(LayoutKind.Sequential)]
public struct D3DXVECTOR3
{
    public float x;
    public float y;
    public float z;
}
public struct D3DXVECTOR2 { }
public struct D3DXFLOAT16
{
    public ushort value;
}

public struct tagPOINT { public int x; public int y; }
public struct _ANNPOINT { public double x; public double y; }

// Only passed by pointer through signatures; no field is read.
public struct tagSIZE { }
public struct tagMSG { }
public struct tagMYPOINTF { }
public struct _BLENDFUNCTION { }
public struct _RGNXFORM { }
public struct tagRULERATTRIBS { }
public struct tagSPYGLASSSTRUCT { }
public struct tagDISPANIMATIONPROPS { }
public struct tagDISPCELLPROPERTIES { }
public struct tagDISPCONTAINERBITMAPINFO { }
public struct tagDISPCONTAINERPROPERTIES { }
public struct tagDISPCONTAINERTITLEBARICONPROPS { }
public struct tagDISPCONTAINERTITLEBARPROPS { }
public struct tagWINDOWLEVELDATA { }
// A cut line handed to the engine (L_DispContainerAddGeneratorLine): its colour as a COLORREF.
public struct tagGENERATORREFERENCELINE { public uint Color; }
public struct tagCREATESTRUCTW { }
public struct tagSUBCLASSDATA { }
public struct tagCONTAINER { }
public struct tagBITMAP { }
public struct tagBITMAPINFO { }
public struct tagBITMAPINFOHEADER { }
public struct tagLOGPEN { }
public struct tagLOGBRUSH { }
public struct _devicemodeA { }
public struct _devicemodeW { }
public struct _EXCEPTION_POINTERS { }

/****************************************************************/
/* Callback Receiver Wrappers                                   */
/****************************************************************/

// Every wrapper and record starts with the receiver: a GCHandle of the managed object kept as a
// pointer, so NativeMethods can read any of them as any other.
[StructLayout(LayoutKind.Sequential)]
public unsafe struct MedicalViewerThunk_Wrapper { public void* receiver; }
[StructLayout(LayoutKind.Sequential)]
public unsafe struct MedicalViewerBaseCell_Wrapper { public void* receiver; }
[StructLayout(LayoutKind.Sequential)]
public unsafe struct MedicalViewerCell_Wrapper { public void* receiver; }
[StructLayout(LayoutKind.Sequential)]
public unsafe struct MedicalViewerMultiCell_Wrapper { public void* receiver; }
[StructLayout(LayoutKind.Sequential)]
public unsafe struct MedicalViewerMPRCell_Wrapper { public void* receiver; }
[StructLayout(LayoutKind.Sequential)]
public unsafe struct AnnStreamRedirects_Wrapper { public void* receiver; }

// Roots keep the GCHandle in their first four bytes.
public struct BaseCellRoot { public int root; }
public struct CellRoot { public int root; }
public struct MultiCellRoot { public int root; }
public struct MprCellRoot { public int root; }
public struct StreamRedirectsRoot { public int root; }

namespace NativeReceivers
{
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct MedicalViewerThunk { public void* receiver; }
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct AnnStreamRedirect { public void* receiver; }
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct MedicalViewerBaseCellPlusCallbacks { public void* receiver; }
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct MedicalViewerCellPlusCallbacks { public void* receiver; }
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct MedicalViewerMultiCellPlusCallbacks { public void* receiver; }
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct MedicalViewerMPRCellPlusCallbacks { public void* receiver; }
    public struct MultiCellReceiver { public int root; }
    public struct MprCellReceiver { public int root; }
}

namespace std
{
    public struct nothrow_t { }
}

namespace CrtImplementationDetails
{
    internal class Progress
    {
        internal struct State { }
    }
}

/****************************************************************/
/* Annotation Callback Structures                               */
/****************************************************************/

// The data the engine passes with the annotation callback codes.
internal partial class NativeMethods
{
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct tagANNOTATIONSTRUCT
    {
        public void* hMemDC;
        public int CellIndex;
        public double Width;
        public double Height;
        public double NewLocationOffsetX;
        public double NewLocationOffsetY;
        public tagRECT rcMove;
        public tagRECT rcDraw;
        public int StretchSize;
        public int x;
        public int y;
        public int bTop;
        public int bBottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct tagSETCELLINFOSTRUCT
    {
        public int CellIndex;
        public double Width;
        public double Height;
        public double x;
        public double y;
        public int DoUpdate;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct tagUPDATEFACTORSTRUCT
    {
        public int CellIndex;
        public int Width;
        public int Height;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct tagROTATESTRUCT
    {
        public int Page;
        public int Angle;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct tagSETPERSPECTIVESTRUCT
    {
        public int Page;
        public uint uViewPerspective;
    }

    internal unsafe struct tagUPDATEIMAGESTRUCT
    {
        public void* pLookupTable;
        public int nLookupTableSize;
        public int nSubCellIndex;
    }
}

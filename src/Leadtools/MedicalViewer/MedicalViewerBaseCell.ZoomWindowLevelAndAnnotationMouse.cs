/*
 * Handles the mouse-driven actions of a viewer cell (click zoom, zoom to rectangle, annotation
 * drawing and editing) and sets window level, offset, palette and paraxial cut-line geometry. Most
 * of the work is forwarded to native display-container functions through the control's window
 * handle. The zoom handlers come in down, move and up sets that share _currentAction and
 * _actionStarted: the down handler sets them, the move handler checks _currentAction, and the up
 * handler resets them. Annotation input sets _subCellIndex from the point under the pointer and
 * passes pointer events to automation designers. AnnotationDraw then turns the draw designer's end
 * into an edit session plus created and changed events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Leadtools;
using Leadtools.Annotations.Designers;
using Leadtools.Annotations.Engine;

namespace Leadtools.MedicalViewer
{
   /*
    * Medical Viewer Base Cell.
    * 
    * The base cell that implements the cell logic. 
    *
   */
   public partial class MedicalViewerBaseCell : Control, INotifyPropertyChanged, IAnnAutomationControl
   {
      internal void EnableParaxialLowMemoryUsage(MedicalViewerMPRPolygon polygon, MedicalViewerParaxialCutCell cutCell)
      {
         // Both lists are filled in step, one entry per cut line, so either count gives the number
         // of lines on the cut's segment.
         List<PointF> backwardLineList = new List<PointF>();
         List<PointF> forwardLineList = new List<PointF>();
         CreateLineList(polygon, backwardLineList, forwardLineList, cutCell.PolygonLineIndex);
         // The cut cell's own handler is attached before low-memory mode is turned on; += attaches
         // it again on every call.
         cutCell.FramesRequested += new EventHandler<MedicalViewerRequestedFramesInformationEventArgs>(cutCell.Cell_FramesRequested);
         // The frame count is the number of cut lines, so a segment with 5 slices gives a
         // low-memory range of 5 frames starting at 0.
         cutCell.EnableLowMemoryUsage(0, backwardLineList.Count, null);
      }

      internal void CreateLineList(MedicalViewerMPRPolygon polygon, List<PointF> ptPoint1, List<PointF> ptPoint2)
      {
         // Visits every point index and appends the lines segment by segment in polygon order. The
         // last index, and any segment without a matching paraxial cut, add nothing because the
         // per-segment overload returns early. A polygon with no points skips the loop.
         int index;
         index = 0;
         if (index < polygon.Points.Count)
         {
            do
            {
               CreateLineList(polygon, ptPoint1, ptPoint2, index);
               index++;
            } while (index < polygon.Points.Count);
         }
      }

      /// <summary>
      /// Adds the paraxial cut lines of one polygon segment: one every ParaxialDistance along it,
      /// ParaxialLength long across it, as their two ends in client coordinates.
      /// </summary>
      internal void CreateLineList(MedicalViewerMPRPolygon polygon, List<PointF> ptPoint1, List<PointF> ptPoint2, int lineIndex)
      {
         // A segment needs a point after lineIndex; with 4 points only indices 0 to 2 start a
         // segment.
         if (lineIndex < 0 || lineIndex + 1 >= polygon.Points.Count)
            return;
         MedicalViewerParaxialCutCell cut = null;
         // The first cut whose PolygonLineIndex matches wins; the loop stops once cut is set.
         for (int i = 0; i < polygon.ParaxialCuts.Count && cut == null; i++)
         {
            if (polygon.ParaxialCuts[i].PolygonLineIndex == lineIndex)
               cut = polygon.ParaxialCuts[i];
         }
         PointF p0 = polygon.Points[lineIndex];
         PointF p1 = polygon.Points[lineIndex + 1];
         double length = PrivateUtilities.Distance(p0.X, p0.Y, p1.X, p1.Y);
         // A segment with no cut, or with both ends on the same point, adds no lines; the length
         // check also keeps the divisions below from dividing by zero.
         if (cut == null || length == 0)
            return;
         // (dx, dy) is the unit direction along the segment, and (dy, -dx) is perpendicular to it,
         // so the lines stand across the segment.
         double dx = (p1.X - p0.X) / length;
         double dy = (p1.Y - p0.Y) / length;
         double half = cut.ParaxialLength / 2;
         // The number of lines comes from the polygon's slice count for this segment, not from its
         // length. Line j sits j * ParaxialDistance from p0.
         for (int j = 0; j < polygon._numberOfSlices[lineIndex]; j++)
         {
            double x = p0.X + dx * j * cut.ParaxialDistance;
            double y = p0.Y + dy * j * cut.ParaxialDistance;
            // From p0 = (0,0), p1 = (10,0): dx = 1, dy = 0; with ParaxialLength 20 (half 10) and
            // ParaxialDistance 3, line j = 2 is centred at (6,0) and its ends are (6,-10) and
            // (6,10). The ends are then mapped to client coordinates of the current sub-cell.
            ptPoint1.Add(ImageToClientF(new PointF((float)(x + dy * half), (float)(y - dx * half)), _subCellIndex));
            ptPoint2.Add(ImageToClientF(new PointF((float)(x - dy * half), (float)(y + dx * half)), _subCellIndex));
         }
      }

      // Confines the mouse to the sub-cell until the drag that called this ends.
      private unsafe void ClipCellCursor(int subCellIndex)
      {
         tagRECT rect;
         // Zeroed so the struct holds a known rectangle even if the native call does not write it.
         rect.left = rect.top = rect.right = rect.bottom = 0;
         NativeMethods.L_DispContainerGetRectangle((HWND__*)Handle.ToPointer(), subCellIndex, &rect, 0);
         // The native rectangle is in client coordinates, but ClipCursor takes screen coordinates,
         // so it is converted and written back into the same struct.
         Rectangle screen = RectangleToScreen(Tools.ConvertRect(&rect));
         rect.left = screen.Left;
         rect.top = screen.Top;
         rect.right = screen.Right;
         rect.bottom = screen.Bottom;
         NativeMethods.ClipCursor(&rect);
      }

      /// <summary>
      /// Returns true while any action is running without touching the cursor, and false when the
      /// pointer is outside every sub-cell. Otherwise it picks the cursor from what lies under the
      /// pointer and returns true.
      /// </summary>
      private unsafe bool UpdateActionCursor(int lParam)
      {
         if (_actionStarted != MedicalViewerCurrentAction.None)
         {
            return true;
         }
         // lParam packs x in the low 16 bits and y in the high 16 bits. Casting to short keeps
         // negative coordinates, so a low word of 0xFFFE gives x = -2.
         short x = (short)(lParam & 0xffff);
         short y = (short)((lParam >> 16) & 0xffff);
         if (NativeMethods.GetSubCellIndex((HWND__*)Handle.ToPointer(), x, y) == -1)
         {
            return false;
         }
         // The polygon, point and handle fields are passed by reference, so the hit test can store
         // what lies under the pointer. Over a polygon body, paraxial-line mode shows the
         // annotation cursor and any other mode shows a cross.
         if (OverPanoramicPolygon(x, y, ref _polygonIndex, ref _pointIndex, ref _paraxialHandles))
         {
            Cursor = _annotationDefaultCursor;
         }
         else if (CheckIfOverPolygonBody(x, y, false, MouseButtons.None))
         {
            if (_paraxialLines)
            {
               Cursor = _annotationDefaultCursor;
            }
            else
            {
               Cursor = Cursors.Cross;
            }
         }
         else
         {
            Cursor = Cursors.Arrow;
         }
         return true;
      }

      /// <summary>
      /// Wraps the native request type in event args, copies this cell's _source into them and
      /// raises the event. It returns the same args so the native caller can read what the handlers
      /// set on them.
      /// </summary>
      internal unsafe MedicalViewerData3DRequestedEventArgs Request3DDataCallback(tagDATA3DINFORMATION* pInfo3D)
      {
         MedicalViewerData3DRequestedEventArgs e = new MedicalViewerData3DRequestedEventArgs(this, (MedicalViewer3DRequestedInformationType)pInfo3D->Type);
         e._source = _source;
         raise__data3DRequested(this, e);
         return e;
      }

      internal static MedicalViewerProbeTool StaticPropControl
      {
         get
         {
            // The probe tool is created on first use and kept in a static field, so every cell
            // shares one instance. FreeStaticVariables closes it and nulls it when the last cell
            // is freed.
            if (propControl == null)
            {
               propControl = new MedicalViewerProbeTool();
            }
            return propControl;
         }
      }

      /// <summary>
      /// Returns true only for the two click-zoom actions; for any other action it changes nothing
      /// and returns false, so the caller can try other handlers.
      /// </summary>
      private unsafe bool HandleClickZoomMouseDown(uint uMessage, int lParam, uint uAction)
      {
         int fMouseDown;
         bool bContinue = false;
         if (uAction == (uint)MedicalViewerActionType.ClickZoomIn || uAction == (uint)MedicalViewerActionType.ClickZoomOut)
         {
            bContinue = true;
            // set the current action
            _currentAction = (int)uAction;

            _actionStarted = MedicalViewerCurrentAction.Create;

            // Set fMouseDown parameter: 1 unless a shift key (left, right or any) is held down
            if ((ushort)(NativeMethods.GetKeyState(160) >> 16) == 0
               && (ushort)(NativeMethods.GetKeyState(161) >> 16) == 0
               && (ushort)(NativeMethods.GetKeyState(16) >> 16) == 0)
            {
               fMouseDown = 1;
            }
            else
            {
               fMouseDown = 0;
            }
            // Zoom out inverts the flag: ClickZoomOut with no shift gives 0, and with shift gives
            // 1, so holding shift reverses the direction of either action.
            if (uAction == (uint)MedicalViewerActionType.ClickZoomOut)
            {
               fMouseDown = (fMouseDown == 0 ? 1 : 0);
            }
            Cursor = Cursors.Cross;
            // The native zoom receives the raw lParam, so the click position is decoded on the
            // native side.
            NativeMethods.API_ZoomOnClick((HWND__*)Handle.ToPointer(), lParam, fMouseDown, 0);

         }
         return bContinue;
      }

      /// <summary>
      /// Tracks nothing itself; it only reports whether the click-zoom action stored by the
      /// mouse-down handler is still current.
      /// </summary>
      private bool HandleClickZoomMouseMove(uint uMessage, int lParam)
      {
         int uAction;
         bool bContinue = false;

         uAction = _currentAction;
         if (uAction == (int)MedicalViewerActionType.ClickZoomIn || uAction == (int)MedicalViewerActionType.ClickZoomOut)
         {
            bContinue = true;
         }
         return bContinue;
      }

      private bool HandleClickZoomMouseUp(uint uMessage, int lParam, uint uAction)
      {
         bool bContinue = false;

         // Tests the uAction passed in, not _currentAction, and then clears both action fields and
         // restores the arrow cursor.
         if (uAction == (uint)MedicalViewerActionType.ClickZoomIn || uAction == (uint)MedicalViewerActionType.ClickZoomOut)
         {
            _currentAction = (int)MedicalViewerAction.None;
            bContinue = true;
            _actionStarted = MedicalViewerCurrentAction.None;
            Cursor = Cursors.Arrow;
         }
         return bContinue;
      }
      private unsafe bool HandleZoomToRectangleMouseDown(uint uMessage, int lParam, uint uAction)
      {
         int iCell;
         int y;
         int x;
         bool bContinue = false;
         if (uAction == (uint)MedicalViewerAction.ZoomToRectangle)
         {
            // Both selection corners start at the press point, so a click without a drag gives an
            // empty rectangle.
            bContinue = true;
            _currentAction = (int)MedicalViewerAction.ZoomToRectangle;
            _actionStarted = MedicalViewerCurrentAction.Create;
            x = (short)(lParam & 0xffff);
            _xSelection2 = x;
            _xSelection1 = x;
            y = (short)((lParam >> 16) & 0xffff);
            _ySelection2 = y;
            _ySelection1 = y;
            _startSelection = true;
            SetCursorFromAPI((uint)MedicalViewerAction.ZoomToRectangle);
            // The sub-cell is looked up at _currentX and _currentY, the stored pointer position,
            // not at the x and y decoded from this message.
            iCell = NativeMethods.GetSubCellIndex((HWND__*)Handle.ToPointer(), _currentX, _currentY);
            _subCellIndex = iCell;
            // Keeps the second corner inside the pressed sub-cell for the rest of the drag; the
            // mouse-up handler releases the clip.
            ClipCellCursor(iCell);
         }
         return bContinue;
      }

      private bool HandleZoomToRectangleMouseMove(uint uMessage, int lParam)
      {
         bool bContinue = false;
         if (_currentAction == (int)MedicalViewerAction.ZoomToRectangle)
         {
            // Only the second corner follows the pointer. The repaint lets the selection rectangle
            // be drawn at its new size.
            _xSelection2 = (short)(lParam & 0xffff);
            _ySelection2 = (short)((lParam >> 16) & 0xffff);
            bContinue = true;
            RefreshAnnotation();
         }
         return bContinue;
      }
      private unsafe bool HandleZoomToRectangleMouseUp(uint uMessage, int lParam, uint uAction)
      {
         bool bContinue = false;
         if (uAction == (uint)MedicalViewerAction.ZoomToRectangle)
         {
            _currentAction = (int)MedicalViewerAction.None;
            bContinue = true;
            _actionStarted = MedicalViewerCurrentAction.None;
            _startSelection = false;
            // A null rectangle frees the cursor from the clip set on mouse down.
            NativeMethods.ClipCursor((tagRECT*)System.IntPtr.Zero.ToPointer());
            // The native action cursor is swapped back to the arrow and disposed before the zoom
            // runs.
            EndSetCursorFromAPI();
            // The corners are passed unsorted. Dragging up and to the left gives _xSelection2 <
            // _xSelection1, and the native zoom receives them in that order.
            NativeMethods.API_ZoomToRectangle((HWND__*)Handle.ToPointer(), _xSelection1, _xSelection2, _ySelection1, _ySelection2);

         }
         return bContinue;
      }
      private void EndSetCursorFromAPI()
      {
         // The current cursor is read first, then replaced and only then disposed, so the control
         // never holds a disposed cursor. Whatever cursor is current gets disposed, which pairs
         // this with SetCursorFromAPI.
         Cursor cursor = base.Cursor;
         Cursor = Cursors.Arrow;
         PrivateUtilities.CallDispose(cursor);
      }

      private unsafe void SetCursorFromAPI(uint uAction)
      {
         HICON__* hIcon;
         // get cursor of transform action from the native code
         hIcon = NativeMethods.API_GetActionCursor((HWND__*)Handle.ToPointer(), uAction);
         // A null icon handle leaves the current cursor unchanged.
         if (hIcon != System.IntPtr.Zero.ToPointer())
         {
            Cursor = Tools.ConvertCursor(hIcon);
         }
      }

      private void SetPaletteType(MedicalViewerPaletteType paletteType)
      {
         // The change to every sub-cell is batched between Base_BeginUpdate and Base_EndUpdate.
         Base_BeginUpdate();
         foreach (MedicalViewerSubCell cell in _subCells)
         {
            cell.PaletteType = paletteType;
         }
         Base_EndUpdate();
      }

      private MedicalViewerPaletteType GetPaletteType(int subCellIndex)
      {
         return _subCells[subCellIndex].PaletteType;
      }

      private MedicalViewerPaletteType GetPaletteType()
      {
         // Reads the palette of the active sub-cell; the overload above reads a given index with
         // no range check of its own.
         return _subCells[Base_ActiveSubCell].PaletteType;
      }


      /* if true, then the user can see the handles of image and window level */
      public bool ShowControlPoints
      {
         get
         {
            return _showControlPoints;
         }

         [param: MarshalAs(UnmanagedType.I1)]
         set
         {
            // Acts only on a real change. Each sub-cell with an edit designer has that designer
            // updated, and then the cell is repainted.
            if (_showControlPoints != value)
            {
               _showControlPoints = value;

               for (int i = 0; i < _subCells.Count; i++)
               {
                  if (_subCells[i].EditDesigner != null)
                     UpdateEditDesigner(_subCells[i].EditDesigner);
               }
               RefreshAnnotation();
            }
         }
      }
      /* Sets the window level */
      public virtual void SetWindowLevel(int width, int center)
      {
         // Passes -1 as the sub-cell index, whereas the getters below read the active sub-cell.
         SubCell_SetWindowLevel(-1, width, center);
      }

      internal unsafe void SubCell_SetWindowLevel(int subCellIndex, int width, int center)
      {
         // The native return value goes through CheckTheReturnValueForErrors; the getters below do
         // not check theirs.
         PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerSetCellWidthCenter((HWND__*)Handle.ToPointer(), subCellIndex, width, center));
      }

      public virtual int GetWindowLevelWidth()
      {
         return SubCell_GetWindowLevelWidth(Base_ActiveSubCell);
      }

      public virtual int GetWindowLevelCenter()
      {
         return SubCell_GetWindowLevelCenter(Base_ActiveSubCell);
      }

      internal unsafe int SubCell_GetWindowLevelWidth(int subCellIndex)
      {
         int width, center;
         // The native call always returns width and center together. Each getter keeps one of the
         // two values, so reading both costs two calls.
         NativeMethods.L_DispContainerGetCellWidthCenter((HWND__*)Handle.ToPointer(), subCellIndex, &width, &center);
         return width;
      }

      internal unsafe int SubCell_GetWindowLevelCenter(int subCellIndex)
      {
         int width, center;
         NativeMethods.L_DispContainerGetCellWidthCenter((HWND__*)Handle.ToPointer(), subCellIndex, &width, &center);
         return center;
      }

      /* Sets the offset of the image */
      public void SetOffset(Point2D point)
      {
         // Like SetWindowLevel, this passes -1 as the sub-cell index, while GetOffset reads the
         // active sub-cell.
         SubCell_SetOffset(-1, point.X, point.Y);
      }

      /* Sets the offset of the image */
      public void SetOffset(double x, double y)
      {
         SubCell_SetOffset(-1, x, y);
      }

      internal unsafe void SubCell_SetOffset(int subCellIndex, double x, double y)
      {
         NativeMethods.L_DispContainerSetCellOffset((HWND__*)Handle.ToPointer(), subCellIndex, x, y);
      }

      internal unsafe Point2D SubCell_GetOffset(int subCellIndex)
      {
         double x, y;
         NativeMethods.L_DispContainerGetCellOffset((HWND__*)Handle.ToPointer(), subCellIndex, &x, &y);
         return new Point2D(x, y);
      }

      private static void DisposeAndResetSpyGlassData()
      {
         // These are static spy-glass resources shared by all cells; FreeStaticVariables calls
         // this only when one native cell remains.
         PrivateUtilities.CallDispose(SpyGlassImage);
         PrivateUtilities.CloseAndDisposeForm(SpyGlassTopText);
         SpyGlassTopText = null;
         PrivateUtilities.CloseAndDisposeForm(SpyGlassBottomText);
         SpyGlassBottomText = null;
      }

      /* Gets the offset of the image */
      public Point2D GetOffset()
      {
         return SubCell_GetOffset(Base_ActiveSubCell);
      }

      private void HideControlPoints(AnnEditDesigner editDesigner)
      {
         editDesigner.ShowThumbs = false;
      }

      private void ShowDesignerControlPoints(AnnEditDesigner editDesigner)
      {
         editDesigner.ShowThumbs = true;
      }

      // this function tells the Medical Viewer to increase the updating-state. 
      // It should be accompanied with call to Base_EndUpdate.
      internal unsafe void Base_BeginUpdate()
      {
         // Sets the managed flag before the native call. Base_EndUpdate clears it before its own
         // native call, so every Begin needs a matching End.
         _beginUpdate = true;
         PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerBeginUpdate((HWND__*)Handle.ToPointer(), 0));
      }

      internal unsafe void Base_EndUpdate()
      {
         _beginUpdate = false;
         PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerEndUpdate((HWND__*)Handle.ToPointer(), 0));
      }

      // The first subscriber turns the native callback on again, as the last one turned it off.
      internal unsafe void AddActiveSubCellChanged(EventHandler<MedicalViewerActiveSubCellChangedEventArgs> value)
      {
         _activeSubCellChanged += value;
         if (++_activeSubCellSubclassed == 1)
            NativeMethods.L_DispContainerSetActiveSubCellChangedCallBack((HWND__*)Handle.ToPointer(), 1, 0);
      }

      internal unsafe void RemoveActiveSubCellChanged(EventHandler<MedicalViewerActiveSubCellChangedEventArgs> value)
      {
         // The counter is floored at 0, so extra removals cannot drive it negative. Going from 1
         // to 0 turns the native callback off; at 0 it stays 0 and the off call repeats.
         _activeSubCellChanged -= value;
         _activeSubCellSubclassed--;
         if (_activeSubCellSubclassed < 0)
         {
            _activeSubCellSubclassed = 0;
         }
         if (_activeSubCellSubclassed == 0)
         {
            NativeMethods.L_DispContainerSetActiveSubCellChangedCallBack((HWND__*)Handle.ToPointer(), 0, 0);
         }
      }

      internal unsafe void UpdateImage(RasterImage image, int newCount)
      {
         int numberOfNewFrames;
         int numberOfImageFrames;
         int numberOfCacheFrames;
         RasterImage oldImage;
         // With no native frames yet, only a MedicalViewerCell that is not in low-memory mode
         // takes the image, and it takes it whole through its Image property.
         if (NativeMethods.GetFramesCount((HWND__*)Handle.ToPointer(), 0) == 0)
         {
            if (!_lowMemoryEnabled)
            {
               if (this is MedicalViewerCell)
               {
                  ((MedicalViewerCell)this).Image = image;
                  NativeMethods.ApplyWindowLevelEffect((HWND__*)Handle.ToPointer());
               }
            }
         }
         else
         {
            // The old image is kept both to measure the frame change and to be disposed at the
            // end.
            oldImage = _image;
            if (_lowMemoryEnabled)
            {
               // In low-memory mode the old count comes from the native cache and the new count
               // from newCount, since no RasterImage holds the frames.
               numberOfCacheFrames = NativeMethods.GetFramesCount((HWND__*)Handle.ToPointer(), 0);
               numberOfImageFrames = newCount;
               numberOfNewFrames = numberOfImageFrames - numberOfCacheFrames;
            }
            else
            {
               _image = image;
               // With 10 old pages and 14 new ones, numberOfNewFrames is 4, and annotation data is
               // added for 4 frames at index 10. With 7 new pages it is -3, and data for 3 frames
               // is removed at index 7.
               numberOfNewFrames = image.PageCount - oldImage.PageCount;
               numberOfCacheFrames = oldImage.PageCount;
               numberOfImageFrames = image.PageCount;
            }
            if (_lowMemoryEnabled)
            {
               // The native frame total is set before the annotation data is resized.
               NativeMethods.AddCellNewImageData_LowMemory((HWND__*)Handle.ToPointer(), numberOfImageFrames);
            }
            if (numberOfNewFrames != 0)
            {
               if (numberOfNewFrames > 0)
               {
                  UpdateAdvancedAnnotationData(numberOfCacheFrames, numberOfNewFrames, RasterImagePagesChangedAction.Added);
               }
               else
               {
                  UpdateAdvancedAnnotationData(numberOfImageFrames, -numberOfNewFrames, RasterImagePagesChangedAction.Removed);
               }
            }
            if (!_lowMemoryEnabled)
            {
               IntPtr handle = image.BitmapList;
               // The new bitmap list reaches the native cell, and then the window level and image
               // dimensions are recomputed for it.
               NativeMethods.AddCellNewImageData((HWND__*)Handle.ToPointer(), (HBITMAPLIST__*)handle.ToPointer());
               NativeMethods.ApplyWindowLevelEffect((HWND__*)Handle.ToPointer());
               NativeMethods.RecalculateCellImageDimensions((HWND__*)Handle.ToPointer());
            }

            // dispose the old image
            PrivateUtilities.CallDispose(oldImage);
         }
      }

      internal void Reinitialize()
      {
         RemoveImageBitmap();
      }

      internal unsafe void RemoveImageBitmap()
      {
         // Low-memory mode drops the native frame count to 0 and installs an empty image.
         // Otherwise the native cell is given a null bitmap list before the managed image is
         // disposed.
         if (_lowMemoryEnabled)
         {
            NativeMethods.AddCellNewImageData_LowMemory((HWND__*)Handle.ToPointer(), 0);
            NativeMethods.AddEmptyImage((HWND__*)Handle.ToPointer());
         }
         else
         {
            NativeMethods.L_DispContainerSetCellBitmapList((HWND__*)Handle.ToPointer(), (HBITMAPLIST__*)IntPtr.Zero.ToPointer(), 0, 0);
            RasterImage image = _image;
            if (image != null)
            {
               PrivateUtilities.CallDispose(image);
            }
         }
      }

      internal void FreeNetAnnotation([MarshalAs(UnmanagedType.I1)] bool freeAutomation)
      {
         // Releases polygon dependencies, the panoramic object and synchronized objects, then
         // removes annotation data for every sub-cell from index 0. With freeAutomation it also
         // frees the shared static data, but only when one native cell remains.
         FreeStuff();
         MedicalViewerCollection<MedicalViewerSubCell> subCells = this._subCells;
         // The field is read once into a local and null-checked here, unlike the parameterless
         // overload.
         if (subCells != null)
         {
            UpdateAdvancedAnnotationData(0, subCells.Count, RasterImagePagesChangedAction.Removed);
         }
         if (freeAutomation)
         {
            FreeStaticVariables();
         }
      }

      //this overload exists because the Dispose methods cannot call almost any methods on 
      //an object that's being disposed (Cannot access a disposed object) 
      internal void FreeNetAnnotation()
      {
         FreeStuff();
         UpdateAdvancedAnnotationData(0, _subCells.Count, RasterImagePagesChangedAction.Removed);
      }

      internal void FreeStuff()
      {
         int i;

         // Each polygon's dependencies are removed; the list itself is left in place.
         if (_polygons != null)
         {
            for (i = 0; i < _polygons.Count; i++)
            {
               RemovePolygonDependencies(_polygons[i]);
            } //for
         }
         PrivateUtilities.CallDispose(_panoramicObject as IDisposable);
         _panoramicObject = null;
         // Both Synchronization and its Objects can be null, in which case nothing is cleared.
         if (Synchronization != null && Synchronization.Objects != null)
         {
            Synchronization.Objects.Clear();
         }
      }

      private void FreeStaticVariables()
      {
         // The automation object, spy glass and probe tool are static and shared, so they are
         // cleared only when the native count shows a single remaining cell.
         if (NativeMethods.NumberOfCells() == 1)
         {
            _automation = null;

            DisposeAndResetSpyGlassData();

            PrivateUtilities.CloseAndDisposeForm(propControl);
            propControl = null;
         }
      }

      private void CreateASelectionGroupIfAny(MouseEventArgs e)
      {

         AnnObject ann;
         ArrayList list = new ArrayList();
         IEnumerator enumerator;
         AnnContainer container = _subCells[_subCellIndex].AnnotationContainer;
         AnnGroupObject groupObj;
         AnnObject newObj;

         // The selection corners may be in any order; CreateARectangle builds the rectangle from
         // them.
         Rectangle rSelected = CreateARectangle(_xSelection1, _ySelection1, _xSelection2, _ySelection2);
         Rectangle rObject;
         int inflationValue;
         Rectangle rSelectionAfterInflation = rSelected;
         Rectangle rInflated = new Rectangle();

         if (_selectMultipleAnnotation)
         {
            // Matches are collected first and moved into a group only after this loop, so Children
            // is not changed while it is being enumerated.
            foreach (AnnObject iterator in container.Children)
            {
               ann = iterator;
               inflationValue = GetObjectInflationValue(ann);
               rInflated = rSelectionAfterInflation;
               // Each object widens the selection by its own inflation value. A 100 x 50 selection
               // at (10,10) with inflation 5 becomes 110 x 60 at (5,5).
               rInflated.Inflate(inflationValue, inflationValue);
               LeadRectD bounds = ann.Bounds;
               // Object bounds are truncated to whole numbers before the containment test.
               rObject = new Rectangle((int)bounds.Left, (int)bounds.Top, (int)bounds.Width, (int)bounds.Height);
               if (rInflated.Contains(rObject))
               {
                  list.Add(ann);
               }
            }
         }
         else
         {

            // Without multiple selection, one best object inside the rectangle is taken, or none.
            AnnObject objInside = GetBestObjectInsideRectangle(container, rSelected, true);

            if (objInside != null)
            {
               {
                  list.Add(objInside);
               }
            }
         }
         if (list.Count > 0)
         {
            // A single match is edited as it is. Several matches are moved out of the container
            // into a new group object, and the group is added to the container and edited instead.
            if (list.Count == 1)
            {
               newObj = (AnnObject)list[0];
            }
            else
            {
               groupObj = new AnnGroupObject();
               enumerator = list.GetEnumerator();
               try
               {
                  while (enumerator.MoveNext())
                  {
                     ann = (AnnObject)enumerator.Current;
                     container.Children.Remove(ann);
                     groupObj.Children.Add(ann);
                  }
               }
               finally
               {
                  IDisposable disposable = enumerator as IDisposable;
                  if (disposable != null)
                  {
                     disposable.Dispose();
                  }
               }
               container.Children.Add(groupObj);
               newObj = groupObj;
            }
            if (newObj != null)
            {
               //we create annotation edit designer
               StartEditing(null, newObj, e);
            }
         }
      }

      internal unsafe void SetOrientationAndMeasurement(int subCellIndex, uint uR1, uint uR2, uint uR3, uint uC1, uint uC2, uint uC3, float pixelSpacing)
      {
         NativeMethods.APISetOrientationAndMeasurement((HWND__*)Handle.ToPointer(), subCellIndex, uR1, uR2, uR3, uC1, uC2, uC3, pixelSpacing);
      }

      private void SendAnnotationClickedEvent(MouseEventArgs e)
      {
         int index;
         MedicalViewerAnnotationClickedEventArgs args;
         // Raised only while the subscription counter is nonzero. The cell index is this cell's
         // position in its parent viewer, or 0 with no parent.
         if (_annotationClickedSubclassed != 0)
         {
            index = 0;
            MedicalViewer parent = _parentViewer;
            if (parent != null)
            {
               index = parent.Cells.IndexOf(this);
            }
            args = new MedicalViewerAnnotationClickedEventArgs(index, _subCellIndex, e.X, e.Y, GetNetMedicalViewerButton(e.Button));
            raise__annotationClicked(this, args);
         }
      }

      private void SendAnnotationCreatedEvent(AnnObject annObject)
      {
         int index;
         MedicalViewerAnnotationCreatedEventArgs args;
         // Like the clicked event, this is gated by its own subscription counter and reports index
         // 0 when there is no parent viewer.
         if (_annotationCreatedSubClassed != 0)
         {
            index = 0;
            MedicalViewer parent = _parentViewer;
            if (parent != null)
            {
               index = parent.Cells.IndexOf(this);
            }
            args = new MedicalViewerAnnotationCreatedEventArgs(index, _subCellIndex, _annotationType, annObject);
            raise__annotationCreated(this, args);
         }
      }

      internal void SendAnnotationChangedEvent(AnnObject annObject, MedicalViewerAnnotationChangeType changeType)
      {
         // Raised unconditionally, and it reports Base_ActiveSubCell rather than _subCellIndex.
         MedicalViewerAnnotationChangedEventArgs args = new MedicalViewerAnnotationChangedEventArgs(Base_ActiveSubCell, annObject, changeType);
         raise__annotationChanged(this, args);

      }

      public unsafe void RefreshAnnotation(int subCellIndex)
      {
         NativeMethods.RepaintSubCell((HWND__*)Handle.ToPointer(), subCellIndex);
      }

      public unsafe void RefreshAnnotation()
      {
         // Invalidates the whole client area (a null rectangle) without erasing, and only when the
         // native side reports that the view may update.
         if (NativeMethods.CanUpdateView((HWND__*)Handle.ToPointer()) != 0)
         {
            NativeMethods.InvalidateRect((HWND__*)Handle.ToPointer(), null, 0);
         }
      }

      internal bool IsAnnotationAction(uint uAction)
      {
         // None counts as an annotation action, along with every built-in annotation type listed
         // here.
         switch (uAction)
         {
            case (uint)MedicalViewerActionType.None:
            case (uint)MedicalViewerActionType.AnnotationRuler:
            case (uint)MedicalViewerActionType.AnnotationAngle:
            case (uint)MedicalViewerActionType.AnnotationText:
            case (uint)MedicalViewerActionType.AnnotationArrow:
            case (uint)MedicalViewerActionType.AnnotationRectangle:
            case (uint)MedicalViewerActionType.AnnotationEllipse:
            case (uint)MedicalViewerActionType.AnnotationHilite:
            case (uint)MedicalViewerActionType.AnnotationLine:
            case (uint)MedicalViewerActionType.AnnotationPolyline:
            case (uint)MedicalViewerActionType.AnnotationPolygon:
            case (uint)MedicalViewerActionType.AnnotationCurve:
            case (uint)MedicalViewerActionType.AnnotationClosedCurve:
            case (uint)MedicalViewerActionType.AnnotationTextPointer:
            case (uint)MedicalViewerActionType.AnnotationFreeHand:
            case (uint)MedicalViewerActionType.AnnotationTextRollup:
            case (uint)MedicalViewerActionType.AnnotationNote:
            case (uint)MedicalViewerActionType.AnnotationStamp:
            case (uint)MedicalViewerActionType.AnnotationHotSpot:
            case (uint)MedicalViewerActionType.AnnotationFreeHandHotSpot:
            case (uint)MedicalViewerActionType.AnnotationButton:
            case (uint)MedicalViewerActionType.AnnotationPoint:
            case (uint)MedicalViewerActionType.AnnotationPolyRuler:
            case (uint)MedicalViewerActionType.AnnotationCrossProduct:
            case (uint)MedicalViewerActionType.AnnotationRedaction:
            case (uint)MedicalViewerActionType.AnnotationEncrypt:
            case (uint)MedicalViewerActionType.AnnotationAudio:
            case (uint)MedicalViewerActionType.AnnotationMedia:
            case (uint)MedicalViewerActionType.AnnotationRubberStamp:
               return true;

         } //switch
         // check if this action is one of the annotation actions we added

         return this._customAnnotationActionList != null && this._customAnnotationActionList.IndexOf((int)uAction) != -1;
      }




      private AnnEditDesigner CreateEditDesigner(AnnObject annObject)
      {
         // Nothing to edit gives no designer. A custom annotation brings its own designer, and
         // text objects get the text designer.
         if (annObject == null)
            return null;
         AnnEditDesigner designer = GetCustomEditDesigner(annObject);
         if (designer != null)
            return designer;
         // The designer is bound to the container of _subCellIndex, so that index must already
         // point at the object's sub-cell.
         AnnContainer container = _subCells[_subCellIndex].AnnotationContainer;
         if (annObject is AnnTextObject)
            return new AnnTextEditDesigner(this, container, (AnnTextObject)annObject);
         return new AnnEditDesigner(this, container, annObject);
      }

      private void InitAnnotationUI()
      {
         // These defaults are applied to each object created in HandleAnnotationMouseDown.
         _defaultAnnotationColor = Color.Red;
         _defaultTextColor = Color.Black;
         _defaultAnnotationThickness = 1;
         UpdateAdvancedAnnotationData(true);
      }

      private void InitPropUI()
      {

      }


      internal unsafe bool HandleAnnotationMouseDoubleClick(int lParam, uint wParam)
      {
         // The position is stored, and _subCellIndex is set below even when it is -1 or out of
         // range, before any check.
         _currentX = (short)(lParam & 0xffff);
         _currentY = (short)((lParam >> 16) & 0xffff);

         AnnContainer container;
         int subCellIndex;

         int index = NativeMethods.GetSubCellIndex((HWND__*)Handle.ToPointer(), _currentX, _currentY);
         _subCellIndex = index;
         MedicalViewerCollection<MedicalViewerSubCell> subCells = _subCells;
         if (subCells == null)
         {
            return false;
         }
         if (index != -1)
         {
            subCellIndex = _subCellIndex;
            if (subCellIndex < subCells.Count)
            {
               container = subCells[subCellIndex].AnnotationContainer;
               // The hit test runs in container coordinates, so the client point is mapped through
               // the container's mapper.
               AnnObject[] hitTest = container.HitTestPoint(container.Mapper.PointToContainerCoordinates(LeadPointD.Create(_currentX, _currentY)));

               // While an object is being drawn, a pointer-down at the double-click point is sent
               // first, so the designer receives that point before the double click.
               if (_annotationActionStarted)
               {
                  LeadPointD downPoint = LeadPointD.Create(_currentX, _currentY);
                  OnAutomationPointerDown(AnnPointerEventArgs.Create(AnnMouseButton.Left, downPoint));
               }

               // Returns false when nothing is hit and nothing is being drawn, leaving the double
               // click to other handling. Otherwise the double click goes to automation and the
               // drawing flag is cleared.
               if (hitTest.Length == 0 && !_annotationActionStarted)
               {
                  return false;
               }
               else
               {

                  LeadPointD point = LeadPointD.Create(_currentX, _currentY);
                  OnAutomationDoubleClick(AnnPointerEventArgs.Create(AnnMouseButton.Left, point));
                  _annotationActionStarted = false;
                  return true;
               }

            }
         }
         return false;
      }

      // The engine hands the mouse of an annotation action here. A press on an object of the
      // sub-cell edits it; elsewhere it starts drawing an object of the action's type, which takes
      // the tool's colour, thickness, font and unit. A press while an object takes its points one
      // by one goes to its draw designer. The designers then follow the pointer through the
      // automation events.
      internal unsafe bool HandleAnnotationMouseDown(int lParam, uint uAction)
      {
         _currentX = (short)(lParam & 0xffff);
         _currentY = (short)((lParam >> 16) & 0xffff);
         int index = NativeMethods.GetSubCellIndex((HWND__*)Handle.ToPointer(), _currentX, _currentY);
         // Outside every sub-cell, or beyond the sub-cell list, it returns false and leaves
         // _subCellIndex unchanged.
         if (index == -1 || _subCells == null || index >= _subCells.Count)
            return false;
         _subCellIndex = index;
         AnnContainer container = _subCells[index].AnnotationContainer;
         // Automation events go to the pressed sub-cell's container from here on.
         Automation.ActiveContainer = container;
         LeadPointD point = LeadPointD.Create(_currentX, _currentY);
         AnnObject[] hitTest = container.HitTestPoint(container.Mapper.PointToContainerCoordinates(point));
         if (_drawDesigner == null && hitTest.Length != 0)
         {
            // hitTest[0] is the object that gets edited. Editing restarts only when no designer is
            // active or it targets a different object.
            if (_subCells[index].EditDesigner == null || _subCells[index].EditDesigner.TargetObject != hitTest[0])
               StartEditing(null, hitTest[0], null);
         }
         else if (_drawDesigner == null)
         {
            Leadtools.Annotations.Automation.AnnAutomationObject automationObject = AutomationManager.FindObjectById(GetCurrentObjectId(uAction));
            // An action that maps to no automation object, such as None mapping to -1, creates
            // nothing and returns false.
            if (automationObject == null)
               return false;
            EndEditDesigner(false);
            // A custom object takes precedence; otherwise the template is cloned so that the
            // template itself keeps its settings.
            AnnObject annObject = GetCustomAnnotationObject(uAction) ?? automationObject.ObjectTemplate.Clone();
            SetColor(annObject, _defaultAnnotationColor, _defaultTextColor);
            if (annObject.Stroke != null)
               annObject.Stroke.StrokeThickness = LeadLengthDExtensions.Create(_defaultAnnotationThickness);
            // With no default font set, the template's font is kept.
            annObject.Font = _defaultFont ?? annObject.Font;
            if (annObject is AnnPolyRulerObject)
               ((AnnPolyRulerObject)annObject).MeasurementUnit = _defaultAnnotationUnit;
            _annotationType = (MedicalViewerActionType)uAction;
            _LocationX = _currentX;
            _LocationY = _currentY;
            _drawDesigner = CreateDrawDesigner(annObject, uAction == (uint)MedicalViewerActionType.AnnotationFreeHand);
            SendStartDrawingAnnotation(_annotationType, index, annObject, container);
            _drawDesigner.Start();
            _annotationActionStarted = true;
            _draw = true;
            _currentAction = (int)uAction;
         }
         // The press is forwarded in every branch that gets here: it starts a new draw, grabs an
         // object for editing, or adds a point to an object in progress.
         OnAutomationPointerDown(AnnPointerEventArgs.Create(AnnMouseButton.Left, point));
         return true;
      }

      internal bool HandleAnnotationMouseMove(int lParam)
      {
         // Every move is sent as a left-button event at the decoded point, and the cell is
         // repainted after it.
         OnAutomationPointerMove(AnnPointerEventArgs.Create(AnnMouseButton.Left, LeadPointD.Create((short)(lParam & 0xffff), (short)((lParam >> 16) & 0xffff))));
         RefreshAnnotation();
         return true;
      }

      internal bool HandleAnnotationMouseUp(int lParam)
      {
         // Like a move, every release is sent as a left-button event, followed by a repaint.
         OnAutomationPointerUp(AnnPointerEventArgs.Create(AnnMouseButton.Left, LeadPointD.Create((short)(lParam & 0xffff), (short)((lParam >> 16) & 0xffff))));
         RefreshAnnotation();
         return true;
      }

      private AnnObject[] OverRotatePoint(AnnContainer container, LeadPointD cursor)
      {
         // Only an active edit designer has a rotate gripper; any other designer, or none, gives
         // an empty array.
         AnnDesigner designer = _automationObject.CurrentDesigner;
         if (designer != null)
         {
            if (designer is AnnEditDesigner)
            {
               AnnObject[] annObjectArray;
               AnnEditDesigner editDesigner = (AnnEditDesigner)designer;
               LeadPointD rotateGripper = editDesigner.GetRotateGripper();
               LeadRectD leadRectD;
               LeadPointD leadPointD = container.Mapper.PointFromContainerCoordinates(rotateGripper, AnnFixedStateOperations.None);
               // The gripper is mapped to client coordinates and given a 7 x 7 box around it. A
               // gripper at (50,20) gives a box from (47,17) to (54,24).
               leadRectD = LeadRectD.Create(leadPointD.X - 3, leadPointD.Y - 3, 7, 7);
               if (leadRectD.ContainsPoint(cursor))
               {
                  annObjectArray = new AnnObject[1];
                  annObjectArray[0] = editDesigner.TargetObject;
                  return annObjectArray;
               }
            }
         }
         // Returns an empty array rather than null, so callers can test Length.
         return new AnnObject[0];
      }
      private int GetCurrentObjectId(uint uAction)
      {
         // Maps each built-in annotation action to the automation object id that
         // HandleAnnotationMouseDown looks up. None and any unlisted action give -1.
         switch (uAction)
         {
            case (uint)MedicalViewerActionType.None:
               return -1;
            case (uint)MedicalViewerActionType.AnnotationRuler:
               return -23;
            case (uint)MedicalViewerActionType.AnnotationAngle:
               return -25;
            case (uint)MedicalViewerActionType.AnnotationText:
               return -12;
            case (uint)MedicalViewerActionType.AnnotationArrow:
               return -9;
            case (uint)MedicalViewerActionType.AnnotationRectangle:
               return -3;
            case (uint)MedicalViewerActionType.AnnotationEllipse:
               return -4;
            case (uint)MedicalViewerActionType.AnnotationHilite:
               return -11;
            case (uint)MedicalViewerActionType.AnnotationLine:
               return -2;
            case (uint)MedicalViewerActionType.AnnotationPolyline:
               return -5;
            case (uint)MedicalViewerActionType.AnnotationPolygon:
               return -6;
            case (uint)MedicalViewerActionType.AnnotationCurve:
               return -7;
            case (uint)MedicalViewerActionType.AnnotationClosedCurve:
               return -8;
            case (uint)MedicalViewerActionType.AnnotationTextPointer:
               return -14;
            case (uint)MedicalViewerActionType.AnnotationFreeHand:
               return -10;
            case (uint)MedicalViewerActionType.AnnotationTextRollup:
               return -13;
            case (uint)MedicalViewerActionType.AnnotationNote:
               return -15;
            case (uint)MedicalViewerActionType.AnnotationStamp:
               return -16;
            case (uint)MedicalViewerActionType.AnnotationHotSpot:
               return -18;
            case (uint)MedicalViewerActionType.AnnotationFreeHandHotSpot:
               return -19;
            case (uint)MedicalViewerActionType.AnnotationButton:
               return -20;
            case (uint)MedicalViewerActionType.AnnotationPoint:
               return -21;
            case (uint)MedicalViewerActionType.AnnotationPolyRuler:
               return -24;
            case (uint)MedicalViewerActionType.AnnotationCrossProduct:
               return -26;
            case (uint)MedicalViewerActionType.AnnotationRedaction:
               return -22;
            case (uint)MedicalViewerActionType.AnnotationEncrypt:
               return -27;
            case (uint)MedicalViewerActionType.AnnotationAudio:
               return -28;
            case (uint)MedicalViewerActionType.AnnotationMedia:
               return -30;
            case (uint)MedicalViewerActionType.AnnotationRubberStamp:
               return -17;
         } //switch
         return -1;
      }

      public unsafe int GetCellRulerLength(int horizontal)
      {
         // Any nonzero value selects the horizontal case, so 5 is treated like 1.
         int eRulerLength = (horizontal == 0) ? 0 : 1;
         return NativeMethods.L_DispContainerGetRulerLength((HWND__*)Handle.ToPointer(), eRulerLength);
      }

      [Description("Ruler style"), Category("Cell ruler properties")]
      public unsafe bool ShowRulerLength
      {
         get
         {
            return _showRulerLength;
         }

         [param: MarshalAs(UnmanagedType.I1)]
         set
         {
            // The native setting is sent on every set, even when the value does not change.
            _showRulerLength = value;
            int val = value == false ? 0 : 1;
            NativeMethods.L_DispContainerSetShowCellRulerLength((HWND__*)Handle.ToPointer(), val);
         }
      }

      private void HidePropTool()
      {

      }

      private void AnnotationDraw(object sender, AnnDrawDesignerEventArgs e)
      {
         // The designer sets the rectangle from the press point to the pointer; drawn from the
         // centre, it is made to reach as far on the other side of the press point, at each step
         // and at the end.
         if (_createFromCenter && (e.OperationStatus == AnnDesignerOperationStatus.Working || e.OperationStatus == AnnDesignerOperationStatus.End))
         {
            //Note when create the text annotation by drawing with "CreateFromCenter" true, 
            //it will reposition the text annotation so that it does't aligned with the center
            AnnObject annObject = e.Object;
            // Only rectangle-based objects are re-centred, and text pointers are excluded.
            if (annObject is AnnRectangleObject && !(annObject is AnnTextPointerObject))
            {
               LeadRectD bounds = annObject.Bounds;
               LeadPointD press = _subCells[_subCellIndex].AnnotationContainer.Mapper.PointToContainerCoordinates(LeadPointD.Create(_LocationX, _LocationY));
               // e.g. a press at x 100 with the pointer at 130 spans 70 to 130.
               ((AnnRectangleObject)annObject).Rect = LeadRectD.Create(press.X - bounds.Width, press.Y - bounds.Height, 2 * bounds.Width, 2 * bounds.Height);
            }
         }
         // Start and Working both report Creating, so listeners see every step of the drawing.
         switch (e.OperationStatus)
         {
            case AnnDesignerOperationStatus.Start:
               {
                  this.SendAnnotationChangedEvent(e.Object, MedicalViewerAnnotationChangeType.Creating);
                  break;

               }

            case AnnDesignerOperationStatus.Working:
               {
                  this.SendAnnotationChangedEvent(e.Object, MedicalViewerAnnotationChangeType.Creating);
                  break;

               }

            case AnnDesignerOperationStatus.End:
               // The draw designer is ended first. The finished object then gets its fixed state,
               // is opened for editing, and is reported as created and changed before the action
               // state is cleared.
               EndDrawDesigner();
               if (e.Object != null)
               {
                  e.Object.FixedStateOperations = GetFixedState(e.Object);
               }
               StartEditing(null, e.Object, null); //null means using mouse to draw the object as respond to mouse down/move/up
               SendAnnotationCreatedEvent(e.Object);
               SendAnnotationChangedEvent(e.Object, MedicalViewerAnnotationChangeType.Created);
               _annotationActionStarted = false;
               _currentAction = (int)MedicalViewerAction.None;
               break;

            case AnnDesignerOperationStatus.Canceled:
               // A cancel opens no edit designer. It clears the action state and reports the
               // object as Canceled.
               EndDrawDesigner();
               _annotationActionStarted = false;
               _currentAction = (int)MedicalViewerAction.None;
               this.SendAnnotationChangedEvent(e.Object, MedicalViewerAnnotationChangeType.Canceled);
               break;

         } //switch
      }




      internal void UnHidePropTool()
      {
         // The probe of this cell comes back while its window-level drag is still going on.
         if (StaticPropControl.Parent == this && _currentAction == (int)MedicalViewerAction.WindowLevel && !StaticPropControl.Visible)
            StaticPropControl.Show();
      }

   } //class
}

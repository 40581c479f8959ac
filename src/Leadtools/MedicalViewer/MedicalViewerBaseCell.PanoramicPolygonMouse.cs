/*
 * Handles mouse input for a viewer cell. It routes press, move, up and double-click messages
 * through a chain of tool handlers (panoramic polygon, fusion translucency, probe tool, click
 * zoom, zoom to rectangle), and the first one that returns true consumes the message. The polygon
 * handlers share state in fields: the press hit-tests vertex handles, paraxial cut ends and
 * polygon bodies. That records _polygonIndex, _pointIndex, _paraxialHandles, _paraxialLines,
 * _paraxialLineIndex and the _imagePoint pair. Later moves read these fields to drag the hit item,
 * and the release asks for the panoramic image to be rebuilt. The same file also sends 3D-data
 * requests to event subscribers and reloads the frames of paraxial cut cells that use efficient
 * memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using Leadtools.Annotations.Engine;
using Leadtools.Annotations.Rendering;
using Leadtools.Annotations.Automation;
using System.Runtime.Remoting.Messaging;
using Leadtools.Annotations;

namespace Leadtools.MedicalViewer
{
   public partial class MedicalViewerBaseCell : Control, INotifyPropertyChanged, IAnnAutomationControl
   {
      #region Private Polygon Functions

      /// <summary>
      /// Sums the segment lengths along the path from point 0 up to pointIndex, with the index
      /// clamped to the last point. For example, with (0,0),(3,4),(3,10) and pointIndex 5, the
      /// index clamps to 2 and the sum is 5+6=11. An index of 0 or less, or a list with fewer than
      /// two points, gives 0.
      /// </summary>
      private float FindDistance(IList<PointF> points, int pointIndex)
      {
         int nIndex;
         // If pointIndex is past the end, the index falls back to the last point. On an empty list
         // this gives -1, and the check below turns that into 0.
         if (points.Count - 1 < pointIndex)
            nIndex = points.Count - 1;
         else
            nIndex = pointIndex;

         if (nIndex <= 0)
            return 0;

         float fDistance = 0;
         // Each step adds the Euclidean length of the segment from i to i+1.
         for (int i = 0; i < nIndex; i++)
         {
            int j = i + 1;

            double X = points[j].X - points[i].X;
            double Y = points[j].Y - points[i].Y;
            fDistance += (float)Math.Sqrt((X * X) + (Y * Y));
         }

         return fDistance;
      }

      // Client coordinates of the cell to image coordinates of the sub-cell.
      internal unsafe PointF PointToImageF(int x, int y, int subCellIndex)
      {
         tagPOINT client;
         client.x = x;
         client.y = y;
         _ANNPOINT image;
         image.x = image.y = 0;
         // The native call maps the client point through the sub-cell's current view transform and
         // writes into the local struct. The struct starts at zero so the result is defined even
         // if nothing is written.
         NativeMethods.GetBitmapPointF((HWND__*)Handle.ToPointer(), subCellIndex, &client, &image);
         return new PointF((float)image.x, (float)image.y);
      }

      // Image coordinates of the sub-cell to client coordinates of the cell.
      internal unsafe PointF ImageToClientF(PointF point, int subCellIndex)
      {
         tagPOINT client;
         client.x = client.y = 0;
         // This is the inverse of PointToImageF. The result is in whole client pixels because
         // tagPOINT holds integers.
         NativeMethods.GetClientCorr((HWND__*)Handle.ToPointer(), subCellIndex, point.X, point.Y, &client);
         return new PointF(client.x, client.y);
      }

      /// <summary>
      /// Hit-tests the handles: the polygon vertices, then the two ends of the first paraxial cut
      /// line of each segment. A hit within 4 pixels sets the polygon and point (segment) index;
      /// paraxialHandle tells a cut end from a vertex.
      /// </summary>
      private bool OverPanoramicPolygon(int x, int y, ref int polygonIndex, ref int pointIndex, ref bool paraxialHandle)
      {
         if (_polygons == null)
            return false;
         for (int j = 0; j < _polygons.Count; j++)
         {
            MedicalViewerMPRPolygon polygon = _polygons[j];
            for (int i = 0; i < polygon.Points.Count; i++)
            {
               // Vertices are stored in image coordinates. Each one is converted to client
               // coordinates so that the 4-unit tolerance is measured in screen pixels.
               PointF point = ImageToClientF(polygon.Points[i], _subCellIndex);
               if (Math.Abs(point.X - x) <= 4 && Math.Abs(point.Y - y) <= 4)
               {
                  polygonIndex = j;
                  pointIndex = i;
                  paraxialHandle = false;
                  return true;
               }
            }
            // The two lists are reused across cuts and cleared each time, so CreateLineList starts
            // from empty lists.
            List<PointF> ends1 = new List<PointF>();
            List<PointF> ends2 = new List<PointF>();
            for (int i = 0; i < polygon.ParaxialCuts.Count; i++)
            {
               int lineIndex = polygon.ParaxialCuts[i].PolygonLineIndex;
               ends1.Clear();
               ends2.Clear();
               // Fills the two lists with the ends of the cut lines for this segment. Only entry 0
               // (the first cut line) is tested here. Its ends are compared directly with the
               // client point.
               CreateLineList(polygon, ends1, ends2, lineIndex);
               if (ends1.Count == 0)
                  continue;
               if ((Math.Abs(ends1[0].X - x) <= 4 && Math.Abs(ends1[0].Y - y) <= 4) || (Math.Abs(ends2[0].X - x) <= 4 && Math.Abs(ends2[0].Y - y) <= 4))
               {
                  polygonIndex = j;
                  // For a cut-end hit, pointIndex receives the segment index, not a vertex index.
                  // MovePolygonHandles reads it as the segment from that point to the next one.
                  pointIndex = lineIndex;
                  paraxialHandle = true;
                  return true;
               }
            }
         }
         return false;
      }

      private void MovePolygonHandles(int x, int y)
      {
         // Three drag modes are chosen from the flags set by the press: a paraxial cut end, a
         // paraxial cut line, or a polygon vertex.
         if (_paraxialHandles)
         {
            PointF point = PointToImageF(x, y, _subCellIndex);
            unsafe
            {
               MedicalViewerMPRPolygon polygon = _polygons[_polygonIndex];

               // The segment runs from vertex _pointIndex to _pointIndex+1, so this index must not
               // be the last vertex.
               PointF point2 = polygon.Points[_pointIndex + 1];

               PointF point1 = polygon.Points[_pointIndex];

               // Gets the distance from the pointer to the segment line, in image space.
               double distance = NativeMethods.GetDistanceFromTwoPoints((HWND__*)Handle.ToPointer(), _subCellIndex, point.X, point.Y, point1.X, point1.Y, point2.X, point2.Y);

               for (int i = 0; i < polygon.ParaxialCuts.Count; i++)
               {
                  if (polygon.ParaxialCuts[i].PolygonLineIndex == _pointIndex)
                  {
                     // The cut is centred on the segment, so its full length is twice the
                     // pointer's distance. Dragging an end 12 units away gives a length of 24.
                     polygon.ParaxialCuts[i]._length = (float)distance * 2;
                     // Derived geometry must be recalculated after each edit before the next
                     // repaint.
                     polygon.RecalculateDistance();
                     break;
                  }
               }
            }
         }
         else if (_paraxialLines)
         {
            MedicalViewerMPRPolygon polygon = _polygons[_polygonIndex];
            for (int i = 0; i < polygon.ParaxialCuts.Count; i++)
            {
               if (polygon.ParaxialCuts[i].PolygonLineIndex == _pointIndex)
               {
                  PointF pt1 = PointToImageF(x, y, _subCellIndex);
                  // Check if point is inside or outside
                  if (!CrossProduct(pt1, _imagePoint1, _imagePoint2))
                  {
                     unsafe
                     {
                        double newDistance = NativeMethods.GetDistanceFromTwoPoints((HWND__*)Handle.ToPointer(), _subCellIndex,
                           pt1.X, pt1.Y, _imagePoint1.X, _imagePoint1.Y, _imagePoint2.X, _imagePoint2.Y);
                        double internalDistance = newDistance / _paraxialLineIndex;
                        polygon.ParaxialCuts[i]._distance = (float)Math.Max(1, internalDistance);
                        polygon.RecalculateDistance();

                        // The panoramic cell, when present, is repainted so it shows the new cut
                        // positions.
                        if (polygon.PanoramicRepresentation != null)
                        {
                           polygon.PanoramicRepresentation.RefreshAnnotation();
                        }
                     }
                  }

                  break;
               }
            }
         }
         else
         {
            MedicalViewerMPRPolygon polygon = _polygons[_polygonIndex];
            // A vertex drag replaces the stored image point with the pointer's image position.
            polygon.Points[_pointIndex] = PointToImageF(x, y, _subCellIndex);

            polygon.RecalculateDistance();
         }

      }

      /// <summary>
      /// Sign test for which side of the line through imagePoint1 and imagePoint2 the point lies
      /// on. It returns true only for a strictly positive value, so a point exactly on the line
      /// gives false.
      /// </summary>
      private bool CrossProduct(PointF point, PointF imagePoint1, PointF imagePoint2)
      {
         double dx = point.X - imagePoint1.X;
         double dy = point.Y - imagePoint1.Y;
         // This is the 2D cross product of (point - imagePoint2) and (point - imagePoint1).
         double v1 = (point.Y - imagePoint2.Y) * dx - (point.X - imagePoint2.X) * dy;

         if (v1 > 0)
            return true;
         else
            return false;
      }

      /// <summary>
      /// Combines the handle test and the body test, and sends no click event. The handle test
      /// writes only to locals. The body test can still set _pointIndex, and on a cut-line hit it
      /// also sets _paraxialLines, _paraxialLineIndex, _polygonIndex and the _imagePoint pair.
      /// </summary>
      private bool CheckIfOverMPRPolygon(int nX, int nY)
      {
         int localPointIndex = 0;
         int localPolygonIndex = 0;
         bool paraxialHandle = false;

         if (OverPanoramicPolygon(nX, nY, ref localPolygonIndex, ref localPointIndex, ref paraxialHandle) || CheckIfOverPolygonBody(nX, nY, false, MouseButtons.None))
            return true;


         return false;
      }
      #endregion

      #region Private Events Methods
      internal bool HandleMouseDown(uint uMessage, int lParam, uint uAction)
      {
         // Check multiple click flag
         if (NativeMethods.IsMultipleClickAction(_currentAction) == 0 && _actionStarted != MedicalViewerCurrentAction.None)
            return true;

         unsafe
         {
            // lParam packs x in the low 16 bits and y in the high 16 bits. Both are read as signed
            // shorts so that negative coordinates keep their sign. A non-zero result from the
            // native check leaves the press to other handling.
            if (NativeMethods.CheckIfMouseOverOtherStuff((HWND__*)Handle.ToPointer(), _subCellIndex, (short)lParam, (short)(lParam >> 0x10)) != 0)
            {
               return false;
            }
         }

         // Handlers run in a fixed priority order, and the first one that returns true stops the
         // chain. Polygons come first, so a press on a polygon never starts a zoom.
         bool ret = HandlePanoramicPolygonMouseDown(uMessage, lParam, uAction);

         if (!ret)
            ret = TranslusencyMouseDown(uMessage, lParam, uAction);

         if (!ret)
            ret = HandleProbeToolMouseDown(uMessage, lParam, uAction);

         if (!ret)
            ret = HandleClickZoomMouseDown(uMessage, lParam, uAction);

         if (!ret)
            ret = HandleZoomToRectangleMouseDown(uMessage, lParam, uAction);

         return ret;
      }

      private bool HandleProbeToolMouseDown(uint uMessage, int lParam, uint uAction)
      {
         int y, x;
         bool ret = false;

         // The press position is recorded even when this handler does not claim the press. Later
         // handlers and the probe display rely on _currentX and _currentY.
         x = (short)lParam;
         _currentX = x;
         _xSelection1 = x;

         y = (short)((lParam & 0xFFFF0000) >> 0x10);
         _currentY = y;
         _ySelection1 = y;

         // Only the window-level action shows the probe. The probe then stays visible until the
         // next mouse up hides it.
         if (uAction == (uint)MedicalViewerAction.WindowLevel)
         {
            EnablePropTool(true);
            ret = true;

            _actionStarted = MedicalViewerCurrentAction.Create;
            _currentAction = (int)MedicalViewerAction.WindowLevel;
         }
         return ret;
      }

      void SetActionStarted(MedicalViewerCurrentAction actionStarted)
      {
         _actionStarted = actionStarted;
      }

      internal unsafe bool HandleMouseDoubleClick(int lParam, uint wParam)
      {
         bool ret = false;

         // Double clicks under these actions are consumed, so nothing further reacts to them.
         switch (_currentAction)
         {
            case (int)MedicalViewerAction.CummulativeRotatePolygon:
            case (int)MedicalViewerAction.ModifyPolygon:
               ret = true;
               break;

            case (int)MedicalViewerAction.ZoomToRectangle:
               ret = true;
               break;
         }

         // A double click while a polygon is being created completes it. The cursor clip set at
         // the first press is released, PolygonCreated is called, and the cell returns to the idle
         // state.
         if (_currentAction == (int)MedicalViewerAction.AddPolygon)
         {
            if (_actionStarted == MedicalViewerCurrentAction.Create)
            {
               NativeMethods.ClipCursor(null);

               PolygonCreated();

               SetActionStarted(MedicalViewerCurrentAction.None);
               _currentAction = (int)MedicalViewerAction.None;

               ret = true;
            }
         }

         return ret;
      }


      internal bool HandleMouseMove(uint uMessage, int lParam)
      {
         // This uses the same first-true chain as mouse down. The probe only takes moves while its
         // window is visible.
         bool ret = HandlePanoramicPolygonMouseMove(uMessage, lParam);

         if (!ret)
            ret = TranslusencyMouseMove(uMessage, lParam);

         if (!ret)
         {
            if (StaticPropControl.Visible)
               ret = HandleProbeToolMouseMove(uMessage, lParam);

            if (!ret)
               ret = HandleClickZoomMouseMove(uMessage, lParam);

            if (!ret)
               ret = HandleZoomToRectangleMouseMove(uMessage, lParam);

         }
         return ret;
      }

      /// <summary>
      /// Perpendicular distance, in image units, from the pointer to the infinite line through
      /// point1 and point2. It uses the form y = m·x + b with b = p1y − m·p1x. For the points
      /// (0,0),(10,0), m is 0, so the pointer at image (5,3) gives 3. The line is not bounded by
      /// its ends, so callers pair this with WithinLineBoundaries.
      /// </summary>
      private double DistanceFromPolygon(int x, int y, PointF point1, PointF point2)
      {
         PointF point = PointToImageF(x, y, _subCellIndex);

         float px = point.X;
         float py = point.Y;
         float p1x = point1.X;
         float p1y = point1.Y;

         double p_m = GetM(point1, point2);

         return Math.Abs((px * p_m + py * -1 + (p1y - p_m * p1x)) / Math.Sqrt(p_m * p_m + 1));
      }

      private double GetM(PointF point1, PointF point2)
      {
         double p_m;
         double p_dx;

         p_dx = point2.X - point1.X;
         // A near-vertical segment would divide by about zero. A slope of 100000 is used instead,
         // which makes the distance very close to the horizontal offset.
         if (Math.Abs(p_dx) < 0.0001)
         {
            p_m = 100000;
         }
         else
         {
            p_m = (point2.Y - point1.Y) / p_dx;
         }

         return p_m;
      }

      private bool HandlePanoramicPolygonMouseMove(uint uMessage, int lParam)
      {
         bool ret = false;

         // The cursor shape is updated on every move, even when the polygon action is not current.
         UpdateActionCursor(lParam);

         if (_currentAction != (int)MedicalViewerAction.AddPolygon)
            return false;

         _currentX = (short)(lParam & 0xFFFF);
         _currentY = (short)(lParam >> 0x10 & 0xFFFF);

         // In a thickness drag, the thickness becomes the distance from the pointer to the grabbed
         // segment's line, truncated to an integer. The move is consumed even when dragging
         // thickness is disabled.
         if (_actionStarted == MedicalViewerCurrentAction.ModifyThickness)
         {
            MedicalViewerMPRPolygon polygon = _polygons[_polygonIndex];
            if (polygon.EnableDragThickness)
            {
               PointF point1 = polygon.Points[_pointIndex + 1];

               PointF point = polygon.Points[_pointIndex];

               polygon.Thickness = (int)DistanceFromPolygon(_currentX, _currentY, point, point1);
            }
            ret = true;
         }

         if (_actionStarted == MedicalViewerCurrentAction.Modify)
         {
            MovePolygonHandles(_currentX, _currentY);
            ret = true;
         }

         // Any started state, including Create, repaints the annotations on each move.
         if (_actionStarted != MedicalViewerCurrentAction.None)
            RefreshAnnotation();

         return ret;
      }

      private bool HandleProbeToolMouseMove(uint uMessage, int lParam)
      {
         int y, x;
         x = (short)lParam;
         y = (short)(lParam >> 0x10);

         UpdatePropControl(this, x, y);
         return StaticPropControl.Visible;
      }

      private bool TranslusencyMouseMove(uint uMessage, int lParam)
      {
         bool ret = false;
         float newScale;
         float cappedScale;

         if (_currentAction == (int)MedicalViewerAction.ChangeTranslusency)
         {
            int index = Base_ActiveSubCell;
            MedicalViewerSubCell subCell = _subCells[index];

            if (subCell.Fusion.Count > 0)
            {
               MedicalViewerFusion fusion = subCell.Fusion[0];
               // The scale starts from the value at the press and changes by 1/1000 per pixel of
               // horizontal drag. For example, 0.5 with 200 px to the right gives 0.7. With 700 px
               // it gives 1.2, which is capped at 1. With 600 px to the left it gives -0.1, which
               // becomes 0.
               newScale = (float)((((short)lParam - _xSelection2) / 1000.0) + _oldFusion);

               cappedScale = 1 < newScale ? 1 : newScale;

               if (0 > cappedScale)
                  fusion.FusionScale = 0;
               else
               {
                  float scale;
                  if (1 < newScale)
                     scale = 1f;
                  else
                     scale = newScale;
                  fusion.FusionScale = scale;
               }
            }
            // The move is consumed under this action even when the active sub-cell has no fusion.
            ret = true;
         }

         return ret;
      }

      private bool TranslusencyMouseDown(uint uMessage, int lParam, uint uAction)
      {
         bool ret = false;

         if (uAction == (uint)MedicalViewerAction.ChangeTranslusency)
         {
            // Stores the x where the drag starts. TranslusencyMouseMove measures its offset from
            // this point.
            _xSelection2 = (short)lParam;
            _ySelection2 = (short)((lParam & 0xFFFF0000) >> 0x10);

            MedicalViewerFusion fusion;
            int subCellIndex = Base_ActiveSubCell;
            MedicalViewerSubCell subCell = _subCells[subCellIndex];
            if (subCell.Fusion.Count > 0)
            {
               fusion = subCell.Fusion[0];
               // The starting scale is remembered so the drag adjusts relative to it. With no
               // fusion, _oldFusion keeps its earlier value.
               _oldFusion = fusion.FusionScale;
            }

            ret = true;
            // Capturing the mouse keeps move and up messages coming when the pointer leaves the
            // cell. TranslusencyMouseUp releases it.
            Capture = true;

            _actionStarted = MedicalViewerCurrentAction.Create;
            _currentAction = (int)MedicalViewerAction.ChangeTranslusency;
         }

         return ret;
      }

      private bool TranslusencyMouseUp(uint uMessage, int lParam, uint uAction)
      {
         bool ret = false;

         if (_currentAction == (int)MedicalViewerAction.ChangeTranslusency)
         {
            Capture = false;

            ret = true;

            _actionStarted = MedicalViewerCurrentAction.None;
            _currentAction = (int)MedicalViewerAction.None;
         }

         return ret;
      }

      internal bool HandleMouseUp(uint uMessage, int lParam, uint uAction)
      {
         // Mouse up uses the same priority chain as mouse down, so a polygon drag ends before the
         // other tools see the release.
         bool ret = HandlePanoramicPolygonMouseUp(uMessage, lParam, uAction);

         if (!ret)
            ret = TranslusencyMouseUp(uMessage, lParam, uAction);

         if (!ret)
            ret = HandleProbeToolMouseUp(uMessage, lParam, uAction);

         if (!ret)
            ret = HandleClickZoomMouseUp(uMessage, lParam, uAction);

         if (!ret)
            ret = HandleZoomToRectangleMouseUp(uMessage, lParam, uAction);

         return ret;
      }

      private bool ProbeToolEnabled
      {
         get
         {
            return StaticPropControl.Visible;
         }
      }

      // Shows the probe window over this cell at the pointer, or hides it.
      internal void EnablePropTool(bool enable)
      {
         if (enable)
         {
            UpdatePropControl(this, _currentX, _currentY);
            StaticPropControl.Show();
         }
         else
         {
            StaticPropControl.Hide();
         }
      }

      // Moves the probe window next to the pointer and shows the pixel under it.
      internal unsafe void UpdatePropControl(MedicalViewerBaseCell cell, int x, int y)
      {
         MedicalViewerProbeTool probe = StaticPropControl;
         // The probe window is given this cell as its parent, so it moves to whichever cell calls
         // this method.
         probe.Parent = cell;
         // Returns -1 when the pointer is over no sub-cell. In that case the point stays empty and
         // nothing is read from the image.
         int subCellIndex = NativeMethods.GetSubCellIndex((HWND__*)cell.Handle.ToPointer(), x, y);
         PointF point = subCellIndex == -1 ? PointF.Empty : cell.PointToImageF(x, y, subCellIndex);
         // A pixel value is read only for points inside the image bounds. Anything else shows 0
         // with the inside flag set to 0.
         bool inside = subCellIndex != -1 && cell._image != null && point.X >= 0 && point.Y >= 0 && point.X < cell._image.Width && point.Y < cell._image.Height;
         int value = inside ? NativeMethods.GetGrayBitmapPixelColor((HWND__*)cell.Handle.ToPointer(), subCellIndex, (int)point.X, (int)point.Y) : 0;
         cell.UpdatePropText(point, subCellIndex, value, inside ? 1 : 0);
         probe.CheckTextSize();
         // The window is placed 16 pixels right of and below the pointer, converted to screen
         // coordinates.
         probe.Location = cell.PointToScreen(new Point(x + 16, y + 16));
      }

      private bool HandleProbeToolMouseUp(uint uMessage, int lParam, uint uAction)
      {
         bool ret = false;

         // Any release while the probe is visible hides it and ends the action, whichever tool
         // opened it.
         if (ProbeToolEnabled)
         {
            EnablePropTool(false);

            _actionStarted = MedicalViewerCurrentAction.None;
            _currentAction = (int)MedicalViewerAction.None;

            ret = true;
         }

         return ret;
      }

      /// <summary>
      /// A press on a handle or on a polygon starts dragging it (handles win over the body). With
      /// the add-polygon action the first press starts a new polygon and each press adds a point;
      /// a double click ends it.
      /// </summary>
      private bool HandlePanoramicPolygonMouseDown(uint uMessage, int lParam, uint uAction)
      {
         // The press position is saved as both the current point and the selection origin. The
         // mouse-up handler compares them to tell a click from a drag.
         _currentX = (short)lParam;
         _currentY = (short)(lParam >> 16);
         _xSelection1 = _currentX;
         _ySelection1 = _currentY;
         if (_polygons == null)
            return false;

         // While a polygon is being created, hit-testing is skipped, so presses over existing
         // polygons still add points to the new one.
         if (_actionStarted != MedicalViewerCurrentAction.Create)
         {
            // The flag is cleared here because CheckIfOverPolygonBody sets it only when a paraxial
            // cut line is hit. That decides whether the body press starts a cut drag or a
            // thickness drag.
            _paraxialLines = false;
            // The hit test writes its results straight into the shared fields that
            // MovePolygonHandles reads later.
            if (OverPanoramicPolygon(_currentX, _currentY, ref _polygonIndex, ref _pointIndex, ref _paraxialHandles))
            {
               _handleClicked = true;
               SetActionStarted(MedicalViewerCurrentAction.Modify);
            }
            else if (CheckIfOverPolygonBody(_currentX, _currentY, false, MouseButtons.None))
            {
               SetActionStarted(_paraxialLines ? MedicalViewerCurrentAction.Modify : MedicalViewerCurrentAction.ModifyThickness);
            }
            else if (uAction == (uint)MedicalViewerAction.AddPolygon && this is MedicalViewerCell)
            {
               // Only a MedicalViewerCell can own a new polygon. On other cells the press falls
               // through to the other tools.
               _polygons.Add(new MedicalViewerMPRPolygon((MedicalViewerCell)this));
               SetActionStarted(MedicalViewerCurrentAction.Create);
            }
            else
               return false;
            // The move and up handlers act only while the polygon action is current.
            _currentAction = (int)MedicalViewerAction.AddPolygon;
            // Keeps the pointer inside the sub-cell for the drag or creation. Mouse up or the
            // final double click releases it.
            ClipCellCursor(_subCellIndex);
         }

         // In Create state every press, including the first, appends a point at the press
         // position.
         if (_actionStarted == MedicalViewerCurrentAction.Create)
            AddPoint();
         RefreshAnnotation();
         return true;
      }

      private bool HandlePanoramicPolygonMouseUp(uint uMessage, int lParam, uint uAction)
      {
         bool ret = false;

         if (_polygons != null && _polygons.Count > 0)
         {
            // A polygon that has only its first point keeps the release, so nothing else acts on
            // it while creation goes on.
            if (_polygons[_polygons.Count - 1].Points.Count == 1)
               return true;
         }
         else
         {
            return false;
         }

         _currentX = (short)lParam;
         _currentY = (short)(lParam >> 16);

         // Ending a drag releases the cursor clip and requests a new panoramic image for the
         // edited polygon and all of its cuts (-1). It then returns the cell to idle. A release in
         // Create state is left alone.
         switch (_actionStarted)
         {
            case MedicalViewerCurrentAction.ModifyThickness:
            case MedicalViewerCurrentAction.Modify:
               unsafe
               {
                  NativeMethods.ClipCursor(null);
               }

               UpdatePanoramicImage(_polygonIndex, -1);

               SetActionStarted(MedicalViewerCurrentAction.None);
               _currentAction = (int)MedicalViewerAction.None;

               ret = true;
               break;
         }

         // A press and release at the same position on a vertex handle counts as a click and
         // raises the polygon-clicked event with the Handle hit type. Cut-end and cut-line handles
         // raise no click.
         if (_handleClicked)
         {
            if (_currentX == _xSelection1 && _currentY == _ySelection1)
            {
               if (!_paraxialHandles && !_paraxialLines)
               {
                  MouseButtons btn;
                  // The button is taken from the message code by this table. Codes not listed give
                  // None.
                  switch ((int)uMessage)
                  {
                     case 513:
                     case 514:
                        btn = MouseButtons.Left;
                        break;
                     default:
                        btn = MouseButtons.None;
                        break;
                     case 516:
                     case 517:
                        btn = MouseButtons.Right;
                        break;
                     case 519:
                     case 520:
                        btn = MouseButtons.Middle;
                        break;
                     case 555:
                     case 556:
                        btn = MouseButtons.XButton1;
                        break;
                     case 587:
                     case 588:
                        btn = MouseButtons.XButton2;
                        break;
                  }
                  SendPolygonClicked(_polygonIndex, _pointIndex, MedicalViewerMPRPolygonHitTest.Handle, _currentX, _currentY, btn);
               }
            }
            _currentAction = (int)MedicalViewerAction.None;
            _handleClicked = false;
            return true;
         }

         return ret;
      }

      private bool CheckIfOverPolygonBody(int nX, int nY, bool sendEvent, System.Windows.Forms.MouseButtons button)
      {
         int i;
         MedicalViewerMPRPolygon polygon;
         // The search starts from 1000 image units, so anything farther away is never recorded.
         // Only hits under 4 count.
         double nearestDistance = 1000;

         int localPolygonIndex = 0;
         int localIndex = 0;

         if (_polygons == null || _polygons.Count == 0)
            return false;

         PointF pt2 = new PointF();
         PointF pt1 = new PointF();

         for (int j = 0; j < _polygons.Count; j++)
         {
            polygon = _polygons[j];

            // With thickness dragging on, each segment also tests its two thickness lines, stored
            // in pairs at 2i and 2i+1. A hit on any of the three lines records the same segment
            // index i.
            int segments = polygon.EnableDragThickness ? 3 : 1;

            for (i = 0; i < polygon.Points.Count - 1; i++)
            {
               for (int k = 0; k < segments; k++)
               {
                  switch (k)
                  {
                     case 0:
                        pt1 = polygon.Points[i];
                        pt2 = polygon.Points[i + 1];
                        break;
                     case 1:
                        // This continue skips only this k pass when there are no thickness lines.
                        // The centre line is still tested.
                        if (polygon.ThicknessLines == null)
                           continue;

                        pt1 = polygon.ThicknessLines[(i * 2)].Points[0];
                        pt2 = polygon.ThicknessLines[(i * 2)].Points[1];
                        break;
                     case 2:
                        if (polygon.ThicknessLines == null)
                           continue;

                        pt1 = polygon.ThicknessLines[(i * 2) + 1].Points[0];
                        pt2 = polygon.ThicknessLines[(i * 2) + 1].Points[1];
                        break;
                  }

                  PointF point = PointToImageF(nX, nY, _subCellIndex);

                  double distance = DistanceFromPolygon(nX, nY, pt1, pt2);
                  // The distance is to an infinite line, so the bounding-box check keeps far-off
                  // points that sit on the line's extension from counting.
                  if (distance < nearestDistance && WithinLineBoundaries(point, pt1, pt2))
                  {
                     localPolygonIndex = j;
                     localIndex = i;
                     nearestDistance = distance;

                     // A near-exact hit leaves only the inner k loop. The other segments and
                     // polygons are still scanned.
                     if (distance < 0.1)
                        break;
                  }
               }
            }
         }

         // The 4-unit tolerance here is in image units, because DistanceFromPolygon measures after
         // mapping to image coordinates. Vertex handles use 4 client pixels instead.
         if (nearestDistance < 4)
         {
            _pointIndex = localIndex;
            if (sendEvent)
               SendPolygonClicked(localPolygonIndex, localIndex, MedicalViewerMPRPolygonHitTest.Body, nX, nY, button);
            return true;
         }

         MedicalViewerMPRPolygon polygon2;
         List<PointF> imageList1 = new List<PointF>();
         List<PointF> imageList2 = new List<PointF>();

         for (int n = 0; n < _polygons.Count; ++n)
         {
            polygon2 = _polygons[n];

            for (i = 0; i < polygon2.ParaxialCuts.Count; ++i)
            {
               imageList1.Clear();
               imageList2.Clear();

               // When no segment is hit, the paraxial cut lines are tested next. Each cut belongs
               // to the segment given by PolygonLineIndex.
               int polygonLineIndex = polygon2.ParaxialCuts[i].PolygonLineIndex;
               CreateLineList(polygon2, imageList1, imageList2, polygonLineIndex);

               var cursorPoint = PointToImageF(nX, nY, _subCellIndex);

               unsafe
               {
                  // The ends of the first cut line are converted to image space, with rounding,
                  // and kept in fields. MovePolygonHandles measures cut spacing from this line.
                  _imagePoint1 = PointToImageF((int)(imageList1[0].X + 0.5), (int)(imageList1[0].Y + 0.5), _subCellIndex);
                  _imagePoint2 = PointToImageF((int)(imageList2[0].X + 0.5), (int)(imageList2[0].Y + 0.5), _subCellIndex);

                  double distance = NativeMethods.GetDistanceFromTwoPoints((HWND__*)Handle.ToPointer(), _subCellIndex,
                     cursorPoint.X, cursorPoint.Y, _imagePoint1.X, _imagePoint1.Y, _imagePoint2.X, _imagePoint2.Y);

                  // Rounds the pointer's distance from the first cut line to the nearest line
                  // number. For example, with a spacing of 10 and a distance of 26, (5+26)/10 is
                  // truncated to 3.
                  int actualIndex = (int)(((polygon2.ParaxialCuts[i].ParaxialDistance * 0.5) + distance) /
                      polygon2.ParaxialCuts[i].ParaxialDistance);

                  if (actualIndex != 0 && actualIndex < polygon2._numberOfSlices[polygonLineIndex])
                  {
                     PointF pt0 = PointToImageF((int)(imageList1[actualIndex].X + 0.5), (int)(imageList1[actualIndex].Y + 0.5), _subCellIndex);

                     PointF pt00 = PointToImageF((int)(imageList2[actualIndex].X + 0.5), (int)(imageList2[actualIndex].Y + 0.5), _subCellIndex);

                     // The pointer must also be within 4 image units of the chosen line and inside
                     // its padded bounds.
                     if (NativeMethods.GetDistanceFromTwoPoints((HWND__*)Handle.ToPointer(), _subCellIndex, cursorPoint.X, cursorPoint.Y, pt0.X, pt0.Y, pt00.X, pt00.Y) < 4)
                     {
                        if (WithinLineBoundaries(cursorPoint, pt0, pt00))
                        {
                           // Records which cut line was grabbed. The press handler then starts a
                           // Modify drag that moves the spacing.
                           _paraxialLineIndex = actualIndex;
                           _pointIndex = polygonLineIndex;
                           _polygonIndex = n;

                           _paraxialLines = true;
                           return true;
                        }
                        else
                        {
                           imageList1.Clear();
                           imageList2.Clear();
                        }
                     }
                  }
               }
            }
         }
         return false;
      }

      private bool WithinLineBoundaries(PointF point, PointF point1, PointF point2)
      {
         float fX1 = point1.X;
         float fY1 = point1.Y;
         float fX2 = point2.X;
         float fY2 = point2.Y;

         // The box around the segment is padded by 2 units on each side, so horizontal or vertical
         // lines still have a hit area. For example, (10,5)-(20,5) gives the box 8..22 × 3..7.
         RectangleF lineBounds = RectangleF.FromLTRB(Math.Min(fX1, fX2) - 2,
            Math.Min(fY1, fY2) - 2, Math.Max(fX1, fX2) + 2, Math.Max(fY1, fY2) + 2);

         return lineBounds.Contains(point);
      }

      private void SendPolygonClicked(int polygonIndex, int nIndex, MedicalViewerMPRPolygonHitTest type, int x, int y, MouseButtons button)
      {
         // The event is built and raised only when a handler is registered.
         if (_MPRPolygonClickedSubClassed != 0)
         {
            MedicalViewerMPRPolygonClickedEventsArgs e = new MedicalViewerMPRPolygonClickedEventsArgs(_polygons[polygonIndex], nIndex, type, button, 1, x, y, 0);
            raise__MPRPolygonClicked(this, e);
         }
      }

      /// <summary>
      /// Clears the links in both directions between the polygon, its panoramic cell and its
      /// paraxial cut cells, detaching each cut. The cut list is then emptied.
      /// </summary>
      private void RemovePolygonDependencies(MedicalViewerMPRPolygon polygon)
      {
         if (polygon.PanoramicRepresentation != null)
         {
            polygon.PanoramicRepresentation.Polygon = null;
            polygon.PanoramicRepresentation = null;
         }

         for (int i = 0; i < polygon.ParaxialCuts.Count; i++)
         {
            polygon.ParaxialCuts[i].Polygon = null;
            polygon.ParaxialCuts[i].DetattchParaxial();
         }

         polygon.ParaxialCuts.Clear();
      }

      internal void UpdatePanoramicImage(int index, int paraxialIndex)
      {
         if (_polygons != null)
         {
            // An index of -1 means the most recently added polygon.
            if (index == -1)
               index = _polygons.Count - 1;

            if (_data3DRequestedSubclassed != 0)
            {
               MedicalViewerData3DRequestedEventArgs e;
               MedicalViewer3DRequestedInformationType type;
               if (_parentViewer != null)
               {
                  _parentViewer.Cells.IndexOf(this);
               }

               // The handler is asked to create the panoramic image the first time and to update
               // it once _panoramicObject exists.
               type = _panoramicObject != null ? MedicalViewer3DRequestedInformationType.UpdatePanoramicImage : MedicalViewer3DRequestedInformationType.CreatePanoramicImage;

               e = new MedicalViewerData3DRequestedEventArgs(_polygons[index].PanoramicRepresentation, type);
               // The request carries the grabbed segment index in polygonIndex. index is the
               // polygon's position, and paraxialIndex selects the cut line (-1 for all).
               e.polygonIndex = _pointIndex;
               e._cell = this;
               e._createdInternally = true;
               e.index = index;
               e.paraxialIndex = paraxialIndex;

               raise__data3DRequested(this, e);

               if (e.Succeed == true)
               {
                  int replyParaxialIndex = e.paraxialIndex;
                  // A reply paraxial index of -2 skips reactivation. Any other value, including -1
                  // for all cuts, reloads the matching efficient-memory cuts.
                  if (replyParaxialIndex != -2)
                     ActivateParaxialLowMemory(e.index, replyParaxialIndex);
               }

               if (_pointIndex >= 0)
               {
                  int pointIndex = _pointIndex;
                  // Repaints when the grabbed cut line is at or past the segment's slice count
                  // after the update.
                  if (pointIndex < _polygons[index]._numberOfSlices.Count &&
                     _paraxialLineIndex >= _polygons[index]._numberOfSlices[pointIndex])
                     RefreshAnnotation();
               }
            }
         }
      }

      /// <summary>
      /// Sends a GetParaxialPages request, with the page indexes, through the same 3D-data event
      /// and returns the arguments so the caller can read the reply. The result is null when there
      /// are no polygons or no handler.
      /// </summary>
      internal MedicalViewerData3DRequestedEventArgs GetParaxialPages(int polygonIndex, int paraxialIndex, int[] indexes)
      {
         MedicalViewerData3DRequestedEventArgs ret = null;
         if (_polygons != null)
         {
            if (polygonIndex == -1)
               polygonIndex = _polygons.Count - 1;

            if (_data3DRequestedSubclassed != 0)
            {
               if (_parentViewer != null)
               {
                  _parentViewer.Cells.IndexOf(this);
               }

               ret = new MedicalViewerData3DRequestedEventArgs(_polygons[polygonIndex].PanoramicRepresentation, MedicalViewer3DRequestedInformationType.GetParaxialPages);
               ret.polygonIndex = _pointIndex;
               ret._cell = this;
               ret._createdInternally = true;
               ret.index = polygonIndex;
               ret.paraxialIndex = paraxialIndex;
               ret.indexes = indexes;

               raise__data3DRequested(this, ret);

               if (_pointIndex >= 0)
               {
                  int pointIndex = _pointIndex;

                  if (pointIndex < _polygons[polygonIndex]._numberOfSlices.Count &&
                     _paraxialLineIndex >= _polygons[polygonIndex]._numberOfSlices[pointIndex])
                     RefreshAnnotation();
               }
            }
         }

         return ret;
      }

      internal void RequestNewParaxialImages(MedicalViewerData3DRequestedEventArgs args)
      {
         int i;
         // A paraxialIndex of -1 reloads every efficient-memory cut of the polygon. Otherwise only
         // the cuts on that segment are reloaded.
         if (args.paraxialIndex == -1)
         {
            for (i = 0; i < _polygons[args.index].ParaxialCuts.Count; i++)
            {
               if (_polygons[args.index].ParaxialCuts[i].EfficientMemoryEnabled)
               {
                  unsafe
                  {
                     NativeMethods.FreeEveryThingAndRequestNewFrames((HWND__*)_polygons[args.index].ParaxialCuts[i].Handle.ToPointer());
                  }
               }
            }
         }
         else
         {
            for (i = 0; i < _polygons[args.index].ParaxialCuts.Count; i++)
            {
               MedicalViewerParaxialCutCell paraxialCell = _polygons[args.index].ParaxialCuts[i];
               if (paraxialCell.PolygonLineIndex == args.paraxialIndex && paraxialCell.EfficientMemoryEnabled)
               {
                  unsafe
                  {
                     NativeMethods.FreeEveryThingAndRequestNewFrames((HWND__*)paraxialCell.Handle.ToPointer());
                  }
               }
            }
         }
      }

      internal void ActivateParaxialLowMemory(int polygonIndex, int polygonLineIndex)
      {
         int i;
         MedicalViewerMPRPolygon polygon;

         // A line index of -1 covers all cuts of the polygon. Otherwise only the cuts on that
         // segment are affected.
         if (polygonLineIndex == -1)
         {
            polygon = _polygons[polygonIndex];
            for (i = 0; i < polygon.ParaxialCuts.Count; i++)
            {
               if (polygon.ParaxialCuts[i].EfficientMemoryEnabled)
               {
                  // The first call turns on low-memory mode for the cut. Later calls free the
                  // cut's frames and request new ones from the native side.
                  if (polygon.ParaxialCuts[i]._lowMemoryEnabled == false)
                  {
                     EnableParaxialLowMemoryUsage(polygon, polygon.ParaxialCuts[i]);
                  }
                  else
                  {
                     unsafe
                     {
                        NativeMethods.FreeEveryThingAndRequestNewFrames((HWND__*)polygon.ParaxialCuts[i].Handle.ToPointer());
                     }
                  }

               }
            }
         }
         else
         {
            for (i = 0; i < _polygons[polygonIndex].ParaxialCuts.Count; i++)
            {
               MedicalViewerParaxialCutCell paraxialCell = _polygons[polygonIndex].ParaxialCuts[i];
               if (paraxialCell.PolygonLineIndex == polygonLineIndex && paraxialCell.EfficientMemoryEnabled)
               {
                  if (paraxialCell._lowMemoryEnabled == false)
                  {
                     EnableParaxialLowMemoryUsage(_polygons[polygonIndex], paraxialCell);
                  }
                  else
                  {
                     unsafe
                     {
                        NativeMethods.FreeEveryThingAndRequestNewFrames((HWND__*)paraxialCell.Handle.ToPointer());
                     }
                  }
               }
            }
         }
      }
      #endregion

   }
}

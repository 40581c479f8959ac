/*
 * Connects the cell's mouse capture, annotation designers, cursors and ruler calibration to the
 * native display container behind the window handle. Calibration starts at
 * CalibrateUsingAdvancedAnnotation, which picks a poly ruler from the current edit object.
 * UpdateCellMeasurments and GoThroughRulersAndUpdateDPI turn that ruler's length and the real
 * distance into a resolution. GoThroughRulersSetDPI applies that resolution as calibration scales
 * on each chosen sub-cell's annotation mapper, and the native side is told afterwards.
 * UpdateRulers runs the other way, reading the native resolution back into the mappers. The
 * methods share the fields _subCells, _subCellIndex, _runDesigner and _currentCursor.
 */
namespace Leadtools.MedicalViewer
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using Leadtools.Annotations.Designers;
	using Leadtools.Drawing;
	using Leadtools.Annotations.Engine;
    using Leadtools.Annotations.Automation;

	public partial class MedicalViewerBaseCell : Control, INotifyPropertyChanged, IAnnAutomationControl
	{
        #region Event
        #region Private Event
        /// <summary>
        /// Managed when a request for capturing mouse is received and *sets the Capture accordingly* in the correct Control (instance of MedicalViewerControl). It is important to intercept this call as it applies to an instance of MedicalViewerControl.
        /// </summary>
        private void CaptureChanged(object sender, EventArgs e)
        {
            // The cast throws if the sender is not a Control.
            Control ctlWhere = (Control)sender;

            // IndexOf returns -1 for controls that are not direct children of this cell.
            if (Controls.IndexOf(ctlWhere) != -1)
            {
                // Control is one of our children
                if (!ctlWhere.Capture)
                {
                    // It needs the Capture
                    ctlWhere.Capture = true;
                }
            }
            else
            {
                // Not one of our children, deactivate the capture on it
                ctlWhere.Capture = false;
                // Losing capture to a control outside this cell ends any open edit, and focus
                // comes back to the cell.
                _editOpened = false;
                // Make sure we have the focus now
                Focus();
            }
        }
        #endregion Private Event
        #endregion Event

        #region Methods
        #region Internal Methods
        /// <summary>
        /// Updates the rulers of the cell to the given distance and sets the ruler measurement
        /// </summary>
        /// <param name="distance"></param>
        /// <param name="annRuler"></param>
        /// <param name="repaint"></param>
        internal unsafe void UpdateCellMeasurments(int index, float rulerLength, float distance, MedicalViewerCalibrationAxis axis, AnnPolyRulerObject annRuler, bool repaint, AnnUnit measurementUnit)
        {
            // The managed annotation mappers are calibrated first; the native ruler state is set
            // after them, so both sides see the new calibration before any repaint.
            GoThroughRulersAndUpdateDPI(index, rulerLength, distance, axis, measurementUnit);

            // Reading Handle creates the window handle if it does not exist yet.
            HWND__* hWnd = (HWND__*)Handle.ToPointer();
            NativeMethods.SetRulerMeasurment(hWnd, index, 0.0f, 0.0f);

            // Callers that calibrate several times can pass false and repaint once at the end.
            if (repaint)
            {
                NativeMethods.L_DispContainerRepaintCell(hWnd, 0);
            }
        }
        #endregion Internal Methods

        private void EndRunDesigner()
        {
            // End is called only on a designer that was started; the field is cleared either way,
            // so callers must create a new designer before using it again.
            if (_runDesigner.HasStarted)
            {
                _runDesigner.End();
            }

            _runDesigner = null;
        }

        private void StartRunning(AnnObject hitTestObject, MouseEventArgs e)
        {
            // The container is read before the designer is replaced, and _subCellIndex does not
            // change in between, so it matches the one CreateRunDesigner uses.
            AnnContainer annContainer = _subCells[_subCellIndex].AnnotationContainer;

            // Any earlier run designer is ended before its field is overwritten, so at most one
            // run designer is active per cell.
            if (_runDesigner != null)
            {
                EndRunDesigner();
            }

            _runDesigner = CreateRunDesigner(hitTestObject);

            _runDesigner.HitTestBuffer = 3;
            // The listener is notified only after Start, so it receives a designer that is already
            // running.
            _runDesigner.Start();

            SendDesignerCreated(_runDesigner, MedicalViewerDesignerType.RunDesigner, _subCellIndex, hitTestObject, annContainer);
        }

        private AnnRunDesigner CreateRunDesigner(AnnObject hitTestObject)
        {
            // Text rollups open and close when run; any other object gets the plain run designer.
            AnnContainer container = _subCells[_subCellIndex].AnnotationContainer;
            // Text rollups get their own run designer type; every other object, including null,
            // falls through to the plain run designer.
            if (hitTestObject is AnnTextRollupObject)
                return new AnnTextRollupRunDesigner(this, container, (AnnTextRollupObject)hitTestObject);
            return new AnnRunDesigner(this, container, hitTestObject);
        }

        /// <summary>
        /// Calibrates the cell measurements using the selected poly ruler object
        /// </summary>
        /// <param name="doubleDistance"></param>
        /// <param name="measurementUnit"></param>
        /// <param name="index"></param>
        private AnnPolyRulerObject SubCell_CalibrateUsingAdvancedAnnotation(double doubleDistance, AnnUnit measurementUnit, int index, MedicalViewerCalibrationAxis axis, bool repaint)
        {
            // The distance is narrowed to float because the calibration math below works in float.
            float distance = (float)doubleDistance;

            AnnObject theSelectedObject = Automation.CurrentEditObject;

            // With a multi-selection, the first poly ruler in selection order is used; if the
            // selection holds none, theSelectedObject stays the selection and the method returns
            // null.
            if (theSelectedObject is AnnSelectionObject)
            {
                AnnSelectionObject selection = (AnnSelectionObject)theSelectedObject;

                for (int i = 0; i < selection.SelectedObjects.Count; i++)
                {
                    if (selection.SelectedObjects[i] is AnnPolyRulerObject)
                    {
                        theSelectedObject = selection.SelectedObjects[i];
                        break;
                    }
                }
            }

            // A null edit object or any object that is not a poly ruler gives null, and no
            // calibration is done.
            if (theSelectedObject is AnnPolyRulerObject)
            {
                AnnPolyRulerObject annRuler = (AnnPolyRulerObject)theSelectedObject;
                // The ruler length is read with an argument of 1.0 and passed on as the pixel-side
                // length of the calibration.
                LeadLengthD rulerLength = annRuler.GetRulerLength(1.0);

                UpdateCellMeasurments(index, (float)rulerLength.Value, distance, axis, annRuler, repaint, measurementUnit);
                return annRuler;
            }
            return null;
        }

        private void SetNetAnnotationCursor(MedicalViewerCurrentCursor newCursor)
        {
            // Nothing is done when the requested cursor is already current, so repeated mouse
            // moves do not reset the cursor.
            if (_currentCursor != newCursor)
            {
                Cursor newNetCursor = null;

                switch (newCursor)
                {
                    case MedicalViewerCurrentCursor.None:
                        newNetCursor = _defaultCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationRuler:
                        // Each annotation cursor is the draw cursor of the automation object at a
                        // fixed position in AutomationManager.Objects, cast to a WinForms Cursor.
                        newNetCursor = (Cursor)AutomationManager.Objects[22].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationAngle:
                        newNetCursor = (Cursor)AutomationManager.Objects[24].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationText:
                        newNetCursor = (Cursor)AutomationManager.Objects[12].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationArrow:
                        newNetCursor = (Cursor)AutomationManager.Objects[9].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationRectangle:
                        newNetCursor = (Cursor)AutomationManager.Objects[3].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationEllipse:
                        newNetCursor = (Cursor)AutomationManager.Objects[4].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationHilite:
                        newNetCursor = (Cursor)AutomationManager.Objects[11].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationLine:
                        newNetCursor = (Cursor)AutomationManager.Objects[2].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationPolyline:
                        newNetCursor = (Cursor)AutomationManager.Objects[5].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationPolygon:
                        newNetCursor = (Cursor)AutomationManager.Objects[6].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationCurve:
                        newNetCursor = (Cursor)AutomationManager.Objects[7].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationClosedCurve:
                        newNetCursor = (Cursor)AutomationManager.Objects[8].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationTextPointer:
                        newNetCursor = (Cursor)AutomationManager.Objects[14].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationFreeHand:
                        newNetCursor = (Cursor)AutomationManager.Objects[10].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationTextRollup:
                        newNetCursor = (Cursor)AutomationManager.Objects[13].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationNote:
                        newNetCursor = (Cursor)AutomationManager.Objects[15].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationStamp:
                        newNetCursor = (Cursor)AutomationManager.Objects[17].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationHotSpot:
                        newNetCursor = (Cursor)AutomationManager.Objects[18].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationFreeHandHotSpot:
                        newNetCursor = (Cursor)AutomationManager.Objects[19].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationButton:
                        newNetCursor = (Cursor)AutomationManager.Objects[20].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationPoint:
                        newNetCursor = (Cursor)AutomationManager.Objects[21].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationPolyRuler:
                        newNetCursor = (Cursor)AutomationManager.Objects[23].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationCrossProduct:
                        newNetCursor = (Cursor)AutomationManager.Objects[25].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationRedaction:
                        newNetCursor = (Cursor)AutomationManager.Objects[26].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationEncrypt:
                        newNetCursor = (Cursor)AutomationManager.Objects[27].DrawCursor;
                        break;

                    case MedicalViewerCurrentCursor.AnnotationAudio:
                        newNetCursor = (Cursor)AutomationManager.Objects[28].DrawCursor;
                        break;

                    // These four values, and any value not listed, leave newNetCursor null, and
                    // null is what gets assigned to base.Cursor.
                    case MedicalViewerCurrentCursor.RunTimeHand:

                    case MedicalViewerCurrentCursor.MoveObject:

                    case MedicalViewerCurrentCursor.RotateHandle:

                    case MedicalViewerCurrentCursor.MoveRotationCenter:
                        break;
                    
                    case MedicalViewerCurrentCursor.ResizeVertical:

                    case MedicalViewerCurrentCursor.ResizeHorizontal:

                    case MedicalViewerCurrentCursor.ResizeNESW:

                    case MedicalViewerCurrentCursor.ResizeNWSE:

                    case MedicalViewerCurrentCursor.MoveFreeHandle:
                        // All resize handles and the free handle share a single cursor,
                        // _annotationDefaultCursor.
                        newNetCursor = _annotationDefaultCursor;
                        break;
                }
                base.Cursor = newNetCursor;
                // The requested value is stored even when the resolved cursor is null, so the
                // early check above compares against it next time.
                _currentCursor = newCursor;
            }
        }

        /// <summary>
        /// Finds or creates the data for one action type. Later calls with the same type return the
        /// same instance, and the list grows by at most one entry per call.
        /// </summary>
        private MedicalViewerCustomAnnotationData GetCustomAnnotationClass(MedicalViewerActionType actionType)
        {
            int i;

            // Iterate throughout all the custom annotation actions to find the needed one
            for (i = 0; i < _customAnnotation.Count; i++)
            {
                // The first match wins; the loop leaves i equal to Count when nothing matches.
                if (_customAnnotation[i].ActionType == actionType)
                {
                    break;
                }
            }
            if (i < _customAnnotation.Count)
            {
                // The action was found
                return _customAnnotation[i];
            }
            else
            {
                // Create a new custom action
                MedicalViewerCustomAnnotationData newAction;
                newAction = new MedicalViewerCustomAnnotationData(actionType);
                _customAnnotation.Add(newAction);
                return newAction;
            }
        }

       /// <summary>
       /// Calculates the distance between the original point and the point formed by the intersection of the two lines formed by the four points
       /// </summary>
        private double GetDistanceFromP1(PointF P1, PointF P2, PointF P3, PointF P4)
        {
            // D is the cross determinant (x1-x2)(y3-y4)-(y1-y2)(x3-x4) of the line through P1 and
            // P2 and the line through P3 and P4. The products are done in double, and the result
            // is then stored as float.
            float D = (float)(((double)P1.X - P2.X) * ((double)P3.Y - P4.Y) - ((double)P1.Y - P2.Y) * ((double)P3.X - P4.X));


            // Only an exact float zero counts as parallel; nearly parallel lines give a tiny D and
            // a very distant intersection.
            if (D == 0) // Case 1: the two lines are parallel. They either meet at infinity, or not at all
            {
                // Real distances are never negative, so -1 can be told apart from any result of
                // the other branch.
                return -1; // Convention: -1.0 if the lines are parallel
            }
            else // Case 2 : the two lines are not parallel. They must intersect at one point.
            {
                // Case 2. Part 1 : calculate the X coordinate of the point of intersection
                float x = (float)((
                           ((double)P1.X * P2.Y - (double)P1.Y * P2.X) * ((double)P3.X - P4.X) - ((double)P3.X * P4.Y - (double)P3.Y * P4.X) * ((double)P1.X - P2.X)
                       ) / D);

                // Case 2. Part 2 : calculate the Y coordinate of the point of intersection
                float y = (float)((((double)P1.X * P2.Y - (double)P1.Y * P2.X) * ((double)P3.Y - P4.Y) - ((double)P3.X * P4.Y - (double)P3.Y * P4.X) * ((double)P1.Y - P2.Y)) / D);

                // Case 2. Part 3 : distance
                return Math.Sqrt(((double)P1.X - x) * ((double)P1.X - x) + ((double)P1.Y - y) * ((double)P1.Y - y));
            }
        }

        /// <summary>
        /// Takes a container, an edit designer and a point.
        /// </summary>
        private bool IsHandleClicked(AnnContainer container, AnnEditDesigner editDesigner, LeadPointD ptPoint)
        {
            bool isClicked = false;

            return isClicked;
        }

       /// <summary>
       /// Checks if the X-axis is allowed to be calibrated
       /// </summary>
        private bool AllowedX(MedicalViewerCalibrationAxis axis)
        {
            // Both counts as allowing either axis.
            return (axis == MedicalViewerCalibrationAxis.Both) || (axis == MedicalViewerCalibrationAxis.XAxis);
        }
       
       /// <summary>
       /// Checks if the Y-axis is allowed to be calibrated
       /// </summary>
        private bool AllowedY(MedicalViewerCalibrationAxis axis)
        {
            return (axis == MedicalViewerCalibrationAxis.Both) || (axis == MedicalViewerCalibrationAxis.YAxis);
        }

        // Makes the rulers of the sub-cell's annotation container measure with the resolution on
        // the allowed axes; the container's own resolution, and so where its objects are drawn,
        // stays.
        private void GoThroughRulersSetDPI(int subCellIndex, float fDpiX, float fDpiY, MedicalViewerCalibrationAxis axis)
        {
            // Only the calibration scales change. For example, a SourceDpiX of 96 and an fDpiX of
            // 101.6 give CalibrationScaleX = 96 / 101.6 ≈ 0.945, and an axis that is not allowed
            // keeps its previous scale.
            AnnContainerMapper mapper = _subCells[subCellIndex]._container.Mapper;
            if (AllowedX(axis))
                mapper.CalibrationScaleX = mapper.SourceDpiX / fDpiX;
            if (AllowedY(axis))
                mapper.CalibrationScaleY = mapper.SourceDpiY / fDpiY;
        }

        /// <summary>
        /// Calibrates the sub-cell (all of them for -1) so that a ruler rulerLength units long
        /// measures distance in the unit, and makes every poly ruler show that unit.
        /// </summary>
        private void GoThroughRulersAndUpdateDPI(int index, float rulerLength, float distance, MedicalViewerCalibrationAxis axis, AnnUnit measurementUnit)
        {
            // Units not listed, such as inches, keep 1 unit per inch.
            double unitsPerInch = 1;
            switch (measurementUnit)
            {
                case AnnUnit.Feet: unitsPerInch = 1.0 / 12; break;
                case AnnUnit.Micrometer: unitsPerInch = 25400; break;
                case AnnUnit.Millimeter: unitsPerInch = 25.4; break;
                case AnnUnit.Centimeter: unitsPerInch = 2.54; break;
                case AnnUnit.Meter: unitsPerInch = 0.0254; break;
            }
            // The ruler covers rulerLength pixels over distance units, so dpi = pixels per inch.
            // For example, 200 pixels over 50 mm gives 200 × 25.4 / 50 = 101.6. A distance of zero
            // makes the float division give infinity.
            float dpi = (float)(rulerLength * unitsPerInch / distance);
            for (int i = 0; i < _subCells.Count; i++)
            {
                // An index of -1 takes every sub-cell; any other value takes only that one.
                if (index != -1 && i != index)
                    continue;
                GoThroughRulersSetDPI(i, dpi, dpi, axis);
                // Every poly ruler in the container is switched to the unit, including rulers
                // other than the one used to calibrate.
                foreach (AnnObject annObject in _subCells[i]._container.Children)
                {
                    if (annObject is AnnPolyRulerObject)
                        ((AnnPolyRulerObject)annObject).MeasurementUnit = measurementUnit;
                }
            }
        }

        // After the engine is calibrated, its resolution for the sub-cell (all of them for -1) goes
        // to the annotation rulers on the calibrated axes.
        internal unsafe void UpdateRulers(int subCellIndex, MedicalViewerCalibrationAxis axis)
        {
            for (int i = 0; i < _subCells.Count; i++)
            {
                // The values are reset to 0 on each pass, so a sub-cell whose native call writes
                // nothing is skipped instead of reusing the last sub-cell's values.
                float dpiX = 0, dpiY = 0;
                if (subCellIndex != -1 && i != subCellIndex)
                    continue;
                GetDPI(&dpiX, &dpiY, i);
                // Sub-cells whose native resolution is not positive on both axes keep their
                // current calibration.
                if (dpiX > 0 && dpiY > 0)
                    GoThroughRulersSetDPI(i, dpiX, dpiY, axis);
            }
            // The annotations are refreshed once, after every sub-cell has been handled.
            RefreshAnnotation();
        }

        internal void CalibrateUsingAdvancedAnnotation(double distance, AnnUnit measurementUnit, int index, MedicalViewerCalibrationAxis axis)
        {
            // The public path always repaints, and the selected ruler returned by the helper is
            // dropped.
            SubCell_CalibrateUsingAdvancedAnnotation(distance, measurementUnit, index, axis, true);
        }

        /// <summary>
        /// The native call writes through both pointers, so callers pass the addresses of locals,
        /// as UpdateRulers does.
        /// </summary>
        private unsafe void GetDPI(float* fDpiX, float* fDpiY, int nSubCellIndex)
        {
            HWND__* hWnd = (HWND__*)Handle.ToPointer();
            NativeMethods.GetRulerMeasurment(hWnd, nSubCellIndex, fDpiX, fDpiY);
        }

        private void UpdateEditDesigner(AnnEditDesigner editDesigner)
        {
            // Setting the rotate modifier to none means no key is needed to rotate.
            editDesigner.RotateModifierKey = AnnKeys.None;
            editDesigner.MaintainAspectRatio = _maintainAspectRatio;

            // Only text edit designers have the auto-size option, and it follows _fixedTextSize.
            if (editDesigner is AnnTextEditDesigner)
            {
                AnnTextEditDesigner textDesigner = (AnnTextEditDesigner)editDesigner;
                textDesigner.AutoSizeAfterEdit = _fixedTextSize;
            }

            // Control points are shown or hidden on every update, so the designer always reflects
            // the current _showControlPoints value.
            if (_showControlPoints)
            {
                ShowDesignerControlPoints(editDesigner);
            }
            else
            {
                HideControlPoints(editDesigner);
            }
                

            // Rotation thumbs follow _showRotationHandle.
            editDesigner.UseRotateThumbs = _showRotationHandle;
        }

        private MedicalViewerMouseButtons GetNetMedicalViewerButton(MouseButtons button)
        {
            // MouseButtons is a flags enum, so a value that combines buttons, such as Left|Right,
            // matches no case.
            switch (button)
            {
                case (MouseButtons.Left):
                    return MedicalViewerMouseButtons.Left;

                case (MouseButtons.Right):
                    return MedicalViewerMouseButtons.Right;

                case (MouseButtons.Middle):
                    return MedicalViewerMouseButtons.Middle;

                case (MouseButtons.XButton1):
                    return MedicalViewerMouseButtons.Xbutton1;

                case (MouseButtons.XButton2):
                    return MedicalViewerMouseButtons.Xbutton2;
            }

            // None is also returned for MouseButtons.None and for any unmatched value.
            return MedicalViewerMouseButtons.None;
        }

        /// <summary>
        /// Takes a container, an edit designer and a test point.
        /// </summary>
        private int HitTestDesignerControlPoints(AnnContainer container, AnnEditDesigner editDesigner, LeadPointD testPoint)
        {
            return -1;
        }

        /// <summary>
        /// Returns the stroke thickness of the given object scaled by the current image scale
        /// </summary>
        /// <returns> Amount to inflate by </returns>
        private unsafe int GetObjectInflationValue(AnnObject obj)
        {
            double scale;
            // A scale of 100 gives a factor of 1, so the stroke thickness is used as it is,
            // whatever the zoom.
            if (_maintainAnnotationThickness)
            {
                scale = 100;
            }
            else
            {
                HWND__* hWnd = (HWND__*)Handle.ToPointer();
                // The native image scale for the current sub-cell is a percentage, so it is
                // divided by 100 below.
                scale = NativeMethods.GetImageScale(hWnd, _subCellIndex);
            }
            LeadLengthD thickness = obj.Stroke.StrokeThickness;

            // The result rounds half up for positive values. For example, a thickness of 3 at a
            // scale of 250 gives 3 × 250 / 100 + 0.5 = 8.0, which becomes 8.
            return (int)((float)thickness.Value * scale / 100 + .5);
        }
        #endregion Methods
    }
}

/*
 * Gives a viewer cell its action, annotation and tag operations, mostly by passing the control's
 * window handle to native display-container functions. Public cell methods choose a target with
 * the CurrentSubCell or AllSubCells markers and hand it to the protected GetCell/SetCell methods
 * or the internal SubCell_ methods. The SubCell_ methods that index _subCells first turn
 * CurrentSubCell into Base_ActiveSubCell. Annotation work runs on each sub-cell's own AnnContainer
 * and on the shared Automation. Action properties cross to native code as structures that are
 * allocated or converted, passed for level 0, level 1 or both, then freed. Native callbacks and
 * automation pointer events are raised again as .NET events.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Leadtools;
using Leadtools.Drawing;

using Leadtools.Annotations.Engine;
using Leadtools.Annotations.Automation;
using Leadtools.Annotations.Rendering;
using Leadtools.Annotations.Designers;

namespace Leadtools.MedicalViewer
{
#region MedicalViewerBaseCell

   public partial class MedicalViewerBaseCell: Control, INotifyPropertyChanged, Leadtools.Annotations.Engine.IAnnAutomationControl
   {
      #region Methods

      #region Public

      /// <summary>
      /// Asks the native container whether the action is active on this control's handle; only a
      /// native result of exactly 1 counts as true.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      public virtual unsafe bool IsActionAdded(MedicalViewerActionType actionType)
      {
         return NativeMethods.L_DispContainerIsActionActive((HWND__*)(void*)Handle, (int)actionType, 0) == 1;
      }

      /// <summary>
      /// Every annotation action is checked as AnnotationRectangle, so the native button check sees
      /// all annotation tools as that one type. The result is true only when the native call
      /// returns 1.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      public virtual unsafe bool IsValidForAction(MedicalViewerActionType actionType, MedicalViewerMouseButtons mouseButton, MedicalViewerActionFlags applyingOperation)
      {
         if (IsAnnotationAction((uint)actionType))
         {
            actionType = MedicalViewerActionType.AnnotationRectangle;
         }

         return NativeMethods.L_DispContainerIsButtonValid((HWND__*)(void*)Handle, (int)actionType, (int)mouseButton, (uint)applyingOperation) == 1;
      }

      /// <summary>
      /// Same check without a mouse button: MedicalViewerMouseButtons.None goes to native code, so
      /// only the applying flags are tested.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      public virtual unsafe bool IsValidForAction(MedicalViewerActionType actionType, MedicalViewerActionFlags applyingOperation)
      {
         if (IsAnnotationAction((uint)actionType))
         {
            actionType = MedicalViewerActionType.AnnotationRectangle;
         }

         return NativeMethods.L_DispContainerIsButtonValid((HWND__*)(void*)Handle, (int)actionType, (int)MedicalViewerMouseButtons.None, (uint)applyingOperation) == 1;
      }

      /// <summary>
      /// Same check with the applying-operation flags passed as 0, so only the action and mouse
      /// button are tested.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      public virtual unsafe bool IsValidForAction(MedicalViewerActionType actionType, MedicalViewerMouseButtons mouseButton)
      {
         if (IsAnnotationAction((uint)actionType))
         {
            actionType = MedicalViewerActionType.AnnotationRectangle;
         }

         return NativeMethods.L_DispContainerIsButtonValid((HWND__*)(void*)Handle, (int)actionType, (int)mouseButton, 0) == 1;
      }

      /// <summary>
      /// An MPR cell answers through its own CanExecuteAction. A MedicalViewerCell with Derivative
      /// set uses the narrower derivative list. Every other cell uses the full list below, and any
      /// action whose numeric value is over 100 also passes.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      public virtual bool CanExecuteAction(MedicalViewerActionType actionType)
      {
         if (this is MedicalViewerMPRCell)
         {
            return ((MedicalViewerMPRCell)this).CanExecuteAction(actionType);
         }
         else if (this is MedicalViewerCell && ((MedicalViewerCell)this).Derivative)
         {
            return CanExecuteActionForDerivative(actionType);
         }
         else
         {
            // Listed actions are accepted outright; an action not listed falls through to the
            // numeric test after the switch.
            switch (actionType)
            {
               case MedicalViewerActionType.None:
               case MedicalViewerActionType.WindowLevel:
               case MedicalViewerActionType.Scale:
               case MedicalViewerActionType.Offset:
               case MedicalViewerActionType.Stack:
               case MedicalViewerActionType.MagnifyGlass:
               case MedicalViewerActionType.Alpha:
               case MedicalViewerActionType.AnnotationRuler:
               case MedicalViewerActionType.AnnotationAngle:
               case MedicalViewerActionType.AnnotationText:
               case MedicalViewerActionType.AnnotationArrow:
               case MedicalViewerActionType.AnnotationRectangle:
               case MedicalViewerActionType.AnnotationEllipse:
               case MedicalViewerActionType.AnnotationHilite:
               case MedicalViewerActionType.RectangleRegion:
               case MedicalViewerActionType.EllipseRegion:
               case MedicalViewerActionType.FreeHandRegion:
               case MedicalViewerActionType.PolygonRegion:
               case MedicalViewerActionType.MagicWandRegion:
               case MedicalViewerActionType.ColorRangeRegion:
               case MedicalViewerActionType.CircleRegion:
               case MedicalViewerActionType.SquareRegion:
               case MedicalViewerActionType.NudgeTool:
               case MedicalViewerActionType.ShrinkTool:
               case MedicalViewerActionType.CutPlane:
               case MedicalViewerActionType.DoubleCutPlane:
               case MedicalViewerActionType.AnnotationLine:
               case MedicalViewerActionType.AnnotationPolyline:
               case MedicalViewerActionType.AnnotationPolygon:
               case MedicalViewerActionType.AnnotationCurve:
               case MedicalViewerActionType.AnnotationClosedCurve:
               case MedicalViewerActionType.AnnotationTextPointer:
               case MedicalViewerActionType.AnnotationFreeHand:
               case MedicalViewerActionType.AnnotationTextRollup:
               case MedicalViewerActionType.AnnotationNote:
               case MedicalViewerActionType.AnnotationStamp:
               case MedicalViewerActionType.AnnotationHotSpot:
               case MedicalViewerActionType.AnnotationFreeHandHotSpot:
               case MedicalViewerActionType.AnnotationButton:
               case MedicalViewerActionType.AnnotationPoint:
               case MedicalViewerActionType.AnnotationPolyRuler:
               case MedicalViewerActionType.AnnotationCrossProduct:
               case MedicalViewerActionType.AnnotationRedaction:
               case MedicalViewerActionType.AnnotationEncrypt:
               case MedicalViewerActionType.AnnotationAudio:
               case MedicalViewerActionType.AnnotationMedia:
               case MedicalViewerActionType.AnnotationRubberStamp:
               case MedicalViewerActionType.PanoramicPolygon:
               case MedicalViewerActionType.Logarithmic:
               case MedicalViewerActionType.Exponential:
               case MedicalViewerActionType.Sigmoid:
               case MedicalViewerActionType.ProbeTool:
               case MedicalViewerActionType.ClickZoomIn:
               case MedicalViewerActionType.ClickZoomOut:
               case MedicalViewerActionType.ZoomToRectangle:
               case MedicalViewerActionType.SpyGlass:
               case MedicalViewerActionType.FusionTranslucency:
                  return true;
            }

            // Unlisted actions pass only by value: an action numbered 150 returns true, while one
            // numbered 100 or less returns false.
            return (int)actionType > 100;
         }
      }

      /// <summary>
      /// Derivative cells accept fewer actions than the general list. The region tools, NudgeTool,
      /// ShrinkTool, CutPlane, DoubleCutPlane, PanoramicPolygon, Logarithmic, Exponential, Sigmoid
      /// and SpyGlass are missing here, so they fall through to the test of values over 100.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      internal bool CanExecuteActionForDerivative(MedicalViewerActionType actionType)
      {
         switch (actionType)
         {
            case MedicalViewerActionType.None:
            case MedicalViewerActionType.WindowLevel:
            case MedicalViewerActionType.Scale:
            case MedicalViewerActionType.Offset:
            case MedicalViewerActionType.Stack:
            case MedicalViewerActionType.MagnifyGlass:
            case MedicalViewerActionType.Alpha:
            case MedicalViewerActionType.AnnotationRuler:
            case MedicalViewerActionType.AnnotationAngle:
            case MedicalViewerActionType.AnnotationText:
            case MedicalViewerActionType.AnnotationArrow:
            case MedicalViewerActionType.AnnotationRectangle:
            case MedicalViewerActionType.AnnotationEllipse:
            case MedicalViewerActionType.AnnotationHilite:
            case MedicalViewerActionType.AnnotationLine:
            case MedicalViewerActionType.AnnotationPolyline:
            case MedicalViewerActionType.AnnotationPolygon:
            case MedicalViewerActionType.AnnotationCurve:
            case MedicalViewerActionType.AnnotationClosedCurve:
            case MedicalViewerActionType.AnnotationTextPointer:
            case MedicalViewerActionType.AnnotationFreeHand:
            case MedicalViewerActionType.AnnotationTextRollup:
            case MedicalViewerActionType.AnnotationNote:
            case MedicalViewerActionType.AnnotationStamp:
            case MedicalViewerActionType.AnnotationHotSpot:
            case MedicalViewerActionType.AnnotationFreeHandHotSpot:
            case MedicalViewerActionType.AnnotationButton:
            case MedicalViewerActionType.AnnotationPoint:
            case MedicalViewerActionType.AnnotationPolyRuler:
            case MedicalViewerActionType.AnnotationCrossProduct:
            case MedicalViewerActionType.AnnotationRedaction:
            case MedicalViewerActionType.AnnotationEncrypt:
            case MedicalViewerActionType.AnnotationAudio:
            case MedicalViewerActionType.AnnotationMedia:
            case MedicalViewerActionType.AnnotationRubberStamp:
            case MedicalViewerActionType.ProbeTool:
            case MedicalViewerActionType.ClickZoomIn:
            case MedicalViewerActionType.ClickZoomOut:
            case MedicalViewerActionType.ZoomToRectangle:
            case MedicalViewerActionType.FusionTranslucency:
               return true;
         }

         return (int)actionType > 100;
      }

      /// <summary>
      /// Reports the type of the object the automation is editing, through the sub-cell method with
      /// the CurrentSubCell marker.
      /// </summary>
      public MedicalViewerAnnotationAttributes GetSelectedAnnotationAttributes()
      {
         return SubCell_GetSelectedAnnotationAttributes((int)MedicalViewerCurrentSubCell.CurrentSubCell);
      }

      /// <summary>
      /// Reads come from the current sub-cell only, while SetActionProperties below writes to all
      /// sub-cells, so a read can differ from what was set on another sub-cell.
      /// </summary>
      public MedicalViewerBaseAction GetActionProperties(MedicalViewerActionType actionType)
      {
         return GetCellActionProperties(actionType, (int)MedicalViewerCurrentSubCell.CurrentSubCell);
      }

      public void SetActionProperties(MedicalViewerActionType actionType, MedicalViewerBaseAction actionProperties)
      {
         SetCellActionProperties(actionType, actionProperties, (int)MedicalViewerCurrentSubCell.AllSubCells);
      }

      /// <summary>
      /// Annotation actions go to SetAnnotationProprties and skip the native structure path
      /// entirely. Other actions are converted to an unmanaged structure; if the conversion gives
      /// null, nothing is applied and no error is raised.
      /// </summary>
      protected virtual unsafe void SetCellActionProperties(MedicalViewerActionType actionType, MedicalViewerBaseAction actionProperties, int subCellIndex)
      {
         if (IsAnnotationAction((uint)actionType))
         {
            SetAnnotationProprties(subCellIndex, actionType, actionProperties);
            return;
         }

         void* structure = ManagedToUnmanaged(actionType, actionProperties);
         if (null != structure)
         {
            // With the Both level, the structure is applied at native level 0 and then at level 1.
            // A failure at level 0 frees the structure and passes the code to
            // CheckTheReturnValueForErrors before level 1 is tried.
            if (actionProperties.ActionApplyingLevel == MedicalViewerApplyingLevel.Both)
            {
               int ret = NativeMethods.L_DispContainerSetActionProperties((HWND__*)(void*)Handle, (int)actionType, subCellIndex, structure, 0);

               if (ret != (int)MedicalViewerRetCode.SUCCESS)
               {
                  FreeStructure(actionType, structure, 0);
                  PrivateUtilities.CheckTheReturnValueForErrors(ret);
               }

               NativeMethods.L_DispContainerSetActionProperties((HWND__*)(void*)Handle, (int)actionType, subCellIndex, structure, 1);

               FreeStructure(actionType, structure, 1);
            }
            else
            {
               // For a single level, the native level is the enum value minus one, so a level
               // whose value is 1 goes to native level 0. The structure is freed before the return
               // code is checked, so it is released whether or not the call succeeded.
               int ret = NativeMethods.L_DispContainerSetActionProperties((HWND__*)(void*)Handle, (int)actionType, subCellIndex, structure, (uint)actionProperties.ActionApplyingLevel - 1);
               FreeStructure(actionType, structure, 1);

               PrivateUtilities.CheckTheReturnValueForErrors(ret);
            }
         }
      }
      /// <summary>
      /// Annotation actions are read from the annotation side. Other actions get a freshly
      /// allocated structure, which is filled by native level 0 and then level 1, converted to a
      /// managed action, and freed. A null allocation returns null.
      /// </summary>
      protected virtual unsafe MedicalViewerBaseAction GetCellActionProperties(MedicalViewerActionType actionType, int subCellIndex)
      {
         if (IsAnnotationAction((uint)actionType))
         {
            return GetAnnotationProprties(subCellIndex, actionType);
         }

         void* structure = AllocStructure((int)actionType);
         if (null == structure)
         {
            return null;
         }

         // Both reads fill the same structure, level 1 after level 0, and neither return value is
         // checked.
         NativeMethods.L_DispContainerGetActionProperties((HWND__*)(void*)Handle, (int)actionType, subCellIndex, structure, 0);
         NativeMethods.L_DispContainerGetActionProperties((HWND__*)(void*)Handle, (int)actionType, subCellIndex, structure, 1);

         MedicalViewerBaseAction actionProperties = UnmanagedToManaged(actionType, structure);

         FreeStructure(actionType, structure, 0);

         return actionProperties;
      }
         
      #endregion

      #region Internal

      #region SubCell
      /// <summary>
      /// Reversing is the horizontal case of the flip below.
      /// </summary>
      internal void SubCell_ReverseAnnotationContainer(int subCellIndex)
      {
         SubCell_FlipAnnotationContainer(subCellIndex, true);
      }
      /// <summary>
      /// AllSubCells hands off to the whole-cell reverse or flip. CurrentSubCell becomes the active
      /// sub-cell. Any other value indexes _subCells directly, so it must be a valid index.
      /// </summary>
      internal void SubCell_FlipAnnotationContainer(int subCellIndex, [MarshalAs(UnmanagedType.U1)] bool horizontal)
      {
         if (subCellIndex == (int)MedicalViewerCurrentSubCell.AllSubCells)
         {
            if (horizontal)
               ReverseAnnotationContainer();
            else
               FlipAnnotationContainer();
            return;
         }
         else if (subCellIndex == (int)MedicalViewerCurrentSubCell.CurrentSubCell)
         {
            subCellIndex = Base_ActiveSubCell;
         }
         // Only this sub-cell's own container is changed; other sub-cells keep their annotations.
         AnnContainer container = _subCells[subCellIndex]._container;

         //scale all child objects
         foreach (AnnObject annObject in container.Children)
         {
            // Horizontal mirrors x only (scale -1, 1) and vertical mirrors y only (1, -1).
            int xScale = horizontal ? -1 : 1;
            int yScale = !horizontal ? -1 : 1;

            LeadPointD center, imageCenter;

            // Mirrors around the midpoint of the displayed image, using integer division: Left 10
            // and Right 111 give x 60.
            imageCenter = new LeadPointD(
               (SubCell_GetDisplayedClippedImageRectangle(subCellIndex).Left + SubCell_GetDisplayedClippedImageRectangle(subCellIndex).Right) / 2,
               (SubCell_GetDisplayedClippedImageRectangle(subCellIndex).Top + SubCell_GetDisplayedClippedImageRectangle(subCellIndex).Bottom) / 2);

            // The midpoint is in client coordinates and must go through the container's mapper,
            // because annObject.Scale works in container coordinates.
            center = container.Mapper.PointToContainerCoordinates(imageCenter);
            annObject.Scale(xScale, yScale, center);
            //scale that object around the new center point

            if (_maintainTextOrientation)
            {
               // handle text
               //check to see if the is text
               if (AnnotationHasText(annObject))
               {
                  // Text objects are mirrored a second time with the same factors around their own
                  // rotate center. The two mirrors restore the text's reading direction, while the
                  // object keeps its mirrored position.
                  annObject.Scale(xScale, yScale, annObject.RotateCenter);
               }
            }
         }
         //refresh the cell
         RefreshAnnotation();

         // Invalidates the whole control area, from 0,0 to Width and Height, so the automation
         // repaints after the objects move.
         if (_automationObject != null)
         {
            LeadRectD rect = LeadRectD.Create(0, 0, Width, Height);
            _automationObject.Invalidate(rect);
         }
      }

      /// <summary>
      /// Any native result other than SUCCESS throws, for example for a sub-cell index the
      /// container rejects.
      /// </summary>
      internal unsafe void SubCell_SetDefaultWindowLevelValues(int subCellIndex, int width, int center)
      {
         if (NativeMethods.L_DispContainerSetDefaultWindowLevelValues((HWND__*)(void*)Handle, subCellIndex, width, center, 0) != (uint)MedicalViewerRetCode.SUCCESS)
         {
            throw new Exception("Invalid paramter passed");
         }
      }

      /// <summary>
      /// The returned type comes from the automation's current edit object, not from the sub-cell
      /// index. With no sub-cells, no edit object, or an empty selection, it reports None.
      /// </summary>
      internal MedicalViewerAnnotationAttributes SubCell_GetSelectedAnnotationAttributes(int subCellIndex)
      {
         if (subCellIndex == (int)MedicalViewerCurrentSubCell.CurrentSubCell)
         {
            int activeSubCell = Base_ActiveSubCell;
         }

         MedicalViewerAnnotationAttributes attributes = new MedicalViewerAnnotationAttributes();

         if (_subCells.Count == 0)
         {
            attributes.SetType(MedicalViewerActionType.None);
            return attributes;
         }
         AnnObject editObject = this.Automation.CurrentEditObject;

         if (editObject == null)
         {
            attributes.SetType(MedicalViewerActionType.None);
            return attributes;
         }
         AnnObject selectedObject = null;

         // For a multi-object selection, only the first selected object decides the reported type.
         if (editObject is AnnSelectionObject)
         {
            AnnSelectionObject selection = (AnnSelectionObject)editObject;

            if (selection != null && selection.SelectedObjects.Count > 0)
            {
               // A possible yet complicated solution is to handle this by looping on all items
               // but taking the first item should suffice
               selectedObject = selection.SelectedObjects[0];
            }
         }
         else
         {
            selectedObject = editObject;
         }

         if (selectedObject == null)
         {
            attributes.SetType(MedicalViewerActionType.None);
            return attributes;
         }

         // The tests run in order, and the first match wins. The freehand hotspot is tested before
         // the hotspot, and the line and polyline tests come before the pointer test, so an object
         // that passes several tests gets the earliest type.
         if (selectedObject is AnnGroupObject)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationRectangle);
         }
         else if (selectedObject is AnnProtractorObject)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationAngle);
         }
         else if (selectedObject is AnnEllipseObject)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationEllipse);
         }
         else if (selectedObject is AnnHiliteObject)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationHilite);
         }
         else if (selectedObject is AnnCurveObject)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationCurve);
         }
         else if (selectedObject is AnnTextPointerObject)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationTextPointer);
         }
         else if (selectedObject is AnnTextRollupObject)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationTextRollup);
         }
         else if (selectedObject is AnnNoteObject)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationNote);
         }
         else if (selectedObject is AnnRubberStampObject)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationStamp);
         }
         else if (selectedObject is AnnFreehandHotspotObject)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationFreeHandHotSpot);
         }
         else if (selectedObject is AnnHotspotObject)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationHotSpot);
         }
         else if (selectedObject is AnnPointObject)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationPoint);
         }
         else if (selectedObject is AnnRulerObject)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationRuler);
         }
         else if (selectedObject is AnnPolyRulerObject)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationPolyRuler);
         }
         else if (NativeMethods.IsCrossProductObject(selectedObject))
         {
            attributes.SetType(MedicalViewerActionType.AnnotationCrossProduct);
         }
         else if (NativeMethods.IsRedactionObject(selectedObject))
         {
            attributes.SetType(MedicalViewerActionType.AnnotationRedaction);
         }
         else if (NativeMethods.IsEncryptObject(selectedObject))
         {
            attributes.SetType(MedicalViewerActionType.AnnotationEncrypt);
         }
         else if (NativeMethods.IsAudioObject(selectedObject))
         {
            attributes.SetType(MedicalViewerActionType.AnnotationAudio);
         }
         else if (NativeMethods.IsTextObject(selectedObject))
         {
            attributes.SetType(MedicalViewerActionType.AnnotationText);
         }
         // The line tool's polylines carry its object id, -2.
         else if (NativeMethods.IsPolylineObject(selectedObject) && selectedObject.Id == -2)
         {
            attributes.SetType(MedicalViewerActionType.AnnotationLine);
         }
         else if (NativeMethods.IsPolylineObject(selectedObject) && !NativeMethods.IsPointerObject(selectedObject))
         {
            attributes.SetType(MedicalViewerActionType.AnnotationPolyline);
         }
         else if (NativeMethods.IsPointerObject(selectedObject))
         {
            attributes.SetType(MedicalViewerActionType.AnnotationArrow);
         }
         else if (NativeMethods.IsRectangleObject(selectedObject))
         {
            attributes.SetType(MedicalViewerActionType.AnnotationRectangle);
         }
         else
         {
            attributes.SetType(MedicalViewerActionType.AnnotationRectangle);
         }
         return attributes;
      }
      /// <summary>
      /// After the native calibration, UpdateRulers runs with the same sub-cell and axis, so ruler
      /// state follows the new calibration.
      /// </summary>
      internal unsafe void SubCell_Calibrate(double sourceDistance, MedicalViewerMeasurementUnit sourceMeasurementUnit, double targetDistance, MedicalViewerMeasurementUnit targetMeasurementUnit, int subCellIndex, MedicalViewerCalibrationAxis axis)
      {
         NativeMethods.L_DispContainerCalibrateCell((HWND__*)(void*)Handle, subCellIndex, sourceDistance, (uint)sourceMeasurementUnit, targetDistance, (uint)targetMeasurementUnit, (uint)axis);
         UpdateRulers(subCellIndex, axis);
      }
      /// <summary>
      /// This overload calibrates both axes and then updates rulers on both axes.
      /// </summary>
      internal unsafe void SubCell_Calibrate(double sourceDistance, MedicalViewerMeasurementUnit sourceMeasurementUnit, double targetDistance, MedicalViewerMeasurementUnit targetMeasurementUnit, int subCellIndex)
      {
         NativeMethods.L_DispContainerCalibrateCell((HWND__*)(void*)Handle, subCellIndex, sourceDistance, (uint)sourceMeasurementUnit, targetDistance, (uint)targetMeasurementUnit, (uint)MedicalViewerCalibrationAxis.Both);
         UpdateRulers(subCellIndex, MedicalViewerCalibrationAxis.Both);
      }
      /// <summary>
      /// Throws when the native reset does not return SUCCESS.
      /// </summary>
      internal unsafe void SubCell_ResetWindowLevelValues(int subCellIndex)
      {
         if (NativeMethods.L_DispContainerResetWindowLevelValues((HWND__*)(void*)Handle, subCellIndex, 0) != (uint)MedicalViewerRetCode.SUCCESS)
         {
            throw new Exception("Invalid paramter passed");
         }
      }
      // The part of the cell where the sub-cell's image shows, in client coordinates.
      internal unsafe System.Drawing.Rectangle SubCell_GetDisplayedClippedImageRectangle(int subCellIndex)
      {
         // The rectangle starts at zero, so an empty rectangle comes back if the native call
         // leaves it unfilled.
         tagRECT rect;
         rect.left = rect.top = rect.right = rect.bottom = 0;
         NativeMethods.L_DispContainerGetDisplayRectangle((HWND__*)Handle.ToPointer(), subCellIndex, &rect, 0);
         return Tools.ConvertRect(&rect);
      }

      // The sub-cell keeps its own container, which the automation holds; the objects of the
      // given container are copied into it.
      internal void SubCell_SetAnnotationContainer(AnnContainer annContainer, int subCellIndex)
      {
         // An open edit designer on the sub-cell is ended before its objects are cleared, so the
         // designer is no longer working on removed objects.
         if (subCellIndex == (int)MedicalViewerCurrentSubCell.CurrentSubCell)
            subCellIndex = Base_ActiveSubCell;
         if (_subCells[subCellIndex].EditDesigner != null)
            EndEditDesigner(subCellIndex);
         AnnContainer container = _subCells[subCellIndex]._container;
         // Each source object is cloned, so later changes to the caller's container do not reach
         // the sub-cell.
         container.Children.Clear();
         foreach (AnnObject annObject in annContainer.Children)
            container.Children.Add(annObject.Clone());
         RefreshAnnotation(subCellIndex);
      }

      /// <summary>
      /// Throws when the class has no sub-cell list or the list is empty. Otherwise it returns a
      /// clone, so edits to the result do not change what the cell shows; use
      /// SubCell_SetAnnotationContainer to apply them.
      /// </summary>
      internal AnnContainer SubCell_GetAnnotationContainer(int subCellIndex)
      {
         if (_subCells == null)
         {
            throw new Exception("This method is not supported by this class");
         }
         if (_subCells.Count == 0)
         {
            throw new Exception("No annotation container are currently avaiable in this class");
         }
         if (subCellIndex == (int)MedicalViewerCurrentSubCell.CurrentSubCell)
         {
            subCellIndex = Base_ActiveSubCell;
         }
         return _subCells[subCellIndex]._container.Clone();
      }
      
      internal unsafe void SubCell_DeleteTag(int subCellIndex, int row, MedicalViewerTagAlignment alignment)
      {
         // Throws when the native delete does not return SUCCESS, for example when no tag is at
         // that row and alignment.
         if ((int)MedicalViewerRetCode.SUCCESS != NativeMethods.L_DispContainerDeleteSubCellTag((HWND__*)(void*)Handle, subCellIndex, (uint)row, (uint)alignment, 0))
         {
            throw new Exception("Invalid Parameter Passed");
         }
      }

      /// <summary>
      /// The text is copied into an unmanaged buffer for the native call. The buffer is freed with
      /// FreeCoTaskMem before the return code is checked, so it is released even on failure.
      /// </summary>
      internal unsafe void SubCell_SetTag(int subCellIndex, MedicalViewerTagInformation tagInformation)
      {
         char* pText = PrivateUtilities.StringToCharArray(tagInformation.Text);
         int ret = NativeMethods.L_DispContainerSetSubCellTag((HWND__*)Handle.ToPointer(), subCellIndex, (uint)tagInformation.Position, (uint)tagInformation.Alignment, (uint)tagInformation.Type, pText, 0);
         Marshal.FreeCoTaskMem(new IntPtr(pText));
         PrivateUtilities.CheckTheReturnValueForErrors(ret);
      }

      /// <summary>
      /// Deletes whatever the shared automation has selected. The sub-cell index is only used to
      /// choose which sub-cell is refreshed afterward.
      /// </summary>
      internal void SubCell_DeleteSelectedAnnotation(int subCellIndex)
      {
         int index;

         if (subCellIndex == (int)MedicalViewerCurrentSubCell.CurrentSubCell)
         {
            index = Base_ActiveSubCell;
         }
         else
         {
            index = subCellIndex;
         }
         if (Automation.CurrentEditObject != null)
         {
            Automation.DeleteSelectedObjects();
         }
         RefreshAnnotation(index);
      }

      #endregion

      #region Cell
      /// <summary>
      /// Works on the current sub-cell.
      /// </summary>
      public void DeleteSelectedAnnotation()
      {
         SubCell_DeleteSelectedAnnotation((int) MedicalViewerCurrentSubCell.CurrentSubCell);

      }
      /// <summary>
      /// The four automation pointer handlers below raise the matching cell event with this cell as
      /// the sender, so subscribers see the cell rather than the automation.
      /// </summary>
      public virtual void OnAutomationPointerDown(AnnPointerEventArgs args)
      {
         raise_AutomationPointerDown(this, args);
      }

      public virtual void OnAutomationPointerMove(AnnPointerEventArgs args)
      {
         raise_AutomationPointerMove(this, args);
      }

      public virtual void OnAutomationPointerUp(AnnPointerEventArgs args)
      {
         raise_AutomationPointerUp(this, args);
      }

      public virtual void OnAutomationDoubleClick(AnnPointerEventArgs args)
      {
         raise_AutomationDoubleClick(this, args);
      }

      /// <summary>
      /// When the last MPR polygon is removed, a MedicalViewerCell with AutoDisposeInternalData set
      /// disposes its internal data. The annotations are refreshed on every removal.
      /// </summary>
      internal void OnMPRPolygonItemRemoved(object sender, MedicalViewerCollectionEventArgs<MedicalViewerMPRPolygon> e)
      {
         if (_polygons.Count == 0)
         {
            if (this is MedicalViewerCell)
            {
               MedicalViewerCell cell = (MedicalViewerCell)this;
               if (cell.AutoDisposeInternalData)
               {
                  cell.DisposeInternalData();
               }
            }
         }
         RefreshAnnotation();
      }
      internal void OnMPRPolygonItemAdded(object sender, MedicalViewerCollectionEventArgs<MedicalViewerMPRPolygon> e)
      {
         // Sets the new polygon's parent to this cell. The cast assumes the handler is attached
         // only on a MedicalViewerCell; on any other cell it throws InvalidCastException.
         e.Item.Parent = (MedicalViewerCell)this;
      }
      public unsafe void DeleteTag(int row, MedicalViewerTagAlignment alignment)
      {
         // The tag event is sent before the native delete, so handlers run even if the delete then
         // fails and throws.
         SendTagEvent(row, alignment, 14);
         if ((int)MedicalViewerRetCode.SUCCESS != NativeMethods.L_DispContainerDeleteCellTag((HWND__*)(void*)Handle, (uint)row, (uint)alignment, 0))
         {
            throw new Exception("Invalid Parameter Passed");
         }
      }

      /// <summary>
      /// Shows the text as the tag of the row (Position) and alignment given, in place of any
      /// tag there.
      /// </summary>
      public unsafe void SetTag(MedicalViewerTagInformation tagInformation)
      {
         // The unmanaged copy of the text is freed right after the native call, before the error
         // check, so it is released on both success and failure.
         char* pText = PrivateUtilities.StringToCharArray(tagInformation.Text);
         int ret = NativeMethods.L_DispContainerSetCellTag((HWND__*)Handle.ToPointer(), (uint)tagInformation.Position, (uint)tagInformation.Alignment, (uint)tagInformation.Type, pText, 0);
         Marshal.FreeCoTaskMem(new IntPtr(pText));
         PrivateUtilities.CheckTheReturnValueForErrors(ret);
      }

      /// <summary>
      /// The tag in the row and alignment; a place with no tag throws.
      /// </summary>
      public unsafe MedicalViewerTagInformation GetTag(int row, MedicalViewerTagAlignment alignment)
      {
         // The native call fills the struct and allocates the text buffer. The text is copied into
         // a managed string and the buffer is freed before the information object is built.
         tagDISPCELLTAGINFO info = new tagDISPCELLTAGINFO();
         PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerGetCellTag((HWND__*)Handle.ToPointer(), (uint)row, (uint)alignment, &info, 0));
         string text = Marshal.PtrToStringAuto(new IntPtr(info.pszText));
         Marshal.FreeCoTaskMem(new IntPtr(info.pszText));
         return new MedicalViewerTagInformation(info.nRow, (MedicalViewerTagAlignment)info.uAlign, text, (MedicalViewerTagType)info.uType);
      }

      /// <summary>
      /// Changes only the fields of the tag in the row and alignment that were set on the
      /// information (all four when it was made with them); a place with no tag throws.
      /// </summary>
      public unsafe void EditTag(int row, MedicalViewerTagAlignment alignment, MedicalViewerTagInformation tagInformation)
      {
         // The flags from the information object tell native code which fields to apply. The text
         // buffer is freed before the return code is checked.
         tagDISPCELLTAGINFO info = new tagDISPCELLTAGINFO { uFlags = (uint)tagInformation._flag, nRow = tagInformation.Position, uAlign = (uint)tagInformation.Alignment, uType = (uint)tagInformation.Type, pszText = PrivateUtilities.StringToCharArray(tagInformation.Text) };
         int ret = NativeMethods.L_DispContainerEditCellTag((HWND__*)Handle.ToPointer(), (uint)row, (uint)alignment, &info, 0);
         Marshal.FreeCoTaskMem(new IntPtr(info.pszText));
         PrivateUtilities.CheckTheReturnValueForErrors(ret);
      }
      #endregion

      #endregion

      #endregion
      
      #region Events

      #region Internal
      #region Cell

      /// <summary>
      /// Backing delegate for the private user-tag event; raise__userTag reads it directly.
      /// </summary>
      EventHandler<MedicalViewerUserTagEventArgs> _userTagHandler;
      private event EventHandler<MedicalViewerUserTagEventArgs> _userTag
      {
         // Synchronized add and remove lock on the instance, so concurrent subscriptions do not
         // lose handlers while Combine and Remove rebuild the delegate.
         [MethodImpl(MethodImplOptions.Synchronized)]
         add
         {
            _userTagHandler = (EventHandler<MedicalViewerUserTagEventArgs>)Delegate.Combine(_userTagHandler, value);
         }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove
         {
            _userTagHandler = (EventHandler<MedicalViewerUserTagEventArgs>)Delegate.Remove(_userTagHandler, value);
         }
      }

      protected void raise__userTag(object value0, MedicalViewerUserTagEventArgs value1)
      {
         // Copies the delegate to a local first, so a handler removed on another thread after the
         // null check cannot cause a null call.
         EventHandler<MedicalViewerUserTagEventArgs> eventToRaise = _userTagHandler;
         if (eventToRaise != null)
         {
            eventToRaise(value0, value1);
         }
      }

      /// <summary>
      /// Native callback for active sub-cell changes. It builds the event arguments from the cell,
      /// new and previous indexes and raises the internal event. Any exception from a handler is
      /// caught here, so it never crosses back into native code, and SUCCESS is always returned.
      /// </summary>
      internal unsafe int ActiveSubCellChangedCallback(int nCellIndex, int nSubCellIndex, int nPreviousSubCellIndex, void *pUserData)
      {
         try
         {
            MedicalViewerActiveSubCellChangedEventArgs e = new MedicalViewerActiveSubCellChangedEventArgs(nCellIndex, nSubCellIndex, nPreviousSubCellIndex);
            this.raise__activeSubCellChanged(this, e);
         }
         catch (Exception ex)
         {
            string msg = ex.Message;
         }
         return (int)MedicalViewerRetCode.SUCCESS;
      }

      /// <summary>
      /// Backing delegate for the internal active-sub-cell-changed event, raised from the native
      /// callback above.
      /// </summary>
      EventHandler<MedicalViewerActiveSubCellChangedEventArgs> _activeSubCellChangedHandler;
      internal event EventHandler<MedicalViewerActiveSubCellChangedEventArgs> _activeSubCellChanged
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add
         {
            _activeSubCellChangedHandler = (EventHandler<MedicalViewerActiveSubCellChangedEventArgs>)Delegate.Combine(_activeSubCellChangedHandler, value);
         }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove
         {
            _activeSubCellChangedHandler = (EventHandler<MedicalViewerActiveSubCellChangedEventArgs>)Delegate.Remove(_activeSubCellChangedHandler, value);
         }
      }

      protected void raise__activeSubCellChanged(object value0, MedicalViewerActiveSubCellChangedEventArgs value1)
      {
         // Reads the handler into a local before testing it, so an unsubscribe between the check
         // and the call cannot cause a null call.
         EventHandler<MedicalViewerActiveSubCellChangedEventArgs> eventToRaise = _activeSubCellChangedHandler;
         if (eventToRaise != null)
         {
            eventToRaise(value0, value1);
         }
      }
      #endregion
      #endregion

      #endregion
   }
      #endregion
 }

namespace Leadtools.MedicalViewer
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Leadtools;
    using Leadtools.Annotations;
    using Leadtools.Annotations.Automation;
    using Leadtools.Annotations.Engine;
    using Leadtools.Annotations.Rendering;
    using Leadtools.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Drawing;

    public partial class MedicalViewerBaseCell : System.Windows.Forms.Control, IAnnAutomationControl, System.ComponentModel.INotifyPropertyChanged
    {
        internal bool _fitImageToCell = false;

        // The callback passed to the cell to know when the user have clicked on an existing object.
        internal unsafe int AnnotationClickedCallback(UInt32 uMessage, int nX, int nY, int nCellIndex, int nSubCellIndex, void* pUserData)
        {
            // Exceptions from the handlers are caught here so they do not travel back into the
            // native caller, and 1 is returned either way.
            try
            {
                // Convert the uMessage into a recognizable mouse button
                MedicalViewerMouseButtons mouseButton = MedicalViewerMouseButtons.None;
                // Only the first three cases are the standard Win32 button-up messages; any
                // message not listed leaves the button as None but the event is still raised.
                switch (uMessage)
                {
                    case 0x0202:
                        mouseButton = MedicalViewerMouseButtons.Left;
                        break;
                    case 0x0205:
                        mouseButton = MedicalViewerMouseButtons.Right;
                        break;
                    case 0x0208:
                        mouseButton = MedicalViewerMouseButtons.Middle;
                        break;
                    case 0x022C:
                        mouseButton = MedicalViewerMouseButtons.Xbutton1;
                        break;
                    case 0x024C:
                        mouseButton = MedicalViewerMouseButtons.Xbutton2;
                        break;

                }
                // Raise the function
                MedicalViewerAnnotationClickedEventArgs e = new MedicalViewerAnnotationClickedEventArgs(nCellIndex, nSubCellIndex, nX, nY, mouseButton);
                this.raise_AnnotationClicked(this, e);
            }
            catch (Exception ex)
            {
                System.String message = ex.Message;
            }

            return 1;
        }

        // The callback passed to the cell to know when a new object is created.
        internal unsafe int AnnotationCreatedCallback(int nCellIndex, int nSubCellIndex, UInt32 uAnnotationType, void* pUserData)
        {
            // Same pattern as the clicked callback: handler exceptions are swallowed and 1 is
            // always returned.
            try
            {
                // Raise the function
                MedicalViewerAnnotationCreatedEventArgs e = new MedicalViewerAnnotationCreatedEventArgs(nCellIndex, nSubCellIndex, (MedicalViewerActionType)uAnnotationType);
                this.raise_AnnotationCreated(this, e);
            }
            catch (Exception ex)
            {
                System.String message = ex.Message;
            }
            return 1;
        }

        // The callback passed to the cell to know when the Window Level action is changing the Window width and center values.
        internal unsafe int ChangingWindowLevelCallBack(int nSubCellIndex, int nOldWidth, int nOldCenter, int nWidth, int nCenter, void* pUserData)
        {
            // Unlike the annotation callbacks this one has no catch, so an exception from a
            // handler leaves this method.
            MedicalViewerChangingWindowLevelEventArgs e = new MedicalViewerChangingWindowLevelEventArgs(nSubCellIndex, nWidth, nOldWidth, nCenter, nOldCenter);
            this.raise_ChangingWindowLevel(this, e);
            return 1;
        }

        internal void EndEditDesigner(int subCellIndex)
        {
            _subCellIndex = subCellIndex;
            EndEditDesigner(true);
        }

        // Ends the edit designer of the current sub-cell; with cancelUndo it is cancelled instead.
        internal void EndEditDesigner([MarshalAs(UnmanagedType.U1)] bool cancelUndo)
        {
            MedicalViewerSubCell subCell = _subCells[_subCellIndex];
            Leadtools.Annotations.Designers.AnnEditDesigner designer = subCell.EditDesigner;
            if (designer == null)
                return;
            subCell.EditDesigner = null;
            if (cancelUndo)
                designer.Cancel();
            else
                designer.End();
            _editOpened = false;
            RefreshAnnotation(_subCellIndex);
        }

        // Picks the cursor for the pointer position packed in lParam, finding the sub-cell under
        // it again when asked.
        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool UpdateCursor(int lParam, [MarshalAs(UnmanagedType.U1)] bool calculateSubCellIndexAgain)
        {
            if (calculateSubCellIndexAgain)
                _subCellIndex = NativeMethods.GetSubCellIndex((HWND__*)Handle.ToPointer(), (short)(lParam & 0xffff), (short)((lParam >> 16) & 0xffff));
            return UpdateActionCursor(lParam);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool UpdateCursor(int lParam)
        {
            return UpdateCursor(lParam, true);
        }

        internal void InitializeAnnotationContainer(Leadtools.Annotations.Engine.AnnContainer container)
        {
            container.Children.CollectionChanged += OnAdvancedAnnotationCollectionChanged;
        }

        public Leadtools.Annotations.Automation.AnnAutomation Automation
        {
            get
            {
                return _automationObject;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
        {
            try
            {
                // Arrow keys Left through Down form a contiguous range in Keys, and treating them
                // as input keys keeps them from moving focus to another control.
                if ((keyData >= Keys.Left) && (keyData <= Keys.Down))
                    return true;

                return base.IsInputKey(keyData);
            }
            finally
            {
            }
        }

        // The engine's painting takes the window's paint; the Paint handlers hear the engine's
        // custom paint (MedicalViewerPaintEventArgs) only.
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if (e is MedicalViewerPaintEventArgs)
                base.OnPaint(e);
            else
                NativeMethods.EnginePaint(this, e);
        }

        protected override unsafe void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // This is a work around to an issue with our drawing method for the annotation on mouse move
            // If another key is pressed during the annotation drawing, we need to ignore it until we finish the action
            if (_annotationActionStarted)
            {
                e.Handled = true;
            }
            else
            {
                try
                {
                    int j;
                    MedicalViewerDeleteEventArgs eventArgsCell, eventArgsAnnotation;
                    int i;
                    ArrayList arrayCell = new ArrayList();
                    ArrayList arrayAnnotation = new ArrayList();

                    if (e.KeyCode == Keys.Delete)
                    {
                        j = 0;
                        e.Handled = true;

                        // With a parent viewer, Delete acts on every selected cell of the viewer,
                        // not only this one; without one it acts on this cell alone.
                        if (_parentViewer != null)
                        {
                            // First pass collects selected cells that have a selected annotation;
                            // -2 is passed as the sub-cell index in both passes.
                            while (j < _parentViewer.Cells.Count)
                            {
                                // Check if there is a selected annotation
                                if (_parentViewer.Cells[j].Selected && _parentViewer.Cells[j].SubCell_GetSelectedAnnotationAttributes((int)MedicalViewerCurrentSubCell.CurrentSubCell).Type != MedicalViewerActionType.None)
                                {
                                    arrayAnnotation.Add(j);
                                }
                                j++;
                            }

                            j = 0;
                            while (j < _parentViewer.Cells.Count)
                            {
                                // Make sure that the cell is valid
                                if (NativeMethods.IsDerivedFromBaseCell((HWND__*)_parentViewer.Cells[j].Handle.ToPointer(), 0) != 0)
                                {
                                    MedicalViewerBaseCell childCell = _parentViewer.Cells[j];

                                    // Check if the cell is selected and there are no selected annotations on it
                                    if (childCell.Selected && childCell.SubCell_GetSelectedAnnotationAttributes((int)MedicalViewerCurrentSubCell.CurrentSubCell).Type == MedicalViewerActionType.None)
                                    {
                                        arrayCell.Add(j);
                                    }
                                }

                                j++;
                            }

                            // j is an int here, so j.GetType() gives the int element type needed
                            // for the cast to int[].
                            eventArgsCell = new MedicalViewerDeleteEventArgs((int[])arrayCell.ToArray(j.GetType()));
                            eventArgsAnnotation = new MedicalViewerDeleteEventArgs((int[])arrayAnnotation.ToArray(j.GetType()));

                            // If we have cells that are selected, prepare them for raising the event
                            if (eventArgsCell.CellIndexes.Length > 0)
                            {
                                // Handlers of the delete events may clear Delete to cancel, and
                                // the checks below read it after the event.
                                _parentViewer.raise_DeleteCell(_parentViewer, eventArgsCell);
                            }

                            // The annotation event is raised only when subscribed; otherwise
                            // Delete keeps whatever value the event arguments start with.
                            if (eventArgsAnnotation.CellIndexes.Length > 0 && _deleteAnnotationSubClassed > 0)
                            {
                                this.raise_DeleteAnnotation(this, eventArgsAnnotation);
                            }

                            j = 0;
                            // Annotations are removed before cells, because the cell removal below
                            // changes the indexes the annotation list refers to.
                            if (eventArgsAnnotation.Delete)
                            {
                                j = 0;
                                MedicalViewerBaseCell annotationParent = null;
                                while (j < eventArgsAnnotation.CellIndexes.Length)
                                {
                                    annotationParent = _parentViewer.Cells[eventArgsAnnotation.CellIndexes[j]];
                                    annotationParent.SubCell_DeleteSelectedAnnotation((int)MedicalViewerCurrentSubCell.CurrentSubCell);
                                    j++;
                                }
                            }

                            if (eventArgsCell.Delete)
                            {
                                j = eventArgsCell.CellIndexes.Length - 1;
                                MedicalViewerBaseCell clearControl = null;

                                MedicalViewer parentViewer = _parentViewer;

                                // Close the cells in reverse order to prevent the reordering of the chidren cells
                                while (j >= 0)
                                {
                                    clearControl = parentViewer.Cells[eventArgsCell.CellIndexes[j]];
                                    parentViewer.Cells.Remove(clearControl);
                                    // Each removed cell is also disposed, so no reference to it
                                    // may be used after this loop.
                                    PrivateUtilities.CallDispose(clearControl);
                                    j--;
                                }

                            }
                        }

                        else
                        {
                            if (SubCell_GetSelectedAnnotationAttributes((int)MedicalViewerCurrentSubCell.CurrentSubCell).Type != MedicalViewerActionType.None)
                            {
                                // Check if there is a selected annotation
                                arrayAnnotation.Add(0);
                            }

                            // When there is no parent the list holds at most index 0, standing for
                            // this cell.
                            MedicalViewerDeleteEventArgs eventArgs = new MedicalViewerDeleteEventArgs(((int[])arrayAnnotation.ToArray(j.GetType())));
                            if (eventArgs.CellIndexes.Length > 0 && _deleteAnnotationSubClassed > 0)
                            {
                                this.raise_DeleteAnnotation(this, eventArgs);
                            }

                            // If we have annotations that are selected, delete them now
                            if (eventArgs.Delete)
                            {
                                i = 0;
                                while (i < SubCells.Count)
                                {
                                    SubCell_DeleteSelectedAnnotation(i);
                                    i++;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        // The largest property block, the magnify glass's, ends at byte 48.
        internal const int ActionBlockSize = 48;

        // Only the actions read back by UnmanagedToManaged (window level to alpha, the regions,
        // the nudge and shrink tools and the spy glass) have a native property block; every block
        // is as large as the largest of them and starts zeroed.
        internal unsafe void* AllocStructure(int actionType)
        {
            if ((actionType < (int)MedicalViewerActionType.WindowLevel || actionType > (int)MedicalViewerActionType.Alpha) && (actionType < (int)MedicalViewerActionType.RectangleRegion || actionType > (int)MedicalViewerActionType.ShrinkTool) && actionType != (int)MedicalViewerActionType.SpyGlass)
                return null;
            byte* structure = (byte*)NativeMethods.@new((uint)ActionBlockSize);
            for (int i = 0; i < ActionBlockSize; i++)
                structure[i] = 0;
            return structure;
        }

        // Writes the action's properties at the offsets UnmanagedToManaged reads them from.
        internal unsafe void* ManagedToUnmanaged(MedicalViewerActionType actionType, MedicalViewerBaseAction action)
        {
            byte* structure = (byte*)AllocStructure((int)actionType);
            if (structure == null)
                return null;

            MedicalViewerCommonActions common = action as MedicalViewerCommonActions;
            if (common != null)
            {
                *(int*)(structure + 4) = (int)Tools.ConvertCursor(common.ActionCursor);
                *(int*)(structure + 8) = common.Sensitivity;
                *(int*)(structure + 12) = common.CircularMouseMove ? 1 : 0;
            }
            switch (actionType)
            {
                case MedicalViewerActionType.WindowLevel:
                    {
                        MedicalViewerWindowLevel windowLevel = (MedicalViewerWindowLevel)action;
                        structure[16] = windowLevel.StartColor.R; structure[17] = windowLevel.StartColor.G; structure[18] = windowLevel.StartColor.B;
                        structure[20] = windowLevel.EndColor.R; structure[21] = windowLevel.EndColor.G; structure[22] = windowLevel.EndColor.B;
                        *(int*)(structure + 24) = windowLevel.Width;
                        *(int*)(structure + 28) = windowLevel.Center;
                        *(uint*)(structure + 32) = (uint)windowLevel.LookupTableType << 4;
                        *(int*)(structure + 36) = windowLevel.RelativeSensitivity ? 1 : 0;
                        break;
                    }
                case MedicalViewerActionType.Scale:
                    *(int*)(structure + 20) = ((MedicalViewerScale)action).Scale;
                    break;
                case MedicalViewerActionType.Offset:
                    *(int*)(structure + 16) = ((MedicalViewerOffset)action).X;
                    *(int*)(structure + 20) = ((MedicalViewerOffset)action).Y;
                    break;
                case MedicalViewerActionType.Stack:
                    *(int*)(structure + 16) = ((MedicalViewerStack)action).ScrollValue;
                    *(int*)(structure + 20) = ((MedicalViewerStack)action).ActiveSubCell;
                    break;
                case MedicalViewerActionType.MagnifyGlass:
                case MedicalViewerActionType.SpyGlass:
                    {
                        MedicalViewerMagnifyGlass magnifyGlass = (MedicalViewerMagnifyGlass)action;
                        MedicalViewerSpyGlass spyGlass = action as MedicalViewerSpyGlass;
                        // The spy glass keeps its texts in the words the magnify glass leaves free.
                        if (spyGlass != null)
                        {
                            *(int*)structure = (int)spyGlass.ZoomText;
                            *(int*)(structure + 4) = (int)spyGlass.PositionText;
                            *(int*)(structure + 8) = spyGlass.ZoomOnScroll ? 1 : 0;
                        }
                        *(int*)(structure + 16) = magnifyGlass.Width;
                        *(int*)(structure + 20) = magnifyGlass.Height;
                        *(int*)(structure + 24) = magnifyGlass.Zoom;
                        structure[28] = magnifyGlass.PenColor.R; structure[29] = magnifyGlass.PenColor.G; structure[30] = magnifyGlass.PenColor.B;
                        *(int*)(structure + 32) = magnifyGlass.Elliptical ? 1 : 0;
                        *(int*)(structure + 36) = magnifyGlass.BorderSize;
                        *(int*)(structure + 40) = magnifyGlass.Border3D ? 1 : 0;
                        *(int*)(structure + 44) = (int)magnifyGlass.Crosshair;
                        break;
                    }
                case MedicalViewerActionType.Alpha:
                    *(int*)(structure + 16) = ((MedicalViewerAlpha)action).Alpha;
                    break;
                default:
                    {
                        MedicalViewerRegion region = action as MedicalViewerRegion;
                        MedicalViewerNudgeTool nudgeTool = action as MedicalViewerNudgeTool;
                        if (region != null)
                        {
                            *(int*)structure = region.CreateFromCenter ? 1 : 0;
                            *(int*)(structure + 4) = (int)region.Operation;
                        }
                        else if (nudgeTool != null)
                        {
                            *(int*)(structure + 4) = nudgeTool.Height;
                            *(int*)(structure + 8) = nudgeTool.Width;
                            *(int*)(structure + 12) = (int)nudgeTool.Shape;
                            *(int*)(structure + 16) = nudgeTool.AutoDetect ? 1 : 0;
                        }
                        break;
                    }
            }
            return structure;
        }

        // The engine keeps its own copy of a block, so the block is freed whatever the level.
        internal unsafe void FreeStructure(MedicalViewerActionType actionType, void* structure, int level)
        {
            NativeMethods.delete(structure);
        }

        // Converts the unmanaged action structure of the given action type into its managed action object.
        internal unsafe MedicalViewerBaseAction UnmanagedToManaged(MedicalViewerActionType actionType, void* pStructurePointer)
        {
            // Each case reads fields at fixed byte offsets from the native structure, so the
            // layout of that structure for the given action type must match these offsets exactly,
            // and a wrong actionType reads unrelated memory.
            byte* structure = (byte*)pStructurePointer;

            switch (actionType)
            {
                case MedicalViewerActionType.WindowLevel:
                    {
                        MedicalViewerWindowLevel windowLevel = new MedicalViewerWindowLevel();
                        windowLevel.ActionCursor = Tools.ConvertCursor((HICON__*)*(int*)(structure + 4));
                        windowLevel.Center = *(int*)(structure + 28);
                        windowLevel.CircularMouseMove = *(int*)(structure + 12) != 0;
                        // Only the first three bytes of the stored color are read and the alpha is
                        // forced to opaque.
                        windowLevel.EndColor = Color.FromArgb(255, structure[20], structure[21], structure[22]);
                        // The lookup table type sits above the low four bits of this word; for
                        // example a stored 0x25 gives type 2.
                        windowLevel.LookupTableType = (MedicalViewerLookupTableType)(int)(*(uint*)(structure + 32) >> 4);
                        windowLevel.Sensitivity = *(int*)(structure + 8);
                        windowLevel.StartColor = Color.FromArgb(255, structure[16], structure[17], structure[18]);
                        windowLevel.Width = *(int*)(structure + 24);
                        windowLevel.RelativeSensitivity = *(int*)(structure + 36) != 0;
                        return windowLevel;
                    }
                case MedicalViewerActionType.Scale:
                    {
                        MedicalViewerScale scale = new MedicalViewerScale();
                        scale.ActionCursor = Tools.ConvertCursor((HICON__*)*(int*)(structure + 4));
                        scale.CircularMouseMove = *(int*)(structure + 12) != 0;
                        scale.Sensitivity = *(int*)(structure + 8);
                        scale.Scale = *(int*)(structure + 20);
                        return scale;
                    }
                case MedicalViewerActionType.Offset:
                    {
                        MedicalViewerOffset offset = new MedicalViewerOffset();
                        offset.ActionCursor = Tools.ConvertCursor((HICON__*)*(int*)(structure + 4));
                        offset.CircularMouseMove = *(int*)(structure + 12) != 0;
                        offset.Sensitivity = *(int*)(structure + 8);
                        offset.X = *(int*)(structure + 16);
                        offset.Y = *(int*)(structure + 20);
                        return offset;
                    }
                case MedicalViewerActionType.Stack:
                    {
                        MedicalViewerStack stack = new MedicalViewerStack();
                        stack.ActionCursor = Tools.ConvertCursor((HICON__*)*(int*)(structure + 4));
                        stack.CircularMouseMove = *(int*)(structure + 12) != 0;
                        stack.Sensitivity = *(int*)(structure + 8);
                        stack.ScrollValue = *(int*)(structure + 16);
                        stack.ActiveSubCell = *(int*)(structure + 20);
                        return stack;
                    }
                case MedicalViewerActionType.MagnifyGlass:
                case MedicalViewerActionType.SpyGlass:
                    {
                        MedicalViewerSpyGlass spyGlass = actionType == MedicalViewerActionType.SpyGlass ? new MedicalViewerSpyGlass() : null;
                        MedicalViewerMagnifyGlass magnifyGlass = spyGlass ?? new MedicalViewerMagnifyGlass();
                        if (spyGlass != null)
                        {
                            spyGlass.ZoomText = (MedicalViewerSpyGlassTextType)(*(int*)structure);
                            spyGlass.PositionText = (MedicalViewerSpyGlassTextType)(*(int*)(structure + 4));
                            spyGlass.ZoomOnScroll = *(int*)(structure + 8) != 0;
                        }
                        magnifyGlass.Border3D = *(int*)(structure + 40) != 0;
                        magnifyGlass.BorderSize = *(int*)(structure + 36);
                        magnifyGlass.Crosshair = (MedicalViewerCrosshairStyle)(*(int*)(structure + 44));
                        magnifyGlass.Elliptical = *(int*)(structure + 32) != 0;
                        magnifyGlass.Height = *(int*)(structure + 20);
                        magnifyGlass.PenColor = Color.FromArgb(255, structure[28], structure[29], structure[30]);
                        magnifyGlass.Width = *(int*)(structure + 16);
                        magnifyGlass.Zoom = *(int*)(structure + 24);
                        return magnifyGlass;
                    }
                case MedicalViewerActionType.Alpha:
                    {
                        MedicalViewerAlpha alpha = new MedicalViewerAlpha();
                        alpha.ActionCursor = Tools.ConvertCursor((HICON__*)*(int*)(structure + 4));
                        alpha.CircularMouseMove = *(int*)(structure + 12) != 0;
                        alpha.Sensitivity = *(int*)(structure + 8);
                        alpha.Alpha = *(int*)(structure + 16);
                        return alpha;
                    }
                case MedicalViewerActionType.AnnotationRuler:
                    {
                        MedicalViewerAnnotationRuler ruler = new MedicalViewerAnnotationRuler();
                        ruler.AnnotationColor = Color.FromArgb(255, structure[4], structure[5], structure[6]);
                        ruler.SimpleRuler = *(int*)(structure + 8) != 0;
                        // Flags clear bit 0x1000 and then shift down 8 bits; for example a stored
                        // 0x1300 becomes 0x3.
                        ruler.Flags = (MedicalViewerAnnotationFlags)(int)((*(uint*)(structure + 16) & ~0x1000u) >> 8);
                        return ruler;
                    }
                case MedicalViewerActionType.AnnotationAngle:
                    {
                        MedicalViewerAnnotationAngle angle = new MedicalViewerAnnotationAngle();
                        angle.AnnotationColor = Color.FromArgb(255, structure[4], structure[5], structure[6]);
                        angle.Flags = (MedicalViewerAnnotationFlags)(int)((*(uint*)(structure + 16) & ~0x1000u) >> 8);
                        return angle;
                    }
                case MedicalViewerActionType.AnnotationText:
                    {
                        MedicalViewerAnnotationText text = new MedicalViewerAnnotationText();
                        text.AnnotationColor = Color.FromArgb(255, structure[4], structure[5], structure[6]);
                        text.TextColor = Color.FromArgb(255, structure[20], structure[21], structure[22]);
                        text.Flags = (MedicalViewerAnnotationFlags)(int)((*(uint*)(structure + 16) & ~0x1000u) >> 8);
                        return text;
                    }
                case MedicalViewerActionType.AnnotationArrow:
                    {
                        MedicalViewerAnnotationArrow arrow = new MedicalViewerAnnotationArrow();
                        arrow.AnnotationColor = Color.FromArgb(255, structure[4], structure[5], structure[6]);
                        arrow.Flags = (MedicalViewerAnnotationFlags)(int)((*(uint*)(structure + 16) & ~0x1000u) >> 8);
                        return arrow;
                    }
                case MedicalViewerActionType.AnnotationRectangle:
                    {
                        MedicalViewerAnnotationRectangle rectangle = new MedicalViewerAnnotationRectangle();
                        rectangle.AnnotationColor = Color.FromArgb(255, structure[4], structure[5], structure[6]);
                        // Only the low four bits of the same word are tested here, while the flags
                        // above use the bits from 8 up, so both values come from one word without
                        // overlap.
                        rectangle.CreateFromCenter = (*(int*)(structure + 16) & 15) != 0;
                        rectangle.Flags = (MedicalViewerAnnotationFlags)(int)((*(uint*)(structure + 16) & ~0x1000u) >> 8);
                        return rectangle;
                    }
                case MedicalViewerActionType.AnnotationEllipse:
                    {
                        MedicalViewerAnnotationEllipse ellipse = new MedicalViewerAnnotationEllipse();
                        ellipse.AnnotationColor = Color.FromArgb(255, structure[4], structure[5], structure[6]);
                        ellipse.CreateFromCenter = *(int*)(structure + 12) != 0;
                        ellipse.Flags = (MedicalViewerAnnotationFlags)(int)((*(uint*)(structure + 16) & ~0x1000u) >> 8);
                        return ellipse;
                    }
                case MedicalViewerActionType.AnnotationHilite:
                    {
                        MedicalViewerAnnotationHilite hilite = new MedicalViewerAnnotationHilite();
                        hilite.AnnotationColor = Color.FromArgb(255, structure[4], structure[5], structure[6]);
                        hilite.CreateFromCenter = (*(int*)(structure + 16) & 15) != 0;
                        hilite.Flags = (MedicalViewerAnnotationFlags)(int)((*(uint*)(structure + 16) & ~0x1000u) >> 8);
                        return hilite;
                    }
                default:
                    {
                        int actionIndex = (int)actionType;

                        // Region actions
                        if (actionIndex >= (int)MedicalViewerActionType.RectangleRegion && actionIndex <= (int)MedicalViewerActionType.SquareRegion)
                        {
                            MedicalViewerRegion region = new MedicalViewerRegion();
                            region.CreateFromCenter = *(int*)structure != 0;
                            region.Operation = (RasterRegionCombineMode)(*(int*)(structure + 4));
                            return region;
                        }

                        // Nudge and shrink tools
                        if (actionIndex == (int)MedicalViewerActionType.NudgeTool || actionIndex == (int)MedicalViewerActionType.ShrinkTool)
                        {
                            MedicalViewerNudgeTool nudgeTool = new MedicalViewerNudgeTool();
                            nudgeTool.Width = *(int*)(structure + 8);
                            nudgeTool.Height = *(int*)(structure + 4);
                            nudgeTool.Shape = (MedicalViewerNudgeToolShape)(*(int*)(structure + 12));
                            nudgeTool.AutoDetect = *(int*)(structure + 16) != 0;
                            return nudgeTool;
                        }

                        // Any other action type has no managed counterpart and gives null, so
                        // callers must handle a null result.
                        return null;
                    }
            }
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                System.Windows.Forms.CreateParams createParams = base.CreateParams;
                // The window class is replaced only once, so repeated reads of CreateParams do not
                // reset the position and size.
                if (createParams.ClassName != "LEADCell32")
                {
                    createParams.ClassName = "LEADCell32";
                    // WS_CLIPCHILDREN, so the cell does not paint over its child windows.
                    createParams.Style |= 0x02000000;
                    createParams.X = 0;
                    createParams.Y = 0;
                    createParams.Height = 100;
                    createParams.Width = 100;
                }
                return createParams;
            }
        }

        public virtual unsafe void ResetWindowLevelValues()
        {
            // The native call signals success with 1; any other value is reported as an exception.
            if (NativeMethods.L_DispContainerResetWindowLevelValues((HWND__*)Handle.ToPointer(), (int)MedicalViewerCurrentSubCell.AllSubCells, 0) != (int)MedicalViewerRetCode.SUCCESS)
                throw new System.Exception("Invalid paramter passed");
        }

        public unsafe void SetDefaultWindowLevelValues(int width, int center)
        {
            if (NativeMethods.L_DispContainerSetDefaultWindowLevelValues((HWND__*)Handle.ToPointer(), (int)MedicalViewerCurrentSubCell.AllSubCells, width, center, 0) != (int)MedicalViewerRetCode.SUCCESS)
                throw new System.Exception("Invalid paramter passed");
        }

        internal AnnUnit GetAnnUnit(MedicalViewerMeasurementUnit measurementUnit)
        {
            switch (measurementUnit)
            {
                case MedicalViewerMeasurementUnit.Inches:
                    return AnnUnit.Inch;
                case MedicalViewerMeasurementUnit.Feet:
                    return AnnUnit.Feet;
                case MedicalViewerMeasurementUnit.Micrometers:
                    return AnnUnit.Micrometer;
                case MedicalViewerMeasurementUnit.Millimeters:
                    return AnnUnit.Millimeter;
                case MedicalViewerMeasurementUnit.Centimeters:
                    return AnnUnit.Centimeter;
                case MedicalViewerMeasurementUnit.Meters:
                    return AnnUnit.Meter;
            }
            // Units not listed fall back to centimeters; the reverse mapping below has the same
            // default.
            return AnnUnit.Centimeter;
        }

        internal MedicalViewerMeasurementUnit GetMeasurementUnit(AnnUnit unit)
        {
            switch (unit)
            {
                case AnnUnit.Micrometer:
                    return MedicalViewerMeasurementUnit.Micrometers;
                case AnnUnit.Millimeter:
                    return MedicalViewerMeasurementUnit.Millimeters;
                case AnnUnit.Centimeter:
                    return MedicalViewerMeasurementUnit.Centimeters;
                case AnnUnit.Meter:
                    return MedicalViewerMeasurementUnit.Meters;
                case AnnUnit.Inch:
                    return MedicalViewerMeasurementUnit.Inches;
                case AnnUnit.Feet:
                    return MedicalViewerMeasurementUnit.Feet;
            }
            return MedicalViewerMeasurementUnit.Centimeters;
        }        

        /// <summary>
        /// Calibrates the ruler using the specified parameters.
        /// </summary>
        /// <param name="distance">Measurement distance</param>     
        /// <param name="measurementUnit">One of the MedicalViewerMeasurementUnit constants</param>
        /// <param name="axis">One of the MedicalViewerCalibrationAxis constants</param>
        public void CalibrateRuler(double distance, MedicalViewerMeasurementUnit measurementUnit, MedicalViewerCalibrationAxis axis)
        {
            // -1 is passed in place of a specific sub-cell index, as in the other calls of this
            // class that use -1.
            CalibrateUsingAdvancedAnnotation(distance, GetAnnUnit(measurementUnit), -1, axis);
        }

        public void CalibrateRuler(double distance, MedicalViewerMeasurementUnit measurementUnit)
        {
            CalibrateUsingAdvancedAnnotation(distance, GetAnnUnit(measurementUnit), -1, MedicalViewerCalibrationAxis.Both);
        }

        public unsafe void Invalidate()
        {
            try
            {
                NativeMethods.L_DispContainerRepaintCell((HWND__*)Handle.ToPointer(), 0);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Rotates the rulers labels clockwise by the given degree.
        /// </summary>
        /// <param name="degree">The number of degrees by which the labels should be rotated. This value must
        ///  be a multiple of 90.</param>
        /// <remarks>
        /// Use this method to rotate the labels clockwise by a multiple of 90.
        /// </remarks>
        public unsafe void RotateLabels(int degree)
        {
            if ((degree % 90) != 0)
            {
                throw new Exception("Invalid rotation degree, the degree must be a multiple of 90");
            }

            // The remainder keeps the sign of the dividend, so this yields a value in (-360, 360);
            // the adding of 360 % 360 contributes nothing.
            degree = (degree % 360) + 360 % 360;

            // Shifts negative angles into 0..270 so the loop count is never negative; for example
            // -90 becomes 270 and gives three clockwise quarter turns.
            if (degree < 0)
            {
                degree += 360;
            }

            int i = 0;
            // The native call turns the labels by a single 90-degree step, so a degree of 180
            // calls it twice and 0 or 360 never calls it.
            int iteration = degree / 90;

            for (; i < iteration; i++)
            {
                NativeMethods.L_RotateLabels((HWND__*)Handle.ToPointer());
            }

            // Repaint once after all steps instead of after each quarter turn.
            NativeMethods.RepaintCell((HWND__*)Handle.ToPointer(), (int)MedicalViewerCurrentSubCell.AllSubCells);
        }

        /// <summary>
        ///  Flips the rulers' labels orientation top&#8212;bottom.
        /// </summary>
        /// <remarks>
        /// Use this method to flip the rulers' labels orientation. For example a label that reads A will be changed into V upside down after calling this method,
        /// calling the method again will restore the label to its original state. 
        /// Rotating the labels is done by multiples of 90 using <see cref="MedicalViewerBaseCell.RotateLabels"/>.
        /// </remarks>
        public unsafe void FlipLabels()
        {
            NativeMethods.L_FlipLabels((HWND__*)Handle.ToPointer());
            NativeMethods.RepaintCell((HWND__*)Handle.ToPointer(), (int)MedicalViewerCurrentSubCell.AllSubCells);
        }

        /// <summary>
        /// Reverses the rulers' labels orientation top&#8212;bottom.
        /// </summary>
        /// <remarks>
        /// Use this method to reverse the rulers' labels orientation. For example a label that reads A will be changed into V after calling this method,
        /// calling the method again will restore the label to its original state. 
        /// Rotating the labels is done by multiples of 90 using <see cref="MedicalViewerBaseCell.RotateLabels"/>.
        /// </remarks>
        public unsafe void ReverseLabels()
        {
            NativeMethods.L_ReverseLabels((HWND__*)Handle.ToPointer());
            NativeMethods.RepaintCell((HWND__*)Handle.ToPointer(), (int)MedicalViewerCurrentSubCell.AllSubCells);
        }

        public void DeclareActionAsAnnotation(MedicalViewerActionType action, Type annotationObjectType)
        {
            // Both lists are created on first use and never take duplicates, but they are kept
            // separately, so a repeated action or type does not keep the two lists the same
            // length.
            if (_customAnnotationActionList == null)
                _customAnnotationActionList = new List<int>();

            if (_customAnnotationActionList.IndexOf(((int)action)) == -1)
                _customAnnotationActionList.Add(((int)action));

            if (_customAnnotationTypeList == null)
                _customAnnotationTypeList = new List<Type>();

            if (_customAnnotationTypeList.IndexOf(annotationObjectType) == -1)
                _customAnnotationTypeList.Add(annotationObjectType);
        }

        public MedicalViewerCollection<MedicalViewerSubCell> SubCells
        {
            get { return _subCells; }
        }

        /// <summary>
        /// Gets or sets the position of the cell in explode mode, in parts of the viewer.
        /// </summary>
        public MedicalViewerLayoutPosition LayoutPosition
        {
            get
            {
                // A cell made without a position gets an empty one, which callers then fill.
                if (_layoutPosition == null)
                    _layoutPosition = new MedicalViewerLayoutPosition();
                return _layoutPosition;
            }
            set { _layoutPosition = value; }
        }

        /// <summary>
        /// Gets or sets whether the image is fitted to the cell in explode mode.
        /// </summary>
        public bool FitImageToCell
        {
            get { return _fitImageToCell; }
            set { _fitImageToCell = value; }
        }

        /// <summary>
        /// Gets or sets the stacking priority of overlapping cells; the viewer is restacked by it.
        /// </summary>
        public int OverlapPriority
        {
            get { return _overlapPriority; }
            set
            {
                _overlapPriority = value;
                if (_parentViewer != null)
                    MedicalViewer.SortByPriority(_parentViewer.Cells);
            }
        }

        public MedicalViewerBaseCell(MedicalViewerLayoutPosition location)
        {
            bool succeeded = false;
            try
            {
                // The GDI check runs before the handle is requested, so a low-resource system
                // fails with a clear message instead of at window creation.
                if (NativeMethods.TestAvailabeGDIMemory() == 0)
                {
                    throw new System.Exception("Not enough GDI handles to allocate this cell");
                }

                _parentViewer = null;
                _selected = false;
                _frozen = false;
                _displayRulers = MedicalViewerRulers.Both;
                _showTags = true;
                _rows = 1;
                _columns = 1;
                _applyActionOnMove = false;
                _applyOnIndividualSubCell = false;
                _fitImageToCell = false;
                _added = true;
                _layoutPosition = location;
                // Reading Handle forces the native window to be created now, which the native
                // calls of this class need.
                IntPtr intPtr = Handle;
                succeeded = true;

            }
            finally
            {
                // If anything above throws, the flag stays false and the partly built control is
                // disposed before the exception leaves the constructor.
                if (!succeeded)
                {
                    base.Dispose(true);
                }
            }
        }

        public MedicalViewerBaseCell()
        {
            bool succeeded = false;

            try
            {
                if (NativeMethods.TestAvailabeGDIMemory() == 0)
                {
                    throw new System.Exception("Not enough GDI handles to allocate this cell");
                }
                _rows = 1;
                _columns = 1;
                IntPtr intPtr = Handle;
                // Only this constructor subscribes to ParentChanged; the layout-position
                // constructor does not.
                this.ParentChanged += new EventHandler(this.ParentChangedMethod);
                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {
                    base.Dispose(true);
                }
            }
        }

        void ReleaseCell()
        {
            // Annotations are freed first, then cell data, and the thunk and source last.
            FreeNetAnnotation(true);

            FreeCellData();

            ReleaseThunkAndSource();
        }

        unsafe private void ReleaseThunkAndSource()
        {

            MedicalViewerBaseCellThunk* pThunk = _thunk;
            if (pThunk != null)
            {
                // The thunk is torn down and freed and the field set to null, so a second release
                // call skips it.
                global::NativeMethods.MedicalViewerBaseCellThunk_MedicalViewerBaseCellThunk(pThunk);
                global::NativeMethods.delete(pThunk);
                _thunk = null;
            }

            object obj = _source;
            if (obj != null)
            {
                // The source is disposed once and then cleared, so a repeated release does not
                // dispose it again.
                Leadtools.MedicalViewer.PrivateUtilities.CallDispose((System.IDisposable)obj);
                _source = null;
            }
        }

        unsafe public void FlipOrientation()
        {
            NativeMethods.L_DispContainerFlipOrientation((HWND__*)Handle.ToPointer(), -1);
        }

        unsafe public void ReverseOrientation()
        {
            NativeMethods.L_DispContainerReverseOrientation((HWND__*)Handle.ToPointer(), -1);
        }

        unsafe public void RotateOrientation(int angle)
        {
            NativeMethods.L_DispContainerRotateOrientation((HWND__*)Handle.ToPointer(), -1, angle);
        }

        public unsafe MedicalViewer ParentViewer
        {
            get
            {
                return _parentViewer;
            }
        }


        /// <summary>
        /// Removes the specified module action from the cell action's list.
        /// </summary>
        /// <param name="actionType">The action to remove.</param>
        /// <remarks>
        /// Use this method to remove (disable) image actions.
        /// </remarks>
        public virtual unsafe void RemoveAction(MedicalViewerActionType actionType)
        {
            PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerRemoveAction((HWND__*)Handle.ToPointer(), (int)actionType, 0));
        }


        /// <summary>
        /// Adds the specified module action from the cell action's list.
        /// </summary>
        /// <param name="actionType">The action to add.</param>
        /// <remarks>
        /// <p>
        /// Use this method to add (enable) image action.
        /// </p>
        /// <p>
        /// Annotation actions, if added, will help you to draw annotations on the cell. Afterahead to access the annotation(s) you can use the GetContainer() method. The method returns an annotation container where you can manage the annotation. Annotation container is a collection of annotation objects. You can add, remove, clear save and load the objects from the collection.
        /// </p>
        /// <p>
        /// For more information about image actions, please see the documentation of each class (i.e <see cref="MedicalViewerScale"/>) and the
        /// documentation of Leadtools.MedicalViewerCells.DISPCONTAINERACTION.
        /// </p>
        /// </remarks>
        public virtual unsafe void AddAction(MedicalViewerActionType actionType)
        {
            PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerAddAction((HWND__*)Handle.ToPointer(), (int)actionType, 0));
        }

        /// <summary>
        ///  Assigns the specified action type to the specified mouse button within the cell.
        /// </summary>
        /// <param name="actionType">The type of image processing action to add. This action can be any one of the following actions:
        ///   WINDOW_LEVEL, STACK, STACK_ORDER, MAGNIFY_GLASS, OFFSET, SCALE, ALPHA, RULER, ANGLE, TEXT, ARROW, RECTANGLE, ELLIPSE, HILITE or REGION.
        ///  </param>
        /// <param name="mouseButton">The mouse button. This must be one of the <see cref="MedicalViewerMouseButtons"/>.</param>
        /// <param name="applyingOperation">This must be one of the actions in ActionFlags.</param>
        /// <remarks>
        /// Call this method to assign an action to a mouse button.
        /// <p>
        /// Valid actions include those specified in <see cref="MedicalViewerActionType"/>.
        /// </p>
        /// </remarks>
        /// <exception cref="LeadException">Value is out of range.</exception>
        public virtual unsafe void SetAction(MedicalViewerActionType actionType, MedicalViewerMouseButtons mouseButton, MedicalViewerActionFlags applyingOperation)
        {
            // Unsupported actions throw before any native call, so the mouse button keeps its
            // previous action.
            if (CanExecuteAction(actionType))
            {
                PrivateUtilities.CheckTheReturnValueForErrors(
                    NativeMethods.L_DispContainerSetAction((HWND__*)Handle.ToPointer(), (int)actionType, (int)mouseButton, (uint)applyingOperation));

                if (IsAnnotationAction((uint)actionType))
                {
                    // The map is indexed by the numeric value of the mouse button, so every button
                    // value must be a valid index into _annotationMap.
                    ref int currentID = ref _annotationMap[(int)mouseButton];
                    // The id is stored only after the native call succeeded, because
                    // CheckTheReturnValueForErrors is called first on its result.
                    currentID = GetCurrentObjectId((uint)actionType);
                }
                // A drawing still taking its points is cancelled: the next presses are the new action's.
                if (_drawDesigner != null)
                    _drawDesigner.Cancel();
            }
            else
            {
                throw new System.Exception("Action Not Supported");
            }
        }
    }
}

/*
 * Supports the annotation side of a viewer cell: host-supplied custom annotations, cursors and
 * default properties per annotation action, recoloring of existing objects, the sub cell list kept
 * in step with the image pages, and the start and end of edit and draw designers. Custom
 * annotations are resolved by raising a data-requested event, and the types it returns are
 * recorded so later lookups can go from an object back to its action. Each sub cell owns one
 * annotation container, and `_subCells`, `_virtualImage` and the automation containers are
 * inserted and removed together so their indexes match. `_subCellIndex` must be set before
 * `StartEditing` or `CreateDrawDesigner` runs, because both read the current sub cell from that
 * field. Native calls through the window handle update region counts, cell views and the active
 * sub cell, and a user tag callback lets the host draw on a native device context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Leadtools;
using Leadtools.Drawing;
using Leadtools.Annotations.Designers;
using Leadtools.Annotations.Engine;
using Leadtools.Annotations.Automation;
using Leadtools.Annotations.Rendering;


namespace Leadtools.MedicalViewer
{
   public partial class MedicalViewerBaseCell : System.Windows.Forms.Control, System.ComponentModel.INotifyPropertyChanged, IAnnAutomationControl
   {
      #region Internal methods

      /// <summary>Sends the custom data requested.</summary>
      /// <param name="action">The action.</param>
      /// <param name="annObject">The annotation object.</param>
      /// <param name="request">The request.</param>
      private object SendCustomDataRequested(int action, AnnObject annObject, MedicalViewerCustomAnnotationRequestedObject request)
      {
         // Returns the designer or object the host puts in the event arguments, or null when no
         // custom actions are declared, the action can't be resolved, nobody is subscribed, or the
         // request kind has no case.
         int index;
         MedicalViewerCustomAnnotationArgs e;

         // With no declared custom actions there is nothing to resolve, so every request yields
         // null.
         if (_customAnnotationActionList == null)
            return null;
         // Created on first use so the lookup and Add below never see a null list.
         if (_customAnnotationTypeList == null)
            _customAnnotationTypeList = new List<Type>();

         // An action that isn't declared is resolved from the object instead: the position of the
         // object's exact type in the type list is used as the position in the action list, so the
         // two lists are read as parallel.
         if (_customAnnotationActionList.IndexOf(action) == -1)
         {
            /* this mean that this is an object created by the primetive */
            if (annObject == null)
               return null;

            index = _customAnnotationTypeList.IndexOf(annObject.GetType());
            if (index == -1)
               return null;

            // Replaces the undeclared action with the declared one paired with the object's type,
            // so the event carries a valid action type.
            action = _customAnnotationActionList[index];
         }
         /* now we know that its a valid action */
         if (_customAnnotationDataRequestedSubClassed != 0)
         {
            // The host fills the matching property of these arguments while the event is raised;
            // only that one property is read back.
            e = new MedicalViewerCustomAnnotationArgs((MedicalViewerActionType)action, request);
            raise__customAnnotationDataRequested(this, e);
            switch (request)
            {
               case MedicalViewerCustomAnnotationRequestedObject.EditDesigner:
                  return e.EditDesigner;
               case MedicalViewerCustomAnnotationRequestedObject.DrawDesigner:
                  return e.DrawDesigner;
               // Each newly seen object type is recorded once, which lets a later call with an
               // undeclared action find its action by type. A null object records nothing.
               case MedicalViewerCustomAnnotationRequestedObject.AnnotationObject:
                  {
                           /* store the class that created */
                     if (e.AnnotationObject != null)
                     {
                              /* check if the object was allready addwd */
                        if (_customAnnotationTypeList.IndexOf(e.AnnotationObject.GetType()) == -1)
                           _customAnnotationTypeList.Add(e.AnnotationObject.GetType());
                     }
                     return e.AnnotationObject;
                  }
            }
         }

         return null;
      }

      /// <summary>
      /// The object of a declared annotation action, or null for any other action: the host is
      /// asked for the object, else one of the declared type is made, and then for its designers,
      /// which are found again through the object's type.
      /// </summary>
      private AnnObject GetCustomAnnotationObject(uint action)
      {
         // A null action list and an undeclared action both give -1, so no host event is raised
         // for built-in actions.
         int index = _customAnnotationActionList == null ? -1 : _customAnnotationActionList.IndexOf((int)action);
         if (index == -1)
            return null;
         MedicalViewerCustomAnnotationData data = GetCustomAnnotationClass((MedicalViewerActionType)action);
         // Only when the host supplies no object is one built from the type recorded at the same
         // index, so the type list must already hold an entry there.
         data.AnnObject = (AnnObject)SendCustomDataRequested((int)action, null, MedicalViewerCustomAnnotationRequestedObject.AnnotationObject) ?? (AnnObject)Activator.CreateInstance(_customAnnotationTypeList[index]);
         // The designers are asked for after the object exists and are stored in the same data
         // record, which the designer lookups later match against the object's type.
         data.DrawDesigner = (AnnDrawDesigner)SendCustomDataRequested((int)action, data.AnnObject, MedicalViewerCustomAnnotationRequestedObject.DrawDesigner);
         data.EditDesigner = (AnnEditDesigner)SendCustomDataRequested((int)action, data.AnnObject, MedicalViewerCustomAnnotationRequestedObject.EditDesigner);
         return data.AnnObject;
      }

      /// <summary>Gets the type of the cursor.</summary>
      /// <param name="currentAction">The current action.</param>
      private MedicalViewerCurrentCursor GetCursorType(MedicalViewerActionType currentAction)
      {
         // Maps an annotation action to the cursor shown while it is active. The rubber stamp
         // shares the stamp cursor, and any action not listed, including the ruler and custom
         // actions, gets None.
         switch(currentAction)
         {
            case MedicalViewerActionType.AnnotationProtractor : return MedicalViewerCurrentCursor.AnnotationAngle;
            case MedicalViewerActionType.AnnotationText : return MedicalViewerCurrentCursor.AnnotationText;
            case MedicalViewerActionType.AnnotationArrow : return MedicalViewerCurrentCursor.AnnotationArrow;
            case MedicalViewerActionType.AnnotationRectangle : return MedicalViewerCurrentCursor.AnnotationRectangle;
            case MedicalViewerActionType.AnnotationEllipse : return MedicalViewerCurrentCursor.AnnotationEllipse;
            case MedicalViewerActionType.AnnotationHilite : return MedicalViewerCurrentCursor.AnnotationHilite;
            case MedicalViewerActionType.AnnotationLine : return MedicalViewerCurrentCursor.AnnotationLine;
            case MedicalViewerActionType.AnnotationPolyline : return MedicalViewerCurrentCursor.AnnotationPolyline;
            case MedicalViewerActionType.AnnotationPolygon: return MedicalViewerCurrentCursor.AnnotationPolygon;
            case MedicalViewerActionType.AnnotationCurve: return MedicalViewerCurrentCursor.AnnotationCurve;
            case MedicalViewerActionType.AnnotationClosedCurve: return MedicalViewerCurrentCursor.AnnotationClosedCurve;
            case MedicalViewerActionType.AnnotationTextPointer: return MedicalViewerCurrentCursor.AnnotationTextPointer;
            case MedicalViewerActionType.AnnotationFreeHand: return MedicalViewerCurrentCursor.AnnotationFreeHand;
            case MedicalViewerActionType.AnnotationTextRollup: return MedicalViewerCurrentCursor.AnnotationTextRollup;
            case MedicalViewerActionType.AnnotationNote : return MedicalViewerCurrentCursor.AnnotationNote;
            case MedicalViewerActionType.AnnotationStamp: return MedicalViewerCurrentCursor.AnnotationStamp;
            case MedicalViewerActionType.AnnotationHotSpot : return MedicalViewerCurrentCursor.AnnotationHotSpot;
            case MedicalViewerActionType.AnnotationFreeHandHotSpot : return MedicalViewerCurrentCursor.AnnotationFreeHandHotSpot;
            case MedicalViewerActionType.AnnotationButton : return MedicalViewerCurrentCursor.AnnotationButton;
            case MedicalViewerActionType.AnnotationPoint : return MedicalViewerCurrentCursor.AnnotationPoint;
            case MedicalViewerActionType.AnnotationPolyRuler : return MedicalViewerCurrentCursor.AnnotationPolyRuler;
            case MedicalViewerActionType.AnnotationCrossProduct: return MedicalViewerCurrentCursor.AnnotationCrossProduct;
            case MedicalViewerActionType.AnnotationRedaction : return MedicalViewerCurrentCursor.AnnotationRedaction;
            case MedicalViewerActionType.AnnotationEncrypt: return MedicalViewerCurrentCursor.AnnotationEncrypt;
            case MedicalViewerActionType.AnnotationAudio : return MedicalViewerCurrentCursor.AnnotationAudio;
            case MedicalViewerActionType.AnnotationRuberStamp : return MedicalViewerCurrentCursor.AnnotationStamp;
         }

         /* this is a custom annotation creator */
         return MedicalViewerCurrentCursor.None;
      }

      /// <summary>
      /// Finds the edit designer of the first custom annotation whose object has exactly the same
      /// runtime type as the given object; a derived type does not match. Returns null when none
      /// match.
      /// </summary>
      private AnnEditDesigner GetCustomEditDesigner(AnnObject annObject)
      {
         if (_customAnnotation.Count > 0)
         {
            for (int i = 0; i < _customAnnotation.Count; i++)
            {
               if (annObject.GetType() == _customAnnotation[i].AnnObject.GetType())
                  return _customAnnotation[i].EditDesigner;
            }
         }

         return null;
      }

      /// <summary>
      /// Same exact-type search as the edit designer lookup, returning the stored draw designer, or
      /// null when no custom annotation matches.
      /// </summary>
      private AnnDrawDesigner GetCustomDrawDesigner(AnnObject annObject)
      {
         if (_customAnnotation.Count > 0)
         {
            for (int i = 0; i < _customAnnotation.Count; i++)
            {
               if (annObject.GetType() == _customAnnotation[i].AnnObject.GetType())
                  return _customAnnotation[i].DrawDesigner;
            }
         }

         return null;
      }

      /// <summary>
      /// Returns a clone, never the stored object, so drawing a new annotation can't change the
      /// template kept for the action. Null when no custom annotation has this action type.
      /// </summary>
      private AnnObject GetCustomAnnotationTemplate(MedicalViewerActionType type)
      {
         if (_customAnnotation.Count > 0)
         {
            for (int i = 0; i < _customAnnotation.Count; i++)
            {
               if (type == _customAnnotation[i].ActionType)
                  return _customAnnotation[i].AnnObject.Clone();
            }
         }

         return null;
      }

      /// <summary>Applies the specified annotation properties.</summary>
      /// <param name="subCellIndex">Index of the annotation sub cell.</param>
      /// <param name="actionType">Type of the action.</param>
      /// <param name="actionProperties">The action properties.</param>
      internal void SetAnnotationProprties(int subCellIndex, MedicalViewerActionType actionType, MedicalViewerBaseAction actionProperties)
      {
         // -1 selects the active sub cell as the native control reports it; other negative values
         // are kept as given.
         if (subCellIndex == -1)
            subCellIndex = Base_ActiveSubCell;

         switch(actionType)
         {
            // The ruler colors poly ruler objects and stores the simple-ruler default; then tick
            // marks and gauge are shown or hidden on every poly ruler in the sub cell, whatever
            // the flags say.
            case MedicalViewerActionType.AnnotationRuler:
               {
                  MedicalViewerAnnotationRuler ruller = (MedicalViewerAnnotationRuler)actionProperties;
                  Color annotationColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  Color textColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;

                  ApplyColorProperty(subCellIndex, ((MedicalViewerAnnotation)actionProperties).Flags, textColor, annotationColor, typeof(AnnPolyRulerObject));
                  _defaultSimpleRuler = ((MedicalViewerAnnotationRuler)actionProperties).SimpleRuler;

                  // An index past the last sub cell skips the per-object update but keeps the
                  // stored default.
                  if (_subCells.Count > subCellIndex)
                  {
                     foreach (AnnObject poly in _subCells[subCellIndex]._container.Children)
                     {
                        if (poly.GetType() == typeof(AnnPolyRulerObject))
                        {
                           AnnPolyRulerObject polyObject = (AnnPolyRulerObject)poly;

                           polyObject.ShowTickMarks = !ruller.SimpleRuler;
                           polyObject.ShowGauge = !ruller.SimpleRuler;
                        }
                     }
                  }
               }
               break;
            case MedicalViewerActionType.AnnotationProtractor:
               {
                  Color annotationColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  Color textColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;

                  ApplyColorProperty(subCellIndex, ((MedicalViewerAnnotation)actionProperties).Flags, textColor, annotationColor, typeof(AnnProtractorObject));
               }
               break;
            // Text is the only case that passes two separate colors; ApplyColorProperty takes the
            // annotation color before the text color.
            case MedicalViewerActionType.AnnotationText:
               {
                  Color textColor = ((MedicalViewerAnnotationText)actionProperties).TextColor;
                  Color annotationColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;

                  ApplyColorProperty(subCellIndex, ((MedicalViewerAnnotation)actionProperties).Flags, annotationColor, textColor, typeof(AnnTextObject));
               }
               break;
            case MedicalViewerActionType.AnnotationArrow:
               {
                  Color annotationColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  Color textColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;

                  ApplyColorProperty(subCellIndex, ((MedicalViewerAnnotation)actionProperties).Flags, textColor, annotationColor, typeof(AnnPointerObject));
               }
               break;
            case MedicalViewerActionType.AnnotationRectangle:
               {
                  Color annotationColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  Color textColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;

                  ApplyColorProperty(subCellIndex, ((MedicalViewerAnnotation)actionProperties).Flags, textColor, annotationColor, typeof(AnnRectangleObject));
                  // Rectangle, ellipse and hilite share the single `_createFromCenter` field, so
                  // setting it for one changes what GetAnnotationProprties reports for all three.
                  _createFromCenter = ((MedicalViewerAnnotationRectangle)actionProperties).CreateFromCenter;
               }
               break;
            case MedicalViewerActionType.AnnotationEllipse:
               {
                  Color annotationColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  Color textColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;

                  ApplyColorProperty(subCellIndex, ((MedicalViewerAnnotation)actionProperties).Flags, textColor, annotationColor, typeof(AnnEllipseObject));
                  _createFromCenter = ((MedicalViewerAnnotationEllipse)actionProperties).CreateFromCenter;
               }
               break;
            case MedicalViewerActionType.AnnotationHilite:
               {
                  Color annotationColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  Color textColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;

                  ApplyColorProperty(subCellIndex, ((MedicalViewerAnnotation)actionProperties).Flags, textColor, annotationColor, typeof(AnnHiliteObject));
                  _createFromCenter = ((MedicalViewerAnnotationHilite)actionProperties).CreateFromCenter;
               }
               // Action types without a case are ignored.
               break;
         }
      }

      /// <summary>
      /// The flags choose the reach of the change. AllObjects is tested first and recolors only
      /// children of exactly the given type; AllAnnotation recolors every child; otherwise only the
      /// automation's current edit object changes. For example, with AllObjects and the ellipse
      /// type, a sub cell holding two ellipses and a rectangle has just the two ellipses recolored.
      /// </summary>
      private void ApplyColorProperty(int subCellIndex, MedicalViewerAnnotationFlags flags, Color annotationColor, Color textColor, Type type)
      {
         if ((flags & MedicalViewerAnnotationFlags.AllObjects) == MedicalViewerAnnotationFlags.AllObjects)
         {
            if (_subCells.Count > subCellIndex)
            {
               foreach (AnnObject annObject in _subCells[subCellIndex]._container.Children)
               {
                  if (annObject.GetType() == type)
                     SetColor(annObject, annotationColor, textColor);
               }
            }

            // The new default color is kept only when a whole-container flag was given; changing
            // only the current edit object leaves the default as it was.
            _defaultAnnotationColor = annotationColor;
         }
         else if ((flags & MedicalViewerAnnotationFlags.AllAnnotation) == MedicalViewerAnnotationFlags.AllAnnotation)
         {
            if (_subCells.Count > subCellIndex)
            {
               foreach (AnnObject annObject in _subCells[subCellIndex]._container.Children)
               {
                  SetColor(annObject, annotationColor, textColor);
               }
            }

            _defaultAnnotationColor = annotationColor;
         }
         else if (_subCells.Count > subCellIndex && Automation.CurrentEditObject != null)
         {
            SetColor(Automation.CurrentEditObject, annotationColor, textColor);
         }

         // Repaints in every branch, including when nothing matched.
         RefreshAnnotation();
      }

      internal int GetPageSaveMode(MedicalViewerFileOperation operation)
      {
          return 0;
      }

      /// <summary>
      /// Builds a new properties object from the stored defaults each time rather than returning a
      /// live one; action types without a case give null.
      /// </summary>
      internal MedicalViewerBaseAction GetAnnotationProprties(int subCellIndex, MedicalViewerActionType actionType)
      {
         MedicalViewerBaseAction annProp = null;

         // Any negative index, not only -1, falls back to the active sub cell.
         if (subCellIndex < 0)
            subCellIndex = Base_ActiveSubCell;

         switch(actionType)
         {
            case MedicalViewerActionType.AnnotationRuler:
               {
                  MedicalViewerAnnotationRuler ruler = new MedicalViewerAnnotationRuler();
                  ruler.SimpleRuler = _defaultSimpleRuler;
                  ruler.AnnotationColor = _defaultAnnotationColor;
                  annProp = ruler;
               }
               break;
            case MedicalViewerActionType.AnnotationProtractor:
               {
                  MedicalViewerAnnotationAngle angle = new MedicalViewerAnnotationAngle();
                  angle.AnnotationColor = _defaultAnnotationColor;
                  annProp = angle;
               }
               break;
            case MedicalViewerActionType.AnnotationText:
               {
                  Color textColor = _defaultAnnotationColor;

                  // When the selected object of the sub cell is a text object, its stroke color is
                  // reported instead of the default; the stroke's brush is read as a solid color
                  // brush.
                  if (_subCells.Count != 0 && _subCells.Count > subCellIndex && _subCells[subCellIndex].SelectedObject != null)
                  {
                     if (_subCells[subCellIndex].SelectedObject is AnnTextObject)
                        textColor = PrivateUtilities.StringToColor(((AnnSolidColorBrush)((AnnTextObject)_subCells[subCellIndex].SelectedObject).Stroke.Stroke).Color);
                  }

                  MedicalViewerAnnotationText text = new MedicalViewerAnnotationText();
                  // TextColor always comes from the stored text default, while AnnotationColor
                  // carries the color found above.
                  text.TextColor = _defaultTextColor;
                  text.AnnotationColor = textColor;
                  annProp = text;
               }
               break;
            case MedicalViewerActionType.AnnotationArrow:
               {
                  MedicalViewerAnnotationArrow arrow = new MedicalViewerAnnotationArrow();
                  arrow.AnnotationColor = _defaultAnnotationColor;
                  annProp = arrow;
               }
               break;
            case MedicalViewerActionType.AnnotationRectangle:
               {
                  MedicalViewerAnnotationRectangle rect = new MedicalViewerAnnotationRectangle();
                  rect.CreateFromCenter = _createFromCenter;
                  rect.AnnotationColor = _defaultAnnotationColor;
                  annProp = rect;
               }
               break;
            case MedicalViewerActionType.AnnotationEllipse:
               {
                  MedicalViewerAnnotationEllipse ellp = new MedicalViewerAnnotationEllipse();
                  ellp.CreateFromCenter = _createFromCenter;
                  ellp.AnnotationColor = _defaultAnnotationColor;
                  annProp = ellp;
               }
               break;
            case MedicalViewerActionType.AnnotationHilite:
               {
                  MedicalViewerAnnotationHilite hil = new MedicalViewerAnnotationHilite();
                  hil.CreateFromCenter = _createFromCenter;
                  hil.AnnotationColor = _defaultAnnotationColor;
                  annProp = hil;
               }
               break;
         }

         return annProp;
      }

      /// <summary>
      /// Forwards image changes to the native cell: a region change recounts regions and a data
      /// change refreshes the cell view, both tested as flag bits so either can appear alongside
      /// others.
      /// </summary>
      internal unsafe void MedicalViewerCell_ImageChanged(object sender, RasterImageChangedEventArgs e)
      {
         RasterImageChangedFlags flags = e.Flags;

         if ((flags & RasterImageChangedFlags.Region) != 0)
         {
            NativeMethods.RecalcalculateRegionCount((HWND__*)Handle.ToPointer());
         }

         if ((flags & RasterImageChangedFlags.Data) != 0)
         {
            NativeMethods.L_DispContainerUpdateCellView((HWND__*)Handle.ToPointer(), 0);
         }

         // Unlike the tests above, this needs the flags to equal ViewPerspective exactly, so a
         // combined change never updates the perspective. The 1-based page number is turned into a
         // 0-based index.
         if (e.Flags == RasterImageChangedFlags.ViewPerspective)
         {
            NativeMethods.UpdateViewPerspectiveData((HWND__*)Handle.ToPointer(), ((RasterImage)sender).Page - 1);
         }
      }

      /// <summary>
      /// Keeps sub cells and the native cell in step with pages added to or removed from the image.
      /// </summary>
      internal unsafe void MedicalViewerCell_PagesChanged(object sender, RasterImagePagesChangedEventArgs e)
      {
         int startIndex = e.StartIndex;

         // For an add the start index is moved back by one before use. For example, StartIndex 3
         // and Count 2 insert sub cells at 2 and 3, and the native update gets index 4, the count
         // plus the adjusted start.
         if (e.Action == RasterImagePagesChangedAction.Added)
            startIndex = e.StartIndex - 1;

         // An action whose underlying value is 3 is ignored entirely: neither sub cells nor the
         // native cell are updated.
         if (e.Action != (RasterImagePagesChangedAction)3)
         {
            UpdateAdvancedAnnotationData(startIndex, e.Count, e.Action);
            int index = 0;
            if (e.Action == RasterImagePagesChangedAction.Added)
               index = e.Count + startIndex;
            else
               index = startIndex;

            NativeMethods.UpdateCellData((HWND__*)Handle.ToPointer(), (int)e.Action, index, e.Count);
         }
      }

      /// <summary>
      /// True for text objects and any type derived from them, since the check uses `is`.
      /// </summary>
      internal bool AnnotationHasText(AnnObject @object)
      {
         return @object is AnnTextObject;
      }

      /// <summary>
      /// Switches to an I-beam for text editing and clears the tracked cursor so later cursor
      /// updates start from None. Each call adds one more capture-changed subscription on the first
      /// child control.
      /// </summary>
      internal void UpdateEditCursor()
      {
         base.Cursor = System.Windows.Forms.Cursors.IBeam;
         _currentCursor = MedicalViewerCurrentCursor.None;
         Controls[0].MouseCaptureChanged += new EventHandler(CaptureChanged);
      }

      /// <summary>
      /// A hilite takes the color as its hilite color; other objects get a new solid stroke in that
      /// color that keeps the old thickness. Text objects, and any others without a stroke, are
      /// left unchanged when they have none.
      /// </summary>
      private void SetColor(AnnObject annObject, Color annotationColor, Color textColor)
      {
         if (annObject is AnnHiliteObject)
         {
            ((AnnHiliteObject)annObject).HiliteColor = PrivateUtilities.ColorToString(annotationColor);
         }
         else if (annObject is AnnTextObject)
         {
            if (annObject.Stroke != null)
            {
               LeadLengthD thickness = annObject.Stroke.StrokeThickness;
               annObject.Stroke = AnnStroke.Create(AnnSolidColorBrush.Create(PrivateUtilities.ColorToString(annotationColor)), thickness);
            }
         }
         else if (annObject.Stroke != null)
         {
            String color = PrivateUtilities.ColorToString(annotationColor);
            LeadLengthD thickness = annObject.Stroke.StrokeThickness;
            annObject.Stroke = AnnStroke.Create(AnnSolidColorBrush.Create(color), thickness);
         }
      }

      /// <summary>
      /// The active sub cell index as held by the native control; reading it fills a local through
      /// a pointer, and setting it asks the native side to make that sub cell active without
      /// inflating it.
      /// </summary>
      internal unsafe int Base_ActiveSubCell
      {
         get
         {
            int index = 0;
            NativeMethods.L_DispContainerGetActiveSubCell((HWND__*)Handle.ToPointer(), &index, 0);
            return index;
         }
         set
         {
            NativeMethods.SetActiveSubCellIndex((HWND__*)Handle.ToPointer(), value, InflateDirectionEnum.None, 1, 1);
         }
      }

      /// <summary>
      /// Does anything only with fixed text size on and a designer refresh requested: an edit
      /// designer targeting a plain text object in the sub cell is ended so it can be rebuilt for
      /// the fixed size.
      /// </summary>
      internal void UpdateFixedText(int subCellIndex, bool refereshDesginer)
      {
         MedicalViewerSubCell subCell = _subCells[subCellIndex];
         AnnContainer container = subCell._container;
         Type textType = typeof(AnnTextObject);

         if (_fixedTextSize)
         {
            foreach (AnnObject annObject in container.Children)
            {
               if (textType == annObject.GetType() && refereshDesginer)
               {
                  AnnEditDesigner designer = subCell.EditDesigner;

                  if (designer != null && designer.TargetObject == annObject)
                     EndEditDesigner(subCellIndex);
               }
            }
         }
      }

      /// <summary>Internally this converts 2 points in to a rectangle.</summary>
      /// <param name="x1">The x1.</param>
      /// <param name="y1">The y1.</param>
      /// <param name="x2">The x2.</param>
      /// <param name="y2">The y2.</param>
      internal System.Drawing.Rectangle CreateARectangle(int x1, int y1, int x2, int y2)
      {
         // Already ordered points are used directly; otherwise the corners are sorted so the
         // rectangle is never negative in size. For example, (10, 40) and (30, 5) give left 10,
         // top 5, right 30, bottom 40.
         if (x1 <= x2 && y1 <= y2)
            return System.Drawing.Rectangle.FromLTRB(x1, y1, x2, y2);

         return System.Drawing.Rectangle.FromLTRB(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
      }

      /// <summary>Starts editing the specified annotation object.</summary>
      /// <param name="subCellIndex">Index of the sub cell.</param>
      /// <param name="hitTestObject">The annotation object.</param>
      /// <param name="e">The mouse event data.</param>
      internal bool StartEditing(int subCellIndex, AnnObject hitTestObject, System.Windows.Forms.MouseEventArgs e)
      {
         // The second overload reads the sub cell from this field, so it must be set first.
         _subCellIndex = subCellIndex;
         return StartEditing(null, hitTestObject, e);
      }

      internal bool StartEditing(AnnObject editObject, AnnObject hitTestObject, System.Windows.Forms.MouseEventArgs e)
      {
         AnnEditDesigner designer;
         // The container is taken before the designer is made so the designer-created event can
         // report it.
         AnnContainer container = _subCells[_subCellIndex].AnnotationContainer;

         _subCells[_subCellIndex].EditDesigner = CreateEditDesigner(hitTestObject);
         designer = _subCells[_subCellIndex].EditDesigner;
         // When no designer exists for the hit object, the cursor is reset and the caller is told
         // editing did not start.
         if (designer == null)
         {
            SetNetAnnotationCursor(MedicalViewerCurrentCursor.None);
            return false;
         }
         // The target is set before the event is raised, so handlers see the designer already
         // attached to its object.
         designer.TargetObject = hitTestObject;
         // Lets a press within 3 units of a thumb count as a hit on it.
         designer.ThumbsHitTestBuffer = 3;

         // Handlers receive the designer before it is updated and started, so their changes are in
         // place when editing begins.
         SendDesignerCreated(designer, MedicalViewerDesignerType.EditDesigner, _subCellIndex, hitTestObject, container);
         UpdateEditDesigner(designer);

         designer.Start();

         // The target is checked again after Start; the changed event is raised only if it is
         // still set.
         if (designer.TargetObject != null)
            SendAnnotationChangedEvent(designer.TargetObject, MedicalViewerAnnotationChangeType.Changed);

         RefreshAnnotation();

         return true;
      }

      /// <summary>
      /// Picks the child that lies wholly inside the rectangle and whose center is nearest the
      /// rectangle's center, or null when none fits.
      /// </summary>
      private AnnObject GetBestObjectInsideRectangle(AnnContainer container, System.Drawing.Rectangle rectangle, bool easySelection)
      {
         AnnObject hitTestObject = null;
         float distance = 0;

         // The starting distance is the larger of width plus center X and center Y plus height,
         // which serves as the limit a candidate's distance must beat.
         if (rectangle.Width + PrivateUtilities.GetCenterPoint(rectangle).X > PrivateUtilities.GetCenterPoint(rectangle).Y + rectangle.Height)
            distance = rectangle.Width + PrivateUtilities.GetCenterPoint(rectangle).X;
         else
            distance = PrivateUtilities.GetCenterPoint(rectangle).Y + rectangle.Height;

         foreach (AnnObject child in container.Children)
         {
            // Children for which NativeMethods.IsAnnSelectionObject returns true are never candidates.
            if (NativeMethods.IsAnnSelectionObject(child) != false)
               continue;

            System.Drawing.Rectangle rect = rectangle;
            // Each child widens the search area by its own inflation value, and easy selection
            // widens it by a further 20 on every side.
            int inflation = GetObjectInflationValue(child);
            rect.Inflate(inflation, inflation);

            if (easySelection)
               rect.Inflate(20, 20 );

            // The child's bounds are cut to whole numbers before the containment test.
            System.Drawing.Rectangle childRect = new System.Drawing.Rectangle((int)child.Bounds.Left, (int)child.Bounds.Top, (int)child.Bounds.Width, (int)child.Bounds.Height);
            if (rect.Contains(childRect))
            {
               System.Drawing.Point pt2 = PrivateUtilities.GetCenterPoint(childRect);
               float distanceTest = PrivateUtilities.Distance(PrivateUtilities.GetCenterPoint(rectangle).X, PrivateUtilities.GetCenterPoint(rectangle).Y, pt2.X, pt2.Y);

               // A strict comparison keeps the first child found when two lie at the same
               // distance.
               if (distanceTest < distance)
               {
                  distance = distanceTest;
                  hitTestObject = child;
               }
            }
         }
         return hitTestObject;
      }

      /// <summary>
      /// Raises the start-drawing event with the sub cell, object, action type and container.
      /// </summary>
      private void SendStartDrawingAnnotation(MedicalViewerActionType type, int subCellIndex, AnnObject annObject, AnnContainer container)
      {
         MedicalViewerDrawingAnnotationsEventArgs eventArg = new MedicalViewerDrawingAnnotationsEventArgs(subCellIndex, annObject, type, container);
         raise_StartDrawingAnnotation(this, eventArg);
      }

      /// <summary>
      /// Raises the designer-created event so the host can inspect or change a new designer.
      /// </summary>
      private void SendDesignerCreated(AnnDesigner designer, MedicalViewerDesignerType type, int subCellIndex, AnnObject annObject, AnnContainer container)
      {
         MedicalViewerDesignerCreatedEventArgs eventArg = new MedicalViewerDesignerCreatedEventArgs(type, designer, subCellIndex, container, annObject);
         raise_DesignerCreated(this, eventArg);
      }

      /// <summary>
      /// Releases any cursor clipping, then detaches the Draw handler and clears the designer and
      /// the drawing flag. The handler is removed with a new delegate, which works because
      /// delegates with the same target and method compare equal.
      /// </summary>
      private unsafe void EndDrawDesigner()
      {
         NativeMethods.ClipCursor(null);

         if (_drawDesigner != null)
         {
            _drawDesigner.Draw -= new EventHandler<AnnDrawDesignerEventArgs>(AnnotationDraw);
            _drawDesigner = null;
            _draw = false;
         }
      }

      private AnnDrawDesigner CreateDrawDesigner(AnnObject annObject, bool FreeHand)
      {
         // A custom annotation brings its own designer. Rectangle-based objects are dragged out,
         // polylines traced freehand when asked, and the rest placed point by point, a press each
         // until a double click (an angle: three presses), except the line, pointer, point and
         // ruler, which are dragged.
         AnnDrawDesigner designer = GetCustomDrawDesigner(annObject);
         // The container comes from `_subCellIndex`, which must already name the sub cell being
         // drawn on.
         AnnContainer container = _subCells[_subCellIndex].AnnotationContainer;
         if (designer == null)
         {
            if (FreeHand && annObject is AnnPolylineObject)
               designer = new AnnFreehandDrawDesigner(this, container, (AnnPolylineObject)annObject);
            else if (annObject is AnnRectangleObject)
               designer = new AnnRectangleDrawDesigner(this, container, (AnnRectangleObject)annObject);
            else
               designer = new AnnPolylineDrawDesigner(this, container, annObject) { ExtendedMode = Array.IndexOf(new int[] { -2, -9, -21, -23 }, annObject.Id) == -1 };
         }
         // Every designer, custom or built in, reports through AnnotationDraw; EndDrawDesigner
         // removes this same handler.
         designer.Draw += new EventHandler<AnnDrawDesignerEventArgs>(AnnotationDraw);
         return designer;
      }

      private void OnAdvancedAnnotationCollectionChanged(object sender, AnnNotifyCollectionChangedEventArgs e)
      {
         // Objects added to a sub cell follow the cell's fixed-state settings, an edit designer
         // whose object is removed is ended, and the sub cell is repainted for any change.
         foreach (AnnObject annObject in e.NewItems)
            annObject.FixedStateOperations = GetFixedState(annObject);
         for (int i = 0; i < _subCells.Count; i++)
         {
            if (_subCells[i].EditDesigner != null && e.OldItems.Contains(_subCells[i].EditDesigner.TargetObject))
               EndEditDesigner(i);
            // The sub cell that raised the change is found by comparing its children collection
            // with the sender by reference.
            if (_subCells[i]._container.Children == sender)
               RefreshAnnotation(i);
         }
      }

      /// <summary>
      /// Only text and text pointer objects count as editable.
      /// </summary>
      private bool IsEditableObject(AnnObject annObject)
      {
         if (annObject is AnnTextObject) return true;
         if (annObject is AnnTextPointerObject) return true;
         return false;
      }

      /// <summary>
      /// Matches the container by reference and returns its sub cell index, or -1 when no sub cell
      /// owns it.
      /// </summary>
      private int FindAnnotationContainerIndex(AnnContainer container)
      {
         for (int i = 0; i < _subCells.Count; i++)
         {
            if (_subCells[i]._container == container)
               return i;
         }

         return -1;
      }

      /// <summary>
      /// Raises the 3D data request only when something is subscribed, marking the arguments as
      /// made internally.
      /// </summary>
      private void SendCellInformation(int type)
      {
         if (_data3DRequestedSubclassed != 0)
         {
            MedicalViewerData3DRequestedEventArgs e = new MedicalViewerData3DRequestedEventArgs(this, (MedicalViewer3DRequestedInformationType)type);
            e._createdInternally = true;
            raise__data3DRequested(this, e);
         }
      }

      private void SendCellInformation()
      {
         // Requests the cell view information.
         SendCellInformation((int)MedicalViewer3DRequestedInformationType.CellViewInformation);
      }

      /// <summary>
      /// Same as the request above, but also carries the tag row and alignment.
      /// </summary>
      private void SendTagEvent(int row, MedicalViewerTagAlignment alignment, int type)
      {
         if (_data3DRequestedSubclassed != 0)
         {
            MedicalViewerData3DRequestedEventArgs e = new MedicalViewerData3DRequestedEventArgs(this, (MedicalViewer3DRequestedInformationType)type);
            e._createdInternally = true;
            e.row = row;
            e.alignment = alignment;
            raise__data3DRequested(this, e);
         }
      }

      // Fixed text size keeps the font size and a maintained thickness keeps the stroke width
      // whatever the zoom.
      private AnnFixedStateOperations GetFixedState()
      {
         AnnFixedStateOperations fixedState = AnnFixedStateOperations.None;
         if (_fixedTextSize)
            fixedState |= AnnFixedStateOperations.FontSize;
         if (_maintainAnnotationThickness)
            fixedState |= AnnFixedStateOperations.StrokeWidth;
         return fixedState;
      }

      /// <summary>
      /// Adds the gauge-length flag for poly rulers to the cell-wide flags. For example, with fixed
      /// text size on and thickness not maintained, a poly ruler gets FontSize and GaugeLength.
      /// </summary>
      private AnnFixedStateOperations GetFixedState(AnnObject annObject)
      {
         AnnFixedStateOperations fixedState = GetFixedState();

         if (annObject is AnnPolyRulerObject)
         {
            fixedState = fixedState | AnnFixedStateOperations.GaugeLength;
         }

         return fixedState;
      }

      /// <summary>
      /// Appends one sub cell without freeing earlier data, then records whether it is only a
      /// placeholder. The flag is set afterwards so the removal step run inside this call uses the
      /// previous value and the sub cell just added is the one removed later.
      /// </summary>
      internal void UpdateAdvancedAnnotationData(bool forEmpty)
      {
         UpdateAdvancedAnnotationData(1, false);
         _forEmpty = forEmpty;
      }

      /// <summary>
      /// Frees the current annotations first only when asked, then appends the sub cells.
      /// </summary>
      internal void UpdateAdvancedAnnotationData(int newCount, bool freePrevious)
      {
         if (freePrevious)
            FreeNetAnnotation();

         UpdateAdvancedAnnotationData(newCount);
      }

      // One sub cell with its annotation container is added for each new frame, after the
      // placeholder of an empty cell is gone.
      internal void UpdateAdvancedAnnotationData(int newCount)
      {
         RemoveEmptyAnnotationContainer();
         // New sub cells are added at the end, starting at the current count.
         UpdateAdvancedAnnotationData(_subCells.Count, newCount, RasterImagePagesChangedAction.Added);
      }

      /// <summary>
      /// Keeps one sub cell per frame: count sub cells are inserted or removed at startIndex. A new
      /// container takes the size of the image, or of the cell while there is no image.
      /// </summary>
      internal void UpdateAdvancedAnnotationData(int startIndex, int count, RasterImagePagesChangedAction action)
      {
         // Any action other than Removed inserts sub cells.
         for (int i = 0; i < count; i++)
         {
            if (action == RasterImagePagesChangedAction.Removed)
            {
               // The next sub cell moves into startIndex, so the same index is removed each time.
               MedicalViewerSubCell subCell = _subCells[startIndex];
               if (subCell.EditDesigner != null)
                  EndEditDesigner(startIndex);
               // The container leaves the automation and the sub cell and its virtual image leave
               // their lists together, keeping all indexes aligned before the sub cell is
               // disposed.
               _automationObject.Containers.Remove(subCell._container);
               _subCells.RemoveAt(startIndex);
               _virtualImage.RemoveAt(startIndex);
               subCell.Dispose();
            }
            else
            {
               // Inserting at startIndex plus i keeps new sub cells in order; for example, start 2
               // and count 3 fill positions 2, 3 and 4.
               Rectangle bounds = _image != null ? new Rectangle(0, 0, _image.Width, _image.Height) : ClientRectangle;
               _subCells.Insert(startIndex + i, new MedicalViewerSubCell(this, bounds));
               _virtualImage.Insert(startIndex + i, new MedicalViewerVirtualImage(this as MedicalViewerCell));
            }
         }
      }

      /// <summary>
      /// Runs at most once per placeholder, since the flag is cleared before anything else.
      /// </summary>
      private void RemoveEmptyAnnotationContainer()
      {
         if (_forEmpty)
         {
            _forEmpty = false;

            if (_subCells.Count >= 1)
            {
               if (_subCells[0].EditDesigner != null)
                  EndEditDesigner(0);

               _subCells.RemoveAt(0);
               _virtualImage.RemoveAt(0);
               // All automation containers are cleared, not just the first, while only sub cell 0
               // and its virtual image are removed.
               _automationObject.Containers.Clear();
            }
         }
      }

      /// <summary>Overide the dafult user tag callback.</summary>
      internal unsafe int UserTagCallback(int nCellIndex, HDC__* hMemDC, tagRECT* lpRect, void* pUserData)
      {
         // Lets the host draw user tags on the native memory device context: a Graphics wraps it
         // just while the UserTag event runs, then 1 is returned.
         Graphics gdi = null;

         try
         {
            System.Drawing.Rectangle boundingBorder = Tools.ConvertRect(lpRect);

            IntPtr nptDC = new IntPtr(hMemDC);
            gdi = Graphics.FromHdc(nptDC);

            MedicalViewerUserTagEventArgs args = new MedicalViewerUserTagEventArgs(gdi, boundingBorder, nCellIndex);
            raise_UserTag(this, args);

            PrivateUtilities.CallDispose(gdi); // Both of us are using the same passed DC
            return 1;
         }
         finally
         {
            // Also disposes the Graphics when the handler throws, so it never outlives the
            // callback.
            PrivateUtilities.CallDispose(gdi);
         }
      }
      #endregion
   }
}

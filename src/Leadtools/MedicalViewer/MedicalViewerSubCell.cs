using System;
using System.Drawing;
using System.Windows.Forms;
using Leadtools.Annotations.Automation;
using Leadtools.Annotations.Designers;
using Leadtools.Annotations.Engine;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents the area where images can be displayed. Each cell is comprised of one or more subcells, which contain the actual image data.
   /// </summary>
   public class MedicalViewerSubCell : IDisposable
   {
      double[] _imageOrientation;
      internal AnnContainer _container;
      internal LeadRectD Bounds;
      MedicalViewerUserMode _userMode;
      internal MedicalViewerBaseCell _parent;
      WindowLevelRange _windowLevelRange;
      ShutterArea _shutterArea;
      internal bool Flipped, Rotated, Reversed;
      internal AnnEditDesigner EditDesigner;
      MedicalViewerCobbAngleCollection<MedicalViewerCobbAngle> _cobbAngleCollection;
      MedicalViewerPaletteType _paletteType;
      MedicalViewerCollection<MedicalViewerFusion> _fusion;

      #region Private member functions
      void Initialize()
      {
         _container = new AnnContainer();
         // The public constructor calls Initialize with no parent cell, and the container then
         // joins no cell's automation.
         if (_parent != null)
            _parent.Automation.Containers.Add(_container);

         _cobbAngleCollection = new MedicalViewerCobbAngleCollection<MedicalViewerCobbAngle>();
         // The collection must know its subcell, or RemoveLineIfAssigned does nothing and lines
         // can be shared between angles.
         _cobbAngleCollection.Parent = this;
         _cobbAngleCollection.ItemAdded += CobbAngleAdded;
         // A polyline deleted from the container also drops any Cobb angle that uses it.
         _container.Children.CollectionChanged += CobbAngle_OnAnnotationCollectionChanged;
         _shutterArea = new ShutterArea(this);
         _fusion = new MedicalViewerCollection<MedicalViewerFusion>();
         _fusion.ItemAdded += FusedImageAdded;
         _fusion.ItemRemoved += FusedImageRemoved;
      }

      #endregion

      readonly MedicalViewerCollection<MedicalViewerCobbAngle> _changingCobbAngleObjects = new MedicalViewerCollection<MedicalViewerCobbAngle>();

      #region Public Methods

      internal MedicalViewerSubCell(MedicalViewerBaseCell parent, Rectangle bounds, int xRes, int yRes)
      {
         InitializeSubCell(parent, bounds, xRes, yRes);
      }

      internal MedicalViewerSubCell(MedicalViewerBaseCell parent, Rectangle bounds)
      {
         InitializeSubCell(parent, bounds, -1, -1);
      }

      /// <summary>
      /// Constructor for the MedicalViewerSubCell class. Creates a subcell item that is attached to a cell, and the area where images are displayed.
      /// </summary>
      public MedicalViewerSubCell()
      {
         _userMode = MedicalViewerUserMode.Design;
         Initialize();
      }

      void InitializeSubCell(MedicalViewerBaseCell parent, Rectangle bounds, int xRes, int yRes)
      {
         _parent = parent;
         Bounds = new LeadRectD(bounds.Left, bounds.Top, bounds.Width, bounds.Height);

         _userMode = MedicalViewerUserMode.Design;

         Initialize();

         LeadPointD offset = LeadPointD.Create(bounds.Left, bounds.Top);
         _container.Offset = offset;

         // The transform is set to identity while the size is converted, so zoom and rotation do
         // not change the container size; the old transform is restored afterwards.
         LeadMatrix oldTransform = _container.Mapper.Transform;
         LeadMatrix oldMatrix = oldTransform.Clone();

         LeadMatrix identity = LeadMatrix.Identity;
         _container.Mapper.UpdateTransform(identity);

         LeadSizeD size = new LeadSizeD(bounds.Width, bounds.Height);
         LeadSizeD setSize = _container.Mapper.SizeToContainerCoordinates(size);

         // A resolution of -1 means none was given, and the size is not scaled.
         if (xRes != -1)
         {
            // For example, a source resolution of 96 DPI with xRes 192 halves the width, so the
            // container is measured at the image resolution.
            setSize.Width = _container.Mapper.SourceDpiX * setSize.Width / xRes;
            setSize.Height = _container.Mapper.SourceDpiY * setSize.Height / yRes;
         }

         _container.Size = setSize;

         _container.Mapper.UpdateTransform(oldMatrix);

         _parent.InitializeAnnotationContainer(_container);
      }

      /// <summary>
      /// Gets or sets the minimum and maximum windowing values the user is allowed to select from.
      /// </summary>
      public unsafe WindowLevelRange WindowLevelValueRange
      {
         get { return _windowLevelRange; }
         set
         {
            _windowLevelRange = value;
            // Setting null turns the bounds off in the display container; a non-null range is
            // linked to this subcell so its later edits reach the display container.
            if (value != null)
            {
               value.Parent = this;
               var ret = NativeMethods.L_DispContainerSetWindowLevelBounds(
                  (HWND__*)_parent.Handle.ToPointer(),
                  _parent.SubCells.IndexOf(this),
                  1, _windowLevelRange.MinimumCenter,
                  _windowLevelRange.MaximumCenter,
                  _windowLevelRange.MinimumWidth,
                  _windowLevelRange.MaximumWidth);
               PrivateUtilities.CheckTheReturnValueForErrors(ret);
            }
            else
            {
               NativeMethods.L_DispContainerSetWindowLevelBounds(
                  (HWND__*)_parent.Handle.ToPointer(),
                  _parent.SubCells.IndexOf(this),
                  0, 0, 0, 0, 0);
            }
         }
      }

      /// <summary>
      /// Gets or sets the user interaction mode. Only edit mode currently works with this version.
      /// </summary>
      public MedicalViewerUserMode UserMode
      {
         get
         {
            return _userMode;
         }
         set
         {
            MedicalViewerBaseCell parentCell = _parent;
            // A detached subcell cannot change mode.
            if (parentCell == null)
            {
               throw new Exception("This Sub-Cell is not attached to any cell");
            }

            _userMode = value;
            // Any edit session that is open is ended so it does not carry on under the new mode.
            if (EditDesigner != null)
            {
               this._parent.EndEditDesigner(parentCell.SubCells.IndexOf(this));
            }
         }
      }

      /// <summary>
      /// Gets the container that stores all the annotation items added to the subcell.
      /// </summary>
      public AnnContainer AnnotationContainer
      {
         get
         {
            return _container;
         }
      }

      /// <summary>
      /// Gets the selected annotation.
      /// </summary>
      public AnnObject SelectedObject
      {
         get
         {
            AnnEditDesigner editDesigner = this.EditDesigner;
            if (editDesigner != null)
            {
               return editDesigner.TargetObject;
            }

            return null;
         }
      }

      /// <summary>
      /// Prepares the given annotation for editing.
      /// </summary>
      /// <param name="annObject">The object to be prepared for editing.</param>
      public void StartEditing(AnnObject annObject)
      {
         // Only objects in this subcell's container may be edited.
         if (annObject.Parent != _container)
         {
            throw new Exception("Object doesn't belong to the container");
         }

         if (annObject is AnnTextObject)
         {
            MedicalViewerBaseCell parentCell = _parent;
            // The edit cursor is only updated the first time text editing opens on the parent
            // cell.
            if (!parentCell._editOpened)
            {
               parentCell.UpdateEditCursor();
               _parent._editOpened = true;
            }
         }
         _parent.StartEditing(_parent.SubCells.IndexOf(this), annObject, null);
      }

      private void CobbAngle_OnAnnotationCollectionChanged(object sender, AnnNotifyCollectionChangedEventArgs e)
      {
         // Only removed items are checked, and only polylines can be Cobb angle lines.
         for (int i = 0; i < e.OldItems.Count; i++)
         {
            if (e.OldItems[i] is AnnPolylineObject)
            {
               CobbAngles.RemoveLineIfAssigned((AnnPolylineObject)e.OldItems[i]);
            }
         }
      }

      void CobbAngleAdded(object sender, MedicalViewerCollectionEventArgs<MedicalViewerCobbAngle> e)
      {
         // Parent is set here, before Add in the collection calls Calculate, which is what lets
         // that calculation run.
         e.Item.Parent = this;
         MedicalViewerBaseCell parent = this._parent;
         if (parent != null)
         {
            parent.RefreshAnnotation();
         }
      }

      /// <summary>
      /// Gets the collection of Cobb angles.
      /// </summary>
      public MedicalViewerCobbAngleCollection<MedicalViewerCobbAngle> CobbAngles
      {
         get
         {
            return _cobbAngleCollection;
         }
      }

      /// <summary>
      /// Gets the shutter area, which is the area to clip the data out of the regular view to make it an irregular shape.
      /// </summary>
      public ShutterArea Shutter { get { return _shutterArea; } }

      private unsafe void FusedImageAdded(object sender, MedicalViewerCollectionEventArgs<MedicalViewerFusion> e)
      {
         e.Item.Parent = this;
         if (_parent != null)
            NativeMethods.RepaintCell((HWND__*)_parent.Handle.ToPointer(), _parent.SubCells.IndexOf(this));
      }

      private unsafe void FusedImageRemoved(object sender, MedicalViewerCollectionEventArgs<MedicalViewerFusion> e)
      {
         e.Item.Parent = null;
         // The fusion's cached copy is released when it leaves the collection; its source image is
         // left alone.
         PrivateUtilities.CallDispose(e.Item.FusedCopy);
         if (_parent != null)
            NativeMethods.RepaintCell((HWND__*)_parent.Handle.ToPointer(), _parent.SubCells.IndexOf(this));
      }

      /// <summary>
      /// Gets or sets the color palette assigned to the subcell.
      /// </summary>
      public unsafe MedicalViewerPaletteType PaletteType
      {
         get { return _paletteType; }
         set
         {
            if (_paletteType != value)
            {
               _paletteType = value;
               MedicalViewerBaseCell parent = _parent;
               if (parent != null)
               {
                  int subCellIndex = parent.SubCells.IndexOf(this);

                  // When the view cannot be updated, the new palette is only stored.
                  if (NativeMethods.CanUpdateView((HWND__*)_parent.Handle.ToPointer()) != 0)
                     NativeMethods.RepaintCellAndApplyWindowLevel((HWND__*)_parent.Handle.ToPointer(), subCellIndex);
               }
            }
         }
      }

      /// <summary>
      /// Gets the collection containing all the images displayed on top of the other as an overlay.
      /// </summary>
      public MedicalViewerCollection<MedicalViewerFusion> Fusion
      {
         get { return _fusion; }
      }

      /// <summary>
      /// Releases the unmanaged resources allocated by the subcell class.
      /// </summary>
      /// <param name="disposing">true to indicate explicit dispose else false.</param>
      protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)] bool disposing)
      {
      }

      /// <summary>
      /// Releases all resources used by the MedicalViewerSubCell class.
      /// </summary>
      public void Dispose()
      {
         // The Dispose(bool) shown here releases nothing.
         Dispose(true);
         GC.SuppressFinalize(this);
      }
      #endregion
   }
}

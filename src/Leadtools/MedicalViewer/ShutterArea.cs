using System;
using System.Drawing;
using Leadtools.MedicalViewer;
using Leadtools.Annotations.Designers;
using Leadtools.Annotations.Automation;
using Leadtools.Annotations.Engine;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents the areas of the image (subcell) that is cropped to show the required image details.
   /// </summary>
   public class ShutterArea
   {
      private MedicalViewerCollection<AnnRectangleObject> _shutterObjects;
      private float _transparency;
      private MedicalViewerSubCell _parent;

      internal Bitmap ShutterBitmap;

      #region Private Member Functions

      private void Initialize()
      {
         // The default transparency is 200 out of 255, about 0.78.
         _transparency = (200.0f / 255.0f);
         _shutterObjects = new MedicalViewerCollection<AnnRectangleObject>();
         _shutterObjects.ItemAdded += ShutterObjectAdded;
         _shutterObjects.ItemRemoved += ShutterObjectRemoved;
      }

      private void ShutterObjectAdded(object sender, MedicalViewerCollectionEventArgs<AnnRectangleObject> e)
      {
         MedicalViewerMultiCell multiCell;
         MedicalViewerSubCell subCell = this._parent;
         // Both handlers use the cast form, so a parent cell that is not a MedicalViewerMultiCell
         // throws InvalidCastException.
         multiCell = (MedicalViewerMultiCell)subCell._parent;

         if (multiCell != null)
         {
            multiCell.RefreshAnnotation(multiCell.SubCells.IndexOf(subCell));
         }
      }

      private void ShutterObjectRemoved(object sender, MedicalViewerCollectionEventArgs<AnnRectangleObject> e)
      {
         MedicalViewerMultiCell multiCell;
         MedicalViewerSubCell subCell = this._parent;
         multiCell = (MedicalViewerMultiCell)subCell._parent;

         if (multiCell != null)
         {
            multiCell.RefreshAnnotation(multiCell.SubCells.IndexOf(subCell));
         }
      }
      #endregion

      #region Public Methods

      /// <summary>
      /// Constructor for the ShutterArea class. Represents the area to clip the data out of the regular view to make it an irregular shape.
      /// </summary>
      /// <param name="subCell">The subcell to which this shutter is assigned.</param>
      public ShutterArea(MedicalViewerSubCell subCell)
      {
         _parent = subCell;
         Initialize();
      }

      /// <summary>
      /// Gets the collection of rectangles within the subcell.
      /// </summary>
      public MedicalViewerCollection<AnnRectangleObject> Objects
      {
         get { return _shutterObjects; }
      }

      /// <summary>
      /// Gets and sets the transparency of the shutter.
      /// </summary>
      public float Transparency
      {
         get { return _transparency; }
         // Setting transparency does not refresh the view.
         set { _transparency = value; }
      }
      #endregion
   }
}

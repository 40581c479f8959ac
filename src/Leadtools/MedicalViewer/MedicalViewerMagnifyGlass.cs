using System.Drawing;
using System.Runtime.InteropServices;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This class provides arguments for the magnify properties
   /// </summary>
   public partial class MedicalViewerMagnifyGlass : MedicalViewerBaseAction
   {
      #region Private Data

      int _width;
      int _height;
      Color _penColor;
      bool _elliptical;
      int _borderSize;
      bool _3d;
      MedicalViewerCrosshairStyle _crosshair;

      #endregion

      #region Data Members
      /// <summary>
      /// _parent stays null until it is assigned inside the assembly.
      /// </summary>
      internal MedicalViewerBaseCell _parent = null;
      internal int _zoom = 0;
      #endregion Data Members

      /// <summary>
      /// Constructor.
      /// </summary>
      public MedicalViewerMagnifyGlass()
      {
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      public MedicalViewerMagnifyGlass(int width, int height, int zoom, Color penColor, bool elliptical, int borderSize, bool border3d, MedicalViewerCrosshairStyle crosshair)
      {
         ActionApplyingLevel = MedicalViewerApplyingLevel.CellLevel;
         SetMagProperties(width, height, zoom, penColor, elliptical, borderSize, border3d, crosshair);
      }

      #region Internal

      internal virtual void UpdateParameters()
      {
         UpdateParameters(GetZoom());
      }

      /// <summary>
      /// Marks the settings as cell level and re-applies them to the owning cell, if any.
      /// </summary>
      internal void UpdateParameters(int zoom)
      {
         ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
         _zoom = zoom;
         if (_parent != null)
            _parent.SetActionProperties(this is MedicalViewerSpyGlass ? MedicalViewerActionType.SpyGlass : MedicalViewerActionType.MagnifyGlass, this);
      }

      /// <summary>
      /// Virtual so that derived types can supply the zoom. The Zoom getter always goes through
      /// this method.
      /// </summary>
      internal virtual int GetZoom()
      {
         return _zoom;
      }

      /// <summary>
      /// Sets every field directly without calling UpdateParameters, so a bulk load does not
      /// trigger one update per field.
      /// </summary>
      internal void SetMagProperties(int width, int height, int zoom, Color penColor, [MarshalAs(UnmanagedType.Bool)] bool elliptical, int borderSize, [MarshalAs(UnmanagedType.Bool)] bool border3d, MedicalViewerCrosshairStyle crosshair)
      {
         _width = width;
         _height = height;
         _zoom = zoom;
         _penColor = penColor;
         _elliptical = elliptical;
         _borderSize = borderSize;
         _3d = border3d;
         _crosshair = crosshair;
      }

      #endregion

      #region Public

      /// <summary>
      /// Get/Set the width of the magnify glass
      /// </summary>
      public int Width
      {
         get { return _width; }
         // Each setter stores the value first and then calls UpdateParameters, so the update sees
         // the new value.
         set
         {
            _width = value;
            UpdateParameters();
         }
      }

      /// <summary>
      /// Get/Set the height of the magnify glass
      /// </summary>
      public int Height
      {
         get { return _height; }
         set
         {
            _height = value;
            UpdateParameters();
         }
      }

      /// <summary>
      /// Get/Set the zoom of the magnify glass
      /// </summary>
      public int Zoom
      {
         get { return GetZoom(); }
         set
         {
            _zoom = value;
            UpdateParameters();
         }
      }

      /// <summary>
      /// Get/Set the pen color of the magnify glass
      /// </summary>
      public Color PenColor
      {
         get { return _penColor; }
         set
         {
            _penColor = value;
            UpdateParameters();
         }
      }

      /// <summary>
      /// Get/Set if the magnify glass is elliptical
      /// </summary>
      public bool Elliptical
      {
         get { return _elliptical; }
         set
         {
            _elliptical = value;
            UpdateParameters();
         }
      }

      /// <summary>
      /// Get/Set the border size of the magnify glass
      /// </summary>
      public int BorderSize
      {
         get { return _borderSize; }
         set
         {
            _borderSize = value;
            UpdateParameters();
         }
      }

      /// <summary>
      /// Get/Set if the magnify glass is 3d
      /// </summary>
      public bool Border3D
      {
         get { return _3d; }
         set
         {
            _3d = value;
            UpdateParameters();
         }
      }

      /// <summary>
      /// Get/Set the crosshair style of the magnify glass
      /// </summary>
      public MedicalViewerCrosshairStyle Crosshair
      {
         get { return _crosshair; }
         set
         {
            _crosshair = value;
            UpdateParameters();
         }
      }
      #endregion
   }
}

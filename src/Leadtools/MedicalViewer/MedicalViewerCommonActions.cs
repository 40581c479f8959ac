using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This class provides arguments for the common Actions, Animation,  Hotkeys and zoom.
   /// </summary>
   public class MedicalViewerCommonActions : MedicalViewerBaseAction, IDisposable
   {
      #region Private Data
      Cursor _actionCursor;
      int _sensitivity;
      bool _circularMouseMove;
      #endregion Private Data

      /// <summary>
      /// Constructs the common action properties with no settings.
      /// </summary>
      public MedicalViewerCommonActions()
      {
      }

      /// <summary>
      /// Constructs the common action properties with the mouse settings, which apply at viewer
      /// level.
      /// </summary>
      public MedicalViewerCommonActions(int sensitivity, bool circularMouseMove, Cursor cursor)
      {
         ActionApplyingLevel = MedicalViewerApplyingLevel.ViewerLevel;
         _sensitivity = sensitivity;
         _circularMouseMove = circularMouseMove;
         _actionCursor = cursor;
      }

      /// <summary>
      /// Destroys the native cursor handle behind the managed Cursor when one is set.
      /// </summary>
      private unsafe void ReleaseActionCursor()
      {
         if (_actionCursor != null)
            NativeMethods.DestroyCursor((HICON__*)_actionCursor.Handle.ToPointer());
      }

      /// <summary>
      /// Gets/sets the cursor used for old load/save cursor loading.
      /// </summary>
      public Cursor ActionCursor
      {
         get { return _actionCursor; }

         // The assigned cursor becomes owned by this object, and a later cursor or Dispose destroys
         // its handle, so do not assign a cursor that is still in use elsewhere.
         set
         {
            // Each setter marks the viewer level so that the setting takes effect at that level.
            ActionApplyingLevel |= MedicalViewerApplyingLevel.ViewerLevel;
            if (_actionCursor != value)
               ReleaseActionCursor();
            _actionCursor = value;
         }
      }

      /// <summary>
      /// Gets/sets the Sensitivity value to be used with the line profile action.
      /// </summary>
      public int Sensitivity
      {
         get { return _sensitivity; }

         set
         {
            ActionApplyingLevel |= MedicalViewerApplyingLevel.ViewerLevel;
            _sensitivity = value;
         }
      }

      /// <summary>
      /// Gets/sets the CircularMouseMove value to be used with the adjust contrast action.
      /// </summary>
      public bool CircularMouseMove
      {
         get { return _circularMouseMove; }

         set
         {
            ActionApplyingLevel |= MedicalViewerApplyingLevel.ViewerLevel;
            _circularMouseMove = value;
         }
      }

      #region IDisposable Members

      /// <summary>
      /// Dispose function that releases all resources of the object which           
      /// implements it while passing a "true" to the Dispose(bool) function
      /// </summary>
      protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.Bool)] bool disposing)
      {
         // The cursor is destroyed only on an explicit Dispose. This class declares no finalizer.
         if (disposing)
         {
            if (_actionCursor != null)
               NativeMethods.DestroyCursor((HICON__*)_actionCursor.Handle.ToPointer());
         }
      }

      /// <summary>
      /// Dispose function that releases all resources of the object which           
      /// implements it.
      /// </summary>
      public void Dispose()
      {
         Dispose(true);
         System.GC.SuppressFinalize(this);
      }
      #endregion
   }
}

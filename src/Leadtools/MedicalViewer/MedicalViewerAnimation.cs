/*
 * Drives animation of one cell in a native display container through the cell's window handle. It
 * keeps the start frame, frame count and sub-cell choice locally and passes them to the engine
 * whenever animation starts. Animation is started or stopped through Animated. Changing any of the
 * three stored values while the engine reports the cell as animated stops the animation and starts
 * it again, so the new values take effect at once. _parentCell must be assigned before any
 * property that reaches the engine is used, because each of those reads its Handle.
 */
using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// MedicalViewerAnimation class
   /// </summary>
   public class MedicalViewerAnimation
   {
      #region Internal Members

      private Boolean _animated;
      private Int32 _startFrame;
      private Int32 _frameCount;
      private Boolean _animateAllSubCells;
      private Int32 _frames;
      private Int32 _interval;
      private MedicalViewerAnimationFlags _flags;
      private MedicalViewerAnimationIntervalType _intervalType;

      /// <summary>
      /// The owner cell, whose window handle names the animation in every native call. It is null
      /// until assigned from outside this class.
      /// </summary>
      internal MedicalViewerBaseCell _parentCell;

      #endregion

      #region Constructor & Destructor

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerAnimation()
      {
         _animated = false;
         _startFrame = 0;
         _frameCount = -1;
         _animateAllSubCells = false;
         _frames = -1;
         _interval = 100;
         // By default playback starts at frame zero, with play-on-selection, looping and bicubic
         // painting. Flags has no setter, and no member of this class changes these flags
         // afterwards.
         _flags = MedicalViewerAnimationFlags.PlayOnSelection | MedicalViewerAnimationFlags.Loop |
            MedicalViewerAnimationFlags.PaintBicubic;
         _parentCell = null;
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// Gets and sets animation start/stop.
      /// </summary>
      public Boolean Animated
      {
         get
         {
            unsafe
            {
               try
               {
                  // The getter asks the engine each time rather than trusting the cached field, so
                  // it reflects animation started or stopped elsewhere. A null handle
                  // short-circuits to false before the engine is called.
                  _animated = this._parentCell.Handle.ToPointer() != null &&
                     NativeMethods.L_DispContainerIsCellAnimated((HWND__*)_parentCell.Handle.ToPointer(), ReturnedMapFlags.DONTMAP) != 0;
               }
               finally
               {
               }

               return _animated;
            }
         }
         set
         {
            unsafe
            {
               try
               {
                  // With true, the engine starts from the stored start frame, frame count and
                  // sub-cell choice (passed as 1 or 0). Set those values first, or change them
                  // later to trigger a restart.
                  _animated = value;
                  if (value)
                  {
                     NativeMethods.L_DispContainerStartAnimation((HWND__*)this._parentCell.Handle.ToPointer(),
                        _startFrame, _frameCount, _animateAllSubCells ? 1 : 0, ReturnedMapFlags.DONTMAP);
                  }
                  else
                  {
                     NativeMethods.L_DispContainerStopAnimation((HWND__*)this._parentCell.Handle.ToPointer(), ReturnedMapFlags.DONTMAP);
                  }
               }
               finally
               { }
            }
         }
      }

      /// <summary>
      /// Gets and sets the Start frame.
      /// </summary>
      public Int32 StartFrame
      {
         get { return _startFrame; }
         set
         {
            unsafe
            {
               _startFrame = value;

               // Only a running animation is restarted. When it is stopped, the new start frame is
               // just stored and used by the next start through Animated. Example: setting
               // StartFrame from 0 to 5 during playback stops the animation and restarts it at
               // frame 5 with the same count.
               if (NativeMethods.L_DispContainerIsCellAnimated((HWND__*)this._parentCell.Handle.ToPointer(), ReturnedMapFlags.DONTMAP) != 0)
               {
                  NativeMethods.L_IntDispContainerStopAnimation((HWND__*)this._parentCell.Handle.ToPointer(), ReturnedMapFlags.DONTMAP);

                  NativeMethods.DispContainerStartAnimation((HWND__*)this._parentCell.Handle.ToPointer(),
                     _startFrame, _frameCount, _animateAllSubCells ? 1 : 0, ReturnedMapFlags.DONTMAP);
               }
            }
         }
      }

      /// <summary>
      /// Gets and sets the frame count.
      /// </summary>
      public Int32 FrameCount
      {
         get { return _frameCount; }
         set
         {
            unsafe
            {
               _frameCount = value;

               // This is the same stop-and-restart as StartFrame, this time passing the new count
               // together with the stored start frame.
               if (NativeMethods.L_DispContainerIsCellAnimated((HWND__*)this._parentCell.Handle.ToPointer(), ReturnedMapFlags.DONTMAP) != 0)
               {
                  NativeMethods.L_IntDispContainerStopAnimation((HWND__*)this._parentCell.Handle.ToPointer(), ReturnedMapFlags.DONTMAP);

                  NativeMethods.DispContainerStartAnimation((HWND__*)this._parentCell.Handle.ToPointer(),
                     _startFrame, _frameCount, _animateAllSubCells ? 1 : 0, ReturnedMapFlags.DONTMAP);
               }
            }
         }
      }

      /// <summary>
      /// Gets and sets the AnimateAllSubCells.
      /// </summary>
      public Boolean AnimateAllSubCells
      {
         get { return _animateAllSubCells; }
         set
         {
            unsafe
            {
               _animateAllSubCells = value;

               // This follows the same pattern, and the new choice is passed as 1 or 0 on restart.
               if (NativeMethods.L_DispContainerIsCellAnimated((HWND__*)this._parentCell.Handle.ToPointer(), ReturnedMapFlags.DONTMAP) != 0)
               {
                  NativeMethods.L_IntDispContainerStopAnimation((HWND__*)this._parentCell.Handle.ToPointer(), ReturnedMapFlags.DONTMAP);

                  NativeMethods.DispContainerStartAnimation((HWND__*)this._parentCell.Handle.ToPointer(),
                     _startFrame, _frameCount, _animateAllSubCells ? 1 : 0, ReturnedMapFlags.DONTMAP);
               }
            }
         }
      }


      /// <summary>
      /// Gets the animation options.
      /// </summary>
      public MedicalViewerAnimationFlags Flags
      {
         get { return _flags; }
      }

      /// <summary>
      /// Gets animation interval type.
      /// </summary>
      public MedicalViewerAnimationIntervalType IntervalType
      {
         get { return _intervalType; }
      }
      #endregion
   }
}

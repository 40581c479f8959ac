/*
 * Implements the annotation automation contract for a viewer cell and defines the argument object
 * for panoramic frame requests. Most public automation events forward add and remove to private
 * events whose accessors lock the instance, and each raise_ method hands off to a protected
 * raise__ helper that calls a snapshot of the handler list. The transform, DPI, resolution and
 * scroll-offset getters return fixed values, so annotations map one to one onto cell pixels at 96
 * dots per inch. Dispose sends explicit disposal and finalization down separate cleanup paths and
 * always lets the base Control finish. The event-args class carries a frame index that handlers
 * read, and a date, instance number and image that handlers fill in.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using Leadtools.Annotations.Rendering;
using System.ComponentModel;
using Leadtools.Annotations.Designers;
using Leadtools.Drawing;
using Leadtools.Annotations.Engine;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Defines the minimum ammount of functionality that a viewer must implement.
   /// </summary>
   public partial class MedicalViewerBaseCell : Control, INotifyPropertyChanged, IAnnAutomationControl
   {
      /// <summary>
      /// Declared explicitly with an empty body, so it runs no type initialization of its own.
      /// </summary>
      static MedicalViewerBaseCell()
      {
      }

      #region IAnnAutomationControl Members

      #region Automation object members

      #region Events

      /// <summary>
      /// Unlike the other events here, this one adds handlers straight to _automationLostFocus,
      /// which raise_AutomationLostFocus then reads without a helper.
      /// </summary>
      public virtual event EventHandler AutomationLostFocus
      {
         add { _automationLostFocus += value; }
         remove { _automationLostFocus -= value; }
      }
      /// <summary>
      /// Raises the <see cref="AutomationLostFocus"/> event.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">An EventArgs that contains no event data.</param>
      public virtual void raise_AutomationLostFocus(object sender, EventArgs e)
      {
         // Copying the delegate to a local before the null check means a handler removed on
         // another thread after the check cannot make the call hit null.
         EventHandler handler = _automationLostFocus;
         if (handler != null)
         {
            handler(sender, e);
         }
      }
      public virtual event EventHandler AutomationSizeChanged
      {
         add { _automationSizeChanged += value; }
         remove { _automationSizeChanged -= value; }
      }
      /// <summary>
      /// Going through the protected helper keeps one invocation path, so derived classes and
      /// external callers reach the same handler list.
      /// </summary>
      public virtual void raise_AutomationSizeChanged(object sender, EventArgs e)
      {
         raise__automationSizeChanged(sender, e);
      }
      /// <summary>
      /// Subscriptions land in _automationPointerDownHandler through the synchronized private event
      /// below, not in a field of this accessor.
      /// </summary>
      public virtual event EventHandler<AnnPointerEventArgs> AutomationPointerDown
      {
         add { _automationPointerDown += value; }
         remove { _automationPointerDown -= value; }
      }
      public virtual void raise_AutomationPointerDown(object sender, AnnPointerEventArgs e)
      {
         raise__automationPointerDown(sender, e);
      }
      public virtual event EventHandler<AnnPointerEventArgs> AutomationPointerMove
      {
         add { _automationPointerMove += value; }
         remove { _automationPointerMove -= value; }
      }
      public virtual void raise_AutomationPointerMove(object sender, AnnPointerEventArgs e)
      {
         raise__automationPointerMove(sender, e);
      }
      public virtual event EventHandler<AnnPointerEventArgs> AutomationPointerUp
      {
         add { _automationPointerUp += value; }
         remove { _automationPointerUp -= value; }
      }
      public virtual void raise_AutomationPointerUp(object sender, AnnPointerEventArgs e)
      {
         raise__automationPointerUp(sender, e);
      }
      public virtual event EventHandler AutomationUseDpiChanged
      {
         add { _automationUseDpiChanged += value; }
         remove { _automationUseDpiChanged -= value; }
      }
      public virtual void raise_AutomationUseDpiChanged(object sender, EventArgs e)
      {
         raise__automationUseDpiChanged(sender, e);
      }
      public virtual event EventHandler AutomationTransformChanged
      {
         add { _automationTransformChanged += value; }
         remove { _automationTransformChanged -= value; }
      }
      public virtual void raise_AutomationTransformChanged(object sender, EventArgs e)
      {
         raise__automationTransformChanged(sender, e);
      }
      /// <summary>
      /// Identity means annotation container coordinates are used as cell coordinates with no
      /// scaling, rotation or offset; derived cells override this to apply a real transform.
      /// </summary>
      public virtual LeadMatrix AutomationTransform
      {
         get { return LeadMatrix.Identity; }
      }

      /// <summary>
      /// Returning false tells the automation to work in pixels rather than scale by the
      /// resolutions below.
      /// </summary>
      public virtual bool AutomationUseDpi
      {
         get { return false; }
      }

      /// <summary>
      /// 96 is the common screen resolution; both axes report it, so X and Y are treated as square.
      /// </summary>
      public virtual double AutomationXResolution
      {
         get { return 96; }
      }

      public virtual double AutomationYResolution
      {
         get { return 96; }
      }
      public virtual AnnRenderingEngine RenderingEngine
      {
         get { return _renderingEngine; }
         // The cast means only an AnnWinFormsRenderingEngine (or null) can be assigned; any other
         // AnnRenderingEngine subtype throws InvalidCastException here.
         set { _renderingEngine = (AnnWinFormsRenderingEngine)value; }
      }
      #endregion

      #endregion

      #region AnnAutomationControl specific members

      #region Methods

      // Explicit dispose: annotations, cell data, then the native thunk and 3D source.
      private void OnAutomationControlDispose()
      {
         ReleaseCell();
      }

      // Finalizer: managed objects may be gone, so only the native thunk and the source go.
      private void OnAutomationControlFinalize()
      {
         ReleaseThunkAndSource();
      }

      /// <summary>
      /// Allows derived classes to release object resources
      /// </summary>
      [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
      protected override void Dispose(bool disposing)
      {
         // True means Dispose() was called from code, so managed objects are still usable; false
         // means the finalizer is running.
         if (disposing)
         {
            try
            {
               OnAutomationControlDispose();
            }
            finally
            {
               // The finally block ensures the base Control releases its window handle even if
               // releasing the cell throws.
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               OnAutomationControlFinalize();
            }
            finally
            {
               // Passing false keeps the base class on its finalizer path as well, matching the
               // branch taken here.
               base.Dispose(false);
            }
         }
      }

      #region Events

      /// <summary>
      /// Delegates are immutable, so each += or -= stores a new combined delegate here; a raise
      /// that already copied the old value is unaffected.
      /// </summary>
      EventHandler _automationSizeChangedHandler;
      private event EventHandler _automationSizeChanged
      {
         // Synchronized locks the instance around add and remove, so two threads subscribing at
         // once cannot lose one subscription in the read-modify-write of +=.
         [MethodImpl(MethodImplOptions.Synchronized)]
         add { _automationSizeChangedHandler += value; }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove { _automationSizeChangedHandler -= value; }
      }
      /// <summary>
      /// The helper reads the backing field because a custom event with add and remove accessors
      /// cannot be invoked directly.
      /// </summary>
      protected void raise__automationSizeChanged(object value0, EventArgs value1)
      {
         EventHandler handler = _automationSizeChangedHandler;
         if (handler != null)
         {
            handler(value0, value1);
         }
      }

      /// <summary>
      /// Pointer events carry AnnPointerEventArgs; down, move and up keep separate handler lists so
      /// subscribers can listen for one phase only.
      /// </summary>
      EventHandler<AnnPointerEventArgs> _automationPointerDownHandler;
      private event EventHandler<AnnPointerEventArgs> _automationPointerDown
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add { _automationPointerDownHandler += value; }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove { _automationPointerDownHandler -= value; }
      }
      protected void raise__automationPointerDown(object value0, AnnPointerEventArgs value1)
      {
         var handler = _automationPointerDownHandler;
         if (handler != null)
         {
            handler(value0, value1);
         }
      }

      EventHandler<AnnPointerEventArgs> _automationPointerMoveHandler;
      private event EventHandler<AnnPointerEventArgs> _automationPointerMove
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add { _automationPointerMoveHandler += value; }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove { _automationPointerMoveHandler -= value; }
      }
      protected void raise__automationPointerMove(object value0, AnnPointerEventArgs value1)
      {
         var handler = _automationPointerMoveHandler;
         if (handler != null)
         {
            handler(value0, value1);
         }
      }

      EventHandler<AnnPointerEventArgs> _automationPointerUpHandler;
      private event EventHandler<AnnPointerEventArgs> _automationPointerUp
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add { _automationPointerUpHandler += value; }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove { _automationPointerUpHandler -= value; }
      }
      protected void raise__automationPointerUp(object value0, AnnPointerEventArgs value1)
      {
         var handler = _automationPointerUpHandler;
         if (handler != null)
         {
            handler(value0, value1);
         }
      }

      /// <summary>
      /// Same locked add/remove and snapshot-raise pattern as the size-changed event above.
      /// </summary>
      EventHandler _automationUseDpiChangedHandler;
      private event EventHandler _automationUseDpiChanged
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add { _automationUseDpiChangedHandler += value; }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove { _automationUseDpiChangedHandler -= value; }
      }
      protected void raise__automationUseDpiChanged(object value0, EventArgs value1)
      {
         var handler = _automationUseDpiChangedHandler;
         if (handler != null)
         {
            handler(value0, value1);
         }
      }

      /// <summary>
      /// Nothing in this part calls the raise method when AutomationTransform changes, because the
      /// getter above returns a constant.
      /// </summary>
      EventHandler _automationTransformChangedHandler;
      private event EventHandler _automationTransformChanged
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add { _automationTransformChangedHandler += value; }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove { _automationTransformChangedHandler -= value; }
      }
      protected void raise__automationTransformChanged(object value0, EventArgs value1)
      {
         var handler = _automationTransformChangedHandler;
         if (handler != null)
         {
            handler(value0, value1);
         }
      }

      #endregion

      /// <summary>
      /// The property only stores and returns the callback; it accepts null and does not check the
      /// value.
      /// </summary>
      public virtual AnnAutomationControlGetContainersCallback AutomationGetContainersCallback
      {
         get { return _automationGetContainersCallback; }
         set { _automationGetContainersCallback = value; }
      }

      public virtual AnnDataProvider AutomationDataProvider
      {
         get { return _dataProvider; }
         set { _dataProvider = value; }
      }

      public virtual bool AutomationAntiAlias
      {
         get { return _automationAntiAlias; }
         set { _automationAntiAlias = value; }
      }

      /// <summary>
      /// Any int, including negative values, is stored as given, with no range check against the
      /// available containers.
      /// </summary>
      public virtual int AutomationContainerIndex
      {
         get { return _automationContainerIndex; }
         set { _automationContainerIndex = value; }
      }

      /// <summary>
      /// Typed as object, so any value or null is accepted; callers must know the concrete type
      /// they stored.
      /// </summary>
      public virtual object AutomationObject
      {
         get { return _automationAnnotationObject; }
         set { _automationAnnotationObject = value; }
      }

      /// <summary>
      /// Gets the scroll offset of the automation control
      /// </summary>
      public virtual LeadPoint AutomationScrollOffset
      {
         // An empty point means scrolling never shifts annotation coordinates for this cell;
         // viewers that scroll override this.
         get { return LeadPoint.Empty; }
      }
      #endregion

      #endregion

      #endregion
   }

    /// <summary>
    /// Event arguments for the MedicalViewerPanoramicDataRequested event.
    /// </summary>
    public class MedicalViewerPanoramicDataRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// The frame index is fixed at construction, while the remaining fields are outputs a
        /// handler may set.
        /// </summary>
        int _frameIndex;
        DateTime _captureDate;
        int _instanceNumber;
        RasterImage _frame;

        /// <summary>
        /// Creates a new instance of the MedicalViewerPanoramicDataRequestedEventArgs class.
        /// </summary>
        public MedicalViewerPanoramicDataRequestedEventArgs(int frameIndex)
        {
            // new DateTime() equals DateTime.MinValue, so a handler that sets no date leaves that
            // sentinel for the caller to detect.
            _captureDate = new DateTime();
            // Instance numbering starts at 1 by default, so an unset value reads as the first
            // instance rather than zero.
            _instanceNumber = 1;
            _frameIndex = frameIndex;
        }

        /// <summary>
        /// Gets the frame index.
        /// </summary>
        public int FrameIndex
        {
            // Read-only so a handler cannot redirect the request; for example, constructing with 3
            // asks the handler to describe frame 3.
            get { return _frameIndex; }
        }

        /// <summary>
        /// Gets or sets the capture date of the frame.
        /// </summary>
        public DateTime CaptureDate
        {
            get { return _captureDate; }
            set { _captureDate = value; }
        }

        /// <summary>
        /// Gets or sets the instance number of the frame.
        /// </summary>
        public int InstanceNumber
        {
            get { return _instanceNumber; }
            set { _instanceNumber = value; }
        }

        /// <summary>
        /// Gets or sets the frame image.
        /// </summary>
        public RasterImage Frame
        {
            // Stays null unless a handler assigns an image, so callers must check for null before
            // using it.
            get { return _frame; }
            set { _frame = value; }
        }
    }
}

/*
 * Connects the native display container and WinForms to .NET events for one viewer cell. Native
 * callbacks for the selected subcell, the spy glass and built-in tags wrap their raw arguments in
 * event args and fire private handler fields through the protected raise__ methods. The public
 * raise_ methods let other code fire the same events. Several public events keep a subscriber
 * count, and when the last subscriber leaves they clear the matching native callback through the
 * control's window handle. The drag events instead hook the control's own DragDrop and DragOver
 * while any subscriber exists. The annotation helpers walk every subcell's container to set a font
 * or a measurement unit, or to save and load the containers as pages of one file.
 */
#pragma warning disable 108
namespace Leadtools.MedicalViewer
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.CompilerServices;
	using Leadtools;
	using Leadtools.Annotations.Automation;
	using Leadtools.Annotations.Engine;
	using Leadtools.Drawing;
	using System.Collections.Generic;
	using System.ComponentModel;
	using Leadtools.Annotations.Rendering;
	#pragma warning disable 108
	public unsafe partial class MedicalViewerBaseCell : Control, INotifyPropertyChanged, IAnnAutomationControl
	{
		/// <summary>
		/// The setter writes the font to every object already in every subcell's annotation
		/// container, then calls RefreshAnnotation so the change shows. For example, with three
		/// subcells holding 2, 0 and 5 objects, seven objects get the font.
		/// </summary>
		[Browsable(false)]
		public AnnFont DefaultAnnotationFont
		{
			get { return _defaultFont; }
			set
			{
				_defaultFont = value;

				for (int i = 0; i < _subCells.Count; i++)
				{
					for (int j = 0; j < _subCells[i]._container.Children.Count; j++)
					{
						_subCells[i]._container.Children[j].Font = _defaultFont;
					}
				}

				RefreshAnnotation();
			}
		}

		/// <summary>
		/// Native code calls this when the selected subcell changes, and it fires
		/// SelectedSubCellChanged with the cell index, the new subcell index and the previous one.
		/// An exception from a handler is caught and dropped, so it never reaches the native
		/// caller, and the result is 1 whether or not a handler threw.
		/// </summary>
		internal int SelectedSubCellChangedCallback(int nCellIndex, int nSubCellIndex, int nPreviousSubCellIndex, void* pUserData)
		{
			try
			{
				MedicalViewerActiveSubCellChangedEventArgs e = new MedicalViewerActiveSubCellChangedEventArgs(nCellIndex, nSubCellIndex, nPreviousSubCellIndex);
				this.raise__selectedSubCellChanged(this, e);
			}
			catch (Exception ex)
			{
				string message = ex.Message;
			}

			return 1;
		}

		/// <summary>
		/// Native code calls this when the spy glass starts. The native bitmap is wrapped and
		/// cloned into SpyGlassImage, after the previous SpyGlassImage is disposed, and the clone
		/// goes to the handlers, which may change it. Exceptions are caught and kept only in
		/// locals, and the method returns null on every path.
		/// </summary>
		internal _BITMAPHANDLE* SpyGlassStartedCallback(int nCellIndex, int nSubCellIndex, _BITMAPHANDLE* pBitmap, _BITMAPHANDLE* pUpdatedBitmap, void* pUserData)
		{
			Exception exception = null;

			MedicalViewerSpyGlassStartedEventArgs e = null;
			try
			{
				IntPtr ptrBitmap = new IntPtr(pBitmap);
				RasterImage oRasterImage = RasterImage.CreateFromBitmapHandle(ptrBitmap, true);
				PrivateUtilities.CallDispose(SpyGlassImage);
				SpyGlassImage = oRasterImage.Clone();
				e = new MedicalViewerSpyGlassStartedEventArgs(SpyGlassImage, nCellIndex, nSubCellIndex);
				this.raise__spyGlassStarted(this, e);

				// This runs after the handlers so that their edits to SpyGlassImage are what gets
				// written into pUpdatedBitmap. If a handler throws, this write is skipped.
				PrivateUtilities.GetBitmapHandle(pUpdatedBitmap, SpyGlassImage, 1);
			}
			catch (Exception ex)
			{
				exception = ex;

				string message = exception.Message;
			}
			return null;
		}

		/// <summary>
		/// Native callback for a built-in tag about to be drawn; handlers may change its text. A
		/// changed text goes back as a new native string, an unchanged one as null.
		/// </summary>
		internal char* BuiltInTagCallBack(int nSubCellIndex, uint uTagType, char* pString, void* pUserData)
		{
			string text = new string(pString);
			MedicalViewerBuiltInTagEventArgs e = new MedicalViewerBuiltInTagEventArgs(nSubCellIndex, (MedicalViewerTagType)uTagType, text);
			this.raise__builtInTag(this, e);
			// String == compares content, so a handler that sets Text to an equal string, such as
			// "Name" back to "Name", still counts as unchanged and yields null.
			return e.Text == text ? null : PrivateUtilities.StringToCharArray(e.Text);
		}

		#region Events
		/// <summary>
		/// Adding a handler only raises the subscriber count. Removing one lowers it, and when the
		/// count reaches zero the native built-in-tag callback is cleared through Handle, which
		/// creates the window handle if it does not exist yet.
		/// </summary>
		public event EventHandler<MedicalViewerBuiltInTagEventArgs> BuiltInTag
		{
			add
			{
				this._builtInTag += value;
				this._builtInTagSubclassed++;
			}
			remove
			{
				this._builtInTag -= value;
				int subclassed = --this._builtInTagSubclassed;
				if (subclassed == 0)
				{
					IntPtr hwnd = this.Handle;
					NativeMethods.L_DispContainerSetBuiltInTagCallBack((HWND__*)hwnd.ToPointer(), 0, null);
				}
			}
		}

		/// <summary>
		/// This is the public way to fire BuiltInTag, and it reaches the same handlers as the
		/// native callback.
		/// </summary>
		public void raise_BuiltInTag(object sender, MedicalViewerBuiltInTagEventArgs e)
		{
			this.raise__builtInTag(sender, e);
		}

		/// <summary>
		/// This event keeps no subscriber count and does not touch any native callback, unlike the
		/// counted events.
		/// </summary>
		public event EventHandler<MedicalViewerAnnotationChangedEventArgs> AnnotationChanged
		{
			add { this._annotationChanged += value; }
			remove { this._annotationChanged -= value; }
		}

		public void raise_AnnotationChanged(object sender, MedicalViewerAnnotationChangedEventArgs e)
		{
			this.raise__annotationChanged(sender, e);
		}

		/// <summary>
		/// This is counted like BuiltInTag, and when the count reaches zero the native
		/// selected-subcell callback is cleared.
		/// </summary>
		public event EventHandler<MedicalViewerActiveSubCellChangedEventArgs> SelectedSubCellChanged
		{
			add
			{
				this._selectedSubCellChanged += value;
				this._selectedSubCellChangedSubclassed++;
			}
			remove
			{
				this._selectedSubCellChanged -= value;
				int subclassed = --this._selectedSubCellChangedSubclassed;
				if (subclassed == 0)
				{
					IntPtr hwnd = this.Handle;
					NativeMethods.L_DispContainerSetSelectedSubCellChangedCallBack((HWND__*)hwnd.ToPointer(), 0, null);
				}
			}
		}

		public void raise_SelectedSubCellChanged(object sender, MedicalViewerActiveSubCellChangedEventArgs e)
		{
			this.raise__selectedSubCellChanged(sender, e);
		}

		/// <summary>
		/// ProbeToolTextChanged, DesignerCreated and StartDrawingAnnotation are plain wrappers over
		/// their private events, with no count and no native link.
		/// </summary>
		public event EventHandler<MedicalViewerProbeToolTextChangedEventArgs> ProbeToolTextChanged
		{
			add { this._probeToolTextChanged += value; }
			remove { this._probeToolTextChanged -= value; }
		}

		public void raise_ProbeToolTextChanged(object sender, MedicalViewerProbeToolTextChangedEventArgs e)
		{
			this.raise__probeToolTextChanged(sender, e);
		}

		public event EventHandler<MedicalViewerDesignerCreatedEventArgs> DesignerCreated
		{
			add { this._designerCreated += value; }
			remove { this._designerCreated -= value; }
		}

		public void raise_DesignerCreated(object sender, MedicalViewerDesignerCreatedEventArgs e)
		{
			this.raise__designerCreated(sender, e);
		}

		public event EventHandler<MedicalViewerDrawingAnnotationsEventArgs> StartDrawingAnnotation
		{
			add { this._startDrawingAnnotation += value; }
			remove { this._startDrawingAnnotation -= value; }
		}

		public void raise_StartDrawingAnnotation(object sender, MedicalViewerDrawingAnnotationsEventArgs e)
		{
			this.raise__startDrawingAnnotation(sender, e);
		}

		/// <summary>
		/// This is the backing delegate for the internal event. The synchronized add and remove
		/// lock on this instance, so concurrent subscribe calls cannot lose a handler.
		/// </summary>
		EventHandler<MedicalViewerActiveSubCellChangedEventArgs> _selectedSubCellChangedHandler;
		internal event EventHandler<MedicalViewerActiveSubCellChangedEventArgs> _selectedSubCellChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _selectedSubCellChangedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _selectedSubCellChangedHandler -= value; }
		}

		/// <summary>
		/// The delegate is read once into a local, so a removal on another thread between the null
		/// check and the call cannot make the call hit null. Handlers run in subscription order on
		/// the caller's thread.
		/// </summary>
		protected void raise__selectedSubCellChanged(object sender, MedicalViewerActiveSubCellChangedEventArgs e)
		{
			EventHandler<MedicalViewerActiveSubCellChangedEventArgs> handler = _selectedSubCellChangedHandler;
			if (handler != null)
				handler(sender, e);
		}

		/// <summary>
		/// The MPR polygon events use the same locked add and remove and the same local-copy raise
		/// as _selectedSubCellChanged.
		/// </summary>
		EventHandler<MedicalViewerMPRPolygonEventsArgs> _MPRPolygonCreatedHandler;
		internal event EventHandler<MedicalViewerMPRPolygonEventsArgs> _MPRPolygonCreated
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _MPRPolygonCreatedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _MPRPolygonCreatedHandler -= value; }
		}

		protected void raise__MPRPolygonCreated(object sender, MedicalViewerMPRPolygonEventsArgs e)
		{
			EventHandler<MedicalViewerMPRPolygonEventsArgs> handler = _MPRPolygonCreatedHandler;
			if (handler != null)
				handler(sender, e);
		}

		EventHandler<MedicalViewerMPRPolygonClickedEventsArgs> _MPRPolygonClickedHandler;
		internal event EventHandler<MedicalViewerMPRPolygonClickedEventsArgs> _MPRPolygonClicked
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _MPRPolygonClickedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _MPRPolygonClickedHandler -= value; }
		}

		protected void raise__MPRPolygonClicked(object sender, MedicalViewerMPRPolygonClickedEventsArgs e)
		{
			EventHandler<MedicalViewerMPRPolygonClickedEventsArgs> handler = _MPRPolygonClickedHandler;
			if (handler != null)
				handler(sender, e);
		}

		/// <summary>
		/// This reacts to an object added to this cell's Synchronization collection. The added item
		/// is told to synchronize this cell only when the collection holds exactly one object at
		/// that moment, so with two or more objects nothing is called.
		/// </summary>
		internal void SynchronizationObjectAdded(object sender, MedicalViewerCollectionEventArgs<MedicalViewerSynchronizationObject> e)
		{
			if (this.Synchronization._objects.Count == 1)
				e.Item.Synchronize(this);
		}

		/// <summary>
		/// In the mirror case, the removed item unsynchronizes this cell only when the collection
		/// is empty at that moment.
		/// </summary>
		internal void SynchronizationObjectRemoved(object sender, MedicalViewerCollectionEventArgs<MedicalViewerSynchronizationObject> e)
		{
			if (this.Synchronization._objects.Count == 0)
				e.Item.UnSynchronize(this);
		}

		/// <summary>
		/// This is hooked onto the control's DragDrop while CellDragDrop has subscribers, and it
		/// rewraps the WinForms args with cell and subcell indexes.
		/// </summary>
		internal void OnCellDragDrop(object sender, DragEventArgs args)
		{
			MedicalViewerDragEventArgs eventArgs = this.GetCellArgs(sender, args);
			this.raise_CellDragDrop(sender, eventArgs);
		}

		internal void OnCellDragOver(object sender, DragEventArgs args)
		{
			MedicalViewerDragEventArgs eventArgs = this.GetCellArgs(sender, args);
			this.raise_CellDragOver(sender, eventArgs);
			// The effect a handler chose is the one the drag shows.
			args.Effect = eventArgs.Effect;
		}

		/// <summary>
		/// The cell index is this cell's position in the parent viewer's Cells, or 0 when the cell
		/// has no parent viewer. DragEventArgs gives X and Y in screen coordinates, so they are
		/// converted to client coordinates for the hit test. The new args still carry the original
		/// screen X and Y.
		/// </summary>
		private MedicalViewerDragEventArgs GetCellArgs(object sender, DragEventArgs args)
		{
			int cellIndex;
			MedicalViewer parent = this._parentViewer;
			if (parent != null)
				cellIndex = parent.Cells.IndexOf(this);
			else
				cellIndex = 0;

			int subCellIndex;
			Point point = new Point(args.X, args.Y);
			Point pointInControl = this.PointToClient(point);
			IntPtr hwnd = this.Handle;
			// The native hit test takes this control's window handle and the client point, and the
			// subcell index it returns goes into the args unchanged.
			subCellIndex = NativeMethods.GetSubCell((HWND__*)hwnd.ToPointer(), pointInControl.X, pointInControl.Y);

			return new MedicalViewerDragEventArgs(this, cellIndex, subCellIndex, args.Data, args.KeyState, args.X, args.Y, args.AllowedEffect, args.Effect);
		}

		public event EventHandler<MedicalViewerDragEventArgs> CellDragDrop
		{
			add
			{
				// DragDrop is handled once, from the first subscriber to the last.
				if (this._cellDragDropHandler == null)
					this.DragDrop += this.OnCellDragDrop;
				// The null check is made before this line, so the DragDrop hook is added only for
				// the first subscriber. After this line the delegate is no longer null.
				this._cellDragDrop += value;
			}
			remove
			{
				this._cellDragDrop -= value;
				// The backing delegate is read after the removal, so the DragDrop hook is dropped
				// only once the last handler is gone.
				if (this._cellDragDropHandler == null)
					this.DragDrop -= this.OnCellDragDrop;
			}
		}

		public void raise_CellDragDrop(object sender, MedicalViewerDragEventArgs e)
		{
			this.raise__cellDragDrop(sender, e);
		}

		public event EventHandler<MedicalViewerDragEventArgs> CellDragOver
		{
			add
			{
				// As in CellDragDrop, this time for DragOver.
				if (this._cellDragOverHandler == null)
					this.DragOver += this.OnCellDragOver;
				this._cellDragOver += value;
			}
			remove
			{
				this._cellDragOver -= value;
				if (this._cellDragOverHandler == null)
					this.DragOver -= this.OnCellDragOver;
			}
		}

		public void raise_CellDragOver(object sender, MedicalViewerDragEventArgs e)
		{
			this.raise__cellDragOver(sender, e);
		}

		/// <summary>
		/// This is counted like BuiltInTag, and when the count reaches zero the native spy-glass
		/// callback is cleared.
		/// </summary>
		public event EventHandler<MedicalViewerSpyGlassStartedEventArgs> SpyGlassStarted
		{
			add
			{
				this._spyGlassStarted += value;
				this._spyGlassStartedSubclassed++;
			}
			remove
			{
				this._spyGlassStarted -= value;
				int subclassed = --this._spyGlassStartedSubclassed;
				if (subclassed == 0)
				{
					IntPtr hwnd = this.Handle;
					NativeMethods.L_DispContainerSetSpyGlassStartedCallBack((HWND__*)hwnd.ToPointer(), 0, null);
				}
			}
		}

		public void raise_SpyGlassStarted(object sender, MedicalViewerSpyGlassStartedEventArgs e)
		{
			this.raise__spyGlassStarted(sender, e);
		}

		/// <summary>
		/// This sets every poly-ruler object in every subcell container to the unit that GetAnnUnit
		/// returns for MeasurementUnit. Only the direct children of each container are visited, and
		/// objects that are not AnnPolyRulerObject or derived from it keep their unit.
		/// </summary>
		void UpdateAnnotationMeasurementUnit()
		{
			int subCellCount = this._subCells.Count;
			int idx, inx;
			AnnObject temporaryObject;
			int annotationCount;
			AnnContainer annotationContainer;
			// Get measurement unit
			AnnUnit annotationMeasurementUnit = this.GetAnnUnit(MeasurementUnit);
			for (inx = 0; inx < subCellCount; inx++)
			{
				annotationContainer = this._subCells[inx]._container;
				annotationCount = annotationContainer.Children.Count;

				for (idx = 0; idx < annotationCount; idx++)
				{
					temporaryObject = annotationContainer.Children[idx];
					if (temporaryObject is AnnPolyRulerObject)
						((AnnPolyRulerObject)temporaryObject).MeasurementUnit = annotationMeasurementUnit;
				}
			}
		}

		/// <summary>
		/// The delete, clicked, changed and created annotation events share the locked-accessor and
		/// local-copy raise pattern used by _selectedSubCellChanged.
		/// </summary>
		EventHandler<MedicalViewerDeleteEventArgs> _deleteAnnotationHandler;
		private event EventHandler<MedicalViewerDeleteEventArgs> _deleteAnnotation
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _deleteAnnotationHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _deleteAnnotationHandler -= value; }
		}

		protected void raise__deleteAnnotation(object sender, MedicalViewerDeleteEventArgs e)
		{
			EventHandler<MedicalViewerDeleteEventArgs> handler = _deleteAnnotationHandler;
			if (handler != null)
				handler(sender, e);
		}

		EventHandler<MedicalViewerAnnotationClickedEventArgs> _annotationClickedHandler;
		private event EventHandler<MedicalViewerAnnotationClickedEventArgs> _annotationClicked
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _annotationClickedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _annotationClickedHandler -= value; }
		}

		protected void raise__annotationClicked(object sender, MedicalViewerAnnotationClickedEventArgs e)
		{
			EventHandler<MedicalViewerAnnotationClickedEventArgs> handler = _annotationClickedHandler;
			if (handler != null)
				handler(sender, e);
		}

		EventHandler<MedicalViewerAnnotationChangedEventArgs> _annotationChangedHandler;
		private event EventHandler<MedicalViewerAnnotationChangedEventArgs> _annotationChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _annotationChangedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _annotationChangedHandler -= value; }
		}

		protected void raise__annotationChanged(object sender, MedicalViewerAnnotationChangedEventArgs e)
		{
			EventHandler<MedicalViewerAnnotationChangedEventArgs> handler = _annotationChangedHandler;
			if (handler != null)
				handler(sender, e);
		}

		EventHandler<MedicalViewerAnnotationCreatedEventArgs> _annotationCreatedHandler;
		private event EventHandler<MedicalViewerAnnotationCreatedEventArgs> _annotationCreated
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _annotationCreatedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _annotationCreatedHandler -= value; }
		}

		protected void raise__annotationCreated(object sender, MedicalViewerAnnotationCreatedEventArgs e)
		{
			EventHandler<MedicalViewerAnnotationCreatedEventArgs> handler = _annotationCreatedHandler;
			if (handler != null)
				handler(sender, e);
		}

		/// <summary>
		/// This is the backing store for BuiltInTag, and BuiltInTagCallBack raises it directly.
		/// </summary>
		EventHandler<MedicalViewerBuiltInTagEventArgs> _builtInTagHandler;
		private event EventHandler<MedicalViewerBuiltInTagEventArgs> _builtInTag
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _builtInTagHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _builtInTagHandler -= value; }
		}

		protected void raise__builtInTag(object sender, MedicalViewerBuiltInTagEventArgs e)
		{
			EventHandler<MedicalViewerBuiltInTagEventArgs> handler = _builtInTagHandler;
			if (handler != null)
				handler(sender, e);
		}

		EventHandler<MedicalViewerProbeToolTextChangedEventArgs> _probeToolTextChangedHandler;
		private event EventHandler<MedicalViewerProbeToolTextChangedEventArgs> _probeToolTextChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _probeToolTextChangedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _probeToolTextChangedHandler -= value; }
		}

		protected void raise__probeToolTextChanged(object sender, MedicalViewerProbeToolTextChangedEventArgs e)
		{
			EventHandler<MedicalViewerProbeToolTextChangedEventArgs> handler = _probeToolTextChangedHandler;
			if (handler != null)
				handler(sender, e);
		}

		EventHandler<MedicalViewerDesignerCreatedEventArgs> _designerCreatedHandler;
		private event EventHandler<MedicalViewerDesignerCreatedEventArgs> _designerCreated
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _designerCreatedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _designerCreatedHandler -= value; }
		}

		protected void raise__designerCreated(object sender, MedicalViewerDesignerCreatedEventArgs e)
		{
			EventHandler<MedicalViewerDesignerCreatedEventArgs> handler = _designerCreatedHandler;
			if (handler != null)
				handler(sender, e);
		}

		EventHandler<MedicalViewerDrawingAnnotationsEventArgs> _startDrawingAnnotationHandler;
		private event EventHandler<MedicalViewerDrawingAnnotationsEventArgs> _startDrawingAnnotation
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _startDrawingAnnotationHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _startDrawingAnnotationHandler -= value; }
		}

		protected void raise__startDrawingAnnotation(object sender, MedicalViewerDrawingAnnotationsEventArgs e)
		{
			EventHandler<MedicalViewerDrawingAnnotationsEventArgs> handler = _startDrawingAnnotationHandler;
			if (handler != null)
				handler(sender, e);
		}

		/// <summary>
		/// Whether this delegate is null decides when CellDragDrop's add and remove hook or unhook
		/// DragDrop.
		/// </summary>
		EventHandler<MedicalViewerDragEventArgs> _cellDragDropHandler;
		private event EventHandler<MedicalViewerDragEventArgs> _cellDragDrop
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _cellDragDropHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _cellDragDropHandler -= value; }
		}

		protected void raise__cellDragDrop(object sender, MedicalViewerDragEventArgs e)
		{
			EventHandler<MedicalViewerDragEventArgs> handler = _cellDragDropHandler;
			if (handler != null)
				handler(sender, e);
		}

		/// <summary>
		/// Whether this delegate is null decides when CellDragOver's add and remove hook or unhook
		/// DragOver.
		/// </summary>
		EventHandler<MedicalViewerDragEventArgs> _cellDragOverHandler;
		private event EventHandler<MedicalViewerDragEventArgs> _cellDragOver
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _cellDragOverHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _cellDragOverHandler -= value; }
		}

		protected void raise__cellDragOver(object sender, MedicalViewerDragEventArgs e)
		{
			EventHandler<MedicalViewerDragEventArgs> handler = _cellDragOverHandler;
			if (handler != null)
				handler(sender, e);
		}

		/// <summary>
		/// SpyGlassStartedCallback raises this directly after it has cloned the bitmap.
		/// </summary>
		EventHandler<MedicalViewerSpyGlassStartedEventArgs> _spyGlassStartedHandler;
		private event EventHandler<MedicalViewerSpyGlassStartedEventArgs> _spyGlassStarted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _spyGlassStartedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _spyGlassStartedHandler -= value; }
		}

		protected void raise__spyGlassStarted(object sender, MedicalViewerSpyGlassStartedEventArgs e)
		{
			EventHandler<MedicalViewerSpyGlassStartedEventArgs> handler = _spyGlassStartedHandler;
			if (handler != null)
				handler(sender, e);
		}

		EventHandler<MedicalViewerChangingWindowLevelEventArgs> _changingWindowLevelHandler;
		private event EventHandler<MedicalViewerChangingWindowLevelEventArgs> _changingWindowLevel
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _changingWindowLevelHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _changingWindowLevelHandler -= value; }
		}

		protected void raise__changingWindowLevel(object sender, MedicalViewerChangingWindowLevelEventArgs e)
		{
			EventHandler<MedicalViewerChangingWindowLevelEventArgs> handler = _changingWindowLevelHandler;
			if (handler != null)
				handler(sender, e);
		}

		/// <summary>
		/// This is counted like the other events, but a remove that would take the count below zero
		/// sets it back to zero. The native window-level callback is cleared whenever the count
		/// ends at zero. For example, with one subscriber, two removes give a count of 0 and then
		/// -1, which is set back to 0, and the callback is cleared both times.
		/// </summary>
		public event EventHandler<MedicalViewerChangingWindowLevelEventArgs> ChangingWindowLevel
		{
			add
			{
				this._changingWindowLevel += value;
				this._changingWindowLevelSubClassed++;
			}
			remove
			{
				this._changingWindowLevel -= value;
				int subclassed = --this._changingWindowLevelSubClassed;
				if (subclassed < 0)
					this._changingWindowLevelSubClassed=0;

				if (this._changingWindowLevelSubClassed == 0)
				{
					IntPtr hwnd = this.Handle;

					NativeMethods.L_DispContainerSetChangingWindowLevelCallBack((HWND__*)hwnd.ToPointer(), 0, null);
				}
			}
		}

		public void raise_ChangingWindowLevel(object sender, MedicalViewerChangingWindowLevelEventArgs e)
		{
			this.raise__changingWindowLevel(sender, e);
		}

		EventHandler<MedicalViewerCustomAnnotationArgs> _customAnnotationDataRequestedHandler;
		private event EventHandler<MedicalViewerCustomAnnotationArgs> _customAnnotationDataRequested
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _customAnnotationDataRequestedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _customAnnotationDataRequestedHandler -= value; }
		}

		protected void raise__customAnnotationDataRequested(object sender, MedicalViewerCustomAnnotationArgs e)
		{
			EventHandler<MedicalViewerCustomAnnotationArgs> handler = _customAnnotationDataRequestedHandler;
			if (handler != null)
				handler(sender, e);
		}

		/// <summary>
		/// This keeps a subscriber count that is held at zero or above, like ChangingWindowLevel's,
		/// but it clears no native callback when the count reaches zero. Here the count is raised
		/// before the handler is added.
		/// </summary>
		public event EventHandler<MedicalViewerCustomAnnotationArgs> CustomAnnotationDataRequested
		{
			add
			{
				_customAnnotationDataRequestedSubClassed++;
				this._customAnnotationDataRequested += value;
			}
			remove
			{
				this._customAnnotationDataRequested -= value;
				int subclassed = --_customAnnotationDataRequestedSubClassed;
				if (subclassed < 0)
					_customAnnotationDataRequestedSubClassed = 0;
			}
		}

		public void raise_CustomAnnotationDataRequested(object sender, MedicalViewerCustomAnnotationArgs e)
		{
			this.raise__customAnnotationDataRequested(sender, e);
		}

		/// <summary>
		/// Each subcell's container is written into fileName as its own page, with subcell i going
		/// to page i + 1, through repeated AnnCodecs.Save calls on the same file. The method throws
		/// when there is no subcell list, and with zero subcells nothing is saved.
		/// </summary>
		public void SaveAnnotations(string fileName)
		{
			if (_subCells == null)
				throw (new Exception("Saving annotation is not supported using this class"));

			AnnCodecs codecs = new AnnCodecs();
			// All containers are gathered first and then saved in subcell order.
			AnnContainer[] containers = new AnnContainer[_subCells.Count];
			MedicalViewerSubCell subCell;

			for (int j = 0; j < _subCells.Count; j++)
			{
				subCell = _subCells[j];
				containers[j] = subCell._container;
			}

			if (_subCells.Count != 0)
			{
				for (int i = 0; i < _subCells.Count; i++)
				{
					int pageNumber = i + 1;//List is 0 based, file is 1 based
					codecs.Save(fileName, containers[i], AnnFormat.Annotations, pageNumber);
				}
			}
		}

		/// <summary>
		/// This loads annotations for all subcells by handing the file to SubCell_LoadAnnotations
		/// with the AllSubCells selector.
		/// </summary>
		public void LoadAnnotations(string fileName)
		{
			SubCell_LoadAnnotations(fileName, (int)MedicalViewerCurrentSubCell.AllSubCells, 1);
		}

		#endregion
	}
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

namespace Leadtools.MedicalViewer
{
	//------------------------------------------------------------------------------------------------
	//  The "MedicalViewerCollection<T>" is a replacement for the .NET List<T> class.
	//
	//  - Many .NET methods like "And(), Contains()" causes a lock on the object, and these programs must never allow
	//    a lock, so these methods are overriden here to not use any locks.
	[Serializable]
   public class MedicalViewerCollection<T> : global::System.Collections.Generic.IList<T>
	{
		// The following variable is used to allow certain operations, like the UndoRedoCommands to perform special task
		// for adding or removing objects, without raising the events
		[global::System.Reflection.Obfuscation(Exclude = true)]
		int _ignoreEventsCounter;

		// private data
		[global::System.Reflection.Obfuscation(Exclude = true)]
		List<T> _list;

		#region public events

		public event global::System.EventHandler<MedicalViewerCollectionEventArgs<T>> ItemAdded;
		/// <summary>
		/// The handler is read once per test and call, so a listener detaching on another thread
		/// between the null check and the call can still cause a NullReferenceException.
		/// </summary>
		protected void raise_ItemAdded(object value0, MedicalViewerCollectionEventArgs<T> value1) { if (ItemAdded != null) ItemAdded(value0, value1); }

		public event global::System.EventHandler<MedicalViewerCollectionEventArgs<T>> ItemRemoved;
		protected void raise_ItemRemoved(object value0, MedicalViewerCollectionEventArgs<T> value1) { if (ItemRemoved != null) ItemRemoved(value0, value1); }
		#endregion

		#region public Properties
		// The following properties are the same for .NET List<T>, so I just copied their XML documentation

		/// <summary>
		/// Gets or sets the element at the specified index.
		/// </summary>
		public virtual T this[int index]
		{
			get { return _list[index]; }
			set { _list[index] = value; }
		}

		/// <summary>
		/// Gets the number of elements actually contained in the List.
		/// </summary>
		/// <returns>The number of elements actually contained in the System.Collections.Generic.List structure.</returns>
		public virtual int Count
		{
			get { return _list.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether the List is read-only.
		/// </summary>
		/// <returns>true if the List is read-only; otherwise, false. In the .NET Framework, the default is false.</returns>
		public virtual bool IsReadOnly
		{
			get { return false; }
		}
		#endregion

		#region event raisers
		//---------------------------------------------------------------------------------------------
		void OnItemAdded(T item)
		{
			OnItemAdded(new MedicalViewerCollectionEventArgs<T>(item));
		}

		/// <summary>Raises the <see cref="ItemAdded"/> event, if any listeners attached to the event, and if <see cref="DisableEvents"/> method wasn't called.</summary>
		/// <remarks>This method raise the event after the item had already been added to the collection.</remarks>
		protected virtual void OnItemAdded(MedicalViewerCollectionEventArgs<T> e)
		{
			// A nonzero counter means at least one DisableEvents call is still unpaired; the item
			// is already in the list either way, only the notification is skipped.
			if (this._ignoreEventsCounter == 0)
			{
				raise_ItemAdded(this, e);
			}
		}
		//---------------------------------------------------------------------------------------------
		void OnItemRemoved(T item)
		{
			this.OnItemRemoved(new MedicalViewerCollectionEventArgs<T>(item));
		}

		/// <summary>Raises the <see cref="ItemRemoved"/> event, if any listeners attached to the event, and if <see cref="DisableEvents"/> method wasn't called.</summary>
		/// <remarks>This method raise the event after the item had already been removed the the collection.</remarks>
		protected virtual void OnItemRemoved(MedicalViewerCollectionEventArgs<T> e)
		{
			if (this._ignoreEventsCounter == 0)
			{
				raise_ItemRemoved(this, e);
			}
		}
		#endregion

		#region construction
		public MedicalViewerCollection()
		{
			this._list = new List<T>();
			_ignoreEventsCounter = 0;
		}
		#endregion

      #region EnableEvents/DisableEvents
		//---------------------------------------------------------------------------------------------
		// Disables ItemAdded/ItemRemoved events
		public void DisableEvents()
		{
			// Calls nest: two DisableEvents calls need two EnableEvents calls before events are
			// raised again.
			++_ignoreEventsCounter;
		}

		//---------------------------------------------------------------------------------------------
		// Enables ItemAdded/ItemRemove events, throw exception of more than 1 Release attempts
		public void EnableEvents()
		{
			int count = _ignoreEventsCounter;
			// An unpaired EnableEvents throws rather than letting the counter go negative, which
			// would keep events off for good.
			if (count <= 0)
			{
				throw new InvalidOperationException("EnableEvents is called without a pairing DisableEvents");
			}

			--count;
			_ignoreEventsCounter = count;
		}
		#endregion

		#region public methods that uses OnItemAdded() and OnItemRemoved()
		//---------------------------------------------------------------------------------------------
		public virtual int IndexOf(T item)
		{
			return _list.IndexOf(item);
		}
		//---------------------------------------------------------------------------------------------
		public virtual void Insert(int index, T item)
		{
			_list.Insert(index, item);
			// Raised only after the insert, so a handler sees the item already in the list at its
			// new index.
			OnItemAdded(new MedicalViewerCollectionEventArgs<T>(item));
		}
		//---------------------------------------------------------------------------------------------
		public virtual void RemoveAt(int index)
		{
			// The item is read before removal so the event can carry it; an out-of-range index
			// throws here and nothing is removed.
			T item = _list[index];

			_list.RemoveAt(index);
			OnItemRemoved(new MedicalViewerCollectionEventArgs<T>(item));
		}

		//---------------------------------------------------------------------------------------------
		public virtual void Add(T item)
		{
			_list.Add(item);
			OnItemAdded(new MedicalViewerCollectionEventArgs<T>(item));
		}
		//---------------------------------------------------------------------------------------------
		public virtual void Clear()
		{
			// Items are removed one at a time from the front so each one raises its own
			// ItemRemoved; an empty collection raises nothing.
			int count = this.Count;
			if (count > 0)
			{
				T item;
				do
				{
					// A handler that adds items during Clear keeps the loop running, since the
					// count is checked again after each removal.
					item = _list[0];

					_list.RemoveAt(0);
					OnItemRemoved(new MedicalViewerCollectionEventArgs<T>(item));

				} while (this.Count > 0);
			}
		}
		#endregion

		#region public methods without locking or usage of LockBlock()
		//---------------------------------------------------------------------------------------------
		public virtual bool Contains(T item)
		{
			return (this.IndexOf(item) != -1);
		}

		//---------------------------------------------------------------------------------------------
		public virtual void CopyTo(T[] array, int arrayIndex)
		{
			_list.CopyTo(array, arrayIndex);
		}

		//---------------------------------------------------------------------------------------------
		public virtual bool Remove(T item)
		{
			// With duplicates, only the first equal item is removed and one event is raised.
			if (IndexOf(item) != -1)
			{
				_list.Remove(item);
				OnItemRemoved(new MedicalViewerCollectionEventArgs<T>(item));
				return true;
			}
			return false;
		}
		//---------------------------------------------------------------------------------------------
		public virtual IEnumerator<T> GetEnumerator()
		{
			return new CollectionEnumerator(this);
		}
		#endregion
		#region Range and ordering methods

		public virtual void AddRange(ICollection<T> collection)
		{
			// A null collection is ignored; each item raises its own ItemAdded right after it is
			// appended.
			if (collection != null)
			{
				IEnumerator<T> enumerator = collection.GetEnumerator();
				if (enumerator.MoveNext())
				{
					do
					{
						T item = enumerator.Current;
						_list.Add(item);
						OnItemAdded(new MedicalViewerCollectionEventArgs<T>(item));
					} while (enumerator.MoveNext());
				}
			} // if collection is not null
		}

		//-----------------------------------------------------------------------
		public virtual void SendToBack(T item, bool last)
		{
			// The item is moved through Remove and Insert/Add, so it raises ItemRemoved and then
			// ItemAdded instead of a move notification.
			int curIndex = this.IndexOf(item);
			if (curIndex >= 0)
			{
				this.Remove(item);

				int nextPos;
				// After removal, curIndex + 1 places the item one step further back; for example,
				// in a list of 5, an item at index 1 is removed and reinserted at index 2.
				if (last)
					nextPos = this.Count;
				else
					nextPos = curIndex + 1;

				if (nextPos < this.Count)
					Insert(nextPos, item);
				else
					this.Add(item);
			}
		}

		//-----------------------------------------------------------------------
		public virtual void BringToFront(T item, bool first)
		{
			int curIndex = this.IndexOf(item);
			if (curIndex != -1)
			{
				if (curIndex <= this.Count - 1)
				{
					this.Remove(item);

					bool done = false;

					if (!first)
					{
						int next = curIndex - 1;
						// Stepping forward only happens when the new index is above 0; an item at
						// index 0 or 1 goes to the front, as with first = true.
						if (next > 0)
						{
							if (next < this.Count)
							{
								Insert(next, item);
								done = true;
							}
						}
					}

					if (!done)
					{
						Insert(0, item);
					}
				}
			}
		}
		#endregion
		#region internal methods
		//---------------------------------------------------------------------------------------------
		object GetElement(int i)
		{
			// The index wraps with the modulo, so when the list shrinks during enumeration a stale
			// index reads an earlier item instead of throwing; an empty list divides by zero.
			return _list[i % _list.Count];
		}
		//---------------------------------------------------------------------------------------------
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return new MedicalViewerCollection<T>.CollectionEnumerator(this);
		}
		#endregion

		#region Inner Class CollectionEnumerator : System.Collections.Generic.IEnumerator<T>
		private class CollectionEnumerator : System.Collections.Generic.IEnumerator<T>
		{
			MedicalViewerCollection<T> _collection;
			// The index of the next element to be returned by MoveNext(), or -1 at the end of the list
			int _index;
			object _current;
			T _currentT;

			#region public Properties
			//-----------------------------------------------------------------------
			object System.Collections.IEnumerator.Current
			{
				get
				{
					// The inner list itself serves as the "no current item" marker because no
					// element can be that reference.
					if (_current == _collection._list) // HACK: _collection._list is just a place holder that really means "nothing"
					{
						if (_index == 0) // Current is invoked at BOF (beginning of the file), but MoveNext is not called before
						{
							throw new InvalidOperationException();
						}
						else // Current is invoked at EOF, but MoveNext is not called anymore after returning false
						{
							throw new InvalidOperationException();
						}
					}
					return _current;
				}
			}

			//-----------------------------------------------------------------------
			/// <summary>Gets the element in the collection at the current position of the enumerator.</summary>
			/// <returns>The element in the collection at the current position of the enumerator.</returns>
			public virtual T Current
			{
				get
				{
					if (_current == _collection._list) // HACK: _collection._list is just a place holder that really means "nothing"
					{
						if (_index == 0) // Current is invoked at BOF (beginning of the file), but MoveNext is not called before
						{
							throw new InvalidOperationException();
						}
						else // Current is invoked at EOF, but MoveNext is not called anymore after returning false
						{
							throw new InvalidOperationException();
						}
					}
					return _currentT;
				}
			}
			#endregion
			//-----------------------------------------------------------------------
			public CollectionEnumerator(MedicalViewerCollection<T> collection)
			{
				this._collection = collection;
				// An empty collection starts at -1, so the first MoveNext returns false.
				this._current = collection._list;
				int i = 0;
				if (this._collection.Count <= 0)
				{
					// ~0 is -1, which marks the end of the list.
					i = ~i;
				}
				this._index = i;
			}

			//-----------------------------------------------------------------------
			public virtual bool MoveNext()
			{
				bool moved;
				int i = this._index;
				if (i < 0)
				{ // at EOF
					this._current = this._collection._list;
					moved = false;
				}
				else
				{ // within the collection
					this._current = this._collection.GetElement(i);
					// The element is fetched again with a cast; both fields always hold the same
					// item.
					this._currentT = ((T)(this._collection.GetElement(this._index)));
					this._index++;
					// Count is read on every step, so items added during enumeration are visited
					// if they come before the end is reached, and removed items end it sooner.
					if (this._index >= this._collection.Count)
					{ // reaches the end of the collection, so should return false next time
						this._index = -1;
					}
					moved = true;
				}
				return moved;
			}

			//-----------------------------------------------------------------------
			public virtual void Reset()
			{
				int i = -1;
				if (this._collection.Count != 0)
				{
					// ~(-1) is 0, so a non-empty collection starts again at the first element.
					i = ~i;
				}
				this._index = i;
				this._current = this._collection._list;
			}

			//-----------------------------------------------------------------------
			protected virtual void Dispose(bool disposing)
			{
			}

			#region IDisposable Members
			//-----------------------------------------------------------------------
			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}
			#endregion
		}
		#endregion
	}

	[DefaultMember("Item")]
	public class MedicalViewerPlaneCutLinesCollection<T> : MedicalViewerCollection<MedicalViewerPlaneCutLine>
		where T : MedicalViewerPlaneCutLine
	{
		internal int Index;
		/// <summary>
		/// Set while a native cut line has already been removed so the override below skips the
		/// native cleanup and only the managed list changes.
		/// </summary>
		internal bool _removeObjectOnly;
		internal bool _alreadyCreatedInAPI;
		internal IntPtr hContainer;
		internal MedicalViewerCell _parent;

		internal void SetCellsCollectionParent(MedicalViewerCell parent)
		{
			this._parent = parent;
		}

		protected override unsafe void OnItemRemoved(MedicalViewerCollectionEventArgs<MedicalViewerPlaneCutLine> e)
		{
			if(!_removeObjectOnly)
			{
				MedicalViewerPlaneCutLine item = e.Item;
				// The removal uses Index, which RemoveAt and Remove set; Clear sets it to 0, since
				// it removes the first item each time.
				NativeMethods.L_DispContainerRemoveCutPlaneLines((global::HWND__*)this._parent.Handle.ToPointer(),this.Index,0);
				MedicalViewerCell source =	item._derivativeCell.GeneratorCell;
				// Cut-plane data on the generator is disposed only when it has no single or double
				// cut lines left and automatic deletion is on.
				if (source != null  && source.ReferenceLine.DoubleCutLines.Count ==0 && source.ReferenceLine.CutLines.Count ==0 && source.AutoCutLineDataDelete)
					source.DisposeCutPlanesData();

				item._derivativeCell.CleanDerivativeInformation();
			}
			base.OnItemRemoved( e );
		}

		internal unsafe void RemoveCutlineOnly(int index)
		{
			if ( NativeMethods.L_DispContainerRemoveCutPlaneLines((global::HWND__*)this._parent.Handle.ToPointer(),index,0) < 0)
				throw new Exception("Error deleting a cutplane. Contact Brightvale");
			else
			{
				_removeObjectOnly = true;
				// The native line at index is removed first; the flag keeps OnItemRemoved from
				// removing it a second time.
				base.Remove (this[index]);
				_removeObjectOnly = false;
			}
		}

		//this.Index variable should be initialized for methods : RemoveAt, OnItemRemoved 

		//--------------------------------------------------------
		public override unsafe void Add(MedicalViewerPlaneCutLine item)
		{
			int potentialNumberOfHandles = NativeMethods.GetPotentialNumberOfHandles((global::HWND__*)this._parent.Handle.ToPointer());
			// Adding a cut plane is refused up front if the window cannot get enough USER objects
			// for it.
			if (NativeMethods.IsThereEnoughUserObjects((global::HWND__*)this._parent.Handle.ToPointer(), potentialNumberOfHandles) == 0)
			{
				throw new Exception("Not enough USER Objects available to create a cut-plane");
			}
			MedicalViewerCell derivativeCell = item._derivativeCell;
			if (derivativeCell != null)
			{
				// The derivative cell is linked back to the owning cell before the item is added
				// and ItemAdded fires.
				derivativeCell.DerivativeSource = _parent;
				base.Add(item);
				item.JoinCell(_parent, derivativeCell, 0, item.Color);
			}
			else
				throw new Exception("you must assign two cells in the MedicalViewerPlaneCutLine class constructor");
		}

		public override void Insert(int index, MedicalViewerPlaneCutLine item)
		{
			// Positions must match the native container's order, which only grows at the end.
			throw new Exception("Cut plane collection doesn't support insert");
		}

		public override void RemoveAt(int index)
		{
			// Index must be set before the base removal, since OnItemRemoved reads it to find the
			// native line.
			this.Index = index;
			base.RemoveAt(index);
		}

		public override void Clear()
		{
			this.Index = 0;
			base.Clear();
		}

		public override bool Remove(MedicalViewerPlaneCutLine item)
		{
			this.Index = this.IndexOf(item);
			return base.Remove(item);
		}

	}

	public class MedicalViewerDoublePlaneCutLine : MedicalViewerReferenceLine
	{
		Color _firstColor;
		Color _secondColor;

		internal MedicalViewerCell _firstDerivativeCell;
		internal MedicalViewerCell _secondDerivativeCell;

		public MedicalViewerDoublePlaneCutLine(MedicalViewerCell firstDerivativeCell, MedicalViewerCell secondDerivativeCell)
		{
			this._firstDerivativeCell = firstDerivativeCell;
			this._secondDerivativeCell = secondDerivativeCell;
		}
		public MedicalViewerDoublePlaneCutLine(Point2D point1, Point2D point2)
			: base(point1, point2)
		{
			// Both lines default to yellow, which matches the reference line default.
			this._firstColor = System.Drawing.Color.FromArgb(0xff, 0xff, 0);
			this._secondColor = System.Drawing.Color.FromArgb(0xff, 0xff, 0);
		}
		public MedicalViewerDoublePlaneCutLine()
		{
			this._firstColor = System.Drawing.Color.FromArgb(0xff, 0xff, 0);
			this._secondColor = System.Drawing.Color.FromArgb(0xff, 0xff, 0);
		}

		#region public properties
		public Color FirstLineColor
		{
			get
			{
				// With a parent cell, the getter reads the color from the derivative cell's
				// reference line and overwrites the stored value.
				if (this._parentCell != null)
				{
					this._firstColor = this._firstDerivativeCell.ReferenceLine.Color;
				}
				return this._firstColor;
			}
			set
			{
				this._firstColor = value;
				// As the second color, the first one is pushed to the cell once there is a parent
				// cell.
				if (this._parentCell != null)
				{
					this._firstDerivativeCell.ReferenceLine.Color = this._firstColor;
				}
			}
		}

		//--------------------------------------------------------------
		public Color SecondLineColor
		{
			get
			{
				if (this._parentCell != null)
				{
					this._secondColor = this._secondDerivativeCell.ReferenceLine.Color;
				}
				return this._secondColor;
			}
			set
			{
				this._secondColor = value;
				if (this._parentCell != null)
				{
					this._secondDerivativeCell.ReferenceLine.Color = this._secondColor;
				}
			}
		}

		public MedicalViewerCell FirstDerivativeCell { get { return this._firstDerivativeCell; } internal set { this._firstDerivativeCell = value; } }
		public MedicalViewerCell SecondDerivativeCell { get { return this._secondDerivativeCell; } internal set { this._secondDerivativeCell = value; } }
		#endregion

		public unsafe double FirstSliceThickness
		{
			set
			{
				global::HWND__* h;
				MedicalViewerCell parentCell = this._parentCell;
				// Thickness is sent only for cut-plane lines attached to a cell; otherwise the
				// value is dropped, since there is no getter.
				if (parentCell != null && this._type == MedicalViewerReferenceLineType.Cut)
				{
					int GeneratorIndexInAPI;
					int index;
					h = (global::HWND__*)parentCell.Handle.ToPointer();
					index = this._parentCell.ReferenceLine.DoubleCutLines.IndexOf(this);
					// The third argument picks line 1 of the double cut plane;
					// SecondSliceThickness passes 2.
					GeneratorIndexInAPI = NativeMethods.GetGeneratorIndexInAPI(h, index, 1,0 );
					NativeMethods.L_SetReferenceLineThickness(h, GeneratorIndexInAPI, value);
				}
			}

		}
		public unsafe double SecondSliceThickness
		{
			set
			{
				global::HWND__* h;
				MedicalViewerCell parentCell = this._parentCell;
				if (parentCell != null && this._type == MedicalViewerReferenceLineType.Cut)
				{
					int GeneratorIndexInAPI;
					int index;
					h = (global::HWND__*)parentCell.Handle.ToPointer();
					index = this._parentCell.ReferenceLine.DoubleCutLines.IndexOf(this);
					GeneratorIndexInAPI = NativeMethods.GetGeneratorIndexInAPI(h, index, 2,0 );
					NativeMethods.L_SetReferenceLineThickness(h, GeneratorIndexInAPI, value);

				}

			}

		}
	}


  /// <summary>
  /// This class is implemenation of the MedicalViewerDoublePlaneCutLine colleciton objects
  /// </summary>
  [DefaultMember("Item")]
  public class MedicalViewerDoublePlaneCutLinesCollection<T> : MedicalViewerCollection<MedicalViewerDoublePlaneCutLine>
    where T : MedicalViewerDoublePlaneCutLine
  {
    internal int Index;
    internal bool _alreadyCreatedInAPI;
    internal IntPtr hContainer;
    internal MedicalViewerCell _parent;
    internal bool _removeObjectOnly;

    internal void SetCellsCollectionParent(MedicalViewerCell parent)
    {
      this._parent = parent;
    }

    //--------------------------------------------
    public override unsafe void Add(MedicalViewerDoublePlaneCutLine item)
    {
       int potentialNumberOfHandles = NativeMethods.GetPotentialNumberOfHandles((global::HWND__*)this._parent.Handle.ToPointer());
       // A double cut plane makes two lines, so twice the handle count is checked.
       if (NativeMethods.IsThereEnoughUserObjects((global::HWND__*)this._parent.Handle.ToPointer(), potentialNumberOfHandles << 1) == 0)
        {
            throw new Exception("Not enough USER Objects available to create a double cut-plane");
        }
		  if (item._firstDerivativeCell != null && item._secondDerivativeCell != null)
		  {
			  item._firstDerivativeCell.DerivativeSource = this._parent;
			  item._secondDerivativeCell.DerivativeSource = this._parent;
			  base.Add(item);
			  Color secondColor = item.SecondLineColor;
			  item.JoinCell(this._parent, item._firstDerivativeCell, 1, item.FirstLineColor);
			  item.JoinCell(this._parent, item._secondDerivativeCell, 2, secondColor);
		  }
		  else
			  throw new Exception("you must assign two cells in the MedicalViewerDoublePlaneCutLine class constructor");
    }
    //--------------------------------------------
    public override void Insert(int index, MedicalViewerDoublePlaneCutLine item)
    {
      throw new Exception("Double Cut line collection doesn't support insert");
    }

    protected override unsafe void OnItemRemoved(MedicalViewerCollectionEventArgs<MedicalViewerDoublePlaneCutLine> e)
    {
      if (!this._removeObjectOnly)
      {
        MedicalViewerDoublePlaneCutLine doublePlane = e.Item;
        // Native lines 1 and 2 both come from the same Index, so Index must already hold the
        // removed item's position.
        NativeMethods.L_DispContainerRemoveCutPlaneLines((global::HWND__*)_parent.Handle.ToPointer(), this.Index, 1);
        // The generator is read before CleanDerivativeInformation runs on the first derivative
        // cell.
        MedicalViewerCell cell = doublePlane.FirstDerivativeCell.GeneratorCell;
        doublePlane.FirstDerivativeCell.CleanDerivativeInformation();
        NativeMethods.L_DispContainerRemoveCutPlaneLines((global::HWND__*)_parent.Handle.ToPointer(), this.Index, 2);
        doublePlane.SecondDerivativeCell.CleanDerivativeInformation();
        if (cell != null && cell.ReferenceLine.DoubleCutLines.Count == 0 && cell.ReferenceLine.CutLines.Count == 0 && cell.AutoCutLineDataDelete)
        {
          cell.DisposeCutPlanesData();
        }
        this._parent.Invalidate();
      }
      base.OnItemRemoved(e);
    }

    //------------------------------------------------
    // this.Index variable should be initialized for methods : RemoveAt, OnItemRemoved 
    public override void RemoveAt(int index)
    {
      this.Index = index;
      base.RemoveAt(index);
    }

    internal unsafe void AdvancedRemoveAt(int index, bool bFirst)
    {
      int itemIndex;
      int secondItemIndex;

      // Each native removal returns the viewer cell index to drop, or -1 when there is none.
      itemIndex = NativeMethods.L_DispContainerRemoveCutPlaneLines((global::HWND__*)this._parent.Handle.ToPointer(), index, 1);
      if (itemIndex != -1)
      {
        this._parent.ParentViewer.Controls.RemoveAt(itemIndex);
        NativeMethods.L_DispContainerRemoveCell(this._parent._parentViewer.hContainer.ToPointer(), itemIndex, 0);
        // Only one of the two derivative cells is also removed from the viewer's Cells list,
        // chosen by bFirst; the other keeps its managed entry.
        if (!bFirst)
        {
          this._parent.ParentViewer.Cells.RemoveAtWithoutOnItemRemoved(itemIndex);
        }
      }
      secondItemIndex = NativeMethods.L_DispContainerRemoveCutPlaneLines((global::HWND__*)this._parent.Handle.ToPointer(), index, 0);
      if (secondItemIndex != -1)
      {
        this._parent.ParentViewer.Controls.RemoveAt(secondItemIndex);
        NativeMethods.L_DispContainerRemoveCell(this._parent._parentViewer.hContainer.ToPointer(), secondItemIndex, 0);
        if (bFirst)
        {
          this._parent.ParentViewer.Cells.RemoveAtWithoutOnItemRemoved(secondItemIndex);
        }
      }

      // The native lines are already gone, so the managed removal skips OnItemRemoved cleanup.
      this._removeObjectOnly = true;
      base.RemoveAt(index);
      this._removeObjectOnly = false;
      this.Index = 0;
    }

    //--------------------------------------------------
    public override bool Remove(MedicalViewerDoublePlaneCutLine item)
    {
      int index = this.IndexOf(item);
      if (index == -1)
      {
        base.Remove(item);
      }
      // Index is set before the base call so OnItemRemoved can address the native lines.
      this.Index = index;
      return base.Remove(item);
    }
  }
}

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


using LeadAnnCodecs = Leadtools.Annotations.Engine.AnnCodecs;
using LeadAnnContainer = Leadtools.Annotations.Engine.AnnContainer;
using LeadAnnCodecsFormat = Leadtools.Annotations.Engine.AnnFormat;

namespace Leadtools.MedicalViewer
{
    /// <summary>
    /// Contains the collection of cells and gives access to others properties: rows,
    /// columns, background color, synchronization and splitters properties
    /// </summary>
    public partial class MedicalViewer : Control
    {
      #region Fields

      private unsafe MedicalViewerThunk* _thunk;
      internal IntPtr                    hContainer; // HWND container window
      private event EventHandler<MedicalViewerSelectedCellsChangedEventArgs> _selectedCellsChanged;
      private int                        _selectedCellsChangedSubClassed;    // Indicates if the value of this event is been subscribed or not --> to be unsubscribed
      internal MedicalViewerSplitterCollection<MedicalViewerSplitter> _rowSplitters;
      internal MedicalViewerSplitterCollection<MedicalViewerSplitter> _columnSplitters;
      private bool                       _gridMode;                    // Indicates if were in Grid mode
      private MedicalViewerLayoutOptions _layoutOptions;               // Viewer Layout options

      private event EventHandler<EventArgs> _viewerScroll;
      private int                        _viewerScrollSubclassed;      // Indicates if the value of this event is been subscribed or not --> to be unsubscribed
      private event EventHandler<MedicalViewerDeleteEventArgs> _deleteCell;
      private bool                       _showSelectedReferenceLine;
      private bool                       _lowMemoryUsageEnabled;
      private bool                       alignScrollBarToLeft;        // Indicates if align scroll is left or not

      // Drop
      private event EventHandler<MedicalViewerDragEventArgs>          _viewerDragDrop;
      private int                        _viewerDragDropSubClassed;
      private event EventHandler<MedicalViewerDragEventArgs>          _viewerDragOver;
      private int                        _viewerDragOverSubClassed;

      #endregion Fields

      #region Constructors

      #region Private Members

      // Sorts the cells by priority and restacks their windows in that order.
      internal static unsafe void SortByPriority(MedicalViewerCellCollection<MedicalViewerBaseCell> cells)
      {
         // The cells are copied into a plain list so sorting does not reorder the viewer's own
         // collection.
         List<MedicalViewerBaseCell> list = new List<MedicalViewerBaseCell>();
         for (int i = 0; i < cells.Count; i++)
            list.Add(cells[i]);

         if (list.Count > 0)
         {
            // After the sort, each cell is placed in the z-order directly behind the one before
            // it, so the stacking follows the sorted order.
            list.Sort(new IndexCompare());
            for (int i = 0; i < list.Count; i++)
            {
               MedicalViewerBaseCell current = list[i];
               // The first cell has no predecessor and keeps its current z-position; with one cell
               // nothing is restacked.
               int index = i - 1;
               if (index >= 0)
               {
                  MedicalViewerBaseCell previous = list[index];
                  // SWP_NOSIZE and SWP_NOMOVE limit the call to z-order, leaving size and position
                  // untouched.
                  NativeMethods.SetWindowPos((HWND__*)current.Handle.ToPointer(), (HWND__*)previous.Handle.ToPointer(), 0, 0, 0, 0, PrivateSWP.SWP_NOSIZE | PrivateSWP.SWP_NOMOVE);
               }
            }
         }
      }
      #endregion

      /// <summary>
      /// Create an instance of MedicalViewer, and specifies if the Viewer is in Grid or Explode Mode.
      /// </summary>
      /// <param name="gridmode">Specifies if the Viewer is in Grid or Explode Mode</param>
      public MedicalViewer(bool gridmode)
      {
         // Grid or explode mode is fixed here; SaveLayout and LoadLayout throw
         // InvalidOperationException while GridMode is true, so only a viewer built with false can
         // use layouts.
         _gridMode = gridmode;
         this.InitializeProperties(1, 1);
         // Reading Handle forces the native container window to be created inside the constructor,
         // so hContainer-based calls made right after construction have a window to act on.
         IntPtr handle = Handle;
      }

      /// <summary>
      /// Create an instance of MedicalViewer and initilize by this value the count of Rows and Columns.
      /// </summary>
      /// <param name="rows">The count of rows.</param>
      /// <param name="columns">The count of columns.</param>
      public MedicalViewer(int rows, int columns)
      {
         _gridMode = true;
         this.InitializeProperties(rows, columns);
         // Reading Handle forces the native container window to be created before the constructor
         // returns.
         IntPtr handle = Handle;
      }

      /// <summary>
      /// Create an instance of MedicalViewer; set the Rows and Columns cout by 1.
      /// </summary>
      public MedicalViewer()
      {
         _gridMode = true;
         this.InitializeProperties(1, 1);
         // Reading Handle forces the native container window to be created before the constructor
         // returns.
         IntPtr handle = Handle;
      }
      #endregion Constructors

      // The only construction work: the collections and defaults the viewer holds, the container
      // handle of its window, and the viewer callbacks registered with the engine through the
      // thunk record that carries the viewer as user data.
      private unsafe void InitializeProperties(int rows, int columns)
      {
         _rows = rows;
         _columns = columns;
         _emptyCellBackgroundColor = Color.Black;
         _defaultCursor = Cursors.Default;
         _resizeVerticalCursor = Cursors.HSplit;
         _resizeHorizontalCursor = Cursors.VSplit;
         _resizeBoth = Cursors.SizeAll;
         _layoutOptions = new MedicalViewerLayoutOptions();
         _cells = new MedicalViewerCellCollection<MedicalViewerBaseCell>();
         _rowSplitters = new MedicalViewerSplitterCollection<MedicalViewerSplitter>(this, true);
         _columnSplitters = new MedicalViewerSplitterCollection<MedicalViewerSplitter>(this, false);

         hContainer = (IntPtr)NativeMethods.L_IntDispContainerGetHandle((HWND__*)Handle.ToPointer());
         _cells.SetCellsCollectionParent(this);
         AdjustRows(rows);
         AdjustColumns(columns);

         _thunk = NativeMethods.MedicalViewerThunk_Wrap((MedicalViewerThunk*)NativeMethods.@new((uint)sizeof(MedicalViewerThunk)), this);
         NativeMethods.L_DispContainerSetCallBack(hContainer.ToPointer(), nameof(NativeMethods.MedicalViewer_ViewerScrollCallBack), (delegate*<void*, int, void*, int>)&NativeMethods.MedicalViewer_ViewerScrollCallBack, _thunk);
         NativeMethods.L_DispContainerSetCallBack(hContainer.ToPointer(), nameof(NativeMethods.MedicalViewer_SelectedCellsChangedCallBack), (delegate*<int, int*, int, void*, int>)&NativeMethods.MedicalViewer_SelectedCellsChangedCallBack, _thunk);
         NativeMethods.L_DispContainerSetCallBack(hContainer.ToPointer(), nameof(NativeMethods.MedicalViewer_GenericCallBack), (delegate*<void*, uint, void*, int>)&NativeMethods.MedicalViewer_GenericCallBack, _thunk);
      }

      // The engine forgets the viewer callbacks and the thunk lets the viewer go.
      private unsafe void ReleaseCallBackInstances(MedicalViewerThunk* thunk)
      {
         NativeMethods.L_DispContainerSetCallBack(hContainer.ToPointer(), nameof(NativeMethods.MedicalViewer_ViewerScrollCallBack), null, null);
         NativeMethods.L_DispContainerSetCallBack(hContainer.ToPointer(), nameof(NativeMethods.MedicalViewer_SelectedCellsChangedCallBack), null, null);
         NativeMethods.L_DispContainerSetCallBack(hContainer.ToPointer(), nameof(NativeMethods.MedicalViewer_GenericCallBack), null, null);
         NativeMethods.MedicalViewerThunk_Destroy(thunk);
      }

      #region Public Methods
      /// <summary>
      /// Release the object.
      /// </summary>
      private void FreeObject()
      {
         FreeNativeObject();
      }

      #region Load/Save
      private unsafe void FreeNativeObject()
      {
         // The pointer is copied and the field cleared after deletion, so a second call (Dispose
         // followed by finalization) finds null and does nothing.
         MedicalViewerThunk* thunk = _thunk;
         if (thunk != null)
         {
            // Callback instances are released before the thunk is deleted, while the thunk they
            // hang from still exists.
            ReleaseCallBackInstances(thunk);
            NativeMethods.delete(thunk);
            _thunk = null;
         }
      }

      /// <summary>
      /// Save the current layout settings to a stream.
      /// </summary>
      /// <param name="stream">The destination stream for the layout settings.</param>
      public void SaveLayout(Stream stream)
      {
         if (stream == null)
            throw new ArgumentNullException();

         // Layouts describe free-positioned explode-mode cells; grid mode has no per-cell layout
         // to save.
         if (GridMode)
            throw new InvalidOperationException();

         XmlDocument doc = new XmlDocument();

         // Write init document
         string strInit = "";
         XmlNode docNode = doc.CreateNode(XmlNodeType.XmlDeclaration, strInit, strInit);
         doc.AppendChild(docNode);

         // Create the root tree
         XmlElement root = doc.CreateElement("MVLAYOUT");
         doc.AppendChild(root);

         // Create cells tag
         XmlElement cells = doc.CreateElement("cells");
         root.AppendChild(cells);

         // Create cell tag
         for (int i = 0; i < _cells.Count; i++)
         {
            // Create cell tag 
            XmlElement cell = doc.CreateElement("cell");

            // Create Rows and Columns Attributes
            XmlAttribute rows = doc.CreateAttribute("rows");
            XmlAttribute columns = doc.CreateAttribute("columns");

            // Create position tag
            XmlElement position = doc.CreateElement("position");

            // Create lefttop tag
            XmlElement lefttop = doc.CreateElement("lefttop");
            // Create rightbottom tag
            XmlElement rightbottom = doc.CreateElement("rightbottom");

            // Create x and y attributes for lefttop
            XmlAttribute lefttopx = doc.CreateAttribute("x");
            XmlAttribute lefttopy = doc.CreateAttribute("y");

            // Create x and y attributes for rightbottom
            XmlAttribute rightbottomx = doc.CreateAttribute("x");
            XmlAttribute rightbottomy = doc.CreateAttribute("y");

            // An exact type check is used, so a subclass of MedicalViewerMultiCell is written as 1
            // x 1 rather than with its own rows and columns.
            if (_cells[i].GetType() == typeof(MedicalViewerMultiCell))
            {
               rows.Value = Convert.ToString(((MedicalViewerMultiCell)_cells[i]).Rows);
               columns.Value = Convert.ToString(((MedicalViewerMultiCell)_cells[i]).Columns);
            }
            else
            {
               rows.Value = Convert.ToString(1);
               columns.Value = Convert.ToString(1);
            }

            // Append rows and columns attributes to cell tag
            cell.Attributes.Append(rows);
            cell.Attributes.Append(columns);

            // Fill position values
            MedicalViewerLayoutPosition layoutposition = _cells[i].LayoutPosition;

            // Coordinates are written with the current culture's ToString, and LoadLayout reads
            // them back with Convert.ToSingle under the current culture; a file saved under one
            // decimal separator may not load under another.
            lefttopx.Value = layoutposition.LeftTop.X.ToString();
            lefttopy.Value = layoutposition.LeftTop.Y.ToString();

            // Append attributes to lifttop tag
            lefttop.Attributes.Append(lefttopx);
            lefttop.Attributes.Append(lefttopy);

            // Append lefttop to position tag
            position.AppendChild(lefttop);

            rightbottomx.Value = layoutposition.RightBottom.X.ToString();
            rightbottomy.Value = layoutposition.RightBottom.Y.ToString();

            // Append attributes to rightbottom tag
            rightbottom.Attributes.Append(rightbottomx);
            rightbottom.Attributes.Append(rightbottomy);

            // Append rightbottom to position tag
            position.AppendChild(rightbottom);

            // Append position to cell
            cell.AppendChild(position);

            // Append cell to cells tag
            cells.AppendChild(cell);
         }

         // Save xml layout
         doc.Save(stream);
      }

      /// <summary>
      /// Load the specified stream, you must ensure the position of the stream.
      /// </summary>
      /// <param name="stream">Specifies the source stream for the layout settings to be loaded from.</param>
      public void LoadLayout(Stream stream)
      {
         if (stream == null)
            throw new ArgumentNullException();

         // Same rule as SaveLayout: layouts can only be loaded when not in grid mode.
         if (GridMode)
            throw new InvalidOperationException();

         XmlDocument documentLayout = new XmlDocument();

         // Clear Current viewer
         Cells.Clear();

         // Load Document
         documentLayout.Load(stream);

         // Check if the file is Leadtools layout file
         if (documentLayout.SelectSingleNode("MVLAYOUT/cells") == null)
            throw new ArgumentException("Can't find cells tag");

         // Get Cells
         XmlNodeList listCellNodes = documentLayout.GetElementsByTagName("cell");

         for (int i = 0; i < listCellNodes.Count; i++)
         {
            // Get Position tag
            XmlNode nodePosition = listCellNodes[i].SelectSingleNode("position");
            // A cell without a position element is skipped entirely rather than added with a
            // default position.
            if (nodePosition != null)
            {
               // Get lefttop
               XmlNode nodeLeftTop = nodePosition.SelectSingleNode("lefttop");

               MedicalViewerLayoutPosition layoutPosition = new MedicalViewerLayoutPosition();

               // Setting the position
               if (nodeLeftTop != null)
               {
                  // A lefttop or rightbottom element missing its x or y attribute makes the
                  // indexer return null and this line throws NullReferenceException.
                  layoutPosition.LeftTop = new PointF(Convert.ToSingle(nodeLeftTop.Attributes["x"].Value), Convert.ToSingle(nodeLeftTop.Attributes["y"].Value));
               }

               XmlNode nodeRightBottom = nodePosition.SelectSingleNode("rightbottom");

               if (nodeRightBottom != null)
               {
                  layoutPosition.RightBottom = new PointF(Convert.ToSingle(nodeRightBottom.Attributes["x"].Value), Convert.ToSingle(nodeRightBottom.Attributes["y"].Value));
               }

               // Create a MedicalViewerMultiCell
               MedicalViewerBaseCell cell = new MedicalViewerMultiCell((RasterImage)null);

               // Set layout Position
               cell.LayoutPosition = layoutPosition;

               // Set Fit image to cell
               cell.FitImageToCell = true;

               // Append cell
               _cells.Add(cell);
            }
         }
      }
      #endregion // Load/Save

      /// <summary>
      /// Redraws the control and causes the client area to be invalidated.
      /// </summary>
      public void Invalidate()
      {
         // Refresh cells
         if (_cells != null)
         {
            // Only the cells are invalidated; the container itself is not.
            foreach (MedicalViewerBaseCell cell in _cells)
               cell.Invalidate();
         }
      }

      /// <summary>
      /// Invalidates every cell contained in this viewer then forces it to repaint.
      /// </summary>
      public override void Refresh()
      {
         // Refresh cells
         if (_cells != null)
         {
            foreach (MedicalViewerBaseCell cell in _cells)
            {
               cell.Invalidate();
               // Only MedicalViewerCell instances have a view to update; other base cells are just
               // invalidated.
               if (cell is MedicalViewerCell)
                  ((MedicalViewerCell)cell).UpdateView();
            }
         }
      }

      /// <summary>
      /// Search for the first element that's selected, making allow available to do a 
      /// multi selection because it's an index, so by constructing index unconditionally
      /// will change the current element.
      /// </summary>
      /// <returns>Return the index of the first selected cell, if notting select a 
      /// cell in viewer it'll return 0 by default and select it</returns>
      private unsafe int SearchForFirstSelected()
      {
         // With no selected cell, or no cells at all, the result is 0 just as when the first cell
         // is selected.
         int returnvalue = 0;
         bool IsSelected = false;
         // The count comes from the native container while the cells are indexed in _cells, so
         // both must hold the same number of cells.
         int cellCount = NativeMethods.L_DispContainerGetCellCount(hContainer.ToPointer(), ReturnedMapFlags.DONTMAP);
         for (int cellIndex = 0; ((cellIndex < cellCount) && (IsSelected == false)); cellIndex++)
         {
            if (NativeMethods.L_DispContainerIsCellSelected((HWND__*)this._cells[cellIndex].Handle.ToPointer(), ReturnedMapFlags.DONTMAP) != 0)
               IsSelected = true;
            else
               returnvalue++;
         }

         if (IsSelected)
            return returnvalue;
         else
            return 0;
      }

      /// <summary>
      /// Handels the add event
      /// </summary>
      private void MedicalViewer_ItemAdded(object sender, MedicalViewerCollectionEventArgs<MedicalViewerBaseCell> e)
      {
         _cells.AttachToParent(this, e.Item);
      }

      /// <summary>
      /// Handels the remove event
      /// </summary>
      /// <param name="sender">Sender object</param>
      /// <param name="e">Event arguments</param>
      private void MedicalViewer_ItemRemoved(object sender, MedicalViewerCollectionEventArgs<MedicalViewerBaseCell> e)
      {
         _cells.DeAttachFromParent(e.Item);
      }

      /// <summary>
      /// Raises the CreateControl event.
      /// </summary>
      protected override void OnCreateControl()
      {         
         base.OnCreateControl();
      }

      /// <summary>
      /// Gets the creation parameters of the container window.
      /// </summary>
      protected override CreateParams CreateParams
      {
         get
         {
            const int WS_CLIPCHILDREN = 0x02000000;

            CreateParams createParams = base.CreateParams;
            // The class name is replaced only once, so a repeated read does not reset the style
            // and bounds again.
            if (createParams.ClassName != "LEADCONTAINER32")
            {
               createParams.ClassName = "LEADCONTAINER32";
               // WS_CLIPCHILDREN keeps the container from painting over the child cell windows.
               createParams.Style = createParams.Style | WS_CLIPCHILDREN;
               createParams.X = 0;
               createParams.Y = 0;
               createParams.Height = 100;
               createParams.Width = 100;
            }
            return createParams;
         }
      }

      /// <summary>
      /// IsInputKey
      /// </summary>
      /// <param name="keyData">One of the System.Windows.Forms.Keys values.</param>
      protected override bool IsInputKey(Keys keyData)
      {
         try
         {
            // Left, Up, Right and Down are consecutive key codes, so this range check claims
            // exactly the four arrow keys as input keys, letting them reach the control instead of
            // moving focus; a modifier bit pushes the value out of range.
            if  (((int)(keyData) >= (int)Keys.Left) && ((int)(keyData) <= (int)Keys.Down))
               return true;

            return base.IsInputKey(keyData);
         }
         finally
         {
         }
      }

      /// <summary>
      /// OnSizeChanged
      /// </summary>
      /// <param name="e">A System.EventArgs that contains the event data.</param>
      protected override void OnSizeChanged(EventArgs e)
      {
         try
         {
            base.OnSizeChanged(e);
         }
         finally
         {
         }
      }

      /// <summary>
      /// Processes the Microsoft Windows messages.
      /// </summary>
      /// <param name="m">The Windows System.Windows.Forms.Message to process.</param>
      protected override unsafe void WndProc(ref Message m)
      {
         const int WM_DESTROY = 0x0002;
         const int WM_USER = 0x400;
         const int CONTAINERMSG_DELETECELL = WM_USER + 8;
         const int CONTAINERMSG_ADDCELL = WM_USER + 9;
         const int CONTAINERMSG_SELECT = WM_USER + 10;

      switch (m.Msg)
      {
         case CONTAINERMSG_DELETECELL:
         {
            MedicalViewerBaseCell baseCell = null;

            // Find the cell that owns this handle
            for (int i = 0; i < _cells.Count; i++)
            {
               // LParam carries the window handle of the cell to delete; a handle not in _cells is
               // ignored.
               if (_cells[i].Handle == m.LParam)
               {
                  baseCell = _cells[i];
                  break;
               }
            }

            if (baseCell != null)
               _cells.Remove(baseCell);
         }
         break;
         case CONTAINERMSG_ADDCELL:
         {
            // WParam points to a native rectangle whose left/top and right/bottom become the new
            // cell's layout corners.
            _ANNRECT* annRect = (_ANNRECT*)m.WParam.ToPointer();

            // Create a MedicalViewerMultiCell
            MedicalViewerBaseCell cell = new MedicalViewerMultiCell();

            // Setting the layout position
            cell.LayoutPosition.LeftTop = new System.Drawing.PointF(Convert.ToSingle(annRect->left), Convert.ToSingle(annRect->top));
            cell.LayoutPosition.RightBottom = new System.Drawing.PointF(Convert.ToSingle(annRect->right), Convert.ToSingle(annRect->bottom));
            cell.FitImageToCell = true;

            Cells.Add(cell);
            int[] cellSelected = new int[1];
            // The new cell's index is reported as the only selected cell.
            cellSelected[0] = Cells.IndexOf(cell);

            // Raise the SelectedCellsChanged event
            raise_SelectedCellsChanged(this, new MedicalViewerSelectedCellsChangedEventArgs(Cells.IndexOf(cell), cellSelected));

         } break;

         // If cell that's selected
         case CONTAINERMSG_SELECT:
         {   
            MedicalViewerBaseCell baseCell = null;

            // A zero LParam names no cell, so the message is ignored.
            if (m.LParam != IntPtr.Zero)
            {
               for (int currentIndex = 0; currentIndex < _cells.Count; currentIndex++)
               {
                  if (_cells[currentIndex].Handle == m.LParam)
                  {
                     baseCell = _cells[currentIndex];
                     break;
                  }
               }
               if (baseCell != null)
               {                  
                  // Only a WParam of exactly 1 selects; any other value deselects.
                  baseCell.Selected = m.WParam == (IntPtr)1;
                  int[] cellSelected = new int[1];
                  cellSelected[0] = this.Cells.IndexOf(baseCell);

                  // Raise the SelectedCellsChanged event
                  raise_SelectedCellsChanged(this, new MedicalViewerSelectedCellsChangedEventArgs(Cells.IndexOf(baseCell), cellSelected));
               }
            }
         }
         break;
      }

      // On WM_DESTROY every cell is removed and disposed before the base handles the message;
      // removing index 0 each time keeps the loop valid while the collection shrinks.
      if ((m.Msg == WM_DESTROY) && (Cells.Count > 0))
      {
         while (Cells.Count > 0)
         {
            MedicalViewerBaseCell currentCell = Cells[0];
            Cells.RemoveAt(0);
            PrivateUtilities.CallDispose(currentCell);
         }
      }

      // The base handler runs for every message, including those handled above.
      base.WndProc(ref m);
    }
      #endregion // Public Methods

      #region Private Methods

      // Handle all of the Medical Viewer related messages for this container.
      internal unsafe int ViewerScrollCallBack(void* hCon, int nCurPos, void* pViewerScrollUserData)
      {
         EventArgs eventArgs = new EventArgs();
         raise_ViewerScroll(this, eventArgs);
         return 1;
      }
      /// <summary>
      /// The native index is used directly on _cells, so both collections must stay in the same
      /// order.
      /// </summary>
      internal unsafe int RemoveCellCallBack(int nCellIndex, void* pUserData)
      {
         _cells.RemoveAt(nCellIndex);
         return 1;
      }
      internal unsafe int SelectedCellsChangedCallBack(int cellIndex, int* selectedCellsArray, int nCount, void* pUserData)
      {
         // The native array is copied into managed memory because the pointer is only valid during
         // the callback.
         int[] selectedCells = new int[nCount];
         for (int i = 0; i < nCount; i++)
            selectedCells[i] = selectedCellsArray[i];

         MedicalViewerSelectedCellsChangedEventArgs eventArgs = new MedicalViewerSelectedCellsChangedEventArgs(cellIndex, selectedCells);
         raise_SelectedCellsChanged(this, eventArgs);
         return 1;
      }

      internal unsafe int GenericCallBack(void* Struct, UInt32 uFlags, void* pUserData)
      {
         // A flag of 1 makes the splitter collections follow the current row and column counts.
         if (uFlags == 1u)
         {
            AdjustRows(Rows);
            AdjustColumns(Columns);
         }

         return 1;
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// Indicates that the cells should be unloaded during scrolling to conserve memory
      /// </summary>
      public unsafe bool LowMemoryUsageEnabled
      {
         get
         {
            return _lowMemoryUsageEnabled;
         }
         set
         {
            _lowMemoryUsageEnabled = value;
            // The native container updates all cells so the new memory-usage mode takes effect
            // immediately.
            NativeMethods.APIUpdateAllCells(hContainer.ToPointer(), value ? 1 : 0);
         }
      }

      /// <summary>
      /// Indicates that the scroll bar for the cells should be aligned to the left.
      /// </summary>
      [Category("Misc"),
      Description("Align Cell Scroll to Left")]
      public unsafe bool AlignScrollBarToLeft
      {
         get
         {
            return (_alignScrollBarToLeft);
         }
         set
         {
            _alignScrollBarToLeft = value;
            NativeMethods.L_DispContainerSetViewerScrollAlignLeft(hContainer.ToPointer(), value ? 1 : 0);
         }
      }

      /// <summary>
      /// Save the annotations to file.
      /// Only cells that's selected. it will be saved if you set the selected parameter to true.
      /// </summary>
      /// <param name="fileName">The destination file for the annotation data.</param>
      /// <param name="selected">Specifies if the selected cells should be saved only.</param>
      public void SaveAnnotations(string fileName, bool selected)
      {
         int subCellsCount;
         MedicalViewerCell cell;

         // Create the codec
         LeadAnnCodecs codecs = new LeadAnnCodecs();
         // Containers are gathered in cell order and then sub-cell order; that order fixes their
         // page numbers in the file.
         List<LeadAnnContainer> containerTable = new List<LeadAnnContainer>();

         // Append all contaners to container table
         for (int mvindex = 0; mvindex < Cells.Count; mvindex++)
         {
            // The cast throws InvalidCastException if any cell is not a MedicalViewerCell, even
            // when selected is true and that cell is not selected.
            cell = (MedicalViewerCell)_cells[mvindex];

            // Check if the cell is selected if user decide to pass selected cells only
            if (selected == false || cell.Selected )
            {
               // Now we check for sub cells
               for (subCellsCount = 0; subCellsCount < cell.SubCells.Count; subCellsCount++)
               {
                  containerTable.Add(cell.SubCells[subCellsCount].AnnotationContainer);
               }
            }
         }

         LeadAnnContainer[] containers = containerTable.ToArray();
         int saveFileIndex;
         for (saveFileIndex = 0; saveFileIndex < containers.Length; saveFileIndex++)
         {
            // Pages are 1-based: the first container is page 1, so three containers write pages 1,
            // 2 and 3 of the same file.
            int page = saveFileIndex + 1;
            codecs.Save(fileName, containers[saveFileIndex], LeadAnnCodecsFormat.Xml, page);            
         }
      }

      #region Burn Tag

      /// <summary>
      /// Burn a tag in specific position of the image, in the given row and given alignment using the specified font.
      /// </summary>
      /// <param name="image">implementation image must be provided, otherwise an System.ArgumentNullException shall be thrown</param>
      /// <param name="row">the tag's row number, if the row doesn't exist, System.ArgumentOutOfRangeException shall be thrown</param>
      /// <param name="alignment">one of the alignment provided by the enum MedicalViewerTagAlignment</param>
      /// <param name="text">the burned text Unicode string</param>
      /// <param name="font">Specifies The Font object to use for the text.</param>
      public static void BurnTag(RasterImage image, int row, MedicalViewerTagAlignment alignment, string text, System.Drawing.Font font)
      {
         // Assign the default width and height of the font
         int height = 0;
         // A height and width of 0 are passed on to the full overload as the defaults.
         int width = 0;

         // Pass the interop
         BurnTag(image, row, alignment, text, font, height, width);
      }

      /// <summary>
      /// Burn a tag in specific position of the image, in the given row and given alignment using Microsoft Sans Serif font.
      /// </summary>
      /// <param name="image">implementation image must be provided, otherwise an System.ArgumentNullException shall be thrown</param>
      /// <param name="row">the tag's row number, if the row doesn't exist, System.ArgumentOutOfRangeException shall be thrown</param>
      /// <param name="alignment">one of the alignment provided by the enum MedicalViewerTagAlignment</param>
      /// <param name="text">the burned text Unicode string</param>
      public static void BurnTag(RasterImage image, int row, MedicalViewerTagAlignment alignment, string text)
      {
         // Assign the default width and height of the font
         int height = 0;
         // A null font and a height and width of 0 are passed on to the full overload as the
         // defaults.
         int width = 0;
         // Pass the interop
         BurnTag(image, row, alignment, text, null, height, width);
      }

      /// <summary>
      /// Burns the text into the current page of the image as a tag in the given row and
      /// alignment. A null font uses Microsoft Sans Serif; a height and width of 0 keep the font's
      /// own size.
      /// </summary>
      private static unsafe void BurnTag(RasterImage image, int row, MedicalViewerTagAlignment alignment, string text, System.Drawing.Font font, int height, int width)
      {
         if (image == null)
            throw new ArgumentNullException("image");
         if (row < 0)
            throw new ArgumentOutOfRangeException("row");

         _BITMAPHANDLE bitmap;
         PrivateUtilities.GetBitmapHandle(&bitmap, image, image.Page);
         char* pText = PrivateUtilities.StringToCharArray(text);
         char* pFontName = PrivateUtilities.StringToCharArray(font == null ? "Microsoft Sans Serif" : font.FontFamily.Name);
         int ret = NativeMethods.L_DispContainerBurnTag(&bitmap, (uint)row, (uint)alignment, pText, pFontName, font == null ? 0 : NativeMethods.FontStyleToFlags(font.Style),
                                                  font == null ? 8.25f : font.Size, height, width, 0, 0);
         Marshal.FreeCoTaskMem(new IntPtr(pText));
         Marshal.FreeCoTaskMem(new IntPtr(pFontName));
         PrivateUtilities.CheckTheReturnValueForErrors(ret);
      }

      #endregion

      #region query methods
      /// <summary>
      /// This method will do re-initialization for the medical viewer appearance on Theme changed
      /// </summary>
      public unsafe void ThemeChanged()
      {
         if (_gridMode)
            NativeMethods.TopLeftGridThemeChanged((HWND__*)Handle.ToPointer());
         else
            NativeMethods.TopLeftExplodeThemeChanged((HWND__*)Handle.ToPointer());
      }

      /// <summary>
      /// Releases the resources used by the viewer.
      /// </summary>
      protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
         // Both paths free the native thunk; the managed path goes through FreeObject, and
         // base.Dispose runs in a finally so it happens even if freeing throws.
         if (disposing)
         {
            try
            {
               FreeObject();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               FreeNativeObject();
            }
            finally
            {
               base.Dispose(false);
            }
         }
      }
      #endregion query methods

      #region Container Object Messages

      #region Remove Cell

      #region private members
      #region The event
      /// <summary>
      /// The event is fired before removing the cell from the viewer
      /// </summary>
      public event EventHandler<MedicalViewerDeleteEventArgs> DeleteCell
      {
         #region Add / Remove
         add
         {
            this._deleteCell += value;
         }
         remove
         {
            this._deleteCell -= value;
         }
         #endregion Add / Remove

      }
      #endregion The event
      #endregion private members

      #region Protected Methods

      /// <summary>
      /// Raises the DeleteCell events.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">>An System.EventArgs  that contains the event data.</param>
      /// <remarks>
      /// Raising an event invokes the event handler through a delegate.
      /// </remarks>
      public void raise_DeleteCell(object sender, MedicalViewerDeleteEventArgs e)
      {
         EventHandler<MedicalViewerDeleteEventArgs> handler = _deleteCell;
         if (handler != null)
            handler(sender, e);
      }
      #endregion Protected Methods

      #endregion Remove Cell

      #region Selection Changed

      #region The Event
      /// <summary>
      /// Occurs every time the selection changes between cells
      /// </summary>
      public unsafe event EventHandler<MedicalViewerSelectedCellsChangedEventArgs> SelectedCellsChanged
      {
         #region Add / Remove
         add
         {
            this._selectedCellsChanged += value;
            // The counter tracks how many handlers are attached so the native callback is cleared
            // only when the last one leaves.
            _selectedCellsChangedSubClassed++;
         }
         remove
         {
            this._selectedCellsChanged -= value;
            // Unlike ViewerScroll, this counter is not clamped, so removing a handler that was
            // never added drives it below zero and the native callback is then never cleared.
            if (--_selectedCellsChangedSubClassed == 0)
            {
               NativeMethods.L_DispContainerSetSelectedCellsCallBack(hContainer.ToPointer(), null, 0);
            }
         }
         #endregion Add / Remove
      }
      #endregion The Event

      #region Protected Methods
      /// <summary>
      /// Raises the SelectedCellsChanged events.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">>An System.EventArgs  that contains the event data.</param>
      /// <remarks>
      /// Raising an event invokes the event handler through a delegate.
      /// </remarks>
      public void raise_SelectedCellsChanged(object sender, MedicalViewerSelectedCellsChangedEventArgs e)
      {
         EventHandler<MedicalViewerSelectedCellsChangedEventArgs> handler = _selectedCellsChanged;
         if (handler != null)
            handler(sender, e);
      }
      #endregion Protected Methods
      #endregion Selection Changed

      #region Viewer Scroll

      #region Public Methods

      /// <summary>
      /// The event is fired when the viewer is scrolled
      /// </summary>
      /// <remarks>
      /// Raising an event invokes the event handler through a delegate.
      /// </remarks>
      public unsafe event EventHandler<EventArgs> ViewerScroll
      {
         #region Add / Remove
         add
         {
            this._viewerScroll += value;
            _viewerScrollSubclassed++;
         }
         remove
         {
            this._viewerScroll -= value;
            // The count is clamped at zero so extra removals cannot make it negative and skip
            // clearing the native callback.
            if (--this._viewerScrollSubclassed < 0)
               _viewerScrollSubclassed = 0;

            if (_viewerScrollSubclassed == 0)
            {
               NativeMethods.L_DispContainerSetScrollCallBack(hContainer.ToPointer(), null, 0);
            }

         }
         #endregion Add / Remove
      }
      #endregion Private Members

      #region Protected Methods
      /// <summary>
      /// Raises the ViewerScroll events.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">>An System.EventArgs  that contains the event data.</param>
      /// <remarks>
      /// Raising an event invokes the event handler through a delegate.
      /// </remarks>
      public void raise_ViewerScroll(object sender, EventArgs e)
      {
         EventHandler<EventArgs> handler = _viewerScroll;
         if (handler != null)
            handler(sender, e);
      }
      #endregion Protected Methods
      #endregion Public Methods

      #endregion Container Object Messages

      #region Helper Methods

      [return: MarshalAs(UnmanagedType.U1)]
      internal bool CellOverlaps(MedicalViewerBaseCell cell)
      {
         int i = 0;
         while (i < _cells.Count)
         {
            MedicalViewerBaseCell other = _cells[i];
            if (cell != other)
            {
               MedicalViewerLayoutPosition otherPos = other.LayoutPosition;
               MedicalViewerLayoutPosition thisPos = cell.LayoutPosition;

               // Both tests are ordinary interval-overlap checks, with the top above the bottom.
               if (!((otherPos.LeftTop.X >= thisPos.RightBottom.X) || (thisPos.LeftTop.X >= otherPos.RightBottom.X)) && !((otherPos.LeftTop.Y >= thisPos.RightBottom.Y) || (thisPos.LeftTop.Y >= otherPos.RightBottom.Y)))
                  return true;
            }
            i++;
         }
         return false;
      }

      #endregion Helper Methods

      #region Other Container Messages
      #region Begin/End Update
      /// <summary>
      /// Starts the process of updating the viewer.
      /// </summary>
      public unsafe void BeginUpdate()
      {
         try
         {
            PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerBeginUpdate((HWND__*)Handle.ToPointer(), ReturnedMapFlags.DONTMAP));
         }
         finally
         {
         }
      }
      /// <summary>
      /// Ends the process of updating the viewer.
      /// </summary>
      public unsafe void EndUpdate()
      {
         try
         {
            PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerEndUpdate((HWND__*)Handle.ToPointer(), ReturnedMapFlags.DONTMAP));
         }
         finally
         {
         }
      }
      #endregion Begin/End Update

      /// <summary>
      /// Gets/sets the first visible row.
      /// </summary>
      [Browsable(false)]
      public unsafe int VisibleRow
      {
         set
         {
            try
            {
               // The native call comes first; CheckTheReturnValueForErrors is given its result
               // before the cached value is updated, so a failed call leaves _visibleRow
               // unchanged.
               PrivateUtilities.CheckTheReturnValueForErrors(NativeMethods.L_DispContainerSetFirstVisibleRow(hContainer.ToPointer(), (uint)value, ReturnedMapFlags.DONTMAP));
               _visibleRow = value;
            }
            finally
            {
            }
         }
      }

      /// <summary>
      /// Property setting and getting the Medical Viewer Cell Collection.
      /// </summary>
      [Browsable(false)]
      public MedicalViewerCellCollection<MedicalViewerBaseCell> Cells
      {
         get
         {
            return _cells;
         }
      }

      /// <summary>
      /// Gets/Sets the background color.
      /// </summary>
      public override Color BackColor
      {
         get
         {
            try
            {
               return _emptyCellBackgroundColor;
            }
            finally
            {
            }
         }
      }

      /// <summary>
      /// Gets/sets whether the viewer will allow multiple selections.
      /// </summary>
      [Category("Misc")]
      [Description("Allow multiple selection")]
      public unsafe bool AllowMultipleSelection
      {
         get
         {
            return _allowMultipleSelection;
         }
         set
         {
            _allowMultipleSelection = value;
            NativeMethods.SetAllowMultipleSelection(hContainer.ToPointer(), value ? 1 : 0);
         }
      }


      /// <summary>
      /// Gets the LayoutOptions property containing misc layout configurations
      /// </summary>
      [Category("Layout")]
      [Description("Controls viewer layout options")]

      public MedicalViewerLayoutOptions LayoutOptions
      {
         get
         {
            return _layoutOptions;
         }
      }

      /// <summary>
      /// Gets the cursor that is displayed when the mouse pointer is over the Medical Viewer controls
      /// </summary>
      public override Cursor Cursor
      {
         get
         {
            return _defaultCursor;
         }
      }

      /// <summary>
      /// Gets/sets the Horizontal splitters resize cursor
      /// </summary>
      [Category("Appearance")]
      [Description("The cursor that appears when the pointer moves over one of the horizontal splitters")]
      public Cursor ResizeVerticalCursor
      {
         get
         {
            try
            {
               return _resizeVerticalCursor;
            }
            finally
            {
            }
         }
      }
      /// <summary>
      /// Gets/sets the Vertical splitters resize cursor
      /// </summary>
      [Category("Appearance")]
      [Description("The cursor that appears when the pointer moves over one of the vertical splitters")]
      public Cursor ResizeHorizontalCursor
      {
         get
         {
            try
            {
               return _resizeHorizontalCursor;
            }
            finally
            {
            }
         }
      }
      /// <summary>
      /// Gets/sets the intersection cursor
      /// </summary>
      [Category("Appearance")]
      [Description("The cursor that appears when the pointer moves over the intersection between the horizontal and the vertical splitter")]
      public Cursor ResizeBoth
      {
         get
         {
            try
            {
               return _resizeBoth;
            }
            finally
            {
            }
         }
      }

      /// <summary>
      /// Gets/sets whether the medical viewer will show extra splitters at the right and at the bottom of the viewer
      /// </summary>
      [Category("Splitters")]
      [Description("Show the splitters at the right and the bottom of the viewer to allow changing the layout automatically")]
      public bool UseExtraSplitters
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return _useExtraSplitters;
         }
      }
      /// <summary>
      /// Gets/sets the synchronization type of the viewer
      /// </summary>
      [Browsable(false)]
      public unsafe MedicalViewerSynchronizationType SynchronizationType
      {
          get
          {
              return _synchronizationType;
          }
          set
          {
              _synchronizationType = value;
              NativeMethods.SetSynchronizationFlag(hContainer.ToPointer(), (uint)value);
          }
      }

      /// <summary>
      /// Gets the number of rows of the grid.
      /// </summary>
      internal int Rows
      {
         get { return _rows; }
      }

      /// <summary>
      /// Gets the number of columns of the grid.
      /// </summary>
      internal int Columns
      {
         get { return _columns; }
      }

      /// <summary>
      /// Indicates whether the viewer is in grid mode (true) or explode mode (false).
      /// </summary>
      [Browsable(false)]
      internal bool GridMode
      {
         get { return _gridMode; }
      }

      // Reads the positions of the splitters back from the container.
      private unsafe void FillSplittersValues(MedicalViewerSplitterCollection<MedicalViewerSplitter> list)
      {
         if (list.Count == 0)
            return;
         double[] positions = new double[list.Count];
         fixed (double* pPositions = positions)
            NativeMethods.L_DispContainerFillSplitterArray(hContainer.ToPointer(), pPositions, list.Horizontal ? 1 : 0, list.Count);
         for (int i = 0; i < list.Count; i++)
            list[i]._splitterPosition = positions[i];
      }

      /// <summary>
      /// Adjust the Rows
      /// </summary>
      /// <param name="newRowCount">New row count</param>
      private void AdjustRows(int newRowCount)
      {
         AdjustList(_rowSplitters, newRowCount);
         FillSplittersValues(_rowSplitters);
      }
      /// <summary>
      /// Adjust the Cloumns
      /// </summary>
      /// <param name="newColumnCount">New column count</param>
      private void AdjustColumns(int newColumnCount)
      {
         AdjustList(_columnSplitters, newColumnCount);
         FillSplittersValues(_columnSplitters);
      }
      /// <summary>
      /// Adjust the list
      /// </summary>
      /// <param name="list">list</param>
      /// <param name="newRowCount">new Row</param>
      private void AdjustList(MedicalViewerSplitterCollection<MedicalViewerSplitter> list, int newRowCount)
      {
         // N rows or columns need N - 1 splitters between them: 3 rows give 2 splitters, and 1 row
         // gives none.
         int desiredCount = newRowCount - 1;
         int currentCount = list.Count;
         if (currentCount != desiredCount)
         {
            // Extra splitters are removed from the end, so the leading splitters keep their
            // positions.
            if (currentCount > desiredCount)
               list.RemoveRange(desiredCount, currentCount - desiredCount);
            else
               list.AddRange(desiredCount - currentCount);
         }
      }

      /// <summary>
      /// Gets the rows array to get their size.
      /// </summary>
      [Category("Splitters")]
      [Description("The vertical splitter position")]
      public MedicalViewerSplitterCollection<MedicalViewerSplitter> RowSplitters
      {
         get { return _rowSplitters; }
      }

      /// <summary>
      /// Gets the columns array to get their size.
      /// </summary>
      [Category("Splitters")]
      [Description("The horizontal splitter position")]
      public MedicalViewerSplitterCollection<MedicalViewerSplitter> ColumnSplitters
      {
         get { return _columnSplitters; }
      }
      /// <summary>
      /// Gets/sets whether the reference line is shown only for selected cells
      /// </summary>
      [Category("Misc")]
      [Description("Show the reference line of the cell only if it's selected")]
      public unsafe bool ShowSelectedReferenceLine
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return _showSelectedReferenceLine;
         }
         set
         {
            _showSelectedReferenceLine = value;
            NativeMethods.L_SetShowReferenceLineForSelectedCellsOnly(hContainer.ToPointer(), value ? 1 : 0);
         }
      }
      #endregion Other Container Messages

      #region Drop
      internal void OnViewerDragDrop(object sender, DragEventArgs args)
      {

         MedicalViewerDragEventArgs e = GetViewerArgs(sender, args);

         raise_ViewerDragDrop(sender, e);
      }

      internal void OnViewerDragOver(object sender, DragEventArgs args)
      {
         MedicalViewerDragEventArgs e = GetViewerArgs(sender, args);

         raise_ViewerDragOver(sender, e);
         // The effect a handler chose is the one the drag shows.
         args.Effect = e.Effect;
      }

      /// <summary>
      /// Return the cell
      /// </summary>
      private MedicalViewerBaseCell GetCell(int X, int Y)
      {
         Point point = new Point(X, Y);
         // X and Y are screen coordinates, as in DragEventArgs, and are converted to client
         // coordinates before testing cell bounds.
         Point PointInClient = this.PointToClient(point);
         for (int i = 0; i < Cells.Count; i++)
         {
            // Hidden cells are skipped; the first visible cell whose bounds contain the point
            // wins.
            if (Cells[i].Visible)
            {
               if (Cells[i].Bounds.Contains(PointInClient))
                  return Cells[i];
            }
         }

         return null;
      }
      /// <summary>
      /// Builds the drag event arguments for the cell under the pointer
      /// </summary>
      private unsafe MedicalViewerDragEventArgs GetViewerArgs(object sender, DragEventArgs args)
      {
         // Get the cell
         MedicalViewerBaseCell medicalviewerCell;
         // -1 for both cell index and sub-cell means no cell lies under the pointer.
         int cellIndex = -1;
         int subCell = -1;
         medicalviewerCell = this.GetCell(args.X, args.Y);
         if (medicalviewerCell != null)
         {
            cellIndex = Cells.IndexOf(medicalviewerCell);
            Point pointInCell = medicalviewerCell.PointToClient(new Point(args.X, args.Y));
            subCell = NativeMethods.GetSubCell((HWND__*)medicalviewerCell.Handle.ToPointer(), pointInCell.X, pointInCell.Y);
         }
         // Create the event
         return new MedicalViewerDragEventArgs(medicalviewerCell, cellIndex, subCell, args.Data, args.KeyState, args.X, args.Y, args.AllowedEffect, args.Effect);
      }
      #region Viewer Drop
      #region private members
      #region The Event

      /// <summary>
      /// The event will be raised when the user will drop something from a cell
      /// </summary>
      public event EventHandler<MedicalViewerDragEventArgs> ViewerDragDrop
      {
         #region Add / Remove

         add
         {
            // DragDrop is handled once, from the first subscriber to the last.
            if (this._viewerDragDrop == null)
               this.DragDrop += new DragEventHandler(this.OnViewerDragDrop);
            this._viewerDragDrop += value;
         }
         remove
         {
            this._viewerDragDrop -= value;
            if (this._viewerDragDrop == null)
               this.DragDrop -= new DragEventHandler(this.OnViewerDragDrop);
         }
         #endregion

      }
      #endregion The Event
      #endregion private members

      #region Protected Methods

      /// <summary>
      /// Raises the DragDrop events.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">>An MedicalViewerDragEventArgs  that contains the event data.</param>
      /// <remarks>
      /// Raising an event invokes the event handler through a delegate.
      /// </remarks>
      public void raise_ViewerDragDrop(Object sender, MedicalViewerDragEventArgs e)
      {
         EventHandler<MedicalViewerDragEventArgs> handler = _viewerDragDrop;
         if (handler != null)
            handler(sender, e);
      }

      #endregion Protected Methods
      #endregion Viewer Drop

      #region Viewer Drop Over
      #region private members
      #region The Event

      /// <summary>
      /// The event will be raised when the user will Over something from a cell
      /// </summary>
      public event EventHandler<MedicalViewerDragEventArgs> ViewerDragOver
      {
         #region Add / Remove

         add
         {
            // DragOver is handled once, from the first subscriber to the last, as in
            // ViewerDragDrop.
            if (this._viewerDragOver == null)
               this.DragOver += new DragEventHandler(this.OnViewerDragOver);
            this._viewerDragOver += value;
         }
         remove
         {
            this._viewerDragOver -= value;
            if (this._viewerDragOver == null)
               this.DragOver -= new DragEventHandler(this.OnViewerDragOver);
         }
         #endregion

      }
      #endregion The Event
      #endregion private members

      #region Protected Methods

      /// <summary>
      /// Raises the DragOver events.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">>An MedicalViewerDragEventArgs  that contains the event data.</param>
      /// <remarks>
      /// Raising an event invokes the event handler through a delegate.
      /// </remarks>
      public void raise_ViewerDragOver(Object sender, MedicalViewerDragEventArgs e)
      {
         EventHandler<MedicalViewerDragEventArgs> handler = _viewerDragOver;
         if (handler != null)
            handler(sender, e);
      }

      #endregion Protected Methods
      #endregion Viewer Drop Over

      #endregion Drop

      #region Exploded
      /// <summary>
      /// Gets/Sets the exploded flag.
      /// </summary>
      [Browsable(false)]
      public unsafe bool Exploded
      {
          [return: MarshalAs(UnmanagedType.U1)]

         get 
         { 
            return _exploded; 
         }

         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            if (_exploded != value)
            {
               // The cached flag changes only when the native call returns 1, so a failed explode
               // leaves the property unchanged.
               if (NativeMethods.L_DispContainerExplodeViewer(hContainer.ToPointer(), value ? 1 : 0, ReturnedMapFlags.DONTMAP) == 1)
                  _exploded = value;
            }
         }
      }

      /// <summary>
      /// Gets/Sets if the viewer will do full exploding.
      /// </summary>
      [Browsable(false)]
      public unsafe bool FullExplode
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get 
         { 
            return _fullExplode; 
         }

         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            if (_fullExplode != value)
            {
               // The cached flag changes only when the native call returns 1.
               if (NativeMethods.L_DispContainerSetFullExploded(hContainer.ToPointer(), value ? 1 : 0, ReturnedMapFlags.DONTMAP) == 1)
                  _fullExplode = value;
            }
         }
      }
      #endregion End Exploded

      #endregion // Public Methods

      #region Private Fields
      private bool               _exploded;
      private int                _cellCount;                      // Cell count
      private int                _visibleRow;                     // Visible row MedicalViewer.VisibleRow
      private MedicalViewerCellCollection<MedicalViewerBaseCell> _cells;         // Cells collection holding any MedicalViewerBaseCell
      private int                _rows;                           // The number of rows
      private int                _columns;                        // The number of columns.
      private Color              _emptyCellBackgroundColor;       // The background color for all cells.
      private bool               _fullExplode;
      private Cursor             _resizeVerticalCursor;       // Resize Vertical Cursor
      private Cursor             _resizeHorizontalCursor;       // Resize Horizontal Cursor
      private Cursor             _resizeBoth;               // Resize both
      internal Cursor            _defaultCursor;              // Current cursor
      private MedicalViewerSynchronizationType _synchronizationType;     // Current synchronization type
      private bool _useExtraSplitters;
      private Color              _splitterColor;
      private bool               _autoScroll;
      private MedicalViewerSplitterStyle _splitterStyle;
      private bool _customSplitterColor;
      private bool _cellMaintenance;
      private bool _allowMultipleSelection;
      private bool _alignScrollBarToLeft;
      #endregion Private Fields
   }
}

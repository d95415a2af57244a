using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using AlraVia.Cafe;
using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.CopyPaste;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Icons;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Options;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Win32;

namespace AlraVia.Cafe.Views
{
    #region Class CafeListView
    /// <summary>
    /// The CafeListView is a generic ListView.
    /// </summary>
    public class CafeListView : ListView, IViewContainer
    {
        // ======================================================================
        // Event Handling Fields
        // ======================================================================
        private EventHandler displayChanged;
        private EventHandler titleChanged;
        private CafeListViewUpdateHandler updateHandler;

        // ======================================================================
        // Class Data Members
        // ======================================================================
        ArrayList currentSelectedItems = new ArrayList();
        private const int IMAGE_WIDTH = 16;
        private const int TEXT_TO_ARROW_GAP = 15;
        private const int ARROW_WIDTH = 12;
        private const int BUFFER_SIZE = 1024;

        private AlraVia.Cafe.Actions.ActionCollection actions;
        protected bool displayed;
        private bool active;
        private bool valid;

        // ======================================================================
        // Fields
        // ======================================================================
        protected string title;       // The title of the View
        protected IView parent;                    // view container that displays the view
        protected IController controller;
        protected ViewCollection children;
        protected ViewDescriptor descriptor;
        protected CafeImageList cafeImageList;
        protected bool isSortable;
        private bool selectionChanged;
        private bool inHandleSelectionChangedEvent;
        private bool dragDropStarted;
        private int sortedColumn = -1;
        private SortOrder internalSortOrder;
        private int firstColumnWidthInDetailsView = -1;
        private bool sendSelectionAppEvents = true;

        private SelectChangeEventHandler appStateSelectChangeHandler;
        private EventHandler listViewItemDisplayChangedHandler;
        private EventHandler contextActionCommandClickHandler;
        private ToolStripItem contextActionCommand;
        private ContextMenuStrip contextMenu;
        private ToolStripItemClickedEventHandler contextMenuItemClickedHandler;

        internal Type sortingType = null;

        private ActionCollection addedActions;
        private bool defaultColumnWidths = false;
        private SortOrder oldSortOrder;
        private SortOrder oldInternalSortOrder;
        private int beginViewUpdateCount;
        private AppState appState;
        private bool isInViewUpdate = false;

        #region Class AutoFitColumnsAction
        /// <summary>
        /// An action to autofit columns.
        /// </summary>
        class AutoFitColumnsAction : AbstractAction
        {
            private CafeListView view;

            /// <summary>
            /// Constructs an AutoFitColumnsAction object.
            /// </summary>
            /// <param name="view">The CafeListView object.</param>
            public AutoFitColumnsAction(CafeListView view)
            {
                this.view = view;
                text = IXCafe.GetString("CafeListView.AutoFitColumnsAction.Text");
                multiMode = ActionMultiMode.None;
                MainMenuOrder = ActionMainMenuOrder.View;
                SubMenuMergeOrder = ActionMergeOrder.Pos60;
                ContextMenuMergeOrder = ActionMergeOrder.Pos80;
            }

            /// <summary>
            /// Executes the action.
            /// </summary>
            public override void Execute()
            {
                // Pending messages are processed before the wait cursor is shown and the columns
                // are measured.
                Application.DoEvents();
                view.Controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitBegin));
                // Suppress any flashing while updating the column widths
                WinAPI.LockWindowUpdate(view.Handle);
                view.UpdateColumnWidths();
                WinAPI.LockWindowUpdate((IntPtr)0);
                view.Controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitEnd));
            }
        }
        #endregion
        public void UpdateColumnWidths()
        {
            if (View == View.List)
            {
                // List view has a single column, which is sized to its items. Its Details width is
                // kept first so RestoreFirstColumnWidthInDetailsView can bring it back.
                if (0 < this.Columns.Count)
                {
                    firstColumnWidthInDetailsView = this.Columns[0].Width;
                    this.Columns[0].Width = -1;
                }
                
            }
            else
            {
                // Determine size of each column ...
                int columnIndex = 0;
                int headerSize, itemSize;
                // Resize the columns held in the 'View'
                foreach (ColumnHeader column in this.Columns)
                {
                    // Setting a width of -2 sizes the column to its header and -1 sizes it to its
                    // widest item. Reading Width straight after each setting captures the
                    // resulting pixel size.
                    column.Width = -2;
                    headerSize = column.Width;
                    column.Width = -1;

                    itemSize = column.Width;

                    // Determine the largest of the header and item size and set the column width accordingly (-2 is header size, -1 is item size)
                    if (Items.Count == 0)
                        column.Width = -2;
                    else
                        column.Width = (headerSize > itemSize) ? headerSize : itemSize;
                    // The 10 pixels are added only to a real pixel width, never to the -1 or -2
                    // sizing codes.
                    if (column.Width >= 0)
                        column.Width += 10; // make it a little wider
                    // The first column's width is remembered so that switching back from List to
                    // Details can restore it.
                    if (columnIndex == 0)
                        firstColumnWidthInDetailsView = column.Width;
                    columnIndex++;
                }
            }
        }
        #region Class ShowDetailsAction
        /// <summary>
        /// An action to toggle between showing and hiding details.
        /// </summary>
        class ShowDetailsAction : AbstractAction
        {
            private CafeListView view;

            /// <summary>
            /// Constructs an ShowDetailsAction object.
            /// </summary>
            /// <param name="view">The CafeListView object.</param>
            public ShowDetailsAction(CafeListView view)
            {
                this.view = view;
                text = IXCafe.GetString("CafeListView.ShowDetailsAction.Text");
                multiMode = ActionMultiMode.None;
                MainMenuOrder = ActionMainMenuOrder.View;
                SubMenuMergeOrder = ActionMergeOrder.Pos60;
                ContextMenuMergeOrder = ActionMergeOrder.Pos80;
            }

            /// <summary>
            /// Executes the action.
            /// </summary>
            public override void Execute()
            {
                if (view.View == View.Details)
                {
                    // In List view only the first column is shown. Width -1 sizes it to its items.
                    view.View = View.List;
                    view.Columns[0].Width = -1;
                }
                else
                {
                    view.View = View.Details;
                    view.RestoreFirstColumnWidthInDetailsView();
                }
            }

            /// <summary>
            /// Gets the check mode.
            /// </summary>
            override public ActionCheckMode CheckMode
            {
                get
                {
                    if (view.View == View.Details)
                        return ActionCheckMode.Checked;
                    else
                        return ActionCheckMode.Unchecked;
                }
            }

            /// <summary>
            /// Determines whether the action is executable.
            /// </summary>
            /// <returns>Whether the action is executable.</returns>
            override public bool Executable
            {
                get
                {
                    // Keep this action enabled always because it could apply to all the controllers
                    return true;
                }
            }
        }
        #endregion
        #region Class HeaderHook
        /// <summary>
        /// HeaderHook wraps the ListView header.
        /// </summary>
        class HeaderHook : NativeWindow
        {
            private CafeListView cafeListView;

            private bool gotLeftButtonDoubleClick;
            private Point mouseDownPos = Point.Empty;

            /// <summary>
            /// Construct a HeaderHook object.
            /// </summary>
            /// <param name="cafeListView">The CafeListView</param>
            public HeaderHook(CafeListView cafeListView)
            {
                this.cafeListView = cafeListView;
            }

            /// <summary>
            /// The Windows procedure used to handle or wrap the header of the list control.
            /// </summary>
            /// <param name="message">The Windows message</param>
            protected override void WndProc(ref Message message)
            {
                int msg = message.Msg;
                Point mousePosition = new Point(0, 0);

                // 0x205 is WM_RBUTTONUP. A right click on the header offers only the autofit
                // action, not the item actions.
                if (msg == 0x205) // WM_RBUTTONUP
                {
                    // Setup context menu
                    MenuManager menuManager = new MenuManager(cafeListView.controller, ActionType.ContextMenu);
                    ActionCollection actionCollection = new ActionCollection();
                    actionCollection.Add(new CafeListView.AutoFitColumnsAction(cafeListView));
                    ContextMenuStrip contextMenu = menuManager.CreatePopupMenu(actionCollection);

                    // Hide wait cursor since context menus have the arrow cursor
                    cafeListView.Controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitEnd));

                    // Register handler
                    contextMenu.ItemClicked += cafeListView.contextMenuItemClickedHandler;
                    contextMenu.Show(Cursor.Position);
                }

                if (cafeListView.IsSortable)
                {
                    if (msg == 0x203) // left button double click
                        gotLeftButtonDoubleClick = true; // On a double click, do not handle the following 0x202 (lbtnup) event

                    if (msg == 0x201 || msg == 0x202)
                    {
                        mousePosition = WinAPI.GetPointFromLPARAM((int)message.LParam);
                        cafeListView.LastMousePosition = mousePosition;
                    }

                    // Clicks that start while the column is being resized or moved are not
                    // recorded as header presses.
                    if (msg == 0x201 && !cafeListView.Tracking) // WM_LBUTTONDOWN, if not already tracking
                    {
                        mouseDownPos = mousePosition;
                        for (int nIndex = 0; nIndex < cafeListView.Columns.Count; nIndex++)
                        {
                            Rectangle itemRect = cafeListView.GetHeaderItemRect(nIndex);
                            // Each header rectangle is shrunk by 10 pixels on both sides. This
                            // keeps presses near a column divider, which resize the column, from
                            // counting as sort clicks.
                            itemRect.Inflate(-10, 0);
                            if (itemRect.Contains(mousePosition))
                            {
                                cafeListView.PressedHeaderItem = nIndex;
                                WinAPI.InvalidateRect(message.HWnd, IntPtr.Zero, 0);
                            }

                        }
                    }

                    if (msg == 0x202) // WM_LBUTTONUP
                    {
                        if (!cafeListView.Tracking && !gotLeftButtonDoubleClick)
                        {
                            cafeListView.PressedHeaderItem = -1;

                            // Only horizontal movement is checked. A drag of more than 5 pixels,
                            // for example a column reorder, does not sort.
                            bool pointMovedTooFar = Math.Abs(mousePosition.X - mouseDownPos.X) > 5;
                            if (!pointMovedTooFar)
                            {
                                for (int nIndex = 0; nIndex < cafeListView.Columns.Count; nIndex++)
                                {
                                    Rectangle itemRect = cafeListView.GetHeaderItemRect(nIndex);
                                    itemRect.Inflate(-10, 0);

                                    if (itemRect.Contains(mousePosition))
                                    {
                                        cafeListView.sortingType = null;
                                        // This column is always compared as text, whatever its
                                        // model value type.
                                        if (cafeListView.Columns[nIndex].Text == "Default Value")
                                            cafeListView.sortingType = typeof(String);
                                        cafeListView.controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitBegin));
                                        cafeListView.BeginUpdate();
                                        // The layout is saved before SortedColumn changes, so the
                                        // descriptor still holds the previous column widths and
                                        // order.
                                        cafeListView.SaveLayout();
                                        int oldSortedColumn = cafeListView.SortedColumn;
                                        cafeListView.SortedColumn = nIndex;
                                        // Sort order rules: the first sort is Ascending. Clicking
                                        // the same column again toggles the order. Clicking a
                                        // different column starts at Ascending.
                                        if (cafeListView.InternalSortOrder == SortOrder.None)
                                        {
                                            cafeListView.InternalSortOrder = SortOrder.Ascending;
                                        }
                                        else
                                        {
                                            if (oldSortedColumn == nIndex)
                                            {
                                                if (cafeListView.InternalSortOrder == SortOrder.Ascending)
                                                {
                                                    cafeListView.InternalSortOrder = SortOrder.Descending;
                                                }
                                                else
                                                {
                                                    cafeListView.InternalSortOrder = SortOrder.Ascending;
                                                }
                                            }
                                            else
                                            {
                                                if (cafeListView.InternalSortOrder != SortOrder.Ascending)
                                                {
                                                    cafeListView.InternalSortOrder = SortOrder.Ascending;
                                                }
                                            }
                                        }
                                        cafeListView.Sort();
                                        cafeListView.UpdateSortArrow();
                                        // Sorting rebuilds the header, so the saved column display
                                        // order is applied again afterwards.
                                        cafeListView.SetColumnIndices();
                                        cafeListView.EndUpdate();
                                        cafeListView.controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitEnd));

                                        break;
                                    }
                                }
                            }
                        }

                        mouseDownPos = Point.Empty;
                        WinAPI.InvalidateRect(message.HWnd, IntPtr.Zero, 0);
                    }
                    if (msg == 0x202)
                        gotLeftButtonDoubleClick = false;
                }

                bool autofitColumn = false;
                if (msg == 0x203) // doubleclick to autofit column width
                {
                    mousePosition = WinAPI.GetPointFromLPARAM((int)message.LParam);
                    for (int nIndex = 0; nIndex < cafeListView.Columns.Count; nIndex++)
                    {
                        Rectangle itemRect = cafeListView.GetHeaderItemRect(nIndex);
                        // The double-click target is a strip 20 pixels wide centred on the
                        // column's right divider. For a column ending at x=150 it spans 140 to
                        // 160.
                        itemRect = new Rectangle(itemRect.Right - 10, itemRect.Top, 20, itemRect.Height);
                        if (itemRect.Contains(mousePosition))
                        {
                            cafeListView.Columns[nIndex].Width = -2;
                            autofitColumn = true;
                            break;
                        }
                    }
                }

                // A double click that autofits a column is not passed on, so the native header
                // does not run its own handling of it.
                if (!autofitColumn)
                    base.WndProc(ref message);

                // Widths and order may change after a double click or button-up, so the layout is
                // saved after the native header has handled the message.
                if (msg == 0x203 || msg == 0x202) // left double click and left button up
                    cafeListView.SaveLayout();
            }
        }
        #endregion

        // ======================================================================
        // Constructors and Initialization and Clean Up
        // ======================================================================
        #region Constructors and Destructors
        /// <summary>
        /// Constructs a CafeListView object.
        /// </summary>
        public CafeListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructs a CafeListView object.
        /// </summary>
        /// <param name="controller">The CafeListViewController object that this object is associated with.</param>
        /// <param name="parent">The IViewContainer object that contains this object.</param>
        /// <param name="descriptor">The ViewDescriptor object that provides metadata for this object</param>
        public CafeListView(IController controller, IView parent, ViewDescriptor descriptor)
        {
            InitializeComponent();
            // The list is sortable only when the descriptor defines at least one column.
            Init(controller, parent, descriptor, descriptor.ColumnDescriptors.Count > 0);
        }

        /// <summary>
        /// Initializes the CafeListView data members.
        /// </summary>
        /// <param name="controller">The CafeListViewController object that this object is associated with.</param>
        /// <param name="parent">The IViewContainer object that contains this object.</param>
        /// <param name="descriptor">The ViewDescriptor object that provides metadata for this object.</param>
        /// <param name="sortable">Whether the list is to be sortable.</param>
        public void Init(IController controller, IView parent, ViewDescriptor descriptor, bool sortable)
        {
            this.parent = parent;
            this.displayed = true;
            this.title = this.GetType().Name;
            this.descriptor = descriptor;
            children = new ViewCollection();
            this.Controller = controller;
            IsSortable = sortable;

            appState = controller.AppState;

            View = this.descriptor.DisplayMode;
            if (!CheckBoxes)
            {
                cafeImageList = IXCafe.IconManager.GetImageList(true);
                SmallImageList = cafeImageList.ImageList;
            }
            // In checkbox mode an extra blank first column holds the checkboxes. Every descriptor
            // column index is therefore shifted by one against Columns, in this method,
            // SaveLayout, SetColumnIndices and the comparer.
            if (CheckBoxes)
                Columns.Add("", -1, HorizontalAlignment.Left);

            int width;
            foreach (ColumnDescriptor columnDescriptor in this.Descriptor.ColumnDescriptors)
            {
                width = columnDescriptor.ColumnWidth;
                // Only the first descriptor column seeds the remembered Details width.
                if (-1 == firstColumnWidthInDetailsView)
                    firstColumnWidthInDetailsView = columnDescriptor.ColumnWidth;
                this.Columns.Add(columnDescriptor.Header, width, HorizontalAlignment.Left);
                // A negative stored width is a ListView auto-size code. It marks that the widths
                // have never been measured, so they are fitted once there are items.
                if (width < 0)
                    defaultColumnWidths = true;
            }

            SetColumnIndices();

            // Registering event handlers and declaring data members
            listViewItemDisplayChangedHandler = new EventHandler(listViewItem_DisplayChanged);
            this.DisplayChanged += new EventHandler(CafeListView_DisplayChanged);
            contextActionCommandClickHandler = new EventHandler(contextActionCommand_Click);
            contextMenuItemClickedHandler = new ToolStripItemClickedEventHandler(contextMenu_ItemClicked);

            if (Active)
                UpdateView(ViewUpdateMode.Full);
            else if (!this.Descriptor.ColumnDescriptors.ColumnWidthsUpdated && defaultColumnWidths && 0 < Items.Count)
            {
                this.UpdateColumnWidths();
                Descriptor.ColumnDescriptors.ColumnWidthsUpdated = true;
                SaveLayout();
            }

            if (CheckBoxes)
                Columns[0].Width = -1;

            if (IsSortable)
            {
                // A descriptor index of -1 means no column was saved. The first data column is
                // used instead, which is column 1 when the checkbox column is present.
                SortedColumn = descriptor.SortColumnIndex == -1 ? (CheckBoxes ? 1 : 0) : descriptor.SortColumnIndex;
                sortingType = null;
                // SortedColumn has to be set before InternalSortOrder, because setting the order
                // draws the arrow on the current SortedColumn.
                Sorting = descriptor.SortOrder;
                InternalSortOrder = descriptor.SortOrder;
                Sort();
            }
            if (appState != null)
            {
                appStateSelectChangeHandler = new SelectChangeEventHandler(AppState_SelectChange);
                appState.SelectChange += this.appStateSelectChangeHandler;
            }
            actions = new ActionCollection();
            if (Descriptor.ColumnDescriptors.Count > 0 && !CheckBoxes)
                actions.Add(new ShowDetailsAction(this));
        }
        #endregion

        public void RestoreFirstColumnWidthInDetailsView()
        {
            if (View == View.Details && 0 < Columns.Count)
            {
                Columns[0].Width = firstColumnWidthInDetailsView;
            }
        }

        private bool tracking = false;
        private bool Tracking
        {
            get { return tracking; }
            set { tracking = value; }
        }

        private Point lastMousePosition = new Point();
        private Point LastMousePosition
        {
            get { return lastMousePosition; }
            set { lastMousePosition = value; }
        }

        private int pressedHeaderItem = -1;   // Index of the pressed header item.
        private int PressedHeaderItem
        {
            get { return pressedHeaderItem; }
            set { pressedHeaderItem = value; }
        }

        private Color headerColor = Color.Empty;   // The current header color.


        private IntPtr hHeader = IntPtr.Zero;                    // Handle to the ListView's header control
        private Rectangle GetHeaderItemRect(int index)
        {
            RECT rect = new RECT();
            // 0x1207 is HDM_GETITEMRECT. The rectangle is in header client coordinates, the same
            // as the mouse positions read from header messages.
            WinAPI.SendMessage(hHeader, 0x1207, index, ref rect); // HDM_GETITEMRECT
            return new Rectangle(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
        }

        private void SetSortArrow(int index, SortOrder sortOrder)
        {
            // All arrows are cleared first so that only one column shows a sort arrow.
            ClearSortArrows();

            HDITEM columnItem = new HDITEM();
            columnItem.mask = HeaderItemFlags.HDI_FORMAT;
            // The current format is read back so that only the sort flags change and the alignment
            // and other format bits are kept.
            WinAPI.SendMessage(hHeader, HeaderControlMessages.HDM_GETITEMW, index, ref columnItem);

            if (sortOrder == SortOrder.Ascending)
                columnItem.fmt = columnItem.fmt | 0x0400; // HDF_SORTUP
            else if (sortOrder == SortOrder.Descending)
                columnItem.fmt = columnItem.fmt | 0x0200; // HDF_SORTDOWN
            columnItem.mask = columnItem.mask | HeaderItemFlags.HDI_FORMAT;
            WinAPI.SendMessage(hHeader, HeaderControlMessages.HDM_SETITEMW, index, ref columnItem);
        }

        public void UpdateSortArrow()
        {
            SetSortArrow(SortedColumn, InternalSortOrder);
        }

        private void ClearSortArrows()
        {
            for (int n = 0; n < Columns.Count; ++n)
            {
                HDITEM columnItem = new HDITEM();
                columnItem.mask = HeaderItemFlags.HDI_FORMAT;
                WinAPI.SendMessage(hHeader, HeaderControlMessages.HDM_GETITEMW, n, ref columnItem);

                // Each flag is subtracted only when it is set, so the other format bits are never
                // changed.
                if ((columnItem.fmt & 0x0400) != 0) // HDF_SORTUP
                    columnItem.fmt = columnItem.fmt - 0x0400;
                if ((columnItem.fmt & 0x0200) != 0) // HDF_SORTDOWN
                    columnItem.fmt = columnItem.fmt - 0x0200;

                columnItem.mask = columnItem.mask | HeaderItemFlags.HDI_FORMAT;
                WinAPI.SendMessage(hHeader, HeaderControlMessages.HDM_SETITEMW, n, ref columnItem);
            }
        }

        /// <summary>
        /// The layout is saved first so that, after the native control is recreated, the column
        /// order and sort arrow can be put back from it.
        /// </summary>
        public void RecreateHandle()
        {
            SaveLayout();
            base.RecreateHandle();
            SetColumnIndices();
            SetSortArrow(SortedColumn, InternalSortOrder);
        }

        /// <summary>
        /// Called when the handle is created for this control. Initializes the header hooks.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (0 < this.Columns.Count)
            {
                // custom item comparer
                ListViewItemSorter =
                    new CafeListViewItemComparer(this);
                // ...and custom header
                this.hHeader = WinAPI.GetDlgItem(this.Handle, 0);

                // Subclass the header control
                headerHook = new HeaderHook(this);
                headerHook.AssignHandle(this.hHeader);

                SetColumnIndices();
            }
        }

        private HeaderHook headerHook = null;

        /// <summary>
        /// Save how the layout of the CafeListView, column widths and sort column index
        /// </summary>
        public void SaveLayout()
        {
            if (this.Descriptor != null)
            {
                for (int i = 0; i < this.Descriptor.ColumnDescriptors.Count; i++)
                {
                    int idx = i;
                    // Descriptor column i is list column i + 1 when the checkbox column is
                    // present.
                    int sourceIndex = i + (CheckBoxes ? 1 : 0);
                    if (this.Columns.Count > sourceIndex)
                    {
                        this.Descriptor.ColumnDescriptors[idx].ColumnWidth = this.Columns[sourceIndex].Width;
                        LV_COLUMN lvColumn = new LV_COLUMN();
                        lvColumn.mask = 0x20u; // LVCF_ORDER
                        // LVCF_ORDER reads the column's display position, which may differ from
                        // its index after the user drags columns around.
                        WinAPI.SendMessage(this.Handle, AlraVia.Cafe.Win32.ListViewMessages.LVM_GETCOLUMN, sourceIndex, ref lvColumn);
                        this.Descriptor.ColumnDescriptors[idx].ColumnIndex = lvColumn.iOrder;
                    }
                }
                this.Descriptor.SortOrder = InternalSortOrder;
                this.Descriptor.SortColumnIndex = SortedColumn;
            }
        }

        internal void SetColumnIndices()
        {
            // Columns are set from last to first. Setting one column's order makes the control
            // shift the others, so this order lets the first columns end with their saved
            // positions.
            for (int i = Descriptor.ColumnDescriptors.Count - 1; i >= 0; i--)
            {
                int idx = i;
                int sourceIndex = i + (CheckBoxes ? 1 : 0);
                LV_COLUMN lvColumn = new LV_COLUMN();
                lvColumn.mask = 0x20u; // LVCF_ORDER
                lvColumn.iOrder = Descriptor.ColumnDescriptors[idx].ColumnIndex;
                // The checkbox column must stay at display position 0. A data column saved at
                // position 0 is therefore moved to 1.
                lvColumn.iOrder += (lvColumn.iOrder == 0 && CheckBoxes ? 1 : 0);
                WinAPI.SendMessage(this.Handle, AlraVia.Cafe.Win32.ListViewMessages.LVM_SETCOLUMN, sourceIndex, ref lvColumn);
            }
        }

        internal int SortedColumn
        {
            get { return sortedColumn; }
            set { sortedColumn = value; }
        }

        public SortOrder InternalSortOrder
        {
            get
            {
                return internalSortOrder;
            }
            set
            {
                internalSortOrder = value;
                // Every change to the order redraws the arrow. SortedColumn must already hold the
                // column the arrow belongs to.
                SetSortArrow(SortedColumn, internalSortOrder);
            }
        }

        /// <summary>
        /// Whether selection changes are to update the other areas of the application.
        /// </summary>
        public bool SendSelectionAppEvents
        {
            get { return sendSelectionAppEvents; }
            set { sendSelectionAppEvents = value; }
        }

        /// <summary>
        /// The CafeImageList instance for this CafeImageListView instance.
        /// </summary>
        public CafeImageList CafeImageList
        {
            get { return cafeImageList; }
        }

        /// <summary>
        /// Whether sorting is permitted for this CafeListView.
        /// </summary>
        public bool IsSortable
        {
            get { return this.isSortable; }
            set { isSortable = value; }
        }

        private void InitializeComponent()
        {
            this.Location = new System.Drawing.Point(17, 17);
            this.Name = "listView";
            this.TabIndex = 0;
            this.GridLines = true;
            this.Scrollable = true;
            this.AllowColumnReorder = true;
            this.AllowDrop = true;
            this.AutoArrange = false;
            this.FullRowSelect = true;
            this.HideSelection = false;
            this.View = View.List;
        }

        /// <summary>
        /// Inherited from ListView. Called to raise the SelectedIndexChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // set selectionChanged flag to true to indicate that the selection has changed
            selectionChanged = true;
        }

        /// <summary>
        /// Handles all the code associated with a selection changed event.
        /// </summary>
        /// <param name="addNavigationHistory">Whether this selection is to be added to the history. True if it is, false otherwise.</param>
        private void HandleSelectionChangedEvent(bool addNavigationHistory)
        {
            // Check whether we're already inside the call.
            // The code blocks will prevent a recursive SelectEvent from happening.
            if (inHandleSelectionChangedEvent)
                return;

            // The guard flag is set before the early returns below, and those returns never clear
            // it. After such a return every later call is ignored, and AppState_SelectChange stops
            // applying outside selections.
            inHandleSelectionChangedEvent = true;

            if (HasModalParentForm())
                return;

            if (Controller is GenericCafeListViewController)
            {
                // This is a CafeListView dialog used once to find a model item
                // There is no need to do this.
                // If we let the code run in this case, the selected items on the main listview will be checked.
                return;
            }
            // currentSelectedItems keeps the last reported selection so a drag hover can put it
            // back with SelectCurrentItems.
            currentSelectedItems.Clear();
            if (SelectedItems.Count == 0)
            {
                // If no App State event has been sent out create and send out one for no items being selected
                SelectEventData selectEventData = new SelectEventData();
                selectEventData.AddNavigationHistory = false;
                selectEventData.UpdateAreas = SendSelectionAppEvents;
                selectEventData.SelectedAreaType = this.Descriptor.AreaType;
                SelectEvent selectEvent = new SelectEvent(this, selectEventData, (IController)null);
                if (Controller != null)
                {
                    Controller.ProcessAppEvent(selectEvent);
                }
            }
            else
            {
                ControllerCollection selectedControllers = new ControllerCollection();
                for (int n = 0; n < SelectedItems.Count; n++)
                {
                    selectedControllers.Add(((CafeListViewItem)SelectedItems[n]).Controller);
                    currentSelectedItems.Add(SelectedItems[n]);
                }

                SelectEventData selectEventData = new SelectEventData();
                selectEventData.AddNavigationHistory = addNavigationHistory;
                selectEventData.UpdateAreas = SendSelectionAppEvents;
                selectEventData.SelectedAreaType = this.Descriptor.AreaType;
                SelectEvent selectEvent = new SelectEvent(this, selectEventData, selectedControllers);
                IController currentController = Controller;

                if (SelectedItems.Count == 1)
                {
                    // When one item is selected, its own controller handles the event. With
                    // several items the list's controller handles it.
                    currentController = ((CafeListViewItem)SelectedItems[0]).Controller;
                    if (currentController == null)
                        currentController = Controller;
                }

                if (currentController != null)
                {
                    currentController.ProcessAppEvent(selectEvent);
                }
            }
            inHandleSelectionChangedEvent = false;
        }

        /// <summary>
        /// Inherited from Control. Called to raise the MouseUp event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button == MouseButtons.Left)
            {
                // A drag changes the selection without a real click, so no select event is sent
                // while a drag is in progress.
                if (selectionChanged && dragDropStarted == false)
                    HandleSelectionChangedEvent(true);
                selectionChanged = false;
            }

            // The mouse-up that ends a drag must not also open the context menu.
            if (dragDropStarted == true)
            {
                dragDropStarted = false;
                return;
            }

            if (e.Button == MouseButtons.Right)
                TrackPopupMenu(e.X, e.Y);
        }

        private void TrackPopupMenu(int x, int y)
        {
            if (Controller != null)
            {
                Controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitBegin));

                ActionCollection controllerActions = null;
                int controllerActionsCount = 0;
                if (SelectedItems.Count == 0)
                {
                    controllerActions = Controller.GetActions(ActionType.ContextMenu, ActionContext.Context, null);  // This allows the selecting of items in the model tree and doing a popup.
                    controllerActionsCount = 1;
                }
                else
                {
                    controllerActions = new ActionCollection();
                    foreach (ListViewItem item in SelectedItems)
                    {
                        IController itemController = ((CafeListViewItem)item).Controller;
                        controllerActions.Add(itemController.GetActions(ActionType.ContextMenu, ActionContext.Context, null));
                    }

                    controllerActionsCount = SelectedItems.Count;
                }
                ActionCollection viewActions = GetActions(ActionType.ContextMenu, ActionContext.Context, null);
                if ((controllerActions != null && controllerActions.Count > 0) || (viewActions != null && viewActions.Count > 0))
                {
                    MenuManager menuManager = new MenuManager(controller, ActionType.ContextMenu);
                    AbstractController abstractController = controller as AbstractController;
                    // This cast assumes the list's controller derives from AbstractController.
                    abstractController.UpdateWorkingCopy(true);
                    ActionCollection[] actionCollections = null;

                    if (controllerActions != null)
                        actionCollections = ActionManager.GroupActions(controllerActions, controllerActionsCount);

                    ActionCollection actionCollection = ActionManager.CreateCompositeActions(Controller, actionCollections, controllerActionsCount);
                    actionCollection.Add(viewActions);

                    // The previous menu's handler is detached before a new menu replaces it, so an
                    // old menu no longer feeds clicks to this list.
                    if (contextMenu != null)
                        contextMenu.ItemClicked -= contextMenuItemClickedHandler;

                    contextMenu = menuManager.CreatePopupMenu(actionCollection);

                    // Hide wait cursor since context menus have the arrow cursor
                    Controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitEnd));

                    contextMenu.ItemClicked += contextMenuItemClickedHandler;
                    contextMenu.Show(this.PointToScreen(new System.Drawing.Point(x, y)));
                }
                else
                    Controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitEnd));

            }
        }

        /// <summary>
        /// Inherited from Control. Called to raise the KeyUp event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (selectionChanged)
                HandleSelectionChangedEvent(true);
            selectionChanged = false;

            if (SelectedItems.Count > 0 && e.KeyCode == Keys.F10 && e.Shift == true)
            {
                int minTop = 0;
                int minLeft = 0;
                ListViewItem minItem = null;
                foreach (ListViewItem item in SelectedItems)
                {
                    // This keeps the selected item with the greatest Top, which is the lowest one
                    // on screen. minItem == null only makes sure the first item is taken.
                    if (minTop < item.Bounds.Top || minItem == null)
                    {
                        minItem = item;
                        minTop = item.Bounds.Top;
                        minLeft = item.Bounds.Left;
                    }
                }
                // The menu opens half an item height in from the item's top-left corner. Half the
                // height is also used for the horizontal offset.
                minLeft = minLeft + minItem.Bounds.Height / 2;
                minTop = minTop + minItem.Bounds.Height / 2;
                TrackPopupMenu(minLeft, minTop);
            }
            else if (Controller != null)
            {
                ActionCollection actions = null;
                int count = 0;
                if (SelectedItems.Count == 0)
                {
                    actions = Controller.GetActions(ActionType.ContextMenu, ActionContext.Context, null);  // This allows the selecting of items in the model tree and doing a popup.
                    count = 1;
                }
                else
                {
                    actions = new ActionCollection();
                    foreach (ListViewItem item in SelectedItems)
                    {
                        actions.Add(((CafeListViewItem)item).Controller.GetActions(ActionType.ContextMenu, ActionContext.Context, null));
                    }

                    count = SelectedItems.Count;
                }

                // A key that matches no action's shortcut does nothing. At most one action runs
                // for each key press.
                if (actions != null && actions.Count > 0)
                {
                    ActionCollection actionMenu = ActionManager.CreateExecutableActions(controller, actions, count);

                    foreach (IAction action in actionMenu)
                    {
                        if (AlraVia.Cafe.Util.WinForms.KeyEventArgsMatchShortcut(e, action.MenuShortcut))
                        {
                            action.Execute();
                            break;
                        }
                    }
                }
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F1)
            {
                // F1 is always handled here, even when there is no help context, so the key never
                // reaches the base control.
                if (Descriptor.HelpContext != String.Empty)
                    IXCafe.HelpManager.SetHelpTopic(this, Descriptor.HelpContext);
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Inherited from Control. Called to raise the DoubleClick event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);

            if (this.IsHandleCreated == false)
                return;

            // Double clicks in modal dialogs and in the single-use lookup list do not open items.
            if (HasModalParentForm() || Controller is GenericCafeListViewController)
                return;
            if (SelectedItems.Count > 0)
            {
                ControllerCollection selectedControllers = new ControllerCollection();
                for (int n = 0; n < SelectedItems.Count; n++)
                {
                    selectedControllers.Add(((CafeListViewItem)SelectedItems[n]).Controller);
                }

                SelectEventData selectEventData = new SelectEventData();
                selectEventData.AddNavigationHistory = true;
                selectEventData.UpdateAreas = SendSelectionAppEvents;
                selectEventData.SelectedAreaType = this.Descriptor.AreaType;
                SelectOpenEvent selectEvent = new SelectOpenEvent(this, selectEventData, selectedControllers);

                this.Controller.ProcessAppEvent(selectEvent);
            }
        }

        /// <summary>
        /// Inherited from Control. Called to raise the DragDrop event.
        /// </summary>
        /// <param name="e">A DragEventArgs that contains the event data.</param>
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            try
            {
                // The user's selection is put back before the drop, because the drag hover may
                // have highlighted the target item instead.
                SelectCurrentItems();
                e.Effect = DragDropEffects.None;
                IController controllerAt = null;

                // Retrieve the source
                GenericDragDropItem dragDropItem = GetDragDropData(e);

                if (dragDropItem != null)
                {
                    // Get the 1st controller in the drag item
                    controllerAt = dragDropItem.GetControllerAt(0);

                    if (controllerAt != null)
                    {
                        // retrieve the action list
                        CafeListViewItem dragDropTarget = null;
                        ActionCollection dragDropActionsCollection = GetDragDropActionList(e, dragDropItem, ref dragDropTarget);

                        // Only the first drag-drop action is used, and only if it is executable.
                        if (dragDropActionsCollection != null && dragDropActionsCollection.Count > 0 && dragDropActionsCollection[0].Executable == true)
                        {
                            dragDropActionsCollection[0].Execute();
                        }
                        else
                        {
                            e.Effect = DragDropEffects.None;
                        }
                    }
                }
            }
            catch (CafeException ce)
            {
                string message = IXCafe.FormatString("CafeTreeView.DragDropException", ce.Message);
                MessageEvent messageEvent = new MessageEvent(this, message, ce, MessageEventType.SystemErrorDetails);
                CafeLog.WriteMessage(LogType.Error, ce, message, false);
                Controller.ProcessAppEvent(messageEvent);
            }
            catch (Exception e2)
            {
                string message = IXCafe.FormatString("CafeTreeView.DragDropException", e2.Message);
                MessageEvent messageEvent = new MessageEvent(this, message, MessageEventType.SystemError);
                CafeLog.WriteMessage(LogType.Error, e2, message, false);
                Controller.ProcessAppEvent(messageEvent);
            }
        }

        /// <summary>
        /// Inherited from Control. Called to raise the DragEnter event.
        /// </summary>
        /// <param name="drgevent">A DragEventArgs that contains the event data.</param>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            HandleDragEnterDragOver(drgevent);
        }

        /// <summary>
        /// Inherited from Control. Called to raise the DragOver event.
        /// </summary>
        /// <param name="drgevent">A DragEventArgs that contains the event data.</param>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            HandleDragEnterDragOver(drgevent);
        }

        /// <summary>
        /// Inherited from ListView. Called to raise the ItemDrag event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);

            if (e.Item is CafeListViewItem)
            {
                CafeListViewItem cafeListViewItem = e.Item as CafeListViewItem;

                if (cafeListViewItem.Selected)
                {
                    // All selected items are dragged together, but only when the drag starts on a
                    // selected item.
                    GenericDragDropItem dragDropItem = new GenericDragDropItem(SelectedItems);
                    this.DoDragDrop(dragDropItem, DragDropEffects.All);
                    // DoDragDrop returns only when the drag ends, so this flag is set after the
                    // drop. The mouse-up that follows reads it and then clears it.
                    dragDropStarted = true;
                }
            }
        }

        /// <summary>
        /// Code to handle the DragDrop processing
        /// </summary>
        private void HandleDragEnterDragOver(DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            IController controller = null;

            GenericDragDropItem dragDropItem = GetDragDropData(e);

            if (dragDropItem != null)
                controller = dragDropItem.GetControllerAt(0);
            if (controller != null)
            {
                CafeListViewItem dragDropTarget = null;
                ActionCollection dragDropActionCollection = GetDragDropActionList(e, dragDropItem, ref dragDropTarget);

                if (dragDropActionCollection != null && dragDropActionCollection.Count > 0 && dragDropActionCollection[0].Executable == true)
                {
                    // Copy is the only effect offered for a drop this list accepts.
                    e.Effect = DragDropEffects.Copy;
                    if (dragDropTarget != null)
                        SelectSingleItem(dragDropTarget);
                    else
                        SelectCurrentItems();
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                    SelectCurrentItems();
                }
            }
        }

        /// <summary>
        /// Sets the currently selected items.
        /// </summary>
        private void SelectCurrentItems()
        {
            foreach (CafeListViewItem item in Items)
            {
                item.Selected = currentSelectedItems.Contains(item) ? true : false;
            }
        }

        /// <summary>
        /// Selects one single item as indicated in the parameter
        /// </summary>
        /// <param name="cafeListViewItem">The item to select.</param>
        private void SelectSingleItem(CafeListViewItem cafeListViewItem)
        {
            foreach (CafeListViewItem item in Items)
            {
                item.Selected = item == cafeListViewItem ? true : false;
            }
        }

        /// <summary>
        /// Retrieves the DragDrop data from the event
        /// </summary>
        /// <returns>The drag drop data item</returns>
        private GenericDragDropItem GetDragDropData(DragEventArgs e)
        {
            //Get the DragDrop Item from the source
            if (e.Data.GetDataPresent(typeof(GenericDragDropItem)))
            {
                GenericDragDropItem dragDropItem = (GenericDragDropItem)(e.Data.GetData(typeof(GenericDragDropItem)));
                return dragDropItem;
            }

            return null;
        }

        /// <summary>
        /// Retrieves the DragDrop action list for the object being dragged
        /// </summary>
        private ActionCollection GetDragDropActionList(DragEventArgs e, GenericDragDropItem dragDropItem, ref CafeListViewItem cafeListViewItem)
        {
            ActionCollection actions = null;

            //Figure out if there is any specific context
            Point p = PointToClient(new Point(e.X, e.Y));

            CafeListViewItem itemAt = GetItemAt(p.X, p.Y) as CafeListViewItem;
            cafeListViewItem = itemAt;

            // The item under the cursor is asked for drop actions first. The list's controller is
            // asked only if the item returns null, not if it returns an empty collection.
            if (itemAt != null)
                actions = itemAt.Controller.GetActions(ActionType.DragDropMenu, ActionContext.Context, dragDropItem);

            // Check if the item at the drag/drop point has the action associated with it
            // if not raise the generic drag/drop request
            if (actions == null)
                actions = Controller.GetActions(ActionType.DragDropMenu, ActionContext.Context, dragDropItem);

            return actions;
        }

        /// <summary>
        /// Handles the event for the rightclick context menu
        /// </summary>
        private void RegisterContextActionCommandClickHandler(ToolStripItem toolStripItem)
        {
            UnregisterContextActionCommandClickHandler();

            if (toolStripItem != null)
            {
                toolStripItem.Click += contextActionCommandClickHandler;
                contextActionCommand = toolStripItem;
            }
        }

        /// <summary>
        /// Unregister context action command handlers
        /// </summary>
        private void UnregisterContextActionCommandClickHandler()
        {
            if (contextActionCommand != null)
            {
                contextActionCommand.Click -= contextActionCommandClickHandler;
                contextActionCommand = null;
            }
        }

        /// <summary>
        /// Determines whether this CafeListView is contained (possibly at multiple levels) within a modal Form.
        /// </summary>
        public bool HasModalParentForm()
        {
            Form form = null;
            // Walks up the containing controls and stops at the first form that is shown modally.
            // Non-modal forms are passed over.
            for (Control control = this.Parent; form == null && control != null; control = control.Parent)
            {
                form = control as Form;
                if (form != null && !form.Modal)
                    form = null;
            }
            if (form == null)
                return false;
            return true;
        }

        #region CafeViewComparer class
        /// <summary>
        /// Class to provide the compare logic for view sorting
        /// </summary>
        internal class CafeListViewItemComparer : System.Collections.IComparer
        {
            private CafeListView cafeListView;

            /// <summary>
            /// Construct the comparer object
            /// </summary>
            public CafeListViewItemComparer(CafeListView cafeListView)
            {
                this.cafeListView = cafeListView;
            }

            /// <summary>
            /// The actual compare method
            /// </summary>
            public int Compare(object obj1, object obj2)
            {
                int compare = 0;
                // When there is no sort order or no sorted column, every pair compares equal and
                // the list keeps its current order.
                if (cafeListView.InternalSortOrder == SortOrder.None)
                    return 0;
                CafeListViewItem listViewItem1 = obj1 as CafeListViewItem;
                CafeListViewItem listViewItem2 = obj2 as CafeListViewItem;

                // Items that are not CafeListViewItem are treated as equal to everything.
                if (listViewItem1 == null || listViewItem2 == null)
                    return 0;
                if (cafeListView.SortedColumn == -1)
                    return 0;

                object firstObject;
                object secondObject;
                Type sortingType = cafeListView.sortingType;
                // SortedColumn counts the checkbox column when CheckBoxes is on, but
                // GetModelItemValue takes the model column index, so one is subtracted. The
                // SubItems lookups below use the unadjusted SortedColumn because the checkbox
                // column is a real sub item.
                int sortedColumn = cafeListView.SortedColumn - (cafeListView.CheckBoxes ? 1 : 0);
                if (sortingType == null)
                {
                    if (cafeListView.CheckBoxes && cafeListView.SortedColumn == 0)
                    {
                        firstObject = listViewItem1.Checked;
                        secondObject = listViewItem2.Checked;
                        // typeof(void) marks a sort on the checkbox column, so later comparisons
                        // go straight to the "System.Void" case and compare Checked states.
                        cafeListView.sortingType = typeof(void);
                    }
                    else
                    {
                        firstObject = listViewItem1.GetModelItemValue(sortedColumn);
                        secondObject = listViewItem2.GetModelItemValue(sortedColumn);

                        // Only set the sort type member if we actually got some sort of value
                        // so that when the checkbox is clicked, we sort based on the newly retrieved value.
                        // (The firstObject will be null if we clicked on a column header
                        // where it is not allowed, i.e. clicked on the checkbox column header in the ValueListView),
                        // so get the column type on the next pass.
                        if (firstObject != null)
                            cafeListView.sortingType = firstObject.GetType();
                    }

                }
                else
                {
                    // moving to a switch on the type name instead of if (sortingType == typeof(x)) as compiling
                    // to a single FX4.5 dll meant the typeof(..) statements triggered class and namespace loading
                    // on sort (as previously the CafeList was bound to FX2 where those particular types or members
                    // didn't exist so the code never succeeded in JIT resolving)
                    switch(sortingType.FullName)
                    {
                        // handles string, the DescriptionComboBox class and its descendents which have the model value (string) as their value
                        case "System.String":                                                                       
                        case "AlraVia.Customization.Model.DataDict.DataType":  
                            firstObject = listViewItem1.SubItems[cafeListView.SortedColumn].Text;
                            secondObject = listViewItem2.SubItems[cafeListView.SortedColumn].Text;
                            break;

                        case "System.Int32":
                        case "System.Int64":
                            // A cell whose text is not a number is treated as having no value.
                            // Convert throws on such text in the DateTime and Boolean cases.
                            firstObject = ParseInt64(listViewItem1.SubItems[cafeListView.SortedColumn].Text);
                            secondObject = ParseInt64(listViewItem2.SubItems[cafeListView.SortedColumn].Text);
                            break;

                        case "System.DateTime":
                            String firstString = listViewItem1.SubItems[cafeListView.SortedColumn].Text;
                            String secondString = listViewItem2.SubItems[cafeListView.SortedColumn].Text;
                            // An empty date cell sorts as DateTime with zero ticks, so it always
                            // comes before any real date in ascending order.
                            if (firstString == "")
                                firstObject = new DateTime(0);
                            else
                                firstObject = Convert.ToDateTime(firstString);
                            if (secondString == "")
                                secondObject = new DateTime(0);
                            else
                                secondObject = Convert.ToDateTime(secondString);
                            break;

                        case "System.Boolean":
                            String firstStringBool = listViewItem1.SubItems[cafeListView.SortedColumn].Text;
                            String secondStringBool = listViewItem2.SubItems[cafeListView.SortedColumn].Text;
                            // An empty boolean cell is read as false before conversion.
                            if (firstStringBool == "")
                                firstStringBool = false.ToString();
                            if (secondStringBool == "")
                                secondStringBool = false.ToString();
                            firstObject = Convert.ToBoolean(firstStringBool);
                            secondObject = Convert.ToBoolean(secondStringBool);
                            break;

                        case "System.Void":
                            firstObject = listViewItem1.Checked;
                            secondObject = listViewItem2.Checked;
                            break;

                        default:
                            firstObject = listViewItem1.GetModelItemValue(sortedColumn);
                            secondObject = listViewItem2.GetModelItemValue(sortedColumn);
                            break;
                    }

                }
                // Null values sort before non-null values in ascending order and after them in
                // descending order. Two nulls compare equal.
                if (firstObject == null || secondObject == null)
                {
                    if (firstObject == null && secondObject != null)
                        compare = cafeListView.InternalSortOrder == SortOrder.Ascending ? -1 : 1;
                    if (firstObject != null && secondObject == null)
                        compare = cafeListView.InternalSortOrder == SortOrder.Ascending ? 1 : -1;
                    return compare;
                }

                compare = 0;
                // Items inserted at Top or Bottom (InsertOrder other than InNormalSortOrder) come
                // first in ascending order and last in descending order, whatever their values.
                if (listViewItem1.InsertOrder != InsertOrder.Sorted)
                    compare = cafeListView.InternalSortOrder == SortOrder.Ascending ? -1 : 1;
                else if (listViewItem2.InsertOrder != InsertOrder.Sorted)
                    compare = cafeListView.InternalSortOrder == SortOrder.Ascending ? 1 : -1;
                else if (firstObject is string)
                    compare = CompareStrings(firstObject as string, secondObject as string, cafeListView.InternalSortOrder);
                else if (firstObject is Enum)
                {
                    Enum enum1 = firstObject as Enum;
                    Enum enum2 = secondObject as Enum;
                    compare = CompareStrings(enum1.ToString(), enum2.ToString(), cafeListView.InternalSortOrder);
                }
                else if (firstObject is int)
                    compare = CompareNumbers((int)firstObject, (int)secondObject, cafeListView.InternalSortOrder);
                else if (firstObject is long)
                    compare = CompareNumbers((long)firstObject, (long)secondObject, cafeListView.InternalSortOrder);
                else if (firstObject is DateTime)
                    compare = CompareDates((DateTime)firstObject, (DateTime)secondObject, cafeListView.InternalSortOrder);
                else if (firstObject is bool)
                    compare = CompareBooleans((bool)firstObject, (bool)secondObject, cafeListView.InternalSortOrder);
                else
                    compare = CompareStrings(firstObject.ToString(), secondObject.ToString(), cafeListView.InternalSortOrder);
                return compare;
            }

            /// <summary>
            /// Parses a cell's text as an Int64, returning null when it is not a number.
            /// </summary>
            private static object ParseInt64(string text)
            {
                long value;
                return long.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out value) ? (object)value : null;
            }

            /// <summary>
            /// Compare two strings based on the criteria
            /// </summary>
            /// <param name="string1"></param>
            /// <param name="string2"></param>
            /// <param name="sortOrder"></param>
            private int CompareStrings(string string1, string string2, SortOrder sortOrder)
            {
                // string.Compare uses the current culture and is case-sensitive.
                int compare = string.Compare(string1, string2);
                if (sortOrder == SortOrder.Descending)
                    compare *= -1;
                return compare;
            }

            /// <summary>
            /// Normalize comparison results to -1, 0, +1 so the sorting works correctly,
            /// especially when there are more than 2 items.
            /// </summary>
            /// <param name="int1"></param>
            /// <param name="int2"></param>
            /// <param name="sortOrder"></param>
            private int CompareNumbers(long int1, long int2, SortOrder sortOrder)
            {
                int compare = int1.CompareTo(int2);
                if (sortOrder == SortOrder.Descending)
                    compare *= -1;
                return compare;
            }

            /// <summary>
            /// Compare two dates based on the criteria
            /// </summary>
            /// <param name="datetime1"></param>
            /// <param name="datetime2"></param>
            /// <param name="sortOrder"></param>
            private int CompareDates(DateTime datetime1, DateTime datetime2, SortOrder sortOrder)
            {
                int compare = DateTime.Compare(datetime1, datetime2);
                if (sortOrder == SortOrder.Descending)
                    compare *= -1;
                return compare;
            }

            /// <summary>
            /// Compare two booleans based on the criteria
            /// </summary>
            /// <param name="bool1"></param>
            /// <param name="bool2"></param>
            /// <param name="sortOrder"></param>
            private int CompareBooleans(bool bool1, bool bool2, SortOrder sortOrder)
            {
                // The arguments are reversed, so true sorts before false in ascending order.
                int compare = bool2.CompareTo(bool1);
                if (sortOrder == SortOrder.Descending)
                    compare *= -1;
                return compare;
            }
        }

        #endregion

        #region IViewContainer Members

        // ======================================================================
        // Fields and Properties
        // ======================================================================
        /// <summary>
        /// Event handler for Display property change.
        /// </summary>
        public event EventHandler DisplayChanged
        {
            add
            {
                EventHandler origHandler, newHandler;
                // The handler is swapped with compare-and-exchange, so concurrent adds and removes
                // never lose each other. The loop repeats if another thread changed the field in
                // between.
                do
                {
                    origHandler = this.displayChanged;
                    newHandler = (EventHandler)Delegate.Combine(origHandler, value);
                }
                while (origHandler != Interlocked.CompareExchange(ref this.displayChanged, newHandler, origHandler));
            }
            remove
            {
                EventHandler origHandler, newHandler;
                do
                {
                    origHandler = this.displayChanged;
                    newHandler = (EventHandler)Delegate.Remove(origHandler, value);
                }
                while (origHandler != Interlocked.CompareExchange(ref this.displayChanged, newHandler, origHandler));
            }
        }

        /// <summary>
        /// Event handler for Title property change
        /// </summary>
        public event EventHandler TitleChanged
        {
            add
            {
                EventHandler origHandler, newHandler;
                do
                {
                    origHandler = this.titleChanged;
                    newHandler = (EventHandler)Delegate.Combine(origHandler, value);
                }
                while (origHandler != Interlocked.CompareExchange(ref this.titleChanged, newHandler, origHandler));
            }
            remove
            {
                EventHandler origHandler, newHandler;
                do
                {
                    origHandler = this.titleChanged;
                    newHandler = (EventHandler)Delegate.Remove(origHandler, value);
                }
                while (origHandler != Interlocked.CompareExchange(ref this.titleChanged, newHandler, origHandler));
            }
        }

        /// <summary>
        /// Event handler for the Updated event
        /// </summary>
        public event CafeListViewUpdateHandler Updated
        {
            add
            {
                CafeListViewUpdateHandler origHandler, newHandler;
                do
                {
                    origHandler = this.updateHandler;
                    newHandler = (CafeListViewUpdateHandler)Delegate.Combine(origHandler, value);
                }
                while (origHandler != Interlocked.CompareExchange(ref this.updateHandler, newHandler, origHandler));
            }
            remove
            {
                CafeListViewUpdateHandler origHandler, newHandler;
                do
                {
                    origHandler = this.updateHandler;
                    newHandler = (CafeListViewUpdateHandler)Delegate.Remove(origHandler, value);
                }
                while (origHandler != Interlocked.CompareExchange(ref this.updateHandler, newHandler, origHandler));
            }
        }

        /// <summary>
        /// Gets the title of the CafeListView.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                if (this.titleChanged != null)
                    this.titleChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Gets the ViewDescriptor for this view.
        /// </summary>
        public ViewDescriptor Descriptor
        {
            get { return descriptor; }
        }

        /// <summary>
        /// The controller for this CafeListView.
        /// </summary>
        public virtual IController Controller
        {
            get { return this.controller; }
            set
            {
                // Clearing the controller also detaches every item from its controller's view list
                // and cleans the item up, so no item keeps pointing into this list.
                if (value == null)
                {
                    foreach (ListViewItem item in this.Items)
                    {
                        CafeListViewItem cafeItem = item as CafeListViewItem;
                        if (cafeItem != null)
                        {
                            if (cafeItem.Controller.Views.Contains(cafeItem))
                            {
                                cafeItem.Controller.Views.Remove(cafeItem);
                                cafeItem.DisplayChanged -= listViewItemDisplayChangedHandler;
                                cafeItem.CleanUp();
                            }
                            this.Children.Remove(cafeItem);
                        }
                    }
                    if (this.Children != null)
                        this.Children.Clear();
                    this.Items.Clear();
                    this.currentSelectedItems.Clear();
                }
                controller = value;
            }
        }

        /// <summary>
        /// The view container which is the parent of this CafeListView.
        /// </summary>
        public IView ParentView
        {
            get { return this.parent; }
            set { parent = value; }
        }

        /// <summary>
        /// Whether this CafeListView is displayed. It is true initially. When it is not displayed, Displayed
        /// is set to false so DisplayChanged event handler can be notified.
        /// </summary>
        public bool Displayed
        {
            get { return displayed; }
            set
            {
                displayed = value;
                if (this.displayChanged != null)
                    this.displayChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns whether this object is available.
        /// </summary>
        public virtual bool Available
        {
            get { return true; }
        }

        /// <summary>
        /// Whether this CafeListView is active.
        /// </summary>
        public virtual bool Active
        {
            get { return active; }
            set { active = value; }
        }

        /// <summary>
        /// Whether this CafeListView is valid. This is used for initial display of the CafeListView only.
        /// Once it is parented, the default is true and it is not used.
        /// </summary>
        public virtual bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        /// <summary>
        /// Whether this CafeListView is read only. It is false by default.
        /// </summary>
        public virtual bool ReadOnly
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// True only if this listview could be the top frame for a Cafe pane
        /// with views for a list of controllers of the same type
        /// </summary>
        public bool SupportsMultipleControllers { get { return false; } }

        // ======================================================================
        // Methods
        // ======================================================================
        /// <summary>
        /// Cleans up this CafeListView.
        /// This method cleans up the ListView and all the related data but not the item itself.
        /// Controller.ProcessView calls view.CleanUp after it's been removed from
        /// controller.views but before it's added to viewcontainer.views.  If this method
        /// calls back into Controller.ProcessView it will loop infinitely.
        /// </summary>
        public virtual void CleanUp()
        {
            SaveLayout();
            // Init subscribes only when appState is not null.
            if (this.appState != null)
                this.appState.SelectChange -= this.appStateSelectChangeHandler;
            UnregisterContextActionCommandClickHandler();
            if (contextMenu != null)
                contextMenu.ItemClicked -= contextMenuItemClickedHandler;
            foreach (CafeListViewItem item in children)
            {
                item.CleanUp();
            }
            children.Clear();
            Items.Clear();
            currentSelectedItems.Clear();
            Columns.Clear();
            this.ParentView = null;
            // The controller is set to null last, because its setter clears the items and
            // SaveLayout needs the columns still present.
            this.Controller = null;
        }

        /// <summary>
        /// Gets the actions for this CafeListView from the specified ActionType and ActionContext.
        /// </summary>
        /// <param name="actionType">The ActionType</param>
        /// <param name="actionContext">The ActionContext</param>
        /// <param name="arg">The object arg</param>
        /// <returns>The ActionCollection containing the actions.</returns>
        public virtual ActionCollection GetActions(ActionType actionType, ActionContext actionContext, object arg)
        {
            ActionCollection returnActions = new ActionCollection();
            returnActions.Add(actions);
            if (ActionContext.Context == actionContext)
                returnActions.Add(addedActions);
            return returnActions;
        }

        /// <summary>
        /// Adds actions to this CafeListView.
        /// </summary>
        /// <param name="actions">The ActionCollection</param>
        public void AddActions(ActionCollection actions)
        {
            addedActions = actions;
        }

        /// <summary>
        /// Gets the options for this CafeListView.
        /// </summary>
        /// <returns>An OptionCollection containing the options.</returns>
        public virtual OptionCollection GetOptions()
        {
            return null;
        }

        /// <summary>
        /// Gets the children IView collection for this CafeListView.
        /// </summary>
        public ViewCollection Children
        {
            get { return children; }
        }

        /// <summary>
        /// Inserts an IController object at the given (optional) index as a ListViewItem in this CafeListView.
        /// </summary>
        /// <param name="controller">A controller for a non-sorted insert</param>
        /// <param name="insertOrder">Whether the insert should be in normal sort order</param>
        /// <param name="index">The index at which control is to be inserted.</param>
        /// <returns>The IView that was the result of the insert.</returns>
        public virtual IView Insert(IController controller, InsertOrder insertOrder, int index)
        {
            CafeListViewItem cafeListViewItem = null;
            if (controller.Visibility != ControllerVisibility.Unavailable)
            {
                cafeListViewItem = new CafeListViewItem(controller, this, this.Descriptor);
                Children.Add(cafeListViewItem);
                controller.Views.Add(cafeListViewItem);
                if (insertOrder == InsertOrder.Index)
                {
                    Items.Insert(index != -1 ? index : Items.Count, cafeListViewItem);
                }
                else if (insertOrder != InsertOrder.Sorted)
                {
                    // Top and Bottom inserts ignore index, and the InsertOrder is kept on the item
                    // so the comparer leaves it pinned there.
                    Items.Insert(insertOrder == InsertOrder.Top ? 0 : Items.Count, cafeListViewItem);
                    cafeListViewItem.InsertOrder = insertOrder;
                }
                else if (index != -1 && index <= Items.Count)
                {
                    Items.Insert(index, cafeListViewItem);
                }
                else
                {
                    Items.Add(cafeListViewItem);
                }
                cafeListViewItem.DisplayChanged += listViewItemDisplayChangedHandler;
                if (updateHandler != null)
                    updateHandler(this, new CafeListViewUpdateEventArgs(CafeListViewUpdateEventArgs.ChangeType.ItemsAdded));
            }
            return cafeListViewItem;
        }

        /// <summary>
        /// Removes an IController object as a ListViewItem in this CafeListView.
        /// </summary>
        /// <param name="controller">The IController object to be removed.</param>
        /// <returns>The IView that was removed.</returns>
        public virtual IView Remove(IController controller)
        {
            for (int i = 0; i < controller.Views.Count; i++)
            {
                IView view = controller.Views[i];
                if (view is CafeListViewItem && Children.Contains(view))
                {
                    CafeListViewItem cafeListViewItem = view as CafeListViewItem;
                    if (Items.Contains(cafeListViewItem))
                    {
                        bool selected = cafeListViewItem.Selected;
                        Items.Remove(cafeListViewItem);
                        cafeListViewItem.DisplayChanged -= listViewItemDisplayChangedHandler;
                        controller.Views.Remove(view);
                        view.CleanUp();
                        // Removing a selected item changes the selection, so a select event is
                        // sent right away, without adding to the navigation history.
                        if (selected == true)
                            HandleSelectionChangedEvent(false);
                    }
                    Children.Remove(view);
                    if (updateHandler != null)
                        updateHandler(this, new CafeListViewUpdateEventArgs(CafeListViewUpdateEventArgs.ChangeType.ItemsRemoved));
                    return view;
                }
            }
            return null;
        }

        /// <summary>
        /// If an item is added or deleted from the Items collection, this method should
        /// be called. This method updates the CafeListView to reflect the new Items.
        /// </summary>
        /// <param name="updateMode">The updating mode.</param>
        public void UpdateView(ViewUpdateMode updateMode)
        {
            if (Controller != null && Controller.ModelItem != null)
            {
                BeginViewUpdate();
                if (updateMode == ViewUpdateMode.Full)
                {
                    View savedView = View;
                    // Items are rebuilt in Details view, and the saved view is put back at the
                    // end.
                    View = View.Details;

                    foreach (ListViewItem item in Items)
                    {
                        CafeListViewItem cafeListViewItem = item as CafeListViewItem;
                        if (cafeListViewItem.Controller.Views.Contains(cafeListViewItem))
                        {
                            cafeListViewItem.Controller.Views.Remove(cafeListViewItem);
                            cafeListViewItem.DisplayChanged -= listViewItemDisplayChangedHandler;
                            cafeListViewItem.CleanUp();
                        }
                        this.Children.Remove(cafeListViewItem);
                    }
                    if (this.Children != null)
                        this.Children.Clear();
                    this.Items.Clear();
                    // The item sorter is detached while items are inserted so each insert does not
                    // re-sort the list. It is restored afterwards, and a new comparer is created
                    // if none was set.
                    IComparer tempListViewItemSorter = ListViewItemSorter;
                    ListViewItemSorter = null;

                    // Progress is reported every y items, where y is the smallest power of ten
                    // above Children.Count / 50. For 1200 children x starts at 24 and the loop
                    // gives y = 100, so twelve status messages. Under 50 children x is 0 and y
                    // stays 1, so every item is reported.
                    int x = controller.Children.Count / 50;
                    int y = 1;
                    while (x > 0)
                    {
                        x /= 10;
                        y *= 10;
                    }

                    int cnt = 0;
                    foreach (IController childController in controller.Children)
                    {
                        cnt = cnt + 1;
                        if (cnt % y == 0)
                        {
                            string s = IXCafe.FormatString("CafeListView.ProgressFeedback.InsertItem", cnt);
                            MessageEvent me = new MessageEvent(this, s, MessageEventType.StatusInfo);
                            controller.ProcessAppEvent(me);
                        }

                        // In checkbox mode every available child is listed. Otherwise only
                        // visible children are shown.
                        if (CheckBoxes)
                        {
                            if (childController.Visibility != ControllerVisibility.Unavailable)
                                Insert(childController, childController.InsertOrder, -1);
                        }
                        else if (childController.Visibility == ControllerVisibility.Visible)
                            Insert(childController, childController.InsertOrder, childController.InsertIndex);
                    }
                    ListViewItemSorter = tempListViewItemSorter;
                    if (ListViewItemSorter == null)
                        ListViewItemSorter = new CafeListViewItemComparer(this);
                    if (updateHandler != null)
                        updateHandler(this, new CafeListViewUpdateEventArgs(CafeListViewUpdateEventArgs.ChangeType.ItemsUpdated));
                    View = savedView;
                    UpdateSortArrow();
                }
                else if (updateMode == ViewUpdateMode.ViewContainerRefresh)
                {
                    foreach (IController childController in controller.Children)
                    {
                        bool found = false;
                        foreach (IView view in childController.Views)
                        {
                            if (view is CafeListViewItem)
                            {
                                CafeListViewItem viewTreeNode = view as CafeListViewItem;
                                if (viewTreeNode.ParentView == this)
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (this.CheckBoxes)
                        {
                            if (found == false && childController.Visibility != ControllerVisibility.Unavailable)
                                Insert(childController, childController.InsertOrder, -1);
                            else if (found == true && childController.Visibility == ControllerVisibility.Unavailable)
                                Remove(childController);
                        }
                        else
                        {
                            if (found == false && childController.Visibility == ControllerVisibility.Visible)
                                Insert(childController, childController.InsertOrder, -1);
                            else if (found == true && childController.Visibility != ControllerVisibility.Visible)
                                Remove(childController);
                        }
                    }
                }

                // Columns are fitted only once for each descriptor, the first time there are
                // items. After that, sizes the user changes are kept.
                if (!this.Descriptor.ColumnDescriptors.ColumnWidthsUpdated && 0 < Items.Count)
                {
                    this.UpdateColumnWidths();
                    Descriptor.ColumnDescriptors.ColumnWidthsUpdated = true;
                    SaveLayout();
                }
                Valid = true;

                EndViewUpdate();
            }
        }

        /// <summary>
        /// Called to begin an update to this CafeListView's display which is about to be changed.
        /// This enables the updating of the item display without causing a delayed display due
        /// to the drawing of the individual items.
        /// </summary>
        public void BeginViewUpdate()
        {
            // Calls nest. Only the outermost Begin turns sorting off and stores the sort state,
            // and only the matching outermost End restores it, so inserts in between are not
            // re-sorted.
            if (Controller != null && beginViewUpdateCount == 0)
            {
                isInViewUpdate = true;
                Controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitBegin));
                BeginUpdate();
                oldSortOrder = Sorting;
                oldInternalSortOrder = InternalSortOrder;
                Sorting = SortOrder.None;
                InternalSortOrder = SortOrder.None;
            }
            beginViewUpdateCount++;
        }

        /// <summary>
        /// Called to end an update to this CafeListView's display which is about to be changed.
        /// This enables the updating of the item display without causing a delayed display due
        /// to the drawing of the individual items.
        /// </summary>
        public void EndViewUpdate()
        {
            beginViewUpdateCount--;
            if (Controller != null && beginViewUpdateCount == 0)
            {
                InternalSortOrder = oldInternalSortOrder;
                Sorting = oldSortOrder;
                UpdateSortArrow();

                EndUpdate();
                Controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitEnd));
                isInViewUpdate = false;
            }
            // An extra End call is clamped to zero, so the next Begin still counts as the
            // outermost one.
            if (beginViewUpdateCount < 0)
            {
                beginViewUpdateCount = 0;
            }
        }

        /// <summary>
        /// Whether we are in a view update Begin - End region.
        /// </summary>
        public bool IsInViewUpdate
        {
            get
            {
                return isInViewUpdate;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the active view.
        /// </summary>
        public virtual IView ActiveView
        {
            get { return null; }
            set { }
        }

        #region ISetStatusInfo Members

        /// <summary>
        /// Updates the status info.
        /// </summary>
        /// <param name="infoText">The status info text.</param>
        /// <param name="panel">The index of the panel.</param>
        /// <param name="view">The IView object that needs to update its status info.</param>
        /// <param name="msgBoxIcon">The message box icon to display in the status bar.</param>
        /// <returns>True if success. False otherwise.</returns>
        public virtual bool SetStatusInfo(string infoText, int panel, IView view, MessageBoxIcon msgBoxIcon)
        {
            return false; // this has to be handled by the top level window
        }

        #endregion

        // ======================================================================
        // Event handling and helper methods
        // ======================================================================
        #region Event handling and helper methods

        /// <summary>
        /// Handler for AppState - SelectChange event. Selects the items that are
        /// selected in the application state.
        /// </summary>
        private void AppState_SelectChange(object sender, SelectChangeEventArgs e)
        {
            // Selections this list reports itself are not applied back to it, and a hidden list
            // does not track selections.
            if (!inHandleSelectionChangedEvent && Displayed && e.UpdateAreas)
            {
                SelectedItems.Clear();
                foreach (IController controller in this.appState.SelectedItems)
                {
                    foreach (ListViewItem listViewItem in this.Items)
                    {
                        CafeListViewItem cafeListViewItem = listViewItem as CafeListViewItem;
                        if (cafeListViewItem != null && cafeListViewItem.Controller == controller)
                        {
                            cafeListViewItem.Selected = true;
                            // The list does not scroll when the selection came from a list area.
                            if (e.SelectedAreaType != AreaType.List)
                                cafeListViewItem.EnsureVisible();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handler for ListViewItem - DisplayChanged event
        /// </summary>
        private void listViewItem_DisplayChanged(object sender, EventArgs e)
        {
            CafeListViewItem cafeListViewItem = sender as CafeListViewItem;
            if (cafeListViewItem.Displayed)
            {
                if (!Items.Contains(cafeListViewItem))
                    Items.Add(cafeListViewItem);
            }
            else
            {
                if (Items.Contains(cafeListViewItem))
                    Items.Remove(cafeListViewItem);
            }
        }

        /// <summary>
        /// Handler for ContextMenu- RightClick event
        /// </summary>
        private void contextActionCommand_Click(object sender, EventArgs e)
        {
            if (selectionChanged)
                HandleSelectionChangedEvent(true);
            selectionChanged = false;
            UnregisterContextActionCommandClickHandler();
        }

        /// <summary>
        /// Handler for DisplayChanged event.
        /// </summary>
        protected void CafeListView_DisplayChanged(object sender, EventArgs e)
        {
            // Once the list is shown with items, the default-width flag is cleared so Init's
            // one-time fitting does not run again.
            if (defaultColumnWidths && Displayed && Items.Count > 0)
                defaultColumnWidths = false;
        }

        /// <summary>
        /// Context menu event handler 
        /// </summary>
        void contextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The clicked item is tracked so that any selection change still pending is reported
            // before the item's command runs.
            RegisterContextActionCommandClickHandler(e.ClickedItem);
        }
        #endregion
    }
    #endregion
}

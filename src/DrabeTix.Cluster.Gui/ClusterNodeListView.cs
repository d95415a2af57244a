/*
 * Lists the nodes of a cluster in a details list view, one row per node. Each row shows a state
 * icon and text, name, operation type, total processing time, succeeded and failed counts,
 * exclusive operation types and priority. Assigning ClusterProperties fills the rows from its node
 * collection and subscribes to that collection's StateChanged event. The event handler inserts,
 * removes, updates or clears rows and refreshes the count in the title. A right-click context menu
 * suspends, releases, looks up or resets nodes through the load manager, naming each node by the
 * text in its row. Clicking a column header sorts the rows through a nested comparer.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DrabeTix.Collections;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Cluster.Gui.Properties;

namespace DrabeTix.Cluster
{
    /// <summary>
    /// ClusterNodeListView
    /// </summary>
    public class ClusterNodeListView : UserControl
    {
        private static ITrace trace = TraceManager.GetTracer(typeof(ClusterNodeListView));

        #region attributes
        private ColumnHeader columnClusterNodeState;
        private ColumnHeader columnClusterNodeName;
        private ColumnHeader columnClusterNodeOperationType;
        private ColumnHeader columnClusterNodeExclusiveOperationTypes;
        private ColumnHeader columnClusterNodeTotalTime;
        private ColumnHeader columnClusterNodeSucceededOperations;
        private ListView listView;
        private ImageList imageList;
        private IContainer components;
        private Label labelTitle;
        /// <summary>
        /// These column positions must match the order of headers added in InitializeComponent and
        /// the order in which MakeItem appends sub-items. Row updates, the context menu and the
        /// comparer all address cells by these numbers. Index 0 is the item's own text, which shows
        /// the node state.
        /// </summary>
        internal const int columnClusterNodeStateIndex = 0;
        internal const int columnClusterNodeNameIndex = 1;
        internal const int columnClusterNodeOperationTypeIndex = 2;
        internal const int columnClusterNodeTotalTimeIndex = 3;
        internal const int columnClusterNodeSucceededOperationsIndex = 4;
        internal const int columnClusterNodeFailedOperationsIndex = 5;
        internal const int columnClusterNodeExclusiveOperationTypesIndex = 6;
        internal const int columnClusterNodePriorityIndex = 7;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem suspendClusterNodeToolStripMenuItem;
        private ToolStripMenuItem releaseClusterNodeToolStripMenuItem;
        private ToolStripMenuItem lookupClusterNodeToolStripMenuItem;
        private ToolStripMenuItem resetClusterNodeToolStripMenuItem;
        /// <summary>
        /// Holds the name of the row under the last right-click, or is empty if that click hit no
        /// row. The menu actions fall back to it only when no row is selected.
        /// </summary>
        private string selectedClusterNodeName = string.Empty;
        /// <summary>
        /// Starts as None, the enum default. While it is None, rows stay in the same positions as
        /// the node collection, so collection events can use e.Index directly. Once any column has
        /// been clicked, it is Ascending or Descending and never returns to None, and rows are then
        /// found by node id.
        /// </summary>
        private  SortOrder sortOrder;
        private ColumnHeader columnClusterNodePriority;
        private ColumnHeader columnClusterNodeFailedOperations;
        #endregion

        private ClusterProperties clusterProperties;

        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ClusterNodeListView()
        {
            InitializeComponent();
            try
            {
                // Appends the initial count to the title. If reading the resource throws, the
                // exception is swallowed and the title keeps the text applied by
                // InitializeComponent.
                this.labelTitle.Text = Resources.ClusterNodeListView_LabelTitle_Text + " (0)";
            }
            catch { }
        }
        #endregion

        #region dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClusterNodeListView));
            this.listView = new System.Windows.Forms.ListView();
            this.columnClusterNodeState = new System.Windows.Forms.ColumnHeader();
            this.columnClusterNodeName = new System.Windows.Forms.ColumnHeader();
            this.columnClusterNodeOperationType = new System.Windows.Forms.ColumnHeader();
            this.columnClusterNodeTotalTime = new System.Windows.Forms.ColumnHeader();
            this.columnClusterNodeSucceededOperations = new System.Windows.Forms.ColumnHeader();
            this.columnClusterNodeExclusiveOperationTypes = new System.Windows.Forms.ColumnHeader();
            this.columnClusterNodePriority = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.suspendClusterNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.releaseClusterNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lookupClusterNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetClusterNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.labelTitle = new System.Windows.Forms.Label();
            this.columnClusterNodeFailedOperations = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnClusterNodeState,
            this.columnClusterNodeName,
            this.columnClusterNodeOperationType,
            this.columnClusterNodeTotalTime,
            this.columnClusterNodeSucceededOperations,
            this.columnClusterNodeFailedOperations,
            this.columnClusterNodeExclusiveOperationTypes,
            this.columnClusterNodePriority});
            resources.ApplyResources(this.listView, "listView");
            this.listView.FullRowSelect = true;
            this.listView.LargeImageList = this.imageList;
            this.listView.Name = "listView";
            this.listView.SmallImageList = this.imageList;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
            this.listView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDown);
            // 
            // columnClusterNodeState
            // 
            resources.ApplyResources(this.columnClusterNodeState, "columnClusterNodeState");
            // 
            // columnClusterNodeName
            // 
            resources.ApplyResources(this.columnClusterNodeName, "columnClusterNodeName");
            // 
            // columnClusterNodeOperationType
            // 
            resources.ApplyResources(this.columnClusterNodeOperationType, "columnClusterNodeOperationType");
            // 
            // columnClusterNodeTotalTime
            // 
            resources.ApplyResources(this.columnClusterNodeTotalTime, "columnClusterNodeTotalTime");
            // 
            // columnClusterNodeSucceededOperations
            // 
            resources.ApplyResources(this.columnClusterNodeSucceededOperations, "columnClusterNodeSucceededOperations");
            // 
            // columnClusterNodeExclusiveOperationTypes
            // 
            resources.ApplyResources(this.columnClusterNodeExclusiveOperationTypes, "columnClusterNodeExclusiveOperationTypes");
            // 
            // columnClusterNodePriority
            // 
            resources.ApplyResources(this.columnClusterNodePriority, "columnClusterNodePriority");
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "nav_plain_red.png");
            this.imageList.Images.SetKeyName(1, "nav_plain_green.png");
            this.imageList.Images.SetKeyName(2, "gear.png");
            this.imageList.Images.SetKeyName(3, "error.png");
            this.imageList.Images.SetKeyName(4, "plug_delete.png");
            this.imageList.Images.SetKeyName(5, "nav_plain_blue.png");
            this.imageList.Images.SetKeyName(6, "forbidden.png");
            this.imageList.Images.SetKeyName(7, "nav_down_right_green.png");
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.suspendClusterNodeToolStripMenuItem,
            this.releaseClusterNodeToolStripMenuItem,
            this.lookupClusterNodeToolStripMenuItem,
            this.resetClusterNodeToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // suspendClusterNodeToolStripMenuItem
            // 
            this.suspendClusterNodeToolStripMenuItem.Name = "suspendClusterNodeToolStripMenuItem";
            resources.ApplyResources(this.suspendClusterNodeToolStripMenuItem, "suspendClusterNodeToolStripMenuItem");
            this.suspendClusterNodeToolStripMenuItem.Click += new System.EventHandler(this.suspendClusterNodeToolStripMenuItem_Click);
            // 
            // releaseClusterNodeToolStripMenuItem
            // 
            this.releaseClusterNodeToolStripMenuItem.Name = "releaseClusterNodeToolStripMenuItem";
            resources.ApplyResources(this.releaseClusterNodeToolStripMenuItem, "releaseClusterNodeToolStripMenuItem");
            this.releaseClusterNodeToolStripMenuItem.Click += new System.EventHandler(this.releaseClusterNodeToolStripMenuItem_Click);
            // 
            // lookupClusterNodeToolStripMenuItem
            // 
            this.lookupClusterNodeToolStripMenuItem.Name = "lookupClusterNodeToolStripMenuItem";
            resources.ApplyResources(this.lookupClusterNodeToolStripMenuItem, "lookupClusterNodeToolStripMenuItem");
            this.lookupClusterNodeToolStripMenuItem.Click += new System.EventHandler(this.lookupClusterNodeToolStripMenuItem_Click);
            // 
            // resetClusterNodeToolStripMenuItem
            // 
            this.resetClusterNodeToolStripMenuItem.Name = "resetClusterNodeToolStripMenuItem";
            resources.ApplyResources(this.resetClusterNodeToolStripMenuItem, "resetClusterNodeToolStripMenuItem");
            this.resetClusterNodeToolStripMenuItem.Click += new System.EventHandler(this.resetClusterNodeToolStripMenuItem_Click);
            // 
            // labelTitle
            // 
            this.labelTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // columnClusterNodeFailedOperations
            // 
            resources.ApplyResources(this.columnClusterNodeFailedOperations, "columnClusterNodeFailedOperations");
            // 
            // ClusterNodeListView
            // 
            this.Controls.Add(this.listView);
            this.Controls.Add(this.labelTitle);
            this.Name = "ClusterNodeListView";
            resources.ApplyResources(this, "$this");
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region properties
        /// <summary>
        /// Gets/Sets ClusterProperties
        /// </summary>
        public ClusterProperties ClusterProperties
        {
            get
            {
                return this.clusterProperties;
            }
            set
            {
                if (this.clusterProperties == value)
                {
                    return;
                }

                // Rows of the old collection go first. Nodes already in the new collection are
                // listed below in collection order; later rows appear through Insert events.
                this.listView.Items.Clear();
                // Shows a count of 0 at once; the title is refreshed again below after rows for a
                // new collection are added.
                this.ShowTitle();

                if (this.clusterProperties != null)
                {
                    // Detaching from the old collection stops its later events from editing rows
                    // that now belong to a different collection.
                    this.clusterProperties.ClusterNodes.StateChanged -= new DrabeTix.Collections.CollectionStateChangedEventHandler(this.ClusterNodes_StateChanged);
                }

                this.clusterProperties = value;

                if (this.clusterProperties != null)
                {
                    foreach (ClusterNodeProperties clusterNodeProperties in this.clusterProperties.ClusterNodes.List)
                    {
                        this.listView.Items.Add(this.MakeItem(null, clusterNodeProperties));
                    }
                    this.ShowTitle();
                    // From here on, ClusterNodes_StateChanged keeps the list in step with the
                    // collection.
                    this.clusterProperties.ClusterNodes.StateChanged += new DrabeTix.Collections.CollectionStateChangedEventHandler(this.ClusterNodes_StateChanged);
                }
            }
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Mirrors one collection change into the list view, then refreshes the count in the title.
        /// While the list is unsorted, e.Index is taken as the row position. Once it is sorted,
        /// insertions are appended, and removals and updates find the row by ClusterNodeId through
        /// FindListViewItem.
        /// </summary>
        private void ClusterNodes_StateChanged(object sender, CollectionStateChangedEventArgs e)
        {
            // The as-cast gives null if the item is not a ClusterNodeProperties; the Cleared
            // branch does not use it.
            ClusterNodeProperties clusterNodeProperties = e.Item as ClusterNodeProperties;
            switch (e.Action)
            {
                case CollectionStateChangedAction.Inserted:
                    if (this.sortOrder == SortOrder.None)
                    {
                        this.listView.Items.Insert(e.Index, this.MakeItem(null, clusterNodeProperties));
                    }
                    else
                    {
                        this.listView.Items.Add(this.MakeItem(null, clusterNodeProperties));
                    }
                    break;
                case CollectionStateChangedAction.Removed:
                    if (this.sortOrder == SortOrder.None)
                    {
                        this.listView.Items.RemoveAt(e.Index);
                    }
                    else
                    {
                        this.listView.Items.Remove(this.FindListViewItem(clusterNodeProperties));
                    }
                    break;
                case CollectionStateChangedAction.ItemStateChanged:
                    if (this.sortOrder == SortOrder.None)
                    {
                        // Passing the existing row makes MakeItem rewrite its cells in place
                        // instead of building a new row.
                        this.MakeItem(this.listView.Items[e.Index], clusterNodeProperties);
                    }
                    else
                    {
                        this.MakeItem(this.FindListViewItem(clusterNodeProperties), clusterNodeProperties);
                    }
                    break;
                case CollectionStateChangedAction.Cleared:
                    this.listView.Items.Clear();
                    break;
            }

            this.ShowTitle();
        }
        #endregion

        #region private methods
        private void ShowTitle()
        {
            this.labelTitle.Text = String.Format("{0} ({1})", Resources.ClusterNodeListView_LabelTitle_Text, this.listView.Items.Count);
        }
        /// <summary>
        /// Scans the rows in order and returns the first one whose Tag has the same ClusterNodeId,
        /// or null if none matches. MakeItem sets every row's Tag, so the cast holds for rows this
        /// control created.
        /// </summary>
        private ListViewItem FindListViewItem(ClusterNodeProperties properties)
        {
            string clusterNodeId = properties.ClusterNodeId;

            int count = this.listView.Items.Count;
            for (int i = 0; i < count; ++i)
            {
                if (((ClusterNodeProperties)this.listView.Items[i].Tag).ClusterNodeId == clusterNodeId)
                {
                    return this.listView.Items[i];
                }
            }

            return null;
        }
        /// <summary>
        /// Builds a new row when item is null, otherwise rewrites the given row, and returns it. A
        /// new ListViewItem already holds sub-item 0, its own text, so the Adds below land at
        /// indices 1 through 7 in column order. An existing row is updated through the same index
        /// constants. In both cases the Tag is replaced by the given properties.
        /// </summary>
        private ListViewItem MakeItem(ListViewItem item, ClusterNodeProperties clusterNodeProperties)
        {
            bool newItem = (item == null);

            if (newItem == true)
            {
                item = new ListViewItem(string.Empty);
            }

            item.Tag = clusterNodeProperties;

            // Each state picks the image whose position in imageList matches its index, together
            // with a localized state text. A state not listed here leaves a new row with empty
            // text and no image set, and leaves an existing row's icon and text unchanged.
            switch (clusterNodeProperties.State)
            {
                case ClusterNodeState.Off:
                    item.ImageIndex = 0;
                    item.Text = Resources.ClusterNodeListView_ClusterNodeState_Startup;
                    break;
                case ClusterNodeState.Ready:
                    item.ImageIndex = 1;
                    item.Text = Resources.ClusterNodeListView_ClusterNodeState_Ready;
                    break;
                case ClusterNodeState.Processing:
                    item.ImageIndex = 2;
                    item.Text = Resources.ClusterNodeListView_ClusterNodeState_Processing;
                    break;
                case ClusterNodeState.Error:
                    item.ImageIndex = 3;
                    item.Text = Resources.ClusterNodeListView_ClusterNodeState_Error;
                    break;
                case ClusterNodeState.Offline:
                    item.ImageIndex = 4;
                    item.Text = Resources.ClusterNodeListView_ClusterNodeState_Offline;
                    break;
                case ClusterNodeState.Suspended:
                    item.ImageIndex = 5;
                    item.Text = Resources.ClusterNodeListView_ClusterNodeState_Suspended;
                    break;
                case ClusterNodeState.Closing:
                    item.ImageIndex = 6;
                    item.Text = Resources.ClusterNodeListView_ClusterNodeState_Closing;
                    break;
                case ClusterNodeState.End:
                    item.ImageIndex = 7;
                    item.Text = Resources.ClusterNodeListView_ClusterNodeState_End;
                    break;
            }

            if (newItem == true)
            {
                item.SubItems.Add(clusterNodeProperties.Name);
            }
            else
            {
                item.SubItems[ClusterNodeListView.columnClusterNodeNameIndex].Text = clusterNodeProperties.Name;
            }

            if (newItem == true)
            {
                item.SubItems.Add(clusterNodeProperties.OperationTypeName);
            }
            else
            {
                item.SubItems[ClusterNodeListView.columnClusterNodeOperationTypeIndex].Text = clusterNodeProperties.OperationTypeName;
            }

            TimeSpan duration = clusterNodeProperties.TotalProcessingTime;
            // Shows days right-aligned to width 2, then two-digit hours, minutes and seconds. For
            // example, 1 day 2 h 3 min 4 s gives " 1.02:03:04" with a leading space, and 100 days
            // or more widens the first field.
            string durationText = string.Format("{0,2}.{1,2:00}:{2,2:00}:{3,2:00}", duration.Days, duration.Hours, duration.Minutes, duration.Seconds);

            if (newItem == true)
            {
                item.SubItems.Add(durationText);
            }
            // For a new row this writes the same text the Add just placed; for an existing row it
            // is the update.
            item.SubItems[ClusterNodeListView.columnClusterNodeTotalTimeIndex].Text = durationText;

            if (newItem == true)
            {
                item.SubItems.Add(clusterNodeProperties.SucceededOperations.ToString());
            }
            else
            {
                item.SubItems[ClusterNodeListView.columnClusterNodeSucceededOperationsIndex].Text = clusterNodeProperties.SucceededOperations.ToString();
            }

            if (newItem == true)
            {
                item.SubItems.Add(clusterNodeProperties.FailedOperations.ToString());
            }
            else
            {
                item.SubItems[ClusterNodeListView.columnClusterNodeFailedOperationsIndex].Text = clusterNodeProperties.FailedOperations.ToString();
            }

            // Joins names with commas and no spaces, so A and B give A,B. A null or empty list
            // gives an empty cell.
            string exclusiveOperationTypesText = string.Empty;
            if (clusterNodeProperties.ExclusiveOperationTypes != null)
            {
                foreach (string name in clusterNodeProperties.ExclusiveOperationTypes)
                {
                    if (exclusiveOperationTypesText != string.Empty)
                    {
                        exclusiveOperationTypesText += ",";
                    }
                    exclusiveOperationTypesText += name;
                }
            }
            if (newItem == true)
            {
                item.SubItems.Add(exclusiveOperationTypesText);
            }
            else
            {
                item.SubItems[ClusterNodeListView.columnClusterNodeExclusiveOperationTypesIndex].Text = exclusiveOperationTypesText;
            }

            if (newItem == true)
            {
                item.SubItems.Add(clusterNodeProperties.Priority.ToString());
            }
            else
            {
                item.SubItems[ClusterNodeListView.columnClusterNodePriorityIndex].Text = clusterNodeProperties.Priority.ToString();
            }

            return item;
        }

        /// <summary>
        /// Handles right-clicks only, recording the row under the cursor and opening the context
        /// menu there. The name is cleared first, so a click on empty space leaves no fallback
        /// target, and in that case no menu is shown.
        /// </summary>
        private void listView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.selectedClusterNodeName = string.Empty;

                ListViewItem item = this.listView.GetItemAt(e.X, e.Y);
                if (item == null)
                {
                    return;
                }

                // Marks the row as selected, so the menu actions, which prefer SelectedItems,
                // include it.
                item.Selected = true;
                this.selectedClusterNodeName = item.SubItems[ClusterNodeListView.columnClusterNodeNameIndex].Text;

                this.contextMenuStrip.Show(this,new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Each menu handler acts on every selected row by its name-column text and uses the
        /// right-clicked name only when nothing is selected. In this handler, an exception from one
        /// node ends the loop, so the remaining selected nodes are skipped and the error is shown
        /// in a message box.
        /// </summary>
        private void suspendClusterNodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.listView.SelectedItems.Count > 0)
                {
                    foreach (ListViewItem item in this.listView.SelectedItems)
                    {
                        this.SuspendOneClusterNode(item.SubItems[ClusterNodeListView.columnClusterNodeNameIndex].Text);
                    }
                    return;
                }

                this.SuspendOneClusterNode(this.selectedClusterNodeName);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Load Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void releaseClusterNodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.listView.SelectedItems.Count > 0)
            {
                foreach (ListViewItem item in this.listView.SelectedItems)
                {
                    this.ReleaseOneClusterNode(item.SubItems[ClusterNodeListView.columnClusterNodeNameIndex].Text);
                }
                return;
            }

            this.ReleaseOneClusterNode(this.selectedClusterNodeName);
        }

        private void lookupClusterNodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.listView.SelectedItems.Count > 0)
            {
                foreach (ListViewItem item in this.listView.SelectedItems)
                {
                    this.LookupOneClusterNode(item.SubItems[ClusterNodeListView.columnClusterNodeNameIndex].Text);
                }
                return;
            }

            this.LookupOneClusterNode(this.selectedClusterNodeName);
        }

        private void resetClusterNodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.listView.SelectedItems.Count > 0)
            {
                foreach (ListViewItem item in this.listView.SelectedItems)
                {
                    this.ResetOneClusterNode(item.SubItems[ClusterNodeListView.columnClusterNodeNameIndex].Text);
                }
                return;
            }

            this.ResetOneClusterNode(this.selectedClusterNodeName);
        }

        /// <summary>
        /// Looks the node up by name in the load manager's node collection. An empty name, no
        /// properties or no such node means nothing is done, and exceptions from the lookup or
        /// Suspend reach the caller.
        /// </summary>
        private void SuspendOneClusterNode(string nodeName)
        {
            if (string.IsNullOrEmpty(nodeName))
            {
                return;
            }

            if (clusterProperties == null)
            {
                return;
            }

            IClusterNode clusterNode = clusterProperties.LoadManager.ClusterNodes[nodeName];
            if (clusterNode == null)
            {
                return;
            }

            clusterNode.Suspend();
        }
        /// <summary>
        /// This method and the two after it follow the same lookup as SuspendOneClusterNode but
        /// swallow every exception. A failure on one node is therefore not reported, and the menu
        /// handler's loop goes on with the next selected node.
        /// </summary>
        private void ReleaseOneClusterNode(string nodeName)
        {
            try
            {
                if (string.IsNullOrEmpty(nodeName))
                {
                    return;
                }

                if (clusterProperties == null)
                {
                    return;
                }

                IClusterNode clusterNode = clusterProperties.LoadManager.ClusterNodes[nodeName];
                if (clusterNode == null)
                {
                    return;
                }

                clusterNode.Release();
            }
            catch { }
        }
        private void LookupOneClusterNode(string nodeName)
        {
            try
            {
                if (string.IsNullOrEmpty(nodeName))
                {
                    return;
                }

                if (clusterProperties == null)
                {
                    return;
                }

                IClusterNode clusterNode = clusterProperties.LoadManager.ClusterNodes[nodeName];
                if (clusterNode == null)
                {
                    return;
                }

                clusterNode.Lookup();
            }
            catch { }
        }
        private void ResetOneClusterNode(string nodeName)
        {
            try
            {
                if (string.IsNullOrEmpty(nodeName))
                {
                    return;
                }

                if (clusterProperties == null)
                {
                    return;
                }

                IClusterNode clusterNode = clusterProperties.LoadManager.ClusterNodes[nodeName];
                if (clusterNode == null)
                {
                    return;
                }

                clusterNode.Reset();
            }
            catch { }
        }

        /// <summary>
        /// The order toggles whichever column is clicked: None or Descending becomes Ascending, and
        /// Ascending becomes Descending. So clicking a different column after an ascending sort
        /// sorts it descending. Assigning a new ListViewItemSorter makes the ListView re-sort its
        /// rows.
        /// </summary>
        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (this.sortOrder == SortOrder.None ||
                this.sortOrder == SortOrder.Descending)
            {
                this.sortOrder = SortOrder.Ascending;
            }
            else
            {
                this.sortOrder = SortOrder.Descending;
            }
            this.listView.ListViewItemSorter = new ClusterNodeListViewItemComparer(e.Column, this.sortOrder);
        }
        #endregion

        /// <summary>
        /// Orders two rows by the text of one column, chosen when the comparer is built, and
        /// applies the chosen direction.
        /// </summary>
        private class ClusterNodeListViewItemComparer : IComparer
        {
            private int columnIndex;
            private SortOrder sortOrder;

            public ClusterNodeListViewItemComparer(int column, SortOrder sortOrder)
            {
                this.columnIndex = column;
                this.sortOrder = sortOrder;
            }
            public int Compare(object x, object y)
            {
                int compareResult = 0;
                // Reads the sub-item texts of the sort column; every row has all eight cells
                // because MakeItem adds them all.
                string xString = ((ListViewItem)x).SubItems[this.columnIndex].Text;
                string yString = ((ListViewItem)y).SubItems[this.columnIndex].Text;

                switch (this.columnIndex)
                {
                    // Names are split at the last dot: the parts before it compare as text and the
                    // parts after it as integers. For example, Node.9 comes before Node.10 in
                    // ascending order. If either name has no dot, the whole names compare as text.
                    case ClusterNodeListView.columnClusterNodeNameIndex:
                        int xIndex = xString.LastIndexOf('.');
                        int yIndex = yString.LastIndexOf('.');

                        if (xIndex < 0 || yIndex < 0)
                        {
                            compareResult = string.Compare(xString, yString);
                        }
                        else
                        {
                            string xTypeString = xString.Substring(0, xIndex);
                            string yTypeString = yString.Substring(0, yIndex);

                            int typeCompareResult = string.Compare(xTypeString, yTypeString);

                            if (typeCompareResult != 0)
                            {
                                compareResult = typeCompareResult;
                            }
                            else
                            {
                                compareResult = this.ComparerInts(xString.Substring(xIndex + 1), yString.Substring(yIndex + 1));
                            }
                        }
                        break;
                    // Succeeded counts compare numerically, so 10 follows 9. All other columns,
                    // including failed counts and priority, compare as culture-sensitive text.
                    case ClusterNodeListView.columnClusterNodeSucceededOperationsIndex:
                        compareResult = this.ComparerInts(xString, yString);
                        break;
                    default:
                        compareResult = string.Compare(xString, yString);
                        break;
                }

                if (this.sortOrder == SortOrder.Ascending)
                {
                    return compareResult;
                }

                // Descending negates the ascending result.
                return compareResult * -1;
            }
            /// <summary>
            /// Returns -1, 0 or 1 from a numeric comparison. If either string does not parse as an
            /// int, it instead compares the two strings as text, for example x against 5.
            /// </summary>
            private int ComparerInts(string xString, string yString)
            {
                int xInt = 0, yInt = 0;

                if (int.TryParse(xString, out xInt) == false)
                {
                    return string.Compare(xString, yString);
                }

                if (int.TryParse(yString, out yInt) == false)
                {
                    return string.Compare(xString, yString);
                }

                if (xInt < yInt)
                {
                    return -1;
                }
                if (xInt > yInt)
                {
                    return 1;
                }
                return 0;
            }
        }
    }
}

/*
 * Shows each operation of a cluster as one row of a details list view, with state, cluster node,
 * operation type, label and start time. Setting ClusterProperties loads the current operations and
 * subscribes to their StateChanged event. That event then inserts, removes, updates or clears
 * rows, and the title shows the row count. Clicking a column header sorts through a nested
 * comparer; once sorted, rows are found by operation name and not by collection index. A
 * right-click menu cancels the clicked operation through the cluster's load manager.
 */
namespace DrabeTix.Cluster
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;

	using DrabeTix.Collections;
	using DrabeTix.Diagnostics.Tracing;

	/// <summary>
	/// UserControl, das alle Operations im Cluster anzeigt.
	/// </summary>
	public class OperationListView : UserControl
	{
		/// <summary>
		/// Orders rows by the text of one column. For the cluster node column it splits at the last
		/// dot and compares the part after it as a number, so "a.9" sorts before "a.10", where
		/// plain string comparison would put "a.10" first.
		/// </summary>
		private class OperationListViewItemComparer : IComparer
		{
			private int columnIndex;
			private SortOrder sortOrder;

			public OperationListViewItemComparer(int column, SortOrder sortOrder)
			{
				this.columnIndex = column;
				this.sortOrder = sortOrder;
			}

			public int Compare(object x, object y)
			{
				int result = 0;

				string x1 = ((ListViewItem)x).SubItems[columnIndex].Text;
				string y1 = ((ListViewItem)y).SubItems[columnIndex].Text;
				switch (columnIndex)
				{
					case columnOperationClusterNodeIndex:
						int dotIndex1 = x1.LastIndexOf('.');
						int dotIndex2 = y1.LastIndexOf('.');
						// If either text has no dot, the whole strings are compared.
						if (dotIndex1 < 0 || dotIndex2 < 0)
						{
							result = string.Compare(x1, y1);
						}
						else
						{
							string nodeAddress1 = x1.Substring(0, dotIndex1);
							string nodeAddress2 = y1.Substring(0, dotIndex2);
							int resultNodeAddress = string.Compare(nodeAddress1, nodeAddress2);
							if (resultNodeAddress == 0)
							{
								result = ComparerInts(x1.Substring(dotIndex1 + 1), y1.Substring(dotIndex2 + 1));
							}
							else
							{
								result = resultNodeAddress;
							}
						}
						break;

					default:
						result = string.Compare(x1, y1);
						break;
				}

				if (sortOrder == SortOrder.Ascending)
				{
					return result;
				}
				return result * -1;
			}

			/// <summary>
			/// Compares numerically when both strings parse as int; otherwise falls back to string
			/// comparison of both.
			/// </summary>
			private int ComparerInts(string xString, string yString)
			{
				int x = 0;
				int y = 0;

				if (!int.TryParse(xString, out x))
				{
					return string.Compare(xString, yString);
				}
				if (!int.TryParse(yString, out y))
				{
					return string.Compare(xString, yString);
				}
				if (x < y)
				{
					return -1;
				}
				if (x > y)
				{
					return 1;
				}
				return 0;
			}
		}

		#region Fields
		private static ITrace trace = TraceManager.GetTracer(typeof(OperationListView));

		private ListView listView;
		private ColumnHeader columnOperationClusterNode;
		private ColumnHeader columnOperationState;
		private ColumnHeader columnOperationStartTime;
		private ColumnHeader columnOperationOperationType;
		private ColumnHeader columnOperationLabel;
		private ImageList imageList;
		private IContainer components;
		private Label labelTitle;

		/// <summary>
		/// These must match both the order of Columns.AddRange and the order in which MakeItem
		/// appends subitems, because the comparer and the update paths address subitems by these
		/// indexes.
		/// </summary>
		private const int columnOperationStateIndex = 0;
		private const int columnOperationClusterNodeIndex = 1;
		private const int columnOperationOperationTypeIndex = 2;
		private const int columnOperationLabelIndex = 3;
		private const int columnOperationStartTimeIndex = 4;

		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem cancelOperationToolStripMenuItem;
		/// <summary>
		/// Holds the name of the row last right-clicked. It is reset to empty when the click hits
		/// no row, so Cancel then does nothing.
		/// </summary>
		private string selectedOperationName = string.Empty;
		/// <summary>
		/// Starts as None, and while it is None, row positions match collection indexes. The first
		/// header click sets it to Ascending, and nothing sets it back to None.
		/// </summary>
		private SortOrder sortOrder;
		private ClusterProperties clusterProperties = null;
		#endregion

		#region Constructor
		public OperationListView()
		{
			InitializeComponent();

			SetDoubleBuffered(listView);
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OperationListView));
			this.listView = new System.Windows.Forms.ListView();
			this.columnOperationState = new System.Windows.Forms.ColumnHeader();
			this.columnOperationClusterNode = new System.Windows.Forms.ColumnHeader();
			this.columnOperationOperationType = new System.Windows.Forms.ColumnHeader();
			this.columnOperationLabel = new System.Windows.Forms.ColumnHeader();
			this.columnOperationStartTime = new System.Windows.Forms.ColumnHeader();
			this.imageList = new System.Windows.Forms.ImageList(components);
			this.labelTitle = new System.Windows.Forms.Label();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.cancelOperationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			//
			// listView
			//
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnOperationState,
            this.columnOperationClusterNode,
            this.columnOperationOperationType,
            this.columnOperationLabel,
            this.columnOperationStartTime});
			resources.ApplyResources(this.listView, "listView");
			this.listView.FullRowSelect = true;
			this.listView.LargeImageList = this.imageList;
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.SmallImageList = this.imageList;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
			this.listView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDown);
			//
			// columnOperationState
			//
			resources.ApplyResources(this.columnOperationState, "columnOperationState");
			//
			// columnOperationClusterNode
			//
			resources.ApplyResources(this.columnOperationClusterNode, "columnOperationClusterNode");
			//
			// columnOperationOperationType
			//
			resources.ApplyResources(this.columnOperationOperationType, "columnOperationOperationType");
			//
			// columnOperationLabel
			//
			resources.ApplyResources(this.columnOperationLabel, "columnOperationLabel");
			//
			// columnOperationStartTime
			//
			resources.ApplyResources(this.columnOperationStartTime, "columnOperationStartTime");
			//
			// imageList
			//
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "nav_plain_red.png");
			this.imageList.Images.SetKeyName(1, "clock.png");
			this.imageList.Images.SetKeyName(2, "gear.png");
			this.imageList.Images.SetKeyName(3, "check.png");
			this.imageList.Images.SetKeyName(4, "error.png");
			this.imageList.Images.SetKeyName(5, "nav_down_right_green.png");
			//
			// labelTitle
			//
			this.labelTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.Name = "labelTitle";
			//
			// contextMenuStrip
			//
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cancelOperationToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip";
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			//
			// cancelOperationToolStripMenuItem
			//
			this.cancelOperationToolStripMenuItem.Name = "cancelOperationToolStripMenuItem";
			resources.ApplyResources(this.cancelOperationToolStripMenuItem, "cancelOperationToolStripMenuItem");
			this.cancelOperationToolStripMenuItem.Click += new System.EventHandler(this.cancelOperationToolStripMenuItem_Click);
			//
			// OperationListView
			//
			this.Controls.Add(this.listView);
			this.Controls.Add(this.labelTitle);
			this.Name = "OperationListView";
			resources.ApplyResources(this, "$this");
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		public ClusterProperties ClusterProperties
		{
			get { return clusterProperties; }
			set
			{
				// Assigning the same object again is ignored, so the rows are not rebuilt and the
				// handler is not subscribed twice.
				if (ReferenceEquals(clusterProperties, value))
				{
					return;
				}

				//Clear items
				listView.Items.Clear();
				// Rows of the new collection are loaded after subscribing. Later StateChanged
				// events keep the list up to date.
				ShowTitle();

				//Unsubscribe
				if (clusterProperties != null)
				{
					// This runs before the field is reassigned, so the property still returns the
					// old object and its handler is removed.
					ClusterProperties.Operations.StateChanged -= Operations_StateChanged;
				}

				clusterProperties = value;

				//Subscribe
				if (clusterProperties != null)
				{
					ClusterProperties.Operations.StateChanged += Operations_StateChanged;
					// Rows are added in collection order, which keeps row index equal to
					// collection index while the list is unsorted.
					foreach (OperationProperties operationProperties in ClusterProperties.Operations.List)
					{
						listView.Items.Add(MakeItem(null, operationProperties));
					}
					ShowTitle();
				}
			}
		}
		#endregion

		#region Update
		private void Operations_StateChanged(object sender, CollectionStateChangedEventArgs e)
		{
			OperationProperties operationProperties = e.Item as OperationProperties;
			switch (e.Action)
			{
				case CollectionStateChangedAction.Inserted:
					// While unsorted, e.Index addresses the row directly. Once sorted, positions
					// differ, so a new row is appended and existing rows are found by operation
					// name.
					if (sortOrder == SortOrder.None)
					{
						listView.Items.Insert(e.Index, MakeItem(null, operationProperties));
					}
					else
					{
						listView.Items.Add(MakeItem(null, operationProperties));
					}
					break;

				case CollectionStateChangedAction.Removed:
					if (sortOrder == SortOrder.None)
					{
						listView.Items.RemoveAt(e.Index);
					}
					else
					{
						listView.Items.Remove(FindListViewItem(operationProperties));
					}
					break;

				case CollectionStateChangedAction.ItemStateChanged:
					if (sortOrder == SortOrder.None)
					{
						MakeItem(listView.Items[e.Index], operationProperties);
					}
					else
					{
						MakeItem(FindListViewItem(operationProperties), operationProperties);
					}
					break;

				case CollectionStateChangedAction.Cleared:
					listView.Items.Clear();
					break;
			}

			ShowTitle();
		}

		/// <summary>
		/// The title is the resource text followed by the current row count in parentheses.
		/// </summary>
		private void ShowTitle()
		{
			labelTitle.Text = string.Format("{0} ({1})", DrabeTix.Cluster.Gui.Properties.Resources.OperationListView_LabelTitle_Text, listView.Items.Count);
		}

		/// <summary>
		/// Linear search for the row whose tagged OperationProperties has the same Name; returns
		/// null when none matches.
		/// </summary>
		private ListViewItem FindListViewItem(OperationProperties properties)
		{
			string name = properties.Name;
			int count = listView.Items.Count;
			for (int i = 0; i < count; i++)
			{
				if (((OperationProperties)listView.Items[i].Tag).Name == name)
				{
					return listView.Items[i];
				}
			}

			return null;
		}

		/// <summary>
		/// With a null item, builds a new row and appends four subitems in column order. With an
		/// existing row, overwrites the same subitems by index. Either way, the Tag is set to the
		/// given properties, and the text and image reflect the state.
		/// </summary>
		private ListViewItem MakeItem(ListViewItem item, OperationProperties operationProperties)
		{
			bool isNewItem = (item == null);
			if (item == null)
			{
				item = new ListViewItem(string.Empty);
			}

			item.Tag = operationProperties;

			switch (operationProperties.State)
			{
				case OperationState.Ready:
					item.ImageIndex = 0;
					item.Text = DrabeTix.Cluster.Gui.Properties.Resources.OperationListView_OperationState_Ready;
					break;

				case OperationState.Pending:
					item.ImageIndex = 1;
					item.Text = DrabeTix.Cluster.Gui.Properties.Resources.OperationListView_OperationState_Pending;
					break;

				case OperationState.Processing:
					item.ImageIndex = 2;
					item.Text = DrabeTix.Cluster.Gui.Properties.Resources.OperationListView_OperationState_Processing;
					break;

				case OperationState.OK:
					item.ImageIndex = 3;
					item.Text = DrabeTix.Cluster.Gui.Properties.Resources.OperationListView_OperationState_OK;
					break;

				case OperationState.Error:
					item.ImageIndex = 4;
					item.Text = DrabeTix.Cluster.Gui.Properties.Resources.OperationListView_OperationState_Error;
					break;

				// An ended operation is shown as Error or OK depending on HasFailed, using the
				// same images as those states.
				case OperationState.End:
					if (operationProperties.HasFailed)
					{
						item.ImageIndex = 4;
						item.Text = DrabeTix.Cluster.Gui.Properties.Resources.OperationListView_OperationState_Error;
					}
					else
					{
						item.ImageIndex = 3;
						item.Text = DrabeTix.Cluster.Gui.Properties.Resources.OperationListView_OperationState_OK;
					}
					break;
			}

			if (isNewItem)
			{
				item.SubItems.Add(operationProperties.ClusterNodeID);
			}
			else
			{
				item.SubItems[columnOperationClusterNodeIndex].Text = operationProperties.ClusterNodeID;
			}

			if (isNewItem)
			{
				item.SubItems.Add(operationProperties.OperationTypeName);
			}
			else
			{
				item.SubItems[columnOperationOperationTypeIndex].Text = operationProperties.OperationTypeName;
			}

			if (isNewItem)
			{
				item.SubItems.Add(operationProperties.Label);
			}
			else
			{
				item.SubItems[columnOperationLabelIndex].Text = operationProperties.Label;
			}

			if (isNewItem)
			{
				// DateTime.MinValue marks an operation with no start time and is shown as an empty
				// cell.
				if (operationProperties.StartTime == DateTime.MinValue)
				{
					item.SubItems.Add("");
				}
				else
				{
					item.SubItems.Add(operationProperties.StartTime.ToString());
				}
			}
			else
			{
				if (operationProperties.StartTime == DateTime.MinValue)
				{
					item.SubItems[columnOperationStartTimeIndex].Text = "";
				}
				else
				{
					item.SubItems[columnOperationStartTimeIndex].Text = operationProperties.StartTime.ToString();
				}
			}

			return item;
		}
		#endregion

		#region Contextmenu
		private void listView_MouseDown(object sender, MouseEventArgs e)
		{
			// A right-click selects the row under the pointer and remembers its name before the
			// menu opens.
			if (e.Button == MouseButtons.Right)
			{
				selectedOperationName = string.Empty;
				ListViewItem item = listView.GetItemAt(e.X, e.Y);
				if (item == null)
				{
					return;
				}

				item.Selected = true;
				//Save selected operation
				selectedOperationName = ((OperationProperties)item.Tag).Name;

				contextMenuStrip.Show(this, new Point(e.X, e.Y));
			}
		}

		private void cancelOperationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				if (selectedOperationName == null || selectedOperationName == string.Empty)
				{
					return;
				}

				// Looks the operation up again by name and cancels it only when exactly one match
				// comes back; any exception is ignored.
				IOperation[] operations = clusterProperties.LoadManager.SelectOperations(string.Format("Name={0}", selectedOperationName));
				if (operations.Length != 1)
				{
					return;
				}

				operations[0].Cancel();
			}
			catch
			{
				//Ignore all exceptions
			}
		}
		#endregion

		#region Sort columns
		private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// The direction toggles on every header click, even when a different column is
			// clicked. Assigning a new comparer re-sorts the list.
			if (sortOrder == SortOrder.None || sortOrder == SortOrder.Descending)
			{
				sortOrder = SortOrder.Ascending;
			}
			else
			{
				sortOrder = SortOrder.Descending;
			}

			listView.ListViewItemSorter = new OperationListViewItemComparer(e.Column, sortOrder);
		}
		#endregion

		/// <summary>
		/// Sets the non-public DoubleBuffered property through reflection, since it cannot be set
		/// from outside the control, to reduce flicker while rows change.
		/// </summary>
		public static void SetDoubleBuffered(Control control)
		{
			// set instance non-public property with name "DoubleBuffered" to true
			typeof(Control).InvokeMember("DoubleBuffered",
				BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
				null, control, new object[] { true });
		}
	}
}

/*
 * Hosts a tab control with an overview page and pages for cluster nodes, operations and history,
 * and feeds all four views from one ClusterPropertiesRefresher. When the refresher reports a
 * connection, its ClusterProperties object is handed to every view. On disconnection every view is
 * reset to null, and a failed disconnect replaces the tabs with a message panel. Links on the
 * overview page switch to the matching detail tab.
 */
namespace DrabeTix.Cluster
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class MonitorControl : UserControl
	{
		private IContainer components;
		private OverViewControl overViewControl;
		private ClusterNodeListView clusterNodeListView;
		private HistoryListView historyListView;
		private OperationListView operationListView;
		private TabControl tabControl;
		private TabPage tabPageClusterNodes;
		private TabPage tabPageOperations;
		private TabPage tabPageHistory;
		private TabPage tabPageOverview;
		private ClusterPropertiesRefresher clusterPropertiesRefresher;
		/// <summary>
		/// When true, the Load handler points the refresher at a local default URL.
		/// </summary>
		private bool initWithDefaultLoadManagerUrl = true;

		public MonitorControl()
		{
			InitializeComponent();

			overViewControl.ShowNodeDetailsClicked += new EventHandler(overViewControl_ShowNodeDetailsClicked);
			overViewControl.ShowOperationDetailsClicked += new EventHandler(overViewControl_ShowOperationDetailsClicked);
			overViewControl.ShowHistoryDetailsClicked += new EventHandler(overViewControl_ShowHistoryDetailsClicked);

			if (!DesignMode)
			{
				clusterPropertiesRefresher = new ClusterPropertiesRefresher(this);
				clusterPropertiesRefresher.Connected += new EventHandler<ConnectedEventArgs>(clusterPropertiesRefresher_Connected);
				clusterPropertiesRefresher.Disconnected += new EventHandler<DisconnectedEventArgs>(clusterPropertiesRefresher_Disconnected);
			}
		}

		private void MonitorControl_Load(object sender, EventArgs e)
		{
			// This runs at Load and not in the constructor, so a host that sets
			// InitWithDefaultLoadManagerUrl to false after construction keeps its own URL.
			if (initWithDefaultLoadManagerUrl)
			{
				LoadManagerUrl = "tcp://localhost:23000/DrabeTix.Cluster.Application";
			}
		}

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonitorControl));
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageOverview = new System.Windows.Forms.TabPage();
			this.overViewControl = new DrabeTix.Cluster.OverViewControl();
			this.tabPageClusterNodes = new System.Windows.Forms.TabPage();
			this.clusterNodeListView = new DrabeTix.Cluster.ClusterNodeListView();
			this.tabPageOperations = new System.Windows.Forms.TabPage();
			this.operationListView = new DrabeTix.Cluster.OperationListView();
			this.tabPageHistory = new System.Windows.Forms.TabPage();
			this.historyListView = new DrabeTix.Cluster.HistoryListView();
			this.tabControl.SuspendLayout();
			this.tabPageOverview.SuspendLayout();
			this.tabPageClusterNodes.SuspendLayout();
			this.tabPageOperations.SuspendLayout();
			this.tabPageHistory.SuspendLayout();
			this.SuspendLayout();
			//
			// tabControl
			//
			this.tabControl.Controls.Add(this.tabPageOverview);
			this.tabControl.Controls.Add(this.tabPageClusterNodes);
			this.tabControl.Controls.Add(this.tabPageOperations);
			this.tabControl.Controls.Add(this.tabPageHistory);
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			//
			// tabPageOverview
			//
			this.tabPageOverview.Controls.Add(this.overViewControl);
			resources.ApplyResources(this.tabPageOverview, "tabPageOverview");
			this.tabPageOverview.Name = "tabPageOverview";
			this.tabPageOverview.UseVisualStyleBackColor = true;
			//
			// overViewControl
			//
			this.overViewControl.ClusterProperties = null;
			resources.ApplyResources(this.overViewControl, "overViewControl");
			this.overViewControl.Name = "overViewControl";
			//
			// tabPageClusterNodes
			//
			this.tabPageClusterNodes.Controls.Add(this.clusterNodeListView);
			resources.ApplyResources(this.tabPageClusterNodes, "tabPageClusterNodes");
			this.tabPageClusterNodes.Name = "tabPageClusterNodes";
			this.tabPageClusterNodes.UseVisualStyleBackColor = true;
			//
			// clusterNodeListView
			//
			this.clusterNodeListView.ClusterProperties = null;
			resources.ApplyResources(this.clusterNodeListView, "clusterNodeListView");
			this.clusterNodeListView.Name = "clusterNodeListView";
			//
			// tabPageOperations
			//
			this.tabPageOperations.Controls.Add(this.operationListView);
			resources.ApplyResources(this.tabPageOperations, "tabPageOperations");
			this.tabPageOperations.Name = "tabPageOperations";
			this.tabPageOperations.UseVisualStyleBackColor = true;
			//
			// operationListView
			//
			this.operationListView.ClusterProperties = null;
			resources.ApplyResources(this.operationListView, "operationListView");
			this.operationListView.Name = "operationListView";
			//
			// tabPageHistory
			//
			this.tabPageHistory.Controls.Add(this.historyListView);
			resources.ApplyResources(this.tabPageHistory, "tabPageHistory");
			this.tabPageHistory.Name = "tabPageHistory";
			this.tabPageHistory.UseVisualStyleBackColor = true;
			//
			// historyListView
			//
			resources.ApplyResources(this.historyListView, "historyListView");
			this.historyListView.ClusterProperties = null;
			this.historyListView.Name = "historyListView";
			//
			// MonitorControl
			//
			this.Controls.Add(this.tabControl);
			this.Name = "MonitorControl";
			resources.ApplyResources(this, "$this");
			this.Load += new System.EventHandler(this.MonitorControl_Load);
			this.tabControl.ResumeLayout(false);
			this.tabPageOverview.ResumeLayout(false);
			this.tabPageClusterNodes.ResumeLayout(false);
			this.tabPageOperations.ResumeLayout(false);
			this.tabPageHistory.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		[Browsable(false)]
		[ReadOnly(true)]
		public string LoadManagerUrl
		{
			get { return clusterPropertiesRefresher.LoadManagerUrl; }
			set
			{
				// In design mode the value is dropped and never reaches the refresher.
				if (!DesignMode)
				{
					clusterPropertiesRefresher.LoadManagerUrl = value;
				}
			}
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public TimeSpan UpdateInterval
		{
			get { return clusterPropertiesRefresher.UpdateInterval; }
			set { clusterPropertiesRefresher.UpdateInterval = value; }
		}

		public bool InitWithDefaultLoadManagerUrl
		{
			get { return initWithDefaultLoadManagerUrl; }
			set { initWithDefaultLoadManagerUrl = value; }
		}
		#endregion

		#region ClusterPropertiesRefresher
		private void clusterPropertiesRefresher_Connected(object sender, ConnectedEventArgs e)
		{
			// A null message puts the tab control back if a disconnection panel had replaced it.
			ShowMessage(null);
			overViewControl.ClusterProperties = e.ClusterProperties;
			clusterNodeListView.ClusterProperties = e.ClusterProperties;
			operationListView.ClusterProperties = e.ClusterProperties;
			historyListView.ClusterProperties = e.ClusterProperties;
		}

		private void clusterPropertiesRefresher_Disconnected(object sender, DisconnectedEventArgs e)
		{

			overViewControl.ClusterProperties = null;
			clusterNodeListView.ClusterProperties = null;
			operationListView.ClusterProperties = null;
			historyListView.ClusterProperties = null;

			// Only a failed disconnect shows its exception message; a normal one leaves the tabs
			// with empty views.
			if (e.Failed)
			{
				ShowMessage(e.Exception.Message);
			}
		}

		/// <summary>
		/// Swaps the control's single child. A null or empty message restores the tab control, and
		/// any other text replaces it with a docked DisconnectionInfo. The Contains checks make
		/// repeated calls of the same kind do nothing, so a second failure message keeps the first
		/// text.
		/// </summary>
		private void ShowMessage(string message)
		{
			if (string.IsNullOrEmpty(message))
			{
				if (!Controls.Contains(tabControl))
				{
					Controls.Clear();
					Controls.Add(tabControl);
				}
			}
			else
			{
				if (Controls.Contains(tabControl))
				{
					DisconnectionInfo disconnectionInfo = new DisconnectionInfo();
					disconnectionInfo.Message = message;
					disconnectionInfo.Dock = DockStyle.Fill;
					Controls.Clear();
					Controls.Add(disconnectionInfo);

				}
			}
		}
		#endregion

		#region overViewControl
		private void overViewControl_ShowNodeDetailsClicked(object sender, EventArgs e)
		{
			// These indexes follow the order in which InitializeComponent adds the pages: 0
			// overview, 1 cluster nodes, 2 operations, 3 history.
			tabControl.SelectedIndex = 1;
		}

		private void overViewControl_ShowOperationDetailsClicked(object sender, EventArgs e)
		{
			tabControl.SelectedIndex = 2;
		}

		private void overViewControl_ShowHistoryDetailsClicked(object sender, EventArgs e)
		{
			tabControl.SelectedIndex = 3;
		}
		#endregion
	}
}

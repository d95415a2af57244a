namespace DrabeTix.Cluster
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// UserControl that sums up the cluster: the load histogram, the cluster nodes, the operation
	/// queue and the batches, with links to the tabs that show the details.
	/// </summary>
	public class OverViewControl : UserControl
	{
		private ClusterPropertiesEx clusterProperties;
		private ClusterHistogram clusterHistogram;
		private Label labelClusterNodes;
		private Label labelOperations;
		private Label labelBatches;

		public event EventHandler ShowNodeDetailsClicked;
		public event EventHandler ShowOperationDetailsClicked;
		public event EventHandler ShowHistoryDetailsClicked;

		public OverViewControl()
		{
			this.clusterHistogram = new ClusterHistogram();
			this.clusterHistogram.Dock = DockStyle.Fill;
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Top;
			panel.FlowDirection = FlowDirection.TopDown;
			panel.AutoSize = true;
			this.labelClusterNodes = AddLine(panel);
			this.labelOperations = AddLine(panel);
			this.labelBatches = AddLine(panel);
			AddLink(panel, "Cluster nodes...", delegate { OnClicked(ShowNodeDetailsClicked); });
			AddLink(panel, "Operations...", delegate { OnClicked(ShowOperationDetailsClicked); });
			AddLink(panel, "History...", delegate { OnClicked(ShowHistoryDetailsClicked); });
			this.Controls.Add(this.clusterHistogram);
			this.Controls.Add(panel);
			this.Name = "OverViewControl";
			this.ShowState();
		}

		/// <summary>
		/// Gets/Sets ClusterProperties
		/// </summary>
		public ClusterPropertiesEx ClusterProperties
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
				if (this.clusterProperties != null)
				{
					this.clusterProperties.StateChanged -= new EventHandler(this.ClusterProperties_StateChanged);
				}
				this.clusterProperties = value;
				this.clusterHistogram.ClusterProperties = value;
				if (this.clusterProperties != null)
				{
					this.clusterProperties.StateChanged += new EventHandler(this.ClusterProperties_StateChanged);
				}
				this.ShowState();
			}
		}

		private void ClusterProperties_StateChanged(object sender, EventArgs e)
		{
			this.ShowState();
		}

		private void ShowState()
		{
			ClusterPropertiesEx p = this.clusterProperties;
			if (p == null)
			{
				this.labelClusterNodes.Text = this.labelOperations.Text = this.labelBatches.Text = string.Empty;
				return;
			}
			this.labelClusterNodes.Text = String.Format("Cluster nodes: {0}, ready: {1}, processing: {2}, load: {3:0}%", p.TotalModulesCount, p.ReadyModulesCount, p.ProcessingModulesCount, p.Load);
			this.labelOperations.Text = String.Format("Operations: {0}, pending: {1}, working: {2}", p.QueueSize, p.PendingOperations, p.WorkingOperations);
			this.labelBatches.Text = String.Format("Batches succeeded: {0}, failed: {1}", p.OccBatchesSucceeded, p.OccBatchesFailed);
		}

		private void OnClicked(EventHandler handler)
		{
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private static Label AddLine(Control panel)
		{
			Label label = new Label();
			label.AutoSize = true;
			panel.Controls.Add(label);
			return label;
		}

		private static void AddLink(Control panel, string text, LinkLabelLinkClickedEventHandler clicked)
		{
			LinkLabel link = new LinkLabel();
			link.AutoSize = true;
			link.Text = text;
			link.LinkClicked += clicked;
			panel.Controls.Add(link);
		}
	}
}

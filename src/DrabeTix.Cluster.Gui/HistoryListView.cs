namespace DrabeTix.Cluster
{
	using System;
	using System.Windows.Forms;

	using DrabeTix.Collections;
	using DrabeTix.Cluster.Gui.Properties;
	using DrabeTix.Diagnostics.Tracing;

	/// <summary>
	/// UserControl that lists the load manager's history: the warnings and errors of its operations.
	/// </summary>
	public class HistoryListView : UserControl
	{
		private ClusterProperties clusterProperties;
		private ListView listView;
		private Label labelTitle;

		public HistoryListView()
		{
			this.listView = new ListView();
			this.listView.Dock = DockStyle.Fill;
			this.listView.FullRowSelect = true;
			this.listView.View = View.Details;
			this.listView.Columns.Add("Time", 130);
			this.listView.Columns.Add("Type", 70);
			this.listView.Columns.Add("Category", 200);
			this.listView.Columns.Add("Message", 500);
			this.labelTitle = new Label();
			this.labelTitle.BorderStyle = BorderStyle.Fixed3D;
			this.labelTitle.Dock = DockStyle.Top;
			this.Controls.Add(this.listView);
			this.Controls.Add(this.labelTitle);
			this.Name = "HistoryListView";
			this.ShowTitle();
		}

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
				this.listView.Items.Clear();
				this.ShowTitle();
				if (this.clusterProperties != null)
				{
					this.clusterProperties.History.StateChanged -= new CollectionStateChangedEventHandler(this.History_StateChanged);
				}
				this.clusterProperties = value;
				if (this.clusterProperties != null)
				{
					foreach (TraceMessage message in this.clusterProperties.History.List)
					{
						this.listView.Items.Add(this.MakeItem(message));
					}
					this.ShowTitle();
					this.clusterProperties.History.StateChanged += new CollectionStateChangedEventHandler(this.History_StateChanged);
				}
			}
		}

		private void History_StateChanged(object sender, CollectionStateChangedEventArgs e)
		{
			TraceMessage message = e.Item as TraceMessage;
			switch (e.Action)
			{
				case CollectionStateChangedAction.Inserted:
					this.listView.Items.Insert(e.Index, this.MakeItem(message));
					break;
				case CollectionStateChangedAction.Removed:
					this.listView.Items.RemoveAt(e.Index);
					break;
				case CollectionStateChangedAction.ItemStateChanged:
					this.listView.Items[e.Index] = this.MakeItem(message);
					break;
				case CollectionStateChangedAction.Cleared:
					this.listView.Items.Clear();
					break;
			}
			this.ShowTitle();
		}

		private ListViewItem MakeItem(TraceMessage message)
		{
			ListViewItem item = new ListViewItem(message.DateTime.ToString());
			item.SubItems.Add(message.TraceType.ToString());
			item.SubItems.Add(message.Category);
			item.SubItems.Add(message.Message);
			item.Tag = message;
			return item;
		}

		private void ShowTitle()
		{
			this.labelTitle.Text = String.Format("{0} ({1})", Resources.LogListView_LabelTitle_Text, this.listView.Items.Count);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Cluster.Gui
{
	/// <summary>
	/// Edits the load manager's cluster configuration: the tree of computers, service types and
	/// cluster nodes on the left, the properties of the selected entry on the right. OK saves.
	/// </summary>
	public class ConfigurationDialog : Form
	{
		private Configuration configuration = new Configuration();
		private TreeView treeView = new TreeView();
		private PropertyGrid propertyGrid = new PropertyGrid();

		public ConfigurationDialog()
		{
			Text = "Cluster Configuration";
			Size = new Size(760, 520);
			StartPosition = FormStartPosition.CenterParent;
			SplitContainer split = new SplitContainer();
			split.Dock = DockStyle.Fill;
			split.SplitterDistance = 300;
			treeView.Dock = DockStyle.Fill;
			treeView.HideSelection = false;
			propertyGrid.Dock = DockStyle.Fill;
			split.Panel1.Controls.Add(treeView);
			split.Panel2.Controls.Add(propertyGrid);
			FlowLayoutPanel buttons = Dialogs.Buttons(this);
			Controls.Add(split);
			Controls.Add(buttons);
			new NTree(treeView, configuration.TreeController);
			configuration.TreeController.Selected += delegate(object sender, ControllerEventArgs e) { ShowProperties(e.Controller); };
			treeView.AfterSelect += delegate(object sender, TreeViewEventArgs e) { ShowProperties(e.Node.Tag as ITreeNodeController); };
		}

		/// <summary>
		/// Reads the configuration of the load manager at that URL.
		/// </summary>
		public void Init(string loadManagerUrl)
		{
			configuration.Configure(loadManagerUrl);
			treeView.ExpandAll();
		}

		public Configuration Configuration
		{
			get { return configuration; }
		}

		private void ShowProperties(ITreeNodeController controller)
		{
			propertyGrid.SelectedObject = controller == null ? null : controller.GetProperties();
		}

		protected override void OnClosed(EventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				configuration.Save();
			}
			base.OnClosed(e);
		}
	}

	/// <summary>
	/// Asks for a number of cluster nodes.
	/// </summary>
	public class SpecifyNumberOfClusterNodesDialog : Form
	{
		private NumericUpDown numericUpDown = new NumericUpDown();

		public SpecifyNumberOfClusterNodesDialog(int number)
		{
			Text = "Number of cluster nodes";
			Size = new Size(300, 130);
			numericUpDown.Minimum = 0;
			numericUpDown.Maximum = 200;
			numericUpDown.Value = number;
			numericUpDown.Dock = DockStyle.Top;
			Controls.Add(numericUpDown);
			Controls.Add(Dialogs.Buttons(this));
		}

		public int Number
		{
			get { return (int)numericUpDown.Value; }
		}
	}

	/// <summary>
	/// Picks operation types from the configuration's names; the choice is given back joined by
	/// commas.
	/// </summary>
	public class SelectOperationTypesDialog : Form
	{
		private CheckedListBox listBox = new CheckedListBox();

		public SelectOperationTypesDialog(List<string> operationTypeNames, string[] selected)
		{
			Text = "Operation types";
			Size = new Size(360, 320);
			listBox.Dock = DockStyle.Fill;
			listBox.CheckOnClick = true;
			foreach (string name in operationTypeNames)
			{
				listBox.Items.Add(name, selected != null && Array.IndexOf(selected, name) >= 0);
			}
			Controls.Add(listBox);
			Controls.Add(Dialogs.Buttons(this));
		}

		public string SelectedItemsString
		{
			get
			{
				List<string> names = new List<string>();
				foreach (object item in listBox.CheckedItems)
				{
					names.Add((string)item);
				}
				return new StringArrayProperty(names.ToArray()).ToString();
			}
		}
	}

	/// <summary>
	/// Edits the list of operation types in place: add, remove, and the properties of the selected
	/// one.
	/// </summary>
	internal class OperationTypeEditorDialog : Form
	{
		private OperationTypeBagList list;
		private ListBox listBox = new ListBox();
		private PropertyGrid propertyGrid = new PropertyGrid();

		public OperationTypeEditorDialog(OperationTypeBagList list)
		{
			this.list = list;
			Text = "Operation types";
			Size = new Size(640, 420);
			listBox.Dock = DockStyle.Left;
			listBox.Width = 220;
			propertyGrid.Dock = DockStyle.Fill;
			listBox.SelectedIndexChanged += delegate { propertyGrid.SelectedObject = listBox.SelectedItem; };
			propertyGrid.PropertyValueChanged += delegate { ShowList(); };
			FlowLayoutPanel buttons = Dialogs.Buttons(this);
			Button add = new Button();
			add.Text = "Add";
			add.Click += delegate { this.list.Add(new OperationTypeBag()); ShowList(); listBox.SelectedIndex = this.list.Count - 1; };
			Button remove = new Button();
			remove.Text = "Remove";
			remove.Click += delegate { if (listBox.SelectedItem != null) { this.list.Remove((OperationTypeBag)listBox.SelectedItem); ShowList(); } };
			buttons.Controls.Add(add);
			buttons.Controls.Add(remove);
			Controls.Add(propertyGrid);
			Controls.Add(listBox);
			Controls.Add(buttons);
			ShowList();
		}

		private void ShowList()
		{
			object selected = listBox.SelectedItem;
			listBox.Items.Clear();
			foreach (OperationTypeBag bag in list)
			{
				listBox.Items.Add(bag);
			}
			listBox.SelectedItem = selected;
		}
	}

	internal static class Dialogs
	{
		/// <summary>
		/// The OK and Cancel buttons at the bottom of a dialog.
		/// </summary>
		public static FlowLayoutPanel Buttons(Form form)
		{
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Bottom;
			panel.FlowDirection = FlowDirection.RightToLeft;
			panel.AutoSize = true;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			panel.Controls.Add(cancel);
			panel.Controls.Add(ok);
			form.AcceptButton = ok;
			form.CancelButton = cancel;
			return panel;
		}
	}
}

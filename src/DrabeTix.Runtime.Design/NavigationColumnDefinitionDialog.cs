using System;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Collections;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Edits the custom columns of the test documents view in place: a column is added with a header
	/// and an XPath, or the selected one removed.
	/// </summary>
	public class NavigationColumnDefinitionDialog : Form
	{
		private readonly NotifyList<NavigationColumnDefinition> columns;
		private readonly ListBox list = new ListBox();
		private readonly TextBox name = new TextBox();
		private readonly TextBox xpath = new TextBox();
		private readonly Button add = new Button();
		private readonly Button remove = new Button();
		private readonly Button close = new Button();

		public NavigationColumnDefinitionDialog(NotifyList<NavigationColumnDefinition> columns)
		{
			this.columns = columns;
			this.Text = "Customize Columns";
			this.ClientSize = new Size(360, 250);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.list.SetBounds(8, 8, 344, 130);
			this.name.SetBounds(8, 146, 120, 22);
			this.xpath.SetBounds(134, 146, 218, 22);
			this.add.SetBounds(8, 176, 80, 24);
			this.add.Text = "Add";
			this.remove.SetBounds(94, 176, 80, 24);
			this.remove.Text = "Remove";
			this.close.SetBounds(272, 216, 80, 24);
			this.close.Text = "Close";
			this.close.DialogResult = DialogResult.OK;
			this.AcceptButton = this.close;
			this.add.Click += new EventHandler(this.add_Click);
			this.remove.Click += new EventHandler(this.remove_Click);
			this.Controls.AddRange(new Control[] { this.list, this.name, this.xpath, this.add, this.remove, this.close });
			this.FillList();
		}

		private void FillList()
		{
			this.list.Items.Clear();
			foreach (NavigationColumnDefinition column in this.columns)
				this.list.Items.Add(column.Name + " = " + column.XPath);
		}

		private void add_Click(object sender, EventArgs e)
		{
			if (this.name.Text.Trim() == string.Empty || this.xpath.Text.Trim() == string.Empty)
				return;
			NavigationColumnDefinition column = new NavigationColumnDefinition();
			column.Name = this.name.Text.Trim();
			column.XPath = this.xpath.Text.Trim();
			this.columns.Add(column);
			this.FillList();
		}

		private void remove_Click(object sender, EventArgs e)
		{
			if (this.list.SelectedIndex < 0)
				return;
			this.columns.Remove(this.columns[this.list.SelectedIndex]);
			this.FillList();
		}
	}
}

/*
 * A modal picker that lists TrainingClientBootStrapperItem entries in a details view with Name and
 * Description columns and returns the chosen one. Callers set Items, show the dialog and, on OK,
 * read SelectedItem. OK closes the dialog only while a row is selected, and a double-click acts
 * like OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Summary description for TrainingClientBootStrapperDialog.
	/// </summary>
	public class TrainingClientBootStrapperDialog : System.Windows.Forms.Form
	{
		private System.Collections.Generic.List<TrainingClientBootStrapperItem> list;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private Infragistics.Win.Misc.UltraButton btnOK;
		private Infragistics.Win.Misc.UltraButton btnCancel;

		public TrainingClientBootStrapperDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Setting this rebuilds the rows at once and rejects null. An empty list gives a disabled
		/// view with a single placeholder row that carries no item.
		/// </summary>
		public System.Collections.Generic.List<TrainingClientBootStrapperItem> Items
		{
			get { return this.list; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("Items");
				list = value;
				RefreshListView();
				if (list.Count == 0)
				{
					listView1.Enabled = false;
					ListViewItem lvi = new ListViewItem();
					lvi.Text = "No tasks available.";
					listView1.Items.Add(lvi);
				}
			}
		}

		public TrainingClientBootStrapperItem SelectedItem
		{
			get
			{
				if (listView1.SelectedItems.Count == 0)
					return null;
				// Each row's Tag holds its item, set in RefreshListView.
				return (TrainingClientBootStrapperItem)listView1.SelectedItems[0].Tag;
			}
		}

		/// <summary>
		/// Re-enables the view, which an earlier empty list may have disabled, and preselects the
		/// first row so OK works without a click.
		/// </summary>
		private void RefreshListView()
		{
			listView1.Enabled = true;
			listView1.Items.Clear();
			foreach (TrainingClientBootStrapperItem item in list)
			{
				ListViewItem lvi = new ListViewItem();
				lvi.Text = item.Name;
				lvi.SubItems.Add(item.Description);
				lvi.Tag = item;
				lvi.Group = GetGroup(item.Sender);
				listView1.Items.Add(lvi);
			}
			if (listView1.Items.Count > 0)
				listView1.Items[0].Selected = true;
		}

		/// <summary>
		/// Reuses the group whose header equals the sender's text and creates it on first use. A
		/// null Sender throws here.
		/// </summary>
		private ListViewGroup GetGroup(object sender)
		{
			foreach (ListViewGroup item in listView1.Groups)
			{
				if (item.Header == sender.ToString())
				{
					return item;
				}
			}
			ListViewGroup newGroup = new ListViewGroup(sender.ToString());
			listView1.Groups.Add(newGroup);
			return newGroup;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Without a selection the click does nothing and the dialog stays open.
			if (listView1.SelectedItems.Count > 0)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void listView1_DoubleClick(object sender, System.EventArgs e)
		{
			btnOK_Click(sender, e);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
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
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.btnOK = new Infragistics.Win.Misc.UltraButton();
            this.btnCancel = new Infragistics.Win.Misc.UltraButton();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(12, 12);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.ShowGroups = false;
            this.listView1.Size = new System.Drawing.Size(293, 203);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 151;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Description";
            this.columnHeader2.Width = 136;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(149, 221);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(230, 221);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // TrainingClientBootStrapperDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(317, 256);
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.listView1);
            this.Name = "TrainingClientBootStrapperDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TrainingClientBootStrapperDialog";
            this.ResumeLayout(false);

		}
		#endregion

	}
}

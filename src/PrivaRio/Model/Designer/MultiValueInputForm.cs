/*
 * Lets a user edit a list of values of a single type. The constructor fills a list view from the
 * passed ArrayList, showing each element's ToString text and keeping the element itself in the
 * item's Tag. Add and Set convert the typed text to the element type with Convert.ChangeType and
 * store the converted result in Tag; a failed conversion shows a message box and leaves the list
 * unchanged. UpdateControls enables Delete, Set and Add from the selection and the textbox text,
 * and runs after each selection or text change. ModifiedValue builds a new ArrayList from the Tags
 * in display order, so the passed list is never written to.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace AlraVia.Cafe.Model.Designer
{
	/// <summary>
	/// This form exposes the UI for building a MultiValue object.
	/// </summary>
	public class MultiValueInputForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The caller's list, read only in the constructor to fill the list view.
		/// </summary>
		private ArrayList multiValue;
		/// <summary>
		/// Target type used by Convert.ChangeType in both Add and Set.
		/// </summary>
		private Type singleValueType;

		private System.Windows.Forms.TextBox addValueTextBox;
		private System.Windows.Forms.Button setButton;
		private System.Windows.Forms.Label listBoxlabel;
		private System.Windows.Forms.Label newValueLabel;
		private System.Windows.Forms.Button deleteButton;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.ListView valuesListView;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MultiValueInputForm(Type singleValueType, ArrayList multiValue)
		{
			this.singleValueType = singleValueType;
			this.multiValue = multiValue;

			// Required for UI generation
			InitializeComponent();

			// Center form
			this.CenterToParent();
			
			// Add current values
			foreach(object element in multiValue)
			{
				// Each element must be non-null, since its ToString supplies the displayed text.
				ListViewItem item = valuesListView.Items.Add(element.ToString());
				item.Tag = element;
			}

			// Find out which of the buttons should be enabled.
			UpdateControls();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Returns a ArrayList that contains the new valiues input by the user.
		/// </summary>
		public ArrayList ModifiedValue
		{
			get
			{
				// A fresh list is built on each get, so later edits in the form don't alter a list
				// already returned.
				ArrayList newValue = new ArrayList();
				foreach(ListViewItem item in valuesListView.Items)
				{
					newValue.Add(item.Tag);
				}

				return newValue;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiValueInputForm));
			this.addValueTextBox = new System.Windows.Forms.TextBox();
			this.setButton = new System.Windows.Forms.Button();
			this.listBoxlabel = new System.Windows.Forms.Label();
			this.newValueLabel = new System.Windows.Forms.Label();
			this.deleteButton = new System.Windows.Forms.Button();
			this.addButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.valuesListView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// addValueTextBox
			// 
			this.addValueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.addValueTextBox.Location = new System.Drawing.Point(8, 32);
			this.addValueTextBox.Name = "addValueTextBox";
			this.addValueTextBox.Size = new System.Drawing.Size(256, 20);
			this.addValueTextBox.TabIndex = 1;
			this.addValueTextBox.TextChanged += new System.EventHandler(this.addValueTextBox_TextChanged);
			// 
			// setButton
			// 
			this.setButton.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.setButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.setButton.Location = new System.Drawing.Point(280, 56);
			this.setButton.Name = "setButton";
			this.setButton.Size = new System.Drawing.Size(75, 23);
			this.setButton.TabIndex = 3;
			this.setButton.Text = "&Set";
			this.setButton.Click += new System.EventHandler(this.setButton_Click);
			// 
			// listBoxlabel
			// 
			this.listBoxlabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.listBoxlabel.Location = new System.Drawing.Point(8, 64);
			this.listBoxlabel.Name = "listBoxlabel";
			this.listBoxlabel.Size = new System.Drawing.Size(168, 16);
			this.listBoxlabel.TabIndex = 4;
			this.listBoxlabel.Text = "L&ist of values:";
			this.listBoxlabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// newValueLabel
			// 
			this.newValueLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.newValueLabel.Location = new System.Drawing.Point(8, 8);
			this.newValueLabel.Name = "newValueLabel";
			this.newValueLabel.Size = new System.Drawing.Size(128, 16);
			this.newValueLabel.TabIndex = 0;
			this.newValueLabel.Text = "Enter a &new value:";
			this.newValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// deleteButton
			// 
			this.deleteButton.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.deleteButton.Location = new System.Drawing.Point(280, 88);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Size = new System.Drawing.Size(75, 23);
			this.deleteButton.TabIndex = 6;
			this.deleteButton.Text = "De&lete";
			this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
			// 
			// addButton
			// 
			this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.addButton.Location = new System.Drawing.Point(280, 32);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(75, 23);
			this.addButton.TabIndex = 2;
			this.addButton.Text = "&Add";
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(280, 216);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 8;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButton.Location = new System.Drawing.Point(200, 216);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 7;
			this.okButton.Text = "OK";
			// 
			// valuesListView
			// 
			this.valuesListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.valuesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.columnHeader1});
			this.valuesListView.FullRowSelect = true;
			this.valuesListView.HideSelection = false;
			this.valuesListView.Location = new System.Drawing.Point(8, 88);
			this.valuesListView.MultiSelect = false;
			this.valuesListView.Name = "valuesListView";
			this.valuesListView.Size = new System.Drawing.Size(256, 112);
			this.valuesListView.TabIndex = 5;
			this.valuesListView.UseCompatibleStateImageBehavior = false;
			this.valuesListView.View = System.Windows.Forms.View.List;
			this.valuesListView.SelectedIndexChanged += new System.EventHandler(this.valuesListView_SelectedIndexChanged);
			this.valuesListView.Resize += new System.EventHandler(this.valuesListView_Resize);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Value";
			this.columnHeader1.Width = 252;
			// 
			// MultiValueInputForm
			// 
			this.AcceptButton = this.addButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 246);
			this.Controls.Add(this.valuesListView);
			this.Controls.Add(this.addValueTextBox);
			this.Controls.Add(this.setButton);
			this.Controls.Add(this.listBoxlabel);
			this.Controls.Add(this.newValueLabel);
			this.Controls.Add(this.deleteButton);
			this.Controls.Add(this.addButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MultiValueInputForm";
			this.Text = "Enter Multi-Value Property Value";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		// The tag in the list view items contains the strongly typed version of the data
		// entered by the user.
		private void addButton_Click(object sender, System.EventArgs e)
		{
			string addString = addValueTextBox.Text.Trim();
			// Trimmed text that ends up empty is ignored. The trimmed text is what gets shown; for
			// example " 42 " with Int32 shows "42" and tags the integer 42.
			if (addString != "")
			{
				try 
				{
					object objValue = Convert.ChangeType(addString, singleValueType);
					ListViewItem item = valuesListView.Items.Add(addString);
					item.Tag = objValue;
					addValueTextBox.Text = "";
					addValueTextBox.Focus();
				}
				catch(System.Exception exc)
				{
					MessageBox.Show(exc.Message, "Input Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
				}
			}
		}

		private void deleteButton_Click(object sender, System.EventArgs e)
		{
			// Records the position of the removed item; MultiSelect is false, so at most one item
			// is removed.
			int index = -1;
			foreach(ListViewItem item in valuesListView.SelectedItems)
			{
				index = item.Index;
				valuesListView.Items.Remove(item);
			}

			// Move the selection to the previous item
			if (0 < valuesListView.Items.Count)
			{
				// Removing the last item leaves index equal to the new count, so the new last item
				// is selected; for example, removing index 2 of 3 selects index 1. Otherwise the
				// item that moved into the removed slot is selected. An index of -1 (nothing was
				// selected) also selects the last item.
				if (valuesListView.Items.Count == index || -1 == index)
				{
					valuesListView.Items[valuesListView.Items.Count-1].Selected = true;
				}
				else
				{
					valuesListView.Items[index].Selected = true;
				}
			}
		}

		private void valuesListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// sync the textbox value to the selection
			ListViewItem selectedItem = SelectedListViewItem;
			if (null != selectedItem)
			{
				// When this changes the text, it raises TextChanged and runs UpdateControls.
				// The text then matches the selection, so Set stays disabled until the user edits
				// it.
				addValueTextBox.Text = selectedItem.Text;
			}
			UpdateControls();
		}

		private void addValueTextBox_TextChanged(object sender, System.EventArgs e)
		{
			UpdateControls();
		}

		private void UpdateControls()
		{
			string valueText = addValueTextBox.Text.Trim();
			// SelectedListViewItem below is read only when exactly one item is selected, because
			// && short-circuits and so it is never null there.
			int selectedItemCount = valuesListView.SelectedItems.Count;

			// Anything selected?
			deleteButton.Enabled = (0 < selectedItemCount);

			// One selected and typed different in than what's already listed
			setButton.Enabled = ((1 == selectedItemCount) && 
				(SelectedListViewItem.Text != valueText) && 
				(valueText != ""));

			// Something has been typed in, otherwise, there's nothing to add
			addButton.Enabled = (valueText != "");
		}

		private void setButton_Click(object sender, System.EventArgs e)
		{
			// Unlike Add, this text is not trimmed, so the item shows it exactly as typed.
			string setString = addValueTextBox.Text;
			ListViewItem item = SelectedListViewItem;
			if (null != item)
			{
				try
				{
					object objValue = Convert.ChangeType(setString, singleValueType);
					item.Text = setString;
					item.Tag = objValue;
				}
				catch(System.Exception exc)
				{
					MessageBox.Show(exc.Message, "Input Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
				}
			}
		}

		private ListViewItem SelectedListViewItem
		{
			get 
			{ 
				ListViewItem item = null;
				// Returns null when nothing is selected, and callers check for that.
				if (0 < valuesListView.SelectedItems.Count)
				{
					item = valuesListView.SelectedItems[0];
				}
				return item;
			}
		}

		private void valuesListView_Resize(object sender, System.EventArgs e)
		{
			// Expand the column to cover the width of the list view.
			ColumnHeader column = valuesListView.Columns[0];
			// Keeps the single column as wide as the view after each resize.
			column.Width = valuesListView.Width;
		}
	}
}

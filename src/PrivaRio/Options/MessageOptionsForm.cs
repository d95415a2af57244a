/*
 * Lists the message options the user has turned off and lets them be turned back on, singly or all
 * at once. UpdateView fills the list from the option manager and counts disabled entries with no
 * loaded option. Removing rows and setting the Enable All flag only record the user's choice.
 * UpdateOptions applies it: each hidden message whose row is gone is shown again, and the flag
 * triggers a manager-wide enable.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using AlraVia.Cafe.Controllers;

namespace AlraVia.Cafe.Options
{
	public class MessageOptionsForm : Form, IOptionForm
	{
		private System.ComponentModel.Container components;
		private AlraVia.Cafe.Controllers.IController controller;
		private ArrayList languageCodeList = new ArrayList();

		public MessageOptionsForm()
		{
			InitializeComponent();
		}

		public MessageOptionsForm(AlraVia.Cafe.Controllers.IController controller)
		{
			InitializeComponent();
			this.controller = controller;

			// UpdateButtons runs after the list is filled, so Enable starts disabled while no row
			// is selected.
			UpdateView();
			UpdateButtons();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.messagesListView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.enableButton = new System.Windows.Forms.Button();
			this.otherDisabledMessagesLabel = new System.Windows.Forms.Label();
			this.enableAllButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// labelTitle
			//
			this.labelTitle.AutoSize = true;
			this.labelTitle.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelTitle.Location = new System.Drawing.Point(8, 8);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(163, 16);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "Messages disabled by the user:";
			//
			// messagesListView
			//
			this.messagesListView.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right;
			this.messagesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
						this.columnHeader1,
						this.columnHeader2,
						this.columnHeader3});
			this.messagesListView.FullRowSelect = true;
			this.messagesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.messagesListView.Location = new System.Drawing.Point(8, 32);
			this.messagesListView.Name = "messagesListView";
			this.messagesListView.Size = new System.Drawing.Size(336, 184);
			this.messagesListView.TabIndex = 1;
			this.messagesListView.View = System.Windows.Forms.View.Details;
			this.messagesListView.SelectedIndexChanged += new System.EventHandler(this.messagesListView_SelectedIndexChanged);
			//
			// columnHeader1
			//
			this.columnHeader1.Text = "Type";
			//
			// columnHeader2
			//
			this.columnHeader2.Text = "Location";
			//
			// columnHeader3
			//
			this.columnHeader3.Text = "Description";
			this.columnHeader3.Width = 209;
			//
			// enableButton
			//
			this.enableButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.enableButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.enableButton.Location = new System.Drawing.Point(352, 32);
			this.enableButton.Name = "enableButton";
			this.enableButton.TabIndex = 2;
			this.enableButton.Text = "&Enable";
			this.enableButton.Click += new System.EventHandler(this.enableButton_Click);
			//
			// otherDisabledMessagesLabel
			//
			this.otherDisabledMessagesLabel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right);
			this.otherDisabledMessagesLabel.Location = new System.Drawing.Point(8, 224);
			this.otherDisabledMessagesLabel.Name = "otherDisabledMessagesLabel";
			this.otherDisabledMessagesLabel.Size = new System.Drawing.Size(336, 32);
			this.otherDisabledMessagesLabel.TabIndex = 3;
			this.otherDisabledMessagesLabel.Text = "There are 2 other disabled messages from components not yet loaded.";
			//
			// enableAllButton
			//
			this.enableAllButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.enableAllButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.enableAllButton.Location = new System.Drawing.Point(352, 224);
			this.enableAllButton.Name = "enableAllButton";
			this.enableAllButton.TabIndex = 4;
			this.enableAllButton.Text = "Enable All";
			this.enableAllButton.Click += new System.EventHandler(this.enableAllButton_Click);
			//
			// MessageOptionsForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(440, 264);
			this.Controls.Add(this.enableAllButton);
			this.Controls.Add(this.otherDisabledMessagesLabel);
			this.Controls.Add(this.enableButton);
			this.Controls.Add(this.messagesListView);
			this.Controls.Add(this.labelTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "MessageOptionsForm";
			this.Text = "Messages";
			this.ResumeLayout(false);

		}

		public virtual void UpdateView()
		{
			messagesListView.Items.Clear();
			foreach (IOption option in IXCafe.OptionManager.Options)
			{
				if (option is MessageOption)
				{
					MessageOption messageOption = option as MessageOption;
					if (! messageOption.ShowMessage)
					{
						ListViewItem item = messagesListView.Items.Add(messageOption.MessageEventTypeText);
						item.SubItems.Add(messageOption.Location);
						item.SubItems.Add(messageOption.Text);
						item.Tag = option;
					}
				}
			}

			int count = 0;
			NameValueCollection disabledMessages = IXCafe.OptionManager.MessageOptionsSettings;
			foreach (string key in disabledMessages.Keys)
			{
				IOption option = IXCafe.OptionManager.GetOption(key);
				// A key counts only when no loaded option matches it and its value converts to 0;
				// for example, unloaded keys with values 0, 0 and 1 give a count of 2.
				if (option == null && Convert.ToInt32(disabledMessages[key]) == 0)
				{
					count++;
				}
			}
			if (0 < count)
			{
				otherDisabledMessagesLabel.Text = IXCafe.FormatString("MessageOptionsForm.OtherDisabledMessages", count);
			}
			else
			{
				// With nothing unloaded to report, the label and Enable All are hidden and the
				// list stretches down to the label's bottom edge.
				otherDisabledMessagesLabel.Visible = false;
				enableAllButton.Visible = false;
				messagesListView.Size = new System.Drawing.Size(messagesListView.Width,
					otherDisabledMessagesLabel.Bottom - messagesListView.Top);
			}

			if (0 < messagesListView.Items.Count)
			{
				foreach (ColumnHeader header in messagesListView.Columns)
				{
					// A width of -1 sizes each column to its longest item, so this runs only when
					// rows exist.
					header.Width = -1;
				}
			}
		}

		public virtual void UpdateOptions()
		{
			foreach (IOption option in IXCafe.OptionManager.Options)
			{
				if (option is MessageOption)
				{
					MessageOption messageOption = option as MessageOption;
					if (! messageOption.ShowMessage)
					{
						// Each hidden message is marked shown, then set back to hidden if its row
						// is still listed, so only removed rows are re-enabled.
						messageOption.ShowMessage = true;
						foreach (ListViewItem item in messagesListView.Items)
						{
							if (item.Tag == option)
							{
								messageOption.ShowMessage = false;
								break;
							}
						}
					}
				}
			}

			// This runs after the per-row pass and also reaches messages from unloaded components.
			if (enableAllClicked)
			{
                IXCafe.OptionManager.EnableAllMessageOptions();
			}
		}

		public virtual string Title
		{
			get
			{
				return Text;
			}
		}

		public int InsertPosition
		{
			get
			{
				return -1;
			}
		}

		private void enableButton_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in messagesListView.SelectedItems)
			{
				// The option itself changes only later, in UpdateOptions.
				messagesListView.Items.Remove(item);
			}
		}

		private void enableAllButton_Click(object sender, EventArgs e)
		{
			enableAllClicked = true;
			enableAllButton.Enabled = false;
			messagesListView.Items.Clear();
			otherDisabledMessagesLabel.Text = "";
		}

		private void messagesListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateButtons();
		}

		private void UpdateButtons()
		{
			enableButton.Enabled = (0 < messagesListView.SelectedItems.Count);
		}

		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Button enableButton;
		private System.Windows.Forms.ListView messagesListView;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Label otherDisabledMessagesLabel;
		private System.Windows.Forms.Button enableAllButton;
		private bool enableAllClicked = false;
	}
}

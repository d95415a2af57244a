namespace DrabeTix.Act.Design.AutoCompleteComboBox
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;

	/// <summary>
	/// Borderless, topmost form without a taskbar entry that hosts the drop-down list. It hands
	/// focus back to the text box it was built for, so typing continues in the text box while the
	/// list is shown.
	/// </summary>
	public class DropdownListBoxForm : Form
	{
		ListBox dropdownListBox;
		System.ComponentModel.Container components = null;
		private TextBox textBox;
		private EventHandler postTextBoxFocus;

		private void InitializeComponent() 
		{
			this.dropdownListBox = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// dropdownListBox
			// 
			this.dropdownListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dropdownListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.dropdownListBox.IntegralHeight = false;
			this.dropdownListBox.Location = new System.Drawing.Point(0, 0);
			this.dropdownListBox.Name = "dropdownListBox";
			this.dropdownListBox.Size = new System.Drawing.Size(328, 93);
			this.dropdownListBox.TabIndex = 0;
			this.dropdownListBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dropdownListBox_MouseUp);
			this.dropdownListBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.dropdownListBox_MouseMove);
			// 
			// DropdownListBoxForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(328, 93);
			this.ControlBox = false;
			this.Controls.Add(this.dropdownListBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.Name = "DropdownListBoxForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "DropdownListBoxForm";
			this.TopMost = true;
			this.ResumeLayout(false);

		}


		protected virtual void OnItemSelected(StringItemSelectedEventArgs e)
		{
			if (ItemSelected != null)
				ItemSelected(this, e);
		}

		public event EventHandler ItemSelected;


		public DropdownListBoxForm(TextBox textBox)
		{
			if (textBox == null)
				throw new ArgumentNullException("textBox");
			this.textBox = textBox;
			InitializeComponent();
			dropdownListBox.GotFocus += new EventHandler(dropdownListBox_GotFocus);
			// Created once and reused for every BeginInvoke, so focus changes do not allocate a
			// new delegate each time.
			postTextBoxFocus = new EventHandler(PostTextBoxFocus);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null) 
				{
					components.Dispose();
				}
			base.Dispose(disposing);
		}

		public ListBox.ObjectCollection Items
		{
			get
			{
				return dropdownListBox.Items;
			}
		}

		public void SelectItem(string itemText)
		{
			// Clears the selection first, so an empty text box or a text with no match leaves
			// nothing selected.
			dropdownListBox.SelectedItem = null;
			if (!String.IsNullOrEmpty(textBox.Text))
			{
				foreach(object item in dropdownListBox.Items)
				{
					// Matching is case-insensitive through lowercasing, and the first matching
					// item wins.
					if (item.ToString().ToLower() == textBox.Text.ToLower())
					{
						dropdownListBox.SelectedItem = item;
						return;
					}
				}				
			}	
		}

		/// <summary>
		/// This way the user is able to drag the mouse over the dropdownlist
		/// and can select the item that is selected thru the formMove.
		/// </summary>
		private void dropdownListBox_MouseMove(object sender, MouseEventArgs e)
		{
			// Change selection index item according to mouse move position
			for (int i = 0; i < dropdownListBox.Items.Count; i++)
			{
				// Hit-tests each item under the pointer, so dragging moves the selection without a
				// click.
				if (dropdownListBox.GetItemRectangle(i).Contains(e.X, e.Y))
				{
					dropdownListBox.SelectedIndex = i;
					break;
				}
			}
		}

		/// <summary>
		/// This way the user is able to select the item in the dropdownlist by
		/// pressing the mouse button.
		/// </summary>
		private void dropdownListBox_MouseUp(object sender, MouseEventArgs e)
		{
			string item = null;
			// A mouse-up with no selection still raises ItemSelected, with a null Item.
			if (dropdownListBox.SelectedItem != null)
			{
				item = dropdownListBox.SelectedItem.ToString(); 
			}
			OnItemSelected(new StringItemSelectedEventArgs(item));
		}

		/// <summary>
        /// Some migh say I'm a bit over the top with this but here's what is going on:
        /// 
        /// when the dropdownListBox gets focus but before windows has a chance to allow
        /// this focus to efect anything, we call BeginInvoke to cal PostTextBoxFocus after
        /// that has occured. Then we can gracefuly change focus back and none is the wiser
        /// of the fact that we lied about whom the focus is with.
        /// </summary>
        /// <param name="sender">unsused</param>
        /// <param name="e">unsused</param>
        private void dropdownListBox_GotFocus(object sender, EventArgs e)
		{
			// can't call textBox.Focus here directly becouse
			// a lot of stuff happens between receiving focus and being 
			// able to call textBox.Focus. So we use BeginInvoke to 
			// trigger the call.
			this.BeginInvoke(postTextBoxFocus, new Object[] { this, null });
		}

		/// <summary>
		/// Should not be called directly from outside the class, Accessed indirectly thru BeginInvoke 
		/// </summary>
		/// <param name="sender">unused</param>
		/// <param name="e">unused</param>
		private void PostTextBoxFocus(object sender, EventArgs e)
		{
			textBox.Focus();
		}

	}
}

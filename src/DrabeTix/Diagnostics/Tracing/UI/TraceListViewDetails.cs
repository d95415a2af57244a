/*
 * Shows the TraceMessage held in the Tag of a ListView's selected item and keeps the display in
 * step with that list view. The form subscribes to the list view's SelectedIndexChanged and
 * GotFocus events, and the selection handler pushes the item's message into the TraceMessage
 * setter, which fills the labels and text boxes. The Up and Down buttons move the list view's own
 * selection, and that selection change refreshes the display. selectedIndex remembers which item
 * SelectItem painted with highlight colors, so DeselectItem can put that item's colors back. List
 * view handlers are removed in Dispose, and the system preference handler is removed on
 * FormClosing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DrabeTix.Diagnostics.Tracing.UI
{
	/// <summary>
	/// Dialog showing the details of the trace message selected in a list view.
	/// </summary>
	public class TraceListViewDetails : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelTime;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.Label labelComputer;
		private System.Windows.Forms.Label labelApplication;
		private System.Windows.Forms.Label labelPID;
		private System.Windows.Forms.Label labelCatagory;
		private System.Windows.Forms.Button buttonUp;
		private System.Windows.Forms.Button buttonDown;
		private System.Windows.Forms.Label labelTimeValue;
		private System.Windows.Forms.Label labelCategoryValue;
		private System.Windows.Forms.Label labelTypeValue;
		private System.Windows.Forms.Label labelComputerValue;
		private System.Windows.Forms.Label labelApplicationValue;
		private System.Windows.Forms.Label labelPIDValue;
		private System.Windows.Forms.TextBox textBoxMessage;
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.Label labelDetails;
		private System.Windows.Forms.TextBox textBoxDetails;
		private System.ComponentModel.Container components = null;
		private ListView listView;
		/// <summary>
		/// Index of the item last painted by SelectItem; -1 means no item has been painted yet.
		/// </summary>
		private int selectedIndex = -1;
		private Button buttonOK;
		private Button buttonCopyToClipboard;
		private PictureBox pictureBoxTraceType;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="listView">ListView to show details for, eg the TraceListView</param>
		public TraceListViewDetails(ListView listView)
		{
			// Uses the system icon title font; SystemEvents_UserPreferenceChanged applies it again
			// when the window preferences change.
			Font = SystemFonts.IconTitleFont;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Set the accessibility information
			//
			AccessibleDescription = Text;

			//
			// User preferences
			//
			SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);

			//
			// Register event handlers
			//
			this.listView = listView;
			// The list view holds these delegates until Dispose removes them, so the form stays
			// subscribed for as long as it is alive.
			this.listView.SelectedIndexChanged += new EventHandler(ListView_SelectedIndexChanged);
			this.listView.GotFocus += new EventHandler(ListView_GotFocus);

			//
			// Load currently selected item
			//
			ListView_SelectedIndexChanged(this.listView, null);

			//
			// Set current index to the first selected index
			//
			if (this.listView.SelectedItems.Count > 0)
				SelectItem(this.listView.SelectedIndices[0]);
		}

		/// <summary>
		/// Update preferences
		/// </summary>
		private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
		{
			// Only Window-category changes affect the font, so other preference changes are
			// ignored.
			if (e.Category == UserPreferenceCategory.Window)
			{
				Font = SystemFonts.IconTitleFont;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Puts the highlighted item's colors back before the handlers are removed. Removing
			// with a new delegate works because delegates compare equal by target and method.
			DeselectItem();
			listView.SelectedIndexChanged -= new EventHandler(ListView_SelectedIndexChanged);
			listView.GotFocus -= new EventHandler(ListView_GotFocus);

			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TraceListViewDetails));
            this.labelTime = new System.Windows.Forms.Label();
            this.labelType = new System.Windows.Forms.Label();
            this.labelComputer = new System.Windows.Forms.Label();
            this.labelApplication = new System.Windows.Forms.Label();
            this.labelPID = new System.Windows.Forms.Label();
            this.labelCatagory = new System.Windows.Forms.Label();
            this.buttonUp = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this.labelTimeValue = new System.Windows.Forms.Label();
            this.labelCategoryValue = new System.Windows.Forms.Label();
            this.labelTypeValue = new System.Windows.Forms.Label();
            this.labelComputerValue = new System.Windows.Forms.Label();
            this.labelApplicationValue = new System.Windows.Forms.Label();
            this.labelPIDValue = new System.Windows.Forms.Label();
            this.textBoxMessage = new System.Windows.Forms.TextBox();
            this.labelMessage = new System.Windows.Forms.Label();
            this.labelDetails = new System.Windows.Forms.Label();
            this.textBoxDetails = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCopyToClipboard = new System.Windows.Forms.Button();
            this.pictureBoxTraceType = new System.Windows.Forms.PictureBox();
            ((ISupportInitialize)(this.pictureBoxTraceType)).BeginInit();
            this.SuspendLayout();
            // 
            // labelTime
            // 
            resources.ApplyResources(this.labelTime, "labelTime");
            this.labelTime.Name = "labelTime";
            // 
            // labelType
            // 
            resources.ApplyResources(this.labelType, "labelType");
            this.labelType.Name = "labelType";
            // 
            // labelComputer
            // 
            resources.ApplyResources(this.labelComputer, "labelComputer");
            this.labelComputer.Name = "labelComputer";
            // 
            // labelApplication
            // 
            resources.ApplyResources(this.labelApplication, "labelApplication");
            this.labelApplication.Name = "labelApplication";
            // 
            // labelPID
            // 
            resources.ApplyResources(this.labelPID, "labelPID");
            this.labelPID.Name = "labelPID";
            // 
            // labelCatagory
            // 
            resources.ApplyResources(this.labelCatagory, "labelCatagory");
            this.labelCatagory.Name = "labelCatagory";
            // 
            // buttonUp
            // 
            resources.ApplyResources(this.buttonUp, "buttonUp");
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonDown
            // 
            resources.ApplyResources(this.buttonDown, "buttonDown");
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // labelTimeValue
            // 
            resources.ApplyResources(this.labelTimeValue, "labelTimeValue");
            this.labelTimeValue.Name = "labelTimeValue";
            // 
            // labelCategoryValue
            // 
            resources.ApplyResources(this.labelCategoryValue, "labelCategoryValue");
            this.labelCategoryValue.Name = "labelCategoryValue";
            // 
            // labelTypeValue
            // 
            resources.ApplyResources(this.labelTypeValue, "labelTypeValue");
            this.labelTypeValue.Name = "labelTypeValue";
            // 
            // labelComputerValue
            // 
            resources.ApplyResources(this.labelComputerValue, "labelComputerValue");
            this.labelComputerValue.Name = "labelComputerValue";
            // 
            // labelApplicationValue
            // 
            resources.ApplyResources(this.labelApplicationValue, "labelApplicationValue");
            this.labelApplicationValue.Name = "labelApplicationValue";
            // 
            // labelPIDValue
            // 
            resources.ApplyResources(this.labelPIDValue, "labelPIDValue");
            this.labelPIDValue.Name = "labelPIDValue";
            // 
            // textBoxMessage
            // 
            resources.ApplyResources(this.textBoxMessage, "textBoxMessage");
            this.textBoxMessage.Name = "textBoxMessage";
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            // 
            // labelDetails
            // 
            resources.ApplyResources(this.labelDetails, "labelDetails");
            this.labelDetails.Name = "labelDetails";
            // 
            // textBoxDetails
            // 
            resources.ApplyResources(this.textBoxDetails, "textBoxDetails");
            this.textBoxDetails.Name = "textBoxDetails";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCopyToClipboard
            // 
            resources.ApplyResources(this.buttonCopyToClipboard, "buttonCopyToClipboard");
            this.buttonCopyToClipboard.Name = "buttonCopyToClipboard";
            this.buttonCopyToClipboard.UseVisualStyleBackColor = true;
            this.buttonCopyToClipboard.Click += new System.EventHandler(this.buttonCopyToClipboard_Click);
            // 
            // pictureBoxTraceType
            // 
            resources.ApplyResources(this.pictureBoxTraceType, "pictureBoxTraceType");
            this.pictureBoxTraceType.Name = "pictureBoxTraceType";
            this.pictureBoxTraceType.TabStop = false;
            // 
            // TraceListViewDetails
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pictureBoxTraceType);
            this.Controls.Add(this.buttonCopyToClipboard);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.textBoxMessage);
            this.Controls.Add(this.buttonUp);
            this.Controls.Add(this.labelTime);
            this.Controls.Add(this.labelType);
            this.Controls.Add(this.labelComputer);
            this.Controls.Add(this.labelApplication);
            this.Controls.Add(this.labelPID);
            this.Controls.Add(this.labelCatagory);
            this.Controls.Add(this.buttonDown);
            this.Controls.Add(this.labelTimeValue);
            this.Controls.Add(this.labelCategoryValue);
            this.Controls.Add(this.labelTypeValue);
            this.Controls.Add(this.labelComputerValue);
            this.Controls.Add(this.labelApplicationValue);
            this.Controls.Add(this.labelPIDValue);
            this.Controls.Add(this.labelDetails);
            this.Controls.Add(this.textBoxDetails);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TraceListViewDetails";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TraceListViewDetails_FormClosing);
            ((ISupportInitialize)(this.pictureBoxTraceType)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// TraceMessage
        /// </summary>
        public TraceMessage TraceMessage
		{
			set 
			{
				// A null message empties every text field but leaves the picture box showing its
				// previous image.
				if (value != null)
				{
					Image image = GetTraceTypeImage(value);
					pictureBoxTraceType.Image = image;

					labelTypeValue.Text = value.TraceType.ToString();
					labelTimeValue.Text = value.DateTime.ToString();
					labelComputerValue.Text = value.Computer;
					labelApplicationValue.Text = value.Application;
					labelPIDValue.Text = value.PID;
					labelCategoryValue.Text = value.Category;
					textBoxMessage.Text = value.Message;
					textBoxDetails.Text = value.Details;
				}
				else
				{
					labelTypeValue.Text = string.Empty;
					labelTimeValue.Text = string.Empty;
					labelComputerValue.Text = string.Empty;
					labelApplicationValue.Text = string.Empty;
					labelPIDValue.Text = string.Empty;
					labelCategoryValue.Text = string.Empty;
					textBoxMessage.Text = string.Empty;
					textBoxDetails.Text = string.Empty;
				}
			}
		}

		private Image GetTraceTypeImage(TraceMessage value)
		{
			Image image;
			// Maps the trace type to a slot in the list view's LargeImageList, so the icon matches
			// the one the list uses. For example, Fatal reads Images[6], so the list needs at
			// least seven images. Any type not listed falls back to Images[0].
			switch (value.TraceType)
			{
				case TraceType.Warning:
					image = listView.LargeImageList.Images[1];
					break;
				case TraceType.Error:
					image = listView.LargeImageList.Images[2];
					break;
				case TraceType.Fatal:
					image = listView.LargeImageList.Images[6];
					break;
				case TraceType.Info:
					image = listView.LargeImageList.Images[3];
					break;
				case TraceType.Fine:
					image = listView.LargeImageList.Images[0];
					break;
				case TraceType.Finer:
					image = listView.LargeImageList.Images[4];
					break;
				case TraceType.Finest:
					image = listView.LargeImageList.Images[5];
					break;
				default:
					image = listView.LargeImageList.Images[0];
					break;
			}
			return image;
		}

		private void ListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Restores the colors of the previously painted item. A Tag that is not a TraceMessage
			// yields null through "as", which clears the fields.
			DeselectItem();
			TraceMessage = listView.SelectedItems.Count > 0
				? listView.SelectedItems[0].Tag as TraceMessage
				: null;
		}

		/// <summary>
		/// GotFocus event handler
		/// </summary>
		private void ListView_GotFocus(object sender, EventArgs e)
		{
			//
            // Bring to front or it doesn't get seen
            //
            BringToFront();
		}

		private void buttonUp_Click(object sender, EventArgs e)
		{
			// With no selection the move starts at index 0. At the top it stays put: a selection
			// at 3 moves to 2, and a selection at 0 stays at 0.
			if (listView.Items.Count > 0)
			{
				int index = 0;
				if (listView.SelectedIndices.Count > 0)
					index = listView.SelectedIndices[0];

				if (index > 0) index--;

				SelectItem(index);
			}
		}

		private void buttonDown_Click(object sender, EventArgs e)
		{
			if (listView.Items.Count > 0)
			{
				int index = 0;
				if (listView.SelectedIndices.Count > 0)
					index = listView.SelectedIndices[0];

				// This stops at the last item: with 5 items, a selection at 4 stays at 4.
				if (index+1 < listView.Items.Count) index++;

				SelectItem(index);
			}
		}

		private void SelectItem(int index)
		{
			// Clearing and then setting Selected raises the list view's selection events, which
			// reload the details while selectedIndex still names the old item. The new item's
			// colors are set afterwards, so those handlers cannot reset them.
			listView.SelectedItems.Clear();
			listView.Items[index].Selected = true;
			listView.Items[index].BackColor = Color.FromKnownColor(KnownColor.Control);
			listView.Items[index].ForeColor = Color.FromKnownColor(KnownColor.ControlText);
			listView.EnsureVisible(index);
			selectedIndex = index;
		}

		private void DeselectItem()
		{
			// The check guards against no item having been painted and against a list that has
			// shrunk since the item was painted.
			if ((selectedIndex < 0)||(selectedIndex >= listView.Items.Count)) return;

			listView.Items[selectedIndex].BackColor = Color.FromKnownColor(KnownColor.Window);
			listView.Items[selectedIndex].ForeColor = Color.FromKnownColor(KnownColor.WindowText);
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// buttonOK is also the AcceptButton with DialogResult OK, so pressing Enter closes the
			// form as well.
			Close();
		}

		private void TraceListViewDetails_FormClosing(object sender, FormClosingEventArgs e)
		{
			// SystemEvents is static and would keep this form reachable through its handler unless
			// the handler is removed here.
			SystemEvents.UserPreferenceChanged -= new UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
		}

		private void buttonCopyToClipboard_Click(object sender, EventArgs e)
		{
			// Builds the text from the values currently displayed rather than from the message
			// object. When no message is shown, the field values are copied as empty.
			Clipboard.SetText("TraceMessage" + Environment.NewLine +
				"============" + Environment.NewLine +
				"Time:        " + labelTimeValue.Text + Environment.NewLine +
				"Computer:    " + labelComputerValue.Text + Environment.NewLine +
				"Application: " + labelApplicationValue.Text + Environment.NewLine +
				"PID:         " + labelPIDValue.Text + Environment.NewLine +
				"Category:    " + labelCategoryValue.Text + Environment.NewLine +
				"Type:        " + labelTypeValue.Text + Environment.NewLine +
				"Message:     " + textBoxMessage.Text + Environment.NewLine +
				"Details:     " + textBoxDetails.Text + Environment.NewLine);
		}
	}
}

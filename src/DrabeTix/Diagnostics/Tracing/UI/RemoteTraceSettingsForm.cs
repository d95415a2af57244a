/*
 * Edits the remote trace settings for one computer, kept in the receiver's RemoteTraceInfos table
 * by computer name. Given a non-empty name, the constructor locks the name box and loads that
 * entry's AllApplications flag and fixed application list. On close with OK, the Closed handler
 * stores the typed name in Computer and creates the entry if it is missing. It then overwrites the
 * entry's settings from the controls. A context menu on the list adds names through
 * AddFixedApplicationForm or removes the selected one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DrabeTix.Diagnostics.Tracing.UI
{
	public class RemoteTraceSettingsForm : Form
	{
		// Button
		private Button buttonOK;
		private Button buttonCancel;

		private RemoteTraceReceiver remoteTraceReceiver;

		// Label
		private Label labelComputer;
		private Label labelFixedApplications;

		private CheckBox checkBoxAllApplications;
		private CheckedListBox listBoxFixedApplication;

		private ContextMenu contextMenuSettingsFixedApplications;
		private MenuItem menuItemFixedApplicationsAdd;
		private MenuItem menuItemFixedApplicationsRemove;

		private TextBox textBoxComputer;
		private System.ComponentModel.Container components;

		/// <summary>
		/// Stays empty unless the form closes with OK; then it holds the text from the name box.
		/// </summary>
		public string Computer = "";

		public RemoteTraceSettingsForm(RemoteTraceReceiver remoteTraceReceiver, string computer)
		{
			InitializeComponent();

			this.AccessibleDescription = this.Text;

			this.Font = SystemFonts.IconTitleFont;
			SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);


			this.remoteTraceReceiver = remoteTraceReceiver;
			textBoxComputer.Text = computer;
			// An empty name means a new entry, so the box stays editable and the designer defaults
			// apply.
			if (computer != string.Empty)
			{
				textBoxComputer.Enabled = false;

				// If the name has no RemoteTraceInfo entry, the controls keep their designer
				// defaults, with all applications checked and an empty list.
				RemoteTraceInfo remoteTraceInfo = this.remoteTraceReceiver.RemoteTraceInfos[computer] as RemoteTraceInfo;
				if (remoteTraceInfo != null)
				{
					checkBoxAllApplications.Checked = remoteTraceInfo.Settings.AllApplications;

					listBoxFixedApplication.Items.Clear();
					foreach (ApplicationInfo application in remoteTraceInfo.Settings.FixedApplications)
					{
						// Each item's check mark is set from its application's Enabled flag.
						listBoxFixedApplication.Items.Add(application.Name, application.Enabled);
					}
				}
			}
		}

		private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
		{
			if (e.Category == UserPreferenceCategory.Window)
				this.Font = SystemFonts.IconTitleFont;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null) components.Dispose();

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteTraceSettingsForm));
			labelComputer = new System.Windows.Forms.Label();
			labelFixedApplications = new System.Windows.Forms.Label();
			buttonOK = new System.Windows.Forms.Button();
			buttonCancel = new System.Windows.Forms.Button();
			checkBoxAllApplications = new System.Windows.Forms.CheckBox();
			listBoxFixedApplication = new System.Windows.Forms.CheckedListBox();
			contextMenuSettingsFixedApplications = new System.Windows.Forms.ContextMenu();
			menuItemFixedApplicationsAdd = new System.Windows.Forms.MenuItem();
			menuItemFixedApplicationsRemove = new System.Windows.Forms.MenuItem();
			textBoxComputer = new System.Windows.Forms.TextBox();
			SuspendLayout();
			// 
			// labelComputer
			// 
			resources.ApplyResources(labelComputer, "labelComputer");
			labelComputer.Name = "labelComputer";
			// 
			// labelFixedApplications
			// 
			resources.ApplyResources(labelFixedApplications, "labelFixedApplications");
			labelFixedApplications.Name = "labelFixedApplications";
			// 
			// buttonOK
			// 
			buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(buttonOK, "buttonOK");
			buttonOK.Name = "buttonOK";
			// 
			// buttonCancel
			// 
			buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(buttonCancel, "buttonCancel");
			buttonCancel.Name = "buttonCancel";
			// 
			// checkBoxAllApplications
			// 
			checkBoxAllApplications.Checked = true;
			checkBoxAllApplications.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(checkBoxAllApplications, "checkBoxAllApplications");
			checkBoxAllApplications.Name = "checkBoxAllApplications";
			// 
			// listBoxFixedApplication
			// 
			listBoxFixedApplication.ContextMenu = contextMenuSettingsFixedApplications;
			resources.ApplyResources(listBoxFixedApplication, "listBoxFixedApplication");
			listBoxFixedApplication.Name = "listBoxFixedApplication";
			// 
			// contextMenuSettingsFixedApplications
			// 
			contextMenuSettingsFixedApplications.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemFixedApplicationsAdd, menuItemFixedApplicationsRemove });
			contextMenuSettingsFixedApplications.Popup += new System.EventHandler(contextMenuSettingsFixedApplications_Popup);
			// 
			// menuItemFixedApplicationsAdd
			// 
			menuItemFixedApplicationsAdd.Index = 0;
			resources.ApplyResources(menuItemFixedApplicationsAdd, "menuItemFixedApplicationsAdd");
			menuItemFixedApplicationsAdd.Click += new System.EventHandler(menuItemFixedApplicationsAdd_Click);
			// 
			// menuItemFixedApplicationsRemove
			// 
			menuItemFixedApplicationsRemove.Index = 1;
			resources.ApplyResources(menuItemFixedApplicationsRemove, "menuItemFixedApplicationsRemove");
			menuItemFixedApplicationsRemove.Click += new System.EventHandler(menuItemFixedApplicationsRemove_Click);
			// 
			// textBoxComputer
			// 
			resources.ApplyResources(textBoxComputer, "textBoxComputer");
			textBoxComputer.Name = "textBoxComputer";
			// 
			// RemoteTraceSettingsForm
			// 
			AcceptButton = buttonOK;
			resources.ApplyResources(this, "$this");
			CancelButton = buttonCancel;
			Controls.Add(textBoxComputer);
			Controls.Add(listBoxFixedApplication);
			Controls.Add(checkBoxAllApplications);
			Controls.Add(buttonCancel);
			Controls.Add(buttonOK);
			Controls.Add(labelFixedApplications);
			Controls.Add(labelComputer);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "RemoteTraceSettingsForm";
			Closed += new System.EventHandler(RemoteTraceSettingsForm_Closed);
			FormClosing += new System.Windows.Forms.FormClosingEventHandler(RemoteTraceSettingsForm_FormClosing);
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion

		private void RemoteTraceSettingsForm_Closed(object sender, System.EventArgs e)
		{
			if (this.DialogResult == DialogResult.OK)
			{
				this.Computer = textBoxComputer.Text;
				// An empty name saves nothing, so Computer is left empty.
				if (Computer != string.Empty)
				{
					RemoteTraceInfo remoteTraceInfo = this.remoteTraceReceiver.RemoteTraceInfos[Computer] as RemoteTraceInfo;
					if (remoteTraceInfo == null)
					{
						remoteTraceInfo = new RemoteTraceInfo(this.remoteTraceReceiver, Computer);
						this.remoteTraceReceiver.RemoteTraceInfos.Add(Computer, remoteTraceInfo);
					}

					remoteTraceInfo.Settings.AllApplications = checkBoxAllApplications.Checked;

					// The list is cleared and rebuilt in list order, so removed items drop out and
					// each check mark becomes Enabled.
					remoteTraceInfo.Settings.FixedApplications.Clear();
					for (int i = 0; i < listBoxFixedApplication.Items.Count; i++)
					{
						remoteTraceInfo.Settings.FixedApplications.Add(new ApplicationInfo((string)listBoxFixedApplication.Items[i], listBoxFixedApplication.GetItemChecked(i)));
					}
				}
			}
		}

		private void menuItemFixedApplicationsAdd_Click(object sender, System.EventArgs e)
		{
			AddFixedApplicationForm afaf = new AddFixedApplicationForm();
			if (afaf.ShowDialog() == DialogResult.OK)
			{
				// An empty name is ignored; new names are added already checked.
				if (afaf.NewApplication != string.Empty)
				{
					listBoxFixedApplication.Items.Add(afaf.NewApplication, CheckState.Checked);
				}
			}
		}

		private void menuItemFixedApplicationsRemove_Click(object sender, System.EventArgs e)
		{
			listBoxFixedApplication.Items.Remove(listBoxFixedApplication.SelectedItem);
		}

		private void contextMenuSettingsFixedApplications_Popup(object sender, System.EventArgs e)
		{
			// Remove is enabled only while a list item is selected.
			menuItemFixedApplicationsRemove.Enabled = listBoxFixedApplication.SelectedIndex >= 0;
		}

		private void RemoteTraceSettingsForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// FormClosing runs before Closed, so the preference subscription is gone by the time
			// the settings are saved.
			SystemEvents.UserPreferenceChanged -= new UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
		}
	}
}

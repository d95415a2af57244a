/*
 * The dialog reads the OCC server name and port from the registry and lists the configurations
 * stored on that server. It lets the user download one locally, remove one from the server, or
 * upload the current local configuration under a new or existing name. Load builds serverUri and
 * performs the first fill; the download, remove and upload handlers all need a non-empty
 * serverUri, a selection or typed name, and a Yes answer, since No is the default button.
 * FillConfigurations is the shared refresh step. It fills both the list box and the upload combo
 * box, and ConfigurationAlreadyExists later searches that list box.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using Nordaza.Clients.CommonLibrary;
using DrabeTix.Link.EC;

namespace Scan.Configuration
{
	public partial class ScanCfgUploadOCCDialog : Form
	{
		#region member variables

		/// <summary>
		/// Set once from the constructor argument. Download, remove and upload each refuse to act
		/// when it is false, although the dialog itself still opens.
		/// </summary>
		private bool userIsAdmin;
		/// <summary>
		/// Stays empty until Load builds it from serverName and serverPort, so an empty value means
		/// the connection was never set up.
		/// </summary>
		private string serverUri = string.Empty;
		/// <summary>
		/// Filled in Load from the export-scope registry settings and shown read-only in the server
		/// label.
		/// </summary>
		private string serverName = string.Empty;
		private string serverPort = string.Empty;

		#endregion

		/// <summary>
		/// Callers must pass the admin flag; this constructor does not call InitializeComponent.
		/// </summary>
		private ScanCfgUploadOCCDialog()
		{
		}

		#region public methods

		/// <summary>
		/// Constructor to initialize the dialog.
		/// </summary>
		/// <param name="isAdmin">user has administrative rights</param>
		public ScanCfgUploadOCCDialog(bool isAdmin)
		{
			this.userIsAdmin = isAdmin;
			InitializeComponent();

			// Tooltips, icon and online help share one try block. A failure in any step logs at
			// severity 2 and skips the steps after it, but the dialog is still constructed.
			try
			{
				// set tool-tips
				this.toolTip1.SetToolTip(this.btnRefresh, global::Scan.Configuration.Properties.Resources.RefreshTooltip);
				this.toolTip1.SetToolTip(this.btnDownload, global::Scan.Configuration.Properties.Resources.DownloadTooltip);
				this.toolTip1.SetToolTip(this.btnRemove, global::Scan.Configuration.Properties.Resources.RemoveTooltip);
				this.toolTip1.SetToolTip(this.btnUpload, global::Scan.Configuration.Properties.Resources.UploadTooltip);

				// load icon
				System.IO.Stream iconStream = System.Reflection.Assembly.GetExecutingAssembly().
					GetManifestResourceStream("Scan.Configuration.application.ico");
				// When the application.ico resource is missing, the window keeps the icon applied
				// from the designer resources.
				if (iconStream != null)
				{
					System.Drawing.Icon icon = new System.Drawing.Icon(iconStream);
					if (icon != null)
						this.Icon = icon;
				}

				//Configure online helpsystem
				OnlineHelpUtil.ConfigureOnlineHostedHelp();
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message, "2.LOGSEV");
			}
		}

		#endregion

		#region private methods

		/// <summary>
		/// Runs before the dialog is first shown. It either connects and fills the lists, or tells
		/// the user why not and closes the dialog.
		/// </summary>
		private void ScanCfgUploadOCCDialog_Load(object sender, EventArgs e)
		{
			// get OCC server information from registry
			OCCRegistrySettings occRegistrySettings = new OCCRegistrySettings(RegistrySettingsScope.Export);
			this.serverName = occRegistrySettings.OCCServerName;
			this.serverPort = occRegistrySettings.OCCServerPort;

			// show server and port in fields
			this.lblConfigurationServer.Text = this.serverName;
			this.lblServerPort.Text = this.serverPort;

			// Captured before the early-return branch so the finally block below can restore
			// whatever cursor was active.
			Cursor oldCursor = Cursor.Current;

			// verify, if server info is configured in registry
			if ((string.IsNullOrEmpty(this.serverName)) ||
					(string.IsNullOrEmpty(this.serverPort)))
			{
				// Name and port are both required; with either missing, serverUri is never built
				// and the dialog closes without contacting the server.
				MessageBox.Show(
					String.Format(Properties.Resources.CannotConnectToServerInfo0,
						Properties.Resources.SetServerNameAndPort),
					Properties.Resources.ApplicationEnterpriseScanConfigurationManagement,
					MessageBoxButtons.OK, MessageBoxIcon.Error);

				Trace.WriteLine("Server name and port must be set before you connect to server.", "2.LOGSEV");

				// not conntected to server, no further action is possible
				this.Close();
				return;
			}

			// FillConfigurations handles its own exceptions, so this catch mainly sees failures
			// from LinkConfigurationHandler.GetUri; those also close the dialog.
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// build serverUri from server information
				this.serverUri = LinkConfigurationHandler.GetUri(this.serverName, this.serverPort);

				// get configurations from OCC server and show list of configurations
				FillConfigurations();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(
					String.Format(Properties.Resources.CannotConnectToServerInfo0, ex.Message),
					Properties.Resources.ApplicationEnterpriseScanConfigurationManagement,
					MessageBoxButtons.OK, MessageBoxIcon.Error);

				Trace.WriteLine(ex.Message, "2.LOGSEV");

				// not conntected to server, no further action is possible
				this.Close();
				return;
			}
			finally
			{
				Cursor.Current = oldCursor;
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			FillConfigurations();
		}

		/// <summary>
		/// The guards run in a fixed order: rights, then connection, then a selection in the list,
		/// then confirmation. Only the first failing guard shows its message.
		/// </summary>
		private void btnDownload_Click(object sender, EventArgs e)
		{
			if (!this.userIsAdmin)
			{
				MessageBox.Show(Properties.Resources.InsufficientRightsToDownload, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (string.IsNullOrEmpty(this.serverUri))
			{
				MessageBox.Show(Properties.Resources.ConfigurationDownloadIsNotPossible, this.Text, MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				return;
			}

			if (this.lbConfigurations.SelectedItem == null)
			{
				MessageBox.Show(Properties.Resources.ConfigurationDownloadIsSkipped, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			string configurationName = this.lbConfigurations.SelectedItem.ToString();

			// MessageBoxDefaultButton.Button2 makes No the default, so pressing Enter cancels the
			// download.
			if (MessageBox.Show(
				String.Format(Properties.Resources.DownloadSelectedConfiguration0Question, configurationName),
				this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button2) == DialogResult.No)
				return;

			// After the try block, the active-configuration label is read again from
			// ProfileTempName, so it reflects the registry state whether the download succeeded,
			// failed or threw.
			Cursor oldCursor = Cursor.Current;

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// download configuration from OCC server
				bool downloadSucceeded = ConfigurationManagement.DownloadConfiguration(
					this.serverUri, configurationName, true, true);

				// A false result and an exception are reported differently: false goes through
				// ConfigurationManagement's error box, while an exception shows its message and is
				// logged.
				if (downloadSucceeded)
				{
					ConfigurationManagement.ShowSuccessMessageBox(this.Text, configurationName);
				}
				else
				{
					ConfigurationManagement.ShowErrorMessageBox(this.Text, configurationName);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(
					String.Format(Properties.Resources.CannotDownloadConfigurationInfo0, ex.Message),
					Properties.Resources.ApplicationEnterpriseScanConfigurationManagement,
					MessageBoxButtons.OK, MessageBoxIcon.Error);

				Trace.WriteLine(ex.Message, "2.LOGSEV");
			}
			finally
			{
				Cursor.Current = oldCursor;
			}

			// show the name of the currently active configuration
			this.lblConfigurationName.Text = OCCRegistrySettings.ProfileTempName;
		}

		/// <summary>
		/// Follows the same guard order and No-default confirmation as the download handler, then
		/// deletes the selected configuration from the server.
		/// </summary>
		private void btnRemove_Click(object sender, EventArgs e)
		{
			if (!this.userIsAdmin)
			{
				MessageBox.Show(Properties.Resources.InsufficientRightsToRemove, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (string.IsNullOrEmpty(this.serverUri))
			{
				MessageBox.Show(Properties.Resources.ConfigurationRemoveIsNotPossible, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (this.lbConfigurations.SelectedItem == null)
			{
				MessageBox.Show(Properties.Resources.ConfigurationRemoveIsSkipped, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			string configurationName = this.lbConfigurations.SelectedItem.ToString();

			if (MessageBox.Show(
				String.Format(Properties.Resources.RemoveConfiguration0FromServerQuestion, configurationName),
				this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button2) == DialogResult.No)
				return;

			Cursor oldCursor = Cursor.Current;

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// search for configuration on the OCC server
				IProfileInfo profileInfo = ESProfileManagement.GetESProfileInfo(this.serverUri, configurationName);
				// The profile is looked up again by name on the server, because the list may be
				// stale. A null result means it is already gone, so the list is refreshed and the
				// user is told.
				if (profileInfo != null)
				{
					// delete configuration from OCC server
					profileInfo.ProfileLink.DeleteProfile();
				}
				else
				{
					// refresh configurations on dialog as they are no longer available on OCC server
					FillConfigurations();

					MessageBox.Show(Properties.Resources.ConfigurationDoesNoLongerExistOnServer,
						this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// refresh configurations on dialog as they are no longer available on OCC server
				FillConfigurations();
				// The list is refreshed before this message, so the removed name has already
				// disappeared when the user sees it.
				MessageBox.Show(Properties.Resources.ConfigurationWasSuccessfullyRemoved, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

			}
			catch (System.Exception ex)
			{
				MessageBox.Show(
					String.Format(Properties.Resources.ErrorRemovingConfiguration_Info0, ex.Message),
					this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor.Current = oldCursor;
			}
		}

		/// <summary>
		/// Uploads the local configuration under the text in the combo box, which may be a typed
		/// new name or one picked from the existing configurations.
		/// </summary>
		private void btnUpload_Click(object sender, EventArgs e)
		{
			if (!this.userIsAdmin)
			{
				MessageBox.Show(Properties.Resources.InsufficientRightsToUpload, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (string.IsNullOrEmpty(this.serverUri))
			{
				// This method should never be called, if connection to server is not running (otherwise we could get access errors).
				Trace.WriteLine("Configuration upload is not possible, server connection is not initialized.", "2.LOGSEV");
				this.Close();
			}

			// Only an empty string is rejected here; a name made of spaces passes this check.
			if (string.IsNullOrEmpty(this.comboBoxUploadConfiguration.Text))
			{
				MessageBox.Show(Properties.Resources.PleaseEnterAName, this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
				return;
			}

			// check if configuration already exists on the server. In this case we now only update it with current info
			string questionText  = string.Empty;
			// The choice between update and create wording checks the list box from the last
			// refresh, not the server. A configuration added on the server since then still gets
			// the create question.
			if (ConfigurationAlreadyExists(this.comboBoxUploadConfiguration.Text))
				questionText = String.Format(Properties.Resources.UploadCurrentConfigurationUpdate0Question, this.comboBoxUploadConfiguration.Text);
			else
				questionText = String.Format(Properties.Resources.UploadCurrentConfigurationCreateAs0Question, this.comboBoxUploadConfiguration.Text);

			if (MessageBox.Show(
				questionText,
				this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button2) == DialogResult.No)
				return;

			Cursor oldCursor = Cursor.Current;

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// upload current configuration and save it on the OCC server with new name
				bool uploadSucceeded = ESProfileManagement.UpdateESProfile(
					this.serverUri,
					this.comboBoxUploadConfiguration.Text,
					String.Format("created by {0}", Environment.UserName),
					string.Empty); // keyword property is not needed at the moment

				// The refresh runs before the result message, so the list shows the server's
				// current state even when the upload reported failure.
				FillConfigurations();

				if (uploadSucceeded)
				{
					MessageBox.Show(Properties.Resources.ConfigurationWasSuccessfullyUploaded, 
						this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					MessageBox.Show(Properties.Resources.ConfigurationCouldNotBeUploadedToServer, 
						this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(
					String.Format(Properties.Resources.CannotUploadConfigurationInfo0, ex.Message),
					Properties.Resources.ApplicationEnterpriseScanConfigurationManagement,
					MessageBoxButtons.OK, MessageBoxIcon.Error);

				Trace.WriteLine(ex.Message, "2.LOGSEV");
			}
			finally
			{
				Cursor.Current = oldCursor;
			}
		}

		private void btnHelp_Click(System.Object sender, System.EventArgs e)
		{
            NativeMethods.NLSHelpContext(0, 199025, null);
		}

		/// <summary>
		/// Fills box with available configurations and shows currently active one.
		/// </summary>
		private void FillConfigurations()
		{
			// The cursor is saved and restored here as well, because this method is also called
			// directly from the Refresh button.
			Cursor oldCursor = Cursor.Current;

			// Errors are shown and logged but not rethrown, so Load, remove and upload continue
			// after a failed refresh.
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// Set before the server query, so the active-configuration label is updated even
				// if the query throws.
				this.lblConfigurationName.Text = OCCRegistrySettings.ProfileTempName;
				// Both controls are cleared before querying; if the query fails they stay empty
				// rather than showing old entries.
				this.lbConfigurations.Items.Clear();
				this.comboBoxUploadConfiguration.Items.Clear();

				IProfileInfo[] configurations = ESProfileManagement.GetESProfileInfos(this.serverUri);

				// Both controls receive the same ProfileNameSort order because they are filled
				// from one sorted array.
				Array.Sort(configurations, new ProfileNameSort());
				foreach (IProfileInfo configuration in configurations)
				{
					this.lbConfigurations.Items.Add(configuration.ProfileName);
					this.comboBoxUploadConfiguration.Items.Add(configuration.ProfileName);
				}

				// make first item in the list visible
				if (this.lbConfigurations.Items.Count > 0)
					this.lbConfigurations.SetSelected(0, true);

				// Show the name of the currently active configuration, if it is available.
				// It is not be available if only the default scan configuration is stored on the server.
				string tempProfileName = OCCRegistrySettings.ProfileTempName;
				// The first item is selected by default, and this loop then moves the selection to
				// the active configuration if it is listed. For example, with the list {Archive,
				// Invoices} and ProfileTempName Invoices, the selection moves from Archive to
				// Invoices.
				if (!string.IsNullOrEmpty(tempProfileName))
				{
					foreach (object obj in this.lbConfigurations.Items)
					{
						if (obj.ToString() == tempProfileName)
						{
							this.lbConfigurations.SelectedItem = obj;
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(
					String.Format(Properties.Resources.CannotRetrieveConfigurationInfoFromServerInfo0, ex.Message),
					Properties.Resources.ApplicationEnterpriseScanConfigurationManagement,
					MessageBoxButtons.OK, MessageBoxIcon.Error);

				Trace.WriteLine(ex.Message, "2.LOGSEV");
			}
			finally
			{
				Cursor.Current = oldCursor;
			}
		}

		/// <summary>
		/// Searches only the cached list box items, so no server call is made. The match is an
		/// exact, case-sensitive string comparison, so "invoices" does not match "Invoices".
		/// </summary>
		private bool ConfigurationAlreadyExists(string name)
		{
			bool result = false;
			foreach (object obj in this.lbConfigurations.Items)
			{
				if (obj.ToString() == name)
				{
					result = true;
					break;
				}
			}

			return result;
		}
		#endregion

	}
}

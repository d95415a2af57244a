/*
 * Edits a SharepointWriterSettings object for a SharePoint writer. Configure loads it into an
 * embedded SharePoint connection control and the InfoPath controls, and Save copies the connection
 * settings back and returns that same object. Changes to the InfoPath checkbox, library and
 * template go straight into the settings object through event handlers. Configure must run before
 * any of those handlers fire, because they write to the settings and to the context that it
 * assigns.
 */
using System;
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.SharePoint.Adapter;
using DrabeTix.Data.Xml;

namespace DrabeTix.Transformers
{
	public partial class SharePointWriterSettingsUC : UserControl, DrabeTix.Runtime.IComponentDesigner
	{
		private DrabeTix.SharePoint.Adapter.SharePointSettingsUC sharePointSettingsUC1;

		private SharepointWriterSettings sharepointWriterSettings;

		private ListInformation infoPathLibrary;

		private SettingsContext context;

		public SharePointWriterSettingsUC()
		{
			this.InitializeComponent();
			this.sharePointSettingsUC1 = new SharePointSettingsUC();
			// The connection editor is created here rather than in the designer and docked into
			// the placeholder panel.
			this.panel1.Controls.Add(this.sharePointSettingsUC1);
			this.sharePointSettingsUC1.Dock = DockStyle.Fill;
			// When wiring is turned off system-wide, the wiring tab is removed instead of being
			// hidden.
			if (!SystemConfiguration.WiringEnabled)
			{
				this.tabControl.TabPages.Remove(this.tabPageWiring);
			}
		}

		public SharepointWriterSettings SharepointWriterSettings
		{
			get { return this.sharepointWriterSettings; }
		}

		public void SetSharepointSettings(SharePointSettings sharepointSettings)
		{
			this.sharepointWriterSettings.SharepointSettings = sharepointSettings;
			this.sharePointSettingsUC1.Settings = this.sharepointWriterSettings.SharepointSettings;
		}

		/// <summary>
		/// Setting the checkbox and template text below raises their change handlers, so the
		/// settings object and the context must already be assigned.
		/// </summary>
		public void Configure(object settings, SettingsContext context)
		{
			this.context = context;
			// Passwords are held encrypted in the settings, and the connection control uses these
			// delegates to convert them.
			this.sharePointSettingsUC1.DoEncryption = Cryptography.Encrypt;
			this.sharePointSettingsUC1.DoDecryption = Cryptography.Decrypt;
			this.sharepointWriterSettings = (SharepointWriterSettings)settings;
			this.sharePointSettingsUC1.Settings = this.sharepointWriterSettings.SharepointSettings;
			this.checkCreateInfopath.Checked = sharepointWriterSettings.CreateInfoPathForm;

			this.infoPathLibrary = this.sharepointWriterSettings.InfoPathLibrary;
			this.txtInfoPathLibrary.Text = this.infoPathLibrary.ToString();
			this.txtInfoPathTemplate.Text = this.sharepointWriterSettings.InfoPathTemplate;
			EnableInfoPathControls(sharepointWriterSettings.CreateInfoPathForm);

			this.argumentsControl.Settings = this.sharepointWriterSettings;
		}

		public object Save()
		{
			// Returns the same instance passed to Configure, so the InfoPath edits already made to
			// it are included.
			this.sharepointWriterSettings.SharepointSettings = this.sharePointSettingsUC1.Settings;
			return this.sharepointWriterSettings;
		}

		private void SharePointWriterSettingsUC_Load(object sender, System.EventArgs e)
		{
		}

		private void btSelectLibrary_Click(object sender, EventArgs e)
		{
			// Save is called first so the dialog uses the credentials currently entered in the
			// connection control.
			this.Save();
			ListFormat[] listFormats = { ListFormat.DocumentLibrary, ListFormat.DocumentTemplateLibrary };

			SelectSharePointListDialog dlg = null;
			if (this.sharepointWriterSettings.SharepointSettings.LoginWithCurrentUser)
			{
				dlg = new SelectSharePointListDialog(listFormats);
			}
			else
			{
				// The stored password is encrypted, so it is decrypted before it is passed to the
				// dialog.
				dlg = new SelectSharePointListDialog(
					listFormats,
					sharepointWriterSettings.SharepointSettings.User,
					Cryptography.Decrypt(this.sharepointWriterSettings.SharepointSettings.Password));
			}
			// The dialog opens with the currently saved library preselected.
			dlg.StartupItemInformation = this.sharepointWriterSettings.InfoPathLibrary;

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				this.infoPathLibrary = dlg.SelectedItemInformation;
				this.sharepointWriterSettings.InfoPathLibrary = this.infoPathLibrary;
				this.txtInfoPathLibrary.Text = this.infoPathLibrary.ToString();
			}
		}

		private void btSelectTemplate_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog fDialog = new OpenFileDialog())
			{
				fDialog.InitialDirectory = this.context.Sitemap.BasePath;
				fDialog.Filter = "Empty InfoPath Form (*.xml)|*.xml|All files (*.*)|*.*";
				fDialog.RestoreDirectory = true;
				fDialog.FilterIndex = 1;
				fDialog.Multiselect = false;
				if (fDialog.ShowDialog() == DialogResult.OK)
				{
					this.txtInfoPathTemplate.Text = fDialog.FileName;
				}
			}
		}

		private void checkCreateInfopath_CheckedChanged(object sender, EventArgs e)
		{
			EnableInfoPathControls(checkCreateInfopath.Checked);
			this.sharepointWriterSettings.CreateInfoPathForm = checkCreateInfopath.Checked;
		}

		private void EnableInfoPathControls(bool enabled)
		{
			txtInfoPathLibrary.Enabled = enabled;
			txtInfoPathTemplate.Enabled = enabled;
			lbInfopathLib.Enabled = enabled;
			lbInfopathTemplate.Enabled = enabled;
			btSelectLibrary.Enabled = enabled;
			btSelectTemplate.Enabled = enabled;
		}

		private void sharePointSettingsUC1_Load(object sender, EventArgs e)
		{
		}

		private void txtInfoPathTemplate_TextChanged(object sender, EventArgs e)
		{
			// Writing the stored form back into the box makes the field show the relative path.
			SetInfoPathTemplate(this.txtInfoPathTemplate.Text);
			this.txtInfoPathTemplate.Text = this.sharepointWriterSettings.InfoPathTemplate;
		}

		private void SetInfoPathTemplate(string infoPathTemplate)
		{
			string basePath = this.context.Sitemap.BasePath;
			// A path is shortened only when the base path is followed by a separator. For example,
			// with a base of C:\site, C:\site\forms\a.xml becomes .\forms\a.xml, while
			// C:\sitemap\a.xml is left as it is.
			if (infoPathTemplate.Length > basePath.Length && infoPathTemplate.StartsWith(basePath)
				&& (infoPathTemplate[basePath.Length] == '\\' || infoPathTemplate[basePath.Length] == '/'))
			{
				infoPathTemplate = "." + infoPathTemplate.Substring(basePath.Length);
			}
			this.sharepointWriterSettings.InfoPathTemplate = infoPathTemplate;
		}

		bool DrabeTix.Runtime.IComponentDesigner.Validate()
		{
			// The explicit interface member forwards to the control's inherited Validate, which
			// validates the focused child control.
			return this.Validate();
		}
	}
}

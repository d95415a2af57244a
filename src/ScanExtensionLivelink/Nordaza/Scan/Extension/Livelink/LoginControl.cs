/*
 * A Windows Forms user control for editing a Livelink connection Config. After construction,
 * SetConfig copies a Config into the tabbed fields, and GetConfigValues writes the fields back
 * into a Config the caller passes in. The event handlers hold no fields of their own and work only
 * from the current control values. The connection-mode radio sets which credential and HTTPS
 * controls are enabled, and the HTTPS checkbox in turn sets the certificate-folder controls. The
 * URL text fills in server, port and HTTPS, while updateUrls swaps the host into the URL and keeps
 * the two records-management service URLs on the same host.
 */
using System.Windows.Forms;
using System;
using System.Security;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// Summary description for LoginControl.
	/// </summary>
	public class LoginControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The tab order set in InitializeComponent is what makes the constructor's RemoveAt(2)
		/// remove BpmTab.
		/// </summary>
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage LogonTab;
		private System.Windows.Forms.Label labelDomain;
		private System.Windows.Forms.TextBox textBoxDomain;
		private System.Windows.Forms.Label labelPort;
		private System.Windows.Forms.TextBox textBoxPort;
		private System.Windows.Forms.TextBox textBoxServer;
		private System.Windows.Forms.Label labelServer;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.TextBox textBoxUser;
		private System.Windows.Forms.Label labelUser;
		private System.Windows.Forms.Label labelPasswd;
		private System.Windows.Forms.Label labelUrl;
		private System.Windows.Forms.RadioButton radioButtonDirect;
		private System.Windows.Forms.CheckBox checkBoxWinCred;
		private System.Windows.Forms.TextBox textBoxUrl;
		private System.Windows.Forms.RadioButton radioButtonUrl;
		private System.Windows.Forms.GroupBox groupBoxHttps;
		private System.Windows.Forms.Label labelCertFolder;
		private System.Windows.Forms.TextBox textBoxCertFolder;
		private System.Windows.Forms.CheckBox checkBoxCert;
		private System.Windows.Forms.CheckBox checkBoxHttps;
		private System.Windows.Forms.TabPage OptionsTab;
		private System.Windows.Forms.Button buttonCertFolderBrowse;
		/// <summary>
		/// Removed from tabControl1 when the control is built, but SetConfig and GetConfigValues
		/// still read and write the BPM fields.
		/// </summary>
		private System.Windows.Forms.TabPage BpmTab;
		private System.Windows.Forms.TextBox textBoxBpmClientele;
		private System.Windows.Forms.TextBox textBoxBpmDomain;
		private System.Windows.Forms.TextBox textBoxBpmServer;
		private System.Windows.Forms.Label labelBpmClientele;
		private System.Windows.Forms.Label labelBpmDomain;
		private System.Windows.Forms.Label labelBpmServer;
		private System.Windows.Forms.CheckBox checkBoxBpmSSL;
		private System.Windows.Forms.GroupBox WSUrlGroup;
		private System.Windows.Forms.TextBox textBoxWSUrl;
		private System.Windows.Forms.RadioButton radioButton97Url;
		private System.Windows.Forms.RadioButton radioButtonCustomUrl;
		private System.Windows.Forms.RadioButton radioButton96Url;
		private System.Windows.Forms.TabPage RMTab;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Its host is kept equal to the host of m_RecordsManagementUrl by the two TextChanged
		/// handlers.
		/// </summary>
		private System.Windows.Forms.TextBox m_AuthenticationUrl;
		private System.Windows.Forms.TextBox m_RecordsManagementUrl;
		/// <summary>
		/// Enables or disables both records-management URL boxes.
		/// </summary>
		private System.Windows.Forms.CheckBox m_UserRM;
		private System.Windows.Forms.GroupBox groupBoxHTTPLogin;
		private System.Windows.Forms.TextBox textBoxHTTPPassword;
		private System.Windows.Forms.Label labelHTTPUser;
		private System.Windows.Forms.TextBox textBoxHTTPUser;
		private System.Windows.Forms.Label labelHTTPPasswd;
        private System.Windows.Forms.CheckBox checkBoxDomainUserNameFormat;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Builds the tabs in the order LogonTab, OptionsTab, BpmTab, RMTab, so index 2 below is
		/// BpmTab; reordering the tabs there changes which tab is removed.
		/// </summary>
		public LoginControl()
		{
			// Must run first, because the tab pages that RemoveAt works on are created here.
			InitializeComponent();
			
			// BPM tab not working for Livelink
            tabControl1.TabPages.RemoveAt(2);

		}

		/// <summary>
		/// A null config changes no field values, but the enable-state refresh at the end of the
		/// method still runs.
		/// </summary>
		public void SetConfig( Config config )
		{
			if (config != null)
			{
				textBoxUrl.Text = config.Url;
				textBoxWSUrl.Text = config.BpmWSUrl;
				textBoxUser.Text = config.User;
				// The char data from the secure string becomes ordinary text in the password box.
				textBoxPassword.Text = new string(Nordaza.Clients.CommonLibrary.SecureStringHelper.ReadSecureString(config.Password));
				textBoxServer.Text = config.Server;
				// The port is shown as text here, and GetConfigValues parses it back with a
				// fallback of 2099.
				textBoxPort.Text = config.Port.ToString();
				textBoxDomain.Text = config.Domain;
				textBoxCertFolder.Text = config.CertFolder;
				checkBoxWinCred.Checked = config.UseWindowsCredentials;
                checkBoxDomainUserNameFormat.Checked = config.DomainUsernameFormat;
				// Any ConnectionType other than Direct selects URL mode.
				if (config.ConnectionType == ConnectionType.Direct)
					radioButtonDirect.Checked = true;
				else
					radioButtonUrl.Checked = true;
				checkBoxHttps.Checked = config.Https;
				checkBoxCert.Checked = config.CheckCert;
				textBoxCertFolder.Text = config.CertFolder;

				textBoxHTTPUser.Text = config.HttpUser;
				textBoxHTTPPassword.Text = new string(Nordaza.Clients.CommonLibrary.SecureStringHelper.ReadSecureString(config.HttpPassword));

				textBoxBpmClientele.Text = config.BpmClientele;
				textBoxBpmDomain.Text = config.BpmDomain;
				textBoxBpmServer.Text = config.BpmServer;
				checkBoxBpmSSL.Checked = config.BpmSecure;

				m_UserRM.Checked = config.UseRMService;
				if ((config.RMAWSUrl == null) || (config.RMAWSUrl == string.Empty))
				{
					if (config.Server != null)
					{
						m_AuthenticationUrl.Text = "http://" + config.Server +
									"/les-services/Authentication.svc?wsdl";
					}
				}
				else
				{
					// Setting this text raises m_AuthenticationUrl_TextChanged, which may rewrite the
					// records URL host before the records URL below is filled in.
					m_AuthenticationUrl.Text = config.RMAWSUrl;
				}

				// Same defaulting rule as above, using the records-management service path.
				if ((config.RMRWSUrl == null) || (config.RMRWSUrl == string.Empty))
				{
					if (config.Server != null)
					{
						m_RecordsManagementUrl.Text = "http://" + config.Server +
							"/les-services-recordsmanagement/RecordsManagement.svc?wsdl";
					}
				}
				else
				{
					m_RecordsManagementUrl.Text = config.RMRWSUrl;
				}
			}

			// Matches the enable state of the URL boxes to the loaded RM flag, since
			// m_UserRM_CheckedChanged does not fire when the value is unchanged.
			if (!m_UserRM.Checked)
			{
				m_AuthenticationUrl.Enabled = false;
				m_RecordsManagementUrl.Enabled = false;
			}



			// Assigning Checked to its current value raises no CheckedChanged, so the enable state
			// is refreshed by hand after all values are loaded.
			radioButtonUrl_CheckedChanged(this, null);
			checkBoxWinCred_CheckedChanged(this,null);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginControl));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.LogonTab = new System.Windows.Forms.TabPage();
			this.labelDomain = new System.Windows.Forms.Label();
			this.textBoxDomain = new System.Windows.Forms.TextBox();
			this.labelPort = new System.Windows.Forms.Label();
			this.textBoxPort = new System.Windows.Forms.TextBox();
			this.textBoxServer = new System.Windows.Forms.TextBox();
			this.labelServer = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.textBoxUser = new System.Windows.Forms.TextBox();
			this.labelUser = new System.Windows.Forms.Label();
			this.labelPasswd = new System.Windows.Forms.Label();
			this.OptionsTab = new System.Windows.Forms.TabPage();
            this.checkBoxDomainUserNameFormat = new System.Windows.Forms.CheckBox();
			this.groupBoxHTTPLogin = new System.Windows.Forms.GroupBox();
			this.textBoxHTTPPassword = new System.Windows.Forms.TextBox();
			this.labelHTTPUser = new System.Windows.Forms.Label();
			this.textBoxHTTPUser = new System.Windows.Forms.TextBox();
			this.labelHTTPPasswd = new System.Windows.Forms.Label();
			this.labelUrl = new System.Windows.Forms.Label();
			this.radioButtonDirect = new System.Windows.Forms.RadioButton();
			this.checkBoxWinCred = new System.Windows.Forms.CheckBox();
			this.textBoxUrl = new System.Windows.Forms.TextBox();
			this.radioButtonUrl = new System.Windows.Forms.RadioButton();
			this.groupBoxHttps = new System.Windows.Forms.GroupBox();
			this.labelCertFolder = new System.Windows.Forms.Label();
			this.textBoxCertFolder = new System.Windows.Forms.TextBox();
			this.checkBoxCert = new System.Windows.Forms.CheckBox();
			this.checkBoxHttps = new System.Windows.Forms.CheckBox();
			this.buttonCertFolderBrowse = new System.Windows.Forms.Button();
			this.BpmTab = new System.Windows.Forms.TabPage();
			this.WSUrlGroup = new System.Windows.Forms.GroupBox();
			this.textBoxWSUrl = new System.Windows.Forms.TextBox();
			this.radioButtonCustomUrl = new System.Windows.Forms.RadioButton();
			this.radioButton97Url = new System.Windows.Forms.RadioButton();
			this.radioButton96Url = new System.Windows.Forms.RadioButton();
			this.checkBoxBpmSSL = new System.Windows.Forms.CheckBox();
			this.labelBpmServer = new System.Windows.Forms.Label();
			this.labelBpmDomain = new System.Windows.Forms.Label();
			this.labelBpmClientele = new System.Windows.Forms.Label();
			this.textBoxBpmServer = new System.Windows.Forms.TextBox();
			this.textBoxBpmDomain = new System.Windows.Forms.TextBox();
			this.textBoxBpmClientele = new System.Windows.Forms.TextBox();
			this.RMTab = new System.Windows.Forms.TabPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_UserRM = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.m_AuthenticationUrl = new System.Windows.Forms.TextBox();
			this.m_RecordsManagementUrl = new System.Windows.Forms.TextBox();
			this.tabControl1.SuspendLayout();
			this.LogonTab.SuspendLayout();
			this.OptionsTab.SuspendLayout();
			this.groupBoxHTTPLogin.SuspendLayout();
			this.groupBoxHttps.SuspendLayout();
			this.BpmTab.SuspendLayout();
			this.WSUrlGroup.SuspendLayout();
			this.RMTab.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.LogonTab);
			this.tabControl1.Controls.Add(this.OptionsTab);
			this.tabControl1.Controls.Add(this.BpmTab);
			this.tabControl1.Controls.Add(this.RMTab);
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Enter += new System.EventHandler(this.tabControl1_Enter);
			// 
			// LogonTab
			// 
			this.LogonTab.BackColor = System.Drawing.Color.Transparent;
			this.LogonTab.Controls.Add(this.labelDomain);
			this.LogonTab.Controls.Add(this.textBoxDomain);
			this.LogonTab.Controls.Add(this.labelPort);
			this.LogonTab.Controls.Add(this.textBoxPort);
			this.LogonTab.Controls.Add(this.textBoxServer);
			this.LogonTab.Controls.Add(this.labelServer);
			this.LogonTab.Controls.Add(this.textBoxPassword);
			this.LogonTab.Controls.Add(this.textBoxUser);
			this.LogonTab.Controls.Add(this.labelUser);
			this.LogonTab.Controls.Add(this.labelPasswd);
			resources.ApplyResources(this.LogonTab, "LogonTab");
			this.LogonTab.Name = "LogonTab";
			this.LogonTab.UseVisualStyleBackColor = true;
			// 
			// labelDomain
			// 
			resources.ApplyResources(this.labelDomain, "labelDomain");
			this.labelDomain.Name = "labelDomain";
			// 
			// textBoxDomain
			// 
			resources.ApplyResources(this.textBoxDomain, "textBoxDomain");
			this.textBoxDomain.Name = "textBoxDomain";
			// 
			// labelPort
			// 
			resources.ApplyResources(this.labelPort, "labelPort");
			this.labelPort.Name = "labelPort";
			// 
			// textBoxPort
			// 
			resources.ApplyResources(this.textBoxPort, "textBoxPort");
			this.textBoxPort.Name = "textBoxPort";
			// 
			// textBoxServer
			// 
			resources.ApplyResources(this.textBoxServer, "textBoxServer");
			this.textBoxServer.Name = "textBoxServer";
			this.textBoxServer.Leave += new System.EventHandler(this.textBoxServer_Leave);
			// 
			// labelServer
			// 
			resources.ApplyResources(this.labelServer, "labelServer");
			this.labelServer.Name = "labelServer";
			// 
			// textBoxPassword
			// 
			resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
			this.textBoxPassword.Name = "textBoxPassword";
			// 
			// textBoxUser
			// 
			resources.ApplyResources(this.textBoxUser, "textBoxUser");
			this.textBoxUser.Name = "textBoxUser";
			// 
			// labelUser
			// 
			resources.ApplyResources(this.labelUser, "labelUser");
			this.labelUser.Name = "labelUser";
			// 
			// labelPasswd
			// 
			resources.ApplyResources(this.labelPasswd, "labelPasswd");
			this.labelPasswd.Name = "labelPasswd";
			// 
			// OptionsTab
			// 
			this.OptionsTab.BackColor = System.Drawing.Color.Transparent;
			this.OptionsTab.Controls.Add(this.checkBoxDomainUserNameFormat);
			this.OptionsTab.Controls.Add(this.groupBoxHTTPLogin);
			this.OptionsTab.Controls.Add(this.labelUrl);
			this.OptionsTab.Controls.Add(this.radioButtonDirect);
			this.OptionsTab.Controls.Add(this.checkBoxWinCred);
			this.OptionsTab.Controls.Add(this.textBoxUrl);
			this.OptionsTab.Controls.Add(this.radioButtonUrl);
			this.OptionsTab.Controls.Add(this.groupBoxHttps);
			resources.ApplyResources(this.OptionsTab, "OptionsTab");
			this.OptionsTab.Name = "OptionsTab";
			this.OptionsTab.UseVisualStyleBackColor = true;
			// 
			// checkBoxDomainUserNameFormat
			// 
			resources.ApplyResources(this.checkBoxDomainUserNameFormat, "checkBoxDomainUserNameFormat");
			this.checkBoxDomainUserNameFormat.Name = "checkBoxDomainUserNameFormat";
			this.checkBoxDomainUserNameFormat.UseVisualStyleBackColor = true;
			// 
			// groupBoxHTTPLogin
			// 
			resources.ApplyResources(this.groupBoxHTTPLogin, "groupBoxHTTPLogin");
			this.groupBoxHTTPLogin.Controls.Add(this.textBoxHTTPPassword);
			this.groupBoxHTTPLogin.Controls.Add(this.labelHTTPUser);
			this.groupBoxHTTPLogin.Controls.Add(this.textBoxHTTPUser);
			this.groupBoxHTTPLogin.Controls.Add(this.labelHTTPPasswd);
			this.groupBoxHTTPLogin.Name = "groupBoxHTTPLogin";
			this.groupBoxHTTPLogin.TabStop = false;
			// 
			// textBoxHTTPPassword
			// 
			resources.ApplyResources(this.textBoxHTTPPassword, "textBoxHTTPPassword");
			this.textBoxHTTPPassword.Name = "textBoxHTTPPassword";
			// 
			// labelHTTPUser
			// 
			resources.ApplyResources(this.labelHTTPUser, "labelHTTPUser");
			this.labelHTTPUser.Name = "labelHTTPUser";
			// 
			// textBoxHTTPUser
			// 
			resources.ApplyResources(this.textBoxHTTPUser, "textBoxHTTPUser");
			this.textBoxHTTPUser.Name = "textBoxHTTPUser";
			// 
			// labelHTTPPasswd
			// 
			resources.ApplyResources(this.labelHTTPPasswd, "labelHTTPPasswd");
			this.labelHTTPPasswd.Name = "labelHTTPPasswd";
			// 
			// labelUrl
			// 
			resources.ApplyResources(this.labelUrl, "labelUrl");
			this.labelUrl.Name = "labelUrl";
			// 
			// radioButtonDirect
			// 
			resources.ApplyResources(this.radioButtonDirect, "radioButtonDirect");
			this.radioButtonDirect.Checked = true;
			this.radioButtonDirect.Name = "radioButtonDirect";
			this.radioButtonDirect.TabStop = true;
			// 
			// checkBoxWinCred
			// 
			resources.ApplyResources(this.checkBoxWinCred, "checkBoxWinCred");
			this.checkBoxWinCred.Checked = true;
			this.checkBoxWinCred.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxWinCred.Name = "checkBoxWinCred";
			this.checkBoxWinCred.CheckedChanged += new System.EventHandler(this.checkBoxWinCred_CheckedChanged);
			// 
			// textBoxUrl
			// 
			resources.ApplyResources(this.textBoxUrl, "textBoxUrl");
			this.textBoxUrl.Name = "textBoxUrl";
			this.textBoxUrl.TextChanged += new System.EventHandler(this.textBoxUrl_TextChanged);
			// 
			// radioButtonUrl
			// 
			resources.ApplyResources(this.radioButtonUrl, "radioButtonUrl");
			this.radioButtonUrl.Name = "radioButtonUrl";
			this.radioButtonUrl.CheckedChanged += new System.EventHandler(this.radioButtonUrl_CheckedChanged);
			// 
			// groupBoxHttps
			// 
			resources.ApplyResources(this.groupBoxHttps, "groupBoxHttps");
			this.groupBoxHttps.Controls.Add(this.labelCertFolder);
			this.groupBoxHttps.Controls.Add(this.textBoxCertFolder);
			this.groupBoxHttps.Controls.Add(this.checkBoxCert);
			this.groupBoxHttps.Controls.Add(this.checkBoxHttps);
			this.groupBoxHttps.Controls.Add(this.buttonCertFolderBrowse);
			this.groupBoxHttps.Name = "groupBoxHttps";
			this.groupBoxHttps.TabStop = false;
			// 
			// labelCertFolder
			// 
			resources.ApplyResources(this.labelCertFolder, "labelCertFolder");
			this.labelCertFolder.Name = "labelCertFolder";
			// 
			// textBoxCertFolder
			// 
			resources.ApplyResources(this.textBoxCertFolder, "textBoxCertFolder");
			this.textBoxCertFolder.Name = "textBoxCertFolder";
			// 
			// checkBoxCert
			// 
			resources.ApplyResources(this.checkBoxCert, "checkBoxCert");
			this.checkBoxCert.Name = "checkBoxCert";
			this.checkBoxCert.CheckedChanged += new System.EventHandler(this.checkBoxCert_CheckedChanged);
			// 
			// checkBoxHttps
			// 
			resources.ApplyResources(this.checkBoxHttps, "checkBoxHttps");
			this.checkBoxHttps.Name = "checkBoxHttps";
			this.checkBoxHttps.CheckedChanged += new System.EventHandler(this.checkBoxHttps_CheckedChanged);
			// 
			// buttonCertFolderBrowse
			// 
			resources.ApplyResources(this.buttonCertFolderBrowse, "buttonCertFolderBrowse");
			this.buttonCertFolderBrowse.Name = "buttonCertFolderBrowse";
			this.buttonCertFolderBrowse.Click += new System.EventHandler(this.buttonCertFolderBrowse_Click);
			// 
			// RMTab
			// 
			this.RMTab.BackColor = System.Drawing.Color.Transparent;
			this.RMTab.Controls.Add(this.groupBox1);
			resources.ApplyResources(this.RMTab, "RMTab");
			this.RMTab.Name = "RMTab";
			this.RMTab.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.m_UserRM);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.m_AuthenticationUrl);
			this.groupBox1.Controls.Add(this.m_RecordsManagementUrl);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// m_UserRM
			// 
			resources.ApplyResources(this.m_UserRM, "m_UserRM");
			this.m_UserRM.Name = "m_UserRM";
			this.m_UserRM.UseVisualStyleBackColor = true;
			this.m_UserRM.CheckedChanged += new System.EventHandler(this.m_UserRM_CheckedChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_AuthenticationUrl
			// 
			resources.ApplyResources(this.m_AuthenticationUrl, "m_AuthenticationUrl");
			this.m_AuthenticationUrl.Name = "m_AuthenticationUrl";
			this.m_AuthenticationUrl.TextChanged += new System.EventHandler(this.m_AuthenticationUrl_TextChanged);
			// 
			// m_RecordsManagementUrl
			// 
			resources.ApplyResources(this.m_RecordsManagementUrl, "m_RecordsManagementUrl");
			this.m_RecordsManagementUrl.Name = "m_RecordsManagementUrl";
			this.m_RecordsManagementUrl.TextChanged += new System.EventHandler(this.m_RecordsManagementUrl_TextChanged);
			// 
			// LoginControl
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.tabControl1);
			resources.ApplyResources(this, "$this");
			this.Name = "LoginControl";
			this.tabControl1.ResumeLayout(false);
			this.LogonTab.ResumeLayout(false);
			this.LogonTab.PerformLayout();
			this.OptionsTab.ResumeLayout(false);
			this.OptionsTab.PerformLayout();
			this.groupBoxHTTPLogin.ResumeLayout(false);
			this.groupBoxHTTPLogin.PerformLayout();
			this.groupBoxHttps.ResumeLayout(false);
			this.groupBoxHttps.PerformLayout();
			this.BpmTab.ResumeLayout(false);
			this.BpmTab.PerformLayout();
			this.WSUrlGroup.ResumeLayout(false);
			this.WSUrlGroup.PerformLayout();
			this.RMTab.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Enable or disable controls depending on a checkbox status.
		/// </summary>
		private void radioButtonUrl_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only radioButtonUrl has this handler wired up, so choosing Direct runs it too,
			// because radioButtonUrl is then unchecked.
			textBoxUrl.Enabled = radioButtonUrl.Checked;
			labelUrl.Enabled = radioButtonUrl.Checked;
			checkBoxWinCred.Enabled = radioButtonUrl.Checked;
			groupBoxHttps.Enabled = radioButtonUrl.Checked;
			checkBoxHttps.Enabled = radioButtonUrl.Checked;
			// These HTTP-login values are only provisional; the checkBoxWinCred_CheckedChanged
			// call below sets them again, and that rule also depends on Windows credentials.
			groupBoxHTTPLogin.Enabled = radioButtonUrl.Checked;
			labelHTTPUser.Enabled = radioButtonUrl.Checked;
			textBoxHTTPUser.Enabled = radioButtonUrl.Checked;
			labelHTTPPasswd.Enabled = radioButtonUrl.Checked;
			textBoxHTTPPassword.Enabled = radioButtonUrl.Checked;

			// The credential and HTTPS controls depend on the connection mode, so their own rules
			// are reapplied after the mode changes.
			checkBoxWinCred_CheckedChanged(sender, e);
			checkBoxHttps_CheckedChanged(sender, e);
		}

		/// <summary>
		/// Windows credentials only count when checkBoxWinCred is enabled, which happens only in
		/// URL mode; when it is disabled the user, password and domain fields stay editable
		/// whatever its checked state.
		/// </summary>
		private void checkBoxWinCred_CheckedChanged(object sender, System.EventArgs e)
		{
			textBoxUser.Enabled = !checkBoxWinCred.Checked || !checkBoxWinCred.Enabled ;
			textBoxPassword.Enabled = !checkBoxWinCred.Checked || !checkBoxWinCred.Enabled;
			textBoxDomain.Enabled = !checkBoxWinCred.Checked || !checkBoxWinCred.Enabled;
			labelUser.Enabled = !checkBoxWinCred.Checked || !checkBoxWinCred.Enabled;
			labelPasswd.Enabled = !checkBoxWinCred.Checked || !checkBoxWinCred.Enabled;
			labelDomain.Enabled = !checkBoxWinCred.Checked || !checkBoxWinCred.Enabled;

			// Example: URL mode with Windows credentials unchecked enables the HTTP login fields.
			// Direct mode disables them whatever the checkbox says.
			groupBoxHTTPLogin.Enabled = radioButtonUrl.Checked && (!checkBoxWinCred.Checked || !checkBoxWinCred.Enabled); 
			labelHTTPUser.Enabled = radioButtonUrl.Checked && (!checkBoxWinCred.Checked || !checkBoxWinCred.Enabled);
			textBoxHTTPUser.Enabled = radioButtonUrl.Checked && (!checkBoxWinCred.Checked || !checkBoxWinCred.Enabled);
			labelHTTPPasswd.Enabled = radioButtonUrl.Checked && (!checkBoxWinCred.Checked || !checkBoxWinCred.Enabled);
			textBoxHTTPPassword.Enabled = radioButtonUrl.Checked && (!checkBoxWinCred.Checked || !checkBoxWinCred.Enabled);

            // The domain user name format only applies when Windows credentials are in use in URL
            // mode, the opposite case from the HTTP login fields.
            checkBoxDomainUserNameFormat.Enabled = radioButtonUrl.Checked && (checkBoxWinCred.Checked && checkBoxWinCred.Enabled);
		}


		/// <summary>
		/// Copies the control values into the given config object
		/// </summary>
		public void GetConfigValues(Config config)
		{
			// A null config is ignored without any error.
			if (config != null)
			{
                // The plain text is copied into a new secure string on each call.
                config.Password = textBoxPassword.Text != null ? Nordaza.Clients.CommonLibrary.SecureStringHelper.CreateSecureString(textBoxPassword.Text.ToCharArray()) : null;
				// Empty, non-numeric or out-of-range port text falls back to 2099.
				try
				{
					config.Port = int.Parse(textBoxPort.Text);
				}
				catch
				{
					config.Port = 2099;
				}
				config.Server = textBoxServer.Text;

				config.Url = textBoxUrl.Text;
				config.BpmWSUrl = textBoxWSUrl.Text;
				config.User = textBoxUser.Text;
				// The checked state is saved even in Direct mode, when the checkbox is disabled
				// and has no effect on the form.
				config.UseWindowsCredentials = checkBoxWinCred.Checked;
                config.DomainUsernameFormat = checkBoxDomainUserNameFormat.Checked; 
				if (radioButtonDirect.Checked)
					config.ConnectionType = ConnectionType.Direct;
				else
					config.ConnectionType = ConnectionType.Url;
				config.Https = checkBoxHttps.Checked;
				config.CheckCert = checkBoxCert.Checked;
				config.CertFolder = textBoxCertFolder.Text;
				config.Domain = textBoxDomain.Text;


				config.HttpUser = textBoxHTTPUser.Text;
                config.HttpPassword = textBoxHTTPPassword.Text != null ? Nordaza.Clients.CommonLibrary.SecureStringHelper.CreateSecureString(textBoxHTTPPassword.Text.ToCharArray()) : null; 

				config.BpmClientele = textBoxBpmClientele.Text;
				config.BpmDomain = textBoxBpmDomain.Text;
				config.BpmServer = textBoxBpmServer.Text;
				config.BpmSecure = checkBoxBpmSSL.Checked;

				// Both URLs are saved even when m_UserRM is unchecked, so the defaults built in
				// SetConfig are saved too.
				config.RMAWSUrl = m_AuthenticationUrl.Text;
				config.RMRWSUrl = m_RecordsManagementUrl.Text;
				config.UseRMService = m_UserRM.Checked;

				// For the Livelink version the only supported authentication is user and password
				config.TwoFactorAuthentication = false;

			}
		}

		//hack to allow only numeric chars to be entered.
		private void textBoxPort_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Control keys such as Backspace pass through; any other non-numeric key is discarded
			// by setting Handled.
			if (!(Char.IsControl(e.KeyChar) || Char.IsNumber(e.KeyChar)))
				e.Handled = true;
		}


		/// <summary>
		/// Use checkboxes to enable/disable https options.
		/// </summary>
		private void checkBoxHttps_CheckedChanged(object sender, System.EventArgs e)
		{
			// Certificate checking is only offered over HTTPS; the cert folder rule below depends
			// on both boxes.
			checkBoxCert.Enabled = checkBoxHttps.Checked;
			// Changing checkBoxCert.Enabled raises no CheckedChanged, and the cert-folder rule
			// also reads checkBoxHttps, so it is reapplied here by hand.
			checkBoxCert_CheckedChanged(sender, e);
		}

		/// <summary>
		/// Use checkboxes to enable/disable https options.
		/// </summary>
		private void checkBoxCert_CheckedChanged(object sender, System.EventArgs e)
		{
			// The cert folder is only editable when HTTPS and certificate checking are both on.
			labelCertFolder.Enabled = checkBoxCert.Checked && checkBoxHttps.Checked;
			textBoxCertFolder.Enabled	= checkBoxCert.Checked && checkBoxHttps.Checked;
			buttonCertFolderBrowse.Enabled	= checkBoxCert.Checked && checkBoxHttps.Checked;
		}


		/// <summary>
		/// Use FolderBrowseDialog to choose a cert folder.
		/// </summary>
		private void buttonCertFolderBrowse_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			// The dialog caption is looked up in StringTable under this key.
			dialog.Description = Nordaza.Clients.CommonLibrary.StringTable.GetString("Select Directory");
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				// If the dialog is cancelled, the folder box keeps its current text.
				textBoxCertFolder.Text = dialog.SelectedPath;
			}
		}

		/// <summary>
		/// Sets the focus to the user or password field, if they are not set.
		/// </summary>
		private void tabControl1_Enter(object sender, System.EventArgs e)
		{
			// Focuses the user field when empty, otherwise the password field. The handler unhooks
			// itself after the first successful focus, so only the first entry moves focus; while
			// neither field can take focus it stays hooked and tries again next time.
			if (textBoxUser.Text.Length == 0)
			{
				// CanFocus is false while the box is disabled, for example when Windows
				// credentials are in effect in URL mode.
				if (textBoxUser.CanFocus)
				{
					textBoxUser.Focus();
					// Removing a fresh delegate instance works because delegates compare equal
					// when their target and method match.
					tabControl1.Enter -= new EventHandler(tabControl1_Enter);
				}
			}
			else
			{
				if (textBoxPassword.CanFocus)
				{
					textBoxPassword.Focus();
					tabControl1.Enter -= new EventHandler(tabControl1_Enter);
				}
			}
		}

		/// <summary>
		/// Upon url changes update the server name
		/// </summary>
		private void textBoxUrl_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				Uri url = new Uri(textBoxUrl.Text);
				textBoxServer.Text = url.Host;
				textBoxPort.Text = url.Port.ToString();
				checkBoxHttps.Checked = (url.Scheme == "https");
				// Assigning Checked its current value raises no event, so the cert rules are
				// reapplied explicitly.
				checkBoxHttps_CheckedChanged(sender, e);
			}
			catch (Exception exp)
			{
				System.Diagnostics.Trace.WriteLine(exp.Message);
				System.Diagnostics.Trace.WriteLine(exp.StackTrace);
			}
		}

		/// <summary>
		/// Runs on both checking and unchecking, and in both cases enables textBoxWSUrl.
		/// </summary>
		private void radioButtonCustomUrl_CheckedChanged(object sender, System.EventArgs e)
		{
			textBoxWSUrl.Enabled = true;
		}

		/// <summary>
		/// Writes the server name into the URL; this raises textBoxUrl_TextChanged, which then sets
		/// server, port and HTTPS from the new URL.
		/// </summary>
		private void textBoxServer_Leave(object sender, System.EventArgs e)
		{
			try
			{
				// If the URL does not parse, updateUrls returns null, and that is the value the
				// URL box receives.
				textBoxUrl.Text = updateUrls(textBoxUrl.Text, textBoxServer.Text);
			}
			catch(Exception exp)
			{
				System.Diagnostics.Trace.WriteLine(exp.Message);
				System.Diagnostics.Trace.WriteLine(exp.StackTrace);
			}
		}

		private void m_UserRM_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				// SetConfig applies the same disabled state when it loads an unchecked flag.
				if (m_UserRM.Checked)
				{
					m_AuthenticationUrl.Enabled = true;
					m_RecordsManagementUrl.Enabled = true;
				}
				else
				{
					m_AuthenticationUrl.Enabled = false;
					m_RecordsManagementUrl.Enabled = false;
				}
			}
			catch(Exception exp)
			{
				System.Diagnostics.Trace.WriteLine(exp.Message);
				System.Diagnostics.Trace.WriteLine(exp.StackTrace);
			}
		}

		/// <summary>
		/// Keeps the records-management host equal to the authentication host. Setting the other
		/// box raises that box's TextChanged, which comes back here; the host comparison ends that
		/// round trip once both hosts match.
		/// </summary>
		private void m_AuthenticationUrl_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				Uri urlAuth = new Uri(m_AuthenticationUrl.Text);
				Uri urlRecords = new Uri(m_RecordsManagementUrl.Text);
				if (urlRecords.Host.Equals(urlAuth.Host, StringComparison.InvariantCultureIgnoreCase))
					return;
				m_RecordsManagementUrl.Text = updateUrls(m_RecordsManagementUrl.Text, urlAuth.Host);
			}
			catch(Exception exp)
			{
				System.Diagnostics.Trace.WriteLine(exp.Message);
				System.Diagnostics.Trace.WriteLine(exp.StackTrace);
			}
		}

		/// <summary>
		/// Mirror of m_AuthenticationUrl_TextChanged; the same host check stops the two handlers
		/// from calling each other endlessly.
		/// </summary>
		private void m_RecordsManagementUrl_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				// In this handler urlAuth holds the records URL and urlRecords the authentication
				// URL, the reverse of the other handler.
				Uri urlAuth = new Uri(m_RecordsManagementUrl.Text);
				Uri urlRecords = new Uri(m_AuthenticationUrl.Text);
				if (urlAuth.Host.Equals(urlRecords.Host, StringComparison.InvariantCultureIgnoreCase))
					return;
				m_AuthenticationUrl.Text = updateUrls(m_AuthenticationUrl.Text, urlAuth.Host);
			}
			catch(Exception exp)
			{
				System.Diagnostics.Trace.WriteLine(exp.Message);
				System.Diagnostics.Trace.WriteLine(exp.StackTrace);

			}
		}

		private string updateUrls(string strurl, string serverName)
		{
			try
			{
				Uri url = new Uri(strurl);
				string port = "";
				// Uri.Port gives the scheme's default port when none is written, so the port is
				// always carried over explicitly; Uri.ToString may leave a default port out again.
				if (url.Port > 0)
				    port = ":" + url.Port.ToString();

				// PathAndQuery leaves out any fragment and user info, so these are lost from the
				// rebuilt URL.
				Uri newUrl = new Uri(url.Scheme + "://" + serverName + port + url.PathAndQuery);
				return newUrl.ToString();
			}
			catch(Exception exp)
			{
				System.Diagnostics.Trace.WriteLine(exp.Message,"2.LOGSEV");
				System.Diagnostics.Trace.WriteLine(exp.StackTrace,"2.LOGSEV");
				// Callers assign this null straight to a TextBox Text, and none of them checks for
				// it.
				return null;
			}
		}

	}
}

/*
 * Loads archive-server, configuration-server, offline-mode and document-pipeline settings from
 * settings objects into a two-tab dialog, and writes them back when OK is clicked. The constructor
 * does the loading in order. It creates the numeric port boxes, applies the user's rights and the
 * offline state, and then fills each machine field and its user-preference twin.
 * InitComboBoxOCCProtocol and SetOccProtocolProperty convert the configuration-server protocol
 * between the stored enum and the combo text, in opposite directions. Enabled states are driven by
 * m_checkBoxOffline_CheckedChanged, which re-runs whichever pipeline radio handler is current.
 * buttonOK_Click writes machine values only for administrators and user values always, optionally
 * pushes archive settings to an installed local pipeline, and finishes with a native reset call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;


namespace ScanExtensionECR
{
	/// <summary>
	/// Settings dialog for the archive server, the configuration server, offline mode and the
	/// document pipeline, each in machine scope and as per-user preferences. Machine values are
	/// written only by administrators; user values always.
	/// </summary>
	public class ConfigureECRForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// OK keeps its designer DialogResult of OK, so the form closes after buttonOK_Click unless
		/// that handler sets DialogResult to None.
		/// </summary>
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;
		/// <summary>
		/// Change has a DialogResult of Cancel. After its click handler returns, the dialog closes
		/// without saving.
		/// </summary>
		private System.Windows.Forms.Button buttonChange;
        /// <summary>
        /// InitializeComponent here never creates this container, so it can still be null when
        /// Dispose runs.
        /// </summary>
        private System.ComponentModel.Container components;
		/// <summary>
		/// Offline mode is loaded into this box and saved back even when the box is hidden. The
		/// box's Checked value also drives the enabled state of every machine field.
		/// </summary>
		private System.Windows.Forms.CheckBox m_checkBoxOffline;
		/// <summary>
		/// Null is treated differently by different checks. The offline and radio handlers treat
		/// null as an administrator. buttonOK_Click and the sync checkbox treat it as a
		/// non-administrator.
		/// </summary>
		private Nordaza.Scan.Security.IUserRights m_userRights;
		/// <summary>
		/// The six numeric port boxes are built in the constructor, not in InitializeComponent.
		/// Code that runs before that point must not touch them.
		/// </summary>
		private Nordaza.Scan.Indexing.NumericTextBox tbOCCServerPort;
        private Nordaza.Scan.Indexing.NumericTextBox tbOCCServerPort_User;
		private Nordaza.Scan.Indexing.NumericTextBox m_textBoxADMPort;
        private Nordaza.Scan.Indexing.NumericTextBox m_textBoxADMPort_User;
		private Nordaza.Scan.Indexing.NumericTextBox m_textBoxRemoteDPLESPort;	
        private Nordaza.Scan.Indexing.NumericTextBox m_textBoxRemoteDPLESPort_User;

		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabServerSettings;
		private System.Windows.Forms.Label m_staticlabelLEAServer;
        private System.Windows.Forms.Label m_labelADMPort;
        private System.Windows.Forms.Label m_labelServer; 			
		private System.Windows.Forms.TextBox m_textBoxServer;
		private System.Windows.Forms.TabPage tabPipeline;
		private System.Windows.Forms.Panel m_RemotePipelinepanel;
		private System.Windows.Forms.TextBox m_textBoxRemoteHost;
		private System.Windows.Forms.Label m_labelRemoteHost;
		private System.Windows.Forms.ComboBox m_comboBoxRemoteProtocol;
		private System.Windows.Forms.Label m_labelRemoteProtocol;
		private System.Windows.Forms.Label m_labelremotedplesport;
		private System.Windows.Forms.Panel m_localpipelinepanel;
		private System.Windows.Forms.Label m_labelDPDirectory;
		private System.Windows.Forms.Label m_labelDPHost;
		private System.Windows.Forms.TextBox m_textBoxDPHost;
		private System.Windows.Forms.TextBox m_textBoxDPDir;
		private System.Windows.Forms.RadioButton m_radiobuttonRemotePipeline;
		private System.Windows.Forms.RadioButton m_radiobuttonLocalPipeline;
		private System.Windows.Forms.Label lblOCCServer;
		private System.Windows.Forms.Label lblOCCServerPort;
		private System.Windows.Forms.Label lblOCCServerName;
		private System.Windows.Forms.TextBox tbOCCServerName;
		private System.Windows.Forms.Label lblConfigMode;
		private System.Windows.Forms.RadioButton rbLocalConfig;
		private System.Windows.Forms.RadioButton rbLEAServer;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btPingCaptureCenter;
        private System.Windows.Forms.Button btPingArchiveServer;
        private System.Windows.Forms.ComboBox m_comboBoxADMProtocol;
        private System.Windows.Forms.Label m_labelADMProtocol;
        private System.Windows.Forms.ComboBox comboBoxOCCProtocol;
        private System.Windows.Forms.Label lblOCCProtocol;
        private System.Windows.Forms.RadioButton rbOCCServer;
        /// <summary>
        /// These display strings are also the values persisted for the archive and pipeline
        /// protocols, via SelectedItem.ToString(). On load, stored values are compared against them
        /// case-insensitively.
        /// </summary>
        private const string netTcpDisplay = "net.tcp";
        private const string netTcpSecureDisplay = "net.tcp secure";
        private const string httpDisplay = "http";
        private const string httpsDisplay = "https";
        private const string undefinedDisplay = "";
        private RadioButton rbUnmanagedConfig;
        private CheckBox m_checkBoxDP_SyncAsSettings;
		/// <summary>interface to local DP</summary>
		private AS4DP m_as4dp;
		/// <summary>flag if a local DP is installed</summary>
		private bool m_bLocalDpInstalled;
		private Button btPingDocumentPipeline;
        /// <summary>
        /// This is the machine-scope store. Its name, port and protocol fill the machine OCC fields
        /// and are written back only by administrators.
        /// </summary>
        private Scan.Configuration.OCCRegistrySettings m_OCC_machine = new Scan.Configuration.OCCRegistrySettings(0);
        /// <summary>
        /// This is the user-scope store. Its values fill the user OCC fields and are written back
        /// for every user.
        /// </summary>
        private Scan.Configuration.OCCRegistrySettings m_OCC_user = new Scan.Configuration.OCCRegistrySettings(1);
        private Scan.Configuration.OCCRegistrySettings m_OCC_reading = new Scan.Configuration.OCCRegistrySettings(Scan.Configuration.RegistrySettingsScope.Export);
        /// <summary>
        /// The order of this array sets the machine combo's indices, which the default index 1 in
        /// InitComboBoxOCCProtocol depends on. The same display strings are matched in
        /// SetOccProtocolProperty, so change all three together.
        /// </summary>
        private static string[] occProtocols = new string[] { netTcpDisplay, netTcpSecureDisplay, httpDisplay, httpsDisplay };
        private ComboBox m_comboBoxADMProtocol_User;
        private Button btPingArchiveServer_User;
        private TextBox m_textBoxServer_User;
        private Button m_btClearAsUserPrefs;
        private Label m_staticlabelLEAServer_User;
        private Button m_btClearOccUserPrefs;
        private Button btPingCaptureCenter_User;
        private ComboBox comboBoxOCCProtocol_User;
        private TextBox tbOCCServerName_User;
        private Label lblOCCServer_User;
        private Button btPingDocumentPipeline_User;
        private CheckBox m_Check_DP_UserPreferences;
        private Panel m_RemotePipelinepanel_User;
        private TextBox m_textBoxRemoteHost_User;
        private Label m_labelRemoteHost_User;
        private ComboBox m_comboBoxRemoteProtocol_User;
        private Label m_labelRemoteProtocol_User;
        private Label m_labelremotedplesport_User;
        private Panel panel2;
        private Label m_labelDPDirectory_User;
        private Label m_labelDPHost_User;
        private TextBox m_textBoxDPHost_User;
        private TextBox m_textBoxDPDir_User;
        private RadioButton m_radiobuttonRemotePipeline_User;
        private RadioButton m_radiobuttonLocalPipeline_User;
        private GroupBox m_groupBox_DP_UserPrefs;

        /// <summary>
        /// This native reset is called once, as the last step of a save that did not throw.
        /// </summary>
        [DllImport("ixar2_32_Scan.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern void ResetSharedAdmInfoMap();

        /// <summary>
        /// Used once in the constructor to send a message to the Change button's window handle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, IntPtr lParam);

		/// <summary>
		/// Constructor
		/// </summary>
		public ConfigureECRForm(Nordaza.Scan.Security.IUserRights userRights)
		{
			// Stored before InitializeComponent because the rights checks later in the constructor
			// and in every handler read this field.
			m_userRights = userRights;
			InitializeComponent();
            // Must be set before m_checkBoxOffline_CheckedChanged is invoked below. That handler
            // can reach the radio handlers, which read m_bLocalDpInstalled.
            m_as4dp = new AS4DP();
            m_bLocalDpInstalled = m_as4dp.IsLocalDpInstalled();

            // The numeric port boxes are created in code after InitializeComponent. They are
            // placed relative to designer controls, so those must already exist.
            this.tbOCCServerPort = new Nordaza.Scan.Indexing.NumericTextBox(Nordaza.Scan.Indexing.NumericTextBox.Numeric.PositiveInteger);
            // Added to the server tab's control collection so it is laid out and disposed with the
            // tab's other controls.
            this.tabServerSettings.Controls.Add(this.tbOCCServerPort);
            // Takes the label's TabIndex so the box lands next to its label in the tab sequence.
            this.tbOCCServerPort.TabIndex = this.lblOCCServerPort.TabIndex;
            this.tbOCCServerPort.TabStop = true;
            this.tbOCCServerPort.Size = new System.Drawing.Size(this.tbOCCServerName.Width, this.tbOCCServerName.Height);
            // Same width and left edge as the name box, placed 3 pixels above the port label's
            // top, so the two fields line up in one column.
            this.tbOCCServerPort.Location = new System.Drawing.Point(this.tbOCCServerName.Left, this.lblOCCServerPort.Top - 3);

            this.tbOCCServerPort_User = new Nordaza.Scan.Indexing.NumericTextBox(Nordaza.Scan.Indexing.NumericTextBox.Numeric.PositiveInteger);
            this.tabServerSettings.Controls.Add(this.tbOCCServerPort_User);
            // Tab position comes from the user OCC label, not from a port label.
            this.tbOCCServerPort_User.TabIndex = this.lblOCCServer_User.TabIndex;
            this.tbOCCServerPort_User.TabStop = true;
            this.tbOCCServerPort_User.Size = new System.Drawing.Size(this.tbOCCServerName_User.Width, this.tbOCCServerName_User.Height);
            // The user box reuses the machine label's Top so both ports share one row.
            this.tbOCCServerPort_User.Location = new System.Drawing.Point(this.tbOCCServerName_User.Left, this.lblOCCServerPort.Top - 3);


			this.m_textBoxADMPort = new Nordaza.Scan.Indexing.NumericTextBox(Nordaza.Scan.Indexing.NumericTextBox.Numeric.PositiveInteger);			
			this.tabServerSettings.Controls.Add(this.m_textBoxADMPort);
			this.m_textBoxADMPort.TabIndex = this.m_labelADMPort.TabIndex;
			this.m_textBoxADMPort.TabStop = true;
			this.m_textBoxADMPort.Size = new System.Drawing.Size(this.m_textBoxServer.Width, this.m_textBoxServer.Height);
			// Aligned under the machine server name box and 3 pixels above the port label, the
			// same way as the OCC port box.
			this.m_textBoxADMPort.Location = new System.Drawing.Point(this.m_textBoxServer.Left, this.m_labelADMPort.Top - 3);

            this.m_textBoxADMPort_User = new Nordaza.Scan.Indexing.NumericTextBox(Nordaza.Scan.Indexing.NumericTextBox.Numeric.PositiveInteger);			
			this.tabServerSettings.Controls.Add(this.m_textBoxADMPort_User);
			// Keeps tab order right after the user protocol combo.
			this.m_textBoxADMPort_User.TabIndex = this.m_comboBoxADMProtocol_User.TabIndex + 1;
			this.m_textBoxADMPort_User.TabStop = true;
			// Sized like the user server name box; the next line aligns it to that box's left
			// edge.
			this.m_textBoxADMPort_User.Size = new System.Drawing.Size(this.m_textBoxServer_User.Width, this.m_textBoxServer_User.Height);
			this.m_textBoxADMPort_User.Location = new System.Drawing.Point(this.m_textBoxServer_User.Left, this.m_labelADMPort.Top - 3);

			this.m_textBoxRemoteDPLESPort = new Nordaza.Scan.Indexing.NumericTextBox(Nordaza.Scan.Indexing.NumericTextBox.Numeric.PositiveInteger);			
			// Parented to the remote panel, so the panel's Enabled state also applies to this box.
			this.m_RemotePipelinepanel.Controls.Add(this.m_textBoxRemoteDPLESPort);
			this.m_textBoxRemoteDPLESPort.TabIndex = this.m_labelremotedplesport.TabIndex;
			this.m_textBoxRemoteDPLESPort.TabStop = true;
			this.m_textBoxRemoteDPLESPort.Size = new System.Drawing.Size(this.m_textBoxRemoteHost.Width, this.m_textBoxRemoteHost.Height);
			// Unlike the server-tab boxes, this one uses the label's Top with no 3-pixel offset.
			this.m_textBoxRemoteDPLESPort.Location = new System.Drawing.Point(this.m_textBoxRemoteHost.Left, this.m_labelremotedplesport.Top);

            this.m_textBoxRemoteDPLESPort_User = new Nordaza.Scan.Indexing.NumericTextBox(Nordaza.Scan.Indexing.NumericTextBox.Numeric.PositiveInteger);			
			// The user port box lives inside the user remote panel, which is inside the user
			// preferences group box. Disabling that group disables this box too.
			this.m_RemotePipelinepanel_User.Controls.Add(this.m_textBoxRemoteDPLESPort_User);
			this.m_textBoxRemoteDPLESPort_User.TabIndex = this.m_labelremotedplesport_User.TabIndex;
			this.m_textBoxRemoteDPLESPort_User.TabStop = true;
			this.m_textBoxRemoteDPLESPort_User.Size = new System.Drawing.Size(this.m_textBoxRemoteHost_User.Width, this.m_textBoxRemoteHost_User.Height);
			// Uses the machine panel's label Top as a coordinate inside the user panel. Both
			// panels must keep matching inner layouts for the box to line up.
			this.m_textBoxRemoteDPLESPort_User.Location = new System.Drawing.Point(this.m_textBoxRemoteHost_User.Left, this.m_labelremotedplesport.Top);

            // Static switch. When it is set, offline mode cannot be changed here, but its stored
            // value is still loaded and written back unchanged on OK.
            if (Scan.Configuration.OCCRegistrySettings.DisableOfflineModeSetting)
            {
                this.m_checkBoxOffline.Visible = false;
                this.m_checkBoxOffline.Enabled = false;
                this.groupBox2.Visible = false;
            }

			// Non-administrators get the Change button as the default (Enter) button. It launches
			// the admin tool elevated. Because its DialogResult is Cancel, this dialog closes
			// without saving once the click handler returns.
			if (m_userRights != null && !m_userRights.IsUserAdministrator(false))
			{
				// Reading Handle creates the button's window handle if it does not exist yet. The
				// message then goes to that native button with lParam 1.
				SendMessage(this.buttonChange.Handle, 0x160C, 0, (IntPtr)1);
				// OK stays visible for non-administrators because they can still save offline mode
				// and all user preferences.
				this.buttonChange.Visible = true;
				this.buttonOK.Visible = true;
				this.AcceptButton = this.buttonChange;

                // Config-mode and machine OCC server fields are read-only for non-administrators.
                // Their user preferences stay editable.
                this.rbOCCServer.Enabled = false;
                this.rbLEAServer.Enabled = false;
                this.rbLocalConfig.Enabled = false;

                // The offline handler below disables the machine OCC combo, port and name again
                // for non-administrators. The labels are disabled only here.
                this.lblOCCServerName.Enabled = false;
                this.lblOCCServerPort.Enabled = false;
                this.tbOCCServerName.Enabled = false;
                this.comboBoxOCCProtocol.Enabled = false;
                this.tbOCCServerPort.Enabled = false;
			}
			else
			{
                // The designer sets ShowInTaskbar to false, so only administrators see this dialog
                // in the taskbar.
                this.ShowInTaskbar = true;
			}

            // This single object carries both the machine and the user pipeline values.
            // buttonOK_Click builds its own fresh instances, so nothing read here is cached for
            // the save.
            Nordaza.Clients.Settings.IServerConnectionSettings reg_machine = new Nordaza.Clients.Settings.ServerConnectionSettings();
            // The parameterless instance holds the machine archive settings. The instance built
            // with true holds the user preferences.
            AsSettings adm_machine = new AsSettings();
            AsSettings adm_user = new AsSettings(true);

            // general
            this.m_checkBoxOffline.Checked = adm_machine.OffLineMode;
			// Setting Checked to its current value raises no event, so the handler is called
			// directly to apply the enabled state for offline mode and admin rights in every case.
			m_checkBoxOffline_CheckedChanged(null, null);

			// pipeline settings (machine)
            if (reg_machine.RemoteInterfaceMode_Machine != null)
            {
                // Any machine value other than "yes" (case-insensitive) means local pipeline; a
                // missing value also means local.
                if (reg_machine.RemoteInterfaceMode_Machine.ToUpper().Equals("YES"))
                    this.m_radiobuttonRemotePipeline.Checked = true;
                else
                    this.m_radiobuttonLocalPipeline.Checked = true;
            }
            else
            {
                // With no stored machine mode, the local radio is checked. The designer has
                // already checked it, so normally no event fires.
                this.m_radiobuttonLocalPipeline.Checked = true;
            }

            // pipeline settings (user)
            if(reg_machine.DpUserOverride.ToUpper().Equals("TRUE"))
            {
                // Setting Checked to true fires m_Check_DP_UserPreferences_CheckedChanged_1 and
                // enables the user group box.
                this.m_Check_DP_UserPreferences.Checked = true;
            }
            else
            {
                // Setting false from the default false raises no event. The explicit disable
                // further down covers that case.
                this.m_Check_DP_UserPreferences.Checked = false;
            }

            // The user default is the reverse of the machine one. Only "no" selects local, and
            // anything else, including a missing value, means remote.
            if (reg_machine.RemoteInterfaceMode_User != null)
            {
                // Example: "no" or "NO" selects local. "yes", "" and any other text select remote.
                if (reg_machine.RemoteInterfaceMode_User.ToUpper().Equals("NO"))
                    this.m_radiobuttonLocalPipeline_User.Checked = true;
                else
                    this.m_radiobuttonRemotePipeline_User.Checked = true;
            }
            else // null implies remote pipeline for user
            {
                // Without a stored user mode, the user override is also switched off.
                this.m_radiobuttonLocalPipeline_User.Checked = false;
                // The designer already checks the remote user radio, so this assignment normally
                // raises no event.
                this.m_radiobuttonRemotePipeline_User.Checked = true;
                this.m_Check_DP_UserPreferences.Checked = false;
            }    
        
            // server
			this.m_textBoxServer.Text = adm_machine.ADMServerName;
            // An empty user server name means no user preference for the archive server.
            this.m_textBoxServer_User.Text = adm_user.ADMServerName;

            // pipeline  settings
            this.m_textBoxDPHost.Text            = reg_machine.DPHOST_Machine;
            // The local directory fields are filled whatever the current mode is. They are saved
            // only by administrators.
            this.m_textBoxDPDir.Text             = reg_machine.DPDIR_Machine;

            // Both host boxes start from the same machine value. Only the box matching the saved
            // mode is written back.
            this.m_textBoxRemoteHost.Text        = reg_machine.DPHOST_Machine; 
            if (reg_machine.RemoteDPLESPort_Machine != null)
            {
                // A missing or empty machine port shows 8080. An empty user port stays empty and
                // means no user preference.
                if (reg_machine.RemoteDPLESPort_Machine.Equals(""))
                    this.m_textBoxRemoteDPLESPort.Text = "8080";
                else
                    this.m_textBoxRemoteDPLESPort.Text = reg_machine.RemoteDPLESPort_Machine;
            }
            else
            {
                this.m_textBoxRemoteDPLESPort.Text = "8080";
            }
            this.m_comboBoxRemoteProtocol.Items.Add(httpDisplay);
            this.m_comboBoxRemoteProtocol.Items.Add(httpsDisplay);
            if (reg_machine.RemoteDPLESProtocol_Machine != null)
            {
                // Any stored machine protocol other than "http", not only "https", selects https.
                if (reg_machine.RemoteDPLESProtocol_Machine.ToLower().Equals(httpDisplay))
                {
                    // On a DropDownList combo, setting Text to an item's string selects that item.
                    // Here that is "http" at index 0.
                    m_comboBoxRemoteProtocol.Text = m_comboBoxRemoteProtocol.Items[0].ToString();
                }
                else
                {
                    m_comboBoxRemoteProtocol.Text = m_comboBoxRemoteProtocol.Items[1].ToString();
                }
            }
            else
            {
                // A missing machine protocol shows http.
                m_comboBoxRemoteProtocol.Text = m_comboBoxRemoteProtocol.Items[0].ToString();
            }

            
            // Like the machine pair, both user host boxes start from one stored user host. On
            // save, the user radio decides which box is written back.
            this.m_textBoxDPHost_User.Text = reg_machine.DPHOST_User;
            this.m_textBoxDPDir_User.Text = reg_machine.DPDIR_User;

            this.m_textBoxRemoteHost_User.Text = reg_machine.DPHOST_User;
            // A non-null stored user port is shown exactly as stored, including an empty string.
            if (reg_machine.RemoteDPLESPort_User != null)
                this.m_textBoxRemoteDPLESPort_User.Text = reg_machine.RemoteDPLESPort_User;
            else
            {
                this.m_textBoxRemoteDPLESPort_User.Text = "";
            }
            // Index 0 ("") means no user preference, so http and https sit at indices 1 and 2.
            this.m_comboBoxRemoteProtocol_User.Items.Add("");
            this.m_comboBoxRemoteProtocol_User.Items.Add(httpDisplay);
            this.m_comboBoxRemoteProtocol_User.Items.Add(httpsDisplay);
            if (reg_machine.RemoteDPLESProtocol_User != null)
            {
                // Comparison is on the lowercased value. Example: a stored "HTTPS" becomes
                // "https", fails the first test and selects index 2.
                if (reg_machine.RemoteDPLESProtocol_User.ToLower().Equals(httpDisplay))
                {
                    m_comboBoxRemoteProtocol_User.Text = m_comboBoxRemoteProtocol_User.Items[1].ToString();
                }
                else if(reg_machine.RemoteDPLESProtocol_User.ToLower().Equals(httpsDisplay))
                {
                    m_comboBoxRemoteProtocol_User.Text = m_comboBoxRemoteProtocol_User.Items[2].ToString();
                }
                else // if empty
                {
                    // Unlike the machine combo, where any unknown value means https, an
                    // unrecognised user value here means no preference.
                    m_comboBoxRemoteProtocol_User.Text = "";
                }
            }
            else
            {
                // A missing user protocol also selects the empty entry.
                m_comboBoxRemoteProtocol_User.Text = "";
            }


            // server
			if (adm_machine.Port <= 0)
				this.m_textBoxADMPort.Text  = "8080";
			else
				this.m_textBoxADMPort.Text  = adm_machine.Port.ToString();
            // A user port of 0 or below shows as empty. Example: saving an empty user box stores
            // 0, and the field reopens empty.
            if (adm_user.Port <= 0)
                this.m_textBoxADMPort_User.Text = "";
            else
                this.m_textBoxADMPort_User.Text = adm_user.Port.ToString();

            // 0 is http, 1 is https
            this.m_comboBoxADMProtocol.Items.Add(httpDisplay);
            // The insertion order fixes http at index 0 and https at index 1. The reads below
            // depend on it.
            this.m_comboBoxADMProtocol.Items.Add(httpsDisplay);
            // The machine archive protocol defaults to http, and only a stored "https" changes it.
            this.m_comboBoxADMProtocol.Text = m_comboBoxADMProtocol.Items[0].ToString();
            // A null or unrecognised machine protocol keeps the http default set just above.
            if (adm_machine.ADMProtocol != null)
            {
                if (adm_machine.ADMProtocol.ToLower().Equals(httpsDisplay))
                {
                    m_comboBoxADMProtocol.Text = m_comboBoxADMProtocol.Items[1].ToString();
                }
            }

            // Insertion order: "" at 0, http at 1, https at 2. m_btClearAsHost_Click relies on
            // index 0 being the empty entry.
            this.m_comboBoxADMProtocol_User.Items.Add("");
            this.m_comboBoxADMProtocol_User.Items.Add(httpDisplay);
            this.m_comboBoxADMProtocol_User.Items.Add(httpsDisplay);
            this.m_comboBoxADMProtocol_User.Text = m_comboBoxADMProtocol_User.Items[0].ToString();
            if (adm_user.ADMProtocol != null)
            {
                // These two tests cannot both match, so the second if needs no else. A stored
                // empty string keeps index 0.
                if (adm_user.ADMProtocol.ToLower().Equals(httpDisplay))
                {
                    m_comboBoxADMProtocol_User.Text = m_comboBoxADMProtocol_User.Items[1].ToString();
                }
                if (adm_user.ADMProtocol.ToLower().Equals(httpsDisplay))
                {
                    m_comboBoxADMProtocol_User.Text = m_comboBoxADMProtocol_User.Items[2].ToString();
                }
            }
            
            // "1" selects local configuration. Otherwise ScanConfigServer "0" selects the LEA
            // server and any other value the OCC server. buttonOK_Click writes the same codes
            // back.
            if (Scan.Configuration.OCCRegistrySettings.ScanConfigMode == "1")
            {
                // Local configuration ignores ScanConfigServer, so whatever server choice is
                // stored is not shown.
                this.rbLocalConfig.Checked = true;
            }
            else
            {
                // ScanConfigServer is compared as an exact string; "0" selects the LEA server.
                if (Scan.Configuration.OCCRegistrySettings.ScanConfigServer == "0")
                {
                    this.rbLEAServer.Checked = true;
                }
                else
                {
                    this.rbOCCServer.Checked = true;
                }
            }

            // Initialise the protocol combo before assigning the stored port. Setting the combo's
            // Text raises SelectedIndexChanged, which overwrites the port box with a protocol
            // default. Reversing these lines would replace the saved port with 19284, 19285 or
            // 19286.
            this.InitComboBoxOCCProtocol(true);
            this.tbOCCServerName.Text = m_OCC_machine.OCCServerName;
            this.tbOCCServerPort.Text = m_OCC_machine.OCCServerPort;

            // This fires the user combo's SelectedIndexChanged handler. For a non-blank protocol,
            // that handler overwrites the user port box, and the next lines then restore the
            // stored name and port.
            this.InitComboBoxOCCProtocol(false);
            this.tbOCCServerName_User.Text = m_OCC_user.OCCServerName;
            this.tbOCCServerPort_User.Text = m_OCC_user.OCCServerPort;

            // disable DP user preferences groupbox if not checked
            if(!m_Check_DP_UserPreferences.Checked)
            {
                // Only the changed event syncs the group box. When the checkbox stays at its
                // designer default of false, no event fires, so the group must be disabled
                // explicitly here.
                m_groupBox_DP_UserPrefs.Enabled = false;
            }

          
            // -- configure AS synching of local DP
            
			bool bLocalDp_AdminMachine_Pref = true;
            // This reads the effective remote mode, not the machine value. The sync checkbox is
            // shown only when a local pipeline is installed and not overridden to remote.
            if (reg_machine.RemoteInterfaceMode != null
                && reg_machine.RemoteInterfaceMode.ToUpper().Equals("YES"))
				bLocalDp_AdminMachine_Pref = false;
			// Only this case makes the sync checkbox visible and loads its stored preference. In
			// every other case its visibility stays as the designer or the radio handlers left it.
			if (m_bLocalDpInstalled && bLocalDp_AdminMachine_Pref)
			{
				this.m_checkBoxDP_SyncAsSettings.Visible = true;
				// The stored admin preference decides the initial tick. buttonOK_Click writes it
				// back only when a sync is attempted.
				bool sync = m_as4dp.LoadAdminPreference (AS4DP.sRegSyncAS4DP);
				this.m_checkBoxDP_SyncAsSettings.Checked = sync;
			}
			// Unlike the other rights checks, a null m_userRights leaves this checkbox disabled.
			this.m_checkBoxDP_SyncAsSettings.Enabled = (m_userRights != null) && (m_userRights.IsUserAdministrator(false));
		}

        /// <summary>
        /// Fills one OCC protocol combo from the stored enum, so call it once per scope; a second
        /// call would append the items again. The fallback index 1 gives different defaults per
        /// scope. In the machine list it is "net.tcp secure". In the user list it is "net.tcp",
        /// because the empty entry is inserted at index 0.
        /// </summary>
        private void InitComboBoxOCCProtocol(bool bMachineScope)
        {
            // Every path assigns iIndex before it is used. Each case looks the index up with
            // IndexOf instead of hard-coding it.
            int iIndex;
            if (bMachineScope)
            {
                // Adding items does not select one, so the selection is made at the end with Text.
                this.comboBoxOCCProtocol.Items.AddRange(occProtocols);                

                iIndex = 1; // default value
                switch (m_OCC_machine.OCCServerProtocol)
                {
                    case Scan.Configuration.OCCRegistrySettings.OCCProtocol.netTcp:
                        // IndexOf finds the display string in this combo's own items, so
                        // reordering occProtocols does not break these cases.
                        iIndex = this.comboBoxOCCProtocol.Items.IndexOf(netTcpDisplay);
                        break;
                    case Scan.Configuration.OCCRegistrySettings.OCCProtocol.netTcpSecure:
                        iIndex = this.comboBoxOCCProtocol.Items.IndexOf(netTcpSecureDisplay);
                        break;
                    case Scan.Configuration.OCCRegistrySettings.OCCProtocol.http:
                        iIndex = this.comboBoxOCCProtocol.Items.IndexOf(httpDisplay);
                        break;
                    case Scan.Configuration.OCCRegistrySettings.OCCProtocol.https:
                        iIndex = this.comboBoxOCCProtocol.Items.IndexOf(httpsDisplay); ;
                        break;
                    default:
                        // An unknown enum value is traced with the "2.LOGSEV" category and keeps
                        // the default index 1.
                        Trace.WriteLine("Invalid occ server protocol value " + m_OCC_machine.OCCServerProtocol.ToString(), "2.LOGSEV");
                        break;
                }
                // Setting Text selects the item and raises SelectedIndexChanged. That handler
                // writes the protocol's default port into tbOCCServerPort.
                this.comboBoxOCCProtocol.Text = this.comboBoxOCCProtocol.Items[iIndex].ToString();
            }
            else
            {
                // The empty first item stands for "no user preference" and maps to
                // OCCProtocol.undefined. Every other user index is one higher than its machine
                // counterpart.
                this.comboBoxOCCProtocol_User.Items.Add("");
                // The shared array is appended after the empty entry. Example: "net.tcp" is at
                // index 0 in the machine combo and index 1 here.
                this.comboBoxOCCProtocol_User.Items.AddRange(occProtocols);  
                
                iIndex = 1; // default value
                switch (m_OCC_user.OCCServerProtocol)
                {
                    case Scan.Configuration.OCCRegistrySettings.OCCProtocol.undefined:
                        // The empty entry was added first, so this lookup returns 0.
                        iIndex = this.comboBoxOCCProtocol_User.Items.IndexOf("");
                        break;
                    case Scan.Configuration.OCCRegistrySettings.OCCProtocol.netTcp:
                        iIndex = this.comboBoxOCCProtocol_User.Items.IndexOf(netTcpDisplay);
                        break;
                    case Scan.Configuration.OCCRegistrySettings.OCCProtocol.netTcpSecure:
                        iIndex = this.comboBoxOCCProtocol_User.Items.IndexOf(netTcpSecureDisplay);
                        break;
                    case Scan.Configuration.OCCRegistrySettings.OCCProtocol.http:
                        iIndex = this.comboBoxOCCProtocol_User.Items.IndexOf(httpDisplay);
                        break;
                    case Scan.Configuration.OCCRegistrySettings.OCCProtocol.https:
                        iIndex = this.comboBoxOCCProtocol_User.Items.IndexOf(httpsDisplay); ;
                        break;
                    default:
                        // An unknown user enum value falls back to index 1, which is "net.tcp",
                        // and is traced.
                        Trace.WriteLine("Invalid occ server protocol value " + m_OCC_user.OCCServerProtocol.ToString(), "2.LOGSEV");
                        break;
                }
                // The blank entry leaves the user port box as it is; any other selection replaces
                // it with that protocol's default.
                this.comboBoxOCCProtocol_User.Text = this.comboBoxOCCProtocol_User.Items[iIndex].ToString();
            }
           
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit dispose, not from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base call releases the form's window and its child controls.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureECRForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.m_checkBoxOffline = new System.Windows.Forms.CheckBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabServerSettings = new System.Windows.Forms.TabPage();
            this.m_btClearOccUserPrefs = new System.Windows.Forms.Button();
            this.btPingCaptureCenter_User = new System.Windows.Forms.Button();
            this.comboBoxOCCProtocol_User = new System.Windows.Forms.ComboBox();
            this.tbOCCServerName_User = new System.Windows.Forms.TextBox();
            this.lblOCCServer_User = new System.Windows.Forms.Label();
            this.m_staticlabelLEAServer_User = new System.Windows.Forms.Label();
            this.m_btClearAsUserPrefs = new System.Windows.Forms.Button();
            this.m_comboBoxADMProtocol_User = new System.Windows.Forms.ComboBox();
            this.btPingArchiveServer_User = new System.Windows.Forms.Button();
            this.m_textBoxServer_User = new System.Windows.Forms.TextBox();
            this.m_checkBoxDP_SyncAsSettings = new System.Windows.Forms.CheckBox();
            this.rbUnmanagedConfig = new System.Windows.Forms.RadioButton();
            this.comboBoxOCCProtocol = new System.Windows.Forms.ComboBox();
            this.lblOCCProtocol = new System.Windows.Forms.Label();
            this.m_comboBoxADMProtocol = new System.Windows.Forms.ComboBox();
            this.m_labelADMProtocol = new System.Windows.Forms.Label();
            this.btPingArchiveServer = new System.Windows.Forms.Button();
            this.btPingCaptureCenter = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbLocalConfig = new System.Windows.Forms.RadioButton();
            this.rbLEAServer = new System.Windows.Forms.RadioButton();
            this.rbOCCServer = new System.Windows.Forms.RadioButton();
            this.lblConfigMode = new System.Windows.Forms.Label();
            this.lblOCCServer = new System.Windows.Forms.Label();
            this.lblOCCServerPort = new System.Windows.Forms.Label();
            this.lblOCCServerName = new System.Windows.Forms.Label();
            this.tbOCCServerName = new System.Windows.Forms.TextBox();
            this.m_staticlabelLEAServer = new System.Windows.Forms.Label();
            this.m_labelADMPort = new System.Windows.Forms.Label();
            this.m_labelServer = new System.Windows.Forms.Label();
            this.m_textBoxServer = new System.Windows.Forms.TextBox();
            this.tabPipeline = new System.Windows.Forms.TabPage();
            this.m_groupBox_DP_UserPrefs = new System.Windows.Forms.GroupBox();
            this.m_RemotePipelinepanel_User = new System.Windows.Forms.Panel();
            this.m_textBoxRemoteHost_User = new System.Windows.Forms.TextBox();
            this.m_labelRemoteHost_User = new System.Windows.Forms.Label();
            this.m_comboBoxRemoteProtocol_User = new System.Windows.Forms.ComboBox();
            this.m_labelRemoteProtocol_User = new System.Windows.Forms.Label();
            this.m_labelremotedplesport_User = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.m_labelDPDirectory_User = new System.Windows.Forms.Label();
            this.m_labelDPHost_User = new System.Windows.Forms.Label();
            this.m_textBoxDPHost_User = new System.Windows.Forms.TextBox();
            this.m_textBoxDPDir_User = new System.Windows.Forms.TextBox();
            this.m_radiobuttonRemotePipeline_User = new System.Windows.Forms.RadioButton();
            this.m_radiobuttonLocalPipeline_User = new System.Windows.Forms.RadioButton();
            this.m_Check_DP_UserPreferences = new System.Windows.Forms.CheckBox();
            this.btPingDocumentPipeline_User = new System.Windows.Forms.Button();
            this.btPingDocumentPipeline = new System.Windows.Forms.Button();
            this.m_RemotePipelinepanel = new System.Windows.Forms.Panel();
            this.m_textBoxRemoteHost = new System.Windows.Forms.TextBox();
            this.m_labelRemoteHost = new System.Windows.Forms.Label();
            this.m_comboBoxRemoteProtocol = new System.Windows.Forms.ComboBox();
            this.m_labelRemoteProtocol = new System.Windows.Forms.Label();
            this.m_labelremotedplesport = new System.Windows.Forms.Label();
            this.m_localpipelinepanel = new System.Windows.Forms.Panel();
            this.m_labelDPDirectory = new System.Windows.Forms.Label();
            this.m_labelDPHost = new System.Windows.Forms.Label();
            this.m_textBoxDPHost = new System.Windows.Forms.TextBox();
            this.m_textBoxDPDir = new System.Windows.Forms.TextBox();
            this.m_radiobuttonRemotePipeline = new System.Windows.Forms.RadioButton();
            this.m_radiobuttonLocalPipeline = new System.Windows.Forms.RadioButton();
            this.buttonChange = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabServerSettings.SuspendLayout();
            this.tabPipeline.SuspendLayout();
            this.m_groupBox_DP_UserPrefs.SuspendLayout();
            this.m_RemotePipelinepanel_User.SuspendLayout();
            this.panel2.SuspendLayout();
            this.m_RemotePipelinepanel.SuspendLayout();
            this.m_localpipelinepanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // m_checkBoxOffline
            // 
            resources.ApplyResources(this.m_checkBoxOffline, "m_checkBoxOffline");
            this.m_checkBoxOffline.BackColor = System.Drawing.Color.Transparent;
            this.m_checkBoxOffline.Name = "m_checkBoxOffline";
            this.m_checkBoxOffline.UseVisualStyleBackColor = false;
            this.m_checkBoxOffline.CheckedChanged += new System.EventHandler(this.m_checkBoxOffline_CheckedChanged);
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabServerSettings);
            this.tabControl1.Controls.Add(this.tabPipeline);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabServerSettings
            // 
            this.tabServerSettings.BackColor = System.Drawing.Color.Transparent;
            this.tabServerSettings.Controls.Add(this.m_btClearOccUserPrefs);
            this.tabServerSettings.Controls.Add(this.btPingCaptureCenter_User);
            this.tabServerSettings.Controls.Add(this.comboBoxOCCProtocol_User);
            this.tabServerSettings.Controls.Add(this.tbOCCServerName_User);
            this.tabServerSettings.Controls.Add(this.lblOCCServer_User);
            this.tabServerSettings.Controls.Add(this.m_staticlabelLEAServer_User);
            this.tabServerSettings.Controls.Add(this.m_btClearAsUserPrefs);
            this.tabServerSettings.Controls.Add(this.m_comboBoxADMProtocol_User);
            this.tabServerSettings.Controls.Add(this.btPingArchiveServer_User);
            this.tabServerSettings.Controls.Add(this.m_textBoxServer_User);
            this.tabServerSettings.Controls.Add(this.m_checkBoxDP_SyncAsSettings);
            this.tabServerSettings.Controls.Add(this.rbUnmanagedConfig);
            this.tabServerSettings.Controls.Add(this.comboBoxOCCProtocol);
            this.tabServerSettings.Controls.Add(this.lblOCCProtocol);
            this.tabServerSettings.Controls.Add(this.m_comboBoxADMProtocol);
            this.tabServerSettings.Controls.Add(this.m_labelADMProtocol);
            this.tabServerSettings.Controls.Add(this.btPingArchiveServer);
            this.tabServerSettings.Controls.Add(this.btPingCaptureCenter);
            this.tabServerSettings.Controls.Add(this.groupBox1);
            this.tabServerSettings.Controls.Add(this.groupBox2);
            this.tabServerSettings.Controls.Add(this.rbLocalConfig);
            this.tabServerSettings.Controls.Add(this.rbLEAServer);
            this.tabServerSettings.Controls.Add(this.rbOCCServer);
            this.tabServerSettings.Controls.Add(this.lblConfigMode);
            this.tabServerSettings.Controls.Add(this.lblOCCServer);
            this.tabServerSettings.Controls.Add(this.lblOCCServerPort);
            this.tabServerSettings.Controls.Add(this.lblOCCServerName);
            this.tabServerSettings.Controls.Add(this.tbOCCServerName);
            this.tabServerSettings.Controls.Add(this.m_checkBoxOffline);
            this.tabServerSettings.Controls.Add(this.m_staticlabelLEAServer);
            this.tabServerSettings.Controls.Add(this.m_labelADMPort);
            this.tabServerSettings.Controls.Add(this.m_labelServer);
            this.tabServerSettings.Controls.Add(this.m_textBoxServer);
            resources.ApplyResources(this.tabServerSettings, "tabServerSettings");
            this.tabServerSettings.Name = "tabServerSettings";
            this.tabServerSettings.UseVisualStyleBackColor = true;
            // 
            // m_btClearOccUserPrefs
            // 
            resources.ApplyResources(this.m_btClearOccUserPrefs, "m_btClearOccUserPrefs");
            this.m_btClearOccUserPrefs.Name = "m_btClearOccUserPrefs";
            this.m_btClearOccUserPrefs.UseVisualStyleBackColor = true;
            this.m_btClearOccUserPrefs.Click += new System.EventHandler(this.m_btClearOccUserPrefs_Click);
            // 
            // btPingCaptureCenter_User
            // 
            resources.ApplyResources(this.btPingCaptureCenter_User, "btPingCaptureCenter_User");
            this.btPingCaptureCenter_User.Name = "btPingCaptureCenter_User";
            this.btPingCaptureCenter_User.UseVisualStyleBackColor = true;
            // 
            // comboBoxOCCProtocol_User
            // 
            resources.ApplyResources(this.comboBoxOCCProtocol_User, "comboBoxOCCProtocol_User");
            this.comboBoxOCCProtocol_User.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOCCProtocol_User.FormattingEnabled = true;
            this.comboBoxOCCProtocol_User.Name = "comboBoxOCCProtocol_User";
            this.comboBoxOCCProtocol_User.SelectedIndexChanged += new System.EventHandler(this.comboBoxOCCProtocol_User_SelectedIndexChanged);
            // 
            // tbOCCServerName_User
            // 
            resources.ApplyResources(this.tbOCCServerName_User, "tbOCCServerName_User");
            this.tbOCCServerName_User.Name = "tbOCCServerName_User";
            // 
            // lblOCCServer_User
            // 
            resources.ApplyResources(this.lblOCCServer_User, "lblOCCServer_User");
            this.lblOCCServer_User.BackColor = System.Drawing.Color.Transparent;
            this.lblOCCServer_User.Name = "lblOCCServer_User";
            // 
            // m_staticlabelLEAServer_User
            // 
            resources.ApplyResources(this.m_staticlabelLEAServer_User, "m_staticlabelLEAServer_User");
            this.m_staticlabelLEAServer_User.BackColor = System.Drawing.Color.Transparent;
            this.m_staticlabelLEAServer_User.Name = "m_staticlabelLEAServer_User";
            // 
            // m_btClearAsUserPrefs
            // 
            resources.ApplyResources(this.m_btClearAsUserPrefs, "m_btClearAsUserPrefs");
            this.m_btClearAsUserPrefs.Name = "m_btClearAsUserPrefs";
            this.m_btClearAsUserPrefs.UseVisualStyleBackColor = true;
            this.m_btClearAsUserPrefs.Click += new System.EventHandler(this.m_btClearAsHost_Click);
            // 
            // m_comboBoxADMProtocol_User
            // 
            resources.ApplyResources(this.m_comboBoxADMProtocol_User, "m_comboBoxADMProtocol_User");
            this.m_comboBoxADMProtocol_User.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboBoxADMProtocol_User.FormattingEnabled = true;
            this.m_comboBoxADMProtocol_User.Name = "m_comboBoxADMProtocol_User";
            // 
            // btPingArchiveServer_User
            // 
            resources.ApplyResources(this.btPingArchiveServer_User, "btPingArchiveServer_User");
            this.btPingArchiveServer_User.Name = "btPingArchiveServer_User";
            this.btPingArchiveServer_User.UseVisualStyleBackColor = true;
            // 
            // m_textBoxServer_User
            // 
            resources.ApplyResources(this.m_textBoxServer_User, "m_textBoxServer_User");
            this.m_textBoxServer_User.Name = "m_textBoxServer_User";
            this.m_textBoxServer_User.TextChanged += new System.EventHandler(this.m_textBoxServer_User_TextChanged);
            // 
            // m_checkBoxDP_SyncAsSettings
            // 
            resources.ApplyResources(this.m_checkBoxDP_SyncAsSettings, "m_checkBoxDP_SyncAsSettings");
            this.m_checkBoxDP_SyncAsSettings.BackColor = System.Drawing.Color.Transparent;
            this.m_checkBoxDP_SyncAsSettings.Name = "m_checkBoxDP_SyncAsSettings";
            this.m_checkBoxDP_SyncAsSettings.UseVisualStyleBackColor = false;
            // 
            // rbUnmanagedConfig
            // 
            resources.ApplyResources(this.rbUnmanagedConfig, "rbUnmanagedConfig");
            this.rbUnmanagedConfig.Name = "rbUnmanagedConfig";
            this.rbUnmanagedConfig.TabStop = true;
            this.rbUnmanagedConfig.UseVisualStyleBackColor = true;
            // 
            // comboBoxOCCProtocol
            // 
            resources.ApplyResources(this.comboBoxOCCProtocol, "comboBoxOCCProtocol");
            this.comboBoxOCCProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOCCProtocol.FormattingEnabled = true;
            this.comboBoxOCCProtocol.Name = "comboBoxOCCProtocol";
            this.comboBoxOCCProtocol.SelectedIndexChanged += new System.EventHandler(this.m_comboBoxOCCProtocol_SelectedIndexChanged);
            // 
            // lblOCCProtocol
            // 
            resources.ApplyResources(this.lblOCCProtocol, "lblOCCProtocol");
            this.lblOCCProtocol.BackColor = System.Drawing.Color.Transparent;
            this.lblOCCProtocol.Name = "lblOCCProtocol";
            // 
            // m_comboBoxADMProtocol
            // 
            this.m_comboBoxADMProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboBoxADMProtocol.FormattingEnabled = true;
            resources.ApplyResources(this.m_comboBoxADMProtocol, "m_comboBoxADMProtocol");
            this.m_comboBoxADMProtocol.Name = "m_comboBoxADMProtocol";
            // 
            // m_labelADMProtocol
            // 
            resources.ApplyResources(this.m_labelADMProtocol, "m_labelADMProtocol");
            this.m_labelADMProtocol.BackColor = System.Drawing.Color.Transparent;
            this.m_labelADMProtocol.Name = "m_labelADMProtocol";
            // 
            // btPingArchiveServer
            // 
            resources.ApplyResources(this.btPingArchiveServer, "btPingArchiveServer");
            this.btPingArchiveServer.Name = "btPingArchiveServer";
            this.btPingArchiveServer.UseVisualStyleBackColor = true;
            // 
            // btPingCaptureCenter
            // 
            resources.ApplyResources(this.btPingCaptureCenter, "btPingCaptureCenter");
            this.btPingCaptureCenter.Name = "btPingCaptureCenter";
            this.btPingCaptureCenter.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // rbLocalConfig
            // 
            resources.ApplyResources(this.rbLocalConfig, "rbLocalConfig");
            this.rbLocalConfig.Name = "rbLocalConfig";
            this.rbLocalConfig.TabStop = true;
            this.rbLocalConfig.UseVisualStyleBackColor = true;
            // 
            // rbLEAServer
            // 
            resources.ApplyResources(this.rbLEAServer, "rbLEAServer");
            this.rbLEAServer.Name = "rbLEAServer";
            this.rbLEAServer.TabStop = true;
            this.rbLEAServer.UseVisualStyleBackColor = true;
            // 
            // rbOCCServer
            // 
            resources.ApplyResources(this.rbOCCServer, "rbOCCServer");
            this.rbOCCServer.Name = "rbOCCServer";
            this.rbOCCServer.TabStop = true;
            this.rbOCCServer.UseVisualStyleBackColor = true;
            // 
            // lblConfigMode
            // 
            resources.ApplyResources(this.lblConfigMode, "lblConfigMode");
            this.lblConfigMode.BackColor = System.Drawing.Color.Transparent;
            this.lblConfigMode.Name = "lblConfigMode";
            // 
            // lblOCCServer
            // 
            resources.ApplyResources(this.lblOCCServer, "lblOCCServer");
            this.lblOCCServer.BackColor = System.Drawing.Color.Transparent;
            this.lblOCCServer.Name = "lblOCCServer";
            // 
            // lblOCCServerPort
            // 
            resources.ApplyResources(this.lblOCCServerPort, "lblOCCServerPort");
            this.lblOCCServerPort.BackColor = System.Drawing.Color.Transparent;
            this.lblOCCServerPort.Name = "lblOCCServerPort";
            // 
            // lblOCCServerName
            // 
            resources.ApplyResources(this.lblOCCServerName, "lblOCCServerName");
            this.lblOCCServerName.BackColor = System.Drawing.Color.Transparent;
            this.lblOCCServerName.Name = "lblOCCServerName";
            // 
            // tbOCCServerName
            // 
            resources.ApplyResources(this.tbOCCServerName, "tbOCCServerName");
            this.tbOCCServerName.Name = "tbOCCServerName";
            // 
            // m_staticlabelLEAServer
            // 
            resources.ApplyResources(this.m_staticlabelLEAServer, "m_staticlabelLEAServer");
            this.m_staticlabelLEAServer.BackColor = System.Drawing.Color.Transparent;
            this.m_staticlabelLEAServer.Name = "m_staticlabelLEAServer";
            // 
            // m_labelADMPort
            // 
            resources.ApplyResources(this.m_labelADMPort, "m_labelADMPort");
            this.m_labelADMPort.BackColor = System.Drawing.Color.Transparent;
            this.m_labelADMPort.Name = "m_labelADMPort";
            // 
            // m_labelServer
            // 
            resources.ApplyResources(this.m_labelServer, "m_labelServer");
            this.m_labelServer.BackColor = System.Drawing.Color.Transparent;
            this.m_labelServer.Name = "m_labelServer";
            // 
            // m_textBoxServer
            // 
            resources.ApplyResources(this.m_textBoxServer, "m_textBoxServer");
            this.m_textBoxServer.Name = "m_textBoxServer";
            // 
            // tabPipeline
            // 
            this.tabPipeline.BackColor = System.Drawing.Color.Transparent;
            this.tabPipeline.Controls.Add(this.m_groupBox_DP_UserPrefs);
            this.tabPipeline.Controls.Add(this.m_Check_DP_UserPreferences);
            this.tabPipeline.Controls.Add(this.btPingDocumentPipeline_User);
            this.tabPipeline.Controls.Add(this.btPingDocumentPipeline);
            this.tabPipeline.Controls.Add(this.m_RemotePipelinepanel);
            this.tabPipeline.Controls.Add(this.m_localpipelinepanel);
            this.tabPipeline.Controls.Add(this.m_radiobuttonRemotePipeline);
            this.tabPipeline.Controls.Add(this.m_radiobuttonLocalPipeline);
            resources.ApplyResources(this.tabPipeline, "tabPipeline");
            this.tabPipeline.Name = "tabPipeline";
            this.tabPipeline.UseVisualStyleBackColor = true;
            // 
            // m_groupBox_DP_UserPrefs
            // 
            this.m_groupBox_DP_UserPrefs.Controls.Add(this.m_RemotePipelinepanel_User);
            this.m_groupBox_DP_UserPrefs.Controls.Add(this.panel2);
            this.m_groupBox_DP_UserPrefs.Controls.Add(this.m_radiobuttonRemotePipeline_User);
            this.m_groupBox_DP_UserPrefs.Controls.Add(this.m_radiobuttonLocalPipeline_User);
            resources.ApplyResources(this.m_groupBox_DP_UserPrefs, "m_groupBox_DP_UserPrefs");
            this.m_groupBox_DP_UserPrefs.Name = "m_groupBox_DP_UserPrefs";
            this.m_groupBox_DP_UserPrefs.TabStop = false;
            // 
            // m_RemotePipelinepanel_User
            // 
            this.m_RemotePipelinepanel_User.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_RemotePipelinepanel_User.Controls.Add(this.m_textBoxRemoteHost_User);
            this.m_RemotePipelinepanel_User.Controls.Add(this.m_labelRemoteHost_User);
            this.m_RemotePipelinepanel_User.Controls.Add(this.m_comboBoxRemoteProtocol_User);
            this.m_RemotePipelinepanel_User.Controls.Add(this.m_labelRemoteProtocol_User);
            this.m_RemotePipelinepanel_User.Controls.Add(this.m_labelremotedplesport_User);
            resources.ApplyResources(this.m_RemotePipelinepanel_User, "m_RemotePipelinepanel_User");
            this.m_RemotePipelinepanel_User.Name = "m_RemotePipelinepanel_User";
            // 
            // m_textBoxRemoteHost_User
            // 
            resources.ApplyResources(this.m_textBoxRemoteHost_User, "m_textBoxRemoteHost_User");
            this.m_textBoxRemoteHost_User.Name = "m_textBoxRemoteHost_User";
            // 
            // m_labelRemoteHost_User
            // 
            resources.ApplyResources(this.m_labelRemoteHost_User, "m_labelRemoteHost_User");
            this.m_labelRemoteHost_User.BackColor = System.Drawing.Color.Transparent;
            this.m_labelRemoteHost_User.Name = "m_labelRemoteHost_User";
            // 
            // m_comboBoxRemoteProtocol_User
            // 
            resources.ApplyResources(this.m_comboBoxRemoteProtocol_User, "m_comboBoxRemoteProtocol_User");
            this.m_comboBoxRemoteProtocol_User.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboBoxRemoteProtocol_User.FormattingEnabled = true;
            this.m_comboBoxRemoteProtocol_User.Name = "m_comboBoxRemoteProtocol_User";
            // 
            // m_labelRemoteProtocol_User
            // 
            resources.ApplyResources(this.m_labelRemoteProtocol_User, "m_labelRemoteProtocol_User");
            this.m_labelRemoteProtocol_User.BackColor = System.Drawing.Color.Transparent;
            this.m_labelRemoteProtocol_User.Name = "m_labelRemoteProtocol_User";
            // 
            // m_labelremotedplesport_User
            // 
            resources.ApplyResources(this.m_labelremotedplesport_User, "m_labelremotedplesport_User");
            this.m_labelremotedplesport_User.BackColor = System.Drawing.Color.Transparent;
            this.m_labelremotedplesport_User.Name = "m_labelremotedplesport_User";
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.m_labelDPDirectory_User);
            this.panel2.Controls.Add(this.m_labelDPHost_User);
            this.panel2.Controls.Add(this.m_textBoxDPHost_User);
            this.panel2.Controls.Add(this.m_textBoxDPDir_User);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // m_labelDPDirectory_User
            // 
            resources.ApplyResources(this.m_labelDPDirectory_User, "m_labelDPDirectory_User");
            this.m_labelDPDirectory_User.BackColor = System.Drawing.Color.Transparent;
            this.m_labelDPDirectory_User.Name = "m_labelDPDirectory_User";
            // 
            // m_labelDPHost_User
            // 
            resources.ApplyResources(this.m_labelDPHost_User, "m_labelDPHost_User");
            this.m_labelDPHost_User.BackColor = System.Drawing.Color.Transparent;
            this.m_labelDPHost_User.Name = "m_labelDPHost_User";
            this.m_labelDPHost_User.Click += new System.EventHandler(this.m_labelDPHost_User_Click);
            // 
            // m_textBoxDPHost_User
            // 
            resources.ApplyResources(this.m_textBoxDPHost_User, "m_textBoxDPHost_User");
            this.m_textBoxDPHost_User.Name = "m_textBoxDPHost_User";
            // 
            // m_textBoxDPDir_User
            // 
            resources.ApplyResources(this.m_textBoxDPDir_User, "m_textBoxDPDir_User");
            this.m_textBoxDPDir_User.Name = "m_textBoxDPDir_User";
            // 
            // m_radiobuttonRemotePipeline_User
            // 
            resources.ApplyResources(this.m_radiobuttonRemotePipeline_User, "m_radiobuttonRemotePipeline_User");
            this.m_radiobuttonRemotePipeline_User.Checked = true;
            this.m_radiobuttonRemotePipeline_User.Name = "m_radiobuttonRemotePipeline_User";
            this.m_radiobuttonRemotePipeline_User.UseVisualStyleBackColor = true;
            this.m_radiobuttonRemotePipeline_User.CheckedChanged += new System.EventHandler(this.m_radiobuttonRemotePipeline_User_CheckedChanged);
            // 
            // m_radiobuttonLocalPipeline_User
            // 
            resources.ApplyResources(this.m_radiobuttonLocalPipeline_User, "m_radiobuttonLocalPipeline_User");
            this.m_radiobuttonLocalPipeline_User.Checked = false;
            this.m_radiobuttonLocalPipeline_User.Name = "m_radiobuttonLocalPipeline_User";
            this.m_radiobuttonLocalPipeline_User.TabStop = true;
            this.m_radiobuttonLocalPipeline_User.UseVisualStyleBackColor = true;
            // 
            // m_Check_DP_UserPreferences
            // 
            resources.ApplyResources(this.m_Check_DP_UserPreferences, "m_Check_DP_UserPreferences");
            this.m_Check_DP_UserPreferences.BackColor = System.Drawing.Color.Transparent;
            this.m_Check_DP_UserPreferences.Name = "m_Check_DP_UserPreferences";
            this.m_Check_DP_UserPreferences.UseVisualStyleBackColor = false;
            this.m_Check_DP_UserPreferences.CheckedChanged += new System.EventHandler(this.m_Check_DP_UserPreferences_CheckedChanged_1);
            // 
            // btPingDocumentPipeline_User
            // 
            resources.ApplyResources(this.btPingDocumentPipeline_User, "btPingDocumentPipeline_User");
            this.btPingDocumentPipeline_User.Name = "btPingDocumentPipeline_User";
            this.btPingDocumentPipeline_User.UseVisualStyleBackColor = true;
            // 
            // btPingDocumentPipeline
            // 
            resources.ApplyResources(this.btPingDocumentPipeline, "btPingDocumentPipeline");
            this.btPingDocumentPipeline.Name = "btPingDocumentPipeline";
            this.btPingDocumentPipeline.UseVisualStyleBackColor = true;
            // 
            // m_RemotePipelinepanel
            // 
            this.m_RemotePipelinepanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_RemotePipelinepanel.Controls.Add(this.m_textBoxRemoteHost);
            this.m_RemotePipelinepanel.Controls.Add(this.m_labelRemoteHost);
            this.m_RemotePipelinepanel.Controls.Add(this.m_comboBoxRemoteProtocol);
            this.m_RemotePipelinepanel.Controls.Add(this.m_labelRemoteProtocol);
            this.m_RemotePipelinepanel.Controls.Add(this.m_labelremotedplesport);
            resources.ApplyResources(this.m_RemotePipelinepanel, "m_RemotePipelinepanel");
            this.m_RemotePipelinepanel.Name = "m_RemotePipelinepanel";
            // 
            // m_textBoxRemoteHost
            // 
            resources.ApplyResources(this.m_textBoxRemoteHost, "m_textBoxRemoteHost");
            this.m_textBoxRemoteHost.Name = "m_textBoxRemoteHost";
            // 
            // m_labelRemoteHost
            // 
            resources.ApplyResources(this.m_labelRemoteHost, "m_labelRemoteHost");
            this.m_labelRemoteHost.BackColor = System.Drawing.Color.Transparent;
            this.m_labelRemoteHost.Name = "m_labelRemoteHost";
            // 
            // m_comboBoxRemoteProtocol
            // 
            resources.ApplyResources(this.m_comboBoxRemoteProtocol, "m_comboBoxRemoteProtocol");
            this.m_comboBoxRemoteProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboBoxRemoteProtocol.FormattingEnabled = true;
            this.m_comboBoxRemoteProtocol.Name = "m_comboBoxRemoteProtocol";
            // 
            // m_labelRemoteProtocol
            // 
            resources.ApplyResources(this.m_labelRemoteProtocol, "m_labelRemoteProtocol");
            this.m_labelRemoteProtocol.BackColor = System.Drawing.Color.Transparent;
            this.m_labelRemoteProtocol.Name = "m_labelRemoteProtocol";
            // 
            // m_labelremotedplesport
            // 
            resources.ApplyResources(this.m_labelremotedplesport, "m_labelremotedplesport");
            this.m_labelremotedplesport.BackColor = System.Drawing.Color.Transparent;
            this.m_labelremotedplesport.Name = "m_labelremotedplesport";
            // 
            // m_localpipelinepanel
            // 
            this.m_localpipelinepanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_localpipelinepanel.Controls.Add(this.m_labelDPDirectory);
            this.m_localpipelinepanel.Controls.Add(this.m_labelDPHost);
            this.m_localpipelinepanel.Controls.Add(this.m_textBoxDPHost);
            this.m_localpipelinepanel.Controls.Add(this.m_textBoxDPDir);
            resources.ApplyResources(this.m_localpipelinepanel, "m_localpipelinepanel");
            this.m_localpipelinepanel.Name = "m_localpipelinepanel";
            // 
            // m_labelDPDirectory
            // 
            resources.ApplyResources(this.m_labelDPDirectory, "m_labelDPDirectory");
            this.m_labelDPDirectory.BackColor = System.Drawing.Color.Transparent;
            this.m_labelDPDirectory.Name = "m_labelDPDirectory";
            // 
            // m_labelDPHost
            // 
            resources.ApplyResources(this.m_labelDPHost, "m_labelDPHost");
            this.m_labelDPHost.BackColor = System.Drawing.Color.Transparent;
            this.m_labelDPHost.Name = "m_labelDPHost";
            // 
            // m_textBoxDPHost
            // 
            resources.ApplyResources(this.m_textBoxDPHost, "m_textBoxDPHost");
            this.m_textBoxDPHost.Name = "m_textBoxDPHost";
            // 
            // m_textBoxDPDir
            // 
            resources.ApplyResources(this.m_textBoxDPDir, "m_textBoxDPDir");
            this.m_textBoxDPDir.Name = "m_textBoxDPDir";
            // 
            // m_radiobuttonRemotePipeline
            // 
            resources.ApplyResources(this.m_radiobuttonRemotePipeline, "m_radiobuttonRemotePipeline");
            this.m_radiobuttonRemotePipeline.Name = "m_radiobuttonRemotePipeline";
            this.m_radiobuttonRemotePipeline.UseVisualStyleBackColor = true;
            this.m_radiobuttonRemotePipeline.CheckedChanged += new System.EventHandler(this.m_radiobuttonRemotePipeline_CheckedChanged);
            // 
            // m_radiobuttonLocalPipeline
            // 
            resources.ApplyResources(this.m_radiobuttonLocalPipeline, "m_radiobuttonLocalPipeline");
            this.m_radiobuttonLocalPipeline.Checked = true;
            this.m_radiobuttonLocalPipeline.Name = "m_radiobuttonLocalPipeline";
            this.m_radiobuttonLocalPipeline.TabStop = true;
            this.m_radiobuttonLocalPipeline.UseVisualStyleBackColor = true;
            this.m_radiobuttonLocalPipeline.CheckedChanged += new System.EventHandler(this.m_radiobuttonLocalPipeline_CheckedChanged);
            // 
            // buttonChange
            // 
            resources.ApplyResources(this.buttonChange, "buttonChange");
            this.buttonChange.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonChange.Name = "buttonChange";
            this.buttonChange.Click += new System.EventHandler(this.buttonChange_Click);
            // 
            // ConfigureECRForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonChange);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigureECRForm";
            this.ShowInTaskbar = false;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ConfigureECRForm_HelpRequested);
            this.tabControl1.ResumeLayout(false);
            this.tabServerSettings.ResumeLayout(false);
            this.tabServerSettings.PerformLayout();
            this.tabPipeline.ResumeLayout(false);
            this.tabPipeline.PerformLayout();
            this.m_groupBox_DP_UserPrefs.ResumeLayout(false);
            this.m_groupBox_DP_UserPrefs.PerformLayout();
            this.m_RemotePipelinepanel_User.ResumeLayout(false);
            this.m_RemotePipelinepanel_User.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.m_RemotePipelinepanel.ResumeLayout(false);
            this.m_RemotePipelinepanel.PerformLayout();
            this.m_localpipelinepanel.ResumeLayout(false);
            this.m_localpipelinepanel.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Any exception, such as Int32.Parse overflowing on a very long port, skips every later
		/// save and is only traced. The dialog still closes with OK, because buttonOK's
		/// DialogResult was applied before this handler ran.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{   
            // The outer try covers the whole save. On any exception, every assignment after the
            // failing one is skipped, and so is the native reset.
            try
            {
                // Here a null m_userRights counts as non-administrator, so no machine values are
                // written.
                bool bIsAdmin = false;
                if (m_userRights != null
                    && m_userRights.IsUserAdministrator(false))
                    bIsAdmin = true;

                // Values are assigned to the properties of these fresh objects. This method makes
                // no separate save call afterwards.
                Nordaza.Clients.Settings.IServerConnectionSettings reg_machine = new Nordaza.Clients.Settings.ServerConnectionSettings();
                AsSettings adm_machine = new AsSettings();
                AsSettings adm_user = new AsSettings(true);

                // general
                adm_machine.OffLineMode = this.m_checkBoxOffline.Checked;

                // Machine-scope archive values are written only for administrators. Offline mode
                // above and the user preferences below are written for everyone.
                if (bIsAdmin)
                {
                    // server
                    adm_machine.ADMServerName = m_textBoxServer.Text;
                    // Stays 0 when the box is empty.
                    int iPort = 0;
                    if (!string.IsNullOrEmpty(this.m_textBoxADMPort.Text))
                    {
                        // An empty box is saved as port 0. On reopening, the machine field then
                        // shows 8080 and the user field stays empty.
                        iPort = Int32.Parse(this.m_textBoxADMPort.Text);
                    }
                    // Example: an administrator clears the port box, 0 is stored, and the next
                    // load shows 8080.
                    adm_machine.Port = iPort;
                    // The DropDownList combos always had Text set to one of their items in the
                    // constructor, so SelectedItem is expected to be non-null here.
                    adm_machine.ADMProtocol = this.m_comboBoxADMProtocol.SelectedItem.ToString();
                }

                adm_user.ADMServerName = m_textBoxServer_User.Text;
                int iPortUser = 0;
                if (!string.IsNullOrEmpty(this.m_textBoxADMPort_User.Text))
                {
                    // The same parse rules as the machine port apply. An empty box stores 0,
                    // meaning no user port.
                    iPortUser = Int32.Parse(this.m_textBoxADMPort_User.Text);
                }
                adm_user.Port = iPortUser;
                // Index 0 gives an empty string. That stores no user protocol, and the next load
                // maps it back to index 0.
                adm_user.ADMProtocol = this.m_comboBoxADMProtocol_User.SelectedItem.ToString();
                
                if (bIsAdmin)
                {
                    // pipeline
                    reg_machine.DPDIR_Machine = this.m_textBoxDPDir.Text;
                    // The remote protocol and port are saved in both modes, so switching back to
                    // remote later finds them still stored.
                    reg_machine.RemoteDPLESProtocol_Machine = this.m_comboBoxRemoteProtocol.SelectedItem.ToString();
                    reg_machine.RemoteDPLESPort_Machine = this.m_textBoxRemoteDPLESPort.Text;
                    // A single DPHOST value serves both modes. The checked radio decides whether
                    // the local or the remote host box is saved.
                    if (this.m_radiobuttonLocalPipeline.Checked)
                    {
                        // Written in lowercase. On load, any casing of "yes" is recognised.
                        reg_machine.RemoteInterfaceMode_Machine = "no";
                        reg_machine.DPHOST_Machine = this.m_textBoxDPHost.Text;
                    }
                    else
                    {
                        reg_machine.RemoteInterfaceMode_Machine = "yes";
                        reg_machine.DPHOST_Machine = this.m_textBoxRemoteHost.Text;
                    }
                }

                // store user override state
                reg_machine.DpUserOverride = (this.m_Check_DP_UserPreferences.Checked) ? "True" : "False";

                // The user values are saved even when the override box is unticked and the group
                // is disabled; DpUserOverride records whether they apply.
                reg_machine.DPDIR_User = this.m_textBoxDPDir_User.Text;
                // The user remote combo always holds an item after construction. Index 0 saves an
                // empty string.
                reg_machine.RemoteDPLESProtocol_User = this.m_comboBoxRemoteProtocol_User.SelectedItem.ToString();
                reg_machine.RemoteDPLESPort_User = this.m_textBoxRemoteDPLESPort_User.Text;
                if (this.m_radiobuttonLocalPipeline_User.Checked)
                {
                    // The user mode is written as "no" or "yes". On load, only "no" selects local,
                    // so the saved text maps back to the same radio.
                    reg_machine.RemoteInterfaceMode_User = "no";
                    reg_machine.DPHOST_User = this.m_textBoxDPHost_User.Text;
                }
                else
                {
                    reg_machine.RemoteInterfaceMode_User = "yes";
                    reg_machine.DPHOST_User = this.m_textBoxRemoteHost_User.Text;
                }
                
                if (bIsAdmin)
                {
                    if (rbLocalConfig.Checked)
                    {
                        // Example: local configuration writes mode "1" and leaves ScanConfigServer
                        // as it was.
                        Scan.Configuration.OCCRegistrySettings.ScanConfigMode = "1";
                    }
                    else
                    {
                        Scan.Configuration.OCCRegistrySettings.ScanConfigMode = "0";
                        // Example: the OCC server radio writes mode "0" and server "1". The LEA
                        // radio writes server "0".
                        if ( rbLEAServer.Checked )
                        {
                            Scan.Configuration.OCCRegistrySettings.ScanConfigServer = "0";
                        }
                        else
                        {
                            Scan.Configuration.OCCRegistrySettings.ScanConfigServer = "1";
                        }
                    }
                    // The machine OCC fields are written only for administrators, matching the
                    // disabled controls that non-administrators see.
                    m_OCC_machine.OCCServerName = this.tbOCCServerName.Text;
                    m_OCC_machine.OCCServerPort = this.tbOCCServerPort.Text;
                    // Converts the machine combo text back to the enum and stores it in
                    // m_OCC_machine.
                    SetOccProtocolProperty(true);
                }
                
                // user preferences have to be stored always because we don't know what role the user has until logon.
                m_OCC_user.OCCServerName = this.tbOCCServerName_User.Text;
                m_OCC_user.OCCServerPort = this.tbOCCServerPort_User.Text;
                // A blank user protocol is stored as undefined.
                SetOccProtocolProperty(false);

                // Data Pipeline Settings
                if (bIsAdmin
                    && this.m_checkBoxDP_SyncAsSettings.Enabled
                    && this.m_checkBoxDP_SyncAsSettings.Checked)
                {
					// sync AS settings with local DP
                    try
                    {
                        // This value is filled field by field from the machine archive boxes, not
                        // from the user preferences.
                        AsConfigParams asParamNew;
                        asParamNew.sAlHost = this.m_textBoxServer.Text;
                        asParamNew.sAlPort = this.m_textBoxADMPort.Text;
                        // The notification endpoint is always set to the same host and port as the
                        // archive server.
                        asParamNew.sNotifHost = asParamNew.sAlHost;
                        asParamNew.sNotifPort = asParamNew.sAlPort;

                        AsConfigParams asParamOld;
                        // Reads the local pipeline's current settings so that only a real
                        // difference triggers the follow-up dialog.
                        m_as4dp.ReadDpConfig(out asParamOld);

                        // The sync preference is stored before the delta check, so it persists
                        // even if the user cancels the follow-up dialog.
                        m_as4dp.StoreAdminPreference(AS4DP.sRegSyncAS4DP, this.m_checkBoxDP_SyncAsSettings.Checked);

                        // When nothing differs, no dialog appears and no restart happens.
                        if (m_as4dp.HasDelta(asParamOld, asParamNew))
                        {
                            // method ShowDialog does already use m_as4dp to apply changes, so update reentry is necessary
                            ConfigureAS4DP_Form formAS4DP = new ConfigureAS4DP_Form(ref this.m_as4dp, asParamNew, asParamOld);
                            // Modal. It blocks until the user confirms or cancels the
                            // synchronisation.
                            DialogResult retVal = formAS4DP.ShowDialog();
                            // Disposed right away because only its result is needed.
                            formAS4DP.Dispose();

                            // The settings assigned above are not rolled back here, and the native
                            // reset below still runs.
                            if (retVal == DialogResult.Cancel)
                            {
                                Trace.WriteLine("Synchronisation for local DP cancelled", "4.LOGSEV");
                                // None cancels the OK result, so this dialog stays open after the
                                // user cancels synchronisation.
                                this.DialogResult = DialogResult.None;
                            }
                            else
                            {
                                // Repaint, then block the UI thread for about one second so the
                                // closed child dialog disappears before SpawnerRestart blocks
                                // again.
                                this.Refresh();
                                for (int i = 0; i < 10; i++)
                                { // give dialog box 10 * 100 ms times to disappear
                                    System.Threading.Thread.Sleep(100);
                                }
                                // Filled by SpawnerRestart when it fails and shown to the user as
                                // is.
                                string sError = "";
                                // A false return shows the error text. A true return needs no
                                // further action.
                                if (!m_as4dp.SpawnerRestart(out sError, 120))
                                {
                                    Trace.WriteLine("displaying error message to scan operator", "4.LOGSEV");
                                    // A warning with an OK button only. The save goes on after the
                                    // user dismisses it.
                                    System.Windows.Forms.MessageBox.Show(sError, Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan,
                                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                    this.Refresh();
                                    for (int i = 0; i < 5; i++)
                                    { // give dialog box 5 * 100 ms times to disappear
                                        System.Threading.Thread.Sleep(100);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception x)
                    {
                        // Failures in the sync step are traced and shown to the user, but they do
                        // not stop the native reset that follows.
                        Trace.WriteLine("failed: " + x.ToString(), "2.LOGSEV");
                        Trace.WriteLine("displaying error message to scan operator", "4.LOGSEV");
                        System.Windows.Forms.MessageBox.Show(x.Message, Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan,
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    }

				}


                // Called only after every setting above has been assigned. It is skipped if an
                // earlier step threw.
                ResetSharedAdmInfoMap();
                
            }

            catch (Exception exc)
            {
                // Only the message is traced, and only with the "2.LOGSEV" category. The user is
                // not shown these errors.
                Trace.WriteLine(exc.Message, "2.LOGSEV");
            }
		}
        /// <summary>
        /// Inverse of InitComboBoxOCCProtocol. Unknown text falls back to netTcpSecure for the machine
        /// and to undefined for the user, and is logged.
        /// </summary>
        private void SetOccProtocolProperty(bool bMachineScope)
        {
            // Each branch sets a default before its switch, so every path assigns the enum.
            Scan.Configuration.OCCRegistrySettings.OCCProtocol enumProtocol;
            if (bMachineScope)
            {
                enumProtocol = Scan.Configuration.OCCRegistrySettings.OCCProtocol.netTcpSecure;
                // The match is exact and case-sensitive against the display constants that
                // InitComboBoxOCCProtocol put into the combo.
                switch (this.comboBoxOCCProtocol.Text)
                {
                    case netTcpDisplay:
                        enumProtocol = Scan.Configuration.OCCRegistrySettings.OCCProtocol.netTcp;
                        break;
                    // Written out although it equals the default, so the switch covers every
                    // display string explicitly.
                    case netTcpSecureDisplay:
                        enumProtocol = Scan.Configuration.OCCRegistrySettings.OCCProtocol.netTcpSecure;
                        break;
                    case httpDisplay:
                        enumProtocol = Scan.Configuration.OCCRegistrySettings.OCCProtocol.http;
                        break;
                    case httpsDisplay:
                        enumProtocol = Scan.Configuration.OCCRegistrySettings.OCCProtocol.https;
                        break;
                    default:
                        // Unmatched machine text keeps netTcpSecure. For a DropDownList filled
                        // from occProtocols this needs text outside those four strings.
                        Trace.WriteLine("Invalid occ protocol index " + this.comboBoxOCCProtocol.Text, "2.LOGSEV");
                        break;
                }
                m_OCC_machine.OCCServerProtocol = enumProtocol;
            }
            else
            {
                enumProtocol = Scan.Configuration.OCCRegistrySettings.OCCProtocol.undefined;
                // Example: "" gives undefined, "https" gives https, anything else is traced and
                // gives undefined.
                switch (this.comboBoxOCCProtocol_User.Text)
                {
                    case "":
                        enumProtocol = Scan.Configuration.OCCRegistrySettings.OCCProtocol.undefined;
                        break;
                    case netTcpDisplay:
                        enumProtocol = Scan.Configuration.OCCRegistrySettings.OCCProtocol.netTcp;
                        break;
                    case netTcpSecureDisplay:
                        enumProtocol = Scan.Configuration.OCCRegistrySettings.OCCProtocol.netTcpSecure;
                        break;
                    case httpDisplay:
                        enumProtocol = Scan.Configuration.OCCRegistrySettings.OCCProtocol.http;
                        break;
                    case httpsDisplay:
                        enumProtocol = Scan.Configuration.OCCRegistrySettings.OCCProtocol.https;
                        break;
                    default:
                        Trace.WriteLine("Invalid occ protocol index " + this.comboBoxOCCProtocol_User.Text, "2.LOGSEV");
                        break;
                }
                // The user enum is stored for every user.
                m_OCC_user.OCCServerProtocol = enumProtocol;
            }
        }
		/// <summary>
		///		enable offline controls only if true
		/// </summary>
		private void m_checkBoxOffline_CheckedChanged(object sender, System.EventArgs e)
		{ 
			// Offline mode disables the machine server and pipeline fields for everyone, and
			// non-administrators never get them. A null m_userRights counts as administrator here.
			bool bHasAnyAdminRights = !(this.m_checkBoxOffline.Checked);
			// Example: offline unticked and an administrator gives true; offline ticked gives
			// false for everyone; a non-administrator gives false either way.
			if (m_userRights != null)
				bHasAnyAdminRights = bHasAnyAdminRights && m_userRights.IsUserAdministrator(false);
			// disable/enable
			this.m_labelremotedplesport.Enabled
				= this.m_labelRemoteProtocol.Enabled
				= this.m_labelRemoteHost.Enabled
				= this.m_textBoxRemoteDPLESPort.Enabled
				= this.m_comboBoxRemoteProtocol.Enabled
				= this.m_textBoxRemoteHost.Enabled
				= this.m_radiobuttonRemotePipeline.Enabled
				= this.m_radiobuttonLocalPipeline.Enabled
				= this.m_labelADMPort.Enabled
				= this.m_textBoxADMPort.Enabled
				= this.m_labelDPHost.Enabled
				= this.m_labelDPDirectory.Enabled
				= this.m_labelServer.Enabled
				= this.m_textBoxDPHost.Enabled
				= this.m_textBoxDPDir.Enabled
				= this.m_comboBoxADMProtocol.Enabled
				= this.m_textBoxServer.Enabled
				= this.comboBoxOCCProtocol.Enabled
				= this.tbOCCServerPort.Enabled
				= this.tbOCCServerName.Enabled
                = bHasAnyAdminRights;


            // always enabled
            this.m_comboBoxADMProtocol_User.Enabled
                = this.m_textBoxServer_User.Enabled
                = this.m_textBoxADMPort_User.Enabled
                = true;

			// The blanket enable above turns on both pipeline panels, so the current radio handler
			// is re-run to disable the inactive one.
			if (bHasAnyAdminRights)
			{
                // Only the checked radio's handler is re-run. Its layout then disables the fields
                // of the inactive mode.
                if (this.m_radiobuttonLocalPipeline.Checked)
                	this.m_radiobuttonLocalPipeline_CheckedChanged(null, null);
				else
				    this.m_radiobuttonRemotePipeline_CheckedChanged(null, null);
			}
		}

		/// <summary>
		/// Opens the help topic with the fixed id passed below, using this form as the owner.
		/// </summary>
		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			Nordaza.Clients.CommonLibrary.HtmlHelpWrapper.Help(this, 193078);
		}

		/// <summary>
		///	Combination of ShowHelp and HelpRequested as needed by ScanAdministration.net
		/// </summary>
		private void ConfigureECRForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{			
			// The HelpEventArgs is passed on as plain EventArgs, which buttonHelp_Click ignores.
			buttonHelp_Click(sender, hlpevent);
			// Marks the request handled so F1 is not also passed on to the parent.
			hlpevent.Handled = true;
		}

		/// <summary>
		/// Makes the local-pipeline fields editable and the remote ones read-only. It does nothing
		/// in offline mode or for non-administrators, whose fields stay disabled.
		/// </summary>
		private void m_radiobuttonLocalPipeline_CheckedChanged(object sender, System.EventArgs e)
		{
			// disable/enable for all fields incl. registry.cfg

			if (this.m_checkBoxOffline.Checked)
				return;
			
			// ignore applying changes to controls for non-admin

			if (m_userRights != null && !m_userRights.IsUserAdministrator(false))
				return;
					
			// These remote-mode fields are disabled so that only the local host and directory can
			// be edited.
			this.m_textBoxRemoteHost.Enabled =
			this.m_comboBoxRemoteProtocol.Enabled =
			this.m_textBoxRemoteDPLESPort.Enabled = 
			this.m_labelRemoteHost.Enabled =
			this.m_labelremotedplesport.Enabled =
			this.m_labelRemoteProtocol.Enabled = false;

			// The handler applies this layout without reading the radio's Checked value.
			this.m_textBoxDPDir.Enabled =
			this.m_textBoxDPHost.Enabled =
			this.m_labelDPHost.Enabled =
			this.m_labelDPDirectory.Enabled = true;
			// The sync option is only offered for a local pipeline that is actually installed.
			this.m_checkBoxDP_SyncAsSettings.Visible = m_bLocalDpInstalled;
		}

		/// <summary>
		/// Mirror of the local handler. It makes the remote fields editable and the local ones
		/// read-only, with the same offline and rights early returns.
		/// </summary>
		private void m_radiobuttonRemotePipeline_CheckedChanged(object sender, System.EventArgs e)
		{
			// disable/enable for all fields incl. registry.cfg
			if (this.m_checkBoxOffline.Checked)
				return;

			// ignore applying changes to controls for non-admin

			if (m_userRights != null && !m_userRights.IsUserAdministrator(false))
				return;

			// The local host and directory boxes keep their text when disabled. On save, the
			// remote host box supplies the DPHOST value.
			this.m_textBoxDPDir.Enabled =
			this.m_textBoxDPHost.Enabled =
			this.m_labelDPHost.Enabled =
			this.m_labelDPDirectory.Enabled = false;

			// These remote fields are enabled without reading the radio's Checked value, matching
			// the local handler.
			this.m_textBoxRemoteHost.Enabled =
			this.m_comboBoxRemoteProtocol.Enabled =
			this.m_textBoxRemoteDPLESPort.Enabled =
			this.m_labelRemoteHost.Enabled =
			this.m_labelremotedplesport.Enabled =
			this.m_labelRemoteProtocol.Enabled = true;
			// Remote pipelines cannot be synchronised, so the option is hidden.
			this.m_checkBoxDP_SyncAsSettings.Visible = false;
		}

        /// <summary>
        /// Each change of the machine protocol replaces the port with that protocol's default,
        /// including a port the user typed. Both net.tcp variants share 19284, http uses 19285 and
        /// https uses 19286. The handler also runs during construction, which is why the stored
        /// port is assigned afterwards.
        /// </summary>
        private void m_comboBoxOCCProtocol_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null sender, as in a direct call with null arguments, does nothing.
            ComboBox cmb = sender as ComboBox;
            if (null != cmb)
            {
                // The selection is read with a safe cast. A missing or non-string item is treated
                // as empty and ignored.
                string strText = cmb.SelectedItem as string;
                if (!string.IsNullOrEmpty(strText))
                {
                    switch (strText)
                    {
                        case netTcpDisplay:
                        case netTcpSecureDisplay:
                            // Example: choosing "net.tcp secure" writes 19284 into the machine
                            // port box, replacing whatever was typed.
                            this.tbOCCServerPort.Text = "19284";
                            break;
                        case httpDisplay:
                            this.tbOCCServerPort.Text = "19285";
                            break;
                        case httpsDisplay:
                            this.tbOCCServerPort.Text = "19286";
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Start ScanAdministration elevated (run as administrator).
        /// </summary>
        private void buttonChange_Click(object sender, EventArgs e)
        {
            // Traced with the "6.LOGSEV" category, as are the exit code and any start failure
            // below.
            Trace.WriteLine("Open ScanAdministration", "6.LOGSEV");

            // Shell execution, and with it the runas verb, is assumed to be on by default. The
            // start info does not set it explicitly.
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // Working directory is set to this assembly's folder.
            string WorkingDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            startInfo.WorkingDirectory = WorkingDirectory;
            // The executable is named without a path and resolved against the working directory
            // set above.
            startInfo.FileName = "ScanAdministration.exe";
            string lcid = Nordaza.Scan.App.LocInfoUtil.GetCurrentCultureLCID();
            // The LCID argument is passed only when a culture id is available.
            startInfo.Arguments = string.IsNullOrWhiteSpace(lcid) ? "-SERVER" : "-SERVER -LCID " + lcid;
            // The "runas" verb with shell execute requests elevation. Declining the prompt throws
            // and is reported below.
            startInfo.Verb = "runas";
            // On a start failure the system may show its own error dialog, owned by this window.
            startInfo.ErrorDialog = true;
            startInfo.ErrorDialogParentHandle = this.Handle;
            
            try
            {
                // The process handle is kept only to wait for the tool and read its exit code.
                System.Diagnostics.Process Scanadmin = Process.Start(startInfo);
                // Blocks this dialog's UI thread until the admin tool exits.
                Scanadmin.WaitForExit();
                Trace.WriteLine("ScanAdministration exit code: " + Scanadmin.ExitCode.ToString(), "6.LOGSEV");
            }
            catch (Exception exc)
            {
                // The same message is traced and shown in a warning box whose caption includes
                // this form's title.
                string sErrorMsg = exc.Message;
                Trace.WriteLine("Displaying ScanAdministration failed: " + sErrorMsg, "6.LOGSEV");
                System.Windows.Forms.MessageBox.Show(sErrorMsg, "ScanAdministration - " + this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// User settings - clear fields
        /// </summary>
        private void m_btClearAsHost_Click(object sender, EventArgs e)
        {
            // Clears only the user archive preferences. The machine fields are untouched, and
            // nothing is saved until OK.
            this.m_textBoxServer_User.Text = "";
            this.m_textBoxADMPort_User.Text = "";
            // Index 0 is the empty "no preference" entry.
            this.m_comboBoxADMProtocol_User.SelectedIndex = 0;
        }

        private void m_textBoxServer_User_TextChanged(object sender, EventArgs e)
        {

        }

        private void m_labelDPHost_User_Click(object sender, EventArgs e)
        {

        }

        private void m_radiobuttonRemotePipeline_User_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void m_Check_DP_UserPreferences_CheckedChanged(object sender, EventArgs e)
        {
           this.m_groupBox_DP_UserPrefs.Enabled = !(m_groupBox_DP_UserPrefs.Enabled);
        }

        /// <summary>
        /// Enabled state follows the checkbox on every change, so the group always matches the
        /// tick.
        /// </summary>
        private void m_Check_DP_UserPreferences_CheckedChanged_1(object sender, EventArgs e)
        {
            // The user pipeline group is editable only while the override is ticked.
            this.m_groupBox_DP_UserPrefs.Enabled = (this.m_Check_DP_UserPreferences.Checked);
        }

        /// <summary>
        /// This handler mirrors the machine one but skips blank text. Choosing the empty entry ("no
        /// user preference") therefore leaves the user port untouched.
        /// </summary>
        private void comboBoxOCCProtocol_User_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same guards as the machine handler, except that whitespace-only text is also
            // skipped.
            ComboBox cmb = sender as ComboBox;
            if (null != cmb)
            {
                string strText = cmb.SelectedItem as string;
                if (!string.IsNullOrWhiteSpace(strText))
                {
                    switch (strText)
                    {
                        case netTcpDisplay:
                        case netTcpSecureDisplay:
                            // Example: choosing "http" writes 19285 into the user port box. The
                            // blank entry writes nothing.
                            this.tbOCCServerPort_User.Text = "19284";
                            break;
                        case httpDisplay:
                            this.tbOCCServerPort_User.Text = "19285";
                            break;
                        case httpsDisplay:
                            this.tbOCCServerPort_User.Text = "19286";
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void m_btClearOccUserPrefs_Click(object sender, EventArgs e)
        {
            // Clears the user OCC preferences in the dialog only. They are stored as empty, with
            // an undefined protocol, when OK is clicked.
            this.tbOCCServerName_User.Text = "";
            this.tbOCCServerPort_User.Text = "";
            // Index 0 selects protocol none. The port box is cleared explicitly because the blank
            // entry does not touch it.
            this.comboBoxOCCProtocol_User.SelectedIndex = 0;
        }
	}
}

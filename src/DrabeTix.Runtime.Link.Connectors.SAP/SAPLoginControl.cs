/*
 * Provides a WinForms user control for picking an SAP system and entering client, user, password,
 * language or a ticket issuer URL, backed by the shared SAPLink30.Instance.SapConfig object. The
 * text boxes are data-bound to that shared config, so edits are written into it when the control
 * validates. The Configuration property turns the selected system and those values into an
 * SAPLoginConfiguration by storing them with SetParameters under destinationKey and reading them
 * back. Selecting a system, finishing the advanced wizard and assigning Configuration all end in
 * SetParameters and UpdateControls. Every edit raises ConfigurationChanged, but only after Load
 * has run and never re-entrantly.
 */
namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Windows.Forms;
    using global::SAP.Middleware.Connector;
    using System.Resources;
    using DrabeTix.Runtime.Link.Connectors.SAP.Properties;

    /// <summary>
    /// Login interface to SAP server
    /// </summary>
    public partial class SAPLoginControl : UserControl
    {
        /// <summary>
        /// Raised when the configuration shown by the control changes
        /// </summary>
        public event EventHandler ConfigurationChanged;
        /// <summary>
        /// Name of the selected SAP system; null or empty means no system, and the Configuration
        /// getter then returns an empty parameter set.
        /// </summary>
        private string systemName;

        /// <summary>
        /// SAP system with additional data to connect
        /// </summary>
        private RfcConfigParameters destination = new RfcConfigParameters();

        /// <summary>
        /// Starts as CopyFromSapLogin, the source for which CheckConfiguration insists on a
        /// selected system; the Configuration setter and the wizard replace it.
        /// </summary>
        private LoginSource loginSource = LoginSource.CopyFromSapLogin;

        /// <summary>
        /// Key under which this control's parameters are stored in and read from SapConfig; null
        /// until the Configuration setter or a credentials change assigns one.
        /// </summary>
        private String destinationKey = null;

        /// <summary>
        /// Re-entrancy guard for OnConfigurationChanged, also read by the Configuration getter to
        /// decide whether to validate.
        /// </summary>
        private bool isOnConfigurationChangedRunning;

        /// <summary>
        /// Set in the Load handler; until then OnConfigurationChanged raises nothing, so setup and
        /// binding do not fire the event.
        /// </summary>
        private bool isLoaded;

        /// <summary>
        /// Creates a new instance of the SAPLoginControl class with a default configuration
        /// </summary>
        public SAPLoginControl()
        {
            init();
        }

        private void init()
        {
            // Initializes the logon INI singleton before the designer controls are built and
            // before the combo box is filled from SAPLink30.Instance.availableHosts.
            DrabeTix.Runtime.Link.Connectors.SAP.SAPLogonINI.Instance.Init();

            InitializeComponent();

            // Clearing first leaves the list holding only the host names added next.
            comboBox_SapSystems.Items.Clear();

            this.comboBox_SapSystems.Items.AddRange(GetSapLoginDestinationNames());
            // The binding source first gets the SAPConfig type, so the bindings below can resolve
            // the property names before UpdateControls attaches the shared instance.
            this.sapLogonDestinationBindingSource.DataSource = typeof(SAPConfig);

            // Each binding links a control property to a SapConfig property of the same role; true
            // turns on formatting, and values move into SapConfig on validation.
            this.textBox_SapClient.DataBindings.Add(new Binding("Text", this.sapLogonDestinationBindingSource, "Client", true));
            this.textBox_SapUsername.DataBindings.Add(new Binding("Text", this.sapLogonDestinationBindingSource, "User", true));
            this.textBox_SapPassword.DataBindings.Add(new Binding("Text", this.sapLogonDestinationBindingSource, "Password", true));
            this.textBox_SapLanguage.DataBindings.Add(new Binding("Text", this.sapLogonDestinationBindingSource, "Language", true));
            this.tb_ticketIssuerUrl.DataBindings.Add(new Binding("Text", this.sapLogonDestinationBindingSource, "SSO2TicketUrl", true));
            this.cb_ticketHandling.DataBindings.Add(new Binding("Checked", this.sapLogonDestinationBindingSource, "TicketHandling", true));

            // When the shared credentials change, a new GUID becomes the destination key, so later
            // SetParameters and GetConfigParms calls use a key not used before.
            SAPLink30.Instance.SapConfig.CredentialsChanged += SapConfig_CredentialsChanged;
            this.comboBox_SapSystems.KeyDown += comboBox_SapSystems_KeyDown;

            UpdateControls();
        }

        void comboBox_SapSystems_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete removes the selected entry from the custom servers in the logon INI, and
            // drops it from the list only if that removal reports success.
            if (e.KeyCode == Keys.Delete)
            {
                if (comboBox_SapSystems.SelectedIndex >= 0)
                {
                    string hostName = (string)comboBox_SapSystems.SelectedItem;
                    if (DrabeTix.Runtime.Link.Connectors.SAP.SAPLogonINI.Instance.DeleteCustomServer(hostName))
                    {
                        comboBox_SapSystems.Items.RemoveAt(comboBox_SapSystems.SelectedIndex);
                    }
                }
            }
        }

        void SapConfig_CredentialsChanged(object sender, EventArgs e)
        {
            destinationKey = Guid.NewGuid().ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets or sets the current configuration data of the control
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SAPLoginConfiguration Configuration
        {
            get
            {
                SAPLoginConfiguration configuration = new SAPLoginConfiguration();

                // Validate commits pending text box edits into SapConfig through the bindings
                // before they are read; it is skipped only when a ConfigurationChanged handler
                // reads this property while the password box has focus.
                if (!this.isOnConfigurationChangedRunning || !this.textBox_SapPassword.Focused)
                {
                    this.Validate();
                }

                // A named system is stored under destinationKey and read back, so the returned
                // parameters include the bound user values; the getter therefore also overwrites
                // the destination field and marks SapConfig changed.
                if (systemName != null && systemName.Length > 0)
                {
                    SAPLink30.Instance.SapConfig.Changed = true;
                    SAPLink30.Instance.SapConfig.SetParameters(this.destinationKey, this.systemName);
                    destination = SAPLink30.Instance.SapConfig.GetParameters(this.destinationKey);
                }
                else
                {
                    destination = new RfcConfigParameters();
                }

                configuration.config = this.destination;
                configuration.LoginSource = this.loginSource;
                configuration.SystemName = systemName;

                return configuration;
            }
            set
            {
                // A null assignment is treated as a default SAPLoginConfiguration, which resets
                // the fields below.
                if (value == null)
                {
                    value = new SAPLoginConfiguration();
                }

                loginSource = value.LoginSource;
                systemName = value.SystemName;
                destinationKey = value.destinationKey;
                // Cleared before any selection, so a SelectDestination triggered by the combo box
                // merges from an empty set and copies no stale client, language or credentials.
                destination = new RfcConfigParameters();

                if (systemName != null && systemName.Length > 0)
                {
                    // Unknown names are appended so the selection can succeed; a changed selection
                    // fires SelectedIndexChanged and thus SelectDestination.
                    if (!comboBox_SapSystems.Items.Contains(systemName))
                        comboBox_SapSystems.Items.Add(systemName);

                    comboBox_SapSystems.SelectedItem = systemName;
                }

                if (value.config != null)
                {
                    try
                    {
                        RfcConfigParameters dest = value.config;

                        // Each missing key leaves an empty string in the shared config, so values
                        // from an earlier system do not remain in the bound text boxes; for
                        // example, a config holding only USER=u1 gives Password, Client and
                        // Language as empty strings.
                        SAPLink30.Instance.SapConfig.SSO2TicketUrl = value.TicketIssuerUrl;
                        SAPLink30.Instance.SapConfig.User = dest.ContainsKey("USER") ? dest["USER"] : "";
                        SAPLink30.Instance.SapConfig.Password = dest.ContainsKey("PASSWD") ? dest["PASSWD"] : "";
                        SAPLink30.Instance.SapConfig.Client = dest.ContainsKey("CLIENT") ? dest["CLIENT"] : "";
                        SAPLink30.Instance.SapConfig.Language = dest.ContainsKey("LANG") ? dest["LANG"] : "";

                        SAPLink30.Instance.SapConfig.SetParameters(value.destinationKey, dest);
                        destination = value.config;
                    }
                    catch (Exception e)
                    {
                        // With TryCatch set, the parse error is shown with the connection string
                        // passed through HidePassword; otherwise the exception reaches the caller.
                        if(SAPLink30.Instance.TryCatch)
                        {
                            MessageBox.Show(Resources.UnableToParseTheSAPConnectionString + " " + e.ToString() + " " + Resources.ConnectionString + " = " + SAPConnectionStringHelper.HidePassword(value.config) + ".");
                        }
                        else
                        {
                            throw e;
                        }
                    }
                }

                // Runs whether or not the config was applied, so the bindings and enabled states
                // always reflect the shared config afterwards.
                UpdateControls();
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether the "advanced" link label is visible
        /// </summary>
        public bool AdvancedEnabled
        {
            get { return this.linkLabel_ShowAdvanced.Visible; }
            set { this.linkLabel_ShowAdvanced.Visible = value; }
        }

        /// <summary>
        /// Key to identify the destination
        /// </summary>
        public String DestinationKey
        {
            // An empty key is replaced by a fresh GUID on first read, and the new key is kept for
            // later calls.
            get {
                if(destinationKey == "")
                {
                    destinationKey = Guid.NewGuid().ToString();
                }
                return destinationKey; 
            }
        }

        #region TryCall

        private delegate void FuncVoid();

        /// <summary>
        /// Runs f with the wait cursor and shows any exception as a message box, so errors from the
        /// UI handlers never leave the event handler; the finally block restores the cursor even on
        /// failure.
        /// </summary>
        private void TryCallVoid(FuncVoid f)
        {
            Cursor defaultCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            try
            {
                f();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                this.Cursor = defaultCursor;
            }
        }

        #endregion

        /// <summary>
        /// Shows the full configuration wizard
        /// </summary>
        private void ShowWizard()
        {
            // Stores the current system under destinationKey first, so GetConfigParms below hands
            // the wizard the current parameters instead of stale ones.
            SAPLink30.Instance.SapConfig.Changed = true;
            if (systemName != null)
                SAPLink30.Instance.SapConfig.SetParameters(this.destinationKey, this.systemName);

            SAPConnectionWizard wizard = new SAPConnectionWizard();
            wizard.Configuration = this.Configuration;

            wizard.Configuration.config = SAPLink30.Instance.GetConfigParms(this.destinationKey);
            if (wizard.Configuration.config == null)
                wizard.Configuration.config = new RfcConfigParameters();

            // On cancel nothing below runs, though SapConfig has already been updated above.
            if (wizard.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            this.OnConfigurationChanged();

            loginSource = wizard.Configuration.LoginSource;

            // Rebuilds the system list, then selects the wizard's system, which fires
            // SelectDestination if the selection changed, before the wizard's server is stored as
            // a custom server.
            comboBox_SapSystems.Items.Clear();
            this.comboBox_SapSystems.Items.AddRange(GetSapLoginDestinationNames());
            this.comboBox_SapSystems.SelectedItem = wizard.Configuration.SystemName;
            DrabeTix.Runtime.Link.Connectors.SAP.SAPLogonINI.Instance.AddCustomServer(wizard.Configuration.SystemName, wizard.Configuration.config);

            // Called directly so the destination is resolved after AddCustomServer, and also when
            // the selection did not change and no event fired.
            SelectDestination();

            SAPLink30.Instance.SapConfig.SetParameters(wizard.Configuration.destinationKey, wizard.Configuration.SystemName);
            RfcConfigParameters dest = SAPLink30.Instance.GetConfigParms(wizard.Configuration.destinationKey);

            // Only language, password and user are copied into the text boxes here; the client
            // comes through the binding after the Configuration setter below runs.
            textBox_SapLanguage.Text = dest.ContainsKey("LANG") ? dest["LANG"] : "";
            textBox_SapPassword.Text = dest.ContainsKey("PASSWD") ? dest["PASSWD"] : "";
            textBox_SapUsername.Text = dest.ContainsKey("USER") ? dest["USER"] : "";

            this.Configuration = wizard.Configuration;
        }

        /// <summary>
        /// Tests the current configuration
        /// </summary>
        private void CheckConfiguration()
        {
            // Only the CopyFromSapLogin source requires a selected system; an empty name counts as
            // no selection.
            if (this.loginSource == LoginSource.CopyFromSapLogin)
            {
                if (comboBox_SapSystems.SelectedItem == null || comboBox_SapSystems.SelectedItem.ToString().Length <= 0)
                {
                    MessageBox.Show(Resources.NoSystemSelected);
                    return;
                }
            }

            try
            {
                // User and password are required only while their boxes are enabled, which
                // UpdateControls and the ticket checkbox turn off under SSO or ticket handling.
                if (textBox_SapPassword.Enabled && (textBox_SapPassword.Text.Length == 0))
                {
                    MessageBox.Show(Resources.PasswordEmpty, Resources.LogonCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                                
                if (textBox_SapUsername.Enabled && (textBox_SapUsername.Text.Length == 0))
                {
                    MessageBox.Show(Resources.UserNameEmpty, Resources.LogonCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Ticket handling needs a non-blank issuer URL, which is written into SapConfig
                // together with the ticket flag before the ping.
                if (cb_ticketHandling.Checked)
                {
                    if (tb_ticketIssuerUrl.Text.Trim().Length == 0)
                    {
                        MessageBox.Show(Resources.TicketIssuerUrlEmpty, Resources.LogonCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    SAPLink30.Instance.SapConfig.TicketHandling = true;
                    SAPLink30.Instance.SapConfig.SSO2TicketUrl = tb_ticketIssuerUrl.Text;
                }

                string sapSystemName = comboBox_SapSystems.SelectedItem.ToString().Trim();
                SAPLink30.Instance.SapConfig.Changed = true;
                SAPLink30.Instance.SapConfig.SetParameters(this.destinationKey, sapSystemName);
                // The success box below is shown only if Ping returns without throwing; any
                // exception from these steps is shown as an error box by the catch.
                SAPLink30.Instance.Ping(this.destinationKey);
                
                MessageBox.Show(Resources.ConnectionIsOk, Resources.Check, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.Check, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SelectDestination()
        {           
            // as string yields null when nothing is selected, and that null is passed on to
            // SetParameters.
            string sapSystemName = comboBox_SapSystems.SelectedItem as string;

            SAPLink30.Instance.SapConfig.SetParameters(this.destinationKey, sapSystemName);
            RfcConfigParameters newDestination = SAPLink30.Instance.GetConfigParms(this.destinationKey);
            
            systemName = sapSystemName;
            // Keeps the user's client, language and, outside SSO, user and password from the
            // previous destination over the values of the newly selected system, then normalizes
            // the result with the connection string helper.
            destination = this.MergeUserData(newDestination);
                       
            destination = SAPConnectionStringHelper.AdjustSAPDestinationConnectionString(destination);
            this.OnConfigurationChanged();

            UpdateControls();
        }

        /// <summary>
        /// Raises the ConfigurationChanged event
        /// </summary>
        private void OnConfigurationChanged()
        {
            // Returns without raising while a raise is in progress, so text changes made by
            // handlers do not recurse, and before Load has run.
            if (this.isOnConfigurationChangedRunning || !this.isLoaded)
            {
                return;
            }

            try
            {
                this.isOnConfigurationChangedRunning = true;

                if (ConfigurationChanged != null)
                    ConfigurationChanged(this, new EventArgs());
            }
            finally
            {
                this.isOnConfigurationChangedRunning = false;
            }
        }

        private void UpdateControls()
        {
            // User and password stay editable only when ticket handling is off and the current
            // destination is not SSO; otherwise both are disabled.
            if (!cb_ticketHandling.Checked && !SAPLink30.Instance.IsSSO( destination, false))
            {
                textBox_SapPassword.Enabled = true;
                textBox_SapUsername.Enabled = true;
            }
            else
            {
                textBox_SapPassword.Enabled = false;
                textBox_SapUsername.Enabled = false;
            }

            this.panel_User.Enabled = true;

            // Attaches the shared SapConfig instance to the binding source, replacing the type set
            // in init, so the bound controls show its current values.
            this.sapLogonDestinationBindingSource.DataSource = SAPLink30.Instance.SapConfig as SAPConfig;
            
        }

        private RfcConfigParameters MergeUserData(RfcConfigParameters dest)
        {
            // Nothing is merged when there is no current destination, dest is null or dest is the same instance.
            if (destination != null && dest != null && destination != dest)
            {
                // Each of CLIENT and LANG present in the current destination overwrites or adds
                // the same key in dest; for example, current {CLIENT=100, LANG=EN} and dest
                // {CLIENT=200} give dest {CLIENT=100, LANG=EN}.
                if (destination.ContainsKey("CLIENT"))
                    if (dest.ContainsKey("CLIENT"))
                        dest["CLIENT"] = destination["CLIENT"];
                    else
                        dest.Add("CLIENT", destination["CLIENT"]);
                if (destination.ContainsKey("LANG"))
                    if (dest.ContainsKey("LANG"))
                        dest["LANG"] = destination["LANG"];
                    else
                        dest.Add("LANG", destination["LANG"]);

                // USER and PASSWD are carried over only when the current destination is not SSO;
                // dest is changed in place and also returned.
                if (!SAPLink30.Instance.IsSSO(destination,true))
                {
                    if (destination.ContainsKey("USER"))
                        if (dest.ContainsKey("USER"))
                            dest["USER"] = destination["USER"];
                        else
                            dest.Add("USER", destination["USER"]);
                    if (destination.ContainsKey("PASSWD"))
                        if (dest.ContainsKey("PASSWD"))
                            dest["PASSWD"] = destination["PASSWD"];
                        else
                            dest.Add("PASSWD", destination["PASSWD"]);
                }
            }

            return dest;
        }

        private string[] GetSapLoginDestinationNames()
        {
            return SAPLink30.Instance.availableHosts.ToArray();
        }

        private void SAPLoginControl_Load(object sender, EventArgs e)
        {
            isLoaded = true;

            // Focus goes to the system list when nothing is selected, otherwise to the first
            // enabled of client box and system list, falling back to the advanced link.
            if (comboBox_SapSystems.Enabled && comboBox_SapSystems.SelectedItem == null)
            {
                comboBox_SapSystems.Select();
            }
            else if (textBox_SapClient.Enabled)
            {
                textBox_SapClient.Select();
            }
            else if (comboBox_SapSystems.Enabled)
            {
                comboBox_SapSystems.Select();
            }
            else
            {
                linkLabel_ShowAdvanced.Select();
            }

            Control currentControl = this;
            Form form = null;

            // Walks up the parent chain to the first Form ancestor and hooks its FormClosing; if
            // none is found, nothing is hooked.
            while (currentControl != null && form == null)
            {
                form = currentControl.Parent as Form;
                currentControl = currentControl.Parent;
            }

            if (form != null)
            {
                form.FormClosing += new FormClosingEventHandler(parent_FormClosing);
            }
        }

        void parent_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Acts only when the direct parent is a Form closed with OK and SapConfig is marked
            // changed; reading Configuration also validates and stores the current values before
            // SetParameters runs again.
            Form form = this.Parent as Form;

            if (form != null)
            {
                if (form.DialogResult == DialogResult.OK)
                {
                    if (SAPLink30.Instance.SapConfig.Changed)
                        SAPLink30.Instance.SapConfig.SetParameters(this.destinationKey, this.Configuration.SystemName);
                }
            }
        }

        /// <summary>
        /// Each UI action goes through TryCallVoid, so its errors appear as message boxes.
        /// </summary>
        private void linkLabel_ShowAdvanced_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.TryCallVoid(ShowWizard);
        }

        private void comboBox_SapSystems_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.TryCallVoid(SelectDestination);
        }

        private void button_Test_Click(object sender, EventArgs e)
        {
            this.TryCallVoid(CheckConfiguration);
        }

        /// <summary>
        /// Each edit of a bound field raises ConfigurationChanged, subject to the guard in
        /// OnConfigurationChanged.
        /// </summary>
        private void textBox_SapClient_TextChanged(object sender, EventArgs e)
        {
            this.OnConfigurationChanged();
        }

        private void textBox_SapUsername_TextChanged(object sender, EventArgs e)
        {
            this.OnConfigurationChanged();
        }

        private void textBox_SapPassword_TextChanged(object sender, EventArgs e)
        {
            this.OnConfigurationChanged();
        }

        private void textBox_SapLanguage_TextChanged(object sender, EventArgs e)
        {
            this.OnConfigurationChanged();
        }

        private void Tb_ticketIssuerUrl_TextChanged(object sender, EventArgs e)
        {
            this.OnConfigurationChanged();
        }

        private void cb_ticketHandling_CheckedChanged(object sender, EventArgs e)
        {
            this.OnConfigurationChanged();

            // Ticket mode shows the issuer URL and hides language, password and user; unchecking
            // reverses this and re-enables user and password, whatever UpdateControls decided from
            // the SSO check.
            if (cb_ticketHandling.Checked)
            {
                this.tb_ticketIssuerUrl.Visible = true;
                this.lb_ticketIssuerUrl.Visible = true;

                this.textBox_SapLanguage.Visible = false;
                this.textBox_SapPassword.Visible = false;
                this.textBox_SapUsername.Visible = false;
                this.label_SapLanguage.Visible = false;
                this.label_SapPassword.Visible = false;
                this.label_SapUsername.Visible = false;

                this.textBox_SapPassword.Enabled = false;
                this.textBox_SapUsername.Enabled = false;

            }
            else
            {
                this.tb_ticketIssuerUrl.Visible = false;
                this.lb_ticketIssuerUrl.Visible = false;

                this.textBox_SapLanguage.Visible = true;
                this.textBox_SapPassword.Visible = true;
                this.textBox_SapUsername.Visible = true;
                this.label_SapLanguage.Visible = true;
                this.label_SapPassword.Visible = true;
                this.label_SapUsername.Visible = true;

                this.textBox_SapPassword.Enabled = true;
                this.textBox_SapUsername.Enabled = true;
            }
        }

    }
}

/*
 * A modal dialog lets the user pick or type a SQL Server, choose Windows or SQL Server
 * authentication, and name a repository; the caller reads the result back through
 * GetConfiguration. The server combo box holds ServerConnection items plus a browse entry that
 * opens RegisterServerForm. Selecting a server clears the repository box, fills the authentication
 * fields from the chosen connection and lists repositories through an EngineV3 built from the
 * parsed settings. GetConfiguration parses the server text and is shared by the refresh and both
 * test buttons, so its format rules govern all of them. SetServerConnections may be called after
 * construction to replace the server list and reselect the default server.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Art.Repository.Gui.AdminImplementation;

namespace DrabeTix.Art.Repository.Gui
{
    /// <summary>
    /// This form allows the user to configure a connection used to connect to a repository.
    /// </summary>
    public class ConfigureRepositoryConnectionForm : Form
    {
        /// <summary>
        /// Passed unchanged into every ServerConnection built by GetConfiguration and into
        /// RegisterServerForm.
        /// </summary>
        private RepositoryMode repositoryMode;
        /// <summary>
        /// Normalized to empty by the constructor, so SetServerConnections can read Length without
        /// a null check.
        /// </summary>
        private string defaultComputerName;
        private string defaultRepositoryName;
        /// <summary>
        /// Sentinel item in cbServer; the selection handler recognizes it by string comparison and
        /// opens the server registration dialog.
        /// </summary>
        private const string browseForMore = "<Browse for more...>";
        private const string windowsAuthentication = "Windows Authentication";
        private const string sqlServerAuthentication = "SQL Server Authentication";
        /// <summary>
        /// Re-entrancy guard: cbComputers_SelectedIndexChanged sets SelectedItem and SelectedIndex
        /// itself, which raises the same event again; while this flag is set, the nested call
        /// returns at once.
        /// </summary>
        private bool computersSelectedIndexChangedPending;

        private IContainer components;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private ComboBox cbServer;
        private ComboBox cbAuthentication;
        private TextBox tbUserName;
        private TextBox tbPassword;
        private ComboBox cbRepositories;
        private Button btnOK;
        private Button btnCancel;
        private Button btnRefreshRepositories;
        private GroupBox gbServer;
        private GroupBox gbRepository;
        private Button btnTestServerConnection;
        private Button btnTestRepositoryConnection;

        /// <summary>
        /// Null defaults become empty strings, so later code can use Length and string comparisons
        /// without null checks.
        /// </summary>
        public ConfigureRepositoryConnectionForm(RepositoryMode repositoryMode, string defaultComputerName, string defaultRepositoryName)
        {
            this.repositoryMode = repositoryMode;
            this.defaultComputerName = defaultComputerName == null ? string.Empty : defaultComputerName;
            this.defaultRepositoryName = defaultRepositoryName == null ? string.Empty : defaultRepositoryName;

            InitializeComponent();

            // Fill items to comboboxes
            cbServer.Items.Add(browseForMore);
            // Only sets the text and selects no item; SetServerConnections later matches this name
            // against real connections.
            cbServer.Text = defaultComputerName;
            cbRepositories.Text = defaultRepositoryName == null ? string.Empty : defaultRepositoryName;

            cbAuthentication.Items.Add(windowsAuthentication);
            cbAuthentication.Items.Add(sqlServerAuthentication);
            // The authentication handler is already attached by InitializeComponent, so this
            // selection also disables the credential boxes and fills the user name with the
            // current Windows account.
            cbAuthentication.SelectedIndex = 0;
        }

        /// <summary>
        /// Sets a custom list of server connections to choose from.
        /// </summary>
        /// <param name="serverConnections"></param>
        public void SetServerConnections(ReadOnlyCollection<ServerConnection> serverConnections)
        {
            // The list is required; an empty collection is accepted and leaves only the browse
            // entry.
            if (serverConnections == null)
            {
                throw new ArgumentNullException("serverConnections");
            }

            // Fill the combo box and select the one corresponding to the default server, if possible
            cbServer.Items.Clear();
            // The items are replaced wholesale, so connections added earlier through the browse
            // dialog are dropped.
            cbServer.Text = string.Empty;
            foreach (ServerConnection serverConnection in serverConnections)
            {
                cbServer.Items.Add(serverConnection);
            }
            cbServer.Items.Add(browseForMore);
            // With no default computer, nothing is selected and the repository box is left as it
            // was.
            if (defaultComputerName.Length > 0)
            {
                for (int i = 0; i < cbServer.Items.Count; i++)
                {
                    ServerConnection serverConnection = cbServer.Items[i] as ServerConnection;
                    // Only the computer name is compared, ignoring case; instance and database are
                    // not, so with items for PC1\A and pc1\B and default "PC1", the first one,
                    // PC1\A, is selected.
                    if (serverConnection != null && string.Compare(serverConnection.ComputerName, defaultComputerName, true) == 0)
                    {
                        // Setting SelectedIndex raises cbComputers_SelectedIndexChanged, which
                        // clears the repository text, loads the connection's credentials and
                        // refreshes the repository list.
                        cbServer.SelectedIndex = i;
                        break;
                    }
                }

                // If the default server connection cannot be selected, it has to be added manually and the authentication default has to be set
                if (cbServer.SelectedIndex == -1)
                {
                    // No match: the name is shown as free text with Windows authentication and
                    // blank credentials.
                    cbServer.Text = defaultComputerName;
                    cbAuthentication.SelectedIndex = 0;
                    tbUserName.Text = string.Empty;
                    tbPassword.Text = string.Empty;
                }

                // Fill default repo, if available
                cbRepositories.Text = defaultRepositoryName;
                // The default repository text is assigned after the selection above, because the
                // selection handler clears that text; the buttons are then re-evaluated for the
                // restored text.
                EnableDisableTestRepoConnectionButton();
                EnableDisableOkButton();
            }
        }

        /// <summary>
        /// Returns the current configuration.
        /// </summary>
        /// <param name="serverConnection"></param>
        /// <param name="repositoryName"></param>
        /// <returns></returns>
        public bool GetConfiguration(out ServerConnection serverConnection, out string repositoryName)
        {
            // Reads the displayed text rather than SelectedItem. Format is
            // Computer[\Instance][#Database]: "PC1\SQL01#ArtDb" gives dataParts
            // ["PC1\SQL01","ArtDb"] and serverParts ["PC1","SQL01"], and "PC1" gives computer
            // "PC1" with empty instance and database.
            string[] dataParts = cbServer.Text.Trim().Split('#');
            if (dataParts.Length == 1)
            {
                dataParts = new String[] { dataParts[0], "" };
            }

            // More than one '#', as in "a#b#c", yields three parts and fails. Empty text still
            // passes, with an empty computer name.
            if (dataParts.Length != 2)
            {
                serverConnection = null;
                repositoryName = null;
                return false;
            }

            string[] serverParts = dataParts[0].Split('\\');
            if (serverParts.Length == 1)
            {
                serverParts = new string[] { serverParts[0], "" };
            }

            // More than one backslash before the '#', as in "a\b\c", fails the same way.
            if (serverParts.Length != 2)
            {
                serverConnection = null;
                repositoryName = null;
                return false;
            }

            string loginUser, loginPassword;

            // Index 0 is Windows authentication: the credentials are left blank whatever the text
            // boxes show. Index 1 takes both boxes, trimmed, so leading or trailing spaces in a
            // password are removed.
            if (cbAuthentication.SelectedIndex == 0)
            {
                loginUser = string.Empty;
                loginPassword = string.Empty;
            }
            else
            {
                loginUser = tbUserName.Text.Trim();
                loginPassword = tbPassword.Text.Trim();
            }

            // The text after '#' is passed as the last argument; the repository mode comes from
            // the constructor, not from the text.
            serverConnection = new ServerConnection(serverParts[0], serverParts[1], loginUser, loginPassword, this.repositoryMode, dataParts[1]);

            repositoryName = cbRepositories.Text.Trim();

            return true;
        }

        /// <summary>
        /// Uses the same rule as the repository test button: both the server text and the
        /// repository text must be non-blank after trimming.
        /// </summary>
        private void EnableDisableOkButton()
        {
            btnOK.Enabled = cbServer.Text.Trim().Length > 0 && cbRepositories.Text.Trim().Length > 0;
        }

        private void EnableDisableTestRepoConnectionButton()
        {
            btnTestRepositoryConnection.Enabled = cbServer.Text.Trim().Length > 0 && cbRepositories.Text.Trim().Length > 0;
        }

        /// <summary>
        /// The list is cleared first, so an unparsable server text or a failed query leaves it
        /// empty. Only SqlException is caught; the wait cursor is restored on both the success and
        /// the error path.
        /// </summary>
        private void RefreshRepositories()
        {
            cbRepositories.Items.Clear();
            ServerConnection serverConnection;
            string repositoryName;
            if (!this.GetConfiguration(out serverConnection, out repositoryName))
            {
                return;
            }

            Cursor currentCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                EngineV3 engine = new EngineV3();
                engine.Settings.ComputerName = serverConnection.ComputerName;
                engine.Settings.InstanceName = serverConnection.InstanceName;
                engine.Settings.LoginUser = serverConnection.LoginUser;
                engine.Settings.LoginPassword = serverConnection.LoginPassword;
                engine.Settings.RepositoryMode = serverConnection.RepositoryMode;
                engine.Settings.DatabaseName = serverConnection.DatabaseName;

                // Every returned name is added in order; an empty result leaves the drop-down
                // empty.
                StringCollection repositories = engine.GetRepositoryAdministration().GetRepositories();
                if (repositories.Count > 0)
                {
                    foreach (string repository in repositories)
                    {
                        cbRepositories.Items.Add(repository);
                    }
                }

                Cursor.Current = currentCursor;
            }
            catch (SqlException ex)
            {
                Cursor.Current = currentCursor;
                ShowExceptionForm form = new ShowExceptionForm("ConfigureRepositoryConnectionForm", "GetRepositories", ex);
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// Runs for user selections and for code that changes the selection. On a real selection it
        /// resets the repository text, loads credentials from the chosen item and then refreshes
        /// repositories outside the guarded block.
        /// </summary>
        private void cbComputers_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.computersSelectedIndexChangedPending)
            {
                return;
            }
            
            bool canRefresh = false;
            try
            {
                this.computersSelectedIndexChangedPending = true;
                
                // ServerConnection items cast to null here, so only the sentinel entry matches.
                if ((cbServer.SelectedItem as string) == browseForMore)
                {
                    RegisterServerForm registerCd = new RegisterServerForm(this.repositoryMode);
                    if (registerCd.ShowDialog() == DialogResult.OK)
                    {
                        string computerName = registerCd.ServerConnection.ComputerName;
                        string instanceName = registerCd.ServerConnection.InstanceName;

                        ServerConnection serverConnection = null;
                        // An equal connection already in the list is reused instead of being added
                        // twice; this match is exact and case-sensitive on computer, instance and
                        // database, unlike the one in SetServerConnections.
                        for (int i = 0; i < cbServer.Items.Count; i++)
                        {
                            ServerConnection cd = cbServer.Items[i] as ServerConnection;
                            if (cd != null &&
                                cd.ComputerName == computerName &&
                                cd.InstanceName == instanceName &&
                                cd.DatabaseName == registerCd.ServerConnection.DatabaseName)
                            {
                                serverConnection = cd;
                                break;
                            }
                        }
                        if (serverConnection == null)
                        {
                            serverConnection = registerCd.ServerConnection;
                            // Items.Add appends after the browse entry, so the sentinel is not
                            // necessarily the last item.
                            cbServer.Items.Add(serverConnection);
                        }

                        // This raises the selection event again, but the guard makes that nested
                        // call return immediately.
                        cbServer.SelectedItem = serverConnection;

                        cbRepositories.Text = string.Empty;
                        canRefresh = true;
                    }
                    else
                    {
                        // Dialog cancelled: the sentinel is deselected and the repository box
                        // cleared. The early return skips the refresh and the trailing button
                        // updates, so they are done here; the finally block still clears the
                        // guard.
                        cbServer.SelectedIndex = -1;
                        cbServer.Focus();
                        cbRepositories.Items.Clear();
                        cbRepositories.Text = string.Empty;
                        btnTestServerConnection.Enabled = cbServer.Text.Trim().Length > 0;
                        EnableDisableTestRepoConnectionButton();
                        EnableDisableOkButton();

                        return;
                    }
                }
                else
                {
                    cbRepositories.Text = string.Empty;
                    canRefresh = true;
                }
                
                btnRefreshRepositories.Enabled = cbServer.Text.Trim().Length > 0;
                // With no selection, Windows authentication is forced and both credential boxes
                // are disabled.
                if (cbServer.SelectedIndex == -1)
                {
                    cbAuthentication.SelectedIndex = 0;
                    tbUserName.Text = Environment.UserDomainName + "\\" + Environment.UserName;
                    tbPassword.Text = string.Empty;
                    tbUserName.Enabled = false;
                    tbPassword.Enabled = false;
                }
                else
                {
                    // Any selected item here is a ServerConnection. An empty LoginUser means
                    // Windows authentication. Selecting index 1 runs the authentication handler,
                    // which blanks both boxes, so the stored credentials are written afterward.
                    ServerConnection serverConnection = cbServer.SelectedItem as ServerConnection;
                    if (serverConnection.LoginUser.Length == 0)
                    {
                        cbAuthentication.SelectedIndex = 0;
                    }
                    else
                    {
                        cbAuthentication.SelectedIndex = 1;
                        tbUserName.Text = serverConnection.LoginUser;
                        tbPassword.Text = serverConnection.LoginPassword;
                    }
                }
            }
            catch (SqlException ex)
            {
                ShowExceptionForm form = new ShowExceptionForm("Configure repository", "Selected computer changed", ex);
                form.ShowDialog();
                // A SqlException raised while handling the selection closes the whole dialog as
                // cancelled.
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
            finally
            {
                this.computersSelectedIndexChangedPending = false;
            }

            // The refresh runs after the guard is cleared and outside the try block; its own
            // SqlException handling shows the error without closing the dialog.
            if (canRefresh)
            {
                this.RefreshRepositories();
            }
            
            btnTestServerConnection.Enabled = cbServer.Text.Trim().Length > 0;
            EnableDisableTestRepoConnectionButton();
            EnableDisableOkButton();
        }

        /// <summary>
        /// Fires only for user typing. The repository list belonged to the previous server text, so
        /// it is discarded; repositories are not reloaded until the refresh button is pressed.
        /// </summary>
        private void cbComputers_TextUpdate(object sender, EventArgs e)
        {
            cbRepositories.Items.Clear();
            cbRepositories.Text = string.Empty;
            btnTestServerConnection.Enabled = cbServer.Text.Trim().Length > 0;
            btnRefreshRepositories.Enabled = cbServer.Text.Trim().Length > 0;
            EnableDisableTestRepoConnectionButton();
            EnableDisableOkButton();
        }

        /// <summary>
        /// Index 1 enables the boxes and clears them for manual entry. Index 0 shows the current
        /// Windows account read-only; GetConfiguration ignores the boxes in that case.
        /// </summary>
        private void cbAuthentication_SelectedIndexChanged(object sender, EventArgs e)
        {
            tbUserName.Enabled = tbPassword.Enabled = (cbAuthentication.SelectedIndex == 1);
            if (cbAuthentication.SelectedIndex == 0)
            {
                tbUserName.Text = Environment.UserDomainName + "\\" + Environment.UserName;
                tbPassword.Text = string.Empty;
            }
            else
            {
                tbUserName.Text = string.Empty;
                tbPassword.Text = string.Empty;
            }
        }

        /// <summary>
        /// Wired to both selection and typing in the repository box, so the buttons follow every
        /// change.
        /// </summary>
        private void cbRepositories_StateChanged(object sender, EventArgs e)
        {
            EnableDisableTestRepoConnectionButton();
            EnableDisableOkButton();
        }

        /// <summary>
        /// Tests the server without setting RepositoryName; the repository test below differs only
        /// by that setting and its message.
        /// </summary>
        private void btnTestServerConnection_Click(object sender, EventArgs e)
        {
            ServerConnection serverConnection;
            string repositoryName;
            if (!this.GetConfiguration(out serverConnection, out repositoryName))
            {
                // Shown when the server text has more than one '#' or more than one backslash.
                MessageBox.Show(this, "Please enter a server in the form: Computer\\Instance", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                cbServer.Focus();
                return;
            }

            EngineV3 engine = new EngineV3();
            engine.Settings.ComputerName = serverConnection.ComputerName;
            engine.Settings.InstanceName = serverConnection.InstanceName;
            engine.Settings.LoginUser = serverConnection.LoginUser;
            engine.Settings.LoginPassword = serverConnection.LoginPassword;
            engine.Settings.RepositoryMode = serverConnection.RepositoryMode;
            engine.Settings.DatabaseName = serverConnection.DatabaseName;
            
            IDataAccessV3_2 da = engine.GetDataAccess();
            Cursor currentCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                da.TestConnection();
                Cursor.Current = currentCursor;
                MessageBox.Show(this, "Successfully connected to computer.", "Test connection", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (SqlException ex)
            {
                Cursor.Current = currentCursor;
                ShowExceptionForm form = new ShowExceptionForm(this.Text, "Test connection", ex);
                form.ShowDialog(this);
            }
        }

        private void btnTestRepositoryConnection_Click(object sender, EventArgs e)
        {
            ServerConnection serverConnection;
            string repositoryName;
            if (!this.GetConfiguration(out serverConnection, out repositoryName))
            {
                MessageBox.Show(this, "Please enter a server in the form: Computer\\Instance", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                cbServer.Focus();
                return;
            }

            EngineV3 engine = new EngineV3();
            engine.Settings.ComputerName = serverConnection.ComputerName;
            engine.Settings.InstanceName = serverConnection.InstanceName;
            engine.Settings.LoginUser = serverConnection.LoginUser;
            engine.Settings.LoginPassword = serverConnection.LoginPassword;
            engine.Settings.RepositoryMode = serverConnection.RepositoryMode;
            engine.Settings.DatabaseName = serverConnection.DatabaseName;
            // The only setting the server test leaves out.
            engine.Settings.RepositoryName = repositoryName;

            IDataAccessV3_2 da = engine.GetDataAccess();
            Cursor currentCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                da.TestConnection();
                Cursor.Current = currentCursor;
                MessageBox.Show(this, "Successfully connected to repository.", "Test connection", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (SqlException ex)
            {
                Cursor.Current = currentCursor;
                ShowExceptionForm form = new ShowExceptionForm(this.Text, "Test connection", ex);
                form.ShowDialog(this);
            }
        }

        private void btnRefreshRepositories_Click(object sender, EventArgs e)
        {
            this.RefreshRepositories();
        }

        /// <summary>
        /// Accepts the dialog; the caller is expected to read the values through GetConfiguration
        /// afterward, since nothing is stored here.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Releases the designer container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Captions, sizes and positions come from the form's resources. The event handlers are
        /// attached here, before the constructor fills the combo boxes, so those initial
        /// assignments already run the handlers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfigureRepositoryConnectionForm));
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.cbServer = new ComboBox();
            this.cbAuthentication = new ComboBox();
            this.tbUserName = new TextBox();
            this.tbPassword = new TextBox();
            this.cbRepositories = new ComboBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.btnRefreshRepositories = new Button();
            this.gbServer = new GroupBox();
            this.btnTestServerConnection = new Button();
            this.gbRepository = new GroupBox();
            this.btnTestRepositoryConnection = new Button();
            this.gbServer.SuspendLayout();
            this.gbRepository.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // cbServer
            // 
            this.cbServer.FormattingEnabled = true;
            resources.ApplyResources(this.cbServer, "cbServer");
            this.cbServer.Name = "cbServer";
            this.cbServer.SelectedIndexChanged += new EventHandler(this.cbComputers_SelectedIndexChanged);
            this.cbServer.TextUpdate += new EventHandler(this.cbComputers_TextUpdate);
            // 
            // cbAuthentication
            // 
            this.cbAuthentication.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbAuthentication.FormattingEnabled = true;
            resources.ApplyResources(this.cbAuthentication, "cbAuthentication");
            this.cbAuthentication.Name = "cbAuthentication";
            this.cbAuthentication.SelectedIndexChanged += new EventHandler(this.cbAuthentication_SelectedIndexChanged);
            // 
            // tbUserName
            // 
            resources.ApplyResources(this.tbUserName, "tbUserName");
            this.tbUserName.Name = "tbUserName";
            // 
            // tbPassword
            // 
            resources.ApplyResources(this.tbPassword, "tbPassword");
            this.tbPassword.Name = "tbPassword";
            // 
            // cbRepositories
            // 
            this.cbRepositories.FormattingEnabled = true;
            resources.ApplyResources(this.cbRepositories, "cbRepositories");
            this.cbRepositories.Name = "cbRepositories";
            this.cbRepositories.SelectedIndexChanged += new EventHandler(this.cbRepositories_StateChanged);
            this.cbRepositories.TextUpdate += new EventHandler(this.cbRepositories_StateChanged);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnRefreshRepositories
            // 
            resources.ApplyResources(this.btnRefreshRepositories, "btnRefreshRepositories");
            this.btnRefreshRepositories.Name = "btnRefreshRepositories";
            this.btnRefreshRepositories.UseVisualStyleBackColor = true;
            this.btnRefreshRepositories.Click += new EventHandler(this.btnRefreshRepositories_Click);
            // 
            // gbServer
            // 
            this.gbServer.Controls.Add(this.btnTestServerConnection);
            this.gbServer.Controls.Add(this.cbAuthentication);
            this.gbServer.Controls.Add(this.label1);
            this.gbServer.Controls.Add(this.label2);
            this.gbServer.Controls.Add(this.label3);
            this.gbServer.Controls.Add(this.tbPassword);
            this.gbServer.Controls.Add(this.label4);
            this.gbServer.Controls.Add(this.tbUserName);
            this.gbServer.Controls.Add(this.cbServer);
            resources.ApplyResources(this.gbServer, "gbServer");
            this.gbServer.Name = "gbServer";
            this.gbServer.TabStop = false;
            // 
            // btnTestServerConnection
            // 
            resources.ApplyResources(this.btnTestServerConnection, "btnTestServerConnection");
            this.btnTestServerConnection.Name = "btnTestServerConnection";
            this.btnTestServerConnection.UseVisualStyleBackColor = true;
            this.btnTestServerConnection.Click += new EventHandler(this.btnTestServerConnection_Click);
            // 
            // gbRepository
            // 
            this.gbRepository.Controls.Add(this.btnTestRepositoryConnection);
            this.gbRepository.Controls.Add(this.cbRepositories);
            this.gbRepository.Controls.Add(this.label5);
            this.gbRepository.Controls.Add(this.btnRefreshRepositories);
            resources.ApplyResources(this.gbRepository, "gbRepository");
            this.gbRepository.Name = "gbRepository";
            this.gbRepository.TabStop = false;
            // 
            // btnTestRepositoryConnection
            // 
            resources.ApplyResources(this.btnTestRepositoryConnection, "btnTestRepositoryConnection");
            this.btnTestRepositoryConnection.Name = "btnTestRepositoryConnection";
            this.btnTestRepositoryConnection.UseVisualStyleBackColor = true;
            this.btnTestRepositoryConnection.Click += new EventHandler(this.btnTestRepositoryConnection_Click);
            // 
            // ConfigureRepositoryConnectionForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.gbRepository);
            this.Controls.Add(this.gbServer);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigureRepositoryConnectionForm";
            this.gbServer.ResumeLayout(false);
            this.gbServer.PerformLayout();
            this.gbRepository.ResumeLayout(false);
            this.gbRepository.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

/*
 * Runs a Windows Forms window that watches a remote load manager over .NET remoting. The
 * constructor registers a TCP client channel and picks the service address. It starts from a
 * default, lets the executable's .config file replace it, lets the command line replace that, and
 * then builds a proxy. Load passes the address to the embedded monitor control. The File menu can
 * change the address, which updates the field, drops the cached proxy and points the monitor
 * control at the new address. The Tools menu opens configuration or sends a shutdown through a
 * newly built proxy. Closing writes the settings file and unhooks the system preference handler.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Windows.Forms;
using System.Xml;

namespace DrabeTix.Cluster
{
    /// <summary>
    /// The form keeps the service address and a proxy built from it. The monitor control keeps its
    /// own copy of the address, so a change must be pushed to both, as the URL dialog handler does.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MenuItem menuItemHelpAbout;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageListToolBar;
        private System.Windows.Forms.StatusBar statusBar;
        /// <summary>
        /// Set in the constructor and stays null if initialization threw. Set back to null when the
        /// user picks a new address. Only the stop and continue handlers read it.
        /// </summary>
        private IApplication loadManager = null;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadManagerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutDrabeTixLoadManagerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem shutdownLoadManagerToolStripMenuItem;
        private MonitorControl monitorControl;
        /// <summary>
        /// Used when neither the config file nor the command line supplies an address. The URL
        /// dialog handler passes the same string as its third argument.
        /// </summary>
        private string loadManagerUrl = "tcp://localhost:23000/DrabeTix.Cluster.Application";

        public MainForm()
        {
            // Client side uses the binary formatter with an empty options table, so every other
            // channel setting keeps its default.
            BinaryClientFormatterSinkProvider remotingProvider = new BinaryClientFormatterSinkProvider();
            IDictionary options = new Hashtable();
            TcpClientChannel ch = new TcpClientChannel(options, remotingProvider); 
            // The client channel must be registered before any proxy is used. Registering a second
            // "tcp" channel in one process throws outside the try below, so only one MainForm can
            // be constructed.
            ChannelServices.RegisterChannel(ch, false); 
            InitializeComponent();
            // Set after InitializeComponent, so it takes the caption applied there from resources.
            this.AccessibleDescription = this.Text;
            this.Font = SystemFonts.IconTitleFont;

            // SystemEvents is static and keeps this form reachable until the handler is removed in
            // MainForm_Closing.
            Microsoft.Win32.SystemEvents.UserPreferenceChanged += new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
            try
            {
                // The path is the running executable's full path with ".config" appended, so
                // Monitor.exe is read from Monitor.exe.config.
                string configFile = Process.GetCurrentProcess().MainModule.FileName + ".config";
                // LoadSettings catches its own errors, so it never reaches the catch below.
                LoadSettings();
                try
                {
                    if (File.Exists(configFile))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(configFile);
                        // Only the loadManagerUrl attribute of this element is read. A missing
                        // element or an empty attribute leaves the default URL in place.
                        XmlElement toplevel = doc.SelectSingleNode("/configuration/drabetixLoadManager") as XmlElement;
                        if (toplevel != null)
                        {
                            string url = toplevel.GetAttribute("loadManagerUrl");
                            if (url != null && url != string.Empty)
                            {
                                loadManagerUrl = url;
                            }
                        }
                    }
                }
                catch (Exception e1)
                {
                    // The wrapper adds the file path; the outer catch shows it, and the
                    // constructor still finishes with the default URL and a null proxy.
                    throw new Exception(string.Format("Configuration failed, configuration file \"{0}\".", configFile), e1);
                }
                // Create Load Manager interface.
                string server = "localhost";
                if (CommandLineArguments.Files.Count > 0)
                {
                    server = CommandLineArguments.Files[0];
                }
                int port = 23000;
                if (CommandLineArguments.Parameters["port"] != null)
                {
                    try
                    {
                        // A non-numeric port throws here and is ignored, leaving 23000; a numeric
                        // value is not range-checked, so 70000 passes through into the URL.
                        port = Convert.ToInt32(CommandLineArguments.Parameters["port"]);
                    }
                    catch
                    {
                        // Nothing to do.
                    }
                }
                // A server or port given on the command line replaces the address read from the
                // config file above.
                if (CommandLineArguments.Files.Count > 0 || CommandLineArguments.Parameters["port"] != null)
                    loadManagerUrl = String.Format("tcp://{0}:{1}/DrabeTix.Cluster.Application", server, port);
                // Activator.GetObject only builds a proxy without contacting the server, so an
                // unreachable service shows up on the first remote call, not here.
                loadManager = (IApplication)Activator.GetObject(typeof(IApplication), loadManagerUrl);
            }
            catch (Exception exc)
            {
                // The error is shown rather than rethrown, so the window still opens with whatever
                // URL was set before the failure.
                MessageBox.Show(this, "Initialization failed.\r\n" + exc.ToString(), "Load Manager - Monitor", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Runs after both success and failure, so the status bar always shows the address
            // actually in use.
            ShowLoadManagerUrl();
        }

        void SystemEvents_UserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
        {
            // Only window-metric changes refresh the font; other preference categories are
            // ignored.
            if (e.Category == Microsoft.Win32.UserPreferenceCategory.Window)
            {
                this.Font = SystemFonts.IconTitleFont;
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The monitor control has InitWithDefaultLoadManagerUrl set to false, so it gets its
            // address only here, after the constructor has settled the URL.
            monitorControl.LoadManagerUrl = loadManagerUrl;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds the image list, which is disposed only on an explicit dispose and
            // not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuItemHelpAbout = new System.Windows.Forms.MenuItem();
            this.imageListToolBar = new System.Windows.Forms.ImageList(this.components);
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.shutdownLoadManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutDrabeTixLoadManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.monitorControl = new DrabeTix.Cluster.MonitorControl();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuItemHelpAbout
            // 
            this.menuItemHelpAbout.Index = -1;
            resources.ApplyResources(this.menuItemHelpAbout, "menuItemHelpAbout");
            // 
            // imageListToolBar
            // 
            this.imageListToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolBar.ImageStream")));
            this.imageListToolBar.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListToolBar.Images.SetKeyName(0, "");
            this.imageListToolBar.Images.SetKeyName(1, "");
            this.imageListToolBar.Images.SetKeyName(2, "");
            this.imageListToolBar.Images.SetKeyName(3, "");
            // 
            // statusBar
            // 
            resources.ApplyResources(this.statusBar, "statusBar");
            this.statusBar.Name = "statusBar";
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadManagerToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // loadManagerToolStripMenuItem
            // 
            this.loadManagerToolStripMenuItem.Name = "loadManagerToolStripMenuItem";
            resources.ApplyResources(this.loadManagerToolStripMenuItem, "loadManagerToolStripMenuItem");
            this.loadManagerToolStripMenuItem.Click += new System.EventHandler(this.loadManagerToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configurationToolStripMenuItem,
            this.shutdownLoadManagerToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            resources.ApplyResources(this.toolsToolStripMenuItem, "toolsToolStripMenuItem");
            // 
            // configurationToolStripMenuItem
            // 
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            resources.ApplyResources(this.configurationToolStripMenuItem, "configurationToolStripMenuItem");
            this.configurationToolStripMenuItem.Click += new System.EventHandler(this.configurationToolStripMenuItem_Click);
            // 
            // shutdownLoadManagerToolStripMenuItem
            // 
            this.shutdownLoadManagerToolStripMenuItem.Name = "shutdownLoadManagerToolStripMenuItem";
            resources.ApplyResources(this.shutdownLoadManagerToolStripMenuItem, "shutdownLoadManagerToolStripMenuItem");
            this.shutdownLoadManagerToolStripMenuItem.Click += new System.EventHandler(this.shutdownLoadManagerToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutDrabeTixLoadManagerToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // aboutDrabeTixLoadManagerToolStripMenuItem
            // 
            this.aboutDrabeTixLoadManagerToolStripMenuItem.Name = "aboutDrabeTixLoadManagerToolStripMenuItem";
            resources.ApplyResources(this.aboutDrabeTixLoadManagerToolStripMenuItem, "aboutDrabeTixLoadManagerToolStripMenuItem");
            this.aboutDrabeTixLoadManagerToolStripMenuItem.Click += new System.EventHandler(this.aboutDrabeTixLoadManagerToolStripMenuItem_Click);
            // 
            // monitorControl
            // 
            this.monitorControl.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.monitorControl, "monitorControl");
            this.monitorControl.InitWithDefaultLoadManagerUrl = false;
            this.monitorControl.Name = "monitorControl";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.monitorControl);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.menuStrip1);
            this.Name = "MainForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The name labels the UI thread in debuggers and thread dumps.
            System.Threading.Thread.CurrentThread.Name = "Main";
            // Help is checked before the form exists, so no remoting channel is registered and
            // nothing is saved.
            if (CommandLineArguments.Parameters["?"] != null || CommandLineArguments.Parameters["help"] != null)
            {
                // The 23000 shown here must match the default port in the constructor.
                MessageBox.Show(string.Format("usage: {0} [serverName] [-port:portNumber]\r\n  serverName: Name of the Load Manager server (default is localhost)\r\n  portNumber: TCP port of the Load Manager service (default is {1})", Path.GetFileName(Environment.GetCommandLineArgs()[0]), 23000), "Load Manager", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            GCController.Create();
            Application.EnableVisualStyles();
            // Blocks until the form closes, and by then MainForm_Closing has saved settings and
            // detached the system event.
            Application.Run(new MainForm());
        }

        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SaveSettings();
            // A new delegate for the same method on the same instance compares equal, so this
            // removes the one added in the constructor.
            Microsoft.Win32.SystemEvents.UserPreferenceChanged -= new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
        }

        #region Settings

        /// <summary>
        /// The path comes from SettingsFileName, which creates the folder first, so Save does not
        /// fail on a first run.
        /// </summary>
        private void SaveSettings()
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
            XmlElement root = doc.CreateElement("Config");
            doc.AppendChild(root);
            // Every close overwrites the file with an empty Config root.
            doc.Save(SettingsFileName);
        }

        /// <summary>
        /// Runs from the constructor before the config file is read. Nothing it loads changes the
        /// form's state.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // This only checks that the file parses. A missing or malformed file is ignored,
                // and no value is read from it.
                doc.Load(SettingsFileName);
            }
            catch
            {
                // Nothing to do.
            }
        }

        /// <summary>
        /// Called after the constructor and after each address change, so the status bar follows
        /// loadManagerUrl.
        /// </summary>
        private void ShowLoadManagerUrl()
        {
            statusBar.Text = string.Format("Load Manager: {0}", loadManagerUrl);
        }

        /// <summary>
        /// Both LoadSettings and SaveSettings use this per-user location under local application
        /// data.
        /// </summary>
        private string SettingsFileName
        {
            get
            {
                string dir = string.Format(@"{0}/Lorvidex/DrabeTix Load Manager Monitor", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                // This runs on every access; it does nothing when the directory already exists.
                Directory.CreateDirectory(dir);
                return Path.Combine(dir, "user.settings");
            }
        }

        #endregion

        private void loadManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The current address is passed as the starting value, and the fixed localhost URL as
            // the third argument.
            DrabeTix.Cluster.Gui.UrlDialog dlg = new DrabeTix.Cluster.Gui.UrlDialog(null, loadManagerUrl, "tcp://localhost:23000/DrabeTix.Cluster.Application");
            dlg.Text = "Load Manager";
            // On cancel the URL, proxy and monitor view stay unchanged.
            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // The field is updated first, so the later ShowLoadManagerUrl call and any later
            // GetLoadManager call both use the new address.
            loadManagerUrl = dlg.Url;
            // The cached proxy is dropped; GetLoadManager builds a new one from the new URL when
            // it is needed.
            loadManager = null;
            // Set directly because the control does not read the form's field again after Load.
            monitorControl.LoadManagerUrl = dlg.Url;
            ShowLoadManagerUrl();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void stopDispatchingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Any exception from the remote call is caught and discarded, including one from a
            // null proxy.
            try
            {
                loadManager.Dispatcher.Stop();
            }
            catch
            {
            }
        }

        private void continueDispatchingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Exceptions are discarded here in the same way as in the stop handler.
            try
            {
                loadManager.Dispatcher.Continue();
            }
            catch
            {
            }
        }

        private void configurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DrabeTix.Cluster.Gui.ConfigurationDialog dlg = new DrabeTix.Cluster.Gui.ConfigurationDialog ();
            // The dialog gets only the current URL string and does not share this form's proxy.
            dlg.Init(loadManagerUrl);
            dlg.ShowDialog();
        }

        private void shutdownLoadManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A failure, for example no service listening at the URL, is caught and discarded
            // without a message.
            try
            {
                // A fresh proxy from the current URL, so shutdown follows any address change made
                // through the dialog.
                IApplication loadManager = GetLoadManager();
                loadManager.Shutdown();
            }
            catch
            {
            }
        }

        private void aboutDrabeTixLoadManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The About dialog gets the form's caption and icon, so it matches the main window.
            InfoDialog dlg = new InfoDialog(this.Text, this.Icon);
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Each call returns a new proxy and does not store it in the loadManager field.
        /// </summary>
        private IApplication GetLoadManager()
        {
            IApplication loadManager = (IApplication)Activator.GetObject(typeof(IApplication), loadManagerUrl);
            return loadManager;
        }
    }
}

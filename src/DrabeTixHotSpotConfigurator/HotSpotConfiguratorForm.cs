using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// DrabeTixHotSpotConfigurator.exe, the program that the visual designer's "HotSpots..." command
    /// starts: the configuration control on the hot folder engine of a server, with its window
    /// position and column widths kept between runs.
    /// Usage: DrabeTixHotSpotConfigurator.exe [server (localhost)]
    /// </summary>
    public class HotSpotConfiguratorForm : Form
    {
        private const string ApplicationName = "DrabeTixHotSpotConfigurator";
        private readonly ConfigurationControl configurationControl = new ConfigurationControl();

        public HotSpotConfiguratorForm(string server)
        {
            Text = "HotSpots - " + server;
            ClientSize = new Size(800, 400);
            configurationControl.Dock = DockStyle.Fill;
            Controls.Add(configurationControl);
            configurationControl.Server = server;
            ErrorHandler.Error += showError;
        }

        /// <summary>
        /// The errors of the hot folders' controls, the engine's refusals among them, in a message box over this window.
        /// </summary>
        private void showError(object sender, ErrorHandler.ErrorEventArgs e)
        {
            MessageBox.Show(this, e.Error.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public ConfigurationControl ConfigurationControl
        {
            get { return configurationControl; }
        }

        protected override void OnLoad(EventArgs e)
        {
            int x, y;
            configurationControl.LoadConfig(ApplicationName, out x, out y);
            if (x > 0 || y > 0)
            {
                StartPosition = FormStartPosition.Manual;
                Location = new Point(x, y);
            }
            base.OnLoad(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            configurationControl.SaveConfig(ApplicationName, Location.X, Location.Y);
            ErrorHandler.Error -= showError;
            base.OnFormClosing(e);
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new HotSpotConfiguratorForm(args.Length > 0 ? args[0] : "localhost"));
        }
    }
}

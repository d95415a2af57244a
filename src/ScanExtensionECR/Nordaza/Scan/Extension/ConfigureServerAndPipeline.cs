using System.ServiceProcess;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using Nordaza.Clients.ConfigManager.Backends;
using Nordaza.Scan.Extension.ECR;
using Nordaza.Scan.Model;
using Nordaza.Scan.Security;
using ScanExtensionECR;

namespace Nordaza.Scan.Extension
{
    /// <summary>
    /// Adds two Tools menu commands, one for the server and pipeline configuration dialog and one
    /// for the login dialog.
    /// </summary>
    public class ConfigureServerAndPipeline : IScanExtension
    {
        #region Constructor/Destructor

        public ConfigureServerAndPipeline()
        {
        }

        #endregion

        #region Dependency Injection

        private IUserRights m_userRights;

        #endregion

        #region "IScanExtension Implementation"

        /// <summary>
        /// This Plugin doesn't implement anything that affects the application's main menu.
        /// </summary>
        public IGUICommand[] MainMenuCommands => null;

        /// <summary>
        /// Implement the Tools Menu Commands
        /// </summary>
        public IGUICommand[] ToolsMenuCommands
        {
            get
            {
                // The embedded icon is read again each time the property is read. If the resource
                // name no longer matches, the stream is null and this getter throws.
                var stream = this.GetType().Assembly.GetManifestResourceStream("ScanExtensionECR.app_transactional_content_processing.ico");
                var icoData = new byte[stream.Length];
                stream.Read(icoData, 0, (int) stream.Length);
                // Return all tool menu items the extension provide.
                return new IGUICommand[]
                       {
                           new SimpleGUICommand(             // -- ECR -----------------------
                                                "ECR.ConfigureServerAndPipeline",
                                                 StringTable.GetString("Livelink PDMS and Pipeline..."), 
                                                 StringTable.GetString("Configure Livelink PDMS server"), 
                                                 // Upon selection of the command, the delegate must be called.
                                                 new Nordaza.Scan.Extension.CommandDelegate(ShowDialog)),
                           new SimpleGUICommand(),
                           new SimpleGUICommand(             // -- ECR -----------------------
                                                "ECR.LoginToECR",
                                                 StringTable.GetString("Livelink PDMS Login..."), 
                                                 StringTable.GetString("Configure Livelink PDMS server and login policy"), 
                                                 icoData,
                                                 // Upon selection of the command, the delegate must be called.
                                                 new Nordaza.Scan.Extension.CommandDelegate(LoginToECRDialog))
                       };
            }
        }

        /// <summary>
        /// Initialize the Scan extension. This is done once after the application was started and provides a reference
        /// to itself so the Scan extension may interact with the main application on a high level.
        /// </summary>
        public void Initialize(IScanApplication application, IConfigNode rootNodeHklmHklm, IConfigNode rootNodeHkcuHklm, IConfigNode rootNodeHkcuHkcu, System.Windows.Forms.IWin32Window parent)
        {
            // A missing application still yields a rights object, so ConfigureECRForm always gets
            // one once Initialize has run. Before that, m_userRights is null.
            m_userRights = application != null ? application.UserRights : new UserRights();
            // The singleton receives the three configuration roots and the parent window. The
            // login command goes through the same instance.
            DmsServiceManager.Instance.Initialize(rootNodeHklmHklm, rootNodeHkcuHklm, rootNodeHkcuHkcu, parent);
        }

        /// <summary>
        /// Open up the ConfigureECRForm
        /// </summary>
        private void ShowDialog(System.Windows.Forms.IWin32Window parent)
        {
            // The parent argument is not used here, so the form is shown modally without an owner.
            var dialog = new ConfigureECRForm(m_userRights);
            dialog.ShowDialog();
        }

        /// <summary>
        /// The login command hands its parent window to the singleton.
        /// </summary>
        private void LoginToECRDialog(System.Windows.Forms.IWin32Window parent)
        {
            DmsServiceManager.Instance.DisplayLogin(parent);
        }

        /// <summary>
        /// No special cleanup required.
        /// </summary>
        public void Dispose() { }

        #endregion
    }
}

using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan;

namespace Nordaza.Scan.Extension.SAPExtension
{
    /// <summary>
    /// Adds SAP login and SAP incident reporting to SID Explorer.
    /// </summary>
    public class ScanExtentionSAP : IScanExtension
    {
        public ScanExtentionSAP()
        {
        }

        /// <summary>
        /// The methods returns new commands which have to be added
        /// to the main menu of SID Explorer.
        /// </summary>
        public IGUICommand[] MainMenuCommands
        {
            get
            {
                // Nothing is added to the main menu.
                return null;
            }
        }

        /// <summary>
        /// The methods returns new commands which have to be added
        /// to the tools menu of SID Explorer.
        /// </summary>
        public IGUICommand[] ToolsMenuCommands
        {
            get
            {
                // Both commands use the same identifier and differ only in their text and handler.
                return new IGUICommand[] {                
						new SimpleGUICommand(
                            "SAP.ScanExtentionSAP", 
							StringTable.GetString("SapLoginMenuTxt"),
							StringTable.GetString("SapLoginDescrTxt"),
							new CommandDelegate(ShowLoginDialog)),
                        new SimpleGUICommand(
                            "SAP.ScanExtentionSAP", 
							StringTable.GetString("SapIncidentManger"),
							StringTable.GetString("SapIncidentManger"),
							new CommandDelegate(ShowReportIncidentDialog))
                                    };
            }
        }
        

        /// <summary>
        /// Initializes the extension
        /// </summary>
        /// <param name="application">Reference to the main scan application.</param>
        /// <param name="rootNodeHklmHklm">A root node of the registry when the main
        /// Scan application stores its configuration in HKEY_LOCAL_MACHINE rather then
        /// HKEY_CURRENT_USER.</param>
        /// <param name="rootNodeHkcuHklm">A root node under  HKEY_CURRENT_USER which by default
        /// corresponds to HKEY_LOCAL_MACHINE but is empty after a first logon of users without spplied settings.</param>
        /// <param name="rootNodeHkcuHkcu">A root node under  HKEY_CURRENT_USER where user specific settings are stored.</param>
        /// <param name="parentWnd">A handle of the main window.</param>
        public void Initialize(IScanApplication application,
                    IConfigNode rootNodeHklmHklm,
                    IConfigNode rootNodeHkcuHklm,
                    IConfigNode rootNodeHkcuHkcu,
                    IWin32Window parentWnd
                    )
        {
            // Initialize has to run before either command, because both dialogs use the Config and
            // parent window stored on the SessionManager singleton.
            SessionManager.Instance.Config = new Config(rootNodeHklmHklm, rootNodeHkcuHklm, rootNodeHkcuHkcu);
            SessionManager.Instance.Parent = parentWnd;
        }


        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="parentWnd">The parent WND.</param>
        private void ShowLoginDialog(IWin32Window parentWnd)
        {
            SessionManager.Instance.DisplayLogin(parentWnd);
        }

        /// <summary>
        /// Shows the report incident dialog.
        /// </summary>
        /// <param name="parentWnd">The parent WND.</param>
        private void ShowReportIncidentDialog(IWin32Window parentWnd)
        {
            SessionManager.Instance.DisplayReportIncident(parentWnd);
        }

        #region IDisposable Members

        /// <summary>
        /// Callback method which is called before the Main Window and all 
        /// connected services are disconnected. Allow the plugin to do a
        /// cleanup whatever is necessary.
        /// </summary>
        public void Dispose()
        {
            // Disposes the shared SessionManager instance, so it should not be used after the host
            // shuts down the extension.
            SessionManager.Instance.Dispose();
        }

        #endregion
    }
}

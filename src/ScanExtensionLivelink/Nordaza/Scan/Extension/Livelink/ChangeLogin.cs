using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// The content server extension as the scan application loads it (ScanExtensionLivelink.dll):
    /// it reads which implementation (REST or LAPI) the installation uses, hands the session
    /// manager its configuration nodes (the login settings under
    /// Extensions\Nordaza.Scan.Extension.Livelink.ChangeLogin) and the main window, and offers the
    /// logon in the Tools menu.
    /// </summary>
    public class ChangeLogin : IScanExtension
    {
        public IGUICommand[] ToolsMenuCommands
        {
            get
            {
                return new IGUICommand[]
                {
                    new SimpleGUICommand("Livelink.ChangeLogin",
                        StringTable.GetString("Livelink Login..."),
                        StringTable.GetString("Log on to the content server"),
                        new CommandDelegate(ShowLogin))
                };
            }
        }

        public IGUICommand[] MainMenuCommands
        {
            get { return null; }
        }

        public void Initialize(IScanApplication application, IConfigNode rootNodeHklmHklm, IConfigNode rootNodeHkcuHklm, IConfigNode rootNodeHkcuHkcu, IWin32Window parent)
        {
            // The flag decides the session manager's implementation when the manager is created.
            SessionManager.UpdateRESTImplementationFlag();
            SessionManager manager = SessionManager.Instance;
            manager.ConfigNodeHklmHklm = rootNodeHklmHklm;
            manager.ConfigNodeHkcuHklm = rootNodeHkcuHklm;
            manager.ConfigNodeHkcuHkcu = rootNodeHkcuHkcu;
            manager.Parent = parent;
        }

        private void ShowLogin(IWin32Window parent)
        {
            Config config;
            SessionManager.Instance.DisplayLogin(out config, parent);
        }

        public void Dispose()
        {
        }
    }
}

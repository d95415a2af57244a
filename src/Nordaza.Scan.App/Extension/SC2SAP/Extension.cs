/*
 * Plugs the SC2SAP extension into the scan application. Initialize keeps the application, config
 * nodes and parent window, and publishes one node through the static ConfigNode. The Tools menu
 * gets a single command that opens the archiving dialog, which loads an ArchivingFromLeadingAppCfg
 * from that node and saves it back only when confirmed.
 */
using System;
using Nordaza.Clients;
using Nordaza.Clients.ConfigManager;
using Nordaza.Clients.CommonLibrary;


namespace Nordaza.Scan.Extension.SC2SAP
{
    public class Extension : Nordaza.Scan.Extension.IScanExtension, IDisposable
    {
        IScanApplication m_application;
        private Nordaza.Clients.ConfigManager.IConfigNode m_rootNodeHklm;
        private Nordaza.Clients.ConfigManager.IConfigNode m_rootNodeHkcu;
        private System.Windows.Forms.IWin32Window m_parent;
        private static Nordaza.Clients.ConfigManager.IConfigNode s_ConfigNode; 

        #region Constructors / Initializiers
        public Extension()
        {
        }
        #endregion

        #region IScanExtension Members (Plugin Interface Implementation)
        public Nordaza.Scan.Extension.IGUICommand[] MainMenuCommands
        {
            get
            {
                return null;
            }
        }

        public Nordaza.Scan.Extension.IGUICommand[] ToolsMenuCommands
        {
            get
            {
                // A new array and command object are built on every access; the command identifier
                // is LeadingApp.Configure and it invokes ShowConfigDialog.
                return new Nordaza.Scan.Extension.IGUICommand[] {
					new Nordaza.Scan.Extension.SimpleGUICommand("LeadingApp.Configure", Nordaza.Clients.CommonLibrary.StringTable.GetString("Archiving from Leading Application..."),
																							Nordaza.Clients.CommonLibrary.StringTable.GetString("Configure Archiving from Leading Application"),
																							new Nordaza.Scan.Extension.CommandDelegate(ShowConfigDialog))
				};
            }
        }

        public void Initialize(IScanApplication application, Nordaza.Clients.ConfigManager.IConfigNode rootNodeHklmHklm, Nordaza.Clients.ConfigManager.IConfigNode rootNodeHkcuHklm, Nordaza.Clients.ConfigManager.IConfigNode rootNodeHkcuHkcu, System.Windows.Forms.IWin32Window parent)
        {
            m_application = application;
            // The node kept as m_rootNodeHklm, and so also as the static ConfigNode, is the second
            // argument; the first node argument is not stored.
            m_rootNodeHklm = rootNodeHkcuHklm;
            m_rootNodeHkcu = rootNodeHkcuHkcu;
            // Static, so the last Initialize call decides what ConfigNode returns; before any call
            // it returns null.
            s_ConfigNode = m_rootNodeHklm;
            m_parent = parent;
        }

        public void ShowConfigDialog(System.Windows.Forms.IWin32Window parent)
        {
            // create the default data
            ArchivingFromLeadingAppCfg cfg = new ArchivingFromLeadingAppCfg();
            // Starting from a default object means any value missing from the node keeps its
            // default. MissingValueException is swallowed so a partly filled node still opens the
            // dialog.
            try
            {
                // read the config root node (HKLM) into a ArchivingFromLeadingAppCfg object
                ConfigNodeOperations.Transform(cfg, m_rootNodeHklm, false);
            }
            catch (MissingValueException)
            {
            }
            // The dialog receives cfg by reference and may replace the object; the node is written
            // only on OK, so cancelling leaves the stored settings untouched.
            FormArchivingFromLeadingApp formConfig = new FormArchivingFromLeadingApp(ref cfg);
            if (formConfig.ShowDialog(parent) == System.Windows.Forms.DialogResult.OK)
            {
                // write the data "back" into the config root node (HKLM)
                ConfigNodeOperations.Transform(m_rootNodeHklm, cfg);
            }
        }
        #endregion

        public static IConfigNode ConfigNode
        {
            get
            {
                return s_ConfigNode;
            }
        }

        #region IDisposable Members

        public void Dispose()
		{
		}
		#endregion
	}
}

/*
 * A COM-visible entry point opens an incident-report dialog. The caller sets the write-only
 * LogFilePath, RegistryPath and HelpID, then calls Show. Show reads the incident server settings
 * from HKLM under RegistryPath into an IncidentServerConfig. It passes them, with the log path and
 * help id, to a ReportIncident dialog, traces whether the user confirmed or cancelled, and
 * disposes the dialog. Any property not set before Show stays an empty string or 0.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Clients.Measures
{
    [ComVisible(true)]
    [Guid("08B324E3-90BF-4587-A985-4A2F6F98B46B")]
    public class IncidentManager : IIncidentManager
    {
        /// <summary>
        /// Stays 0 unless HelpID is set, and is passed to the dialog unchanged.
        /// </summary>
        private int m_helpID;
        private string m_logFilePath = string.Empty;
        /// <summary>
        /// Used as the HKLM subkey path, so an empty value points the config node at the HKLM root
        /// itself.
        /// </summary>
        private string m_registryRoot = string.Empty;

        public IncidentManager()
        {
        }

        public string LogFilePath
        {
            set { m_logFilePath = value; }
        }
        public string RegistryPath
        {
            set { m_registryRoot = value; }
        }

        public int HelpID
        {
            set { m_helpID = value; }
        }

        public void Show()
        {
            // A new config object is built and read on every Show, so registry changes made
            // between calls are seen.
            IncidentServerConfig config = new IncidentServerConfig(m_registryRoot);
            config.DeSerialize();

            ReportIncident incident = new ReportIncident(config, m_logFilePath, m_helpID);
            // ShowDialog blocks until the dialog closes, and any result other than OK is logged as
            // cancelled.
            if (incident.ShowDialog() == DialogResult.OK)
            {
                Trace.WriteLine("Report incident to SAP - OK", "6.LOGSEV");
            }
            else
            {
                Trace.WriteLine("Report incident to SAP - Cancelled", "6.LOGSEV");
            }

            // Runs only after the result has been read, because the dialog is no longer usable
            // once disposed.
            incident.Dispose();
        }
    }

    public class IncidentServerConfig
    {
        /// <summary>
        /// Opened once in the constructor and shared by Serialize and DeSerialize.
        /// </summary>
        IConfigNode m_rootNode;

        #region Configuration properties

        /// <summary>
        /// Empty until DeSerialize fills it or the setter assigns it.
        /// </summary>
        [ConfigNodeValue("IncidentServer")]
        private string m_IncidentServer = "";

        [ConfigNodeValue("PortNumber")]
        private string m_PortNumber = "";

        [ConfigNodeValue("Protocol")]
        private string m_Protocol = "";

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rootPath"></param>
        public IncidentServerConfig(string rootPath)
        {
            m_rootNode = new RegistryConfigNode(RegistryRoot.HKLM, rootPath);
        }

        public string IncidentServer
        {
            get { return m_IncidentServer; }
            set { m_IncidentServer = value; }
        }
        public string PortNumber
        {
            get { return m_PortNumber; }
            set { m_PortNumber = value; }
        }
        public string Protocol
        {
            get { return m_Protocol; }
            set { m_Protocol = value; }
        }

        public void Serialize()
        {
            // Serialize and DeSerialize call the same Transform helper with the node and this
            // object in swapped order.
            ConfigNodeOperations.Transform(m_rootNode, this);
        }

        public void DeSerialize()
        {
            ConfigNodeOperations.Transform(this, m_rootNode, false);
        }
    }
}

/*
 * Holds the SAP connection settings and the user name for the scan extension, loading them from
 * configuration nodes and saving them back. The three-node constructor loads settings at once
 * through Deserialize. Deserialize first reads the per-user copy of the machine settings and falls
 * back to the machine node if that read throws. The user name is read from its own per-user node.
 * Serialize writes the tagged settings to the per-user copy and the user name to the per-user
 * node, and IsFilled tells whether enough values are present for the chosen connection type.
 */
using System.Text;
using Nordaza.Clients.ConfigManager;
using System.Security;

namespace Nordaza.Scan.Extension.SAPExtension
{
    public class Config
    {
        /// <summary>
        /// Only the three-argument constructor sets these nodes; after the parameterless
        /// constructor they stay null, so both Serialize and Deserialize do nothing.
        /// </summary>
        private IConfigNode m_nodeHklmHklm;
        private IConfigNode m_nodeHkcuHklm;
        private IConfigNode m_nodeHkcuHkcu;

        #region Deserialized values

        /// <summary>
        /// Each field in this region carries a ConfigNodeValue name; the field tagged Server backs
        /// the ApplicationServer property.
        /// </summary>
        [ConfigNodeValue("Client")]
        private string m_Client = "";
        [ConfigNodeValue("Language")]
        private string m_Language = "";
        [ConfigNodeValue("ConnectionTypeTraditional")]
        private bool m_ConnectionTypeTraditional = true;
        [ConfigNodeValue("Server")]
        private string m_Server = "";
        [ConfigNodeValue("SystemNumber")]
        private string m_SystemNumber = "";
        [ConfigNodeValue("MessageServer")]
        private string m_MessageServer = "";
        [ConfigNodeValue("MessageService")]
        private string m_MessageService = "";
        [ConfigNodeValue("SystemID")]
        private string m_SystemID = "";
        [ConfigNodeValue("GroupName")]
        private string m_GroupName = "";
        [ConfigNodeValue("IncidentServer")]
        private string m_IncidentServer = "";
        [ConfigNodeValue("PortNumber")]
        private string m_PortNumber = "";
        [ConfigNodeValue("Protocol")]
        private string m_Protocol = "";

        #endregion

        public Config()
        {
        }

        public Config(IConfigNode nodeHklmHklm, IConfigNode nodeHkcuHklm, IConfigNode nodeHkcuHkcu)
        {
            m_nodeHklmHklm = nodeHklmHklm;
            m_nodeHkcuHklm = nodeHkcuHklm;
            m_nodeHkcuHkcu = nodeHkcuHkcu;
            Deserialize();
        }

        #region Properties

        /// <summary>
        /// User has no ConfigNodeValue tag; Serialize and Deserialize handle it with explicit
        /// SetString and GetString calls on the per-user node.
        /// </summary>
        private string m_User = "";

        public string User
        {
            get { return this.m_User; }
            set { this.m_User = value; }
        }
        /// <summary>
        /// Starts as an empty SecureString, so IsFilled stays false in traditional mode until a
        /// password is set; this class's own code never writes the password to a node.
        /// </summary>
        private System.Security.SecureString m_Password = new System.Security.SecureString();

        public System.Security.SecureString Password
        {
            get { return this.m_Password; }
            set { this.m_Password = value; }
        }

        public string Client
        {
            get { return this.m_Client; }
            set { this.m_Client = value; }
        }

        public string Language
        {
            get { return this.m_Language; }
            set { this.m_Language = value; }
        }

        public bool ConnectionTypeTraditional
        {
            get { return this.m_ConnectionTypeTraditional; }
            set { this.m_ConnectionTypeTraditional = value; }
        }

        public string ApplicationServer
        {
            get { return this.m_Server; }
            set { this.m_Server = value; }
        }

        public string SystemNumber
        {
            get { return this.m_SystemNumber; }
            set { this.m_SystemNumber = value; }
        }

        public string MessageServer
        {
            get { return this.m_MessageServer; }
            set { this.m_MessageServer = value; }
        }

        public string MessageService
        {
            get { return this.m_MessageService; }
            set { this.m_MessageService = value; }
        }

        public string SystemID
        {
            get { return this.m_SystemID; }
            set { this.m_SystemID = value; }
        }

        public string GroupName
        {
            get { return this.m_GroupName; }
            set { this.m_GroupName = value; }
        }

        public string IncidentServer
        {
            get { return this.m_IncidentServer; }
            set { this.m_IncidentServer = value; }
        }

        public string PortNumber
        {
            get { return this.m_PortNumber; }
            set { this.m_PortNumber = value; }
        }

        public string Protocol
        {
            get { return this.m_Protocol; }
            set { this.m_Protocol = value; }
        }

        public bool IsFilled
        {
            get
            {
                // Traditional mode needs the application server, user, a non-empty password,
                // client, language and system number. The other mode checks no credentials: it
                // needs the message server and group name plus either message service or system
                // ID, so an empty MessageService with SystemID set still gives true.
                if (ConnectionTypeTraditional)
                {
                    return ApplicationServer != string.Empty
                        && User != string.Empty
                        && Password.Length > 0
                        && Client != string.Empty
                        && Language != string.Empty
                        && SystemNumber != string.Empty;
                }
                else
                {
                    return MessageServer != string.Empty
                        && (MessageService != string.Empty
                        || SystemID != string.Empty)
                        && GroupName != string.Empty;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Persists settings to registry
        /// </summary>
        public void Serialize()
        {
            // Needs only the two per-user nodes; the machine node is never written.
            if (m_nodeHkcuHklm != null && m_nodeHkcuHkcu != null)
            {
                ConfigNodeOperations.Transform(m_nodeHkcuHklm, this);
                m_nodeHkcuHkcu.SetString("User", m_User);
            }
        }

        /// <summary>
        /// Load settings from registry
        /// </summary>
        public void Deserialize()
        {
            // All three nodes must be present, otherwise loading is skipped and the field defaults
            // stay in place.
            if (m_nodeHklmHklm != null && m_nodeHkcuHklm != null && m_nodeHkcuHkcu != null)
            {
                try
                {
                    ConfigNodeOperations.Transform(this, m_nodeHkcuHklm, true);
                }
                catch
                {
                    // Runs only when reading the per-user copy throws; an exception from this
                    // second read is not caught and leaves Deserialize, and with it the
                    // constructor.
                    ConfigNodeOperations.Transform(this, m_nodeHklmHklm, false);
                }
                try
                {
                    // A failed read of User is ignored and leaves m_User unchanged, which is an
                    // empty string when this runs from the constructor.
                    m_User = m_nodeHkcuHkcu.GetString("User");
                }
                catch
                {
                }
            }
        }

        #endregion
    }
}

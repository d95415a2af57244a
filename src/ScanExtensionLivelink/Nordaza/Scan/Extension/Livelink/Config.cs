using System.Security;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// The content server login settings of the Livelink extension, kept in the extension's three
	/// configuration nodes: the machine settings (read when the user's copy is missing), the
	/// user's copy of them (read and written), and the user's own node for the user name.
	/// The passwords are never stored, so they are asked for at each logon.
	/// </summary>
	public class Config
	{
		private IConfigNode m_nodeHklmHklm;
		private IConfigNode m_nodeHkcuHklm;
		private IConfigNode m_nodeHkcuHkcu;

		#region Deserialized values

		[ConfigNodeValue("Server")]
		private string m_Server = "";
		[ConfigNodeValue("Port")]
		private int m_Port = 2099;
		[ConfigNodeValue("Url")]
		private string m_Url = "";
		[ConfigNodeValue("Domain")]
		private string m_Domain = "";
		[ConfigNodeValue("ConnectionType")]
		private ConnectionType m_ConnectionType = ConnectionType.Url;
		[ConfigNodeValue("UseWindowsCredentials")]
		private bool m_UseWindowsCredentials = false;
		[ConfigNodeValue("DomainUsernameFormat")]
		private bool m_DomainUsernameFormat = false;
		[ConfigNodeValue("Https")]
		private bool m_Https = false;
		[ConfigNodeValue("CheckCert")]
		private bool m_CheckCert = false;
		[ConfigNodeValue("CertFolder")]
		private string m_CertFolder = "";
		[ConfigNodeValue("HttpUser")]
		private string m_HttpUser = "";
		[ConfigNodeValue("BpmWSUrl")]
		private string m_BpmWSUrl = "";
		[ConfigNodeValue("BpmClientele")]
		private string m_BpmClientele = "";
		[ConfigNodeValue("BpmDomain")]
		private string m_BpmDomain = "";
		[ConfigNodeValue("BpmServer")]
		private string m_BpmServer = "";
		[ConfigNodeValue("BpmSecure")]
		private bool m_BpmSecure = false;
		[ConfigNodeValue("RMAWSUrl")]
		private string m_RMAWSUrl = "";
		[ConfigNodeValue("RMRWSUrl")]
		private string m_RMRWSUrl = "";
		[ConfigNodeValue("UseRMService")]
		private bool m_UseRMService = false;
		[ConfigNodeValue("TwoFactorAuthentication")]
		private bool m_TwoFactorAuthentication = false;

		#endregion

		private string m_User = "";
		private SecureString m_Password = new SecureString();
		private SecureString m_HttpPassword = new SecureString();

		public Config(IConfigNode nodeHklmHklm, IConfigNode nodeHkcuHklm, IConfigNode nodeHkcuHkcu)
		{
			m_nodeHklmHklm = nodeHklmHklm;
			m_nodeHkcuHklm = nodeHkcuHklm;
			m_nodeHkcuHkcu = nodeHkcuHkcu;
			Deserialize();
		}

		#region Properties

		public string Server { get { return m_Server; } set { m_Server = value; } }
		public int Port { get { return m_Port; } set { m_Port = value; } }
		public string Url { get { return m_Url; } set { m_Url = value; } }
		public string User { get { return m_User; } set { m_User = value; } }
		public SecureString Password { get { return m_Password; } set { m_Password = value; } }
		public string Domain { get { return m_Domain; } set { m_Domain = value; } }
		public ConnectionType ConnectionType { get { return m_ConnectionType; } set { m_ConnectionType = value; } }
		public bool UseWindowsCredentials { get { return m_UseWindowsCredentials; } set { m_UseWindowsCredentials = value; } }
		public bool DomainUsernameFormat { get { return m_DomainUsernameFormat; } set { m_DomainUsernameFormat = value; } }
		public bool Https { get { return m_Https; } set { m_Https = value; } }
		public bool CheckCert { get { return m_CheckCert; } set { m_CheckCert = value; } }
		public string CertFolder { get { return m_CertFolder; } set { m_CertFolder = value; } }
		public string HttpUser { get { return m_HttpUser; } set { m_HttpUser = value; } }
		public SecureString HttpPassword { get { return m_HttpPassword; } set { m_HttpPassword = value; } }
		public string BpmWSUrl { get { return m_BpmWSUrl; } set { m_BpmWSUrl = value; } }
		public string BpmClientele { get { return m_BpmClientele; } set { m_BpmClientele = value; } }
		public string BpmDomain { get { return m_BpmDomain; } set { m_BpmDomain = value; } }
		public string BpmServer { get { return m_BpmServer; } set { m_BpmServer = value; } }
		public bool BpmSecure { get { return m_BpmSecure; } set { m_BpmSecure = value; } }
		public string RMAWSUrl { get { return m_RMAWSUrl; } set { m_RMAWSUrl = value; } }
		public string RMRWSUrl { get { return m_RMRWSUrl; } set { m_RMRWSUrl = value; } }
		public bool UseRMService { get { return m_UseRMService; } set { m_UseRMService = value; } }
		public bool TwoFactorAuthentication { get { return m_TwoFactorAuthentication; } set { m_TwoFactorAuthentication = value; } }

		/// <summary>
		/// True when a logon can be tried without the dialog: the server (the url, or host and
		/// port for a direct connection) is set, and so are user and password unless the Windows
		/// credentials are used.
		/// </summary>
		public bool IsFilled
		{
			get
			{
				bool server = m_ConnectionType == ConnectionType.Url
					? !string.IsNullOrEmpty(m_Url)
					: !string.IsNullOrEmpty(m_Server) && m_Port > 0;
				return server && (m_UseWindowsCredentials
					|| (!string.IsNullOrEmpty(m_User) && m_Password != null && m_Password.Length > 0));
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Writes the settings into the user's nodes.
		/// </summary>
		public void Serialize()
		{
			if (m_nodeHkcuHklm != null && m_nodeHkcuHkcu != null)
			{
				ConfigNodeOperations.Transform(m_nodeHkcuHklm, this);
				m_nodeHkcuHkcu.SetString("User", m_User);
			}
		}

		/// <summary>
		/// Reads the user's copy of the settings, or the machine settings when the user has none.
		/// </summary>
		public void Deserialize()
		{
			if (m_nodeHklmHklm != null && m_nodeHkcuHklm != null && m_nodeHkcuHkcu != null)
			{
				try
				{
					ConfigNodeOperations.Transform(this, m_nodeHkcuHklm, true);
				}
				catch
				{
					ConfigNodeOperations.Transform(this, m_nodeHklmHklm, false);
				}
				try
				{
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

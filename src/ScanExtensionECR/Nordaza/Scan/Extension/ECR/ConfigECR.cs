using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.Extension.ECR
{
	/// <summary>
	/// Represents a configuration node read from the Windows registry.
	/// </summary>
	public class ConfigECR
	{
		/// <summary>
		/// This value is used whenever the stored port is 0, which includes unparsable dialog
		/// input.
		/// </summary>
		public const int defaultPort = 8080;

		private IConfigNode m_nodeHklmHklm;
		private IConfigNode m_nodeHkcuHklm;
		private IConfigNode m_nodeHkcuHkcu;

		/// <summary>
		/// Username has no ConfigNodeValue attribute, so Transform skips it. It is stored on its
		/// own in the HKCU/HKCU node.
		/// </summary>
		private string m_username = ""; // scan_machine_user
		/// <summary>
		/// Neither Serialize nor Deserialize touches this field. It only lives in memory.
		/// </summary>
		private string m_passwd = ""; // OBSOLETE - do NOT persist in the registry
		[ConfigNodeValue("Domain")]
		private string m_domain = ""; // scan_user_domain
		[ConfigNodeValue("Server")]
		private string m_server = ""; // ecr_server
		[ConfigNodeValue("Port")]
		private int m_port = ECR.ConfigECR.defaultPort; // ecr_port
		[ConfigNodeValue("Protocol")]
		private string m_protocol = "http"; // ecr_protocol

		/// <summary>
		/// Default Constructor for use with ConfigNodeOperations.Transform
		/// </summary>
		public ConfigECR() {}

		/// <summary>
		/// Constructor for use with IConfigNodes
		/// </summary>
		public ConfigECR(IConfigNode nodeHklmHklm, IConfigNode nodeHkcuHklm, IConfigNode nodeHkcuHkcu)
		{
			m_nodeHklmHklm = nodeHklmHklm;
			m_nodeHkcuHklm = nodeHkcuHklm;
			m_nodeHkcuHkcu = nodeHkcuHkcu;
			Deserialize();
		}
  
		// Gettters and Setters for all members.
		public string Username
		{
			get { return m_username; }
			set { m_username = value; }
		}

		// OBSOLETE - do NOT persist in registry - this exists only for migration purposes
		public string Password
		{
			get { return m_passwd; }
			set { m_passwd = value; }
		}

		public string Domain
		{
			get { return m_domain; }
			set { m_domain = value; }
		}
		public string Server
		{
			get { return m_server; }
			set { m_server = value; }
		}			
		public int Port
		{
			// Zero means unset. For example, a stored 0 reads back as 8080.
			get { return m_port != 0 ? m_port : ConfigECR.defaultPort; }
			set { m_port = value; }
		}
		public string Protocol
		{
			get { return m_protocol; }
			set { m_protocol = value; }
		}

		public IConfigNode ConfigHklmHklmNode
		{
			set { m_nodeHklmHklm = value; }
		}

		public IConfigNode ConfigHkcuHklmNode
		{
			set { m_nodeHkcuHklm = value; }
		}

		public IConfigNode ConfigHkcuHkcuNode
		{
			set { m_nodeHkcuHkcu = value; }
		}

		public void Serialize()
		{
			// Writing needs only the two HKCU nodes. If either is missing, nothing is saved and no
			// error is raised.
			if (m_nodeHkcuHklm == null || m_nodeHkcuHkcu == null)
				return;

            // we persist the settings for all users on the machine here
			ConfigNodeOperations.Transform(m_nodeHkcuHklm, this);
			m_nodeHkcuHkcu.SetString("Username", m_username);
		}

		public void Deserialize()
		{
			// All three nodes are required. Otherwise every field keeps its default.
			if (m_nodeHklmHklm == null ||m_nodeHkcuHklm == null || m_nodeHkcuHkcu == null)
				return;

			try
			{
				// load settings applicable for a particular user
				ConfigNodeOperations.Transform(this, m_nodeHkcuHklm, true);
			}
			catch
			{
				// load default values should the user's settings fail to load
				ConfigNodeOperations.Transform(this, m_nodeHklmHklm, false);
			}

			// A missing or unreadable Username value leaves the current one, which is empty by
			// default.
			try
			{
				// load machine user from the user node - this is provided to allow
				// anonymous web users to access the DMS while still keeping track of
				// who is using the system
				m_username = m_nodeHkcuHkcu.GetString("Username");
			}
			catch {}
		}

		public bool IsFilled
		{
			// Port and protocol are not checked. The password is never loaded, so this is false
			// until Password is set.
			get { return (m_domain != "" && m_server != "" && m_username != "" && m_passwd != ""); }
		}
	}
}

using System;
using DrabeTix.Runtime.HotFolders;
using System.Security.Cryptography;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.HotFolders.Connectors.FTP
{
	/// <summary>
	/// Enthlt alle Konfigurationsinformationen des FTP Connectors.
	/// </summary>
	[Serializable()]
	public class FtpConnectorConfigurations : IConnectorConfiguration
	{
		/// <summary>
		/// Must equal the Guid in FtpConnector.
		/// </summary>
		private readonly Guid connectorGuid = new Guid("{91085068-5946-438a-B26C-5418E8D5C454}");
		private Guid instanceGuid;
		private string siteMap;
        private ConnectorSchedule schedule = new ConnectorSchedule();
		private bool enabled;
		private string hostName;
		private string userName;
		/// <summary>
		/// Holds the encrypted form. Set it through SetEncryptedPassword and read it through
		/// GetDecryptedPassword. The Password property passes the stored string through unchanged.
		/// </summary>
		private string password;
		private string folder;
        /// <summary>
        /// Defaults for a new configuration are the FtpClient default port and UTF-8, so the panel
        /// opens with the Unicode option.
        /// </summary>
        private int serverPort = FtpClient.DEFAULT_SERVER_PORT;
		private bool secure;
		private int serverEncodingCodePage = System.Text.Encoding.UTF8.CodePage;
		private string instanceName;
		private string tag;
		#region IConnectorConfiguration Members

		/// <summary>
		/// Gets the unique id of the connector.
		/// </summary>
		public Guid ConnectorGuid
		{
			get { return connectorGuid; }
		}

		/// <summary>
		/// Gets or sets the unique id of the instance.
		/// </summary>
		public Guid InstanceGuid
		{
			get
			{
				return instanceGuid;
			}
			set
			{
				instanceGuid = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the instance as displayed in the GUI.
		/// </summary>
		public string InstanceName
		{
			get
			{
				return instanceName;
			}
			set
			{
				instanceName = value;
			}
		}

		public string Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		/// <summary>
		/// Gets the name of physical location represented by this configuration.
		/// </summary>
		public string LocationName
		{
			get
			{
				string name = "{0}@{1}:{2}";
				// For example, user "scan", host "srv" and port 2121 give "scan@srv:2121". The
				// password is never part of it.
				name = string.Format(name, this.userName, this.hostName, this.serverPort);
				return name;
			}
		}

		/// <summary>
		/// Gets or sets the full path of the sitmap to process documents retrieved from the
		/// set location with.
		/// </summary>
		public string SiteMap
		{
			get { return siteMap; }
			set { siteMap = value; }
		}

		/// <summary>
		/// Gets or sets the schedule of when to look for documents with the connector.
		/// </summary>
		public ConnectorSchedule Schedule
		{
			get { return schedule; }
			set { schedule = value; }
		}

		/// <summary>
		/// Gets or sets if the connector should look for documents regularly or only
		/// if triggered manually.
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		#endregion

		/// <summary>
		/// The name of the FTP server.
		/// </summary>
		public string HostName
		{
			get { return hostName; }
			set { hostName = value; }
		}
		
		/// <summary>
		/// The user name to use to log in at the FTP server.
		/// </summary>
		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}
		
		/// <summary>
		/// The password to use to log in at the FTP server.
		/// </summary>
		public string Password
		{
			get { return password; }
			set { password = value; }
		}
	
		/// <summary>
		/// The folder on the remote server used to retrieve the documents.
		/// </summary>
		public string Folder
		{
			get { return folder; }
			set { folder = value; }
		}
		
		/// <summary>
		/// Gets or sets the server port for FTP.
		/// </summary>
		public int ServerPort
		{
			get { return serverPort; }
			set { serverPort = value; }
		}
		
		/// <summary>
		/// Gets or sets if Transport Layer Security (TLS) should be enabled.
		/// </summary>
		public bool Secure
		{
			get { return secure; }
			set { secure = value; }
		}

		/// <summary>
		/// The encoding to use to decode messages sent by the FTP server.
		/// </summary>
		public int ServerEncodingCodePage
		{
			get { return serverEncodingCodePage; }
			set { serverEncodingCodePage = value; }
		}
		
		public FtpConnectorConfigurations()
		{
		}
		
		/// <summary>
		/// Sets the instance id, as GetEmptyConfiguration does. The parameterless constructor
		/// leaves it unset.
		/// </summary>
		public FtpConnectorConfigurations(Guid instanceGuid)
		{
			this.instanceGuid = instanceGuid;
		}
		
        /// <summary>
        /// A null or empty stored value yields "". So does one that fails to decrypt, which then
        /// reads as no password instead of throwing.
        /// </summary>
        internal string GetDecryptedPassword()
        {
			string returnValue = "";
			if (!string.IsNullOrEmpty(this.password))
			{
				try
				{
					returnValue = Cryptography.Decrypt(this.password);
				}
				catch
				{
					returnValue = "";
				}
			}
			return returnValue;
        }

        internal void SetEncryptedPassword(string pw)
        {
            // Null or empty input is stored as "" without encrypting. GetDecryptedPassword then
            // returns "" for it, so an empty password round-trips.
            this.password = string.IsNullOrEmpty(pw) ? "" : Cryptography.Encrypt(pw);
        }
	}
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

using CaptureEngines.TiffText;

using DrabeTix.ApplicationEnvironment;
using DrabeTix.Diagnostics.Tracing;
using System.Xml.Serialization;

namespace DrabeTix.Runtime.HotFolders.Connectors.Mail
{
	[Serializable]
	public class MailConnectorConfiguration : IConnectorConfiguration
	{
		#region Private members

		
		/// <summary>
		/// Must equal MailConnector's GUID; it is what ties this configuration to the connector.
		/// </summary>
		private readonly Guid connectorGuid = new Guid("{0DE91949-2270-401d-95C7-CEEEA66BA1A3}");
		/// <summary>
		/// Each new configuration gets a fresh instance id unless one is set, for example on
		/// deserialization.
		/// </summary>
		private Guid instanceGuid = Guid.NewGuid();
		private string instanceName = string.Empty;
		private string tag = string.Empty;
		private string siteMap = string.Empty;
		private ConnectorSchedule schedule = new ConnectorSchedule();
		
		private bool enabled = false;
		private MailserverType mailserverType = MailserverType.Pop3;
		private string hostname = string.Empty;
		/// <summary>
		/// Port 110 fits the default POP type; it is not changed when MailserverType changes.
		/// </summary>
		private int port = 110;
		private string username = string.Empty;
		/// <summary>
		/// Holds the encrypted form; use SetEncryptedPassword and GetDecryptedPassword instead of
		/// writing plain text here.
		/// </summary>
		private string password = string.Empty;
		private string inboxFolderName = "INBOX";
		/// <summary>
		/// Only passed to the IMAP provider; POP ignores the folder names.
		/// </summary>
		private string deletedFolderName = "Deleted Items";
		private MailDeleteMode deleteMode = MailDeleteMode.MoveToFolder;
		private bool secureConnectionuseSecure = false;
		private bool useImplicitSecurity = false;
		private bool addBodyAsTif = true;
		private bool addHeaderAsTif = true;
		private TiffFormat tifFormat = TiffFormat.DinA4_Portrait;
		private int fontSize = 8;
		/// <summary>
		/// When true, each image attachment becomes its own Unknown document; when false it is
		/// added as a root source.
		/// </summary>
		private bool noUnknownDocuments = true;
		private bool treatLinkedResourcesAsAttachments = false;
		private bool enableCommunicationLog = false;
		private bool checkCertificate = true;
		private bool saveOriginalMailEnabled = false;
		private MailSaveFormat originalMailSaveFormat = MailSaveFormat.EML;
		private bool useRefImages = false;
		private string refImagesWorkingDirectory = string.Empty;
		private OAuthConfiguration oAuthConfig = new OAuthConfiguration();

		#endregion

		#region IConnectorConfiguration Members

		/// <summary>
		/// Gets the connector GUID.
		/// </summary>
		/// <value>The connector GUID.</value>
		public Guid ConnectorGuid
		{
			get
			{
				return connectorGuid;
			}
		}

		public Guid InstanceGuid
		{
			get { return instanceGuid; }
			set { instanceGuid = value; }
		}

		/// <summary>
		/// Gets or sets the name of the plugin instance.
		/// </summary>
		/// <value>The name of the plugin instance.</value>
		public string InstanceName
		{
			get { return instanceName; }
			set { instanceName = value; }
		}

		/// <summary>
		/// Gets or sets the tag text of the plugin instance.
		/// </summary>
		/// <remarks>
		/// User can specify any text that is attached to the configurated connection.
		/// This allows to give some overview informations on the configured input connections.
		/// </remarks>
		/// <value>The tag.</value>
		public string Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		/// <summary>
		/// Gets the folder location.
		/// </summary>
		/// <value>The folder location.</value>
		public string LocationName
		{
			get
			{
				// Built as username@hostname; gives "@" when both are empty.
				return username + "@" + hostname;
			}
		}

		/// <summary>
		/// Gets or sets the site map filename which should be applied to all documents.
		/// </summary>
		public string SiteMap
		{
			get { return siteMap; }
			set { siteMap = value; }
		}

		/// <summary>
		/// Gets or sets the schedule for this connector.
		/// </summary>
		public ConnectorSchedule Schedule
		{
			get { return schedule; }
			set { schedule = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this connector is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
		#endregion

		/// <summary>
		/// Gets or sets the type of the mailserver.
		/// </summary>
		/// <value>The type of the mailserver.</value>
		public MailserverType MailserverType
		{
			get { return mailserverType; }
			set { mailserverType = value; }
		}

		/// <summary>
		/// Gets or sets the hostname or IP address of the mailserver.
		/// </summary>
		/// <value>The host.</value>
		public string Hostname
		{
			get { return hostname; }
			set { hostname = value; }
		}

		/// <summary>
		/// Gets or sets the port number (default 110).
		/// </summary>
		/// <value>The port number.</value>
		public int Port
		{
			get { return port; }
			set { port = value; }
		}

		/// <summary>
		/// Gets or sets the username.
		/// </summary>
		/// <value>The username.</value>
		public string Username
		{
			get { return username; }
			set { username = value; }
		}

		/// <summary>
		/// Gets or sets the password.
		/// </summary>
		/// <value>The password.</value>
		public string Password
		{
			get { return password; }
			set { password = value; }
		}

		/// <summary>
		/// Gets or sets the folder name of the inbox.
		/// </summary>
		/// <value>The name of the inbox folder.</value>
		public string InboxFolderName
		{
			get { return inboxFolderName; }
			set { inboxFolderName = value; }
		}

		/// <summary>
		/// Gets or sets the folder name where deleted messages are moved/copied to.
		/// </summary>
		/// <value>The name of the deleted folder.</value>
		public string DeletedFolderName
		{
			get { return deletedFolderName; }
			set { deletedFolderName = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the connection should use implicite security
		/// </summary>
		/// <value><c>true</c> if [use implicit security]; otherwise, <c>false</c>.</value>
		public bool UseImplicitSecurity
		{
			get { return useImplicitSecurity; }
			set { useImplicitSecurity = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the connection should be established using secure connection.
		/// </summary>
		/// <value><c>true</c> if [use secure connection]; otherwise, <c>false</c>.</value>
		public bool UseSecureConnection
		{
			get { return secureConnectionuseSecure; }
			set { secureConnectionuseSecure = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the certificate should be check when using secure connection.
		/// </summary>
		/// <value><c>true</c> if certificate should be check; otherwise, <c>false</c>.</value>
		public bool CheckCertificate
		{
			get { return checkCertificate; }
			set { checkCertificate = value; }
		}

		/// <summary>
		/// Gets or sets the delete mode.
		/// </summary>
		/// <value>The delete mode.</value>
		public MailDeleteMode DeleteMode
		{
			get { return deleteMode; }
			set { deleteMode = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the email body should be added as tiff page.
		/// </summary>
		/// <value><c>true</c> if [add body as tif]; otherwise, <c>false</c>.</value>
		public bool AddBodyAsTif
		{
			get { return addBodyAsTif; }
			set { addBodyAsTif = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the email header should be add as tiff page.
		/// </summary>
		/// <value><c>true</c> if [add header as tif]; otherwise, <c>false</c>.</value>
		public bool AddHeaderAsTif
		{
			get { return addHeaderAsTif; }
			set { addHeaderAsTif = value; }
		}

		/// <summary>
		/// Gets or sets the Tiff format.
		/// </summary>
		/// <value>The tif format.</value>
		public TiffFormat TifFormat
		{
			get { return tifFormat; }
			set { tifFormat = value; }
		}

		/// <summary>
		/// Gets or sets the font size for text rendering.
		/// </summary>
		/// <value>The size of the font.</value>
		public int FontSize
		{
			get { return fontSize; }
			set { fontSize = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether each attachment should be created as
		/// additionall unknown document.
		/// </summary>
		/// <value><c>true</c> if [no unknown documents]; otherwise, <c>false</c>.</value>
		public bool NoUnknownDocuments
		{
			get { return noUnknownDocuments; }
			set { noUnknownDocuments = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether linked resources should
		/// be handled as regular attachments.
		/// </summary>
		/// <value><c>true</c> if [treat linked resources as attachments]; otherwise, <c>false</c>.</value>
		public bool TreatLinkedResourcesAsAttachments
		{
			get { return treatLinkedResourcesAsAttachments; }
			set { treatLinkedResourcesAsAttachments = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the communication log should be recorded.
		/// </summary>
		/// <value><c>true</c> if [enable communication log]; otherwise, <c>false</c>.</value>
		public bool EnableCommunicationLog
		{
			get { return enableCommunicationLog; }
			set { enableCommunicationLog = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the original email should be saved as source of
		/// the dokument.
		/// </summary>
		/// <value>
		///   <c>true</c> if [save original email]; otherwise, <c>false</c>.
		/// </value>
		public bool SaveOriginalMailEnabled
		{
			get { return saveOriginalMailEnabled;  }
			set { saveOriginalMailEnabled = value; }
		}

		/// <summary>
		/// Gets or sets the format of the original mail to save as document source.
		/// </summary>
		/// <value>
		/// The mail format
		/// </value>
		public MailSaveFormat OriginalMailSaveFormat
		{
			get { return originalMailSaveFormat; }
			set { originalMailSaveFormat = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether OAuth is used.
		/// </summary>
		/// <value><c>true</c> if oauth shoulsd be used; otherwise, <c>false</c>.</value>
		public bool UseOAuth
		{
			get { return oAuthConfig.UseOAuth; }
			set { oAuthConfig.UseOAuth = value; }
		}

		public string AuthorityUrl
		{
			get { return oAuthConfig.AuthorityUrl; }
			set { oAuthConfig.AuthorityUrl = value; }
		}

		public string OAuthClientId
		{
			get { return oAuthConfig.OAuthClientId; }
			set { oAuthConfig.OAuthClientId = value; }
		}

		/// <summary>
		/// Gets a value indicating whether referenced images are used on file copy instead of embedding to DataPool xml file.
		/// </summary>
		/// <value><c>true</c> if embedded images should be replaced by referenced images; otherwise, <c>false</c>.</value>
		[XmlIgnore]
		public bool UseRefImages
		{
			get { return useRefImages; } 
			set { useRefImages = value; }
		}


		/// <summary>
		/// Gets or sets virtual folder name (Windows or UNC) where rreferenced images should be copied instead
		/// of embedding to DataPool xml file before job is executed.
		/// This may be null or empty when embedded images are used.
		/// </summary>
		/// <value>Extended extract virtual path (Windows or UNC folder name).</value>
		[XmlIgnore]
		public string RefImagesWorkingDirectory
		{
			get { return refImagesWorkingDirectory; }
			set { refImagesWorkingDirectory = value; }
		}

		/// <summary>
		/// Gets or sets the OAuth configuration.
		/// </summary>
		/// <value>The OAuth configuration.</value>
		public OAuthConfiguration OAuthConfig
		{
			get { return oAuthConfig; }
			set { oAuthConfig = value; }
		}
		#region Private methods

		/// <summary>
		/// Gets the mail provider using current configuration.
		/// </summary>
		/// <returns></returns>
		public IMailProvider GetMailProvider()
		{
			IMailProvider mailProvider;
			// Every type other than Pop gets the IMAP provider.
			if (this.MailserverType == MailserverType.Pop3)
			{
				// The log file name is built even when logging is off, so InstanceName must be set
				// or this throws.
				mailProvider = new Pop3Provider(enableCommunicationLog, GetCommunicationLogFullFileName());
			}
			else
			{
				mailProvider = new ImapProvider(inboxFolderName, deletedFolderName, enableCommunicationLog, GetCommunicationLogFullFileName());
			}
			return mailProvider;

		}

		/// <summary>
		/// Gets the communication log full file name.
		/// </summary>
		/// <returns></returns>
		public string GetCommunicationLogFullFileName()
		{
			string directory = SpecialFolders.GetTempPath();
			return Path.Combine(directory, GetCommunicationLogFileName());
		}

		/// <summary>
		/// Gets the name of the communication log file.
		/// </summary>
		/// <returns>The log file name</returns>
		private string GetCommunicationLogFileName()
		{
			// An empty instance name would leave the file name without its instance part, so it is
			// rejected.
			if (string.IsNullOrEmpty(instanceName))
				throw new ArgumentNullException("InstanceName");
			if (connectorGuid == null)
				throw new ArgumentNullException("ConnectorGUID");
	
			// Argument order differs from placement: {1} date, {0} instance, {3} process id, {2}
			// GUID, e.g. "MailCommunication-20240101-Inbox-4242-<guid>.log". The date changes the
			// file daily and the process id keeps processes apart.
			return string.Format("MailCommunication-{1:yyyyMMdd}-{0}-{3}-{2}.log",
					CleanFileName(instanceName),
					DateTime.Now,
					connectorGuid.ToString(),
					Process.GetCurrentProcess().Id.ToString());
		}

		/// <summary>
		/// Cleans the name of the file.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <returns></returns>
		private static string CleanFileName(string fileName)
		{
			// Removes every character not allowed in file names, so "a/b:c" gives "abc".
			return Path.GetInvalidFileNameChars().Aggregate(fileName, (current, c) => current.Replace(c.ToString(), string.Empty));
		}

		/// <summary>
		/// Gets the decrypted password.
		/// </summary>
		/// <returns></returns>
		internal string GetDecryptedPassword()
		{
			// decrypt the password used for configuration save and update
			string pw = "";
			if (!String.IsNullOrEmpty(this.password))
			{
				try
				{
					// If decryption fails the password is treated as empty and no exception leaves
					// this method.
					pw = Cryptography.Decrypt(this.password);
				}
				catch
				{
					pw = "";
				}
			}
			return pw;
		}

		/// <summary>
		/// Sets the encrypted password.
		/// </summary>
		/// <param name="pw">The pw.</param>
		internal void SetEncryptedPassword(string pw)
		{
			// encrypt the password used for configuration save and update
			this.password = String.IsNullOrEmpty(pw) ? "" : Cryptography.Encrypt(pw);
		}
		#endregion
	}
}

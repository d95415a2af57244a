/*
 * Serves a hot folder from a remote FTP directory. Every document operation opens its own
 * FtpClient through CreateFtpClient, which logs in and changes into the configured folder. The
 * operation then lists, downloads or deletes, and closes the client. The configuration comes from
 * a constructor or SetConfiguration, and each operation throws InvalidOperationException while it
 * is null. GetDocument downloads into a temporary file, reads its bytes and wraps them in a
 * ConnectorDocument. How that document's name and metadata are built depends on a compatibility
 * value read from the sitemap.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Text;
using DrabeTix.Runtime.HotFolders;
using DrabeTix.Runtime.HotFolders.Connectors.FTP.Properties;
using DrabeTix.Runtime.HotFolders.Helper;
using DrabeTix.Diagnostics.Tracing;
using System.Security.Cryptography;


namespace DrabeTix.Runtime.HotFolders.Connectors.FTP
{
    public class FtpConnector : IConnector
    {
        private FtpConnectorConfigurations config;
        private readonly string displayName = Resources.FTPDisplayName;
        private readonly Type configurationControlType = typeof(FtpConfigurationControl);
        /// <summary>
        /// Same literal as connectorGuid in FtpConnectorConfigurations, so connector and
        /// configuration report the same type id.
        /// </summary>
        private readonly Guid guid = new Guid("{91085068-5946-438a-B26C-5418E8D5C454}");

        public FtpConnector()
        {
            this.config = new FtpConnectorConfigurations();
        }

        public FtpConnector(FtpConnectorConfigurations config)
        {
            this.SetConfiguration(config);
        }

        public string DisplayName
        {
            get
            {
                return displayName;
            }
        }

        public Type ConfigurationControlType
        {
            get
            {
                return configurationControlType;
            }
        }

        public Guid Guid
        {
            get
            {
                return guid;
            }
        }

        public bool NewInstanceEnabled
        {
            get 
            {
                return true;
            }
        }

		/// <summary>
		/// Gets if thwe connector requires information from the finished job.
		/// </summary>
		public bool NeedFinishedInformations 
		{
			get
			{
				return false;
			}
    }

    /// <summary>
    /// The cast throws InvalidCastException for any other configuration type. A null argument
    /// leaves config null, which makes the document methods throw.
    /// </summary>
    public void SetConfiguration(IConnectorConfiguration configuration)
    {
        config = (FtpConnectorConfigurations)configuration;
    }

    /// <summary>
    /// Checks run in order and the first failure throws. The sitemap must exist as a local file,
    /// and user name, host and folder must be non-empty. This validates the argument only, not the
    /// stored config.
    /// </summary>
    public void CheckConfiguration(IConnectorConfiguration configuration)
		{
			FtpConnectorConfigurations config = (FtpConnectorConfigurations)configuration;
			
			if (!File.Exists(config.SiteMap))
			{
				throw new FileNotFoundException(Resources.SitemapDoesNotExists);
			}
			
			if (string.IsNullOrEmpty(config.UserName))
			{
				throw new FileNotFoundException(Resources.MissingUserName);
			}
			
			if (string.IsNullOrEmpty(config.HostName))
			{
				throw new FileNotFoundException(Resources.MissingServerName);
			}
			
			if (string.IsNullOrEmpty(config.Folder))
			{
				throw new FileNotFoundException(Resources.MissingRemoteFolderName);
			}
		}

        public int GetDocumentCount()
        {
            if (config == null)
            {
                throw new InvalidOperationException();
            }
            FtpClient client = CreateFtpClient();
            // The count is the length of the array from GetFileList, so it matches what
            // GetCurrentDocuments returns at that moment.
            int result = client.GetFileList().Length;
            client.Close();
            return result;
        }

        public string[] GetCurrentDocuments()
        {
            if (config == null)
            {
                throw new InvalidOperationException();
            }
            FtpClient client = CreateFtpClient();
            string[] result = client.GetFileList();
            client.Close();
            return result;
        }

        public object GetDocument(string documentId)
        {
            if (config == null)
            {
                throw new InvalidOperationException();
            }

            FtpClient client = CreateFtpClient();
            // GetTempFileName creates a uniquely named empty file for Download to fill. It is
            // deleted once its bytes are in memory.
            string finalLocalFileName = Path.GetTempFileName();

            client.Download(documentId, finalLocalFileName);
            client.Close();

            byte[] data = File.ReadAllBytes(finalLocalFileName);
            File.Delete(finalLocalFileName);

            ConnectorDocument returnValue;
						// When the sitemap value is 35, the raw documentId becomes name and
						// details and no Extension is set. Otherwise "report.pdf" gives name
						// "report" and, after trimming the dot from ".pdf", Extension "pdf".
						if (SitemapInfo.GetSitemapHotSpotCompatibility(config.SiteMap) == 35)
						{
							returnValue = new ConnectorDocument(documentId, data);
							returnValue.MetaData.Add("Details", documentId);
							returnValue.MetaData.Add("Name", documentId);
						}
						else
						{
							string documentName = GetDocumentName(documentId);
							returnValue = new ConnectorDocument(documentName, data);
							returnValue.MetaData.Add("Details", documentName);
							returnValue.MetaData.Add("Name", documentName);
							returnValue.Extension = Path.GetExtension(ReplaceInvalidPathChars(documentId)).Trim(new char[] { '.' });
						}
						// Added on both branches, so every document records the remote folder it
						// came from.
						returnValue.MetaData.Add("InputDirectory", config.Folder);
            return returnValue;
		}

		public void RemoveDocument(string documentId)
		{
			if (config == null)
			{
                throw new InvalidOperationException();
			}
            FtpClient client = CreateFtpClient();
            client.DeleteFile(documentId);
            client.Close();
        }

        public void OnFinished(FinishedArgs args)
        {
            throw new NotSupportedException();
        }

        public IConnectorConfiguration GetEmptyConfiguration()
        {
            return new FtpConnectorConfigurations(Guid.NewGuid());
        }

        /// <summary>
        /// Returns the held object itself, so changes by the caller affect this connector.
        /// </summary>
        public IConnectorConfiguration GetCurrentConfiguration()
        {
            return config;
        }

        public byte[] GetIcon()
        {
            MemoryStream stream = new MemoryStream();
            Resources.server_document.Save(stream);
            return stream.ToArray();
        }

        private string GetDocumentName(string documentId)
        {
            return Path.GetFileNameWithoutExtension(ReplaceInvalidPathChars(documentId));
        }

        /// <summary>
        /// Replaces each character from Path.GetInvalidPathChars with '_' before the Path calls,
        /// e.g. "a|b.txt" becomes "a_b.txt".
        /// </summary>
        private static string ReplaceInvalidPathChars(string documentId)
        {
            string copyId = documentId;
            foreach (char c in Path.GetInvalidPathChars())
            {
                copyId = copyId.Replace(c, '_');
            }
            return copyId;
        }

        /// <summary>
        /// Erstellt einen FTP-Client, welcher einloggt und in den zu verwendenden Ordner wechselt.
        /// Gibt diesen Client an den Recufer zurck.
        /// </summary>
        /// <returns></returns>
        private FtpClient CreateFtpClient()
        {
            // The code page from the configuration becomes the client's encoding. Login precedes
            // ChangeDir, so every caller works relative to config.Folder when it lists, downloads
            // or deletes by name.
            FtpClient connection = new FtpClient(config.HostName, config.ServerPort, config.UserName, config.GetDecryptedPassword(), config.Secure, Encoding.GetEncoding(config.ServerEncodingCodePage));
            connection.Login();
            connection.ChangeDir(config.Folder);
            return connection;
        }
    }
}

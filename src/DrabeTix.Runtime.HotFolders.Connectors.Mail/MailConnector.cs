using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.HotFolders.Connectors.Mail.Properties;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.HotFolders.Connectors.Mail
{
	/// <summary>
	/// MailConnector retrieves mails from an sepcific email box
	/// </summary>
	public class MailConnector : IConnector
	{
		
		/// <summary>
		/// Attribute name set on each attachment source to carry the attachment's content id; empty
		/// content ids are not written.
		/// </summary>
		public const string CONTENT_ID_ATTRIBUTE_NAME = "contentId";

		MailConnectorConfiguration config = null;

		private readonly string displayName = Properties.Resources.MailDisplayName;
		private readonly Type configurationControlType = typeof(MailConfigurationControl);
		/// <summary>
		/// Must match the connector GUID in MailConnectorConfiguration so a configuration maps back
		/// to this connector.
		/// </summary>
		private readonly Guid guid = new Guid("{0DE91949-2270-401d-95C7-CEEEA66BA1A3}");

		public MailConnector()
		{
			this.config = new MailConnectorConfiguration();
		}

		/// <summary>
		/// Goes through SetConfiguration, so the argument must be a MailConnectorConfiguration or
		/// the cast throws.
		/// </summary>
		public MailConnector(MailConnectorConfiguration config)
		{
			this.SetConfiguration(config);
		}

		#region IConnector interface

		/// <summary>
		/// Gets the display name of the connector.
		/// </summary>
		public string DisplayName
		{
			get { return displayName; }
		}

		public bool NeedFinishedInformations
		{
			// True so OnFinished is called, which it needs to remove the per-message working
			// folder when referenced images are used.
			get { return true; }
		}

		public Type ConfigurationControlType
		{
			get { return configurationControlType; }
		}

		/// <summary>
		/// Gets the unique connector GUID.
		/// </summary>
		public Guid Guid
		{
			get { return guid; }
		}

		/// <summary>
		/// Indicates if the product edition supports the creation of new instances.
		/// </summary>
		public bool NewInstanceEnabled => true;

		/// <summary>
		/// Sets the current configuration.
		/// </summary>
		/// <param name="configuration"></param>
		public void SetConfiguration(IConnectorConfiguration configuration)
		{
			// The cast throws InvalidCastException for any other configuration type; a null
			// configuration is stored as is and later calls throw InvalidOperationException.
			this.config = (MailConnectorConfiguration)configuration;
		}

		/// <summary>
		/// Gets the document ids which belongs to the current configuration.
		/// </summary>
		/// <returns>array of document ids</returns>
		public string[] GetCurrentDocuments()
		{
			if (config == null)
				throw new InvalidOperationException();
			// Each call opens its own provider and connection and disposes it at the end of the
			// block, so no session is shared between calls.
			using (var mailProvider = config.GetMailProvider())
			{
				this.Connect(mailProvider);
				// A folder that cannot be selected is an error here and never an empty list.
				if (!mailProvider.SetFolder(config.InboxFolderName))
					throw new Exception(Resources.NoImapFolderSelected);
				MessageInfo[] messageInfos = mailProvider.GetMessageList();
				var documentIdList = new List<string>();
				foreach (MessageInfo messageInfo in messageInfos)
					documentIdList.Add(messageInfo.MessageId);
				return documentIdList.ToArray();
			}
		}

		/// <summary>
		/// Gets a representation of an document as object.
		/// </summary>
		/// <param name="documentId"></param>
		/// <returns>document as DataPool object</returns>
		public object GetDocument(string documentId)
		{
			if (config == null)
				throw new InvalidOperationException();

			ITrace trace = TraceManager.GetTracer(this.GetType());
			DateTime t = DateTime.Now;

			using (var mailProvider = config.GetMailProvider())
			{
				this.Connect(mailProvider);
				if (!mailProvider.SetFolder(config.InboxFolderName))
					throw new Exception(Resources.NoImapFolderSelected);
				MailMessage mailMessage = mailProvider.GetMessage(documentId);
				DataPool dataSet = ProcessMessageHelper.Process(mailMessage, config);
				trace.WriteFine("GetDocument, Runtime: " + (DateTime.Now - t).TotalMilliseconds.ToString() + " msec");
				return dataSet;
			}
		}

		/// <summary>
		/// Removes or mark a document as deleted.
		/// </summary>
		/// <param name="documentId">id of the document which should be deleted</param>
		public void RemoveDocument(string documentId)
		{
			if (config == null)
				throw new InvalidOperationException();
			using (var mailProvider = config.GetMailProvider())
			{
				this.Connect(mailProvider);
				// Select the inbox again on this new connection before deleting, since the id
				// refers to that folder.
				if (mailProvider.SetFolder(config.InboxFolderName))
					mailProvider.DeleteMessage(documentId, config.DeleteMode);
				else
					throw new Exception(Resources.NoImapFolderSelected);
				mailProvider.Close();
			}
		}

		/// <summary>
		/// Checks if the specified configuartion is valid.
		/// </summary>
		/// <param name="configuration">The configuration to check.</param>
		public void CheckConfiguration(IConnectorConfiguration configuration)
		{
			// The site map must point to an existing file before any connection is tried; null and
			// empty fail the same way.
			if (configuration.SiteMap == null || configuration.SiteMap == string.Empty || !File.Exists(configuration.SiteMap))
				throw new FileNotFoundException(Resources.SitemapDoesNotExist);

			// Throws InvalidCastException if the configuration is not a mail configuration.
			MailConnectorConfiguration mailConfig = (MailConnectorConfiguration)configuration;
			using (IMailProvider mailProvider = mailConfig.GetMailProvider())
			{
				// Uses the passed configuration and not the stored one, so an unsaved
				// configuration can be tested.
				Connect(mailConfig, mailProvider);
				if (!mailProvider.SetFolder(mailConfig.InboxFolderName))
					throw new Exception(Resources.NoImapFolderSelected);
			}

			if (mailConfig.UseRefImages)
			{
				if (String.IsNullOrEmpty(mailConfig.RefImagesWorkingDirectory))
				{
					throw new Exception("Network-shared folder must not be empty.");
				}
				else
				{
					try
					{
						// the folder may not exist, then this method may throw an exception
						string testFilePath = Path.Combine(mailConfig.RefImagesWorkingDirectory, System.Guid.NewGuid().ToString() + ".test");
						// A file with a fresh GUID name is written and removed to prove write and
						// delete access to the shared folder.
						File.WriteAllText(testFilePath, "This is a test file. You may delete it.");
						File.Delete(testFilePath);
					}
					catch (Exception e)
					{
						throw new Exception("Please check network-shared folder: " + e.Message, e);
					}
				}
			}
		}
		#endregion

		
		/// <summary>
		/// Connects the specified mail provider to the mail server and login using the configuration of this connector.
		/// </summary>
		/// <param name="mailProvider">The mail provider which connect and login.</param>
		/// <exception cref="System.Exception">A connection could not be established.</exception>
		private void Connect(IMailProvider mailProvider)
		{
			Connect(config, mailProvider);
		}

		/// <summary>
		/// Connects the specified mail provider to the mail server and login using the specified configuration.
		/// </summary>
		/// <param name="config">The configuration.</param>
		/// <param name="mailProvider">The mail provider which connect and login.</param>
		/// <exception cref="System.Exception">A connection could not be established.</exception>
		public static void Connect(MailConnectorConfiguration config, IMailProvider mailProvider)
		{
			ITrace trace = TraceManager.GetTracer(typeof(MailConnector));
			try
			{
				if (config.UseSecureConnection)
					mailProvider.ConnectSecure(config.Hostname, config.Port, config.CheckCertificate, config.UseImplicitSecurity);
				else
					mailProvider.Connect(config.Hostname, config.Port);
				// Login runs only after the transport is up; a secure connection uses the
				// certificate check and implicit security flags.
				mailProvider.Login(config.Username, config.GetDecryptedPassword(), config.OAuthConfig);
			}
			catch (Exception e)
			{
				// Close the provider before rethrowing so a half-open connection does not stay
				// behind; the caller only gets the message text, not the inner exception.
				mailProvider.Close();
				throw new Exception(string.Format(Resources.NoConnection0, e.Message));
			}
		}


		#region IConnector methods

		/// <summary>
		/// Called when the job has finished this connector.
		/// </summary>
		/// <param name="args">The finished arguments.</param>
		public void OnFinished(FinishedArgs args)
		{
			// On error the working folder is kept, so the referenced files remain for a retry or
			// inspection.
			if (args.HasError)
			{
				return;
			}

			// delete temporary working folder if necessary
			if (config.UseRefImages)
			{
				// The working folder path is read back from the data pool where
				// InitLargeFileHandling stored it.
				string workingFolder = LargeFileHandling.GetWorkingFolder(args.Data);
				if (!String.IsNullOrEmpty(workingFolder))
				{
					LargeFileHandling.RemoveWorkingFolder(workingFolder);
				}
			}
		}

		public int GetDocumentCount()
		{
			throw (new NotSupportedException());
		}

		/// <summary>
		/// Gets the icon for this connector.
		/// </summary>
		/// <returns>byte stream of an png image</returns>
		public byte[] GetIcon()
		{
			MemoryStream memoryStream = new MemoryStream();
			Resources.server_mail.Save(memoryStream);
			return memoryStream.ToArray();
		}

		/// <summary>
		/// Gets an empty configuration.
		/// </summary>
		/// <returns></returns>
		public IConnectorConfiguration GetEmptyConfiguration()
		{
			return new MailConnectorConfiguration();
		}

		/// <summary>
		/// Gets the current configuration.
		/// </summary>
		/// <returns></returns>
		public IConnectorConfiguration GetCurrentConfiguration()
		{
			return config;
		}
		#endregion
	}
}

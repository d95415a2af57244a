// Stand-in for Rebex.Net.Pop3 and Rebex.Net.Imap and Rebex's log writer (Rebex Mail Pack, a paid
// library that may not be used here): the members that the mail providers of the hot folders call,
// handing on to MailKit's Pop3Client and ImapClient. Sequence numbers are 1-based as in Rebex.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Pop3;
using MailKit.Security;

namespace Rebex
{
	public enum LogLevel
	{
		Debug,
		Info,
		Error,
		Off
	}

	public class FileLogWriter
	{
		public FileLogWriter(string path, LogLevel level)
		{
			Path = path;
			Level = level;
		}

		public string Path { get; private set; }
		public LogLevel Level { get; private set; }

		internal IProtocolLogger CreateLogger()
		{
			return Level == LogLevel.Off ? (IProtocolLogger)new NullProtocolLogger() : new ProtocolLogger(Path, true);
		}
	}
}

namespace Rebex.Net
{
	[Flags]
	public enum TlsVersion
	{
		None = 0,
		TLS10 = 1,
		TLS11 = 2,
		TLS12 = 4
	}

	public class MailSettings
	{
		public TlsVersion SslAllowedVersions { get; set; } = TlsVersion.TLS12;
		public bool SslAcceptAllCertificates { get; set; }
	}

	public enum Pop3Authentication { Auto, XOAuth2 }
	public enum ImapAuthentication { Auto, OAuth20 }
	[Flags]
	public enum Pop3ListFields { Fast = 0 }
	[Flags]
	public enum ImapListFields { Fast = 0, Envelope = 1 }
	public enum ImapFolderListMode { All }

	/// <summary>Both clients: connecting, the TLS settings, log and the XOAUTH2 login string.</summary>
	public abstract class MailServiceBase<T> : IDisposable where T : MailService
	{
		protected T client;

		public MailSettings Settings { get; private set; } = new MailSettings();
		public FileLogWriter LogWriter { get; set; }

		protected abstract T CreateClient(IProtocolLogger logger);
		protected abstract int DefaultPort(SslMode mode);

		public string Connect(string server, int port)
		{
			return Connect(server, port, SslMode.None);
		}

		public string Connect(string server, SslMode mode)
		{
			return Connect(server, DefaultPort(mode), mode);
		}

		public string Connect(string server, int port, SslMode mode)
		{
			client = LogWriter == null ? CreateClient(new NullProtocolLogger()) : CreateClient(LogWriter.CreateLogger());
			if (Settings.SslAcceptAllCertificates)
			{
				client.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
			}
			client.Connect(server, port, mode == SslMode.Implicit ? SecureSocketOptions.SslOnConnect : mode == SslMode.Explicit ? SecureSocketOptions.StartTls : SecureSocketOptions.None);
			return server;
		}

		protected void LoginOAuth(string base64Login)
		{
			// "user=<mailbox>\x01auth=Bearer <token>\x01\x01"
			string user = null, token = null;
			foreach (string part in Encoding.ASCII.GetString(Convert.FromBase64String(base64Login)).Split('\x01'))
			{
				if (part.StartsWith("user=")) user = part.Substring(5);
				if (part.StartsWith("auth=Bearer ")) token = part.Substring(12);
			}
			client.Authenticate(new SaslMechanismOAuth2(user, token));
		}

		public void Dispose()
		{
			if (client != null)
			{
				client.Dispose();
			}
		}
	}

	public class Pop3MessageInfo
	{
		public Pop3MessageInfo(int sequenceNumber, string uniqueId)
		{
			SequenceNumber = sequenceNumber;
			UniqueId = uniqueId;
		}

		public int SequenceNumber { get; private set; }
		public string UniqueId { get; private set; }
	}

	public class Pop3MessageCollection : List<Pop3MessageInfo>
	{
	}

	public class Pop3 : MailServiceBase<Pop3Client>
	{
		protected override Pop3Client CreateClient(IProtocolLogger logger)
		{
			return new Pop3Client(logger);
		}

		protected override int DefaultPort(SslMode mode)
		{
			return mode == SslMode.Implicit ? 995 : 110;
		}

		public void Login(string userName, string password, Pop3Authentication method)
		{
			client.Authenticate(userName, password);
		}

		public void Login(string base64Login, Pop3Authentication method)
		{
			LoginOAuth(base64Login);
		}

		public Pop3MessageCollection GetMessageList(Pop3ListFields fields)
		{
			Pop3MessageCollection list = new Pop3MessageCollection();
			IList<string> uids = client.GetMessageUids();
			for (int i = 0; i < uids.Count; i++)
			{
				list.Add(new Pop3MessageInfo(i + 1, uids[i]));
			}
			return list;
		}

		public long GetMessage(int sequenceNumber, Stream output)
		{
			long start = output.Position;
			using (Stream message = client.GetStream(sequenceNumber - 1))
			{
				message.CopyTo(output);
			}
			return output.Position - start;
		}

		public void Delete(int sequenceNumber)
		{
			client.DeleteMessage(sequenceNumber - 1);
		}

		/// <summary>Without rollback the deletions are committed (QUIT).</summary>
		public void Disconnect(bool rollback)
		{
			if (rollback)
			{
				client.Reset();
			}
			client.Disconnect(true);
		}
	}

	public class ImapMessageInfo
	{
		public ImapMessageInfo(string uniqueId, bool isSeen, DateTime receivedDate)
		{
			UniqueId = uniqueId;
			IsSeen = isSeen;
			ReceivedDate = receivedDate;
		}

		public string UniqueId { get; private set; }
		public bool IsSeen { get; private set; }
		public DateTime ReceivedDate { get; private set; }
	}

	public class ImapMessageCollection : List<ImapMessageInfo>
	{
	}

	public class ImapFolder
	{
		public ImapFolder(string name, bool readOnly)
		{
			Name = name;
			ReadOnly = readOnly;
		}

		public string Name { get; private set; }
		public bool ReadOnly { get; private set; }
	}

	public class ImapFolderCollection : List<ImapFolder>
	{
	}

	public class Imap : MailServiceBase<ImapClient>
	{
		private IMailFolder folder;

		protected override ImapClient CreateClient(IProtocolLogger logger)
		{
			return new ImapClient(logger);
		}

		protected override int DefaultPort(SslMode mode)
		{
			return mode == SslMode.Implicit ? 993 : 143;
		}

		public void Login(string userName, string password, ImapAuthentication method)
		{
			client.Authenticate(userName, password);
		}

		public void Login(string base64Login, ImapAuthentication method)
		{
			LoginOAuth(base64Login);
		}

		public void SelectFolder(string name)
		{
			SelectFolder(name, false);
		}

		public void SelectFolder(string name, bool readOnly)
		{
			folder = client.GetFolder(name);
			folder.Open(readOnly ? FolderAccess.ReadOnly : FolderAccess.ReadWrite);
		}

		public ImapMessageCollection GetMessageList(ImapListFields fields)
		{
			ImapMessageCollection list = new ImapMessageCollection();
			foreach (IMessageSummary summary in Folder.Fetch(0, -1, MessageSummaryItems.UniqueId | MessageSummaryItems.Flags | MessageSummaryItems.InternalDate))
			{
				bool seen = summary.Flags.HasValue && summary.Flags.Value.HasFlag(MessageFlags.Seen);
				list.Add(new ImapMessageInfo(summary.UniqueId.ToString(), seen, summary.InternalDate.HasValue ? summary.InternalDate.Value.LocalDateTime : DateTime.MinValue));
			}
			return list;
		}

		public long GetMessage(string uniqueId, Stream output)
		{
			long start = output.Position;
			using (Stream message = Folder.GetStream(UniqueId.Parse(uniqueId)))
			{
				message.CopyTo(output);
			}
			return output.Position - start;
		}

		public void DeleteMessage(string uniqueId)
		{
			Folder.AddFlags(UniqueId.Parse(uniqueId), MessageFlags.Deleted, true);
		}

		public void Purge()
		{
			Folder.Expunge();
		}

		public void CopyMessage(string uniqueId, string targetFolder)
		{
			Folder.CopyTo(UniqueId.Parse(uniqueId), client.GetFolder(targetFolder));
		}

		public ImapFolder GetFolderInfo(string name)
		{
			IMailFolder info = client.GetFolder(name);
			return new ImapFolder(info.FullName, info.Attributes.HasFlag(FolderAttributes.NoSelect));
		}

		public ImapFolderCollection GetFolderList(string reference, ImapFolderListMode mode, bool recursive)
		{
			ImapFolderCollection list = new ImapFolderCollection();
			foreach (IMailFolder each in client.GetFolders(client.PersonalNamespaces[0], false))
			{
				list.Add(new ImapFolder(each.FullName, each.Attributes.HasFlag(FolderAttributes.NoSelect)));
			}
			return list;
		}

		public void Disconnect()
		{
			client.Disconnect(true);
		}

		private IMailFolder Folder
		{
			get
			{
				if (folder == null)
				{
					SelectFolder("INBOX");
				}
				return folder;
			}
		}
	}
}

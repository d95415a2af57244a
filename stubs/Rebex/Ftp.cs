// Stand-in for Rebex.Net.Ftp (Rebex FTP, a paid library that may not be used here): the members
// that the FTP provider of the hot folders calls, handing on to FluentFTP's FtpClient.
using System;
using System.Collections.Generic;
using System.Text;
using FluentFTP;

namespace Rebex.Net
{
	public enum SslMode
	{
		None,
		Implicit,
		Explicit
	}

	public class FtpItem
	{
		public FtpItem(string name, bool isFile)
		{
			Name = name;
			IsFile = isFile;
		}

		public string Name { get; private set; }
		public bool IsFile { get; private set; }
	}

	public class FtpItemCollection : List<FtpItem>
	{
	}

	public class Ftp : IDisposable
	{
		private FtpClient client;
		private string host;
		private int port;
		private SslMode mode;

		public Encoding Encoding { get; set; } = Encoding.UTF8;

		/// <summary>FluentFTP encrypts the data channel with the control channel; kept for the callers.</summary>
		public bool SecureTransfers { get; set; }

		public void Connect(string host, int port)
		{
			Connect(host, port, SslMode.None);
		}

		public void Connect(string host, int port, SslMode mode)
		{
			this.host = host;
			this.port = port;
			this.mode = mode;
		}

		public void Login(string userName, string password)
		{
			client = new FtpClient(host, userName, password, port);
			client.Encoding = Encoding;
			client.Config.EncryptionMode = mode == SslMode.Explicit ? FtpEncryptionMode.Explicit : mode == SslMode.Implicit ? FtpEncryptionMode.Implicit : FtpEncryptionMode.None;
			client.Connect();
		}

		public void Disconnect()
		{
			Client.Disconnect();
		}

		public void ChangeDirectory(string path)
		{
			Client.SetWorkingDirectory(path);
		}

		public FtpItemCollection GetList()
		{
			FtpItemCollection items = new FtpItemCollection();
			foreach (FtpListItem item in Client.GetListing())
			{
				items.Add(new FtpItem(item.Name, item.Type == FtpObjectType.File));
			}
			return items;
		}

		public long GetFile(string remotePath, string localPath)
		{
			if (Client.DownloadFile(localPath, remotePath) != FtpStatus.Success)
			{
				throw new InvalidOperationException("Download of '" + remotePath + "' failed.");
			}
			return new System.IO.FileInfo(localPath).Length;
		}

		public void DeleteFile(string remotePath)
		{
			Client.DeleteFile(remotePath);
		}

		public void Dispose()
		{
			if (client != null)
			{
				client.Dispose();
			}
		}

		private FtpClient Client
		{
			get
			{
				if (client == null)
				{
					throw new InvalidOperationException("Not connected.");
				}
				return client;
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.HotFolders;
using DrabeTix.Runtime.HotFolders.Connectors;
using DrabeTix.Runtime.HotFolders.Connectors.FTP;
using DrabeTix.Runtime.HotFolders.Connectors.Mail;
using FubarDev.FtpServer;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>The FTP and mail connectors, loaded by the engine from the test folder, pull documents from servers on this machine.</summary>
	public partial class HotFolderTests
	{
		[Fact]
		public void EngineHandsAFileOnTheFtpServerToTheRuntime()
		{
			string root = TestFiles.NewFolder();
			Directory.CreateDirectory(Path.Combine(root, "scans"));
			File.WriteAllText(Path.Combine(root, "scans", "invoice-0815.txt"), "INVOICE 0815");
			int port = FreePort();
			ServiceCollection services = new ServiceCollection();
			services.Configure<DotNetFileSystemOptions>(options => options.RootPath = root);
			services.Configure<FtpServerOptions>(options => { options.ServerAddress = "127.0.0.1"; options.Port = port; });
			services.AddFtpServer(builder => builder.UseDotNetFileSystem().EnableAnonymousAuthentication());
			using (ServiceProvider provider = services.BuildServiceProvider())
			{
				IFtpServerHost server = provider.GetRequiredService<IFtpServerHost>();
				server.StartAsync(CancellationToken.None).Wait();
				FtpConnectorConfigurations config = new FtpConnectorConfigurations(Guid.NewGuid());
				config.HostName = "127.0.0.1";
				config.ServerPort = port;
				config.UserName = "anonymous";
				config.Password = Cryptography.Encrypt("scanner@example.org");
				config.Folder = "scans";
				config.ServerEncodingCodePage = Encoding.UTF8.CodePage;
				try
				{
					DataPool pool = RunConnector(config, "Scans", "DSH*_invoice-0815_txt.data");
					Assert.Equal("Scans", pool.RootNode.Annotations["ConnectorInstanceName"].Value);
					Assert.Single(pool.RootNode.Sources);
					Assert.False(File.Exists(Path.Combine(root, "scans", "invoice-0815.txt")));
				}
				finally
				{
					engine.RemoveInstance(config.InstanceGuid);
					server.StopAsync(CancellationToken.None).Wait();
				}
			}
		}

		[Fact]
		public void EngineHandsAMailInTheMailboxWithItsAttachmentToTheRuntime()
		{
			MemoryStream scan = new MemoryStream();
			using (System.Drawing.Bitmap page = new System.Drawing.Bitmap(20, 30))
			{
				page.Save(scan, System.Drawing.Imaging.ImageFormat.Png);
			}
			string mail = "From: Supplier <billing@example.org>\r\nTo: inbox@example.org\r\nSubject: Invoice 4712\r\n" +
				"Date: Fri, 11 Dec 2026 10:00:00 +0000\r\nMessage-ID: <4712@example.org>\r\nMIME-Version: 1.0\r\n" +
				"Content-Type: multipart/mixed; boundary=\"b\"\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\nPlease find the invoice attached.\r\n" +
				"--b\r\nContent-Type: image/png; name=\"invoice-4712.png\"\r\nContent-Disposition: attachment; filename=\"invoice-4712.png\"\r\n" +
				"Content-Transfer-Encoding: base64\r\n\r\n" + Convert.ToBase64String(scan.ToArray()) + "\r\n--b--\r\n";
			using (Pop3Mailbox mailbox = new Pop3Mailbox("inbox", "secret", mail))
			{
				MailConnectorConfiguration config = new MailConnectorConfiguration();
				config.Hostname = "127.0.0.1";
				config.Port = mailbox.Port;
				config.Username = "inbox";
				config.Password = Cryptography.Encrypt("secret");
				config.DeleteMode = MailDeleteMode.Delete;
				config.AddBodyAsTif = false;
				config.AddHeaderAsTif = false;
				try
				{
					DataPool pool = RunConnector(config, "Mailbox", "DSH*.data");
					Assert.Equal("Mailbox", pool.RootNode.Annotations["ConnectorInstanceName"].Value);
					Assert.Equal("Invoice 4712", pool.RootNode.Annotations["MailSubject"].Value);
					// the attachment is a document of its own
					Assert.Equal("invoice-4712", Assert.Single(pool.RootNode.Documents[0].Sources.Cast<Source>()).Id);
					Assert.Empty(mailbox.Messages);
				}
				finally
				{
					engine.RemoveInstance(config.InstanceGuid);
				}
			}
		}

		[Fact]
		public void FileSystemConnectorListsAFileOnceUnderItsNameInAFolderGivenWithItsSeparator()
		{
			string folder = TestFiles.NewFolder();
			File.WriteAllText(Path.Combine(folder, "invoice-4713.txt"), "INVOICE 4713");
			FileSystemConnectorConfiguration config = new FileSystemConnectorConfiguration(Guid.NewGuid());
			config.Folder = folder + Path.DirectorySeparatorChar;
			// both patterns take the file
			config.FilterMask = "*.txt;invoice*";
			FileSystemConnector connector = new FileSystemConnector();
			connector.SetConfiguration(config);

			string id = Assert.Single(connector.GetCurrentDocuments());
			Assert.Equal("invoice-4713.txt", id);
			Assert.Equal("invoice-4713", ((DataPool)connector.GetDocument(id)).RootNode.Annotations["Name"].Value);
		}

		/// <summary>Saves and runs a connector instance whose sitemap stamps every document; returns the finished data pool.</summary>
		private DataPool RunConnector(IConnectorConfiguration config, string name, string pattern)
		{
			FileSystemConnectorConfiguration hotFolder = NewHotFolder();
			engine.RemoveInstance(hotFolder.InstanceGuid);
			config.InstanceName = name;
			config.SiteMap = hotFolder.SiteMap;
			config.Enabled = true;
			engine.Save(config);
			engine.RunNow(config.InstanceGuid);
			string folder = Path.Combine(engine.ConnectorBaseFolder, config.InstanceGuid.ToString(), Engine.FOLDERNAME_DONE);
			string[] files = new string[0];
			for (int i = 0; i < 120 && files.Length == 0; i++)
			{
				Thread.Sleep(500);
				files = Directory.Exists(folder) ? Directory.GetFiles(folder, pattern) : files;
			}
			DataPool pool = new DataPool();
			pool.Load(Assert.Single(files));
			Assert.Equal("Stamp", pool.RootNode.Annotations["Pipeline"].Value);
			return pool;
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}

	/// <summary>
	/// A POP3 mailbox on 127.0.0.1 (no registry serves a POP3 server): one user, the messages given,
	/// USER/PASS, STAT, LIST, UIDL, RETR, DELE (committed on QUIT), NOOP, RSET.
	/// </summary>
	public sealed class Pop3Mailbox : IDisposable
	{
		private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly string user, password;
		public readonly List<string> Messages;

		public Pop3Mailbox(string user, string password, params string[] messages)
		{
			this.user = user;
			this.password = password;
			Messages = new List<string>(messages);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		private void Serve()
		{
			try
			{
				while (true)
				{
					using (TcpClient client = listener.AcceptTcpClient())
					{
						Session(client.GetStream());
					}
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private void Session(Stream stream)
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
			List<string> messages;
			lock (Messages)
			{
				messages = new List<string>(Messages);
			}
			HashSet<int> deleted = new HashSet<int>();
			string givenUser = null;
			bool loggedIn = false;
			writer.WriteLine("+OK POP3 ready");
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				string[] parts = line.Split(new[] { ' ' }, 2);
				string command = parts[0].ToUpperInvariant();
				string argument = parts.Length > 1 ? parts[1] : "";
				int number;
				bool valid = int.TryParse(argument, out number) && number >= 1 && number <= messages.Count && !deleted.Contains(number);
				if (command == "QUIT")
				{
					lock (Messages)
					{
						foreach (int each in deleted)
						{
							Messages.Remove(messages[each - 1]);
						}
					}
					writer.WriteLine("+OK bye");
					return;
				}
				else if (command == "CAPA")
				{
					writer.WriteLine("+OK\r\nUSER\r\nUIDL\r\n.");
				}
				else if (command == "USER")
				{
					givenUser = argument;
					writer.WriteLine("+OK");
				}
				else if (command == "PASS")
				{
					loggedIn = givenUser == user && argument == password;
					writer.WriteLine(loggedIn ? "+OK logged in" : "-ERR invalid login");
				}
				else if (!loggedIn)
				{
					writer.WriteLine("-ERR log in first");
				}
				else if (command == "STAT" || command == "LIST" && argument.Length == 0 || command == "UIDL" && argument.Length == 0)
				{
					int count = 0, size = 0;
					StringBuilder list = new StringBuilder();
					for (int i = 1; i <= messages.Count; i++)
					{
						if (!deleted.Contains(i))
						{
							count++;
							size += messages[i - 1].Length;
							list.Append(i).Append(' ').Append(command == "UIDL" ? Uid(messages[i - 1]) : messages[i - 1].Length.ToString()).Append("\r\n");
						}
					}
					writer.WriteLine(command == "STAT" ? "+OK " + count + " " + size : "+OK\r\n" + list + ".");
				}
				else if (!valid)
				{
					writer.WriteLine("-ERR no such message");
				}
				else if (command == "LIST" || command == "UIDL")
				{
					writer.WriteLine("+OK " + number + " " + (command == "UIDL" ? Uid(messages[number - 1]) : messages[number - 1].Length.ToString()));
				}
				else if (command == "RETR")
				{
					writer.WriteLine("+OK " + messages[number - 1].Length + " octets");
					foreach (string text in messages[number - 1].Split(new[] { "\r\n" }, StringSplitOptions.None))
					{
						writer.WriteLine(text.StartsWith(".") ? "." + text : text);
					}
					writer.WriteLine(".");
				}
				else if (command == "DELE")
				{
					deleted.Add(number);
					writer.WriteLine("+OK deleted");
				}
				else
				{
					writer.WriteLine(command == "NOOP" ? "+OK" : command == "RSET" ? "+OK" : "-ERR unknown command");
					if (command == "RSET")
					{
						deleted.Clear();
					}
				}
			}
		}

		private static string Uid(string message)
		{
			return message.GetHashCode().ToString("x8");
		}

		public void Dispose()
		{
			listener.Stop();
		}
	}
}

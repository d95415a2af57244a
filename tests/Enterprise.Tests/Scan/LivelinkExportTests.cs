using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Nordaza.Clients.ConfigManager;
using Microsoft.Win32;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Extension;
using Nordaza.Scan.Extension.Livelink;
using Xunit;
using XImaging;

namespace Enterprise.Tests
{
	[Collection("ScanExtensionManager")]
	public class LivelinkExportTests
	{
		static void AddDocument(PersistentStock stock, string group, int pages)
		{
			IComStockFactory factory = new ComStockFactory();
			IDocument document = stock.Stock.DocumentCreateAndAppend();
			document.Group = group;
			for (int i = 0; i < pages; i++)
			{
				IPage page = document.PageCreateAndAppend();
				IAttrImage image = factory.CreateAttrImage(stock);
				page.Image = image;
				using (Bitmap bitmap = new Bitmap(300, 100))
				{
					bitmap.SetResolution(200, 200);
					using (Graphics g = Graphics.FromImage(bitmap))
						g.Clear(Color.White);
					image.Data = new XImage(bitmap);
				}
			}
		}

		/// <summary>
		/// The app's logon: the extension manager loads the extension beside it, which hands the
		/// session manager its login settings (the stand-in's address, user Admin); the session
		/// manager then opens the session.
		/// </summary>
		internal static void LogOnThroughTheExtension(ContentServer.ContentServer server, string root)
		{
			// the logon shows the wait cursor
			CafeTestApplication.EnsureDisplay();
			string managerFolder = Path.GetDirectoryName(typeof(ExtensionManager).Assembly.Location);
			string plugIn = Path.Combine(managerFolder, "ScanExtensionLivelink.dll");
			if (!File.Exists(plugIn)) File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScanExtensionLivelink.dll"), plugIn);
			IConfigNode node = new RegistryConfigNode(RegistryRoot.HKLM, root);
			IConfigNode machine = node.GetSubNode("HKLM").GetSubNode(typeof(ChangeLogin).FullName);
			machine.SetString("Url", server.Url + "/livelink/livelink.exe");
			machine.SetString("Server", "127.0.0.1");
			machine.SetString("Port", server.Port.ToString());
			node.GetSubNode("HKCU_HKCU").GetSubNode(typeof(ChangeLogin).FullName).SetString("User", "Admin");

			// the session manager is one per process and picks its implementation when created:
			// another test's extension manager may have made it before the flag was set
			typeof(SessionManager).GetField("m_SessionManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			// a REST session keeps its connection in a static field and joins one left there by
			// another test's session (the app frees it at the next logon)
			typeof(SessionManager).Assembly.GetType("Nordaza.Scan.Extension.Livelink.Rest.RestSessionImpl").GetField("m_session", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			using (ExtensionManager extensions = new ExtensionManager(node.GetSubNode("HKLM"), node.GetSubNode("HKCU_HKLM"), node.GetSubNode("HKCU_HKCU"), null))
			{
				Assert.Contains("Livelink Login...", extensions.ToolsMenuCommands.Select(c => c.Name));
				SessionManager sessions = SessionManager.Instance;
				Config login = new Config(sessions.ConfigNodeHklmHklm, sessions.ConfigNodeHkcuHklm, sessions.ConfigNodeHkcuHkcu);
				login.Password = ContentServerStandIn.Secure("livelink");
				Assert.NotNull(sessions.Connect(login, null));
			}
		}

		/// <summary>
		/// Through the REST API the export enters a dynamic folder that is already there, as it
		/// does through the low-level API.
		/// </summary>
		[Fact]
		public void AnExistingDynamicFolderIsEnteredThroughTheRestApi()
		{
			string root = @"Software\Enterprise.Tests\" + Guid.NewGuid().ToString("N");
			const string settings = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\ConfigurationSetting";
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(settings))
				key.SetValue("B:UseREST", "true");
			using (ContentServer.ContentServer server = ContentServerStandIn.Start())
			try
			{
				LogOnThroughTheExtension(server, root);
				server.Nodes.Add(new ContentServer.Node { Id = 2001, VolumeId = -2000, ParentId = 2000, Name = "Scans", SubType = 0 });

				ExportLivelinkConfig config = new ExportLivelinkConfig();
				config.FolderID = 2000;
				config.DynamicFolder = "Scans";
				FolderManager folders = new FolderManager(config, null, null, null);
				folders.CreateFolder(config, null, null, null);
				Assert.Equal(2001, folders.ID);
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(root, false);
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(settings))
					key.DeleteValue("B:UseREST", false);
			}
		}

		/// <summary>
		/// The app's way to the content server: the extension manager loads the extension, which
		/// reads that the installation uses the LAPI implementation and hands the session manager
		/// its login settings (the server's address is the Url setting); the logon opens the
		/// session, and each document is saved into the configured folder, under its dynamic
		/// folder, named by its placeholders.
		/// </summary>
		[Fact]
		public void BatchIsArchivedAsMultipageTiffIntoTheDynamicFolderOfTheContentServer()
		{
			string root = @"Software\Enterprise.Tests\" + Guid.NewGuid().ToString("N");
			const string settings = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\ConfigurationSetting";
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(settings))
				key.SetValue("B:UseREST", "false");
			using (ContentServer.ContentServer server = ContentServerStandIn.Start())
			try
			{
				string dir = TestFiles.NewFolder();
				LogOnThroughTheExtension(server, root);

				ExportLivelinkConfig config = new ExportLivelinkConfig();
				config.FolderVolID = -2000;
				config.FolderID = 2000;
				config.DynamicFolder = "Scans\\<GROUP>";
				config.DocumentName = "<GROUP>-<BATCH>";
				config.AlreadyExists = true;
				using (PersistentStock stock = new PersistentStock())
				{
					stock.OpenDirectory(ref dir, true);
					using (new StockWriteLock(stock))
					{
						AddDocument(stock, "invoices", 3);
						stock.Stock.DocumentAt(0).ScanBatch = "B7";
					}
					int size;
					string message;
					IDocument document;
					using (new StockReadLock(stock))
						document = stock.Stock.DocumentAt(0);
					Assert.Equal(EResult.OK, new LivelinkExport().Save(SessionManager.Session, config, document, stock, null, out size, out message));
					Assert.True(size > 0, message);
				}

				ContentServer.Node scans = server.Nodes.Single(n => n.ParentId == 2000);
				ContentServer.Node folder = server.Nodes.Single(n => n.ParentId == scans.Id);
				ContentServer.Node stored = server.Nodes.Single(n => n.ParentId == folder.Id);
				Assert.Equal(new[] { "Scans", "invoices", "invoices-B7" }, new[] { scans.Name, folder.Name, stored.Name });
				Assert.Equal(144, stored.SubType);
				ContentServer.NodeVersion version = stored.Versions.Single();
				Assert.Equal("image/tiff", version.MimeType);
				using (Image image = Image.FromStream(new MemoryStream(version.Data)))
					Assert.Equal(3, image.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page));
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(root, false);
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(settings))
					key.DeleteValue("B:UseREST", false);
			}
		}

		/// <summary>
		/// An interface whose calls are recorded and answered by the given function, or with the
		/// return type's default where it gives null.
		/// </summary>
		internal class Answering : RealProxy
		{
			public readonly List<string> Calls = new List<string>();
			private readonly Func<IMethodCallMessage, IMessage> m_answer;

			public Answering(Type type, Func<IMethodCallMessage, IMessage> answer) : base(type) { m_answer = answer; }

			public override IMessage Invoke(IMessage msg)
			{
				var call = (IMethodCallMessage)msg;
				Calls.Add(call.MethodName);
				Type type = ((MethodInfo)call.MethodBase).ReturnType;
				return m_answer(call) ?? new ReturnMessage(type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null, null, 0, null, call);
			}
		}

		/// <summary>
		/// The logon control's settings are optional: without them its boxes stay as they are.
		/// </summary>
		[Fact]
		public void TheLogonControlTakesNoSettings()
		{
			CafeTestApplication.EnsureDisplay();
			using (LoginControl control = new LoginControl())
				control.SetConfig(null);
		}

		/// <summary>
		/// The REST export into a document that already exists: when the upload of the new version
		/// fails, the rollback deletes no version, so the document keeps the versions it had.
		/// </summary>
		[Fact]
		public void FailedUploadOfANewVersionKeepsTheVersionsOfTheExistingDocument()
		{
			var node = new Answering(typeof(ILapiObjectInfo), call => call.MethodName == "get_nodeId" ? new ReturnMessage(5L, null, 0, null, call) : null);
			var session = new Answering(typeof(ILapiSession), call =>
				call.MethodName == "CheckNodeExists" ? new ReturnMessage(true, new object[] { call.Args[0], call.Args[1], node.GetTransparentProxy() }, 3, null, call)
				: call.MethodName == "CreateVersion" ? new ReturnMessage(new IOException("upload failed"), call) : null);
			ExportLivelinkConfig config = new ExportLivelinkConfig();
			config.FolderID = 2000;
			config.DocumentName = "invoices";
			config.AlreadyExists = true;
			string dir = TestFiles.NewFolder();
			using (PersistentStock stock = new PersistentStock())
			{
				stock.OpenDirectory(ref dir, true);
				using (new StockWriteLock(stock))
					AddDocument(stock, "invoices", 1);
				IDocument document;
				using (new StockReadLock(stock))
					document = stock.Stock.DocumentAt(0);
				int size;
				string message;
				Assert.Equal(EResult.ARCHIVE_ERROR, new LivelinkExport().SaveUsingRestImpl((ILapiSession)session.GetTransparentProxy(), config, document, stock, null, out size, out message));
				Assert.Equal("upload failed", message);
			}
			Assert.DoesNotContain("DeleteVersion", session.Calls);
		}
	}
}

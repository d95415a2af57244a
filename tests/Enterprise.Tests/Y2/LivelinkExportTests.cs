using System.Drawing;
using System.IO;
using System.Linq;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Extension.Livelink;
using Xunit;
using XImaging;

namespace Enterprise.Tests
{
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
		/// The app's way to the content server: the LAPI implementation chosen, a session opened
		/// from the login settings (the server's address is the Url setting), then each document
		/// saved into the configured folder, under its dynamic folder, named by its placeholders.
		/// </summary>
		[Fact]
		public void BatchIsArchivedAsMultipageTiffIntoTheDynamicFolderOfTheContentServer()
		{
			using (ContentServer.ContentServer server = ContentServerStandIn.Start())
			{
				string dir = TestFiles.NewFolder();
				IConfigNode machine = new MemoryConfigNode();
				machine.SetString("Url", server.Url + "/livelink/livelink.exe");
				machine.SetString("Server", "127.0.0.1");
				machine.SetString("Port", server.Port.ToString());
				IConfigNode user = new MemoryConfigNode();
				user.SetString("User", "Admin");
				Config login = new Config(machine, new MemoryConfigNode(), user);
				login.Password = ContentServerStandIn.Secure("livelink");

				SessionManager.UseRESTImplementation = false;
				SessionManager.Session = SessionManager.GetApweldaVor().GetSession(new LLConnectInfo(login));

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
		}
	}
}

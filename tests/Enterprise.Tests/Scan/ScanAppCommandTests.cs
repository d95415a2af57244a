using System.Collections.Generic;
using System.Drawing;
using Microsoft.Win32;
using Nordaza.Scan.DocumentModel;
using XImaging;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The scan application's operations as a user runs them from its frame (xdotool on its display),
	/// checked on the batch stored in its storage folder afterwards.
	/// </summary>
	[Collection("ScanExtensionManager")]
	public class ScanAppCommandTests
	{
		/// <summary>Clicks at x,y within the frame, then waits a second.</summary>
		static string Click(int x, int y)
		{
			return "xdotool mousemove --window $w " + x + " " + y + " click 1; sleep 1; ";
		}

		/// <summary>The widths of the stored pages, document by document.</summary>
		static List<string> PageWidths(string storage)
		{
			List<string> widths = new List<string>();
			PersistentStock stock = new PersistentStock();
			stock.OpenDirectory(ref storage, false);
			using (stock)
			using (new StockReadLock(stock))
				foreach (IDocument document in stock.Stock.Documents)
				{
					string pages = string.Empty;
					foreach (IPage page in document.Pages)
						pages += page.Image.Data.Width + " ";
					widths.Add(pages.Trim());
				}
			return widths;
		}

		[Fact]
		public void APageCutAndPastedThroughTheToolBarMovesInTheStoredBatch()
		{
			// Two documents: pages 210 and 220 pixels wide, and one of 230.
			string storage = TestFiles.NewFolder();
			using (PersistentStock stock = ScanIndexingTests.StockOfDocuments(storage, 2, 1))
			using (new StockWriteLock(stock))
			{
				int width = 200;
				foreach (IDocument document in stock.Stock.Documents)
					foreach (IPage page in document.Pages)
						using (Bitmap bitmap = new Bitmap(width += 10, 280))
						{
							bitmap.SetResolution(200, 200);
							page.Image.Data = new XImage(bitmap);
						}
			}

			// The thumbnails stand in a row (the second document's page first); the tool bar holds
			// Cut pages and Paste pages. The second document's page is cut and pasted behind the
			// first page of the first document.
			string windows = ScanAppTests.RunApp(storage, ScanAppTests.FreePort(), delegate { },
				"w=$(xdotool search --name 'Enterprise Scan' | head -1); sleep 2; " +
				Click(55, 150) + Click(110, 76) + Click(279, 150) + Click(156, 76) + "sleep 2");

			Assert.Contains("\"Documents: 1\"", windows);
			Assert.Equal(new[] { "210 230 220" }, PageWidths(storage));
		}

		[Fact]
		public void TheLivelinkLogOnOfTheToolsMenuLogsOnAndKeepsTheUser()
		{
			// The Livelink extension, loaded by the frame's extension manager, adds "Livelink Login..."
			// to the Tools menu; its dialog shows the configured server, the user types name and
			// password, and OK logs on (LAPI, the content server stand-in) and keeps the settings.
			const string scan = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\";
			const string extension = @"Extensions\Nordaza.Scan.Extension.Livelink.ChangeLogin";
			string storage = TestFiles.NewFolder();
			ScanIndexingTests.StockOfDocuments(storage, 1).Dispose();
			using (ContentServer.ContentServer server = ContentServerStandIn.Start())
			try
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(scan + @"HKLM\ConfigurationSetting"))
					key.SetValue("B:UseREST", "false");
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(scan + @"HKLM\" + extension))
				{
					key.SetValue("S:Url", server.Url + "/livelink/livelink.exe");
					key.SetValue("S:Server", "127.0.0.1");
					key.SetValue("L:Port", server.Port.ToString());
				}

				string windows = ScanAppTests.RunApp(storage, ScanAppTests.FreePort(), delegate { },
					"w=$(xdotool search --name 'Enterprise Scan' | head -1); sleep 1; " +
					Click(151, 20) + Click(220, 261) + "sleep 1; " +
					Click(623, 381) + "xdotool type Admin; " + Click(623, 411) + "xdotool type livelink; xdotool key Return; sleep 2");

				Assert.DoesNotContain("\"Logon\"", windows);
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(scan + @"HKCU\" + extension))
					Assert.Equal("Admin", key.GetValue("S:User"));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(scan + @"HKLM\" + extension, false);
				Registry.CurrentUser.DeleteSubKeyTree(scan + @"HKCU\" + extension, false);
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(scan + @"HKLM\ConfigurationSetting"))
					key.DeleteValue("B:UseREST", false);
			}
		}
	}
}

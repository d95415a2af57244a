using System.Collections.Generic;
using System.Drawing;
using Nordaza.Scan.DocumentModel;
using XImaging;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The scan application's operations as a user runs them from its frame (xdotool on its display),
	/// checked on the batch stored in its storage folder afterwards.
	/// </summary>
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
	}
}

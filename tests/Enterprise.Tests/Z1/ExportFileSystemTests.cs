using System.Drawing;
using System.IO;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ExportFileSystem;
using Xunit;
using XImaging;

namespace Enterprise.Tests
{
	public class ExportFileSystemTests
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
				using (Bitmap bitmap = new Bitmap(300 + i, 100))
				{
					bitmap.SetResolution(200, 200);
					using (Graphics g = Graphics.FromImage(bitmap))
						g.Clear(Color.White);
					image.Data = new XImage(bitmap);
				}
			}
		}

		[Fact]
		public void BatchIsExportedIntoTheGroupsFolderOneFilePerDocument()
		{
			string dir = TestFiles.NewFolder();
			string storage = Path.Combine(dir, "stock");
			string target = Path.Combine(dir, "out");
			Directory.CreateDirectory(target);
			ExportFileSystemConfig config = new ExportFileSystemConfig();
			config.BaseFolder = target;
			config.DynamicSubFolder = "<GROUP>";
			config.DocumentName = "doc_<INDEX>";
			using (PersistentStock stock = new PersistentStock())
			{
				stock.OpenDirectory(ref storage, true);
				using (new StockWriteLock(stock))
				{
					AddDocument(stock, "invoices", 2);
					AddDocument(stock, "letters", 1);
				}
				System.Collections.Generic.List<IDocument> documents = new System.Collections.Generic.List<IDocument>();
				using (new StockReadLock(stock))
					foreach (IDocument document in stock.Stock.Documents)
						documents.Add(document);
				IExportFileSystem export = new ExportFileSystem();
				foreach (IDocument document in documents)
				{
					int bytes;
					string error;
					Assert.Equal(FSArchivalResult.OK, export.Archive(config, document, stock, null, out bytes, out error));
					Assert.True(bytes > 0, error);
				}
				Assert.Single(Directory.GetFiles(Path.Combine(target, "invoices")));
				Assert.Single(Directory.GetFiles(Path.Combine(target, "letters")));

				// The same name again is refused while overwriting is off; a base folder that is
				// not there stops the whole archiving.
				int b;
				string message;
				Assert.Equal(FSArchivalResult.DOCUMENT_FAIL, export.Archive(config, documents[0], stock, null, out b, out message));
				config.BaseFolder = Path.Combine(dir, "missing");
				Assert.Equal(FSArchivalResult.ARCHIVE_ABORT, export.Archive(config, documents[0], stock, null, out b, out message));
			}
		}
	}
}

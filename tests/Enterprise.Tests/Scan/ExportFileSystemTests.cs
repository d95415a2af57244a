using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Export;
using Nordaza.Scan.ExportFileSystem;
using Nordaza.Scan.ScanProcessing;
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

		static FSArchivalResult ArchiveOneDocument(ExportFileSystemConfig config, IIndexingValues values, out int bytes)
		{
			string storage = Path.Combine(TestFiles.NewFolder(), "stock");
			using (PersistentStock stock = new PersistentStock())
			{
				stock.OpenDirectory(ref storage, true);
				IDocument document = null;
				using (new StockWriteLock(stock))
				{
					AddDocument(stock, "", 2);
					foreach (IDocument each in stock.Stock.Documents)
						document = each;
					foreach (string id in values == null ? new string[0] : values.FieldIDs)
					{
						string value;
						EIndexingValueType type;
						values.GetValue(id, out value, out type);
						document[id] = value;
					}
				}
				string error;
				return new ExportFileSystem().Archive(config, document, stock, values, out bytes, out error);
			}
		}

		[Fact]
		public void DropdownValueOfOneCharacterNamesTheDocumentWithoutItsId()
		{
			ExportFileSystemConfig config = new ExportFileSystemConfig();
			config.BaseFolder = TestFiles.NewFolder();
			config.DocumentName = "<Color>";
			IndexingValues values = new IndexingValues(null, null);
			values.SetValue("Color", "R|ID=4", EIndexingValueType.EIVTStringTableKeyLookup);
			int bytes;
			Assert.Equal(FSArchivalResult.OK, ArchiveOneDocument(config, values, out bytes));
			Assert.Single(Directory.GetFiles(config.BaseFolder, "R.*"));
		}

		[Fact]
		public void PdfaDocumentReportsTheSizeOfItsFile()
		{
			ExportFileSystemConfig config = new ExportFileSystemConfig();
			config.BaseFolder = TestFiles.NewFolder();
			config.DocumentName = "doc";
			config.FSConfig.OutputFormat = EOutputFormat.OutputFormatPdfAImage;
			int bytes;
			Assert.Equal(FSArchivalResult.OK, ArchiveOneDocument(config, null, out bytes));
			Assert.Equal(new FileInfo(Path.Combine(config.BaseFolder, "doc.pdf")).Length, bytes);
		}

		[Fact]
		public void SettingsSavedWithOkAreReportedAsOk()
		{
			NormDesignerTests.EnsureDisplay();
			ExportFileSystemConfig config = new ExportFileSystemConfig();
			config.BaseFolder = TestFiles.NewFolder();
			config.DocumentName = "doc_<INDEX>";
			using (Timer timer = new Timer { Interval = 200 })
			{
				timer.Tick += delegate
				{
					Form form = Application.OpenForms.OfType<ExportFileSystemConfigForm>().FirstOrDefault();
					if (form != null)
					{
						timer.Stop();
						((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();
					}
				};
				timer.Start();
				Assert.Equal(DialogResult.OK, config.Configure(new string[0]));
			}
		}
	}
}

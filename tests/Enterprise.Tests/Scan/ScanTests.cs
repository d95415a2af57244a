using System;
using System.Collections;
using System.Drawing;
using System.IO;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Export;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Clients.ConfigManager;
using Xunit;
using XImaging;

namespace Enterprise.Tests
{
	public class ScanTests
	{
		/// <summary>
		/// The scan operator's side of a running command: never cancels, in silent mode.
		/// </summary>
		class Callback : IManualOperationCallback
		{
			public bool IsFinished;
			public void Progress(int done, int total) { }
			public bool Canceled { get { return false; } }
			public void Finished(IDocumentSelection selection) { IsFinished = true; }
			public int SilentArchiveMode { get { return 1; } }
			public bool SilentScanOfFax { get { return false; } }
		}

		/// <summary>
		/// A page image of the given size with a black bar, as a scanner would deliver it.
		/// </summary>
		static XImage MakeImage(int width, int height)
		{
			using (Bitmap bitmap = new Bitmap(width, height))
			{
				bitmap.SetResolution(200, 200);
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					g.FillRectangle(Brushes.Black, 10, 10, width / 2, 8);
				}
				return new XImage(bitmap);
			}
		}

		/// <summary>
		/// Builds documents of pages in the stock as the scan does: an image attribute through the
		/// COM stock factory, given to the page, then its image data.
		/// </summary>
		static void AddDocument(PersistentStock stock, string group, params int[] pageWidths)
		{
			IComStockFactory factory = new ComStockFactory();
			IDocument document = stock.Stock.DocumentCreateAndAppend();
			document.Group = group;
			foreach (int width in pageWidths)
			{
				IPage page = document.PageCreateAndAppend();
				IAttrImage image = factory.CreateAttrImage(stock);
				page.Image = image;
				image.Data = MakeImage(width, 100);
			}
		}

		static PersistentStock OpenStock(string dir)
		{
			PersistentStock stock = new PersistentStock();
			stock.OpenDirectory(ref dir, true);
			return stock;
		}

		[Fact]
		public void BatchOfDocumentsIsStoredAndReadBack()
		{
			string dir = TestFiles.NewFolder();
			using (PersistentStock stock = OpenStock(dir))
			{
				using (new StockWriteLock(stock))
				{
					AddDocument(stock, "invoices", 300, 310);
					AddDocument(stock, "letters", 320);
				}
			}

			using (PersistentStock stock = OpenStock(dir))
			using (new StockReadLock(stock))
			{
				IStock batch = stock.Stock;
				Assert.Equal(2, batch.DocumentCount);
				Assert.Equal("invoices", batch.DocumentAt(0).Group);
				Assert.Equal(2, batch.DocumentAt(0).PageCount);
				Assert.Equal(new Size(310, 100), batch.DocumentAt(0).PageAt(1).Image.Size);
				Assert.Equal("letters", batch.DocumentAt(1).Group);
				Assert.Equal(320, batch.DocumentAt(1).PageAt(0).Image.Data.Width);
			}
		}

		[Fact]
		public void BatchSerializedThroughItsInterfaceKeepsItsDocumentsWhenReadBack()
		{
			using (PersistentStock stock = OpenStock(TestFiles.NewFolder()))
			using (new StockWriteLock(stock))
			{
				AddDocument(stock, "invoices", 300);
				AddDocument(stock, "letters", 320);
				StringWriter text = new StringWriter();
				stock.Stock.Serialize(new System.Xml.XmlTextWriter(text));

				stock.Stock.Deserialize(new System.Xml.XmlTextReader(new StringReader(text.ToString())));

				Assert.Equal(2, stock.Stock.DocumentCount);
				Assert.Equal("letters", stock.Stock.DocumentAt(1).Group);
			}
		}

		[Fact]
		public void AnAmountStoredUnderACommaCultureReadsTheSameUnderADotCulture()
		{
			System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			string dir = TestFiles.NewFolder();
			try
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
				using (PersistentStock stock = OpenStock(dir))
				using (new StockWriteLock(stock))
				{
					AddDocument(stock, "invoices", 300);
					AttributeBuffer buffer = new AttributeBuffer();
					buffer.SetAttribute("Amount", 12.5m);
					stock.Stock.DocumentAt(0).FlushBuffer(buffer);
				}

				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
				using (PersistentStock stock = OpenStock(dir))
				using (new StockReadLock(stock))
				{
					Assert.Equal(12.5m, stock.Stock.DocumentAt(0)["Amount"]);
				}
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		static IDocumentSelection SelectAll(PersistentStock stock)
		{
			IDocumentSelection selection = new SelectionFactory().CreateSelection(stock);
			using (new StockReadLock(stock))
			{
				for (int i = 0; i < stock.Stock.DocumentCount; i++)
				{
					IDocument document = stock.Stock.DocumentAt(i);
					selection.AddDocument(document);
					for (int page = 0; page < document.PageCount; page++)
					{
						selection.GetPageSelection(document).AddPage(document.PageAt(page));
					}
				}
			}
			return selection;
		}

		[Fact]
		public void HomogenizeCommandBringsAllPagesToTheDeepestColourDepth()
		{
			string dir = TestFiles.NewFolder();
			using (PersistentStock stock = OpenStock(dir))
			{
				using (new StockWriteLock(stock))
				{
					AddDocument(stock, "mixed", 200, 220);
					IAttrImage first = stock.Stock.DocumentAt(0).PageAt(0).Image;
					first.Data = new ColorDepthConvertor(1).Process(first.Data);
				}
				using (new StockReadLock(stock))
				{
					Assert.Equal(1, stock.Stock.DocumentAt(0).PageAt(0).Image.BitsPerSample);
				}

				Callback callback = new Callback();
				new HomogenizeCommand(SelectAll(stock), callback).Process();
				Assert.True(callback.IsFinished);

				using (new StockReadLock(stock))
				{
					IDocument document = stock.Stock.DocumentAt(0);
					Assert.Equal(24, document.PageAt(0).Image.BitsPerSample);
					Assert.Equal(24, document.PageAt(1).Image.BitsPerSample);
					Assert.Equal(new Size(200, 100), document.PageAt(0).Image.Size);
				}
			}
		}

		[Fact]
		public void ExportCommandWritesEachDocumentAsMultipageTiffIntoTheExportFolder()
		{
			string dir = TestFiles.NewFolder();
			string exportDir = Path.Combine(dir, "export");
			using (PersistentStock stock = OpenStock(Path.Combine(dir, "stock")))
			{
				using (new StockWriteLock(stock))
				{
					AddDocument(stock, "a", 300, 300, 300);
					AddDocument(stock, "b", 250);
				}
				MemoryConfigNode node = new MemoryConfigNode();
				node.SetString("Path", exportDir);
				ExportCommandConfig config = new ExportCommandConfig();
				config.DeserializeConfiguration(node);

				new ExportCommand(config, SelectAll(stock), new Callback(), IntPtr.Zero).Process();
			}

			string[] first = Directory.GetFiles(Path.Combine(exportDir, "0"));
			Assert.Single(first);
			Assert.EndsWith(".tif", first[0]);
			using (Image image = Image.FromFile(first[0]))
			{
				Assert.Equal(3, image.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page));
			}
			Assert.Single(Directory.GetFiles(Path.Combine(exportDir, "1")));
		}

		[Fact]
		public void SetDocumentIndexCommandIndexesTheSelectedDocumentsAndTheIndexIsStored()
		{
			string dir = TestFiles.NewFolder();
			using (PersistentStock stock = OpenStock(dir))
			{
				using (new StockWriteLock(stock))
				{
					AddDocument(stock, "a", 100);
					AddDocument(stock, "b", 100);
				}
				IDocumentSelection selection = new SelectionFactory().CreateSelection(stock);
				using (new StockReadLock(stock))
				{
					selection.AddDocument(stock.Stock.DocumentAt(1));
				}
				new SetDocumentIndexCommand(selection, "INV-2024-0815", new Callback()).Process();
			}

			using (PersistentStock stock = OpenStock(dir))
			using (new StockReadLock(stock))
			{
				IDocumentIndex unindexed = stock.Stock.DocumentAt(0).DocumentIndex;
				Assert.True(unindexed == null || string.IsNullOrEmpty(unindexed.Index));
				IDocumentIndex index = stock.Stock.DocumentAt(1).DocumentIndex;
				Assert.Equal("INV-2024-0815", index.Index);
				Assert.True(index.IsValid);
				Assert.False(index.IsRecognizedByRecognitor);
			}
		}

		[Fact]
		public void SeparateBeforeCutsAtTheLastSelectedPageAndLeavesADocumentSelectedAsAWhole()
		{
			using (PersistentStock stock = OpenStock(TestFiles.NewFolder()))
			{
				IDocumentSelection selection = new SelectionFactory().CreateSelection(stock);
				using (new StockWriteLock(stock))
				{
					AddDocument(stock, "whole", 100, 110, 120);
					AddDocument(stock, "paged", 200, 210);
					selection.AddDocument(stock.Stock.DocumentAt(0));
					selection.AddDocument(stock.Stock.DocumentAt(1));
					selection.GetPageSelection(stock.Stock.DocumentAt(1)).AddPage(stock.Stock.DocumentAt(1).PageAt(1));
				}
				new SeparateBeforeCommand(selection, new Callback()).Process();

				using (new StockReadLock(stock))
				{
					Assert.Equal(3, stock.Stock.DocumentCount);
					Assert.Equal(3, stock.Stock.DocumentAt(0).PageCount);
					Assert.Equal(200, stock.Stock.DocumentAt(1).PageAt(0).Image.Size.Width);
					Assert.Equal(210, stock.Stock.DocumentAt(2).PageAt(0).Image.Size.Width);
				}
			}
		}

		/// <summary>
		/// An attribute buffer as the indexing mask fills it from the batch.
		/// </summary>
		class AttributeBuffer : Hashtable, IAttributeBuffer
		{
			public object GetAttributeNames() { return Keys; }
			public object GetAttribute(string name) { return this[name]; }
			public void SetAttribute(string name, object value) { this[name] = value; }
		}

		[Fact]
		public void BatchAttributesAreReadAgainAfterAWriteIsRolledBack()
		{
			using (PersistentStock stock = OpenStock(TestFiles.NewFolder()))
			{
				using (new StockWriteLock(stock))
					stock.Stock["Operator"] = "jdoe";
				using (new StockWriteLock(stock))
				{
					stock.Stock["Operator"] = "mmax";
					stock.MarkForRollback();
				}

				AttributeBuffer buffer = new AttributeBuffer();
				using (new StockReadLock(stock))
					stock.Stock.FillBuffer(buffer);
				Assert.Equal("jdoe", buffer.GetAttribute("Operator"));
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App;
using Nordaza.Scan.Areas;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.Indexing.FieldTypes;
using Nordaza.Scan.View;
using Xunit;
using XImaging;

namespace Enterprise.Tests
{
	/// <summary>
	/// The views (ScanView) and the indexing (ScanIndexing) as the scan application hosts them:
	/// a view is made by the view manager by its id over the selection of the stock's documents.
	/// </summary>
	public class ScanIndexingTests
	{
		internal static PersistentStock StockOfDocuments(string dir, params int[] pageCounts)
		{
			PersistentStock stock = new PersistentStock();
			stock.OpenDirectory(ref dir, true);
			using (new StockWriteLock(stock))
			{
				foreach (int pages in pageCounts)
				{
					IDocument document = stock.Stock.DocumentCreateAndAppend();
					for (int i = 0; i < pages; i++)
					{
						IPage page = document.PageCreateAndAppend();
						IAttrImage image = ((IComStockFactory)new ComStockFactory()).CreateAttrImage(stock);
						page.Image = image;
						using (Bitmap bitmap = new Bitmap(200, 280))
						{
							bitmap.SetResolution(200, 200);
							image.Data = new XImage(bitmap);
						}
					}
				}
			}
			return stock;
		}

		internal static IDocumentSelection SelectAll(PersistentStock stock)
		{
			IDocumentSelection selection = new SelectionFactory().CreateSelection(stock);
			using (new StockReadLock(stock))
				for (int i = 0; i < stock.Stock.DocumentCount; i++)
					selection.AddDocument(stock.Stock.DocumentAt(i));
			return selection;
		}

		/// <summary>Shows the view the manager makes for the id in a form, once the app is active.</summary>
		internal static Form ShowView(string viewId, ViewInitParams initParams)
		{
			CafeTestApplication.EnsureDisplay();
			IViewManager manager = new ViewManager();
			Control view = (Control)manager.CreateViewWindow(viewId, initParams, new MemoryConfigNode());
			Form form = new Form();
			form.Size = new Size(600, 500);
			view.Dock = DockStyle.Fill;
			form.Controls.Add(view);
			form.Show();
			CommandsDispatcher.Instance.AppActivated();
			Pump();
			return form;
		}

		internal static void Pump()
		{
			for (int i = 0; i < 20; i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}

		internal static IEnumerable<Control> All(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in All(child))
					yield return grandChild;
			}
		}

		[Fact]
		public void IndexingViewChecksTheMandatoryFieldAndKeepsTheValueTyped()
		{
			using (PersistentStock stock = StockOfDocuments(TestFiles.NewFolder(), 1))
			{
				IDocumentSelection selection = SelectAll(stock);
				IndexingMaskConfig config = new IndexingMaskConfig();
				config.Fields.Add(new Field("Amount", "Amount", new FieldTypeLong(), true));
				Indexing indexing = new Indexing(config, selection);
				ViewInitParams initParams = new ViewInitParams(selection, indexing, null, null, null,
					new RectangularAreaSync(), null, null, null, null, null, null);
				using (Form form = ShowView(typeof(ViewWindowIndexing).ToString(), initParams))
				{
					Assert.False(indexing.ValidateFields(false));

					TextBoxBase box = All(form).OfType<TextBoxBase>().First();
					box.Text = "42";
					Assert.True(indexing.ValidateFields(false));
					Assert.Equal(42L, Convert.ToInt64(((Field)indexing.IndexValues["Amount"]).Value));
				}
			}
		}

		[Fact]
		public void ASetShrinksToTheRowsItKeeps()
		{
			Field set = new Field("Lines", "Lines", new FieldTypeSet(), false);
			for (int i = 0; i < 4; i++)
				set.Children.Add(i, new Field("Amount" + i, "Amount", new FieldTypeString(), false));

			set.UpdateChildrenCount(1);

			Assert.Equal(1, set.Children.Count);
			Assert.Equal("Amount0", set.Children[0].Single().Name);
		}

		[Fact]
		public void ARowAddedToASetGivesItsInnerSetRowsOfItsOwn()
		{
			Field taxes = new Field("Taxes", "Taxes", new FieldTypeSet(), false);
			for (int i = 0; i < 2; i++)
				taxes.Children.Add(i, new Field("Rate" + i, "Rate", new FieldTypeString(), false));
			Field set = new Field("Lines", "Lines", new FieldTypeSet(), false);
			set.Children.Add(0, taxes);

			set.UpdateChildrenCount(2);
			set.Children[1].Single().UpdateChildrenCount(1);

			Assert.Equal(2, taxes.Children.Count);
		}

		[Fact]
		public void ASetReadBackKeepsTheRowsAfterAnEmptyRow()
		{
			// The saved rows of a set whose first row has no fields left.
			MemoryConfigNode node = new MemoryConfigNode();
			node.GetSubNode("0");
			node.GetSubNode("1").GetSubNode("Field0").SetString("FieldType", typeof(FieldTypeString).FullName);

			FieldCollection rows = new FieldCollection();
			rows.Deserialize(node);

			Assert.Equal(2, rows.Count);
			Assert.Empty(rows[0]);
			Assert.Single(rows[1]);
		}

		[Fact]
		public void PastingADecimalNumberIntoAFloatFieldKeepsItsSeparator()
		{
			CafeTestApplication.EnsureDisplay();
			FieldTypeFloat type = new FieldTypeFloat();
			using (TextBox box = (TextBox)type.CreateIndexingControl(null))
			{
				// the text after the paste; WM_PASTE then cleans the whole text
				box.Text = "-1" + System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + "5";
				box.SelectionStart = box.Text.Length;
				object[] paste = { Message.Create(box.Handle, 0x0302, IntPtr.Zero, IntPtr.Zero) };
				typeof(NumericTextBox).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(box, paste);
				Assert.Equal(-1.5f, type.ReadIndexingValue(box));
			}
		}

		[Fact]
		public void ResizingTheFormerParentOfADisposedIndexingDoesNotRenderItsMaskAgain()
		{
			CafeTestApplication.EnsureDisplay();
			using (PersistentStock stock = StockOfDocuments(TestFiles.NewFolder(), 1))
			using (UserControl parent = new UserControl { Width = 30 })
			{
				IndexingMaskConfig config = new IndexingMaskConfig();
				config.Fields.Add(new Field("Amount", "Amount", new FieldTypeLong(), true));
				Indexing indexing = new Indexing(config, SelectAll(stock));
				// too narrow for the label and its box: the mask is rebuilt on each resize
				indexing.SetParent(parent);
				indexing.Dispose();
				parent.Width = 400;
			}
		}

		static void DroppedOn(object sender, DragEventArgs e, IDocument target, int index)
		{
		}

		[Fact]
		public void ThumbnailsViewShowsEveryPageOfTheBatch()
		{
			using (PersistentStock stock = StockOfDocuments(TestFiles.NewFolder(), 2, 1))
			{
				IDocumentSelection selection = SelectAll(stock);
				ViewInitParams initParams = new ViewInitParams(selection, null, null, null, null,
					new RectangularAreaSync(), null, null, null, null, DroppedOn, null);
				using (Form form = ShowView(typeof(ViewWindowPageThumbnails).ToString(), initParams))
				{
					ListView list = All(form).OfType<ListView>().Single();
					Assert.Equal(3, list.Items.Count);
					Assert.Equal(new[] { "1 / 1", "1 / 2", "2 / 1" }, list.Items.Cast<ListViewItem>().Select(item => item.Text.Split(' ')[1] + " / " + item.Text.Split(' ').Last()));
				}
			}
		}
	}
}

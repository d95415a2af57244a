using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.Areas;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.View;
using Xunit;
using XImaging;

namespace Enterprise.Tests
{
	/// <summary>
	/// The tree, page and documents views (ScanView) as the scan application hosts them: the view
	/// manager makes each by its id over the selection of a stock's documents.
	/// </summary>
	public class ScanViewTests
	{
		static ViewInitParams Params(IDocumentSelection selection)
		{
			return Params(selection, new RectangularAreaSync());
		}

		static ViewInitParams Params(IDocumentSelection selection, RectangularAreaSync hiliteArea)
		{
			MemoryConfigNode machine = new MemoryConfigNode();
			return new ViewInitParams(selection, null, null, null, null, hiliteArea,
				new GroupSettings(machine), new ScanBatchSettings(machine), new ScanFolderSettings(machine), null, null, Archive);
		}

		static void Archive(object sender, EventArgs e)
		{
		}

		static IEnumerable<Node> Flat(NodeCollection nodes)
		{
			foreach (Node node in nodes)
			{
				yield return node;
				foreach (Node child in Flat(node.Nodes))
					yield return child;
			}
		}

		[Fact]
		public void TreeViewListsTheDocumentsOfTheStockByBatchAndFolder()
		{
			using (PersistentStock stock = ScanIndexingTests.StockOfDocuments(TestFiles.NewFolder(), 2, 1))
			{
				using (new StockWriteLock(stock))
				{
					stock.Stock.DocumentAt(0).ScanBatch = "B7";
					stock.Stock.DocumentAt(0).ScanFolder = "Invoices";
				}
				using (Form form = ScanIndexingTests.ShowView(typeof(ViewWindowTree).ToString(), Params(ScanIndexingTests.SelectAll(stock))))
				{
					TreeControl tree = ScanIndexingTests.All(form).OfType<TreeControl>().Single();
					Assert.Equal(new[] { "B7", "B7\\Invoices", "B7\\Invoices\\Doc1", "none", "none\\none", "none\\none\\Doc2" },
						Flat(tree.Nodes).Select(node => node.FullPath).OrderBy(path => path));
					// the rows are laid out from the top: the first root node is the first row
					Assert.Same(tree.Nodes[0], tree.GetNodeAt(5));
				}
			}
		}

		[Fact]
		public void PageViewShowsTheFocusedPage()
		{
			using (PersistentStock stock = ScanIndexingTests.StockOfDocuments(TestFiles.NewFolder(), 2))
			{
				IDocumentSelection selection = ScanIndexingTests.SelectAll(stock);
				IDocument document;
				using (new StockWriteLock(stock))
				using (Bitmap red = new Bitmap(300, 400))
				{
					document = stock.Stock.DocumentAt(0);
					using (Graphics g = Graphics.FromImage(red))
						g.Clear(Color.Red);
					red.SetResolution(100, 100);
					document.PageAt(1).Image.Data = new XImage(red);
				}
				using (new StockReadLock(stock))
					selection.SetFocus(document, document.PageAt(1));
				using (Form form = ScanIndexingTests.ShowView(typeof(ViewWindowPage).ToString(), Params(selection)))
				{
					ViewWindowPage view = ScanIndexingTests.All(form).OfType<ViewWindowPage>().Single();
					ImageControl image = ScanIndexingTests.All(view).OfType<ImageControl>().Single();
					Assert.Equal(new Size(300, 400), image.Image.Size);
					Assert.Equal("Document 1 / Page 2", view.Text);
					using (Bitmap shown = new Bitmap(image.Width, image.Height))
					{
						image.DrawToBitmap(shown, new Rectangle(Point.Empty, shown.Size));
						Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(20, 20).ToArgb());
					}
					// a page larger than the view is panned by a left drag, not selected in
					image.ScaleFactor = 4;
					Assert.False(image.SelectAreaMode);
				}
			}
		}

		[Fact]
		public void DetailViewShowsTheHiliteAreaOfTheFocusedPage()
		{
			using (PersistentStock stock = ScanIndexingTests.StockOfDocuments(TestFiles.NewFolder(), 1))
			{
				IDocumentSelection selection = ScanIndexingTests.SelectAll(stock);
				IDocument document;
				using (new StockWriteLock(stock))
				using (Bitmap page = new Bitmap(300, 400))
				{
					document = stock.Stock.DocumentAt(0);
					using (Graphics g = Graphics.FromImage(page))
					{
						g.Clear(Color.Red);
						g.FillRectangle(Brushes.Blue, 150, 0, 150, 400);
					}
					page.SetResolution(100, 100);
					document.PageAt(0).Image.Data = new XImage(page);
				}
				using (new StockReadLock(stock))
					selection.SetFocus(document, document.PageAt(0));
				// the area is the right half of the page (given in pixels at the page's 100 dpi)
				RectangularAreaSync hilite = new RectangularAreaSync();
				hilite.Area = new RectangularArea(150, 0, 300, 400, 100, 100);
				using (Form form = ScanIndexingTests.ShowView(typeof(DetailPageView).ToString(), Params(selection, hilite)))
				{
					DetailPageView view = ScanIndexingTests.All(form).OfType<DetailPageView>().Single();
					using (Bitmap shown = new Bitmap(view.Width, view.Height))
					{
						view.DrawToBitmap(shown, new Rectangle(Point.Empty, shown.Size));
						Assert.Equal(Color.Blue.ToArgb(), shown.GetPixel(10, 10).ToArgb());
					}
				}
			}
		}

		[Fact]
		public void DocumentsWindowListsDocumentsWithTheirPagesAndSelectsThePageChosen()
		{
			using (PersistentStock stock = ScanIndexingTests.StockOfDocuments(TestFiles.NewFolder(), 2, 1))
			{
				IDocumentSelection selection = ScanIndexingTests.SelectAll(stock);
				using (Form form = ScanIndexingTests.ShowView(typeof(ViewWindowDocuments).ToString(), Params(selection)))
				{
					ListBox list = ScanIndexingTests.All(form).OfType<ListBox>().Single();
					Assert.Equal(new[] { "Document 1", "Page 1", "Page 2", "Document 2", "Page 1" }, list.Items.Cast<object>().Select(item => item.ToString()));

					list.ClearSelected();
					list.SelectedIndex = 2;
					Assert.Equal(1, selection.Count);
					using (new StockReadLock(stock))
						Assert.Same(stock.Stock.DocumentAt(0).PageAt(1), selection.FocusedPage);
				}
			}
		}

		[Fact]
		public void DockFrameLaysOutTheSavedLeavesAndDocksThePageView()
		{
			using (PersistentStock stock = ScanIndexingTests.StockOfDocuments(TestFiles.NewFolder(), 1))
			{
				MemoryConfigNode layout = new MemoryConfigNode();
				layout.SetString("Direction", "Horizontal");
				string[] views = { typeof(ViewWindowTree).ToString(), typeof(ViewWindowDocuments).ToString() };
				for (int i = 0; i < views.Length; i++)
				{
					IConfigNode sequence = layout.GetSubNode("Sequence" + i);
					sequence.SetString("Type", "Leaf");
					sequence.SetString("Space", i == 0 ? "40" : "60");
					sequence.GetSubNode("Leaf0").SetString("ViewType", views[i]);
				}
				IConfigNode docking = layout.GetSubNode("DockingWindows");
				docking.SetString("ViewType", typeof(ViewWindowPage).ToString());
				docking.GetSubNode("WindowConfiguration").SetString("ViewWindowPage", "");

				CafeTestApplication.EnsureDisplay();
				IViewWindow frame = ((IViewManager)new ViewManager()).CreateViewWindow(typeof(ViewDockingWindows).ToString(), Params(ScanIndexingTests.SelectAll(stock)), layout);
				using (Form form = new Form { Size = new Size(800, 600) })
				{
					((Control)frame).Dock = DockStyle.Fill;
					form.Controls.Add((Control)frame);
					form.Show();
					ScanIndexingTests.Pump();

					TabbedGroups groups = ScanIndexingTests.All(form).OfType<TabbedGroups>().Single();
					TabGroupLeaf first = groups.FirstLeaf(), second = groups.NextLeaf(first);
					Assert.IsType<ViewWindowTree>(first.TabPages[0].Control);
					Assert.IsType<ViewWindowDocuments>(second.TabPages[0].Control);
					Assert.True(second.TabControl.Left > first.TabControl.Right - 1);
					Assert.Single(ScanIndexingTests.All(form).OfType<ViewWindowPage>());

					MemoryConfigNode saved = new MemoryConfigNode();
					frame.Save(saved);
					Assert.Equal(views[1], saved.GetSubNode("Sequence1").GetSubNode("Leaf0").GetString("ViewType"));
					Assert.Contains("DockingConfig", saved.GetSubNode("DockingWindows").GetSubNode("WindowConfiguration").GetString("ViewWindowPage"));
				}
			}
		}

		[Fact]
		public void DockFrameUpgradesALegacyLeafThatHoldsThePageViewAmongItsTabs()
		{
			using (PersistentStock stock = ScanIndexingTests.StockOfDocuments(TestFiles.NewFolder(), 1))
			{
				MemoryConfigNode layout = new MemoryConfigNode();
				IConfigNode leaf = layout.GetSubNode("Sequence0");
				leaf.SetString("Type", "Leaf");
				leaf.SetString("Space", "100");
				string[] views = { typeof(ViewWindowTree).ToString(), typeof(ViewWindowPage).ToString(), typeof(ViewWindowDocuments).ToString() };
				for (int i = 0; i < views.Length; i++)
					leaf.GetSubNode("Leaf" + i).SetString("ViewType", views[i]);

				CafeTestApplication.EnsureDisplay();
				IViewWindow frame = ((IViewManager)new ViewManager()).CreateViewWindow(typeof(ViewDockingWindows).ToString(), Params(ScanIndexingTests.SelectAll(stock)), layout);
				using (Form form = new Form { Size = new Size(800, 600) })
				{
					((Control)frame).Dock = DockStyle.Fill;
					form.Controls.Add((Control)frame);
					form.Show();
					ScanIndexingTests.Pump();

					TabGroupLeaf first = ScanIndexingTests.All(form).OfType<TabbedGroups>().Single().FirstLeaf();
					Assert.Equal(new[] { typeof(ViewWindowTree), typeof(ViewWindowDocuments) }, first.TabPages.Cast<Crownwood.DotNetMagic.Controls.TabPage>().Select(page => page.Control.GetType()));
					Assert.Single(ScanIndexingTests.All(form).OfType<ViewWindowPage>());
				}
			}
		}

		[Fact]
		public void AltWithANavigationKeyMovesTheFocusWhenScrollingIsNotUnified()
		{
			using (PersistentStock stock = ScanIndexingTests.StockOfDocuments(TestFiles.NewFolder(), 1, 1))
			{
				IDocumentSelection selection = ScanIndexingTests.SelectAll(stock);
				using (new StockReadLock(stock))
					selection.SetFocus(stock.Stock.DocumentAt(0), stock.Stock.DocumentAt(0).PageAt(0));
				KeyboardHandler.UnifiedScrollBehaviour = false;
				try
				{
					new KeyboardHandler(selection).KeyDownHandlerWithModifier(this, new KeyEventArgs(Keys.Down | Keys.Alt));
				}
				finally
				{
					KeyboardHandler.UnifiedScrollBehaviour = true;
				}
				using (new StockReadLock(stock))
					Assert.Same(stock.Stock.DocumentAt(1), selection.FocusedDocument);
			}
		}
	}
}

using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// The list of the documents window (written from its caller, ViewWindowDocuments): each
	/// document of the stock as a bold line, its pages indented under it. Choosing lines selects
	/// those pages (a document line all its pages) in the view's document selection and focuses
	/// the first; a change of the stock fills the list again, a change of the selection marks its
	/// pages. The right mouse button shows the page and document operations of the host.
	/// </summary>
	public class DocumentListBox : ListBox
	{
		private readonly ViewInitParams m_initParams;
		private readonly IDocumentSelection m_selection;
		private bool m_updating;

		public GetMenuItems PageOperations { get; set; }
		public GetMenuItems DocumentOperations { get; set; }
		public KeyDownHandler OnScrollKeyDown { get; set; }
		public ClickHandler OnScrollClick { get; set; }

		/// <summary>A line of the list: a document, or a page of it.</summary>
		private sealed class Line
		{
			public IDocument Document;
			public IPage Page;
			public string Text;
			public override string ToString() { return Text; }
		}

		public DocumentListBox(ViewInitParams initParams)
		{
			m_initParams = initParams;
			m_selection = initParams.selection;
			m_selection.PersistentStock.StockChange += PersistentStock_StockChange;
			m_selection.SelectionChange += Selection_SelectionChange;
			Fill();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_selection.PersistentStock.StockChange -= PersistentStock_StockChange;
				m_selection.SelectionChange -= Selection_SelectionChange;
			}
			base.Dispose(disposing);
		}

		private void PersistentStock_StockChange(object sender)
		{
			if (InvokeRequired) BeginInvoke(new MethodInvoker(Fill)); else Fill();
		}

		private void Selection_SelectionChange(object sender)
		{
			if (InvokeRequired) BeginInvoke(new MethodInvoker(MarkSelection)); else MarkSelection();
		}

		/// <summary>One line per document and one per page, in the order of the stock.</summary>
		private void Fill()
		{
			m_updating = true;
			BeginUpdate();
			try
			{
				Items.Clear();
				using (new StockReadLock(m_selection.PersistentStock))
				{
					IDocument[] documents = m_selection.PersistentStock.Stock.Documents;
					for (int d = 0; d < documents.Length; d++)
					{
						Items.Add(new Line { Document = documents[d], Text = StringTable.GetString("Document") + " " + (d + 1) });
						IPage[] pages = documents[d].Pages;
						for (int p = 0; p < pages.Length; p++)
							Items.Add(new Line { Document = documents[d], Page = pages[p], Text = StringTable.GetString("Page") + " " + (p + 1) });
					}
				}
			}
			finally
			{
				EndUpdate();
				m_updating = false;
			}
			MarkSelection();
		}

		/// <summary>Marks the lines of the pages the selection holds.</summary>
		private void MarkSelection()
		{
			m_updating = true;
			try
			{
				using (new StockReadLock(m_selection.PersistentStock))
				{
					for (int i = 0; i < Items.Count; i++)
					{
						Line line = (Line)Items[i];
						IPageSelection pages = m_selection.IsSelected(line.Document) ? m_selection.GetPageSelection(line.Document) : null;
						SetSelected(i, line.Page != null && pages != null && pages.IsSelected(line.Page));
					}
				}
			}
			finally
			{
				m_updating = false;
			}
		}

		/// <summary>The chosen lines become the selection, the first chosen page its focus.</summary>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (m_updating || SelectedItems.Count == 0)
				return;

			ArrayList docs = new ArrayList();
			Hashtable pagesOf = new Hashtable();
			IDocument focusDocument = null;
			IPage focusPage = null;
			using (new StockReadLock(m_selection.PersistentStock))
			{
				foreach (Line line in SelectedItems)
				{
					ArrayList pages = (ArrayList)pagesOf[line.Document];
					if (pages == null)
					{
						pagesOf[line.Document] = pages = new ArrayList();
						docs.Add(new DocWithPages(line.Document, pages));
					}
					IPage[] chosen = line.Page != null ? new IPage[] { line.Page } : line.Document.Pages;
					foreach (IPage page in chosen)
						if (!pages.Contains(page)) pages.Add(page);
					if (focusPage == null && chosen.Length > 0)
					{
						focusDocument = line.Document;
						focusPage = chosen[0];
					}
				}
			}
			m_updating = true;
			try
			{
				m_selection.ReplaceSelection(docs);
				if (focusPage != null)
					using (new StockReadLock(m_selection.PersistentStock))
						m_selection.SetFocus(focusDocument, focusPage);
			}
			finally
			{
				m_updating = false;
			}
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			base.OnMeasureItem(e);
			e.ItemHeight = Font.Height + 4;
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index < 0 || e.Index >= Items.Count)
				return;
			Line line = (Line)Items[e.Index];
			Rectangle bounds = e.Bounds;
			if (line.Page != null)
				bounds = new Rectangle(bounds.X + 16, bounds.Y, bounds.Width - 16, bounds.Height);
			using (Font font = line.Page == null ? new Font(Font, FontStyle.Bold) : new Font(Font, FontStyle.Regular))
				TextRenderer.DrawText(e.Graphics, line.Text, font, bounds, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
			e.DrawFocusRectangle();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (OnScrollKeyDown != null) OnScrollKeyDown(this, e);
			if (!e.Handled) base.OnKeyDown(e);
		}

		protected override void OnClick(EventArgs e)
		{
			if (OnScrollClick != null) OnScrollClick(this, e);
			base.OnClick(e);
		}

		/// <summary>The right mouse button shows the host's operations on the selection.</summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button != MouseButtons.Right)
				return;
			ContextMenuStrip menu = new ContextMenuStrip();
			try
			{
				AddItems(menu.Items, PageOperations == null ? null : PageOperations(m_selection));
				AddItems(menu.Items, DocumentOperations == null ? null : DocumentOperations(m_selection));
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex, "2.LOGSEV");
			}
			if (menu.Items.Count > 0)
				menu.Show(this, e.Location);
		}

		private static void AddItems(ToolStripItemCollection target, MenuItem[] items)
		{
			if (items == null)
				return;
			if (target.Count > 0)
				target.Add(new ToolStripSeparator());
			foreach (MenuItem item in items)
			{
				if (item == null)
				{
					target.Add(new ToolStripSeparator());
					continue;
				}
				ToolStripMenuItem entry = new ToolStripMenuItem(item.name, item.image);
				entry.ToolTipText = item.description;
				entry.Tag = item.tag;
				if (item.clickHandler != null) entry.Click += item.clickHandler;
				if (item.updateHandler != null) entry.DropDownOpening += item.updateHandler;
				if (item.subItems != null) AddItems(entry.DropDownItems, item.subItems);
				target.Add(entry);
			}
		}
	}
}

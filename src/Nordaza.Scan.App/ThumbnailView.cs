using System;
using System.Drawing;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.View;
using Nordaza.Scan.Areas;

namespace Nordaza.Scan.App
{
	internal delegate void SelectionChangedEventHandler(ThumbnailView source);

	internal delegate void StatusBarUpdatedEventHandler(string documents, string pages);

	/// <summary>
	/// The browse state's view of the stock: the page thumbnails of the scan views (ScanView's view
	/// manager creates them over a selection of all documents), or the list of documents.
	/// </summary>
	internal class ThumbnailView : UserControl
	{
		private readonly AppGlobals m_globals;
		private readonly IDocumentSelection m_selection;
		private readonly Control m_pageView;
		private readonly DocumentView m_documentView;
		private Control m_lastFocusedView;
		private ToolStripButtonTwoImages m_statusbarButton;
		private Image m_imageLarge;
		private string m_toolTipText;

		public event SelectionChangedEventHandler ThumbSelectionChanged;
		public event StatusBarUpdatedEventHandler StatusBarUpdated;

		public ThumbnailView(AppGlobals globals)
		{
			m_globals = globals;
			Dock = DockStyle.Fill;
			m_selection = new SelectionFactory().CreateSelection(globals.PersistentStock);
			SelectAll();
			ViewInitParams initParams = new ViewInitParams(m_selection, null, null, null, null,
				new RectangularAreaSync(), globals.StaticGroups, globals.StaticBatches, globals.StaticFolders, globals.IndexSettings, PagesDropped, null);
			m_pageView = (Control)((IViewManager)ViewManager.Default).CreateViewWindow(typeof(ViewWindowPageThumbnails).ToString(), initParams, globals.UserConfig.GetSubNode("Thumbnails"));
			m_pageView.Dock = DockStyle.Fill;
			m_documentView = new DocumentView(m_selection);
			m_documentView.Visible = false;
			Controls.Add(m_pageView);
			Controls.Add(m_documentView);
			m_lastFocusedView = m_pageView;
			m_selection.SelectionChange += delegate(object sender) { OnSelectionChanged(); };
			m_selection.FocusChange += delegate(object sender) { OnSelectionChanged(); };
		}

		/// <summary>The selection of the documents the view shows.</summary>
		public IDocumentSelection Selection { get { return m_selection; } }

		private void SelectAll()
		{
			using (new StockReadLock(m_globals.PersistentStock))
			{
				m_selection.Clear();
				foreach (IDocument doc in m_globals.PersistentStock.Stock.Documents)
					m_selection.AddDocument(doc);
			}
		}

		/// <summary>Pages dragged within the thumbnails move to where they are dropped.</summary>
		private void PagesDropped(object sender, DragEventArgs e, IDocument targetDocument, int index)
		{
			new CommandProcessor().Do(new InteractiveCommandFactory().MoveToPage(m_selection, targetDocument, index));
			UpdateStatusBar();
		}

		private void OnSelectionChanged()
		{
			if (ThumbSelectionChanged != null)
				ThumbSelectionChanged(this);
		}

		/// <summary>Reports the number of documents and pages of the stock to the status bar.</summary>
		public void UpdateStatusBar()
		{
			int documents = 0, pages = 0;
			using (new StockReadLock(m_globals.PersistentStock))
			{
				foreach (IDocument doc in m_globals.PersistentStock.Stock.Documents)
				{
					documents++;
					pages += doc.Pages.Length;
				}
			}
			if (StatusBarUpdated != null)
				StatusBarUpdated(String.Format(StringTable.GetString("Documents: {0}"), documents), String.Format(StringTable.GetString("Pages: {0}"), pages));
		}

		/// <summary>The number of pages selected.</summary>
		public int StatusBarPages { get { return m_selection.TotalPageCount; } }

		public int StatusBarPagesSelected { get; set; }

		public Image ImageLarge
		{
			get { return m_imageLarge; }
			set { m_imageLarge = value; if (m_statusbarButton != null) m_statusbarButton.ImageLarge = value; }
		}

		public string ToolTipText
		{
			get { return m_toolTipText; }
			set { m_toolTipText = value; if (m_statusbarButton != null) m_statusbarButton.ToolTipText = value; }
		}

		/// <summary>The tool bar button that shows how many pages are selected.</summary>
		public ToolStripItem CreateStatusbarButton()
		{
			m_statusbarButton = new ToolStripButtonTwoImages(m_toolTipText);
			m_statusbarButton.ImageLarge = m_imageLarge;
			m_statusbarButton.Alignment = ToolStripItemAlignment.Right;
			return m_statusbarButton;
		}

		public object LastFocusedView { get { return m_lastFocusedView; } }

		public string DocumentSelectionStatus
		{
			get { return String.Format(StringTable.GetString("{0} documents selected"), m_selection.Count); }
		}

		public string PageSelectionStatus
		{
			get { return String.Format(StringTable.GetString("{0} pages selected"), m_selection.TotalPageCount); }
		}

		public object AliasCommandControl { get { return m_lastFocusedView; } }

		/// <summary>Switches between the page thumbnails and the document list.</summary>
		public void ChangeDocPageView()
		{
			bool showDocuments = m_lastFocusedView == m_pageView;
			m_documentView.Visible = showDocuments;
			m_pageView.Visible = !showDocuments;
			m_lastFocusedView = showDocuments ? (Control)m_documentView : m_pageView;
			if (showDocuments)
				m_documentView.Fill();
			m_lastFocusedView.Focus();
		}

		public void ZoomSize(ZoomSize s)
		{
		}

		public bool HandleKeyDown(KeyEventArgs e)
		{
			return false;
		}

		public int GetCommandState(int command)
		{
			return (int)CommandStates.CommandStateUnsupported;
		}

		/// <summary>Keeps the thumbnails' settings in the user's configuration.</summary>
		public void Save()
		{
			((IViewWindow)m_pageView).Save(m_globals.UserConfig.GetSubNode("Thumbnails"));
		}

		public void ExitResources()
		{
			m_pageView.Dispose();
		}
	}

	/// <summary>The documents of the selection, one line each.</summary>
	internal class DocumentView : ListBox
	{
		private readonly IDocumentSelection m_selection;

		public DocumentView(IDocumentSelection selection)
		{
			m_selection = selection;
			Dock = DockStyle.Fill;
		}

		public void Fill()
		{
			Items.Clear();
			using (new StockReadLock(m_selection.PersistentStock))
			{
				for (int i = 0; i < m_selection.Count; i++)
					Items.Add(String.Format("{0} ({1})", i + 1, m_selection[i].Pages.Length));
			}
		}
	}

	/// <summary>The context menu of the thumbnails: switch the view, refresh.</summary>
	internal class ThumbnailViewContextMenu : ContextMenuStrip
	{
		public ThumbnailViewContextMenu(AppGlobals globals, ThumbnailView view)
		{
			Items.Add(StringTable.GetString("Switch view"), null, delegate { view.ChangeDocPageView(); });
			Items.Add(StringTable.GetString("Refresh"), null, delegate { view.UpdateStatusBar(); });
			view.ContextMenuStrip = this;
		}
	}

	/// <summary>The pages scanned in this session, as the status bar shows them.</summary>
	internal static class ScanCount
	{
		public static int Count;
		public static string String { get { return System.String.Format(StringTable.GetString("Scanned: {0}"), Count); } }
	}

	/// <summary>The pages archived in this session, as the status bar shows them.</summary>
	internal static class ArchiveCount
	{
		public static int Count;
		public static string String { get { return System.String.Format(StringTable.GetString("Archived: {0}"), Count); } }
	}
}

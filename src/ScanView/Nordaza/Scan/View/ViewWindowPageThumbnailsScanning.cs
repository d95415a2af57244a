/*
 * Shows scanning thumbnails that grow one page at a time: the initial fill adds only the last page
 * of the last document or the last selected page, and in selected-pages mode each page arriving
 * from the persistent stock is appended as a new row and focused. AddPage builds the list item,
 * reuses an already obtained thumbnail image only when its timestamp and markers still match, and
 * places the item on a grid keyed by document and page number.
 */
using System;
using System.Diagnostics;
using ViewInitParams=Nordaza.Scan.View.ViewInitParams;
using IViewManager=Nordaza.Scan.View.IViewManager;
using IViewWindow=Nordaza.Scan.View.IViewWindow;
using ViewInfo=Nordaza.Scan.View.ViewInfo;
using IConfigNode=Nordaza.Clients.ConfigManager.IConfigNode;

using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// Thumbnail view for scanning only (no grouping).
	/// </summary>
	[ViewInfo("ThumbnailsScanning", ShowInMenu=false)]
	public class ViewWindowPageThumbnailsScanning : ViewWindowPageThumbnails
	{

		public ViewWindowPageThumbnailsScanning(ViewInitParams initParams, IConfigNode config, IViewManager manager) 
			: base(initParams, config, manager, false)
		{
			
			// Only in selected-pages mode does the view follow new pages from the persistent
			// stock; Dispose removes the same handler.
			if(m_displayedDocuments == DisplayedDocuments.SelectedPages && m_selection != null)
			{
				m_selection.PersistentStock.PageChange += new Nordaza.Scan.DocumentModel.PageChangeEventHandler(PersistentStock_PageChange);
			}
            
            //ScanDc e.g. wait for the last obtained thumbnail to be displayed before 
            //continuing with further processing.
            bScanViewThumbnialActive = true;
		}


		protected override void Dispose(bool disposing)
		{
            System.Diagnostics.Trace.WriteLine("ENTER ViewWindowPageThumbnailsScanning.Dispose");
            lock(this)
			{
				m_bDisposed = true;
				if(disposing && m_selection != null)
				{
					// A new delegate over the same target and method compares equal, so this
					// removes the handler added in the constructor.
					m_selection.PersistentStock.PageChange -= new PageChangeEventHandler(PersistentStock_PageChange);
				}
				base.Dispose(disposing);
			}
            //ScanDc e.g. wait for the last obtained thumbnail to be displayed before 
            //continuing with further processing.
            bScanViewThumbnialActive = false;
            System.Diagnostics.Trace.WriteLine("LEAVE ViewWindowPageThumbnailsScanning.Dispose");
        }

		/// <summary>
		/// Adds the last page of the last document
		/// </summary>
		protected override void FillView(IDocument[] docs)
		{
			try 
			{
				int docCount = docs.Length;
				if(docCount == 0)
					return;
				
				// Only the very last page of the last document is shown.
				IDocument doc = docs[docCount-1];
				int pageCount = doc.PageCount;
				if(pageCount == 0)
					return;

				IPage page = doc.PageAt(pageCount-1);
				AddPage(doc, page, docCount, pageCount);	
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex,"2.LOGSEV");
			}
		}

		/// <summary>
		/// Adds the last selected page
		/// </summary>
		protected override void FillView(IDocumentSelection selection)
		{
			if( selection.Count==0)
				return;

			IDocument doc = selection[selection.Count-1];
			if(selection.GetPageSelection(doc).Count == 0)
				return;
            
			IPage page = selection.GetPageSelection(doc)[selection.GetPageSelection(doc).Count-1];
			if(doc != null && page != null)
			{
				AddPage(doc, page, selection.Count, selection.GetPageSelection(doc).Count);
				m_selection_FocusChange(selection);
			}
		}


		private void AddPage( IDocument doc, IPage page, int iDoc, int iPage)
		{
			m_updating = true;
			m_listView.BeginUpdate();
            
			IAttrImage imgAttr = page.Image;
            
			EMarkers markers = (EMarkers)(
				(page.IsInGroup("marker:default") ? EMarkers.Default : 0) |
				(page.IsInGroup("marker:delete") ? EMarkers.Delete : 0) |
				(page.IsInGroup("marker:quality") ? EMarkers.BadQuality : 0));

			int imageIndex = 0;

			// A cached thumbnail is reused only if the image's timestamp and markers are
			// unchanged; otherwise image index 0 is used.
			if(m_obtainedThumbnails.ContainsKey(imgAttr))
			{
				ThumbnailInfo thumbInfo = m_obtainedThumbnails[imgAttr];
				if(thumbInfo.timeStamp == imgAttr.TimeStamp && thumbInfo.markers == markers)
					imageIndex = thumbInfo.imageIndex;
			}

			// Pads the document number to three characters: 7 becomes "  7", 42 becomes " 42", and
			// 123 stays as is.
			string strDoc = (iDoc <= 9) ? "  "+iDoc.ToString() : ((iDoc <= 99) ? " "+iDoc.ToString() : iDoc.ToString());

			XPListview.XPListViewItem viewItem =
				new XPListview.XPListViewItem(new string[]{
															  m_docString + " " + iDoc.ToString() + " / "+ m_pageString +" "+iPage.ToString(),
															  m_documentString+" "+ strDoc},
				imageIndex);


			viewItem.Tag = new ItemData(doc, page, markers, imgAttr, imgAttr.TimeStamp);
			// Recorded before Add, so the current count equals the index the new item receives.
			m_items[imgAttr] = m_listView.Items.Count;
			m_listView.Items.Add(viewItem);
			// Grid spacing adds 30 pixels to the thumbnail size. Example: with 128x96 thumbnails,
			// document 3, page 2 is placed at (158, 252).
			m_listView.SetItemPosition(viewItem, new System.Drawing.Point( (iPage-1)*(m_thumbnailSizeX+30), (iDoc-1)*(m_thumbnailSizeY+30)));

			m_listView.EndUpdate();
			m_updating = false;
		}


		/// <summary>
		/// Receives updated pages (persistent stock)
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="pages">all updated pages</param>
		private void PersistentStock_PageChange(object sender, Nordaza.Scan.DocumentModel.IPage[] pages)
		{
			// Each changed page gets the next running number as its row and page 1, so pages stack
			// vertically; focusing each in turn leaves the last one focused. The stock stays
			// read-locked while the items are built.
			using( new StockReadLock(m_selection.PersistentStock) )
			{
				foreach(IPage page in pages)
				{
					m_pageCount++;
					AddPage(null, page, m_pageCount, 1);
					
					m_selection.SetFocus(null,page);
				}
			}
		}

		private int m_pageCount;
		private System.Collections.Hashtable m_SelectedPages = new System.Collections.Hashtable();
	}
}

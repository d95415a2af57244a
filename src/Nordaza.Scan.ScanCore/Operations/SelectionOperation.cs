/*
 * Static helpers that change a document selection while holding a stock read lock; the private
 * constructor keeps the class from being instantiated.
 */
using System;

using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	public class SelectionOperation
	{
		private SelectionOperation()
		{
			// nothing
		}

		public static void InvertSelection(IDocumentSelection selection)
		{
			using (new StockReadLock(selection.PersistentStock)) {
				for (int docIndex=0; docIndex<selection.Stock.DocumentCount; docIndex++) {
					IDocument document = selection.Stock.DocumentAt(docIndex);
					IPageSelection pageSel = selection.GetPageSelection(document);
					if (pageSel==null) {
						selection.AddDocument(document);
						pageSel = selection.GetPageSelection(document);
					}
					// allDeselected becomes true once any page is newly selected. A document whose
					// pages were all selected, or that has no pages, ends with none selected and
					// is removed. Example: pages A and B both selected become unselected, so the
					// document leaves the selection.
					bool allDeselected = false;
					for (int pageIndex=0; pageIndex<document.PageCount; pageIndex++) {
						IPage page = document.PageAt(pageIndex);
						if (pageSel.IsSelected(page)) {
							pageSel.Remove(page);
						} else {
							pageSel.AddPage(page);
							allDeselected = true;
						}
					}
					if (!allDeselected) {
						selection.Remove(document, true);
					}
				}
			}
		}

		public static void SelectDocAtIndex(IDocumentSelection selection, int docIndex, int pageIndex)
		{
			using (new StockReadLock(selection.PersistentStock)) {
				// Out-of-range indexes throw before anything changes; otherwise the page is added
				// and any existing selection is kept.
				if (docIndex<0 || docIndex>=selection.Stock.DocumentCount) {
					throw new Exception("Document index out of bound");
				}
				IDocument document = selection.Stock.DocumentAt(docIndex);
				if (pageIndex<0 || pageIndex>=document.PageCount) {
					throw new Exception("Page index out of bound");
				}
				IPageSelection pageSel = selection.GetPageSelection(document);
				if (pageSel==null) {
					selection.AddDocument(document);
					pageSel = selection.GetPageSelection(document);
				}
				IPage page = document.PageAt(pageIndex);
				if (!pageSel.IsSelected(page)) {
					pageSel.AddPage(page);
				}
			}
		}
		
	}
}

using System;
using System.Collections;

using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	/// <summary>
	/// Summary description for SeparateSupport.
	/// </summary>
	public class SeparateSupport
	{
		/// <summary>
		/// Moves every page after the given page into a new document placed right after selDoc; if
		/// the page is the last one, the new document stays empty. Example: page at index 1 of 4
		/// moves pages 2 and 3.
		/// </summary>
		public static IDocument SeparateAfterPage(IPersistentStock stock, IDocument selDoc, IPage page) 
		{
			// first find the document indexes of the document in the stock
			int pos = 0;
			while (pos < stock.Stock.DocumentCount && stock.Stock.DocumentAt(pos) != selDoc) pos++;
			if (pos == stock.Stock.DocumentCount)
				throw new ApplicationException("Attempted to separate after page in a document that is not in the stock");

			int pageIndex = 0;
			IPage pg = page;
			while (pageIndex < selDoc.PageCount && selDoc.PageAt(pageIndex) != pg) pageIndex++; // Find the Page in the document
			if (pageIndex == selDoc.PageCount)
				throw new ApplicationException("Attempted to separate after page that is not in the document");

			// create a new document and move it after selDoc in the stock
			IDocument newDoc = stock.Stock.DocumentCreateAndAppend();
			// Appended at the end first, then moved to pos + 1 so it sits directly behind selDoc.
			stock.Stock.DocumentMove(pos + 1, stock.Stock.DocumentIndexOf(newDoc));
		
			// create a list of pages that belong to the new document
			ArrayList toMove = new ArrayList();
			for (int i = pageIndex + 1; i < selDoc.PageCount; i++) 
			{
				toMove.Add(selDoc.PageAt(i));
			}

			// move the pages to the new document
			foreach (IPage p in toMove)
			{
				// Copied inside the loop, so an empty new document does not inherit group, batch
				// or folder.
				newDoc.Group = selDoc.Group;
				newDoc.ScanBatch = selDoc.ScanBatch;
				newDoc.ScanFolder = selDoc.ScanFolder;

				// Append the page to the new document
				selDoc.PageMove(newDoc, newDoc.PageCount, selDoc.PageIndexOf(p));
			}

			return newDoc;
		}

		/// <summary>
		/// Like SeparateAfterPage but the given page goes to the new document as well; at index 0
		/// nothing is cut and selDoc itself is returned.
		/// </summary>
		public static IDocument SeparateBeforePage(IPersistentStock stock, IDocument selDoc, IPage page) 
		{
			// first find the document indexes of the document in the stock
			int pos = 0;
			while (pos < stock.Stock.DocumentCount && stock.Stock.DocumentAt(pos) != selDoc) pos++;
            if (pos == stock.Stock.DocumentCount)
                throw new ApplicationException("Attempted to separate before page in a document that is not in the stock");

            int pageIndex = 0;
            IPage pg = page;
            while (pageIndex < selDoc.PageCount && selDoc.PageAt(pageIndex) != pg) pageIndex++; // find the page in the document
            if (pageIndex == selDoc.PageCount)
                throw new ApplicationException("Attempted to separate before page that is not in the document");

            if (pageIndex == 0) return selDoc;  // no need to cut

            // create a new document and move it after selDoc in the stock
			IDocument newDoc = stock.Stock.DocumentCreateAndAppend();
			stock.Stock.DocumentMove(pos + 1, stock.Stock.DocumentIndexOf(newDoc));

		
			// create a list of pages that belong to the new document
			ArrayList toMove = new ArrayList();
            for (int i = pageIndex; i < selDoc.PageCount; i++)
            {
                toMove.Add(selDoc.PageAt(i));
            }

			// move the pages to the new document
			foreach (IPage p in toMove)
			{
				selDoc.PageMove(newDoc, newDoc.PageCount, selDoc.PageIndexOf(p));
			}
            return newDoc;
		}

		/// <summary>
		/// Moves the selection and focus of pages that went to newDoc over to it; oldDoc is dropped
		/// from the selection once none of its pages remain selected.
		/// </summary>
		public static void UpdateSelectionAfterSeparation(IDocumentSelection documentSelection, IDocument oldDoc, IDocument newDoc) 
		{
			// try to get a page selection for the old doc
			IPageSelection selPages = documentSelection.GetPageSelection(oldDoc);
			if (selPages == null) return; // that means the whole doc is selected and will be automatically updated

			// Find the page that is focused
			IPage focusedPage = null;
			// find the selected pages that belong to the new doc and create a page selection for it
			ArrayList selectedPages = new ArrayList();

			
			foreach (IPage page in newDoc.Pages) 
			{
				if (selPages.IsSelected(page)) selectedPages.Add(page);
				if (documentSelection.FocusedPage == page) focusedPage = page;
			}

			// only add the selection when there are selected pages	
			if (selectedPages.Count > 0) documentSelection.AddDocument(newDoc);
			if (focusedPage != null) documentSelection.SetFocus(newDoc,focusedPage);

				
			// Null when no pages were selected; the loop below is then empty, so it is never used.
			IPageSelection newPages = documentSelection.GetPageSelection(newDoc);
			foreach (IPage page in selectedPages) 
			{
                selPages.Remove(page);
				newPages.AddPage(page);
			}

			// If we moved all selected Pages to the new Document, that means we shall not select the old Document anymore
			if (selPages.Count == 0) 
			{
				documentSelection.Remove(oldDoc, true);
			}
		}
	}
}

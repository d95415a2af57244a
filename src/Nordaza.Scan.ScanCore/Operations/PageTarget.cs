/*
 * Inserts moved pages into one document after a given page, or at the front when the index is 0.
 * After each move the moved page becomes the new insertion point, so a run of pages keeps its
 * order: with A,B,C and index 2, moving X then Y gives A,B,X,Y,C.
 */
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	public class PageTarget : IMoveTarget
	{
		private IDocument	m_document;
		private IPage		m_insertPage;

		public PageTarget(IDocument document, int pageIndex)
		{
			m_document = document;
			if (pageIndex>0) {
				m_insertPage = document.PageAt(pageIndex-1);
			}
		}

		#region IMoveTarget Members

		public void MovePage(IDocument sourceDocument, IPage page)
		{
			if (m_insertPage==null) {
				sourceDocument.PageMove(m_document, 0, sourceDocument.PageIndexOf(page));
			} else {
				InsertAfterPage(sourceDocument, page);
			}
			m_insertPage = page;
		}

		public void AddPageToSelection(IDocumentSelection documentSelection, IPage page)
		{
			if (documentSelection.GetPageSelection(m_document)==null) {
				documentSelection.AddDocument(m_document);
			}
			documentSelection.GetPageSelection(m_document).AddPage(page);
		}

		private void InsertAfterPage(IDocument sourceDocument, IPage page)
		{
			// The insertion page's position is looked up on every move because earlier moves shift
			// indexes. If that page is not in the document, no move takes place.
			for (int docPageIndex=0; docPageIndex<m_document.PageCount; docPageIndex++) {
				IPage outpage = m_document.PageAt(docPageIndex);
				if (outpage==m_insertPage) {
					sourceDocument.PageMove(m_document, docPageIndex+1, sourceDocument.PageIndexOf(page));
					break;
				}
			}
		}

		public IDocument GetTargetDocument()
		{
			return m_document;
		}

		public IPage GetTargetPage()
		{
			return m_insertPage;
		}

		#endregion
	}
}

/*
 * Moves pages into one new document that is created lazily on the first MovePage call and then
 * placed at the stock index given to the constructor. Each moved page is appended after those
 * already moved, so their order is kept.
 */
using Nordaza.Scan.DocumentModel;


namespace Nordaza.Scan.ScanCore.Operations
{
	public class DocumentTarget : IMoveTarget
	{
		private IStock	m_stock;
		private int		m_documentIndex;

		private IDocument	m_document;

		public DocumentTarget(IStock stock, int adocumentIndex)
		{
			m_stock =stock;
			m_documentIndex = adocumentIndex;
		}

		#region IMoveTarget Members

		public void MovePage(IDocument sourceDocument, IPage page)
		{
			// Creation waits for the first page, so until then GetTargetDocument returns null and
			// AddPageToSelection has no document to work with.
			if (m_document==null) {
				m_document = m_stock.DocumentCreateAndAppend();
				m_stock.DocumentMove(m_documentIndex, m_stock.DocumentIndexOf(m_document));
			}
			sourceDocument.PageMove(m_document, m_document.PageCount, sourceDocument.PageIndexOf(page));
		}

		public void AddPageToSelection(IDocumentSelection documentSelection, IPage page)
		{
			if (documentSelection.GetPageSelection(m_document)==null) {
				documentSelection.AddDocument(m_document);
			}
			documentSelection.GetPageSelection(m_document).AddPage(page);
		}

		public IDocument GetTargetDocument()
		{
			return m_document;
		}

		#endregion
	}
}

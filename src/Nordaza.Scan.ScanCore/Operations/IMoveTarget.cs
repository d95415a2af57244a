/*
 * Describes the destination of a page move: it takes a page with its source document, adds a page
 * to a selection and exposes the target document.
 */
using Nordaza.Scan.DocumentModel;



namespace Nordaza.Scan.ScanCore.Operations
{
	public interface IMoveTarget
	{
		void MovePage(IDocument sourceDocument, IPage page);
		void AddPageToSelection(IDocumentSelection documentSelection, IPage page);
		IDocument GetTargetDocument();
	}
}

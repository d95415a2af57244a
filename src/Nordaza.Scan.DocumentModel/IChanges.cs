/*
 * Notification sink for changes to the stock, a document, an image attribute, and for page
 * updates, creation and removal.
 */
namespace Nordaza.Scan.DocumentModel
{
	public interface IChanges
	{
		void NotifyStockChanged();
		void NotifyDocumentChanged(IDocument doc);
		void NotifyImageChanged(IAttrImage image);
		void NotifyPageChanged(IPage page);
		void NotifyPageCreated(IPage page);
		void NotifyPageRemoved(IPage page);
	}
}

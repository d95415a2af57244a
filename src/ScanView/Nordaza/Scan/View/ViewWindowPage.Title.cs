using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.View
{
	/// <summary>The rest of the page view (written from its caller, UpdateView).</summary>
	public partial class ViewWindowPage
	{
		/// <summary>Names the page shown in the view's title: "Document 2 / Page 1" (numbers from 1).</summary>
		private void UpdateTitle()
		{
			IDocumentSelection selection = m_initParams.selection;
			if (selection.FocusedDocument == null || selection.FocusedPage == null)
			{
				Text = string.Empty;
				return;
			}
			using (new StockReadLock(selection.PersistentStock))
			{
				Text = StringTable.GetString("Document") + " " + (selection.Stock.DocumentIndexOf(selection.FocusedDocument) + 1)
					+ " / " + StringTable.GetString("Page") + " " + (selection.FocusedDocument.PageIndexOf(selection.FocusedPage) + 1);
			}
		}
	}
}

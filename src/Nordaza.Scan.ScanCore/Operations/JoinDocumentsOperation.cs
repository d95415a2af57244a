/*
 * Appends the pages of the selected documents, in order, to the first selected document and
 * carries their page selection over, removing the others from the result. If one document is
 * selected and it is not the stock's last, the next document in the stock is joined to it. Work is
 * done on clones of DocumentSelection, and progress counts once for the first document and once
 * per joined one.
 */
using System;
using System.Collections;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	public class JoinDocumentsOperation : AbstractModifyCommand
	{
		public JoinDocumentsOperation(IDocumentSelection documentSelection)
			: this(documentSelection, null, new NoProgress())
		{
		}

		public JoinDocumentsOperation(IDocumentSelection documentSelection, IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress)
			: base(documentSelection, abortEventRaiser, progress)
		{

		}

		public JoinDocumentsOperation(IDocumentSelection documentSelection, IManualOperationCallback callback)
			: base(documentSelection, callback)
		{

		}

		protected override IDocumentSelection ProcessSelection()
		{
			IDocumentSelection result = null;
			IDocument doc = null;

			IDocument collapse = null;

			IDocumentSelection selection = DocumentSelection.Clone() as IDocumentSelection;

			IStock stock = selection.Stock;
			if (selection.Count == 1)
			{
				// Without a following document the selection keeps one document, and the loop
				// below does nothing.
				if (stock.DocumentIndexOf(DocumentSelection[0]) != (stock.DocumentCount - 1))
				{
					selection.AddDocument(stock.DocumentAt(stock.DocumentIndexOf(DocumentSelection[0]) + 1));
				}
			}

			int joined = 0;
			int total = selection.Count;

			Callback.Progress(joined, total);

			result = selection.Clone() as IDocumentSelection;

			if (DocumentSelection.Count == 0)
			{
				return result;
			}
			else
			{
				doc = selection[0];

				Callback.Progress(++joined, total);

				for (int index = 1; index < selection.Count; index++)
				{
					collapse = selection[index];

					// The pages are listed first because moving them changes collapse.Pages.
					ArrayList toBeMoved = new ArrayList();

					foreach (IPage page in collapse.Pages)
					{
						throwIfAborted();
						toBeMoved.Add(page);
					}

					int pageCountBeforeMoving = doc.PageCount;

					for (int i=0; i < toBeMoved.Count; i ++)
					{
						throwIfAborted();
						// With doc at 3 pages and collapse at 2, the pages land at indices 3 and
						// 4; the source index is looked up each time because every move shifts
						// collapse.
						collapse.PageMove(doc, pageCountBeforeMoving + i, collapse.PageIndexOf(toBeMoved[i] as IPage));
					}

					ArrayList collapseSelection = new ArrayList();
					foreach (IPage page in result.GetPageSelection(collapse))
					{
						throwIfAborted();
						collapseSelection.Add(page);
					}
					foreach (IPage page in collapseSelection)
					{
						throwIfAborted();
						result.GetPageSelection(doc).AddPage(page);
						result.GetPageSelection(collapse).Remove(page);
					}

					result.Remove(collapse, true);
					if (collapseSelection.Count > 0)
					{
						result.SetFocus(doc, (IPage)collapseSelection[collapseSelection.Count - 1]);
					}

					Callback.Progress(++joined, total);
				}

				return result;
			}
		}
	}
}

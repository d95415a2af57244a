/*
 * Interleaves the selected documents in pairs: the second of each pair gives its pages to the
 * first, one after each of the first's pages, and its page selection joins the first's. The
 * original DocumentSelection is walked while its clone is edited, and progress is reported once
 * per document.
 */
using System;
using System.Collections;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	public class MergeCommand : AbstractModifyCommand
	{
		public MergeCommand(IDocumentSelection documentSelection)
			: this(documentSelection, null, new NoProgress())
		{
		}

		public MergeCommand(IDocumentSelection documentSelection, IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress)
			: base(documentSelection, abortEventRaiser, progress)
		{
		}

		public MergeCommand(IDocumentSelection documentSelection, IManualOperationCallback callback)
			: base(documentSelection, callback)
		{
		}

		protected override IDocumentSelection ProcessSelection()
		{
			int merged = 0;
			int total = DocumentSelection.Count;
			
			Callback.Progress (merged, total);

			IDocumentSelection selection = DocumentSelection.Clone() as IDocumentSelection;
			IDocument doc = null;
			foreach (IDocument item in DocumentSelection)
			{
				throwIfAborted();

				// doc is reset after each merge, so items pair up first with second and third with
				// fourth; an odd last document is left as it is.
				if (doc == null)
				{
					doc = item;
				} 
				else
				{
					IDocument collapse = item as IDocument;
					IPageSelection pageSelection = selection.GetPageSelection(doc);
					foreach (IPage page in selection.GetPageSelection(collapse))
					{
						pageSelection.AddPage(page);
					}
					selection.Remove(collapse, true);

					// Surplus pages of collapse move first, each taken from its end. Example: for
					// doc d0 d1 and collapse c0 c1 c2, c2 goes to index 2, then the backward loop
					// puts c1 at 2 and c0 at 1, giving d0 c0 d1 c1 c2.
					int collapseIndex = collapse.PageCount;
					for (int i = doc.PageCount; i < collapseIndex; i ++)
					{
						collapse.PageMove(doc, i, collapse.PageCount - 1);
					}
					for (int i = collapse.PageCount - 1; i >= 0; i --)
					{
						collapse.PageMove(doc, i + 1, i);
					}

					ArrayList beComposed = new ArrayList();
					foreach (IPage page in doc.Pages)
					{
						beComposed.Add(page);
					}
					DocWithPages beModified = new DocWithPages(doc, beComposed);
					beComposed.Clear();
					beComposed.Add(beModified);
					selection.ReplaceSelection(beComposed);

					selection.SetFocus(doc, doc.Pages[0] as IPage);
					doc = null;
				
				}
				Callback.Progress (++merged, total);
			}

			return selection;
		}
	}
}

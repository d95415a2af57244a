/*
 * Moves the selected pages to an IMoveTarget one at a time and returns a cloned selection that
 * points at the pages in their new place. A single page that would land where it already is gets
 * no move. Progress counts two steps per page: one while collecting and one per move.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;

using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	public class MoveCommand : AbstractModifyCommand
	{
		private IMoveTarget m_target;

		public MoveCommand(IDocumentSelection documentSelection, IMoveTarget target)
			: this(documentSelection, target, null, new NoProgress())
		{
		}

		public MoveCommand(IDocumentSelection documentSelection, IMoveTarget target, 
							IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress)
			: base(documentSelection, abortEventRaiser, progress)
		{
			m_target = target;
		}

		protected override IDocumentSelection ProcessSelection()
		{
			int doneSteps = 0;
			int totalSteps = DocumentSelection.TotalPageCount * 2;
			Callback.Progress(doneSteps, totalSteps);
			
			IDocumentSelection cloned = (IDocumentSelection)DocumentSelection.Clone();

			try {
				// The skip applies only when one page of one document is selected and the target
				// is that same document. A PageTarget's target page is the page the moved page
				// will follow. Example: with A,B,C, moving B after B (index 1) or after A (index
				// 0) keeps A,B,C, so nothing moves.
				if (DocumentSelection.Count==1) {
					if (DocumentSelection[0]==m_target.GetTargetDocument()) {
						if ((DocumentSelection.GetPageSelection(DocumentSelection[0]).Count==1)) {
							int sourceIndex = DocumentSelection[0].PageIndexOf(DocumentSelection.GetPageSelection(DocumentSelection[0])[0]);
							if (!(m_target is PageTarget)) {
								Trace.WriteLine("m_target is not a PageTarget");
								throw new Exception();
							}
							int targetIndex = DocumentSelection[0].PageIndexOf(((PageTarget)m_target).GetTargetPage());
							if ((targetIndex==sourceIndex)
								||
								(targetIndex==(sourceIndex-1)))
							{
								Trace.WriteLine("skipping redundant moving");
								return DocumentSelection;
							}
						}
					}
				}
			} catch (Exception ex) {
				// Any failure in the check is reported, and then the full move below runs as if no
				// skip applied.
				Trace.WriteLine("Failed to check for redundant moving");
				MessageBox.Show("Failed to check for redundant moving:\n\n"+ex.ToString(), "DEBUG - ERROR");
			}


			// All pairs are collected first, so the moves below walk a fixed list instead of the
			// selection while pages change documents.
			ArrayList docPagePairList = new ArrayList();
			foreach (IDocument doc in DocumentSelection) {
				foreach (IPage page in DocumentSelection.GetPageSelection(doc)) {
					throwIfAborted();
					docPagePairList.Add(new DocPagePair(doc, page));
					Callback.Progress(++doneSteps, totalSteps);
				}
			}

			/// move pages according to List
			/// NOTE: MoveToXXX methods assume that the selection is ordered in the same way as the documents/pages are ordered
			/// in each document
			foreach (DocPagePair item in docPagePairList) {
				throwIfAborted();
				/// correct selection for move
				cloned.GetPageSelection(item.Document).Remove(item.Page);
				if (cloned.GetPageSelection(item.Document).Count==0) {
					cloned.Remove(item.Document, true);
				}
				m_target.MovePage(item.Document, item.Page);
				m_target.AddPageToSelection(cloned, item.Page);
				Callback.Progress(++doneSteps, totalSteps);
			}
			
			// Focus follows the focused page to whichever document now holds it.
			foreach (IDocument doc in DocumentSelection.PersistentStock.Stock.Documents) {
				if (doc.PageIndexOf(DocumentSelection.FocusedPage)!=-1) {
					cloned.SetFocus(doc, DocumentSelection.FocusedPage);
					break;
				}
			}
			return cloned;
		}
	}
}

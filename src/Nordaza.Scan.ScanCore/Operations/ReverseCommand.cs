/*
 * Reverses the page order of every selected document in place and returns the same selection
 * object.
 */
using System;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	public class ReverseCommand : AbstractModifyCommand
	{
		public ReverseCommand(IDocumentSelection documentSelection)
			: this(documentSelection, null, new NoProgress())
		{
		}

		public ReverseCommand(IDocumentSelection documentSelection, IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress)
			: base(documentSelection, abortEventRaiser, progress)
		{
		}

		public ReverseCommand(IDocumentSelection documentSelection, IManualOperationCallback callback)
			: base(documentSelection, callback)
		{
		}

		protected override IDocumentSelection ProcessSelection()
		{
			int reversed = 0;
			int total = DocumentSelection.Count;

			Callback.Progress(reversed, total);

			foreach (IDocument doc in DocumentSelection)
			{
				// start and end move inward, and each pass swaps the pages at start and end;
				// documents with zero or one page skip the loop.
				for (int start = 0, end = doc.PageCount - 1; start < end; start ++, end --)
				{
					throwIfAborted();

					// Moving the start page to end+1 leaves the old end page at end-1, which the
					// second move brings to start.
					doc.PageMove(doc, end + 1, start);
					doc.PageMove(doc, start, end - 1);
				}
				Callback.Progress(++reversed, total);
			}

			return DocumentSelection;
		}
	}
}

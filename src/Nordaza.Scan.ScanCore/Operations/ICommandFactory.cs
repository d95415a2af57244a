/*
 * Declares a COM-visible factory that turns a document selection, plus any target, processor or
 * config, into an IInteractiveCommand. The commands it returns are the type that
 * ICommnadProcessor.Do and DoWithControl accept. Keep the Guid and the member order stable,
 * because COM clients identify the interface by its Guid and call members by their slot order.
 */
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore.Operations
{
	[ComVisible(true)]
	[Guid("0a55efc4-c91d-3ede-94a8-2a21d88bd87c")]
	public interface ICommandFactory
	{
		IInteractiveCommand Delete(IDocumentSelection selection);

		IInteractiveCommand Join(IDocumentSelection selection);

		IInteractiveCommand Export(IExportCommandConfig config, IDocumentSelection selection);

		IInteractiveCommand Send(Nordaza.Scan.Export.IExportConfig config, IDocumentSelection selection);

		IInteractiveCommand Reverse(IDocumentSelection selection);

		IInteractiveCommand Merge(IDocumentSelection selection);

		/// <summary>
		/// The three move variants differ only in how the target is named: a document index here, a
		/// document object plus a page index next, or two indices after that.
		/// </summary>
		IInteractiveCommand MoveToDoc(IDocumentSelection selection, int targetDocIndex);

		IInteractiveCommand MoveToPage(IDocumentSelection selection, IDocument targetDocument, int targetPageIndex);

		IInteractiveCommand MoveToPageViaDocIndex(IDocumentSelection selection, int targetDocIndex, int targetPageIndex);

		IInteractiveCommand ProcessPages(IDocumentSelection selection, IPageProcessor processor);

		IInteractiveCommand SeparateBefore(IDocumentSelection selection);

		IInteractiveCommand MoveToGroup(IDocumentSelection selection, string groupName);

		IInteractiveCommand Homogenize(IDocumentSelection selection);

		IInteractiveCommand SetDocumentIndex(IDocumentSelection selection, string docIndex);

		IInteractiveCommand Separate(IDocumentSelection selection, IPageProcessor processor);

		IInteractiveCommand Clasify(IDocumentSelection selection, IPageProcessor processor);

		IInteractiveCommand Erase(IDocumentSelection selection, IPageProcessor processor);

		IInteractiveCommand SortGuiness(IDocumentSelection selection);

		/// <summary>
		/// Undo and Redo take the persistent stock and an IUndoable instead of a selection.
		/// </summary>
		IInteractiveCommand Undo(IPersistentStock stock, IUndoable undo);

		IInteractiveCommand Redo(IPersistentStock stock, IUndoable undo);

		IInteractiveCommand ToggleMarker(IDocumentSelection selection, string marker);

		/// <summary>
		/// This is the only member that returns no IInteractiveCommand, so there is nothing from it
		/// to hand to ICommnadProcessor.
		/// </summary>
		void InvertSelection(IDocumentSelection selection);
	}
}

/*
 * Mirrors ICommandFactory but adds an IManualOperationCallback to every method. Through the
 * callback a command can report done and total counts, read Canceled and deliver the finished
 * selection. It adds DeleteMarked, MoveToBatch, MoveToFolder and Sort. It has no counterparts for
 * the MoveToDoc and MoveToPage variants, Undo, Redo or InvertSelection. Its Guid is a fixed COM
 * identity, and changing it breaks existing clients.
 */
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore.Operations
{
	[ComVisible(true)]
	[Guid("5882E201-C4CB-472A-BDE5-BEC063408DEC")]
	public interface ICommandWithCallbackFactory
	{
		IInteractiveCommand ProcessPages(IDocumentSelection selection, IPageProcessor processor, IManualOperationCallback callback);

		IInteractiveCommand Separate(IDocumentSelection selection, IPageProcessor processor, IManualOperationCallback callback);

		IInteractiveCommand Clasify(IDocumentSelection selection, IPageProcessor processor, IManualOperationCallback callback);

		IInteractiveCommand Erase(IDocumentSelection selection, IPageProcessor processor, IManualOperationCallback callback);

		IInteractiveCommand Delete(IDocumentSelection selection, IManualOperationCallback callback);

		IInteractiveCommand DeleteMarked(IDocumentSelection selection, IManualOperationCallback callback);

		IInteractiveCommand Join(IDocumentSelection selection, IManualOperationCallback callback);

		/// <summary>
		/// Export and Send also take an IntPtr parent window handle, the same kind that
		/// ISortCommandConfig.ConfigureWithParent receives.
		/// </summary>
		IInteractiveCommand Export(IExportCommandConfig config, IDocumentSelection selection, IManualOperationCallback callback, IntPtr parent);

		IInteractiveCommand Send(Nordaza.Scan.Export.IExportConfig config, IDocumentSelection selection, IManualOperationCallback callback, IntPtr parent);

		IInteractiveCommand Reverse(IDocumentSelection selection, IManualOperationCallback callback);

		IInteractiveCommand Merge(IDocumentSelection selection, IManualOperationCallback callback);

		IInteractiveCommand SeparateBefore(IDocumentSelection selection, IManualOperationCallback callback);

		IInteractiveCommand Homogenize(IDocumentSelection selection, IManualOperationCallback callback);

		IInteractiveCommand SortGuiness(IDocumentSelection selection, IManualOperationCallback callback);

		IInteractiveCommand ToggleMarker(IDocumentSelection selection, string marker, IManualOperationCallback callback);

		IInteractiveCommand MoveToGroup(IDocumentSelection selection, string groupName, IManualOperationCallback callback);

		/// <summary>
		/// MoveToBatch and MoveToFolder name their target by string, as MoveToGroup does. Each
		/// matches the selected name held by the corresponding move-to config interface.
		/// </summary>
		IInteractiveCommand MoveToBatch(IDocumentSelection selection, string batchName, IManualOperationCallback callback);

		IInteractiveCommand MoveToFolder(IDocumentSelection selection, string folderName, IManualOperationCallback callback);

		IInteractiveCommand SetDocumentIndex(IDocumentSelection selection, string docIndex, IManualOperationCallback callback);

		/// <summary>
		/// Sort takes its position from ISortCommandConfig, which carries TargetIndex and
		/// PositionBefore.
		/// </summary>
		IInteractiveCommand Sort(ISortCommandConfig config, IDocumentSelection selection, IManualOperationCallback callback);
	}
}

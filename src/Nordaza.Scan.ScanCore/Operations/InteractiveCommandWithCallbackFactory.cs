/*
 * A COM-visible factory that builds each interactive command the scan client can run on a document
 * selection. Every method constructs the matching concrete command from the selection, the
 * callback and any extra argument. It wraps that command in an InteractiveCommand, with null as
 * the second argument. Nothing runs until the caller drives the returned object. The factory has
 * no fields, so its calls share no state.
 */
using System;
using System.Runtime.InteropServices;

using Nordaza.Scan;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Export;

namespace Nordaza.Scan.ScanCore.Operations
{
	#region "interactive command factory"

	[
		Guid("7C479FB0-857A-4503-B2F2-0FF64765D2CC"),
		ComVisible(true)
		]
	public class InteractiveCommandWithCallbackFactory: ICommandWithCallbackFactory
	{
		#region Constructors

		/// <summary>
		/// A public parameterless constructor is required for COM to create the class through its
		/// Guid.
		/// </summary>
		public InteractiveCommandWithCallbackFactory()
		{
		}

		#endregion

		#region ICommandWithCallbackFactory implementation

		/// <summary>
		/// The processor and callback are handed unchanged to PageProcessingCommand.
		/// </summary>
		public IInteractiveCommand ProcessPages(IDocumentSelection selection, IPageProcessor processor, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new PageProcessingCommand(selection, processor, callback), null);
		}

		public IInteractiveCommand Separate(IDocumentSelection selection, IPageProcessor processor, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new SeparationProcessingCommand(selection, processor, callback), null);
		}

		public IInteractiveCommand Clasify(IDocumentSelection selection, IPageProcessor processor, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new ClasifyProcessingCommand(selection, processor, callback), null);
		}

		public IInteractiveCommand Erase(IDocumentSelection selection, IPageProcessor processor, IManualOperationCallback callback)
		{
			// Uses EraseProcessingCommand's callback constructor, so progress and abort come from
			// the callback instead of a NoProgress sink.
			return new InteractiveCommand(new EraseProcessingCommand(selection, processor, callback), null);
		}

		public IInteractiveCommand Delete(IDocumentSelection selection, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new DeletePageCommand(selection, callback), null);
		}

		public IInteractiveCommand DeleteMarked(IDocumentSelection selection, IManualOperationCallback callback)
		{
			// Unlike Delete, this removes marked pages across the whole stock and uses the
			// selection only to keep focus and selection consistent.
			return new InteractiveCommand(new DeleteMarkedPagesCommand(selection, callback), null);
		}

		public IInteractiveCommand Join(IDocumentSelection selection, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new JoinDocumentsOperation(selection, callback), null);
		}

		public IInteractiveCommand Export(IExportCommandConfig config, IDocumentSelection selection, IManualOperationCallback callback, IntPtr parent )
		{
			// The parent handle is passed through to the ExportCommand constructor, which hands it
			// to its base.
			return new InteractiveCommand(new ExportCommand(config, selection, callback, parent), null);
		}

		public IInteractiveCommand Send( Nordaza.Scan.Export.IExportConfig config, IDocumentSelection selection, IManualOperationCallback callback, IntPtr parent )
		{
			// Send takes the plain format config, not an IExportCommandConfig.
			return new InteractiveCommand( new SendCommand(config, selection, callback, parent ), null );
		}

		public IInteractiveCommand Sort(ISortCommandConfig config, IDocumentSelection selection, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new SortCommand(config, selection, callback), null);
		}

		public IInteractiveCommand Reverse(IDocumentSelection selection, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new ReverseCommand(selection, callback), null);
		}

		public IInteractiveCommand Merge(IDocumentSelection selection, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new MergeCommand(selection, callback), null);
		}

		public IInteractiveCommand SeparateBefore(IDocumentSelection selection, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new SeparateBeforeCommand(selection, callback), null);
		}

		public IInteractiveCommand Homogenize(IDocumentSelection selection, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new HomogenizeCommand(selection, callback), null);
		}

		public IInteractiveCommand SortGuiness(IDocumentSelection selection, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new SortGuiness(selection, callback), null);
		}

		/// <summary>
		/// This and the four methods below pass their string argument unchanged to the command they
		/// build.
		/// </summary>
		public IInteractiveCommand ToggleMarker(IDocumentSelection selection, string marker, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new ToggleMarkerCommand(selection, marker, callback), null);
		}

		public IInteractiveCommand MoveToGroup(IDocumentSelection selection, string groupName, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new MoveToGroupCommand(selection, groupName, callback), null);
		}

		public IInteractiveCommand MoveToBatch(IDocumentSelection selection, string batchName, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new MoveToBatchCommand(selection, batchName, callback), null);
		}

		public IInteractiveCommand MoveToFolder(IDocumentSelection selection, string folderName, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new MoveToFolderCommand(selection, folderName, callback), null);
		}

		public IInteractiveCommand SetDocumentIndex(IDocumentSelection selection, string docIndex, IManualOperationCallback callback)
		{
			return new InteractiveCommand(new SetDocumentIndexCommand(selection, docIndex, callback), null);
		}

		#endregion
	}

	#endregion
}

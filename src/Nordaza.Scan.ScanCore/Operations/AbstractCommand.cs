/*
 * Base for commands that run over a document selection and can be cancelled. Each constructor
 * stores the selection, a callback for progress and cancellation, and an optional owner window. A
 * subclass calls throwIfAborted between steps so that it stops by exception. Cancellation reaches
 * that check in two ways: an abort event that sets m_abort, or the callback's Canceled flag.
 */
namespace Nordaza.Scan.ScanCore.Operations
{
	using System;
	using Nordaza.Scan.DocumentModel;

	public abstract class AbstractCommand
	{
		protected bool m_abort;
		protected readonly IDocumentSelection DocumentSelection;
		protected readonly IManualOperationCallback Callback;
		protected readonly System.Windows.Forms.IWin32Window Window;

		protected AbstractCommand(IDocumentSelection documentSelection, IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress)
		{
			DocumentSelection = documentSelection;
			Callback = new ManualOperationCallbackAdapter(progress);
			// The as cast leaves Window null when the progress object is not a window.
			Window = progress as System.Windows.Forms.IWin32Window;
			if (abortEventRaiser != null)
			{
				// Only this constructor subscribes to the abort event; the other constructors
				// depend on Callback.Canceled alone.
				abortEventRaiser.ManualCommandAborted += new ManualCommandAbortedHandler(OperationAbortedHandler);
			}
		}

		protected AbstractCommand(IDocumentSelection documentSelection, IManualOperationCallback callback)
		{
			DocumentSelection = documentSelection;
			Callback = callback;
			Window = null;
		}

		protected AbstractCommand(IDocumentSelection documentSelection, IManualOperationCallback callback, IntPtr parent)
		{
			DocumentSelection = documentSelection;
			Callback = callback;
			Window = new WindowWrapper(parent);
		}

		protected AbstractCommand(IDocumentSelection documentSelection, IManualCommandProgress progress, System.Windows.Forms.IWin32Window aWindow)
		{
			DocumentSelection = documentSelection;
			Callback = new ManualOperationCallbackAdapter(progress);
			Window = aWindow;
		}

		protected void OperationAbortedHandler()
		{
			lock(this)
			{
				m_abort = true;
			}
		}

		public void throwIfAborted()
		{
			if (Callback.Canceled)
			{
				m_abort = true;
			}
			// m_abort is never cleared here, so once it is set every later call throws until a
			// subclass resets it.
			if (m_abort)
			{
				throw new CommandAbortedException();
			}
		}

	}
}

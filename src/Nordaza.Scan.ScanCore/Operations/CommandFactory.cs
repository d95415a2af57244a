/*
 * Builds interactive commands, each pairing an operation on a document selection with the dialog
 * shown while it runs, and executes them through CommandProcessor. CommandWorker runs the command
 * on a separate STA background thread. When a dialog is given, that thread starts on the dialog's
 * Load event and closes the dialog when done, so ShowDialog blocks the caller until the work ends.
 * Any exception from the command is then rethrown on the caller's thread. Short commands get a
 * WaitForm; most others get a ProgressForm that is also handed to the command itself.
 */
namespace Nordaza.Scan.ScanCore.Operations
{
	using System;
	using System.Runtime.InteropServices;
	using Nordaza.Scan.DocumentModel;
	using Nordaza.Scan.Export;
	using Nordaza.Scan.ScanCore.Operations;


	/// <summary>
	/// Summary description for CommandFactory.
	/// </summary>
	/// 
	[ComVisible(true)]
	[Guid("d6cf0473-b8e9-3671-8268-b22b2f355e85")]
	public class InteractiveCommandFactory : ICommandFactory
	{
		public InteractiveCommandFactory()
		{
		}

		public IInteractiveCommand Delete(IDocumentSelection selection)
		{
			// The command receives only the selection; the WaitForm is just the dialog shown while
			// it runs.
			return new InteractiveCommand(new DeletePageCommand(selection), new WaitForm());
		}

		public IInteractiveCommand Join(IDocumentSelection selection)
		{
			ProgressForm form = new ProgressForm();
			// The same ProgressForm goes to the command twice and also serves as the dialog; in
			// ClasifyProcessingCommand's matching constructor those two slots are the abort-event
			// source and the progress sink.
			return new InteractiveCommand(new JoinDocumentsOperation(selection, form, form), form);
		}

		public IInteractiveCommand Export(IExportCommandConfig config, IDocumentSelection selection)
		{
			ProgressForm form = new ProgressForm();
			return new InteractiveCommand(new ExportCommand(config, selection, form, form), form);
		}

		public IInteractiveCommand Send(IExportConfig config, IDocumentSelection selection)
		{
			ProgressForm form = new ProgressForm();
			return new InteractiveCommand(new SendCommand(config, selection, form, form), form);
		}

		public IInteractiveCommand Reverse(IDocumentSelection selection)
		{
			ProgressForm form = new ProgressForm();
			return new InteractiveCommand(new ReverseCommand(selection, form, form), form);
		}

		public IInteractiveCommand Merge(IDocumentSelection selection)
		{
			ProgressForm form = new ProgressForm();
			return new InteractiveCommand(new MergeCommand(selection, form, form), form);
		}

		public IInteractiveCommand MoveToDoc(IDocumentSelection selection, int targetDocIndex)
		{
			IStock stock = null;
			// The stock reference is taken under a read lock before the command exists;
			// DocumentTarget is given that stock together with the raw index.
			using (new StockReadLock(selection.PersistentStock))
			{
				stock = selection.Stock;
			}
            ProgressForm form = new ProgressForm();
			return new InteractiveCommand(new MoveCommand(selection, new DocumentTarget(stock, targetDocIndex), form, form), form);
		}

		public IInteractiveCommand MoveToPage(IDocumentSelection selection, IDocument targetDocument, int targetPageIndex) 
		{
			PageTarget target = null;
			using (new StockReadLock(selection.PersistentStock))
			{
				target = new PageTarget(targetDocument, targetPageIndex);
			}
			ProgressForm form = new ProgressForm();
			return new InteractiveCommand(new MoveCommand(selection, target, form, form), form);
		}

		public IInteractiveCommand MoveToPageViaDocIndex(IDocumentSelection selection, int targetDocIndex, int targetPageIndex)
		{
			PageTarget target = null;
			using (new StockReadLock(selection.PersistentStock))
			{
				// Unlike MoveToDoc, the document is looked up by index here, under the read lock,
				// so the target document is fixed when the command is built rather than when it
				// runs.
				target = new PageTarget(selection.Stock.DocumentAt(targetDocIndex), targetPageIndex);
			}
			ProgressForm form = new ProgressForm();
			return new InteractiveCommand(new MoveCommand(selection, target, form, form), form);
		}

		public IInteractiveCommand ProcessPages(IDocumentSelection selection, IPageProcessor processor)
		{
			ProgressForm form = new ProgressForm();
			return new InteractiveCommand(new PageProcessingCommand(selection, processor, form, form), form);
		}

		public IInteractiveCommand SeparateBefore(IDocumentSelection selection)
		{
			ProgressForm form = new ProgressForm();
			return new InteractiveCommand(new SeparateBeforeCommand(selection, form, form), form);			
		}

		public IInteractiveCommand MoveToGroup(IDocumentSelection selection, string groupName)
		{
			return new InteractiveCommand(new MoveToGroupCommand(selection, groupName), new WaitForm());
		}

		public IInteractiveCommand Homogenize(IDocumentSelection selection)
		{
			ProgressForm form = new ProgressForm();
			return new InteractiveCommand(new HomogenizeCommand(selection, form, form), form);
		}

		public IInteractiveCommand SetDocumentIndex(IDocumentSelection selection, string docIndex)
		{
			return new InteractiveCommand(new SetDocumentIndexCommand(selection, docIndex), new WaitForm());
		}

		public IInteractiveCommand Separate(IDocumentSelection selection, IPageProcessor processor)
		{
			ProgressForm form = new ProgressForm();
			return new InteractiveCommand(new SeparationProcessingCommand(selection, processor, form, form), form);
		}

		public IInteractiveCommand Clasify(IDocumentSelection selection, IPageProcessor processor)
		{
			ProgressForm form = new ProgressForm();
			return new InteractiveCommand(new ClasifyProcessingCommand(selection, processor, form, form), form);
		}

		public IInteractiveCommand Erase(IDocumentSelection selection, IPageProcessor processor)
		{
			ProgressForm form = new ProgressForm();
			return new InteractiveCommand(new EraseProcessingCommand(selection, processor, form, form), form);
		}

		public IInteractiveCommand SortGuiness(IDocumentSelection selection)
		{
			ProgressForm form = new ProgressForm();
			return new InteractiveCommand(new SortGuiness(selection, form, form), form);
		}

		public IInteractiveCommand Undo(IPersistentStock stock, IUndoable undo)
		{
			return new InteractiveCommand(new UndoCommand(stock, undo), new WaitForm());
		}

		public IInteractiveCommand Redo(IPersistentStock stock, IUndoable undo)
		{
			return new InteractiveCommand(new RedoCommand(stock, undo), new WaitForm());
		}

		public IInteractiveCommand ToggleMarker(IDocumentSelection selection, string marker)
		{
			return new InteractiveCommand(new ToggleMarkerCommand(selection, marker), new WaitForm());
		}

		public void InvertSelection(IDocumentSelection selection)
		{
			// Runs directly on the calling thread, with no command, dialog or stock lock at this
			// level.
			SelectionOperation.InvertSelection(selection);
		}

	}

	/// <summary>
	/// Summary description for CommandProcessor.
	/// </summary>
	[ComVisible(true)]
	[Guid("32994bc6-75d7-3e40-834a-7b6c96762367")]
	public class CommandProcessor : ICommnadProcessor
	{
		public CommandProcessor()
		{
		}

		public IDocumentSelection Do(IInteractiveCommand command)
		{
			// With a dialog this blocks until the command has finished, as Start waits on
			// ShowDialog.
			CommandWorker worker = new CommandWorker(command.Commnad, command.Form);
			return worker.Start();
		}

		public IManualOperationControl DoWithControl(IInteractiveCommand command)
		{
			CommandWorker worker = new CommandWorker(command.Commnad, command.Form);
			// The controller receives the worker's thread before it is started; with a dialog,
			// Start returns only after the work ends, so the controller is handed back after that.
			ManualOperationControler controler = new ManualOperationControler(worker.GetThread);
			worker.Start();
			return controler;
		}

		private class CommandWorker
		{
			private readonly ICommand m_command;
			private readonly System.Windows.Forms.Form m_form;
			private readonly System.Threading.Thread m_thread;
			private IDocumentSelection m_selection;
			private Exception m_exception;

			public CommandWorker(ICommand command, System.Windows.Forms.Form form)
			{
				m_command = command;
				m_form = form;

				if(m_form != null)
				{
					// Starting the thread on Load rather than in Start makes sure the dialog is
					// shown before the worker can close it.
					m_form.Load += new System.EventHandler(Load);
				}

				m_thread = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadProc));
				// STA is the apartment Windows Forms needs for any UI opened on this thread;
				// IsBackground stops a running command from keeping the process alive; the copied
				// cultures make the worker format text as the caller does.
				m_thread.SetApartmentState(System.Threading.ApartmentState.STA);
				m_thread.IsBackground = true;
				m_thread.Name = "Manual Operation Worker";
				m_thread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				m_thread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			}

			private void Load(object sender, System.EventArgs args)
			{
				m_thread.Start();
			}

			private void ThreadProc()
			{
				try
				{
					// Exceptions are stored instead of escaping, since an unhandled exception on
					// this thread would end the process; Start rethrows the stored one.
					m_selection = m_command.Process();
				}
				catch(Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ex, "2.LOGSEV");
					m_exception = ex;
				}
				finally
				{
					if(m_form != null)
					{
						// Closing the dialog makes ShowDialog return in Start; it is posted to
						// the form's thread from the worker thread.
						m_form.BeginInvoke(new System.Windows.Forms.MethodInvoker(m_form.Close));
					}
				}
			}

			public IDocumentSelection Start()
			{
				if (null != m_form)
				{
					// Returns once the worker closes the dialog, so m_selection and m_exception
					// have been set by then.
					m_form.ShowDialog();
				} 
				else 
				{
					// Without a dialog Start does not wait for the thread, so the checks below can
					// run before the command has set either field.
					m_thread.Start();
				}
				if (m_exception != null)
				{
					// Rethrown on the caller's thread so that a failure reaches whoever called Do.
					throw m_exception;
				}

				return m_selection;
			}

			/// <summary>
			/// DoWithControl passes this thread to the controller it returns.
			/// </summary>
			public System.Threading.Thread GetThread
			{
				get {
					return m_thread;
				}
			}
		}
	}
}

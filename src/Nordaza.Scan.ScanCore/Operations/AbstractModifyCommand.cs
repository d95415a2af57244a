namespace Nordaza.Scan.ScanCore.Operations
{
	using System;
	using Nordaza.Scan.DocumentModel;

	/// <summary>
	/// A command that changes the stock: ProcessSelection runs under the stock's write lock and
	/// reports its progress through the callback. Documents it leaves empty are deleted; an abort or
	/// an error rolls the stock back, and the callback always learns that the command is over.
	/// </summary>
	public abstract class AbstractModifyCommand : AbstractCommand, ICommand
	{
		protected AbstractModifyCommand(IDocumentSelection documentSelection, IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress)
			: base(documentSelection, abortEventRaiser, progress)
		{
		}

		protected AbstractModifyCommand(IDocumentSelection documentSelection, IManualOperationCallback callback)
			: base(documentSelection, callback)
		{
		}

		protected abstract IDocumentSelection ProcessSelection();

		public IDocumentSelection Process()
		{
			try
			{
				using (new StockWriteLock(DocumentSelection.PersistentStock))
				{
					try
					{
						lock (this)
						{
							m_abort = false;
						}
						IDocumentSelection selected = ProcessSelection();
						DocumentSelection.PersistentStock.Stock.DeleteEmptyDocuments();
						return selected;
					}
					catch (CommandAbortedException)
					{
						DocumentSelection.PersistentStock.MarkForRollback();
						return DocumentSelection;
					}
					catch (Exception)
					{
						DocumentSelection.PersistentStock.MarkForRollback();
						throw;
					}
				}
			}
			finally
			{
				Callback.Finished(DocumentSelection);
			}
		}
	}
}

/*
 * Runs a subclass's ProcessSelection under a write lock on the selection's stock and deletes
 * documents left empty before returning the result. Any exception marks the stock for rollback and
 * is rethrown, and the using block releases the lock either way.
 */
namespace Nordaza.Scan.ScanCore.Operations
{
	using System;
	using Nordaza.Scan.DocumentModel;

	public abstract class AbstractNoProgressCommand : ICommand
	{
		protected readonly IDocumentSelection DocumentSelection;

		protected abstract IDocumentSelection ProcessSelection();

		protected AbstractNoProgressCommand(IDocumentSelection selection)
		{
			DocumentSelection = selection;
		}

		public IDocumentSelection Process()
		{
			using(new StockWriteLock(DocumentSelection.PersistentStock))
			{				
				try
				{
					IDocumentSelection selected = ProcessSelection();
					DocumentSelection.PersistentStock.Stock.DeleteEmptyDocuments();
					return selected;
				}
				catch(Exception ex)
				{
					DocumentSelection.PersistentStock.MarkForRollback();
					throw ex;
				}
			}
		}
	}
}

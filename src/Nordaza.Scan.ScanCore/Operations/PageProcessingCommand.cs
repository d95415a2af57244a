/*
 * Runs an IPageProcessor over every selected page while holding stock write locks, then deletes
 * documents left empty. Process takes one write lock per page when undo is enabled and one lock
 * around all pages otherwise. If the processor returns false or throws, the stock is marked for
 * rollback and the exception reaches the caller; an abort also marks rollback but returns
 * normally. Callback.Finished runs in every case. CPageProcessingInfo only holds an index, a group
 * name and a delete flag.
 */
using System;

using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	internal class CPageProcessingInfo : IPageProcessorInfo
	{
		private IDocumentIndex m_documentIndex;
		private string	m_group;
		private bool	m_deletePage;

		public IDocumentIndex DocumentIndex
		{
			get
			{
				return m_documentIndex;
			}
			set
			{
				m_documentIndex = value;
			}
		}

		public string Group
		{
			get
			{
				return  m_group;
			}
			set
			{
				m_group = value;
			}
		}

		public bool DeletePage
		{
			get
			{
				return m_deletePage;
			}
			set
			{
				m_deletePage = value;
			}
		}
	}


	public class PageProcessingCommand : AbstractCommand, ICommand
	{
		private IPageProcessor m_processor;

		public PageProcessingCommand(IDocumentSelection documentSelection, IPageProcessor processor)
			: this(documentSelection, processor, null, new NoProgress())
		{
		}

		public PageProcessingCommand(IDocumentSelection documentSelection, IPageProcessor processor, 
									 IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress)
			: base(documentSelection, abortEventRaiser, progress)
		{
			m_processor = processor;
		}

		public PageProcessingCommand(IDocumentSelection documentSelection, IPageProcessor processor, 
			IManualOperationCallback callback)
			: base(documentSelection, callback)
		{
			m_processor = processor;
		}

		private void ProcessSingleTransaction()
		{
			// One write lock is held from the first page through DeleteEmptyDocuments and the
			// rollback marking.
			using(new StockWriteLock(DocumentSelection.PersistentStock)) {
				int totalSteps = DocumentSelection.TotalPageCount;
				int doneSteps = 0;
				Callback.Progress(doneSteps, totalSteps);

				try  {
					lock(this) {
						m_abort = false;
					}
					foreach (IDocument doc in DocumentSelection) {
						foreach (IPage page in DocumentSelection.GetPageSelection(doc)) {
							throwIfAborted();
							if (!m_processor.Execute(page, null)) {
								throw new ApplicationException();
							}
							Callback.Progress(++doneSteps, totalSteps);
						}
					}
					// Empty documents are deleted only after every page succeeded; an abort or
					// failure skips this step.
					DocumentSelection.Stock.DeleteEmptyDocuments();
				} 
				catch (CommandAbortedException) {
					DocumentSelection.PersistentStock.MarkForRollback();
				}
					catch (Exception)
				{
					DocumentSelection.PersistentStock.MarkForRollback();
					throw;
				}
			}
		}

		private void ProcessMultipleTransactions()
		{
			int totalSteps = DocumentSelection.TotalPageCount;
			int doneSteps = 0;
			Callback.Progress(doneSteps, totalSteps);

			try  {
				foreach (IDocument doc in DocumentSelection) {
					foreach (IPage page in DocumentSelection.GetPageSelection(doc)) {
						throwIfAborted();
						// Each page takes and releases its own write lock, so the lock is not held
						// while progress is reported.
						using(new StockWriteLock(DocumentSelection.PersistentStock)) {
							if (!m_processor.Execute(page, null)) {
								throw new ApplicationException();
							}
						}
						Callback.Progress(++doneSteps, totalSteps);
					}
				}
				DocumentSelection.Stock.DeleteEmptyDocuments();
			}
			catch (CommandAbortedException) {
				DocumentSelection.PersistentStock.MarkForRollback();
			}
			catch (Exception) {
				DocumentSelection.PersistentStock.MarkForRollback();
				throw;
			}
		}

		public IDocumentSelection Process()
		{
			lock(this) {
				m_abort = false;
			}
			try {
				// The undo setting is read from the PersistentStock singleton, not from the
				// selection's stock.
				if (PersistentStock.Singleton.UndoEnabled) {
					ProcessMultipleTransactions();
				} else {
					ProcessSingleTransaction();
				}
			} finally {
				Callback.Finished(DocumentSelection);
			}			
			return DocumentSelection;
		}
	}
}

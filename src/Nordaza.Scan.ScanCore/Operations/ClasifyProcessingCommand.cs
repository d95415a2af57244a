/*
 * Assigns groups to the documents of a selection by running a page processor over every page and
 * copying any group it reports onto that page's document, so the last page reporting a group wins.
 */
namespace Nordaza.Scan.ScanCore.Operations
{
	using System;
	using Nordaza.Scan.DocumentModel;
	using System.Collections;

	/// <summary>
	/// Summary description for ClasifyProcessingCommand.
	/// </summary>
	public class ClasifyProcessingCommand : AbstractCommand, ICommand
	{
		private IPageProcessor m_processor;

		public ClasifyProcessingCommand(IDocumentSelection documentSelection, IPageProcessor processor)
			: this(documentSelection, processor, null, new NoProgress())
		{
		}

		public ClasifyProcessingCommand(IDocumentSelection documentSelection, IPageProcessor processor, IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress)
			: base(documentSelection, abortEventRaiser, progress)
		{
			m_processor = processor;
		}

		public ClasifyProcessingCommand(IDocumentSelection documentSelection, IPageProcessor processor, IManualOperationCallback callback)
			: base(documentSelection, callback)
		{
			m_processor = processor;
		}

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
							// This reset is needed because throwIfAborted leaves the flag set
							// after an earlier cancellation, which would stop this run at its
							// first page.
							m_abort = false;
						}
						// Pages are counted first so progress can report current out of total; for
						// example, documents of 3 and 2 pages give total 5 and calls from 0/5
						// through 5/5.
						int total = 0;

						// enumerate documents into an array list.
						ArrayList documentsList = new ArrayList();
						foreach (IDocument doc in DocumentSelection)
						{
							total += doc.PageCount;
							documentsList.Add(doc);
						}

						int current = 0;
						Callback.Progress(current, total);
						for (int i = 0; i < documentsList.Count; i++)
						{
							IDocument doc = (IDocument)documentsList[i];
							foreach (IPage page in doc.Pages)
							{
								this.throwIfAborted();
								CPageProcessingInfo info = new CPageProcessingInfo();
								if (!m_processor.Execute(page, info))
								{
									// A processor that returns false ends the run; the generic
									// catch below marks the stock for rollback and rethrows.
									throw new ApplicationException();
								}
								if (info.Group != null)
								{
									doc.Group = info.Group;
								}
								Callback.Progress(++current, total);
							}
						}
						return DocumentSelection;
					}
					catch (CommandAbortedException)
					{
						// Cancellation is not an error to the caller: the changes are rolled back
						// but the selection is still returned.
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
				// Finished is reported whether the run completed, was cancelled or failed.
				Callback.Finished(DocumentSelection);
			}
		}
	}
}

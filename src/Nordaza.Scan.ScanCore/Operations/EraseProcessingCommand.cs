/*
 * Runs a page processor over every selected page and then removes the pages it flagged. Process
 * works in two passes under a stock write lock. The first pass runs the processor on each page of
 * a cloned selection and records a DocPagePair for each page whose processing info asks for
 * deletion. The second pass removes those pages from their documents and from the clone, then
 * drops empty documents. Abort and failure mark the stock for rollback as in the other commands.
 */
using System;
using System.Collections;

using Nordaza.Scan;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	#region "delete command"

	internal class DocPagePair
	{
		#region "members"
		private IDocument	m_document	= null;
		private IPage		m_page		= null;
		#endregion
		public DocPagePair(IDocument document, IPage page)
		{
			m_document	= document;
			m_page		= page;
		}

		#region "properties"
		public IDocument Document
		{
			get { return m_document; }
		}

		public IPage Page
		{
			get { return m_page; }
		}

		/// <summary>
		/// Two pairs are equal only when they hold the very same document and page objects; the
		/// object casts bypass any overloaded == on those types.
		/// </summary>
		public override bool Equals(object o)
		{
			DocPagePair pair = o as DocPagePair;

			if (pair == null) 
				return false;

			if	(
				((object)pair.m_page == (object)m_page) && 
				((object)pair.m_document == (object)m_document) 
				)
				return true;
			return false;
		}

		/// <summary>
		/// A sum of both hash codes, so equal pairs hash alike; both members must be non-null here.
		/// </summary>
		public override int GetHashCode()
		{
			return m_document.GetHashCode()+m_page.GetHashCode();
		}

		#endregion
	}

	public class EraseProcessingCommand : AbstractCommand, ICommand
	{
		private IPageProcessor m_processor;

		public EraseProcessingCommand(IDocumentSelection documentSelection, IPageProcessor processor) 
			: this(documentSelection, processor, null, new NoProgress())
		{
		}

		public EraseProcessingCommand(IDocumentSelection documentSelection, IPageProcessor processor, IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress) 
			: base(documentSelection, abortEventRaiser, progress)
		{
			m_processor = processor;
		}

		public EraseProcessingCommand(IDocumentSelection documentSelection, IPageProcessor processor, IManualOperationCallback callback)
			: base(documentSelection, callback)
		{
			m_processor = processor;
		}


		#region ICommand

		public IDocumentSelection Process()
		{
			IDocumentSelection selection = DocumentSelection;
			try
			{
				using (new StockWriteLock(DocumentSelection.PersistentStock))
				{
					try
					{
						lock (this)
						{
							m_abort=false;
						}
						int progress = 0;
						// Two steps are budgeted per page. Example: 10 selected pages give a total
						// of 20; pass one uses 10 steps and pass two one per deleted page, so 3
						// deletions stop progress at 13.
						int total = 2*DocumentSelection.TotalPageCount;
						Callback.Progress(progress, total);

						ArrayList deletePageList = new ArrayList();

						selection = (IDocumentSelection) DocumentSelection.Clone();
						foreach(IDocument document in selection)
						{
							throwIfAborted();
							IPageSelection pageSelection = selection.GetPageSelection(document);
							foreach(IPage page in pageSelection)
							{
								throwIfAborted();
								CPageProcessingInfo info = new CPageProcessingInfo();
								// A false result from the processor ends the command through the
								// general exception handler, which marks the stock for rollback
								// and rethrows.
								if (!m_processor.Execute(page, info))
								{
									throw new ApplicationException();
								}
								// Deletion is deferred to the second pass, so no page is removed
								// while the selection is still being enumerated.
								if (info.DeletePage)
								{
									deletePageList.Add(new DocPagePair(document, page));
								}
								Callback.Progress(++progress, total);
							} // end of for each page...
						} // end of for each document...

						// delete pages
						foreach ( DocPagePair dp in deletePageList )
						{
							throwIfAborted();
							// removepage on doc
							dp.Document.PageRemoveAt(dp.Document.PageIndexOf(dp.Page));

							// remove from selection
							IPageSelection ps = selection.GetPageSelection(dp.Document);
							// Once a document's last selected page is removed, the whole document
							// leaves the selection.
							ps.Remove(dp.Page);
							if (ps.Count == 0)
								selection.Remove(dp.Document,true);

							Callback.Progress(++progress, total);
						}

						DocumentSelection.PersistentStock.Stock.DeleteEmptyDocuments();

						return selection;
					} 
					catch(CommandAbortedException) 
					{
						DocumentSelection.PersistentStock.MarkForRollback();
						return DocumentSelection;
					}
					catch(System.Exception)
					{
						DocumentSelection.PersistentStock.MarkForRollback();
						throw;
					}
				}
			} 
			finally
			{
				Callback.Finished(selection);
			}
		}
		#endregion
	}
	#endregion
}

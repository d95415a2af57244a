using System;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore;

using System.Windows.Forms;

namespace Nordaza.Scan.ScanCore.Operations
{
	/// <summary>
	/// Remove selected pages from document selection.
	/// </summary>
	public class DeletePageCommand : AbstractCommand, ICommand
	{
		private bool m_bSilent;

		/// <summary>
		/// Create command wth selection and without delayed progress.
		/// </summary>
		/// <param name="selection">Selection to remove pages from.</param>
		public DeletePageCommand(IDocumentSelection selection)
			: base(selection, null, new NoProgress())
		{
		}
		
		/// <summary>
		/// Create command wth selection and without delayed progress.
		/// </summary>
		/// <param name="selection">Selection to remove pages from.</param>
		public DeletePageCommand(IDocumentSelection selection, bool silent)
			: base(selection, null, new NoProgress())
		{
			m_bSilent = silent;
		}
		public DeletePageCommand(IDocumentSelection selection, IManualOperationCallback callback)
			: base(selection, callback)
		{
		}


		public DeletePageCommand(IDocumentSelection selection, System.Windows.Forms.IWin32Window aWindow)
			: base(selection, new NoProgress(), aWindow)
		{
		}

		/// <summary>
		/// Returns the document selection associated with this command. When all operations are completed
		/// this returns the remaining set of all documents.
		/// </summary>
		/// <returns></returns>
		public IDocumentSelection Process()
		{
			IDocumentSelection _resultSelection = DocumentSelection;
			try
			{
				// The stock write lock is held for the whole deletion, including the rollback
				// marking in the catch blocks.
				using (new StockWriteLock(DocumentSelection.PersistentStock))
				{
					try
					{
						lock (this)
						{
							// Clear any abort left over from an earlier run so it cannot cancel
							// this one.
							m_abort = false;
						}

						int _progressCounter = 0;
                       
						// Taken before any page is removed, so progress runs from 0 up to the
						// original selected page count.
						int _totalPagesInSelection = DocumentSelection.TotalPageCount;

						if (!m_bSilent  && !DeletionConfirmation.Ask(Window))
						{
							// Declining the prompt removes nothing and returns the selection
							// unchanged; Finished still runs from the finally block.
							m_abort = true;
							return DocumentSelection;
						}

						// The focus is kept as indices because the focused page or document may be
						// deleted. The indices are later clamped to what remains.
						int _oldDocumentIndex;
						int _oldPageIndex;
						bool _oldPageSelected;
						if ( DocumentSelection.FocusedDocument != null && DocumentSelection.FocusedPage != null)
						{
							_oldDocumentIndex = DocumentSelection.PersistentStock.Stock.DocumentIndexOf(DocumentSelection.FocusedDocument);
							_oldPageIndex = DocumentSelection.FocusedDocument.PageIndexOf(DocumentSelection.FocusedPage);
							_oldPageSelected = (DocumentSelection.GetPageSelection(DocumentSelection.FocusedDocument) != null) &&
								DocumentSelection.GetPageSelection(DocumentSelection.FocusedDocument).IsSelected(DocumentSelection.FocusedPage);
						}
						else
						{
							// Without a focus, the first page of the first document is the
							// fallback position.
							_oldDocumentIndex = _oldPageIndex = 0;
							_oldPageSelected = false;
						}

						Callback.Progress(_progressCounter, _totalPagesInSelection);

						// Cloned before deleting so the result keeps the original document set.
						// Documents emptied by the deletion are then taken out of it.
						_resultSelection = (IDocumentSelection)DocumentSelection.Clone();

						foreach (IDocument _curDoc in DocumentSelection)
						{
							IPageSelection _curSelection = DocumentSelection.GetPageSelection(_curDoc);
							foreach (IPage _curPage in _curSelection)
							{
								throwIfAborted();

								// Look up the index at each removal, because earlier removals
								// shift the page indices.
								_curDoc.PageRemoveAt(_curDoc.PageIndexOf(_curPage));
								Callback.Progress(++_progressCounter, _totalPagesInSelection);
							}
						}

						// Only documents emptied by this deletion are dropped from the result
						// selection.
						foreach (IDocument _cur in _resultSelection)
						{
							if (_cur.PageCount == 0)
							{
								_resultSelection.Remove(_cur, false);
							}
						}

						// remove all documents without pages from stock...
						DocumentSelection.PersistentStock.Stock.DeleteEmptyDocuments();

						// check focused document.
						// if the old page exists and the document still has pages,
						// the focus doesn't change,
						// otherwise
						// the focused page becomes the last the page in seclection if the document(_oldDocumentIndex) shrinks,
						// or the page in the next document of the same index(_oldDocumentIndex),
						// or the last page in the last document if the last document didn't shrink.

						if (_resultSelection.PersistentStock.Stock.DocumentCount > 0)
						{
							// Trailing documents were deleted, so focus moves to the last page of
							// the new last document. For example, old index 4 with 3 documents
							// left gives document 2.
							if (_resultSelection.PersistentStock.Stock.DocumentCount <= _oldDocumentIndex)
							{
								_oldDocumentIndex = _resultSelection.PersistentStock.Stock.DocumentCount - 1;
								_oldPageIndex = _resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex).PageCount - 1;
								_resultSelection.SetFocus(_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex),
									_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex).PageAt(_oldPageIndex));
								// The new focus page is selected only if the old focused page was
								// selected.
								if ((_oldPageSelected))
								{
									_resultSelection.AddDocument(_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex));
									_resultSelection.GetPageSelection(_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex)).AddPage(_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex).PageAt(_oldPageIndex));
								}
							}
							else if (_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex).PageCount <= _oldPageIndex)
							{
								// The focused document lost pages at or before the old index, so
								// focus moves to its last page.
								_oldPageIndex = _resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex).PageCount - 1;
								_resultSelection.SetFocus(_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex),
									_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex).PageAt(
										_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex).PageCount - 1));
								if ((_oldPageSelected))
								{
									_resultSelection.AddDocument(_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex));
									_resultSelection.GetPageSelection(_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex)).AddPage(
										_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex).PageAt(
										_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex).PageCount - 1));
								}
							}
							else
							{
								_resultSelection.SetFocus(_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex),
									_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex).PageAt(_oldPageIndex));
								if ((_oldPageSelected))
								{
									_resultSelection.AddDocument(_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex));
									_resultSelection.GetPageSelection(_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex)).AddPage(_resultSelection.PersistentStock.Stock.DocumentAt(_oldDocumentIndex).PageAt(_oldPageIndex));
								}
							}   
						}
						else
						{
							// No documents remain, so nothing can be focused or selected.
							_resultSelection.Clear();
						}
						return _resultSelection;
					}
					catch (CommandAbortedException)
					{
						// An abort rolls back the stock and returns the original selection instead
						// of throwing.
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
				// Runs on every path, including confirmation refusal, abort and exceptions. Before
				// the clone, this passes the original selection.
				Callback.Finished(_resultSelection);
			}
		}
	}
}

/*
 * Deletes every page in the "marker:delete" group from all documents in the stock, but only after
 * the user answers Yes in a system-modal question box. It then drops documents left empty and
 * rebuilds focus and selection on a clone of the incoming selection. Process holds a stock write
 * lock for the whole run and reports one progress step per document. On abort or any exception it
 * marks the persistent stock for rollback. The callback's Finished runs in the finally block on
 * every exit path. DeletionConfirmation shows the box through the native MessageBox declared in
 * NativeMethods, whose flags are or-ed into one int.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing.Imaging;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	public class DeleteMarkedPagesCommand: AbstractCommand, ICommand
	{
		/// <summary>
		/// Group a page must belong to, tested with IsInGroup, for it to be deleted; no constructor
		/// changes it.
		/// </summary>
		string m_Marker = "marker:delete";

		/// <summary>
		/// Passes null as the base's second argument and a NoProgress sink as its progress target.
		/// </summary>
		public DeleteMarkedPagesCommand(IDocumentSelection selection): base(selection, null, new NoProgress())
		{
		}

		public DeleteMarkedPagesCommand(IDocumentSelection selection, IManualOperationCallback callback): base(selection, callback)
		{
		}

		/// <summary>
		/// The window is kept by the base, and Process later hands it to DeletionConfirmation.Ask.
		/// </summary>
		public DeleteMarkedPagesCommand(IDocumentSelection selection, IWin32Window aWindow): base(selection, new NoProgress(), aWindow)
		{
		}

		#region ICommand

		public IDocumentSelection Process()
		{
			IDocumentSelection selection = DocumentSelection;
			try
			{
				// The lock stays held for the whole run, including while the confirmation box is
				// open.
				using (new StockWriteLock(DocumentSelection.PersistentStock))
				{
					try
					{
						// Clears any abort left from an earlier run, so throwIfAborted reacts only
						// to requests made during this one.
						lock (this)
						{
							m_abort=false;
						}
						int progress = 0;
						// Progress counts documents, not pages: total is the stock's document
						// count, and each document advances the count by one.
						int total = DocumentSelection.PersistentStock.Stock.DocumentCount;

						// Declining returns the untouched incoming selection, and the finally
						// block still reports Finished with it.
						if (!DeletionConfirmation.Ask(Window))
						{
							m_abort = true;
							return DocumentSelection;
						}

						// retrieve focused doc/page position and focus state
						int focusDocPos,focusPagePos;
						bool bFocusSelected;
						// Focus is saved as positions because the focused page or document may
						// itself be deleted; the positions are clamped after deletion.
						// bFocusSelected records whether the focused page was selected, so the new
						// focus can be reselected.
						if ((DocumentSelection.FocusedDocument != null) && (DocumentSelection.FocusedPage != null))
						{
							focusDocPos		 = DocumentSelection.PersistentStock.Stock.DocumentIndexOf(DocumentSelection.FocusedDocument);
							focusPagePos	 = DocumentSelection.FocusedDocument.PageIndexOf(DocumentSelection.FocusedPage);
							bFocusSelected	 = (DocumentSelection.GetPageSelection(DocumentSelection.FocusedDocument) != null)
													&&
											   (DocumentSelection.GetPageSelection(DocumentSelection.FocusedDocument).IsSelected(DocumentSelection.FocusedPage));
						}
						else
						{
							focusDocPos		= 0;
							focusPagePos	= 0;
							bFocusSelected  = false;
						}

						Callback.Progress(progress, total);
						// Edits go to a clone, so the original DocumentSelection can be returned
						// as it was on abort.
						selection = (IDocumentSelection) DocumentSelection.Clone();
						// Walks every document in the stock, not only the selected ones, so marked
						// pages go even if they are unselected.
						foreach(IDocument document in DocumentSelection.PersistentStock.Stock.Documents)
						{
							Callback.Progress(++progress, total);

							foreach(IPage page in document.Pages)
							{
								throwIfAborted();

								if( page.IsInGroup(m_Marker) )
								{
									// update the selection
									// check whether selection exists for document
									if( selection.IsSelected(document) )
									{
										//check for pageSelection
										IPageSelection pages = selection.GetPageSelection(document);
										
										// A selected document with no page selection is dropped,
										// because it is about to lose a page. So is one whose
										// single selected page is this page. A document with
										// several selected pages stays selected.
										if( pages == null )
										{
											// no page selection available
											// document is selected so remove
											selection.Remove(document, false);
										}
										else if ( pages.Count == 1 )
										{
											// only page selected so remove
											if( pages.IsSelected(page) )
											{
												selection.Remove(document,false);
											}
										}
									}
									// The index is looked up at removal time, so earlier removals
									// in the same document don't shift the target.
									document.PageRemoveAt(document.PageIndexOf(page));
								}
							} // end of for each page...

						} // end of for each document...

						// Documents whose pages were all removed vanish here, which is why the
						// saved focus positions must be checked again below.
						DocumentSelection.PersistentStock.Stock.DeleteEmptyDocuments();

						// set focus state (if at least one page exists)
						if (selection.PersistentStock.Stock.DocumentCount > 0)
						{

							// set focus to last doc and last page in case pos was not valid
							if (selection.PersistentStock.Stock.DocumentCount <= focusDocPos)
							{
								// Example: focus was on document index 4 and three documents
								// remain, so focus moves to index 2 and to that document's last
								// page.
								focusDocPos = (selection.PersistentStock.Stock.DocumentCount -1);
								focusPagePos = (selection.PersistentStock.Stock.DocumentAt(focusDocPos).PageCount -1);
								selection.SetFocus(selection.PersistentStock.Stock.DocumentAt(focusDocPos), selection.PersistentStock.Stock.DocumentAt(focusDocPos).PageAt(focusPagePos));

								// The new focus page is added to the selection only if the old
								// focused page was selected.
								if (bFocusSelected)
								{
									selection.AddDocument( selection.PersistentStock.Stock.DocumentAt(focusDocPos) );
									selection.GetPageSelection(selection.PersistentStock.Stock.DocumentAt(focusDocPos)).AddPage(
										selection.PersistentStock.Stock.DocumentAt(focusDocPos).PageAt(focusPagePos));
								}
							}
						
							// set focus to last page in case pos was not valid
							else if(selection.PersistentStock.Stock.DocumentAt(focusDocPos).PageCount <= focusPagePos)
							{								
								// The document survives but has fewer pages: focus on page index 5
								// of a document that now holds 3 pages moves to index 2.
								focusPagePos = (selection.PersistentStock.Stock.DocumentAt(focusDocPos).PageCount -1);
								selection.SetFocus(selection.PersistentStock.Stock.DocumentAt(focusDocPos), selection.PersistentStock.Stock.DocumentAt(focusDocPos).PageAt(
									selection.PersistentStock.Stock.DocumentAt(focusDocPos).PageCount -1));

								if (bFocusSelected)
								{
									selection.AddDocument( selection.PersistentStock.Stock.DocumentAt(focusDocPos) );
									selection.GetPageSelection(selection.PersistentStock.Stock.DocumentAt(focusDocPos)).AddPage(
										selection.PersistentStock.Stock.DocumentAt(focusDocPos).PageAt(
										selection.PersistentStock.Stock.DocumentAt(focusDocPos).PageCount -1 ));
								}
							}							

							else
							{
								//set focus to page at focus position
								selection.SetFocus( selection.PersistentStock.Stock.DocumentAt(focusDocPos), selection.PersistentStock.Stock.DocumentAt(focusDocPos).PageAt(focusPagePos) );

								// Position still valid: the same indices now point at whatever
								// page slid into that place.
								if (bFocusSelected)
								{
									selection.AddDocument( selection.PersistentStock.Stock.DocumentAt(focusDocPos) );
									selection.GetPageSelection(selection.PersistentStock.Stock.DocumentAt(focusDocPos)).AddPage(
										selection.PersistentStock.Stock.DocumentAt(focusDocPos).PageAt(focusPagePos));
								}
							}

						}

						// clear the selection
						else
						{
							// No documents remain, so there is nothing to focus and the selection
							// is emptied.
							selection.Clear();
						}

						return selection;
					} 
					catch(CommandAbortedException) 
					{
						// An abort after confirmation marks the stock for rollback and returns the
						// original selection instead of the edited clone.
						DocumentSelection.PersistentStock.MarkForRollback();
						return DocumentSelection;
					}
					catch(System.Exception)
					{
						// Any other failure is also marked for rollback and then rethrown to the
						// caller.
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
	
	public class DeletionConfirmation
	{
		/// <summary>
		/// Returns true only for a Yes answer. Text and title come from StringTable, and the box is
		/// shown with a zero owner handle, topmost, in the foreground and system modal.
		/// </summary>
		public static bool Ask(IWin32Window aWindow)
		{
			string text = StringTable.GetString("AskDelete");
			string title = StringTable.GetString("AskDelete.Title");

			return NativeMethods.MessageBox(new IntPtr(0), text, title, (int)(
				NativeMethods.MessageBoxOptions.Topmost | // box stays on top
				NativeMethods.MessageBoxOptions.SetForeground | // brought to foreground
				NativeMethods.MessageBoxOptions.SystemModal | // system modal
				NativeMethods.MessageBoxOptions.IconQuestion | // question icon
				NativeMethods.MessageBoxOptions.YesNo)) == NativeMethods.MessageBoxResult.Yes; // yes, no
		}
	}

	internal class NativeMethods
	{
		/// <summary>
		/// CharSet.Auto lets the marshaller choose the Unicode or ANSI MessageBox entry point in
		/// user32.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint="MessageBox",CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		public static extern MessageBoxResult MessageBox(IntPtr hWnd, string text, string caption, int options);
		
		#region Enums

		/// <summary>
		/// Values follow the Win32 MB_ constants and are meant to be or-ed; several names share a
		/// value, for example OkOnly, DefButton1 and ApplicationModal are all zero.
		/// </summary>
		[Flags]
		public enum MessageBoxOptions : uint
		{
			OkOnly = 0x00000000,
			OkCancel = 0x00000001,
			AbortRetryIgnore = 0x00000002,
			YesNoCancel = 0x00000003,
			YesNo = 0x00000004,
			RetryCancel = 0x00000005,
			CancelTryContinue = 0x00000006,
			IconHand = 0x00000010,
			IconQuestion = 0x00000020,
			IconExclamation = 0x00000030,
			IconAsterisk = 0x00000040,
			UserIcon = 0x00000080,
			IconWarning = IconExclamation,
			IconError = IconHand,
			IconInformation = IconAsterisk,
			IconStop = IconHand,
			DefButton1 = 0x00000000,
			DefButton2 = 0x00000100,
			DefButton3 = 0x00000200,
			DefButton4 = 0x00000300,
			ApplicationModal = 0x00000000,
			SystemModal = 0x00001000,
			TaskModal = 0x00002000,
			Help = 0x00004000,
			NoFocus = 0x00008000,
			SetForeground = 0x00010000,
			DefaultDesktopOnly = 0x00020000,
			Topmost = 0x00040000,
			Right = 0x00080000,
			RTLReading = 0x00100000
		};

		/// <summary>
		/// The values MessageBox can return; Ask compares only against Yes.
		/// </summary>
		public enum MessageBoxResult : uint
		{
			Ok = 0x00000001,
			Cancel = 0x00000002,
			Abort = 0x00000003,
			Retry = 0x00000004,
			Ignore = 0x00000005,
			Yes = 0x00000006,
			No = 0x00000007,
			Close = 0x00000008,
			Help = 0x00000009,
			TryAgain = 0x0000000A,
			Continue = 0x0000000B,
			Timeout = 0x00007D00
		};

		#endregion
	}
}

/*
 * Turns key presses in a view into navigation over the documents and pages of a stock, or into
 * scroll or zoom requests. KeyDownHandler and KeyDownHandlerWithModifier map a key to a scroll
 * type, a ScrollCommand or a zoom type. Scroll and zoom go to static delegates, while commands go
 * through HandleScrollCommand, which computes the new focus under a stock read lock and builds a
 * document/page range. That range is applied by DoSetSelection after the lock is released, under a
 * fresh lock. The behaviour flags, multi-select mode and event delegates are static, so every
 * handler instance shares them, and ViewManager.CreateView sets the flags from configuration.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;

using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Clients.ConfigManager;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.View {
    public class KeyboardHandler {
        IDocumentSelection m_selection;
        /// <summary>
        /// Static, so one configuration switch affects every handler. When false, KeyDownHandler
        /// ignores all keys and KeyDownHandlerWithModifier acts only while Alt is held.
        /// </summary>
        static bool m_unifiedScrollBehaviour = true;
        /// <summary>
        /// When false, navigation moves the focus but leaves the page selection as it is.
        /// </summary>
        static bool m_updateSelection = true;
        /// <summary>
        /// True while a Shift-extended range is in progress, so the next Shift move reads the range
        /// from the current selection instead of anchoring at the focus. Plain navigation and
        /// ClickHandler reset it.
        /// </summary>
        static bool m_MultiSelectMode = false;
        static ZoomEventHandler m_zoomEventHandler;
        static ScrollEventHandler m_scrollEventHandler;

        /// <summary>
        /// HandleScrollCommand stores the member cast to int in selection.ScrollCommand, so
        /// reordering members changes the stored values.
        /// </summary>
        public enum ScrollCommand {
            None,
            NextPage,
            PrevPage,
            NextPageWrap,
            PrevPageWrap,
            NextDoc,
            PrevDoc,
            BeginningOfNextDoc,
            BeginningOfPrevDoc,
            EndOfDoc,
            BeginningOfDoc,
            EndOfStack,
            BeginningOfStack,
            LastPageOfLastDoc
        }

        /// <summary>
        /// ViewFactory creates one handler per window, bound to that window's selection.
        /// </summary>
        public KeyboardHandler(IDocumentSelection selection) {
            m_selection = selection;
        }

        public static bool UnifiedScrollBehaviour {
            set {
                m_unifiedScrollBehaviour = value;
            }
        }
        public static bool UpdateSelection {
            set {
                m_updateSelection = value;
            }
        }

        /// <summary>
        /// Rebinds navigation to another selection; the static settings are unaffected.
        /// </summary>
        public IDocumentSelection Selection {
            set {
                m_selection = value;
            }
        }

        /// <summary>
        /// Order matters: Ctrl+Up, Ctrl+Down and Ctrl+Alt+End must be tested before the shorter
        /// combinations that would also match them. Shift is not examined here because callers use
        /// it to extend the selection. Alt is not excluded either, so Alt+Up still yields PrevDoc.
        /// </summary>
        static ScrollCommand Key2ScrollCommand(KeyEventArgs e) {
            if (e.KeyCode == Keys.Up && e.Control) {
                return ScrollCommand.BeginningOfPrevDoc;
            } else if (e.KeyCode == Keys.Down && e.Control) {
                return ScrollCommand.BeginningOfNextDoc;
            } else if (e.KeyCode == Keys.Up) {
                return ScrollCommand.PrevDoc;
            } else if (e.KeyCode == Keys.Down) {
                return ScrollCommand.NextDoc;
            } else if (e.KeyCode == Keys.End && e.Control && e.Alt) {
                return ScrollCommand.LastPageOfLastDoc;
            } else if (e.KeyCode == Keys.Home && e.Control) {
                return ScrollCommand.BeginningOfStack;
            } else if (e.KeyCode == Keys.End && e.Control) {
                return ScrollCommand.EndOfStack;
            } else if (e.KeyCode == Keys.Home) {
                return ScrollCommand.BeginningOfDoc;
            } else if (e.KeyCode == Keys.End) {
                return ScrollCommand.EndOfDoc;
            } else if (e.KeyCode == Keys.Left) {
                return ScrollCommand.PrevPage;
            } else if (e.KeyCode == Keys.Right) {
                return ScrollCommand.NextPage;
            } else if (e.KeyCode == Keys.PageUp) {
                return ScrollCommand.PrevPageWrap;
            } else if (e.KeyCode == Keys.PageDown) {
                return ScrollCommand.NextPageWrap;
            } else {
                return ScrollCommand.None;
            }
        }

        /// <summary>
        /// Only Ctrl with keypad 2, 8, 4 or 6 and neither Shift nor Alt is recognised.
        /// </summary>
        static ScrollType Key2ScrollType(KeyEventArgs e) {
            if (e.Control && e.KeyCode == Keys.NumPad2 && !e.Shift && !e.Alt) {
                return ScrollType.ScrollDown;
            } else if (e.Control && e.KeyCode == Keys.NumPad8 && !e.Shift && !e.Alt) {
                return ScrollType.ScrollUp;
            } else if (e.Control && e.KeyCode == Keys.NumPad4 && !e.Shift && !e.Alt) {
                return ScrollType.ScrollLeft;
            } else if (e.Control && e.KeyCode == Keys.NumPad6 && !e.Shift && !e.Alt) {
                return ScrollType.ScrollRight;
            } else {
                return ScrollType.None;
            }
        }

        /// <summary>
        /// Accepts both keypad and main-keyboard plus and minus, whatever modifiers are held.
        /// </summary>
        static ZoomType Key2ZoomType(KeyEventArgs e) {
            if (e.KeyCode == Keys.Add || e.KeyCode == Keys.Oemplus) {
                return ZoomType.ZoomIn;
            } else if (e.KeyCode == Keys.Subtract || e.KeyCode == Keys.OemMinus) {
                return ZoomType.ZoomOut;
            } else {
                return ZoomType.None;
            }
        }

        /// <summary>
        /// A range from page p1 of document d1 to page p2 of document d2, as indexes into the
        /// stock's document array; DoSetSelection walks it from start to end.
        /// </summary>
        private class SelectionChangeInfo {
            public int d1;
            public int p1;
            public int d2;
            public int p2;
        }

        // Sets selDoc and selPage
        // returns true iff sel{Doc,Page} has changed
        static bool ComputeNewSelection(ScrollCommand cmd, IDocument[] documents,
                                        ref IDocument selDoc, ref IPage selPage) {
            // docIndex stays -1 if the selected document is not in the array. selDoc must not be
            // null, because Equals is called on it.
            int docIndex = -1;
            for (int i=0; i<documents.Length; ++i) {
                if (selDoc.Equals(documents[i])) {
                    docIndex = i;
                    break;
                }
            }
            int pageIndex = selDoc.PageIndexOf(selPage);

            IDocument oldSelDoc = selDoc;
            IPage oldSelPage = selPage;
            try {
                switch (cmd) {
                    // Example: on page 0 of document 2 the command moves to the last page of
                    // document 1; on page 0 of document 0 it stays on page 0.
                    case ScrollCommand.PrevPageWrap:
                        if (pageIndex >= 0) {
                            pageIndex--;
                            if (pageIndex < 0 && docIndex > 0) {
                                selDoc = documents[docIndex-1];
                                pageIndex = selDoc.PageCount - 1;
                            } else if (pageIndex < 0) {
                                pageIndex = 0;
                            }
                        }
                        break;
                    // On the last page of the last document the index steps one past the end and
                    // back again, so nothing changes and the method returns false.
                    case ScrollCommand.NextPageWrap:
                        if (pageIndex < selDoc.PageCount) {
                            pageIndex++;
                            if (pageIndex == selDoc.PageCount && docIndex < (documents.Length - 1)) {
                                selDoc = documents[docIndex+1];
                                pageIndex=0;
                            } else if (pageIndex == selDoc.PageCount) {
                                pageIndex--;
                            }
                        }
                        break;
                    case ScrollCommand.PrevPage:
                        if (pageIndex > 0) {
                            pageIndex--;
                        }
                        break;
                    case ScrollCommand.NextPage:
                        if (pageIndex < (selDoc.PageCount - 1)) {
                            pageIndex++;
                        }
                        break;
                    // The page index is kept but clamped to the target's last page: index 4 moving
                    // into a two-page document becomes 1.
                    case ScrollCommand.PrevDoc:
                        if (docIndex > 0) {
                            selDoc = documents[docIndex-1];
                            pageIndex = Math.Min(pageIndex, selDoc.PageCount - 1);
                        }
                        break;
                    case ScrollCommand.NextDoc:
                        if (docIndex < (documents.Length - 1)) {
                            selDoc = documents[docIndex+1];
                            pageIndex = Math.Min(pageIndex, selDoc.PageCount - 1);
                        }
                        break;
                    case ScrollCommand.BeginningOfPrevDoc:
                        if (docIndex > 0) {
                            selDoc = documents[docIndex-1];
                            pageIndex = 0;
                        }
                        break;
                    case ScrollCommand.BeginningOfNextDoc:
                        if (docIndex < (documents.Length - 1)) {
                            selDoc = documents[docIndex+1];
                            pageIndex = 0;
                        }
                        break;
                    case ScrollCommand.BeginningOfDoc:
                        pageIndex = 0;
                        break;
                    case ScrollCommand.EndOfDoc:
                        pageIndex = selDoc.PageCount - 1;
                        break;
                    case ScrollCommand.BeginningOfStack:
                        selDoc = documents[0];
                        pageIndex = 0;
                        break;
                    // Goes to the first page of the last document, whereas LastPageOfLastDoc goes
                    // to its last page.
                    case ScrollCommand.EndOfStack:
                        selDoc = documents[documents.Length - 1];
                        pageIndex = 0;
                        break;
                    case ScrollCommand.LastPageOfLastDoc:
                        selDoc = documents[documents.Length - 1];
                        pageIndex = selDoc.PageCount - 1;
                        break;
                }
                // Any exception here or in the switch, such as an out-of-range index, is traced
                // and the old document and page are restored, which makes the method return false.
                selPage = selDoc.PageAt(pageIndex);
            } catch (Exception e) {
                Trace.WriteLine("ERROR: "+e);
                selPage = oldSelPage;
                selDoc = oldSelDoc;
            }
            // Reports a change when either the document or the page differs, by Equals, from the
            // starting pair.
            return !(oldSelDoc.Equals(selDoc) && oldSelPage.Equals(selPage));
        }

        /// <summary>
        /// Searches page by page for the first page in the marker's group. It starts just after the
        /// focused page, or just before it when backwards, and crosses into following or preceding
        /// documents without wrapping past either end of the stack. A match becomes the focus and a
        /// one-page selection; when there is none, nothing changes.
        /// </summary>
        private static bool FindNextMarkedPage(string marker, IDocumentSelection selection, bool backwards) {
            IPage curPage = selection.FocusedPage;
            IDocument curDoc = selection.FocusedDocument;

            bool found = false;
            SelectionChangeInfo selInfo = null;
            // The read lock is held for the whole search, including the SetFocus call.
            using (StockReadLock @lock = new StockReadLock(selection.PersistentStock)) {
                int docIndex = selection.PersistentStock.Stock.DocumentIndexOf(curDoc);
                int pageIndex = curDoc.PageIndexOf(curPage);
                IDocument[] documents = selection.PersistentStock.Stock.Documents;

                int d = 0;
                int p = 0;
                IDocument doc = null;
                IPage page = null;

                int pg = pageIndex;
                int dc = docIndex;
                if (backwards == false) {
                    // Example: focus on page 2 of a three-page document 1 starts the forward
                    // search at page 0 of document 2. From the last page of the last document, dc
                    // equals the document count and the loop does not run.
                    if (pg == (curDoc.PageCount - 1)) { pg = 0; dc++; }
                    else ++pg;
                    d = dc;
                    while (!found && d < documents.Length) {
                        doc = documents[d];

                        // Only the starting document begins at pg; later documents start at their
                        // first page.
                        p = (d == dc) ? pg : 0;
                        while (!found && p < doc.PageCount) {
                            page = doc.PageAt(p);
                            if (page.IsInGroup(marker)) {
                                found = true;
                                break;
                            }
                            p++;
                        }
                        if (found) { break; }
                        d++;
                    }
                } else {
                    // From page 0 of a later document, the backward search starts at the last page
                    // of the previous document; otherwise it starts one page earlier.
                    if (pg == 0 && dc > 0) {
                        --dc; pg = documents[dc].PageCount - 1;
                    } else if (pg > 0) {
                        --pg;
                    }

                    d = dc;
                    while (!found && d >= 0) {
                        doc = documents[d];

                        // Earlier documents are searched from their last page down.
                        p = (d == dc) ? pg : doc.PageCount - 1;
                        while (!found && p >= 0) {
                            page = doc.PageAt(p);
                            if (page.IsInGroup(marker)) {
                                found = true;
                                break;
                            }
                            p--;
                        }
                        if (found) { break; }
                        d--;
                    }
                }

                if (found) {
                    selection.SetFocus(doc, page);
                    // The range is only built here and is applied after the read lock is released.
                    selInfo = SetSelection(d, p, d, p);
                }
            }

            if (selInfo != null) {
                CommitSelection(selection, selInfo);
            }

            return found;
        }

        /// <summary>
        /// Lets callers outside the key handlers raise a zoom, with a null sender; nothing happens
        /// when there are no subscribers.
        /// </summary>
        public static void HandleZoomCommand(ZoomType zoomType) {
            if (m_zoomEventHandler != null) {
                m_zoomEventHandler(null, zoomType);
            }
        }

        /// <summary>
        /// Never extends the selection: with selection updating on, the result is a one-page
        /// selection at the new focus.
        /// </summary>
        public static bool HandleScrollCommand(ScrollCommand cmd, IDocumentSelection selection) {
            return HandleScrollCommand(cmd, selection, false);
        }

        /// <summary>
        /// Returns true when a marked page was found and focused.
        /// </summary>
        public static bool JumpToMarker(string marker, IDocumentSelection selection, bool backwards) {
            bool selectionChanged = FindNextMarkedPage(marker, selection, backwards);

            return selectionChanged;
        }

        /// <summary>
        /// Returns false at once when no document is focused. Otherwise it records the old indexes
        /// d and p, computes the new focus and compares old and new positions to get the direction
        /// of travel, which decides how a Shift range shrinks.
        /// </summary>
        static bool HandleScrollCommand(ScrollCommand cmd, IDocumentSelection selection, bool addSelection) {
            bool selectionChanged = false;
            SelectionChangeInfo selInfo = null;

            using (StockReadLock @lock = new StockReadLock(selection.PersistentStock)) {
                IPage selPage = selection.FocusedPage;
                IDocument selDoc = selection.FocusedDocument;
                if (selDoc == null) { return false; }

                int d = selection.PersistentStock.Stock.DocumentIndexOf(selDoc);
                int p = selDoc.PageIndexOf(selPage);

                IDocument[] documents = selection.PersistentStock.Stock.Documents;
                selectionChanged = ComputeNewSelection(cmd, documents, ref selDoc, ref selPage);

                int dNew = selection.PersistentStock.Stock.DocumentIndexOf(selDoc);
                int pNew = selDoc.PageIndexOf(selPage);
                // Forward means a later document, or a later page in the same document.
                bool forward = ((dNew>d) || ((dNew==d) && (pNew>p))); // keepdir

                if (selectionChanged) {
                    selection.SetFocus(selDoc, selPage);

                    if (m_updateSelection) {
                        if (addSelection) {
                            int d1, d2, p1, p2;
                            // On the first Shift move the range is anchored at the old focus, so
                            // Shift+Right from page 3 selects pages 3 to 4.
                            if (m_MultiSelectMode == false) {
                                m_MultiSelectMode = true;
                                d1 = d;
                                p1 = p;
                                d2 = d1;
                                p2 = p1;
                            } else {
                                // Later Shift moves read the range back from the selection: the
                                // first selected page of its first document and the last selected
                                // page of its last document, using 0 when a document has no page
                                // selection.
                                IDocument doc = selection[0];
                                IPageSelection pageSelection = selection.GetPageSelection(doc);
                                if (pageSelection != null && pageSelection.Count>0) {
                                    IPage selPageFrom = pageSelection[0];
                                    p1 = doc.PageIndexOf(selPageFrom);
                                } else {
                                    p1 = 0;
                                }
                                d1 = selection.PersistentStock.Stock.DocumentIndexOf(doc);

                                doc = selection[selection.Count - 1];
                                pageSelection = selection.GetPageSelection(doc);
                                if (pageSelection != null && pageSelection.Count > 0) {
                                    IPage selPageTo = pageSelection[pageSelection.Count - 1];
                                    p2 = doc.PageIndexOf(selPageTo);
                                } else {
                                    p2 = 0;
                                }
                                d2 = selection.PersistentStock.Stock.DocumentIndexOf(doc);
                            }

                            // Example with a range of pages 2 to 5 in document 0: moving to page 6
                            // extends it to 2 to 6, and moving to page 1 extends it to 1 to 5.
                            if (dNew > d2 || (dNew == d2 && pNew > p2)) { // intervall huelle range
                                selInfo = SetSelection(d1, p1, dNew, pNew);
                            } else if (dNew < d1 || (dNew == d1 && pNew < p1)) { // intervall huelle range
                                selInfo = SetSelection(dNew, pNew, d2, p2);
                            } else if (forward) { // smaller interval, we are getting smaller so continue to move away
                                selInfo = SetSelection(dNew, pNew, d2, p2);
                            } else {
                                // smaller interval, we are leaving so make it smaller
                                selInfo = SetSelection(d1, p1, dNew, pNew);
                            }
                        } else {
                            // Without Shift the selection collapses to the new focus and any
                            // running range ends.
                            selInfo = SetSelection(dNew, pNew, dNew, pNew);
                            m_MultiSelectMode = false;
                        }
                    }

                    // was it a command operation ?
                    selection.ScrollCommand = (int)cmd;
                }
            }

            // Applied outside the using block, because DoSetSelection takes its own read lock.
            if (selectionChanged && selInfo != null) {
                CommitSelection(selection, selInfo);
            }

            return selectionChanged;
        }

        /// <summary>
        /// Only packages the four indexes; nothing is applied until CommitSelection.
        /// </summary>
        private static SelectionChangeInfo SetSelection(int d1, int p1, int d2, int p2) {
            SelectionChangeInfo selInfo = new SelectionChangeInfo();
            selInfo.d1 = d1;
            selInfo.p1 = p1;
            selInfo.d2 = d2;
            selInfo.p2 = p2;
            return selInfo;
        }

        private static void CommitSelection(IDocumentSelection selection, SelectionChangeInfo selInfo) {
            DoSetSelection(selection, selInfo.d1, selInfo.p1, selInfo.d2, selInfo.p2);
        }

        /// <summary>
        /// Builds page lists for the range. The first document runs from p1 to p2 when the range
        /// stays inside it, otherwise to its last page; each document strictly between gets all its
        /// pages, and the last document gets pages 0 to p2. Example: (1,3) to (3,1) selects
        /// document 1 from page 3 on, all of document 2 and pages 0 and 1 of document 3, and this
        /// list replaces the whole selection.
        /// </summary>
        private static void DoSetSelection(IDocumentSelection selection, int d1, int p1, int d2, int p2) {
            ArrayList docsWithPages = new ArrayList();
            ArrayList pages = new ArrayList();

            using (StockReadLock @lock = new StockReadLock(selection.PersistentStock)) {
                IDocument roDoc = selection.PersistentStock.Stock.Documents[d1];
                int maxP = (d1 == d2) ? p2 : roDoc.PageCount-1;
                for (int p=p1; p<=maxP; ++p) {
                    pages.Add(roDoc.PageAt(p));
                }
                docsWithPages.Add(new DocWithPages(roDoc, pages));

                for (int d=d1+1; d<d2; ++d) {
                    roDoc = selection.PersistentStock.Stock.Documents[d];
                    pages = new ArrayList();
                    foreach(IPage page in roDoc.Pages) {
                        pages.Add(page);
                    }
                    docsWithPages.Add(new DocWithPages(roDoc, pages));
                }

                if (d2>d1) {
                    roDoc = selection.PersistentStock.Stock.Documents[d2];
                    pages = new ArrayList();
                    for (int p=0; p<=p2; ++p) {
                        pages.Add(roDoc.PageAt(p));
                    }
                    docsWithPages.Add(new DocWithPages(roDoc, pages));
                }
            }

            selection.ReplaceSelection(docsWithPages);
        }

        /// <summary>
        /// Rebuilds the current selection as DocWithPages entries, then merges in the new entries.
        /// Pages for a document already selected are appended to its entry, and other documents are
        /// added at the end; the result replaces the selection.
        /// </summary>
        private static void AddToSelection(IDocumentSelection selection, ArrayList docsWithPages) {
            ArrayList selectedDocs = new ArrayList();

            foreach(IDocument doc in selection) {
                ArrayList selectedPages = new ArrayList();
                foreach(IPage page in selection.GetPageSelection(doc)) {
                    selectedPages.Add(page);
                }
                selectedDocs.Add(new DocWithPages(doc, selectedPages));
            }

            foreach (DocWithPages dp in docsWithPages) {
                bool found = false;
                int pos = 0;
                foreach (DocWithPages sd in selectedDocs) {
                    if (sd.doc.Equals(dp.doc)) { // merge DocWithPages
                        sd.pages.AddRange(dp.pages);
                        selectedDocs.RemoveAt(pos);
                        selectedDocs.Insert(pos, sd);
                        found = true;
                        break;
                    }
                    pos++;
                }
                if (found == false) {
                    selectedDocs.Add(dp); // add DocWithPages
                }
            }

            selection.ReplaceSelection(selectedDocs);
        }

        /// <summary>
        /// Active only in unified mode. A scroll type takes precedence, then a navigation command
        /// with Shift extending the selection, then zoom; a key that is acted on is marked Handled
        /// so later handlers skip it.
        /// </summary>
        public void KeyDownHandler(Object sender, KeyEventArgs e) {
            if (m_unifiedScrollBehaviour) {
                ScrollCommand cmd = Key2ScrollCommand(e);
                ScrollType scroll = Key2ScrollType(e);
                if (scroll != ScrollType.None) {
                    m_scrollEventHandler(sender, scroll);
                    e.Handled = true;
                } else if (cmd != ScrollCommand.None) {
                    HandleScrollCommand(cmd, m_selection, e.Shift);
                    e.Handled = true;
                } else {
                    ZoomType zoom = Key2ZoomType(e);
                    if (zoom != ZoomType.None && m_zoomEventHandler != null) {
                        m_zoomEventHandler(sender, zoom);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// In unified mode only Ctrl+keypad scrolling is handled here. In the other mode,
        /// navigation and zoom keys act only while Alt is held, and Shift still extends the
        /// selection.
        /// </summary>
        public void KeyDownHandlerWithModifier(Object sender, KeyEventArgs e) {
            if (m_unifiedScrollBehaviour) {
                ScrollType scroll = Key2ScrollType(e);
                if (scroll != ScrollType.None) {
                    m_scrollEventHandler(sender, scroll);
                    e.Handled = true;
                }
            } else if (!m_unifiedScrollBehaviour && e.Alt) {
                ScrollCommand cmd = Key2ScrollCommand(e);
                if (cmd != ScrollCommand.None) {
                    HandleScrollCommand(cmd, m_selection, e.Shift);
                    e.Handled = true;
                } else {
                    ZoomType zoom = Key2ZoomType(e);
                    if (zoom != ZoomType.None && m_zoomEventHandler != null) {
                        m_zoomEventHandler(sender, zoom);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Ends a Shift range, so the next Shift move anchors at the focus again. The flag is
        /// static, so a click in any view ends the range in all views.
        /// </summary>
        public void ClickHandler(Object sender, EventArgs e) {
            m_MultiSelectMode = false;
        }

        /// <summary>
        /// Write-only properties that add to or remove from the static delegates; subscriptions are
        /// shared by all handlers and last until removed.
        /// </summary>
        public static ZoomEventHandler OnZoomEventAdd {
            set {
                m_zoomEventHandler += value;
            }
        }
        public static ScrollEventHandler OnScrollEventAdd {
            set {
                m_scrollEventHandler += value;
            }
        }
        public static ZoomEventHandler OnZoomEventRemove {
            set {
                m_zoomEventHandler -= value;
            }
        }
        public static ScrollEventHandler OnScrollEventRemove {
            set {
                m_scrollEventHandler -= value;
            }
        }
    }
}

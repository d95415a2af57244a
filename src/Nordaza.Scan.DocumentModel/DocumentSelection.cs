/*
 * Tracks which documents of one persistent stock are selected, each paired with its own ordered
 * list of selected pages, plus a focused document and page that are not part of the selection.
 * Changes to the document list fire BeforeSelectionChange before the list is altered and
 * SelectionChange afterwards, with DocSelectionChange when the set of documents changes. Clear
 * keeps a snapshot of the old selection and focus so that Synchronize() can later restore whatever
 * still exists in the stock. SetSynchPoint records the first unselected document after the
 * selection, so Synchronize(bool) can move there when pruning empties the selection. PageSelection
 * views wrap the same per-document entries, so page edits go straight into this selection.
 */
using System;
using System.Collections;

using System;

namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// One selected document paired with its selected pages; the pages list is shared by reference
	/// with any PageSelection built on this entry.
	/// </summary>
	public class DocWithPages
	
	{
		public IDocument		doc;
		public ArrayList	pages;

		/// <summary>
		/// Stores the given list as is, without copying it.
		/// </summary>
		public DocWithPages( IDocument doc_, ArrayList pages_)
		{
			doc		=	doc_;
			pages	=	pages_;
		}
	}

	public class DocumentSelection : IDocumentSelection, IEnumerable, ICloneable
	{
		/// <summary>
		/// DocState value that both Synchronize methods treat as invalid: such a document is never
		/// auto-selected or restored.
		/// </summary>
		private const int c_DocumentInvalid = 1;

		private bool							m_bRunInitScript		= false;

		/// <summary>
		/// Ordered DocWithPages entries. The order matters to the indexer and to the equality
		/// checks.
		/// </summary>
		private ArrayList       	m_docsWithPages;
		private IPersistentStock		m_persistentStock		;
		private IDocument						m_focusedDoc				;
		private IPage								m_focusedPage				;

		/// <summary>
		/// Snapshot taken by Clear. Synchronize() consumes it and then discards it.
		/// </summary>
		private ArrayList						m_docsWithPages_Old;
		private IDocument						m_focusedDoc_Old;
		private IPage								m_focusedPage_Old;

		/// <summary>
		/// Set by SetSynchPoint and used by the next Synchronize(bool), which always resets it to
		/// null.
		/// </summary>
		private IDocument						m_FirstUnselDoc					;

		private int									m_nScrollCommand		;

		#region constructors/destructor
		public DocumentSelection(IPersistentStock aPersistentStock)
		{
			m_persistentStock = aPersistentStock;
			m_docsWithPages	= new ArrayList();
		}
		#endregion

		#region public implementation of IDocumentSelection
		/// <summary>
		/// Appends the document with an empty page list. A document that is already present is
		/// ignored and no event fires.
		/// </summary>
		public void AddDocument(IDocument aDocument)
		{
			foreach(DocWithPages docWithPages in m_docsWithPages)
			{
				if (docWithPages.doc == aDocument) // document already in selection
					return;
			}

			//Everything involving selection changed events is Fire before doing the actual change
			//so that noone comes to the conclusion that the selection has already changed.

			FireBeforeSelectionChanged();

			m_docsWithPages.Add( new DocWithPages(aDocument, new ArrayList() ) );

			FireSelectionChanged();
			FireDocSelectionChanged();
		}

		/// <summary>
		/// Saves the entries and the focus before clearing, so that Synchronize() can restore them.
		/// When the selection is already empty, any earlier snapshot is kept, but the focus is
		/// still saved and cleared; SetFocus fires FocusChange if a focus was set.
		/// </summary>
		public void Clear()
		{
			if (m_docsWithPages.Count > 0)
			{
				FireBeforeSelectionChanged();

				// A copy is needed because the live list is cleared in place just below.
				m_docsWithPages_Old = new ArrayList();

				foreach(DocWithPages docWithPages in m_docsWithPages)
					m_docsWithPages_Old.Add(docWithPages);

				m_docsWithPages.Clear();

				FireSelectionChanged();
				FireDocSelectionChanged();
			}

			m_focusedDoc_Old		=	m_focusedDoc;
			m_focusedPage_Old	=	m_focusedPage;

			SetFocus(null, null);
		}

		/// <summary>
		/// The index is a position within the selection, unlike GetDocument, which indexes the
		/// whole stock.
		/// </summary>
		public IDocument this[int iIndex]
		{
			get
			{
				return ((DocWithPages)m_docsWithPages[iIndex]).doc;
			}
		}

		public int Count
		{
			get
			{
				return m_docsWithPages.Count;
			}
		}

		/// <summary>
		/// Sums the selected pages over all selected documents; for example, two documents with 3
		/// and 0 selected pages give 3.
		/// </summary>
		public int TotalPageCount
		{
			get
			{
				int nPageCount = 0;

				foreach(DocWithPages docWithPages in m_docsWithPages)
				{
					nPageCount += docWithPages.pages.Count;
				}
				return nPageCount;
			}
		}

		public IStock Stock
		{
			get
			{
				return m_persistentStock.Stock;
			}
		}

		public IPersistentStock PersistentStock
		{
			get
			{
				return m_persistentStock;
			}
		}

		/// <summary>
		/// Returns a live view, not a copy: pages added through it change this selection
		/// immediately and fire no selection events. Returns null when the document is not
		/// selected.
		/// </summary>
		public IPageSelection GetPageSelection(IDocument aDocument)
		{
			foreach(DocWithPages docWithPages in m_docsWithPages)
			{
				if (docWithPages.doc == aDocument) // document is in selection
					return new PageSelection(docWithPages);
			}
			return null;
		}

		/// <summary>
		/// updateSelection decides whether the before and after selection events fire.
		/// </summary>
		public void Remove(IDocument aDocument, bool updateSelection)
		{
			RemoveInternal(aDocument, updateSelection);
		}


		/// <summary>
		/// Removes the matching entry and returns at once, so the foreach never advances over the
		/// list it has just modified. A document that isn't selected is a no-op.
		/// </summary>
		private void RemoveInternal(IDocument aDocument, bool fireEvent)
		{
			int i = 0;
			foreach(DocWithPages docWithPages in m_docsWithPages)
			{
				if (docWithPages.doc == aDocument) // document is in selection
				{
					if (fireEvent)
						FireBeforeSelectionChanged();

					m_docsWithPages.RemoveAt(i);

					// Clearing the focus fires FocusChange even when fireEvent is false.
					if (FocusedDocument == aDocument)
					{
						SetFocus(null,null);
					}

					if (fireEvent)
					{
						FireSelectionChanged();
						FireDocSelectionChanged();
					}

					return;
				}
				i++;
			}
		}

		/// <summary>
		/// Adopts the caller's list itself as the selection, so later changes the caller makes to
		/// that list alter this selection directly. SelectionChange always fires.
		/// DocSelectionChange fires when the documents differ, or when the stock allows
		/// doc-selection change during background scanning.
		/// </summary>
		public void ReplaceSelection(ArrayList items)
		{
			//Docs will change if Docs changed
			bool docsChanged = !DocSelectionEquals(items);

			// The comparison above has to run before this swap; afterwards the list would only be
			// compared with itself.
			FireBeforeSelectionChanged();
			m_docsWithPages = items;
			FireSelectionChanged();

			if (m_persistentStock.AllowDocSelChange &&  m_persistentStock.BackGroundScanning)
			{
				FireDocSelectionChanged();
			}
			else if (docsChanged)
			{
				FireDocSelectionChanged();
			}
		}

		/// <summary>
		/// Matches documents by reference.
		/// </summary>
		public bool IsSelected(IDocument aDocument)
		{
			foreach(DocWithPages docWithPages in m_docsWithPages)
			{
				if (docWithPages.doc == aDocument)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Indexes the whole stock, not the selection.
		/// </summary>
		public IDocument GetDocument(int aDocumentIndex)
		{
			return m_persistentStock.Stock.DocumentAt(aDocumentIndex);
		}
		// the focus is transient: it's not part of the selection, so it cannot
		// be cloned or copied
		public IDocument FocusedDocument
		{
			get { return m_focusedDoc; }
		}
		public IPage FocusedPage
		{
			get { return m_focusedPage;}
		}

		public void SetFocus(IDocument doc, IPage page)
		{
			SetFocus(doc, page, false);
		}

		/// <summary>
		/// Returns true only when the focus changed and the event was suppressed, which tells the
		/// caller it still owes a FocusChange. An unchanged focus, or a change whose event was
		/// fired, returns false.
		/// </summary>
		public bool SetFocus(IDocument doc, IPage page, bool suspendEvent)
		{
			if (m_focusedDoc != doc || m_focusedPage != page)
			{
				m_focusedDoc = doc;
				m_focusedPage = page;
				if (suspendEvent)
				{
					return true;
				}
				if (FocusChange != null)
					FocusChange(this);
			}
			return false;
		}
		#endregion

		#region private implementation
		/// <summary>
		/// Order-sensitive reference comparison of the documents and their page lists; for example,
		/// A with pages p1,p2 differs from A with pages p2,p1.
		/// </summary>
		private bool SelectionEquals(ArrayList otherDocsWithPages)
		{
			if (otherDocsWithPages.Count != m_docsWithPages.Count)
				return false;

			for(int i = 0 ; i < m_docsWithPages.Count; i++)
			{
				DocWithPages odocWithPages = (DocWithPages)otherDocsWithPages[i];

				DocWithPages docWithPages = (DocWithPages) m_docsWithPages[i];

				if (odocWithPages.doc != docWithPages.doc || odocWithPages.pages.Count != docWithPages.pages.Count)
					return false;

				for(int j = 0 ; j < odocWithPages.pages.Count ; j++)
				{
					if (odocWithPages.pages[j] != docWithPages.pages[j])
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Compares only the ordered documents and ignores pages. A null list on either side counts
		/// as different.
		/// </summary>
		private bool DocSelectionEquals(ArrayList otherDocsWithPages)
		{
			if (otherDocsWithPages == null || m_docsWithPages == null)
				return false;

			if (otherDocsWithPages.Count != m_docsWithPages.Count)
				return false;

			for(int index = 0 ; index < m_docsWithPages.Count; index++)
			{
				DocWithPages odocWithPages	=	(DocWithPages) otherDocsWithPages[ index ];
				DocWithPages docWithPages		=	(DocWithPages) m_docsWithPages[ index ];

				if (odocWithPages.doc != docWithPages.doc)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Accepts only another DocumentSelection on the same persistent stock and throws
		/// ApplicationException otherwise. The page lists are cloned, while the document and page
		/// objects are shared. The focus is applied silently first, selection events fire only if
		/// documents or pages differ, and FocusChange fires last. For example, the same documents
		/// with one page differing give SelectionChange but no DocSelectionChange.
		/// </summary>
		public void CopyFrom(IDocumentSelection aDocSelection)
		{
			DocumentSelection src = aDocSelection as DocumentSelection;

			if (src == null || m_persistentStock != src.m_persistentStock)
				throw new System.ApplicationException("Cannot copy from selection associated with different PersistentStock");

			//defensive deep copy
			ArrayList docsWithPages = new ArrayList( src.m_docsWithPages.Count);
			foreach(DocWithPages docWithPages in src.m_docsWithPages)
			{
				docsWithPages.Add( new DocWithPages(docWithPages.doc, docWithPages.pages.Clone() as ArrayList));
			}

			// Suppressed here so that FocusChange reaches listeners only after the selection
			// events below.
			bool fireFocusChangeAfterSelection = SetFocus(src.m_focusedDoc, src.m_focusedPage, true);

			// Must be computed before m_docsWithPages is replaced.
			bool DocsChanged = !DocSelectionEquals(docsWithPages);


			//Fire event only if selection has really changed
			if ( !SelectionEquals (docsWithPages) )
			{
				FireBeforeSelectionChanged();
				m_docsWithPages = docsWithPages;
				FireSelectionChanged();

				if (DocsChanged)
				{
					FireDocSelectionChanged();
				}
			}

			//Note: Need to fire focus change AFTER selection change!
			if (fireFocusChangeAfterSelection && FocusChange != null)
				FocusChange(this);

			src = null;
		}

		public void DocumentPropertyChanged()
		{
			FireDocPropertyChanged();
		}
		#endregion

		//IEnumerable
		#region IEnumerable implementation
		public System.Collections.IEnumerator GetEnumerator()
		{
			//We're enumerating the documents, not the pages
			IDocument[] docs		= new IDocument[m_docsWithPages.Count];

			// Copies the documents into an array, so that callers such as Synchronize(bool) can
			// remove entries while they iterate.
			for(int i = 0 ; i < m_docsWithPages.Count; i ++ )
			{
				docs[i]	=	((DocWithPages)m_docsWithPages[i]).doc;
			}

			return docs.GetEnumerator();
		}
		#endregion

		#region IclonableImplementation
		/// <summary>
		/// The clone shares the persistent stock. Its CopyFrom fires nothing, because the new
		/// instance has no subscribers yet.
		/// </summary>
		public object Clone()
		{
			DocumentSelection destination = new DocumentSelection(PersistentStock);
			
			//defensive deep copy -- this is done inside copyfrom
			destination.CopyFrom(this);

			return destination;
		}
		#endregion

		#region event Support
		//We leave the possibility to have more than one DocumentChange event..

		public event DocPropertyChangeEventhandler 	DocPropertyChange		=	null;
		public event SelectionChangeEventHandler	SelectionChange			=	null;
		public event DocSelectionChangeEventHandler DocSelectionChange		=	null;
		public event SelectionChangeEventHandler	BeforeSelectionChange	=	null;
		public event ImageDataChangeEventHandler	ImageDataChange			=	null;


		/// <summary>
		/// Each Fire helper raises its event only when the event has a subscriber.
		/// </summary>
		private void FireSelectionChanged()
		{
			if ( null != SelectionChange )
			{
				SelectionChange( this );
			}
		}

		private void FireDocSelectionChanged()
		{
			if ( null != DocSelectionChange )
			{
				DocSelectionChange( this );
			}
		}

		private void FireBeforeSelectionChanged()
		{
			if ( null != BeforeSelectionChange )
			{
				BeforeSelectionChange( this );
			}
		}

		private void FireDocPropertyChanged()
		{
			if ( null != DocPropertyChange )
			{
				DocPropertyChange( this );
			}
		}

		public event FocusChangeEventHandler FocusChange = null;

		public event UndoRedoEventHandler UndoRedoChange;
		#endregion
		#region Synchonization

		/// <summary>
		/// Walks the stock in order under a read lock and records the first document that is not
		/// selected and comes after the first selected one. Stock A,B,C,D with B and C selected
		/// gives D; with only B selected it gives C. With nothing selected, or with the selection
		/// running to the last document, it stays null.
		/// </summary>
		public void SetSynchPoint()
		{
			m_FirstUnselDoc									=	null;

			using(new StockReadLock(m_persistentStock))
			{
				bool	foundFirstSelected	= false;

				foreach(IDocument persistentDoc in m_persistentStock.Stock.Documents)
				{
					bool	found	=	false;

					foreach(IDocument doc in this)
					{
						if (doc == persistentDoc)
						{
							if (foundFirstSelected == false)
							{
								foundFirstSelected = true;
							}

							found	=	true;
							break;
						}
					}

					if (foundFirstSelected == true && found == false)
					{
						m_FirstUnselDoc							=	persistentDoc;		
						break;
					}
				}
			}
		}

		/// <summary>
		/// Relays a notification raised elsewhere to this selection's UndoRedoChange subscribers;
		/// ImageDataChanged below does the same for ImageDataChange.
		/// </summary>
		public void UndoRedoChanged()
		{
			if (UndoRedoChange != null)
			{
				UndoRedoChange( this );
			}
		}

		public void ImageDataChanged()
		{
			if (ImageDataChange != null)
			{
				ImageDataChange( this );
			}
		}

		/// <summary>
		/// Drops selected documents that the stock no longer holds, with one BeforeSelectionChange
		/// before the first removal and SelectionChange plus DocSelectionChange at the end. If no
		/// selected document survives and there is no focus, it picks the synch point (when
		/// requested and set) or else the stock's first document. Unless that document is marked
		/// invalid, it is added, and if it has pages, all of them are selected and the first is
		/// focused.
		/// </summary>
		public void Synchronize(bool bUseSynchPoint)
		{
			bool	  bSelChanged =	false;
			bool	  bRestEvent	=	false;
			bool	  bIsEmpty		=	true;

			foreach(IDocument	 doc in this)
			{
				int		nDocIndex =	-1;

				using(new StockReadLock(m_persistentStock))
				{
					nDocIndex = m_persistentStock.Stock.DocumentIndexOf(doc);
				}

				if (nDocIndex < 0 )
				{
					// BeforeSelectionChange goes out only once. RemoveInternal is called with
					// events off so that nothing fires per document.
					if (bRestEvent == false)
					{
						FireBeforeSelectionChanged();
					}
					bRestEvent		=	true;
					
					RemoveInternal(doc, false);
					bSelChanged		=	true;
				}
				else
				{
					bIsEmpty		=	false;
				}
			}

			// bIsEmpty also stays true when the selection was empty on entry.
			if (bIsEmpty == true && FocusedDocument == null && FocusedPage == null)
			{
				IDocument doc = null;
				
				if (bUseSynchPoint == true && m_FirstUnselDoc != null)
				{
					doc = m_FirstUnselDoc;
				}
				else
				{
					// If the stock reports an index out of range, no document is auto-selected.
					try
					{
						using(new StockReadLock(m_persistentStock))
						{
							if (m_persistentStock.Stock.DocumentCount > 0)
							{
								doc = m_persistentStock.Stock.DocumentAt(0);
							}
						}
					}
					catch(ArgumentOutOfRangeException)
					{
						doc = null;
					}
				}

				if (doc != null && doc.DocState != c_DocumentInvalid)
				{
					// AddDocument fires its own before and after events.
					AddDocument( doc );
					
					IPageSelection	sel = GetPageSelection( doc );

					int			pageCount =	0;

					using(new StockReadLock(m_persistentStock))
						{
							pageCount = doc.PageCount;
						}

					if (sel != null && pageCount > 0 )
					{
						using(new StockReadLock(m_persistentStock))
						{
							foreach(IPage page in doc.Pages)
							{
								sel.AddPage( page );
							}

							SetFocus( doc, doc.Pages[0] );
						}

 						bSelChanged	=	true;
					}
				}
			}
			if (bSelChanged == true)
			{
				FireSelectionChanged();

				// DocSelectionChange fires here only after removals; an auto-added document has
				// already been announced by AddDocument.
				if (bRestEvent == true)
					FireDocSelectionChanged();
			}

			// The synch point is single-use.
			m_FirstUnselDoc				=	null;
		}

		/// <summary>
		/// Restores the snapshot taken by Clear. It needs a non-empty stock, a non-empty snapshot
		/// and a saved focus with both a document and a page. Entries whose documents left the
		/// stock, or that are marked invalid, are dropped, and the saved focus is dropped if its
		/// document left. For example, a snapshot A,B focused on B, after B is deleted, restores
		/// only A and no focus.
		/// </summary>
		public void Synchronize()
		{
			int		docCount	=	0;

			using(new StockReadLock(m_persistentStock))
			{
				docCount = m_persistentStock.Stock.DocumentCount;
			}

			if (docCount <= 0)
				return;

			if ( m_docsWithPages_Old != null 
				&& m_docsWithPages_Old.Count > 0 
				&& m_focusedDoc_Old != null
				&& m_focusedPage_Old != null
				)
			{
				ArrayList	docsWithPages_New =	new ArrayList();

				foreach(DocWithPages docWithPages in m_docsWithPages_Old)
				{
					int		docIndex = -1;
					
					using(new StockReadLock(m_persistentStock))
					{
						docIndex = m_persistentStock.Stock.DocumentIndexOf( docWithPages.doc );
					}
					
					if (docIndex >= 0)
					{
						// Contains compares entries by reference, so a repeated entry object is
						// added only once.
						if (docsWithPages_New.Contains( docWithPages ) == false)
						{
							if (  docWithPages.doc.DocState != c_DocumentInvalid )
							{
								docsWithPages_New.Add( docWithPages );
							}
						}
					}
					else
					{
						if (m_focusedDoc_Old == docWithPages.doc)
						{
							m_focusedDoc_Old	=	null;
							m_focusedPage_Old	=	null;
						}
					}
				}

				// When nothing is left, the current selection stays untouched and no selection
				// events fire.
				if (docsWithPages_New.Count > 0)
				{
					ReplaceSelection( docsWithPages_New );
				}
			
				if (m_focusedDoc_Old != null && m_focusedPage_Old != null)
				{
					// Fired after ReplaceSelection's events, so focus listeners see the restored
					// selection.
					SetFocus( m_focusedDoc_Old, m_focusedPage_Old, false );
				}

				// The snapshot is discarded once a restore has been attempted.
				m_docsWithPages_Old.Clear();
				m_docsWithPages_Old =	null;
				m_focusedDoc_Old		=	null;
				m_focusedPage_Old		=	null;
			}
		}
		#endregion
		#region SynchPoint
		public bool RunInitScript
		{
			get
			{
				return m_bRunInitScript;
			}

			set
			{
				m_bRunInitScript				=	value;
			}
		}
		#endregion
		#region Commands
		public int ScrollCommand
		{
			get
			{
				return m_nScrollCommand;
			}
			set
			{
				m_nScrollCommand				=	value;
			}
		}
		#endregion
	}
}

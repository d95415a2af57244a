/*
 * Defines the COM-exposed contract for a selection of documents. It holds documents addressable by
 * position and hands out an IPageSelection for each document. It tracks one focused document and
 * page, and exposes the IStock and IPersistentStock it works on. Listeners learn about selection,
 * focus, property, undo/redo and image data changes through events.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;

namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// Each of these handlers receives only the sender, so a listener must read the current state
	/// back from the selection itself.
	/// </summary>
	public delegate void SelectionChangeEventHandler( object sender );
	public delegate void UndoRedoEventHandler( object sender );
	public delegate void ImageDataChangeEventHandler( object sender );

	[ ComVisible( true ) ]
	[ Guid( "f4848845-dcec-399e-b85a-e26a49e215cd" ) ]
	public interface IDocumentSelection: IEnumerable, ICloneable
	{
		void AddDocument( IDocument aDocument );
		void Clear();
		void Remove( IDocument aDocument, bool updateSelection );
		void CopyFrom( IDocumentSelection aDocSelection );
		bool IsSelected( IDocument aDocument );
		IPageSelection GetPageSelection( IDocument aDocument );
	
		IDocument this[ int iIndex ] { get; }
		int Count { get; }
		int TotalPageCount { get; }

		void ReplaceSelection( ArrayList items );

		IDocument FocusedDocument { get; }
		IPage FocusedPage { get; }

		/// <summary>
		/// Document and page are set together in one call, so the focused page is given alongside
		/// its document.
		/// </summary>
		void SetFocus( IDocument doc, IPage page );

		IStock Stock { get; }
		IPersistentStock PersistentStock { get; }

		event DocPropertyChangeEventhandler DocPropertyChange;
		event SelectionChangeEventHandler BeforeSelectionChange;
		event SelectionChangeEventHandler SelectionChange;
		event DocSelectionChangeEventHandler DocSelectionChange;
		event FocusChangeEventHandler FocusChange;
		event UndoRedoEventHandler UndoRedoChange;
		event ImageDataChangeEventHandler ImageDataChange;

		void Synchronize( bool bUseSynchPoint );
		void Synchronize();
		void SetSynchPoint();

		void UndoRedoChanged();
		void DocumentPropertyChanged();


		bool RunInitScript { get; set; }
		int ScrollCommand { get; set; }


		void ImageDataChanged();
	}
}

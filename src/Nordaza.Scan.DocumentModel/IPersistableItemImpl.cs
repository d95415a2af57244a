/*
 * Tracks the life cycle of a stored document item through a state machine: Created, Modified and
 * Removed mark it dirty, SaveChanges writes or deletes its storage stream, and FinishTransaction,
 * RevertChanges or SaveUndoChanges settle the final state. SetState reports every entry into a
 * dirty or removed state to the shared internals. Content is loaded lazily: the nested activator
 * classes, used in using blocks, call Activate, which deserializes the item on first use and
 * counts nested uses. The derived activators then check the read or write lock, or mark the item
 * modified or removed, and undo the activation if that step fails.
 */
using System;
using System.IO;



using STOCKINTERNALS = Nordaza.Scan.DocumentModel.IStockInternals;


namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// Base class of implementation of document model.
	/// Interface to enforce Serialization.
	/// </summary>
	public abstract class IPersistableItemImpl : IPersistableItem
	{
		/// <summary>
		/// Shared internals that supply storage, the undo manager, lock checks and object lookup,
		/// and that receive the dirty and removed declarations from SetState.
		/// </summary>
		protected readonly STOCKINTERNALS m_Internals ;
		private readonly long m_UniqueID ;
		/// <summary>
		/// Not set by the constructor, so each item starts as InSync, the enum's zero value.
		/// </summary>
		private EState m_State ;
		/// <summary>
		/// Number of activators not yet disposed; Activated stays true until every one of them has
		/// been disposed.
		/// </summary>
		private int m_ActivationCount ;

		/// <summary>
		/// Subclass hooks: Activate uses InternalIsLoaded to skip reloading, and RevertChanges and
		/// SaveUndoChanges use InternalFree so that the next activation reads the item again from
		/// storage.
		/// </summary>
		protected abstract void InternalSerialize ( Stream stream ) ;
		protected abstract bool InternalDeserialize ( Stream stream ) ;
		protected abstract void InternalFree () ;
		protected abstract void InternalAlloc () ;
		protected abstract bool InternalIsLoaded () ;

		public enum EState 
		{
			InSync			= 0 ,// in sync with storage
			Removed			= 1 ,// removed from stock 
			DirtyModified	= 2 ,// changed , not yet saved
			SavedModified	= 3 ,// changed , saved , not yet finished 
			DirtyRemoved	= 4 ,// removed , not yet saved
			SavedRemoved	= 5   // removed , saved , not yet finished 
		}

		public IPersistableItemImpl ( STOCKINTERNALS internals , long uniqueID )
		{
			m_Internals    = internals ;
			m_UniqueID     = uniqueID ;
			m_ActivationCount = 0 ;
		}

		public virtual IPhysicalStorage Storage { get { return m_Internals.Persist ; } }
		public long UniqueID { get { return m_UniqueID ; } }
		public EState    State { get { return m_State ; } }
		public bool      IsRemoved { get { return State == EState.Removed ; } }
		public bool		 Activated { get { return m_ActivationCount != 0 ; } }

		public virtual void Created()
		{
			// Only a fresh item, InSync with nothing loaded, can be created; it gets empty content
			// and then goes through Modified, so it ends as DirtyModified and is declared dirty.
			if ( State != EState.InSync || InternalIsLoaded() ) 
				throw new ApplicationException ( "Object cannot be re-created" ) ;

			InternalAlloc () ;
			Modified () ;
		} // Created

		public virtual void Modified ()
		{
			// InSync or SavedModified becomes DirtyModified, an item that is already DirtyModified
			// stays as it is, and any removed state throws.
			switch ( State )
			{
				case EState.InSync         : 
				case EState.SavedModified  :   SetState ( EState.DirtyModified ) ;	return ;

				case EState.Removed        : 
				case EState.DirtyRemoved:
				case EState.SavedRemoved   :   throw new ApplicationException ( "Cannot modify removed item." ) ;

				case EState.DirtyModified  :   return ; 
				default: throw new ApplicationException ( "Internal state corrupted" ) ;
			}
		} // Modified

		public virtual void Removed ()
		{
			// Any live state becomes DirtyRemoved; removing twice throws.
			switch ( State )
			{
				case EState.InSync         : 
				case EState.DirtyModified  :
				case EState.SavedModified  :   SetState ( EState.DirtyRemoved) ;return  ;

				case EState.Removed        : 
				case EState.DirtyRemoved:
				case EState.SavedRemoved   :   throw new ApplicationException ( "Cannot remove item that is already removed." ) ;
					
				default: throw new ApplicationException ( "Internal state corrupted" ) ;
			}
		}

		public virtual void SaveChanges()
		{
			// The undo entry is added before the stream is overwritten or deleted. The stream name
			// is the ID's decimal text, so ID 42 writes the stream "42".
			switch ( State ) 
			{
				case EState.DirtyModified :
					m_Internals.UndoManager.Add(this.Storage, m_UniqueID , Action.Update);
					using ( Stream stream = this.Storage.GetWriteStream ( m_UniqueID.ToString() ) ) InternalSerialize ( stream ) ;
					SetState ( EState.SavedModified );
					return ;

				case EState.DirtyRemoved :
					m_Internals.UndoManager.Add(this.Storage, m_UniqueID , Action.Delete);
					InternalFree () ;
					this.Storage.DeleteStream ( m_UniqueID.ToString() ) ;
					SetState ( EState.SavedRemoved );
					return ;
				default: throw new ApplicationException ( "Internal state corrupted" ) ;
				// These states have nothing unsaved, so they return without doing anything.
				case EState.InSync	: case EState.Removed : case EState.SavedModified : case EState.SavedRemoved  : return ;
			}
		}

		public void RevertChanges ()
		{
			// A modified item drops its loaded content so that the next activation reads the
			// stored data. A pending removal only goes back to InSync, and nothing is freed.
			switch ( State )
			{
				case EState.DirtyModified  : 
				case EState.SavedModified  :   InternalFree () ; SetState ( EState.InSync ) ; return ;

				case EState.DirtyRemoved   : 
				case EState.SavedRemoved   :   SetState ( EState.InSync ) ; return ;

				default: throw new ApplicationException ( "Internal state corrupted" ) ;
				case EState.InSync		: case EState.Removed : return ;
			}
		} // RevertChanges

		public void SaveUndoChanges()
		{
			// Unlike RevertChanges, a pending removal ends as Removed, and the content is freed in
			// both branches.
			switch ( State )
			{
				case EState.DirtyModified  : 
				case EState.SavedModified  :   InternalFree () ; SetState ( EState.InSync ) ; return ;

				case EState.DirtyRemoved   : 
				case EState.SavedRemoved   :   InternalFree () ; SetState ( EState.Removed) ; return ;
				default: throw new ApplicationException ( "Internal state corrupted" ) ;
				case EState.InSync		: case EState.Removed : return ;
			}
		} // SaveUndoChanges

		public void FinishTransaction()
		{
			// Must follow SaveChanges: Saved states finish as InSync or Removed, and a Dirty state
			// throws.
			switch ( State )
			{
				case EState.SavedModified  :    SetState ( EState.InSync ) ; return ;
				case EState.SavedRemoved   :    SetState ( EState.Removed ) ; return ;
				case EState.DirtyModified  : 
				case EState.DirtyRemoved   : 
					throw new ApplicationException ( "Internal state in FinishTransaction is invalid." ) ;
				default: throw new ApplicationException ( "Internal state corrupted" ) ;
				case EState.InSync		: case EState.Removed : return ;
			}
		}

		public void FreeMemory()
		{
			System.Diagnostics.Trace.WriteLine("Unknown caller of FreeMemory().(Method is obsolete!)", "2.LOGSEV");
		}

		private void SetState ( EState state )
		{
			// Declares only on a real change, so repeated Modified calls on a DirtyModified item
			// do not declare it again; SavedModified to DirtyModified does declare it again.
			if ( m_State != state )
			{
				m_State = state ;
				switch ( m_State )
				{
					case EState.InSync         : 
					case EState.SavedModified  : 
					case EState.SavedRemoved   :  break ;

					case EState.DirtyModified  : 
					case EState.DirtyRemoved   :  m_Internals.DeclareDirty   ( this ) ; break ;
					case EState.Removed        :  m_Internals.DeclareRemoved ( this ) ; break ;
				}
			}
		} // SetState

		private void Activate()
		{
			// Loads only when the content is not in memory. A DirtyModified item is saved first,
			// which moves it to SavedModified. Only InSync or SavedModified may load; any other
			// state is traced and throws before the count is raised.
			if ( !InternalIsLoaded () )
			{
				if ( State == EState.DirtyModified ) SaveChanges () ;

				if (!(State == EState.InSync || State == EState.SavedModified))
				{
					System.Diagnostics.Trace.WriteLine("Inconsistent State = " + State.ToString(), "2.LOGSEV");
					throw new ApplicationException("Attempt to use item in inconsistent state");
				}
								
				InternalAlloc () ;
				using ( Stream stream = this.Storage.GetReadStream ( m_UniqueID.ToString() ) )
						InternalDeserialize ( stream ) ;
			}
			// Counted on every call, whether or not it loaded, and balanced by Deactivate.
			m_ActivationCount ++ ;
		} // Activate

		private void Deactivate()
		{
			// An unbalanced Deactivate throws instead of letting the count go below zero.
			if ( m_ActivationCount == 0 ) throw new ApplicationException ( "Deactivating inactive item." ) ;
			m_ActivationCount -- ;
		} // Deactivate

		/// <summary>
		/// The constructor activates the item and Dispose deactivates it once; clearing m_item
		/// makes any later Dispose do nothing.
		/// </summary>
		protected class ItemActivator : IDisposable
		{
			protected IPersistableItemImpl m_item;

			protected ItemActivator ( IPersistableItemImpl item )
			{
				m_item = item ;
				if ( m_item == null ) throw new ArgumentNullException ( "item" ) ; 
				m_item.Activate () ;
			}

			public virtual void Dispose ()
			{
				if ( m_item != null ) 
				{
					m_item.Deactivate () ;
					m_item = null ;
				}
			}  // Dispose
		} // ItemActivator

		protected class ItemActivatorRead : ItemActivator
		{
			public ItemActivatorRead (IPersistableItemImpl item) : base ( item ) 
			{
				// If the lock check throws, the activation already taken is undone here, because
				// the caller never receives an object to dispose.
				try { item.m_Internals.CheckReadLock () ; }
				catch ( Exception ) { Dispose () ; throw ; }
			}
		}

		protected class ItemActivatorWrite : ItemActivator
		{
			public ItemActivatorWrite ( IPersistableItemImpl item ) : base ( item ) 
			{
				try { item.m_Internals.CheckWriteLock () ; }
				catch ( Exception ) { Dispose () ; throw ; }
			}
		}

		protected class ItemActivatorModify : ItemActivatorWrite
		{
			public ItemActivatorModify ( IPersistableItemImpl item ) : base ( item ) 
			{
				// Order: activate and load, check the write lock, then mark the item modified.
				try { item.Modified () ; }
				catch ( Exception ) { Dispose () ; throw ; }
			}
		}

		protected class ItemActivatorRemove : ItemActivatorWrite
		{
			public ItemActivatorRemove ( IPersistableItemImpl item ) : base ( item ) 
			{
				// Order: activate, check the write lock, then mark the item removed; an item that
				// is already removed throws, and the activation is released.
				try { item.Removed () ; }
				catch ( Exception ) { Dispose () ; throw ; }
			}
		}


	}
}

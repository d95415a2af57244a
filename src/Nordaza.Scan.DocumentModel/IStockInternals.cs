using System;

namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// <see cref="IStockInternals"/>
	/// shared access to stock between application layers like
	/// connection and storage layers
	/// </summary>
	public interface IStockInternals: IChanges
	{

		/// <summary>
		/// create an object that lives in a stock
		/// </summary>
		/// <param name="type">the type of the object to create</param>
		/// <returns>reference to created object</returns>
		object CreateObject(Type type, long uniqueID);

		/// <summary>
		/// Metod to instatiate objects that can be created in storages
		/// </summary>
		/// <param name="uniqueID">the id of the object that should be instatiated</param>
		/// <param name="type">desired class type</param>
		/// <returns>created object</returns>
		object FindObject(Type type, long uniqueID);
       

		/// <summary>
		/// PersistableItem that has been created in stock and hasnt been saved so far.
		/// Store this item for later saving.
		/// </summary>
		/// <param name="item">item to save</param>
		void DeclareDirty(IPersistableItem item);


		/// <summary>
		/// PersistableItem has been removed
		/// </summary>
		void DeclareRemoved(IPersistableItem item);

		/// <summary>
		/// Methods should be called by all stock methods returning/setting stock attributes.
		/// This methods throw exceptions if a method is called w/o an active transaction, or
		/// the transaction within which the method is called is already closed.
		/// </summary>
		void CheckReadLock();

		/// <summary>
		/// Also declared on ITransaction. An implementation of both must give these members
		/// consistent meaning.
		/// </summary>
		void CheckWriteLock();

		void MarkForRollback();

		/// <summary>
		/// Together with ImageStream1 and ImageStream2, three separate storages are exposed.
		/// IUndoManager.AddUsedStorage must see each one that takes part in undo.
		/// </summary>
		IPhysicalStorage Persist{get;}

		IPhysicalStorage ImageStream1{get;}

		IPhysicalStorage ImageStream2{get;}

		/// <summary>
		/// The undo manager is reached through the stock internals, so undo registration goes
		/// through this single instance.
		/// </summary>
		IUndoManager UndoManager { get; }

		/// <summary>
		/// Returns true if the providerType supports
		/// images in color.
		/// </summary>
		bool UseColorImageData { get; }
	}
}

using System;

namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// IUndoManager
	/// </summary>
	public interface IUndoManager
	{
		/// <summary>
		/// Has a public setter, so any caller can open or close a multi-transaction span.
		/// </summary>
		bool MultiTransactionOpen{get; set;}

		/// <summary>
		/// Register a physical storage with its modified objects
		/// Some storages are referenced more than once. They can be used by
		/// different objects in StockInternals. Therefore the registration
		/// has to happen in one central place.
		///	The UndoManager is such an instance, so it will receive all
		///	objects that have to be aware of undo and redo.
		/// </summary>
		/// <param name="storage"></param>
		void AddUsedStorage(IPhysicalStorage storage);


		/// <summary>
		/// Add a new object with its action
		/// </summary>
		/// <param name="storage"></param>
		/// <param name="uniqueID"></param>
		/// <param name="action"></param>
		void Add(IPhysicalStorage storage, long uniqueID, Action action); 

		/// <summary>
		/// Declared without documentation, between the documented Add and Rollback members.
		/// </summary>
		void CloseTransaction();


        /// <summary>
        /// Rollback
        /// </summary>
		void Rollback();


		/// <summary>
		/// ClearUndoBuffer
		/// </summary>
		void ClearUndoBuffer();
	}
}

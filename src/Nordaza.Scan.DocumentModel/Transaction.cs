/*
 * Records, for one undo level, which streams were created, updated or deleted, keyed by storage
 * and unique ID, and moves those streams between their live names and that level's undo names.
 * UndoManager keeps these objects in a ring buffer indexed by transaction ID. It adds actions
 * while a transaction is open and closes the transaction to finish the level. It calls Switch on
 * undo and redo, and DeleteAllUndoStreams followed by Clear when a level is dropped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Nordaza.Scan.DocumentModel
{
	internal class Transaction
	{
		#region Fields

		/// <summary>
		/// Identifies the undo level; DeleteAllUndoStreams builds undo names from it.
		/// </summary>
		private int m_TransactionID;
		private bool m_IsClosed;
		/// <summary>
		/// Holds at most one action per stream. StorageId compares by storage and UniqueID, and
		/// Dictionary.Add throws ArgumentException on a repeat, so callers check ContainsActionFor
		/// first.
		/// </summary>
		private Dictionary<StorageId, Action> m_Actions = new Dictionary<StorageId, Action>();
		/// <summary>
		/// Distinct storages touched by this transaction; null until the first Add and again after
		/// Clear.
		/// </summary>
		private List<IPhysicalStorage> m_UsedStorage;

		#endregion

		#region Constructors

		public Transaction(int transactionID)
		{
			m_TransactionID = transactionID;
		}

		#endregion

		#region Overridden methods

		/// <summary>
		/// For example, ID 5, closed, with one update of stream 12 gives "5=Closed: Update(12)".
		/// Any transaction without actions prints "5=Empty", whether open or closed.
		/// </summary>
		public override string ToString()
		{
			if (IsEmpty)
			{
				return string.Format("{0}=Empty", m_TransactionID);
			}

			StringBuilder builder = new StringBuilder();
			builder.Append(m_TransactionID.ToString());
			if (IsOpen)
			{
				builder.Append("=Open");
			}
			if (IsClosed)
			{
				builder.Append("=Closed");
			}
			builder.Append(':');
			foreach (KeyValuePair<StorageId, Action> pair in m_Actions)
			{
				builder.Append(' ');
				builder.Append(ToString(pair));
			}
			return builder.ToString();
		}

		#endregion

		#region Properties

		#region TransactionID

		public int TransactionID
		{
			get { return m_TransactionID; }
		}

		#endregion

		#region IsOpen

		public bool IsOpen
		{
			get { return !m_IsClosed; }
		}

		#endregion

		#region IsClosed

		public bool IsClosed
		{
			get { return m_IsClosed; }
		}

		#endregion

		#region IsEmpty

		public bool IsEmpty
		{
			get { return m_Actions.Count == 0; }
		}

		#endregion

		#region Actions

		public Dictionary<StorageId, Action> Actions
		{
			get { return m_Actions; }
		}

		#endregion

		#endregion

		#region Public members

		/// <summary>
		/// Throws once the transaction is closed; a second action for the same stream throws from
		/// the dictionary.
		/// </summary>
		public void Add(StorageId storageId, Action action)
		{
			// Cannot add an action to a closed transaction.
			if (m_IsClosed)
			{
				throw new Exception("Cannot add action to completed transaction");
			}

			// Register the storage if it's not done yet.
			if (m_UsedStorage == null)
			{
				// The first storage also creates the list; later storages are added only if they
				// are not already present.
				m_UsedStorage = new List<IPhysicalStorage>();
				m_UsedStorage.Add(storageId.Storage);
			}
			else if (!m_UsedStorage.Contains(storageId.Storage))
			{
				m_UsedStorage.Add(storageId.Storage);
			}

			// Add the action to the transsaction.
			m_Actions.Add(storageId, action);
		}

		/// <summary>
		/// Closing is one-way; only Clear makes the transaction open again.
		/// </summary>
		public void Close()
		{
			m_IsClosed = true;
		}

		/// <summary>
		/// Forgets the actions and storages but leaves the streams on disk; UndoManager calls
		/// DeleteAllUndoStreams before this.
		/// </summary>
		public void Clear()
		{
			m_Actions.Clear();
			m_UsedStorage = null;
			m_IsClosed = false;
		}

		public bool ContainsActionFor(StorageId id)
		{
			return m_Actions.ContainsKey(id);
		}

		#endregion

		#region Private members

		/// <summary>
		/// Formats one entry as action(stream ID), e.g. Delete(42).
		/// </summary>
		private string ToString(KeyValuePair<StorageId, Action> pair)
		{
			return string.Format("{0}({1})", pair.Value.ToString(), pair.Key.ToString());
		}

		#endregion

		#region Undo manager services

		/// <summary>
		/// Renames every recorded stream from its live name to its undo name for transactionId,
		/// e.g. 42 to undo7u42. If a rename throws, the streams renamed before it are renamed back
		/// and false is returned. The rollback relies on the unchanged dictionary enumerating in
		/// the same order twice.
		/// </summary>
		public bool AddUndoPrefix(int transactionId)
		{
			foreach (KeyValuePair<StorageId, Action> pair in m_Actions)
			{
				string oldName = pair.Key.GetStreamName();
				string newName = pair.Key.GetUndoStreamName(transactionId);
				try
				{
					pair.Key.RenameStream(oldName, newName);
				}
				catch (Exception)
				{
					// restore: remove "undo" from the steam name, that was already prepended
					foreach (KeyValuePair<StorageId, Action> innerPair in m_Actions)
					{
						// Stops at the entry that failed, since it and the entries after it were
						// never renamed.
						if (innerPair.Key.Equals(pair.Key))
						{
							break;
						}
						// An exception from this restoring rename is not caught and leaves the
						// method.
						innerPair.Key.RenameStream(innerPair.Key.GetUndoStreamName(transactionId), innerPair.Key.GetStreamName());
					}
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Inverse of AddUndoPrefix: it turns the undo names for transactionId back into live
		/// names, replacing any live stream of the same name. On failure, the streams already
		/// restored get their undo names back; errors in that step are only traced, and false is
		/// returned.
		/// </summary>
		public bool RemoveUndoPrefix(int transactionId)
		{
			// remove "undo" still prepended to the stream name
			foreach (KeyValuePair<StorageId, Action> pair in m_Actions)
			{
				string oldName = pair.Key.GetStreamName();
				string newName = pair.Key.GetUndoStreamName(transactionId);
				try
				{
					pair.Key.RenameStream(newName, oldName);
				}
				catch (Exception)
				{
					// restore: remove "undo "+undo_level added before
					foreach (KeyValuePair<StorageId, Action> innerPair in m_Actions)
					{
						if (innerPair.Equals(pair))
						{
							break;
						}
						try
						{
							innerPair.Key.RenameStream(innerPair.Key.GetStreamName(), innerPair.Key.GetUndoStreamName(transactionId));
						}
						catch (Exception)
						{
							Trace.WriteLine("undo failed for stream "+innerPair.Key.GetStreamName(), "2.LOGSEV");
						}
					}
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Moves the live streams to goingTransactionID's undo names, then makes
		/// comingTransactionID's undo streams live. If the second step fails, the first is reverted
		/// and false is returned. Example from UndoManager.Undo at ID 5: the live streams become
		/// undo5u…, and the undo4u… streams become live.
		/// </summary>
		public bool Switch(int goingTransactionID, int comingTransactionID)
		{
			if (!AddUndoPrefix(goingTransactionID))
			{
				return false;
			}
			
			if (!RemoveUndoPrefix(comingTransactionID))
			{
				// The result of this revert is not checked.
				RemoveUndoPrefix(goingTransactionID);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Deletes each recorded stream's undo copy under this transaction's own ID.
		/// </summary>
		public void DeleteAllUndoStreams()
		{
			foreach (KeyValuePair<StorageId, Action> pair in m_Actions)
			{
				string streamName = pair.Key.GetUndoStreamName(m_TransactionID);
				pair.Key.Storage.DeleteStream(streamName);
			}
		}

		#endregion
	}
}

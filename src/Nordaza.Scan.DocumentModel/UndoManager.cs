using System;
using System.Collections.Generic;

namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// Undo algorithm
	/// Undo buffer contains levels of different transactions (actions performed on document).
	/// Because undo_level is a sum of u_level and r_level the sign of undo_level may be negative
	/// that means a disaster. %)
	/// Algorithm description: trans_id keeps unique number for each transaction
	///
	/// When document was created:
	/// 		u_level:=0; r_level:=0; trans_id:=1;
	///
	/// When transaction was done (but not commit)
	/// 		for each modified file:
	/// 			<save file as [trans_id][file_name]
	/// 			if( !ex_file_cur ) <delete file_name>
	///
	/// When commit:
	/// 		clear redo levels: <delete [trans_id+n][file_name] for each n<=r_level ;
	/// 						   r_level := 0 >
	///
	/// 		clear undo levels if buffer is full:
	/// 			while u_level + r_level > undo_limit do
	/// 				delete [trans_id- (u_level + r_level)][file_name] for each modified file;
	/// 				undo_level := undo_level - 1;
	///
	/// 		trans_id := trans_id+1; undo_level := undo_level + 1;
	///
	/// When Undo:
	/// 	for each modified file:
	/// 		add "undo" to [trans_id] file name (e.g. [41]file.tif ==> undo[40]file.tif). The names are differ that's why there
	/// 		are not conflicts when renaming.
	/// 		remove "undo" from [trans_id-1] file name
	///
	/// 	undo_level--; redo_level++; trans_id = trans_id-1;
	///
	/// When Redo (same as undo but direction reversed):
	/// 	for each modified file:
	/// 		add "undo" to [trans_id] file name (e.g. [40]file.tif ==> undo[41]file.tif)
	/// 		remove "undo" from [trans_id+1] file name
	///
	/// 	undo_level++; redo_level--; trans_id = trans_id+1;
	/// </summary>
	internal class UndoManager : IUndoManager
	{
		#region Fields

		private bool m_Enabled;
		private int m_Capacity;

		/// <summary>
		/// -1 means no transaction yet; GetTransaction returns null for negative ids.
		/// </summary>
		private int m_TransactionID = -1;

		private Transaction[] m_UndoBuffer;
		private int m_UndoLevelCount;
		private int m_RedoLevelCount;
		private bool m_MultiTransactionOpen;
		private List<IPhysicalStorage> m_UsedStorage = new List<IPhysicalStorage>();

		#endregion

		#region Constructors

		public UndoManager()
		{
		}

		#endregion

		#region Overridden methods

		public override string ToString()
		{
			return string.Format("T={0} U={1} R={2}", m_TransactionID, m_UndoLevelCount, m_RedoLevelCount);
		}

		#endregion

		#region Properties

		#region Capacity

		/// <summary>
		/// Changing the capacity while active does not resize the buffer; a new buffer is only
		/// allocated after undo has been off.
		/// </summary>
		public int Capacity
		{
			get { return m_Capacity; }
			set
			{
				if (m_Capacity != value)
				{
					m_Capacity = value;
					UpdateSettings();
				}
			}
		}

		#endregion

		#region Enabled

		public bool Enabled
		{
			get { return m_Enabled; }
			set
			{
				if (Enabled != value)
				{
					m_Enabled = value;
					UpdateSettings();
				}
			}
		}

		#endregion

		#region Active

		public bool Active
		{
			get { return m_UndoBuffer != null; }
		}


		#endregion

		#endregion

		#region Public members

		public void AddUsedStorage(IPhysicalStorage storage)
		{
			if (storage != null)
			{
				m_UsedStorage.Add(storage);
			}
		}

		#endregion

		#region Private members

		/// <summary>
		/// Starting a new level throws away all redo levels and, when the buffer is full, the
		/// oldest undo levels.
		/// </summary>
		private void OpenTransaction()
		{
			if (!Active)
				return;

			Transaction transaction = GetTransaction();

			// Check if we have an open transaction already.
			if ((transaction != null) && transaction.IsOpen)
			{
				return;
			}

			// Free up room for the new levels.
			ClearRedoLevels();
			ClearSpaceForNewLevel();
			transaction = new Transaction(m_TransactionID);
			SetTransaction(m_TransactionID, transaction);
		}

		#endregion

		#region IUndoManager Members

		/// <summary>
		/// Records the first action for a stream in the open transaction. The existing stream is
		/// moved to its undo name first, so it can be restored.
		/// </summary>
		public void Add(IPhysicalStorage storage, long uniqueID, Action action)
		{
			if (!Active)
				return;

			Transaction transaction = GetOpenTransaction();
			StorageId newId = new StorageId(storage, uniqueID);

			// Check if we do not yet have an action for this stream.
			if (transaction.ContainsActionFor(newId))
			{
				Action lastAction = transaction.Actions[newId];

				if (lastAction == action)
				{
					return;
				}

				// Repeated actions are only checked for contradictions; the first recorded action
				// is kept.
				switch (action)
				{
					case Action.Create:
						// Not possible to create an existing item.
						throw new Exception("Cannot create an existing item (A)");

					case Action.Update:
						if (lastAction == Action.Delete)
						{
							throw new Exception("Cannot update an deleted item");
						}
						break;
					case Action.Delete:
						if (lastAction == Action.Create)
						{
							throw new Exception("Cannot crerate and delete in a single transaction");
						}
						break;
				}

				return;
			}

			// If there is a stream then move it to the undo level. So we could restore it in case of roll back.
			if (KeepAsUndoStream(newId) && (action == Action.Create))
			{
				transaction.Add(newId, Action.Delete);
				throw new Exception("Cannot create an existing item (B)");
			}

			transaction.Add(new StorageId(storage, uniqueID), action);
		}

		/// <summary>
		/// While a multi transaction is open the level stays open, so several operations become one
		/// undo step.
		/// </summary>
		public void CloseTransaction()
		{
			if (!Active)
				return;

			if (!m_MultiTransactionOpen)
			{
				Transaction transaction = GetTransaction();
				if ((transaction != null) && transaction.IsOpen)
				{
					transaction.Close();
					// The new id is the next free slot; the closed level keeps the old id.
					m_TransactionID++;
					m_UndoLevelCount++;
				}
			}
		}

		public void Rollback()
		{
			if (!Active)
				return;

			Transaction transaction = GetTransaction();
			bool transactionIsClosed = (transaction != null) && transaction.IsClosed;
			if ((transaction != null) && transaction.IsOpen)
			{
				transaction.Clear();
				SetTransaction(m_TransactionID, null);

				if (transactionIsClosed)
				{
					m_TransactionID--;
				}
			}
		}

		/// <summary>
		/// Brings back the level just before the current id. Counters change only when every rename
		/// worked.
		/// </summary>
		public Transaction Undo()
		{
			if (!CanUndo)
				return null;
			Transaction transaction = GetTransaction(m_TransactionID - 1);
			if (!SwitchTransaction((m_TransactionID - 1), transaction))
			{
				return null;
			}
			m_UndoLevelCount--;
			m_RedoLevelCount++;
			return transaction;
		}

		public Transaction Redo()
		{
			if (!CanRedo)
				return null;
			Transaction transaction = GetTransaction();
			if (!SwitchTransaction((m_TransactionID + 1), transaction))
			{
				return null;
			}
			m_UndoLevelCount++;
			m_RedoLevelCount--;
			return transaction;
		}

		public bool CanUndo
		{
			get { return m_UndoLevelCount > 0; }
		}

		public bool CanRedo
		{
			get { return m_RedoLevelCount > 0; }
		}

		#region Properties/Methods not required by interface IUndoManager

		private Transaction GetOpenTransaction()
		{
			Transaction transaction = GetTransaction();
			if ((transaction == null) || !transaction.IsOpen)
			{
				OpenTransaction();
				transaction = GetTransaction();
			}
			return transaction;
		}

		private Transaction GetTransaction()
		{
			return GetTransaction(m_TransactionID);
		}

		private Transaction GetTransaction(int transactionID)
		{
			if (m_UndoBuffer == null || transactionID < 0)
			{
				return null;
			}
			return m_UndoBuffer[transactionID % m_UndoBuffer.Length];
		}

		private void SetTransaction(int transactionID, Transaction transaction)
		{
			if (transactionID >= 0)
			{
				m_UndoBuffer[transactionID % m_UndoBuffer.Length] = transaction;
			}
		}

		/// <summary>
		/// Fails when the current level is still open, because its streams are not complete yet.
		/// </summary>
		private bool SwitchTransaction(int comingTransactionID, Transaction performingTransaction)
		{
			int goingTransactionID = m_TransactionID;

			Transaction transaction = GetTransaction();
			if ((transaction != null) && transaction.IsOpen)
			{
				throw new Exception("Cannot leave open transaction.");
			}

			if (!performingTransaction.Switch(goingTransactionID, comingTransactionID))
			{
				return false;
			}
			m_TransactionID = comingTransactionID;
			return true;
		}

		private void ClearLevel(int transactionmID)
		{
			Transaction t = GetTransaction(transactionmID);
			if (t != null)
			{
				SetTransaction(transactionmID, null);
				t.DeleteAllUndoStreams();
				t.Clear();
			}
		}

		private void ClearRedoLevels()
		{
			while (m_RedoLevelCount > 0)
			{
				ClearLevel(m_TransactionID + m_RedoLevelCount - 1);
				m_RedoLevelCount--;
			}
		}

		/// <summary>
		/// Uses &gt;= so that one slot is always left for the transaction about to be opened.
		/// </summary>
		private void ClearSpaceForNewLevel()
		{
			while (m_UndoLevelCount >= m_UndoBuffer.Length)
			{
				ClearLevel(m_TransactionID - m_UndoLevelCount);
				m_UndoLevelCount--;
			}
		}

		private void UpdateSettings()
		{
			if (m_Enabled && (m_Capacity > 0))
			{
				if (m_UndoBuffer == null)
				{
					AllocateUndoBuffer();
				}
				return;
			}
			if (m_UndoBuffer != null)
			{
				ClearUndoBuffer();
			}
		}

		/// <summary>
		/// Resets all counters and deletes undo streams in every registered storage, including
		/// those from earlier sessions.
		/// </summary>
		public void ClearUndoBuffer()
		{
			m_UndoLevelCount = 0;
			m_RedoLevelCount = 0;
			m_TransactionID = 0;
			m_UndoBuffer = null;
			m_MultiTransactionOpen = false;
			foreach(IPhysicalStorage storage in m_UsedStorage)
			{
				storage.DeleteAllStreams(StorageId.GetUndoStreamPattern());
				storage.Flush();
			}
		}

		private void AllocateUndoBuffer()
		{
			ClearUndoBuffer();
			m_UndoBuffer = new Transaction[m_Capacity];
		}

		private bool KeepAsUndoStream(StorageId id)
		{
			string undoStreamName = id.GetUndoStreamName(m_TransactionID);
			return id.RenameStream(undoStreamName);
		}

		#endregion

		#region MultiTransactionOpen

		/// <summary>
		/// Setting this also tries to close the current transaction; turning it off ends the multi
		/// transaction.
		/// </summary>
		public bool MultiTransactionOpen
		{
			get { return m_MultiTransactionOpen; }
			set
			{
				m_MultiTransactionOpen = value;
				CloseTransaction();
			}
		}

		#endregion

		#endregion
	}
}

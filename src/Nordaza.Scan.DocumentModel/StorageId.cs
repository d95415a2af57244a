/*
 * Names a stream inside a physical storage by its unique ID and derives the undo stream names and
 * patterns from it. The live name is the decimal ID, and an undo name adds "undo", the transaction
 * ID and "u" in front of it. For example, ID 42 at transaction 7 gives undo7u42.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.DocumentModel
{
	internal struct StorageId
	{
		public IPhysicalStorage		Storage;
		public long							UniqueID;

		public StorageId(IPhysicalStorage storage, long uniqueID)
		{
			Storage = storage;
			UniqueID = uniqueID;
		}

		public override string ToString()
		{
			return UniqueID.ToString();
		}

		private const string c_UndoPrefix = "undo";
		private const string c_DummyPrefix = "DummyStr";

		public string GetStreamName()
		{
			return UniqueID.ToString();
		}

		public string GetUndoStreamName(int transactionId)
		{
			return c_UndoPrefix + transactionId.ToString() + "u" + GetStreamName();
		}

		public static string GetUndoStreamPattern()
		{
			return c_UndoPrefix + "*";
		}

		public static string GetDummyStreamPattern()
		{
			return c_DummyPrefix + "*";
		}

		/// <summary>
		/// Returns only the per-transaction prefix, without the stream ID, e.g. undo7u.
		/// </summary>
		public static string GetUndoStreamPattern(int transactionId)
		{
			return c_UndoPrefix + transactionId.ToString() + "u";
		}

		public bool RenameStream(string newName)
		{
			string oldName = GetStreamName();
			return RenameStream(oldName, newName);
		}

		/// <summary>
		/// Deletes any stream already named newName before renaming, so the rename cannot collide.
		/// One specific COM error code returns false. Any other COMException is traced at severity
		/// 1 and rethrown, and non-COM exceptions pass through.
		/// </summary>
		public bool RenameStream(string oldName, string newName)
		{
			Storage.DeleteStream(newName);
			try
			{
				Storage.Rename(oldName, newName);
				return true;
			}
			catch(COMException e)
			{
				if(e.ErrorCode == -2147287038)
				{
					return false;
				}
				string msg = string.Format("Cannot rename stream from {0} to {1}", oldName, newName);
				Trace.WriteLine(msg, "1.LOGSEV");
				Trace.WriteLine(e.ToString(), "1.LOGSEV");
				throw;
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Storage
{
	/// <summary>
	/// The storage file of the stock (PersistentStock's "(Default)", "(ImageStream1)" and
	/// "(ImageStream2)" in the stock directory): named streams, kept in memory and written to the
	/// file as a whole on Commit; Rollback returns to the last committed state.
	/// </summary>
	public class SimpleStorage : IPhysicalStorage
	{
		// STG_E_FILENOTFOUND, the error StorageId.RenameStream tells apart.
		private const int STG_E_FILENOTFOUND = -2147287038;

		private readonly string m_fileName;
		private Dictionary<string, byte[]> m_committed = new Dictionary<string, byte[]>();
		private Dictionary<string, byte[]> m_working = new Dictionary<string, byte[]>();

		public SimpleStorage(string path, string fileName, int iMinSize)
		{
			m_fileName = Path.Combine(path, fileName);
			Directory.CreateDirectory(path);
			if (File.Exists(m_fileName))
			{
				using (BinaryReader reader = new BinaryReader(File.OpenRead(m_fileName)))
				{
					int count = reader.ReadInt32();
					for (int i = 0; i < count; i++)
					{
						string name = reader.ReadString();
						m_committed[name] = reader.ReadBytes(reader.ReadInt32());
					}
				}
			}
			m_working = new Dictionary<string, byte[]>(m_committed);
		}

		public Stream GetReadStream(string uniqueID)
		{
			lock (this)
			{
				byte[] data;
				if (!m_working.TryGetValue(uniqueID, out data))
				{
					return null;
				}
				return new MemoryStream(data, false);
			}
		}

		public Stream GetWriteStream(string uniqueID)
		{
			return new WriteStream(this, uniqueID);
		}

		public void DeleteStream(string uniqueID)
		{
			lock (this)
			{
				m_working.Remove(uniqueID);
			}
		}

		public void Rename(string oldName, string newName)
		{
			lock (this)
			{
				byte[] data;
				if (!m_working.TryGetValue(oldName, out data))
				{
					throw new COMException("Stream not found: " + oldName, STG_E_FILENOTFOUND);
				}
				m_working.Remove(oldName);
				m_working[newName] = data;
			}
		}

		public void DeleteAllStreams()
		{
			lock (this)
			{
				m_working.Clear();
			}
		}

		/// <summary>
		/// The pattern takes '*' and '?' as wildcards; returns the number of streams deleted.
		/// </summary>
		public int DeleteAllStreams(string pattern)
		{
			Regex regex = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$");
			lock (this)
			{
				List<string> names = new List<string>();
				foreach (string name in m_working.Keys)
				{
					if (regex.IsMatch(name))
					{
						names.Add(name);
					}
				}
				foreach (string name in names)
				{
					m_working.Remove(name);
				}
				return names.Count;
			}
		}

		public bool Commit()
		{
			lock (this)
			{
				string tempFile = m_fileName + ".tmp";
				using (BinaryWriter writer = new BinaryWriter(File.Create(tempFile)))
				{
					writer.Write(m_working.Count);
					foreach (KeyValuePair<string, byte[]> pair in m_working)
					{
						writer.Write(pair.Key);
						writer.Write(pair.Value.Length);
						writer.Write(pair.Value);
					}
				}
				if (File.Exists(m_fileName))
				{
					File.Delete(m_fileName);
				}
				File.Move(tempFile, m_fileName);
				m_committed = new Dictionary<string, byte[]>(m_working);
				return true;
			}
		}

		public bool Flush()
		{
			return Commit();
		}

		public void Rollback()
		{
			lock (this)
			{
				m_working = new Dictionary<string, byte[]>(m_committed);
			}
		}

		public bool Exists
		{
			get { return File.Exists(m_fileName); }
		}

		/// <summary>
		/// The file is rewritten whole on each commit, so it holds no free space to compact.
		/// </summary>
		public bool CompactStorage(int SizeCheckInMB, bool bStartup, bool MetadataStorage, out bool MDStorageIsEmpty)
		{
			MDStorageIsEmpty = Count == 0;
			return true;
		}

		public bool RecreateStorage()
		{
			return Commit();
		}

		/// <summary>
		/// The size of the storage file in bytes; 0 before the first commit.
		/// </summary>
		public long FileSize
		{
			get { return File.Exists(m_fileName) ? new FileInfo(m_fileName).Length : 0; }
		}

		public int Count
		{
			get { lock (this) { return m_working.Count; } }
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Hands its bytes to the storage when it is closed.
		/// </summary>
		private sealed class WriteStream : MemoryStream
		{
			private SimpleStorage m_storage;
			private readonly string m_name;

			public WriteStream(SimpleStorage storage, string name)
			{
				m_storage = storage;
				m_name = name;
			}

			protected override void Dispose(bool disposing)
			{
				if (m_storage != null)
				{
					lock (m_storage)
					{
						m_storage.m_working[m_name] = ToArray();
					}
					m_storage = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}

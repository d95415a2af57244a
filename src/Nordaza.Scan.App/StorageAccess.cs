using System;
using System.Diagnostics;
using System.IO;
using Nordaza.Scan.Storage;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Exclusive access to the scan storage of this user: one process at a time holds the lock
	/// file; another one may ask the holder to shut down (it writes the request file, which the
	/// holder watches and answers with ShutdownRequested).
	/// </summary>
	internal sealed class StorageAccess : IDisposable
	{
		private readonly string m_folder;
		private FileStream m_lock;
		private FileSystemWatcher m_watcher;

		public event ExternalRequestedHandler ShutdownRequested;

		public StorageAccess()
		{
			m_folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NORDAZA", "Scan");
			Directory.CreateDirectory(m_folder);
		}

		private string LockFile { get { return Path.Combine(m_folder, "storage.lock"); } }

		private string RequestFile { get { return Path.Combine(m_folder, "storage.shutdown"); } }

		/// <summary>Takes the storage when no other process holds it; path null means this user's storage.</summary>
		public bool RequestExclusiveAccess(string path)
		{
			if (m_lock != null)
				return true;
			try
			{
				m_lock = new FileStream(LockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
			}
			catch (IOException)
			{
				return false;
			}
			File.Delete(RequestFile);
			m_watcher = new FileSystemWatcher(m_folder, Path.GetFileName(RequestFile));
			m_watcher.Created += delegate
			{
				Trace.WriteLine("storage: shutdown requested by another process", "4.LOGSEV");
				if (ShutdownRequested != null)
					ShutdownRequested();
			};
			m_watcher.EnableRaisingEvents = true;
			return true;
		}

		/// <summary>Asks the process that holds the storage to end.</summary>
		public void ShutdownRequest()
		{
			File.WriteAllText(RequestFile, Process.GetCurrentProcess().Id.ToString());
		}

		public void Dispose()
		{
			if (m_watcher != null)
			{
				m_watcher.Dispose();
				m_watcher = null;
			}
			if (m_lock != null)
			{
				m_lock.Dispose();
				m_lock = null;
			}
		}
	}
}

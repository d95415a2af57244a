/*
 * Opens files for reading or writing with retries while they are locked, and uses a file's last
 * write time in UTC, boxed as an object, as its version for change detection. A reader gets the
 * version along with its stream; a writer passes it back, and GetOutputStream returns null instead
 * of overwriting a file that changed since then or whose version the caller never had. Each
 * IOException costs one trial and a pause, until MaxTrialsWhenLocked trials fail and the exception
 * is rethrown.
 */
using System;
using System.IO;
using System.Threading;

namespace DrabeTix.Act.Core
{
	public class FileAccessHelper
	{
		/// <summary>
		/// With the defaults, at most 5 attempts are made with 4 pauses of 300 ms, about 1.2
		/// seconds of waiting.
		/// </summary>
		private int maxTrialsWhenLocked = 5;
		private int sleepTimeBetweenTrials = 300;

		public FileAccessHelper()
		{
		}

		public int MaxTrialsWhenLocked
		{
			get { return maxTrialsWhenLocked; }
			set
			{
				if (value < 1)
				{
					throw new ArgumentOutOfRangeException("MaxTrialsWhenLocked", "MaxTrialsWhenLocked must be at least one (1).");
				}
				maxTrialsWhenLocked = value;
			}
		}

		public int SleepTimeBetweenTrials
		{
			get { return sleepTimeBetweenTrials; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("SleepTimeBetweenTrials", "Timeout must not be less zero.");
				}
				sleepTimeBetweenTrials = value;
			}
		}


		public FileStream GetInputStream(string path, ref object currentVersion)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			path = path.Trim();
			if (path.Length == 0)
			{
				throw new ArgumentOutOfRangeException("path", "Path must not be empty");
			}

			currentVersion = null;
			int trials = 0;

			while (true)
			{
				try
				{

					FileStream returnFile = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);

					currentVersion = GetCurrentVersion(path);

					return returnFile;
				}
				catch (FileNotFoundException)
				{
					// FileNotFoundException is caught before IOException, from which it derives,
					// so a missing file returns null without retrying; a missing directory is
					// still an IOException and is retried.
					currentVersion = null;
					return null;
				}
				catch (IOException)
				{
					trials++;
					if (trials >= maxTrialsWhenLocked)
					{
						throw;
					}
					Thread.Sleep(sleepTimeBetweenTrials);
					continue;
				}
			}
		}


		public FileStream GetOutputStream(string path, object lastVersion)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			path = path.Trim();
			if (path.Length == 0)
			{
				throw new ArgumentOutOfRangeException("path", "Path must not be empty");
			}

			if (lastVersion != null)
			{
				if (lastVersion.GetType() != typeof(DateTime))
				{
					throw new ArgumentOutOfRangeException("lastVersion", "Version must be null or of type DateTime");
				}
			}

			// Checked before opening, because OpenOrCreate creates the file and every later check
			// would then see it.
			bool fileAlreadyExists = File.Exists(path);
			int trials = 0;

			while (true)
			{
				try
				{
					FileStream returnFile = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);

					if (fileAlreadyExists)
					{
						if (lastVersion == null)
						{
							returnFile.Close();
							return null;
						}
						if ((DateTime)GetCurrentVersion(path) != (DateTime)lastVersion)
						{
							returnFile.Close();
							return null;
						}

						// Truncates only once the version has matched, so the old content is kept
						// whenever null is returned.
						returnFile.SetLength(0);
					}

					return returnFile;
				}
				catch (IOException)
				{
					trials++;
					if (trials >= maxTrialsWhenLocked)
					{
						throw;
					}
					Thread.Sleep(sleepTimeBetweenTrials);
				}
			}
		}

		public static object GetCurrentVersion(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			path = path.Trim();
			if (path.Length == 0)
			{
				throw new ArgumentOutOfRangeException("path", "Path must not be empty");
			}

			if (File.Exists(path))
			{
				FileInfo fileInfo = new FileInfo(path);
				return fileInfo.LastWriteTimeUtc;
			}
			return null;
		}


		public static bool IsUpToDate(string path, object lastVersion)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			path = path.Trim();
			if (path.Length == 0)
			{
				throw new ArgumentOutOfRangeException("path", "Path must not be empty");
			}

			if (lastVersion != null)
			{
				if (lastVersion.GetType() != typeof(DateTime))
				{
					throw new ArgumentOutOfRangeException("lastVersion", "Version must be null or of type DateTime");
				}
			}

			// A file that does not exist counts as up to date.
			if (File.Exists(path))
			{
				if (lastVersion == null)
				{
					return false;
				}
				if ((DateTime)GetCurrentVersion(path) != (DateTime)lastVersion)
				{
					return false;
				}
			}
			return true;
		}
	}
}

/*
 * Grows a physical storage file by writing temporary dummy streams, and deletes those streams
 * again afterwards. ExtendTo adds fixed-size chunks until the file is larger than a minimum.
 * RetryOnOutOfMemoryException reruns a callback, adding 100 MB before each retry after it runs out
 * of memory. Both collect the stream names returned by ExtendPhysicalStorage in a list, and a
 * finally block passes that list to DeleteStreams. Size checks work only for SimpleStorage; any
 * other storage type counts as large enough.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.DocumentModel
{
	public class ExtendStorage
	{
		/// <summary>
		/// Returns true when a SimpleStorage's FileSize exceeds the fixed byte threshold below, and
		/// also for any other storage type. RetryOnOutOfMemoryException uses it to decide when to
		/// stop extending.
		/// </summary>
		protected internal static bool IsStorageFileLargerThan2GB(IPhysicalStorage storage)
		{
			if (storage is Nordaza.Scan.Storage.SimpleStorage)
			{
				Nordaza.Scan.Storage.SimpleStorage ss = storage as Nordaza.Scan.Storage.SimpleStorage;
				long fileSizeInBytes = ss.FileSize;
				if (fileSizeInBytes > 2136746229.76)
				{
					return true;
				}
			}
			else
			{
				// say yes as fall back
				return true;
			}

			return false;
		}


		/// <summary>
		/// Same test as IsStorageFileLargerThan2GB, but the threshold is iMinMB in bytes; for
		/// example, 500 gives 524288000.
		/// </summary>
		protected static bool IsStorageFileLargerThan(IPhysicalStorage storage, int iMinMB)
		{
			if (storage is Nordaza.Scan.Storage.SimpleStorage)
			{
				Nordaza.Scan.Storage.SimpleStorage ss = storage as Nordaza.Scan.Storage.SimpleStorage;
				long fileSizeInBytes = ss.FileSize;
				if (fileSizeInBytes > iMinMB*1024*1024)
				{
					return true;
				}
			}
			else
			{
				// in unkown storage files, we can't check size, so say yes as fall-back
				return true;
			}

			return false;
		}


		/// <summary>
		/// Runs at most iMinSizeMB / iChunkSizeMB rounds, for example 5 rounds for 500 and 100.
		/// Each round checks the size first and adds one chunk only if the file is still too small.
		/// Returns true once the file is large enough or the rounds run out, and false on a bad
		/// chunk size or any exception. A minimum below the chunk size gives zero rounds, so it
		/// returns true at once.
		/// </summary>
		public static bool ExtendTo(ITransaction transaction, IPhysicalStorage storage, int iMinSizeMB, int iChunkSizeMB)
		{
			if (iChunkSizeMB < 1)
			{
				Trace.WriteLine("invalid chunksize spezified!", "2.LOGSEV");
				return false;
			}

			List<string> streamIdsToDelete = null;
			try
			{

				int iChunks = iMinSizeMB / iChunkSizeMB;
				while (iChunks > 0)
				{
					try
					{
						iChunks--;
						if (IsStorageFileLargerThan(storage, iMinSizeMB))
						{
							// bigger than minimum file size
							return true;
						}

						// not large enough yet
						if (streamIdsToDelete == null)
						{
							streamIdsToDelete = new List<string>();
						}
						streamIdsToDelete.Add(ExtendPhysicalStorage(transaction, storage, iChunkSizeMB));
					}
					catch (System.Exception ex)
					{
						Trace.WriteLine(ex, "2.LOGSEV");
						return false;
					}
				}
			}
			finally
			{
				// Runs on every exit, the early returns included, so all chunk streams written
				// above are removed again in one locked commit.
				if (streamIdsToDelete != null)
				{
					DeleteStreams(transaction, storage, streamIdsToDelete);
					streamIdsToDelete = null;
				}
			}
			return true;
		}


		/// <summary>
		/// Invokes func up to 20 times and returns its first successful result. On
		/// OutOfMemoryException it returns null once the storage counts as large enough; otherwise
		/// it adds a 100 MB dummy stream and retries. Any other exception is logged and yields
		/// null, and so does running out of retries.
		/// </summary>
		public static object RetryOnOutOfMemoryException(ITransaction transaction, IPhysicalStorage storage, Func<Object> func)
		{
			List<string> streamIdsToDelete = null;
			try
			{
                int retries = 20;
                while (retries > 0)
                {
                    try
                    {
                        retries--;
                        return func.Invoke();
                    }
                    catch (OutOfMemoryException e)
                    {
                        if (IsStorageFileLargerThan2GB(storage))
                        {
                            Trace.WriteLine(e, "2.LOGSEV");
                            return null;
                        }

                        // not large enough yet
                        if (streamIdsToDelete == null)
                        {
                            streamIdsToDelete = new List<string>();
                        }
                        Trace.WriteLine("Extend Storage file by 100 MB to avoid memory mapped file.", "4.LOGSEV");
                        streamIdsToDelete.Add(ExtendPhysicalStorage(transaction, storage, 100));
                    }
                    catch (System.Exception ex)
                    {
                        Trace.WriteLine(ex, "2.LOGSEV");
                        return null;
                    }
                }
            }
			finally
			{
                if (streamIdsToDelete != null)
				{
					DeleteStreams(transaction, storage, streamIdsToDelete);
					streamIdsToDelete = null;
				}
			}
			return null;
		}


		/// <summary>
		/// Writes extendInMegaBytes blocks of 1 MiB of zero bytes into a new stream, commits, and
		/// returns the stream name so it can be deleted later. A failure is logged and yields an
		/// empty string, which DeleteStreams skips.
		/// </summary>
		protected internal static string ExtendPhysicalStorage(ITransaction transaction, IPhysicalStorage storage, int extendInMegaBytes)
		{
            try
            {
                //
                // be carefull using read-lock as outer: deadlock possible!
                //
                using (new StockWriteLock(transaction))
                {
                    // generate Stream identifier
                    string streamName = String.Format("{0}{1}", "DummyStrA_", DateTime.Now.ToString("yyMMddHHmmssffff"));


                    Stream streamDummy = storage.GetWriteStream(streamName);

                    byte[] noise = new byte[1024 * 1024];

                    for (int i = 0; i < extendInMegaBytes; i++)
                        streamDummy.Write(noise, 0, noise.Length);

                    streamDummy.Close();
                    // write to disk
                    storage.Commit();

                    return streamName;
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex, "2.LOGSEV");
            }
			return string.Empty;
		}

		/// <summary>
		/// Deletes the named streams under one write lock and commits once. An empty list returns
		/// before the lock is taken, and null or empty names are skipped.
		/// </summary>
		protected internal static void DeleteStreams(ITransaction transaction, IPhysicalStorage storage, List<string> streamUniqueIds)
		{
            if (streamUniqueIds.Count == 0)
            {
                // nothing to do
                return;
            }

            using (new StockWriteLock(transaction))
            {
                foreach (string streamId in streamUniqueIds)
                {
                    if (!String.IsNullOrEmpty(streamId))
                        storage.DeleteStream(streamId);
                }
                storage.Commit();
            }
        }
	}
}

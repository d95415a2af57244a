using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Nordaza;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// Extend storage file by a temporary stream with a size of 100 MB each. This is
    /// used during writing of image streams to avoid memory mapped files, which result
    /// in frequent synchronous flush operation and reduce the scanner performance.
    /// </summary>
    public class ExtendStorageByStream : ExtendStorage, IDisposable
    {
        #region Constructor

        /// <summary>
        /// Constructor of ExtendStorageByStream. A storage file can contain up to two image
        /// streams. To avoid memory mapped files, we can add up to two dummy streams each 
        /// with a size of 100 MB. The first dummy stream is appended to the first image stream.
        /// This must be unlocked (with ExtendStorageByStream.AddDummyStream), if the image data
        /// have to be written. If also the second image stream has to be handled, we have to 
        /// extend first storage stream with the second dummy stream, which then has to be 
        /// unlocked by calling ExtendStorageByStream.AddDummyStream again. The reason for this
        /// order is, that we can remove all dummy streams during dispose of the storage file.
        /// The image streams must be deleted first. Otherwise this deletion would invalidate 
        /// the complete file. The deletion of the dummy streams is done during invocation of
        /// ExtendStorageByStream.Dispose.
        /// </summary>
        /// <param name="persistenStock"></param>
        public ExtendStorageByStream(IPersistentStock persistenStock)
        {
            // The cast yields null for any other IPersistentStock implementation; the instance
            // then stays without storages, and AddDummyStream always returns false.
            m_PersistentStock = persistenStock as PersistentStock;
            if (this.m_PersistentStock == null)
            {
                Trace.WriteLine("ExtendStorageByStream.Constructor: IPersistentStock is not a PersistentStock.", "2.LOGSEV");
                return;
            }
            // Both storages are captured once here; later changes to the stock's image streams are
            // not seen by this instance.
            this.storage1 = m_PersistentStock.ImageStream1;
            this.storage2 = m_PersistentStock.ImageStream2;

            // If the first physical image stream has already been extended, we can extend now 
            // the second image stream
            if (stream1Done)
            {
                // stream1Done is static, so it reflects an earlier instance that found the first
                // storage over 2 GB; this instance starts directly with the second storage.
                this.currentStorage = storage2;
                // This assigns the same list object, not a copy, so IDs added through
                // currentStreamIds end up in the list that Dispose deletes.
                this.currentStreamIds = stream2Ids;
            }
            else
            {
                this.currentStorage = storage1;
                this.currentStreamIds = stream1Ids;
            }
        }

        #endregion Constructor

        #region Destructor and Dispose 

        /// <summary>
        /// Finalizer for ExtendStorageByStream
        /// </summary>
        ~ExtendStorageByStream()
        {
            // Do not re-create Dispose clean-up code here.
            Dispose();
        }

        /// <summary>
        /// Releases all resources used
        /// </summary>
        public void Dispose()
        {
            // Important: This method inherits from IDisposable.
            // Do not rely on Dispose being called. Keep in mind
            // that users might not call it, or may call it twice.
            // Dispose must be safe to call twice.

            if (this.stream1Ids != null)
            {
                // Delete dummy streams from storage file
                ExtendStorage.DeleteStreams(m_PersistentStock, storage1, stream1Ids);
                // Clearing the list reference makes a second Dispose call, such as the one from
                // the finalizer, skip the deletion.
                this.stream1Ids = null;
            }
            if (this.stream2Ids != null)
            {
                // Delete dummy streams from storage file
                ExtendStorage.DeleteStreams(m_PersistentStock, storage2, stream2Ids);
                this.stream2Ids = null;
            }
            // Suppress the call to the finalizer, because all resources were
            // released explicitly.
            GC.SuppressFinalize(this);
        }

        #endregion Destructor and Dispose 

        #region Class variables

        /// <summary>
        /// Instance of PersistentStock. The constructor gets instance of IPersistentStock,
        /// but we need direct access to the stock implementation
        /// </summary>
        private PersistentStock m_PersistentStock;

        /// <summary>
        /// Current first image stream
        /// </summary>
        private IPhysicalStorage storage1;

        /// <summary>
        /// Current second image stream
        /// </summary>
        private IPhysicalStorage storage2;

        /// <summary>
        /// Current storage, where stream is appended
        /// </summary>
        private IPhysicalStorage currentStorage;

        #region Stream-Ids

        /// <summary>
        /// List with dummy stream-IDs, which is appended to the first storage
        /// </summary>
        private List<string> stream1Ids = new List<string>();        

        /// <summary>
        /// List with dummy stream-IDs, which is appended to the second storage
        /// </summary>
        private List<string> stream2Ids = new List<string>();

        /// <summary>
        /// List with dummy stream-IDs of the current storage
        /// </summary>
        private List<string> currentStreamIds = new List<string>();

        #endregion Stream-Ids

        #region Flags

        /// <summary>
        /// Stream 1 has already been handled (true/false)
        /// </summary>
        private static bool stream1Done;        
        
        /// <summary>
        /// Stream 2 has already been handled (true/false)
        /// </summary>
        private static bool stream2Done;

        #endregion Flags

        #endregion Class variables

        #region Class Methods

        /// <summary>
        /// One stock can contain two image streams. Each image stream is appended to a 
        /// different storage. For each storage we can do two things:
        /// - The image stream can be deleted before closing the stock. This only makes 
        ///   sense, if the storage has already more than 2GB, such that we are sure 
        ///   that no stream had been appeneded during deletion. Otherwise this deletion
        ///   would invalidate the complete file.
        /// - We can add a dummy stream to avoid memory mapped files. A dummy stream
        ///   must not be deleted, because this deletion would result in an invalid 
        ///   storage file
        /// As a result an storage file with memory mapped files, only indicates, that
        /// this storage should not be used.
        /// We can safely remove all dummy streams, if also a image stream is appended.
        /// </summary>
        /// <returns></returns>
        public bool AddDummyStream()
        {
            // Reached when the constructor got a stock that is not a PersistentStock.
            if (m_PersistentStock == null || currentStorage == null)
            {
                Trace.WriteLine("ExtendStorageByStream.AddDummyStream: No stock is set.", "2.LOGSEV");
                return false;
            }
            // Both flags are static, so once both storages have been given up, every instance
            // refuses to add placeholders.
            if (stream1Done && stream2Done)
            {
                Trace.WriteLine("ExtendStorageByStream.AddDummyStream: Both image streams have already been handled.", "2.LOGSEV");
                return false;
            }

            // Check if file with storage has more than 2GB
            bool bMemMappedFile = ExtendStorage.IsStorageFileLargerThan2GB(currentStorage);
            // A storage file over 2 GB is left alone; a placeholder there would not prevent the
            // memory-mapped mode.
            if (bMemMappedFile)
            {
                // If first image stream or storage is memory mapped, switch to second storage. Otherwise
                // second storage must also be memory mapped, see check above
                if (this.currentStorage == storage1)
                {
                    // Marked statically so that later instances skip the first storage from their
                    // constructor on.
                    stream1Done = true;
                    this.currentStorage = storage2;
                    this.currentStreamIds = this.stream2Ids;
                    // The second storage may already be over 2 GB as well, so it is checked before
                    // being used.
                    bMemMappedFile = ExtendStorage.IsStorageFileLargerThan2GB(currentStorage);
                }
                else
                {
                    // Nothing is left to switch to after the second storage, so the call fails
                    // below.
                    stream2Done = true;
                }

                // Check if still memory mapped file
                if (bMemMappedFile)
                {
                    // Reached when the second storage is over 2 GB, whether it was current from
                    // the start or switched to just above.
                    Trace.WriteLine("ExtendStorageByStream.AddDummyStream: Storage is already more than 2GB.", "2.LOGSEV");
                    return false;
                }
            }
           
            if (this.currentStorage == storage1)
            {
                Trace.WriteLine("Extend Storage file ImageStream1 by 100 MB to avoid memory mapped file.", "4.LOGSEV");
            }
            else
            {
                Trace.WriteLine("Extend Storage file ImageStream2 by 100 MB to avoid memory mapped file.", "4.LOGSEV");
            }
            // Each successful call appends one more placeholder to the current storage and records
            // its ID, so repeated calls stack placeholders that Dispose removes together.
            currentStreamIds.Add(ExtendStorage.ExtendPhysicalStorage(m_PersistentStock, this.currentStorage, 100));
            return true;
        }

        #endregion Class Methods
    }
}

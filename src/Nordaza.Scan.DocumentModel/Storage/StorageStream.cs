/*
 * Adapts a COM IStream to a .NET Stream so callers can read, write and seek storage data with the
 * usual Stream API. Each call is passed through to the wrapped IStream, with unmanaged memory used
 * to receive the counts and positions the COM methods report. Changes reach storage through
 * Commit, which Flush and Close both call. Close also releases the COM object and clears the
 * field, so disposing runs it at most once and the finalizer only logs a stream that was never
 * closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Nordaza.Scan.Storage
{
    internal sealed class StorageStream : Stream, Nordaza.Scan.Storage.IStorageStream
    {
		#region Member

        /// <summary>
        /// Maps each SeekOrigin to the matching IStream seek code (0 from start, 1 from current, 2
        /// from end), so Seek can translate the origin its caller passes.
        /// </summary>
        static StorageStream()
        {
            m_SeekWrapper = new Dictionary<SeekOrigin, Int32>();
            m_SeekWrapper[SeekOrigin.Begin] = 0;
            m_SeekWrapper[SeekOrigin.End] = 2;
            m_SeekWrapper[SeekOrigin.Current] = 1;
        }

        private static Dictionary<SeekOrigin, Int32> m_SeekWrapper;

        private IStream           m_fileStream;

        #endregion

        #region Constructor


        internal StorageStream(IStream aStream)
        {
            m_fileStream = aStream;
        }

        #endregion

        #region IDisposable Members

        ~StorageStream()
        {
            // invoked by the finalizer, the managed resources must not be touched
            Dispose(false);
        }

        #endregion
      
        #region IStorageStream Members

        public void Commit()
        {
			m_fileStream.Commit(0);
        }

        public void Revert()
        {
			m_fileStream.Revert();
        }

        /// <summary>
        /// Moves the seek pointer to the start before truncating to zero bytes, so the next write
        /// begins at offset 0.
        /// </summary>
        public void Clear()
        {
			m_fileStream.Seek(0L, 0, IntPtr.Zero);
			m_fileStream.SetSize(0L);
        }

        #endregion

        #region Stream Members

        /// <summary>
        /// With disposing true the stream is closed and finalization is suppressed; from the
        /// finalizer it only traces a warning if the COM stream is still held.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
			if (disposing)
			{
				if(null != m_fileStream) Close();
				System.GC.SuppressFinalize(this);
			}
			else 
			{
				if(null != m_fileStream) System.Diagnostics.Trace.WriteLine("Finalizing stream that isn't closed nor disposed.", "6.LOGSEV");
			}
		}

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return true; }
        }

        /// <summary>
        /// Flushing commits the wrapped IStream, so buffered data reaches storage.
        /// </summary>
        public override void Flush()
        {
			Commit();
        }

        public override long Length
        {
            get 
			{
				// Stat with flag 0 fills the statistics structure; cbSize is the stream length in
				// bytes.
				System.Runtime.InteropServices.ComTypes.STATSTG stats;
				m_fileStream.Stat(out stats, 0);
				return stats.cbSize;
			}
        }

        public override long Position
        {
            get
			{
				// Seeking by 0 from the current position returns the position without moving it.
				return Seek(0, SeekOrigin.Current);
			}
            set
			{
			}
        }

        public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count)
        {
			// IStream.Read reports the bytes actually read through this unmanaged Int32, which is
			// returned instead of count.
			IntPtr bytesRead = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int32)));
			try
			{
				// IStream.Read fills its array from index 0, so a nonzero offset reads into a
				// temporary array first; with offset 10 and count 4 the data lands in buffer[10]
				// to buffer[13].
				if (offset != 0)
				{
					byte[] buffer2 = new byte[count];
					m_fileStream.Read(buffer2, count, bytesRead);
					buffer2.CopyTo(buffer, offset);
				}
				else
				{
					m_fileStream.Read(buffer, count, bytesRead);
				}
				return Marshal.ReadInt32(bytesRead);
			}
			finally
			{
				Marshal.FreeCoTaskMem(bytesRead);
			}
        }

        public override void Write(Byte[] buffer, Int32 offset, Int32 count)
        {
			// IStream.Write also starts at index 0, so the slice from offset is copied out first;
			// IntPtr.Zero means the written count is not requested.
			if (offset != 0)
			{
				byte[] temp = new byte[count];

				// Begin the move to where we're going
				Array.Copy(buffer, offset, temp, 0, count);
				m_fileStream.Write(temp, count, IntPtr.Zero);
				return;
			}
			
			m_fileStream.Write(buffer, count, IntPtr.Zero);
		}

  		public override Int64 Seek(Int64 offset, SeekOrigin origin)
        {
			// Receives the new absolute position reported by IStream.Seek.
			IntPtr posPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int64)));
			Int64 seekOffset = 0;
			try
			{
				m_fileStream.Seek(offset, (Int32)m_SeekWrapper[origin], posPtr);
				seekOffset = Marshal.ReadInt64(posPtr, 0);
			}
			finally
			{
				Marshal.FreeCoTaskMem(posPtr);
			}
			return seekOffset;
		}

        public override void SetLength(Int64 value)
        {
			m_fileStream.SetSize(value);
        }

        /// <summary>
        /// Commits before releasing the COM reference; nulling the field makes a second Close or
        /// Dispose do nothing.
        /// </summary>
        public override void Close()
        {
			if(null != m_fileStream)
			{
				Commit();
				Marshal.ReleaseComObject(m_fileStream);
				m_fileStream = null;
			}
        }

        #endregion
    }
}

using System;
using System.IO;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;

namespace DrabeTix.Dispatch.FileIO
{
    /// <summary>
    /// This class is a write-only "wrapper" around the FileStream class, and it optimizes CF's I/O
    /// for fast throughput: WriteThrough is always turned on and multithreading is used to
    /// speed + parallelize I/O.
    /// </summary>
    /// <remarks>
    /// The original class taken from http://msdn.microsoft.com/en-us/library/system.io.filestream.writethrough.aspx
    /// was modified to gain in speed when writing big files having a size of some gigabytes. This was achieved by using a
    /// double-buffer technique, where the write process is decoupled from the read-before-write process. Writing in this 
    /// implementation is realized through one asynchronous operation at a time, so it's still threaded but requires fewer
    /// context switches. The coupled performance seems to be better than with the original technique.
    /// </remarks>
    public class PagedWriteThroughFileStream : Stream
    {
        /// <summary>
        /// With no buffering, every write must be a whole number of pages. That is why buffers,
        /// partial flushes and SetLength are all rounded to pageSize.
        /// </summary>
        private const FileOptions FileFlagNoBuffering = (FileOptions)0x20000000;
        private const int MinimalPageSize = 4096;
        /// <summary>
        /// 4096 &lt;&lt; 7 = 524288 bytes, which is 512 KiB per buffer.
        /// </summary>
        private const int DefaultBufferSize = 4096 << 7;

        private long position;
        private int pageSize;
        private int bufferSize;
        private byte[] readBuffer;
        private byte[] writeBuffer;
        private Int32 offsetReadBuffer;
        private IAsyncResult asyncWriteResult;

        private string filepath;
        private Stream filestream;

        public PagedWriteThroughFileStream(string path)
        {
            Init(path, DefaultBufferSize, MinimalPageSize);
        }

        public PagedWriteThroughFileStream(string path, int bufferSize)
        {
            Init(path, bufferSize, MinimalPageSize);
        }

        public PagedWriteThroughFileStream(string path, int bufferSize, int pageSize)
        {
            Init(path, bufferSize, pageSize);
        }

        private void Init(string path, int bufferSize, int pageSize)
        {
            // pageSize is rounded up to a multiple of 4096, with 4096 as the minimum; 5000 gives
            // 8192. bufferSize is then rounded to a multiple of pageSize; 10000 with 4096 gives
            // 12288, and 0 gives 4096.
            this.pageSize = GetNextPageBoundary(pageSize, PagedWriteThroughFileStream.MinimalPageSize);
            this.bufferSize = GetNextPageBoundary(bufferSize, this.pageSize);
            this.position = 0;
            this.offsetReadBuffer = 0;
            readBuffer = new byte[this.bufferSize];
            writeBuffer = new byte[this.bufferSize];

            filepath = path;
            // The file is held with FileShare.None until Close. CloseAndAlignFileStream must close
            // this handle before reopening the file to truncate it.
            filestream = new FileStream(filepath, FileMode.Create, FileAccess.Write, FileShare.None, 8, FileFlagNoBuffering | FileOptions.WriteThrough);
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        /// <summary>
        /// This is the number of bytes accepted by Write, not the number already on disk.
        /// </summary>
        public override long Length
        {
            get
            {
                return position;
            }
        }

        public override long Position
        {
            get
            {
                return position;
            }
            set
            {
                throw new NotImplementedException("Set position is not supported by class PagedWriteThroughFileStream.");
            }
        }

        /// <summary>
        /// Data reaches the file only when a buffer is full or on Close. A writer layered on top
        /// that calls Flush will get this exception.
        /// </summary>
        public override void Flush()
        {
            throw new NotImplementedException("Flush is not supported by class PagedWriteThroughFileStream.");
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException("Read is not supported by class PagedWriteThroughFileStream.");
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException("Seek is not supported by class PagedWriteThroughFileStream.");
        }
        
        /// <summary>
        /// The length never drops below the bytes already written and is padded to a page. With
        /// length 100, position 0 and page 4096, it becomes 4096.
        /// </summary>
        public override void SetLength(long length)
        {
            if (filestream == null)
                return;

            // Wait until previous async operation has been finished
            WaitUntilPreviousWriteDone();

            // Set length after processing pending write operations
            this.filestream.SetLength(GetNextPageBoundary(Math.Max(length, position), pageSize));
        }

        /// <summary>
        /// A closed stream or a null buffer is ignored without error.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (filestream == null || buffer == null)
                return;

            WriteDoubleBuffered(buffer, offset, count);
        }

        /// <summary>
        /// A second Close returns at once because filestream is null.
        /// </summary>
        public override void Close()
        {
            if (filestream == null)
                return;

            CloseAndAlignFileStream();

            // Mark stream as closed so we don't repeat the process in StreamTarget::Dispose();
            // this allows the class to be used in an upper layer.
            filestream = null;
        }

        /// <summary>
        /// Closes the local filestream, truncates the file to the exact filesize and reopens a regular
        /// filestream in append mode.
        /// </summary>
        private void CloseAndAlignFileStream()
        {
            // Wait until pending write operation has been successfully finished
            // before touching the internal buffers or the file handle.
            WaitUntilPreviousWriteDone();

            // Write remaining data from local read buffer.
            if (offsetReadBuffer > 0)
            {
                // The tail is padded to a page, and the bytes past offsetReadBuffer hold old
                // buffer contents. For 5000 pending bytes with a 4096 page, 8192 bytes are
                // written, and the truncation below removes the excess.
                filestream.Write(readBuffer, 0, GetNextPageBoundary(offsetReadBuffer, pageSize));
                offsetReadBuffer = 0;
            }

            filestream.Close();

            // Because we use NoBuffering, the filestream length is always rounded up to the next
            // multiple of the system page size (should be 4096 bytes). This would mean that the resulting file 
            // could be bigger than intented. If the file is not a multiple of the system page size, it
            // must be cut off to its exact size. Because we cannot do this with the above filestream, we have
            // to do it "post mortem" with the following code.
            if (position != GetNextPageBoundary(position, pageSize))
            {
                // Re-open in "real" fileMode.
                filestream = new FileStream(filepath, FileMode.Open);
                // desired length is current position in stream == length of written data
                filestream.SetLength(position);
                filestream.Close();
            }
        }

        private void WriteDoubleBuffered(byte[] buffer, int offset, int count)
        {
            // Data is copied into readBuffer while the previous async write may still run. The
            // wait comes before the swap so that writeBuffer is never refilled while it is in
            // flight.
            while (count > 0)
            {
                // Copy fillSize bytes from the input buffer to the readbuffer, that's the garanteed amount
                // of bytes we can write to.
                int fillSize = CopyBufferToReadBuffer(buffer, offset, count);
                count -= fillSize;
                offset += fillSize;
                position += fillSize;

                // Wait until previous asynchronous write has been finished
                WaitUntilPreviousWriteDone();

                // If read buffer has been completely filled with new data then swap buffers
                // and initialize asynchronous write of new write buffer. Any new write operations
                // are delayed until this async operation has finished.
                if (IsReadBufferFilled())
                {
                    SwapReadAndWriteBuffers();
                    // Only full buffers are sent, each bufferSize bytes and a multiple of
                    // pageSize, which keeps the unbuffered writes aligned.
                    asyncWriteResult = filestream.BeginWrite(writeBuffer, 0, (int)bufferSize, null, null);
                }
            }
        }

        private void SwapReadAndWriteBuffers()
        {
            byte[] tmp = writeBuffer;
            writeBuffer = readBuffer;
            readBuffer = tmp;
            // The buffer that was just written becomes the empty read buffer.
            offsetReadBuffer = 0;
        }

        private bool IsReadBufferFilled()
        {
            return offsetReadBuffer >= bufferSize;
        }

        private void WaitUntilPreviousWriteDone()
        {
            if (asyncWriteResult != null)
            {
                // The wait is capped at 60000 ms, but EndWrite still blocks until completion and
                // rethrows any write error.
                asyncWriteResult.AsyncWaitHandle.WaitOne(60000);
                filestream.EndWrite(asyncWriteResult);
                if (!asyncWriteResult.IsCompleted)
                    throw new IOException("Async stream write failed.");
                // Clearing the result makes later waits return immediately.
                asyncWriteResult = null;
            }
        }

        /// <summary>
        /// Safe way to copy from input buffer to read buffer
        /// by not to write into unallocated memeory if count would otherwise be larger the free read buffer space left.
        /// </summary>
        /// <param name="buffer">Input buffer to copy from.</param>
        /// <param name="offset">Buffer offset.</param>
        /// <param name="count">Amount of bytes to copy.</param>
        /// <returns>Amount of bytes which were actually copied to the read buffer.</returns>
        private int CopyBufferToReadBuffer(byte[] buffer, int offset, int count)
        {
            // The count is clamped to the free space. With bufferSize 524288 and 524000 used, a
            // count of 1000 copies 288 bytes, and the caller loops for the rest after the swap.
            int readCount = count = Math.Min(count, this.bufferSize - this.offsetReadBuffer);
            while (readCount > 0)
            {
                this.readBuffer[offsetReadBuffer] = buffer[offset];
                offsetReadBuffer++;
                offset++;
                readCount--;
            }
            return count;
        }

        /// <summary>
        /// Calculates the next integer value which is mod to "pageSize" equal 0 while it is greater or equal than "length" at the same time.
        /// </summary>
        /// <param name="length">Source integer to check.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>The calculated value, which is at least the page size.</returns>
        private static int GetNextPageBoundary(int length, int pageSize)
        {
            return (int)GetNextPageBoundary((long)length, pageSize);
        }

        /// <summary>
        /// Calculates the next long value which is mod to "pageSize" equal 0 while it is greater or equal than "length" at the same time.
        /// </summary>
        /// <param name="length">Source integer to check.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>The calculated value, which is at least the page size.</returns>
        private static long GetNextPageBoundary(long length, int pageSize)
        {
            // A zero or negative length yields pageSize. With a 4096 page, 1 gives 4096, 4096
            // stays 4096, and 4097 gives 8192.
            length = Math.Max(length, (long)pageSize);
            return ((length + pageSize - 1) / pageSize) * pageSize;
        }

    }
}

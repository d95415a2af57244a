using System;
using System.IO;
using System.Linq;

namespace DrabeTix.Dispatch.FileIO
{
    /// <summary>
    /// Encapsulates methods that copy the content of a source - stream to a target - stream.
    /// </summary>
    /// <remarks>
    /// To get maximum performance the buffer size should fit the blocksize used by the hard drive subsystem (e.g. 4096*n Bytes).
    /// </remarks>
    public class StreamToStream
    {
        /// <summary>
        /// Copy the content of a source stream to a target stream; method uses a single threaded approach with just one buffer.
        /// </summary>
        /// <param name="sourceStream">Source stream where the data is copied from.</param>
        /// <param name="targetStream">Target stream where the data of the source stream is written to.</param>
        /// <param name="bufferSize">Size of the memory buffer in bytes.</param>
        public static void CopySingleBuffered(Stream sourceStream, Stream targetStream, Int32 bufferSize)
        {
            // Evaluate parameters.
            bufferSize = Math.Max(1, bufferSize);

            // Setup local variables.
            Byte[] buffer = new Byte[bufferSize];

            // Copy from source to target.
            Int32 bytesRead = 0;
            // A zero or negative bufferSize is raised to 1. The loop ends when Read returns 0, and
            // a short read writes only bytesRead bytes. Neither stream is flushed or closed here;
            // the caller owns both.
            while ((bytesRead = sourceStream.Read(buffer, 0, bufferSize)) > 0)
            {
                targetStream.Write(buffer, 0, bytesRead);
            }
        }

        /// <summary>
        /// Copy the content of a source stream to a target stream; method uses a partial multithreaded approach with two buffers
        /// (one for source one for the target stream).
        /// </summary>
        /// <remarks>
        /// For the copy action it is always expected that a source buffer is filled up with data from the source stream, then an asynchronous write from
        /// that buffer is started and then the source buffer is refilled with new data from the source stream until the source stream returns
        /// that it has no more data. Before writing the new buffer a check is made that the last asynchronous operation has finished which assures that 
        /// there is not more than one operation pending. 
        /// </remarks>
        /// <param name="sourceStream">Source stream where the data is copied from.</param>
        /// <param name="targetStream">Target stream where the data of the source stream is written to.</param>
        /// <param name="bufferSize">Size of each memory buffer in bytes.</param>
        public static void CopyDoubleBuffered(Stream sourceStream, Stream targetStream, Int32 bufferSize)
        {
            // Evaluate parameters.
            bufferSize = Math.Max(1, bufferSize);

            // Setup local variables.
            Byte[] readBuffer = new Byte[bufferSize];
            Byte[] writeBuffer = new Byte[bufferSize];
            // Holds the single pending write. At most one BeginWrite is outstanding at any time.
            IAsyncResult writeResult = null;

            // The next read fills readBuffer while the previous write still uses writeBuffer. The
            // wait must come before the swap, or the buffer still being written would be handed
            // back for reading.
            while (true)
            {
                // Read data from source stream into read buffer.
                Int32 bytesRead = sourceStream.Read(readBuffer, 0, bufferSize);

                // Check if previous write operation is already ready.
                if (writeResult != null)
                {
                    // The wait is limited to 60000 ms, but EndWrite still blocks until the write
                    // ends and rethrows any error it raised.
                    writeResult.AsyncWaitHandle.WaitOne(60000);
                    targetStream.EndWrite(writeResult);
                    if (!writeResult.IsCompleted)
                        throw new IOException("Async stream write failed.");
                }

                // Exit loop if no data is left to read.
                if (bytesRead <= 0)
                    return;

                // Swap read and write buffers.
                Byte[] tmp = writeBuffer;
                // After the swap, the freshly read data is in writeBuffer. On return the pending
                // write has always been ended, so nothing is left in flight.
                writeBuffer = readBuffer;
                readBuffer = tmp;

                // Start asynchronous write of write buffer.
                writeResult = targetStream.BeginWrite(writeBuffer, 0, bytesRead, null, null);
            }
        }

    }
}

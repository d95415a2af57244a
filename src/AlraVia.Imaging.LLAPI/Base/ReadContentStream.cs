/*
 * Exposes a fixed number of bytes from an underlying stream as a forward-only, read-only stream.
 * Reads are capped so that no more than the declared length is taken, and the position counts only
 * the bytes handed out. Seeking and setting Position succeed only when they land on the current
 * position, and writing or resizing always throws. The instance owns the wrapped stream and
 * disposes it along with itself.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace AlraVia.Imaging.LLAPI.Base
{

    /// <summary>
    /// This stream makes it possible to read the content of a <see cref="DocumentVersion"/> object
    /// directly from the underlying stream of the request. There is no need to store the data
    /// in an intermediate temporary file. You must not use this class to store the data or 
    /// pass it to requests to the server.
    /// </summary>
    public class ReadContentStream : Stream
    {
        internal ReadContentStream( Stream stream, long length )
        {
            // The wrapped stream must be readable and the length non-negative; a length of 0 gives
            // a stream that is at its end from the start.
            if ( stream == null )
            {
                throw new ArgumentNullException( "stream" );
            }
            if ( !stream.CanRead )
            {
                throw new LapiException( "Error.StreamUnreadable" );
            }
            if ( length < 0 )
            {
                throw new ArgumentOutOfRangeException( "length" );
            }

            // m_position starts at 0 wherever the wrapped stream currently stands, because it
            // counts only the bytes delivered through this wrapper.
            m_stream = stream;
            m_length = length;
            m_position = 0;
        }

        /// <summary>
        /// Releases the resources used by the instance.
        /// </summary>
        /// <param name="disposing">
        /// This value is <c>true</c> when called explicitly, otherwise <c>false</c>.
        /// </param>
        protected override void Dispose( bool disposing )
        {
            // The wrapped stream is disposed as well and its reference dropped, so a second
            // Dispose does nothing more.
            base.Dispose( disposing );
            if ( disposing && m_stream != null )
            {
                m_stream.Dispose();
                m_stream = null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports reading.
        /// </summary>
        /// <value>
        /// This value is always <c>true</c>.
        /// </value>
        public override bool CanRead
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports seeking.
        /// </summary>
        /// <value>
        /// This value is always <c>false</c>.
        /// </value>
        public override bool CanSeek
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports writing.
        /// </summary>
        /// <value>
        /// This value is always <c>false</c>.
        /// </value>
        public override bool CanWrite
        {
            get { return false; }
        }

        /// <summary>
        /// Flushes data from the temporary content buffer.
        /// </summary>
        public override void Flush()
        {
            // Passes the call through to the wrapped stream.
            m_stream.Flush();
        }

        /// <summary>
        /// Gets the length of the object version's content data.
        /// </summary>
        /// <value>
        /// The content length, as set when the instance was returned from the request.
        /// </value>
        public override long Length
        {
            // Returns the declared length from the constructor, not the wrapped stream's length.
            get { return m_length; }
        }

        /// <summary>
        /// Gets or sets the position within the current stream.
        /// </summary>
        /// <value>
        /// The default value. This property cannot be changed (only "seeked" to the same position).
        /// </value>
        public override long Position
        {
            get { return m_position; }
            set
            {
                // Assigning the current value is allowed so that a Seek ending where the stream
                // already is succeeds; any other value throws.
                if ( value != m_position )
                {
                    throw new LapiException( "Error.StreamUnseekable" );
                }
            }
        }

        /// <summary>
        /// Reads a sequence of bytes from the current stream and advances the position within the
        /// stream by the number of bytes read.
        /// </summary>
        /// <param name="buffer">
        /// An array of bytes. When this method returns, the buffer contains the specified byte
        /// array with the values between <paramref name="offset"/> and 
        /// (<paramref name="offset"/> + <paramref name="count"/> - 1) replaced by the bytes read
        /// from the current source.
        /// </param>
        /// <param name="offset">
        /// The zero-based byte offset in <paramref name="buffer"/> at which to begin storing the data
        /// read from the current stream.
        /// </param>
        /// <param name="count">
        /// The number of bytes to be read from the current stream.
        /// </param>
        /// <returns>
        /// The total number of bytes read into the buffer. This can be less than the number of bytes
        /// requested if that many bytes are not currently available, or zero (<c>0</c>) if the end
        /// of the stream has been reached.
        /// </returns>
        public override int Read( byte[] buffer, int offset, int count )
        {
            // With length 100 and position 95, a request for 4096 bytes asks the wrapped stream
            // for only 5; the cast to int happens only when remaining is below count, so it cannot
            // overflow.
            long remaining = m_length - Position;
            if ( Position >= m_length )
            {
                // At or past the declared length the wrapped stream is not read again, even if it
                // holds more data.
                return 0;
            }
            int readCount = m_stream.Read( buffer, offset,
                count <= remaining ? count : (int) remaining );
            // The wrapped stream may return fewer bytes than asked, so the position advances by
            // the number actually read.
            m_position += readCount;
            return readCount;
        }

        /// <summary>
        /// Advances the position within the current stream by a specified amount of offset.
        /// </summary>
        /// <param name="offset">
        /// A byte offset relative to the <paramref name="origin"/> parameter.
        /// </param>
        /// <param name="origin">
        /// A value of type <see cref="SeekOrigin"/> indicating the reference point used to obtain the
        /// new position.
        /// </param>
        /// <returns>
        /// The new position within the current stream.
        /// </returns>
        /// <exception cref="LapiException">
        /// The underlying stream is not seekable, or the attempt to seek would go beyond the start
        /// or end of the stream.
        /// </exception>
        public override long Seek( long offset, SeekOrigin origin )
        {
            // Every branch goes through the Position setter, so only a seek to the current
            // position works: at position 10, Seek(0, Current) and Seek(10, Begin) return 10,
            // while Seek(5, Begin) throws.
            switch ( origin )
            {
                case SeekOrigin.Begin:
                    Position = offset;
                    break;
                case SeekOrigin.Current:
                    Position = Position + offset;
                    break;
                case SeekOrigin.End:
                    // From End the offset is subtracted from the length, so at position 10 of 100
                    // bytes Seek(90, End) returns 10.
                    Position = m_length - offset;
                    break;
                default:
                    // Origins outside the SeekOrigin values are rejected.
                    throw new ArgumentOutOfRangeException( "origin" );
            }

            return Position;
        }

        /// <summary>
        /// This method is not implemented and always throws an exception.
        /// </summary>
        /// <param name="value">
        /// The desired length of the current stream in bytes.
        /// </param>
        /// <exception cref="LapiException">
        /// The method is not implemented.
        /// </exception>
        public override void SetLength( long value )
        {
            // Any resize is refused because the stream is read-only.
            throw new LapiException( "Error.StreamReadOnly" );
        }

        /// <summary>
        /// This method is not implemented and always throws an exception.
        /// </summary>
        /// <param name="buffer">
        /// An array of bytes. This method copies <paramref name="count"/> bytes from
        /// <paramref name="buffer"/> to the current stream.
        /// </param>
        /// <param name="offset">
        /// The zero-based byte offset in <paramref name="buffer"/> at which to begin copying
        /// bytes to the current stream.
        /// </param>
        /// <param name="count">
        /// The number of bytes to be written to the current stream.
        /// </param>
        /// <exception cref="LapiException">
        /// The method is not implemented.
        /// </exception>
        public override void Write( byte[] buffer, int offset, int count )
        {
            // Any write is refused because the stream is read-only.
            throw new LapiException( "Error.StreamReadOnly" );
        }

        /// <summary>
        /// Not readonly because Dispose clears it.
        /// </summary>
        private Stream m_stream;
        private readonly long m_length;
        private long m_position;
    }
}

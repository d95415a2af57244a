using System;
using System.Text;
using System.IO;
using AlraVia.Utility;

namespace AlraVia.Imaging.LLAPI.Base {
	/// <summary>
	/// Similar to BinaryReader but with the added ability to peek the next character.
	/// </summary>
	/// <remarks>
	/// The inspiration for this class come from Microsoft's BinaryReader class.  However,
	/// there was a function missing to allow the reader to peek at a character to see 
	/// what it is before actually reading the character.  Keep in mind that not all 
	/// functions that exist in BinaryReader are in this class.
	/// </remarks>
	public class PeekableBinaryReader : IDisposable {
		/// <summary>
		/// What a read gives at the end of the stream.
		/// </summary>
		public const char NONE_CHAR = char.MaxValue;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="input">A pre-opened stream.</param>
		public PeekableBinaryReader(Stream input) : this(input, new UTF8Encoding()) { }

		/// <summary>
		/// Create a new peekable binary reader on the specified stream with the specified encoding
		/// </summary>
		/// <param name="input">A pre-opened stream.</param>
		/// <param name="encoding">Encoding.</param>
		public PeekableBinaryReader(Stream input, Encoding encoding) {
			if (input == null)
				throw new ArgumentNullException("input");
			if (encoding == null)
				throw new ArgumentNullException("encoding");

			m_stream = input;
			m_encoding = encoding;
			// Only UTF-16 reads two bytes per pass; every other encoding, including the default
			// UTF-8, is read one byte at a time.
			m_2BytesPerChar = encoding is UnicodeEncoding;
		}

		/// <summary>
		/// Closes the current reader and the underlying stream
		/// </summary>
		public virtual void Close() {
			Dispose();
		}

		/// <summary>
		/// Releases all resources
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Gets the underlying stream
		/// </summary>
		public Stream Stream {
			get { return m_stream; }
		}

		/// <summary>
		/// Every decoded character is appended here, including one that is only peeked. Nothing in
		/// this class clears it, so it grows with the amount read.
		/// </summary>
		readonly StringBuilder m_readChars = new StringBuilder();
		/// <summary>
		/// Indicates whether PeekChar has been called and therefore whether the next character 
		/// has been read.
		/// </summary>
		public bool IsPeeked {
			get { return m_isPeek; }
		}

		/// <summary>
		/// Returns the next available character without consuming it.
		/// </summary>
		/// <returns>The next character as an integer for the current stream.</returns>
		public virtual int PeekChar() {
			if (!m_isPeek) {
				// At end of stream InternalReadOneChar returns -1, which the cast turns into
				// char.MaxValue (U+FFFF). That value is cached like any other character, so
				// repeated peeks read nothing further.
				m_peekChar = (char)InternalReadOneChar();
				m_isPeek = true;
			}
			return m_peekChar;
		}

		/// <summary>
		/// Gets the encoding used by this reader.
		/// </summary>
		public Encoding Encoding {
			get { return m_encoding; }
		}

		/// <summary>
		/// Gets the characters that have been read, up to this point
		/// </summary>
		public StringBuilder PreviouslyReadChars {
			get { return m_readChars; }
		}

		/// <summary>
		/// Reads the next character from the current stream and advances the current position of
		/// the stream by one character.
		/// </summary>
		/// <returns>The next character from the input stream.</returns>
		public virtual char ReadChar() {
			// A pending peeked character is returned first and the peek is cleared, so each
			// character is handed out once.
			char c = m_isPeek ? m_peekChar : (char)InternalReadOneChar();
			m_isPeek = false;    
			
			return c;    
		}

		/// <summary>
		/// Reads the specified number of characters from the current stream, returns the
		/// data in a character array and advances the current position by that number of 
		/// characters. Appends up to a maximum of count characters from the current stream.
		/// If EOF is reached before count characters are read, a character array 
		/// is returned containing the subset of characters read thus far.
		/// </summary>
		/// <param name="count">The number of characters to read.</param>
		/// <returns>A maximum of count characters from the currently opened underlying stream.</returns>
		/// <remarks>Note that the actual number of characters returned can be less than the number specified.</remarks>
		public virtual char[] ReadChars(int count) {
			// NOTE: Implemented this way to remove ambiguity between stop chars and EOF chars
			char[] result = new char[count];
			for (int i = 0; i < count; i++) {
				char cur = ReadChar();
				// char.MaxValue is taken as end of stream, so a U+FFFF in the data also ends the
				// read early.
				if (cur == char.MaxValue) {
					Array.Resize(ref result, i);
					break;
				}
				result[i] = cur;
			}
			return result;
		}

		/// <summary>
		/// Reads from the current stream and appends up to a specified number of bytes to a 
		/// provided buffer at a provided offset. If the end of the stream is reached 
		/// before the number of bytes requested by count are read, then the subset 
		/// read thus far is returned in buffer. It returns the number of bytes successfully read.
		/// </summary>
		/// <param name="buffer">The buffer in which the data is copied from the reader.</param>
		/// <param name="index">The position in the buffer at which to starting placing the data.</param>
		/// <param name="count">The maximum number of bytes to be copied into the buffer. This is 
		/// the maximum number of bytes to be copied from the reader.</param>
		/// <returns>The number of bytes copied into the buffer. It may be less than parameter 
		/// "count" if the number of bytes requested exceeds the number of bytes available 
		/// on the underlying stream.</returns>
		public virtual int Read(byte[] buffer, int index, int count) {
			int bytesWritten = 0;
			// The peeked character has already been taken from the stream, so it is re-encoded and
			// placed ahead of the stream data. Its bytes come out of count, so count must be at
			// least its encoded length, e.g. 2 or 3 bytes for a non-ASCII UTF-8 character.
			byte[] peeked = ConvertPeekedCharacter();
			if (peeked != null) {
				peeked.CopyTo(buffer, index);
				bytesWritten = peeked.Length;
				index += bytesWritten;
				count -= bytesWritten;
			}
			return bytesWritten + m_stream.Read(buffer, index, count);
		}

		/// <summary>
		/// Copies stream to a new stream.
		/// </summary>
		/// <param name="output">Destination stream</param>
		/// <returns>number of bytes written to output stream</returns>
		public virtual long TransferTo(Stream output) {
			int bytesWritten = 0;
			byte[] peeked = ConvertPeekedCharacter();
			if (peeked != null) {
				bytesWritten = peeked.Length;
				output.Write(peeked, 0, bytesWritten);
			}
			return bytesWritten + FileUtility.CopyStream(m_stream, output);
		}

		/// <summary>
		/// Copies the given number of bytes from the stream to the output stream.
		/// </summary>
		/// <param name="output">Destination stream</param>
		/// <param name="count">Number of bytes to copy from stream to output stream</param>
		/// <returns>number of bytes written to output stream</returns>
		public virtual long TransferTo(Stream output, long count) {
			int bytesWritten = 0;
			byte[] peeked = ConvertPeekedCharacter();
			if (peeked != null) {
				bytesWritten = peeked.Length;
				output.Write(peeked, 0, bytesWritten);
			}
			// The peeked bytes count towards the total. For example, count 100 with a 1-byte
			// peeked character copies 99 bytes from the stream.
			return bytesWritten + FileUtility.CopyStream(m_stream, output, count - bytesWritten);
		}

		byte[] ConvertPeekedCharacter() {
			if (!m_isPeek)
				return null;

			// Cleared before the end-of-stream test so an end-of-stream peek is consumed as well.
			m_isPeek = false;
			if (m_peekChar == char.MaxValue)
				return null;
			// need to convert peeked character to a byte array
			Encoder encoder = m_encoding.GetEncoder();
			char[] input = new char[] { m_peekChar };
			int expected = encoder.GetByteCount(input, 0, 1, true);
			byte[] charBytes = new byte[expected];
			encoder.GetBytes(input, 0, 1, charBytes, 0, true);
			return charBytes;
		}

		int InternalReadOneChar() {
			long startPosition = 0;
			int numBytes = 0;
			if (m_stream.CanSeek)
				startPosition = m_stream.Position;

			if (m_charBytes == null) {
				m_charBytes = new byte[128];
			}

			if (m_singleChar == null) {
				m_singleChar = new char[1];
			}

			int bytesRead = 0;
			// Decoding grows a byte window by one byte per pass and re-decodes it with a fresh
			// Decoder until a character comes out. For a 3-byte UTF-8 character, the passes decode
			// 1, 2 and then 3 bytes, and only the last pass yields a char.
			while (numBytes == 0) {
				int bytesToRead = m_2BytesPerChar ? 2 : 1;
				
				int b = m_stream.ReadByte();
				m_charBytes[bytesRead] = (byte)b;
				if (b == -1) {
					bytesToRead = 0;
				}

				if (bytesToRead == 2) {
					b = m_stream.ReadByte();
					m_charBytes[1] = (byte)b;
					if (b == -1) {
						bytesToRead = 1;
					}
				}

				if (bytesToRead == 0) {
					// End of stream returns -1 even partway through a multi-byte character, and
					// the bytes already read for it are dropped.
					return -1;
				}

				try {
					Decoder decoder = m_encoding.GetDecoder();
					
					numBytes = decoder.GetChars(m_charBytes, 0, bytesToRead + bytesRead, m_singleChar, 0);
					bytesRead++;
				} catch {
					// Seeks back relative to the current position to where this character began,
					// then rethrows the decoder error. Non-seekable streams keep the consumed
					// bytes.
					if (m_stream.CanSeek)
						m_stream.Seek(startPosition - m_stream.Position, SeekOrigin.Current);
					throw;
				}
			}

			if (numBytes == 0) {
				return -1;
			}

			char c = m_singleChar[0];
			m_readChars.Append(c);
			return c;
		}

		/// <summary>
		/// Logic for releasing resources used by object.
		/// </summary>
		/// <param name="disposing">If true, indicates that reader is being closed by client, 
		/// as opposed to garbage collector</param>
		protected virtual void Dispose(bool disposing) {
			// Only an explicit Dispose closes the stream, since the reader owns the stream it was
			// given. Clearing m_stream makes a second Dispose do nothing.
			if (!disposing)
				return;
			if (m_stream != null) {
				m_stream.Close();
			}
			m_stream = null;
			m_charBytes = null;
			m_singleChar = null;
		}

		private readonly bool m_2BytesPerChar;
		private byte[] m_charBytes;
		private readonly Encoding m_encoding;
		private char[] m_singleChar;
		private Stream m_stream;
		private char m_peekChar;
		private bool m_isPeek;
	}
}

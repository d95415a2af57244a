using System.IO;

namespace AlraVia.Utility
{
	/// <summary>
	/// Some utility functions dealing with file system access.
	/// </summary>
	public static class FileUtility
	{
		#region Stream related functions

		/// <summary>
		/// Reads all data from the input stream and writes it to the output stream till the end of input stream is reached.
		/// </summary>
		/// <param name="inputStream">The stream to read data from.</param>
		/// <param name="outputStream">The stream to write data to.</param>
		/// <returns>The total number of bytes copied.</returns>
		public static long CopyStream(Stream inputStream, Stream outputStream)
		{
			if (inputStream == null) throw new System.ArgumentNullException("inputStream");
			if (outputStream == null) throw new System.ArgumentNullException("outputStream");

			// 64 KB buffer. Read may return fewer bytes than requested, so only bytesRead bytes
			// are written, and the loop ends only when Read returns 0.
			byte[] buffer = new byte[64 * 1024];
			long length = 0;
			int bytesRead;
			while ((bytesRead = inputStream.Read(buffer, 0, buffer.Length)) != 0)
			{
				outputStream.Write(buffer, 0, bytesRead);
				length += bytesRead;
			}
			return length;
		}

		/// <summary>
		/// Reads data from the input stream and writes it to the output stream
		/// till the specified number of bytes was copied or the end stream was reached.
		/// </summary>
		/// <param name="inputStream">The stream to read data from.</param>
		/// <param name="outputStream">The stream to write data to.</param>
		/// <param name="maximumLength">The maximum number of bytes to be copied.</param>
		/// <returns>The total number of bytes copied.</returns>
		public static long CopyStream(Stream inputStream, Stream outputStream, long maximumLength)
		{
			if (inputStream == null) throw new System.ArgumentNullException("inputStream");
			if (outputStream == null) throw new System.ArgumentNullException("outputStream");

			const int BufferSize = 64 * 1024;
			byte[] buffer = new byte[BufferSize];
			long length = 0;
			// The loop ends once maximumLength bytes were copied, or on a zero-byte read.
			// count is the number of bytes still allowed, and each read asks for
			// at most one buffer of them.
			while (length < maximumLength)
			{
				long count = maximumLength - length;
				// The cast to int is safe because the value passed is never more than the 64 KB
				// buffer length.
				int bytesRead = inputStream.Read(buffer, 0, (int) (buffer.Length < count ? buffer.Length : count));
				if (bytesRead == 0) break;
				outputStream.Write(buffer, 0, bytesRead);
				length += bytesRead;
			}
			return length;
		}

		#endregion
	}
}

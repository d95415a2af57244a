using System;
using System.IO;

namespace DrabeTix.SnapMatch.Core
{
	///<summary>
	///	Manager file persitence. Support all base types with read and write to steam.
	///</summary>
	public sealed class Persistence
	{
		/// <summary>
		/// The private constructor stops instances from being created; only the static members are
		/// meant to be used.
		/// </summary>
		private Persistence()
		{
		}

		/// <summary>
		/// Read or write string to stream
		/// </summary>
		/// <param name="stream">stream to read/write to.</param>
		/// <param name="write">true for write, else read.</param>
		/// <param name="value"></param>
		public static void ReadWrite(Stream stream, bool write, ref string value)
		{
			if (write)
			{
				if (value == null)
				{
					// 0xFFFF in the length field marks a null string, so a string of 65535 chars
					// cannot be told apart from null.
					byte[] outNull = BitConverter.GetBytes((ushort)0xffff);
					stream.Write(outNull, 0, outNull.Length);
				}
				else
				{
					// The buffer is 2 bytes for the ushort length plus 2 bytes per UTF-16 char, so
					// "ab" takes 6 bytes.
					byte[] temp = new byte[(value.Length + 1) * 2];

					// A string longer than 65535 chars wraps silently when cast to ushort, and the
					// written length then no longer matches the data.
					byte[] lenField = BitConverter.GetBytes((ushort)value.Length);
					System.Buffer.BlockCopy(lenField, 0, temp, 0, lenField.Length);

					System.Buffer.BlockCopy(value.ToCharArray(), 0, temp, lenField.Length, value.Length * 2);

					stream.Write(temp, 0, temp.Length);
				}
			}
			else
			{
				value = ReadFromInputStream(stream);
			}
		}

		private static string ReadFromInputStream(Stream stream)
		{
			byte[] lenField = new byte[2];
			// The return value of Read is not checked here, so a short read leaves zero bytes in
			// the length field.
			stream.Read(lenField, 0, lenField.Length);
			ushort noOfChars = BitConverter.ToUInt16(lenField, 0);

			if (noOfChars == 0xffff)
			{
				return null;
			}

			byte[] temp = new byte[noOfChars * 2];

			if (stream.Read(temp, 0, temp.Length) < temp.Length)
			{
				throw new System.IO.EndOfStreamException("in Reading String");
			}

			char[] chars = new char[noOfChars];

			// The bytes are copied in native (little-endian on Windows) UTF-16 order, matching the
			// write side.
			System.Buffer.BlockCopy(temp, 0, chars, 0, noOfChars * 2);

			return new String(chars);
		}

		/// <summary>
		/// Read string from stream and return as retutn parameter.
		/// </summary>
		/// <param name="stream">stream to read from.</param>
		/// <returns>read string</returns>
		public static string ReadStringFromStream(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			return ReadFromInputStream(stream);
		}

		/// <summary>
		/// Read or write float [] to stream.
		/// </summary>
		/// <param name="stream">stream to read/write to.</param>
		/// <param name="write">true for write, else read.</param>
		/// <param name="value">value to read or write from stream.</param>
		internal static void ReadWrite(Stream stream, bool write, ref float[] value)
		{
			if (write)
			{
				if (value == null)
				{
					// int.MaxValue in the length field marks a null float array.
					byte[] outNull = BitConverter.GetBytes(int.MaxValue);
					stream.Write(outNull, 0, outNull.Length);
				}
				else
				{
					// The buffer is 4 bytes of length plus 4 bytes per float; this only works
					// because sizeof(int) equals sizeof(float).
					byte[] temp = new byte[(value.Length + 1) * sizeof(float)];

					byte[] lenField = BitConverter.GetBytes(value.Length);
					System.Buffer.BlockCopy(lenField, 0, temp, 0, lenField.Length);

					System.Buffer.BlockCopy(value, 0, temp, lenField.Length, value.Length * sizeof(float));

					stream.Write(temp, 0, temp.Length);
				}
			}
			else
			{
				byte[] lenField = new byte[sizeof(int)];
				stream.Read(lenField, 0, lenField.Length);
				int noOfFloats = BitConverter.ToInt32(lenField, 0);

				if (noOfFloats == int.MaxValue)
				{
					value = null;
					return;
				}

				// The length is checked before allocating, so a corrupt length cannot force a huge
				// allocation on a seekable stream.
				CheckArrayLength(stream, noOfFloats, sizeof(float));

				byte[] temp = new byte[noOfFloats * sizeof(float)];

				if (stream.Read(temp, 0, temp.Length) < temp.Length)
				{
					throw new System.IO.EndOfStreamException("in Reading String");
				}

				value = new float[noOfFloats];

				System.Buffer.BlockCopy(temp, 0, value, 0, temp.Length);
			}
		}

		/// <summary>
		/// Read or write Int32 to stream.
		/// </summary>
		/// <param name="stream">stream to read/write to.</param>
		/// <param name="write">true for write, else read.</param>
		/// <param name="value">value to read or write from stream.</param>
		public static void ReadWrite(Stream stream, bool write, ref int value)
		{
			if (write)
			{
				byte[] temp = BitConverter.GetBytes(value);

				stream.Write(temp, 0, temp.Length);
			}
			else
			{
				byte[] temp = new byte[sizeof(int)];

				stream.Read(temp, 0, temp.Length);

				value = BitConverter.ToInt32(temp, 0);
			}
		}

		/// <summary>
		/// Read or write Int64 to stream.
		/// </summary>
		/// <param name="stream">stream to read/write to.</param>
		/// <param name="write">true for write, else read.</param>
		/// <param name="value">value to read or write from stream.</param>
		public static void ReadWrite(Stream stream, bool write, ref long value)
		{
			if (write)
			{
				byte[] temp = BitConverter.GetBytes(value);

				stream.Write(temp, 0, temp.Length);
			}
			else
			{
				byte[] temp = new byte[sizeof(long)];

				stream.Read(temp, 0, temp.Length);

				value = BitConverter.ToInt64(temp, 0);
			}
		}

		/// <summary>
		/// Read or write UInt16 to stream.
		/// </summary>
		/// <param name="stream">stream to read/write to.</param>
		/// <param name="write">true for write, else read.</param>
		/// <param name="value">value to read or write from stream.</param>
		[CLSCompliant(false)]
		public static void ReadWrite(Stream stream, bool write, ref ushort value)
		{
			if (write)
			{
				byte[] temp = BitConverter.GetBytes(value);

				stream.Write(temp, 0, temp.Length);
			}
			else
			{
				byte[] temp = new byte[sizeof(ushort)];

				stream.Read(temp, 0, temp.Length);

				value = BitConverter.ToUInt16(temp, 0);
			}
		}

		/// <summary>
		/// Read or write Boolean to stream.
		/// </summary>
		/// <param name="stream">stream to read/write to.</param>
		/// <param name="write">true for write, else read.</param>
		/// <param name="value">value to read or write from stream.</param>
		internal static void ReadWrite(Stream stream, bool write, ref bool value)
		{
			if (write)
			{
				// BitConverter writes a bool as one byte; when read back, any byte that is not
				// zero is true.
				byte[] temp = BitConverter.GetBytes(value);

				stream.Write(temp, 0, temp.Length);
			}
			else
			{
				byte[] temp = new byte[sizeof(bool)];

				stream.Read(temp, 0, temp.Length);

				value = BitConverter.ToBoolean(temp, 0);
			}
		}

		/// <summary>
		/// Read or write Double to stream.
		/// </summary>
		/// <param name="stream">stream to read/write to.</param>
		/// <param name="write">true for write, else read.</param>
		/// <param name="value">value to read or write from stream.</param>
		internal static void ReadWrite(Stream stream, bool write, ref double value)
		{
			if (write)
			{
				byte[] temp = BitConverter.GetBytes(value);

				stream.Write(temp, 0, temp.Length);
			}
			else
			{
				byte[] temp = new byte[sizeof(double)];

				stream.Read(temp, 0, temp.Length);

				value = BitConverter.ToDouble(temp, 0);
			}
		}

		/// <summary>
		/// Read or write int [] to stream.
		/// </summary>
		/// <param name="stream">stream to read/write to.</param>
		/// <param name="write">true for write, else read.</param>
		/// <param name="value">value to read or write from stream.</param>
		internal static void ReadWrite(Stream stream, bool write, ref int[] value)
		{
			if (write)
			{
				// Unlike the float array, there is no null marker here; a null array throws on
				// value.Length.
				byte[] temp = BitConverter.GetBytes(value.Length);

				stream.Write(temp, 0, temp.Length);

				byte[] byteArray = new byte[value.Length * sizeof(int)];

				System.Buffer.BlockCopy(value, 0, byteArray, 0, byteArray.Length);

				stream.Write(byteArray, 0, byteArray.Length);
			}
			else
			{
				byte[] temp = new byte[sizeof(int)];

				stream.Read(temp, 0, temp.Length);

				int intArraySize = BitConverter.ToInt32(temp, 0);

				CheckArrayLength(stream, intArraySize, sizeof(int));

				value = new int[intArraySize];

				byte[] byteArray = new byte[value.Length * sizeof(int)];

				ReadFully(stream, byteArray);

				System.Buffer.BlockCopy(byteArray, 0, value, 0, byteArray.Length);
			}
		}

		/// <summary>
		/// Read or write ushort [] to stream.
		/// </summary>
		/// <param name="stream">stream to read/write to.</param>
		/// <param name="write">true for write, else read.</param>
		/// <param name="value">value to read or write from stream.</param>
		internal static void ReadWrite(Stream stream, bool write, ref ushort[] value)
		{
			if (write)
			{
				byte[] temp = BitConverter.GetBytes(value.Length);

				stream.Write(temp, 0, temp.Length);

				byte[] byteArray = new byte[value.Length * sizeof(ushort)];

				System.Buffer.BlockCopy(value, 0, byteArray, 0, byteArray.Length);

				stream.Write(byteArray, 0, byteArray.Length);
			}
			else
			{
				byte[] temp = new byte[sizeof(int)];

				stream.Read(temp, 0, temp.Length);

				int uShortArraySize = BitConverter.ToInt32(temp, 0);

				CheckArrayLength(stream, uShortArraySize, sizeof(ushort));

				value = new ushort[uShortArraySize];

				byte[] byteArray = new byte[value.Length * sizeof(ushort)];

				ReadFully(stream, byteArray);

				System.Buffer.BlockCopy(byteArray, 0, value, 0, byteArray.Length);
			}
		}

		private static void CheckArrayLength(Stream stream, int count, int elementSize)
		{
			// The multiplication is done as a long, so a large count cannot overflow before the
			// comparison, for example 0x40000000 * 4.
			if (count < 0
			    || (stream.CanSeek && (long)count * elementSize > stream.Length - stream.Position))
			{
				throw new InvalidDataException("Invalid array length in stream");
			}
		}

		private static void ReadFully(Stream stream, byte[] buffer)
		{
			int offset = 0;
			while (offset < buffer.Length)
			{
				int read = stream.Read(buffer, offset, buffer.Length - offset);
				if (read <= 0)
				{
					throw new EndOfStreamException("in Reading array");
				}
				offset += read;
			}
		}

	}
}

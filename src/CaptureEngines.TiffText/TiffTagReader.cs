using System;
using System.Text;
using System.Drawing.Imaging;

namespace CaptureEngines.TiffText
{
	/// <summary>
	/// Converts a Tiff value stored in a PropertyItem to normal values.
	/// </summary>
	public class TiffTagReader
	{
		int m_Len;
		TiffType m_Type;
		byte[] m_Value;
		int m_ReadPosition = 0;
		System.Text.StringBuilder m_StringBuilder;

		public override string ToString()
		{
			return String.Format("TiffTagReader Len={0} Type={1}", Len, Type);
		}

		/// <summary>
		/// Gets the Len value of the underlying PropertyItem.
		/// </summary>
		public int Len
		{
			get { return m_Len; }
		}

		/// <summary>
		/// Gets the Type value of the underlying PropertyItem.
		/// </summary>
		public short Type
		{
			get { return m_Type.Value; }
		}

		/// <summary>
		/// Determines whether this instance can read another field from the underlying PropertyItem's Value field.
		/// </summary>
		public bool CanRead
		{
			get
			{
				if (m_Value == null)
				{
					return false;
				}
				else
				{
					// Only checks that one byte remains; reading a multi-byte value near the end
					// can still run past the array.
					if (m_ReadPosition < m_Value.Length)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
		}

		/// <param name="tiffTag">The TiffTag instance to retrieve the information from.</param>
		public void BeginReading(TiffTag tiffTag)
		{
			m_Len = tiffTag.Len;
			m_Type.Value = tiffTag.Type;
			m_Value = tiffTag.Value;
			m_ReadPosition = 0;
		}

		/// <summary>
		/// Reads an ASCII string from the PropertyItem's Value field.
		/// </summary>
		/// <returns>The ASCII string.</returns>
		public string ReadString()
		{
			m_Type.Expect(TiffType.Ascii);

			if (m_StringBuilder == null)
			{
				m_StringBuilder = new System.Text.StringBuilder();
			}
			else
			{
				m_StringBuilder.Clear();
			}

			// Reads until a zero byte; a missing terminator runs past the end of the array.
			for (byte b = ReadByte(); b != 0; b = ReadByte())
			{
				m_StringBuilder.Append((char)b);
			}
			return m_StringBuilder.ToString();
		}

		/// <summary>
		/// Reads an System.Byte value from the PropertyItem's Value field.
		/// </summary>
		/// <returns>The System.Byte value.</returns>
		public byte ReadByte()
		{
			return m_Value[m_ReadPosition++];
		}

		/// <summary>
		/// Reads an System.Int16 value from the PropertyItem's Value field.
		/// </summary>
		/// <returns>The System.Int16 value.</returns>
		public short ReadInt16()
		{
			return (short)ReadUInt16();
		}

		/// <summary>
		/// Reads an System.UInt16 value from the PropertyItem's Value field.
		/// </summary>
		/// <returns>The System.UInt16 value.</returns>
		public ushort ReadUInt16()
		{
			UInt16 lowByte = ReadByte();
			UInt16 highByte = ReadByte();
			return (UInt16)(lowByte | (highByte << 8));
		}

		/// <summary>
		/// Reads an System.Int32 value from the PropertyItem's Value field.
		/// </summary>
		/// <returns>The System.Int32 value.</returns>
		public int ReadInt32()
		{
			return (int)ReadUInt32();
		}

		/// <summary>
		/// Reads an System.UInt32 value from the PropertyItem's Value field.
		/// </summary>
		/// <returns>The System.UInt32 value.</returns>
		public uint ReadUInt32()
		{
			uint b0 = ReadByte();
			uint b1 = ReadByte();
			uint b2 = ReadByte();
			uint b3 = ReadByte();

			// Little-endian: bytes 01 00 00 00 give 1.
			return ((b3 << 24) | (b2 << 16) | (b1 << 8) | (b0));
		}
	}
}

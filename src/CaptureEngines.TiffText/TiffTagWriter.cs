using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Imaging;

namespace CaptureEngines.TiffText
{
	/// <summary>
	/// Converts normal values to a Tiff value stored in a PropertyItem.
	/// </summary>
	public class TiffTagWriter
	{
		TiffType m_Type;
		List<byte> m_Value;


		public override string ToString()
		{
			return String.Format("TiffTagWriter Len={0} Type={1}", Len, Type);
		}

		/// <summary>
		/// Gets the current length of the Value.
		/// </summary>
		public int ByteCount
		{
			get
			{
				if (m_Value == null)
				{
					return 0;
				}
				else
				{
					return m_Value.Count;
				}
			}
		}
		/// <summary>
		/// Gets the Len value of the bound PropertyItem.
		/// </summary>
		public int Len
		{
			// A PropertyItem's Len counts bytes: GDI+ stores that many bytes of Value.
			get { return ByteCount; }
		}

		/// <summary>
		/// Gets the Type value of the bound PropertyItem.
		/// </summary>
		public short Type
		{
			get { return m_Type.Value; }
		}

		/// <summary>
		/// Begins writing a list of values.
		/// </summary>
		/// <param name="type">Value of the Type field.</param>
		public void BeginWriting(short type)
		{
			m_Type.Value = type;
			if (m_Value == null)
			{
				m_Value = new List<byte>();
			}
			else
			{
				m_Value.Clear();
			}
		}

		/// <summary>
		/// Writes an ASCII string.
		/// </summary>
		/// <param name="value">The ASCII string.</param>
		public void Write(string value)
		{
			m_Type.Expect(TiffType.Ascii);
			foreach (char c in value)
			{
				// Values above 127 are rejected rather than truncated, so the stored text matches
				// the input.
				if (c > 127)
				{
					throw new Exception("Tiff tag can store ASCII only.");
				}
				m_Value.Add((byte)(c & 0x7f));
			}
			// Each string ends with a zero byte, which is what ReadString stops at.
			m_Value.Add(0);
		}

		/// <summary>
		/// Writes a System.Byte value.
		/// </summary>
		/// <param name="value">The System.Byte value.</param>
		public void Write(byte value)
		{
			m_Type.Expect(TiffType.Byte);
			m_Value.Add(value);
		}

		/// <summary>
		/// Writes a System.SByte value.
		/// </summary>
		/// <param name="value">The System.SByte value.</param>
		public void Write(sbyte value)
		{
			Write((byte)value);
		}

		/// <summary>
		/// Writes a System.UInt16 value.
		/// </summary>
		/// <param name="value">The System.UInt16 value.</param>
		public void Write(ushort value)
		{
			m_Type.Expect(TiffType.Short);
			m_Value.Add((byte)(value & 0xff));
			m_Value.Add((byte)((value >> 8) & 0xff));
		}

		/// <summary>
		/// Writes a System.Int16 value.
		/// </summary>
		/// <param name="value">The System.Int16 value.</param>
		public void Write(short value)
		{
			Write((ushort)value);

		}

		/// <summary>
		/// Writes a System.UInt32 value.
		/// </summary>
		/// <param name="value">The System.UInt32 value.</param>
		public void Write(uint value)
		{
			m_Type.Expect(TiffType.Long);
			m_Value.Add((byte)(value & 0xff));
			m_Value.Add((byte)((value >> 8) & 0xff));
			m_Value.Add((byte)((value >> 16) & 0xff));
			m_Value.Add((byte)((value >> 24) & 0xff));
		}

		/// <summary>
		/// Writes a System.Int32 value.
		/// </summary>
		/// <param name="value">The System.Int32 value.</param>
		public void Write(int value)
		{
			Write((uint)value);
		}

		/// <summary>
		/// Finishes Writing.
		/// </summary>
		public void FinishWriting(TiffTag tiffTag)
		{
			tiffTag.Len = Len;
			tiffTag.Type = Type;
			// A copy of the bytes goes to the tag and the buffer is cleared, so the writer can be
			// reused after BeginWriting.
			tiffTag.Value = m_Value.ToArray();
			m_Value.Clear();
		}
	}
}

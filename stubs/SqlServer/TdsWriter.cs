// Stand-in for Microsoft SQL Server: the reply's token stream (COLMETADATA, ROW, DONE, ERROR, INFO,
// ENVCHANGE, RETURNSTATUS) written into TDS packets of the negotiated size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SqlServer
{
	/// <summary>A result column as SQL Server types it.</summary>
	public class SqlColumn
	{
		public string Name;
		/// <summary>int, bigint, smallint, tinyint, bit, float, real, money, numeric, datetime, nvarchar, varbinary, uniqueidentifier</summary>
		public string Type;
		/// <summary>characters or bytes; -1 for max</summary>
		public int Length;
		public byte Precision = 38;
		public byte Scale;

		public SqlColumn(string name, string type, int length = 0)
		{
			Name = name;
			Type = type;
			Length = length;
		}

		public override string ToString() => Name + " " + Type;
	}

	public class TdsWriter
	{
		public const byte DoneToken = 0xFD, DoneProcToken = 0xFE, DoneInProcToken = 0xFF;
		public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
		private static readonly DateTime BaseDate = new DateTime(1900, 1, 1);

		private readonly TdsSession session;
		private MemoryStream buffer = new MemoryStream();
		private List<SqlColumn> columns;

		public TdsWriter(TdsSession session)
		{
			this.session = session;
		}

		public void Byte(byte value) => buffer.WriteByte(value);
		public void Bytes(byte[] value) => buffer.Write(value, 0, value.Length);
		public void UShort(int value) { Byte((byte)value); Byte((byte)(value >> 8)); }
		public void Int(int value) => Bytes(BitConverter.GetBytes(value));
		public void Long(long value) => Bytes(BitConverter.GetBytes(value));

		private void BVarChar(string value)
		{
			Byte((byte)value.Length);
			Bytes(Encoding.Unicode.GetBytes(value));
		}

		private void UsVarChar(string value)
		{
			UShort(value.Length);
			Bytes(Encoding.Unicode.GetBytes(value));
		}

		/// <summary>Sends what is buffered as full packets; the last one ends the message.</summary>
		public void Flush(bool end)
		{
			byte[] data = buffer.GetBuffer();
			int length = (int)buffer.Length;
			int size = session.PacketDataSize;
			int offset = 0;
			while (length - offset > size || (end && offset < length) || (end && length == 0 && offset == 0))
			{
				int count = Math.Min(size, length - offset);
				bool last = end && offset + count == length;
				session.SendPacket(data, offset, count, last);
				offset += count;
				if (last)
					break;
			}
			var rest = new MemoryStream();
			rest.Write(data, offset, length - offset);
			buffer = rest;
		}

		private void FlushIfFull()
		{
			if (buffer.Length > session.PacketDataSize * 4)
				Flush(false);
		}

		public void EnvChange(byte type, string newValue, string oldValue)
		{
			Byte(0xE3);
			UShort(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2);
			Byte(type);
			BVarChar(newValue);
			BVarChar(oldValue);
		}

		public void EnvChangeBytes(byte type, byte[] newValue, byte[] oldValue)
		{
			Byte(0xE3);
			UShort(1 + 1 + newValue.Length + 1 + oldValue.Length);
			Byte(type);
			Byte((byte)newValue.Length);
			Bytes(newValue);
			Byte((byte)oldValue.Length);
			Bytes(oldValue);
		}

		public void Error(int number, byte severity, byte state, string text) => Message(0xAA, number, severity, state, text);
		public void Info(int number, byte severity, byte state, string text) => Message(0xAB, number, severity, state, text);

		private void Message(byte token, int number, byte severity, byte state, string text)
		{
			string server = Environment.MachineName;
			Byte(token);
			UShort(4 + 1 + 1 + 2 + text.Length * 2 + 1 + server.Length * 2 + 1 + 4);
			Int(number);
			Byte(state);
			Byte(severity);
			UsVarChar(text);
			BVarChar(server);
			BVarChar("");
			Int(1);
		}

		/// <summary>DONE, DONEPROC or DONEINPROC: status (0x01 more, 0x02 error, 0x10 count, 0x20 attention), command, row count.</summary>
		public void Done(int status, int command, long count, byte token)
		{
			Byte(token);
			UShort(status);
			UShort(command);
			Long(count);
		}

		public void ReturnStatus(int value)
		{
			Byte(0x79);
			Int(value);
		}

		public void Columns(List<SqlColumn> columns)
		{
			this.columns = columns;
			Byte(0x81);
			UShort(columns.Count);
			foreach (SqlColumn column in columns)
			{
				Int(0);
				UShort(0x09); // nullable, updatable unknown
				TypeInfo(column);
				BVarChar(column.Name ?? "");
			}
		}

		public void ReturnValue(int ordinal, string name, SqlColumn column, object value)
		{
			Byte(0xAC);
			UShort(ordinal);
			BVarChar(name);
			Byte(1);
			Int(0);
			UShort(0x09);
			TypeInfo(column);
			Value(column, value);
		}

		private void TypeInfo(SqlColumn column)
		{
			switch (column.Type)
			{
				case "int": Byte(0x26); Byte(4); break;
				case "bigint": Byte(0x26); Byte(8); break;
				case "smallint": Byte(0x26); Byte(2); break;
				case "tinyint": Byte(0x26); Byte(1); break;
				case "bit": Byte(0x68); Byte(1); break;
				case "float": Byte(0x6D); Byte(8); break;
				case "real": Byte(0x6D); Byte(4); break;
				case "money": Byte(0x6E); Byte(8); break;
				case "datetime": Byte(0x6F); Byte(8); break;
				case "uniqueidentifier": Byte(0x24); Byte(16); break;
				case "numeric":
					Byte(0x6C); Byte(17); Byte(column.Precision); Byte(column.Scale);
					break;
				case "varbinary":
					Byte(0xA5);
					UShort(column.Length < 0 || column.Length > 8000 ? 0xFFFF : Math.Max(column.Length, 1));
					break;
				default: // nvarchar
					Byte(0xE7);
					UShort(column.Length < 0 || column.Length > 4000 ? 0xFFFF : Math.Max(column.Length, 1) * 2);
					Bytes(Collation);
					break;
			}
		}

		public void Row(object[] values)
		{
			Byte(0xD1);
			for (int i = 0; i < columns.Count; i++)
				Value(columns[i], values[i]);
			FlushIfFull();
		}

		private void Value(SqlColumn column, object value)
		{
			bool isNull = value == null || value is DBNull;
			switch (column.Type)
			{
				case "int":
				case "bigint":
				case "smallint":
				case "tinyint":
				case "bit":
				{
					int size = column.Type == "bigint" ? 8 : column.Type == "int" ? 4 : column.Type == "smallint" ? 2 : 1;
					if (isNull) { Byte(0); return; }
					long number = value is bool b ? (b ? 1 : 0) : Convert.ToInt64(value is string s ? (object)decimal.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : value);
					Byte((byte)size);
					byte[] bytes = BitConverter.GetBytes(number);
					buffer.Write(bytes, 0, size);
					return;
				}
				case "float":
					if (isNull) { Byte(0); return; }
					Byte(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture)));
					return;
				case "real":
					if (isNull) { Byte(0); return; }
					Byte(4); Bytes(BitConverter.GetBytes(Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture)));
					return;
				case "money":
				{
					if (isNull) { Byte(0); return; }
					long units = (long)decimal.Round(Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture) * 10000m);
					Byte(8); Int((int)(units >> 32)); Int((int)units);
					return;
				}
				case "datetime":
				{
					if (isNull) { Byte(0); return; }
					DateTime time = value is DateTime d ? d : DateTime.Parse(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
					int days = (int)(time.Date - BaseDate).TotalDays;
					uint ticks = (uint)Math.Round(time.TimeOfDay.TotalMilliseconds * 0.3);
					Byte(8); Int(days); Int((int)ticks);
					return;
				}
				case "uniqueidentifier":
					if (isNull) { Byte(0); return; }
					Byte(16); Bytes(value is Guid g ? g.ToByteArray() : value is byte[] raw ? raw : new Guid(value.ToString()).ToByteArray());
					return;
				case "numeric":
				{
					if (isNull) { Byte(0); return; }
					decimal number = Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture);
					decimal scaled = decimal.Truncate(decimal.Round(number, column.Scale) * Pow10(column.Scale));
					int[] bits = decimal.GetBits(scaled);
					Byte(17);
					Byte((byte)(scaled < 0 ? 0 : 1));
					Int(bits[0]); Int(bits[1]); Int(bits[2]); Int(0);
					return;
				}
				case "varbinary":
				{
					byte[] bytes = isNull ? null : value as byte[] ?? (value is Guid guid ? guid.ToByteArray() : Encoding.UTF8.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
					Sized(column.Length < 0 || column.Length > 8000, bytes);
					return;
				}
				default:
				{
					byte[] bytes = isNull ? null : Encoding.Unicode.GetBytes(Text(value));
					Sized(column.Length < 0 || column.Length > 4000, bytes);
					return;
				}
			}
		}

		/// <summary>A value of a variable type: two-byte length, or PLP chunks for the max types.</summary>
		private void Sized(bool plp, byte[] bytes)
		{
			if (!plp)
			{
				if (bytes == null) { UShort(0xFFFF); return; }
				UShort(bytes.Length);
				Bytes(bytes);
				return;
			}
			if (bytes == null) { Long(-1); return; }
			Long(bytes.Length);
			int offset = 0;
			while (offset < bytes.Length)
			{
				int chunk = Math.Min(bytes.Length - offset, 65536);
				Int(chunk);
				buffer.Write(bytes, offset, chunk);
				offset += chunk;
				FlushIfFull();
			}
			Int(0);
		}

		public static string Text(object value)
		{
			if (value is DateTime d)
				return d.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
			if (value is byte[] b)
				return Encoding.UTF8.GetString(b);
			if (value is bool flag)
				return flag ? "1" : "0";
			if (value is double f)
				return f.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
			return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		private static decimal Pow10(int n)
		{
			decimal result = 1;
			for (int i = 0; i < n; i++)
				result *= 10;
			return result;
		}
	}
}

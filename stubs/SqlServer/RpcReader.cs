// Stand-in for Microsoft SQL Server: reads an RPC request's procedure name and parameters (TYPE_INFO and value).
using System;
using System.Text;

namespace SqlServer
{
	public class RpcParameter
	{
		public string Name;
		public object Value;
		public bool Output;
		public SqlColumn Type;
	}

	public class RpcReader
	{
		private static readonly string[] ProcedureIds =
			{ null, "sp_cursor", "sp_cursoropen", "sp_cursorprepare", "sp_cursorexecute", "sp_cursorprepexec", "sp_cursorunprepare",
			  "sp_cursorfetch", "sp_cursoroption", "sp_cursorclose", "sp_executesql", "sp_prepare", "sp_execute", "sp_prepexec",
			  "sp_prepexecrpc", "sp_unprepare" };

		private readonly byte[] data;
		private int at;

		public RpcReader(byte[] data, int start)
		{
			this.data = data;
			at = start;
		}

		public bool AtEnd => at >= data.Length;
		public byte Peek() => data[at];
		public void Skip(int count) => at += count;

		private byte Byte() => data[at++];
		private int UShort() { int v = BitConverter.ToUInt16(data, at); at += 2; return v; }
		private int Int() { int v = BitConverter.ToInt32(data, at); at += 4; return v; }
		private long Long() { long v = BitConverter.ToInt64(data, at); at += 8; return v; }

		private byte[] Take(int count)
		{
			byte[] result = new byte[count];
			Buffer.BlockCopy(data, at, result, 0, count);
			at += count;
			return result;
		}

		public string ProcedureName()
		{
			int length = UShort();
			if (length == 0xFFFF)
			{
				int id = UShort();
				return id < ProcedureIds.Length ? ProcedureIds[id] : "sp_" + id;
			}
			string name = Encoding.Unicode.GetString(data, at, length * 2);
			at += length * 2;
			return name;
		}

		public RpcParameter Parameter()
		{
			var parameter = new RpcParameter();
			int nameLength = Byte();
			parameter.Name = Encoding.Unicode.GetString(data, at, nameLength * 2);
			at += nameLength * 2;
			parameter.Output = (Byte() & 0x01) != 0;
			byte type = Byte();
			switch (type)
			{
				case 0x26: // INTN
				{
					int max = Byte();
					parameter.Type = new SqlColumn(parameter.Name, max == 8 ? "bigint" : max == 2 ? "smallint" : max == 1 ? "tinyint" : "int");
					int length = Byte();
					parameter.Value = length == 0 ? null : length == 1 ? data[at] : length == 2 ? BitConverter.ToInt16(data, at) : length == 4 ? BitConverter.ToInt32(data, at) : (object)BitConverter.ToInt64(data, at);
					at += length;
					break;
				}
				case 0x30: parameter.Type = new SqlColumn(parameter.Name, "tinyint"); parameter.Value = Byte(); break;
				case 0x34: parameter.Type = new SqlColumn(parameter.Name, "smallint"); parameter.Value = (short)UShort(); break;
				case 0x38: parameter.Type = new SqlColumn(parameter.Name, "int"); parameter.Value = Int(); break;
				case 0x7F: parameter.Type = new SqlColumn(parameter.Name, "bigint"); parameter.Value = Long(); break;
				case 0x32: parameter.Type = new SqlColumn(parameter.Name, "bit"); parameter.Value = Byte() != 0; break;
				case 0x3E: parameter.Type = new SqlColumn(parameter.Name, "float"); parameter.Value = BitConverter.ToDouble(Take(8), 0); break;
				case 0x3B: parameter.Type = new SqlColumn(parameter.Name, "real"); parameter.Value = (double)BitConverter.ToSingle(Take(4), 0); break;
				case 0x3D: parameter.Type = new SqlColumn(parameter.Name, "datetime"); parameter.Value = DateTimeValue(8); break;
				case 0x3A: parameter.Type = new SqlColumn(parameter.Name, "datetime"); parameter.Value = DateTimeValue(4); break;
				case 0x3C: parameter.Type = new SqlColumn(parameter.Name, "money"); parameter.Value = MoneyValue(8); break;
				case 0x7A: parameter.Type = new SqlColumn(parameter.Name, "money"); parameter.Value = MoneyValue(4); break;
				case 0x1F: parameter.Type = new SqlColumn(parameter.Name, "int"); break;
				case 0x68: // BITN
				{
					Byte();
					parameter.Type = new SqlColumn(parameter.Name, "bit");
					int length = Byte();
					parameter.Value = length == 0 ? null : (object)(Byte() != 0);
					break;
				}
				case 0x6D: // FLTN
				{
					int max = Byte();
					parameter.Type = new SqlColumn(parameter.Name, max == 4 ? "real" : "float");
					int length = Byte();
					parameter.Value = length == 0 ? null : length == 4 ? (object)(double)BitConverter.ToSingle(Take(4), 0) : BitConverter.ToDouble(Take(8), 0);
					break;
				}
				case 0x6E: // MONEYN
				{
					Byte();
					parameter.Type = new SqlColumn(parameter.Name, "money");
					int length = Byte();
					parameter.Value = length == 0 ? null : (object)MoneyValue(length);
					break;
				}
				case 0x6F: // DATETIMN
				{
					Byte();
					parameter.Type = new SqlColumn(parameter.Name, "datetime");
					int length = Byte();
					parameter.Value = length == 0 ? null : (object)DateTimeValue(length);
					break;
				}
				case 0x24: // GUID
				{
					Byte();
					parameter.Type = new SqlColumn(parameter.Name, "uniqueidentifier");
					int length = Byte();
					parameter.Value = length == 0 ? null : (object)new Guid(Take(16));
					break;
				}
				case 0x6A:
				case 0x6C: // DECIMALN, NUMERICN
				{
					Byte();
					byte precision = Byte();
					byte scale = Byte();
					parameter.Type = new SqlColumn(parameter.Name, "numeric") { Precision = precision, Scale = scale };
					int length = Byte();
					if (length > 0)
					{
						bool positive = Byte() == 1;
						byte[] magnitude = new byte[16];
						Buffer.BlockCopy(data, at, magnitude, 0, length - 1);
						at += length - 1;
						var value = new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), !positive, scale);
						parameter.Value = value;
					}
					break;
				}
				case 0x28: // DATE
				{
					parameter.Type = new SqlColumn(parameter.Name, "datetime");
					int length = Byte();
					if (length == 3)
						parameter.Value = new DateTime(1, 1, 1).AddDays(data[at] | (data[at + 1] << 8) | (data[at + 2] << 16));
					at += length;
					break;
				}
				case 0x29:
				case 0x2A:
				case 0x2B: // TIME, DATETIME2, DATETIMEOFFSET
				{
					int scale = Byte();
					parameter.Type = new SqlColumn(parameter.Name, "datetime");
					int length = Byte();
					if (length > 0)
					{
						int timeLength = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
						long units = 0;
						for (int i = 0; i < timeLength; i++)
							units |= (long)data[at + i] << (8 * i);
						long ticks = units;
						for (int i = scale; i < 7; i++)
							ticks *= 10;
						DateTime date = new DateTime(1, 1, 1);
						if (type != 0x29)
							date = date.AddDays(data[at + timeLength] | (data[at + timeLength + 1] << 8) | (data[at + timeLength + 2] << 16));
						parameter.Value = date.AddTicks(ticks);
					}
					at += length;
					break;
				}
				case 0xE7:
				case 0xA7:
				case 0xEF:
				case 0xAF: // NVARCHAR, VARCHAR, NCHAR, CHAR
				{
					int max = UShort();
					at += 5;
					bool unicode = type == 0xE7 || type == 0xEF;
					parameter.Type = new SqlColumn(parameter.Name, "nvarchar", max == 0xFFFF ? -1 : unicode ? max / 2 : max);
					byte[] bytes = max == 0xFFFF ? Plp() : Short();
					parameter.Value = bytes == null ? null : unicode ? Encoding.Unicode.GetString(bytes) : Encoding.GetEncoding(1252).GetString(bytes);
					break;
				}
				case 0xA5:
				case 0xAD: // VARBINARY, BINARY
				{
					int max = UShort();
					parameter.Type = new SqlColumn(parameter.Name, "varbinary", max == 0xFFFF ? -1 : max);
					parameter.Value = max == 0xFFFF ? Plp() : Short();
					break;
				}
				case 0x63:
				case 0x23:
				case 0x22: // NTEXT, TEXT, IMAGE
				{
					Int();
					if (type != 0x22)
						at += 5;
					int length = Int();
					byte[] bytes = length == -1 ? null : Take(length);
					parameter.Type = new SqlColumn(parameter.Name, type == 0x22 ? "varbinary" : "nvarchar", -1);
					parameter.Value = bytes == null || type == 0x22 ? (object)bytes : type == 0x63 ? Encoding.Unicode.GetString(bytes) : Encoding.GetEncoding(1252).GetString(bytes);
					break;
				}
				case 0xF1: // XML
				{
					if (Byte() != 0)
					{
						at += Byte() * 2;
						at += UShort() * 2;
						at += UShort() * 2;
					}
					parameter.Type = new SqlColumn(parameter.Name, "nvarchar", -1);
					byte[] bytes = Plp();
					parameter.Value = bytes == null ? null : Encoding.Unicode.GetString(bytes);
					break;
				}
				default:
					throw new NotSupportedException("RPC parameter type 0x" + type.ToString("X2"));
			}
			return parameter;
		}

		private byte[] Short()
		{
			int length = UShort();
			return length == 0xFFFF ? null : Take(length);
		}

		private byte[] Plp()
		{
			long total = Long();
			if (total == -1)
				return null;
			var result = new System.IO.MemoryStream();
			while (true)
			{
				int chunk = Int();
				if (chunk == 0)
					break;
				result.Write(data, at, chunk);
				at += chunk;
			}
			return result.ToArray();
		}

		private DateTime DateTimeValue(int length)
		{
			var baseDate = new DateTime(1900, 1, 1);
			if (length == 4)
			{
				int days = UShort();
				int minutes = UShort();
				return baseDate.AddDays(days).AddMinutes(minutes);
			}
			int day = Int();
			uint ticks = (uint)Int();
			return baseDate.AddDays(day).AddMilliseconds(Math.Round(ticks / 0.3));
		}

		private decimal MoneyValue(int length)
		{
			long units = length == 4 ? Int() : ((long)Int() << 32) | (uint)Int();
			return units / 10000m;
		}
	}
}

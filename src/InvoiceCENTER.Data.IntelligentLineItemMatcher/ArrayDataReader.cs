using System;
using System.Data;
using System.Linq;
using System.Reflection;

namespace InvoiceCENTER.Data.IntelligentLineItemMatcher
{
	/// <summary>
	/// Reads an array of objects as records: one column per public instance property of T, in
	/// declaration order, the property's value as the cell.
	/// </summary>
	internal sealed class ArrayDataReader<T> : IDataReader
	{
		private readonly T[] items;
		private readonly PropertyInfo[] properties;
		private int index = -1;
		private bool closed;

		public ArrayDataReader(T[] items)
		{
			this.items = items;
			properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToArray();
		}

		public DataTable GetSchemaTable()
		{
			DataTable schema = new DataTable("SchemaTable");
			schema.Columns.Add("ColumnName", typeof(string));
			schema.Columns.Add("ColumnOrdinal", typeof(int));
			schema.Columns.Add("DataType", typeof(Type));
			for (int i = 0; i < properties.Length; i++)
				schema.Rows.Add(properties[i].Name, i, properties[i].PropertyType);
			return schema;
		}

		public bool Read()
		{
			if (closed || index + 1 >= items.Length)
				return false;
			index++;
			return true;
		}

		public int FieldCount { get { return properties.Length; } }
		public object this[int i] { get { return GetValue(i); } }
		public object this[string name] { get { return GetValue(GetOrdinal(name)); } }
		public string GetName(int i) { return properties[i].Name; }
		public int GetOrdinal(string name) { return Array.FindIndex(properties, p => p.Name == name); }
		public Type GetFieldType(int i) { return properties[i].PropertyType; }
		public string GetDataTypeName(int i) { return properties[i].PropertyType.Name; }

		public object GetValue(int i)
		{
			return properties[i].GetValue(items[index], null) ?? DBNull.Value;
		}

		public int GetValues(object[] values)
		{
			int count = Math.Min(values.Length, properties.Length);
			for (int i = 0; i < count; i++)
				values[i] = GetValue(i);
			return count;
		}

		public bool IsDBNull(int i) { return GetValue(i) == DBNull.Value; }
		public string GetString(int i) { return (string)GetValue(i); }
		public int GetInt32(int i) { return (int)GetValue(i); }
		public bool GetBoolean(int i) { return (bool)GetValue(i); }
		public byte GetByte(int i) { return (byte)GetValue(i); }
		public char GetChar(int i) { return (char)GetValue(i); }
		public DateTime GetDateTime(int i) { return (DateTime)GetValue(i); }
		public decimal GetDecimal(int i) { return (decimal)GetValue(i); }
		public double GetDouble(int i) { return (double)GetValue(i); }
		public float GetFloat(int i) { return (float)GetValue(i); }
		public Guid GetGuid(int i) { return (Guid)GetValue(i); }
		public short GetInt16(int i) { return (short)GetValue(i); }
		public long GetInt64(int i) { return (long)GetValue(i); }
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
		public IDataReader GetData(int i) { throw new NotSupportedException(); }

		public int Depth { get { return 0; } }
		public bool IsClosed { get { return closed; } }
		public int RecordsAffected { get { return -1; } }
		public bool NextResult() { return false; }
		public void Close() { closed = true; }
		public void Dispose() { Close(); }
	}
}

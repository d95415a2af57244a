using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AlraVia.Imaging.LLAPI.Base;
using System.IO;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// Content value encapsulating a resultset-style collection.
	/// </summary>
	[Serializable]
	public class LLRecArray : LLValue, IEnumerable<LLRecord>
	{
		/// <summary>
		/// Column names; every row must have exactly as many cells as there are columns.
		/// </summary>
		private readonly LLRecArrayColumns m_columns;

		private readonly List<IList<LLValue>> m_rows;

		/// <summary>
		/// Cached read-only views, rebuilt on next access after a Reset call.
		/// </summary>
		private ReadOnlyCollection<LLValue> m_readonlyColumns;

		private ReadOnlyCollection<ReadOnlyCollection<LLValue>> m_readonlyRows;

		/// <summary>
		/// Not-set singleton field.
		/// </summary>
		private static LLRecArray m_notSet;

		/// <summary>
		/// Identifies the LLRecArray type character.
		/// </summary>
		public const char TYPE_CHAR = 'V';

		/// <summary>
		/// Array opening character
		/// </summary>
		private const char RECARRAY_OPEN_CHAR = '{';

		/// <summary>
		/// Array closing character
		/// </summary>
		private const char RECARRAY_CLOSE_CHAR = '}';

		/// <summary>
		/// Used only for NotSet; columns and rows stay null, so most members throw on that
		/// instance.
		/// </summary>
		private LLRecArray(Object value)
			: base(value)
		{ }

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public LLRecArray()
			: base(new List<IList<LLValue>>())
		{
			m_columns = new LLRecArrayColumns();
			// m_rows is the same list as m_value, so the base sees row changes.
			m_rows = (List<IList<LLValue>>) m_value;
		}
		/// <summary>
		/// Column names defining the recarray. This collection is read-only.
		/// </summary>
		public ReadOnlyCollection<LLValue> Columns => m_readonlyColumns ?? (m_readonlyColumns = m_columns == null ? null : new ReadOnlyCollection<LLValue>(m_columns));
        /// <summary>
        /// Rows of the recarray. This collection is read-only.
        /// </summary>
        public ReadOnlyCollection<ReadOnlyCollection<LLValue>> Rows => m_readonlyRows ?? (m_readonlyRows = m_rows == null ? null : new ReadOnlyCollection<ReadOnlyCollection<LLValue>>(m_rows.Select(row => new ReadOnlyCollection<LLValue>(row)).ToList()));
        /// <summary>
        /// Number of rows.
        /// </summary>
        public int RowCount => m_rows.Count;
        /// <summary>
		/// Append a new column named <paramref name="columnName"/>.
		/// If <param name="defaultValue"></param> is supplied update all existing rows using <param name="defaultValue"></param>.
		/// Use this if you specifically wish to add a new column and fill in values.
		/// </summary>
		/// <remarks>LAPI Servers will typically not validate inserted columns sort it to the bottom of the list.</remarks>
		/// <param name="columnName"></param>
		/// <param name="defaultValue">Optional value to Add to each exiting <see cref="Rows"/> at <paramref name="columnName"/> position.</param>
		public void AddColumn(LLString columnName, LLValue defaultValue = null)
		{
			if (columnName == null)
				throw new ArgumentNullException("columnName");
			
			// Each row gets the default (null if omitted) so cell counts stay equal to the column
			// count.
			m_columns.Add(columnName);
			foreach (IList<LLValue> row in m_rows)
				row.Add(defaultValue);
			
			ResetFieldCache();
		}
		/// <summary>
		/// Append a new column named <paramref name="columnName"/>.
		/// If <param name="defaultValue"></param> is supplied update all existing rows using <param name="defaultValue"></param>.
		/// Use this if you specifically wish to add a new column and fill in values.
		/// </summary>
		/// <remarks>LAPI Servers will typically not validate inserted columns sort it to the bottom of the list.</remarks>
		/// <param name="columnName"></param>
		/// <param name="defaultValue">Optional assoc value to Add to each Rows at <paramref name="columnName"/> position.</param>
		public void AddColumn(string columnName, LLValue defaultValue=null)
		{
			AddColumn(new LLString(columnName), defaultValue);
		}
		/// <summary>
		/// Insert a new column named <paramref name="columnName"/> at index <paramref name="index"/>.
		/// If <paramref name="defaultValue"/> is supplied update all existing rows at <paramref name="index"/> using paramref name="defaultValue"></paramref>.
		/// Use this if you specifically wish to add a new column and fill in values.
		/// </summary>
		/// <remarks>LAPI Servers will typically not validate inserted columns and it will appear as the first column</remarks>
		/// <param name="index"></param>
		/// <param name="columnName"></param>
		/// <param name="defaultValue">Optional value to Add to each exiting <see cref="Rows"/> at <paramref name="columnName">paramref name="columnName"</paramref></param> position.
		public void InsertColumn(int index, LLString columnName, LLValue defaultValue = null)
		{
			if (columnName == null)
				throw new ArgumentNullException("columnName");
			
			// The same index is used for every row to keep cells aligned with their column.
			m_columns.Insert(index, columnName);
			foreach (IList<LLValue> row in m_rows)
				row.Insert(index, defaultValue);

			ResetFieldCache();
		}

		/// <summary>
		/// Insert a new column named <paramref name="columnName"/> at index <paramref name="index"/>.
		/// If <paramref name="defaultValue"/> is supplied update all existing rows at <paramref name="index"/> using paramref name="defaultValue"></paramref>.
		/// Use this if you specifically wish to add a new column and fill in values.
		/// </summary>
		/// <remarks>LAPI Servers will typically not validate inserted columns and it will appear as the first column</remarks>
		/// <param name="index"></param>
		/// <param name="columnName"></param>
		/// <param name="defaultValue">Optional assoc value to Add to each exiting <see cref="Rows"/> at <paramref name="index">paramref name="index"</paramref></param> position.
		public void InsertColumn(int index, string columnName, LLValue defaultValue=null)
		{
			InsertColumn(index, new LLString(columnName), defaultValue);
		}

		/// <summary>
		/// Rename the column at position <paramref name="columnIndex"/> to <paramref name="columnName"/>.
		/// </summary>
		/// <remarks>LAPI Server will typically update the server side typed recarray if used within the same API session.</remarks>
		/// <param name="columnIndex"></param>
		/// <param name="columnName"></param>
		public void RenameColumn(int columnIndex, string columnName)
		{
			RenameColumn(columnIndex, new LLString(columnName));
		}

		/// <summary>
		/// Rename the column at position <paramref name="columnIndex"/> to <paramref name="columnName"/>.
		/// </summary>
		/// <remarks>LAPI Server will typically update the server side typed recarray if used within the same API session.</remarks>
		/// <param name="columnIndex"></param>
		/// <param name="columnName"></param>
		public void RenameColumn(int columnIndex, LLString columnName)
		{
			if (columnName == null)
				throw new ArgumentNullException("columnName");
			// Renaming only changes the name, so the row cache is kept.
			m_columns[columnIndex] = columnName;
			ResetColumnCache();
		}
		/// <summary>
		/// Remove the column <paramref name="columnName"/>.
		/// </summary>
		/// <param name="columnName"></param>
		public void RemoveColumn(LLString columnName)
		{
			if (columnName == null)
				throw new ArgumentNullException("columnName");

			// A missing name gives -1, which makes the index-based removal throw.
			int idx = m_columns.IndexOf(columnName);
			RemoveColumn(idx);
			// Repeats the reset already done by the index overload.
			ResetFieldCache();
		}
		/// <summary>
		/// Remove the column <paramref name="columnName"/>.
		/// </summary>
		/// <param name="columnName"></param>
		public void RemoveColumn(string columnName)
		{
			RemoveColumn(new LLString(columnName));
		}

		/// <summary>
		/// Remove the column at position <paramref name="index"/>.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveColumn(int index)
		{
			m_columns.RemoveAt(index);
			foreach(IList<LLValue> row in m_rows)
				row.RemoveAt(index);

			ResetFieldCache();
		}

		/// <summary>
		/// Remove all columns.
		/// </summary>
		public void RemoveAllColumns()
		{
			m_columns.Clear();
			foreach(IList<LLValue> row in m_rows)
				row.Clear();

			ResetFieldCache();
		}

		/// <summary>
		/// Add a new empty row.
		/// </summary>
		/// <returns></returns>
		public IList<LLValue> AddRow()
		{
			var row = CreateRow();
			m_rows.Add(row);
			ResetRowCache();
			return row;
		}

		/// <summary>
		/// Insert an empty row at index <paramref name="index"/>.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public IList<LLValue> InsertRow(int index)
		{
			var row = CreateRow();
			m_rows.Insert(index,row);
			ResetRowCache();
			return row;
		}

		private IList<LLValue> CreateRow()
		{
			int columnCount = m_columns.Count;
			// New rows are padded with null cells so their length equals the current column count.
			var list = new LLRecArrayList(columnCount);
			for (int i = 0; i<columnCount;i++)
				list.Add(null);
			return list;
		}

		/// <summary>
		/// Remove the row at position <paramref name="index"/>.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveRow(int index)
		{
			m_rows.RemoveAt(index);
			ResetRowCache();
		}
		/// <summary>
		/// Remove all rows.
		/// </summary>
		public void RemoveAllRows()
		{
			m_rows.Clear();
			ResetRowCache();
		}

		/// <summary>
		/// Get the Type of the first LLValue object in the row at the specified column.
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <returns><c>null</c> if the specified column contains only nulls.</returns>
		public Type GetColumnLLValueType(int columnIndex)
		{
			LLValue obj = GetFirstExistingColumnValue(columnIndex);
			return obj == null ? null : obj.GetType();
		}
		/// <summary>
		/// Same as <see cref="GetColumnLLValueType"/> except the call the ToObject first.
		/// Use this function to get the real Type in case you insert an arbitrary different <c>LLValue</c>
		/// e.g. a LLRecArray in another LLRecArray, the value 4 vs 4d equals the wrong value based on LLValue.GetType().
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <returns></returns>
		public Type GetColumnValueType(int columnIndex)
		{
			LLValue llValue = GetFirstExistingColumnValue(columnIndex);
			if (llValue != null)
			{
				var value = llValue.ToObject();
				return value == null ? null : value.GetType();
			}

			return null;
		}

		/// <summary>
		/// Return the value at the intersection of row <paramref name="row"/> and column <paramref name="columnName"/>.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="columnName"></param>
		/// <returns></returns>
		public LLValue GetValue(int row, string columnName)
		{
			// Name lookup compares LLString values; an unknown name gives -1 and the row index
			// access throws.
			return m_rows[row][m_columns.IndexOf(new LLString(columnName))];
		}
		/// <summary>
		/// Return the value at the intersection of row <paramref name="row"/> and column position <paramref name="col"/>.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="col"></param>
		/// <returns></returns>
		public LLValue GetValue(int row, int col)
		{
			return m_rows[row][col];
		}
		/// <summary>
		/// Set the value <paramref name="value"/> at the intersection of row position <paramref name="row"/> and column position <paramref name="col"/>.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="col"></param>
		/// <param name="value"></param>
		public void SetValue(int row, int col, LLValue value)
		{
			m_rows[row][col] = value;
			// Cell changes invalidate the cached row copies, which hold the old cell.
			ResetFieldCache();
		}

		/// <summary>
		/// Set the value <paramref name="value"/> at the intersection of row position <paramref name="row"/> and column position <paramref name="columnName"/>.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="columnName"></param>
		/// <param name="value"></param>
		public void SetValue(int row, string columnName, LLValue value)
		{
			m_rows[row][m_columns.IndexOf(new LLString(columnName))] = value;
			ResetFieldCache();
		}

		protected virtual LLValue GetFirstExistingColumnValue(int columnIndex)
		{
			// Returns null when there are no rows or every cell in the column is null.
			return m_rows
				.Select(row => row[columnIndex])
				.FirstOrDefault(item => item != null);
		}

		protected virtual void ResetFieldCache()
		{
			ResetColumnCache();
			ResetRowCache();
		}

		protected virtual void ResetColumnCache()
		{
			m_readonlyColumns = null;
		}

		protected virtual void ResetRowCache()
		{
			m_readonlyRows = null;
		}

		/// <summary>
		/// Converts this to a sequence of <see cref="LLRecord"/> which themselves can be converted <see cref="LLRecord.ToObject"/>
        /// to an anonomous object.
		/// </summary>
		/// <returns>null if the LLRecArray value is not set</returns>
		public override Object ToObject()
		{
			if (m_value == null)
				return null;
			// Enumerated lazily; each record reads this instance, so later edits show up in
			// unenumerated rows.
			return m_rows.Select((t, i) => new LLRecord(new LLRecordDictionary(this, i)).ToObject());
		}

		/// <summary>
		/// A LLRecArray class instance that is flagged as not set.
		/// Useful when working with typed array values.
		/// </summary>
		public static LLRecArray NotSet
		{
			get
			{
				return m_notSet ?? (m_notSet = new LLRecArray(null));
			}
		}
		
		protected override void SerializeValue(TextWriter writer, SerializationParameters serializationParameters)
		{
			SerializeHeader(writer);
			m_columns.Serialize(writer, serializationParameters);
			// Each row is cast to LLRecArrayList; rows from CreateRow and Deserialize always are.
			foreach (LLRecArrayList row in m_rows)
				row.Serialize(writer, serializationParameters);
			
			writer.Write(RECARRAY_CLOSE_CHAR);
		}

		public override void Deserialize(PeekableBinaryReader streamReader,DeserializationParameters deserializationParameters)
		{
			// Find RECARRAY_OPEN_CHAR
			DeserializeHeader(streamReader, deserializationParameters);

			m_columns.Deserialize(streamReader, deserializationParameters);

			// Rows are read until '}', so an empty recarray has only the column list.
			while (streamReader.PeekChar() != RECARRAY_CLOSE_CHAR)
			{
				var list = new LLRecArrayList();
				list.Deserialize(streamReader,deserializationParameters);
				m_rows.Add(list);
			}			
			// Consumes the closing '}'.
			streamReader.ReadChar();
		}

		protected virtual void SerializeHeader(TextWriter writer)
		{
			writer.Write(TYPE_CHAR);
			writer.Write(RECARRAY_OPEN_CHAR);
		}

		protected virtual void DeserializeHeader(PeekableBinaryReader streamReader, DeserializationParameters deserializationParameters)
		{
			// Skips the 'V' type char and the opening '{' without checking them.
			streamReader.ReadChar();
			streamReader.ReadChar();
		}

		public IEnumerator<LLRecord> GetEnumerator()
		{
			return m_rows.Select((t, i) => new LLRecord(new LLRecordDictionary(this, i))).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

namespace DrabeTix.SnapMatch.Engine
{
  /// <summary>
  /// Reads a text file of records, one a line, as a data reader: the first line names the
  /// columns, the cells are parted by the separator, and a cell may be enclosed in the text
  /// delimiter (which stands twice for itself inside it).
  /// </summary>
  public class FileDataReader : IDataReader
  {
    /// <summary>
    /// The characters that may enclose a cell.
    /// </summary>
    public enum TextDelimiters
    {
      None,
      DoubleQuote,
      SingleQuote
    }

    private StreamReader reader;
    private readonly string separator;
    private readonly char delimiter;
    private readonly string[] columnNames;
    private string[] values = new string[0];
    private readonly long estimatedRecordCount;

    public FileDataReader(string fileName, int codePage)
      : this(fileName, codePage, "\t", TextDelimiters.None)
    {
    }

    public FileDataReader(string fileName, int codePage, string separator, TextDelimiters textDelimiter)
    {
      if (string.IsNullOrEmpty(separator))
        throw new ArgumentException("The separator must not be empty", "separator");
      this.separator = separator;
      delimiter = textDelimiter == TextDelimiters.DoubleQuote ? '"' : textDelimiter == TextDelimiters.SingleQuote ? '\'' : '\0';
      reader = new StreamReader(fileName, Encoding.GetEncoding(codePage), true);
      string header = reader.ReadLine();
      if (header == null)
        throw new SnapMatchException(string.Format(CultureInfo.InvariantCulture, "File {0} holds no column names", fileName));
      columnNames = Split(header);
      // every line is taken to be as long as the header line
      estimatedRecordCount = new FileInfo(fileName).Length / (header.Length + 2) - 1;
    }

    /// <summary>
    /// The number of records the file holds, estimated from its length.
    /// </summary>
    public long EstimatedRecordCount
    {
      get { return estimatedRecordCount; }
    }

    private string[] Split(string line)
    {
      List<string> cells = new List<string>();
      StringBuilder cell = new StringBuilder();
      bool enclosed = false;
      for (int i = 0; i < line.Length; i++)
      {
        if (delimiter != '\0' && line[i] == delimiter)
        {
          if (enclosed && i + 1 < line.Length && line[i + 1] == delimiter)
          {
            cell.Append(delimiter);
            i++;
          }
          else
          {
            enclosed = !enclosed;
          }
        }
        else if (!enclosed && string.CompareOrdinal(line, i, separator, 0, separator.Length) == 0)
        {
          cells.Add(cell.ToString());
          cell.Length = 0;
          i += separator.Length - 1;
        }
        else
        {
          cell.Append(line[i]);
        }
      }
      cells.Add(cell.ToString());
      return cells.ToArray();
    }

    #region IDataReader

    public bool Read()
    {
      string line = reader.ReadLine();
      // empty lines carry no record
      while (line != null && line.Length == 0)
        line = reader.ReadLine();
      if (line == null)
        return false;
      values = Split(line);
      return true;
    }

    public DataTable GetSchemaTable()
    {
      DataTable schema = new DataTable("SchemaTable");
      schema.Columns.Add("ColumnName", typeof(string));
      schema.Columns.Add("ColumnOrdinal", typeof(int));
      schema.Columns.Add("DataType", typeof(Type));
      for (int i = 0; i < columnNames.Length; i++)
        schema.Rows.Add(columnNames[i], i, typeof(string));
      return schema;
    }

    /// <summary>
    /// Copies the cells of the record; a line with fewer cells than columns gives fewer values.
    /// </summary>
    public int GetValues(object[] values)
    {
      int count = Math.Min(values.Length, Math.Min(this.values.Length, columnNames.Length));
      Array.Copy(this.values, values, count);
      return count;
    }

    public void Close()
    {
      if (reader != null)
      {
        reader.Close();
        reader = null;
      }
    }

    public void Dispose()
    {
      Close();
    }

    public bool NextResult() { return false; }
    public int Depth { get { return 0; } }
    public bool IsClosed { get { return reader == null; } }
    public int RecordsAffected { get { return -1; } }
    public int FieldCount { get { return columnNames.Length; } }
    public object this[int i] { get { return GetValue(i); } }
    public object this[string name] { get { return GetValue(GetOrdinal(name)); } }
    public string GetName(int i) { return columnNames[i]; }
    public int GetOrdinal(string name) { return Array.IndexOf(columnNames, name); }
    public string GetDataTypeName(int i) { return "String"; }
    public Type GetFieldType(int i) { return typeof(string); }
    public object GetValue(int i) { return i < values.Length ? values[i] : (object)DBNull.Value; }
    public string GetString(int i) { return (string)GetValue(i); }
    public bool IsDBNull(int i) { return i >= values.Length; }
    public bool GetBoolean(int i) { return Convert.ToBoolean(GetValue(i), CultureInfo.InvariantCulture); }
    public byte GetByte(int i) { return Convert.ToByte(GetValue(i), CultureInfo.InvariantCulture); }
    public char GetChar(int i) { return Convert.ToChar(GetValue(i), CultureInfo.InvariantCulture); }
    public DateTime GetDateTime(int i) { return Convert.ToDateTime(GetValue(i), CultureInfo.InvariantCulture); }
    public decimal GetDecimal(int i) { return Convert.ToDecimal(GetValue(i), CultureInfo.InvariantCulture); }
    public double GetDouble(int i) { return Convert.ToDouble(GetValue(i), CultureInfo.InvariantCulture); }
    public float GetFloat(int i) { return Convert.ToSingle(GetValue(i), CultureInfo.InvariantCulture); }
    public Guid GetGuid(int i) { return new Guid(GetString(i)); }
    public short GetInt16(int i) { return Convert.ToInt16(GetValue(i), CultureInfo.InvariantCulture); }
    public int GetInt32(int i) { return Convert.ToInt32(GetValue(i), CultureInfo.InvariantCulture); }
    public long GetInt64(int i) { return Convert.ToInt64(GetValue(i), CultureInfo.InvariantCulture); }
    public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
    public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
    public IDataReader GetData(int i) { throw new NotSupportedException(); }

    #endregion
  }
}

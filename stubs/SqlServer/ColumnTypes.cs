// Stand-in for Microsoft SQL Server: SQL Server type names (as declared in the stored tables, variables and
// CASTs) to result column types, and the type of an expression column told from its values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SqlServer
{
	public static class ColumnTypes
	{
		/// <summary>A declared type such as "nvarchar(50)", "numeric(18,2)", "int"; null for none this server knows.</summary>
		public static SqlColumn Parse(string declared, string name)
		{
			if (string.IsNullOrWhiteSpace(declared))
				return null;
			string text = declared.Trim().ToLowerInvariant();
			int open = text.IndexOf('(');
			string baseName = (open < 0 ? text : text.Substring(0, open)).Trim();
			int[] arguments = open < 0 ? new int[0] : text.Substring(open + 1).TrimEnd(')', ' ').Split(',')
				.Select(a => a.Trim() == "max" ? -1 : int.TryParse(a.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0).ToArray();
			int length = arguments.Length > 0 ? arguments[0] : 0;
			switch (baseName)
			{
				case "int":
				case "integer":
					return new SqlColumn(name, "int");
				case "bigint":
				case "smallint":
				case "tinyint":
				case "bit":
				case "real":
				case "money":
				case "uniqueidentifier":
				case "datetime":
					return new SqlColumn(name, baseName);
				case "smallmoney":
					return new SqlColumn(name, "money");
				case "float":
				case "double":
				case "double precision":
					return new SqlColumn(name, "float");
				case "decimal":
				case "numeric":
				case "dec":
					return new SqlColumn(name, "numeric") { Precision = (byte)(length > 0 ? length : 18), Scale = (byte)(arguments.Length > 1 ? arguments[1] : 0) };
				case "smalldatetime":
				case "date":
				case "datetime2":
				case "time":
				case "datetimeoffset":
					return new SqlColumn(name, "datetime");
				case "char":
				case "nchar":
				case "varchar":
				case "nvarchar":
					return new SqlColumn(name, "nvarchar", length == 0 ? (baseName.EndsWith("char") && !baseName.Contains("var") ? 1 : 4000) : length);
				case "sysname":
					return new SqlColumn(name, "nvarchar", 128);
				case "text":
				case "ntext":
				case "xml":
					return new SqlColumn(name, "nvarchar", -1);
				case "binary":
				case "varbinary":
					return new SqlColumn(name, "varbinary", length == 0 ? 8000 : length);
				case "image":
				case "blob":
					return new SqlColumn(name, "varbinary", -1);
				case "timestamp":
				case "rowversion":
					return new SqlColumn(name, "varbinary", 8);
				default:
					return null;
			}
		}

		/// <summary>The type that starts at tokens[start] ("nvarchar ( 50 )", "[int]", "numeric(18, 2)").</summary>
		public static SqlColumn FromTokens(List<Token> tokens, int start, string name)
		{
			if (start >= tokens.Count)
				return new SqlColumn(name, "int");
			string text = tokens[start].Value;
			if (start + 1 < tokens.Count && tokens[start + 1].IsSymbol("("))
			{
				int close = TSql.Closing(tokens, start + 1);
				text += "(" + string.Join("", tokens.Skip(start + 2).Take(close - start - 2).Select(t => t.Value)) + ")";
			}
			return Parse(text, name) ?? new SqlColumn(name, "nvarchar", 4000);
		}

		/// <summary>The text of a type as this server stores it in a table (max as -1).</summary>
		public static string Declaration(List<Token> tokens, int start, out int next)
		{
			string text = tokens[start].Value;
			next = start + 1;
			if (next < tokens.Count && tokens[next].IsSymbol("("))
			{
				int close = TSql.Closing(tokens, next);
				text += "(" + string.Join(",", TSql.SplitCommas(tokens, next + 1, close).Select(part => part.Count == 1 && part[0].Is("MAX") ? "-1" : string.Join("", part.Select(t => t.Value)))) + ")";
				next = close + 1;
			}
			return text;
		}

		/// <summary>Compared as SQL Server compares it: without regard to case (text, and GUIDs kept as text).</summary>
		public static bool IsText(string declared)
		{
			SqlColumn type = Parse(declared, null);
			return type != null && (type.Type == "nvarchar" || type.Type == "uniqueidentifier");
		}

		/// <summary>
		/// A result column: the hint told from the expression first (COUNT, @@IDENTITY, CAST), then the column's
		/// declared type, then the values.
		/// </summary>
		/// <summary>A hint that the values tell the type, dates in the form this server keeps them included.</summary>
		public const string SameAsValues = "?";

		private static readonly System.Text.RegularExpressions.Regex StoredDate = new System.Text.RegularExpressions.Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3}$");

		public static SqlColumn ForResult(string name, string declared, SqlColumn hint, IEnumerable<object> values)
		{
			if (hint != null && hint.Type == SameAsValues)
			{
				List<object> given = values.Where(v => v != null && !(v is DBNull)).ToList();
				if (given.Count > 0 && given.All(v => v is string text && StoredDate.IsMatch(text)))
					return new SqlColumn(name, "datetime");
				hint = null;
			}
			if (hint != null)
				return Named(hint, name);
			bool generic = declared == null || new[] { "", "TEXT", "REAL", "BLOB", "NUMERIC", "NULL", "INTEGER", "OBJECT" }.Contains(declared.ToUpperInvariant());
			SqlColumn type = generic && declared != "INTEGER" ? null : Parse(declared, name);
			List<object> present = values.Where(v => v != null && !(v is DBNull)).ToList();
			if (type != null && !(declared == "INTEGER" && present.Any(v => v is long l && (l > int.MaxValue || l < int.MinValue))))
			{
				if (type.Type == "nvarchar" && type.Length > 0 && present.Any(v => TdsWriter.Text(v).Length > type.Length))
					type.Length = -1;
				return type;
			}
			if (present.Count == 0)
				return new SqlColumn(name, declared == "TEXT" ? "nvarchar" : "int", declared == "TEXT" ? 1 : 0);
			object sample = present[0];
			if (present.All(v => v is long || v is int || v is short || v is byte))
				return new SqlColumn(name, present.All(v => System.Convert.ToInt64(v) >= int.MinValue && System.Convert.ToInt64(v) <= int.MaxValue) ? "int" : "bigint");
			if (present.All(v => v is double || v is float || v is long || v is int))
				return new SqlColumn(name, "float");
			if (sample is decimal)
				return new SqlColumn(name, "numeric") { Precision = 38, Scale = (byte)present.Max(v => (decimal.GetBits(System.Convert.ToDecimal(v))[3] >> 16) & 0xFF) };
			if (sample is DateTime)
				return new SqlColumn(name, "datetime");
			if (sample is bool)
				return new SqlColumn(name, "bit");
			if (sample is Guid)
				return new SqlColumn(name, "uniqueidentifier");
			if (sample is byte[])
				return new SqlColumn(name, "varbinary", -1);
			int longest = present.Max(v => TdsWriter.Text(v).Length);
			return new SqlColumn(name, "nvarchar", longest > 4000 ? -1 : Math.Max(1, longest));
		}

		/// <summary>A value in the .NET type that its column's TDS type is written from; SQL Server's conversion error when it does not fit.</summary>
		public static object Convert(SqlColumn column, object value)
		{
			if (value == null || value is DBNull)
				return null;
			CultureInfo invariant = CultureInfo.InvariantCulture;
			try
			{
				switch (column.Type)
				{
					case "int":
					case "bigint":
					case "smallint":
					case "tinyint":
						return value is string text ? (long)decimal.Parse(text, NumberStyles.Float, invariant) : value is bool flag ? (flag ? 1L : 0L) : System.Convert.ToInt64(value, invariant);
					case "bit":
						return value is string bit ? bit == "1" || bit.Equals("true", StringComparison.OrdinalIgnoreCase) : System.Convert.ToBoolean(value, invariant);
					case "float":
					case "real":
						return System.Convert.ToDouble(value, invariant);
					case "money":
					case "numeric":
						return value is string number ? decimal.Parse(number, NumberStyles.Float, invariant) : System.Convert.ToDecimal(value, invariant);
					case "datetime":
						return value is DateTime ? value : DateTime.Parse(System.Convert.ToString(value, invariant), invariant);
					case "uniqueidentifier":
						return value is Guid ? value : value is byte[] raw ? new Guid(raw) : new Guid(System.Convert.ToString(value, invariant));
					case "varbinary":
						return value as byte[] ?? (value is Guid guid ? guid.ToByteArray() : System.Text.Encoding.UTF8.GetBytes(TdsWriter.Text(value)));
					default:
						return TdsWriter.Text(value);
				}
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
			{
				throw new TSqlException(245, "Conversion failed when converting the value '" + TdsWriter.Text(value) + "' to data type " + column.Type + ".");
			}
		}

		private static SqlColumn Named(SqlColumn type, string name)
		{
			return new SqlColumn(name, type.Type, type.Length) { Precision = type.Precision, Scale = type.Scale };
		}
	}
}

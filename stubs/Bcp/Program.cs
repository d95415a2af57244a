// Stand-in for SQL Server's bulk copy program bcp.exe (not part of this suite):
//   bcp "<query>" queryout <data file> -U<login> -P<password> -S<server>[\<instance>] -f<format file> [-w]
//   bcp [<database>].[<schema>].[<table>] in <data file> -U... -P... -S... -f<format file> [-w]
//   bcp /v
// The XML format file's RECORD gives each field's terminator, its ROW each column's name and type; data is
// character data (Unicode with -w or NCharTerm fields), binary columns in hex, NULL an empty field and an
// empty string or binary value a single NUL character, as bcp writes them. Exit code 0, or 1 with the error on stdout.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Bcp
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length > 0 && (args[0] == "/v" || args[0] == "-v"))
			{
				Console.WriteLine("BCP - Bulk Copy Program stand-in");
				Console.WriteLine("Version: 15.0.0.0");
				return 0;
			}
			try
			{
				if (args.Length < 3)
					throw new ArgumentException("usage: bcp {\"query\" queryout | [db].[schema].[table] in} datafile -U -P -S -f [-w]");
				string user = null, password = null, server = null, formatFile = null;
				bool unicode = false;
				for (int i = 3; i < args.Length; i++)
				{
					string a = args[i];
					if (a.Length < 2 || (a[0] != '-' && a[0] != '/'))
						continue;
					string value = a.Substring(2);
					if (value.Length == 0 && i + 1 < args.Length && "USPf".IndexOf(a[1]) >= 0)
						value = args[++i];
					switch (a[1])
					{
						case 'U': user = value; break;
						case 'P': password = value; break;
						case 'S': server = value; break;
						case 'f': formatFile = LocalPath(value); break;
						case 'w': unicode = true; break;
					}
				}
				Format format = Format.Read(formatFile);
				Encoding encoding = unicode || format.Unicode ? Encoding.Unicode : Encoding.UTF8;
				string file = LocalPath(args[2]);
				int rows;
				if (string.Equals(args[1], "queryout", StringComparison.OrdinalIgnoreCase))
				{
					rows = QueryOut(ConnectionString(server, user, password, null), args[0], file, format, encoding);
				}
				else if (string.Equals(args[1], "in", StringComparison.OrdinalIgnoreCase))
				{
					Match name = Regex.Match(args[0], @"^\[?([^\].]+)\]?\.\[?([^\].]*)\]?\.\[?([^\].]+)\]?$");
					if (!name.Success)
						throw new ArgumentException("bcp in needs [database].[schema].[table]: " + args[0]);
					rows = In(ConnectionString(server, user, password, name.Groups[1].Value), name.Groups[3].Value, file, format, encoding);
				}
				else
				{
					throw new ArgumentException("unknown direction " + args[1]);
				}
				Console.WriteLine("Starting copy...");
				Console.WriteLine(rows + " rows copied.");
				return 0;
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error = " + ex.Message);
				return 1;
			}
		}

		private static string LocalPath(string path)
		{
			return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
		}

		private static string ConnectionString(string server, string user, string password, string database)
		{
			var builder = new SqlConnectionStringBuilder { DataSource = server ?? "(local)", Pooling = false };
			if (user != null)
			{
				builder.UserID = user;
				builder.Password = password ?? "";
			}
			else
			{
				builder.IntegratedSecurity = true;
			}
			if (database != null)
				builder.InitialCatalog = database;
			return builder.ConnectionString;
		}

		private static int QueryOut(string connectionString, string query, string file, Format format, Encoding encoding)
		{
			int rows = 0;
			using (var connection = new SqlConnection(connectionString))
			using (var command = new SqlCommand(query, connection))
			using (var output = new FileStream(file, FileMode.Create, FileAccess.Write))
			{
				connection.Open();
				using (SqlDataReader reader = command.ExecuteReader())
				{
					if (reader.FieldCount != format.Terminators.Count)
						throw new InvalidDataException(string.Format("the query has {0} columns, the format file {1} fields", reader.FieldCount, format.Terminators.Count));
					while (reader.Read())
					{
						for (int i = 0; i < reader.FieldCount; i++)
						{
							byte[] text = encoding.GetBytes(ToText(reader.GetValue(i)));
							output.Write(text, 0, text.Length);
							output.Write(format.Terminators[i], 0, format.Terminators[i].Length);
						}
						rows++;
					}
				}
			}
			return rows;
		}

		private static string ToText(object value)
		{
			if (value == null || value is DBNull)
				return "";
			if (value is string s)
				return s.Length == 0 ? "\0" : s;
			if (value is byte[] bytes)
				return bytes.Length == 0 ? "\0" : BitConverter.ToString(bytes).Replace("-", "");
			if (value is bool b)
				return b ? "1" : "0";
			if (value is DateTime d)
				return d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static int In(string connectionString, string table, string file, Format format, Encoding encoding)
		{
			byte[] data = File.ReadAllBytes(file);
			int step = encoding == Encoding.Unicode ? 2 : 1;
			var names = new List<string>();
			for (int i = 0; i < format.Columns.Count; i++)
				names.Add("[" + format.Columns[i].Name + "]");
			var parameters = new List<string>();
			for (int i = 0; i < format.Columns.Count; i++)
				parameters.Add("@p" + i);
			string insert = "INSERT INTO [" + table + "] (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", parameters) + ")";
			int rows = 0;
			using (var connection = new SqlConnection(connectionString))
			{
				connection.Open();
				using (SqlTransaction transaction = connection.BeginTransaction())
				{
					int position = 0;
					while (position < data.Length)
					{
						var fields = new string[format.Terminators.Count];
						for (int f = 0; f < fields.Length; f++)
						{
							byte[] terminator = format.Terminators[f];
							int end = Find(data, terminator, position, step);
							if (end < 0)
								throw new InvalidDataException(string.Format("row {0}: field {1} has no terminator", rows + 1, f + 1));
							fields[f] = encoding.GetString(data, position, end - position);
							position = end + terminator.Length;
						}
						using (var command = new SqlCommand(insert, connection, transaction))
						{
							for (int i = 0; i < format.Columns.Count; i++)
							{
								Column column = format.Columns[i];
								command.Parameters.Add(new SqlParameter("@p" + i, column.Type) { Value = FromText(fields[column.Source - 1], column.Type) });
							}
							command.ExecuteNonQuery();
						}
						rows++;
					}
					transaction.Commit();
				}
			}
			return rows;
		}

		private static int Find(byte[] data, byte[] terminator, int start, int step)
		{
			for (int at = start; at + terminator.Length <= data.Length; at += step)
			{
				int k = 0;
				while (k < terminator.Length && data[at + k] == terminator[k])
					k++;
				if (k == terminator.Length)
					return at;
			}
			return -1;
		}

		private static object FromText(string text, SqlDbType type)
		{
			if (text.Length == 0)
				return DBNull.Value;
			if (text == "\0")
				return type == SqlDbType.Image ? (object)new byte[0] : "";
			switch (type)
			{
				case SqlDbType.Int: return int.Parse(text, CultureInfo.InvariantCulture);
				case SqlDbType.SmallInt: return short.Parse(text, CultureInfo.InvariantCulture);
				case SqlDbType.BigInt: return long.Parse(text, CultureInfo.InvariantCulture);
				case SqlDbType.Bit: return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
				case SqlDbType.DateTime: return DateTime.Parse(text, CultureInfo.InvariantCulture);
				case SqlDbType.UniqueIdentifier: return new Guid(text);
				case SqlDbType.Image:
					var bytes = new byte[text.Length / 2];
					for (int i = 0; i < bytes.Length; i++)
						bytes[i] = byte.Parse(text.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
					return bytes;
				default: return text;
			}
		}

		private sealed class Column
		{
			public int Source;
			public string Name;
			public SqlDbType Type;
		}

		/// <summary>An XML format file: the record's field terminators (as bytes) and the row's columns.</summary>
		private sealed class Format
		{
			public readonly List<byte[]> Terminators = new List<byte[]>();
			public readonly List<Column> Columns = new List<Column>();
			public bool Unicode;

			public static Format Read(string file)
			{
				if (file == null)
					throw new ArgumentException("no format file (-f)");
				var format = new Format();
				var document = new XmlDocument();
				document.Load(file);
				const string xsi = "http://www.w3.org/2001/XMLSchema-instance";
				foreach (XmlElement field in document.GetElementsByTagName("FIELD"))
				{
					format.Unicode |= field.GetAttribute("type", xsi).StartsWith("NChar", StringComparison.Ordinal);
					string terminator = Regex.Replace(field.GetAttribute("TERMINATOR"), @"\\(.)", m =>
						m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value == "0" ? "\0" : m.Groups[1].Value);
					format.Terminators.Add(Encoding.GetEncoding(28591).GetBytes(terminator));
				}
				foreach (XmlElement column in document.GetElementsByTagName("COLUMN"))
				{
					format.Columns.Add(new Column
					{
						Source = int.Parse(column.GetAttribute("SOURCE"), CultureInfo.InvariantCulture),
						Name = column.GetAttribute("NAME"),
						Type = TypeOf(column.GetAttribute("type", xsi)),
					});
				}
				return format;
			}

			private static SqlDbType TypeOf(string type)
			{
				switch (type)
				{
					case "SQLINT": return SqlDbType.Int;
					case "SQLSMALLINT": return SqlDbType.SmallInt;
					case "SQLBIGINT": return SqlDbType.BigInt;
					case "SQLBIT": return SqlDbType.Bit;
					case "SQLDATETIME": return SqlDbType.DateTime;
					case "SQLUNIQUEID": return SqlDbType.UniqueIdentifier;
					case "SQLIMAGE": case "SQLVARYBIN": case "SQLBINARY": return SqlDbType.Image;
					default: return SqlDbType.NVarChar;
				}
			}
		}
	}
}

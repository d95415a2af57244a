using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;

namespace DalmeVia.Common
{
	/// <summary>
	/// Copies a table of the project database to a CSV file and back: a header line with the
	/// column names, then one line a row; every value but a database null is quoted.
	/// </summary>
	public static class DBImExport
	{
		public static void exportToCSVfile(SqlConnection connection, string tableName, string filePath)
		{
			using (SqlCommand command = new SqlCommand("SELECT * FROM " + QuoteName(tableName), connection))
			using (StreamWriter writer = new StreamWriter(filePath, false, Encoding.UTF8))
			{
				OpenConnection(connection);
				using (SqlDataReader reader = command.ExecuteReader())
				{
					string[] values = new string[reader.FieldCount];
					for (int i = 0; i < reader.FieldCount; i++)
					{
						values[i] = Quote(reader.GetName(i));
					}
					writer.WriteLine(string.Join(",", values));
					while (reader.Read())
					{
						for (int i = 0; i < reader.FieldCount; i++)
						{
							values[i] = reader.IsDBNull(i) ? "" : Quote(Convert.ToString(reader.GetValue(i), System.Globalization.CultureInfo.InvariantCulture));
						}
						writer.WriteLine(string.Join(",", values));
					}
				}
			}
		}

		/// <summary>
		/// Inserts every row of the file into the table, the values as parameters of the columns
		/// the header names; the id column, which the table numbers itself (an exported table
		/// carries it), is left out.
		/// </summary>
		public static void importFromCSV(DatabaseConnection databaseConnection, string tableName, string filePath)
		{
			List<List<string>> rows = ReadRows(File.ReadAllText(filePath, Encoding.UTF8));
			int id = rows[0].FindIndex(column => string.Equals(column, "ID", StringComparison.OrdinalIgnoreCase));
			if (id >= 0)
			{
				rows.ForEach(row => row.RemoveAt(id));
			}
			List<string> columns = rows[0];
			string[] names = new string[columns.Count];
			string[] parameters = new string[columns.Count];
			for (int i = 0; i < columns.Count; i++)
			{
				names[i] = QuoteName(columns[i]);
				parameters[i] = "@p" + i;
			}
			string sql = "INSERT INTO " + QuoteName(tableName) + " (" + string.Join(",", names) + ") VALUES (" + string.Join(",", parameters) + ")";
			SqlConnection connection = databaseConnection.SqlConnection;
			OpenConnection(connection);
			for (int row = 1; row < rows.Count; row++)
			{
				using (SqlCommand command = new SqlCommand(sql, connection))
				{
					for (int i = 0; i < columns.Count; i++)
					{
						command.Parameters.AddWithValue(parameters[i], (object)rows[row][i] ?? DBNull.Value);
					}
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Searches the current project's vendor table (its table named ..._Vendors) in the project
		/// database: a vendor matches when each filter row's column (EXTFIELD) is like its value
		/// (EXTVALUE, * for any text); at most maxHits vendors.
		/// </summary>
		public static DataTable SearchVendor(int maxHits, bool caseSensitive, ref DataTable filter)
		{
			string tableName = ProjectManager.Instance.CurrentProject.Project.Tables.First(t => t.Name.EndsWith(RDA_Names.vendorTableNameSuffix)).Name;
			List<string> conditions = new List<string>();
			using (SqlCommand command = new SqlCommand())
			{
				for (int i = 0; i < filter.Rows.Count; i++)
				{
					conditions.Add(QuoteName(filter.Rows[i]["EXTFIELD"].ToString()) + " LIKE @p" + i + (caseSensitive ? " COLLATE Latin1_General_CS_AS" : " COLLATE Latin1_General_CI_AS"));
					command.Parameters.AddWithValue("@p" + i, filter.Rows[i]["EXTVALUE"].ToString().Replace('*', '%'));
				}
				command.CommandText = "SELECT TOP (@maxHits) * FROM " + QuoteName(tableName) + (conditions.Count > 0 ? " WHERE " + string.Join(" AND ", conditions) : "");
				command.Parameters.AddWithValue("@maxHits", maxHits);
				command.Connection = ProjectManager.Instance.DatabaseConnection.SqlConnection;
				OpenConnection(command.Connection);
				DataTable vendors = new DataTable();
				using (SqlDataAdapter adapter = new SqlDataAdapter(command))
				{
					adapter.Fill(vendors);
				}
				return vendors;
			}
		}

		/// <summary>
		/// The project database's connection is shared: it is opened when closed and left open.
		/// </summary>
		internal static void OpenConnection(SqlConnection connection)
		{
			if (connection.State != ConnectionState.Open)
			{
				connection.Open();
			}
		}

		internal static string QuoteName(string name)
		{
			return "[" + name.Replace("]", "]]") + "]";
		}

		private static string Quote(string value)
		{
			return "\"" + value.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>
		/// Splits the text into rows of values; an unquoted empty value is null.
		/// </summary>
		private static List<List<string>> ReadRows(string text)
		{
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			StringBuilder value = new StringBuilder();
			bool quoted = false, inQuotes = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (inQuotes)
				{
					if (c != '"')
						value.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"')
						value.Append(text[++i]);
					else
						inQuotes = false;
				}
				else if (c == '"')
				{
					inQuotes = quoted = true;
				}
				else if (c == ',' || c == '\n')
				{
					row.Add(quoted ? value.ToString() : null);
					value.Clear();
					quoted = false;
					if (c == '\n')
					{
						rows.Add(row);
						row = new List<string>();
					}
				}
				else if (c != '\r')
				{
					value.Append(c);
				}
			}
			return rows;
		}
	}
}

// Stand-in for Microsoft SQL Server: stored procedures (kept as their CREATE text in each database's
// __procedures table) and the system procedures the suite calls: sp_executesql, sp_rename, sp_spaceused,
// sp_columns_managed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SqlServer
{
	public static class Procedures
	{
		/// <summary>An argument given as DEFAULT.</summary>
		public static readonly object Default = new object();

		private static string Table(Engine engine, string database)
		{
			string schema = engine.SchemaOf(database);
			return (schema == null ? "" : TSql.Quote(schema) + ".") + TSql.Quote(Engine.ProcedureTable);
		}

		public static void Store(Engine engine, string database, string name, string definition, bool replace)
		{
			string table = Table(engine, database);
			engine.Execute("CREATE TABLE IF NOT EXISTS " + table + " (name nvarchar(128) PRIMARY KEY COLLATE NOCASE, definition ntext)");
			if (!replace && Definition(engine, database ?? engine.Database, name) != null)
				throw new TSqlException(2714, "There is already an object named '" + name + "' in the database.");
			engine.Execute("INSERT OR REPLACE INTO " + table + " (name, definition) VALUES (@p0, @p1)", name, definition);
		}

		public static bool Delete(Engine engine, string database, string name)
		{
			if (Definition(engine, database ?? engine.Database, name) == null)
				return false;
			engine.Execute("DELETE FROM " + Table(engine, database) + " WHERE name = @p0", name);
			return true;
		}

		public static List<string> Names(Engine engine, string database)
		{
			if (!HasTable(engine, database))
				return new List<string>();
			return engine.Query(database, "SELECT name FROM " + TSql.Quote(Engine.ProcedureTable) + " ORDER BY name").Select(r => (string)r[0]).ToList();
		}

		private static bool HasTable(Engine engine, string database)
		{
			return engine.Query(database, "SELECT COUNT(*) FROM sqlite_master WHERE name = @p0", Engine.ProcedureTable).Select(r => Convert.ToInt64(r[0])).First() > 0;
		}

		public static string Definition(Engine engine, string database, string name)
		{
			if (!engine.Server.Exists(database) || !HasTable(engine, database))
				return null;
			return engine.Query(database, "SELECT definition FROM " + TSql.Quote(Engine.ProcedureTable) + " WHERE name = @p0 COLLATE NOCASE", name)
				.Select(r => (string)r[0]).FirstOrDefault();
		}

		/// <summary>Declares the procedure's parameters in scope with the arguments (by name or position, else the default); returns the body.</summary>
		public static List<Token> BindParameters(List<Token> tokens, string name, List<KeyValuePair<string, object>> arguments, Scope scope)
		{
			int at = 2;
			while (at < tokens.Count && (tokens[at].IsName || tokens[at].IsSymbol(".")))
				at++;
			int body = at;
			int depth = 0;
			for (; body < tokens.Count; body++)
			{
				if (tokens[body].IsSymbol("(")) depth++;
				if (tokens[body].IsSymbol(")")) depth--;
				if (depth == 0 && tokens[body].Is("AS"))
					break;
			}
			int start = at < tokens.Count && tokens[at].IsSymbol("(") ? at + 1 : at;
			int end = start != at ? TSql.Closing(tokens, at) : body;
			List<Token> header = tokens.GetRange(start, Math.Max(0, end - start));
			int end2 = header.FindIndex(t => t.Is("WITH"));
			if (end2 >= 0)
				header = header.Take(end2).ToList();
			List<List<Token>> parameters = TSql.SplitCommas(header, 0, header.Count).Where(p => p.Count > 0 && p[0].Kind == TokenKind.Variable).ToList();
			for (int i = 0; i < parameters.Count; i++)
			{
				List<Token> parameter = parameters[i];
				string parameterName = parameter[0].Value;
				int typeStart = parameter.Count > 1 && parameter[1].Is("AS") ? 2 : 1;
				scope.Types[parameterName] = ColumnTypes.FromTokens(parameter, typeStart, parameterName);
				object value = Default;
				var named = arguments.FirstOrDefault(a => string.Equals(a.Key, parameterName, StringComparison.OrdinalIgnoreCase));
				if (named.Key != null)
					value = named.Value;
				else if (i < arguments.Count && arguments[i].Key == null)
					value = arguments[i].Value;
				if (value == Default)
				{
					int equals = parameter.FindIndex(t => t.IsSymbol("="));
					if (equals < 0)
						throw new TSqlException(201, "Procedure or function '" + name + "' expects parameter '" + parameterName + "', which was not supplied.");
					Token literal = parameter[equals + 1];
					value = literal.Is("NULL") ? null : literal.Kind == TokenKind.Number ? (object)decimal.Parse(literal.Value, CultureInfo.InvariantCulture) : literal.Value;
				}
				scope.Values[parameterName] = value;
			}
			return tokens.Skip(body + 1).ToList();
		}

		/// <summary>Runs a system procedure; false when the name is none of them.</summary>
		public static bool RunSystem(Engine engine, string name, List<KeyValuePair<string, object>> arguments, Scope scope)
		{
			Func<int, string, string> argument = (index, parameter) =>
			{
				var named = arguments.FirstOrDefault(a => string.Equals(a.Key, parameter, StringComparison.OrdinalIgnoreCase));
				object value = named.Key != null ? named.Value : index < arguments.Count && arguments[index].Key == null ? arguments[index].Value : null;
				return value == null || value == Default || value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
			};
			switch (name.ToLowerInvariant())
			{
				case "sp_executesql":
				{
					var inner = new Scope { InProcedure = true };
					foreach (var pair in arguments.Skip(2))
						if (pair.Key != null)
							inner.Values[pair.Key] = pair.Value;
					engine.RunInScope(argument(0, "@stmt"), inner);
					return true;
				}
				case "sp_rename":
					Rename(engine, argument(0, "@objname"), argument(1, "@newname"), argument(2, "@objtype"));
					return true;
				case "sp_spaceused":
					SpaceUsed(engine, scope);
					return true;
				case "sp_columns_managed":
					ColumnsManaged(engine, argument(0, "@Catalog"), argument(1, "@Owner"), argument(2, "@Table"), argument(3, "@Column"), scope);
					return true;
				default:
					return false;
			}
		}

		private static void Rename(Engine engine, string objectName, string newName, string type)
		{
			List<string> parts = Engine.SplitName(objectName ?? "");
			bool column = string.Equals(type, "COLUMN", StringComparison.OrdinalIgnoreCase);
			string table = column ? parts[parts.Count - 2] : parts[parts.Count - 1];
			bool exists = engine.Query(null, "SELECT COUNT(*) FROM sqlite_master WHERE type IN ('table', 'view') AND name = @p0 COLLATE NOCASE", table).Select(r => Convert.ToInt64(r[0])).First() > 0;
			if (exists && column)
				exists = engine.Query(null, "PRAGMA table_info(" + TSql.Quote(table) + ")").Any(r => string.Equals((string)r[1], parts[parts.Count - 1], StringComparison.OrdinalIgnoreCase));
			if (!exists)
				throw new TSqlException(15248, "Either the parameter @objname is ambiguous or the claimed @objtype (" + type + ") is wrong.", 11);
			engine.Writer.Info(15477, 10, 1, "Caution: Changing any part of an object name could break scripts and stored procedures.");
			if (column)
				engine.Execute("ALTER TABLE " + TSql.Quote(table) + " RENAME COLUMN " + TSql.Quote(parts[parts.Count - 1]) + " TO " + TSql.Quote(newName));
			else
				engine.Execute("ALTER TABLE " + TSql.Quote(table) + " RENAME TO " + TSql.Quote(newName));
		}

		private static string Kilobytes(long bytes) => (bytes / 1024).ToString(CultureInfo.InvariantCulture) + " KB";

		private static void SpaceUsed(Engine engine, Scope scope)
		{
			long pageSize = Convert.ToInt64(engine.Query(null, "PRAGMA page_size")[0][0]);
			long pages = Convert.ToInt64(engine.Query(null, "PRAGMA page_count")[0][0]);
			long free = Convert.ToInt64(engine.Query(null, "PRAGMA freelist_count")[0][0]);
			string file = engine.Server.FileOf(engine.Database);
			long size = File.Exists(file) ? new FileInfo(file).Length : 0;
			double megabytes = size / 1048576.0;
			Send(engine, scope, new[] { "database_name", "database_size", "unallocated space" },
				new object[] { engine.Database, megabytes.ToString("0.00", CultureInfo.InvariantCulture) + " MB", (free * pageSize / 1048576.0).ToString("0.00", CultureInfo.InvariantCulture) + " MB" });
			Send(engine, scope, new[] { "reserved", "data", "index_size", "unused" },
				new object[] { Kilobytes(pages * pageSize), Kilobytes((pages - free) * pageSize), "0 KB", Kilobytes(free * pageSize) });
		}

		private static void Send(Engine engine, Scope scope, string[] names, object[] row)
		{
			engine.Writer.Columns(names.Select(n => new SqlColumn(n, "nvarchar", 128)).ToList());
			engine.Writer.Row(row);
			engine.SendDone(scope, 0xC1, 1, true);
		}

		/// <summary>The columns of the current database's tables as GetSchema("Columns") reads them; null restrictions match all.</summary>
		private static void ColumnsManaged(Engine engine, string catalog, string owner, string table, string column, Scope scope)
		{
			string view = engine.Catalog(catalog, "information_schema.columns");
			string sql = "SELECT TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME, ORDINAL_POSITION, COLUMN_DEFAULT, IS_NULLABLE, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, CHARACTER_OCTET_LENGTH, NUMERIC_PRECISION, NUMERIC_PRECISION_RADIX, NUMERIC_SCALE, DATETIME_PRECISION, CHARACTER_SET_NAME, COLLATION_NAME FROM " + view
				+ " WHERE (@owner IS NULL OR TABLE_SCHEMA = @owner) AND (@table IS NULL OR TABLE_NAME = @table) AND (@column IS NULL OR COLUMN_NAME = @column) ORDER BY TABLE_NAME, ORDINAL_POSITION";
			var inner = new Scope { InProcedure = true };
			inner.Values["@owner"] = owner;
			inner.Values["@table"] = table;
			inner.Values["@column"] = column;
			engine.RunInScope(sql, inner);
		}
	}
}

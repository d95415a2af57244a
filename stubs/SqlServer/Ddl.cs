// Stand-in for Microsoft SQL Server: CREATE/DROP/ALTER of databases, tables, indexes, views and procedures,
// and the catalog views (sysdatabases, sys.master_files, sysobjects, sys.tables, INFORMATION_SCHEMA, sysfiles,
// sys.database_principals) read from the stored files and schemas.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace SqlServer
{
	public partial class Engine
	{
		internal const string ProcedureTable = "__procedures";

		internal string SpidText => Spid.ToString(CultureInfo.InvariantCulture);

		internal void RollbackAfterDeadlock()
		{
			if (!inTransaction)
				return;
			try { Run("ROLLBACK"); } catch (SqliteException) { }
			inTransaction = false;
			writer.EnvChangeBytes(10, new byte[0], BitConverter.GetBytes(transactionId));
		}

		/// <summary>The parts of a name at tokens[at] ([db].[dbo].[T]); at moves past it.</summary>
		private static List<string> NameAt(List<Token> tokens, ref int at)
		{
			var parts = new List<string>();
			bool expectName = true;
			while (at < tokens.Count)
			{
				if (tokens[at].IsSymbol("."))
				{
					if (expectName) parts.Add("");
					expectName = true;
				}
				else if (tokens[at].IsName && expectName)
				{
					parts.Add(tokens[at].Value);
					expectName = false;
				}
				else
					break;
				at++;
			}
			return parts;
		}

		private static string DatabaseOf(List<string> parts) => parts.Count >= 3 && parts[parts.Count - 3].Length > 0 ? parts[parts.Count - 3] : null;

		/// <summary>"schema"."name" or "name" for a table of the current or another database.</summary>
		private string Target(List<string> parts)
		{
			string name = parts[parts.Count - 1];
			if (name.StartsWith("#"))
				return "temp." + TSql.Quote(name);
			string schema = SchemaOf(DatabaseOf(parts));
			return schema == null ? TSql.Quote(name) : TSql.Quote(schema) + "." + TSql.Quote(name);
		}

		private string Prefix(List<string> parts)
		{
			string schema = SchemaOf(DatabaseOf(parts));
			return schema == null ? "main." : TSql.Quote(schema) + ".";
		}

		private bool TableExists(List<string> parts, string type = "table")
		{
			string name = parts[parts.Count - 1];
			string prefix = name.StartsWith("#") ? "temp." : Prefix(parts);
			using (var command = new SqliteCommand("SELECT COUNT(*) FROM " + prefix + "sqlite_master WHERE type = @type AND name = @name COLLATE NOCASE", connection))
			{
				command.Parameters.Add(new SqliteParameter("@type", type));
				command.Parameters.Add(new SqliteParameter("@name", name));
				return Convert.ToInt64(command.ExecuteScalar()) > 0;
			}
		}

		private void Create(List<Token> tokens, Scope scope)
		{
			int at = 1;
			bool unique = false;
			while (at < tokens.Count && (tokens[at].Is("UNIQUE") || tokens[at].Is("CLUSTERED") || tokens[at].Is("NONCLUSTERED")))
				unique |= tokens[at++].Is("UNIQUE");
			string what = tokens[at].Upper;
			at++;
			switch (what)
			{
				case "DATABASE":
				{
					string name = tokens[at].Value;
					if (databases.Exists(name))
						throw new TSqlException(1801, "Database '" + name + "' already exists. Choose a different database name.");
					if (inTransaction)
						throw new TSqlException(226, "CREATE DATABASE statement not allowed within multi-statement transaction.");
					// ... ON (FILENAME = '<file>.mdf'), (...) FOR ATTACH takes a data file this server wrote
					int file = tokens.FindIndex(t => t.Is("FILENAME"));
					if (tokens.Any(t => t.Is("ATTACH")) && file > 0 && tokens[file + 2].Kind == TokenKind.String)
					{
						if (!File.Exists(tokens[file + 2].Value))
							throw new TSqlException(5120, "Unable to open the physical file \"" + tokens[file + 2].Value + "\". Operating system error 2: \"2(The system cannot find the file specified.)\".");
						File.Copy(tokens[file + 2].Value, Path.Combine(databases.Folder, name + ".mdf"));
						return;
					}
					databases.Create(name);
					return;
				}
				case "TABLE":
					CreateTable(tokens, at, scope);
					return;
				case "INDEX":
				{
					string index = tokens[at++].Value;
					at++; // ON
					List<string> table = NameAt(tokens, ref at);
					int close = TSql.Closing(tokens, at);
					var columns = tokens.GetRange(at, close - at + 1);
					string schema = SchemaOf(DatabaseOf(table));
					string sql = "CREATE " + (unique ? "UNIQUE " : "") + "INDEX " + (schema == null ? "" : TSql.Quote(schema) + ".") + TSql.Quote(index)
						+ " ON " + TSql.Quote(table[table.Count - 1]) + " " + Translate(columns, scope).Sql;
					Run(sql);
					return;
				}
				case "VIEW":
				{
					List<string> name = NameAt(tokens, ref at);
					while (at < tokens.Count && !tokens[at].Is("AS")) at++;
					Run("CREATE VIEW " + Target(name) + " AS " + Translate(tokens.Skip(at + 1).ToList(), scope).Sql);
					return;
				}
				case "PROC":
				case "PROCEDURE":
				{
					List<string> name = NameAt(tokens, ref at);
					Procedures.Store(this, DatabaseOf(name), name[name.Count - 1], TSql.Text(tokens), false);
					return;
				}
				case "USER":
				case "LOGIN":
				case "SCHEMA":
				case "ROLE":
					return; // this server has one login that owns every database
				default:
					throw new TSqlException(343, "Unknown object type '" + what + "' used in a CREATE, DROP, or ALTER statement.", 15);
			}
		}

		private void CreateTable(List<Token> tokens, int at, Scope scope)
		{
			List<string> name = NameAt(tokens, ref at);
			if (TableExists(name))
				throw new TSqlException(2714, "There is already an object named '" + name[name.Count - 1] + "' in the database.");
			int close = TSql.Closing(tokens, at);
			List<List<Token>> definitions = TSql.SplitCommas(tokens, at + 1, close).Select(Clean).ToList();
			string identity = null;
			foreach (List<Token> definition in definitions)
				if (definition.Any(t => t.Is("IDENTITY")) && definition[0].IsName)
					identity = definition[0].Value;
			var parts = new List<string>();
			foreach (List<Token> definition in definitions)
			{
				int constraint = definition[0].Is("CONSTRAINT") ? 2 : 0;
				Token first = definition[constraint];
				if (first.Is("PRIMARY") || first.Is("UNIQUE") || first.Is("FOREIGN") || first.Is("CHECK") || first.Is("INDEX"))
				{
					if (first.Is("INDEX"))
						continue;
					var constraintTokens = definition.Skip(constraint).ToList();
					if (first.Is("PRIMARY") && identity != null)
					{
						int open = constraintTokens.FindIndex(t => t.IsSymbol("("));
						List<List<Token>> keys = TSql.SplitCommas(constraintTokens, open + 1, TSql.Closing(constraintTokens, open));
						if (keys.Count == 1 && string.Equals(keys[0][0].Value, identity, StringComparison.OrdinalIgnoreCase))
							continue;
						constraintTokens.RemoveRange(0, 2);
						constraintTokens.Insert(0, new Token(TokenKind.Word, "UNIQUE"));
					}
					parts.Add(Translate(constraintTokens, scope).Sql);
					continue;
				}
				string column = TSql.Quote(definition[0].Value);
				if (definition.Count > 1 && definition[1].Is("AS"))
				{
					parts.Add(column + " AS " + Translate(definition.Skip(2).ToList(), scope).Sql);
					continue;
				}
				string type = ColumnTypes.Declaration(definition, 1, out int next);
				var rest = definition.Skip(next).ToList();
				if (string.Equals(definition[0].Value, identity, StringComparison.OrdinalIgnoreCase))
				{
					int at2 = rest.FindIndex(t => t.Is("IDENTITY"));
					int end = at2 + 1 < rest.Count && rest[at2 + 1].IsSymbol("(") ? TSql.Closing(rest, at2 + 1) + 1 : at2 + 1;
					rest.RemoveRange(at2, end - at2);
					int primary = rest.FindIndex(t => t.Is("PRIMARY"));
					if (primary >= 0)
						rest.RemoveRange(primary, 2);
					parts.Add(column + " INTEGER PRIMARY KEY AUTOINCREMENT " + Translate(rest, scope).Sql);
					continue;
				}
				string collation = ColumnTypes.IsText(type) && !rest.Any(t => t.Is("COLLATE")) ? " COLLATE NOCASE" : "";
				parts.Add(column + " " + type + collation + " " + Translate(rest, scope).Sql);
			}
			string target = name[name.Count - 1].StartsWith("#") ? "TEMP TABLE " + TSql.Quote(name[name.Count - 1]) : "TABLE " + Target(name);
			Run("CREATE " + target + " (" + string.Join(", ", parts) + ")");
		}

		/// <summary>Drops what SQLite has no use for: CLUSTERED, WITH (...), ON [PRIMARY], NOT FOR REPLICATION, ROWGUIDCOL.</summary>
		private static List<Token> Clean(List<Token> tokens)
		{
			var result = new List<Token>();
			for (int i = 0; i < tokens.Count; i++)
			{
				Token token = tokens[i];
				if (token.Is("CLUSTERED") || token.Is("NONCLUSTERED") || token.Is("ROWGUIDCOL") || token.Is("SPARSE") || token.Is("FILESTREAM"))
					continue;
				if (token.Is("NOT") && i + 2 < tokens.Count && tokens[i + 1].Is("FOR") && tokens[i + 2].Is("REPLICATION"))
				{
					i += 2;
					continue;
				}
				if (token.Is("WITH") && i + 1 < tokens.Count && tokens[i + 1].IsSymbol("("))
				{
					i = TSql.Closing(tokens, i + 1);
					continue;
				}
				if (token.Is("DEFAULT") && i + 2 < tokens.Count && tokens[i + 1].Kind == TokenKind.Word && tokens[i + 2].IsSymbol("("))
				{
					// DEFAULT getdate(): SQLite takes a call only in parentheses
					int close = TSql.Closing(tokens, i + 2);
					result.Add(token);
					result.Add(new Token(TokenKind.Symbol, "("));
					result.AddRange(tokens.GetRange(i + 1, close - i));
					result.Add(new Token(TokenKind.Symbol, ")"));
					i = close;
					continue;
				}
				if (token.Is("WITH") && i + 1 < tokens.Count && tokens[i + 1].Is("FILLFACTOR"))
				{
					i += 3;
					continue;
				}
				if ((token.Is("ON") && i + 1 < tokens.Count && tokens[i + 1].IsName && !tokens[i + 1].Is("DELETE") && !tokens[i + 1].Is("UPDATE"))
					|| token.Is("TEXTIMAGE_ON") || token.Is("FILESTREAM_ON"))
				{
					i++;
					continue;
				}
				result.Add(token);
			}
			return result;
		}

		private void Drop(List<Token> tokens, Scope scope)
		{
			string what = tokens[1].Upper;
			int at = 2;
			bool ifExists = at + 1 < tokens.Count && tokens[at].Is("IF") && tokens[at + 1].Is("EXISTS");
			if (ifExists)
				at += 2;
			foreach (List<Token> item in TSql.SplitCommas(tokens, at, tokens.Count))
			{
				int i = 0;
				List<string> name = NameAt(item, ref i);
				string last = name[name.Count - 1];
				switch (what)
				{
					case "DATABASE":
						if (!databases.Exists(last))
						{
							if (ifExists) continue;
							throw new TSqlException(3701, "Cannot drop the database '" + last + "', because it does not exist or you do not have permission.", 11);
						}
						if (string.Equals(last, Database, StringComparison.OrdinalIgnoreCase))
							throw new TSqlException(3702, "Cannot drop database \"" + last + "\" because it is currently in use.");
						Detach(last);
						SqliteConnection.ClearAllPools();
						databases.Drop(last);
						File.Delete(databases.FileOf(last) + "-journal");
						break;
					case "TABLE":
					case "VIEW":
						if (!TableExists(name, what.ToLowerInvariant()))
						{
							if (ifExists) continue;
							throw new TSqlException(3701, "Cannot drop the " + what.ToLowerInvariant() + " '" + string.Join(".", name) + "', because it does not exist or you do not have permission.", 11);
						}
						Run("DROP " + what + " " + Target(name));
						break;
					case "PROC":
					case "PROCEDURE":
						if (!Procedures.Delete(this, DatabaseOf(name), last) && !ifExists)
							throw new TSqlException(3701, "Cannot drop the procedure '" + string.Join(".", name) + "', because it does not exist or you do not have permission.", 11);
						break;
					case "INDEX":
					{
						// DROP INDEX t.i or DROP INDEX i ON t
						string index = item.Count > i + 1 && item[i].Is("ON") ? name[name.Count - 1] : last;
						Run("DROP INDEX " + (ifExists ? "IF EXISTS " : "") + TSql.Quote(index));
						break;
					}
					default:
						break; // users, logins, schemas: nothing kept for them
				}
			}
		}

		private void Alter(List<Token> tokens, Scope scope)
		{
			string what = tokens[1].Upper;
			int at = 2;
			List<string> name = NameAt(tokens, ref at);
			if (what == "PROC" || what == "PROCEDURE")
			{
				Procedures.Store(this, DatabaseOf(name), name[name.Count - 1], "CREATE " + TSql.Text(tokens.Skip(1)), true);
				return;
			}
			if (what == "DATABASE")
			{
				if (at + 2 < tokens.Count && tokens[at].Is("MODIFY") && tokens[at + 1].Is("NAME"))
				{
					string newName = tokens[at + 3].Value;
					Detach(name[0]);
					SqliteConnection.ClearAllPools();
					File.Move(databases.FileOf(name[0]), Path.Combine(databases.Folder, newName + ".mdf"));
				}
				return; // SET SINGLE_USER / MULTI_USER / recovery options: nothing to keep
			}
			if (what != "TABLE")
				return;
			string target = Target(name);
			if (!TableExists(name))
				throw new TSqlException(4902, "Cannot find the object \"" + string.Join(".", name) + "\" because it does not exist or you do not have permissions.");
			while (at < tokens.Count && (tokens[at].Is("WITH") || tokens[at].Is("CHECK") || tokens[at].Is("NOCHECK")))
				at++;
			if (at >= tokens.Count)
				return;
			Token verb = tokens[at];
			if (verb.Is("ADD"))
			{
				foreach (List<Token> definition in TSql.SplitCommas(tokens, at + 1, tokens.Count).Select(Clean))
				{
					if (definition[0].Is("CONSTRAINT") || definition[0].Is("PRIMARY") || definition[0].Is("FOREIGN") || definition[0].Is("UNIQUE") || definition[0].Is("CHECK"))
						continue; // SQLite adds no constraint to a table that has one
					string type = ColumnTypes.Declaration(definition, 1, out int next);
					string collation = ColumnTypes.IsText(type) && !definition.Any(t => t.Is("COLLATE")) ? " COLLATE NOCASE" : "";
					Run("ALTER TABLE " + target + " ADD COLUMN " + TSql.Quote(definition[0].Value) + " " + type + collation + " " + Translate(definition.Skip(next).ToList(), scope).Sql);
				}
			}
			else if (verb.Is("DROP") && at + 1 < tokens.Count && tokens[at + 1].Is("COLUMN"))
			{
				foreach (List<Token> column in TSql.SplitCommas(tokens, at + 2, tokens.Count))
					Run("ALTER TABLE " + target + " DROP COLUMN " + TSql.Quote(column[0].Value));
			}
			else if (verb.Is("ALTER") && at + 1 < tokens.Count && tokens[at + 1].Is("COLUMN"))
				AlterColumn(name, tokens.Skip(at + 2).ToList());
			// DROP CONSTRAINT, CHECK CONSTRAINT, NOCHECK: nothing kept for them
		}

		/// <summary>ALTER COLUMN: SQLite keeps a column's type in the table's definition, so the table is made anew with it.</summary>
		private void AlterColumn(List<string> name, List<Token> definition)
		{
			string table = name[name.Count - 1];
			string prefix = Prefix(name);
			List<object[]> rows = Query(null, "SELECT sql FROM " + prefix + "sqlite_master WHERE type = 'table' AND name = @p0 COLLATE NOCASE", table);
			List<object[]> indexes = Query(null, "SELECT sql FROM " + prefix + "sqlite_master WHERE type = 'index' AND sql IS NOT NULL AND tbl_name = @p0 COLLATE NOCASE", table);
			List<Token> create = TSql.Tokenize((string)rows[0][0]);
			int open = create.FindIndex(t => t.IsSymbol("("));
			int close = TSql.Closing(create, open);
			List<List<Token>> columns = TSql.SplitCommas(create, open + 1, close);
			string type = ColumnTypes.Declaration(definition, 1, out int next);
			string collation = ColumnTypes.IsText(type) ? " COLLATE NOCASE" : "";
			var rest = definition.Skip(next).ToList();
			var texts = columns.Select(c => string.Equals(c[0].Value, definition[0].Value, StringComparison.OrdinalIgnoreCase)
				? TSql.Quote(c[0].Value) + " " + type + collation + (rest.Count > 0 && rest[0].Is("NOT") ? " NOT NULL" : "")
				: SqliteText(c)).ToList();
			string temporary = TSql.Quote(table + "_altered");
			Run("PRAGMA foreign_keys = OFF");
			try
			{
				string schema = prefix == "main." ? "" : prefix;
				Run("CREATE TABLE " + schema + temporary + " (" + string.Join(", ", texts) + ")");
				Run("INSERT INTO " + schema + temporary + " SELECT * FROM " + prefix + TSql.Quote(table));
				Run("DROP TABLE " + prefix + TSql.Quote(table));
				Run("ALTER TABLE " + schema + temporary + " RENAME TO " + TSql.Quote(table));
				foreach (object[] index in indexes)
					Run((string)index[0]);
			}
			finally
			{
				Run("PRAGMA foreign_keys = ON");
			}
		}

		/// <summary>SQLite text of tokens read back from SQLite's own schema.</summary>
		private static string SqliteText(IEnumerable<Token> tokens)
		{
			return string.Join(" ", tokens.Select(t => t.Kind == TokenKind.Quoted ? TSql.Quote(t.Value) : t.Kind == TokenKind.String ? TSql.Literal(t.Value) : t.Value));
		}

		// ---- catalog ----

		/// <summary>A stable object id for a name (tables, views and procedures alike).</summary>
		internal static int IdOf(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name.ToLowerInvariant())
				hash = (hash ^ c) * 16777619;
			return (int)(hash % 2000000000) + 1000;
		}

		/// <summary>OBJECT_ID('[db].[dbo].[T]'): the id of a table, view or procedure that is stored, else null.</summary>
		private int? ObjectId(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;
			List<string> parts = SplitName(text);
			string database = DatabaseOf(parts) ?? Database;
			string name = parts[parts.Count - 1];
			if (name.StartsWith("#"))
				return TableExists(parts) ? IdOf(name) : (int?)null;
			if (!databases.Exists(database))
				return null;
			return Objects(database).Any(o => string.Equals((string)o[0], name, StringComparison.OrdinalIgnoreCase)) ? IdOf(name) : (int?)null;
		}

		/// <summary>The objects of a database: name, SQL Server type (U, V, P), SQLite definition.</summary>
		private List<object[]> Objects(string database)
		{
			var result = Query(database, "SELECT name, CASE type WHEN 'view' THEN 'V' ELSE 'U' END, sql FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite!_%' ESCAPE '!' AND name <> @p0 ORDER BY name", ProcedureTable);
			foreach (string procedure in Procedures.Names(this, database))
				result.Add(new object[] { procedure, "P", null });
			return result;
		}

		private void Fill(string table, string columns, IEnumerable<object[]> rows)
		{
			Run("DROP TABLE IF EXISTS temp." + table);
			Run("CREATE TEMP TABLE " + table + " (" + columns + ")");
			int count = columns.Split(',').Length;
			string insert = "INSERT INTO temp." + table + " VALUES (" + string.Join(", ", Enumerable.Range(0, count).Select(i => "@p" + i)) + ")";
			foreach (object[] row in rows)
				Execute(insert, row);
		}

		/// <summary>Fills the catalog view of a database into a temporary table and names that table.</summary>
		internal string Catalog(string database, string view)
		{
			database = database == null || database.Length == 0 ? Database : databases.CanonicalName(database) ?? throw new TSqlException(911, "Database '" + database + "' does not exist. Make sure that the name is entered correctly.");
			string table = TSql.Quote("$" + view + "$" + database);
			string file = databases.FileOf(database);
			DateTime created = File.Exists(file) ? File.GetCreationTime(file) : DateTime.Now;
			switch (view)
			{
				case "sysdatabases":
				case "sys.databases":
					Fill(table, "name nvarchar(128) COLLATE NOCASE, dbid smallint, database_id int, filename nvarchar(260), crdate datetime, create_date datetime, state tinyint, state_desc nvarchar(60), user_access tinyint, recovery_model tinyint, compatibility_level tinyint, cmptlevel tinyint, collation_name nvarchar(128), is_read_only bit, status int",
						databases.All().Select(name => new object[] { name, databases.Id(name), databases.Id(name), databases.FileOf(name), File.Exists(databases.FileOf(name)) ? File.GetCreationTime(databases.FileOf(name)) : created,
							File.Exists(databases.FileOf(name)) ? File.GetCreationTime(databases.FileOf(name)) : created, 0, "ONLINE", 0, 3, 110, 110, "SQL_Latin1_General_CP1_CI_AS", false, 0 }));
					break;
				case "sys.master_files":
					Fill(table, "database_id int, file_id int, type tinyint, type_desc nvarchar(60), data_space_id int, name nvarchar(128) COLLATE NOCASE, physical_name nvarchar(260), state tinyint, state_desc nvarchar(60), size int, max_size int, growth int, is_percent_growth bit",
						databases.All().SelectMany(name => Files(name).Select(f => new object[] { databases.Id(name), f[0], (short)f[0] == 1 ? 0 : 1, (short)f[0] == 1 ? "ROWS" : "LOG", f[1], f[7], f[8], 0, "ONLINE", f[2], f[3], f[4], false })));
					break;
				case "sysfiles":
				case "sys.database_files":
					Fill(table, "fileid smallint, file_id int, groupid smallint, data_space_id int, size int, maxsize int, max_size int, growth int, status int, perf int, name nvarchar(128) COLLATE NOCASE, filename nvarchar(260), physical_name nvarchar(260), type tinyint",
						Files(database).Select(f => new object[] { f[0], f[0], f[1], f[1], f[2], f[3], f[3], f[4], f[5], f[6], f[7], f[8], f[8], (short)f[0] == 1 ? 0 : 1 }));
					break;
				case "sysobjects":
				case "sys.objects":
				case "sys.tables":
				case "sys.views":
				case "sys.procedures":
				{
					string only = view == "sys.tables" ? "U" : view == "sys.views" ? "V" : view == "sys.procedures" ? "P" : null;
					Fill(table, "name nvarchar(128) COLLATE NOCASE, id int, object_id int, xtype nchar(2), type nchar(2), type_desc nvarchar(60), uid smallint, schema_id int, parent_obj int, parent_object_id int, crdate datetime, create_date datetime, modify_date datetime, is_ms_shipped bit",
						Objects(database).Where(o => only == null || (string)o[1] == only).Select(o => new object[] { o[0], IdOf((string)o[0]), IdOf((string)o[0]), o[1], o[1],
							(string)o[1] == "U" ? "USER_TABLE" : (string)o[1] == "V" ? "VIEW" : "SQL_STORED_PROCEDURE", 1, 1, 0, 0, created, created, created, false }));
					break;
				}
				case "information_schema.tables":
					Fill(table, "TABLE_CATALOG nvarchar(128), TABLE_SCHEMA nvarchar(128) COLLATE NOCASE, TABLE_NAME nvarchar(128) COLLATE NOCASE, TABLE_TYPE varchar(10)",
						Objects(database).Where(o => (string)o[1] != "P").Select(o => new object[] { database, "dbo", o[0], (string)o[1] == "U" ? "BASE TABLE" : "VIEW" }));
					break;
				case "information_schema.routines":
					Fill(table, "ROUTINE_CATALOG nvarchar(128), ROUTINE_SCHEMA nvarchar(128) COLLATE NOCASE, ROUTINE_NAME nvarchar(128) COLLATE NOCASE, ROUTINE_TYPE nvarchar(20)",
						Objects(database).Where(o => (string)o[1] == "P").Select(o => new object[] { database, "dbo", o[0], "PROCEDURE" }));
					break;
				case "information_schema.columns":
					Fill(table, "TABLE_CATALOG nvarchar(128), TABLE_SCHEMA nvarchar(128) COLLATE NOCASE, TABLE_NAME nvarchar(128) COLLATE NOCASE, COLUMN_NAME nvarchar(128) COLLATE NOCASE, ORDINAL_POSITION int, COLUMN_DEFAULT nvarchar(4000), IS_NULLABLE varchar(3), DATA_TYPE nvarchar(128), CHARACTER_MAXIMUM_LENGTH int, CHARACTER_OCTET_LENGTH int, NUMERIC_PRECISION tinyint, NUMERIC_PRECISION_RADIX smallint, NUMERIC_SCALE int, DATETIME_PRECISION smallint, CHARACTER_SET_NAME nvarchar(128), COLLATION_NAME nvarchar(128)",
						Columns(database).Select(c => c.Take(16).ToArray()));
					break;
				case "sys.columns":
				case "syscolumns":
					Fill(table, "object_id int, id int, name nvarchar(128) COLLATE NOCASE, column_id int, colid smallint, max_length smallint, length smallint, is_nullable bit, isnullable int, is_identity bit",
						Columns(database).Select(c => new object[] { c[16], c[17], c[18], c[19], c[20], c[21], c[22], c[23], c[23], c[24] }));
					break;
				case "sys.schemas":
					Fill(table, "name nvarchar(128) COLLATE NOCASE, schema_id int, principal_id int",
						new[] { new object[] { "dbo", 1, 1 }, new object[] { "guest", 2, 2 }, new object[] { "INFORMATION_SCHEMA", 3, 3 }, new object[] { "sys", 4, 4 } });
					break;
				case "sys.database_principals":
				case "sysusers":
					// this server's one login owns every database and is its dbo
					Fill(table, "name nvarchar(128) COLLATE NOCASE, principal_id int, uid smallint, type char(1), type_desc nvarchar(60), default_schema_name nvarchar(128), issqluser int, isapprole int",
						new[] { new object[] { "public", 0, 0, "R", "DATABASE_ROLE", null, 0, 0 }, new object[] { "dbo", 1, 1, "S", "SQL_USER", "dbo", 1, 0 }, new object[] { "guest", 2, 2, "S", "SQL_USER", "guest", 1, 0 } });
					break;
				case "sys.indexes":
				case "sysindexes":
					Fill(table, "object_id int, id int, name nvarchar(128) COLLATE NOCASE, index_id int, indid smallint, type tinyint, is_unique bit, is_primary_key bit",
						Query(database, "SELECT tbl_name, name, sql FROM sqlite_master WHERE type = 'index'").Select((r, i) => new object[] { IdOf((string)r[0]), IdOf((string)r[0]), r[1], i + 2, i + 2, 2, ((string)r[2] ?? "UNIQUE").Contains("UNIQUE"), r[2] == null }));
					break;
				default:
					throw new TSqlException(208, "Invalid object name '" + view + "'.");
			}
			return "temp." + table;
		}

		/// <summary>A database's files as sysfiles gives them: fileid, groupid, size (8 KB pages), maxsize, growth, status, perf, name, filename.</summary>
		private List<object[]> Files(string database)
		{
			string file = databases.FileOf(database);
			int pages = File.Exists(file) ? (int)((new FileInfo(file).Length + 8191) / 8192) : 0;
			string journal = file + "-journal";
			int logPages = File.Exists(journal) ? (int)((new FileInfo(journal).Length + 8191) / 8192) : 0;
			string log = Path.Combine(databases.Folder, database + "_log.ldf");
			return new List<object[]>
			{
				new object[] { (short)1, (short)1, pages, -1, 128, 2, 0, database, file },
				new object[] { (short)2, (short)0, logPages, -1, 10, 0x100042, 0, database + "_log", log },
			};
		}

		private IEnumerable<object[]> Columns(string database)
		{
			var rows = new List<object[]>();
			foreach (object[] table in Objects(database).Where(o => (string)o[1] != "P"))
			{
				string name = (string)table[0];
				bool autoincrement = ((string)table[2] ?? "").IndexOf("AUTOINCREMENT", StringComparison.OrdinalIgnoreCase) >= 0;
				foreach (object[] column in Query(database, "PRAGMA table_info(" + TSql.Quote(name) + ")"))
				{
					string declared = column[2] as string ?? "";
					bool identity = autoincrement && Convert.ToInt64(column[5]) == 1 && declared.Equals("INTEGER", StringComparison.OrdinalIgnoreCase);
					string dataType = declared.Split('(')[0].Trim().ToLowerInvariant();
					if (dataType == "integer") dataType = "int";
					SqlColumn type = ColumnTypes.Parse(declared, null);
					object length = null, precision = null, scale = null;
					if (dataType.EndsWith("char") || dataType.EndsWith("binary"))
						length = type.Length;
					else if (dataType == "text" || dataType == "image")
						length = int.MaxValue;
					else if (dataType == "ntext")
						length = 1073741823;
					else if (dataType == "xml")
						length = -1;
					if (type != null && (type.Type == "int" || type.Type == "bigint" || type.Type == "smallint" || type.Type == "tinyint" || type.Type == "numeric" || type.Type == "float" || type.Type == "money"))
					{
						precision = type.Type == "int" ? 10 : type.Type == "bigint" ? 19 : type.Type == "smallint" ? 5 : type.Type == "tinyint" ? 3 : type.Type == "float" ? 53 : type.Type == "money" ? 19 : type.Precision;
						scale = type.Type == "numeric" ? type.Scale : type.Type == "money" ? 4 : type.Type == "float" ? (object)null : 0;
					}
					object octets = length is int l && l > 0 && dataType.StartsWith("n") ? l * 2 : length;
					bool nullable = Convert.ToInt64(column[3]) == 0 && Convert.ToInt64(column[5]) == 0;
					int maxLength = length is int ml ? (ml < 0 ? -1 : Math.Min((int)octets, 8000)) : 4;
					rows.Add(new object[] { database, "dbo", name, column[1], Convert.ToInt32(column[0]) + 1, column[4], nullable ? "YES" : "NO", dataType, length, octets, precision,
						precision == null ? null : (object)(short)10, scale, dataType == "datetime" ? (object)(short)3 : null, length == null ? null : "UNICODE", length == null ? null : "SQL_Latin1_General_CP1_CI_AS",
						IdOf(name), IdOf(name), column[1], Convert.ToInt32(column[0]) + 1, Convert.ToInt32(column[0]) + 1, maxLength, maxLength, nullable, identity });
				}
			}
			return rows;
		}
	}
}

// Stand-in for Microsoft SQL Server: one session's execution. Runs T-SQL statements against the SQLite
// file of the current database (other databases attached by name), keeps the session's transaction,
// variables and settings, and writes each result set and row count as SQL Server does.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace SqlServer
{
	public class Scope
	{
		public Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		public Dictionary<string, SqlColumn> Types = new Dictionary<string, SqlColumn>(StringComparer.OrdinalIgnoreCase);
		/// <summary>Table variables, kept as temporary tables named "#@t".</summary>
		public HashSet<string> Tables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		public bool InProcedure;
		public bool Returned, Broken, Continued;
		public int ReturnValue;
		public TSqlException CaughtError;
		public int TryDepth;
	}

	public partial class Engine : IDisposable
	{
		private readonly Databases databases;
		private readonly TdsSession session;
		private SqliteConnection connection;
		private readonly HashSet<string> attached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		public string Database { get; private set; }
		private bool inTransaction;
		private long transactionId;
		private bool noCount;
		/// <summary>SET FMTONLY ON: queries answer their columns only, nothing is changed.</summary>
		private bool formatOnly;
		/// <summary>SET XACT_ABORT ON: every error ends the batch.</summary>
		private bool abortOnError;
		private long rowCount;
		private TdsWriter writer;

		static Engine()
		{
			Functions.Register();
		}

		public Engine(Databases databases, TdsSession session, string database)
		{
			this.databases = databases;
			this.session = session;
			Open(database);
		}

		private static SqliteConnection OpenFile(string file)
		{
			// a statement waits up to 5 s for another session's lock; the one that waited longest in a deadlock gives up (1205)
			var sqlite = new SqliteConnection("Data Source=" + file + ";Version=3;BinaryGUID=False;Default Timeout=5");
			sqlite.Open();
			using (var pragma = new SqliteCommand("PRAGMA foreign_keys = ON;", sqlite))
				pragma.ExecuteNonQuery();
			return sqlite;
		}

		private void Open(string database)
		{
			if (connection != null)
				connection.Dispose();
			attached.Clear();
			Database = databases.CanonicalName(database);
			connection = OpenFile(databases.FileOf(Database));
		}

		public void Reset(string database)
		{
			if (inTransaction)
				Run("ROLLBACK");
			inTransaction = false;
			noCount = false;
			formatOnly = false;
			abortOnError = false;
			if (!string.Equals(database, Database, StringComparison.OrdinalIgnoreCase))
				Open(database);
		}

		public void Dispose()
		{
			if (connection != null)
				connection.Dispose();
		}

		private void Run(string sql)
		{
			using (var command = new SqliteCommand(sql, connection))
				command.ExecuteNonQuery();
		}

		// ---- entry points ----

		public void ExecuteBatch(string text, TdsWriter writer)
		{
			this.writer = writer;
			var scope = new Scope();
			try
			{
				Guarded(() => RunAll(TSql.Parse(TSql.Tokenize(text)), scope));
			}
			catch (TSqlException e)
			{
				WriteError(e);
				writer.Done(0x02, 0, 0, TdsWriter.DoneToken);
				return;
			}
			writer.Done(0, 0, 0, TdsWriter.DoneToken);
		}

		/// <summary>Runs a part; a failure of this stand-in itself becomes an error token, not a lost connection.</summary>
		private static void Guarded(Action action)
		{
			try
			{
				action();
			}
			catch (TSqlException)
			{
				throw;
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				throw new TSqlException(50000, e.Message);
			}
		}

		private void WriteError(TSqlException e)
		{
			writer.Error(e.Number, e.Severity, 1, e.Message);
		}

		public void ExecuteRpc(string procedure, List<RpcParameter> parameters, TdsWriter writer)
		{
			this.writer = writer;
			var scope = new Scope { InProcedure = true };
			try
			{
				Guarded(() => Rpc(procedure, parameters, scope));
				writer.ReturnStatus(scope.ReturnValue);
				writer.Done(0, 0, 0, TdsWriter.DoneProcToken);
			}
			catch (TSqlException e)
			{
				WriteError(e);
				writer.ReturnStatus(e.Number == 0 ? -6 : -4);
				writer.Done(0x02, 0, 0, TdsWriter.DoneProcToken);
			}
		}

		private void Rpc(string procedure, List<RpcParameter> parameters, Scope scope)
		{
			if (string.Equals(procedure, "sp_executesql", StringComparison.OrdinalIgnoreCase))
			{
				string text = Convert.ToString(parameters[0].Value);
				if (parameters.Count > 1)
					DeclareParameters(Convert.ToString(parameters[1].Value), scope);
				foreach (RpcParameter parameter in parameters.Skip(2))
				{
					scope.Values[parameter.Name] = parameter.Value;
					if (!scope.Types.ContainsKey(parameter.Name))
						scope.Types[parameter.Name] = parameter.Type;
				}
				RunAll(TSql.Parse(TSql.Tokenize(text)), scope);
				foreach (RpcParameter parameter in parameters.Skip(2).Where(p => p.Output))
					writer.ReturnValue(0, parameter.Name, parameter.Type, scope.Values[parameter.Name]);
			}
			else
			{
				var arguments = parameters.Select(p => new KeyValuePair<string, object>(p.Name, p.Value)).ToList();
				Scope inner = CallProcedure(TSql.Tokenize(procedure), arguments, scope);
				foreach (RpcParameter parameter in parameters.Where(p => p.Output && inner.Values.ContainsKey(p.Name)))
					writer.ReturnValue(0, parameter.Name, parameter.Type, inner.Values[parameter.Name]);
				scope.ReturnValue = inner.ReturnValue;
			}
		}

		/// <summary>"@a int, @b nvarchar(50) OUTPUT": declares each with its type, keeping a value given.</summary>
		private void DeclareParameters(string declaration, Scope scope)
		{
			List<Token> tokens = TSql.Tokenize(declaration);
			foreach (List<Token> part in TSql.SplitCommas(tokens, 0, tokens.Count))
			{
				if (part.Count < 2 || part[0].Kind != TokenKind.Variable)
					continue;
				scope.Types[part[0].Value] = ColumnTypes.FromTokens(part, 1, part[0].Value);
				if (!scope.Values.ContainsKey(part[0].Value))
					scope.Values[part[0].Value] = null;
			}
		}

		// ---- transactions ----

		public void BeginTransaction(TdsWriter writer)
		{
			if (!inTransaction)
			{
				Run("BEGIN");
				inTransaction = true;
				transactionId++;
			}
			writer.EnvChangeBytes(8, BitConverter.GetBytes(transactionId), new byte[0]);
		}

		public void CommitTransaction(TdsWriter writer)
		{
			if (!inTransaction)
				throw new TSqlException(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
			Run("COMMIT");
			inTransaction = false;
			writer.EnvChangeBytes(9, new byte[0], BitConverter.GetBytes(transactionId));
		}

		public void RollbackTransaction(TdsWriter writer)
		{
			if (!inTransaction)
				throw new TSqlException(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
			Run("ROLLBACK");
			inTransaction = false;
			writer.EnvChangeBytes(10, new byte[0], BitConverter.GetBytes(transactionId));
		}

		// ---- statements ----

		private void RunAll(List<Statement> statements, Scope scope)
		{
			foreach (Statement statement in statements)
			{
				if (scope.Returned || scope.Broken || scope.Continued)
					return;
				try
				{
					RunStatement(statement, scope);
				}
				catch (TSqlException e) when (e.StatementOnly && scope.TryDepth == 0 && !abortOnError)
				{
					WriteError(e);
					writer.Done(0x03, 0, 0, scope.InProcedure ? TdsWriter.DoneInProcToken : TdsWriter.DoneToken);
				}
			}
		}

		private void RunStatement(Statement statement, Scope scope)
		{
			switch (statement.Kind)
			{
				case "BLOCK":
					RunAll(statement.Body, scope);
					return;
				case "IF":
					if (Condition(statement.Tokens, scope))
						RunAll(statement.Body, scope);
					else if (statement.Else != null)
						RunStatement(statement.Else, scope);
					return;
				case "WHILE":
					for (int guard = 0; guard < 1000000 && Condition(statement.Tokens, scope); guard++)
					{
						RunAll(statement.Body, scope);
						scope.Continued = false;
						if (scope.Broken || scope.Returned)
							break;
					}
					scope.Broken = false;
					return;
				case "TRY":
					try
					{
						scope.TryDepth++;
						RunAll(statement.Body, scope);
					}
					catch (TSqlException e)
					{
						scope.TryDepth--;
						scope.CaughtError = e;
						if (statement.Else != null)
							RunStatement(statement.Else, scope);
						return;
					}
					scope.TryDepth--;
					return;
			}
			try
			{
				RunSimple(statement, scope);
			}
			catch (SqliteException e)
			{
				throw Errors.FromSqlite(e, statement.Tokens, this);
			}
		}

		private void Done(Scope scope, int command, long count, bool counted)
		{
			rowCount = count;
			int status = 0x01 | (counted && !noCount ? 0x10 : 0) | (inTransaction ? 0x04 : 0);
			writer.Done(status, command, count, scope.InProcedure ? TdsWriter.DoneInProcToken : TdsWriter.DoneToken);
		}

		private void RunSimple(Statement statement, Scope scope)
		{
			List<Token> tokens = statement.Tokens;
			Token second = tokens.Count > 1 ? tokens[1] : null;
			switch (statement.Kind)
			{
				case "SELECT":
				case "WITH":
					Select(tokens, scope);
					return;
				case "INSERT":
				case "UPDATE":
				case "DELETE":
				case "MERGE":
				{
					var modify = new List<Token>(tokens);
					if (statement.Kind == "INSERT" && !modify[1].Is("INTO"))
						modify.Insert(1, new Token(TokenKind.Word, "INTO"));
					if (statement.Kind == "DELETE" && !modify[1].Is("FROM"))
						modify.Insert(1, new Token(TokenKind.Word, "FROM"));
					int output = TopLevelIndex(modify, "OUTPUT");
					long count = formatOnly ? 0 : output > 0 ? Output(modify, output, scope) : NonQuery(modify, scope);
					Done(scope, statement.Kind == "INSERT" ? 0xC3 : statement.Kind == "DELETE" ? 0xC4 : 0xC5, count, true);
					return;
				}
				case "TRUNCATE":
				{
					var delete = new List<Token> { new Token(TokenKind.Word, "DELETE"), new Token(TokenKind.Word, "FROM") };
					delete.AddRange(tokens.Skip(2));
					NonQuery(delete, scope);
					// TRUNCATE starts the table's IDENTITY again at its seed
					int at = 2;
					List<string> table = NameAt(tokens, ref at);
					string schema = SchemaOf(DatabaseOf(table));
					if (Query(DatabaseOf(table), "SELECT COUNT(*) FROM sqlite_master WHERE name = 'sqlite_sequence'")[0][0] is long n && n > 0)
						Execute("DELETE FROM " + (schema == null ? "" : TSql.Quote(schema) + ".") + "sqlite_sequence WHERE name = @p0 COLLATE NOCASE", table[table.Count - 1]);
					Done(scope, 0, 0, false);
					return;
				}
				case "CREATE":
					Create(tokens, scope);
					Done(scope, 0, 0, false);
					return;
				case "DROP":
					Drop(tokens, scope);
					Done(scope, 0, 0, false);
					return;
				case "ALTER":
					Alter(tokens, scope);
					Done(scope, 0, 0, false);
					return;
				case "USE":
					Use(tokens[1].Value);
					return;
				case "DECLARE":
					Declare(tokens, scope);
					return;
				case "SET":
					Set(tokens, scope);
					return;
				case "EXEC":
				case "EXECUTE":
					Exec(tokens, scope);
					return;
				case "BEGIN":
					if (!inTransaction)
					{
						Run("BEGIN");
						inTransaction = true;
						transactionId++;
						writer.EnvChangeBytes(8, BitConverter.GetBytes(transactionId), new byte[0]);
					}
					return;
				case "COMMIT":
					CommitTransaction(writer);
					return;
				case "ROLLBACK":
					RollbackTransaction(writer);
					return;
				case "SAVE":
				case "GO":
				case "GRANT":
				case "DENY":
				case "REVOKE":
				case "CHECKPOINT":
				case "DBCC":
					return;
				case "PRINT":
					writer.Info(0, 0, 1, TdsWriter.Text(Evaluate(tokens.Skip(1).ToList(), scope)));
					return;
				case "RAISERROR":
				{
					int open = 1;
					List<List<Token>> arguments = TSql.SplitCommas(tokens, open + 1, TSql.Closing(tokens, open));
					string message = TdsWriter.Text(Evaluate(arguments[0], scope));
					byte severity = arguments.Count > 1 ? Convert.ToByte(Evaluate(arguments[1], scope)) : (byte)16;
					if (severity > 10)
						throw new TSqlException(50000, message, severity) { StatementOnly = true };
					writer.Info(50000, severity, 1, message);
					return;
				}
				case "RETURN":
					if (tokens.Count > 1)
						scope.ReturnValue = Convert.ToInt32(Evaluate(tokens.Skip(1).ToList(), scope));
					scope.Returned = true;
					return;
				case "BREAK":
					scope.Broken = true;
					return;
				case "CONTINUE":
					scope.Continued = true;
					return;
				default:
					if (tokens[0].IsName)
					{
						// a batch may call a procedure by its name alone
						var call = new List<Token> { new Token(TokenKind.Word, "EXEC") };
						call.AddRange(tokens);
						Exec(call, scope);
						return;
					}
					throw new TSqlException(102, "Incorrect syntax near '" + tokens[0].Value + "'.", 15);
			}
		}

		private void Use(string database)
		{
			if (!databases.Exists(database))
				throw new TSqlException(911, "Database '" + database + "' does not exist. Make sure that the name is entered correctly.");
			if (inTransaction)
				throw new TSqlException(226, "USE statement not allowed within multi-statement transaction.");
			string old = Database;
			Open(database);
			writer.EnvChange(1, Database, old);
			writer.Info(5701, 0, 1, "Changed database context to '" + Database + "'.");
		}

		private void Declare(List<Token> tokens, Scope scope)
		{
			if (tokens.Count > 3 && tokens[1].Kind == TokenKind.Variable && tokens[tokens[2].Is("AS") ? 3 : 2].Is("TABLE"))
			{
				// DECLARE @t TABLE (...): a temporary table of this session under the variable's name
				int open = tokens.FindIndex(t => t.IsSymbol("("));
				var create = new List<Token> { new Token(TokenKind.Word, "CREATE"), new Token(TokenKind.Word, "TABLE"), new Token(TokenKind.Word, "#" + tokens[1].Value) };
				create.AddRange(tokens.Skip(open));
				Run("DROP TABLE IF EXISTS temp." + TSql.Quote("#" + tokens[1].Value));
				CreateTable(create, 2, scope);
				scope.Tables.Add(tokens[1].Value);
				return;
			}
			foreach (List<Token> part in TSql.SplitCommas(tokens, 1, tokens.Count))
			{
				if (part.Count == 0 || part[0].Kind != TokenKind.Variable)
					continue;
				int equals = part.FindIndex(t => t.IsSymbol("="));
				int typeStart = part.Count > 1 && part[1].Is("AS") ? 2 : 1;
				scope.Types[part[0].Value] = ColumnTypes.FromTokens(part, typeStart, part[0].Value);
				scope.Values[part[0].Value] = equals > 0 ? Evaluate(part.Skip(equals + 1).ToList(), scope) : null;
			}
		}

		private void Set(List<Token> tokens, Scope scope)
		{
			if (tokens.Count > 1 && tokens[1].Kind == TokenKind.Variable)
			{
				string name = tokens[1].Value;
				if (!scope.Values.ContainsKey(name))
					throw new TSqlException(137, "Must declare the scalar variable \"" + name + "\".", 15);
				string op = tokens[2].Value;
				object value = Evaluate(tokens.Skip(3).ToList(), scope);
				if (op == "+=")
					value = scope.Values[name] is string s ? s + value : (object)(Convert.ToDecimal(scope.Values[name]) + Convert.ToDecimal(value));
				else if (op == "-=")
					value = Convert.ToDecimal(scope.Values[name]) - Convert.ToDecimal(value);
				scope.Values[name] = value;
				return;
			}
			if (tokens.Count > 2 && tokens[1].Is("NOCOUNT"))
				noCount = tokens[2].Is("ON");
			if (tokens.Count > 2 && tokens[1].Is("FMTONLY"))
				formatOnly = tokens[2].Is("ON");
			if (tokens.Count > 2 && tokens[1].Is("XACT_ABORT"))
				abortOnError = tokens[2].Is("ON");
			// other SET options (ANSI_NULLS, QUOTED_IDENTIFIER, XACT_ABORT, ...) keep this server's behaviour
		}

		// ---- queries ----

		private SqliteCommand Command(Translation translation, Scope scope)
		{
			CaseSensitiveLike(translation.Sql);
			var command = new SqliteCommand(translation.Sql, connection);
			foreach (string name in translation.Variables)
			{
				if (!scope.Values.ContainsKey(name))
					throw new TSqlException(137, "Must declare the scalar variable \"" + name + "\".", 15);
				command.Parameters.Add(new SqliteParameter(name, Functions.ToSqlite(scope.Values[name])));
			}
			return command;
		}

		private long NonQuery(List<Token> tokens, Scope scope)
		{
			Translation translation = Translate(tokens, scope);
			using (SqliteCommand command = Command(translation, scope))
				return command.ExecuteNonQuery();
		}

		private static int TopLevelIndex(List<Token> tokens, string word)
		{
			int depth = 0;
			for (int i = 0; i < tokens.Count; i++)
			{
				if (tokens[i].IsSymbol("(")) depth++;
				if (tokens[i].IsSymbol(")")) depth--;
				if (depth == 0 && tokens[i].Is(word)) return i;
			}
			return -1;
		}

		/// <summary>
		/// INSERT/UPDATE/DELETE ... OUTPUT inserted.x, deleted.y [INTO target [(columns)]]: the rows the statement
		/// changed (SQLite's RETURNING), sent as a result or inserted into the target.
		/// </summary>
		private long Output(List<Token> tokens, int output, Scope scope)
		{
			int end = output + 1, depth = 0, into = -1;
			for (; end < tokens.Count; end++)
			{
				if (tokens[end].IsSymbol("(")) depth++;
				if (tokens[end].IsSymbol(")")) depth--;
				if (depth != 0) continue;
				if (tokens[end].Is("INTO") && into < 0) into = end;
				else if (tokens[end].Is("VALUES") || tokens[end].Is("SELECT") || tokens[end].Is("DEFAULT") || tokens[end].Is("WHERE") || tokens[end].Is("FROM")) break;
			}
			var expressions = tokens.GetRange(output + 1, (into > 0 ? into : end) - output - 1);
			for (int k = expressions.Count - 2; k >= 0; k--)
				if ((expressions[k].Is("inserted") || expressions[k].Is("deleted")) && expressions[k + 1].IsSymbol("."))
					expressions.RemoveRange(k, 2);
			var statement = tokens.Take(output).Concat(tokens.Skip(end)).ToList();
			statement.Add(new Token(TokenKind.Word, "RETURNING"));
			statement.AddRange(expressions);
			var rows = new List<object[]>();
			var columns = new List<SqlColumn>();
			Translation translation = Translate(statement, scope);
			using (SqliteCommand command = Command(translation, scope))
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					var row = new object[reader.FieldCount];
					for (int i = 0; i < row.Length; i++)
						row[i] = Value(reader, i);
					rows.Add(row);
				}
				for (int i = 0; i < reader.FieldCount; i++)
				{
					string declared = null;
					try { declared = reader.GetDataTypeName(i); } catch (Exception) { }
					columns.Add(ColumnTypes.ForResult(reader.GetName(i), declared, null, rows.Select(r => r[i])));
				}
			}
			if (into > 0)
			{
				var target = tokens.GetRange(into + 1, end - into - 1);
				foreach (object[] row in rows)
				{
					var insert = new List<Token> { new Token(TokenKind.Word, "INSERT"), new Token(TokenKind.Word, "INTO") };
					insert.AddRange(target);
					insert.Add(new Token(TokenKind.Word, "VALUES"));
					insert.Add(new Token(TokenKind.Symbol, "("));
					var inner = new Scope { Tables = scope.Tables };
					for (int i = 0; i < row.Length; i++)
					{
						if (i > 0) insert.Add(new Token(TokenKind.Symbol, ","));
						insert.Add(new Token(TokenKind.Variable, "@output" + i));
						inner.Values["@output" + i] = row[i] is DBNull ? null : row[i];
					}
					insert.Add(new Token(TokenKind.Symbol, ")"));
					NonQuery(insert, inner);
				}
			}
			else
			{
				foreach (object[] row in rows)
					for (int i = 0; i < row.Length; i++)
						row[i] = ColumnTypes.Convert(columns[i], row[i]);
				writer.Columns(columns);
				foreach (object[] row in rows)
					writer.Row(row);
			}
			return rows.Count;
		}

		/// <summary>The value of an expression (the first column of its first row).</summary>
		private object Evaluate(List<Token> expression, Scope scope)
		{
			var tokens = new List<Token> { new Token(TokenKind.Word, "SELECT") };
			tokens.AddRange(expression);
			Translation translation = Translate(tokens, scope);
			try
			{
				using (SqliteCommand command = Command(translation, scope))
				using (SqliteDataReader reader = command.ExecuteReader())
					return reader.Read() ? Value(reader, 0) : null;
			}
			catch (SqliteException e)
			{
				throw Errors.FromSqlite(e, tokens, this);
			}
		}

		private bool Condition(List<Token> condition, Scope scope)
		{
			var tokens = new List<Token> { new Token(TokenKind.Word, "CASE"), new Token(TokenKind.Word, "WHEN") };
			tokens.AddRange(condition);
			tokens.AddRange(TSql.Tokenize("THEN 1 ELSE 0 END"));
			return Convert.ToInt32(Evaluate(tokens, scope)) == 1;
		}

		private static object Value(SqliteDataReader reader, int i)
		{
			try
			{
				return reader.GetValue(i);
			}
			catch (Exception)
			{
				// a declared type the stored value does not fit (text in a date column)
				try { return reader.GetString(i); } catch (Exception) { return null; }
			}
		}

		private void Select(List<Token> tokens, Scope scope)
		{
			// SELECT @a = x, @b = y ... assigns the last row's values and sends no result
			int start = 1;
			while (start < tokens.Count && (tokens[start].Is("DISTINCT") || tokens[start].Is("ALL")))
				start++;
			bool assigns = start + 1 < tokens.Count && tokens[start].Kind == TokenKind.Variable && tokens[start + 1].IsSymbol("=") && !tokens[start].Value.StartsWith("@@");
			Translation translation = Translate(tokens, scope);
			using (SqliteCommand command = Command(translation, scope))
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				int count = reader.FieldCount;
				if (count == 0)
				{
					// WITH ... INSERT/UPDATE/DELETE
					Done(scope, 0, reader.RecordsAffected, true);
					return;
				}
				var rows = new List<object[]>();
				while (!formatOnly && reader.Read())
				{
					var row = new object[count];
					for (int i = 0; i < count; i++)
						row[i] = Value(reader, i);
					rows.Add(row);
				}
				if (assigns)
				{
					List<string> targets = translation.Assigned;
					if (rows.Count > 0)
						for (int i = 0; i < targets.Count && i < count; i++)
							scope.Values[targets[i]] = rows[rows.Count - 1][i];
					rowCount = rows.Count;
					return;
				}
				var columns = new List<SqlColumn>();
				for (int i = 0; i < count; i++)
				{
					string declared = null;
					try { declared = reader.GetDataTypeName(i); } catch (Exception) { }
					SqlColumn hint = translation.ColumnTypes != null && translation.ColumnTypes.Count == count ? translation.ColumnTypes[i] : null;
					string name = translation.ColumnNames != null && translation.ColumnNames.Count == count && translation.ColumnNames[i] != null ? translation.ColumnNames[i] : reader.GetName(i);
					columns.Add(ColumnTypes.ForResult(name, declared, hint, rows.Select(r => r[i])));
				}
				foreach (object[] row in rows)
					for (int i = 0; i < count; i++)
						row[i] = ColumnTypes.Convert(columns[i], row[i]);
				writer.Columns(columns);
				foreach (object[] row in rows)
					writer.Row(row);
				Done(scope, 0xC1, rows.Count, true);
			}
		}

		// ---- procedures ----

		private void Exec(List<Token> tokens, Scope scope)
		{
			int at = 1;
			if (at < tokens.Count && tokens[at].IsSymbol("("))
			{
				// EXEC (@sql) / EXEC ('...')
				object text = Evaluate(tokens.GetRange(at + 1, TSql.Closing(tokens, at) - at - 1), scope);
				RunAll(TSql.Parse(TSql.Tokenize(Convert.ToString(text))), new Scope { InProcedure = scope.InProcedure });
				return;
			}
			string returnVariable = null;
			if (at + 1 < tokens.Count && tokens[at].Kind == TokenKind.Variable && tokens[at + 1].IsSymbol("="))
			{
				returnVariable = tokens[at].Value;
				at += 2;
			}
			var name = new List<Token>();
			while (at < tokens.Count && (tokens[at].IsName || tokens[at].IsSymbol(".")) && !(name.Count > 0 && name[name.Count - 1].IsName && tokens[at].IsName))
				name.Add(tokens[at++]);
			var arguments = new List<KeyValuePair<string, object>>();
			var outputs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (List<Token> argument in TSql.SplitCommas(tokens, at, tokens.Count))
			{
				List<Token> value = argument;
				string parameter = null;
				if (value.Count >= 2 && value[0].Kind == TokenKind.Variable && value[1].IsSymbol("="))
				{
					parameter = value[0].Value;
					value = value.Skip(2).ToList();
				}
				bool output = value.Count > 1 && (value[value.Count - 1].Is("OUTPUT") || value[value.Count - 1].Is("OUT"));
				if (output)
				{
					value = value.Take(value.Count - 1).ToList();
					outputs[parameter ?? "#" + arguments.Count] = value[0].Value;
				}
				object evaluated = value.Count == 1 && value[0].Is("DEFAULT") ? Procedures.Default
					: value.Count == 1 && value[0].Kind == TokenKind.Word ? value[0].Value
					: Evaluate(value, scope);
				arguments.Add(new KeyValuePair<string, object>(parameter, evaluated));
			}
			Scope inner = CallProcedure(name, arguments, scope);
			foreach (var pair in outputs)
				if (inner.Values.TryGetValue(pair.Key, out object result))
					scope.Values[pair.Value] = result;
			if (returnVariable != null)
				scope.Values[returnVariable] = inner.ReturnValue;
		}

		private Scope CallProcedure(List<Token> nameTokens, List<KeyValuePair<string, object>> arguments, Scope caller)
		{
			List<string> parts = new List<string>();
			foreach (Token token in nameTokens)
				if (token.IsName)
					parts.Add(token.Value);
				else if (token.IsSymbol(".") && (parts.Count == 0 || nameTokens.IndexOf(token) > 0 && nameTokens[nameTokens.IndexOf(token) - 1].IsSymbol(".")))
					parts.Add("");
			string name = parts[parts.Count - 1];
			string database = parts.Count >= 3 ? parts[parts.Count - 3] : null;
			var scope = new Scope { InProcedure = true };
			if (Procedures.RunSystem(this, name, arguments, scope))
				return scope;
			string definition = Procedures.Definition(this, database ?? Database, name);
			if (definition == null)
				throw new TSqlException(2812, "Could not find stored procedure '" + name + "'.");
			string old = Database;
			bool oldNoCount = noCount;
			if (database != null && !string.Equals(database, Database, StringComparison.OrdinalIgnoreCase))
				Open(database);
			try
			{
				List<Token> tokens = TSql.Tokenize(definition);
				List<Token> body = Procedures.BindParameters(tokens, name, arguments, scope);
				RunAll(TSql.Parse(body), scope);
			}
			finally
			{
				noCount = oldNoCount;
				if (!string.Equals(old, Database, StringComparison.OrdinalIgnoreCase))
					Open(old);
			}
			return scope;
		}

		// ---- helpers for the parts in other files ----

		internal SqliteConnection Connection => connection;
		internal Databases Server => databases;
		internal int Spid => session.Spid;
		internal long RowCount => rowCount;
		internal int TransactionCount => inTransaction ? 1 : 0;
		internal TdsWriter Writer => writer;
		internal void SendDone(Scope scope, int command, long count, bool counted) => Done(scope, command, count, counted);

		/// <summary>The SQLite schema name under which a database's tables are reached from this session.</summary>
		internal string SchemaOf(string database)
		{
			if (database == null || string.Equals(database, Database, StringComparison.OrdinalIgnoreCase))
				return null;
			string name = databases.CanonicalName(database);
			if (name == null)
				throw new TSqlException(911, "Database '" + database + "' does not exist. Make sure that the name is entered correctly.");
			if (!attached.Contains(name))
			{
				if (inTransaction)
					throw new TSqlException(3930, "The current transaction cannot reach database '" + name + "' (attach outside a transaction).");
				Execute("ATTACH DATABASE @p0 AS " + TSql.Quote(name), databases.FileOf(name));
				attached.Add(name);
			}
			return name;
		}

		internal void Detach(string database)
		{
			string name = databases.CanonicalName(database);
			if (name != null && attached.Remove(name))
				Run("DETACH DATABASE " + TSql.Quote(name));
		}

		/// <summary>Reads from a database: this session's connection for the current one (its own changes seen), another connection for the rest.</summary>
		internal List<object[]> Query(string database, string sql, params object[] values)
		{
			SqliteConnection target = connection;
			bool own = database != null && !string.Equals(database, Database, StringComparison.OrdinalIgnoreCase);
			if (own)
				target = OpenFile(databases.FileOf(database));
			try
			{
				var rows = new List<object[]>();
				using (var command = Command(sql, target, values))
				using (SqliteDataReader reader = command.ExecuteReader())
					while (reader.Read())
					{
						var row = new object[reader.FieldCount];
						for (int i = 0; i < row.Length; i++)
						{
							object value = Value(reader, i);
							row[i] = value is DBNull ? null : value;
						}
						rows.Add(row);
					}
				return rows;
			}
			finally
			{
				if (own)
					target.Dispose();
			}
		}

		internal void Execute(string sql, params object[] values)
		{
			using (var command = Command(sql, connection, values))
				command.ExecuteNonQuery();
		}

		/// <summary>A statement of this server's own, its values bound as @p0, @p1, ...</summary>
		private static SqliteCommand Command(string sql, SqliteConnection target, object[] values)
		{
			var command = new SqliteCommand(sql, target);
			for (int i = 0; i < values.Length; i++)
				command.Parameters.Add(new SqliteParameter("@p" + i, Functions.ToSqlite(values[i])));
			return command;
		}

		internal void RunInScope(string text, Scope scope) => RunAll(TSql.Parse(TSql.Tokenize(text)), scope);
	}
}

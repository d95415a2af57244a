// Stand-in for Microsoft SQL Server: T-SQL statement tokens to SQLite text. Bracketed and [db].dbo. names,
// TOP, CONVERT, the T-SQL functions, @@IDENTITY, N'' literals, string +, COLLATE, lock hints, catalog names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

namespace SqlServer
{
	public class Translation
	{
		public string Sql;
		public List<string> Variables = new List<string>();
		public List<SqlColumn> ColumnTypes;
		/// <summary>Per select item: null keeps the column's name, "" for an expression without an alias (SQL Server names none).</summary>
		public List<string> ColumnNames;
		public List<string> Assigned = new List<string>();
	}

	public partial class Engine
	{
		private static readonly HashSet<string> LockHints = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
			{ "NOLOCK", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "TABLOCK", "TABLOCKX", "XLOCK", "PAGLOCK", "READUNCOMMITTED", "READCOMMITTED", "SERIALIZABLE", "REPEATABLEREAD", "NOWAIT", "INDEX" };
		private static readonly HashSet<string> OldCatalogs = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
			{ "sysobjects", "sysdatabases", "sysfiles", "syscolumns", "sysusers", "sysindexes" };
		private static readonly Dictionary<string, string> FunctionNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ "ISNULL", "ifnull" }, { "SUBSTRING", "TSQL_SUBSTRING" }, { "LEFT", "TSQL_LEFT" }, { "RIGHT", "TSQL_RIGHT" },
			{ "SCOPE_IDENTITY", "last_insert_rowid" }, { "COUNT_BIG", "count" }, { "CEILING", "TSQL_CEILING" },
			{ "FLOOR", "TSQL_FLOOR" }, { "POWER", "TSQL_POWER" }, { "SYSDATETIME", "GETDATE" }, { "CURRENT_TIMESTAMP", "GETDATE" },
		};

		public Translation Translate(List<Token> input, Scope scope)
		{
			var tokens = new List<Token>(input);
			var translation = new Translation();
			Rewrite(tokens, scope, translation);
			if (tokens.Count > 0 && tokens[0].Is("SELECT"))
				translation.ColumnTypes = SelectTypes(tokens, scope, translation);
			var sql = new StringBuilder();
			HashSet<string> textColumns = null;
			for (int i = 0; i < tokens.Count; i++)
			{
				Token token = tokens[i];
				string text;
				switch (token.Kind)
				{
					case TokenKind.String:
						text = TSql.Literal(token.Value);
						break;
					case TokenKind.Binary:
						text = "X'" + (token.Value.Length % 2 == 1 ? "0" : "") + token.Value + "'";
						break;
					case TokenKind.Number:
						text = token.Value;
						break;
					case TokenKind.Variable:
						text = scope.Tables.Contains(token.Value) ? "temp." + TSql.Quote("#" + token.Value) : Variable(token.Value, translation);
						break;
					case TokenKind.Symbol:
						text = token.Value == "!<" ? ">=" : token.Value == "!>" ? "<=" : token.Value;
						if (token.Value == "+" && (Stringish(tokens, i - 1, scope, ref textColumns) || Stringish(tokens, i + 1, scope, ref textColumns)))
							text = "||";
						break;
					default:
						text = Name(tokens, ref i, scope);
						break;
				}
				if (sql.Length > 0)
					sql.Append(' ');
				sql.Append(text);
			}
			translation.Sql = sql.ToString();
			return translation;
		}

		private static readonly HashSet<string> StringFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
			{ "LEFT", "RIGHT", "SUBSTRING", "UPPER", "LOWER", "LTRIM", "RTRIM", "REPLACE", "REPLICATE", "SPACE", "CHAR", "NCHAR", "STR", "DB_NAME", "USER_NAME", "NEWID" };

		/// <summary>Whether the operand next to a + is a string, so that + joins text as in T-SQL: a literal, a text variable, a text column of the statement's tables, a string function or a CAST to text.</summary>
		private bool Stringish(List<Token> tokens, int i, Scope scope, ref HashSet<string> textColumns)
		{
			if (i < 0 || i >= tokens.Count)
				return false;
			Token token = tokens[i];
			if (token.Kind == TokenKind.String)
				return true;
			if (token.Kind == TokenKind.Variable && scope.Types.TryGetValue(token.Value, out SqlColumn type))
				return type.Type == "nvarchar";
			if (token.Kind == TokenKind.Variable && scope.Values.TryGetValue(token.Value, out object value))
				return value is string;
			if (token.Kind == TokenKind.Word && i + 1 < tokens.Count && tokens[i + 1].IsSymbol("("))
				return StringFunctions.Contains(token.Value);
			if (token.IsSymbol(")"))
			{
				int depth = 0, open = i;
				for (; open >= 0; open--)
				{
					if (tokens[open].IsSymbol(")")) depth++;
					if (tokens[open].IsSymbol("(") && --depth == 0) break;
				}
				if (open < 1)
					return false;
				if (tokens[open - 1].Is("CAST"))
				{
					int alias = tokens.FindLastIndex(i, i - open, t => t.Is("AS"));
					return alias > 0 && ColumnTypes.IsText(tokens[alias + 1].Value) && tokens[alias + 1].Value.IndexOf("unique", StringComparison.OrdinalIgnoreCase) < 0;
				}
				return tokens[open - 1].Kind == TokenKind.Word && StringFunctions.Contains(tokens[open - 1].Value);
			}
			if (token.IsName && !(i + 1 < tokens.Count && tokens[i + 1].IsSymbol(".")))
			{
				if (textColumns == null)
					textColumns = TextColumns(tokens);
				return textColumns.Contains(token.Value);
			}
			return false;
		}

		/// <summary>The text columns of the tables the statement reads or writes (after FROM, JOIN, UPDATE, INTO).</summary>
		private HashSet<string> TextColumns(List<Token> tokens)
		{
			var columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			for (int i = 0; i + 1 < tokens.Count; i++)
			{
				if (!(tokens[i].Is("FROM") || tokens[i].Is("JOIN") || tokens[i].Is("UPDATE") || tokens[i].Is("INTO")) || !tokens[i + 1].IsName)
					continue;
				int at = i + 1;
				List<string> parts = NameAt(tokens, ref at);
				string database = DatabaseOf(parts);
				if (database != null && !databases.Exists(database))
					continue;
				try
				{
					foreach (object[] column in Query(database, "PRAGMA table_info(" + TSql.Quote(parts[parts.Count - 1]) + ")"))
						if (ColumnTypes.IsText(column[2] as string) && ((string)column[2]).IndexOf("unique", StringComparison.OrdinalIgnoreCase) < 0)
							columns.Add((string)column[1]);
				}
				catch (Mono.Data.Sqlite.SqliteException)
				{
				}
			}
			return columns;
		}

		private string Variable(string name, Translation translation)
		{
			if (!name.StartsWith("@@"))
			{
				if (!translation.Variables.Contains(name, StringComparer.OrdinalIgnoreCase))
					translation.Variables.Add(name);
				return name;
			}
			switch (name.Substring(2).ToUpperInvariant())
			{
				case "IDENTITY": return "last_insert_rowid()";
				case "ROWCOUNT": return rowCount.ToString(CultureInfo.InvariantCulture);
				case "TRANCOUNT": return TransactionCount.ToString(CultureInfo.InvariantCulture);
				case "SPID": return Spid.ToString(CultureInfo.InvariantCulture);
				default: return "NULL";
			}
		}

		/// <summary>Rewrites that change the token list: CONVERT, date parts, lock hints, TOP, SELECT @v = ..., (max).</summary>
		private void Rewrite(List<Token> tokens, Scope scope, Translation translation)
		{
			for (int i = 0; i < tokens.Count; i++)
			{
				Token token = tokens[i];
				bool call = i + 1 < tokens.Count && tokens[i + 1].IsSymbol("(");
				if (token.Is("CONVERT") && call)
				{
					int close = TSql.Closing(tokens, i + 1);
					List<List<Token>> arguments = TSql.SplitCommas(tokens, i + 2, close);
					var cast = new List<Token> { new Token(TokenKind.Word, "CAST"), new Token(TokenKind.Symbol, "(") };
					cast.AddRange(arguments[1]);
					cast.Add(new Token(TokenKind.Word, "AS"));
					cast.AddRange(arguments[0]);
					cast.Add(new Token(TokenKind.Symbol, ")"));
					tokens.RemoveRange(i, close - i + 1);
					tokens.InsertRange(i, cast);
				}
				else if ((token.Is("DATEADD") || token.Is("DATEPART") || token.Is("DATENAME")) && call && i + 2 < tokens.Count && tokens[i + 2].Kind == TokenKind.Word)
					tokens[i + 2] = new Token(TokenKind.String, tokens[i + 2].Value);
				else if (token.Is("WITH") && call && i + 2 < tokens.Count && LockHints.Contains(tokens[i + 2].Value))
				{
					tokens.RemoveRange(i, TSql.Closing(tokens, i + 1) - i + 1);
					i--;
				}
				else if (token.Is("OFFSET") && i + 2 < tokens.Count && (tokens[i + 2].Is("ROWS") || tokens[i + 2].Is("ROW")))
				{
					// OFFSET n ROWS [FETCH NEXT m ROWS ONLY] -> LIMIT m OFFSET n
					Token offset = tokens[i + 1];
					Token fetch = i + 6 < tokens.Count && tokens[i + 3].Is("FETCH") ? tokens[i + 5] : new Token(TokenKind.Number, "-1");
					int end = fetch.Value == "-1" ? i + 3 : i + 8;
					tokens.RemoveRange(i, Math.Min(end, tokens.Count) - i);
					tokens.InsertRange(i, new[] { new Token(TokenKind.Word, "LIMIT"), fetch, new Token(TokenKind.Word, "OFFSET"), offset });
					i += 3;
				}
				else if (token.IsSymbol("(") && i + 2 < tokens.Count && tokens[i + 1].Is("MAX") && tokens[i + 2].IsSymbol(")"))
					tokens[i + 1] = new Token(TokenKind.Number, "-1");
				else if (token.Is("SELECT"))
				{
					int at = i + 1;
					while (at < tokens.Count && (tokens[at].Is("DISTINCT") || tokens[at].Is("ALL")))
						at++;
					if (at < tokens.Count && tokens[at].Is("TOP"))
					{
						int end = at + 2;
						List<Token> limit;
						if (tokens[at + 1].IsSymbol("("))
						{
							end = TSql.Closing(tokens, at + 1) + 1;
							limit = tokens.GetRange(at + 1, end - at - 1);
						}
						else
							limit = new List<Token> { tokens[at + 1] };
						if (end < tokens.Count && tokens[end].Is("PERCENT")) end++;
						if (end + 1 < tokens.Count && tokens[end].Is("WITH") && tokens[end + 1].Is("TIES")) end += 2;
						tokens.RemoveRange(at, end - at);
						int nesting = 0, stop = tokens.Count;
						for (int j = at; j < tokens.Count; j++)
						{
							if (tokens[j].IsSymbol("(")) nesting++;
							if (tokens[j].IsSymbol(")") && --nesting < 0) { stop = j; break; }
							if (nesting == 0 && (tokens[j].Is("UNION") || tokens[j].IsSymbol(";"))) { stop = j; break; }
						}
						tokens.Insert(stop, new Token(TokenKind.Word, "LIMIT"));
						tokens.InsertRange(stop + 1, limit);
					}
					// SELECT @a = x (the outer SELECT: the value goes to the variable), SELECT Name = x (x AS Name)
					int depth = 0;
					for (int j = at; j < tokens.Count; j++)
					{
						if (tokens[j].IsSymbol("(")) depth++;
						if (tokens[j].IsSymbol(")")) depth--;
						if (depth < 0) break;
						if (depth != 0) continue;
						if (tokens[j].Is("FROM") || tokens[j].Is("WHERE") || tokens[j].Is("ORDER") || tokens[j].Is("GROUP") || tokens[j].Is("UNION") || tokens[j].Is("INTO")) break;
						bool itemStart = j == at || tokens[j - 1].IsSymbol(",");
						if (!itemStart || j + 1 >= tokens.Count || !tokens[j + 1].IsSymbol("="))
							continue;
						if (i == 0 && tokens[j].Kind == TokenKind.Variable && !tokens[j].Value.StartsWith("@@"))
						{
							translation.Assigned.Add(tokens[j].Value);
							if (!scope.Values.ContainsKey(tokens[j].Value))
								throw new TSqlException(137, "Must declare the scalar variable \"" + tokens[j].Value + "\".", 15);
							tokens.RemoveRange(j, 2);
						}
						else if (tokens[j].IsName && !tokens[j].Is("CASE"))
						{
							Token alias = tokens[j];
							tokens.RemoveRange(j, 2);
							int end = j, level = 0;
							for (; end < tokens.Count; end++)
							{
								if (tokens[end].IsSymbol("(")) level++;
								if (tokens[end].IsSymbol(")") && --level < 0) break;
								if (level == 0 && (tokens[end].IsSymbol(",") || tokens[end].Is("FROM") || tokens[end].Is("WHERE") || tokens[end].Is("ORDER") || tokens[end].Is("GROUP") || tokens[end].Is("UNION") || tokens[end].Is("INTO"))) break;
							}
							tokens.Insert(end, new Token(TokenKind.Word, "AS"));
							tokens.Insert(end + 1, new Token(TokenKind.Quoted, alias.Value));
						}
					}
				}
			}
		}

		/// <summary>
		/// SQLite's LIKE ignores collations: a statement whose LIKE pattern has a case-sensitive
		/// collation (translated to BINARY) runs with case-sensitive LIKE, every other one without.
		/// </summary>
		private void CaseSensitiveLike(string sql)
		{
			bool on = sql.IndexOf(" LIKE ", StringComparison.OrdinalIgnoreCase) >= 0 && sql.IndexOf("COLLATE BINARY", StringComparison.OrdinalIgnoreCase) >= 0;
			using (var pragma = new SqliteCommand("PRAGMA case_sensitive_like = " + (on ? "ON" : "OFF"), connection))
				pragma.ExecuteNonQuery();
		}

		/// <summary>A name (one to three parts, or a function call, or a keyword) at tokens[i]; i moves past it.</summary>
		private string Name(List<Token> tokens, ref int i, Scope scope)
		{
			Token token = tokens[i];
			bool call = i + 1 < tokens.Count && tokens[i + 1].IsSymbol("(");
			if (token.Kind == TokenKind.Word && call)
				return Function(tokens, ref i, scope);
			if (token.Is("CURRENT_TIMESTAMP"))
				return "GETDATE()";
			if (token.Is("COLLATE") && i + 1 < tokens.Count)
			{
				i++;
				return "COLLATE " + (tokens[i].Value.IndexOf("_CS", StringComparison.OrdinalIgnoreCase) >= 0 || tokens[i].Value.IndexOf("_BIN", StringComparison.OrdinalIgnoreCase) >= 0 ? "BINARY" : "NOCASE");
			}
			Token previous = i > 0 ? tokens[i - 1] : null;
			bool fromContext = previous != null && (previous.Is("FROM") || previous.Is("JOIN") || previous.Is("INTO") || previous.Is("UPDATE") || previous.Is("TABLE"));
			var parts = new List<string> { token.Value };
			bool quoted = token.Kind == TokenKind.Quoted;
			while (i + 1 < tokens.Count && tokens[i + 1].IsSymbol("."))
			{
				if (i + 2 < tokens.Count && tokens[i + 2].IsName)
				{
					parts.Add(tokens[i + 2].Value);
					i += 2;
				}
				else if (i + 2 < tokens.Count && tokens[i + 2].IsSymbol("."))
				{
					parts.Add("");
					i += 1;
				}
				else
					break;
			}
			if (parts.Count == 1)
			{
				if (OldCatalogs.Contains(parts[0]) && fromContext)
					return Catalog(null, parts[0].ToLowerInvariant()) + Alias(tokens, i, parts[0]);
				if (parts[0].StartsWith("#"))
					return "temp." + TSql.Quote(parts[0]);
				return quoted ? TSql.Quote(parts[0]) : parts[0];
			}
			string resolved = Resolve(parts, fromContext);
			return resolved.StartsWith("temp.\"$") && fromContext ? resolved + Alias(tokens, i, parts[parts.Count - 1]) : resolved;
		}

		private static readonly HashSet<string> ClauseWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"WHERE", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER", "ON", "ORDER", "GROUP", "HAVING", "UNION",
			"EXCEPT", "INTERSECT", "LIMIT", "WITH", "SET", "VALUES", "SELECT", "OPTION", "FOR", "AS",
		};

		/// <summary>A catalog view read under its table name keeps that name for the columns it qualifies, unless the query names an alias.</summary>
		private static string Alias(List<Token> tokens, int last, string name)
		{
			Token next = last + 1 < tokens.Count ? tokens[last + 1] : null;
			if (next != null && (next.Is("AS") || (next.IsName && !ClauseWords.Contains(next.Value))))
				return "";
			return " AS " + TSql.Quote(name);
		}

		private string Resolve(List<string> parts, bool fromContext)
		{
			int n = parts.Count;
			string name = parts[n - 1];
			string schema = parts[n - 2];
			string database = n >= 3 ? parts[n - 3] : null;
			if (n >= 3 && (string.Equals(parts[n - 3], "dbo", StringComparison.OrdinalIgnoreCase) || string.Equals(parts[n - 3], "INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase) || string.Equals(parts[n - 3], "sys", StringComparison.OrdinalIgnoreCase)))
				return TSql.Quote(parts[n - 2]) + "." + TSql.Quote(parts[n - 1]);
			if (string.Equals(schema, "INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase) || string.Equals(schema, "sys", StringComparison.OrdinalIgnoreCase))
				return Catalog(database, schema.ToLowerInvariant() + "." + name.ToLowerInvariant());
			bool dbo = schema.Length == 0 || string.Equals(schema, "dbo", StringComparison.OrdinalIgnoreCase);
			if (OldCatalogs.Contains(name) && dbo)
				return Catalog(database, name.ToLowerInvariant());
			if (n == 2 && !dbo)
				return TSql.Quote(schema) + "." + TSql.Quote(name);
			if (name.StartsWith("#"))
				return "temp." + TSql.Quote(name);
			string attachedAs = SchemaOf(database);
			return attachedAs == null ? TSql.Quote(name) : TSql.Quote(attachedAs) + "." + TSql.Quote(name);
		}

		private string Function(List<Token> tokens, ref int i, Scope scope)
		{
			string name = tokens[i].Value;
			int open = i + 1;
			int close = TSql.Closing(tokens, open);
			List<List<Token>> arguments = TSql.SplitCommas(tokens, open + 1, close);
			switch (name.ToUpperInvariant())
			{
				case "USER_NAME":
				case "CURRENT_USER":
					i = close;
					return "'dbo'";
				case "DB_NAME":
					i = close;
					return arguments.Count == 0 ? TSql.Literal(Database) : "(SELECT name FROM " + Catalog(null, "sysdatabases") + " WHERE dbid = " + Translate(arguments[0], scope).Sql + ")";
				case "DB_ID":
				{
					i = close;
					string database = arguments.Count == 0 ? Database : Convert.ToString(Evaluate(arguments[0], scope));
					return databases.Exists(database) ? databases.Id(database).ToString(CultureInfo.InvariantCulture) : "NULL";
				}
				case "OBJECT_ID":
				{
					i = close;
					int? id = ObjectId(Convert.ToString(Evaluate(arguments[0], scope)));
					return id.HasValue ? id.Value.ToString(CultureInfo.InvariantCulture) : "NULL";
				}
				case "IDENT_CURRENT":
				{
					i = close;
					string table = Convert.ToString(Evaluate(arguments[0], scope));
					List<string> parts = SplitName(table);
					string schema = SchemaOf(parts.Count >= 3 ? parts[parts.Count - 3] : null);
					return "(SELECT seq FROM " + (schema == null ? "" : TSql.Quote(schema) + ".") + "sqlite_sequence WHERE name = " + TSql.Literal(parts[parts.Count - 1]) + " COLLATE NOCASE)";
				}
				case "ERROR_MESSAGE":
					i = close;
					return scope.CaughtError == null ? "NULL" : TSql.Literal(scope.CaughtError.Message);
				case "ERROR_NUMBER":
					i = close;
					return scope.CaughtError == null ? "NULL" : scope.CaughtError.Number.ToString(CultureInfo.InvariantCulture);
				case "ERROR_SEVERITY":
					i = close;
					return scope.CaughtError == null ? "NULL" : scope.CaughtError.Severity.ToString(CultureInfo.InvariantCulture);
				case "SERVERPROPERTY":
					// the entity framework asks whether the server is Azure's (5): this one runs here, as an Express (4)
					i = close;
					return string.Equals(Convert.ToString(Evaluate(arguments[0], scope)), "EngineEdition", StringComparison.OrdinalIgnoreCase) ? "4" : "NULL";
			}
			FunctionNames.TryGetValue(name, out string mapped);
			return mapped ?? name;
		}

		/// <summary>The parts of a name such as "[db].[dbo].[T]", "dbo.T", "T".</summary>
		internal static List<string> SplitName(string name)
		{
			var parts = new List<string>();
			List<Token> tokens = TSql.Tokenize(name);
			bool expectName = true;
			foreach (Token token in tokens)
			{
				if (token.IsSymbol("."))
				{
					if (expectName) parts.Add("");
					expectName = true;
				}
				else
				{
					parts.Add(token.Value);
					expectName = false;
				}
			}
			return parts;
		}

		/// <summary>The types of the select list's expressions, where they can be told from the expression (COUNT, @@IDENTITY, CAST, ...).</summary>
		private List<SqlColumn> SelectTypes(List<Token> tokens, Scope scope, Translation translation)
		{
			int at = 1;
			while (at < tokens.Count && (tokens[at].Is("DISTINCT") || tokens[at].Is("ALL")))
				at++;
			int end = at, depth = 0;
			for (; end < tokens.Count; end++)
			{
				if (tokens[end].IsSymbol("(")) depth++;
				if (tokens[end].IsSymbol(")")) depth--;
				if (depth == 0 && (tokens[end].Is("FROM") || tokens[end].Is("INTO") || tokens[end].Is("WHERE") || tokens[end].Is("ORDER") || tokens[end].Is("GROUP") || tokens[end].Is("UNION") || tokens[end].Is("LIMIT") || tokens[end].Is("HAVING")))
					break;
			}
			var types = new List<SqlColumn>();
			translation.ColumnNames = new List<string>();
			foreach (List<Token> item in TSql.SplitCommas(tokens, at, end))
			{
				bool plain = item.Select((t, k) => k % 2 == 0 ? t.IsName : t.IsSymbol(".")).All(b => b);
				bool named = plain || TopLevel(item, "AS") > 0 || (item.Count > 2 && item[0].IsName && item[1].IsSymbol("="))
					|| (item.Count > 1 && item[item.Count - 1].IsName && !item[item.Count - 2].IsSymbol(".") && !item[item.Count - 1].Is("END"));
				translation.ColumnNames.Add(named ? null : "");
				if (item.Any(t => t.IsSymbol("*")) && (item.Count == 1 || item[item.Count - 1].IsSymbol("*")))
				{
					translation.ColumnNames = null;
					return null;
				}
				List<Token> expression = item;
				int alias = TopLevel(expression, "AS");
				if (alias > 0)
					expression = expression.Take(alias).ToList();
				else if (expression.Count > 1 && expression[expression.Count - 1].IsName && !expression[expression.Count - 2].IsSymbol(".") && !expression[expression.Count - 1].Is("END"))
					expression = expression.Take(expression.Count - 1).ToList();
				if (expression.Count > 2 && expression[0].IsName && expression[1].IsSymbol("="))
					expression = expression.Skip(2).ToList();
				types.Add(ExpressionType(expression, scope));
			}
			return types;
		}

		private static int TopLevel(List<Token> tokens, string word)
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

		private static SqlColumn ExpressionType(List<Token> expression, Scope scope)
		{
			if (expression.Count == 0)
				return null;
			Token first = expression[0];
			if (expression.Count == 1)
			{
				if (first.Kind == TokenKind.Variable)
				{
					if (first.Value.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase))
						return new SqlColumn(null, "numeric") { Precision = 38 };
					if (first.Value.StartsWith("@@"))
						return new SqlColumn(null, "int");
					return scope.Types.TryGetValue(first.Value, out SqlColumn declared) ? declared : null;
				}
				if (first.Kind == TokenKind.String)
					return new SqlColumn(null, "nvarchar", Math.Max(1, first.Value.Length));
				if (first.Kind == TokenKind.Number)
					return first.Value.Contains(".") ? null : new SqlColumn(null, long.Parse(first.Value) > int.MaxValue ? "numeric" : "int") { Precision = 10 };
				if (first.Is("NULL"))
					return new SqlColumn(null, "int");
				if (first.Is("CURRENT_TIMESTAMP"))
					return new SqlColumn(null, "datetime");
				return null;
			}
			if (first.Is("CASE") && expression[expression.Count - 1].Is("END"))
			{
				// the type of the first THEN branch
				int then = TopLevel(expression.Skip(1).ToList(), "THEN") + 1;
				if (then <= 0)
					return null;
				var branch = new List<Token>();
				int depth = 0;
				for (int k = then + 1; k < expression.Count - 1; k++)
				{
					if (expression[k].IsSymbol("(")) depth++;
					if (expression[k].IsSymbol(")")) depth--;
					if (depth == 0 && (expression[k].Is("WHEN") || expression[k].Is("ELSE") || expression[k].Is("CASE"))) break;
					branch.Add(expression[k]);
				}
				return ExpressionType(branch, scope);
			}
			if (first.Kind != TokenKind.Word || !expression[1].IsSymbol("(") || TSql.Closing(expression, 1) != expression.Count - 1)
				return null;
			switch (first.Upper)
			{
				case "COUNT":
				case "LEN":
				case "CHARINDEX":
				case "DATALENGTH":
				case "DATEPART":
				case "YEAR":
				case "MONTH":
				case "DAY":
				case "OBJECT_ID":
				case "DB_ID":
				case "ISNUMERIC":
				case "ERROR_NUMBER":
					return new SqlColumn(null, "int");
				case "MIN":
				case "MAX":
					// the column's type is not told for an aggregate: a date kept by this server is known by its form
					return new SqlColumn(null, ColumnTypes.SameAsValues);
				case "COUNT_BIG":
					return new SqlColumn(null, "bigint");
				case "SCOPE_IDENTITY":
				case "IDENT_CURRENT":
					return new SqlColumn(null, "numeric") { Precision = 38 };
				case "GETDATE":
				case "SYSDATETIME":
				case "DATEADD":
					return new SqlColumn(null, "datetime");
				case "NEWID":
					return new SqlColumn(null, "uniqueidentifier");
				case "USER_NAME":
				case "DB_NAME":
				case "FILEGROUP_NAME":
					return new SqlColumn(null, "nvarchar", 128);
				case "ERROR_MESSAGE":
					return new SqlColumn(null, "nvarchar", 4000);
				case "CAST":
				{
					int alias = expression.FindLastIndex(t => t.Is("AS"));
					return alias > 0 ? ColumnTypes.FromTokens(expression.Take(expression.Count - 1).ToList(), alias + 1, null) : null;
				}
			}
			return null;
		}
	}
}

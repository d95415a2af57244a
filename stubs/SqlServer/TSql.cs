// Stand-in for Microsoft SQL Server: T-SQL tokens and the statements of a batch
// (IF/ELSE, BEGIN...END, WHILE, BEGIN TRY/CATCH and simple statements).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServer
{
	public enum TokenKind { Word, Quoted, String, Number, Variable, Symbol, Binary }

	public class Token
	{
		public TokenKind Kind;
		/// <summary>The name of a word or quoted identifier, the content of a string, the text of the rest.</summary>
		public string Value;

		public Token(TokenKind kind, string value)
		{
			Kind = kind;
			Value = value;
		}

		public bool Is(string word) => Kind == TokenKind.Word && string.Equals(Value, word, StringComparison.OrdinalIgnoreCase);
		public bool IsSymbol(string symbol) => Kind == TokenKind.Symbol && Value == symbol;
		public bool IsName => Kind == TokenKind.Word || Kind == TokenKind.Quoted;
		public string Upper => Value.ToUpperInvariant();
		public override string ToString() => Value;
	}

	public class Statement
	{
		public string Kind; // BLOCK, IF, WHILE, TRY, or the first word of a simple statement
		public List<Token> Tokens = new List<Token>();
		public List<Statement> Body = new List<Statement>();
		public Statement Else;
		public string Text;
	}

	public class TSqlException : Exception
	{
		public readonly int Number;
		public readonly byte Severity;
		/// <summary>Ends only its statement (constraint violations, RAISERROR): the batch goes on, as in SQL Server.</summary>
		public bool StatementOnly;

		public TSqlException(int number, string message, byte severity = 16) : base(message)
		{
			Number = number;
			Severity = severity;
		}
	}

	public static class TSql
	{
		private static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "DROP", "ALTER", "IF", "ELSE", "BEGIN", "END", "DECLARE",
			"SET", "EXEC", "EXECUTE", "USE", "PRINT", "RETURN", "WHILE", "TRUNCATE", "COMMIT", "ROLLBACK", "RAISERROR",
			"GO", "GRANT", "DENY", "REVOKE", "SAVE", "BREAK", "CONTINUE", "RESTORE", "BACKUP", "DBCC", "CHECKPOINT",
		};

		public static List<Token> Tokenize(string text)
		{
			var tokens = new List<Token>();
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				if (char.IsWhiteSpace(c)) { i++; continue; }
				if (c == '-' && i + 1 < text.Length && text[i + 1] == '-')
				{
					while (i < text.Length && text[i] != '\n') i++;
					continue;
				}
				if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
				{
					int depth = 0;
					do
					{
						if (text[i] == '/' && i + 1 < text.Length && text[i + 1] == '*') { depth++; i += 2; }
						else if (text[i] == '*' && i + 1 < text.Length && text[i + 1] == '/') { depth--; i += 2; }
						else i++;
					} while (depth > 0 && i < text.Length);
					continue;
				}
				if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < text.Length && text[i + 1] == '\''))
				{
					if (c != '\'') i++;
					var value = new StringBuilder();
					i++;
					while (i < text.Length)
					{
						if (text[i] == '\'')
						{
							if (i + 1 < text.Length && text[i + 1] == '\'') { value.Append('\''); i += 2; continue; }
							i++;
							break;
						}
						value.Append(text[i++]);
					}
					tokens.Add(new Token(TokenKind.String, value.ToString()));
					continue;
				}
				if (c == '[' || c == '"')
				{
					char close = c == '[' ? ']' : '"';
					var value = new StringBuilder();
					i++;
					while (i < text.Length)
					{
						if (text[i] == close)
						{
							if (i + 1 < text.Length && text[i + 1] == close) { value.Append(close); i += 2; continue; }
							i++;
							break;
						}
						value.Append(text[i++]);
					}
					tokens.Add(new Token(TokenKind.Quoted, value.ToString()));
					continue;
				}
				if (c == '0' && i + 1 < text.Length && (text[i + 1] == 'x' || text[i + 1] == 'X'))
				{
					int start = i + 2;
					i = start;
					while (i < text.Length && Uri.IsHexDigit(text[i])) i++;
					tokens.Add(new Token(TokenKind.Binary, text.Substring(start, i - start)));
					continue;
				}
				if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
				{
					int start = i;
					while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.')) i++;
					if (i < text.Length && (text[i] == 'e' || text[i] == 'E') && i + 1 < text.Length && (char.IsDigit(text[i + 1]) || text[i + 1] == '-' || text[i + 1] == '+'))
					{
						i += 2;
						while (i < text.Length && char.IsDigit(text[i])) i++;
					}
					tokens.Add(new Token(TokenKind.Number, text.Substring(start, i - start)));
					continue;
				}
				if (c == '@' || c == '#' || char.IsLetter(c) || c == '_')
				{
					int start = i;
					i++;
					while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '@' || text[i] == '#' || text[i] == '$')) i++;
					string word = text.Substring(start, i - start);
					tokens.Add(new Token(c == '@' ? TokenKind.Variable : TokenKind.Word, word));
					continue;
				}
				string[] pairs = { "<=", ">=", "<>", "!=", "!<", "!>", "||", "+=", "-=" };
				string two = i + 1 < text.Length ? text.Substring(i, 2) : null;
				if (two != null && pairs.Contains(two))
				{
					tokens.Add(new Token(TokenKind.Symbol, two));
					i += 2;
					continue;
				}
				tokens.Add(new Token(TokenKind.Symbol, c.ToString()));
				i++;
			}
			return tokens;
		}

		public static List<Statement> Parse(List<Token> tokens)
		{
			var statements = new List<Statement>();
			int at = 0;
			while (true)
			{
				Statement statement = ParseStatement(tokens, ref at);
				if (statement == null)
					break;
				statements.Add(statement);
			}
			return statements;
		}

		private static void SkipSemicolons(List<Token> tokens, ref int at)
		{
			while (at < tokens.Count && tokens[at].IsSymbol(";")) at++;
		}

		private static Statement ParseStatement(List<Token> tokens, ref int at)
		{
			SkipSemicolons(tokens, ref at);
			if (at >= tokens.Count)
				return null;
			Token first = tokens[at];
			if (first.Is("BEGIN") && at + 1 < tokens.Count && (tokens[at + 1].Is("TRY")))
			{
				at += 2;
				var statement = new Statement { Kind = "TRY" };
				statement.Body = ParseUntilEnd(tokens, ref at, "TRY");
				if (at + 1 < tokens.Count && tokens[at].Is("BEGIN") && tokens[at + 1].Is("CATCH"))
				{
					at += 2;
					statement.Else = new Statement { Kind = "BLOCK", Body = ParseUntilEnd(tokens, ref at, "CATCH") };
				}
				return statement;
			}
			if (first.Is("BEGIN") && !(at + 1 < tokens.Count && (tokens[at + 1].Is("TRAN") || tokens[at + 1].Is("TRANSACTION") || tokens[at + 1].Is("DISTRIBUTED"))))
			{
				at++;
				return new Statement { Kind = "BLOCK", Body = ParseUntilEnd(tokens, ref at, null) };
			}
			if (first.Is("IF") || first.Is("WHILE"))
			{
				at++;
				var statement = new Statement { Kind = first.Upper };
				statement.Tokens = ReadUntilStatement(tokens, ref at, first.Upper);
				Statement then = ParseStatement(tokens, ref at);
				if (then != null)
					statement.Body.Add(then);
				int save = at;
				SkipSemicolons(tokens, ref at);
				if (first.Is("IF") && at < tokens.Count && tokens[at].Is("ELSE"))
				{
					at++;
					statement.Else = ParseStatement(tokens, ref at);
				}
				else
					at = save;
				return statement;
			}
			if (first.Is("CREATE") && at + 1 < tokens.Count && (tokens[at + 1].Is("PROCEDURE") || tokens[at + 1].Is("PROC") || tokens[at + 1].Is("TRIGGER") || tokens[at + 1].Is("VIEW") || tokens[at + 1].Is("FUNCTION")))
			{
				var statement = new Statement { Kind = "CREATE" };
				while (at < tokens.Count && !tokens[at].Is("GO"))
					statement.Tokens.Add(tokens[at++]);
				return statement;
			}
			var simple = new Statement { Kind = first.Kind == TokenKind.Word ? first.Upper : "?" };
			simple.Tokens.Add(first);
			at++;
			simple.Tokens.AddRange(ReadUntilStatement(tokens, ref at, simple.Kind));
			return simple;
		}

		private static List<Statement> ParseUntilEnd(List<Token> tokens, ref int at, string suffix)
		{
			var body = new List<Statement>();
			while (true)
			{
				SkipSemicolons(tokens, ref at);
				if (at >= tokens.Count)
					throw new TSqlException(102, "Incorrect syntax near the end of the batch: END expected.");
				if (tokens[at].Is("END"))
				{
					at++;
					if (suffix != null && at < tokens.Count && tokens[at].Is(suffix))
						at++;
					return body;
				}
				body.Add(ParseStatement(tokens, ref at));
			}
		}

		/// <summary>The tokens of one statement (or an IF condition) up to the next statement's first word at depth 0.</summary>
		private static List<Token> ReadUntilStatement(List<Token> tokens, ref int at, string kind)
		{
			var result = new List<Token>();
			int depth = 0, cases = 0;
			bool seenSet = false, seenSelect = false, seenValues = false;
			while (at < tokens.Count)
			{
				Token token = tokens[at];
				Token previous = result.Count > 0 ? result[result.Count - 1] : null;
				if (token.IsSymbol("(")) depth++;
				else if (token.IsSymbol(")")) depth--;
				else if (depth == 0 && token.IsSymbol(";"))
				{
					if (kind == "IF" || kind == "WHILE")
						break;
					at++;
					break;
				}
				else if (token.Is("CASE")) cases++;
				else if (token.Is("END") && cases > 0) cases--;
				else if (depth == 0 && token.Kind == TokenKind.Word && Starters.Contains(token.Value) && !(token.Is("ELSE") && cases > 0))
				{
					bool goesOn = false;
					if (token.Is("SELECT"))
						goesOn = previous != null && (previous.Is("UNION") || previous.Is("ALL") || previous.Is("EXCEPT") || previous.Is("INTERSECT"))
							|| (kind == "INSERT" && !seenSelect && !seenValues);
					else if (token.Is("SET"))
						goesOn = (kind == "UPDATE" && !seenSet) || kind == "ALTER" || (previous != null && (previous.Is("DELETE") || previous.Is("UPDATE")));
					else if (token.Is("ALTER") || token.Is("DROP"))
						goesOn = kind == "ALTER" && at + 1 < tokens.Count && (tokens[at + 1].Is("COLUMN") || tokens[at + 1].Is("CONSTRAINT"));
					else if (token.Is("DELETE") || token.Is("UPDATE"))
						goesOn = previous != null && previous.Is("ON");
					else if (token.Is("IF"))
						goesOn = kind == "DROP" && result.Count == 1;
					else if (token.Is("EXEC") || token.Is("EXECUTE"))
						goesOn = kind == "INSERT" && !seenSelect && !seenValues;
					if (!goesOn)
						break;
					if (token.Is("SELECT")) seenSelect = true;
					if (token.Is("SET")) seenSet = true;
				}
				if (depth == 0 && token.Is("VALUES")) seenValues = true;
				result.Add(token);
				at++;
			}
			return result;
		}

		/// <summary>Splits tokens at the commas of depth 0.</summary>
		public static List<List<Token>> SplitCommas(List<Token> tokens, int start, int end)
		{
			var parts = new List<List<Token>>();
			var current = new List<Token>();
			int depth = 0;
			for (int i = start; i < end; i++)
			{
				Token token = tokens[i];
				if (token.IsSymbol("(")) depth++;
				if (token.IsSymbol(")")) depth--;
				if (depth == 0 && token.IsSymbol(","))
				{
					parts.Add(current);
					current = new List<Token>();
					continue;
				}
				current.Add(token);
			}
			if (current.Count > 0)
				parts.Add(current);
			return parts;
		}

		/// <summary>The index of the parenthesis that closes the one at open.</summary>
		public static int Closing(List<Token> tokens, int open)
		{
			int depth = 0;
			for (int i = open; i < tokens.Count; i++)
			{
				if (tokens[i].IsSymbol("(")) depth++;
				if (tokens[i].IsSymbol(")") && --depth == 0)
					return i;
			}
			return tokens.Count - 1;
		}

		public static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
		public static string Literal(string text) => "'" + text.Replace("'", "''") + "'";

		/// <summary>T-SQL text of tokens, for messages and stored definitions.</summary>
		public static string Text(IEnumerable<Token> tokens)
		{
			var text = new StringBuilder();
			foreach (Token token in tokens)
			{
				if (text.Length > 0) text.Append(' ');
				switch (token.Kind)
				{
					case TokenKind.Quoted: text.Append('[').Append(token.Value.Replace("]", "]]")).Append(']'); break;
					case TokenKind.String: text.Append("N'").Append(token.Value.Replace("'", "''")).Append('\''); break;
					case TokenKind.Binary: text.Append("0x").Append(token.Value); break;
					default: text.Append(token.Value); break;
				}
			}
			return text.ToString();
		}
	}
}

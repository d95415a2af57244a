// Stand-in for Microsoft SQL Server: SQLite's errors as SQL Server's error numbers and texts.
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

namespace SqlServer
{
	public static class Errors
	{
		public static TSqlException FromSqlite(SqliteException e, List<Token> statement, Engine engine)
		{
			string message = e.Message;
			string detail = After(message, "no such table:");
			if (detail != null)
				return new TSqlException(208, "Invalid object name '" + Written(statement, detail) + "'.");
			detail = After(message, "no such column:");
			if (detail != null)
				return new TSqlException(207, "Invalid column name '" + detail.Split('.').Last() + "'.");
			detail = After(message, "UNIQUE constraint failed:");
			if (detail != null)
			{
				string table = detail.Split('.')[0];
				return new TSqlException(2627, "Violation of PRIMARY KEY constraint 'PK_" + table + "'. Cannot insert duplicate key in object 'dbo." + table + "'.", 14) { StatementOnly = true };
			}
			detail = After(message, "NOT NULL constraint failed:");
			if (detail != null)
			{
				string[] parts = detail.Split('.');
				return new TSqlException(515, "Cannot insert the value NULL into column '" + parts.Last() + "', table '" + engine.Database + ".dbo." + parts[0] + "'; column does not allow nulls. " + (statement.Count > 0 ? statement[0].Upper : "INSERT") + " fails.") { StatementOnly = true };
			}
			if (message.Contains("FOREIGN KEY constraint failed") || message.Contains("CHECK constraint failed"))
				return new TSqlException(547, "The " + (statement.Count > 0 ? statement[0].Upper : "INSERT") + " statement conflicted with a constraint. The statement has been terminated.") { StatementOnly = true };
			detail = After(message, "table");
			if (detail != null && message.Contains("already exists"))
				return new TSqlException(2714, "There is already an object named '" + detail.Replace("already exists", "").Trim().Trim('"') + "' in the database.");
			detail = After(message, "index");
			if (detail != null && message.Contains("already exists"))
				return new TSqlException(1913, "The operation failed because an index or statistics with name '" + detail.Replace("already exists", "").Trim().Trim('"') + "' already exists.");
			if (e.ErrorCode == SQLiteErrorCode.Busy || e.ErrorCode == SQLiteErrorCode.Locked || message.Contains("database is locked") || message.Contains("table is locked"))
			{
				engine.RollbackAfterDeadlock();
				return new TSqlException(1205, "Transaction (Process ID " + engine.SpidText + ") was deadlocked on lock resources with another process and has been chosen as the deadlock victim. Rerun the transaction.", 13);
			}
			detail = After(message, "no such function:");
			if (detail != null)
				return new TSqlException(195, "'" + detail + "' is not a recognized built-in function name.", 15);
			detail = After(message, "near");
			if (detail != null && message.Contains("syntax error"))
				return new TSqlException(102, "Incorrect syntax near '" + detail.Replace(": syntax error", "").Trim().Trim('"') + "'.", 15);
			return new TSqlException(50000, message.Replace("SQLite error", "").Trim());
		}

		private static string After(string message, string marker)
		{
			int at = message.IndexOf(marker, StringComparison.Ordinal);
			return at < 0 ? null : message.Substring(at + marker.Length).Trim();
		}

		/// <summary>The name as the statement wrote it ("dbo.Missing" for [dbo].[Missing]).</summary>
		private static string Written(List<Token> statement, string sqliteName)
		{
			string last = sqliteName.Split('.').Last();
			for (int i = 0; i < statement.Count; i++)
			{
				if (!statement[i].IsName || !string.Equals(statement[i].Value, last, StringComparison.OrdinalIgnoreCase))
					continue;
				var parts = new List<string> { statement[i].Value };
				for (int j = i - 1; j >= 1 && statement[j].IsSymbol("."); j -= 2)
					parts.Insert(0, statement[j - 1].IsName ? statement[j - 1].Value : "");
				return string.Join(".", parts);
			}
			return last;
		}
	}
}

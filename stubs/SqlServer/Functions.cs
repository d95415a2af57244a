// Stand-in for Microsoft SQL Server: the T-SQL built-in functions that SQLite lacks, as SQLite functions,
// and the form in which values are kept in SQLite.
using System;
using System.Globalization;
using Mono.Data.Sqlite;

namespace SqlServer
{
	public static class Functions
	{
		public static void Register()
		{
			foreach (Type type in typeof(Functions).GetNestedTypes())
				if (type.IsSubclassOf(typeof(SqliteFunction)))
					SqliteFunction.RegisterFunction(type);
		}

		/// <summary>A value as SQLite keeps it: dates as ISO text, GUIDs as text, bits as 0/1, money as REAL.</summary>
		public static object ToSqlite(object value)
		{
			switch (value)
			{
				case null: return DBNull.Value;
				case DateTime d: return d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
				case Guid g: return g.ToString().ToUpperInvariant();
				case bool b: return b ? 1L : 0L;
				case decimal m: return decimal.Truncate(m) == m && Math.Abs(m) < long.MaxValue ? (object)(long)m : (double)m;
				default: return value;
			}
		}

		private static string Text(object value) => value == null || value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture);

		private static DateTime Date(object value) => value is DateTime d ? d : DateTime.Parse(Text(value), CultureInfo.InvariantCulture);

		[SqliteFunction(Name = "GETDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
		public class GetDate : SqliteFunction
		{
			public override object Invoke(object[] args) => ToSqlite(DateTime.Now);
		}

		[SqliteFunction(Name = "NEWID", Arguments = 0, FuncType = FunctionType.Scalar)]
		public class NewId : SqliteFunction
		{
			public override object Invoke(object[] args) => ToSqlite(Guid.NewGuid());
		}

		[SqliteFunction(Name = "RAND", Arguments = -1, FuncType = FunctionType.Scalar)]
		public class Rand : SqliteFunction
		{
			private static readonly Random Random = new Random();

			public override object Invoke(object[] args) => Random.NextDouble();
		}

		[SqliteFunction(Name = "LEN", Arguments = 1, FuncType = FunctionType.Scalar)]
		public class Len : SqliteFunction
		{
			public override object Invoke(object[] args) => Text(args[0]) == null ? (object)DBNull.Value : (long)Text(args[0]).TrimEnd(' ').Length;
		}

		[SqliteFunction(Name = "DATALENGTH", Arguments = 1, FuncType = FunctionType.Scalar)]
		public class DataLength : SqliteFunction
		{
			public override object Invoke(object[] args) => args[0] is byte[] b ? b.Length : Text(args[0]) == null ? (object)DBNull.Value : (long)Text(args[0]).Length * 2;
		}

		[SqliteFunction(Name = "CHARINDEX", Arguments = -1, FuncType = FunctionType.Scalar)]
		public class CharIndex : SqliteFunction
		{
			public override object Invoke(object[] args)
			{
				string find = Text(args[0]), text = Text(args[1]);
				if (find == null || text == null)
					return DBNull.Value;
				int start = args.Length > 2 ? Math.Max(1, Convert.ToInt32(args[2])) - 1 : 0;
				if (start > text.Length)
					return 0L;
				return (long)(text.IndexOf(find, start, StringComparison.OrdinalIgnoreCase) + 1);
			}
		}

		[SqliteFunction(Name = "TSQL_SUBSTRING", Arguments = 3, FuncType = FunctionType.Scalar)]
		public class Substring : SqliteFunction
		{
			public override object Invoke(object[] args)
			{
				if (args[0] is DBNull || args[1] is DBNull || args[2] is DBNull)
					return DBNull.Value;
				int length = Convert.ToInt32(args[2]);
				if (length < 0)
					throw new TSqlException(537, "Invalid length parameter passed to the LEFT or SUBSTRING function.");
				if (args[0] is byte[] bytes)
				{
					int from = Math.Max(0, Convert.ToInt32(args[1]) - 1), to = Math.Min(bytes.Length, Convert.ToInt32(args[1]) - 1 + length);
					byte[] part = new byte[Math.Max(0, to - from)];
					if (part.Length > 0) Array.Copy(bytes, from, part, 0, part.Length);
					return part;
				}
				string text = Text(args[0]);
				int start = Convert.ToInt32(args[1]) - 1, end = Math.Min(text.Length, start + length);
				start = Math.Max(0, start);
				return end <= start ? "" : text.Substring(start, end - start);
			}
		}

		[SqliteFunction(Name = "TSQL_LEFT", Arguments = 2, FuncType = FunctionType.Scalar)]
		public class Left : SqliteFunction
		{
			public override object Invoke(object[] args)
			{
				string text = Text(args[0]);
				return text == null ? (object)DBNull.Value : text.Substring(0, Math.Min(text.Length, Math.Max(0, Convert.ToInt32(args[1]))));
			}
		}

		[SqliteFunction(Name = "TSQL_RIGHT", Arguments = 2, FuncType = FunctionType.Scalar)]
		public class Right : SqliteFunction
		{
			public override object Invoke(object[] args)
			{
				string text = Text(args[0]);
				int n = Math.Min(text?.Length ?? 0, Math.Max(0, Convert.ToInt32(args[1])));
				return text == null ? (object)DBNull.Value : text.Substring(text.Length - n);
			}
		}

		[SqliteFunction(Name = "TSQL_CEILING", Arguments = 1, FuncType = FunctionType.Scalar)]
		public class Ceiling : SqliteFunction
		{
			public override object Invoke(object[] args) => args[0] is DBNull ? (object)DBNull.Value : Math.Ceiling(Convert.ToDouble(args[0], CultureInfo.InvariantCulture));
		}

		[SqliteFunction(Name = "TSQL_FLOOR", Arguments = 1, FuncType = FunctionType.Scalar)]
		public class Floor : SqliteFunction
		{
			public override object Invoke(object[] args) => args[0] is DBNull ? (object)DBNull.Value : Math.Floor(Convert.ToDouble(args[0], CultureInfo.InvariantCulture));
		}

		[SqliteFunction(Name = "TSQL_POWER", Arguments = 2, FuncType = FunctionType.Scalar)]
		public class Power : SqliteFunction
		{
			public override object Invoke(object[] args) => Math.Pow(Convert.ToDouble(args[0], CultureInfo.InvariantCulture), Convert.ToDouble(args[1], CultureInfo.InvariantCulture));
		}

		[SqliteFunction(Name = "REPLICATE", Arguments = 2, FuncType = FunctionType.Scalar)]
		public class Replicate : SqliteFunction
		{
			public override object Invoke(object[] args)
			{
				string text = Text(args[0]);
				var result = new System.Text.StringBuilder();
				for (int i = 0; text != null && i < Convert.ToInt32(args[1]); i++)
					result.Append(text);
				return text == null ? (object)DBNull.Value : result.ToString();
			}
		}

		[SqliteFunction(Name = "SPACE", Arguments = 1, FuncType = FunctionType.Scalar)]
		public class Space : SqliteFunction
		{
			public override object Invoke(object[] args) => new string(' ', Math.Max(0, Convert.ToInt32(args[0])));
		}

		[SqliteFunction(Name = "ISNUMERIC", Arguments = 1, FuncType = FunctionType.Scalar)]
		public class IsNumeric : SqliteFunction
		{
			public override object Invoke(object[] args) => double.TryParse(Text(args[0]), NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? 1L : 0L;
		}

		[SqliteFunction(Name = "YEAR", Arguments = 1, FuncType = FunctionType.Scalar)]
		public class Year : SqliteFunction
		{
			public override object Invoke(object[] args) => args[0] is DBNull ? (object)DBNull.Value : (long)Date(args[0]).Year;
		}

		[SqliteFunction(Name = "MONTH", Arguments = 1, FuncType = FunctionType.Scalar)]
		public class Month : SqliteFunction
		{
			public override object Invoke(object[] args) => args[0] is DBNull ? (object)DBNull.Value : (long)Date(args[0]).Month;
		}

		[SqliteFunction(Name = "DAY", Arguments = 1, FuncType = FunctionType.Scalar)]
		public class Day : SqliteFunction
		{
			public override object Invoke(object[] args) => args[0] is DBNull ? (object)DBNull.Value : (long)Date(args[0]).Day;
		}

		[SqliteFunction(Name = "DATEADD", Arguments = 3, FuncType = FunctionType.Scalar)]
		public class DateAdd : SqliteFunction
		{
			public override object Invoke(object[] args)
			{
				if (args[2] is DBNull)
					return DBNull.Value;
				DateTime date = Date(args[2]);
				double n = Convert.ToDouble(args[1], CultureInfo.InvariantCulture);
				switch (Text(args[0]).ToLowerInvariant())
				{
					case "year": case "yy": case "yyyy": return ToSqlite(date.AddYears((int)n));
					case "month": case "mm": case "m": return ToSqlite(date.AddMonths((int)n));
					case "day": case "dd": case "d": case "dayofyear": case "dy": case "y": case "weekday": case "dw": return ToSqlite(date.AddDays(n));
					case "week": case "wk": case "ww": return ToSqlite(date.AddDays(7 * n));
					case "hour": case "hh": return ToSqlite(date.AddHours(n));
					case "minute": case "mi": case "n": return ToSqlite(date.AddMinutes(n));
					case "second": case "ss": case "s": return ToSqlite(date.AddSeconds(n));
					default: return ToSqlite(date.AddMilliseconds(n));
				}
			}
		}

		[SqliteFunction(Name = "DATEPART", Arguments = 2, FuncType = FunctionType.Scalar)]
		public class DatePart : SqliteFunction
		{
			public override object Invoke(object[] args)
			{
				if (args[1] is DBNull)
					return DBNull.Value;
				DateTime date = Date(args[1]);
				switch (Text(args[0]).ToLowerInvariant())
				{
					case "year": case "yy": case "yyyy": return (long)date.Year;
					case "month": case "mm": case "m": return (long)date.Month;
					case "day": case "dd": case "d": return (long)date.Day;
					case "hour": case "hh": return (long)date.Hour;
					case "minute": case "mi": case "n": return (long)date.Minute;
					case "second": case "ss": case "s": return (long)date.Second;
					case "weekday": case "dw": return (long)date.DayOfWeek + 1;
					case "dayofyear": case "dy": case "y": return (long)date.DayOfYear;
					default: return (long)date.Millisecond;
				}
			}
		}

		[SqliteFunction(Name = "FILEGROUP_NAME", Arguments = 1, FuncType = FunctionType.Scalar)]
		public class FileGroupName : SqliteFunction
		{
			public override object Invoke(object[] args) => Convert.ToInt64(args[0] is DBNull ? 0 : args[0]) == 1 ? (object)"PRIMARY" : DBNull.Value;
		}
	}
}

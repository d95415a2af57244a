/*
 * Formatters wrapped around a single format string, used for equality, hashing and display. Date,
 * date-time and time formatters store the string as given. NumberFormatter instead encodes two
 * flags as "bool;bool", parses that text in the Format setter and rebuilds it in the getter. Each
 * concrete formatter clones itself by passing its Format string to a new instance.
 */
using System;

namespace AlraVia.Customization.Lib.Profile
{
	public abstract class AbstractFormatter
	{
		private string format;

		public virtual string Format {
			get { return this.format; }
			set { this.format = value; }
		}

		public AbstractFormatter(string format)
		{
			this.format = format;
		}

		public override string ToString()
		{
			return Format;
		}

		public override bool Equals(object obj)
		{
			// Compares only Format strings, so formatters of different subclasses with the same
			// string are equal; GetHashCode hashes the same string, keeping the two consistent.
			return obj is AbstractFormatter && String.Equals(Format, ((AbstractFormatter)obj).Format);
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}
	}

	public class DateFormatter : AbstractFormatter, ICloneable
	{
		public DateFormatter(string format) : base(format) { }
		public object Clone() { return new DateFormatter(Format); }
	}

	public class DateTimeFormatter : AbstractFormatter, ICloneable
	{
		public DateTimeFormatter(string format) : base(format) { }
		public object Clone() { return new DateTimeFormatter(Format); }
	}

	public class TimeFormatter : AbstractFormatter, ICloneable
	{
		public TimeFormatter(string format) : base(format) { }
		public object Clone() { return new TimeFormatter(Format); }
	}

	public abstract class NumberFormatter : AbstractFormatter
	{
		public bool ShowGroupingSeperator;
		public bool FillToPrecision;

		public NumberFormatter(string format) : base(format)
		{
			// The base constructor stored the raw string without parsing; this assignment runs the
			// overridden setter, so the flags are set and malformed text throws here.
			Format = format;
		}

		/// <summary>
		/// The base receives the already encoded string, and the flags are then assigned directly,
		/// so no parsing happens on this path.
		/// </summary>
		public NumberFormatter(bool showGroupingSeperator, bool fillToPrecision) : base(ToString(showGroupingSeperator, fillToPrecision))
		{
			ShowGroupingSeperator = showGroupingSeperator;
			FillToPrecision = fillToPrecision;
		}

		public override string Format {
			// Rebuilt from the flags on every read, so input is normalised: "true;FALSE" is read
			// back as "True;False".
			get { return ToString(ShowGroupingSeperator, FillToPrecision); }
			set {
				string[] tokens = value.Split(';');
				// Only exactly two ';'-separated parts are accepted, so "True" or
				// "True;False;True" throw FormatException, as does any part that Boolean.Parse
				// rejects.
				if (tokens.Length < 2 || 2 < tokens.Length) {
					throw new FormatException(String.Format("cannot interprete {0} as number formatter", value));
				}
				ShowGroupingSeperator = Boolean.Parse(tokens[0]);
				FillToPrecision = Boolean.Parse(tokens[1]);
			}
		}

		private static string ToString(bool showGroupingSeperator, bool fillToPrecision)
		{
			return showGroupingSeperator.ToString() + ";" + fillToPrecision.ToString();
		}
	}

	public class IntegerFormatter : NumberFormatter, ICloneable
	{
		public IntegerFormatter(string format) : base(format) { }
		public IntegerFormatter(bool showGroupingSeperator, bool fillToPrecision) : base(showGroupingSeperator, fillToPrecision) { }
		public object Clone() { return new IntegerFormatter(Format); }
	}

	public class DecimalFormatter : NumberFormatter, ICloneable
	{
		public DecimalFormatter(string format) : base(format) { }
		public DecimalFormatter(bool showGroupingSeperator, bool fillToPrecision) : base(showGroupingSeperator, fillToPrecision) { }
		public object Clone() { return new DecimalFormatter(Format); }
	}

}

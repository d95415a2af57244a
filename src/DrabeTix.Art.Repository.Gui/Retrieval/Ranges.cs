using System;

namespace DrabeTix.Art.Repository.Gui.Retrieval
{
	/// <summary>
	/// A date filter of a retrieval column: the rows whose date lies from From till Till (both
	/// included). A new range runs from today 0:00 till the end of today.
	/// </summary>
	public class DateTimeRange : ICloneable, IComparable
	{
		private DateTime from;
		private DateTime till;

		public DateTimeRange()
			: this(DateTime.Today, DateTime.Today.AddDays(1).AddMinutes(-1))
		{
		}

		public DateTimeRange(DateTime from, DateTime till)
		{
			this.from = from;
			this.till = till;
		}

		public DateTime From
		{
			get { return from; }
			set { from = value; }
		}

		public DateTime Till
		{
			get { return till; }
			set { till = value; }
		}

		public object Clone()
		{
			return new DateTimeRange(from, till);
		}

		/// <summary>0 for the same range; any other range, and null, compares unequal.</summary>
		public int CompareTo(object obj)
		{
			DateTimeRange other = obj as DateTimeRange;
			if (other == null)
				return 1;
			int result = from.CompareTo(other.from);
			return result != 0 ? result : till.CompareTo(other.till);
		}
	}

	/// <summary>
	/// A number filter of a retrieval column: the rows whose value lies from From till Till (both
	/// included, neither negative). A new range is 0 to 0.
	/// </summary>
	public class PositiveIntRange : ICloneable, IComparable
	{
		private int from;
		private int till;

		public PositiveIntRange()
		{
		}

		public PositiveIntRange(int from, int till)
		{
			From = from;
			Till = till;
		}

		public int From
		{
			get { return from; }
			set { if (value < 0) throw new ArgumentOutOfRangeException("value"); from = value; }
		}

		public int Till
		{
			get { return till; }
			set { if (value < 0) throw new ArgumentOutOfRangeException("value"); till = value; }
		}

		public object Clone()
		{
			return new PositiveIntRange(from, till);
		}

		/// <summary>0 for the same range; any other range, and null, compares unequal.</summary>
		public int CompareTo(object obj)
		{
			PositiveIntRange other = obj as PositiveIntRange;
			if (other == null)
				return 1;
			int result = from.CompareTo(other.from);
			return result != 0 ? result : till.CompareTo(other.till);
		}
	}
}

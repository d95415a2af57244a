using System.Collections.Generic;

namespace ZENRATOR.Table
{
	/// <summary>
	/// A border between cells found by the whitespace analysis: a vertical or horizontal line at
	/// a position (x for vertical, y for horizontal) from Start to End, with the depth of the
	/// subdivision that found it and the number of separators that cross it.
	/// </summary>
	public class SeparatorLine
	{
		public SeparatorLine(bool vertical, int position, int start, int end, int depth, int crossingPoints)
		{
			Vertical = vertical;
			Position = position;
			Start = start;
			End = end;
			Depth = depth;
			CrossingPoints = crossingPoints;
		}

		public bool Vertical { get; private set; }
		public int Position { get; private set; }
		public int Start { get; private set; }
		public int End { get; set; }
		public int Depth { get; set; }
		public int CrossingPoints { get; private set; }

		public void IncrementCrossingPoints()
		{
			CrossingPoints++;
		}

		/// <summary>
		/// A vertical and a horizontal separator cross where each one's position lies on the other.
		/// </summary>
		public bool Crosses(SeparatorLine other)
		{
			return Vertical != other.Vertical
				&& other.Position >= Start && other.Position <= End
				&& Position >= other.Start && Position <= other.End;
		}

		/// <summary>
		/// The other separator lies on the same line within this one's extent.
		/// </summary>
		public bool Contains(SeparatorLine other)
		{
			return Vertical == other.Vertical && Position == other.Position && Start <= other.Start && other.End <= End;
		}

		/// <summary>
		/// This separator starts on the other one (or where it ends) and reaches beyond its end.
		/// </summary>
		public bool Continues(SeparatorLine other)
		{
			return Vertical == other.Vertical && Position == other.Position
				&& Start >= other.Start && Start <= other.End && End > other.End;
		}

		public override string ToString()
		{
			return string.Format("{0} at {1}: {2}-{3} (depth {4})", Vertical ? "vertical" : "horizontal", Position, Start, End, Depth);
		}
	}

	/// <summary>
	/// Orders separators by position, then by start.
	/// </summary>
	public class SeparatorLineComparer : IComparer<SeparatorLine>
	{
		public int Compare(SeparatorLine a, SeparatorLine b)
		{
			int result = a.Position.CompareTo(b.Position);
			return result != 0 ? result : a.Start.CompareTo(b.Start);
		}
	}

	/// <summary>
	/// Orders table models by their trained rows, most first.
	/// </summary>
	public class TableModelComparerByNumTrainedRows : IComparer<TableModel>
	{
		public int Compare(TableModel a, TableModel b)
		{
			return b.NumAllTrainedRows.CompareTo(a.NumAllTrainedRows);
		}
	}
}

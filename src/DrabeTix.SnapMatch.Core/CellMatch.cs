using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Stores a FeatureStart and a FeatureMatch together, because the feature
	/// that was extracted out of the querytext line must be known to find positions
	/// of FeatureMatches.
	/// </summary>
	public class MatchedCellFeatureStart
	{
		// constructors -----------------------------------------------------------

		/// <summary>
		/// Constructor that couples a feature start and a table cell.
		/// </summary>
		/// <param name="cellFeatureStart"></param>
		public MatchedCellFeatureStart(FeatureStart cellFeatureStart)
		{
			this.cellFeatureStart = cellFeatureStart;
		}

		// public properties ------------------------------------------------------

		/// <summary>
		/// The FeatureStart that is used to create FeatureMatches.
		/// </summary>
		public FeatureStart CellFeatureStart
		{
			get { return cellFeatureStart; }
		}

		/// <summary>
		/// A FeatureMatch assigned to the FeatureStart.
		/// </summary>
		public FeatureMatch FeatureMatch
		{
			get { return featureMatch; }
			set { featureMatch = value; }
		}


		// public methods ---------------------------------------------------------

		/// <summary>
		/// Only for debugging purposes.
		/// </summary>
		public override string ToString()
		{
			// FeatureMatch may still be null when this is printed.
			string featureMatchStr = (featureMatch == null) ? "null" : featureMatch.ToString();
			return string.Format("{0} {1}", cellFeatureStart.ToString(), featureMatchStr);
		}

		// private storage --------------------------------------------------------

		private FeatureStart cellFeatureStart;
		private FeatureMatch featureMatch;
	}

	/// <summary>
	/// Class that stores a set of MatchedCellFeatureStarts linked to a TableCell.
	/// </summary>
	public class CellMatch
	{
		// constructors -----------------------------------------------------------

		/// <summary>
		/// Constructs a CellMatch without a matchedCellFeatureStarts collection.
		/// MatchedCellFeatureStarts must be added later on.
		/// </summary>
		public CellMatch()
		{
			// An empty column name stands for a cell whose column is not named.
			columnName = "";
			matchedCellFeatureStarts = new List<MatchedCellFeatureStart>();
		}

		/// <summary>
		/// Constructs a CellMatch without a matchedCellFeatureStarts collection.
		/// MatchedCellFeatureStarts must be added later on. 
		/// </summary>
		public CellMatch(string columnName)
		{
			this.columnName = columnName;
			matchedCellFeatureStarts = new List<MatchedCellFeatureStart>();
		}

		/// <summary>
		/// Constructs a CellMatch and initializes it with an existing
		/// matchedCellFeatureStarts collection.
		/// </summary>
		public CellMatch(string columnName, List<MatchedCellFeatureStart> matchedCellFeatureStarts)
		{
			this.columnName = columnName;
			// The list is stored, not copied, so later changes by the caller show up here.
			this.matchedCellFeatureStarts = matchedCellFeatureStarts;
		}

		// public properties ------------------------------------------------------

		/// <summary>
		/// The label of the column in the match input.
		/// </summary>
		public string ColumnName
		{
			get { return columnName; }
			set { columnName = value; }
		}

		/// <summary>
		/// A list of MatchedCellFeatureStarts found in this cell.
		/// </summary>
		public List<MatchedCellFeatureStart> MatchedCellFeatureStarts
		{
			get { return matchedCellFeatureStarts; }
		}


		// public methods ---------------------------------------------------------

		/// <summary>
		/// Only for debugging purposes.
		/// </summary>
		public override string ToString()
		{
			// Only the first match is shown, and nothing after the count when the list is empty.
			return string.Format("Column {0}: {1} matches {2}", columnName, matchedCellFeatureStarts.Count, (matchedCellFeatureStarts.Count == 0) ? "" : matchedCellFeatureStarts[0].ToString());
		}

		// private storage --------------------------------------------------------

		private string columnName;
		private List<MatchedCellFeatureStart> matchedCellFeatureStarts;
	}
}

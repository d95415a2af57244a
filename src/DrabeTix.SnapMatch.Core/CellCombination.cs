using System;
using System.Collections.Generic;
using System.Drawing;


namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Stores the feature to one cell match.
	/// </summary>
	public class CellFeatureMatch
	{
		// constructors -----------------------------------------------------------

		/// <summary>
		/// Constructs an object that is used as temporary storage.
		/// </summary>
		public CellFeatureMatch()
		{
			cellIndex = 0;
			columnName = "";
			feature = null;
		}

		/// <summary>
		/// Constructs an object that references a best fitting feature.
		/// </summary>
		/// <param name="cellIndex"></param>
		/// <param name="columnName"></param>
		/// <param name="feature"></param>
		public CellFeatureMatch(int cellIndex, string columnName, MatchedFeatureStart feature)
		{
			this.cellIndex = cellIndex;
			this.columnName = columnName;
			this.feature = feature;
		}


		// public properties ------------------------------------------------------

		/// <summary>
		/// The cell index in the match input.
		/// </summary>
		public int CellIndex
		{
			get { return cellIndex; }
			set { cellIndex = value; }
		}

		/// <summary>
		/// The label of the column in the match input.
		/// </summary>
		public string ColumnName
		{
			get { return columnName; }
			set { columnName = value; }
		}

		/// <summary>
		/// The best fitting feature or null when there were no features found in this cell.
		/// </summary>
		public MatchedFeatureStart Feature
		{
			get { return feature; }
			set { feature = value; }
		}


		// private storage --------------------------------------------------------

		private int cellIndex;
		private string columnName;
		private MatchedFeatureStart feature;
	}

	/// <summary>
	/// Holds the feature positions of all cells of a match input the and costs
	/// for the location of these features.
	/// The lower the costs the better the match fits to the reference.
	/// </summary>
	public class CellCombination : IComparable<CellCombination>
	{
		// constructors -----------------------------------------------------------

		/// <summary>
		/// Constructs a CellCombination with a first feature match. This 
		/// CellCombination will be used to create further cell combinations.
		/// </summary>
		/// <param name="cellFeatureMatch"></param>
		public CellCombination(CellFeatureMatch cellFeatureMatch)
		{
			// The seed combination takes its feature even when that feature is null, so this
			// constructor must only be called with a match that has a feature; otherwise
			// MatchDistance throws.
			featureStartPositions.Add(cellFeatureMatch.Feature);
			// Only the match distance counts here, weighted by 10000 as in ComputeLocationCosts,
			// so a distance of 1 costs as much as a 10000-pixel-wide bounding box.
			totalCosts = cellFeatureMatch.Feature.MatchDistance * 10000;
			cellFeatureMatches.Add(cellFeatureMatch);
		}

		/// <summary>
		/// Constructs a CellCombination with the feature startpositions of a 
		/// CellCombination and a feature match. The Total matching costs 
		/// will be computed.
		/// </summary>
		public CellCombination(CellCombination cellCombination, CellFeatureMatch cellFeatureMatch, MatchInput matchInput)
		{
			featureStartPositions.AddRange(cellCombination.featureStartPositions);
			if (cellFeatureMatch.Feature != null)
			{
				// The list is kept ordered by Start so the non-coordinate cost can sum gaps
				// between neighbours; inserting at ~idx keeps that order, and an equal Start is
				// inserted before the existing entry.
				int idx = featureStartPositions.BinarySearch(cellFeatureMatch.Feature, new MatchedFeatureStart.PositionComparer());
				if (idx < 0)
					idx = ~idx;
				featureStartPositions.Insert(idx, cellFeatureMatch.Feature);
			}
			// Costs are computed before the cell matches are copied, but ComputeLocationCosts
			// reads only featureStartPositions, so this order is harmless.
			ComputeLocationCosts(matchInput);
			cellFeatureMatches.AddRange(cellCombination.cellFeatureMatches);
			// A null-feature match is still recorded here, so CellFeatureMatches can hold more
			// entries than FeatureStartPositions.
			cellFeatureMatches.Add(cellFeatureMatch);
		}

		// public properties ------------------------------------------------------

		/// <summary>
		/// A list of featurepositions that was found by a FeatureExtraction
		/// of all cells. This list contains MatchedFeatureStart postions for all cells
		/// that where specified in the MatchInput. Some of the feature match 
		/// distances may be greater 0.
		/// The FeatureStartPositions are sorted by their order in the document.
		/// </summary>
		public List<MatchedFeatureStart> FeatureStartPositions
		{
			get { return featureStartPositions; }
		}

		/// <summary>
		/// A list of feature matches. They contain a reference to the best matching
		/// feature. The feature may be null.
		/// </summary>
		public List<CellFeatureMatch> CellFeatureMatches
		{
			get { return cellFeatureMatches; }
		}

		/// <summary>
		/// The total costs of all feature positions. 
		/// </summary>
		public int TotalCosts
		{
			get { return totalCosts; }
		}

		/// <summary>
		/// State of the cell combination regarding compactness.
		/// </summary>
		public CompactState Compactness
		{ 
			get { return compactness; }
			set { compactness = value; }
		}

		// public methods ---------------------------------------------------------

		/// <summary>
		/// Gets the MatchedFeatureStart of this combination that overlaps with the 
		/// given feature start position. Overlap means that the positions intersect.
		/// If non exist null is returned.
		/// </summary>
		/// <param name="featureStart"></param>
		/// <returns></returns>
		public MatchedFeatureStart OverlappingMatchedFeatureStart(FeatureStart featureStart)
		{
			foreach (MatchedFeatureStart matchedFeature in FeatureStartPositions)
			{
				// Half-open interval test: [Start, Start+Length) ranges that only touch at an end
				// do not count as overlapping.
				if (featureStart.Start < matchedFeature.Start + matchedFeature.Length &&
						matchedFeature.Start < featureStart.Start + featureStart.Length)
					return matchedFeature;
			}
			return null;
		}

		/// <summary>
		/// Gets the MatchedFeatureStart that is connected to the given cellIndex
		/// and that is member of the featureMatchFeatureStarts list.
		/// </summary>
		/// <param name="cellIndex"></param>
		/// <param name="featureMatchFeatureStarts"></param>
		/// <returns></returns>
		public MatchedFeatureStart GetMatchedFeatureStartToCell(int cellIndex, IList<MatchedFeatureStart> featureMatchFeatureStarts)
		{
			foreach (CellFeatureMatch cellFeatureMatch in cellFeatureMatches)
			{
				// Contains compares by reference, so only the exact MatchedFeatureStart instances
				// in the given list are found.
				if (cellFeatureMatch.CellIndex == cellIndex
						&& featureMatchFeatureStarts.Contains(cellFeatureMatch.Feature))
					return cellFeatureMatch.Feature;
			}
			return null;
		}

		/// <summary>
		/// Gets the index of the feature start pos to the given cell.
		/// </summary>
		/// <param name="cellIndex"></param>
		/// <returns></returns>
		public int GetFeatureStartPositionIndexToCell(int cellIndex)
		{
			// The argument indexes cellFeatureMatches directly, so it must be below
			// CellFeatureMatches.Count.
			if (cellFeatureMatches[cellIndex].Feature != null)
				for (int i = 0; i < featureStartPositions.Count; i++)
				{
					// Matching is by feature text, so when two positions carry the same value the
					// first in document order is returned.
					if (featureStartPositions[i].Value == cellFeatureMatches[cellIndex].Feature.Value)
						return i;
				}
			return -1;
		}

		/// <summary>
		/// Remove several featurestarts from the cell combination.
		/// </summary>
		/// <param name="removeIndices"></param>
		public void RemoveFeatureStartPositions(List<int> removeIndices)
		{
			for (int i = 0; i < removeIndices.Count; i++)
				RemoveFeatureStartPosition(removeIndices[i]);
		}

		/// <summary>
		/// Removes the featurestart at the given index and removes the linked
		/// cellFeatureMatch.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveFeatureStartPosition(int index)
		{
			if (index >= 0)
			{
				MatchedFeatureStart matchedFeature = featureStartPositions[index];
				foreach (CellFeatureMatch cellMatch in cellFeatureMatches)
				{
					// The first cell match with the same feature text is removed, which need not
					// be the one that created this position.
					if (cellMatch.Feature != null && cellMatch.Feature.Value == matchedFeature.Value)
					{
						cellFeatureMatches.Remove(cellMatch);
						break;
					}
				}
				// Remove uses reference equality on MatchedFeatureStart, so only this exact entry
				// goes even when another has the same value.
				featureStartPositions.Remove(matchedFeature); // removes only by reference
			}
		}

		/// <summary>
		/// Computes the total costs that are based on the width and five times the height
		/// of the bounding box around all matched feature starts. 
		/// The unmatched words are considered by adding 10000 
		/// * matchedFeature.MatchDistance. The lower the costs the better the match fits 
		/// to the reference text line. 
		/// </summary>
		public void ComputeLocationCosts(MatchInput matchInput)
		{
			int unmatchedCosts = 0;

			if (matchInput.HasCoordinates)
			{
				Rectangle boundingRect = Rectangle.Empty;
				for (int i = 0; i < featureStartPositions.Count; i++)
				{
					// Features on a page index below zero are skipped, both for the box and for
					// the unmatched costs.
					Zone zone = matchInput.GetZone(featureStartPositions[i].Pos);

					if (zone.PageIndex >= 0)
					{
						Rectangle rcText = zone.Rect;
						int pageHeight = matchInput.PageZones[zone.PageIndex].Height;
						// Pages are stacked vertically by offsetting Y with the page height, e.g.
						// page 2 with height 1000 moves Y down by 2000, so a box spanning pages
						// grows in height.
						rcText.Y += zone.PageIndex * pageHeight;
						if (boundingRect.IsEmpty)
							boundingRect = rcText;
						else
							boundingRect = Rectangle.Union(boundingRect, rcText);
						unmatchedCosts += featureStartPositions[i].MatchDistance;
					}
				}
				// Height weighs five times the width, e.g. a 300 by 40 box costs 300 + 200 = 500.
				totalCosts = boundingRect.Width + 5 * boundingRect.Height;
			}
			else
			{
				totalCosts = 0;
				// Without coordinates the cost is the sum of squared gaps between consecutive
				// starts, e.g. starts 0, 4, 10 cost 16 + 36 = 52.
				for (int i = 0; i < featureStartPositions.Count - 1; i++) // Quadrat der Abstaende
				{
					int diff = featureStartPositions[i + 1].Start - featureStartPositions[i].Start;
					unmatchedCosts += featureStartPositions[i].MatchDistance;
					totalCosts += diff * diff;
				}
				// This reads the last element and throws on an empty list, so at least one feature
				// start is required here.
				unmatchedCosts += featureStartPositions[featureStartPositions.Count - 1].MatchDistance;
			}
			// Each unit of match distance costs 10000, so a poorly matched feature outweighs
			// nearly any layout cost.
			totalCosts += unmatchedCosts * 10000;
		}

		/// <summary>
		/// CellCombinations will be compared by their number of feature starts
		/// (more first) and then by their total costs.
		/// </summary>
		public int CompareTo(CellCombination other)
		{
			// Arguments are swapped so combinations with more feature starts sort first, then
			// lower costs.
			int cmp = other.featureStartPositions.Count.CompareTo(featureStartPositions.Count);

			if (cmp != 0)
				return cmp;

			return totalCosts.CompareTo(other.totalCosts);
		}

		/// <summary>
		/// To String method used for debugging purposes.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0} matchedFeatures, {1} featureStarts, {2} costs", cellFeatureMatches.Count, featureStartPositions.Count, totalCosts);
		}


		// private storage --------------------------------------------------------

		int totalCosts;
		List<MatchedFeatureStart> featureStartPositions = new List<MatchedFeatureStart>();
		List<CellFeatureMatch> cellFeatureMatches = new List<CellFeatureMatch>();
		CompactState compactness;
	}
}

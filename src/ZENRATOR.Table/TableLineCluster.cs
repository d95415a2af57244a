using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENRATOR.Table
{
	/// <summary>
	/// Combines several table lines that are shifted to each other in horizontal
	/// direction only (speaking in terms of their zones).
	/// </summary>
	public class TableLineCluster
	{
		#region Constructors

		/// <summary>
		/// Constructor. Moves the table lines of the largest cluster from the specified list of table lines into this cluster.
		/// </summary>
		/// <param name="lines">Specifies the list of table lines to cluster.</param>
		/// <param name="parameters">Specifies the clustering parameters.</param>
		/// <param name="features">Specifies the collection of features used for estimating the correctness of a line</param>
		public TableLineCluster(List<TableLine> lines, TableParams parameters, IFeature[] features)
		{
			// Finds the range of horizontal offsets among the lines, so candidate centres only lie
			// at least one tolerance inside that range.
			int maxIndex = Int32.MinValue;
			int minindex = Int32.MaxValue;
			foreach (var line in lines)
			{
				if (line.HorizontalOffset < minindex)
				{
					minindex = line.HorizontalOffset;
				}
				if (line.HorizontalOffset > maxIndex)
				{
					maxIndex = line.HorizontalOffset;
				}
			}
			int maxSize = 0;
			int xOffset = minindex + parameters.LineClusterTolerance;
			// Example: offsets from -3 to 9 with tolerance 2 try centres -1 to 7. If the range is
			// narrower than twice the tolerance, the loop never runs and xOffset stays min +
			// tolerance. Ties keep the leftmost centre.
			for (int i = xOffset; i <= maxIndex - parameters.LineClusterTolerance; i++)
			{
				int size = this.EstimateClusterSize(lines, i, parameters.LineClusterTolerance);
				if (size > maxSize)
				{
					maxSize = size;
					xOffset = i;
				}
			}
			this.Lines = new List<TableLine>(lines.Count);
			for (int i = 0; i < lines.Count; )
			{
				// Confirmed lines, and lines overlapping an already taken line, join regardless of
				// offset; because overlap is checked against lines added so far, list order
				// affects the result.
				if (Math.Abs(lines[i].HorizontalOffset - xOffset) <= parameters.LineClusterTolerance || lines[i].Confirmed || this.OverlapsWithThis(lines[i]))
				{
					this.Lines.Add(lines[i]);
					// Removing from the caller's list at i without advancing i is deliberate; the
					// caller's list shrinks.
					lines.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
			ComputeCosts(features);
			// Lines with no normalisation information count neither way.
			NumNormalizable = this.Lines.Where(x => x.IsNormalizable == true).Count() - this.Lines.Where(x => x.IsNormalizable == false).Count();
		}

		#endregion

		//*********************************************************************

		#region Public Properties

		/// <summary>
		/// Counts the numer of normalizable lines minus non normalizable lines.
		/// </summary>
		public int NumNormalizable { get; private set; }

		/// <summary>
		/// Contains the table lines of this class.
		/// </summary>
		public List<TableLine> Lines { get; private set; }

		/// <summary>
		/// Computes the average costs of the table lines.
		/// </summary>
		public TableLineCosts AvrgCosts { get; private set; }

		/// <summary>
		/// Contains the number of table lines within this cluster.
		/// </summary>
		public int Size
		{
			get
			{
				return Lines.Count;
			}
		}

		#endregion

		//*********************************************************************

		#region Private Methods

		/// <summary>
		/// Computes the costs of all unconfirmed table lines. The features used for the costs computation are
		/// passed as a parameter
		/// </summary>
		/// <param name="features">Specifies features that contribute to the overall costs of the line</param>
		private void ComputeCosts(IFeature[] features)
		{
			this.AvrgCosts = new TableLineCosts(features);
			foreach (var line in this.Lines)
			{
				// Every unconfirmed line must hold TableLineCosts built over the same features,
				// otherwise the cast or Add fails.
				if (!line.Confirmed)
					this.AvrgCosts.Add((TableLineCosts)line.Costs);
			}
			// Divides by all lines, confirmed ones included, although only unconfirmed costs were
			// added; an empty cluster divides by zero and gives NaN.
			this.AvrgCosts.Divide(Lines.Count);
			this.AvrgCosts.ComputeCostsTotal();
		}

		//*********************************************************************

		/// <summary>
		/// Estimates the size of a cluster around a center index with a given uncertainty.
		/// </summary>
		/// <param name="lines">Specifies the list of table lines to estimate.</param>
		/// <param name="center">Specifies the center index of the cluster.</param>
		/// <param name="tolerance">Specifies the allowed tolerance.</param>
		/// <returns>Returns the number of table lines within the estimated cluster.</returns>
		private int EstimateClusterSize(IEnumerable<TableLine> lines, int center, int tolerance)
		{
			int size = 0;
			foreach (var line in lines)
			{
				if (Math.Abs(line.HorizontalOffset - center) <= tolerance)
				{
					size++;
				}
			}
			return size;
		}

		//*********************************************************************

		/// <summary>
		/// Checks whether this cluster overlaps with a specified table line.
		/// Two table lines overlap, if their boundings intersect.
		/// </summary>
		/// <param name="comp">Specifies the table line to compare.</param>
		/// <returns>True, if this cluster overlaps with comp, false otherwise.</returns>
		private bool OverlapsWithThis(TableLine comp)
		{
			foreach (var line in this.Lines)
			{
				if (comp.OverlapsWith(line))
				{
					return true;
				}
			}
			return false;
		}

		//*********************************************************************

		#endregion
	}


	/// <summary>
	/// Compares two table line clusters on the basis of the
	/// number table lines the clusters contains.
	/// </summary>
	public class TableLineClusterComparer : IComparer<TableLineCluster>
	{
		#region IComparer<TableLineCluster> Members

		/// <summary>
		/// Compares two table lines clusters and determines, wheter cluster
		/// a contains more table lines than cluster b.
		/// </summary>
		/// <param name="a">Specifies the first table line cluster to compare.</param>
		/// <param name="b">Specifies the second table line cluster to compare.</param>
		/// <returns>Returns a value less than a value equal to or greater than b,
		/// when cluster a contains less, exactly the same, or more table lines
		/// as cluster b.</returns>
		public int Compare(TableLineCluster a, TableLineCluster b)
		{
			// Arguments are swapped so that descending order applies: clusters with a confirmed
			// line come first, then a higher normalisable balance, then more lines, then lower
			// average costs.
			int i = b.Lines.Any(x => x.Confirmed).CompareTo(a.Lines.Any(x => x.Confirmed));
			if (i == 0)
			{
				i = b.NumNormalizable.CompareTo(a.NumNormalizable);
				if (i == 0)
				{
					i = b.Lines.Count.CompareTo(a.Lines.Count);
					if (i == 0)
					{
						i = a.AvrgCosts.CompareTo(b.AvrgCosts);
					}
				}
			}
			return i;
		}

		#endregion
	}
}

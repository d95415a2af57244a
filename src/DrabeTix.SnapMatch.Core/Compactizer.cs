using System;
using System.Collections.Generic;
using System.Drawing;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Holds a location with additional indices.
	/// </summary>
	public class IndexedLocation
	{
		// constructors -----------------------------------------------------------

		/// <summary>
		/// Default constructor.
		/// </summary>
		public IndexedLocation()
		{
			zone = new Zone();
			// -1 in every index marks an unset location.
			pageHeight = cellIndex = positionIndex = -1;
		}

		/// <summary>
		/// Constructor setting all fields.
		/// </summary>
		/// <param name="zone"></param>
		/// <param name="pageHeight"></param>
		/// <param name="cellIndex"></param>
		/// <param name="positionIndex"></param>
		public IndexedLocation(Zone zone, int pageHeight, int cellIndex, int positionIndex)
		{
			this.zone = zone;
			this.pageHeight = pageHeight;
			this.cellIndex = cellIndex;
			this.positionIndex = positionIndex;
		}


		// public properties ------------------------------------------------------

		/// <summary>
		/// Stores a rectangle to the initialised zone.
		/// </summary>
		public Zone Zone
		{
			get { return zone; }
			set { zone = value; }
		}

		/// <summary>
		/// The height of the page the related rectangle lies on.
		/// </summary>
		public int PageHeight
		{
			get { return pageHeight; }
			set { pageHeight = value; }
		}

		/// <summary>
		/// An index to a model CellCombination and relates to model queryTextLines.
		/// </summary>
		public int CellIndex
		{
			get { return cellIndex; }
			set { cellIndex = value; }
		}

		/// <summary>
		/// An index to a model CellCombination and relates to featureStarts.
		/// </summary>
		public int PositionIndex
		{
			get { return positionIndex; }
			set { positionIndex = value; }
		}


		// private storage --------------------------------------------------------

		Zone zone;
		int pageHeight;
		int cellIndex;
		int positionIndex;
	}

	/// <summary>
	/// List of positions and the way they are interconnected.
	/// </summary>
	public class NeighboursList : List<int>
	{
		// constructors -----------------------------------------------------------

		/// <summary>
		/// Constructor that initialises the list.
		/// </summary>
		public NeighboursList()
		{
			used = false;
		}

		// public properties ------------------------------------------------------

		/// <summary>
		/// Determines whether the list was added to a cluster.
		/// </summary>
		public bool Used
		{
			get { return used; }
			set { used = value; }
		}


		// private storage --------------------------------------------------------

		bool used;
	}

	/// <summary>
	/// List of interconnected CellMatches with a specific location.
	/// </summary>
	public class CellCluster : List<int>, IComparable<CellCluster>
	{
		/// <summary>
		/// Constructs an empty list, used for clusters.
		/// </summary>
		public CellCluster()
			: base()
		{
		}

		/// <summary>
		/// Compare method sorting a list of clusters depending on their item count.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public int CompareTo(CellCluster other)
		{
			// Ascending by size; Compactizer reverses the sorted list so the largest cluster comes
			// first.
			return Count.CompareTo(other.Count);
		}
	}

	/// <summary>
	/// A post processing of the cell combination which is base on removing elements that are
	/// spatially far from the element cluster, but it is not the only possible interpretation.
	/// The user may add presorted cellcombinations to compactify in which case clusters far
	/// away will not be removed.
	/// </summary>
	public class Compactizer
	{
		// constructors -----------------------------------------------------------

		/// <summary>
		/// Constructor that initialises the Compactizer with 
		/// parameters from the retrieval model.
		/// </summary>
		/// <param name="compactParams"></param>
		public Compactizer(CompactnessParameters compactParams)
		{
			this.compactParams = compactParams;
		}

		// public properties ------------------------------------------------------

		/// <summary>
		/// These parameters determine the maximum distances by which an item may be placed apart
		/// from geometrically close items.
		/// </summary>
		public CompactnessParameters CompactParams
		{ 
			get { return compactParams; }
			set { compactParams = value; }
		}

		// public methods ---------------------------------------------------------

		/// <summary>
		/// Delete spatially distant items from cell combinations. List is sorted at the end
		/// because there may a newly created cell combinations that is better than the
		/// one that was processed to achieve compactness.
		/// </summary>
		/// <param name="cellCombinations"></param>
		public void Run(List<CellCombination> cellCombinations, MatchInput matchInput)
		{
			bool listNeedsToBeSorted = false;
			for (int i = 0; i < cellCombinations.Count; i++)
			{
				Run(cellCombinations[i], matchInput);
				if (cellCombinations[i].Compactness == CompactState.MadeCompact)
					listNeedsToBeSorted = true;
			}

			// Only compacted combinations change their costs or counts, so the list is re-sorted
			// only after one did.
			if (listNeedsToBeSorted && cellCombinations.Count > 1) 
				cellCombinations.Sort();
		}

		/// <summary>
		/// Delete spatially distant items from a cell combination which may not necessarily
		/// improve the combination.
		/// </summary>
		/// <param name="cellCombination"></param>
		public void Run(CellCombination cellCombination, MatchInput matchInput)
		{
			// Without parameters or a set maximum distance the combination is left untouched and
			// its Compactness is not changed.
			if (compactParams != null && compactParams.MaxMatchesDistanceSet)
			{
				List<IndexedLocation> compactLocations = GetCompactLocations(cellCombination, matchInput);
				List<NeighboursList> neighboursLists = GetNeighboursLists(compactLocations);
				List<CellCluster> clusters = ClusterCellMatches(neighboursLists);
				// One cluster means every location lies in one connected group, so nothing is
				// removed.
				if (clusters.Count > 1)
				{
					clusters.Sort();
					// After the reverse the largest cluster is at index 0, which
					// DetermineRemoveIndices keeps; on equal sizes which one is kept depends on
					// sort order.
					clusters.Reverse();
					List<int> removeIndices = DetermineRemoveIndices(compactLocations, clusters);
					cellCombination.RemoveFeatureStartPositions(removeIndices);
					// Costs must be recomputed because positions were removed.
					cellCombination.ComputeLocationCosts(matchInput);
					cellCombination.Compactness = CompactState.MadeCompact;
				}
			}
		}

		// private methods --------------------------------------------------------

		/// <summary>
		/// Get a list of all index locations that must be compact.
		/// </summary>
		/// <param name="cellCombination"></param>
		/// <param name="matchInput"></param>
		/// <returns></returns>
		private List<IndexedLocation> GetCompactLocations(CellCombination cellCombination, MatchInput matchInput)
		{
			List<IndexedLocation> compactLocations = new List<IndexedLocation>();

			for (int featureIndex = 0; featureIndex < cellCombination.CellFeatureMatches.Count; featureIndex++)
			{
				// linked CellFeatureMatch maps featureIndex to cellIndex
				int positionIndex = cellCombination.GetFeatureStartPositionIndexToCell(featureIndex);
				if (positionIndex >= 0)
				{
					MatchedFeatureStart matchedFeatureStart = cellCombination.FeatureStartPositions[positionIndex];
					if (compactParams.NeedsToBeCompact(cellCombination.CellFeatureMatches[featureIndex].ColumnName))
					{
						Zone zone = matchInput.GetZone(matchedFeatureStart.Pos);
						// Unlike ComputeLocationCosts there is no check for PageIndex below zero
						// here, so such a zone would throw.
						int pageHeight = matchInput.PageZones[zone.PageIndex].Height;
						IndexedLocation compactLocation = new IndexedLocation(zone, pageHeight, featureIndex, positionIndex);
						compactLocations.Add(compactLocation);
					}
				}
			}

			return compactLocations;
		}

		/// <summary>
		/// Gets a list of neighbour lists each one containing the neigbhbour locations of the list index.
		/// </summary>
		/// <param name="compactLocations"></param>
		/// <returns></returns>
		private List<NeighboursList> GetNeighboursLists(List<IndexedLocation> compactLocations)
		{
			// Configured distances are multiplied by 100, e.g. a setting of 5 allows gaps up to
			// 500 units.
			int horizDistThreshold = 100 * compactParams.HorMaxMatchesDistance;
			int vertDistThreshold = 100 * compactParams.VerMaxMatchesDistance;

			List<NeighboursList> neighbourLists = new List<NeighboursList>();

			for (int loc = 0; loc < compactLocations.Count; loc++)
			{
				IndexedLocation pos = compactLocations[loc];
				NeighboursList neighbours = new NeighboursList();
				neighbours.Add(loc);

				for (int other = 0; other < compactLocations.Count; other++)
				{
					if (other != loc)
					{
						// Zones that overlap on an axis have a gap of zero there, so overlapping
						// zones are always neighbours.
						Size size = ComputeDistance(compactLocations[other], pos);
						if (size.Width <= horizDistThreshold && size.Height <= vertDistThreshold)
							neighbours.Add(other);
					}
				}

				neighbourLists.Add(neighbours);
			}

			return neighbourLists;
		}

		/// <summary>
		/// Splits the neighbour lists into a list of clusters that are to far from each other to be part of
		/// the same interpretation.
		/// </summary>
		/// <param name="neighboursLists"></param>
		/// <returns></returns>
		private static List<CellCluster> ClusterCellMatches(List<NeighboursList> neighboursLists)
		{
			List<CellCluster> clusters = new List<CellCluster>();

			for (int i = 0; i < neighboursLists.Count; i++)
			{
				NeighboursList neighbours = neighboursLists[i];
				if (!neighbours.Used)
				{
					CellCluster cluster = new CellCluster();
					// The neighbour list of i itself is included, since entry 0 is i.
					foreach (int neighbourIndex in neighbours)
					{
						AddToCluster(neighbourIndex, neighboursLists, cluster); 
					}
					clusters.Add(cluster);
				}
			}

			return clusters;
		}

		/// <summary>
		/// Appends the index to a list of indices and their neighbours to the cluster in parameters.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="neighboursLists"></param>
		/// <param name="cluster"></param>
		private static void AddToCluster(int index, List<NeighboursList> neighboursLists, CellCluster cluster)
		{
			// Depth-first flood fill; recursion depth grows with cluster size.
			if (!cluster.Contains(index))
			{
				NeighboursList neighbours = neighboursLists[index];
				if (!neighbours.Used)
				{
					cluster.Add(index);
					foreach (int neighbourIndex in neighbours)
					{
						AddToCluster(neighbourIndex, neighboursLists, cluster);
					}
					// Used is set after recursion, but the Contains check already prevents
					// revisiting within one cluster.
					neighbours.Used = true;
				}
			} 
		}
		
		/// <summary>
		/// Removes all cellmatches from their list index that reside in clusters other than the biggest one.
		/// </summary>
		/// <param name="compactLocations"></param>
		/// <param name="clusters"></param>
		/// <returns></returns>
		private List<int> DetermineRemoveIndices(List<IndexedLocation> compactLocations, List<CellCluster> clusters)
		{
			List<int> removeIndices = new List<int>();
			// Starts at 1 to keep the largest cluster.
			for (int i = 1; i < clusters.Count; i++)
			{
				CellCluster cluster = clusters[i];

				for (int j = 0; j < cluster.Count; j++)
				{
					int index = cluster[j];
					int positionIndex = compactLocations[index].PositionIndex;
					if (positionIndex >= 0)
						removeIndices.Add(positionIndex);
				}
			}
			if (removeIndices.Count > 1)
			{
				removeIndices.Sort();
				// Descending order so removing a higher index never shifts a lower one still to be
				// removed.
				removeIndices.Reverse();  // remove the last positions first otherwise, the positions shift to the left

				for (int i = 0; i < removeIndices.Count - 1; i++) // only allow the first remove index value
				{
					// j-- then j++ leaves j unchanged each pass, so after RemoveAt the next
					// element slides into j and is checked again; this strips runs of equal
					// indices.
					for (int j = i + 1; j < removeIndices.Count; j--, j++) // remove all following after i
					{																															 // j-- because of j++
						if (removeIndices[j] != removeIndices[i])
							break; // remove indices may be identical when a positionindex is member of multiple featurestart positions
						else
							removeIndices.RemoveAt(j);
					}
				}
			}

			return removeIndices; ;
		}

		/// <summary>
		/// Computes the horizontal and vertical gap between the IndexedLocations. Locations on
		/// different pages are placed apart by the average page height per page.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		private static Size ComputeDistance(IndexedLocation a, IndexedLocation b)
		{
			// Gap is the distance between the nearer edges, clamped to zero when the ranges
			// overlap, e.g. 0-100 and 150-200 gives 50.
			int horiz = Math.Max(Math.Max(a.Zone.Left, b.Zone.Left) - Math.Min(a.Zone.Right, b.Zone.Right), 0);
			int vert = Math.Max(Math.Max(a.Zone.Top, b.Zone.Top) - Math.Min(a.Zone.Bottom, b.Zone.Bottom), 0);
			if (a.Zone.PageIndex != b.Zone.PageIndex)
			{
				// Different pages add the page difference times the average page height, e.g. two
				// pages apart with heights 1000 and 1200 add 2200.
				double avgPageHeight = 0.5 * (a.PageHeight + b.PageHeight);
				double distance = Math.Abs(a.Zone.PageIndex - b.Zone.PageIndex) * avgPageHeight;
				vert += (int)Math.Round(distance);
			}

			return new Size(horiz, vert);
		}

		// private storage --------------------------------------------------------

		private CompactnessParameters compactParams;
	}
}

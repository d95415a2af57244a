using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;


namespace DrabeTix.SnapMatch.Core
{
	internal class DuplicateDetection : IDuplicatesDetection
	{
		internal DuplicateDetection(SnapMatchEngine snapMatchEngine)
		{
			this.snapMatchEngine = snapMatchEngine;
			runImplementation = new RunImplementation(snapMatchEngine);
		}

		#region IDuplicatesDetection Members

		public GetCellsToRecordId GetCellsToRecordIdCallBack
		{
			set { runImplementation.GetCellsToRecordIdCallBack = value; }
		}

		public void ComputeDuplicateCandidates()
		{
			// Reset to 0 during computing and set to -1 at the end, which
			// GetNextDuplicateCandidate reads as not started.
			currentPosition = 0;

			IInvertedIndex invertedIndex = snapMatchEngine.InvertedIndex;

			duplicateCandidates = new List<Duplicate>();
			IEnumerable recordReferences = invertedIndex.GetRecords();
			foreach (RecordReference recordReference in recordReferences)
			{
				// get the queryTexts by reading set of Cells by record id
				// deactivate the Record while searching for its duplicates
				int recordNumber = recordReference.DocumentId;
				string queryTextLine = LineFromFile(recordReference.RecordID);

				// The record is made inactive so the search does not match the record against
				// itself, then reactivated.
				recordReference.IsActive = false;
				List<MatchResult> duplicates = runImplementation.FindDataRecordNumbers(new MatchInput(queryTextLine));
				recordReference.IsActive = true;

				foreach (MatchResult match in duplicates)
				{
					// Pairs are stored low/high so A-B and B-A collapse into one candidate in
					// AddDuplicate.
					if (match.RecordIndex < recordNumber)
						AddDuplicate(new Duplicate(match.RecordIndex, recordNumber, match.Confidence));
					else
						AddDuplicate(new Duplicate(recordNumber, match.RecordIndex, match.Confidence));
				}
			}
			// The enumeration may hold resources, so it is disposed only when it supports
			// IDisposable.
			IDisposable disposableRecords = recordReferences as IDisposable;
			if (disposableRecords != null)
				disposableRecords.Dispose();

			// highest confidence first
			duplicateCandidates.Sort();
			// Links are sized after collecting candidates and start empty, so earlier review
			// decisions are discarded.
			InitDuplicateLinks();
			currentPosition = -1;
			maximumPosition = 0;
		}

		public Duplicate GetNextDuplicateCandidate()
		{
			if (currentPosition == -1) // path for first candidate
			{
				if (duplicateCandidates == null || duplicateCandidates.Count == 0)
					return null;

				currentPosition = 0;

				duplicateCandidates[currentPosition].IsVerified = true;
				return duplicateCandidates[currentPosition];
			}
			else
			{
				// find the next duplicate candidate
				while (currentPosition < duplicateCandidates.Count)
				{
					currentPosition++;
					if (currentPosition >= duplicateCandidates.Count)
						break;

					Duplicate nextCandidate = duplicateCandidates[currentPosition];
					int rootLink = DuplicateRootLink(nextCandidate.RecordNumberLow);

					// candidates already visited are returned again when moving forward
					if (rootLink != DuplicateRootLink(nextCandidate.RecordNumberHigh) || rootLink < 0 || nextCandidate.IsVerified)
					{
						nextCandidate.IsVerified = true;
						// maximumPosition bounds which candidates ReComputeDuplicateLinks replays.
						if (maximumPosition < currentPosition)
							maximumPosition = currentPosition;
						return nextCandidate;
					}
				}
			}

			return null; // no further duplicates
		}

		public Duplicate GetPreviousDuplicateCandidate()
		{
			// Stepping back only lands on candidates already shown; unshown ones are skipped.
			int pos = currentPosition - 1; // forward then backward

			while (pos >= 0)
			{
				if (duplicateCandidates[pos].IsVerified)
				{ 
					currentPosition = pos;
					return duplicateCandidates[currentPosition];
				}
				pos--;
			}

			return null; // no further duplicate
		}

		public void SetIsDuplicate(bool value)
		{
			// Acts on the candidate last returned; calling before any navigation uses position -1
			// and throws.
			Duplicate current = duplicateCandidates[currentPosition];
			if (current.IsDuplicate == value)
				return;

			current.IsDuplicate = value;

			if (value) // it's a duplicate -> insert into link schema
				InsertDuplicateLink(current.RecordNumberLow, current.RecordNumberHigh);
			else       // not a duplicate -> just recompute the links, no faster way possible
				ReComputeDuplicateLinks();
		}

		public string[] GetCellsToRecordNumber(int recordNumber)
		{
			if (runImplementation.GetCellsToRecordIdCallBack == null)
				throw new ArgumentNullException("GetCellsToRecordIdCallBack is not set");

			// Numbers past the record count yield null; negative numbers are not checked.
			if (recordNumber >= snapMatchEngine.InvertedIndex.RecordCount)
				return null;

			long recordId = snapMatchEngine.InvertedIndex.GetRecord(recordNumber).RecordID;
			return runImplementation.GetCellsToRecordIdCallBack(recordId);
		}

		public DuplicateCluster[] GetDuplicateClusters()
		{
			List<int> recordNumbersAdded = new List<int>();
			List<DuplicateCluster> duplicateClusters = new List<DuplicateCluster>();

			// Walking from the highest number down reaches each cluster from a record whose chain
			// covers it before its members are visited.
			for (int recordNumber = this.snapMatchEngine.InvertedIndex.RecordCount - 1; recordNumber >= 0; recordNumber--)
			{
				if (recordNumbersAdded.BinarySearch(recordNumber) < 0)
				{
					List<int> clusterItemRecordNumbers = new List<int>();
					int linkedRecordNumber = recordNumber;
					while (linkedRecordNumber >= 0)
					{
						clusterItemRecordNumbers.Add(linkedRecordNumber);
						// Links point from higher to lower numbers, ending at the root with -1.
						linkedRecordNumber = duplicateLinks[linkedRecordNumber];
					}
					if (clusterItemRecordNumbers.Count > 1)
					{
						// The last entry of the chain is the root, the lowest record number, used
						// as representative.
						DuplicateCluster duplicateCluster = new DuplicateCluster(clusterItemRecordNumbers[clusterItemRecordNumbers.Count - 1]);
						duplicateClusters.Add(duplicateCluster);
						for (int k = clusterItemRecordNumbers.Count - 2; k >= 0; k--) // the representant (last in list) is already added
							duplicateCluster.MemberRecordNumbers.Add(clusterItemRecordNumbers[k]);
						recordNumbersAdded.AddRange(clusterItemRecordNumbers);
						// Kept sorted for the BinarySearch above.
						recordNumbersAdded.Sort();
					}
				}
			}

			return duplicateClusters.ToArray();
		}

		public void WriteReport(StreamWriter streamWriter, DuplicateCluster[] clusters)
		{
			int duplicateCount = 0;
			foreach (DuplicateCluster item in clusters)
				duplicateCount += item.MemberRecordNumbers.Count;

			streamWriter.WriteLine("{0} clusters found with {1} duplicates", clusters.Length, duplicateCount);
			int clusterCount = 0;
			foreach (DuplicateCluster cluster in clusters)
			{
				streamWriter.WriteLine("Cluster {0} with {1} duplicates:", clusterCount, cluster.MemberRecordNumbers.Count);
				// Record numbers are mapped to record ids for LineFromFile.
				streamWriter.WriteLine(" Center {0}: {1}", cluster.RepresentantRecordNumber, LineFromFile(snapMatchEngine.InvertedIndex.GetRecord(cluster.RepresentantRecordNumber).RecordID));
				for (int i = 0; i < cluster.MemberRecordNumbers.Count; i++)
				{
					streamWriter.WriteLine("  Mem{0} {1}: {2}", i, cluster.MemberRecordNumbers[i], LineFromFile(snapMatchEngine.InvertedIndex.GetRecord(cluster.MemberRecordNumbers[i]).RecordID));
				}
				clusterCount++;
			}
		}
		#endregion

		/// <summary>
		/// Initialises the duplicateLink array with -1 (no link).
		/// </summary>
		private void InitDuplicateLinks()
		{
			duplicateLinks = new int[snapMatchEngine.InvertedIndex.RecordCount];
			for (int i = 0; i < duplicateLinks.Length; i++)
				duplicateLinks[i] = -1; // no link
		}

		/// <summary>
		/// Links two duplicates together.
		/// </summary>
		/// <param name="recordNumberLow"></param>
		/// <param name="recordNumberHigh"></param>
		private void InsertDuplicateLink(int recordNumberLow, int recordNumberHigh)
		{
			// step 1: collect all recordreferencenumbers in a cluster but with different root
			List<int> collectedNumbers = new List<int>();
			// Both chains are followed to their roots, so the two clusters merge.
			int iRecordNumber = recordNumberHigh;
			while (iRecordNumber >= 0)
			{
				collectedNumbers.Add(iRecordNumber);
				iRecordNumber = duplicateLinks[iRecordNumber];
			}
			iRecordNumber = recordNumberLow;
			while (iRecordNumber >= 0)
			{
				collectedNumbers.Add(iRecordNumber);
				iRecordNumber = duplicateLinks[iRecordNumber];
			}

			// step 2: link lowest to next lowest recordnumber, ...
			collectedNumbers.Sort();

			// step 3: create the links, lowest number at the end
			for (int c = collectedNumbers.Count - 1; c > 0; c--)
				duplicateLinks[collectedNumbers[c]] = collectedNumbers[c - 1];

			// the first one (really lowest recordnumber) is the "root"
			duplicateLinks[collectedNumbers[0]] = -1;
		}

		/// <summary>
		/// Finds the lowest recordnumber in a cluster of linked duplicates
		/// </summary>
		/// <param name="recordNumber"></param>
		/// <returns></returns>
		private int DuplicateRootLink(int recordNumber)
		{
			// Returns the record itself when it has no link.
			if (duplicateLinks[recordNumber] < 0)
				return recordNumber;

			// iterative search
			int nextLink;
			while (true)
			{
				nextLink = duplicateLinks[recordNumber];
				if (nextLink < 0)
					return recordNumber;
				recordNumber = nextLink;
			}
		}

		/// <summary>
		/// Recompute all duplicate links because of a removed link operation.
		/// </summary>
		private void ReComputeDuplicateLinks()
		{
			InitDuplicateLinks();
			// Throws if maximumPosition has not been reached by navigation but the candidates are
			// fewer; it starts at 0, so candidate 0 is always replayed.
			for (int i = 0; i <= maximumPosition; i++)
			{
				Duplicate nextCandidate = duplicateCandidates[i];
				if (nextCandidate.IsDuplicate)
				{
					InsertDuplicateLink(nextCandidate.RecordNumberLow, nextCandidate.RecordNumberHigh);
				}
			}
		}

		/// <summary>
		/// Inserts a duplicate in a sorted list and does not allow adding a duplicate
		/// the second time (only first on first).
		/// </summary>
		/// <param name="duplicate"></param>
		private void AddDuplicate(Duplicate duplicate)
		{
			// DuplicateComparer orders by high then low number, ignoring confidence, so one
			// candidate per record pair is kept.
			int index = duplicateCandidates.BinarySearch(duplicate, new DuplicateDetection.DuplicateComparer());

			// already in list?
			if (index >= 0)
			{
				// On a repeat pair the higher confidence wins.
				if (duplicateCandidates[index].Confidence < duplicate.Confidence)
					duplicateCandidates[index].Confidence = duplicate.Confidence;
			}
			else // negative value means the item was not found
			{
				index = ~index; // BinarySearch returns a 2's complement for missing items
				duplicateCandidates.Insert(index, duplicate);
			}
		}

		/// <summary>
		/// Gets a QueryTextline by record id.
		/// Uses a callback function provided by client, the QueryText retrieval provider.
		/// </summary>
		/// <param name="recordId"></param>
		/// <returns></returns>
		private string LineFromFile(long recordId)
		{
			// The callback must be set; a null callback or result throws here.
			string[] cells = runImplementation.GetCellsToRecordIdCallBack(recordId);

			string cellsToLine = "";
			for (int i = 0; i < cells.Length; i++)
			{
				if (i > 0)
					cellsToLine += "\t";
				cellsToLine += cells[i];
			}

			return cellsToLine;
		}

		/// <summary>
		/// Sorts a list by recordnumber high at first, then recordnumber low
		/// (confidence is not being used (is constant))
		/// </summary>
		public class DuplicateComparer : Comparer<Duplicate>
		{
			public override int Compare(Duplicate x, Duplicate y)
			{
				// sorting the list of duplicates
				// can be (optionally) different from inserting sorted
				// only sort by reference number
				if (x.RecordNumberHigh == y.RecordNumberHigh)
					return x.RecordNumberLow.CompareTo(y.RecordNumberLow);
				return x.RecordNumberHigh.CompareTo(y.RecordNumberHigh);
			}
		}

		private SnapMatchEngine snapMatchEngine;
		private RunImplementation runImplementation;

		private int currentPosition;
		private int maximumPosition;

		// whole list of all possible duplicate combinations
		private List<Duplicate> duplicateCandidates;

		// maintains the SchemaLink structure to allow interactive undo insertDuplicates (see duplicates report)
		// uses the index of the RecordReferences Array in the InvertedIndex
		// a value of -1 means there is no duplicateLink
		private int[] duplicateLinks;
	}
}

using System.IO;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Interface for the duplicate detection in a document
	/// </summary>
	public interface IDuplicatesDetection
	{
		/// <summary>
		/// Compute similar features of the current document as duplicate candidates.
		/// </summary>
		void ComputeDuplicateCandidates();

		/// <returns>Duplicate or null if list is processed</returns>
		Duplicate GetNextDuplicateCandidate();

		/// <summary>
		/// Steps back through the candidate list that GetNextDuplicateCandidate walks forward.
		/// </summary>
		Duplicate GetPreviousDuplicateCandidate();


		/// <summary>
		/// set the duplicate to duplicate
		/// </summary>
		/// <summary>
		/// Reads the cells of a record of the index by its record id.
		/// </summary>
		GetCellsToRecordId GetCellsToRecordIdCallBack { set; }

		void SetIsDuplicate(bool value);

		/// <summary>
		/// Gets the cells to the record number
		/// </summary>
		string[] GetCellsToRecordNumber(int recordNumber);

	    /// <summary>
	    /// The clusters returned here can be passed to WriteReport to write the report.
	    /// </summary>
	    DuplicateCluster[] GetDuplicateClusters();
        void WriteReport(StreamWriter streamWriter, DuplicateCluster[] clusters);
	}
}

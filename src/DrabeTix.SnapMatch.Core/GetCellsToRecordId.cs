namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Callback returning the cells of the record with the given id.
	/// </summary>
	/// <param name="recordId">Id of the record.</param>
	/// <returns>Cells of the record.</returns>
	public delegate string[] GetCellsToRecordId(long recordId);
}

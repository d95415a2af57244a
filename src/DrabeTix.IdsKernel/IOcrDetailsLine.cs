namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Interface for lines with details.
	/// </summary>
	public interface IOcrDetailsLine : IOcrDetailsBase
	{
		#region GeoWords
		/// <summary>
		/// Geometric words of this line, the second level of the details tree.
		/// </summary>
		Cursor GeoWords {get;}
		#endregion
	}
}

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Interface for geometric words with details.
	/// </summary>
	public interface IOcrDetailsGeoWord : IOcrDetailsBase
	{
		#region LogWords
		/// <summary>
		/// Logical words inside this geometric word; one geometric word may hold several.
		/// </summary>
		Cursor LogWords {get;}
		#endregion
	}
}

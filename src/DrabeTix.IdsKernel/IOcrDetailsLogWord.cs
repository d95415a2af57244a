namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Interface for logical words with details.
	/// </summary>
	public interface IOcrDetailsLogWord : IOcrDetailsBase
	{
		#region Characters
		/// <summary>
		/// Characters of this logical word, the leaf level of the details tree.
		/// </summary>
		Cursor Characters {get;}
		#endregion
	}
}

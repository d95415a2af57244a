namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// State of compactness.
	/// </summary>
	public enum CompactState
	{
		/// <summary>
		/// Compact.
		/// </summary>
		Compact = 0,

		/// <summary>
		/// Made compact.
		/// </summary>
		MadeCompact = 1,

		/// <summary>
		/// Not compact.
		/// </summary>
		NotCompact = 2,
	}
}

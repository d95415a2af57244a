namespace DrabeTix.Art.Engine
{
	/// <summary>
	/// Represent an enumeration of the different degrees of ee processing.
	/// </summary>
	public enum IEEProcessDegree
	{
		/// <summary>
		/// No postprocessing
		/// </summary>
		None,
		/// <summary>
		/// Includes post procesing only.
		/// </summary>
		Postprocess,
		/// <summary>
		/// Vote TAC.
		/// </summary>
		VoteTAC,
		/// <summary>
		/// Test And Correct.
		/// </summary>
		TAC,
		/// <summary>
		/// Includes Table processing only.
		/// Deprecated and not longer suorted.
		/// </summary>
		Table
	}
}

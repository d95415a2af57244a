using System;

namespace Bob
{
	/// <summary>
	/// Delegate to change UsePages
	/// </summary>
	/// <param name="newUsedPages">Number of pages used for usage and validation</param>
	public delegate void UsePagesChangedDelegate(ProjectBaseIEE.UsedPages newUsedPages);

	/// <summary>
	/// Delegate to verify changed values
	/// </summary>
	/// <param name="changedParam">The changed param.</param>
	public delegate void NormalizationChangedDelegate(IntelligentNormalization changedParam);

	/// <summary>
	/// Delegate to get the changed Phrases
	/// </summary>
	/// <param name="changedPhrases">The changed phrases.</param>
	public delegate void PhrasesChangedDelegate(string[] changedPhrases);
}

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Last refactoring believed that "profile" will be the right name for what reliably is a collection of (sub)profiles.
	/// A ProfilInfo into which the "SubProfileInfos" are collected.
	/// </summary>
	public enum ESubProfileType
	{
		INPUT,
		PROCESSING,
		STORAGE,
		ARCHIVING,
		STANDALONE,
		/// <summary>
		/// NONE marks a type that matches no sub-profile category.
		/// </summary>
		NONE
	}
}

namespace FENVABEX
{
	/// <summary>
	/// Enumeration with the different Regular expressions 
	/// </summary>
	public enum RegExpType {
		/// <summary>
		/// Values are ordered from fewest to most generalised block instances.
		/// </summary>
		Unknown = 0,	// everything in between just escaped characters remains
		JustAList,		// everything that comes in when threshold is reached for Unknown
		Expression		// what is in after thre threshold for just-a-list is reacehd
	};

}

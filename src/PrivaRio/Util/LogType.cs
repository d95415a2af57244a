namespace AlraVia.Cafe.Util
{
	/// <summary>
	/// Enumeration of LogType(Level)
	/// </summary>

	public enum LogType
	{
		/// <summary>
		/// Numbers 1 to 4 rank general levels; user-facing types start at 11 to keep them apart.
		/// </summary>
		Error = 1,
		Warning = 2,
		ImpNote = 3,
		Info =  4,
		UserError = 11,
		UserWarning = 12,
		/// <summary>
		/// The most detailed level, below Info.
		/// </summary>
		Debug = 5
	}

}

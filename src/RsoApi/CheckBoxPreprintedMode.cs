namespace RsoApi
{
	/// <summary>
	/// </summary>
	public enum CheckBoxPreprintedMode
	{
		/// <summary>
		/// </summary>
		Unknown = -1,

		/// <summary>
		/// </summary>
		On = 1,

		/// <summary>
		/// </summary>
		Off = 2
	}
}

namespace RsoApi
{
	/// <summary>
	/// </summary>
	public enum CheckBoxDirection
	{
		/// <summary>
		/// </summary>
		Horizontal = 0,

		/// <summary>
		/// </summary>
		Vertical = 1
	}
}

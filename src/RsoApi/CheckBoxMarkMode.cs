namespace RsoApi
{
	/// <summary>
	/// </summary>
	public enum CheckBoxMarkMode
	{
		/// <summary>
		/// </summary>
		Check = 0,

		/// <summary>
		/// </summary>
		Fill_In = 1
	}
}

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Defines possible retention types.
	/// </summary>
	public enum RetentionType
	{
		/// <summary>
		/// Zero means no retention is applied.
		/// </summary>
		None = 0,
		ReadOnly = 1,
		FixedDate = 2,
		EventBased = 3,
		Infinite = 4
	}
}

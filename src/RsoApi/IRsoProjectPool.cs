namespace RsoApi
{
	/// <summary>
	/// </summary>
	public interface IRsoProjectPool
	{
		#region Public Methods

		/// <summary>
		/// </summary>
		RsoProjectInfo GetOrCreateProject(RsoFieldDescription taskDescription);

		/// <summary>
		/// </summary>
		RsoProjectInfo GetOrCreateProject(RsoFieldDescription taskDescription, bool withInitialize);

		/// <summary>
		/// </summary>
		int MaxCount
		{ get; set; }

		/// <summary>
		/// </summary>
		int Count
		{ get; }

		/// <summary>
		/// </summary>
		int CreatedCount
		{ get; }

		/// <summary>
		/// </summary>
		int DeletedCount
		{ get; }

		/// <summary>
		/// Clear all Project in the pool.
		/// </summary>
		void Clear();

		#endregion Public Methods
	}
}

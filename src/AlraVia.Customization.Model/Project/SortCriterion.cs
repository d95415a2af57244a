namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Class SortCriterion
    /// </summary>
	public class SortCriterion
	{
        /// <summary>
        /// field identifier
        /// </summary>
		public string FieldIdentifier;

        /// <summary>
        /// flag for ascending or descending
        /// </summary>
		public bool IsAscending;

        /// <summary>
        /// flag for case sensitive or not
        /// </summary>
		public bool IsCaseSensitive;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fieldIdentifier"></param>
        /// <param name="isAscending"></param>
        /// <param name="isCaseSensitive"></param>
		public SortCriterion(string fieldIdentifier, bool isAscending, bool isCaseSensitive)
		{
			// Fields are public and writable, so a criterion can be changed after construction; a
			// null field identifier is not rejected.
			FieldIdentifier = fieldIdentifier;
			IsAscending = isAscending;
			IsCaseSensitive = isCaseSensitive;
		}
	}
}

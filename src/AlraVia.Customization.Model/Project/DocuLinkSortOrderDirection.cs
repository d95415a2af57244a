namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Defines the directions of a custom connector sort order.
    /// </summary>
    public enum DocuLinkSortOrderDirection
    {
        /// <summary>
        /// Undefined is 2, so the default value 0 means Ascending.
        /// </summary>
        Ascending = 0,
        Descending = 1,
        Undefined = 2
    }
}

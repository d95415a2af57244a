namespace AlraVia.Customization.Lib.Profile
{
    /// <summary>
    /// direction to be used for sorting
    /// </summary>
    public enum SortingDirection
    {
        /// <summary>
        /// Members take the default values 0 to 3 in this order. An uninitialized SortingDirection
        /// is therefore Ascending. Inserting or reordering members changes the numbers of the ones
        /// that follow.
        /// </summary>
        Ascending, Descending, AscendingCaseInsensitive, DescendingCaseInsensitive
    };
}

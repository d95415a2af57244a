namespace DrabeTix.Art.Engine
{
    /// <summary>
    /// Represents the types of table rows.
    /// </summary>
    public enum RowType
    {
        /// <summary>
        /// Row is sample row.
        /// </summary>
        Sample = 0,
        /// <summary>
        /// Row is verified row.
        /// </summary>
        Verified = 1,
        /// <summary>
        /// Normal row.
        /// </summary>
        Normal = 2
    }
}

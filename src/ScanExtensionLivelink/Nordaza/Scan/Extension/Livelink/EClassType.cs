namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// The kind of classification list.
    /// </summary>
    public enum EClassType
    {
        /// <summary>
        /// Which classification list to show.
        /// </summary>
        All,
        Favorites,
        Group,
        User,
        Unknown
    }
}

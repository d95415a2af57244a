namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// How the connection to Livelink is established.
    /// </summary>
    public enum ConnectionType
    {
        /// <summary>
        /// Url connects through a web address, Direct to server and port.
        /// </summary>
        Url,
        Direct
    }
}

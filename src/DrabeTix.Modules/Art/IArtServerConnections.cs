namespace DrabeTix.Modules.Art
{
    using System.Collections.ObjectModel;

    using DrabeTix.Art.Repository;

    /// <summary>
    /// interface to pass the ServerConnections to the custom user control of an act-extension
    /// </summary>
    public interface IArtServerConnections
    {
        /// <summary>
        /// Gets and Sets the valid ArtServerConnections
        /// </summary>
        ReadOnlyCollection<ServerConnection> ArtServerConnections { get; set; }
    }
}

using System;

namespace DrabeTix.Extraction.Server
{
    /// <summary>
    /// Interface for a DrabeTix extraction server.
    /// </summary>
    public interface IServer
    {
        /// <summary>
        /// Event indicating that the server is being disposed.
        /// </summary>
        event EventHandler Disposed;
    }
}

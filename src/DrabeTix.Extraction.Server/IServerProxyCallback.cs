namespace DrabeTix.Extraction.Server
{
    /// <summary>
    /// Local interface for callbacks from recognition servers.
    /// </summary>
    public interface IServerProxyCallback
    {
        /// <summary>
        /// The recongition server is ready.
        /// </summary>
        /// <param name="url">The address where the server serving requests.</param>
        void ProcessReady(string url);
    }
}

namespace DrabeTix.Diagnostics.Tracing
{
    /// <summary>
    /// Represents the IRemoteTracingSink interface, defining the basic methods that remote Tracing.LogManager implementations must provide.
    /// </summary>
    public interface IRemoteTracingSink
    {
        /// <summary>
        /// Writes the specified array of messages to the sink.
        /// </summary>
        void Write(TraceMessage[] messages);
    }
}

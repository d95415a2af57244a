namespace DrabeTix.Art.Engine
{
    /// <summary>
    /// Represents the method that handles the allows a client to receive trace messages.
    /// </summary>
    /// <param name="level">The level of the trace messages.</param>
    /// <param name="message">The trace messages.</param>
    public delegate void TraceCallback(int level, string message, string source, int line, string method, string category);
}

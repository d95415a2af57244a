namespace DrabeTix.Diagnostics.Tracing
{
    /// <summary>
    /// Interface for formatting trace.
    /// </summary>
    /// <remarks>
    /// This interface can be implimented in order to create a Formatter
    /// object that can be used for formatting a log informations.
    /// </remarks>
    public interface ITraceFormatter
    {
        /// <summary>
        /// Turns one message into the text a listener writes.
        /// </summary>
        string Format(TraceMessage traceMessage);
    }
}

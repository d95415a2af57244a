using System;

namespace DrabeTix.Art.Kernel
{
    /// <summary>
    /// Function to set to get tracing data.
    /// </summary>
    /// <param name="level">
    /// Tracinglevel [1-5] 5 = highest, 0 = message.
    /// </param>
    /// <param name="message">
    /// Tracing/log message.
    /// </param>
    /// <param name="source">
    /// Source file name containing the compiled function.
    /// </param>
    /// <param name="line">
    /// Source file line.
    /// </param>
    /// <param name="method">
    /// Function name.
    /// </param>
    /// <param name="category">
    /// Trace category.
    /// </param>
    public delegate void TraceCallback(int level, string message, string source, int line, string method, string category);

    /// <summary>
    /// Tracing is inactive until ActivateDebugOutput is called; DeactivateDebugOutput turns it off
    /// again.
    /// </summary>
    public interface ITracing : IDisposable
    {
        /// <summary>
        /// Enables parsing tracing messages up to debugLevel to the function traceCallback.
        /// </summary>
        /// <param name="traceCallback">
        /// Function to set to get tracing data.
        /// </param>
        /// <param name="debugLevel">
        /// Tracinglevel [1-5] 5 = highest, 0 = pipe messages.
        /// </param>
        void ActivateDebugOutput(TraceCallback traceCallback, int debugLevel);

        /// <summary>
        /// Disables tracing.
        /// </summary>
        void DeactivateDebugOutput();
    }
}//NS

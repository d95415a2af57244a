using System.Xml.Serialization;

namespace DrabeTix.Diagnostics.Tracing
{
    /// <summary>
    /// Defines the levels that can be specified for trace alerts.
    /// </summary>
    public enum TraceLevel
    {
        /// <summary>
        /// None.
        /// </summary>
		Off=0,
        /// <summary>
        /// Traces that a fatal error occurred.
        /// </summary>
        Fatal=1,
        /// <summary>
        /// Traces that an error occurred.
        /// </summary>
        Error=2,
        /// <summary>
        /// Traces that a warning occurred.
        /// </summary>
        Warning=3,
        /// <summary>
        /// Traces that information should be logged.
        /// </summary>
        Info=4,
        /// <summary>
        /// Traces that a message should be logged.
        /// </summary>
        Fine=5,
        /// <summary>
        /// Traces that a message should be logged.
        /// </summary>
        Finer=6,
        /// <summary>
        /// Traces that a message should be logged.
        /// </summary>
        Finest=7
    }
}

namespace DrabeTix.Diagnostics.Tracing
{
    /// <summary>
    /// Categorises tracing events into levels.
    /// </summary>
    public enum TraceType
    {
        /// <summary>
        /// A tracing event that indicates a fatal exception.
        /// </summary>
        Fatal = 1,

        /// <summary>
        /// A tracing event that indicates a error exception.
        /// </summary>
        Error = 2,

        /// <summary>
        /// A tracing event that indicates a warning exception.
        /// </summary>
        Warning = 3,

        /// <summary>
        /// A tracing event that indicates something important.
        /// </summary>
        Info = 4,
        /// <summary>
        /// Numbers match TraceLevel Fine to Finest; unlike TraceLevel there is no Off member.
        /// </summary>
        Fine = 5,
        Finer = 6,
        Finest = 7

    }
}

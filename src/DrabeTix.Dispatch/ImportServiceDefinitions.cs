namespace DrabeTix.Dispatch
{
    /// <summary>Collection of special import service definitions.
    /// </summary>
    public static class ImportServiceDefinitions
    {
        /// <summary>
        /// The prefix includes the trailing dot, so a full key is this prefix directly followed by
        /// the name.
        /// </summary>
        public const string ThrottlingPrefix = "Throttling.";
    }
}

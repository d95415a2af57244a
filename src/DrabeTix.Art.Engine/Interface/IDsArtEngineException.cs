namespace DrabeTix.Art.Engine.Interface
{
    /// <summary>
    /// Represents exceptions of ART. Includes further information about the exceptions occurance.
    /// </summary>
    public interface IDsArtEngineException
    {
        /// <summary>
        /// Name of the file an exception was raised.
        /// </summary>
        string File { get; }

        /// <summary>
        /// Line number an exception was raised.
        /// </summary>
        int Line { get; }
    }
}

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// Describes a <see cref="IConsumer"/> that will return its transfer state so the Hotfolder's component can control it.
    /// </summary>
    public interface IStatefulConsumer : IConsumer
    {
        /// <summary>
        /// Checks if the document was transferred successfully.
        /// </summary>
        /// <param name="transferId">The unique id of the transfer.</param>
        bool IsDocumentTransferDone(string transferId);

    }
}

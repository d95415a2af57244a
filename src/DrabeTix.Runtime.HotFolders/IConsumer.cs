namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// Takes the documents of a connector instance over, one transfer at a time:
    /// init, do, commit (or rollback).
    /// </summary>
    public interface IConsumer
    {
        void InitConsumerInstance(string connectorId, string consumerConfiguration);
        void InitTransfer();
        string InitDocumentTransfer(string document);
        string DoDocumentTransfer(string transferId, object obj);
        string CommitDocumentTransfer(string transferId);
        string RollbackDocumentTransfer(string transferId, System.Exception ex);
        void TerminateTransfer();
    }

    /// <summary>
    /// A consumer that keeps the documents it took over and reports their state.
    /// </summary>
    public interface IMonitoredConsumer : IConsumer
    {
        int GetPendingDocumentsCount();
        int GetErrorCount();
        ErrorDocument[] GetErrorDocuments();
        void RestartErrorDocument(string documentName);
        void DeleteErrorDocument(string documentName);
        void WriteResultsToConnector(IConnector connector);
        void CleanUp();
    }
}

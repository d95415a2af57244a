using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;


namespace Nordaza.Scan.ExportFileSystem
{
    #region "Documentation: archival result codes"
    /// <summary>
    /// The Archive method of an IExportFileSystem object returns a value from the FSArchivalResult enumeration.<br/>
    /// This value indicates success or the reason for failure for the attempted archival.<br/>
    /// </summary>
    /// <remarks>
    /// The following table lists possible archival results and the recommended actions to take in response:<br/>
    /// <list type="table">
    /// <listheader><term>Value</term><description>Description and Recommendation</description></listheader>
    /// <item><term>OK</term><description>Ok; Operation successful; No action required</description></item>
    /// <item><term>DOCUMENT_FAIL</term><description>Ok; The current document had errors. The archival of the electronic document was skipped;<br/>
    /// No action required</description></item>
    /// <item><term>ARCHIVE_ABORT</term><description>Fatal; Critical error occurred during archival;<br/>
    /// Show appropriate error message to user;<br/>
    /// Skip this archival and proceed to next archival, if one is held;<br/>
    /// Stop all further document processing, if no other archivals are held in global archive</description></item>
    /// </list>
    /// </remarks> 
    [Guid("812e6612-0bb0-4af8-9933-22ff081097c9")]
    [ComVisible(true)]
    public enum FSArchivalResult
    {
        /// <summary>
        /// The numeric values are part of the COM-visible contract, so existing values must not be
        /// renumbered or reused; a new result needs a new number.
        /// </summary>
        OK = 0,
        DOCUMENT_FAIL = 1,
        ARCHIVE_ABORT = 2
    }
    #endregion

	/// <summary>
	/// Global Interface for export objects.
	/// </summary>
	[Guid("9be88c15-76e7-4fde-845c-504962fef6c5")]
	[ComVisible(true)]
    public interface IExportFileSystem
    {
        /// <summary>
        /// Both out parameters must be assigned on every return path, including failures, since C#
        /// requires it before the method exits.
        /// </summary>
        FSArchivalResult Archive(
                                IExportFileSystemConfig exportConfig,
                                Nordaza.Scan.DocumentModel.IDocument document,
                                Nordaza.Scan.DocumentModel.ITransaction transaction,
                                Nordaza.Scan.ScanProcessing.IIndexingValues indexingValues,
                                out Int32 exportedBytes,
                                out String errMessage
                                );       
    }


    /// <summary>
    /// The fixed Guid is this interface's COM identity; changing it or reordering members breaks
    /// clients built against the current layout.
    /// </summary>
    [Guid("542B966C-8EDF-4535-80F3-B1C18A5F0CB1")]
    [ComVisible(true)]
    public interface IExportFileSystemConfig
    {
        Nordaza.Scan.Export.IExportConfig FSConfig { get; set; }
        String BaseFolder { get; set; }
        String DynamicSubFolder { get; set; }
        String DocumentName { get; set; }
        Boolean OverWriteExistingFiles { get; set; }
        

        /// <summary>
        /// Returns the dialog's result so the caller can tell whether the edited settings were
        /// confirmed or cancelled.
        /// </summary>
        DialogResult Configure(String[] attributeIDs);
        /// <summary>
        /// Reads the settings from configuration; it is the counterpart of SerializeConfiguration,
        /// so both should use the same node layout.
        /// </summary>
        void DeserializeConfiguration(IConfigNode configNode);
        void SerializeConfiguration(IConfigNode configNode);
        /// <summary>
        /// Checks the current settings before they are used.
        /// </summary>
        Boolean IsValidConfig();
    }
}

/*
 * Declares a COM-visible interface for configuring and running an export: configuration through a
 * dialog, archiving documents in blocks opened by StartBlock and closed by EndBlock, status
 * checks, and connection settings.
 */
using System;
using System.Windows.Forms;
using DrabeTix.PlugIn;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Extension.Capture
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("3CF7A24D-B968-42b0-837C-CB391975D9EA")]
    public interface IExportCaptureConfig
    {
        DialogResult ConfigureWithParent(IntPtr parent, string[] attributeIDs);
        int StartBlock(object indexingValues);
        int ArchiveDocument(IDocument document, object exportContext, out IntPtr archivedKB);
        int EndBlock();

        bool IsConfigured();
        bool IsCorrect();
        bool PingServer(bool autoClose);
        bool CanDeleteDocuments();

        string Name { get; }
        string ErrorDescription { get; }
        int DocumentCount { get; }

        // ExportCapture-specific properties
        string ConnectionString { get; set; }
        bool LoosePages { get; set; }
        string ServerProtocol { get; set; }
    }
}

/*
 * Configures Capture Center export through a shared file path, kept as a parsed OccPath whose type
 * and parts drive the checks. IsConfigured and IsCorrect judge the parsed path, and PingServer
 * opens a connection for it behind a modal form. CreateBatchExport wraps the same OccPath in a
 * BatchExportFileSystem.
 */
namespace Nordaza.Scan.Extension.Capture
{
    using System;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using Nordaza.Scan.DocumentModel;
    using Nordaza.Scan.Export;
    using Properties;

    [ComVisible(true)]
    [GuidAttribute("C1E0FA19-2CEF-4967-ADB4-DFA2DEE4C401")]
    public class ExportCaptureConfigSharedFiles : ExportCaptureConfig
    {
        /// <summary>
        /// Holds the parsed connection string; this same instance is passed to the batch writer.
        /// </summary>
        OccPath m_OCCPath = new OccPath();

        public ExportCaptureConfigSharedFiles()
        {
            try
            {
                ResourceManager resources = new ResourceManager(typeof(Resources));
                m_Name = resources.GetString("ExtensionNameSharedFiles");
            }
            catch (Exception e)
            {
                m_Name = e.Message;
            }
        }

        public override DialogResult ConfigureWithParent(IntPtr parent, string[] attributeIDs)
        {
            using (ExportCaptureConfigForm form = new ExportCaptureConfigForm(this))
            {
                return form.ShowDialog(new WindowWrapper(parent));
            }
        }

        public override bool IsConfigured()
        {
            // Unknown means nothing usable was parsed. Incomplete is rejected only when the server
            // or the profile is empty; in every other case the path counts as configured.
            if (m_OCCPath.m_Type == OccPath.EType.Unknown)
                return SetErrorDescription("ErrNotConfigured");
            if (m_OCCPath.m_Type == OccPath.EType.Incomplete)
            {
                if (m_OCCPath.m_Server == String.Empty)
                    return SetErrorDescription("ErrServerNotConfigured");
                if (m_OCCPath.m_Profile == String.Empty)
                    return SetErrorDescription("ErrProfileNotConfigured");
            }
            return ClearErrorDescription();
        }

        public override bool IsCorrect()
        {
            if (m_OCCPath.m_Type == OccPath.EType.Invalid)
                return SetErrorDescription("ErrNotCorrect");
            return ClearErrorDescription();
        }

        public override bool PingServer(bool autoClose)
        {
            // The form is shown modally and receives autoClose. The connection state is read after
            // the form closes, and an unavailable server is reported before a missing profile.
            OccConnection connection = OccConnection.GetConnection(m_OCCPath);
            bool profileFound = false;
            using (PingServerForm form = new PingServerForm(connection))
            {
                form.AutoClose = autoClose;
                form.ShowDialog(null);
                profileFound = form.ProfileFound(m_OCCPath.m_Profile);
            }
            if (connection.State != OccConnection.EState.Connected)
                return SetErrorDescription("ErrServerNotAvailable");
            if (!profileFound)
                return SetErrorDescription("ErrProfileNotFound");

            return ClearErrorDescription();
        }

        public override string ConnectionString
        {
            get { return m_OCCPath.m_Path; }
            set
            {
                // Parses again only when the text changes, so the existing parse is kept
                // otherwise.
                if (m_OCCPath.m_Path != value)
                    m_OCCPath.Parse(value);
            }
        }

        internal override BatchExport CreateBatchExport()
        {
            return new BatchExportFileSystem(m_OCCPath);
        }
    }
}

/*
 * Configures Capture Center export over a network service link. The link is identified by a server
 * name, port and profile packed into a connection string, plus a separate protocol setting. The
 * ConnectionString setter splits the string into those three parts; IsConfigured requires them,
 * and PingServer checks the profile against the server's profile list. CreateBatchExport prepares
 * a local temp folder, builds the service link from the same settings and hands both to a
 * BatchExportClientServer. GetProfileNames and CreateCaptureLink return null instead of throwing,
 * so callers only need a null check.
 */
namespace Nordaza.Scan.Extension.Capture
{
    using DrabeTix.Link.EC;
    using DrabeTix.Link.EC.Connectors.Dispatch;
    using Nordaza.Scan.Export;
    using global::Scan.Configuration;
    using static global::Scan.Configuration.OCCRegistrySettings;
    using Properties;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    [ComVisible(true)]
    [GuidAttribute("929904E4-B996-4410-A898-4BA77513EBD0")]
    public class ExportCaptureConfigClientServer : ExportCaptureConfig
    {
        /// <summary>
        /// Folder below the system temp path that CreateBatchExport creates and parses as the
        /// export's local root.
        /// </summary>
        private const string targetFolderPart = @"AlraVia\CaptureCenterExport";
        private string m_TargetDir;
        private OccPath m_OCCRootTarget = new OccPath();
        /// <summary>
        /// Holds the enum default until ServerProtocol is assigned; the setter replaces any unknown
        /// text with netTcp.
        /// </summary>
        private OCCProtocol m_ServerProtocol;
        private string m_ServerName;
        private string m_ServerPort;
        private string m_ServerProfile;
        private string m_ConnectionString = String.Empty;

        public ExportCaptureConfigClientServer()
        {
            try
            {
                // If anything here throws, the name holds the exception message and m_TargetDir
                // can stay null.
                ResourceManager resources = new ResourceManager(typeof(Resources));
                m_Name = resources.GetString("ExtensionNameClientServer");
                m_TargetDir = Path.Combine(Path.GetTempPath(), targetFolderPart);
            }
            catch (Exception e)
            {
                m_Name = e.Message;
            }
        }

        internal override BatchExport CreateBatchExport()
        {
            try
            {
                // Creates the folder on first use. A failure is logged and rethrown, so StartBlock
                // reports it through ExportFailed.
                if (!Directory.Exists(m_TargetDir))
                    Directory.CreateDirectory(m_TargetDir);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(
                    String.Format("Cannot create directory {0}. Info: {1}", m_TargetDir, e.Message),
                    "2.LOGSEV");
                throw;
            }
            m_OCCRootTarget.Parse(m_TargetDir);

            // Built from the parts parsed out of ConnectionString and from ServerProtocol, so both
            // must be set before StartBlock runs.
            String captureLink = CreateCaptureLink(m_ServerName, m_ServerPort, m_ServerProtocol);
            if (String.IsNullOrEmpty(captureLink))
                throw new Exception("Cannot create link to Capture Center server.");
            var importLink = DispatchClient.CreateServiceLink<IImportLink>(captureLink);
            
            return new BatchExportClientServer(m_OCCRootTarget, m_ServerName, m_ServerPort, m_ServerProfile, importLink);
        }

        public override DialogResult ConfigureWithParent(IntPtr parent, string[] attributeIDs)
        {
            using (ExportCaptureCsConfigForm form = new ExportCaptureCsConfigForm(this, attributeIDs))
            {
                // WindowWrapper makes the host's raw window handle the owner of the modal form;
                // the form also receives the attribute IDs.
                return form.ShowDialog(new WindowWrapper(parent));
            }
        }

        public override bool IsConfigured()
        {
            // The checks run in this order and the first missing part decides the message. For
            // example, 'srv::Invoices' fails with ErrPortNotConfigured.
            if (String.IsNullOrEmpty(m_ConnectionString))
                return SetErrorDescription("ErrNotConfigured");
            if (String.IsNullOrEmpty(m_ServerName))
                return SetErrorDescription("ErrServerNotConfigured");
            if (String.IsNullOrEmpty(m_ServerPort))
                return SetErrorDescription("ErrPortNotConfigured");
            if (String.IsNullOrEmpty(m_ServerProfile))
                return SetErrorDescription("ErrProfileNotConfigured");
            return ClearErrorDescription();
        }

        /// <summary>
        /// This mode has no extra consistency rules, so the check just clears the error.
        /// </summary>
        public override bool IsCorrect()
        {
            return ClearErrorDescription();
        }

        /// <summary>
        /// Shows a wait cursor while it asks the server for its profile names; the finally block
        /// restores the cursor on every return. A null list means the link or the call failed. A
        /// placeholder profile is accepted without a lookup. Otherwise the profile must match one
        /// of the names, ignoring case, so 'invoices' matches 'Invoices'.
        /// </summary>
        public override bool PingServer(bool autoClose)
        {
            Cursor saveCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                string[] profileNames = GetProfileNames(m_ServerName, m_ServerPort, m_ServerProtocol);
                if (profileNames == null)
                    return SetErrorDescription("ErrServerProfileNotFound");
                //  If profile is, e.g. scanner type, there is no chance for tests
                if (DynamicServerProfile.IsPlaceholder(m_ServerProfile))
                    return ClearErrorDescription();
                bool found = false;
                foreach (string profileName in profileNames)
                {
                    if (String.Compare(profileName, m_ServerProfile, true, CultureInfo.InvariantCulture) == 0)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    System.Diagnostics.Trace.WriteLine(
                        String.Format("Unknown server profile {0}.", m_ServerProfile),
                        "2.LOGSEV");
                    return SetErrorDescription("ErrServerProfileNotFound");
                }
            }
            finally
            {
                Cursor.Current = saveCursor;
            }
            return ClearErrorDescription();
        }

        public override string ConnectionString
        {
            get { return m_ConnectionString; }
            set
            {
                // All three parts are reset first, so an empty or shorter string leaves the
                // missing parts empty. Example: 'srv:8080:Invoices' gives server 'srv', port
                // '8080' and profile 'Invoices', while 'srv:8080' leaves the profile empty. With
                // more than three tokens the first three are still used and a warning is logged.
                m_ConnectionString = value;
                m_ServerName = String.Empty;
                m_ServerPort = String.Empty;
                m_ServerProfile = String.Empty;
                if (!String.IsNullOrEmpty(m_ConnectionString))
                {
                    String[] connectionStringTokens = m_ConnectionString.Split(':');
                    if (connectionStringTokens != null)
                    {
                        if (connectionStringTokens.Length > 0 && !String.IsNullOrEmpty(connectionStringTokens[0]))
                            m_ServerName = connectionStringTokens[0];
                        if (connectionStringTokens.Length > 1 && !String.IsNullOrEmpty(connectionStringTokens[1]))
                            m_ServerPort = connectionStringTokens[1];
                        if (connectionStringTokens.Length > 2 && !String.IsNullOrEmpty(connectionStringTokens[2]))
                            m_ServerProfile = connectionStringTokens[2];
                        if (connectionStringTokens.Length > 3)
                        {
                            System.Diagnostics.Trace.WriteLine(
                                "Invalid Capture Center server settings: " + m_ConnectionString,
                                "2.LOGSEV");
                        }
                    }
                }
            }
        }

        public override string ServerProtocol
        {
            get { return m_ServerProtocol.ToString(); }
            set
            {
                // Enum.TryParse also accepts integer strings, so IsDefined filters out numbers
                // that match no OCCProtocol member. Anything that fails, including null, falls
                // back to netTcp and is logged as a warning.
                OCCProtocol valueConverted = OCCProtocol.netTcp;
                bool conversionSucceded = false;
                // Tries to convert the string. If the conversion was not successful, the extracted value will be 0.
                if (Enum.TryParse(value, out valueConverted) && Enum.IsDefined(typeof(OCCProtocol), valueConverted))
                {
                    conversionSucceded = true;
                }
                if (!conversionSucceded)
                {
                    System.Diagnostics.Trace.WriteLine("Invalid occ server protocol value " + value, "4.LOGSEV");
                    valueConverted = OCCProtocol.netTcp;
                }
                m_ServerProtocol = valueConverted;
            }
        }

        public string ServerName
        {
            get { return m_ServerName; }
        }

        public string ServerPort
        {
            get { return m_ServerPort; }
        }

        public string ServerProfile
        {
            get { return m_ServerProfile; }
        }

        /// <summary>
        /// Opens a new service link on each call and returns the server's profile names. Returns
        /// null when the link cannot be built or the call throws; the exception message, details
        /// and stack trace are logged.
        /// </summary>
        public static string[] GetProfileNames(string serverName, string serverPort, OCCProtocol serverProtocol)
        {
            try
            {
                String captureLink = CreateCaptureLink(serverName, serverPort, serverProtocol);
                if (String.IsNullOrEmpty(captureLink))
                    return null;
                var importLink = DispatchClient.CreateServiceLink<IImportLink>(captureLink);
                return (importLink.GetProfileNames());
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(
                   "Cannot retrieve profile names from Capture Center server: " + e.Message,
                   "2.LOGSEV");
                System.Diagnostics.Trace.WriteLine("Error details: " + e.ToString(), "2.LOGSEV");
                System.Diagnostics.Trace.WriteLine("Error stack trace: " + e.StackTrace, "2.LOGSEV");
            }
            return null;
        }

        /// <summary>
        /// Returns the URI from LinkConfigurationHandler.GetUri, or null after logging if that call
        /// throws.
        /// </summary>
        private static string CreateCaptureLink(string serverName, string serverPort, OCCProtocol serverProtocol)
        {
            try
            {
                return LinkConfigurationHandler.GetUri(serverName, serverPort, serverProtocol);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(
                   "Cannot create link to Capture Center server: " + e.Message,
                   "2.LOGSEV");
            }
            return null;
        }
    }
}

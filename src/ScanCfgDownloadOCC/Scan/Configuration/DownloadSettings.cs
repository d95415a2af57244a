/*
 * Collects the startup options for the configuration download. The constructor fills server name,
 * port and the selected configuration from registry settings, and ProcessCommandline then
 * overwrites any of them that a command-line switch supplies, so registry values act as defaults.
 * The public properties expose the results, and switches that take no value only ever set their
 * flags to true.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using DrabeTix.Diagnostics.Tracing;

namespace Scan.Configuration
{
    /// <summary>
    /// Structure containing startup command line parsing results.
    /// </summary>
    class DownloadSettings
    {
        private bool verbose = false;
        private bool admin = false;
        private bool forceDownload = false;
        private string user = string.Empty;
        /// <summary>
        /// Starts empty. The constructor replaces it with the stored auto-select value, and a GROUP
        /// switch can override that.
        /// </summary>
        private string selectedConfiguration = string.Empty;
        private string serverName = string.Empty;
        private string serverPort = string.Empty;
        private const string errInvalidCommandLineSyntax = "Invalid command line syntax.";

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadSettings"/> class.
        /// </summary>
        public DownloadSettings()
        {
            // Server name and port read here are only defaults; SERVER and PORT switches replace
            // them later in ProcessCommandline.
            var settings = new OCCRegistrySettings(RegistrySettingsScope.Export);
            serverName = settings.OCCServerName;
            serverPort = settings.OCCServerPort;

            //remove stored configuration group if shift key is pressed
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                Trace.WriteLine("Shift key is pressed during startup. Clearing registry value ProfileAutoSelect.", DiagnosticLogging.Warning);
                // Holding Shift at construction clears the stored value in the registry itself,
                // not just in this object, so later starts also begin with no auto-selected
                // configuration.
                OCCRegistrySettings.ProfileAutoSelect = string.Empty;
            }
            // Read after the possible clear, so with Shift held the selection is empty unless a
            // GROUP switch supplies one.
            selectedConfiguration = OCCRegistrySettings.ProfileAutoSelect;
        }

        /// <summary>
        /// Parse command line startup parameters.
        /// </summary>
        public void ProcessCommandline()
        {
            // Index 0 holds the executable path, so fewer than two elements means there are no
            // switches. The loop below starts at 1 for the same reason.
            var args = Environment.GetCommandLineArgs();
            if (args.Length < 2)
            {
                return;
            }

            // Check each parameter and it's value for validity
            for (int i = 1; i < args.Length; i++)
            {
                // Arguments without a leading '-' or '/' are logged and skipped, and parsing
                // continues with the next one.
                if (args[i][0] != '-' && args[i][0] != '/')
                {
                    Trace.WriteLine(errInvalidCommandLineSyntax, DiagnosticLogging.Warning);
                    continue;
                }
                // skip the '/' or '-'
                var str = args[i].Substring(1).Split(':');
                if (str.Length == 0)
                {
                    Trace.WriteLine(errInvalidCommandLineSyntax, DiagnosticLogging.Warning);
                    continue;
                }
                // A bare "-" or "/" leaves a single empty name and is rejected here.
                if (str.Length == 1 && string.IsNullOrEmpty(str[0]))
                {
                    Trace.WriteLine(errInvalidCommandLineSyntax, DiagnosticLogging.Warning);
                    continue;
                }
                // Names are compared ignoring case, so "/verbose" and "-VERBOSE" match alike. Flag
                // switches check only the name, so "/f:x" still sets forceDownload.
                if (string.Compare(str[0], "VERBOSE", true) == 0)
                {
                    verbose = true;
                    continue;
                }
                if (string.Compare(str[0], "ADMIN", true) == 0)
                {
                    admin = true;
                    continue;
                }
                if (string.Compare(str[0], "f", true) == 0)
                {
                    forceDownload = true;
                    continue;
                }

                // Parameters with args
                if (string.Compare(str[0], "USER", true) == 0)
                {
                    // The warning is logged, but a well-formed value is still stored in user.
                    Trace.WriteLine(string.Format("Command line parameter '{0}' is not supported.", "USER"), DiagnosticLogging.Warning);
                    // A value needs exactly one colon. For example, "/USER:a:b" splits into three
                    // parts and is rejected with a syntax warning. An empty value such as "/USER:"
                    // keeps the previous value without any warning.
                    if (str.Length == 2)
                    {
                        if (!string.IsNullOrEmpty(str[1]))
                        {
                            user = str[1];
                        }
                    }
                    else
                    {
                        Trace.WriteLine(errInvalidCommandLineSyntax, DiagnosticLogging.Warning);
                    }
                    continue;
                }
                if (string.Compare(str[0], "GROUP", true) == 0)
                {
                    if (str.Length == 2)
                    {
                        if (!string.IsNullOrEmpty(str[1]))
                        {
                            // This overrides the registry auto-select value only for this run;
                            // nothing here writes it back.
                            selectedConfiguration = str[1];
                        }
                    }
                    else
                    {
                        Trace.WriteLine(errInvalidCommandLineSyntax, DiagnosticLogging.Warning);
                    }
                    continue;
                }
                if (string.Compare(str[0], "SERVER", true) == 0)
                {
                    // "/SERVER:host:8080" splits into three parts and is rejected. The port has to
                    // come from a separate PORT switch.
                    if (str.Length == 2)
                    {
                        if (!string.IsNullOrEmpty(str[1]))
                        {
                            serverName = str[1];
                        }
                    }
                    else
                    {
                        Trace.WriteLine(errInvalidCommandLineSyntax, DiagnosticLogging.Warning);
                    }
                    continue;
                }
                if (string.Compare(str[0], "PORT", true) == 0)
                {
                    if (str.Length == 2)
                    {
                        if (!string.IsNullOrEmpty(str[1]))
                        {
                            serverPort = str[1];
                        }
                    }
                    else
                    {
                        Trace.WriteLine(errInvalidCommandLineSyntax, DiagnosticLogging.Warning);
                    }
                    // A switch whose name matches none of the cases reaches the end of the loop
                    // and is ignored without a warning.
                    continue;
                }
            }

            // Because this runs after the loop, a VERBOSE switch anywhere on the line enables the
            // echo. The echo starts at index 0, so it includes the executable path.
            if (verbose)
            {
                string str = "Commmand line:";
                for (int i = 0; i < args.Length; i++)
                {
                    str = str + " " + args[i];
                }
                Trace.WriteLine(str, DiagnosticLogging.Debug);
            }
        }

        /// <summary>
        /// Verbose messages.
        /// </summary>
        public bool Verbose
        {
            get
            {
                return verbose;
            }
            set
            {
                verbose = value;
            }
        }

        /// <summary>
        /// Obsolete, porivded for backward compatibility, no longer used.
        /// </summary>
        public bool Admin
        {
            get
            {
                return admin;
            }
            set
            {
                admin = value;
            }
        }

        /// <summary>
        /// Force download.
        /// </summary>
        public bool ForceDownload
        {
            get
            {
                return forceDownload;
            }
            set
            {
                forceDownload = value;
            }
        }

        /// <summary>
        /// Windows user name.
        /// </summary>
        public string User
        {
            get
            {
                return user;
            }
            set
            {
                // Filled from the USER switch even though parsing reports that switch as
                // unsupported.
                user = value;
            }
        }

        /// <summary>
        /// Selected configuration.
        /// </summary>
        public string SelectedConfiguration
        {
            get
            {
                return selectedConfiguration;
            }
            set
            {
                // May hold an empty string when neither the registry nor a GROUP switch supplied a
                // name.
                selectedConfiguration = value;
            }
        }

        /// <summary>
        /// Configuration Manger server name.
        /// </summary>
        public string ServerName
        {
            get
            {
                return serverName;
            }
            set
            {
                serverName = value;
            }
        }

        /// <summary>
        /// Configuration Manger server port.
        /// </summary>
        public string ServerPort
        {
            get
            {
                return serverPort;
            }
            set
            {
                serverPort = value;
            }
        }
    }
}

/*
 * Starts a sibling executable in this assembly's directory and passes it this program's own
 * arguments, quoted, as one command line. A registry-backed mode flag chooses which executable
 * runs. A trace listener is added before any logging and removed in the finally block, so early
 * returns and exceptions still detach it. Failures are traced with a severity category instead of
 * being thrown.
 */
using Nordaza.Clients.CommonLibrary;
using System;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Scan.Configuration
{
    class ConfigurationUpload
    {
        static void Main(string[] args)
        {
            bool verbose = false;
            Nordaza.Clients.CommonLibrary.CCTraceListener traceListener = null;

            // Store information about the assembly, we need it later
            Assembly asm = Assembly.GetExecutingAssembly();

            try
            {
                // Check whether we should use the verbose trace
                foreach (string s in args)
                {
                    // The match ignores case and uses the invariant culture, so "-verbose" and
                    // "/Verbose" both count; the flag is still forwarded, since the later loop
                    // copies every argument.
                    if (string.Compare(s, "-VERBOSE", true, CultureInfo.InvariantCulture) == 0 ||
                        string.Compare(s, "/VERBOSE", true, CultureInfo.InvariantCulture) == 0)
                    {
                        verbose = true;
                        break;
                    }
                }

                // Enable tracing
                traceListener = new CCTraceListener();
                Trace.Listeners.Add(traceListener);

                if (verbose)
            {
                Trace.WriteLine("Trace listener added: " + asm.FullName);
            }

            string sExe = "ScanCfgUpload.exe";

            if (OCCRegistrySettings.ConfigModeOCC)
            {
                sExe = @"ScanCfgUploadOCC.exe";
            }
            // The path is built from the running assembly's location, not the working directory.
            string exe = Path.Combine(Path.GetDirectoryName(asm.Location),sExe);

            if (!File.Exists(exe))
            {
                Trace.WriteLine(string.Format("ConfigurationUpload: {0} does not exist.", exe), "2.LOGSEV");
                // When the target is missing, the process is not started; the finally block still
                // removes the listener.
                return;
            }

            string param = string.Empty;

            // collect parameters
            foreach (string s in args)
            {
                if (param != string.Empty)
                    param += " ";
                param += QuoteArgument(s);
            }

            if (verbose)
                Trace.WriteLine(string.Format("Starting '{0}' with parameters '{1}'", exe, param));

            // The child process is not awaited; Main returns right after starting it.
            Process.Start(exe, param);

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "2.LOGSEV");
            }
            finally
            {
                // Disable tracing
                if (verbose)
                {
                    Trace.WriteLine("Trace listener removed: " + asm.FullName);
                }
                if (traceListener != null)
                { 
                    Trace.Listeners.Remove(traceListener);
                }
            }
        }

        // Quote an argument so that it reaches the started process unchanged
        static string QuoteArgument(string arg)
        {
            // Text without a space, tab or quote passes unchanged, and an empty argument stays
            // empty, so it adds only a separator space.
            if (string.IsNullOrEmpty(arg) || arg.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
                return arg;
            // Backslashes before a quote are doubled and the quote is escaped: a\"b becomes
            // a\\\"b.
            string escaped = Regex.Replace(arg, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so they cannot escape the closing quote: "my dir\"
            // becomes "my dir\\".
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }
    }
}

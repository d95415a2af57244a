/*
 * Starts one of two executables from the folder holding this assembly, chosen by
 * OCCRegistrySettings.ConfigModeOCC, and forwards this program's arguments to it. A
 * CCTraceListener is attached for the run so that trace output, including errors under the
 * "2.LOGSEV" category, passes through it. A -VERBOSE or /VERBOSE argument adds progress messages.
 */
using System;
using System.Collections.Generic;

using System.Globalization;

using System.Reflection;
using System.Diagnostics;
using System.IO;

using Nordaza.Clients.CommonLibrary;

namespace Scan.Configuration
{
	class ConfigurationDownload
	{
		static void Main(string[] args)
		{
			bool _verboseMode = false;
			CCTraceListener _trace = null;
			Assembly _assembly = Assembly.GetExecutingAssembly();
			try
			{
				//check for verbose mode
				//Note: when this flags is set, detailled trace will be sent and cannot
				//be controlled by INI files!
				foreach (string param in args)
				{
					// The match ignores case under the invariant culture, so "-verbose" also
					// counts. The flag is still forwarded to the started program.
					if (string.Compare(param, "-VERBOSE", true, CultureInfo.InvariantCulture) == 0 ||
						string.Compare(param, "/VERBOSE", true, CultureInfo.InvariantCulture) == 0)
					{
						_verboseMode = true; ;
						break;
					}
				}
				//add trace listener to send debug messages
				_trace = new CCTraceListener();
				System.Diagnostics.Trace.Listeners.Add(_trace);
				if (_verboseMode == true)
					System.Diagnostics.Trace.WriteLine("Trace listener added: " + _assembly.FullName);

                string filename;
                if (OCCRegistrySettings.ConfigModeOCC)
                {
                    filename = "ScanCfgDownloadOCC.exe";
                }
                else
                {
                    filename = "ScanCfgDownload.exe";
                }
				// The path is resolved against this assembly's directory, not the current working
				// directory.
				string filepath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(_assembly.Location), filename);
				if (System.IO.File.Exists(filepath) == false)
				{
					System.Diagnostics.Trace.WriteLine(string.Format("ConfigurationDownload: {0} does not exist.", filepath), "2.LOGSEV");
					// If the target is missing, the program logs it and exits without starting
					// anything.
					return;
				}

				//copy parameters
				string parameters = string.Empty;
				foreach (string param in args)
				{
					// Arguments are joined with single spaces exactly as given, and no quotes are
					// added.
					if (parameters != string.Empty) parameters += " ";
					parameters += param;
				}
				if (_verboseMode == true) System.Diagnostics.Trace.WriteLine(string.Format("Starting '{0}' with parameters '{1}'", filepath, parameters));
				// The program does not wait for the started process and ends right after it
				// launches.
				Process.Start(filepath, parameters);
			}
			catch (System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message, "2.LOGSEV");
			}
			finally
			{
				if (_verboseMode == true)
					System.Diagnostics.Trace.WriteLine("Trace listener removed: " + _assembly.FullName);
				// The null check covers a failure that happens before the listener was created.
				if (_trace != null)
					System.Diagnostics.Trace.Listeners.Remove(_trace);
			}
		}
	}
}

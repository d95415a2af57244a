/*
 * Adds a trace listener once per process, unless a per-user registry flag turns it off. Also
 * builds the local remoting address from the port the server side published. The static
 * constructor runs before the first use of the class, so GetUrl's tracing already reaches the
 * added listener.
 */
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels;
using Microsoft.Win32;
using System.Diagnostics;
using System.Reflection;
using System;
using Nordaza.Scan.App;



namespace Nordaza.Scan.Extension.SC2SAP
{
	/// <summary>
	/// ClientRemoting.
	/// </summary>
	public class ClientRemoting
	{
		static ClientRemoting()
		{
			if(DisableRemotingClientTrace)
				return;

			AddTraceListener();
		}

		private static bool DisableRemotingClientTrace
		{
			get
			{
				// Defaults to false: a missing key, a missing or empty value, unparsable text or
				// any registry error leaves tracing on. bool.Parse accepts only True or False,
				// ignoring case and surrounding white space.
				bool disable = false;

				try
				{
					RegistryKey regKey = Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings");
				
					if(regKey != null)
					{
						string strDisable = (string)regKey.GetValue("B:DisableRemotingClientTrace");
				
						if(!string.IsNullOrEmpty(strDisable))
						{
							try
							{
								disable = bool.Parse(strDisable);
							}
							catch(FormatException)
							{
								Trace.WriteLine("Parsing value of 'B:DisableRemotingClientTrace' failed. Value = '" + strDisable + "'", "2.LOGSEV");
							}
						}
					
						regKey.Close();
					}
				}
				catch(Exception)
				{
					Trace.WriteLine("Error while reading B:DisableRemotingClientTrace value from registry.", "2.LOGSEV");
				}

				return disable;
			}
		}

		private static void AddTraceListener()
		{
			TraceListener tl = new Nordaza.Clients.CommonLibrary.CCTraceListener();
			Trace.Listeners.Add(tl);

			string versionInfo = "Enterprise Scan Client";
			string arch = "x86";

			if(Environment.Is64BitProcess)
				arch = "x64";

			try
			{
				// The version text is the four file-version parts in quotes, then x86 or x64 in
				// parentheses, then the file path in brackets; if reading fails, the fallback
				// label is kept.
				FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
				
				versionInfo = string.Format("\"{0}.{1}.{2}.{3}\" ({4}) [{5}]", fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart, arch, fvi.FileName);
			}
			catch
			{
				Trace.WriteLine("could not retrieve version info.", "3.LOGSEV");
			}

			Trace.WriteLine("Client TraceListener added: " + versionInfo, "4.LOGSEV");
		}

		public static string GetUrl()
		{
			string portStr;
            try
            {
                // The port comes from the shared memory-mapped file that ServerRemoting.Initialize
                // writes; failures are logged and rethrown, so callers receive the original
                // exception.
                portStr = SC2SAPSessionMemoryMappedFile.ReadPort(); // No integer conversion necessary yet ...
                Trace.WriteLine("OAWD-Client: use port " + portStr.ToString(), "6.LOGSEV");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Exception retrieving OAWD port info. " + ex.Message, "2.LOGSEV");
                // Delegate exception to calling method ...
                throw;
            }
			// The path segment matches Params.Url, under which the server registers its singleton.
			return "http://localhost:" + portStr + "/SC2SAP.rem";
		}
	}
}

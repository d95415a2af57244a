using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;

//For .NET 4.X we must statically load the native DLL with the entry point of vjslib.dll			
namespace Nordaza.Scan.Extension
{
	/// <summary>
	/// On runtime major version 4 or later, loads vjsnativ.dll from the v2.0.50727 framework
	/// folder, found relative to the system directory.
	/// </summary>
	public class JSharpLoader
	{
		[DllImport("kernel32", EntryPoint="LoadLibrary", SetLastError=true)]
		private static extern IntPtr LoadLibrary(string lpFileName);

		public static void LoadNativeDll()
		{
			Trace.WriteLine("LoadNativeDll begin.", "4.LOGSEV");

			try
			{
				if (Environment.Version.Major >= 4)
				{
					// look for dll in framework directory
					string framedir = Path.Combine(Environment.GetFolderPath (Environment.SpecialFolder.System), "..\\Microsoft.NET\\Framework\\v2.0.50727");
					framedir = Path.GetFullPath(framedir);
					// load the dll
					string vjfile = Path.Combine(framedir, "vjsnativ.dll");
			
					// A zero handle or an exception is only traced and is never passed to the
					// caller.
					IntPtr nativeModuleHandle = LoadLibrary (vjfile);
			
					if (nativeModuleHandle != IntPtr.Zero)
						Trace.WriteLine("J# library loaded: " + vjfile, "6.LOGSEV");
					else
						Trace.WriteLine("J# library could not be loaded.", "6.LOGSEV");
				}
			}
			catch (Exception ex) 
			{
				Trace.WriteLine("Error in LoadNativeDll :" + ex.Message, "2.LOGSEV");
			}

			Trace.WriteLine("LoadNativeDll end.", "4.LOGSEV");
		}
	}
}

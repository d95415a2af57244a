/*
 * Checks whether the loaded System.Windows.Forms assembly's file version meets a minimum that
 * depends on the OS version. It returns 1 if it does, 0 if it is lower, and -1 if no such assembly
 * is loaded or an exception occurs first.
 */
using System;
using System.Reflection;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.App
{
	public class MicrosoftUpdateChecker 
	{

		public MicrosoftUpdateChecker()
		{
		
		}

		public int Check( bool bLog )
		{
			int iResult = -1;

			bool bResult = false;

			Version vRequired = new Version( "4.8.0.0" );

			string sLogInfo = "";

			try
			{
				Version osVersion = PlatformInfo.GetOsVersionTrueNumber();
				// A major.minor of 6.1 or later raises the minimum. For example, 6.1 and 10.0
				// require 4.8.4270, while 6.0 keeps 4.8.0.0.
				if ( osVersion.Major > 6 || (osVersion.Major == 6 && osVersion.Minor >= 1 ) )
				{
					vRequired = new Version( "4.8.4270" );
				}

				Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

				foreach(Assembly a in assemblies)
				{
					// The name match ignores case. If several loaded assemblies match, the log
					// text accumulates and the last one's result wins.
					if ( string.Compare("System.Windows.Forms", a.GetName().Name, true) == 0 )
					{
						bResult = true;

						System.Diagnostics.FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo( a.Location );

						Version vAssembly = new Version( fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart );
						
						sLogInfo += a.GetName().Name+": ";
						sLogInfo += "\""+ fvi.FileVersion +"\" ";
						sLogInfo += "["+ a.Location +"]";
						
						if (vAssembly.Major > 4)
						{
							System.Diagnostics.Trace.WriteLine( "WARNING: micosoft .net assembly: "+ vAssembly.ToString(), "3.LOGSEV");

						}

						// A Version built from three parts has revision -1, so a file version of
						// 4.8.4270.0 compares as greater than 4.8.4270 and passes.
						if ( (vAssembly.CompareTo( vRequired ) ) >= 0)
						{
							iResult = 1;
						} 
						else
						{
							iResult = 0;						
							// log here:
							System.Diagnostics.Trace.WriteLine( "WARNING: important updates seem to be missing for the .Net Framework", "3.LOGSEV");
						}
					}
				}

			}
			catch 
			{
				System.Diagnostics.Trace.WriteLine( "could not retrieve file version info.", "3.LOGSEV");
			}

			if ( !bResult )
			{
				sLogInfo += "unable to retrieve the file version info of: System.Windows.Forms";
			}

			if ( bLog )
			{
				System.Diagnostics.Trace.WriteLine( sLogInfo, "4.LOGSEV");
			}

			return iResult;
		}

	}
}

/*
 * Reports the current thread's UI culture as its numeric LCID in decimal text, logging and
 * returning an empty string if reading it throws.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace Nordaza.Scan.App
{
	public class LocInfoUtil
	{
		public static string GetCurrentCultureLCID()
		{
			try 
			{

				CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
				return ci.LCID.ToString();

			}
			catch( Exception e)
			{
				Trace.WriteLine( "Unable to read CurrentUICulture information: "+e.Message, "3.LOGSEV");

				return String.Empty;
			}


		}
	}
}

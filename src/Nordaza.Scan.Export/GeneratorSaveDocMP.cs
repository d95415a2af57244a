/*
 * Names multipage output files from a format read from the current user's registry, turning its %d
 * placeholder into a String.Format slot that is filled with the item number.
 */
using System;

using System.Runtime.InteropServices;

namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Summary description for GeneratorSaveDocMP.
	/// </summary>
	/// 

	[ComVisible(true)]
	[GuidAttribute("193543AA-9FFD-46c6-B5C2-6B1AEAF085EF")]
	public class GeneratorSaveDocMP: FilenameGenerator{
		
		public GeneratorSaveDocMP()
		{			
			File = "fax{0}p";

			// If the key or the value is missing, the exception is swallowed and the default
			// pattern stays, giving names like fax3p for item 3.
			try
			{
				Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\Scan\\iXSc2SAP");
				String x = regKey.GetValue("Multi Page Format").ToString();
				regKey.Close();
				File = x.Replace("%d", "{0}");
			}
			catch
			{

			}
		}

		public override string FileName
		{
			get { return Directory + "\\" + String.Format(File, ItemNumber.ToString()); }
		}
	}
}

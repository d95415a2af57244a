/*
 * COM-visible folder settings: a visibility flag and a replaceable list of scan folder names.
 */
using System;

namespace Nordaza.Scan.ScanCore
{
	[System.Runtime.InteropServices.ComVisible(true), 
    System.Runtime.InteropServices.Guid("E7A97BFD-174A-4cd7-AF40-CE53E9EFFF76")]
	public interface IScanFolderSettings
	{
		bool Visible {get; }
		string[] ScanFolders {get; set; }
	}
}

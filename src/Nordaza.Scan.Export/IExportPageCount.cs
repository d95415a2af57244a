using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Summary description for IExportPageCount.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true), Guid("CDF74382-BAEB-406f-9CCE-DFD817478DAC")]
	public interface IExportPageCount
	{
		/// <summary>
		/// Page count of the export.
		/// </summary>
		int PageCount {get;set;}
	}
}

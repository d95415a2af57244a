/*
 * COM-visible batch settings: a visibility flag and a replaceable list of scan batch names.
 */
using System;

namespace Nordaza.Scan.ScanCore
{
	[System.Runtime.InteropServices.ComVisible(true), 
    System.Runtime.InteropServices.Guid("EE32EC0F-136F-40bc-810F-6BCF1C9BB428")]
	public interface IScanBatchSettings
	{
		bool Visible {get; }
		string[] ScanBatches {get; set; }
	}
}

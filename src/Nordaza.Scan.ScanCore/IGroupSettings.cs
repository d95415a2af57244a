/*
 * COM-visible group settings: a visibility flag and a group list that callers can replace.
 */
using System;

namespace Nordaza.Scan.ScanCore
{
	[System.Runtime.InteropServices.ComVisible(true), 
    System.Runtime.InteropServices.Guid("EA988F33-2031-4bdf-8BDF-C6115D3BE246")]
	public interface IGroupSettings
	{
		bool Visible {get; }
		string[] Groups {get; set; }
	}
}

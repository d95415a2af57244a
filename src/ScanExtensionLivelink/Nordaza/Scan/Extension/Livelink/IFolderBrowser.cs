/*
 * COM-visible folder picker: it takes a session and a start path and returns an ArrayList path.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
	[Guid("CEE7D2E5-C920-4AB6-B2CF-C28617E1B8B9")]
	[ComVisible(true)]
	public interface IFolderBrowser
	{
		ArrayList SelectFolder(ILapiSession session, ArrayList inputPath, bool DPConfig);
	}
}

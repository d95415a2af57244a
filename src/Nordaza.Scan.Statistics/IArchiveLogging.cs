/*
 * COM-visible contracts for archive logging: a factory binds a logger to a log path, and the
 * logger pings, records documents and shows the log.
 */
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Statistics
{
	/// <summary>
	/// Logging of archived documents
	/// </summary>
	[ComVisible(true)]
	[GuidAttribute("4BCFE9C0-E563-4F53-B16A-93F0D4CCD41F")]
	public interface IArchiveLogging
	{
		int ArcLog_Ping();
		
		/// <summary>
		/// Every document detail is passed as a string except the page count.
		/// </summary>
		int ArcLog_AddDoc(
			string sTimeStamp,
			int iPages,
			string sIndex,
			string sGroup,
			string sBatch,
			string sFolder,
			string sUser,
			string sMachine,
			string sType,
			string sTarget
			);

		int ArcLog_ShowLog();
	}

	[ComVisible(true)]
	[GuidAttribute("52D7D354-42D5-417B-80FD-A3EACC64380D")]
	public interface IComArchiveLogging{
		IArchiveLogging CreateArchiveLogging(string sLogPath);
	}
}

using System.Runtime.InteropServices;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Statistics
{
	/// <summary>
	///  COM interface declaration of IComStatistics
	///  late binding statistics SDK
	/// </summary>
	[ComVisible(true)]
	[GuidAttribute("37870ddc-473d-4c3f-b65e-81099491ca4b")]
	public interface IComStatistics
	{
		/// <summary>
		/// Late-bound COM factory; the returned statistics object uses the given stock and log
		/// path.
		/// </summary>
		IStatistics CreateStatistics(PersistentStock persistentStock, string sLogPath);
	}
}

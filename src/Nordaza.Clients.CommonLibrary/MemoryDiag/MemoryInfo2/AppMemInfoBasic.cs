using System;

namespace Nordaza.Clients.CommonLibrary.MemoryDiag.MemoryInfo2
{
	/// <summary>
	/// The application's basic memory figures that the processing script writes to its log at
	/// start (written from that caller).
	/// </summary>
	public class AppMemInfoBasic
	{
		/// <summary>The processors, the pointer size and the process's and managed memory.</summary>
		public string GetCoreSpecs()
		{
			return string.Format("{0} processors, {1} bit, {2}, {3}", Environment.ProcessorCount, IntPtr.Size * 8,
				MemoryInfo.GetInfo(), MemoryInfo.GetManagedInfo());
		}
	}
}

using System;
using System.Diagnostics;

namespace Nordaza.Clients.CommonLibrary
{
	/// <summary>
	/// The memory figures the scan client writes to its log when an allocation fails.
	/// </summary>
	public static class MemoryInfo
	{
		/// <summary>
		/// The process's memory: working set, private and virtual bytes, in megabytes.
		/// </summary>
		public static string GetInfo()
		{
			using (Process process = Process.GetCurrentProcess())
			{
				return string.Format("working set {0} MB, private {1} MB, virtual {2} MB",
					process.WorkingSet64 >> 20, process.PrivateMemorySize64 >> 20, process.VirtualMemorySize64 >> 20);
			}
		}

		/// <summary>
		/// The managed heap: its size and the collections of each generation.
		/// </summary>
		public static string GetManagedInfo()
		{
			return string.Format("managed heap {0} MB, collections gen0 {1}, gen1 {2}, gen2 {3}",
				GC.GetTotalMemory(false) >> 20, GC.CollectionCount(0), GC.CollectionCount(1), GC.CollectionCount(2));
		}

		/// <summary>The process's memory in one snapshot (megabytes).</summary>
		public struct ESC_MEMORYSTATUS_011
		{
			/// <summary>The virtual memory the process uses.</summary>
			public int dwProcVirUsage;
			/// <summary>The process's working set.</summary>
			public int dwProcWorkingSet;
		}

		public static ESC_MEMORYSTATUS_011 GetSummary()
		{
			using (Process process = Process.GetCurrentProcess())
			{
				ESC_MEMORYSTATUS_011 status = new ESC_MEMORYSTATUS_011();
				status.dwProcVirUsage = (int)(process.VirtualMemorySize64 >> 20);
				status.dwProcWorkingSet = (int)(process.WorkingSet64 >> 20);
				return status;
			}
		}
	}

	/// <summary>
	/// The title of the scan client's message boxes.
	/// </summary>
	public static class Caption
	{
		public const string EnterpriseScan = "Enterprise Scan";
	}
}

using DrabeTix.Diagnostics.Tracing;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Bob.Memory
{
	/// <summary>
	/// This class defines a memory counter.
	/// </summary>
	/// <remarks>
	/// It defines some methods, to monitor en easy way all of the memory usage of a given process.
	/// </remarks>
	public class MemoryCounter
	{
		/// <summary>
		/// Actual snapshot of memory 
		/// </summary>
		private MemoryStore actualMemory = new MemoryStore();

		/// <summary>
		/// Start snapshot of memory 
		/// </summary>
		private MemoryStore startMemory = new MemoryStore();

		/// <summary>
		/// Stored snapshot of memory, used to compare/output deltas
		/// </summary>
		private MemoryStore previousMemory = new MemoryStore();

		/// <summary>
		/// Constructor of class MemoryCounter is neccessary for documentation
		/// </summary>
		public MemoryCounter() { }

		/// <summary>
		/// Trace for debugging
		/// </summary>
		private readonly static ITrace memTrace = TraceManager.GetTracer(typeof(MemoryCounter));
		

		/// <summary>
		/// Creates a snapshot compared with last snapshot (and trace it)
		/// </summary>
		/// <param name="snapShotName">Name of the snapshot (allways in first column)</param>
		public void CreateSnapshot(string snapShotName)
		{
			// Measuring and tracing happen only when finest tracing is on, so otherwise snapshots
			// cost nothing and the stored states stay as they were.
			if (memTrace.IsFinestEnabled)
			{
				actualMemory.RefreshMemoryCounter();
				TraceMemory(snapShotName, previousMemory);
				// A copy is kept because actualMemory is refreshed in place; keeping a reference
				// would make the next difference always zero.
				previousMemory = actualMemory.Copy();
			}
		}

		/// <summary>
		/// Creates the start snapshot.
		/// </summary>
		/// <param name="snapShotName">Name of the snap shot.</param>
		public void CreateStartSnapshot(string snapShotName)
		{
			if (memTrace.IsFinestEnabled)
			{
				// An empty line on the diagnostics trace marks the start of a new measuring run.
				System.Diagnostics.Trace.WriteLine("");
				// The first snapshot has no earlier state (Handles -1), so it prints absolute
				// values only and no difference.
				CreateSnapshot(snapShotName);
				startMemory = actualMemory.Copy();
			}
		}

		/// <summary>
		/// Creates the end snapshot.
		/// </summary>
		/// <param name="snapShotName">Name of the snap shot.</param>
		public void CreateEndSnapshot(string snapShotName)
		{
			if (memTrace.IsFinestEnabled)
			{
				actualMemory.RefreshMemoryCounter();
				// The end snapshot is compared with the start state, not the previous one, and
				// shows the growth over the whole run.
				TraceMemory(snapShotName, startMemory);
				previousMemory = actualMemory.Copy();
			}
		}

		/// <summary>
		/// Tracing actual memory and difference between actual and given memory.
		/// </summary>
		/// <param name="snapshotName">Name of the snapshot used for output.</param>
		/// <param name="lastMemory">The reference memory used to create a difference between actual and reference</param>
		private void TraceMemory(string snapshotName, MemoryStore lastMemory)
		{
			string traceLn;
			if (String.IsNullOrWhiteSpace(snapshotName))
			{
				traceLn = "IFKS MEM: ------------------------------------------------------------------------------------------------------------------------------";
				memTrace.WriteFinest(traceLn);
				System.Diagnostics.Trace.WriteLine(traceLn);
			}
			else
			{
				// The padding gives a dash line of 104 characters after the name.
				traceLn = snapshotName + " ".PadRight(104, '-');
				memTrace.WriteFinest(traceLn);
				System.Diagnostics.Trace.WriteLine(traceLn);
			}

			traceLn = DumpMemory(snapshotName, actualMemory, false);
			memTrace.WriteFinest(traceLn);
			System.Diagnostics.Trace.WriteLine(traceLn);

			MemoryStore diff = actualMemory.Difference(lastMemory);
			if (diff != null)
			{
				traceLn = DumpMemory(snapshotName, diff, true);
				// Writes the same text that was built into traceLn just above.
				memTrace.WriteFinest(DumpMemory(snapshotName, diff, true));
				System.Diagnostics.Trace.WriteLine(traceLn);
			}
		}

		/// <summary>
		/// Creates an output string
		/// </summary>
		/// <param name="snapshotName">The snapshot name.</param>
		/// <param name="mem">The mem.</param>
		/// <param name="diffMem">if set to <c>true</c> [difference memory].</param>
		/// <returns>a string object</returns>
		private string DumpMemory(string snapshotName, MemoryStore mem, bool diffMem)
		{
			StringBuilder memorySnapshot = new StringBuilder();
			if (!diffMem)
			{
				// The name is padded on the left to 13 characters so the columns line up.
				memorySnapshot.Append(snapshotName.PadLeft(13, ' ') + " | actual: ");
			}
			else
			{
				memorySnapshot.Append(snapshotName.PadLeft(13, ' ') + " | diff__: ");
			}

			memorySnapshot.Append("Handles: " + String.Format("{0,4}", mem.Handles));
			// Byte counts are shown in whole kilobytes (integer division), e.g. 5,000,000 bytes
			// shows as 4882k.
			memorySnapshot.Append(" | Physical:"); memorySnapshot.Append(String.Format("{0,7}k", mem.PhysicalMemory / 1024));
			memorySnapshot.Append(" | Virtual: "); memorySnapshot.Append(String.Format("{0,7}k", mem.VirtualMemory / 1024));
			memorySnapshot.Append(" | Private: "); memorySnapshot.Append(String.Format("{0,7}k", mem.PrivateMemory / 1024));
			memorySnapshot.Append(" | Garbage: "); memorySnapshot.Append(String.Format("{0,7}k", mem.GarbageCollector / 1024));
			return memorySnapshot.ToString();
		}
	}
}

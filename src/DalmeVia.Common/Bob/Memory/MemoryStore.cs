using System;
using System.Diagnostics;

namespace Bob.Memory
{
	/// <summary>
	/// Class defines an instance that stores all the memory measures for a process
	/// </summary>
	public class MemoryStore
	{
		/// <summary>
		/// Defines the memory counter variables and sets thei initial value to -1 
		/// </summary>
		public int Handles = -1;
		/// <summary>
		/// The physical memory
		/// </summary>
		public long PhysicalMemory = -1;
		/// <summary>
		/// The virtual memory
		/// </summary>
		public long VirtualMemory = -1;
		/// <summary>
		/// The private memory
		/// </summary>
		public long PrivateMemory = -1;
		/// <summary>
		/// The garbage collector
		/// </summary>
		public long GarbageCollector = -1;


		/// <summary>
		/// Refreshes the memory counter.
		/// </summary>
		public void RefreshMemoryCounter()
		{
			// Counts of physical memory
			Me.Refresh();
			// Me is refreshed first so these values reflect the current state rather than the
			// cached state of an earlier read.
			Handles = Me.HandleCount;
			PhysicalMemory = Me.WorkingSet64;
			VirtualMemory = Me.VirtualMemorySize64;
			PrivateMemory = Me.PrivateMemorySize64;

			// false asks for the current estimate without forcing a collection, so measuring does
			// not change the heap.
			GarbageCollector = GC.GetTotalMemory(false);
		}

		/// <summary>
		/// A single Process instance serves all stores; Refresh reloads its cached values before
		/// each read.
		/// </summary>
		private static Process Me = Process.GetCurrentProcess();

		/// <summary>
		/// Copies this instance.
		/// </summary>
		/// <returns></returns>
		public MemoryStore Copy()
		{
			// A shallow copy is enough, since all fields are value types.
			return (MemoryStore)this.MemberwiseClone();
		}

		/// <summary>
		/// Differences the specified memory.
		/// </summary>
		/// <remarks>
		/// It defines a method that generates the difference between the actual memory and a given memory (respectively the memory state of a given point in time).
		/// </remarks>
		/// <param name="mem">The mem</param>
		/// <returns>Object of class MemoryStore</returns>
		public MemoryStore Difference(MemoryStore mem)
		{
			MemoryStore diff = new MemoryStore();

			// Handles of -1 means the reference was never measured, so there is nothing to compare
			// with.
			if (mem.Handles == -1)
			{
				return null;
			}
			diff.Handles = this.Handles - mem.Handles;
			diff.PhysicalMemory = this.PhysicalMemory - mem.PhysicalMemory;
			diff.VirtualMemory = this.VirtualMemory - mem.VirtualMemory;
			diff.PrivateMemory = this.PrivateMemory - mem.PrivateMemory;
			diff.GarbageCollector = this.GarbageCollector - mem.GarbageCollector;

			// When all differences add up to 0 the result is null and nothing is printed; gains
			// and losses that cancel out also count as no change.
			if (diff.Handles + diff.PhysicalMemory + diff.VirtualMemory + diff.PrivateMemory + diff.GarbageCollector == 0)
			{
				return null;
			}
			else
			{
				return diff;
			}
		}
	}
}

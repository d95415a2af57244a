/*
 * Adds a name-based indexer to the synchronized listener collection, holding the inner list's lock
 * so that lookup, and replace-or-append, are each atomic against other users of that lock.
 */
using DrabeTix.Collections;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	/// Thread safe collection of type <see cref="TraceListener"/>.
	/// </summary>
	public class TraceListenerCollection : SyncCollection<TraceListener>
	{
		/// <summary>
		/// Get or set a <see cref="TraceListener"/> instance by <see cref="TraceListener.Name"/>.
		/// If found the specified <see cref="TraceListener"/> object by index or null.
		/// </summary>
		public TraceListener this[string index]
		{
			get 
			{
				lock (InnerList.SyncRoot)
				{
					// Linear scan in list order; when several listeners share a name, the first
					// one wins.
					foreach (TraceListener tl in List)
					{
						if (tl.Name == index)
						{							
							return tl;
						}
					}
					return null;
				}
			}
			set
			{
				lock (InnerList.SyncRoot)
				{
					for (int i = 0; i < List.Count; i++)
					{
						// The setter replaces only the first listener with that name, and the new
						// value may carry a different Name.
						if (((TraceListener)List[i]).Name == index)
						{
							List[i] = value;
							return;
						}
					}
					// No listener with that name, so setting an unknown name appends and grows the
					// collection.
					List.Add(value);
				}
			}
		}

	}
}

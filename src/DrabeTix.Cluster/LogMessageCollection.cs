using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Collections;

namespace DrabeTix.Cluster
{
	/// <summary>
	///		Collection of TraceMessages
	///	</summary>
	public class LogMessageCollection : MarshalByRefCollectionWithEvents<TraceMessage>
	{
		/// <summary>
		///		Constructor
		///	</summary>
		/// <param name="changeListCapacity"></param>
		public LogMessageCollection(int changeListCapacity) : base(changeListCapacity)
		{
		}
	}
}

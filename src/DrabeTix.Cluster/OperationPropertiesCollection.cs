/*
 * Remotable, event-raising OperationProperties collection; only passes change-list capacity to its
 * base.
 */
using DrabeTix.Collections;

namespace DrabeTix.Cluster
{
	public class OperationPropertiesCollection : Collections.MarshalByRefCollectionWithEvents<OperationProperties>
	{
		public OperationPropertiesCollection(int changeListCapacity) : base(changeListCapacity)
		{
		}
	}
}

using DrabeTix.Collections;

namespace DrabeTix.Cluster
{
	/// <summary>
	///		Collection of ClusterNodeProperties
	/// </summary>
	public class ClusterNodePropertiesCollection : MarshalByRefCollectionWithEvents<ClusterNodeProperties>
	{
		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="changeListCapacity"></param>
		public ClusterNodePropertiesCollection(int changeListCapacity) : base(changeListCapacity)
		{
		}
	}
}

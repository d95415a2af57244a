/*
 * Carries the ClusterPropertiesEx instance that was just created and connected to the Connected
 * subscribers.
 */
using System;

namespace DrabeTix.Cluster
{
	public class ConnectedEventArgs : EventArgs
	{
		private ClusterPropertiesEx clusterProperties;

		public ConnectedEventArgs(ClusterPropertiesEx clusterProperties)
		{
			this.clusterProperties = clusterProperties;
		}
		public ClusterPropertiesEx ClusterProperties
		{
			get
			{
				return clusterProperties;
			}
			set
			{
				clusterProperties = value;
			}
		}
	}
}

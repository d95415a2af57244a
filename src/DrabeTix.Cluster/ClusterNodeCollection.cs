using System;
using DrabeTix.Collections;

namespace DrabeTix.Cluster
{
	/// <summary>
	///		Cluster node collection
	/// </summary>
	public class ClusterNodeCollection : MarshalByRefCollectionWithEvents<IClusterNode>
	{
        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="changeListCapacity">
        ///     Cache size for cluster node events
        /// </param>
		public ClusterNodeCollection(int changeListCapacity)
			: base(changeListCapacity)
		{
		}

		/// <summary>
		///		Removes the cluster node specified by the assigned name
		/// </summary>
		/// <param name="key">
		///		Name of the cluster node
		///	</param>
		public void Remove(string key)
		{            
			// Only the first node with a matching name is removed; a missing name is ignored.
			lock (this.List.SyncRoot)
			{
				for (int index=0 ; index < this.Count ; index++)
				{
					if ( base[index].Name == key )
					{
                        this.List.RemoveAt(index);
						return;
					}
				}
			}
		}

        /// <summary>
		///		Returns or sets the cluster node specified by the assigned name
		/// </summary>
		public IClusterNode this[string key] 
		{
			get 
			{
				try
				{
					lock (this.List.SyncRoot)
					{
						// Returns the first match by name; any exception during the scan also
						// yields null rather than propagating.
						for (int index=0 ; index < this.Count ; index++)
						{							
							if ( base[index].Name == key )
							{
								return base[index];
							}
						}
					}
					return null;
				}
				catch
				{
					return null;
				}
			}
			set
			{
				try
				{
					lock (this.List.SyncRoot)
					{
						for (int index=0 ; index < this.Count ; index++)
						{
							// Replaces the first node with this name, otherwise appends the value;
							// the key is not checked against the value's own Name.
							if ( base[index].Name == key )
							{
								base[index] = value;
								return;
							}
						}
						this.List.Add(value);
					}
				}
				catch
				{
				}
			}
		}

        /// <summary>
		///		Returns or sets the cluster node specified by its guid
		/// </summary>
		public IClusterNode this[Guid guid] 
		{
			get 
			{
				try
				{
					lock (this.List.SyncRoot)
					{
						for (int index=0 ; index < this.Count ; index++)
						{							
							if ( base[index].Guid == guid )
							{
								return base[index];
							}
						}
					}
					return null;
				}
				catch
				{
					return null;
				}
			}
			set
			{
				try
				{
					lock (this.List.SyncRoot)
					{
						for (int index=0 ; index < this.Count ; index++)
						{
							// Same replace-or-append rule as the name indexer, matched by Guid
							// instead.
							if ( base[index].Guid == guid )
							{
								base[index] = value;
								return;
							}
						}
						this.List.Add(value);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		///		Returns the settings of all cluster nodes together with the current default settings
		/// </summary>
		public ClusterNodeDictionary ClusterNodeDictionary
		{
			get
			{
				ClusterNodeDictionary clusterNodeDictionary = new ClusterNodeDictionary();
				lock (this.List.SyncRoot)
				{
					// Nodes with equal settings names overwrite each other, so the last one in
					// list order wins.
					foreach (IClusterNode clusterNode in this)
					{
						clusterNodeDictionary[clusterNode.Settings.Name] = clusterNode.Settings;
					}
				}
				// The global defaults are copied after the lock is released, reflecting the static
				// values at the time of the call.
				clusterNodeDictionary.Settings["lookupInterval"] = ClusterNodeDictionary.LookupInterval;
				clusterNodeDictionary.Settings["resetCycle"] = ClusterNodeDictionary.ResetCycle;
				clusterNodeDictionary.Settings["clusterNodesPath"] = ClusterNodeDictionary.ClusterNodesPath;
				clusterNodeDictionary.Settings["clusterNodesStartupTimeout"] = ClusterNodeDictionary.ClusterNodesStartupTimeout;
				clusterNodeDictionary.Settings["useIpcChannel"] = ClusterNodeDictionary.UseIpcChannel;
				clusterNodeDictionary.Settings["processPriority"] = ClusterNodeDictionary.ProcessPriority;
				clusterNodeDictionary.Settings["dispatchOptimizationTimeWindow"] = ClusterNodeDictionary.DispatchOptimizationTimeWindow;
				return clusterNodeDictionary;
			}
		}
	}
}

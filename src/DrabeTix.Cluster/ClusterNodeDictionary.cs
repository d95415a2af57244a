using System;
using System.Collections;

namespace DrabeTix.Cluster
{
	/// <summary>
	///		Cluster node dictionary class
	/// </summary>
	[Serializable]
	public class ClusterNodeDictionary : DictionaryBase, ICloneable
	{
        /// <summary>
        ///     Time interval in which a cluster node watchdog needs to ping each cluster node (default is 60 seconds)
        /// </summary>
		public static TimeSpan LookupInterval = TimeSpan.FromSeconds(60);

		/// <summary>
		///     Number of calculation cycles a cluster node has to perform without any error ,so that a sporadically occured operation error counter is set to zero again (default is 500)
		/// </summary>
		public static int ResetCycle = 500;

		/// <summary>
		///     Path of cluster node assembiles (note that multiple paths can be assigned separated by ';')
		/// </summary>
		public static string ClusterNodesPath = string.Empty;

		/// <summary>
		///     Startup timeout for cluster nodes (default is 30 seconds)
		/// </summary>
		public static TimeSpan ClusterNodesStartupTimeout = TimeSpan.FromSeconds(30);

		/// <summary>
		///     Use IPC channel for default cluster node communication instead of TCP
		/// </summary>
		public static bool UseIpcChannel = false;

		/// <summary>
		///     Default cluster node process priority
		/// </summary>
		public static ProcessPriority ProcessPriority = ProcessPriority.BelowNormal;

        /// <summary>
        ///     Time window for cluster node operation dispatching optimization (collection of operation property statistics) (default is 5 minutes)
        /// </summary>
        public static TimeSpan DispatchOptimizationTimeWindow = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Not marked NonSerialized, so these settings travel with the dictionary when it is
        /// serialized.
        /// </summary>
        private System.Collections.IDictionary settings;

		/// <summary>
		///		Constructor
		/// </summary>
		public ClusterNodeDictionary() 
        {
            // Snapshot of the static defaults at construction time; later changes to the statics
            // do not update it.
            settings = new Hashtable();
            settings["lookupInterval"] = LookupInterval;
			settings["resetCycle"] = ResetCycle;
			settings["clusterNodesPath"] = ClusterNodesPath;
			settings["clusterNodesStartupTimeout"] = ClusterNodesStartupTimeout;
			settings["useIpcChannel"] = UseIpcChannel;
			settings["processPriority"] = ProcessPriority;
			settings["dispatchOptimizationTimeWindow"] = DispatchOptimizationTimeWindow;
		}

        /// <summary>
        ///     Gets or sets cluster node collection settings
        /// </summary>
        public System.Collections.IDictionary Settings
        {
            get 
			{
                return settings;
            }
            set 
			{
                settings = value;
            }
        }

		/// <summary>
		///		Returns or sets the cluster node specified by the assigned name
		/// </summary>
		public ClusterNodeSettings this[string key] 
		{
			get
			{
				// Returns null for an unknown name because the underlying Hashtable returns null
				// for missing keys.
				return (ClusterNodeSettings) Dictionary[key];
			}
			set
			{
				Dictionary[key] = value;
			}
		}

		
		/// <summary>
		///		Removes the cluster node specified by the assigned name
		/// </summary>
		/// <param name="key">
		///		Name of the cluster node
		/// </param>
		public void Remove(string key) 
		{
			Dictionary.Remove(key);
		}		

		/// <summary>
		///		Returns a new object that is a copy of the current instance
		/// </summary>
		public virtual object Clone()
		{
			lock (this.Dictionary.SyncRoot)
			{
				// The new instance starts with current static defaults, which are then replaced
				// below by this instance's settings.
				ClusterNodeDictionary instance = new ClusterNodeDictionary();

				foreach (DictionaryEntry entry in this.InnerHashtable)
				{
					// Each node's settings are cloned shallowly, so their arrays stay shared with
					// the original.
					instance[(string)entry.Key] = (ClusterNodeSettings)((System.ICloneable)entry.Value).Clone();
				}
                instance.settings.Clear();
                foreach (object key in this.settings.Keys)
                {
                  // Setting values are copied by reference; they are value types or strings here,
                  // so this is enough for the defaults set in the constructor.
                  instance.settings[key] = this.settings[key];
                }
				return instance;
			}
		}
	}
}

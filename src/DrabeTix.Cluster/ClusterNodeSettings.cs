using System;
using System.Xml.Serialization;
using System.Reflection;

namespace DrabeTix.Cluster
{
	/// <summary>
	///		Cluster node settings class
	/// </summary>
	[Serializable]
	public class ClusterNodeSettings : ICloneable
	{
        private int instance = 0;
        private int priority = 0;
        private int processId = 0;
		private bool useIpcChannel = false;

        /// <summary>
        ///     Cluster node guid
        /// </summary>
        [XmlAttribute]
		public Guid Guid 
		{
			get 
			{
				return guid;
			}
			set 
			{
				guid = value;
			}
		}
		private Guid guid = Guid.NewGuid();

        /// <summary>
        ///     Assigned cluster node name
        /// </summary>
        [XmlAttribute]
		public string Name {
            // Name is computed each time and has no setter, so XmlSerializer does not write it.
            get 
            {
                // Throws UriFormatException if AgentUrl is empty or not a valid URI.
                Uri agentUri = new Uri (AgentUrl);
                return string.Format("{0}:{1}.{2}", agentUri.Host, ServiceType, Instance);
            }
		}

        /// <summary>
        ///     Cluster node description
        /// </summary>
        [XmlAttribute]
		public string Description 
		{
			get 
			{
				return description;
			}
			set 
			{
				description = value;
			}
		}
		private string description = string.Empty;

        /// <summary>
        ///     Cluster node manager url
        /// </summary>
        [XmlAttribute]
		public string AgentUrl 
		{
			get 
			{
				return agentUrl;
			}
			set 
			{
				agentUrl = value;
			}
		}
		/// <summary>
		/// The default agent URL uses the local machine name and port 23000.
		/// </summary>
		private string agentUrl = string.Format("tcp://{0}:{1}/DrabeTix.Cluster.Agent", System.Environment.MachineName, 23000);

        /// <summary>
        ///     Cluster node assembly name including extension (note: the assembly must be located in a cluster node assemblies folder)
        /// </summary>
        [XmlAttribute]
		public string Assembly 
		{
			get 
			{
				return assembly;
			}
			set 
			{
				assembly = value;
			}
		}
		private string assembly = string.Empty;

        /// <summary>
        ///     Cluster node assembly location (has to be provided if cluster node assemblies search pattern is undefined)
        /// </summary>
        [XmlIgnore]
		public string AssemblyLocation 
		{
			get 
			{
				return assemblyLocation;
			}
			set 
			{
				assemblyLocation = value;
			}
		}
		private string assemblyLocation = string.Empty;

        /// <summary>
        ///     Cluster node type name that defines cluster node behavior
        /// </summary>
        [XmlAttribute]
		public string ServiceType 
		{
			get 
			{
				return serviceType;
			}
			set 
			{
				serviceType = value;
			}
		}
		private string serviceType = string.Empty;

        /// <summary>
        ///     Instance number of cluster node (needed to create multiple cluster nodes on one machine)
        /// </summary>
        [XmlAttribute]
		public int Instance
		{
			get 
			{
				return instance;
			}
			set 
			{
				instance = value;
			}
		}

        /// <summary>
        ///     Cluster node priority
        /// </summary>
        [XmlAttribute]
		public int Priority
		{
			get 
			{
				return priority;
			}
			set 
			{
				priority = value;
			}
		}

        /// <summary>
        ///     Cluster node process priority
        /// </summary>
        [XmlIgnore]
		public ProcessPriority ProcessPriority
		{
			get 
			{
				return processPriority;
			}
			set 
			{
				processPriority = value;
			}
		}
		private ProcessPriority processPriority = ProcessPriority.BelowNormal;

        /// <summary>
        ///     Cluster node construction string for cluster node object construction
        /// </summary>
        [XmlAttribute]
		public string ConstructionString
		{
			get 
			{
				return constructionString;
			}
			set 
			{
				constructionString = value;
			}
		}
		private string constructionString = string.Empty;

        /// <summary>
        ///     Url of managing cluster node manager (note: this setting is always ignored if nodes are created by cluster node manager)
        /// </summary>
        [XmlIgnore]
		public string LoadManagerUrl 
		{
			get 
			{
				return loadManagerUrl;
			}
			set 
			{
				loadManagerUrl = value;
			}
		}
		private string loadManagerUrl = string.Empty;

        /// <summary>
        ///     Process id of managed cluster node
        /// </summary>
        [XmlIgnore]
		public int ProcessId
		{
			get 
			{
				return processId;
			}
			set 
			{
				processId = value;
			}
		}


        /// <summary>
        ///     Timeout for cluster node startup
        /// </summary>
        [XmlIgnore]
		public TimeSpan StartupTimeout
		{
			get 
			{
				return startupTimeout;
			}
			set 
			{
				startupTimeout = value;
			}
		}
		/// <summary>
		/// Thirty seconds by default, matching the dictionary-wide ClusterNodesStartupTimeout
		/// default.
		/// </summary>
		private TimeSpan startupTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        ///     Names of preferred operation types [not supported]
        /// </summary>
        [XmlIgnore]
		public string[] PreferedOperationTypes
		{
			get 
			{
				return preferedOperationTypes;
			}
			set 
			{
				preferedOperationTypes = value;
			}
		}
		private string[] preferedOperationTypes = new string[]{};


        /// <summary>
        ///     Names of exclusive operation types on which the cluster node wants to process exclusively
        /// </summary>
		public string[] ExclusiveOperationTypes
		{
			get 
			{
				return exclusiveOperationTypes;
			}
			set 
			{
				exclusiveOperationTypes = value;
			}
		}
		private string[] exclusiveOperationTypes = new string[]{};

        /// <summary>
        ///     Names of operation types that are accepted by the cluster node [not supported]
        /// </summary>
        [XmlIgnore]
		public string[] IncludeOperationTypes
		{
			get 
			{
				return includeOperationTypes;
			}
			set 
			{
				includeOperationTypes = value;
			}
		}
		private string[] includeOperationTypes = new string[]{};

        /// <summary>
        ///     Names of operation types that are not accepted by the cluster node [not supported]
        /// </summary>
        [XmlIgnore]
		public string[] ExcludeOperationTypes
		{
			get 
			{
				return excludeOperationTypes;
			}
			set 
			{
				excludeOperationTypes = value;
			}
		}
		private string[] excludeOperationTypes = new string[]{};

        /// <summary>
        ///     List of client ids that are reserved on the cluster node
        /// </summary>
        [XmlIgnore]
		public string[] ReservedClients
		{
			get 
			{
				return reservedClients;
			}
			set 
			{
				reservedClients = value;
			}
		}
		private string[] reservedClients = new string[]{};

        /// <summary>
        ///     Use IPC channel for cluster node communication instead of TCP
        /// </summary>
        [XmlIgnore]
		public bool UseIpcChannel
        {
            get 
			{
                return useIpcChannel;
            }
            set 
			{
                useIpcChannel = value;
            }
        }


		/// <summary>
		///     Returns an informative text of all cluster node settings
		/// </summary>
		public override string ToString()
		{
			string info = "ClusterNode settings:\r\n";
			info += string.Format("  name=\"{0}\"\r\n", this.Name);
			// Enumerates every public property, so Name is printed twice and array properties show
			// only their type name.
			foreach (PropertyInfo property in this.GetType().GetProperties())
			{
				info += string.Format("  {0}=\"{1}\"\r\n", property.Name, property.GetValue(this, null));
			}				
			return info;
		}

		/// <summary>
		///     Returns a shallow copy of this instance of ClusterNodeSettings
		/// </summary>
		public object Clone() 
		{
			// Shallow copy: the clone shares the same operation-type and client arrays with the
			// original.
			return this.MemberwiseClone();
		}

		/// <summary>
		///     Checks wether cluster node settings are the same
		/// </summary>
		public override bool Equals(object obj)
		{
			ClusterNodeSettings clusterNodeSettings = obj as ClusterNodeSettings;
			if (clusterNodeSettings == null) 
			{
				return false;
			}
			// Description, PreferedOperationTypes, Include, Exclude and ReservedClients arrays,
			// and LoadManagerUrl are not compared, except ExclusiveOperationTypes.
			if (this.guid == clusterNodeSettings.Guid &&
				this.description == clusterNodeSettings.Description &&
				this.agentUrl == clusterNodeSettings.AgentUrl &&
				this.assembly == clusterNodeSettings.Assembly &&
				this.assemblyLocation == clusterNodeSettings.AssemblyLocation &&
				this.serviceType == clusterNodeSettings.ServiceType &&
				this.instance == clusterNodeSettings.Instance &&
				this.priority == clusterNodeSettings.Priority &&
				this.processPriority == clusterNodeSettings.ProcessPriority &&
				this.constructionString == clusterNodeSettings.ConstructionString &&
				this.processId == clusterNodeSettings.ProcessId &&
				this.startupTimeout == clusterNodeSettings.startupTimeout &&
				this.useIpcChannel == clusterNodeSettings.useIpcChannel &&
				CompareStringArray(this.exclusiveOperationTypes, clusterNodeSettings.exclusiveOperationTypes)
				) 
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Element-wise, order-sensitive comparison; two null arrays count as equal.
		/// </summary>
		private bool CompareStringArray(string[] a1, string[] a2) 
		{
			if (a1 == null && a2 == null) 
				return true;
			if (a1 == null || a2 == null)
				return false;
			if (a1.Length != a2.Length) 
				return false;
			for (int i = 0; i < a1.Length; i++) 
			{
				if (a1[i] != a2[i]) 
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		///     Returns a constant hash code
		/// </summary>
        public override int GetHashCode()
		{
			// A constant hash keeps equal instances in the same hash bucket however their mutable
			// fields change, at the cost of every instance colliding.
			int hashCode = 0;
			return hashCode;
		}
	}
}

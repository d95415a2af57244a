using System;

namespace DrabeTix.Cluster
{
	/// <summary>
	///		Cluster node properties class
	/// </summary>
	[Serializable]
	public class ClusterNodeProperties
	{
		private string		name;
		private ClusterNodeState	state;
		private string		serviceType;
		private string		clusterNodeId;
		private string		operationTypeName;
		private string		operationName;
		private DateTime	startTime;
		private TimeSpan	processingTime;
		private TimeSpan	totalProcessingTime;
		private uint		documents;
		private uint		succeededOperations;
		private uint		failedOperations;
		private string		clientID;
		/// <summary>
		/// Holds an empty array unless the constructor is given null, in which case it is null.
		/// </summary>
		private string[]	exclusiveOperationTypes = new string[]{};
		private int			priority;

        /// <summary>
        ///		Constructor
        /// </summary>
		public ClusterNodeProperties(string name, ClusterNodeState state, string serviceType, string clusterNodeId, string operationTypeName, string operationName,
			DateTime startTime, TimeSpan processingTime, TimeSpan totalProcessingTime, uint documents, uint succeededOperations, uint failedOperations, 
			string clientID, string[] exclusiveOperationTypes, int priority)
		{
			this.name = name;
			this.state = state;
			this.serviceType = serviceType;
			this.clusterNodeId = clusterNodeId;
			this.operationTypeName = operationTypeName;
			this.operationName = operationName;
			this.startTime = startTime;
			this.processingTime = processingTime;
			this.totalProcessingTime = totalProcessingTime;
			this.documents = documents;
			this.succeededOperations = succeededOperations;
			this.failedOperations = failedOperations;
			this.clientID = clientID;
			// The array reference is kept, not copied, so later changes by the caller show through
			// this property.
			this.exclusiveOperationTypes = exclusiveOperationTypes;
			this.priority = priority;
		}

        /// <summary>
        ///		Cluster node guid in string format
        /// </summary>
        public string ClusterNodeId 
		{
			get 
			{
				return clusterNodeId;
			}
		}

        /// <summary>
        ///     Cluster node state including error descriptions
        /// </summary>
        public ClusterNodeState State 
		{
			get 
			{
				return state;
			}
		}

        /// <summary>
        ///     Cluster node assigned name reported by the performance counter "Name"
        /// </summary>
        public string Name 
		{
			get 
			{
				return name;
			}
		}

		/// <summary>
		///		Type name of the cluster node calculation method
		/// </summary>
		public string OperationTypeName 
		{
			get 
			{
				return operationTypeName;
			}
		}

		/// <summary>
		///		Method name of the cluster node method that is to called to perform the calculation
		/// </summary>
		public string OperationName 
		{
			get 
			{
				return operationName;
			}
		}

        /// <summary>
        ///		Cluster node type name
        /// </summary>
        public string ServiceType 
		{
			get 
			{
				return serviceType;
			}
		}

        /// <summary>
        ///     Assigned client ID if cluster node is reserved
        /// </summary>
        public string ClientID
		{
			get 
			{
				return clientID;
			}
		}

        /// <summary>
        ///     List of exclusive operation types
        /// </summary>
        public string[] ExclusiveOperationTypes
		{
			get 
			{
				return exclusiveOperationTypes;
			}
		}

        /// <summary>
        ///     Cluster node priority
        /// </summary>
        public int Priority
		{
			get 
			{
				return priority;
			}
		}

        /// <summary>
        ///     Start time of the currently performed operation
        /// </summary>
        public DateTime StartTime 
		{
			get 
			{
				return startTime;
			}
		}

        /// <summary>
        ///     Processing time of the last operation (if state is Busy this value is the current processing time)
        /// </summary>
        public TimeSpan ProcessingTime 
		{
			get 
			{
				return processingTime;
			}
		}

        /// <summary>
        ///     Total processing time of all performed operations
        /// </summary>
        public TimeSpan TotalProcessingTime 
		{
			get 
			{
				return totalProcessingTime;
			}
		}

        /// <summary>
        ///     Processed documents on cluster node
        /// </summary>
        public uint Documents 
		{
			get 
			{
				return documents;
			}
		}

        /// <summary>
        ///     Succeeded operations of cluster node
        /// </summary>
        public uint SucceededOperations 
		{
			get 
			{
				return succeededOperations;
			}
		}

        /// <summary>
        ///     Failed operations of cluster node
        /// </summary>
		public uint FailedOperations 
		{
			get 
			{
				return failedOperations;
			}
		}
		
		/// <summary>
		///     Returns an informative text of all properties
		/// </summary>
        public override string ToString()
        {
            // Priority and exclusive operation types are not part of this text.
            string clusterNodePropertiesInfo = 
				"ClusterNode properties:\r\n"+
				"  name=\"{0}\"\r\n"+
				"  state=\"{1}\"\r\n"+
				"  serviceType=\"{2}\"\r\n"+
				"  clusterNodeId=\"{3}\"\r\n"+
				"  operationTypeName=\"{4}\"\r\n"+
				"  operationName=\"{5}\"\r\n"+
				"  startTime=\"{6}\"\r\n"+
				"  processingTime=\"{7}\"\r\n"+
				"  totalProcessingTime=\"{8}\"\r\n"+
				"  documents=\"{9}\"\r\n"+
				"  succeededOperations=\"{10}\"\r\n"+
				"  failedOperations=\"{11}\"\r\n"+
                "  clientID=\"{12}\"\r\n";

            // The length must match the highest placeholder index plus one, here 13 for indices 0
            // to 12.
            object[] args =new object[13];

            // Null strings are shown as the literal text "null" so the output stays readable.
            args[0] = name==null ? "null" : name;
            args[1] = state;
            args[2] = serviceType==null ? "null" : serviceType;
            args[3] = clusterNodeId==null ? "null" : clusterNodeId;
            args[4] = operationTypeName==null ? "null" : operationTypeName;
            args[5] = operationName==null ? "null" : operationName;
            // Date and time spans use the current culture's default formatting.
            args[6] = startTime.ToString();
            args[7] = processingTime.ToString();
            args[8] = totalProcessingTime.ToString();
            args[9] = documents;
            args[10] = succeededOperations;
            args[11] = failedOperations;
			args[12] = clientID==null ? "null" : clientID;

			return string.Format(clusterNodePropertiesInfo, args);
        }
	}
}

/*
 * Defines the exception type for cluster node errors and the cluster node object of this process.
 * The node publishes itself through .NET Remoting at a fixed URI and reports its state through
 * lock-protected accessors. TheClusterNode creates the shared instance on first use. Url rebuilds
 * the node's address from the active ipc or tcp channel. Close unregisters the node from its agent
 * and load manager as a queued work item and then raises ShutdownEvent.
 */
using System;
using System.ComponentModel;
using System.Threading;
using DrabeTix.Cluster;
using DrabeTix.Diagnostics.Tracing;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Management;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace DrabeTix.Cluster
{
    /// <summary>
    /// Base class of all exception thrown by <see cref="ClusterNode"/>s.
    /// </summary>
	[Serializable]
	public class ClusterNodeException:ApplicationException
	{
		public ClusterNodeException()
		{
		}

		public ClusterNodeException(string message)
			:base(message)
		{
		}

		public ClusterNodeException(
			string message, Exception innerException)
			:base(message, innerException)
		{
		}

		/// <summary>
		/// Serialization constructor, which lets the exception be carried across a remoting
		/// boundary.
		/// </summary>
		protected ClusterNodeException(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
				: base(info, context)
		{ 
		}
	}

    /// <summary>
    /// Base class of all <see cref="ClusterNode"/> implementations.
    /// </summary>
	public class ClusterNode :
		ClusterNodeBase,
        IClusterNode
	{
        private static ITrace trace = TraceManager.GetTracer(typeof(ClusterNode));

        private static ThreadSet threadSet = new ThreadSet();

        private static ClusterNode theClusterNode = null;

        /// <summary>
        /// Created on first access with Synchronizer if that has been set, otherwise with a new
        /// Windows Forms Control. Setting Synchronizer after that first access does not affect the
        /// instance.
        /// </summary>
        public static ClusterNode TheClusterNode
        {
            get
            {
                if (theClusterNode == null)
                {
                    if (Synchronizer == null)
                    {
                        theClusterNode = new ClusterNode(new Control());
                    }
                    else
                    {
                        theClusterNode = new ClusterNode(Synchronizer);
                    }
                }

                return theClusterNode;
            }
        }

        private string agentUrl = String.Empty;
        private uint documents;
        private ObjRef objRef;
        public static ISynchronizeInvoke Synchronizer;

        public ClusterNode(ISynchronizeInvoke synchronizedObject)
            : base(synchronizedObject)
        {
            // Publishes this instance at a fixed remoting URI; objRef is kept so Url can read the
            // URI it was given.
            objRef = RemotingServices.Marshal(
                this,
                "DrabeTix.Cluster.ClusterNode",
                typeof(ClusterNode));
        }

        public string Url
        {
            get
            {
                string uri = objRef.URI;
                string channelUri = string.Empty;

                if (settings.UseIpcChannel)
                {
                    IpcChannel channel =
                        ChannelServices.GetChannel("ipc")
                        as IpcChannel;

                    ChannelDataStore ds = (ChannelDataStore)channel.ChannelData;

                    channelUri = ds.ChannelUris[0];
                }
                else
                {
                    TcpChannel channel =
                        ChannelServices.GetChannel("tcp")
                        as TcpChannel;

                    ChannelDataStore ds = (ChannelDataStore)channel.ChannelData;

                    channelUri = ds.ChannelUris[0];
                }

                // The object's URI comes without its leading slash under Mono.
                return string.Format("{0}/{1}", channelUri, uri.TrimStart('/'));
            }
        }

        /// <summary>
        /// Builds a new snapshot under the lock on every read, so callers get values taken
        /// together. A missing operation type or operation gives an empty name.
        /// </summary>
        public ClusterNodeProperties Properties
        {
            get
            {
                lock (this)
                {
                    ClusterNodeProperties properties = new ClusterNodeProperties(
                        Name,
                        state,
                        serviceTypeName,
                        settings.Guid.ToString(),
                        operationType != null ? operationType.Name : string.Empty,
                        operation != null ? operation.Name : string.Empty,
                        startTime,
                        processingTime,
                        totalProcessingTime,
                        documents,
                        succeededOperations,
                        failedOperations,
                        clientID,
                        settings != null ? settings.ExcludeOperationTypes : new string[] { },
                        settings != null ? settings.Priority : 0);

                    return properties;
                }
            }
        }

        public override void Init(ClusterNodeSettings settings)
        {
            lock (this)
            {
                base.Init(settings);
                // Caches the agent URL from the settings that base.Init has just applied.
                agentUrl = this.settings.AgentUrl;
            }
        }

        /// <summary>
        /// Unregistration runs as a queued work item, so Close returns without waiting on the
        /// remote calls.
        /// </summary>
        public override void Close()
        {
            base.Close();
            threadSet.InsertUserWorkItem(new WaitCallback(UnregisterThread), null);
        }

        /// <summary>
        /// Each step has its own try, so a failure to unregister with the agent does not stop
        /// unregistering with the load manager or raising ShutdownEvent; all errors are discarded.
        /// </summary>
        private void UnregisterThread(object x)
        {
            try
            {
                INotifyClusterNode agent = (INotifyClusterNode)Activator.GetObject(
                    typeof(INotifyClusterNode), Settings.AgentUrl);
                agent.UnregisterClusterNode(Url);
            }
            catch { }
            try
            {
                INotifyClusterNode loadManager = (INotifyClusterNode)Activator.GetObject(
                           typeof(INotifyClusterNode), Settings.LoadManagerUrl);
                loadManager.UnregisterClusterNode(Url);
            }
            catch { }
            try
            {
                if (this.ShutdownEvent != null)
                {
                    ShutdownEvent(this, new EventArgs());
                }
            }
            catch { }
        }

        public string ServiceType
        {
            get
            {
                lock (this)
                {
                    return serviceTypeName;
                }
            }
        }

        public ClusterNodeSettings Settings
        {
            get
            {
                lock (this)
                {
                    return settings;
                }
            }
            set
            {
                lock (this)
                {
                    settings = value;
                }
            }
        }

        /// <summary>
        /// Uses defaults: empty tag and label, a fresh GUID string as client ID, no timeout and
        /// priority 0.
        /// </summary>
        public IOperation CreateOperation(string operationTypeName)
        {
            return this.CreateOperation(
                operationTypeName,
                string.Empty,
                Guid.NewGuid().ToString(),
                string.Empty,
                TimeSpan.Zero,
                0);
        }

        public IOperation Operation
        {
            get
            {
                lock (this)
                {
                    return operation;
                }
            }
        }

        public ClusterNodeState State
        {
            get
            {
                lock (this)
                {
                    return state;
                }
            }
            set
            {
                lock (this)
                {
                    state = value;
                }
            }
        }

        public Exception GetError()
        {
            lock (this)
            {
                return exception;
            }
        }

        /// <summary>
        /// While processing, the time elapsed since startTime is recomputed and stored on each
        /// read; otherwise the last stored value is returned.
        /// </summary>
        public TimeSpan ProcessingTime
        {
            get
            {
                lock (this)
                {
                    if (state == ClusterNodeState.Processing)
                    {
                        processingTime = DateTime.Now - startTime;
                    }

                    return processingTime;
                }
            }
        }

        /// <summary>
        /// While processing, adds the current run to the completed total, so 10 s completed plus a
        /// run started 3 s ago gives 13 s. The nested ProcessingTime read takes the same lock
        /// again, which Monitor allows on the thread already holding it.
        /// </summary>
        public TimeSpan TotalProcessingTime
        {
            get
            {
                lock (this)
                {
                    if (state == ClusterNodeState.Processing)
                    {
                        return totalProcessingTime + ProcessingTime;
                    }
                    else
                    {
                        return totalProcessingTime;
                    }
                }
            }
        }

        public uint Documents
        {
            get
            {
                lock (this)
                {
                    return documents;
                }
            }
        }

        public void Suspend()
        {
        }

        public void Release()
        {
        }

        /// <summary>
        /// Rethrows a stored callback exception once and clears it first, so the next call returns
        /// normally.
        /// </summary>
        public void Lookup()
        {
            if (operationCallbackException != null)
            {
                Exception e = operationCallbackException;
                operationCallbackException = null;
                throw e;
            }
        }

        public void Reset()
        {
        }

        /// <summary>
        /// A null lease keeps the remoted node alive for the lifetime of the process.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Ping()
        {
        }

        /// <summary>
        /// Stored through OperationCallbackException and surfaced to the caller by the next Lookup.
        /// </summary>
        private Exception operationCallbackException;

        public Exception OperationCallbackException
        {
            get { return operationCallbackException; }
            set { operationCallbackException = value; }
        }

        public event ClusterNodeShutdownEventHandler ShutdownEvent;
    }
}

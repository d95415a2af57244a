/*
 * Drives an operation on the load manager that waits in the Dispatcher queue and then runs as an
 * inner operation on a cluster node. BeginInvoke stores the parameters in a temp file through
 * BinaryFormatter. OnStart resolves the configured operation type and registers the operation, and
 * the Transition hooks enqueue, dequeue or suspend it at the Dispatcher. When StartInnerOperation
 * is called with a node, the outer operation moves to Processing, the cached parameters are read
 * back and deleted, and the inner call begins. InnerOperationCallback turns the inner EndInvoke
 * into Succeeded or Failed on the outer operation. OnStop removes any leftover cache file and
 * reports completion to the node's controller.
 */
using System;
using System.IO;
using System.Runtime.Remoting.Lifetime;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// Represents an asynchronous operation.
	/// </summary>
	public class QueuedOperation : Operation
	{
		private delegate void OperationBeginInvokeDelegate(string methodName, object[] parameters, IOperationCallback operationCallback, bool oneWay);

		internal string innerOperationName = string.Empty;
		internal bool isOrphaned = false;
		internal DateTime checkFailedTime = DateTime.MinValue;
		string operationTypeName = String.Empty;
		/// <summary>
		/// Shared folder for parameter cache files. It stays empty when initialisation fails.
		/// </summary>
		static string cachedParametersDir = String.Empty;
		string cachedParametersFile = String.Empty;

		/// <summary>
		/// Runs once per process. It creates the cache folder and deletes every file in it, so
		/// files left by an earlier run do not accumulate. Delete failures per file are ignored.
		/// </summary>
		static QueuedOperation()
		{
			cachedParametersDir = string.Empty;
			try
			{
				cachedParametersDir = Path.Combine(DrabeTix.ApplicationEnvironment.SpecialFolders.GetTempPath(), @"DrabeTix Professional\3.0\ClusterNodes\Pars\");
				
				// force old files to be removed
				if (!Directory.Exists(cachedParametersDir))
					Directory.CreateDirectory(cachedParametersDir);

				foreach (string fileName in Directory.GetFiles(cachedParametersDir))
				{
					try
					{
						File.Delete(fileName);
					}
					catch
					{}
				}
			}
			catch (Exception ex)
			{
				trace.WriteWarning("Initializing parameter cache failed.", ex);
			}
		}


		/// <summary>
		/// The base is given a null type, so OnStart must resolve the type from operationTypeName.
		/// Method and parameters are kept, but BeginInvoke overwrites them through ReadyState.
		/// </summary>
		public QueuedOperation(string operationTypeName, object tag, string clientID, string label, TimeSpan timeout, int priority, string method, object[] parameters)
			: base(null, tag, clientID, label, timeout, priority)
		{
			this.operationTypeName = operationTypeName;
			this.methodName = method;
			this.parameters = parameters;
		}


		public override void BeginInvoke(string methodName, object[] parameters, IOperationCallback operationCallback, bool oneWay)
		{
			// Calls from other threads are re-posted to the application's synchronizing object and
			// handled there by this same method.
			if(Application.TheApplication.SynchronizingObject.InvokeRequired)
			{
				Application.TheApplication.SynchronizingObject.BeginInvoke(new OperationBeginInvokeDelegate(this.BeginInvoke), new object[] {methodName, parameters, operationCallback, oneWay   });
				return;
			}

			// Each call gets a fresh file named by a new GUID with a .pars extension.
			this.cachedParametersFile = Path.Combine(cachedParametersDir, string.Format("{0}.pars", Guid.NewGuid()));
			try
			{
				using(FileStream stream = new FileStream(this.cachedParametersFile, FileMode.Create))
				{
					System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					formatter.Serialize(stream, parameters);
				}
				// After caching, the base receives an empty array, so the operation holds no
				// parameter objects while queued. On failure the originals are passed on unchanged
				// and no cache file is recorded.
				parameters = new object[0];
			}
			catch(Exception ex)
			{
				trace.WriteWarning("Caching parameters failed.", ex);
				this.cachedParametersFile = string.Empty;
			}

			base.BeginInvoke(methodName, parameters, operationCallback, oneWay);
		}
		


		/// <summary>
		/// Returns as soon as any configured node has the type's service type. Otherwise it adds
		/// one node setting per processor and saves them through the Application setter.
		/// </summary>
		private void EnsureClusterNodeExistsForOperationType(OperationType operationType)
		{
			// check if cluster node with service type provided by operation type exists

			ClusterNodeDictionary clusterNodeDictionary = Application.TheApplication.ClusterNodes.ClusterNodeDictionary;

			foreach(ClusterNodeSettings clusterNode in ((System.Collections.IDictionary)clusterNodeDictionary).Values)
			{
				if(clusterNode.ServiceType == operationType.ServiceType)
					return; // there is already at least one cluster node for this service type
			}


			// create cluster nodes for cluster node service as long as the processor count
			int maxClusterNodeCount = 3;
			try
			{
				// If the processor count cannot be read, 3 is used.
				maxClusterNodeCount = System.Environment.ProcessorCount;
			}
			catch{}
			
			// The value is capped at 200. For example, 8 processors give 8 settings with Instance
			// 1 to 8.
			if(maxClusterNodeCount < 0 || maxClusterNodeCount > 200)
				maxClusterNodeCount = 200;

			// search assembly providing service type for operation type
			string assemblyContainingServiceType = null;
			TypeCollection allClusterNodeTypes = ClusterNodeAssemblies.GetAllServiceTypes("DrabeTix*.dll");
			// If several types match, the last match decides the assembly.
			foreach(Type serviceType in allClusterNodeTypes)
			{
				if(serviceType.FullName == operationType.ServiceType)
					assemblyContainingServiceType = ClusterNodeAssemblies.GetAssemblyName(serviceType);
			}
			if(assemblyContainingServiceType == null)
				throw new Exception(string.Format("Setting operation type failed. Cannot find assembly containing service type {0}.", operationType.ServiceType));

			// create cluster node settings
			for(int i = 0; i < maxClusterNodeCount; i++)
			{
				ClusterNodeSettings clusterNodeSettings = new ClusterNodeSettings();
				clusterNodeSettings.AgentUrl	= string.Format("tcp://{0}:{1}/DrabeTix.Cluster.Agent", System.Environment.MachineName, Configuration.TcpPort);
				clusterNodeSettings.Assembly	= assemblyContainingServiceType;
				clusterNodeSettings.ServiceType	= operationType.ServiceType;
				clusterNodeSettings.AssemblyLocation = string.Empty;
				clusterNodeSettings.Instance	= i + 1;
			
				clusterNodeDictionary[clusterNodeSettings.Name] = clusterNodeSettings;
			}

			// save settings to Application (that means saved to file)
			Application.TheApplication.ClusterNodeSettings = clusterNodeDictionary;
		}

		protected override void OnStart()
		{
			OperationType operationType;
			// An unknown type name throws; ReadyState turns this into Error, and the callback is
			// queued.
			if(OperationTypeConfiguration.OperationTypes[this.operationTypeName] == null)
				throw new Exception(string.Format("Creating operation failed, requested operation type \"{0}\" not configured at Load Manager.", this.operationTypeName));
			else
				operationType = (OperationType)OperationTypeConfiguration.OperationTypes[this.operationTypeName].Clone();

			this.operationType = operationType;

			// Registration happens before TransitionActivate enqueues the operation at the
			// Dispatcher.
			Application.TheApplication.Operations.Add(this);
		}



		protected override void TransitionActivate()
		{
			((Dispatcher)Application.TheApplication.Dispatcher).EnqueueOperation(this);
		}

		protected override void TransitionDeactivate()
		{
			((Dispatcher)Application.TheApplication.Dispatcher).DequeueOperation(this);
		}



		protected override void TransitionCancel()
		{
			// nothing to do
		}



		protected override void TransitionSuspend()
		{
			((Dispatcher)Application.TheApplication.Dispatcher).SuspendOperation(this);
		}


		protected override void OnStop()
		{
			// The file still exists only if the inner operation never read it, for example after a
			// cancel while Pending.
			if(!string.IsNullOrEmpty(this.cachedParametersFile))
			{
				try
				{
					File.Delete(this.cachedParametersFile);
				}
				catch(Exception ex)
				{
					trace.WriteWarning(string.Format("Removing cached operation parameter failed. File name {0}", this.cachedParametersFile), ex);
				}
				this.cachedParametersFile = string.Empty;
			}

			if(this.clusterNodeID == null || this.clusterNodeID == string.Empty) // operation not yet started
				return;

			// The controller for the recorded node is told the operation finished. An unknown node
			// id ends the method silently.
			ClusterNodeController clusterNodeController = (ClusterNodeController)Application.TheApplication.ClusterNodes[this.clusterNodeID];
			if(clusterNodeController == null)
				return;
			
			clusterNodeController.OperationFinished(this);
		}


		
		public void StartInnerOperation(IClusterNode clusterNode)
		{
			// A newer definition from the application replaces the type when one exists. The load
			// manager URL is then stamped on it for the node.
			OperationType operationType = (OperationType)Application.TheApplication.OperationTypes[this.operationType.Name];
			if(operationType != null)
				this.operationType = (OperationType)operationType.Clone();

			this.operationType.LoadManagerUrl = Application.TheApplication.Url;

			clusterNode.OperationType = this.operationType;

			// The inner operation has no timeout of its own; the outer operation's timer, started
			// by Work below, governs it.
			IOperation innerOperation = clusterNode.CreateOperation(this.OperationType.Name, this.Tag, this.ClientID, this.Label, TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite), this.Priority);
			this.innerOperationName = innerOperation.Properties.Name;
			// Work runs before the parameters are read, so a later failure goes through
			// ProcessingState.Failed, which stops the timer.
			this.Work();
			try
			{
				// The cache field is cleared before the delete, so OnStop does not try to delete
				// the same file again.
				object[] parameters = this.Parameters;
				if(!string.IsNullOrEmpty(this.cachedParametersFile))
				{
					using(FileStream stream = new FileStream(this.cachedParametersFile, FileMode.Open))
					{
						System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
						parameters = (object[])formatter.Deserialize(stream);
					}
					string cachedParamsFile = this.cachedParametersFile;
					this.cachedParametersFile = string.Empty;
					File.Delete(cachedParamsFile);
				}
				innerOperation.BeginInvoke(this.MethodName, parameters, new InnerOperationCallback(this), false);
			}
			catch(Exception ex)
			{
				this.Failed(ex);
				return;
			}
		}




		/// <summary>
		/// Receives the inner operation's completion, possibly remotely, and relays it to the outer
		/// operation.
		/// </summary>
		private class InnerOperationCallback : MarshalByRefObject, IOperationCallback
		{

			private delegate void OperationCallbackDelegate(IOperation innerOperation);

			private QueuedOperation outerOperation;
			public InnerOperationCallback(QueuedOperation outerOperation)
			{
				this.outerOperation = outerOperation;
			}

			#region IOperationCallback Members

			[System.Runtime.Remoting.Messaging.OneWay()]
			public void OperationCallback(IOperation innerOperation)
			{

				// Remote callbacks arrive on other threads and are re-posted to the application
				// thread.
				if(Application.TheApplication.InvokeRequired)
				{
					Application.TheApplication.BeginInvoke(new OperationCallbackDelegate(this.OperationCallback), new object[]{innerOperation});
					return;
				}

				((Dispatcher)Application.TheApplication.Dispatcher).DequeueOperation(this.outerOperation);

				try
				{
					// The inner EndInvoke either returns the result or throws the inner stored
					// exception, which becomes the outer failure.
					this.outerOperation.Succeeded(innerOperation.EndInvoke());
				}
				catch(Exception ex)
				{
					this.outerOperation.Failed(ex);
					trace.WriteWarning("Inner operation failed.", ex);
				}
			}
			#endregion

			/// <summary>
			/// Obtains a lifetime service object to control the lifetime policy for this instance. 
			/// </summary>
			/// <returns>An object of type <see cref="System.Runtime.Remoting.Lifetime.ILease"/> used to control the lifetime policy for this instance. This is the current lifetime service object for this instance if one exists; otherwise, a new lifetime service object initialized to the value of the <see cref="System.Runtime.Remoting.Lifetime.LifetimeServices.LeaseManagerPollTime"/> property.</returns>
			public override object InitializeLifetimeService()
			{
				ILease lease = (ILease)base.InitializeLifetimeService();
				// The outer operation sponsors this callback's lease, so the callback object stays
				// alive until the outer operation reaches End.
				lease.Register(this.outerOperation);
				return lease;
			}
		}
	} // class QueuedOperation


}

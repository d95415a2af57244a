/*
 * Hosts one cluster node. Init reads a ClusterNodeSettings, loads the named assembly and service
 * type, and creates the single service object through GetObject. It then creates a working
 * directory; any failure sets the Error state and is rethrown. Callers then set one OperationType
 * and ask CreateOperation for operations, whose OperationStart and OperationStop move the node
 * between Ready and Processing and update the counters and times. Shared fields are guarded by
 * lock(this), which is reentrant, so Init can call GetObject while holding it. ISynchronizeInvoke
 * calls are passed on to a synchronizing object, by default a hidden Windows Forms form.
 */
using System;
using System.Reflection;
using DrabeTix.Diagnostics.Tracing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrabeTix.Cluster
{
	public class ClusterNodeBase : MarshalByRefObject, ICreateOperation, ISynchronizeInvoke, IServiceProvider
	{
		#region Variable definitions
		private static ITrace trace = TraceManager.GetTracer(typeof(ClusterNode));
		/// <summary>
		/// Target of every ISynchronizeInvoke member below, set by a constructor or the
		/// SynchronizedObject setter.
		/// </summary>
		private ISynchronizeInvoke synchronizingObject;
		
		protected Guid guid = Guid.NewGuid();
		protected ClusterNodeSettings settings;
		
		protected string assemblyName = String.Empty;
		protected Assembly assembly;
		protected string serviceTypeName = string.Empty;
		protected Type serviceType;

		/// <summary>
		/// Built once by GetObject and then reused; Close calls its Close but keeps the reference.
		/// </summary>
		protected IClusterNodeObject theObject;
		protected string description = String.Empty;
		protected ClusterNodeState state = ClusterNodeState.Ready;
		protected Operation operation = null;
		/// <summary>
		/// Counters change only in OperationStop, split by Operation.HasFailed.
		/// </summary>
		protected uint succeededOperations = 0;
		protected OperationType operationType = null;
		protected uint failedOperations = 0;
		protected WorkDir workDir = new WorkDir(string.Empty);
		protected Exception exception = null;
		protected string clientID = string.Empty;

		protected DateTime startTime = new DateTime(0);
		/// <summary>
		/// processingTime holds the TotalTime of the last finished operation, totalProcessingTime
		/// the sum: after operations of 2 s and 3 s they are 3 s and 5 s.
		/// </summary>
		protected TimeSpan processingTime = TimeSpan.Zero;
		protected TimeSpan totalProcessingTime = TimeSpan.Zero;
		#endregion Variable definitions

		public ClusterNodeBase()
		{
			// Showing the form forces its window handle to be created, which Control.Invoke and
			// BeginInvoke need; setting Visible to false before and after keeps it from appearing.
			Form form = new Form();
			form.Visible = false;
			form.Show();
			form.Visible = false;
			this.synchronizingObject = form;
		}
		public ClusterNodeBase(ISynchronizeInvoke synchronizedObject)
		{
			this.synchronizingObject = synchronizedObject;
		}

		public ISynchronizeInvoke SynchronizedObject
		{
			set
			{
				this.synchronizingObject = value;
			}
		}

		public Guid Guid
		{
			get 
			{ 
				lock(this)
				{
					return guid;
				}
			}
			set
			{
				lock(this)
				{
					guid = value;
				}
			}
		}

		#region Init, Close
		public virtual void Init(ClusterNodeSettings settings)
		{
			lock(this)
			{
				this.exception = null;
				try
				{
					if(settings == null)
					{
						throw new Exception("Initializing ClusterNode failed. No settings specified.");
					}

					this.settings = settings;
					if(trace.IsFineEnabled)
					{
						trace.WriteFine(this.settings.ToString());
					}
				
					// The configured Guid replaces the one generated at construction, so the
					// node's identity comes from the settings.
					this.guid = this.settings.Guid;
					this.assemblyName = this.settings.Assembly;
					this.serviceTypeName = this.settings.ServiceType;
					this.description = this.settings.Description;

					if(assemblyName != String.Empty)
					{
						try
						{
							// GetType with throwOnError true raises TypeLoadException instead of
							// returning null; every catch wraps the cause in a
							// ClusterNodeException, which the outer catch wraps again.
							assembly = Assembly.LoadFrom(assemblyName);
							serviceType = assembly.GetType(serviceTypeName, true);
						}
						catch(System.IO.FileNotFoundException e)
						{
							throw new ClusterNodeException(string.Format("Loading assembly failed. File \"{0}\" not found. ", assemblyName), e);
						}
						catch(TypeLoadException e)
						{
							throw new ClusterNodeException(string.Format(@"Loading service type ""{0}"" of assembly ""{1}"" failed.", serviceTypeName, assemblyName), e);
						}
						catch(Exception e)
						{
							throw new ClusterNodeException(string.Format(@"Loading service type ""{0}"" of assembly ""{1}"" failed.", serviceTypeName, assemblyName), e);
						}
					}

					// The service object is created before the working directory, so a failure
					// creating it leaves no directory behind.
					state = ClusterNodeState.Ready;
					trace.WriteFine(string.Format("ClusterNode {0}: started.", this.Name));

					// create object here !!!
					((IServiceProvider)this).GetObject();

					// create working directory
					workDir.Create(this.serviceTypeName, this.guid);
				}
				catch(Exception e)
				{
					// Any failure above ends here: the node stays in Error and the kept
					// exception's message is the prefix followed by the cause's message.
					state = ClusterNodeState.Error;
					exception = new ClusterNodeException("Starting ClusterNode failed." + e.Message, e);
				}

				// The exception field is cleared at the start of each call, so only a failure
				// of this call is thrown.
				if(this.exception != null)
				{
					throw exception;
				}
			}
		}

		public virtual void Close()
		{
			lock(this)
			{
				// Errors from the service object's Close are swallowed so that the working
				// directory is still removed.
				try
				{
					if(theObject != null)
					{
						theObject.Close();
					}
				}
				catch{}
				this.workDir.Remove();
			}
		}
		#endregion Init, Close

		public string Name
		{
			get
			{
				// Valid only after Init has stored settings; before that settings is null.
				return this.settings.Name;
			}
		}

		#region IClusterNodeProxy members

		public OperationType OperationType
		{
			get
			{
				lock(this)
				{
					return operationType;
				}
			}
			set
			{
				lock(this)
				{
					// The type can change only while idle, so during Processing or after a failed
					// Init the setter throws.
					if(this.state != ClusterNodeState.Ready)
					{
						throw new ClusterNodeException(string.Format("Setting operation type failed. Wrong ClusterNode state \"{0}\"", state.ToString()));
					}

					// A value with the same Guid as the stored type leaves the stored one in
					// place; otherwise the node keeps value.Clone() rather than the caller's
					// instance.
					if(this.operationType == null || this.operationType.Guid != value.Guid)
					{
						this.operationType = (OperationType)value.Clone();
					}
				}
			}
		}

		public void SetOperationType(string name, OperationType operationType)
		{
			this.OperationType = operationType;
		}

		/// <summary>
		/// Returns null when no type is set or the names differ, e.g. stored "Render" but asked for
		/// "Encode".
		/// </summary>
		public OperationType GetOperationType(string name)
		{
			if(operationType != null && operationType.Name == name)
			{
				return this.OperationType;
			}
			return null;
		}

		public IOperation CreateOperation(string operationTypeName, object tag, string clientID, 
							string label, TimeSpan timeout, int priority)
		{
			lock(this)
			{
				// Operations exist only for the single type this node holds, under the exact name
				// it was set with.
				if(operationType == null)
				{
					throw new ClusterNodeException("Creating operation at ClusterNode failed. Before creating an operation a suitable operation type must be set.");
				}

				if(operationType.Name != operationTypeName)
				{
					throw new ClusterNodeException(string.Format(@"Creating operation at ClusterNode failed. Registered operation type ""{0}"" does not match requested operation type ""{1}"".", this.operationType.Name, operationTypeName));
				}

				ClusterNodeOperation op = new ClusterNodeOperation(operationType, tag, clientID, label,
										timeout, priority, this);
				op.ClusterNodeID = this.Name;

				return op;
			}
		}

		internal void InitFailed()
		{
			lock(this)
			{			
				// Without a type, CreateOperation throws until a new one is set through
				// OperationType.
				operationType = null;
			}
		}

		internal void OperationStart(Operation operation)
		{
			lock(this)
			{
				// Processing blocks the OperationType setter until OperationStop returns the node
				// to Ready and clears the operation and client.
				this.operation = operation;
				this.clientID = this.operation.ClientID;			
				startTime = DateTime.Now;
				state = ClusterNodeState.Processing;
			}
		}

		internal void OperationStop(Operation operation)
		{
			lock(this)
			{
				processingTime = operation.TotalTime;
				totalProcessingTime += operation.TotalTime;
				if(operation.HasFailed)
				{
					failedOperations++;
				}
				else
				{
					succeededOperations++;
				}
				state = ClusterNodeState.Ready;
				this.operation = null;
				clientID =  string.Empty;
			}
		}

		public string WorkDir
		{
			get
			{
				return this.workDir.Name;
			}
		}

		#endregion IClusterNodeProxy members

		/// <summary>
		/// Returns the same instance on later calls; serviceType must be a ClusterNodeObject, since
		/// the node attaches itself to it through SetClusterNode.
		/// </summary>
		public IClusterNodeObject GetObject()
		{
			lock(this)
			{
				if(theObject != null)
				{
					return theObject;
				}

				this.theObject = Activator.CreateInstance(serviceType) as IClusterNodeObject;
				((ClusterNodeObject)this.theObject).SetClusterNode(this);
				return theObject;
			}
		}

		public Assembly Assembly
		{
			get
			{
				lock(this)
				{
					return this.assembly;
				}
			}
		}

		public Type ObjectType
		{
			get
			{
				lock(this)
				{					
					return this.serviceType;
				}
			}
		}

		#region Synchronization

		/// <summary>
		/// Each member here forwards to synchronizingObject, so calls are marshalled by the object
		/// given in the constructor or setter, or by the hidden form.
		/// </summary>
		public bool InvokeRequired
		{
			get
			{
				return this.synchronizingObject.InvokeRequired;
			}
		}
		public IAsyncResult BeginInvoke(Delegate method, object[] args)
		{
			return this.synchronizingObject.BeginInvoke(method, args);
		}
		public object EndInvoke(IAsyncResult result)
		{
			return this.synchronizingObject.EndInvoke(result);
		}
		public object Invoke(Delegate method, object[] args)
		{
			return this.synchronizingObject.Invoke(method, args);
		}
		public ISynchronizeInvoke SynchronizingObject
		{
			get
			{
				return this.synchronizingObject;
			}
		}
		#endregion Synchronization
	}
}

/*
 * Runs the load manager as one remotable object whose work is marshalled onto the synchronizing
 * thread passed to Start through ISynchronizeInvoke. Start first runs setup synchronously (trace
 * listener, collection handlers, agent, dispatcher) and then only queues the configuration step,
 * so every accessor of node settings or operation types waits on configuredEvent until that step
 * has run. Operations and cluster nodes live in observable collections whose change events are
 * mirrored, index for index, into parallel properties collections. Creating an operation makes
 * sure cluster nodes exist for its service type. Shutdown closes remote nodes, stops the agent and
 * then polls on a timer until the agent reports it is done.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;
using System.Security.Principal;
using System.Threading;
using System.Xml.Serialization;
using System.Xml.XPath;
using DrabeTix.Collections;
using DrabeTix.Cluster;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Cluster
{
	public class Application :
        MarshalByRefObject,
		IApplication,
        ICreateOperation,
        ISynchronizeInvoke
	{
		private static ITrace trace = TraceManager.GetTracer(typeof(Application));
        private static ThreadSet threadSet = new ThreadSet();

        /// <summary>
        /// Shared instance; the private constructor keeps other classes from creating another one.
        /// </summary>
        public static Application TheApplication = new Application();

        private TraceListener logListener;

		private OperationCollection operations = 
			new OperationCollection();
        /// <summary>
        /// Mirror of operations that Operations_StateChanged keeps at the same indexes; it holds
        /// cloned properties, so each entry is a snapshot from the item's last insert or state
        /// change.
        /// </summary>
        private OperationPropertiesCollection operationsProperties = 
            new OperationPropertiesCollection(500);

        private ClusterNodeCollection clusterNodes = 
            new ClusterNodeCollection(0);
        /// <summary>
        /// Mirror of clusterNodes that ClusterNodes_StateChanged keeps at the same indexes; it
        /// stores whatever each controller's Properties returns, without a Clone call.
        /// </summary>
        private ClusterNodePropertiesCollection clusterNodeProperties =
            new ClusterNodePropertiesCollection(500);

        /// <summary>
        /// Operation trace messages that pass logListener's Warning threshold, trimmed to at most
        /// 3000 entries by logListener_TraceMessage.
        /// </summary>
        private LogMessageCollection logMessages = new LogMessageCollection(500);

        private Dispatcher dispatcher;

        private string url = string.Empty;

        /// <summary>
        /// Set by RunSynchronized2 once Configuration.Configure has returned; as a manual-reset
        /// event it stays set, so every later WaitOne returns at once.
        /// </summary>
        private ManualResetEvent configuredEvent = 
            new ManualResetEvent(false);

        internal string displayName = "Standard";

        /// <summary>
        /// Shutdown state: shuttingDown keeps a second Shutdown on the synchronizing thread from
        /// repeating the work, shutdownTimer is the current one-shot poll timer,
        /// shutdownMaxTimerTicks bounds the number of polls, and shutdownEvent releases callers
        /// blocked in Shutdown.
        /// </summary>
        private bool shuttingDown;
        private System.Threading.Timer shutdownTimer;
        private int shutdownMaxTimerTicks = 10;
        private ManualResetEvent shutdownEvent = new ManualResetEvent(false);

        private Application()
		{
		}

        /// <summary>
        /// Every ISynchronizeInvoke member below forwards to this object, which stays null until
        /// Start assigns it, so InvokeRequired and the Invoke calls throw if they are used before
        /// Start.
        /// </summary>
        private ISynchronizeInvoke synchronizingObject;

        #region ISynchronizeInvoke Members

        public bool InvokeRequired
        {
            get
            {
                return synchronizingObject.InvokeRequired;
            }
        }

        public System.IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            return synchronizingObject.BeginInvoke(method, args);
        }

        public object EndInvoke(System.IAsyncResult result)
        {
            return synchronizingObject.EndInvoke(result);
        }

        public object Invoke(Delegate method, object[] args)
        {
            return synchronizingObject.Invoke(method, args);
        }

        public System.ComponentModel.ISynchronizeInvoke SynchronizingObject
        {
            get { return this.synchronizingObject; }
        }

        #endregion

        private delegate void RunSynchronizedDelegate();

        /// <summary>
        /// Invoke blocks until RunSynchronized has finished on the synchronizing thread, while
        /// BeginInvoke only queues RunSynchronized2. Start therefore returns before configuration
        /// has run, and the configuration accessors block on configuredEvent until it has.
        /// </summary>
        public void Start(
            System.ComponentModel.ISynchronizeInvoke synchronizer)
        {
            this.synchronizingObject = synchronizer;

            Invoke(new RunSynchronizedDelegate(RunSynchronized), null);
            BeginInvoke(new RunSynchronizedDelegate(RunSynchronized2), null);
        }

        void RunSynchronized()
        {
            trace.WriteFine("Load Manager application running.");

            try
            {
                // The listener is attached only to the operation tracer; messages it forwards
                // reach logMessages through logListener_TraceMessage. A failure here is only
                // logged, so startup continues without history.
                logListener = new TraceListener();
                logListener.Threshold = TraceLevel.Warning;
                Tracer operationLogger = 
                    TraceManager.GetTracer("DrabeTix.Cluster.Operation") as Tracer;

                operationLogger.Listeners.Add(logListener);
                logListener.TraceMessage += new EventHandler(logListener_TraceMessage);
            }
            catch (Exception e)
            {
                trace.WriteError(e);
            }

            // The handlers are attached before any operation or node can be added through this
            // class, so both properties mirrors start out in step with their collections.
            operations.StateChanged += new 
                CollectionStateChangedEventHandler(
                Operations_StateChanged);

            clusterNodes.StateChanged += new 
                CollectionStateChangedEventHandler(
                ClusterNodes_StateChanged);

            // Initialize Agent
            Agent agent = Agent.Instance();

            this.dispatcher = new Dispatcher();

            trace.WriteFine("Dispatcher initialized.");
        }

        void RunSynchronized2()
        {
            // Configuration has to finish before configuredEvent is set, because the code waiting
            // on the event reads the configured operation types and node settings right after.
            Configuration.Configure();
            
            configuredEvent.Set();

            GCController.Create();
        }

        /// <summary>
        /// The shorter overloads all end in the eight-argument overload. They fill in null for
        /// method and parameters, TimeSpan.Zero for the timeout and 0 for the priority wherever
        /// those are not supplied.
        /// </summary>
        public IOperation CreateOperation(
            string operationTypeName,
            object tag,
            string clientID,
            string label)
        {
            return CreateOperation(
                operationTypeName,
                tag,
                clientID,
                label,
                TimeSpan.Zero,
                0);
        }

        public IOperation CreateOperation(
            string operationTypeName,
            object tag,
            string clientID,
            string label,
            TimeSpan timeout,
            int priority)
        {
            return CreateOperation(
                operationTypeName,
                tag,
                clientID,
                null,
                null,
                label,
                timeout,
                priority);
        }

        public IOperation CreateOperation(
            string operationTypeName,
            object tag,
            string clientID,
            string label,
            string method,
            object[] parameters)
        {
            return CreateOperation(
                operationTypeName,
                tag,
                clientID,
                method,
                parameters,
                label,
                TimeSpan.Zero,
                0);
        }

        /// <summary>
        /// Argument order differs from the six-argument overload that takes a method: here method
        /// and parameters come before label, so positional calls must match the overload they
        /// target. Reading OperationTypes for the node check blocks until configuration has run.
        /// </summary>
        public IOperation CreateOperation(
          string operationTypeName,
            object tag,
            string clientID,
            string method,
            object[] parameters,
            string label,
            TimeSpan timeout,
            int priority)
        {
            Operation operation = new QueuedOperation(
                operationTypeName,
                tag,
                clientID,
                label,
                timeout,
                priority,
                method,
                parameters);

            // Create a cluster node for operation's type if none exists
            EnsureClusterNodeExistsForOperationType(
                OperationTypes[operationTypeName]);

            return operation;
        }

        public IBatchOperation CreateBatchOperation(
            object tag,
            string clientID,
            string label)
        {
            return CreateBatchOperation(
                tag,
                clientID,
                label,
                TimeSpan.Zero,
                0);
        }

        /// <summary>
        /// Adding the batch to operations right away makes it visible to SelectOperations; children
        /// are attached afterwards through the returned batch's Add.
        /// </summary>
        public IBatchOperation CreateBatchOperation(
            object tag,
            string clientID,
            string label,
            TimeSpan timeout,
            int priority)
        {
            BatchOperation operation = new BatchOperation(
                tag,
                clientID,
                label,
                timeout,
                priority);

            operations.Add(operation);

            return operation;
        }

        private delegate IOperation[] SelectOperationsDelegate(string query);

        /// <summary>
        /// A call from another thread is re-run on the synchronizing thread through Invoke and
        /// blocks until it returns, so the collection is only read on that thread.
        /// </summary>
        public IOperation[] SelectOperations(string query)
        {
            if (InvokeRequired)
            {
                return (IOperation[])this.Invoke(
                    new SelectOperationsDelegate(SelectOperations),
                    new object[] { query });
            }

            // A null or empty query returns every operation.
            if (query == null || query == string.Empty)
            {
                return (IOperation[])this.operations.ToArray();
            }

            // A query has the form Name=Value. For example, State='End' splits into "State" and "
            // 'End'", and trimming spaces and single quotes leaves End to compare against.
            string[] subQueries = query.Split('=');

            // A query with no '=' or with more than one yields an empty result rather than an
            // error, so a value that itself contains '=' can never be matched.
            if (subQueries.Length != 2)
            {
                return new IOperation[] { };
            }

            string propertyName = subQueries[0].Trim();
            string propertyValue = subQueries[1].Trim();
            propertyValue = propertyValue.Trim('\'');

            ArrayList operations = new ArrayList();

            foreach (IOperation operation in this.operations.ToArray())
            {
                OperationProperties p = operation.Properties;
                // The property is looked up by public instance name, ignoring case. An unknown
                // name gives null and matches nothing, and a known one matches when its value
                // converts to exactly the query string.
                PropertyInfo i = p.GetType().GetProperty(
                    propertyName,
                    BindingFlags.Instance |
                    BindingFlags.Public |
                    BindingFlags.IgnoreCase);

                if (i != null && Convert.ToString(i.GetValue(p, null)) == propertyValue)
                {
                    operations.Add(operation);
                }
            }

            return (IOperation[])operations.ToArray(typeof(IOperation));
        }

        /// <summary>
        ///  Active operations
        /// </summary>
		public OperationCollection Operations
		{
			get
			{
				return this.operations;
			}
		}

        public OperationPropertiesCollection OperationsProperties
        {
            get
            {
                return this.operationsProperties;
            }
        }

        /// <summary>
        /// Applies the same insert, remove or replace at e.Index to operationsProperties, so the
        /// two collections stay aligned only while every change to operations passes through this
        /// handler.
        /// </summary>
        void Operations_StateChanged(object sender, CollectionStateChangedEventArgs e)
        {
            // Any failure while reading the item for the log line is swallowed, so diagnostics
            // cannot stop the synchronization below.
            if (trace.IsFinestEnabled)
            {
                    string name = "null";
                string state = "null";
                try
                {

                    OperationProperties properties = 
                        ((Operation)e.Item).Properties;

                    state = properties.State.ToString();
                    name = properties.Label;
                }catch {}
                
                trace.WriteFinest(
                    string.Format(
                    "Operation_StateChanged: Action={0}, Index={1}, state={2}, label={3}",
                    e.Action.ToString(),
                    e.Index, 
                    state,
                    name));
            }
            // Errors are logged, not thrown, so a failed mirror update does not propagate back
            // into the collection raising the event.
            try
            {
                Operation operation = e.Item as Operation;

                switch (e.Action)
                {
                    case CollectionStateChangedAction.Inserted:
                        operationsProperties.Insert(
                            e.Index,
                            (OperationProperties)operation.Properties.Clone());
                        break;

                    case CollectionStateChangedAction.Removed:
                        operationsProperties.RemoveAt(
                            e.Index);
                        break;

                    case CollectionStateChangedAction.ItemStateChanged:
                        operationsProperties[e.Index] =
                            (OperationProperties)operation.Properties.Clone();
                        break;
                }
            }
            catch (Exception ex)
            {
                trace.WriteError(
                    "Synchronizing operation collection and " +
                    "operation properties collection failed.",
                    ex);
            }

            try
            {
                Operation operation = e.Item as Operation;

                // An operation that has reached End is removed through BeginInvoke, which queues
                // the removal to run after this handler returns instead of changing operations
                // while it is still raising this event.
                if (e.Action == CollectionStateChangedAction.ItemStateChanged && 
                    operation.State == OperationState.End)
                {
                    BeginInvoke(
                        new RemoveOperationDelegate(RemoveOperationSynchronized),
                        new object[] { operation });
                }
            }
            catch (Exception ex)
            {
                trace.WriteError(
                    "Removing operation from operation collection failed.",
                    ex);
            }
        }

        private delegate void RemoveOperationDelegate(IOperation operation);

        private void RemoveOperationSynchronized(IOperation operation)
        {
            operations.Remove(operation);
        }

        /// <summary>
        /// Adds node settings for the operation type's service type only when no configured node
        /// already serves it; the first matching node ends the search without any change.
        /// </summary>
        private void EnsureClusterNodeExistsForOperationType(
            OperationType operationType)
        {
            ClusterNodeDictionary clusterNodesDictionary =
                this.clusterNodes.ClusterNodeDictionary;

            // Search for at least one cluster node that can
            // process operations of given operation type
            // and stop searching after it is found
            foreach (ClusterNodeSettings clusterNodeSetting in 
                ((IDictionary)clusterNodesDictionary).Values)
            {
                if (clusterNodeSetting.ServiceType == 
                    operationType.ServiceType)
                {
                    return;
                }
            }

            // One node per processor, with 2 used if the count cannot be read, and any count below
            // zero or above 200 becomes 200. For example, a machine reporting 8 processors gets 8
            // settings with Instance 1 through 8.
            int instanceCount = 2;
            try
            {
                instanceCount = Environment.ProcessorCount;
            }
            catch { }
            if (instanceCount < 0 || instanceCount > 200)
            {
                instanceCount = 200;
            }

            string assembly = null;
            // Scans assemblies matching DrabeTix*.dll. When several service types share the full
            // name, the last one found supplies the assembly name; when none is found the method
            // throws before the dictionary is touched.
            TypeCollection serviceTypes = ClusterNodeAssemblies.GetAllServiceTypes("DrabeTix*.dll");
            foreach (Type serviceType in serviceTypes)
            {
                if (serviceType.FullName == operationType.ServiceType)
                {
                    assembly = ClusterNodeAssemblies.GetAssemblyName(serviceType);
                }
            }

            if (assembly == null)
            {
                throw new Exception(
                    string.Format(
                        "Setting operation type failed. Cannot find assembly containing service type {0}.",
                        operationType.ServiceType));
            }

            for (int i = 0; i < instanceCount; i++)
            {
                ClusterNodeSettings newClusterNodeSettings =
                    new ClusterNodeSettings();

                // Every new node points at the agent on this machine at the configured TCP port.
                newClusterNodeSettings.AgentUrl = string.Format(
                    "tcp://{0}:{1}/DrabeTix.Cluster.Agent",
                    System.Environment.MachineName,
                    Configuration.TcpPort);

                newClusterNodeSettings.Assembly = assembly;

                newClusterNodeSettings.ServiceType = operationType.ServiceType;
                newClusterNodeSettings.AssemblyLocation = string.Empty;
                newClusterNodeSettings.Instance = i + 1;

                // Entries are keyed by the settings' Name, so an existing entry with the same name
                // is overwritten.
                clusterNodesDictionary[newClusterNodeSettings.Name] =
                    newClusterNodeSettings;
            }
            // Assigning through the property waits for configuration and then applies the whole
            // dictionary through ClusterNodesConfiguration on the synchronizing thread, blocking
            // until that finishes.
            this.ClusterNodeSettings = clusterNodesDictionary;
        }

        public ClusterNodePropertiesCollection ClusterNodesProperties
        {
            get
            {
                return clusterNodeProperties;
            }
        }

        /// <summary>
        /// Mirrors clusterNodes into clusterNodeProperties at the same index. An item that is not a
        /// ClusterNodeController leaves clusterNode null, and the resulting exception is logged
        /// rather than thrown.
        /// </summary>
        void ClusterNodes_StateChanged(object sender, CollectionStateChangedEventArgs e)
        {
            if (trace.IsFinestEnabled)
            {
                string name = "null";
                string state = "null";

                try
                {
                    ClusterNodeProperties properties =
                        ((ClusterNode)e.Item).Properties;

                    state = properties.State.ToString();
                }catch {}
                trace.WriteFinest(
                    string.Format(
                    "ClusterNode_StateChanged: Action={0}, Index={1}, state={2}, label={3}",
                    e.Action.ToString(),
                    e.Index, 
                    state,
                    name));
            }

            try
            {
                ClusterNodeController clusterNode = e.Item as ClusterNodeController;

                switch (e.Action)
                {
                    case CollectionStateChangedAction.Inserted:
                        clusterNodeProperties.Insert(
                            e.Index,
                            clusterNode.Properties);
                        break;

                    case CollectionStateChangedAction.Removed:
                        clusterNodeProperties.RemoveAt(
                            e.Index);
                        break;

                    case CollectionStateChangedAction.ItemStateChanged:
                        clusterNodeProperties[e.Index] = clusterNode.Properties;
                        break;
                }
            }
            catch (Exception ex)
            {
                trace.WriteError(
                    "Synchronizing ClusterNode collection and " +
                    "cluster node properties collection failed.",
                    ex);
            }
        }

        public ClusterNodeCollection ClusterNodes
        {
            get
            {
                return clusterNodes;
            }
        }

        public void RegisterClusterNode(
            string clusterNodeUrl, 
            ClusterNodeSettings settings)
        {
            throw new NotImplementedException("RegisterClusterNode not implemented.");
        }

        public void UnregisterClusterNode(string clusterNodeUrl)
        {
            throw new NotImplementedException("UnregisterClusterNode not implemented.");
        }
        private delegate void RegisterClusterNodeDelegate(
            IClusterNode clusterNode, ClusterNodeSettings settings);

        /// <summary>
        /// From another thread the call is only queued and returns at once, so the caller never
        /// sees the outcome; failures are logged on the synchronizing thread.
        /// </summary>
        public void RegisterClusterNode(IClusterNode clusterNode, 
            ClusterNodeSettings settings)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(
                    new RegisterClusterNodeDelegate(RegisterClusterNode),
                    new object[] { clusterNode, settings });
                return;
            }

            try
            {
                // Nodes are keyed by settings.Guid. An unknown Guid gets a new controller, which
                // is stored and then has Lookup called on it. A known Guid has the new remote
                // reference handed to its existing controller.
                ClusterNodeController clusterNodeController = 
                    (ClusterNodeController)this.ClusterNodes[settings.Guid];

                if (clusterNodeController == null)
                {
                    clusterNodeController = new ClusterNodeController(
                        settings, clusterNode);

                    ClusterNodes[settings.Guid] = clusterNodeController;

                    clusterNodeController.Lookup();
                }
                else
                {
                    clusterNodeController.RegisterClusterNode(clusterNode);
                }

                trace.WriteFine(
                    string.Format(
                    "ClusterNode {0} registered.",
                    clusterNodeController.Settings.Name));
            }
            catch (Exception e)
            {
                trace.WriteError(
                    new Exception(
                    "Registering ClusterNode failed.", e));
            }
        }

        private delegate void UnregisterClusterNodeDelegate(IClusterNode clusterNode);

        public void UnRegisterClusterNode(IClusterNode clusterNode)
        {
        }

        private delegate void SetClusterNodeSettingsDelegate(
            ClusterNodeDictionary value);

        /// <summary>
        /// Both accessors block until configuration has run. The getter returns the live dictionary
        /// held by clusterNodes, and the setter applies a dictionary on the synchronizing thread
        /// and waits for it.
        /// </summary>
        public ClusterNodeDictionary ClusterNodeSettings
        {
            get
            {
                this.configuredEvent.WaitOne();
                return this.clusterNodes.ClusterNodeDictionary;
            }
            set
            {
                this.configuredEvent.WaitOne();
                Invoke(new SetClusterNodeSettingsDelegate(
                    SetClusterNodeSettingsSynchronized), new object[] { value });
            }
        }

        void SetClusterNodeSettingsSynchronized(ClusterNodeDictionary value)
        {
            ClusterNodesConfiguration.Configure(value);
        }

        /// <summary>
        /// Blocks until configuration has run; unlike ClusterNodeSettings, the setter writes
        /// OperationTypeConfiguration directly on the calling thread.
        /// </summary>
        public OperationTypeDictionary OperationTypes
        {
            get
            {
                this.configuredEvent.WaitOne();
                return OperationTypeConfiguration.OperationTypes;
            }
            set
            {
                this.configuredEvent.WaitOne();
                OperationTypeConfiguration.OperationTypes = value;
            }
        }

        private delegate void SetOperationTypeDelegate(
            string name, OperationType operationType);

        /// <summary>
        /// Runs on the synchronizing thread, waiting there for configuration. The changed
        /// dictionary is assigned back through OperationTypeConfiguration.OperationTypes rather
        /// than only being modified in place.
        /// </summary>
        public void SetOperationType(string name, OperationType operationType)
        {
            if (InvokeRequired)
            {
                Invoke(
                    new SetOperationTypeDelegate(SetOperationType),
                    new object[] { name, operationType });
                return;
            }

            this.configuredEvent.WaitOne();
            OperationTypeDictionary operationTypes =
                OperationTypeConfiguration.OperationTypes;

            operationTypes[name] = operationType;

            OperationTypeConfiguration.OperationTypes = operationTypes;
        }

        private delegate OperationType GetOperationTypeDelegate(string name);

        /// <summary>
        /// Marshalled to the synchronizing thread like SetOperationType, so reads and writes of the
        /// operation types are not interleaved across threads.
        /// </summary>
        public OperationType GetOperationType(string name)
        {
            if (InvokeRequired)
            {
                return (OperationType)Invoke(
                    new GetOperationTypeDelegate(GetOperationType),
                    new object[] { name });
            }

            configuredEvent.WaitOne();
            return OperationTypeConfiguration.OperationTypes[name];
        }

        private delegate void ShutdownDelegate();

        /// <summary>
        /// A caller on another thread queues Shutdown onto the synchronizing thread and then blocks
        /// until WaitShutdown sets shutdownEvent.
        /// </summary>
        public void Shutdown()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ShutdownDelegate(Shutdown), null);
                shutdownEvent.WaitOne();
                return;
            }

            // Only the first call on the synchronizing thread does the work; later ones return at
            // once.
            if (shuttingDown)
            {
                return;
            }

            shuttingDown = true;

            try
            {
                // Nodes whose agent URL is local are only dropped from the collection. Only the
                // remote ones are closed, from a separate list, after the collection has been
                // cleared.
                ClusterNodeCollection clusterNodesExceptLocal = 
                    new ClusterNodeCollection(0);

                foreach (IClusterNode clusterNode in clusterNodes)
                {
                    if (!ClusterNodeController.IsLocalUrl(
                        clusterNode.Settings.AgentUrl))
                    {
                        clusterNodesExceptLocal.Add(clusterNode);
                    }
                }

                clusterNodes.Clear();

                foreach(ClusterNodeController clusterNode in 
                    clusterNodesExceptLocal)
                {
                    clusterNode.Close();
                }
            }
            catch (Exception e)
            {
                trace.WriteError(
                    new Exception(
                        "Shutdown ClusterNodes failed.", 
                        e));
            }

            Agent.Instance().Shutdown();
            // One-shot timer, due in two seconds with an infinite period, so WaitShutdown has to
            // re-arm it for each further poll.
            this.shutdownTimer = new System.Threading.Timer(
                new TimerCallback(WaitShutdown), null, TimeSpan.FromSeconds(2), TimeSpan.FromMilliseconds(-1));
        }

        /// <summary>
        /// Timer callbacks arrive on a pool thread and are re-run on the synchronizing thread
        /// through Invoke. Each tick disposes the spent timer and then either finishes or arms a
        /// new two-second timer. The counter is tested before it is decremented, so a start value
        /// of 10 allows 11 ticks: if the agent never finishes, shutdown completes about 22 seconds
        /// after Shutdown began.
        /// </summary>
        private void WaitShutdown(object state) // timer elaped event
        {
            try
            {
                if (TheApplication.InvokeRequired)
                {
                    TheApplication.Invoke(
                        new TimerCallback(WaitShutdown), new object[] { state });
                    return;
                }

                this.shutdownTimer.Dispose();
                this.shutdownTimer = null;

                if (Agent.Instance().IsShutdownFinished() ||
                    shutdownMaxTimerTicks-- <= 0)
                {
                    // Releases blocked Shutdown callers, ends the Windows Forms message loop and
                    // disposes the synchronizer when it is disposable.
                    shutdownEvent.Set();
                    System.Windows.Forms.Application.Exit();
                    var disposable = this.synchronizingObject as IDisposable;
                    if (disposable != null) disposable.Dispose();
                }
                else
                {
                    this.shutdownTimer = new System.Threading.Timer(
                        new TimerCallback(WaitShutdown), state, TimeSpan.FromSeconds(2), TimeSpan.FromMilliseconds(-1));
                }
            }
            catch (Exception e)
            {
                // On any error the waiters are still released and the message loop still ended, so
                // no Shutdown caller is left blocked.
                trace.WriteError(new Exception("Shutdown", e));
                shutdownEvent.Set();
                System.Windows.Forms.Application.Exit();
                
            }
        }
        /// <summary>
        /// These forwarders use the dispatcher that RunSynchronized creates, so they need Start to
        /// have run first.
        /// </summary>
        public void Suspend(string[] operationTypeNames)
        {
            dispatcher.Suspend(operationTypeNames);
        }

        public void Resume(string[] operationTypeNames)
        {
            dispatcher.Resume(operationTypeNames);
        }

        public void Reset(string[] operationTypeNames)
        {
            dispatcher.Reset(operationTypeNames);
        }

        public void Dispatch()
        {
            dispatcher.Dispatch();
        }

        public IDispatcher Dispatcher
        {
            get
            {
                return this.dispatcher;
            }
        }

        public long DispatchCount
        {
            get
            {
                return this.dispatcher.Count;
            }
        }

        public LogMessageCollection History
        {
            get
            {
                return logMessages;
            }
        }
        /// <summary>
        /// Appends each forwarded message and drops the oldest once the count goes past 3000,
        /// keeping at most 3000 entries.
        /// </summary>
        void logListener_TraceMessage(object sender, EventArgs e)
        {
            TraceMessage logMessage =
                ((TraceMessageEventArgs)e).TraceMessage;

            logMessages.Add(logMessage);
            if (logMessages.Count > 3000)
            {
                logMessages.RemoveAt(0);
            }
        }

        /// <summary>
        /// Any failure reading the executing assembly's version yields an empty string.
        /// </summary>
        public string Version
        {
            get
            {
                try
                {
                    return Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }
                catch { }

                return string.Empty;
            }
        }

        public string DisplayName
        {
            get
            {
                return this.displayName;
            }
        }

        /// <summary>
        /// Computed on the first successful call and then cached: it takes this object's remoting
        /// URI, asks the registered tcp channel for the URLs serving it and keeps the first. An
        /// empty string is returned, and not cached, while the object is unmarshalled, no tcp
        /// channel exists or no URL comes back.
        /// </summary>
        public string Url
        {
            get
            {
                if (url != string.Empty)
                {
                    return url;
                }

                string channelUri = RemotingServices.GetObjectUri(this);

                if (channelUri == null)
                {
                    return string.Empty;
                }

                TcpChannel channel = ChannelServices.GetChannel("tcp") as TcpChannel;
                if (channel == null)
                {
                    return string.Empty;
                }

                string[] urlsForUri = channel.GetUrlsForUri(channelUri);

                if (urlsForUri.Length == 0)
                {
                    return string.Empty;
                }

                url = urlsForUri[0];

                return url;
            }
        }

        /// <summary>
        /// A null lease gives this remoted object an unlimited lifetime, so clients are not cut off
        /// by lease expiry.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
	}
}

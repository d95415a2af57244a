/*
 * Runs a per-machine agent that starts cluster node child processes on request, tracks them by
 * Guid and shuts them down. Agent is a remoting singleton. RequestClusterNode finds or creates an
 * AgentClusterNode for the settings' Guid on the owner thread of Application.TheApplication. The
 * started process later calls RegisterClusterNode with its own URL, which completes the request.
 * Each AgentClusterNode is a state machine (Off, Requesting, Ready, Closing, End) that launches
 * the process, enforces a startup timeout and closes the process on a worker thread.
 * AgentOperation wraps operations created on a node so that completion callbacks return through
 * the agent.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Remoting;
using System.Windows.Forms;
using System.Net;
using System.Threading;
using System.Diagnostics;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// Marked serializable, with the protected serialization constructor below, so the exception
	/// can be carried back to remote callers of the agent.
	/// </summary>
	[Serializable]
	public class AgentException : ApplicationException
	{
		public AgentException() : base()
		{
		}

		public AgentException(String message) : base(message)
		{
		}

		public AgentException(string message, Exception inner) : base(message, inner)
		{
		}

		protected AgentException(
		  System.Runtime.Serialization.SerializationInfo info,
		  StreamingContext context)
		  : base(info, context)
		{
		}
	}

	public class Agent : MarshalByRefObject, IAgent, INotifyClusterNode
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(Agent));

		private static Agent theAgent = null;

		/// <summary>
		/// Creates the agent on first call and publishes it to remoting under a fixed object URI.
		/// Cluster node processes and clients reach it through that URI, so this must run before
		/// any of them connect.
		/// </summary>
		public static Agent Instance()
		{
			if(theAgent == null)
			{
				theAgent = new Agent();
				RemotingServices.Marshal(theAgent, "DrabeTix.Cluster.Agent");
			}
			return theAgent;
		}

		/// <summary>
		/// Maps each node's Guid to its AgentClusterNode. It is not synchronized, so reads and
		/// writes go through the owner thread of Application.TheApplication.
		/// </summary>
		private System.Collections.Hashtable clusterNodes = new System.Collections.Hashtable();
		/// <summary>
		/// Holds the Guids of nodes still closing during shutdown. It is synchronized because
		/// worker threads remove entries from it; IsShutdownFinished reports true once it is empty.
		/// </summary>
		private System.Collections.Hashtable shutdownClusterNodes = System.Collections.Hashtable.Synchronized( new System.Collections.Hashtable() );
			
		protected Agent() : base()
		{
			// Clears leftovers of an earlier run before any new node is started, so a stale
			// process cannot be mistaken for a new one.
			KillOrphanedClusterNodes();
			trace.WriteFiner( "Agent created." );
		}

		
		/// <summary>
		/// Kills cluster node processes left from a previous run.
		/// </summary>
		private void KillOrphanedClusterNodes()
		{
			try
			{
				// Cleans all work directories first; any exception here or in the process scan is
				// swallowed by the outer catch, so agent construction never fails because of this
				// step.
				WorkDir.CleanupAll();
				foreach (Process p in Process.GetProcesses())
				{
					try
					{
						// Only processes with the cluster node executable's name that ProcessExt
						// reports as having no parent are killed. Nodes whose parent still runs
						// are left alone. A failure on one process is traced and the scan
						// continues.
						if (p.ProcessName == "DrabeTixClusterNode" && new ProcessExt(p).ParentProcess == null)
						{
							p.Kill();
							trace.WriteWarning( String.Format("Killing process {0} ({1}) left from previous run.", p.ProcessName, p.Id.ToString()), null);
						}
					}
					catch(Exception x)
					{
						trace.WriteFine("Cannot kill ClusterNode process.", x);
					}
				}
			}
			catch
			{
			}
		}

		private string url = String.Empty;
		/// <summary>
		/// Returns the url field when it is non-empty; otherwise it is rebuilt on every call from
		/// the registered "tcp" channel. The scheme, port and path are kept and the host is
		/// replaced by Dns.GetHostName, so the child process gets a host name rather than whatever
		/// address the channel reports.
		/// </summary>
		private string Url
		{
			get
			{
				if( url != String.Empty )
					return url;
				else
				{
					System.Runtime.Remoting.Channels.Tcp.TcpChannel channel = (System.Runtime.Remoting.Channels.Tcp.TcpChannel)System.Runtime.Remoting.Channels.ChannelServices.GetChannel("tcp");
					Uri uri = new Uri(channel.GetUrlsForUri("DrabeTix.Cluster.Agent")[0]);
					return String.Format("{0}://{1}:{2}{3}", uri.Scheme, Dns.GetHostName(), uri.Port, uri.AbsolutePath);
				}
			}
		}

		#region IAgent Members

		/// <summary>
		/// Fills a fresh settings object with a new Guid, so every call through this overload
		/// creates a new node and never reuses an existing one.
		/// </summary>
		public IClusterNode RequestClusterNode( string serviceType, string assembly, string constructionString ) 
		{
			if( shuttingDown )
				throw new AgentException( String.Format("Load Manager at system {0} is shutting down.", Environment.MachineName));

			ClusterNodeSettings settings = new ClusterNodeSettings();
			settings.ServiceType = serviceType;
			settings.Assembly = assembly;
			settings.ConstructionString = constructionString;
			settings.Guid = Guid.NewGuid();

			IClusterNode result = this.RequestClusterNode( settings );
			return result;
		}

		/// <summary>
		/// Stamps the agent URL into the settings and assigns a Guid only when it is empty. A
		/// caller that passes a known Guid therefore reaches the same AgentClusterNode again. The
		/// work runs synchronously on the owner thread, and failures are traced and rethrown to the
		/// caller.
		/// </summary>
		public IClusterNode RequestClusterNode( ClusterNodeSettings settings ) 
		{
			if( shuttingDown )
				throw new AgentException( String.Format("Load Manager at system {0} is shutting down.", Environment.MachineName));

			settings.AgentUrl = this.Url;
			if (settings.Guid == System.Guid.Empty)
			{
				settings.Guid = Guid.NewGuid();
			}
			
			try
			{
				IClusterNode result = (IClusterNode)Application.TheApplication.Invoke(new RequestAgentClusterNodeDelegate(RequestAgentClusterNodeSynchronized), new object[]{settings} );
				return result;
			}
			catch( Exception error )
			{
				trace.WriteWarning( String.Format("Requesting ClusterNode failed. {0}", settings == null ? String.Empty : settings.ToString() ), error );
				throw;
			}
		}

		/// <summary>
		/// Looks up the node by Guid or creates and stores one in Off state, then delegates to its
		/// current state. On the first call the Off state starts the process and returns null.
		/// While the node is Requesting, the base Request also returns null. Once the node has
		/// registered, Ready returns the node itself. Callers therefore repeat the request with the
		/// same Guid until it returns non-null.
		/// </summary>
		private IClusterNode RequestAgentClusterNodeSynchronized( ClusterNodeSettings settings )
		{
			if( shuttingDown )
				throw new AgentException( String.Format("Load Manager at system {0} is shutting down.", Environment.MachineName));

			AgentClusterNode clusterNode = (AgentClusterNode)clusterNodes[settings.Guid];
			if( clusterNode == null )
			{
				clusterNode = new AgentClusterNode( settings );
				clusterNodes[settings.Guid] = clusterNode;
			}
			return clusterNode.Request();
		}

		private delegate IClusterNode RequestAgentClusterNodeDelegate( ClusterNodeSettings settings );

		private delegate IClusterNode RequestClusterNodeDelegate( System.Collections.IDictionary settings );

		private delegate void EndRequestAgentClusterNodeDelegate( AgentClusterNode clusterNode );

		/// <summary>
		/// Called by a started cluster node process with its URL and its Guid. If not on the owner
		/// thread, the call is queued with BeginInvoke and returns at once, so the remote process
		/// does not block.
		/// </summary>
		public void RegisterClusterNode( string clusterNodeUrl, Guid guid ) 
		{
			if( shuttingDown )
				throw new AgentException( String.Format("Load Manager at system {0} is shutting down.", Environment.MachineName));

			if (Application.TheApplication.InvokeRequired)
			{
				Application.TheApplication.BeginInvoke(new RegisterClusterNodeDelegate(RegisterClusterNode), new object []{clusterNodeUrl, guid});
				return;
			}

			AgentClusterNode agentClusterNode = null;

			try
			{
				// Builds a proxy for the node's URL. The node is then matched by Guid, and
				// EndRequest moves it from Requesting to Ready. An unknown Guid or a failing state
				// transition is only traced and never reported to the caller.
				ClusterNode innerClusterNode = (ClusterNode)Activator.GetObject(typeof(ClusterNode), clusterNodeUrl);
				agentClusterNode = (AgentClusterNode)clusterNodes[guid];
				if (agentClusterNode == null)
				{
					throw new Exception("Register ClusterNode failed. Guid not found.");
				}
				agentClusterNode.EndRequest(innerClusterNode);
			}
			catch(Exception error)
			{
				trace.WriteError( new AgentException( String.Format("Registering ClusterNode failed. {0}", agentClusterNode != null ? agentClusterNode.Settings.ToString() : "null"), error ) );
			}
		}

		private delegate void RegisterClusterNodeDelegate( String clusterNodeUrl, Guid guid );

		public void UnregisterClusterNode( string clusterNodeUrl ) 
		{
		}

		public void Ping() 
		{
		}

		#endregion

		#region INotifyClusterNode Members

		/// <summary>
		/// Thread-pool entry used by Shutdown; the state array holds the Guid and the timeout, in
		/// that order.
		/// </summary>
		internal void CloseClusterNode( Object state )
		{
			Object[] args = (Object[])state;
			Guid guid = (Guid)args[0];
			TimeSpan timeout = (TimeSpan)args[1];
			CloseClusterNode( guid, timeout );
		}

		/// <summary>
		/// Closes a node in three steps. First it removes the node from the table and starts the
		/// asynchronous close on the owner thread. Then it waits up to timeout on this thread for
		/// the worker to finish. Finally it moves the node to End on the owner thread. The wait
		/// happens off the owner thread, so that thread stays free while the process exits. An
		/// unknown Guid does nothing.
		/// </summary>
		public void CloseClusterNode( Guid guid, TimeSpan timeout ) 
		{
			AgentClusterNode agentClusterNode = CloseClusterNodeSynchronized( guid, timeout );
			if( agentClusterNode != null )
			{
				// wait for asynchronous close
				agentClusterNode.SyncCloseEvent.WaitOne( timeout, false);

				// Runs even when the wait timed out, so the node always reaches End and its lease
				// sponsorship stops.
				EndCloseSynchronized( agentClusterNode );
				if( this.shuttingDown )
				{
					try
					{
						// Removing the Guid here is what lets IsShutdownFinished become true after
						// all queued closes return.
						this.shutdownClusterNodes.Remove( agentClusterNode.Guid );
					}
					catch{}
				}
			}
		}


		private delegate AgentClusterNode CloseClusterNodeDelegate( Guid guid, TimeSpan timeout );
		/// <summary>
		/// Removes the Guid before closing, so IsClusterNodeClosed reports true from this point on,
		/// even while the process is still exiting. Close errors are traced, and the node is still
		/// returned so the caller can wait for it.
		/// </summary>
		private AgentClusterNode CloseClusterNodeSynchronized( Guid guid, TimeSpan timeout )
		{
			if (Application.TheApplication.InvokeRequired)
			{
				return (AgentClusterNode)Application.TheApplication.Invoke(new CloseClusterNodeDelegate(CloseClusterNodeSynchronized), new object []{guid, timeout});
			}

			AgentClusterNode agentClusterNode = null;
			try
			{
				agentClusterNode = (AgentClusterNode)clusterNodes[guid];
				clusterNodes.Remove( guid );
				if( agentClusterNode != null )
					agentClusterNode.Close( timeout );
			}
			catch( Exception error )
			{
				trace.WriteWarning( new Exception( "Closing ClusterNode failed.", error ) );
			}
			return agentClusterNode;
		}

		private delegate void EndCloseDelegate( AgentClusterNode agentClusterNode );
		private void EndCloseSynchronized( AgentClusterNode agentClusterNode )
		{
			if (Application.TheApplication.InvokeRequired)
			{
				Application.TheApplication.Invoke(new EndCloseDelegate(EndCloseSynchronized), new object []{agentClusterNode});
				return;
			}

			agentClusterNode.EndClose();
		}

		/// <summary>
		/// Reports true when the Guid has no entry. This covers nodes never requested and nodes
		/// already removed by a close. Any exception also yields true.
		/// </summary>
		public bool IsClusterNodeClosed( Guid guid ) 
		{
			try
			{
				if (Application.TheApplication.InvokeRequired)
				{
					return (bool)Application.TheApplication.Invoke(new IsClusterNodeClosedDelegate(IsClusterNodeClosed), new object []{guid});
				}

				return clusterNodes[guid] == null;
			}
			catch
			{
				return true;
			}
		}

		private delegate bool IsClusterNodeClosedDelegate( Guid guid );

		#endregion

		private bool shuttingDown = false;
		/// <summary>
		/// Sets the flag first, so new requests and registrations are rejected with AgentException.
		/// Each node's Guid is recorded before its close is queued with a 10 second timeout, so
		/// IsShutdownFinished cannot report true before the queued closes finish.
		/// </summary>
		internal void Shutdown()
		{
			shuttingDown = true;
			trace.WriteFine("Shutting down agent.");
			try
			{
				foreach( AgentClusterNode clusterNode in clusterNodes.Values )
				{
					shutdownClusterNodes[clusterNode.Guid] = clusterNode.Guid;
					try
					{
						DrabeTix.Diagnostics.Tracing.ThreadSet threadSet = new DrabeTix.Diagnostics.Tracing.ThreadSet();
						threadSet.InsertUserWorkItem(new System.Threading.WaitCallback( CloseClusterNode ), new Object[]{clusterNode.Guid, TimeSpan.FromSeconds(10)});
					}
					catch( Exception error )
					{
						trace.WriteError( new AgentException( "Shutdown failed.", error ) );
					}
				}
			}
			catch
			{
			}
		}

		internal bool IsShutdownFinished() 
		{
			return shutdownClusterNodes.Count == 0;
		}

		/// <summary>
		/// Returning null gives the published singleton an unlimited remoting lease, so it stays
		/// reachable for the life of the process.
		/// </summary>
		public override object InitializeLifetimeService() 
		{
			return null;
		}


	}

	struct RequestResult
	{
		public AgentClusterNode ClusterNode;
		public bool Wait;
		public RequestResult( AgentClusterNode clusterNode, bool wait )
		{
			ClusterNode = clusterNode;
			Wait = wait;
		}
	}

	/// <summary>
	/// Agent-side proxy for one cluster node process. It owns the Process handle and the remote
	/// inner node, forwards operation creation to the inner node, and sponsors its own remoting
	/// lease until it reaches End.
	/// </summary>
	internal class AgentClusterNode : MarshalByRefObject, IClusterNode, IAgentClusterNodeStateEvents, System.Runtime.Remoting.Lifetime.ISponsor
	{
		// logging
		public static ITrace trace;
		/// <summary>
		/// Runs once per process before the first AgentClusterNode is used. It registers an IPC
		/// channel named after a fresh Guid, so child processes on this machine can call back over
		/// IPC when settings ask for it.
		/// </summary>
		static AgentClusterNode()
		{
			trace = TraceManager.GetTracer( typeof( AgentClusterNode ) );
			threadSet = new DrabeTix.Diagnostics.Tracing.ThreadSet();
			System.Guid guid = System.Guid.NewGuid();
			ipcport = guid.ToString();

			// Create provider chains
			System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider sp = new System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider(); 
			sp.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full; 
			System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider cp = new System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider();
		
			// Create channel properties
			System.Collections.IDictionary props = new System.Collections.Hashtable();
			props["portName"] = ipcport; 
			props["typeFilterLevel"] = "Full";
			props["priority"] = "0"; 
			System.Runtime.Remoting.Channels.Ipc.IpcChannel channel = new System.Runtime.Remoting.Channels.Ipc.IpcChannel (props, cp, sp); 
			System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(channel, false); 
			trace.WriteFine("IPC channel registered");
		}

		/// <summary>
		/// Auto-reset event set by the close worker when the process is gone, and again by
		/// ClosingState.EndClose. Agent.CloseClusterNode waits on it.
		/// </summary>
		private AutoResetEvent closeClusterNodeSyncEvent = new AutoResetEvent( false );
		private object syncRequestClose = new Object();

		private ClusterNodeSettings settings;
		private IClusterNode innerClusterNode = null;
		private Process process = null;
		private OperationType operationType;

		private System.Threading.Timer startupTimer = null;

		// ipc
		private static DrabeTix.Diagnostics.Tracing.ThreadSet threadSet;
		private static string ipcport;


		public AgentClusterNode( ClusterNodeSettings settings ) : base()
		{
			// create instance in OffState
			currentState = new OffState( this );
			this.settings = settings;
		}


		/// <summary>
		/// Attaches to an already running process by the ProcessId in the settings instead of
		/// starting one. If attaching fails, the process is killed when known and the exception is
		/// rethrown.
		/// </summary>
		public AgentClusterNode( ClusterNodeSettings settings, IClusterNode innerClusterNode ) : base()
		{
			// create instance in OffState
			currentState = new OffState( this );

			this.settings = settings;
			try
			{
				this.innerClusterNode = innerClusterNode;
				this.process = Process.GetProcessById( this.settings.ProcessId );
			}
			catch( Exception error )
			{
				try
				{
					trace.WriteError( new AgentException( String.Format( "Starting process \"DrabeTixClusterNode.exe\" or creating instance \"DrabeTix.Cluster.ClusterNode\" failed." ), error ) );
					if( process != null )
						process.Kill();
				}
				catch{}
				throw;
			}
		}

		public IClusterNode InnerClusterNode
		{
			get { return innerClusterNode; }
		}

		#region state
		/// <summary>
		/// Delegates to the current state; any failure is traced and rethrown to the agent.
		/// </summary>
		public IClusterNode Request()
		{
			trace.WriteFine( String.Format( "ClusterNode {0}: {1}.Request().", this.settings.Name, currentState.GetType().Name ) );
			try
			{
				return currentState.Request();
			}
			catch(Exception error)
			{
				trace.WriteError( error.Message, error );
				throw;
			}
		}

		public void EndRequest( IClusterNode innerClusterNode )
		{
			trace.WriteFine( String.Format( "ClusterNode {0}: {1}.EndRequest({2}).", this.settings.Name, currentState.GetType().Name, innerClusterNode != null ? "innerClusterNode" : "null" ) );
			currentState.EndRequest( innerClusterNode );
		}

		private delegate void EndRequestDelegate( IClusterNode innerClusterNode );
		/// <summary>
		/// Timer callback, run on a pool thread. It queues EndRequest(null) onto the owner thread.
		/// In Requesting state this kills the process, returns the node to Off and raises a timeout
		/// error, which EndRequestTimedOut traces. Once the node is Ready the call has no effect.
		/// </summary>
		private void StartupTimeoutOccured( Object o )
		{
			Application.TheApplication.BeginInvoke( new EndRequestDelegate( EndRequestTimedOut ), new Object[]{null} );
		}

		private void EndRequestTimedOut( IClusterNode innerClusterNode )
		{
			try
			{
				EndRequest( innerClusterNode );
			}
			catch( Exception error )
			{
				trace.WriteError( error.Message, error );
			}
		}

		public AutoResetEvent SyncCloseEvent
		{
			get { return closeClusterNodeSyncEvent; }
		}

		/// <summary>
		/// The state starts the close; callers must later call EndClose to reach End.
		/// </summary>
		public void Close( TimeSpan timeout )
		{
			trace.WriteFine( String.Format( "ClusterNode {0}: {1}.Close({2}).", this.settings.Name, currentState.GetType().Name, timeout.ToString() ) );
			currentState.Close( timeout );
		}

		/// <summary>
		/// Runs on a ThreadSet worker with the inner node, timeout, process and settings passed in.
		/// It asks the node to close, waits for the process to exit and kills it if it does not.
		/// The wait is in whole seconds: 20 seconds gives WaitForExit(20000). The event is set in
		/// every case, so a waiting caller is always released.
		/// </summary>
		private void CloseThread( Object state )
		{
			Object[] args = (Object[])state;
			IClusterNode innerClusterNode = (IClusterNode)args[0];
			TimeSpan timeout = (TimeSpan)args[1];
			Process process = (Process)args[2];		
			ClusterNodeSettings settings = (ClusterNodeSettings)args[3];

			try
			{
				innerClusterNode.Close();
				trace.WriteFine( String.Format( "ClusterNode {0}: close successfully sent to cluster node.", settings.Name ) );
			}
			catch( Exception error )
			{
				trace.WriteFine( String.Format( "ClusterNode {0}: sending close to cluster node failed.", settings.Name ), error ); 
			}

			try
			{
				if( process.WaitForExit( (int)timeout.TotalSeconds *1000 ) )
				{
					trace.WriteFine( String.Format( "ClusterNode {0}: exited successfully.", settings.Name ) ); 
				}
				else
				{
					trace.WriteFine( String.Format( "ClusterNode {0}: exit failed, killing process.", settings.Name ) ); 
					process.Kill();
				}
			}
			catch( Exception error )
			{
				trace.WriteWarning( String.Format( "ClusterNode {0}: exit failed, waiting for exit process.", settings.Name ), error ); 
			}

			// Releases the process handle after the wait or kill.
			if( process != null )
				process.Close();
			closeClusterNodeSyncEvent.Set();
		}

		public void EndClose()
		{
			trace.WriteFine( String.Format( "ClusterNode {0}: {1}.EndClose().", this.settings.Name, currentState.GetType().Name ) );
			currentState.EndClose();
		}

		public bool Unregister()
		{
			trace.WriteFine( String.Format( "ClusterNode {0}: {1}.Unregister().", this.settings.Name, currentState.GetType().Name ) );
			return currentState.Unregister();
		}

		/// <summary>
		/// Logs the old and new state values before swapping, so the trace shows each transition.
		/// </summary>
		private void ChangeCurrentState( StateBase state )
		{
			trace.WriteFine( String.Format( "ClusterNode {0}: State change from '{1}' to '{2}'.", this.Settings.Name, currentState.Value.ToString(), state.Value.ToString() ) );
			currentState = state; 
		}
		#endregion	
	
		#region IClusterNode Members

		public Guid Guid
		{
			get
			{
				return settings.Guid;
			}
		}

		public string Name
		{
			get
			{
				return settings.Name;
			}
		}

		public DrabeTix.Cluster.ClusterNodeState State
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		public DrabeTix.Cluster.ClusterNodeProperties Properties
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		public string ServiceType
		{
			get
			{
				return settings.ServiceType;
			}
		}

		public DrabeTix.Cluster.OperationType OperationType
		{
			get
			{
				return operationType;
			}
			set
			{
				operationType = value;
			}
		}

		public DrabeTix.Cluster.IOperation Operation
		{
			get
			{
				return innerClusterNode.Operation;
			}
		}

		public DrabeTix.Cluster.IOperation CreateOperation(string operationTypeName)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Passes this wrapper's OperationType to the inner node before creating the operation,
		/// then wraps the result so callbacks pass through the agent.
		/// </summary>
		public DrabeTix.Cluster.IOperation CreateOperation(string operationTypeName, Object tag, string clientID, string label, TimeSpan timeout, int priority)
		{
			innerClusterNode.OperationType = operationType;

			IOperation innerClusterNodeOperation = innerClusterNode.CreateOperation(operationTypeName, tag, clientID, label, timeout, priority);
			IOperation operation = new AgentOperation( innerClusterNodeOperation );
			return operation;
		}

		public void Close()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Suspend()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Release()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Lookup()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Reset()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Ping()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public string WorkDir
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		public System.Exception GetError()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Init(ClusterNodeSettings settings)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public ClusterNodeSettings Settings
		{
			get
			{
				return settings;
			}
		}

		#region StateMachine
		/// <summary>
		/// Holds the current state object. Every public transition method forwards to it, so
		/// behaviour depends only on which StateBase subclass is current.
		/// </summary>
		private StateBase currentState;

		private abstract class StateBase : IAgentClusterNodeStateEvents
		{
			protected AgentClusterNode agentClusterNode;
			public abstract AgentClusterNodeState Value{get;}

			public StateBase( AgentClusterNode agentClusterNode )
			{
				this.agentClusterNode = agentClusterNode;
			}
			
			public virtual IClusterNode Request()
			{
				BuildWrongStateException("Request");
				return null;
			}

			public virtual void EndRequest( IClusterNode innerCluterNode )
			{
			}

			public virtual void Register( IClusterNode clusterNode )
			{
				try
				{
					if (agentClusterNode.process != null)
					{
						agentClusterNode.process.Kill();
					}
				}
				catch{}
			}

			public virtual bool Unregister()
			{
				return true;
			}

			/// <summary>
			/// Shared close for all states. It switches to Closing first, then hands the process to
			/// a worker and clears the field, so later calls cannot kill or reuse that handle. The
			/// worker waits 20 seconds for exit; the timeout argument is not used here.
			/// </summary>
			public virtual void Close( TimeSpan timeout )
			{
				agentClusterNode.ChangeCurrentState( new ClosingState( agentClusterNode ) );

				Process process = agentClusterNode.process;
				agentClusterNode.process = null;
				threadSet.InsertUserWorkItem(new System.Threading.WaitCallback( agentClusterNode.CloseThread ), new Object []{agentClusterNode.innerClusterNode, TimeSpan.FromSeconds(20), process, agentClusterNode.settings} );
			}

			public virtual void EndClose()
			{
				BuildWrongStateException("EndClose");
			}

			protected Exception BuildWrongStateException( String method )
			{
				string error = String.Format( "ClusterNode {0}: {1}.{2}() calling method {2} in state {1}.", agentClusterNode.settings.Name, GetType().Name, method );
				trace.WriteFine( error );
				return new Exception( error );
			}
		}

		private class OffState : StateBase
		{
			public override AgentClusterNodeState Value
			{
				get
				{
					return AgentClusterNodeState.Off;
				}
			}

			public OffState( AgentClusterNode agentClusterNode ) : base( agentClusterNode ){}

			/// <summary>
			/// Starts the node executable from AssemblyLocation, or from the entry assembly's
			/// directory when that is empty. Service type, assembly, callback URL, Guid and
			/// instance are passed on the command line.
			/// </summary>
			public override IClusterNode Request()
			{
				Process process = null;
				try
				{
					string assemblyLocation = (agentClusterNode.settings.AssemblyLocation == String.Empty) 		
						? 
						System.IO.Path.Combine( 
							System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), 
							"DrabeTixClusterNode.exe" ) 
							:
						System.IO.Path.Combine(
							agentClusterNode.settings.AssemblyLocation,
							"DrabeTixClusterNode.exe" );

					string agentUri = string.Empty;
					
					if (agentClusterNode.settings.UseIpcChannel == true)
					{
						Uri uri = new Uri(agentClusterNode.settings.AgentUrl);
						agentUri = String.Format("ipc://{0}{1}", ipcport, uri.LocalPath);
					}
					else
					{
						agentUri = agentClusterNode.settings.AgentUrl;
					}
					ProcessStartInfo info = new ProcessStartInfo(assemblyLocation, String.Format("-service={0} -assembly={1} -url={2} -guid={3} -instance={4}", 
						agentClusterNode.settings.ServiceType, 
						agentClusterNode.settings.Assembly,
						agentUri,
						agentClusterNode.settings.Guid.ToString()
						, agentClusterNode.settings.Instance ) );
					
					// Starts the process hidden, with no window and without the shell, so
					// Process.Start returns a handle whose priority can be set.
					info.WindowStyle = ProcessWindowStyle.Hidden;
					info.CreateNoWindow = true;
					info.UseShellExecute = false;
					process = Process.Start( info );
					if ((agentClusterNode.settings.ProcessPriority == ProcessPriority.BelowNormal))
					{
						process.PriorityClass = ProcessPriorityClass.BelowNormal;
					}
					agentClusterNode.process = process;
					trace.WriteFine( String.Format( "ClusterNode {0}: {1}.Request() process started successfully.", agentClusterNode.settings.Name, GetType().Name ) );

					// Moves to Requesting before arming the timer, so a timeout always finds the
					// node in a state that handles it.
					agentClusterNode.ChangeCurrentState( new RequestingState( agentClusterNode ) );

					// One-shot 30 second timer; a period of -1 ms disables repeats.
					agentClusterNode.startupTimer = new System.Threading.Timer(new System.Threading.TimerCallback(agentClusterNode.StartupTimeoutOccured), null, TimeSpan.FromSeconds(30), TimeSpan.FromMilliseconds(-1));
					// Returns null because the node only becomes usable after the process calls
					// RegisterClusterNode.
					return null;
				}
				catch(Exception error)
				{
					// On any failure the started process is killed and its handle closed, and the
					// error is rethrown. The node stays in Off, so a later request retries the
					// start.
					trace.WriteError( String.Format("{0} {1}", error.Message, agentClusterNode.settings.ToString()), error );
					try
					{
						if( process != null )
						{
							process.Kill();
							process.Close();
						}
					}
					catch{}
					throw;
				}
			}
		}

		private class RequestingState : StateBase
		{
			public override AgentClusterNodeState Value
			{
				get
				{
					return AgentClusterNodeState.Requesting;
				}
			}

			public RequestingState( AgentClusterNode agentClusterNode ) : base( agentClusterNode ){}

			/// <summary>
			/// A non-null node comes from registration and makes the node Ready. Null comes from
			/// the startup timeout: the process is killed, the node returns to Off, and an
			/// exception reports that the node did not respond in time.
			/// </summary>
			public override void EndRequest( IClusterNode innerClusterNode )
			{
				if( innerClusterNode != null )
				{
					agentClusterNode.innerClusterNode = innerClusterNode;
					agentClusterNode.ChangeCurrentState( new ReadyState( agentClusterNode ) );
				}
				else
				{
					try
					{
						agentClusterNode.process.Kill();
						trace.WriteFine( String.Format( "ClusterNode {0}: {1}.EndRequest({2}) process killed successfully.", agentClusterNode.settings.Name, GetType().Name, innerClusterNode != null ? "innnerClusterNode" : "null" ) );
					}
					catch( Exception error )
					{
						trace.WriteFine( String.Format( "ClusterNode {0}: {1}.EndRequest({2}) process cannot be killed.", agentClusterNode.settings.Name, GetType().Name, innerClusterNode != null ? "innnerClusterNode" : "null" ), error );
					}
					agentClusterNode.ChangeCurrentState( new OffState( agentClusterNode ) );
					throw new Exception( String.Format("Starting ClusterNode {0} failed. ClusterNode does not respond in time.", agentClusterNode.settings.Name) );
				}
			}

			public override void Register( IClusterNode clusterNode )
			{
				agentClusterNode.innerClusterNode = clusterNode;
				agentClusterNode.ChangeCurrentState( new ReadyState( agentClusterNode ) );
			}

			/// <summary>
			/// Returns false while a start is pending.
			/// </summary>
			public override bool Unregister()
			{
				return false;
			}
		}

		private class ReadyState : StateBase
		{
			public override AgentClusterNodeState Value
			{
				get
				{
					return AgentClusterNodeState.Ready;
				}
			}

			public ReadyState( AgentClusterNode agentClusterNode ) : base( agentClusterNode ){}

			/// <summary>
			/// Before handing out the node, a crashed process is detected: the node returns to Off
			/// and throws, so the next request starts a new process. Otherwise Lookup is called on
			/// the inner node and this wrapper, not the inner node, is returned.
			/// </summary>
			public override IClusterNode Request()
			{
				if (agentClusterNode.process.HasExited)
				{
					agentClusterNode.ChangeCurrentState( new OffState( agentClusterNode ) );
					throw new AgentException(String.Format("ClusterNode {0} process crashed. {1}", agentClusterNode.settings.Name, agentClusterNode.settings.ToString()));
				}
				agentClusterNode.innerClusterNode.Lookup();
				return agentClusterNode;
			}
		}

		private class ErrorState : StateBase
		{
			Exception exception;
			public override AgentClusterNodeState Value
			{
				get
				{
					return AgentClusterNodeState.Error;
				}
			}

			public ErrorState( AgentClusterNode agentClusterNode, Exception exception ) : base( agentClusterNode ){this.exception = exception;}

			/// <summary>
			/// Rethrows the stored error once and returns to Off, so the following request starts
			/// over.
			/// </summary>
			public override IClusterNode Request()
			{
				agentClusterNode.ChangeCurrentState( new OffState( agentClusterNode ) );
				throw exception;
			}
		}

		private class ClosingState : StateBase
		{
			public override AgentClusterNodeState Value
			{
				get
				{
					return AgentClusterNodeState.Closing;
				}
			}

			public ClosingState( AgentClusterNode agentClusterNode ) : base( agentClusterNode ){}


			/// <summary>
			/// Final step of a close, called by the agent after the worker signalled or the wait
			/// timed out. Setting the auto-reset event again lets one more waiter through.
			/// </summary>
			public override void EndClose()
			{
				agentClusterNode.ChangeCurrentState( new EndState( agentClusterNode ) );
				agentClusterNode.closeClusterNodeSyncEvent.Set();
			}

			/// <summary>
			/// Returns false while a close is pending.
			/// </summary>
			public override bool Unregister()
			{
				return false;
			}
		}

		/// <summary>
		/// Terminal state with no transitions of its own; Renewal ends lease sponsorship once it is
		/// reached.
		/// </summary>
		private class EndState : StateBase
		{
			public override AgentClusterNodeState Value
			{
				get
				{
					return AgentClusterNodeState.End;
				}
			}

			public EndState( AgentClusterNode agentClusterNode ) : base( agentClusterNode ){}
		}
		#endregion

		#endregion

	
		#region ISponsor Members

		/// <summary>
		/// Registers the node as sponsor of its own lease, so the remoting runtime asks Renewal
		/// before releasing the node.
		/// </summary>
		public override object InitializeLifetimeService() 
		{
			System.Runtime.Remoting.Lifetime.ILease lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
			lease.Register( this );
			return lease;
		}

		/// <summary>
		/// Keeps the lease alive by renewing for the sponsorship timeout until the node reaches
		/// End, then returns zero so the lease can expire.
		/// </summary>
		public TimeSpan Renewal(System.Runtime.Remoting.Lifetime.ILease lease) 
		{
			if (currentState is EndState)
			{
				if (trace.IsFinestEnabled)
				{
					trace.WriteFinest("AgentClusterNode: Life time sponsoring finished."+this.Properties.ToString());
				}
				return TimeSpan.Zero;
			}
			else
			{
				return lease.SponsorshipTimeout;
			}
		}

		#endregion
	}

	#region OperationCallback Interface
	/// <summary>
	/// Wraps an operation of a remote cluster node. It passes itself to the inner operation as
	/// callback and forwards completion to the client's callback, so the client always sees this
	/// wrapper.
	/// </summary>
	public class AgentOperation : MarshalByRefObject, IOperation, IOperationCallback, System.Runtime.Remoting.Lifetime.ISponsor
	{
		private IOperationCallback callback = null;
		private IOperation clusterNodeOperation;

		public AgentOperation(IOperation clusterNodeOperation)
		{
			this.clusterNodeOperation = clusterNodeOperation;
		}

		#region IOperation implementation
		/// <summary>
		/// Stores the client's callback and substitutes this object for it. A second BeginInvoke on
		/// the same wrapper replaces the stored callback.
		/// </summary>
		public void BeginInvoke(string methodName, object[] parameters, IOperationCallback callback)
		{
			this.callback = callback;
			clusterNodeOperation.BeginInvoke(methodName, parameters, this);
		}


		public void BeginInvoke(string methodName, object[] parameters, IOperationCallback callback, bool oneWay)
		{
			this.callback = callback;
			clusterNodeOperation.BeginInvoke(methodName, parameters, this, oneWay);
		}

		public object EndInvoke()
		{
			return clusterNodeOperation.EndInvoke();
		}

		public object Invoke(string methodName, object[] parameters)
		{
			return clusterNodeOperation.Invoke(methodName, parameters);
		}

		public void Cancel()
		{
			clusterNodeOperation.Cancel();
		}


		public DrabeTix.Cluster.IOperationCallback Callback
		{
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}


		public OperationState State
		{
			get
			{
				return clusterNodeOperation.State;
			}
		}

		public bool IsComplete
		{
			get
			{
				return clusterNodeOperation.IsComplete;
			}
		}

		public bool HasFailed
		{
			get
			{
				return clusterNodeOperation.HasFailed;
			}
		}


		public OperationProperties Properties
		{
			get
			{
				return clusterNodeOperation.Properties;
			}
		}

		public OperationType OperationType
		{
			get
			{
				return clusterNodeOperation.OperationType;
			}
		}

		#endregion

		#region IOperationCallback implementation
		
		/// <summary>
		/// One-way, so the node that reports completion does not wait for the client's callback.
		/// The operation argument is ignored and this wrapper is passed on.
		/// </summary>
		[System.Runtime.Remoting.Messaging.OneWay]
		public void OperationCallback( IOperation operation )
		{
			callback.OperationCallback( this );
		}

		/// <summary>
		/// Registers the wrapper as sponsor of its own lease, so it stays alive while the operation
		/// runs.
		/// </summary>
		public override object InitializeLifetimeService() 
		{
			System.Runtime.Remoting.Lifetime.ILease lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
			lease.Register( this );
			return lease;
		}

		/// <summary>
		/// Renews while the inner operation is not in End. If reading its state fails, for example
		/// because the node is gone, zero is returned and the lease may expire.
		/// </summary>
		public TimeSpan Renewal(System.Runtime.Remoting.Lifetime.ILease lease) 
		{
			try
			{
				if (this.State == OperationState.End)
				{
					return TimeSpan.Zero;
				}
				else
				{
					return lease.SponsorshipTimeout;
				}
			}
			catch{}
			return TimeSpan.Zero;
		}
		#endregion
	}
	#endregion
}

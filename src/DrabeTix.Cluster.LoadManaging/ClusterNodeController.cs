/*
 * Tracks one cluster node for the load manager: it finds the node's remote object through an
 * agent, forwards operation calls to it, and keeps a state object (Off, Ready, Processing, Error,
 * Offline, Suspended, Closing, End) that decides how each event is handled. Lookups run on worker
 * threads from a shared thread set or from a one-shot timer. LookupReturn then carries their
 * outcome to the application thread and hands it to the current state while holding a lock on that
 * state object. Close and Reset switch to ClosingState and queue CloseThread, which asks the agent
 * to close the node and then calls EndClose to either end the controller or start a new lookup.
 * Operation statistics live in fields that the states update as operations start and finish, and
 * the controller sponsors its own remoting lease until it reaches EndState.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Threading;

using DrabeTix.Collections;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// Stands in for the node through IClusterNode, so calls that need the real node throw while
	/// innerClusterNode is null; as ISponsor it keeps its own remoting lease alive.
	/// </summary>
	public class ClusterNodeController:MarshalByRefObject,IClusterNodeControllerStateEvents,IClusterNode,ICollectionItemStateChanged,ISponsor
	{
		delegate void  ClusterNodeCloseDelegate();
	
		/// <summary>
		/// Lets EndClose re-enter itself on the application thread through the blocking Invoke.
		/// </summary>
		delegate void EndCloseDelegate(CloseMode mode);
	
		delegate void RefreshSynchronizedDelegate();

		/// <summary>
		/// Matches LookupReturn so a worker thread can post it with BeginInvoke.
		/// </summary>
		delegate void LookupReturnDelegate(LookupResult result,IClusterNode innerClusterNode,object o);
		/// <summary>
		/// ResetDelegate, SuspendDelegate and ReleaseDelegate let those methods re-enter themselves
		/// on the application thread.
		/// </summary>
		delegate void ResetDelegate();
		delegate void SuspendDelegate();
		delegate void ReleaseDelegate();

		/// <summary>
		/// Outcome of one lookup attempt; LookupReturn maps each value to one of the Lookup* state
		/// handlers.
		/// </summary>
		enum LookupResult
		{
			Startup=0,
			Succeeded=1,
			Offline=2,
			Failed=3
		}

		static readonly ITrace trace=TraceManager.GetTracer(typeof(ClusterNodeController));

		/// <summary>
		/// Current configuration; the constructor fills an empty Guid and overwrites
		/// LoadManagerUrl, and LookupThread sends it to the agent.
		/// </summary>
		ClusterNodeSettings settings;
		/// <summary>
		/// Settings held back while the node is busy or closing; CloseThread swaps them into
		/// settings before closing the node, so the lookup that follows uses them.
		/// </summary>
		ClusterNodeSettings changeSettings;
		/// <summary>
		/// Remote node from the last lookup or registration; LookupReturn replaces it on every
		/// result, so it is null after Startup, Offline or Failed.
		/// </summary>
		IClusterNode innerClusterNode;
		/// <summary>
		/// Shared by all controllers; runs lookups and close work off the calling thread.
		/// </summary>
		static ThreadSet threadSet=new ThreadSet();
		/// <summary>
		/// The period is infinite here and in every SetLookupTimer call, so each firing runs
		/// LookupThread once and must be rearmed by a state handler.
		/// </summary>
		Timer lookupTimer=null;
		/// <summary>
		/// Last due time passed to SetLookupTimer; read only for trace output.
		/// </summary>
		TimeSpan lookupTimerValue=TimeSpan.FromMilliseconds(-1);
		/// <summary>
		/// Finished operations since the last reset, compared with ClusterNodeDictionary.ResetCycle
		/// in OperationFinished.
		/// </summary>
		int operationsAfterLastReset=0;
		/// <summary>
		/// Callers lock this object before delegating to it; ChangeCurrentState replaces it, so
		/// later callers lock the new state object.
		/// </summary>
		StateBase currentState;
		string clientID=String.Empty;
		/// <summary>
		/// Either the in-process singleton or a remoting proxy, chosen by IsLocalUrl in the
		/// constructor; used to request and to close the node.
		/// </summary>
		Agent agent;
		OperationType operationType;

		/// <summary>
		/// startTime, documents, the two counters and totalProcessingTime feed Properties;
		/// ReadyState.OperationStarted and StateBase.OperationFinished update them.
		/// </summary>
		DateTime startTime=DateTime.MinValue;
		uint documents=0;
		uint succeededOperations=0;
		uint failedOperations=0;
		TimeSpan totalProcessingTime=TimeSpan.Zero;
		/// <summary>
		/// Operation running on the node; set when processing starts and cleared when it finishes
		/// or is failed as orphaned, and SuspendedState.Release chooses Ready or Processing from
		/// it.
		/// </summary>
		IOperation operation=null;
		/// <summary>
		/// Name of the started operation, which lets OperationFinished tell a late orphaned
		/// operation from the current one.
		/// </summary>
		string operationName=String.Empty;

		
		/// <summary>
		/// Raised synchronously by ChangeCurrentState after every transition, with null event args.
		/// </summary>
		public event EventHandler StateChanged=null;
		
		/// <summary>
		/// LookupThread returns early while this is false; Close clears it and Reset clears it only
		/// while the state's Reset runs. Guarded by lookupEnabledSyncObject.
		/// </summary>
		bool lookupEnabled=true;
		object lookupEnabledSyncObject=new object();

		/// <summary>
		/// Starts in OffState with an idle timer; no lookup begins here, only through Lookup,
		/// RegisterClusterNode or a later rearm.
		/// </summary>
		public ClusterNodeController(ClusterNodeSettings settings,IClusterNode innerClusterNode)
		{
			currentState=new OffState(this);
			this.innerClusterNode=innerClusterNode;

			// Due time and period are both infinite, so the timer stays idle until SetLookupTimer
			// arms it.
			lookupTimer=new Timer(new TimerCallback(LookupThread),null,Timeout.Infinite,Timeout.Infinite);
			lookupTimerValue=TimeSpan.MaxValue;
			this.settings=settings;
			
			// A settings object without an identity gets a fresh Guid, which CloseThread later
			// passes to the agent.
			if(this.settings.Guid==Guid.Empty)
			{
				this.settings.Guid=Guid.NewGuid();
			}
			
			// The load manager's own URL goes into the settings, so the agent receives it with
			// every RequestClusterNode.
			this.settings.LoadManagerUrl=Application.TheApplication.Url;

			if(trace.IsFinerEnabled)
			{
				trace.WriteFiner(
					new MessageDetails(
						String.Format("New ClusterNode {0}.",this.settings.Name),
						PropertiesAndFields));
			}

			// An agent on this machine is used in-process; otherwise Activator.GetObject builds a
			// proxy for AgentUrl without contacting it, so an unreachable agent only shows up at
			// the first lookup.
			if(IsLocalUrl(settings.AgentUrl))
				agent=Agent.Instance();
			else
				agent=(Agent)Activator.GetObject(typeof(Agent),settings.AgentUrl);
		}

		internal static bool IsLocalUrl(string url)
		{
			Uri uri;
			uri=new Uri(url);
			return uri.IsLoopback || String.Compare(uri.Host,Environment.MachineName,true)==0;
		}
		
		// This method is not guarded by infinity try/catch.
		public void Lookup()
		{
			// Queues LookupThread and returns at once; the result reaches the state later through
			// LookupReturn.
			threadSet.InsertUserWorkItem(new WaitCallback(LookupThread),null);
		}

		/// <summary>
		/// Runs one lookup attempt, started from the thread set, the timer or OffState.EndClose. A
		/// returned node becomes Succeeded, null becomes Startup, a SocketException becomes
		/// Offline, an OperationCallbackException becomes Failed carrying that exception, and any
		/// other exception becomes Failed. When LookupReturn throws in an error branch, the timer
		/// is rearmed with LookupInterval so polling continues.
		/// </summary>
		void LookupThread(object o)
		{
			if(trace.IsFinerEnabled)
			{
				trace.WriteFiner(
					String.Format("ClusterNode {0}: Lookup, lookupEnabled={1}",settings.Name,lookupEnabled));
			}

			// The flag is checked only here, so a Close or Reset that starts after this point does
			// not stop the lookup already running.
			lock(lookupEnabledSyncObject)
			{
				if(!lookupEnabled)
				{
					if(trace.IsFinerEnabled)
					{
						trace.WriteFiner(
							String.Format("ClusterNode {0}: Lookup, lookup not enabled: return",settings.Name));
					}						
					return;
				}
			}

			try
			{
				if(trace.IsFinerEnabled)
				{
					trace.WriteFiner(
						new MessageDetails(
							String.Format("ClusterNode {0}: Lookup",settings.Name),
							PropertiesAndFields));
				}

				IClusterNode clusterNode=null;
				try
				{
					// Rethrown after tracing so the outer handlers classify the exception by its
					// type.
					clusterNode=agent.RequestClusterNode(settings);
				}
				catch(Exception ex1)
				{
					trace.WriteFiner(
						String.Format("Lookup ClusterNode {0}: agent.RequestClusterNode failed.",settings.Name),
						ex1);
					throw;
				}

				if(clusterNode!=null)
				{
					// While processing, a node object other than the one the operation runs on is
					// treated as a restart; the exception becomes a Failed result, which in
					// ProcessingState fails the running operation.
					if(State==ClusterNodeState.Processing && clusterNode!=innerClusterNode)
					{
						throw new Exception("ClusterNode rebooted.");
					}
					
					if(trace.IsFinerEnabled)
					{
						trace.WriteFiner(
							new MessageDetails(
								String.Format("ClusterNode {0}: Lookup succeeded.",settings.Name),
								Properties));
					}

					// A throw here is rethrown into the outer handlers and reported once more, as
					// Failed unless it is a socket or callback exception.
					try
					{
						LookupReturn(LookupResult.Succeeded,clusterNode,null);
					}
					catch(Exception ex)
					{
						trace.WriteFiner(
							String.Format("ClusterNode {0}: Lookup, LookupReturn(Succeeded) failed.",settings.Name),ex);
						throw;
					}
				}
				else
				{
					if(trace.IsFineEnabled)
					{
						trace.WriteFine(
							new MessageDetails(
								String.Format("ClusterNode {0}: Lookup, start up.",settings.Name),
								Properties));
					}
					
					// A null answer means the node is still starting; depending on the state the
					// lookup is retried after 4 seconds or the controller drops back to Off.
					try
					{
						LookupReturn(LookupResult.Startup,null,null);
					}
					catch(Exception exStartup)
					{
						trace.WriteWarning(
							String.Format("ClusterNode {0}: Lookup, LookupReturn(Startup) failed.",settings.Name),exStartup);
						throw;
					}
				}
			}
			catch(System.Net.Sockets.SocketException webEx)
			{
				trace.WriteWarning(
					String.Format("ClusterNode {0}: Lookup, offline. {1}", settings.Name, settings.ToString()),
						webEx);

				try
				{
					LookupReturn(LookupResult.Offline, null, null);
				}
				catch(Exception ex)
				{
					trace.WriteWarning(
						String.Format("ClusterNode {0}: Lookup, LookupReturn(Offline) failed.",settings.Name),ex);
						SetLookupTimer(true, ClusterNodeDictionary.LookupInterval);
				}
			}
			catch(OperationCallbackException opException)
			{
				trace.WriteWarning(
					String.Format("ClusterNode {0}: Lookup, operation callback failed. {1}",settings.Name, settings.ToString()),
						opException);

				try
				{
					LookupReturn(LookupResult.Failed,null,opException);
				}
				catch(Exception ex)
				{
					trace.WriteWarning(
						String.Format("ClusterNode {0}: Lookup, OperationCallbackException: LookupReturn(Failed) failed.",settings.Name),ex);
					SetLookupTimer(true, ClusterNodeDictionary.LookupInterval);
				}				
			}
			catch (Exception ex)
			{
				trace.WriteWarning(
					new Exception(
						String.Format("ClusterNode {0}: Lookup failed.\r\n",
						settings.ToString(),Properties),
						ex));

				// No exception object is passed, so FailOrphanedOperation falls back to its
				// generic orphaned message.
				try
				{
					LookupReturn(LookupResult.Failed,null,null);
				}
				catch(Exception ex2)
				{
					trace.WriteWarning(
						String.Format("ClusterNode {0}: Lookup, LookupReturn(Failed) failed.",settings.Name),ex2);
						SetLookupTimer(true, ClusterNodeDictionary.LookupInterval);
				}
			}
			trace.WriteFiner(
				String.Format("ClusterNode {0}: Lookup returns",settings.Name));
		}

		/// <summary>
		/// Called off the application thread, it re-posts itself with BeginInvoke and returns at
		/// once, so the state handlers run on the application thread.
		/// </summary>
		void LookupReturn(LookupResult result,IClusterNode innerClusterNode,object o)
		{
			if(Application.TheApplication.InvokeRequired)
			{
				Application.TheApplication.BeginInvoke(
					new LookupReturnDelegate(LookupReturn),new object[]{result, innerClusterNode, o});
				return;
			}

			lock(currentState)
			{
				// Succeeded results recur every lookup interval, so they are written only when
				// finest tracing is on.
				if(result!=LookupResult.Succeeded || trace.IsFinestEnabled)
				{
					trace.WriteFiner(
						String.Format("ClusterNode {0}: {1}.LookupReturn({2}).",
							Settings.Name,currentState.GetType().Name,result.ToString()));
				}

				// Set before the handler runs, so for Startup, Offline and Failed the node becomes
				// null and CreateOperation, Ping and the OperationType setter throw until the next
				// success.
				this.innerClusterNode=innerClusterNode;

				switch(result)
				{
					case LookupResult.Startup:
						LookupStartup(innerClusterNode);
						break;
					case LookupResult.Succeeded:
						LookupSucceeded(innerClusterNode);
						break;
					case LookupResult.Offline:
						LookupOffline(innerClusterNode);
						break;
					case LookupResult.Failed:
						LookupFailed(innerClusterNode, o);
						break;
				}
			}
		}

		/// <summary>
		/// Arms the one-shot timer for time, or disarms it when on is false; Change replaces any
		/// pending due time, so at most one timer lookup is pending. Does nothing if the timer is
		/// null.
		/// </summary>
		void SetLookupTimer(bool on, TimeSpan time)
		{
			if(lookupTimer==null)
			{
				return;
			}

			if(on)
			{
				lookupTimer.Change(time,TimeSpan.FromMilliseconds(-1));
			}
			else
			{
				lookupTimer.Change(TimeSpan.FromMilliseconds(-1),TimeSpan.FromMilliseconds(-1));
			}

			lookupTimerValue=time;

			if(trace.IsFinerEnabled)
			{
				trace.WriteFiner(
					String.Format("SetLookupTimer ClusterNode {0}: enabletimer={1} timespan={2}",
					this.settings.Name,on,time));
			}
		}

		#region IClusterNode Members

		/// <summary>
		/// Read under lock(this); the setter discards the value, so the Guid only ever comes from
		/// settings.
		/// </summary>
		public Guid Guid
		{
			get
			{
				lock(this)
				{
					return settings.Guid;
				}
			}
			set
			{
			}
		}

		/// <summary>
		/// Reads the state without locking.
		/// </summary>
		public ClusterNodeState State
		{
			get
			{
				return currentState.Value;
			}
		}

		public string Name
		{
			get
			{
				return settings.Name;
			}
		}

		public ClusterNodeSettings Settings
		{
			get
			{
				lock(this)
				{
					return settings;
				}
			}
		}

		/// <summary>
		/// Trace-only text: Properties plus the lookup flag, the last timer value and whether a
		/// node is connected.
		/// </summary>
		string PropertiesAndFields
		{
			get
			{
				string fields=String.Format(
					"ClusterNode fields:\r\n  lookupEnabled=\"{0}\"\r\n  lookupTimerValue=\"{1}\"\r\n  innerClusterNode=\"{2}\"\r\n",
					lookupEnabled,
					lookupTimerValue,
					innerClusterNode==null?"null":"valid");

				return	
					String.Format(
						"{0}{1}",
						Properties.ToString(),
						fields);
			}
		}

		/// <summary>
		/// Builds a new snapshot object on each call from the counters and settings;
		/// ExcludeOperationTypes and Priority fall back to an empty array and 0 when settings is
		/// null.
		/// </summary>
		public ClusterNodeProperties Properties
		{
			get
			{
				return new ClusterNodeProperties(
					Name,
					State,
					settings.ServiceType,
					Guid.ToString(),
					OperationTypeName,
					operationName,
					startTime,
					TimeSpan.Zero,
					totalProcessingTime,
					documents,
					succeededOperations,
					failedOperations,
					clientID,
					settings==null ? new string[] {} : settings.ExcludeOperationTypes,
					settings == null ? 0 : settings.Priority);
			}
		}

		string IClusterNode.ServiceType
		{
			get
			{
				return settings.ServiceType;
			}
		}

		OperationType IClusterNode.OperationType
		{
			get
			{
				return operationType;
			}
			// The node is updated first, so if it throws the cached operationType keeps its old
			// value.
			set
			{
				if(innerClusterNode==null)
				{
					throw new Exception("Setting operation failed, ClusterNode not connected.");
				}

				innerClusterNode.OperationType=value;
				operationType=value;
			}
		}

		internal string OperationTypeName
		{
			get
			{
				return operationType==null ? String.Empty : operationType.Name;
			}
		}

		public IOperation Operation
		{
			get
			{
				return operation;
			}
		}

		/// <summary>
		/// Delegates to the connected node and throws instead of waiting when no lookup has
		/// succeeded yet.
		/// </summary>
		public IOperation CreateOperation(string operationTypeName)
		{
			if(innerClusterNode==null)
			{
				throw new Exception("Creating operation failed, ClusterNode not connected.");
			}

			return innerClusterNode.CreateOperation(operationTypeName);
		}

		public IOperation CreateOperation(string operationTypeName,object tag,string clientID,string label,TimeSpan timeout,int priority)
		{
			if(innerClusterNode==null)
			{
				throw new Exception("Creating operation failed, ClusterNode not connected.");
			}

			return innerClusterNode.CreateOperation(operationTypeName,tag,clientID,label,timeout,priority);
		}

		void IClusterNode.Ping()
		{
			if(innerClusterNode==null)
			{
				throw new Exception("Pinging ClusterNode failed, ClusterNode not connected.");
			}

			innerClusterNode.Ping();
		}

		/// <summary>
		/// Returns an empty string rather than throwing when no node is connected.
		/// </summary>
		public string WorkDir
		{
			get
			{
				lock(this)
				{
					return innerClusterNode!=null ? innerClusterNode.WorkDir : String.Empty;
				}
			}
		}

		Exception IClusterNode.GetError()
		{
			throw new Exception("Method IClusterNode.GetError not implemented on ClusterNode controller.");
		}

		void IClusterNode.Init(ClusterNodeSettings settings)
		{
			throw new Exception("Method IClusterNode.Init not implemented on ClusterNode controller.");
		}

		/// <summary>
		/// An empty reserved list accepts any client; otherwise only listed IDs pass, compared
		/// case-sensitively, e.g. with {"A","B"} the client "A" passes and "a" does not.
		/// </summary>
		public bool CheckAcceptClient(string client)
		{
			lock(this)
			{
				string[] clients;
				clients=settings.ReservedClients;
				if(clients.Length==0)
				{
					return true;
				}

				foreach(string c in clients)
				{
					if(client==c)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Unlike CheckAcceptClient, an empty list gives false: only a client named in the list
		/// counts as reserved.
		/// </summary>
		public bool CheckReservedClient(string clientID)
		{
			lock(this)
			{
				string[] reservedClients;
				reservedClients=settings.ReservedClients;
				foreach(string reservedClient in reservedClients)
				{
					if(clientID==reservedClient)
					{
						return true;
					}
				}

				return false;
			}
		}

		#endregion

		#region IClusterNodeController Members

		/// <summary>
		/// These members hand the event to the current state; LookupStartup through LookupFailed
		/// are reached from LookupReturn, which holds the state lock.
		/// </summary>
		public void LookupStartup(IClusterNode clusterNode)
		{
			currentState.LookupStartup(clusterNode);
		}

		public void LookupSucceeded(IClusterNode clusterNode)
		{
			currentState.LookupSucceeded(clusterNode);
		}

		public void LookupOffline(IClusterNode clusterNode)
		{
			currentState.LookupOffline(clusterNode);
		}

		public void LookupFailed(IClusterNode clusterNode, object o)
		{
			currentState.LookupFailed(clusterNode, o);
		}

		/// <summary>
		/// Runs without the state lock; only OffState acts on a registration, other states ignore
		/// it.
		/// </summary>
		public void RegisterClusterNode(IClusterNode clusterNode)
		{
			currentState.RegisterClusterNode(clusterNode);
		}

		
		/// <summary>
		/// Only ReadyState records the operation; in any other state the base handler writes a
		/// warning and the operation is not tracked.
		/// </summary>
		public void OperationStarted(Operation operation)
		{
			currentState.OperationStarted(operation);
		}

		public void OperationFinished(Operation operation)
		{
			trace.WriteFine(
				String.Format("ClusterNode {0}: {1}.OperationFinished().",
					Settings.Name,currentState.GetType().Name));

			currentState.OperationFinished(operation);
		}

		/// <summary>
		/// Disables lookups before the state handles the close; only Reset sets the flag back.
		/// </summary>
		public void Close()
		{
			lock(lookupEnabledSyncObject)
			{
				lookupEnabled=false;
			}

			lock(currentState)
			{
				trace.WriteFine(
					String.Format("ClusterNode {0}: {1}.Close().",
						Settings.Name,currentState.GetType().Name));
				
				currentState.Close();
			}
		}

		/// <summary>
		/// Lookups are suppressed only while the state's Reset runs, and an exception from it is
		/// swallowed so the flag is always restored; lookup restarts later through CloseThread and
		/// EndClose.
		/// </summary>
		public void Reset()
		{
			if(Application.TheApplication.InvokeRequired)
			{
				Application.TheApplication.BeginInvoke(new ResetDelegate(Reset),null);
				return ;
			}

			lock(lookupEnabledSyncObject)
			{
				lookupEnabled=false;
			}

			try
			{
				lock(currentState)
				{
					trace.WriteFine(
						String.Format("ClusterNode {0}: {1}.Reset().",
							Settings.Name,currentState.GetType().Name));

					currentState.Reset();
				}
			}
			catch(Exception)
			{
			}

			lock(lookupEnabledSyncObject)
			{
				lookupEnabled=true;
			}
		}

		/// <summary>
		/// Uses the blocking Invoke, so the CloseThread worker waits until the state has finished
		/// the close.
		/// </summary>
		public void EndClose(CloseMode mode)
		{
			if(Application.TheApplication.InvokeRequired)
			{
				Application.TheApplication.Invoke(new EndCloseDelegate(EndClose),new object[]{ mode});
				return ;
			}
			lock(currentState)
			{
				trace.WriteFine(
					String.Format("ClusterNode {0}: {1}.EndClose({2}).",
						Settings.Name,currentState.GetType().Name,mode.ToString()));

				currentState.EndClose(mode);
			}
		}

		/// <summary>
		/// Runs on the caller's thread; the base state stores the settings and resets at once,
		/// Processing, Suspended and Closing only store them, OffState applies them directly and
		/// EndState drops them.
		/// </summary>
		public void ChangeSettings(ClusterNodeSettings settings)
		{
			lock(currentState)
			{
				trace.WriteFine(
					String.Format("ClusterNode {0}: {1}.ChangeSettings().",
						Settings.Name,currentState.GetType().Name));

				currentState.ChangeSettings(settings);
			}
		}

		/// <summary>
		/// Invoke blocks until the application thread has moved to SuspendedState, whose
		/// constructor disarms the lookup timer.
		/// </summary>
		public void Suspend()
		{
			if(Application.TheApplication.InvokeRequired)
			{
				Application.TheApplication.Invoke(new SuspendDelegate(Suspend),null);
				return ;
			}

			lock(currentState)
			{
				trace.WriteFine(
					String.Format("ClusterNode {0}: {1}.Suspend().",
						Settings.Name,currentState.GetType().Name));

				currentState.Suspend();
			}
		}

		/// <summary>
		/// Dispatch runs after the state lock is released and after a suspended node has gone back
		/// to Ready or Processing.
		/// </summary>
		public void Release()
		{
			if(Application.TheApplication.InvokeRequired)
			{
				Application.TheApplication.Invoke(new ReleaseDelegate(Release),null);
				return ;
			}

			lock(currentState)
			{
				trace.WriteFine(
					String.Format("ClusterNode {0}: {1}.Release().",
						Settings.Name,currentState.GetType().Name));

				currentState.Release();
			}

			((Dispatcher)Application.TheApplication.Dispatcher).Dispatch();
		}

		/// <summary>
		/// Worker for Close and Reset; state holds the mode, the agent and the settings captured
		/// when the work was queued. The close uses the captured Guid with a 30 second timeout,
		/// while pending changeSettings are swapped in first so the next lookup uses them. Failures
		/// are only traced, and EndClose runs whether or not the close succeeded, so the controller
		/// leaves ClosingState.
		/// </summary>
		public void CloseThread(object state)
		{
			object[] objs=(object[])state;
			CloseMode mode=(CloseMode)objs[0];
			Agent agent=(Agent)objs[1];
			ClusterNodeSettings settings=(ClusterNodeSettings)objs[2];

			try
			{							
				if(changeSettings!=null)
				{
					this.settings=changeSettings;
					changeSettings=null;
				}

				agent.CloseClusterNode(settings.Guid,TimeSpan.FromSeconds(30));

				((Dispatcher)Application.TheApplication.Dispatcher).CheckClusterNodeOperation(this,String.Empty);
			}
			catch(Exception ex)
			{
				trace.WriteFine(
					String.Format("ClusterNode {0}: Close failed.\r\n{1}",Settings.Name,ex.ToString()));
			}

			EndClose(mode);
		}

		/// <summary>
		/// Takes no lock of its own; callers hold the old state's lock, and StateChanged is raised
		/// on the caller's thread.
		/// </summary>
		void ChangeCurrentState(StateBase state)
		{	
			trace.WriteFine(
				String.Format("ClusterNode {0}: State change from {1} to {2}.",
					Settings.Name,
					currentState.Value.ToString(),
					state.Value.ToString()));

			currentState=state;
			
			if(StateChanged!=null)
			{
				StateChanged(this,null);
			}
		}

		#endregion

		#region ISponsor Members

		/// <summary>
		/// Registers the controller as sponsor of its own lease, so the lease manager asks Renewal
		/// before disconnecting it.
		/// </summary>
		public override object InitializeLifetimeService() 
		{
			ILease lease=(ILease)base.InitializeLifetimeService();
			lease.Register(this);

			return lease;
		}

		/// <summary>
		/// Renews by the lease's sponsorship timeout until EndState; returning zero then lets the
		/// lease expire.
		/// </summary>
		public TimeSpan Renewal(ILease lease)
		{
			if(State==ClusterNodeState.End)
			{
				if(trace.IsFinestEnabled)
				{
					trace.WriteFinest("ClusterNodeController: Life time sponsoring finished."+Properties.ToString());
				}
				return TimeSpan.Zero;
			}
			
			return lease.SponsorshipTimeout;
		}

		#endregion
		#region ICollectionItemStateChanged
		/// <summary>
		/// Behaviour shared by all states; subclasses override only the events they treat
		/// differently. Reached through the controller's public methods, handlers run under the
		/// state lock except RegisterClusterNode, OperationStarted and OperationFinished.
		/// </summary>
		abstract class StateBase:IClusterNodeControllerStateEvents
		{
			protected ClusterNodeController clusterNodeController;
			public abstract ClusterNodeState Value{get;}

			public StateBase(ClusterNodeController clusterNodeController)
			{
				this.clusterNodeController=clusterNodeController;
			}

			#region IClusterNodeControllerState Members

			/// <summary>
			/// The node is still starting, so the lookup is retried after 4 seconds instead of the
			/// normal interval.
			/// </summary>
			public virtual void LookupStartup(IClusterNode innerClusterNode)
			{
				clusterNodeController.SetLookupTimer(true,TimeSpan.FromSeconds(4));
			}

			public virtual void LookupSucceeded(IClusterNode innerClusterNode)
			{
				// A situatioen is possible where we have to Lookup although the
				// lookup has been started by the nodeController itself:
				// Nodecontroller's current state OffState
				// Nodecontroller registrates innerClusterNode
				// Nodecontroller changes to ReadyState and enables lookup timer.
				// Another lookup occured before but with lookup fail result.
				// Therefore nodeController changes to ErrorState and enables
				// lookup timer using current LookupInterval.
				// Nodecontroller grabs Offstate and starts a lookup connection
				// which succeeds. The node controller changes from ErrorState
				// to ReadyState. The lookup timer tries another connection which
				// succeeds again. 
				clusterNodeController.SetLookupTimer(true,ClusterNodeDictionary.LookupInterval);
			}

			/// <summary>
			/// Goes to OfflineState and keeps polling at LookupInterval.
			/// </summary>
			public virtual void LookupOffline(IClusterNode innerClusterNode)
			{
				clusterNodeController.ChangeCurrentState(new OfflineState(clusterNodeController));
				clusterNodeController.SetLookupTimer(true,ClusterNodeDictionary.LookupInterval);
			}

			/// <summary>
			/// Goes to ErrorState and keeps polling at LookupInterval.
			/// </summary>
			public virtual void LookupFailed(IClusterNode innerClusterNode,object o)
			{
				clusterNodeController.ChangeCurrentState(new ErrorState(clusterNodeController));
				clusterNodeController.SetLookupTimer(true,ClusterNodeDictionary.LookupInterval);
			}

			public virtual void RegisterClusterNode(IClusterNode clusterNode)
			{
			}

			public virtual void OperationStarted(Operation operation)
			{
				// This should not be called in ProcessingState.
				ClusterNodeController.trace.WriteWarning(
					new MessageDetails(
					String.Format("Operation started in unexpected state: {0}",this.Value.ToString()),
					clusterNodeController.Properties));
			}

			/// <summary>
			/// Passes the current state to SuspendedState, whose constructor stops the lookup
			/// timer.
			/// </summary>
			public virtual void Suspend()
			{
				clusterNodeController.ChangeCurrentState(new SuspendedState(clusterNodeController,this));
			}

			public virtual void Release()
			{
			}

			/// <summary>
			/// The settings reference is captured now, so CloseThread closes the node under the
			/// current Guid even if changeSettings is swapped in meanwhile.
			/// </summary>
			public virtual void Close()
			{
				clusterNodeController.ChangeCurrentState(new ClosingState(clusterNodeController));

				threadSet.InsertUserWorkItem(clusterNodeController.CloseThread,
					new object[]{CloseMode.Close, clusterNodeController.agent, clusterNodeController.settings});
			}

			/// <summary>
			/// Unlike Close, the timer is disarmed so periodic lookups stop while closing; EndClose
			/// with Reset mode later queues a fresh lookup.
			/// </summary>
			public virtual void Reset()
			{
				clusterNodeController.ChangeCurrentState(new ClosingState(clusterNodeController));

				clusterNodeController.SetLookupTimer(false,TimeSpan.Zero); 

				threadSet.InsertUserWorkItem(clusterNodeController.CloseThread,
					new object[]{CloseMode.Reset,clusterNodeController.agent,clusterNodeController.settings});
			}

			/// <summary>
			/// Close ends the controller and removes it from the application's node collection; any
			/// other mode returns to Off and queues a lookup that brings the node back to Ready
			/// once it answers.
			/// </summary>
			public virtual void EndClose(CloseMode mode)
			{
				clusterNodeController.operationType=null;

				if(mode==CloseMode.Close)
				{
					clusterNodeController.ChangeCurrentState(new EndState(clusterNodeController));
					((MarshalByRefCollection<IClusterNode>)Application.TheApplication.ClusterNodes).Remove(clusterNodeController);
				}
				else
				{
					clusterNodeController.ChangeCurrentState(new OffState(clusterNodeController));
					threadSet.InsertUserWorkItem(
						new WaitCallback(clusterNodeController.LookupThread), null);
				}
			}

			/// <summary>
			/// Calls this state's own Reset directly, not the controller's, so lookupEnabled is
			/// left untouched; CloseThread applies the stored settings.
			/// </summary>
			public virtual void ChangeSettings(ClusterNodeSettings settings)
			{
				clusterNodeController.changeSettings=settings;
				Reset();
			}

			#endregion

			#region IClusterNodeCOntrollerStateEvents Members
			/// <summary>
			/// Counts the finished operation and decides whether the node must be reset. Any
			/// failure triggers a reset, and the cancel and timeout checks only add their own trace
			/// lines. A positive ResetCycle also triggers one: with a cycle of 50, the 50th
			/// operation since the last reset does. Without a reset, a node that is not suspended
			/// returns to Ready and the dispatcher runs.
			/// </summary>
			public virtual void OperationFinished(Operation operation)
			{
				// Orhaned operation finished after it has been reset
				// and does not match the actually started operation.
				if(((QueuedOperation)operation).isOrphaned && 
					clusterNodeController.operationName!=operation.Name)
				{
					clusterNodeController.failedOperations++;
					return;
				}

				// Cleared even when a reset follows, so Properties no longer shows the finished
				// operation's client.
				clusterNodeController.clientID=String.Empty;
				clusterNodeController.startTime=DateTime.MinValue;
				clusterNodeController.documents++;
				clusterNodeController.operationsAfterLastReset++;

				bool reset=false;
				if(operation.HasFailed && operation.exception.GetType()==typeof(OperationCanceledException))
				{
					ClusterNodeController.trace.WriteFine("Operation canceled: Reset ClusterNode: "+clusterNodeController.Name);
					reset=true;
				}

				if(operation.HasFailed && operation.exception.GetType()==typeof(OperationTimeoutException))
				{
					ClusterNodeController.trace.WriteFine("Operation timeout: Reset ClusterNode: "+clusterNodeController.Name);
					reset=true;
				}

				if(operation.HasFailed)
				{
					ClusterNodeController.trace.WriteFine("Operation failed: Reset ClusterNode: "+clusterNodeController.Name);
					reset=true;
				}

				if(ClusterNodeDictionary.ResetCycle>0 && 
					clusterNodeController.operationsAfterLastReset>=ClusterNodeDictionary.ResetCycle)
				{
					ClusterNodeController.trace.WriteFine("Reset cycle reached: Reset ClusterNode: "+clusterNodeController.Name);
					reset=true;
				}

				if(operation.HasFailed)
				{
					clusterNodeController.failedOperations++;
				}
				else
				{
					clusterNodeController.succeededOperations++;
				}
				
				clusterNodeController.totalProcessingTime += operation.TotalTime;

				// operation is cleared before Reset so ProcessingState.Reset finds nothing to fail
				// as orphaned; the counter is zeroed after Reset returns.
				if(reset)
				{
					clusterNodeController.operation=null;
					clusterNodeController.Reset();
					clusterNodeController.operationsAfterLastReset=0;
					return;
				}

				// A suspended node stays suspended, and its later Release picks Ready because
				// operation has been cleared.
				if(clusterNodeController.State!=ClusterNodeState.Suspended)
				{
					clusterNodeController.ChangeCurrentState(new ReadyState(clusterNodeController));
				}

				((Dispatcher)Application.TheApplication.Dispatcher).Dispatch();
			}
			#endregion

			protected Exception BuildWrongStateException(string method)
			{
				return new Exception(
					String.Format("ClusterNodeController: Calling \"{0}\" not allowed in state \"{1}\".",
					method,Value.ToString()));				
			}

			/// <summary>
			/// Marks the current operation orphaned and fails it, using the given exception's
			/// message plus the node name or a generic message when o is null. It then removes the
			/// operation from the dispatcher's queue. o is cast to Exception, so callers pass an
			/// exception or null; callers clear the controller's operation afterwards.
			/// </summary>
			protected void FailOrphanedOperation(object o)
			{
				QueuedOperation operation=(QueuedOperation)clusterNodeController.Operation;
				if(operation==null)
				{
					return;
				}
	
				operation.isOrphaned=true;

				Exception exception=o!=null ?
					new OperationException(
						String.Format("{0} ClusterNode {1}.",((Exception)o).Message,clusterNodeController.Name),
						operation.Properties,(Exception)o) :
					new OperationException(
						String.Format("Operation orphaned, ClusterNode {0} crashed or had been reset or was offline.",
						clusterNodeController.Name),operation.Properties);
				
				operation.Failed(
					exception);

                ((Dispatcher)Application.TheApplication.Dispatcher).DequeueOperation(operation);
			}
		}

		/// <summary>
		/// Initial state and the state after a reset: no node connected yet; a successful lookup or
		/// a registration moves to Ready.
		/// </summary>
		class OffState:StateBase
		{
			#region StateBase Members
			public override ClusterNodeState Value
			{
				get
				{
					return ClusterNodeState.Off;
				}
			}
			#endregion

			public OffState(ClusterNodeController clusterNodeController):base(clusterNodeController)
			{}

			/// <summary>
			/// The Ready state and the node are both in place before Dispatch runs; the timer then
			/// starts periodic lookups.
			/// </summary>
			public override void RegisterClusterNode(IClusterNode clusterNode)
			{
				clusterNodeController.ChangeCurrentState(new ReadyState(clusterNodeController));
				clusterNodeController.innerClusterNode=clusterNode;

				((Dispatcher)Application.TheApplication.Dispatcher).Dispatch();

				clusterNodeController.SetLookupTimer(true,ClusterNodeDictionary.LookupInterval);
			}

			
			/// <summary>
			/// innerClusterNode was already stored by LookupReturn before this handler runs.
			/// </summary>
			public override void LookupSucceeded(IClusterNode innerClusterNode)
			{
				clusterNodeController.ChangeCurrentState(new ReadyState(clusterNodeController));

				((Dispatcher)Application.TheApplication.Dispatcher).Dispatch();

				clusterNodeController.SetLookupTimer(true,ClusterNodeDictionary.LookupInterval);
			}

			/// <summary>
			/// Unlike the base handler, operationType is not cleared, and in Reset mode the lookup
			/// runs directly on this thread instead of being queued.
			/// </summary>
			public override void EndClose(CloseMode mode)
			{
				if(mode==CloseMode.Close)
				{
					clusterNodeController.ChangeCurrentState(new EndState(clusterNodeController));
				}
				else
				{
					clusterNodeController.LookupThread(null);
				}
			}

			/// <summary>
			/// No node is running, so new settings apply at once without a reset.
			/// </summary>
			public override void ChangeSettings(ClusterNodeSettings settings)
			{
				clusterNodeController.settings=settings;
			}

			public override void OperationFinished(Operation operation)
			{
				// Orphaned operation.
			}
		}


		/// <summary>
		/// Node connected and idle; the only state in which OperationStarted records an operation.
		/// </summary>
		class ReadyState:StateBase
		{
			#region StateBase Members
			public override ClusterNodeState Value
			{
				get
				{
					return ClusterNodeState.Ready;
				}
			}
			#endregion


			public ReadyState(ClusterNodeController clusterNodeController):base(clusterNodeController)
			{}

			/// <summary>
			/// Records the operation, its client, type and name and the local start time before
			/// moving to Processing.
			/// </summary>
			public override void OperationStarted(Operation operation)
			{
				clusterNodeController.operation=operation;
				clusterNodeController.clientID=operation.ClientID;
				clusterNodeController.operationType=operation.OperationType;
				clusterNodeController.operationName=operation.Name;

				clusterNodeController.startTime=DateTime.Now;

				clusterNodeController.ChangeCurrentState(new ProcessingState(clusterNodeController));
			}
		}

		/// <summary>
		/// Node running an operation; lookup errors or a reset fail that operation as orphaned, and
		/// settings changes wait until it finishes.
		/// </summary>
		class ProcessingState:StateBase
		{
			#region StateBase Members
			public override ClusterNodeState Value
			{
				get
				{
					return ClusterNodeState.Processing;
				}
			}
			#endregion

			/// <summary>
			/// True while Reset runs on this state object, so a re-entrant call returns at once.
			/// </summary>
			bool recursiveReset=false;
		
			public ProcessingState(ClusterNodeController clusterNodeController):base(clusterNodeController)
			{}

			/// <summary>
			/// The base call counts the operation and may already move to Ready or reset the node.
			/// </summary>
			public override void OperationFinished(Operation operation)
			{
				base.OperationFinished(operation);

				clusterNodeController.operation=null;

				// This is the ProcessingState's own Reset even though the base call may have moved
				// to Ready; with operation cleared it fails nothing and closes the node so
				// CloseThread applies the pending settings.
				if(clusterNodeController.changeSettings!=null)
				{
					Reset();
				}
			}

			/// <summary>
			/// The running operation is failed with the lookup's exception, if any, before moving
			/// to ErrorState.
			/// </summary>
			public override void LookupFailed(IClusterNode innerClusterNode,object o)
			{
				FailOrphanedOperation(o);
				clusterNodeController.operation=null;

				base.LookupFailed(innerClusterNode,o);
			}

			public override void LookupSucceeded(IClusterNode innerClusterNode)
			{
				// This can occur when an operation completes but the operation's 
				// processing state is not instantly changed by 
				// ClusterNodeController.OperationFinished.  This is for instance the case
				// when a new being idle operation start:
				// 
				// ClusterNodeController.OperationFinished:
				//    lock OperationDictionary
				//    change operation state
				//    Operation.portableOperationStateChanged   -> unlocks OperationDictionary, raises operation state changed event which in
				//                                                 turn invokes ClusterNodeController.LookupSucceeded
				//    ClusterNodeController.ChangeState;
				base.LookupSucceeded(innerClusterNode);
			}

			/// <summary>
			/// Fails the running operation with the generic orphaned message, then uses the base
			/// LookupFailed, so a processing node that goes offline ends in ErrorState rather than
			/// OfflineState.
			/// </summary>
			public override void LookupOffline(IClusterNode innerClusterNode)
			{
				FailOrphanedOperation(null);
				clusterNodeController.operation=null;

				base.LookupFailed(innerClusterNode,null);
			}

			public override void Reset()
			{
				// We ignore a possible recursive anticipated reset call. This is situation is unexpected and
				// may occur when i.e. a Prepare operation invokes a->IDocSchema->Remote->b where b has become
				// unavailable. As a results we get nested operations callback locking situations:
				//
				// 1. PrepareThread calls Remote.Prepare. 
				// 2. Remote.Prepare invokes PortableOperationCallback.OperationFailed which in turn triggers OperationDictionary.OnPortableOperationStateChanged.
				// 3. OnPortableOperationStateChanged calls ClusterNodeController.OperationFinished which in turn calls ClusterNodeController.Reset.
				//
				if(recursiveReset)
				{
					return;
				}
				
				// The finally clears the flag even if failing the operation throws.
				recursiveReset=true;
				try
				{
					FailOrphanedOperation(null);
					clusterNodeController.operation=null;
				
					base.Reset();
				}
				finally
				{
					recursiveReset=false;
				}
			}

			/// <summary>
			/// Only stored; OperationFinished resets the node once the running operation completes.
			/// </summary>
			public override void ChangeSettings(ClusterNodeSettings settings)
			{
				clusterNodeController.changeSettings=settings;
			}
		}

		/// <summary>
		/// Entered after a failed lookup; the timer keeps retrying at LookupInterval.
		/// </summary>
		class ErrorState:StateBase
		{
			#region StateBase Members
			public override ClusterNodeState Value
			{
				get
				{
					return ClusterNodeState.Error;
				}
			}
			#endregion

			public ErrorState(ClusterNodeController clusterNodeController):base(clusterNodeController)
			{}

			/// <summary>
			/// A starting node counts as a fresh start: back to Off and retried at the normal
			/// interval rather than after 4 seconds.
			/// </summary>
			public override void LookupStartup(IClusterNode innerClusterNode)
			{
				clusterNodeController.ChangeCurrentState(new OffState(clusterNodeController));
				clusterNodeController.SetLookupTimer(true,ClusterNodeDictionary.LookupInterval);
			}

  			/// <summary>
  			/// Recovery: back to Ready, let the dispatcher use the node, and resume periodic
  			/// lookups.
  			/// </summary>
  			public override void LookupSucceeded(IClusterNode innerClusterNode)
			{
				clusterNodeController.ChangeCurrentState(new ReadyState(clusterNodeController));

				((Dispatcher)Application.TheApplication.Dispatcher).Dispatch();

				clusterNodeController.SetLookupTimer(true,ClusterNodeDictionary.LookupInterval);
			}
		}

		/// <summary>
		/// Entered after a socket failure; handles Startup and Succeeded the same way as
		/// ErrorState.
		/// </summary>
		class OfflineState:StateBase
		{
			#region StateBase Members
			public override ClusterNodeState Value
			{
				get
				{
					return ClusterNodeState.Offline;
				}
			}
			#endregion
			public OfflineState(ClusterNodeController clusterNodeController):base(clusterNodeController)
			{}


			public override void LookupStartup(IClusterNode innerClusterNode)
			{
				clusterNodeController.ChangeCurrentState(new OffState(clusterNodeController));
				clusterNodeController.SetLookupTimer(true,ClusterNodeDictionary.LookupInterval);
			}
   
			public override void LookupSucceeded(IClusterNode innerClusterNode)
			{
				clusterNodeController.ChangeCurrentState(new ReadyState(clusterNodeController));

				((Dispatcher)Application.TheApplication.Dispatcher).Dispatch();

				clusterNodeController.SetLookupTimer(true,ClusterNodeDictionary.LookupInterval);
			}
		}
		
		/// <summary>
		/// Node taken out of service: the timer stops on entry and lookup results are ignored until
		/// Release.
		/// </summary>
		class SuspendedState:StateBase
		{
			StateBase lastState;
			
			#region IClusterNodeState Members
			public override ClusterNodeState Value
			{
				get
				{
					return ClusterNodeState.Suspended;
				}
			}
			#endregion
			public SuspendedState(ClusterNodeController clusterNodeController,StateBase lastState):base(clusterNodeController)
			{
				this.lastState=lastState;
				this.clusterNodeController.SetLookupTimer(false,TimeSpan.Zero);
			}

			/// <summary>
			/// Counts the finish without leaving Suspended, then clears operation so Release
			/// returns to Ready.
			/// </summary>
			public override void OperationFinished(Operation operation)
			{
				base.OperationFinished(operation);
				clusterNodeController.operation=null;
			}

			public override void LookupSucceeded(IClusterNode innerClusterNode)
			{
				// We do nothing on OffState due to avoid a null reference exception due to 
				// executing Dispatch. Lookup is stopped when Suspend occurs anyway.
			}

			public override void LookupOffline(IClusterNode innerClusterNode)
			{
				// We do nothing on OffState due to avoid a null reference exception due to 
				// executing Dispatch. Lookup is stopped when Suspend occurs anyway.
			}

			public override void LookupFailed(IClusterNode innerClusterNode, object o)
			{
				// We do nothing on OffState due to avoid a null reference exception due to 
				// executing Dispatch. Lookup is stopped when Suspend occurs anyway.
			}

			public override void Suspend()
			{
				// Just to be safe.
			}

			/// <summary>
			/// Returns to Processing if an operation was still running, else Ready, then queues a
			/// lookup whose success handler rearms the timer.
			/// </summary>
			public override void Release()
			{
				if(clusterNodeController.operation==null)
				{
					clusterNodeController.ChangeCurrentState(new ReadyState(clusterNodeController));
				}
				else
				{
					clusterNodeController.ChangeCurrentState(new ProcessingState(clusterNodeController));
				}

				threadSet.InsertUserWorkItem(
					new WaitCallback(clusterNodeController.LookupThread),null);
			}

			/// <summary>
			/// Kept until the next close, since a suspended node does not reset on a settings
			/// change.
			/// </summary>
			public override void ChangeSettings(ClusterNodeSettings settings)
			{
				clusterNodeController.changeSettings=settings;
			}
		}

		/// <summary>
		/// Lasts from queueing CloseThread until EndClose; lookups, suspend, release, close and
		/// reset are ignored and settings are stored for CloseThread. A Startup result still uses
		/// the base handler and rearms the timer.
		/// </summary>
		class ClosingState:StateBase
		{
			#region IClusterNodeState Members
			public override ClusterNodeState Value
			{
				get
				{
					return ClusterNodeState.Closing;
				}
			}
			#endregion
			public ClosingState(ClusterNodeController clusterNodeController):base(clusterNodeController)
			{}

			public override void LookupSucceeded(IClusterNode innerClusterNode)
			{}

			public override void LookupOffline(IClusterNode innerClusterNode)
			{}

			public override void LookupFailed(IClusterNode innerClusterNode,object o)
			{}

			public override void Suspend()
			{}

			public override void Release()
			{}

			public override void Close()
			{}

			public override void Reset()
			{}

			public override void ChangeSettings(ClusterNodeSettings settings)
			{
				clusterNodeController.changeSettings=settings;
			}
		}

		/// <summary>
		/// Final state after a Close; most further events are ignored, and Renewal lets the
		/// remoting lease expire.
		/// </summary>
		class EndState:StateBase
		{
			#region IClusterNodeState Members
			public override ClusterNodeState Value
			{
				get
				{
					return ClusterNodeState.End;
				}
			}
			#endregion
			public EndState(ClusterNodeController clusterNodeController):base(clusterNodeController)
			{}

			public override void LookupSucceeded(IClusterNode innerClusterNode)
			{}
		
			public override void LookupOffline(IClusterNode innerClusterNode)
			{}
		
			public override void LookupFailed(IClusterNode innerClusterNode,object o)
			{}
			
			public override void Suspend()
			{}
	
			public override void Release()
			{}
			
			public override void Close()
			{}
	
			public override void EndClose(CloseMode mode)
			{}
	
			public override void ChangeSettings(ClusterNodeSettings settings)
			{}

			public override void OperationFinished(Operation operation)
			{}
		}
		#endregion
	}
}

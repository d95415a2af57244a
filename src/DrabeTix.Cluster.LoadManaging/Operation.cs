/*
 * Runs one asynchronous call through a state machine (Ready, Pending, Processing, then OK or
 * Error, then End) and can also be reached remotely, since it derives from MarshalByRefObject.
 * Each public event method locks the current state object and forwards to it. The state object
 * does the work, calls the protected Transition hooks, and switches state through
 * ChangeCurrentState. Entering OK, or Error from a live state, queues the caller's callback on a
 * shared thread set. EndInvoke hands back the result or throws the stored exception and moves to
 * End. As the lease sponsor, the instance keeps itself alive until End.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// Represents an asynchronous operation.
	/// </summary>
	public class Operation : MarshalByRefObject, IOperation, IOperationStateEvents, DrabeTix.Collections.ICollectionItemStateChanged, IOperationCallback, ISponsor
	{
		/// <summary>
		/// State of an operation.
		/// </summary>
		internal abstract class StateBase : IOperationStateEvents
		{
			/// <summary>
			/// Back reference to the owning operation; states read and write its fields directly.
			/// </summary>
			protected Operation operation;
			public StateBase(Operation operation)
			{
				this.operation = operation;
			}

			#region IOperationStateEvents Members

			/// <summary>
			/// Calls that are only valid in particular states throw OperationException by default.
			/// Events that can arrive late, such as Cancel, Succeeded and Suspend, are ignored.
			/// </summary>
			public virtual void BeginInvoke(string methodName, object[] parameters, IOperationCallback callback)
			{ throw BuildWrongStateException("BeginInvoke"); }

			public virtual object EndInvoke()
			{ throw BuildWrongStateException("EndInvoke"); }

			public virtual void Cancel()
			{ return; }

			public virtual void Work()
			{ throw BuildWrongStateException("Work"); }

			public virtual void Succeeded(object result)
			{ return; }

			/// <summary>
			/// Any state can fail. In Error state this builds a second ErrorState, which keeps the
			/// first stored exception and only logs the new one as a warning.
			/// </summary>
			public virtual void Failed(Exception ex)
			{ this.operation.ChangeCurrentState(new ErrorState(operation, ex)); }

			public virtual void Suspend()
			{ return; }

			/// <summary>
			/// A timer tick that arrives after Processing has been left only disposes the timer.
			/// </summary>
			public virtual void Expired(object o)
			{ StopTimer(); }

			public abstract OperationState Value
			{ get; }

			#endregion

			protected Exception BuildWrongStateException(string method)
			{ return new OperationException("Operation: Calling \"" + method + "\" not allowed in state \"" + this.Value.ToString() + "\". " + this.operation.Properties.ToString(), this.operation.Properties); }

			protected virtual void StopTimer()
			{
				// Disposal errors are swallowed so that a state change is never stopped by the
				// timer. The field is cleared so later calls find no timer.
				try
				{
					if(this.operation.timer != null)
						this.operation.timer.Dispose();
					this.operation.timer = null;
				}
				catch{}
			}

		} // class StateBase



		/// <summary>
		/// ReadyState.
		/// <pre>
		/// BeginInvoke()
		/// Activate()
		/// -> PendingState
		///	Failed()
		/// -> ErrorState
		/// </pre>
		/// </summary>
		internal class ReadyState : StateBase
		{
			public ReadyState(Operation operation) : base(operation)
			{}
			public override void BeginInvoke(string methodName, object[] parameters, IOperationCallback callback)
			{
				// Null arguments are normalised to an empty name and an empty array, so Properties
				// and the logging never see null.
				this.operation.methodName = (methodName != null) ? methodName : String.Empty;
				this.operation.parameters = (parameters != null) ? parameters : new object[] {};
				// The callback is stored before anything can fail, so an error below still reaches
				// it through ErrorState.
				this.operation.callback = callback;
				this.operation.invokeTime = DateTime.Now;

				
				Operation.trace.WriteFine(new DrabeTix.Diagnostics.Tracing.MessageDetails(this.operation.Label + ", Operation: " + this.operation.Name + ": Begin invoking.", this.operation.Properties.ToString()));


				try
				{
					// OnStart runs first because a subclass may set operationType there, and the
					// timeout override below reads it.
					this.operation.OnStart();	// before transaction is started

					// A nonzero timeout on the operation type replaces the instance timeout.
					if(this.operation.timeout != TimeSpan.Zero 
						&& this.operation.OperationType != null
						&& this.operation.OperationType.Timeout != TimeSpan.Zero)
					{
						this.operation.timeout = this.operation.OperationType.Timeout; // operation type has higher priority
					}

					this.operation.TransitionActivate();
				}
				catch(Exception ex)
				{
					// Leaving Ready for Error queues the callback, because the previous state is
					// Ready.
					this.operation.ChangeCurrentState(new ErrorState(operation, ex));
					return;
				}

				this.operation.ChangeCurrentState(new PendingState(operation)); // goto next state
			}
			public override OperationState Value
			{ get { return OperationState.Ready; } }
		} // class ReadyState




		/// <summary>
		/// PendingState.
		/// <pre>
		/// Deactivate()
		/// Work()
		/// -> ProcessingState
		/// Cancel()
		/// Failed()
		/// -> ErrorState
		/// </pre>
		/// </summary>
		internal class PendingState : StateBase
		{
			public PendingState(Operation operation) : base(operation)
			{}
			public override void Cancel()
			{
				Operation.trace.WriteFine(new DrabeTix.Diagnostics.Tracing.MessageDetails(this.operation.Label + ", " + this.operation.OperationType?.ToString() + ", -name: " + operation.Name + ": Canceling.", this.operation.Properties.ToString()));
				
				try
				{
					// The subclass takes the operation back out of whatever queue activation put
					// it in. A cancel is then reported as an Error ending that carries
					// OperationCanceledException.
					this.operation.TransitionDeactivate();
				}
				catch(Exception ex)
				{
					this.operation.ChangeCurrentState(new ErrorState(this.operation, ex));
					return;
				}
				this.operation.ChangeCurrentState(new ErrorState(operation, new OperationCanceledException(this.operation.Label + ", " + this.operation.OperationType?.ToString() + ", -name: " + operation.Name + ": canceled." + "\r\n", this.operation.Properties))); // goto next state
			}

			public override void Work()
			{
				// startTime is reset on every Work call, so after Suspend and Work again the total
				// time counts only the last run.
				this.operation.startTime = DateTime.Now;

				Operation.trace.WriteFine(new DrabeTix.Diagnostics.Tracing.MessageDetails(this.operation.Label + ", " + this.operation.OperationType?.ToString() + ", -name: " + operation.Name + ": Work.", this.operation.Properties.ToString()));
			
				try
				{
					this.operation.TransitionWork();
				}
				catch(Exception ex)
				{
					this.operation.ChangeCurrentState(new ErrorState(this.operation, ex));
					return;
				}

				// The state switches before the timer starts, so an early tick is handled by
				// Processing and not by Pending.
				this.operation.ChangeCurrentState(new ProcessingState(operation)); // goto next state
				
				// Infinite is -1 ms and means no timer. The period is also Infinite, so the timer
				// fires once. For example, a 30 s timeout calls Expired once, 30 s after Work.
				if(this.operation.timeout != TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite)) // start timeout
				{
					this.operation.timer = new System.Threading.Timer(this.operation.Expired, null, this.operation.timeout, TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite));
				}
			}
			public override OperationState Value
			{ get { return OperationState.Pending; } }
		} // class PendingState



		/// <summary>
		/// ProcessingState.
		/// <pre>
		/// Succeeded()
		/// Finished()
		/// -> OKState
		///		(EndInvoke()
		///		-> EndState)
		/// Canceled()
		/// -> ErrorState
		/// Failed()
		/// -> ErrorState
		///	Expired()
		/// -> ErrorState
		/// Suspend
		/// -> PendingState
		/// </pre>
		/// </summary>
		internal class ProcessingState : StateBase
		{
			public ProcessingState(Operation operation) : base(operation)
			{}
			/// <summary>
			/// Every way out of Processing stops the timer first, so a stale tick cannot act on the
			/// next state. Every way out except Suspend also records totalTime as now minus
			/// startTime.
			/// </summary>
			public override void Cancel()
			{
				StopTimer();
				
				this.operation.totalTime = DateTime.Now - this.operation.startTime;
				
				try
				{
					this.operation.TransitionCancel();
				}
				catch(Exception ex)
				{
					this.operation.ChangeCurrentState(new ErrorState(this.operation, ex));
					return;
				}
				this.operation.ChangeCurrentState(new ErrorState(operation, new OperationCanceledException( "Operation: canceled.", this.operation.Properties))); // goto next state
			}

			/// <summary>
			/// A timeout is handled like a cancel (TransitionCancel), but the Error ending carries
			/// OperationTimeoutException with the timeout in seconds.
			/// </summary>
			public override void Expired(object o)
			{
				StopTimer();
				
				this.operation.totalTime = DateTime.Now - this.operation.startTime;

				try
				{
					this.operation.TransitionCancel();
				}
				catch(Exception ex)
				{
					this.operation.ChangeCurrentState(new ErrorState(this.operation, ex));
					return;
				}
				this.operation.ChangeCurrentState(new ErrorState(operation, new OperationTimeoutException( "Operation: timeout of " + this.operation.Timeout.TotalSeconds.ToString() + " sec expired.", this.operation.Properties))); // goto next state
			}

			public override void Succeeded(object result)
			{
				StopTimer();
				
				this.operation.totalTime = DateTime.Now - this.operation.startTime;
				
				// The result is stored before the OKState is built, because that constructor
				// already queues the callback, which may read it through EndInvoke.
				this.operation.result  = result;
				this.operation.WriteLogHelper("Succeeded");
				this.operation.ChangeCurrentState(new OKState(operation)); // goto next state
			}

			public override void Failed(Exception ex)
			{
				StopTimer();
				
				this.operation.totalTime = DateTime.Now - this.operation.startTime;
				
				base.Failed(ex);
			}

			public override void Suspend()
			{
				// Suspend returns the operation to Pending without recording totalTime. The next
				// Work call starts a new timer with the full timeout.
				StopTimer();
				this.operation.WriteLogHelper("Suspended");

				try
				{
					this.operation.TransitionSuspend();
				}
				catch(Exception ex)
				{
					this.operation.ChangeCurrentState(new ErrorState(this.operation, ex));
					return;
				}
				this.operation.ChangeCurrentState(new PendingState(operation)); // goto next state
			}

			public override OperationState Value
			{ get { return OperationState.Processing; } }
		} // class ProcessingState



		/// <summary>
		/// ErrorState.
		/// <pre>
		/// EndInvoke()
		/// -> EndState
		/// (does not call callback)
		/// </pre>
		/// </summary>
		internal class ErrorState : StateBase
		{
			public ErrorState(Operation operation, System.Exception ex) : base(operation)
			{
				// This runs while currentState is still the previous state; ChangeCurrentState
				// assigns the new state only after construction. The first OperationException
				// stored wins. A non-OperationException is wrapped as the inner exception of a
				// generic "Failed" one.
				bool operationExceptionNotSet = (this.operation.exception == null);
				
				if(operationExceptionNotSet)
					this.operation.exception = ex as OperationException;
				
				if(this.operation.exception == null)
					this.operation.exception = new OperationException("Operation: Failed.", this.operation.Properties, ex);
				
				// Only the first failure is logged as an error; later ones are warnings with their
				// own exception.
				if(operationExceptionNotSet)
					Operation.trace.WriteError(this.operation.exception.Message + " " + this.operation.Properties.ToString(), this.operation.exception);
				else
					Operation.trace.WriteWarning(ex.Message + " " + this.operation.Properties.ToString(), ex);

				// The callback fires only when coming from a live state (Ready, Pending or
				// Processing). For example, Failed in OK state logs but does not call back a
				// second time.
				if(	this.operation.currentState.Value != OperationState.Error
					&& this.operation.currentState.Value != OperationState.OK 
					&& this.operation.currentState.Value != OperationState.End)
					this.operation.CallCallback(); // goto next state
			}
			public override object EndInvoke()
			{
			
				Operation.trace.WriteFine(new DrabeTix.Diagnostics.Tracing.MessageDetails(operation.Label + ", Operation: " + operation.Name + ": End invoking.", this.operation.Properties.ToString()));
				// The state moves to End before the throw, so the stored exception is thrown
				// exactly once to the EndInvoke caller. A second EndInvoke in End throws the
				// wrong-state exception.
				this.operation.ChangeCurrentState(new EndState(operation)); // goto next state

				throw this.operation.exception;
			}
			public override OperationState Value
			{ get { return OperationState.Error; } }
		} // class ErrorState





		/// <summary>
		/// OKState.
		/// </summary>
		internal class OKState : StateBase
		{
			public OKState(Operation operation) : base(operation)
			{
				// The callback is queued while currentState is still Processing, before the state
				// is switched.
				this.operation.CallCallback();
			}
			public override object EndInvoke()
			{
				Operation.trace.WriteFine(new DrabeTix.Diagnostics.Tracing.MessageDetails(operation.Label + ", Operation: " + operation.Name + ": End invoking.", this.operation.Properties.ToString()));
				this.operation.ChangeCurrentState(new EndState(operation)); // goto next state
				
				object result = this.operation.result;
				// The result is cleared once handed out, so the operation no longer holds a
				// reference to it after End.
				this.operation.result = null;
				
				return result;
			}
			public override OperationState Value
			{ get { return OperationState.OK; } }
		} // class OKState





		/// <summary>
		/// EndState.
		/// </summary>
		internal class EndState : StateBase
		{
			public EndState(Operation operation) : base(operation)
			{
				Operation.trace.WriteFine(new DrabeTix.Diagnostics.Tracing.MessageDetails(this.operation.Label + ", Operation: " + this.operation.Name + ": End.", this.operation.Properties.ToString()));
				// Entering End is the point where subclasses release what they hold through OnEnd.
				this.operation.OnEnd();
			}
			public override OperationState Value
			{ get { return OperationState.End; } }
		} // class EndState



		








		#region Properties
		/// <summary>
		/// One-shot timeout timer. It is created in PendingState.Work and disposed by
		/// StateBase.StopTimer.
		/// </summary>
		private System.Threading.Timer timer;
		/// <summary>
		/// When true, CallCallback also queues an EndInvoke, so the operation reaches End without
		/// the caller calling it.
		/// </summary>
		protected bool oneWay		= false;
		internal StateBase currentState;
		internal IOperationCallback callback;
		internal OperationException exception;
		internal object result;
		/// <summary>
		/// Used only by Invoke: the operation is its own callback, and OperationCallback releases
		/// the waiting thread.
		/// </summary>
		internal System.Threading.AutoResetEvent invokeSyncEvent = new System.Threading.AutoResetEvent(false);

		protected string name				= String.Empty,
			description		= String.Empty,
			clientID		= String.Empty,
			label			= String.Empty,

			clusterNodeID	= String.Empty	// invoked by this node
			;
		protected object tag				= String.Empty;
		protected int priority				= 0;
		/// <summary>
		/// The default is no timeout. The constructor keeps this value when it is passed
		/// TimeSpan.Zero.
		/// </summary>
		protected TimeSpan timeout			= TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite);
		protected DateTime invokeTime		= DateTime.MinValue;
		protected DateTime startTime		= DateTime.MinValue;
		protected TimeSpan totalTime		= TimeSpan.Zero;
		protected string methodName			= String.Empty;
		protected object[] parameters		= new object[]{};
		protected OperationType operationType;
		protected static DrabeTix.Diagnostics.Tracing.ITrace trace = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(typeof(Operation)); 
		/// <summary>
		/// One static thread set runs callbacks and one-way EndInvoke calls for all operations.
		/// </summary>
		private static DrabeTix.Diagnostics.Tracing.ThreadSet threadSet = new DrabeTix.Diagnostics.Tracing.ThreadSet();
		
		#endregion

		private void ChangeCurrentState(StateBase state)
		{
			// The log line reads both the old and the new Value, so it is written before the
			// assignment.
			trace.WriteFine(String.Format("{0}, Operation: {1}: State change from {2} to {3}.", 
				this.Label, 
				this.Name, 
				this.currentState.Value.ToString(), 
				state.Value.ToString()
				));

			this.currentState = state;

			// Listeners get the operation as sender and null event args. The new state can be read
			// through State.
			if(this.StateChanged != null)
				this.StateChanged(this, null);
		}


		/// <summary>
		/// Zero timeout means the default (no timeout applies), and the priority is 0.
		/// </summary>
		public Operation(OperationType operationType, object tag, string clientID, string label) : this(operationType, tag, clientID, label, TimeSpan.Zero, 0)
		{
		}
		public Operation(OperationType operationType, object tag, string clientID, string label, TimeSpan timeout, int priority)
		{
			// Each operation gets a new GUID string as its name.
			this.name = Guid.NewGuid().ToString();

			this.currentState = new ReadyState(this);
			this.operationType = operationType;

			this.tag = tag;
			this.clientID = clientID;
			this.label = label;
			// The node id starts as this machine's name. The ClusterNodeID setter can replace it
			// later.
			this.clusterNodeID = System.Environment.MachineName;
			if(timeout != TimeSpan.Zero)
				this.timeout = timeout;
			this.priority = priority;

			trace.WriteFine(new DrabeTix.Diagnostics.Tracing.MessageDetails(this.Label + ", Operation: " + this.Name + ": New.", this.Properties.ToString()));
		}

	
		~Operation()
		{
			trace.WriteFiner(new DrabeTix.Diagnostics.Tracing.MessageDetails(this.Label + ", Operation: " + this.Name + ": Finalized.", this.Properties.ToString()));
		}

		#region IOperation Members

		public void BeginInvoke(string methodName, object[] parameters, IOperationCallback operationCallback)
		{ BeginInvoke(methodName, parameters, operationCallback, false); }

		public virtual void BeginInvoke(string methodName, object[] parameters, IOperationCallback operationCallback, bool oneWay)
		{
			trace.WriteFinest("In BeginInvoke with " + methodName);
			// oneWay is stored before the state call, because a failure inside BeginInvoke already
			// reaches CallCallback.
			this.oneWay = oneWay;

			lock(this.currentState)
			{
				this.currentState.BeginInvoke(methodName, parameters, operationCallback);
			}
		}
	

		public object EndInvoke()
		{
			lock(this.currentState)
			{
				return this.currentState.EndInvoke();
			}
		}


		public object Invoke(string method, object[] parameters)
		{
			// Synchronous form: BeginInvoke with this instance as callback, block until
			// OperationCallback signals, then return the result or throw through EndInvoke. There
			// is no timeout on the wait.
			this.BeginInvoke(method, parameters, this);
			this.invokeSyncEvent.WaitOne();
			return this.EndInvoke();
		}

		[System.Runtime.Remoting.Messaging.OneWay()]
		public void OperationCallback(IOperation operation)
		{
			this.invokeSyncEvent.Set();
		}


		public void Cancel()
		{
			lock(this.currentState)
			{
				this.currentState.Cancel();
			}
		}

		public void Expired(object o)
		{
			lock(this.currentState)
			{
				this.currentState.Expired(o);
			}
		}

		/// <summary>
		/// Setting a callback calls CallCallback immediately, whatever the current state, and that
		/// also runs OnStop.
		/// </summary>
		public IOperationCallback Callback
		{
			set
			{
				lock(this.currentState)
				{
					this.callback = value;
					this.CallCallback();
				}
			}
		}

		public OperationState State
		{ get { return this.currentState.Value; } }

		public bool IsComplete
		{
			get
			{
				lock(this.currentState)
				{
					// Only OK and Error count as complete. After EndInvoke the state is End and
					// this returns false.
					if(this.currentState.Value == OperationState.OK || this.currentState.Value == OperationState.Error)
						return true;
					else
						return false;
				}
			}
		}

		public bool HasFailed
		{
			get
			{
				// ErrorState sets exception and nothing clears it, so this remains true after End.
				return this.exception != null;
			}
		}

		#endregion

		#region IOperationStateEvents Members

		public void Work()
		{
			lock(this.currentState)
			{
				this.currentState.Work();
			}
		}

		public void Succeeded(object result)
		{
			lock(this.currentState)
			{
				this.currentState.Succeeded(result);
			}
		}

		public void Suspend()
		{
			lock(this.currentState)
			{
				this.currentState.Suspend();
			}
		}

		
		public void Failed(System.Exception ex)
		{
			lock(this.currentState)
			{
				this.currentState.Failed(ex);
			}
		}



		
		/// <summary>
		/// Transition for reaction of activating the operation.
		/// </summary>
		protected virtual void TransitionActivate()
		{}

		/// <summary>
		/// Transition for reaction of starting the work.
		/// </summary>
		protected virtual void TransitionWork()
		{}

		/// <summary>
		/// Transition for reaction of deactivating the operation. E.g. by an invoke cancelation.
		/// </summary>
		protected virtual void TransitionDeactivate()
		{}


		/// <summary>
		/// Transition for reaction of assynchronous canceling the operation. E.g. by returning for an expired timeout.
		/// </summary>
		protected virtual void TransitionCancel()
		{}

		protected virtual void TransitionSuspend()
		{}

		#endregion

		/// <summary>
		/// Stub, called on start when operation begins.
		/// </summary>
		protected virtual void OnStart()
		{ return; }

		/// <summary>
		/// Stub, called when operation ends with separately called callback.
		/// </summary>
		protected virtual void OnStop()
		{ return; }

		/// <summary>
		/// Stub, called when operation ended and end state was left.
		/// </summary>
		protected virtual void OnEnd()
		{ return; }

		private void CallCallback()
		{
			// OnStop runs before either queueing step, so subclass cleanup precedes the callback
			// and the one-way EndInvoke.
			this.OnStop();

			if(this.oneWay)
			{
				try
				{
					threadSet.InsertUserWorkItem(new System.Threading.WaitCallback(this.OneWayEndInvokeThread));
				}
				catch{}
			}
			// With no callback and no oneWay, the operation stays in OK or Error until someone
			// calls EndInvoke.
			if(this.callback == null)
				return;

			try
			{

				trace.WriteFine(new DrabeTix.Diagnostics.Tracing.MessageDetails(this.Label + ", Operation: " + this.Name + ": Callback.", this.Properties.ToString()));
				
				// The callback runs on a thread-set worker, not under the state lock held by the
				// caller.
				threadSet.InsertUserWorkItem(new System.Threading.WaitCallback(this.CallCallbackThread), this.callback);
			}
			catch(Exception ex)
			{
				
				try
				{
				trace.WriteError(string.Format("{0}, {1} {2}", this.Label, ex.Message, this.Properties.ToString()), ex);
				}
				catch{}


				
				// ignore the callback and signal that operation is done
				try
				{
					// If the callback cannot be queued, the operation is still driven to End by an
					// EndInvoke on a worker.
					threadSet.InsertUserWorkItem(new System.Threading.WaitCallback(this.OneWayEndInvokeThread));
				}
				catch{}
			}
		}

		private void OneWayEndInvokeThread(object state)
		{
			try
			{
				// EndInvoke in Error state rethrows the stored exception, so that exception is
				// swallowed here.
				this.EndInvoke();
			}
			catch{}
		}

		private void CallCallbackThread(object callback)
		{
			try
			{
				((IOperationCallback)callback).OperationCallback(this);
				trace.WriteFine(new DrabeTix.Diagnostics.Tracing.MessageDetails(this.Label + ", Operation: " + this.Name + ": Calledback.", this.Properties.ToString()));
			}	
			catch(Exception ex)
			{
				// The exact type ClusterNodeOperation is compared, not subclasses; a callback
				// failure is then also recorded on the cluster node.
				if(this.GetType() == typeof(ClusterNodeOperation))
					ClusterNode.TheClusterNode.OperationCallbackException = new OperationCallbackException("Operation callback failed.", this.Properties);
					
				trace.WriteError(new OperationCallbackException("Operation callback failed.", this.Properties, ex));
				try
				{
					// A failed callback means nobody will collect the result, so EndInvoke is
					// called here to reach End.
					this.EndInvoke();
				}
				catch{}
			}
		}



		/// <summary>
		/// Obtains a lifetime service object to control the lifetime policy for this instance. 
		/// </summary>
		/// <returns>An object of type <see cref="System.Runtime.Remoting.Lifetime.ILease"/> used to control the lifetime policy for this instance. This is the current lifetime service object for this instance if one exists; otherwise, a new lifetime service object initialized to the value of the <see cref="System.Runtime.Remoting.Lifetime.LifetimeServices.LeaseManagerPollTime"/> property.</returns>
		public override object InitializeLifetimeService()
		{

			ILease lease = (ILease)base.InitializeLifetimeService();
			// Lease times are set only while the lease is still Initial: 1 minute initial life, 1
			// minute sponsor wait, and 1 s renewal on each call. The operation registers itself as
			// its own sponsor.
			if (lease.CurrentState == LeaseState.Initial)
			{
				lease.InitialLeaseTime = TimeSpan.FromMinutes(1);
				lease.SponsorshipTimeout = TimeSpan.FromMinutes(1);
				lease.RenewOnCallTime = TimeSpan.FromSeconds(1);
			}
			lease.Register(this);
			return lease;
		}

		public TimeSpan Renewal(ILease lease)
		{
			// Returning zero when the state is End lets the lease expire. Before End, each renewal
			// extends the lease by SponsorshipTimeout, for example 1 minute when set above.
			if (this.State == OperationState.End)
			{
				Operation.trace.WriteFiner(new DrabeTix.Diagnostics.Tracing.MessageDetails(Label + ", Operation: " + Name + ": Life time sponsoring finished.", Properties.ToString()));
				return TimeSpan.Zero;				
			}
			else
				return lease.SponsorshipTimeout;
		}





		internal void WriteLogHelper(string s)
		{
			// Info log with label, name, node, type name and the formatted parameters.
			string log = string.Format("{0}, Operation: {1} on '{2}', Type: '{3}': {4}.\r\n{5}", 
				Label, 
				this.name,
				this.ClusterNodeID,
				this.Properties.OperationTypeName,
				s,
				OperationProperties.ParametersToString(parameters)
				);

			Operation.trace.WriteInfo(new MessageDetails(log, this.Properties.ToString()));
		}




		#region IOperation Members

		public OperationProperties Properties
		{
			get 
			{
				// A new snapshot is built on every call. The log and exception messages call this
				// often, so each call allocates.
				return new OperationProperties(
					this.State,
					this.name,
					this.description,
					this.clientID,
					this.clusterNodeID,
					this.tag,
					this.operationType != null ? this.operationType.Name : String.Empty,
					this.operationType != null ? this.operationType.ServiceType : String.Empty,
					this.priority,
					this.timeout,
					this.invokeTime,
					this.startTime,
					this.totalTime,
					this.methodName,
					this.parameters,
					String.Empty,
					this.label,
					this.exception == null ? String.Empty : this.exception.Message
					);
			}
		}

		public OperationType OperationType
		{
			get
			{
				return operationType;
			}
		}

		#endregion
		#region ICollectionItemStateChanged Members

		public event EventHandler StateChanged;

		public string Name
		{
			get { return this.name; }
		}

		public string Description
		{
			get { return this.description; }
		}

		public string ClientID
		{
			get { return this.clientID; }
		}

		public string Label
		{
			get { return this.label; }
		}

		public string ClusterNodeID
		{
			get { return this.clusterNodeID; }
			set { this.clusterNodeID = value; }
		}

		public object Tag
		{
			get { return this.tag; }
		}

		public int Priority
		{
			get { return this.priority; }
		}

		public TimeSpan Timeout
		{
			get { return this.timeout; }
		}

		public DateTime InvokeTime
		{
			get { return this.invokeTime; }
		}

		public DateTime StartTime
		{
			get { return this.startTime; }
		}

		public TimeSpan TotalTime
		{
			get { return this.totalTime; }
		}

		public string MethodName
		{
			get { return this.methodName; }
		}

		public object[] Parameters
		{
			get { return this.parameters; }
		}




		#endregion
	} // class Operation

	#region Exceptions


	/// <summary>
	/// Serializable exception with the standard constructor set. Configuration saving throws it to
	/// wrap any failure.
	/// </summary>
	[Serializable]
	public class OperationTypeConfigurationException : System.ApplicationException
	{
	
		public OperationTypeConfigurationException() 
		{}

		public OperationTypeConfigurationException(string message) 
			: base(message) 
		{}

		public OperationTypeConfigurationException(string message, Exception innerException) 
			: base(message, innerException) 
		{}

		/// <summary>
		/// Deserialization constructor, needed so the exception can cross serialization boundaries.
		/// </summary>
		protected OperationTypeConfigurationException(System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context ) 
			: base(info, context) 
		{}
	} // class OperationTypeConfigurationException


	#endregion // Exceptions
}

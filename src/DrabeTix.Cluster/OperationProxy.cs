using System;
using System.Threading;
using System.Diagnostics;using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// Proxy for asynchronously invoking an operation via the load manager.
	/// </summary>
	public class OperationProxy : MarshalByRefObject, IOperationCallback, System.Runtime.Remoting.Lifetime.ISponsor
	{
		IOperation innerOperation;
		AsyncCallback asyncCallback;
		OperationAsyncResult asyncResult;
		/// <summary>
		/// One-shot timer for the client-side timeout; it is created only when the timeout is
		/// nonzero.
		/// </summary>
		Timer timer;
		ManualResetEvent syncEventOperation=new ManualResetEvent(false);
		internal ManualResetEvent syncEventAsyncResult=new ManualResetEvent(false);
		/// <summary>
		/// Set by whichever of the completion callback or the timeout timer runs first, under
		/// lock(this); the other one then returns without doing anything.
		/// </summary>
		bool operationFinished;
		TimeSpan timeout;
		object result;
		Exception exception;
		/// <summary>
		/// Retry delay is 3 minutes unless RetryDelayTime is changed.
		/// </summary>
		TimeSpan retryDelayTime=TimeSpan.FromMinutes(3);
		Timer retryDelayTimer;
		OperationProperties properties;
		int retryCount;
		ICreateOperation clusterProvider;

		/// <summary>
		/// Delay time between operation retry.
		/// </summary>
		public TimeSpan RetryDelayTime
		{
			get{return retryDelayTime;}
			set{retryDelayTime=value;}
		}

		string clientID;
		string label;
		string operationTypeName;
		object tag;
		int priority;
		string methodName;
		object[] parameters;
		/// <summary>
		/// Used by the short constructors, together with priority 0 and no retries.
		/// </summary>
		static TimeSpan defaultTimeout=TimeSpan.FromHours(3);

		/// <summary>
		/// Default application port of load manager. Don't change it!
		/// </summary>
		public const int DefaultLoadManagerTcpPort=23000;
		/// <summary>
		/// Default load manager url. Don't change it!
		/// </summary>
		public const string DefaultLoadManagerUrl="tcp://localhost:23000/DrabeTix.Cluster.Application";

		static ITrace trace=TraceManager.GetTracer(typeof(OperationProxy));

		public OperationProxy(string loadManagerUrl, string clientID, string operationTypeName, object tag, string label): 
			this(loadManagerUrl,clientID,operationTypeName,tag,label,defaultTimeout,0,0)
		{
		}

		public OperationProxy(string loadManagerUrl, string clientID, string operationTypeName, object tag, string label, TimeSpan timeout, int priority, int retries)
		{
			if(trace.IsFineEnabled)
				trace.WriteFine(string.Format("OperationProxy.ctor: loadManagerUrl={0}, clientID={1}, operationTypeName={2}, tag={3}, label={4}, timeout={5}, priority={6}",
					loadManagerUrl==null?"null":loadManagerUrl,
					clientID==null?"null":clientID,
					operationTypeName==null?"null":operationTypeName,
					tag==null?"null":tag.ToString(),
					label==null?"null":label,
					timeout.ToString(), 
					priority.ToString()));

			if(loadManagerUrl==null || loadManagerUrl==string.Empty)
				loadManagerUrl=DefaultLoadManagerUrl;

			// Gives only a remoting proxy; no connection is made until the first remote call.
			IApplication ia=(IApplication)Activator.GetObject(typeof(IApplication),loadManagerUrl);

			Init(ia,clientID,operationTypeName,tag,label,timeout,priority,retries);
		}

		public OperationProxy(IApplication loadManager, string clientID, string operationTypeName, object tag, string label): 
			this(loadManager,clientID,operationTypeName,tag,label,defaultTimeout,0,0)
		{
		}

		public OperationProxy(IApplication loadManager, string clientID, string operationTypeName, object tag, string label, TimeSpan timeout, int priority, int retries)
		{
			if(trace.IsFineEnabled)
				trace.WriteFine(string.Format("OperationProxy.ctor: loadManager={0}, clientID={1}, operationTypeName={2}, tag={3}, label={4}, timeout={5}, priority={6}",
					loadManager==null?"null": "loadManager",
					clientID==null?"null":clientID,
					operationTypeName==null?"null":operationTypeName,
					tag==null?"null":tag.ToString(),
					label==null?"null":label,
					timeout.ToString(), 
					priority.ToString()));

			Init(loadManager,clientID,operationTypeName,tag,label,timeout,priority,retries);
		}

		/// <summary>
		/// Initializes the proxy with a loadmanager object, supporting the interface <see cref="ICreateOperation"/>.
		/// </summary>
		/// <param name="clusterProvider">A loadmanager implementing the interface <see cref="ICreateOperation"/>.</param>
		/// <param name="clientID">ID of the client.</param>
		/// <param name="operationTypeName">Name of operation type.</param>
		/// <param name="tag">Tag to be stored with operation.</param>
		/// <param name="label">Label for tracing.</param>
		/// <param name="timeout">Timeout value for operation.</param>
		/// <param name="priority">A priority to be considered when scheduling this operation.</param>
		/// <param name="retries">Number of retries to invoke the operation.</param>
		public OperationProxy(ICreateOperation clusterProvider, string clientID, string operationTypeName, object tag, string label, TimeSpan timeout, int priority, int retries)
		{
			Init(clusterProvider,clientID,operationTypeName,tag,label,timeout,priority,retries);
		}

		protected virtual void Init(ICreateOperation clusterProvider, string clientID, string operationTypeName, object tag, string label, TimeSpan timeout, int priority, int retries)
		{
			if(clientID==null || clientID==string.Empty)
				clientID=string.Format("{0}.{1}",System.Environment.MachineName,System.IO.Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName));

			this.timeout=timeout;
			// Negative retry counts are treated as zero, so the operation always runs at least
			// once.
			retryCount=retries>=0?retries:0;
			this.clusterProvider=clusterProvider;
			this.clientID=clientID;
			this.operationTypeName=operationTypeName;
			this.tag=tag;
			this.label=label;
			this.priority=priority;
			this.operationTypeName=operationTypeName;
		}

		/// <summary>
		/// Invokes an operation on the the cluster and wait for the result.
		/// </summary>
		/// <param name="methodName">Name of method to invoke on operation class (e.g. Init, Execute).</param>
		/// <param name="parameters">Parameters of the method to be invoked.</param>
		/// <returns>An object depending on the invoked method.</returns>
		public virtual object Invoke(string methodName, object[] parameters)
		{
			if(trace.IsFineEnabled)
				trace.WriteFine(string.Format("OperationProxy.Invoke({0}(...)), {1}",methodName,GetOperationInfo()));

			object result=null;

			DateTime start=DateTime.Now;
			if(retryCount<0)
				retryCount=0;
			// Post-decrement with >=0 runs the body retries+1 times: retries=2 gives three
			// attempts. The count is consumed, so a second Invoke on the same proxy gets fewer
			// retries.
			while((retryCount--)>=0)
			{
				try
				{
					// A new remote operation is created on every attempt; the remote timeout is
					// passed as zero because timeouts are handled here on the client.
					innerOperation=clusterProvider.CreateOperation(operationTypeName,tag,clientID,label,TimeSpan.Zero,priority);

					// invoke operation and wait
					result=innerOperation.Invoke(methodName,parameters);
				}
				catch(OperationCanceledException ex)
				{
					// Cancellation and server-side timeout are rethrown at once and never retried.
					trace.WriteFine(string.Format("Operation canceled. {0}",GetOperationInfo()),ex);

					throw;
				}
				catch(OperationTimeoutException ex)
				{
					trace.WriteFine(string.Format("Operation timeout. {0}",GetOperationInfo()),ex);

					throw;
				}
				catch(Exception ex)
				{
					trace.WriteWarning(ex.Message,ex);

					// no more retries ->throw exception
					if(retryCount<0 || (timeout!=TimeSpan.Zero && (DateTime.Now-start+retryDelayTime)>=timeout))
						throw;

					// wait the retry delay time before next retry
					Thread.Sleep(retryDelayTime);
					continue;
				}

				break;
			}

			if(trace.IsFinerEnabled)
				trace.WriteFiner(string.Format("OperationProxy.Invoke:Result: {0}",result==null?"null":result.ToString()));

			return result;
		}

		/// <summary>
		/// Invokes an operation on the cluster and returns a result immediately. The result can be obtained via <see cref="EndInvoke(IAsyncResult)"/>.
		/// </summary>
		/// <param name="methodName">Name of method to invoke on operation class (e.g. Init, Execute).</param>
		/// <param name="parameters">Parameters of the method to be invoked.</param>
		/// <param name="callback">AsyncCallback delegate.</param>
		/// <param name="state">State object passed to AsyncCallback delegate and stored in IAsyncResult.</param>
		/// <returns>An IAsyncResult representing an asynchronous operation in execution.</returns>
		public virtual IAsyncResult BeginInvoke(string methodName, object[] parameters, AsyncCallback callback, object state)
		{
			if(trace.IsFineEnabled)
				trace.WriteFine(string.Format("OperationProxy.BeginInvoke({0}(...)), callback={1}, {2}",methodName,callback==null?"null":callback.ToString(),GetOperationInfo()));

			// remember invoked method and parameters
			if(retryCount>0)
			{
				this.methodName=methodName;
				this.parameters=parameters;
			}

			// The lock keeps OperationCallback and TimerCallback from running before asyncResult,
			// innerOperation and timer have been assigned.
			lock(this)
			{
				asyncCallback=callback;
				asyncResult=new OperationAsyncResult(this,state);

				innerOperation=clusterProvider.CreateOperation(operationTypeName,tag,clientID,label,TimeSpan.Zero,priority);

				// invoke operation
				innerOperation.BeginInvoke(methodName,parameters,this);

				if(timeout!=TimeSpan.Zero)
					timer=new Timer(new TimerCallback(TimerCallback),null,timeout,TimeSpan.FromMilliseconds(-1));

				return asyncResult;
			}
		}

		/// <summary>
		/// This method is called when the asynchronous operation is finished or canceled.
		/// </summary>
		/// <param name="operation">The invoked operation.</param>
		[System.Runtime.Remoting.Messaging.OneWay]
		public virtual void OperationCallback(IOperation operation)
		{
			trace.WriteFinest("OperationCallback");

			lock(this)
			{
				trace.WriteFinest("OperationCallback locked");

				// The timeout timer has already completed the operation, so a late result is
				// dropped.
				if(operationFinished)
					return;

				if(trace.IsFineEnabled)
					trace.WriteFine(string.Format("OperationProxy callback. {0}",GetOperationInfo()));

				try
				{
					properties=innerOperation.Properties;

					result=innerOperation.EndInvoke();
					trace.WriteFinest("EndInvoke succeeded.");

				}
				catch(Exception ex)
				{
					trace.WriteFinest("EndInvoke failed. retryCount="+retryCount.ToString(),ex);

					// no more retries?
					if(retryCount-->0)
					{
						// sleep retry delay time before invoking again
						retryDelayTimer=new Timer(new TimerCallback(Retry),null,retryDelayTime,TimeSpan.FromMilliseconds(-1));
						// The method returns without setting operationFinished, so EndInvoke keeps
						// waiting and the pending timeout timer can still fire during the retry.
						return;
					}

					exception=ex;
				}

				// stop timer
				if(timer!=null)
				{
					// The timer is stopped once the result is final; during a retry it keeps
					// running so the client timeout still applies.
					timer.Change(-1,-1);
					timer.Dispose();
				}

				operationFinished=true;
			}

			// signal the sync event
			syncEventOperation.Set();

			// signal the sync event and invoke async callback
			if(asyncCallback!=null)
				asyncCallback(asyncResult);

			// The IAsyncResult handle is signalled only after the user callback returns, so
			// IsCompleted stays false while the callback runs.
			syncEventAsyncResult.Set();
			trace.WriteFinest("Callback finished.");
		}

		/// <summary>
		/// This method is called when the asynchronous operation takes too long (timeout reached).
		/// </summary>
		/// <param name="o"></param>
		void TimerCallback(object o)
		{
			lock(this)
			{
				// Disposing here also covers the case where the timer fires as the operation
				// finishes; the callback path checks for null.
				timer.Dispose();
				timer=null;

				if(operationFinished)
					return;

				// Claims completion before any late result arrives; OperationCallback will then
				// skip EndInvoke.
				operationFinished=true;
			}

			// invoke async callback
			trace.WriteFine(string.Format("OperationProxy timeout. {0}",GetOperationInfo()));

			exception=new OperationProxyTimeoutException(string.Format("Operation proxy timed out. {0}",GetOperationInfo()));
			// signal the sync event
			syncEventOperation.Set();

			// signal the sync event and invoke async callback
			if(asyncCallback!=null)
				asyncCallback(asyncResult);

			syncEventAsyncResult.Set();
		}

		/// <summary>
		/// Callback method of retry delay timer.
		/// </summary>
		/// <param name="o"></param>
		void Retry(object o)
		{
			retryDelayTimer.Dispose();

			lock(this)
			{
				// A timeout that fired during the retry delay has already finished the operation,
				// so no new remote call is made.
				if(operationFinished)
					return;

				// invoke operation again

				if(trace.IsFineEnabled)
					trace.WriteFine(string.Format("Retrying operation. {0}",GetOperationInfo()));

				try
				{
					innerOperation=clusterProvider.CreateOperation(operationTypeName,tag,clientID,label,TimeSpan.Zero,priority);
					innerOperation.BeginInvoke(methodName,parameters,this);
					return;
				}
				catch(Exception ex)
				{
					trace.WriteWarning(ex.Message,ex);
					exception=ex;
					operationFinished=true;
				}
			}

			// signal the sync event
			syncEventOperation.Set();

			// signal the sync event and invoke async callback
			if(asyncCallback!=null)
				asyncCallback(asyncResult);

			syncEventAsyncResult.Set();
		}

		/// <summary>
		/// Retrieves the result of an asynchronous operation.
		/// </summary>
		/// <param name="ar">Specifies the pending asynchronous request that you want to retrieve the result for.</param>
		/// <returns>An object depending on the invoked method.</returns>
		public virtual object EndInvoke(IAsyncResult ar)
		{
			if(trace.IsFineEnabled)
				trace.WriteFine(string.Format("OperationProxy.EndInvoke. {0}",GetOperationInfo()));

			// wait for operation to finish
			syncEventOperation.WaitOne();

			// throw stored exception
			if(exception!=null)
				throw exception;

			return result;
		}

		/// <summary>
		/// Initializes the lifetime service for getting into account by the lease manager.
		/// </summary>
		/// <returns>The new lease object</returns>
		public override object InitializeLifetimeService()
		{
			System.Runtime.Remoting.Lifetime.ILease lease=(System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
			// The proxy sponsors its own lease so the remoting runtime keeps it alive while it
			// waits for the server callback.
			lease.Register(this); 
			return lease;
		}

		/// <summary>
		/// Gets called by the lease manager as sponsor.
		/// </summary>
		/// <param name="lease"></param>
		/// <returns></returns>
		public TimeSpan Renewal(System.Runtime.Remoting.Lifetime.ILease lease)
		{
			// Once the operation has finished it returns zero, so the lease can expire; before
			// that it renews for SponsorshipTimeout each time.
			if(syncEventOperation.WaitOne(1,false))
				return TimeSpan.Zero;

			return lease.SponsorshipTimeout;
		}

		/// <summary>
		/// Cancels the asynchronous operation.
		/// </summary>
		public void Cancel()
		{
			if(trace.IsFineEnabled)
				trace.WriteFine(string.Format("OperationProxy.Cancel. {0}",GetOperationInfo()));

			lock(this)
			{
				try
				{
					// Cancel errors are swallowed so that cancelling an operation that has already
					// ended or become unreachable does not throw.
					innerOperation.Cancel();
				}
				catch {}
			}
		}

		/// <summary>
		/// Gets the current state of the operation.
		/// </summary>
		public OperationState State
		{
			// Once a callback has stored its snapshot, the state comes from it instead of from the
			// remote object.
			get{lock(this) {return properties==null?innerOperation.State:properties.State;}}
		}

		/// <summary>
		/// Gets the current <see cref="OperationProperties"/> of the operation.
		/// </summary>
		public OperationProperties Properties
		{
			get{lock(this) {return properties==null?innerOperation.Properties:properties;}}
		}

		public OperationType OperationType
		{
			get{lock(this) {return innerOperation.OperationType;}}
		}

		public object[] Parameters
		{
			get{return null;}
		}

		string GetOperationInfo()
		{
			return string.Format("Label={0}, OperationType={1}, Priority={2}, Method={3}, ClientID={4}, ClientTimeout={5}, RetryDelayTime={6}, RetryCount={7}, Exception={8}, Result={9}",
				label==null?"null":label,
				operationTypeName==null?"null":operationTypeName,
				priority.ToString(),
				methodName,
				clientID,
				timeout.ToString(),
				retryDelayTime.ToString(),
				retryCount.ToString(),
				exception==null?"null":exception.ToString(),
                result == null ? "null" : trace.IsFinerEnabled ? result.ToString() : "no trace");
		}
	}

	/// <summary>
	/// Provides a base class for <see cref="IAsyncResult"/> implementation.
	/// </summary>
	public class OperationAsyncResult : IAsyncResult
	{
		/// <summary>
		/// Completion is tracked by the proxy's event, so this object has nothing but the state
		/// object.
		/// </summary>
		object state;
		OperationProxy proxy;

		internal OperationAsyncResult(OperationProxy proxy, object state)
		{
			this.proxy=proxy;
			this.state=state;
		}

		#region IAsyncResult Members

		public object AsyncState
		{
			get{return state;}
		}

		public System.Threading.WaitHandle AsyncWaitHandle
		{
			get{return proxy.syncEventAsyncResult;}
		}

		public bool CompletedSynchronously
		{
			get{return false;}
		}

		public bool IsCompleted
		{
			get{return proxy.syncEventAsyncResult.WaitOne(0, false);}
		}
		#endregion

		public OperationProxy Proxy
		{
			get{return proxy;}
		}
	}
}

/*
 * Runs a single operation on a cluster node by calling a method of the node's service object
 * through reflection. OnStart and OnStop register the operation with the providing node.
 * TransitionActivate starts a background worker thread and, when a timeout is set, a background
 * timeout thread. The worker picks the first public method named methodName whose parameters the
 * supplied values convert to, gets the node's object, clears the node's work directory, invokes
 * the method and reports Succeeded with its return value, or Failed with an exception. Cancelling,
 * or the timeout thread, aborts the worker, which then reports a timeout.
 */
using System;
using System.Reflection;
using System.Threading;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// 'Base class' for operations executed by ClusterNodes.
	/// This type represents an operation to be processed by ClusterNodes. It is created by
	///	the LoadManager if an client request an operation from the appropriate operation type.
	/// The life cycle of an operation in the LoadManager:
	/// - created when an client AddOperation() returns,
	/// - enqueued as a pending operation to one of the LoadManagers operation queue,
	/// - dispatched (if an appropriate ClusterNode is free),
	/// - updated with the operation status,
	/// - removed from the LoadManagers operation queue and
	/// - dismissed from the LoadManager.
	/// </summary>
	public class ClusterNodeOperation : Operation
	{
		/// <summary>
		/// Set by WorkerThreadMethod to the matching public method; if it is still null after the
		/// search, the call fails with an OperationException.
		/// </summary>
		protected MethodInfo methodInfo;
		protected Thread workerThread;
		protected Thread timeoutThread;
		protected ClusterNodeBase serviceProvider;
		protected ClusterNodeOperation workingInstance;
		protected bool initRequired = true;

        /// <summary>
        /// Creates a ClusterNodeOperation that is processed by the given ClusterNode.
        /// </summary>
        public ClusterNodeOperation(OperationType operationType, object tag, string clientID, string label, TimeSpan timeout,
            int priority, ClusterNodeBase provider)
            : base(operationType, tag, clientID, label, timeout, priority)
        {
            serviceProvider = provider;
        }

        protected override void OnStart()
        {
            // workingInstance stops this instance from running OnStart a second time before OnStop
            // clears it.
            if (workingInstance != null)
            {
                throw new ClusterNodeException("Creating operation at clusterNode failed, clusterNode can only process one operation at a time");
            }
            workingInstance = this;
            serviceProvider.OperationStart(this);
        }

        protected override void OnStop()
        {
            workingInstance = null;
            serviceProvider.OperationStop(this);
        }

        protected override void TransitionActivate()
        {
            try
            {
                timeoutThread = null;
                // A zero timeout starts no timeout thread, so the worker may run without limit.
                if (timeout != TimeSpan.Zero)
                {
                    timeoutThread = new Thread(new ThreadStart(TimeoutThreadMethod));
                    timeoutThread.Name = "ClusterNode operation timeout thread";
                    timeoutThread.IsBackground = true;
                    timeoutThread.Start();
                }

                workerThread = new Thread(new ThreadStart(WorkerThreadMethod));
                workerThread.Name = "ClusterNode operation worker thread";
                workerThread.IsBackground = true;
                workerThread.Start();
            }
            catch (Exception e)
            {
                trace.WriteError(new Exception(string.Format("{0} Operation name={1} failed.", label, name), e));
                throw;
            }
        }

        protected override void TransitionDeactivate()
        {
            TransitionCancel();
        }

        protected override void TransitionCancel()
        {
            // There is nothing to cancel when the worker was never started or has already ended.
            if (workerThread == null || !workerThread.IsAlive)
            {
                return;
            }
            Failed(new OperationCanceledException("Operation canceled by ClusterNode client (see Operation Properties.ClusterNodeId)", Properties));
            workerThread.Abort();
            // Join blocks until the worker's abort handlers have run.
            workerThread.Join();
        }

        private void WorkerThreadMethod()
        {
            try
            {
                Work();
                // The raw parameters are the default; they are replaced by the converted values
                // once a method matches.
                object[] invokeArgs = parameters;
                try
                {
                    if (serviceProvider == null || serviceProvider.ObjectType == null)
                    {
                        throw new OperationException("ClusterNode operation failed. No assembly loaded or wrong object type.", Properties);
                    }
                    foreach (MethodInfo mi in serviceProvider.ObjectType.GetMethods())
                    {
                        if (mi.Name == methodName && mi.IsPublic)
                        {
                            ParameterInfo[] pis = mi.GetParameters();

                            // Only overloads with the same parameter count are tried, in
                            // GetMethods order, and the first one whose every argument converts
                            // wins. For example, parameters {"3"} against Run(int) convert to {3}.
                            if (pis.Length == parameters.Length)
                            {
                                bool isMatch = true;
                                object[] converted = new object[pis.Length];

                                for (int i = 0; i < pis.Length; i++)
                                {
                                    try
                                    {
                                        // The converted values are what get passed to Invoke.
                                        converted[i] = Convert.ChangeType(parameters[i], pis[i].ParameterType);
                                    }
                                    catch
                                    {
                                        // One failed conversion rejects this overload, but the
                                        // loop still converts the remaining arguments.
                                        isMatch = false;
                                    }
                                }
                                if (isMatch)
                                {
                                    methodInfo = mi;
                                    invokeArgs = converted;
                                    break;
                                }
                            }
                        }
                    }

                    if (methodInfo == null)
                    {
                        throw new OperationException(string.Format("Could not call method '{0}' of service type '{1}' on assembly '{2}', signature does not match any method.", 
                            methodName, serviceProvider.ObjectType.FullName, serviceProvider.Assembly.FullName), Properties);
                    }
                   
                }
                catch (Exception e)
                {
                    // Every exception from the lookup, including the OperationException thrown
                    // above, is wrapped in a new OperationException with the same message.
                    throw new OperationException(string.Format("Could not call method '{0}' of service type '{1}' on assembly '{2}', signature does not match any method.",
                        methodName, serviceProvider.ObjectType.FullName, serviceProvider.Assembly.FullName), Properties, e);
                }

                try
                {
                    IClusterNodeObject obj = serviceProvider.GetObject();
                    // For a ClusterNodeObject, setting OperationType calls Init and stores a clone
                    // when the type Guid differs. A failing Init propagates here and becomes an
                    // OperationException.
                    obj.OperationType = operationType;

                    WorkDir workDir = new WorkDir(serviceProvider.WorkDir);
                    // The node's work directory is emptied before every invocation.
                    workDir.Clear();

                    Succeeded(methodInfo.Invoke(obj, invokeArgs));
                }
                catch (OperationException)
                {
                    // OperationExceptions pass through unchanged instead of being wrapped again.
                    throw;
                }
                catch (Exception e)
                {
                    // Invoke wraps the target's exception in a TargetInvocationException, so the
                    // inner message is used. For example, label "Job1" and inner "Disk full" give
                    // "Job1, Disk full".
                    string msg = e.InnerException != null ? e.InnerException.Message : e.Message;
                    msg = this.Label + ", " + msg;
                    throw new OperationException(msg, Properties, e);
                }

                // On success the timeout thread is stopped so it cannot abort the worker later.
                if (timeoutThread != null)
                {
                    timeoutThread.Abort();
                }
            }
            catch (ThreadAbortException)
            {
                // An abort comes from the timeout thread or from TransitionCancel, and is reported
                // as a timeout in both cases.
                Failed(new OperationTimeoutException(string.Format("{0}, Operation name={1} timeout.", label, name), Properties));
            }
            catch (OperationException ex)
            {
                Failed(ex);
            }
            catch (Exception e)
            {
                // Any other exception is reported as an OperationTimeoutException wrapping it.
                Failed(new OperationTimeoutException(e.Message, Properties, e));
            }

            if (timeoutThread != null && timeoutThread.IsAlive)
            {
                timeoutThread.Abort();
            }
        }

        private void TimeoutThreadMethod()
        {
            // Sleeps for the whole timeout. If the worker has not aborted this thread first, it
            // logs a warning, aborts the worker and waits for it to finish.
            Thread.Sleep(timeout);
            trace.WriteWarning(string.Format("{0}, Operation name={1} timeout of " + timeout.TotalSeconds.ToString() +" sec occured.", label, name));
            workerThread.Abort();
            workerThread.Join();
        }


    }
}

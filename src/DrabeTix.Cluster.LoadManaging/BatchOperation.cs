/*
 * Runs a group of child operations as a single operation. On activation, a worker thread starts
 * every child asynchronously and counts their completion callbacks. It waits until all children
 * have reported, then succeeds with true only if every child started and none failed. An optional
 * timeout thread aborts the worker when the timeout elapses, and cancelling the batch cancels its
 * children and aborts the worker.
 */
using System;
using System.Threading;
using DrabeTix.Cluster;
using DrabeTix.Diagnostics.Tracing;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting;
using DrabeTix.Collections;

namespace DrabeTix.Cluster
{
	public class BatchOperation : Operation,
        IBatchOperation
	{
		private Thread workerThread;
		private Thread timeoutThread;

        private OperationCollection operations =
            new OperationCollection();

        /// <summary>
        /// Completion count and signal shared with BatchCallbackHelper; the event is set once the
        /// count reaches the number of children.
        /// </summary>
        internal int countOperationsReady;
        internal ManualResetEvent syncEvent =
            new ManualResetEvent(false);

		public BatchOperation (object tag, string clientID, string label, 
			TimeSpan timeout, int priority) :
			base (null, tag, clientID, label, timeout, priority)
		{
			// A batch has no operation type, and its result stays false until the worker sets it.
			methodName = "Run";
			clusterNodeID = "Batch";

			this.result = false;
		}

		public void Add (IOperation operation)
		{
			operations.Add (operation);
		}

		public OperationCollection Operations
		{
			get 
			{
				return operations;
			}
		}

		protected override void TransitionActivate ()
		{
			try 
			{
				timeoutThread = null;

				// A zero timeout starts no timeout thread, so the batch waits as long as its
				// children take.
				if (timeout != TimeSpan.Zero)
				{
					timeoutThread = new Thread (new ThreadStart (
						TimeoutThreadMethod));

					timeoutThread.Name = 
						"ClusterNode operation timeout thread";
					timeoutThread.IsBackground = true;
					timeoutThread.Start ();
				}

				workerThread = new Thread (new ThreadStart (
					WorkerThreadMethod));

				workerThread.Name = 
					"ClusterNode operation worker thread";
				workerThread.IsBackground = true;
				workerThread.Start ();
			}
			catch (Exception exception)
			{
				trace.WriteError (new Exception (
					string.Format (
					"Batch operation name={0} failed.", 
					name), exception));

				throw;
			}
		}

		protected override void TransitionDeactivate ()
		{
			TransitionCancel ();
		}

		/// <summary>
		/// Does nothing once the worker has ended. Otherwise it cancels the children last to first,
		/// marks the batch failed, then aborts the worker and waits for it to stop.
		/// </summary>
		protected override void TransitionCancel ()
		{
			if (workerThread == null || !workerThread.IsAlive)
			{
				return;
			}

            for (int i = operations.Count - 1; i >= 0; i--)
            {
                operations[i].Cancel();
            }

			Failed (new OperationCanceledException (
				"Batch operation canceled by client.", 
				Properties));

			workerThread.Abort (); 
			workerThread.Join();
		}

        private class BatchCallbackHelper
                : MarshalByRefObject, IOperationCallback
        {
            private BatchOperation batchOperation;

            public BatchCallbackHelper(BatchOperation batchOperation)
            {
                this.batchOperation = batchOperation;
            }

            /// <summary>
            /// OneWay means a child's caller does not wait for this call to return. The lock
            /// serializes counts that arrive from several children at once.
            /// </summary>
            [OneWay()]
            public void OperationCallback(IOperation operation)
            {
                lock (batchOperation)
                {
                    batchOperation.countOperationsReady++;

                    if (batchOperation.countOperationsReady >=
                        batchOperation.Operations.Count)
                    {
                        batchOperation.syncEvent.Set();
                    }
                }
            }

            public override object InitializeLifetimeService()
            {
                // Registers the batch as a sponsor of this helper's lease, so the helper's remote
                // lifetime is renewed through the batch while children may still call back.
                ILease lease = (ILease)base.InitializeLifetimeService();
                lease.Register(batchOperation);
                return lease;
            }
        }

		private void WorkerThreadMethod ()
		{
			try 
			{
				Work ();

				bool startFailed = false;

				foreach (Operation batchedOperation in operations)
				{
                    try
                    {
                        batchedOperation.BeginInvoke(
                            batchedOperation.MethodName,
                            batchedOperation.Parameters,
                            new BatchCallbackHelper(this));
                    }
                    catch (Exception startException)
                    {
                        trace.WriteError (new Exception (
                            string.Format (
                            "Batch operation name={0} could not start a child operation.",
                            name), startException));

                        startFailed = true;

                        // No callback will arrive for this child, so it is counted as ready here.
                        new BatchCallbackHelper(this).OperationCallback(batchedOperation);
                    }
				}

                // With no children no callback ever arrives, so the event is set here to keep the
                // wait below from blocking forever.
                if (operations.Count == 0)
                {
                    syncEvent.Set();
                }

                syncEvent.WaitOne();

				// For example, three children of which one failed to start give false even if the
				// other two succeed.
				result = !startFailed;
				foreach (Operation batchedOperation in operations)
				{
					if (batchedOperation.HasFailed)
					{
						result = false;
					}
				}

				Succeeded (result);
			}
			catch (ThreadAbortException)
			{
				// An abort, such as the one from the timeout thread, is reported as a timeout
				// failure.
				Failed (
					new OperationTimeoutException (
						string.Format (
						"Batch operation name={0} timeout.", 
						name),
						Properties));
			}
			catch (OperationException exception)
			{
				Failed (exception);
			}
			catch(Exception e)
			{
				Failed(
					new OperationTimeoutException(
						e.Message, 
						Properties,
						e));
			}

			// Reached only when the worker was not aborted, because a caught ThreadAbortException
			// is rethrown at the end of its catch block; this stops a timeout thread that is still
			// sleeping.
			if (timeoutThread != null && timeoutThread.IsAlive)
			{
				timeoutThread.Abort ();
			}
		}

		/// <summary>
		/// Sleeps for the whole timeout, then aborts the worker and waits for it to end.
		/// </summary>
		private void TimeoutThreadMethod ()
		{
			Thread.Sleep (timeout);
			
			trace.WriteFine (
				string.Format ("Batch operation name={0} timeout.", name));
			
			workerThread .Abort();
			workerThread.Join();
		}
	}
}

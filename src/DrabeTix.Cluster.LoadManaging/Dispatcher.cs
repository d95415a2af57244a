using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;

using DrabeTix.Diagnostics.Tracing;
using StringCollection = System.Collections.Specialized.StringCollection;
using System.Text.RegularExpressions;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// Manages operations. All operations to be processed by the LoadManager will be processed by the
	/// dispatcher. Multithreadsafe.
	/// </summary>
	public class Dispatcher : MarshalByRefObject, IDispatcher
	{
		private static ITrace trace = TraceManager.GetTracer(typeof (Dispatcher));
		private bool stopped = false;
		private bool dispatchQueued = false;

		private long count;

		/// <summary>
		/// Counts the number of dispatches (for unit tests).
		/// </summary>
		internal long Count
		{
			get { return Interlocked.Read(ref count); }
		}

		/// <summary>
		/// Pending operations our LoadManager has to process.
		/// </summary>
		private SortedOperationCollection pendingOperations = new SortedOperationCollection(new OperationPriorityComparer());

		/// <summary>
		/// Operations our LoadManager already has dispatched to ClusterNodes.
		/// </summary>
		private OperationCollection workingOperations = new OperationCollection();

		/// <summary>
		/// This list contains every operation type that is currently suspended.
		/// </summary>
		private StringCollection suspendedOperationTypes = new StringCollection();

		/// <summary>
		/// Creates a Dispatcher. Used by the LoadManager Application.
		/// </summary>
		internal Dispatcher()
		{
			trace.WriteFine("Starting Dispatcher.");

			// dispatching need performance
			Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.AboveNormal;
			Dispatch();
		}

		/// <summary>
		/// Dispatch a pending operation to a free ClusterNode that can handle the operation.
		/// </summary>
		internal void Dispatch()
		{
			trace.WriteFinest("Dispatcher: Dispatch.");
			lock (this)
			{
				// Calls that come in while a dispatch is queued merge into one pass on the
				// application's UI thread.
				if (!dispatchQueued)
				{
					dispatchQueued = true;
					Application.TheApplication.BeginInvoke (new DispatchSynchronizedDelegate (DispatchSynchronized), null);
				}
			}
		}

		private IndentString traceMessage = new IndentString();
		

		private void DispatchSynchronized()
		{
			// Notification about number of dispatches
			Interlocked.Increment(ref count);

			DateTime beginDispatch = DateTime.Now;
			lock (this)
			{
				// The flag is cleared before the work starts, so a Dispatch call during this pass
				// queues another pass and the change is not lost.
				dispatchQueued = false;
			}
			try
			{
				if (stopped)
				{
					return;
				}
			
				traceMessage = new IndentString();
				traceMessage.Write("Dispatcher.Begin");
				traceMessage.Indent();


				if (trace.IsFinestEnabled)
				{
					TraceQueues("Operations");
				}

				
				List<IClusterNode>	                    freeClusterNodes = new List<IClusterNode>();
                List<string>                            exclusiveOperationTypes = new List<string>();

				foreach(ClusterNodeController clusterNode in Application.TheApplication.ClusterNodes.ToArray())
				{
                    foreach (string operationType in clusterNode.Settings.ExclusiveOperationTypes)
                    {
                        exclusiveOperationTypes.Add(operationType);
                    }

					ClusterNodeState state = clusterNode.State;
					// Blocked nodes are examined, but only Ready ones are counted as free.
					if (state == ClusterNodeState.Ready || state == ClusterNodeState.Blocked)
					{
						if (clusterNode.State == ClusterNodeState.Ready)
						{
							freeClusterNodes.Add(clusterNode);
						}
					}
				}
                
                if (trace.IsFinestEnabled)
                    TraceClusterNodes("ClusterNodes in state Ready: ", freeClusterNodes);

                IOperation[] pendingOps = pendingOperations.ToArray();
                // The queue is sorted by priority, so the window is measured from the invoke time
                // of its first item.
                DateTime firstInvokeTime = (pendingOps.Length > 0) ? ((Operation)pendingOps[0]).InvokeTime : DateTime.Now;

                foreach (Operation operation in pendingOps)
                {
                    // First pass: only operations within DispatchOptimizationTimeWindow of the
                    // first one, and only on nodes already loaded with their type or empty, to
                    // avoid reloading nodes. Example: with a 10 s window and a first operation
                    // invoked at 12:00:00, one invoked at 12:00:08 is tried and one at 12:00:15 is
                    // not.
                    if (operation.InvokeTime < firstInvokeTime + ClusterNodeDictionary.DispatchOptimizationTimeWindow)
                    {
                        TryEnterClusterNode(ref freeClusterNodes, operation, exclusiveOperationTypes, false);
                    }
                }

				// Second pass, over the queue left after the first: any matching free node, even
				// one that has to load a different operation type.
				foreach (Operation operation in pendingOperations.ToArray())
				{
					TryEnterClusterNode(ref freeClusterNodes, operation, exclusiveOperationTypes, true);
				}

				if (trace.IsFinestEnabled)
					TraceQueues("Dispatcher.End");
				if (trace.IsFinestEnabled)
				{
					trace.WriteFinest(traceMessage.Value);
				}

			}
			catch (Exception ex)
			{
				trace.WriteError(new Exception("Dispatching operations failed.\r\n", ex));
			}

			if (trace.IsFinerEnabled)
			{
				trace.WriteFiner(string.Format("Dispatch cost (all): {0}", DateTime.Now - beginDispatch));
			}
		}

        private bool TryEnterClusterNode(ref List<IClusterNode> freeClusterNodes, Operation operation, List<string> exclusiveOperationTypes, bool reload)
        {
            string operationType = operation.OperationType.Name;
			lock (suspendedOperationTypes) 
			{
				// Suspended types stay queued without being dispatched until Resume.
				if (suspendedOperationTypes.Contains(operationType))
				{
					return false;
				}
			}

            bool isExclusive = IsExclusiveOperationType(exclusiveOperationTypes, operationType);
            List<IClusterNode> suitableClusterNodes = new List<IClusterNode>();
			
            foreach(ClusterNodeController clusterNode in freeClusterNodes)
            {
                if (operation.OperationType != null &&
                    operation.OperationType.ServiceType == clusterNode.Settings.ServiceType)
                {
                    // An exclusive type only goes to nodes that list it in ExcludeOperationTypes;
                    // a non-exclusive type only goes to nodes with an empty exclude list.
                    if (!isExclusive || IsExclusiveOperationType(clusterNode.Settings.ExcludeOperationTypes, operationType))
                    {
                        if (isExclusive || (clusterNode.Settings.ExcludeOperationTypes.Length == 0))
                        {
                            // Without reload, only nodes with no loaded type or the same type
                            // qualify.
                            if (reload || string.IsNullOrEmpty(clusterNode.OperationTypeName) || (clusterNode.OperationTypeName == operationType))
                            {
                                suitableClusterNodes.Add(clusterNode);
                            }
                        }
                    }
                }
            }

            if (trace.IsFinestEnabled)
				TraceClusterNodes("TryEnterClusterNode(" + (operation.OperationType != null ? operation.OperationType.Name : string.Empty) + ") clusterNodes that has the serviceType:",
                    suitableClusterNodes);

            suitableClusterNodes.Sort(new ClusterNodeDispatchComparer(this, operation));
            if (trace.IsFinestEnabled)
                TraceClusterNodes("ClusterNodes sorted list:", suitableClusterNodes);

            int clusterNodePos = 0;
            while (clusterNodePos < suitableClusterNodes.Count)
            {
				ClusterNodeController clusterNode = (ClusterNodeController) suitableClusterNodes[clusterNodePos];
                try
                {
                    // The chosen node comes off the free list, so no other operation in this pass
                    // is given it.
                    if (EnterClusterNode(clusterNode, operation, freeClusterNodes))
                    {
                        freeClusterNodes.Remove(clusterNode);
						if (trace.IsFinestEnabled)
						{
							traceMessage.Write("Entered ClusterNode " + clusterNode.Settings.Name + " with operation " + operation.Name + "\r\n");
						}
                        return true;
                    }
                    else
                    {
                        clusterNodePos++;
                    }
                }
                catch
                {
                    // Enter did not work, remove failed ClusterNode and try the next one.
                    freeClusterNodes.Remove(clusterNode);
                    clusterNodePos++;
                }
            }
            return false;
        }

	    /// <summary>
	    /// allows to enter an operation in a cluster node
	    /// </summary>
	    /// <param name="clusterNodeController"></param>
	    /// <param name="operation"></param>
	    /// <param name="freeClusterNodes"></param>
	    /// <returns></returns>
        public bool EnterClusterNode(ClusterNodeController clusterNodeController, Operation operation, List<IClusterNode> freeClusterNodes)
        {
            try
            {
                // The node ID is set before starting, so the inner operation and the controller
                // can see it; it is cleared again on failure.
                lock (pendingOperations.SyncRoot)
                {
                    if (!pendingOperations.Contains(operation))
                    {
                        return false;
                    }
                    operation.ClusterNodeID = clusterNodeController.Settings.Name;
                    ((QueuedOperation)operation).StartInnerOperation(clusterNodeController);
                    clusterNodeController.OperationStarted(operation);
                    workingOperations.Add(operation);
                    // The operation moves from pending to working only after both start calls have
                    // succeeded.
                    pendingOperations.Remove(operation);
                    return true;
                }
            }
            catch (Exception ex)
            {
                operation.ClusterNodeID = string.Empty;
                trace.WriteWarning("Enter ClusterNode " + clusterNodeController.Settings.Name + " failed. " + ex.Message, ex);
                throw;
            }
        }

		/// <summary>
		/// Appends an operation to the pending operation queue for further processing.
		/// </summary>
		internal void EnqueueOperation(Operation operation)
		{
			pendingOperations.Add(operation);
			if (trace.IsFinestEnabled)
			{
				trace.WriteFinest(string.Format("Dispatcher.EnqueueOperation:\r\n{0}", operation.Properties));
			}
			Dispatch();
		}

		/// <summary>
		/// Removes an operation from the LoadManager queues.
		/// </summary>
		internal void DequeueOperation(Operation operation)
		{
			// The queues are only changed on the UI thread, posted without waiting for it.
			if (Application.TheApplication.InvokeRequired)
			{
				Application.TheApplication.BeginInvoke(new DequeueOperationDelegate(DequeueOperation), new object[] { operation });
				return;
			}
			pendingOperations.Remove(operation);
			workingOperations.Remove(operation);
			if (trace.IsFinestEnabled)
			{
				trace.WriteFinest(string.Format("Dispatcher.DequeueOperation:\r\n{0}", operation.Properties));
			}
		}

	
		/// <summary>
		/// Suspends the dispatching of given operation types.
		/// </summary>
		/// <param name="operationTypeNames">Operation type names passed as string array.</param>
		public void Suspend(string[] operationTypeNames)
		{
			if (Application.TheApplication.InvokeRequired)
			{
				// Invoke, not BeginInvoke: the caller blocks until every working operation of the
				// named types has finished.
				Application.TheApplication.Invoke(new SuspendDelegate(Suspend), new object [] { operationTypeNames });
				return;
			}

			string tracemessage = string.Empty;
			if (operationTypeNames != null)
			{
				foreach (string s in operationTypeNames)
				{
					tracemessage = tracemessage + s + " ";
				}
			}

			trace.WriteFine(string.Format("Operation types {0} suspending.", tracemessage));

			if (operationTypeNames == null)
			{
				return;
			}

			lock (suspendedOperationTypes)
			{
				foreach (string operationTypeName in operationTypeNames)
				{
					if (!suspendedOperationTypes.Contains(operationTypeName))
					{
						suspendedOperationTypes.Add(operationTypeName);
					}
				}
			}
			foreach (string operationTypeName in operationTypeNames)	
			{
				// Polls every 5 seconds while this runs on the UI thread; DoEvents runs the
				// DequeueOperation and dispatch passes posted to that thread between polls.
				while (true)
				{
					bool cont = false;
					foreach(Operation operation in workingOperations.ToArray())
					{
						if (operation.OperationType.Name == operationTypeName)
						{
							cont = true;
							break;
						}
					}
					if (!cont)
					{
						break;
					}
					Thread.Sleep(TimeSpan.FromSeconds(5));
					System.Windows.Forms.Application.DoEvents();
				}
			}
			trace.WriteFine(string.Format("Operation types {0} suspended.", tracemessage));
		}

		/// <summary>
		/// Resumes the dispatching of given operation types.
		/// </summary>
		/// <param name="operationTypeNames">Operation type names passed as String array.</param>
		public void Resume(string[] operationTypeNames)
		{
			if (Application.TheApplication.InvokeRequired)
			{
				Application.TheApplication.Invoke(new SuspendDelegate(Resume), new object [] { operationTypeNames });
				return;
			}

			lock (suspendedOperationTypes)
			{
				// Null resumes every suspended type.
				if (operationTypeNames == null)
				{
					suspendedOperationTypes.Clear();
				}
				else 
				{
					foreach (string operationType in operationTypeNames)
					{
						suspendedOperationTypes.Remove(operationType);
					}
				}
			}
			Dispatch();
			if (operationTypeNames == null)
			{
				trace.WriteFine("All operation types resumed.");
			}
			else
			{
				string tracemessage = string.Empty;
				foreach (string s in operationTypeNames)
				{
					tracemessage = tracemessage + s + " ";
				}
				trace.WriteFine(string.Format("Operation types {0} resumed.", tracemessage));
			}
		}

		/// <summary>
		/// Resets all clusterNodes (used for config-changes)
		/// </summary>
		/// <param name="operationTypeNames"></param>
		public void Reset(string[] operationTypeNames)
		{
			if (Application.TheApplication.InvokeRequired)
			{
				Application.TheApplication.BeginInvoke(new SuspendDelegate(Reset), new object [] { operationTypeNames });
				return;
			}
			// Only null resets anything: every node is given its current settings again; a list of
			// names does nothing.
			if (operationTypeNames == null)
			{
				foreach(ClusterNodeController clusterNode in Application.TheApplication.ClusterNodes.ToArray())
				{
                    clusterNode.ChangeSettings(clusterNode.Settings);
				}
			}
		}

		/// <summary>
		/// Enables the dispatching, is called from the Application.
		/// </summary>
		public void Continue()
		{
			stopped = false;
			Dispatch();
		}

		/// <summary>
		/// Stops the dispatching, is called from the Application.
		/// </summary>
		public void Stop()
		{
			stopped = true;
		}

		/// <summary>
		/// Cancelling resets the whole node running the operation.
		/// </summary>
		internal void CancelOperation(Operation operation)
		{
			((ClusterNodeController)Application.TheApplication.ClusterNodes[operation.ClusterNodeID]).Reset();
		}

		#region IDispatcher Members
		/// <summary>
		/// Requests a QueuedOperation to be performed from the LoadManager.
		/// The LoadManager accepts an operation request only if a pending operation can be processed at
		/// the clusterNode (based on the operation type).
		/// </summary>
		/// <param name="clusterNode">a ClusterNodeController object that identifies the ClusterNodeController that would like to receive an pending operation (based on the ClusterNodeControllers operation type).</param>
		/// <returns>OperationProperties object if an operation is accepted, null else.</returns>
		public OperationProperties RequestOperation(IClusterNode clusterNode)
		{
			lock (pendingOperations.SyncRoot)
			{
				// Takes the first pending operation of the node's service type, in queue order,
				// without the suspension or exclusivity checks used by Dispatch.
				for (int pos = 0; pos < pendingOperations.Count; pos++)
				{
					Operation operation = (Operation) pendingOperations[pos];
					if (operation.OperationType.ServiceType == clusterNode.Settings.ServiceType)
					{
						pendingOperations.RemoveAt(pos--);
						workingOperations.Add(operation);
						operation.Work();
						return (operation.Properties);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns a processed operation (successfully or not) to the LoadManager.
		/// </summary>
		/// <param name="clusterNode">identifies the ClusterNode.</param>
		/// <param name="operationProperties">OperationProperties of the processed operation.</param>
		/// <param name="suspend">specifies if the operation should be suspended (reserved for future use).</param>
		public void ReturnOperation(IClusterNode clusterNode, OperationProperties operationProperties, bool suspend)
		{
			Operation operation = null;
			lock(workingOperations.SyncRoot)
			{
				for (int pos = 0; pos < workingOperations.Count; pos++)
				{
					// Operations are matched by Name, so names must be unique among working
					// operations.
					if (((Operation)workingOperations[pos]).Name == operationProperties.Name)
					{
						operation = (Operation) workingOperations[pos];
						workingOperations.RemoveAt(pos--);
						break;
					}
				}
			}
			if (operation == null)
			{
				throw new Exception ("Returning operation failed. Operation not found.");
			}
			if (operationProperties.HasFailed)
			{
				operation.Failed(new OperationResultException(operationProperties.ErrorText, operationProperties));
			}
			else
			{
				if (!suspend)
				{
					operation.Succeeded(operationProperties.Result);
				}
				else
				{
					// With suspend set, the operation goes back to pending and a new pass is
					// queued.
					operation.Suspend();
					pendingOperations.Add(operation);
					Dispatch();
				}
			}
		}
		#endregion

		internal void CheckClusterNodeOperation(ClusterNodeController clusterNode, string operationName)
		{
			OperationCollection orphanedOperations = new OperationCollection();
			lock (workingOperations.SyncRoot)
			{
				foreach (QueuedOperation operation in workingOperations)
				{
					if (operation.ClusterNodeID == clusterNode.Name)
					{
						// An operation counts as orphaned if the node now runs a different inner
						// operation, or is Offline or Off.
						if (operation.innerOperationName != operationName || clusterNode.State == ClusterNodeState.Offline ||
							clusterNode.State == ClusterNodeState.Off) 
						{
							orphanedOperations.Add(operation);
						}
					}
				}
			}

			foreach (QueuedOperation operation in orphanedOperations)
			{
				// An orphan gets one minute of grace; it fails on the first check after that, not
				// on the first sighting.
				if (operation.checkFailedTime == DateTime.MinValue)
				{
					operation.checkFailedTime = DateTime.Now + TimeSpan.FromMinutes(1);
				}
				else if (operation.checkFailedTime < DateTime.Now)
				{
					operation.isOrphaned = true;
					operation.Failed(new OperationException(string.Format("Operation orphaned, ClusterNode {0} crashed or had been reset or was offline..", clusterNode.Name), operation.Properties));
					this.DequeueOperation(operation);
				}
			}
		}

		private bool IsExclusiveOperationType(IList list, string operationType)
		{
			lock (this)
			{
				foreach (string exclusiveOpType in list)
				{
					if (exclusiveOpType == operationType)
					{
						return true;
					}
					else
					{
						try
						{
							// Each entry is first compared as a literal name, then as an
							// unanchored regular expression, so "Pdf" also matches "PdfToText"; an
							// invalid pattern is logged and skipped.
							if (Regex.IsMatch(operationType, exclusiveOpType))
							{
								return true;
							}
						}
						catch(Exception e)
						{
							trace.WriteWarning(string.Format("Comparing exclusive operation types of ClusterNode failed, invalide regular expression \"{0}\"", exclusiveOpType), e);
						}
					}
				}
				return false;
			}
		}


		// delegates for async cross domain invokes
		private delegate void DequeueOperationDelegate(Operation operation);
		private delegate void DispatchSynchronizedDelegate();
		private delegate void SuspendDelegate(string[] operationTypeNames);

		#region trace helper functions

		public void SuspendOperation(Operation operation)
		{
		}

		private void TraceQueues(string title)
		{
			this.traceMessage.Write(title);
			this.traceMessage.Indent();

			this.traceMessage.Write("Pending operations: " + pendingOperations.Count +"\r\n");
			this.traceMessage.Indent();
			foreach (Operation operation in pendingOperations.ToArray())
			{
				this.traceMessage.Write(operation.Properties.ToString());
			}
			this.traceMessage.Unindent();

			this.traceMessage.Write("\r\nWorking operations: " + workingOperations.Count +"\r\n");
			this.traceMessage.Indent();
			foreach (Operation operation in workingOperations.ToArray())
			{
				this.traceMessage.Write(operation.Properties.ToString());
			}
			this.traceMessage.Unindent();

			this.traceMessage.Unindent();
		}


		private void TraceClusterNodes(string title, List<IClusterNode> clusterNodes)
		{
			this.traceMessage.Write(string.Format("{0} {1}", title, clusterNodes.Count));
			this.traceMessage.Indent();

			foreach(ClusterNodeController ClusterNodeController in clusterNodes.ToArray())
			{
				this.traceMessage.Write(ClusterNodeController.Properties.ToString());
			}

			this.traceMessage.Unindent();
		}
		#endregion
		
		public override object InitializeLifetimeService()
		{
			return null;
		}

	}
}

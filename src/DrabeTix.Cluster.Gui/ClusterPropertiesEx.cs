/*
 * Derives summary statistics for a cluster view after each refresh. It produces node counts by
 * state, an occupancy split into idle, recognition and export buckets, summed batch success and
 * failure counters, a load percentage and operation queue counts. Refresh runs the base refresh
 * first and then rebuilds every figure from the node and operation lists. It then raises
 * StateChanged so that listeners read the new values through the read-only properties.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.Cluster
{
    public class ClusterPropertiesEx : ClusterProperties
    {
        private int processingClusterNodes;
        private int readyClusterNodes;
        private int totalClusterNodes;
        private int totalNotSuspendedClusterNodes;
        private int queueSize;
        private int pendingOperations;
        private int workingOperations;

        private int occ_idle;
        private int occ_recognition;
        private int occ_export;

        /// <summary>
        /// Unsigned sums of every node's succeeded and failed operation counts, reset to zero on
        /// each Refresh rather than carried over between refreshes.
        /// </summary>
        private uint occ_batches_succeeded;
        private uint occ_batches_failed;

        private double loadPercent;

        public ClusterPropertiesEx(IApplication loadManager)
            : base(loadManager)
        {
        }

        public override void Refresh(bool merge, bool failOnError)
        {
            // The counts below read the node and operation lists as they stand after the base
            // refresh, so this call must come first.
            base.Refresh(merge, failOnError);

            // This total includes suspended nodes, unlike the not-suspended count used for the
            // load.
            totalClusterNodes = this.ClusterNodes.List.Count;
            totalNotSuspendedClusterNodes = 0;
            processingClusterNodes = 0;
            readyClusterNodes = 0;

            occ_idle = 0;
            occ_recognition = 0;
            occ_export = 0;


            occ_batches_succeeded = 0;
            occ_batches_failed = 0;

            for (int i = 0; i < this.ClusterNodes.List.Count; ++i)
            {
                ClusterNodeProperties node = this.ClusterNodes.List[i];

                    occ_batches_succeeded += node.SucceededOperations;
                    occ_batches_failed += node.FailedOperations;

                if (node.State != ClusterNodeState.Suspended)
                {
                    totalNotSuspendedClusterNodes++;
                }

                if (node.State == ClusterNodeState.Processing)
                {
                    processingClusterNodes++;

                    // Only processing nodes are split by the suffix of their operation type name:
                    // for example "Doc_Feedback" counts as export, "Doc_Extraction" as
                    // recognition, and any other suffix falls into idle.
                    if (node.OperationTypeName.EndsWith("_Recognition") || node.OperationTypeName.EndsWith("_Extraction"))
                        occ_recognition++;
                    else if (node.OperationTypeName.EndsWith("_Export") || node.OperationTypeName.EndsWith("_Feedback"))
                        occ_export++;
                    else
                        occ_idle++;
                }
            }

            // This pass adds ready and offline nodes to the idle bucket. Suspended
            // nodes fall into no occupancy bucket, so the three buckets can sum to less than the
            // node total.
            for (int i = 0; i < this.ClusterNodes.List.Count; ++i)
            {
                ClusterNodeProperties node = this.ClusterNodes.List[i];

                if (node.State == ClusterNodeState.Ready)
                {
                    occ_idle++;
                    readyClusterNodes++;
                }
                if (node.State == ClusterNodeState.Offline)
                {
                    occ_idle++;
                }
            }

            // The load divides by non-suspended nodes. For example, 10 nodes with 2 suspended and
            // 3 processing give 3 / 8 * 100 = 37.5. With no nodes, or all of them suspended, the
            // load is 0 and no division by zero occurs.
            loadPercent = totalClusterNodes > 0 && TotalNotSuspendedClusterNodeCount > 0 ? (double)processingClusterNodes / (double)TotalNotSuspendedClusterNodeCount * 100 : 0;
            // A value outside 0 to 100 is reset to 0, not clamped to the nearer bound.
            if (loadPercent < 0 || loadPercent > 100)
                loadPercent = 0;


            // The queue size counts operations in every state, so pending plus working can be less
            // than it.
            queueSize = this.Operations.List.Count;
            pendingOperations = 0;
            workingOperations = 0;
            
            for (int i = 0; i < this.Operations.List.Count; ++i)
            {
                OperationProperties op = this.Operations.List[i];

                if (op.State == OperationState.Pending)
                {
                    pendingOperations++;
                }

                if (op.State == OperationState.Processing)
                {
                    workingOperations++;
                }
            }

            
            // Raised only after every field is rebuilt, so handlers see one consistent snapshot.
            OnStateChanged();
        }

        public event EventHandler StateChanged;

        private void OnStateChanged()
        {
            if (StateChanged != null)
            {
                StateChanged(this, new EventArgs());
            }
        }

        public int ProcessingModulesCount
        {
            get { return processingClusterNodes; }
        }

        public int TotalNotSuspendedClusterNodeCount
        {
            get { return totalNotSuspendedClusterNodes; }
        }

        public int TotalModulesCount
        {
            get { return this.totalClusterNodes; }
        }

        public int ReadyModulesCount
        {
            get { return readyClusterNodes; }
        }

        public double Load
        {
            get { return loadPercent; }
            // A value set here lasts only until the next Refresh recomputes the load.
            set { loadPercent = value; }
        }

        public int PendingOperations
        {
            get { return pendingOperations; }
        }

        public int WorkingOperations
        {
            get { return workingOperations; }
        }

        public int QueueSize
        {
            get { return queueSize; }
        }

        public int OccIdle
        {
            get { return occ_idle; }
        }

        public int OccRecognition
        {
            get { return occ_recognition; }
        }

        public int OccExport
        {
            get { return occ_export; }
        }

        public uint OccBatchesSucceeded
        {
            get { return occ_batches_succeeded; }
        }

        public uint OccBatchesFailed
        {
            get { return occ_batches_failed; }
        }
    }
}

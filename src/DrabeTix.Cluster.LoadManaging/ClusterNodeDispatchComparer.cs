/*
 * Orders the candidate cluster nodes for one operation, best first. A node whose OperationTypeName
 * already equals the operation's type name comes first, then a node with an empty type name, then
 * nodes by descending Settings.Priority; equal priority compares as 0.
 */
using System.Collections.Generic;

namespace DrabeTix.Cluster
{
    /// <summary>
    /// ClusterNode comparer for <see cref="DrabeTix.Cluster.Dispatcher"/>
    /// </summary>
    public class ClusterNodeDispatchComparer : IComparer<IClusterNode>
    {
        private IOperation operation;
        private Dispatcher dispatcher;
        public ClusterNodeDispatchComparer(Dispatcher dispatcher, IOperation operation)
        {
            this.dispatcher = dispatcher;
            this.operation = operation;
        }

        /// <summary>
        /// Compare ClusterNodes 
        /// </summary>
        public int Compare(IClusterNode x, IClusterNode y)
        {
            // Both arguments must be ClusterNodeController instances, or the cast throws.
            ClusterNodeController clusterNodeX = (ClusterNodeController) x;
            ClusterNodeController clusterNodeY = (ClusterNodeController) y;

            string operationTypeX = clusterNodeX.OperationTypeName;
            string operationTypeY = clusterNodeY.OperationTypeName;

            // Type preference applies only when the names differ. For operation type "A", X="A"
            // and Y="" gives -1, X="" and Y="B" gives -1, while X="B" and Y="C" falls through to
            // priority.
            if (operationTypeX != operationTypeY)
            {
                if (operationTypeX == this.operation.OperationType.Name)
                {
                    return -1;
                }
                else if (operationTypeY == this.operation.OperationType.Name)
                {
                    return 1;
                }
                else if (operationTypeX == string.Empty)
                {
                    return -1;
                }
                else if (operationTypeY == string.Empty)
                {
                    return 1;
                }
            }

            int priorityX = clusterNodeX.Settings.Priority;
            int priorityY = clusterNodeY.Settings.Priority;

            if (priorityX != priorityY)
            {
                // Higher priority sorts earlier: 5 against 2 returns -1.
                if (priorityX > priorityY)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
            return 0;
        }

    }
}

/*
 * Recursively walks the subnodes returned for a node and appends each one flagged as favorite to a
 * shared classification list.
 */
using System.Collections.Generic;
using Alravia.REST;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    internal partial class RestSessionImpl : ILapiSession, IRMSession
    {
        private List<RMClassInfo> GetNodeRMFavorites(long nodeID, List<RMClassInfo> arrClassificationItems)
        {
            ILapiObjectInfo[] arrNodeSubnodes = GetAllNodeSubnodes(nodeID, string.Empty);
            foreach (ILapiObjectInfo sdNode in arrNodeSubnodes)
            {
                long iNodeID = sdNode.nodeId;
                if (sdNode.favorite)
                {
                    arrClassificationItems.Add(new RMClassInfo(sdNode.nodeId, sdNode.name, sdNode.selectable));
                }

                // Every subnode is descended into, favorite or not, and the same list is passed
                // down and returned, so a favorite is added before any favorites beneath it.
                arrClassificationItems = GetNodeRMFavorites(iNodeID, arrClassificationItems);
            }


            return arrClassificationItems;
        }
    }
}

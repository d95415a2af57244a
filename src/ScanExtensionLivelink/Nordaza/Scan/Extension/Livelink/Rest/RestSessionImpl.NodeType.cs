/*
 * Queries the session's REST client for a node's additional info and maps four flags onto an
 * arbitrary-node object type, returning Unknown when the node cannot be classified.
 */
using System;
using Alravia.REST;
using System.Diagnostics;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    partial class RestSessionImpl : ILapiSession , IRMSession
    {
        public EObjectType GetArbitraryNodeType(long _nodeid)
        {
            EObjectType nodetype = EObjectType.Unknown;
            // Without a client there is nothing to query, so the default Unknown is returned.
            if (m_escan == null)
                return nodetype;

            try
            {
                dynamic response = m_escan.GetNodeAdditionalInfo(_nodeid);

                // Each flag is true only when the response value equals 1; any other value counts
                // as false.
                bool isAssociatedVolume = response["isAssociatedVolume"] == 1 ? true : false;
                bool isContainer = response["isContainer"] == 1 ? true : false;

                bool isDocSubTypeAllowed = response["isDocSubTypeAllowed"] == 1 ? true : false;
                bool isDocChildNodeAllowed = response["isDocChildNodeAllowed"] == 1 ? true : false;

                if (isDocSubTypeAllowed)
                {
                    // The associated-volume check comes before the container check, so all four
                    // flags at 1 gives ArbitraryAssociatedVolume, while isDocChildNodeAllowed 0
                    // with isContainer 1 gives ArbitraryContainerOnly.
                    if (isDocChildNodeAllowed && isAssociatedVolume)
                        nodetype = EObjectType.ArbitraryAssociatedVolume;
                    else if (isDocChildNodeAllowed && isContainer)
                        nodetype = EObjectType.ArbitraryContainer;
                    else if (isAssociatedVolume)
                        nodetype = EObjectType.ArbitraryAssociatedVolumeOnly;
                    else if (isContainer)
                        nodetype = EObjectType.ArbitraryContainerOnly;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller receives Unknown.
                Trace.WriteLine("Error while GetNodeAdditionalInfo", "2.LOGSEV");
                Trace.WriteLine(ex.Message, "2.LOGSEV");
            }
            return nodetype;
        }
    }
}

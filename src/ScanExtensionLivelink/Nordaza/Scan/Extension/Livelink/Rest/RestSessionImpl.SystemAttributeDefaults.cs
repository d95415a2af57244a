using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Nordaza.Scan.Extension.Livelink;
using Nordaza.Scan.Extension.Livelink.Rest;
using Alravia.REST;
using Nordaza.Scan.Extension;
using Nordaza.Scan.DocumentModel;
using System.Web;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.Export;

// Default namespace of ScanExtensionLivelink when using ScanDesigner
namespace Nordaza.Scan.Extension.Livelink.Rest
{
    /// <summary>
    /// Session implementation using OTCS REST API
    /// </summary>
    partial class RestSessionImpl : ILapiSession, IRMSession
    {
        /// <summary>
        /// Gets valid list of system attributes with default values from the Content Server for
        /// the given nodeId. Retrieves all system attributes of the external system that can be
        /// used as additional indexfields (default values or direct values from XML file).
        /// The information is based on the provided NodeId. 
        /// For every Node of a Volume it could be different.
        /// An empty or valid list is returned.
        /// </summary>
        /// <param name="nodeId">NodeId of node for which the result should be returned</param>
        /// <returns>Array of ILapiAttributeInfo (can be empty but never null)</returns>
        public ILapiAttributeInfo[] ListSystemAttributesWithDefaultValues(Int64 nodeId)
        {
            //In this list the attribute objects will be stored
            List<ILapiAttributeInfo> returnList = new List<ILapiAttributeInfo>();

            // A null reply skips all parsing and gives an empty result.
            dynamic reply = m_nodes.GetNodeMetadata(nodeId);
            if (reply != null)
            {
                dynamic metadataOrder = reply.results.metadata_order.systemattributes;
                dynamic systemattributes = reply.results.metadata.systemattributes;
                dynamic data = reply.results.data.systemattributes;

                // The metadata order sets the order of the result, so attributes come back in the
                // sequence the server lists them, not the order they appear in the metadata.
                foreach (string id in metadataOrder)
                {

                    // The server's system attribute metadata can be a list of one-key objects or a
                    // single object keyed by id; each shape is searched differently.
                    if (systemattributes is IEnumerable<object>)
                    {
                        // single select set
                        foreach (dynamic item in systemattributes)
                        {
                            // Each list entry holds one key, the attribute id, so its first key is
                            // compared.
                            if (item.Keys[0] == id)
                            {
                                // The full data block is passed along so the attribute can take
                                // its default value from it.
                                returnList.Add(new RestAttrInfoImpl(item[id], data));
                                // Only the first match per id is added, so a repeated entry does
                                // not give a duplicate attribute.
                                break;
                            }
                        }
                    }
                    else
                    {
                        // multi select set
                        if (systemattributes is JsonObject && systemattributes.Keys != null)
                        {
                            foreach (dynamic key in systemattributes.Keys)
                            {
                                if (key == id)
                                {
                                    returnList.Add(new RestAttrInfoImpl(systemattributes[key], data));
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Never null: with no reply, or no matching attributes, this is an empty array, as the
            // contract states.
            return returnList.ToArray();
        }
    }
}

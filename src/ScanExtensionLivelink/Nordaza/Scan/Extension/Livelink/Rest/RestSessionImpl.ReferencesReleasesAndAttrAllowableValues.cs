/*
 * Implements reference creation, release creation, version deletion, barcode lookup and attribute
 * allowable-value lookup for the REST-backed session. Each one forwards to the REST wrapper fields
 * m_nodes, m_barcodes and m_draftProcesses, sending either a JSON body or RestParameters. The
 * largest path, AttrAllowableValues, finds the key-field definitions for a category or workflow,
 * maps already-entered attribute names to server ids, and asks GetAttrAllowableValues for the
 * permitted values. The optional m_AllowedValuesCache is checked for null at every use. It holds
 * both key-field lists and computed value lists, so results can come from what earlier calls
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;

using Alravia.REST;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    internal partial class RestSessionImpl : ILapiSession, IRMSession
    {
        #region Methods

        /// <summary>
        /// Builds a JSON body from the new node's type, the source node id, the target parent id
        /// and the name, and posts it through CopyNode.
        /// </summary>
        public ILapiObjectInfo CreateReference( long volumeId, long nodeId, long parenVolumeId, 
                                                long parentNodeId, string name, EReferenceType type )
        {
            System.Collections.Generic.Dictionary<string, object> dictPost = new System.Collections.Generic.Dictionary<string, object>();

            dictPost["type"] = 1; // Reference;
            dictPost["original_id"] = nodeId;
            dictPost["parent_id"] = parentNodeId;
            dictPost["name"] = name;



            // The dictionary is serialized to JSON, encoded as UTF-8 and wrapped in a MemoryStream
            // so it can be sent as the request body. The using block disposes the stream after the
            // call.
            JavaScriptSerializer jsonParameters = new JavaScriptSerializer();
            string jsonString = jsonParameters.Serialize(dictPost);
            byte[] buffer = Encoding.UTF8.GetBytes(jsonString);

            using (Stream stream = new MemoryStream(buffer))
            {
                dynamic result = m_nodes.CopyNode(null, stream);
                // Too much information is missing in response. Further calls neccessary;
            }
            
            return null;
        }

        /// <summary>
        /// Names the new release from the count of existing releases and creates it on the node. It
        /// then deletes every subnode the server lists for that node.
        /// </summary>
        public void CreateRelease(long volumeId, long nodeId, string name)
        {
            dynamic jsonResponse = m_nodes.GetReleases(nodeId);

            // get highest release index;
            long totalReleases = 0;
            // A null response counts as zero releases. Example: name "Contract" with two existing
            // results gives "Contract 3.0"; with none it gives "Contract 1.0".
            if (jsonResponse != null)
            {
                totalReleases = jsonResponse.results.Count;
            }
            if (totalReleases < 0)
                totalReleases = 0;

            string releaseName = string.Format("{0} {1}.0", name, totalReleases + 1);

            dynamic result = m_nodes.CreateRelease(nodeId, releaseName);


            // Subnodes are listed after the release is created, and each child is deleted by its
            // id in its own call.
            dynamic childrenNodes = m_nodes.GetNodeSubnodes(nodeId);

            foreach (var child in childrenNodes.results)
            {
                m_nodes.DeleteNode(child.data.properties.id);
            }
        }

        public void DeleteVersion(long volumeId, long nodeId, int versionId)
        {

            // The node id and version number go into the request parameters and are also passed as
            // direct arguments to DeleteVersion.
            RestParameters restParams = new RestParameters();
            restParams.Add("id", Convert.ToString(nodeId));
            restParams.Add("version_number", Convert.ToString(versionId));

            m_nodes.DeleteVersion(nodeId, versionId, restParams);
        }

        /// <summary>
        /// Looks up the node id, document name and path linked to a barcode value. On success
        /// _volid is always 0, and any exception from the barcode lookup reaches the caller.
        /// </summary>
        public void GetBarcodelinkedData(int _barcodevalue, out long _nodeid, out long _volid, out string _docname, out string _path)
        {
            _nodeid = -1;
            try
            {
                dynamic result = m_barcodes.GetBarcodeData(_barcodevalue);
                var values = result.results;
                _nodeid = values.nodeid;
                _docname = values.docname;
                _path = values.path;
                _volid = 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the allowable values for one attribute, given the attributes already filled in.
        /// wfMapInfo is read only when categoryID is 1, which selects the workflow path. Its first
        /// dot-separated segment is the workflow id, so "42.7" gives 42.
        /// </summary>
        public string[] AttrAllowableValues(long categoryID, string attrName, string[] attrExistingNames, string[] attrExistingValues, string[] attrKeySetNames, int index, string fieldName, string wfMapInfo)
        {
            int attrSetIndex = 0;
            string setName = null;
            long workflowID = categoryID == 1 ? Convert.ToInt64(wfMapInfo.Split('.').FirstOrDefault()) : -1;
            // fieldName is read as set:row:..., so "Address:3:Street" gives setName "Address" and
            // attrSetIndex 3. With no colon, setName stays null and the index stays 0. With one
            // colon, the set name is taken but the index stays 0.
            int columnSplitIndex = fieldName.IndexOf(':');

            if (columnSplitIndex != -1)
            {
                setName = fieldName.Substring(0, columnSplitIndex);
                string strOther = fieldName.Substring(columnSplitIndex + 1);
                int rowSplitIndex = strOther.IndexOf(':');
                if (rowSplitIndex != -1)
                {
                    attrSetIndex = int.Parse(strOther.Substring(0, rowSplitIndex));
                }
            }

            // The cache key is the workflow or category id, attribute name, row index, index, and
            // the existing names and values. A null result is a miss and leads to the full lookup
            // below.
            if (m_AllowedValuesCache != null)
            {
                List<string> values = m_AllowedValuesCache.GetAllowedValues(categoryID == 1 ? workflowID : categoryID, attrName, attrSetIndex,
                                                                  index, attrExistingNames, attrExistingValues);
                if (values != null)
                {
                    return values.ToArray();
                }
            }
            
            long workFlowID = -1;
            List<AttrExtKeyFields> arrayList = new List<AttrExtKeyFields>();
            // On the workflow path, GetCategory returning -1 means the workflow has no cache entry
            // yet, so its key fields are registered. When the cache holds none, they are fetched
            // through GetWFAttrExtKeyFieldsList. The list is then read back from the cache, or
            // fetched directly when there is no cache.
            if (categoryID == 1)
            {
                if (m_AllowedValuesCache != null)
                {
                    workFlowID = m_AllowedValuesCache.GetCategory(workflowID);
                }

                if (workFlowID == -1)
                {
                    if (m_AllowedValuesCache != null)
                    {
                        arrayList = m_AllowedValuesCache.GetAttrKeyFields(workflowID);
                        if (arrayList == null || arrayList.Count == 0)
                        {
                            m_AllowedValuesCache.AddCategory(workflowID, GetWFAttrExtKeyFieldsList(workflowID));
                        }
                        else
                        {
                            m_AllowedValuesCache.AddCategory(workflowID, arrayList);
                        }
                    }
                }
                arrayList = m_AllowedValuesCache != null ? m_AllowedValuesCache.GetAttrKeyFields(workflowID) : GetWFAttrExtKeyFieldsList(workflowID);
            }
            else
            {
                // The category path repeats the workflow path but keys on categoryID and fetches
                // with GetAttrExtKeyFieldsList.
                if (m_AllowedValuesCache != null)
                {
                    workFlowID = m_AllowedValuesCache.GetCategory(categoryID);
                }

                if (workFlowID == -1)
                {
                    if (m_AllowedValuesCache != null)
                    {
                        arrayList = m_AllowedValuesCache.GetAttrKeyFields(categoryID);
                        if (arrayList == null || arrayList.Count == 0)
                        {
                            m_AllowedValuesCache.AddCategory(categoryID, GetAttrExtKeyFieldsList(categoryID));
                        }
                        else
                        {
                            m_AllowedValuesCache.AddCategory(categoryID, arrayList);
                        }
                    }
                }
                arrayList = m_AllowedValuesCache != null ? m_AllowedValuesCache.GetAttrKeyFields(categoryID) : GetAttrExtKeyFieldsList(categoryID);
            }

            // When no key fields are known, the value lookup is skipped and an empty list is
            // cached and returned.
            List<string> strArrayList = new List<string>();
            if (arrayList != null && arrayList.Count > 0)
            {
                string[] existingIds;
                string[] existingSetKeys;
                // existingIds and existingSetKeys run parallel to attrExistingNames.
                // attrKeySetNames is read at the same positions, so it must be at least as long.
                if (attrExistingNames.Count() > 0)
                {
                    existingIds = new string[attrExistingNames.Count()];
                    existingSetKeys = new string[attrExistingNames.Count()];
                    for (int i = 0; i < attrExistingNames.Count(); i++)
                    {
                        // Each existing attribute is matched on both name and trimmed set name,
                        // with null treated as empty. An existing name with no match leaves a null
                        // slot in existingIds.
                        foreach (AttrExtKeyFields item in arrayList)
                        {
                            string currentKeySetName = attrKeySetNames[i] == null ? string.Empty : attrKeySetNames[i].Trim();
                            string keyFieldSetName = item.SetName == null ? string.Empty : item.SetName.Trim();
                            if (item.Name == attrExistingNames[i] && currentKeySetName == keyFieldSetName)
                            {
                                existingIds[i] = item.Id;
                                existingSetKeys[i] = item.SetKey;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    existingIds = new string[0];
                    existingSetKeys = new string[0];
                }
                // The target attribute is matched on name and the untrimmed setName parsed from
                // fieldName. Existing attributes are instead compared on trimmed set names.
                AttrExtKeyFields attrExtKeyField = arrayList.SingleOrDefault((AttrExtKeyFields p) => p.Name == attrName && p.SetName == setName);
                string id = attrExtKeyField.Id;
                string setKey = attrExtKeyField.SetKey;
                // Workflow attributes go through a draft process. One is created for the workflow,
                // its info is requested, and its id is passed along with the attribute id.
                if (categoryID == 1)
                {
                    RestParameters restParams = new RestParameters();
                    restParams.Add("workflow_id", workflowID.ToString());

                    dynamic response = m_draftProcesses.CreateDraftProcess(restParams);

                    int processId = response.results.draftprocess_id;

                    restParams = new RestParameters();
                    restParams.Add("draftprocess_id", processId.ToString());

                    m_draftProcesses.GetDraftProcessInfo(restParams);

                    strArrayList = GetAttrAllowableValues(categoryID, processId, id, existingIds, attrExistingValues);
                }
                else
                {
                    // Set attributes are addressed as setKey_id, so set key "12" and id "5" give
                    // "12_5". No draft process is created on this path, and -1 is passed as the
                    // process id.
                    if (!string.IsNullOrEmpty(setKey))
                    {
                        id = string.Concat(setKey, "_", id);
                    }
                    if (existingIds.Length > 0)
                    {
                        for (int j = 0; j < existingIds.Length; j++)
                        {
                            // An id is prefixed only when it already contains its set key, which
                            // avoids prefixing a plain attribute. A null existingIds[j] paired with a
                            // non-blank key throws NullReferenceException here.
                            if (!string.IsNullOrWhiteSpace(existingSetKeys[j]) && existingIds[j].Contains(existingSetKeys[j]))
                            {
                                existingIds[j] = string.Concat(existingSetKeys[j], "_", existingIds[j]);
                            }
                        }
                    }
                    strArrayList = GetAttrAllowableValues(categoryID, -1, id, existingIds, attrExistingValues);
                }
            }
            // The result is stored under the same key used for the lookup at the top, even when it
            // is an empty list. A later call with the same inputs then returns it from the cache.
            if (m_AllowedValuesCache != null)
            {
                m_AllowedValuesCache.AddAllowedValues(categoryID == 1 ? workflowID : categoryID, attrName, attrSetIndex,
                                                      index, attrExistingNames, attrExistingValues, strArrayList);
            }
            return strArrayList.ToArray();
        }
        #endregion
    }
}

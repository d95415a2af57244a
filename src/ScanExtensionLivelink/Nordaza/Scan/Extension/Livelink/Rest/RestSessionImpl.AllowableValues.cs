/*
 * Two attribute lookups for this REST session, where category ID 1 stands for a workflow map
 * rather than a category. One asks the server for an attribute's allowable values given the values
 * already chosen. The other returns an attribute's key field names, fetched per category or
 * workflow map and kept in m_AllowedValuesCache when that cache exists, so later calls for the
 * same ID skip the server.
 */
using Alravia.REST;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    internal partial class RestSessionImpl : ILapiSession, IRMSession
    {
        /// <summary>
        /// Builds the request parameters, calls m_nodes.GetTKLValues, then turns each element
        /// stored under attributeKey in the reply into a string.
        /// </summary>
        public List<string> GetAttrAllowableValues(long categoryID, long wfDraftID, string attributeKey, string[] attrExistingNames, string[] attrExistingValues)
        {
            RestParameters restParameters = new RestParameters();
            //If categoryid is 1 , then pass it as a workflowmap.
            if (categoryID == 1)
            {
                restParameters.Add("id", Convert.ToString(wfDraftID));
                // The referer path carries the draft ID.
                restParameters.Add("HTTP_referer", string.Format("{0}/api/V2/draftprocesses/{1}", Cgi, wfDraftID));
            }
            else
            {
            restParameters.Add("id", Convert.ToString(categoryID));
            }
            restParameters.Add("attribute_key", attributeKey);
            // Names and values are paired by index into a dictionary. A repeated name keeps its
            // last value. For example, names ["Color"] and values ["Red"] are sent as
            // {"Color":"Red"}. When no values are given, no attribute_values parameter is sent.
            if (attrExistingValues.Count() > 0)
            {
                Dictionary<string, object> contextValuesName = new Dictionary<string, object>();
                for (int i = 0; i < attrExistingNames.Length; i++)
                    contextValuesName[attrExistingNames[i]] = attrExistingValues[i];

                JavaScriptSerializer serializer = new JavaScriptSerializer();
                string context_values_attribute = serializer.Serialize(contextValuesName);
                restParameters.Add("attribute_values", context_values_attribute);
            }
            dynamic attrInfoKVP = m_nodes.GetTKLValues(restParameters);
            // The reply is keyed by attribute key, so this reads only the entry for the requested
            // attribute.
            dynamic item = attrInfoKVP[attributeKey];
            List<string> result = new List<string>();
            foreach (var info in item)
                result.Add(Convert.ToString(info));
            return result;
        }

        public string[] GetAttrExtKeyFields(long categoryID, string attrName, string attrSetName, string wfmapInfo)
        {
            List<AttrExtKeyFields> valuesList = null;
            List<string> m_KeyList = new List<string>();
            if (categoryID == 1)
            {
                // Keeps the text before the first dot, so "123.4" gives map ID 123.
                long wfmapId = Convert.ToInt64(wfmapInfo.Split('.').FirstOrDefault());

                // On a cache miss, the list is fetched, stored and then read back from the cache.
                // With no cache, it is fetched again on every call.
                if(m_AllowedValuesCache != null)
                {
                    valuesList = m_AllowedValuesCache.GetAttrKeyFields(wfmapId);
                }

                if (valuesList == null)
                {
                    if (m_AllowedValuesCache != null)
                    {
                        m_AllowedValuesCache.AddCategory(wfmapId, GetWFAttrExtKeyFieldsList(wfmapId));
                        valuesList = m_AllowedValuesCache.GetAttrKeyFields(wfmapId);
                    }
                    else
                    {
                        valuesList = GetWFAttrExtKeyFieldsList(wfmapId);
                    }

                }
            }
            else
            {
                if (m_AllowedValuesCache != null)
                {
                    valuesList = m_AllowedValuesCache.GetAttrKeyFields(categoryID);
                }

                if (valuesList == null)
                {
                    if (m_AllowedValuesCache != null)
                    {
                        m_AllowedValuesCache.AddCategory(categoryID, GetAttrExtKeyFieldsList(categoryID));
                        valuesList = m_AllowedValuesCache.GetAttrKeyFields(categoryID);
                    }
                    else
                    {
                        valuesList = GetAttrExtKeyFieldsList(categoryID);
                    }

                }
            }

            // Matches on attribute name and set name, treating null and empty set names as equal.
            AttrExtKeyFields attrKeyFields = valuesList.FirstOrDefault(p => p.Name == attrName && ((string.IsNullOrEmpty(p.SetName) && string.IsNullOrEmpty(attrSetName)) || p.SetName == attrSetName));
            var keyList = attrKeyFields != null ? attrKeyFields.KeyFields : null;
            // An attribute with no match, or with no key fields, gives an empty array.
            if(keyList != null)
            {
                foreach(string key in keyList)
                {
                    m_KeyList.Add(key);
                }
            }                
            string[] retKeyList = m_KeyList.ToArray();
            return retKeyList;
        }
    }
}

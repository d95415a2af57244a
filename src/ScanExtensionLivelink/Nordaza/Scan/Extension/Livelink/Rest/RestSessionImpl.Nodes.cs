using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using Alravia.REST;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    /// <summary>
    /// The values of the members search: users or groups.
    /// </summary>
    internal static class MemberType
    {
        public const int User = 0;
        public const int Group = 1;
    }

    /// <summary>
    /// The node calls of the REST session that the export makes and no other part holds: a new
    /// version from a file, deleting a node, the latest version number, the containers that
    /// cannot be browsed, the create body of a new node with its category values, and writing
    /// the indexing values onto an existing node.
    /// </summary>
    internal partial class RestSessionImpl
    {
        public void CreateVersion(long volumeId, long nodeId, string filename, string mime)
        {
            using (Stream file = File.OpenRead(filename))
                m_nodes.AddVersion(nodeId, file, Path.GetFileName(filename), string.Empty);
        }

        public void DeleteObject(long volumeId, long nodeId)
        {
            m_nodes.DeleteNode(nodeId);
        }

        public int GetLatestVersion(long nodeId)
        {
            dynamic version = m_nodes.GetLatestVersion(nodeId, null);
            return (int)version.data.version_number;
        }

        public bool IsUnSupportedContainer(long _lSubtype)
        {
            // Servers without the eScan module support none of the special containers.
            return m_escan == null || m_escan.IsUnSupportedContainer(_lSubtype);
        }

        /// <summary>
        /// Writes the document's category values onto the node, one category at a time, and its
        /// system attribute values.
        /// </summary>
        public void UpdateObjectAttributes(long volumeId, long nodeId, IIndexingValues indexingValues, IDocument document)
        {
            SystemAttributeMap systemAttributes = new SystemAttributeMap();
            CategoryAttributeMap categoryAttributes = new CategoryAttributeMap();
            if (!FetchAttributesFromDocument(indexingValues, document, EAttributeOrigin.Unknown, ref systemAttributes, ref categoryAttributes))
                return;
            foreach (KeyValuePair<string, object> category in GetCategoryValues(categoryAttributes))
            {
                RestParameters parameters = new RestParameters();
                foreach (KeyValuePair<string, object> value in (Dictionary<string, object>)category.Value)
                    parameters.Add(value.Key, Convert.ToString(value.Value is object[] ? ((object[])value.Value).FirstOrDefault() : value.Value));
                m_categories.UpdateCategory(nodeId, long.Parse(category.Key), parameters, null);
            }
            if (systemAttributes.Count > 0)
                UpdateSystemAttributes(nodeId, systemAttributes);
        }

        /// <summary>
        /// The create body of a new node ({"type", "parent_id", "name", "roles": {"categories"}}):
        /// the values of the categories that the document's indexing fields name, and the parent's
        /// values for its other categories. The document's system attribute values are handed
        /// back, as they can only be written once the node exists.
        /// </summary>
        private void getObjectAttributes(long volumeId, long nodeId, IIndexingValues indexingValues, IDocument document, int subType, string name,
            bool isStrictMode, bool isVersion, ref RestParameters parameter, ref SystemAttributeMap systemAttributes)
        {
            CategoryAttributeMap categoryAttributes = new CategoryAttributeMap();
            FetchAttributesFromDocument(indexingValues, document, EAttributeOrigin.Unknown, ref systemAttributes, ref categoryAttributes);

            Dictionary<string, object> categories = GetCategoryValues(categoryAttributes);
            Dictionary<long, long> imported = categoryAttributes.Keys.GroupBy(k => k.Key).ToDictionary(g => g.Key, g => g.First().Value);
            foreach (KeyValuePair<string, object> inherited in getDeafualtValues(nodeId, GetCategoryIds(nodeId), imported))
                categories[inherited.Key] = inherited.Value;

            Dictionary<string, object> roles = new Dictionary<string, object>();
            if (categories.Count > 0)
                roles["categories"] = categories;
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("type", subType);
            body.Add("parent_id", nodeId);
            body.Add("name", name);
            body.Add("roles", roles);
            parameter.Add("body", new JavaScriptSerializer().Serialize(body));
        }

        /// <summary>
        /// The values per category id, keyed by the category's attribute keys; names that the
        /// category does not hold are left out.
        /// </summary>
        private Dictionary<string, object> GetCategoryValues(CategoryAttributeMap categoryAttributes)
        {
            Dictionary<string, object> categories = new Dictionary<string, object>();
            foreach (KeyValuePair<KeyValuePair<long, long>, NameValuePair> category in categoryAttributes)
            {
                ILapiAttributeInfo[] definitions = ListCategory(category.Key.Key);
                List<string> intPopups = definitions.Where(a => a.type == EAttributeType.IntPopup).Select(a => a.key).ToList();
                Dictionary<string, object> values = new Dictionary<string, object>();
                Dictionary<string, ValueTypeList>.Enumerator item = category.Value.GetEnumerator();
                while (item.MoveNext())
                {
                    string attributeName = item.Current.Key;
                    ILapiAttributeInfo definition = definitions.FirstOrDefault(a => a.name == attributeName || a.displayName == attributeName);
                    if (definition != null)
                        PopulateCatObject(definition.key, ref item, ref values, intPopups);
                }
                if (values.Count > 0)
                    categories[category.Key.Key.ToString()] = values;
            }
            return categories;
        }

        /// <summary>
        /// The values of the given attributes by key: one value as it is, several as a list.
        /// With skipEmpty, attributes without a value are left out.
        /// </summary>
        private Dictionary<string, object> ProcessAttributes(ILapiAttributeInfo[] attributes, bool skipEmpty)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (ILapiAttributeInfo attribute in attributes)
            {
                string[] set = attribute.setValues ?? new string[0];
                if (string.IsNullOrEmpty(attribute.key) || (skipEmpty && set.Length == 0))
                    continue;
                values[attribute.key] = set.Length == 1 ? (object)set[0] : set;
            }
            return values;
        }

        /// <summary>
        /// The records management values of a node, which its new children take over; none when
        /// the server keeps no classification for it.
        /// </summary>
        private object GetRMAttributes(long nodeId)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            try
            {
                dynamic classification = m_nodes.GetRMClassifications(nodeId);
                foreach (KeyValuePair<string, object> value in (IDictionary<string, object>)classification.data)
                    values[value.Key] = value.Value;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("No records management values for node " + nodeId + ": " + ex.Message, "6.LOGSEV");
            }
            return values;
        }

        /// <summary>
        /// Writes the system attribute values (the first value of each) onto the node.
        /// </summary>
        private void UpdateSystemAttributes(long nodeId, SystemAttributeMap systemAttributes)
        {
            RestParameters parameters = new RestParameters();
            NameValuePair values;
            if (!systemAttributes.TryGetValue(EAttributeOrigin.System, out values))
                return;
            foreach (KeyValuePair<string, ValueTypeList> value in values)
                if (value.Value.Count > 0)
                    parameters.Add(value.Key, value.Value[0].Key);
            m_nodes.UpdateSystemAttributes(nodeId, parameters);
        }

        /// <summary>
        /// True when the server answers the eScan module's node call for the Enterprise
        /// Workspace (node 2000) with a container.
        /// </summary>
        private bool IsEScanWebModuleInstalled()
        {
            try
            {
                dynamic info = new Alravia.REST.EScan(m_session).GetNodeAdditionalInfo(2000);
                return Convert.ToInt32(info.isContainer) == 1;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("eScan web module not found: " + ex.Message, "4.LOGSEV");
                return false;
            }
        }
    }
}

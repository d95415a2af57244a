/*
 * Creates or reuses Livelink nodes through the REST node client in m_nodes, after mapping the scan
 * object type to a Livelink subtype number. The first CreateObject looks for a child with the same
 * name under the parent. A found document gets a new version, a found folder or compound document
 * is returned as is, and a new document gets a request body from getDeafualtValues that copies the
 * parent's category and RM values. The second CreateObject makes no existence check: it builds its
 * request through getObjectAttributes, creates the node, then applies any system attributes in a
 * second call. The dictionary overload of getDeafualtValues gathers the parent's category values
 * for categories not in an imported set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.DocumentModel;
using Alravia.REST;


namespace Nordaza.Scan.Extension.Livelink.Rest
{
    internal partial class RestSessionImpl : ILapiSession, IRMSession
    {
        /// <summary>
        /// Returns info for the node named name under nodeId and sets alreadyCreated when a node
        /// with that name was found rather than made. Only the document branch opens filePath.
        /// </summary>
        public ILapiObjectInfo CreateObject(long volumeId, long nodeId, EObjectType subType, string name, bool isStrictMode, IIndexingValues indexingValues, out bool alreadyCreated, string filePath)
        {
            alreadyCreated = false;

            int llSubType = -1;


            // Folder maps to 0, and Document and every other type map to 144, so an unknown type
            // is handled as a document and needs a readable filePath.
            switch (subType)
            {
                case EObjectType.Folder:
                    llSubType = 0;
                    break;
                case EObjectType.Document:
                    llSubType = 144;
                    break;
                case EObjectType.CompoundDocument:
                    llSubType = 136; // 136 is subtype for ZIP contaner in Livelink
                    break;
                default:
                    llSubType = 144;//subtype of document.
                    break;
            }

            System.IO.Stream newDocStream = null;
            ILapiObjectInfo objInfo = null;
            dynamic m_OutParameter = null;
            try
            {
                bool alreadyExists;
                ILapiObjectInfo objectInfo;
                // The existence check decides between adding a version and creating a node;
                // objectInfo is only read when it returns true.
                alreadyExists = CheckNodeExists(nodeId, name, out objectInfo);

                if (llSubType == 144)
                {
                    // The stream is closed in the finally block, so it is released whether the
                    // upload succeeds or throws.
                    newDocStream = System.IO.File.OpenRead(filePath);
                    String fileName = System.IO.Path.GetFileName(filePath);
                    if (alreadyExists)
                    {
                        alreadyCreated = true;
                        // An existing document keeps its node id and receives the file as a new
                        // version. The AddVersion result is then replaced by a properties fetch,
                        // because objInfo is built from results.data.properties.
                        m_OutParameter = m_nodes.AddVersion(objectInfo.nodeId, newDocStream, fileName, string.Empty);
                        m_OutParameter = m_nodes.GetNodeProperties(objectInfo.nodeId);
                        objInfo = new RestObjectInfoImpl(m_OutParameter.results.data.properties, this);
                    }
                    else
                    {
                        RestParameters parameter = new RestParameters();
                        // The create body copies the parent node's category and RM values, so the
                        // new document carries them.
                        parameter = getDeafualtValues(nodeId, llSubType, name);
                        m_OutParameter = m_nodes.CreateNode(newDocStream, fileName, parameter);
                        // The stream CreateNode result is passed whole to RestObjectInfoImpl,
                        // whereas the other branches pass results.data.properties.
                        objInfo = new RestObjectInfoImpl(m_OutParameter, this);
                    }

                }
                else
                {
                    if (!alreadyExists)
                    {
                        // Folders and compound documents are created from subtype, parent and name
                        // alone, with no category values copied.
                        m_OutParameter = m_nodes.CreateNode(llSubType, nodeId, name, string.Empty);
                        objInfo = new RestObjectInfoImpl(m_OutParameter.results.data.properties, this);
                    }
                    else
                    {
                        alreadyCreated = true;
                        // An existing folder or compound document is returned as found, with no
                        // update.
                        objInfo = objectInfo;
                    }
                }
            }
            catch (Exception)
            {                
                throw;
            }
            finally
            {
                if (newDocStream != null) newDocStream.Close();
            }

            return objInfo;
        }

        /// <summary>
        /// alreadyCreated is never set to true here, since no existence check is made before
        /// creating.
        /// </summary>
        public ILapiObjectInfo CreateObject(long volumeId, long nodeId, EObjectType subType, string name, bool isStrictMode, IIndexingValues indexingValues, out bool alreadyCreated, string filePath, IDocument document)
        {
            alreadyCreated = false;

            int llSubType = -1;

            switch (subType)
            {
                case EObjectType.Folder:
                    llSubType = 0;
                    break;
                case EObjectType.Document:
                    llSubType = 144;
                    break;
                case EObjectType.CompoundDocument:
                    llSubType = 136; // 136 is subtype for ZIP contaner in Livelink
                    break;
                default:
                    llSubType = 144;//subtype of document.
                    break;
            }
            ILapiObjectInfo objInfo = null;
           
            var m_OutParameter = default(dynamic);
            try
            {
                Alravia.REST.RestParameters parameter = new Alravia.REST.RestParameters();
                SystemAttributeMap systemAttributes = new SystemAttributeMap();
                // getObjectAttributes fills parameter with the create request and fills
                // systemAttributes with the values that are applied once the node exists; both are
                // passed by ref.
                getObjectAttributes(volumeId, nodeId, indexingValues, document, llSubType, name, isStrictMode, false, ref parameter, ref systemAttributes);
                if (llSubType == 144)
                {
                    // The using block closes the file when the upload returns or throws.
                    using (System.IO.Stream newDocStream = System.IO.File.OpenRead(filePath))
                    {

                        var fileName = System.IO.Path.GetFileName(filePath);
                        m_OutParameter = m_nodes.CreateNode(newDocStream, fileName, parameter);
                    }
                }
                else
                {
                    // Non-document nodes go through the stream overload with a null stream and
                    // name as the file name, so they use the same parameter body.
                    m_OutParameter = m_nodes.CreateNode((System.IO.Stream)null, name, parameter);
                }
                objInfo = new RestObjectInfoImpl(m_OutParameter, this);
                // System attributes are set in a second call keyed on the new node's id. The call
                // runs only when creation returned a result and the map is not empty.
                if (m_OutParameter != null && systemAttributes.Count > 0)
                {
                    UpdateSystemAttributes(m_OutParameter.id, systemAttributes);
                }

            }
            catch (Exception)
            {                
                throw;
            }

            return objInfo;

            
        }
        /// <summary>
        /// Builds the JSON create body for a node under nodeId. Each parent category's processed
        /// values go under roles.categories, keyed by category id, and the parent's RM values go
        /// under roles.rmclassifications. Example: a parent with category 5001 holding values and
        /// no RM values yields {type, parent_id, name, roles:{categories:{"5001":{...}}}}.
        /// </summary>
        private RestParameters getDeafualtValues(long nodeId, int subtype, string name)
        {
            RestParameters parameter = new RestParameters();

            Dictionary<string, object> categoryAttributes = new Dictionary<string, object>();
            Dictionary<string, object> rmAttributes = new Dictionary<string, object>();
            Dictionary<string, object> rmResults = new Dictionary<string, object>();
            var indexingCategiries = "";
            long[] categoryIds = GetCategoryIds(nodeId);
            Dictionary<string, object> attributeObject = new Dictionary<string, object>();
            Dictionary<string, object> categoryObject = new Dictionary<string, object>();
            Dictionary<string, object> mergedattributes = new Dictionary<string, object>();
            foreach (var categoryId in categoryIds)
            {
             
                ILapiAttributeInfo[] attributes = ListObjectCategory(nodeId, categoryId);
             
                categoryAttributes = ProcessAttributes(attributes, true);

                // Categories with no processed values are left out. If no category has values and
                // there are no RM values, roles is an empty object.
                if (categoryAttributes.Count() > 0)
                {
                    attributeObject = new Dictionary<string, object>();
                    foreach (KeyValuePair<string, object> metaData in categoryAttributes)
                    {
                        attributeObject.Add(metaData.Key, metaData.Value);
                    }
                    categoryObject.Add((categoryId).ToString(), attributeObject);
                    mergedattributes["categories"] = categoryObject;
                    
                }
            }
            ILapiAttributeInfo[] systemAttributes = ListSystemAttributes(); //Get system attributes 
            // The cast requires GetRMAttributes to return a Dictionary<string, object>; any other
            // runtime type throws InvalidCastException.
            rmAttributes = (Dictionary<string,object>)GetRMAttributes(nodeId); //Get RM attributes
            indexingCategiries = string.Empty;
            if (rmAttributes.Count() > 0)
            {
                foreach (KeyValuePair<string, object> metaData in rmAttributes)
                {
                    rmResults.Add(metaData.Key, metaData.Value);
                }
                // Add cannot clash here, because mergedattributes holds at most the categories key
                // at this point.
                mergedattributes.Add("rmclassifications", rmResults);
            }
            attributeObject = new Dictionary<string, object>();
            attributeObject.Add("type", subtype);
            attributeObject.Add("parent_id", nodeId);
            attributeObject.Add("name", name);
            attributeObject.Add("roles", mergedattributes);
            // JavaScriptSerializer turns the nested dictionaries into nested JSON objects, and the
            // whole string is sent as the body parameter.
            var jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            indexingCategiries = jsSerializer.Serialize(attributeObject);
            parameter.Add("body", indexingCategiries);
            return parameter;
        }
        /// <summary>
        /// Returns the parent's processed category values keyed by category id as a string. It
        /// skips any id that is a key of importedIndexingCategories and any category whose values
        /// are empty. Example: ids {1, 2, 3} with 2 imported and 3 empty yield only key "1". A
        /// repeated id in categoryIds makes the Add throw ArgumentException.
        /// </summary>
        private Dictionary<string, object> getDeafualtValues(long nodeId, long[] categoryIds, Dictionary<long, long> importedIndexingCategories)
        {
            Dictionary<string, object> categoryAttributes = new Dictionary<string, object>();
            Dictionary<string, object> attributeObject = new Dictionary<string, object>();
          
            foreach (var categoryId in categoryIds)
            {
                Dictionary<string, object> actualCategoryObject = new Dictionary<string, object>();
                if (!importedIndexingCategories.ContainsKey(categoryId))
                {
                    ILapiAttributeInfo[] attributes = ListObjectCategory(nodeId, categoryId);
                    categoryAttributes = ProcessAttributes(attributes, true);

                    if (categoryAttributes.Count() > 0)
                    {
                        foreach (KeyValuePair<string, object> metaData in categoryAttributes)
                        {
                            actualCategoryObject.Add(metaData.Key, metaData.Value);
                        }
                        attributeObject.Add((categoryId).ToString(), actualCategoryObject);
                    }
                }
             }
            return attributeObject;
        }
    }
}

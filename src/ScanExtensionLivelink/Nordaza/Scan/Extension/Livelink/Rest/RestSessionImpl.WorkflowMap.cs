using System;
using System.Collections.Generic;
using System.Collections;
using System.Security.Principal;
using System.Web.Services.Protocols;
using System.Web.Services;
using System.Xml.Schema;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.DocumentModel;



using AlraVia.LLAPI;
using Alravia.REST;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    internal partial class RestSessionImpl : ILapiSession , IRMSession

    {
        #region IRMSession Member

        /// <summary>
        /// Load the workflow map.
        /// </summary>
        /// <param name="volumeId">ID of the volume containing the workflow map. The caller should obtain and pass in this value.</param>
        /// <param name="nodeId">ID of the workflow map node. The caller should obtain and pass in this value by locating the map via the Content Server client application(s).</param>
        /// <param name="version">Version number to use when loading the map. Generally the value 0 indicates the latest version.</param>
        /// <param name="workflowName">Workflow name.</param>
        /// <param name="indexingValues">Object containing indexing values that are used to set workflow attribute values.</param>
        /// <returns>Integer containing the workflow ID of the loaded workflow map.</returns>
        public int LoadWorkFlowMap(long volumeId, long nodeId, int version,
            string workflowName, IIndexingValues indexingValues, IDocument document)
        {
            //start a draft process by issuing a POST request on the /drafts/processes endpoint.
            #region START DRAFT PROCESS
            RestParameters parms = new RestParameters();
            // The draft is created from the map's node id, and the workflow name becomes its
            // title.
            parms.Add("workflow_id", nodeId.ToString());
            parms.Add("title", workflowName);
            //create the draft process
            dynamic draftProcessCreateResult = this.m_draftProcesses.CreateDraftProcess(parms);
            
            //get the unique identifier of the draft process created
            int draftProcessId = draftProcessCreateResult.results.draftprocess_id;
            #endregion
            //load the workflow map
            dynamic workflowMapInfo = this.m_draftProcesses.LoadWorkFlowMap(Convert.ToInt32(nodeId));

            // The dynamic variable is reassigned to the nested definition, so later reads see only
            // that object.
            workflowMapInfo = workflowMapInfo.results.definition;
            // This map's workflow_id is what the method returns, not the draft process id.
            int result = workflowMapInfo.workflow_id;
            //look up the draft process
            parms = new RestParameters();
            parms.Add("draftprocess_id", draftProcessId.ToString());
            dynamic draftProcessInfo = this.m_draftProcesses.GetDraftProcessInfo(parms);

          
            IDictionary<string, string> fieldnametest = new Dictionary<string, string>();
            List<string> workflowFields = new List<string>();
            dynamic forms = draftProcessInfo.forms;
            dynamic schemaProperties = forms[0].schema.properties;

            RestSessionImpl.SystemAttributeMap systemAttributes;

            RestSessionImpl.CategoryAttributeMap categoryAttributes;
            //loop through the form fields
            foreach (dynamic key in forms[0].data.Keys)
            {
                // Each data key is looked up in the first form's schema, so only the first form is
                // filled and a key missing from the schema fails here.
                dynamic element = schemaProperties[key];
                string title = element["title"];
                // Titles index the form keys; a repeated title keeps the last key seen.
                fieldnametest[title] = key;
                string type = element["type"];
                // Integer fields with a non-empty enum are listed so PopulateCatObject can treat
                // them as choice fields; integers without choices are not listed.
                if (type.Equals("integer", StringComparison.CurrentCultureIgnoreCase)) 
                {
                    dynamic values = element.ContainsKey("enum") ? element["enum"] : null;
                    int counter = 0;
                    if (values != null)
                        counter = values.Count;
                    if (counter > 0)
                        workflowFields.Add(key);
                }
            }

            systemAttributes = new RestSessionImpl.SystemAttributeMap();
            categoryAttributes = new RestSessionImpl.CategoryAttributeMap();
            // When no workflow attributes are found, the draft stays as created and no update is
            // sent.
            if (FetchAttributesFromDocument(indexingValues, document,
                EAttributeOrigin.Workflow, ref systemAttributes, ref categoryAttributes))
            {

                #region load workflow attributes from single  document

                // Filled by PopulateCatObject with form keys as names; stays empty when there are
                // no category attributes, and an empty formUpdate is still sent.
                Dictionary<string, object> values = new Dictionary<string, object>();
                if (categoryAttributes.Count > 0)
                {
                    // Only the attribute group keyed (1, 0) is read, and the indexer throws if
                    // that key is absent even when other groups exist.
                    NameValuePair comboValues = categoryAttributes[new KeyValuePair<long, long>(1, 0)];
                    Dictionary<string, ValueTypeList>.Enumerator item = comboValues.GetEnumerator();
                    while (item.MoveNext())
                    {
                        // Maps the indexing attribute's name to the form field key built above; a
                        // name with no matching form title is skipped.
                        string test;
                        if (!fieldnametest.TryGetValue(item.Current.Key, out test))
                            continue;
                        PopulateCatObject(test, ref item, ref values, workflowFields); 
                    }
                }

                // The update body is a JSON object with action "formUpdate" and the values keyed
                // by form field key.
                Dictionary<string, object> body = new Dictionary<string, object>();
                body["action"] = "formUpdate";
                body["values"] = values;

                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                string jsonBody = serializer.Serialize(body);
                parms = new RestParameters();
                parms.Add("body", jsonBody);
                this.m_draftProcesses.UpdateWorkflowAttributes(draftProcessId, parms);

                #endregion

            }

            return result;
        }
        #endregion
    }
}

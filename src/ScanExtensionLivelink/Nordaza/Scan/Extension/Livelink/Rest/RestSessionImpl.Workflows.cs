/*
 * Workflow operations for the REST session: stopping and deleting draft processes by id, and
 * listing a workflow's attributes. Listing creates a draft process for the workflow, reads its
 * first form, and builds one attribute object per form data entry, each carrying the node's latest
 * version.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Alravia.REST;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    internal partial class RestSessionImpl : ILapiSession, IRMSession    
    {
        public void FreeLoadedWorkFlowMap()
        {

        }
        public void StopWorkflow(long draftprocess_id)
        {
            try
            {
                // Convert.ToInt32 throws OverflowException for ids outside the int range; that and
                // any other failure is caught, logged under 3.LOGSEV and not rethrown, so the
                // caller gets no signal.
                m_draftProcesses.StopWorkflow(Convert.ToInt32(draftprocess_id));
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error occurred while stopping workflow: " + ex.Message, "3.LOGSEV");
            }
        }

        public void DeleteWorkflow(long draftprocess_id)
        {
            try
            {
                // Same conversion and log-and-continue handling as StopWorkflow.
                m_draftProcesses.DeleteWorkflow(Convert.ToInt32(draftprocess_id));
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error occurred while deleting workflow: " + ex.Message, "3.LOGSEV");
            }
        }

        public ILapiAttributeInfo[] ListWorkflowAttributes( long volumeId, long nodeId, int version )
        {

            var wkflAttrs = new List<ILapiAttributeInfo>();

            RestParameters aParameters = new RestParameters();
            aParameters.Add("workflow_id", nodeId.ToString());

            // A new draft process is created for the workflow node; its id from
            // results.draftprocess_id is used to fetch the forms.
            dynamic response = this.m_draftProcesses.CreateDraftProcess(aParameters);
            int draftProcId = response.results.draftprocess_id;

            aParameters = new RestParameters();
            aParameters.Add("draftprocess_id", draftProcId.ToString());

            dynamic draftProcInfo = this.m_draftProcesses.GetDraftProcessInfo(aParameters);
            dynamic forms = draftProcInfo.forms;


            // Only the first form is read; its fields and schema are looked up by the same keys as
            // its data.
            dynamic fields = forms[0].options.fields;
            dynamic schemaProperties = forms[0].schema.properties;
            dynamic dataKeys = forms[0].data.Keys;
            int latestVersion = GetLatestVersion(nodeId);

            foreach (dynamic option in dataKeys)
            {
                // The WorkflowForm key, matched ignoring case, is skipped; every other key yields
                // one attribute.
                if (!option.Equals("WorkflowForm", StringComparison.OrdinalIgnoreCase))
                {
                    dynamic workflowFormValue = forms[0].data[option];
                    dynamic workflowFormField = fields[option];
                    dynamic workflowFormSchema = schemaProperties[option];

                    wkflAttrs.Add(new RestAttrInfoImpl(latestVersion, workflowFormField, workflowFormSchema, this, string.Empty, workflowFormValue));
                }

            }



            return wkflAttrs.ToArray();
        }
   }
}

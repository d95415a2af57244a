using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;
using Alravia.REST;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    partial class RestSessionImpl : ILapiSession, IRMSession
    {

        public string TPTCookie { get; private set; }
        public string Server { get; private set; }
        public int Port { get; private set; }
        public string Url { get; private set; }
        public string Cgi { get; private set; }
        public string Domain { get; private set; }
        public bool EncodingUTF8 { get; private set; }
        public bool Https { get; private set; }
        public bool IsDalmemexSSOEnabled { get; private set; }
        public string Ticket { get; private set; }

        public void CheckConnection()
        {
        }

        /// <summary>
        /// Starts a dummy workflow
        /// When doing an export the export object needs existing dummy
        /// process information. So we trigger such a dummy process and
        /// retrieve the generated process ID!
        /// </summary>
        /// <param name="workflowName">The short name of the selected export
        /// workflow.</param>
        /// <param name="attachment">Array of the document ID. Every
        /// entry will be used.</param>
        /// <param name="workflow_id">The ID of the Livelink workflow (e.g. 2462)</param>

        public void StartWorkflow(string workflowName, long[] attachment, int workflow_id)
        {
            // The id is reset to -1 before any server call so the error handler can tell whether a
            // process was created during this call; a value from an earlier call must not be
            // cleaned up here.
            m_nProcessId = -1;

            string txt = string.Empty;
            System.Web.Script.Serialization.JavaScriptSerializer jSearializer = new System.Web.Script.Serialization.JavaScriptSerializer();

            Dictionary<string, object> dictionaryDefinition = new Dictionary<string, object>();
            dictionaryDefinition.Add("workflow_id", workflow_id);

            Dictionary<string, object> dictionaryPostBody = new Dictionary<string, object>();
            dictionaryPostBody.Add("definition", dictionaryDefinition);
            dictionaryPostBody.Add("title", workflowName);

            // The body has the form {"definition":{"workflow_id":N},"title":name}, sent as UTF-8
            // bytes.
            txt = jSearializer.Serialize(dictionaryPostBody);
            byte[] body = Encoding.UTF8.GetBytes(txt);
            try
            {
                using (Stream pstream = new MemoryStream(body))
                {
                    var processInfo = m_draftProcesses.StartWorkflow(pstream);
                    // The response is read dynamically as results.process_id and narrowed to int;
                    // a missing member or a non-numeric value throws and lands in the cleanup
                    // below.
                    m_nProcessId = (int)((dynamic)((dynamic)processInfo).results).process_id;
                }
                var workflowStatus = m_draftProcesses.GetWorkflowStatus(m_nProcessId);

                // get attachments folder in order to copy the attachments to this folder (if any)
                m_nAttachmentFolder = (long)((dynamic)((dynamic)((dynamic)workflowStatus).results).attachments).attachment_folder_id;

                // A null or empty array skips copying, and the workflow is started without
                // attachments.
                if (attachment != null && attachment.Length > 0)
                {
                    for (int i = 0; i < attachment.Length; i++)
                    {
                        var data = new Dictionary<string, object>();
                        data["original_id"] = attachment[i];
                        data["parent_id"] = m_nAttachmentFolder;

                        var text = jSearializer.Serialize(data);
                        byte[] bodyData = Encoding.UTF8.GetBytes(text);

                        using (Stream pstream = new MemoryStream(bodyData))
                        {
                            // The target folder is given by parent_id in the JSON body, not by the
                            // first argument.
                            m_nodes.CopyNode(null, pstream);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error occurred while initiating workflow: " + ex.Message, "2.LOGSEV");
                // Cleanup happens only once the server has returned a process id; if starting the
                // workflow itself failed there is nothing to stop or delete.
                if (m_nProcessId != -1)
                {
                    // The workflow is stopped before it is deleted, and the original exception is
                    // rethrown afterwards so the caller still sees the failure.
                    StopWorkflow(m_nProcessId);
                    DeleteWorkflow(m_nProcessId);
                }
                throw;
            }
        }


        /// <summary>
        /// Starts a dummy workflow
        /// When doing an export the export object needs existing dummy
        /// process information. So we trigger such a dummy process and
        /// retrieve the generated process ID!
        /// This function is called by export transport plugins with attribute
        /// mapping values (transports reports)
        /// </summary>
        /// <param name="workflowName">The short name of the selected export
        /// workflow.</param>
        /// <param name="attachment">Array of the document ID. Every
        /// entry will be used.</param>
        /// <param name="nodeId">The DTreeID of the TRansport node to be used</param>
        /// <param name="indexingValues">The current scan indexing values; this
        /// is input for the attribute mapping function.</param>
        public void StartWorkflow(string workflowName, long[] attachment, long nodeId, IIndexingValues indexingValues, IDocument document)
        {
            // The id is reset to -1 before any server call so the error handler can tell whether a
            // process was created during this call.
            m_nProcessId = -1;

            long nWorkflowId = -1;
            string txt = string.Empty;
            System.Web.Script.Serialization.JavaScriptSerializer jSearializer = new System.Web.Script.Serialization.JavaScriptSerializer();

            // get attribute values for transport report
            Dictionary<string, object> dictWorkflowAttributes = getWorkflowAttributeValues(nodeId, workflowName, indexingValues, document, ref nWorkflowId);

            Dictionary<string, object> dictionaryDefinition = new Dictionary<string, object>();
            dictionaryDefinition.Add("workflow_id", nWorkflowId);
            // The data_packages entry is sent only when mapped attribute values exist; otherwise
            // the definition carries just workflow_id.
            if (dictWorkflowAttributes != null && dictWorkflowAttributes.Count > 0)
            {
                // This is a one-element array holding one package of Type 1 and sub_type 3, with
                // the attribute values nested under data.data.
                var dictionaryDataPackages = new Dictionary< string, object>[1];
                Dictionary<string, object> dictionaryDataPackageData = new Dictionary<string, object>();
                Dictionary<string, object> dictionaryDataPackageDataData = new Dictionary<string, object>();

                dictionaryDataPackageDataData.Add("data", dictWorkflowAttributes);
                dictionaryDataPackageData.Add("Type", 1);
                dictionaryDataPackageData.Add("sub_type", 3);
                dictionaryDataPackageData.Add("data", dictionaryDataPackageDataData);

                dictionaryDataPackages[0] = dictionaryDataPackageData;
                dictionaryDefinition.Add("data_packages", dictionaryDataPackages);
            }

            Dictionary<string, object> dictionaryPostBody = new Dictionary<string, object>();
            dictionaryPostBody.Add("definition", dictionaryDefinition);
            dictionaryPostBody.Add("title", workflowName);

            txt = jSearializer.Serialize(dictionaryPostBody);
            byte[] body = Encoding.UTF8.GetBytes(txt);
            try
            {
                using (Stream pstream = new MemoryStream(body))
                {
                    var processInfo = m_draftProcesses.StartWorkflow(pstream);
                    // The response is read dynamically as results.process_id; any failure from
                    // here on reaches the cleanup below.
                    m_nProcessId = (int)((dynamic)((dynamic)processInfo).results).process_id;
                }
                var workflowStatus = m_draftProcesses.GetWorkflowStatus(m_nProcessId);

                // get attachments folder in order to copy the attachments to this folder (if any)
                m_nAttachmentFolder = (long)((dynamic)((dynamic)((dynamic)workflowStatus).results).attachments).attachment_folder_id;

                // A null or empty array skips copying.
                if (attachment != null && attachment.Length > 0)
                {
                    for (int i = 0; i < attachment.Length; i++)
                    {
                        var data = new Dictionary<string, object>();
                        data["original_id"] = attachment[i];
                        data["parent_id"] = m_nAttachmentFolder;

                        var text = jSearializer.Serialize(data);
                        byte[] bodyData = Encoding.UTF8.GetBytes(text);

                        using (Stream pstream = new MemoryStream(bodyData))
                        {
                            m_nodes.CopyNode(null, pstream);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error occurred while initiating workflow: " + ex.Message, "2.LOGSEV");
                // Cleanup happens only once a process id was obtained; the workflow is stopped,
                // then deleted, and the exception is rethrown.
                if (m_nProcessId != -1)
                {
                    StopWorkflow(m_nProcessId);
                    DeleteWorkflow(m_nProcessId);
                }
                throw;
            }
        }
    }
}

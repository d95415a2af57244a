using System;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// Finds the target of one document's export: the folder (the configured folder path, whose
    /// placeholder folders and the dynamic folder are created on the way when they are not there
    /// yet), the document and workflow names with their placeholders filled, or the node that a
    /// barcode is linked to. It works in the session of the SessionManager.
    /// </summary>
    public class FolderManager
    {
        private readonly IIndexingValues m_IndexingValues;
        private readonly IDocument m_Document;
        private readonly ITransaction m_Transaction;

        public FolderManager(ExportLivelinkConfig config, IIndexingValues indexingValues, IDocument document, ITransaction transaction)
        {
            m_IndexingValues = indexingValues;
            m_Document = document;
            m_Transaction = transaction;
            VolID = config.FolderVolID;
            ID = config.FolderID;
        }

        /// <summary>The volume of the target folder.</summary>
        public long VolID { get; set; }

        /// <summary>The node of the target folder.</summary>
        public long ID { get; set; }

        /// <summary>
        /// Walks the configured folders: a folder of the browser is taken as it is, a placeholder
        /// folder and each part of the dynamic folder (split at a backslash or slash) are looked
        /// up by name in the folder before and created when missing. VolID and ID end at the last.
        /// </summary>
        public void CreateFolder(ExportLivelinkConfig config, IIndexingValues indexingValues, IDocument document, ITransaction transaction)
        {
            if (config.Folders != null)
                foreach (LivelinkFolder folder in config.Folders)
                {
                    if (folder.IsPlaceholder)
                        EnterFolder(Resolve(folder.Name));
                    else
                    {
                        VolID = folder.VolID;
                        ID = folder.NodeID;
                    }
                }
            foreach (string part in Resolve(config.DynamicFolder).Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
                if (part.Trim().Length > 0)
                    EnterFolder(part.Trim());
        }

        private void EnterFolder(string name)
        {
            bool alreadyCreated;
            ILapiObjectInfo folder = SessionManager.Session.CreateObject(VolID, ID, EObjectType.Folder, name, out alreadyCreated);
            VolID = folder.volumeId;
            ID = folder.nodeId;
        }

        public string GetDocumentName(ExportLivelinkConfig config, IIndexingValues indexingValues, IDocument document, ITransaction transaction)
        {
            return Resolve(config.DocumentName);
        }

        public string GetWorkflowName(ExportLivelinkConfig config, IIndexingValues indexingValues, IDocument document, ITransaction transaction)
        {
            return Resolve(config.WorkflowName);
        }

        /// <summary>
        /// Takes the node that the barcode is linked to as the target; false when the server
        /// knows no node for it.
        /// </summary>
        public bool FetchBarcodeValues(int nBarcodeValue)
        {
            long nodeId, volId;
            string docName, path;
            SessionManager.Session.GetBarcodelinkedData(nBarcodeValue, out nodeId, out volId, out docName, out path);
            if (nodeId <= 0)
                return false;
            VolID = volId;
            ID = nodeId;
            return true;
        }

        /// <summary>
        /// Fills the placeholders that the configuration dialog offers: the document's index,
        /// group, barcode, patch code and endorser, user, computer, a new GUID, batch and folder,
        /// and "&lt;field id&gt;" for each indexing field.
        /// </summary>
        private string Resolve(string template)
        {
            string name = template ?? string.Empty;
            if (name.IndexOf('<') < 0)
                return name.Trim();
            m_Transaction.ReadLock();
            try
            {
                name = name.Replace("<INDEX>", m_Document.DocumentIndex.Index);
                name = name.Replace("<GROUP>", m_Document.Group);
                name = name.Replace("<BARCODE>", GetAttribute(AttributesWrapper.Barcode));
                name = name.Replace("<PATCHCODE>", GetAttribute(AttributesWrapper.Patchcode));
                name = name.Replace("<ENDORSER>", GetAttribute(AttributesWrapper.Endorser));
                name = name.Replace("<USER>", Environment.UserName);
                name = name.Replace("<COMPUTER>", Environment.MachineName);
                name = name.Replace("<GUID>", Guid.NewGuid().ToString());
                name = name.Replace("<BATCH>", m_Document.ScanBatch.ToString());
                name = name.Replace("<FOLDER>", m_Document.ScanFolder.ToString());
                if (m_IndexingValues != null && m_IndexingValues.FieldIDs != null)
                    foreach (string id in m_IndexingValues.FieldIDs)
                    {
                        string value;
                        EIndexingValueType type;
                        m_IndexingValues.GetValueFromDocument(id, m_Document, out value, out type);
                        name = name.Replace("<" + id + ">", value);
                    }
            }
            finally
            {
                m_Transaction.ReadUnlock();
            }
            return name.Trim();
        }

        /// <summary>The first non-empty value of the page attribute, "" when no page has one.</summary>
        private string GetAttribute(string attributeName)
        {
            for (int i = 0; i < m_Document.PageCount; i++)
            {
                AttrBinary attributes = m_Document.PageAt(i)["ATTRIBUTES"] as AttrBinary;
                object value = attributes == null ? null : AttributesWrapper.GetAttribute(attributes.Data, attributeName);
                if (value is string && ((string)value).Length != 0)
                    return (string)value;
            }
            return string.Empty;
        }
    }
}

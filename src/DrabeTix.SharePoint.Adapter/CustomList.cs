/*
 * Creates folders, list items, attachments and deletions in a SharePoint custom list by building
 * Batch/Method XML and sending it through listService against listId. InsertItem creates an item
 * from a Hashtable of field values, finds the new item's ID in the service reply and then uploads
 * the source file as an attachment through AttachFileToItem. UpdateItem and RemoveDocument send
 * single-method batches and compare the first result's error code with zero. RemoveAllDocuments
 * takes the IDs from GetItemInfos, which reads GetRows, and deletes the items one by one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Xml;

using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.SharePoint.Adapter
{
    /// <summary>
    /// List variant of BaseList. Files are stored as item attachments, not as documents, so there
    /// is no link file name per item.
    /// </summary>
    public class CustomList : BaseList
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(CustomList));

        internal CustomList()
        {
        }

        /// <summary>
        /// Convert.ToString turns a null object into an empty string. Escape turns markup
        /// characters into entities, for example "A&amp;B" becomes "A&amp;amp;B", so keys and
        /// values can be put into the batch string as text.
        /// </summary>
        private static string EscapeXml(object value)
        {
            return SecurityElement.Escape(Convert.ToString(value));
        }

        public override void CreateFolder(string newFolder)
        {
            if (string.IsNullOrEmpty(newFolder))
            {
                throw new ArgumentException(string.Format(Properties.Resources.ValueIsNullOrEmpty, "newFolder"));
            }

            trace.WriteFiner("CreateFolder: " + newFolder);
            // Each level is created in turn, so "a/b/c" sends "a", then "a/b", then "a/b/c", and
            // parents exist before their children.
            string[] folderList = newFolder.Split('/');

            string tempfolder = string.Empty;
            int i = 0;
            foreach (string folder in folderList)
            {
                try
                {
                    if (i == 0)
                    {
                        tempfolder = tempfolder + folder;
                    }
                    else
                    {
                        tempfolder = tempfolder + "/" + folder;
                    }
                    i++;

                    XmlDocument xmldoc = new System.Xml.XmlDocument();
                    XmlElement elementBatch = xmldoc.CreateElement("Batch");
                    // FSObjType 1 makes the new item a folder, and BaseName is the cumulative path
                    // built so far.
                    string batch = "<Method ID='1' Cmd='New'><Field Name='ID'>New</Field><Field Name='FSObjType'>1</Field><Field Name='BaseName'>" + EscapeXml(tempfolder) + "</Field></Method>";
                    elementBatch.InnerXml = batch;
                    XmlNode resultDoc = listService.UpdateListItems(listId, elementBatch);

                }
                catch (Exception ex)
                {
                    // Only an exception thrown by the service call ends the loop. It is wrapped
                    // with the original as the inner exception, and any later levels are not
                    // attempted.
                    throw new Exception("folder create failed", ex);
                }
            }
        }

        public string[] GetAttachmentURLs(string itemID)
        {
            if (string.IsNullOrEmpty(itemID))
            {
                throw new ArgumentException(string.Format(Properties.Resources.ValueIsNullOrEmpty, "itemID"));
            }

            List<string> attachmentURLs = new List<string>();
            XmlNode nodeAttachments = listService.GetAttachmentCollection(listId, itemID);
            // Only the first child's text is added, so the returned array holds zero or one URL.
            if (nodeAttachments.ChildNodes.Count > 0)
            {
                XmlNodeList nodes = nodeAttachments.ChildNodes;
                attachmentURLs.Add(nodes[0].InnerText);
            }

            return attachmentURLs.ToArray();
        }

        public void AttachFileToItem(string itemID, string sourceFileName, string targetFilename)
        {
            if (string.IsNullOrEmpty(itemID))
            {
                throw new ArgumentException(string.Format(Properties.Resources.ValueIsNullOrEmpty, "itemID"));
            }

            if (string.IsNullOrEmpty(sourceFileName))
            {
                throw new ArgumentException(string.Format(Properties.Resources.ValueIsNullOrEmpty, "fileName"));
            }

            if (!File.Exists(sourceFileName))
            {
                throw new ArgumentException(string.Format("Filename does not exit:{0}", sourceFileName));
            }

            // The whole file is read into one byte array, and targetFilename is passed to
            // AddAttachment as the attachment name.
            FileStream fs = File.OpenRead(sourceFileName);
            byte[] b = new Byte[fs.Length];
            fs.Read(b, 0, (int)fs.Length);
            fs.Close();
            string result = listService.AddAttachment(listId, itemID, targetFilename, b);
        }

        public override string InsertItem(string sourceFile, string targetFileName, Hashtable attributes)
        {
            if (String.IsNullOrEmpty(sourceFile))
            {
                throw new ArgumentException(string.Format(Properties.Resources.ValueIsNullOrEmpty, "sourceFile"));
            }

            if (string.IsNullOrEmpty(targetFileName))
            {
                targetFileName = Path.GetFileName(sourceFile);
            }

            // Runs after the fallback to the source file name, so both a given name and a derived
            // name are cleaned.
            targetFileName = ReplaceIllegalCharacters(targetFileName);

            trace.WriteFiner(string.Format("InsertItem: '{0}' as '{1}'", sourceFile, targetFileName));
            // Titel heraus nehmen, da der Titel solange bei vielen Listen zufällig bleibt, bis ein anderer Wert die Property überschreibt.
            if (attributes != null && attributes.ContainsKey("Title"))
            {
                attributes.Remove("Title");
            }

            // Runs before the batch is built because the batch reads HierarchyFolder and
            // HierarchyFolderPath.
            if (hierarchySettings != null && hierarchySettings.Mode != HierarchyMode.None)
            {
                BuildHierarchy();
            }

            XmlDocument general = new XmlDocument();
            XmlProcessingInstruction instr = general.CreateProcessingInstruction("xml", "version='1.0'");
            general.AppendChild(instr);

            XmlElement elementBatch = general.CreateElement("Batch");
            elementBatch.SetAttribute("OnError", "Continue");
            elementBatch.SetAttribute("PreCalc", "TRUE");
            elementBatch.SetAttribute("ListVersion", "0");
            if (!string.IsNullOrEmpty(HierarchyFolder))
            {
                // The RootFolder attribute puts the new item into the hierarchy subfolder instead
                // of the list root.
                elementBatch.SetAttribute("RootFolder", Information.RootFolder + HierarchyFolderPath);
            }

            // Title is always set to the target file name. Because "Title" was removed from
            // attributes above, the batch never holds two Title fields.
            string batch = "<Method ID='1' Cmd='New'><Field Name='Title'>" + EscapeXml(targetFileName) + "</Field>";
            if (attributes != null)
            {
                foreach (string key in attributes.Keys)
                {
                    // Each Hashtable key becomes a field name, and fields follow the Hashtable's
                    // enumeration order.
                    batch += string.Format("<Field Name='{0}'>{1}</Field>", EscapeXml(key), EscapeXml(attributes[key]));
                }
            }

            batch += "</Method>";
            elementBatch.InnerXml = batch;
            // An imported copy is added to the local document. The batch sent to the service is
            // still elementBatch itself.
            XmlNode outerXml = general.ImportNode(elementBatch, true);
            general.AppendChild(outerXml);
            XmlNode resultDoc = listService.UpdateListItems(listId, elementBatch);

            ////Check for exceptions.this means that attribute could not be updated and item is created without any attributes.
            if (resultDoc.FirstChild.FirstChild.InnerText != "0x00000000")
            {
                // Any error code other than "0x00000000" in the first result is treated as a
                // failed attribute write.
                throw new Exception(Properties.Resources.CouldNotUpdateAttributes);
            }

            string id = string.Empty;
            XmlNode contentRoot = resultDoc.FirstChild;
            // Children without the ID attribute make GetNamedItem return null. The empty catch
            // swallows the resulting exception, so those children are skipped, and the first
            // non-empty ID wins.
            foreach (XmlNode node in contentRoot.ChildNodes)
            {
                try
                {
                    id = node.Attributes.GetNamedItem(SP_ID).Value.ToString();
                    if (!string.IsNullOrEmpty(id))
                    {
                        break; //Get first ID
                    }
                }
                catch (Exception)
                {
                }
            }

            // A reply with no usable ID is reported as an argument error even though the batch
            // itself succeeded.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException(Properties.Resources.CreateItemInListFailed);
            }

            if (string.IsNullOrEmpty(sourceFile))
            {
                return id;// no file found, so item was created with attributes, but no attachment
            }

            // The attachment is added only after the item exists. If attaching throws, the created
            // item stays in the list without its file.
            AttachFileToItem(id, sourceFile, targetFileName);
            return id;
        }

        /// <summary>
        /// The method has no null check for attributes, so a null Hashtable fails in the foreach
        /// below.
        /// </summary>
        public override void UpdateItem(string itemID, Hashtable attributes)
        {
            if (string.IsNullOrEmpty(itemID))
            {
                throw new ArgumentException(string.Format(Properties.Resources.ValueIsNullOrEmpty, "itemID"));
            }

            trace.WriteFiner("UpdateItem: " + itemID);
            string fieldFormat = "<Field Name='{0}'>{1}</Field>";
            XmlDocument xmldoc = new System.Xml.XmlDocument();
            XmlElement elementBatch = xmldoc.CreateElement("Batch");
            // The ID field picks the item to change, and the fields after it overwrite that item's
            // values.
            string batch = "<Method ID='1' Cmd='Update'><Field Name='ID'>" + EscapeXml(itemID) + "</Field>";
            foreach (string key in attributes.Keys)
            {
                batch += string.Format(fieldFormat, EscapeXml(key), EscapeXml(attributes[key]));
            }

            batch += "</Method>";
            elementBatch.InnerXml = batch;
            XmlNode resultDoc = listService.UpdateListItems(listId, elementBatch);

            ////Check for exceptions.this means that attribute could not be updated.
            if (resultDoc.FirstChild.FirstChild.InnerText != "0x00000000")
            {
                // This exception type lets callers tell a failed update apart from the plain
                // Exception thrown by RemoveDocument.
                throw new MossUpdateFailedExecption(Properties.Resources.CouldNotUpdateAttributes);
            }
        }

        public void RemoveDocument(string documentID)
        {
            if (string.IsNullOrEmpty(documentID))
            {
                throw new ArgumentException(string.Format(Properties.Resources.ValueIsNullOrEmpty, "documentID"));
            }

            XmlDocument xmldoc = new System.Xml.XmlDocument();
            XmlElement elementBatch = xmldoc.CreateElement("Batch");

            elementBatch.SetAttribute("OnError", "Continue");
            elementBatch.SetAttribute("ListVersion", "1");

            // The escaped ID fills the single placeholder. Only the ID is needed to delete a list
            // item.
            string batch = "<Method ID='1' Cmd='Delete'><Field Name='ID'>{0}</Field></Method>";
            elementBatch.InnerXml = string.Format(batch, EscapeXml(documentID));

            XmlNode resultDoc = listService.UpdateListItems(listId, elementBatch);

            ////Check for exceptions.this means that attribute could not be updated.
            if (resultDoc.FirstChild.FirstChild.InnerText != "0x00000000")
            {
                throw new Exception(Properties.Resources.CouldNotUpdateAttributes);
            }
        }

        public override void RemoveAllDocuments()
        {
            string[] arrayOfItems = null;
            string[] arrayOfLinkfilename = null;
            // Only the IDs are used, and the names array is null for this class anyway.
            GetItemInfos(out arrayOfItems, out arrayOfLinkfilename);
            // Items are deleted one call at a time. The first failure throws and leaves the
            // remaining items in place.
            foreach (string ID in arrayOfItems)
            {
                RemoveDocument(ID);
            }
        }

        public override void GetItemInfos(out string[] itemIDs, out string[] itemNames)
        {
            XmlNodeList nodes = GetRows();
            List<string> itemIDsList = new List<string>();
            foreach (XmlNode node in nodes)
            {
                // Rows without an ID attribute yield the placeholder "No title", which is returned
                // in the ID array like any real ID.
                string ID = node.Attributes.GetNamedItem(SP_ID) == null ? "No title" : node.Attributes.GetNamedItem(SP_ID).Value;
                itemIDsList.Add(ID);
            }

            itemIDs = itemIDsList.ToArray();

            // CustomList enthält keinen Dateinamen für den Link im Dateisystem, insofern
            // Wird NULL zurückgegeben ;kein Fehler:
            itemNames = null;
        }
    }
}

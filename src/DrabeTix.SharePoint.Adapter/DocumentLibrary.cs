using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SharePoint.Adapter.SharepointCopy;

namespace DrabeTix.SharePoint.Adapter
{
    /// <summary>
    /// DocumentLibrary Class
    /// </summary>
    public class DocumentLibrary : BaseList
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(DocumentLibrary));

        /// <summary>
        /// Fallback counter. 
        /// </summary>
        private int fallbackCount;

        #region Constructors

        /// <summary>
        /// Constructor of the DocumentLibrary.
        /// </summary>
        internal DocumentLibrary()
        {
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Creates a new folder.
        /// </summary>
        /// <param name="newFolder">A string that contains the path and name of the folder.</param>
        public override void CreateFolder(string newFolder)
        {
            if (string.IsNullOrEmpty(newFolder))
            {
                throw new ArgumentException(string.Format(Properties.Resources.ValueIsNullOrEmpty, "newFolder"));
            }

            trace.WriteFiner("CreateFolder: " + newFolder);
            var hierarchyFolder = this.hierarchyFolder;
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

                    // Folders are created over WebDAV with MKCOL, one request per cumulative
                    // level. For example, "a/b" sends MKCOL for ".../a" and then ".../a/b".
                    HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(Information.DefaulViewURLShort2 + "/" + tempfolder);
                    request.Credentials = listService.Credentials;
                    request.Method = "MKCOL";
                    HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse();
                    httpResponse.Close();
                }
                catch (WebException e)
                {
                    if (e.Status == WebExceptionStatus.ProtocolError)
                    {
                        HttpStatusCode httpStatusCode = ((HttpWebResponse)e.Response).StatusCode;

                        // 405 Method Not Allowed is taken to mean the folder already exists, so
                        // that level is skipped and the next is tried. Every other failure
                        // propagates.
                        if (httpStatusCode == HttpStatusCode.MethodNotAllowed)
                        {
                            e.Response.Close();
                            continue;
                        }
                    }

                    throw e;
                }
            }
        }

        /// <summary>
        ///  Remove the substring "Forms" from a given url.
        /// </summary>
        /// <param name="url">Url string, which should be checked for "/Form".</param>
        /// <returns>A cutted Url string.</returns>
        public string RemoveFormsString(string url)
        {
            // Cuts at the first "/Forms", case-sensitive. For example,
            // "site/Docs/Forms/AllItems.aspx" becomes "site/Docs". A URL without it is returned
            // unchanged.
            string strReturn = "";
            int index = url.IndexOf("/Forms");
            if (index != -1)
            {
                strReturn = url.Substring(0, index);
            }
            else
            {
                strReturn = url;
            }
            return strReturn;
        }

        /// <summary>
        /// Writing log during InsertItem(). 
        /// </summary>
        /// <param name="s">String to add to the log.</param>
        public void Log(string s)
        {
            // Each entry goes both to TraceLog and to the tracer, so the upload steps can be read
            // from TraceLog after the call.
            TraceLog.Add(s);
            trace.WriteFine(s);
        }

        /// <summary>
        /// Uploads a file with its attributes into this document library.
        /// </summary>
        /// <param name="sourceFile">The source file name.</param>
        /// <param name="targetFileName">The target file name to be used in SharePoint.</param>
        /// <param name="attributes">The attributes of the file.</param>
        /// <returns>An string with the itemID.</returns>
        public override string InsertItem(string sourceFile, string targetFileName, Hashtable attributes)
        {
            Log(DateTime.Now.ToShortDateString() + ", " + DateTime.Now.ToShortTimeString());
            if (String.IsNullOrEmpty(sourceFile))
            {
                throw new ArgumentException(string.Format(Properties.Resources.ValueIsNullOrEmpty, "sourceFile"));
            }
            Log("File to upload: '" + sourceFile + "'");

            if (string.IsNullOrEmpty(targetFileName))
            {
                targetFileName = Path.GetFileName(sourceFile);
            }

            targetFileName = ReplaceIllegalCharacters(targetFileName);
            Log(string.Format("Upload as: '{0}'", targetFileName));

            if (hierarchySettings != null && hierarchySettings.Mode != HierarchyMode.None)
            {
                // This must run before the destination URL is built, since that URL includes
                // HierarchyFolderPath.
                BuildHierarchy();
            }

            String destinationFile = string.Format("{0}/{1}", Information.DefaulViewURLShort2 + HierarchyFolderPath, targetFileName);
            // The whole file is read into memory, because CopyIntoItems takes the content as one
            // byte array.
            byte[] dataToAdd = System.IO.File.ReadAllBytes(sourceFile);

            String[] destinationUrls = new string[] { destinationFile };

            List<FieldInformation> fieldInfoList = new List<FieldInformation>();
            if (attributes != null && attributes.Count > 0)
            {
                // Only keys matching a visible, writable column are sent; other attributes are
                // dropped without error. Unlike the list variant, Title is not removed here.
                ColumnList columnList = GetColumns(ColumnList.Range.VisibleAndWriteable);
                var cnt = 0;
                foreach (string internalName in attributes.Keys)
                {
                    Column col = columnList.GetColumn(internalName);
                    if (col != null)
                    {
                        FieldInformation fieldInfo = new FieldInformation();
                        fieldInfo.Id = new Guid(col.Id);
                        fieldInfo.InternalName = internalName;
                        fieldInfo.DisplayName = col.DisplayName;
                        fieldInfo.Value = attributes[internalName].ToString();
                        fieldInfo.Type = GetSharepointFieldType(col.Type);
                        fieldInfoList.Add(fieldInfo);
                        Log(string.Format("ValueToSet_{0}: Displayname={1}, key={2}, value={3}, Type={4}, Id={5}", ++cnt, fieldInfo.DisplayName, fieldInfo.InternalName, fieldInfo.Value, fieldInfo.Type, fieldInfo.Id));
                    }
                }
            }

            string itemID = string.Empty;
            FieldInformation[] details = fieldInfoList.ToArray();
            CopyResult[] results = null;
            Log("Upload call starts.");
            Log("CopyIntoItems param1: url=" + destinationFile);
            var cnt2 = 0;
            foreach (string sUrl in destinationUrls)
            {
                Log(string.Format("CopyIntoItems param2[]: url{0}={1}", ++cnt2, sUrl));
            }

            var cntCopyIntoSP = copyService.CopyIntoItems(destinationFile, destinationUrls, details, dataToAdd, out results);
            Log(string.Format("Upload call finished. Return value: {0}", cntCopyIntoSP));

            // Zero from CopyIntoItems is treated as success and any other value throws below. Even
            // on zero, the per-destination results are checked, and the first one with an
            // ErrorMessage throws.
            if (cntCopyIntoSP == 0)
            {
                foreach (CopyResult result in results)
                {
                    if (result != null && result.ErrorMessage != null)
                    {
                        // Fehlerprotokoll genauer schreiben:
                        Log("Result1-3: ErrorMessage==" + result.ErrorMessage);
                        Log(string.Format("Result2-3: ErrorCode=={0}", result.ErrorCode));
                        Log("Result3-3: DestinationUrl==" + result.DestinationUrl);

                        // Fehlerprotokoll in Exception reinpacken:
                        string exception = string.Empty;
                        Uri destinationFileUri = new Uri(destinationFile);
                        if (destinationFileUri.Host.Contains("."))
                        {
                            // Hinweis im Fehlerprotokoll setzen, falls eine URF per FQDN statt per IP-Adresse genutzt wird und der Upload fehlschlägt.
                            exception = string.Format("{0} Code:'{1}'. ({2})", result.ErrorMessage, result.ErrorCode, "Hint:if every upload fails: consider possible missing SharePoint alternative access paths (AAP)");
                        }
                        else
                        {
                            exception = string.Format("{0} Code:'{1}')", result.ErrorMessage, result.ErrorCode);
                        }

                        Log("InsertItem breaks with Exception=" + exception);
                        throw new ArgumentException(exception);
                    }
                }

                // Failing to find the new item's ID is only logged, so a successful upload can
                // return an empty item ID.
                try
                {
                    itemID = GetNewestItemID(targetFileName);
                    Log("GetNewestItemID(), ItemID='" + itemID + "'");
                }
                catch (Exception ex)
                {
                    Log(ex.Message);
                }
            }
            else
            {
                throw new Exception("Can NOT upload to SharePoint: " + targetFileName);
            }

            Log("InsertItem finished: " + DateTime.Now.ToShortDateString() + ", " + DateTime.Now.ToShortTimeString());
            return itemID;
        }

        /// <summary>
        /// Creates new FieldType from a given type information.
        /// </summary>
        /// <param name="type">The string type information.</param>
        /// <returns></returns>
        private static FieldType GetSharepointFieldType(string type)
        {
            // Maps the column type names handled here to FieldType. Any other name, including
            // null, falls back to Text.
            if (type == "Boolean")
            {
                return FieldType.Boolean;
            }
            else if (type == "Text")
            {
                return FieldType.Text;
            }
            else if (type == "DateTime")
            {
                return FieldType.DateTime;
            }
            else if (type == "Number")
            {
                return FieldType.Number;
            }
            else if (type == "Choice")
            {
                return FieldType.Choice;
            }
            else if (type == "Note")
            {
                return FieldType.Note;
            }
            else
            {
                return FieldType.Text;
            }
        }

        /// <summary>
        /// Returns the ItemID of the newly inserted DS file in SharePoint.
        /// </summary>
        /// <param name="searchTitle">String that contains the name of the inserted DS file.</param>
        /// <returns>An ItemID that is unique in SharePoint.</returns>
        private string GetNewestItemID(string searchTitle)
        {
            // This makes up to four queries for the ten most recently modified items, pausing one
            // second after each miss. That is about four seconds in all before falling back to
            // GetItemID.
            int index = 0;
            string itemID = string.Empty;
            XmlDocument xmldc = new System.Xml.XmlDocument();
            XmlNode queryOptionsNode = xmldc.CreateNode(XmlNodeType.Element, "Query", "");
            XmlNode viewFieldsNode = xmldc.CreateNode(XmlNodeType.Element, "ViewFields", "");
            XmlNode xmlQueryOptions = xmldc.CreateNode(XmlNodeType.Element, "QueryOptions", "");

            do
            {
                index++;
                xmlQueryOptions.InnerXml = "<IncludeMandatoryColumns>TRUE</IncludeMandatoryColumns><DateInUtc>TRUE</DateInUtc>";
                viewFieldsNode.InnerXml = "<FieldRef Name='Title' />";
                queryOptionsNode.InnerXml = "<OrderBy><FieldRef Name='Modified' Ascending='False'></FieldRef></OrderBy>";
                XmlNode serviceresult = listService.GetListItems(listId, null, queryOptionsNode, viewFieldsNode, "10", xmlQueryOptions, null);
                XmlNodeList resultNodes = serviceresult.SelectNodes("./*/*");
                foreach (XmlNode resultNode in resultNodes)
                {
                    // A row without ows_FileLeafRef throws here, which ends the search.
                    string serverFilename = resultNode.Attributes["ows_FileLeafRef"].Value;
                    // Matching is by the whole file name, with or without a leading "ID;#" part,
                    // and the first hit in newest-first order is taken.
                    if (serverFilename == searchTitle || serverFilename.EndsWith(";#" + searchTitle))
                    {
                        itemID = resultNode.Attributes[SP_ID].Value;
                        break;
                    }
                }

                // Delayed exec, anyway at the first try
                if (string.IsNullOrEmpty(itemID))
                {
                    Thread.Sleep(1000);
                }
            }
            while (index < 4 && itemID == string.Empty);

            if (string.IsNullOrEmpty(itemID))
            {
                DateTime start = DateTime.Now;

                itemID = GetItemID(searchTitle);

                DateTime stop = DateTime.Now;
                TimeSpan diff = stop - start;

                // Counts how often the full scan was needed.
                fallbackCount++;
            }

            if (string.IsNullOrEmpty(itemID))
            {
                throw new ArgumentException(Properties.Resources.UnableToGetIDForTheInsertedItem + searchTitle);
            }

            return itemID;
        }

        /// <summary>
        /// Returns ItemID of a file in SharePoint.
        /// </summary>
        /// <param name="searchTitle">String that contains the title of the searched file.</param>
        /// <returns></returns>
        public string GetItemID(string searchTitle)
        {
            string itemId = string.Empty;
            XmlDocument xmldc = new System.Xml.XmlDocument();
            XmlNode xmlViewFields = xmldc.CreateNode(XmlNodeType.Element, "ViewFields", "");
            xmlViewFields.InnerXml = "<FieldRef Name='Title'/>";
            // Scans the list's change set rather than only recent items. Rows missing either
            // attribute are skipped by the empty catch. The first whole-name match wins, and no
            // match throws.
            XmlNode xmlDoc = listService.GetListItemChanges(listId, xmlViewFields, null, null);
            ////get all the li elements (they contain attributes).
            XmlNode contentRoot = xmlDoc.FirstChild;
            foreach (XmlNode node in contentRoot.ChildNodes)
            {
                try
                {
                    string iDocFilename = node.Attributes.GetNamedItem("ows_FileLeafRef").Value.ToString();
                    if (iDocFilename == searchTitle || iDocFilename.EndsWith(";#" + searchTitle))
                    {
                        itemId = node.Attributes.GetNamedItem(SP_ID).Value.ToString();
                        break;
                    }
                }
                catch (Exception)
                {
                }
            }

            if (string.IsNullOrEmpty(itemId))
            {
                throw new ArgumentException(Properties.Resources.UnableToGetIDForTheInsertedItem + searchTitle);
            }

            return itemId;
        }

        /// <summary>
        /// Updates an item whose ID is specified in  in SharePoint.
        /// </summary>
        /// <param name="itemId">The item Id.</param>
        /// <param name="attributes">A hashtable that contains the attributes for the item.</param>
        public override void UpdateItem(string itemId, Hashtable attributes)
        {
            if (string.IsNullOrEmpty(itemId))
            {
                throw new ArgumentException(string.Format(Properties.Resources.ValueIsNullOrEmpty, "itemId"));
            }

            trace.WriteFiner("UpdateItem: " + itemId);
            ////Call the SharePoint Service.
            StringBuilder bacthFileds = new StringBuilder();
            bacthFileds.Append("<Method ID='1' Cmd='Update'><Field Name='ID'>" + EscapeXml(itemId) + "</Field>");

            // A null table is allowed; the batch then carries only the ID field.
            if (attributes != null)
            {
                foreach (string key in attributes.Keys)
                {
                    bacthFileds.Append(string.Format("<Field Name='{0}'>{1}</Field>", EscapeXml(key), EscapeXml(attributes[key])));
                }
            }

            bacthFileds.Append("</Method>"); ////plained For batch
            XmlDocument xmldoc = new System.Xml.XmlDocument();
            XmlElement elementBatch = xmldoc.CreateElement("Batch");
            elementBatch.SetAttribute("OnError", "Continue");
            elementBatch.SetAttribute("PreCalc", "TRUE");
            elementBatch.SetAttribute("ListVersion", "0");
            elementBatch.InnerXml = bacthFileds.ToString();
            XmlNode resultDoc = listService.UpdateListItems(listId, elementBatch);

            ////Check for exceptions.this means that attribute could not be updated.
            if (resultDoc.FirstChild.FirstChild.InnerText != "0x00000000")
            {
                throw new MossUpdateFailedExecption(Properties.Resources.CouldNotUpdateAttributes);
            }
        }

        /// <summary>
        /// Downloads a file from SharePoint.
        /// </summary>
        /// <param name="sourceUrl">Url of the burce file.</param>
        /// <param name="destFolder">Localfoldername with filename</param>
        public void DownloadFile(string sourceUrl, string destFolder)
        {
            if (string.IsNullOrEmpty(sourceUrl))
            {
                throw new ArgumentException(string.Format(Properties.Resources.ValueIsNullOrEmpty, "sourceUrl"));
            }

            if (string.IsNullOrEmpty(destFolder))
            {
                throw new ArgumentException(string.Format(Properties.Resources.ValueIsNullOrEmpty, "destFolder"));
            }

            Uri uri = new Uri(sourceUrl);
            WebRequest webRequest = WebRequest.Create(uri);
            webRequest.Method = "GET";
            // -1 disables the timeout, so the request waits indefinitely for the server.
            webRequest.Timeout = -1;
            webRequest.Credentials = listService.Credentials;
            WebResponse webResponse = webRequest.GetResponse();
            Stream webStream = webResponse.GetResponseStream();
            // destFolder is the full local file path, and FileMode.Create overwrites an existing
            // file.
            using (FileStream localFile = new FileStream(destFolder, FileMode.Create))
            {
                CopyStream(webStream, localFile);
            }
        }

        /// <summary>
        /// Copy the content of inStream to outStream.
        /// </summary>
        /// <param name="inStream">The source stream.</param>
        /// <param name="outStream">The destination stream.</param>
        private static void CopyStream(Stream inStream, Stream outStream)
        {
            // Reads in 1 KB blocks until Read returns 0. Only inStream is closed here; the caller
            // owns outStream.
            byte[] buffer = new byte[1024];
            while (true)
            {
                int bytes = inStream.Read(buffer, 0, buffer.Length);
                if (bytes <= 0)
                {
                    break;
                }

                outStream.Write(buffer, 0, bytes);
            }

            inStream.Close();
        }

        /// <summary>
        /// Removes a document from SharePoint.
        /// </summary>
        /// <param name="documentID">The ItemID of the document to be removed.</param>
        /// <param name="documentName">The name of the document to be removed.</param>
        public void RemoveDocument(string documentID, string documentName)
        {
            XmlDocument xmldoc = new XmlDocument();
            XmlElement elementBatch = xmldoc.CreateElement("Batch");

            elementBatch.SetAttribute("OnError", "Continue");
            elementBatch.SetAttribute("ListVersion", "1");

            // FileRef is built from the default view URL with its "/Forms" part cut off, plus the
            // document name. For example, "site/Docs" and "x.pdf" give "site/Docs/x.pdf".
            string batch = "<Method ID='1' Cmd='Delete'><Field Name='ID'>{0}</Field><Field Name='Title'>{1}</Field><Field Name='FileRef'>{2}</Field></Method>";
            string folder = Information.DefaulViewURLShort2;
            string url = string.Format("{0}/{1}", RemoveFormsString(folder), documentName);
            batch = string.Format(batch, EscapeXml(documentID), EscapeXml(documentName), EscapeXml(url));
            elementBatch.InnerXml = batch;
            XmlNode resultDoc = listService.UpdateListItems(listId, elementBatch);
            if (resultDoc.FirstChild.FirstChild.InnerText != "0x00000000")
            {
                throw new Exception("Can NOT remove document from SharePoint: " + documentName);
            }
        }

        /// <summary>
        /// Removes all documents in this document library.
        /// </summary>
        public override void RemoveAllDocuments()
        {
            int index = 0;
            string[] itemIDs;
            string[] itemNames;
            GetItemInfos(out itemIDs, out itemNames);
            // IDs and names are paired by index, so both arrays must have the same length before
            // any delete starts.
            if (itemIDs.Length != itemNames.Length)
            {
                throw new Exception("RemoveAllDocuments() can not work correctly, so not started at all.");
            }

            foreach (string itemID in itemIDs)
            {
                RemoveDocument(itemID, itemNames[index]);
                index++;
            }
        }

        /// <summary>
        /// Returns collections of item IDs and item names in this SharePoint document library.
        /// </summary>
        /// <param name="keyword">The name of the column, whose value should be returned with the ItemInfos.</param>
        /// <param name="itemIDs">The ItemIDs in SharePoint.</param>
        /// <param name="itemNames">The names in SharePoint.</param>
        protected void GetItemInfos(string keyword, out string[] itemIDs, out string[] itemNames)
        {
            XmlNodeList nodes = GetRows();
            List<string> itemIDsList = new List<string>();
            List<string> itemNamesList = new List<string>();
            foreach (XmlNode node in nodes)
            {
                string ID = node.Attributes.GetNamedItem(SP_ID) == null ? "No title" : node.Attributes.GetNamedItem(SP_ID).Value;
                // Every row must carry the keyword attribute, and a row without it throws. A row
                // without an ID gets "No title".
                string linkfilename = node.Attributes.GetNamedItem(keyword).Value;
                itemIDsList.Add(ID);
                itemNamesList.Add(linkfilename);
            }

            itemIDs = itemIDsList.ToArray();
            itemNames = itemNamesList.ToArray();
        }

        /// <summary>
        /// Returns the ItemIDs and Names from this document library in SharePoint.
        /// </summary>
        /// <param name="itemIDs">The ItemIDs in SharePoint.</param>
        /// <param name="itemNames">The names of the files in SharePoint.</param>
        public override void GetItemInfos(out string[] itemIDs, out string[] itemNames)
        {
            // Names come from the SP_LinkFilename column, and RemoveAllDocuments passes them on as
            // document names.
            GetItemInfos(SP_LinkFilename, out itemIDs, out itemNames);
        }

        #endregion Public methods

        #region Private functions

        /// <summary>
        /// Escapes a value for use as XML text or attribute content.
        /// </summary>
        /// <param name="value">The value to escape.</param>
        /// <returns>The escaped string.</returns>
        private static string EscapeXml(object value)
        {
            return SecurityElement.Escape(Convert.ToString(value));
        }

        /// <summary>
        /// Checks if a given fragment is an error fragment.
        /// </summary>
        /// <param name="ResultFragment">String with result fragment.</param>
        /// <returns>
        /// True if the fragment contains an error.
        /// False otherwise.
        /// </returns>
        private bool IsDwsErrorResult(string ResultFragment)
        {
            StringReader s = new StringReader(ResultFragment);
            XmlTextReader r = new XmlTextReader(s);
            // A null XmlResolver keeps the reader from resolving external entities or DTDs in the
            // fragment.
            r.XmlResolver = null;
            // Only the first node is read. The result is true exactly when that node is named
            // Error.
            r.Read();
            if (r.Name == "Error")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Parses a given fragment for error fragment.
        /// </summary>
        /// <param name="ErrorFragment">Fragment to parsed.</param>
        /// <param name="ErrorID">The error ID.</param>
        /// <param name="ErrorMsg">The error message.</param>
        private void ParseDwsErrorResult(string ErrorFragment, out int ErrorID, out string ErrorMsg)
        {
            StringReader s = new StringReader(ErrorFragment);
            XmlTextReader r = new XmlTextReader(s);
            r.XmlResolver = null;
            r.Read();
            r.MoveToAttribute("ID");
            r.ReadAttributeValue();
            // Convert.ToInt32 throws FormatException if the ID attribute text is not a whole
            // number.
            ErrorID = Convert.ToInt32(r.Value);
            ErrorMsg = r.ReadString();
        }

        /// <summary>
        /// Parses a single result.
        /// </summary>
        /// <param name="ResultFragment">The Result fragment to be parsed.</param>
        /// <returns>ID as string.</returns>
        private string ParseDwsSingleResult(string ResultFragment)
        {
            StringReader s = new StringReader(ResultFragment);
            XmlTextReader r = new XmlTextReader(s);
            r.XmlResolver = null;
            r.Read();
            // Returns the text content of the first element.
            return r.ReadString();
        }
        #endregion Private functions
    }
}

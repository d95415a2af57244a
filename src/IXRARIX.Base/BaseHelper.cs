/*
 * Static helpers that move data between XML documents, serialized objects, byte arrays and
 * multipart HTTP bodies. Deserialize takes a cached XmlSerializer from GetSerializer. When parsing
 * fails with a message that carries a position, it cuts the offending element out through
 * RemoveUnknownNode and FindClosingTagPos, then retries until parsing succeeds or the text stops
 * changing. Serialize goes the other way and can renumber existing "id" attributes through
 * SetNodeIDs. The CreateContent methods build multipart bodies, turning each non-null member of a
 * parameter set into an XML string part through SerializeFormatter and each Content entry into a
 * binary part. The serializer cache is one static Hashtable shared by all callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Net.Http;
using System.Net.Http.Formatting;

namespace IXRARIX.Base
{
    /// <summary>
    /// Description résumée de Helper.
    /// </summary>
    public class BaseHelper
    {
        #region Serialization

        /// <summary>
        /// Convert an XmlDocument to a byte array
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        static public byte[] ConvertToBytes(XmlDocument doc)
        {
            // The bytes are UTF-8 in every case, and OuterXml keeps the declaration text as it
            // stands in the document.
            System.Text.Encoding e = System.Text.Encoding.UTF8;
            if (doc.FirstChild.NodeType == XmlNodeType.XmlDeclaration) {
                XmlDeclaration declaration = (XmlDeclaration)doc.FirstChild;
            }
            return e.GetBytes(doc.OuterXml);
        }

        /// <summary>
        /// Converts the byte buffer to an XML document.
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        static public XmlDocument ConvertToXml(byte[] buffer)
        {
            // Loading from a stream lets XmlDocument detect the encoding from a byte order mark or
            // the declaration; an XmlException from malformed bytes reaches the caller unchanged.
            try {
                XmlDocument XMLDoc = new XmlDocument();
                using (MemoryStream fs = new MemoryStream(buffer)) {
                    XMLDoc.Load(fs);
                }
                return XMLDoc;
            }
            catch (XmlException) {
                throw;
            }
        }

        /// <summary>
        /// Converts the supplied string back to an object.
        /// </summary>
        /// <param name="serialized"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        static public object Deserialize(string serialized, Type type)
        {
            // DTDs are ignored and no resolver is set, so entity or schema references in the text
            // are not fetched while reading.
            XmlReaderSettings xs = new XmlReaderSettings();
            xs.DtdProcessing = DtdProcessing.Ignore;
            xs.XmlResolver = null;
            object ret;                                                 
            // Each pass re-reads the current text from scratch; after a failure, one element is
            // removed and the loop starts again, ending only on success or on a rethrow.
            while (true) {
                using (XmlReader r = XmlReader.Create(new StringReader(serialized), xs)) {
                    XmlSerializer s = GetSerializer(type);
                    try {
                        ret = s.Deserialize(r);
                        break;
                    }
                    catch (Exception e) {
                        // The greedy pattern keeps the last parenthesized text of the message, and
                        // the third token is read as a position: for a message ending "(3, 15)."
                        // the capture gives "3, 15.", splitting on comma, space and period gives
                        // "3", "", "15", "", and token [2] is 15, which is passed to
                        // RemoveUnknownNode.
                        Regex x = new Regex(@".*\((.*)\)");
                        if (x.IsMatch(e.Message)) {
                            int pos = int.Parse(x.Replace(e.Message, "$1").Split(new char[] { ',', ' ', '.' })[2]);
                            // A position past the end of the text cannot point at an element, so
                            // the original exception is rethrown.
                            if (pos > serialized.Length) throw;
                            string previous = serialized;
                            RemoveUnknownNode(ref serialized, pos);
                            // If removal left the text as it was, another pass would fail the same
                            // way forever, so the loop stops here.
                            if (serialized == previous) throw;
                        }
                        else throw;
                        continue;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Writes the string into a memory stream and lets the formatter read it back as T; the
        /// call blocks on the async read through Result, and the "as" cast yields null when the
        /// formatter returns something that is not a T.
        /// </summary>
        static public T DeserializeFormatter<T>(MediaTypeFormatter formatter, string str) where T : class
        {
            using (var stream = new MemoryStream())
            using (var writer = new StreamWriter(stream)) {
                writer.Write(str);
                // Flush pushes the writer's buffered characters into the stream; without it, the
                // formatter could read an empty or partial stream.
                writer.Flush();
                // Rewinding is needed because writing left the position at the end, where the
                // formatter would find nothing to read.
                stream.Position = 0;
                return formatter.ReadFromStreamAsync(typeof(T), stream, null, null).Result as T;
            }
        }
        /// <summary>
        /// Returns an Xml document for the serialized object.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="setNodeIDs"></param>
        /// <returns></returns>
        static public XmlDocument Serialize(object obj, bool setNodeIDs)
        {
            // Create a stream to serialize the object to.
            using (MemoryStream ms = new MemoryStream()) {
                // Serializer the object
                XmlSerializer s = new XmlSerializer(obj.GetType());
                // This path builds a new XmlSerializer for each call instead of using the
                // GetSerializer cache.
                s.Serialize(ms, obj);
                // Serialization leaves the position at the end, so the stream is rewound before
                // the reader loads it.
                ms.Position = 0;
                using (XmlReader sr = XmlReader.Create(ms)) {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(sr);
                    // Numbering starts at 1 and follows document order, depth first, through
                    // SetNodeIDs.
                    if (setNodeIDs) {
                        int nodeID = 1;
                        SetNodeIDs(doc, ref nodeID);
                    }
                    return doc;
                }
            }
        }

        #endregion
	
        #region XML utility functions

        /// <summary>
        /// Reads a boolean parameter from an xml document
        /// </summary>
        /// <param name="paramName"></param>
        /// <param name="_default"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        static public bool ReadXmlParamBool(string paramName, bool _default, XmlDocument doc)
        {
            // Only the first element with this tag anywhere in the document is read, and the text
            // is compared in lower case: "True" gives true, while "yes", a missing tag or any
            // exception (for example a null doc) falls through to _default.
            try {
                XmlNodeList nodes = doc.GetElementsByTagName(paramName);
                if (nodes.Count > 0) {
                    if (nodes[0].InnerText.ToLower().Equals("true")) return true;
                    else if (nodes[0].InnerText.ToLower().Equals("false")) return false;
                }
            }
            catch (Exception) { }

            return _default;
        }

        /// <summary>
        /// Sets the node IDs for the given XML node.
        /// </summary>
        /// <param name="father"></param>
        /// <param name="counter"></param>
        static private void SetNodeIDs(XmlNode father, ref int counter)
        {

            // Focus father
            XmlAttribute xmlAtrib = father.Attributes?["id"];
            // Attributes is null on nodes that are not elements, such as text, which is why the
            // lookup uses "?."; only nodes that already carry an "id" attribute get a number.
            if (xmlAtrib != null) {
                // The counter is post-incremented and passed by ref, so numbering continues across
                // siblings and subtrees: a root with an id, a child without one and a grandchild
                // with one get 1 and 2.
                xmlAtrib.Value = (counter++).ToString();
            }

            // Children are visited after their parent, which gives parents lower numbers than
            // their descendants.
            foreach (XmlNode child in father.ChildNodes) {
                SetNodeIDs(child, ref counter);
            }
        }

        /// <summary>
        /// For extracting values from the extract field.
        /// </summary>
        ///<param name="root"></param>
        ///<param name="rootTagName"></param>
        ///<param name="rootAttributeName"></param>
        ///<param name="childTagName"></param>
        ///<returns></returns>
        static public string[] ExtractDataFromXml(XmlNode root, string rootTagName, string rootAttributeName, string childTagName)
        {
            // When no matching node is found, an empty array is returned, never null.
            string[] values = new string[] { };
            // The XPath is built by concatenation and picks the first child element named
            // rootTagName, relative to root, whose "name" attribute equals rootAttributeName.
            XmlNode rootNode = root.SelectSingleNode(rootTagName + "[@name='" + rootAttributeName + "']");
            if (rootNode != null) {
                // childTagName is evaluated relative to the matched node, and the values keep
                // document order.
                XmlNodeList xmlNodes = rootNode.SelectNodes(childTagName);
                values = new string[xmlNodes.Count];
                for (int i = 0; i < xmlNodes.Count; i++) {
                    values[i] = xmlNodes[i].InnerText;
                }
            }
            return values;
        }
        /// <summary>
        /// The formatter writes the value into a memory stream, and a StreamContent over that same
        /// stream reads it back as text; both async calls are blocked on with Wait and Result.
        /// </summary>
        static public string SerializeFormatter<T>(MediaTypeFormatter formatter, T value)
        {
            string str = "";
            using (var stream = new MemoryStream())
            using (var content = new StreamContent(stream)) {
                formatter.WriteToStreamAsync(typeof(T), value, stream, content, null).Wait();
                // The formatter left the position at the end of its output, so the stream is
                // rewound before the content reads it.
                stream.Position = 0;
                str = content.ReadAsStringAsync().Result;
            }
            return str;
        }
        /// <summary>
        /// Convert the XMl to a byte array add it to the provided content list
        /// </summary>
        /// <param name="contentList"></param>
        /// <param name="xml"></param>
        /// <param name="resultIdentifier"></param>
        /// <param name="contentType"></param>
        /// <param name="compressMultipart"></param>
        static public void AddResultFile(List<Content> contentList, XmlDocument xml, string resultIdentifier, string contentType, bool compressMultipart)
        {
            // The compressed branch gzips InnerXml, which leaves out the declaration, while the
            // plain branch uses ConvertToBytes, which keeps it; both are labeled application/xml.
            Content result = new Content();
            string extension = "xml";
            string mimeType = "application/xml";
            if (compressMultipart) {
                result.BinaryData = Compress.Zip(xml.InnerXml);
            }
            else {
                result.BinaryData = BaseHelper.ConvertToBytes(xml);
            }
            result.Name = resultIdentifier;
            // For example, a resultIdentifier of "result1" gives the part name "result1" and the
            // file name "result1.xml".
            result.FileName = resultIdentifier + "." + extension;
            result.MimeType = mimeType;
            result.ContentType = contentType;
            contentList.Add(result);
        }
        /// <summary>
        /// Save incomming request with its assoiciated files into the output directory (for debug purposes)
        /// </summary>
        /// <param name="outputFolder"></param>
        /// <param name="guid"></param>
        /// <param name="storeFileName"></param>
        static public void SaveHttpRequest(string outputFolder, string guid, string storeFileName)
        {
            // Any failure is swallowed, including the case where no current HTTP context exists,
            // so callers never see an error from this method.
            try {
                // With an empty outputFolder, nothing is written.
                if (!String.IsNullOrEmpty(outputFolder)) {
                    // Each request gets its own folder named by guid under the output folder,
                    // created on first use.
                    string folderPath = Path.Combine(outputFolder, guid);
                    if (!Directory.Exists(folderPath)) {
                        Directory.CreateDirectory(folderPath);
                    }
                    // Passing true to SaveAs writes the request headers as well as the body.
                    System.Web.HttpContext.Current.Request.SaveAs(Path.Combine(folderPath, storeFileName), true);
                }
            } catch (Exception){}
        }
        /// <summary>
        /// Each non-null member of the set becomes an XML string part whose name is wrapped in
        /// double quotes; after those parts, every Content entry is added as a binary part.
        /// </summary>
        static public MultipartFormDataContent CreateContentRequest(ActionRequestSet paramSet)
        {
            MultipartFormDataContent multipartContent = new MultipartFormDataContent();
            // The multipart header's charset comes from MemberParams.defaultEncoding, the same
            // encoding used for each string part.
            multipartContent.Headers.ContentType.CharSet = MemberParams.defaultEncoding.WebName;
            XmlMediaTypeFormatter xf = new XmlMediaTypeFormatter();
            // With UseXmlSerializer set, the formatter uses XmlSerializer instead of its default
            // DataContractSerializer.
            xf.UseXmlSerializer = true;
            if (paramSet.request != null) {

                // The generic argument decides the type the formatter serializes as; most members
                // are passed as XmlElement, so their element is written out as it stands.
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<request>(xf, paramSet.request),
                MemberParams.defaultEncoding, "application/xml"), "\"request\"");
            }
            if (paramSet.extract != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<XmlElement>(xf, paramSet.extract), MemberParams.defaultEncoding, "application/xml"), "\"extract\"");
            }
            if (paramSet.get_profile_data != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<get_profile_data>(xf, paramSet.get_profile_data),
                    MemberParams.defaultEncoding, "application/xml"), "\"get_profile_data\"");
            }
            if (paramSet.create_profile != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<XmlElement>(xf, paramSet.create_profile),
                    MemberParams.defaultEncoding, "application/xml"), "\"create_profile\"");
            }
            if (paramSet.alter_profile != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<XmlElement>(xf, paramSet.alter_profile),
                    MemberParams.defaultEncoding, "application/xml"), "\"alter_profile\"");
            }
            if (paramSet.delete_profile != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<delete_profile>(xf, paramSet.delete_profile), MemberParams.defaultEncoding, "application/xml"), "\"delete_profile\"");
            }
            if (paramSet.feedback != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<feedback>(xf, paramSet.feedback),
                    MemberParams.defaultEncoding, "application/xml"), "\"feedback\"");
            }
            if (paramSet.get_snapshot_info != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<XmlElement>(xf, paramSet.get_snapshot_info), MemberParams.defaultEncoding, "application/xml"), "\"get_snapshot_info\"");
            }
            if (paramSet.get_snapshot_data != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<XmlElement>(xf, paramSet.get_snapshot_data),
                MemberParams.defaultEncoding, "application/xml"), "\"get_snapshot_data\"");
            }
            if (paramSet.set_snapshot_data != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<XmlElement>(xf, paramSet.set_snapshot_data),
                MemberParams.defaultEncoding, "application/xml"), "\"set_snapshot_data\"");
            }
            if (paramSet.create_layouts != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<XmlElement>(xf, paramSet.create_layouts),
                MemberParams.defaultEncoding, "application/xml"), "\"create_layouts\"");
            }
            if (paramSet.get_layouts != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<XmlElement>(xf, paramSet.get_layouts),
                    MemberParams.defaultEncoding, "application/xml"), "\"get_layouts\"");
            }
            if (paramSet.reset_model_data != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<XmlElement>(xf, paramSet.reset_model_data),
                    MemberParams.defaultEncoding, "application/xml"), "\"reset_model_data\"");
            }
            if (paramSet.get_system_info != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<XmlElement>(xf, paramSet.get_system_info),
                    MemberParams.defaultEncoding, "application/xml"), "\"get_system_info\"");
            }
            if (paramSet.get_trace_files != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<XmlElement>(xf, paramSet.get_trace_files),
                    MemberParams.defaultEncoding, "application/xml"), "\"get_trace_files\"");
            }
            // The raw data is added without formatting, using StringContent's default encoding and
            // media type.
            if (paramSet.RawMultipartData != null) {
                // add a raw part to the message, not interpreted; sent as is
                multipartContent.Add(new StringContent(paramSet.RawMultipartData), "\"get_layouts\"");
            }
            // content_list is enumerated without a null check here, so it must not be null, unlike
            // in CreateContentResponse.
            foreach (Content objContent in paramSet.content_list) {
                ByteArrayContent byteArrayContent = new ByteArrayContent(objContent.BinaryData);
                byteArrayContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(objContent.MimeType);
                // Content.Encoding supplies the charset when the content type has none.
                if (String.IsNullOrEmpty(byteArrayContent.Headers.ContentType.CharSet)) {
                    byteArrayContent.Headers.ContentType.CharSet = objContent.Encoding;
                }
                // The part's form name and file name come straight from the Content entry.
                multipartContent.Add(byteArrayContent, objContent.Name, objContent.FileName);
            }
            return multipartContent;
        }

        /// <summary>
        /// The response part is always added, while the extract and content parts are optional;
        /// this formatter keeps its default serializer setting, unlike the one in
        /// CreateContentRequest.
        /// </summary>
        static public MultipartFormDataContent CreateContentResponse(ActionResponseSet paramSet)
        {
            MultipartFormDataContent multipartContent = new MultipartFormDataContent();
            XmlMediaTypeFormatter xf = new XmlMediaTypeFormatter();
            multipartContent.Headers.ContentType.CharSet = MemberParams.defaultEncoding.WebName;
            multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<response>(xf, paramSet.response),
                MemberParams.defaultEncoding, "application/xml"), "\"response\"");
            // return_extract is sent under the part name "extract".
            if (paramSet.return_extract != null) {
                multipartContent.Add(new StringContent(BaseHelper.SerializeFormatter<return_extract>(xf, paramSet.return_extract),
                    MemberParams.defaultEncoding, "application/xml"), "\"extract\"");
            }
            if (paramSet.content_list != null) {
                foreach (Content objContent in paramSet.content_list) {
                    ByteArrayContent byteArrayContent = new ByteArrayContent(objContent.BinaryData);
                    // A gzip Content-Encoding header is added to every part except those with a
                    // JPEG, PNG or octet-stream MIME type and the four listed file names; the
                    // header only labels the part, and the bytes are not compressed here.
                    if (!objContent.MimeType.Equals("image/jpeg") &&
                        !objContent.MimeType.Equals("image/png") &&
                        !objContent.FileName.Equals("get_profile_data") &&
                        !objContent.FileName.Equals("get_snapshot_info") &&
                        !objContent.FileName.Equals("get_snapshot_data") &&
                        !objContent.FileName.Equals("get_layouts")
                        && !objContent.MimeType.Equals("application/octet-stream")) {
                        byteArrayContent.Headers.ContentEncoding.Add("gzip");
                    }
                    byteArrayContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(objContent.MimeType);
                    // Only application/xml parts get a charset, and after both assignments it is
                    // defaultEncoding's web name.
                    if (objContent.MimeType.Equals("application/xml") && String.IsNullOrEmpty(byteArrayContent.Headers.ContentType.CharSet)) {
                        byteArrayContent.Headers.ContentType.CharSet = objContent.Encoding;
                        byteArrayContent.Headers.ContentType.CharSet = MemberParams.defaultEncoding.WebName;
                    }
                    multipartContent.Add(byteArrayContent, objContent.Name, objContent.FileName);
                }
            }
            return multipartContent;
        }
        /// <summary>
        /// When partsToCollect is given, it receives every StringContent added to the body, in
        /// order, so the caller can inspect the parts afterwards.
        /// </summary>
        static public MultipartFormDataContent CreateContentRepository(RepoBase.RepositoryRequestSet paramSet, List<StringContent> partsToCollect = null)
        {
            MultipartFormDataContent multipartContent = new MultipartFormDataContent();
            multipartContent.Headers.ContentType.CharSet = MemberParams.defaultEncoding.WebName;
            XmlMediaTypeFormatter xf = new XmlMediaTypeFormatter();
            if (paramSet.request != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.request, "request", partsToCollect);
            }
            if (paramSet.export_data != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.export_data, "export_data", partsToCollect);
            }
            if (paramSet.import_data != null) {
                // A null formatter makes AddStringContextToMultipartForm send import_data as it
                // stands when it is a string.
                AddStringContextToMultipartForm(null, multipartContent, paramSet.import_data, "import_data", partsToCollect);
            }
            if (paramSet.create_profile != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.create_profile, "create_profile", partsToCollect);
            }
            if (paramSet.alter_profile != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.alter_profile, "alter_profile", partsToCollect);
            }
            if (paramSet.get_profile != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.get_profile, "get_profile", partsToCollect);
            }
            if (paramSet.get_all_profile_ids != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.get_all_profile_ids, "get_all_profile_ids", partsToCollect);
            }
            if (paramSet.delete_profile != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.delete_profile, "delete_profile", partsToCollect);
            }
            if (paramSet.set_model_data != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.set_model_data, "set_model_data", partsToCollect);
            }
            if (paramSet.get_model_data != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.get_model_data, "get_model_data", partsToCollect);
            }
            if (paramSet.get_snapshot_info != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.get_snapshot_info, "get_snapshot_info", partsToCollect);
            }
            if (paramSet.get_snapshot_data != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.get_snapshot_data, "get_snapshot_data", partsToCollect);
            }
            if (paramSet.set_snapshot_data != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.set_snapshot_data, "set_snapshot_data", partsToCollect);
            }
            if (paramSet.create_layouts != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.create_layouts, "create_layouts", partsToCollect);
            }
            if (paramSet.create_layout != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.create_layout, "create_layout", partsToCollect);
            }
            if (paramSet.search_layout != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.search_layout, "search_layout", partsToCollect);
            }
            if (paramSet.get_layouts != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.get_layouts, "get_layouts", partsToCollect);
            }

            if (paramSet.set_temp_data != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.set_temp_data, "set_temp_data", partsToCollect);
            }

            if (paramSet.get_temp_data != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.get_temp_data, "get_temp_data", partsToCollect);
            }

            if (paramSet.delete_temp_data != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.delete_temp_data, "delete_temp_data", partsToCollect);
            }

            if (paramSet.delete_all_trained_data != null) {
                AddStringContextToMultipartForm(xf, multipartContent, paramSet.delete_all_trained_data, "delete_all_trained_data", partsToCollect);
            }



            // The raw part is named by request.action_id, so request must be non-null whenever
            // raw_multipart_data is set.
            if (paramSet.raw_multipart_data != null) {
                AddStringContextToMultipartForm(null, multipartContent, paramSet.raw_multipart_data, paramSet.request.action_id, partsToCollect);
            }
            
            return multipartContent;
        }

        /// <summary>
        /// The same StringContent instance goes into both the collector list and the multipart
        /// body, and the part name is wrapped in double quotes.
        /// </summary>
        static void AddStringContextToMultipartForm<T>(XmlMediaTypeFormatter xf, MultipartFormDataContent mpContainer, T value, string contentName, List<StringContent> partsToCollect = null)
        {
            StringContent content;
            // A raw string is sent unchanged only when no formatter is passed; otherwise the value
            // is serialized with xf.
            if (xf == null && (value is string)) content = new StringContent(value as string, MemberParams.defaultEncoding, "application/xml");
            else content = new StringContent(BaseHelper.SerializeFormatter<T>(xf, value), MemberParams.defaultEncoding, "application/xml");
            if (partsToCollect != null) partsToCollect.Add(content);
            mpContainer.Add(content, "\"" + contentName + "\"");
        }

        /// <summary>
        /// Removes an unknown node.
        /// </summary>
        /// <param name="serialzed">The serialized text.</param>
        /// <param name="pos">The POS.</param>
        static private void RemoveUnknownNode(ref string serialzed, int pos)
        {
            // Removes the element that contains pos, together with its content: for
            // "<a><x>1</x><b/></a>" and pos 4, the start is the "<" at 3, the close "</x>" ends at
            // 10, and the result is "<a><b/></a>"; for "<a><y/></a>" and pos 4, the "/" before the
            // first ">" marks a self-closing tag, and the result is "<a></a>".
            int k = pos;

            // A negative position leaves the text unchanged, and Deserialize then rethrows.
            if (k >= 0) {
                //find unknown element start
                string t = serialzed.Substring(0, k);
                // The nearest "<" before pos is taken as the start of the element.
                int j = t.LastIndexOf("<");

                //decide whether it is a  '/>' ends, or '>' ends
                int l = serialzed.IndexOf(">", k);
                if (serialzed[l - 1] != '/')                //'>' ends
                {
                    //find unknown element end, we need to calc whether the elements is an embedded element
                    l = FindClosingTagPos(serialzed.Substring(j));
                    // FindClosingTagPos returns an index relative to the substring, so j is added
                    // back to make it absolute in the full text.
                    l += j;
                }

                t = serialzed.Substring(0, j);
                // Everything after the closing ">" at l is kept.
                string f = serialzed.Substring(l + 1);

                serialzed = t + f;
            }
        }
        /// <summary>
        /// Finds the closing tag position.
        /// </summary>
        /// <param name="nodestart">The nodestart.</param>
        /// <returns></returns>
        private static int FindClosingTagPos(string nodestart)
        {
            // Returns the index of the ">" that ends the first "</tag>" reached while every "<"
            // seen is balanced by a ">", or -1 when none is found; for "<x>1</x><b/>" the tag is
            // "x" and the result is 7.
            int pos = -1;
            int rank = 0;
            //find start tag's tag name

            int i = nodestart.IndexOfAny(new char[] { ' ', '\t', '\r', '\n', '/', '>' }, 1);
            string tag = nodestart.Substring(1, i - 1);

            for (int k = 0; k < nodestart.Length; k++) {

                switch (nodestart[k]) {
                    case '<':
                        // rank counts "<" minus ">", so it returns to zero only right after a
                        // complete tag.
                        rank++;
                        break;
                    case '>':
                        rank--;
                        break;
                }

                // Compares the last tag.Length+3 characters up to k with "</tag>". Before that
                // many characters have been read, the comparison is skipped.
                if (rank == 0 && k + 1 >= tag.Length + 3 && nodestart.Substring(k + 1 - (tag.Length + 3), tag.Length + 3) == "</" + tag + ">") {
                    //find end tag
                    pos = k;
                    break;
                }
            }
            return pos;
        }
        /// <summary>
        /// Gets the serializer.
        /// </summary>
        /// <param name="t">The t.</param>
        /// <returns></returns>
        static private XmlSerializer GetSerializer(Type t)
        {
            // The cache is keyed by the type's full name; the Hashtable indexer returns null for a
            // missing key, which triggers creation and storage.
            XmlSerializer ret = (XmlSerializer)serializers[t.FullName];
            if (ret == null) {
                ret = new XmlSerializer(t);
                serializers[t.FullName] = ret;
            }
            return ret;
        }

        // Variables membres privées
        static private Hashtable serializers = new Hashtable();

        #endregion ///SERIALIZATION
    }
}

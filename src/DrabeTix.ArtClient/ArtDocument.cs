/*
 * Wraps one repository document, addressed by its id through an ISession, and reads or writes it
 * through the session's data access and art engine. Reads return the stored name, the page images,
 * a DataPool built from the fetched document and completed against the session schema, and
 * per-page fulltext as line/word/char XML. Update and TrainFromDataPool clone each incoming
 * Document, mark its table rows as sample rows, and check every field's source page against the
 * pages that carry fulltext. Only a document that passes is sent to the engine, and client events
 * are raised before and after. Most members first require a connected session.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

using BELRAVEL.Imaging;
using System.Xml;

using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Data.Xml.Schema;

using DrabeTix.Art.Repository;
using DrabeTix.Art.Engine;
using DrabeTix.ArtClient.Properties;
using System.Windows.Forms;
using Guard = DrabeTix.ArtClient.Utility.Guard;
using Table = DrabeTix.Data.Xml.Table;


namespace DrabeTix.ArtClient
{
    public class ArtDocument : IDocumentInfo
    {
        private ISession session;
        private string name;
        private string documentType;
        /// <summary>
        /// -1 marks a document that has no id yet. CheckConsistenceOfDocument reads any negative id
        /// as the training case, and TrainFromDataPool overwrites this field with the id the engine
        /// returns.
        /// </summary>
        private int documentId = -1;

        public ArtDocument(ISession session, IDocumentInfo info)
        {
            Guard.ArgumentNotNull(session, "session");
            Guard.ArgumentNotNull(info, "info");

            this.session = session;
            documentId = info.DocumentId;
            name = info.Name;
            documentType = info.DocumentType;
        }

        public ArtDocument(ISession session, int documentId, string name, string documentType)
        {
            Guard.ArgumentNotNull(session, "session");

            this.session = session;
            this.documentId = documentId;
            this.name = name;
            this.documentType = documentType;
        }

        /// <summary>
        /// Name and type stay null here; GetDocumentInfo and NameFromRepository read them from the
        /// repository instead.
        /// </summary>
        public ArtDocument(ISession session, int documentId)
        {
            Guard.ArgumentNotNull(session, "session");

            this.session = session;
            this.documentId = documentId;
            this.name = null;
            this.documentType = null;
        }

        public string Name
        {
            get { return name; }
        }

        public int DocumentId
        {
            get { return documentId; }
        }

        public string DocumentType
        {
            get { return documentType; }
        }

        public string NameFromRepository
        {
            get
            {
                // Reads the stored document without its fields on every access, so the result can
                // differ from Name, which keeps the value given at construction.
                DocumentV3 doc = session.DataAccess.GetDocument(documentId, false);
                return doc.Name;
            }
        }

        public int ImageCount
        {
            get
            {                
                Guard.SessionIsConnected(session);
                int count = session.DataAccess.GetImageCount(documentId);
                return count;
            }
        }

        public List<Image> Images
        {
            get
            {
                Guard.SessionIsConnected(session);

                // ImageCount checks the session again and asks the repository for the count.
                // Images are then fetched one by one by page index, from 0 to count-1, so the list
                // is in page order.
                int count = ImageCount;
                List<Image> images = new List<Image>(count);

                for (int i = 0; i < count; i++)
                {
                    ImageV3 image = session.DataAccess.GetImage(documentId, i);
                    images.Add(new Image(image.Data));
                }

                return images;
            }
        }

        public DataPool DataPool
        {
            get
            {
                Guard.SessionIsConnected(session);

                // The engine must return a DocumentData whose Doc is set; a missing Doc becomes an
                // ArtRepositoryException naming the id.
                DocumentData docData = session.Repository.ArtTransformerEngine.ArtEngine.FetchDocument(documentId);

                if (docData.Doc == null)
                {
                    throw new ArtRepositoryException(string.Format("Sample to docId {0} does not exist.", documentId));
                }

                DataPool pool = new DataPool();
                // The fetched node is imported into the new pool before it is added as that pool's
                // only document.
                Document node = pool.ImportNode(docData.Doc) as Document;
                pool.RootNode.Documents.Add(node);

                if (session.Schema != null)
                {
                    // With a schema loaded, the document is matched by name against the schema
                    // root's child items, and only the first match counts. If that item has a base
                    // type, the document is completed from that type with its data marked
                    // Unchanged; otherwise it is left as fetched.
                    var doc = pool.RootNode.Documents[0];
                    foreach (SchemaItem item in session.Schema.RootType.Children)
                    {
                        if (item.Name.Equals(doc.Name))
                        {
                            if (string.IsNullOrEmpty(item.BaseType))
                            {
                                break;
                            }
                            else
                            {
                                session.Schema.CompleteData(doc, item.BaseType, DataState.Unchanged);
                                break;
                            }
                        }
                    }
                }
                return pool;
            }
        }

        public Image GetImage(int index)
        {
            Guard.SessionIsConnected(session);

            // Unlike the Images property, a missing image here yields null instead of an Image.
            ImageV3 image = session.DataAccess.GetImage(documentId, index);
            if (image == null)
            {
                return null;
            }
            else
            {
                return new Image(image.Data);
            }
        }

        /// <summary>
        /// Fills a page empty with image and complete text from database
        /// </summary>
        /// <param name="page">Page to be filled</param>
        /// <param name="sourceIndex">Index of source</param>
        /// <returns>true if a page has been filled</returns>
        public bool FillPage(BELRAVEL.Data.Xml.Document.Page page, int sourceIndex)
        {
            Guard.SessionIsConnected(session);
            Guard.ArgumentNotNull(page, "page");

            // Only the parts the page lacks are fetched: fulltext when the raw text is empty, and
            // the image when its data is null or empty. A part already present is passed on as
            // null, and the provider's result is returned as is.
            XmlDocument fullText = null;
            if (String.IsNullOrEmpty(page.Text.Raw.Data))
            {
                fullText = GetFullText(sourceIndex);
            }

            Image image = null;
            if (page.Image.Data.Data == null || page.Image.Data.Data.Length == 0)
            {
                image = GetImage(sourceIndex);
            }

            bool result = BELRAVELDocumentProvider.FillPage(page, image, fullText);
            return result;
        }

        public XmlDocument GetFullText(int pageIndex)
        {
            // The output has a lines root. Each WordBox becomes one line holding one word with its
            // chars, and every element carries value and box attributes; line and word repeat the
            // same rectangle and text.
            XmlDocument fulltext = new XmlDocument();
            fulltext.AppendChild(fulltext.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\""));
            XmlElement lineRoot = fulltext.CreateElement("lines");
            fulltext.AppendChild(lineRoot);
            DocumentV3 doc = this.session.DataAccess.GetDocument(documentId, false);
            // Fulltext comes from the stored document's Compiled data. With none, or with
            // pageIndex not below the converter's page count (e.g. index 3 of a 3-page document),
            // the method returns null. A page with no words returns the document with an empty
            // lines root.
            if (doc != null && doc.Compiled != null && doc.Compiled.Length > 0)
            {
                FulltextConverter conv = new FulltextConverter();
                if (conv.GetPageCount(doc.Compiled) <= pageIndex)
                {
                    return null;
                }
                WordBox[] words = conv.ConvertPage(pageIndex, doc.Compiled);

                if (words != null && words.Length > 0)
                {

                    foreach (WordBox w in words)
                    {
                        XmlElement lineElement = fulltext.CreateElement("line");
                        lineRoot.AppendChild(lineElement);
                        WriteTextBox(lineElement, w.Rectangle, w.String);


                        XmlElement wordElement = fulltext.CreateElement("word");
                        lineElement.AppendChild(wordElement);
                        WriteTextBox(wordElement, w.Rectangle, w.String);

                        CharBox[] chars = w.CharBoxes;
                        if (chars != null && chars.Length > 0)
                        {
                            foreach (CharBox c in chars)
                            {
                                XmlElement charElement = fulltext.CreateElement("char");
                                wordElement.AppendChild(charElement);
                                WriteTextBox(charElement, c.Rectangle, c.Char.ToString());
                            }
                        }
                    }
                }
                return fulltext;
            }
            return null;
        }

        // Possible exceptions:
        //
        // ArtRepositoryException
        // ArgumentNullException
        public void Update(Document doc)
        {
            Guard.SessionIsConnected(session);
            Guard.ArgumentNotNull(doc, "document");

            // The info is built once from the fields held at call time and is used by both the
            // updating and the updated event.
            DocumentInfo documentInfo = new DocumentInfo(this.documentId, this.name, documentType);
            ArtClientEvents.Instance.FireDocumentUpdatingEvent(this, new DocumentUpdatingEventData(session, documentInfo));

            // Work is done on a clone, so the caller's document keeps its row flags and source id
            // whatever the outcome.
            Document tempDoc = (Document)doc.Clone();

            SetSampleRowFlags(tempDoc);

            var msg = CheckConsistenceOfDocument(tempDoc);
            if (string.IsNullOrEmpty(msg))
            {
                // Sources[0] is indexed without a count check, so the document must carry at least
                // one source. Its Id is set to this document's name before the engine update.
                tempDoc.Sources[0].Id = this.name;
                this.session.Repository.ArtTransformerEngine.ArtEngine.UpdateDocument(tempDoc);
            }
            else
            {
                // When the check fails, the user sees the message and nothing is sent to the
                // engine; the updated event below is raised in both cases.
                MessageBox.Show(msg, "Invalid Document", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            ArtClientEvents.Instance.FireDocumentUpdatedEvent(this, new DocumentUpdatedEventData(session, documentInfo));
        }

        // Possible exceptions:
        //
        // ArtRepositoryException
        // ArgumentNullException
        public void TrainFromDataPool(DataPool dataPool, List<Image> images)
        {
            Guard.SessionIsConnected(session);
            Guard.ArgumentNotNull(dataPool, "dataPool");
            Guard.ArgumentNotNull(images, "images");

            XmlDocument xmlDoc = dataPool.XmlDocument;
            // A null XmlDocument is replaced by an empty one; the property is not read again.
            if (null == xmlDoc)
            {
                xmlDoc = new XmlDocument();
            }

            // Each document of the pool is cloned, flagged and checked on its own. A failing one
            // is reported and skipped, while the rest are still trained.
            ArtClientEvents.Instance.FireDocumentInsertingEvent(this, new DocumentInsertingEventData(this.session));

            foreach (Document dataPoolDoc in dataPool.RootNode.Documents)
            {
                Document doc = (Document)dataPoolDoc.Clone();

                SetSampleRowFlags(doc);

                var msg = CheckConsistenceOfDocument(doc);
                if (string.IsNullOrEmpty(msg))
                {
                    DocumentData docData = new DocumentData(doc);
                    // The engine's returned id replaces documentId on each success, so after the
                    // loop it holds the last trained document's id. If that id is non-negative,
                    // later documents in the same loop are checked against the stored page count
                    // of that document.
                    this.documentId = session.Repository.ArtTransformerEngine.ArtEngine.TrainDocument(docData);
                }
                else
                {
                    MessageBox.Show(msg, "Invalid Document", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // The inserted event carries the id as it stands after the loop, which is still the
            // earlier value if no document passed the check.
            DocumentInfo docInfo = new DocumentInfo(this.documentId, this.name, documentType);
            ArtClientEvents.Instance.FireDocumentInsertedEvent(this, new DocumentInsertedEventData(session, docInfo));
        }

        public IDocumentInfo GetDocumentInfo()
        {
            // Unlike Name and DocumentType, these values come from the repository, and a missing
            // document throws ArtRepositoryException.
            DocumentV3 doc = RepositoryDocument(false);
            return new DocumentInfo(doc.DocumentId, doc.Name, doc.DocumentType);
        }

        /// <summary>
        /// Returns an empty string when every field is consistent. Otherwise it returns one message
        /// listing each problem, which the callers show before skipping the save.
        /// </summary>
        private string CheckConsistenceOfDocument(Document doc)
        {
            string retMsg = "";
            int fulltextCnt = 0;

            // When the document already has an id, the number of pages with fulltext comes from
            // the stored compiled data; it counts 0 if none is stored.
            if (this.documentId >= 0)
            {
                DocumentV3 dbdoc = this.session.DataAccess.GetDocument(this.documentId, false);
                if (dbdoc != null && dbdoc.Compiled != null && dbdoc.Compiled.Length > 0)
                {
                    FulltextConverter conv = new FulltextConverter();
                    fulltextCnt = conv.GetPageCount(dbdoc.Compiled);
                }

            }
            else
            {
                // in case of training only, a source zone must have a fulltext, otherwise it will not be declared as a source
                fulltextCnt = ArtDataPoolHelper.GetFulltextCount(doc);
            }

            // Table fields are checked cell by cell across all rows; the table field itself is not
            // checked for a source.
            foreach (Field field in doc.Fields)
            {
                if (field is Table)
                {
                    // walk through all fields in a table
                    foreach (TableRow tr in ((Table)field).Rows)
                    {
                        foreach (Field trf in tr.Fields)
                        {
                            retMsg += CheckField(doc, trf, fulltextCnt);
                        }
                    }
                }
                else
                {
                    retMsg += CheckField(doc, field, fulltextCnt);
                }
            }

            if (retMsg != "")
            {
                // When fewer pages have fulltext than the document has sources, a header explains
                // this (e.g. "Only 2 of 3 page(s) have fulltext(s).") and the collected lines
                // follow it.
                if (fulltextCnt < doc.Sources.Count)
                {
                    retMsg = string.Format("Only {0} of {1} page(s) have fulltext(s).\n" +
                            "Please select the fields on pages with fulltext.\n" +
                            "If not possible, please adapt the application.\n\n" +
                            "{2}" +
                            "Document will not not be saved.", fulltextCnt, doc.Sources.Count, retMsg);
                }
                else
                {
                    retMsg = string.Format("{0}.\n" +
                            "Document will not not be saved.", retMsg);
                }
            }

            return retMsg;
        }

        /// <summary>
        /// The field's page is found by comparing the Guid of its first source with each document
        /// source in order. Example: with three sources and fulltextCount 2, a field on the third
        /// source gives "Image 3 of 3 does not carry fulltext for the field ...". A field with no
        /// sources yields an empty string, and one whose source is not in the document yields the
        /// no-page-image message.
        /// </summary>
        private string CheckField(Document doc, Field field, int fulltextCount)
        {
            string retMsg = "";
            bool sourceFound = false;
            if (field.Sources.Count > 0)
            {
                for (int i = 0; i < doc.Sources.Count; i++)
                {
                    if (doc.Sources[i].Guid == field.Sources[0].Guid)
                    {
                        if (i >= fulltextCount)
                        {
                            retMsg = string.Format("Image {0} of {1} does not carry fulltext for the field '{2}'.\n", i + 1, doc.Sources.Count, field.Name);                           
                        }
                        sourceFound = true;
                        break;
                    }
                }
                if (!sourceFound)
                {
                    retMsg = string.Format("There is no page image to field {0}!\n", field.Name);
                }
            }

            return retMsg;
        }

        /// <summary>
        /// Only top-level Table fields are visited. Each of their rows is marked as a sample row
        /// through ArtDataPoolHelper, and other fields are left as they are.
        /// </summary>
        private void SetSampleRowFlags(Document doc)
        {
            foreach (Field field in doc.Fields)
            {
                if (field is Table)
                {
                    Table table = field as Table;
                    foreach (TableRow row in table.Rows)
                    {
                        ArtDataPoolHelper.SetAsSampleRow(row);
                    }
                }
            }
        }

        private static void WriteTextBox(XmlElement node, System.Drawing.Rectangle rectangle, String value)
        {
            XmlAttribute valueAttribute = node.OwnerDocument.CreateAttribute("value");
            valueAttribute.Value = value;
            node.Attributes.Append(valueAttribute);

            XmlAttribute boxAttribute = node.OwnerDocument.CreateAttribute("box");
            // The box is written as X Y Width Height, which is a different order from the left
            // width top height zone strings used for the database.
            boxAttribute.Value = string.Format("{0} {1} {2} {3}",
                rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            node.Attributes.Append(boxAttribute);
        }


        // Possible exceptions:
        //
        // ArtRepositoryException
        // ArgumentException
        private DocumentV3 RepositoryDocument(bool includeFields)
        {
            Guard.SessionIsConnected(session);

            // When the repository has no such document, this throws ArtRepositoryException with
            // the resource message formatted with the id.
            DocumentV3 doc = this.session.DataAccess.GetDocument(this.documentId, includeFields);
            if (doc == null)
            {
                throw new ArtRepositoryException(
                    String.Format(CultureInfo.CurrentCulture, Resources.DocumentIdNotInRepository, this.documentId));
            }

            return doc;
        }

        /// <summary>
        /// Counts the collection's entries, each cast to TableRow, until the zero-based rowIndex is
        /// reached; a negative or too-large index returns null.
        /// </summary>
        private static TableRow GetTableRow(int rowIndex, FieldCollection fieldCollection)
        {
            int i = 0;
            foreach (TableRow row in fieldCollection)
            {
                if (i == rowIndex)
                {
                    return row;
                }
                i++;
            }

            return null;
        }

        private static Field AddField(DataPool pool, string name, FieldCollection fieldCollection, FieldV3_2 field, List<ImageSource> sources)
        {
            // An existing field of that name in the collection is reused and its value
            // overwritten; otherwise a new field is created and added.
            Field dataField = DataPoolUtil.GetField(name, fieldCollection);
            if (dataField == null)
            {
                dataField = new Field(pool, name);
                fieldCollection.Add(dataField);
            }

            dataField.Value = field.RawValue;

            int index;
            // The source index parsed from RawPosition picks the image source, and an index
            // outside the list attaches no source. The source is cloned when it already belongs to
            // the target pool and imported through the pool otherwise.
            dataField.Zone = GetRectangle(field.RawPosition, out index);
            if (index >= 0 && index < sources.Count)
            {
                ImageSource imageSource = sources[index];
                ImageSource cloneImageSource = pool == imageSource.OwnerDataPool ?
                    (ImageSource)imageSource.Clone() :
                    (ImageSource)pool.ImportNode(imageSource);
                dataField.Sources.Add(cloneImageSource);
            }

            return dataField;
        }

        /// <summary>
        /// Gets a rectangle for this field within its source.
        /// </summary>
        /// <param name="index">Private member Index</param>
        /// <returns>Rectangle with index of image</returns>
        private static System.Drawing.Rectangle GetRectangle(string zone, out int index)
        {
            // Expects five space-separated integers in the order left width top height index, as
            // MakeDbZone writes them. Example: "10 200 30 40 1" gives a rectangle at (10,30) of
            // size 200x40 and index 1. Any other number of parts gives an empty rectangle with
            // index 0, and non-numeric parts make Convert.ToInt32 throw a FormatException.
            string[] values = zone.Split(' ');
            if (values.Length != 5)
            {
                index = 0;
                return System.Drawing.Rectangle.Empty;
            }

            var left = Convert.ToInt32(values[0], CultureInfo.InvariantCulture);
            var width = Convert.ToInt32(values[1], CultureInfo.InvariantCulture);
            var top = Convert.ToInt32(values[2], CultureInfo.InvariantCulture);
            var height = Convert.ToInt32(values[3], CultureInfo.InvariantCulture);

            index = Convert.ToInt32(values[4], CultureInfo.InvariantCulture);
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(left, top, width, height);
            return rect;
        }

        // creates a space separated zone string specific for database, which consists of the following items:
        //  * left
        //  * width
        //  * top
        //  * height
        //  * index of source (-1 if no source was found for this field)
        private static string MakeDbZone(Field field, Document doc)
        {
            // The source index is the position of the first document source whose Guid equals that
            // of the field's first source. It stays -1 when the field has no source or none
            // matches. Example: left 10, top 30, size 200x40 on the second source gives "10 200 30
            // 40 1".
            int sourceIndex = -1;
            if (field.Sources.Count > 0)
            {
                var index = 0;
                foreach (Source source in doc.Sources)
                {
                    if (field.Sources[0].Guid == source.Guid)
                    {
                        sourceIndex = index;
                        break;
                    }
                    index++;
                }
            }
            return String.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4}",
                field.Zone.Left, field.Zone.Width, field.Zone.Top, field.Zone.Height, sourceIndex);
        }

        /// <summary>
        /// Non-table fields are ignored. Each row cell that has a source or a non-empty value
        /// becomes a database field named by ComposeCellDbName. rowIndex advances for every row,
        /// including rows whose cells are all skipped, so names keep each row's position in the
        /// table.
        /// </summary>
        private static void AddDataTableToDbDocument(Field field, Document doc, DocumentV3 dbDocument)
        {
            Table table = field as Table;
            if (table == null)
                return;

            int rowIndex = 0;
            foreach (TableRow tbRow in table.Rows)
            {
                foreach (Field rowField in tbRow.Fields)
                {
                    if (rowField.Sources.Count > 0 || rowField.Value.Length > 0)
                    {
                        FieldV3_2 dbField = new FieldV3_2();
                        dbField.Name = ComposeCellDbName(table.Name, rowField.Name, rowIndex);
                        dbField.RawValue = rowField.Value;
                        dbField.RawPosition = MakeDbZone(rowField, doc);
                        dbDocument.AddField(dbField);
                    }
                }
                rowIndex++;
            }
        }

        private static string ComposeCellDbName(string tableName, string cellName, int rowIndex)
        {
            // Parts are joined with a degree sign; e.g. table "Items", cell "Price", row 2 gives
            // "Items°Price°2".
            return String.Format(CultureInfo.InvariantCulture, "{0}°{1}°{2}", tableName, cellName, rowIndex);
        }

        private static void AddDataFieldToDbDocument(Field field, Document doc, DocumentV3 dbDocument)
        {
            // This is the same filter as for table cells; plain fields keep their own name and
            // also use it as the description.
            if (field.Sources.Count > 0 || field.Value.Length > 0)
            {
                FieldV3_2 dbField = new FieldV3_2();
                dbField.Name = field.Name;
                dbField.RawValue = field.Value;
                dbField.RawPosition = MakeDbZone(field, doc);
                dbField.Description = field.Name;
                dbDocument.AddField(dbField);
            }
        }
        private static bool CanImportToDatabase(Field field)
        {
            // Same filter as the field writers, and false for a null field.
            return field != null && (field.Sources.Count > 0 || field.Value.Length > 0);
        }
    }
}

using System;
using System.Collections;
using System.Diagnostics;
using System.Xml;
using System.Collections.Generic;

namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// Document implements a document, which consists of an array of one or more
    /// pages and a DocAttr-Hashmap. This map keeps all document attributes.
	/// </summary>
	public class Document : IPersistableItemXmlImpl, IDocument, IAttributeContainer, IDocAttrOwner, IAttrOwner
	{
        // **********************************************************************
        // ** Static members
        // **********************************************************************
        /// <summary>
		/// Contains all known index_name -> index_type relations.
		/// </summary>
		static Hashtable m_indexTypesTable;

		/// <summary>
		/// Each key is read from a throwaway instance's Type property, so the lookup always matches
		/// what Serialize writes into the Index element's "Type" attribute. A new index class must
		/// be added here or it cannot be loaded.
		/// </summary>
		static Document()
		{
			m_indexTypesTable = new Hashtable();
			m_indexTypesTable.Add(new DocumentIndex().Type, typeof(DocumentIndex));
			m_indexTypesTable.Add(new IndexNotRecognized().Type, typeof(IndexNotRecognized));
			m_indexTypesTable.Add(new IndexBadChecksum().Type, typeof(IndexBadChecksum));
			m_indexTypesTable.Add(new IndexRegularExpresion().Type, typeof(IndexRegularExpresion));
		}

        // **********************************************************************
        // ** Overriden members
        // **********************************************************************
        /// <summary>
		/// Creates an instance of the item. Note that you can not call 
		/// the constructor since you only can access the properties.
		/// </summary>
		/// <param name="internals">The internal interface.</param>
		/// <param name="uniqueID">The unique identifier.</param>
		public Document(IStockInternals internals, long uniqueID): base(internals, uniqueID)
		{
            // New documents start with an empty recognised index and empty strings, so the
            // Serialize null checks only matter after the file setters assign null.
            m_documentIndex = DocumentIndexByRecognitorFactory.Index(string.Empty); 
            m_group = string.Empty;
			m_sScanBatch = string.Empty;
			m_sScanFolder = string.Empty;
			m_CommandsFile = string.Empty;
			m_IXAttrFile = string.Empty;
		}

        internal void RemoveDoc()
        {
            // Pages are removed first, then persistable attributes are notified, all within a
            // single remove activation.
            using (new ItemActivatorRemove(this))
            {
                foreach (Page page in this.m_pages)
                    page.RemovePage();
                foreach (Object o in this.m_items.Values)
                    if (o is IPersistableItem)
                        (o as IPersistableItem).Removed();
            }
        }

        /// <summary>
        /// get the current state of an item
        /// </summary>
        public int DocState { get { return (int)base.State; } }

        /// <summary>
        /// Serializes the object into the the XmlWriter.
        /// </summary>
        /// <param name="writer">The XML writer into where the data should 
        /// be serialized.</param>
        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement("Document");
            SerializeAttributes(writer);
            writer.WriteEndElement();
        }

        private void SerializeAttributes(XmlWriter writer)
        {
            // Every write error is caught and traced, so a failure can leave a partly written
            // element without any exception reaching the caller.
            ISerializeableIndex serializableDocumentIndex;

            try
            {
                if (this.InitScriptExecuted)
                    writer.WriteAttributeString("InitScriptExecuted", "Yes");

                writer.WriteAttributeString(GroupAttribute, (this.m_group == null) ? string.Empty : this.m_group);
                writer.WriteAttributeString("Batch", (this.m_sScanBatch == null) ? string.Empty : this.m_sScanBatch);
                writer.WriteAttributeString("Folder", (this.m_sScanFolder == null) ? string.Empty : this.m_sScanFolder);

                serializableDocumentIndex = this.m_documentIndex as ISerializeableIndex;

                writer.WriteStartElement(IndexAttribute);
                writer.WriteAttributeString("Type", serializableDocumentIndex.Type);
                serializableDocumentIndex.Serialize(writer);
                writer.WriteEndElement();

                // Both file paths are written as CDATA so their contents need no XML escaping. A
                // null path omits the element, and loading then keeps the constructor's empty
                // string.
                if (m_CommandsFile != null)
                {
                    writer.WriteStartElement("CommandFile");
                    writer.WriteCData(m_CommandsFile);
                    writer.WriteEndElement();
                }
                if (m_IXAttrFile != null)
                {
                    writer.WriteStartElement("IXAttrFile");
                    writer.WriteCData(m_IXAttrFile);
                    writer.WriteEndElement();
                }
                // Pages are stored only by UniqueID. Loading resolves them through FindObject, so
                // the page objects must exist in the store.
                foreach (Page page in this.m_pages)
                {
                    writer.WriteStartElement("Page");
                    writer.WriteAttributeString(UniqueIDAttribute, page.UniqueID.ToString());
                    writer.WriteEndElement();
                }

                foreach (DictionaryEntry de in this.m_items)
                {
                    writer.WriteStartElement("DocAttr");
                    WriteAttribute(writer, de.Key as string, de.Value);
                    writer.WriteEndElement();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Serialize attribute-Document: " + e.Message, "2.LOGSEV");
            }
        }

        public void Deserialize(XmlReader reader)
        {
            try
            {
                InternalDeserialize(reader);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Internal DeSerialize -Document: " + e.Message, "2.LOGSEV");
            }
        }

        // **********************************************************************
        // ** IDocument implementation
        // **********************************************************************
        /// <summary>
		/// Returns the number of pages which are actually held in the Document.
		/// </summary>
		public int PageCount
		{
			get
			{
				using (new ItemActivatorRead(this))
				{
					return this.m_pages.Count;
				}
			}
		}

		/// <summary>
		/// Returns a inmutable copy of the internal list.
		/// </summary>
		public IPage[] Pages
		{
			get
			{
				using (new ItemActivatorRead(this))
				{
					IPage[] pages = new IPage[this.m_pages.Count];
					this.m_pages.CopyTo(pages);
					return pages;
				}
			}
        }

        public IPage PageAt(int pageIndex)
        { 
            using (new ItemActivatorRead(this))
            {
                return this.m_pages[pageIndex] as IPage;
            } 
        }

        public int PageIndexOf(IPage page)
        {
            using (new ItemActivatorRead(this))
            {
                return this.m_pages.IndexOf(page);
            }
        }

        public void PageRemoveAt(int pageIndex)
        {
            Debug.WriteLine("Retire Page");
            using (new ItemActivatorModify(this))
            {
                try
                {
                    Page page = this.m_pages[pageIndex] as Page;
                    page.RemovePage();
                    // The page is removed in its own right before it leaves the list. Any failure
                    // marks the transaction for rollback.
                    this.m_pages.RemoveAt(pageIndex);

                    this.m_Internals.NotifyPageRemoved(page);
                }
                catch (Exception exc)
                {
                    this.m_Internals.MarkForRollback();
                    throw new ApplicationException("PageRemoveAt failed", exc);
                }
            }
            return;
        }

        public IPage PageCreateAndAppend()
        {
            Debug.WriteLine("Create Page");
            using (new ItemActivatorModify(this))
            {
                try
                {
                    // Create a new page with a new ID
                    Page newpage = (m_Internals.CreateObject(typeof(Page), UniqueIDGenerator.NewID) as Page);
                    // The new page is always appended at the end, and the document change is
                    // notified before the page creation.
                    this.m_pages.Add(newpage);
                    this.m_Internals.NotifyDocumentChanged(this);
                    this.m_Internals.NotifyPageCreated(newpage);

                    return newpage;
                }
                catch (Exception exc)
                {
                    this.m_Internals.MarkForRollback();
                    throw new ApplicationException("PageCreateAndAppend failed", exc);
                }
            }
		}

        public void PageMove(IDocument destinationDocument, int destinationIndex, int sourceIndex)
        {
            Document targetDocument = (Document)destinationDocument;
            Debug.WriteLine("Move Page");
            using (new ItemActivatorModify(this))
            {
                //Insert the page at the desired index.
                targetDocument.InsertPage(destinationIndex, this.m_pages[sourceIndex] as IPage);
                try
                {
                    //Remove the page from the old index
                    this.m_pages.RemoveAt(this == targetDocument && destinationIndex < sourceIndex ? sourceIndex + 1 : sourceIndex);
                    //Update the destinationDocument
                    this.m_Internals.NotifyDocumentChanged(this);
                }
                catch (Exception exc)
                {
                    this.m_Internals.MarkForRollback();
                    throw new ApplicationException("PageMove failed", exc);
                }
            }
        }

        /// <summary>
		/// Internal method to insert a page at the desired index.
		/// Please note, that you have to ensure that the page is removed from
		/// its current position!
		/// </summary>
		/// <param name="iIndex">
		/// Zero based index where the page is to be inserted.
		/// </param>
		/// <param name="page">
		/// A IPage instance. This method will insert the instance into the
		/// Document.
		/// </param>
		internal void InsertPage(int iIndex, IPage page) 
        {
            using (new ItemActivatorModify(this))
            {
                try
                {
                    //Insert the page at the desired index.                    
                    this.m_pages.Insert(iIndex, page);                    
                    this.m_Internals.NotifyDocumentChanged(this);                                        
                }
                catch (Exception exc)
                {
                    this.m_Internals.MarkForRollback();
                    throw new ApplicationException("InsertPage failed", exc);
                }
            }
		}
        
        public IDocumentIndex DocumentIndex
        {
            get
            {
                using (new ItemActivatorRead(this))
                {
                    return this.m_documentIndex;
                }
            }

            set
            {
                if (value == null)
                    throw new ArgumentNullException("DocumentIndex value");

                using (new ItemActivatorModify(this))
                {
                    if (this.m_buffer != null)
                        this.m_buffer.SetAttribute(IndexAttribute, value);

                    this.m_documentIndex = value;
                    this.m_Internals.NotifyDocumentChanged(this);
                }
            }
        }

        public string Group
        {
            get
            {
                using (new ItemActivatorRead(this))
                {
                    return this.m_group;
                }
            }

            set
            {
                if (value == null)
                    throw new ArgumentNullException("Group value");

                using (new ItemActivatorModify(this))
                {
                    if (this.m_buffer != null)
                        this.m_buffer.SetAttribute(GroupAttribute, value);

                    this.m_group = value;
                    this.m_Internals.NotifyDocumentChanged(this);
                }
            }
        }

        public string ScanBatch
        {
            get
            {
                using (new ItemActivatorRead(this))
                {
                    return this.m_sScanBatch;
                }
            }

            set
            {
                if (value == null)
                    throw new ArgumentNullException("Batch value");

                using (new ItemActivatorModify(this))
                {
                    if (this.m_buffer != null)
                        this.m_buffer.SetAttribute(BatchAttribute, value);

                    this.m_sScanBatch = value;
                    this.m_Internals.NotifyDocumentChanged(this);
                }
            }
        }

        public string ScanFolder
        {
            get
            {
                using (new ItemActivatorRead(this))
                {
                    return this.m_sScanFolder;
                }
            }

            set
            {
                if (value == null)
                    throw new ArgumentNullException("Folder value");

                using (new ItemActivatorModify(this))
                {
                    if (this.m_buffer != null)
                        this.m_buffer.SetAttribute(FolderAttribute, value);

                    this.m_sScanFolder = value;
                    this.m_Internals.NotifyDocumentChanged(this);
                }
            }
        }
		
		public string CommandsFile
		{
			get 
			{
				using (new ItemActivatorRead(this))
				{
					return this.m_CommandsFile;
				}
			}
			// Unlike the other string properties, null is accepted here, and no document change is
			// notified.
			set 
			{
				using (new ItemActivatorModify(this))
				{
					if (this.m_buffer != null)
					{
						this.m_buffer.SetAttribute(CommandsAttribute, value);
					}

					this.m_CommandsFile = value;
				}
			}
		}

		public string IXAttrFile
		{
			get 
			{
				using (new ItemActivatorRead(this))
				{
					return this.m_IXAttrFile;
				}
			}
			set 
			{
				using (new ItemActivatorModify(this))
				{
					if (this.m_buffer != null)
					{
						this.m_buffer.SetAttribute(IxAttrAttribute, value);
					}

					this.m_IXAttrFile = value;
				}
			}
		}

		/// <summary>
		/// Always true. Assignments are ignored.
		/// </summary>
		public bool AllowStockChange 
		{
			get { return true; }
			set { }
		}

		public bool InitScriptExecuted
		{
			get
			{
				return this.m_bInitScriptExecuted;
			}
			set
			{
				this.m_bInitScriptExecuted=value;
			}
		}

		public override void Modified()
		{
			base.Modified();
			this.m_Internals.NotifyDocumentChanged(this);
		}

		public override void Removed()
		{
			base.Removed();
			this.m_Internals.NotifyDocumentChanged(this);
		}

        

        public int Index
        {
            get { return this.nIndex; }
            set { this.nIndex = value; }
        }

		/// <summary>
		/// An empty modify activation, used only for its side effect of marking the document
		/// modified.
		/// </summary>
		public void SectionModified() 
		{
			using(new ItemActivatorModify(this)) 
			{
			}
		}
        
        #region Attributes
        public const string IndexAttribute = "Index";				//R/W	[int]
        public const string GroupAttribute = "Group";				//R/W	[string]
        public const string BatchAttribute = "ScanBatch";			//R/W	[string]
        public const string FolderAttribute = "ScanFolder";			//R/W	[string]
        public const string CommandsAttribute = "CommandsFile";		//R/W	[string]
        public const string IxAttrAttribute = "IxAttrFile";			//R/W	[string]
        public const string UniqueIDAttribute = "UniqueID";			//RO	[string]
        public const string IndexAreaAttribute = "IndexArea";		//RO	[Rectangle]
        public const string NumberAttribute = "Number";				//RO	[int]
        public const string Barcodes = "Barcodes";					//RO	[new]
        public const string Barcodes2D = "Barcodes2D";				//RO	[new]
        public const string Barcode = "Barcode";					//RO	[new]
        public const string Barcode2D = "Barcode2D";				//RO	[new]
        public const string Patchcode = "Patchcode";				//RO	[new]
        public const string OcrText = "OcrText";					//RO	[new]
        public const string Endorser = "Endorser";					//RO	[new]
        public const string FAXDetails = "FAXDetails";              //RO    [new]
        #endregion
        #region Public IAttributeContainer implementation
        public object this[string attribute]
        {
            get
            {
                // These names are computed or mirrored from fields and never come from m_items.
                // Barcodes and Barcodes2D give null when no page has any or when a page lacks an
                // ATTRIBUTES buffer.
                switch (attribute)
                {
                    case IndexAttribute:        
                        return this.DocumentIndex.Index;
                    case GroupAttribute:        
                        return this.Group;
                    case BatchAttribute:        
                        return this.ScanBatch;
                    case FolderAttribute:       
                        return this.ScanFolder;
                    case CommandsAttribute:     
                        return this.CommandsFile;
                    case IxAttrAttribute:       
                        return this.IXAttrFile;
                    case IndexAreaAttribute:    
                        return this.DocumentIndex.RecognizedArea;
                    case UniqueIDAttribute:
                        long uniqueID = this.UniqueID;
                        return uniqueID.ToString();
                    case Barcodes: 
                        return GetBarcodes(Barcodes);
                    case Barcodes2D:
                        return GetBarcodes(Barcodes2D);
                    case NumberAttribute:
                        // Index is zero based, while the exposed Number starts at 1. For example,
                        // Index 4 reads as Number 5.
                        return this.Index + 1;
                }

                using (new ItemActivatorRead(this))
                {
                    // Stored attributes take priority. A missing name containing "Indexing:"
                    // yields an empty string without a page lookup. Any other name falls back to
                    // the first page that has a non-empty value.
                    return (this.m_items.ContainsKey(attribute)) ? this.m_items[attribute] :
                        (attribute.Contains("Indexing:")) ? string.Empty :
                        GetAttribute(attribute);
                }
            }
            set
            {
                switch (attribute)
                {
                    case IndexAttribute:
                        // Any value set through the indexer is treated as user-entered via
                        // DocumentIndexByUserFactory, unlike the recognitor-built default set in
                        // the constructor.
                        this.DocumentIndex = DocumentIndexByUserFactory.Index(value.ToString());
                        break;
                    case GroupAttribute:
                        this.Group = value.ToString();
                        break;
                    case BatchAttribute:
                        this.ScanBatch = value.ToString();
                        break;
                    case FolderAttribute:
                        this.ScanFolder = value.ToString();
                        break;
                    case CommandsAttribute:
                        this.CommandsFile = value.ToString();
                        break;
                    case IxAttrAttribute:
                        this.IXAttrFile = value.ToString();
                        break;
                    default:
                        using (new ItemActivatorModify(this))
                        {
                            try
                            {
                                // A null value removes the attribute. The change is only notified
                                // when the key existed, so removing an absent key is a no-op.
                                if (value == null)
                                {
                                    if (this.m_items.ContainsKey(attribute))
                                    {
                                        this.m_items.Remove(attribute);
                                        this.m_Internals.NotifyDocumentChanged(this);
                                    }
                                }
                                else
                                {
                                    // DBNull is stored as an empty string so that it passes the
                                    // type check below.
                                    if (value.GetType() == typeof(System.DBNull))
                                        value = string.Empty;
                                    
                                    Type valueType = value.GetType();
                                    IDocAttr iDocAttr = value as IDocAttr;
                                    // Only int, long, string, bool, DateTime or IDocAttr values
                                    // are accepted. Anything else is rejected, marks the
                                    // transaction for rollback and surfaces as
                                    // ApplicationException.
                                    if (valueType != typeof(int) && valueType != typeof(long) && valueType != typeof(string) &&
                                        valueType != typeof(bool) && valueType != typeof(DateTime) && iDocAttr == null)
                                    {
                                        throw new ArgumentException(string.Format("New value ({0}) must be int, string, bool or specialization of IDocAttr", valueType));
                                    }

                                    this.m_items[attribute] = value;
                                    this.m_Internals.NotifyDocumentChanged(this);
                                    // The owner is set after storing, so the attribute can report
                                    // changes back to this document.
                                    if (iDocAttr != null)
                                        iDocAttr.SetOwner(this);
                                }
                            }
                            catch (Exception exc)
                            {
                                this.m_Internals.MarkForRollback();
                                throw new ApplicationException("this[]-set failed", exc);
                            }
                        }
                        break;
                }
            }
        }

        public void FillBuffer(IAttributeBuffer buffer)
        {
            if (buffer == null)
                return;

            // The buffer is kept so that later property setters mirror their new values into it.
            this.m_buffer = buffer; // cache buffer attribute normal

            // init de-/serializable members
            buffer.SetAttribute(IndexAttribute, this.DocumentIndex.Index);
            buffer.SetAttribute(GroupAttribute, this.m_group);
            buffer.SetAttribute(BatchAttribute, this.m_sScanBatch);
            buffer.SetAttribute(FolderAttribute, this.m_sScanFolder);
            buffer.SetAttribute(CommandsAttribute, this.m_CommandsFile);
            buffer.SetAttribute(IxAttrAttribute, this.m_IXAttrFile);
            buffer.SetAttribute(UniqueIDAttribute, this.UniqueID.ToString());

            // init other
            string[] keysArray = new string[] { Barcodes, Barcodes2D };
            Dictionary<string, ArrayList> barcodes = GetBarcodesAttributes(keysArray);
            // A key is written only when at least one page produced barcodes, so absent keys stay
            // unset in the buffer rather than empty.
            foreach (string key in keysArray)
            {
                if (barcodes.ContainsKey(key))
                    buffer.SetAttribute(key, barcodes[key].ToArray());
            }

            keysArray = new string[] { Barcode, Barcode2D, Patchcode, OcrText, Endorser, FAXDetails };
            Dictionary<string, object> attributes = GetAttributes(keysArray);
            foreach (string key in keysArray)
                buffer.SetAttribute(key, attributes[key]);

            buffer.SetAttribute(IndexAreaAttribute, this.DocumentIndex.RecognizedArea);
            buffer.SetAttribute(NumberAttribute, this.Index + 1);

            // Free attributes are written last, so one whose name matches a built-in key
            // overwrites the value set above.
            foreach (DictionaryEntry de in this.m_items)
            {
                string sKey = de.Key as string;
                buffer.SetAttribute(sKey, de.Value);
            }
        }

        public void FlushBuffer(IAttributeBuffer buffer)
        {
            string sAttrVal;

            if (buffer == null)
                return;

            using (new ItemActivatorModify(this))
            {
                ICollection keys = buffer.GetAttributeNames() as ICollection;
                foreach (string key in keys)
                {
                    switch (key)
                    {
                        case IndexAttribute:
                            sAttrVal = buffer.GetAttribute(IndexAttribute).ToString();
                            // The index is rebuilt only when its text changed. This keeps the
                            // recognitor flag and area of an unchanged index.
                            if (string.CompareOrdinal(sAttrVal, m_documentIndex.Index) != 0)
                                this.m_documentIndex = DocumentIndexByUserFactory.Index(sAttrVal);
                            break;
                        case GroupAttribute:
                            this.m_group = buffer.GetAttribute(GroupAttribute).ToString();
                            break;
                        case BatchAttribute:
                            this.m_sScanBatch = buffer.GetAttribute(BatchAttribute).ToString();
                            break;
                        case FolderAttribute:
                            this.m_sScanFolder = buffer.GetAttribute(FolderAttribute).ToString();
                            break;
                        case CommandsAttribute:
                            this.m_CommandsFile = buffer.GetAttribute(CommandsAttribute).ToString();
                            break;
                        case IxAttrAttribute:
                            this.m_IXAttrFile = buffer.GetAttribute(IxAttrAttribute).ToString();
                            break;
                        // These values are derived from pages or identity and are read-only, so
                        // edits to them in the buffer are dropped.
                        case IndexAreaAttribute:
                        case UniqueIDAttribute:
                        case Barcode:
                        case Barcodes:
                        case Barcode2D:
                        case Barcodes2D:
                        case Patchcode:
                        case OcrText:
                        case Endorser:
                        case FAXDetails:
                        case NumberAttribute:
                            break;
                        default:
                            // Unknown keys go straight into m_items without the type check or the
                            // SetOwner call that the indexer applies.
                            this.m_items[key] = buffer.GetAttribute(key);
                            break;
                    }
                }
            }
        }
        #endregion
        #region Private members
        private bool m_bInitScriptExecuted;
        private IAttributeBuffer m_buffer;
        private int nIndex;

        /// <summary>
        /// Hashtable which maintains all document attributes.
        /// </summary>
        Hashtable m_items;

        /// <summary>
        /// Contains all pages of which a document is composed.
        /// </summary>
        ArrayList m_pages;

        /// <summary>
        /// The document index.
        /// </summary>
        IDocumentIndex m_documentIndex;

        /// <summary>
        /// The group.
        /// </summary>
        string m_group;

        /// <summary>
        /// The batch.
        /// </summary>
        string m_sScanBatch;

        /// <summary>
        /// The folder.
        /// </summary>
        string m_sScanFolder;

        /// <summary>
        /// The command.
        /// </summary>
        string m_CommandsFile;

        /// <summary>
        /// The ixattr.
        /// </summary>
        string m_IXAttrFile;

		#region Item Override

		/// <summary>
		/// Serialize member of item in xml format.
		/// </summary>
		/// <param name="writer">xml writer.</param>
		protected override void InternalSerialize(XmlWriter writer)
		{
			try
			{   
				Serialize(writer);
			}
			catch (Exception e)
			{
				Trace.WriteLine("Internal Serialize -Document: " + e.Message, "2.LOGSEV");                
			}
		}

		/// <summary>
		/// Deserialize item data from xml format to member.
		/// </summary>
		/// <param name="reader">xml reader</param>
		/// <returns>true if succeeds; false otherwise.</returns>
		protected override bool InternalDeserialize(XmlReader reader)
		{
			// The page list is cleared before the element name is checked, so a reader not
			// positioned at "Document" leaves this document with no pages and a false return.
			m_pages.Clear();
		
			reader.Read();
			if (reader.Name != "Document")
			{
				return false;
			}
		
			try
			{
				// A missing attribute leaves the reader where it is, so Value then holds whatever
				// node is current. The try only guards against exceptions.
				reader.MoveToAttribute("InitScriptExecuted");
				this.InitScriptExecuted = reader.Value=="Yes";
			}
			catch
			{}

			reader.MoveToAttribute(GroupAttribute);
			this.m_group = reader.Value;

			reader.MoveToAttribute("Batch");
			this.m_sScanBatch = reader.Value;

			reader.MoveToAttribute("Folder");
			this.m_sScanFolder = reader.Value;

			while (reader.Read()) 
			{
				if (XmlNodeType.Element == reader.NodeType) 
				{				
					if (IndexAttribute == reader.Name) 
					{
						reader.MoveToAttribute("Type");
						// An unknown Type value gives a null type, and Activator.CreateInstance
						// then throws. Deserialize catches this and only traces it, so pages
						// already read stay loaded.
						Type type = m_indexTypesTable[reader.Value] as Type;
						this.m_documentIndex = Activator.CreateInstance(type) as IDocumentIndex;
						(this.m_documentIndex as ISerializeableIndex).Deserialize(reader);
					}
					else if ("CommandFile" == reader.Name)
					{
						// Only a CDATA child is taken. An empty element or plain text leaves the
						// earlier value unchanged.
						reader.Read();
						if (reader.NodeType==XmlNodeType.CDATA)
							this.m_CommandsFile = reader.Value;
					}
					else if ("IXAttrFile" == reader.Name)
					{
						reader.Read();
						if (reader.NodeType==XmlNodeType.CDATA)
							this.m_IXAttrFile = reader.Value;
					}
					else 
					{
						if ("Page" == reader.Name) 
						{
							reader.MoveToAttribute(UniqueIDAttribute);
							// A page UID of 0 ends the whole read loop, not just this element, so
							// every page and DocAttr after it in the XML is skipped.
							long pageUID = long.Parse(reader.Value);
							if (0 == pageUID) break;
							
							object page = this.m_Internals.FindObject(typeof(Page), pageUID);
							this.m_pages.Add(page);
						}

						if ("DocAttr" == reader.Name) 
						{
							string sName = null;
							// IDocAttr values are given their owner before SectionDeserialize, so
							// they are owned while reading their own section.
							object obj = ReadAttribute(reader, out sName);
							this.m_items[sName] = obj;
							if (obj is IDocAttr) 
							{
								IDocAttr docAttr = obj as IDocAttr;
								docAttr.SetOwner(this);
								docAttr.SectionDeserialize(reader);
							}

						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Release all member links when delete ojbect including :
		/// 
		/// m_items.
		/// m_pages.
		/// </summary>
		protected override void InternalFree()
		{
			// Releasing the lists makes InternalIsLoaded report false until InternalAlloc runs
			// again.
			m_pages = null;
			m_items = null;	
		}

		/// <summary>
		/// 
		/// we build two collection in this function :
		/// m_items.
		/// m_pages.
		/// </summary>
		protected override void InternalAlloc()
		{
			m_pages = new ArrayList();
			m_items = new Hashtable();
		}

		/// <summary>
		/// Check if member variable initialized.
		/// </summary>
		/// <returns>True if member variable initialized; false otherwise.</returns>
		protected override bool InternalIsLoaded()
		{
			return null != m_pages;
		}

		#endregion

        #region Helper members

        /// <summary>
        /// Accepts only this library's Page implementation and throws for null or any other IPage.
        /// </summary>
        private void IsThisPage(IPage page) 
        {
            if (page == null)
                throw new ArgumentNullException("page");
            if (page is Page)
                return;
            throw new ArgumentException("IPage argument is not the same implementation");
        }

        private object[] GetBarcodes(string attributeName)
        {
            ArrayList barcodes = new ArrayList();

            // One page without an ATTRIBUTES buffer aborts the whole scan with null, even if
            // earlier pages had barcodes.
            for (int pageIndex = 0; pageIndex < this.PageCount; pageIndex++)
            {
                AttrBinary buffer = PageAt(pageIndex)["ATTRIBUTES"] as AttrBinary;
                if (buffer == null)
                    return null;

                ArrayList pageBarcodes = AttributesWrapper.GetAttribute(buffer.Data, attributeName) as ArrayList;
                if (pageBarcodes != null)
                    barcodes.AddRange(pageBarcodes);
            }

            if (barcodes.Count == 0)
                return null;

            object[] retVal = new object[barcodes.Count];
            barcodes.CopyTo(retVal);

            return retVal;
        }

        private Dictionary<string, object> GetAttributes(string[] names)
        {
            Dictionary<string, Object> retVal = new Dictionary<string, object>(names.Length);
            int pageCount = PageCount;
            for (int pageIndex = 0; pageIndex < pageCount; pageIndex++)
            {
                Dictionary<string, Object> addedAttributesCache = null;
                foreach (string name in names)
                {
                    // Each name keeps the first page's non-empty value. A page's buffer is parsed
                    // once and only when some name is still unresolved.
                    if (!retVal.ContainsKey(name))
                    {
                        if (addedAttributesCache == null)
                        {
                            AttrBinary buffer = PageAt(pageIndex)["ATTRIBUTES"] as AttrBinary;
                            // A page without a buffer skips only that page here, unlike
                            // GetBarcodes, which aborts.
                            if (buffer == null)
                                break;

                            addedAttributesCache = AttributesWrapper.GetAttributes(buffer.Data, names);
                        }
                        // FAXDetails is settled by the first page with a buffer, even to null, so
                        // later pages are never consulted for it.
                        if (name == FAXDetails)
                        {
                            if (addedAttributesCache.ContainsKey(name))
                            {
                                Hashtable faxDetails= addedAttributesCache[name] as Hashtable;
                                retVal[name] = faxDetails;                                
                            }
                            else
                                retVal[name] = null;
                            continue;
                        }
                        if (addedAttributesCache.ContainsKey(name))
                        {
                            string val = addedAttributesCache[name] as string;
                            if (val != null && val != string.Empty)
                                retVal[name] = val;
                        }
                    }
                }
            }

            // Unresolved names default to an empty string, or null for FAXDetails, so FillBuffer
            // can index every requested key.
            foreach (string name in names)
            {
                if (!retVal.ContainsKey(name))
                {
                    if (name == FAXDetails)
                        retVal[name] = null;
                    else
                        retVal[name] = string.Empty;
                }
            }

            return retVal;
        }

        private Dictionary<string, ArrayList> GetBarcodesAttributes(string[] names)
        {
            Dictionary<string, ArrayList> retVal = new Dictionary<string, ArrayList>(names.Length);

            int pageCount = PageCount;
            for (int pageIndex = 0; pageIndex < pageCount; pageIndex++)
            {
                AttrBinary buffer = PageAt(pageIndex)["ATTRIBUTES"] as AttrBinary;
                // Stops at the first page without a buffer and returns what was gathered so far.
                if (buffer == null)
                    return retVal;
                Dictionary<string, Object> attributes = AttributesWrapper.GetAttributes(buffer.Data, names);

                foreach (string name in names)
                {

                    ArrayList arr = AttributesWrapper.GetAttribute(buffer.Data, name) as ArrayList;
                    if (arr != null)
                    {
                        if (!retVal.ContainsKey(name))
                            retVal[name] = new ArrayList();
                        retVal[name].AddRange(arr);
                    }
                }               
            }

            return retVal;
        }

        private object GetAttribute(string name)
        {
            for (int pageIndex = 0; pageIndex < this.PageCount; pageIndex++)
            {
                AttrBinary buffer = PageAt(pageIndex)["ATTRIBUTES"] as AttrBinary;
                if (buffer == null)
                    return "";

                // FAXDetails comes from the first page with a buffer, even when that value is
                // null.
                if (name == FAXDetails)
                {
                    Hashtable workHashTable = AttributesWrapper.GetAttribute(buffer.Data, name) as Hashtable;
                    return workHashTable;
                }

                string val = AttributesWrapper.GetAttribute(buffer.Data, name) as string;
                if (val != null && val != "")
                    return val;
            }

            return "";
        }
		#endregion
		#endregion        
    }

    /// <summary>
	/// Implements the result from the recognition.
	/// </summary>
	internal class DocumentIndex: IDocumentIndex, ICloneable, ISerializeableIndex
	{
		public DocumentIndex(): this(string.Empty, true)
		{
		}

		/// <summary>
		/// Create a document index with given attributes.
		/// </summary>
		/// <param name="sIndex">index string</param>
		/// <param name="recognizedByRecognitor">recognited by recognitor flag</param>
		public DocumentIndex(string sIndex, bool recognizedByRecognitor)
		{
			this.m_index = sIndex;
			this.m_recognizedByRecognitor = recognizedByRecognitor;
		}
		
		/// <summary>
		/// Create document index with given attributes.
		/// </summary>
		/// <param name="sIndex">index string</param>
		/// <param name="recognizedByRecognitor">recognized by recognitor</param>
		/// <param name="top">top position in image</param>
		/// <param name="bottom">bottom pos in image</param>
		/// <param name="left">left pos in image</param>
		/// <param name="right">right pos in image</param>
		public DocumentIndex(string sIndex, bool recognizedByRecognitor, int top, int bottom, int left, int right)
		{
			this.m_index = sIndex;
			this.m_recognizedByRecognitor = recognizedByRecognitor;

			this.m_top = top;
			this.m_bottom = bottom;
			this.m_left = left;
			this.m_right = right;
		}

		///<summary>
		///Gets the data of the document index.
		///</summary>        
		///<value>data [string]</value>    
		public string Index
		{
			get { return m_index; }
		}

		/// <summary>
		/// Handler is always just called, if needed; not here (described in interface).
		/// </summary>
		public bool HandleWrongRecognized(IWrongRecognizedIndexHandler handler)
		{
			return false;
		}


		///<summary>
		///Gets a value indicating whether it is valid.
		///</summary>        
		///<value>true: valid; false: invalid [bool]</value>    
		public bool IsValid
		{
			get { return this.m_index.Length > 0; }
		}

		/// <summary>
		/// Gets a value indicating whether the recognition is done by the recognitor.
		/// This value can be false if the attributes was set manually.
		/// </summary>        
		///<value>true: recognited by recognitor; false: not [bool]</value>    
		public bool IsRecognizedByRecognitor
		{
			get { return m_recognizedByRecognitor; }
		}

		///<summary>
		///Gets the location of the document index in the image.
		///</summary>        
		///<value>A Rectangle which describes the location in the image. 
		///It will be (0,0,0,0) IsValid == false [Rectangle]</value>    
		public System.Drawing.Rectangle RecognizedArea
		{
			// The edges become a Rectangle with width = right - left and height = bottom - top.
			// For example, left 10, top 20, right 110, bottom 70 gives (10,20,100,50).
			get { return new System.Drawing.Rectangle(this.m_left, this.m_top, this.m_right - this.m_left, this.m_bottom - this.m_top); }
		}


		/// <summary>
		/// Get the index string as a informative string.
		/// </summary>
		/// <returns>index [string]</returns>
		public override string ToString()
		{
			return Index;
		}

		/// <summary>
		/// Serialize the index to xml string.
		/// </summary>
		/// <param name="writer">xml writer</param>
		public void Serialize(XmlWriter writer)
		{
			writer.WriteAttributeString("Value", m_index);
			writer.WriteAttributeString("ByRecognitor", m_recognizedByRecognitor.ToString());
			writer.WriteAttributeString("Top", m_top.ToString());
			writer.WriteAttributeString("Bottom", m_bottom.ToString());
			writer.WriteAttributeString("Left", m_left.ToString());
			writer.WriteAttributeString("Right", m_right.ToString());
		}

		/// <summary>
		/// Deserialize a object from xml.
		/// </summary>
		/// <param name="reader">xml reader</param>
		public void Deserialize(XmlReader reader)
		{
			// Attributes are read in the same order Serialize writes them. The first missing one
			// stops reading and leaves the rest at their current values.
			if (!reader.MoveToAttribute("Value"))
				return;
			m_index = reader.Value;

			if (!reader.MoveToAttribute("ByRecognitor"))
				return;
			m_recognizedByRecognitor = bool.Parse(reader.Value);

			if (!reader.MoveToAttribute("Top"))
				return;
			m_top = int.Parse(reader.Value);

			if (!reader.MoveToAttribute("Bottom"))
				return;
			m_bottom = int.Parse(reader.Value);

			if (!reader.MoveToAttribute("Left"))
				return;
			m_left = int.Parse(reader.Value);

			if (!reader.MoveToAttribute("Right"))
				return;
			m_right = int.Parse(reader.Value);
		}

		/// <summary>
		/// Gets the index type name.
		/// </summary>
		public string Type
		{
			get
			{
				return "Index";
			}
		}
		

		/// <summary>
		/// Compare one DocumentIndex with another.
		/// </summary>
		/// <param name="obj">DocumentIndex</param>
		/// <returns>true if same; false otherwise.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType()) 
			{
				return false;
			}
			DocumentIndex documentIndex = (DocumentIndex)obj;
			// The area is not compared, so indexes that differ only in position are equal.
			return Type == documentIndex.Type && Index == documentIndex.Index && IsRecognizedByRecognitor == documentIndex.IsRecognizedByRecognitor;
		}

		/// <summary>
		/// Get hash code.
		/// </summary>
		/// <returns>integer value.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode() ^ Type.GetHashCode();
		}

        public object Clone()
        {
            // The clone copies only the text and recognitor flag, so its RecognizedArea is empty.
            DocumentIndex index = new DocumentIndex(m_index, m_recognizedByRecognitor);
            return index;
        }

		private string m_index;
		private bool m_recognizedByRecognitor;

		private int m_top;
		private int m_bottom;
		private int m_left;
		private int m_right;
	}

    /// <summary>
	/// This class implements the common logic for analyzis wrong index recognition.
	/// </summary>
	internal abstract class AbstractWrongRecognizeIndex: IDocumentIndex, ICloneable, ISerializeableIndex
	{
		/// <summary>
		/// Get documnet index string.
		/// </summary>
		public string Index							{ get { return string.Empty; } }
		/// <summary>
		/// Valid? Normally not.
		/// </summary>
		public bool IsValid							{ get { return false; } }
		/// <summary>
		/// Is recognized by recognitor.
		/// </summary>
		public bool IsRecognizedByRecognitor		{ get { return true; } }
		/// <summary>
		/// recognized area, not used anyway.
		/// </summary>
		public System.Drawing.Rectangle RecognizedArea	{ get { return new System.Drawing.Rectangle(0, 0, 0, 0); } }

		/// <summary>
		/// Handle wrong recognition. Here up for specialisation.
		/// </summary>
		/// <param name="handler">handler object.</param>
		/// <returns>handle success.</returns>
		public abstract bool HandleWrongRecognized(IWrongRecognizedIndexHandler handler);

		/// <summary>
		/// index type. up for specialisation.
		/// </summary>
		public abstract string Type { get; }

		/// <summary>
		/// Serialize in xml stream.
		/// </summary>
		/// <param name="writer">xml writer.</param>
		public void Serialize(XmlWriter writer)
		{
		}

		/// <summary>
		/// Deserialize from xml stream.
		/// </summary>
		/// <param name="reader">xml reader.</param>
		public void Deserialize(XmlReader reader)
		{
		}

		/// <summary>
		/// Compare one wrong recognized index with another.
		/// </summary>
		/// <param name="obj">the other</param>
		/// <returns>true if same; false otherwise.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType()) 
			{
				return false;
			}
			ISerializeableIndex index = (ISerializeableIndex)obj;
			return Type == index.Type;
		}

		/// <summary>
		/// Get hash code of the object.
		/// </summary>
		/// <returns>integer value.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode() ^ Type.GetHashCode();
		}

		/// <summary>
		/// Clone a duplicated wrong-index-object.
		/// </summary>
		/// <returns>cloned object.</returns>
		public object Clone()
		{
			// The wrong-recognition types carry no state, so a fresh instance is a full copy.
			return Activator.CreateInstance(this.GetType());
		}
	}

	/// <summary>
    /// Use if not recognized.
	/// </summary>
	internal sealed class IndexNotRecognized: AbstractWrongRecognizeIndex
	{
		/// <summary>
		/// Overrided method for handling NotRecognized case.
		/// </summary>
		/// <param name="handler">handler method.</param>
		/// <returns>always true.</returns>
		public override bool HandleWrongRecognized(IWrongRecognizedIndexHandler handler)
		{
			handler.OnNotRecognized();
			return true;
		}

		/// <summary>
		/// Type name for NotRecognized.
		/// </summary>
		public override string Type
		{
			get
			{
				return "NotRecognized";
			}
		}
	}

	/// <summary>
	/// Bad checksum in index recognition.
	/// </summary>
	internal sealed class IndexBadChecksum: AbstractWrongRecognizeIndex
	{
		/// <summary>
		/// Overrided method for handling BadChecksum case.
		/// </summary>
		/// <param name="handler">handler method.</param>
		/// <returns>always true.</returns>
		public override bool HandleWrongRecognized(IWrongRecognizedIndexHandler handler)
		{
			handler.OnBadChecksum();
			return true;
		}

		/// <summary>
		/// Type name.
		/// </summary>
		public override string Type
		{
			get 
			{
				return "BadChecksum";
			}
		}
	}

	/// <summary>
	/// Failed in regular expression matching.
	/// </summary>
	internal sealed class IndexRegularExpresion: AbstractWrongRecognizeIndex
	{
		/// <summary>
		/// Overrided method for handling RegularExpresion case.
		/// </summary>
		/// <param name="handler">handler method.</param>
		/// <returns>always true.</returns>
		public override bool HandleWrongRecognized(IWrongRecognizedIndexHandler handler)
		{
			handler.OnRegularExpression();
			return true;
		}

		/// <summary>
		/// Type name.
		/// </summary>
		public override string Type
		{
			get 
			{
				return "RegularExpresion";
			}
		}
	}

    /// <summary>
    /// This class is used to clone pages in a document.
    /// </summary>
    [Serializable()]
    public class PageSerializationHelper
    {
        /// <summary>
        /// The image attribute of the page.
        /// </summary>
        public readonly System.Drawing.Bitmap Image;

        /// <summary>
        /// The ATTRIBUTES of the page.
        /// </summary>
        public readonly byte[] Attributes;

        /// <summary>
        /// The bookmarks of the page.
        /// </summary>
        public readonly string[] Bookmarks;

        /// <summary>
        /// Raw Color Data.
        /// </summary>
        public readonly byte[] RawBytes;

        /// <summary>
        /// Creates the helper from a page.
        /// </summary>
        /// <param name="transaction">Used to lock the page.</param>
        /// <param name="page">The page to be serialized.</param>
        public PageSerializationHelper(ITransaction transaction, IPage page)
        {
            // Any failure is only traced, so the helper may come back with some or all fields
            // null.
            try
            {
                if (page != null)
                {
                    using (new StockReadLock(transaction))
                    {
                        this.Image = page.Image.Data.ToBitmap();
                        this.Attributes = (page["ATTRIBUTES"] as IAttrBinary).Data;
                        this.Bookmarks = page.GetGroups();
                        if (page.Image.ColorDataAvailable)
                        {
                            this.RawBytes = page.Image.GetRawBytes();
                            // Color data may be reported as available and still yield no raw
                            // bytes. The copy then carries only the bitmap.
                            if (this.RawBytes == null)
                                Trace.WriteLine("Dualstream image or transparent pdf data cannot be copied", "2.LOGSEV");
                        }
                    }
                }
                else
                    Trace.WriteLine("PageSerializationHelper: page is null", "2.LOGSEV");

            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + Environment.NewLine + exc.StackTrace, "2.LOGSEV");
            }
        }

        /// <summary>
        /// Constructor used for serialization.
        /// </summary>
        /// <param name="info">The place where the members will be saved.</param>
        /// <param name="context">
        /// A description of the source and destination of the serialized
        /// stream specified by info.
        /// </param>
        public PageSerializationHelper(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Field names here must match those used when serializing: image, attributes,
            // bookmarks, rawbytes.
            this.Image = info.GetValue("image", typeof(System.Drawing.Bitmap)) as System.Drawing.Bitmap;
            this.Attributes = info.GetValue("attributes", typeof(byte[])) as byte[];
            this.Bookmarks = info.GetValue("bookmarks", typeof(string[])) as string[];
            this.RawBytes = info.GetValue("rawbytes", typeof(byte[])) as byte[];
        }
    }
}

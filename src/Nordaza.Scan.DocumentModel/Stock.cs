/*
 * Holds a stock's ordered list of documents and a table of named stock attributes, read and
 * changed inside item activator scopes. Creating, removing and moving documents, and writing
 * through the indexer, notify that the stock changed. In those operations a failure marks the
 * transaction for rollback and is rethrown wrapped in ApplicationException. The XML form lists
 * StockAttr elements followed by Document elements that carry only a UniqueID. Deserializing
 * resolves those IDs back to objects through FindObject.
 */
using System;
using System.Xml;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.DocumentModel
{
	[
	Guid("E4C422C2-7E8D-4b31-AC7B-DF9587FCA85B"),
	ComVisible(true)
	]
	public class Stock : IPersistableItemXmlImpl, IStock, IAttributeContainer, IStockAttrOwner, IAttrOwner
	{
		/// <summary>
		/// Null until InternalAlloc; InternalIsLoaded looks only at this list, not at m_items.
		/// </summary>
		private ArrayList m_documents;
		private Hashtable m_items;

		#region IPrivateImpl_Stock Members

		public Stock(IStockInternals internals, long uniqueID) : base(internals, uniqueID)
		{
			m_documents = null;
		}
		#endregion

		#region IStock Members

		public int DocumentCount
		{
			get
			{
				using (new ItemActivatorRead(this))
					return m_documents.Count;
			}
		}

		public IDocument [] Documents
		{
			get
			{
				using (new ItemActivatorRead(this))
				{
					IDocument [] result = new IDocument [m_documents.Count];
					m_documents.CopyTo(result);
					return result;
				}
			}
		}

		public IDocument DocumentAt(int adocumentIndex)
		{
			using (new ItemActivatorRead(this))
				return m_documents[adocumentIndex] as IDocument;
		}

		public int DocumentIndexOf(IDocument document)
		{
			using (new ItemActivatorRead(this))
				return m_documents.IndexOf(document);
		}

		/// <summary>
		/// RemoveDoc runs on the document before it leaves the list; the cast requires the element
		/// to be a Document.
		/// </summary>
		public void DocumentRemoveAt(int adocumentIndex)
		{
			using (new ItemActivatorModify(this))
			{
				try
				{
					((Document)m_documents[adocumentIndex]).RemoveDoc();
					m_documents.RemoveAt(adocumentIndex);
					m_Internals.NotifyStockChanged();
				}
				catch (Exception e)
				{
					m_Internals.MarkForRollback();
					throw new ApplicationException("DocumentRemoveAt failed", e);
				}
			}
		}

		public IDocument DocumentCreateAndAppend()
		{
			using (new ItemActivatorModify(this))
			{
				try
				{
					Document newDoc = m_Internals.CreateObject(typeof(Document), UniqueIDGenerator.NewID) as Document;
					m_documents.Add(newDoc);
					
					m_Internals.NotifyStockChanged();
					return newDoc;
				}
				catch (Exception e)
				{
					m_Internals.MarkForRollback();
					throw new ApplicationException("DocumentCreateAndAppend failed", e);
				}
			}
		}

		/// <summary>
		/// Inserts a copy first, then removes the old slot, which has shifted by one if the insert
		/// landed before it. For example, [A,B,C,D] with source 3 and destination 1 becomes
		/// [A,D,B,C,D] and then [A,D,B,C]. With source 0 and destination 2 it becomes [A,B,A,C,D]
		/// and then [B,A,C,D].
		/// </summary>
		public void DocumentMove(int destinationIndex, int sourceIndex)
		{
			using (new ItemActivatorModify(this))
			{
				try
				{
					m_documents.Insert(destinationIndex, m_documents[sourceIndex]);
					m_documents.RemoveAt(destinationIndex < sourceIndex ? (sourceIndex + 1) : sourceIndex);
					m_Internals.NotifyStockChanged();
				}
				catch (Exception e)
				{
					m_Internals.MarkForRollback();
					throw new ApplicationException("DocumentMove failed", e);
				}
			}
		}
		/// <summary>
		/// Uses a write activator and calls Modified for each removal rather than
		/// NotifyStockChanged. The index advances only when a document is kept, because RemoveAt
		/// shifts the next document into position i.
		/// </summary>
		public void DeleteEmptyDocuments()
		{
			using (new ItemActivatorWrite(this))
			{
				try
				{
					int i = 0;
					while (i<m_documents.Count)
					{
						if (((IDocument) m_documents[i]).PageCount==0)
						{
							this.Modified();
							((Document)m_documents[i]).RemoveDoc();
							m_documents.RemoveAt(i);
						}
						else
						{
							i++;
						}
					}
				}
				catch (Exception e)
				{
					m_Internals.MarkForRollback();
					throw new ApplicationException("DeleteEmptyDocuments failed", e);
				}
			}

		}
		/// <summary>
		/// Returns the index of the first document that contains the page, or -1.
		/// </summary>
		public int DocumentIndexOf(IPage page)
		{
			using (new ItemActivatorRead(this))
			{
				for(int i=0; i<m_documents.Count; i++)
					if(((IDocument)m_documents[i]).PageIndexOf( page) != -1)
						return i;
			}
			return -1;
		}
		/// <summary>
		/// Produces the same XML as InternalSerialize but without an activator, so the stock must
		/// already be loaded.
		/// </summary>
		public void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement("Stock");
			SerializeAttributes( writer);

			// serialize document references, which Deserialize reads back
			foreach(Document doc in m_documents)
			{
				writer.WriteStartElement("Document");
				writer.WriteAttributeString( "UniqueID", doc.UniqueID.ToString());
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
		/// <summary>
		/// Calls InternalDeserialize directly, which clears m_documents first, so the stock must
		/// already be allocated.
		/// </summary>
		public void Deserialize(XmlReader reader)
		{
			InternalDeserialize( reader);
		}
		#endregion

		#region IPersistableItemImpl Members

		protected override void InternalSerialize(XmlWriter writer)
		{
			writer.WriteStartElement("Stock");
			SerializeAttributes( writer);

			// serialize document references
			foreach(Document doc in m_documents)
			{
				writer.WriteStartElement("Document");
				writer.WriteAttributeString( "UniqueID", doc.UniqueID.ToString());
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
		private void SerializeAttributes(XmlWriter writer)
		{
			try
			{
				foreach(DictionaryEntry entry in m_items)
				{
					writer.WriteStartElement("StockAttr");
					WriteAttribute( writer, (string)entry.Key, entry.Value);
					writer.WriteEndElement();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine("SerializeAttributes-Stock: " + ex.Message, "2.LOGSEV");
			}

		}
		/// <summary>
		/// Clears the document list before checking the reader, so a null reader leaves it empty
		/// and returns false. Each Document ID is looked up with FindObject and appended as
		/// returned, null included, and an ID of 0 stops the whole read. StockAttr values overwrite
		/// same-named entries, since m_items is not cleared here. IStockAttr values get this stock
		/// as owner before reading their section.
		/// </summary>
		protected override bool InternalDeserialize(XmlReader reader)
		{
			m_documents.Clear();

			if(reader == null)
				return false;
			reader.Read();
			if(reader.Name != "Stock")
				return false;

			while(reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element) 
				{							
					if (reader.Name == "Document") 
					{					
							reader.MoveToAttribute("UniqueID");
							long id = long.Parse(  reader.Value);
							if(id == 0)
							{
								// Something is really wrong.
								break;
							}
							object doc = m_Internals.FindObject( typeof(Document), id);
							m_documents.Add(doc);
					}

					if(reader.Name == "StockAttr")
					{
						string name;
						object obj = ReadAttribute(reader,out name );
						m_items[name] = obj;
						if(obj is IStockAttr)
						{
							IStockAttr stockAttr = obj as IStockAttr;

							stockAttr.SetOwner( this);

							stockAttr.SectionDeserialize( reader);
						}
					}
				}
			}
			return true;
		}

		protected override void InternalFree()
		{
			m_documents = null;
			m_items = null;
		}

		/// <summary>
		/// Keeps an existing document list but replaces the attribute table every time.
		/// </summary>
		protected override void InternalAlloc()
		{
			if(m_documents == null)
				m_documents = new ArrayList();

			m_items = new Hashtable();
		}
		protected override bool InternalIsLoaded()
		{
			return m_documents != null;
		}

		/// <summary>
		/// Throws for null or for any IDocument that is not a Document.
		/// </summary>
		private void IsThisDocument(IDocument document)
		{
			if(null == document)
				throw new System.ArgumentNullException("document");

			if( document is Document)
				return;

			throw new System.ArgumentException("IDocument argument is not the same implementation");
		}
		#endregion

		#region IStockAttributeContainer Members

		/// <summary>
		/// The getter returns null for unknown names. In the setter, DBNull is stored as an empty
		/// string, and null removes the entry, notifying only if it existed. Accepted values are
		/// exactly int, long, string or bool, or IStockAttr implementations.
		/// </summary>
		public object this [string attribute]
		{
			get
			{
				using (new ItemActivatorRead(this))
					return m_items[ attribute];
			}
			set
			{
				using (new ItemActivatorModify(this))
				{
					try
					{
						if(null == value)
						{
							if(m_items.ContainsKey( attribute))
							{
								m_items.Remove( attribute);
								m_Internals.NotifyStockChanged();
							}
						}
						else
						{
							if(value.GetType() == typeof(System.DBNull))
								value = String.Empty;
							Type type = value.GetType();
							IStockAttr stockAttr = value as IStockAttr;

							if(type != typeof(int) && type != typeof(long) && type != typeof(string) && type != typeof(bool) && stockAttr == null)
								throw new System.ArgumentException( string.Format( "New value ({0}) must be int, string, bool or specialization of IStockAttr",type));


							m_items[attribute] = value;
							m_Internals.NotifyStockChanged();

							if(null != stockAttr)
							{
								stockAttr.SetOwner( this);
							}
						}
					}
					catch (Exception ex)
					{
						m_Internals.MarkForRollback();
						throw new ApplicationException("this[]-set failed", ex);
					}
				}
			}
		}

		public void FillBuffer( IAttributeBuffer buffer)
		{
			using (new ItemActivatorRead(this))
			{
				foreach(DictionaryEntry entry in m_items)
				{
					string name = entry.Key as string;

					buffer.SetAttribute( name, entry.Value);
				}
			}
		}

		/// <summary>
		/// Copies every buffer entry straight into the table, bypassing the indexer's type check,
		/// DBNull conversion and SetOwner. A null value is therefore stored rather than removed,
		/// and one notification follows all the copies.
		/// </summary>
		public void FlushBuffer( IAttributeBuffer buffer)
		{
			using (new ItemActivatorModify(this))
			{
				foreach (string name in (buffer.GetAttributeNames() as ICollection))
				{
					m_items[name] = buffer.GetAttribute( name);
				}
				m_Internals.NotifyStockChanged();
			}
		}
		#endregion
		public void SectionModified()
		{
			using (new ItemActivatorModify(this)) { }
		}
	}
}

using System;
using System.Drawing;
using System.IO;
using System.Xml;

using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Engine
{
	public static class ArtDataPoolHelper
	{
		/// <summary>
		/// Node name of DataNode that contains all kind of ART informations.
		/// </summary>
		public const string NodeNameArt = "ART";
		/// <summary>
		/// Node name of DataNode that indicates whether sample document is found.
		/// </summary>
		public const string NodeNameSampleFound = "SampleFound";
		/// <summary>
		/// Node name of DataNode that indicates to which document the sample document is corresponding. 
		/// </summary>
		public const string NodeNameSampleDocumentId = "SampleDocumentId";
		/// <summary>
		/// Node name of DataNode that stores document id.
		/// </summary>
		public const string NodeNameDocumentId = "DocumentId";
		/// <summary>
		/// Node name of DataNode that stores text description for current information.
		/// </summary>
		public const string NodeNameDescription = "Description";
		/// <summary>
		/// Node name of DataNode that stores state.
		/// </summary>
		public const string NodeNameState = "State";
		/// <summary>
		/// Node name of DataNode that stores ocr confidence.
		/// </summary>
		public const string NodeNameOcrConfidence = "OcrConfidence";  
		/// <summary>
		/// Node name of DataNode that stores art confidence.
		/// </summary>
		public const string NodeNameArtConfidence = "ArtConfidence"; 
		/// <summary>
		/// Node name of DataNode that stores row type.
		/// </summary>
		public const string NodeNameRowType = "Type";

		//--------------------
		// searchable document
		//--------------------
		/// <summary>
		/// Create DataPool that has a searchable document containing a image with no image variant.
		/// </summary>
		/// <param name="doc">Document that contains image to be read.</param>
		/// <returns>Created DataPool</returns>
		public static DataPool CreatePool(Document doc)  
		{         
			// The document is imported rather than added directly, so the new pool holds its own
			// node and the caller's pool is left unchanged.
			DataPool dataPool = new DataPool();
			Document doc2 = (Document)dataPool.ImportNode(doc);  
			dataPool.RootNode.Documents.Add(doc2);
			return dataPool;
		}      

		//-------------
		// Document
		//-------------                             
		/// <summary>
		/// Create a new Document.
		/// </summary>
		/// <param name="documentName">Name of Document to be created.</param>
		/// <returns>Created Document</returns>
		public static Document CreateDocument(string documentName)    
		{     
			DataPool dataPool = new DataPool();
			return CreateDocument(documentName, dataPool);
		}          

		/// <summary>
		/// Create a new Document in a give DataPool.
		/// </summary>
		/// <param name="documentName">Name of Document to be created.</param>
		/// <param name="dataPool">DataPool to contain created document.</param>
		/// <returns>Created Document</returns>
		public static Document CreateDocument(string documentName, DataPool dataPool)   
		{               
			// Null and empty names are rejected separately so the caller sees which rule failed.
			if (documentName == null)
			{
				throw new ArgumentNullException("documentName");
			}
			if (documentName.Length == 0)
			{
				throw new ArgumentOutOfRangeException("documentName", "documentName must not be empty");
			}

			Document document = new Document(dataPool, documentName);
			dataPool.RootNode.Documents.Add(document);   
            
			return document;
		}     

        /// <summary>
        /// Copy both Images (not Fulltext) from source Document to dest Document in the same DataPool.
        /// The copied images are the same instance.
        /// </summary>
        /// <param name="sourceDoc">source Document</param>
        /// <param name="destinDoc">dest Document</param>
        public static void CopyImages(Document sourceDoc, Document destinDoc)
        {
            // put the imageSource into the new document
            foreach (Source imageSource in sourceDoc.Sources)
            {
                // Every source is cast to ImageSource, so a source of any other kind throws
                // InvalidCastException.
                ImportImage((ImageSource)imageSource, destinDoc);
            } 
        }      

        /// <summary>
        /// Import a ImageSource to a document. if the ImageSource isn't in the DataPool of the document, it will be cloned, otherwise it will be copied.
        /// </summary>
        /// <param name="image">ImageSource to be copied</param>
        /// <param name="doc">Document to contain copied ImageSource</param>
        public static void ImportImage(ImageSource image, Document doc) 
        {                                         
            // Within one pool a clone is enough; a node from another pool must be imported before
            // it can be added.
            if (doc.OwnerDataPool == image.OwnerDataPool)
            {     
                doc.Sources.Add((Source)image.Clone());
            }
            else
            {
                IDataNode newImg = (ImageSource)doc.OwnerDataPool.ImportNode(image);    
                doc.Sources.Add((Source)newImg);
            }
        }                                     

		/// <summary>
		/// Append an ImageSource to a Document. The ImageSource content is created according to parameters.
		/// If source of document have existed, append to existing PageInstance, otherwise a new image is created.
		/// </summary>
		/// <param name="doc">Document to contain appended image</param>
		/// <param name="name">name of ImageSource to be created.</param>
		/// <param name="path">path of image to be appended. this value can't be empty.</param>
		/// <param name="type">image type.</param>
		/// <param name="data">binary image data of image</param>
		/// <returns>created ImageSource</returns>
		public static ImageSource AppendImage(Document doc, string name, string path, string type, byte[] data)
		{                       
			DataPool dataPool = doc.OwnerDataPool;
			ImageSourceInstance imageSourceInst = null;

			// An empty name falls back to a fixed placeholder so that the generated variant file
			// name below is never just ".tif".
			if (string.IsNullOrEmpty(name))
			{
				name = "dummy";
			}
                       
			// The first image creates a new source instance in the pool; later images become
			// further pages of the instance behind the first source.
			if (doc.Sources.Count == 0)
			{   
				imageSourceInst = new ImageSourceInstance(dataPool,name);
				dataPool.RootNode.SourceInstances.Add(imageSourceInst);
			}
			else
			{
				imageSourceInst = doc.Sources[0].PageInstance.Origin;
			}    

			// Page numbers are 1-based: an instance with 2 pages gets page 3.
			PageInstance pageInst = imageSourceInst.CreatePageInstance(imageSourceInst.Pages.Count + 1);
			ImageVariantInstance variantInst;

			// A null path throws here; an empty path means the image is taken from the byte data
			// instead of a file.
			if (path.Length > 0)
			{
				variantInst = new ImageVariantInstance(dataPool, path);
			}
			else
			{
				variantInst = new ImageVariantInstance(dataPool, name + ".tif", data, false);
			}   
    
			pageInst.Variants.Add(variantInst);    
			ImageSource result = (ImageSource)pageInst.GetSource();
			doc.Sources.Add(result);
			return result;                                                     
		}            

		/// <summary>
		/// Replace all fulltexts in a document.
		/// </summary>
		/// <param name="fulltexts">replacing fulltexts</param>
		/// <param name="doc">document be replaced</param>
		public static void ReplaceFulltexts(XmlDocument[] fulltexts, Document doc)  
		{                       
			DataPool dataPool = doc.OwnerDataPool;
			// fulltexts is indexed by source position and must hold at least doc.Sources.Count
			// entries, or this throws IndexOutOfRangeException.
			for (int i=0; i<doc.Sources.Count; i++)
			{
				ImageSource imageSource = (ImageSource)doc.Sources[i];
				PageInstance pageInst = imageSource.PageInstance;
				MemoryStream mem = new MemoryStream();
				fulltexts[i].Save(mem);
				byte[] buf = mem.ToArray();							 
				FullTextVariantInstance fulltextInst = GetFulltextInstance(imageSource);
				// Any existing fulltext variant is removed first, so each page keeps at most one
				// variant under fulltextVariantName.
				if (fulltextInst != null) 
				{
					pageInst.Variants.Remove(fulltextInst);
				}
				fulltextInst = new FullTextVariantInstance(dataPool, pageInst.Id, fulltextVariantName, buf, false);
				pageInst.Variants.Add(fulltextInst);   
			}
		}          

		/// <summary>
		/// Append an image to a document
		/// </summary>
		/// <param name="fullTextPath">existing fulltext file name of image</param>
		/// <param name="imageSource">image where fulltext is appended</param>
		public static void AppendFulltext(string fullTextPath, ImageSource imageSource)  
		{                                 
			FullTextVariantInstance fulltextInst = GetFulltextInstance(imageSource);
			// An existing fulltext is kept as is; the path is used only when the page has none
			// yet.
			if (fulltextInst == null)
			{
				fulltextInst = new FullTextVariantInstance(imageSource.OwnerDataPool, fullTextPath);
				imageSource.PageInstance.Variants.Add(fulltextInst);
			}
		}

		/// <summary>
		/// Delete an image from a document.
		/// </summary>
		/// <param name="imageSource">image to be deleted</param>
		public static void DeleteFulltext(ImageSource imageSource)
		{                                 
			FullTextVariantInstance fulltextInst = GetFulltextInstance(imageSource);
			if (fulltextInst != null)
			{
				imageSource.PageInstance.Variants.Remove(fulltextInst);
			}
		}

		/// <summary>
		/// Get number of fulltexts in a document.
		/// </summary>
		/// <param name="doc">documents to be determined</param>
		/// <returns>number of fulltexts</returns>
		public static int GetFulltextCount(Document doc)   
		{                         
			int result = 0;
			foreach (ImageSource imageSource in doc.Sources)
			{
				if (GetFulltextInstance(imageSource) != null)
				{
					result++;
				}
			}
			return result;
		}

		/// <summary>
		/// Retrieve fulltext variant instance of an iwmage source instance
		/// </summary>
		/// <param name="imageSource">ImageSource to be retrieved</param>
		/// <returns>fulltext variant instance of the image source</returns>
		public static FullTextVariantInstance GetFulltextInstance(ImageSource imageSource)   
		{                                                                              
			PageInstance pageInst = imageSource.PageInstance;
			// A source with no page instance counts as having no fulltext.
			if (pageInst == null) return null;
			return (FullTextVariantInstance)pageInst.Variants[fulltextVariantName];
		}               

		/// <summary>
		/// Append a new Table to a Document.
		/// </summary>
		/// <param name="doc">Document to contain the Table</param>
		/// <param name="tableName">name of Table to be created</param>
		/// <returns>created Table</returns>
		public static Table AppendTable(Document doc, string tableName)
		{
			Table result = new Table(doc.OwnerDataPool, tableName);
			doc.Fields.Add(result);
			return result;
		}

		/// <summary>
		/// Append a new Field to a Document.
		/// </summary>
		/// <param name="doc">Document to contain the Field</param>
		/// <param name="fieldName">name of Field to be created</param>
		/// <param name="value">value of Field</param>
		/// <param name="zone">zone of Field</param>
		/// <returns>created Field</returns>
		public static Field AppendField(this Document doc, string fieldName, string value, Rectangle zone)
		{
			Field result = new Field(doc.OwnerDataPool, fieldName, value, zone);
			doc.Fields.Add(result);
			return result;
		}

		//-------------
		// Table
		//-----------
		/// <summary>
		/// Determine whether row is a sample row.
		/// According to ART Externaland, only sample rows are exported to Xml.
		/// </summary>
		/// <param name="row">row to be determined</param>
		/// <returns>true if row is a sample row, otherwise false.</returns>
		public static bool IsSampleRow(this TableRow row)      
		{
			RowType? type = GetRowType(row);    
			return type != null && type.Value == RowType.Sample;
		}   

		/// <summary>
		/// Set row as sample row
		/// </summary>
		/// <param name="row">this row will be set as sample row</param>
		public static void SetAsSampleRow(Field row)
		{         
			SetRowType(row, RowType.Sample, true);
		}

		/// <summary>
		/// Remove non-sample rows from the table.
		/// </summary>
		/// <param name="table">Table to remove non-sample rows from</param>
		public static void RemoveNonSampleRows(Table table)
		{                                               
			// The index is stepped back after each removal so the row that moves into slot i is
			// checked too.
			for (int i=0; i<table.Rows.Count; i++)
			{
				if (!IsSampleRow((TableRow)table.Rows[i]))
				{
					table.Rows.RemoveAt(i);
					i--;
				}
			}
		}

		//--------------
		// Table Row
		//--------------
		/// <summary>
		/// Append new Row to a Table
		/// </summary>
		/// <param name="table">Table where new Row will be appended</param>
		/// <returns>created Row</returns>
		public static TableRow AppendRow(Table table)
		{                     
			TableRow result = new TableRow(table.OwnerDataPool);
			table.Rows.Add(result);
			return result;   
		}

		/// <summary>
		/// Determines row-type of Row.
		/// </summary>
		/// <param name="row">Row to be determined</param>
		/// <returns>row-type of Row</returns>
		public static RowType? GetRowType(Field row)    
		{         
			string typeStr = GetArtSubNodeText(NodeNameRowType, row);
			// An absent ART node or subnode yields "", which maps to null; text that is not a
			// RowType name makes Enum.Parse throw.
			if (typeStr.Length > 0)
			{   
				return (RowType)Enum.Parse(typeof(RowType), typeStr);
			}
			return null;  
		}

		/// <summary>
		/// Determines amount of sample rows in a table.
		/// </summary>
		/// <param name="table">Table to be determined</param>
		/// <returns>amount of sample rows in this table</returns>
		public static int GetSampleRowCount(Table table)
		{                                          
			int result = 0;
			foreach (Field row in table.Rows)
			{
				if (IsSampleRow((TableRow)row))
				{  
					result ++;
				}
			} 
			return result;
		}

		//------------
		// Row
		//------------
		/// <summary>
		/// Set row-type of Row.
		/// </summary>
		/// <param name="row">Row to be changed</param>
		/// <param name="rowType">row-type of Row</param>
		/// <param name="createArtNode">whether to create art nodes if they don't already exist</param>
		public static void SetRowType(Field row, RowType rowType, bool createArtNode)
		{         
			SetArtSubNodeText(NodeNameRowType, row, rowType.ToString(), createArtNode);
		}  
    
		//------------------
		// ImageSource
		//------------------
		/// <summary>
		/// Import ImageSource to a row.
		/// a ImageSource only can be placed at row-part or at document-part
		/// </summary>
		/// <param name="image">ImageSource to be appended</param>
		/// <param name="field">row to contain ImageSource</param>
		/// <returns>appended ImageSource</returns>
		public static ImageSource ImportImage(ImageSource image, Field field)          
		{  
			// Same pool: clone the image; other pool: import it. In both cases the new node then
			// goes through CreateImage.
			if (field.OwnerDataPool == image.OwnerDataPool)
			{   
				ImageSource newImg = (ImageSource)image.Clone();
				CreateImage(newImg, field);
				return newImg;
			}
			else
			{   
				ImageSource newImg = (ImageSource)field.OwnerDataPool.ImportNode(image);
				CreateImage(newImg, field);
				return newImg;
			}
		}          

		/// <summary>
		/// Create an ImageSource and append it to a row.
		/// </summary>
		/// <param name="imageSource">ImageSource to be appended</param>
		/// <param name="field">Field of a row to contain the ImageSource</param>
		public static void CreateImage(ImageSource imageSource, Field field)   
		{          
			// A row holds at most one image; a second image throws instead of replacing the first.
			if (field.Sources != null && field.Sources.Count > 0)
			{
				throw new InvalidOperationException("Image already exists");
			}
   
			field.Sources.Add(imageSource);
		}             

		//--------------
		// ArtExportAPI
		//------------
		public static string fulltextVariantName = SourceInstance.DefaultVariantName_FullText;                           

		//------------
		// Field
		//------------
		/// <summary>
		/// Determines page index where a row placed.
		/// </summary>
		/// <param name="field">row to be determined</param>
		/// <returns>page index where a row placed</returns>
		public static int GetPageIndex(IField field)
		{
			// Returns the position of the field's first source among the document's sources, or 0
			// when the field has no source.
			int result = 0;
			// If no document source matches, the result equals the document's source count, which
			// is not a valid index.
			if (field.Sources != null && field.Sources.Count>0)
			{
				foreach (ImageSource imageSource in ((Document)field.ParentDocument).Sources)
				{
					if (imageSource.Guid == field.Sources[0].Guid)
					{
						break;
					}
					result++;
				}
			}
			return result;   
		}

		/// <summary>
		/// Determines art-confidence of current profile of row.
		/// art-confidence express quality of sample of this profile.
		/// </summary>
		/// <param name="field">row to be determined</param>
		/// <returns>art-confidence of current profile of row</returns>
		public static int? GetArtConfidence(this Field field)
		{
			string artConfStr = GetArtSubNodeText(NodeNameArtConfidence, field);
			// Unset yields null; text that is not an integer makes int.Parse throw.
			if (artConfStr.Length > 0)
			{      
				return int.Parse(artConfStr);
			}
			return null;                                    
		}

		/// <summary>
		/// Change ocr-confidence of a row.
		/// </summary>
		/// <param name="field">row to be changed</param>
		/// <param name="ocrConf">ocr-confidence</param>
		/// <param name="createArtNode">whether to create art nodes if they don't already exist</param>
		public static void SetOcrConfidence(this Field field, int ocrConf, bool createArtNode)
		{                            
			SetArtSubNodeText(NodeNameOcrConfidence, field, ocrConf.ToString(), createArtNode);
		}

		/// <summary>
		/// Change art-confidence of a row.
		/// </summary>
		/// <param name="field">row to be changed</param>
		/// <param name="artConf">art-confidence</param>
		/// <param name="createArtNode">whether to create art nodes if they don't already exist</param>
		public static void SetArtConfidence(this Field field, int artConf, bool createArtNode)
		{                            
			SetArtSubNodeText(NodeNameArtConfidence, field, artConf.ToString(), createArtNode);
		}

		//-------------
		// DataNode
		//-----------
		/// <summary>
		/// Determines value of an ArtSubNode of a data-node.
		/// </summary>
		/// <param name="subNodeName">name of ArtSubNode</param>
		/// <param name="node">data-node to be determined</param>
		/// <returns>value of ArtSubNode</returns>
		public static string GetArtSubNodeText(string subNodeName, DataNode node)
		{                                  
			// Returns "" when the node, its ART node or the subnode is missing, so callers check
			// Length instead of null.
			string result = "";
			if (node != null)
			{
				DataNode artNode = (DataNode)node.SelectSingleNode(NodeNameArt);
				if (artNode != null)
				{   
					DataNode subNode = (DataNode)artNode.SelectSingleNode(subNodeName);
					if (subNode != null)
					{
						result = subNode.Text;
					}
				}
			} 
			return result;   
		} 

		/// <summary>
		/// Change value of an ArtSubNode of a Field.
		/// </summary>
		/// <param name="subNodeName">name of ArtSubNode</param>
		/// <param name="field">Field to be changed</param>
		/// <param name="subNodeText">new value of ArtSubNode</param>
		/// <param name="createArtNode">whether to create art nodes if they don't already exist</param>
		public static void SetArtSubNodeText(string subNodeName, Field field, string subNodeText, bool createArtNode)
		{                              
			// Without createArtNode, a field lacking an ART node is left unchanged and the value
			// is silently dropped.
			if (createArtNode)
			{
				CreateArtNode(field);
			}

			DataNode artNode = (DataNode)field.SelectSingleNode(NodeNameArt);
			if (artNode != null)
			{ 
				DataNode subNode = (DataNode)artNode.SelectSingleNode(subNodeName);
				// A null text removes the subnode rather than storing an empty value.
				if (subNodeText == null)
				{
					if (subNode != null)
					{
						artNode.ChildNodes.Remove(subNode);
					}
				}
				else
				{
					if (subNode != null)
					{   
						subNode.Text = subNodeText;
					}
					else
					{ 
						subNode = new DataNode(field.OwnerDataPool, subNodeName);
						subNode.Text = subNodeText;
						artNode.ChildNodes.Add(subNode);
					}
				}
			}
		}

		/// <summary>
		/// create Art node in a data-node
		/// </summary>
		/// <param name="node">data-node that will contain art node</param>
		public static void CreateArtNode(DataNode node)
		{               
			DataNode artNode = (DataNode)node.SelectSingleNode(NodeNameArt);
			// Idempotent: at most one ART node is ever added per node.
			if (artNode == null)
			{
				artNode = new DataNode(node.OwnerDataPool, NodeNameArt);
				node.ChildNodes.Add(artNode);
			}
		}

		/// <summary>
		/// determine whether a node contains an Art node
		/// </summary>
		/// <param name="node">node to be determined</param>
		/// <returns>true if this node contains an ART node</returns>
		public static bool HasArtNode(DataNode node)
		{        
			return (DataNode)node.SelectSingleNode(NodeNameArt) != null;
		}   

		/// <summary>
		/// Delete Art node from a data-node.
		/// </summary>
		/// <param name="node">data-node to delete Art node</param>
		public static void DeleteArtNode(DataNode node)
		{        
			DataNode artNode = (DataNode)node.SelectSingleNode(NodeNameArt);
			if (artNode != null)
			{
				node.ChildNodes.Remove(artNode);
			}
		}

		//-------------
		// Document
		//----------
		/// <summary>
		/// Determines whether ART system has found sample of a document before.
		/// </summary>
		/// <param name="doc">document to be determined</param>
		/// <returns>whether ART system has found sample for the document</returns>
		public static bool? GetSampleFound(Document doc)   
		{             
			string sampleFoundStr = GetArtSubNodeText(NodeNameSampleFound, doc);
			// Text other than "True" or "False" (any case) makes bool.Parse throw.
			if (sampleFoundStr.Length > 0)
			{
				return bool.Parse(sampleFoundStr);
			}  
			return null;
		}

		/// <summary>
		/// Determines which document a document is corresponding to.
		/// This is for implementing machine-learning for ART system.
		/// </summary>
		/// <param name="doc">document to be determined</param>
		/// <returns>id of document which is corresponding to the document</returns>
		public static int? GetSampleDocumentId(this Document doc) 
		{                  
			string sampleDocumentIdStr = GetArtSubNodeText(NodeNameSampleDocumentId, doc);
			if (sampleDocumentIdStr.Length > 0)
			{
				return int.Parse(sampleDocumentIdStr);
			}          
			return null;
		}      

		/// <summary>
		/// Determines id of a document.
		/// </summary>
		/// <param name="doc">document to be determined</param>
		/// <returns>id of document</returns>
		public static int? GetDocumentId(this Document doc)
		{                
			string documentIdStr = GetArtSubNodeText(NodeNameDocumentId, doc);
			if (documentIdStr.Length > 0)
			{  
				return int.Parse(documentIdStr); 
			}              
			return null;
		}  

		/// <summary>
		/// Change id of a document.
		/// </summary>
		/// <param name="doc">document to be changed</param>
		/// <param name="documentId">id of document</param>
		public static void SetDocumentId(Document doc, int documentId)
		{   
			// Does not create the ART node, so the id is stored only if the document already has
			// one.
			SetDocumentId(doc, documentId, false);
		}

		/// <summary>
		/// Change id of a document.
		/// </summary>
		/// <param name="doc">document to be changed</param>
		/// <param name="documentId">id of document</param>
		/// <param name="createArtNode">whether to create art nodes if they don't already exist</param>
		public static void SetDocumentId(Document doc, int documentId, bool createArtNode)
		{   
			SetArtSubNodeText(NodeNameDocumentId, doc, documentId.ToString(), createArtNode);
		}      

		/// <summary>
		/// Determines document-state of a document.
		/// </summary>
		/// <param name="doc">document to be determined</param>
		/// <returns>document-state of document</returns>
		public static string GetState(this Document doc)   
		{            
			return GetArtSubNodeText(NodeNameState, doc);
		}

		/// <summary>
		/// Change document-state of a document.
		/// </summary>
		/// <param name="doc">document to be changed</param>
		/// <param name="name">docment-state of document</param>
		public static void SetState(Document doc, string name)  
		{
			// createArtNode is false, so the state is dropped on a document without an ART node;
			// null removes the state.
			SetArtSubNodeText(NodeNameState, doc, name, false);
		}
	}

}

using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;


namespace DrabeTix.Art.Engine
{
	/// <summary>
	/// Represents XML document and associations with hierarchy of compiled document data. 
	/// </summary>
	public class DocumentData   
	{           
		private Document doc;
		private byte[] compiled;

		public DocumentData()
		{     
		}        

		public DocumentData(Document doc)
		{
			this.doc = doc;
		}

		public DocumentData(Document doc, byte[] compiled)
		{
			this.doc = doc;
			this.compiled = compiled;
		}

		//--------
		// Properties
		//--------          
		public Document Doc
		{
			get
			{
				return doc;
			}
			set
			{
				doc = value;
			}
		}

		public byte[] Compiled
		{
			get
			{
				return compiled;
			}
			set
			{
				compiled = value;
			}
		}

		//--------------
		// Public Obj
		//--------------     
		/// <summary>
		/// Reconstruct fulltexts from compilied data.
		/// Sometimes, compiled data doesn't contain fulltexts But shape. This method is used to reconstruct fulltexts from shape.
		/// </summary>
		public void ReconstructFulltexts()             
		{         
			// Rebuilds only when the document has no fulltext at all; existing fulltexts are never
			// overwritten.
			if (ArtDataPoolHelper.GetFulltextCount(doc) == 0 && compiled != null)
			{
				// Resolution comes from the document, so coordinates in the compiled shapes are
				// converted at the images' own resolution.
				FulltextConverter converter = new FulltextConverter(AlgorithmicHelper.DetermineResolution(doc));
				ArtDataPoolHelper.ReplaceFulltexts(converter.ConvertToFulltexts(compiled), doc);
			}
		}

		/// <summary>
		/// Delete a page from document data.
		/// </summary>
		/// <param name="pageIndex">index of page to be deleted</param>
		public void DeletePage(int pageIndex)
		{        
			DataPool dataPool = doc.OwnerDataPool;                                               
			// An out-of-range index is ignored, not an error.
			if (pageIndex >= 0 && pageIndex < doc.Sources.Count)
			{     
				// The compiled data is cut at the same index, so page positions stay aligned with
				// doc.Sources.
				dataPool.RemoveSourceTotally(doc.Sources[pageIndex]);  
				if (compiled != null)
				{
					FulltextConverter converter = new FulltextConverter();
					compiled = converter.DeletePage(pageIndex, compiled);
				}   
			}

		} 
	}
}

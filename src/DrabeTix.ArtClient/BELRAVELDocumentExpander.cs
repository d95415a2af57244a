using DrabeTix.Data.Xml.Design;
using Guard = DrabeTix.ArtClient.Utility.Guard;
using BELRAVEL.Data.Xml.Document;

namespace DrabeTix.ArtClient
{
	/// <summary>
	/// A ist is used when setting BELRAVELDocument.OnDocumentExpand in order
	/// to allow for the expand able pages to be filled only if neccessary.
	/// </summary>
	public class BELRAVELDocumentExpander : ISCEDocumentExpander
	{
		/// <summary>
		/// Pages are filled on demand from this document instead of all at once.
		/// </summary>
		private ArtDocument document = null;

		/// <summary>
		/// The default constructor.
		/// </summary>
		/// <param name="document">An ArtDocument to enumerate.</param>
		public BELRAVELDocumentExpander( ArtDocument document )
		{
			Guard.ArgumentNotNull( document, "document" );
			this.document = document;
		}

		/// <summary>
		/// Fills an expandable page.
		/// </summary>
		/// <param name="page">The page being expanded.</param>
		/// <param name="pageIndex">The index of the page in the IPages collection.</param>
		/// <returns>True if the provided page was filled out.</returns>
		public bool FillPage( BELRAVEL.Data.Xml.Document.IPage page, int pageIndex )
		{
			Guard.ArgumentNotNull( page, "page" );

			// The cast assumes the page is the concrete Page type and throws otherwise.
			return document.FillPage( (Page)page, pageIndex );
		}
	}
}

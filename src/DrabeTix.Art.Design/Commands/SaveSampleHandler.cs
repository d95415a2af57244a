/*
 * Saves the edited data of an existing art sample back to its stored document. The handler is
 * built with a session and a sample id. Run first checks Available and confirms that the session
 * and the stored document still exist. It then fires the saving event so listeners can cancel.
 * Finally it rebuilds the ArtDocument under its stored name, updates it from the current document
 * data and clears the modified flag.
 */
using System;
using System.Drawing.Imaging;
using DrabeTix.ArtClient;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime.Sitemap;
using Exception = System.Exception;
using BELRAVEL;
using DrabeTix.Data.Xml;
using BELRAVEL.Imaging;

namespace DrabeTix.Art.Design.Commands
{
	internal class SaveSampleHandler : SaveDocumentHandler
	{
		private ISession session;
		/// <summary>
		/// Defaults to -1, which Available treats the same as having no sample.
		/// </summary>
		private int artDocumentId = -1;

		public SaveSampleHandler(ISession session, int artDocumentId)
		{
			this.artDocumentId = artDocumentId;
			this.session = session;
		}

		public override bool Available
		{
			get
			{
				// Not available when there is no data source or the id is not positive, so Run is
				// not reached in those cases.
				return (DocumentDataSource!=null && artDocumentId>0) && 
					(!(DocumentDataSource is ISupportModified) || ((ISupportModified) DocumentDataSource).Modified);
			}
		}

		public override void Run()
		{
			if (!Available)
				return;

            if (session == null)
                throw new Exception(String.Format("Cannot save sample with the id {0}. Is it still existing?", artDocumentId));
			if (artDocumentId>=0 && !session.DataAccess.DocumentExists(artDocumentId))
				throw new Exception(String.Format("Sample with id {0} is not existing anymore.", artDocumentId));
            ArtDocumentSavingEventData evdata = new ArtDocumentSavingEventData(DocumentDataSource.Document.Document, session.Schema, false);
            ArtClientEvents.Instance.FireArtDocumentDataSourceSavingEvent(this, evdata);
            // A listener that sets Cancel stops the save before anything is written, and the
            // modified flag stays set.
            if (evdata.Cancel)
                return;

            string sSN = session.DataAccess.GetDocumentName(artDocumentId);
			ArtDocument doc = new ArtDocument(session, artDocumentId, sSN, DocumentDataSource.DocumentType);  
			doc.Update(DocumentDataSource.Document.Document);


			if (DocumentDataSource is ISupportModified)
			{
				ISupportModified im = (ISupportModified) DocumentDataSource;
				im.Modified = false;
			}
		}

		public override void UpdateUI()
		{
		}
	}
}

/*
 * Splits an invoice document into the DS, ART, VOTER, EXPORT and Preset subdocuments, picked by
 * their producer attribute. It then rebuilds the given document so its children appear in a fixed
 * order with completed schema data. handleDocs must run before rearrangeDocs, because
 * rearrangeDocs empties the document that the subdocuments came from.
 */
using System;
using DrabeTix.Diagnostics;
using DrabeTix.Data.Xml;

namespace InvoiceCENTER.Data
{
	public class IcDocument : IcFld
	{
		private DrabeTix.Data.Xml.Document root;
		public DrabeTix.Data.Xml.Document DSTdoc;
		public DrabeTix.Data.Xml.Document ARTdoc;
		public DrabeTix.Data.Xml.Document VOTdoc;
		public DrabeTix.Data.Xml.Document EXPdoc;
		public DrabeTix.Data.Xml.Document PREdoc;
		

		private void handleDocs(DrabeTix.Data.Xml.Document Doc)
		{
			// Subdocuments are taken from a clone because rearrangeDocs later removes every
			// subdocument from the passed document.
			root = (DrabeTix.Data.Xml.Document) Doc.Clone();
			DSTdoc = (DrabeTix.Data.Xml.Document) root.SelectSingleNode("*/*[@producer='DrabeTix Extraction' or @producer='RecoStar']");
			// If an extraction-produced subdocument exists, VOTdoc is the first subdocument.
			// Otherwise the first subdocument becomes DSTdoc and VOTdoc is a separate copy of it.
			if (DSTdoc != null)
			{
				VOTdoc = root.Documents[0];
			}
			else
			{
				DSTdoc = root.Documents[0];
				if (DSTdoc != null) 
				{
					VOTdoc = (DrabeTix.Data.Xml.Document) DSTdoc.Clone();
				}
			}
			ARTdoc = (DrabeTix.Data.Xml.Document) root.SelectSingleNode("*/*[@producer='DrabeTix ART']");
			PREdoc = (DrabeTix.Data.Xml.Document) root.SelectSingleNode("*/*[@producer='Preset']");
		}

		public IcDocument(DrabeTix.Data.Xml.Document Doc) : base ()
		{
			handleDocs(Doc);
		}

		/// <summary>
		/// gets an object encapsulating the MetaData of a Doc
		/// </summary>
		/// <param name="Doc">The Doc to encapsulate</param>
		public IcDocument(DrabeTix.Data.Xml.Document Doc, DrabeTix.Data.Xml.Schema.DataSchema invoiceSchema, string Mode) : base ()
		{
			handleDocs(Doc);
			rearrangeDocs(Doc, invoiceSchema);
		}


		/// <summary>
		/// gets an object encapsulating the MetaData of a Doc
		/// </summary>
		/// <param name="Doc">The Doc to encapsulate</param>
		public IcDocument(DrabeTix.Data.Xml.Document Doc, DrabeTix.Data.Xml.Schema.DataSchema invoiceSchema) : base ()
		{
			handleDocs(Doc);
			rearrangeDocs(Doc, invoiceSchema);
			
		}
		private void removeAllDocs(DrabeTix.Data.Xml.Document root)
		{
			while (root.Documents.Count	> 0)	{ 
				root.Documents.RemoveAt(0);
			}
		}
		/// <summary>
		/// ref stores a newly created empty Invoice document back into the caller's field. EXPdoc
		/// is never set by handleDocs, so a new one is created here unless a caller assigned it.
		/// </summary>
		private void insertDoc(ref DrabeTix.Data.Xml.Document doc, DrabeTix.Data.Xml.Document root, 
			DrabeTix.Data.Xml.Schema.DataSchema invoiceSchema, string Type, string Producer)
		{
			if (doc == null)	{
				doc = new DrabeTix.Data.Xml.Document(root.OwnerDataPool, "Invoice");
				doc.State = DataState.Unchanged;
			}
			invoiceSchema.CompleteData(doc,Type,DataState.Unchanged);
			doc.Producer= Producer;
			root.Fields.Add(doc);
			doc.Rename("Invoice");
		}

		/// <summary>
		/// Children are added in the order DS, ART, VOTER, EXPORT. PREdoc is created if it is
		/// missing but is not added to root.
		/// </summary>
		public void rearrangeDocs(DrabeTix.Data.Xml.Document root, DrabeTix.Data.Xml.Schema.DataSchema invoiceSchema)
		{
			removeAllDocs(root);
			insertDoc(ref DSTdoc, root, invoiceSchema, "InvoiceType", "DS");
			insertDoc(ref ARTdoc, root, invoiceSchema, "InvoiceType", "ART"); 
			insertDoc(ref VOTdoc, root, invoiceSchema, "InvoiceType", "VOTER");
			insertDoc(ref EXPdoc, root, invoiceSchema, "ExportType", "EXPORT");
			if (PREdoc == null) {
				PREdoc = new DrabeTix.Data.Xml.Document(root.OwnerDataPool, "Invoice");
				PREdoc.State = DataState.Unchanged;
				PREdoc.Producer = "Preset";
			}
		}
	}
}

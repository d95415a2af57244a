using System;
using System.Collections;
using System.Xml.Serialization;

using Nordaza.Clients.ConfigManager;

using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.ScanCore.Operations
{
	/// <summary>
	/// Summary description for SeparationProcessingCommand.
	/// </summary>
	public class SeparationProcessingCommand : AbstractModifyCommand
	{
    private const string sKey = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM";
		private IPageProcessor m_processor;

		public SeparationProcessingCommand(IDocumentSelection documentSelection, IPageProcessor processor)
			: this(documentSelection, processor, null, new NoProgress())
		{
		}

		public SeparationProcessingCommand(IDocumentSelection documentSelection, IPageProcessor processor, IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress)
			: base(documentSelection, abortEventRaiser, progress)
		{
			m_processor = processor;
		}

		public SeparationProcessingCommand(IDocumentSelection documentSelection, IPageProcessor processor, IManualOperationCallback callback)
			: base(documentSelection, callback)
		{
			m_processor = processor;
		}

		/// <summary>
		/// Runs in two passes. The first lets the processor mark each page; the second splits a
		/// document at every page that carries an index, except its first page. Progress counts up
		/// to twice the page total, one step per pass.
		/// </summary>
		protected override IDocumentSelection ProcessSelection() 
		{
			// total count of pages
			int total = 0;

			// set up a list for the documents 
			ArrayList documents = new ArrayList();
			foreach(IDocument doc in DocumentSelection)
			{
				documents.Add(doc);
				total += doc.PageCount;
			}

			// process the pages and remember the infos returned
			int count = 0;
			Callback.Progress(count, 2 * total);

			Hashtable infos = new Hashtable();
			foreach (IDocument doc in DocumentSelection)
			{
				// Resets the processor's state at each document boundary.
				m_processor.NewDocument();

				int iPageCount = 0;
				foreach (IPage page in doc.Pages)
				{
					throwIfAborted();
					CPageProcessingInfo info = new CPageProcessingInfo();

					iPageCount++;
					bool copyIndexToAllSeparatedPages = false;
					try
					{
						// Read again for every page; a failed read leaves inheritance off.
						IConfigNode node = new RegistryConfigNode(RegistryRoot.HKLM, sKey);
						IndexSettings config = new IndexSettings(node);
						copyIndexToAllSeparatedPages = config.InheritIndexForSeparation;
					}
					catch {}
					
					// Need the first pageinfo, to split documents
					if(copyIndexToAllSeparatedPages || iPageCount == 1)
					{
						info.DocumentIndex = doc.DocumentIndex;
					}


					// A processor failure aborts the whole command with no result.
					if (m_processor.Execute(page, info) == false)
						throw new ApplicationException();

					infos.Add(new DocPagePair(doc, page), info);

					Callback.Progress(++count, 2 * total);
				}
			}

			// Clone the selection
			IDocumentSelection newSel = (IDocumentSelection) DocumentSelection.Clone();

			for(int docIndex = 0; docIndex < documents.Count; docIndex++) 
			{
				IDocument doc = (IDocument) documents[docIndex];
				IPage lastPageOfCurrentDoc = null;
				foreach (IPage page in doc.Pages)
				{
					throwIfAborted();
					DocPagePair docPage = new DocPagePair(doc, page);
					if (infos.Contains(docPage) == false) 
					{
						// A page that has no info is treated as already handled and is not split
						// on.
						lastPageOfCurrentDoc = page; //If no info than it's a starting point for documents
						continue;
					}

					// the pair doc-page has already been processed
					IPageProcessorInfo rinfo = infos[docPage] as IPageProcessorInfo;
					// Removing the entry means a page is acted on only once, even when its
					// document is revisited after a split.
					infos.Remove(docPage);

					bool docSelectionChanged = false;
					bool docsInDocChanged = false;

					if (rinfo != null && rinfo.DocumentIndex != null) 
					{
						IDocument currentDoc = doc;

						// A marker on the first page of a document just re-indexes it; the
						// document is split only when an earlier page exists.
						if (lastPageOfCurrentDoc != null)
						{
							// create a new document (which initialy contains all pages of the previous document)
							currentDoc = SeparateSupport.SeparateAfterPage(newSel.PersistentStock, doc, lastPageOfCurrentDoc);

							// update the new document selection so it will contain the new document
							SeparateSupport.UpdateSelectionAfterSeparation(newSel, doc, currentDoc);

							// update the hashtable for the new document following this one
							ArrayList toReplace = new ArrayList();
							// The pages that remain move to the new document, so their keys must
							// point to it or the lookup on the next visit would miss.
							foreach (DocPagePair dp in infos.Keys) 
							{
								if (dp.Document == doc) toReplace.Add(dp);
							}
							foreach (DocPagePair dp in toReplace) 
							{
								object info = infos[dp];
								infos.Remove(dp);
								infos.Add(new DocPagePair(currentDoc, dp.Page), info);
							}

							docSelectionChanged = true;
						}

						currentDoc.DocumentIndex = rinfo.DocumentIndex;

						if (rinfo.DeletePage) 
						{
							currentDoc.PageRemoveAt(currentDoc.PageIndexOf(page));
							IPageSelection pageSel = newSel.GetPageSelection(currentDoc);
							if (pageSel != null) pageSel.Remove(page);
							// A document left with no pages is removed from the new selection.
							if (currentDoc.PageCount == 0) newSel.Remove(currentDoc, true);
							docsInDocChanged = true;
						}

						if (docSelectionChanged || docsInDocChanged)
							documents.Insert(docIndex + 1, currentDoc); // process the new documents loop
					}

					Callback.Progress(++count, 2 * total);

					if (docSelectionChanged || docsInDocChanged) 
						break; // the documents collection has changed. break inner foreach and continue with outer for

					lastPageOfCurrentDoc = page;
				}
			}

			return newSel;
		}
	}
}

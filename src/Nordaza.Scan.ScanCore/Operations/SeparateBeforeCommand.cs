using System;

using Nordaza.Clients.ConfigManager;

using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.DocumentModel;


namespace Nordaza.Scan.ScanCore.Operations
{
	/// <summary>
	/// Separates in the selection the selected document onto two documents
	/// and makes document selection matching.
	/// </summary>
	public class SeparateBeforeCommand : AbstractModifyCommand
	{
		private const string sKey =
		   @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM";

		public SeparateBeforeCommand(IDocumentSelection documentSelection)
			: this(documentSelection,null,new NoProgress())
		{
		}

		public SeparateBeforeCommand(IDocumentSelection documentSelection, IManualCommandAbortEventRaiser abortEventRaiser,
			IManualCommandProgress progress)
			:base(documentSelection, abortEventRaiser, progress)
		{
		}


		public SeparateBeforeCommand(IDocumentSelection documentSelection, IManualOperationCallback callback)
			:base(documentSelection, callback)
		{
		}

		protected override IDocumentSelection ProcessSelection()
		{
			IDocumentSelection newSelection = null;

			int processed = 0;
			int total = this.DocumentSelection.TotalPageCount;
			this.Callback.Progress(processed, total);

			// Changes go to the clone, which is returned as the new selection.
			newSelection = (IDocumentSelection)this.DocumentSelection.Clone();

			int i = newSelection.Count-1;
			while (i>=0)
			{
                this.throwIfAborted();

				IDocument document = newSelection[i];
				int pageCount = newSelection.GetPageSelection( document ).Count;
				// A document selected as a whole has no page of its own selected; its first page then
				// stands for the last selected one, so the document is left whole.
				IPage lastPage = pageCount > 0 ? newSelection.GetPageSelection(document)[pageCount-1] : document.PageAt(0);

				// If the last selected page is the first page of the document,
				// separation would have no effect
				if (document.PageAt(0) == lastPage)
				{
					i--;
					this.Callback.Progress(++processed, total);
					continue;
				}

                bool inheritIndex = false;

                // Read from the machine-wide registry key; if the setting cannot be read,
                // inheritIndex stays false and the new document starts with a blank index.
                try
                {
                    IConfigNode conf = new RegistryConfigNode
                        (RegistryRoot.LocalMachine, sKey);
                    
                    IndexSettings settings = new IndexSettings(conf);

                    inheritIndex = settings.InheritIndexForSeparation;
                }
                catch{}

				// The new document starts at lastPage.
				IDocument newDoc = SeparateSupport.SeparateBeforePage( newSelection.PersistentStock, document, lastPage);
                
                if (!inheritIndex)
                {
                    newDoc.DocumentIndex = DocumentIndexByUserFactory.Index("");
                }
                else
                {
                    newDoc.DocumentIndex = document.DocumentIndex;
                }

				// Group, batch and folder are always taken over, whatever the index setting.
				newDoc.Group = document.Group;
				newDoc.ScanBatch = document.ScanBatch;
				newDoc.ScanFolder = document.ScanFolder;

				SeparateSupport.UpdateSelectionAfterSeparation(newSelection, document, newDoc);
			}
			return newSelection;
		}
	}
}

/*
 * Sets the document index of each selected document to the value DocumentIndexByUserFactory.Index
 * builds from the same user string. It checks for abort and reports progress once per document,
 * and returns the same selection.
 */
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	/// <summary>
	/// Summary description for SetDocumentIndexCommand.
	/// </summary>
	public class SetDocumentIndexCommand : AbstractModifyCommand
	{
		private string m_documentIndex;

		public SetDocumentIndexCommand(IDocumentSelection selection, string docIndex)
			: base(selection, null, new NoProgress()) 
		{
			m_documentIndex = docIndex;
		}

		public SetDocumentIndexCommand(IDocumentSelection selection, string docIndex, IManualOperationCallback callback)
			: base(selection, callback)
		{
			m_documentIndex = docIndex;
		}

		protected override IDocumentSelection ProcessSelection() 
		{
			int count = 0;
			int total = DocumentSelection.Count;
			Callback.Progress(count, total);
			foreach (IDocument doc in DocumentSelection)
			{
				throwIfAborted();
				doc.DocumentIndex = DocumentIndexByUserFactory.Index(m_documentIndex);
 
				Callback.Progress(++count, total);
			}
			return DocumentSelection;
		}
	}
}

/*
 * COM-visible contract for a scanned document. It covers an ordered page list with creation,
 * removal and moving between documents, batch, folder and script-related attributes, a state value
 * and XML serialization, on top of named attribute access.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.DocumentModel
{
	[ComVisible(true)]
	[GuidAttribute("58eed7ed-4327-35dc-9782-9ed978907c5a")]
	public interface IDocument : IAttributeContainer
	{

		// Docement paging
		int PageCount { get; }
		/// <summary>
		/// DocumentSelection takes element 0 of this array as the page to focus.
		/// </summary>
		IPage[] Pages { get; }
		IPage PageAt(int pageIndex);
		int PageIndexOf(IPage page);
		void PageRemoveAt(int pageIndex);
		IPage PageCreateAndAppend();
		void PageMove(IDocument destinationDocument, int destinationIndex, int sourceIndex);

		// Document attributes
		IDocumentIndex DocumentIndex { get; set; }
		string Group{ get; set; }
		string ScanBatch{ get; set; }
		string ScanFolder{ get; set; }
		string CommandsFile{ get; set; }
		string IXAttrFile{ get; set; }
		/// <summary>
		/// DocumentSelection treats the value 1 as invalid and never auto-selects or restores such
		/// a document.
		/// </summary>
		int DocState{ get; }
		int Index{ get; set; }
		bool AllowStockChange{ get; set; }
		bool InitScriptExecuted{ get; set; }

		// IAttributeContainer
		object this[string attributeName]{ get; set; }
		void Serialize(XmlWriter writer);
		void Deserialize(XmlReader reader);
	}
}

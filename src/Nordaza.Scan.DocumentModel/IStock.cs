/*
 * Declares a stock: an attribute container with an ordered list of documents that can be indexed,
 * appended, moved, removed and serialized to XML.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.DocumentModel
{
	[ComVisible(true)]
	[Guid("e3aa49ed-912d-35c9-bac0-8535b818d27a")]
	public interface IStock: IAttributeContainer
	{
		int DocumentCount{get;}

		IDocument[] Documents{get;}

		IDocument DocumentAt(int adocumentIndex);

		int DocumentIndexOf(IDocument document);

		void DocumentRemoveAt(int adocumentIndex);

		IDocument DocumentCreateAndAppend();

		/// <summary>
		/// The destination index comes first and the source index second.
		/// </summary>
		void DocumentMove(int destinationIndex, int sourceIndex);

		void DeleteEmptyDocuments();

		int DocumentIndexOf(IPage page);

		void Serialize(XmlWriter writer);

		void Deserialize(XmlReader reader);
	}

}

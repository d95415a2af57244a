/*
 * A plain .NET collection of ISourceDocument with indexers by position and by IPage.
 * GetSourceDocument also maps an IPage to an ISourceDocument, Update takes no parameters, and
 * GetEnumerator is redeclared with new.
 */
using System.Collections;

namespace BELRAVEL.Data.Xml.Document
{
	public interface ISourceDocuments : IEnumerable
	{
		ISourceDocument First { get; }
		ISourceDocument Next(ISourceDocument sourceDocument);
		ISourceDocument Prev(ISourceDocument sourceDocument);
		ISourceDocument Last { get; }
		bool Contains(ISourceDocument sourceDocument);
		int IndexOf(ISourceDocument sourceDocument);
		ISourceDocument this[int index] { get; }
		ISourceDocument this[IPage page] { get; }
		int Count { get; }
		ISourceDocument GetSourceDocument(IPage page);
		void Update();
		new IEnumerator GetEnumerator();
	}
}

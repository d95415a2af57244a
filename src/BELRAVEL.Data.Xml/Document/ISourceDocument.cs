/*
 * A plain .NET ordered page list with no COM attributes, offering an int indexer, stepping,
 * Contains, IndexOf, Count and a FileName.
 */
using System.Collections;

namespace BELRAVEL.Data.Xml.Document
{
	public interface ISourceDocument : IEnumerable
	{
		IPage First { get; }
		IPage Next(IPage page);
		IPage Prev(IPage page);
		IPage Last { get; }
		bool Contains(IPage page);
		int IndexOf(IPage page);
		IPage this[int index] { get; }
		int Count { get; }
		string FileName { get; }
	}
}

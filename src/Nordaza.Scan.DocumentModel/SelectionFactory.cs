/*
 * COM-visible factory that hands out document selections.
 */
using System.Runtime.InteropServices;

namespace Nordaza.Scan.DocumentModel
{
	[ComVisible(true)]
	[GuidAttribute("4b2b914c-f3c0-38b7-bd3b-c6b07c33fb72")]
	public class SelectionFactory : ISelectionFactory
	{
		/// <summary>
		/// Each call returns a new, empty selection tied to the given stock.
		/// </summary>
		public IDocumentSelection CreateSelection(IPersistentStock aPersistentStockSrc)
		{
			return new DocumentSelection(aPersistentStockSrc);
		}
	}
}

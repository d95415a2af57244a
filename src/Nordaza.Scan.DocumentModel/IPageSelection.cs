/*
 * Declares an enumerable, COM-visible set of pages that can be added, removed, tested for
 * membership and read by position.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.DocumentModel
{
	[ComVisible(true)]
	[Guid("0d80af32-6b89-37b2-9734-f9983ffca0e6")]
	public interface IPageSelection: IEnumerable
	{
		void AddPage(IPage page);
		void Remove(IPage page);
		bool IsSelected(IPage page);

		IPage this[int iIndex]{get;}
		int Count{get;}
	}
}

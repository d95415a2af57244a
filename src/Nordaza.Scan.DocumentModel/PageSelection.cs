/*
 * Live view onto one selected document's page list inside a DocumentSelection. Every operation
 * reads or writes that shared list directly, so changes appear in the owning selection at once and
 * fire none of its events.
 */
using System;
using System.Collections;

using System;

namespace Nordaza.Scan.DocumentModel
{
	internal class PageSelection : IPageSelection, IEnumerable
	{
		private DocWithPages					m_item;

		#region constructors/destructor
		public PageSelection(DocWithPages item)
		{
			m_item    = item;
		}
		#endregion

		#region public implementation of IPageSelection
		public void AddPage(IPage page)
		{
			//avoid adding twice
			if (! m_item.pages.Contains(page))
				m_item.pages.Add(page);
		}
		/// <summary>
		/// Removing a page that isn't in the list does nothing.
		/// </summary>
		public void Remove(IPage page)
		{
			m_item.pages.Remove(page);
		}
		public IPage this[int iIndex]
		{
			get
			{ 
				// An out-of-range index throws ArgumentOutOfRangeException; an element that is not
				// an IPage yields null.
				return m_item.pages[iIndex] as IPage;
			}
		}
		public int Count{ 
			get{
				return m_item.pages.Count;
			}
		}
		public bool IsSelected(IPage page)
		{
			return m_item.pages.Contains(page);
		}
		#endregion

		//ienumerable
		#region IEnumerable implementation
		public IEnumerator GetEnumerator()
		{
			// Enumerates the live list; changing the list during enumeration makes the enumerator
			// throw InvalidOperationException.
			return m_item.pages.GetEnumerator();
		}
		#endregion
	}
}

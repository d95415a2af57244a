using System;
using System.Diagnostics;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// A document of one page for the image views: it relays to a page of the persistent stock
	/// and hands out the page's image (written from its callers: ViewWindowPage, DetailPageView
	/// and ImageDocument2, which takes the colour image instead).
	/// </summary>
	public class ImageDocument : AbstractDocument
	{
		protected IPage m_Page;
		protected IPersistentStock m_PersistentStock;

		public ImageDocument( IPage page, IPersistentStock persistentStock )
		{
			m_Page = page;
			m_PersistentStock = persistentStock;
		}

		/// <summary>One page while a page is given, none otherwise.</summary>
		public override int PageCount
		{
			get { return m_Page == null ? 0 : 1; }
		}

		/// <summary>The page's image (an XImage), read under the stock's read lock; null without one.</summary>
		public override object GetPageObject( int a_page )
		{
			if ( PageCount == 0 )
			{
				return null;
			}

			try
			{
				using ( new StockReadLock( (ITransaction)m_PersistentStock ) )
				{
					return m_Page.Image == null ? null : m_Page.Image.Data;
				}
			}
			catch ( Exception e )
			{
				Trace.WriteLine( e, "2.LOGSEV" );
			}
			return null;
		}
	}
}

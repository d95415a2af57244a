/*
 * Returns the page's raw image data, read under a stock read lock, or null when the document has
 * no pages or the read throws.
 */
using System;
using System.Diagnostics;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.View
{
    class ImageDocument2 : ImageDocument
    {
        public ImageDocument2( IPage page, IPersistentStock persistentStock )
            : base( page, persistentStock)
        {
        }

        public override object GetPageObject( int a_page )
        {
            if ( PageCount == 0 )
            {
                return null;
            }

            try
            {
                // The lock is disposed when the using block exits, including on return.
                using ( new StockReadLock( (ITransaction)m_PersistentStock ) )
                {
                    return m_Page.Image.Data_Raw;
                }
            }
            catch ( Exception e )
            {
                // Failures are only traced, so callers get null here just as for an empty
                // document.
                Trace.WriteLine( e, "2.LOGSEV" );
            }
            return null;
        }
    }
}

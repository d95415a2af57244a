using System;
using System.Windows.Forms;


namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// This class implements handling of StockWriteLock to be used in an 
	/// optimized RAII style.
	/// </summary>
	public class StockWriteLock : IDisposable
	{
		private ITransaction m_stockSync ;

		public StockWriteLock ( ITransaction stockSync )
		{
			m_stockSync = stockSync ;
			if ( m_stockSync == null ) throw new ArgumentNullException ( "stockSync" ) ; 
			// The write lock is held from construction until Dispose; use it in a using block so
			// an exception still releases it.
			m_stockSync.WriteLock () ;
		}

		public void Dispose ()
		{
			if ( m_stockSync != null ) 
			{
				// The result of WriteUnlock is not acted on here; clearing the reference makes
				// repeated Dispose calls harmless.
				bool mustNotify = m_stockSync.WriteUnlock () ;
				m_stockSync = null ;
			}
		}  // Dispose
	}
}

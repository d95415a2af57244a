/*
 * Takes a read lock on a transaction with a timeout, for use in a using block. On timeout the
 * constructor throws CWaitTimeOutException, so no instance exists and nothing needs releasing.
 * Dispose releases the lock once; later calls do nothing.
 */
using System;
using System.Windows.Forms;


namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// This class implements handling of StockReadLock to be used in an 
	/// optimized RAII style.
	/// </summary>
	public class StockTryReadLock : IDisposable
	{
		private ITransaction m_stockSync ;
		private bool m_locked ;

		public StockTryReadLock ( ITransaction stockSync , int milliseconds )
		{
			m_stockSync = stockSync ;
			if ( m_stockSync == null ) throw new ArgumentNullException ( "stockSync" ) ; 
			if ( !m_stockSync.TryReadLock ( milliseconds ) )
				throw new CWaitTimeOutException () ;

			m_locked = true ;
		}

		public void Dispose ()
		{
			if ( m_stockSync != null && m_locked ) 
			{
				m_stockSync.ReadUnlock () ;
				m_stockSync = null ;
				m_locked = false ;
			}
		}  // Dispose

		public class CWaitTimeOutException : ApplicationException
		{
			public CWaitTimeOutException () : base ( "WaitTimeOutException" )  {}
		}
	}
}

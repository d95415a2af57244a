using System;
using System.Windows.Forms;


namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// This class implements handling of StockReadLock to be used in an 
	/// optimized RAII style.
	/// </summary>
	public class StockReadLock : IDisposable
	{
		private ITransaction m_stockSync ;

		/// <summary>
		/// The lock is taken here and held until Dispose, so the object is meant to be created in a
		/// using block; a null transaction throws before any lock is taken.
		/// </summary>
		public StockReadLock ( ITransaction stockSync )
		{
			m_stockSync = stockSync ;
			if ( m_stockSync == null ) throw new ArgumentNullException ( "stockSync" ) ; 
			m_stockSync.ReadLock () ;
		}

		public void Dispose ()
		{
			// Clearing the reference makes a second Dispose a no-op, so the read lock is released
			// exactly once.
			if ( m_stockSync != null ) 
			{
				m_stockSync.ReadUnlock () ;
				m_stockSync = null ;
			}
		}  // Dispose
	}
}

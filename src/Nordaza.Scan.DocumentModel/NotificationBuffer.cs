/*
 * Gathers pending change notifications: one ItemTable for each kind of item change, plus a flag
 * for stock-level changes. IsEmpty tells whether anything is pending, and BuildMessage turns what
 * is pending into a one-line text summary.
 */
using System.Text;

namespace Nordaza.Scan.DocumentModel
{
	internal class NotificationBuffer 
	{
		public readonly ItemTable ChangedDocuments	= new ItemTable()	;
		public readonly ItemTable ChangedImages		= new ItemTable()	;
		public readonly ItemTable ChangedPages		= new ItemTable() ;
		public readonly ItemTable CreatedPages		= new ItemTable() ;
		public readonly ItemTable RemovedPages		= new ItemTable() ;
		public   bool StockChanged ;

		public bool IsEmpty()
		{
			if (StockChanged) return false ;
			if ( ChangedDocuments.Count > 0) return false;
			if ( ChangedImages.Count > 0) return false;
			if ( ChangedPages.Count > 0) return false;
			if ( CreatedPages.Count > 0) return false;
			if ( RemovedPages.Count > 0) return false;		
			return true;
		} // IsEmpty

		public string BuildMessage()
		{
			// Parts follow a fixed order no matter when they were added: changed pages with the
			// stock flag set give "Notification: PageChange StockChange", and an empty buffer
			// gives just "Notification:".
			StringBuilder result = new StringBuilder();
			result.Append("Notification:");
			if ( RemovedPages.Count > 0) 
				result.Append(" PageRemoved");		

			if ( ChangedImages.Count > 0) 
				result.Append(" ImageChange");

			if ( ChangedPages.Count > 0) 
				result.Append(" PageChange");

			if ( ChangedDocuments.Count > 0) 
				result.Append(" DocumentChange");

			if (StockChanged) result.Append(" StockChange");
			if ( CreatedPages.Count > 0) result.Append(" PageCreate");

			return result.ToString() ;
		} // BuildMessage
	} // NotificationBuffer
}

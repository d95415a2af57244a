/*
 * Redoes the last undone change while holding a write lock on the stock. It does nothing if no
 * undo object was given or nothing can be redone. On failure it marks the stock for rollback, and
 * the exception then leaves through the lock's dispose.
 */
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{

	public class RedoCommand :ICommand
	{
   private IUndoable m_undo = null;
    private IPersistentStock m_stock;

    public RedoCommand(IPersistentStock stock, Nordaza.Scan.DocumentModel.IUndoable undo)
    {
      m_stock = stock;
      m_undo = undo;
    }

		public IDocumentSelection Process()
		{
        using (new StockWriteLock(m_stock))
        {
            try
            {
                if (null != m_undo && m_undo.CanRedo)
                {
                    m_undo.Redo();
                }
                // Redo changes no selection, so the caller always gets null.
                return null;
            }
            catch (System.Exception ex)
            {
                m_stock.MarkForRollback();
                throw ex;
            }
        } 
    }
	}
}

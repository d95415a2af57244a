/*
 * Declares a stored item with a unique ID and state, which is marked created, modified or removed
 * and whose changes can be saved or reverted.
 */
namespace Nordaza.Scan.DocumentModel
{
  public interface IPersistableItem
  {
    long UniqueID{get;}

    IPersistableItemImpl.EState State{get;}

    bool IsRemoved{get;}

    bool Activated{get;}

    void Created();

    void Modified();

    void Removed();

    void SaveChanges();

    void RevertChanges();

    void SaveUndoChanges();
      
    void FinishTransaction();

    void FreeMemory();
  }
}

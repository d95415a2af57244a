namespace DrabeTix.Collections
{
    /// <summary>
    /// Describes the action that caused a ListChanged event.
    /// </summary>
    public enum ListChangedAction
    {
        /// <summary>
        /// An item was inserted to the entry.
        /// </summary>
        Inserted,
        /// <summary>
        /// An item was removed from the entry.
        /// Has this causes, that the returned state is false (this means it has to be removed).
        /// </summary>
        Removed,
        /// <summary>
        /// An item was replaced inside of the entry.
        /// Has this causes, that the returned state is false (this means it has to be removed).
        /// </summary>
        Replaced,
        /// <summary>
        /// An item has changed its state, the entry has to reevaluate the returned state of the item.
        /// </summary>
        ItemChanged
    }
}

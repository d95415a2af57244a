namespace DrabeTix.Collections
{
    /// <summary>
    /// Describes the action that caused a CollectionStateChanged event.
    /// </summary>
    public enum CollectionStateChangedAction
    {
        /// <summary>
        /// An item was added to the collection.
        /// </summary>
        Inserted,
        /// <summary>
        /// An item was removed from the collection.
        /// Has this causes, that the returned state is false (this means it has to be removed).
        /// </summary>
        Removed,
        /// <summary>
        /// An item has changed its state, the collection has to reevaluate the returned state of the item.
        /// </summary>
        ItemStateChanged,
        /// <summary>
        /// The collection was cleared.
        /// </summary>
        Cleared
    }
}

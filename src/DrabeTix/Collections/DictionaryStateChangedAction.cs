namespace DrabeTix.Collections
{
    /// <summary>
    /// Describes the action that caused a DictionaryStateChanged event.
    /// </summary>
    public enum DictionaryStateChangedAction
    {
        /// <summary>
        /// An item was inserted to the dictionary.
        /// </summary>
        Inserted,
        /// <summary>
        /// An item was removed from the dictionary.
        /// Has this causes, that the returned state is false (this means it has to be removed).
        /// </summary>
        Removed,
        /// <summary>
        /// An item has changed its state, the dictionary has to reevaluate the returned state of the item.
        /// </summary>
        ItemStateChanged,
    }
}

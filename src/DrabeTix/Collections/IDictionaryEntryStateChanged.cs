namespace DrabeTix.Collections
{
    /// <summary>
    /// Represents an item which can change its state WITHOUT being added/Removed/Replaced in the dictionary.
    /// Must be evaluated by the dictionary when StateChanged is fired.
    /// </summary>
    public interface IDictionaryEntryStateChanged
    {
        /// <summary>
        /// Is fired as soon as the state of the item changes.
        /// </summary>
        event System.EventHandler StateChanged;
    }
}

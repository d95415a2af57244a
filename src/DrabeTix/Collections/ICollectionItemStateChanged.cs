namespace DrabeTix.Collections
{
    /// <summary>
    /// Represents an item which can change its state WITHOUT being added/Removed/Replaced in the collection.
    /// Must be evaluated by the collection when StateChanged is fired.
    /// </summary>
    public interface ICollectionItemStateChanged
    {
        /// <summary>
        /// Is fired as soon as the state of the item changes.
        /// </summary>
        event System.EventHandler StateChanged;
    }
}

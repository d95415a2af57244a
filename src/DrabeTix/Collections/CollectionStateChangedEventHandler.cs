namespace DrabeTix.Collections
{
    /// <summary>
    /// Represents the method that will handle the StateChanged event in a transaction.
    /// </summary>
    public delegate void CollectionStateChangedEventHandler(object sender, CollectionStateChangedEventArgs e);
}

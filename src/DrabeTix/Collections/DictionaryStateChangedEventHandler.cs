namespace DrabeTix.Collections
{
    /// <summary>
    /// Represents the method that will handle the StateChanged event in a dictionary.
    /// </summary>
    public delegate void DictionaryStateChangedEventHandler(object sender, DictionaryStateChangedEventArgs e);
}

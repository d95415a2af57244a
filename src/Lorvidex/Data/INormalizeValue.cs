namespace Lorvidex.Data
{
    /// <summary>
    /// Strategy for normalizing a field value before it is transferred.
    /// </summary>
    public interface INormalizeValue
    {
        /// <summary>
        /// Normalizes the given value.
        /// </summary>
        string Normalize(string value);

        /// <summary>
        /// Tells whether a value is still transferred when normalization reports errors.
        /// </summary>
        bool TransferValueWithErrors { get; }
    }
}

namespace Alravia.REST
{
    /// <summary>
    /// Defines the methods for barcode related operations.
    /// </summary>
    public interface IBarcodes
    {
        /// <summary>
        /// Gets the data of the given barcode.
        /// </summary>
        /// <param name="barcode">The barcode identifier.</param>
        /// <returns>The barcode information as a <see cref="JsonObject"/></returns>
        JsonObject GetBarcodeData(int barcode);

    }
}

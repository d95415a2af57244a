namespace Alravia.REST
{
    /// <summary>
    /// Implementation of <see cref="IBarcodes"/> interface that provides access to the REST services
    /// to barcodes related operations.
    /// </summary>
    /// <remarks>
    /// Typical usage might look something like this:
    /// <code>
    /// var barcodes = new Barcodes(session);
    /// var barcodeData = barcodes.GetBarcodeData(barcode);
    /// </code>
    /// </remarks>
    public class Barcodes : RestSessionHolder, IBarcodes
    {
        // Methods

        /// <summary>
        /// Constructs a Barcodes object that uses the specified <see cref="IRestSession"/> to perform operations.
        /// </summary>
        /// <param name="session"></param>
        public Barcodes(IRestSession session)
            : base(session)
        {
        }

        #region IBarcodes implementation
        /// <summary>
        /// Gets the barcode data and returns a <see cref="JsonObject"/>
        /// </summary>
        /// <param name="barcode">the barcode identifier for which the info is to be retrieved</param>
        /// <returns><see cref="JsonObject"/> where it has the barcode informaiton</returns>
        public JsonObject GetBarcodeData(int barcode)
        {
            // The {0} placeholder is kept in the resource passed to Generate and filled by
            // string.Format afterwards, so the barcode becomes a path segment of the V2 barcodes
            // resource.
            string uri = Resource.Generate(RestVersion.V2, "barcodes", "{0}");

            RestResult result = Session.Execute(string.Format(uri, barcode), HttpVerbs.GET, null);

            // The parsed response body is handed back as is; nothing in it is checked here.
            return result.Result;
        }

        #endregion IBarcodes implementation
    }
}

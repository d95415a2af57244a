namespace Nordaza.Scan.Extension.Capture
{
    /// <summary>
    /// The parts of a page's export that its image attribute's marker flags decide.
    /// </summary>
    internal static class OccFileNameParts
    {
        /// <summary>
        /// The marker bits of a page image (IAttrImage.Marker) as the page thumbnails view sets
        /// them; a page marked for bad quality is exported as a query page.
        /// </summary>
        public enum EMarker
        {
            QueryPage = 4
        }
    }
}

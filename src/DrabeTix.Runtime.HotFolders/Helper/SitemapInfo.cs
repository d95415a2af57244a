using System.Xml;

namespace DrabeTix.Runtime.HotFolders.Helper
{
    /// <summary>
    /// What the connectors read from a sitemap file before they hand a document to it.
    /// </summary>
    public static class SitemapInfo
    {
        /// <summary>
        /// The hot folder behaviour that the sitemap was made for: its root's "hotSpotCompatibility"
        /// attribute (35 keeps the naming of that release), 0 when it sets none.
        /// </summary>
        public static int GetSitemapHotSpotCompatibility(string sitemapFile)
        {
            XmlDocument sitemap = new XmlDocument();
            sitemap.Load(sitemapFile);
            int compatibility;
            return int.TryParse(sitemap.DocumentElement.GetAttribute("hotSpotCompatibility"), out compatibility) ? compatibility : 0;
        }
    }
}

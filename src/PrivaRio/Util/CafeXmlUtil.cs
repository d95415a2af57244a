/*
 * Returns the XmlDocument a node belongs to, or null for a null node.
 */
using System.Xml;

namespace AlraVia.Cafe.Util
{
    public static class CafeXmlUtil
    {
        /// <summary>
        /// Gets the XML document or returns null
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <returns></returns>
        public static XmlDocument GetDocument(XmlNode xmlNode)
        {
            XmlDocument xmlDoc = null;

            if (xmlNode != null)
            {
                // A document's own OwnerDocument is null, so a document node is returned directly.
                if (xmlNode is XmlDocument)
                {
                    xmlDoc = xmlNode as XmlDocument;
                }
                else
                {
                    xmlDoc = xmlNode.OwnerDocument;
                }
            }
            return xmlDoc;
        }
    }
}

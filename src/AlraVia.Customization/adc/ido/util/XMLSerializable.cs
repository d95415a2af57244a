/*
 * Declares building an XmlElement within a given XmlDocument, and reading from an XmlNode.
 */
using System.Xml;

namespace AlraVia.adc.ido.util
{
    public interface XMLSerializable
    {
        XmlElement toDOM(XmlDocument document);

        void parseDOM(XmlNode node);
    }
}

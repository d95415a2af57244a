    using System.Xml;

namespace AlraVia.Customization.Lib.Impl
{
    /// <summary>
    /// Interface that defines methods that can be used to work with an XML serializable object.
    /// </summary>
    internal interface IXmlSerializable
    {
        /// <summary>
        /// from xml to this impl object
        /// </summary>
        void ParseXmlNode(XmlNode xmlNode);

        /// <summary>
        /// from this impl object to xml
        /// </summary>
        void WriteXmlNode(XmlNode xmlNode);
    }
}

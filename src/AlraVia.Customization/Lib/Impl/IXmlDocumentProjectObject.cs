    using System.Xml;

namespace AlraVia.Customization.Lib.Impl
{
    /// <summary>
    /// Interface to specify the content of a <code>ProjectObject</code> that provides
    /// an <code>XmlDocument</code>.
    /// </summary>
    public interface IXmlDocumentProjectObject
    {
        /// <summary>
        /// Gets the XmlDocument
        /// </summary>
        XmlDocument XmlDocument { get; }

        /// <summary>
        /// Gets the xml template node used to create nodes wihtin this xmlDocument.
        /// </summary>
        XmlNode XmlTemplate { get; }

        /// <summary>
        /// Returns the node that contains the list of XmlNodes with the given XmlListNodeName.
        /// </summary>
        /// <param name="XmlListNodeName">the node list name</param>
        XmlNode GetXmlListNode(string XmlListNodeName);
    }
}

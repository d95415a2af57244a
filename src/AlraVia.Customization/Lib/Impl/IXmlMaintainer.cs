    using System.Xml;

namespace AlraVia.Customization.Lib.Impl
{
    /// <summary>
    /// Interface used to set and get a xml node that is used to maintain
    /// an object.
    /// <para/>
    /// used in NLSValueImpl and NLSImpl to deserialize and serialize objects
    /// </summary>
    internal interface IXmlMaintainer
    {
        /// <summary>
        /// Takes the node this object reads from and writes back to; the same node is then returned
        /// by GetXmlNode.
        /// </summary>
        void SetXmlNode(XmlNode xmlNode);
        /// <summary>
        /// Returns the node last passed to SetXmlNode, so serialization goes back into the same
        /// place in the document.
        /// </summary>
        XmlNode GetXmlNode();
    }
}

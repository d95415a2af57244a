using System;
using System.Xml;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	/// <summary>
	/// Each Project Object that is written in XML - can provide an entry
    ///  method its root element 
	/// </summary>
	public interface IXmlDocumentProjectObject
	{
        /// <summary>
        /// The owning document, needed to create nodes for this object.
        /// </summary>
        XmlDocument XmlDocument { get; }
        XmlNode XmlTemplate { get; }
        /// <summary>
        /// Looks up a list node by name within the document.
        /// </summary>
        XmlNode GetXmlListNode(string XmlListNodeName);
    }
}

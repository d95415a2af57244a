using System.Xml;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	///<summary>
    ///  This interface provides the capability to set/obtain 
    ///  the parsed XmlNode associated with a Project type 
    ///  </summary>
    internal interface IXmlMaintainer
	{	
		/// <summary>
		/// Binds the parsed node so that later writes update the same node.
		/// </summary>
		void SetXmlNode(XmlNode xmlNode);
        XmlNode GetXmlNode();
    }
}

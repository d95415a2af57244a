using System.Xml;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	/// <summary>
	/// Interface that takes care of the process and construction
    /// of project objects to-and-from XML.  This is mostly 
    /// pertinent to Project and Build layer implementations.
	/// </summary>
	internal interface IXmlSerializable
	{
        /// <summary>
        /// Parsing and writing must handle the same node shape, so that a value written out can be
        /// read back unchanged.
        /// </summary>
        void ParseXmlNode(XmlNode xmlNode);
		void WriteXmlNode(XmlNode xmlNode);
    }
}

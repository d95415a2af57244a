using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Page is a basic class.
	/// pageType is a document class.
	/// The base type of pageType "documentType".
	/// </summary>
    [XmlName("pageType")]
    [FieldParameter(XmlName = "pageType", IsComplexType = true, Hidden = true) ] 
	public class Page:Document
    {
        private const string XMLNAME = "pageType";

        #region Constructors
	    /// <summary>
		/// Page constructor. Set the "class" attribute to "pageType" and the "baseType" attribute to "documentType".
		/// </summary>
		/// <param name="dataPool">Owning data pool.</param>
        /// <param name="name">Name of the document type.</param>
		public Page(DataPool dataPool, string name):base(dataPool, name)
		{
			((XmlElement)InnerXmlNode).SetAttribute("baseType", "documentType");
            ((XmlElement)InnerXmlNode).SetAttribute("class", Page.XMLNAME);

            State = DataState.Ok;
            Confidence = 0;
        }

        /// <summary>
        /// A loaded page keeps the attributes, state and confidence found in the node.
        /// </summary>
        public Page(DataPool dataPool, XmlNode xmlNode)
            : base(dataPool, xmlNode)
        {
        }
        #endregion
    }
}

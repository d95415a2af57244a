using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Beschreibt einen sonstigen Container Field in der Payload.
	/// In anderen Strukturendwird eine andere Semantik vermittelt:
	/// z.B. Archive: Payload.Documents.Group
	///          Payload.Documents.Group.Document
	///          Payload.Documents.Group.Document.Pages
	///          Payload.Documents.Group.Document.Pages.Page
	///          usw.
	/// </summary>
	[XmlName("lookupListType")]
	[FieldParameter(XmlName = "lookupListType", IsComplexType = true)]
	public class LookupList : Field
	{
		/// <summary>
		/// The XmlName attribute is set with IsComplexType = true, like FieldGroup.
		/// </summary>
		private const string XMLNAME = "lookupListType";

		//valid first elements that element value sequence can have
		private static string [] sequence = new string[]
		{
			"value", "zone", "sources", "annotations", "alternatives", "rawValue"
		};
		#region Constructors

		/// <summary>
		/// Only the "class" attribute is set; no value is stored.
		/// </summary>
		public LookupList(DataPool dataPool, string name) : base (dataPool, name)
		{
			((XmlElement)this.InnerXmlNode).SetAttribute("class", XMLNAME);
		}

		public LookupList(DataPool dataPool,XmlNode xmlNode) : base(dataPool, xmlNode)
		{
		}

		#endregion
	}
}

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
	[XmlName("fieldGroupType")]
	[FieldParameter(XmlName = "fieldGroupType", IsComplexType = true)]
	public class FieldGroup : Field
	{
		/// <summary>
		/// The XmlName attribute is set with IsComplexType = true, unlike the scalar field types.
		/// </summary>
		private const string XMLNAME = "fieldGroupType";

		//valid first elements that element value sequence can have
		private static string [] sequence = new string[]
		{
			"value", "zone", "sources", "annotations", "alternatives", "rawValue"
		};

		#region Constructors

		/// <summary>
		/// Only the "class" attribute is set; no value is stored for a group.
		/// </summary>
		public FieldGroup(DataPool dataPool, string name) : base (dataPool, name)
		{
			((XmlElement)this.InnerXmlNode).SetAttribute("class", XMLNAME);
		}

		/// <summary>
		/// Wraps a node that already exists, so the class attribute is not written.
		/// </summary>
		public FieldGroup(DataPool dataPool,XmlNode xmlNode) : base(dataPool, xmlNode)
		{
		}

		#endregion
	}
}

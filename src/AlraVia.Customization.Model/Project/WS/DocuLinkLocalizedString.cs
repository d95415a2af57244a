/*
 * Holds one localized label as an XML "label" element with persisted language and value
 * attributes; the language serves as the item's identifier, so labels are keyed by language.
 */
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;

namespace AlraVia.Customization.Model.Project.WS
{
	public class DocuLinkLocalizedString : XmlModelItem, IDocuLinkLocalizedString
	{
		//
		// public members
		//

		public DocuLinkLocalizedString() : base("label")
		{
		}

		public DocuLinkLocalizedString(XmlNode obj) : base("label", obj)
		{
		}

		//
		// AbstractModelItem overridables
		//

		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes (attributeCollection);

			// Language
			AbstractAttribute attribute = AddXmlAttribute(attributeCollection, "Language", "language");
			attribute.IsPersistent = true;

			// Value
			attribute = AddXmlAttribute(attributeCollection, "Value", "value");
			attribute.IsPersistent = true;
		}

		/// <summary>
		/// Identifier reads and writes the Language attribute, so setting it changes which language
		/// this label belongs to.
		/// </summary>
		public override string Identifier			
		{
			get { return GetAttributeValue("Language") as string; }
			set { SetAttributeValue("Language", value); }
		}

		public virtual string Value 
		{
			get	{ return GetAttributeValue("Value") as string; }
			set { SetAttributeValue ("Value", value);}
		} 
	}
}

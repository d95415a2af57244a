/*
 * XML-backed reference to an external entity type. The XML attribute "identifier" holds the entity
 * type identifier, while the model item's own Identifier is an in-memory, non-persistent
 * attribute. The two-argument constructor fills both.
 */
using System.Xml;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    /// <summary>
    /// Summary description for ExternalItemTypeRef.
    /// </summary>
    public class ExternalItemTypeRef:
        AlraVia.Cafe.Model.Xml.XmlModelItem
	{
		#region Attributes
        private const string AttrNameEntityTypeIdentifier = "EntityTypeIdentifier";
		#endregion

		#region Constructor
        public ExternalItemTypeRef()
			:
            base("ItemTypeRef")
		{}

        public ExternalItemTypeRef(string entityTypeIdentifier, string identifier)
			:
            base("ItemTypeRef")
		{
            // Both values go through the attribute setters, so EntityTypeIdentifier is written to
            // the XML node and Identifier stays in memory only.
            EntityTypeIdentifier = entityTypeIdentifier;
            Identifier = identifier;
		}

        public ExternalItemTypeRef(XmlNode xmlNode)
			:
			base("ItemTypeRef", xmlNode)
		{}

		public ExternalItemTypeRef(string nodeName, XmlNode xmlNode)
			:
			base(nodeName, xmlNode)
		{}
		#endregion
		
		#region Overridden AbstractModelItem Methods
        protected override void OnInitAttributes(
			AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			// Identifier has no XML binding and is not persistent, so it is neither read from nor
			// written to the node.
			AbstractAttribute a = AddAttribute(
				attributeCollection, "Identifier");
			a.IsPersistent = false;
			a.Accessibility = Accessibility.ReadOnly;

			// The XML attribute named "identifier" backs EntityTypeIdentifier, not Identifier, and
			// it starts as an empty string.
			a = AddXmlAttribute(attributeCollection,
				AttrNameEntityTypeIdentifier, "identifier");
			a.Accessibility = Accessibility.ReadOnly;
			a.IsPersistent = true;
			a.InitialValue = "";
		}
		#endregion
		#region Public properties

		#region EntityTypeIdentifier
		public string EntityTypeIdentifier
		{
			get
			{
                return (string) GetAttributeValue(AttrNameEntityTypeIdentifier);
			}
			set
			{
                SetAttributeValue(AttrNameEntityTypeIdentifier, value);
			}
		}
		#endregion

		#endregion	
    }
}

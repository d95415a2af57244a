/*
 * Maps an XML "PropertyTypeRef" element to a model item that carries one persistent, read-write
 * Identifier attribute, stored in the element's "identifier" XML attribute.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;


namespace AlraVia.Customization.Model.DataDict.WSExternal
{
   public class ExternalPropertyTypeRef : XmlModelItem
   {
      public ExternalPropertyTypeRef()
         : base("PropertyTypeRef")
      {
      }

      public ExternalPropertyTypeRef(string identifer)
         : base("PropertyTypeRef")
      {
         // Writes through the Identifier attribute declared in OnInitAttributes, so the value
         // lands in the "identifier" XML attribute.
         this.Identifier = identifer;
      }

      public ExternalPropertyTypeRef(System.Xml.XmlNode xmlNode)
         : base("PropertyTypeRef", xmlNode)
      {
      }

      public ExternalPropertyTypeRef(string nodeName, System.Xml.XmlNode xmlNode)
         : base(nodeName, xmlNode)
      {
      }

      protected override void OnInitAttributes(AttributeCollection attributeCollection)
      {
         base.OnInitAttributes(attributeCollection);

         AbstractAttribute attribute;

         // Add Xml-Attributes
         attribute = AddXmlAttribute(attributeCollection, "Identifier", "identifier");
         attribute.Accessibility = Accessibility.ReadWrite;
         attribute.IsPersistent = true;
         // An item built without an identifier gets "" here.
         attribute.InitialValue = "";
      }
   }
}

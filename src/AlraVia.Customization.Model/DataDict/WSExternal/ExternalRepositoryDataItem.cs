/*
 * Models one key/value entry of repository data; by default it is bound to a
 * "RepositoryData/KeyValue" XML element. Key and Value are persistent XML attributes. Identifier
 * is a non-persistent attribute that stores nothing of its own: reads of it are answered from Key
 * in OnReadAttributeValueFromSource. So an entry's identity always follows its key.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;


namespace AlraVia.Customization.Model.DataDict.WSExternal
{
   /// <summary>
   ///  This derrived class from XmlModelItem provides means getting and storing information
   ///  of an external repository dataitem.
   /// </summary>
   public class ExternalRepositoryDataItem : XmlModelItem
   {
      public ExternalRepositoryDataItem()
         : base("RepositoryData/KeyValue")
      {
      }

      public ExternalRepositoryDataItem(System.Xml.XmlNode xmlNode)
         : base("RepositoryData/KeyValue", xmlNode)
      {
      }

      public ExternalRepositoryDataItem(string nodeName, System.Xml.XmlNode xmlNode)
         : base(nodeName, xmlNode)
      {
      }

      protected override void OnInitAttributes(AttributeCollection attributeCollection)
      {
         base.OnInitAttributes(attributeCollection);

         AbstractAttribute attribute;

         // Identifier is not persisted, so it never appears in the XML; its value comes from Key
         // when read.
         attribute = AddAttribute(attributeCollection, "Identifier", true);
         attribute.IsPersistent = false;
         attribute.Accessibility = Accessibility.ReadWrite;

         // Add Xml-Attributes
         attribute = AddXmlAttribute(attributeCollection, "Key", "key");
         attribute.Accessibility = Accessibility.ReadWrite;
         attribute.IsPersistent = true;
         attribute.InitialValue = "";

         attribute = AddXmlAttribute(attributeCollection, "Value", "value");
         attribute.Accessibility = Accessibility.ReadWrite;
         attribute.IsPersistent = true;
         attribute.InitialValue = "";
      }


      protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
      {
         // Answers reads of Identifier with the current Key, so changing Key also changes what
         // Identifier returns.
         if (modelItemAttribute.SourceName == "Identifier")
         {
            return Key;
         }

         // Key, Value and any base attributes are read the normal way.
         return base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
      }

      #region Public Properties

      /// <summary>
      ///   The key of the repository data item
      /// </summary>
      public string Key
      {
         // Both Key and Value start as "" on a new item.
         get { return (string)GetAttributeValue("Key"); }
         set { SetAttributeValue("Key", value); }
      }

      /// <summary>
      ///   The value of the repository data item
      /// </summary>
      public string Value
      {
         get { return (string)GetAttributeValue("Value"); }
         set { SetAttributeValue("Value", value); }
      }

      #endregion

   }
}

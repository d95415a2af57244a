namespace AlraVia.Customization.Model.Project.Xml {
/// <summary>
/// Serializes the boolean form of a qualifier item. The XML it writes is fixed and does not depend
/// on the item's content.
/// </summary>
public class QualifierItemBooleanXmlSerializer: AlraVia.Cafe.Model.Serialize.AbstractModelObjectSerializer {
    
    /// <summary> Load an item (propertyType)
    /// 
    /// </summary>
    /// <param name="item">IModelItem if available, if not it will be null, load will create a new item of the relevant type
    /// 
    /// </param>
    /// <param name="parentItem">if item is already in the model the parentItem should be a valid parent Item,
    /// if item is to be created parentItem should be the parent the item should be created is
    /// 
    /// </param>
    /// <param name="persistenceObject">if persitenceObject is a type relevant to the current serialzer construct
    ///  the item from persitenceobject
    /// </param>
    /// <param name="context">a list of context variables
    /// 
    /// </param>
    /// <returns> : The loaded or created Item
    /// 
    /// </returns>
    /// <since>   V2.0
    /// </since>
    public override object Load(AlraVia.Cafe.Model.IModelItem item, System.Object parentItem, System.Object persistenceObject, params System.Object[] context) {
        AlraVia.Customization.Model.Project.WS.QualifierItem qualifierItem;
        qualifierItem = item as AlraVia.Customization.Model.Project.WS.QualifierItem;
        if (qualifierItem == null) {
            qualifierItem = new AlraVia.Customization.Model.Project.WS.QualifierItem();
            qualifierItem.ParentItem = parentItem as AlraVia.Cafe.Model.IModelItem;
        }

        // Every item loaded here is marked as a Boolean item, so the boolean form survives a reload.
        qualifierItem.QualifierItemType = AlraVia.Customization.Model.Project.WS.QualifierItemType.Boolean;
        
        System.Xml.XmlNode qualifierNode;
        qualifierNode = persistenceObject as System.Xml.XmlNode;
        
        // The persistence object must be an XmlNode, because parseDOM reads its attributes
        // directly.
        parseDOM(qualifierNode, qualifierItem);
        
        return qualifierItem;
    }

    /// <summary> Save an IModelItem to a persistence object.
    /// </summary>
    /// <param name="modelItem">The modelItem to save
    /// 
    /// </param>
    /// <param name="parentPersistentObject">The persistenceObject to save the modelItem to.  This should be an
    /// XmlNode when dealing with XML objects. 
    /// 
    /// </param>
    /// <returns>  the persistenceObject with the model that is or should be contained within it.
    /// 
    /// </returns>
    /// <seealso cref="AlraVia.Cafe.Model.Serialize.IModelItemSerializer.Export">
    /// </seealso>
    /// <since>   1.0
    /// </since>
    public override object Save(object modelItem, object parentPersistentObject) {
        System.Xml.XmlNode parentNode;
        parentNode = parentPersistentObject as System.Xml.XmlNode;
        return toDOM(parentNode, modelItem as AlraVia.Customization.Model.Project.WS.IQualifierItem);
    }

    /// <summary>
    /// Reads the optional "value" attribute and any "invalidItem" children. The child name is
    /// matched case-insensitively with the invariant culture, and the item itself is left
    /// unchanged.
    /// </summary>
    public virtual void  parseDOM(System.Xml.XmlNode node, AlraVia.Customization.Model.Project.WS.IQualifierItem qualifierItem) {
        System.Xml.XmlNamedNodeMap attributes = node.Attributes;
        
        System.Xml.XmlNode valueAttribute = attributes.GetNamedItem("value");
        if (valueAttribute != null) {
            System.Boolean value_Renamed = "true".Equals(valueAttribute.Value);
        }

        foreach (System.Xml.XmlNode childNode in node.ChildNodes) {
            if ("invalidItem".ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals(childNode.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture))) {
                attributes = childNode.Attributes;
                System.Xml.XmlNode typeAttribute = attributes.GetNamedItem("type");
                if (typeAttribute != null) {
                    System.String type = typeAttribute.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }
    }

    /// <summary>
    /// The node is used only for its OwnerDocument, and the new element is returned without being
    /// appended to it.
    /// </summary>
    public virtual System.Xml.XmlElement toDOM(System.Xml.XmlNode node, AlraVia.Customization.Model.Project.WS.IQualifierItem qualifierItem) {
        System.Xml.XmlDocument document = node.OwnerDocument;
        
        System.Xml.XmlElement booleanElement;
        booleanElement = document.CreateElement("boolean");
        // Lower-casing gives "false" rather than the "False" that Convert produces, so the result
        // matches the "true" test in parseDOM.
        booleanElement.SetAttribute("value", System.Convert.ToString(false).ToLower());
        
        System.Xml.XmlElement invalidItemElement;
        invalidItemElement = document.CreateElement("invalidItem");
        invalidItemElement.SetAttribute("type", "string");
        // Adds an empty text node, so the invalidItem element is written with an empty body.
        invalidItemElement.AppendChild(document.CreateTextNode(""));
        
        booleanElement.AppendChild(invalidItemElement);

        return booleanElement;
    }
}
}

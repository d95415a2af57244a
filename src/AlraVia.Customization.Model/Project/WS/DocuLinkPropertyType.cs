/*
 * Wraps one property of a DocuLink entity definition as an XML "property" element whose attributes
 * mirror a data-dictionary property type. A new instance is usually built from an IPropertyType,
 * which copies its identifier and, for primitive types, the key flag, converted data type,
 * precision and filterability. Loading from an XmlNode restores only the persisted attributes
 * declared in OnInitAttributes. The referenced property type then drives display text, the
 * system-type flag and relation detection, and OnReferencedModelItemChanged keeps the copied name
 * and length in step when that type changes.
 */
namespace AlraVia.Customization.Model.Project.WS {
    using System;
    using System.Xml;
    using AlraVia.Cafe.Model;
    using AlraVia.Cafe.Model.Xml;
    using AlraVia.Customization.Model.DataDict;
    using AlraVia.Customization.Model.WS;

    /// <summary>
    /// This class represents a property type which corresponds properties in DocuLink entity definitions.
    /// </summary>
    public class DocuLinkPropertyType : XmlModelItem, IDocuLinkPropertyType {

        /// <since>PD4 patch FW</since>
        protected bool isUsedByDefault;

        /// <summary>
        /// Constructor for creating a new property type.
        /// </summary>
        /// <since>PD3 SP3</since>
        public DocuLinkPropertyType ()
            : base ("property") {

        }

        /// <summary>
        /// Constructor for creating a new associated property type instance based on <paramref name="propertyType"/>. 
        /// </summary>
        /// <since>PD4 SP5</since>
        public DocuLinkPropertyType (IPropertyType propertyType)
            : base ("property") {

            // The property type's identifier becomes this item's Name, so both share one
            // identifier until OnReferencedModelItemChanged resyncs it.
            string identifier = propertyType.Identifier;
            this.SetAttributeValue ("PropertyType", propertyType);
            this.SetAttributeValue ("Name", identifier);

            // A newly derived property is not used by default; it is included only once
            // IsUsedByDefault is set to true.
            this.IsUsedByDefault = false;
            // Primitive types supply real key, type, length and filter values; any other property
            // type, such as a relation type, gets the fixed defaults in the else branch.
            if (propertyType is IPrimitiveType) {
                IPrimitiveType pType = propertyType as IPrimitiveType;
                this.SetAttributeValue ("isKeyProperty", pType.IsPrimaryKey);
                // The dictionary data type is translated to the DocuLink enum by
                // DocuLinkDataTypeUtil rather than copied as is.
                this.SetAttributeValue ("DocuLinkDataType", DocuLinkDataTypeUtil.ConvertDataTypeToDocuLinkDataType (pType.DataType));
                this.SetAttributeValue ("isMandatory", false);
                // Length takes the primitive's Precision, the same value
                // OnReferencedModelItemChanged later compares against.
                this.SetAttributeValue ("Length", pType.Precision);
                // Binary columns cannot be filtered and every other primitive data type starts
                // filterable. Example: a primitive with DataType.Binary yields isFilterable false,
                // while one of any other data type yields true.
                this.SetAttributeValue ("isFilterable", pType.DataType != DataType.Binary);
            } else {
                // Non-primitive properties are never keys, are typed as STRING with length 0 and
                // cannot constrain a folder search.
                this.SetAttributeValue ("isKeyProperty", false);
                this.SetAttributeValue ("DocuLinkDataType", DocuLinkDataType.STRING);
                this.SetAttributeValue ("isMandatory", false);
                this.SetAttributeValue ("Length", 0L);
                this.SetAttributeValue ("isFilterable", false);
            }
        }

        /// <since>PD3 SP3</since>
        public DocuLinkPropertyType (System.Xml.XmlNode node)
            : base ("property", node) {

        }

        /// <since>PD4 SP5</since>
        protected override void OnInitAttributes(AttributeCollection attributeCollection) {
            // Base attributes are registered first. Each AddXmlAttribute pairs a model attribute
            // name with the XML attribute it is read from and written to; for example,
            // DocuLinkDataType is stored as "type" and Name as "name".
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attr = this.AddXmlAttribute(attributeCollection, "Name", "name");
            attr.IsPersistent = true;

            attr = this.AddXmlAttribute(attributeCollection, "DocuLinkDataType", "type");
            attr.Type = typeof(DocuLinkDataType);
            attr.Accessibility = Accessibility.ReadWriteIgnoreCopy;
            attr.IsPersistent = true;
            // The initial value is STRING, the same fallback used for non-primitive types, until a
            // real value has been set or loaded.
            attr.InitialValue = DocuLinkDataType.STRING;

            attr = this.AddXmlAttribute(attributeCollection, "isKeyProperty", "isKeyProperty");
            attr.Type = typeof(bool);
            attr.Accessibility = Accessibility.ReadWriteIgnoreCopy;
            attr.IsPersistent = true;
            attr.InitialValue = false;

            attr = this.AddXmlAttribute(attributeCollection, "isMandatory", "isMandatory");
            attr.Type = typeof(bool);
            attr.Accessibility = Accessibility.ReadWriteIgnoreCopy;
            attr.IsPersistent = true;
            attr.InitialValue = false;

            attr = this.AddXmlAttribute(attributeCollection, "isFilterable", "isFilterable");
            attr.Type = typeof(bool);
            attr.Accessibility = Accessibility.ReadWriteIgnoreCopy;
            attr.IsPersistent = true;
            // Unlike the other flags, filterability starts as true, so an element loaded without
            // an isFilterable attribute counts as filterable; the constructor taking a property
            // type always sets it explicitly.
            attr.InitialValue = true;

            attr = this.AddXmlAttribute(attributeCollection, "Length", "Length");
            attr.Type = typeof(long);
            attr.Accessibility = Accessibility.ReadWriteIgnoreCopy;
            attr.IsPersistent = true;
            attr.InitialValue = 0L;

            // Description is not persisted, so it is held only in memory and starts from a new
            // LocalizedString on every instance.
            attr = this.AddAttribute(attributeCollection, "Description");
            attr.Accessibility = Accessibility.ReadWriteIgnoreCopy;
            attr.IsPersistent = false;
            attr.InitialValue = new LocalizedString();

            // The link to the data-dictionary property type is mandatory and read-only but not
            // persisted, so an instance loaded from XML may have no PropertyType;
            // DisplayIdentifier, IsSystemType and SourceText each handle that null case.
            attr = this.AddModelItemAttribute(attributeCollection, "PropertyType", typeof(IPropertyType), true);
            attr.IsPersistent = false;
            attr.IsMandatory = true;
            attr.Accessibility = Accessibility.ReadOny;
        }

        #region Data Dictionary Stuff

        /// <since>PD4 SP5</since>
        public override bool IsSystemType {
            get {
                // A property with no referenced type counts as not a system type.
                IPropertyType propertyType = this.PropertyType;
                return (propertyType != null) && propertyType.IsSystemType;
            }
        }

        /// <summary>
        /// This attribute contains the ModelItem of the DataDictionary property which has been transformed to an DocuLink property.
        /// </summary>
        /// <since>PD4 SP5</since>
        public IPropertyType PropertyType {
            get {
                return this.GetAttributeValue("PropertyType") as IPropertyType;
            }
        }

        /// <since>PD4 SP5</since>
        public string EntityTypeDisplayIdentifier {
            get {
                string displayIdentifier = "";
                string identifier = this.Identifier;

                // Only the grandparent is checked for a connector; if it is anything else, the
                // result is an empty string.
                DocuLinkConnector connector = this.ParentItem.ParentItem as DocuLinkConnector;
                if (connector != null) {
                    IProject project = AbstractModelItem.GetParentItemOfType(connector, typeof(IProject)) as IProject;

                    // cnt counts the entity types that use this identifier. Each entity type adds
                    // at most one, because found skips the later searches and each loop breaks on
                    // its first match.
                    int cnt = 0;
                    foreach (IEntityType entityType in connector.EntityContainerType.EntityTypes) {
                        bool found = false;
                        foreach (IPrimitiveDescriptor pd in entityType.PrimitiveDescriptors) {
                            if (pd.PropertyType.Identifier == identifier) {
                                found = true;
                                // Only the first matching entity type's display identifier is
                                // kept; later matches only raise cnt.
                                if (displayIdentifier == "") {
                                    displayIdentifier = entityType.DisplayIdentifier;
                                }
                                cnt++;
                                break;
                            }
                        }

                        // Relation descriptors are searched only when no primitive descriptor
                        // matched.
                        if (!found) {
                            foreach (IRelationDescriptor rd in entityType.RelationDescriptors) {
                                if (rd.PropertyType.Identifier == identifier) {
                                    found = true;
                                    if (displayIdentifier == "") {
                                        displayIdentifier = entityType.DisplayIdentifier;
                                    }
                                    cnt++;
                                    break;
                                }
                            }
                        }

                        if (!found && project != null) {
                            // special hack for crossdictionary relations
                            IProjectEntityType pet = project.ProjectEntityTypes.GetItemByIdentifier(entityType.Identifier) as IProjectEntityType;
                            if (pet != null) {
                                foreach (IRelationDescriptor rd in pet.CrossDataDictionaryRelationDescriptors) {
                                    if (rd.PropertyType.Identifier == identifier) {
                                        found = true;
                                        if (displayIdentifier == "") {
                                            displayIdentifier = entityType.DisplayIdentifier;
                                        }
                                        cnt++;
                                        break;
                                    }
                                }
                            }
                        }

                    }
                    // With two or more matching entity types, the single name is replaced by a
                    // localized text carrying the count. Example: the identifier appears in three
                    // entity types, so cnt is 3 and the formatted text receives 3 instead of the
                    // first type's name. With exactly one match, that type's display identifier is
                    // returned.
                    if (1 < cnt) {
                        displayIdentifier = DorraTecWS.FormatString("EntityContainerField.MultipleRecordTypes", cnt);
                    }
                }
                return displayIdentifier;
            }
        }


        /// <since>PD4 SP5</since>
        public override string Identifier {
            get {
                // Identifier is backed by the persisted Name attribute, so renaming changes the
                // XML "name" value.
                return this.GetAttributeValue ("Name") as string;
            }

            set {
                this.SetAttributeValue ("Name", value);
            }
        }

        /// <summary>
        /// This attribute contains the DocuLink datatype of the DocuLink property. 
        /// </summary>
        /// <since>PD4 SP5</since>
        public DocuLinkDataType DocuLinkDataType {
            get {
                return (DocuLinkDataType) this.GetAttributeValue ("DocuLinkDataType");
            }
            set {
                this.SetAttributeValue ("DocuLinkDataType", value);
            }
        }

        /// <summary>
        /// This property is TRUE, if the property type marked as a key property in the DocuLink system. 
        /// </summary>
        /// <since>PD4 SP5</since>
        public bool IsKeyProperty {
            get {
                return (bool) this.GetAttributeValue ("isKeyProperty");
            }
            set {
                this.SetAttributeValue ("isKeyProperty", value);
            }
        }

        /// <summary>
        /// This property is TRUE, if the property type marked as mandatory in the DocuLink system. 
        /// </summary>
        /// <since>PD4 SP5</since>
        public bool IsMandatory {
            get {
                return (bool) this.GetAttributeValue ("isMandatory");
            }
            set {
                this.SetAttributeValue ("isMandatory", value);
            }
        }

        /// <summary>
        /// This property is TRUE, if the property can be used to constrain the folder search for this DocuLink entity. 
        /// </summary>
        /// <since>PD4 SP5</since>
        public bool IsFilterable {
            get {
                return (bool) this.GetAttributeValue ("isFilterable");
            }
            set {
                this.SetAttributeValue ("isFilterable", value);
            }
        }

        /// <since>PD4 SP5</since>
        public long Length {
            get {
                return (long) this.GetAttributeValue ("Length");
            }
            set {
                this.SetAttributeValue ("Length", value);
            }
        }


        /// <since>PD4 PF3</since>
        public bool IsUsedByDefault {
            // The value lives in the isUsedByDefault field, not in the attribute collection, so it
            // is not one of the XML attributes declared in OnInitAttributes; an instance loaded
            // from a node starts with false.
            get {
                return this.isUsedByDefault;
            }

            set {
                this.isUsedByDefault = value;
            }
        }

        /// <since>PD4 SP5</since>
        public override string DisplayIdentifier {
            get {
                // The label follows the data dictionary's display name whenever a property type is
                // referenced.
                IPropertyType propertyType = this.PropertyType;
                if (propertyType != null) {
                    return propertyType.DisplayIdentifier;
                } else {
                    // should only happen, if some old file version has been opened 
                    return this.Identifier;
                }
            }
        }

        /// <since>PD4 PF2</since>
        public string SourceText {
            get {
                string sourceText = "";
                // The result is an empty string, not null, when no property type is referenced.
                if (this.PropertyType != null) {
                    sourceText = this.PropertyType.SourceText;
                }
                return sourceText;
            }
        }

        #endregion Data Dictionary Stuff

        /// <since>PD4 SP5</since>
        public override string ToString() {
            return this.Identifier;
        }

        /// <since>PD4 SP5</since>
        public virtual LocalizedString Description {
            get {
                return (LocalizedString) this.GetAttributeValue ("Description");
            }
            set {
                this.SetAttributeValue ("Description", value);
            }
        }

        /// <since>PD4 SP5</since>
        public virtual string DisplayedDescription {
            get {
                string desc = string.Empty;
                if (this.Description != null) {
                    // Picks the text for the current language; with no Description, the result is
                    // an empty string.
                    desc = this.Description.GetString (LocalizedString.GetCurrentLanguageName ());
                }
                return desc;
            }
        }


        /// <since>PD4 PF2</since>
        public virtual bool IsRelation {
            get {
                // Relation detection goes through the referenced type, so an item with no
                // PropertyType is not a relation.
                return this.PropertyType is IRelationType;
            }
        }


        /// <since>PD4 PF2</since>
        public string DisplayedType {
            get {
                // Relations show a localized relation label instead of their DocuLink data type,
                // which the constructor sets to STRING for non-primitive types.
                if (this.IsRelation) {
                    return DorraTecWS.GetString ("DCProperty.RelationDataType");
                }
                // Other properties show the enum member name, for example STRING.
                return this.DocuLinkDataType.ToString ();
            }
        }


        /// <since>PD4 SP5</since>
        public override IModelItem ReferencedModelItem {
            get {
                return this.PropertyType;
            }
        }

        /// <since>PD4 SP5</since>
        public virtual bool IsBaseItemSaved {
            get {
                return this.PropertyType.ConnectedAndPersisted;
            }
        }

        /// <since>PD4 SP5</since>
        protected override void OnReferencedModelItemChanged(IModelItem baseItem, ChangeMode changeMode) {
            // Only a changed IPropertyType is handled; other referenced items are ignored.
            if (baseItem is IPropertyType) {
                IPropertyType propertyType = baseItem as IPropertyType;
                // Each value is copied, and OnChanged raised, only when it actually differs, so an
                // unchanged base item causes no change. Example: the base precision goes from 20
                // to 40, so Length becomes 40 and OnChanged fires once for that step.
                if (this.Identifier != propertyType.Identifier) {
                    this.Identifier = propertyType.Identifier;
                    this.OnChanged();
                }
                // Only Identifier and Length are refreshed; the key flag, data type and
                // filterability keep the values set at construction or load.
                if (propertyType is IPrimitiveType) {
                    IPrimitiveType primitiveType = propertyType as IPrimitiveType;
                    if (this.Length != primitiveType.Precision) {
                        this.Length = primitiveType.Precision;
                        this.OnChanged();
                    }
                }
            }
        }
    }
}

using System;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    /// <summary>
    /// Relation type between two external entity types, stored as an XML "RelationType" element.
    /// The source entity type is held as an object reference that is not persisted, while both ends
    /// are persisted as identifiers in ItemTypeRefs: index 0 is the source and index 1 is the
    /// target.
    /// </summary>
    public class ExternalRelationType : XmlModelItem, IRelationType
    {
        public ExternalRelationType()
            : base("RelationType")
        {
        }

        /// <summary>
        /// Represents a new instance of the <see cref="ExternalRelationType" /> class
        /// </summary>
        /// <param name="sourceEntityType">Entity type</param>
        public ExternalRelationType(IEntityType sourceEntityType)
            : base("RelationType")
        {
            // set the source entity type
            SourceEntityType = sourceEntityType;
        }

        /// <summary>
        /// Represents an existing instance of the <see cref="ExternalRelationType" /> class
        /// </summary>
        /// <param name="nodeName">The element name of the <see cref="XmlModelItem" />.</param>
        /// <param name="node">Xml node</param>
        public ExternalRelationType(string nodeName, XmlNode node)
            : base(nodeName, node)
        {
        }

        /// <summary>
        /// Represents an existing instance of the <see cref="ExternalRelationType" /> class
        /// </summary>
        /// <param name="node">Xml node</param>
        public ExternalRelationType(XmlNode node)
            : base("RelationType", node)
        {
        }

        /// <summary>
        /// For internal use only. <img src="csharp_only_flag.gif"/> <img src="vbnet_only_flag.gif"/>
        /// Defines all model item attributes of this model item.
        /// </summary>
        /// <param name="attributeCollection">The attribute collection of the model item.</param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // call base method
            base.OnInitAttributes(attributeCollection);

            // Identifier must be unique for the whole data dictionary
            AbstractAttribute attribute = AddXmlAttribute(attributeCollection, "Identifier", "identifier");
            // Read-only as an attribute. Changes go through DisplayIdentifier or the rename
            // methods below.
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.IsPersistent = true;
            attribute.InitialValue = "";
            // ValidChars
            attribute.Validator = new ExternalPropertyTypeIdentifierValidator();

            // ShortDisplayName
            attribute = AddXmlAttribute(attributeCollection, "ShortDisplayName");
            attribute.IsPersistent = true;
            attribute.InitialValue = "";

            // ShortDisplayName Validator
            GenericModelItemAttributeValidator validator = new GenericModelItemAttributeValidator();
            // Accepts the empty string, a single non-whitespace character, or text that starts and
            // ends with non-whitespace. For example "", "a" and "a b" pass, while " a" and "a "
            // fail.
            validator.RegularExpression = "(^$)|(^\\S$)|(^[\\S].*[\\S]$)";
            validator.RegularExpressionMessage = AlraVia.Customization.Model.WS.DorraTecWS.GetString("Type.Validate.ShortNameAndLongNameLeadingTrailingWhites");
            attribute.Validator = validator;

            AddGenericXmlModelItemCollection(attributeCollection, "ShortDisplayNameEx", "ShortDisplayName/Locale", typeof(ILocaleString), "ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalShortDisplayNameLocaleString", ModelItemCollectionKeyMode.ByIdentifier, false, false);

            // LongDisplayName
            attribute = AddXmlAttribute(attributeCollection, "LongDisplayName");
            attribute.IsPersistent = true;
            attribute.InitialValue = "";

            // LongDisplayName Validator
            validator = new GenericModelItemAttributeValidator();
            // Same rule as ShortDisplayName: no leading or trailing whitespace, empty allowed.
            validator.RegularExpression = "(^$)|(^\\S$)|(^[\\S].*[\\S]$)";
            validator.RegularExpressionMessage = AlraVia.Customization.Model.WS.DorraTecWS.GetString("Type.Validate.ShortNameAndLongNameLeadingTrailingWhites");
            attribute.Validator = validator;

            // LongDisplayName Ex
            AddGenericXmlModelItemCollection(attributeCollection, "LongDisplayNameEx", "LongDisplayName/Locale", typeof(ILocaleString), "ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalLongDisplayNameLocaleString", ModelItemCollectionKeyMode.ByIdentifier, false, false);

            // Description
            attribute = AddXmlAttribute(attributeCollection, "Description");
            attribute.IsPersistent = true;
            attribute.InitialValue = "";

            // Description Ex
            AddGenericXmlModelItemCollection(attributeCollection, "DescriptionEx", "Description/Locale", typeof(ILocaleString), "ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalDescriptionLocaleString", ModelItemCollectionKeyMode.ByIdentifier, false, false);

            // IsUnivalent
            attribute = AddXmlAttribute(attributeCollection, "IsUnivalent", "toOne");
            // Stored as a string, initially "True". The getter converts with Convert.ToBoolean and
            // the setter writes bool.ToString(), i.e. "True" or "False".
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.IsPersistent = true;
            attribute.InitialValue = "True";

            // EntityTypeRefs
            AddGenericXmlModelItemCollection(attributeCollection, "ItemTypeRefs", "ItemTypeRef", typeof(ExternalItemTypeRef), "ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalItemTypeRef", ModelItemCollectionKeyMode.ByIndex, false, false);

            // PropertyMappings
            AddGenericXmlModelItemCollection(attributeCollection, "PropertyMappings", "PropertyMappings/PropertyMapping", typeof(IPropertyMapping), "ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalPropertyMapping", ModelItemCollectionKeyMode.ByIndex, false, true);

            // SourceEntityType (not persistent)
            attribute = AddModelItemAttribute(attributeCollection, "SourceEntityType", typeof(IEntityType), true);
            // This attribute is not persisted, so after loading from XML it is null until set
            // again. Until then DisplayIdentifier stores the raw value and TargetEntityType
            // returns null.
            attribute.InitialValue = null;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.PropertyOnly;
        }

        /// <summary>
        /// For internal use only. <img src="csharp_only_flag.gif"/> <img src="vbnet_only_flag.gif"/>
        /// A human readable string of this model item.
        /// </summary>
        public string SourceText
        {
            get
            {
                // Passing false keeps the data dictionary display name in the text.
                return ExternalDataDictionariesUtil.ExtractExternalDataDictionaryDisplayName(Identifier, false /*isOmitDataDictionaryDisplayName*/);
            }
        }

        /// <summary>
        /// The DisplayIdentifier of a model item. The DisplayIdentifier might be shorter though
        /// understandable to humans.
        /// </summary>
        public override string DisplayIdentifier
        {
            get
            {
                // Only the display part of the composed identifier is returned.
                return ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(Identifier);
            }
            set
            {
                // When a source entity type is present, the identifier is composed from its
                // identifier and the given value; otherwise the value becomes the whole
                // identifier.
                if (null != SourceEntityType)
                {
                    // build identifier within data dictionary
                    Identifier = ExternalDataDictionariesUtil.CreatePropertyTypeIdentifier(((IModelItem)SourceEntityType).Identifier, value);
                }
                else
                {
                    // no identifier of data dictionary available
                    Identifier = value;
                }
            }
        }

        /// <summary>
        /// Not used.
        /// </summary>
        public string EntityTypeIdentifier
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Kind of source from where Model item is retrieved.
        /// </summary>
        public override SourceType SourceType
        {
            get { return SourceType.Custom; } // as ExternalRelationType is set by WS-External
        }

        /// <summary>
        /// The displayed type text of a model item.
        /// <img src="general_only_flag.gif"/>
        /// </summary>
        /// <remarks>
        /// This information is useful if an object of <see cref="IModelItem" /> interface is
        /// displayed in a list box as well as some other model item objects, too. The user gets a
        /// hint about the type of the model item on the first glance.  All model items must return
        /// a type text.
        /// </remarks>
        public override string TypeText
        {
            get
            {
                return DorraTec.GetString("DisplayType.ExternalRelationType");
            }
        }

        /// <summary>
        /// Reads the value of the attribute from the source of the model item.
        /// </summary>
        /// <param name="modelItemAttribute">The attribute to retrieve.</param>
        /// <param name="modelItemCollection">For collections only: The collection to retrieve
        /// from. <para>For single items it is <c>null</c>.</para></param>
        /// <param name="readAttributeValueMode">Reason for reading the value.</param>
        /// <returns>The value of the given attribute. Is <c>null</c> if no value available.
        /// </returns>
        /// <remarks>
        /// <para>For single model item attributes: Returned object is referenced (not copied)
        /// by the attribute.</para>
        /// <para>For collection attributes: The first time it is called for this attribute. After
        /// the first call the function merges the new values into the existing collection, thus
        /// returns the same collection object again and again. The second call is for
        /// <c>refresh</c> the latest data from source. Returned object (collection) is referenced
        /// (not copied) by the attribute.</para>
        /// </remarks>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object result = null;

            switch (modelItemAttribute.SourceName)
            {
                case "PropertyMappings/PropertyMapping":
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    // The owning entity type is taken from three levels up the parent chain. If
                    // that item is not an ExternalEntityType, the cast yields null and every
                    // mapping gets a null EntityType.
                    ExternalEntityType myExternalEntityType = ParentItem.ParentItem.ParentItem as ExternalEntityType;
                    foreach (ExternalPropertyMapping externalPropertyMapping in modelItemCollection)
                    {
                        // The three back-references are assigned while StateLocked is true, and it
                        // is reset afterwards. Any further back-reference set here belongs inside
                        // that span.
                        externalPropertyMapping.StateLocked = true;
                        externalPropertyMapping.RelationType = this;
                        externalPropertyMapping.EntityType = myExternalEntityType;
                        externalPropertyMapping.StateLocked = false;
                    }
                    // The collection that was just patched is returned, not the base result, so
                    // callers get the mappings carrying this relation and its entity type.
                    result = modelItemCollection;
                    break;
                case "ShortDisplayName":
                    // The plain display name is the current-language entry of the localized
                    // collection. If that collection is null, the result stays null.
                    LocalizedString shortDisplayNameLocalizedString = this.ShortDisplayNameEx;
                    if (null != shortDisplayNameLocalizedString)
                    {
                        result = shortDisplayNameLocalizedString.GetString(LocalizedString.GetCurrentLanguageName());
                    }
                    break;
                case "LongDisplayName":
                    LocalizedString longDisplayNameLocalizedString = this.LongDisplayNameEx;
                    if (null != longDisplayNameLocalizedString)
                    {
                        result = longDisplayNameLocalizedString.GetString(LocalizedString.GetCurrentLanguageName());
                    }
                    break;
                case "Description":
                    LocalizedString descriptionLocalizedString = this.DescriptionEx;
                    if (null != descriptionLocalizedString)
                    {
                        result = descriptionLocalizedString.GetString(LocalizedString.GetCurrentLanguageName());
                    }
                    break;
                case "ItemTypeRef":
                    // Refs are keyed by index. Renaming them to "0" and "1" after each read keeps
                    // them equal to the identifiers the setters give new refs, so source and
                    // target stay at fixed positions.
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    // as there is 0..2 ItemTypeRefs, the ItemTypeRefs must be identified be Index attribute
                    if (0 < modelItemCollection.Count)
                    {
                        ExternalItemTypeRef externalItemTypeRef = modelItemCollection.GetItemByIndex(0) as ExternalItemTypeRef;
                        // Ref 0 is renamed to "0" only when at least one ref exists; an empty
                        // collection is left unchanged.
                        externalItemTypeRef.Identifier = "0";
                    }
                    if (1 < modelItemCollection.Count)
                    {
                        ExternalItemTypeRef externalItemTypeRef = modelItemCollection.GetItemByIndex(1) as ExternalItemTypeRef;
                        // Only a second ref gets "1"; refs beyond index 1 keep their identifiers.
                        externalItemTypeRef.Identifier = "1";
                    }
                    break;
                default:
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Writes the value of the attribute to the source. The attribute holds the information
        /// about the location at which the value is written.
        /// <para>The function is called on Validate of the model item.</para>
        /// </summary>
        /// <param name="modelItemAttribute">The attribute to write to.</param>
        /// <param name="value">The value to write. If the value is <c>null</c> the field will be
        /// deleted.</param>
        /// <remarks>
        /// If the value is referenced it must first be copied.
        /// </remarks>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            switch (modelItemAttribute.SourceName)
            {
                // Only the current language entry is replaced; other languages are kept. Writing
                // back through the Ex setter updates the XML locale entries.
                case "ShortDisplayName":
                    LocalizedString shortDisplayName = this.ShortDisplayNameEx;
                    shortDisplayName.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
                    this.ShortDisplayNameEx = shortDisplayName;
                    break;
                case "LongDisplayName":
                    LocalizedString longDisplayName = this.LongDisplayNameEx;
                    longDisplayName.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
                    this.LongDisplayNameEx = longDisplayName;
                    break;
                case "Description":
                    LocalizedString description = this.DescriptionEx;
                    description.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
                    this.DescriptionEx = description;
                    break;
                default:
                    base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                    break;
            }
        }

        /// <summary>
        /// Not handled as external model item.
        /// </summary>
        public IEntityType EntityType
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// List of versions handled by the model item.
        /// </summary>
        public IModelItemCollection<IEntityVersion> Versions
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// List of renditions that hold the files managed in this model item.
        /// </summary>
        public IModelItemCollection<IEntityRendition> Renditions
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The rendition that holds the original access.
        /// </summary>
        public IEntityRendition OriginalRendition
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Creates a new rendition and add it to the <c>Renditions</c> collection.
        /// </summary>
        /// <returns>The created renderition.</returns>
        public IEntityRendition CreateRendition()
        {
            return null;
        }

        /// <summary>
        /// <img src="csharp_only_flag.gif"/> <img src="vbnet_only_flag.gif"/>
        /// Test if the current user has a specific right.
        /// </summary>
        /// <param name="accessRight">Right to test.</param>
        /// <returns><c>true</c> if the user has the requested right; otherwise <c>false</c>.
        /// </returns>
        public bool UserHasRight(AccessRights accessRight)
        {
            return true;
        }

        /// <summary>
        /// Suggested name used by application (user interface and scripting) when referencing the object.
        /// <remarks>It is computed by the Object and might repeat an internal display name if the user does
        /// not provide a specific one.</remarks>
        /// </summary>
        public string DisplayName
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        /// <summary>
        /// Creation date of the entity.
        /// </summary>
        public System.DateTime CreatedAt
        {
            get
            {
                return new System.DateTime();
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns the user who created the entity.
        /// </summary>
        public string Creator
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Last modification date of the entity.
        /// </summary>
        public System.DateTime LastModifiedAt
        {
            get
            {
                return new System.DateTime();
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns the user who last modified the entity.
        /// </summary>
        public string Modifier
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Access control information.
        /// </summary>
        public IACL ACL
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Create an Acl object.
        /// If an Acl object is already assigned to the property ACL
        /// the object is deleted and a new Acl object is created.
        /// <para>
        /// You can look up an existing Acl object from a model item that is managed within the database, via the Security Manager on the business object(see <see cref="M:AlraVia.Cafe.Model.Security.SecurityManager.GetAcl(AlraVia.Cafe.Model.ISecured)" />).
        /// </para>
        /// </summary>
        /// <returns>The created ACL object.</returns>
        public IACL CreateAcl()
        {
            return null;
        }

        /// <summary>
        /// An reference to the owner of the entity.
        /// Typically an object of type <see cref="T:AlraVia.Cafe.Model.Security.IUser" />.
        /// </summary>
        public object OwnerId
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Short display name.
        /// </summary>
        /// <value>Name to display in a short version.</value>
        public string ShortDisplayName
        {
            get
            {
                return ExternalLocaleString.GetLocalizableText(this, "ShortDisplayNameEx");
            }
            set
            {
                // The plain attribute name and the Ex collection name are both passed so the two
                // stay consistent.
                ExternalLocaleString.SetLocalizableText(this, "ShortDisplayName", "ShortDisplayNameEx", value);
            }
        }

        /// <summary>
        /// Long display name.
        /// </summary>
        /// <value>Name to display in a long version.</value>
        public string LongDisplayName
        {
            get
            {
                return ExternalLocaleString.GetLocalizableText(this, "LongDisplayNameEx");
            }
            set
            {
                ExternalLocaleString.SetLocalizableText(this, "LongDisplayName", "LongDisplayNameEx", value);
            }
        }

        /// <summary>
        /// Description.
        /// </summary>
        /// <value>Description.</value>
        public string Description
        {
            get
            {
                return ExternalLocaleString.GetLocalizableText(this, "DescriptionEx");
            }
            set
            {
                ExternalLocaleString.SetLocalizableText(this, "Description", "DescriptionEx", value);
            }
        }

        /// <summary>
        /// Short display name in all supported locales.
        /// </summary>
        public LocalizedString ShortDisplayNameEx
        {
            get
            {
                IModelItemCollection<ILocaleString> localeStrings = this.GetAttributeValue("ShortDisplayNameEx") as IModelItemCollection<ILocaleString>;
                // A new LocalizedString is built from the locale entries on each get, so changing
                // the returned object has no effect until it is assigned back.
                LocalizedString result = ExternalLocaleString.ConvertToLocalizedString(localeStrings);
                return result;
            }
            set
            {
                IModelItemCollection<ILocaleString> localeStrings = this.GetAttributeValue("ShortDisplayNameEx") as IModelItemCollection<ILocaleString>;
                // The setter merges the given value into the existing locale entry collection
                // rather than replacing the attribute.
                ExternalShortDisplayNameLocaleString.UpdateExternalLocaleStrings(localeStrings, value);
            }
        }

        /// <summary>
        /// Long display name in all supported locales
        /// </summary>
        public LocalizedString LongDisplayNameEx
        {
            get
            {
                IModelItemCollection<ILocaleString> localeStrings = this.GetAttributeValue("LongDisplayNameEx") as IModelItemCollection<ILocaleString>;
                LocalizedString result = ExternalLocaleString.ConvertToLocalizedString(localeStrings);
                return result;
            }
            set
            {
                IModelItemCollection<ILocaleString> localeStrings = this.GetAttributeValue("LongDisplayNameEx") as IModelItemCollection<ILocaleString>;
                ExternalLongDisplayNameLocaleString.UpdateExternalLocaleStrings(localeStrings, value);
            }
        }

        /// <summary>
        /// Description in all supported locales.
        /// </summary>
        public LocalizedString DescriptionEx
        {
            get
            {
                IModelItemCollection<ILocaleString> localeStrings = this.GetAttributeValue("DescriptionEx") as IModelItemCollection<ILocaleString>;
                LocalizedString result = ExternalLocaleString.ConvertToLocalizedString(localeStrings);
                return result;
            }
            set
            {
                IModelItemCollection<ILocaleString> localeStrings = this.GetAttributeValue("DescriptionEx") as IModelItemCollection<ILocaleString>;
                ExternalDescriptionLocaleString.UpdateExternalLocaleStrings(localeStrings, value);
            }
        }

        /// <summary>
        /// Entity type of the source item.
        /// </summary>
        public IEntityType SourceEntityType
        {
            get
            {
                return GetAttributeValue("SourceEntityType") as IEntityType;
            }
            set
            {
                SetAttributeValue("SourceEntityType", value);
                // Ref 0 is kept in step with the reference. Null clears it to "" rather than
                // removing the ref.
                SourceEntityTypeIdentifier = (value != null) ? value.Identifier : "";
            }
        }

        /// <summary>
        /// EntityType of the target item.
        /// </summary>
        public IEntityType TargetEntityType
        {
            get
            {
                return GetExternalEntityTypeFromItemTypeRefs(1);
            }
            set
            {
                // Only the identifier is stored. The getter resolves the entity again through the
                // source entity type's parent collection, so it stays null while SourceEntityType
                // is unset.
                TargetEntityTypeIdentifier = (value != null) ? value.Identifier : "";
            }
        }

        /// <summary>
        /// List of property mappings
        /// </summary>
        public IModelItemCollection<IPropertyMapping> PropertyMappings
        {
            get
            {
                return GetAttributeValue("PropertyMappings") as IModelItemCollection<IPropertyMapping>;
            }
        }

        /// <summary>
        /// Creates a new property mapping and add it to <c>PropertyMappings</c>.
        /// Sets PropertyMapping.RelationType to this instance.
        /// </summary>
        /// <returns>Created entity type mapping.</returns>
        /// <remarks>
        /// The new entity type is initialized with a valid unique identifier
        /// by the system.
        /// </remarks>
        public IPropertyMapping CreatePropertyMapping()
        {
            ExternalPropertyMapping result = new ExternalPropertyMapping(this, null);
            return result;
        }

        /// <summary>
        /// Checks if the collection PropertyMappings already contains a property mapping with the
        /// same identifier.
        /// </summary>
        /// <returns><c>true</c> if the collection contains an enumeration value with the
        /// same identifier; otherwise <c>false</c>.</returns>
        public bool ContainsPropertyMapping(IPropertyMapping propertyMapping)
        {
            bool result = false;
            // Two mappings count as equal when both their source and target property identifiers
            // match. The mappings' own identifiers are not compared.
            foreach (IPropertyMapping pm in this.PropertyMappings)
            {
                if ((pm.SourcePropertyType.Identifier == propertyMapping.SourcePropertyType.Identifier) &&
                    (pm.TargetPropertyType.Identifier == propertyMapping.TargetPropertyType.Identifier)
                   )
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Cardinality ('Univalence') of the relation
        /// <list type="bullet">
        /// <item><description><c>false</c> : 1:N (toMany)</description></item>
        /// <item><description><c>true</c> : 1:1 (toOne)</description></item>
        /// </list>
        /// </summary>
        public bool IsUnivalent
        {
            get
            {
                // Convert.ToBoolean returns false for null and throws FormatException for any
                // string other than "true" or "false", ignoring case.
                return System.Convert.ToBoolean(GetAttributeValue("IsUnivalent"));
            }
            set
            {
                SetAttributeValue("IsUnivalent", value.ToString());
            }
        }

        /// <summary>
        /// Indicates whether the is univalent flag shows the 1:1 relation in the Display Relation Type dialog, and writes the
        /// value to the Relationship type dictionary.
        /// </summary>
        public string DisplayIsUnivalent
        {
            get
            {
                // true gives ":1" and false gives ":n".
                return IsUnivalent ? ":1" : ":n";
            }
        }

        /// <summary>
        /// List of references to entity types.
        /// </summary>
        public IModelItemCollection<ExternalItemTypeRef> ItemTypeRefs
        {
            get
            {
                return GetAttributeValue("ItemTypeRefs") as IModelItemCollection<ExternalItemTypeRef>;
            }
        }

        /// <summary>
        /// Returns null when there is no source entity type, when the index is past the last ref,
        /// or when the source's parent is not a model item collection. Lookup is by the ref's
        /// EntityTypeIdentifier among the source's sibling entity types.
        /// </summary>
        private IEntityType GetExternalEntityTypeFromItemTypeRefs(int index)
        {
            IEntityType result = null;
            IEntityType sourceEntityType = SourceEntityType;
            if (null != sourceEntityType)
            {
                IModelItemCollection<ExternalItemTypeRef> itemTypeRef = ItemTypeRefs;
                if (index < itemTypeRef.Count)
                {
                    ExternalItemTypeRef externalItemTypeRef = (ItemTypeRefs.GetItemByIndex(index)) as ExternalItemTypeRef;
                    // Target entity types are looked up in the same collection as the source, so
                    // both ends must belong to the same data dictionary.
                    IModelItemCollection externalEntityTypes = sourceEntityType.ParentItem as IModelItemCollection;
                    if (null != externalEntityTypes)
                    {
                        result = externalEntityTypes.GetItemByIdentifier(externalItemTypeRef.EntityTypeIdentifier) as IEntityType;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Merely for export and presentation purposes:
        /// Identifier of the source entity type.
        /// </summary>
        public string SourceEntityTypeIdentifier
        {
            get
            {
                string result = "";
                IModelItemCollection<ExternalItemTypeRef> itemTypeRef = ItemTypeRefs;
                // Returns "" when there are no refs.
                if (0 < itemTypeRef.Count)
                {
                    ExternalItemTypeRef externalItemTypeRef = (ItemTypeRefs.GetItemByIndex(0)) as ExternalItemTypeRef;
                    result = externalItemTypeRef.EntityTypeIdentifier;
                }
                return result;
            }
            set
            {
                IModelItemCollection<ExternalItemTypeRef> itemTypeRef = ItemTypeRefs;
                // With no refs at all, a new ref "0" is added; otherwise ref 0 is updated in
                // place.
                if (0 <= itemTypeRef.Count)
                {
                    if (0 < itemTypeRef.Count)
                    {
                        ExternalItemTypeRef externalItemTypeRef = (itemTypeRef.GetItemByIndex(0)) as ExternalItemTypeRef;
                        externalItemTypeRef.EntityTypeIdentifier = value;
                    }
                    else
                    {
                        ExternalItemTypeRef externalItemTypeRef = new ExternalItemTypeRef(value, "0");
                        ItemTypeRefs.Add(externalItemTypeRef);
                    }
                }
            }
        }

        /// <summary>
        /// Merely for export and presentation purposes:
        /// Identifier of the target entity type.
        /// </summary>
        public string TargetEntityTypeIdentifier
        {
            get
            {
                string result = "";
                IModelItemCollection<ExternalItemTypeRef> itemTypeRef = ItemTypeRefs;
                // Returns "" unless a second ref exists.
                if (1 < itemTypeRef.Count)
                {
                    ExternalItemTypeRef externalItemTypeRef = (ItemTypeRefs.GetItemByIndex(1)) as ExternalItemTypeRef;
                    result = externalItemTypeRef.EntityTypeIdentifier;
                }
                return result;
            }
            set
            {
                IModelItemCollection<ExternalItemTypeRef> itemTypeRef = ItemTypeRefs;
                // The target ref is only written when the source ref exists. With exactly one ref,
                // ref "1" is appended; with none, the value is not stored. So the source must be
                // set before the target.
                if (1 <= itemTypeRef.Count)
                {
                    if (1 < itemTypeRef.Count)
                    {
                        ExternalItemTypeRef externalItemTypeRef = (itemTypeRef.GetItemByIndex(1)) as ExternalItemTypeRef;
                        externalItemTypeRef.EntityTypeIdentifier = value;
                    }
                    else
                    {
                        ExternalItemTypeRef externalItemTypeRef = new ExternalItemTypeRef(value, "1");
                        ItemTypeRefs.Add(externalItemTypeRef);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the external data dictionary Display Name for each EntityTypeIdentifier used
        /// in this external schema. Furthermore the external data dictionary Display name for
        /// PropertyTypeRefs is updated as well, as they are merely the combination of external
        /// data dictionary Display Name and EntityTypeIdentifier and propertyIdentifier.
        /// </summary>
        /// <param name="oldDisplayName">The external data dictionary Display Name to replace.
        /// Is mandatory to match; if an entityTypeId matches it is updated with the new
        /// External data dictionary Display Name.</param>
        /// <param name="newDisplayName">The external data dictionary Display Name to set.</param>
        /// <returns><c>true</c> if at least one External data dictionary Display Name has been
        /// replaced; otherwise <c>false</c>.</returns>
        public bool SetExternalDataDictionaryDisplayName(string oldDisplayName, string newDisplayName)
        {
            bool result = false;

            // set the ExternalDataDictionaryDisplayName of all relevant EntityTypeIdentifiers
            foreach (ExternalItemTypeRef externalItemTypeRef in this.ItemTypeRefs)
            {
                // Only refs into the renamed data dictionary change. result is passed by ref and
                // accumulates across all calls, so it reports true if any replacement happened.
                if (ExternalDataDictionariesUtil.ExtractExternalDataDictionaryDisplayName(externalItemTypeRef.EntityTypeIdentifier, false) == oldDisplayName)
                {
                    externalItemTypeRef.EntityTypeIdentifier = ExternalDataDictionariesUtil.ReplaceExternalDataDictionaryDisplayName(externalItemTypeRef.EntityTypeIdentifier, newDisplayName, ref result);
                }
            }

            // set the ExternalDataDictionaryDisplayName of all relevant PropertyTypes
            foreach (ExternalPropertyMapping externalPropertyMapping in this.PropertyMappings)
            {
                foreach (ExternalPropertyTypeRef externalPropertyTypeRef in externalPropertyMapping.PropertyTypeRefs)
                {
                    if (ExternalDataDictionariesUtil.ExtractExternalDataDictionaryDisplayName(externalPropertyTypeRef.Identifier, false) == oldDisplayName)
                    {
                        externalPropertyTypeRef.Identifier = ExternalDataDictionariesUtil.ReplaceExternalDataDictionaryDisplayName(externalPropertyTypeRef.Identifier, newDisplayName, ref result);
                    }
                }
            }

            // update the own identifier
            if (ExternalDataDictionariesUtil.ExtractExternalDataDictionaryDisplayName(this.Identifier, false) == oldDisplayName)
            {
                this.Identifier = ExternalDataDictionariesUtil.ReplaceExternalDataDictionaryDisplayName(this.Identifier, newDisplayName, ref result);
            }
            ((IRelationDescriptor)this.ParentItem).Identifier = this.Identifier;

            return result;
        }

        /// <summary>
        /// Sets the external EntityTypeIdentifier. If the old external EntityTypeIdentifier is
        /// found, it is replaced by the new one given as parameter.
        /// Furthermore the PropertyTypeRefs are updated accordingly as they are
        /// merely the combination of external data dictionary Display Name and EntityTypeIdentifier
        /// and propertyIdentifier.
        /// </summary>
        /// <param name="oldExternalEntityTypeIdentifier">The external EntityTypeIdentifier to replace.
        /// Is mandatory to match; if an entityTypeId matches it is replaced with the new External
        /// EntityTypeIdentifier.</param>
        /// <param name="newExternalEntityTypeIdentifier">The external EntityTypeIdentifier to set.</param>
        /// <returns><c>true</c> if at least one External EntityTypeIdentifier has been
        /// replaced; otherwise <c>false</c>.</returns>
        public bool SetExternalEntityTypeIdentifier(string oldExternalEntityTypeIdentifier, string newExternalEntityTypeIdentifier)
        {
            bool result = false;

            // set the EntityTypeIdentifier of all relevant EntityTypeIdentifiers
            foreach (ExternalItemTypeRef externalItemTypeRef in this.ItemTypeRefs)
            {
                // An exact, case-sensitive string comparison; only refs equal to the old
                // identifier change.
                if (externalItemTypeRef.EntityTypeIdentifier == oldExternalEntityTypeIdentifier)
                {
                    externalItemTypeRef.EntityTypeIdentifier = newExternalEntityTypeIdentifier;
                    result = true;
                }
            }

            // set the EntityTypeIdentifier of all relevant PropertyTypes
            foreach (ExternalPropertyMapping externalPropertyMapping in this.PropertyMappings)
            {
                foreach (ExternalPropertyTypeRef externalPropertyTypeRef in externalPropertyMapping.PropertyTypeRefs)
                {
                    // Property type refs embed the entity type identifier, so they are renamed
                    // along with the item refs, sharing the same result flag.
                    externalPropertyTypeRef.Identifier = ExternalDataDictionariesUtil.ReplaceExternalEntityTypeIdentifier(externalPropertyTypeRef.Identifier, oldExternalEntityTypeIdentifier, newExternalEntityTypeIdentifier, ref result);
                }
            }

            // update the own identifier
            this.Identifier = ExternalDataDictionariesUtil.ReplaceExternalEntityTypeIdentifier(this.Identifier, oldExternalEntityTypeIdentifier, newExternalEntityTypeIdentifier, ref result);

            return result;
        }

        /// <summary>
        /// Retrieves a named property from this model item. For unkown properties <c>null</c> is
        /// returned.
        /// </summary>
        /// <param name="name">Name of the property; for example "DisplayDescriptor".</param>
        /// <returns>The value of the property. It might be a Java type (String, Integer etc.) or
        /// an <see cref="AlraVia.Cafe.Model.IModelItem" />. The property can always be used with the
        /// <c>toString()</c> method; for example for displaying.</returns>
        /// <seealso cref="M:AlraVia.Cafe.Model.IModelItem.setProperty(System.String,System.Object)" />
        public override object getProperty(string name)
        {
            return null;
        }

        /// <summary>
        /// Sets a named property of this model item. Unknown properties are ignored.
        /// </summary>
        /// <param name="name">Name of the property; for example "DisplayDescriptor".</param>
        /// <param name="val">Value of the property, must be referenced, not copied. It may be a
        /// Java type (String, Integer etc.) or an <see cref="AlraVia.Cafe.Model.IModelItem" />.</param>
        /// <seealso cref="M:AlraVia.Cafe.Model.IModelItem.getProperty(System.String)" />
        public override void setProperty(string name, object val)
        {
            // nothing to do
        }

        /// <summary>
        /// For internal use only.<img src="csharp_only_flag.gif" /><img src="vbnet_only_flag.gif" />
        /// Identifier of the model item for declarative processing.
        /// </summary>
        /// <returns>The Identifier.</returns>
        public string getId()
        {
            return null;
        }

        /// <summary>
        /// For internal use only.<img src="csharp_only_flag.gif" /><img src="vbnet_only_flag.gif" />
        /// Identifier of the model item.
        /// </summary>
        /// <returns>The Identifier.</returns>
        public string getIdentifier()
        {
            // Returns the full identifier, including any data dictionary part.
            return this.Identifier;
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        public IPropertyMappingInternal CreatePropertyMappingInternal(IPrimitiveType sourcePropertyType, IPrimitiveType targetPropertyType)
        {
            return null;
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        public System.Collections.ICollection PropertyMappingsInternal
        {
            get
            {
                // Returns the same collection as PropertyMappings, typed as a non-generic
                // collection.
                return PropertyMappings;
            }
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        /// <param name="propertyMappingInternal"></param>
        public void RemovePropertyMappingInternal(IPropertyMappingInternal propertyMappingInternal)
        {
        }
    }
}

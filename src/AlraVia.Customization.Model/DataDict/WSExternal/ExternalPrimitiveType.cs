/*
 * Models one primitive property type that comes from an external data dictionary and stores
 * everything in XML attributes and child nodes. OnInitAttributes registers each stored attribute
 * with its XML name, initial text and, for the names, a validator. The typed properties turn those
 * strings into numbers, flags or enum values, and they wrap any failure in a critical
 * ModelException whose text comes from LogIdentity. The short name, long name and description are
 * kept in per-language Locale collections, and the read and write overrides send the plain
 * attributes to the current language's entry. The Identifier is a composite string that
 * ExternalDataDictionariesUtil splits and rebuilds, and most entity-related members return fixed
 * null, empty or default values.
 */
using System;
using System.Xml;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    public class ExternalPrimitiveType : XmlModelItem, IPrimitiveType
    {
        /// <summary>
        /// Creates an item with the "PrimitiveType" element name and passes no XML node to the
        /// base.
        /// </summary>
        public ExternalPrimitiveType()
            : base("PrimitiveType")
        {
        }

        /// <summary>
        /// Wraps an existing node under an element name that the caller chooses, for places that do
        /// not use "PrimitiveType".
        /// </summary>
        public ExternalPrimitiveType(string nodeName, XmlNode node)
            : base(nodeName, node)
        {
        }

        /// <summary>
        /// Wraps an existing node under the usual "PrimitiveType" element name.
        /// </summary>
        public ExternalPrimitiveType(XmlNode node)
            : base("PrimitiveType", node)
        {
        }

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // The base attributes are registered first. Every attribute added below is marked
            // persistent and gets a starting value as text, which the typed getters later parse.
            base.OnInitAttributes(attributeCollection);

            // Identifier is read-only and checked by ExternalPropertyTypeIdentifierValidator.
            // SourceText, DisplayIdentifier and the Set... methods all take it apart or rebuild it
            // through ExternalDataDictionariesUtil.
            AbstractAttribute identifierAttribute = AddXmlAttribute(attributeCollection, "Identifier", "identifier");
            identifierAttribute.Accessibility = Accessibility.ReadOnly;
            identifierAttribute.IsPersistent = true;
            identifierAttribute.InitialValue = "";
            identifierAttribute.Validator = new ExternalPropertyTypeIdentifierValidator();

            // No XML attribute name is given. This value is read and written through the
            // ShortDisplayNameEx locale collection by the OnRead/OnWrite overrides further down.
            AbstractAttribute shortDisplayNameAttribute = AddXmlAttribute(attributeCollection, "ShortDisplayName", null);
            shortDisplayNameAttribute.IsPersistent = true;
            shortDisplayNameAttribute.InitialValue = "";
            GenericModelItemAttributeValidator shortDisplayNameValidator = new GenericModelItemAttributeValidator();
            // Accepts an empty name, a single non-space character, or text that starts and ends
            // with a non-whitespace character; " abc" and "abc " are rejected.
            shortDisplayNameValidator.RegularExpression = @"(^$)|(^\S$)|(^[\S].*[\S]$)";
            // Short and long names use the same message key when they are rejected for leading or
            // trailing whitespace.
            shortDisplayNameValidator.RegularExpressionMessage = DorraTecWS.GetString(@"Type.Validate.ShortNameAndLongNameLeadingTrailingWhites");
            shortDisplayNameAttribute.Validator = shortDisplayNameValidator;
            // Per-language values of the short display name live in ShortDisplayName/Locale child
            // nodes; the plain attribute reads and writes the current language's entry from this
            // collection.
            AddGenericXmlModelItemCollection(attributeCollection, "ShortDisplayNameEx", "ShortDisplayName/Locale", typeof(ILocaleString), "ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalShortDisplayNameLocaleString", ModelItemCollectionKeyMode.ByRuntimeId, false, false);

            // The long name follows the short name's pattern: the same whitespace rule, the same
            // message and its own locale collection.
            AbstractAttribute longDisplayNameAttribute = AddXmlAttribute(attributeCollection, "LongDisplayName", null);
            longDisplayNameAttribute.IsPersistent = true;
            longDisplayNameAttribute.InitialValue = "";
            GenericModelItemAttributeValidator longDisplayNameValidator = new GenericModelItemAttributeValidator();
            longDisplayNameValidator.RegularExpression = @"(^$)|(^\S$)|(^[\S].*[\S]$)";
            longDisplayNameValidator.RegularExpressionMessage = DorraTecWS.GetString(@"Type.Validate.ShortNameAndLongNameLeadingTrailingWhites");
            longDisplayNameAttribute.Validator = longDisplayNameValidator;
            // Per-language long names are ExternalLongDisplayNameLocaleString items under
            // LongDisplayName/Locale, keyed by runtime id.
            AddGenericXmlModelItemCollection(attributeCollection, "LongDisplayNameEx", "LongDisplayName/Locale", typeof(ILocaleString), "ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalLongDisplayNameLocaleString", ModelItemCollectionKeyMode.ByRuntimeId, false, false);

            // The description has no validator, so leading or trailing whitespace is accepted
            // here, unlike in the two names.
            AbstractAttribute descriptionAttribute = AddXmlAttribute(attributeCollection, "Description", null);
            descriptionAttribute.IsPersistent = true;
            descriptionAttribute.InitialValue = "";
            AddGenericXmlModelItemCollection(attributeCollection, "DescriptionEx", "Description/Locale", typeof(ILocaleString), "ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalDescriptionLocaleString", ModelItemCollectionKeyMode.ByRuntimeId, false, false);

            // Precision is stored as text and converted by the Precision getter. The initial "10"
            // reads back as 10.
            AbstractAttribute precisionAttribute = AddXmlAttribute(attributeCollection, "Precision", "precision");
            precisionAttribute.Accessibility = Accessibility.ReadOnly;
            precisionAttribute.IsPersistent = true;
            precisionAttribute.InitialValue = "10";

            // Scale is stored as text and starts at "0". The Scale getter converts it.
            AbstractAttribute scaleAttribute = AddXmlAttribute(attributeCollection, "Scale", "scale");
            scaleAttribute.Accessibility = Accessibility.ReadOnly;
            scaleAttribute.IsPersistent = true;
            scaleAttribute.InitialValue = "0";

            // The data type is stored as its enum name. The initial "String" agrees with the
            // initial casesensitive "False", which is the same pairing the DataType setter
            // enforces for strings.
            AbstractAttribute typeAttribute = AddXmlAttribute(attributeCollection, "DataType", "datatype");
            typeAttribute.Accessibility = Accessibility.ReadOnly;
            typeAttribute.IsPersistent = true;
            typeAttribute.InitialValue = DataType.String.ToString();

            // Unit is plain text with no validator and no conversion, and it is empty by default.
            AbstractAttribute unitAttribute = AddXmlAttribute(attributeCollection, "Unit", "unit");
            unitAttribute.Accessibility = Accessibility.ReadOnly;
            unitAttribute.IsPersistent = true;
            unitAttribute.InitialValue = "";

            // The stored "casesensitive" flag holds the inverse of this property, so the initial
            // "False" reads back as case-insensitive searchable = true.
            AbstractAttribute isCaseInsensitiveSearchable = AddXmlAttribute(attributeCollection, "IsCaseInsensitiveSearchable", "casesensitive");
            isCaseInsensitiveSearchable.Accessibility = Accessibility.ReadOnly;
            isCaseInsensitiveSearchable.IsPersistent = true;
            isCaseInsensitiveSearchable.InitialValue = "False";

            // The multivalue flag is stored as "True"/"False" text. The IsMultivalue getter parses
            // it with Convert.ToBoolean.
            AbstractAttribute isMultivalue = AddXmlAttribute(attributeCollection, "IsMultivalue", "multivalue");
            isMultivalue.Accessibility = Accessibility.ReadOnly;
            isMultivalue.IsPersistent = true;
            isMultivalue.InitialValue = "False";

            // The primary-key flag uses the same text form and parsing as the multivalue flag.
            AbstractAttribute isPrimaryKey = AddXmlAttribute(attributeCollection, "IsPrimaryKey", "isPrimaryKey");
            isPrimaryKey.Accessibility = Accessibility.ReadOnly;
            isPrimaryKey.IsPersistent = true;
            isPrimaryKey.InitialValue = "False";
        }

        public string SourceText
        {
            // The dictionary's display name is derived from the composite Identifier each time and
            // is not stored. LogIdentity reads the same kind of value from the enclosing entity
            // type.
            get { return ExternalDataDictionariesUtil.ExtractExternalDataDictionaryDisplayName(Identifier, false); }
        }

        public override string DisplayIdentifier
        {
            // Returns only the property-type part of the composite Identifier. The setter below
            // puts the prefix back when the value is written.
            get { return ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(Identifier); }
            set
            {
                // Assumes this item sits three levels below an entity type; the cast yields null
                // otherwise and the next line then throws. The new identifier is rebuilt from that
                // entity type's identifier plus the display part.
                IEntityType entityType = ParentItem.ParentItem.ParentItem as IEntityType;
                // For example, setting "Amount" asks CreatePropertyTypeIdentifier to combine the
                // entity type's identifier with "Amount". The result goes into the read-only
                // Identifier attribute through this class's own property.
                Identifier = ExternalDataDictionariesUtil.CreatePropertyTypeIdentifier(entityType.Identifier, value);
            }
        }

        public string EntityTypeIdentifier
        {
            get
            {
                // Returns null. The owning entity type is reached through the parent chain or
                // ExternalDataDictionariesUtil, not through this property.
                return null;
            }
        }

        public override SourceType SourceType
        {
            // Marks the item as coming from an external source, not from the local model.
            get { return SourceType.External; }
        }

        public override string TypeText
        {
            // Returns a localized type label from the DorraTec resources and does not use any
            // stored attribute.
            get { return DorraTec.GetString(@"DisplayType.ExternalPrimitiveType"); }
        }

        /// <summary>
        /// The three localized attributes are served from their locale collections for the current
        /// UI language instead of the raw XML attribute; everything else falls back to the base
        /// reader.
        /// </summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            // Stays null when the matching locale collection property is null, so that localized
            // attribute then reads as null.
            object value = null;

            switch (modelItemAttribute.SourceName)
            {
                case "ShortDisplayName":
                    if (ShortDisplayNameEx != null)
                        value = ShortDisplayNameEx.GetString(LocalizedString.GetCurrentLanguageName());
                    break;
                case "LongDisplayName":
                    if (LongDisplayNameEx != null)
                        value = LongDisplayNameEx.GetString(LocalizedString.GetCurrentLanguageName());
                    break;
                case "Description":
                    if (DescriptionEx != null)
                        value = DescriptionEx.GetString(LocalizedString.GetCurrentLanguageName());
                    break;
                default:
                    // Numeric, flag, unit and identifier attributes keep the base reading from the
                    // XML attribute.
                    value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return value;
        }

        /// <summary>
        /// Localized values are read, changed for the current language and assigned back, because
        /// the setter is what pushes the change into the locale child nodes; changing the returned
        /// copy alone would not persist.
        /// </summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            if (modelItemAttribute.SourceName == "ShortDisplayName")
            {
                LocalizedString shortDisplayNameEx = ShortDisplayNameEx;
                shortDisplayNameEx.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
                ShortDisplayNameEx = shortDisplayNameEx;
            }
            else if (modelItemAttribute.SourceName == "LongDisplayName")
            {
                LocalizedString longDisplayNameEx = LongDisplayNameEx;
                longDisplayNameEx.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
                LongDisplayNameEx = longDisplayNameEx;
            }
            else if (modelItemAttribute.SourceName == "Description")
            {
                LocalizedString descriptionEx = DescriptionEx;
                descriptionEx.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
                DescriptionEx = descriptionEx;
            }
            else
            {
                // Non-localized attributes are written straight to their XML attributes by the
                // base.
                base.OnWriteAttributeValueToSource(modelItemAttribute, value);
            }
        }

        #region IPrimitiveType Members

        public IEntityType EntityType
        {
            // Returns null. The DisplayIdentifier setter and LogIdentity find the entity type
            // through the parent items instead.
            get { return null; }
        }

        #endregion

        #region IEntity Members

        /// <summary>
        /// The entity members in this region hold no data: getters return null, empty strings or
        /// default values, and setters ignore what they are given.
        /// </summary>
        public IModelItemCollection<IEntityVersion> Versions
        {
            get { return null; }
        }

        public IModelItemCollection<IEntityRendition> Renditions
        {
            get { return null; }
        }

        public IEntityRendition OriginalRendition
        {
            get { return null; }
        }

        /// <summary>
        /// Returns null, so no rendition can be created for this type.
        /// </summary>
        public IEntityRendition CreateRendition()
        {
            return null;
        }

        /// <summary>
        /// Always grants every right; this type has no ACL of its own.
        /// </summary>
        public Boolean UserHasRight(AccessRights accessRight)
        {
            return true;
        }

        public string DisplayName
        {
            // Returns an empty string and ignores assignments. Readable names come from
            // ShortDisplayName and LongDisplayName instead.
            get { return ""; }
            set { }
        }

        public DateTime CreatedAt
        {
            // Reports the default DateTime value and ignores assignments, so no creation time is
            // kept.
            get { return new DateTime(); }
            set { }
        }

        public string Creator
        {
            get { return ""; }
        }

        public DateTime LastModifiedAt
        {
            // Modification time is not tracked either: the getter returns the default DateTime and
            // the setter ignores its value.
            get { return new DateTime(); }
            set { }
        }

        public string Modifier
        {
            get { return ""; }
        }

        public IACL ACL
        {
            // Returns no ACL and ignores assignments. This matches CreateAcl returning null and
            // UserHasRight granting everything.
            get { return null; }
            set { }
        }

        public IACL CreateAcl()
        {
            return null;
        }

        public object OwnerId
        {
            // Ownership is not recorded; the getter returns null whatever is assigned.
            get { return null; }
            set { }
        }

        #endregion

        #region IType Members

        public string ShortDisplayName
        {
            // Reads through the ShortDisplayNameEx collection. The setter is also given the plain
            // attribute name, which the getter does not need.
            get { return ExternalLocaleString.GetLocalizableText(this, "ShortDisplayNameEx"); }
            set { ExternalLocaleString.SetLocalizableText(this, "ShortDisplayName", "ShortDisplayNameEx", value); }
        }

        public string LongDisplayName
        {
            // Works the same way as ShortDisplayName, with the long-name attribute and its
            // collection.
            get { return ExternalLocaleString.GetLocalizableText(this, "LongDisplayNameEx"); }
            set { ExternalLocaleString.SetLocalizableText(this, "LongDisplayName", "LongDisplayNameEx", value); }
        }

        public string Description
        {
            // Works the same way as ShortDisplayName, with the description attribute and its
            // collection.
            get { return ExternalLocaleString.GetLocalizableText(this, "DescriptionEx"); }
            set { ExternalLocaleString.SetLocalizableText(this, "Description", "DescriptionEx", value); }
        }

        public LocalizedString ShortDisplayNameEx
        {
            get
            {
                // Each read builds a LocalizedString from the Locale child items currently in the
                // collection.
                IModelItemCollection<ILocaleString> modelItemCollection = GetAttributeValue("ShortDisplayNameEx") as IModelItemCollection<ILocaleString>;
                LocalizedString localizedString = ExternalLocaleString.ConvertToLocalizedString(modelItemCollection);
                return localizedString;
            }
            set
            {
                IModelItemCollection<ILocaleString> modelItemCollection = GetAttributeValue("ShortDisplayNameEx") as IModelItemCollection<ILocaleString>;
                // The update goes through ExternalShortDisplayNameLocaleString, the item class
                // registered for this collection in OnInitAttributes.
                ExternalShortDisplayNameLocaleString.UpdateExternalLocaleStrings(modelItemCollection, value);
            }
        }

        public LocalizedString LongDisplayNameEx
        {
            get
            {
                // Built from the LongDisplayName/Locale items on every read.
                IModelItemCollection<ILocaleString> modelItemCollection = GetAttributeValue("LongDisplayNameEx") as IModelItemCollection<ILocaleString>;
                LocalizedString localizedString = ExternalLocaleString.ConvertToLocalizedString(modelItemCollection);
                return localizedString;
            }
            set
            {
                IModelItemCollection<ILocaleString> modelItemCollection = GetAttributeValue("LongDisplayNameEx") as IModelItemCollection<ILocaleString>;
                // The update goes through the long-name locale class registered for this
                // collection.
                ExternalLongDisplayNameLocaleString.UpdateExternalLocaleStrings(modelItemCollection, value);
            }
        }

        public LocalizedString DescriptionEx
        {
            get
            {
                // Built from the Description/Locale items on every read.
                IModelItemCollection<ILocaleString> modelItemCollection = GetAttributeValue("DescriptionEx") as IModelItemCollection<ILocaleString>;
                LocalizedString localizedString = ExternalLocaleString.ConvertToLocalizedString(modelItemCollection);
                return localizedString;
            }
            set
            {
                IModelItemCollection<ILocaleString> modelItemCollection = GetAttributeValue("DescriptionEx") as IModelItemCollection<ILocaleString>;
                // The update goes through the description locale class registered for this
                // collection.
                ExternalDescriptionLocaleString.UpdateExternalLocaleStrings(modelItemCollection, value);
            }
        }

        #endregion

        #region IPropertyType Members

        /// <summary>
        /// Stored as text; the default "10" reads as 10. A null attribute converts to 0, while
        /// non-numeric text raises a critical ModelException naming this item.
        /// </summary>
        public Int64 Precision
        {
            get
            {
                Int64 precision;
                string precisionStr = GetAttributeValue("Precision") as string;

                try
                {
                    precision = Convert.ToInt64(precisionStr);
                }
                catch (Exception exception)
                {
                    string message = "Precision property '" + precisionStr + "' cannot be read in " + LogIdentity + ".";
                    // LogIdentity catches its own lookup errors, so building this message keeps
                    // the original conversion exception as the inner exception.
                    throw new ModelException(message, exception, CafeExceptionOptions.Critical);
                }

                return precision;
            }
            set
            {
                // Stored back as the number's text, which the getter converts again on the next
                // read.
                SetAttributeValue("Precision", value.ToString());
            }
        }

        /// <summary>
        /// Stored as text with default "0"; unreadable text raises a critical ModelException naming
        /// this item.
        /// </summary>
        public Int64 Scale
        {
            get
            {
                Int64 scale;
                string scaleStr = GetAttributeValue("Scale") as string;

                try
                {
                    // For example, "0" gives 0 and null gives 0, while "2.5" or "abc" fails to
                    // convert and is rethrown as a ModelException.
                    scale = Convert.ToInt64(scaleStr);
                }
                catch (Exception exception)
                {
                    string message = "Scale property '" + scaleStr + "' cannot be read in " + LogIdentity + ".";
                    throw new ModelException(message, exception, CafeExceptionOptions.Critical);
                }

                return scale;
            }
            set
            {
                // Written back as text, like Precision.
                SetAttributeValue("Scale", value.ToString());
            }
        }

        /// <summary>
        /// Enum.Parse is case-sensitive here and throws on null or unknown names; any failure is
        /// rethrown as a critical ModelException.
        /// </summary>
        public DataType DataType
        {
            get
            {
                // The stored value is cast to string before the try block, so only the parse step
                // below is wrapped.
                string typeString = (string)GetAttributeValue("DataType");

                try
                {
                    // For example, "String" parses to the String member, while "string" or an
                    // empty value fails and is reported through LogIdentity.
                    return (DataType)Enum.Parse(typeof(DataType), typeString);
                }
                catch (Exception exception)
                {
                    string message = "DataType property '" + typeString + "' cannot be read in " + LogIdentity + ".";
                    throw new ModelException(message, exception, CafeExceptionOptions.Critical);
                }
            }
            set
            {
                // The type is written first so that the search-flag update below follows the new
                // type.
                SetAttributeValue("DataType", value.ToString());
                // Changing the data type also resets case-insensitive search: strings become
                // case-insensitive, every other type becomes case-sensitive. Each flag is only
                // written when it differs, to avoid a needless attribute change.
                if (value == DataType.String)
                {
                    if (IsCaseInsensitiveSearchable == false)
                    {
                        IsCaseInsensitiveSearchable = true;
                    }
                }
                else
                {
                    if (IsCaseInsensitiveSearchable)
                        IsCaseInsensitiveSearchable = false;
                }
            }
        }

        public string Unit
        {
            // Returned exactly as stored, with no parsing or validation.
            get { return (string)GetAttributeValue("Unit"); }
            set { SetAttributeValue("Unit", value); }
        }

        public Boolean IsCaseInsensitiveSearchable
        {
            get
            {
                Boolean isCaseInsensitiveSearchable;
                string isCaseInsensitiveSearchableStr = GetAttributeValue("IsCaseInsensitiveSearchable") as string;

                try
                {
                    // Negated because the XML attribute records case sensitivity; a stored "True"
                    // means not case-insensitive searchable. Null reads as false and so returns
                    // true.
                    isCaseInsensitiveSearchable = !Convert.ToBoolean(isCaseInsensitiveSearchableStr);
                }
                catch (Exception exception)
                {
                    // A value that Convert.ToBoolean rejects, such as "yes", ends up here with the
                    // raw text in the message.
                    string message = "IsCaseInsensitiveSearchable property '" + isCaseInsensitiveSearchableStr + "' cannot be read in " + LogIdentity + ".";
                    throw new ModelException(message, exception, CafeExceptionOptions.Critical);
                }

                return isCaseInsensitiveSearchable;
            }
            set
            {
                // Writes the inverse to keep the stored "casesensitive" meaning; setting true
                // stores "False".
                SetAttributeValue("IsCaseInsensitiveSearchable", (!value).ToString());
            }
        }

        public Boolean IsMultivalue
        {
            get
            {
                Boolean isMultivalue;
                string isMultivalueStr = GetAttributeValue("IsMultivalue") as string;

                try
                {
                    // Accepts "True" or "false" in any letter case, and null gives false. Text
                    // such as "1" throws and is wrapped below.
                    isMultivalue = Convert.ToBoolean(isMultivalueStr);
                }
                catch (Exception exception)
                {
                    string message = "IsMultivalue property '" + isMultivalueStr + "' cannot be read in " + LogIdentity + ".";
                    throw new ModelException(message, exception, CafeExceptionOptions.Critical);
                }

                return isMultivalue;
            }
            set
            {
                // bool.ToString writes "True" or "False", the same forms as the initial values.
                SetAttributeValue("IsMultivalue", value.ToString());
            }
        }

        public Boolean IsPrimaryKey
        {
            get
            {
                Boolean isPrimaryKey;
                string isPrimaryKeyStr = GetAttributeValue("IsPrimaryKey") as string;

                try
                {
                    // Parsed by the same Convert.ToBoolean rules as IsMultivalue.
                    isPrimaryKey = Convert.ToBoolean(isPrimaryKeyStr);
                }
                catch (Exception exception)
                {
                    string message = "IsPrimaryKey property '" + isPrimaryKeyStr + "' cannot be read in " + LogIdentity + ".";
                    throw new ModelException(message, exception, CafeExceptionOptions.Critical);
                }

                return isPrimaryKey;
            }
            set
            {
                // Stored as "True" or "False" text through the base attribute write.
                SetAttributeValue("IsPrimaryKey", value.ToString());
            }
        }

        #endregion

        #region IPrimitiveType Members

        /// <summary>
        /// Maps the stored data type to a CLR type; Date and DateTime both give DateTime, String
        /// and Text both give string, and unlisted values give object. Throws when DataType cannot
        /// be read.
        /// </summary>
        public System.Type Type
        {
            get
            {
                // Reads DataType on every call, so unreadable stored text raises the
                // ModelException here as well.
                switch (DataType)
                {
                    case DataType.String:
                        return typeof(string);
                    case DataType.Date:
                        return typeof(DateTime);
                    case DataType.DateTime:
                        return typeof(DateTime);
                    case DataType.Decimal:
                        return typeof(decimal);
                    case DataType.Boolean:
                        return typeof(Boolean);
                    case DataType.Numeric:
                        // Numeric always maps to Int64, whatever value Scale holds.
                        return typeof(Int64);
                    case DataType.Time:
                        return typeof(TimeSpan);
                    case DataType.Text:
                        return typeof(string);
                    default:
                        return typeof(object);
                }
            }
        }

        #endregion

        /// <summary>
        /// The old name is not used; the replacement works only on the current identifier. Returns
        /// whether the identifier changed.
        /// </summary>
        public bool SetExternalDataDictionaryDisplayName(string oldDisplayName, string newDisplayName)
        {
            bool changed = false;
            // The util sets changed through ref. Identifier is assigned back even when changed is
            // false.
            Identifier = ExternalDataDictionariesUtil.ReplaceExternalDataDictionaryDisplayName(Identifier, newDisplayName, ref changed);
            return changed;
        }

        public bool SetExternalEntityTypeIdentifier(string oldExternalEntityTypeIdentifier, string newExternalEntityTypeIdentifier)
        {
            bool changed = false;
            // Unlike the display-name variant, this passes both the old and the new entity type
            // identifiers to the util.
            Identifier = ExternalDataDictionariesUtil.ReplaceExternalEntityTypeIdentifier(Identifier, oldExternalEntityTypeIdentifier, newExternalEntityTypeIdentifier, ref changed);
            return changed;
        }

        /// <summary>
        /// Builds a description for error messages only. Each lookup swallows its own exception and
        /// keeps "&lt;Unknown&gt;", so building a message never throws while reporting another
        /// failure.
        /// </summary>
        private string LogIdentity
        {
            get
            {
                string identity = "";
                string typeId = "<Unknown>";
                string containerId = "<Unknown>";
                string externalDataDictionary = "<Unknown>";

                try
                {
                    // DisplayIdentifier parses Identifier, so a malformed identifier leaves
                    // "<Unknown>" in place.
                    typeId = DisplayIdentifier;
                }
                catch (Exception exception) { }

                try
                {
                    // Finds the enclosing entity type through GetParentItemOfType, not the fixed
                    // three-level walk in the DisplayIdentifier setter. When none is found, both
                    // container entries stay "<Unknown>".
                    IEntityType entityType = AbstractModelItem.GetParentItemOfType(this, typeof(IEntityType)) as IEntityType;
                    if (entityType != null)
                    {
                        containerId = (entityType as IModelItem).DisplayIdentifier;
                        externalDataDictionary = (entityType as IType).SourceText;
                    }
                }
                catch (Exception exception) { }

                // For example, with only the type resolved this gives "external property type
                // 'Amount' of external record type '<Unknown>' in external data dictionary
                // '<Unknown>'".
                identity = "external property type '" + typeId + "' of external record type '" + containerId + "' in external data dictionary '" + externalDataDictionary + "'";
                return identity;
            }
        }

        // Workspace legacy object interfaces
        public override object getProperty(string name)
        {
            // getProperty returns null for every name, and setProperty ignores every value.
            return null;
        }

        public override void setProperty(string name, object val)
        {
        }

        public string getId()
        {
            // getId returns null, while getIdentifier returns the composite Identifier.
            return null;
        }

        public string getIdentifier()
        {
            return Identifier;
        }

    }
}

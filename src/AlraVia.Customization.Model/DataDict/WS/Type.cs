namespace AlraVia.Customization.Model.DataDict.WS
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using AlraVia.Cafe.Model;
    using AlraVia.Customization.Model.WS;
    using AlraVia.WSService;

    /// <summary>
    ///     Represents a data dictionary type.
    /// </summary>
    public abstract class Type : Entity, IType
    {
        /// <summary>
        /// Contains the dictionary with modified WSLocalizedString elements.
        /// Key = WSLocalizedString.languageCode, value = WSLocalizedString
        /// </summary>
        protected IDictionary<string, WSLocalizedString> wsLocalizedStringModified = new Dictionary<string, WSLocalizedString>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="Type"/> class.
        /// </summary>
        public Type()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Type"/> class.
        /// </summary>
        /// <param name="wsEntity">The entity.</param>
        public Type(WSEntity wsEntity)
            : base(wsEntity)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Type"/> class.
        /// </summary>
        /// <param name="wsEntity">The entity.</param>
        /// <param name="enableContent">Indicates whether the Content of this
        ///     WS entity has to be loaded when required.</param>
        public Type(WSEntity wsEntity, bool enableContent)
            : base(wsEntity, enableContent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Type"/> class.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <param name="enableContent">Indicates whether the Content of this
        ///     WS entity has to be loaded when required.</param>
        public Type(string identifier, bool enableContent)
            : base(identifier, enableContent)
        {
        }

        /// <summary>
        ///     Indicates the type is accessed in AlraVia or IX namespace.
        ///     With the access in AlraVia is always returned.
        ///     Set and Get method will be overwritten to FORCE to display the identifier in with the specific namespace.
        ///     Special cases needed in Model-Builder when the namespace is changing ("from alravia.xx to nordaza.xx")
        /// </summary>
        /// <value>
        ///     The complete English identifier, including namespace, for this type.
        /// </value>
        public override string DisplayIdentifier
        {
            // When masking is on, identifiers stored under the nordaza namespace are shown with
            // the alravia prefix; otherwise the stored identifier is returned unchanged,
            // including null.
            get
            {
                return WSAbstractModelItem.MaskNordazaInIdentifier(base.DisplayIdentifier);
            }

            set
            {
                // This reads the stored identifier before the base setter overwrites it, because
                // the prefix decision depends on the old value.
                string identifierOld = this.Identifier;
                string identifierNew = value as string;
                if (WSAbstractModelItem.MaskNordazaInIdentifiers)
                {
                    if (!string.IsNullOrEmpty(identifierOld) && !string.IsNullOrEmpty(identifierNew))
                    {
                        // The prefix is swapped back only when the stored identifier already lives
                        // in nordaza, so a masked name keeps its real namespace. For example, old
                        // "nordaza.dms:A" and new "alravia.dms:B" store "nordaza.dms:B". A type
                        // that was never in nordaza keeps whatever the user typed.
                        if (identifierOld.StartsWith("nordaza.") && identifierNew.StartsWith("alravia."))
                        {
                            identifierNew = "nordaza." + identifierNew.Substring("alravia.".Length);
                        }
                    }
                }

                base.DisplayIdentifier = identifierNew;
            }
        }

        /// <summary>
        ///     Source text of the project entity type represented
        ///     by an implementation of IProjectEntityType.
        /// </summary>
        public virtual string SourceText
        {
            get
            {
                string sourceText = "";
                // This returns an empty string for source types other than the two handled here.
                switch (this.SourceType)
                {
                    case SourceType.DataDictionary:
                        sourceText = DorraTecWS.GetString("ProjectEntityType.SourceText.DataDictionary");
                        break;

                    case SourceType.EntityObjectModel:
                        sourceText = DorraTecWS.GetString("ProjectEntityType.SourceText.EOModel");
                        break;
                }

                return sourceText;
            }
        }

        /// <summary>
        ///     Gets or sets the short display name which represents a data dictionaries type.
        /// </summary>
        public string ShortDisplayName
        {
            get
            {
                return this.GetAttributeValue("ShortDisplayName") as string;
            }

            set
            {
                this.SetAttributeValue("ShortDisplayName", value);
            }
        }

        /// <summary>
        ///     Gets or sets the long display name which represents a data
        ///     dictionary type.
        /// </summary>
        public string LongDisplayName
        {
            get
            {
                return this.GetAttributeValue("LongDisplayName") as string;
            }

            set
            {
                this.SetAttributeValue("LongDisplayName", value);
            }
        }

        /// <summary>
        ///     Gets or sets the description which represents a data dictionary
        ///     type.
        /// </summary>
        public string Description
        {
            get
            {
                return this.GetAttributeValue("Description") as string;
            }

            set
            {
                this.SetAttributeValue("Description", value);
            }
        }

        /// <summary>
        ///     Gets or sets the localized short display name which represents a data dictionaries type.
        /// </summary>
        public LocalizedString ShortDisplayNameEx
        {
            get
            {
                return this.GetAttributeValue("ShortDisplayNameEx") as LocalizedString;
            }

            set
            {
                this.SetAttributeValue("ShortDisplayNameEx", value);
            }
        }

        /// <summary>
        ///     Gets or sets the localized long display name which represents a data
        ///     dictionary type.
        /// </summary>
        public LocalizedString LongDisplayNameEx
        {
            get
            {
                return this.GetAttributeValue("LongDisplayNameEx") as LocalizedString;
            }

            set
            {
                this.SetAttributeValue("LongDisplayNameEx", value);
            }
        }

        /// <summary>
        ///     Gets or sets the localized description which represents a data dictionary
        ///     type.
        /// </summary>
        public LocalizedString DescriptionEx
        {
            get
            {
                return this.GetAttributeValue("DescriptionEx") as LocalizedString;
            }

            set
            {
                this.SetAttributeValue("DescriptionEx", value);
            }
        }

        /// <summary>
        ///     Gets the identifier of the underlying entity type in the data 
        ///     service for a data dictionary type.
        /// </summary>
        /// <value>
        ///     The identifier of the entitytype in the Data service.
        /// </value>
        public override string EntityTypeIdentifier
        {
            get
            {
                // Every type uses this fixed entity type identifier in the data service.
                return "nordaza.dms:Type";
            }
        }

        /// <summary>
        ///     Gets a value indicating whether [EntityTypeIdentifier] is required within a data service WSEntity 
        ///     for a newly created [Type].
        /// </summary>
        /// <value>
        ///     <c>true</c>
        ///         if [entity type identifier] required for newly created; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        ///     This is all more or less hardcoded in the current implementation. It should be described in the metadata as mandatory.
        /// </remarks>
        protected override bool EntityTypeIdRequiredForNewlyCreated
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        ///     Initializes the collection of attributes. Called at initialization time
        ///     before any other attribute method is called.
        /// </summary>
        /// <param name="attributeCollection">The attribute collection.</param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // Initialize additional attributes of this Type base-implementation.
            IModelItemAttribute identifierAttribute = attributeCollection["Identifier"];
            // The identifier validator is replaced, so type identifiers get the data dictionary
            // uniqueness rules in TypeIdentifierValidator.
            identifierAttribute.Validator = new TypeIdentifierValidator();

            GenericModelItemAttributeValidator validatorEx = null;

            // ShortDisplayNameEx
            AbstractAttribute attr = this.AddAttribute(attributeCollection, "ShortDisplayNameEx", "nordaza.dms:ShortDisplayName");
            // The localized attributes are hidden from the property grid and not written through.
            // They are only edited through the plain attributes, which map to the current
            // language.
            attr.IsSystemType = true;
            attr.IsPersistent = true;
            attr.InitialValue = new LocalizedString();
            attr.Accessibility = Accessibility.ReadWrite;
            attr.Browsable = false;
            attr.Type = typeof(LocalizedString);
            attr.EnableWriteThrough = false;

            // ShortDisplayName
            attr = this.AddAttribute(attributeCollection, "ShortDisplayName", true);
            attr.IsSystemType = true;
            attr.IsPersistent = true;
            attr.InitialValue = string.Empty;
            attr.Accessibility = Accessibility.ReadWrite;
            // The short name is mandatory only for entity container types. Because of the warning
            // flag below, a missing value is reported as a warning rather than an error.
            attr.IsMandatory = this is AlraVia.Customization.Model.Project.IEntityContainerType;
            attr.Type = typeof(string);
            validatorEx = new GenericModelItemAttributeValidator();
            validatorEx.MaxLength = 40;
            // The pattern accepts an empty string, a single non-whitespace character, or text that
            // starts and ends with non-whitespace. For example, "ab" and "a b" pass, while " ab"
            // and "ab " fail.
            validatorEx.RegularExpression = @"(^$)|(^\S$)|(^[\S].*[\S]$)";
            validatorEx.RegularExpressionMessage = DorraTecWS.GetString("Type.Validate.ShortNameAndLongNameLeadingTrailingWhites");
            validatorEx.CheckLength = true;
            validatorEx.CheckMandatoryAsWarning = true;
            attr.Validator = validatorEx;

            // LongDisplayNameEx
            attr = this.AddAttribute(attributeCollection, "LongDisplayNameEx", "nordaza.dms:LongDisplayName");
            attr.IsSystemType = true;
            attr.IsPersistent = true;
            attr.InitialValue = new LocalizedString();
            attr.Accessibility = Accessibility.ReadWrite;
            attr.Browsable = false;
            attr.Type = typeof(LocalizedString);
            attr.EnableValidation = false;
            attr.EnableWriteThrough = false;

            // LongDisplayName
            attr = this.AddAttribute(attributeCollection, "LongDisplayName", true);
            attr.IsSystemType = true;
            attr.IsPersistent = true;
            attr.InitialValue = string.Empty;
            attr.Accessibility = Accessibility.ReadWrite;
            attr.Type = typeof(string);
            validatorEx = new GenericModelItemAttributeValidator();
            validatorEx.MaxLength = 80;
            validatorEx.CheckLength = true;
            validatorEx.RegularExpression = @"(^$)|(^\S$)|(^[\S].*[\S]$)";
            validatorEx.RegularExpressionMessage = DorraTecWS.GetString("Type.Validate.ShortNameAndLongNameLeadingTrailingWhites");
            attr.Validator = validatorEx;

            // DescriptionEx
            attr = this.AddAttribute(attributeCollection, "DescriptionEx", "nordaza.dms:Description");
            attr.IsSystemType = true;
            attr.IsPersistent = true;
            attr.InitialValue = new LocalizedString();
            attr.Accessibility = Accessibility.ReadWrite;
            attr.Browsable = false;
            attr.Type = typeof(LocalizedString);
            attr.EnableValidation = false;
            attr.EnableWriteThrough = false;

            // Description
            attr = this.AddAttribute(attributeCollection, "Description", true);
            attr.IsSystemType = true;
            attr.IsPersistent = true;
            attr.InitialValue = string.Empty;
            attr.Accessibility = Accessibility.ReadWrite;
            attr.Type = typeof(string);
            validatorEx = new GenericModelItemAttributeValidator();
            // The description is limited to 1999 characters. It has no whitespace pattern, unlike
            // the short and long names.
            validatorEx.MaxLength = 1999;
            validatorEx.CheckLength = true;
            attr.Validator = validatorEx; 
        }

        /// <summary>
        ///     Called when the attribute value is being read from the source model
        ///     object, in this case the associated WSProperbySet.
        /// </summary>
        /// <param name="modelItemAttribute">The model item attribute.</param>
        /// <param name="modelItemCollection">A collection of IModelItems
        ///     which participates in the ReadAttributes call.</param>
        /// <param name="readAttributeValueMode">The read attribute value mode.</param>
        /// <returns>
        ///     The value of the attribute as an object.</returns>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object value = null;

            // The nordaza.dms sources load all languages from the web service object. The plain
            // names return only the current language taken from the already loaded localized
            // attribute.
            switch (modelItemAttribute.SourceName)
            {
                case "nordaza.dms:ShortDisplayName":
                    value = WSLocalizedStringToLocalizedString(this.GetWSLocalizedStrings(modelItemAttribute.SourceName), modelItemAttribute.SourceName);
                    break;

                case "nordaza.dms:LongDisplayName":
                    value = WSLocalizedStringToLocalizedString(this.GetWSLocalizedStrings(modelItemAttribute.SourceName), modelItemAttribute.SourceName);
                    break;

                case "nordaza.dms:Description":
                    value = WSLocalizedStringToLocalizedString(this.GetWSLocalizedStrings(modelItemAttribute.SourceName), modelItemAttribute.SourceName);
                    break;

                case "ShortDisplayName":
                    LocalizedString lsShortDisplayName = this.ShortDisplayNameEx;
                    if (lsShortDisplayName != null)
                    {
                        // The value stays null when the localized attribute is null.
                        value = lsShortDisplayName.GetString(LocalizedString.GetCurrentLanguageName());
                    }

                    break;

                case "LongDisplayName":
                    LocalizedString lsLongDisplayName = this.LongDisplayNameEx;
                    if (lsLongDisplayName != null)
                    {
                        value = lsLongDisplayName.GetString(LocalizedString.GetCurrentLanguageName());
                    }

                    break;

                case "Description":
                    LocalizedString lsDescription = this.DescriptionEx;
                    if (lsDescription != null)
                    {
                        value = lsDescription.GetString(LocalizedString.GetCurrentLanguageName());
                    }

                    break;

                default:
                    // All other attributes use the base read path.
                    value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return value;
        }

        /// <summary>
        ///     Called when the attribute value is being written to the source model
        ///     object, in this case the associated XDM WSEntity.
        /// </summary>
        /// <param name="modelItemAttribute">The model item attribute.</param>
        /// <param name="value">The value of the attribute.</param>
        /// <exception cref="System.ArgumentNullException">
        ///     If modelItemAttribute is null.</exception>
        protected override void OnWriteAttributeValueToSource(
            IModelItemAttribute modelItemAttribute, object value)
        {
            // Writing a plain name writes into the localized attribute for the current language
            // and marks it modified. This makes the matching nordaza.dms case below run on commit
            // and compute the per-language changes.
            switch (modelItemAttribute.SourceName)
            {
                // if the non localized in model value changes update the corresponding localized string
                case "ShortDisplayName":
                    IModelItemAttribute txt = base.Attributes["ShortDisplayNameEx"];
                    LocalizedString ls = txt.Value as LocalizedString;

                    // set the value in the localized string 
                    ls.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
                    txt.Modified = true;
                    break;

                case "LongDisplayName":
                    IModelItemAttribute txt1 = base.Attributes["LongDisplayNameEx"];
                    LocalizedString ls1 = txt1.Value as LocalizedString;

                    // set the value in the localized string 
                    ls1.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
                    txt1.Modified = true;
                    break;

                case "Description":
                    IModelItemAttribute txt2 = base.Attributes["DescriptionEx"];
                    LocalizedString ls2 = txt2.Value as LocalizedString;
                    // set the value in the localized string 
                    ls2.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
                    txt2.Modified = true;
                    break;

                case "nordaza.dms:ShortDisplayName":
                    // Empty strings are filtered out first, so a language cleared to "" is treated
                    // as missing and ends up deleted.
                    LocalizedString lsShortDisplayName = this.FilterEmptyStrings(this.ShortDisplayNameEx);
                    this.FillWSLocalizedStringModified(modelItemAttribute.SourceName, lsShortDisplayName, this.wsLocalizedStringModified);
                    break;

                case "nordaza.dms:LongDisplayName":
                    LocalizedString lsLongDisplayName = this.FilterEmptyStrings(this.LongDisplayNameEx);
                    this.FillWSLocalizedStringModified(modelItemAttribute.SourceName, lsLongDisplayName, this.wsLocalizedStringModified);
                    break;

                case "nordaza.dms:Description":
                    LocalizedString lsDescription = this.FilterEmptyStrings(DescriptionEx);
                    this.FillWSLocalizedStringModified(modelItemAttribute.SourceName, lsDescription, this.wsLocalizedStringModified);
                    break;

                default:
                    base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                    break;
            }
        }

        /// <summary>
        ///     Reset the modified source object collections to its initial state,
        ///     ie after a successful commit.
        /// </summary>
        protected override void ClearModifiedSourceObjectCollections()
        {
            base.ClearModifiedSourceObjectCollections();
            // The per-language change map must be emptied together with the base collections after
            // a commit. Otherwise the same creates, updates and deletes would be sent again on the
            // next commit.
            this.wsLocalizedStringModified.Clear();
        }

        /// <summary>
        ///     Creates the source object for the commit operation, which is an
        ///     array of WSAbstractDescriptor objects. The implementing
        ///     method only needs to return those objects which have really changed
        ///     its state.
        /// </summary>
        /// <param name="forceCreatePropertiesModified">Set to true if always the empty WSPropertySet_PropertiesModified has to be created.</param>
        /// <returns>An array of WSAbstractDescriptor objecs for commit.</returns>
        protected override WSPropertySet CreateSourceObjectForCommit(bool forceCreatePropertiesModified)
        {
            WSPropertySet wso = null;

            // Pending localized string changes force creation of the modified property set.
            // Without it there could be no WSType to attach the strings to when no plain property
            // changed.
            if (this.IsWSLocalizedStringsModified)
            {
                wso = base.CreateSourceObjectForCommit(true);

                // If the base object is not a WSType, the localized strings are not attached.
                WSType wsType = wso as WSType;
                if (wsType != null)
                {
                    wsType.wsLocalizedStrings = this.CreateWSLocalizedStringsModified();
                }
            }
            else
            {
                wso = base.CreateSourceObjectForCommit(forceCreatePropertiesModified);
            }

            return wso;
        }

        #region Methods to convert the WSLocalizedString array into the LocalizedString
        /*
        * ***********************************
        * Getter methods 
        * ***********************************
        * ************************************
        * Methods to convert the WSLocalizedString into the LocalizedString
        * ***********************************
        */

        /// <summary>
        /// Method to get the WSLocalizedString array for a given sourceName.
        /// </summary>
        /// <param name="sourceName">Can be only used for PropertyTypes "nordaza.dms:Description", "nordaza.dms:ShortDisplayName" and "nordaza.dms:LongDisplayName".</param>
        /// <returns>A list of WSLocalizedString with the corresponding names and localized descriptions.</returns>
        private WSLocalizedString[] GetWSLocalizedStrings(string sourceName)
        {
            WSLocalizedString[] wslocalizedStrings = null;

            // This returns null when the source is not a WSType or holds no localized strings.
            // Otherwise it returns only the entries whose value for this property is non-null.
            WSType wsType = this.SourceObjectOrOriginalSourceObject as WSType;
            if ((wsType != null) && (wsType.wsLocalizedStrings != null))
            {
                List<WSLocalizedString> localizedStrList = new List<WSLocalizedString>();
                foreach (WSLocalizedString wslocalizedString in wsType.wsLocalizedStrings)
                {
                    string sourceValue = null;

                    switch (sourceName)
                    {
                        case "nordaza.dms:ShortDisplayName":
                            sourceValue = WSConvert.ToModelValue(wslocalizedString.shortDisplayName, DataType.String) as string;
                            break;

                        case "nordaza.dms:LongDisplayName":
                            sourceValue = WSConvert.ToModelValue(wslocalizedString.longDisplayName, DataType.String) as string;
                            break;

                        case "nordaza.dms:Description":
                            sourceValue = WSConvert.ToModelValue(wslocalizedString.description, DataType.String) as string;
                            break;
                    }

                    if (sourceValue != null)
                    {
                        localizedStrList.Add(wslocalizedString);
                    }
                }

                wslocalizedStrings = localizedStrList.ToArray();
            }

            return wslocalizedStrings;
        }

        #endregion

        #region MethodsToConvertLocalizedStringToWsLocalisedString
        /*
        * ***********************************
        * Setter methods 
        * ***********************************
        */

        /// <summary>
        /// Returns all WSLocalizedString which are modified, created or deleted.
        /// </summary>
        /// <returns>The array of WSLocalizedString to be committed.</returns>
        protected WSLocalizedString[] CreateWSLocalizedStringsModified()
        {
            WSLocalizedString[] wslocalizedStrings = null;
            // This returns null rather than an empty array when nothing changed.
            if (0 < this.wsLocalizedStringModified.Count)
            {
                wslocalizedStrings = new WSLocalizedString[this.wsLocalizedStringModified.Count];
                int i = 0;
                foreach (WSLocalizedString wslocStr in this.wsLocalizedStringModified.Values)
                {
                    wslocalizedStrings[i++] = wslocStr;
                }
            }

            return wslocalizedStrings;
        }

        /// <summary>
        /// CHecks if any WSLocalizedString has been modified.
        /// </summary>
        /// <returns>True if any WSLocalizedString has been modified.</returns>
        protected bool IsWSLocalizedStringsModified
        {
            get
            {
                return 0 < this.wsLocalizedStringModified.Count;
            }
        }

        /// <summary>
        /// Converts the array of WSLocalizedString into the local type LocalizedString.
        /// </summary>
        /// <param name="wsLocalizedStrings">The source list.</param>
        /// <param name="propertyTypeIdentifier">Which value should be filled into the LocalizedString
        /// shortDisplayname, longname or description.</param>
        /// <returns>The filled LocalizedString</returns>
        protected LocalizedString WSLocalizedStringToLocalizedString(WSLocalizedString[] wsLocalizedStrings, String propertyTypeIdentifier)
        {
            // The table is keyed by language code. Hashtable.Add throws if two source entries
            // share a language and both have a value for this property.
            Hashtable localizedStringsHashTable = new Hashtable();
            if (wsLocalizedStrings != null)
            {
                foreach (WSLocalizedString source in wsLocalizedStrings)
                {
                    string localizedStringHashKey = source.languageCode;
                    string localizedStringAttribute = null;
                    switch (propertyTypeIdentifier)

                    {
                        case "nordaza.dms:ShortDisplayName":
                            localizedStringAttribute = source.shortDisplayName;
                            break;

                        case "nordaza.dms:LongDisplayName":
                            localizedStringAttribute = source.longDisplayName;
                            break;

                        case "nordaza.dms:Description":
                            localizedStringAttribute = WSConvert.ToModelValue(source.description, DataType.String) as string;
                            break;
                    }

                    // if the language has any value, then insert it to the lsHashTable
                    if (localizedStringAttribute != null)
                    {
                        localizedStringsHashTable.Add(localizedStringHashKey, localizedStringAttribute);
                    }
                }
            }

            // If the input is null or empty, this yields a LocalizedString with no languages.
            return new LocalizedString(localizedStringsHashTable);
        }

        /// <summary>
        /// Returns a WSLocalizedString with a modified type, including the necessary WSPropertyType and the value.
        /// </summary>
        /// <param name="localeNew">The language for which the new name should be stored/modified.</param>
        /// <param name="nameNew">The new name for the given language and the given WSPropertyType.</param>
        /// <param name="sourceName">WSPropertyType which should be created/modified.</param>
        /// <returns>A array of WSLocalizedString for the modified value.</returns>
        private WSLocalizedString CreateWSLocalizedStringForModify(string localeNew, string nameNew, string sourceName)
        {
            WSLocalizedString wsLocalizedString = this.CreateWSLocalizedString(localeNew, nameNew, sourceName);
            wsLocalizedString.wsActions[0].wsAction = WSActionEnum.UPDATE;
            return wsLocalizedString;
        }

        /// <summary>
        /// Returns a WSLocalizedString with a new type, including the neccessary WSPropertyType and the value.
        /// </summary>
        /// <param name="localeNew">The language for which the new name should be stored/created.</param>
        /// <param name="nameNew">The new name for the given language and the given WSPropertyType.</param>
        /// <param name="sourceName">WSPropertyType which should be created.</param>
        /// <returns>A array of WSLocalizedString for the created value.</returns>
        private WSLocalizedString CreateWSLocalizedStringForCreate(string localeNew, string nameNew, string sourceName)
        {
            WSLocalizedString wsLocalizedString = this.CreateWSLocalizedString(localeNew, nameNew, sourceName);
            wsLocalizedString.wsActions[0].wsAction = WSActionEnum.CREATE;
            return wsLocalizedString;
        }

        /// <summary>
        /// Assigns the new name to the given WsLocalizedString or creates a new property.
        /// </summary>
        /// <param name="wsLocalizedString">The WSLocalizedString to change.</param>
        /// <param name="nameNew">The new name of the value</param>
        /// <param name="sourceName">The WSPropertyType to modify</param>
        /// <param name="wsActionEnum">The runtime action to set.</param>
        private void UpdateWSLocalizedString(WSLocalizedString wsLocalizedString, string nameNew, string sourceName, WSActionEnum wsActionEnum)
        {
            WSSimpleProperty newWSSimpleProperty = null;
            WSProperty wslocalizedStringProperty = null;
            // The property is appended only when the entry does not hold it yet. When it is
            // already present, its value is left as is and only the action below is changed.
            if (!wsLocalizedString.WSPropertiesMap.TryGetValue(sourceName, out wslocalizedStringProperty))
            {
                newWSSimpleProperty = new WSSimpleProperty();
                newWSSimpleProperty.id = sourceName;
                newWSSimpleProperty.value = nameNew;

                // The array is grown by one element and copied, because the wsProperties field is
                // a fixed-size array.
                WSProperty[] resizedWsProperties = new WSProperty[wsLocalizedString.wsProperties.Length + 1];
                wsLocalizedString.wsProperties.CopyTo(resizedWsProperties, 0);
                resizedWsProperties[wsLocalizedString.wsProperties.Length] = newWSSimpleProperty;

                wsLocalizedString.wsProperties = resizedWsProperties;
                // The cached property map is dropped because it described the old array.
                wsLocalizedString.wsPropertiesMap = null;

                switch (sourceName)
                {
                    case "nordaza.dms:ShortDisplayName":
                        wsLocalizedString.shortDisplayName = nameNew;
                        break;

                    case "nordaza.dms:LongDisplayName":
                        wsLocalizedString.longDisplayName = nameNew;
                        break;

                    case "nordaza.dms:Description":
                        wsLocalizedString.description = nameNew;
                        break;
                }
            }

            // The action is always overwritten, whichever branch ran.
            wsLocalizedString.wsActions[0].wsAction = wsActionEnum;
        }

        /// <summary>
        /// Removes the given property from the given WSLocalizedString.
        /// </summary>
        /// <param name="localeNew">The language for which the new name should be deleted.</param>
        /// <param name="sourceName">WSPropertyType which should be deleted.</param>
        /// <returns>A array of WSLocalizedString for the modified value.</returns>
        private WSLocalizedString CreateWSLocalizedStringForDelete(string localeNew, string sourceName)
        {
            // A null name marks the property for removal for this language. The entry is sent with
            // an UPDATE action.
            WSLocalizedString wsLocalizedString = this.CreateWSLocalizedString(localeNew, null, sourceName);
            wsLocalizedString.wsActions[0].wsAction = WSActionEnum.UPDATE;
            return wsLocalizedString;
        }

        /// <summary>
        /// Assigns the new name to the given WsLocalizedString.
        /// </summary>
        /// <param name="localeNew">The new language of the name</param>
        /// <param name="nameNew">The new name of the value</param>
        /// <param name="sourceName">The WSPropertyType to modify</param>
        /// <returns>The new WSLocalizedString.</returns>
        private WSLocalizedString CreateWSLocalizedString(string localeNew, string nameNew, string sourceName)
        {
            WSLocalizedString wsLocalizedString = new WSLocalizedString();

            /*
             * The values of the WSSimpleProperty entityTypeId is very important.
             * The EntityTypeId property must refer the WSLocalizedString as entity type. Otherwise the Data Service
             * cant find the "implements" relation, since this directive is never processed if the 
             * EntityTypeId has not the intended value!
             * The Data Service allows storing an relation between two entity types even if
             * the EntityTypeId does not match the target of the implements relation.
             */
            WSSimpleProperty entityTypeProperty = new WSSimpleProperty();
            entityTypeProperty.id = "nordaza.dms:EntityTypeId";
            entityTypeProperty.value = "nordaza.dms:Localization";

            WSSimpleProperty languageProperty = new WSSimpleProperty();
            languageProperty.id = "nordaza.dms:Language";
            languageProperty.value = localeNew;

            WSSimpleProperty nameProperty = new WSSimpleProperty();
            nameProperty.id = sourceName;
            nameProperty.value = nameNew;

            wsLocalizedString.wsProperties = new WSProperty[] { entityTypeProperty, languageProperty, nameProperty };
            wsLocalizedString.wsActions = new WSAction[1] { new WSAction() };
            wsLocalizedString.wsActions[0].wsActionSpecified = true;
            // The map is built after the array is complete, so lookups by property id work on the
            // returned entry.
            wsLocalizedString.FillWSPropertiesMap();

            return wsLocalizedString;
        }
        #endregion

        #region NonGeneric Helper-Methods
        /// <summary>
        /// Filter an empty strings in a given LocalizedString
        /// </summary>
        /// <param name="locString">LocalizedString which to filter</param>
        /// <returns>Returns a LocalizedString with all none empty strings.</returns>
        private LocalizedString FilterEmptyStrings(LocalizedString locString)
        {
            // This returns null for null input. Entries whose value is exactly the empty string
            // are dropped; all other entries are copied by language key.
            LocalizedString filteredString = null;
            if (locString != null)
            {
                filteredString = new LocalizedString();
                foreach (DictionaryEntry element in locString.Strings)
                {
                    // inserts only the none empty strings inside enum locString
                    if ((string)element.Value != string.Empty)
                    {
                        filteredString.SetString(element.Key as string, element.Value as string);
                    }
                }
            }

            return filteredString;
        }

        /// <summary>
        /// Returns the values of the given WSPropertyType of all WSLocalizedString elements, keyed by language.
        /// </summary>
        /// <param name="wsLocalizedStrings">The source list.</param>
        /// <param name="sourceName">The WSPropertyType whose values are returned.</param>
        /// <returns>A dictionary with key = language code and value = the value of the property.</returns>
        private IDictionary<string, string> GetWSLocalizedStringsBySourceName(WSLocalizedString[] wsLocalizedStrings, string sourceName)
        {
            // The indexer is used, so if a language occurs twice, the last entry wins. Languages
            // whose value is null are still added with a null value.
            IDictionary<string, string> valuesByLanguage = new Dictionary<string, string>();
            foreach (WSLocalizedString wslocalizedString in wsLocalizedStrings)
            {
                string sourceValue = null;

                switch (sourceName)
                {
                    case "nordaza.dms:ShortDisplayName":
                        sourceValue = wslocalizedString.shortDisplayName;
                        break;

                    case "nordaza.dms:LongDisplayName":
                        sourceValue = wslocalizedString.longDisplayName;
                        break;

                    case "nordaza.dms:Description":
                        sourceValue = WSConvert.ToModelValue(wslocalizedString.description, DataType.String) as string;
                        break;
                }

                valuesByLanguage[wslocalizedString.languageCode] = sourceValue;
            }

            return valuesByLanguage;
        }

        /// <summary>
        /// Compares the given LocalizedString with the values stored in the data service and fills
        /// the given map with the WSLocalizedString elements which have to be created, updated or deleted.
        /// </summary>
        /// <param name="sourceName">The WSPropertyType to process.</param>
        /// <param name="localizedString">The current localized values.</param>
        /// <param name="wslocalizedStringMap">The map of modified WSLocalizedString elements, keyed by language.</param>
        private void FillWSLocalizedStringModified(string sourceName, LocalizedString localizedString, IDictionary<string, WSLocalizedString> wslocalizedStringMap)
        {
            // The stored values are keyed by language and double as a to-do list. An entry set to
            // null means "still present, keep". Every entry that is still non-null after the loop
            // is turned into a delete. For example, with stored {de:"A", en:"B"} and current
            // {de:"A2"}, de becomes an UPDATE to "A2" and en is deleted.
            IDictionary<string, string> storedValues = null;
            WSType wsType = this.SourceObjectOrOriginalSourceObject as WSType;
            if ((wsType != null) && (wsType.wsLocalizedStrings != null))
            {
                storedValues = this.GetWSLocalizedStringsBySourceName(wsType.wsLocalizedStrings, sourceName);
            }

            if (localizedString != null)
            {
                foreach (DictionaryEntry element in localizedString.Strings)
                {
                    string language = (string)element.Key;
                    // The value is converted to its web service form before it is compared with
                    // the stored value, which is in the same form.
                    string nameNew = WSConvert.ToWSValue(element.Value as string, DataType.String);
                    string nameOld = null;

                    // Three cases apply here. The language is stored with a new value, which gives
                    // an update if the value differs. The language is stored and both values are
                    // null, which is left alone. The language is not stored, which gives a create.
                    // A stored non-null value whose new value converts to null is not marked, so
                    // it falls through to the delete loop.
                    if ((storedValues != null) && storedValues.TryGetValue(language, out nameOld))
                    {
                        if (nameNew != null)
                        {
                            if (nameNew != nameOld)
                            {
                                WSLocalizedString wsLocalizedString = null;
                                // One WSLocalizedString per language is shared by the short name,
                                // the long name and the description, since this method runs once
                                // per property with the same map. A later property therefore adds
                                // its value to the entry an earlier property created instead of
                                // sending a second entry.
                                if (wslocalizedStringMap.TryGetValue(language, out wsLocalizedString))
                                {
                                    this.UpdateWSLocalizedString(wsLocalizedString, nameNew, sourceName, WSActionEnum.UPDATE);
                                }
                                else
                                {
                                    wslocalizedStringMap[language] = this.CreateWSLocalizedStringForModify(language, nameNew, sourceName);
                                }
                            }

                            // the value is still present, so it must not be deleted
                            storedValues[language] = null;
                        }
                        else if (nameOld == null)
                        {
                            storedValues[language] = null;
                        }
                    }
                    else
                    {
                        // The action set here replaces whatever action an earlier property gave
                        // the shared entry for this language.
                        WSLocalizedString wsLocalizedString = null;
                        if (wslocalizedStringMap.TryGetValue(language, out wsLocalizedString))
                        {
                            this.UpdateWSLocalizedString(wsLocalizedString, nameNew, sourceName, WSActionEnum.CREATE);
                        }
                        else
                        {
                            wslocalizedStringMap[language] = this.CreateWSLocalizedStringForCreate(language, nameNew, sourceName);
                        }
                    }
                }
            }

            // all remaining stored values are no longer present and have to be deleted
            if ((storedValues != null) && (0 < storedValues.Count))
            {
                foreach (KeyValuePair<string, string> storedValue in storedValues)
                {
                    string language = storedValue.Key;
                    if (storedValue.Value != null)
                    {
                        WSLocalizedString wsLocalizedString = null;
                        if (wslocalizedStringMap.TryGetValue(language, out wsLocalizedString))
                        {
                            // A delete on a language that is already in the map reuses that entry.
                            // The property is added with a null value and the entry is sent as an
                            // UPDATE, so other properties of the same language are kept.
                            this.UpdateWSLocalizedString(wsLocalizedString, null, sourceName, WSActionEnum.UPDATE);
                        }
                        else
                        {
                            // A delete is sent as an UPDATE whose property carries a null value,
                            // not as a DELETE action.
                            wslocalizedStringMap[language] = this.CreateWSLocalizedStringForDelete(language, sourceName);
                        }
                    }
                }
            }
        }
        #endregion

        // If a customer uses nordaza.dms in their propriatary application,
        // the Model-Builder cannot commit such Types because they're already on
        // nordaza.dms in the data service and the Mb will try to create the already existing 
        // Types and does not modify it, like in the "alravia.." case!
        // CheckForDeletedTypes is enabled by default.
        // If used by a product, it must be disabled
        public class TypeIdentifierValidator : IdentifierValidator
        {
            /// <summary>
            /// Disallows the user to enter a type identifier which is already known to the data service.
            /// </summary>
            private bool checkForDeletedTypes = true;

            /// <summary>
            /// Initializes a new instance of the <see cref="TypeIdentifierValidator"/> class.
            /// </summary>
            public TypeIdentifierValidator()
            {
            }

            /// <summary>
            /// Called when the attribute value has be checked for uniqueness.
            /// </summary>
            /// <param name="modelItemAttribute">The model item attribute.</param>
            /// <param name="identifier">The identifier.</param>
            /// <param name="parentModelItem">The parent model item.</param>
            /// <returns>An empty string if the identifier is valid otherwise it contains
            ///     an error message which describes the error.</returns>
            public override string OnCheckUniqueness(IModelItemAttribute modelItemAttribute, string identifier, IModelItem parentModelItem)
            {
                // An empty string means the identifier is accepted. Identifiers outside a data
                // dictionary are never checked here.
                string errMsg = "";

                if (this.IsInDataDictionary(parentModelItem))
                {
                    ICustomizationModel cusModel = AlraVia.Customization.Model.WS.CustomizationModel.GetModel();
                    AbstractModelItem docType = cusModel.DataDictionary.GetTypeByIdentifier(identifier) as AbstractModelItem;
                    if (docType != null)
                    {
                        // original Type  - duplicate Check
                        if (CheckForDeletedTypes && !docType.Connected)
                        {
                            errMsg = DorraTecWS.GetString("IdentifierWithNamespaceValidator.RecreateDeletedEntity");
                        }
                        else if (modelItemAttribute.ParentItem.RuntimeId != docType.RuntimeId)
                        {
                            // duplicate type found
                            errMsg = DorraTecWS.FormatString("IdentifierValidator.Exists", identifier);
                        }
                    }
                }

                return errMsg;
            }

            /// <summary>
            /// This will check if deleted types will only be allowed to recreate.
            /// Enabled by default. Must be disabled if we have a product which has used nordaza.dms as namespace and he
            /// will recreate the name, because the Mb assumes that the identifier already exist in the data service
            /// and will ignore the new created properties!
            /// </summary>
            public bool CheckForDeletedTypes
            {
                get
                {
                    return this.checkForDeletedTypes;
                }

                set
                {
                    this.checkForDeletedTypes = value;
                }
            }

            /// <summary>
            /// Checks whether the given model item is part of the data dictionary.
            /// </summary>
            /// <param name="modelItem">have to be of type ModelItem</param>
            /// <returns>
            ///     <c>true</c>
            ///         if [is in data dictionary] [the specified model item]; otherwise, <c>false</c>.
            /// </returns>
            protected virtual bool IsInDataDictionary(IModelItem modelItem)
            {
                bool ret = false;

                // This walks up the parent chain and succeeds as soon as any ancestor, or the item
                // itself, is an IDataDictionary.
                for (IModelItem mi = modelItem; mi != null; mi = mi.ParentItem)
                {
                    if (mi is IDataDictionary)
                    {
                        ret = true;
                        break;
                    }
                }

                return ret;
            }

            /// <summary>
            /// Creates the unique identifier copy.
            /// </summary>
            /// <param name="identifier">The identifier.</param>
            /// <param name="model">The Model.</param>
            /// <returns>Non existing identifier</returns>
            public static string CreateUniqueIdentifierCopy(string identifier, ICustomizationModel model)
            {
                // The suffix starts at 1. For example, "x" becomes "x_1", or "x_2" if "x_1" is
                // taken. The loop runs until a free identifier is found and never returns the
                // unsuffixed identifier.
                string ret;
                int i = 1;
                while (true)
                {
                    ret = identifier + "_" + i.ToString();
                    if (model.DataDictionary.GetTypeByIdentifier(ret) == null)
                    {
                        // type does not exist, we can use it
                        break;
                    }
                    else
                    {
                        // Increment counter i because a type with this identifier
                        // already exists. 
                        i++;
                    }
                }

                return ret;
            }
        }
    }
}

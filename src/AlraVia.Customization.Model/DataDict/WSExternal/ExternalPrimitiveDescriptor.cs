/*
 * Describes one column of an external database table as a primitive property of an external record
 * type, kept as XML attributes plus a nested ExternalPrimitiveType. Descriptors are built from XML
 * nodes or from a schema row, where the factory maps the OLE DB column type to a model DataType,
 * clamps precision and scale, and fills the column name, mandatory flag and default value. The
 * identifier is held by the attached PropertyType, so that type must be set before an identifier
 * is assigned. Default values are stored as invariant text and converted to and from typed objects
 * by the PropertyType's DataType through ConvertToObject and ConvertToString.
 */
using System;
using System.Data;
using System.Xml;

using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.ADC;
using AlraVia.Customization.Model.WS;
using System.Data.OleDb;
using System.Globalization;
using System.Windows.Forms;
using System.Data.Common;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    /// <summary>
    /// Model item for one external column; its stored attributes are declared in OnInitAttributes
    /// and read back through the typed IPrimitiveDescriptor properties below.
    /// </summary>
    public class ExternalPrimitiveDescriptor : XmlModelItem, IPrimitiveDescriptor
    {
        /// <summary>
        /// The parameterless and node-only constructors bind to the
        /// "PrimitiveDescriptors/PrimitiveDescriptor" node path; the two-argument constructor lets
        /// a caller choose another path.
        /// </summary>
        public ExternalPrimitiveDescriptor()
            : base("PrimitiveDescriptors/PrimitiveDescriptor")
        {
        }


        public ExternalPrimitiveDescriptor(string nodeName, XmlNode node)
            : base(nodeName, node)
        {
        }


        public ExternalPrimitiveDescriptor(XmlNode node)
            : base("PrimitiveDescriptors/PrimitiveDescriptor", node)
        {
        }


        /// <summary>
        /// Builds an empty descriptor for one column, with a fresh ExternalPrimitiveType and a
        /// composite identifier. The type must be attached before the identifier is assigned,
        /// because the Identifier setter writes through to PropertyType and would fail while the
        /// type is null.
        /// </summary>
        public static ExternalPrimitiveDescriptor CreateExternalPrimitiveDescriptor(
            string entityTypeIdentifier, string schemaName, string tableName, string columnName)
        {
            ExternalPrimitiveDescriptor primitiveDescriptor = new ExternalPrimitiveDescriptor();
            ExternalPrimitiveType primitiveType = new ExternalPrimitiveType();
            primitiveDescriptor.PropertyType = primitiveType;
            primitiveDescriptor.Identifier = ExternalDataDictionariesUtil.CreatePropertyTypeIdentifier(
                entityTypeIdentifier, schemaName, tableName, columnName);
            primitiveDescriptor.State = ModelItemState.Default;

            return primitiveDescriptor;
        }


        /// <summary>
        /// Declares the persisted attributes and their XML source names. The initial values are the
        /// text forms the getters parse back: "False" for IsMandatory and enum member names for
        /// VersioningBehaviour and Accessibility, so a new descriptor reads cleanly before anything
        /// is set.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attribute;

            // DefaultValue is typed Object because its stored text is turned into a typed value by
            // DataType when read back.
            attribute = AddXmlAttribute(attributeCollection, "DefaultValue", "defaultvalue");
            attribute.Type = typeof(Object);
            attribute.Accessibility = Accessibility.Public;
            attribute.IsPersistent = true;
            attribute.InitialValue = null;

            attribute = AddXmlAttribute(attributeCollection, "IsMandatory", "mandatory");
            attribute.Accessibility = Accessibility.Public;
            attribute.IsPersistent = true;
            attribute.InitialValue = false.ToString();

            attribute = AddXmlAttribute(attributeCollection, "VersioningBehaviour", "versioningBehaviour");
            attribute.Accessibility = Accessibility.Public;
            attribute.IsPersistent = true;
            attribute.InitialValue = VersioningBehaviour.Always.ToString();

            attribute = AddXmlAttribute(attributeCollection, "Accessibility", "accessibility");
            attribute.Accessibility = Accessibility.Public;
            attribute.IsPersistent = true;
            attribute.InitialValue = Accessibility.Public.ToString();

            // Key/value pairs stored under RepositoryData/KeyValue; DatabaseColumnName keeps the
            // column name here under the key "column".
            this.AddGenericXmlModelItemCollection(
                attributeCollection, "RepositoryDataItems", "RepositoryData/KeyValue",
                typeof(ExternalRepositoryDataItem),
                "ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalRepositoryDataItem");

            // The primitive type is a nested model item rather than a text attribute; Identifier,
            // DisplayIdentifier and the default value conversions all go through it.
            attribute = this.AddXmlModelItemAttribute(attributeCollection, "PrimitiveType", "PrimitiveType",
                typeof(ExternalPrimitiveType), "ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalPrimitiveType");
            attribute.Accessibility = Accessibility.Public;
            attribute.IsPersistent = true;
            attribute.InitialValue = null;
        }

        /// <summary>
        /// Only the defaultvalue source is post-processed: the base read gives the stored text,
        /// which is parsed into a typed object by the DataType of PropertyType. A null stored value
        /// stays null. When a default is present, PropertyType must be an IPrimitiveType, because
        /// ConvertToObject dereferences the type it is given.
        /// </summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            Object attributeValue = null;

            switch (modelItemAttribute.SourceName)
            {
                case "defaultvalue":
                    attributeValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    if (attributeValue != null)
                    {
                        if (modelItemAttribute.SourceName == "defaultvalue")
                        {
                            attributeValue = ConvertToObject(attributeValue.ToString(), PropertyType as IPrimitiveType);
                        }
                    }
                    break;
                default:
                    attributeValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return attributeValue;
        }

        /// <summary>
        /// Parses stored or database text into a typed value by DataType: String and Memo stay
        /// text, Number becomes long, Date, Time and DateTime become DateTime, Boolean becomes bool
        /// and Currency becomes decimal. Null text, or a DataType with no case below, gives null. A
        /// failed parse is logged as a warning and also gives null instead of throwing, so callers
        /// cannot tell bad text from no value. primitiveType is dereferenced whenever value is
        /// non-null.
        /// </summary>
        public static Object ConvertToObject(string value, IPrimitiveType primitiveType)
        {
            Object primitiveValue = null;

            if (value != null)
            {
                // Convert into the object by its data type.
                switch (primitiveType.DataType)
                {
                    case DataType.String:
                    case DataType.Memo:
                        primitiveValue = value.ToString();
                        break;
                    // Integer parsing under invariant rules: "42" gives 42L, while "12.5", "1e3"
                    // or "1,000" fail, are logged and give null.
                    case DataType.Number:
                        try
                        {
                            // Longs are really 64 bit int, only other alternative
                            // int, always convert to long.
                            primitiveValue = System.Convert.ToInt64(value, NumberFormatInfo.InvariantInfo);
                        }
                        catch (Exception ex)
                        {
                            CafeLog.WriteMessage(LogType.WarningMessage, ex, "Failed to convert number string '" + value.ToString() + "' to number object.");
                            primitiveValue = null;
                        }
                        break;
                    // Parsing uses invariant rules, so the "yyyy/MM/dd HH:mm:ss" text that
                    // ConvertToString writes with localFormat false reads back; no DateTimeKind is
                    // assigned here.
                    case DataType.DateTime:
                        try
                        {
                            // No need to convert to UTC, already in UTC.
                            primitiveValue = System.Convert.ToDateTime(value, DateTimeFormatInfo.InvariantInfo);
                        }
                        catch (Exception ex)
                        {
                            CafeLog.WriteMessage(LogType.WarningMessage, ex, "Failed to convert datetime string '" + value.ToString() + "' to datetime object.");
                            primitiveValue = null;
                        }
                        break;
                    // A Date text in the stored "yyyy/MM/dd" form parses to a DateTime at
                    // midnight.
                    case DataType.Date:
                        try
                        {
                            primitiveValue = System.Convert.ToDateTime(value, DateTimeFormatInfo.InvariantInfo);
                        }
                        catch (Exception ex)
                        {
                            CafeLog.WriteMessage(LogType.WarningMessage, ex, "Failed to convert date string '" + value.ToString() + "' to date object.");
                            primitiveValue = null;
                        }
                        break;
                    // Time uses the same full DateTime parse, so a text such as "14:30:00" yields
                    // a DateTime on the current date with that time of day.
                    case DataType.Time:
                        try
                        {
                            primitiveValue = System.Convert.ToDateTime(value, DateTimeFormatInfo.InvariantInfo);
                        }
                        catch (Exception ex)
                        {
                            CafeLog.WriteMessage(LogType.WarningMessage, ex, "Failed to convert time string '" + value.ToString() + "' to time object.");
                            primitiveValue = null;
                        }
                        break;
                    // "true" or "false" in any letter case is accepted, but "1" or "yes" fail, are
                    // logged and give null.
                    case DataType.Boolean:
                        try
                        {
                            // Boolean.Parse() will only parse "True" or "False".
                            primitiveValue = System.Convert.ToBoolean(value);
                        }
                        catch (Exception ex)
                        {
                            CafeLog.WriteMessage(LogType.WarningMessage, ex, "Failed to convert boolean string '" + value.ToString() + "' to boolean object.");
                            primitiveValue = null;
                        }
                        break;
                    // Under invariant rules "." is the decimal separator and "," a group
                    // separator, so "1,234.50" gives 1234.50m.
                    case DataType.Currency:
                        try
                        {
                            primitiveValue = System.Convert.ToDecimal(value, NumberFormatInfo.InvariantInfo);
                        }
                        catch (Exception ex)
                        {
                            CafeLog.WriteMessage(LogType.WarningMessage, ex, "Failed to convert decimal string '" + value.ToString() + "' to decimal object.");
                            primitiveValue = null;
                        }
                        break;
                }
            }

            return primitiveValue;
        }


        /// <summary>
        /// Mirrors the read path: a non-null default value is written as invariant text through
        /// ConvertToString with localFormat false, while null and every other attribute go to the
        /// base unchanged. The value's runtime type must fit the DataType, because ConvertToString
        /// casts it, for example to DateTime for Date, Time and DateTime.
        /// </summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, Object value)
        {
            if (value != null)
            {
                if (modelItemAttribute.SourceName == "defaultvalue")
                {
                    IPrimitiveType primitiveType = this.PropertyType as IPrimitiveType;
                    value = ConvertToString(value, primitiveType, false);
                }
            }

            base.OnWriteAttributeValueToSource(modelItemAttribute, value);
        }

        /// <summary>
        /// Turns a typed value into text. localFormat true is for display in the current culture.
        /// false gives invariant text for storage, and local DateTime values are shifted to UTC first.
        /// Null gives null. The casts throw if the value's type does not match the DataType.
        /// </summary>
        public static string ConvertToString(object value, IPrimitiveType primitiveType, bool localFormat)
        {
            string valueString = null;

            if (value != null)
            {
                long int64Value;

                // Convert into a string by its data type.
                switch (primitiveType.DataType)
                {
                    case DataType.String:
                    case DataType.Memo:
                        valueString = value.ToString();
                        break;
                    // Convert.ToInt64 on a non-integral value rounds to the nearest whole number,
                    // so 12.7m is written as "13" and fractional digits are lost.
                    case DataType.Number:
                        // Longs are really 64 bit int, only other alternative
                        // int, always convert to long.
                        int64Value = System.Convert.ToInt64(value);
                        if (localFormat)
                        {
                            // Format according to the current culture.
                            valueString = int64Value.ToString();
                        }
                        else
                        {
                            // Format with invariant culture.
                            valueString = int64Value.ToString(NumberFormatInfo.InvariantInfo);
                        }
                        break;
                    // In these custom formats "/" and ":" stand for the culture's date and time
                    // separators, so local output may show other characters; only the invariant
                    // branch guarantees the literal "/" and ":" that ConvertToObject reads back.
                    case DataType.DateTime:
                        if (localFormat)
                        {
                            // Format according to the current culture.
                            DateTime dateTime = (DateTime)value;
                            valueString = dateTime.ToString("yyyy/MM/dd HH:mm:ss");
                        }
                        else
                        {
                            // Format with invariant culture in UTC time.
                            DateTime dateTime = ((DateTime)value).Kind == DateTimeKind.Local ? ((DateTime)value).ToUniversalTime() : (DateTime)value;
                            // Only values with Kind Local are shifted to UTC; Utc and Unspecified
                            // values are written as they are, and Date and Time below are never
                            // shifted.
                            valueString = dateTime.ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                        }
                        break;
                    case DataType.Date:
                        if (localFormat)
                        {
                            // Format according to the current culture.
                            DateTime dateTime = (DateTime)value;
                            valueString = dateTime.ToString("yyyy/MM/dd");
                        }
                        else
                        {
                            // Format with invariant culture.
                            DateTime dateTime = (DateTime)value;
                            valueString = dateTime.ToString("yyyy/MM/dd", DateTimeFormatInfo.InvariantInfo);
                        }
                        break;
                    case DataType.Time:
                        if (localFormat)
                        {
                            // Format according to the current culture.
                            DateTime dateTime = (DateTime)value;
                            valueString = dateTime.ToString("HH:mm:ss");
                        }
                        else
                        {
                            // Format with invariant culture.
                            valueString = ((DateTime)value).ToString("HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                        }
                        break;
                    // Gives "True" or "False" whatever localFormat is, which ConvertToObject
                    // parses back.
                    case DataType.Boolean:
                        valueString = value.ToString();
                        break;
                    case DataType.Currency:
                        // Local formatting uses the current culture's decimal separator, for
                        // example "1234,5" in a culture with a comma separator, which is why
                        // stored text goes through the invariant branch.
                        decimal decimalValue = System.Convert.ToDecimal(value);
                        if (localFormat)
                        {
                            // Format according to the current culture.
                            valueString = decimalValue.ToString();
                        }
                        else
                        {
                            // Format with invariant culture.
                            valueString = decimalValue.ToString(NumberFormatInfo.InvariantInfo);
                        }
                        break;
                }
            }

            return valueString;
        }

        /// <summary>
        /// Collects the items that depend on this column: index definitions of the owning entity
        /// type that index it, and relation types of any entity type in the same collection whose
        /// property mappings use it as source or target. The entity type is taken from two levels
        /// up, so the descriptor must sit in a collection owned by an IEntityType; otherwise the
        /// result is empty. Identifiers are compared by exact, case-sensitive string equality.
        /// </summary>
        public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
        {
            IModelItemCollection<IModelItem> referencingItems = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.Identifier, true);

            if (this.ParentItem != null)
            {
                IEntityType entityType = this.ParentItem.ParentItem as IEntityType;
                if (entityType != null)
                {
                    foreach (IIndexDefinition indexDefinition in entityType.IndexDefinitions)
                    {
                        IModelItemCollection indexPropertyDescriptors = (IModelItemCollection)indexDefinition.IndexPropertyDescriptors;
                        foreach (IIndexPropertyDescriptor indexPropertyDescriptor in indexPropertyDescriptors)
                        {
                            if (indexPropertyDescriptor.PrimitiveType != null && indexPropertyDescriptor.PrimitiveType.Identifier == this.Identifier)
                            {
                                referencingItems.Add(indexDefinition);
                                // Stops at the first match so each index definition is added at
                                // most once, even if it lists this column twice.
                                break;
                            }
                        }
                    }

                    // Every entity type in the owning collection is scanned, this one included,
                    // because a relation on another record type may map this column.
                    IModelItemCollection entityTypes = entityType.ParentItem as IModelItemCollection;
                    foreach (IEntityType entityTypeWithRelationship in entityTypes)
                    {
                        foreach (IRelationDescriptor relationDescriptor in entityTypeWithRelationship.RelationDescriptors)
                        {
                            IRelationType relationType = relationDescriptor.PropertyType as IRelationType;
                            IModelItemCollection propertyMappings = (IModelItemCollection)relationType.PropertyMappings;
                            foreach (IPropertyMapping propertyMapping in propertyMappings)
                            {
                                // TargetPropertyType may be null and is checked first;
                                // SourcePropertyType is read directly and so must be set on every
                                // mapping.
                                if (propertyMapping.SourcePropertyType.Identifier == this.Identifier ||
                                    (propertyMapping.TargetPropertyType != null && propertyMapping.TargetPropertyType.Identifier == this.Identifier))
                                {
                                    referencingItems.Add(relationType);
                                    // Stops at the first match so each relation descriptor adds
                                    // its relation type at most once.
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return referencingItems;
        }

        /// <summary>
        /// The identifier lives on the nested primitive type, not on this item: reading with no
        /// type gives "", and writing requires the type to be attached first.
        /// </summary>
        public override string Identifier
        {
            get
            {
                return this.PropertyType != null ? this.PropertyType.Identifier : "";
            }

            set
            {
                this.PropertyType.Identifier = value;
            }
        }

        /// <summary>
        /// Same delegation for display text, with "&lt;Unknown&gt;" when no type is attached;
        /// LogIdentity uses this getter.
        /// </summary>
        public override string DisplayIdentifier
        {
            get
            {
                return this.PropertyType != null ? this.PropertyType.DisplayIdentifier : "<Unknown>";
            }

            set
            {
                this.PropertyType.DisplayIdentifier = value;
            }
        }

        public override SourceType SourceType
        {
            get
            {
                return SourceType.Repository;
            }
        }

        #region IPrimitiveDescriptor Members

        /// <summary>
        /// The stored default is invariant text; the source read and write overrides above convert
        /// it by the PropertyType's DataType.
        /// </summary>
        public Object DefaultValue
        {
            get
            {
                return this.GetAttributeValue("DefaultValue");
            }

            set
            {
                this.SetAttributeValue("DefaultValue", value);
            }
        }

        /// <summary>
        /// Stored as "True" or "False" text. A missing value reads as false, because
        /// Convert.ToBoolean on a null string returns false; any other unparsable text raises a
        /// logged ModelException naming this descriptor through LogIdentity.
        /// </summary>
        public bool IsMandatory
        {
            get
            {
                bool isMandatory;
                string stringValue = this.GetAttributeValue("IsMandatory") as string;
                try
                {
                    isMandatory = System.Convert.ToBoolean(stringValue);
                }
                catch (Exception ex)
                {
                    String message = "IsMandatory property '" + stringValue + "' cannot be read in " + this.LogIdentity + ".";
                    throw new ModelException(message, ex, CafeExceptionOptions.Logged);
                }

                return isMandatory;
            }

            set
            {
                this.SetAttributeValue("IsMandatory", value.ToString());
            }
        }

        /// <summary>
        /// Stored as the enum member name and parsed case-sensitively, so "always" fails; a null or
        /// unknown name is wrapped in a logged ModelException.
        /// </summary>
        public VersioningBehaviour VersioningBehaviour
        {
            get
            {
                VersioningBehaviour versioningBehaviour;
                string stringValue = (string)this.GetAttributeValue("VersioningBehaviour");
                try
                {
                    versioningBehaviour = (VersioningBehaviour)Enum.Parse(typeof(VersioningBehaviour), stringValue);
                }
                catch (Exception ex)
                {
                    String message = "VersioningBehaviour property '" + stringValue + "' cannot be read in " + this.LogIdentity + ".";
                    throw new ModelException(message, ex, CafeExceptionOptions.Logged);
                }

                return versioningBehaviour;
            }

            set
            {
                this.SetAttributeValue("VersioningBehaviour", value.ToString());
            }
        }

        /// <summary>
        /// Same pattern as VersioningBehaviour; OnValidate relies on these ModelExceptions to
        /// detect bad stored values.
        /// </summary>
        public Accessibility Accessibility
        {
            get
            {
                Accessibility accessibility;
                string stringValue = this.GetAttributeValue("Accessibility") as string;
                try
                {
                    accessibility = (Accessibility)Enum.Parse(typeof(Accessibility), stringValue);
                }
                catch (Exception ex)
                {
                    String message = "Accessibility property '" + stringValue + "' cannot be read in " + this.LogIdentity + ".";
                    throw new ModelException(message, ex, CafeExceptionOptions.Logged);
                }

                return accessibility;
            }

            set
            {
                this.SetAttributeValue("Accessibility", value.ToString());
            }
        }

        /// <summary>
        /// The as-cast gives null when no type is stored or the stored item is not an
        /// IPropertyType, which Identifier, DisplayIdentifier and OnValidate treat as a missing
        /// type.
        /// </summary>
        public IPropertyType PropertyType
        {
            get
            {
                return this.GetAttributeValue("PrimitiveType") as IPropertyType;
            }

            set
            {
                this.SetAttributeValue("PrimitiveType", value);
            }
        }

        public IModelItemCollection<ExternalRepositoryDataItem> RepositoryDataItems
        {
            get
            {
                return this.GetAttributeValue("RepositoryDataItems") as IModelItemCollection<ExternalRepositoryDataItem>;
            }
        }

        /// <summary>
        /// The column name is the Value of the first repository item whose Key is "column", or ""
        /// when no such item exists.
        /// </summary>
        public string DatabaseColumnName
        {
            get
            {
                string databaseColumnName = "";

                IModelItemCollection<ExternalRepositoryDataItem> repositoryDataItems = this.RepositoryDataItems;
                foreach (ExternalRepositoryDataItem repositoryDataItem in repositoryDataItems)
                {
                    if (repositoryDataItem.Key == "column")
                    {
                        databaseColumnName = repositoryDataItem.Value;
                        break;
                    }
                }

                return databaseColumnName;
            }

            set
            {
                // Setting updates the first "column" item or appends a new one, so repeated sets
                // add at most one entry.
                IModelItemCollection<ExternalRepositoryDataItem> items = this.RepositoryDataItems;
                ExternalRepositoryDataItem item = null;
                foreach (ExternalRepositoryDataItem anItem in items)
                {
                    if (anItem.Key == "column")
                    {
                        item = anItem;
                        break;
                    }
                }

                if (item == null)
                {
                    item = new ExternalRepositoryDataItem();
                    item.Key = "column";
                    items.Add(item);
                }

                item.Value = value;
            }
        }

        public bool Inherited
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Runs its own check only when ReferencedItems validation is requested: a missing
        /// primitive type, or a stored value its getter cannot parse, gives a warning that points
        /// to the log for details. Base validation runs only when this check found nothing, so at
        /// most one error is returned.
        /// </summary>
        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError validateError = null;

            if ((validateModeToDo & ValidateMode.ReferencedItems) != 0)
            {
                // Check that the referenced primitive type exists.
                string exceptionMessage = "";
                if (this.PropertyType == null)
                {
                    exceptionMessage = "Primitive type is missing in " + this.LogIdentity + ".";
                    CafeLog.WriteMessage(LogType.ErrorMessage, exceptionMessage, false);
                    validateError = new ValidateError(ValidateErrorType.Warning, "", DorraTecWS.FormatString("ExternalPrimitiveDescriptor.ValidationError.PrimitiveTypeMissing", this.DisplayIdentifier));
                }
                else
                {
                    try
                    {
                        // These reads exist only to trigger the getters' parsing and their values
                        // are discarded. IsMandatory, VersioningBehaviour and Accessibility throw
                        // ModelException on bad text, which is caught below; other exception types
                        // are not caught here.
                        bool isMandatory = this.IsMandatory;
                        VersioningBehaviour versioningBehaviour = this.VersioningBehaviour;
                        Accessibility accessibility = this.Accessibility;
                        long precision = (this.PropertyType as IPrimitiveType).Precision;
                        long scale = (this.PropertyType as IPrimitiveType).Scale;
                        DataType dataType = (this.PropertyType as IPrimitiveType).DataType;
                        bool caseInsensitiveSearchable = (this.PropertyType as IPrimitiveType).IsCaseInsensitiveSearchable;
                        bool multivalued = (this.PropertyType as IPrimitiveType).IsMultivalue;
                        bool primaryKey = (this.PropertyType as IPrimitiveType).IsPrimaryKey;
                    }
                    catch (Cafe.Exceptions.ModelException ex)
                    {
                        exceptionMessage = ex.Message;
                    }

                    // Generate ValidationError if exception needs to be reported.
                    if (!string.IsNullOrEmpty(exceptionMessage))
                    {
                        validateError = new ValidateError(ValidateErrorType.Warning,
                            "",
                            DorraTecWS.FormatString("ExternalPrimitiveDescriptor.ValidationError.SeeLogFileForDetails", this.DisplayIdentifier));
                    }
                }
            }

            if (validateError == null)
            {
                validateError = base.OnValidate(validateModeDone, validateModeToDo);
            }

            return validateError;
        }
        
        /// <summary>
        /// Builds a descriptor from one row of a column schema table, using the OLE DB COLUMNS
        /// rowset column names. Returns null when the column has no name, so callers must skip null
        /// results. The size is the larger of NUMERIC_PRECISION and CHARACTER_MAXIMUM_LENGTH, with
        /// DBNull read as 0: 50 for a VARCHAR(50) column, 10 for NUMERIC(10,2).
        /// </summary>
        public static ExternalPrimitiveDescriptor CreateExternalPrimitiveDescriptor(
            string entityTypeIdentifier, string tableSchema, string tableName, DataRow row)
        {
            ExternalPrimitiveDescriptor primitiveDescriptor = null;

            String columnName = row["COLUMN_NAME"] as string;

            // Null constraint.
            if (columnName == null)
            {
                // Logged as a warning only; the method then returns null.
                CafeLog.WriteMessage(LogType.WarningMessage, "Ignoring database column in table '" + tableName + "' because name is null.");
            }
            else
            {
                // IS_NULLABLE is inverted into the mandatory flag and, unlike the size columns, is
                // not checked for DBNull, so it must hold a value.
                bool isMandatory = !Convert.ToBoolean(row["IS_NULLABLE"]);
                object numericPrecisionValue = row["NUMERIC_PRECISION"];
                long numericPrecision = numericPrecisionValue == DBNull.Value ? 0 : System.Convert.ToInt64(numericPrecisionValue);
                object charMaxLengthValue = row["CHARACTER_MAXIMUM_LENGTH"];
                long charMaxLength = charMaxLengthValue == DBNull.Value ? 0 : System.Convert.ToInt64(charMaxLengthValue);
                object numericScaleValue = row["NUMERIC_SCALE"];
                long numericScale = numericScaleValue == DBNull.Value ? 0 : System.Convert.ToInt64(numericScaleValue);

                long maxSize = numericPrecision < charMaxLength ? charMaxLength : numericPrecision;
                // Sizes above Int32.MaxValue are capped to it with a warning, so the stored
                // Precision never exceeds the int range.
                if (Int32.MaxValue < maxSize)
                {
                    CafeLog.WriteMessage(LogType.WarningMessage, 
                        "Maximum string length of database column '" +
                        columnName +
                        "' in table '" +
                        tableName +
                        "' truncated from " +
                        maxSize +
                        " to " +
                        Int32.MaxValue +
                        ".");
                    maxSize = Int32.MaxValue;
                }
                object dataTypeValue = row["DATA_TYPE"];
                // DATA_TYPE holds an OLE DB type code, cast straight to OleDbType, whose values
                // are those codes.
                OleDbType dataType = (OleDbType)System.Convert.ToInt32(dataTypeValue);
                DataType trimDataType = DataType.String;

                bool supportedDataType = true;
                object defaultValue = row["COLUMN_DEFAULT"];
            
                // DataTypeEnum.
                switch (dataType)
                {
                    // Maps the OLE DB type to a model DataType; binary, GUID, variant and any type
                    // without its own case fall back to String.
                    case OleDbType.DBDate: 
                    case OleDbType.Date: 
                        trimDataType = DataType.Date; 
                        break;
                    case OleDbType.Boolean: 
                        trimDataType = DataType.Boolean; 
                        break;
                    case OleDbType.DBTimeStamp: 
                    case OleDbType.Filetime: 
                        trimDataType = DataType.DateTime; 
                        break;
                    // Currency columns get precision 19 and scale 4 whatever the row says.
                    case OleDbType.Currency: 
                        trimDataType = DataType.Currency;
                        maxSize = 19;
                        numericScale = 4;
                        break;
                    // Floating-point columns become Currency, and a missing scale becomes 2, so a
                    // DOUBLE with precision 15 and no scale ends as Currency with precision 15 and
                    // scale 2.
                    case OleDbType.Single: 
                    case OleDbType.Double: 
                        if (0 == numericScale)
                        {
                            numericScale = 2;
                        }
                        trimDataType = DataType.Currency; 
                        break;
                    // Exact numerics split on scale: NUMERIC(10,0) becomes Number and
                    // NUMERIC(10,2) becomes Currency.
                    case OleDbType.Decimal: 
                    case OleDbType.Numeric: 
                    case OleDbType.VarNumeric: 
                        if (0 == numericScale)
                        {
                            trimDataType = DataType.Number;
                        }
                        else
                        {
                            trimDataType = DataType.Currency; 
                        }
                        break;
                    case OleDbType.SmallInt: 
                    case OleDbType.Integer: 
                    case OleDbType.TinyInt: 
                    case OleDbType.UnsignedTinyInt: 
                    case OleDbType.UnsignedSmallInt: 
                    case OleDbType.UnsignedInt: 
                    case OleDbType.BigInt: 
                    case OleDbType.UnsignedBigInt: 
                        trimDataType = DataType.Number; 
                        break;
                    // Character types longer than 1999 become Memo, for example a length of 4000;
                    // shorter ones become String.
                    case OleDbType.VarChar: 
                    case OleDbType.WChar: 
                    case OleDbType.Char: 
                    case OleDbType.BSTR: 
                    case OleDbType.VarWChar: 
                    case OleDbType.LongVarChar: 
                    case OleDbType.LongVarWChar: 
                        if (maxSize > 1999)
                        {
                            trimDataType = DataType.Memo; 
                        }
                        else
                        {
                            trimDataType = DataType.String; 
                        }
                        break;

                    case OleDbType.DBTime: trimDataType = DataType.Time; break;
                    case OleDbType.Empty: 
                    case OleDbType.IDispatch: 
                    case OleDbType.Error: 
                    case OleDbType.Variant: 
                    case OleDbType.IUnknown: 
                    case OleDbType.Guid: 
                    case OleDbType.Binary: 
                    case OleDbType.VarBinary: 
                    case OleDbType.LongVarBinary: 
                    case OleDbType.PropVariant: 
                        trimDataType = DataType.String; 
                        break;
                    default: trimDataType = DataType.String; break;
                }

                if (supportedDataType)
                {
                    CafeLog.WriteMessage(LogType.InformationMessage, 
                        "Data type of database column '" +
                        columnName +
                        "' in table '" +
                        tableName +
                        "' mapped from " +
                        dataType +
                        " to '" +
                        trimDataType.ToString() + 
                        "'.");

                    // The descriptor is created only here; size and scale are then clamped per
                    // mapped type before being stored on the primitive type.
                    primitiveDescriptor = CreateExternalPrimitiveDescriptor(entityTypeIdentifier, tableSchema, tableName, columnName);
                    ExternalPrimitiveType primitiveType = primitiveDescriptor.PropertyType as ExternalPrimitiveType;

                    // Adjust Precision and Scale to within the model constraints.
                    switch (trimDataType)
                    {
                        // String size is kept within 1..1999, so a 16-byte Binary column mapped to
                        // String keeps 16 and a zero length becomes 1.
                        case DataType.String:
                            if (maxSize < 1)
                            {
                                maxSize = 1;
                            }
                            else if (maxSize > 1999)
                            {
                                maxSize = 1999;
                            }
                            break;
                        case DataType.Memo:
                            if (maxSize < 1)
                            {
                                maxSize = 1;
                            }
                            else if (maxSize > Int32.MaxValue)
                            {
                                maxSize = Int32.MaxValue;
                            }
                            break;
                        // Currency keeps precision within 1..31 and scale within 1..precision-1,
                        // except that scale stays 1 when precision is 1. Example: precision 40
                        // with scale 35 becomes 31 and 30; precision 1 with scale 3 becomes 1 and
                        // 1.
                        case DataType.Currency:
                            if (maxSize < 1)
                            {
                                maxSize = 1;
                            }
                            else if (maxSize > 31)  // Same limit as for number data type.
                            {
                                maxSize = 31;
                            }
                            if (numericScale < 1)
                            {
                                numericScale = 1;
                            }
                            else if (numericScale > (maxSize - 1))
                            {
                                numericScale = maxSize - 1 < 1 ? 1 : maxSize - 1;
                            }
                            break;
                        // Number only guards against negative sizes; the size keeps the row's
                        // value up to the earlier Int32.MaxValue cap, and the scale is stored as
                        // given.
                        case DataType.Number:
                            if (maxSize < 0)
                            {
                                maxSize = 0;
                            }
                            break;
                        // Date, DateTime, Time and Boolean carry no size or scale, so both are
                        // stored as 0.
                        default:
                            maxSize = 0;
                            numericScale = 0;
                            break;
                    }

                    // Set values to primitive descriptor and primitive type.
                    primitiveDescriptor.IsMandatory = isMandatory;
                    primitiveDescriptor.DatabaseColumnName = columnName;
                    // Precision and Scale are written only after the clamping above.
                    primitiveType.Precision = maxSize;
                    primitiveType.Scale = numericScale;
                    primitiveType.DataType = trimDataType;
                    primitiveType.ShortDisplayName = columnName;
                    primitiveType.LongDisplayName = columnName;

                    // Convert default value into property type data type.
                    object convertedDefaultValue = null;
                    // The default is converted with primitiveType after its DataType was set
                    // above, so COLUMN_DEFAULT text is parsed as the mapped type. Text that does
                    // not parse, such as a quoted or parenthesised expression on a Number column,
                    // is logged and ends as a null default, while String and Memo defaults keep
                    // the text verbatim.
                    if (defaultValue != System.DBNull.Value)
                    {
                        convertedDefaultValue = ConvertToObject(defaultValue.ToString(), primitiveType);
                    }
                    primitiveDescriptor.DefaultValue = convertedDefaultValue;
                }
                else
                {
                    CafeLog.WriteMessage(LogType.WarningMessage, 
                        "Database column '" +
                        columnName +
                        "' in table '" +
                        tableName +
                        "' ignored because data type " +
                        dataType +
                        " is not supported.");
                }
            }

            return primitiveDescriptor;
        }

        /// <summary>
        /// Builds the descriptor's description for log and exception messages. Each lookup runs in
        /// its own try, so a failure while describing a broken item leaves "&lt;Unknown&gt;" in
        /// that slot rather than replacing the exception being reported.
        /// </summary>
        private string LogIdentity
        {
            get
            {
                String logIdentifier = "";

                string primitivePropertyTypeIdentifier = "<Unknown>";
                string entityType = "<Unknown>";
                string dictionaryName = "<Unknown>";
                try
                {
                    primitivePropertyTypeIdentifier = this.DisplayIdentifier;
                }
                catch (Exception)
                {
                }

                try
                {
                    IEntityType parentEntityType = GetParentItemOfType(this, typeof(IEntityType)) as IEntityType;
                    if (parentEntityType != null)
                    {
                        entityType = parentEntityType.DisplayIdentifier;
                        dictionaryName = ((IType)parentEntityType).SourceText;
                    }
                }
                catch (Exception)
                {
                }

                logIdentifier = "external property type '" + primitivePropertyTypeIdentifier + "' of external record type '" + entityType + "' in external data dictionary '" + dictionaryName + "'";
                return logIdentifier;
            }
        }

        #endregion
    }

}

/*
 * Describes a primitive-typed property of an entity type and maps its own four settings (default
 * value, mandatory flag, versioning behaviour and accessibility) to and from web-service
 * properties. Construction sets PropertyType in one of two ways: it looks the type up in the data
 * dictionary by identifier, or it takes a given primitive type. OnInitAttributes registers the
 * attributes. The read and write overrides convert between model values and the server form: enums
 * are stored as integer text, and default values go through WSConvert using the primitive type.
 * Nested validators check decimal default values against scale and precision, and they allow some
 * settings only for system types. GetReferencingItems adds to the base search the relation types
 * and index definitions that use this descriptor.
 */
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;
using System;

namespace AlraVia.Customization.Model.DataDict.WS
{
    public class PrimitiveDescriptor : PropertyDescriptor, IPrimitiveDescriptor
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// Required by the server
        /// </summary>
        public PrimitiveDescriptor()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="wsPrimitiveDescriptor"></param>
        public PrimitiveDescriptor(WSPrimitiveDescriptor wsPrimitiveDescriptor)
            : base(wsPrimitiveDescriptor)
        {
            // The base constructor has already taken the identifier from the web-service object,
            // and it is looked up here. An unknown identifier produces an error type of kind
            // Undefined rather than leaving the lookup result null.
            IPrimitiveType primitiveType = DataDict.GetPrimitiveTypeByIdentifier(Identifier);
            if (primitiveType == null)
            {
                primitiveType = Model.DataDictionary.CreateErrorType(Identifier, typeof(IPrimitiveType), ErrorItemErrorType.Undefined) as IPrimitiveType;
            }
            PropertyType = primitiveType;
        }

        public PrimitiveDescriptor(IPrimitiveType primitiveType)
            : base(primitiveType)
        {
            // The assignments run with StateLocked switched on, and the earlier value is restored
            // afterwards, so the caller's lock state is unchanged. The base constructor has
            // already assigned PropertyType once.
            bool state = StateLocked;
            StateLocked = true;
            PropertyType = primitiveType;
            // The identifier is copied from the primitive type, so the descriptor and its type
            // share one identifier.
            Identifier = primitiveType.Identifier;
            StateLocked = state;
        }

        #endregion

        /// <summary>
        /// The runtime type of this object depends on the primitive type's data type, because
        /// OnReadAttributeValueFromSource converts the server value with that data type.
        /// </summary>
        public object DefaultValue
        {
            get
            {
                return GetAttributeValue("DefaultValue");
            }
            set
            {
                SetAttributeValue("DefaultValue", value);
            }
        }

        /// <summary>
        /// The unboxing cast expects a bool. The attribute starts as false.
        /// </summary>
        public bool IsMandatory
        {
            get
            {
                return (bool)GetAttributeValue("IsMandatory");
            }
            set
            {
                SetAttributeValue("IsMandatory", value);
            }
        }

        /// <summary>
        /// The server returns a raw number, and OnReadAttributeValueFromSource converts it to this
        /// enum before the cast sees it.
        /// </summary>
        public VersioningBehaviour VersioningBehaviour
        {
            get
            {
                return (VersioningBehaviour)GetAttributeValue("VersioningBehaviour");
            }
            set
            {
                SetAttributeValue("VersioningBehaviour", value);
            }
        }

        public Accessibility Accessibility
        {
            get
            {
                return (Accessibility)GetAttributeValue("Accessibility");
            }
            set
            {
                SetAttributeValue("Accessibility", value);
            }
        }

        #region IDorraTecObject Member

        /// <summary>
        /// This is the entity type string under which the server knows this kind of item.
        /// </summary>
        public override string EntityTypeIdentifier
        {
            get { return "ixos.dms:PrimitiveDescriptor"; }
        }

        #endregion

        /// <summary>
        /// The display name of the item kind is looked up by resource key.
        /// </summary>
        public override string TypeText
        {
            get
            {
                return DorraTec.GetString("DisplayType.PrimitiveDescriptor");
            }
        }

        /// <summary>
        /// Registers the four descriptor-specific attributes after the base ones, each mapped to
        /// its server source name. All four have write-through disabled. IsMandatory has no
        /// validator and has validation switched off.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attribute;

            attribute = AddAttribute(attributeCollection, "DefaultValue", "ixos.dms:DefaultValue");
            // There is no default value until one is read or set. A null value skips every check
            // in DefaultValueValidator.
            attribute.InitialValue = null;
            attribute.Validator = new DefaultValueValidator();
            attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "IsMandatory", "ixos.dms:Mandatory");
            attribute.InitialValue = false;
            attribute.EnableValidation = false;
            attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "VersioningBehaviour", "ixos.dms:VersioningBehaviour");
            // New descriptors start with Private versioning and Mutable accessibility. Both values
            // pass the validators for any primitive type, because neither is Inherited, Hidden or
            // Constant.
            attribute.InitialValue = VersioningBehaviour.Private;
            attribute.Validator = new VersioningBehaviourValidator();
            attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "Accessibility", "ixos.dms:Accessibility");
            attribute.InitialValue = Accessibility.Mutable;
            attribute.Validator = new AccessibilityValidator();
            attribute.EnableWriteThrough = false;
        }

        /// <summary>
        /// Converts raw server values into model values for the attributes registered here and
        /// passes every other attribute to PropertyDescriptor's reader.
        /// </summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object result = null;
            switch (modelItemAttribute.SourceName)
            {
                case "ixos.dms:DefaultValue":
                    // The server value is read only while the attribute is unmodified. A modified
                    // default value yields null here. The raw simple property is converted using
                    // the data type of the resolved primitive type.
                    if (!modelItemAttribute.Modified)
                    {
                        WSProperty wsProperty = null;
                        // A descriptor that has no default-value property on the server reads as
                        // null.
                        if (WSProperties.TryGetValue(modelItemAttribute.SourceName, out wsProperty))
                        {
                            result = WSConvert.ToModelValue(wsProperty as AlraVia.WSService.WSSimpleProperty, PrimitiveType.DataType);
                        }
                    }
                    break;
                case "ixos.dms:VersioningBehaviour":
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    if (result != null)
                    {
                        // The base read returns the stored number, and Enum.ToObject turns it into
                        // the enum member with that value, for example 1 into the member whose
                        // value is 1. A null result passes through unchanged.
                        result = Enum.ToObject(typeof(VersioningBehaviour), result);
                    }
                    break;
                case "ixos.dms:Accessibility":
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    if (result != null)
                    {
                        // Keep the types in sync
                        result = Enum.ToObject(typeof(AlraVia.Cafe.Model.Accessibility), result);
                    }
                    break;
                default:
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Enum settings are written as the decimal text of their integer value, so a member with
        /// value 2 becomes "2". This is the numeric form that OnReadAttributeValueFromSource reads
        /// back. The default value goes straight into a web-service property.
        /// </summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            switch (modelItemAttribute.SourceName)
            {
                case "ixos.dms:VersioningBehaviour":
                    {
                        VersioningBehaviour enumValue = (VersioningBehaviour)value;
                        value = ((int)enumValue).ToString();
                        base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                    }
                    break;
                case "ixos.dms:Accessibility":
                    {
                        Accessibility enumValue = (Accessibility)value;
                        value = ((int)enumValue).ToString();
                        base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                    }
                    break;
                case "ixos.dms:DefaultValue":
                    DataType dataType = PrimitiveType.DataType;
                    // Fetches or creates the web-service property marked as modified and stores in
                    // it the value converted for the primitive type. This branch does not call the
                    // base writer.
                    WSSimpleProperty wSSimpleProperty = GetCreateWSPropertyModified(modelItemAttribute.SourceName, false) as WSSimpleProperty;
                    wSSimpleProperty.value = WSConvert.ToWSValue(value, PrimitiveType);
                    break;
                default:
                    base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                    break;
            }
        }

        public override ValidateError ValidateAttribute(string name, object value, bool isMandatory, ValidateHint validateHint)
        {
            return base.ValidateAttribute(name, value, isMandatory, validateHint);
        }

        /// <summary>
        /// Checks a non-null default value of a Decimal primitive type against the type's scale and
        /// precision. Null values, other data types and a missing primitive type all pass without
        /// an error.
        /// </summary>
        public class DefaultValueValidator : IModelItemAttributeValidator
        {
            public ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
            {
                ValidateError validateError = null;
                if (value != null)
                {
                    PrimitiveDescriptor primitiveDescriptor = modelItemAttribute.ParentItem as PrimitiveDescriptor;
                    IPrimitiveType primitiveType = primitiveDescriptor.PropertyType as IPrimitiveType;
                    if (primitiveType != null)
                    {
                        if (primitiveType.DataType == DataType.Decimal)
                        {
                            decimal value1 = (decimal)value;
                            // Scale check: with Scale 2, the value 12.345 rounds to a different
                            // number and is rejected. The value 12.34 equals its rounded form and
                            // passes.
                            if (value1 != Math.Round(value1, (int)primitiveType.Scale))
                            {
                                validateError = new ValidateError(ValidateErrorType.Invalid, "DefaultValue", DorraTecWS.FormatString("PrimitiveDescriptor.DefaultValueValidator.Scale", primitiveType.Scale));
                            }
                            if (validateError == null)
                            {
                                // The precision check counts the digits in the server text after
                                // removing the decimal point and the minus sign. If the text is
                                // "-123.45", five digits remain, so a Precision of 4 rejects it.
                                // The message reports Precision minus Scale, for example 3 for
                                // precision 5 and scale 2.
                                string valueText = WSConvert.ToWSValue(value, primitiveType);
                                valueText = valueText.Replace(".", "");
                                valueText = valueText.Replace("-", "");
                                if (primitiveType.Precision < valueText.Length)
                                {
                                    validateError = new ValidateError(ValidateErrorType.Invalid, "DefaultValue", DorraTecWS.FormatString("PrimitiveDescriptor.DefaultValueValidator.Precision", primitiveType.Precision-primitiveType.Scale));
                                }
                            }
                        }
                    }
                }
                return validateError;
            }
        }

        /// <summary>
        /// Hidden and Constant accessibility are accepted only when the descriptor's primitive type
        /// is a system type, and every other value passes. Enum.ToObject accepts both an enum
        /// member and its underlying number.
        /// </summary>
        public class AccessibilityValidator : IModelItemAttributeValidator
        {
            public ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
            {
                ValidateError validateError = null;
                PrimitiveDescriptor primitiveDescriptor = modelItemAttribute.ParentItem as PrimitiveDescriptor;
                Accessibility accessibility = (Accessibility)Enum.ToObject(typeof(Accessibility), value);
                if (accessibility == Accessibility.Hidden || accessibility == Accessibility.Constant)
                {
                    if (!primitiveDescriptor.PrimitiveType.IsSystemType)
                    {
                        validateError = new ValidateError(ValidateErrorType.Invalid, "Accessibility", DorraTecWS.GetString("PrimitiveDescriptor.ValidationError.ValueForSystemTypesOnly"));
                    }
                }
                return validateError;
            }
        }

        /// <summary>
        /// Inherited versioning is accepted only when the primitive type is a system type. Private
        /// and any other value pass for every type.
        /// </summary>
        public class VersioningBehaviourValidator : IModelItemAttributeValidator
        {
            public ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
            {
                ValidateError validateError = null;
                PrimitiveDescriptor primitiveDescriptor = modelItemAttribute.ParentItem as PrimitiveDescriptor;
                VersioningBehaviour versioningBehaviour = (VersioningBehaviour)Enum.ToObject(typeof(VersioningBehaviour), value);
                if (VersioningBehaviour.Inherited == versioningBehaviour)
                {
                    if (!primitiveDescriptor.PrimitiveType.IsSystemType)
                    {
                        validateError = new ValidateError(ValidateErrorType.Invalid, "VersioningBehaviour", DorraTecWS.GetString("PrimitiveDescriptor.ValidationError.ValueForSystemTypesOnly"));
                    }
                }
                return validateError;
            }
        }

        #region Public properties

        /// <summary>
        /// Formats the default value for display and gives an empty string when there is none.
        /// Timestamp defaults are held as TimeSpan. Date defaults are held as ModelDate and shown
        /// as a short date in the current culture. All other types use ToString.
        /// </summary>
        public string DefaultValueAsText
        {
            get
            {
                string result = "";
                if (DefaultValue != null)
                {
                    switch (PrimitiveType.DataType)
                    {
                        case DataType.Timestamp:
                            TimeSpan timeSpan = (TimeSpan)DefaultValue;
                            result = timeSpan.ToString();
                            break;
                        case DataType.Date:
                            ModelDate modelDate = DefaultValue as ModelDate;
                            result = modelDate.DateTime.ToShortDateString();
                            break;
                        default:
                            result = DefaultValue.ToString();
                            break;
                    }
                }
                return result;
            }
        }
        #endregion

        #region Public helper methods

        /// <summary>
        /// This is null when the property type is unset or is not an IPrimitiveType.
        /// </summary>
        public IPrimitiveType PrimitiveType
        {
            get
            {
                return PropertyType as IPrimitiveType;
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Typed view of the underlying web-service object; it is null if that object is of another
        /// type.
        /// </summary>
        private WSPrimitiveDescriptor WSPrimitiveDescriptor
        {
            get
            {
                return WSObject as WSPrimitiveDescriptor;
            }
        }

        #endregion

        /// <summary>
        /// Starts from the base result, which holds the docu-link folders found by
        /// PropertyDescriptor. It then adds relation types and index definitions of the owning
        /// entity type, which is this item's grandparent.
        /// </summary>
        public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
        {
            if (!ignoreProjectDependencies)
            {
                this.Model.LoadOpenProjects();
            }
            IEntityType entityType = this.ParentItem.ParentItem as IEntityType;
            IModelItemCollection returnItems = base.GetReferencingItems(ignoreProjectDependencies);

            // Adds relation types declared on the owning entity type whose property mappings use
            // this descriptor as their source. Each relation type is added once, checked by
            // identifier.
            foreach (IRelationDescriptor relationDescriptor in entityType.RelationDescriptors)
            {
                IRelationType relationType = relationDescriptor.PropertyType as IRelationType;
                foreach (IPropertyMapping propertyMapping in relationType.PropertyMappings)
                {
                    if (propertyMapping.SourcePropertyType.Identifier == this.Identifier)
                    {
                        if (returnItems.GetItemByIdentifier(relationType.Identifier) == null)
                        {
                            returnItems.Add(relationType);
                        }
                    }
                }
            }

            // Adds relation types anywhere in the dictionary that target the owning entity type
            // and map onto this descriptor as their target. Relations whose source is that same
            // entity type are left out here.
            foreach (IRelationType relationType in Model.DataDictionary.RelationTypes)
            {
                if (relationType.SourceEntityType.Identifier != entityType.Identifier)
                {
                    if (relationType.TargetEntityType.Identifier == entityType.Identifier)
                    {
                        foreach (IPropertyMapping propertyMapping in relationType.PropertyMappings)
                        {

                            if (propertyMapping.TargetPropertyType.Identifier == this.Identifier)
                            {
                                if (returnItems.GetItemByIdentifier(relationType.Identifier) == null)
                                {
                                    returnItems.Add(relationType);
                                }
                            }
                        }
                    }
                }
            }
            // Adds index definitions that list this descriptor among their index properties. These
            // are added without the identifier check used for relation types.
            foreach (IIndexDefinition indexDefinition in entityType.IndexDefinitions)
            {
                if (indexDefinition.IndexPropertyDescriptors.GetItemByIdentifier(this.Identifier) != null)
                {
                    returnItems.Add(indexDefinition);
                }
            }
            return returnItems;
        }

        /// <summary>
        /// Builds an empty web-service primitive descriptor that carries only the given actions.
        /// </summary>
        public override AlraVia.WSService.WSPropertySet CreateSourceObject(WSAction[] wsActions)
        {
            WSPrimitiveDescriptor wsPrimitiveDescriptor = new WSPrimitiveDescriptor();
            wsPrimitiveDescriptor.wsActions = wsActions;
            return wsPrimitiveDescriptor;
        }
    }
}

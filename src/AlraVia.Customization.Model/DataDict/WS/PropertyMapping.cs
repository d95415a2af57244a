/*
 * Models one pairing of a source primitive property type with a target primitive property type
 * inside a relation type, backed by a WSPropertyMapping. OnInitAttributes declares the attributes,
 * the accessors go through GetAttributeValue and SetAttributeValue, and the two source hooks
 * translate between those attributes and the WS object's simple properties. Property types travel
 * as identifier strings that are resolved through DataDict on read, and the case-insensitivity
 * flag is converted to and from a WS boolean. RelationType builds these objects when it loads its
 * mappings and passes itself as the owner.
 */
using System;

using AlraVia.WSService;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// Each instance is owned by the relation type given to its constructor; RelationType treats
    /// two mappings as equal when their source and target property types have the same identifiers,
    /// not by this item's own Identifier.
    /// </summary>
    public class PropertyMapping : Model.WS.WSAbstractModelItem, IPropertyMapping
    {
        #region Constructors.

        /// <summary>
        /// The default constructor for Property Mapping.
        /// </summary>
        public PropertyMapping()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PropertyMapping based on a WSPropertyMapping.
        /// </summary>
        /// <param name="wsPropertyMapping">The WS property mapping to use as the basis.</param>
        /// <param name="relationType">The relation type this mapping belongs to.</param>
        public PropertyMapping(WSPropertyMapping wsPropertyMapping, IRelationType relationType)
            : base(wsPropertyMapping)
        {
            // The identifier comes from RuntimeId, and the Identifier attribute is declared
            // non-persistent and is not handled by the write hook, so it names the mapping only in
            // memory.
            Identifier = RuntimeId;
            // Links the mapping to its owning relation; this attribute is not persistent, so the
            // link is set again each time a mapping is constructed.
            RelationType = relationType;
        }

        /// <summary>
        /// Initializes a new instance of the PropertyMapping.
        /// </summary>
        /// <param name="relationType">The relation type this mapping belongs to.</param>
        public PropertyMapping(IRelationType relationType)
            : base()
        {
            // Used by RelationType.CreatePropertyMapping for a mapping that has no WS object yet;
            // like the loading constructor it takes its identifier from RuntimeId.
            Identifier = RuntimeId;
            RelationType = relationType;
        }

        #endregion

        #region IPropertyMapping Members.

        public IRelationType RelationType
        {
            get { return GetAttributeValue("RelationType") as IRelationType; }
            set { SetAttributeValue("RelationType", value); }
        }

        public IPrimitiveType SourcePropertyType
        {
            get { return GetAttributeValue("SourcePropertyType") as IPrimitiveType; }
            set { SetAttributeValue("SourcePropertyType", value); }
        }

        public IPrimitiveType TargetPropertyType
        {
            get { return GetAttributeValue("TargetPropertyType") as IPrimitiveType; }
            set { SetAttributeValue("TargetPropertyType", value); }
        }

        public bool IsCaseInsensitiveSearchable
        {
            // Convert.ToBoolean turns a null attribute value into false instead of throwing, so an
            // unset flag reads as false.
            get { return Convert.ToBoolean(GetAttributeValue("IsCaseInsensitiveSearchable")); }
            set { SetAttributeValue("IsCaseInsensitiveSearchable", value); }
        }

        #endregion

        #region Object Overrides.

        public override string EntityTypeIdentifier
        {
            get { return "ixos.dms:PropertyMapping"; }
        }

        /// <summary>
        /// Base attributes are added first. Only the two property types and the case-insensitivity
        /// flag are persistent; Identifier and RelationType exist only in memory.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attribute;

            attribute = AddAttribute(attributeCollection, "Identifier");
            attribute.InitialValue = string.Empty;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.GetSet;
            attribute.EnableWriteThrough = false;

            attribute = AddModelItemAttribute(attributeCollection, "RelationType", typeof(IRelationType), true);
            attribute.InitialValue = null;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.Get;
            attribute.EnableWriteThrough = false;

            // Both property types are persistent model-item references; on read they are rebuilt
            // from identifier strings by OnReadAttributeValueFromSource.
            attribute = AddModelItemAttribute(attributeCollection, "SourcePropertyType", typeof(IPrimitiveType), true);
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.Accessibility = Accessibility.Initialize;
            attribute.EnableWriteThrough = false;

            attribute = AddModelItemAttribute(attributeCollection, "TargetPropertyType", typeof(IPrimitiveType), true);
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.Accessibility = Accessibility.Initialize;
            attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "IsCaseInsensitiveSearchable", "ixos.dms:CaseInsensitiveSearchable");
            // Defaults to false; in RelationType.CalculateIsUnivalent a mapping that is not
            // case-insensitive searchable matches an index field whatever that field's own case
            // setting is.
            attribute.InitialValue = false;
            attribute.IsPersistent = true;
            attribute.EnableWriteThrough = false;
        }

        /// <summary>
        /// The stored value of each property type is an identifier string that is looked up in
        /// DataDict; the as-cast yields null when the identifier names a type that is not an
        /// IPrimitiveType. Every other attribute, the case-insensitivity flag included, is read by
        /// the base implementation.
        /// </summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object result = null;

            switch (modelItemAttribute.SourceName)
            {
                case "SourcePropertyType":
                    {
                        // The switch is keyed on the attribute's source name, while the WS
                        // property is fetched under its prefixed name.
                        WSSimpleProperty wsSimpleProperty = WSProperties["ixos.dms:SourcePropertyType"] as WSSimpleProperty;
                        string sourcePropertyType = wsSimpleProperty.value;
                        IPrimitiveType primitiveType = DataDict.GetTypeByIdentifier(sourcePropertyType) as IPrimitiveType;
                        result = primitiveType;
                        break;
                    }

                case "TargetPropertyType":
                    {
                        WSSimpleProperty wsSimpleProperty = WSProperties["ixos.dms:TargetPropertyType"] as WSSimpleProperty;
                        string targetPropertyType = wsSimpleProperty.value;
                        IPrimitiveType primitiveType = DataDict.GetTypeByIdentifier(targetPropertyType) as IPrimitiveType;
                        result = primitiveType;
                        break;
                    }

                default:
                    {
                        result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Writes the two property types back as their identifier strings and the
        /// case-insensitivity flag as a WS boolean, each into a WS property obtained through
        /// GetCreateWSPropertyModified. Attributes matching none of the three source names, such as
        /// Identifier and RelationType, are not written, and the base hook is not called.
        /// </summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            if (modelItemAttribute.SourceName == "SourcePropertyType")
            {
                PropertyType propertyType = value as PropertyType;
                WSSimpleProperty wsSimpleProperty = GetCreateWSPropertyModified("ixos.dms:SourcePropertyType", false) as WSSimpleProperty;
                wsSimpleProperty.value = propertyType.Identifier;
            }

            else if (modelItemAttribute.SourceName == "TargetPropertyType")
            {
                PropertyType propertyType = value as PropertyType;
                WSSimpleProperty wsSimpleProperty = GetCreateWSPropertyModified("ixos.dms:TargetPropertyType", false) as WSSimpleProperty;
                wsSimpleProperty.value = propertyType.Identifier;
            }

            else if (modelItemAttribute.SourceName == "ixos.dms:CaseInsensitiveSearchable")
            {
                WSSimpleProperty wsSimpleProperty = GetCreateWSPropertyModified("ixos.dms:CaseInsensitiveSearchable", false) as WSSimpleProperty;
                wsSimpleProperty.value = WSConvert.ToWSValue(value, DataType.Boolean);
            }
        }

        /// <summary>
        /// Builds a WSPropertyMapping that carries only the given actions; no property values are
        /// set here.
        /// </summary>
        public override WSPropertySet CreateSourceObject(WSAction[] wsActions)
        {
            WSPropertyMapping wsPropertyMapping = new WSPropertyMapping();
            wsPropertyMapping.wsActions = wsActions;
            return wsPropertyMapping;
        }

        #endregion

        #region Class Specific Methods.

        /// <summary>
        /// Gets the source object as a WSPropertyMapping.
        /// </summary>
        private WSPropertyMapping WSPropertyMapping
        {
            get
            {
                return WSObject as WSPropertyMapping;
            }
        }

        #endregion
    }
}

using System;
using System.Linq;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// A property mapping of a relation type between entity types of different data dictionaries.
    /// </summary>
    public class CrossDataDictionaryPropertyMapping : AbstractModelItem, IPropertyMapping
    {
        /// <summary>
        /// Creates a new instance of the <see cref="CrossDataDictionaryPropertyMapping"/> class.
        /// </summary>
        public CrossDataDictionaryPropertyMapping()
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="CrossDataDictionaryPropertyMapping"/> class.
        /// </summary>
        /// <param name="relationType">The relation type that defines the source and target entity type.</param>
        public CrossDataDictionaryPropertyMapping(IRelationType relationType)
        {
            // The runtime id serves as the identifier; that attribute is not persistent, so a
            // fresh id is assigned on each load.
            SetAttributeValue("Identifier", this.RuntimeId);
            SetAttributeValue("RelationType", relationType);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="CrossDataDictionaryPropertyMapping"/> class.
        /// </summary>
        /// <param name="propertyMappingInternal">An explicit property mapping.</param>
        /// <param name="relationType">The relation type that defines the source and target entity type.</param>
        public CrossDataDictionaryPropertyMapping(IPropertyMappingInternal propertyMappingInternal, IRelationType relationType) : base(propertyMappingInternal)
        {
            SetAttributeValue("Identifier", this.RuntimeId);
            SetAttributeValue("RelationType", relationType);

            // An item built around an existing mapping starts out connected, so Connect will not
            // create a second underlying mapping for it.
            State = ModelItemState.Connected;
        }

        /// <summary>
        /// Gets or sets the relation type of the mapping.
        /// </summary>
        public IRelationType RelationType
        {
            get { return GetAttributeValue("RelationType") as IRelationType; }
            set { SetAttributeValue("RelationType", value); }
        }
        
        /// <summary>
        /// Gets source property that is mapped to the relatoin type property.
        /// </summary>
        public IPrimitiveType SourcePropertyType
        {
            get { return GetAttributeValue("SourcePropertyType") as IPrimitiveType; }
            set { SetAttributeValue("SourcePropertyType", value); }
        }
        
        /// <summary>
        /// Gets target property that is mapped to the relatoin type property.
        /// </summary>
        public IPrimitiveType TargetPropertyType
        {
            get { return GetAttributeValue("TargetPropertyType") as IPrimitiveType; }
            set { SetAttributeValue("TargetPropertyType", value); }
        }

        /// <summary>
        /// Indicates whether the mapped <see cref="TargetPropertyType"/> should be marked as case insensitive.
        /// </summary>
        public bool IsCaseInsensitiveSearchable
        {
            get { return System.Convert.ToBoolean(GetAttributeValue("IsCaseInsensitiveSearchable")); }
            set { SetAttributeValue("IsCaseInsensitiveSearchable", value); }
        }

        /// <summary>
        /// Initializes the <see cref="CrossDataDictionaryPropertyMapping"/>'s attributes.
        /// </summary>
        /// <param name="attributeCollection">A collection of attributes.</param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attribute = AddAttribute(attributeCollection, "Identifier");
            attribute.InitialValue = string.Empty;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.ReadWrite;

            // The relation type is not persisted; it is supplied by the constructor or by the
            // owner on each load.
            attribute = AddModelItemAttribute(attributeCollection, "RelationType", typeof(IRelationType), true);
            attribute.InitialValue = null;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.Write;

            attribute = AddModelItemAttribute(attributeCollection, "SourcePropertyType", typeof(IPrimitiveType), true);
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.Accessibility = Accessibility.Write;

            attribute = AddModelItemAttribute(attributeCollection, "TargetPropertyType", typeof(IPrimitiveType), true);
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.Accessibility = Accessibility.Write;

            attribute = AddAttribute(attributeCollection, "IsCaseInsensitiveSearchable");
            // The flag is optional and defaults to false, so mappings saved without it read as
            // case-sensitive.
            attribute.InitialValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.ReadWrite;
        }

        /// <summary>
        /// Reads the attributes of the attribute's target object (= source object) if a value for the specified target object's attribute doesn't yet exist.
        /// The value will be cached in the attribute until the target object is changed explicitly.
        /// </summary>
        /// <param name="modelItemAttribute">The model item attribute.</param>
        /// <param name="modelItemCollection">The model item collection the source object may reside in.</param>
        /// <param name="readAttributeValueMode">Specifies whether the error handling mode is lazy or strict.</param>
        /// <returns>The attribute's value.</returns>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object val = null;
            switch (modelItemAttribute.SourceName)
            {
                case "SourcePropertyType":
                    // The stored primitive type is resolved against the relation's source entity
                    // type, so the result is the descriptor's property type rather than the raw
                    // stored one. If the entity type no longer has a descriptor with that
                    // identifier, the attribute reads as null.
                    IPrimitiveType primitiveType = PropertyMappingInternal.SourcePropertyType;
                    IModelItemCollection primitiveDescriptors = RelationType.SourceEntityType.PrimitiveDescriptors;
                    IPrimitiveDescriptor primitiveDescriptor = primitiveDescriptors.GetItemByIdentifier(primitiveType.Identifier) as IPrimitiveDescriptor;
                    val = primitiveDescriptor == null ? null : primitiveDescriptor.PropertyType;
                    break;
                case "TargetPropertyType":
                    primitiveType = PropertyMappingInternal.TargetPropertyType;
                    // Target types are looked up on the target entity type, which can belong to a
                    // different data dictionary than the source.
                    primitiveDescriptors = RelationType.TargetEntityType.PrimitiveDescriptors;
                    primitiveDescriptor = primitiveDescriptors.GetItemByIdentifier(primitiveType.Identifier) as IPrimitiveDescriptor;
                    val = primitiveDescriptor == null ? null : primitiveDescriptor.PropertyType;
                    break;
                case("IsCaseInsensitiveSearchable"):
                    val = PropertyMappingInternal.IsCaseInsensitiveSearchable;
                    break;
                default:
                    val = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            return val;
        }

        /// <summary>
        /// Writes the attribute's value into its source persistence, i.e. the attribute's target object
        /// </summary>
        /// <param name="modelItemAttribute">The model item attribute.</param>
        /// <param name="value">The attribute's value that will be written into the attribute's source.</param>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            // On a connected mapping the source and target property types are fixed; changing them
            // means disconnecting and connecting again.
            if (modelItemAttribute.SourceName.Equals("SourcePropertyType"))
                throw new ModelException("The source property type can't be set on a connected property mapping.");
            else if (modelItemAttribute.SourceName.Equals("TargetPropertyType"))
                throw new ModelException("The target property type can't be set on a connected property mapping.");
            else if (modelItemAttribute.SourceName.Equals("IsCaseInsensitiveSearchable"))
            {
                // Convert.ToBoolean turns null into false, so an unset value clears the flag.
                bool isCaseInsensitiveSearchable = System.Convert.ToBoolean(value);
                PropertyMappingInternal.IsCaseInsensitiveSearchable = isCaseInsensitiveSearchable;
            }
        }

        /// <summary>
        /// Connects this mapping to the the source = target of the specified parent item and 
        /// registers with the specified parent item as an observer.
        /// </summary>
        /// <param name="parentModelItem">The parent model item we want to register with.</param>
        public override void Connect(IModelItem parentModelItem)
        {
            // Connecting twice does nothing; the second call returns without touching the relation
            // type.
            if (!Connected)
            {
                CrossDataDictionaryRelationTypeDescriptor relationTypeDescriptor = parentModelItem as CrossDataDictionaryRelationTypeDescriptor;
                Project project = ((AdcLibAbstractModelItem)relationTypeDescriptor).Project as Project;

                var srcPrimitiveType = this.SourcePropertyType;
                var trgPrimitiveType = this.TargetPropertyType;
                // Both property types must be set before a mapping can be created; otherwise only
                // a warning is logged and the item is still connected to its parent.
                if (srcPrimitiveType != null && trgPrimitiveType != null)
                {
                    // Complete the primitive types with IDs.
                    IPrimitiveType newSourcePropertyType = project.GetPrimitiveType(relationTypeDescriptor.SourceEntityType.Identifier, srcPrimitiveType.Identifier);
                    IPrimitiveType newTargetPropertyType = project.GetPrimitiveType(relationTypeDescriptor.TargetEntityType.Identifier, trgPrimitiveType.Identifier);
                    // A mapping is a duplicate when both the source and the target identifiers
                    // match an existing one. In that case no new mapping is created and
                    // SourceObject keeps its previous value.
                    bool lExists = false;
                    IRelationTypeInternal relationTypeInternal = relationTypeDescriptor.SourceObject as IRelationTypeInternal;
                    // Check if such a property mapping already exists.
                    foreach (IPropertyMappingInternal propertyMappingInternal in relationTypeInternal.PropertyMappingsInternal)
                    {
                        if (propertyMappingInternal.SourcePropertyType.Identifier == newSourcePropertyType.Identifier &&
                            propertyMappingInternal.TargetPropertyType.Identifier == newTargetPropertyType.Identifier)
                        {
                            lExists = true;
                            break;
                        }
                    }
                    if (!lExists)
                    {
                        // Create the new property mapping.
                        IPropertyMappingInternal newPropertyMappingInternal = relationTypeInternal.CreatePropertyMappingInternal(newSourcePropertyType,
                            newTargetPropertyType);
                        // SourceObject must be assigned before WriteAttributeValuesToSource,
                        // because the write goes through PropertyMappingInternal, which reads
                        // SourceObject.
                        SourceObject = newPropertyMappingInternal;
                        WriteAttributeValuesToSource();
                    }
                }
                else
                    CafeLog.WriteMessage(LogType.Warning, "Incomplete property mapping. Source property type and target property type must be specified.");

                // The base connect runs last, after the underlying mapping exists, so observers
                // registered here see a mapping that is already backed.
                base.Connect(parentModelItem);
            }
        }

        /// <summary>
        /// Disconnects this mapping from the source of the specified parent item it was connected with and unregisters 
        /// the specified parent item as an observer.
        /// </summary>
        /// <param name="parentModelItem">The parent model item we want to unregister with.</param>
        public override void Disconnect(IModelItem parentModelItem)
        {
            // Disconnecting an item that is not connected does nothing.
            if (Connected)
            {
                CrossDataDictionaryRelationTypeDescriptor relationTypeDescriptor = parentModelItem as CrossDataDictionaryRelationTypeDescriptor;
                // Remove the property mapping from the underlying relation type.
                IRelationTypeInternal relationTypeInternal = relationTypeDescriptor.SourceObject as IRelationTypeInternal;
                // The underlying mapping is removed from the relation type before SourceObject is
                // cleared, since PropertyMappingInternal is derived from SourceObject.
                relationTypeInternal.RemovePropertyMappingInternal(PropertyMappingInternal);
                SourceObject = null;

                base.Disconnect(parentModelItem);
            }
        }

        /// <summary>
        /// Replaces an external entity type identifier in the source property type identifiers of the underlying relation type's property mappings.
        /// </summary>
        /// <param name="entityTypeIdentifierOld">The entity type identifier of the entity type we want to find.</param>
        /// <param name="entityTypeIdentifierNew">The entity type identifier that should replace the entity type identifier of the type we want to find.</param>
        internal void UpdateSourcePropertyTypeIdentifiers(string entityTypeIdentifierOld, string entityTypeIdentifierNew)
        {
            // Only external entity type identifiers are rewritten; for any other identifier, or
            // when not connected, nothing changes.
            if (Connected && ExternalDataDictionariesUtil.IsExternalIdentifier(entityTypeIdentifierOld))
            {
                // The descriptor is found two levels up, so this item must sit in a collection
                // under a CrossDataDictionaryRelationTypeDescriptor.
                CrossDataDictionaryRelationTypeDescriptor relationTypeDescriptor = ParentItem.ParentItem as CrossDataDictionaryRelationTypeDescriptor;
                IRelationTypeInternal relationTypeInternal = relationTypeDescriptor.SourceObject as IRelationTypeInternal;
                // Every mapping of the relation type is updated, not only the one this item wraps.
                foreach (IPropertyMappingInternal propertyMappingInternal in relationTypeInternal.PropertyMappingsInternal)
                {
                    // The out flag from the replacement is not used after the call.
                    bool lJustUpdatedExternalDataDictionary = false;
                    propertyMappingInternal.SetSourcePropertyTypeIdentifier(ExternalDataDictionariesUtil.ReplaceExternalEntityTypeIdentifier(
                        propertyMappingInternal.SourcePropertyType.Identifier, entityTypeIdentifierOld,
                        entityTypeIdentifierNew, ref lJustUpdatedExternalDataDictionary));
                }
            }
        }

        /// <summary>
        /// Replaces an external entity type identifier in the target property type identifiers of the underlying relation type's property mappings.
        /// </summary>
        /// <param name="entityTypeIdentifierOld">The entity type identifier of the entity type we want to find.</param>
        /// <param name="entityTypeIdentifierNew">The entity type identifier that should replace the entity type identifier of the type we want to find.</param>
        internal void UpdateTargetPropertyTypeIdentifiers(string entityTypeIdentifierOld, string entityTypeIdentifierNew)
        {
            // This mirrors the source update but rewrites target property type identifiers.
            if (Connected && ExternalDataDictionariesUtil.IsExternalIdentifier(entityTypeIdentifierOld))
            {
                CrossDataDictionaryRelationTypeDescriptor relationTypeDescriptor = ParentItem.ParentItem as CrossDataDictionaryRelationTypeDescriptor;
                IRelationTypeInternal relationTypeInternal = relationTypeDescriptor.SourceObject as IRelationTypeInternal;
                foreach (IPropertyMappingInternal propertyMappingInternal in relationTypeInternal.PropertyMappingsInternal)
                {
                    bool lJustUpdatedExternalDataDictionary = false;
                    propertyMappingInternal.SetTargetPropertyTypeIdentifier(ExternalDataDictionariesUtil.ReplaceExternalEntityTypeIdentifier(
                        propertyMappingInternal.TargetPropertyType.Identifier, entityTypeIdentifierOld,
                        entityTypeIdentifierNew, ref lJustUpdatedExternalDataDictionary));
                }
            }
        }

        /// <summary>
        /// Gets the explicit property mapping internal.
        /// </summary>
        /// <returns>IPropertyMappingInternal</returns>
        private IPropertyMappingInternal PropertyMappingInternal
        {
            // This is null while the item is disconnected or before Connect has created a mapping.
            get { return SourceObject as IPropertyMappingInternal; }
        }
    }
}

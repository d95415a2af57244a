/*
 * Maps a source primitive property onto a target primitive property of a cross-data-dictionary
 * relation type, keeping its values in the attribute collection set up by OnInitAttributes.
 * Connect resolves the stored types through the project, using the parent descriptor's entity type
 * identifiers. Unless the parent relation type already holds a mapping with the same identifier
 * pair, Connect creates an internal property mapping there and makes it the SourceObject. While
 * backed that way, source and target types are read from the internal mapping, writing them
 * throws, and the case-insensitive flag is forwarded to it. Disconnect removes that internal
 * mapping, and the two Update methods rename identifiers after an external entity type identifier
 * changes.
 */
using System;

using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Represents the mapping of a source property (external) of a relation to a target property of the relation.
    /// </summary>
    /// <remarks>
    /// This class allows to connect an external property (property mapping) onto some external relation type of an external entity type.
    /// </remarks>
    public class CrossDataDictionaryPropertyMappingEx : NonEntityProjectPart, IPropertyMapping
    {
        /// <summary>
        /// Keys into the attribute collection. The literal case labels in
        /// OnReadAttributeValueFromSource must stay equal to s_sourcePropertyType and
        /// s_targetPropertyType, or those attributes fall through to the base read.
        /// </summary>
        private const string s_identifier = "Identifier";
        private const string s_relationType = "RelationType";
        private const string s_sourcePropertyType = "SourcePropertyType";
        private const string s_targetPropertyType = "TargetPropertyType";
        private const string s_isCaseInsensitiveSearchable = "IsCaseInsensitiveSearchable";

        /// <summary>
        /// Creates a new instance of CrossDataDictionaryPropertyMappingEx.
        /// </summary>
        public CrossDataDictionaryPropertyMappingEx() { }

        /// <summary>
        /// Creates a new instance of CrossDataDictionaryPropertyMappingEx.
        /// </summary>
        /// <param name="relationType">The external relation type for the property mapping.</param>
        /// <param name="state">The initial state of the property mapping.</param>
        public CrossDataDictionaryPropertyMappingEx(IRelationType relationType, ModelItemState state)
            : base(null, state)
        {
            // The identifier is the runtime id, so it is unique per instance in the running
            // session, and it is not persisted.
            SetAttributeValue(s_identifier, RuntimeId);
            SetAttributeValue(s_relationType, relationType);
        }

        #region IPropertyMapping Members
        /// <summary>
        /// Returns or sets the relation type.
        /// </summary>
        public IRelationType RelationType
        {
            get { return GetAttributeValue(s_relationType) as IRelationType; }
            set { SetAttributeValue(s_relationType, value); }
        }

        /// <summary>
        /// Returns or sets the source primitive property type.
        /// </summary>
        public IPrimitiveType SourcePropertyType
        {
            get { return GetAttributeValue(s_sourcePropertyType) as IPrimitiveType; }
            set { SetAttributeValue(s_sourcePropertyType, value); }
        }

        /// <summary>
        /// Returns or sets the target primitive property type.
        /// </summary>
        public IPrimitiveType TargetPropertyType
        {
            get { return GetAttributeValue(s_targetPropertyType) as IPrimitiveType; }
            set { SetAttributeValue(s_targetPropertyType, value); }
        }

        /// <summary>
        /// Returns or sets whether a property mapping is case insensitive searchable. Default value is false.
        /// </summary>
        public bool IsCaseInsensitiveSearchable
        {
            // The initial value is false. Convert.ToBoolean turns a null attribute value into
            // false, so an unset flag reads as not searchable.
            get { return Convert.ToBoolean(GetAttributeValue(s_isCaseInsensitiveSearchable)); }
            set { SetAttributeValue(s_isCaseInsensitiveSearchable, value); }
        }
        #endregion

        #region NonEntityProjectPart Overrides
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // Identifier and RelationType are not persistent, so they are never stored. Source
            // type, target type and the case-insensitive flag are persistent.
            AbstractAttribute attr = AddAttribute(attributeCollection, s_identifier);
            attr.InitialValue = string.Empty;
            attr.IsPersistent = false;
            attr.Accessibility = Accessibility.ReadOnly;

            attr = AddModelItemAttribute(attributeCollection, s_relationType, typeof(IRelationType), true);
            attr.InitialValue = null;
            attr.IsPersistent = false;
            attr.Accessibility = Accessibility.ReadWrite;

            attr = AddModelItemAttribute(attributeCollection, s_sourcePropertyType, typeof(IPrimitiveType), true);
            attr.InitialValue = null;
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;

            attr = AddModelItemAttribute(attributeCollection, s_targetPropertyType, typeof(IPrimitiveType), true);
            attr.InitialValue = null;
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;

            // The flag's attribute is registered with ReadOnly accessibility and IsMandatory
            // false.
            attr = AddAttribute(attributeCollection, s_isCaseInsensitiveSearchable);
            attr.InitialValue = false;
            attr.IsPersistent = true;
            attr.IsMandatory = false;
            attr.Accessibility = Accessibility.ReadOnly;
        }

        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object attrValue = null;

            // Only source type, target type and the case-insensitive flag are read from the
            // backing internal mapping. Every other attribute goes to the base implementation.
            switch (modelItemAttribute.SourceName)
            {
                case "SourcePropertyType":
                    {
                        // The internal mapping's type is matched by identifier against the
                        // relation's source entity primitive descriptors, and the matching
                        // descriptor's PropertyType is returned. When no descriptor has that
                        // identifier, the result is null.
                        IPrimitiveType primitiveType = PropertyMappingInternal.SourcePropertyType;
                        IModelItemCollection primitiveDescriptors = RelationType.SourceEntityType.PrimitiveDescriptors;
                        IPrimitiveDescriptor primitiveDescr = primitiveDescriptors.GetItemByIdentifier(primitiveType.Identifier) as IPrimitiveDescriptor;
                        attrValue = primitiveDescr != null ? primitiveDescr.PropertyType : null;
                        break;
                    }
                case "TargetPropertyType":
                    {
                        IPrimitiveType primitiveType = PropertyMappingInternal.TargetPropertyType;
                        // Same lookup as the source case, but against the relation's target entity
                        // type.
                        IModelItemCollection primitiveDescriptors = RelationType.TargetEntityType.PrimitiveDescriptors;
                        IPrimitiveDescriptor primitiveDescr = primitiveDescriptors.GetItemByIdentifier(primitiveType.Identifier) as IPrimitiveDescriptor;
                        attrValue = primitiveDescr != null ? primitiveDescr.PropertyType : null;
                        break;
                    }
                case s_isCaseInsensitiveSearchable:
                    attrValue = PropertyMappingInternal.IsCaseInsensitiveSearchable;
                    break;
                default:
                    attrValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            return attrValue;
        }

        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            // Source and target types can't be written to a connected mapping, and trying to
            // throws ModelException. Only the case-insensitive flag is pushed to the internal
            // mapping. Any other attribute name is ignored here.
            if (modelItemAttribute.SourceName.Equals(s_sourcePropertyType))
            {
                throw new ModelException("The source property type can't be set on a connected property mapping.", CafeExceptionOptions.None);
            }
            if (modelItemAttribute.SourceName.Equals(s_targetPropertyType))
            {
                throw new ModelException("The target property type can't be set on a connected property mapping.", CafeExceptionOptions.None);
            }
            if (modelItemAttribute.SourceName.Equals(s_isCaseInsensitiveSearchable))
            {
                bool caseinsensitiveSearchable = Convert.ToBoolean(value);
                this.PropertyMappingInternal.IsCaseInsensitiveSearchable = caseinsensitiveSearchable;
            }
        }

        public override void Connect(IModelItem parentModelItem)
        {
            // The Connected guard makes a second Connect call do nothing.
            if (!Connected)
            {
                CrossDataDictionaryRelationTypeDescriptor crossRelationTypeDescriptor = parentModelItem as CrossDataDictionaryRelationTypeDescriptor;
                Project project = ((AdcLibAbstractModelItem)crossRelationTypeDescriptor).Project as Project;
                IPrimitiveType primitiveSourceType = this.SourcePropertyType;
                IPrimitiveType primitiveTargetType = this.TargetPropertyType;
                if (primitiveSourceType != null && primitiveTargetType != null)
                {
                    // Stored types are replaced by the project's instances, found through the
                    // descriptor's source or target entity identifier plus the stored primitive
                    // identifier.
                    IPrimitiveType actualSourceType = project.GetPrimitiveType(crossRelationTypeDescriptor.SourceEntityType.Identifier, primitiveSourceType.Identifier);
                    IPrimitiveType actualTargetType = project.GetPrimitiveType(crossRelationTypeDescriptor.TargetEntityType.Identifier, primitiveTargetType.Identifier);
                    bool exists = false;
                    IRelationTypeInternal parentRelationTypeInternal = crossRelationTypeDescriptor.SourceObject as IRelationTypeInternal;
                    // Mappings are duplicates when both source and target identifiers match. For
                    // example, an existing mapping with the same source identifier but a different
                    // target identifier is not a duplicate, so a new one is created.
                    foreach (IPropertyMappingInternal propertyMappingInternalTemp in parentRelationTypeInternal.PropertyMappingsInternal)
                    {
                        if (propertyMappingInternalTemp.SourcePropertyType.Identifier == actualSourceType.Identifier &&
                            propertyMappingInternalTemp.TargetPropertyType.Identifier == actualTargetType.Identifier)
                        {
                            exists = true;
                            break;
                        }
                    }

                    // If a duplicate exists, no internal mapping is created and SourceObject keeps
                    // its previous value.
                    if (!exists)
                    {
                        IPropertyMappingInternal propertyMappingInternal = parentRelationTypeInternal.CreatePropertyMappingInternal(actualSourceType, actualTargetType);
                        // SourceObject must be assigned before WriteAttributeValuesToSource,
                        // because PropertyMappingInternal, which the write override uses, reads
                        // it.
                        SourceObject = propertyMappingInternal;
                        WriteAttributeValuesToSource();
                    }
                }
                else
                {
                    // With a missing source or target type, the only action is a warning. The
                    // mapping is still connected below, but without a new internal mapping.
                    CafeLog.WriteMessage(LogType.Warning, "Incomplete property mapping. Source property type and target property type must be specified.");
                }

                // Base connection runs on all three paths: created, duplicate found, or
                // incomplete.
                base.Connect(parentModelItem);
            }
        }

        public override void Disconnect(IModelItem parentModelItem)
        {
            if (Connected)
            {
                // The mapping removed is whatever PropertyMappingInternal returns, which is the
                // current SourceObject.
                CrossDataDictionaryRelationTypeDescriptor crossRelationTypeDescriptor = parentModelItem as CrossDataDictionaryRelationTypeDescriptor;
                IRelationTypeInternal collection = crossRelationTypeDescriptor.SourceObject as IRelationTypeInternal;
                collection.RemovePropertyMappingInternal(PropertyMappingInternal);
                // Clearing SourceObject makes PropertyMappingInternal null from here on.
                SourceObject = null;

                base.Disconnect(parentModelItem);
            }
        }
        #endregion

        internal void UpdateSourcePropertyTypeIdentifiers(string entityTypeIdentifierOld, string entityTypeIdentifierNew)
        {
            // Only runs while connected and when the old entity type identifier is external.
            // Otherwise the call does nothing.
            if (Connected && ExternalDataDictionariesUtil.IsExternalIdentifier(entityTypeIdentifierOld))
            {
                // The descriptor is two ParentItem levels up from this mapping.
                CrossDataDictionaryRelationTypeDescriptor crossRelationTypeDescriptor = this.ParentItem.ParentItem as CrossDataDictionaryRelationTypeDescriptor;
                IRelationTypeInternal parentRelationTypeInternal = crossRelationTypeDescriptor.SourceObject as IRelationTypeInternal;

                // Every property mapping of the parent relation type is updated, not only the one
                // behind this instance. The doCheckExistence value returned by reference is not
                // read afterwards.
                foreach (IPropertyMappingInternal propertyMapping in parentRelationTypeInternal.PropertyMappingsInternal)
                {
                    bool doCheckExistence = false;

                    // Each source identifier is replaced by the result of
                    // ReplaceExternalEntityTypeIdentifier for the old and new entity type
                    // identifiers.
                    propertyMapping.SetSourcePropertyTypeIdentifier(
                       ExternalDataDictionariesUtil.ReplaceExternalEntityTypeIdentifier(propertyMapping.SourcePropertyType.Identifier, entityTypeIdentifierOld, entityTypeIdentifierNew, ref doCheckExistence)
                       );
                }
            }
        }

        internal void UpdateTargetPropertyTypeIdentifiers(string entityTypeIdentifierOld, string entityTypeIdentifierNew)
        {
            // Mirrors UpdateSourcePropertyTypeIdentifiers, but rewrites target identifiers.
            if (Connected && ExternalDataDictionariesUtil.IsExternalIdentifier(entityTypeIdentifierOld))
            {
                CrossDataDictionaryRelationTypeDescriptor crossRelationTypeDescriptor = this.ParentItem.ParentItem as CrossDataDictionaryRelationTypeDescriptor;
                IRelationTypeInternal parentRelationTypeInternal = crossRelationTypeDescriptor.SourceObject as IRelationTypeInternal;

                foreach (IPropertyMappingInternal propertyMapping in parentRelationTypeInternal.PropertyMappingsInternal)
                {
                    bool doCheckExistence = false;

                    propertyMapping.SetTargetPropertyTypeIdentifier(
                       ExternalDataDictionariesUtil.ReplaceExternalEntityTypeIdentifier(propertyMapping.TargetPropertyType.Identifier, entityTypeIdentifierOld, entityTypeIdentifierNew, ref doCheckExistence)
                       );
                }
            }
        }

        /// <summary>
        /// Null whenever SourceObject isn't an IPropertyMappingInternal. That includes after
        /// Disconnect, after a Connect that found a duplicate or was incomplete, and before any
        /// Connect.
        /// </summary>
        private IPropertyMappingInternal PropertyMappingInternal
        {
            get { return this.SourceObject as IPropertyMappingInternal; }
        }
    }
}

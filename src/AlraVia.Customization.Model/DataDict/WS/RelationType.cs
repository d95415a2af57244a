/*
 * Models a relation between a source and a target entity type in the data dictionary, backed by a
 * WSRelationType, and owns the property mappings that pair fields of the two types. Attributes
 * move between the model and the WS object through the read and write hooks, with entity types
 * stored as identifier strings. Connect and Disconnect register the WS object in the
 * DataDictionary type cache and connect each mapping; loading the mappings, and connecting or
 * disconnecting one, recompute IsUnivalent. On commit, the modified mappings gathered by the write
 * hook are attached to the WS object sent for the relation.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using AlraVia.WSService;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// Represents a relation type.
    /// </summary>
    public class RelationType : PropertyType, IRelationType
    {
        #region Constructors.

        /// <summary>
        /// The default RelationType constructor.
        /// </summary>
        public RelationType()
            : base()
        {
        }

        /// <summary>
        /// Constructor to use when an existing WSRelationType is available.
        /// </summary>
        /// <param name="wsRelationType">The <see cref="WSRelationType"/> to use as basis.</param>
        public RelationType(WSRelationType wsRelationType)
            : base(wsRelationType)
        {
        }

        /// <summary>
        /// Builds the relation type through the PropertyType constructor that takes an identifier
        /// rather than a WS object.
        /// </summary>
        public RelationType(string identifier)
            : base(identifier)
        {
        }

        #endregion

        #region IRelationType Members.

        /// <summary>
        /// Gets or sets the source entity type.
        /// </summary>
        public IEntityType SourceEntityType
        {
            get
            {
                // Read through OnReadAttributeValueFromSource from the stored identifier string;
                // null when the identifier does not resolve to an entity type.
                return GetAttributeValue("SourceEntityType") as IEntityType;
            }
            set
            {
                SetAttributeValue("SourceEntityType", value);
            }
        }

        /// <summary>
        /// Gets or sets the target entity type.
        /// </summary>
        public IEntityType TargetEntityType
        {
            get
            {
                return GetAttributeValue("TargetEntityType") as IEntityType;
            }
            set
            {
                SetAttributeValue("TargetEntityType", value);
            }
        }

        /// <summary>
        /// Gets the collection of property mappings.
        /// </summary>
        public IModelItemCollection<IPropertyMapping> PropertyMappings
        {
            get
            {
                // GetAttributeValue guarantees that the result is never null.
                return GetAttributeValue("PropertyMappings") as IModelItemCollection<IPropertyMapping>;
            }
        }

        /// <summary>
		/// Create a new PropertyMapping.
		/// </summary>
        /// <returns>The PropertyMapping.</returns>
        public IPropertyMapping CreatePropertyMapping()
        {
            // The new mapping is linked to this relation through its constructor, but it is not
            // added to PropertyMappings here; only the caller adds it.
            PropertyMapping propertyMapping = new PropertyMapping(this);
            return propertyMapping;
        }

        /// <summary>
		/// Check if a given PropertyMapping is already defined on this RelationDescriptor. The PropertyMapping
		/// is identified by its source and target PropertyTypes.
		/// </summary>
        public bool ContainsPropertyMapping(IPropertyMapping propertyMapping)
        {
            // Scans the mappings in order and stops at the first one whose source and target
            // property types have the same identifiers as those of the given mapping; the casts to
            // IModelItem give access to Identifier. Two distinct mapping objects between the same
            // fields therefore count as a match.
            bool containsPropertyMapping = false;

            foreach (IPropertyMapping aPropertyMapping in PropertyMappings)
            {
                if (((IModelItem)aPropertyMapping.SourcePropertyType).Identifier == ((IModelItem)propertyMapping.SourcePropertyType).Identifier &&
                    ((IModelItem)aPropertyMapping.TargetPropertyType).Identifier == ((IModelItem)propertyMapping.TargetPropertyType).Identifier)
                {
                    containsPropertyMapping = true;
                    break;
                }
            }
            return containsPropertyMapping;
        }

        /// <summary>
        /// The setter discards its value; the stored attribute is written only by
        /// UpdateIsUnivalent. The attribute is declared with CacheValue false, and the read hook
        /// answers the IsUnivalent case from CalculateIsUnivalent.
        /// </summary>
        public bool IsUnivalent
        {
            get { return (bool)GetAttributeValue("IsUnivalent"); }
            set { }
        }

        public string DisplayIsUnivalent
        {
            get { return IsUnivalent ? ":1" : ":n"; }
        }

        /// <summary>
        /// A helper method to create PropertyMappings in the IRelationType implementation.
        /// </summary>
        /// <param name="sourcePropertyType"></param>
        /// <param name="targetPropertyType"></param>
        /// <returns></returns>
        public IPropertyMappingInternal CreatePropertyMappingInternal(IPrimitiveType sourcePropertyType, IPrimitiveType targetPropertyType)
        {
            // Returns null for every input; mappings are created through CreatePropertyMapping
            // instead.
            return null;
        }

        /// <summary>
        /// A helper method to remove PropertyMappings in the IRelationType implementation.
        /// </summary>
        /// <param name="propertyMappingInternal"></param>
        public void RemovePropertyMappingInternal(IPropertyMappingInternal propertyMappingInternal)
        {
        }

        /// <summary>
        /// Returns the same collection object as PropertyMappings, viewed through the non-generic
        /// ICollection interface.
        /// </summary>
        public ICollection PropertyMappingsInternal
        {
            get { return PropertyMappings; }
        }

        #endregion

        #region Object Overrides.

        public override string EntityTypeIdentifier
        {
            get { return "ixos.dms:RelationType"; }
        }

        public override string TypeText
        {
            get { return DorraTec.GetString("DisplayType.RelationType"); }
        }

        /// <summary>
        /// Adds the relation-specific attributes after the PropertyType ones. Both entity types are
        /// persistent references, PropertyMappings is a non-keyed collection, and IsUnivalent is
        /// persistent, read-only to callers and not cached.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);
            AbstractAttribute attribute;

            attribute = AddModelItemAttribute(attributeCollection, "TargetEntityType", typeof(IEntityType), true);
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.Accessibility = Accessibility.Initialize;
            attribute.EnableWriteThrough = false;

            attribute = AddModelItemAttribute(attributeCollection, "SourceEntityType", typeof(IEntityType), true);
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.Accessibility = Accessibility.Initialize;
            attribute.EnableWriteThrough = false;

            AddGenericModelItemCollectionAttribute(attributeCollection, "PropertyMappings", typeof(IPropertyMapping), PersistenceMode.StoredInMmbObject, ModelItemCollectionKeyMode.NonKeyedCollection, false, false, true, false, Accessibility.Initialize, false, false, true);

            attribute = AddAttribute(attributeCollection, "IsUnivalent");
            attribute.IsPersistent = true;
            attribute.InitialValue = false;
            attribute.CacheValue = false;
            attribute.Accessibility = Accessibility.Get;
            attribute.EnableWriteThrough = false;
        }

        /// <summary>
        /// Here we intercept the reading of attributes between the DMS attributes that
        /// have to mapped individually to cafe attributes.
        /// </summary>
        /// <param name="modelItemAttribute"></param>
        /// <param name="modelItemCollection"></param>
        /// <returns></returns>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object result = null;

            switch (modelItemAttribute.SourceName)
            {
                // Adds to the collection passed in one PropertyMapping per WS mapping, each linked
                // to this relation; when the WS object has no mappings the collection is returned
                // as it came. IsUnivalent is recomputed afterwards because it depends on the
                // loaded mappings.
                case "PropertyMappings":
                    WSRelationType wsRelationType = WSObject as WSRelationType;
                    if (wsRelationType.wsPropMappings != null)
                    {
                        foreach (WSPropertyMapping wsPropertyMapping in wsRelationType.wsPropMappings)
                        {
                            modelItemCollection.Add(new PropertyMapping(wsPropertyMapping, this));
                        }
                    }
                    result = modelItemCollection;

                    UpdateIsUnivalent();
                    break;

                // Prefers the string value of the attribute whose source name is
                // ixos.dms:SourceEntityType, falls back to the raw WS property when no such
                // attribute exists, and then resolves the identifier through DataDict; the as-cast
                // gives null for a type that is not an entity type.
                case "SourceEntityType":
                    {
                        string sourceTypeIdentifier = null;
                        IModelItemAttribute attribute = attributes.GetBySourceName("ixos.dms:SourceEntityType");
                        if (attribute != null)
                        {
                            sourceTypeIdentifier = attribute.Value as string;
                        }
                        else
                        {
                            // Called by AddRelationType.
                            WSSimpleProperty wsSimpleProperty = WSProperties["ixos.dms:SourceEntityType"] as WSSimpleProperty;
                            sourceTypeIdentifier = wsSimpleProperty.value;
                        }
                        IEntityType entitySourceType = DataDict.GetTypeByIdentifier(sourceTypeIdentifier) as IEntityType;
                        result = entitySourceType;
                        break;
                    }
                // Same lookup as for SourceEntityType, applied to the target identifier.
                case "TargetEntityType":
                    string targetTypeIdentifier = null;
                    IModelItemAttribute targetAttribute = attributes.GetBySourceName("ixos.dms:TargetEntityType");
                    if (targetAttribute != null)
                    {
                        targetTypeIdentifier = targetAttribute.Value as string;
                    }
                    else
                    {
                        // Called by AddRelationType.
                        WSSimpleProperty wsSimpleProperty = WSProperties["ixos.dms:TargetEntityType"] as WSSimpleProperty;
                        targetTypeIdentifier = wsSimpleProperty.value;
                    }
                    IEntityType entityTargetType = DataDict.GetTypeByIdentifier(targetTypeIdentifier) as IEntityType;
                    result = entityTargetType;
                    break;

                case "IsUnivalent":
                    // Computed from the mappings and the target's index definitions instead of
                    // read from the WS object.
                    result = CalculateIsUnivalent();
                    break;

                default:
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Entity types go back to the WS object as identifier strings. For PropertyMappings
        /// nothing is written directly: the modified mappings are collected into the list that
        /// CreateSourceObjectForCommit later attaches, and the method returns so the base hook is
        /// not called.
        /// </summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            if (modelItemAttribute.SourceName == "SourceEntityType")
            {
                EntityType entityType = value as EntityType;
                WSSimpleProperty wsSimpleProperty = GetCreateWSPropertyModified("ixos.dms:SourceEntityType", false) as WSSimpleProperty;
                wsSimpleProperty.value = entityType.Identifier;
            }

            else if (modelItemAttribute.SourceName == "TargetEntityType")
            {
                EntityType entityType = value as EntityType;
                WSSimpleProperty wsSimpleProperty = GetCreateWSPropertyModified("ixos.dms:TargetEntityType", false) as WSSimpleProperty;
                wsSimpleProperty.value = entityType.Identifier;
            }

            else if (modelItemAttribute.SourceName == "PropertyMappings")
            {
                FillWSPropertyMappingsModifiedList(PropertyMappings, WSPropertyMappingsModifiedList);
                return;
            }

            else
                base.OnWriteAttributeValueToSource(modelItemAttribute, value);

        }

        public override void ConnectDmsSubItem(IModelItem subModelItem)
        {
            // Only PropertyMapping sub-items are handled and any other item is ignored;
            // IsUnivalent is recomputed after the mapping connects because the set of mappings may
            // have changed.
            if (subModelItem is PropertyMapping)
            {
                PropertyMapping propertyMapping = subModelItem as PropertyMapping;
                propertyMapping.Connect(this);
                UpdateIsUnivalent();
            }
        }

        public override void DisconnectDmsSubItem(IModelItem subModelItem)
        {
            if (subModelItem is PropertyMapping)
            {
                PropertyMapping propertyMapping = subModelItem as PropertyMapping;
                propertyMapping.Disconnect(this);
                UpdateIsUnivalent();
            }
        }

        /// <summary>
        /// Guarded by Connected, so a second call does nothing. The parent is cast to the
        /// DataDictionary whose type cache holds the WS objects. A cached WSRelationType is reused:
        /// it is unmarked if it was marked for delete and pointed back at this item. Otherwise a
        /// new one is created and cached. The WS object becomes the source object before the
        /// mappings are connected.
        /// </summary>
        public override void Connect(IModelItem parentModelItem)
        {
            if (!Connected)
            {
                base.Connect(parentModelItem);

                // Use the existing WSEntityType or create a new one.
                DataDictionary dataDictionary = parentModelItem as DataDictionary;
                WSRelationType wsRelationType = dataDictionary.GetWSTypeFromCache(Identifier) as WSRelationType;
                if (wsRelationType != null)
                {
                    if (wsRelationType.MarkedForDelete)
                    {
                        wsRelationType.Unmark();
                    }
                    wsRelationType.modelItem = this;
                }
                else
                {
                    wsRelationType = CreateSourceObjectForCreateUpdate() as WSRelationType;
                    // Must be set for cache!
                    wsRelationType.identifier = Identifier;
                    // Registers the new object under that identifier, so later GetWSTypeFromCache
                    // and DeleteTypeFromCache calls with the same value find it.
                    dataDictionary.AddTypeToCache(wsRelationType);
                }
                SourceObject = wsRelationType;

                // Connect all DMS sub-items.
                foreach (PropertyMapping propertyMapping in PropertyMappings)
                {
                    ConnectDmsSubItem(propertyMapping);
                }
            }
        }

        /// <summary>
        /// Does nothing for system types or items that are not connected. The cache entry and
        /// source object are removed first, each mapping is disconnected next, and base.Disconnect
        /// runs last, the reverse of the order in Connect.
        /// </summary>
        public override void Disconnect(IModelItem parentModelItem)
        {
            if (Connected && IsSystemType == false)
            {
                DataDictionary dataDictionary = parentModelItem as DataDictionary;
                dataDictionary.DeleteTypeFromCache(Identifier);
                SourceObject = null;

                // Disconnect all DMS sub-items.
                foreach (PropertyMapping propertyMapping in PropertyMappings)
                {
                    DisconnectDmsSubItem(propertyMapping);
                }

                base.Disconnect(parentModelItem);
            }
        }

        public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
        {
            // Delegates to the relation descriptor with the same identifier on the source entity
            // type; when none exists, an empty keyed collection is returned.
            IRelationDescriptor relationDescriptor = SourceEntityType.RelationDescriptors.GetItemByIdentifier(Identifier) as IRelationDescriptor;
            if (relationDescriptor != null)
            {
                return relationDescriptor.GetReferencingItems(ignoreProjectDependencies);
            }
            return new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.KeyedCollection, true);
        }

        /// <summary>
        /// When the write hook has collected modified mappings, the base object is built with
        /// forceCreatePropertiesModified set to true and the mappings are attached as an array in
        /// list order; two modified mappings, for example, give a two-element wsPropMappings. With
        /// none pending, the caller's flag is passed through unchanged.
        /// </summary>
        protected override WSPropertySet CreateSourceObjectForCommit(bool forceCreatePropertiesModified)
        {
            WSRelationType wsRelationType = null;
            bool createPropertyMappings = wsPropertyMappingsModifiedList != null && 0 < wsPropertyMappingsModifiedList.Count;
            if (createPropertyMappings)
            {
                wsRelationType = base.CreateSourceObjectForCommit(true) as WSRelationType;
                WSPropertyMapping[] wsPropertyMappingArray = new WSPropertyMapping[wsPropertyMappingsModifiedList.Count];
                int i = 0;
                foreach (WSPropertyMapping wsPropertyMapping in WSPropertyMappingsModifiedList)
                {
                    wsPropertyMappingArray[i++] = wsPropertyMapping;
                }
                wsRelationType.wsPropMappings = wsPropertyMappingArray;
            }
            else
            {
                wsRelationType = base.CreateSourceObjectForCommit(forceCreatePropertiesModified) as WSRelationType;
            }
            return wsRelationType;
        }

        protected override void ClearModifiedSourceObjectCollections()
        {
            base.ClearModifiedSourceObjectCollections();
            // Resetting the field to null means no mapping changes are pending; the lazy property
            // creates a fresh list on the next write.
            wsPropertyMappingsModifiedList = null;
        }

        public override WSPropertySet CreateSourceObject(WSAction[] wsActions)
        {
            WSRelationType wsRelationType = new WSRelationType();
            wsRelationType.wsActions = wsActions;
            return wsRelationType;
        }

        public override void setProperty(string identifier, object value)
        {
            if (identifier == "ixos.dms:SourceEntityType")
            {
                // Incoming values are treated as identifier strings and resolved through
                // Model.DataDictionary before being set; a resolved type that is not an entity
                // type is set as null.
                SourceEntityType = Model.DataDictionary.GetTypeByIdentifier(value as string) as IEntityType;
            }
            else if (identifier == "ixos.dms:TargetEntityType")
            {
                TargetEntityType = Model.DataDictionary.GetTypeByIdentifier(value as string) as IEntityType;
            }
            else
            {
                base.setProperty(identifier, value);
            }
        }

        #endregion


        #region Class Specific Methods.

        /// <summary>
        /// Gets the source object as <see cref="WSRelationType"/>
        /// </summary>
        private WSRelationType WSRelationType
        {
            get
            {
                return WSObject as WSRelationType;
            }
        }

        /// <summary>
        /// Holds the WS objects of modified mappings between the write hook and the commit; null
        /// means none are pending.
        /// </summary>
        protected IList<WSPropertyMapping> wsPropertyMappingsModifiedList;

        private IList<WSPropertyMapping> WSPropertyMappingsModifiedList
        {
            get
            {
                // Created on first use, so that ClearModifiedSourceObjectCollections can reset the
                // list by nulling the field.
                if (wsPropertyMappingsModifiedList == null)
                {
                    wsPropertyMappingsModifiedList = new List<WSPropertyMapping>();
                }
                return wsPropertyMappingsModifiedList;
            }
        }

        /// <summary>
        /// The list is cleared before refilling, so each write replaces earlier pending entries.
        /// Only mappings in Modified state contribute, each as the WS object returned by its
        /// ProcessBeforeSave(false).
        /// </summary>
        private void FillWSPropertyMappingsModifiedList(IModelItemCollection propertyMappings, IList<WSPropertyMapping> wsPropertyMappingsModifiedList)
        {
            wsPropertyMappingsModifiedList.Clear();
            foreach (PropertyMapping propertyMapping in propertyMappings)
            {
                if (propertyMapping.State == ModelItemState.Modified)
                {
                    wsPropertyMappingsModifiedList.Add(propertyMapping.ProcessBeforeSave(false) as WSPropertyMapping);
                }
            }
        }

        /// <summary>
        /// Returns false at once if the source or target type of any mapping is multivalue.
        /// Otherwise the relation is univalent only if some primary-key index of the target entity
        /// type has each of its fields matched by a mapping's target type, with compatible case
        /// handling. A primary key on fields A and B with mappings onto A and B gives true;
        /// mappings onto A alone give false. With no mappings, a primary key that has at least one
        /// field gives false.
        /// </summary>
        private bool CalculateIsUnivalent()
        {
            bool isUnivalent = true;
            foreach (IPropertyMapping propertyMapping in PropertyMappings)
            {
                if (propertyMapping.SourcePropertyType.IsMultivalue ||
                    propertyMapping.TargetPropertyType.IsMultivalue)
                {
                    isUnivalent = false;
                    break;
                }
            }

            if (isUnivalent)
            {
                isUnivalent = false; // Assume multivalent until definitive business rule was found.
                foreach (IIndexDefinition indexDefinition in TargetEntityType.IndexDefinitions)
                {
                    if (indexDefinition.IndexType == IndexType.PrimaryKey)
                    {
                        bool allIndexItemsFound = true;
                        foreach (IIndexPropertyDescriptor indexPropertyDescriptor in indexDefinition.IndexPropertyDescriptors)
                        {
                            bool propertyMappingFound = false;
                            foreach (IPropertyMapping propertyMapping in PropertyMappings)
                            {
                                if (((IModelItem)propertyMapping.TargetPropertyType).Identifier == ((IModelItem)indexPropertyDescriptor).Identifier)
                                {
                                    // This index field is found.
                                    // This must fit with whether it is possible to search case insensitive or not in the index.
                                    // If it is possible to search case insensitive in the referencing field but it is only possible
                                    // to search case sensitive in the index we have a mismatch and so no univalent index access.
                                    if (!propertyMapping.IsCaseInsensitiveSearchable || indexPropertyDescriptor.IsCaseInsensitiveSearchable)
                                    {
                                        propertyMappingFound = true;
                                        break;
                                    }
                                }
                            }
                            if (propertyMappingFound)
                            {
                                continue;
                            }

                            // Index Field Not found
                            allIndexItemsFound = false;
                            break;
                        }
                        // One fully covered primary-key index is enough; the remaining index
                        // definitions are not checked.
                        if (allIndexItemsFound)
                        {
                            isUnivalent = true;
                            break;
                        }
                    }
                }
            }
            return isUnivalent;
        }

        private void UpdateIsUnivalent()
        {
            // The state is locked while the computed value is stored. The previous lock value is
            // then restored rather than reset to false, so a caller that had already locked the
            // state keeps it locked.
            bool stateLocked = StateLocked;
            StateLocked = true;
            Attributes["IsUnivalent"].Value = CalculateIsUnivalent();
            StateLocked = stateLocked;
        }

        #endregion
    }
}

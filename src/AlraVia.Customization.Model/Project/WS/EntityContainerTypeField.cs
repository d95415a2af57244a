/*
 * Represents one field on an entity-container tab of a UI profile. The field is backed by a plain
 * property type, a qualifier parameter, a document-link property, or a flattened relation path
 * that ends in a primitive. Every constructor funnels into InitField. The profile-bound
 * constructors leave the Query, Hitlist and VersionHistory descriptors to be built when the
 * FieldDescriptors attribute is read from source; the others add those three directly. Connect
 * copies the parent's SourceObject, lists the field in the tab's Fields profile setting, pushes
 * attribute values to the profile, subscribes to changes of the referenced property types and
 * connects the descriptors, and Disconnect reverses those steps. Format and display attributes are
 * mapped to per-field profile settings, and writes are filtered by the primitive data type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Profile;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.DataDict.WSExternal;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// EntityContainerTypeField WS class
    /// </summary>
    public class EntityContainerTypeField : AdcLibAbstractModelItem, IField
    {
        #region Protected Attribute

        /// <summary>
        /// Raw identifier captured by the SetAttributeValue override. Only Qualifier and DCProperty
        /// fields return it as their Identifier; Property and FlattenedProperty fields derive the
        /// identifier from their property types instead.
        /// </summary>
        protected string identifier;

        /// <summary>
        /// Backing store for PropertyType. For Qualifier fields it may still hold a value, but the
        /// public getter hides it and returns null. CompareWith and UpdateFrom still use this raw
        /// value.
        /// </summary>
        private IPropertyType propertyType;
        /// <summary>
        /// Held as the concrete tab class, so assigning any other ITab implementation through
        /// InitField or the Tab setter leaves this null.
        /// </summary>
        private EntityContainerTypeTab tab;
        /// <summary>
        /// Selects which branch the Identifier read, the profile writes, TypeText and the
        /// change-event registration take for this field.
        /// </summary>
        private FieldType fieldType = FieldType.Property;
        /// <summary>
        /// Nothing in this class changes this from Single except UpdateFrom, which copies it from
        /// another field.
        /// </summary>
        private TabType tabType = TabType.Single;
        /// <summary>
        /// Lazily filled cache for DefaultProfileField. Once a match is found it is kept and not
        /// looked up again.
        /// </summary>
        private IField defaultProfileField;

        /// <summary>
        /// Ordered chain of property types for a FlattenedProperty field: the relation types
        /// walked, followed by the final primitive type. Only CreateFlattenedPropertyList fills it,
        /// and UpdateFrom can replace it. For every other field type it stays empty, which is what
        /// DisplayIdentifier checks.
        /// </summary>
        private IModelItemCollection<IPropertyType> flattenedPropertyList = new ModelItemCollection<IPropertyType>(ModelItemCollectionKeyMode.Hashed, true);

        #endregion

        #region Attribute names

        /// <summary>
        /// The read and write overrides match these names against each attribute's SourceName to
        /// decide which profile setting to use.
        /// </summary>
        private const string AttrNameFieldDescriptors = "FieldDescriptors";
        private const string AttrNameDateFormat = "DateFormat";
        private const string AttrNameTimeFormat = "TimeFormat";
        private const string AttrNameDateTimeFormat = "DateTimeFormat";
        private const string AttrNameShowGroupingSeparatorDecimal = "ShowGroupingSeparatorDecimal";
        private const string AttrNameFillToPrecisionDecimal = "FillToPrecisionDecimal";
        private const string AttrNameShowGroupingSeparatorInteger = "ShowGroupingSeparatorInteger";
        private const string AttrNameFillToPrecisionInteger = "FillToPrecisionInteger";
        /// <summary>
        /// Applies only to non-primitive Property and DCProperty fields, for example relations; the
        /// write path ignores it for everything else.
        /// </summary>
        private const string AttrNamePrimitiveTypeToDisplay = "PrimitiveTypeToDisplay";

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves the tab, property type and identifier unset; callers are expected to fill them
        /// in, for example through UpdateFrom.
        /// </summary>
        public EntityContainerTypeField()
        {
        }

        /// <summary>
        /// Binds the field to a profile but sets no tab, property type or identifier.
        /// </summary>
        public EntityContainerTypeField(IUIProfileInternal custProfile)
            : base(custProfile)
        {
        }

        /// <summary>
        /// Profile-bound property field: descriptors are not added here because reading the
        /// FieldDescriptors attribute from the profile source creates them. This is the only
        /// constructor that subscribes to referenced-item changes immediately; the rest rely on
        /// Connect.
        /// </summary>
        public EntityContainerTypeField(IUIProfileInternal custProfile, IPropertyType propertyType, ITab tab)
            : base(custProfile)
        {
            // The identifier passed in is ignored on read for Property fields, because
            // GetAttributeValue returns PropertyType.Identifier for them.
            InitField(tab, propertyType, propertyType.Identifier, FieldType.Property, false);
            RegisterReferencedModelItemChangedEvent();
        }

        /// <summary>
        /// Profile-less property field, so the three field descriptors are created and added right
        /// away.
        /// </summary>
        public EntityContainerTypeField(IPropertyType propertyType, ITab tab)
        {
            InitField(tab, propertyType, propertyType.Identifier, FieldType.Property, true);
        }

        /// <summary>
        /// Profile-bound qualifier field. It resolves the parameter's property type through the
        /// project that contains the tab, but the PropertyType getter returns null for Qualifier
        /// fields anyway.
        /// </summary>
        public EntityContainerTypeField(IUIProfileInternal custProfile, QualifierParameter parameter, ITab tab)
            : base(custProfile)
        {
            // If the tab has no enclosing project, the property type stays null and the field is
            // still created.
            IProject proj = AbstractModelItem.GetParentItemOfType(tab, typeof(IProject)) as IProject;
            IPropertyType propertyType = null;
            if (proj != null)
            {
                propertyType = proj.GetTypeByIdentifier(parameter.PropertyTypeName) as IPropertyType;
            }
            InitField(tab, propertyType, parameter.Identifier, FieldType.Qualifier, false);
        }

        /// <summary>
        /// Profile-less qualifier field. No project lookup is done, so the stored property type is
        /// always null.
        /// </summary>
        public EntityContainerTypeField(QualifierParameter parameter, ITab tab)
        {
            IPropertyType propertyType = null;
            InitField(tab, propertyType, parameter.Identifier, FieldType.Qualifier, true);
        }

        /// <summary>
        /// Profile-bound flattened field. An unresolvable path is not rejected here; it leaves
        /// PropertyType null and FlattenedPropertyList possibly empty.
        /// </summary>
        public EntityContainerTypeField(IUIProfileInternal custProfile, string flattenedPropertyPath, ITab tab)
            : base(custProfile)
        {
            // Must run before InitField, because the Identifier of a flattened field is rebuilt
            // from FlattenedPropertyList rather than stored.
            IPropertyType propertyType = CreateFlattenedPropertyList(flattenedPropertyPath, tab);
            InitField(tab, propertyType, flattenedPropertyPath, FieldType.FlattenedProperty, false);
        }

        /// <summary>
        /// Profile-less flattened field. Unlike the profile-bound overload, it refuses a path that
        /// does not end in a primitive.
        /// </summary>
        public EntityContainerTypeField(string flattenedPropertyPath, ITab tab)
        {
            IPropertyType propertyType = CreateFlattenedPropertyList(flattenedPropertyPath, tab);
            // Null here means the path had fewer than two segments, its first segment matched no
            // relation in any entity type of the container, or the walk did not end on a primitive
            // in the last position.
            if (propertyType == null)
            {
                throw new CafeException("Invalid flattened property type name!");
            }

            InitField(tab, propertyType, flattenedPropertyPath, FieldType.FlattenedProperty, true);
        }

        /// <summary>
        /// Profile-bound document-link field. Only the concrete DocuLinkPropertyType exposes an
        /// underlying property type; any other implementation leaves PropertyType null.
        /// </summary>
        public EntityContainerTypeField(IUIProfileInternal custProfile, IDocuLinkPropertyType property, ITab tab)
            : base(custProfile)
        {
            IPropertyType propertyType = null;
            if (property is DocuLinkPropertyType)
            {
                propertyType = ((DocuLinkPropertyType)property).PropertyType;
            }
            // The identifier comes from the document-link property itself. It is stored verbatim
            // and later renamed by OnReferencedModelItemChanged when the referenced item's
            // identifier changes.
            InitField(tab, propertyType, property.Identifier, FieldType.DCProperty, false);
        }

        /// <summary>
        /// Profile-less document-link field; same property-type extraction as above, plus the three
        /// descriptors.
        /// </summary>
        public EntityContainerTypeField(IDocuLinkPropertyType property, ITab tab)
        {
            IPropertyType propertyType = null;
            if (property is DocuLinkPropertyType)
            {
                propertyType = ((DocuLinkPropertyType)property).PropertyType;
            }
            InitField(tab, propertyType, property.Identifier, FieldType.DCProperty, true);
        }

        /// <summary>
        /// Shared setup for all typed constructors. addDescriptors is true only for the
        /// profile-less overloads, because profile-bound fields obtain their descriptors when the
        /// FieldDescriptors attribute is read from source.
        /// </summary>
        protected void InitField(ITab tab, IPropertyType propertyType, string identifier, FieldType fieldType, bool addDescriptors)
        {
            // The previous StateLocked value is saved and restored at the end rather than forced
            // to false, so a caller that had already locked the state stays locked.
            bool initLock = this.StateLocked;
            this.StateLocked = true;
            this.tab = tab as EntityContainerTypeTab;

            this.propertyType = propertyType;

            // identifier and fieldType must be set before FieldDescriptor construction
            SetAttributeValue("Identifier", identifier);
            // This is set after Identifier so the SetAttributeValue override stores the raw
            // identifier regardless of type. Both values are in place before the descriptors below
            // are constructed with this field.
            this.fieldType = fieldType;

            if (addDescriptors)
            {
                // Descriptor identifiers "Query", "Hitlist" and "VersionHistory" are the keys
                // GetFieldDescriptor and QueryFieldDescriptor use to look them up later.
                EntityContainerTypeFieldDescriptor fd = new EntityContainerTypeFieldDescriptor("Query", this);
                this.FieldDescriptors.Add(fd);
                fd = new EntityContainerTypeFieldDescriptor("Hitlist", this);
                this.FieldDescriptors.Add(fd);
                fd = new EntityContainerTypeFieldDescriptor("VersionHistory", this);
                this.FieldDescriptors.Add(fd);
            }

            this.StateLocked = initLock;
        }

        #endregion

        /// <summary>
        /// property HashKey
        /// </summary>
        public override string HashKey
        {
            get
            {
                // Appends the enum name so the same identifier used by two kinds of field gives
                // distinct keys. For example, identifier "Amount" as a Property gives
                // "AmountProperty" and as a Qualifier gives "AmountQualifier".
                return Identifier + FieldType.ToString();
            }
        }

        /// <summary>
        /// CreateFlattenedPropertyList
        /// </summary>
        /// <param name="flattenedPropertyPath">flattenedPropertyPath</param>
        /// <param name="tab">tab</param>
        /// <returns>Returns the primitive type at the end of the path</returns>
        protected IPrimitiveType CreateFlattenedPropertyList(string flattenedPropertyPath, ITab tab)
        {
            // Counts resolved relation segments. A primitive is accepted only when this equals the
            // last segment's position, which means every earlier segment resolved to a relation.
            int index = 0;
            IEntityType foundEntityType = null;
            IPrimitiveType endPropertyType = null;

            // The tab must be an entity-container tab whose referenced container supplies the
            // entity types searched below.
            IEntityContainerTypeTab ectt = tab as IEntityContainerTypeTab;
            IEntityContainerType ect = ectt.ReferencedEntityContainerType;
            // Collects the resolved types and is copied into FlattenedPropertyList only after the
            // walk. A failed walk clears it first, so nothing partial is added.
            IList objectsToAdd = new ArrayList();

            IProject project = AbstractModelItem.GetParentItemOfType(tab, typeof(IProject)) as IProject;

            // A path with fewer than two segments cannot be a relation followed by a primitive, so
            // it yields null and leaves FlattenedPropertyList unchanged.
            IList baseObjects = ProfileHelper.SplitPropertyPath(flattenedPropertyPath);
            if (baseObjects.Count < 2)
            {
                return null;
            }

            string firstPropertyType = baseObjects[0] as string;

            // search first record type (entityType)
            foreach (IEntityType et in ect.EntityTypes)
            {
                // The first segment is looked up among the entity type's own relation descriptors,
                // then among the cross-data-dictionary relation descriptors of the matching
                // project entity type. The first entity type where either lookup succeeds becomes
                // the starting point.
                IRelationDescriptor rd = et.RelationDescriptors.GetItemByIdentifier(firstPropertyType) as IRelationDescriptor;
                if (rd != null)
                {
                    foundEntityType = et;
                }
                else
                {
                    IProjectEntityType pet = project.ProjectEntityTypes.GetItemByIdentifier(et.Identifier) as IProjectEntityType;
                    // Cross-dictionary relations are consulted only when the project has an entry
                    // for this entity type that references an entity type.
                    if (pet != null && pet.ReferencedEntityType != null)
                    {
                        rd = pet.CrossDataDictionaryRelationDescriptors.GetItemByIdentifier(firstPropertyType) as IRelationDescriptor;
                        if (rd != null)
                            foundEntityType = et;
                    }
                }

                if (foundEntityType != null)
                    break;
            }

            // No entity type in the container owns the first relation, so the path is rejected
            // with null.
            if (foundEntityType == null)
                return null;

            // search the rest of the properties
            foreach (string pt in baseObjects)
            {
                // Walks every segment, including the first, starting from the entity type found
                // above. Each relation hop replaces foundEntityType with the relation's target, so
                // the next segment is resolved in the target's descriptors.
                IRelationDescriptor rd = foundEntityType.RelationDescriptors.GetItemByIdentifier(pt) as IRelationDescriptor;
                if (rd == null)
                {
                    IProjectEntityType pet = project.ProjectEntityTypes.GetItemByIdentifier(foundEntityType.Identifier) as IProjectEntityType;
                    if (pet != null && pet.ReferencedEntityType != null)
                    {
                        rd = pet.CrossDataDictionaryRelationDescriptors.GetItemByIdentifier(pt) as IRelationDescriptor;
                    }
                }

                if (rd != null)
                {
                    // The descriptor's property type is assumed to be a relation type, and its
                    // target entity type drives the next lookup.
                    IRelationType rt = rd.PropertyType as IRelationType;
                    foundEntityType = rt.TargetEntityType;
                    objectsToAdd.Add(rt);
                    index++;
                }
                else
                {
                    IPrimitiveDescriptor pd = foundEntityType.PrimitiveDescriptors.GetItemByIdentifier(pt) as IPrimitiveDescriptor;
                    if (pd != null)
                    {
                        // Example: for segments A, B, C, where A and B resolve to relations, index
                        // reaches 2, which equals Count - 1. C then becomes endPropertyType, and
                        // the list holds A's relation, B's relation and C's primitive.
                        if (index == baseObjects.Count - 1)
                        {
                            endPropertyType = pd.PropertyType as IPrimitiveType;
                            objectsToAdd.Add(endPropertyType);
                            continue;
                        }
                        // A primitive before the last segment ends the walk with nothing collected
                        // and a null result.
                        objectsToAdd.Clear();
                        break;
                    }

                    // A segment that is neither a relation nor a primitive of the current entity
                    // type also discards everything collected so far.
                    objectsToAdd.Clear();
                    break;
                }
            }

            // When the last segment resolves to a relation instead of a primitive, the relation
            // types are still added here but the method returns null.
            foreach (IPropertyType pt in objectsToAdd)
            {
                FlattenedPropertyList.Add(pt);
            }

            return endPropertyType;
        }

        /// <summary>
        /// AddAttributes
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // Base attributes are set up first; this class then adds seven profile-backed
            // attributes plus the descriptor collection.
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attribute;

            // The seven attributes below share the same flags: not cached, persistent, mandatory,
            // read-only and without validation. Their values flow through
            // OnReadAttributeValueFromSource and OnWriteAttributeValueToSource.
            attribute = this.AddAttribute(attributeCollection, EntityContainerTypeField.AttrNameDateFormat);
            attribute.InitialValue = null;
            attribute.CacheValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.EnableValidation = false;

            attribute = this.AddAttribute(attributeCollection, EntityContainerTypeField.AttrNameTimeFormat);
            attribute.InitialValue = null;
            attribute.CacheValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.EnableValidation = false;

            attribute = this.AddAttribute(attributeCollection, EntityContainerTypeField.AttrNameDateTimeFormat);
            attribute.InitialValue = null;
            attribute.CacheValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.EnableValidation = false;

            attribute = this.AddAttribute(attributeCollection, EntityContainerTypeField.AttrNameShowGroupingSeparatorDecimal);
            // The four number-format flags start as TriState.NULL rather than null, which keeps
            // the TriState casts in the matching properties valid before any value is read.
            attribute.InitialValue = TriState.NULL;
            attribute.CacheValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.EnableValidation = false;

            attribute = this.AddAttribute(attributeCollection, EntityContainerTypeField.AttrNameFillToPrecisionDecimal);
            attribute.InitialValue = TriState.NULL;
            attribute.CacheValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.EnableValidation = false;

            attribute = this.AddAttribute(attributeCollection, EntityContainerTypeField.AttrNameShowGroupingSeparatorInteger);
            attribute.InitialValue = TriState.NULL;
            attribute.CacheValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.EnableValidation = false;

            attribute = this.AddAttribute(attributeCollection, EntityContainerTypeField.AttrNameFillToPrecisionInteger);
            attribute.InitialValue = TriState.NULL;
            attribute.CacheValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.EnableValidation = false;

            attribute = this.AddAttribute(attributeCollection, EntityContainerTypeField.AttrNamePrimitiveTypeToDisplay);
            attribute.InitialValue = null;
            attribute.CacheValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.EnableValidation = false;

            // modelitemcollectionattribute
            base.AddGenericModelItemCollectionAttribute(
                attributeCollection, EntityContainerTypeField.AttrNameFieldDescriptors,
                typeof(IFieldDescriptor), PersistenceMode.NoPersistence,
                ModelItemCollectionKeyMode.Ordered, false,
                false, true, false, Accessibility.ReadOnly,
                true, true, false);
        }

        #region Connect, Disconnect, misc stuff

        /// <summary>
        /// Null when the DmsObject is not a UI profile. Every profile read and write in this class
        /// goes through it.
        /// </summary>
        private IUIProfileInternal UIProfileInternal
        {
            get
            {
                return this.DmsObject as IUIProfileInternal;
            }
        }

        /// <summary>
        /// Does nothing if already connected. The steps run in a fixed order: the SourceObject copy
        /// and the profile entry must exist before attribute values are written to the source, and
        /// the descriptors are connected last, against a fully set-up field.
        /// </summary>
        public override void Connect(IModelItem parentModelItem)
        {
            if (!this.Connected)
            {
                base.Connect(parentModelItem);

                // copy SourceObject
                AbstractModelItem parentModelItemImpl = parentModelItem as AbstractModelItem;
                // The parent is expected to be an AbstractModelItem; its SourceObject becomes this
                // field's source.
                this.SourceObject = parentModelItemImpl.SourceObject;

                // Lists this field under the tab's Fields profile setting before its per-field
                // settings are written.
                this.AddToCustProfile();

                this.WriteAttributeValuesToSource();

                this.RegisterReferencedModelItemChangedEvent();

                foreach (IFieldDescriptor fd in this.FieldDescriptors)
                {
                    this.ConnectDmsSubItem(fd);
                }
            }
        }

        /// <summary>
        /// Disconnect
        /// </summary>
        /// <param name="parentModelItem">parentModelItem</param>
        public override void Disconnect(IModelItem parentModelItem)
        {
            // Undoes Connect in reverse: it stops listening to referenced items, disconnects
            // descriptors and removes the profile entry before base disconnect runs.
            if (this.Connected)
            {
                this.UnregisterReferencedModelItemChangedEvent();
                foreach (IFieldDescriptor fd in this.FieldDescriptors)
                {
                    this.DisconnectDmsSubItem(fd);
                }

                this.RemoveFromCustProfile();

                // delete SourceObject
                this.SourceObject = null;

                base.Disconnect(parentModelItem);
            }
        }

        /// <summary>
        /// ConnectDmsSubItem
        /// </summary>
        /// <param name="modelItem">modelItem</param>
        public override void ConnectDmsSubItem(IModelItem modelItem)
        {
            // Only unconnected EntityContainerTypeFieldDescriptor instances are connected, so
            // repeated calls or other item types are ignored.
            AbstractModelItem mItem = modelItem as AbstractModelItem;
            if (mItem != null && !mItem.Connected && mItem is EntityContainerTypeFieldDescriptor)
            {
                mItem.Connect(this);
            }
        }

        /// <summary>
        /// DisconnectDmsSubItem
        /// </summary>
        /// <param name="modelItem">modelItem</param>
        public override void DisconnectDmsSubItem(IModelItem modelItem)
        {
            // Mirrors ConnectDmsSubItem: only connected EntityContainerTypeFieldDescriptor
            // instances are disconnected.
            AbstractModelItem mItem = modelItem as AbstractModelItem;
            if (mItem != null && mItem.Connected && mItem is EntityContainerTypeFieldDescriptor)
            {
                mItem.Disconnect(this);
            }
        }

        /// <summary>
        /// CompareWith
        /// </summary>
        /// <param name="mItem">mItem</param>
        /// <param name="copyMode">copyMode</param>
        /// <returns>Return true if the item is equal to mItem</returns>
        public override bool CompareWith(IModelItem mItem, CopyMode copyMode)
        {
            // The field-specific checks run only if the base comparison already reports equality.
            bool isEqual = base.CompareWith(mItem, copyMode);

            if (isEqual)
            {
                EntityContainerTypeField chkItem = mItem as EntityContainerTypeField;

                // propertyType and flattenedPropertyList are compared by reference, and the tab
                // only by its Identifier.
                if (this.identifier != chkItem.identifier ||
                    this.propertyType != chkItem.propertyType ||
                    this.flattenedPropertyList != chkItem.flattenedPropertyList ||
                    this.tab.Identifier != chkItem.tab.Identifier ||
                    this.fieldType != chkItem.fieldType ||
                    this.tabType != chkItem.tabType)
                {
                    isEqual = false;
                }
            }

            return isEqual;
        }

        /// <summary>
        /// SetAttributeValue
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="value">value</param>
        protected override void SetAttributeValue(string name, object value)
        {
            // Identifier is kept in the private field and never reaches the base attribute store.
            if (name == "Identifier")
            {
                this.identifier = value as string;
                return;
            }

            base.SetAttributeValue(name, value);
        }

        /// <summary>
        /// GetAttributeValue
        /// </summary>
        /// <param name="name">name</param>
        /// <returns>Returns the AttributeValue</returns>
        protected override object GetAttributeValue(string name)
        {
            // The Identifier value depends on the field type: Property fields report their
            // property type's identifier, Qualifier and DCProperty fields report the stored
            // string, and FlattenedProperty fields rebuild it from the chain.
            if (name == "Identifier")
            {
                switch (this.FieldType)
                {
                    case FieldType.Property:
                        return this.PropertyType.Identifier;
                    case FieldType.Qualifier:
                    case FieldType.DCProperty:
                        return this.identifier;
                    case FieldType.FlattenedProperty:
                        string id = string.Empty;
                        // Joins the chain's identifiers with dots. For example, types with
                        // identifiers RelA, RelB and Prim give "RelA.RelB.Prim"; an empty list
                        // gives an empty string.
                        foreach (IPropertyType propType in this.FlattenedPropertyList)
                        {
                            if (id != string.Empty)
                            {
                                id += ".";
                            }
                            id += propType.Identifier;
                        }
                        return id;
                }
            }
            // Any other name, and an Identifier on a field type not handled above, falls through
            // to the base implementation.
            return base.GetAttributeValue(name);
        }

        /// <summary>
        /// OnReadAttributeValueFromSource
        /// </summary>
        /// <param name="modelItemAttribute">modelItemAttribute</param>
        /// <param name="modelItemCollection">modelItemCollection</param>
        /// <param name="readAttributeValueMode">readAttributeValueMode</param>
        /// <returns>Returns the AttributeValue</returns>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object attrValue = null;

            // Error items read no profile values, so every attribute reads as null for them.
            if (!(this is IErrorItem))
            {
                string fieldName;
                // A resolved flattened field stores its profile settings under the final
                // primitive's identifier, not under the dotted path.
                if (this.FieldType == Model.DataDict.FieldType.FlattenedProperty && this.PropertyType != null)
                {
                    fieldName = this.PropertyType.Identifier;
                }
                else
                {
                    fieldName = this.Identifier;
                }

                switch (modelItemAttribute.SourceName)
                {
                    // Reading this attribute is what creates the three descriptors for
                    // profile-bound fields. Each is built with the profile so it can reach its own
                    // settings, and the collection then raises its changed event.
                    case EntityContainerTypeField.AttrNameFieldDescriptors:
                        EntityContainerTypeFieldDescriptor queryFd =
                            new EntityContainerTypeFieldDescriptor(this.UIProfileInternal, "Query", this);
                        modelItemCollection.Add(queryFd);
                        EntityContainerTypeFieldDescriptor hitlistFd =
                            new EntityContainerTypeFieldDescriptor(this.UIProfileInternal, "Hitlist", this);
                        modelItemCollection.Add(hitlistFd);
                        EntityContainerTypeFieldDescriptor vhFd =
                            new EntityContainerTypeFieldDescriptor(this.UIProfileInternal, "VersionHistory", this);
                        modelItemCollection.Add(vhFd);

                        if (0 < modelItemCollection.Count)
                        {
                            modelItemCollection.OnChanged();
                        }

                        attrValue = modelItemCollection;
                        break;

                    case EntityContainerTypeField.AttrNameDateFormat:
                        object value = this.UIProfileInternal.GetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.DateFormat);
                        // The stored formatter object is converted into the format value exposed
                        // by DateFormat; TimeFormat and DateTimeFormat below do the same with
                        // their own settings.
                        attrValue = ProfileHelper.MapObjectToFormat(value);
                        break;

                    case EntityContainerTypeField.AttrNameTimeFormat:
                        value = this.UIProfileInternal.GetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.TimeFormat);
                        attrValue = ProfileHelper.MapObjectToFormat(value);
                        break;

                    case EntityContainerTypeField.AttrNameDateTimeFormat:
                        value = this.UIProfileInternal.GetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.DateTimeFormat);
                        attrValue = ProfileHelper.MapObjectToFormat(value);
                        break;

                    // Both decimal flags read the single DecimalFormat setting and pull out
                    // different members through MapObjectToTriState.
                    case EntityContainerTypeField.AttrNameShowGroupingSeparatorDecimal:
                        value = this.UIProfileInternal.GetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.DecimalFormat);
                        attrValue = ProfileHelper.MapObjectToTriState(value,
                            typeof(DecimalFormatter),
                            "ShowGroupingSeperator");
                        break;

                    case EntityContainerTypeField.AttrNameFillToPrecisionDecimal:
                        value = this.UIProfileInternal.GetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.DecimalFormat);
                        attrValue = ProfileHelper.MapObjectToTriState(value,
                            typeof(DecimalFormatter),
                            "FillToPrecision");
                        break;

                    // The integer flags work the same way, against the IntegerFormat setting and
                    // IntegerFormatter.
                    case EntityContainerTypeField.AttrNameShowGroupingSeparatorInteger:
                        value = this.UIProfileInternal.GetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.IntegerFormat);
                        attrValue = ProfileHelper.MapObjectToTriState(value,
                            typeof(IntegerFormatter),
                            "ShowGroupingSeperator");
                        break;

                    case EntityContainerTypeField.AttrNameFillToPrecisionInteger:
                        value = this.UIProfileInternal.GetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.IntegerFormat);
                        attrValue = ProfileHelper.MapObjectToTriState(value,
                            typeof(IntegerFormatter),
                            "FillToPrecision");
                        break;

                    case EntityContainerTypeField.AttrNamePrimitiveTypeToDisplay:
                        value = this.UIProfileInternal.GetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.PrimitiveTypeToDisplay);
                        // The profile's UNDEFINED marker is surfaced as null; the write path turns
                        // null or an empty string back into UNDEFINED.
                        if (Lib.Constants.Profile.Value.UNDEFINED.Equals(value))
                        {
                            attrValue = null;
                        }
                        else
                        {
                            attrValue = value;
                        }
                        break;

                    default:
                        attrValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                        break;
                }
            }

            return attrValue;
        }

        /// <summary>
        /// OnWriteAttributeValueToSource
        /// </summary>
        /// <param name="modelItemAttribute">modelItemAttribute</param>
        /// <param name="value">value</param>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            IPrimitiveType primitiveType;
            DataType dataType = DataType.STRING;
            bool isPrimitiveType = false;

            // Identifier is held in memory by SetAttributeValue and is never written to the
            // profile.
            if (modelItemAttribute.SourceName == "Identifier")
            {
                return;
            }

            string fieldName;
            // Qualifier fields have no property type, so isPrimitiveType stays false and none of
            // the format cases below write anything for them. For the three property kinds, a
            // null PropertyType falls back to the field's own identifier.
            if (this.FieldType == Model.DataDict.FieldType.Property || this.FieldType == Model.DataDict.FieldType.FlattenedProperty || this.FieldType == Model.DataDict.FieldType.DCProperty)
            {
                primitiveType = this.PropertyType as IPrimitiveType;
                if (primitiveType != null)
                {
                    isPrimitiveType = true;
                    dataType = primitiveType.DataType;
                }

                fieldName = this.PropertyType != null ? this.PropertyType.Identifier : this.Identifier;
            }
            else
            {
                fieldName = this.Identifier;
            }

            switch (modelItemAttribute.SourceName)
            {
                case EntityContainerTypeField.AttrNameDateFormat:
                    // A date format is stored only for primitives of type DATE; for other types
                    // the value is silently dropped. Time and date-time below follow the same
                    // rule.
                    if (isPrimitiveType && dataType == DataType.DATE)
                    {
                        // The format is mapped to a DateFormatter object, and that object, not the
                        // raw value, is what the profile stores.
                        object dateFormatter = ProfileHelper.MapFormatToObject(
                            value as String,
                            typeof(DateFormatter));

                        this.UIProfileInternal.SetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.DateFormat,
                            dateFormatter);
                    }
                    break;

                case EntityContainerTypeField.AttrNameTimeFormat:
                    if (isPrimitiveType && dataType == DataType.TIME)
                    {
                        object timeFormatter = ProfileHelper.MapFormatToObject(
                            value as String,
                            typeof(TimeFormatter));

                        this.UIProfileInternal.SetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.TimeFormat,
                            timeFormatter);
                    }
                    break;

                case EntityContainerTypeField.AttrNameDateTimeFormat:
                    if (isPrimitiveType && dataType == DataType.DATE_TIME)
                    {
                        object dateTimeFormatter = ProfileHelper.MapFormatToObject(
                            value as String,
                            typeof(DateTimeFormatter));

                        this.UIProfileInternal.SetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.DateTimeFormat,
                            dateTimeFormatter);
                    }
                    break;

                case EntityContainerTypeField.AttrNameShowGroupingSeparatorDecimal:
                    // Decimal flags are written only for DECIMAL primitives. The current
                    // DecimalFormatter is read first and handed to MapTriStateToObject, because
                    // both decimal flags share the one DecimalFormat setting.
                    if (isPrimitiveType && dataType == DataType.DECIMAL)
                    {
                        DecimalFormatter decimalFormatter = this.UIProfileInternal.GetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.DecimalFormat) as DecimalFormatter;

                        object formatter = ProfileHelper.MapTriStateToObject((TriState)value,
                            decimalFormatter,
                            typeof(DecimalFormatter),
                            "ShowGroupingSeperator");

                        this.UIProfileInternal.SetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.DecimalFormat,
                            formatter);
                    }
                    break;

                case EntityContainerTypeField.AttrNameFillToPrecisionDecimal:
                    if (isPrimitiveType && dataType == DataType.DECIMAL)
                    {
                        DecimalFormatter decimalFormatter = this.UIProfileInternal.GetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.DecimalFormat) as DecimalFormatter;

                        object formatter = ProfileHelper.MapTriStateToObject((TriState)value,
                            decimalFormatter,
                            typeof(DecimalFormatter),
                            "FillToPrecision");

                        this.UIProfileInternal.SetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.DecimalFormat,
                            formatter);
                    }
                    break;

                case EntityContainerTypeField.AttrNameShowGroupingSeparatorInteger:
                    // Integer flags follow the same read, map and write sequence against the
                    // shared IntegerFormat setting for INTEGER primitives.
                    if (isPrimitiveType && dataType == DataType.INTEGER)
                    {
                        IntegerFormatter integerFormatter = this.UIProfileInternal.GetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.IntegerFormat) as IntegerFormatter;

                        object formatter = ProfileHelper.MapTriStateToObject((TriState)value,
                            integerFormatter,
                            typeof(IntegerFormatter),
                            "ShowGroupingSeperator");

                        this.UIProfileInternal.SetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.IntegerFormat,
                            formatter);
                    }
                    break;

                case EntityContainerTypeField.AttrNameFillToPrecisionInteger:
                    if (isPrimitiveType && dataType == DataType.INTEGER)
                    {
                        IntegerFormatter integerFormatter = this.UIProfileInternal.GetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.IntegerFormat) as IntegerFormatter;

                        object formatter = ProfileHelper.MapTriStateToObject((TriState)value,
                            integerFormatter,
                            typeof(IntegerFormatter),
                            "FillToPrecision");

                        this.UIProfileInternal.SetProfileSetting(
                            fieldName,
                            PropertyTypeSetting.IntegerFormat,
                            formatter);
                    }
                    break;

                case EntityContainerTypeField.AttrNamePrimitiveTypeToDisplay:
                    // Stored only for Property and DCProperty fields whose property type is not
                    // primitive. Flattened and qualifier fields never write it.
                    if (this.FieldType == Model.DataDict.FieldType.Property ||
                        this.FieldType == Model.DataDict.FieldType.DCProperty)
                    {
                        if (!isPrimitiveType)
                        {
                            object val;
                            // Null and empty both mean no choice and are stored as the profile's
                            // UNDEFINED marker, which the read path turns back into null.
                            if (value == null || String.Empty.Equals(value))
                            {
                                val = Lib.Constants.Profile.Value.UNDEFINED;
                            }
                            else
                            {
                                val = value;
                            }

                            this.UIProfileInternal.SetProfileSetting(
                                fieldName,
                                PropertyTypeSetting.PrimitiveTypeToDisplay,
                                val);
                        }
                    }
                    break;
            }
        }

        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError error = null;

            // All checks here run only when the Mandatory validation bit is requested; otherwise
            // the method returns null.
            if ((validateModeToDo & ValidateMode.Mandatory) != 0)
            {
                // A field in a non-default profile must have a counterpart with the same
                // identifier and field type in the default profile's matching tab.
                if (!Tab.UIProfile.IsDefaultProfile && DefaultProfileField == null)
                {
                    error = new ValidateError(
                        ValidateErrorType.Mandatory,
                        "",
                        DorraTecWS.FormatString( "EntityContainerField.DefaultFieldDoesNotExist", new Object[] { this.Identifier }) );

                    // The failure is also logged verbosely with the field type, field, profile and
                    // project names.
                    string logText = DorraTecWS.FormatString(
                        "DmsUIProfileModelItem.ErrorText.ValidationError",
                        new Object[] {
                            this.TypeText.ToLower(System.Globalization.CultureInfo.InvariantCulture),
                            this.Identifier,
                            this.Tab.UIProfile.Identifier,
                            this.Project.DisplayIdentifier,
                            error.Description });
                    CafeLog.WriteMessage(LogType.LogVerbose, logText, false);
                }

                if (error == null)
                {
                    // The DMS object check runs only after the default-profile check passes, so at
                    // most one error is returned.
                    error = this.ValidateDmsObject();
                }
            }

            return error;
        }

        #endregion

        #region Specific methods

        /// <summary>
        /// Adds the field's name, prefixed according to whether it is a qualifier, to the tab's
        /// Fields setting. A name already in the list is not added twice.
        /// </summary>
        public void AddToCustProfile()
        {
            // get Identifier
            string identifierString = ProfileHelper.PrefixFieldName(this.Identifier, this.FieldType == Model.DataDict.FieldType.Qualifier);
            IList fields = this.UIProfileInternal.GetProfileSetting(
                this.Tab.Identifier,
                EntityContainerSetting.Fields) as IList;

            if (fields != null)
            {
                if (!fields.Contains(identifierString))
                {
                    this.UIProfileInternal.AddProfileSettingValue(
                        this.Tab.Identifier,
                        EntityContainerSetting.Fields,
                        identifierString);
                }
            }
            else
            {
                // No Fields list exists yet for this tab, so the value is added without a
                // duplicate check.
                this.UIProfileInternal.AddProfileSettingValue(
                    this.Tab.Identifier,
                    EntityContainerSetting.Fields,
                    identifierString);
            }
        }

        /// <summary>
        /// Removes the name built exactly as in AddToCustProfile, so the qualifier flag must match
        /// the one used when the name was added.
        /// </summary>
        public void RemoveFromCustProfile()
        {
            // getIdentifier
            string identifierString = ProfileHelper.PrefixFieldName(this.Identifier, this.FieldType == Model.DataDict.FieldType.Qualifier);
            this.UIProfileInternal.RemoveProfileSettingValue(
                this.Tab.Identifier,
                EntityContainerSetting.Fields,
                identifierString);
        }

        /// <summary>
        /// UpdateFrom
        /// </summary>
        /// <param name="mItem">mItem</param>
        /// <param name="copyMode">copyMode</param>
        /// <returns>Returns true on sucess</returns>
        public override bool UpdateFrom(IModelItem mItem, CopyMode copyMode)
        {
            // Base state is copied first; the field-specific members are copied only when the
            // source is also an EntityContainerTypeField.
            bool retVal = base.UpdateFrom(mItem, copyMode);

            EntityContainerTypeField efrmItem = mItem as EntityContainerTypeField;
            if (efrmItem != null)
            {
                this.identifier = efrmItem.identifier;
                this.propertyType = efrmItem.propertyType;
                // Assigns the same collection instance, so both fields then refer to one
                // FlattenedPropertyList object.
                this.flattenedPropertyList = efrmItem.flattenedPropertyList;
                this.tab = efrmItem.tab;
                this.fieldType = efrmItem.fieldType;
                this.tabType = efrmItem.tabType;

            }

            // Each descriptor is pointed back at this field, because the descriptors copied by the
            // base update may still refer to their previous owner.
            foreach (EntityContainerTypeFieldDescriptor fd in this.FieldDescriptors)
            {
                fd.Field = this;
            }

            this.UpdateChangeCounter(efrmItem, copyMode);
            return retVal;
        }

        #endregion

        #region IReferencedModelItem

        public override IModelItem ReferencedModelItem
        {
            // Returns null for Qualifier fields because of the PropertyType getter.
            get { return this.PropertyType; }
        }

        protected override void OnReferencedModelItemChanged(IModelItem baseItem, ChangeMode changeMode)
        {
            // A document-link field follows renames of the item it references by copying that
            // item's identifier. All field types then raise their own changed event.
            if (this.FieldType == FieldType.DCProperty)
            {
                if (this.Identifier != baseItem.Identifier)
                {
                    Identifier = baseItem.Identifier;
                }
            }
            base.OnChanged();
        }

        /// <summary>
        /// RegisterReferencedModelItemChangedEvent
        /// </summary>
        public override void RegisterReferencedModelItemChangedEvent()
        {
            // A flattened field depends on every type in its chain, so one handler is created and
            // attached to each of them. Other field types use the base registration.
            switch (this.FieldType)
            {
                case FieldType.FlattenedProperty:
                    // The handler is stored in the shared field so
                    // UnregisterReferencedModelItemChangedEvent can detach the same delegate
                    // instance.
                    this.referencedModelItemChangedHandler = new ModelItemChangedHandler(OnReferencedModelItemChanged);
                    foreach (IPropertyType propType in this.FlattenedPropertyList)
                    {
                        propType.Changed += this.referencedModelItemChangedHandler;
                    }
                    break;

                default:
                    base.RegisterReferencedModelItemChangedEvent();
                    break;
            }
        }

        /// <summary>
        /// UnregisterReferencedModelItemChangedEvent
        /// </summary>
        public override void UnregisterReferencedModelItemChangedEvent()
        {
            // Detaches the handler from every type in the flattened chain. This assumes the chain
            // has not been replaced since registration, for example by UpdateFrom.
            switch (this.FieldType)
            {
                case FieldType.FlattenedProperty:
                    foreach (IPropertyType propType in this.FlattenedPropertyList)
                    {
                        propType.Changed -= this.referencedModelItemChangedHandler;
                    }
                    break;

                default:
                    base.UnregisterReferencedModelItemChangedEvent();
                    break;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// EntityContainerHasQualifier
        /// </summary>
        private bool EntityContainerHasQualifier
        {
            get
            {
                IEntityContainerTypeTab entityTab = this.Tab as IEntityContainerTypeTab;
                IEntityContainerType ect = entityTab.ReferencedEntityContainerType;
                // True when the tab's referenced container declares at least one qualifier type.
                return (0 < ect.QualifierTypes.Count);
            }
        }

        public FieldType FieldType
        {
            get
            {
                return this.fieldType;
            }
            // Only the enum value is replaced; the identifier, property type and event
            // subscriptions are not recomputed.
            set
            {
                this.fieldType = value;
            }
        }

        /// <summary>
        /// get/set Tab
        /// </summary>
        public ITab Tab
        {
            get
            {
                return this.tab;
            }
            set
            {
                // Any tab that is not an EntityContainerTypeTab is stored as null.
                this.tab = value as EntityContainerTypeTab;
            }
        }

        public TabType TabType
        {
            get
            {
                return this.tabType;
            }
        }

        /// <summary>
        /// get/set IPropertyType
        /// </summary>
        public IPropertyType PropertyType
        {
            get
            {
                // Qualifier fields always report no property type, whatever was stored at
                // construction.
                if (FieldType == FieldType.Qualifier)
                {
                    return null;
                }
                return this.propertyType;
            }
            set
            {
                this.propertyType = value;
            }
        }

        public IModelItemCollection<IPropertyType> FlattenedPropertyList
        {
            get
            {
                return this.flattenedPropertyList;
            }
        }

        public string DateFormat
        {
            get
            {
                // These accessors go through the GetAttributeValue and SetAttributeValue
                // overrides, which pass every name except Identifier on to the base attribute
                // store.
                return this.GetAttributeValue(EntityContainerTypeField.AttrNameDateFormat) as string;
            }
            set
            {
                this.SetAttributeValue(EntityContainerTypeField.AttrNameDateFormat, value);
            }
        }

        public string TimeFormat
        {
            get
            {
                return this.GetAttributeValue(EntityContainerTypeField.AttrNameTimeFormat) as string;
            }
            set
            {
                this.SetAttributeValue(EntityContainerTypeField.AttrNameTimeFormat, value);
            }
        }

        public string DateTimeFormat
        {
            get
            {
                return this.GetAttributeValue(EntityContainerTypeField.AttrNameDateTimeFormat) as string;
            }
            set
            {
                this.SetAttributeValue(EntityContainerTypeField.AttrNameDateTimeFormat, value);
            }
        }

        public TriState ShowGroupingSeparatorDecimal
        {
            get
            {
                // The cast relies on the attribute holding a TriState, which the initial
                // TriState.NULL value and the tri-state mapping on read provide.
                return (TriState)this.GetAttributeValue(EntityContainerTypeField.AttrNameShowGroupingSeparatorDecimal);
            }
            set
            {
                this.SetAttributeValue(EntityContainerTypeField.AttrNameShowGroupingSeparatorDecimal, value);
            }
        }

        public TriState FillToPrecisionDecimal
        {
            get
            {
                return (TriState)this.GetAttributeValue(EntityContainerTypeField.AttrNameFillToPrecisionDecimal);
            }
            set
            {
                this.SetAttributeValue(EntityContainerTypeField.AttrNameFillToPrecisionDecimal, value);
            }
        }

        public TriState ShowGroupingSeparatorInteger
        {
            get
            {
                return (TriState)this.GetAttributeValue(EntityContainerTypeField.AttrNameShowGroupingSeparatorInteger);
            }
            set
            {
                this.SetAttributeValue(EntityContainerTypeField.AttrNameShowGroupingSeparatorInteger, value);
            }
        }

        public TriState FillToPrecisionInteger
        {
            get
            {
                return (TriState)this.GetAttributeValue(EntityContainerTypeField.AttrNameFillToPrecisionInteger);
            }
            set
            {
                this.SetAttributeValue(EntityContainerTypeField.AttrNameFillToPrecisionInteger, value);
            }
        }

        public string PrimitiveTypeToDisplay
        {
            get
            {
                return this.GetAttributeValue(EntityContainerTypeField.AttrNamePrimitiveTypeToDisplay) as string;
            }
            set
            {
                this.SetAttributeValue(EntityContainerTypeField.AttrNamePrimitiveTypeToDisplay, value);
            }
        }

        #endregion

        #region IField Members

        public IFieldDescriptor GetFieldDescriptor(FormType formType)
        {
            // Maps each form type to the descriptor with the matching identifier. Any other form
            // type, or a missing descriptor, yields null.
            switch (formType)
            {
                case FormType.Query:
                    return FieldDescriptors.GetItemByIdentifier("Query") as IFieldDescriptor;
                case FormType.Hitlist:
                    return FieldDescriptors.GetItemByIdentifier("Hitlist") as IFieldDescriptor;
                case FormType.VersionHistory:
                    return FieldDescriptors.GetItemByIdentifier("VersionHistory") as IFieldDescriptor;
                default:
                    return null;
            }
        }

        public IFieldDescriptor QueryFieldDescriptor
        {
            get
            {
                return FieldDescriptors.GetItemByIdentifier("Query") as IFieldDescriptor;
            }
        }

        public IModelItemCollection<IFieldDescriptor> FieldDescriptors
        {
            get
            {
                // Profile-bound fields fill this collection on the first read from source, as
                // handled in OnReadAttributeValueFromSource.
                return this.GetAttributeValue(EntityContainerTypeField.AttrNameFieldDescriptors) as IModelItemCollection<IFieldDescriptor>;
            }
        }

        public override string TypeText
        {
            get
            {
                switch (this.FieldType)
                {
                    case FieldType.Property:
                        // A Property field whose type is not a primitive, including a null type,
                        // is labelled as a relation.
                        if (this.PropertyType is IPrimitiveType)
                            return Model.WS.DorraTecWS.GetString("EntityContainerField.PrimitiveTypeName");
                        else
                            return Model.WS.DorraTecWS.GetString("EntityContainerField.RelationTypeName");
                    case FieldType.Qualifier:
                        return Model.WS.DorraTecWS.GetString("EntityContainerField.QualifierParameterName");
                    case FieldType.DCProperty:
                         return Model.WS.DorraTecWS.GetString("EntityContainerField.DCPropertyName");
                    case FieldType.FlattenedProperty:
                            return Model.WS.DorraTecWS.GetString("EntityContainerField.FlattenedPropertyTypeName");
                }

                // Reached only for a FieldType value not handled above.
                return Model.WS.DorraTecWS.GetString("EntityContainerField.UnknownTypeName");
            }
        }

        public override string DisplayIdentifier
        {
            get
            {
                string displayIdentifier = null;
                // Any field with a non-empty chain, in practice a resolved flattened field, shows
                // bracketed display names joined by dots, for example "[Order].[Customer].[Name]".
                if (this.FlattenedPropertyList.Count > 0)
                {
                    StringBuilder strBuilder = new StringBuilder();
                    foreach (IModelItem mItem in this.FlattenedPropertyList)
                    {
                        if (strBuilder.Length == 0)
                        {
                            strBuilder.Append("[" + mItem.DisplayIdentifier + "]");
                        }
                        else
                        {
                            strBuilder.Append(".[" + mItem.DisplayIdentifier + "]");
                        }
                    }
                    displayIdentifier = strBuilder.ToString();
                }
                else if (this.FieldType == FieldType.Qualifier)
                {
                    // For qualifiers the display text is extracted from the raw Identifier
                    // attribute, because PropertyType is always null for them.
                    displayIdentifier = ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(GetAttributeValue("Identifier") as string);
                    // Qualifier names can have a masked form that is applied only when
                    // MaskNordazaInIdentifiers is set.
                    if (WSAbstractModelItem.MaskNordazaInIdentifiers)
                    {
                        displayIdentifier = WSAbstractModelItem.MaskNordazaInIdentifier(displayIdentifier);
                    }
                }
                else if (this.PropertyType != null)
                {
                    displayIdentifier = this.PropertyType.DisplayIdentifier;
                }
                else
                {
                    // Last resort when no property type is available, such as an unresolved
                    // document-link or flattened field.
                    displayIdentifier = ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(GetAttributeValue("Identifier") as string);
                }

                return displayIdentifier;
            }
        }

        public string EntityTypeDisplayIdentifier
        {
            get
            {
                String retVal = "";
                // Reports which entity type of the container defines this field. It returns an
                // empty string when nothing matches and a "multiple record types" message when
                // more than one does.
                IEntityContainerType ect = this.tab.ReferencedEntityContainerType;
                if (ect != null)
                {
                    String propertyTypeIdentifier = "";
                    // Qualifiers belong to no single entity type, so an empty identifier skips the
                    // search entirely.
                    if (this.FieldType == FieldType.Qualifier)
                    {
                        propertyTypeIdentifier = "";
                    }
                    else if (this.FieldType == FieldType.FlattenedProperty)
                    {
                        if (0 < this.FlattenedPropertyList.Count)
                        {
                            // A flattened field is attributed to the entity type owning its first
                            // relation, so the search looks for the first chain element's
                            // identifier.
                            IPropertyType propertyType = FlattenedPropertyList.GetItemByIndex(0) as IPropertyType;
                            propertyTypeIdentifier = propertyType.Identifier;
                        }
                    }
                    else
                    {
                        propertyTypeIdentifier = this.Identifier;
                    }

                    if (propertyTypeIdentifier != "")
                    {
                        int found = 0;
                        // Each entity type is counted at most once, first by its primitive
                        // descriptors and then by its relation descriptors. The first match
                        // supplies the display name.
                        foreach (IEntityType et in ect.EntityTypes)
                        {
                            bool etFound = false;
                            foreach (IPrimitiveDescriptor pd in et.PrimitiveDescriptors)
                            {
                                if (pd.PropertyType.Identifier == propertyTypeIdentifier)
                                {
                                    etFound = true;
                                    if (retVal == "")
                                    {
                                        retVal = et.DisplayIdentifier;
                                    }
                                    found++;
                                    break;
                                }
                            }
                            if (!etFound)
                            {
                                foreach (IRelationDescriptor rd in et.RelationDescriptors)
                                {
                                    if (rd.PropertyType.Identifier == propertyTypeIdentifier)
                                    {
                                        etFound = true;
                                        if (retVal == "")
                                        {
                                            retVal = et.DisplayIdentifier;
                                        }
                                        found++;
                                        break;
                                    }
                                }
                            }
                        }

                        // Example: if two entity types both have a descriptor for the identifier,
                        // found is 2 and the formatted message replaces the first type's name.
                        if (1 < found)
                        {
                            retVal = Model.WS.DorraTecWS.FormatString("EntityContainerField.MultipleRecordTypes", found);
                        }
                    }
                }
                return retVal;
            }
        }

        public IField DefaultProfileField
        {
            get
            {
                // Searches only while nothing has been cached, so a failed lookup is retried on
                // the next call.
                if (this.defaultProfileField == null)
                {
                    ITab defaultTab = this.Tab.DefaultProfileTab;
                    if (defaultTab != null)
                    {
                        // In the default profile itself, the field is its own default counterpart.
                        if (defaultTab == this.Tab)
                        {
                            this.defaultProfileField = this;
                        }
                        else
                        {
                            foreach (IField field in defaultTab.Fields)
                            {
                                // A match needs the same identifier and the same field type, so a
                                // qualifier and a property that share a name are not paired.
                                if (field is EntityContainerTypeField && field.Identifier == this.Identifier && field.FieldType == this.FieldType)
                                {
                                    this.defaultProfileField = field;
                                    break;
                                }
                            }
                        }
                    }
                }
                return this.defaultProfileField;
            }
        }

        #endregion
    }
}

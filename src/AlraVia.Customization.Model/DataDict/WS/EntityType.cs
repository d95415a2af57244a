/*
 * Maps a DMS entity type between its web-service form (WSEntityType) and an editable model item.
 * OnInitAttributes registers each attribute with the name of its source property. Attribute values
 * are read lazily through OnReadAttributeValueFromSource, which builds the descriptor and index
 * collections by walking the SuperEntityType chain. Writes go through
 * OnWriteAttributeValueToSource, which rebuilds the modified and deleted maps.
 * CreateSourceObjectForCommit packs those maps into the WSEntityType that is committed, and
 * ClearModifiedSourceObjectCollections empties them afterwards. Connect and Disconnect bind the
 * item and its sub items to the data dictionary's type cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlraVia.WSService;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.Project;
using System.Text;
using AlraVia.Customization.Model.DataDict.WSExternal;
using System.Diagnostics;
using AlraVia.Customization.Model.Utils;

namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// This class is a mapper for ixos.dms:EntityType - Untyped Entity Type.
    /// </summary>
    public class EntityType : Type, IEntityType
    {
        /// <summary>
        /// Keyed by descriptor identifier, this map holds the WS objects to commit for new or
        /// modified own primitive descriptors, plus delete objects for primitive descriptors that
        /// exist in the source but not in the collection. It is null until first written through
        /// WSPrimitiveDescriptorsModifiedMap and again after ClearModifiedSourceObjectCollections.
        /// </summary>
        protected IDictionary<String, WSPropertyDescriptor>
            wsPrimitiveDescriptorsModifiedMap;

        /// <summary>
        /// Same as the primitive map, but for relation descriptors. It is filled by the
        /// RelationDescriptors branch of OnWriteAttributeValueToSource.
        /// </summary>
        protected IDictionary<String, WSPropertyDescriptor>
            wsRelationDescriptorsModifiedMap;

        /// <summary>
        /// Keyed by index identifier, this map holds the WS index definitions created for new or
        /// modified own index definitions. CreateSourceObjectForCommit places them after the
        /// deletions.
        /// </summary>
        protected IDictionary<String, WSIndexDefinition>
            wsIndexDefinitionsModifiedMap;

        /// <summary>
        /// Holds delete objects for index definitions that were removed. It also holds the old
        /// source version of every modified definition, so a changed index is committed as a delete
        /// plus a re-create.
        /// </summary>
        protected IDictionary<String, WSIndexDefinition>
            wsIndexDefinitionsDeletedMap;

        /// <summary>
        /// Static and shared by all instances. OnInitAttributes sets it from whether the backend
        /// type map knows ixos.dms:DefaultRMType, so the last initialisation decides for every
        /// entity type. Until then it is null, and DefaultRecordsManagementClassName throws on
        /// .Value.
        /// </summary>
        private static bool? recordsManagementSupported = null;
        /// <summary>
        /// Static like recordsManagementSupported. It is set by OnInitAttributes from the presence
        /// of ixos.dms:PartitionClass and read by the PartitionClass accessors, which throw while
        /// it is still null.
        /// </summary>
        private static bool? partitionClassSupported = null;
        /// <summary>
        /// Unlike the other two constructors, this one does not subscribe EntityType_Changed, so
        /// the DefaultArchive reset for content-less types does not happen for instances built this
        /// way.
        /// </summary>
        public EntityType() { }

        /// <summary>
        /// Wraps an existing backend entity type. The Changed subscription keeps DefaultArchive
        /// cleared while CanHaveContent is false.
        /// </summary>
        public EntityType(WSEntityType wsEntityType)
            : base(wsEntityType)
        {
            Changed += new ModelItemChangedHandler(EntityType_Changed);
        }

        /// <summary>
        /// Builds a new entity type that has no backend object yet. The parent is set to
        /// ixos.dms:Entity before the descriptor collections are filled.
        /// </summary>
        public EntityType(String identifier)
            : base(identifier, false)
        {
            Changed += new ModelItemChangedHandler(EntityType_Changed);
            // If the root type cannot be found or is not an IEntityType, the cast yields null and
            // the new type starts with no super type.
            IEntityType e = DataDict.GetTypeByIdentifier("ixos.dms:Entity") as IEntityType;
            // This must come before the Init calls below, because they walk SuperEntityType to
            // collect the inherited descriptors and index definitions.
            SetAttributeValue("SuperEntityType", e);

            // Make the inherited property descriptors persistant and savable
            this.InitPrimitiveDescriptors(this.PrimitiveDescriptors, ReadAttributeValueMode.OnlyAttribute);
            // OnlyAttribute makes the Init methods simply append what they collect instead of
            // merging it with existing entries.
            this.InitRelationDescriptors(this.RelationDescriptors, ReadAttributeValueMode.OnlyAttribute);
            this.InitIndexDefinitions(this.IndexDefinitions);

            // Switch back the loaded flag to loaded state as ItemCollectionAttribute is in not-initialized
            // state, after InitPrimitiveDescriptors(), InitRelationDescriptors() and InitIndexDefinitions().
            IModelItemAttribute modelItemAttribute = null;
            // Attributes is indexed by attribute name. The three names must match those registered
            // in OnInitAttributes, or the indexer finds nothing to flag.
            modelItemAttribute = Attributes["PrimitiveDescriptors"];
            modelItemAttribute.Loaded = true;
            modelItemAttribute = Attributes["RelationDescriptors"];
            modelItemAttribute.Loaded = true;
            modelItemAttribute = Attributes["IndexDefinitions"];
            modelItemAttribute.Loaded = true;
        }

        #region IEntityType specific
        #region public properties
        /// <summary>
        /// Gets the PrimitiveDescriptors
        /// </summary>
        public IModelItemCollection<IPrimitiveDescriptor> PrimitiveDescriptors
        {
            get
            {
                // Resolved through the attribute of the same name. Its source reading is handled
                // by the PrimitiveDescriptors case of OnReadAttributeValueFromSource, which merges
                // own, inherited and core descriptors.
                return GetAttributeValue("PrimitiveDescriptors")
                    as IModelItemCollection<IPrimitiveDescriptor>;
            }
        }
        /// <summary>
        /// Creates a new PrimitiveDescriptor object.
        /// </summary>
        /// <param name="primitiveType">The primitive type.</param>
        /// <returns>The IPrimitiveDescriptor object.</returns>
        public IPrimitiveDescriptor CreatePrimitiveDescriptor(IPrimitiveType primitiveType)
        {
            // The descriptor is not added to PrimitiveDescriptors here. Marking it New is what
            // makes FillWSPropertyDescriptorsModifiedMap include it once the caller adds it and
            // saves.
            IPrimitiveDescriptor result = new PrimitiveDescriptor(primitiveType);
            result.State = ModelItemState.New;
            return result;
        }

        /// <summary>
        /// Gets the RelationDescriptors
        /// </summary>
        public IModelItemCollection<IRelationDescriptor> RelationDescriptors
        {
            get
            {
                // Filled by InitRelationDescriptors, which assigns each descriptor its relation
                // type resolved from the data dictionary.
                return GetAttributeValue("RelationDescriptors")
                    as IModelItemCollection<IRelationDescriptor>;
            }
        }

        /// <summary>
        /// Creates a new RelationDescriptor object.
        /// </summary>
        /// <param name="relationType">The relation type.</param>
        /// <returns>The IRelationDescriptor object.</returns>
        public IRelationDescriptor CreateRelationDescriptor(IRelationType relationType)
        {
            // Returned detached, like CreatePrimitiveDescriptor. The New state puts it into the
            // relation modified map on write.
            RelationDescriptor result = new RelationDescriptor(relationType);
            result.State = ModelItemState.New;
            return result;
        }

        /// <summary>
        /// Gets the IndexDefinitions
        /// </summary>
        public IModelItemCollection<IIndexDefinition> IndexDefinitions
        {
            get
            {
                // Filled by InitIndexDefinitions from this type and every ancestor. Inherited
                // entries carry Inherited = true and are never written back.
                return GetAttributeValue("IndexDefinitions")
                    as IModelItemCollection<IIndexDefinition>;
            }
        }

        /// <summary>
        /// Creates a new IndexDefinition object.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <returns>The IIndexDefinition object.</returns>
        public IIndexDefinition CreateIndexDefinition(String identifier)
        {
            // Unlike the descriptor factories, this does not set a state; the caller must do that
            // before the index is picked up as New or Modified on save.
            IIndexDefinition result = new IndexDefinition(identifier);
            return result;
        }

        /// <summary>
        /// Gets the Filtes
        /// </summary>
        public IModelItemCollection<IFilter> Filters
        {
            get
            {
                // Filters are not inherited. The Filters case of OnReadAttributeValueFromSource
                // selects them from the edit context by type name.
                return GetAttributeValue("Filters")
                    as IModelItemCollection<IFilter>;
            }
        }

        #region ISourceEntityType
        /// <summary>
        /// Creates a new Filter object.
        /// </summary>
        /// <param name="identifier">The unique identifier of the filter.</param>
        /// <returns>The IFilter object</returns>
        public IFilter CreateFilter(String identifier)
        {
            // The filter is created against this entity type but not added to Filters. The
            // caller's identifier becomes its NameOfConfiguration, not its Identifier.
            IFilter result = new Filter(this);
            result.FilterDescription = "";
            result.NameOfConfiguration = identifier;
            // Order is one past the highest existing order. For orders 1, 4 and 2 the new filter
            // gets 5; with no filters it gets 1.
            long maxOrder = 0;
            foreach (IFilter filter in Filters)
            {
                if (maxOrder < filter.Order)
                {
                    maxOrder = filter.Order;
                }
            }
            result.Order = maxOrder + 1;
            return result;
        }
        #endregion

        /// <summary>
        /// Gets or sets the SuperEntityType
        /// </summary>
        public IEntityType SuperEntityType
        {
            get
            {
                // The source stores only the identifier string. OnReadAttributeValueFromSource
                // resolves it to the type object, so this yields null when the identifier is
                // unknown.
                IEntityType result = GetAttributeValue("SuperEntityType") as IEntityType;
                return result;
            }
            set
            {
                SetAttributeValue("SuperEntityType", value);
            }
        }

        /// <summary>
        /// Gets or sets the DefaultACL
        /// </summary>
        public IACL DefaultACL
        {
            get
            {
                return GetAttributeValue("DefaultACL") as IACL;
            }
            set
            {
                SetAttributeValue("DefaultACL", value);
            }
        }

        /// <summary>
        /// Expects DefaultACL to be set. Every ACE is re-created with the same user or group id and
        /// access right in a fresh ACL from CreateAcl, so later edits to the result leave the
        /// default ACL untouched.
        /// </summary>
        public IACL CreateAclFromDefaultAcl()
        {
            IACL acl = CreateAcl();
            long tSUserOrGroupId;
            AccessRights accessRight;
            IACE tSACE;
            foreach (IACE defaultAce in DefaultACL.Aces)
            {
                tSUserOrGroupId = defaultAce.UserOrGroupId;
                accessRight = defaultAce.AccessRight;
                tSACE = new ACE(tSUserOrGroupId, accessRight);
                acl.Aces.Add(tSACE);
            }
            return acl;
        }

        /// <summary>
        /// Gets or sets the default Archive value.
        /// </summary>
        public string DefaultArchive
        {
            get
            {
                return GetAttributeValue("DefaultArchive") as string;
            }
            set
            {
                SetAttributeValue("DefaultArchive", value);
            }
        }

        /// <summary>
        /// Gets or sets the IsFinal property value (flag if object might be modified)
        /// </summary>
        public bool IsFinal
        {
            get
            {
                // This is a direct unboxing cast, so the attribute must always hold a Boolean; its
                // initial value is true.
                return (bool)GetAttributeValue("IsFinal");
            }
            set
            {
                SetAttributeValue("IsFinal", value);
            }
        }

        /// <summary>
        /// Gets or sets the IsVersionable property value (flag if new version is created if content modified)
        /// </summary>
        public bool IsVersionable
        {
            get
            {
                // Like IsFinal, this relies on the attribute holding a Boolean, with true as the
                // initial value.
                return (bool)GetAttributeValue("IsVersionable");
            }
            set
            {
                SetAttributeValue("IsVersionable", value);
            }
        }

        /// <summary>
        /// Gets or sets the DefaultRenditionFormat property value.
        /// </summary>
        public string DefaultRenditionFormat
        {
            get
            {
                return GetAttributeValue("DefaultRenditionFormat") as string;
            }
            set
            {
                SetAttributeValue("DefaultRenditionFormat", value);
            }
        }

        /// <summary>
        /// Gets or sets the DefaultDelivery property value.
        /// </summary>
        public DefaultDelivery DefaultDelivery
        {
            get
            {
                // Source reads convert the stored number with Enum.ToObject, so the unboxing here
                // receives a DefaultDelivery and not a raw long.
                return (DefaultDelivery)GetAttributeValue("DefaultDelivery");
            }
            set
            {
                SetAttributeValue("DefaultDelivery", value);
            }
        }

        /// <summary>
        /// Gets or sets the Content property value.
        /// </summary>
        public bool CanHaveContent
        {
            get
            {
                // This attribute is registered ReadOnly, so the setter below depends on how the
                // attribute layer treats ReadOnly values.
                return (bool)GetAttributeValue("CanHaveContent");
            }
            set
            {
                SetAttributeValue("CanHaveContent", value);
            }
        }

        /// <summary>
        /// Gets or sets the RetentionPeriod property value.
        /// </summary>
        public Object RetentionPeriod
        {
            get
            {
                // Returned untyped. The attribute type is Int64 and null means no retention
                // period; RetentionPeriodValidator checks the range.
                return GetAttributeValue("RetentionPeriod");
            }
            set
            {
                SetAttributeValue("RetentionPeriod", value);
            }
        }


        /// <summary>
        /// When the backend lacks the records-management type, the getter returns an empty string
        /// and the setter silently drops the value. The attribute is then never registered, so it
        /// must not be touched.
        /// </summary>
        public string DefaultRecordsManagementClassName
        {
            get
            {
                // Reads the static flag, which is only non-null after some instance's
                // OnInitAttributes has run.
                if (recordsManagementSupported.Value)
                    return (string)GetAttributeValue("DefaultRecordsManagementClassName");
                else
                    return "";
            }

            set
            {
                if (recordsManagementSupported.Value)
                    SetAttributeValue("DefaultRecordsManagementClassName", value);
            }
        }

        /// <summary>
        /// Gets or sets the IsBurningDisabled property value.
        /// </summary>
        public bool IsBurningDisabled
        {
            get
            {
                return (bool)GetAttributeValue("IsBurningDisabled");
            }
            set
            {
                SetAttributeValue("IsBurningDisabled", value);
            }
        }

        /// <summary>
        /// Gets or sets the PartitionClass property value.
        /// </summary>
        public string PartitionClass
        {
            get
            {
                // Like the records-management class, this is gated by a static flag. Without
                // backend support the value reads as an empty string and writes are ignored.
                if (partitionClassSupported.Value)
                    return (string)GetAttributeValue("PartitionClass");
                else
                    return "";
            }
            set
            {
                if (partitionClassSupported.Value)
                    SetAttributeValue("PartitionClass", value);
            }
        }

        /// <summary>
        /// Gets or sets the Watermark object.
        /// </summary>
        public IWatermark Watermark
        {
            get
            {
                // The value is parsed from the WatermarkAsXmlText source string by the Watermark
                // case of OnReadAttributeValueFromSource.
                return GetAttributeValue("Watermark") as IWatermark;
            }
            set
            {
                SetAttributeValue("Watermark", value);
            }
        }

        /// <summary>
        /// The new watermark is not attached. Assigning it to Watermark makes
        /// OnWriteAttributeValueToSource serialise it into the ixos.dms:Watermark property.
        /// </summary>
        public IWatermark CreateWatermark()
        {
            return new Watermark();
        }

        public AnnotationRendition AnnotationRendition
        {
            get
            {
                // Like DefaultDelivery, a missing source value is read as 1 before the enum
                // conversion.
                return (AnnotationRendition)GetAttributeValue("AnnotationRendition");
            }
            set
            {
                SetAttributeValue("AnnotationRendition", value);
            }
        }

        public IAuditRecordEvents AuditRecordEvents
        {
            get
            {
                // This value comes from the edit context's audit map, matched on this type's
                // identifier, and not from a property of the entity type itself.
                return GetAttributeValue("AuditRecordEvents") as IAuditRecordEvents;
            }
            set
            {
                SetAttributeValue("AuditRecordEvents", value);
            }
        }

        public IAuditRecordEvents CreateAuditRecordEvents()
        {
            // The events object is linked to this type by the identifier passed in, and it gets a
            // fresh GUID string as its own identifier. It is not assigned to AuditRecordEvents
            // here.
            IAuditRecordEvents auditRecordEvents = new AuditRecordEvents(this.Identifier);
            auditRecordEvents.Identifier = System.Guid.NewGuid().ToString();
            return auditRecordEvents;
        }

        public long AuditPDMSEvents
        {
            get
            {
                // Reads 0 when no audit record events object exists.
                long pdmsEvents = 0;
                IAuditRecordEvents mySgmlAuditRecordEvents = this.AuditRecordEvents;
                if (mySgmlAuditRecordEvents != null)
                    pdmsEvents = mySgmlAuditRecordEvents.PDMSEvents;
                return pdmsEvents;
            }
            set
            {
                IAuditRecordEvents mySgmlAuditRecordEvents = this.AuditRecordEvents;
                // An events object is created only for a nonzero value. Setting 0 with no object
                // does nothing; setting 5 with no object creates one, assigns it through
                // AuditRecordEvents and stores 5.
                if ((value != 0) && (mySgmlAuditRecordEvents == null))
                {
                    IModel currentModel = this.Model;
                    mySgmlAuditRecordEvents = CreateAuditRecordEvents();
                    this.AuditRecordEvents = mySgmlAuditRecordEvents;
                }
                if (mySgmlAuditRecordEvents != null)
                    mySgmlAuditRecordEvents.PDMSEvents = value;
            }
        }

        public long AuditContextEvents
        {
            get
            {
                // Same fallback as AuditPDMSEvents: 0 while no events object exists.
                long contextEvents = 0;
                IAuditRecordEvents mySgmlAuditRecordEvents = this.AuditRecordEvents;
                if (mySgmlAuditRecordEvents != null)
                    contextEvents = mySgmlAuditRecordEvents.ContextEvents;
                return contextEvents;
            }
            set
            {
                IAuditRecordEvents mySgmlAuditRecordEvents = this.AuditRecordEvents;
                // Same lazy creation as AuditPDMSEvents: a nonzero value creates and assigns an
                // events object, and zero with no object is dropped.
                if ((value != 0) && (mySgmlAuditRecordEvents == null))
                {
                    IModel currentModel = this.Model;
                    mySgmlAuditRecordEvents = CreateAuditRecordEvents();
                    this.AuditRecordEvents = mySgmlAuditRecordEvents;
                }
                if (mySgmlAuditRecordEvents != null)
                    mySgmlAuditRecordEvents.ContextEvents = value;
            }
        }

        public IFilter AuditFilter
        {
            get
            {
                // Returns the first filter whose action handler is the audit handler class and
                // whose identifier does not start with "ixos.dms". If there is none, it returns
                // null.
                IFilter filter = null;
                foreach (IFilter f in Filters)
                {
                    if ((f.ActionHandler == "ixos.dms.filter.handler.AuditActionHandler.class") &&
                        !f.Identifier.StartsWith("ixos.dms"))
                    {
                        filter = f;
                        break;
                    }
                }
                return filter;
            }
        }


        #endregion


        /// <summary>
        /// Gets a list of the dependent Items (without sub items)
        /// </summary>
        public ICollection DependentItems
        {
            get
            {
                // Keyed by identifier, so each related type appears once even when several
                // relations lead to it.
                Hashtable targetEntityTypes = new Hashtable();
                GetTargetEntityTypes(this, targetEntityTypes);
                return targetEntityTypes.Values;
            }
        }

        /// <summary>
        /// Collects the folder property types of the given DocuLink folder that involve this entity
        /// type. These are non-key ones matching its primitive descriptors, ones matching its
        /// relation descriptors (inherited included), and source-side relation property types whose
        /// source entity type is this one.
        /// </summary>
        public IModelItemCollection GetReferencingItem(IDocuLinkNode docuLinkFolder)
        {
            // add IPropertyTypes to the list
            IModelItemCollection<IModelItem> referencingProperties = new ModelItemCollection<IModelItem>();

            IModelItemCollection allPropertyTypes = docuLinkFolder.AllPropertyTypes;

            // primitive types
            foreach (IPrimitiveDescriptor primitiveDescriptor in PrimitiveDescriptors)
            {
                IDocuLinkFolderPropertyType docuLinkFolderPropertyType =
                    allPropertyTypes.GetItemByIdentifier(primitiveDescriptor.Identifier) as
                    IDocuLinkFolderPropertyType;

                // Key properties of the folder are left out, and only the primitive descriptors
                // are filtered this way.
                if ((docuLinkFolderPropertyType != null) && (!docuLinkFolderPropertyType.IsKeyProperty))
                {
                    referencingProperties.Add(docuLinkFolderPropertyType);
                }
            }

            // relations (inherited or not)
            foreach (IRelationDescriptor relationDescriptor in RelationDescriptors)
            {
                IDocuLinkFolderPropertyType docuLinkFolderPropertyType =
                    allPropertyTypes.GetItemByIdentifier(relationDescriptor.Identifier) as
                    IDocuLinkFolderPropertyType;
                if (docuLinkFolderPropertyType != null)
                {
                    referencingProperties.Add(docuLinkFolderPropertyType);
                }
            }

            // add PropertyTypes used as target in relation
            foreach (IDocuLinkFolderPropertyType docuLinkFolderPropertyType in docuLinkFolder.AllPropertyTypes)
            {
                IDocuLinkPropertyType docuLinkPropertyType = docuLinkFolderPropertyType.DocuLinkPropertyType;
                if (docuLinkPropertyType != null)
                {
                    IPropertyType propertyType = docuLinkPropertyType.PropertyType;
                    // Only relation types seen from their source side count, and only when this
                    // entity type is that source. A relation whose source is another type stays
                    // out, even if it targets this one.
                    if (propertyType is IRelationType &&
                        propertyType.SourceType == SourceType.Source)
                    {
                        IRelationType relationType = propertyType as IRelationType;

                        if (relationType.SourceEntityType.Identifier ==
                            Identifier)
                        {
                            referencingProperties.Add(docuLinkFolderPropertyType);
                        }
                    }
                }
            }
            return referencingProperties;
        }

        #endregion

        #region IModelObject specific
        /// <summary>
        /// Converts the ModelObject to a string.
        /// </summary>
        /// <returns>The textual form of the object.</returns>
        public override string ToString()
        {
            // Goes through DisplayIdentifier, so external types print their shortened name.
            return DisplayIdentifier;
        }

        public override string DisplayIdentifier
        {
            get
            {
                // Identifiers from external data dictionaries are reduced to their entity-type
                // display part. Any other identifier is returned unchanged. The setter stores
                // whatever it is given.
                if (ExternalDataDictionariesUtil.IsExternalIdentifier(base.DisplayIdentifier))
                    return ExternalDataDictionariesUtil.ExtractExternalEntityTypeDisplayIdentifier(base.DisplayIdentifier);
                return base.DisplayIdentifier;
            }
            set
            {
                base.DisplayIdentifier = value;
            }
        }
        #endregion

        #region IEntity specific
        /// <summary>
        /// Gets the textual form of the IEntity
        /// </summary>
        public override string TypeText
        {
            get
            {
                // Localized label taken from the resource key DisplayType.EntityType.
                return DorraTec.GetString("DisplayType.EntityType");
            }
        }
        /// <summary>
        /// Gets the identifier of the type of the IEntity.
        /// </summary>
        public override string EntityTypeIdentifier
        {
            get
            {
                return "ixos.dms:EntityType";
            }
        }
        #endregion

        #region AbstractModelItem override
        /// <summary>
        /// Registers every attribute with its model name and source property name. The base
        /// attributes come first, so the overrides below can rely on them. Two attributes are
        /// registered only when the backend type map offers them.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attribute;

            // The source holds an identifier string. The ixos.dms:SuperEntityType case of
            // OnReadAttributeValueFromSource turns it into the type object.
            attribute = AddAttribute(attributeCollection, "SuperEntityType", "ixos.dms:SuperEntityType");
            attribute.InitialValue = null;
            attribute.Type = typeof(String); // NOTE: for ReadAttributeValueForSave
            attribute.EnableValidation = false;
            attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "DefaultArchive", "ixos.dms:DefaultArchive");
            attribute.InitialValue = string.Empty;
            attribute.IsMandatory = false;
            attribute.Type = typeof(String);
            attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "IsFinal", "ixos.dms:Final");
            attribute.InitialValue = true;
            attribute.Type = typeof(Boolean);
            attribute.EnableValidation = false;
            attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "IsVersionable", "ixos.dms:Versionable");
            attribute.InitialValue = true;
            attribute.Type = typeof(Boolean);
            attribute.EnableValidation = false;
            attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "DefaultRenditionFormat", "ixos.dms:DefaultRenditionFormat");
            attribute.InitialValue = null;
            attribute.Type = typeof(String);
            attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "DefaultDelivery", "ixos.dms:DefaultDelivery");
            attribute.InitialValue = DefaultDelivery.AlwaysAvailable;
            attribute.Type = typeof(DefaultDelivery);
            attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "CanHaveContent", "ixos.dms:CanHaveContent");
            attribute.InitialValue = true;
            // ReadOnly: whether a type can have content is taken from the source and not edited
            // here. EntityType_Changed depends on it.
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.Type = typeof(Boolean);
            attribute.EnableValidation = false;
            attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "RetentionPeriod", "ixos.dms:RetentionPeriod");
            attribute.InitialValue = null;
            attribute.Type = typeof(Int64);
            // Limits non-null values to the range -3 to 32767; see RetentionPeriodValidator.
            attribute.Validator = new RetentionPeriodValidator();
            attribute.EnableWriteThrough = false;


            // The attribute only exists when the backend type map contains the key. The static
            // flag records the outcome for the property accessors.
            if (WSEntity.wsTypesMap.ContainsKey("ixos.dms:DefaultRMType"))
            {
                attribute = AddAttribute(attributeCollection, "DefaultRecordsManagementClassName", "ixos.dms:DefaultRMType");
                attribute.InitialValue = null;
                attribute.Type = typeof(string);
                attribute.EnableWriteThrough = false;
                recordsManagementSupported = true;
            }
            else
                recordsManagementSupported = false;

            attribute = AddAttribute(attributeCollection, "IsBurningDisabled", "ixos.dms:BurningDisabled");
            attribute.InitialValue = false;
            attribute.Type = typeof(Boolean);
            attribute.EnableValidation = false;
            attribute.EnableWriteThrough = false;

            // Added only with backend support. The flag set here gates the PartitionClass
            // accessors, which have no attribute to read otherwise.
            if (WSEntity.wsTypesMap.ContainsKey("ixos.dms:PartitionClass"))
            {
                //  If Partition Class is not empty, it must not be only space(s), must not contain any leading or trailing space(s).
                attribute = AddAttribute(attributeCollection, "PartitionClass", "ixos.dms:PartitionClass");
                attribute.InitialValue = null;
                attribute.Type = typeof(string);
                attribute.EnableWriteThrough = false;
                partitionClassSupported = true;
                GenericModelItemAttributeValidator v = new GenericModelItemAttributeValidator();
                v.MaxLength = 80; // the maximum the in-pace database column is designed for
                // The pattern accepts the empty string, one non-space character, or text that
                // starts and ends with non-whitespace. So "", "A" and "A B" pass, while " ", " A"
                // and "A " fail.
                v.RegularExpression = "(^$)|(^\\S$)|(^[\\S].*[\\S]$)";
                v.RegularExpressionMessage = AlraVia.Customization.Model.WS.DorraTecWS.GetString("EntityType.Validate.PartitionClassLeadingTrailingWhites");
                attribute.Validator = v;
            }
            else
                partitionClassSupported = false;

            attribute = AddAttribute(attributeCollection, "AnnotationRendition", "ixos.dms:AnnotationRendition");
            attribute.InitialValue = AnnotationRendition.None;
            attribute.Accessibility = Accessibility.AllOptional;
            attribute.Type = typeof(AnnotationRendition);
            attribute.EnableWriteThrough = false;

            // No source property name is given. Its value comes from the edit context's audit map
            // in OnReadAttributeValueFromSource, and writes connect the events object as a sub
            // item.
            attribute = AddModelItemAttribute(attributeCollection, "AuditRecordEvents", typeof(IAuditRecordEvents), false);
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.AllOptional;
            attribute.Type = typeof(AuditRecordEvents);
            attribute.EnableWriteThrough = true;


            // Holds the raw XML of ixos.dms:Watermark. The Watermark attribute below is parsed
            // from this string on read, and on write the XML goes back into the same property.
            attribute = AddAttribute(attributeCollection, "WatermarkAsXmlText", "ixos.dms:Watermark", false);
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.AllOptional;
            attribute.Type = typeof(string);
            attribute.EnableWriteThrough = false;

            // This object view of the watermark is produced from WatermarkAsXmlText. Writing it
            // serialises the object back through watermark.XmlString.
            attribute = AddModelItemAttribute(attributeCollection, "Watermark", typeof(IWatermark), false) as AbstractSingleValue;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.AllOptional;
            attribute.Type = typeof(Watermark);
            attribute.EnableWriteThrough = false;

            // PrimitiveDescriptors is keyed by Identifier, while the relation, index and filter
            // collections below are keyed by Name. Their contents are built in
            // OnReadAttributeValueFromSource and not from a single source property.
            AddGenericModelItemCollectionAttribute(attributeCollection, "PrimitiveDescriptors", typeof(IPrimitiveDescriptor),
                PersistenceMode.None,
                ModelItemCollectionKeyMode.Identifier,
                false, true, true, false, Accessibility.AllOptional, false, false, true);

            AddGenericModelItemCollectionAttribute(attributeCollection, "RelationDescriptors", typeof(IRelationDescriptor),
                PersistenceMode.None,
                ModelItemCollectionKeyMode.Name,
                false, true, true, false, Accessibility.AllOptional, false, false, true);

            AddGenericModelItemCollectionAttribute(attributeCollection, "IndexDefinitions", typeof(IIndexDefinition),
                PersistenceMode.None,
                ModelItemCollectionKeyMode.Name,
                false, false, true, false, Accessibility.AllOptional, false, false, true);

            AddGenericModelItemCollectionAttribute(attributeCollection, "Filters", typeof(IFilter),
                PersistenceMode.None,
                ModelItemCollectionKeyMode.Name,
                false, false, true, false, Accessibility.AllOptional, false, false, true);


            // The default ACL is a sub item held as a model item attribute. Connect and Disconnect
            // attach and detach it, and CreateSourceObjectForCommit checks its state.
            attribute = AddModelItemAttribute(attributeCollection, "DefaultACL", typeof(IACL), false);
            attribute.IsPersistent = true;
            attribute.Accessibility = Accessibility.AllOptional;
            attribute.Browsable = false;
            attribute.EnableWriteThrough = false;
        }

        /// <summary>
        /// Runs only once while unconnected. parentModelItem must be a DataDictionary. The cached
        /// WS type is reused if present: it is unmarked if pending deletion and linked back to this
        /// item. Otherwise a create/update object is made and cached. Then all sub items are
        /// connected.
        /// </summary>
        public override void Connect(IModelItem parentModelItem)
        {
            if (!Connected)
            {
                base.Connect(parentModelItem);

                DataDictionary dataDictionary = parentModelItem as DataDictionary;
                WSEntityType tSEntityType = dataDictionary.GetWSTypeFromCache(this.Identifier) as WSEntityType;

                if (tSEntityType != null)
                {
                    if (tSEntityType.MarkedForDelete)
                        tSEntityType.Unmark();
                    tSEntityType.modelItem = this;
                }
                else
                {
                    // CreateSourceObjectForCreateUpdate reads SuperEntityType.Identifier when the
                    // action is Create, so a new type needs its super type set before it is
                    // connected.
                    tSEntityType = CreateSourceObjectForCreateUpdate() as WSEntityType;
                    tSEntityType.identifier = this.Identifier;
                    dataDictionary.AddTypeToCache(tSEntityType);
                }

                // The source object is set before the sub items connect, so they attach to this
                // type's WS object.
                this.SourceObject = tSEntityType;

                foreach (IPrimitiveDescriptor primitiveDescriptor in PrimitiveDescriptors)
                {
                    ConnectDmsSubItem(primitiveDescriptor);
                }

                foreach (IRelationDescriptor relationDescriptor in RelationDescriptors)
                {
                    ConnectDmsSubItem(relationDescriptor);
                }

                // The loop variable is the concrete IndexDefinition, so every entry in
                // IndexDefinitions must be of that class.
                foreach (IndexDefinition indexDefinition in IndexDefinitions)
                {
                    ConnectDmsSubItem(indexDefinition);
                }

                foreach (IFilter filter in Filters)
                {
                    ConnectDmsSubItem(filter);
                }

                if (this.AuditRecordEvents != null)
                {
                    ConnectDmsSubItem(this.AuditRecordEvents);
                }
                // ACL
                if (this.DefaultACL != null)
                {
                    // DefaultACL must be the concrete ACL class, because Connect is called on it
                    // directly.
                    ACL tSaCL = this.DefaultACL as ACL;
                    tSaCL.Connect(this);
                }
            }
        }

        /// <summary>
        /// Does the reverse of Connect. Sub items and the ACL are detached while SourceObject is
        /// still set. Then the type leaves the dictionary cache, the source object is dropped, and
        /// the base disconnect runs last.
        /// </summary>
        public override void Disconnect(IModelItem parentModelItem)
        {
            if (Connected)
            {
                // primitive types
                foreach (IPrimitiveDescriptor pd in PrimitiveDescriptors)
                {
                    DisconnectDmsSubItem(pd);
                }

                // relation types
                foreach (IRelationDescriptor rd in RelationDescriptors)
                {
                    DisconnectDmsSubItem(rd);
                }

                // index definitions
                foreach (IndexDefinition id in IndexDefinitions)
                {
                    DisconnectDmsSubItem(id);
                }

                // filters
                foreach (IFilter filter in Filters)
                {
                    DisconnectDmsSubItem(filter);
                }

                if (this.AuditRecordEvents != null)
                {
                    DisconnectDmsSubItem(this.AuditRecordEvents);
                }

                // ACL
                if (this.DefaultACL != null)
                {
                    ACL tSaCL = this.DefaultACL as ACL;
                    tSaCL.Disconnect(this);
                }

                DataDictionary dataDictionary = parentModelItem as DataDictionary;
                // parentModelItem must again be a DataDictionary. The cache entry is removed by
                // this type's current Identifier.
                dataDictionary.DeleteTypeFromCache(Identifier);

                SourceObject = null;
                base.Disconnect(parentModelItem);
            }
        }

        /// <summary>
        /// Null and already-connected items are skipped. Only the five listed concrete kinds are
        /// connected, and any other item is ignored.
        /// </summary>
        public override void ConnectDmsSubItem(IModelItem item)
        {
            if (item != null && (!item.Connected))
            {
                if (item is PrimitiveDescriptor ||
                    item is RelationDescriptor ||
                    item is IndexDefinition ||
                    item is Filter ||
                    item is AuditRecordEvents)
                {
                    WSAbstractModelItem wsAbstractModelItem = item as WSAbstractModelItem;
                    wsAbstractModelItem.Connect(this);
                }
            }
        }

        public override void DisconnectDmsSubItem(IModelItem item)
        {
            // Unlike ConnectDmsSubItem, this does not check for null, so the item must not be
            // null.
            if (item.Connected)
            {
                if (item is PrimitiveDescriptor ||
                    item is RelationDescriptor ||
                    item is IndexDefinition ||
                    item is Filter ||
                    item is AuditRecordEvents)
                {
                    WSAbstractModelItem wsAbstractModelItem = item as WSAbstractModelItem;
                    wsAbstractModelItem.Disconnect(this);
                }
            }
        }

        /// <summary>
        /// Produces an attribute's value from the backend, dispatching on its source name.
        /// Collection cases fill the passed collection in place and return it. Single-value cases
        /// compute a new object, and unknown names fall back to the base reader.
        /// </summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute,
            IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object result = null;

            switch (modelItemAttribute.SourceName)
            {
                case "PrimitiveDescriptors":
                    this.InitPrimitiveDescriptors(modelItemCollection, readAttributeValueMode);
                    result = modelItemCollection;
                    break;
                case "IndexDefinitions":
                    this.InitIndexDefinitions(modelItemCollection);
                    result = modelItemCollection;
                    break;
                case "RelationDescriptors":
                    this.InitRelationDescriptors(modelItemCollection, readAttributeValueMode);
                    result = modelItemCollection;
                    break;
                case "Filters":
                    {
                        // attribute dependent filters are NOT inherited
                        CustomizationModel tSCustomizationModel = Model;
                        // The edit context supplies all backend filters. A filter belongs to this
                        // type when its ixos.dms.filter:TypeName property equals this Identifier
                        // exactly.
                        EditContext tSEditContext = tSCustomizationModel.EditContext as EditContext;
                        IDictionary<string, WSEntity> wsFiltersMap = tSEditContext.GetWSFilters();
                        if (wsFiltersMap != null)
                        {
                            foreach (WSEntity wsFilter in wsFiltersMap.Values)
                            {
                                IDictionary<String, WSProperty> dmsPropertiesMap = wsFilter.WSPropertiesMap;
                                if (dmsPropertiesMap != null)
                                {
                                    WSProperty wsProperty = null;
                                    if (dmsPropertiesMap.TryGetValue("ixos.dms.filter:TypeName", out wsProperty))
                                    {
                                        WSSimpleProperty wsSimpleProperty = wsProperty as WSSimpleProperty;
                                        if (wsSimpleProperty.value == Identifier)
                                        {
                                            modelItemCollection.Add(new Filter(wsFilter));
                                        }
                                    }
                                }
                            }
                        }
                        result = modelItemCollection;
                        break;
                    }
                case "AuditRecordEvents":
                    AbstractSingleValue lItem = modelItemAttribute as AbstractSingleValue;
                    // Starts from the cached value. For a New item that value is kept. Otherwise
                    // the map is consulted unless the attribute was modified to null. So a value
                    // cleared by the user stays null, while a cached or untouched value is
                    // replaced by the backend one, or by null if none matches.
                    result = lItem.CachedValue;
                    if ((State != ModelItemState.New) && (result != null || !modelItemAttribute.Modified))
                    {
                        AuditRecordEvents auditRecordEvents = null;
                        CustomizationModel tSCustomizationModel = Model;
                        EditContext tSEditContext = tSCustomizationModel.EditContext as EditContext;
                        IDictionary<String, WSEntity> wsAuditRecordEventsMap = tSEditContext.GetWSAuditRecordEvents();
                        if (wsAuditRecordEventsMap != null)
                        {
                            foreach (WSEntity wsAuditRecordEvents in wsAuditRecordEventsMap.Values)
                            {
                                IDictionary<string, WSProperty> dmsPropertiesMap = wsAuditRecordEvents.WSPropertiesMap;
                                if (dmsPropertiesMap != null)
                                {
                                    WSProperty wsProperty = null;
                                    // The first backend entry whose ixos.biz.audit:EntityTypeId
                                    // equals this Identifier wins. The break stops the search
                                    // there.
                                    if (dmsPropertiesMap.TryGetValue("ixos.biz.audit:EntityTypeId", out wsProperty))
                                    {
                                        WSSimpleProperty wsSimpleProperty = wsProperty as WSSimpleProperty;
                                        if (wsSimpleProperty.value == this.Identifier)
                                        {
                                            auditRecordEvents = new AuditRecordEvents(wsAuditRecordEvents);
                                            break;
                                        }
                                    }
                                }
                            }

                        }
                        result = auditRecordEvents;
                    }
                    break;
                case "Watermark":
                    lItem = modelItemAttribute as AbstractSingleValue;
                    result = lItem.CachedValue;
                    // A cached null on a modified attribute means the watermark was removed, so
                    // the XML is not consulted again.
                    if ((result == null) && (lItem.Modified))
                        break;
                    IModelItemAttribute watermarkAsXmlTextItem = Attributes["WatermarkAsXmlText"];
                    // Any cached object is replaced by a fresh parse of WatermarkAsXmlText. A null
                    // or empty string yields no watermark.
                    result = watermarkAsXmlTextItem.Value;
                    string watermarkAsXmlText = result as string;
                    if (!String.IsNullOrEmpty(watermarkAsXmlText))
                    {
                        Watermark watermark = new Watermark(watermarkAsXmlText);
                        // The parent is set so the parsed watermark writes back through this
                        // entity type.
                        watermark.ParentItem = this;
                        result = watermark;
                    }
                    else
                        result = null;
                    break;
                case "ixos.dms:DefaultDelivery":
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    // A missing source value is taken as 1. The number, stored or defaulted, is
                    // then turned into the enum member with that value.
                    if (result == null)
                        result = 1L;
                    result = Enum.ToObject(typeof(DefaultDelivery), result);
                    break;
                case "ixos.dms:AnnotationRendition":
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    if (result == null)
                        result = 1L;
                    result = Enum.ToObject(typeof(AnnotationRendition), result);
                    break;
                case "DefaultACL":
                    {
                        WSEntityType wsEntityType = WSObject as WSEntityType;
                        // The ACL is built afresh from wsDefaultACL for OnlyAttribute reads or
                        // when the attribute is not loaded yet. For OnlyAttributeFromSource the
                        // existing ACL object is reloaded in place, so holders of that reference
                        // see the new entries.
                        if (readAttributeValueMode == ReadAttributeValueMode.OnlyAttribute ||
                            (!modelItemAttribute.Loaded))
                        {
                            result = new ACL(wsEntityType.wsDefaultACL);
                        }
                        else if (readAttributeValueMode == ReadAttributeValueMode.OnlyAttributeFromSource)
                        {
                            ACL acl = DefaultACL as ACL;
                            acl.Reload(wsEntityType.wsDefaultACL);
                            result = acl;
                        }
                        break;
                    }
                case "ixos.dms:SuperEntityType":
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    // The stored identifier string is resolved against the data dictionary; see
                    // the SuperEntityType property.
                    result = this.DataDict.GetTypeByIdentifier(result as string);
                    break;

                default:
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Collections are not written directly. Their branches rebuild the modified and deleted
        /// maps from the current collection state, and CreateSourceObjectForCommit later reads
        /// those maps. Enums become number strings, and sub items write themselves.
        /// </summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, Object value)
        {
            Object valueToWrite = value;
            if (modelItemAttribute.SourceName == "PrimitiveDescriptors")
            {
                FillWSPropertyDescriptorsModifiedMap(
                    PrimitiveDescriptors,
                    WSPrimitiveDescriptorsModifiedMap,
                    typeof(WSPrimitiveDescriptor));
            }
            else if (modelItemAttribute.SourceName == "RelationDescriptors")
            {
                FillWSPropertyDescriptorsModifiedMap(
                    RelationDescriptors,
                    WSRelationDescriptorsModifiedMap,
                    typeof(WSRelationDescriptor));
            }
            else if (modelItemAttribute.SourceName == "IndexDefinitions")
            {
                FillWSIndexDefinitionsModifiedMap(
                    IndexDefinitions,
                    WSIndexDefinitionsModifiedMap,
                    WSIndexDefinitionsDeletedMap);
            }
            else if (modelItemAttribute.SourceName == "Watermark")
            {
                // The watermark travels as an XML string in the modified ixos.dms:Watermark
                // property. A watermark that is set first writes its own values, so XmlString
                // reflects them. Removing it detaches the watermark currently held from its source
                // object and writes null.
                WSSimpleProperty wsSimpleProperty =
                    GetCreateWSPropertyModified("ixos.dms:Watermark", false) as WSSimpleProperty;
                if (value != null)
                {
                    Watermark watermark = valueToWrite as Watermark;
                    watermark.ParentItem = this;
                    watermark.WriteAttributeValuesToSource();
                    wsSimpleProperty.value = watermark.XmlString;
                }
                else
                {
                    Watermark watermarkAlt = GetAttributeValue("Watermark") as Watermark;
                    if (watermarkAlt != null)
                        watermarkAlt.SourceObject = null;
                    wsSimpleProperty.value = null;
                }
            }
            else if (modelItemAttribute.SourceName == "DefaultACL")
            {
                // Only the ACL's own values are written here. CreateSourceObjectForCommit notices
                // the change through the ACL's New or Modified state.
                ACL acl = value as ACL;
                if (acl != null)
                {
                    acl.WriteAllAttributeValuesToSource();
                }
            }
            else if (modelItemAttribute.SourceName == "ixos.dms:DefaultDelivery")
            {
                // The enum's numeric value is written as a decimal string through the base writer.
                int intVal = (int)value;
                value = intVal.ToString();
                base.OnWriteAttributeValueToSource(modelItemAttribute, value);
            }
            else if (modelItemAttribute.SourceName == "ixos.dms:AnnotationRendition")
            {
                // Same conversion as DefaultDelivery: the number is written as a decimal string.
                value = (((int)value)).ToString();
                base.OnWriteAttributeValueToSource(modelItemAttribute, value);
            }
            else if (modelItemAttribute.SourceName == "AuditRecordEvents")
            {
                // If the incoming object differs from the one GetAttributeValue returns, that one
                // is disconnected. A non-null new object is connected and writes all its values,
                // so the events object is committed with this type.
                AuditRecordEvents myAuditRecordEvents = GetAttributeValue(modelItemAttribute.SourceName) as AuditRecordEvents;
                if (valueToWrite != myAuditRecordEvents)
                {
                    if (myAuditRecordEvents != null)
                        DisconnectDmsSubItem(myAuditRecordEvents);
                }
                if (valueToWrite != null)
                {
                    myAuditRecordEvents = valueToWrite as AuditRecordEvents;
                    ConnectDmsSubItem(myAuditRecordEvents);
                    myAuditRecordEvents.WriteAllAttributeValuesToSource();
                }
            }
            else
            {
                base.OnWriteAttributeValueToSource(modelItemAttribute, valueToWrite);
            }
        }

        /// <summary>
        /// After the base copy, extra work happens only for an unconnected item copied with
        /// CopyTemplate. Filters get unique configuration names and are relinked to this type. Each
        /// non-inherited relation gets its own copy of its relation type.
        /// </summary>
        public override bool UpdateFrom(IModelItem mi, CopyMode copyMode)
        {
            bool result = base.UpdateFrom(mi, copyMode);
            if (!this.Connected)
            {
                if (copyMode == CopyMode.CopyTemplate)
                {
                    // set new NameOfConfiguration for filters
                    foreach (Filter filter in Filters)
                    {
                        int suffixCounter = 1;
                        String newFilterName;
                        bool nameFound;
                        // Tries Name_1, Name_2 and so on until no entity type other than this one
                        // (by RuntimeId) has a filter with that identifier. For "F" with F_1 taken
                        // elsewhere, the filter becomes F_2.
                        while (true)
                        {
                            nameFound = false;
                            newFilterName = filter.NameOfConfiguration + "_" + suffixCounter.ToString();
                            foreach (IEntityType entityType in DataDict.EntityTypes)
                            {
                                IModelItem targetItem = entityType.Filters.GetItemByIdentifier(newFilterName);
                                if (targetItem != null && targetItem.RuntimeId != this.RuntimeId)
                                {
                                    nameFound = true;
                                    break;
                                }
                            }
                            if (!nameFound)
                                break;
                            else
                                suffixCounter++;
                        }
                        filter.NameOfConfiguration = newFilterName;
                        filter.LinkedEntityType = this;
                        filter.LinkedEntityTypeName = this.Identifier;
                    }

                    // create copies of the relationtypes, if parent relationtype is not inherited
                    foreach (RelationDescriptor relationDescriptor in RelationDescriptors)
                    {
                        // Inherited relations keep the shared relation type. Own relations get a
                        // New copy with a unique identifier and this type as source, so the
                        // template and the copy do not share one relation type.
                        if (!relationDescriptor.Inherited)
                        {
                            IRelationType originalRelationType = relationDescriptor.PropertyType as IRelationType;
                            IRelationType copiedRelationType = originalRelationType.Copy() as IRelationType;
                            copiedRelationType.State = ModelItemState.New;
                            copiedRelationType.Identifier =
                                TypeIdentifierValidator.CreateUniqueIdentifierCopy(originalRelationType.Identifier, this.Model);
                            copiedRelationType.SourceEntityType = this;
                            relationDescriptor.PropertyType = copiedRelationType;
                            relationDescriptor.OnChanged();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// When the identifier changes from a non-empty value, filters and audit events are
        /// repointed to the new identifier. The first assignment from empty is skipped, and the
        /// base handler always runs afterwards.
        /// </summary>
        public override void OnAttributeValueModified(IModelItemAttribute modelItemAttribute, Object valueOld, Object valueNew)
        {
            if (modelItemAttribute.Name == "Identifier")
            {
                if (!String.IsNullOrEmpty(valueOld as string))
                {
                    // update references in the Filters
                    foreach (Filter f in this.Filters)
                    {
                        f.LinkedEntityTypeName = valueNew as string;
                    }
                    // update references in the Audit Record Events
                    if (this.AuditRecordEvents != null)
                        this.AuditRecordEvents.LinkedEntityTypeId = valueNew as string;
                }
            }
            base.OnAttributeValueModified(modelItemAttribute, valueOld, valueNew);
        }

        /// <summary>
        /// After the base processing, only filters and audit events in the New or Modified state
        /// are prepared. The entity type's own source object is returned.
        /// </summary>
        protected override Object OnProcessBeforeSave(bool isControllerModified)
        {
            base.OnProcessBeforeSave(isControllerModified);

            foreach (Filter filter in Filters)
            {
                if (filter.State == ModelItemState.Modified || filter.State == ModelItemState.New)
                {
                    filter.ProcessBeforeSave(isControllerModified);
                }
            }

            AuditRecordEvents tSAuditRecordEvents = this.AuditRecordEvents as AuditRecordEvents;
            if (tSAuditRecordEvents != null)
            {
                if (tSAuditRecordEvents.State == ModelItemState.Modified || tSAuditRecordEvents.State == ModelItemState.New)
                {
                    tSAuditRecordEvents.ProcessBeforeSave(isControllerModified);
                }
            }
            return SourceObject;
        }


        /// <summary>
        /// After a successful save the state is reset. If the edit context's type cache now holds a
        /// different WS object for this identifier, the item switches to it recursively, reloads
        /// and raises Changed. The base handler runs in either case.
        /// </summary>
        protected override void OnProcessAfterSave(bool saveSucceeded)
        {
            if (saveSucceeded)
            {
                EditContext tSEditContext = this.Model.EditContext as EditContext;
                WSEntity tSEntity = null;
                tSEditContext.WSTypesCache.TryGetValue(this.Identifier, out tSEntity);
                WSEntity wsEntity = this.SourceObject as WSEntity;
                this.ResetState(false);
                if (wsEntity != null && tSEntity != null && wsEntity != tSEntity)
                {
                    this.SetSourceObjectRecursive(tSEntity);
                    this.Reload(false);
                    base.OnChanged();
                }
            }
            base.OnProcessAfterSave(saveSucceeded);
        }

        /// <summary>
        /// Gets the referencing items of that item.
        /// </summary>
        /// <param name="ignoreProjectDependencies">If set to true ignore the projects else not.</param>
        /// <returns>The collection of model items that refer to that item.</returns>
        public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
        {
            IModelItemCollection<IModelItem> referencingItems = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.Name, true);

            // for a 'new' EntityType, ignore the Projects when none of them is open
            if (!ignoreProjectDependencies && this.State == ModelItemState.New)
            {
                // if is there no open Project, ignore them
                bool ignoreProjectsWhenNoOpen = true;
                // For a New type, projects are ignored when none is loaded. The first loaded
                // project is enough to keep them.
                foreach (IProject tSProject in Model.Projects)
                {
                    if (tSProject.Loaded)
                    {
                        ignoreProjectsWhenNoOpen = false;
                        break;
                    }
                }
                ignoreProjectDependencies = ignoreProjectsWhenNoOpen;
            }

            if (!ignoreProjectDependencies)
            {
                // Loads the open projects before ProjectEntityTypes is checked for this
                // identifier.
                Model.LoadOpenProjects();

                // add the project references
                foreach (IProject project in Model.Projects)
                {
                    if (project.ProjectEntityTypes.GetItemByIdentifier(this.Identifier) != null)
                    {
                        referencingItems.Add(project);
                    }
                }
            }

            // add referencing relations here
            foreach (IRelationType relationType in Model.DataDictionary.RelationTypes)
            {
                if ((relationType.SourceEntityType.Identifier != Identifier) &&
                    (relationType.TargetEntityType.Identifier == Identifier))
                {
                    referencingItems.Add(relationType);
                }
            }
            return referencingItems;
        }

        /// <summary>
        /// If the ACL or any map has changes, creation of the WS entity type is forced and the
        /// pieces are attached. Otherwise the base decides using the caller's flag. DefaultACL must
        /// be a non-null ACL because its State is read.
        /// </summary>
        protected override WSPropertySet CreateSourceObjectForCommit(bool forceCreatePropertiesModified)
        {
            WSEntityType tSEntityType = null;

            ACL acl = this.DefaultACL as ACL;
            bool tSACLModified = (acl.State == ModelItemState.Modified) || (acl.State == ModelItemState.New);
            bool tSPrimitiveDescriptorsModified =
                ((wsPrimitiveDescriptorsModifiedMap != null) && (0 < wsPrimitiveDescriptorsModifiedMap.Count));
            bool tSRelationDescriptorsModified =
                ((wsRelationDescriptorsModifiedMap != null) && (0 < wsRelationDescriptorsModifiedMap.Count));
            bool tSIndexDefinitionsModified =
                ((wsIndexDefinitionsModifiedMap != null) && (0 < wsIndexDefinitionsModifiedMap.Count)) ||
                ((wsIndexDefinitionsDeletedMap != null) && (0 < wsIndexDefinitionsDeletedMap.Count));

            if (tSACLModified ||
                tSPrimitiveDescriptorsModified ||
                tSRelationDescriptorsModified ||
               tSIndexDefinitionsModified)
            {
                // create and fill new WSEntityType object
                tSEntityType = base.CreateSourceObjectForCommit(true) as WSEntityType;
                if (tSACLModified)
                {
                    tSEntityType.wsDefaultACL = acl.CreateWSAccessControlsModified();
                }
                if (tSPrimitiveDescriptorsModified || tSRelationDescriptorsModified)
                {
                    int tSPrimitiveDescriptorsModifiedMapCount =
                        (wsPrimitiveDescriptorsModifiedMap != null) ? wsPrimitiveDescriptorsModifiedMap.Count : 0;
                    int tSRelationDescriptorsModifiedMapCount =
                        (wsRelationDescriptorsModifiedMap != null) ? wsRelationDescriptorsModifiedMap.Count : 0;
                    // Primitive descriptors come first, then relation ones. With 2 primitive and 1
                    // relation entries the array has length 3: primitives at 0 and 1, the relation
                    // at 2.
                    WSPropertyDescriptor[] tSPropertyDescriptors =
                        new WSPropertyDescriptor[tSPrimitiveDescriptorsModifiedMapCount +
                        tSRelationDescriptorsModifiedMapCount];
                    int i = 0;
                    if (tSPrimitiveDescriptorsModified)
                    {
                        foreach (KeyValuePair<String, WSPropertyDescriptor> pair in wsPrimitiveDescriptorsModifiedMap)
                        {
                            tSPropertyDescriptors[i++] = pair.Value;
                        }
                    }
                    if (tSRelationDescriptorsModified)
                    {
                        foreach (KeyValuePair<String, WSPropertyDescriptor> pair in wsRelationDescriptorsModifiedMap)
                        {
                            tSPropertyDescriptors[i++] = pair.Value;
                        }
                    }
                    tSEntityType.wsPropDescs = tSPropertyDescriptors;
                }

                if (tSIndexDefinitionsModified)
                {
                    int wsIndexDefinitionsModifiedCount = 0;
                    if (wsIndexDefinitionsDeletedMap != null)
                    {
                        wsIndexDefinitionsModifiedCount += WSIndexDefinitionsDeletedMap.Count;
                    }
                    if (wsIndexDefinitionsModifiedMap != null)
                    {
                        wsIndexDefinitionsModifiedCount += wsIndexDefinitionsModifiedMap.Count;
                    }

                    // Deletions are placed before the modified entries. With 1 deletion and 2
                    // changes the array holds the delete at index 0 and the two definitions after
                    // it.
                    WSIndexDefinition[] wsIndexDefinitions = new WSIndexDefinition[wsIndexDefinitionsModifiedCount];
                    int i = 0;
                    if (wsIndexDefinitionsDeletedMap != null)
                    {
                        if (wsIndexDefinitionsDeletedMap.Count > 0)
                        {
                            foreach (KeyValuePair<String, WSIndexDefinition> pair in wsIndexDefinitionsDeletedMap)
                            {
                                wsIndexDefinitions[i++] = pair.Value;
                            }
                        }
                    }
                    if (wsIndexDefinitionsModifiedMap != null)
                    {
                        if (wsIndexDefinitionsModifiedMap.Count > 0)
                        {
                            foreach (KeyValuePair<String, WSIndexDefinition> pair in wsIndexDefinitionsModifiedMap)
                            {
                                wsIndexDefinitions[i++] = pair.Value;
                            }
                        }
                    }
                    tSEntityType.wsIndexDefinitions = wsIndexDefinitions;
                }

            }
            else
            {
                // do not create WSEntityType object; since no data from this ModelItem has been changed
                tSEntityType = base.CreateSourceObjectForCommit(forceCreatePropertiesModified) as WSEntityType;
            }
            return tSEntityType;
        }

        /// <summary>
        /// Drops the maps after a commit. The private properties recreate them empty on the next
        /// write.
        /// </summary>
        protected override void ClearModifiedSourceObjectCollections()
        {
            base.ClearModifiedSourceObjectCollections();
            wsPrimitiveDescriptorsModifiedMap = null;
            wsRelationDescriptorsModifiedMap = null;
            wsIndexDefinitionsModifiedMap = null;
            wsIndexDefinitionsDeletedMap = null;
        }

        /// <summary>
        /// A plain WS entity type carrying only the given actions, with no properties set.
        /// </summary>
        public override WSPropertySet CreateSourceObject(WSAction[] wsActions)
        {
            WSEntityType wsEntityType = new WSEntityType();
            wsEntityType.wsActions = wsActions;
            return wsEntityType;
        }

        /// <summary>
        /// For a Create action, the super type identifier is passed as the first action's
        /// parameter, so SuperEntityType must be set. Other actions are left as the base built
        /// them.
        /// </summary>
        public override WSPropertySet CreateSourceObjectForCreateUpdate()
        {
            WSEntityType wsEntityType = base.CreateSourceObjectForCreateUpdate() as WSEntityType;
            // if creation: pass the identifier of the super entity type
            if (wsEntityType.wsActions[0].wsAction == WSEAction.Create)
            {
                wsEntityType.wsActions[0].@params = new String[] { SuperEntityType.Identifier };
            }
            return wsEntityType;
        }
        #endregion

        #region private helper methods
        /// <summary>
        /// Depth-first walk over own relations. It skips descriptors of the root type
        /// ixos.dms:Entity, this type itself (by RuntimeId) and targets already recorded. It does
        /// not descend into system types. For A to B, B to C and C to A, starting at A gives B and
        /// C, and the walk stops at A.
        /// </summary>
        private void GetTargetEntityTypes(IEntityType entityType, Hashtable targetEntityTypes)
        {
            foreach (IRelationDescriptor relationDescriptor in entityType.RelationDescriptors)
            {
                if (!relationDescriptor.Inherited && entityType.Identifier != "ixos.dms:Entity")
                {
                    IRelationType relationType = relationDescriptor.PropertyType as IRelationType;
                    IEntityType targetEntity = relationType.TargetEntityType;
                    if (targetEntity != null && targetEntity.RuntimeId != this.RuntimeId &&
                        !targetEntityTypes.Contains(targetEntity.Identifier))
                    {
                        targetEntityTypes.Add(targetEntity.Identifier, targetEntity);
                        if (!targetEntity.IsSystemType)
                            GetTargetEntityTypes(targetEntity, targetEntityTypes);
                    }
                }
            }
        }

        /// <summary>
        /// Collects modified property descriptors of entity type into WSPropertyDescriptors
        /// </summary>
        /// <param name="wsPropertyDescriptorsModifiedMap">A Hashtable that is filled with the WSPropertyDescriptors for modified property descriptors</param>
        private void FillWSPropertyDescriptorsModifiedMap(IModelItemCollection propertyDescriptors,
            IDictionary<String, WSPropertyDescriptor> wsPropertyDescriptorsModifiedMap,
            System.Type wsPropertyDescriptorType)
        {
            // Clearing first makes the map describe only the current collection state.
            wsPropertyDescriptorsModifiedMap.Clear();

            // Get Product WSProperyDescriptors from EntityType
            WSPropertyDescriptor[] wsProductPropertyDescriptors = null;
            // Works on a copy of the source array, so striking entries out below leaves the WS
            // object's own array unchanged.
            WSEntityType WSEntityType = SourceObjectOrOriginalSourceObject as WSEntityType;
            if (WSEntityType != null)
            {
                wsProductPropertyDescriptors = WSEntityType.wsPropDescs;
            }

            WSPropertyDescriptor[] wsXXXPropertyDescriptors = null;
            if (wsProductPropertyDescriptors != null)
            {
                wsXXXPropertyDescriptors = new WSPropertyDescriptor[wsProductPropertyDescriptors.Length];
                wsProductPropertyDescriptors.CopyTo(wsXXXPropertyDescriptors, 0);
            }

            // go through descriptors and create WSPropertyDescriptors, where necessary
            foreach (IPropertyDescriptor propertyDescriptor in propertyDescriptors)
            {
                // Each identifier still in the collection is struck from the copy. Whatever
                // remains afterwards existed in the source but has been removed.
                GetWSPropertyDescriptor(wsXXXPropertyDescriptors, propertyDescriptor.Identifier, true);
                if (!propertyDescriptor.Inherited)
                {
                    // Only own descriptors that are New or Modified contribute their prepared WS
                    // object. Inherited ones belong to the super type.
                    if (propertyDescriptor.State == ModelItemState.Modified || propertyDescriptor.State == ModelItemState.New)
                    {
                        AbstractModelItem tSAbstractModelItem = propertyDescriptor as AbstractModelItem;
                        wsPropertyDescriptorsModifiedMap[propertyDescriptor.Identifier] =
                            tSAbstractModelItem.ProcessBeforeSave(false) as WSPropertyDescriptor;
                    }
                }
            }

            if (wsProductPropertyDescriptors != null)
            {
                foreach (WSPropertyDescriptor wsPropertyDescriptor in wsXXXPropertyDescriptors)
                {
                    if (wsPropertyDescriptor != null)
                    {
                        // The source array mixes primitive and relation descriptors, so only
                        // leftovers of the requested WS type become deletes. For source P1, P2 and
                        // R1 with collection P1, the primitive call deletes P2 and leaves R1 to
                        // the relation call.
                        if (wsPropertyDescriptorType == wsPropertyDescriptor.GetType())
                        {
                            WSAbstractModelItem wSAbstractModelItem = wsPropertyDescriptor.modelItem as WSAbstractModelItem;
                            wsPropertyDescriptorsModifiedMap[wsPropertyDescriptor.identifier] =
                                wSAbstractModelItem.CreateSourceObjectForDelete(wsPropertyDescriptor) as WSPropertyDescriptor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects modified index definitions of entity type into WSIndexDefinitions
        /// </summary>
        /// <param name="wsIndexDefinitionsModifiedMap">A Hashtable that is filled with the WSIndexDefinitions for modified index definitions</param>
        /// <param name="wsIndexDefinitionsDeletedMap">A Hashtable that is filled with the WSIndexDefinitions for deleted index definitions</param>
        private void FillWSIndexDefinitionsModifiedMap(IModelItemCollection indexDefinitions,
            IDictionary<String, WSIndexDefinition> wsIndexDefinitionsModifiedMap,
            IDictionary<String, WSIndexDefinition> wsIndexDefinitionsDeletedMap)
        {
            // Both maps start empty, so only the current collection state is described.
            wsIndexDefinitionsModifiedMap.Clear();
            wsIndexDefinitionsDeletedMap.Clear();

            // Get Product WSindexDefinitions from Entity
            WSIndexDefinition[] wsProductIndexDefinitions = null;
            WSEntityType WSEntityType = SourceObjectOrOriginalSourceObject as WSEntityType;
            if (WSEntityType != null)
            {
                wsProductIndexDefinitions = WSEntityType.wsIndexDefinitions;
            }

            WSIndexDefinition[] wsXXXIndexDefinitions = null;
            if (wsProductIndexDefinitions != null)
            {
                wsXXXIndexDefinitions = new WSIndexDefinition[wsProductIndexDefinitions.Length];
                wsProductIndexDefinitions.CopyTo(wsXXXIndexDefinitions, 0);
            }

            // go through index definitions and create WSIndexDefinitions, where necessary
            foreach (IndexDefinition indexDefinition in indexDefinitions)
            {
                // The lookup also strikes the definition from the copy, so it is not counted as
                // removed below.
                WSIndexDefinition wsIndexDefinition = GetWSIndexDefinition(wsXXXIndexDefinitions, indexDefinition.Identifier, true);
                if (!indexDefinition.Inherited)
                {
                    if (indexDefinition.State == ModelItemState.New || indexDefinition.State == ModelItemState.Modified)
                    {
                        // A New or Modified definition that already exists in the source is first
                        // recorded for deletion. Together with the entry below, a change is
                        // committed as delete plus re-create.
                        if (wsIndexDefinition != null)
                        {
                            WSAbstractModelItem wSAbstractModelItem = wsIndexDefinition.modelItem as WSAbstractModelItem;
                            wsIndexDefinitionsDeletedMap[wsIndexDefinition.identifier] =
                                wSAbstractModelItem.CreateSourceObjectForDelete(wsIndexDefinition) as WSIndexDefinition;
                        }
                    }
                    if (indexDefinition.State == ModelItemState.New || indexDefinition.State == ModelItemState.Modified)
                    {
                        wsIndexDefinitionsModifiedMap[indexDefinition.Identifier] =
                            indexDefinition.ProcessBeforeSave(false) as WSIndexDefinition;
                    }
                }
            }

            if (wsProductIndexDefinitions != null)
            {
                // Leftovers are definitions that are in the source but no longer in the
                // collection, and each becomes a delete entry. Unlike descriptors, no type filter
                // is needed.
                foreach (WSIndexDefinition wsIndexDefinition in wsXXXIndexDefinitions)
                {
                    if (wsIndexDefinition != null)
                    {
                        WSAbstractModelItem wSAbstractModelItem = wsIndexDefinition.modelItem as WSAbstractModelItem;
                        wsIndexDefinitionsDeletedMap[wsIndexDefinition.identifier] =
                            wSAbstractModelItem.CreateSourceObjectForDelete(wsIndexDefinition) as WSIndexDefinition;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search for the first entry with a matching identifier. Null slots are skipped,
        /// and a null array or no match returns null. When asked, the found slot is set to null so
        /// the caller can collect the leftovers.
        /// </summary>
        private WSPropertyDescriptor GetWSPropertyDescriptor(WSPropertyDescriptor[] wsPropertyDescriptors, String identifier, bool setToNullIfFound)
        {
            WSPropertyDescriptor wsPropertyDescriptorFound = null;
            if (wsPropertyDescriptors != null)
            {
                for (int i = 0; i < wsPropertyDescriptors.Length; i++)
                {
                    WSPropertyDescriptor wsPropertyDescriptor = wsPropertyDescriptors[i];
                    if (wsPropertyDescriptor != null)
                    {
                        if (wsPropertyDescriptor.identifier == identifier)
                        {
                            wsPropertyDescriptorFound = wsPropertyDescriptor;
                            if (setToNullIfFound)
                            {
                                wsPropertyDescriptors[i] = null;
                            }
                            break;
                        }
                    }
                }
            }
            return wsPropertyDescriptorFound;
        }

        /// <summary>
        /// Same search as GetWSPropertyDescriptor, applied to index definitions.
        /// </summary>
        private WSIndexDefinition GetWSIndexDefinition(WSIndexDefinition[] wsIndexDefinitions, String identifier, bool setToNullIfFound)
        {
            WSIndexDefinition wsIndexDefinitionFound = null;
            if (wsIndexDefinitions != null)
            {
                for (int i = 0; i < wsIndexDefinitions.Length; i++)
                {
                    WSIndexDefinition wsIndexDefinition = wsIndexDefinitions[i];
                    if (wsIndexDefinition != null)
                    {
                        if (wsIndexDefinition.identifier == identifier)
                        {
                            wsIndexDefinitionFound = wsIndexDefinition;
                            if (setToNullIfFound)
                            {
                                wsIndexDefinitions[i] = null;
                            }
                            break;
                        }
                    }
                }
            }
            return wsIndexDefinitionFound;
        }

        /// <summary>
        /// Created on demand, so the write path never sees null. The raw field can still be null,
        /// and CreateSourceObjectForCommit checks it for that.
        /// </summary>
        private IDictionary<String, WSPropertyDescriptor> WSPrimitiveDescriptorsModifiedMap
        {
            get
            {
                if (wsPrimitiveDescriptorsModifiedMap == null)
                {
                    wsPrimitiveDescriptorsModifiedMap = new Dictionary<String, WSPropertyDescriptor>();
                }
                return wsPrimitiveDescriptorsModifiedMap;
            }
        }

        /// <summary>
        /// Created on demand like the primitive map, for relation descriptors.
        /// </summary>
        private IDictionary<String, WSPropertyDescriptor> WSRelationDescriptorsModifiedMap
        {
            get
            {
                if (wsRelationDescriptorsModifiedMap == null)
                {
                    wsRelationDescriptorsModifiedMap = new Dictionary<String, WSPropertyDescriptor>();
                }
                return wsRelationDescriptorsModifiedMap;
            }
        }

        /// <summary>
        /// Created on demand like the descriptor maps, for modified index definitions.
        /// </summary>
        private IDictionary<String, WSIndexDefinition> WSIndexDefinitionsModifiedMap
        {
            get
            {
                if (wsIndexDefinitionsModifiedMap == null)
                {
                    wsIndexDefinitionsModifiedMap = new Dictionary<String, WSIndexDefinition>();
                }
                return wsIndexDefinitionsModifiedMap;
            }
        }

        /// <summary>
        /// Created on demand, for index definitions recorded as deleted.
        /// </summary>
        private IDictionary<String, WSIndexDefinition> WSIndexDefinitionsDeletedMap
        {
            get
            {
                if (wsIndexDefinitionsDeletedMap == null)
                {
                    wsIndexDefinitionsDeletedMap = new Dictionary<String, WSIndexDefinition>();
                }
                return wsIndexDefinitionsDeletedMap;
            }
        }

        private void EntityType_Changed(IModelItem modelItem, ChangeMode changeMode)
        {
            // On normal changes to a type that is not yet connected and persisted, DefaultArchive
            // is cleared whenever CanHaveContent is false.
            if (changeMode == ChangeMode.Normal)
            {
                // set defaults depending on CanHaveContent
                if ((!ConnectedAndPersisted) && (CanHaveContent == false))
                {
                    // remove defaults that make no sense for doctypes without content
                    DefaultArchive = String.Empty;
                }
            }
        }

        /// <summary>
        /// Collects primitive descriptors from this type's source and each ancestor's, then adds
        /// core descriptors not yet present. OnlyAttribute appends them all. Other modes merge:
        /// matching entries get the new source and reload, new ones are added, and entries no
        /// longer present are removed.
        /// </summary>
        private void InitPrimitiveDescriptors(IModelItemCollection primitiveDescriptors, ReadAttributeValueMode readAttributeValueMode)
        {
            IList<IPropertyDescriptor> inheritedPrimitiveDescriptors = new List<IPropertyDescriptor>();

            bool flagInherited = false;
            EntityType currentEntityType = this;
            while (currentEntityType != null)
            {
                WSEntityType tSEntityType = currentEntityType.WSObject as WSEntityType;
                WSPropertyDescriptor[] wspropertyDescriptors = tSEntityType != null ? tSEntityType.wsPropDescs : null;
                if (wspropertyDescriptors != null)
                {
                    foreach (WSPropertyDescriptor wspropertyDescriptor in wspropertyDescriptors)
                    {
                        if (wspropertyDescriptor is WSPrimitiveDescriptor)
                        {
                            WSPrimitiveDescriptor tSPrimitiveDescriptor = wspropertyDescriptor as WSPrimitiveDescriptor;
                            tSPrimitiveDescriptor.FillWSPropertiesMap();

                            bool isHiddenSystemType = Model.DataDictionary.IsHiddenSystemType(tSPrimitiveDescriptor.identifier);
                            PrimitiveDescriptor tSPD = new PrimitiveDescriptor(tSPrimitiveDescriptor);
                            tSPD.ModelItemVisibility = isHiddenSystemType ?
                                ModelItemVisibility.HiddenSystemType : ModelItemVisibility.Visible;
                            // Entries from this type's own source are not inherited. flagInherited
                            // becomes true after the first pass, so every ancestor's entries are
                            // marked inherited.
                            tSPD.Inherited = flagInherited;
                            inheritedPrimitiveDescriptors.Add(tSPD);
                        }
                    }
                }
                // The walk ends when the super type is null or is not an EntityType.
                currentEntityType = currentEntityType.SuperEntityType as EntityType;
                flagInherited = true;
            }

            // Core descriptors come from the global model and are added only if the target
            // collection has no entry with that identifier.
            foreach (IPropertyDescriptor propertyDescriptor in CustomizationModel.GetModel().DataDictionary.CorePrimitiveTypeDescriptors)
            {
                if (primitiveDescriptors.GetItemByIdentifier(propertyDescriptor.Identifier) == null)
                {
                    inheritedPrimitiveDescriptors.Add(propertyDescriptor);
                }
            }

            if (readAttributeValueMode == ReadAttributeValueMode.OnlyAttribute)
            {
                foreach (IPrimitiveDescriptor inheritedPrimitiveDescriptor in inheritedPrimitiveDescriptors)
                {
                    primitiveDescriptors.Add(inheritedPrimitiveDescriptor);
                }
            }
            else
            {
                // Full or OnlyAttributeFromSource
                HashSet<String> identifiers = new HashSet<string>();
                foreach (IPrimitiveDescriptor primitiveDescriptor in this.PrimitiveDescriptors)
                {
                    // Core descriptors never go into the removal set, so the merge never removes
                    // them.
                    if (!(primitiveDescriptor is CorePrimitiveTypeAndDescriptor))
                    {
                        identifiers.Add(primitiveDescriptor.Identifier);
                    }
                }

                foreach (PrimitiveDescriptor inheritedPrimitiveDescriptor in inheritedPrimitiveDescriptors)
                {
                    identifiers.Remove(inheritedPrimitiveDescriptor.Identifier);
                    PrimitiveDescriptor primitiveDescriptorFromEmbededList =
                        this.PrimitiveDescriptors.GetItemByIdentifier(inheritedPrimitiveDescriptor.Identifier) as PrimitiveDescriptor;
                    if (primitiveDescriptorFromEmbededList != null)
                    {
                        primitiveDescriptorFromEmbededList.SourceObject = inheritedPrimitiveDescriptor.SourceObject;
                        primitiveDescriptorFromEmbededList.Reload(false);
                    }
                    else
                    {
                        primitiveDescriptors.Add(inheritedPrimitiveDescriptor);
                    }
                }

                // identifiers contains now all identifiers that are in embededList in the IEntityType
                // only, but *NOT* in the inheritedPrimitiveDescriptors collection. All identifier still 
                // contained in identifiers have to removed from the embeddedPrimitiveDescriptor cache.
                foreach (String identifier in identifiers)
                {
                    IPrimitiveDescriptor primitiveDescriptorToRemove =
                        this.PrimitiveDescriptors.GetItemByIdentifier(identifier) as IPrimitiveDescriptor;
                    this.PrimitiveDescriptors.Remove(primitiveDescriptorToRemove);
                    primitiveDescriptorToRemove.CleanUp();
                }
            }
        }

        /// <summary>
        /// Appends the index definitions of this type and every ancestor, with no merging. Own
        /// definitions are always visible. An inherited one is visible only if at least one of its
        /// indexed properties is not a hidden system type.
        /// </summary>
        private void InitIndexDefinitions(IModelItemCollection modelItemCollection)
        {
            bool flagInherited = false;
            EntityType currentEntityType = this;
            while (currentEntityType != null)
            {
                WSEntityType tSEntityType = currentEntityType.WSObject as WSEntityType;
                WSIndexDefinition[] wsindexDefinitions = tSEntityType != null ? tSEntityType.wsIndexDefinitions : null;
                if (wsindexDefinitions != null)
                {
                    foreach (WSIndexDefinition wsindexDefinition in wsindexDefinitions)
                    {
                        IndexDefinition indexDefinition = new IndexDefinition(wsindexDefinition);
                        bool visibilityOfIndexDefinition = true;
                        if (flagInherited)
                        {
                            visibilityOfIndexDefinition = false;
                            foreach (IIndexPropertyDescriptor indexPropertyDescriptor in indexDefinition.IndexPropertyDescriptors)
                            {
                                if (!(Model.DataDictionary.IsHiddenSystemType(indexPropertyDescriptor.Identifier)))
                                {
                                    visibilityOfIndexDefinition = true;
                                    break;
                                }
                            }
                        }

                        indexDefinition.ModelItemVisibility = visibilityOfIndexDefinition ?
                            ModelItemVisibility.Visible : ModelItemVisibility.HiddenSystemType;

                        indexDefinition.Inherited = flagInherited;
                        modelItemCollection.Add(indexDefinition);
                    }
                }
                currentEntityType = currentEntityType.SuperEntityType as EntityType;
                flagInherited = true;
            }
        }

        /// <summary>
        /// Mirrors InitPrimitiveDescriptors for relation descriptors. It has no core entries, and
        /// each descriptor gets its relation type resolved by identifier from the data dictionary.
        /// </summary>
        private void InitRelationDescriptors(IModelItemCollection relationDescriptors, ReadAttributeValueMode readAttributeValueMode)
        {
            IList<IPropertyDescriptor> inheritedRelationDescriptors = new List<IPropertyDescriptor>();

            bool flagInherited = false;
            EntityType currentEntityType = this;
            while (currentEntityType != null)
            {
                WSEntityType tSEntityType = currentEntityType.WSObject as WSEntityType;
                WSPropertyDescriptor[] wsPropertyDescriptors = tSEntityType != null ? tSEntityType.wsPropDescs : null;
                if (wsPropertyDescriptors != null)
                {
                    foreach (WSPropertyDescriptor wsPropertyDescriptor in wsPropertyDescriptors)
                    {
                        if (wsPropertyDescriptor is WSRelationDescriptor)
                        {
                            WSRelationDescriptor tSRelationDescriptor = wsPropertyDescriptor as WSRelationDescriptor;
                            tSRelationDescriptor.FillWSPropertiesMap();

                            bool isHiddenSystemType =
                                this.Model.DataDictionary.IsHiddenSystemType(tSRelationDescriptor.identifier);

                            RelationDescriptor tSRD = new RelationDescriptor(tSRelationDescriptor);
                            tSRD.ModelItemVisibility = isHiddenSystemType ?
                                ModelItemVisibility.HiddenSystemType : ModelItemVisibility.Visible;
                            tSRD.Inherited = flagInherited;
                            // If the data dictionary has no relation type with this identifier,
                            // the cast yields null and the descriptor gets no property type.
                            IRelationType tSRelationType = this.DataDict.GetTypeByIdentifier(tSRD.Identifier) as IRelationType;
                            tSRD.PropertyType = tSRelationType;

                            inheritedRelationDescriptors.Add(tSRD);
                        }
                    }
                }
                currentEntityType = currentEntityType.SuperEntityType as EntityType;
                flagInherited = true;
            }

            if (readAttributeValueMode == ReadAttributeValueMode.OnlyAttribute)
            {
                foreach (IRelationDescriptor inheritedRelationDescriptor in inheritedRelationDescriptors)
                {
                    relationDescriptors.Add(inheritedRelationDescriptor);
                }
            }
            else
            {
                // Full or OnlyAttributeFromSource
                HashSet<String> identifiers = new HashSet<string>();
                // Unlike the primitive merge, every existing relation descriptor is a removal
                // candidate until it is matched.
                foreach (IRelationDescriptor relationDescriptor in this.RelationDescriptors)
                {
                    identifiers.Add(relationDescriptor.Identifier);
                }

                foreach (RelationDescriptor inheritedRelationDescriptor in inheritedRelationDescriptors)
                {
                    identifiers.Remove(inheritedRelationDescriptor.Identifier);
                    RelationDescriptor relationDescriptorFromEmbedededList =
                        this.RelationDescriptors.GetItemByIdentifier(inheritedRelationDescriptor.Identifier) as RelationDescriptor;
                    if (relationDescriptorFromEmbedededList != null)
                    {
                        relationDescriptorFromEmbedededList.SourceObject = inheritedRelationDescriptor.SourceObject;
                        relationDescriptorFromEmbedededList.Reload(false);
                    }
                    else
                    {
                        relationDescriptors.Add(inheritedRelationDescriptor);
                    }
                }

                // identifiers contains now all identifiers that are in embededList in the IEntityType
                // only, but *NOT* in the inheritedRelationDescriptors collection. All identifier still 
                // contained in identifiers have to removed from the embeddedRelationDescriptor cache.
                foreach (String identifier in identifiers)
                {
                    IRelationDescriptor relationDescriptorToRemove =
                        this.RelationDescriptors.GetItemByIdentifier(identifier) as IRelationDescriptor;
                    this.RelationDescriptors.Remove(relationDescriptorToRemove);
                    relationDescriptorToRemove.CleanUp();
                }
            }
        }
        #endregion

        #region Validators
        /// <summary>
        /// Checks the owning entity's current RetentionPeriod. Null passes, and so does any value
        /// from -3 to 32767 inclusive, so -3, 0 and 32767 are accepted while -4 and 32768 fail. The
        /// stored value must be a boxed long for the cast to succeed.
        /// </summary>
        public class RetentionPeriodValidator : IModelItemAttributeValidator
        {
            public ValidateError Validate(IModelItemAttribute modelItemAttribute, Object value, ValidateHint validateHint)
            {
                ValidateError validateError = null;
                EntityType currentEntityType = modelItemAttribute.ParentItem as EntityType;
                if (currentEntityType.RetentionPeriod != null)
                {
                    long iRetentionPeriod = (long)currentEntityType.RetentionPeriod;
                    if (iRetentionPeriod < -3 || 32767 < iRetentionPeriod)
                    {
                        validateError = new ValidateError(ValidateErrorType.Mandatory, "RetentionPeriod",
                            AlraVia.Customization.Model.WS.DorraTecWS.GetString("EntityType.ValidationError.RetentionPeriodRange"));
                    }
                }
                return validateError;
            }
        }
        #endregion
    }
}

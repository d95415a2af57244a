/*
 * Models one tab of a UI profile that shows an entity container type, and exposes its field list,
 * nested tabs and query and hitlist settings as model attributes backed by settings stored in the
 * profile. Reads go through OnReadAttributeValueFromSource, which fetches each setting from the
 * connected profile under the tab's identifier and builds field and tab items from the referenced
 * container type. Writes go back through OnWriteAttributeValueToSource. ConnectDmsSubItem and
 * DisconnectDmsSubItem add a child tab to the profile or remove it, then recurse into the child's
 * fields and tabs. The constructor that takes no profile builds an unconnected tab tree for
 * document-link views, which AddToCustProfile later seeds into the profile once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Constants.Profile;
using AlraVia.Customization.Lib.Profile;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Each instance is keyed by the identifier of the container type it displays. Fields and Tabs
    /// are attribute-backed collections whose content is rebuilt from profile settings when those
    /// attributes are read from source.
    /// </summary>
    public class EntityContainerTypeTab : AdcLibAbstractModelItem, IEntityContainerTypeTab
    {
        #region Construction

        /// <summary>
        /// Set only by the constructor that takes no profile. Together with initDone it makes
        /// AddToCustProfile capture initial values from the profile once for such tabs. Every other
        /// call only rewrites the NOT_USED setting.
        /// </summary>
        private bool initNeeded;
        /// <summary>
        /// Becomes true after the one-time seeding in AddToCustProfile. Clone copies it, so a copy
        /// does not seed again.
        /// </summary>
        private bool initDone;

        public EntityContainerTypeTab()
        {
        }

        /// <summary>
        /// DisplayedItem and Identifier are set before anything else, because every profile lookup
        /// and HashKey depend on Identifier. The change event of the referenced item is hooked
        /// last.
        /// </summary>
        public EntityContainerTypeTab(IUIProfileInternal custProfile, IEntityContainerType entityContainerType)
            : base(custProfile)
        {
            SetAttributeValue(AttrNameDisplayedItem, entityContainerType);
            if (entityContainerType != null)
            {
                SetAttributeValue(AttrNameIdentifier, entityContainerType.Identifier);
            }
            RegisterReferencedModelItemChangedEvent();
        }

        /// <summary>
        /// Builds a tab with no profile attached. Because initNeeded is true, the first
        /// AddToCustProfile will write its profile entry.
        /// </summary>
        public EntityContainerTypeTab(IEntityContainerType entityContainerType)
        {
            SetAttributeValue(AttrNameDisplayedItem, entityContainerType);
            if (entityContainerType != null)
            {
                SetAttributeValue(AttrNameIdentifier, entityContainerType.Identifier);
            }
            initNeeded = true;
            // For a document-link view, the child tabs are built here from the view's folders,
            // because no profile is connected yet to read them from.
            if (entityContainerType.IsDocuLinkViewEntityContainerType)
            {
                CreateAllTabs();
            }
        }

        public override string HashKey
        {
            get
            {
                // The runtime type name is appended, so items of different types that share an
                // identifier get different keys. For example, identifier "Invoice" gives
                // "InvoiceEntityContainerTypeTab".
                return Identifier + this.GetType().Name;
            }
        }

        /// <summary>
        /// Walks the folders of the document-link node and maps each folder name to a container
        /// type name. When the parent item of the container type holds a type with that name, it
        /// adds a new unconnected tab for it and recurses into that tab's own folders. Folders with
        /// no matching type are skipped.
        /// </summary>
        private void CreateAllTabs()
        {
            var ect = (EntityContainerType)GetAttributeValue(AttrNameDisplayedItem);

            var v = ect.DocuLinkNode;
            if (v != null)
            {
                foreach (IDocuLinkFolder f in v.DocuLinkFolders)
                {
                    string identifier = DocuLinkUtil.MapDCNodeNameToECTName(f.Identifier, false);
                    // The lookup uses the parent item of the displayed container type, not
                    // Project, because Project needs a connected UI profile and this tab has none
                    // yet.
                    IModelItemCollection parentProject = ect.ParentItem as IModelItemCollection;
                    EntityContainerType ect2 = parentProject.GetItemByIdentifier(identifier) as EntityContainerType;
                    if (ect2 != null)
                    {
                        EntityContainerTypeTab t = new EntityContainerTypeTab(ect2);
                        // for performance reasons: Add tabs without cloning!!!!
                        Tabs.Add(t);
                        t.CreateAllTabs();
                    }
                }
            }
        }

        #endregion

        #region AdcAbstractModelItem overridables

        /// <summary>
        /// Declares every attribute of the tab. DisplayedItem and Identifier are not persisted and
        /// come from the constructor. Fields and Tabs use PersistenceMode.None, because their
        /// content is rebuilt from profile settings in OnReadAttributeValueFromSource and written
        /// back through OrderDmsCollection and the connect methods.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attribute;
            // DisplayedItem
            attribute = AddModelItemAttribute(attributeCollection, AttrNameDisplayedItem, typeof(IType), true);
            attribute.InitialValue = null;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.ReadOnly;
            // Identifier
            attribute = AddAttribute(attributeCollection, AttrNameIdentifier, true);
            attribute.InitialValue = null;
            attribute.IsPersistent = false;
            // Identifier is mandatory because every profile setting of the tab is stored and
            // looked up under it.
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.Internal;
            // Fields
            AddGenericModelItemCollectionAttribute(attributeCollection,
                AttrNameFields,
                typeof(IField),
                PersistenceMode.None,
                ModelItemCollectionKeyMode.Identifier,
                false,
                false,
                true,
                false,
                Accessibility.ReadWrite,
                true,
                true,
                true);
			// Tabs
            AddGenericModelItemCollectionAttribute(attributeCollection,
                AttrNameTabs,
                typeof(ITab),
                PersistenceMode.None,
                ModelItemCollectionKeyMode.Identifier, 
                false,
                false,
                true,
                false, 
                Accessibility.ReadWrite,
                true,
                true,
                true);

			// UseDefaultQueryVisibility
			attribute = AddAttribute(attributeCollection, AttrNameUseDefaultQueryVisibility);
            attribute.InitialValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.ReadWrite;
			// UseDefaultHitlistVisibility
			attribute = AddAttribute(attributeCollection, AttrNameUseDefaultHitlistVisibility);
            attribute.InitialValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.ReadWrite;
			// UseDefaultVersionHistoryVisibility
			attribute = AddAttribute(attributeCollection, AttrNameUseDefaultVersionHistoryVisibility);
            attribute.InitialValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.ReadWrite;
			// ShowFullTextFieldInQueryForm
			attribute = AddAttribute(attributeCollection, AttrNameShowFullTextFieldInQueryForm);
            attribute.InitialValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.ReadWrite;
			// ShowFullTextFieldInHitlist
			attribute = AddAttribute(attributeCollection, AttrNameShowFullTextFieldInHitlist);
            attribute.InitialValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.ReadWrite;
			// FetchLimit
			attribute = AddAttribute(attributeCollection, AttrNameFetchLimit);
            // The initial value is null even though the attribute is mandatory. On read, the
            // stored value goes through ProfileHelper.MapCustObjectToObject.
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadWrite;
			// HitlistSortOrder
			attribute = AddValueCollection(attributeCollection, AttrNameHitlistSortOrder, typeof(SortCriterion));
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadWrite;
			// CaseInsensitiveSearch
			attribute = AddAttribute(attributeCollection, AttrNameCaseInsensitiveSearch);
            attribute.InitialValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.ReadWrite;
            // BatchEditingEnabled
            attribute = AddAttribute(attributeCollection, AttrNameBatchEditingEnabled);
            // The type is set to bool explicitly. The BatchEditingEnabled property unboxes the
            // value directly, so it has to be a bool.
            attribute.Type = typeof(bool);
            attribute.InitialValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.ReadWrite;
        }

        #endregion

        #region IEntityContainerTypeTab Members

        /// <summary>
        /// These names are also the source names that the read and write methods switch on.
        /// Changing a value changes which profile setting the attribute maps to.
        /// </summary>
        private const String AttrNameFields = "Fields";
        private const String AttrNameTabs = "Tabs";
        private const String AttrNameUseDefaultQueryVisibility = "UseDefaultQueryVisibility";
        private const String AttrNameUseDefaultHitlistVisibility = "UseDefaultHitlistVisibility";
        private const String AttrNameUseDefaultVersionHistoryVisibility = "UseDefaultVersionHistoryVisibility";
        private const String AttrNameShowFullTextFieldInQueryForm = "ShowFullTextFieldInQueryForm";
        private const String AttrNameShowFullTextFieldInHitlist = "ShowFullTextFieldInHitlist";
        private const String AttrNameFetchLimit = "FetchLimit";
        private const String AttrNameHitlistSortOrder = "HitlistSortOrder";
        private const String AttrNameCaseInsensitiveSearch = "CaseInsensitiveSearch";

        public IEntityContainerType ReferencedEntityContainerType
        {
            // Null when DisplayedItem is not an entity container type.
            get { return DisplayedItem as IEntityContainerType; }
        }

        public IField CreateEntityContainerTypeField(IPropertyType propertyType)
        {
            // Creates a field bound to this tab but does not add it to Fields or connect it.
            return new EntityContainerTypeField(propertyType, this);
        }

        #endregion

        #region IUIProfileTab Members

        private IUIProfileInternal UIProfileInternal
        {
            // The profile is the DMS object this tab is connected to. It is set by the parent's
            // ConnectDmsSubItem and cleared on disconnect, and every setting read or write below
            // goes through it.
            get { return DmsObject as IUIProfileInternal; }
        }

        /// <summary>
        /// Returns the owning UI Profile to the Tab, or null, if no DMS object is connected.<BR>
        /// <BR>
        /// The model item has to be connected to a parent item in order to return the
        /// owning UI Profile.
        /// </summary> 
        public virtual IUIProfile UIProfile
        {
            get
            {
                // Walks up ParentItem to the first ancestor that is a UI profile, so a tab nested
                // inside other tabs still finds the profile above them.
                IModelItem parentItem = ParentItem;
                while (parentItem != null)
                {
                    if (parentItem is IUIProfile)
                    {
                        return parentItem as IUIProfile;
                    }
                    parentItem = parentItem.ParentItem;
                }
                return null;
            }
        }

        public override IProject Project
        {
            // Takes the item two levels above the profile as the project. Returns null when the
            // profile or its parent is missing.
            get { return UIProfile != null && UIProfile.ParentItem != null ? UIProfile.ParentItem.ParentItem as IProject : null; }
        }
        
        #endregion

        #region Overridable Methods

        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object sourceValue = null;
            // Delegates to the private overload and discards the raw stored value.
            // AddToCustProfile calls the overload directly because it needs that value.
            return OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode, ref sourceValue);
        }

        /// <summary>
        /// Maps one attribute to its profile setting by source name and returns the attribute
        /// value. sourceValue receives the raw stored setting, so a caller can tell an absent
        /// setting from a stored one. For Fields and Tabs, the caller's collection is filled in
        /// place and returned as the value.
        /// </summary>
        private object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode, ref object sourceValue)
        {
            object attributeValue = null;
            sourceValue = null;

            IEntityContainerType entityContainerType = null;
            switch (modelItemAttribute.SourceName)
            {
                case AttrNameFields:
                    entityContainerType = ReferencedEntityContainerType;
                    // FIELDS holds the ordered field names as OrderDmsCollection writes them. When
                    // the setting is missing, nothing is added and the collection is returned as
                    // passed.
                    IList fieldsList = UIProfileInternal.GetProfileSetting(Identifier, (EntityContainerSetting)EntityContainerSetting.FIELDS) as IList;
                    if (fieldsList != null)
                    {
                        // For a view, each stored name is searched for in all folders of the view,
                        // and the first folder that has it wins. A folder property with no
                        // property type, or a name found in no folder, becomes an invalid-field
                        // placeholder, so the stored name survives a later write of the order.
                        if (entityContainerType.IsDocuLinkViewEntityContainerType)
                        {
                            IDocuLinkView docuLinkView = entityContainerType.DocuLinkNode as IDocuLinkView;
                            if (docuLinkView != null)
                            {
                                //fetch all field
                                foreach (string custField in fieldsList)
                                {
                                    //find field
                                    bool fieldFound = false;
                                    foreach (IDocuLinkFolder df in docuLinkView.GetDocuLinkFoldersRecursive(false))
                                    {
                                        IDocuLinkFolderPropertyType docuLinkFolderPropertyType = df.GetDocuLinkFolderPropertyTypeByIdentifier(custField);
                                        if (docuLinkFolderPropertyType != null)
                                        {
                                            IDocuLinkPropertyType docuLinkPropertyType = docuLinkFolderPropertyType.DocuLinkPropertyType;
                                            EntityContainerTypeField ectField = null;
                                            if (docuLinkPropertyType != null)
                                            {
                                                ectField = new EntityContainerTypeField(UIProfileInternal, docuLinkPropertyType, this);
                                            }
                                            else
                                            {
                                                ectField = new EntityContainerTypeInvalidField(UIProfileInternal, custField, FieldType.DocuLinkProperty, this);
                                            }
                                            //for performance reasons: Add fields without cloning!!!!
                                            modelItemCollection.Add(ectField);
                                            fieldFound = true;
                                            break;
                                        }
                                    }
                                    if (fieldFound == false)
                                    {
                                        EntityContainerTypeField invalidEctField = new EntityContainerTypeInvalidField(UIProfileInternal, custField, FieldType.DocuLinkProperty, this);
                                        //for performance reasons: Add fields without cloning!!!!
                                        modelItemCollection.Add(invalidEctField);
                                    }
                                }
                            }
                        }
                        else if (entityContainerType.IsDocuLinkFolderEntityContainerType)
                        {
                            // A folder looks only at its own property types. An unknown name also
                            // yields an invalid placeholder.
                            IDocuLinkFolder docuLinkFolder = entityContainerType.DocuLinkNode as IDocuLinkFolder;

                            //fetch all field
                            foreach (string custField in fieldsList)
                            {
                                IDocuLinkFolderPropertyType docuLinkFolderPropertyType = docuLinkFolder.GetDocuLinkFolderPropertyTypeByIdentifier(custField);
                                if (docuLinkFolderPropertyType != null)
                                {
                                    IDocuLinkPropertyType docuLinkPropertyType = docuLinkFolderPropertyType.DocuLinkPropertyType;
                                    EntityContainerTypeField ectField = null;
                                    if (docuLinkPropertyType != null)
                                    {
                                        ectField = new EntityContainerTypeField(UIProfileInternal, docuLinkPropertyType, this);
                                    }
                                    else
                                    {
                                        ectField = new EntityContainerTypeInvalidField(UIProfileInternal, custField, FieldType.DocuLinkProperty, this);
                                    }
                                    //for performance reasons: Add fields without cloning!!!!
                                    modelItemCollection.Add(ectField);
                                }
                                else
                                {
                                    EntityContainerTypeField ectField = new EntityContainerTypeInvalidField(UIProfileInternal, custField, FieldType.DocuLinkProperty, this);
                                    //for performance reasons: Add fields without cloning!!!!
                                    modelItemCollection.Add(ectField);
                                }
                            }
                        }
                        else
                        {
                            foreach (string custField in fieldsList)
                            {
                                // IsParameterField is tested on the stored form of the name, while
                                // StripFieldName gives the name used for lookup.
                                // OrderDmsCollection writes the stored form through
                                // PrefixFieldName with the parameter flag.
                                string fieldName = ProfileHelper.StripFieldName(custField);
                                if (ProfileHelper.IsParameterField(custField))
                                {
                                    // qualifier parameters
                                    if (0 < entityContainerType.QualifierTypes.Count)
                                    {
                                        foreach (IQualifierType q in entityContainerType.QualifierTypes)
                                        {
                                            if (q.QualifierParameters != null)
                                            {
                                                foreach (QualifierParameter p in q.QualifierParameters)
                                                {
                                                    if (p.Identifier == fieldName)
                                                    {
                                                        bool alreadyAdded = false;
                                                        foreach (IField f in modelItemCollection)
                                                        {
                                                            if (f.FieldType == FieldType.Parameter && f.Identifier == p.Identifier)
                                                            {
                                                                alreadyAdded = true;
                                                                break;
                                                            }
                                                        }
                                                        if (alreadyAdded)
                                                        {
                                                            // Each break leaves only the parameter loop. Later
                                                            // qualifier types are still scanned, and the
                                                            // duplicate check keeps them from adding the same
                                                            // identifier a second time.
                                                            break;
                                                        }
                                                        EntityContainerTypeField ectField = new EntityContainerTypeField(UIProfileInternal, p, this);
                                                        //for performance reasons: Add fields without cloning!!!!
                                                        modelItemCollection.Add(ectField);
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (ProfileHelper.IsFlattenedPropertyField(fieldName))
                                {
                                    // The field is built from the flattened property path. If the
                                    // path resolves to no property type, it is replaced by an
                                    // invalid placeholder that keeps the same name.
                                    EntityContainerTypeField ectField = new EntityContainerTypeField(UIProfileInternal, fieldName, this);
                                    if (ectField.PropertyType == null)
                                    {
                                        ectField = new EntityContainerTypeInvalidField(UIProfileInternal, fieldName, this);
                                    }
                                    //for performance reasons: Add fields without cloning!!!!
                                    modelItemCollection.Add(ectField);
                                }
                                else
                                {
                                    EntityContainerTypeField ectField = null;
                                    // The name is resolved against each entity type of the
                                    // container in order. The first entity type with a matching
                                    // property descriptor supplies the property type; otherwise an
                                    // invalid property field keeps the name.
                                    foreach (IEntityType entityType in entityContainerType.EntityTypes)
                                    {
                                        IPropertyDescriptor pd = ProfileHelper.GetPropertyDescriptor(fieldName, entityType, Project);
                                        if (pd != null)
                                        {
                                            ectField = new EntityContainerTypeField(UIProfileInternal, pd.PropertyType, this);
                                            break;
                                        }
                                    }
                                    if (ectField == null)
                                    {
                                        ectField = new EntityContainerTypeInvalidField(UIProfileInternal, fieldName, FieldType.Property, this);
                                    }
                                    //for performance reasons: Add fields without cloning!!!!
                                    modelItemCollection.Add(ectField);
                                }
                            }
                        }
                    }
                    sourceValue = fieldsList;
                    attributeValue = modelItemCollection;
                    break;

                // Child tabs exist only for document-link views and folders. A sub-folder becomes
                // a connected child tab when its mapped container type name already has an
                // entity-container entry in the profile and the project holds that type.
                // sourceValue stays null for this case.
                case AttrNameTabs:
                    IEntityContainerType ect = ReferencedEntityContainerType;
                    if (ect != null)
                    {
                        if (ect.IsDocuLinkViewEntityContainerType || ect.IsDocuLinkFolderEntityContainerType)
                        {
                            IDocuLinkNode v = ect.DocuLinkNode;
                            if (v != null)
                            {
                                foreach (IDocuLinkFolder f in v.DocuLinkFolders)
                                {
                                    string identifier = DocuLinkUtil.MapDCNodeNameToECTName(f.Identifier, false);
                                    if (IsInCustProfile(identifier))
                                    {
                                        EntityContainerType t = Project.EntityContainerTypes.GetItemByIdentifier(identifier) as EntityContainerType;
                                        if (t != null)
                                        {
                                            EntityContainerTypeTab t2 = new EntityContainerTypeTab(UIProfileInternal, t);
                                            //for performance reasons: Add fields without cloning!!!!
                                            modelItemCollection.Add(t2);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    attributeValue = modelItemCollection;
                    break;

                case AttrNameIdentifier:
                    // Always taken from the displayed item, never from the profile.
                    attributeValue = DisplayedItem.Identifier;
                    break;

                case AttrNameUseDefaultQueryVisibility:
                    sourceValue = UIProfileInternal.GetFormSetting(Identifier, EntityContainerDialogType.QUERY, DialogSetting.VISIBILITY);
                    // The profile stores a visibility flag, and "use default" is its negation:
                    // stored true reads as false, while a stored false or a missing setting (null)
                    // reads as true.
                    attributeValue = !((bool)true).Equals(sourceValue);
                    break;

                case AttrNameUseDefaultHitlistVisibility:
                    sourceValue = UIProfileInternal.GetFormSetting(Identifier, EntityContainerDialogType.HITLIST, DialogSetting.VISIBILITY);
                    attributeValue = !((bool)true).Equals(sourceValue);
                    break;

                case AttrNameUseDefaultVersionHistoryVisibility:
                    sourceValue = UIProfileInternal.GetFormSetting(Identifier, EntityContainerDialogType.VERSION_HISTORY, DialogSetting.VISIBILITY);
                    attributeValue = !((bool)true).Equals(sourceValue);
                    break;

                case AttrNameShowFullTextFieldInQueryForm:
                    sourceValue = UIProfileInternal.GetProfileSetting(Identifier, (EntityContainerSetting)EntityContainerSetting.TAB_QUERY_USE_FULLTEXT);
                    // Only a stored true turns the option on. A null or any other value reads as
                    // false.
                    attributeValue = ((bool)true).Equals(sourceValue);
                    break;
                case AttrNameShowFullTextFieldInHitlist:
                    sourceValue = UIProfileInternal.GetProfileSetting(Identifier, (EntityContainerSetting)EntityContainerSetting.TAB_DISPLAY_USE_FULLTEXT);
                    attributeValue = ((bool)true).Equals(sourceValue);
                    break;
                case AttrNameFetchLimit:
                    sourceValue = UIProfileInternal.GetProfileSetting(Identifier, (EntityContainerSetting)EntityContainerSetting.FETCH_LIMIT);
                    // The write path stores the value through the matching
                    // ProfileHelper.MapObjectToCustObject.
                    attributeValue = ProfileHelper.MapCustObjectToObject(sourceValue);
                    break;
                case AttrNameHitlistSortOrder:
                    // Each stored SortOrdering is split into two flags. Ascending covers both
                    // ascending directions, and case-sensitive covers both case-sensitive ones;
                    // for example, CASE_INSENSITIVE_DESCENDING gives ascending false and
                    // case-sensitive false. A missing setting reads as an empty list.
                    IList custSortOrder = UIProfileInternal.GetProfileSetting(Identifier, (EntityContainerSetting)EntityContainerSetting.SORT_ORDER) as IList;
                    IList sortOrder = new ArrayList();
                    if (custSortOrder != null)
                    {
                        foreach (SortOrdering so in custSortOrder)
                        {
                            String fieldIdentifier = so.FieldName;
                            bool ascending = so.Direction == SortingDirection.CASE_SENSITIVE_ASCENDING || so.Direction == SortingDirection.CASE_INSENSITIVE_ASCENDING;
                            bool caseSensitive = so.Direction == SortingDirection.CASE_SENSITIVE_ASCENDING || so.Direction == SortingDirection.CASE_SENSITIVE_DESCENDING;
                            SortCriterion sortCriterion = new SortCriterion(fieldIdentifier, ascending, caseSensitive);
                            sortOrder.Add(sortCriterion);
                        }
                    }
                    sourceValue = custSortOrder;
                    attributeValue = sortOrder;
                    break;
                case AttrNameCaseInsensitiveSearch:
                    sourceValue = UIProfileInternal.GetProfileSetting(Identifier, (EntityContainerSetting)EntityContainerSetting.CASE_INSENSITIVE_SEARCH);
                    // The stored setting and the attribute are inverted. A stored false reads as
                    // true, and a stored true or null reads as false.
                    attributeValue = false.Equals(sourceValue);
                    break;
                case AttrNameBatchEditingEnabled:
                    sourceValue = UIProfileInternal.GetProfileSetting(Identifier, (EntityContainerSetting)EntityContainerSetting.BATCH_EDITING);
                    // Only a stored true enables batch editing.
                    attributeValue = ((bool)true).Equals(sourceValue);

                    //read-only for docuLink view cts
                    var ectTab = ReferencedEntityContainerType;
                    // Every read also resets the attribute's accessibility. It becomes read-only
                    // when the referenced type is a document-link view and read-write otherwise,
                    // including when there is no referenced type.
                    var attr = Attributes[AttrNameBatchEditingEnabled] as AbstractAttribute;
                    if (attr != null)
                        attr.Accessibility = (ectTab == null || (ectTab.IsDocuLinkViewEntityContainerType == false)) ? Accessibility.ReadWrite : Accessibility.ReadOnly;
                    
                    break;

                default:
                    // Attributes not handled here, such as DisplayedItem, are read by the base
                    // class.
                    attributeValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            // A change notification is raised only when the collection ended up with items. An
            // empty result raises none.
            if (modelItemCollection != null && 0 < modelItemCollection.Count)
            {
                modelItemCollection.OnChanged();
            }

            return attributeValue;
        }

        /// <summary>
        /// The inverse of the read mapping. Each value is converted to its stored form and written
        /// under this tab's identifier. DisplayedItem, Identifier, Fields and Tabs write nothing
        /// here.
        /// </summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            object attributeValue = null;
            if (modelItemAttribute.SourceName == AttrNameUseDefaultQueryVisibility)
            {
                // A "use default" of true stores visibility false. Any other value, including
                // null, stores true.
                if (true.Equals(value))
                    attributeValue = false;
                else
                    attributeValue = true;
                UIProfileInternal.SetFormSetting(Identifier, EntityContainerDialogType.QUERY, DialogSetting.VISIBILITY, attributeValue);
            }
            if (modelItemAttribute.SourceName == AttrNameUseDefaultHitlistVisibility)
            {
                if (true.Equals(value))
                    attributeValue = false;
                else
                    attributeValue = true;
                UIProfileInternal.SetFormSetting(Identifier, EntityContainerDialogType.HITLIST, DialogSetting.VISIBILITY, attributeValue);
            }
            if (modelItemAttribute.SourceName == AttrNameUseDefaultVersionHistoryVisibility)
            {
                if (true.Equals(value))
                    attributeValue = false;
                else
                    attributeValue = true;
                UIProfileInternal.SetFormSetting(Identifier, EntityContainerDialogType.VERSION_HISTORY, DialogSetting.VISIBILITY, attributeValue);
            }
            if (modelItemAttribute.SourceName == AttrNameShowFullTextFieldInQueryForm)
            {
                // The value is normalised to a bool: only true stores true.
                if (true.Equals(value))
                    attributeValue = true;
                else
                    attributeValue = false;
                UIProfileInternal.SetProfileSetting(Identifier, (EntityContainerSetting)EntityContainerSetting.TAB_QUERY_USE_FULLTEXT, attributeValue);
            }
            if (modelItemAttribute.SourceName == AttrNameShowFullTextFieldInHitlist)
            {
                if (true.Equals(value))
                    attributeValue = true;
                else
                    attributeValue = false;
                UIProfileInternal.SetProfileSetting(Identifier, (EntityContainerSetting)EntityContainerSetting.TAB_DISPLAY_USE_FULLTEXT, attributeValue);
            }
            if (modelItemAttribute.SourceName == AttrNameFetchLimit)
            {
                // The write side of MapCustObjectToObject used on read.
                attributeValue = ProfileHelper.MapObjectToCustObject(value);
                UIProfileInternal.SetProfileSetting(Identifier, (EntityContainerSetting)EntityContainerSetting.FETCH_LIMIT, attributeValue);
            }
            if (modelItemAttribute.SourceName == AttrNameHitlistSortOrder)
            {
                // Criteria with an empty field identifier are dropped. The two flags are
                // recombined into one of four directions; for example, ascending and not
                // case-sensitive gives CASE_INSENSITIVE_ASCENDING.
                IList sortOrder = value as IList;
                IList sortOrdering = new ArrayList();
                foreach (SortCriterion sc in sortOrder)
                {
                    String fieldIdentifier = sc.FieldIdentifier;
                    if (fieldIdentifier != string.Empty)
                    {
                        SortingDirection direction = sc.IsAscending ?
                            sc.IsCaseSensitive ? SortingDirection.CASE_SENSITIVE_ASCENDING : SortingDirection.CASE_INSENSITIVE_ASCENDING :
                            sc.IsCaseSensitive ? SortingDirection.CASE_SENSITIVE_DESCENDING : SortingDirection.CASE_INSENSITIVE_DESCENDING;
                        SortOrdering so = new SortOrdering(fieldIdentifier, direction);
                        sortOrdering.Add(so);
                    }

                }
                UIProfileInternal.SetProfileSetting(Identifier, (EntityContainerSetting)EntityContainerSetting.SORT_ORDER, sortOrdering);
            }
            if (modelItemAttribute.SourceName == AttrNameCaseInsensitiveSearch)
            {
                // Stored inverted, as on read: true stores false, and anything else stores true.
                if (true.Equals(value))
                    attributeValue = false;
                else
                    attributeValue = true;
                UIProfileInternal.SetProfileSetting(Identifier, (EntityContainerSetting)EntityContainerSetting.CASE_INSENSITIVE_SEARCH, attributeValue);

                // CE e.g.: #129110 - Non Docucom  -Legacy CTS-Set Case insensitive search to CTS's in the HL
                IEntityContainerType e = (DisplayedItem as IEntityContainerType);
                // For a document-link view, the value is pushed to every nested tab, top-down,
                // through each tab's own setter. The tabs are copied into a list first, so no
                // setter runs while the lazy iterator is still walking the tree.
                if (e.IsDocuLinkViewEntityContainerType)
                {
                    IList<ITab> tabs = new List<ITab>(GetTabs(true, false));
                    foreach (ITab tab in tabs)
                    {
                        tab.CaseInsensitiveSearch = (bool)value;
                    }
                }
            }
            if (modelItemAttribute.SourceName == AttrNameBatchEditingEnabled)
            {
                // Only false stores false. Anything else, including null, stores true.
                if (false.Equals(value))
                    attributeValue = false;
                else
                    attributeValue = true;
                UIProfileInternal.SetProfileSetting(Identifier, (EntityContainerSetting)EntityContainerSetting.BATCH_EDITING, attributeValue);
            }
        }

        /// <summary>
        /// Fields are connected directly. A child tab needs the profile set as its DMS object
        /// before it can add itself and write its attribute values, so the order below matters. Its
        /// fields and tabs are connected last, recursively through the child tab itself.
        /// </summary>
        public override void ConnectDmsSubItem(IModelItem modelItem)
        {
            AbstractModelItem child = modelItem as AbstractModelItem;

            // check if there is anything to do
            if (child == null) return;
            if (child.Connected) return;

            // if it's a field
            if (child is EntityContainerTypeField)
            {
                child.Connect(this);
                return;
            }

            // if it's a tab
            if (child is EntityContainerTypeTab)
            {
                EntityContainerTypeTab tab = child as EntityContainerTypeTab;

                // first connect the tab
                tab.DmsObject = UIProfileInternal;
                // save the tab
                tab.AddToCustProfile();
                // save its attribute values
                tab.WriteAttributeValuesToSource();

                // register the change event of maybe connected entity container type
                tab.RegisterReferencedModelItemChangedEvent();

                // we have to connect our tabs before we write the attribute set of the tab
                // or we will loose the attribute settings of our tabs
                foreach (IField entityContainerField in tab.Fields)
                {
                    // Each call recurses through the child tab, so the child's own fields and tabs
                    // connect against the profile it has just been given.
                    tab.ConnectDmsSubItem(entityContainerField);
                }

                foreach (ITab childTab in tab.Tabs)
                {
                    tab.ConnectDmsSubItem(childTab);
                }
            }
        }

        /// <summary>
        /// Mirrors ConnectDmsSubItem in reverse. The children are disconnected before the tab's
        /// profile entry is removed. DmsObject is cleared last, because RemoveFromCustProfile still
        /// writes through it.
        /// </summary>
        public override void DisconnectDmsSubItem(IModelItem modelItem)
        {
            AbstractModelItem child = modelItem as AbstractModelItem;

            // check if there is anything to do
            if (!child.Connected) return;

            // if it's a field
            if (child is EntityContainerTypeField)
            {
                child.Disconnect(this);
                return;
            }

            // if it's a tab
            if (child is EntityContainerTypeTab)
            {
                EntityContainerTypeTab tab = child as EntityContainerTypeTab;

                // we have to disconnect our tabs before we remove the attribute set of the tab
                // or we will loose the attribute settings of our tabs

                // first unregister the change event of maybe connected entity container type
                tab.UnregisterReferencedModelItemChangedEvent();

                // DOC: EntityContainerTypeFields are disconnected
                foreach (IField entityContainerField in tab.Fields)
                {
                    tab.DisconnectDmsSubItem(entityContainerField);
                }

                foreach (ITab childTab in tab.Tabs)
                {
                    tab.DisconnectDmsSubItem(childTab);
                }

                // remove the tab from the UI profile
                tab.RemoveFromCustProfile();
                // disconnect it
                tab.DmsObject = null;
            }
        }

        /// <summary>
        /// A linear scan over the names of the profile's entity-container settings, using an exact
        /// ordinal string comparison.
        /// </summary>
        private bool IsInCustProfile(string entityContainerName)
        {
            bool isNameFound = false;
            ICollection profileSettingNames = UIProfileInternal.GetProfileSettingNames(SettingType.ENTITY_CONTAINER);
            foreach (string name in profileSettingNames)
            {
                if (name == entityContainerName)
                {
                    isNameFound = true;
                    break;
                }
            }
            return isNameFound;
        }

        public override void OrderDmsCollection(IModelItemCollection col)
        {
            // Only the Fields collection stores an order. Its identifiers, in the collection's
            // current order and prefixed for parameter fields, replace the stored FIELDS list.
            // Tabs store nothing here.
            if (col is IModelItemCollectionInternal && ((IModelItemCollectionInternal)col).SourceName == AttrNameFields)
            {
                ArrayList orderOfFields = new ArrayList();
                foreach (IField field in col)
                {
                    string fieldName = ProfileHelper.PrefixFieldName(field.Identifier, field.FieldType == FieldType.Parameter);
                    orderOfFields.Add(fieldName);
                }
                UIProfileInternal.SetProfileSetting(Identifier, (EntityContainerSetting)EntityContainerSetting.FIELDS, orderOfFields);
            }
        }

        public void AddToCustProfile()
        {
            // On the first call for a tab built without a profile, NOT_USED is written as
            // UNDEFINED and then true. Each non-collection attribute is then read from the
            // profile, and where a setting is really stored, the read value becomes the
            // attribute's initial value. Identity, field and "use default" visibility attributes
            // are excluded. Every other call only writes NOT_USED false, then true.
            if (initNeeded && !initDone)
            {
                UIProfileInternal.SetProfileSetting(Identifier, EntityContainerSetting.NOT_USED, Value.UNDEFINED);
                UIProfileInternal.SetProfileSetting(Identifier, EntityContainerSetting.NOT_USED, true);
                foreach (AbstractAttribute attribute in Attributes)
                {
                    if (!(attribute is ModelItemCollectionValue))
                    {
                        object sourceVal = null;
                        object attVal = OnReadAttributeValueFromSource(attribute, null, ReadAttributeValueMode.Get, ref sourceVal);
                        // The check uses the raw stored value, not the attribute value, so an
                        // absent setting keeps the declared initial value. UNDEFINED is compared
                        // by reference.
                        if (sourceVal != null && sourceVal != (object)Value.UNDEFINED)
                        {
                            if (!"Identifier".Equals(attribute.Name) &&
                                !"DisplayedItem".Equals(attribute.Name) &&
                                !AttrNameFields.Equals(attribute.Name) &&
                                !AttrNameUseDefaultQueryVisibility.Equals(attribute.Name) &&
                                !AttrNameUseDefaultHitlistVisibility.Equals(attribute.Name) &&
                                !AttrNameUseDefaultVersionHistoryVisibility.Equals(attribute.Name))
                            {
                                attribute.InitialValue = attVal;
                            }
                        }
                    }
                }

                initDone = true;
            }
            else
            {
                UIProfileInternal.SetProfileSetting(Identifier, EntityContainerSetting.NOT_USED, false);
                UIProfileInternal.SetProfileSetting(Identifier, EntityContainerSetting.NOT_USED, true);
            }
        }

        public void RemoveFromCustProfile()
        {
            // Clears the stored field list and sets NOT_USED to false. The attribute values of the
            // tab are left as they are.
            UIProfileInternal.SetProfileSetting(Identifier, EntityContainerSetting.FIELDS, Value.UNDEFINED);
            UIProfileInternal.SetProfileSetting(Identifier, EntityContainerSetting.NOT_USED, false);
        }

        public override IModelItem Clone()
        {
            EntityContainerTypeTab clone = (EntityContainerTypeTab)base.Clone();
            // The init flags are copied, so a cloned tab built without a profile seeds the profile
            // once, or not at all if the original already did.
            clone.initDone = initDone;
            clone.initNeeded = initNeeded;
            return clone;
        }

        // Workaround for copy tab to tab. The reference to an UI profile tab(parent) is not updated with UpdateFrom.
        // Therefore this function is overridden here with tab references of fields updated to itself.
        public override bool UpdateFrom(IModelItem item, CopyMode copyMode)
        {
            bool retVal = base.UpdateFrom(item, copyMode);

            // The foreach casts each field to EntityContainerTypeField, so every item in Fields
            // has to be of that type.
            foreach (EntityContainerTypeField etField in Fields)
                etField.Tab = this;

            return retVal;
        }

        /// <summary>
        /// Resets every form type to default visibility. For each field it clears the read-only,
        /// mandatory and default-value overrides for each form type that has a descriptor. When
        /// recursive is true, every nested tab is reset the same way through its own method.
        /// </summary>
        public void SetAttributesToUseDefault(bool recursive)
        {
            foreach (FormType ft in Enum.GetValues(typeof(FormType)))
            {
                // Form types other than Query, Hitlist and VersionHistory are ignored by
                // SetUseDefaultVisibility.
                SetUseDefaultVisibility(ft, true);
            }

            IFieldDescriptor fieldDescr;
            foreach (IField field in this.Fields)
            {
                foreach (FormType ft in Enum.GetValues(typeof(FormType)))
                {
                    fieldDescr = field.GetFieldDescriptor(ft);
                    if (fieldDescr != null)
                    {
                        fieldDescr.IsReadOnly = TriState.Unset;
                        fieldDescr.IsMandatory = TriState.Unset;
                        fieldDescr.UseDefaultDefaultValue = true;
                    }
                }
            }
            if (recursive)
            {
                foreach (ITab tab in Tabs)
                {
                    tab.SetAttributesToUseDefault(true);
                }
            }
        }

        #endregion

        #region IChangeNotificationBehavior Members

        public override IModelItem ReferencedModelItem
        {
            // The item whose change event is registered on connect and unregistered on disconnect.
            get { return DisplayedItem; }
        }

        #endregion
        #region IEntityContainerTypeTab Members


        /// <summary>
        /// A lazy iterator over the child tabs. Top-down yields a tab before its descendants, and
        /// bottom-up yields it after them; without recursive, only direct children are returned.
        /// For example, A with child B gives A, B top-down and B, A bottom-up.
        /// </summary>
        public IEnumerable<ITab> GetTabs(bool recursive, bool bottomUp)
        {
            foreach (ITab tab in this.Tabs)
            {
                if (bottomUp == false)
                    yield return tab;
                if (recursive)
                    foreach (ITab t in tab.GetTabs(true, bottomUp))
                        yield return t;
                if (bottomUp == true)
                    yield return tab;
            }
        }


        #endregion


        #region IEntityContainerTypeTab Members

        public virtual string DisplayName
        {
            // Assumes a displayed item is set. Unlike DisplayIdentifier, it has no fallback.
            get { return DisplayedItem.DisplayName; }
        }

        public override string DisplayIdentifier
        {
            get
            {
                // Falls back to the base identifier when no item is displayed.
                if (DisplayedItem != null)
                {
                    return DisplayedItem.DisplayIdentifier;
                }
                else
                {
                    return base.DisplayIdentifier;
                }
            }
        }

        #endregion

        #region IEntityContainerTypeTab Members

        public IType DisplayedItem
        {
            // Null when the attribute holds something that is not an IType.
            get { return GetAttributeValue(AttrNameDisplayedItem) as IType; }
        }

        #endregion

        #region IEntityContainerTypeTab Members

        public IModelItemCollection<IField> Fields
        {
            get { return GetAttributeValue(AttrNameFields) as IModelItemCollection<IField>; }
        }

        public IModelItemCollection<ITab> Tabs
        {
            get { return GetAttributeValue(AttrNameTabs) as IModelItemCollection<ITab>; }
        }


        /// <summary>
        /// Only form types that have a matching attribute are answered. Any other form type reports
        /// false.
        /// </summary>
        public bool GetUseDefaultVisibility(FormType formType)
        {
            switch (formType)
            {
                // The attribute value is unboxed directly, so it has to hold a bool.
                case FormType.Query: return (bool)GetAttributeValue(AttrNameUseDefaultQueryVisibility);
                case FormType.Hitlist: return (bool)GetAttributeValue(AttrNameUseDefaultHitlistVisibility);
                case FormType.VersionHistory: return (bool)GetAttributeValue(AttrNameUseDefaultVersionHistoryVisibility);
                default: return false;
            }
        }

        /// <summary>
        /// Form types without a matching attribute are ignored.
        /// </summary>
        public void SetUseDefaultVisibility(FormType formType, bool value)
        {
            switch (formType)
            {
                case FormType.Query: SetAttributeValue(AttrNameUseDefaultQueryVisibility, value); break;
                case FormType.Hitlist: SetAttributeValue(AttrNameUseDefaultHitlistVisibility, value); break;
                case FormType.VersionHistory: SetAttributeValue(AttrNameUseDefaultVersionHistoryVisibility, value); break;
                default: break;
            }
        }

        /// <summary>
        /// Version history has no full-text option, so it falls to the default and reports false.
        /// </summary>
        public bool GetShowFullTextField(FormType formType)
        {
            switch (formType)
            {
                case FormType.Query: return (bool)GetAttributeValue(AttrNameShowFullTextFieldInQueryForm);
                case FormType.Hitlist: return (bool)GetAttributeValue(AttrNameShowFullTextFieldInHitlist);
                default: return false;
            }
        }

        public void SetShowFullTextField(FormType formType, bool value)
        {
            switch (formType)
            {
                case FormType.Query: SetAttributeValue(AttrNameShowFullTextFieldInQueryForm, value); break;
                case FormType.Hitlist: SetAttributeValue(AttrNameShowFullTextFieldInHitlist, value); break;
                default: break;
            }
        }

        /// <summary>
        /// Typed as object because its value goes through the ProfileHelper mapping, and it starts
        /// as null.
        /// </summary>
        public object FetchLimit
        {
            get { return GetAttributeValue(AttrNameFetchLimit); }
            set { SetAttributeValue(AttrNameFetchLimit, value); }
        }

        public IList HitListSortOrder
        {
            get { return GetAttributeValue(AttrNameHitlistSortOrder) as IList; }
            set { SetAttributeValue(AttrNameHitlistSortOrder, value); }
        }

        public bool CaseInsensitiveSearch
        {
            // Reads the inverted mapping of the stored setting, as explained at the read path.
            get { return (bool)GetAttributeValue(AttrNameCaseInsensitiveSearch); }
            set { SetAttributeValue(AttrNameCaseInsensitiveSearch, value); }
        }

        public bool BatchEditingEnabled
        {
            get { return (bool)GetAttributeValue(AttrNameBatchEditingEnabled); }
            set { SetAttributeValue(AttrNameBatchEditingEnabled, value); }
        }
        #endregion
        #region IUIProfileTab Members

        public override string TypeText
        {
            get
            {
                // A localised display text looked up by resource key.
                return DorraTec.GetString("DisplayType.EntityContainerType");
            }
        }


        public ITab DefaultProfileTab
        {
            get
            {
                // Only a non-null result is cached, so an unsuccessful search repeats on the next
                // access. In the default profile, the tab is its own default.
                if (defaultProfileTab == null)
                {
                    if (UIProfile.IsDefaultProfile)
                    {
                        defaultProfileTab = (ITab)this;
                    }
                    else
                    {
                        // The default profile's tabs are searched top-down for the first
                        // entity-container tab whose referenced type is the same object as this
                        // tab's DisplayedItem. The comparison is by reference, since both sides
                        // are interface-typed.
                        foreach (var checkTab in UIProfile.DefaultUIProfile.GetTabs(true, false))
                        {
                            if (checkTab is IEntityContainerTypeTab)
                            {
                                IEntityContainerTypeTab ectTab = checkTab as IEntityContainerTypeTab;
                                if (ectTab.ReferencedEntityContainerType == DisplayedItem)
                                {
                                    defaultProfileTab = checkTab;
                                    break;
                                }
                            }
                        }
                    }
                }
                return defaultProfileTab;
            }
        }

        /// <summary>
        /// Cache for DefaultProfileTab. It is not reset when the tab's parent changes.
        /// </summary>
        private ITab defaultProfileTab = null;
        

        #endregion
        #region IUIProfileTab Members


        public IField CreateEntityContainerTypeField(QualifierParameter parameter)
        {
            // Creates a parameter field bound to this tab, without adding it to Fields.
            return new EntityContainerTypeField(parameter, this);
        }

        public IField CreateEntityContainerTypeField(String flattenedPropertyTypePath)
        {
            // Creates a field for a flattened property path, without adding it to Fields.
            return new EntityContainerTypeField(flattenedPropertyTypePath, this);
        }

        public IField CreateEntityContainerTypeField(IDocuLinkPropertyType docuLinkPropertyType)
        {
            // Creates a field for a document-link property, without adding it to Fields.
            return new EntityContainerTypeField(docuLinkPropertyType, this);
        }

        #endregion

        /// <summary>
        /// Runs only for consistency validation. In a non-default profile, a missing counterpart
        /// tab in the default profile is an error and is also logged as an HTML error. The later
        /// checks run in order only while no error has been found: the DMS object, the fields, the
        /// tabs, then the sort criteria.
        /// </summary>
        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError validateError = null;
            if ((validateModeToDo & ValidateMode.ConsistencyData) != 0)
            {
                if (!UIProfile.IsDefaultProfile)
                {
                    if (DefaultProfileTab == null)
                    {
                        validateError = new ValidateError(
                            ValidateErrorType.DmsSpecific,
                            "",
                            DorraTecWS.FormatString("EntityContainerTab.DefaultTabDoesNotExist", Identifier));
                        // Builds a log text that names the type, the tab, the profile and the
                        // project, plus the error description.
                        const String messageText = "DmsUIProfileModelItem.ErrorText.ValidationError";
                        String errorText = DorraTecWS.FormatString(messageText,
                            this.TypeText.ToLower(CultureInfo.InvariantCulture),
                            Identifier,
                            UIProfile.Identifier,
                            Project.DisplayIdentifier,
                            validateError.Description);
                        CafeLog.WriteMessage(LogType.HTMLError, errorText, false);
                    }
                }

                if (validateError == null)
                {
                    validateError = ValidateDmsObject();
                }
                if (validateError == null)
                {
                    validateError = Fields.Validate(validateModeToDo, false);
                }
                if (validateError == null)
                {
                    validateError = Tabs.Validate(validateModeToDo, false);
                }
                if (validateError == null)
                {
                    IModelItemCollection fields = Fields as IModelItemCollection;
                    IList sortCriteria = HitListSortOrder;
                    if (sortCriteria != null)
                    {
                        // A criterion on a field whose primitive type is multivalue is rejected.
                        // Criteria naming a field missing from Fields, or one with a non-primitive
                        // type, pass. The loop does not stop, so each bad criterion is logged and
                        // the last one sets the returned error.
                        foreach (SortCriterion sc in sortCriteria)
                        {
                            if (sc != null)
                            {
                                IField f = fields.GetItemByIdentifier(sc.FieldIdentifier) as IField;
                                if (f != null)
                                {
                                    IPrimitiveType prim = f.PropertyType as IPrimitiveType;
                                    if (prim != null)
                                    {
                                        if (prim.IsMultivalue)
                                        {
                                            String errorMessage = DorraTecWS.GetString("EntityContainerTypeTab.IllegalSortCriterionField");
                                            validateError = new ValidateError(ValidateErrorType.DmsSpecific, "", errorMessage);
                                            CafeLog.WriteMessage(LogType.HTMLError, errorMessage, false);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            return validateError;
        }

        public override string ToString()
        {
            // Uses the displayed item's identifier when there is one.
            return DisplayIdentifier;
        }
    }
}

/*
 * Wraps one data-dictionary entity type so that a project can hold it, and exposes that type's
 * permission-profile-to-user-group mappings and its cross-data-dictionary relation descriptors as
 * model-item attributes. OnInitAttributes declares the attributes, and
 * OnReadAttributeValueFromSource fills them on demand from the internal project entity type held
 * in DmsObject. Connect creates the internal object, or looks it up for external entity types, and
 * then connects every mapping and descriptor as a sub-item; Disconnect undoes this and deletes the
 * internal object. A rename of the referenced entity type arrives through
 * OnReferencedModelItemChanged and is carried into the project, its attached form files and the
 * cross-dictionary property mappings. GetReferencingItems collects the project items that depend
 * on this entity type.
 */
using System;
using System.Globalization;
using System.Linq;

using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.WS;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// The owning project is the grandparent item, not the parent. The internal counterpart is
    /// whatever DmsObject holds, and it stays null until Connect assigns it or the base constructor
    /// receives it.
    /// </summary>
    public class ProjectEntityType : AdcLibAbstractModelItem,
    IProjectEntityType
    {
        #region Constructor

        /// <summary>
        /// ReferencedEntityType stays at its initial null here. It must be set before Connect,
        /// which reads its SourceType without a null check.
        /// </summary>
        public ProjectEntityType()
        {
        }

        /// <summary>
        /// Only the reference is stored here. No change-event registration happens; Connect
        /// registers it for non-external types.
        /// </summary>
        public ProjectEntityType(IEntityType entityType)
        {
            SetAttributeValue("ReferencedEntityType", entityType);
        }

        /// <summary>
        /// Builds the item from an existing internal object. The reference is set before the change
        /// event is registered because ReferencedModelItem returns ReferencedEntityType, and the
        /// registration is what lets renames reach OnReferencedModelItemChanged.
        /// </summary>
        public ProjectEntityType(IProjectEntityTypeInternal projectEntityTypeInternal)
            : base(projectEntityTypeInternal)
        {
            IEntityType entityType = projectEntityTypeInternal.EntityType;
            SetAttributeValue("ReferencedEntityType", entityType);

            RegisterReferencedModelItemChangedEvent();
        }

        #endregion

        #region IProjectEntityType Members

        /// <summary>
        /// Backed by an attribute that is non-persistent, so the value lives only in memory and has
        /// to be supplied again by a constructor or this setter.
        /// </summary>
        public IEntityType ReferencedEntityType
        {
            get { return GetAttributeValue("ReferencedEntityType") as IEntityType; }
            set
            {
                SetAttributeValue("ReferencedEntityType", value);
            }
        }

        /// <summary>
        /// On first read the collection is filled with one mapping for each project user group,
        /// through OnReadAttributeValueFromSource.
        /// </summary>
        public IModelItemCollection<IPermissionProfileProjectUserGroupMapping> PermissionProfileProjectUserGroupMappings
        {
            get
            {
                return GetAttributeValue("PermissionProfileProjectUserGroupMappings") as IModelItemCollection<IPermissionProfileProjectUserGroupMapping>;
            }
        }

        /// <summary>
        /// The new mapping is neither added to PermissionProfileProjectUserGroupMappings nor
        /// connected; the caller has to do both.
        /// </summary>
        public IPermissionProfileProjectUserGroupMapping CreatePermissionProfileProjectUserGroupMapping(IProjectUserGroup projectUserGroup, IPermissionProfile permissionProfile)
        {
            PermissionProfileProjectUserGroupMapping mapping = new PermissionProfileProjectUserGroupMapping(projectUserGroup);
            mapping.PermissionProfile = permissionProfile;

            return mapping;
        }

        /// <summary>
        /// Resolves the relation's target by identifier among the project's entity types. Returns
        /// null when the relation, its target, or a project entity type with that identifier is
        /// missing.
        /// </summary>
        public IProjectEntityType GetTargetOfExternalRelation(IRelationType relationType)
        {
            IProjectEntityType projectEntityType = null;
            if (relationType != null)
            {
                IEntityType entityType = relationType.TargetEntityType;

                if (entityType != null)
                {
                    projectEntityType = Project.ProjectEntityTypes.GetItemByIdentifier(entityType.Identifier) as IProjectEntityType;
                }
            }

            return projectEntityType;
        }

        #region CrossDataDictionaryRelationTypes

        /// <summary>
        /// On first read this is filled from the internal object's cross-data-dictionary relation
        /// types.
        /// </summary>
        public IModelItemCollection<IRelationDescriptor> CrossDataDictionaryRelationDescriptors
        {
            get
            {
                return GetAttributeValue("CrossDataDictionaryRelationDescriptors") as
                   IModelItemCollection<IRelationDescriptor>;
            }
        }

        /// <summary>
        /// For nameSpace "ns" the candidate identifiers are "0ns:" plus the default name plus 1, 2
        /// and so on, and the first free one is used. The descriptor starts from this entity type
        /// and is not added to the collection.
        /// </summary>
        public IRelationDescriptor CreateCrossDataDictionaryRelationDescriptor(string nameSpace)
        {
            string guid = CreateUniqueIdentifier("0" + nameSpace, typeof(IRelationType));
            CrossDataDictionaryRelationTypeDescriptor propertyDescriptor;

            propertyDescriptor = new CrossDataDictionaryRelationTypeDescriptor(guid, Project);
            propertyDescriptor.SourceEntityType = ReferencedEntityType;

            return propertyDescriptor;
        }
        #endregion

        #region IModelItem and IModelObject Members

        /// <summary>
        /// Takes the display part of an external identifier and then passes it through the masking
        /// helper.
        /// </summary>
        public override string DisplayIdentifier
        {
            get
            {
                string displayIdentifier =
                    ExternalDataDictionariesUtil.ExtractExternalEntityTypeDisplayIdentifier(Identifier);

                return WSAbstractModelItem.MaskNordazaInIdentifier(displayIdentifier);
            }
        }
        /// <summary>
        /// Reports Undefined while there is no reference; otherwise it passes on the referenced
        /// type's source.
        /// </summary>
        public override SourceType SourceType
        {
            get
            {
                if (ReferencedEntityType == null)
                {
                    return SourceType.Undefined;
                }
                return ReferencedEntityType.SourceType;
            }
        }

        /// <summary>
        /// OnValidate lowercases this text for its missing-element message.
        /// </summary>
        public override string TypeText
        {
            get
            {
                if (ReferencedEntityType is ExternalEntityType)
                    return DorraTec.GetString("DisplayType.EntityType");

                return DorraTec.GetString("DisplayType.EntityType");
            }
        }
        #endregion
        #endregion

        #region AdcLibAbstractModelItem Members

        /// <summary>
        /// Declares the attributes that the read and connect logic below depend on. The two
        /// collections are persistent lists keyed by collection index.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // Not persisted and read-only, so after loading the reference comes only from a
            // constructor.
            AbstractAttribute abstractAttribute = AddModelItemAttribute(attributeCollection, "ReferencedEntityType", typeof(IEntityType), true);
            abstractAttribute.InitialValue = null;
            abstractAttribute.IsPersistent = false;
            abstractAttribute.Accessibility = Accessibility.Read;

            // Mandatory but not persisted; OnReadAttributeValueFromSource derives it each time
            // from the reference or the internal object.
            abstractAttribute = AddAttribute(attributeCollection, "Identifier", true);
            abstractAttribute.InitialValue = null;
            abstractAttribute.IsPersistent = false;
            abstractAttribute.IsMandatory = true;
            abstractAttribute.Accessibility = Accessibility.Read;

            AddGenericModelItemCollectionAttribute(attributeCollection, "PermissionProfileProjectUserGroupMappings", typeof(IPermissionProfileProjectUserGroupMapping), PersistenceMode.PersistentList, ModelItemCollectionKeyMode.CollectionIndex, false, false, true, false, Accessibility.ReadWrite, true, true, false);

            AddGenericModelItemCollectionAttribute(attributeCollection, "CrossDataDictionaryRelationDescriptors", typeof(IRelationDescriptor), PersistenceMode.PersistentList,
               ModelItemCollectionKeyMode.CollectionIndex, false, false, true, false, Accessibility.ReadWrite, true, true, true);
        }

        /// <summary>
        /// Supplies attribute values on demand. For the collection attributes, items are added to
        /// the supplied collection, and that same collection is returned as the value.
        /// </summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object sourceValue = null;
            switch (modelItemAttribute.SourceName)
            {
                // Resolution order is the referenced entity type, then the internal object, and
                // otherwise an empty identifier.
                case "Identifier":
                    if (ReferencedEntityType != null)
                    {
                        sourceValue = ReferencedEntityType.Identifier;
                    }
                    else
                    {
                        if (ProjectEntityTypeInternal != null)
                        {
                            sourceValue = ProjectEntityTypeInternal.Identifier;
                        }
                        else
                        {
                            sourceValue = "";
                        }
                        break;
                    }
                    break;
                // Builds one mapping per project user group against the internal object, so
                // Project and its user groups must be reachable at this point.
                case "PermissionProfileProjectUserGroupMappings":
                    foreach (IProjectUserGroup projectUserGroup in Project.ProjectUserGroups)
                    {
                        IPermissionProfileProjectUserGroupMapping mapping =
                            new PermissionProfileProjectUserGroupMapping(this.ProjectEntityTypeInternal,
                                    projectUserGroup);
                        modelItemCollection.Add(mapping);
                    }
                    sourceValue = modelItemCollection;
                    break;

                // ProjectEntityTypeInternal must be non-null here. Each internal relation type is
                // wrapped in a descriptor, and a descriptor is marked Connected when the project
                // already is, because it wraps an internal object that already exists.
                case "CrossDataDictionaryRelationDescriptors":
                    foreach (IRelationTypeInternal rt in ProjectEntityTypeInternal.CrossDataDictionaryRelationTypesInternal)
                    {
                        IRelationDescriptor propertyDescriptor = new CrossDataDictionaryRelationTypeDescriptor(rt, Project);
                        modelItemCollection.Add(propertyDescriptor);

                        IRelationType rt1 = propertyDescriptor.PropertyType as IRelationType;
                        IEntityType sourceEntityType = rt1.TargetEntityType;
                        IEntityType targetEntityType = rt1.SourceEntityType;

                        if (Project != null && Project.State == ModelItemState.Connected)
                            propertyDescriptor.State = ModelItemState.Connected;
                    }
                    sourceValue = modelItemCollection;
                    break;

                default:
                    sourceValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            // Change notification is raised only when something was added, so an empty read, or
            // one with no collection, stays silent.
            if (modelItemCollection != null && 0 < modelItemCollection.Count)
                modelItemCollection.OnChanged();

            return sourceValue;
        }

        /// <summary>
        /// Does nothing when already connected. DmsObject is assigned before the sub-items are
        /// connected, so they are attached to an item whose internal object exists.
        /// </summary>
        public override void Connect(IModelItem parentModelItem)
        {
            if (!Connected)
            {
                base.Connect(parentModelItem);
                // Non-external types get a newly created internal object and the change-event
                // registration. External types reuse the internal object that already exists under
                // the same identifier and register no event.
                if (ReferencedEntityType.SourceType != SourceType.External)
                {
                    IProjectEntityTypeInternal projectEntityType = ProjectInternal.CreateProjectEntityType(Identifier);
                    this.DmsObject = projectEntityType;
                    // Runs after DmsObject is assigned so that the current attribute values are
                    // written into the new internal object.
                    WriteAttributeValuesToSource();

                    RegisterReferencedModelItemChangedEvent();
                }
                else
                {
                    IProjectEntityTypeInternal projectEntityType = ProjectInternal.GetProjectEntityType(Identifier);
                    this.DmsObject = projectEntityType;
                }

                // The loop variable's concrete type is a cast, so every item in the collection
                // must be a PermissionProfileProjectUserGroupMapping or the loop throws
                // InvalidCastException.
                foreach (PermissionProfileProjectUserGroupMapping permissionProfileProjectUserGroupMapping in PermissionProfileProjectUserGroupMappings)
                {
                    ConnectDmsSubItem(permissionProfileProjectUserGroupMapping);
                }
                foreach (CrossDataDictionaryRelationTypeDescriptor crossDataDictionaryRelationTypeDescriptor in CrossDataDictionaryRelationDescriptors)
                    ConnectDmsSubItem(crossDataDictionaryRelationTypeDescriptor);
            }
        }
        /// <summary>
        /// Tears down only when the reference is missing or not external: it unregisters the event,
        /// disconnects the sub-items, deletes the internal object and clears DmsObject. External
        /// types keep their internal object and sub-items, and base.Disconnect runs in both cases.
        /// </summary>
        public override void Disconnect(IModelItem parentModelItem)
        {
            if (Connected)
            {
                if (ReferencedEntityType == null || ReferencedEntityType.SourceType != SourceType.External)
                {
                    UnregisterReferencedModelItemChangedEvent();

                    foreach (PermissionProfileProjectUserGroupMapping permissionProfileProjectUserGroupMapping in
                        PermissionProfileProjectUserGroupMappings)
                    {
                        DisconnectDmsSubItem(permissionProfileProjectUserGroupMapping);
                    }

                    foreach (CrossDataDictionaryRelationTypeDescriptor crossDataDictionaryRelationTypeDescriptor in
                        CrossDataDictionaryRelationDescriptors)
                    {
                        DisconnectDmsSubItem(crossDataDictionaryRelationTypeDescriptor);
                    }

                    // Deletion by identifier comes after the sub-items are disconnected, while
                    // their parent's internal object still exists.
                    ProjectInternal.DeleteProjectEntityType(Identifier);
                    this.DmsObject = null;
                }
                base.Disconnect(parentModelItem);

            }
        }
        /// <summary>
        /// Connects only mappings and cross-dictionary descriptors that are not yet connected; any
        /// other item is ignored.
        /// </summary>
        public override void ConnectDmsSubItem(IModelItem modelItem)
        {
            AbstractModelItem localModelItem = modelItem as AbstractModelItem;
            if (localModelItem != null && !localModelItem.Connected)
            {
                if ( localModelItem is PermissionProfileProjectUserGroupMapping
                    || localModelItem is CrossDataDictionaryRelationTypeDescriptor)
                {
                    localModelItem.Connect(this);
                }
            }
        }

        /// <summary>
        /// Mirrors ConnectDmsSubItem: only connected mappings and descriptors are disconnected, and
        /// other items are ignored.
        /// </summary>
        public override void DisconnectDmsSubItem(IModelItem modelItem)
        {
            AbstractModelItem localModelItem = modelItem as AbstractModelItem;
            if (localModelItem != null && localModelItem.Connected)
            {
                if (localModelItem is PermissionProfileProjectUserGroupMapping
                    || localModelItem is CrossDataDictionaryRelationTypeDescriptor)
                {
                    localModelItem.Disconnect(this);
                }
            }
        }


        // used for going from datadict to projects
        public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
        {
            // The result is keyed by identifier. It gathers containers, relations that point at
            // this type, qualifier types and attached form files.
            IModelItemCollection<IModelItem> outputList = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.Identifier, true);

            // View and default containers are skipped. A folder container is reported as its
            // DocuLink folder node rather than as the container itself.
            foreach (IEntityContainerType ect in Project.EntityContainerTypes)
            {
                if (ect.EntityTypes.GetItemByIdentifier(Identifier) != null)
                {
                    if (!ect.IsDocuLinkViewEntityContainerType &&
                        !ect.IsDefaultEntityContainerType)
                    {
                        if (ect.IsDocuLinkFolderEntityContainerType)
                        {
                            outputList.Add(ect.DocuLinkNode as IDocuLinkFolder);

                        }
                        else
                        {
                            outputList.Add(ect);
                        }
                    }
                }
            }


            //RelationTypes hierachical from source side
            foreach (IRelationType relationType in Model.DataDictionary.RelationTypes)
            {
                // Adds a relation from another type to this one only when its source type is also
                // in the project. For example, A→this is added when A is a project type, while
                // this→this never is.
                string sourceIdentifier = relationType.SourceEntityType.Identifier;
                string targetIdentifier = relationType.TargetEntityType.Identifier;
                if (sourceIdentifier != Identifier && targetIdentifier == Identifier)
                {
                    if (Project.ProjectEntityTypes.GetItemByIdentifier(sourceIdentifier) != null)
                    {
                        outputList.Add(relationType);
                    }
                }
            }

            foreach (IProjectEntityType projectEntityType in Project.ProjectEntityTypes)
            {
                // This type's own descriptors are skipped, so only other project types' relations
                // into this one are collected.
                if (projectEntityType.Identifier == Identifier)
                {
                    continue;
                }

                foreach (IRelationDescriptor crossDataDictionaryRelationDescriptor in projectEntityType.CrossDataDictionaryRelationDescriptors)
                {
                    IRelationType relationType = crossDataDictionaryRelationDescriptor.PropertyType as IRelationType;
                    // The comparison uses the referenced entity type's identifier, so
                    // ReferencedEntityType must be non-null for this loop.
                    if (relationType.TargetEntityType.Identifier == ReferencedEntityType.Identifier)
                    {
                        outputList.Add(relationType);
                    }
                }
            }

            // Check if there is a target of an external relation
            if (ReferencedEntityType is ExternalEntityType)
            {
                // The external dictionary is found by matching its DisplayIdentifier to the entity
                // type's SourceText, and the first match wins.
                ExternalEntityType externalEntityType = ReferencedEntityType as ExternalEntityType;
                String sourceText = externalEntityType.SourceText;
                IDataDictionary dataDictionary = null;

                foreach (IProjectExternalDataDictionary projectExternalDataDictionary in Project.ProjectExternalDataDictionaries)
                {
                    if (projectExternalDataDictionary.ReferencedExternalDataDictionary.DisplayIdentifier == sourceText)
                    {
                        dataDictionary = projectExternalDataDictionary.ReferencedExternalDataDictionary;
                        break;
                    }
                }

                if (dataDictionary != null)
                {
                    // Applies the same source/target filter as the data-dictionary loop above,
                    // with null checks on both ends of each relation.
                    foreach (IEntityType targetEntityType in dataDictionary.EntityTypes)
                    {
                        foreach (IRelationDescriptor relationDescriptor in targetEntityType.RelationDescriptors)
                        {
                            IRelationType relationType = relationDescriptor.PropertyType as IRelationType;
                            if (relationType.SourceEntityType != null &&
                                relationType.SourceEntityType.Identifier != Identifier &&
                                relationType.TargetEntityType != null &&
                                relationType.TargetEntityType.Identifier == Identifier)
                            {
                                if (Project.ProjectEntityTypes.GetItemByIdentifier(relationType.SourceEntityType.Identifier) != null)
                                {
                                    outputList.Add(relationType);
                                }
                            }
                        }
                    }
                }
            }

            // Qualifier types are checked only when the identifier has the external form.
            if (ExternalDataDictionariesUtil.IsExternalIdentifier(Identifier))
            {
                foreach (IQualifierType qualifierType in Project.QualifierTypes)
                {
                    if (qualifierType.ExternalEntityTypeIdentifier == Identifier)
                    {
                        outputList.Add(qualifierType);
                    }
                }
            }


            // A form file depends on this type when its TabIdentifier equals this item's
            // identifier.
            foreach (IAttachedFormFile attachedFormFile in Project.AttachedFormFiles)
            {
                if (attachedFormFile.TabIdentifier == this.Identifier)
                    outputList.Add(attachedFormFile);
            }
            return outputList;
        }

        /// <summary>
        /// Acts only on a property change whose new identifier differs from the stored one. For
        /// example, after a rename from "Order" to "Invoice", the internal identifier becomes
        /// "Invoice", the project renames the type, and form tabs and property mappings that use
        /// "Order" are switched to "Invoice". The base handler runs in every case.
        /// </summary>
        protected override void OnReferencedModelItemChanged(IModelItem modelItem, ChangeMode changeMode)
        {
            // The old identifier is captured before it is overwritten, because the project rename
            // and the mapping updates need both the old and the new name.
            string identifier = ProjectEntityTypeInternal.Identifier;
            string referencedIdentifier = modelItem.Identifier;

            if (changeMode == ChangeMode.PropertyChange && referencedIdentifier != identifier)
            {
                ProjectEntityTypeInternal.Identifier = modelItem.Identifier;
                OnChanged();

                // The cast assumes the concrete Project class; the next line uses the result
                // without a null check.
                Project project = this.Project as Project;
                project.RenameEntityType(identifier, referencedIdentifier);

                foreach (IAttachedFormFile attachedFormFile in project.AttachedFormFiles)
                {
                    if (attachedFormFile.TabIdentifier == identifier)
                        attachedFormFile.TabIdentifier = referencedIdentifier;
                }


                foreach (IProjectEntityType projectEntityType in project.ProjectEntityTypes)
                {
                    // Descriptors are compared against the new identifier, because the referenced
                    // entity type already carries it.
                    foreach (IRelationType crossDataDictionaryRelationDescriptor in projectEntityType.CrossDataDictionaryRelationDescriptors)
                    {
                        if (crossDataDictionaryRelationDescriptor.SourceEntityType.Identifier == referencedIdentifier)
                        {
                            crossDataDictionaryRelationDescriptor.SourceEntityType = crossDataDictionaryRelationDescriptor.SourceEntityType;

                            // The property mappings store entity identifiers as text, so every
                            // occurrence of the old identifier is replaced on the source side.
                            foreach (CrossDataDictionaryPropertyMapping mapping
                                in crossDataDictionaryRelationDescriptor.PropertyMappings)
                            {
                                mapping.UpdateSourcePropertyTypeIdentifiers(identifier, referencedIdentifier);
                            }

                        }
                        if (crossDataDictionaryRelationDescriptor.TargetEntityType.Identifier == referencedIdentifier)
                        {
                            crossDataDictionaryRelationDescriptor.TargetEntityType = crossDataDictionaryRelationDescriptor.TargetEntityType;

                            foreach (CrossDataDictionaryPropertyMapping mapping
                                in crossDataDictionaryRelationDescriptor.PropertyMappings)
                            {
                                mapping.UpdateTargetPropertyTypeIdentifiers(identifier, referencedIdentifier);
                            }
                        }
                    }
                }
            }

            base.OnReferencedModelItemChanged(modelItem, changeMode);
        }

        /// <summary>
        /// Searches only for relation types, scanning the cross-dictionary descriptors of every
        /// project entity type and stopping at the first identifier match. Any other type returns
        /// null.
        /// </summary>
        public override IModelItem GetItemByUniqueIdentifier(String identifier, Type type)
        {
            IModelItem modelItem = null;
            
            if (type == typeof(IRelationType))
            {
                foreach (IProjectEntityType projectEntityType in Project.ProjectEntityTypes)
                {
                    foreach (IRelationDescriptor crossDataDictionaryRelationDescriptor in
                        projectEntityType.CrossDataDictionaryRelationDescriptors)
                    {
                        if (crossDataDictionaryRelationDescriptor.PropertyType.Identifier == identifier)
                        {
                            modelItem = crossDataDictionaryRelationDescriptor.PropertyType;
                            break;
                        }
                    }

                    if (modelItem != null)
                    {
                        break;
                    }
                }
            }

            return modelItem;
        }

        /// <summary>
        /// Points at the entity type; OnValidate and the change-event registration go through this.
        /// </summary>
        public override IModelItem ReferencedModelItem
        {
            get
            {
                return ReferencedEntityType;
            }
        }

        #endregion
        #region IValidatable Members

        /// <summary>
        /// During naming validation, a missing referenced entity type, or one that is an error
        /// item, produces a ReferencedElementDoesNotExist error. The message is also logged at
        /// debug level, and base validation runs only when no error was found.
        /// </summary>
        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError error = null;
            if (((ValidateMode.Naming & validateModeToDo) != 0))
            {
                IEntityType entityType = ReferencedModelItem as IEntityType;
                if (entityType == null || entityType is IErrorItem)
                {
                    String message = DorraTecWS.FormatString("DmsAbstractModelItem.ItemDoesNotExist", TypeText.ToLower(CultureInfo.InvariantCulture), DisplayIdentifier);
                    error = new ValidateError(ValidateErrorType.Invalid, "", ValidateErrorCode.ReferencedElementDoesNotExist, message);
                    CafeLog.WriteMessage(LogType.Debug, message, false);
                }
            }

            if (error == null)
            {
                error = base.OnValidate(validateModeDone, validateModeToDo);
            }

            return error;
        }
        #endregion

        #region Internal stuff

        /// <summary>
        /// Two levels up, because the direct parent sits between this item and the project.
        /// </summary>
        public override IProject Project { get { return ParentItem.ParentItem as IProject; } }

        /// <summary>
        /// Null when DmsObject is unset or holds a different kind of object.
        /// </summary>
        internal IProjectEntityTypeInternal ProjectEntityTypeInternal { get { return DmsObject as IProjectEntityTypeInternal; } }

        /// <summary>
        /// Null when Project is missing or is not the concrete Project class.
        /// </summary>
        protected IProjectInternal ProjectInternal
        {
            get
            {
                Project project = Project as Project;
                if (project == null)
                    return null;
                return project.ProjectInternal;
            }
        }

        /// <summary>
        /// Determine the identifier which is not used yet.
        /// </summary>
        private string CreateUniqueIdentifier(string nameSpace, Type type)
        {
            // Only relation types are handled; any other type yields an empty identifier.
            string identifier = "";

            if (type == typeof(IRelationType))
            {
                String defaultName =
                   DorraTecWS.GetString("ProjectEntityType.NewRelationTypeDefaultName");
                
                String identifierPrefix = nameSpace + ":" +  defaultName;

                // Counts up from 1 and keeps the first candidate that no project entity type's
                // cross-dictionary descriptor already uses. The loop always ends, because only a
                // finite set of identifiers can be taken.
                int i = 1;
                while (true)
                {
                    string proposedIdentifier = identifierPrefix + i.ToString();
                    if (GetItemByUniqueIdentifier(proposedIdentifier, typeof(IRelationType)) == null)
                    {
                        identifier = proposedIdentifier;
                        break;
                    }

                    i++;
                }
            }

            return identifier;
        }
        #endregion
    }
}

/*
 * Describes a project's entity type in the web-service model; the entity type it refers to and its
 * cross-data-dictionary relation descriptors are worked out from its Identifier when asked for,
 * not stored. Both constructors register a serializer for the item type if none is set yet.
 * OnInitAttributes declares the attributes by name, and the property getters and the two overrides
 * at the end use those same names, so all of them must stay in step. Several interface members
 * just throw NotSupportedException.
 */
using System;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Annotations;
using AlraVia.Cafe.Model.Serialize;

using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.Project.Serialize;

using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Represents the Web Service implementation of a customization project entity type.
    /// </summary>
    public class ProjectEntityTypeEx
        : NonEntityProjectPart,
          IProjectEntityType
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectEntityTypeEx"/> class.
        /// </summary>
        public ProjectEntityTypeEx()
        {
            this.Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectEntityTypeEx"/> class with a different identifier.
        /// </summary>
        /// <param name="identifier">The identifier of the element in question.</param>
        /// <param name="state">A <see cref="ModelItemState"/> representing the current state of the element in question.</param>
        public ProjectEntityTypeEx(string identifier, ModelItemState state)
            : base(identifier, state)
        {
            this.Init();
        }

        private void Init()
        {
            // A serializer is set only when none is registered yet, so one already in place is
            // kept.
            if (ItemType.Serializer == null)
            {
                ItemType.Serializer = new ProjectEntityTypeSerializer();
            }
        }

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);
            // Identifier has no initial value and is not persisted, but it is mandatory and
            // read-only.
            AbstractAttribute attribute = AddAttribute(attributeCollection, "Identifier");
            attribute.InitialValue = null;
            attribute.IsPersistent = false;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadOnly;
            AddGenericModelItemCollectionAttribute(attributeCollection, "PermissionProfileProjectUserGroupMappings", typeof (IPermissionProfileProjectUserGroupMapping), PersistenceMode.Structural, ModelItemCollectionKeyMode.Default, false, false, true, false, Accessibility.ReadOnly, true, true, false);
            AddDynamicReferenceAttribute(attributeCollection, "CrossDataDictionaryRelationDescriptors", typeof (IModelItemCollection<IRelationType>), false);
            // ReferencedEntityType is derived, so its value comes from OnGetDerivedAttributeValue
            // rather than from stored data.
            AddDerivedAttribute(attributeCollection, "ReferencedEntityType", typeof (IEntityType), null, false, false, null);
        }

        public override string DisplayIdentifier
        {
            get
            {
                // The display part of the identifier is taken first and then passed through the
                // masking helper; this changes only what is shown, not Identifier.
                string eid = ExternalDataDictionariesUtil.ExtractExternalEntityTypeDisplayIdentifier(Identifier);
                return WSAbstractModelItem.MaskNordazaInIdentifier(eid);
            }
        }

        public IEntityType ReferencedEntityType
        {
            // The "as" cast yields null when nothing is resolved or the value is not an
            // IEntityType.
            get { return GetAttributeValue("ReferencedEntityType") as IEntityType; }
            set { SetAttributeValue("ReferencedEntityType", value); }
        }

        public IModelItemCollection<IPermissionProfileProjectUserGroupMapping> PermissionProfileProjectUserGroupMappings { get { throw new NotSupportedException(); } }

        public IPermissionProfileProjectUserGroupMapping CreatePermissionProfileProjectUserGroupMapping(IProjectUserGroup projectUserGroup, IPermissionProfile permissionProfile)
        {
            throw new NotSupportedException();
        }

        public IProjectEntityType GetTargetOfExternalRelation(IRelationType relationType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The "as" cast yields null if the attribute holds something other than a collection of
        /// IRelationDescriptor.
        /// </summary>
        public IModelItemCollection<IRelationDescriptor> CrossDataDictionaryRelationDescriptors { get { return GetAttributeValue("CrossDataDictionaryRelationDescriptors") as IModelItemCollection<IRelationDescriptor>; } }

        public IRelationDescriptor CreateCrossDataDictionaryRelationDescriptor(string nameSpace)
        {
            throw new NotSupportedException();
        }

        protected override object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            object value = null;

            switch (modelItemAttribute.Name)
            {
                case "ReferencedEntityType":
                    // External identifiers are looked up in the project's external data
                    // dictionaries, and all others in the main model's data dictionary. With no
                    // project, the value stays null.
                    if (ExternalDataDictionariesUtil.IsExternalIdentifier(Identifier))
                    {
                        var project = Project;
                        if (project != null)
                        {
                            foreach (IProjectExternalDataDictionary edd in project.ProjectExternalDataDictionaries)
                            {
                                IDataDictionary dataDictionary = edd.ReferencedExternalDataDictionary;
                                value = dataDictionary.EntityTypes.GetItemByIdentifier(Identifier);
                                // The loop stops at the first dictionary that has the identifier,
                                // so when several dictionaries contain it, the one listed earliest
                                // wins. If none match, the value stays null.
                                if (value != null)
                                    break;
                            }
                        }
                    }
                    else
                    {
                        value = CustomizationModel.GetModel().DataDictionary.EntityTypes.GetItemByIdentifier(Identifier);
                    }
                    break;
                default:
                    // Any other attribute goes to the base class and returns at once, without
                    // using the local value.
                    return base.OnGetDerivedAttributeValue(modelItemAttribute);
            }
            return value;
        }

        protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            IModelItem value = null;

            switch (modelItemAttribute.Name)
            {
                case "CrossDataDictionaryRelationDescriptors":
                    // A collection the attribute already holds is reused. Otherwise a new one is
                    // built below.
                    var relDescs = modelItemAttribute.ValueInternal as IModelItemCollection<IRelationDescriptor>;
                    if (relDescs == null)
                    {
                        // The new collection is keyed by id and parented to this item. StateLocked
                        // is on while it is filled and turned off once filling is done.
                        relDescs = new ModelItemCollection<IRelationDescriptor>(ModelItemCollectionKeyMode.ById, true) {ParentItem = this, StateLocked = true};
                        // If the project is not a ProjectEx, or its IdoModel is not an IdoModelEx,
                        // nothing is added and the returned collection is empty.
                        var project = Project as ProjectEx;
                        var ido = project != null ? project.IdoModel as IdoModelEx : null;
                        if (ido != null)
                        {
                            foreach (IRelationDescriptor rDesc in ido.CrossDataDictionaryRelationTypeDescriptors)
                            {
                                var rType = rDesc.PropertyType as IRelationType;
                                // Only descriptors whose relation starts at this entity type are
                                // kept. For example, with Identifier "A", a relation from "A" to
                                // "B" is added, but one from "B" to "A" is not.
                                if(rType.SourceEntityType.Identifier == Identifier)
                                    relDescs.Add(rDesc);
                            }
                        }
                        relDescs.StateLocked = false;
                    }
                    value = relDescs;
                    break;
                default:
                    // Other dynamic reference attributes are handled by the base class.
                    value = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);
                    break;
            }
            return value;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Text;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Validate;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Customization.Model.Project.Validate.IXC;


namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Web Services Entity Container Type model item class to represent <see cref="IEntityContainerType"/>s.
    /// </summary>
    public class EntityContainerTypeEx : AbstractType, IEntityContainerType
    {
        #region Methods

        public EntityContainerTypeEx() : base()
        {
            Init();
        }

        public EntityContainerTypeEx(string identifier, ModelItemState state)
            : base(identifier, state)
        {
            Init();
        }

        private void Init()
        {
            // The serializer is set on the shared item type once, by whichever instance is created
            // first. Later instances keep that serializer.
            if (ItemType.Serializer == null)
            {
                ItemType.Serializer = new EntityContainerTypeXmlSerializer();
            }
        }

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // The base attributes must exist first because "Identifier" and "DisplayName" are
            // fetched and changed below.
            base.OnInitAttributes(attributeCollection);

            // "Identifier" value shall be readonly
            AbstractAttribute attribute = (AbstractAttribute)attributeCollection["Identifier"];
            attribute.Accessibility = Accessibility.ReadOnly;
            // Container identifiers such as "nordaza.ido:DefaultEntityContainer" contain a colon,
            // so namespace and pattern checks are turned off and only the remaining identifier
            // checks apply.
            IdentifierValidator identifierValidator = new IdentifierValidator();
            identifierValidator.CheckNamespace = false;
            identifierValidator.CheckDisallowedNamespaces = false;
            identifierValidator.CheckRegularExpression = false;
            attribute.Validator = identifierValidator;

            attribute = attributeCollection["DisplayName"] as AbstractAttribute;
            attribute.Validator = new EntityContainerType.ShortDisplayNameValidator();

            // Entity and qualifier types are cascaded children keyed by identifier and cannot be
            // edited here.
            AddGenericModelItemCollectionAttribute(attributeCollection, "EntityTypes", typeof(IEntityType), PersistenceMode.Cascaded, ModelItemCollectionKeyMode.Identifier, true, false, true, false, Accessibility.ReadOnly, true, true, true);
            AddGenericModelItemCollectionAttribute(attributeCollection, "QualifierTypes", typeof(IQualifierType), PersistenceMode.Cascaded, ModelItemCollectionKeyMode.Identifier, true, false, true, false, Accessibility.ReadOnly, true, true, true);

            // Fulltext settings are persisted but read-only, and they default to disabled with an
            // empty id.
            attribute = AddAttribute(attributeCollection, "FulltextEnabled");
            attribute.InitialValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.ReadOnly;

            attribute = AddAttribute(attributeCollection, "FulltextId");
            attribute.InitialValue = string.Empty;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.Validator = new EntityContainerType.FulltextIdValidator();
        }

        /// <summary>
        /// Clones this model item.
        /// </summary>
        /// <returns>Clone of this model item.</returns>
        public override IModelItem Clone()
        {
            IModelItem clone = base.Clone();
            return clone;
        }

        /// <summary>
        /// Clones this model item.
        /// </summary>
        /// <param name="copyMode">The mode defining the cloning behavior.</param>
        /// <param name="shallowCloneAttributeNames">
        /// Shallow clone all model item attributes with a modelitem type (<see cref="ModelObjectAttribute"/>) beloning to this list.
        /// </param>
        /// <returns>Clone of this model item.</returns>
        public override IModelItem Clone(CopyMode copyMode, List<string> shallowCloneAttributeNames)
        {
            return base.Clone(copyMode, shallowCloneAttributeNames);
        }

        #endregion Methods

        #region Properties

        public override string TypeText
        {
            get { return DorraTec.GetString("DisplayType.EntityContainerType"); }
        }

        public override string DisplayIdentifier
        {
            get
            {
                string identifier = Identifier;

                // handle EC types of the DocuLink DD, which have form "nordaza.biz.doculink.view:<DisplayName>"
                IEntityType entityType = EntityTypes.GetSingleItem() as IEntityType;
                // The folder/view check comes first, so DocuLink containers never take the
                // external data dictionary branch. The external branch reads entityType.Identifier
                // and so relies on EntityTypes.Count being 1.
                if (IsDocuLinkFolderEntityContainerType || IsDocuLinkViewEntityContainerType)
                {
                    // Only the part after the first colon is shown, so
                    // "nordaza.biz.doculink.view:Inbox" displays as "Inbox". Without a colon the
                    // identifier is shown unchanged.
                    int colonIndex = identifier.IndexOf(":");
                    if (colonIndex >= 0)
                    {
                        identifier = identifier.Substring(colonIndex + 1);
                    }
                }
                else if (1 == EntityTypes.Count && ExternalDataDictionariesUtil.IsExternalIdentifier(entityType.Identifier) && entityType.Identifier == this.Identifier)
                {
                    // we have a default EntityContainer for an external entity type, remove external data dictionary name
                    identifier = ExternalDataDictionariesUtil.ExtractExternalEntityTypeDisplayIdentifier(identifier);
                }

                // The setter reverses this so masked names don't leak into the stored identifier.
                return WSAbstractModelItem.MaskNordazaInIdentifier(identifier);
            }
            set
            {
                string oldIdentifier = Identifier;
                string identifier = value;

                // handle EC types of the DocuLink DD, which have form "nordaza.biz.doculink.view:<DisplayName>"
                IEntityType entityType = EntityTypes.GetSingleItem() as IEntityType;
                // Folder and view names are stored exactly as entered. The getter strips their
                // prefix, but the setter does not add it back.
                if (IsDocuLinkFolderEntityContainerType || IsDocuLinkViewEntityContainerType)
                {
                    // no special handling for the folders/views
                    identifier = value;
                }
                else if (1 == EntityTypes.Count && entityType is ExternalEntityType)
                {
                    // we have a default EntityContainer for an external entity type, use display identifiers for external entity types
                    string id = value;
                    // A value equal to the entity type's display identifier is mapped back to its
                    // full external identifier, which keeps getter and setter symmetric. Any other
                    // value is stored unchanged.
                    if (entityType.DisplayIdentifier == value)
                    {
                        // only identifier in ExternalEntityType can be replaced with Display Identifier
                        id = entityType.Identifier;
                    }
                    
                    identifier = id;
                }
                else
                {
                    identifier = value;
                }

                // Restores the stored prefix only when the item already had an "nordaza."
                // identifier and the value arrives masked. Identifiers that are new or were never
                // "nordaza." keep the value as given.
                Identifier = WSAbstractModelItem.UnmaskNordazaInIdentifier(oldIdentifier, identifier);
            }
        }

        public override bool ReadOnly
        {
            // Only predefined items that have an identifier are read-only. Items that are new or
            // custom stay editable.
            get { return Identifier != null && SourceType == AlraVia.Cafe.Model.SourceType.Predefined; }
        }

        public IModelItemCollection<IEntityType> EntityTypes
        {
            get { return GetAttributeValue("EntityTypes") as IModelItemCollection<IEntityType>; }
        }

        public IModelItemCollection<IQualifierType> QualifierTypes
        {
            get { return GetAttributeValue("QualifierTypes") as IModelItemCollection<IQualifierType>; }
        }

        public bool FulltextEnabled
        {
            get { return (bool)GetAttributeValue("FulltextEnabled"); }
            set { SetAttributeValue("FulltextEnabled", value); }
        }

        public string FulltextId
        {
            get { return GetAttributeValue("FulltextId") as string; }
            set { SetAttributeValue( "FulltextId", value ); }
        }

        public bool IsDefaultEntityContainerType
        {
            get
            {
                // Compares through GetAttributeValue, so this returns false rather than throwing
                // when no identifier is set.
                return "nordaza.ido:DefaultEntityContainer".Equals(GetAttributeValue("Identifier"));
            }
        }

        public bool IsDocuLinkViewEntityContainerType
        {
            get
            {
                // Throws if Identifier is null. DisplayIdentifier reads this on every call.
                return Identifier.StartsWith("nordaza.biz.doculink.view:");
            }
        }

        public bool IsDocuLinkFolderEntityContainerType
        {
            get
            {
                return Identifier.StartsWith("nordaza.biz.doculink.folder:");
            }
        }

        /// <summary>
        /// Finds the DocuLink view or folder whose identifier matches this container's mapped name.
        /// Views are searched at the top level only, while folders are searched through the whole
        /// folder tree. Returns null when there is no DocuLink model, no match, or the container is
        /// neither kind.
        /// </summary>
        public IDocuLinkNode DocuLinkNode
        {
            get
            {
                IDocuLinkModel docuLinkModel = Project.DocuLinkModel;
                if (docuLinkModel != null)
                {
                    if (IsDocuLinkViewEntityContainerType)
                    {
                        string docuLinkViewName = DocuLinkUtil.MapECTNameToDCNodeName(this.Identifier);
                        foreach (IDocuLinkView docuLinkView in docuLinkModel.DocuLinkViews)
                        {
                            if ( docuLinkViewName.Equals(docuLinkView.Identifier) )
                            {
                                return docuLinkView;
                            }
                        }
                    }
                    else if (IsDocuLinkFolderEntityContainerType)
                    {
                        string docuLinkFolderName = DocuLinkUtil.MapECTNameToDCNodeName(this.Identifier);
                        foreach (IDocuLinkFolder docuLinkFolder in docuLinkModel.GetDocuLinkFoldersRecursive(false))
                        {
                            if (docuLinkFolderName.Equals(docuLinkFolder.Identifier))
                            {
                                return docuLinkFolder;
                            }
                        }
                    }
                }

                return null;
            }
        }

        #endregion Properties
    }
}

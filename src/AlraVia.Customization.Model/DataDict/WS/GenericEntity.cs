using System;
using AlraVia.Cafe.Model;
using AlraVia.WSService;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// Class that represents one entity, to be used when working with entities via WebServices.
    /// </summary>
    public class GenericEntity : Entity
    {
		#region "Fields"

        /// <summary> Internal caching of the ProjectIdentifier </summary>
        private string projectIdentifier;

		#endregion

        public GenericEntity() : base()
        {
		}

		public GenericEntity(WSEntity wsEntity) : base(wsEntity)
		{
            EntityTypeIdentifier = wsEntity.entityTypeIdentifier;
		}

        public GenericEntity(WSEntity wsEntity, bool enableContent, bool autoCreateAttributes) : base(wsEntity)
        {
			// enableContent is set before AutoCreateAttributes runs.
			this.enableContent = enableContent;

            EntityTypeIdentifier = wsEntity.entityTypeIdentifier;

			if (autoCreateAttributes)
			{
				AutoCreateAttributes();
			}
        }

		public GenericEntity(string identifier) : base(identifier, false)
		{
        }

        public GenericEntity(IEntityType entityType, bool autoCreateAttributes, string componentDisplayName, string componentMimeType)
        : base("", false)
        {
            // StateLocked is held on while the type, content, ACL and attributes are set, then
            // restored to its previous value rather than forced off.
            bool keepState = this.StateLocked;
            this.StateLocked = true;

            this.EntityTypeIdentifier = entityType.Identifier;

            // Content is enabled only when both the display name and the MIME type are non-empty.
            if (string.IsNullOrEmpty(componentMimeType) == false && string.IsNullOrEmpty(componentDisplayName) == false)
            {
                this.enableContent = true;
                this.CreateSingleComponent(componentDisplayName, componentMimeType);
            }

            this.ACL = entityType.CreateAclFromDefaultAcl();

            if (autoCreateAttributes)
            {
                AutoCreateAttributes();
            }

            this.StateLocked = keepState;
        }

        #region ModelItem overrides

        public string ProjectIdentifier {
            get { return projectIdentifier; }
            set { projectIdentifier = value; }
        }

        /// <summary>
        /// The archive identifier of the entity, held as an attribute.
        /// </summary>
        public string ArchiveId {
            get { return GetAttributeValue("ArchiveId") as string; }
            set { SetAttributeValue("ArchiveId", value); }
        }

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // ArchiveId is mandatory yet read-only to callers, starts as null and is persisted
            // without write-through.
            AbstractAttribute systemAttribute = AddAttribute(attributeCollection, "ArchiveId", "ixos.dms:ArchiveId");
            systemAttribute.InitialValue      = null;
            systemAttribute.IsMandatory       = true;
            systemAttribute.Accessibility     = Accessibility.Read;
            systemAttribute.IsPersistent      = true;
            systemAttribute.Type              = typeof(String);
            systemAttribute.EnableWriteThrough = false;
        }

        /// <summary>
        /// This marks this element as existing within the current data model.
        /// </summary>
        public override void Connect(IModelItem parentModelItem)
        {
            if (!Connected)
            {
                base.Connect(parentModelItem);

                IModelItemAttribute identifierAttribute = Attributes["Identifier"];
                string identifier = identifierAttribute.Value as string;
                // An entity connected without an identifier gets a new Guid, so the cache lookup
                // below always has a non-empty key.
                if (string.IsNullOrEmpty(identifier))
                {
                    identifier = Guid.NewGuid().ToString();
                    Identifier = identifier;
                }

                // aspect of managing the cache
                CustomizationModel model = (CustomizationModel)this.Model;
                EditContext cachingEditContext = (EditContext)model.EditContext;
                WSEntity wsEntity = cachingEditContext.GetEntityFromCache(identifier);
                if(wsEntity != null)
                {
                    if(wsEntity.MarkedForDelete)
                    {
                        wsEntity.Unmark();
                    }

                    // if we're taken from the cache, we must deal with the possibility, that this object has been cached
                    // before but without a reference to its proxy. Thus we have to update the cache.
                    wsEntity.modelItem = this;
                }
                else
                {
                    // Create a new WSEntity as backing object.
                    wsEntity = CreateSourceObjectForCreateUpdate() as WSEntity;
                    wsEntity.identifier = identifier;
                    AddEntityToCache(wsEntity);
                }

                SourceObject = wsEntity;
                this.ParentItem = parentModelItem;
            }
        }

        public override void Disconnect(IModelItem parentModelItem)
        {
            if (Connected)
            {
                IModelItemAttribute prop = Attributes["Identifier"];
                // The identifier is read before base.Disconnect runs, and the cache entry is
                // marked under that value afterwards.
                string identifier = prop.Value as string; // current identifier on proxy

                base.Disconnect(parentModelItem);

                MarkEntityInCacheForDelete(identifier);
            }
        }

        protected override AbstractAttribute GetModelItemAttributeForUpdateFrom(AbstractAttribute abstractAttributeOriginal)
        {
            // The match is by SourceName, so the result is null when this entity has no attribute
            // with the original's source name.
            AbstractAttribute abstractAttributeTarget = GetAttributeBySourceName(abstractAttributeOriginal.SourceName) as AbstractAttribute;

            return abstractAttributeTarget;
        }

        protected override void OnProcessAfterSave(bool saveSucceeded)
        {
            // Copy back the Source Object
            if (saveSucceeded)
            {

                EditContext context = (EditContext)this.Model.EditContext;
                WSEntity entity = null;
                context.generalEntitiesCache.TryGetValue(this.Identifier, out entity);

                WSEntity wsEntity = this.SourceObject as WSEntity;


                // The objects are cast to object so that any overloaded equality is bypassed.
                // Rebinding and reloading happen only when the cache holds a different WSEntity
                // from the current SourceObject for this identifier.
                if (wsEntity != null && entity != null && (object)wsEntity != (object)entity)
                {
                    this.SetSourceObjectRecursive(entity);

                    Reload(false);
                    base.OnChanged();
                }

                //The internal state (IsDirty, IsNew) must be reset for new state.
                this.ResetState(false);
            }
            // The base handling runs whether or not the save succeeded. The state reset above runs
            // only on success.
            base.OnProcessAfterSave(saveSucceeded);
        }

        #endregion

        /// <summary>
        /// set a property of the entity using name and attribute
        /// </summary>
        /// <param name="name"></param>
        /// <param name="val"></param>
        public override void setProperty(string name, object val)
        {
            // the attribute name was loaded as identifier from entitytype
            // speed up the search for the named attribute based on the name.
            AbstractAttribute attr = attributes[name] as AbstractAttribute;

            // An unknown name gets an attribute only if the entity type has a primitive descriptor
            // with that identifier and a primitive property type. Otherwise the value is not
            // stored.
            if (attr == null)
            {
                // if attr is null, then try to find a primitive descriptor
                // first with ID, create an attribute with the primitive type

                // make a shortcut for entitytype
                IEntityType thisType = this.EntityType;

                if (thisType != null)
                {
                    // the PropertyDescriptor with name tells us, if we can add
                    // an attribute
                    IPrimitiveDescriptor propDesc = thisType.PrimitiveDescriptors.GetItemByIdentifier(name) as IPrimitiveDescriptor;

                    if (propDesc != null)
                    {
                        // Convert the property type to primitive type for DataType
                        IPrimitiveType propPriType = propDesc.PropertyType as IPrimitiveType;

                        if (propPriType != null)
                        {
                            // now we add the attribute, if the propertydescriptor is valid.
                            // this code is necessary to work with TypeSharing
                            attr = AddAttribute(attributes, name, name);
                            // The attribute's .NET type comes from the descriptor's data type, and
                            // write-through is off, as for ArchiveId.
                            attr.Type = WSConvert.ToType(propPriType.DataType);
                            attr.IsPersistent = true;
                            attr.EnableWriteThrough = false;
                        }
                    }
                }
            }

            if (attr != null)
            {
                attr.Value = val;
            }
        }

		/// <summary>
		/// Add this entity to the cache of entities in the entity type's model.
		/// NOTE that this should only be called when the entity has been connected to its model context, else
        /// this method will not succeed.
		/// </summary>
		/// <param name="wsEntity">The WSEntity to be added to the cache</param>
		protected override void AddEntityToCache(WSEntity wsEntity)
		{
            EditContext context = (EditContext)this.Model.EditContext; ;
			// The cache is keyed per project, and projectIdentifier is null until the property is
			// set.
			context.AddEntityToCache(wsEntity, projectIdentifier);
		}


        /// <summary>
        /// Mark the entity with given identifier in the entity type's model entity cache for deletion.
        /// </summary>
        /// <param name="identifier">The entity's identifier</param>
        protected override void MarkEntityInCacheForDelete(string identifier)
        {
            EditContext context = (EditContext)this.Model.EditContext;
            context.MarkEntityInCacheForDelete(identifier, projectIdentifier);
        }

		private void AutoCreateAttributes()
		{
            IEntityType thisType = this.EntityType;

            // Nothing is created when the entity has no EntityType.
            if (thisType != null)
            {
                foreach (IPrimitiveDescriptor primitiveDescriptor in thisType.PrimitiveDescriptors)
                {
                    if (IsUsefulPrimitiveDescriptor(primitiveDescriptor))
                    {
                        // The returned attribute is discarded; the call is made once for each
                        // qualifying descriptor.
                        GetAttributeBySourceName(primitiveDescriptor.Identifier);
                    }
                }
            }
		}

        private static bool IsUsefulPrimitiveDescriptor(IPrimitiveDescriptor primitiveDescriptor) {
            // A descriptor qualifies only if it is readable, its versioning behaviour is not
            // ReadOnly, and it is neither a version field nor the language field.
            return (primitiveDescriptor.Accessibility == Accessibility.Readwrite ||
                primitiveDescriptor.Accessibility == Accessibility.Read)
                && primitiveDescriptor.VersioningBehaviour != VersioningBehaviour.ReadOnly
                && !primitiveDescriptor.Identifier.StartsWith("ixos.dms:Vers")
                && primitiveDescriptor.Identifier != "ixos.dms:Language";
        }
    }
}

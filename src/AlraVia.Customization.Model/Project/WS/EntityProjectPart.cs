/*
 * Represents an entity stored as part of a project. It extends the data-dictionary entity with an
 * archive id, a project identifier that is added only when the entity type has the project-id
 * descriptor, and a dynamic reference to the owning project. On Connect it copies the project's
 * identifier and archive id, assigns a GUID identifier if none is set, and binds a backend entity
 * from the edit context's cache. A cached entity is reused and unmarked; otherwise a new one is
 * created and cached. Disconnect only marks the cached entity for deletion under the same project
 * identifier, so a later Connect with that identifier takes it back.
 */
using System;
using System.Collections.Generic;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.Project.WS
{
	public class EntityProjectPart : AlraVia.Customization.Model.DataDict.WS.Entity
	{
		public EntityProjectPart() : base() {}

		public EntityProjectPart(string identifier, string entityTypeIdentifier) : base(identifier, entityTypeIdentifier, false)
		{
			// Set model state
			bool stateLocked = StateLocked; StateLocked = true;

			// StateLocked is raised around these assignments and afterwards restored to its prior
			// value.
			EntityTypeIdentifier = entityTypeIdentifier;
			// The display name starts equal to the identifier.
			DisplayName = identifier;

			// Set state back
			StateLocked = stateLocked;
		}

		public EntityProjectPart(string identifier, string entityTypeIdentifier, string componentDisplayName, string componentMimeType) : base(identifier, entityTypeIdentifier, true)
		{
			// Set model state
			bool stateLocked = StateLocked; StateLocked = true;

			EntityTypeIdentifier = entityTypeIdentifier;
			// Gives the entity a single component with the given display name and MIME type.
			this.CreateSingleComponent(componentDisplayName, componentMimeType);

			StateLocked = stateLocked;
		}

		public EntityProjectPart(WSEntity wsEntity) : base(wsEntity, true) { }

        public override string Identifier
        {
            get { return GetAttributeValue("Identifier") as string; }
            set { SetAttributeValue("Identifier", value); }
        }

		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			// Adjust identifier attributes access to model api user
            AbstractAttribute attribute = attributeCollection["Identifier"] as AbstractAttribute;
			// Identifier validation is removed; Connect fills in a GUID when the identifier is
			// empty.
			attribute.Validator = null;

			// The archive id is mandatory, persisted, read-only to model users and not written
			// through; Connect copies it from the project.
			attribute = AddAttribute(attributeCollection, "ArchiveId",
				 "nordaza.dms:ArchiveId");
			attribute.InitialValue = null;
			attribute.IsMandatory = true;
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent = true;
			attribute.Type = typeof(string);
			attribute.EnableWriteThrough = false;
			
            // Check, if the project extension is present
            if (EntityType.PrimitiveDescriptors.GetItemByIdentifier("nordaza.Customization:ProjectId") != null)
            {
                // This attribute exists only when the entity type has the project-id primitive
                // descriptor.
                attribute = AddAttribute(attributeCollection, "ProjectIdentifier", 
                    "nordaza.Customization:ProjectId");
                attribute.IsPersistent = true;
                attribute.Accessibility = Accessibility.ReadWrite;
                attribute.InitialValue = String.Empty;
            }

			// Link to project to check for unsynchronized project for unsynchronized operations
			AddDynamicReferenceAttribute(attributeCollection, "Project", typeof(IProject), false);
		}

        public override void Connect(IModelItem parentModelItem)
        {
            if (!Connected)
            {
                base.Connect(parentModelItem);

                // Write ProjectIdentifier back to entity after the model is completely connected
                // This is needed to support candidates
                Project project = AbstractModelItem.GetParentItemOfType(parentModelItem, typeof(IProject)) as Project;
                // Requires a Project among the parent's ancestors. The ProjectIdentifier copied
                // here later scopes the cache calls in AddEntityToCache and
                // MarkEntityInCacheForDelete.
                ProjectIdentifier = project.Identifier;
                ArchiveId = project.ArchiveId;

                // determine initial identifier
                IModelItemAttribute identifierAttribute = this.Attributes["Identifier"];
                string proposedIdentifier = identifierAttribute.Value as string;
                // A null or empty identifier is replaced by a new GUID string, which then also
                // becomes the DisplayName.
                if (string.IsNullOrEmpty(proposedIdentifier))
                {
                    proposedIdentifier = Guid.NewGuid().ToString();
                    Identifier = proposedIdentifier;
                }

                // Initialize Display Name with Identifier
                DisplayName = Identifier;

                //check if the entity is already in the cache
                CustomizationModel wsModel = Model as CustomizationModel;
                EditContext editContext = wsModel.EditContext as EditContext;
                // The cache is searched by the proposed identifier. An entity that an earlier
                // Disconnect marked for delete is unmarked and bound to this item, so
                // disconnecting and reconnecting reuses the same backend entity.
                WSEntity newWSEntity = editContext.GetEntityFromCache(proposedIdentifier);
                if(newWSEntity != null)
                {
                    if (newWSEntity.MarkedForDelete) newWSEntity.Unmark(); //we unmark the candidate.
                    newWSEntity.modelItem = this; //we reference this candidate to this modelItem
                }
                else
                {
                    // Otherwise a new source object is created, given the identifier and cached
                    // under ProjectIdentifier.
                    newWSEntity = CreateSourceObjectForCreateUpdate() as WSEntity;
                    newWSEntity.identifier = proposedIdentifier;
                    AddEntityToCache(newWSEntity);
                }

                SourceObject = newWSEntity;
            }
        }

        public override void Disconnect(IModelItem parentModelItem)
        {
            if (Connected)
            {
                CustomizationModel wsModel = Model as CustomizationModel;
                IModelItemAttribute identifierAttribute = this.Attributes["Identifier"];
                // Reads the identifier from the attribute value, the same way Connect does.
                string id = identifierAttribute.Value as string;

                EditContext editContext = wsModel.EditContext as EditContext;
                // The entity is only marked, not removed, so Connect can find it again by
                // identifier.
                MarkEntityInCacheForDelete(id);

                SourceObject = null;

                // Finalize disconnect
                base.Disconnect(parentModelItem);
            }
        }

        protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            IModelItem result = null;
            switch (modelItemAttribute.Name)
            {
                case "Project":
                    // An explicitly stored value takes priority; otherwise the nearest IProject
                    // ancestor of this item is used.
                    result = modelItemAttribute.ValueInternal as IModelItem;
                    if (result == null)
                    {
                        // Get parent project
                        result = AbstractModelItem.GetParentItemOfType(this, typeof(IProject));
                    }
                    break;
                default:
                    result = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);
                    break;
            }
            return result;
        }

        public override IModelItem Clone(CopyMode copyMode, List<string> shallowCloneAttributeNames)
        {
            IModelItem copy = base.Clone(copyMode, shallowCloneAttributeNames);

            // Only deep copies with new identifiers get a fresh GUID; other copy modes keep the
            // original identifier.
            if (copyMode == CopyMode.DeepWithNewIdentifiers)
            {
                copy.Identifier = Guid.NewGuid().ToString();
            }

            return copy;
        }


        protected override void AddEntityToCache(WSEntity wsEntity)
        {
            CustomizationModel model = Model as CustomizationModel;
            EditContext editContext = model.EditContext as EditContext;

            // Cache entries are scoped by ProjectIdentifier, which Connect sets before it calls
            // this.
            editContext.AddEntityToCache(wsEntity, ProjectIdentifier);
        }

        protected override void MarkEntityInCacheForDelete(string identifier)
        {
            CustomizationModel model = Model as CustomizationModel;
            EditContext editContext = model.EditContext as EditContext;

            // Uses the same ProjectIdentifier scope as AddEntityToCache, so the mark reaches the
            // entry that was cached.
            editContext.MarkEntityInCacheForDelete(identifier, ProjectIdentifier);
        }

		public IProject Project
		{
			get { return GetAttributeValue("Project") as IProject; }
		}

        public string ArchiveId
        {
            get { return GetAttributeValue("ArchiveId") as string; }
            set { SetAttributeValue("ArchiveId", value); }
        }

        public virtual string ProjectIdentifier
        {
            get { return GetAttributeValue("ProjectIdentifier") as string; }
            set { SetAttributeValue("ProjectIdentifier", value); }
        }
	}
}

/*
 * AttachedConfigurationFile is a model item whose attributes are stored on a project entity
 * object, held as DmsObject and reached through the IProjectEntityInternal and
 * IEntityProjectObjectInternal views. Reads take the identifiers from entity properties and the
 * file name, MIME type and content from the entity's model content component. Writes send content,
 * MIME type and file name together in one SetContent call. Connect creates or recreates the
 * project entity, using a key chosen by subtype, then links the entity and pushes every attribute
 * to it. Disconnect deletes the entity by the same key, and a successful save records the entity
 * identifier as SourceObjectIdentifier.
 */
using System;
using System.IO;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Attached file item; subclasses such as the form file add key attributes that Connect and
    /// Disconnect pass on to the project.
    /// </summary>
    public class AttachedConfigurationFile : AdcLibAbstractModelItem, IAttachedConfigurationFile
    {
        public AttachedConfigurationFile()
            : base()
        {
        }

        /// <summary>
        /// Wraps an entity that already exists, connecting it to this item when it is not yet
        /// connected. The source identifier is recorded only when the entity is not in the New
        /// state, so for a new entity SourceObjectIdentifier stays empty and a later Connect
        /// creates rather than recreates it.
        /// </summary>
        public AttachedConfigurationFile(IProjectEntityInternal projectEntityInternal)
            : base(projectEntityInternal)
        {
            // The entity is expected to be a GenericEntity; every later line in this constructor
            // dereferences it.
            GenericEntity entity = projectEntityInternal.Entity as GenericEntity;
            if (!entity.Connected)
            {
                entity.Connect(this);
            }
            this.EntityTypeIdentifier = entity.EntityTypeIdentifier;
            if (entity.State != ModelItemState.New)
            {
                this.SetAttributeValue("SourceObjectIdentifier", entity.Identifier);
            }
        }

        #region OnInitAttributes
        private const string AttrNameFileName = "FileName";
        private const string AttrNameContent = "Content";
        private const string AttrNameMimeType = "MimeType";
        private const string AttrNameEntityTypeIdentifier = "EntityTypeIdentifier";

        /// <summary>
        /// Declares the attributes that the read and write overrides map onto the entity object,
        /// after the base attributes.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // EntityTypeIdentifier is not persisted, not cached, read-only and not validated, so
            // its value comes from the entity's type property whenever it is read.
            AbstractAttribute attr = this.AddAttribute(attributeCollection, AttrNameEntityTypeIdentifier);
            attr.InitialValue = string.Empty;
            attr.IsPersistent = false;
            attr.CacheValue = false;
            attr.Accessibility = Accessibility.ReadOnly;
            attr.EnableValidation = false;

            attr = this.AddAttribute(attributeCollection, AttrNameFileName);
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;
            attr.InitialValue = string.Empty;

            attr = this.AddAttribute(attributeCollection, AttrNameMimeType);
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;
            attr.InitialValue = string.Empty;
            attr.EnableValidation = false;

            // An empty MemoryStream is the initial value, so Content.Length can be read in Connect
            // before any content has been assigned.
            attr = this.AddAttribute(attributeCollection, AttrNameContent);
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;
            attr.InitialValue = new MemoryStream();
            attr.EnableValidation = false;

            // Identifier has caching turned off and is read-only; its value comes from the
            // entity's Id property, and writes to the source are ignored.
            attr = this.AddAttribute(attributeCollection, "Identifier");
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadOnly;
            attr.InitialValue = string.Empty;
            attr.CacheValue = false;
        }
        #endregion

        /// <summary>
        /// Both properties cast the same DmsObject with as, so either one returns null while the
        /// item is disconnected or when DmsObject does not implement that interface.
        /// </summary>
        protected IProjectEntityInternal ProjectEntityInternal
        {
            get
            {
                return this.DmsObject as IProjectEntityInternal;
            }
        }

        protected IEntityProjectObjectInternal EntityProjectObjectInternal
        {
            get
            {
                return this.DmsObject as IEntityProjectObjectInternal;
            }
        }

        #region OnReadAttributeValueFromSource
        /// <summary>
        /// Maps each attribute's source name to where its value lives on the entity object. Names
        /// not handled here go to the base class.
        /// </summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object result = null;

            switch (modelItemAttribute.SourceName)
            {
                case "Identifier":
                    result = this.EntityProjectObjectInternal.getProperty("nordaza.dms:Id");
                    break;
                case AttrNameEntityTypeIdentifier:
                    result = this.EntityProjectObjectInternal.getProperty("nordaza.dms:EntityTypeId");
                    break;
                case AttrNameContent:
                    // Content, MimeType and FileName each fetch the model content component again,
                    // and each one yields null when the entity has no content yet.
                    IEntityComponent comp = this.EntityProjectObjectInternal.GetModelContent();
                    if (null != comp)
                    {
                        result = comp.Content;
                    }
                    break;
                case AttrNameMimeType:
                    comp = this.EntityProjectObjectInternal.GetModelContent();
                    if (null != comp)
                    {
                        result = comp.MimeType;
                    }
                    break;
                case AttrNameFileName:
                    comp = this.EntityProjectObjectInternal.GetModelContent();
                    if (null != comp)
                    {
                        // The file name attribute is read from the component's DisplayName.
                        result = comp.DisplayName;
                    }
                    break;
                default:
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            return result;
        }
        #endregion

        #region OnWriteAttributeValueToSource
        /// <summary>
        /// Only Content is actually sent to the entity here. Identifier and the two content-related
        /// names are dropped, and any other name goes to the base class.
        /// </summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            // Writes to EntityTypeIdentifier are dropped completely; its value comes only from the
            // entity.
            if (!modelItemAttribute.SourceName.Equals(AttrNameEntityTypeIdentifier))
            {
                // The content is copied into a fresh MemoryStream positioned at zero and sent
                // together with the current MIME type and file name, which is why those two
                // attributes are not written on their own. Reading starts at the stream's beginning,
                // whatever its current position, so all of its bytes are copied.
                if (modelItemAttribute.SourceName.Equals(AttrNameContent))
                {
                    Stream content = value as Stream;
                    byte[] buffer = new byte[content.Length];
                    content.Position = 0;
                    content.Read(buffer, 0, (int)content.Length);
                    MemoryStream stream = new MemoryStream();
                    stream.Write(buffer, 0, (int)content.Length);
                    stream.Position = 0;
                    // MimeType and FileName are read from the attributes at this moment, so values
                    // assigned to them before the content is written are the ones that are stored.
                    this.EntityProjectObjectInternal.SetContent(this.MimeType, this.FileName, stream, stream.Length);
                }
                else if (modelItemAttribute.SourceName.Equals(AttrNameMimeType))
                {
                    // ignore, set in SetContent
                }
                else if (modelItemAttribute.SourceName.Equals(AttrNameFileName))
                {
                    // ignore, set in SetContent
                }
                else if (modelItemAttribute.SourceName.Equals("Identifier"))
                {
                    // ignore
                }
                else
                {
                    base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                }
            }
        }
        #endregion

        #region IAttachedConfigurationFile Members

        /// <summary>
        /// Returns null if the attribute holds something that is not a string.
        /// </summary>
        public override string Identifier
        {
            get
            {
                return this.GetAttributeValue("Identifier") as string;
            }
            set
            {
                this.SetAttributeValue("Identifier", value);
            }
        }

        /// <summary>
        /// The file name serves as the key, so two attached files with the same name produce the
        /// same HashKey; subclasses replace this key.
        /// </summary>
        public override string HashKey
        {
            get 
            {
                return this.FileName;
            }
        }

        public virtual string MimeType
        {
            get
            {
                return this.GetAttributeValue(AttrNameMimeType) as string;
            }
            set
            {
                this.SetAttributeValue(AttrNameMimeType, value);
            }
        }

        public virtual string FileName
        {
            get
            {
                return this.GetAttributeValue(AttrNameFileName) as string;
            }
            set
            {
                this.SetAttributeValue(AttrNameFileName, value);
            }
        }

        public virtual Stream Content
        {
            get
            {
                return GetAttributeValue(AttrNameContent) as Stream;
            }
            set
            {
                this.SetAttributeValue(AttrNameContent, value);
            }
        }

        public override string EntityTypeIdentifier
        {
            get
            {
                return this.GetAttributeValue(AttrNameEntityTypeIdentifier) as string;
            }
            set
            {
                this.SetAttributeValue(AttrNameEntityTypeIdentifier, value);
            }
        }
        #endregion

        #region IModelItem Members

        /// <summary>
        /// Does nothing if the item is already connected. Otherwise it creates the project entity,
        /// or recreates it when SourceObjectIdentifier is set. The key arguments depend on the
        /// subtype: a localization file passes its language code, a form file passes profile, tab
        /// and form type name, and any other file passes null. The localization check comes first,
        /// so a type implementing both interfaces is keyed by language code. These key arrays must
        /// match the ones used in Disconnect.
        /// </summary>
        public override void Connect(IModelItem parentModelItem)
        {
            if (!this.Connected)
            {
                base.Connect(parentModelItem);
                int tmpLen = (int)this.Content.Length;          // have to read value BEFORE writing ContentName attribute

                IProjectEntityInternal projectEntityInternal = null;
                GenericEntity entity = null;
                AlraVia.WSService.WSEntity wsentity = null;

                // The item's Project is expected to be the concrete Project class, because
                // ProjectInternal is only reached through it.
                Project _Project = this.Project as Project;
                IProjectInternal projectInternal = _Project.ProjectInternal;

                string sourceidentifier = this.SourceObjectIdentifier;
                if (!String.IsNullOrEmpty(sourceidentifier))
                {
                    EditContext editContext = this.Model.EditContext as EditContext;
                    // The existing entity is taken from the edit context's cache by source
                    // identifier, and its model item becomes the entity that is passed to the
                    // recreate call.
                    wsentity = editContext.GetEntityFromCache(sourceidentifier);
                    entity = wsentity.modelItem as GenericEntity;
                    if (this is IAttachedLocalizationFile)
                    {
                        IAttachedLocalizationFile locFile = this as IAttachedLocalizationFile;
                        projectEntityInternal = projectInternal.RecreateProjectEntity(this.EntityTypeIdentifier, new object[] { locFile.LanguageCode }, entity) as IProjectEntityInternal;
                    }
                    else if (this is IAttachedFormFile)
                    {
                        IAttachedFormFile formFile = this as IAttachedFormFile;
                        projectEntityInternal = projectInternal.RecreateProjectEntity(this.EntityTypeIdentifier, new object[] { formFile.UIProfileIdentifier, formFile.TabIdentifier, formFile.FormTypeName }, entity) as IProjectEntityInternal;
                    }
                    else
                    {
                        projectEntityInternal = projectInternal.RecreateProjectEntity(this.EntityTypeIdentifier, null, entity) as IProjectEntityInternal;
                    }
                }
                else
                {
                    if (this is IAttachedLocalizationFile)
                    {
                        IAttachedLocalizationFile locFile = this as IAttachedLocalizationFile;
                        projectEntityInternal = projectInternal.CreateProjectEntity(this.EntityTypeIdentifier, new object[] { locFile.LanguageCode }) as IProjectEntityInternal;
                    }
                    else if (this is IAttachedFormFile)
                    {
                        IAttachedFormFile formFile = this as IAttachedFormFile;
                        projectEntityInternal = projectInternal.CreateProjectEntity(this.EntityTypeIdentifier, new object[] { formFile.UIProfileIdentifier, formFile.TabIdentifier, formFile.FormTypeName }) as IProjectEntityInternal;
                    }
                    else
                    {
                        projectEntityInternal = projectInternal.CreateProjectEntity(this.EntityTypeIdentifier, null) as IProjectEntityInternal;
                    }
                    // A newly created entity is stamped with the owning project's identifier.
                    entity = projectEntityInternal.Entity as GenericEntity;
                    entity.ProjectIdentifier = this.Project.Identifier;
                }
                // DmsObject must be set before the attributes are written, because the write
                // overrides reach the entity through EntityProjectObjectInternal, which reads
                // DmsObject.
                this.DmsObject = projectEntityInternal;

                entity.Connect(this);

                // Pushes all attribute values to the entity; the Content write is what sends the
                // content, MIME type and file name through SetContent.
                this.WriteAttributeValuesToSource();
            }
        }

        /// <summary>
        /// Reverses Connect and does nothing when the item is not connected. The entity reference
        /// is captured before DmsObject is cleared, the project entity is deleted using the same
        /// per-subtype key as in Connect, and base.Disconnect runs last.
        /// </summary>
        public override void Disconnect(IModelItem parentModelItem)
        {
            if (this.Connected)
            {
                IProjectEntityInternal projectEntityInternal = this.ProjectEntityInternal;
                Entity entity = projectEntityInternal.Entity as Entity;

                Project _Project = this.Project as Project;
                IProjectInternal projectInternal = _Project.ProjectInternal;

                if (this is IAttachedLocalizationFile)
                {
                    IAttachedLocalizationFile locFile = this as IAttachedLocalizationFile;
                    projectInternal.DeleteProjectEntity(this.EntityTypeIdentifier, new object[] { locFile.LanguageCode });
                }
                else if (this is IAttachedFormFile)
                {
                    IAttachedFormFile formFile = this as IAttachedFormFile;
                    projectInternal.DeleteProjectEntity(this.EntityTypeIdentifier, new object[] { formFile.UIProfileIdentifier, formFile.TabIdentifier, formFile.FormTypeName });
                }
                else
                {
                    projectInternal.DeleteProjectEntity(this.EntityTypeIdentifier, null);
                }
                this.DmsObject = null;

                entity.Disconnect(this);
                base.Disconnect(parentModelItem);
            }
        }

        /// <summary>
        /// Clearing SourceObjectIdentifier means connecting the copy creates a new entity instead
        /// of recreating the one the original came from.
        /// </summary>
        public override IModelItem Copy()
        {
            AttachedConfigurationFile result = base.Copy() as AttachedConfigurationFile;
            result.SourceObjectIdentifier = null;
            return result;
        }

        /// <summary>
        /// After a successful save, SourceObjectIdentifier takes the saved entity's identifier, so
        /// the next Connect recreates that entity. Nothing is recorded when the save failed, when
        /// SourceObject is not an IEntityProjectItemInternal, or when its entity is not a
        /// GenericEntity. The base handler runs in every case.
        /// </summary>
        protected override void OnProcessAfterSave(bool saveSucceeded)
        {
            if (saveSucceeded)
            {
                IEntityProjectItemInternal entityInternal = this.SourceObject as IEntityProjectItemInternal;
                if (entityInternal != null)
                {
                    GenericEntity ge = entityInternal.Entity as GenericEntity;
                    if (ge != null)
                    {
                        this.SourceObjectIdentifier = ge.Identifier;
                    }
                }
            }

            base.OnProcessAfterSave(saveSucceeded);
        }
        #endregion
    }
}

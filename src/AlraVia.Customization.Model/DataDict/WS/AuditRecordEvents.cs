using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// Class to store IModelItem instances of type "AuditRecordEvents".
    /// </summary>
    public class AuditRecordEvents : Entity, IAuditRecordEvents
    {
        //-------------------------------------------------------
        // Constructors
        //-------------------------------------------------------

        /// <summary>
        /// Default ctor: e.g. needed for template stuff.
        /// </summary>
        public AuditRecordEvents()
        {

        }

        /// <summary>
        /// Constructs this IModelItem instance from one 
        /// WSEntity instance.
        /// </summary>
        /// <param name="wsEntity">The WSEntity instance.</param>
        public AuditRecordEvents(WSEntity wsEntity)
            : base(wsEntity)
        {

        }

        /// <summary>
        /// Creates settings for the entity type with this identifier, with an ACL built from the
        /// type's default ACL.
        /// </summary>
        public AuditRecordEvents(string identifier)
        {
            LinkedEntityTypeId = identifier;
            this.ACL = EntityType.CreateAclFromDefaultAcl();
        }



        public long ContextEvents
        {
            get
            {
                return (long)this.GetAttributeValue("ContextEvents");
            }
            set
            {
                this.SetAttributeValue("ContextEvents", value);
            }
        }

        public long PDMSEvents
        {
            get
            {
                return (long)this.GetAttributeValue("PDMSEvents");
            }
            set
            {
                this.SetAttributeValue("PDMSEvents", value);
            }
        }

        public string LinkedEntityTypeId
        {
            get
            {
                return this.GetAttributeValue("LinkedEntityType") as string;
            }
            set
            {
                this.SetAttributeValue("LinkedEntityType", value);
            }
        }


        /// <summary>
        /// The entity type identifier.
        /// </summary>
        public override string EntityTypeIdentifier
        {
            get
            {
                return "nordaza.biz.audit:RecordEvents";
            }
        }


        /// <summary>
        /// Overriden to call GetString with resource key.
        /// </summary>
        public override string TypeText
        {
            get
            {
                return AlraVia.Customization.Model.DorraTec.GetString("DisplayType.AuditRecordEvents");
            }
        }


        /// <summary>
        /// A new id is constructed during shallow copy.
        /// </summary>
        /// <returns></returns>
        public override IModelItem Clone(CopyMode copyMode, List<string> shallowCloneAttributeNames)
        {
            IModelItem modelItem = base.Clone(copyMode, shallowCloneAttributeNames);
            if (CopyMode.ShallowCopy == copyMode)
            {
                // A shallow copy gets a fresh identifier so it is not stored under the same key as
                // the original.
                modelItem.Identifier = Guid.NewGuid().ToString();
            }
            return modelItem;
        }


        /// <summary>
        /// Overriden to call base class method and afterwards to
        /// create the attributes LinkedEntityType, ContextEvents
        /// and PDMSEvents.
        /// </summary>
        /// <param name="attributeCollection">The attribute collection we should fill.</param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attr =
                AddAttribute(attributeCollection, "LinkedEntityType", "nordaza.biz.audit:EntityTypeId");
            attr.InitialValue = null;
            attr.EnableWriteThrough = false;

            attr = AddAttribute(attributeCollection,
                "ContextEvents",
                "nordaza.biz.audit:ContextEvents");
            attr.InitialValue = 0l;
            attr.EnableWriteThrough = false;

            attr = AddAttribute(attributeCollection,
                "PDMSEvents",
                "nordaza.biz.audit:PDMSEvents");
            attr.InitialValue = 0l;
            attr.EnableWriteThrough = false;

        }

        // A special Connect because "audit:LinkEntityType" is special:
        // The identifier is NOT supplied by the server, so we must set it artificially here;
        public override void Connect(IModelItem parentModelItem)
        {
            if (false == this.Connected)
            {
                // Runs only once; a connected item is left unchanged.
                base.Connect(parentModelItem);

                // Just make sure this item has an identifier:
                String identifier = this.Identifier;
                if (String.IsNullOrEmpty(identifier))
                {
                    identifier = Guid.NewGuid().ToString();
                    this.Identifier = identifier;
                }
                CustomizationModel customizationModel = Model as CustomizationModel;
                EditContext editContext = customizationModel.EditContext as EditContext;
                WSEntity wsEntity = editContext.GetEntityFromCache(identifier);
                if (null != wsEntity)
                {
                    // An entity previously marked for delete by Disconnect is revived instead of
                    // being created again.
                    if (wsEntity.MarkedForDelete)
                    {
                        wsEntity.Unmark();
                    }
                    // Binds the cached entity to this item so later updates reach it.
                    wsEntity.modelItem = this;
                }
                else
                {
                    // Do not ask server, just create new WSEntity item
                    wsEntity = CreateSourceObjectForCreateUpdate() as WSEntity;

                    wsEntity.identifier = identifier;
                    // The linked entity type comes from the parent only when a new source entity
                    // is created; cached entities keep their stored value.
                    LinkedEntityTypeId = parentModelItem.Identifier;

                    editContext.AddEntityToCache(wsEntity, null);
                }
                SourceObject = wsEntity;
                // Set after SourceObject so the item is fully bound before the parent link exists.
                ParentItem = parentModelItem;
            }
        }


        // Opposite method of Connect()
        public override void Disconnect(IModelItem parentModelItem)
        {
            if (Connected)
            {
                CustomizationModel customizationModel = Model as CustomizationModel;
                EditContext editContext = customizationModel.EditContext as EditContext;

                // Remove WSAuditRecordEvents from edit context cache:
                editContext.MarkEntityInCacheForDelete(this.Identifier, null);

                SourceObject = null;
                // Runs only while connected, so a second Disconnect has no effect.
                base.Disconnect(parentModelItem);
            }
        }

        protected override void OnProcessAfterSave(bool saveSucceeded)
        {
            if (saveSucceeded)
            {
                WSEntity wsEntitySaved = SourceObject as WSEntity;
                WSEntity wsEntityServerSent = null;
                EditContext editContext = Model.EditContext as EditContext;
                // Looks up what the cache holds after the save under the saved identifier; this
                // may be a new object from the server.
                editContext.generalEntitiesCache.TryGetValue(wsEntitySaved.identifier, out wsEntityServerSent);

                // verify that successfully saved data is really from server, not just the copy of a previously saved object.
                // If the server sent a different object, replace the saved object with the server returned new object.
                if (null != wsEntitySaved && null != wsEntityServerSent && wsEntitySaved != wsEntityServerSent)
                {
                    // Only when the server returned a different object is it adopted, here and in
                    // the audit record events map.
                    SetSourceObjectRecursive(wsEntityServerSent);
                    IDictionary<string, WSEntity> wsAuditRecordEventsMap = editContext.GetWSAuditRecordEvents();
                    wsAuditRecordEventsMap[wsEntitySaved.identifier] = wsEntityServerSent;
                }
            }
            // Called whether or not the save succeeded.
            base.OnProcessAfterSave(saveSucceeded);
        }
        public override IModelItem Clone(CopyMode copyMode)
        {
            IModelItem modelItem = base.Clone(copyMode);
            if (copyMode == CopyMode.ShallowCopy)
            {
                modelItem.Identifier = Guid.NewGuid().ToString();
            }
            return modelItem;
        }
    }

}

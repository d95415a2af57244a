/*
 * Represents an audit trail record entity whose event, details, object, user, domain, description
 * and counter attributes map to "nordaza.biz.audit:" source names, with write-through turned off.
 * Each constructed instance takes the next value of a static counter shared by all instances,
 * which ResetCounter sets back to zero. Connect fills blank EventDetails from the event name and
 * object type, then builds a new WSEntity under this identifier, makes it the source and adds it
 * to the edit context cache. Disconnect marks that cache entry for delete and drops the source,
 * and delete objects are flagged to be deleted after commit.
 */
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.DataDict.WS
{
    public class AuditTrailEntry : Entity, IAuditTrailEntry
    {
        /// <summary>
        /// Shared by every instance; post-increment in the constructors gives the first entry 0 and
        /// the next 1.
        /// </summary>
        private static long counter = 0;

        public AuditTrailEntry()
            : base()
        {
            Counter = counter++;
        }

        public AuditTrailEntry(string identifier)
            : base(identifier, false)
        {
            Counter = counter++;
        }

        //---------------------------------------------
        // Properties
        //---------------------------------------------        

        public string EventName
        {
            get
            {
                return (string)this.GetAttributeValue("Event");
            }
            set
            {
                this.SetAttributeValue("Event", value);
            }
        }

        public string EventDetails
        {
            get
            {
                return (string)this.GetAttributeValue("EventDetails");
            }
            set
            {
                string  temp = value;
                // Details are cut to 120 characters, so a 150-character value keeps its first 120;
                // null is stored as is.
                if (null != temp && 120 < temp.Length)
                {
                    temp = temp.Substring(0, 120);
                }
                this.SetAttributeValue("EventDetails", temp);
            }
        }

        public string ObjectType
        {
            get
            {
                return (string)this.GetAttributeValue("ObjectType");
            }
            set
            {
                this.SetAttributeValue("ObjectType", value);
            }
        }

        public string ObjectId
        {
            get
            {
                return (string)this.GetAttributeValue("ObjectId");
            }
            set
            {
                this.SetAttributeValue("ObjectId", value);
            }
        }

        public long Counter
        {
            get
            {
                return (long)(this.GetAttributeValue("Counter"));
            }
            set
            {
                this.SetAttributeValue("Counter", value);
            }
        }

        public string UserName
        {
            get
            {
                return (string)this.GetAttributeValue("UserName");
            }
            set
            {
                this.SetAttributeValue("UserName", value);
            }
        }

        public string DomainName
        {
            get
            {
                return (string)this.GetAttributeValue("DomainName");
            }
            set
            {
                this.SetAttributeValue("DomainName", value);
            }
        }

        public string Description
        {
            get
            {
                return (string)this.GetAttributeValue("Description");
            }
            set
            {
                // Keeps at most 1999 characters, so a 2500-character value is stored as its first
                // 1999.
                if (null != value && 1999 < value.Length)
                {
                    this.SetAttributeValue("Description", (value.Substring(0,1999)));
                }
                else
                {
                    this.SetAttributeValue("Description", value);
                }
            }
        }

        //---------------------------------------------
        // Special "DorraTecApp" infrastructure stuff
        //---------------------------------------------

        /// <summary>
        /// The entity type identifier.
        /// </summary>
        public override string EntityTypeIdentifier
        {
            get
            {
                return "nordaza.biz.audit:Entry";
            }
        }


        //------------------------------------------------------
        // Overrides
        //------------------------------------------------------

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // Relies on the base attribute set already holding OwnerId, which is made read-only
            // here.
            AbstractAttribute attr =
               attributeCollection["OwnerId"] as AbstractAttribute;
            attr.Accessibility = Accessibility.ReadOnly;
            attr.EnableWriteThrough = false;

            attr =
                AddAttribute(attributeCollection, "Event", "nordaza.biz.audit:Event");
            attr.InitialValue = "Modify";
            attr.EnableWriteThrough = false;

            attr =
                AddAttribute(attributeCollection, "EventDetails", "nordaza.biz.audit:EventDetails");
            attr.InitialValue = "";
            attr.EnableWriteThrough = false;

            attr =
                AddAttribute(attributeCollection, "Application", "nordaza.biz.audit:ApplicationName");
            // Application has no property on this class; it is stored with this default value.
            attr.InitialValue = "TCP Modeler";
            attr.EnableWriteThrough = false;

            attr =
                AddAttribute(attributeCollection, "ObjectType", "nordaza.biz.audit:ObjectType");
            attr.InitialValue = "";
            attr.EnableWriteThrough = false;

            attr =
                AddAttribute(attributeCollection, "ObjectId", "nordaza.biz.audit:ObjectId");
            attr.InitialValue = "";
            attr.EnableWriteThrough = false;

            attr =
                AddAttribute(attributeCollection, "Counter", "nordaza.biz.audit:Counter");
            // Stored as a boxed long so the (long) unbox in the Counter getter works; a boxed int
            // 0 would fail that cast.
            attr.InitialValue = (long)0;
            attr.EnableWriteThrough = false;

            attr =
                AddAttribute(attributeCollection, "UserName", "nordaza.biz.audit:UserName");
            attr.InitialValue = "";
            attr.EnableWriteThrough = false;

            attr =
                AddAttribute(attributeCollection, "DomainName", "nordaza.biz.audit:DomainName");
            attr.InitialValue = "";
            attr.EnableWriteThrough = false;

            attr =
                AddAttribute(attributeCollection, "Description", "nordaza.biz.audit:Description");
            attr.InitialValue = null;
            attr.EnableWriteThrough = false;
        }

        public override WSPropertySet CreateSourceObjectForDelete(WSPropertySet wsPropertySet)
        {
            WSEntity wsEntity = base.CreateSourceObjectForDelete(wsPropertySet) as WSEntity;
            // The delete object is flagged so the deletion happens after the commit.
            wsEntity.toDeleteAfterCommit = true;
            return wsEntity;
        }

        public override void Connect(IModelItem parentModelItem)
        {
            // Runs only once; calling Connect on a connected entry does nothing.
            if (false == Connected)
            {
                base.Connect(parentModelItem);

                // Some fields might not be filled yet:
                if (null == this.EventDetails || this.EventDetails == "")
                {
                    if (null != this.EventName && null != this.ObjectType)
                    {
                        // EventName "Modify" and ObjectType "Table" give "Modify Table"; this goes
                        // through the 120-character cut in the EventDetails setter.
                        this.EventDetails = this.EventName + " " + this.ObjectType;
                    }
                }

                CustomizationModel customizationModel = Model as CustomizationModel;
                EditContext editContext = customizationModel.EditContext as EditContext;

                WSEntity wsEntity = editContext.GetEntityFromCache(this.Identifier);

                // Do not ask server, just create new WSEntity item
                wsEntity = CreateSourceObjectForCreateUpdate() as WSEntity;

                // The server object is built locally and takes this item's identifier, so the
                // cache entry and a later Disconnect use the same key.
                wsEntity.identifier = this.Identifier;
                SourceObject = wsEntity;

                editContext.AddEntityToCache(wsEntity, null);
            }
        }


        // Opposite method of Connect()
        public override void Disconnect(IModelItem parentModelItem)
        {
            if (Connected)
            {
                CustomizationModel customizationModel = Model as CustomizationModel;
                EditContext editContext = customizationModel.EditContext as EditContext;

                // Marks the cache entry for deletion by identifier, then clears the source before
                // the base Disconnect.
                editContext.MarkEntityInCacheForDelete(this.Identifier, null);

                SourceObject = null;
                base.Disconnect(parentModelItem);
            }
        }


        public static void ResetCounter()
        {
            // The next entry constructed gets counter value 0 again.
            counter = 0;
        }
    }
}

/*
 * Wraps one trigger filter as a model item backed by a web service entity. OnInitAttributes
 * declares each attribute with its service source name, and the properties read and write those
 * attributes by name through GetAttributeValue and SetAttributeValue. Values pass through two
 * hooks. The read hook turns numbers into long and copies lists into new ArrayLists. The write
 * hook stores a zero operation and empty lists as null. Connect and Disconnect attach the item to
 * a WSEntity held in the edit context cache under the item's identifier. After a successful save,
 * the item switches to whatever entity the cache then holds for that identifier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;


namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// WebService implementation of IFilter
    /// It is connected to the service object WSEntity of Type TriggerLineEntry. 
    /// </summary>
    public partial  class Filter : Entity,  IFilter
    {

        /// <summary>
        /// Default constructsor
        /// </summary>
        public Filter()
        {
        }


        /// <summary>
        /// Creates a new filter linked to the given entity type
        /// </summary>
        /// <param name="entityType"></param>
        public Filter(IEntityType entityType)
        {
            // The link is set before the ACL is built. entityType must not be null, because the
            // LinkedEntityType setter reads its Identifier.
            LinkedEntityType = entityType;
            this.ACL = EntityType.CreateAclFromDefaultAcl();
        }


        /// <summary>
        /// For performance, construct a model entity from the service object
        /// </summary>
        /// <param name="wsEntity"></param>
        public Filter(WSEntity wsEntity)
            : base(wsEntity)
        {
            // IsAuditFilter is declared non-persistent, so it is derived here whenever an item is
            // built from a service object. It is true only when the stored action handler equals
            // the audit handler class name. ReadOnlyUI and FilterActionHandlerValidator both read
            // this flag.
            IsAuditFilter = this.ActionHandler == "nordaza.dms.filter.handler.AuditActionHandler.class";
        }

        
        #region public properties

        /// <summary>
        /// Type name this filter is linked to. 
        /// From a model item perspective this is just a link back, so the parent is the TriggerLine
        /// property may be touched in IEntityType to indicate changes
        /// </summary>
        public IEntityType LinkedEntityType
        {
            get
            {
                // translate owner entity name into class
                string typeName = GetAttributeValue("LinkedEntityTypeName") as string;
                // Resolves the stored type name through the data dictionary on every read. The
                // result is null whenever the lookup does not yield an IEntityType.
                // FilterOrderValidator reads this property's Filters, so a filter needs a linked
                // type before its Order is validated.
                IEntityType result = DataDict.GetTypeByIdentifier(typeName) as IEntityType;
                return result;
            }
            // Only the type's Identifier is stored, in LinkedEntityTypeName, so value must be
            // non-null. The LinkedEntityType model-item attribute itself is not written here.
            set
            {
                // link object to type is in different direction here ...
                SetAttributeValue("LinkedEntityTypeName", value.Identifier);
            }
        }


        /// <summary>
        /// Gets or sets the evaluation order.
        /// </summary>
        public long Order
        {
            get
            {
                // Convert.ToInt64 turns a null value into 0. Stored numbers already arrive as long
                // from the read hook; for example, a stored int 3 reads as 3L.
                return System.Convert.ToInt64(GetAttributeValue("Order"));
            }

            set
            {
                SetAttributeValue("Order", value);
            }
        }


        /// <summary>
        /// Gets or sets the trigger operation.
        /// </summary>
        public long Operation
        {
            get
            {
                // Unlike Order, this is a direct unboxing cast, so the attribute must hold a boxed
                // long. The read hook ensures this by mapping null to 0L and converting any other
                // number with Convert.ToInt64.
                return (long)GetAttributeValue("Operation");
            }

            set
            {
                SetAttributeValue("Operation", value);
            }
        }


        /// <summary>
        /// Gets or sets a description.
        /// </summary>
        public string FilterDescription 
        {
            get
            {
                return GetAttributeValue("FilterDescription") as string;
            }

            set
            {
                SetAttributeValue("FilterDescription", value);
            }
        }


        /// <summary>
        /// Gets or sets the name of configuration.
        /// </summary>
        public string NameOfConfiguration 
        {
            get
            {
                return GetAttributeValue( "NameOfConfiguration" ) as string;
            }

            set
            {
                SetAttributeValue( "NameOfConfiguration", value );
            }
        }
        
        /// <summary>
        /// Displayed Identifier
        /// </summary>
        public string DisplayNameOfConfiguration
        {
            get
            {
                // Only the presented form changes. NameOfConfiguration keeps the stored form,
                // which is also what Identifier returns.
                return WSAbstractModelItem.MaskNordazaInIdentifier(NameOfConfiguration);
            }
            // The helper receives both the current stored name and the typed display value, and
            // its result becomes the new stored name.
            set
            {
                // A new name typed with the display prefix is stored as typed.
                NameOfConfiguration = WSAbstractModelItem.UnmaskNordazaInIdentifier(NameOfConfiguration, value);
            }
        }


        /// <summary>
        /// Gets or sets the action handler class.
        /// </summary>
        public string ActionHandler
        {
            get
            {
                return GetAttributeValue("ActionHandler") as string;
            }

            set
            {
                SetAttributeValue("ActionHandler", value);
            }
        }

        /// <summary>
        /// Displayed ActionHandler
        /// </summary>
        public string DisplayActionHandler
        {
            get
            {
                return MaskNordazaInIdentifier(ActionHandler);
            }
            set
            {
                string newValue = value;
                // The reverse mapping only runs while masking is switched on and the value is
                // non-empty. Any name outside the four listed cases, or any value when masking is
                // off, is stored exactly as given.
                if(WSAbstractModelItem.MaskNordazaInIdentifiers && !String.IsNullOrEmpty(value))
                {
                    switch (value)
                    {
                        case "alravia.dms.filter.handler.AuditActionHandler.class":
                            newValue = "nordaza.dms.filter.handler.AuditActionHandler.class";
                            break;
                        case "alravia.dms.filter.handler.DummyActionHandler.class":
                            newValue = "nordaza.dms.filter.handler.DummyActionHandler.class";
                            break;
                        case "alravia.dms.filter.handler.FtxtJobActionHandler.class":
                            newValue = "nordaza.dms.filter.handler.FtxtJobActionHandler.class";
                            break;
                        case "alravia.dms.filter.handler.RenderJobActionHandler.class":
                            newValue = "nordaza.dms.filter.handler.RenderJobActionHandler.class";
                            break;
                    }
                }
                // Storing the mapped name keeps ActionHandler in the same form that the WSEntity
                // constructor compares against when it derives IsAuditFilter.
                ActionHandler = newValue;
            }
        }


        /// <summary>
        /// A collection of strings representing the filter conditions.
        /// </summary>
        public IList Conditions
        {
            get
            {
                // After a read from the source this is the ArrayList built by the read hook, which
                // is empty rather than null when the source holds no conditions.
                return GetAttributeValue("Conditions") as IList;
            }

            set
            {
                SetAttributeValue("Conditions", value);
            }
        }


        /// <summary>
        /// A collection of strings representing the action handler parameters.
        /// </summary>
        public IList Parameters
        {
            get
            {
                // Same as Conditions: an absent source value reads as an empty ArrayList.
                return GetAttributeValue("Parameters") as IList;
            }

            set
            {
                SetAttributeValue("Parameters", value);
            }
        }


        /// <summary>
        /// Gets or sets the external class name.
        /// </summary>
        public string ExternalClass
        {
            get
            {
                return GetAttributeValue("ExternalClass") as string;
            }

            set
            {
                SetAttributeValue("ExternalClass", value);
            }
        }


        /// <summary>
        /// Indicates Audit filter
        /// </summary>
        public bool IsAuditFilter
        {
            get
            {
                // A direct cast that relies on the initial value false set in OnInitAttributes
                // when nothing else was assigned.
                return (bool)GetAttributeValue("IsAuditFilter");
            }

            set
            {
                SetAttributeValue("IsAuditFilter", value);
            }
        }

        #endregion


        #region overridables

        /// <summary>
        /// Gets the unique identifier, which is the name of the configuration.
        /// </summary>
        public override string Identifier
        {
            get
            {
                // Reads the NameOfConfiguration attribute directly, so Identifier and
                // NameOfConfiguration always agree.
                return GetAttributeValue("NameOfConfiguration") as string;
            }
        }       

        /// <summary>
        /// The entity type identifier this filter entity is specified in
        /// </summary>
        public override string EntityTypeIdentifier
        {
            get { return "nordaza.dms.filter:TriggerLineEntry"; }
        }

        /// <summary>
        /// TypeText
        /// </summary>
        public override string TypeText
        {
            get { return DorraTec.GetString("DisplayType.Filter"); }
        }

        /// <summary>
        /// Returns True for non editable Filters 
        /// </summary>
        public override bool ReadOnlyUI
        {
            get
            {
                // Audit filters are always read-only; only non-audit filters fall back to the base
                // rule.
                bool readOnlyUI = IsAuditFilter;
                if (readOnlyUI == false)
                    readOnlyUI = base.ReadOnlyUI;
        
                return readOnlyUI;
            }
        }


        /// <summary>
        /// Clone filter
        /// </summary>
        /// <param name="copyMode"></param>
        /// <param name="shallowCloneAttributeNames"></param>
        /// <returns>Cloned Filter</returns>
        public override IModelItem Clone(CopyMode copyMode, List<string> shallowCloneAttributeNames)
        {
            // With CloneDependents the copy gets a fresh GUID string as its identifier, so it does
            // not share the original's identifier. Other copy modes keep whatever identifier the
            // base clone produced.
            IModelItem result = base.Clone(copyMode, shallowCloneAttributeNames);

            // When cloning of dependents is requested the clone gets a new identifier
            if (copyMode == CopyMode.CloneDependents)
            {
                result.Identifier = System.Guid.NewGuid().ToString();
            }

            return result;
        }

        /// <summary>
        /// Every attribute declared here has write-through turned off. Only LinkedEntityType and
        /// IsAuditFilter are marked non-persistent, and IsAuditFilter is the only one with no
        /// source name.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {

            base.OnInitAttributes(attributeCollection);

            AbstractAttribute order = AddAttribute(attributeCollection, "Order", "nordaza.dms.filter:Order");
            // Order starts at 1, the lowest value FilterOrderValidator accepts. A second new
            // filter on the same type that keeps this default fails that validator's uniqueness
            // check until its order is changed.
            order.InitialValue = 1L;
            order.Validator = new FilterOrderValidator();
            order.EnableWriteThrough = false;

            AbstractAttribute operation = AddAttribute(attributeCollection, "Operation", "nordaza.dms.filter:TriggerOperation");
            // Operation starts at 2, which passes FilterOperationValidator because it rejects only
            // 0 and 0x10. In the read and write hooks, 0 stands for no value.
            operation.InitialValue = 2L;
            operation.Validator = new FilterOperationValidator();
            operation.EnableWriteThrough = false;

            AbstractAttribute identifier = AddAttribute(attributeCollection, "NameOfConfiguration", "nordaza.dms.filter:Name");
            identifier.InitialValue = string.Empty;
            identifier.Validator = new FilterIdentifierValidator();
            identifier.EnableWriteThrough = false;

            AbstractAttribute filterDescription = AddAttribute(attributeCollection, "FilterDescription", "nordaza.dms.filter:Description");
            filterDescription.InitialValue = string.Empty;
            filterDescription.EnableWriteThrough = false;

            AbstractAttribute actionHandler = AddAttribute(attributeCollection, "ActionHandler", "nordaza.dms.filter:ActionHandler");
            actionHandler.InitialValue = string.Empty;
            actionHandler.Validator = new FilterActionHandlerValidator();
            actionHandler.EnableWriteThrough = false;

            AbstractAttribute conditions = AddStringCollection(attributeCollection, "Conditions", "nordaza.dms.filter:Conditions");
            // Both string collections start as null; the read hook turns a missing collection into
            // an empty ArrayList.
            conditions.InitialValue = null;
            conditions.EnableWriteThrough = false;

            AbstractAttribute parameters = AddStringCollection(attributeCollection, "Parameters", "nordaza.dms.filter:Parameters");
            parameters.InitialValue = null;
            parameters.EnableWriteThrough = false; 

            AbstractAttribute externalClass = AddAttribute(attributeCollection, "ExternalClass", "nordaza.dms.filter:ExternalClass");
            externalClass.InitialValue = null;
            externalClass.EnableWriteThrough = false;
 
            // The type link is persisted only as this string name. The LinkedEntityType model-item
            // attribute below is non-persistent, and the LinkedEntityType property resolves the
            // name instead.
            AbstractAttribute linkedEntityTypeName = AddAttribute(attributeCollection, "LinkedEntityTypeName", "nordaza.dms.filter:TypeName");
            linkedEntityTypeName.Type = typeof(string);
            linkedEntityTypeName.EnableWriteThrough = false;

            AbstractAttribute linkedEntityType = AddModelItemAttribute(attributeCollection, "LinkedEntityType", typeof(IEntityType), false);
            linkedEntityType.IsPersistent = false;
            linkedEntityType.EnableWriteThrough = false;

            AbstractAttribute auditAttribute = AddAttribute(attributeCollection, "IsAuditFilter");
            auditAttribute.InitialValue = false;
            auditAttribute.IsPersistent = false;
            auditAttribute.EnableWriteThrough = false;
        }

        /// <summary>
        /// Read attribute values from service objects
        /// </summary>
        /// <param name="modelItemAttribute"></param>
        /// <param name="modelItemCollection"></param>
        /// <param name="readAttributeValueMode"></param>
        /// <returns></returns>
        protected override object
            OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute,
                                           IModelItemCollection modelItemCollection,
                                           ReadAttributeValueMode readAttributeValueMode)
        {
            object returnValue = null;
            // Each special case first lets the base read the raw value and then normalises it; all
            // other attributes pass through unchanged.
            switch (modelItemAttribute.SourceName)
            {
                case "nordaza.dms.filter:Order":
                   returnValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode); 
                   // For Order, null stays null and any number becomes long; for example, int 5
                   // becomes 5L.
                   if(returnValue!=null)
                   {
                        returnValue = ObjectToLong(returnValue);    
                   }
                   break;
                case "nordaza.dms.filter:TriggerOperation":
                   {
                        returnValue = base.OnReadAttributeValueFromSource( modelItemAttribute, modelItemCollection, readAttributeValueMode );
                        if( returnValue != null )
                        {
                            long longValue = Convert.ToInt64( returnValue );
                            returnValue = (long)longValue;
                        }
                        else
                        {
                            // A missing operation reads as 0L, the same value the write hook turns
                            // back into null, so the Operation getter's unboxing cast never sees
                            // null.
                            returnValue = 0L;
                        }
                        break;
                    }
                case "nordaza.dms.filter:Conditions":
                    {
                        returnValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                        // A new ArrayList is built even when the source holds nothing, so the
                        // value is never null after a read. Each element is cast to string in the
                        // foreach, so a non-string element would throw InvalidCastException.
                        ArrayList conditions = new ArrayList();
                        IList collection = returnValue as IList;
                        if (collection != null)
                        { 
                            foreach (string cond in collection)
                            {
                                conditions.Add(cond);
                            }
                        }
                        returnValue = conditions;
                        break;
                    }
                case "nordaza.dms.filter:Parameters":
                    {
                        returnValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                        // Same copy-into-a-new-ArrayList handling as Conditions.
                        ArrayList parameters = new ArrayList();
                        IList collection = returnValue as IList;
                        if (collection != null)
                        {
                            foreach (string param in collection)
                            {
                                parameters.Add(param);
                            }
                        }
                        returnValue = parameters;
                        break;
                    }
                default:
                    returnValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Create SourceObject
        /// </summary>
        /// <param name="parentModelItem"></param>
        public override void Connect(IModelItem parentModelItem)
        {
            // Only acts while not connected, so a repeated Connect does nothing.
            if (!Connected)
            {
                base.Connect(parentModelItem);

                // Force new entities into cache. This is necessary for linked entity types
                IModelItemAttribute identifierAttribute = Attributes["Identifier"];
                string key = identifierAttribute.Value as string;
                // An item without an identifier gets a GUID string, so it can be keyed in the edit
                // context cache.
                if (string.IsNullOrEmpty(key))
                {
                    // as a model object needs a typed value for each attribute, chose a Guid string
                    key = System.Guid.NewGuid().ToString();
                    this.Identifier = key;
                }
                CustomizationModel model = Model;
                EditContext editContext = (EditContext)model.EditContext;
                // The cache is keyed by identifier. A hit means this identifier was already
                // connected in the same edit context, for example a filter that was disconnected
                // and then connected again.
                WSEntity wsEntity = editContext.GetEntityFromCache(key);
                if (wsEntity != null)
                {
                    if (wsEntity.MarkedForDelete)
                    {
                        // Unmarking reverses Disconnect's MarkEntityInCacheForDelete, so a
                        // re-added filter keeps its existing service object instead of having it
                        // deleted.
                        wsEntity.Unmark();
                    }
                    wsEntity.modelItem = this ;
                }
                else
                {
                    // With no cache hit, a new service object carrying the same key is created and
                    // registered, so a later Connect or Disconnect with this identifier finds it.
                    wsEntity = CreateSourceObjectForCreateUpdate() as WSEntity; 
                    wsEntity.identifier = key;
                    editContext.AddEntityToCache(wsEntity, null);
                }

                SourceObject = wsEntity;
            }
        }


        public override void Disconnect(IModelItem parentModelItem)
        {
            if (Connected)
            {
                IModelItemAttribute identifierAttribute = Attributes["Identifier"];
                string id = identifierAttribute.Value as string;

                CustomizationModel model = Model;
                EditContext editContext = (EditContext)model.EditContext;
                // Disconnect only marks the cached entity for deletion by identifier. The entry
                // stays in the cache, which is what lets Connect revive it.
                editContext.MarkEntityInCacheForDelete(id, null); 

                SourceObject = null;
                base.Disconnect(parentModelItem);
            }
        }

        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            // 0 is reserved and must not be stored
            if (modelItemAttribute.SourceName.Equals("nordaza.dms.filter:TriggerOperation"))
            {
                object uiValue = value;
                // The value must be a boxed long. 0 is written as null, and any other number is
                // written unchanged; for example, 2L stays 2L.
                if (0L != (long)uiValue)
                {
                    long operation = (long)uiValue;
                    uiValue = operation;
                }
                else
                {
                    uiValue = null;
                }
                base.OnWriteAttributeValueToSource(modelItemAttribute, uiValue);
            }
            else if (modelItemAttribute.SourceName.Equals("nordaza.dms.filter:Conditions"))
            {
                IList list = value as IList;
                // An empty list is written as null, so after a round trip it reads back as an
                // empty ArrayList. The Parameters branch below does the same.
                if (list != null && list.Count == 0)
                    list = null;
                base.OnWriteAttributeValueToSource(modelItemAttribute, list);
            }
            else if (modelItemAttribute.SourceName.Equals("nordaza.dms.filter:Parameters"))
            {
                IList list = value as IList;
                if (list != null && list.Count == 0)
                    list = null;
                base.OnWriteAttributeValueToSource(modelItemAttribute, list);
            }
            else
            {
                base.OnWriteAttributeValueToSource(modelItemAttribute, value);
            }
        }
        #endregion


        protected override void OnProcessAfterSave(bool saveSucceeded)
        {
            if (saveSucceeded)
            {
                // replace WSEntity in entitiesCaches, because save created a new (already saved) WSEntity
                WSEntity source = this.SourceObject as WSEntity;
                WSEntity currentInCache = null;
                EditContext editContext = (EditContext)(Model.EditContext);
                // After a successful save, the general cache may hold a different WSEntity under
                // this identifier.
                editContext.generalEntitiesCache.TryGetValue(source.identifier, out currentInCache);
                if (source != null && currentInCache != null && source != currentInCache)
                {
                    // Only when the cache holds a different object does the item switch to it
                    // through SetSourceObjectRecursive. The edit context's filter dictionary is
                    // then repointed under the same key.
                    SetSourceObjectRecursive(currentInCache);
                    IDictionary<string, WSEntity> filters = editContext.GetWSFilters();
                    filters[source.identifier] = currentInCache;
                }
            }

            // The base step runs whether or not the save succeeded.
            base.OnProcessAfterSave(saveSucceeded);
        }


        /// <summary>
        /// Clone - but with recreating the identifier
        /// </summary>
        /// <param name="copyMode">type of clone copy</param>
        /// <returns></returns>
        public override IModelItem Clone(CopyMode copyMode)
        {
            IModelItem result = base.Clone(copyMode); 
            if(copyMode == CopyMode.CloneDependents)
            {
                // Same identifier rule as the two-argument overload: only CloneDependents gets a
                // new GUID.
                result.Identifier = System.Guid.NewGuid().ToString();
            }
            return result;
        }

        #region private methods


        /// It is necessary the user do not change this
        public string LinkedEntityTypeName
        {
            get
            {
                // Returns the raw stored name, without the data dictionary lookup that the
                // LinkedEntityType getter performs.
                return GetAttributeValue("LinkedEntityTypeName") as string;
            }

            set
            {
                SetAttributeValue("LinkedEntityTypeName", value);
            }
        }

        #endregion

        /// <summary>
        /// Convert from the underlying representation in the service (long or nothing)
        /// to a long. 0 means no value.
        /// </summary>
        /// <param name="obj">The object to convert.</param>
        /// <returns></returns>
        private long
            ObjectToLong(object obj)
        {
            // null maps to 0, and other values go through Convert.ToInt64. The Order read case
            // only calls this with non-null values.
            if (obj != null)
            {
                return Convert.ToInt64(obj);
            }
            return 0;
        }


    }
}

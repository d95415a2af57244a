/*
 * Wraps a web-service index definition object as a model item, exposing its identifier, index
 * type, property descriptors and an inherited flag as attributes declared in OnInitAttributes.
 * Values are read from the wrapped object through OnReadAttributeValueFromSource, which turns the
 * raw index type into the IndexType enum and each service descriptor into a Loaded
 * IndexPropertyDescriptor child. Writing the descriptor collection gathers the service form of
 * each Modified descriptor into a pending list. CreateSourceObjectForCommit attaches that list to
 * the commit object, and ClearModifiedSourceObjectCollections drops it afterwards. Connect and
 * Disconnect pass on to each descriptor child, but do nothing for inherited definitions.
 */
using System;
using System.Collections.Generic;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.DataDict.WS
{

    public class IndexDefinition : WSAbstractModelItem, IIndexDefinition, IModelItem, IModelObject, IValidatable, IPropertySetInternal 
    {
        /// <summary>
        /// Holds the service forms of descriptors in state Modified, waiting for the next commit;
        /// null means nothing is pending, and the WSIndexPropertyDescriptorsModifiedList property
        /// creates the list on first use.
        /// </summary>
        protected IList<WSIndexPropertyDescriptor> wsIndexPropertyDescriptorsModifiedList = null;

        public IndexDefinition()
            : base()
        {
        }

        /// <summary>
        /// The attribute reads below take the descriptors and other values from this object,
        /// reached through WSObject.
        /// </summary>
        public IndexDefinition(AlraVia.WSService.WSIndexDefinition wsIndexDefinition)
            : base(wsIndexDefinition)
        {
        }

        /// <summary>
        /// No service object is supplied here, so a later read of IndexPropertyDescriptors finds no
        /// source array and returns the collection without adding any items.
        /// </summary>
        public IndexDefinition(string identifier)
        {
            Identifier = identifier;
            string _identifier = Identifier;
        }

        #region IIndexDefinition Members

        #region IIndexDefinition Name

        public override string DisplayIdentifier
        {
            get
            {
                return MaskNordazaInIdentifier(base.DisplayIdentifier);
            }
            set
            {
                // The stored identifier keeps the internal prefix even when it is shown under the
                // other one.
                base.DisplayIdentifier = UnmaskNordazaInIdentifier(Identifier, value);
            }
        }

        #endregion

        #region IIndexDefinition Type        

        public IndexType IndexType
        {
            get
            {
                // The stored value is an IndexType, because the source read converts it with
                // Enum.ToObject and the initial value is IndexType.Persistent.
                return (IndexType)GetAttributeValue("IndexType");
            }
            set
            {
                SetAttributeValue("IndexType", value);
            }
        }

        #endregion

        #region IndexPropertyDescriptors
        public IModelItemCollection<IIndexPropertyDescriptor> IndexPropertyDescriptors
        {
            get
            {
                // Uses an as-cast, so this yields null instead of throwing when the attribute
                // holds another type.
                return GetAttributeValue("IndexPropertyDescriptors") as IModelItemCollection<IIndexPropertyDescriptor>;
            }
        }

        /// <summary>
        /// The new descriptor is not added to IndexPropertyDescriptors here. It is marked Modified
        /// so that FillWSIndexPropertyDescriptorsModifiedList includes it once it is in the
        /// collection and the collection is written.
        /// </summary>
        public IIndexPropertyDescriptor CreateIndexPropertyDescriptor(IPrimitiveType primitiveType, bool isCaseInsensitiveSearchable)
        {
            var indexPropertyDescriptor = new IndexPropertyDescriptor(primitiveType, isCaseInsensitiveSearchable);
            indexPropertyDescriptor.State = ModelItemState.Modified;
            return indexPropertyDescriptor;
        }
        #endregion

        #region Attributes
        public override string TypeText
        {
            get
            {
                return Model.DorraTec.GetString("DisplayType.IndexDefinition");
            }
        }

        public override bool ReadOnly
        {
            get
            {
                // A system-type definition is read-only whatever the base says, and because
                // Deletable is the negation of ReadOnly, it cannot be deleted either.
                return IsSystemType || base.ReadOnly;
            }
        }

        public override bool ConnectedAndPersisted
        {
            get
            {
                // Narrows the base check to items in state New or Loaded, so a definition in state
                // Modified does not count as connected and persisted.
                return base.ConnectedAndPersisted && (this.State == ModelItemState.New || (this.State == ModelItemState.Loaded));
            }
        }

        public override bool Deletable
        {
            get
            {
                return !this.ReadOnly;
            }
        }
        #endregion

        #region EntityTypeIdentifier
        public override string EntityTypeIdentifier
        {
            get
            {
                return "nordaza.dms:IndexDefinition";
            }
        }
        #endregion

        #region OnInitAttributes
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // The identifier is read-only and system-typed, persisted under the IndexId source
            // name, and checked by the nested validator, which has its namespace and
            // regular-expression checks turned off.
            AbstractAttribute attr = base.AddAttribute(attributeCollection, "Identifier");
            attr.InitialValue = string.Empty;
            attr.Accessibility = Accessibility.ReadOnly;
            attr.IsSystemType = true;

            attr.InitialValue = null;
            attr.Type = typeof(string);
            attr.ValueTransportable = true;
            attr.IsPersistent = true;
            attr.SourceName = "nordaza.dms:IndexId";
            attr.Validator = new IndexDefinitionIdentifierValidator();
            attr.EnableWriteThrough = false;

            // The index type starts as Persistent until a value is read from the source object.
            attr = this.AddAttribute(attributeCollection, "IndexType", "nordaza.dms:IndexType");
            attr.IsPersistent = true;
            attr.InitialValue = AlraVia.Customization.Model.DataDict.IndexType.Persistent;
            attr.EnableWriteThrough = false;

            // The descriptor collection uses string keys and PersistenceMode.None. Its source name
            // is the attribute name, which is what the read and write switches below match on.
            base.AddGenericModelItemCollectionAttribute(attributeCollection, "IndexPropertyDescriptors", typeof(IIndexPropertyDescriptor), PersistenceMode.None, ModelItemCollectionKeyMode.String, false /*Hidden*/, false /*WriteOnce*/, true /*RelatedItemsOnly*/, false /*ValuesMutuallyExclusive*/);

            // Inherited is a plain bool attribute with no source name, defaulting to false. It
            // gates Connect and Disconnect.
            attr = base.AddAttribute(attributeCollection, "Inherited");
            attr.IsSystemType = false;
            attr.InitialValue = false;
            attr.Type = typeof(bool);
        }
        #endregion

        #region ConnectDmsSubItem
        public override void ConnectDmsSubItem(IModelItem item)
        {
            // Items of any other type are ignored.
            if (item is IndexPropertyDescriptor)
            {
                IndexPropertyDescriptor indexPropertyDescriptor = item as IndexPropertyDescriptor;
                indexPropertyDescriptor.Connect(this);
            }
        }
        #endregion

        #region Connect
        public override void Connect(IModelItem parentModelItem)
        {
            // Does nothing for inherited or already connected definitions. The definition connects
            // itself before its descriptors, while Disconnect does the reverse and detaches the
            // descriptors first.
            if (!Connected && !Inherited)
            {
                base.Connect(parentModelItem);
                foreach (IndexPropertyDescriptor indexPropertyDescriptor in this.IndexPropertyDescriptors)
                {
                    ConnectDmsSubItem(indexPropertyDescriptor);
                }
            }
        }

        #endregion

        #region DisconnectDmsSubItem
        public override void DisconnectDmsSubItem(IModelItem item)
        {
            if (item is IndexPropertyDescriptor)
            {
                IndexPropertyDescriptor indexPropertyDescriptor = item as IndexPropertyDescriptor;
                indexPropertyDescriptor.Disconnect(this);
            }
        }
        #endregion

        #region Disconnect
        public override void Disconnect(IModelItem parentModelItem)
        {
            if (Connected && !Inherited)
            {
                foreach (IndexPropertyDescriptor indexPropertyDescriptor in this.IndexPropertyDescriptors)
                {
                    DisconnectDmsSubItem(indexPropertyDescriptor);
                }
                base.Disconnect(parentModelItem);
            }
        }
        #endregion

        #region OnReadAttributeValueFromSource
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object resultValue = null;
            switch (modelItemAttribute.SourceName)
            {
                case ("IndexPropertyDescriptors"):
                    // Without a service object or descriptor array, the collection is returned as
                    // passed in. Each service descriptor is added in state Loaded, so
                    // FillWSIndexPropertyDescriptorsModifiedList skips it until it becomes
                    // Modified. OnChanged fires only if at least one item was added.
                    if ((this.WSIndexDefinition != null) && (this.WSIndexDefinition.wsIndexPropDescs != null))
                        foreach (var wsIndexPropertyDescriptor in this.WSIndexDefinition.wsIndexPropDescs)
                        {
                            IndexPropertyDescriptor indexPropertyDescriptor = new IndexPropertyDescriptor(wsIndexPropertyDescriptor);
                            indexPropertyDescriptor.State = ModelItemState.Loaded;
                            modelItemCollection.Add(indexPropertyDescriptor);
                        }
                    if (modelItemCollection.Count > 0)
                        modelItemCollection.OnChanged();
                    resultValue = modelItemCollection;
                    break;
                case ("nordaza.dms:IndexType"):
                    resultValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    // The base returns the raw source value, which Enum.ToObject converts; for
                    // example, a raw 1 becomes (IndexType)1.
                    resultValue = Enum.ToObject(typeof(IndexType), resultValue);
                    break;
                default:
                    resultValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            return resultValue;
        }
        #endregion

        #region OnWriteAttributeValueToSource
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            Object resValue = value;
            switch (modelItemAttribute.SourceName)
            {
                case ("IndexPropertyDescriptors"):
                    // The value passed in is not used; the pending list is rebuilt from the
                    // current IndexPropertyDescriptors collection.
                    FillWSIndexPropertyDescriptorsModifiedList(IndexPropertyDescriptors, WSIndexPropertyDescriptorsModifiedList);
                    break;

                // The identifier is not written as a property. On creation it travels as the
                // Create action's parameter, set in CreateSourceObjectForCreateUpdate.
                case ("nordaza.dms:IndexId"):
                    break;
                case ("nordaza.dms:IndexType"):
                    WSSimpleProperty wsSimpleProperty;
                    wsSimpleProperty = GetCreateWSPropertyModified(modelItemAttribute.SourceName, false) as WSSimpleProperty;
                    // The enum is sent as its integer in text form; for example, (IndexType)2 is
                    // written as "2".
                    wsSimpleProperty.value = ((int)value).ToString();
                    break;
                default:
                    base.OnWriteAttributeValueToSource(modelItemAttribute, resValue);
                    break;
            }
        }

        #endregion

        #region CreateSourceObject
        public override AlraVia.WSService.WSPropertySet CreateSourceObject(AlraVia.WSService.WSAction[] wsActions)
        {
            AlraVia.WSService.WSIndexDefinition wsSourceObject = new AlraVia.WSService.WSIndexDefinition();
            wsSourceObject.wsActions = wsActions;
            return wsSourceObject;
        }
        #endregion

        #region CreateSourceObjectForCommit
        protected override WSPropertySet CreateSourceObjectForCommit(bool forceCreatePropertiesModified)
        {
            WSIndexDefinition wsIndexDefinitions = null;
            // When no descriptor is modified, the base builds the commit object from the modified
            // properties alone. When some are modified, the base is told to build the property set
            // anyway, so the descriptor array has an object to attach to.
            if (wsIndexPropertyDescriptorsModifiedList != null && 0 < wsIndexPropertyDescriptorsModifiedList.Count)
            {
                wsIndexDefinitions = base.CreateSourceObjectForCommit(true) as AlraVia.WSService.WSIndexDefinition;

                // Copies the pending descriptors into an array in list order, so three pending
                // descriptors become wsIndexPropDescs[0..2].
                WSIndexPropertyDescriptor[] wsIndexPropDescs = new WSIndexPropertyDescriptor[wsIndexPropertyDescriptorsModifiedList.Count];
                int index = 0;
                foreach (var WSIndexPropertyDescriptor in wsIndexPropertyDescriptorsModifiedList)
                {
                    wsIndexPropDescs[index++] = WSIndexPropertyDescriptor;
                }

                wsIndexDefinitions.wsIndexPropDescs = wsIndexPropDescs;
            }
            else
            {
                wsIndexDefinitions = base.CreateSourceObjectForCommit(forceCreatePropertiesModified) as AlraVia.WSService.WSIndexDefinition;
            }
            return wsIndexDefinitions;
        }
        #endregion

        #region ClearModifiedSourceObjectCollections
        protected override void ClearModifiedSourceObjectCollections()
        {
            base.ClearModifiedSourceObjectCollections();
            // Resetting to null means CreateSourceObjectForCommit sees no pending descriptors
            // until the next write of the collection refills the list.
            wsIndexPropertyDescriptorsModifiedList = null;
        }
        #endregion

        #region IdentityPropertyTypeIdentifiers
        protected override string[] IdentityPropertyTypeIdentifiers
        {
            get
            {
                // Identity rests on the single IndexId source property.
                return identityPropertyTypeIdentifiers;
            }
        }
        #endregion

        #region EntityTypeIdRequiredForNewlyCreated
        protected override bool EntityTypeIdRequiredForNewlyCreated
        {
            get
            {
                return false;
            }
        }
        #endregion 

        #region CreateSourceObjectForCreateUpdate
        //Overriding this method and also EntityTypeIdRequiredForNewlyCreated above, makes it possible
        //to create entities using a combination of Create and Update WSActions, which we need for this type.
        public override WSPropertySet CreateSourceObjectForCreateUpdate()
        {
            WSIndexDefinition wsIndexDefinition = base.CreateSourceObjectForCreateUpdate() as WSIndexDefinition;
            // Only a first action of type Create gets the identifier as its single parameter; any
            // other first action is left as the base built it.
            if (wsIndexDefinition.wsActions[0].wsAction == WSActionEnum.wsCreate)
                wsIndexDefinition.wsActions[0].@params = new string[] { this.Identifier };
            return wsIndexDefinition;
        }
        #endregion

        #region Inherited
        public bool Inherited
        {
            get
            {
                // Unboxed directly; the attribute starts as false, so the cast has a bool to work
                // with.
                return (bool)GetAttributeValue("Inherited");
            }
            set
            {
                SetAttributeValue("Inherited", value);
            }
        }
        #endregion

        #region WSIndexDefinition
        private WSIndexDefinition WSIndexDefinition
        {
            get
            {
                // Null when there is no wrapped object or it is of another type; the descriptor
                // read checks for this.
                return this.WSObject as WSIndexDefinition;
            }
        }
        #endregion

        #region WSIndexPropertyDescriptorsModifiedList
        private IList<WSIndexPropertyDescriptor> WSIndexPropertyDescriptorsModifiedList
        {
            get
            {
                if (wsIndexPropertyDescriptorsModifiedList == null)
                {
                    wsIndexPropertyDescriptorsModifiedList = new List<WSIndexPropertyDescriptor>();
                }
                return wsIndexPropertyDescriptorsModifiedList;
            }
        }
        #endregion

        #region FillWSIndexPropertyDescriptorsModifiedList
        private void FillWSIndexPropertyDescriptorsModifiedList(IModelItemCollection indexPropertyDescriptors, IList<WSIndexPropertyDescriptor> wsIndexPropertyDescriptorsModifiedList)
        {
            // Clearing first keeps repeated writes from adding the same descriptors twice. Only
            // items in state Modified are converted with ProcessBeforeSave(false), and the as-cast
            // stores null for any result that is not a WSIndexPropertyDescriptor.
            wsIndexPropertyDescriptorsModifiedList.Clear();
            foreach (IndexPropertyDescriptor indexPropertyDescriptorModelItem in indexPropertyDescriptors)
            {
                if (indexPropertyDescriptorModelItem.State == ModelItemState.Modified)
                {
                    wsIndexPropertyDescriptorsModifiedList.Add(indexPropertyDescriptorModelItem.ProcessBeforeSave(false) as WSIndexPropertyDescriptor);
                }
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// A single shared array, returned by IdentityPropertyTypeIdentifiers for every instance.
        /// </summary>
        private static readonly string[] identityPropertyTypeIdentifiers = new string[] { "nordaza.dms:IndexId" };
        public class IndexDefinitionIdentifierValidator : IdentifierValidator
        {
            /// <summary>
            /// Turns off the namespace and regular-expression checks of IdentifierValidator for
            /// index identifiers.
            /// </summary>
            public IndexDefinitionIdentifierValidator()
            {
                this.CheckNamespace = false;
                this.CheckRegularExpression = false;
            }
        }
    }
}

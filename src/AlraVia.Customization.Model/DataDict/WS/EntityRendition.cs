/*
 * Wraps a web-service rendition (WSRendition) as a model item and exposes its rendition number,
 * main component number, content type, original-rendition flag and a collection of EntityComponent
 * items. Each property reads an attribute that OnInitAttributes registers. Computed and collection
 * attributes are filled on first read by OnReadAttributeValueFromSource, which wraps each
 * WSComponent of the source object. Writing the Components attribute rebuilds a map of created,
 * modified and deleted components. CreateSourceObjectForCommit later packs that map into the
 * WSRendition sent for commit, and ClearModifiedSourceObjectCollections discards it. Connect and
 * Disconnect pass on to every component, with the rendition connecting before its components and
 * disconnecting after them.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;
using AlraVia.WSService;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// Each property below reads an attribute by the name used in OnInitAttributes, so a renamed
    /// attribute must be renamed in both places.
    /// </summary>
    public class EntityRendition :
        WSAbstractModelItem, IEntityRendition
    {
        #region Construction

            public EntityRendition()
                : base()
            {
            }

            /// <summary>
            /// The given WSRendition is passed to the base class as the source object that
            /// attributes and the Components collection are read from.
            /// </summary>
            public EntityRendition(WSRendition wsRendition)
                : base(wsRendition)
            {
            }
        #endregion Construction

        #region Properties
        public long RenditionNumber
        {
            get
            {
                // The cast unboxes a long; the attribute is registered with type long and initial
                // value 1.
                return (long)GetAttributeValue("RenditionNumber");
            }
        }

        public long MainComponentNumber
        {
            get
            {
                return (long)GetAttributeValue("MainComponentNumber");
            }
        }
        public string MainComponentContentType
        {
            get
            {
                return (string)GetAttributeValue("MainComponentContentType");
            }
        }
        public IModelItemCollection<IEntityComponent> Components
        {
            get
            {
                // Uses "as", so a value of another type gives null instead of an exception.
                return GetAttributeValue("Components") as IModelItemCollection<IEntityComponent>;
            }
        }

        public IEntityComponent MainComponent
        {
            get
            {
                // Linear search by ComponentNumber; returns null when no component matches. For
                // example, with MainComponentNumber 2 and components numbered 1, 2 and 3, the
                // second is returned.
                IEntityComponent mainComponent = null;
                long mainComponentNumber = MainComponentNumber;

                foreach (IEntityComponent component in Components)
                {
                    if (component.ComponentNumber == mainComponentNumber)
                    {
                        mainComponent = component;
                        break;
                    }
                }
                return mainComponent;
            }
        }

        /// <summary>
        /// Creates an IEntityComponent with the given display name and the next available ComponentNumber
        /// </summary>
        public IEntityComponent CreateComponent(string displayName)
        {
            // The new component is only returned, not added to Components. Until the caller adds
            // it, another call computes the same number.
            EntityComponent entityComponent = new EntityComponent();

            entityComponent.DisplayName = displayName;

            // If the component has no ComponentNumber attribute, no number is assigned and the
            // component keeps whatever its own initialisation gave.
            IModelItemAttribute attr = entityComponent.Attributes["ComponentNumber"];
            // The new number is the highest current number plus one, e.g. numbers 1, 2 and 5 give number 6;
            // with no components the number is 1.
            if (attr != null)
            {
                long maxComponentNumber = 0;
                foreach (IEntityComponent component in Components)
                {
                    if (component.ComponentNumber > maxComponentNumber)
                        maxComponentNumber = component.ComponentNumber;
                }
                attr.Value = (long)(maxComponentNumber + 1);
            }

            return entityComponent;
        }

        public bool IsOriginalRendition
        {
            get
            {
                // This value is computed in OnReadAttributeValueFromSource by comparing against
                // the parent entity's OriginalRenditionNumber.
                return (bool)GetAttributeValue("IsOriginalRendition");
            }
        }

        #endregion Properties

		#region WSAbstractModelItem Members
		/// <summary>
		/// Key for the hashtable
		/// </summary>
        public override string HashKey
        {
            get
            {
                // The rendition number as text, the same form matched against
                // WSRendition.identifier in Connect and written as the identifier in
                // CreateSourceObjectForCreateUpdate.
                return this.RenditionNumber.ToString();
            }
        }

        /// <summary>
        /// Gets the entity type identifier.
        /// </summary>
        /// <value>The entity type identifier.</value>
        public override string EntityTypeIdentifier
        {
            get
            {
                return "ixos.dms:Rendition";
            }
        }

        protected override string[] IdentityPropertyTypeIdentifiers
        {
            get
            {
                // The only identity property is the source name that RenditionNumber is mapped to
                // in OnInitAttributes.
                return identityPropertyTypeIdentifiers;
            }
        }

        /// <summary>
        /// Inits the attributes.
        /// </summary>
        /// <param name="attributeCollection">The attribute collection.</param>
        protected override void OnInitAttributes(
            AttributeCollection attributeCollection)
        {
            // Base attributes are registered first, and the rendition attributes are added after
            // them.
            base.OnInitAttributes(attributeCollection);

            //### System properties ###
            AbstractAttribute a = AddAttribute(attributeCollection, "RenditionNumber", "ixos.dms:RendNo");

            // Read-only system attribute stored in the source property passed to AddAttribute,
            // defaulting to 1.
            a.IsSystemType = true;
            a.IsPersistent = true;
            a.Type = typeof(long);
            a.InitialValue = 1L;
            a.Accessibility = Accessibility.ReadOnly;

            // Main component number, matched against EntityComponent.ComponentNumber by
            // MainComponent; defaults to 1.
            a = AddAttribute(attributeCollection, "MainComponentNumber", "ixos.dms:RendMainCompNo");
            a.IsSystemType = true;
            a.IsPersistent = true;
            a.Type = typeof(long);
            a.InitialValue = 1L;
            a.Accessibility = Accessibility.ReadOnly;

            // No initial value is set, so the content type stays unset until the source supplies
            // it.
            a = AddAttribute(attributeCollection, "MainComponentContentType", "ixos.dms:ContentType");
            a.IsSystemType = true;
            a.IsPersistent = true;
            a.Type = typeof(string);
            a.Accessibility = Accessibility.ReadOnly;

            #region Collections
            //### COLLECTIONS ###
            base.AddGenericModelItemCollectionAttribute(
                attributeCollection, "Components", typeof(IEntityComponent),
                PersistenceMode.None, ModelItemCollectionKeyMode.CollectionKeyIsIdentifier, false, false,
                true, false, Accessibility.Default, false, true, true);
            #endregion

            // Although marked persistent, its value is produced by the "IsOriginalRendition" case
            // of the read override rather than copied from a source property.
            a = AddAttribute(attributeCollection, "IsOriginalRendition");
            a.IsSystemType = false;
            a.IsPersistent = true;
            a.Type = typeof(bool);
            a.ReadOnly = true;
            a.Accessibility = Accessibility.ReadOnly;
        }

        /// <summary>
        /// Called on reading a computed or collection attribute.
        /// </summary>
        /// <param name="modelItemAttribute">The model item attribute.</param>
        /// <param name="modelItemCollection">The model item collection.</param>
        /// <param name="readAttributeValueMode">The read attribute value mode.</param>
        protected override object OnReadAttributeValueFromSource(
            IModelItemAttribute modelItemAttribute,
            IModelItemCollection modelItemCollection,
            ReadAttributeValueMode readAttributeValueMode)
        {
            object value = null;

            #region switch(modelItemAttribute.SourceName)
            // Only Components and IsOriginalRendition are computed here; every other attribute is
            // read by the base class.
            switch (modelItemAttribute.SourceName)
            {
                case "Components":
                    // Each WSComponent is wrapped in an EntityComponent marked DontCare.
                    // FillWSComponentsCreatedModifiedMap takes only New or Modified components, so
                    // loaded components reach the commit map only after their state changes.
                    WSRendition wsRendition = SourceObject as WSRendition;
                    if (wsRendition != null &&
                        wsRendition.wsComponents != null)
                    {
                        foreach (WSComponent wsComponent in wsRendition.wsComponents)
                        {
                            EntityComponent entityComponent = new EntityComponent(wsComponent);
                            entityComponent.State = ModelItemState.DontCare;
                            modelItemCollection.Add(entityComponent);
                        }
                    }

                    // The collection is returned even when there is no source or no components, in
                    // which case it is left as passed in.
                    value = modelItemCollection;
                    break;
                case "IsOriginalRendition":
                    // The parent's parent is cast to Entity; the comparison needs that item to be
                    // an Entity.
                    Entity parentEntity = this.ParentItem.ParentItem as Entity;

                    value = (parentEntity.OriginalRenditionNumber == RenditionNumber);
                    break;
                default:
                    value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            #endregion switch(modelItemAttribute.SourceName)

            return value;
        }

        /// <summary>
        /// Called on writing an attribute.
        /// </summary>
        /// <param name="modelItemAttribute">The model item attribute.</param>
        /// <param name="value">The value.</param>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            #region switch(modelItemAttribute.SourceName)
            switch (modelItemAttribute.SourceName)
            {
                case "Components":
                    // The written value is not used; instead the current Components collection is
                    // compared with the source components to rebuild the map that
                    // CreateSourceObjectForCommit consumes.
                    FillWSComponentsCreatedModifiedMap(Components, WSComponentsModifiedMap);
                    break;
                default:
                    base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                    break;
            }
            #endregion switch(modelItemAttribute.SourceName)
        }

        /// <summary>
        /// Connects this instance.
        /// </summary>
        public override void Connect(IModelItem parentModelItem)
        {
            // Connecting an already connected rendition does nothing.
            if (Connected == false)
            {
                // A new rendition is connected through the base class. An existing one takes its
                // source object from the edit context's cached entity, matched by identifier.
                if (this.State == ModelItemState.New)
                {
                    base.Connect(parentModelItem);
                }
                else
                {
                    // Get the source object from the parentModelItem's cache.
                    Entity entity = parentModelItem as Entity;

                    WSEntity wsEntity = (Model.EditContext as EditContext).GetEntityFromCache(entity.Identifier);

                    // FillWSPropertiesMap runs on every rendition scanned up to the match. A
                    // rendition numbered 3 matches the identifier "3". With no match, SourceObject
                    // is left unchanged.
                    foreach (WSRendition wsRendition in wsEntity.wsRenditions)
                    {
                        // Fill the source object's WSPropertiesMap
                        wsRendition.FillWSPropertiesMap();
                        if (wsRendition.identifier == RenditionNumber.ToString())
                        {
                            this.SourceObject = wsRendition;
                            break;
                        }
                    }
                }

                // Connect the DmsSubItems
                foreach (EntityComponent component in Components)
                {
                    // Components are connected after the rendition's own source object is set.
                    ConnectDmsSubItem(component);
                }
            }
        }

        public override void Disconnect(IModelItem parentModelItem)
        {
            // Components are disconnected before the rendition itself, the reverse of Connect.
            if (Connected)
            {
                // First disconnect all DmsSubItems
                foreach (EntityComponent component in Components)
                {
                    DisconnectDmsSubItem(component);
                }

                base.Disconnect(parentModelItem);
            }
        }

        /// <summary>
        /// Connects a DmsSubItem
        /// </summary>
        public override void ConnectDmsSubItem(IModelItem item)
        {
            // Null items and items already connected are skipped, and only EntityComponent items
            // are connected, with this rendition as their parent.
            if (item != null &&
                item.Connected == false)
            {
                if (item is EntityComponent)
                {
                    WSAbstractModelItem wsAbstractModelItem = item as WSAbstractModelItem;

                    wsAbstractModelItem.Connect(this);
                }
            }
        }

        public override void DisconnectDmsSubItem(IModelItem item)
        {
            // Only connected EntityComponent items are disconnected.
            if (item.Connected)
            {
                if (item is EntityComponent)
                {
                    WSAbstractModelItem wsAbstractModelItem = item as WSAbstractModelItem;

                    wsAbstractModelItem.Disconnect(this);
                }
            }
        }

        protected override WSPropertySet CreateSourceObjectForCommit(bool forceCreatePropertiesModified)
        {
            WSRendition wsRendition = null;

            //### create array of modified(created) components ###
            if (wsComponentsModifiedMap != null &&
                0 < wsComponentsModifiedMap.Count)
            {
                // Pending component changes force the base class to build the properties-modified
                // object (argument true), so a rendition with changed components but unchanged
                // properties still gets a WSRendition to carry them.
                wsRendition = base.CreateSourceObjectForCommit(true) as WSRendition;

                // The array holds one entry per map key: created, modified or deleted components.
                WSComponent[] wsComponents = new WSComponent[wsComponentsModifiedMap.Count];
                int i = 0;
                foreach (KeyValuePair<string, WSComponent> pair in WSComponentsModifiedMap)
                {
                    wsComponents[i++] = pair.Value;
                }
                wsRendition.wsComponents = wsComponents;
            }
            else
            {
                // Without component changes the caller's flag decides whether the base class
                // builds the object.
                wsRendition = base.CreateSourceObjectForCommit(forceCreatePropertiesModified) as WSRendition;
            }

            return wsRendition;
        }

        protected override void ClearModifiedSourceObjectCollections()
        {
            base.ClearModifiedSourceObjectCollections();

            // Setting the map to null discards pending component changes; the
            // WSComponentsModifiedMap property creates a fresh empty map on next use.
            wsComponentsModifiedMap = null;
        }

		/// <summary>
		/// Useful for sub model item. On setting the source object to this item, this method does the set on the subitems also
		/// </summary>
        public override void SetSourceObjectRecursive(object sourceObject)
        {
            // After the rendition gets its source, each WSComponent is given to the
            // EntityComponent whose ComponentNumber, as text, equals its identifier. WSComponents
            // without a matching component are ignored.
            base.SetSourceObjectRecursive(sourceObject);

            WSRendition wsRendition = sourceObject as WSRendition;
            if (wsRendition != null && wsRendition.wsComponents != null)
            {
                foreach (WSComponent wsComponent in wsRendition.wsComponents)
                {
                    // Fill the source object's WSPropertiesMap
                    wsComponent.FillWSPropertiesMap();

                    foreach (EntityComponent entityComponent in Components)
                    {
                        if (entityComponent.ComponentNumber.ToString() == wsComponent.identifier)
                        {
                            entityComponent.SourceObject = wsComponent;
                            break;
                        }
                    }
                }
            }
        }

        public override WSPropertySet CreateSourceObject(WSAction[] wsActions)
        {
            // The returned WSRendition carries only the given actions, which may be null.
            WSRendition wsRendition = new WSRendition();
            wsRendition.wsActions = wsActions;
            return wsRendition;
        }

        public override WSPropertySet CreateSourceObjectForCreateUpdate()
        {
            // A new rendition gets a single CREATE action. Any other state sends no actions, with
            // isNew false.
            bool isNew = this.State == ModelItemState.New;
            WSAction[] wsActions = null;

            if (isNew)
            {
                wsActions = new WSAction[] { new WSAction() };
                wsActions[0].wsAction = WSActionEnum.CREATE;
                wsActions[0].wsActionSpecified = true;
            }

            WSPropertySet wsPropertySet = CreateSourceObject(wsActions);
            wsPropertySet.isNew = isNew;

            // The identifier is the rendition number as text, the key the service side matches on.
            wsPropertySet.identifier = RenditionNumber.ToString();

            return wsPropertySet;
        }
        #endregion WSAbstractModelItem Members

        #region Private Usage & Methods
        private static readonly string[] identityPropertyTypeIdentifiers = new string[] { "ixos.dms:RendNo" };

        /// <summary>
        /// Null means no pending component changes; it is set to null by
        /// ClearModifiedSourceObjectCollections and created lazily by the property below.
        /// </summary>
        protected IDictionary<string, WSComponent> wsComponentsModifiedMap;
        private IDictionary<string, WSComponent> WSComponentsModifiedMap
        {
            get
            {
                if (wsComponentsModifiedMap == null)
                {
                    wsComponentsModifiedMap = new Dictionary<string, WSComponent>();
                }
                return wsComponentsModifiedMap;
            }
        }

        /// <summary>
        /// Returns the first non-null entry whose identifier matches, or null. With
        /// setToNullIfFound the array slot is cleared, so that entry counts as consumed and cannot
        /// match again.
        /// </summary>
        private WSComponent GetWSComponent(WSComponent[] wsComponents, string identifier, bool setToNullIfFound)
        {
            WSComponent wsComponentFound = null;

            if (wsComponents != null)
            {
                for (int i = 0; i < wsComponents.Length; i++)
                {
                    WSComponent wsComponent = wsComponents[i];
                    if (wsComponent != null &&
                        wsComponent.identifier == identifier)
                    {
                        wsComponentFound = wsComponent;
                        if (setToNullIfFound)
                        {
                            // Mark WSComponent as still present
                            wsComponents[i] = null;
                            break;
                        }
                        break;
                    }
                }
            }

            return wsComponentFound;
        }

        private void FillWSComponentsCreatedModifiedMap(
            IModelItemCollection components, IDictionary<string, WSComponent> wsComponentsModifiedMap)
        {
            // The map is rebuilt from scratch on every call, so changes no longer present in
            // Components disappear from it.
            wsComponentsModifiedMap.Clear();

            WSComponent[] wsComponents = null;
            // Falls back to the original source object, so components are compared against what
            // was loaded.
            WSRendition wsRendition = SourceObjectOrOriginalSourceObject as WSRendition;
            if (wsRendition != null)
            {
                wsComponents = wsRendition.wsComponents;
            }

            WSComponent[] wsComponentsSourceCopy = null;
            if (wsComponents != null)
            {
                // A copy is used because GetWSComponent nulls matched slots, and the source array
                // must keep its components.
                wsComponentsSourceCopy = new WSComponent[wsComponents.Length];
                wsComponents.CopyTo(wsComponentsSourceCopy, 0);
            }

            foreach (EntityComponent entityComponent in components)
            {
                string entityComponentIdentifier = entityComponent.ComponentNumber.ToString();
                // Each component consumes its matching source entry; the returned entry itself is
                // not used further.
                WSComponent wsComponent = GetWSComponent(wsComponentsSourceCopy, entityComponentIdentifier, true);
                if (entityComponent.State == ModelItemState.New ||
                    entityComponent.State == ModelItemState.Modified)
                {
                    // New or Modified components are stored under their number as text, with the
                    // WSComponent that ProcessBeforeSave returns.
                    wsComponentsModifiedMap[entityComponentIdentifier] = entityComponent.ProcessBeforeSave(false) as WSComponent;
                }
            }

            // Entries still non-null in the copy had no matching component and become delete
            // requests. For example, source components 1, 2 and 3 against model components 1
            // (Modified), 3 and 4 (New) give map entries "1" updated, "4" created and "2" deleted.
            if (wsComponents != null)
            {
                // Handle deleted components
                foreach (WSComponent wsComponent in wsComponentsSourceCopy)
                {
                    if (wsComponent != null)
                    {
                        // The delete request is built by the model item stored on the WSComponent,
                        // not by this rendition.
                        WSAbstractModelItem wsAbstractModelItem = wsComponent.modelItem as WSAbstractModelItem;
                        wsComponentsModifiedMap[wsComponent.identifier] = wsAbstractModelItem.CreateSourceObjectForDelete(wsComponent) as WSComponent;
                    }
                }
            }
        }
        #endregion Private Usage & Methods

    }
}

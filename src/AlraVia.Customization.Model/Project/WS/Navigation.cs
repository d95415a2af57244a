namespace AlraVia.Customization.Model.Project.WS
{
    using System.Collections;

    using AlraVia.Customization.Model;
    using AlraVia.Customization.Model.WS;
    using AlraVia.Cafe.Layout.Param.Model;
    using AlraVia.Cafe.Model;
    using AlraVia.Cafe.Util;

    /// <summary>
    /// Model class for navigational profile.
    /// </summary>
    public class Navigation : AdcLibAbstractModelItem, INavigation
    {
        #region Fields

        /// <summary>
        /// Attributes names.
        /// </summary>
        private const string AttrNameEntityContainerTypeTabs = "EntityContainerTypeTabs";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Navigation class.
        /// </summary>
        public Navigation()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Navigation class.
        /// </summary>
        /// <param name="custProfile">Customer UI profile internal interface.</param>
        /// <param name="identifier">Navigation identifier.</param>
        /// <param name="profile">UI profile</param>
        public Navigation(IUIProfileInternal custProfile, string identifier, UIProfile profile) : base(custProfile)
        {
            // An item built on a profile's internal object starts as Changed so its settings are
            // saved.
            this.parentItem = profile;
            this.SetAttributeValue("Identifier", identifier);
            this.State = ModelItemState.Changed;
        }

        /// <summary>
        /// Initializes a new instance of the Navigation class.
        /// </summary>
        /// <param name="identifier">Navigation identifier.</param>
        /// <param name="profile">UI profile</param>
        public Navigation(string identifier, IUIProfile profile)
        {
            this.parentItem = profile;
            this.SetAttributeValue("Identifier", identifier);
        }

        #endregion

        #region Properties

        /// <summary>
        ///  Gets value as profile
        /// </summary>
        private UIProfile Profile
        {
            get
            {
                return this.ParentItem as UIProfile;
            }
        }

        /// <summary>
        /// Gets value as profile internal
        /// </summary>
        private IUIProfileInternal UIProfileInternal
        {
            get
            {
                return this.DmsObject as IUIProfileInternal;
            }
        }

        #endregion

        #region Operations

        #region Implement DmsUIProfileModelItem

        /// <summary>
        /// Initializes the attributes.
        /// </summary>
        /// <param name="attributeCollection">The attribute collection that should be filled.</param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attr = base.AddAttribute(attributeCollection, "Identifier");
            attr.InitialValue = null;
            attr.IsPersistent = true;
            attr.IsMandatory = true;
            attr.Accessibility = Accessibility.ReadWrite;

            base.AddGenericModelItemCollectionAttribute(
                attributeCollection,
                AttrNameEntityContainerTypeTabs,
                typeof(ITab),
                PersistenceMode.None,
                ModelItemCollectionKeyMode.UseIdentifier,
                true,
                false,
                true,
                false,
                Accessibility.ReadWrite,
                true,
                true,
                true);
        }

        /// <summary>
        /// Connect DMS dependent sub item.
        /// </summary>
        /// <param name="item">Model item to connect</param>
        public override void ConnectDmsSubItem(IModelItem item)
        {
            if (item is EntityContainerTypeTab)
            {
                string id = item.Identifier;
                // Only a connected tab of the profile adds its identifier to the navigation
                // setting; unknown or disconnected tabs are skipped.
                EntityContainerTypeTab tab = this.Profile.Tabs.GetItemByIdentifier(id, typeof(EntityContainerTypeTab)) as EntityContainerTypeTab;

                if (tab != null && tab.Connected)
                {
                    this.UIProfileInternal.AddProfileSettingValue(string.Empty, APPSetting.NavigationTab, id);
                }
            }
        }

        /// <summary>
        /// Disconnect DMS dependent sub item.
        /// </summary>
        /// <param name="item">Model item to disconnect</param>
        public override void DisconnectDmsSubItem(IModelItem item)
        {
            if (item is EntityContainerTypeTab)
            {
                // Check if the tab to delete is an Invalid tab item.
                string id = item.Identifier;
                EntityContainerTypeTab tab = this.Profile.Tabs.GetItemByIdentifier(id, typeof(EntityContainerTypeTab)) as EntityContainerTypeTab;
                
                // Invalid tabs are never connected but still hold an identifier in the setting, so
                // error items are removed as well.
                if ((tab != null 
                    && tab.Connected)
                    || item is IErrorItem)
                {
                    this.UIProfileInternal.RemoveProfileSettingValue(string.Empty, APPSetting.NavigationTab, id);
                }
            }
        }

        /// <summary>
        /// Called to read an attribute value from the sorce entity.
        /// </summary>
        /// <param name="modelItemAttribute">The specific attribute object.</param>
        /// <param name="modelItemCollection">Defined as additional storage place for attribute info building. What really comes back should be returned.</param>
        /// <param name="readAttributeValueMode">Defines the read attribute values mode (FromSource, FromCache, or Invalidate).</param>
        /// <returns>the read value.</returns>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object readValue = null;

            switch (modelItemAttribute.SourceName)
            {
                case AttrNameEntityContainerTypeTabs:
                    // The setting holds tab identifiers in display order; each becomes a tab of
                    // the profile or, if none matches, an invalid tab so the dangling reference
                    // stays visible.
                    IList tabsIdentifiers = this.UIProfileInternal.GetProfileSetting(string.Empty, APPSetting.NavigationTab) as IList;
                    if (tabsIdentifiers != null)
                    {
                        // Get tabs
                        foreach (string tabIdentifier in tabsIdentifiers)
                        {
                            ITab modelItem = this.Profile.Tabs.GetItemByIdentifier(tabIdentifier, typeof(EntityContainerTypeTab)) as ITab;
                            if (modelItem == null)
                            {
                                modelItem = new EntityContainerTypeInvalidTab(this.UIProfileInternal, this.Profile, tabIdentifier);
                            }

                            modelItemCollection.Add(modelItem);
                        }
                    }

                    // Change notification fires only when tabs were found; an empty setting
                    // returns the collection unchanged.
                    if (modelItemCollection.Count > 0)
                    {
                        modelItemCollection.OnChanged();
                    }
                    
                    readValue = modelItemCollection;
                    break;

                default:
                    readValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return readValue;
        }

        /// <summary>
        /// Updates the order of the dms collection.
        /// </summary>
        /// <param name="col">The col.</param>
        public override void OrderDmsCollection(IModelItemCollection col)
        {
            IModelItemCollectionInternal internalCollection = col as IModelItemCollectionInternal;

            // We need to update navigation tabs.
            if (internalCollection.SourceName == AttrNameEntityContainerTypeTabs)
            {
                // The whole setting is replaced by the collection's identifiers in its current
                // order; every item must be an EntityContainerTypeTab or the cast throws.
                ArrayList navigationTabs = new ArrayList();
                foreach (EntityContainerTypeTab tab in col)
                {
                    navigationTabs.Add(tab.Identifier);
                }

                this.UIProfileInternal.SetProfileSetting(string.Empty, APPSetting.NavigationTab, navigationTabs);
            }
        }

        /// <summary>
        /// Gets the entity container type tabs shown in the navigation profile tree.
        /// </summary>
        /// <value>The navigation tabs.</value>
        public IModelItemCollection<ITab> EntityContainerTypeTabs
        {
            get
            {
                return this.GetAttributeValue(AttrNameEntityContainerTypeTabs) as IModelItemCollection<ITab>;
            }
        }

        #endregion

        #endregion
    }
}

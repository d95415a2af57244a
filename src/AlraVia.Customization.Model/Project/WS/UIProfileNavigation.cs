using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.Project;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Web service class for profile navigation object.
    /// </summary>
    public class UIProfileNavigation : NonEntityProjectPart, INavigation
    {
        #region Public constructors

        /// <summary>
        /// Default constructor.
        /// Initializes the UIProfileNavigation object and its members.
        /// </summary>
        public UIProfileNavigation()
        {
            Init();
        }

        /// <summary>
        /// Constructs a new UIProfileNavigation instance and sets its state to the given state.
        /// Initializes the UIProfileNavigation object and its members.
        /// </summary>
        /// <param name="state">
        /// State of the new model item (NewModelItem or ExistingModelItem).
        /// </param>
        public UIProfileNavigation(IUIProfile uiProfile, ModelItemState state) : base("Navigation", state)
        {
            Init();
            // Set model item hierarchy
            ParentItem = uiProfile;
        }

        #endregion Public constructors

        #region Private methods

        /// <summary>
        /// Initialize the serializers and deserializers.
        /// </summary>
        private void Init()
        {
            // The serializer is registered once per item type and shared by every instance, so
            // only the first construction installs it and later ones keep it.
            if (ItemType.Serializer == null)
            {
                ItemType.Serializer = new Serialize.UIProfileNavigationSerializer();
            }
        }

        #endregion Private methods

        #region Protected methods

        /// <summary>
        /// Add the attributes of UIProfileNavigation attribute collection.
        /// </summary>
        /// <param name="attributeCollection">The attribute collection.</param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // Identifier is read-only and never persisted, so it is not written back when the
            // navigation is saved.
            AddAttribute(attributeCollection, "Identifier", typeof(string), false,
                    PersistenceMode.NeverPersistent, null, false, Accessibility.ReadOnly,
                    true);
            // This can point either to a UIProfile Task, a UIProfile Group, or a UIProfile Field
            AddDynamicReferenceAttribute(attributeCollection, "UIProfile", typeof(IUIProfile), false);

            // the Tabs will be in the order these model item collection attributes are added to the attribute collection
            // it is critical that this be done in the order in which the tabs are displayed in Content Server
            // (3) Types
            AddGenericModelItemCollectionAttribute(attributeCollection, "EntityContainerTypeTabs", typeof(ITab),
                PersistenceMode.Persistent, ModelItemCollectionKeyMode.Identifier, false, false, true,
                false, Accessibility.ReadWrite, true, true, true);
        }

        /// <summary>
        /// Resolves a dynamic reference when the attribute is read; names other than UIProfile fall
        /// through to the base resolution.
        /// </summary>
        protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            IModelItem modelItem = null;

            switch (modelItemAttribute.Name)
            {
                case "UIProfile":
                    // check whether the value is stored in the attribute
                    modelItem = modelItemAttribute.ValueInternal as IModelItem;
                    // An explicitly stored value wins; with none stored, the owning profile is
                    // found by walking up the parent chain, so a detached navigation item yields
                    // null here.
                    if (modelItem == null)
                    {
                        // get the UIProfile from its ancestry
                        modelItem = AbstractModelItem.GetParentItemOfType(this, typeof(IUIProfile));
                    }
                    break;
                default:
                    modelItem = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);
                    break;
            }
            return modelItem;
        }
        #endregion Protected methods

        #region Public properties

        /// <summary>
        /// Get the tabs defined for the type for this UIProfile.
        /// </summary>
        public IModelItemCollection<ITab> EntityContainerTypeTabs { get { return GetAttributeValue("EntityContainerTypeTabs") as IModelItemCollection<ITab>; } }

        #endregion Public properties

        #region Private properties
        /// <summary>
        /// Reads through the dynamic reference above, so it reflects the current parent chain
        /// unless a value has been stored explicitly.
        /// </summary>
        private IUIProfile UIProfile { get { return GetAttributeValue("UIProfile") as IUIProfile; } }

        #endregion Private properties
    }
}

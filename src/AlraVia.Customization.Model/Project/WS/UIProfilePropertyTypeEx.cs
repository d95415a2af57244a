using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Web service class for UIProfilePropertyType object.
    /// </summary>
    public class UIProfilePropertyTypeEx : NonEntityProjectPart, IUIProfilePropertyType
    {
        #region Public constructors

        /// <summary>
        /// Default constructor.
        /// Initializes the UIProfilePropertyType object and its members.
        /// </summary>
        public UIProfilePropertyTypeEx()
        {
            Init();
        }
        /// <summary>
        /// Constructs a new UIProfilePropertyType instance and sets its state to the given state.
        /// Initializes the UIProfilePropertyType object and its members.
        /// </summary>
        /// <param name="state">
        /// State of the new model item (NewModelItem or ExistingModelItem).
        /// </param>
        public UIProfilePropertyTypeEx(string propertyTypeIdentifier, ModelItemState state, IPropertyType propertyType = null)
            : base(propertyTypeIdentifier, state)
        {
            // set a model lock so that nothing is saved wrongly
            StateLocked = true;
            Init();
            PropertyType = propertyType;
            StateLocked = false;
        }
        #endregion Public constructors

        #region Private methods

        /// <summary>
        /// Initialize the serializers and deserializers.
        /// </summary>
        private void Init()
        {
            // The serializer is shared by all instances of the item type, so it is installed only
            // on first construction.
            if (ItemType.Serializer == null)
            {
                ItemType.Serializer = new Serialize.UIProfilePropertyTypeSerializer();
            }
        }

        #endregion Private methods

        #region Protected methods

        /// <summary>
        /// Add the attributes of UIProfilePropertyType attribute collection.
        /// </summary>
        /// <param name="attributeCollection">The attribute collection.</param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AddAttribute(attributeCollection, "Identifier", typeof(string), false,
                  PersistenceMode.NeverPersistent, null, false, Accessibility.ReadOnly,
                  true);

            // These references are resolved on read by OnGetDynamicReferenceAttributeValue instead
            // of being stored.
            AddDynamicReferenceAttribute(attributeCollection, "InputValidator", typeof(IInputValidator), false);
            AddDynamicReferenceAttribute(attributeCollection, "UIProfile", typeof(IUIProfile), false);
            AddDynamicReferenceAttribute(attributeCollection, "PropertyType", typeof(IPropertyType), false);
            // DefaultProfileProperty is declared with IPropertyType, yet the resolver returns a
            // profile property item and the property casts it to IUIProfilePropertyType.
            AddDynamicReferenceAttribute(attributeCollection, "DefaultProfileProperty", typeof(IPropertyType), false);

            #region Formats
            // Format
            AddAttribute(attributeCollection, "DateFormat", typeof(string), false, PersistenceMode.Persistent, null,
                false, Accessibility.ReadWrite);

            AddAttribute(attributeCollection, "TimeFormat", typeof(string), false, PersistenceMode.Persistent, null,
                false, Accessibility.ReadWrite);

            AddAttribute(attributeCollection, "DateTimeFormat", typeof(string), false, PersistenceMode.Persistent, null,
                false, Accessibility.ReadWrite);

            AddAttribute(attributeCollection, "ShowGroupingSeparatorDecimal", typeof(TriState), false, PersistenceMode.Persistent, null,
                false, Accessibility.ReadWrite);

            AddAttribute(attributeCollection, "FillToPrecisionDecimal", typeof(TriState), false, PersistenceMode.Persistent, null,
                false, Accessibility.ReadWrite);

            AddAttribute(attributeCollection, "ShowGroupingSeparatorInteger", typeof(TriState), false, PersistenceMode.Persistent, null,
                false, Accessibility.ReadWrite);

            AddAttribute(attributeCollection, "FillToPrecisionInteger", typeof(TriState), false, PersistenceMode.Persistent, null,
                false, Accessibility.ReadWrite);
            #endregion
            #region Display Advanced
            AddAttribute(attributeCollection, "PrimitiveTypeIdentifierToDisplay", typeof(string), false, PersistenceMode.Persistent, null,
                false, Accessibility.ReadWrite);
            #endregion
            // The validator is persisted by its identifier string; the InputValidator reference is
            // looked up from it in the project on each read.
            AddAttribute(attributeCollection, "InputValidatorIdentifier", null, false, PersistenceMode.Persistent, null,
                false, Accessibility.ReadWrite);

        }

        protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            IModelItem modelItem = null;

            switch (modelItemAttribute.Name)
            {
                case "PropertyType":
                    // check whether the value is stored in the attribute
                    modelItem = modelItemAttribute.ValueInternal as IModelItem;
                    if (modelItem == null)
                    {
                        // get the property type from the project
                        IProject proj = AbstractModelItem.GetParentItemOfType(this, typeof(IProject)) as IProject;
                        if (proj != null)
                        {
                            // With no stored value, the property type is looked up in the project
                            // by this item's identifier, which is the property type identifier
                            // given to the constructor.
                            modelItem = proj.GetTypeByIdentifier(this.Identifier);
                        }
                    }
                    break;
                case "DefaultProfileProperty":
                    // check whether the value is stored in the attribute
                    modelItem = modelItemAttribute.ValueInternal as IModelItem;
                    if (modelItem == null)
                    {
                        // Throws if no parent profile is found, since UIProfile is then null.
                        if (this.UIProfile.IsDefaultProfile)
                        {
                            modelItem = this;
                        }
                        else
                        {
                            // Check to see if this property-identifier has a default property type
                            foreach (IUIProfilePropertyType profilePropertyType in this.UIProfile.DefaultUIProfile.UIProfilePropertyTypes)
                            {
                                if (profilePropertyType.Identifier == this.Identifier)
                                {
                                    modelItem = profilePropertyType;
                                    break;
                                }
                            }
                        }
                    }
                    break;
                case "UIProfile":
                    // check whether the value is stored in the attribute
                    modelItem = modelItemAttribute.ValueInternal as IModelItem;
                    if (modelItem == null)
                    {
                        // get the UIProfile from its ancestry
                        modelItem = AbstractModelItem.GetParentItemOfType(this, typeof(IUIProfile));
                    }
                    break;
                case "InputValidator":
                    // check whether the value is stored in the attribute
                    modelItem = modelItemAttribute.ValueInternal as IModelItem;
                    if (modelItem == null)
                    {
                        // get the input validator from the project
                        IProject proj = AbstractModelItem.GetParentItemOfType(this, typeof(IProject)) as IProject;
                        if (proj != null)
                        {
                            // An identifier unknown to the project yields null, not a placeholder
                            // item as in UIProfilePropertyType.
                            IInputValidator inputValidator = (proj.InputValidators.GetItemByIdentifier(InputValidatorIdentifier)) as IInputValidator;
                            modelItem = inputValidator;
                        }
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
        /// Get or set the primitive type for this UIProfilePropertyType. Reading and writing the attribute from the datasource.
        /// </summary>
        public IPropertyType PropertyType
        {
            get { return GetAttributeValue("PropertyType") as IPropertyType; }
            set { SetAttributeValue("PropertyType", value); }
        }

        /// <summary>
        /// Caption to display for this UIProfilePropertyType
        /// </summary>
        public string EntityTypeDisplayIdentifier
        {
            get
            {
                string EntityTypeIdentifier = "";
                string PropertyTypeIdentifier = this.Identifier;

                // how many EntityTypes does the PropertyType appear in
                int etCount = 0;
                // Throws if Project is null; a single match gives that type's display name,
                // several give the formatted count, none gives an empty string.
                foreach (IProjectEntityType p in this.Project.ProjectEntityTypes)
                {
                    // is the property in the EntityType?
                    IEntityType entType = p.ReferencedEntityType;
                    if ((entType.PrimitiveDescriptors.GetItemByIdentifier(PropertyTypeIdentifier) != null)
                        || (entType.RelationDescriptors.GetItemByIdentifier(PropertyTypeIdentifier) != null))
                    {
                        ++etCount;
                        EntityTypeIdentifier = entType.DisplayIdentifier;
                    }
                }
                if (1 < etCount)
                {
                    // multiple record types
                    EntityTypeIdentifier = DorraTecWS.FormatString("EntityContainerField.MultipleRecordTypes", etCount);
                }

                return EntityTypeIdentifier;
            }
        }

        public string DateFormat
        {
            get { return GetAttributeValue("DateFormat") as string; }
            set { SetAttributeValue("DateFormat", value); }
        }

        public string TimeFormat
        {
            get { return GetAttributeValue("TimeFormat") as string; }
            set { SetAttributeValue("TimeFormat", value); }
        }

        public string DateTimeFormat
        {
            get { return GetAttributeValue("DateTimeFormat") as string; }
            set { SetAttributeValue("DateTimeFormat", value); }
        }

        public TriState ShowGroupingSeparatorDecimal
        {
            // The unboxing cast throws if the attribute holds null, so these settings need a
            // stored TriState value.
            get { return (TriState)GetAttributeValue("ShowGroupingSeparatorDecimal"); }
            set { SetAttributeValue("ShowGroupingSeparatorDecimal", value); }
        }

        public TriState FillToPrecisionDecimal
        {
            get { return (TriState)GetAttributeValue("FillToPrecisionDecimal"); }
            set { SetAttributeValue("FillToPrecisionDecimal", value); }
        }

        public TriState ShowGroupingSeparatorInteger
        {
            get { return (TriState)GetAttributeValue("ShowGroupingSeparatorInteger"); }
            set { SetAttributeValue("ShowGroupingSeparatorInteger", value); }
        }

        public TriState FillToPrecisionInteger
        {
            get { return (TriState)GetAttributeValue("FillToPrecisionInteger"); }
            set { SetAttributeValue("FillToPrecisionInteger", value); }
        }

        #region Display Advanced
        public string PrimitiveTypeIdentifierToDisplay
        {
            get { return (string)GetAttributeValue("PrimitiveTypeIdentifierToDisplay"); }
            set { SetAttributeValue("PrimitiveTypeIdentifierToDisplay", value); }
        }
        #endregion Display Advanced

        /// <summary>
        /// Get input validator assigned for this UIProfilePropertyType. Reading and writing the attribute from the datasource.
        /// </summary>
        public IInputValidator InputValidator
        {
            get { return GetAttributeValue("InputValidator") as IInputValidator; }
            set { SetAttributeValue("InputValidator", value); }
        }

        public IUIProfilePropertyType DefaultProfileProperty
        {
            get { return GetAttributeValue("DefaultProfileProperty") as IUIProfilePropertyType; }
        }
        #endregion Public properties

        #region Private / Public.Properties

        /// <summary>
        /// Gets the UIProfile object this UIProfilePropertyType object belongs to.
        ///
        /// UIProfile <--> UIProfilePropertyType 
        /// </summary>
        private IUIProfile UIProfile { get { return GetAttributeValue("UIProfile") as IUIProfile; } }

        /// <summary>
        /// Get the input validator name the model presents it, 
        /// the name here is correct, but the 'expression' isnt
        /// </summary>
        public string InputValidatorIdentifier { get { return GetAttributeValue("InputValidatorIdentifier") as string; } set { SetAttributeValue("InputValidatorIdentifier", value); } }
        #endregion Private / Public.Properties
    }
}

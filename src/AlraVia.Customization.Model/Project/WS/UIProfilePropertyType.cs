using System;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Lib;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Web service class for UIProfilePropertyType object.
    /// </summary>
    public class UIProfilePropertyType : AdcLibAbstractModelItem, IUIProfilePropertyType
    {
        private ModelItemChangedHandler inputValidatorChangedHandler;

        #region Public.Constructors

        /// <summary>
        /// Default constructor.
        /// Initializes the UIProfilePropertyType object and its members.
        /// </summary>
        public UIProfilePropertyType()
        {
            Init();
        }

        /// <summary>
        /// Constructs a new UIProfilePropertyType instance with the given 
        /// Profile and PropertyType
        /// </summary>
        /// <param name="custProfile">
        /// UIProfileInternal that contains this new PropertyType.
        /// </param>
        /// <param name="propertyType">
        /// IPropertyType object that this new UIProfilePropertyType refers to.
        /// </param>
        public UIProfilePropertyType(IUIProfileInternal custProfile, IPropertyType propertyType) 
            : base(custProfile)
        {
            Init();

            // prepare the model item object.
            bool saveModelItemState = StateLocked;
            // Locking the state keeps the initial PropertyType assignment from marking a freshly
            // built item as changed; the previous lock state is restored afterwards rather than
            // forced off, so a caller's lock survives.
            StateLocked = true;

            // set required attributes
            this.PropertyType = propertyType;
            // Hooks change notifications on the referenced item only after PropertyType is set,
            // since the registration relies on the referenced model item.
            RegisterReferencedModelItemChangedEvent();

            // restore modelitem state
            StateLocked = saveModelItemState;
        }

        #endregion Public constructors

        #region Private.Methods

        /// <summary>
        /// Initialize the event handlers.
        /// </summary>
        private void Init()
        {
            // A single handler instance is kept so the same delegate can be detached later; a new
            // delegate would not match on removal and the old subscription would remain.
            inputValidatorChangedHandler = new ModelItemChangedHandler(InputValidator_Changed);
        }

        #endregion Private.Methods

        #region Protected.Methods

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute modelItemAttribute;

            // Get type
            modelItemAttribute = AddModelItemAttribute(attributeCollection, "PropertyType", typeof(IPropertyType), true);
            // PropertyType is hidden and not persisted: it only links to the data-dictionary type
            // and is never written back as a profile setting.
            modelItemAttribute.InitialValue = null;
            modelItemAttribute.IsPersistent = false;
            modelItemAttribute.Accessibility = Accessibility.Hidden;

            // Input validator
            modelItemAttribute = AddModelItemAttribute(attributeCollection, "InputValidator", typeof(IInputValidator), true);
            modelItemAttribute.InitialValue = null;
            // InputValidator is the one persisted attribute of this class; its write path is the
            // InputValidator case in OnWriteAttributeValueToSource.
            modelItemAttribute.IsPersistent = true;
            modelItemAttribute.Accessibility = Accessibility.ReadWrite;
        }

        #endregion Protected.Methods

        #region Public.Properties

        /// <summary>
        /// Get or set the primitive type for this UIProfilePropertyType. Reading and writing the attribute from the datasource.
        /// </summary>
        public virtual IPropertyType PropertyType
        {
            get { return GetAttributeValue("PropertyType") as IPropertyType; }
            set { SetAttributeValue("PropertyType", value); }
        }

        /// <summary>
        /// Dont use this, but the interface still requires it.
        /// </summary>
        public string DateFormat
        {
            get
            {
                // The format and display settings of the interface are not backed by this class;
                // any access throws, so callers must use a type that stores them.
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Dont use this, but the interface still requires it.
        /// </summary>
        public string TimeFormat
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Dont use this, but the interface still requires it.
        /// </summary>
        public string DateTimeFormat
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Dont use this, but the interface still requires it.
        /// </summary>
        public TriState ShowGroupingSeparatorDecimal
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Dont use this, but the interface still requires it.
        /// </summary>
        public TriState FillToPrecisionDecimal
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Dont use this, but the interface still requires it.
        /// </summary>
        public TriState ShowGroupingSeparatorInteger
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Dont use this, but the interface still requires it.
        /// </summary>
        public TriState FillToPrecisionInteger
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Dont use this, but the interface still requires it.
        /// </summary>
        public string PrimitiveTypeIdentifierToDisplay
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Get input validator assigned for this UIProfilePropertyType. Reading and writing the attribute from the datasource.
        /// </summary>
        public virtual IInputValidator InputValidator
        {
            get { return GetAttributeValue("InputValidator") as IInputValidator; }
            set { SetAttributeValue("InputValidator", value); }
        }

        public override string DisplayIdentifier
        {
            get
            {
                IPropertyType ptype = this.PropertyType;
                if (ptype != null)
                    return ptype.DisplayIdentifier;
                else
                    return Identifier;
            }
        }

        public string EntityTypeDisplayIdentifier
        {
            get
            {
                // Yields an empty string when no entity type uses the property, the single type's
                // display name for one match, and a formatted count for more, e.g. 3 matches give
                // the multiple-record-types text with 3.
                string EntityTypeIdentifier = "";
                string PropertyTypeIdentifier = this.Identifier;

                // how many EntityTypes does the PropertyType appear in
                int etCount = 0;
                // Throws if Project is null, which happens whenever the item is not placed under a
                // profile that sits in a project.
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

        #endregion Public.Properties

        #region Private / Public.Properties

		/// <summary>
		/// Get a strongly typed UIProfileInternal interface that give access to more methods
		/// that are specific to WS version of model
		/// </summary>
        public IUIProfileInternal UIProfileInternal { get { return DmsObject as IUIProfileInternal; } }

        /// <summary>
        /// Gets the UIProfile object this UIProfilePropertyType object belongs to.
        ///
        /// UIProfile <--> UIProfilePropertyType 
        /// </summary>
        public virtual IUIProfile UIProfile
        {
            get
            {
                // The profile is the grandparent: the direct parent is the collection holding this
                // item.
                return ParentItem != null ? ParentItem.ParentItem as IUIProfile : null;
            }
        }


        #endregion Private / Public.Properties


        /// <summary>
        /// Get the Project object that this UIProfilePropertyType belongs to.
        /// </summary>

		public override IProject Project
        {
            get
            {
                // Walks two more levels up from the profile, so the project is null unless the
                // full profile, collection and project chain is in place.
                return UIProfile != null && UIProfile.ParentItem != null ? UIProfile.ParentItem.ParentItem as IProject : null;
            }
        }

        private Project DmsProject { get { return Project as Project; } }

        #region Protected.Methods

        /// <summary>
        /// Connect this item to the data source.
        /// In applicable class this method has to create a new object in the data source
        /// and store the source object within.
        /// As you need the corresponding api for that the method cannot be moved into base class.
        /// </summary>
        /// <param name="parentModelItem">
        /// Parent of the model item.
        /// </param>
        public override void Connect(IModelItem parentModelItem)
        {
            if (!Connected)
            {
                // No separate source object exists for this item; it shares its parent's, so
                // connecting requires the parent to be an AbstractModelItem.
                SourceObject = (parentModelItem as AbstractModelItem).SourceObject;
            }
        }

        /// <summary>
        /// Remove a connection with the data source.
        /// In applicable class this method has to remove the object in the data source
        /// and reset the source object. As you need the corresponding api for that the method
        /// cannot be moved into base class.
        /// </summary>
        /// <param name="parentModelItem">
        /// Parent of the model item.
        /// </param>
        public override void Disconnect(IModelItem parentModelItem)
        {
            if (Connected)
            {
                SourceObject = null;
            }
        }

        /// <summary>
        /// Writing an attribute to the datasource.
        /// </summary>
        /// <param name="name">name of attribute</param>
        /// <param name="value">value of attribute</param>
        protected override void SetAttributeValue(string name, object value)
        {
            switch (name)
            {
                // Identifier is derived from PropertyType in GetAttributeValue, so writes are
                // dropped rather than stored.
                case "Identifier":
                    // This never changes; ignore this invocation
                    return;
                case "InputValidator":
                    // The old validator's handler must be removed before the value changes,
                    // otherwise the old validator would keep triggering writes for this item.
                    if (this.InputValidator != null)
                    {
                        // remove the changed handler from the referenced model item
                        this.InputValidator.Changed -= inputValidatorChangedHandler;
                    }

                    // write the value to the source
                    base.SetAttributeValue(name, value);

                    // Reads the value back after the base write, so the handler goes on whatever
                    // the attribute now holds, not on the raw argument.
                    if (this.InputValidator != null)
                    {
                        // add the changed handler to the new  model item
                        this.InputValidator.Changed += inputValidatorChangedHandler;
                    }
                    break;
                default:
                    // New value that will also be written to the source data
                    base.SetAttributeValue(name, value);
                    break;
            }
        }

        protected override object GetAttributeValue(string name)
        {
            switch (name)
            {
                case "Identifier":
                    // This never changes and does not need to be read from the 
                    // DMS data source. This avoids problems with UIProfiles that
                    // are not bound to a DMS domain (e.g., DefaultUIProfile)
                    // when a call is made on the UIProfilePropertyType
                    return this.PropertyType.Identifier;
                default:
                    return base.GetAttributeValue(name);
            }
        }

        /// <summary>
        /// Reads an attribute from the datasource.
        /// </summary>
        /// <param name="modelItemAttribute">The model item attribute.</param>
        /// <param name="modelItemCollection">The model item collection.</param>
        /// <param name="readAttributeValueMode">The read attribute value mode.</param>
        /// <returns>value of attribute</returns>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object value = null;

            switch (modelItemAttribute.SourceName)
            {
                case "InputValidator":
                    // Only for InputValidator, there does not exist a direct model function to read the attribute.
                    value = this.UIProfileInternal.GetProfileSetting(this.Identifier, PropertyTypeSetting.InputValidatorIdentifier);
                    // The UNDEFINED marker means no validator is assigned and is turned into null.
                    if (Constants.Profile.Value.UNDEFINED.Equals(value))
                    {
                        value = null;
                    }
                    else if (this.Project!= null)
                    {
                        // Retrieve the referenced IInputValidator from the Project's Known InputValidators
                        IInputValidator inputValidator = (this.Project.InputValidators.GetItemByIdentifier(value as string)) as IInputValidator;

                        if (inputValidator != null)
                        {
                            // add the changed handler
                            inputValidator.Changed += inputValidatorChangedHandler;
                        }
                        else
                        {
                            // Or a phantom in case it wasn't found..
                            inputValidator = new InputValidatorInvalid((string)value, this.UIProfile);
                        }

                        value = inputValidator;
                    }
                    break;
                default:
                    value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return value;
        }

        /// <summary>
        /// Write attribute to the datasource.
        /// </summary>
        /// <param name="modelItemAttribute">
        /// Attribute to write.
        /// </param>
        /// <param name="value">
        /// Value that will be written to the source attribute.
        /// </param>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            switch (modelItemAttribute.SourceName)
            {
                case "InputValidator":
                    // Assigning a validator always switches project-wide validation on; clearing
                    // one switches it off only when no other profile property still holds a
                    // validator.
                    if (value != null)
                    {
                        UIProfileInternal.SetProfileSetting(this.Identifier, PropertyTypeSetting.InputValidatorIdentifier, ((IModelItem)value).Identifier);

                        // enable the input validation 
                        DmsProject.ProjectInternal.InputValidationEnabled = true;
                    }
                    else
                    {
                        UIProfileInternal.SetProfileSetting(this.Identifier, PropertyTypeSetting.InputValidatorIdentifier, Constants.Profile.Value.UNDEFINED);
                        // disable the input validation unless it is actively used in another UIProfilePropertyType
                        if (!InputValidatorsAssignedForProject(Project))
                        {
                            DmsProject.ProjectInternal.InputValidationEnabled = false;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        public override string TypeText
        {
            get
            {
                return DorraTec.GetString("DisplayType.UIProfilePropertyType");
            }
        }


        public override IModelItem ReferencedModelItem
        {
            get
            {
                return this.PropertyType;
            }
        }


        public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
        {
            var referencingItems = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.Identifier, true);
            foreach (IProjectEntityType p in this.Project.ProjectEntityTypes)
            {
                IEntityType entType = p.ReferencedEntityType;
                // Only primitive descriptors count here, while EntityTypeDisplayIdentifier also
                // counts relation descriptors, so the two can disagree for relation properties.
                if (entType.PrimitiveDescriptors.GetItemByIdentifier(this.PropertyType.Identifier) != null)
                {
                    referencingItems.Add(entType);
                }
            }
            return referencingItems;
        }


        /// <summary>
        /// Validates the UIProfilePropertyType object.
        /// </summary>
        /// <param name="validateModeDone">
        /// Validation that has already been done.
        /// </param>
        /// <param name="validateModeToDo">
        /// Validation that still has to be done.
        /// </param>
        /// <returns>
        /// Validation error.
        /// </returns>
        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError validateError = null;
            if ((validateModeToDo & ValidateMode.ModelItem) != 0)
            {
                // Normal checks go here
                IInputValidator inputValidator = this.InputValidator;
                // The placeholder created for an unknown validator identifier is the error item
                // caught here; the error is ignorable and is also logged.
                if (inputValidator is IErrorItem)
                {
                    string errorMessage = DorraTecWS.FormatString("UIProfilePropertyType.InputValidatorDoesNotExist", inputValidator.Identifier, Identifier);
                    validateError = new ValidateError(ValidateErrorType.InconsistencyErrorIgnorable,
                                                        "InputValidator", ValidateErrorCode.InputValidatorDoesNotExist,
                                                        errorMessage);
                    CafeLog.WriteMessage(LogType.LogError, errorMessage, false);
                }
            }
            // A validator error takes precedence; base validation runs only when this check found
            // nothing.
            return validateError ?? base.OnValidate(validateModeDone, validateModeToDo);
        }
        #endregion Protected.Methods

        #region Public.Properties
        /// <summary>
        /// Look for a default profile property for the property type of this item.
        /// </summary>
        public IUIProfilePropertyType DefaultProfileProperty
        {
            get
            {
                IUIProfilePropertyType defaultProfilePropertyType = null;
                // A default profile is its own default; otherwise the match is by identifier in
                // the default profile, and null when it has none.
                if (UIProfile.IsDefaultProfile)
                {
                    return this;
                }
                else
                {
                    // Check to see if this property-identifier has a default property type
                    foreach (IUIProfilePropertyType profilePropertyType in UIProfile.DefaultUIProfile.UIProfilePropertyTypes)
                    {
                        if (profilePropertyType.Identifier == this.Identifier)
                        {
                            defaultProfilePropertyType = profilePropertyType;
                            break;
                        }
                    }
                }
                return defaultProfilePropertyType;
            }
        }
        #endregion Public.Properties


        #region Private.Methods
        /// <summary>
        /// Re-sends the validator identifier whenever the referenced validator changes, but only
        /// once connected so unbound items make no server calls.
        /// </summary>
        private void InputValidator_Changed(IModelItem modelItem, ChangeMode changeMode)
        {
            // only propagate value to external world if already connected
            if (Connected)
            {
                // send changed value to server
                OnWriteAttributeValueToSource(Attributes["InputValidator"], InputValidator);
            }
        }

        

        private bool InputValidatorsAssignedForProject(IProject project)
        {
            bool activeValidationsInProject = false;

            // loop over the UIProfiles
            foreach (IUIProfile uiProfile in project.UIProfiles)
            {
                // loop over UIProfilePropertyTypes
                foreach (IUIProfilePropertyType uiPropType in uiProfile.UIProfilePropertyTypes)
                {
                    // This item is skipped because its stored validator still holds the old value
                    // during the write.
                    if (object.ReferenceEquals(uiPropType, this))
                    {
                        // Ignore our own setting; it has not been updated yet in the model!
                        continue;
                    }
                    // Check for prop type input validator
                    if (uiPropType.InputValidator != null)
                    {
                        activeValidationsInProject = true;
                        break;
                    }
                }
            }

            return activeValidationsInProject;
        }

        #endregion Private.Methods
    }
}

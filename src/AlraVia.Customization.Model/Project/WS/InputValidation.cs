namespace AlraVia.Customization.Model.Project.WS
{
    using AlraVia.Customization.Model;
    using AlraVia.Customization.Model.DataDict;
    using AlraVia.Customization.Model.DataDict.WS;
    using AlraVia.Customization.Model.WS;
    using AlraVia.WSService;
    using AlraVia.Cafe.Layout.Param.Model;
    using AlraVia.Cafe.Model;
    using AlraVia.Cafe.Util;

    /// <summary>
    /// Input Validation Model Class.
    /// </summary>
    public class InputValidation : AdcLibAbstractModelItem, IInputValidation
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the InputValidation class.
        /// </summary>
        public InputValidation()
        {
        }

        /// <summary>
        /// Initializes a new instance of the InputValidation class.
        /// </summary>
        /// <param name="inputValidationInternal">Input Validation object.</param>
        public InputValidation(IInputValidationInternal inputValidationInternal)
            : base(inputValidationInternal)
        {
            // A new entity has no server identity yet, so only existing entities record one;
            // Connect later uses it to tell cached from freshly created entities.
            IEntity entity = inputValidationInternal.Entity;
            if (entity.State != ModelItemState.New)
            {
                this.SetAttributeValue("SourceObjectIdentifier", entity.Identifier);
            }
        }

        /// <summary>
        /// Initializes a new instance of the InputValidation class.
        /// </summary>
        /// <param name="identifier">The identifier of the Input Validation object.</param>
        public InputValidation(string identifier)
        {
            // Sets only the attribute; no internal object exists until Connect, so nothing is
            // written to a source yet.
            this.SetAttributeValue("Identifier", identifier);
        }

        #endregion

        #region Implement AbstractModelItem

        /// <summary>
        /// Initializes the attributes.
        /// </summary>
        /// <param name="attributeCollection">Tthe attribute collection that should be filled.</param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attr = base.AddAttribute(attributeCollection, "Identifier");
            attr.InitialValue = string.Empty;
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;
        }

        /// <summary>
        /// Called to read an attribute value from the source entity.
        /// </summary>
        /// <param name="modelItemAttribute">The specific attribute object.</param>
        /// <param name="modelItemCollection">Defined as additional storage place for attribute info building. What really comes back should be returned.</param>
        /// <param name="readAttributeValueMode">Defines the read attribute values mode (FromSource, FromCache, or Invalidate).</param>
        /// <returns>The read value.</returns>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object readValue = null;

            switch (modelItemAttribute.SourceName)
            {
                #region Handle handled attributes here

                case "Identifier":
                    // Before Connect there is no internal object, so reading yields null and the
                    // attribute keeps its cached or initial value.
                    if (this.InputValidationInternal != null)
                    {
                        readValue = this.InputValidationInternal.Entity.Identifier;
                    }

                    break;

                #endregion

                default:
                    readValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return readValue;
        }

        /// <summary>
        /// Called to write an attribute value to the source entity.
        /// </summary>
        /// <param name="modelItemAttribute">The specific attribute object.</param>
        /// <param name="value">The value to be written to the data model.</param>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            switch (modelItemAttribute.SourceName)
            {
                #region Handle handled attributes here

                case "Identifier":
                    // Writes before Connect are dropped here; Connect later pushes all attribute
                    // values through WriteAttributeValuesToSource.
                    if (this.InputValidationInternal != null)
                    {
                        this.InputValidationInternal.Entity.Identifier = value as string;
                    }

                    break;

                #endregion

                default:
                    base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                    break;
            }
        }

        /// <summary>
        /// Connects this instance with the source application and sets the parent.
        /// </summary>
        /// <param name="parentModelItem">The new parent model object.</param>
        public override void Connect(IModelItem parentModelItem)
        {

            // Connecting twice would create a second internal input validation and connect the
            // entity again, so repeated calls do nothing.
            if (!this.Connected)
            {
                base.Connect(parentModelItem);

                IInputValidationInternal internalInputValidation = null;
                GenericEntity entity = null;

                WSEntity fromCache = null;
                string sourceIdentifier = this.SourceObjectIdentifier;
                // A stored source identifier means the entity already exists on the server, so it
                // is reused from the edit context cache rather than created. The cache lookup is
                // expected to succeed for that identifier; a missing entry would fail on
                // fromCache.
                if (!string.IsNullOrEmpty(sourceIdentifier))
                {
                    // create from cache?
                    EditContext wsEditContext = this.Model.EditContext as EditContext;
                    fromCache = wsEditContext.GetEntityFromCache(sourceIdentifier);
                    entity = fromCache.modelItem as GenericEntity;
                    // The cached entity replaces the entity of the project's input validation, so
                    // both refer to the same server object.
                    internalInputValidation = this.ProjectInternal.GetCreateInputValidation();
                    internalInputValidation.Entity = entity;
                }
                else
                {
                    // No source identity: the project's input validation provides a fresh entity
                    // that gets this item's identifier and its project's identifier.
                    internalInputValidation = this.ProjectInternal.GetCreateInputValidation();
                    entity = internalInputValidation.Entity as GenericEntity;
                    entity.Identifier = this.Identifier;
                    entity.ProjectIdentifier = this.Project.Identifier;
                }

                // DmsObject must be set before WriteAttributeValuesToSource, since the write
                // handlers reach the entity through InputValidationInternal.
                this.DmsObject = internalInputValidation;

                entity.Connect(this);

                this.WriteAttributeValuesToSource();
            }
        }

        /// <summary>
        /// Removes this instance og the object from the main tree as sub item and disconnects it from the source application. This means the object will be removed from the source application on save.
        /// </summary>
        /// <param name="parentModelItem">The old parent model object.</param>
        public override void Disconnect(IModelItem parentModelItem)
        {
            if (this.Connected)
            {
                IInputValidationInternal internalInputValidation = this.InputValidationInternal;

                // The internal object is captured before DmsObject is cleared, because
                // InputValidationInternal reads it from DmsObject.
                Entity entity = internalInputValidation.Entity as Entity;

                this.DmsObject = null;

                entity.Disconnect(this);

                base.Disconnect(parentModelItem);
            }
        }

        /// <summary>
        /// Called when processing is done after save.
        /// </summary>
        /// <param name="saveSucceeded">a value which indicates whether the save was succeeded or not.</param>
        protected override void OnProcessAfterSave(bool saveSucceeded)
        {
            // After a successful save the entity's identifier becomes the source identifier, so
            // the next Connect treats the item as existing and takes it from the cache.
            if (saveSucceeded)
            {
                IEntityProjectItemInternal entityProjectItemInternal = this.SourceObject as IEntityProjectItemInternal;
                if (entityProjectItemInternal != null)
                {
                    GenericEntity genericEntity = entityProjectItemInternal.Entity as GenericEntity;
                    if (genericEntity != null)
                    {
                        this.SourceObjectIdentifier = genericEntity.Identifier;
                    }
                }
            }

            base.OnProcessAfterSave(saveSucceeded);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Input Validation object.
        /// </summary>
        private IInputValidationInternal InputValidationInternal
        {
            get
            {
                return this.DmsObject as IInputValidationInternal;
            }
        }

        /// <summary>
        /// Gets the project internal.
        /// </summary>
        /// <value>The project internal.</value>
        private IProjectInternal ProjectInternal
        {
            get
            {
                // Returns null when the project is not a Project of this model, so callers must
                // not assume an internal project.
                Project p = this.Project as Project;

                if (p == null)
                {
                    return null;
                }
                return p.ProjectInternal;
            }
        }

        #endregion
    }
}

using System;

using System.Text;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// A class defining a primitive type.
    /// </summary>
    /// <remarks>
    /// This class holds the attributes and the source object that 
    /// represents a primitive type.
    /// </remarks>
    [Serializable]
    public class PrimitiveType : PropertyType, IPrimitiveType
    {
        /// <summary>
        /// Precision as last read from or saved to the source; -1 until UpdatePrecisionAttribute
        /// runs, so a default-constructed instance never trips the text decrement check.
        /// </summary>
        private long lastSavedPrecision = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimitiveType"/> class.
        /// </summary>
        public PrimitiveType()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimitiveType"/> class from a PrimitiveType WS source object.
        /// </summary>
        /// <param name="wsPrimitiveType">A web service source object.</param>
        public PrimitiveType(AlraVia.WSService.WSPrimitiveType wsPrimitiveType)
            : base(wsPrimitiveType)
        {
            // Captures the loaded precision as the baseline for the decrement check and locks
            // precision for fixed-size kinds right after the source values are read.
            UpdatePrecisionAttribute();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimitiveType"/> class with a specified identifier.
        /// </summary>
        /// <param name="identifier"> The identifier of the Primitive Type.</param>
        public PrimitiveType(string identifier) : base(identifier) { }

        #region Properties

        /// <summary>
        /// Gets or sets the precision
        /// </summary>
        public long Precision
        {
            get { return (long)GetAttributeValue("Precision"); }
            set { SetAttributeValue("Precision", value); }
        }

        /// <summary>
        /// Gets or sets the scale
        /// </summary>
        public long Scale
        {
            get { return (long)GetAttributeValue("Scale"); }
            set { SetAttributeValue("Scale", value); }
        }

        /// <summary>
        /// Gets or sets the data type.
        /// </summary>
        /// <value>The data type.</value>
        public DataType DataType
        {
            get { return (DataType)GetAttributeValue("DataType"); }
            set { SetAttributeValue("DataType", value); }
        }

        /// <summary>
        /// Gets or sets the Unit.
        /// </summary>
        public string Unit
        {
            get { return GetAttributeValue("Unit") as string; }
            set { SetAttributeValue("Unit", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether SQL queriy is case insensitive searchable.
        /// </summary>
        public bool IsCaseInsensitiveSearchable
        {
            get { return (bool)GetAttributeValue("IsCaseInsensitiveSearchable"); }
            set { SetAttributeValue("IsCaseInsensitiveSearchable", value); }
        }

        /// <summary>
        /// A PrimitiveType is only primary key if it's type is PrimaryKey.
        /// 
        /// This property must be overloaded due to the fact that 
        /// the PrimaryKey attribute of the superclass has no backing.
        /// It simply makes no sense to write back the value of this property
        /// to the data dictionary.
        /// </summary>
        public bool IsPrimaryKey
        {
            // Only the identifier decides primary key status; the setter ignores values so nothing
            // is written back to the data dictionary.
            get { return Identifier == "ixos.dms:Id"; }
            set { }
        }

        /// <summary>
        /// Gets the type this property.
        /// </summary>
        /// <value>The Type.</value>
        public virtual System.Type Type
        {
            get
            {
                return WSConvert.ToType(DataType);
            }
        }
            #endregion Properties

        #region IEntity
        /// <summary>
        /// Gets the unique identifier for the entity type.
        /// </summary>
        /// <value>The unique identifier for this entity.</value>
        public override string EntityTypeIdentifier
        {
            get { return "ixos.dms:PrimitiveType"; }
        }

        /// <summary>
        /// Get the text of the type
        /// </summary>
        public override string TypeText
        {
            get
            {
                return DorraTec.GetString("DisplayType.PrimitiveType");
            }
        }
        #endregion IEntity


        /// <summary>
        /// Called after the attribute collection has been created.  Let 
        /// objects register their own attributes here.
        /// </summary>
        /// <param name="attributeCollection"></param>
        /// 
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute att = null;

            att = AddAttribute(attributeCollection, "Precision", "ixos.dms:Precision");
            att.IsSystemType = true;
            att.InitialValue = 10L;
            att.Type = typeof(Int64);
            att.Validator = new PrimitiveTypePrecisionValidator();
            // Write-through is off for every attribute of this type, so values reach the source
            // object only through the regular write path rather than on each set.
            att.EnableWriteThrough = false;

            att = AddAttribute(attributeCollection, "Scale", "ixos.dms:Scale");
            att.IsSystemType = true;
            att.InitialValue = 0L;
            att.Type = typeof(Int64);
            att.Validator = new PrimitiveTypeScaleValidator();
            att.EnableWriteThrough = false;

            att = AddAttribute(attributeCollection, "DataType", "ixos.dms:DataType");
            att.IsSystemType = true;
            att.InitialValue = DataType.Text;
            att.Type = typeof(DataType);
            // Data type validation is switched on with the attached validator, so
            // DataType.None is rejected through this attribute.
            att.EnableValidation = true;
            att.Validator = new PrimitiveTypeDataTypeValidator();
            att.EnableWriteThrough = false;

            att = AddAttribute(attributeCollection, "Unit", "ixos.dms:Unit");
            att.IsSystemType = true;
            att.InitialValue = string.Empty;
            att.Type = typeof(String);
            att.EnableValidation = false;
            att.EnableWriteThrough = false;

            att = AddAttribute(attributeCollection, "IsCaseInsensitiveSearchable", "ixos.dms:CaseInsensitiveSearchable");
            att.IsSystemType = true;
            att.InitialValue = true;
            att.Type = typeof(Boolean);
            att.EnableValidation = false;
            att.EnableWriteThrough = false;
        }

        /// <summary>
        /// OnReadAttributeValueFromSource
        /// </summary>
        /// <param name="modelItemAttribute"></param>
        /// <param name="modelItemCollection"></param>
        /// <param name="readAttributeValueMode"></param>
        /// <returns></returns>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object attValue = null;

            switch (modelItemAttribute.SourceName)
            {
                // The repository sends the data type as a simple property value that must be
                // mapped to the model enum; all other attributes use the base conversion.
                case "ixos.dms:DataType":
                    AlraVia.WSService.WSSimpleProperty wsSimpleProperty =
                        WSProperties[modelItemAttribute.SourceName] as AlraVia.WSService.WSSimpleProperty;

                    attValue = WSConvert.ToModelDataType(wsSimpleProperty.value);
                    break;

                default:
                    attValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return attValue;
        }

        /// <summary>
        /// Attribute value should be written to source object.
        /// Subclasses must override this to write their attributes to their
        /// respective source objects.
        /// </summary>
        /// <param name="modelItemAttribute">The attribute to read.</param>
        /// <param name="value">The value to be written</param>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            switch (modelItemAttribute.SourceName)
            {
                case "ixos.dms:DataType":
                    // Mirror of the read conversion: the model enum is turned back into the web
                    // service representation before the base class stores it.
                    value = WSConvert.ToWSDataType((DataType)value);
                    break;
            }

            base.OnWriteAttributeValueToSource(modelItemAttribute, value);
        }

        /// <summary>
        /// Connect the model item to the repository and the parent project.
        /// </summary>
        /// <param name="parentModelItem">The parent model item of this item.</param>
        public override void Connect(IModelItem parentModelItem)
        {
            // Connecting twice has no effect.
            if (!Connected)
            {
                base.Connect(parentModelItem);

                // The parent must be a DataDictionary; any other parent leaves dataDictionary null
                // and the cache call below throws.
                DataDictionary dataDictionary = parentModelItem as DataDictionary;

                AlraVia.WSService.WSPrimitiveType wsPrimitiveType = dataDictionary.GetWSTypeFromCache(Identifier)
                    as AlraVia.WSService.WSPrimitiveType;

                if (wsPrimitiveType != null)
                {
                    // A cached type that was pending deletion is revived instead of creating a
                    // duplicate source object.
                    if (wsPrimitiveType.MarkedForDelete)
                    {
                        wsPrimitiveType.Unmark();
                    }

                    wsPrimitiveType.modelItem = this;
                }
                else
                {
                    // No cached source exists, so a create/update object is built, tagged with
                    // this identifier and cached for later lookups.
                    wsPrimitiveType = CreateSourceObjectForCreateUpdate() as AlraVia.WSService.WSPrimitiveType;
                    wsPrimitiveType.identifier = Identifier;

                    dataDictionary.AddTypeToCache(wsPrimitiveType);
                }

                SourceObject = wsPrimitiveType;
            }
        }

        /// <summary>
        /// Disconnects the model item from the repository.
        /// </summary>
        /// <param name="parentModelItem">The parent model item of this item.</param>
        public override void Disconnect(IModelItem parentModelItem)
        {
            if (Connected)
            {
                DataDictionary dataDictionary = parentModelItem as DataDictionary;

                // The cache entry is removed before the source object is released and the base
                // disconnects.
                dataDictionary.DeleteTypeFromCache(Identifier);

                SourceObject = null;

                base.Disconnect(parentModelItem);
            }
        }

        #region IModelItem
        /// <summary>
        /// Determines whether the item is referenced by any other items in the data model.
        /// </summary>
        /// <param name="ignoreProjectDependencies">If true the method will return all
        /// referencing items, not just those referenced within projects.</param>
        /// <returns>
        /// A ModelItemCollection that contains all referencing items, or a collection with
        /// zero items. Can not return null.
        ///</returns>
        public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
        {
            IModelItemCollection<IModelItem> referencingItems = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.ByIdentifierOnly, true);

            // Only visible entity types whose primitive descriptors include this identifier are
            // counted; the flag argument is not consulted.
            foreach (IEntityType entityType in Model.DataDictionary.EntityTypes)
            {
                if (entityType.ModelItemVisibility == ModelItemVisibility.Visible
                    && entityType.PrimitiveDescriptors.GetItemByIdentifier(Identifier) != null)
                {
                    referencingItems.Add(entityType);
                }
            }

            return referencingItems;
        }
        #endregion IModelItem

        #region ModelItem change event methods
        /// <summary>
        /// This function is called if the ModelItem has been changed, the ParentModelItem
        /// has new ModelItem attrs, or a specific attribute has re-Initialized. Allows
        /// code to reset local attrs to their proper values.
        /// </summary>
        /// 
        /// <param name="notify">Indicates whether a change event should be fired.</param>
        /// 
        public override void ResetState(bool notify)
        {
            if (State != ModelItemState.Initializing)
            {
                // Skipped while initializing because attribute values are not settled yet;
                // afterwards every reset re-takes the precision baseline, so a later decrease is
                // compared against the state after the reset.
                UpdatePrecisionAttribute();
            }

            base.ResetState(notify);
        }

        /// <summary>
        /// This function is called if the Finish function is called.
        /// Must be overwritten to save off the lastSavedPrecision value
        /// </summary>
        ///
        /// <param name="mItem">
        ///
        /// The modelitem object to update from.
        ///
        /// </param>
        /// 
        /// <param name="copyMode">
        ///
        /// Determines what kind of copy should be performed.  A FinishCopy will copy references to collection and child
        /// items of the object. A CloneCopy will create new collection objects and complete copies of all children objects. 
        /// It will also copy all children SourceObjects. An UndoCopy will "undo" changes to an object.
        ///
        /// </param>
        ///
        /// <returns>
        ///
        /// True if source object was connected and update was done
        ///
        /// </returns>
        ///
        public override bool UpdateFrom(IModelItem mItem, CopyMode copyMode)
        {
            if (copyMode == CopyMode.CopyMode_FinishCopy)
            {
                // Only a finish copy carries the baseline across; clone and undo copies keep this
                // instance's own value, so undoing does not move the saved precision. The cast
                // assumes mItem is a PrimitiveType and throws a null reference otherwise.
                lastSavedPrecision = (mItem as PrimitiveType).lastSavedPrecision;
            }

            return base.UpdateFrom(mItem, copyMode);
        }
        #endregion ModelItem change event methods

        #region Web Service
        private AlraVia.WSService.WSPrimitiveType WSPrimitiveType
        {
            get { return WSObject as AlraVia.WSService.WSPrimitiveType; }
        }

        /// <summary>
        /// Creates a WS PropertySet object for query web service.
        /// </summary>
        /// <param name="wsActions">Array of non-default actions to perform.</param>
        /// <returns> The newly created WSPropertySet object.</returns>
        public override AlraVia.WSService.WSPropertySet CreateSourceObject(AlraVia.WSService.WSAction[] wsActions)
        {
            AlraVia.WSService.WSPrimitiveType wsPrimitiveType = new AlraVia.WSService.WSPrimitiveType();
            wsPrimitiveType.wsActions = wsActions;

            return wsPrimitiveType;
        }

        /// <summary>
        /// Creates a WS PropertySet object for create/update/delete web service.
        /// </summary>
        /// <returns> The newly created WSPropertySet object.</returns>
        public override AlraVia.WSService.WSPropertySet CreateSourceObjectForCreateUpdate()
        {
            AlraVia.WSService.WSPrimitiveType wsPropertySet = base.CreateSourceObjectForCreateUpdate() as AlraVia.WSService.WSPrimitiveType;
            
            // A new type on the server needs its data kind as the first action parameter; updates
            // and deletes send no parameters here.
            if (wsPropertySet.wsActions[0].wsAction == AlraVia.WSService.WSActionType.common_ADD)
            {
                wsPropertySet.wsActions[0].@params =
                        new string[] { WSConvert.ToWSDataType(DataType) };
            }

            return wsPropertySet;
        }
        #endregion Web Service

        /// <summary>
        /// Remembers the current precision as the last saved one and makes the
        /// precision read-only for date/time, decimal and integer types.
        /// </summary>
        private void UpdatePrecisionAttribute()
        {
            // Must run before the read-only switch below; it records the baseline for every data
            // kind, not only text.
            lastSavedPrecision = Precision;

            // Date/time, decimal and integer precision become read-only once set; text precision
            // stays editable.
            if (DataType == DataType.DateTime || DataType == DataType.Decimal || DataType == DataType.Integer)
            {
                AbstractAttribute precisionAttribute = base.Attributes["Precision"] as AbstractAttribute;

                // The attribute may be missing or already read-only, in which case nothing is
                // changed.
                if (precisionAttribute != null && precisionAttribute.Accessibility != Accessibility.ReadOnly)
                {
                    precisionAttribute.Accessibility = Accessibility.ReadOnly;
                }
            }
        }

        #region Object overrides
        /// <summary>
        /// Returns a String that represents the current object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return DisplayIdentifier;
        }
        #endregion Object overrides

        #region Validation
        /// <summary>
        /// Validates the DataType attribute in this primitive.
        /// </summary>
        public class PrimitiveTypeDataTypeValidator : IModelItemAttributeValidator
        {
            #region Methods

            public ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
            {
                ValidateError returnError = null;
                DataType dataType = (DataType)value;

                if (dataType == DataType.None)
                {
                    returnError = new ValidateError(ValidateErrorType.ExplicitError,
                                                    "DataType",
                                                    DorraTecWS.GetString("PrimitiveType.ValidationError.DataType"));
                }

                return returnError;
            }
            #endregion Methods
        }

        /// <summary>
        /// Validates the Precision attribute in this primitive.
        /// </summary>
        public class PrimitiveTypePrecisionValidator : IModelItemAttributeValidator
        {
            #region Methods

            public ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
            {
                ValidateError validateError = null;

                long precision = (long)value;
                PrimitiveType primitiveType = modelItemAttribute.ParentItem as PrimitiveType;

                switch (primitiveType.DataType)
                {
                    case DataType.Text:
                        // The 1..1999 bound applies even when the value has not changed; text
                        // precision is the only kind where a decrease below the last saved value
                        // is also checked.
                        if ((precision < 1) || (precision > 1999))
                        {
                            validateError = new ValidateError(ValidateErrorType.ExplicitError,
                                                    "Precision",
                                                    DorraTecWS.FormatString("PrimitiveType.ValidationError.PrecisionRange", 1, 1999));
                        }
                        else if (precision < primitiveType.lastSavedPrecision)
                        {
                            if (primitiveType.State != ModelItemState.Initialized &&
                                primitiveType.GetReferencingItems(true).Count > 0)
                            {
                                validateError = new ValidateError(ValidateErrorType.ExplicitError,
                                                                    "Precision",
                                                                    DorraTecWS.GetString("PrimitiveType.ValidationError.PrecisionDecrement"));
                            }
                        }
                        break;
                    case DataType.Integer:
                        // The upper bound equals Int32.MaxValue, so an integer precision must fit
                        // a 32-bit signed range.
                        if ((precision < 1) || (precision > 2147483647))
                        {
                            validateError = new ValidateError(ValidateErrorType.ExplicitError,
                                                    "Precision",
                                                    DorraTecWS.FormatString("PrimitiveType.ValidationError.PrecisionRange", 1, 2147483647L));
                        }
                        break;
                    case DataType.Decimal:
                        if ((precision < 1) || (precision > 31))
                        {
                            validateError = new ValidateError(ValidateErrorType.ExplicitError,
                                                    "Precision",
                                                    DorraTecWS.FormatString("PrimitiveType.ValidationError.PrecisionRange", 1, 31));
                        }
                        break;
                    case DataType.DateTime:
                        // Date/time precision above 19 is only a warning, and only before the item
                        // is connected and persisted; persisted items are never warned.
                        if (!primitiveType.ConnectedAndPersisted && precision > 19)
                        {
                            validateError = new ValidateError(ValidateErrorType.Warning,
                                                    "Precision",
                                                    DorraTecWS.FormatString("PrimitiveType.ValidationError.IntegerPrecisionRange", 19));
                        }
                        break;
                }

                return validateError;
            }
            #endregion Methods
        }

        /// <summary>
        /// Validates the Scale attribute in this primitive.
        /// </summary>
        public class PrimitiveTypeScaleValidator : IModelItemAttributeValidator
        {
            #region Methods

            public ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
            {
                ValidateError validateError = null;

                PrimitiveType primitiveType = modelItemAttribute.ParentItem as PrimitiveType;
                long scale = (long)value;
                DataType dataType = primitiveType.DataType;

                // Scale is validated for decimals only; any other data kind accepts any scale.
                if (dataType == DataType.Decimal)
                {
                    // Once the repository has confirmed the type, the scale is no longer checked.
                    if (primitiveType.SourceType != SourceType.RepositoryConfirmed)
                    {
                        // Scale must lie between 0 and the precision, e.g. precision 10 allows
                        // scale 0..10.
                        if (scale < 0 || scale > primitiveType.Precision)
                        {
                            validateError = new ValidateError(ValidateErrorType.ExplicitError,
                                                                "Scale",
                                                                DorraTecWS.FormatString("PrimitiveType.ValidationError.ScaleRange", 0));
                        }
                    }
                }

                return validateError;
            }

            #endregion Methods
        }
        #endregion Validation
    }

    /// <summary>
    /// Defines a pseudo EntityType.
    /// </summary>
    /// <remarks>
    /// A pseudo entity type is separate from an actual entity type.
    /// The application uses this entity type to represent orphan
    /// but referenced type.
    /// </remarks>
    public class PseudoEntityType : EntityType, IErrorItem
    {
        private ErrorItemErrorType errorType;

        /// <summary>
        /// Initializes a new instance of the <see cref="PseudoEntityType"/> class.
        /// </summary>
        public PseudoEntityType() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PseudoEntityType"/> class with a specified identifier and super entity type.
        /// </summary>
        /// <param name="identifier"> The identifier of the entity type.</param>
        /// <param name="superEntityType"> The supertype of the pseudo entity type.</param>
        public PseudoEntityType(string identifier, IEntityType superEntityType)
            : base(null)
        {
            // State changes are suppressed while the identifier and supertype are set, then the
            // previous lock is restored so a caller's lock is kept.
            bool originalState = StateLocked;
            StateLocked = true;

            Identifier = identifier;

            // The supertype goes through the attribute store rather than a property.
            SetAttributeValue("SuperEntityType", superEntityType);

            StateLocked = originalState;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PseudoEntityType"/> class with a specified identifier and error type.
        /// </summary>
        /// <param name="identifier"> The error identifier.</param>
        /// <param name="errorType"> The error type of the item.</param>
        public PseudoEntityType(string identifier, ErrorItemErrorType errorType)
            : base(null)
        {
            // Same locking pattern as the other constructor; no supertype is set for error items.
            bool originalState = StateLocked;
            StateLocked = true;

            Identifier = identifier;
            ErrorType = errorType;
            StateLocked = originalState;
        }

        /// <summary>
        /// Gets or sets the error type of the item.
        /// </summary>
        /// <value>The error type.</value>
        public ErrorItemErrorType ErrorType
        {
            get { return errorType; }
            set { errorType = value; }
        }
    }
}

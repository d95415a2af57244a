/*
 * Models a UI profile field bound to a data dictionary property descriptor on an entity type tab.
 * Its identifier always comes from the property descriptor. Format attributes are not held
 * locally: reads fetch profile settings keyed by that identifier, and writes store them back only
 * when the property's primitive data type matches the format. Connecting registers the identifier
 * in the tab's field list in the profile, writes the attributes and connects one field descriptor
 * each for the New, Edit and Inspect forms. Disconnecting undoes these steps in reverse order.
 * Validation requires a field with the same identifier and field type in the default profile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;

using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Constants.Profile;
using AlraVia.Customization.Lib.Profile;

using AlraVia.Customization.Model.WS;

using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WSExternal;

namespace AlraVia.Customization.Model.Project.WS
{
    ///<summary>
    ///Represents a UI profile field defined by the entity type
    ///</summary>
    public class EntityTypeField :
        AdcLibAbstractModelItem,
        IField
    {
        #region Private Const
        /// <summary>
        /// Collection attribute holding the per-form field descriptors, keyed by identifier;
        /// GetFieldDescriptor looks them up by FormType name.
        /// </summary>
        private const string AttrNameFieldDescriptors = "FieldDescriptors";
        private const string AttrNameDateFormat = "DateFormat";
        private const string AttrNameTimeFormat = "TimeFormat";
        private const string AttrNameDateTimeFormat = "DateTimeFormat";

        private const string AttrNameShowGroupingSeparatorDecimal = "ShowGroupingSeparatorDecimal";
        private const string AttrNameFillToPrecisionDecimal = "FillToPrecisionDecimal";
        private const string AttrNameShowGroupingSeparatorInteger = "ShowGroupingSeparatorInteger";
        private const string AttrNameFillToPrecisionInteger = "FillToPrecisionInteger";
        /// <summary>
        /// Holds a display setting used only by primitive-kind fields whose property type is not an
        /// IPrimitiveType, the case where none of the date or number formats apply.
        /// </summary>
        private const string AttrNamePrimitiveTypeToDisplay = "PrimitiveTypeToDisplay";
        #endregion

        #region Private Members
        /// <summary>
        /// Source of both Identifier and PropertyType; reads of either dereference it, so it must
        /// be set before the field is used.
        /// </summary>
        private IPropertyDescriptor propertyDescriptor;
        /// <summary>
        /// Keeps a tab only if it is an EntityTypeTab; any other ITab passed in leaves this null.
        /// </summary>
        private EntityTypeTab tab;
        private FieldType fieldType = FieldType.Primitive;
        /// <summary>
        /// Copied in UpdateFrom and compared in CompareWith.
        /// </summary>
        private TabType tabType;

        /// <summary>
        /// Lazy cache for DefaultProfileField; once a field is found it is kept and never looked up
        /// again.
        /// </summary>
        private IField defaultProfileField;
        #endregion

        #region Constructors
        ///<summary>
        ///Empty contructor for DEXML Serialization Mode
        ///</summary>
        public EntityTypeField()
        {
        }

        ///<summary>
        ///Constructor C
        ///</summary>
        public EntityTypeField(IUIProfileInternal custProfile, IPropertyDescriptor propertyDescriptor, ITab tab)
            : base(custProfile)
        {
            // StateLocked is forced on while the fields are set and then returned to its prior
            // value, so construction runs locked whatever state the caller had.
            bool oldStateLocked = this.StateLocked;
            this.StateLocked = true;

            this.tab = tab as EntityTypeTab;
            this.propertyDescriptor = propertyDescriptor;
            this.fieldType = FieldType.Primitive;

            RegisterReferencedModelItemChangedEvent();

            this.StateLocked = oldStateLocked;
        }

        ///<summary>
        ///Constructor G
        ///</summary>
        public EntityTypeField(IPropertyDescriptor propertyDescriptor, ITab tab)
        {
            bool oldStateLocked = this.StateLocked;
            this.StateLocked = true;

            this.tab = tab as EntityTypeTab;
            this.propertyDescriptor = propertyDescriptor;
            this.fieldType = FieldType.Primitive;

            //Create default field descriptors
            EntityTypeFieldDescriptor fieldDescriptor;
            IModelItemCollection<IFieldDescriptor> fieldDescriptors;

            // The collection comes from the FieldDescriptors attribute; this constructor has no UI
            // profile, so descriptors use the two-argument constructor.
            fieldDescriptors = this.FieldDescriptors;

            // One descriptor per form type, named by FormType.ToString(), so GetFieldDescriptor
            // can later find each by that name.
            fieldDescriptor = new EntityTypeFieldDescriptor(FormType.New.ToString(), this);
            fieldDescriptors.Add(fieldDescriptor);

            fieldDescriptor = new EntityTypeFieldDescriptor(FormType.Edit.ToString(), this);
            fieldDescriptors.Add(fieldDescriptor);

            fieldDescriptor = new EntityTypeFieldDescriptor(FormType.Inspect.ToString(), this);
            fieldDescriptors.Add(fieldDescriptor);

            this.StateLocked = oldStateLocked;
        }
        #endregion

        #region ModelItem Abstract Methods
        ///<summary>
        ///Initializes all attributes
        ///</summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attr;

            // All seven format attributes share these flags: uncached, persistent, mandatory, not
            // modifiable and validation off. The string ones start null and the TriState ones
            // start Disabled.
            attr = AddAttribute(attributeCollection, AttrNameDateFormat);
            attr.InitialValue = null;
            attr.CacheValue = false;
            attr.IsPersistent = true;
            attr.IsMandatory = true;
            attr.Accessibility = Accessibility.NotModifiable;
            attr.EnableValidation = false; //disable InvalidValue errors

            attr = AddAttribute(attributeCollection, AttrNameTimeFormat);
            attr.InitialValue = null;
            attr.CacheValue = false;
            attr.IsPersistent = true;
            attr.IsMandatory = true;
            attr.Accessibility = Accessibility.NotModifiable;
            attr.EnableValidation = false; //disable InvalidValue errors

            attr = AddAttribute(attributeCollection, AttrNameDateTimeFormat);
            attr.InitialValue = null;
            attr.CacheValue = false;
            attr.IsPersistent = true;
            attr.IsMandatory = true;
            attr.Accessibility = Accessibility.NotModifiable;
            attr.EnableValidation = false; //disable InvalidValue errors

            attr = AddAttribute(attributeCollection, AttrNameShowGroupingSeparatorDecimal);
            attr.InitialValue = TriState.Disabled;
            attr.CacheValue = false;
            attr.IsPersistent = true;
            attr.IsMandatory = true;
            attr.Accessibility = Accessibility.NotModifiable;
            attr.EnableValidation = false; //disable InvalidValue errors

            attr = AddAttribute(attributeCollection, AttrNameFillToPrecisionDecimal);
            attr.InitialValue = TriState.Disabled;
            attr.CacheValue = false;
            attr.IsPersistent = true;
            attr.IsMandatory = true;
            attr.Accessibility = Accessibility.NotModifiable;
            attr.EnableValidation = false; //disable InvalidValue errors

            attr = AddAttribute(attributeCollection, AttrNameShowGroupingSeparatorInteger);
            attr.InitialValue = TriState.Disabled;
            attr.CacheValue = false;
            attr.IsPersistent = true;
            attr.IsMandatory = true;
            attr.Accessibility = Accessibility.NotModifiable;
            attr.EnableValidation = false; //disable InvalidValue errors

            attr = AddAttribute(attributeCollection, AttrNameFillToPrecisionInteger);
            attr.InitialValue = TriState.Disabled;
            attr.CacheValue = false;
            attr.IsPersistent = true;
            attr.IsMandatory = true;
            attr.Accessibility = Accessibility.NotModifiable;
            attr.EnableValidation = false; //disable InvalidValue errors

            attr = AddAttribute(attributeCollection, AttrNamePrimitiveTypeToDisplay);
            attr.InitialValue = null;
            attr.CacheValue = false;
            attr.IsPersistent = true;
            attr.IsMandatory = true;
            attr.Accessibility = Accessibility.NotModifiable;
            attr.EnableValidation = false; //disable InvalidValue errors

            // Keyed by Identifier, matching the FormType names given to descriptors when they are
            // created.
            base.AddGenericModelItemCollectionAttribute(attributeCollection, AttrNameFieldDescriptors, typeof(IFieldDescriptor),
                PersistenceMode.Attribute, ModelItemCollectionKeyMode.Identifier, false, false, true, false, Accessibility.NotModifiable, true, true, false);
        }

        ///<summary>
        ///HashKey abstract property implementation
        ///</summary>
        public override string HashKey
        {
            get
            {
                // Field type is appended so a primitive field and a field of another type with the
                // same identifier get different keys, e.g. "Name" + Primitive gives
                // "NamePrimitive".
                return this.Identifier + this.FieldType.ToString();
            }
        }
        #endregion

        #region Public Properties
        ///<summary>
        ///DisplayIdentifier
        ///</summary>
        public override string DisplayIdentifier
        {
            get
            {
                // When the descriptor has no property type, the display identifier is extracted
                // from the identifier string, which itself comes from the descriptor.
                return PropertyType != null ?
                    this.PropertyType.DisplayIdentifier :
                    ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(GetAttributeValue("Identifier") as string);
            }
        }

        ///<summary>
        ///EntityTypeDisplayIdentifier
        ///</summary>
        public string EntityTypeDisplayIdentifier
        {
            get
            {
                string result = "";

                // Assumes the tab is an IEntityTypeTab; if it is not, etTab is null and the next
                // line throws.
                IEntityTypeTab etTab = Tab as IEntityTypeTab;

                IEntityType et = etTab.ReferencedEntityType;

                if (et != null)
                {
                    string ID = this.Identifier;
                    // The entity type's name is returned only if the field's property type appears
                    // among its primitive descriptors or, failing that, its relation descriptors;
                    // otherwise the result stays "".
                    foreach (IPrimitiveDescriptor primDesc in et.PrimitiveDescriptors)
                    {
                        if (primDesc.PropertyType.Identifier == ID)
                        {
                            result = et.DisplayIdentifier;
                            break;
                        }
                    }

                    if (result == "")
                    {
                        foreach (IRelationDescriptor relDesc in et.RelationDescriptors)
                        {
                            if (relDesc.PropertyType.Identifier == ID)
                            {
                                result = et.DisplayIdentifier;
                                break;
                            }
                        }
                    }
                }

                return result;
            }
        }

        ///<summary>
        ///Get the Customization Interface to UI profile
        ///</summary>
        private IUIProfileInternal UIProfileInternal
        {
            get
            {
                // Null when the owning DMS object is not an IUIProfileInternal, in which case
                // every profile setting access below throws.
                return this.DmsObject as IUIProfileInternal;
            }
        }
        #endregion

        #region ModelItem Members
        ///<summary>
        ///Connect to the parent ModelItem
        ///</summary>
        public override void Connect(IModelItem parentModelItem)
        {
            // Runs once per connection; the order is base connect, take the parent's source
            // object, register in the profile, write attributes, start change events, then connect
            // descriptors.
            if (!this.Connected)
            {
                base.Connect(parentModelItem);

                //Must avoid using Identifier here during connect otherwise validation bead mismatch errors will occur
                AbstractModelItem absMItem = parentModelItem as AbstractModelItem;

                // The parent must be an AbstractModelItem; otherwise absMItem is null and this
                // line throws.
                this.SourceObject = absMItem.SourceObject;

                // A duplicate identifier in the tab's field list throws ModelException here,
                // before any attribute value is written to the profile.
                AddToCustProfile();

                WriteAttributeValuesToSource();

                RegisterReferencedModelItemChangedEvent();

                //process members added during during deserialize
                foreach (IFieldDescriptor fieldDescriptor in FieldDescriptors)
                {
                    ConnectDmsSubItem(fieldDescriptor);
                }
            }
        }

        ///<summary>
        ///Disconnect from the parent ModelItem
        ///</summary>
        public override void Disconnect(IModelItem parentModelItem)
        {
            // Reverses Connect: events are unregistered and descriptors disconnected before the
            // identifier leaves the profile list, and the base disconnect runs last.
            if (this.Connected)
            {
                UnregisterReferencedModelItemChangedEvent();

                foreach (IFieldDescriptor fieldDescriptor in FieldDescriptors)
                {
                    DisconnectDmsSubItem(fieldDescriptor);
                }

                RemoveFromCustProfile();

                this.SourceObject = null;

                base.Disconnect(parentModelItem);
            }
        }

        ///<summary>
        ///Set the parent ModelItem for children and connect them
        ///</summary>
        public override void ConnectDmsSubItem(IModelItem modelItem)
        {
            AbstractModelItem absMItem = modelItem as AbstractModelItem;

            if (absMItem != null)
            {

                if (!absMItem.Connected)
                {
                    // Only EntityTypeFieldDescriptor children are connected; other model items,
                    // and items already connected, are skipped without error.
                    if (absMItem is EntityTypeFieldDescriptor)
                    {
                        absMItem.Connect(this);
                    }
                }
            }
        }

        ///<summary>
        ///Set the parent ModelItem for children and connect them
        ///</summary>
        public override void DisconnectDmsSubItem(IModelItem modelItem)
        {
            AbstractModelItem absMItem = modelItem as AbstractModelItem;

            if (absMItem != null)
            {
                if (absMItem.Connected)
                {
                    if (absMItem is EntityTypeFieldDescriptor)
                    {
                        absMItem.Disconnect(this);
                    }
                }
            }
        }

        ///<summary>
        ///Compare to another ModelItem, return true if they match otherwise false
        ///</summary>
        ///<param name="mItem">Model Item the compare</param>
        ///<param name="copyMode">The copy mode</param>
        ///<returns>Compare Flag</returns>
        public override bool CompareWith(IModelItem mItem, CopyMode copyMode)
        {
            // Extra checks run only when the base comparison matches, and they assume mItem is an
            // EntityTypeField.
            bool result = base.CompareWith(mItem, copyMode);

            if (result == true)
            {
                EntityTypeField otherETField = mItem as EntityTypeField;

                // The property descriptor is compared by reference, the tab by identifier, and
                // field type and tab type by value; any difference makes the items unequal.
                if (
                    this.propertyDescriptor != otherETField.propertyDescriptor

                    ||

                    this.tab.Identifier != otherETField.tab.Identifier

                    ||

                    this.fieldType != otherETField.fieldType

                    ||

                    this.tabType != otherETField.tabType
                )
                    result = false;
            }

            return result;
        }

        ///<summary>
        ///SetAttributeValue
        ///</summary>
        protected override void SetAttributeValue(string name, object value)
        {
            // Writes to Identifier are dropped, because the identifier is always derived from the
            // property descriptor.
            if (string.Equals(name, "Identifier"))
            {
                return;
            }

            base.SetAttributeValue(name, value);
        }

        ///<summary>
        ///GetAttributeValue
        ///</summary>
        protected override object GetAttributeValue(string name)
        {
            if (string.Equals(name, "Identifier"))
            {
                // Throws NullReferenceException when no property descriptor is set.
                return this.PropertyDescriptor.Identifier;
            }

            return base.GetAttributeValue(name);
        }

        ///<summary>
        ///Read Values from Attributes to the DMS object
        ///</summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object result = null;
            object profileSetting = null;

            switch (modelItemAttribute.SourceName)
            {
                // Each read of this attribute adds three new descriptors, for New, Edit and
                // Inspect, this time built with the UI profile.
                case AttrNameFieldDescriptors:
                    {
                        EntityTypeFieldDescriptor fieldDescriptor;

                        fieldDescriptor = new EntityTypeFieldDescriptor(this.UIProfileInternal, FormType.New.ToString(), this);
                        modelItemCollection.Add(fieldDescriptor);

                        fieldDescriptor = new EntityTypeFieldDescriptor(this.UIProfileInternal, FormType.Edit.ToString(), this);
                        modelItemCollection.Add(fieldDescriptor);

                        fieldDescriptor = new EntityTypeFieldDescriptor(this.UIProfileInternal, FormType.Inspect.ToString(), this);
                        modelItemCollection.Add(fieldDescriptor);

                        //Allows EntityTypeFieldDescriptors to display properly as new fields are added
                        if (modelItemCollection.Count > 0)
                        {
                            modelItemCollection.OnChanged();
                        }

                        result = modelItemCollection;
                        break;
                    }

                case AttrNameDateFormat:
                    {
                        // The profile setting is looked up by field identifier and formatter kind,
                        // and ProfileHelper turns it into the format string the attribute exposes.
                        profileSetting = this.UIProfileInternal.GetProfileSetting(this.Identifier, PropertyTypeSetting.DateFormatter);

                        result = ProfileHelper.MapObjectToFormat(profileSetting);

                        break;
                    }

                case AttrNameTimeFormat:
                    {
                        profileSetting = this.UIProfileInternal.GetProfileSetting(this.Identifier, PropertyTypeSetting.TimeFormatter);

                        result = ProfileHelper.MapObjectToFormat(profileSetting);

                        break;
                    }

                case AttrNameDateTimeFormat:
                    {
                        profileSetting = this.UIProfileInternal.GetProfileSetting(this.Identifier, PropertyTypeSetting.DateTimeFormatter);

                        result = ProfileHelper.MapObjectToFormat(profileSetting);

                        break;
                    }

                case AttrNameShowGroupingSeparatorDecimal:
                    {
                        // The grouping and precision flags share one DecimalFormatter setting, and
                        // ProfileHelper picks one property of it by name; the name strings must
                        // match exactly as written.
                        profileSetting = this.UIProfileInternal.GetProfileSetting(this.Identifier, PropertyTypeSetting.DecimalFormatter);

                        result = ProfileHelper.MapObjectToTriState(profileSetting, typeof(DecimalFormatter), "ShowGroupingSeperator");

                        break;
                    }

                case AttrNameFillToPrecisionDecimal:
                    {
                        profileSetting = this.UIProfileInternal.GetProfileSetting(this.Identifier, PropertyTypeSetting.DecimalFormatter);

                        result = ProfileHelper.MapObjectToTriState(profileSetting, typeof(DecimalFormatter), "FillToPrecision");

                        break;
                    }

                case AttrNameShowGroupingSeparatorInteger:
                    {
                        profileSetting = this.UIProfileInternal.GetProfileSetting(this.Identifier, PropertyTypeSetting.IntegerFormatter);

                        result = ProfileHelper.MapObjectToTriState(profileSetting, typeof(IntegerFormatter), "ShowGroupingSeperator");

                        break;
                    }

                case AttrNameFillToPrecisionInteger:
                    {
                        profileSetting = this.UIProfileInternal.GetProfileSetting(this.Identifier, PropertyTypeSetting.IntegerFormatter);

                        result = ProfileHelper.MapObjectToTriState(profileSetting, typeof(IntegerFormatter), "FillToPrecision");

                        break;
                    }

                case AttrNamePrimitiveTypeToDisplay:
                    {                        
                        object primTypeToDisplay = this.UIProfileInternal.GetProfileSetting(this.Identifier, PropertyTypeSetting.UndefinedFormatter);
                        // An UNDEFINED profile value reads back as null; the write path maps null
                        // or "" to UNDEFINED, so both directions agree.
                        if (!Value.UNDEFINED.Equals(primTypeToDisplay))
                        {
                            result = primTypeToDisplay;
                        }

                        break;
                    }

                default:
                    {
                        result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                        break;
                    }

            }

            return result;
        }

        ///<summary>
        ///Write Values from Attributes to the DMS Object.
        ///</summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            // showPrimitiveSettings is true only for a primitive-kind field whose property type is
            // an IPrimitiveType; its data type then decides which single format group may be
            // written.
            DataType dataType = DataType.Unknown;
            bool showPrimitiveSettings = false;
            if (this.FieldType == FieldType.Primitive)
            {
                IPrimitiveType primitiveType = PropertyType as IPrimitiveType;
                if (primitiveType != null)
                {
                    showPrimitiveSettings = true;
                    dataType = primitiveType.DataType;
                }
            }

            if (modelItemAttribute.SourceName == AttrNameDateFormat)
            {
                // Example: a field whose data type is Decimal drops a DateFormat write, since only
                // DateTime fields store a date format.
                if (showPrimitiveSettings && dataType == DataType.DateTime)
                {
                    object profileSetting = ProfileHelper.MapFormatToObject(value as string, typeof(DateFormatter));

                    this.UIProfileInternal.SetProfileSetting(this.Identifier, PropertyTypeSetting.DateFormatter, profileSetting);
                }
            }

            if (modelItemAttribute.SourceName == AttrNameTimeFormat)
            {
                if (showPrimitiveSettings && dataType == DataType.Time)
                {
                    object profileSetting = ProfileHelper.MapFormatToObject(value as string, typeof(TimeFormatter));

                    this.UIProfileInternal.SetProfileSetting(this.Identifier, PropertyTypeSetting.TimeFormatter, profileSetting);
                }
            }

            if (modelItemAttribute.SourceName == AttrNameDateTimeFormat)
            {
                if (showPrimitiveSettings && dataType == DataType.TimeStamp)
                {
                    object profileSetting = ProfileHelper.MapFormatToObject(value as string, typeof(DateTimeFormatter));

                    this.UIProfileInternal.SetProfileSetting(this.Identifier, PropertyTypeSetting.DateTimeFormatter, profileSetting);
                }
            }

            if (modelItemAttribute.SourceName == AttrNameShowGroupingSeparatorDecimal)
            {
                if (showPrimitiveSettings && dataType == DataType.Decimal)
                {
                    // The current formatter is passed in so the mapping can change one flag while
                    // the other flag of the same formatter is available to it.
                    DecimalFormatter oldFormatter = this.UIProfileInternal.GetProfileSetting(this.Identifier, PropertyTypeSetting.DecimalFormatter) as DecimalFormatter;
                    // The unboxing cast requires value to be a boxed TriState; null or another
                    // type throws.
                    object profileSetting = ProfileHelper.MapTriStateToObject((TriState)value, oldFormatter, typeof(DecimalFormatter), "ShowGroupingSeperator");

                    this.UIProfileInternal.SetProfileSetting(this.Identifier, PropertyTypeSetting.DecimalFormatter, profileSetting);
                }
            }

            if (modelItemAttribute.SourceName == AttrNameFillToPrecisionDecimal)
            {
                if (showPrimitiveSettings && dataType == DataType.Decimal)
                {
                    DecimalFormatter oldFormatter = this.UIProfileInternal.GetProfileSetting(this.Identifier, PropertyTypeSetting.DecimalFormatter) as DecimalFormatter;
                    object profileSetting = ProfileHelper.MapTriStateToObject((TriState)value, oldFormatter, typeof(DecimalFormatter), "FillToPrecision");

                    this.UIProfileInternal.SetProfileSetting(this.Identifier, PropertyTypeSetting.DecimalFormatter, profileSetting);
                }
            }

            if (modelItemAttribute.SourceName == AttrNameShowGroupingSeparatorInteger)
            {
                if (showPrimitiveSettings && dataType == DataType.Integer)
                {
                    IntegerFormatter oldFormatter = this.UIProfileInternal.GetProfileSetting(this.Identifier, PropertyTypeSetting.IntegerFormatter) as IntegerFormatter;
                    object profileSetting = ProfileHelper.MapTriStateToObject((TriState)value, oldFormatter, typeof(IntegerFormatter), "ShowGroupingSeperator");

                    this.UIProfileInternal.SetProfileSetting(this.Identifier, PropertyTypeSetting.IntegerFormatter, profileSetting);
                }
            }

            if (modelItemAttribute.SourceName == AttrNameFillToPrecisionInteger)
            {
                if (showPrimitiveSettings && dataType == DataType.Integer)
                {
                    IntegerFormatter oldFormatter = this.UIProfileInternal.GetProfileSetting(this.Identifier, PropertyTypeSetting.IntegerFormatter) as IntegerFormatter;
                    object profileSetting = ProfileHelper.MapTriStateToObject((TriState)value, oldFormatter, typeof(IntegerFormatter), "FillToPrecision");

                    this.UIProfileInternal.SetProfileSetting(this.Identifier, PropertyTypeSetting.IntegerFormatter, profileSetting);
                }
            }

            if (modelItemAttribute.SourceName == AttrNamePrimitiveTypeToDisplay)
            {
                // Written only for primitive-kind fields whose property type is not an
                // IPrimitiveType, the case where the format settings above never apply.
                if (this.FieldType == FieldType.Primitive && !showPrimitiveSettings)
                {
                    object profileSetting;
                    if (value == null || String.Empty.Equals(value))
                    {
                        profileSetting = Value.UNDEFINED;
                    }
                    else
                    {
                        profileSetting = value;
                    }

                    this.UIProfileInternal.SetProfileSetting(this.Identifier, PropertyTypeSetting.UndefinedFormatter, profileSetting);
                }
            }
        }

        ///<summary>
        ///Validate
        ///</summary>
        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError result = null;

            // Both checks run only when the Duplicates flag is requested; any other mode returns
            // null.
            if ((validateModeToDo & ValidateMode.Duplicates) != 0)
            {
                // default profile field must exist!
                if (!this.Tab.UIProfile.IsDefaultProfile && this.DefaultProfileField == null)
                {
                    result = new ValidateError(ValidateErrorType.Invalid, "", DorraTecWS.FormatString("EntityTypeField.DefaultFieldDoesNotExist", this.Identifier));

                    string sErrMsg = DorraTecWS.FormatString("DmsUIProfileModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture), Identifier, this.Tab.UIProfile.Identifier, Project.DisplayIdentifier, result.Description);
                    CafeLog.WriteMessage(LogType.Error, sErrMsg, false);
                }

                // The DMS object is validated only when the default-field check passed, so at most
                // one error is returned.
                if (result == null)
                    result = ValidateDmsObject();
            }

            return result;
        }
        #endregion

        #region Other Public Members
        ///<summary>
        ///Add this field to the field list of the tab in the profile
        ///</summary>
        public void AddToCustProfile()
        {
            // The field list is kept per tab identifier; a null or non-IList setting skips the
            // duplicate check and the identifier is simply added.
            IList pseList = this.UIProfileInternal.GetProfileSetting(this.Tab.Identifier, EntityTypeSetting.EntityTypeFieldList) as IList;
            if (pseList != null && pseList.Contains(this.Identifier))
            {
                string err = DorraTecWS.FormatString("EntityTypeTab.ErrorText.DuplicateFieldName", this.Identifier);
                throw new ModelException(err);
            }
            this.UIProfileInternal.AddProfileSettingValue(this.Tab.Identifier, EntityTypeSetting.EntityTypeFieldList, this.Identifier);
        }

        ///<summary>
        ///Remove this field from the field list of the tab in the profile
        ///</summary>
        public void RemoveFromCustProfile()
        {
            this.UIProfileInternal.RemoveProfileSettingValue(this.Tab.Identifier, EntityTypeSetting.EntityTypeFieldList, this.Identifier);
        }

        ///<summary>
        ///UpdateFrom
        ///</summary>
        public override bool UpdateFrom(IModelItem mItem, CopyMode copyMode)
        {
            bool result = base.UpdateFrom(mItem, copyMode);

            EntityTypeField otherET = mItem as EntityTypeField;
            if (otherET != null)
            {
                // Private state is copied only from another EntityTypeField; other model items get
                // the base update alone.
                this.propertyDescriptor = otherET.propertyDescriptor;
                this.tab = otherET.tab;
                this.fieldType = otherET.fieldType;
                this.tabType = otherET.tabType;
            }

            //reset watch for et and properttype changes - done here because we do not not the tab
            foreach (EntityTypeFieldDescriptor fieldDescriptor in FieldDescriptors)
            {
                fieldDescriptor.Field = this;
            }

            return result;
        }

        /// <summary>
        /// Gets the model item referenced by this model item.
        /// </summary>
        /// <remarks>
        /// This can be null if this item doesn't reference another item!
        /// </remarks>
        public override IModelItem ReferencedModelItem
        {
            get
            {
                // Null when there is no property descriptor; otherwise it is the descriptor's
                // property type.
                return this.PropertyDescriptor != null ? this.PropertyDescriptor.PropertyType : null;
            }
        }
        #endregion

        #region IField Members
        ///<summary>
        ///FieldType
        ///</summary>
        public FieldType FieldType
        {
            get
            {
                return this.fieldType;
            }
            set
            {
                this.fieldType = value;
            }
        }

        ///<summary>
        ///Project Tab
        ///</summary>
        public ITab Tab
        {
            get
            {
                return this.tab;
            }
            set
            {
                // A tab that is not an EntityTypeTab is stored as null.
                this.tab = value as EntityTypeTab;
            }
        }

        ///<summary>
        ///TabType
        ///</summary>
        public TabType TabType
        {
            get
            {
                return tabType;
            }
        }

        ///<summary>
        ///Return the data dictionary's PropertyDescriptor.
        ///</summary>
        public IPropertyDescriptor PropertyDescriptor
        {
            get
            {
                return this.propertyDescriptor;
            }
        }

        ///<summary>
        ///Return the data dictionary's PropertyType.
        ///</summary>
        public virtual IPropertyType PropertyType
        {
            get
            {
                // Throws NullReferenceException when no property descriptor is set.
                return this.PropertyDescriptor.PropertyType;
            }
        }

        ///<summary>
        ///Date Format
        ///</summary>
        public string DateFormat
        {
            get
            {
                return this.GetAttributeValue(AttrNameDateFormat) as string;
            }
            set
            {
                this.SetAttributeValue(AttrNameDateFormat, value);
            }
        }

        ///<summary>
        ///Time Format
        ///</summary>
        public string TimeFormat
        {
            get
            {
                return
                    this.GetAttributeValue(AttrNameTimeFormat) as string;
            }
            set
            {
                this.SetAttributeValue(AttrNameTimeFormat, value);
            }
        }

        ///<summary>
        ///Date Time Format
        ///</summary>
        public string DateTimeFormat
        {
            get
            {
                return this.GetAttributeValue(AttrNameDateTimeFormat) as string;
            }
            set
            {
                this.SetAttributeValue(AttrNameDateTimeFormat, value);
            }
        }

        ///<summary>
        ///ShowGroupingSeparatorDecimal
        ///</summary>
        public TriState ShowGroupingSeparatorDecimal
        {
            get
            {
                // Unboxing requires the attribute to hold a TriState; a null attribute value
                // throws here.
                return (TriState) this.GetAttributeValue(AttrNameShowGroupingSeparatorDecimal);
            }
            set
            {
                this.SetAttributeValue(AttrNameShowGroupingSeparatorDecimal, value);
            }
        }

        ///<summary>
        /// FillToPrecisionDecimal
        ///</summary>
        public TriState FillToPrecisionDecimal
        {
            get
            {
                return (TriState)this.GetAttributeValue(AttrNameFillToPrecisionDecimal);
            }
            set
            {
                this.SetAttributeValue(AttrNameFillToPrecisionDecimal, value);
            }
        }

        ///<summary>
        ///ShowGroupingSeparatorInteger
        ///</summary>
        public TriState ShowGroupingSeparatorInteger
        {
            get
            {
                return (TriState)this.GetAttributeValue(AttrNameShowGroupingSeparatorInteger);
            }
            set
            {
                this.SetAttributeValue(AttrNameShowGroupingSeparatorInteger, value);
            }
        }

        ///<summary>
        /// FillToPrecisionInteger
        ///</summary>
        public TriState FillToPrecisionInteger
        {
            get
            {
                return (TriState)this.GetAttributeValue(AttrNameFillToPrecisionInteger);
            }
            set
            {
                this.SetAttributeValue(AttrNameFillToPrecisionInteger, value);
            }
        }

        ///<summary>
        /// PrimitiveTypeToDisplay
        ///</summary>
        public string PrimitiveTypeToDisplay
        {
            get
            {
                return this.GetAttributeValue(AttrNamePrimitiveTypeToDisplay) as string;
            }
            set
            {
                this.SetAttributeValue(AttrNamePrimitiveTypeToDisplay, value);
            }
        }

        ///<summary>
        ///Return the FieldDescriptor for a specific FormType.
        ///</summary>
        ///<param name="formType">Form Type</param>
        ///<returns>Field Descriptor</returns>
        public IFieldDescriptor GetFieldDescriptor(FormType formType)
        {
            // Each case looks up the descriptor named after its FormType; any other form type, or
            // a missing descriptor, gives null.
            switch (formType)
            {
                case FormType.New:
                    return FieldDescriptors.GetItemByIdentifier(FormType.New.ToString()) as IFieldDescriptor;
                case FormType.Edit:
                    return FieldDescriptors.GetItemByIdentifier(FormType.Edit.ToString()) as IFieldDescriptor;
                case FormType.Inspect:
                    return FieldDescriptors.GetItemByIdentifier(FormType.Inspect.ToString()) as IFieldDescriptor;
                default:
                    return null;
            }
        }

        ///<summary>
        /// FieldDescriptors
        ///</summary>
        public IModelItemCollection<IFieldDescriptor> FieldDescriptors
        {
            get
            {
                return GetAttributeValue(AttrNameFieldDescriptors) as IModelItemCollection<IFieldDescriptor>;
            }
        }
        #endregion

        ///<summary>
        ///return text for Primitive, Relation or Tab with resource
        ///</summary>
        public override string TypeText
        {
            get
            {
                // A primitive-kind field reads as primitive or relation depending on whether its
                // property type is an IPrimitiveType, and any other field type reads as unknown.
                if (this.FieldType == FieldType.Primitive)
                {
                    if (this.PropertyType is IPrimitiveType)
                        return DorraTecWS.GetString("EntityTypeField.PrimitiveTypeName");
                    else
                        return DorraTecWS.GetString("EntityTypeField.RelationTypeName");
                }
                else
                {
                    return DorraTecWS.GetString("EntityContainerField.UnknownTypeName");
                }
            }
        }
        ///<summary>
        ///The Field defined by this object but from the default UI profile
        ///</summary>
        public IField DefaultProfileField
        {
            get
            {
                if (this.defaultProfileField == null)
                {
                    // Nothing is cached while the tab has no default-profile tab, so the lookup is
                    // tried again on every call until it finds a field.
                    ITab defaultTab = this.Tab.DefaultProfileTab;
                    if (defaultTab != null)
                    {
                        // In the default profile itself, the field is its own default-profile
                        // field.
                        if (defaultTab == Tab)
                        {
                            this.defaultProfileField = this;
                        }
                        else
                        {
                            foreach (IField field in defaultTab.Fields)
                            {
                                // A match needs an EntityTypeField with the same identifier and
                                // field type; the first match is cached, and with none the result
                                // stays null and is searched again next time.
                                if (field is EntityTypeField &&  field.Identifier == Identifier && field.FieldType == this.FieldType)
                                {
                                    this.defaultProfileField = field;
                                    break;
                                }
                            }
                        }
                    }                    
                }

                return this.defaultProfileField;
            }
        }
    }
}

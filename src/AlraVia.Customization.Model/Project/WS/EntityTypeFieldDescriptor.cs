/*
 * Keeps the customizing of one entity type field for one dialog mode (New, Inspect or Edit) as
 * model item attributes: visibility, read-only, mandatory, default value, whether to use the
 * default default value, and mandatory group. Each of these six attributes is read from and
 * written to the UI profile behind DmsObject under the key made of the tab identifier, the dialog
 * mode and the field identifier, so one field carries separate settings per mode. The dialog mode
 * is taken from the identifier string passed to a constructor, and the identifier itself is held
 * in a private field instead of the attribute store. Connect sets a HAS_CUSTOMIZING marker and
 * pushes all attribute values into the profile; Disconnect resets the settings and removes the
 * marker. Default values are checked against the field's primitive data type in both directions,
 * and strings starting with "<" or "$" are handled as Placeholder objects.
 */
namespace AlraVia.Customization.Model.Project.WS {

    using System;
    using AlraVia.Cafe.Exceptions;
    using AlraVia.Cafe.Model;
    using AlraVia.Cafe.Model.Collection;
    using AlraVia.Cafe.Util;
    using AlraVia.Customization.Lib.Constants.Profile;
    using AlraVia.Customization.Model.DataDict;
    using AlraVia.Customization.Model.WS;

    /// <summary>
    /// Model item class for the dialog settings of an entity type field.
    /// </summary>
    public class EntityTypeFieldDescriptor : AdcLibAbstractModelItem, IFieldDescriptor {

        //// Disable "this.<variable>" warning.
#pragma warning disable 0414

        private String identifier;

        /// <summary>
        /// The described field; its Identifier, Tab, PropertyType and PropertyDescriptor feed the
        /// profile key and the data dictionary checks, so most members dereference it.
        /// </summary>
        private EntityTypeField field;
        /// <summary>
        /// Dialog mode the settings belong to and part of every profile key; in Inspect mode only
        /// Visibility is written back, and in Edit mode the default value settings are not written.
        /// </summary>
        private EntityTypeDialogType custDialogType;

        #region constructors
        /// <summary>
        /// Leaves identifier, field and dialog mode unset; UpdateFrom can fill them from another
        /// descriptor.
        /// </summary>
        public EntityTypeFieldDescriptor() : base() {
            // nothing to do
        }

        /// <summary>
        /// This contructor is used when model item is created via UI (InitAttributes).
        /// </summary>
        /// <param name="custProfile"></param>
        public EntityTypeFieldDescriptor(IUIProfileInternal custProfile, String identifier, EntityTypeField field)
            : base(custProfile) {
            // The caller's StateLocked value is kept and restored at the end, so the setup calls
            // below run with StateLocked true whatever the previous state was.
            Boolean tmpstrl_ = StateLocked;
            StateLocked = true;
            // Identifiers other than "New", "Inspect" or "Edit", including null, match no case and
            // leave the mode at New.
            custDialogType = EntityTypeDialogType.New;

            switch (identifier) {
                case "New":
                    custDialogType = EntityTypeDialogType.New;
                    break;
                case "Inspect":
                    custDialogType = EntityTypeDialogType.Inspect;
                    break;
                case "Edit":
                    custDialogType = EntityTypeDialogType.Edit;
                    break;
            }

            // Goes to the overridden SetAttributeValue, which stores the identifier in the private
            // field; this constructor applies no data dictionary presets, unlike the other one.
            SetAttributeValue("Identifier", identifier);
            Field = field;
            StateLocked = tmpstrl_;
        }

        /// <summary>
        /// This contructor is used when model item is created from a underlying model item (child-/parent-connector namely FieldDescriptorConnector).
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="field"></param>
        public EntityTypeFieldDescriptor(String identifier, EntityTypeField field) {
            // As in the other constructor, StateLocked is held true during setup and restored
            // afterwards.
            Boolean tmpstrl_ = StateLocked;
            StateLocked = true;
            // Field has to be set before the switch, because IsSystemTypeDescriptor and the data
            // dictionary checks read it.
            Field = field;

            SetAttributeValue("Identifier", identifier);

            // An unknown identifier keeps mode New and, since no case matches, gets no presets at
            // all.
            custDialogType = EntityTypeDialogType.New;

            switch (identifier) {

                case "New":
                    // Presets from the data dictionary: system property types are hidden, and
                    // mandatory or read-only properties get TRUE; attributes not matched here are
                    // left as they are.
                    if (IsSystemTypeDescriptor) {
                        SetAttributeValue("Visibility", Visibility.Hidden);
                    }

                    if (IsMandatoryInDataDictionary) {
                        SetAttributeValue("IsMandatory", TriState.TRUE);
                    }

                    if (IsReadOnlyInDataDictionary) {
                        SetAttributeValue("IsReadOnly", TriState.TRUE);
                    }

                    break;
                case "Inspect":
                    custDialogType = EntityTypeDialogType.Inspect;
                    if (IsSystemTypeDescriptor) {
                        SetAttributeValue("Visibility", Visibility.Hidden);
                    }

                    if (IsMandatoryInDataDictionary) {
                        SetAttributeValue("IsMandatory", TriState.TRUE);
                    }

                    // Inspect also forces read-only for ReadForInit properties. Example: a
                    // primitive property with Accessibility ReadForInit gets IsReadOnly TRUE here,
                    // while in New and Edit it gets no preset, because IsReadOnlyInDataDictionary
                    // only covers ReadOnly and ReadForCreate.
                    if (IsReadOnlyInDataDictionary || IsInitializableInDataDictionary) {
                        SetAttributeValue("IsReadOnly", TriState.TRUE);
                    }

                    break;
                case "Edit":
                    // Edit applies the same presets as New; only the mode differs.
                    custDialogType = EntityTypeDialogType.Edit;
                    if (IsSystemTypeDescriptor) {
                        SetAttributeValue("Visibility", Visibility.Hidden);
                    }

                    if (IsMandatoryInDataDictionary) {
                        SetAttributeValue("IsMandatory", TriState.TRUE);
                    }

                    if (IsReadOnlyInDataDictionary) {
                        SetAttributeValue("IsReadOnly", TriState.TRUE);
                    }

                    break;
            }

            StateLocked = tmpstrl_;
        }
        #endregion

        /// <summary>
        /// Init attribute, that the attributes are actually defined,  (presentation and default value).
        /// </summary>
        /// <param name="attributeCollection"></param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection) {
            // All six attributes are persistent, read-write and have validation off; DefaultValue
            // and MandatoryGroup are the only optional ones and start at null, IsReadOnly and
            // IsMandatory start at UNDEFINED, and UseDefaultDefaultValue starts true.
            base.OnInitAttributes(attributeCollection);
            AbstractAttribute attribute;

            attribute = AddAttribute(attributeCollection, "Visibility");
            attribute.InitialValue = Visibility.Visible;
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadWrite;
            attribute.EnableValidation = false;

            attribute = AddAttribute(attributeCollection, "IsReadOnly");
            attribute.InitialValue = TriState.UNDEFINED;
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadWrite;
            attribute.EnableValidation = false;

            attribute = AddAttribute(attributeCollection, "IsMandatory");
            attribute.InitialValue = TriState.UNDEFINED;
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadWrite;
            attribute.EnableValidation = false;

            attribute = AddAttribute(attributeCollection, "DefaultValue");
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.ReadWrite;
            attribute.EnableValidation = false;

            attribute = AddAttribute(attributeCollection, "UseDefaultDefaultValue");
            attribute.InitialValue = true;
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = Accessibility.ReadWrite;
            attribute.EnableValidation = false;

            attribute = AddAttribute(attributeCollection, "MandatoryGroup");
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.ReadWrite;
            attribute.EnableValidation = false;
        }

        #region IModelItem overrides
        public override string HashKey {
            get {
                // The key joins the dialog identifier and the field identifier, so the same field gets
                // one descriptor per dialog mode.
                return Identifier + Field.Identifier;
            }
        }

        /// <summary>
        /// Cafe proposals to hold the dms object.
        /// </summary>
        private IUIProfileInternal UIProfileInternal {
            get {
                // The as cast yields null when DmsObject is not an IUIProfileInternal, and every
                // profile read and write in this class goes through this property.
                return this.DmsObject as IUIProfileInternal;
            }
        }
        #endregion

        #region IModelItem overrides
        public override Boolean UpdateFrom(IModelItem mItem, CopyMode copyMode) {
            Boolean res = base.UpdateFrom(mItem, copyMode);

            EntityTypeFieldDescriptor fieldSettingMUItem = mItem as EntityTypeFieldDescriptor;

            // Only a descriptor source carries this private state; the field is taken over by
            // reference, not cloned.
            if (fieldSettingMUItem != null) {
                identifier = fieldSettingMUItem.identifier;
                field = fieldSettingMUItem.field;
                custDialogType = fieldSettingMUItem.custDialogType;
            }

            return res;
        }

        /// <summary>
        /// Equal only when the base comparison holds and identifier, field identifier and dialog
        /// mode all match; fields are compared by Identifier, so two distinct field objects with
        /// the same identifier count as equal.
        /// </summary>
        public override Boolean CompareWith(IModelItem mItem, CopyMode copyMode) {
            Boolean res = base.CompareWith(mItem, copyMode);

            if (res) {
                EntityTypeFieldDescriptor fieldSettingMUItem = mItem as EntityTypeFieldDescriptor;
                if (this.identifier != fieldSettingMUItem.identifier
                 || this.field.Identifier != fieldSettingMUItem.field.Identifier
                 || this.custDialogType != fieldSettingMUItem.custDialogType)
                    res = false;
            }

            return res;
        }

        /// <summary>
        /// Identifier never reaches the base attribute store; a non-string value becomes null
        /// through the as cast, and every other name is passed to the base class.
        /// </summary>
        protected override void SetAttributeValue(String name, Object value) {
            // skip temp values.
            switch(name) {
                case "Identifier":
                    this.identifier = value as String;
                    break;
                default:
                    base.SetAttributeValue(name, value);
                    break;
            }
        }

        /// <summary>
        /// Mirror of SetAttributeValue, so Identifier is always read from the private field.
        /// </summary>
        protected override Object GetAttributeValue(String name) {
            // skip temp values.
            switch(name) {
                case "Identifier":
                    return this.identifier;
                default:
                    return base.GetAttributeValue(name);
            }
        }

        protected override Object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode) {
            Object res = null;
            Object profileValue = null;

            // Every case reads the profile under the same key (tab, dialog mode, field) and
            // differs only in the DialogFieldSetting and how the raw value is mapped to the
            // attribute type.
            switch (modelItemAttribute.SourceName) {
                case "Visibility":
                    profileValue = UIProfileInternal.GetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.Visibility);
                    res = ProfileHelper.MapObjectToVisibility(profileValue);
                    break;

                case "IsReadOnly":
                    profileValue = UIProfileInternal.GetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.IsReadOnly);
                    res = ProfileHelper.MapObjectToTriState(profileValue);
                    break;

                case "IsMandatory":
                    profileValue = UIProfileInternal.GetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.IsMandatory);
                    res = ProfileHelper.MapObjectToTriState(profileValue);
                    break;

                case "DefaultValue":
                    Object profile = UIProfileInternal.GetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.DefaultValue);
                    // Placeholder strings are recognized before CheckType and returned at once,
                    // typed with the field's own DataType. Example: on a DATE_TIME field a stored
                    // string starting with "$" becomes a Placeholder with DATE_TIME and skips the
                    // type checks below.
                    if ((profile is String && ((string)profile).StartsWith("<")) ||
                        (profile is String && ((string)profile).StartsWith("$"))) {
                        return new Placeholder((String)profile, this.DataType);
                    }

                    // After CheckType, a non-null value must fit the field's DataType; data types
                    // other than DATE, DATE_TIME and TIME pass through unchanged, and null stays
                    // null.
                    profile = ProfileHelper.CheckType(profile, null);
                    if (profile != null) {
                        switch (this.DataType) {
                            case DataType.DATE:
                                if (!(profile is ModelDate)) {
                                    if ((profile is String && ((string)profile).StartsWith("<")) ||
                                        (profile is String && ((string)profile).StartsWith("$"))) {
                                        profile = new Placeholder((String)profile, DataType.DATE_TIME);
                                    } else {
                                        // A value of the wrong type that is no placeholder ends
                                        // the read with a ModelException from
                                        // throwfalseservertype.
                                        throw throwfalseservertype("System.DateTime", profile.GetType().ToString());
                                    }
                                }
                                break;
                            case DataType.DATE_TIME:
                                if (!(profile is System.DateTime)) {
                                    if ((profile is String && ((string)profile).StartsWith("<")) ||
                                        (profile is String && ((string)profile).StartsWith("$"))) {
                                        profile = new Placeholder((String)profile, DataType.DATE_TIME);
                                    } else {
                                        throw throwfalseservertype("System.DateTime", profile.GetType().ToString());
                                    }
                                }
                                break;
                            case DataType.TIME:
                                // TIME values arrive as TimeSpan and are turned into a DateTime
                                // with ConversionHelper.TimeToDateTime; the write path converts
                                // back with DateTimeToTime.
                                if (profile is System.TimeSpan) {
                                    profile = ConversionHelper.TimeToDateTime((System.TimeSpan)profile);
                                }
                                else {
                                    if ((profile is String && ((string)profile).StartsWith("<")) ||
                                        (profile is String && ((string)profile).StartsWith("$"))) {
                                        profile = new Placeholder((String)profile, DataType.TIME);
                                    }
                                    else {
                                        throw throwfalseservertype("System.TimeSpan", profile.GetType().ToString());
                                    }
                                }
                                break;
                        }
                    }
                    res = profile;
                    break;

                case "UseDefaultDefaultValue":
                    profileValue = UIProfileInternal.GetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.DefaultValue);
                    // Has no setting of its own: true exactly when the DefaultValue setting holds
                    // Value.UNDEFINED, which is what writing a null default or
                    // UseDefaultDefaultValue true stores.
                    res = profileValue == Value.UNDEFINED;
                    break;

                case "MandatoryGroup":
                    profileValue = UIProfileInternal.GetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.MandatoryGroup);
                    // The group value is mapped from its profile form with MapCustObjectToObject,
                    // the counterpart of MapObjectToCustObject used on write.
                    res = ProfileHelper.MapCustObjectToObject(profileValue);
                    break;

                default:
                    res = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            return res;
        }

        /// <summary>
        /// Maps one attribute value back to its profile form and writes it under the same key the
        /// read uses; which attributes are written depends on the dialog mode, and the others are
        /// silently dropped.
        /// </summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, Object value) {
            Object profileValue = null;

            // Visibility is written in every dialog mode.
            if (modelItemAttribute.SourceName == "Visibility") {
                profileValue = ProfileHelper.MapVisibilityToObject((Visibility)value);
                UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.Visibility, profileValue);
            }

            if (modelItemAttribute.SourceName == "IsReadOnly") {
                profileValue = ProfileHelper.MapTriStateToObject((TriState)value);
                // In Inspect mode the value is mapped but not stored, so the profile keeps what it
                // had; IsMandatory below follows the same rule.
                if (CustDialogType != EntityTypeDialogType.Inspect) {
                    UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.IsReadOnly, profileValue);
                }
            }

            if (modelItemAttribute.SourceName == "IsMandatory") {
                profileValue = ProfileHelper.MapTriStateToObject((TriState)value);
                if (CustDialogType != EntityTypeDialogType.Inspect) {
                    UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.IsMandatory, profileValue);
                }
            }

            if (modelItemAttribute.SourceName == "DefaultValue") {
                // Default values are written only for the New dialog; in Edit and Inspect the
                // value is dropped.
                if (CustDialogType == EntityTypeDialogType.New) {
                    if (value == null) {
                        // A null default stores Value.UNDEFINED, which reads back as
                        // UseDefaultDefaultValue true and as no default.
                        profileValue = Value.UNDEFINED;
                    } else if (value is Placeholder) {
                        profileValue = ((Placeholder)value).ToString();
                    } else {
                        // A value that does not fit the field's DataType throws before anything is
                        // written. Example: on a CURRENCY field a double 12.5 is rejected with
                        // "expected Decimal", while a decimal 12.5 is stored as is.
                        switch (this.DataType)
                        {
                            case DataType.DATE:
                                if (value is ModelDate)
                                    profileValue = value;
                                else if (value is Placeholder) {
                                    profileValue = ((Placeholder)value).ToString();
                                }
                                else {
                                    throw throwtypemismatch("ModelDate", value.GetType().ToString());
                                }
                                break;
                            case DataType.DATE_TIME:
                                if (value is System.DateTime)
                                    profileValue = value;
                                else if (value is Placeholder) {
                                    profileValue = ((Placeholder)value).ToString();
                                }
                                else {
                                    throw throwtypemismatch("DateTime", value.GetType().ToString());
                                }
                                break;
                            case DataType.TIME:
                                // A TIME default is held as DateTime in the model and stored as
                                // the time value returned by ConversionHelper.DateTimeToTime.
                                if (value is System.DateTime)
                                    profileValue = ConversionHelper.DateTimeToTime((System.DateTime)value);
                                else if (value is Placeholder) {
                                    profileValue = ((Placeholder)value).ToString();
                                }
                                else {
                                    throw throwtypemismatch("DateTime", value.GetType().ToString());
                                }
                                break;
                            case DataType.CURRENCY:
                                if (value is decimal)
                                    profileValue = (decimal)value;
                                else
                                    throw throwtypemismatch("Decimal", value.GetType().ToString());
                                break;
                            default:
                                // Other data types, including the BOOLEAN fallback for
                                // non-primitive fields, are stored unchanged.
                                profileValue = value;
                                break;
                        }
                    }
                    UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.DefaultValue, profileValue);
                }
            }

            if (modelItemAttribute.SourceName == "UseDefaultDefaultValue") {
                if (CustDialogType == EntityTypeDialogType.New) {
                    // true.Equals(value) is false for null or any non-Boolean value, so those take
                    // the else branch.
                    if (true.Equals(value)) {
                        profileValue = Value.UNDEFINED;
                        UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.DefaultValue, profileValue);
                    }
                    else {
                        // Re-enters this method with the current DefaultValue attribute so the
                        // explicit default replaces the UNDEFINED marker. Example: with
                        // DefaultValue 12.5 on a CURRENCY field, setting UseDefaultDefaultValue to
                        // false stores 12.5 again; with DefaultValue null it stores UNDEFINED, so
                        // UseDefaultDefaultValue reads back true.
                        OnWriteAttributeValueToSource(Attributes["DefaultValue"], GetAttributeValue("DefaultValue"));
                    }
                }
            }

            if (modelItemAttribute.SourceName == "MandatoryGroup") {
                // The mandatory group is written for New and Edit but not for Inspect.
                if (CustDialogType == EntityTypeDialogType.Edit || CustDialogType == EntityTypeDialogType.New) {
                    profileValue = ProfileHelper.MapObjectToCustObject(value);
                    UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.MandatoryGroup, profileValue);
                }
            }
        }
        #endregion

        #region AbstractModelItem overrides

        /// <summary>
        /// Runs only when not yet connected: after the base connect, SourceObject is taken from the
        /// parent, which must be an AbstractModelItem, then the HAS_CUSTOMIZING marker is set
        /// before all attribute values are written.
        /// </summary>
        public override void Connect(IModelItem parentModelItem) {
            if (!Connected) {
                base.Connect(parentModelItem);
                AbstractModelItem abstModelItem = parentModelItem as AbstractModelItem;
                this.SourceObject = abstModelItem.SourceObject;

                AddToCustProfile();

                WriteAttributeValuesToSource(); // require to enable visibility of UI view items.
            }
        }

        /// <summary>
        /// Reverse of Connect: the profile entries are reset while the item is still connected,
        /// then SourceObject is cleared and the base disconnects.
        /// </summary>
        public override void Disconnect(IModelItem parentModelItem) {
            if (Connected) {
                RemoveFromCustProfile();
                this.SourceObject = null;
                base.Disconnect(parentModelItem);
            }
        }

        #endregion

        /// <summary>
        /// Returns rather than throws, so callers write throw throwtypemismatch(...); used on write
        /// when the model value does not fit the field's DataType.
        /// </summary>
        private ModelException throwtypemismatch(String expected, String got) {
            return new ModelException("Data type mismatch for default value, expected " + expected + " got " + got);
        }

        /// <summary>
        /// Counterpart used on read, when the profile delivers a value of the wrong type for the
        /// field's DataType.
        /// </summary>
        private ModelException throwfalseservertype(String expected, String got) {
            return new ModelException("Server API delivered wrong data type for default value, expected " + expected + " got " + got);
        }

        /// <summary>
        /// Add new entries to the cust proifle.
        /// </summary>
        public void AddToCustProfile() {
            // represents existence of settings
            UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.HAS_CUSTOMIZING, true);
        }

        /// <summary>
        /// Remove the settings entries from the cust profile.
        /// </summary>
        public void RemoveFromCustProfile() {
            // Set settings as undefined to remove them.
            UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.IsReadOnly, Value.UNDEFINED);
            UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.IsMandatory, Value.UNDEFINED);
            UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.DefaultValue, Value.UNDEFINED);
            UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.MandatoryGroup, Value.UNDEFINED);
            UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.HAS_CUSTOMIZING, null);   //important: Remove dictionary from profile.
        }

        /// <summary>
        /// False when the field has no property type, as with EntityTypeInvalidField, whose
        /// PropertyType returns null.
        /// </summary>
        private Boolean IsSystemTypeDescriptor {
            get {
                IPropertyType type = Field.PropertyType;
                return type != null && type.IsSystemType;
            }
        }

        /// <summary>
        /// Non-primitive properties count as writable; ReadOnly and ReadForCreate both mean
        /// read-only here, while ReadForInit is handled separately for Inspect.
        /// </summary>
        private Boolean IsReadOnlyInDataDictionary {
            get {
                if (this.Field.PropertyDescriptor is IPrimitiveDescriptor) {
                    IPrimitiveDescriptor propDescriptorPrimitive = this.Field.PropertyDescriptor as IPrimitiveDescriptor;
                    Boolean res = propDescriptorPrimitive.Accessibility == Accessibility.ReadOnly ||
                                  propDescriptorPrimitive.Accessibility == Accessibility.ReadForCreate;

                    return res;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Drives the IsMandatory TRUE preset in all three dialog modes of the second constructor.
        /// </summary>
        private Boolean IsMandatoryInDataDictionary {
            get {
                // Only primitive properties can have Mandatory Props.
                if (this.Field.PropertyDescriptor is IPrimitiveDescriptor) {
                    IPrimitiveDescriptor propDescriptorPrimitive = this.Field.PropertyDescriptor as IPrimitiveDescriptor;
                    Boolean res = propDescriptorPrimitive.IsMandatory;

                    return res;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Used only for the Inspect preset in the second constructor, where it forces read-only.
        /// </summary>
        private Boolean IsInitializableInDataDictionary {
            get {
                // Only primitive properties can have Mandatory Props.
                if (this.Field.PropertyDescriptor is IPrimitiveDescriptor) {
                    IPrimitiveDescriptor propDescriptorPrimitive = this.Field.PropertyDescriptor as IPrimitiveDescriptor;
                    Boolean res = propDescriptorPrimitive.Accessibility == Accessibility.ReadForInit;

                    return res;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// null when the field's tab is not an EntityTypeTab; every profile key starts with
        /// Tab.Identifier.
        /// </summary>
        private EntityTypeTab Tab {
            get {
                return Field.Tab as EntityTypeTab;
            }
        }

        /// <summary>
        /// Fields without a primitive property type, a null PropertyType included, are treated as
        /// BOOLEAN, so their default value takes the pass-through branches on read and write.
        /// </summary>
        private DataType DataType {
            get {
                IPropertyType type = Field.PropertyType;
                if (this.Field.PropertyType is IPrimitiveType) {
                    IPrimitiveType propType = this.Field.PropertyType as IPrimitiveType;
                    return propType.DataType;
                }
                return DataType.BOOLEAN;
            }
        }

        #region properties
        private EntityTypeDialogType CustDialogType {
            get {
                return custDialogType;
            }
            set {
                custDialogType = value;
            }
        }

        public EntityTypeField Field {
            get {
                return field;
            }
            set {
                field = value;
            }
        }
        #endregion

        #region IFormFieldDescriptor + IAbstractFormFieldDescriptor implementations

        public Visibility Visibility {
            get {
                // The getter's cast expects a stored Visibility value; the setter goes through the
                // overridden SetAttributeValue to the base attribute store.
                return (Visibility)GetAttributeValue("Visibility");
            }
            set {
                SetAttributeValue("Visibility", value);
            }
        }

        public TriState IsReadOnly {
            get {
                return (TriState)GetAttributeValue("IsReadOnly");
            }
            set {
                SetAttributeValue("IsReadOnly", value);
            }
        }


        public TriState IsMandatory {
            get {
                return (TriState)GetAttributeValue("IsMandatory");
            }
            set {
                SetAttributeValue("IsMandatory", value);
            }
        }


        public Object DefaultValue {
            get {
                return GetAttributeValue("DefaultValue");
            }
            set {
                SetAttributeValue("DefaultValue", value);
            }
        }


        public Boolean UseDefaultDefaultValue {
            get {
                // Mirrors whether the profile's DefaultValue setting is UNDEFINED, as computed
                // when the attribute is read from the profile.
                return (Boolean)GetAttributeValue("UseDefaultDefaultValue");
            }
            set {
                SetAttributeValue("UseDefaultDefaultValue", value);
            }
        }

        public String MandatoryGroup {
            get {
                // The as cast yields null for a group value that is not a string.
                return GetAttributeValue("MandatoryGroup") as String;
            }
            set {
                SetAttributeValue("MandatoryGroup", value);
            }
        }

        public String MergeGroup {
            get {
                return null; // MergeGroup not supported in WS using ADC wrapper.
            }
            set {
                // ignore
            }
        }

        // Range settings are not supported in WS
        public Boolean UseRange {
            get {
                return false;
            }
            set {
                // ignore
            }
        }
        #endregion
    }
}

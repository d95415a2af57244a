/*
 * Describes how one entity-type field behaves in a form and stores each setting as a named
 * attribute declared in OnInitAttributes. FormType is worked out on read: a stored value other
 * than None is returned as is, and None falls back to a value chosen by the Identifier. Field
 * comes from the stored reference, or from a parent item of type IField when none is stored.
 * InitProperties uses the resolved Field and its data-dictionary descriptor to set Visibility,
 * IsMandatory and IsReadOnly, so Field must resolve before it is called.
 */
using System;
using AlraVia.Cafe.Environment;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Design;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Extensibility;
using AlraVia.Customization.Model.Task;
using AlraVia.ExecuteGui;
using AlraVia.Publish.Util;

namespace AlraVia.Customization.Model.Project.WS
{
    public class EntityTypeFieldDescriptorEx : NonEntityProjectPart, IFieldDescriptor
    {
        public EntityTypeFieldDescriptorEx() { }

        /// <summary>
        /// StateLocked is true only while Field is assigned and is cleared right after; identifier
        /// and state go to the base constructor first.
        /// </summary>
        public EntityTypeFieldDescriptorEx(string identifier, ModelItemState state, IField field)
            : base(identifier, state)
        {
            StateLocked = true;
            Field = field;
            StateLocked = false;
        }

        /// <summary>
        /// Backed by the "Visibility" attribute, which defaults to Visibility.Hidden;
        /// InitProperties sets it to Shown for system-type fields.
        /// </summary>
        public Visibility Visibility
        {
            get { return (Visibility)GetAttributeValue("Visibility"); }
            set { SetAttributeValue("Visibility", value); }
        }

        /// <summary>
        /// Defaults to TriState.Show; InitProperties sets Disable on CreateNew and Edit forms when
        /// the data dictionary marks the field read-only or hidden.
        /// </summary>
        public TriState IsReadOnly
        {
            get { return (TriState)GetAttributeValue("IsReadOnly"); }
            set { SetAttributeValue("IsReadOnly", value); }
        }

        /// <summary>
        /// Defaults to TriState.Show; InitProperties sets Disable on CreateNew and Edit forms when
        /// the data dictionary marks the field mandatory.
        /// </summary>
        public TriState IsMandatory
        {
            get { return (TriState)GetAttributeValue("IsMandatory"); }
            set { SetAttributeValue("IsMandatory", value); }
        }

        public object DefaultValue
        {
            get { return GetAttributeValue("DefaultValue"); }
            set { SetAttributeValue("DefaultValue", value); }
        }

        /// <summary>
        /// Defaults to true, so the getter's cast to bool has a value unless one was stored.
        /// </summary>
        public bool UseDefaultDefaultValue
        {
            get { return (bool)GetAttributeValue("UseDefaultDefaultValue"); }
            set { SetAttributeValue("UseDefaultDefaultValue", value); }
        }

        /// <summary>
        /// Defaults to null, so the getter may return null.
        /// </summary>
        public string MandatoryGroup
        {
            get { return (string)GetAttributeValue("MandatoryGroup"); }
            set { SetAttributeValue("MandatoryGroup", value); }
        }

        /// <summary>
        /// No attribute backs this member, and both accessors throw NotSupportedException, so
        /// callers using IFieldDescriptor must not touch it on this type.
        /// </summary>
        public string MergeGroup
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public bool UseRange
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Joins Identifier with the text of the field's FieldType, for example "Edit" followed by
        /// that text; Field must resolve to an item, stored or from a parent, for this to succeed.
        /// </summary>
        public override string HashKey
        {
            get { return Identifier + Field.FieldType.ToString(); }
        }

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // The base attributes are registered first, then this type's attributes are added to
            // the same collection.
            base.OnInitAttributes(attributeCollection);

            // Identifier uses element persistence and internal accessibility, unlike the
            // read-write settings below.
            AddAttribute(attributeCollection, "Identifier", typeof (string), false,
                PersistenceMode.Element, null, false, Accessibility.Internal, true,
                false, false, null);
            // FormType is derived with a default of None; its value on read comes from
            // OnGetDerivedAttributeValue.
            AddDerivedAttribute(attributeCollection, "FormType", typeof (FormType),
                FormType.None, false, false, null);
            // Field is a dynamic reference, resolved on each read by
            // OnGetDynamicReferenceAttributeValue.
            AddDynamicReferenceAttribute(attributeCollection, "Field",
                typeof (IField), false);
            AddAttribute(attributeCollection, "Visibility", typeof (Visibility), false,
                PersistenceMode.Attribute, Visibility.Hidden, false, Accessibility.ReadWrite, true,
                false, false, null);
            AddAttribute(attributeCollection, "IsReadOnly", typeof (TriState), false,
                PersistenceMode.Attribute, TriState.Show, false, Accessibility.ReadWrite, true,
                false, false, null);
            AddAttribute(attributeCollection, "IsMandatory", typeof (TriState), false,
                PersistenceMode.Attribute, TriState.Show, false, Accessibility.ReadWrite, true,
                false, false, null);
            AddAttribute(attributeCollection, "DefaultValue", typeof (object), false,
                PersistenceMode.Attribute, null, false, Accessibility.ReadWrite, true,
                false, false, null);
            AddAttribute(attributeCollection, "UseDefaultDefaultValue", typeof (bool),
                false, PersistenceMode.Attribute, true, false, Accessibility.ReadWrite, true,
                false, false, null);
            AddAttribute(attributeCollection, "MandatoryGroup", typeof (string), false,
                PersistenceMode.Attribute, null, false, Accessibility.ReadWrite, true,
                false, false, null);
        }

        /// <summary>
        /// Checks whether the property sets of two given objects are equal.
        /// For performance reasons this is not generally applicable, e.g. if
        /// it is not guaranteed that the object is a native object.
        /// </summary>
        /// <param name="item">Another model item.</param>
        /// <param name="copyMode">Indicates the mode of copy.</param>
        /// <returns>Returns <c>true</c> if objects are equal and in particular the other
        /// object is a native object of this type. Returns <c>false</c> otherwise.
        /// </returns>
        public override bool CompareWith(IModelItem item, CopyMode copyMode)
        {
            // FormType is checked only after the base comparison succeeds; a base result of false
            // is returned unchanged.
            bool result = base.CompareWith(item, copyMode);
            if (result)
            {
                EntityTypeFieldDescriptorEx otherFieldDescriptor = item as EntityTypeFieldDescriptorEx;
                // This compares the derived FormType, meaning the value after the Identifier
                // fallback has been applied.
                if (FormType != otherFieldDescriptor.FormType)
                {
                    result = false;
                }
            }

            return result;
        }

        protected override object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            object valueToReturn = null;
            string attributeName = modelItemAttribute.Name;
            switch (attributeName)
            {
                case "FormType":
                    valueToReturn = modelItemAttribute.ValueInternal;
                    FormType currentFormType = (FormType)valueToReturn;
                    // A stored value other than None, such as Inspect, is returned unchanged
                    // whatever the Identifier is.
                    if (currentFormType == FormType.None)
                    {
                        // The match is exact: "New" gives CreateNew, "Inspect" gives Inspect and
                        // "Edit" gives Edit, while any other identifier, such as "new", leaves
                        // None.
                        switch (Identifier)
                        {
                            case "New":
                                valueToReturn = FormType.CreateNew;
                                break;

                            case "Inspect":
                                valueToReturn = FormType.Inspect;
                                break;

                            case "Edit":
                                valueToReturn = FormType.Edit;
                                break;
                        }
                    }
                    break;
                default:
                    // Every other derived attribute is handled by the base class.
                    valueToReturn = base.OnGetDerivedAttributeValue(modelItemAttribute);
                    break;
            }
            return valueToReturn;
        }

        /// <summary>
        /// Called when a dynamic reference attribute value is retrieved for a model item.
        /// </summary>
        /// <param name="modelItemAttribute">The modelItemAttribute to retrieve the value for.</param>
        protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            IModelItem valueToReturn = null;

            string attributeName = modelItemAttribute.Name;
            switch (attributeName)
            {
                case "Field":
                    // An explicitly stored reference wins; the "as" cast turns a value that is not
                    // an IModelItem into null, which leads to the fallback.
                    valueToReturn = modelItemAttribute.ValueInternal as IModelItem;
                    if (valueToReturn == null)
                    {
                        // With nothing stored, the reference is taken from a parent item of type
                        // IField, and it can still be null if there is none.
                        valueToReturn = GetParentItemOfType(this, typeof(IField));
                    }

                    break;

                default:
                    valueToReturn = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);
                    break;
            }
            return valueToReturn;
        }

        public void InitProperties()
        {
            // This step only sets Visibility to Shown; for a non-system field it leaves the stored
            // value as it is.
            if (IsSystemTypeFieldDescriptor)
            {
                Visibility = Visibility.Shown;
            }

            // Inspect and None forms skip this block, so read-only or mandatory flags from the
            // data dictionary only lock input forms.
            if (FormType == FormType.CreateNew || FormType == FormType.Edit)
            {
                if (IsMandatoryInDataDictionary)
                {
                    IsMandatory = TriState.Disable;
                }

                if (IsReadOnlyInDataDictionary)
                {
                    IsReadOnly = TriState.Disable;
                }
            }
        }

        #region private

        /// <summary>
        /// Returns false when Field or its PropertyType is null, so a field that cannot be resolved
        /// never counts as a system type.
        /// </summary>
        private bool IsSystemTypeFieldDescriptor
        {
            get
            {
                bool result = false;
                IField field = Field;
                if (field != null && field.PropertyType != null)
                {
                    result = field.PropertyType.IsSystemType;
                }

                return result;
            }
        }
        /// <summary>
        /// Returns true only for an EntityTypeFieldEx whose PropertyDescriptor is an
        /// IPrimitiveDescriptor with ReadOnly or Hidden accessibility; any other kind of field
        /// gives false.
        /// </summary>
        private bool IsReadOnlyInDataDictionary
        {
            get
            {
                bool result = false;
                EntityTypeFieldEx field = Field as EntityTypeFieldEx;

                if (field != null)
                {
                    IPrimitiveDescriptor primitiveFieldDescriptor = field.PropertyDescriptor as IPrimitiveDescriptor;
                    result = (primitiveFieldDescriptor != null)
                        && ((primitiveFieldDescriptor.Accessibility == Accessibility.ReadOnly)
                        || (primitiveFieldDescriptor.Accessibility == Accessibility.Hidden));
                }
                return result;
            }
        }

        /// <summary>
        /// Returns true only for an EntityTypeFieldEx whose PropertyDescriptor is an
        /// IPrimitiveDescriptor marked IsMandatory.
        /// </summary>
        private bool IsMandatoryInDataDictionary
        {
            get
            {
                bool result = false;
                EntityTypeFieldEx field = Field as EntityTypeFieldEx;

                if (field != null)
                {
                    IPrimitiveDescriptor primitiveFieldDescriptor = field.PropertyDescriptor as IPrimitiveDescriptor;
                    result = primitiveFieldDescriptor != null && primitiveFieldDescriptor.IsMandatory;
                }
                return result;
            }
        }

        public IField Field
        {
            // Reading goes through dynamic reference resolution, so it can return a parent's
            // IField; a resolved item that is not an IField comes back as null.
            get { return GetAttributeValue("Field") as IField; }
            set { SetAttributeValue("Field", value); }
        }

        public FormType FormType
        {
            // There is no setter; the value comes only from the derived attribute with its
            // Identifier fallback.
            get { return (FormType)GetAttributeValue("FormType"); }
        }
        #endregion
    }
}

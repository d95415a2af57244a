/*
 * Models a UI-profile tab that shows one entity container type. It holds per-form visibility and
 * full-text flags, a fetch limit, a hit-list sort order, and collections of fields and nested
 * tabs. All of these are named attributes declared in OnInitAttributes and read and written
 * through GetAttributeValue and SetAttributeValue. The referenced container type, the owning
 * profile and the matching default-profile tab are worked out on demand in
 * OnGetDynamicReferenceAttributeValue when no value was set. ConnectSubItem and DisconnectSubItem
 * walk nested tabs recursively, so their fields and subtabs follow them. OnValidate checks the
 * default-profile counterpart, then fields, then tabs, then the sort criteria.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Position;
using AlraVia.Customization.Model.Project.Validate;
using AlraVia.Customization.Model.WS;
using AlraVia.Cafe.Util;
using System.Globalization;
using System.Windows.Forms;
using AlraVia.Customization.Model.Query;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Besides its own attributes, it acts as an IEntityContainerTypeTab and can nest further tabs
    /// of any ITab type in its Tabs collection.
    /// </summary>
    public class EntityContainerTypeTabEx : NonEntityProjectPart, IEntityContainerTypeTab
    {
        #region Constructor

        /// <summary>
        /// Parameterless construction passes null to Init, so no Identifier is written and only the
        /// shared serializer is ensured; Init runs with StateLocked set and the lock is released
        /// afterwards.
        /// </summary>
        public EntityContainerTypeTabEx()
        {
            StateLocked = true;
            Init(null);
            StateLocked = false;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uiProfile">UIProfile the entity container type tab will belong to.</param>
        /// <param name="entityContainerTypeIdentifier">Identifier of the entity container type the entity container type tab will refer to.</param>
        /// <param name="entityContainerType">Optional entity container type reference (mitigates performance problem).</param>
        public EntityContainerTypeTabEx(
            IUIProfile uiProfile,
            string entityContainerTypeIdentifier,
            IEntityContainerType entityContainerType = null)
            : base(entityContainerTypeIdentifier, uiProfile)
        {
            // The identifier goes to the base constructor and is also written as the Identifier
            // attribute by Init, all while StateLocked is true.
            StateLocked = true;
            Init(entityContainerTypeIdentifier);
            // When the caller passes null, the attribute stays empty and the getter later falls
            // back to a linear search of Project.EntityContainerTypes by Identifier; passing the
            // instance avoids that search.
            ReferencedEntityContainerType = entityContainerType;
            StateLocked = false;
        }

        private void Init(string entityContainerTypeIdentifier)
        {
            // A null or empty identifier leaves the Identifier attribute unwritten rather than
            // storing an empty value.
            if (!string.IsNullOrEmpty(entityContainerTypeIdentifier))
            {
                SetAttributeValue("Identifier", entityContainerTypeIdentifier);
            }

            // The serializer lives on the shared ItemType, so the first instance installs it and
            // every later instance reuses it.
            if (ItemType.Serializer == null)
            {
                ItemType.Serializer = new UIProfileEntityContainerTypeTabSerializer();
            }
        }

        #endregion

        #region AbstractModelItem Overrides/Extensions

        /// <summary>
        /// Uses the referenced entity container type's display identifier when one resolves,
        /// otherwise the base value; a tab whose Identifier matches no container type falls back to
        /// the base.
        /// </summary>
        public override string DisplayIdentifier
        {
            get
            {
                if (ReferencedModelItem != null)
                {
                    return ReferencedModelItem.DisplayIdentifier;
                }
                return base.DisplayIdentifier;
            }
        }

        /// <summary>
        /// Defines the attributes of this <see cref="AlraVia.Cafe.Model.IModelItem">model item</see>.
        /// </summary>
        /// <param name="attributeCollection"></param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);


            // Identifier is read-only and not persisted; its value comes only from Init and
            // mirrors the entity container type identifier used for lookup.
            AddAttribute(attributeCollection, "Identifier", typeof(string), false, PersistenceMode.NoPersistence, null, false,
                         Accessibility.ReadOnly, true, false, false);

            // The three dynamic references have no stored source value; their values are computed
            // in OnGetDynamicReferenceAttributeValue unless one was set explicitly.
            AddDynamicReferenceAttribute(attributeCollection, "ReferencedEntityContainerType", typeof(IEntityContainerType), false);

            AddDynamicReferenceAttribute(attributeCollection, "UIProfile", typeof(IUIProfile), false);

            AddDynamicReferenceAttribute(attributeCollection, "DefaultProfileTab", typeof(ITab), false);

            // These flags are memory-only with a default of false; the bool casts in the getters
            // below depend on that default never being null.
            AddAttribute(attributeCollection, "UseDefaultQueryVisibility", typeof(bool), false, PersistenceMode.Memory, false,
                         false, Accessibility.ReadWrite, true, false, false);
            AddAttribute(attributeCollection, "UseDefaultHitlistVisibility", typeof(bool), false, PersistenceMode.Memory, false,
                         false, Accessibility.ReadWrite, true, false, false);
            AddAttribute(attributeCollection, "UseDefaultVersionHistoryVisibility", typeof(bool), false, PersistenceMode.Memory, false,
                         false, Accessibility.ReadWrite, true, false, false);
            AddAttribute(attributeCollection, "ShowFullTextFieldInQueryForm", typeof(bool), false, PersistenceMode.Memory, false,
                         false, Accessibility.ReadWrite, true, false, false);
            AddAttribute(attributeCollection, "ShowFullTextFieldInHitlist", typeof(bool), false, PersistenceMode.Memory, false,
                         false, Accessibility.ReadWrite, true, false, false);

            // FetchLimit is untyped (object) and HitlistSortOrder is a plain IList whose entries
            // OnValidate reads as SortCriterion objects.
            AddAttribute(attributeCollection, "FetchLimit", typeof(object), false, PersistenceMode.Memory, null, false, Accessibility.ReadWrite, true, false, false);
            AddAttribute(attributeCollection, "HitlistSortOrder", typeof(IList), false, PersistenceMode.Memory, null, false, Accessibility.ReadWrite, true, false, false);
            
            AddAttribute(attributeCollection, "CaseInsensitiveSearch", typeof(bool), false, PersistenceMode.Memory, false,
                         false, Accessibility.ReadWrite, true, false, false);
            AddAttribute(attributeCollection, "BatchEditingEnabled", typeof(bool), false, PersistenceMode.Memory, false, false,
                         Accessibility.ReadWrite, true, false, false);

            // Fields and Tabs are keyed by item identifier, so two sub-items with the same
            // identifier collide in one collection; Fields is filled from source by
            // OnReadAttributeValueFromSource.
            AddGenericModelItemCollectionAttribute(attributeCollection, "Fields", typeof(IField),
                                            PersistenceMode.Source,
                                            ModelItemCollectionKeyMode.ItemIdentifier, false, false, true, false,
                                            Accessibility.ReadWrite, true, true, true);

            AddGenericModelItemCollectionAttribute(attributeCollection, "Tabs", typeof(ITab),
                                            PersistenceMode.Source,
                                            ModelItemCollectionKeyMode.ItemIdentifier, false, false, true, false,
                                            Accessibility.ReadWrite, true, true, true);

        }


        /// <summary>
        /// Connects a sub item to this <see cref="AlraVia.Cafe.Model.IModelItem">model item</see> and
        /// maintains the corresponding parent relationship.
        /// </summary>
        /// <param name="modelItem"></param>
        /// <remarks>
        /// One use of this function is to connect an item to it's parent without having to explicitly add it to
        /// the parent item collection; i.e. it is automatically added in the collection.
        /// </remarks>
        public override void ConnectSubItem(IModelItem modelItem)
        {
            // Items that are not AbstractModelItem, or that are already connected, are ignored, so
            // repeated calls do nothing.
            AbstractModelItem amodelItem = modelItem as AbstractModelItem;
            if (amodelItem == null)
            {
                return;
            }

            if (amodelItem.Connected)
            {
                return;
            }

            // A field connects straight to this tab; any item that is neither a field nor an
            // EntityContainerTypeTabEx is left unconnected.
            if (amodelItem is IField)
            {
                amodelItem.Connect(this);
            }
            else if (amodelItem is EntityContainerTypeTabEx)
            {
                EntityContainerTypeTabEx subtab = amodelItem as EntityContainerTypeTabEx;
                // For a nested tab, its attribute values are written to source and its
                // referenced-item change event is registered before it connects to this tab.
                subtab.WriteAttributeValuesToSource();
                subtab.RegisterReferencedModelItemChangedEvent();
                subtab.Connect(this);

                // The subtab, not this tab, connects its own fields and tabs, so each level
                // connects its children and the recursion reaches the whole subtree.
                foreach (IField field in subtab.Fields)
                {
                    subtab.ConnectSubItem(field);
                }

                foreach (ITab tab in subtab.Tabs)
                {
                    subtab.ConnectSubItem(tab);
                }
            }
        }


        /// <summary>
        /// Disconnects a sub <see cref="AlraVia.Cafe.Model.IModelItem">model item</see> from it's
        /// parent and removes that parent relationship.
        /// </summary>
        /// <param name="modelItem"> item to be disconnected from its parent</param>
        /// <param name="reversible"> 'true' if the item is being disconnected for the purpose of
        /// temporarily placing it in a different model. Note, this just removes the reference 
        /// to the item, but does not remove the item's reference on its referenced Item
        /// </param>
        /// <remarks>
        /// One use of this function is to disconnect an item to it's parent without having to explicitly remove it to
        /// the parent item collection; i.e. it is automatically removed from the collection.
        /// </remarks>
        public override void DisconnectSubItem(IModelItem modelItem, bool reversible)
        {
            // Already disconnected items are skipped.
            AbstractModelItem amodelItem = modelItem as AbstractModelItem;
            if (!amodelItem.Connected)
            {
                return;
            }

            if (amodelItem is IField)
            {
                amodelItem.Disconnect(this);
            }
            else if (amodelItem is EntityContainerTypeTabEx)
            {
                // This mirrors ConnectSubItem in reverse: the event is unregistered and the tab
                // disconnected first, then each child is disconnected by the subtab with the same
                // reversible flag. Nothing is written to source here.
                EntityContainerTypeTabEx subtab = amodelItem as EntityContainerTypeTabEx;
                subtab.UnregisterReferencedModelItemChangedEvent();
                subtab.Disconnect(this);
                foreach (IField field in subtab.Fields)
                {
                    subtab.DisconnectSubItem(field, reversible);
                }

                foreach (ITab tab in subtab.Tabs)
                {
                    subtab.DisconnectSubItem(tab, reversible);
                }
            }
        }

        /// <summary>
        /// Only the "Fields" source attribute is special-cased; every other attribute, Tabs
        /// included, goes to the base implementation.
        /// </summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection,
            ReadAttributeValueMode readAttributeValueMode)
        {
            object returnValue = null;
            bool serializerLoaded = false;
            switch (modelItemAttribute.SourceName)
            {
                case "Fields":
                    {
                        IModelObjectSerializer serializer = ItemType.Serializer;
                        // The field sub-serializer is looked up by the attribute's source name on
                        // the serializer installed by Init, then fills the given collection for
                        // this tab and its Identifier.
                        IModelObjectSerializer subItemSerializer = serializer.GetSerializer(modelItemAttribute.SourceName);
                        subItemSerializer.Load(modelItemCollection, this, Identifier);
                        serializerLoaded = true;
                        returnValue = modelItemCollection;
                    }
                    break;
                default:
                    returnValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            // OnChanged is raised once after loading finishes, so listeners see the filled
            // collection rather than each partial addition.
            if (serializerLoaded)
            {
                modelItemCollection.OnChanged();
            }
            return returnValue;
        }

        /// <summary>
        /// Each case returns an explicitly set value first and computes a fallback only when none
        /// is stored.
        /// </summary>
        protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            IModelItem returnValue = null;
            switch (modelItemAttribute.Name)
            {
                case "ReferencedEntityContainerType":
                    returnValue = modelItemAttribute.ValueInternal as IModelItem;
                    if (returnValue == null)
                    {
                        // The first container type whose Identifier equals this tab's Identifier
                        // wins (ordinal string comparison); if none matches, the result stays
                        // null.
                        foreach (IEntityContainerType entityCollection in Project.EntityContainerTypes)
                        {
                            if (entityCollection.Identifier == Identifier)
                            {
                                returnValue = entityCollection;
                                break;
                            }
                        }
                    }
                    break;
                case "UIProfile":
                    returnValue = modelItemAttribute.ValueInternal as IModelItem;
                    if (returnValue == null)
                    {
                        // Without an explicit value, the owning profile is the nearest parent item
                        // of type IUIProfile.
                        returnValue = GetParentItemOfType(this, typeof (IUIProfile));
                    }
                    break;
                case "DefaultProfileTab":
                    returnValue = modelItemAttribute.ValueInternal as IModelItem;
                    if (returnValue == null)
                    {
                        // A tab in the default profile is its own default-profile tab.
                        if (UIProfile.IsDefaultProfile)
                        {
                            returnValue = this;
                        }
                        else
                        {
                            // Otherwise the default profile's tabs are searched recursively,
                            // top-down. The first entity container type tab that references the
                            // same container instance is chosen; for example, a tab for container
                            // X in a custom profile gets the default profile's tab for X, or null
                            // if there is none.
                            foreach (ITab tab in UIProfile.DefaultUIProfile.GetTabs(true, false))
                            {
                                if (tab is IEntityContainerTypeTab)
                                {
                                    IEntityContainerTypeTab entitytab = tab as IEntityContainerTypeTab;
                                    if (entitytab.ReferencedEntityContainerType == ReferencedEntityContainerType)
                                    {
                                        returnValue = tab;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    break;

                default:

                    returnValue = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Checks run only when ValidateMode.Values is requested; otherwise null is returned. Later
        /// checks are skipped once an error exists.
        /// </summary>
        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError error = null;
            if ((validateModeToDo & ValidateMode.Values) != 0)
            {
                // A non-default profile tab needs a counterpart in the default profile. The error
                // is logged with its type text in invariant lowercase, its identifier, its
                // profile, the project display identifier and the error description.
                if (!UIProfile.IsDefaultProfile && DefaultProfileTab == null)
                {
                    error = new ValidateError(ValidateErrorType.Invalid, "", AlraVia.Customization.Model.WS.DorraTecWS.FormatString("EntityContainerTab.DefaultTabDoesNotExist", Identifier));
                    string msg = AlraVia.Customization.Model.WS.DorraTecWS.FormatString("DmsUIProfileModelItem.ErrorText.ValidationError",
                                       TypeText.ToLower(CultureInfo.InvariantCulture),  // type of error model item violating the constraint rule
                                       Identifier,  //identifier of the model item
                                       UIProfile.Identifier,  //containing item   (should be UIProfile)
                                       Project.DisplayIdentifier,  //cafe lib item
                                       error.Description);  //error description
                    CafeLog.WriteMessage(LogType.Error, msg, false);
                }

                if (error == null)
                {
                    // Field validation runs only when the default-tab check passed, and tab
                    // validation only when fields passed.
                    error = Fields.Validate(validateModeToDo, false);
                }

                if (error == null)
                { 
                    error = Tabs.Validate(validateModeToDo, false);
                }

                if (error == null)
                {
                    // validate the entity container type tab hit list sort criteria (for multi-value fields)
                    IModelItemCollection modelItems = Fields;
                    IList hitListSortOrder = HitListSortOrder;
                    if (hitListSortOrder != null)
                    {
                        // Null entries, criteria naming no field in this tab's Fields, and fields
                        // whose property type is not primitive are skipped.
                        foreach (SortCriterion entry in hitListSortOrder)
                        {
                            if (entry != null)
                            {
                                IField hitListField = modelItems.GetItemByIdentifier(entry.FieldIdentifier) as IField;
                                if (hitListField != null)
                                {
                                    if (hitListField.PropertyType is IPrimitiveType)
                                    {
                                        IPrimitiveType primitiveType = hitListField.PropertyType as IPrimitiveType;
                                        // Multivalue primitive fields cannot be sort criteria.
                                        // Each offending criterion logs its own message and
                                        // replaces the error, and the loop continues through the
                                        // remaining entries.
                                        if (primitiveType.IsMultivalue || primitiveType.IsMultivalue)
                                        {
                                            String message = DorraTecWS.GetString("EntityContainerTypeTab.IllegalSortCriterionField");
                                            error = new ValidateError(ValidateErrorType.Invalid, "", message);
                                            CafeLog.WriteMessage(LogType.Error, message, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return error;
        }

        #endregion

        #region IDisplayable implementation

        /// <summary>
        /// Combines the identifier with the runtime type name; identifier "Orders" gives
        /// "OrdersEntityContainerTypeTabEx", so a different tab type with the same identifier gets
        /// a different key.
        /// </summary>
        public override string HashKey
        {
            get { return Identifier + GetType().Name; }
        }

        #endregion

        #region IDmsUIProfileTab implementation

        public IEntityContainerType ReferencedEntityContainerType
        {
            get { return GetAttributeValue("ReferencedEntityContainerType") as IEntityContainerType; }
            set { SetAttributeValue("ReferencedEntityContainerType", value); }
        }

        /// <summary>
        /// Creates a plain field with the device state, using the property type identifier as both
        /// field identifier and PropertyTypeIdentifier. InitFieldDescriptors runs after that
        /// identifier is assigned and before StateLocked is released.
        /// </summary>
        public IField CreateEntityContainerTypeField(IPropertyType propertyType)
        {
            EntityContainerTypeFieldEx field = new EntityContainerTypeFieldEx(propertyType.Identifier, FieldType.Field,
                                                                              ModelItemState.Device, this) { StateLocked = true, PropertyTypeIdentifier = propertyType.Identifier };
            field.InitFieldDescriptors();
            field.StateLocked = false;
            return field;
        }

        /// <summary>
        /// A qualifier field is identified by the parameter, but its PropertyTypeIdentifier comes
        /// from the parameter's PropertyTypeName.
        /// </summary>
        public IField CreateEntityContainerTypeField(QualifierParameter parameter)
        {
            EntityContainerTypeFieldEx field = new EntityContainerTypeFieldEx(parameter.Identifier, FieldType.Qualifier, ModelItemState.Device, this);
            field.StateLocked = true;
            field.PropertyTypeIdentifier = parameter.PropertyTypeName;
            field.InitFieldDescriptors();
            field.StateLocked = false;
            return field;
        }

        /// <summary>
        /// The flattened path becomes the field identifier, and no PropertyTypeIdentifier is
        /// assigned before the descriptors are initialised.
        /// </summary>
        public IField CreateEntityContainerTypeField(String flattenedPropertyTypePath)
        {
            EntityContainerTypeFieldEx field = new EntityContainerTypeFieldEx(flattenedPropertyTypePath, FieldType.FlattenedPropertyType, ModelItemState.Device, this);
            field.StateLocked = true;
            field.InitFieldDescriptors();
            field.StateLocked = false;
            return field;
        }

        /// <summary>
        /// A DocuLink field uses the DocuLink property type identifier as both field identifier and
        /// PropertyTypeIdentifier.
        /// </summary>
        public IField CreateEntityContainerTypeField(IDocuLinkPropertyType docuLinkPropertyType)
        {
            EntityContainerTypeFieldEx field = new EntityContainerTypeFieldEx(docuLinkPropertyType.Identifier, FieldType.DocuLinkProperty,
                                                                              ModelItemState.Device, this) { StateLocked = true, PropertyTypeIdentifier = docuLinkPropertyType.Identifier };
            field.InitFieldDescriptors();
            field.StateLocked = false;
            return field;
        }

        /// <summary>
        /// The referenced model item is the entity container type, which DisplayIdentifier uses.
        /// </summary>
        public override IModelItem ReferencedModelItem
        {
            get
            {
                return ReferencedEntityContainerType;
            }
        }

        public IUIProfile UIProfile
        {
            // Read-only; resolved through the UIProfile dynamic reference, so it is null when
            // neither an explicit value nor an IUIProfile parent exists.
            get { return GetAttributeValue("UIProfile") as IUIProfile; }
        }

        public IModelItemCollection<IField> Fields
        {
            get { return GetAttributeValue("Fields") as IModelItemCollection<IField>; }
        }

        public IModelItemCollection<ITab> Tabs
        {
            get { return GetAttributeValue("Tabs") as IModelItemCollection<ITab>; }
        }

        /// <summary>
        /// Yields direct child tabs in collection order, and with recursive set, each child's own
        /// tabs through the same call. bottomUp places a tab after its descendants instead of
        /// before: for tab A holding B, top-down gives A, B and bottom-up gives B, A. Tabs is read
        /// lazily when enumeration starts.
        /// </summary>
        public IEnumerable<ITab> GetTabs(bool recursive, bool bottomUp)
        {
            foreach (ITab tab in Tabs)
            {

                if (!bottomUp)
                {
                    yield return tab;
                }
                if (recursive)
                {
                    foreach (ITab t in tab.GetTabs(true, bottomUp))
                    {
                        yield return t;
                    }
                }
                if (bottomUp)
                {
                    yield return tab;
                }
            }
        }

        /// <summary>
        /// Only Query, Hitlist and PropertiesVersionHistory map to stored flags; any other form
        /// type reads as false.
        /// </summary>
        public bool GetUseDefaultVisibility(FormType formType)
        {
            bool returnValue = false;
            switch (formType)
            {
                case FormType.Query:
                    returnValue = (bool)GetAttributeValue("UseDefaultQueryVisibility");
                    break;
                case FormType.Hitlist:
                    returnValue = (bool)GetAttributeValue("UseDefaultHitlistVisibility");
                    break;
                case FormType.PropertiesVersionHistory:
                    returnValue = (bool)GetAttributeValue("UseDefaultVersionHistoryVisibility");
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Setting a flag for an unmapped form type is silently ignored.
        /// </summary>
        public void SetUseDefaultVisibility(FormType formType, bool value)
        {
            switch (formType)
            {
                case FormType.Query:
                    SetAttributeValue("UseDefaultQueryVisibility", value);
                    break;
                case FormType.Hitlist:
                    SetAttributeValue("UseDefaultHitlistVisibility", value);
                    break;
                case FormType.PropertiesVersionHistory:
                    SetAttributeValue("UseDefaultVersionHistoryVisibility", value);
                    break;
            }
        }

        /// <summary>
        /// Full-text visibility exists only for the query form and the hit list; every other form
        /// type reports false.
        /// </summary>
        public bool GetShowFullTextField(FormType formType)
        {
            switch (formType)
            {
                case FormType.Query:
                    return (bool)GetAttributeValue("ShowFullTextFieldInQueryForm");
                case FormType.Hitlist:
                    return (bool)GetAttributeValue("ShowFullTextFieldInHitlist");
                default:
                    return false;
            }
        }

        /// <summary>
        /// Other form types are ignored, matching GetShowFullTextField.
        /// </summary>
        public void SetShowFullTextField(FormType formType, bool showFullTextField)
        {
            switch (formType)
            {
                case FormType.Query:
                    SetAttributeValue("ShowFullTextFieldInQueryForm", showFullTextField);
                    break;
                case FormType.Hitlist:
                    SetAttributeValue("ShowFullTextFieldInHitlist", showFullTextField);
                    break;
            }
        }

        /// <summary>
        /// Every FormType value is set to use the default, but only the three mapped in
        /// SetUseDefaultVisibility take effect. Full-text flags, fetch limit, sort order and search
        /// settings are left unchanged.
        /// </summary>
        public void SetAttributesToUseDefault(bool recursive)
        {
            foreach (FormType formType in Enum.GetValues(typeof(FormType)))
            {
                SetUseDefaultVisibility(formType, true);
            }

            foreach (IField field in Fields)
            {
                foreach (FormType formType in Enum.GetValues(typeof(FormType)))
                {
                    // Form types for which a field has no descriptor are skipped. For the others,
                    // read-only and mandatory become NotSet and the default value is taken from
                    // the default.
                    IFieldDescriptor fieldDescriptor = field.GetFieldDescriptor(formType);
                    if (fieldDescriptor != null)
                    {
                        fieldDescriptor.IsReadOnly = TriState.NotSet;
                        fieldDescriptor.IsMandatory = TriState.NotSet;
                        fieldDescriptor.UseDefaultDefaultValue = true;
                    }
                }
            }

            if (recursive)
            {
                // Recursion passes true down, so the reset covers the whole subtree of nested
                // tabs.
                foreach (ITab tab in Tabs)
                {
                    tab.SetAttributesToUseDefault(true);
                }
            }
        }

        public object FetchLimit
        {
            // The value is stored and returned as is, with no conversion or range check.
            get { return GetAttributeValue("FetchLimit"); }
            set { SetAttributeValue("FetchLimit", value); }
        }

        public IList HitListSortOrder
        {
            // Stored under the "HitlistSortOrder" attribute, whose entries OnValidate checks
            // against this tab's fields.
            get { return GetAttributeValue("HitlistSortOrder") as IList; }
            set { SetAttributeValue("HitlistSortOrder", value); }
        }

        public bool CaseInsensitiveSearch
        {
            // The cast relies on the attribute's false default, so the getter never sees null.
            get { return (bool)GetAttributeValue("CaseInsensitiveSearch"); }
            set { SetAttributeValue("CaseInsensitiveSearch", value); }
        }

        public bool BatchEditingEnabled
        {
            get { return (bool)GetAttributeValue("BatchEditingEnabled"); }
            set { SetAttributeValue("BatchEditingEnabled", value); }
        }

        /// <summary>
        /// Retrieves the first entity container type tab in the default profile that refers to the same
        /// entity container type as this EntityContainerTypeTabEx.  If this is the default profile, returns this;
        /// if no such tab exists, returns null.
        /// </summary>
        public ITab DefaultProfileTab
        {
            // A null result makes OnValidate report an error for tabs outside the default profile.
            get { return GetAttributeValue("DefaultProfileTab") as ITab; }
        }

        public IType DisplayedItem
        {
            // Same object as ReferencedEntityContainerType, exposed as the displayed IType.
            get { return ReferencedEntityContainerType; }
        }

        public bool ShowFullTextFieldInQueryForm
        {
            // Shares its attribute with GetShowFullTextField(FormType.Query), so both views always
            // agree.
            get { return (bool)GetAttributeValue("ShowFullTextFieldInQueryForm"); }
            set { SetAttributeValue("ShowFullTextFieldInQueryForm", value); }
        }

        public bool ShowFullTextFieldInHitlist
        {
            // Shares its attribute with GetShowFullTextField(FormType.Hitlist).
            get { return (bool)GetAttributeValue("ShowFullTextFieldInHitlist"); }
            set { SetAttributeValue("ShowFullTextFieldInHitlist", value); }
        }
        #endregion
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Constants;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.WS;
using AlraVia.Cafe.Util;
using System.Globalization;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// ModelWS implementation of a simple object type screen tab 
    /// Creates EntityTypeFields
    /// </summary>
    public class EntityTypeTab : AdcLibAbstractModelItem, IEntityTypeTab
    {
        private bool initNeeded = false;
        private bool initDone = false;

        private ITab defaultProfileTab = null;
        #region attribute names

        private const string AttrNameFields = "Fields";
        private const string AttrNameUseDefaultNewVisibility = "UseDefaultNewVisibility";
        private const string AttrNameUseDefaultEditVisibility = "UseDefaultEditVisibility";
        private const string AttrNameUseDefaultInspectVisibility = "UseDefaultInspectVisibility";
        #endregion


        /// <summary>
        /// Constructor
        /// </summary>
        public EntityTypeTab()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public EntityTypeTab(IUIProfileInternal custProfile, IEntityType entityType)
            : base(custProfile)
        {
            SetAttributeValue("DisplayedItem", entityType);
            if (entityType != null)
            {
                // set identifier
                SetAttributeValue("Identifier", entityType.Identifier);
            }

            RegisterReferencedModelItemChangedEvent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public EntityTypeTab(IEntityType entityType)
        {
            SetAttributeValue("DisplayedItem", entityType);
            if (entityType != null)
            {
                // set identifier
                SetAttributeValue("Identifier", entityType.Identifier);
            }
            initNeeded = true;
        }


        /// <summary>
        /// Set properties to EntityTypeScreenTab model item attributes
        /// </summary>
        /// <param name="attributeCollection">Attribute Collection</param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attr;

			// ----------
			// DisplayedItem
			// ----------
			attr = AddModelItemAttribute(attributeCollection, "DisplayedItem", typeof(IType), true);
			attr.InitialValue = null;
			attr.IsPersistent = false;
			attr.Accessibility = Accessibility.Source;

			// ----------
			// Identifier
			// ----------
			attr = AddAttribute(attributeCollection, "Identifier", true);
			attr.InitialValue = null;
			attr.IsPersistent = false;
			attr.IsMandatory = true;
            attr.Accessibility = Accessibility.Read;

			// ------------------
			// Fields
			// ------------------
			AddGenericModelItemCollectionAttribute(attributeCollection, AttrNameFields,
				typeof (IField), PersistenceMode.Embedded, ModelItemCollectionKeyMode.FullIdentifier, false, false, true,
				false, Accessibility.ReadWrite, true, true, true);

            // ------------------
            // Tabs
            // ------------------
            AddGenericModelItemCollectionAttribute(attributeCollection, "Tabs",
                typeof(ITab), PersistenceMode.Embedded, ModelItemCollectionKeyMode.FullIdentifier, false, false, true,
                false, Accessibility.ReadWrite, true, true, true);

            // -----------------------------------------
            // UseDefaultNewVisibility
            // -----------------------------------------
            attr = AddAttribute(attributeCollection, AttrNameUseDefaultNewVisibility);
            attr.InitialValue = false;
            attr.IsPersistent = true;
            attr.IsMandatory = false;
            attr.Accessibility = Accessibility.ReadWrite;

			// -----------------------------------------
			// UseDefaultEditVisibility
			// -----------------------------------------
			attr = AddAttribute(attributeCollection, AttrNameUseDefaultEditVisibility);
            attr.InitialValue = false;
            attr.IsPersistent = true;
			attr.IsMandatory = false;
			attr.Accessibility = Accessibility.ReadWrite;

			// -----------------------------------------
			// UseDefaultInspectVisibility
			// -----------------------------------------
			attr = AddAttribute(attributeCollection, AttrNameUseDefaultInspectVisibility);
			attr.InitialValue = false;
			attr.IsPersistent = true;
			attr.IsMandatory = false;
			attr.Accessibility = Accessibility.ReadWrite;

            // -----------------------------------------
            // FetchLimit
            // -----------------------------------------
            attr = AddAttribute(attributeCollection, "FetchLimit");
            // Default fetch limit for a new tab is 100.
            attr.InitialValue = 100;
            attr.IsPersistent = true;
            attr.IsMandatory = true;
            attr.Accessibility = Accessibility.ReadWrite;

            // -----------------------------------------
            // HitListSortOrder
            // -----------------------------------------
            attr = AddValueCollection(attributeCollection, "HitlistSortOrder", typeof(SortCriterion));
            attr.IsPersistent = true;
            attr.IsMandatory = true;
            attr.Accessibility = Accessibility.ReadWrite;
        }
        #region implementation of AdcLibAbstractModelItem

        /// <summary>
        /// Current Screen Tab Identifier
        /// </summary>
        public override string HashKey
		{
            get
            {
                //this includes the type to avoid possible identifier collisions between
                //fields and tabs of different types
                return Identifier + GetType().Name;
            }
		}

        /// <summary>
        /// User view Identifier
        /// </summary>
		public override string DisplayIdentifier
		{
			get
			{
                if (DisplayedItem != null)
                {
                    return DisplayedItem.DisplayIdentifier;
                }
                return base.DisplayIdentifier;
			}
		}


        #endregion

        #region IEntityTypeTab interface members

        /// <summary>
        /// Entity Type item
        /// </summary>
        public IEntityType ReferencedEntityType
        {
            get { return DisplayedItem as IEntityType; }
        }

		/// <summary>
		/// Create a new <see cref="IField"/> of type <see cref="EntityTypeField"/>.
		/// </summary>
		/// <param name="propertyDescriptor">The <see cref="IPropertyDescriptor"/> the field will be based on.</param>
		/// <returns>A new <see cref="IField"/> instance.</returns>
		public IField CreateEntityTypeField(IPropertyDescriptor propertyDescriptor)
		{
			return new EntityTypeField(propertyDescriptor, this);
		}

        public override IModelItem Clone()
        {
            // The init flags are private state outside the attribute set, so they are copied here
            // by hand; otherwise a clone would run or skip the one-time initialisation wrongly.
            var retVal = (EntityTypeTab)base.Clone();
            retVal.initDone = this.initDone;
            retVal.initNeeded = this.initNeeded;
            return retVal;
        }
        #endregion
		#region IUIProfile

		private IUIProfileInternal UIProfileInternal
		{
			get { return DmsObject as IUIProfileInternal; }
		}

		public virtual IUIProfile UIProfile
		{
			// The tab sits two levels below its profile, so the profile is the grandparent; null
			// when the tab has no parent.
			get { return ParentItem != null ? ParentItem.ParentItem as IUIProfile : null; }
		}

        public override IProject Project
        {
            get
            {
                // The project is in turn two levels above the profile.
                return (UIProfile != null && UIProfile.ParentItem != null)? UIProfile.ParentItem.ParentItem as IProject : null;
            }
        }
#endregion
        #region custom profile mapping

        /// <summary>
        /// Read an attribute value from source
        /// </summary>
        /// <param name="modelItemAttribute">Model item attribute</param>
        /// <param name="modelItemCollection">Model item collection</param>
        /// <param name="readAttributeValueMode">Read attribute value mode</param>
        /// <returns>Attribute value</returns>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object sourceValue = null;
            return OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode,
                ref sourceValue);
        }

        /// <summary>
        /// Read core shared by the override and AddToCustProfile; sourceValue receives the raw
        /// profile value, or null when the attribute has no profile value of its own.
        /// </summary>
        private object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode, ref object sourceValue)
        {
            object rc = null;
            sourceValue = null;
            switch (modelItemAttribute.SourceName)
            {
                case AttrNameFields:
                    IList fields = this.UIProfileInternal.GetProfileSetting(Identifier, EntityTypeSetting.Fields) as IList;
                    if (fields != null)
                    {
                        foreach (string propertyName in fields)
                        {
                            IPropertyDescriptor propDescD = ProfileHelper.GetPropertyDescriptor(propertyName, ReferencedEntityType, Project);
                            EntityTypeField entityTypeField = null;
                            if (propDescD != null)
                            {
                                entityTypeField = new EntityTypeField(this.UIProfileInternal, propDescD, this);
                            }
                            else
                            {
                                // A property name that no longer resolves against the entity type
                                // still gets a field, as an invalid field, so the stored order and
                                // name are kept rather than dropped.
                                entityTypeField = new EntityTypeInvalidField(this.UIProfileInternal, propertyName, this);
                            }
                            modelItemCollection.Add(entityTypeField);
                        }
                    }
                    // OnChanged is raised only when at least one field was added; an empty or
                    // missing field list leaves the collection silent.
                    if (0 < modelItemCollection.Count)
                    {
                        modelItemCollection.OnChanged();
                    }
                    // Handing back the raw list lets AddToCustProfile tell whether the profile
                    // actually held a value for this attribute.
                    sourceValue = fields;
                    rc = modelItemCollection;
                    break;

                case "Identifier":
                    // Assumes DisplayedItem is set; a tab built with a null entity type must
                    // override this case.
                    rc = DisplayedItem.Identifier;
                    break;

                case AttrNameUseDefaultNewVisibility:
                    sourceValue = UIProfileInternal.GetFormSetting(Identifier, EntityTypeDialogType.New, DialogSetting.View);
                    // does setting equal true ? If yes return false => use default
                    rc = !true.Equals( sourceValue );
                    break;

                case AttrNameUseDefaultEditVisibility:
                    sourceValue = UIProfileInternal.GetFormSetting(Identifier, EntityTypeDialogType.Edit, DialogSetting.View);
					// does setting equal true ? If yes return false => use default
					rc = !true.Equals( sourceValue );
					break;

				case AttrNameUseDefaultInspectVisibility:
					sourceValue = UIProfileInternal.GetFormSetting(Identifier, EntityTypeDialogType.Inspect, DialogSetting.View);
					// does setting equal true ? If yes return false => use default
					rc = !true.Equals(sourceValue);
					break;

				default:
                    rc = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    sourceValue = rc;
                    break;
            }
            return rc;
        }

        /// <summary>
        /// Write an attribute value to the source
        /// </summary>
        /// <param name="modelItemAttribute">Model item attribute</param>
        /// <param name="value">Attribute value</param>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            switch (modelItemAttribute.SourceName)
            {
                case "Identifier":
                    break;

                case AttrNameUseDefaultNewVisibility:
                    {
                        bool equalsTrue = true;
                        // Inverse of the read mapping: UseDefault true is stored as view false,
                        // and any value other than true is stored as view true.
                        object usedefaultVis = equalsTrue.Equals(value) ? false : true;
                        UIProfileInternal.SetFormSetting(Identifier, EntityTypeDialogType.New, DialogSetting.View, usedefaultVis);
                    }
                    break;

			    case AttrNameUseDefaultEditVisibility:
					{
						bool equalsTrue = true;
						object usedefaultVis = equalsTrue.Equals(value) ? false : true;
						UIProfileInternal.SetFormSetting(Identifier, EntityTypeDialogType.Edit, DialogSetting.View, usedefaultVis);
					}
					break;

				case AttrNameUseDefaultInspectVisibility:
					// Same inversion as the New and Edit cases, written inline.
					UIProfileInternal.SetFormSetting(Identifier, EntityTypeDialogType.Inspect, DialogSetting.View, !true.Equals(value));
					break;
			}

		}

		#endregion

		/// <summary>
		/// Connect a sub item
		/// </summary>
		/// <param name="modelItem">Model item to connect</param>
		public override void ConnectDmsSubItem(IModelItem modelItem)
		{
			AbstractModelItem item = modelItem as AbstractModelItem;
			// Only unconnected EntityTypeField items are connected; other item kinds are ignored.
			if (item != null && !item.Connected && item is EntityTypeField)
			{
				item.Connect(this);
			}
		}


		/// <summary>
		/// Disconnect a tab from the profile
		/// </summary>
		/// <param name="modelItem">Model item to disconnect</param>
		public override void DisconnectDmsSubItem(IModelItem modelItem)
		{
			AbstractModelItem item = modelItem as AbstractModelItem;
			// Mirrors ConnectDmsSubItem: only connected EntityTypeField items are disconnected.
			if (item != null && item.Connected && item is EntityTypeField)
			{
				item.Disconnect(this);
			}
		}

		/// <summary>
		/// Validate data protected and overloaded method
		/// </summary>
		/// <param name="validateModeDone">Validate mode all so far all done validations</param>
		/// <param name="validateModeToDo">Validate mode to do with this method</param>
		/// <returns>If NULL then valid, if not valid then validate error object</returns>
		protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
		{
			ValidateError rc = null;

			// All checks run only for dependent validation; otherwise the tab counts as valid.
			if ((validateModeToDo & ValidateMode.Dependent) != ValidateMode.None)
			{
                // check existence of CustomUI
			    if (UIProfile == null)
			    {
                    // check existence of CustomUI
                    rc = new ValidateError( ValidateErrorType.Fatal, "", DorraTecWS.FormatString("EntityTypeTab.UIProfileDoesNotExist", Identifier) );
                    // log error
                    string errorText = DorraTecWS.FormatString("DmsUIProfileModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture), Identifier, "", "", rc.Description );
                    CafeLog.WriteMessage(LogType.FunctionalError, errorText, false);
                }
                else
			    {
                    // check if default profile tab exists
                    if (!UIProfile.IsDefaultProfile)
                    {
                        ITab defaultTab = DefaultProfileTab;
                        if (defaultTab == null)
                        {
                            rc = new ValidateError(ValidateErrorType.Fatal, "", DorraTecWS.FormatString("EntityTypeTab.DefaultTabDoesNotExist", Identifier));
                            // log error
                            string errorText = DorraTecWS.FormatString("DmsUIProfileModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture), Identifier, UIProfile.Identifier, Project.DisplayIdentifier, rc.Description);
                            CafeLog.WriteMessage(LogType.FunctionalError, errorText, false);                            
                        }
                    }
			    }

                // check self
			    if (rc == null)
			    {
			        rc = ValidateDmsObject();
			    }
                // check fields
                if (rc == null)
			    {
			        rc = Fields.Validate(validateModeToDo, false);
			    }
                // check tabs
                if (rc == null)
                {
                    rc = Tabs.Validate(validateModeToDo, false);
                }

            }

            return rc;
		}

		/// <summary>
		/// Order items in esc collections
		/// </summary>
		/// <param name="col">The collection</param>
		public override void OrderDmsCollection(IModelItemCollection col)
		{
			// Assumes every collection passed in implements IModelItemCollectionInternal.
			IModelItemCollectionInternal collInterna = col as IModelItemCollectionInternal;
			// Only the field collection is written back; its current order becomes the stored list
			// of field identifiers.
			if (collInterna.SourceName == AttrNameFields)
			{
				System.Collections.ArrayList fields = new System.Collections.ArrayList();
				foreach( IField field in col)
				{
					fields.Add(field.Identifier);
				}
				UIProfileInternal.SetProfileSetting(this.Identifier, EntityTypeSetting.Fields, fields);
			}
		}

        public void AddToCustProfile()
        {
            // first time we add a Tab we have to initialize the fields of the tab 
            //this is the case if Tab was newly created with info from DataDict
            //the tab will have the "matching" fields from DataDict as children
            //and the InitialValues for the fields are these found in DataDict
            if (initNeeded && !initDone)
            {
                // entity type exists
                UIProfileInternal.SetProfileSetting(Identifier, EntityTypeSetting.Undefined, Profile.Value.UNDEFINED);
                // Undefined is written first as UNDEFINED and then as true; both writes are kept
                // in this order.
                UIProfileInternal.SetProfileSetting(Identifier, EntityTypeSetting.Undefined, true);

                foreach (AbstractAttribute attribute in Attributes)
                {
                    if (attribute is ModelItemCollectionValue)
                    {
                        //we don't want to add the "special" collection attributes
                        continue;
                    }

                    object sourceValue = null;

                    object attributeValue = OnReadAttributeValueFromSource(attribute, null, ReadAttributeValueMode.Source, ref sourceValue);
                    // Only attributes the profile really holds are taken over; null or UNDEFINED
                    // leave the attribute's own initial value in place.
                    if (sourceValue != null && sourceValue != Profile.Value.UNDEFINED)
                    {
                        // do not overwrite identifier or displayedItem attribute
                        //       fields because they will get updated during adding the fields to cust. profile
                        //       and it would cause problems when the same tab is added too the profile more than one in this session
                        //       the tab and the fields would have different formIds as in the customui
                        //       and so the fields and the tab would have different formIds
                        if (!"Identifier".Equals(attribute.Name) &&
                            !"DisplayedItem".Equals(attribute.Name) &&
                            !AttrNameFields.Equals(attribute.Name) &&
                            !AttrNameUseDefaultNewVisibility.Equals(attribute.Name) &&
                            !AttrNameUseDefaultEditVisibility.Equals(attribute.Name) &&
                            !AttrNameUseDefaultInspectVisibility.Equals(attribute.Name))
                        {
                            // Identifier, DisplayedItem, Fields and the three visibility flags are
                            // left out; all others become the new initial value.
                            attribute.InitialValue = attributeValue;
                        }
                    }
                }
                // Set last so a second call for the same tab skips initialisation.
                initDone = true;
            }
            else
            {
                //entity type already exists but user selected entityType again for preselect of some
                //fields from existing profile for Tab
                UIProfileInternal.SetProfileSetting(Identifier, EntityTypeSetting.Undefined, false);
                // Written false then true, which makes the profile record the entity type again
                // even if it was already present.
                UIProfileInternal.SetProfileSetting(Identifier, EntityTypeSetting.Undefined, true);
            }
            // The tab identifier is added to the application-level Tabs list under an empty key in
            // every case.
            UIProfileInternal.AddProfileSettingValue("", APPSetting.Tabs, Identifier);
        }

        public void RemoveFromCustProfile()
        {
            // Fields are reset to UNDEFINED before the entity type is marked false and the tab is
            // taken off the Tabs list.
            UIProfileInternal.SetProfileSetting(Identifier, EntityTypeSetting.Fields, Profile.Value.UNDEFINED);
            UIProfileInternal.SetProfileSetting(Identifier, EntityTypeSetting.Undefined, false);
            UIProfileInternal.RemoveProfileSettingValue("", APPSetting.Tabs, Identifier);
        }

        /// <summary>
        /// Update model item
        /// </summary>
        /// <param name="item">Item</param>
        /// <param name="copyMode">Copy mode</param>
        /// <returns>If true success</returns>
        public override bool UpdateFrom(IModelItem item, CopyMode copyMode)
        {
            bool rc = base.UpdateFrom(item, copyMode);
            // reset the tab references of the fields to this tab newly created instance
            foreach (EntityTypeField field in Fields)
            {
                field.Tab = this;
            }

            return rc;
        }

        public void SetAttributesToUseDefault(bool recursive)
        {
            // Resets every form type's visibility to default, then clears per-field read-only,
            // mandatory and default-value overrides; child tabs only when recursive.
            foreach (FormType formType in Enum.GetValues(typeof(FormType)))
            {
                SetUseDefaultVisibility(formType, true);
            }

            foreach (IField field in Fields)
            {
                foreach (FormType formType in Enum.GetValues(typeof(FormType)))
                {
                    IFieldDescriptor fd = field.GetFieldDescriptor(formType);
                    if (fd != null)
                    {
                        fd.IsReadOnly = TriState.Undefined;
                        fd.IsMandatory = TriState.Undefined;
                        fd.UseDefaultDefaultValue = true;
                    }
                }
            }

            if (recursive)
            {
                foreach (ITab childTab in Tabs)
                {
                    childTab.SetAttributesToUseDefault(true);
                }
            }
        }

		#region ITab implementation

		public override IModelItem ReferencedModelItem
		{
			get { return DisplayedItem; }
		}

        public IEnumerable<ITab> GetTabs(bool recursive, bool bottomUp)
        {
            // This tab has no child tabs of its own to enumerate, so the sequence is always empty.
            yield break;
        }

		/// <summary>
		/// Gets the display name of this <see cref="ITab"/>.
		/// </summary>
		public virtual string DisplayName
		{
            get { return DisplayedItem.DisplayName; }
		}
		#endregion

		#region ITypeTab implementation

		public IType DisplayedItem
		{
			get { return GetAttributeValue("DisplayedItem") as IType; }
		}

		public IModelItemCollection<IField> Fields
		{
			get { return GetAttributeValue(AttrNameFields) as IModelItemCollection<IField>; }
		}

        public IModelItemCollection<ITab> Tabs
        {
            get { return GetAttributeValue("Tabs") as IModelItemCollection<ITab>; }
        }

        public bool GetUseDefaultVisibility(FormType formType)
		{
			switch (formType)
			{
				case FormType.New:
					// Direct cast: the attribute must hold a bool; the initial value is false.
					return (bool)GetAttributeValue(AttrNameUseDefaultNewVisibility);
				case FormType.Edit:
					return (bool)GetAttributeValue(AttrNameUseDefaultEditVisibility);
				case FormType.Inspect:
					return (bool)GetAttributeValue(AttrNameUseDefaultInspectVisibility);
                default:
					return false;
			}
		}

		public void SetUseDefaultVisibility(FormType formType, bool value)
		{
			switch (formType)
			{
				case FormType.New:
					SetAttributeValue(AttrNameUseDefaultNewVisibility, value);
					break;
				case FormType.Edit:
					SetAttributeValue(AttrNameUseDefaultEditVisibility, value);
					break;
				case FormType.Inspect:
					SetAttributeValue(AttrNameUseDefaultInspectVisibility, value);
					break;
			}
		}

		public bool GetShowFullTextField(FormType formType)
		{
			// not supported by current profile editor
			return false;
		}

		public void SetShowFullTextField(FormType formType, bool value)
		{
			// not supported by current profile editor
		}

        public object FetchLimit
        {
            get { return GetAttributeValue("FetchLimit"); }
            set { SetAttributeValue("FetchLimit", value); }
        }

        public IList HitListSortOrder
        {
            get { return GetAttributeValue("HitlistSortOrder") as IList; }
            set { SetAttributeValue("HitlistSortOrder", value); }
        }

        public bool CaseInsensitiveSearch
        {
            get { return false; }
            set {  /* not supported */ }
        }

        public bool BatchEditingEnabled
        {
            get { return false; }
            set { /* not supported */ }
        }
#endregion
#region IType implementation

		public override string TypeText
		{
			get { return DorraTec.GetString("DisplayType.EntityType"); }
		}

        public ITab DefaultProfileTab
        {
            get
            {
                // The result is cached on first use and is not looked up again, even if the
                // profiles change later.
                if(defaultProfileTab == null)
                {
                    if (UIProfile.IsDefaultProfile)
                    {
                        //we are in default profile so this tab is the default tab
                        defaultProfileTab = this;
                    }
                    else
                    {
                        foreach (ITab tab in UIProfile.DefaultUIProfile.GetTabs(true, false))
                        {
                            if ( tab is IEntityTypeTab )
                            {
                                IEntityTypeTab etTab = tab as IEntityTypeTab;
                                // Tabs are matched by reference equality of the entity type, not
                                // by identifier.
                                if (etTab.ReferencedEntityType == this.DisplayedItem)
                                {
                                    defaultProfileTab = tab;
                                    break;
                                }
                            }
                        }
                    }
                }
                return defaultProfileTab;
            }
        }
        #endregion

        /// <summary>
        /// Overwritten ToString
        /// </summary>
        /// <returns>String value</returns>
        public override String ToString()
        {
            return DisplayIdentifier;
        }

    }
}

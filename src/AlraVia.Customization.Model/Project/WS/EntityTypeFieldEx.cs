/*
 * EntityTypeFieldEx models one field on an entity-type tab of a UI profile. It stores only an
 * identifier, a read-only field type and a collection of field descriptors. Formatting settings
 * are derived attributes: they are read from and written to the UI profile entry whose key is the
 * field's Identifier. References to the property descriptor, tab, UI profile and default-profile
 * field are resolved when requested, from an explicitly set value first and then from the parent
 * chain or the tab's entity type. Connect and Disconnect cascade to the field descriptors, and
 * InitFieldDescriptors creates one descriptor per form type when the collection is empty.
 */
using System;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.Customization.Model.WS;
using AlraVia.Cafe.Util;

namespace AlraVia.Customization.Model.Project.WS
{
	public class EntityTypeFieldEx : NonEntityProjectPart, IField
	{
		public EntityTypeFieldEx()
		{
			Init();
		}

		/// <summary>
		/// Tab may be null; the Tab getter then falls back to the nearest ITab parent. The Tab
		/// assignment happens while StateLocked is true, and the flag is cleared again afterwards.
		/// </summary>
		public EntityTypeFieldEx(string identifier, ModelItemState state, IEntityTypeTab tab = null) :
			base(identifier, state)
		{
			StateLocked = true;
			Init();
			this.Tab = tab;
			StateLocked = false;
		}
		
		/// <summary>
		/// The serializer is set on ItemType only when none is set yet, so an existing one is kept.
		/// Both constructors call this before any attribute is read through the serializer.
		/// </summary>
		private void Init()
		{
			if(ItemType.Serializer == null)
				ItemType.Serializer = new UIProfileEntityTypeFieldSerializer();
		}

		/// <summary>
		/// FieldType defaults to FieldType.Property and is read-only; nothing in this class changes
		/// it after construction. Derived attributes get their values from
		/// OnGetDerivedAttributeValue, and dynamic references from
		/// OnGetDynamicReferenceAttributeValue.
		/// </summary>
		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			AddAttribute(attributeCollection, "Identifier", typeof(string), false, PersistenceMode.PersistentMember, null, false, Accessibility.None, true, false, false, null);
			AddAttribute(attributeCollection, "FieldType", typeof(FieldType), false, PersistenceMode.PersistentMember, FieldType.Property, false, Accessibility.ReadOnly, true, false, false, null);
			AddDerivedAttribute(attributeCollection, "DataType", typeof(DataType), DataType.None, false, false, null);

			AddDynamicReferenceAttribute(attributeCollection, "PropertyDescriptor", typeof(IPropertyDescriptor), false);
			AddDynamicReferenceAttribute(attributeCollection, "DefaultProfileField", typeof(IField), false);
			AddDynamicReferenceAttribute(attributeCollection, "UIProfile", typeof(IUIProfile), false);
			AddDynamicReferenceAttribute(attributeCollection, "Tab", typeof(ITab), false);

			// These eight attributes are forwarded to the UI profile entry keyed by Identifier, in
			// both OnGetDerivedAttributeValue and OnSetDerivedAttributeValue.
			AddDerivedAttribute(attributeCollection, "DateFormat", null, null, false, false, null);
			AddDerivedAttribute(attributeCollection, "TimeFormat", null, null, false, false, null);
			AddDerivedAttribute(attributeCollection, "DateTimeFormat", null, null, false, false, null);
			AddDerivedAttribute(attributeCollection, "ShowGroupingSeparatorDecimal", null, null, false, false, null);
			AddDerivedAttribute(attributeCollection, "FillToPrecisionDecimal", null, null, false, false, null);
			AddDerivedAttribute(attributeCollection, "ShowGroupingSeparatorInteger", null, null, false, false, null);
			AddDerivedAttribute(attributeCollection, "FillToPrecisionInteger", null, null, false, false, null);
			AddDerivedAttribute(attributeCollection, "PrimitiveTypeToDisplay", null, null, false, false, null);

			// This collection is filled either by the serial reader in
			// OnReadAttributeValueFromSource or by InitFieldDescriptors.
			AddGenericModelItemCollectionAttribute(attributeCollection, "FieldDescriptors", typeof(IFieldDescriptor), PersistenceMode.PersistentSubEntity, ModelItemCollectionKeyMode.UseKeyAtttribute, false, false, true, false, Accessibility.ReadOnly, true, true, false);
		}
		
		/// <summary>
		/// Connects this object for use.
		/// </summary>
		public override void Connect(IModelItem parentModelItem)
		{
			// The guard makes a repeated Connect a no-op. The base connect runs before the
			// descriptors are connected to this item.
			if (!Connected)
			{
				base.Connect(parentModelItem);
				foreach(IFieldDescriptor modelItem in this.FieldDescriptors)
				{
					ConnectSubItem(modelItem);
				}
			}
		}

		/// <summary>
		/// Disconnects this object and releases all dependencies.
		/// </summary>
		public override void Disconnect(IModelItem parentModelItem)
		{
			// Teardown runs in the reverse order of Connect: the descriptors are disconnected
			// first, as reversible, and then the base.
			if (Connected)
			{
				// Disconnect sub items
				foreach (IFieldDescriptor modelItem in this.FieldDescriptors)
				{
					DisconnectSubItem(modelItem, true);
				}
				base.Disconnect(parentModelItem);
			}
		}
		
		/// <summary>
		/// Connects sub modelItem to this instance.
		/// </summary>
		public override void ConnectSubItem(IModelItem modelItem)
		{
			AbstractModelItem subModelItem = modelItem as AbstractModelItem;
			// Only items that are AbstractModelItem instances, implement IFieldDescriptor and are
			// not yet connected are connected; any other item is ignored without an error.
			if(subModelItem != null && !subModelItem.Connected && modelItem is IFieldDescriptor)
				subModelItem.Connect(this);
		}
		
		/// <summary>
		/// Disconnects sub modelItem from this instance.
		/// </summary>
		public override void DisconnectSubItem(IModelItem modelItem, bool reversible)
		{
			AbstractModelItem subModelItem = modelItem as AbstractModelItem;
			if(subModelItem != null && subModelItem.Connected && modelItem is IFieldDescriptor)
				subModelItem.Disconnect(this);
		}

		/// <summary>
		/// Compares this instance with another field instance.
		/// </summary>
		public override bool CompareWith(IModelItem item, CopyMode copyMode)
		{
			// The extra checks run only when the base comparison already matched.
			// PropertyDescriptor is compared by reference, while the tabs are compared by
			// Identifier.
			bool result = base.CompareWith(item, copyMode);
			if(result)
			{
				EntityTypeFieldEx entityTypeField = item as EntityTypeFieldEx;
				if (this.PropertyDescriptor != entityTypeField.PropertyDescriptor || 
					this.Tab.Identifier != entityTypeField.Tab.Identifier || 
					this.FieldType != entityTypeField.FieldType || this.TabType != entityTypeField.TabType)
					result = false;
			}
			return result;
		}


		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			object valueFromSource = null;
			bool harvestingChanges = false;
			// FieldDescriptors are loaded by the serializer's sub-reader into the supplied
			// collection; every other attribute is handled by the base class.
			switch (modelItemAttribute.SourceName)
			{
				case "FieldDescriptors":
					IModelObjectSerializer subItemSerializer = ItemType.Serializer;
					SerialReader readerForSerialization = subItemSerializer.GetSerializer(modelItemAttribute.SourceName) as SerialReader;

					// This field's Identifier is passed to the reader as the key under which its
					// descriptors are stored.
					readerForSerialization.Load(modelItemCollection, this, this.Identifier);
					harvestingChanges = true; // Harvest changes after reading
					valueFromSource = modelItemCollection;
					break;
				default:
					valueFromSource = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}
			// One OnChanged call after loading records all changes the reader made to the
			// collection.
			if (harvestingChanges)
				modelItemCollection.OnChanged(); // Harvest the changes done by SerialReader

			return valueFromSource;
		}

		protected override object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)
		{
			object valueToGet = null;
			switch (modelItemAttribute.Name)
			{
				// The result is DataType.Unknown unless the field is a Property whose property
				// type is primitive. For example, a field bound to a relation descriptor yields
				// Unknown.
				case "DataType":
					valueToGet = DataType.Unknown;
					if (this.FieldType == FieldType.Property)
					{
						// set datatype
						IPrimitiveType primitiveType = this.PropertyType as IPrimitiveType;
						if (primitiveType != null)
							valueToGet = primitiveType.DataType;
					}
					break;

				case "DateFormat":
					// Each format is taken from the profile entry whose key is this field's
					// Identifier. With no entry a format is null and a TriState setting UseDefault.
					IUIProfile profileDF = this.UIProfile;
					// UIProfile resolves to the explicit value or the nearest IUIProfile parent.
					// The indexer lookup uses the field's Identifier as the key.
					IUIProfilePropertyType uiProfilePropertyTypeDF = profileDF.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypeDF != null)
						valueToGet = uiProfilePropertyTypeDF.DateFormat;
					break;

				case "TimeFormat":
					IUIProfile profileTF = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypeTF = profileTF.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypeTF != null)
						valueToGet = uiProfilePropertyTypeTF.TimeFormat;
					break;

				case "DateTimeFormat":
					IUIProfile profileDTF = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypeDTF = profileDTF.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypeDTF != null)
						valueToGet = uiProfilePropertyTypeDTF.DateTimeFormat;
					break;

				case "ShowGroupingSeparatorDecimal":
					valueToGet = TriState.UseDefault;
					IUIProfile profileGSD = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypeGSD = profileGSD.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypeGSD != null)
						valueToGet = uiProfilePropertyTypeGSD.ShowGroupingSeparatorDecimal;
					break;

				case "FillToPrecisionDecimal":
					valueToGet = TriState.UseDefault;
					IUIProfile profileFTPD = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypeFTPD = profileFTPD.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypeFTPD != null)
						valueToGet = uiProfilePropertyTypeFTPD.FillToPrecisionDecimal;
					break;

				case "ShowGroupingSeparatorInteger":
					valueToGet = TriState.UseDefault;
					IUIProfile profileGSI = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypeGSI = profileGSI.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypeGSI != null)
						valueToGet = uiProfilePropertyTypeGSI.ShowGroupingSeparatorInteger;
					break;

				case "FillToPrecisionInteger":
					valueToGet = TriState.UseDefault;
					IUIProfile profileFTPI = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypeFTPI = profileFTPI.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypeFTPI != null)
						valueToGet = uiProfilePropertyTypeFTPI.FillToPrecisionInteger;
					break;

				// The attribute name differs from the profile member it maps to:
				// PrimitiveTypeToDisplay reads PrimitiveTypeIdentifierToDisplay.
				case "PrimitiveTypeToDisplay":
					IUIProfile profilePTTD = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypePTTD = profilePTTD.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypePTTD != null)
						valueToGet = uiProfilePropertyTypePTTD.PrimitiveTypeIdentifierToDisplay;
					break;

				default:
					valueToGet = base.OnGetDerivedAttributeValue(modelItemAttribute);
					break;
			}
			return valueToGet;
		}

		protected override void OnSetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute, object value)
		{
			// When the profile has no entry for this Identifier, the value is dropped without an
			// error. String settings use "as string", so a non-string value is stored as null.
			// TriState settings are unboxed with a cast, so a null or non-TriState value throws.
			switch (modelItemAttribute.Name)
			{
				case "DateFormat":
					IUIProfile profileDF = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypeDF = profileDF.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypeDF != null)
						uiProfilePropertyTypeDF.DateFormat = value as string;
					break;

				case "TimeFormat":
					IUIProfile profileTF = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypeTF = profileTF.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypeTF != null)
						uiProfilePropertyTypeTF.TimeFormat = value as string;
					break;

				case "DateTimeFormat":
					IUIProfile profileDTF = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypeDTF = profileDTF.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypeDTF != null)
						uiProfilePropertyTypeDTF.DateTimeFormat = value as string;
					break;

				case "ShowGroupingSeparatorDecimal":
					IUIProfile profileGSD = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypeGSD = profileGSD.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypeGSD != null)
						uiProfilePropertyTypeGSD.ShowGroupingSeparatorDecimal = (TriState)value;
					break;

				case "FillToPrecisionDecimal":
					IUIProfile profileFTPD = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypeFTPD = profileFTPD.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypeFTPD != null)
						uiProfilePropertyTypeFTPD.FillToPrecisionDecimal = (TriState)value;
					break;

				case "ShowGroupingSeparatorInteger":
					IUIProfile profileGSI = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypeGSI = profileGSI.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypeGSI != null)
						uiProfilePropertyTypeGSI.ShowGroupingSeparatorInteger = (TriState)value;
					break;

				case "FillToPrecisionInteger":
					IUIProfile profileFTPI = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypeFTPI = profileFTPI.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypeFTPI != null)
						uiProfilePropertyTypeFTPI.FillToPrecisionInteger = (TriState)value;
					break;

				case "PrimitiveTypeToDisplay":
					IUIProfile profilePTTD = this.UIProfile;
					IUIProfilePropertyType uiProfilePropertyTypePTTD = profilePTTD.UIProfilePropertyTypes[this.Identifier];
					if (uiProfilePropertyTypePTTD != null)
						uiProfilePropertyTypePTTD.PrimitiveTypeIdentifierToDisplay = value as string;
					break;

				default:
					base.OnSetDerivedAttributeValue(modelItemAttribute, value);
					break;
			}
		}

		/// <summary>
		/// Gets the property value for the specified modelItemAttribute.
		/// </summary>
		protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
		{
			IModelItem dynamicReference = null;
			switch (modelItemAttribute.Name)
			{
				// The lookup order is: the explicitly set value, then the entity type's primitive
				// descriptors, then its relation descriptors, then the project's cross data
				// dictionary relation descriptors. All are matched by this field's Identifier. The
				// result stays null when there is no Tab or no referenced entity type.
				case "PropertyDescriptor":
					// Search EntityType
					dynamicReference = modelItemAttribute.ValueInternal as IModelItem;
					if (dynamicReference == null && this.Tab != null)
					{
						// The tab is expected to be an IEntityTypeTab.
						IEntityTypeTab entityTypeTab = this.Tab as IEntityTypeTab;
						IEntityType entityType = entityTypeTab.ReferencedEntityType;

						if (entityType != null)
						{
							dynamicReference = entityType.PrimitiveDescriptors.GetItemByIdentifier(this.Identifier);
							if (dynamicReference == null)
							{
								dynamicReference = entityType.RelationDescriptors.GetItemByIdentifier(this.Identifier);
							}
							if (dynamicReference == null)
							{
								// Search CrossDatadictonary relation descriptors
								IProject project = this.Project;
								// The project entity type is found through the referenced entity
								// type's own Identifier, not the field's.
								IProjectEntityType projectEntityType = project.ProjectEntityTypes.GetItemByIdentifier(entityType.Identifier) as IProjectEntityType;
								dynamicReference = projectEntityType.CrossDataDictionaryRelationDescriptors.GetItemByIdentifier(this.Identifier);
							}
						}
					}
					break;

				// UIProfile and Tab resolve the same way: the explicitly set value, or else the
				// nearest parent of that interface type.
				case "UIProfile":
					dynamicReference = modelItemAttribute.ValueInternal as IModelItem;
					if (dynamicReference == null)
						dynamicReference = GetParentItemOfType(this, typeof(IUIProfile));
					break;

				case "Tab":
					dynamicReference = modelItemAttribute.ValueInternal as IModelItem;
					if (dynamicReference == null)
						dynamicReference = GetParentItemOfType(this, typeof(ITab));
					break;

				// A field on the default profile tab is its own default-profile field. Otherwise
				// the first field on the default tab with TabType.Normal, the same Identifier and
				// the same FieldType is used. The result is null when there is no default tab or
				// no field matches.
				case "DefaultProfileField":
					dynamicReference = modelItemAttribute.ValueInternal as IModelItem;
					if (dynamicReference == null)
					{
						ITab defaultTab = this.Tab.DefaultProfileTab;
						if (defaultTab != null)
						{
							if (defaultTab == this.Tab)
								dynamicReference = this;
							else
							{
								foreach (IField field in defaultTab.Fields)
								{
									if (field.TabType == TabType.Normal &&
										field.Identifier == this.Identifier &&
										field.FieldType == this.FieldType)
									{
										dynamicReference = field;
										break;
									}
								}
							}
						}
					}
					break;

				default:
					dynamicReference = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);
					break;
			}

			return dynamicReference;
		}

		/// <summary>
		/// Validates this item. See <see cref="AlraVia.Cafe.Model.ValidateHelper"/> for further details.
		/// </summary>
		/// <returns>ValidateError describing the validation error, or null if no error found.</returns>
		protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
		{
			ValidateError validateError = null;

			// The check runs only in the Preprocess pass. A field in a non-default profile must
			// have a counterpart in the default profile, which OnValidate looks up through
			// DefaultProfileField.
			if ((validateModeToDo & ValidateMode.Preprocess) != 0)
			{
				if (!this.Tab.UIProfile.IsDefaultProfile && this.DefaultProfileField == null)
				{
					validateError = new ValidateError(ValidateErrorType.Invalid, "", DorraTecWS.FormatString("EntityTypeField.DefaultFieldDoesNotExist", Identifier));
					// The message names the type text in lower case, the field, the profile and
					// the project, and it is logged as forced output in addition to being
					// returned.
					string errorText = DorraTecWS.FormatString("DmsUIProfileModelItem.ErrorText.ValidationError", TypeText.ToLower(System.Globalization.CultureInfo.InvariantCulture), Identifier, this.Tab.UIProfile.Identifier, this.Project.DisplayIdentifier, validateError.Description);
					CafeLog.WriteMessage(LogType.ForcedOutput, errorText, false);
				}
			}
			return validateError;
		}

		protected override void OnReferencedModelItemChanged(IModelItem baseItem, ChangeMode changeMode)
		{
			// For a Reference field, the Identifier follows the referenced item's identifier when
			// it changes. OnChanged is raised in every case.
			if (this.FieldType == FieldType.Reference && this.Identifier != baseItem.Identifier)
				this.Identifier = baseItem.Identifier;

			OnChanged();
		}

		#region IModelItem Members

		/// <summary>
		/// Gets a unique identifier for this instance. This expression is session-unique.
		/// </summary>
		public override string HashKey
		{
			get
			{
				// For example, Identifier "Name" with FieldType.Property gives "NameProperty", so
				// the same identifier with a different field type gets a different key.
				return this.Identifier + this.FieldType.ToString();
			}
		}

		/// <summary>
		/// Gets a display identifier for this instance.
		/// </summary>
		public override string DisplayIdentifier
		{
			get
			{
				string displayIdentifier = null;
				// When the property type cannot be resolved, the display text is extracted from
				// the raw Identifier attribute instead.
				if (this.PropertyType != null)
					displayIdentifier = this.PropertyType.DisplayIdentifier;
				else
					displayIdentifier = ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(this.GetAttributeValue("Identifier") as string);
				return displayIdentifier;
			}
		}

		/// <summary>
		/// Gets the display name for the concrete model item type.
		/// </summary>
		public override string TypeText
		{
			get
			{
				// Only Property fields are split into primitive and relation text, and a Property
				// whose type does not resolve counts as a relation. Every other field type gets
				// the unknown-type text.
				switch (this.FieldType)
				{
					case FieldType.Property:
						if (this.PropertyType is IPrimitiveType)
							return DorraTecWS.GetString("EntityTypeField.PrimitiveTypeName");
						else
							return DorraTecWS.GetString("EntityTypeField.RelationTypeName");
				}
				return DorraTecWS.GetString("EntityContainerField.UnknownTypeName");
			}
		}

		/// <summary>
		/// Gets the item referenced by this instance.
		/// </summary>
		public override IModelItem ReferencedModelItem
		{
			get
			{
				// The result is the descriptor's property type, or null while the descriptor is
				// unresolved.
				IPropertyType propertyType = null;
				if (this.PropertyDescriptor != null)
					propertyType = this.PropertyDescriptor.PropertyType;

				return propertyType;
			}
		}
		#endregion

		/// <summary>
		/// Gets the name/type of the Field.
		/// </summary>
		public FieldType FieldType
		{
			get { return (FieldType)GetAttributeValue("FieldType"); }
		}

		/// <summary>
		/// Gets the containing <see cref="Tab"/> this field belongs to.
		/// </summary>
		public ITab Tab
		{			
			get
			{
				return GetAttributeValue("Tab") as ITab;
			}
			set 
			{ 
				SetAttributeValue("Tab", value);
			}
		}

		/// <summary>
		/// Gets the tab type of the containing tab.
		/// </summary>
		public TabType TabType
		{
			get
			{
				// This is always Normal for this class, which matches the TabType filter that
				// DefaultProfileField applies when searching the default tab.
				return TabType.Normal;
			}
		}

		/// <summary>
		/// Gets the <see cref="PropertyType"/> this Field belongs to.
		/// </summary>
		public IPropertyType PropertyType
		{
			get
			{
				IPropertyDescriptor propertyDescriptor = PropertyDescriptor;
				return propertyDescriptor != null ? propertyDescriptor.PropertyType : null;
			}
		}

		/// <summary>
		/// Gets the entity type name of the field if it belongs to an entity type.
		/// </summary>
		public string EntityTypeDisplayIdentifier
		{
			get
			{
				// The result is the entity type's display identifier when a primitive or relation
				// descriptor's property type has the same Identifier as this field, and ""
				// otherwise. Cross data dictionary relation descriptors are not searched.
				string entityTypeDisplayIdentifier = "";
				IEntityTypeTab entityTypeTab = this.Tab as IEntityTypeTab;
				IEntityType entityType = entityTypeTab.ReferencedEntityType;
				if (entityType != null)
				{
					string fieldIdentifier = this.Identifier;
					foreach (IPrimitiveDescriptor primitiveDescriptor in entityType.PrimitiveDescriptors)
					{
						if (primitiveDescriptor.PropertyType.Identifier == fieldIdentifier)
						{
							entityTypeDisplayIdentifier = entityType.DisplayIdentifier;
							break;
						}
					}

					if (entityTypeDisplayIdentifier == "")
					{
						foreach (IRelationDescriptor relationDescriptor in entityType.RelationDescriptors)
						{
							if (relationDescriptor.PropertyType.Identifier == fieldIdentifier)
							{
								entityTypeDisplayIdentifier = entityType.DisplayIdentifier;
								break;
							}
						}
					}
				}
				return entityTypeDisplayIdentifier;
			}
		}

		/// <summary>
		/// Gets or sets the date format.
		/// </summary>
		public string DateFormat
		{
			// These accessors go through the derived attributes, so they read and write the UI
			// profile entry rather than state held by this field.
			get { return (string)GetAttributeValue("DateFormat"); }
			set { SetAttributeValue("DateFormat", value); }
		}

		/// <summary>
		/// Gets or sets the time format.
		/// </summary>
		public string TimeFormat
		{
			get { return (string)GetAttributeValue("TimeFormat"); }
			set { SetAttributeValue("TimeFormat", value); }
		}

		/// <summary>
		/// Gets or sets the dateTime format.
		/// </summary>
		public string DateTimeFormat
		{
			get { return (string)GetAttributeValue("DateTimeFormat"); }
			set { SetAttributeValue("DateTimeFormat", value); }
		}

		/// <summary>
		/// Gets or sets whether the grouping separator is shown for decimal values.
		/// </summary>
		public TriState ShowGroupingSeparatorDecimal
		{
			// The cast unboxes the derived value, which is UseDefault when the profile has no
			// entry for this field.
			get { return (TriState)GetAttributeValue("ShowGroupingSeparatorDecimal"); }
			set { SetAttributeValue("ShowGroupingSeparatorDecimal", value); }
		}

		/// <summary>
		/// Gets or sets whether decimal values are filled to their precision.
		/// </summary>
		public TriState FillToPrecisionDecimal
		{
			get { return (TriState)GetAttributeValue("FillToPrecisionDecimal"); }
			set { SetAttributeValue("FillToPrecisionDecimal", value); }
		}

		/// <summary>
		/// Gets or sets whether the grouping separator is shown for integer values.
		/// </summary>
		public TriState ShowGroupingSeparatorInteger
		{
			get { return (TriState)GetAttributeValue("ShowGroupingSeparatorInteger"); }
			set { SetAttributeValue("ShowGroupingSeparatorInteger", value); }
		}

		/// <summary>
		/// Gets or sets whether integer values are filled to their precision.
		/// </summary>
		public TriState FillToPrecisionInteger
		{
			get { return (TriState)GetAttributeValue("FillToPrecisionInteger"); }
			set { SetAttributeValue("FillToPrecisionInteger", value); }
		}

		/// <summary>
		/// gets or sets the primitive type identifier for the elements in the list
		/// </summary>
		public string PrimitiveTypeToDisplay
		{
			get { return (string)GetAttributeValue("PrimitiveTypeToDisplay"); }
			set { SetAttributeValue("PrimitiveTypeToDisplay", value); }
		}

		#region IField Members

		/// <summary>
		/// The identifiers "New", "Edit" and "Inspect" match the FormType.ToString() names that
		/// InitFieldDescriptors uses. Any other form type, or a missing descriptor, gives null.
		/// </summary>
		public IFieldDescriptor GetFieldDescriptor(FormType formType)
		{
			IFieldDescriptor fieldDescriptor = null;
			switch (formType)
			{
				case FormType.New:
					fieldDescriptor = this.FieldDescriptors.GetItemByIdentifier("New") as IFieldDescriptor;
					break;
				case FormType.Edit:
					fieldDescriptor = this.FieldDescriptors.GetItemByIdentifier("Edit") as IFieldDescriptor;
					break;
				case FormType.Inspect:
					fieldDescriptor = this.FieldDescriptors.GetItemByIdentifier("Inspect") as IFieldDescriptor;
					break;
			}
			return fieldDescriptor;
		}

		/// <summary>
		/// Gets the corresponding field in the default profile. May return null if not existent.
		/// </summary>
		public IField DefaultProfileField
		{
			get
			{
				return GetAttributeValue("DefaultProfileField") as IField;
			}
		}

		/// <summary>
		/// Gets the basic type of the <see cref="PropertyDescriptor"/>.
		/// </summary>
		public DataType DataType
		{
			get
			{
				return (DataType)GetAttributeValue("DataType");
			}
		}

		#endregion

		/// <summary>
		/// Gets the property descriptor of this field.
		/// </summary>
		public IPropertyDescriptor PropertyDescriptor
		{
			get
			{
				return GetAttributeValue("PropertyDescriptor") as IPropertyDescriptor;
			}
		}

		/// <summary>
		/// Gets the UI profile this field belongs to.
		/// </summary>
		public IUIProfile UIProfile
		{
			get
			{
				return GetAttributeValue("UIProfile") as IUIProfile;
			}
		}

		/// <summary>
		/// Gets collection of FieldDescriptors, one for each form type.
		/// </summary>
		public IModelItemCollection<IFieldDescriptor> FieldDescriptors
		{
			get
			{
				return GetAttributeValue("FieldDescriptors") as IModelItemCollection<IFieldDescriptor>;
			}
		}

		/// <summary>
		/// This does nothing when any descriptor already exists, so a partial set is not completed.
		/// Otherwise it adds New, Edit and Inspect in that order, and each descriptor is
		/// initialised with InitProperties before it is added.
		/// </summary>
		public void InitFieldDescriptors()
		{
			IModelItemCollection<IFieldDescriptor> fieldDescriptors = this.FieldDescriptors;
			if (fieldDescriptors.Count == 0)
			{
				EntityTypeFieldDescriptorEx fieldDescriptor = null;

				fieldDescriptor = new EntityTypeFieldDescriptorEx(FormType.New.ToString(), ModelItemState.New, this);
				fieldDescriptor.InitProperties();
				fieldDescriptors.Add(fieldDescriptor);

				fieldDescriptor = new EntityTypeFieldDescriptorEx(FormType.Edit.ToString(), ModelItemState.New, this);
				fieldDescriptor.InitProperties();
				fieldDescriptors.Add(fieldDescriptor);

				fieldDescriptor = new EntityTypeFieldDescriptorEx(FormType.Inspect.ToString(), ModelItemState.New, this);
				fieldDescriptor.InitProperties();
				fieldDescriptors.Add(fieldDescriptor);
			}
		}
	}
}

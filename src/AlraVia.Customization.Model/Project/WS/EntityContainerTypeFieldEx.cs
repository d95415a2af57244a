/*
 * Represents one field on an entity-container-type tab of a UI profile, as a model item whose
 * values live in named attributes registered in OnInitAttributes. Values that are not stored are
 * computed on request: OnGetDerivedAttributeValue reads display formats from the enclosing
 * profile's entry for this Identifier, and OnGetDynamicReferenceAttributeValue resolves the
 * property type, profile, tab and matching default-profile field. A flattened field's Identifier
 * is a relation path that CreateFlattenedPropertyList walks into a list of relation types ending
 * in a primitive type. The Query, Hitlist and VersionHistory field descriptors are child items
 * loaded by the serializer and connected and disconnected together with the field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Util.AddIn;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.DataDict.WSExternal;

namespace AlraVia.Customization.Model.Project.WS
{
	/// <summary>
	/// A field whose property type is resolved through the entity container type referenced by its
	/// tab; most members need Tab to be an IEntityContainerTypeTab with a referenced container.
	/// </summary>
	public class EntityContainerTypeFieldEx  : NonEntityProjectPart, IField
	{
		/// <summary>
		/// Used when the item is created empty; Init only installs the serializer, and all
		/// attribute values come from the registered defaults or from loading.
		/// </summary>
		public EntityContainerTypeFieldEx()
			: base()
		{
			this.Init();
		}

		/// <summary>
		/// FieldType and Tab are set while StateLocked is true, and the lock is cleared only after
		/// both assignments are done.
		/// </summary>
		public EntityContainerTypeFieldEx(string identifier, FieldType fieldType, ModelItemState state, IEntityContainerTypeTab tab = null)
			: base(identifier, state)
		{
			this.StateLocked = true;

			Init();

			this.FieldType = fieldType;
			this.Tab = tab;

			this.StateLocked = false;
		}

		/// <summary>
		/// The serializer is attached to ItemType and only when none is set yet, so constructing
		/// more items leaves an existing serializer in place.
		/// </summary>
		private void Init()
		{
			if (this.ItemType.Serializer == null)
				this.ItemType.Serializer = new UIProfileEntityContainerTypeFieldSerializer();
		}

		/// <summary>
		/// Registers every attribute the accessors below read by name. Identifier, FieldType and
		/// PropertyTypeIdentifier are persisted; derived and dynamic-reference attributes are not
		/// stored but computed by the overrides below, so their names must match the case labels
		/// there.
		/// </summary>
		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			this.AddAttribute(attributeCollection, "Identifier", typeof(string), false, PersistenceMode.Persistent, null, false, Accessibility.ReadOnly, true, false, false);
			// A field with no stored FieldType is treated as PrimitiveTypeOrRelationType.
			this.AddAttribute(attributeCollection, "FieldType", typeof(FieldType), false, PersistenceMode.Persistent, FieldType.PrimitiveTypeOrRelationType, false, Accessibility.ReadWrite, true, false, false);
			this.AddAttribute(attributeCollection, "PropertyTypeIdentifier", typeof(string), false, PersistenceMode.Persistent, null, false, Accessibility.ReadWrite, true, false, false);

			AddDerivedAttribute(attributeCollection, "DataType", typeof(DataType), default(DataType), false, false, null);  
			this.AddDynamicReferenceAttribute(attributeCollection, "PropertyType", typeof(IPropertyType), false);
			this.AddDynamicReferenceAttribute(attributeCollection, "DefaultProfileField", typeof(IField), false);
			this.AddDynamicReferenceAttribute(attributeCollection, "UIProfile", typeof(IUIProfile), false);
			this.AddDynamicReferenceAttribute(attributeCollection, "Tab", typeof(ITab), false);
			AddDerivedAttribute(attributeCollection, "FlattenedPropertyTypeList", typeof(IModelItemCollection<IPropertyType>), null, false, false, null);

			AddDerivedAttribute(attributeCollection, "DateFormat", null, null, false, false, null);
			AddDerivedAttribute(attributeCollection, "TimeFormat", null, null, false, false, null);
			AddDerivedAttribute(attributeCollection, "DateTimeFormat", null, null, false, false, null);
			AddDerivedAttribute(attributeCollection, "ShowGroupingSeparatorDecimal", null, null, false, false, null);
			AddDerivedAttribute(attributeCollection, "FillToPrecisionDecimal", null, null, false, false, null);
			AddDerivedAttribute(attributeCollection, "ShowGroupingSeparatorInteger", null, null, false, false, null);
			AddDerivedAttribute(attributeCollection, "FillToPrecisionInteger", null, null, false, false, null);
			AddDerivedAttribute(attributeCollection, "PrimitiveTypeToDisplay", null, null, false, false, null);

			// Not persisted with the field itself; the collection is filled through
			// OnReadAttributeValueFromSource and is keyed by unique identifiers.
			this.AddGenericModelItemCollectionAttribute(attributeCollection, "FieldDescriptors",
                typeof(IFieldDescriptor), PersistenceMode.NonPersistent, ModelItemCollectionKeyMode.Unique, false, false, true, false, Accessibility.ReadWrite, true, true, false);
		}

		/// <summary>
		/// Guarded by Connected, so a repeated call does nothing; the field connects to its parent
		/// first and then connects each descriptor with itself as parent.
		/// </summary>
		public override void Connect(IModelItem parentModelItem)
		{
			if (Connected == false)
			{
				base.Connect(parentModelItem);

				foreach (IFieldDescriptor fieldDescriptor in this.FieldDescriptors)
				{
					this.ConnectSubItem(fieldDescriptor);
				}
			}
		}

		/// <summary>
		/// Runs in the reverse order of Connect: descriptors are disconnected first, reversibly,
		/// and then the field leaves its parent.
		/// </summary>
		public override void Disconnect(IModelItem parentModelItem)
		{
			if (Connected == true)
			{
				foreach (IFieldDescriptor fieldDescriptor in this.FieldDescriptors)
				{
					this.DisconnectSubItem(fieldDescriptor, true);
				}
				base.Disconnect(parentModelItem);
			}
		}

		/// <summary>
		/// Only a not-yet-connected AbstractModelItem that is also an IFieldDescriptor is
		/// connected; any other item is ignored without error.
		/// </summary>
		public override void ConnectSubItem(IModelItem modelItem)
		{
			AbstractModelItem amItem = modelItem as AbstractModelItem; 
			if (amItem != null && amItem.Connected == false &&
				amItem is IFieldDescriptor)
			{
				amItem.Connect(this);
			}
		}

		/// <summary>
		/// Mirrors ConnectSubItem: only a connected field descriptor is disconnected, and the
		/// reversible flag is passed on unchanged.
		/// </summary>
		public override void DisconnectSubItem(IModelItem modelItem, bool reversible)
		{
			AbstractModelItem amItem = modelItem as AbstractModelItem; 
			if (amItem != null && amItem.Connected == true &&
				amItem is IFieldDescriptor)
			{
				amItem.Disconnect(this);
			}
		}

		/// <summary>
		/// Can only narrow the base result. Tabs are compared by Identifier, while PropertyType and
		/// the flattened elements are compared as references; TabType is the same constant on both
		/// sides.
		/// </summary>
		public override bool CompareWith(IModelItem mItem, CopyMode copyMode)
		{
			bool retVal = base.CompareWith(mItem, copyMode);
			if (retVal)
			{
				EntityContainerTypeFieldEx otherField = mItem as EntityContainerTypeFieldEx;

				if (Identifier != otherField.Identifier ||
					PropertyType != otherField.PropertyType ||
					!SamePropertyTypes(FlattenedPropertyTypeList, otherField.FlattenedPropertyTypeList) ||
					Tab.Identifier != otherField.Tab.Identifier ||
					FieldType != otherField.FieldType ||
					TabType != otherField.TabType)
					retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// Two null lists count as equal, one null list does not. Items are compared by reference
		/// and by position, so [A, B] and [B, A] differ at index 0 and give false.
		/// </summary>
		private static bool SamePropertyTypes(IModelItemCollection<IPropertyType> a, IModelItemCollection<IPropertyType> b)
		{
			if (a == null || b == null)
				return a == b;
			if (a.Count != b.Count)
				return false;
			for (int i = 0; i < a.Count; i++)
			{
				if (a[i] != b[i])
					return false;
			}
			return true;
		}

		/// <summary>
		/// Only FieldDescriptors has its own loading; every other attribute uses the base
		/// behaviour.
		/// </summary>
		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection,
			ReadAttributeValueMode readAttributeValueMode)
		{
			object value = null;
			bool collectionChanged = false;

			switch (modelItemAttribute.SourceName)
			{
				case "FieldDescriptors":
					// The descriptors are loaded by the sub-serializer registered under the
					// attribute's source name, given this field as owner and its Identifier as
					// key; OnChanged is raised once after loading.
					IModelObjectSerializer serializer = this.ItemType.Serializer;
					IModelObjectSerializer subSerializer = serializer.GetSerializer(modelItemAttribute.SourceName);

					subSerializer.Load(modelItemCollection, this, this.Identifier);
					collectionChanged = true;

					value = modelItemCollection;
					break;

				default:
					value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}

			if (collectionChanged == true)
				modelItemCollection.OnChanged();
			return value;
		}


		/// <summary>
		/// Computes each derived attribute on every read; the format cases look up this Identifier
		/// in the UIProfile's UIProfilePropertyTypes, so they need UIProfile to resolve.
		/// </summary>
		protected override object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)
		{
			object value = null;
			switch (modelItemAttribute.Name)
			{
				// A QualifierParameter field is always Unknown, and so is any field whose
				// PropertyType is not primitive. For a flattened field PropertyType is the last
				// path element only when it is primitive, so a path ending in a relation also
				// gives Unknown.
				case "DataType":
					value = DataType.Unknown;

					if (this.FieldType == FieldType.PrimitiveTypeOrRelationType ||
						this.FieldType == FieldType.TransientProperty ||
						this.FieldType == FieldType.FlattenedPropertyType)
					{
						IPrimitiveType primitiveType = PropertyType as IPrimitiveType;
						if (primitiveType != null)
							value = primitiveType.DataType;
					}
					break;

				// The format settings come from the profile's entry for this identifier; with no
				// entry a format stays null and a TriState setting is UseDefault.
				case "DateFormat":
					IUIProfile DFuiProfile = this.UIProfile;
					IUIProfilePropertyType DFuiPropertyType = DFuiProfile.UIProfilePropertyTypes[this.Identifier];
					if (DFuiPropertyType != null)
					{
						value = DFuiPropertyType.DateFormat;
					}
					break;

				case "TimeFormat":
					IUIProfile TFuiProfile = this.UIProfile;
					IUIProfilePropertyType TFuiPropertyType = TFuiProfile.UIProfilePropertyTypes[this.Identifier];
					if (TFuiPropertyType != null)
					{
						value = TFuiPropertyType.TimeFormat;
					}
					break;

				case "DateTimeFormat":
					IUIProfile DTFuiProfile = this.UIProfile;
					IUIProfilePropertyType DTFuiPropertyType = DTFuiProfile.UIProfilePropertyTypes[this.Identifier];
					if (DTFuiPropertyType != null)
					{
						value = DTFuiPropertyType.DateTimeFormat;
					}
					break;

				case "ShowGroupingSeparatorDecimal":
					// The TriState defaults are set before the lookup so that a missing profile
					// entry yields UseDefault instead of null.
					value = TriState.UseDefault;
					IUIProfile SGSDuiProfile = this.UIProfile;
					IUIProfilePropertyType SGSDuiPropertyType = SGSDuiProfile.UIProfilePropertyTypes[this.Identifier];
					if (SGSDuiPropertyType != null)
					{
						value = SGSDuiPropertyType.ShowGroupingSeparatorDecimal;
					}
					break;

				case "FillToPrecisionDecimal":
					value = TriState.UseDefault;
					IUIProfile FTPDuiProfile = this.UIProfile;
					IUIProfilePropertyType FTPDuiPropertyType = FTPDuiProfile.UIProfilePropertyTypes[this.Identifier];
					if (FTPDuiPropertyType != null)
					{
						value = FTPDuiPropertyType.FillToPrecisionDecimal;
					}
					break;

				case "ShowGroupingSeparatorInteger":
					value = TriState.UseDefault;
					IUIProfile SGSIuiProfile = this.UIProfile;
					IUIProfilePropertyType SGSIuiPropertyType = SGSIuiProfile.UIProfilePropertyTypes[this.Identifier];
					if (SGSIuiPropertyType != null)
					{
						value = SGSIuiPropertyType.ShowGroupingSeparatorInteger;
					}
					break;

				case "FillToPrecisionInteger":
					value = TriState.UseDefault;
					IUIProfile FTPIuiProfile = this.UIProfile;
					IUIProfilePropertyType FTPIuiPropertyType = FTPIuiProfile.UIProfilePropertyTypes[this.Identifier];
					if (FTPIuiPropertyType != null)
					{
						value = FTPIuiPropertyType.FillToPrecisionInteger;
					}
					break;

				// A stored value wins. Otherwise a flattened field builds the list from its
				// Identifier used as a path, and any other field gets an empty non-unique
				// collection, so this case never returns null.
				case "FlattenedPropertyTypeList":
					value = modelItemAttribute.ValueInternal as IModelItemCollection<IPropertyType>;

					if (value != null)
						break;

					if (FieldType == FieldType.FlattenedPropertyType)
					{
						value = this.CreateFlattenedPropertyList(this.Identifier, this.Tab);
					}
					else
					{
						value = new ModelItemCollection<IPropertyType>(ModelItemCollectionKeyMode.NonUnique, true);
					}
					break;
				// Returns the profile entry's primitive type identifier, or null when the profile
				// has no entry for this Identifier.
				case "PrimitiveTypeToDisplay":
					IUIProfile PRTuiProfile = this.UIProfile;
					IUIProfilePropertyType PRTuiPropertyType = PRTuiProfile.UIProfilePropertyTypes[this.Identifier];
					if (PRTuiPropertyType != null)
					{
						value = PRTuiPropertyType.PrimitiveTypeIdentifierToDisplay;
					}
					break;

				default:
					value = base.OnGetDerivedAttributeValue(modelItemAttribute);
					break;
			}

			return value;
		}

		/// <summary>
		/// Each case first returns a value already held in ValueInternal and only computes a
		/// reference when none is set.
		/// </summary>
		protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
		{
			IModelItem retVal = null;

			switch (modelItemAttribute.Name)
			{
				case "PropertyType":
					retVal = modelItemAttribute.ValueInternal as IModelItem;

					if (retVal != null)
						break;

					// Entity types are searched in container order, and within each one the
					// primitive descriptors before the relation descriptors. The first hit ends
					// the search, so an identifier that is a relation in the first type and a
					// primitive in the second resolves to the relation's type. Field types not
					// listed here give null.
					switch (this.FieldType)
					{
						case FieldType.PrimitiveTypeOrRelationType:
						case FieldType.QualifierParameter:
						case FieldType.TransientProperty:
							IEntityContainerTypeTab theTab = this.Tab as IEntityContainerTypeTab;

							IEntityContainerType ect = theTab.ReferencedEntityContainerType;

							foreach (IEntityType et in ect.EntityTypes)
							{
								IPropertyDescriptor pd = et.PrimitiveDescriptors.GetItemByIdentifier(this.Identifier) as IPropertyDescriptor;
								if (pd == null)
									pd = et.RelationDescriptors.GetItemByIdentifier(this.Identifier) as IPropertyDescriptor;
								if (pd != null)
								{
									retVal = pd.PropertyType;
									break;
								}
							}
							break;

						// Only a primitive last element counts: for [OrderRelation, NamePrimitive]
						// the result is NamePrimitive, while an empty list or one ending in a
						// relation type gives null.
						case FieldType.FlattenedPropertyType:
							IModelItemCollection<IPropertyType> pdList = this.FlattenedPropertyTypeList;
							int count = pdList.Count;
							if (0 < count)
							{
								IPrimitiveType primitiveType = pdList[count - 1] as IPrimitiveType;
								if (primitiveType != null)
									retVal = pdList[count - 1];
							}
							break;
					}
					break;

				case "UIProfile":
					retVal = modelItemAttribute.ValueInternal as IModelItem;

					if (retVal != null)
						break;

					// The profile is the nearest ancestor implementing IUIProfile, found by
					// walking up the parent chain.
					retVal = AbstractModelItem.GetParentItemOfType(this, typeof(IUIProfile));
					break;

				case "Tab":
					retVal = modelItemAttribute.ValueInternal as IModelItem;

					if (retVal != null)
						break;

					retVal = AbstractModelItem.GetParentItemOfType(this, typeof(ITab));
					break;

				// A field on the default profile's tab is its own default field. On any other tab
				// the first field of the default tab with the same tab type, Identifier and
				// FieldType is used; with no default tab or no such field the result is null.
				case "DefaultProfileField":
					retVal = modelItemAttribute.ValueInternal as IModelItem;

					if (retVal != null)
						break;

					ITab defaultTab = this.Tab.DefaultProfileTab;
					if (defaultTab != null)
					{
						if (defaultTab == this.Tab)
							retVal = this;
						else
						{
							foreach (IField field in defaultTab.Fields)
							{
								if (field.TabType == TabType.EntityContainerTypeTab &&
									field.Identifier == this.Identifier &&
									field.FieldType == this.FieldType)
								{
									retVal = field;
									break;
								}
							}
						}
					}
					break;

				default:
					retVal = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);
					break;
			}

			return retVal;
		}

		/// <summary>
		/// Checks only in explicit validation mode. A field on a non-default profile without a
		/// matching default-profile field gets a project error, and the same message is also
		/// written to the file log; otherwise null is returned.
		/// </summary>
		protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
		{
			ValidateError error = null;

			if ((validateModeToDo & ValidateMode.Explicit) != ValidateMode.None)
			{
				if (this.Tab.UIProfile.IsDefaultProfile == false &&
					this.DefaultProfileField == null)
				{
					error = new ValidateError(ValidateErrorType.ProjectError, "",
							DorraTecWS.FormatString("EntityContainerField.DefaultFieldDoesNotExist", this.Identifier));

					string errText = DorraTecWS.FormatString("DmsUIProfileModelItem.ErrorText.ValidationError",
						this.TypeText.ToLower(CultureInfo.InvariantCulture), this.Identifier, ((IUIProfile) this.Tab.UIProfile).Identifier,
						this.Project.DisplayIdentifier, error.Description);
					CafeLog.WriteMessage(LogType.FileLogOnly, errText, false);
				}
			}

			return error;
		}

		#region Events

		/// <summary>
		/// A flattened field depends on every property type along its path, so the handler is
		/// subscribed to each one; it is kept in referencedModelItemChangedHandler for later
		/// removal. Other field types use the base registration.
		/// </summary>
		public override void RegisterReferencedModelItemChangedEvent()
		{
			switch (this.FieldType)
			{
				case FieldType.FlattenedPropertyType:
					this.referencedModelItemChangedHandler = this.OnReferencedModelItemChanged;

					foreach (IPropertyType pt in this.FlattenedPropertyTypeList)
					{
						pt.Changed +=
							this.referencedModelItemChangedHandler;
					}
					break;

				default:
					base.RegisterReferencedModelItemChangedEvent();
					break;
			}
		}

		/// <summary>
		/// Removes the handler stored by RegisterReferencedModelItemChangedEvent from each list
		/// element, so the list should contain the same property types as when the handler was
		/// registered.
		/// </summary>
		public override void UnregisterReferencedModelItemChangedEvent()
		{
			switch (this.FieldType)
			{
				case FieldType.FlattenedPropertyType:
					foreach (IPropertyType pt in this.FlattenedPropertyTypeList)
					{
						pt.Changed -=
							this.referencedModelItemChangedHandler;
					}
					break;

				default:
					base.UnregisterReferencedModelItemChangedEvent();
					break;
			}
		}

		#endregion Events

		#region IModelItemInfo overrides

		/// <summary>
		/// A non-empty flattened list takes precedence over the field type. Elements are bracketed
		/// and joined with dots, so display names Order, Customer, Name give
		/// "[Order].[Customer].[Name]".
		/// </summary>
		public override string DisplayIdentifier
		{
			get
			{
				string retVal = null;
				if (this.FlattenedPropertyTypeList.Count > 0)
				{
					StringBuilder sb = new StringBuilder();

					foreach (IModelItem item in this.FlattenedPropertyTypeList)
					{
						if (sb.Length == 0)
							sb.Append("[" + item.DisplayIdentifier + "]");
						else
							sb.Append(".[" + item.DisplayIdentifier + "]");
					}

					retVal = sb.ToString();
				}
				else if (this.FieldType == FieldType.QualifierParameter)
				{
					// For qualifier parameters the name is extracted from the raw Identifier, and
					// the masking flag is applied only in this branch.
					retVal = ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(
                            this.GetAttributeValue("Identifier") as string);

					if (WSAbstractModelItem.MaskIxosInIdentifiers)
						retVal = WSAbstractModelItem.MaskIxosInIdentifier(retVal);
				}
				else
				{
					// Without a resolved property type the name falls back to what can be
					// extracted from the raw Identifier.
					if (this.PropertyType != null)
						retVal = this.PropertyType.DisplayIdentifier;

					else
						retVal = ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(
							this.GetAttributeValue("Identifier") as string);
				}

				return retVal;
			}
		}

		/// <summary>
		/// The field type is part of the key, so identifier "Name" gives
		/// "NamePrimitiveTypeOrRelationType" and "NameTransientProperty" as two distinct keys.
		/// </summary>
		public override string HashKey
		{
			get
			{
				return this.Identifier + this.FieldType.ToString();
			}
		}

		/// <summary>
		/// Returns a localized resource string. A PrimitiveTypeOrRelationType field whose
		/// PropertyType is null is not an IPrimitiveType, so it is labelled as a relation.
		/// </summary>
		public override string TypeText
		{
			get
			{

				switch (this.FieldType)
				{
					case FieldType.PrimitiveTypeOrRelationType:
						if (this.PropertyType is IPrimitiveType)
							return DorraTecWS.GetString("EntityContainerField.PrimitiveTypeName");
						else
							return DorraTecWS.GetString("EntityContainerField.RelationTypeName");

					case FieldType.QualifierParameter:
						return DorraTecWS.GetString("EntityContainerField.QualifierParameterName");

					case FieldType.TransientProperty:
						return DorraTecWS.GetString("EntityContainerField.DCPropertyName");

					case FieldType.FlattenedPropertyType:
						return DorraTecWS.GetString("EntityContainerField.FlattenedPropertyTypeName");

					default:
						break;
				}

				return DorraTecWS.GetString("EntityContainerField.UnknownTypeName");
			}
		}
		#endregion IModelItemInfo overrides

		#region IField Members

		/// <summary>
		/// This and the properties below are thin wrappers over the attributes named in
		/// OnInitAttributes; the casts unbox the stored values, so the names must match exactly.
		/// </summary>
		public FieldType FieldType
		{
			get { return (FieldType)this.GetAttributeValue("FieldType"); }
			set { this.SetAttributeValue("FieldType", value); }
		}

		public ITab Tab
		{
			get { return this.GetAttributeValue("Tab") as ITab; }
			set { this.SetAttributeValue("Tab", value); }
		}

		/// <summary>
		/// Always the entity-container-type tab kind; CompareWith and the default-field search rely
		/// on this constant.
		/// </summary>
		public TabType TabType
		{
			get { return TabType.EntityContainerTypeTab; }
		}

		public IPropertyType PropertyType
		{
			get { return this.GetAttributeValue("PropertyType") as IPropertyType; }
		}

		/// <summary>
		/// Names the entity type that uses this field's property type. Qualifier parameters never
		/// match; a flattened field looks up its first path element, and any other field looks up
		/// its Identifier. Each entity type is counted at most once, through a primitive or a
		/// relation descriptor.
		/// </summary>
		public string EntityTypeDisplayIdentifier
		{
			get
			{
				string value = "";

				IEntityContainerTypeTab theTab = this.Tab as IEntityContainerTypeTab;

				IEntityContainerType ect = theTab.ReferencedEntityContainerType;

				if (ect != null)
				{
					string propertyTypeIdentifier = "";

					if (this.FieldType == FieldType.QualifierParameter)
						propertyTypeIdentifier = "";

					else if (this.FieldType == FieldType.FlattenedPropertyType)
					{
						if (0 < this.FlattenedPropertyTypeList.Count)
						{
							IPropertyType pt = this.FlattenedPropertyTypeList.GetItemByIndex(0) as IPropertyType;
							propertyTypeIdentifier = pt.Identifier;
						}
					}
					else
						propertyTypeIdentifier = this.Identifier;

					// With two of three entity types matching, numTypes is 2 and the formatted
					// multiple-types text replaces the first type's name; with no match or no
					// container the result stays "".
					if (propertyTypeIdentifier != "")
					{
						int numTypes = 0;
						foreach (IEntityType et in ect.EntityTypes)
						{
							bool found = false;

							foreach (IPrimitiveDescriptor pd in et.PrimitiveDescriptors)
							{
								if (pd.PropertyType.Identifier == propertyTypeIdentifier)
								{
									found = true;
									if (value == "")
										value = et.DisplayIdentifier;

									numTypes++;
									break;
								}
							}

							if (!found)
							{
								foreach (IRelationDescriptor rd in et.RelationDescriptors)
								{
									if (rd.PropertyType.Identifier == propertyTypeIdentifier)
									{
										found = true;
										if (value == "")
											value = et.DisplayIdentifier;

										numTypes++;
										break;
									}
								}
							}
						}

						if (0 < numTypes)
						{
							// We show the name of the first type but also indicate that more than one entity type engaged the property,
							// if that is actually the case.
							if (1 < numTypes)
								value = DorraTecWS.FormatString("EntityContainerField.MultipleRecordTypes", numTypes);
						}
					}
				}
				return value;
			}
		}

		public string DateFormat
		{
			get { return (string)this.GetAttributeValue("DateFormat"); }
			set { this.SetAttributeValue("DateFormat", value); }
		}

		public string TimeFormat
		{
			get { return (string)this.GetAttributeValue("TimeFormat"); }
			set { this.SetAttributeValue("TimeFormat", value); }
		}


		public string DateTimeFormat
		{
			get { return (string)this.GetAttributeValue("DateTimeFormat"); }
			set { this.SetAttributeValue("DateTimeFormat", value); }
		}

		public TriState ShowGroupingSeparatorDecimal
		{
			get { return (TriState)this.GetAttributeValue("ShowGroupingSeparatorDecimal"); }
			set { this.SetAttributeValue("ShowGroupingSeparatorDecimal", value); }
		}

		public TriState FillToPrecisionDecimal
		{
			get { return (TriState)this.GetAttributeValue("FillToPrecisionDecimal"); }
			set { this.SetAttributeValue("FillToPrecisionDecimal", value); }
		}

		public TriState ShowGroupingSeparatorInteger
		{
			get { return (TriState)this.GetAttributeValue("ShowGroupingSeparatorInteger"); }
			set { this.SetAttributeValue("ShowGroupingSeparatorInteger", value); }
		}

		public TriState FillToPrecisionInteger
		{
			get { return (TriState)this.GetAttributeValue("FillToPrecisionInteger"); }
			set { this.SetAttributeValue("FillToPrecisionInteger", value); }
		}

		public string PrimitiveTypeToDisplay
		{
			get { return (string)this.GetAttributeValue("PrimitiveTypeToDisplay"); }
			set { this.SetAttributeValue("PrimitiveTypeToDisplay", value); }
		}


		/// <summary>
		/// Results maps to the descriptor named "Hitlist"; any form type not listed gives null.
		/// </summary>
		public IFieldDescriptor GetFieldDescriptor(FormType formType)
		{
			IFieldDescriptor fd = null;

			switch (formType)
			{
				case FormType.Query: // query descriptor
					fd = FieldDescriptors.GetItemByIdentifier("Query") as IFieldDescriptor;
					break;

				case FormType.Results: // results descriptor
					fd = FieldDescriptors.GetItemByIdentifier("Hitlist") as IFieldDescriptor;
					break;

				case FormType.VersionHistory: // version history descriptor
					fd = FieldDescriptors.GetItemByIdentifier("VersionHistory") as IFieldDescriptor;
					break;
			}

			return fd;
		}

		public IField DefaultProfileField
		{
			get { return this.GetAttributeValue("DefaultProfileField") as IField; }
		}

		/// <summary>
		/// Gives the same result as GetFieldDescriptor(FormType.Query).
		/// </summary>
		public IFieldDescriptor QueryFieldDescriptor
		{
			get { return this.FieldDescriptors.GetItemByIdentifier("Query") as IFieldDescriptor; }
		}

		public IModelItemCollection<IFieldDescriptor> FieldDescriptors
		{
			get { return this.GetAttributeValue("FieldDescriptors") as IModelItemCollection<IFieldDescriptor>; }
		}

		/// <summary>
		/// Fills the collection only when it is empty, so a collection holding even one descriptor
		/// is left as it is. Each mandatory descriptor is given this field as owner and has
		/// InitProperties called before it is added.
		/// </summary>
		public void InitFieldDescriptors()
		{
			IModelItemCollection<IFieldDescriptor> fieldDescriptors = this.FieldDescriptors;
			if (fieldDescriptors.Count == 0)
			{
				EntityContainerTypeFieldDescriptorEx fieldDescEx = null;

				fieldDescEx = new EntityContainerTypeFieldDescriptorEx("Query", ModelItemState.Mandatory, this);
				fieldDescEx.InitProperties();
				fieldDescriptors.Add(fieldDescEx);

				fieldDescEx = new EntityContainerTypeFieldDescriptorEx("Hitlist", ModelItemState.Mandatory, this);
				fieldDescEx.InitProperties();
				fieldDescriptors.Add(fieldDescEx);

				fieldDescEx = new EntityContainerTypeFieldDescriptorEx("VersionHistory", ModelItemState.Mandatory, this);
				fieldDescEx.InitProperties();
				fieldDescriptors.Add(fieldDescEx);
			}
		}

		public DataType DataType
		{
			get { return (DataType) this.GetAttributeValue("DataType"); }
		}

		public IUIProfile UIProfile
		{
			get { return this.GetAttributeValue("UIProfile") as IUIProfile; }
		}

		/// <summary>
		/// Gets the flattened property list.
		/// </summary>
		/// <value>The flattened property list.</value>
		public IModelItemCollection<IPropertyType> FlattenedPropertyTypeList
		{
			get { return this.GetAttributeValue("FlattenedPropertyTypeList") as IModelItemCollection<IPropertyType>; }
		}

		/// <summary>
		/// A persisted attribute that the lookups in this class do not use; they key on Identifier
		/// instead.
		/// </summary>
		public string PropertyTypeIdentifier
		{
			get { return this.GetAttributeValue("PropertyTypeIdentifier") as string; }
			set { this.SetAttributeValue("PropertyTypeIdentifier", value); }
		}

		#endregion

		/// <summary>
		/// Turns a path into relation types ending in one primitive type, or an empty list. For
		/// Order.Customer.Name: Order is a relation leading to E2, Customer a relation of E2
		/// leading to E3, and Name a primitive of E3 at index 2, which equals tokens.Count - 1,
		/// giving [OrderRelation, CustomerRelation, NamePrimitive].
		/// </summary>
		protected IModelItemCollection<IPropertyType> CreateFlattenedPropertyList(string flattenedPropertyPath, ITab tab)
		{
			IModelItemCollection<IPropertyType> flattenedPropertyTypeList =
				new ModelItemCollection<IPropertyType>(
					ModelItemCollectionKeyMode.NonUnique, true);

			int index = 0;

			IEntityType entityType = null;
			IPrimitiveType primitiveType = null;
			// Results build up in this scratch list and reach the returned collection only after
			// the walk ends, so a failed path is cleared without partial contents.
			IList flattenedTypeList = new ArrayList();

			IEntityContainerTypeTab theTab = tab as IEntityContainerTypeTab;

			IEntityContainerType ect = theTab.ReferencedEntityContainerType;

			// Cross-dictionary relations are looked up in the project that contains the tab.
			IProject projectEx = AbstractModelItem.GetParentItemOfType(tab, typeof(IProject)) as IProject;

			IList tokens = ProfileHelper.SplitPropertyPath(flattenedPropertyPath);

			// A path needs at least a relation and one more token; a single-token or empty path
			// yields an empty list.
			if (tokens.Count < 2)
				return flattenedPropertyTypeList;

			string firstIdentifier = tokens[0] as string;
			IRelationDescriptor rd = null;
			IProjectEntityType pet;

			// Finds the entity type that owns the first relation, either among its own relation
			// descriptors or among the cross-data-dictionary descriptors of its project entity
			// type.
			foreach (IEntityType et in ect.EntityTypes)
			{
				rd = et.RelationDescriptors.GetItemByIdentifier(firstIdentifier) as IRelationDescriptor;
				if (rd != null)
				{
					entityType = et;
					break;
				}

				// The relation descriptor could also belong to another data dictionary.
				// In this case we will find it in the corresponding project entity type.
				pet = projectEx.ProjectEntityTypes.GetItemByIdentifier(et.Identifier) as IProjectEntityType;
				if (pet != null && pet.ReferencedEntityType != null)
				{
					rd = pet.CrossDataDictionaryRelationDescriptors.GetItemByIdentifier(firstIdentifier) as IRelationDescriptor;
					if (rd != null)
					{
						entityType = et;
						break;
					}
				}
			}

			// No entity type owns the first relation, so the path cannot be resolved and an empty
			// list is returned.
			if (entityType == null)
				return flattenedPropertyTypeList;

			// The walk restarts at the first token, so that relation is resolved again from the
			// found entity type; each relation moves entityType to its target type.
			foreach (string token in tokens)
			{
				rd = entityType.RelationDescriptors.GetItemByIdentifier(token) as IRelationDescriptor;

				if (rd == null)
				{
					pet = projectEx.ProjectEntityTypes.GetItemByIdentifier(entityType.Identifier) as IProjectEntityType;
					if (pet != null && pet.ReferencedEntityType != null)
					{
						rd = pet.CrossDataDictionaryRelationDescriptors.GetItemByIdentifier(token) as IRelationDescriptor;
					}
				}

				if (rd != null)
				{
					IRelationType rt = rd.PropertyType as IRelationType;
					entityType = rt.TargetEntityType;

					flattenedTypeList.Add(rt);
					// index counts only relations, so a primitive can equal tokens.Count - 1 only
					// when it is the last token and every token before it was a relation.
					index++;
				}
				else
				{
					IPrimitiveDescriptor pd = entityType.PrimitiveDescriptors.GetItemByIdentifier(token) as IPrimitiveDescriptor;
					if (pd != null)
					{
						if (index == tokens.Count - 1)
						{
							primitiveType = pd.PropertyType as IPrimitiveType;

							flattenedTypeList.Add(primitiveType);
						}
						else
						{
							// A primitive before the end of the path cannot be followed further,
							// so the whole result is discarded.
							flattenedTypeList.Clear();
							break;
						}
					}
					else
					{
						// A token that is neither a relation nor a primitive of the current entity
						// type invalidates the path.
						flattenedTypeList.Clear();
						break;
					}
				}
			}

			// A path made only of relations is copied as it is and ends in a relation type, which
			// PropertyType then treats as no primitive.
			foreach (IPropertyType pt in flattenedTypeList)
			{
				flattenedPropertyTypeList.Add(pt);
			}

			return flattenedPropertyTypeList;
		}
	}
}

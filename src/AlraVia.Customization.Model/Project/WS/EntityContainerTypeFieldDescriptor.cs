/*
 * Keeps the per-dialog settings of one entity container tab field as model attributes and mirrors
 * them into the UI profile. The settings are visibility, read-only and mandatory state, default
 * value, mandatory and merge groups, and range use. Every profile read or write goes through the
 * profile's form field descriptor settings, keyed by the tab identifier, the dialog type, the
 * field identifier and the setting. A constructor fixes the dialog type from the identifier
 * string, and IsValidSetting decides whether visibility is stored at all for that dialog and
 * field. Connect creates the profile entry and then writes the attribute values; Disconnect resets
 * the profile settings before detaching.
 */
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Util;
using AlraVia.Customization.Model.WS;
namespace AlraVia.Customization.Model.Project.WS
{
	public class EntityContainerTypeFieldDescriptor : AdcLibAbstractModelItem, IFieldDescriptor
	{
		#region Constructors
		public EntityContainerTypeFieldDescriptor() : base()
		{
		}

		public EntityContainerTypeFieldDescriptor(IUIProfileInternal custProfile, string identifier, EntityContainerTypeField field)
			: base(custProfile)
		{

			// The lock state left by the base constructor is saved and restored at the end. In
			// between it is held true while the dialog type, identifier and field are filled in.
			bool stateLocked = StateLocked;
			StateLocked = true;

			EntityContainerDialogType custDialogType;
			// Any identifier other than Hitlist or VersionHistory falls to the Query dialog type,
			// including null or an unknown name.
			switch (identifier)
			{
				default:// "Query":
					custDialogType = EntityContainerDialogType.Query;
					break;
				case "Hitlist":
					custDialogType = EntityContainerDialogType.Hitlist;
					break;
				case "VersionHistory":
					custDialogType = EntityContainerDialogType.VersionHistory;
					break;
			}

			CustDialogType = custDialogType;
			SetAttributeValue("Identifier", identifier);
			Field = field;

			// UseRange stays in the collection but its accessibility drops to None when the field
			// cannot carry a range. Examples are a Boolean, LongString or Currency primitive, any
			// multivalue primitive, or a property type that is not primitive.
			if (!CanUseRange(field))
			{
				AbstractAttribute attribute = (AbstractAttribute)attributes["UseRange"];
				attribute.Accessibility = Accessibility.None;
			}
			StateLocked = stateLocked;
		}

		/// <summary>
		/// Constructor
		/// This constructor should only be used internally, by the consistency check.
		/// To create new field descriptors elsewhere, use the constructor with the UIprofileInternal as first parameter.
		/// </summary>
		/// <param name="identifier"></param>
		/// <param name="field"></param>
		public EntityContainerTypeFieldDescriptor(string identifier, EntityContainerTypeField field) : base()
		{
			bool stateLocked = StateLocked;
			StateLocked = true;
			// Field is assigned before the switch because the descriptor checks there read Field
			// and, through it, the tab and its container type.
			Field = field;
			SetAttributeValue("Identifier", identifier);

			EntityContainerDialogType custDialogType;
			// An unknown identifier is stored as given but treated as Query, without any
			// visibility forcing.
			switch (identifier)
			{
				case "Query":
					custDialogType = EntityContainerDialogType.Query;
					// Query forces Normal visibility for non-parameter fields of a container with
					// qualifier types, and for flattened, system type or long string fields. The
					// qualifier lookup runs only for non-parameter fields, because of the
					// short-circuit.
					if ((!IsParameterDescriptor && EntityContainerHasQualifier) || IsFlattenedPropertyDescriptor || IsSystemTypeDescriptor || IsLongStringDescriptor)
						SetAttributeValue("Visibility", Visibility.Normal);
					break;
				case "Hitlist":
					custDialogType = EntityContainerDialogType.Hitlist;

					// Check Paramter Descriptor
					if (IsParameterDescriptor || IsSystemTypeDescriptor || IsLongStringDescriptor)
						SetAttributeValue("Visibility", Visibility.Normal);
					break;
				case "VersionHistory":
					custDialogType = EntityContainerDialogType.VersionHistory;
					// In the version history dialog only version fields keep their initial
					// Undefined visibility; every other field is forced to Normal.
					if (!IsVersionTypeDescriptor)
						SetAttributeValue("Visibility", Visibility.Normal);
					break;
				default:
					custDialogType = EntityContainerDialogType.Query;
					break;
			}

			CustDialogType = custDialogType;
			if (!CanUseRange(field))
			{
				AbstractAttribute attribute = (AbstractAttribute)attributes["UseRange"];
				attribute.Accessibility = Accessibility.None;
			}
			StateLocked = stateLocked;
		}
		#endregion

		#region Description of Attributes
		/// <summary>
		/// Declares eight persisted attributes, each with validation off and Mandatory
		/// accessibility; a constructor may later lower UseRange to None. Visibility, IsReadOnly
		/// and IsMandatory start Undefined. DefaultValue and both group names start null,
		/// UseDefaultDefaultValue starts true and UseRange false.
		/// </summary>
		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			AbstractAttribute attr;

			attr = AddAttribute(attributeCollection, "Visibility");
			attr.InitialValue = Visibility.Undefined;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.Mandatory;
			attr.EnableValidation = false;

			attr = AddAttribute(attributeCollection, "IsReadOnly");
			attr.InitialValue = TriState.Undefined;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.Mandatory;
			attr.EnableValidation = false;

			attr = AddAttribute(attributeCollection, "IsMandatory");
			attr.InitialValue = TriState.Undefined;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.Mandatory;
			attr.EnableValidation = false;

			attr = AddAttribute(attributeCollection, "DefaultValue");
			attr.InitialValue = null;
			attr.IsPersistent = true;
			attr.IsMandatory = false;
			attr.Accessibility = Accessibility.Mandatory;
			attr.EnableValidation = false;

			attr = AddAttribute(attributeCollection, "UseDefaultDefaultValue");
			attr.InitialValue = true;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.Mandatory;
			attr.EnableValidation = false;

			attr = AddAttribute(attributeCollection, "MandatoryGroup");
			attr.InitialValue = null;
			attr.IsPersistent = true;
			attr.IsMandatory = false;
			attr.Accessibility = Accessibility.Mandatory;
			attr.EnableValidation = false;

			attr = AddAttribute(attributeCollection, "MergeGroup");
			attr.InitialValue = null;
			attr.IsPersistent = true;
			attr.IsMandatory = false;
			attr.Accessibility = Accessibility.Mandatory;
			attr.EnableValidation = false;

			attr = AddAttribute(attributeCollection, "UseRange");
			attr.InitialValue = false;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.Mandatory;
			attr.EnableValidation = false;
		}
		#endregion

		#region Implementation of ModelItem
		public override string HashKey
		{
			get
			{
				// Concatenates Identifier with the name of Field.FieldType, for example "Hitlist"
				// and Parameter give "HitlistParameter". It needs Field to be set.
				return Identifier + Field.FieldType;
			}
		}

		/// <summary>
		/// UIProfile Object 
		/// </summary>
		private IUIProfileInternal UIProfileInternal
		{
			get
			{
				// Null when the owning object is not a UI profile; every profile read and write in
				// this class goes through this property.
				return DmsObject as IUIProfileInternal;
			}
		}

		/// <summary>
		/// Update local model item from another model item.
		/// </summary>
		/// <param name="mItem">Source object.</param>
		/// <param name="copyMode"> Copy mode.</param>
		/// <returns> Returns whether or not this method succeeded.</returns>
		public override bool UpdateFrom(IModelItem mItem, CopyMode copyMode)
		{
			// Identifier, field and dialog type are copied straight into the backing fields, which
			// bypasses the Identifier setter override. The field object is shared by reference,
			// not cloned, and a source of any other type gets only the base update.
			bool updated = base.UpdateFrom(mItem, copyMode);

			EntityContainerTypeFieldDescriptor cfd = mItem as EntityContainerTypeFieldDescriptor;
			if (cfd != null)
			{
				identifier = cfd.identifier;
				field = cfd.field;
				custDialogType = cfd.custDialogType;
			}

			return updated;
		}

		/// <summary>
		/// Compare this model item with another model item.
		/// </summary>
		/// <param name="mItem">The other Model Item.</param>
		/// <param name="copyMode">Copy mode.</param>
		/// <returns> Returns whether or not both model items are equal.</returns>
		public override bool CompareWith(IModelItem mItem, CopyMode copyMode)
		{
			bool isEqual = base.CompareWith(mItem, copyMode);

			if (isEqual)
			{
				EntityContainerTypeFieldDescriptor cfd = mItem as EntityContainerTypeFieldDescriptor;
				// Fields are compared by their Identifier, not by reference, so two descriptors
				// holding different field objects with the same identifier still count as equal.
				if (identifier != cfd.identifier || field.Identifier != cfd.field.Identifier || custDialogType != cfd.custDialogType)
					isEqual = false;
			}
			return isEqual;
		}

		protected override void SetAttributeValue(string name, object value)
		{
			// Identifier lives in a private field outside the attribute collection; a value that
			// is not a string is stored as null.
			if (name == "Identifier")
				identifier = value as string;
			else
				base.SetAttributeValue(name, value);
		}
		protected override object GetAttributeValue(string name)
		{
			if (name == "Identifier")
				return identifier;
			else
				return base.GetAttributeValue(name);
		}

		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			object value = null;
			object val = null;

			// Visibility falls back to Normal without a profile lookup when IsValidSetting is
			// false. The other profile-backed settings are read whatever the dialog type is, even
			// where the write side never stores them.
			switch (modelItemAttribute.SourceName)
			{
				case "Visibility":
					if (IsValidSetting)
					{
						val = UIProfileInternal.GetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.Visibility);
						value = ProfileHelper.MapObjectToVisibility(val);
					}
					else
						value = Visibility.Normal;
					break;

				case "IsMandatory":
					val = UIProfileInternal.GetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.IsMandatory);
					value = ProfileHelper.MapObjectToTriState(val);
					break;

				case "MandatoryGroup":
					val = UIProfileInternal.GetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.MandatoryGroup);
					value = ProfileHelper.MapCustObjectToObject(val);
					break;

				case "MergeGroup":
					val = UIProfileInternal.GetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.MergeGroup);
					value = ProfileHelper.MapCustObjectToObject(val);
					break;

				case "UseRange":
					val = UIProfileInternal.GetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.UseRange);
					value = ProfileHelper.MapCustObjectToBool(val);
					break;

				// These three are not read from the profile and come back as null.
				case "IsReadOnly":
				case "DefaultValue":
				case "UseDefaultDefaultValue":
					break;
				default:
					// Attributes not named here are read by the base class.
					value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}
			return value;
		}
		protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
		{
			// Each setting is written only where it applies: Visibility when IsValidSetting holds,
			// IsMandatory, MandatoryGroup and UseRange only for Query, and MergeGroup only for
			// Hitlist. IsReadOnly, DefaultValue and UseDefaultDefaultValue are never written. The
			// casts need a boxed Visibility, TriState or bool; a null value for those three throws
			// NullReferenceException.
			object val;
			if (modelItemAttribute.SourceName == "Visibility" && IsValidSetting)
			{
				val = ProfileHelper.MapVisibilityToObject((Visibility)value);
				UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.Visibility, val);
			}
			if (modelItemAttribute.SourceName == "IsMandatory" && CustDialogType == EntityContainerDialogType.Query)
			{
				val = ProfileHelper.MapTriStateToObject((TriState)value);
				UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.IsMandatory, val);
			}
			if (modelItemAttribute.SourceName == "MandatoryGroup" && CustDialogType == EntityContainerDialogType.Query)
			{
				val = ProfileHelper.MapObjectToCustObject(value);
				UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.MandatoryGroup, val);
			}
			if (modelItemAttribute.SourceName == "MergeGroup" && CustDialogType == EntityContainerDialogType.Hitlist)
			{
				val = ProfileHelper.MapObjectToCustObject(value);
				UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.MergeGroup, val);
			}
			if (modelItemAttribute.SourceName == "UseRange" && CustDialogType == EntityContainerDialogType.Query)
			{
				val = (bool)value;
				UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.UseRange, val);
			}
		}
		#endregion

		#region Connecting - Disconnecting
		/// <summary> Connect object to source and another ModelItem. This maps the attributes to the correct column in the internal data structure.
		/// When Visibility = Undefined applicationLogic will use the datadictionary. These undefined values should not be cleared. 
		/// </summary>
		/// <param name="parentModelItem">Parent model item.</param>
		public override void Connect(IModelItem parentModelItem)
		{
			// A second Connect while already connected does nothing.
			if (!Connected)
			{
				base.Connect(parentModelItem);

				// Set source object
				AbstractModelItem obj = parentModelItem as AbstractModelItem;
				// The parent must be an AbstractModelItem, because its SourceObject is read
				// without a null check.
				SourceObject = obj.SourceObject;

				// AddFormFieldDescriptor + Set Values
				AddToCustProfile();

				// The profile entry is created first with Visibility true, and only then are the
				// attribute values written into it.
				WriteAttributeValuesToSource();
			}
		}

		/// <summary>Disconnect object from source and another ModelItem.</summary>
		/// <param name="parentModelItem">Parent model item.</param>
		public override void Disconnect(IModelItem parentModelItem)
		{
			if (Connected)
			{
				// Profile settings are reset first, while the descriptor is still connected; only
				// then are SourceObject and the base connection dropped.
				RemoveFromCustProfile();
				SourceObject = null;
				base.Disconnect(parentModelItem);
			}
		}

		/// <summary>
		/// Add this ModelItem to custom profile
		/// </summary>
		public void AddToCustProfile()
		{
			// Only valid dialog and field combinations get an entry; for the others the profile is
			// left untouched.
			if (IsValidSetting)
			{
				UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.Visibility, true);
			}
		}

		/// <summary>
		/// Remove this FieldDescriptor from customization profile
		/// </summary>
		public void RemoveFromCustProfile()
		{
			if (IsValidSetting)
			{
				// Resets ReadOnly, IsMandatory, DefaultValue, MandatoryGroup and MergeGroup to the
				// undefined marker and Visibility to null. UseRange, although written on connect,
				// is not reset.
				UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.ReadOnly, Constants.Profile.Value.UNDEFINED);
				UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.IsMandatory, Constants.Profile.Value.UNDEFINED);
				UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.DefaultValue, Constants.Profile.Value.UNDEFINED);
				UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.MandatoryGroup, Constants.Profile.Value.UNDEFINED);
				UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.MergeGroup, Constants.Profile.Value.UNDEFINED);
				UIProfileInternal.SetFormFieldDescriptorSetting(Tab.Identifier, CustDialogType, Field.Identifier, DialogFieldSetting.Visibility, null);
			}
		}
		#endregion

		#region Mehtods
		private bool IsValidSetting
		{
			get
			{
				// Parameter fields are valid only in Query. Non-parameter fields are valid in
				// Hitlist and VersionHistory, and in Query only when the container type has no
				// qualifier types. Example: a non-parameter Query field on a container with two
				// qualifier types gives false, so its visibility reads as Normal and is never
				// written.
				return (IsParameterDescriptor && CustDialogType == EntityContainerDialogType.Query) ||
					(!IsParameterDescriptor && !EntityContainerHasQualifier && CustDialogType == EntityContainerDialogType.Query) ||
					(!IsParameterDescriptor && CustDialogType == EntityContainerDialogType.Hitlist) ||
					(!IsParameterDescriptor && CustDialogType == EntityContainerDialogType.VersionHistory);
			}
		}

		private bool IsSystemTypeDescriptor
		{

			get
			{
				// False for a field without a property type and for every parameter field.
				IPropertyType type = Field.PropertyType;
				return (type != null && type.IsSystemType && Field.FieldType != FieldType.Parameter);
			}
		}

		private bool IsVersionTypeDescriptor
		{
			get
			{
				// Version fields are recognized by the prefix of the field identifier; a null
				// identifier counts as not a version field.
				return Field.Identifier != null && Field.Identifier.StartsWith("nordaza.dms:Vers");
			}
		}

		private bool IsLongStringDescriptor
		{
			get
			{
				// True only for a primitive property type whose data type is LongString; a missing
				// or non-primitive type gives false.
				if (Field.PropertyType != null && Field.PropertyType is IPrimitiveType)
				{
					IPrimitiveType descriptor = Field.PropertyType as IPrimitiveType;
					{
						return descriptor.DataType == DataType.LongString;
					}
				}
				return false;
			}
		}

		private bool IsParameterDescriptor
		{
			get { return Field.FieldType == FieldType.Parameter; }
		}
		private bool IsFlattenedPropertyDescriptor
		{
			get { return Field.FieldType == FieldType.Flattened; }
		}

		private bool EntityContainerHasQualifier
		{
			get
			{
				// Needs the field's tab to be an EntityContainerTypeTab with a referenced
				// container type. True when that type has at least one qualifier type.
				IEntityContainerType containerType = Tab.ReferencedEntityContainerType;
				return containerType.QualifierTypes.Count > 0;
			}
		}

		private EntityContainerTypeTab Tab
		{
			get
			{
				// Null when the field's tab is some other kind of tab.
				return Field.Tab as EntityContainerTypeTab;
			}
		}

		#endregion

		#region Properties

        /// <summary> EntityContainerDialogType </summary>
		private EntityContainerDialogType custDialogType;

        /// <summary> EntityContainerDialogType </summary>
        private EntityContainerDialogType CustDialogType
        {
            get { return custDialogType; }
            set { custDialogType = value; }
        }

		/// <summary>
		/// Field for FieldDescriptor
		/// </summary>
		private EntityContainerTypeField field;

		/// <summary>
		/// Field
		/// </summary>
		public EntityContainerTypeField Field
		{
			get { return field; }
			set { field = value; }
		}

		#region Visibility
		/// <summary>
		/// Gets or sets visibility.
		/// </summary>
		public Visibility Visibility
		{
			get { return (Visibility)GetAttributeValue("Visibility"); }
			set { SetAttributeValue("Visibility", value); }
		}
		#endregion

		#region ReadOnly
		/// <summary>
		/// Gets or sets read-only.
		/// </summary>
		public TriState IsReadOnly
		{
			get { return (TriState)GetAttributeValue("IsReadOnly"); }
			set { SetAttributeValue("IsReadOnly", value); }
		}
		#endregion

		#region Mandatory
		/// <summary>
		/// Gets or sets mandantory.
		/// </summary>
		public TriState IsMandatory
		{
			get { return (TriState)GetAttributeValue("IsMandatory"); }
			set { SetAttributeValue("IsMandatory", value); }
		}
		#endregion

		#region DefaultValue
		/// <summary>
		/// Gets or sets defaultValue.
		/// </summary>
		public object DefaultValue
		{
			get { return GetAttributeValue("DefaultValue");  }
			set { SetAttributeValue("DefaultValue", value); }
		}
		#endregion

		#region UseDefaultDefautValue
		public bool UseDefaultDefaultValue
		{
			get { return (bool)GetAttributeValue("UseDefaultDefaultValue"); }
			set { SetAttributeValue("UseDefaultDefaultValue", value); }
		}
		#endregion

		#region MandatoryGroup
		/// <summary>
		/// Gets or sets MandatoryGroupName.
		/// </summary>
		public string MandatoryGroup
		{
			// Returns null when the stored value is not a string.
			get { return GetAttributeValue("MandatoryGroup") as string; }
			set { SetAttributeValue("MandatoryGroup", value); }
		}
		#endregion

		#region MergeGroup
		/// <summary>
		/// Gets or sets MergeGroupName.
		/// </summary>
		public string MergeGroup
		{
			get { return GetAttributeValue("MergeGroup") as string; }
			set { SetAttributeValue("MergeGroup", value); }
		}
		#endregion

		#region Use Range
		/// <summary>
		/// Gets or sets UseRange.
		/// </summary>
		public bool UseRange
		{
			get { return (bool)GetAttributeValue("UseRange"); }
			set { SetAttributeValue("UseRange", value); }
		}
		
		/// <summary>
		/// A null or non-primitive property type can never use a range, since the type test fails
		/// for both.
		/// </summary>
		private static bool CanUseRange(EntityContainerTypeField field)
		{
			bool result = false;
			IPropertyType propType = field.PropertyType;
			if (propType is IPrimitiveType)
			{
				IPrimitiveType primType = propType as IPrimitiveType;
				result = CanUseRange(primType);
			}
			return result;
		}
		
		public static bool CanUseRange(IPrimitiveType primitiveType)
		{
			// Example: a single-valued Currency field gives false, and any multivalue primitive
			// gives false. A single-valued primitive of any data type other than Boolean,
			// LongString or Currency gives true.
			return (primitiveType.DataType != DataType.Boolean &&
				   primitiveType.DataType != DataType.LongString &&
				   primitiveType.DataType != DataType.Currency &&
				   !primitiveType.IsMultivalue);
		}
		#endregion
		
		/// <summary>
		/// Value of the Identifier.
		/// </summary>
		string identifier;
		#endregion
	} // class EntityContainerTypeFieldDescriptor
}// namespace AlraVia.Customization.Model.Project.WS

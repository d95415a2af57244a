/*
 * Reads and writes a field's per-form-type UI profile settings for an entity container type tab.
 * Load finds the field's tab and UI profile and creates a descriptor for the given form type if
 * needed. It then copies visibility, the mandatory flag, mandatory and merge groups and range use
 * out of the profile's form field settings. Save writes them back to the same keys. Both build
 * keys through the base class helpers from the entity container type name, tab identifier, form
 * type, field identifier and setting name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlraVia.Cafe.Model;

using SER = AlraVia.Cafe.Model.Serialize;

using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.Enumerations;

using AlraVia.Customization.Lib.Constants.Profile;

using WS = AlraVia.Customization.Model.Project.WS;



namespace AlraVia.Customization.Model.Project.Serialize
{
	public class UIProfileEntityContainerTypeFieldDescriptorSerializer : UIProfileFieldDescriptorSerializer
	{
		public UIProfileEntityContainerTypeFieldDescriptorSerializer()
			: base("FieldDescriptor")
		{
		}

		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
			WS.EntityContainerTypeFieldDescriptorEx result = item as WS.EntityContainerTypeFieldDescriptorEx;

			#region prepare instance if it does not already exist
			WS.EntityContainerTypeFieldEx tabField = parentItem as WS.EntityContainerTypeFieldEx;
			WS.EntityContainerTypeTabEx tabEx = tabField.Tab as WS.EntityContainerTypeTabEx;
			WS.UIProfileEx uiProfileEx = tabField.UIProfile as WS.UIProfileEx;

			string identifier = persistenceObject as string; // this is the FormType identifier (invalid, query, hitlist)

			if (result == null)
			{
				result = new WS.EntityContainerTypeFieldDescriptorEx(identifier, ModelItemState.NEW, tabField);
				result.ParentItem = (parentItem as IModelItem);
			}

			// The previous lock state is kept so the imported values below are assigned with
			// StateLocked set, then restored once all of them are in.
			bool flarStateLocked = result.StateLocked;
			result.StateLocked = true;
			#endregion

			#region import attributes from profile settings
			object fromProfileSettingsRawValue = null;

			IDictionary<string, object> formFieldSettings = uiProfileEx.FormFieldSettings;
			// The key uses the form type parsed from the identifier, while the visibility check
			// below uses the descriptor's own FormType.
			WS.UIProfileEntityContainerTypeFormType formType = WS.UIProfileEntityContainerTypeFormTypeExtensions.FromXmlString(identifier);
			// Unless the field is supported in this form, visibility is built from Value.UNDEFINED
			// rather than from the stored setting.
			fromProfileSettingsRawValue = Value.UNDEFINED;
			if (IsFieldSupportedInForm(tabField.FieldType, result.FormType, tabEx))
			{
				fromProfileSettingsRawValue = this.GetFormFieldDescriptorSetting(formFieldSettings, tabEx.Identifier, formType, tabField.Identifier, WS.UIProfileFormFieldSetting.visible);
			}
			result.Visibility = VisibilityExtensions.FromRawValue(fromProfileSettingsRawValue);

			fromProfileSettingsRawValue = this.GetFormFieldDescriptorSetting(formFieldSettings, tabEx.Identifier, formType, tabField.Identifier, WS.UIProfileFormFieldSetting.MustField);
			// These settings are read for every form type, although Save writes them only for
			// input forms.
			result.IsMandatory = TriStateExtensions.FromRawValue(fromProfileSettingsRawValue);

			fromProfileSettingsRawValue = this.GetFormFieldDescriptorSetting(formFieldSettings, tabEx.Identifier, formType, tabField.Identifier, WS.UIProfileFormFieldSetting.MandatoryGroup);
			// A stored value that is not a string after mapping gives a null group.
			result.MandatoryGroup = WS.ProfileHelper.MapCustObjectToObject(fromProfileSettingsRawValue) as string;

			fromProfileSettingsRawValue = this.GetFormFieldDescriptorSetting(formFieldSettings, tabEx.Identifier, formType, tabField.Identifier, WS.UIProfileFormFieldSetting.MergeGroup);
			result.MergeGroup = WS.ProfileHelper.MapCustObjectToObject(fromProfileSettingsRawValue) as string;

			fromProfileSettingsRawValue = this.GetFormFieldDescriptorSetting(formFieldSettings, tabEx.Identifier, formType, tabField.Identifier, WS.UIProfileFormFieldSetting.UseRange);
			// A missing setting gives false.
			result.UseRange = MapRawValueToBool(fromProfileSettingsRawValue);

			#endregion

			result.StateLocked = flarStateLocked;


			return result;
		}

		/// <summary>
		/// Resolves the field as the descriptor's grandparent (descriptor, then collection, then
		/// field), and finds the tab and profile by type search. parentPersistentObject is not
		/// used, and null is always returned.
		/// </summary>
		public override object Save(object item, object parentPersistentObject)
		{
			WS.EntityContainerTypeFieldDescriptorEx modelObject = item as WS.EntityContainerTypeFieldDescriptorEx;
			WS.EntityContainerTypeFieldEx tabField = modelObject.ParentItem.ParentItem as WS.EntityContainerTypeFieldEx;
			WS.EntityContainerTypeTabEx tabEx = AbstractModelItem.GetParentItemOfType(modelObject, typeof(IEntityContainerTypeTab)) as WS.EntityContainerTypeTabEx;
			WS.UIProfileEx uiProfileEx = AbstractModelItem.GetParentItemOfType(modelObject, typeof(IUIProfile)) as WS.UIProfileEx;

			IDictionary<string, object> profileSettings = uiProfileEx.ProfileSettings;
			IDictionary<string, object> formFieldSettings = uiProfileEx.FormFieldSettings;

			WS.UIProfileEntityContainerTypeFormType uiPropertyType = WS.UIProfileEntityContainerTypeFormTypeExtensions.FromModelValue(modelObject.FormType);

			object modelRawValue = null;
			#region save operations for all possible form types

			modelRawValue = modelObject.Visibility.ToRawValue();
			// Visibility is written for every form type; the following four settings only for
			// input forms.
			this.SetFormFieldDescriptorSetting(profileSettings, formFieldSettings, tabEx.Identifier, uiPropertyType, tabField.Identifier, WS.UIProfileFormFieldSetting.visible, modelRawValue);

			if (modelObject.FormType == FormType.InputForm)
			{
				modelRawValue = modelObject.IsMandatory.ToRawValue();
				this.SetFormFieldDescriptorSetting(profileSettings, formFieldSettings, tabEx.Identifier, uiPropertyType, tabField.Identifier, WS.UIProfileFormFieldSetting.MustField, modelRawValue);
			}

			if (modelObject.FormType == FormType.InputForm)
			{
				modelRawValue = modelObject.MandatoryGroup;
				this.SetFormFieldDescriptorSetting(profileSettings, formFieldSettings, tabEx.Identifier, uiPropertyType, tabField.Identifier, WS.UIProfileFormFieldSetting.MandatoryGroup, modelRawValue);
			}

			if (modelObject.FormType == FormType.InputForm)
			{
				modelRawValue = modelObject.MergeGroup;
				this.SetFormFieldDescriptorSetting(profileSettings, formFieldSettings, tabEx.Identifier, uiPropertyType, tabField.Identifier, WS.UIProfileFormFieldSetting.MergeGroup, modelRawValue);
			}

			if (modelObject.FormType == FormType.InputForm)
			{
				modelRawValue = modelObject.UseRange;
				this.SetFormFieldDescriptorSetting(profileSettings, formFieldSettings, tabEx.Identifier, uiPropertyType, tabField.Identifier, WS.UIProfileFormFieldSetting.UseRange, modelRawValue);
			}
			#endregion


			return null;
		}

		/// <summary>
		/// Applied to every value read by GetFormFieldDescriptorSetting. ICloneable values come
		/// back as their Clone result; everything else, including null, is returned unchanged.
		/// </summary>
		private object SaveClone(object obj)
		{
			if (obj is ICloneable)
			{
				return ((ICloneable)obj).Clone();
			}

			return obj;
		}

		/// <summary>
		/// Key fields are supported only in input forms. Other fields are supported in hitlists and
		/// version histories always, and in input forms only when the referenced container type has
		/// no qualifier types; every other form type gives false. Example: a non-key field on an
		/// input form whose container has 2 qualifier types fails the second test because
		/// hasAssignedQualifiers is true, then fails the last two, so the method returns false.
		/// </summary>
		private static bool IsFieldSupportedInForm(FieldType fieldType, FormType formType, IEntityContainerTypeTab tab)
		{
			IEntityContainerType entityContainerType = tab.ReferencedEntityContainerType;
			bool hasAssignedQualifiers = 0 < entityContainerType.QualifierTypes.Count;

			bool result = fieldType == FieldType.Key;
			if (result && formType == FormType.InputForm)
			{
				return true;
			}

			result = fieldType != FieldType.Key;
			if (result && !hasAssignedQualifiers && formType == FormType.InputForm)
			{
				return true;
			}

			result = fieldType != FieldType.Key;
			if (result && formType == FormType.Hitlist)
			{
				return true;
			}

			result = fieldType != FieldType.Key;
			if (result && formType == FormType.VersionHistory)
			{
				return true;
			}
			return false;
		}

		#region auxiliary access functions

		public virtual object GetFormFieldDescriptorSetting(IDictionary<string, object> formFieldSettings, string entityContainerTypeIdentifier, Project.WS.UIProfileEntityContainerTypeFormType formType, string fieldIdentifier, Project.WS.UIProfileFormFieldSetting setting)
		{
			// The type name is fixed to the entity container type name, and enums pass as their
			// ToString names. This way Load and Save address the same key for the same tab, form
			// type, field and setting.
			return SaveClone(GetFormFieldDescriptorSettingGeneric(formFieldSettings, UIProfileTabSerializer.TypeNameEntityContainerType, entityContainerTypeIdentifier, formType.ToString(), fieldIdentifier, setting.ToString()));
		}

		public virtual void SetFormFieldDescriptorSetting(IDictionary<string, object> profileSettings, IDictionary<string, object> formFieldSettings, string entityContainerTypeIdentifier, Project.WS.UIProfileEntityContainerTypeFormType formType, string fieldIdentifier, Project.WS.UIProfileFormFieldSetting setting, object value)
		{
			SetFormFieldDescriptorSettingGeneric(profileSettings, formFieldSettings, UIProfileTabSerializer.TypeNameEntityContainerType, entityContainerTypeIdentifier, formType.ToString(), fieldIdentifier, setting.ToString(), value);
		}

		#endregion


	}
}

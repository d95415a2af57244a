/*
 * Shared key building and raw value access for form field descriptor settings. The getter and
 * setter turn the type name, type identifier, form type name, field identifier and setting name
 * into one key, then read or write the form field settings dictionary with it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using AlraVia.Cafe.Model;

using SER = AlraVia.Cafe.Model.Serialize;


namespace AlraVia.Customization.Model.Project.Serialize
{
	public class UIProfileFieldDescriptorSerializer : SER.AbstractModelObjectSerializer
	{
		private static readonly string XmlTagPropertyType = "PropertyType";

		public UIProfileFieldDescriptorSerializer(string identifier) : base(identifier)
		{
		}

		public static object GetFormFieldDescriptorSettingGeneric(IDictionary<string, object> formFieldSettings, string typeName, string typeIdentifier, string formTypeName, string fieldIdentifier, string settingName)
		{
			object result = null;
			// A missing key leaves result null.
			string fieldKey = MakeFormFieldDescriptorSettingKey(typeName, typeIdentifier, formTypeName, fieldIdentifier, settingName);

			formFieldSettings.TryGetValue(fieldKey, out result);
			return result;
		}

		protected static bool SetFormFieldDescriptorSettingGeneric(IDictionary<string, object> profileSettings, IDictionary<string, object> formFieldSettings, string typeName, string typeIdentifier, string formTypeName, string fieldIdentifier, string settingName, object value)
		{
			bool result = false;
			string fieldKey = MakeFormFieldDescriptorSettingKey(typeName, typeIdentifier, formTypeName, fieldIdentifier, settingName);

			// The value is stored even when null, so a cleared setting remains as a key with a
			// null value.
			formFieldSettings[fieldKey] = value;

			if (value != null)
			{
				//as soon as a formTypeSetting is set, the whole entity/field will
				//be considered as overwritten, regardless of the type of value.
				string entityTypeProfileSettingName = EntityTypeSetting.TableProvider.ToString();
				UIProfileXmlSerializer.AddProfileSettingValueCommon(profileSettings, typeName, typeIdentifier, entityTypeProfileSettingName,fieldIdentifier);
			}
			// Always returns false.
			return result;
		}

		#region Auxiliary functions for fast access to field descriptor settings and mapping
		protected static string MakeFormFieldDescriptorSettingKey(string typeName, string typeIdentifier, string formTypeName, string fieldIdentifier, string settingName)
		{
			// Eight parts in fixed order, with the form type, property type and setting tags
			// between the variable parts; how they are joined is up to MakeSettingKey.
			string result = UIProfileXmlUtil.MakeSettingKey(new string[]{
												typeName, 
												typeIdentifier, 
												UIProfileXmlSerializer.XmlTagFormType, 
												formTypeName, 
												XmlTagPropertyType,
												fieldIdentifier,
												UIProfileXmlSerializer.XmlTagSetting,
												settingName});

			return result;
		}


		public static bool MapRawValueToBool(object rawValue)
		{
			// Null gives false; any boxed value that is not a bool fails the unboxing cast.
			bool result = (rawValue != null && (Boolean)rawValue == true);
			return result;
		}


		#endregion
	}
}

/*
 * Base for UI profile tab serializers. It holds the two type name constants and writes form
 * settings into a flat dictionary. Each entry is keyed by a path built from type name, type
 * identifier, form type and setting name.
 */
using System;
using System.Collections.Generic;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Lib.Constants.Profile;
using AlraVia.Customization.Lib.Impl;
namespace AlraVia.Customization.Model.Project.Serialize
{
    public class UIProfileTabSerializer : AbstractModelObjectSerializer
	{
		public static readonly string TypeNameEntityType = "EntityType";
		public static readonly string TypeNameEntityContainerType = "EntityContainer" ;

        #region constructors
        /// <summary> Single-parameter constructor that populates the identifier.</summary>
		/// <param name="identifier"> The identifier for this object model and persistence type.
		/// </param>
		public UIProfileTabSerializer (string identifier)
			: base(identifier)
		{
		}

		#endregion

        protected bool SetFormSettingGeneric (IDictionary<string,Object> formFieldSettings,
			String typeName, String typeIdentifier, String formTypeName, String settingName,
			Object value)
		{
			bool result = false;
			
			string bpKey = MakeFormSettingKey(typeName, typeIdentifier, formTypeName, settingName);
			Object bpValue = 
				formFieldSettings.ContainsKey (bpKey) ? formFieldSettings[bpKey] : null;

			// A missing key counts as null, so the test is true only when the new value differs
			// from what is stored.
			if ((value == null && value != bpValue) || 
				(value != null && false == value.Equals(bpValue)))
			{
				// Null is never written for a missing key. For an existing key, null is stored as
				// the value rather than removing the entry.
				if((value != null) || (formFieldSettings.ContainsKey (bpKey)))
				{
					formFieldSettings[bpKey] = value;
				}
				result = true;
			}

			return result;
		}

		
		/// <summary>
		/// The form-type and setting tags from UIProfileXmlSerializer are placed between the parts,
		/// in the order shown.
		/// </summary>
		protected String MakeFormSettingKey (String typeName, String typeIdentifier,
			String formTypeName, String settingName)
		{
			return UIProfileXmlUtil.MakeSettingKey (typeName, typeIdentifier,
				UIProfileXmlSerializer.XmlTagFormType, formTypeName,
				UIProfileXmlSerializer.XmlTagSetting, settingName);
		}





    }
}

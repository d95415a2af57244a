/*
 * Maps the UI settings of one property type between the flat ProfileSettings dictionary of the
 * owning UIProfileEx and a UIProfilePropertyTypeEx model object. Load reads values stored under
 * keys built from the property type identifier and a setting name, and turns them into format
 * strings, TriState flags or a display identifier; a missing or wrongly typed value becomes null
 * or Unspecified. Save goes the other way: it writes only the settings that fit the property's
 * data type, and it changes the dictionary only when a value differs. Both directions find the
 * profile by walking up the parent chain, so the object must sit under a UIProfileEx.
 */
using System;
using System.Collections.Generic;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.Project.Xml;

namespace AlraVia.Customization.Model.Project.Serialize
{
    /// <summary>
    /// Provides utility methods (including the ability to serialize/deserialize an IUIProfilePropertyType) related to UIProfiles and the UIProfile XML file format.
    /// </summary>
    public class UIProfilePropertyTypeSerializer : AbstractModelObjectSerializer
    {
        /// <summary>
        /// First part of every setting key built here, which groups these entries under property
        /// types in the profile settings.
        /// </summary>
        private static readonly string XmlTagPropertyType = "PropertyType";

        /// <summary>
        /// The base name "UIProfilePropertyType" is the name the collection serializer uses to
        /// fetch this serializer back.
        /// </summary>
        public UIProfilePropertyTypeSerializer() : base("UIProfilePropertyType")
        {
            // Add our subserializers.
            AddSerializer(new UIProfileEntityTypeFieldDescriptorsSerializer());
        }

        #region Serialization

        /// <summary>
        /// Here persistenceObject is the property type identifier string, not XML. parentItem is
        /// the collection the object belongs to, and the profile is found by walking up from that
        /// collection.
        /// </summary>
        public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            UIProfilePropertyTypeEx modelObject = item as UIProfilePropertyTypeEx;
            IModelItemCollectionInternal modelItemCollection = parentItem as IModelItemCollectionInternal;
            UIProfileEx profile = AbstractModelItem.GetParentItemOfType(modelItemCollection, typeof(IUIProfile)) as UIProfileEx;
            string typeIdentifier = persistenceObject as string;

            // Create a new model object if we were not provided one.
            if (modelObject == null)
            {
                // A new object is given the identifier and the New state, and it is parented to
                // the collection before any setting is assigned.
                modelObject = new UIProfilePropertyTypeEx(typeIdentifier, ModelItemState.New, null);
                modelObject.ParentItem = modelItemCollection;
            }

            // The lock is held only while the values are assigned. It is then restored to its
            // value on entry rather than cleared, so a caller that had already locked it keeps it
            // locked.
            bool oldStateLocked = modelObject.StateLocked;
            modelObject.StateLocked = true;

            // Extract the setting values (converting null to the distinguished value indicating Unspecified).
            IDictionary<string, object> profileSettings = profile.ProfileSettings;
            object rawValue = null;

            // Date, time and date-time formats come back as the Format string of the stored
            // formatter. A missing key gives null.
            rawValue = GetPropertyTypeProfileSetting(profileSettings, modelObject.Identifier, PropertyTypeSetting.DateFormat.ToString());
            modelObject.DateFormat = ToModelValue(rawValue);

            rawValue = GetPropertyTypeProfileSetting(profileSettings, modelObject.Identifier, PropertyTypeSetting.TimeFormat.ToString());
            modelObject.TimeFormat = ToModelValue(rawValue);

            rawValue = GetPropertyTypeProfileSetting(profileSettings, modelObject.Identifier, PropertyTypeSetting.DateTimeFormat.ToString());
            modelObject.DateTimeFormat = ToModelValue(rawValue);

            rawValue = GetPropertyTypeProfileSetting(profileSettings, modelObject.Identifier, PropertyTypeSetting.DecimalFormat.ToString());
            // Only a DecimalFormatter yields concrete flags. For example, a stored formatter with
            // grouping on and fill off gives True and False. A missing key or a value of another
            // type gives Unspecified for both.
            if (rawValue is DecimalFormatter)
            {
                DecimalFormatter tempRawValue = rawValue as DecimalFormatter;
                modelObject.ShowGroupingSeparatorDecimal = tempRawValue.ShowGroupingSeperator ? TriState.True : TriState.False;
                modelObject.FillToPrecisionDecimal = tempRawValue.FillToPrecision ? TriState.True : TriState.False;
            }
            else
            {
                modelObject.ShowGroupingSeparatorDecimal = TriState.Unspecified;
                modelObject.FillToPrecisionDecimal = TriState.Unspecified;
            }

            rawValue = GetPropertyTypeProfileSetting(profileSettings, modelObject.Identifier, PropertyTypeSetting.IntegerFormat.ToString());
            if (rawValue is IntegerFormatter)
            {
                IntegerFormatter tempRawValue = rawValue as IntegerFormatter;
                modelObject.ShowGroupingSeparatorInteger = tempRawValue.ShowGroupingSeperator ? TriState.True : TriState.False;
                modelObject.FillToPrecisionInteger = tempRawValue.FillToPrecision ? TriState.True : TriState.False;
            }
            else
            {
                modelObject.ShowGroupingSeparatorInteger = TriState.Unspecified;
                modelObject.FillToPrecisionInteger = TriState.Unspecified;
            }

            // The display setting is kept as a plain string, and any other value becomes null.
            rawValue = GetPropertyTypeProfileSetting(profileSettings, modelObject.Identifier, PropertyTypeSetting.DisplayFormat.ToString());
            if (rawValue is string)
            {
                modelObject.PrimitiveTypeIdentifierToDisplay = rawValue as string;
            }
            else
            {
                modelObject.PrimitiveTypeIdentifierToDisplay = null;
            }

            modelObject.StateLocked = oldStateLocked;

            return modelObject;
        }

        /// <summary>
        /// Save writes into the profile dictionary instead of building a persistence object, so it
        /// returns null and never reads parentPersistentObject.
        /// </summary>
        public override object Save(object item, object parentPersistentObject)
        {
            UIProfilePropertyTypeEx modelObject = item as UIProfilePropertyTypeEx;
            UIProfileEx profile = AbstractModelItem.GetParentItemOfType(modelObject, typeof(IUIProfile)) as UIProfileEx;

            // Save the setting values (Unspecified means do not save into persistence file.)
            IPropertyType propertyType = modelObject.PropertyType;
            IPrimitiveType primitiveType = propertyType as IPrimitiveType;
            IRelationType relationType = propertyType as IRelationType;
            IDictionary<string, object> profileSettings = profile.ProfileSettings;

            // Each format is written only for its matching data type: DateTime gets DateFormat,
            // Time gets TimeFormat and TimeStamp gets DateTimeFormat. Keys that belong to other
            // types are left as they are.
            if (primitiveType != null && primitiveType.DataType == AlraVia.Customization.Model.DataDict.DataType.DateTime)
            {
                SetPropertyTypeProfileSetting(profileSettings, modelObject.Identifier, PropertyTypeSetting.DateFormat.ToString(), modelObject.DateFormat);
            }

            if (primitiveType != null && primitiveType.DataType == AlraVia.Customization.Model.DataDict.DataType.Time)
            {
                SetPropertyTypeProfileSetting(profileSettings, modelObject.Identifier, PropertyTypeSetting.TimeFormat.ToString(), modelObject.TimeFormat);
            }

            if (primitiveType != null && primitiveType.DataType == AlraVia.Customization.Model.DataDict.DataType.TimeStamp)
            {
                SetPropertyTypeProfileSetting(profileSettings, modelObject.Identifier, PropertyTypeSetting.DateTimeFormat.ToString(), modelObject.DateTimeFormat);
            }

            if (primitiveType != null && primitiveType.DataType == AlraVia.Customization.Model.DataDict.DataType.Double)
            {
                DecimalFormatter formatter = null;

                TriState formatDecimalShowGroupingSeparator = modelObject.ShowGroupingSeparatorDecimal;
                TriState formatDecimalFillToPrecision = modelObject.FillToPrecisionDecimal;

                // A formatter is built only when both flags are specified. For example, grouping
                // True with fill Unspecified stores null, so the next Load returns Unspecified for
                // both flags.
                if (formatDecimalShowGroupingSeparator != TriState.Unspecified && formatDecimalFillToPrecision != TriState.Unspecified)
                {
                    formatter = new DecimalFormatter(formatDecimalShowGroupingSeparator == TriState.True, formatDecimalFillToPrecision == TriState.True);
                }

                SetPropertyTypeProfileSetting(profileSettings, modelObject.Identifier, PropertyTypeSetting.DecimalFormat.ToString(), formatter);
            }

            if (primitiveType != null && primitiveType.DataType == AlraVia.Customization.Model.DataDict.DataType.Integer)
            {
                IntegerFormatter formatter = null;

                TriState formatIntegerShowGroupingSeparator = modelObject.ShowGroupingSeparatorInteger;
                TriState formatIntegerFillToPrecision = modelObject.FillToPrecisionInteger;

                if (formatIntegerShowGroupingSeparator != TriState.Unspecified && formatIntegerFillToPrecision != TriState.Unspecified)
                {
                    formatter = new IntegerFormatter(formatIntegerShowGroupingSeparator == TriState.True, formatIntegerFillToPrecision == TriState.True);
                }

                SetPropertyTypeProfileSetting(profileSettings, modelObject.Identifier, PropertyTypeSetting.IntegerFormat.ToString(), formatter);
            }

            // Relation types store the display identifier. A null identifier replaces an earlier
            // stored value.
            if (relationType != null)
            {
                SetPropertyTypeProfileSetting(profileSettings, modelObject.Identifier, PropertyTypeSetting.DisplayFormat.ToString(), modelObject.PrimitiveTypeIdentifierToDisplay);
            }

            return null;
        }

        /// <summary>
        /// Returns null when the key is absent, because TryGetValue leaves the out value at its
        /// default.
        /// </summary>
        private static object GetPropertyTypeProfileSetting(IDictionary<string, object> profileSettings, string typeIdentifier, string settingName)
        {
            object result = null;

            string key = MakePropertyTypeSettingKey(typeIdentifier, settingName);
            profileSettings.TryGetValue(key, out result);

            return result;
        }

        /// <summary>
        /// Writes only when the value changes: null against non-null, or when Equals on the new
        /// value returns false. When both are null nothing is written, so no null entry is created
        /// for a key that is absent. Storing null over a value keeps the key with a null value. The
        /// return value tells whether a write happened.
        /// </summary>
        private static bool SetPropertyTypeProfileSetting(IDictionary<string, object> profileSettings, string typeIdentifier, string settingName, object value)
        {
            bool result = false;
            string key = MakePropertyTypeSettingKey(typeIdentifier, settingName);

            object oldValue = null;
            profileSettings.TryGetValue(key, out oldValue);

            if ((value == null && oldValue != null) || (value != null && (!value.Equals(oldValue))))
            {
                profileSettings[key] = value;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Load and Save both build their keys through this method, so the two stay in step.
        /// </summary>
        private static string MakePropertyTypeSettingKey(string typeIdentifier, string settingName)
        {
            return UIProfileXmlUtil.MakeSettingKey(XmlTagPropertyType, typeIdentifier, UIProfileXmlSerializer.XmlTagSetting, settingName);
        }

        /// <summary>
        /// Any non-null value is expected to be an AbstractFormatter, since the result of the as
        /// cast is used without a check.
        /// </summary>
        private static string ToModelValue(object rawValue)
        {
            if (rawValue == null)
            {
                return null;
            }

            return (rawValue as AbstractFormatter).Format;
        }

        #endregion

    }
}

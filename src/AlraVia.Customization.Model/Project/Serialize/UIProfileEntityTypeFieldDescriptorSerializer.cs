/*
 * Maps the per-form-type settings of one entity-type field between a UI profile's flat setting
 * dictionaries and an EntityTypeFieldDescriptorEx. These settings are visibility, read-only,
 * mandatory, default value and mandatory group. Load reads each setting through
 * GetFormFieldDescriptorSetting, keyed by tab identifier, form type and field identifier, and
 * turns the raw values into model types. Save converts them back and writes them through
 * SetFormFieldDescriptorSetting. Default values take the most work: strings starting with "<" or
 * "$" become Placeholder objects, and date, time and decimal values are checked against the
 * field's data type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlraVia.Cafe.Exceptions;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Constants;
using AlraVia.Customization.Lib.Constants.Profile;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Cafe.Config;
using AlraVia.Customization.Model.WS;
using AlraVia.Cafe.Core;

namespace AlraVia.Customization.Model.Project.Serialize
{

    public class UIProfileEntityTypeFieldDescriptorSerializer : UIProfileFieldDescriptorSerializer
    {

        /// <summary>
        /// The name passed to the base is the one the descriptors collection serializer uses in
        /// GetSerializer("FieldDescriptor").
        /// </summary>
        public UIProfileEntityTypeFieldDescriptorSerializer()
            : base("FieldDescriptor")
        {
        }

        /// <summary>
        /// parentItem must be the owning EntityTypeFieldEx and persistenceObject the form type as
        /// an XML string ("New", "Edit" or "Inspect" from the collection serializer). The field,
        /// its Tab and its UIProfile are dereferenced without null checks.
        /// </summary>
        public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            EntityTypeFieldDescriptorEx fieldDescriptor = item as EntityTypeFieldDescriptorEx;
            EntityTypeFieldEx field = parentItem as EntityTypeFieldEx;
            EntityTypeTabEx tab = field.Tab as EntityTypeTabEx;
            UIProfileEx uiProfile = field.UIProfile as UIProfileEx;
            String formType = persistenceObject as string;

            // With no existing descriptor passed in, a new one is created in state New for the
            // given form type and attached to the field.
            if (fieldDescriptor == null)
            {
                fieldDescriptor = new EntityTypeFieldDescriptorEx(formType, ModelItemState.New, field);
                fieldDescriptor.ParentItem = parentItem as IModelItem;
            }
            // StateLocked stays true while the properties are assigned and is set back to its
            // earlier value at the end, so a descriptor that was already locked stays locked.
            bool oldLocked = fieldDescriptor.StateLocked;
            fieldDescriptor.StateLocked = true;

            object propVal = null;
            IDictionary<String, Object> formFieldSettings = uiProfile.FormFieldSettings;
            // The form-type string is converted once; the same tab identifier, form type and field
            // identifier then key every lookup below.
            UIProfileEntityTypeFormType type = UIProfileEntityTypeFormTypeExtensions.FromXmlString(formType);

            //visible
            propVal = GetFormFieldDescriptorSetting(formFieldSettings, tab.Identifier, type, field.Identifier, UIProfileFormFieldSetting.visible);
            fieldDescriptor.Visibility = VisibilityExtensions.FromRawValue(propVal);

            //readonly
            propVal = GetFormFieldDescriptorSetting(formFieldSettings, tab.Identifier, type, field.Identifier, UIProfileFormFieldSetting.ReadOnly);
            fieldDescriptor.IsReadOnly = TriStateExtensions.FromRawValue(propVal);

            //must
            propVal = GetFormFieldDescriptorSetting(formFieldSettings, tab.Identifier, type, field.Identifier, UIProfileFormFieldSetting.MustField);
            fieldDescriptor.IsMandatory = TriStateExtensions.FromRawValue(propVal);

            //default Value
            propVal = GetFormFieldDescriptorSetting(formFieldSettings, tab.Identifier, type, field.Identifier, UIProfileFormFieldSetting.DefaultValue);
            // Strings beginning with "<" or "$" become Placeholder objects typed with the field's
            // data type and skip all the type checks below.
            if (propVal is String && (propVal as String).StartsWith("<") || propVal is String && (propVal as String).StartsWith("$"))
            {
                propVal = new Placeholder((string)propVal, field.DataType);
            }
            else
            {
                // Other values pass through ProfileHelper.CheckType first. A null result is stored
                // as null, and data types the switch does not list keep the value unchanged.
                propVal = ProfileHelper.CheckType(propVal, null);
                if (propVal != null)
                {
                    switch (field.DataType)
                    {
                        // Date fields need a ModelDate; a placeholder string that reaches this
                        // point is wrapped in a Placeholder. Anything else throws ModelException
                        // with the runtime type, e.g. a DateTime value gives "Expected data type
                        // 'Date', got 'System.DateTime'".
                        case AlraVia.Customization.Model.DataDict.DataType.Date:
                            if (!(propVal is ModelDate))
                            {
                                if (propVal is string && (propVal as String).StartsWith("<") || propVal is string && (propVal as String).StartsWith("$"))
                                {
                                    propVal = new Placeholder((string)propVal, AlraVia.Customization.Model.DataDict.DataType.DateTime);
                                    break;
                                }
                                throw new ModelException("Expected data type 'Date', got '" + propVal.GetType() + "'");
                            }
                            break;
                        case AlraVia.Customization.Model.DataDict.DataType.DateTime:
                            if (!(propVal is DateTime))
                            {
                                if (propVal is string && (propVal as String).StartsWith("<") || propVal is string && (propVal as String).StartsWith("$"))
                                {
                                    propVal = new Placeholder((string)propVal, AlraVia.Customization.Model.DataDict.DataType.DateTime);
                                    break;
                                }
                                throw new ModelException("Expected data type 'DateTime', got '" + propVal.GetType() + "'");
                            }
                            break;
                        // Time values must be TimeSpan and are converted with TimeToDateTime, so
                        // the descriptor holds a DateTime; Save converts it back with
                        // DateTimeToTime.
                        case AlraVia.Customization.Model.DataDict.DataType.Time:
                            if (!(propVal is TimeSpan))
                            {
                                if (propVal is string && (propVal as String).StartsWith("<") || propVal is string && (propVal as String).StartsWith("$"))
                                {
                                    propVal = new Placeholder((string)propVal, AlraVia.Customization.Model.DataDict.DataType.Time);
                                    break;
                                }
                                throw new ModelException("Expected data type 'Time', got '" + propVal.GetType() + "'");
                            }
                            else
                            {
                                TimeSpan ts = (TimeSpan)propVal;
                                propVal = ts.TimeToDateTime();
                            }
                            break;
                    }
                }
            }
            fieldDescriptor.DefaultValue = propVal;

            //set a flag setting!
            propVal = GetFormFieldDescriptorSetting(formFieldSettings, tab.Identifier, type, field.Identifier, UIProfileFormFieldSetting.DefaultValue);
            // The setting is read again because propVal was replaced above. The flag is true only
            // when the lookup itself returned the Value.UNDEFINED marker, compared by reference.
            fieldDescriptor.UseDefaultDefaultValue = propVal == Value.UNDEFINED;

            propVal = GetFormFieldDescriptorSetting(formFieldSettings, tab.Identifier, type, field.Identifier, UIProfileFormFieldSetting.MandatoryGroup);
            // The mapped value is kept only if it is a string; any other result leaves
            // MandatoryGroup null.
            fieldDescriptor.MandatoryGroup = ProfileHelper.MapCustObjectToObject(propVal) as String;

            fieldDescriptor.StateLocked = oldLocked;

            return fieldDescriptor;
        }


        /// <summary>
        /// Writes the descriptor's values into the profile's ProfileSettings and FormFieldSettings.
        /// parentPersistentObject is not read, and the method always returns null.
        /// </summary>
        public override object Save(object item, object parentPersistentObject)
        {
            EntityTypeFieldDescriptorEx fieldDescriptor = item as EntityTypeFieldDescriptorEx;
            // The descriptor's parent is the descriptor collection, whose parent is the field; the
            // tab and profile are found by searching ancestors by interface type.
            EntityTypeFieldEx field = fieldDescriptor.ParentItem.ParentItem as EntityTypeFieldEx;
            EntityTypeTabEx tab = AbstractModelItem.GetParentItemOfType(fieldDescriptor, typeof(IEntityTypeTab)) as EntityTypeTabEx;
            UIProfileEx uiProfile = AbstractModelItem.GetParentItemOfType(fieldDescriptor, typeof(IUIProfile)) as UIProfileEx;
            IDictionary<String, Object> profileSettings = uiProfile.ProfileSettings;
            IDictionary<String, Object> formFieldSettings = uiProfile.FormFieldSettings;
            UIProfileEntityTypeFormType type = UIProfileEntityTypeFormTypeExtensions.FromModelValue(fieldDescriptor.FormType);

            Object propVal = null;
            
            //visible
            propVal = fieldDescriptor.Visibility.ToRawValue();
            // Visibility is written for every form type. Read-only, mandatory and mandatory group
            // are written only for NewRecord and Edit, and the default value only for NewRecord,
            // so an Inspect descriptor stores just visibility.
            SetFormFieldDescriptorSetting(profileSettings, formFieldSettings, tab.Identifier, type, field.Identifier, UIProfileFormFieldSetting.visible, propVal);

            if ((fieldDescriptor.FormType == FormType.NewRecord) || (fieldDescriptor.FormType == FormType.Edit))
            {
                //readonly
                propVal = fieldDescriptor.IsReadOnly.ToRawValue();
                SetFormFieldDescriptorSetting(profileSettings, formFieldSettings, tab.Identifier, type, field.Identifier, UIProfileFormFieldSetting.ReadOnly, propVal);
            }

            if ((fieldDescriptor.FormType == FormType.NewRecord) || (fieldDescriptor.FormType == FormType.Edit))
            {
                //Mandatory
                propVal = fieldDescriptor.IsMandatory.ToRawValue();
                SetFormFieldDescriptorSetting(profileSettings, formFieldSettings, tab.Identifier, type, field.Identifier, UIProfileFormFieldSetting.MustField, propVal);
            }

            if (fieldDescriptor.FormType == FormType.NewRecord)
            {
                //default Value
                propVal = fieldDescriptor.DefaultValue;

                if (propVal != null)
                {
                    // Placeholders are written back as their string form, which pairs with the "<"
                    // / "$" check in Load.
                    if(propVal is Placeholder)
                    {
                        propVal = (propVal as Placeholder).ToString();
                    }
                    else
                    {
                        // Other values must match the field's data type: DateTime fields need a
                        // DateTime, Date fields a ModelDate, Time fields a DateTime that
                        // DateTimeToTime converts, and Decimal fields a Decimal. A mismatch throws
                        // ModelException, e.g. a string on a Time field gives "Data type mismatch
                        // for default value, expected DateTime got System.String".
                        switch (field.DataType)
                        {
                            case AlraVia.Customization.Model.DataDict.DataType.DateTime:
                                if (propVal is DateTime)
                                    break;
                                if (propVal is Placeholder)
                                {
                                    propVal = ((Placeholder)propVal).ToString();
                                    break;
                                }
                                throw throwtypemismatch("DateTime", propVal.GetType().ToString());
                            case AlraVia.Customization.Model.DataDict.DataType.Date:
                                if (propVal is ModelDate)
                                    break;
                                if (propVal is Placeholder)
                                {
                                    propVal = ((Placeholder)propVal).ToString();
                                    break;
                                }
                                throw throwtypemismatch("ModelDate", propVal.GetType().ToString());
                            case AlraVia.Customization.Model.DataDict.DataType.Time:
                                if (propVal is DateTime)
                                {
                                    propVal = ((DateTime)propVal).DateTimeToTime();
                                    break;
                                }
                                if (propVal is Placeholder)
                                {
                                    propVal = ((Placeholder)propVal).ToString();
                                    break;
                                }
                                throw throwtypemismatch("DateTime", propVal.GetType().ToString());

                            case AlraVia.Customization.Model.DataDict.DataType.Decimal:
                                if (propVal is Decimal)
                                {
                                    propVal = (Decimal)propVal;
                                    break;
                                }
                                throw throwtypemismatch("Decimal", propVal.GetType().ToString());
                        }
                    }
                }
                // A null default value is passed on as null; data types the switch does not list
                // are written unchanged.
                SetFormFieldDescriptorSetting(profileSettings, formFieldSettings, tab.Identifier, type, field.Identifier, UIProfileFormFieldSetting.DefaultValue, propVal);
            }

            // we are in a 'UsdDefaultDefaultValue' situation so we must remove the setting!
            if (fieldDescriptor.FormType == FormType.NewRecord && fieldDescriptor.UseDefaultDefaultValue)
            {
                // This runs after the default value was written above, so when
                // UseDefaultDefaultValue is set it overwrites that value with null whatever
                // DefaultValue holds.
                SetFormFieldDescriptorSetting(profileSettings, formFieldSettings, tab.Identifier, type, field.Identifier, UIProfileFormFieldSetting.DefaultValue, null);
            }

            if ((fieldDescriptor.FormType == FormType.NewRecord) || (fieldDescriptor.FormType == FormType.Edit))
            {
                //Mandatory Group
                propVal = fieldDescriptor.MandatoryGroup;

                SetFormFieldDescriptorSetting(profileSettings, formFieldSettings, tab.Identifier, type, field.Identifier, UIProfileFormFieldSetting.MandatoryGroup, propVal);
            }
            return null;
        }

        /// <summary>
        /// Builds the exception without throwing it; callers write "throw throwtypemismatch(...)"
        /// so each switch case visibly ends there.
        /// </summary>
        private ModelException throwtypemismatch(string expected, string got)
        {
            return new ModelException("Data type mismatch for default value, expected " + expected + " got " + got);
        }


        /// <summary>
        /// Returns a clone for ICloneable values and the same reference for all others, so lists
        /// built by AddToList do not share cloneable elements with the caller.
        /// </summary>
        private object SaveClone(object obj)
        {
            if (obj is ICloneable)
                return (obj as ICloneable).Clone();
            return obj;
        }

        /// <summary>
        /// Separator placed between the segments of a profile setting key.
        /// </summary>
        private static readonly string PathSep = "\\";

        /// <summary>
        /// The key has four segments: setting type, setting type name, the
        /// ImplConstants.XmlTagProperty tag and the property id, joined by XmlUtil.MakePath with a
        /// backslash.
        /// </summary>
        private string MakeProfileSettingKey(string settingType, string settingTypeName, string propId)
        {
            return XmlUtil.MakePath(new string[] {settingType, settingTypeName, ImplConstants.XmlTagProperty, propId}, PathSep);
        }

        /// <summary>
        /// A missing key yields Value.UNDEFINED rather than null, so a stored null and an absent
        /// setting can be told apart.
        /// </summary>
        protected virtual object GetProfileSettingCommon(IDictionary<String, Object> profileSettings, string settingType, string settingTypeName, String propId)
        {
            string key = MakeProfileSettingKey(settingType, settingTypeName, propId);
            Object propVal = profileSettings.ContainsKey(key) ? profileSettings[key] : Value.UNDEFINED;
            return propVal;
        }

	/// <summary>
	/// Returns a list with val added to listAsObject, or null when val is already there. An IList
	/// is extended in place unless it is fixed size, read-only or copyList is set; then an
	/// ArrayList copy is extended. Other collections are always copied. Strings and other scalars
	/// count as single values: Value.UNDEFINED gives a one-item list, and a different scalar gives
	/// a two-item list. For example, "a" plus "b" gives ["a", "b"], while "a" plus "a" gives null.
	/// </summary>
	private object AddToList(object listAsObject, object val, bool copyList) {
		object list = listAsObject;

		if (list is IList && ! (list is string))  {
			IList l = (IList)list;

			if (! l.Contains(val)) {
				if (l.IsFixedSize || l.IsReadOnly || copyList)
					l = new ArrayList(l);

				l.Add(SaveClone(val));
				return l;
			}
		}	
		else if (list is ICollection && ! (list is string)) {
			IList l = new ArrayList((ICollection)list);

			if (! l.Contains(val)) {
				l.Add(SaveClone(val));
				return l;
			}
		}	
		else {
			if (list == Value.UNDEFINED) {
				return new ArrayList( new object[] { SaveClone(val) } );
			}

			if (! val.Equals(list)) {
				return new ArrayList( new object[] { list, SaveClone(val) });
			}

		}
		
		return null;
	}


        /// <summary>
        /// Writes only when the value differs from the stored one, treating a missing key as
        /// Value.UNDEFINED, and returns whether it wrote. A null value is written over any non-null
        /// old value, including a missing key; otherwise equality is decided by propVal.Equals.
        /// </summary>
        protected virtual bool SetProfileSettingCommon(IDictionary<String, Object> profileSettings, string settingType, string settingTypeName, String propId, Object propVal)
        {
            bool ret = false;

            string key = MakeProfileSettingKey(settingType,settingTypeName, propId);
            Object propOld = profileSettings.ContainsKey(key) ? profileSettings[key] : Value.UNDEFINED;

            if ((propVal == null && propVal != propOld) || (propVal != null && !propVal.Equals(propOld)))
            {
                profileSettings[key] = propVal;
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Passes the entity-type tab type name and the enum names of the form type and setting to
        /// the generic lookup as key parts.
        /// </summary>
        private Object GetFormFieldDescriptorSetting(IDictionary<String, Object> formFieldSettings,
                                                            String entityTypeIdentifier, 
                                                            UIProfileEntityTypeFormType formType,
                                                            String fieldIdentifier, UIProfileFormFieldSetting setting)
        {
            return GetFormFieldDescriptorSettingGeneric(formFieldSettings, UIProfileTabSerializer.TypeNameEntityType, entityTypeIdentifier, formType.ToString(), fieldIdentifier, setting.ToString());
        }

        /// <summary>
        /// Uses the same key parts as the getter and passes both dictionaries to the generic
        /// writer.
        /// </summary>
        public virtual void SetFormFieldDescriptorSetting(IDictionary<String, Object> profileSettings, IDictionary<String, Object> formFieldSettings,
                                                            String entityTypeIdentifier,
                                                            UIProfileEntityTypeFormType formType,
                                                            String fieldIdentifier, UIProfileFormFieldSetting setting, Object value)
        {
            SetFormFieldDescriptorSettingGeneric(profileSettings, formFieldSettings, UIProfileTabSerializer.TypeNameEntityType, entityTypeIdentifier, formType.ToString(), fieldIdentifier, setting.ToString(), value);
        }
    }
} // namespace AlraVia.Customization.Model.Project.Serialize

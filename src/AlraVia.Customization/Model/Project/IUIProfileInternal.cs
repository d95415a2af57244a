using System;
using System.Collections.Generic;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Cafe.Model;
using System.Collections;
using System.Xml;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Defines the internal interface of the IUIProfile
    /// </summary>
    public interface IUIProfileInternal : IEntityProjectItemInternal
    {
        #region FormFieldDescriptorSettings
        /// <summary>
        /// allows to set a DialogFieldSetting for the FormFieldDescriptors
        /// </summary>
        void SetFormFieldDescriptorSetting(string entityTypeIdentifier, EntityTypeDialogType dialogType, string fieldName, DialogFieldSetting propId, object propVal);
        /// <summary>
        /// allows to get a DialogFieldSetting for the FormFieldDescriptors
        /// </summary>
        Object GetFormFieldDescriptorSetting(string entityTypeIdentifier, EntityTypeDialogType dialogType, string fieldName, DialogFieldSetting propId);

        /// <summary>
        /// allows to set a DialogFieldSetting for the FormFieldDescriptors
        /// </summary>
        void SetFormFieldDescriptorSetting(string entityContainerTypeIdentifier, EntityContainerDialogType dialogType, string fieldName, DialogFieldSetting propId, object propVal);
        /// <summary>
        /// allows to get a DialogFieldSetting for the FormFieldDescriptors
        /// </summary>
        Object GetFormFieldDescriptorSetting(string entityContainerTypeIdentifier, EntityContainerDialogType dialogType, string fieldName, DialogFieldSetting propId);

        /// <summary> 
        /// allows to set a DialogSetting
        /// propVal is the value to get, returns null if does not exist
        /// </summary>
        void SetFormSetting(string entityTypeIdentifier, EntityTypeDialogType dialogType, DialogSetting propId, Object propVal);
        /// <summary> 
        /// allows to get a DialogSetting
        /// </summary>
        Object GetFormSetting(string entityTypeIdentifier, EntityTypeDialogType dialogType, DialogSetting propId);

        /// <summary> 
        /// allows to set a DialogSetting
        /// propVal is the value to get, returns null if does not exist
        /// </summary>
        void SetFormSetting(string entityContainerTypeIdentifier, EntityContainerDialogType dialogType, DialogSetting propId, Object propVal);
        /// <summary> 
        /// allows to get a DialogSetting
        /// </summary>
        Object GetFormSetting(string entityContainerTypeIdentifier, EntityContainerDialogType dialogType, DialogSetting propId);
        #endregion

        #region ProfileSettings
        /// <summary>
        /// explicitly sets a profile setting
        /// </summary>
        void SetProfileSetting(string entityTypeName, EntityTypeSetting propId, Object propVal);
        /// <summary>
        /// explicitly gets a profile setting
        /// </summary>
        Object GetProfileSetting(string entityTypeName, EntityTypeSetting propId);

        /// <summary>
        /// explicitly sets a profile setting
        /// </summary>
        void SetProfileSetting(string entityContainerName, EntityContainerSetting propId, Object propVal);
        /// <summary>
        /// explicitly gets a profile setting
        /// </summary>
        Object GetProfileSetting(string entityContainerName, EntityContainerSetting propId);

        /// <summary>
        /// explicitly sets a profile setting
        /// </summary>
        void SetProfileSetting(string propertyTypeName, PropertyTypeSetting propId, Object propVal);
        /// <summary>
        /// explicitly gets a profile setting
        /// </summary>
        Object GetProfileSetting(string propertyTypeName, PropertyTypeSetting propId);

        /// <summary>
        /// explicitly sets a profile setting
        /// </summary>
        void SetProfileSetting(String nlsName, NLSSetting propId, Object propVal);
        /// <summary>
        /// explicitly gets a profile setting
        /// </summary>
        Object GetProfileSetting(String nlsName, NLSSetting propId);

        /// <summary>
        /// explicitly sets a profile setting
        /// </summary>
        void SetProfileSetting(String appName, APPSetting propId, Object propVal);
        /// <summary>
        /// explicitly gets a profile setting
        /// </summary>
        Object GetProfileSetting(String appName, APPSetting propId);

        /// <summary>
        /// Add a profile setting value to an existing profile
        /// </summary>
        void AddProfileSettingValue(string entityTypeName, EntityTypeSetting propId, Object propVal);
        /// <summary>
        /// Remove a profile setting value from an existing profile
        /// </summary>
        void RemoveProfileSettingValue(string entityTypeName, EntityTypeSetting propId, Object propVal);

        /// <summary>
        /// Add a profile setting value to an existing profile
        /// </summary>
        void AddProfileSettingValue(string entityContainerName, EntityContainerSetting propId, Object propVal);
        /// <summary>
        /// Remove a profile setting value from an existing profile
        /// </summary>
        void RemoveProfileSettingValue(string entityContainerName, EntityContainerSetting propId, Object propVal);

        /// <summary>
        /// Add a profile setting value to an existing profile
        /// </summary>
        void AddProfileSettingValue(string propertyTypeName, PropertyTypeSetting propId, Object propVal);
        /// <summary>
        /// Remove a profile setting value from an existing profile
        /// </summary>
        void RemoveProfileSettingValue(string propertyTypeName, PropertyTypeSetting propId, Object propVal);

        /// <summary>
        /// Add a profile setting value to an existing profile
        /// </summary>
        void AddProfileSettingValue(String nlsName, NLSSetting propId, Object propVal);
        /// <summary>
        /// Remove a profile setting value from an existing profile
        /// </summary>
        void RemoveProfileSettingValue(String nlsName, NLSSetting propId, Object propVal);

        /// <summary>
        /// Add a profile setting value to an existing profile
        /// </summary>
        void AddProfileSettingValue(String appName, APPSetting propId, Object propVal);
        /// <summary>
        /// Remove a profile setting value from an existing profile
        /// </summary>
        void RemoveProfileSettingValue(String appName, APPSetting propId, Object propVal);

        /// <summary>
        /// Returns a Collection of profile setting names which have a settings assigned beneath them.
        /// </summary>
        ICollection GetProfileSettingNames(SettingType settingType);

        /// <summary>
        /// Renames a profile setting within a profile; 
        /// <para/>
        /// Invoked by IPropertyType.rename and IEntityType.rename in project mode.
        /// </summary>
        void RenameProfileSetting(SettingType settingType, String oldName, String newName);

        /// <summary>
        /// Renames an IDO dialog field.
        /// <para/>
        /// Invoked by IPropertyType.rename in project mode
        /// </summary>
        void RenameDialogField(SettingType settingType, String settingName, String fieldName, String newFieldName);

        /// <summary>
        /// Renames an IDO dialog field.
        /// <para/>
        /// Invoked by IQualifierType.rename in project mode
        /// </summary>
        void RenameDialogField(String fieldName, String newFieldName);
        #endregion

        /// <summary>
        /// Gets and sets the profile name.
        /// </summary>
        string ProfileName { get; set; }

        /// <summary>
        /// Gets an XmlNode representing the contents of this project's profile, 
        /// if its modified or exported.
        /// </summary>
        XmlNode GetProfileXml();

        /// <summary>
        /// Sets the profile xml.
        /// </summary>
        void SetProfileXml(XmlNode xmlNode, string strVersion);

        /// <summary>
        /// Return true if the project has been modified
        /// </summary>
        bool IsModified { get; set; }
    }
}

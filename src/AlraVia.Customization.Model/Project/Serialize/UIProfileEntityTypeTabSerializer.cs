/*
 * Moves an entity-type tab's visibility flags for the new-record, edit and inspect forms between
 * the tab model and its UI profile's FormFieldSettings dictionary. Load creates the tab when none
 * is passed, then reads each flag through GetFormSetting. GetFormSetting builds a key from the
 * entity-type type name, the tab identifier, the form type and the setting name, and clones any
 * ICloneable value it finds. Save first hands the tab's fields to the child "Fields" serializer,
 * whose persistence object comes from GetPersistenceSubObject. It then writes each flag back
 * through SetFormSetting under the same key shape.
 */
using System;
using System.Collections.Generic;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Model.Event;
using AlraVia.Cafe.Project;
using AlraVia.Cafe.Config;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Constants.Profile;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.Serialize
{
    /// <summary>
    /// Serializes an entity-type tab's per-form visibility flags and, through the fields
    /// serializer, its fields.
    /// </summary>
    public class UIProfileEntityTypeTabSerializer : UIProfileTabSerializer
    {
        /// <summary>
        /// Registers the child serializer that handles the tab's fields.
        /// </summary>
        public UIProfileEntityTypeTabSerializer()
            : base("EntityTypeTab")
        {
            AddSerializer(new UIProfileEntityTypeTabFieldsSerializer());
        }

        #region IAttributeSerializer Members
        /// <summary>
        /// The persistence object is the entity type identifier string, which names a newly created
        /// tab and forms part of every setting key read here. An existing tab passed as item is
        /// updated in place, and the same object is returned.
        /// </summary>
        override public object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            EntityTypeTabEx entityTypeTab = item as EntityTypeTabEx;
            IModelItemCollection col = parentItem as IModelItemCollection;
            UIProfileEx uiProfile = col.ParentItem as UIProfileEx;
            string entityTypeIdentifier = persistenceObject as string;

            if (entityTypeTab == null)
            {
                entityTypeTab = new EntityTypeTabEx(uiProfile, entityTypeIdentifier);
                entityTypeTab.ParentItem = parentItem as IModelItem;
            }

            // The lock is held while the three flags are set and then restored to its prior value
            // rather than to false, so a tab that was already locked stays locked.
            bool oldLocked = entityTypeTab.StateLocked;
            entityTypeTab.StateLocked = true;
            object propVal = null;
            // Settings live on the UI profile, not on the tab, so the profile must be reachable
            // through the parent collection even when item is supplied.
            IDictionary<String, Object> formFieldSettings = uiProfile.FormFieldSettings;

            // NewRecord Visibility
            propVal = GetFormSetting(formFieldSettings, entityTypeIdentifier, UIProfileEntityTypeFormType.NewRecord, UIProfileFormSetting.useVisibility);
            // Only a stored true counts as custom visibility. A missing value (UNDEFINED) or any
            // other value means the tab uses the default visibility.
            entityTypeTab.SetUseDefaultVisibility(FormType.NewRecord, !(true.Equals(propVal)));

            // Edit Visibility
            propVal = GetFormSetting(formFieldSettings, entityTypeIdentifier, UIProfileEntityTypeFormType.Edit, UIProfileFormSetting.useVisibility);
            // For example, a stored true gives SetUseDefaultVisibility(Edit, false). A missing key
            // yields UNDEFINED, which does not equal true, so the tab keeps the default
            // visibility.
            entityTypeTab.SetUseDefaultVisibility(FormType.Edit, !(true.Equals(propVal)));

            // Inspect Visibility
            propVal = GetFormSetting(formFieldSettings, entityTypeIdentifier, UIProfileEntityTypeFormType.Inspect, UIProfileFormSetting.useVisibility);
            entityTypeTab.SetUseDefaultVisibility(FormType.Inspect, !(true.Equals(propVal)));

            entityTypeTab.StateLocked = oldLocked;

            return entityTypeTab;
        }

        /// <summary>
        /// Always returns null: the flags are written into the profile's FormFieldSettings
        /// dictionary, which is found by walking up from the tab to its IUIProfile ancestor.
        /// </summary>
        public override object Save(object modelItem, object parentPersistentObject)
        {
            ITab tab = modelItem as ITab;
            UIProfileEx uiProfile = AbstractModelItem.GetParentItemOfType(tab, typeof(IUIProfile)) as UIProfileEx;
            IDictionary<String, Object> formFieldSettings = uiProfile.FormFieldSettings;

            IModelObjectSerializer serializer = GetSerializer("Fields");
            object persistenceObject = GetPersistenceSubObject(tab, "Fields");
            // Fields are saved first, then the tab's own visibility flags.
            serializer.Save(tab.Fields, persistenceObject);

            // The stored flag is the inverse of the tab's use-default-visibility setting, matching
            // the negation in Load. Load reads the same UIProfileFormSetting.useVisibility key
            // that Save writes, so the round trip holds.
            SetFormSetting(formFieldSettings, tab.Identifier, UIProfileEntityTypeFormType.NewRecord, UIProfileFormSetting.useVisibility, !tab.GetUseDefaultVisibility(FormType.NewRecord));
            SetFormSetting(formFieldSettings, tab.Identifier, UIProfileEntityTypeFormType.Edit, UIProfileFormSetting.useVisibility, !tab.GetUseDefaultVisibility(FormType.Edit));
            SetFormSetting(formFieldSettings, tab.Identifier, UIProfileEntityTypeFormType.Inspect, UIProfileFormSetting.useVisibility, !tab.GetUseDefaultVisibility(FormType.Inspect));

            return null;
        }

        public override object GetPersistenceSubObject(object modelObject, string attributeName)
        {
            object persistenceObject = null;
            switch (attributeName)
            {
                case "Fields":
                    IModelItem tab = modelObject as IModelItem;
                    // The fields serializer receives the tab identifier as its persistence object
                    // and uses it to look up the tabFields setting.
                    persistenceObject = tab.Identifier;
                    break;
                default:
                    // Any attribute name other than "Fields" falls back to the base class.
                    persistenceObject = base.GetPersistenceSubObject(modelObject, attributeName);
                    break;
            }
            return persistenceObject;
        }

        #endregion

        /// <summary>
        /// ICloneable values are returned as the result of Clone, so the model does not get the
        /// dictionary's own instance. Other values, such as boxed bools, are returned unchanged.
        /// </summary>
        private object SaveClone(object obj)
        {
            if (obj is ICloneable)
                return (obj as ICloneable).Clone();
            return obj;
        }

        private object GetFormSettingGeneric(IDictionary<String, Object> formFieldSettings, String settingType, String settingTypeName, String dialogType, String propId)
        {
            string key = MakeFormSettingKey(settingType, settingTypeName, dialogType, propId);
            // A missing key yields Value.UNDEFINED rather than null, so an absent setting can be
            // told apart from a stored null.
            Object propVal = formFieldSettings.ContainsKey(key) ? formFieldSettings[key] : Value.UNDEFINED;

            return propVal;
        }

        private void SetFormSetting(IDictionary<String, Object> formFieldSettings, String entityTypeIdentifier,
                                                                    UIProfileEntityTypeFormType formType, 
                                                                    UIProfileFormSetting setting, 
                                                                    Object value)
        {
            // The enum member names become the form type and setting parts of the key. Renaming an
            // enum member therefore changes the key, and previously stored settings stop matching.
            SetFormSettingGeneric(formFieldSettings, UIProfileTabSerializer.TypeNameEntityType , entityTypeIdentifier, formType.ToString(), setting.ToString(), value);
        }

        private object GetFormSetting(IDictionary<String, Object> formFieldSettings, String entityTypeIdentifier,
                                                                    UIProfileEntityTypeFormType formType,
                                                                    UIProfileFormSetting setting)
        {
            // Reads use the same type name and enum-to-string conversion as SetFormSetting, so a
            // value written by Save is found again by Load.
            return SaveClone(GetFormSettingGeneric(formFieldSettings, UIProfileTabSerializer.TypeNameEntityType, entityTypeIdentifier, formType.ToString(), setting.ToString()));
        }
    }
} // namespace AlraVia.Customization.Model.Project.Serialize

using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;

using System.Collections.Specialized;
using AlraVia.Customization.Lib.Constants.Profile;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Util;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Profile;
using System.Collections.Generic;

namespace AlraVia.Customization.Model.Project.Adc
{
    /// <summary>
    /// Wrapper of an UIProfile entity
    /// </summary>
    public class UIProfileInternal : XmlEntityProjectPart, IUIProfileInternal
    {
        /// <summary>
        /// A separator string used to concatenate the parts of a setting name to a single key string.
        /// </summary>
        private static readonly string PathSep = "\\";
        /// <summary>
        /// A separator between a DMS digit in an attribute name and the part of the attribute name before or after it.
        /// </summary>
        private static readonly string DmsPrefixSep = "|";
        /// <summary>
        /// date format used by the GUI profiles.
        /// </summary>
        private static readonly string DateFormatString = "MM/dd/yyyy";
        /// <summary>
        /// date/time format used by the GUI profiles.
        /// </summary>
        private static readonly string DateTimeFormatString = "MM/dd/yyyy HH:mm:ss";
        /// <summary>
        /// time format used by the GUI profiles.
        /// </summary>
        private static readonly string TimeFormatString = "HH:mm:ss";
        /// <summary>
        /// date separator used by the GUI profiles.
        /// </summary>
        private static readonly string DateSeparator = "/";
        /// <summary>
        /// time separator used by the GUI profiles.
        /// </summary>
        private static readonly string TimeSeparator = ":";
        /// <summary>
        /// decimal separator used by the GUI profiles.
        /// </summary>
        private static readonly string DecimalSeparator = ".";

        /// <summary>
        /// All constants of type EntityTypeDialogType, as Array. This is used in reflection and serialization situations.
        /// </summary>
        private static readonly Array EntityTypeDialogTypes = Enum.GetValues(typeof(EntityTypeDialogType));
        /// <summary>
        /// All constants of type EntityContainerDialogType, as Array. This is used in reflection and serialization situations.
        /// </summary>
        private static readonly Array EntityContainerDialogTypes = Enum.GetValues(typeof(EntityContainerDialogType));
        /// <summary>
        /// All constants of type DialogFieldSetting, as Array. This is used in reflection and serialization situations.
        /// </summary>
        private static readonly Array DialogFieldSettings = Enum.GetValues(typeof(DialogFieldSetting));
        /// <summary>
        /// All constants of type DialogSetting, as Array. This is used in reflection and serialization situations.
        /// </summary>
        private static readonly Array DialogSettings = Enum.GetValues(typeof(DialogSetting));
        /// <summary>
        /// All constants of type EntityTypeSetting, as Array. This is used in reflection and serialization situations.
        /// </summary>
        private static readonly Array EntityTypeSettings = Enum.GetValues(typeof(EntityTypeSetting));
        /// <summary>
        /// All constants of type EntityContainerSetting, as Array. This is used in reflection and serialization situations.
        /// </summary>
        private static readonly Array EntityContainerSettings = Enum.GetValues(typeof(EntityContainerSetting));
        /// <summary>
        /// All constants of type PropertyTypeSetting, as Array. This is used in reflection and serialization situations.
        /// </summary>
        private static readonly Array PropertyTypeSettings = Enum.GetValues(typeof(PropertyTypeSetting));
        /// <summary>
        /// All constants of type NLSSetting, as Array. This is used in reflection and serialization situations.
        /// </summary>
        private static readonly Array NLSSettings = Enum.GetValues(typeof(NLSSetting));
        /// <summary>
        /// All constants of type APPSetting, as Array. This is used in reflection and serialization situations.
        /// </summary>
        private static readonly Array APPSettings = Enum.GetValues(typeof(APPSetting));

        /// <summary>
        /// util array containing all DialogTypes EntityTypeDialogType and EntityContainerDialogType.
        /// </summary>
        private static readonly ArrayList DialogTypes = new ArrayList();
        /// <summary>
        /// set containing all profile setting keys for dialog field settings.
        /// </summary>
        private static readonly HashSet<string> FieldDescriptorKeys = new HashSet<string>();

        /// <summary>
        /// The UI profile XML from which the settings have been read.
        /// </summary>
        private XmlNode xmlProfileSkeleton;
        /// <summary>
        /// The profile settings, by setting key.
        /// </summary>
        private Hashtable profileSettings;
        /// <summary>
        /// The dialog and dialog field settings, by setting key.
        /// </summary>
        private Hashtable formSettings;

        /// <summary>
        /// Fills DialogTypes with both dialog enums. It then precomputes every XML property name
        /// that belongs to a dialog field setting, including the "hidden" and the plain ("")
        /// visibility lists. ReadProfileSettingsFromXml uses that set to leave these properties to
        /// ReadFormSettingsFromXml.
        /// </summary>
        static UIProfileInternal ()
        {
            foreach (var et in EntityTypeDialogTypes)
            {
                DialogTypes.Add(et);
            }
            foreach (var ect in EntityContainerDialogTypes)
            {
                DialogTypes.Add(ect);
            }
            foreach (var dt in DialogTypes)
            {
                foreach (DialogFieldSetting dfs in DialogFieldSettings)
                {
                    FieldDescriptorKeys.Add(MakeDialogFieldSettingName(dt.ToString(), dfs.ToString()));
                }
                FieldDescriptorKeys.Add(MakeDialogFieldSettingName(dt.ToString(), "hidden"));
                FieldDescriptorKeys.Add(MakeDialogFieldSettingName(dt.ToString(), ""));
            }
        }

        /// <summary>
        /// Maps setting types to collections of setting names. This is only a cache so it is fast and easy to retrieve the setting names.
        /// </summary>
        private Dictionary<SettingType, ICollection>  profileSettingsMap = new Dictionary<SettingType, ICollection> ();
        
        //
        //
        // Constructor / attributes / xml import/export
        //
        //

        /// <summary>
        /// Constructor to be given to EntityProjectPartFactory#create as argument constructorType, so a entity project item
        /// is constructed with arguments matching this constructor's signature.
        /// </summary>
        /// <param name="theProject">The parent ProjectInternal.</param>
        /// <param name="projectObjectInfo">The project object info.</param>
        /// <param name="baseProjectObject">The wrapped BaseProjectObject.</param>
        /// <param name="idValues">Values for the identifier; there must be an (positional) element for every positional property in
        ///                        Identifier property of projectObjectInfo.</param>
        /// <returns>The constructed EntityProjectItemInternal.</returns>
        public UIProfileInternal(ProjectInternal theProject, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject, object[] idValues)
            : base(theProject, projectObjectInfo, baseProjectObject, idValues)
        {
        }

        /// <summary>
        /// Constructor to be given to EntityProjectPartFactory#create as argument constructorType, so a entity project item
        /// is constructed with arguments matching this constructor's signature.
        /// </summary>
        /// <param name="theProject">The parent ProjectInternal.</param>
        /// <param name="projectObjectInfo">The project object info.</param>
        /// <param name="baseProjectObject">The wrapped BaseProjectObject.</param>
        /// <param name="record">A record (containing raw data) describing the entity (project item).</param>
        /// <returns>The constructed EntityProjectItemInternal.</returns>
        public UIProfileInternal(ProjectInternal theProject, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject, IPropertySetInternal record)
            : base(theProject, projectObjectInfo, baseProjectObject, record)
        {
        }

        /// <summary>
        /// Constructor to be given to EntityProjectPartFactory#create as argument constructorType, so a entity project item
        /// is constructed with arguments matching this constructor's signature.
        /// </summary>
        /// <param name="theProject">The parent ProjectInternal.</param>
        /// <param name="projectObjectInfo">The project object info.</param>
        /// <param name="baseProjectObject">The wrapped BaseProjectObject.</param>
        /// <param name="entity">The wrapped Entity.</param>
        /// <returns>The constructed EntityProjectItemInternal.</returns>       
        public UIProfileInternal(ProjectInternal theProject, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject, IEntity entity)
            : base(theProject, projectObjectInfo, baseProjectObject, entity)
        {
        }

        ///<summary>
        /// the value for the identified XML profile.
        ///</summary>
        public virtual string ProfileName
        {
            // The property name is taken from the accessor name with its "get_"/"set_" prefix cut
            // off, i.e. "ProfileName".
            get { return (string)getProperty(PropertyName(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4))); }
            set { setProperty(PropertyName(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4)), value); }
        }

        /// <summary>
        /// The wrapped content management system entity (also known as metasect));
        /// </summary>
        public override IEntity Entity
        {
            get
            {
                if (entity == null)
                {
                    // The entity is created on first access and then kept.
                    entity = Project.CreateEntity(EntityType, "data.xml", "text/xml", Project.ProjectId);
                }
                return entity;
            }
        }

        /// <summary>
        /// The XML template for containing XmlNodes.
        /// Overwritten in concrete implementations.
        /// </summary>
        public override XmlNode XmlTemplate
        {
            get
            {
                return Project.XmlTemplate[ImplConstants.XmlTagUIProfileTemplate];
            }
        }

        /// <summary>
        /// Get an XmlNode that is a set, in which all entity project parts of this type should
        /// be contained.
        /// For calls to getXmlNode(idValues) from AbstractEntityProjectItem.
        /// Is overwritten in EntityAttributeInternal.
        /// </summary>
        /// <param name="XmlListNodeName">The name of the XmlNode that is a list or null; must be null for UIProfileInternal.</param>
        /// <returns>A List node or the node itself, depending on listName being null.</returns>
        public override XmlNode GetXmlListNode(string XmlListNodeName)
        {
            XmlNode n = GetXmlNode();
            // Returns the profile child named by ProfileName, creating it from the template when
            // missing. The argument is not used.
            XmlNode r = XmlUtil.GetCreateChildElement(n, ImplConstants.XmlTagUIProfile, ImplConstants.XmlAttName, ProfileName, XmlTemplate);
            return r;
        }

        /// <summary>
        /// overridden setter for the XML node containing the UI profile.
        /// <param name="xmlNode">node who to contain the UI profile.</param>
        /// </summary>
        public override void SetXmlNode(XmlNode xmlNode)
        {
            // Only a node named after the lower-cased root tag is accepted, so a profile child
            // passed by mistake is rejected before the base class stores it.
            string root = ImplConstants.XmlTagRoot.ToLower(CultureInfo.InvariantCulture);
            if (!xmlNode.Name.Equals(root))
            {
                throw new ArgumentException("XmlNode must have the name " + root);
            }
            base.SetXmlNode(xmlNode);
        }

        /// <summary>
        /// Return the containing XmlNode.
        /// </summary>
        /// <returns>The containing XmlNode or null.</returns>
        public override XmlNode GetXmlNode()
        {
            // Creates the root element from the template when the document lacks it, so callers
            // always get a node.
            XmlNode n = XmlUtil.GetCreateChildElement(XmlDocument,
                ImplConstants.XmlTagRoot.ToLower(CultureInfo.InvariantCulture), XmlTemplate);
            return n;
        }

        /// <summary>
        /// Writes a value in a readable nested form: strings and scalars quoted, dictionary entries
        /// as (key,value), enumerables in braces.
        /// </summary>
        private void dumpObject (TextWriter tw, int indent, Object obj)
        {
            string s = "";
            if (obj is string)
            {
                s = "\"" + obj.ToString () + "\"";
                tw.Write("{0}", s);
            }
            else if (obj is DictionaryEntry)
            {
                tw.Write("{0}", '(');
                dumpObject(tw, indent + 1, ((DictionaryEntry)obj).Key);
                tw.Write("{0}", ',');
                dumpObject(tw, indent + 1, ((DictionaryEntry)obj).Value);
                tw.Write("{0}", ')');
            }
            else if (obj is IEnumerable)
            {
                tw.Write("{0}", '{');
                bool first = true;
                foreach (Object o in (IEnumerable)obj)
                {
                    tw.WriteLine();
                    if (first)
                    {
                        dumpObject(tw, indent+1, o);
                    }
                    else
                    {
                        dumpObject(tw, indent+1, o);
                    }
                    first = false;
                }
                tw.WriteLine("{0}", '}');
            }
            else if (obj != null)
            {
                s = "\"" + obj.ToString() + "\"";
                tw.Write("{0}", s);
            }
            else
            {
                s = "null";
                tw.Write("{0}", s);
            }
        }

        /// <summary>
        /// Prints both tables and saves the document to a file in the current directory.
        /// </summary>
        public virtual void dump (TextWriter tw)
        {
            tw.WriteLine("Profilename = {0}", ProfileName);
            if (profileSettings != null)
            {
                tw.WriteLine("profileSettings:");
                dumpObject(tw, 0, profileSettings);
                tw.WriteLine("Count = {0}", profileSettings.Count);
            }
            else
            {
                tw.WriteLine("profileSettings:");
                tw.WriteLine("Count = empty");
            }
            if (formSettings != null)
            {
                tw.WriteLine("formSettings:");
                dumpObject (tw, 0, formSettings);
                tw.WriteLine("Count = {0}", formSettings.Count);
            }
            else
            {
                tw.WriteLine("formSettings:");
                tw.WriteLine("Count = empty");
            }

            XmlUtil.SaveXmlIntoFile(XmlDocument, "TestUIProfile.xml");

        }

        //
        //
        // Profile settings
        //
        //

        private string MakeFormFieldDescriptorSettingKey(string settingType, string settingTypeName, string dialogType, string fieldName, string propId)
        {
            // Key layout:
            // type\name\<XmlTagDialogType>\dialogType\<XmlTagPropertyType>\field\<XmlTagProperty>\propId.
            // Renaming relies on the field name being part 5.
            return XmlUtil.MakePath(new string[] { settingType, settingTypeName, ImplConstants.XmlTagDialogType, dialogType, ImplConstants.XmlTagPropertyType, fieldName, ImplConstants.XmlTagProperty, propId }, PathSep);
        }

        /// <summary>
        /// Set a dialog field setting; a field that gets a defined value is added to the 'available' setting.
        /// </summary>
        /// <returns>TRUE if setting has been duly changed.</returns>
        private bool SetFormFieldDescriptorSettingGeneric(string settingType, string settingTypeName, string dialogType, string fieldName, string propId, object propVal)
        {
            // The same rules apply as in SetFormSettingGeneric. In addition, any defined value
            // puts the field into the element's 'available' list, so the field is written out by
            // UpdateEntitySettingXml.
            bool modified = false;
            InitProfileXml();
            string key = MakeFormFieldDescriptorSettingKey(settingType, settingTypeName, dialogType, fieldName, propId);
            object oldPropVal = formSettings.ContainsKey(key) ? formSettings[key] : Value.UNDEFINED;
            // A change is any value that differs from the stored one, with a missing key counting
            // as UNDEFINED. A null value counts as a change but is stored only if the key already
            // exists, so an unset key never gets a null entry.
            if ((propVal == null && propVal != oldPropVal) || (propVal != null && !propVal.Equals(oldPropVal)))
            {
                if (propVal != null || formSettings.ContainsKey(key))
                {
                    formSettings[key] = SaveClone(propVal);
                }
                modified = true;
                // UNDEFINED is the only value that does not register the field. Null does register
                // it.
                if (propVal != Value.UNDEFINED)
                {
                    AddProfileSettingValueCommon(settingType, settingTypeName, "available", fieldName);
                }
            }
            return modified;
        }

        /// <summary>
        /// Get a dialog field setting.
        /// </summary>
        /// <returns>The value of the setting or UNDEFINED if not present.</returns>
        private object GetFormFieldDescriptorSettingGeneric(string settingType, string settingTypeName, string dialogType, string fieldName, string propId)
        {
            InitProfileXml();
            string key = MakeFormFieldDescriptorSettingKey(settingType, settingTypeName, dialogType, fieldName, propId);
            object val = formSettings.ContainsKey(key) ? formSettings[key] : Value.UNDEFINED;
            return val;
        }

        /// <summary>
        /// Set the named dialog/list property of a specific form field of an entity type or entity container 
        /// in the custom profile. In case it changes the dialog types EntityTypeChangeDialog and 
        /// EntityContainerChangeDialog are updated as well.
        /// 
        /// The property value replaces the old one and is set for all profiles with the given name.
        /// The profile is changed only within the client context
        /// and is not saved in the project.
        /// 
        /// Remarks: Contained in 8.2.1 and later.
        ///          In 8.2.0, an initialized Value is needed and added in prebuild validation.
        /// </summary>
        /// <param name="entityTypeIdentifier">Identifies the Entity type of the GUI profile you want to modify.</param>
        /// <param name="dialogType">the dialog type of the entity type, identifies the setting you want to modify.</param>
        /// <param name="fieldName">the name of the dialog field.</param>
        /// <param name="propId">identifies the property setting you want to modify.</param>
        /// <param name="propVal">the value for the new setting.</param>
        public virtual void SetFormFieldDescriptorSetting(string entityTypeIdentifier, EntityTypeDialogType dialogType, string fieldName, DialogFieldSetting propId, object propVal)
        {
            // The setting type comes from the enum's type name with the XmlTagDialogType text
            // removed, so renaming the enum type changes the stored keys.
            if (SetFormFieldDescriptorSettingGeneric(dialogType.GetType().Name.Replace(ImplConstants.XmlTagDialogType, ""),
                                               entityTypeIdentifier, dialogType.ToString(), fieldName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Get the value of the form field property for a named entity type dialog in the custom profile.
        /// Use constants of built-in entity types or getEntityTypeTechnicalNames() to identify an entity type
        /// and getNLSNames((NLSType) NLSType.entityType) to identify a language. Use getProfileSetting((SettingType) SettingType.entityType, type, String propertyId)
        /// to retrieve a list of allowed values for propertyId.
        /// 
        /// Remarks: This function is contained in 8.2.1.
        /// </summary>
        /// <param name="entityTypeIdentifier">Identifies the Entity type of the GUI profile you want to modify.</param>
        /// <param name="dialogType">the dialog type of the entity type, identifies the setting you want to modify.</param>
        /// <param name="fieldName">the name of the dialog field.</param>
        /// <param name="propId">identifies the property setting.</param>
        /// <returns>the value of the setting.</returns>
        public virtual object GetFormFieldDescriptorSetting(string entityTypeIdentifier, EntityTypeDialogType dialogType, string fieldName, DialogFieldSetting propId)
        {
            // The caller gets a clone, so changing the returned list does not change the stored
            // setting.
            return SaveClone(GetFormFieldDescriptorSettingGeneric(dialogType.GetType().Name.Replace(ImplConstants.XmlTagDialogType, ""),
                                               entityTypeIdentifier, dialogType.ToString(), fieldName, propId.ToString()));
        }

        /// <summary>
        /// Set the named dialog/list property of a specific form field of an entity type or entity container 
        /// in the custom profile. In case it changes the dialog types EntityTypeChangeDialog and 
        /// EntityContainerChangeDialog are updated as well.
        /// 
        /// The property value replaces the old one and is set for all profiles with the given name.
        /// The profile is changed only within the client context
        /// and is not saved in the project.
        /// 
        /// Remarks: Contained in 8.2.1 and later.
        ///          In 8.2.0, an initialized Value is needed and added in prebuild validation.
        /// </summary>
        /// <param name="entityContainerTypeIdentifier">Identifies the Entity type of the GUI profile you want to modify.</param>
        /// <param name="dialogType">the dialog type of the entity container type, identifies the setting you want to modify.</param>
        /// <param name="fieldName">the name of the dialog field.</param>
        /// <param name="propId">identifies the property setting you want to modify.</param>
        /// <param name="propVal">the value for the new setting.</param>
        public virtual void SetFormFieldDescriptorSetting(string entityContainerTypeIdentifier, EntityContainerDialogType dialogType, string fieldName, DialogFieldSetting propId, object propVal)
        {
            if (SetFormFieldDescriptorSettingGeneric(dialogType.GetType().Name.Replace(ImplConstants.XmlTagDialogType, ""),
                                               entityContainerTypeIdentifier, dialogType.ToString(), fieldName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Get the value of the form field property for a named entity container dialog in the custom profile.
        /// Use constants of built-in entity types or getEntityTypeTechnicalNames() to identify an entity type
        /// and getNLSNames((NLSType) NLSType.entityType) to identify a language. Use getProfileSetting((SettingType) SettingType.entityType, type, String propertyId)
        /// to retrieve a list of allowed values for propertyId.
        /// 
        /// Remarks: This function is contained in 8.2.1.
        /// </summary>
        /// <param name="entityContainerTypeIdentifier">Identifies the Entity type of the GUI profile you want to modify.</param>
        /// <param name="dialogType">the dialog type of the entity container type, identifies the setting you want to modify.</param>
        /// <param name="fieldName">the name of the dialog field.</param>
        /// <param name="propId">identifies the property setting.</param>
        /// <returns>the value of the setting.</returns>
        public virtual object GetFormFieldDescriptorSetting(string entityContainerTypeIdentifier, EntityContainerDialogType dialogType, string fieldName, DialogFieldSetting propId)
        {
            return SaveClone(GetFormFieldDescriptorSettingGeneric(dialogType.GetType().Name.Replace(ImplConstants.XmlTagDialogType, ""),
                                               entityContainerTypeIdentifier, dialogType.ToString(), fieldName, propId.ToString()));
        }

        private string MakeFormSettingKey(string settingType, string settingTypeName, string dialogType, string propId)
        {
            // Key layout: type\name\<XmlTagDialogType>\dialogType\<XmlTagProperty>\propId.
            return XmlUtil.MakePath(new string[]{settingType, settingTypeName, ImplConstants.XmlTagDialogType, dialogType, ImplConstants.XmlTagProperty, propId}, PathSep);
        }

        /// <summary>
        /// Set a dialog setting.
        /// </summary>
        /// <returns>TRUE if setting has been duly changed.</returns>
        private bool SetFormSettingGeneric(string settingType, string settingTypeName, string dialogType, string propId, object propVal)
        {
            // Returns true only when the stored value changes. The caller marks the XML as changed
            // only in that case.
            bool modified = false;
            InitProfileXml();
            string key = MakeFormSettingKey(settingType, settingTypeName, dialogType, propId);
            object oldPropVal = formSettings.ContainsKey(key) ? formSettings[key] : Value.UNDEFINED;
            // Equals is called on the new value, so the value type decides what counts as a
            // change. Two lists with the same elements are still different unless their type
            // overrides Equals.
            if ((propVal == null && propVal != oldPropVal) || (propVal != null && !propVal.Equals(oldPropVal)))
            {
                if (propVal != null || formSettings.ContainsKey(key))
                {
                    formSettings[key] = SaveClone(propVal);
                }
                modified = true;
            }
            return modified;
        }

        /// <summary>
        /// Get a dialog setting.
        /// </summary>
        /// <returns>The value of the setting or UNDEFINED if not present.</returns>
        private object GetFormSettingGeneric(string settingType, string settingTypeName, string dialogType, string propId)
        {
            InitProfileXml();
            string key = MakeFormSettingKey(settingType, settingTypeName, dialogType, propId);
            object val = formSettings.ContainsKey(key) ? formSettings[key] : Value.UNDEFINED;
            return val;
        }

        /// <summary>
        /// Set the named dialog/list property of an entity type or entity container in the custom profile.
		///
		/// This setting can also be used to set named lists for SortOrdering functionality.
        ///
        /// The property value replaces the old one and is set for all profiles with the given name.
        /// The profile is changed only within the client context
        /// and is not saved in the project.
        /// 
        /// Remarks: Contained in 8.2.1 and later.
        /// </summary>
        /// <param name="entityTypeIdentifier">Identifies the Entity type of the GUI profile you want to modify.</param>
        /// <param name="dialogType">the dialog type of the entity type, identifies the setting you want to modify.</param>
        /// <param name="propId">identifies the property setting you want to modify.</param>
        /// <param name="propVal">the value for the new setting.</param>
        public virtual void SetFormSetting(string entityTypeIdentifier, EntityTypeDialogType dialogType, DialogSetting propId, object propVal)
        {
            if (SetFormSettingGeneric(dialogType.GetType().Name.Replace(ImplConstants.XmlTagDialogType, ""),
                                               entityTypeIdentifier, dialogType.ToString(), propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Get the value of the dialog/list setting for specific object type in the custom profile.
        /// Use constants of built-in entity types or getEntityTypeTechnicalNames() to identify an entity type
        /// and getNLSNames((NLSType) NLSType.entityType) to identify a language. Use getProfileSetting((SettingType) SettingType.entityType, type, String propertyId)
        /// to retrieve a list of allowed values for propertyId.
        /// 
        /// Remarks: This function is contained in 8.2.1.
        /// </summary>
        /// <param name="entityTypeIdentifier">Identifies the Entity type of the GUI profile you want to modify.</param>
        /// <param name="dialogType">the dialog type of the entity type, identifies the setting you want to modify.</param>
        /// <param name="propId">identifies the property setting.</param>
        /// <returns>the value of the setting.</returns>
        public virtual object GetFormSetting(string entityTypeIdentifier, EntityTypeDialogType dialogType, DialogSetting propId)
        {
            return SaveClone(GetFormSettingGeneric(dialogType.GetType().Name.Replace(ImplConstants.XmlTagDialogType, ""),
                                               entityTypeIdentifier, dialogType.ToString(), propId.ToString()));
        }

        /// <summary>
        /// Set the named dialog/list property of an entity type or entity container in the custom profile.
		///
		/// This setting can also be used to set named lists for SortOrdering functionality.
        ///
        /// The property value replaces the old one and is set for all profiles with the given name.
        /// The profile is changed only within the client context
        /// and is not saved in the project.
        /// 
        /// Remarks: Contained in 8.2.1 and later.
        /// </summary>
        /// <param name="entityContainerTypeIdentifier">Identifies the Entity type of the GUI profile you want to modify.</param>
        /// <param name="dialogType">the dialog type of the entity container type, identifies the setting you want to modify.</param>
        /// <param name="propId">identifies the property setting you want to modify.</param>
        /// <param name="propVal">the value for the new setting.</param>
        public virtual void SetFormSetting(string entityContainerTypeIdentifier, EntityContainerDialogType dialogType, DialogSetting propId, object propVal)
        {
            if (SetFormSettingGeneric(dialogType.GetType().Name.Replace(ImplConstants.XmlTagDialogType, ""),
                                               entityContainerTypeIdentifier, dialogType.ToString(), propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Get the value of the named dialog/list property of an entity type or entity container in the custom profile.
        /// Use constants of built-in entity types or getEntityTypeTechnicalNames() to identify an entity type
        /// and getNLSNames((NLSType) NLSType.entityType) to identify a language. Use getProfileSetting((SettingType) SettingType.entityType, type, String propertyId)
        /// to retrieve a list of allowed values for propertyId.
        /// 
        /// Remarks: This function is contained in 8.2.1.
        /// </summary>
        /// <param name="entityContainerTypeIdentifier">Identifies the Entity type of the GUI profile you want to modify.</param>
        /// <param name="dialogType">the dialog type of the entity container type, identifies the setting you want to modify.</param>
        /// <param name="propId">identifies the property setting.</param>
        /// <returns>the value of the setting.</returns>
        public virtual Object GetFormSetting(string entityContainerTypeIdentifier, EntityContainerDialogType dialogType, DialogSetting propId)
        {
            return SaveClone(GetFormSettingGeneric(dialogType.GetType().Name.Replace(ImplConstants.XmlTagDialogType, ""),
                                               entityContainerTypeIdentifier, dialogType.ToString(), propId.ToString()));
        }

        private string MakeProfileSettingKey (string settingType, string settingTypeName, string propId)
        {
            // Key layout: type\name\<XmlTagProperty>\propId. With an empty propId the key ends in
            // the separator, which UpdateProfileSettingXml treats as a rename of the element.
            return XmlUtil.MakePath(new string[] { settingType, settingTypeName, ImplConstants.XmlTagProperty, propId }, PathSep);
        }

        /// <summary>
        /// Set a setting in the 'all other settings' part of the settings XML of Entity type, Entity container type, 
		/// Attribute type, Language or Application profile.
        /// 
        /// The given setting replaces the old one and is set for all profiles with the given name.
        /// The profile is changed only within the client context
        /// and is not saved in the project.
        /// </summary>
        /// <param name="settingType">identifies the profile part for which this setting shall apply.</param>
        /// <param name="settingTypeName">identifies the profile part for which this setting shall apply.</param>
        /// <param name="propId">identifies the setting.</param>
        /// <param name="propVal">the value of the setting or UNDEFINED to unset the setting.</param>
        /// <returns>TRUE if setting has been duly changed.</returns>
        protected virtual bool SetProfileSettingCommon(string settingType, string settingTypeName, string propId, object propVal)
        {
            // The value is stored as given, without a clone; the callers that need a private copy
            // clone before calling. Storing UNDEFINED keeps the key, so UpdateProfileXml can later
            // delete the matching XML node.
            bool modified = false;
            InitProfileXml();
            string key = MakeProfileSettingKey(settingType, settingTypeName, propId);

            Object oldPropVal;
            if (profileSettings.ContainsKey(key))
            {
                oldPropVal = profileSettings[key];
            }
            else
            {
                oldPropVal = Value.UNDEFINED;
            }
            if ((propVal == null && propVal != oldPropVal) || (propVal != null && !propVal.Equals(oldPropVal)))
            {
                profileSettings[key] = propVal;
                modified = true;
            }
            return modified;
        }

        /// <summary>
        /// Get the value of a setting in the 'all other settings' part of the settings XML
        /// of Entity type, Entity container type, Attribute type, Language or Application profile.
        /// </summary>
        /// <param name="settingType">identifies the profile part for which this setting shall apply.</param>
        /// <param name="settingTypeName">identifies the profile part for which this setting shall apply.</param>
        /// <param name="propId">identifies the setting for retrieval.</param>
        /// <returns>The value of the setting or UNDEFINED if not present.</returns>
        protected virtual Object GetProfileSettingCommon(string settingType, string settingTypeName, string propId)
        {
            InitProfileXml();
            String key = MakeProfileSettingKey(settingType, settingTypeName, propId);
            Object val = profileSettings.ContainsKey(key) ? profileSettings[key] : Value.UNDEFINED;
            return val;
        }


        /// <summary>
        /// Add a single string value to a list of string values of a setting in the 'all other settings' part of the settings XML
        /// of Entity type, Entity container type, Attribute type, Language or Application profile.
        /// </summary>
        /// <param name="settingType">identifies the profile part for which this setting shall apply.</param>
        /// <param name="settingTypeName">identifies the profile part for which this setting shall apply.</param>
        /// <param name="propId">identifies the setting.</param>
        /// <param name="val">the value to add to the setting.</param>
        /// <returns>TRUE if setting has been duly changed.</returns>
        private bool AddProfileSettingValueCommon(string settingType, string settingTypeName, string propId, Object val)
        {
            // Appends one value to a list setting. A missing setting becomes a one-element list,
            // and a single non-list value becomes a two-element list. Adding a value that is
            // already present changes nothing and returns false.
            bool modified = false;
            Object listAsObject = GetProfileSettingCommon(settingType, settingTypeName, propId);

            // 'available' may still hold a boolean before the element has a field list. Treating
            // that as UNDEFINED turns the first added field into a new one-element list instead of
            // pairing it with the boolean.
            if (propId == "available" && listAsObject is bool)
            {
                listAsObject = Value.UNDEFINED;
            }

            object changedObject = AddToList(listAsObject, val, false);
            if (changedObject != null)
            {
                SetProfileSettingCommon(settingType, settingTypeName, propId, changedObject);
                modified = true;
            }
            return modified;
        }

        /// <summary>
        /// Returns the new value to store, or null when val is already present. A fixed-size or
        /// read-only list is copied before it is changed, and so is any list when copyList is set.
        /// Strings are excluded because a string is enumerable but is a single value here.
        /// </summary>
        private Object AddToList(object listAsObject, object val, bool copyList)
        {
            object changedObject = listAsObject;
            if (changedObject is IList && !(changedObject is string))
            {
                IList listAsList = (IList)changedObject;
                if (!listAsList.Contains(val))
                {
                    if (listAsList.IsFixedSize || listAsList.IsReadOnly || copyList)
                    {
                        listAsList = new ArrayList(listAsList);
                    }
                    listAsList.Add(SaveClone(val));
                    return (Object)listAsList;
                }
            }
            else if (changedObject is ICollection && !(changedObject is string))
            {
                IList listAsList = new ArrayList((ICollection)changedObject);
                if (!listAsList.Contains(val))
                {
                    listAsList.Add(SaveClone(val));
                    return (Object)listAsList;
                }
            }
            else if (changedObject == Value.UNDEFINED)
            {
                // Example: UNDEFINED plus "A" gives ["A"].
                return (Object)new ArrayList(new Object[] { SaveClone(val) });
            }
            else
            {
                if (!val.Equals(changedObject))
                {
                    // Example: "A" plus "B" gives ["A","B"]. Adding "A" to "A" returns null.
                    return (Object)new ArrayList(new Object[] { changedObject, SaveClone(val) });
                }
            }
            return null;
        }

        /// <summary>
        /// Remove a single string value from a list of string values of a setting <code>propId</code>
        /// in the 'all other settings' part of the settings XML
        /// of Entity type, Entity container type, Attribute type, Language or Application profile.
        /// </summary>
        /// <param name="settingType">identifies the profile part for which this setting shall apply.</param>
        /// <param name="settingTypeName">identifies the profile part for which this setting shall apply.</param>
        /// <param name="propId">identifies the setting.</param>
        /// <param name="val">the value to remove from the setting.</param>
        /// <returns>TRUE if setting has been duly changed.</returns>
        private bool RemoveProfileSettingValueCommon(string settingType, string settingTypeName, string propId, Object val)
        {
            bool modified = false;
            Object listAsObject = GetProfileSettingCommon(settingType, settingTypeName, propId);
            object changedObject = RemoveFromList(listAsObject, val, false);
            if (changedObject != null)
            {
                SetProfileSettingCommon(settingType, settingTypeName, propId, changedObject);
                modified = true;
            }
            return modified;
        }

        /// <summary>
        /// Mirrors AddToList. It returns the changed value, or null when val is absent. Removing a
        /// single non-list value that equals val gives UNDEFINED, so the setting is unset rather
        /// than left as an empty list.
        /// </summary>
        private Object RemoveFromList(object listAsObject, object val, bool copyList)
        {
            object changedObject = listAsObject;
            if (changedObject is IList && !(changedObject is string))
            {
                IList listAsList = (IList)changedObject;
                if (listAsList.Contains(val))
                {
                    if (listAsList.IsFixedSize || listAsList.IsReadOnly || copyList)
                    {
                        listAsList = new ArrayList(listAsList);
                    }
                    listAsList.Remove(val);
                    return listAsList;
                }
            }
            else if (changedObject is ICollection && !(changedObject is string))
            {
                IList listAsList = new ArrayList((ICollection)changedObject);
                if (listAsList.Contains(val))
                {
                    listAsList.Remove(val);
                    return listAsList;
                }
            }
            else
            {
                // val must not be null; it is the receiver of Equals.
                if (val.Equals(changedObject))
                {
                    return Value.UNDEFINED;
                }
            }
            return null;
        }

        /// <summary>
        /// Test if a setting is or contains a specific string value; i.e. the setting is a list of strings, but it is not tested if a contained element has this string value directly.
        /// </summary>
        /// <param name="settingType">identifies the profile part for which this setting shall apply.</param>
        /// <param name="settingTypeName">identifies the profile part for which this setting shall apply.</param>
        /// <param name="propId">identifies the setting.</param>
        /// <param name="val">The string value which may be part or the setting value for which this function shall return true.</param>
        /// <returns>true if val is an element of the string list as value of the setting, false elsewhere.</returns>
        private bool HasProfileSettingValueCommon(string settingType, string settingTypeName, string propId, Object val)
        {
            Object listAsObject = GetProfileSettingCommon(settingType, settingTypeName, propId);
            bool found = IsInList(listAsObject, val);
            return found;
        }

        /// <summary>
        /// A list setting counts as containing val only if one element equals it. A single value
        /// must equal val itself. Elements are not searched inside.
        /// </summary>
        private bool IsInList(object listAsObject, object val)
        {
            object changedObject = listAsObject;
            if (changedObject is IList && !(changedObject is string))
            {
                IList listAsList = (IList)changedObject;
                if (listAsList.Contains(val))
                {
                    return true;
                }
            }
            else if (changedObject is ICollection && !(changedObject is string))
            {
                IList listAsList = new ArrayList((ICollection)changedObject);
                if (listAsList.Contains(val))
                {
                    return true;
                }
            }
            else
            {
                if (val.Equals(changedObject))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces oldVal by newVal wherever it occurs in the setting, and keeps element order.
        /// For a list, string elements and SortOrdering field names are also matched by
        /// qualified-path renaming (see GetRenamedFieldName). A single value is replaced only if it
        /// equals oldVal.
        /// </summary>
        private bool ReplaceProfileSettingValueCommon(string settingType, string settingTypeName, string propId, object oldVal, object newVal)
        {
            bool modified = false;
            Object oldPropVal = GetProfileSettingCommon(settingType, settingTypeName, propId);
            if (oldPropVal is IList && !(oldPropVal is string))
            {
                IList oldPropValList = (IList)oldPropVal;
                // Positions are collected first and written afterwards, because the list cannot be
                // changed while it is being enumerated. Each replacement is a RemoveAt followed by
                // an Insert at the same position, so the indexes stay valid in any order.
                Hashtable indexMap = new Hashtable();
                for (int i = 0; i < oldPropValList.Count; i++)
                {
                    object elem = oldPropValList[i];
                    if (elem.Equals(oldVal))
                    {
                        indexMap.Add(i, newVal);
                    }
                    else if ((elem is string) && (oldVal is string) && (newVal is string))
                    {
                        string renamedFieldName = GetRenamedFieldName((string)elem, (string)oldVal, (string)newVal);
                        if (renamedFieldName != null)
                        {
                            indexMap.Add(i, renamedFieldName);
                        }
                    }
                    else if ((elem is SortOrdering) && (oldVal is string) && (newVal is string))
                    {
                        string renamedFieldName = GetRenamedFieldName(((SortOrdering)elem).FieldName, (string)oldVal, (string)newVal);
                        if (renamedFieldName != null)
                        {
                            SortOrdering newSortOrdering = new SortOrdering(renamedFieldName, ((SortOrdering)elem).Direction);
                            indexMap.Add(i, newSortOrdering);
                        }
                    }
                }
                if (indexMap.Count > 0)
                {
                    // A fixed-size or read-only list is copied so it can be edited. The copy is
                    // stored back below.
                    if (oldPropValList.IsFixedSize || oldPropValList.IsReadOnly)
                    {
                        oldPropValList = new ArrayList(oldPropValList);
                    }

                    foreach (DictionaryEntry de in indexMap)
                    {
                        int index = (int)de.Key;
                        object newVal1 = de.Value;
                        oldPropValList.RemoveAt(index);
                        if (newVal1 is string)
                        {
                            oldPropValList.Insert(index, newVal1);
                        }
                        else if ((newVal1 is SortOrdering) && (oldVal is string) && (newVal is string))
                        {
                            oldPropValList.Insert(index, newVal1);
                        }
                        else
                        {
                            oldPropValList.Insert(index, SaveClone(newVal1));
                        }
                    }
                    SetProfileSettingCommon(settingType, settingTypeName, propId, oldPropValList);
                    modified = true;
                }
            }
            else if (oldVal.Equals(oldPropVal))
            {
                SetProfileSettingCommon(settingType, settingTypeName, propId, SaveClone(newVal));
                modified = true;
            }
            return modified;
        }

        /// <summary>
        /// Making a field available resets all of its dialog field settings to null. Making it
        /// unavailable sets them to UNDEFINED, so the write drops their XML. Both go through the
        /// generic setter, which in the first case also registers the field as available.
        /// </summary>
        private void SetDialogFieldAvailable(string settingType, string settingTypeName, IEnumerable dialogTypes, string fieldName, bool available)
        {
            if (available)
            {
                foreach (Object dialogType in dialogTypes)
                {
                    foreach (DialogFieldSetting dialogFieldSetting in DialogFieldSettings)
                    {
                        SetFormFieldDescriptorSettingGeneric(settingType, settingTypeName, dialogType.ToString(), fieldName, dialogFieldSetting.ToString(), null);
                    }
                }
            }
            else
            {
                foreach (Object dialogType in dialogTypes)
                {
                    foreach (DialogFieldSetting dialogFieldSetting in DialogFieldSettings)
                    {
                        SetFormFieldDescriptorSettingGeneric(settingType, settingTypeName, dialogType.ToString(), fieldName, dialogFieldSetting.ToString(), Value.UNDEFINED);
                    }
                }
            }
        }

        /// <summary>
        /// Entries with a null value are skipped; the others must hold a bool.
        /// </summary>
        private void SetDialogFieldsAvailable(string settingType, string settingTypeName, IEnumerable dialogTypes, IDictionary fieldNames)
        {
            if (fieldNames != null)
            {
                foreach (DictionaryEntry de in fieldNames)
                {
                    if (de.Value != null)
                    {
                        SetDialogFieldAvailable(settingType, settingTypeName, dialogTypes, (String)de.Key, (bool)de.Value);
                    }
                }
            }
        }

        private void SetDialogFieldsAvailable(string settingType, string settingTypeName, IEnumerable dialogTypes, IEnumerable fieldNames, bool available)
        {
            if (fieldNames != null)
            {
                foreach (String fn in fieldNames)
                {
                    SetDialogFieldAvailable(settingType, settingTypeName, dialogTypes, fn, available);
                }
            }
        }

        /// <summary>
        /// Set a property setting with semantic support for appropriate GUI profile part according to settingType.
        /// </summary>
        /// <param name="settingType">either SettingType.entityType or SettingType.entityContainer.</param>
        /// <param name="settingTypeName">the entity type identifier.</param>
        /// <param name="propId">identifies the property setting you want to modify.</param>
        /// <param name="propVal">the value for the new setting.</param>
        /// <returns>TRUE if setting has been duly changed.</returns>
        protected virtual bool SetProfileSettingAbstract(string settingType, string settingTypeName, string propId, Object propVal)
        {
            // Keeps the meta setting 'available' consistent with the form settings of entity types
            // and entity containers. 'available' is false or UNDEFINED while the element is off,
            // and a list of field names while it is on; Get reports the list as true. Any other
            // setting turns the element on first.
            bool modified = false;

            IEnumerable dialogTypes = null;
            String availableSetting = null;
            if (SettingType.EntityType.ToString().Equals(settingType))
            {
                dialogTypes = EntityTypeDialogTypes;
                availableSetting = EntityTypeSetting.available.ToString();
            }
            else if (SettingType.EntityContainer.ToString().Equals(settingType))
            {
                dialogTypes = EntityContainerDialogTypes;
                availableSetting = EntityContainerSetting.available.ToString();
            }
            if (availableSetting != null)
            {
                if (availableSetting.Equals(propId))
                {
                    /*
                     * 1. reset all to undefined
                     */
                    if (false.Equals(propVal) || propVal == Value.UNDEFINED)
                    {
                        Object oldPropVal = GetProfileSettingCommon(settingType, settingTypeName, availableSetting);
                        if (!false.Equals(oldPropVal) && oldPropVal != Value.UNDEFINED)
                        {
                            IEnumerable availableFieldNames = (IEnumerable) oldPropVal;
                            SetDialogFieldsAvailable(settingType, settingTypeName, dialogTypes, availableFieldNames, false);
                            foreach (Object dt in dialogTypes)
                            {
                                SetFormSettingGeneric(settingType, settingTypeName, dt.ToString(), DialogSetting.useVisibility.ToString(), false);
                            }
                        }
                        // propVal is false or UNDEFINED here, never null, so Equals can be called
                        // on it.
                        if (!propVal.Equals(oldPropVal))
                        {
                            SetProfileSettingCommon(settingType, settingTypeName, propId, propVal);
                            modified = true;
                        }
                    }
                    /*
                     * 2. take over settings
                     */
                    else
                    {
                        Object oldPropVal = GetProfileSettingCommon(settingType, settingTypeName, availableSetting);
                        // Switching on only has an effect when the element was off. If it is
                        // already a list, the existing fields are kept as they are.
                        if (false.Equals(oldPropVal) || oldPropVal == Value.UNDEFINED)
                        {
                            propVal = new ArrayList();
                            SetProfileSettingCommon(settingType, settingTypeName, propId, propVal);
                            modified = true;
                            // The first switch-on (from UNDEFINED, not from false) creates the
                            // element from the template and imports any settings it already
                            // carries. The check for more than one attribute skips an element
                            // whose only attribute is its name.
                            if (oldPropVal == Value.UNDEFINED)
                            {
                                XmlNode xmlNode = XmlUtil.CreateElement(XmlDocument, settingType,
                                        ImplConstants.XmlAttName, settingTypeName, XmlTemplate);
                                if (xmlNode.ChildNodes.Count > 0 || xmlNode.Attributes.Count > 1)
                                {
                                    ReadProfileSettingsFromXml(xmlNode, "");
                                    ReadFormSettingsFromXml(xmlNode, dialogTypes);
                                }
                            }
                        }
                    }
                    return modified;
                }
                /*
                 * 3. handle meta setting 'available'
                 */
                else
                {
                    // Any defined value for another setting of an entity type or container makes
                    // the element available first. Unsetting a value does not turn the element
                    // off.
                    if (propVal != Value.UNDEFINED)
                    {
                        // Recursive call with propId equal to 'available'. It returns from the
                        // branch above, so this cannot recurse further.
                        if (SetProfileSettingAbstract(settingType, settingTypeName, availableSetting, true))
                        {
                            modified = true;
                        }
                    }
                }
            }
            /*
             * 4. normal form setting
             */
            if (SetProfileSettingCommon(settingType, settingTypeName, propId, SaveClone(propVal)))
            {
                modified = true;
            }
            return modified;
        }

        /// <summary>
        /// Get a property setting with semantic support for appropriate GUI profile part according to settingType.
        /// </summary>
        /// <param name="settingType">either SettingType.entityType or SettingType.entityContainer.</param>
        /// <param name="settingTypeName">the entity type identifier.</param>
        /// <param name="propId">identifies the property setting.</param>
        /// <returns>the value of the setting.</returns>
        protected virtual object GetProfileSettingAbstract(string settingType, string settingTypeName, string propId)
        {
            // On read, the 'available' list is reported as true, and any other non-boolean defined
            // value is reported as false. UNDEFINED and booleans are returned unchanged.
            String availableSetting = null;
            if (SettingType.EntityType.ToString().Equals(settingType))
            {
                availableSetting = EntityTypeSetting.available.ToString();
            }
            else if (SettingType.EntityContainer.ToString().Equals(settingType))
            {
                availableSetting = EntityContainerSetting.available.ToString();
            }

            Object propVal = GetProfileSettingCommon(settingType, settingTypeName, propId);
            if (availableSetting != null && availableSetting.Equals(propId))
            {
                if (propVal is IEnumerable)
                {
                    propVal = true;
                }
                else if (!Value.UNDEFINED.Equals(propVal) && !(propVal is bool))
                {
                    propVal = false;
                }
            }
            else if (settingType.Equals(ImplConstants.XmlTagAPP))
            {
                return SaveClone(propVal);
            }
            return SaveClone(propVal);
        }

        /// <summary>
        /// Clones only ICloneable values, and only as deep as their Clone goes. Other values,
        /// including UNDEFINED, are returned as they are, so identity checks against UNDEFINED
        /// still work.
        /// </summary>
        private Object SaveClone(Object obj)
        {
            if (obj is ICloneable)
                return ((ICloneable)obj).Clone();
            else
                return obj;
        }

        /// <summary>
        /// Set a property setting of the 'all other settings' part of Entity type profile.
        /// </summary>
        /// <param name="entityTypeName">Identifies the profile, <em>either</em> the <em>technical name</em> of the entity type 
		/// or a standard name constant, see getEntityTypeTechnicalNames().</param>
        /// <param name="propId">identifies the property setting you want to modify, see getEntityTypeSettings().</param>
        /// <param name="propVal">the value for the new setting.</param>
        public virtual void SetProfileSetting(String entityTypeName, EntityTypeSetting propId, Object propVal)
        {
            // The setting type is the enum type name without "Setting", e.g. EntityTypeSetting
            // gives "EntityType". It must match the SettingType names and the XML element names.
            if (SetProfileSettingAbstract(propId.GetType().Name.Replace("Setting", ""), entityTypeName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Get a property setting of the 'all other settings' part of Entity type profile.
        /// </summary>
        /// <param name="entityTypeName">Identifies the profile, <em>either</em> the <em>technical name</em> of the entity type 
        /// or a standard name constant, see getEntityTypeTechnicalNames().</param>
        /// <param name="propId">identifies the property setting you want to modify, see getEntityTypeSettings().</param>
        /// <returns>the value of the setting.</returns>
        public virtual Object GetProfileSetting(String entityTypeName, EntityTypeSetting propId)
        {
            return GetProfileSettingAbstract(propId.GetType().Name.Replace("Setting", ""), entityTypeName, propId.ToString());
        }

        /// <summary>
        /// Set a property setting of the 'all other settings' part of Entity container type profile.
        /// </summary>
        /// <param name="entityContainerName">Identifies the profile, <em>either</em> the <em>technical name</em> of the entity container type 
        /// or a standard name constant, see getEntityContainerTypeTechnicalNames().</param>
        /// <param name="propId">identifies the property setting you want to modify, see getEntityContainerTypeSettings().</param>
        /// <param name="propVal">the value for the new setting.</param>
        public virtual void SetProfileSetting(String entityContainerName, EntityContainerSetting propId, Object propVal)
        {
            if (SetProfileSettingAbstract(propId.GetType().Name.Replace("Setting", ""), entityContainerName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Get a property setting of the 'all other settings' part of Entity container type profile.
        /// </summary>
        /// <param name="entityContainerName">Identifies the profile, <em>either</em> the <em>technical name</em> of the entity container type 
        /// or a standard name constant, see getEntityContainerTypeTechnicalNames().</param>
        /// <param name="propId">identifies the property setting you want to modify, see getEntityContainerTypeSettings().</param>
        /// <returns>the value of the setting.</returns>
        public virtual Object GetProfileSetting(String entityContainerName, EntityContainerSetting propId)
        {
            return GetProfileSettingAbstract(propId.GetType().Name.Replace("Setting", ""), entityContainerName, propId.ToString());
        }

        /// <summary>
        /// Set a property setting of the 'all other settings' part of Attribute type profile.
        /// </summary>
        /// <param name="propertyTypeName">Identifies the profile, <em>either</em> the <em>technical name</em> of the attribute type 
        /// or a standard name constant, see getPropertyTypeTechnicalNames().</param>
        /// <param name="propId">identifies the property setting you want to modify, see getPropertyTypeSettings().</param>
        /// <param name="propVal">the value for the new setting.</param>
        public virtual void SetProfileSetting(String propertyTypeName, PropertyTypeSetting propId, Object propVal)
        {
            if (SetProfileSettingAbstract(propId.GetType().Name.Replace("Setting", ""), propertyTypeName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Get a property setting of the 'all other settings' part of Attribute type profile.
        /// </summary>
        /// <param name="propertyTypeName">Identifies the profile, <em>either</em> the <em>technical name</em> of the attribute type 
        /// or a standard name constant, see getPropertyTypeTechnicalNames().</param>
        /// <param name="propId">identifies the property setting you want to modify, see getPropertyTypeSettings().</param>
        /// <returns>the value of the setting.</returns>
        public virtual Object GetProfileSetting(String propertyTypeName, PropertyTypeSetting propId)
        {
            return GetProfileSettingAbstract(propId.GetType().Name.Replace("Setting", ""), propertyTypeName, propId.ToString());
        }

        /// <summary>
        /// Set a property setting of the 'all other settings' part of Language type profile.
        /// </summary>
        /// <param name="nlsName">Identifies the profile, <em>either</em> the <em>technical name</em> of the language type 
        /// or a standard name constant, see getLanguageTypeTechnicalNames().</param>
        /// <param name="propId">identifies the property setting you want to modify, see getNLSSettings().</param>
        /// <param name="propVal">the value for the new setting.</param>
        public virtual void SetProfileSetting(String nlsName, NLSSetting propId, Object propVal)
        {
            if (SetProfileSettingAbstract(propId.GetType().Name.Replace("Setting", ""), nlsName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Get a property setting of the 'all other settings' part of Language type profile.
        /// </summary>
        /// <param name="nlsName">Identifies the profile, <em>either</em> the <em>technical name</em> of the language type 
        /// or a standard name constant, see getLanguageTypeTechnicalNames().</param>
        /// <param name="propId">identifies the property setting you want to modify, see getNLSSettings().</param>
        /// <returns>the value of the setting.</returns>
        public virtual Object GetProfileSetting(String nlsName, NLSSetting propId)
        {
            return GetProfileSettingAbstract(propId.GetType().Name.Replace("Setting", ""), nlsName, propId.ToString());
        }

        /// <summary>
        /// Set a property setting of the 'all other settings' part of Application profile.
        /// </summary>
        /// <param name="appName">Identifies the profile, <em>either</em> AP_CONTENT_SERVER or AP_GUI_PROFILE_SERVER.</param>
        /// <param name="propId">identifies the property setting you want to modify, see getAPPSettings().</param>
        /// <param name="propVal">the value for the new setting.</param>
        public virtual void SetProfileSetting(String appName, APPSetting propId, Object propVal)
        {
            if (SetProfileSettingAbstract(propId.GetType().Name.Replace("Setting", ""), appName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Get a property setting of the 'all other settings' part of Application profile.
        /// </summary>
        /// <param name="appName">Identifies the profile, <em>either</em> AP_CONTENT_SERVER or AP_GUI_PROFILE_SERVER.</param>
        /// <param name="propId">identifies the property setting you want to modify, see getAPPSettings().</param>
        /// <returns>the value of the setting.</returns>
        public virtual Object GetProfileSetting(String appName, APPSetting propId)
        {
            return GetProfileSettingAbstract(propId.GetType().Name.Replace("Setting", ""), appName, propId.ToString());
        }

        /// <summary>
        /// Add a single string value to a list of string values of a setting of the 'all other settings' part 
        /// of the settings XML of an Entity type profile.
		///
		/// This setting can be applied on named lists for SortOrdering functionality as well.
        /// </summary>
        /// <param name="entityTypeName">Identifies the profile, <em>either</em> the <em>technical name</em> of an entity type or a standard name constant,
        /// see getEntityTypeTechnicalNames().</param>
        /// <param name="propId">identifies the setting you want to modify, see getEntityTypeSettings().</param>
        /// <param name="propVal">the value to add to the setting.</param>
        public virtual void AddProfileSettingValue(String entityTypeName, EntityTypeSetting propId, Object propVal)
        {
            if (AddProfileSettingValueCommon(propId.GetType().Name.Replace("Setting", ""), entityTypeName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Remove a single string value from a list of string values of a setting of the 'all other settings' part 
        /// of the settings XML of an Entity type profile.
        /// </summary>
        /// <param name="entityTypeName">Identifies the profile, <em>either</em> the <em>technical name</em> of an entity type or a standard name constant,
        /// see getEntityTypeTechnicalNames().</param>
        /// <param name="propId">identifies the setting you want to modify, see getEntityTypeSettings().</param>
        /// <param name="propVal">the value to remove from the setting.</param>
        public virtual void RemoveProfileSettingValue(String entityTypeName, EntityTypeSetting propId, Object propVal)
        {
            if (RemoveProfileSettingValueCommon(propId.GetType().Name.Replace("Setting", ""), entityTypeName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Add a single string value to a list of string values of a setting of the 'all other settings' part 
        /// of the settings XML of an Entity container type profile.
		///
		/// This setting can be applied on named lists for SortOrdering functionality as well.
        /// </summary>
        /// <param name="entityContainerName">Identifies the profile, <em>either</em> the <em>technical name</em> of an entity type or a standard name constant,
        /// see getEntityContainerTypeTechnicalNames().</param>
        /// <param name="propId">identifies the setting you want to modify, see getEntityContainerTypeSettings().</param>
        /// <param name="propVal">the value to add to the setting.</param>
        public virtual void AddProfileSettingValue(String entityContainerName, EntityContainerSetting propId, Object propVal)
        {
            if (AddProfileSettingValueCommon(propId.GetType().Name.Replace("Setting", ""), entityContainerName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Remove a single string value from a list of string values of a setting of the 'all other settings' part 
        /// of the settings XML of an Entity container type profile.
        /// </summary>
        /// <param name="entityContainerName">Identifies the profile, <em>either</em> the <em>technical name</em> of an entity type or a standard name constant,
        /// see getEntityContainerTypeTechnicalNames().</param>
        /// <param name="propId">identifies the setting you want to modify, see getEntityContainerTypeSettings().</param>
        /// <param name="propVal">the value to remove from the setting.</param>
        public virtual void RemoveProfileSettingValue(String entityContainerName, EntityContainerSetting propId, Object propVal)
        {
            if (RemoveProfileSettingValueCommon(propId.GetType().Name.Replace("Setting", ""), entityContainerName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Add a single string value to a list of string values of a setting of the 'all other settings' part 
        /// of the settings XML of an Attribute type profile.
        /// </summary>
        /// <param name="propertyTypeName">Identifies the profile, <em>either</em> the <em>technical name</em> of an entity type or a standard name constant,
        /// see getPropertyTypeTechnicalNames().</param>
        /// <param name="propId">identifies the setting you want to modify, see getPropertyTypeSettings().</param>
        /// <param name="propVal">the value to add to the setting.</param>
        public virtual void AddProfileSettingValue(String propertyTypeName, PropertyTypeSetting propId, Object propVal)
        {
            if (AddProfileSettingValueCommon(propId.GetType().Name.Replace("Setting", ""), propertyTypeName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Remove a single string value from a list of string values of a setting of the 'all other settings' part 
        /// of the settings XML of an Attribute type profile.
        /// </summary>
        /// <param name="propertyTypeName">Identifies the profile, <em>either</em> the <em>technical name</em> of an entity type or a standard name constant,
        /// see getPropertyTypeTechnicalNames().</param>
        /// <param name="propId">identifies the setting you want to modify, see getPropertyTypeSettings().</param>
        /// <param name="propVal">the value to remove from the setting.</param>
        public virtual void RemoveProfileSettingValue(String propertyTypeName, PropertyTypeSetting propId, Object propVal)
        {
            if (RemoveProfileSettingValueCommon(propId.GetType().Name.Replace("Setting", ""), propertyTypeName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Add a single string value to a list of string values of a setting of the 'all other settings' part 
        /// of the settings XML of a Language type profile.
        /// </summary>
        /// <param name="nlsName">Identifies the profile, <em>either</em> the <em>technical name</em> of an entity type or a standard name constant,
        /// see getLanguageTypeTechnicalNames().</param>
        /// <param name="propId">identifies the setting you want to modify, see getNLSSettings().</param>
        /// <param name="propVal">the value to add to the setting.</param>
        public virtual void AddProfileSettingValue(String nlsName, NLSSetting propId, Object propVal)
        {
            if (AddProfileSettingValueCommon(propId.GetType().Name.Replace("Setting", ""), nlsName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Remove a single string value from a list of string values of a setting of the 'all other settings' part 
        /// of the settings XML of an Language type profile.
        /// </summary>
        /// <param name="nlsName">Identifies the profile, <em>either</em> the <em>technical name</em> of an entity type or a standard name constant,
        /// see getLanguageTypeTechnicalNames().</param>
        /// <param name="propId">identifies the setting you want to modify, see getNLSSettings().</param>
        /// <param name="propVal">the value to remove from the setting.</param>
        public virtual void RemoveProfileSettingValue(String nlsName, NLSSetting propId, Object propVal)
        {
            if (RemoveProfileSettingValueCommon(propId.GetType().Name.Replace("Setting", ""), nlsName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Add a single string value to a list of string values of a setting of the 'all other settings' part 
        /// of the settings XML of an Application profile.
        /// </summary>
        /// <param name="appName">Identifies the profile, <em>either</em> AP_ADC_CONTENT_SERVER or AP_ADC_GUI_PROFILE_SERVER.</param>
        /// <param name="propId">identifies the setting you want to modify, see getAPPSettings().</param>
        /// <param name="propVal">the value to add to the setting.</param>
        public virtual void AddProfileSettingValue(String appName, APPSetting propId, Object propVal)
        {
            if (AddProfileSettingValueCommon(propId.GetType().Name.Replace("Setting", ""), appName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Remove a single string value from a list of string values of a setting of the 'all other settings' part 
        /// of the settings XML of an Application profile.
        /// </summary>
        /// <param name="appName">Identifies the profile, <em>either</em> AP_ADC_CONTENT_SERVER or AP_ADC_GUI_PROFILE_SERVER.</param>
        /// <param name="propId">identifies the setting you want to modify, see getAPPSettings().</param>
        /// <param name="propVal">the value to remove from the setting.</param>
        public virtual void RemoveProfileSettingValue(String appName, APPSetting propId, Object propVal)
        {
            if (RemoveProfileSettingValueCommon(propId.GetType().Name.Replace("Setting", ""), appName, propId.ToString(), propVal))
            {
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Marks the XML as changed and clears the cache of setting names.
        /// </summary>
        protected override void SetXmlChanged()
        {
            base.SetXmlChanged();
            // Every change can add or remove names, so the cached name lists are dropped together
            // with marking the XML as changed.
            profileSettingsMap.Clear();
        }

        /// <summary>
        /// Get all names of objects that have settings entered by using SettingType that are not SettingType.NLSType.
        /// Remarks: Contained in 8.2.1 and later.
        /// </summary>
        /// <param name="settingType">identifies the profile part.</param>
        /// <returns>An array of object names: SettingType.attributeType for PropertyType, SettingType.entityType for EntityType, SettingType.app for APP strings.</returns>
        public virtual ICollection GetProfileSettingNames(SettingType settingType)
        {
            // The names are cached per setting type until SetXmlChanged or a re-read clears the
            // cache. The returned collection is the key collection of a fresh Hashtable, so its
            // order is not defined.
            ICollection settingNames = null;
            profileSettingsMap.TryGetValue(settingType, out settingNames);
            if (settingNames == null)
            {
                InitProfileXml();
                Hashtable resultMap = new Hashtable();
                foreach (DictionaryEntry de in profileSettings)
                {
                    string key = (string)de.Key;
                    object val = de.Value;
                    // Keys have the form type\name\<XmlTagProperty>\propId. Example:
                    // "EntityType\Doc\...\available" gives name keyParts[1] = "Doc" and setting
                    // keyParts[3] = "available".
                    if (key.StartsWith(settingType.ToString() + PathSep))
                    {
                        String[] keyParts = key.Split(PathSep[0]);
                        String availableSetting = null;
                        if (SettingType.EntityType.Equals(settingType))
                        {
                            availableSetting = EntityTypeSetting.available.ToString();
                        }
                        else if (SettingType.EntityContainer.Equals(settingType))
                        {
                            availableSetting = EntityTypeSetting.available.ToString();
                        }
                        else
                        {
                            resultMap[keyParts[1]] = 1;
                            continue;
                        }
                        // Entity types and containers are listed only while their 'available'
                        // value is something other than false or UNDEFINED. Any other type is listed as soon as
                        // it has any setting.
                        if (availableSetting != null && availableSetting.Equals(keyParts[3]) && val != null)
                        {
                            if (!false.Equals(val) && val != Value.UNDEFINED)
                            {
                                resultMap[keyParts[1]] = 1;
                            }
                        }
                    }
                }
                // The value 1 is only a marker; the Hashtable is used as a set of names.
                settingNames = resultMap.Keys;
                profileSettingsMap[settingType] = settingNames;
            }
            return settingNames;
        }

        /// <summary>
        /// Rename an object managed in the GUI profile in project which has been renamed in ACC at project load time. 
        /// Remarks: Contained in 8.2.1 and later.
        /// </summary>
        /// <param name="settingType">SettingType.attributeType for PropertyTypeName, SettingType.entityType for. EntityTypeName </param>
        /// <param name="name">existing profile name.</param>
        /// <param name="newName">changed profile name.</param>
        public void RenameProfileSetting(SettingType settingType, string name, string newName)
        {
            RenameProfileSetting(settingType.ToString(), name, newName);
        }

        /// <summary>
        /// Rename an object managed in the GUI profile in project which has been renamed in ACC at project load time. 
        /// Remarks: Contained in 8.2.1 and later.
        /// </summary>
        /// <param name="settingType">SettingType.attributeType for PropertyTypeName, SettingType.entityType for. EntityTypeName </param>
        /// <param name="name">existing profile name.</param>
        /// <param name="newName">changed profile name.</param>
        private void RenameProfileSetting(string settingType, string name, string newName)
        {
            // An entity type or container cannot be renamed onto a name that is already available,
            // since its settings would merge with the existing ones. The check uses
            // GetProfileSettingAbstract, which reports an available list as true.
            InitProfileXml();
            string availableSetting = null;

            // check name collision and determine extra setting
            if (SettingType.EntityType.ToString().Equals(settingType))
            {
                availableSetting = EntityTypeSetting.available.ToString();
            }
            else if (SettingType.EntityContainer.ToString().Equals(settingType))
            {
                availableSetting = EntityTypeSetting.available.ToString();
            }
            if (availableSetting != null)
            {
                object avail = GetProfileSettingAbstract(settingType, newName, availableSetting);
                if (true.Equals(avail))
                {
                    throw new ArgumentException(String.Format("tried to rename profile setting {1} of type {0} to an already existing name {2}.", settingType, name, newName));
                }
            }

            Hashtable newProfileSettings = new Hashtable();
            Hashtable newFormSettings = new Hashtable();

            CollectProfileSettingKeysForRename(profileSettings, settingType, name, newName, newProfileSettings);
            CollectProfileSettingKeysForRename(formSettings, settingType, name, newName, newFormSettings);
            // When nothing is stored under the old name, neither the tables nor the XML are
            // touched, and the XML is not marked as changed.
            if (newProfileSettings.Count > 0 || newFormSettings.Count > 0)
            {
                ChangeCollectedKeys(profileSettings, newProfileSettings);
                ChangeCollectedKeys(formSettings, newFormSettings);
                // After the keys move, the XML skeleton element is renamed too. For entity types
                // and containers, the matching name inside the APP list setting is renamed as
                // well.
                RenameProfileSettingAndXml(xmlProfileSkeleton, settingType, name, newName);
                SetXmlChanged();
            }
        }

        private void RenameProfileSettingAndXml(XmlNode xmlProfile, string settingType,
                string oldSettingName, string newSettingName)
        {
            string listSetting = null;
            if (SettingType.EntityType.ToString().Equals(settingType))
            {
                listSetting = APPSetting.EntityList.ToString();
            }
            else if (SettingType.EntityContainer.ToString().Equals(settingType))
            {
                listSetting = APPSetting.EntityContainerList.ToString();
            }
            if (listSetting != null)
            {
                ReplaceProfileSettingValueCommon(ImplConstants.XmlTagAPP, null, listSetting, oldSettingName, newSettingName);
            }
            // A key with an empty property id ends in the separator. UpdateProfileSettingXml
            // follows it down to the element itself and writes the new value into its name
            // attribute.
            string key = MakeProfileSettingKey(settingType, oldSettingName, "");
            UpdateProfileSettingXml(xmlProfile, key, newSettingName, null);
        }

        /// <summary>
        /// Builds new keys with the name part (keyParts[1]) replaced. Example: "EntityType\Old\..."
        /// becomes "EntityType\New\...". The trailing separator in the prefix keeps "Old" from also
        /// matching "Older".
        /// </summary>
        private void CollectProfileSettingKeysForRename(Hashtable ht, string settingType,
                string oldName, string newName, Hashtable collected)
        {
            foreach (DictionaryEntry de in ht)
            {
                string key = (string)de.Key;
                if (key.StartsWith(settingType + PathSep + oldName + PathSep))
                {
                    string[] keyParts = key.Split(PathSep[0]);
                    keyParts[1] = newName;
                    string newKey = String.Join(PathSep, keyParts);
                    collected[newKey] = de;
                }
            }
        }

        /// <summary>
        /// Applied only after collecting is finished, because a Hashtable cannot change while it is
        /// enumerated. Each old key is removed before the new one is set, so a value whose new key
        /// equals another entry's old key is not lost.
        /// </summary>
        private void ChangeCollectedKeys(Hashtable ht, Hashtable collected)
        {
            foreach (DictionaryEntry de in collected)
            {
                string newKey = (string) de.Key;
                DictionaryEntry de2 = (DictionaryEntry) de.Value;
                string oldKey = (string) de2.Key;
                object val = de2.Value;
                ht.Remove(oldKey);
                ht[newKey] = val;
            }
        }

        /// <summary>
        /// Rename a dialog field in profile settings that has been renamed in ACC at project load time. 
        /// Remarks: Contained in 8.2.1 and later.
        /// </summary>
        /// <param name="settingType">SettingType.attributeType for PropertyTypeName, SettingType.entityType for. EntityTypeName </param>
        /// <param name="settingName">name of the entity type or entity container</param>
        /// <param name="fieldName">field name inside dialog.</param>
        /// <param name="newFieldName">changed field name.</param>
        public void RenameDialogField(SettingType settingType, string settingName, string fieldName, string newFieldName)
        {
            RenameDialogField(settingType.ToString(), settingName, fieldName, newFieldName);
        }

        /// <summary>
        /// Rename a dialog field in all profile settings that has been renamed in ACC at project load time. 
        /// Remarks: Contained in 8.2.1 and later.
        /// </summary>
        /// <param name="fieldName">field name inside a dialog.</param>
        /// <param name="newFieldName">changed field name.</param>
        public void RenameDialogField(string fieldName, string newFieldName)
        {
            RenameDialogField("*", "*", fieldName, newFieldName);
        }

        /// <summary>
        /// Rename a dialog field in profile settings that has been renamed in ACC at project load time. 
        /// Remarks: Contained in 8.2.1 and later.
        /// </summary>
        /// <param name="settingType">SettingType.attributeType for PropertyTypeName, SettingType.entityType for. EntityTypeName. '*' allows for EntityType and EntityContainer.</param>
        /// <param name="settingName">name of the entity type or entity container. '*' allows for EntityType and EntityContainer.</param>
        /// <param name="fieldName">field name inside a dialog.</param>
        /// <param name="newFieldName">changed field name.</param>
        private void RenameDialogField(string settingType, string settingName, string fieldName, string newFieldName)
        {
            InitProfileXml();

            Hashtable newFormSettings = new Hashtable();
            Hashtable collectedTypesAndNames = new Hashtable();

            // Only formSettings is re-keyed here. The field name also appears in the 'available',
            // sort-order and hit-list settings, which RenameDialogFieldAndXml updates per type and
            // name.
            CollectDialogFieldKeysForRename(formSettings, settingType, settingName, fieldName, newFieldName, newFormSettings, collectedTypesAndNames);
            if (newFormSettings.Count > 0)
            {
                ChangeCollectedKeys(formSettings, newFormSettings);
                // With a wildcard the actual type and name come from the collected keys, because
                // RenameDialogFieldAndXml needs concrete values to find the XML element.
                if ("*".Equals(settingType) || "*".Equals(settingName))
                {
                    foreach (string key in collectedTypesAndNames.Keys)
                    {
                        string[] keyParts = key.Split(PathSep[0]);
                        RenameDialogFieldAndXml(xmlProfileSkeleton, keyParts[0], keyParts[1], fieldName, newFieldName);
                    }
                }
                else
                {
                    RenameDialogFieldAndXml(xmlProfileSkeleton, settingType, settingName, fieldName, newFieldName);
                }
                SetXmlChanged();
            }
        }

        /// <summary>
        /// Returns the new form of fieldName after oldName is renamed to newName, or null when
        /// fieldName does not involve oldName. A name starting with "/" is compared as a whole. Any
        /// other name is split by QualifierPropertyInternal into a path, and every segment equal to
        /// oldName is replaced. Example: a path [a, old, b] becomes [a, new, b] and is returned as
        /// its identifier; a one-segment path [old] returns newName directly.
        /// </summary>
        private string GetRenamedFieldName (string fieldName, string oldName, string newName)
        {
            if (fieldName.StartsWith("/"))
            {
                if (fieldName == oldName)
                {
                    return newName;
                }
            }
            else
            {
                QualifierPropertyInternal qp = new QualifierPropertyInternal (fieldName);
                IList list = qp.getPropertyPath();
                if (list.Contains (oldName))
                {
                    if (list.Count > 1)
                    {
                        for (int i = 0; i < list.Count; ++i)
                        {
                            if (list[i].Equals(oldName))
                            {
                                list[i] = newName;
                            }
                        }
                        qp.setPropertyPath(list);
                        return qp.getIdentifier();
                    }
                    else
                    {
                        return newName;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the renamed keys of all field settings that match settingType and settingName,
        /// where "*" matches any value. Form-field keys have the form
        /// type\name\&lt;XmlTagDialogType&gt;\dt\&lt;XmlTagPropertyType&gt;\field\&lt;XmlTagProperty&gt;\propId,
        /// so keyParts[5] is the field name.
        /// </summary>
        private void CollectDialogFieldKeysForRename(Hashtable ht, string settingType, 
                string settingName, string oldName, string newName, Hashtable collectedKeys, Hashtable collectedTypesAndNames)
        {
            foreach (DictionaryEntry de in ht)
            {
                string key = (string)de.Key;
                string[] keyParts = key.Split(PathSep[0]);
                if ("*".Equals(settingType) || keyParts[0].Equals(settingType))
                {
                    if ("*".Equals(settingName) || keyParts[1].Equals(settingName))
                    {
                        string renamedFieldName = GetRenamedFieldName(keyParts[5], oldName, newName);
                        if (renamedFieldName != null)
                        {
                            keyParts[5] = renamedFieldName;
                            string newKey = String.Join(PathSep, keyParts);
                            // The rename is refused if the target key already exists, so an
                            // existing setting is never overwritten. The exception is thrown
                            // before anything has been changed.
                            if (ht.Contains(newKey))
                            {
                                throw new ArgumentException(String.Format("tried to rename profile setting {2} of {0} {1} to an already existing name {3}.", keyParts[0], keyParts[1], oldName, newName));
                            }
                            // The whole old entry is kept as the value, so ChangeCollectedKeys
                            // knows both the old key and the value. Add throws if two old keys
                            // rename to the same new key.
                            collectedKeys.Add(newKey, de);
                            // Remembers each type\name pair that was touched, so a wildcard rename
                            // can fix the XML and the list settings of each of them.
                            string typeAndName = keyParts[0] + PathSep + keyParts[1];
                            collectedTypesAndNames[typeAndName] = typeAndName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames a field inside the list settings of one entity type or container. It also
        /// renames the field's property-type element in the skeleton, so the field keeps its XML on
        /// the next write.
        /// </summary>
        private void RenameDialogFieldAndXml(XmlNode xmlProfile, 
                string settingType, string settingTypeName, string oldFieldName, string newFieldName)
        {
            string availableSetting = null;
            string attributesSetting = null;
            string attributesWithOrder = null;
            if (SettingType.EntityType.ToString().Equals(settingType))
            {
                availableSetting = EntityTypeSetting.available.ToString();
                attributesSetting = EntityTypeSetting.allAttributesWithSortOrder.ToString();
            }
            else if (SettingType.EntityContainer.ToString().Equals(settingType))
            {
                availableSetting = EntityContainerSetting.available.ToString();
                attributesSetting = EntityContainerSetting.allAttributesWithSortOrder.ToString();
                attributesWithOrder = EntityContainerSetting.sortOrderingForHitList.ToString();
            }
            if (availableSetting != null)
            {
                ReplaceProfileSettingValueCommon(settingType, settingTypeName, availableSetting, oldFieldName, newFieldName);
            }
            if (attributesSetting != null)
            {
                ReplaceProfileSettingValueCommon(settingType, settingTypeName, attributesSetting, oldFieldName, newFieldName);
            }
            if (attributesWithOrder != null)
            {
                ReplaceProfileSettingValueCommon(settingType, settingTypeName, attributesWithOrder, oldFieldName, newFieldName);
            }

            XmlNode settingsTypeElem = XmlUtil.GetChildElement(xmlProfile, settingType, ImplConstants.XmlAttName, settingTypeName);
            if (settingsTypeElem != null)
            {
                XmlNode propertyTypeElem = XmlUtil.GetChildElement(settingsTypeElem, ImplConstants.XmlTagPropertyType, ImplConstants.XmlAttName, oldFieldName);
                if (propertyTypeElem != null)
                {
                    XmlUtil.SetAttributeValue(propertyTypeElem, ImplConstants.XmlAttName, newFieldName);
                }
            }
        }

        /// <summary>
        /// The profile XML is regenerated only for a modified item whose settings were loaded. An
        /// unloaded profile has nothing newer than the document.
        /// </summary>
        public override void Write() 
        {
            if (IsModified)
            {
                /*
                 * Update innerDoc now (for XML template and other reasons)
                 */
                if (xmlProfileSkeleton != null)
                {
                    UpdateProfileXml();
                }
                base.Write();
            }
        }

        /// <summary>
        /// Removes an element that has no children and no value attribute. A root without a parent
        /// is never removed.
        /// </summary>
        private void RemoveEmptyXmlNode(XmlNode xmlNode)
        {
            XmlNode xmlParent = xmlNode.ParentNode;
            if (xmlParent != null)
            {
                XmlNodeList children = xmlNode.ChildNodes;
                if (children != null && children.Count > 0)
                {
                    return;
                }
                if (XmlUtil.GetAttributeValue(xmlNode, ImplConstants.XmlAttValue) != null)
                {
                    return;
                }
                xmlParent.RemoveChild(xmlNode);
            }
        }

        /// <summary>
        /// Reads the value written by SetValueInXmlNode. A missing type or a type ending in String
        /// gives the raw attribute, which may be null. Types are matched by suffix, so "DateTime"
        /// must be tested before "Date" and before "Time". An unknown type keeps the raw string.
        /// </summary>
        private object GetValueFromXmlNode(XmlNode xmlNode)
        {
            string type = XmlUtil.GetAttributeValue(xmlNode, ImplConstants.XmlAttType);

            string value = XmlUtil.GetAttributeValue(xmlNode, ImplConstants.XmlAttValue);
            Object result = null;
            if (type == null || type.EndsWith("String"))
            {
                result = value;
            }
            else
            {
                result = value;
                if (value == null)
                {
                    value = "";
                }
                if (type.EndsWith("Dictionary"))
                {
                    IDictionary m = new Hashtable();
                    XmlNode dictNode = XmlUtil.GetChildElement(xmlNode, ImplConstants.XmlTagValue);
                    // Requires the value child; a Dictionary or Array node without one makes
                    // dictNode/arrayNode null here. Child elements other than properties are
                    // ignored.
                    foreach (XmlNode elem in dictNode.ChildNodes)
                    {
                        if (elem.Name.Equals(ImplConstants.XmlTagProperty))
                        {
                            object val = GetValueFromXmlNode(elem);
                            string key = XmlUtil.GetAttributeValue(elem, ImplConstants.XmlAttName);
                            m.Add(key, val);
                        }
                    }
                    result = m;
                }                
                else if (type.EndsWith("Array"))
                {
                    IList l = new ArrayList();
                    XmlNode arrayNode = XmlUtil.GetChildElement(xmlNode, ImplConstants.XmlTagValue);
                    foreach (XmlNode elem in arrayNode.ChildNodes)
                    {
                        if (elem.Name.Equals(ImplConstants.XmlTagProperty))
                        {
                            object val = GetValueFromXmlNode(elem);
                            l.Add(val);
                        }
                    }
                    result = l;
                }                
                else if (type.EndsWith(typeof(SortOrdering).Name)) 
                {
                    // "(title,Descending)" splits into ["", "title", "Descending", ""]. Index 1 is
                    // the field and index 2 the direction; an unknown direction falls back to
                    // Ascending.
                    string[] valueParts = value.Split(new char[] {'(', ',', ')'});
                    if (SortingDirection.Ascending.ToString().Equals(valueParts[2]))
                    {
                        result = new SortOrdering(valueParts[1], SortingDirection.Ascending);
                    }
                    else if (SortingDirection.Descending.ToString().Equals(valueParts[2]))
                    {
                        result = new SortOrdering(valueParts[1], SortingDirection.Descending);
                    }
                    else if (SortingDirection.AscendingCaseInsensitive.ToString().Equals(valueParts[2]))
                    {
                        result = new SortOrdering(valueParts[1], SortingDirection.AscendingCaseInsensitive);
                    }
                    else if (SortingDirection.DescendingCaseInsensitive.ToString().Equals(valueParts[2]))
                    {
                        result = new SortOrdering(valueParts[1], SortingDirection.DescendingCaseInsensitive);
                    }
                    else
                    {
                        result = new SortOrdering(valueParts[1], SortingDirection.Ascending);
                    }
                }
                else if (type.EndsWith("Formatter"))
                {
                    if (type.EndsWith(typeof(DateFormatter).Name))
                    {
                        result = new DateFormatter(value);
                    }
                    else if (type.EndsWith(typeof(DateTimeFormatter).Name))
                    {
                        result = new DateTimeFormatter(value);
                    }
                    else if (type.EndsWith(typeof(TimeFormatter).Name))
                    {
                        result = new TimeFormatter(value);
                    }
                    else if (type.EndsWith(typeof(IntegerFormatter).Name))
                    {
                        result = new IntegerFormatter(value);
                    }
                    else if (type.EndsWith(typeof(DecimalFormatter).Name))
                    {
                        result = new DecimalFormatter(value);
                    }
                }
                else if (type.EndsWith("Boolean"))
                {
                    // bool.Parse throws on anything other than true or false, in any case. A null
                    // value has already become "" and also throws.
                    result = bool.Parse(value);
                }
                else if (type.EndsWith("DateTime"))
                {
                    result = parseDateTime(value, DateSeparator, TimeSeparator);
                }
                else if (type.EndsWith("Date"))
                {
                    DateTimeFormatInfo format = new DateTimeFormatInfo();
                    format.DateSeparator = DateSeparator;
                    format.TimeSeparator = TimeSeparator;
                    result = new ModelDate(DateTime.Parse(value, format));
                }
                else if (type.EndsWith("Time"))
                {
                    result = TimeSpan.Parse(value);
                }
                else if (type.EndsWith("Integer"))
                {
                    result = Int64.Parse(value);
                }
                else if (type.EndsWith("Decimal"))
                {
                    NumberFormatInfo format = new NumberFormatInfo();
                    format.NumberDecimalSeparator = DecimalSeparator;
                    string str = value.Trim();
                    Decimal d = Decimal.Parse(str, format);
                    result = d;
                }
            }
            return result;
        }

        /// <summary>
        /// Parses "MM/dd/yyyy HH:mm:ss" with an optional trailing zone in hours. Example:
        /// "03/15/2020 10:00:00 +2" becomes 08:00 UTC and is then converted to local time. The last
        /// '-' or '+' is taken as the zone start, since the date part uses '/'. If the strict parse
        /// fails, a culture-dependent DateTime.Parse of the whole string is the last try and throws
        /// on bad input.
        /// </summary>
        private static DateTime parseDateTime(string strDt, string dateSeparator, string timeSeparator)
        {
            Object valueDt = null;

            DateTimeFormatInfo format = new DateTimeFormatInfo();
            format.DateSeparator = dateSeparator;
            format.TimeSeparator = timeSeparator;

            int zoneoffset = strDt.LastIndexOfAny(new char [] {'-', '+'});
            if (zoneoffset >= 0)
            {
                string strDate = strDt.Substring(0, zoneoffset);
                string strzone = strDt.Substring(zoneoffset);
                int zone = 0;
                Object dt = null;
                try
                {
                    zone = int.Parse(strzone);
                    dt = DateTime.Parse(strDate, format);
                }
                catch (Exception)
                {
                }
                if (dt != null)
                {
                    // Subtracting the zone offset turns the stated local time into UTC before
                    // ToLocalTime.
                    dt = ((DateTime)dt).AddHours(-zone);
                    valueDt = TimeZone.CurrentTimeZone.ToLocalTime((DateTime)dt);
                }
            }
            else
            {
                try
                {
                    valueDt = DateTime.Parse(strDt, format);
                }
                catch (Exception)
                {
                }
            }
            if (valueDt == null)
            {
                valueDt = DateTime.Parse(strDt);
            }
            return (DateTime)valueDt;
        }

        /// <summary>
        /// Stores val in the value attribute, or as a value child, with a type attribute that
        /// GetValueFromXmlNode reads back. Any previous value child is removed first, so a list
        /// replaced by a scalar leaves nothing behind. Dictionaries are tested before other
        /// enumerables because they are enumerable too; strings are tested first for the same
        /// reason. Null clears both attributes.
        /// </summary>
        private void SetValueInXmlNode(XmlNode xmlNode, object val)
        {
            XmlUtil.RemoveChildElement(xmlNode, ImplConstants.XmlTagValue);
            
            if (val == null || val is string)
            {
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, null);
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, val);
            }
            else if (val is IDictionary || val is StringDictionary)
            {
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "Dictionary");
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, null);
                XmlNode dictNode = XmlUtil.CreateChildElement(xmlNode, ImplConstants.XmlTagValue);
                foreach (DictionaryEntry de in (IEnumerable)val)
                {
                    XmlNode elem = XmlUtil.CreateChildElement(dictNode, ImplConstants.XmlTagProperty, ImplConstants.XmlAttName, de.Key.ToString());
                    SetValueInXmlNode(elem, de.Value);
                }
            }
            else if (val is IEnumerable)
            {
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "Array");
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, null);
                XmlNode arrayNode = XmlUtil.CreateChildElement(xmlNode, ImplConstants.XmlTagValue);
                int counter = 1;
                foreach (Object o in (IEnumerable)val)
                {
                    // Array elements are named 1, 2, 3 … in order. The reader ignores the names
                    // and keeps document order.
                    XmlNode elem = XmlUtil.CreateChildElement(arrayNode, ImplConstants.XmlTagProperty, ImplConstants.XmlAttName, (counter++).ToString());
                    SetValueInXmlNode(elem, o);
                }
            }
            else if (val is SortOrdering)
            {
                SortOrdering so = (SortOrdering) val;
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, typeof(SortOrdering).Name);
                // Written as "(field,Direction)". Example: "(title,Descending)".
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, "(" + so.FieldName + "," + so.Direction + ")");
                return;
            }
            else if (val is AbstractFormatter)
            {
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, val.GetType().Name);
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, ((AbstractFormatter) val).Format);
                return;
            }
            else if (val is bool)
            {
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "Boolean");
                // Lower-case "true"/"false". bool.Parse reads this back in any case.
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, ((bool) val).ToString().ToLower());
            }
            else if (val is DateTime)
            {
                DateTimeFormatInfo format = new DateTimeFormatInfo();
                format.DateSeparator = DateSeparator;
                format.TimeSeparator = TimeSeparator;
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "DateTime");
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue,
                        ((DateTime)val).ToUniversalTime().ToString(DateTimeFormatString + " +0", format));
            }
            else if (val is ModelDate)
            {
                DateTimeFormatInfo format = new DateTimeFormatInfo();
                format.DateSeparator = DateSeparator;
                format.TimeSeparator = TimeSeparator;
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "Date");
                DateTime time = ((ModelDate) val).DateTime;
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue,
                        time.ToString(DateFormatString, format));

            }
            else if (val is TimeSpan)
            {
                DateTimeFormatInfo format = new DateTimeFormatInfo();
                format.DateSeparator = DateSeparator;
                format.TimeSeparator = TimeSeparator;
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "Time");
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue,
                        new DateTime(((TimeSpan) val).Ticks).ToString(TimeFormatString, format));
            }
            else if (val is Int64 || val is Int32 || val is Int16)
            {
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "Integer");
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, val.ToString());
            }
            else if (val is Decimal )
            {
                NumberFormatInfo format = new NumberFormatInfo();
                format.NumberDecimalSeparator = DecimalSeparator;
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "Decimal");
                // The decimal separator is fixed to "." so the value reads back the same under any
                // culture. Example: 3.5 becomes "3.5".
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, ((Decimal) val).ToString(format));
            }
            else
            {
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, null);                
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, val);                
            }
        }

        /// <summary>
        /// Appends to an Array value, or turns a single value into a two-element list. Nothing is
        /// written when val is already present.
        /// </summary>
        private void AddValueInXmlNode(XmlNode xmlNode, object val)
        {
            object oldVal = GetValueFromXmlNode(xmlNode);
            if (oldVal is ArrayList && !(oldVal is string))
            {
                if (!((ArrayList)oldVal).Contains(val))
                {
                    ((ArrayList)oldVal).Add(val);
                    SetValueInXmlNode(xmlNode, oldVal);
                }
            }
            else if (!val.Equals(oldVal))
            {
                if (oldVal != null)
                {
                    SetValueInXmlNode(xmlNode, new ArrayList(new Object[] { oldVal, val }));
                }
                else
                {
                    SetValueInXmlNode(xmlNode, new ArrayList(new Object[] { val }));
                }
            }
        }

        /// <summary>
        /// Removes val from an Array value. If the value is a single value equal to val, it is
        /// cleared.
        /// </summary>
        private void RemoveValueFromXmlNode(XmlNode xmlNode, object val)
        {
            object oldVal = GetValueFromXmlNode(xmlNode);
            if (oldVal is ArrayList && !(oldVal is string))
            {
                if (((ArrayList)oldVal).Contains(val))
                {
                    ((ArrayList)oldVal).Remove(val);
                    SetValueInXmlNode(xmlNode, oldVal);
                }
            }
            else if (val.Equals(oldVal))
            {
                SetValueInXmlNode(xmlNode, null);
            }
        }

        /// <summary>
        /// Builds the XML property name of a field setting for a dialog type. For a dialog type
        /// "Xyz": visible gives "visibleXyzAttributes", "hidden" gives "hiddenXyzAttributes", ""
        /// gives "xyzAttributes". MandatoryGroup gives "MandatoryGroupXyz", or "MandatoryGroupNew"
        /// for NewRecord. Any other setting s gives "Xyz" + s. The static constructor lists these
        /// names, so the reader can tell field settings from ordinary properties.
        /// </summary>
        private static string MakeDialogFieldSettingName(string dialogType, string dialogFieldSetting)
        {
            string result;
            if (dialogFieldSetting.Equals(DialogFieldSetting.visible.ToString())
                || dialogFieldSetting.Equals("hidden") || dialogFieldSetting.Equals(""))
            {
                string s = dialogType.Substring(0, 1).ToLower(CultureInfo.InvariantCulture) + dialogType.Substring(1);
                result = dialogFieldSetting + s + "Attributes";
            }
            else if (dialogFieldSetting.Equals(DialogFieldSetting.MandatoryGroup.ToString()))
            {
                if (dialogType.Equals(EntityTypeDialogType.NewRecord.ToString()))
                {
                    result = dialogFieldSetting + "New";
                }
                else
                {
                    result = dialogFieldSetting + dialogType;
                }
            }
            else
            {
                result = dialogType + dialogFieldSetting;
            }
            return result;
        }

        /// <summary>
        /// Example: dialog type "Xyz" with list "hidden" gives "hiddenXyzAttributes"; with "" it
        /// gives "xyzAttributes". The first letter of the dialog type is lowered with the invariant
        /// culture.
        /// </summary>
        private static string MakeVisibilityListName(string dialogType, string listType)
        {
            string s = dialogType.Substring(0, 1).ToLower(CultureInfo.InvariantCulture) + dialogType.Substring(1);
            string result = listType + s + "Attributes";
            return result;
        }

        /// <summary>
        /// Only the current format and the one convertible older format are accepted; any other
        /// version throws before anything is changed. The XML is converted in place before it
        /// becomes this item's node, and the tables are then read again from it.
        /// </summary>
        public void SetProfileXml(XmlNode xmlNode, string strVersion) 
  {
            if (!String.Equals(strVersion, ImplConstants.DmsPvProjectFormatCurrentVersion))
            {
                if (String.Equals(strVersion, ImplConstants.DmsPvProjectFormatBarcelonaVersion))
                {
                    ConvertXml(xmlNode, strVersion, ImplConstants.DmsPvProjectFormatCurrentVersion);
                }
                else
                {
                    throw new NotImplementedException(String.Format("cannot set xml gui profile rendition for incompatible version {0}.", strVersion));
                }
            }
            /*
             * Now we need an BaseEntityProjectItemInternal (this), because the following function is defined there.
             */
            SetXmlNode(xmlNode);

            ReadUIProfileFromXml();
        }

        /// <summary>
        /// Unsaved changes are written into the document first, but only when the settings were
        /// ever loaded. Otherwise the document is returned as it is.
        /// </summary>
        public XmlNode GetProfileXml()
        {
            if (xmlProfileSkeleton != null)
            {
                UpdateProfileXml();
            }
            return GetXmlNode();
        }

        /// <summary>
        /// Loads the settings lazily, once per parse. If the read or Project.Load throws, the
        /// skeleton is reset to null, so the next access retries instead of working on half-filled
        /// tables.
        /// </summary>
        private void InitProfileXml()
        {
            if (xmlProfileSkeleton == null)
            {
                bool succeeded = false;
                try
                {
                    // Must run before Project.Load. Code reached from Project.Load may call back
                    // into the setters, which call this method; with the skeleton already set,
                    // they do not read the profile a second time.
                    ReadUIProfileFromXml();
                    Project.Load();
                    succeeded = true;
                }
                finally
                {
                    if (!succeeded)
                    {
                        xmlProfileSkeleton = null;
                    }
                }
            }
        }

        private void ReadUIProfileFromXml()
        {
            // The skeleton must be assigned before any setter runs. Every setter calls
            // InitProfileXml, which would otherwise re-enter this method.
            XmlNode n = GetXmlListNode(null);
            // Work on a deep copy. ReadFormSettingsFromXml removes visibility-list and
            // field-property nodes from it, and the document itself must stay untouched until
            // UpdateProfileXml replaces it.
            xmlProfileSkeleton = n.CloneNode(true);
            profileSettings = new Hashtable();
            formSettings = new Hashtable();
            profileSettingsMap.Clear();
            foreach (XmlNode d in xmlProfileSkeleton.ChildNodes)
            {
                if (ImplConstants.XmlTagEntityType == d.Name)
                {
                    // Storing false and then true leaves 'available' as an empty list. Because the
                    // old value is false by the second call, SetProfileSettingAbstract does not
                    // re-read the element from XmlDocument; the element's settings are read once,
                    // just below, from the skeleton copy.
                    string ettypeName = XmlUtil.GetAttributeValue(d, ImplConstants.XmlAttName);
                    /*
                     * make entity type dialog list entries:
                     */
                    SetProfileSettingAbstract(SettingType.EntityType.ToString(), ettypeName, EntityTypeSetting.available.ToString(), false);
                    SetProfileSettingAbstract(SettingType.EntityType.ToString(), ettypeName, EntityTypeSetting.available.ToString(), true);
                    /*
                     * make entity type settings:
                     */
                    if (d.ChildNodes.Count != 0)
                    {
                        ReadProfileSettingsFromXml(d, "");
                        ReadFormSettingsFromXml(d, EntityTypeDialogTypes);
                    }
                }   
                else if (ImplConstants.XmlTagEntityContainer == d.Name)
                {
                    string ectypeName = XmlUtil.GetAttributeValue(d, ImplConstants.XmlAttName);
                    /*
                     * make entity container dialog list entries:
                     */
                    SetProfileSettingAbstract(SettingType.EntityContainer.ToString(), ectypeName, EntityContainerSetting.available.ToString(), false);
                    SetProfileSettingAbstract(SettingType.EntityContainer.ToString(), ectypeName, EntityContainerSetting.available.ToString(), true);
                    /* 
                     * make entity container type settings:
                     */
                    if (d.ChildNodes.Count != 0)
                    {
                        ReadProfileSettingsFromXml(d, "");
                        ReadFormSettingsFromXml(d, EntityContainerDialogTypes);
                    }
                }
                else
                {
                    ReadProfileSettingsFromXml(d, "");
                }
            }
        }

        /// <summary>
        /// Moves the dialog data of one entity type or container element from the skeleton into
        /// formSettings. The visibility lists and the field-property nodes are removed from the
        /// skeleton as they are read, because UpdateEntitySettingXml regenerates them from
        /// formSettings on write. Leaving them would write them twice.
        /// </summary>
        private void ReadFormSettingsFromXml (XmlNode xmlProfilePart, IEnumerable dialogTypes)
        {
            string settingTypeName = XmlUtil.GetAttributeValue(xmlProfilePart, ImplConstants.XmlAttName);
            /*
             * visibility lists
             */
            foreach (Object dt in dialogTypes)
            {
                String[] types = { "visible", "hidden" };
                for (int i = 0; i < types.Length; ++i)
                {
                    string listType = types[i];
                    bool visible = "visible".Equals(listType);
                    string attributesPropName = MakeVisibilityListName(dt.ToString(), listType);
                    XmlNode propNode = XmlUtil.GetChildElement(xmlProfilePart, ImplConstants.XmlTagProperty, ImplConstants.XmlAttName, attributesPropName);
                    // A visibility list that exists in the XML switches on useVisibility for that
                    // dialog, even when the list is empty. An absent list leaves useVisibility
                    // unset.
                    if (propNode != null)
                    {
                        Object val = GetValueFromXmlNode(propNode);
                        if (val != null)
                        {
                            // A list holds several field names. A single name is stored as a plain
                            // string value, which is handled in the else branch.
                            if (val is IEnumerable && !(val is string))
                            {
                                foreach (String fn in (IEnumerable)val)
                                {
                                    SetFormFieldDescriptorSettingGeneric(xmlProfilePart.Name, settingTypeName,
                                            dt.ToString(), fn, DialogFieldSetting.visible.ToString(), visible);
                                }
                            }
                            else
                            {
                                SetFormFieldDescriptorSettingGeneric(xmlProfilePart.Name, settingTypeName,
                                        dt.ToString(), val.ToString(), DialogFieldSetting.visible.ToString(), visible);
                            }
                        }
                        xmlProfilePart.RemoveChild(propNode);
                        SetFormSettingGeneric(xmlProfilePart.Name, settingTypeName, dt.ToString(), DialogSetting.useVisibility.ToString(), true);
                    }
                }
            }
            /*
             * read field specific properties ("lists", "altNotMandatory")
             */
            ArrayList toBeDeleted = new ArrayList();
            IEnumerator elems = xmlProfilePart.ChildNodes.GetEnumerator();
            while (elems.MoveNext())
            {
                XmlNode propNode = (XmlNode)elems.Current;
                if (ImplConstants.XmlTagPropertyType.Equals(propNode.Name))
                {
                    string fieldName = XmlUtil.GetAttributeValue(propNode, ImplConstants.XmlAttName);
                    foreach (Object dt in dialogTypes)
                    {
                        foreach (DialogFieldSetting dfs in DialogFieldSettings)
                        {
                            // 'visible' is held in the visibility lists above, not per field, so
                            // it is skipped here.
                            if (!dfs.Equals(DialogFieldSetting.visible))
                            {
                                string name = MakeDialogFieldSettingName(dt.ToString(), dfs.ToString());
                                XmlNode np = XmlUtil.GetChildElement(propNode, ImplConstants.XmlTagProperty, ImplConstants.XmlAttName, name);
                                if (np != null)
                                {
                                    object val = GetValueFromXmlNode(np);
                                    // The values YES and NO, in any case, become booleans. Every
                                    // other value is stored as read.
                                    if (val is string && ((string)val).ToUpper().Equals("YES"))
                                    {
                                        SetFormFieldDescriptorSettingGeneric(xmlProfilePart.Name, settingTypeName, dt.ToString(), fieldName, dfs.ToString(), true);
                                    }
                                    else if (val is string && ((string)val).ToUpper().Equals("NO"))
                                    {
                                        SetFormFieldDescriptorSettingGeneric(xmlProfilePart.Name, settingTypeName, dt.ToString(), fieldName, dfs.ToString(), false);
                                    }
                                    else
                                    {
                                        SetFormFieldDescriptorSettingGeneric(xmlProfilePart.Name, settingTypeName, dt.ToString(), fieldName, dfs.ToString(), val);
                                    }
                                    propNode.RemoveChild(np);
                                }
                            }
                        }
                    }
                    /*
                     * delete child node later not to destroy the iterator.
                     */
                    toBeDeleted.Add(propNode);
                }
            }
            /*
             * now delete child node nevertheless they became empty after removing the 
             * visibility group.
             */
            foreach (XmlNode cn in toBeDeleted)
            {
                RemoveEmptyXmlNode(cn);
            }
        }

        /// <summary>
        /// Flattens every property below xmlNode into profileSettings. Example: a property p inside
        /// element T named n, nested in A named a, gives "A\a\T\n\&lt;XmlTagProperty&gt;\p".
        /// Properties whose name is a dialog-field setting name are skipped, because
        /// ReadFormSettingsFromXml owns them.
        /// </summary>
        private void ReadProfileSettingsFromXml(XmlNode xmlNode, string keyPrefix)
        {
            string elemName = xmlNode.Name;
            string profilePart = XmlUtil.GetAttributeValue(xmlNode, ImplConstants.XmlAttName);
            foreach (XmlNode elem in xmlNode.ChildNodes)
            {
                string elemType = elem.Name;
                string elemKey = XmlUtil.GetAttributeValue(elem, ImplConstants.XmlAttName);
                if (elemType.Equals(ImplConstants.XmlTagProperty))
                {
                    if (!FieldDescriptorKeys.Contains(elemKey))
                    {
                        string key;
                        if (keyPrefix.Equals(""))
                        {
                            key = XmlUtil.MakePath(new string[] { elemName, profilePart, elemType, elemKey }, PathSep);
                        }
                        else
                        {
                            key = XmlUtil.MakePath(new string[] { keyPrefix, elemName, profilePart, elemType, elemKey }, PathSep);
                        }
                        Object val = GetValueFromXmlNode(elem);
                        profileSettings[key] = val;
                    }
                }
                else
                {
                    string prefixForChildren;
                    if (keyPrefix.Equals(""))
                    {
                        prefixForChildren = XmlUtil.MakePath(new string[] { elemName, profilePart }, PathSep);
                    }
                    else
                    {
                        prefixForChildren = XmlUtil.MakePath(new string[] { keyPrefix, elemName, profilePart }, PathSep);
                    }
                    ReadProfileSettingsFromXml(elem, prefixForChildren);
                }
            }
        }
                
        /// <summary>
        /// Rebuilds the profile element from the skeleton plus the current profileSettings. The old
        /// profile child is discarded first, so the document only ever holds one profile element.
        /// Nodes to delete are only collected during the loop and removed at the end, because later
        /// keys may still need to find those nodes as parents.
        /// </summary>
        private void UpdateProfileXml()
        {
            XmlNode xmlNode = GetXmlNode();

            XmlNode oldXmlProfile = XmlUtil.GetChildElement(xmlNode, ImplConstants.XmlTagUIProfile);
            // If the document has no profile child, oldXmlProfile is null and this call gets null.
            xmlNode.RemoveChild(oldXmlProfile);

            XmlNode xmlProfile = xmlProfileSkeleton.CloneNode(true);
            xmlNode.AppendChild(xmlProfile);
            // The name is set from ProfileName, so a renamed profile is written under its current
            // name, not the name in the skeleton.
            XmlUtil.SetAttributeValue(xmlProfile, ImplConstants.XmlAttName, ProfileName);

            IList toBeDeleted = new ArrayList();
            foreach (DictionaryEntry de in profileSettings)
            {
                UpdateEntitySettingXml(xmlProfile, de.Key.ToString(), de.Value, toBeDeleted);
            }
            DeleteXmlNodes(toBeDeleted);
        }

        /// <summary>
        /// Null entries are allowed; a lookup that found nothing is queued as null. Nodes already
        /// detached are skipped.
        /// </summary>
        private void DeleteXmlNodes(IList xmlNodeList)
        {
            foreach (XmlNode xmlNode in xmlNodeList)
            {
                if (xmlNode != null)
                {
                    XmlNode xmlParent = xmlNode.ParentNode;
                    if (xmlParent != null)
                    {
                        xmlParent.RemoveChild(xmlNode);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one profile setting back into the profile XML. The key has the form
        /// type\name\&lt;XmlTagProperty&gt;\propId, so keyParts[3] is the setting id. For entity
        /// types and entity containers the 'available' setting controls the whole element: other
        /// settings are written only while the element is available, and writing 'available' itself
        /// regenerates the visibility lists and the per-field dialog properties from formSettings.
        /// </summary>
        private void UpdateEntitySettingXml(XmlNode xmlProfile, string key, object val, IList toBeDeleted)
        {
            String[] keyParts = key.Split(PathSep[0]);
            String settingType = keyParts[0];
            String settingTypeName = keyParts[1];
            String propId = keyParts[3];

            IEnumerable dialogTypes = null;
            String availableSetting = null;
            String attributesSetting = null;
            if (SettingType.EntityType.ToString().Equals(settingType))
            {
                dialogTypes = EntityTypeDialogTypes;
                availableSetting = EntityTypeSetting.available.ToString();
                attributesSetting = EntityTypeSetting.allAttributesWithSortOrder.ToString();
            }
            else if (SettingType.EntityContainer.ToString().Equals(settingType))
            {
                dialogTypes = EntityContainerDialogTypes;
                availableSetting = EntityContainerSetting.available.ToString();
                attributesSetting = EntityContainerSetting.allAttributesWithSortOrder.ToString();
            }
            if (availableSetting != null)
            {
                if (!availableSetting.Equals(propId))
                {
                    Object availableVals = GetProfileSettingCommon(settingType, settingTypeName, availableSetting);
                    // A setting of an entity type or container that is not available has no
                    // element to live in, so it is not written at all. Its value stays in
                    // profileSettings, but the XML gets nothing.
                    if (availableVals != null && !false.Equals(availableVals) && availableVals != Value.UNDEFINED)
                    {
                        UpdateProfileSettingXml(xmlProfile, key, val, toBeDeleted);
                        return;
                    }
                }
                else
                {
                    // An 'available' value that is a list means the element exists. Null, false or
                    // UNDEFINED falls through to UpdateProfileSettingXml, which queues the element
                    // for deletion.
                    if (val != null && !false.Equals(val) && val != Value.UNDEFINED)
                    {
                        Object allAttributes = GetProfileSettingCommon(settingType, settingTypeName, attributesSetting);
                        // The field lists are grouped by DMS key. Each dialog type takes the list
                        // for its own key, or the list under "" when there is none (see
                        // GetAttributeList).
                        Hashtable attributeLists = CreateAttributeListsWithSortOrder(settingType, settingTypeName, val, allAttributes);
                        XmlNode elemForSet = XmlUtil.GetCreateChildElement(xmlProfile, settingType, ImplConstants.XmlAttName, settingTypeName);
                        foreach (Object dt in dialogTypes)
                        {
                            IList fieldNames = (IList)GetAttributeList(attributeLists, dt.ToString());
                            Object useVisibility = GetFormSettingGeneric(settingType, settingTypeName, dt.ToString(), DialogSetting.useVisibility.ToString());
                            UpdateVisibilityListsXml(elemForSet, settingType, settingTypeName, dt.ToString(), fieldNames, useVisibility);
                            // Every field-setting value is rewritten here, including UNDEFINED
                            // ones. The reader removed these nodes from the skeleton, so this is
                            // the only place they come back.
                            foreach (DialogFieldSetting dfs in DialogFieldSettings)
                            {
                                foreach (String fn in fieldNames)
                                {
                                    Object fieldVal = GetFormFieldDescriptorSettingGeneric(settingType, settingTypeName, dt.ToString(), fn, dfs.ToString());
                                    UpdateDialogFieldPropertyXml(elemForSet, dt.ToString(), fn, dfs.ToString(), fieldVal);
                                }
                            }
                        }
                        return;
                    }
                    UpdateProfileSettingXml(xmlProfile, key, val, toBeDeleted);
                }
            }
            else
            {
                if (settingType.Equals(ImplConstants.XmlTagAPP))
                {
                    //
                    // don't mess with APP settings, they are directly managed by ACC.
                    //
                    UpdateProfileSettingXml(xmlProfile, key, val, toBeDeleted);
                    return;
                }

                UpdateProfileSettingXml(xmlProfile, key, val, toBeDeleted);
            }
        }

        /// <summary>
        /// Falls back to the list under the empty key when a dialog type has no list of its own.
        /// </summary>
        private static IEnumerable GetAttributeList(Hashtable allAttributeLists, string key)
        {
            Object result = allAttributeLists[key];
            if (result == null)
            {
                result = allAttributeLists[""];
            }
            return (IEnumerable)result;
        }

        /// <summary>
        /// Merges the sort-ordered attribute list with the available list into one list per DMS
        /// key, sort-ordered names first and without duplicates. A name "k|field" goes to key k as
        /// "field"; a name without "|" goes to key "". The "" list always exists, so
        /// GetAttributeList always has a fallback. Example: ["b","1|a"] and ["a","b"] give ""→[b,a]
        /// and "1"→[a].
        /// </summary>
        private static Hashtable CreateAttributeListsWithSortOrder(string settingType, string settingTypeName, Object allAvailable, Object allAttributes)
        {
            Hashtable result = new Hashtable();
            Hashtable duplicateChecker = new Hashtable();
            result.Add("", new ArrayList());
            foreach (Object elems in new Object[]{allAttributes, allAvailable})
            {
                if (elems is IEnumerable)
                {
                    foreach (String elem in (IEnumerable)elems)
                    {
                        string dmsKey = "";
                        string prefixedElem = elem;
                        int index = elem.IndexOf(DmsPrefixSep);
                        if (index >= 0)
                        {
                            dmsKey = elem.Substring(0, index);
                            prefixedElem = elem.Substring(index + 1);
                        }
                        IList list = (IList)result[dmsKey];
                        if (list == null)
                        {
                            list = new ArrayList();
                            result[dmsKey] = list;
                        }
                        Hashtable prefixedElems = (Hashtable)duplicateChecker[dmsKey];
                        if (prefixedElems == null)
                        {
                            prefixedElems = new Hashtable();
                            duplicateChecker[dmsKey] = prefixedElems;
                        }
                        if (!prefixedElems.Contains(prefixedElem))
                        {
                            prefixedElems.Add(prefixedElem, null);
                            list.Add(prefixedElem);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// If the dialog does not use visibility lists, all three lists are removed. Otherwise the
        /// lists are rebuilt from each field's 'visible' value: true goes to the visible and the
        /// full list, false to the hidden and the full list. A field with no value appears in none
        /// of them. All three lists are written even when empty.
        /// </summary>
        private void UpdateVisibilityListsXml(XmlNode xmlProfilePart, string settingType, string settingTypeName, string dtString, IEnumerable fieldNames, Object useVisibility)
        {
            if (!true.Equals(useVisibility))
            {
                string propName = MakeVisibilityListName(dtString, "");
                XmlUtil.RemoveChildElement(xmlProfilePart, ImplConstants.XmlTagProperty, ImplConstants.XmlAttName, propName);
                propName = MakeVisibilityListName(dtString, DialogFieldSetting.visible.ToString());
                XmlUtil.RemoveChildElement(xmlProfilePart, ImplConstants.XmlTagProperty, ImplConstants.XmlAttName, propName);
                propName = MakeVisibilityListName(dtString, "hidden");
                XmlUtil.RemoveChildElement(xmlProfilePart, ImplConstants.XmlTagProperty, ImplConstants.XmlAttName, propName);
            }
            else
            {
                ArrayList all = new ArrayList();
                ArrayList visible = new ArrayList();
                ArrayList hidden = new ArrayList();

                foreach (String fieldName in fieldNames)
                {
                    Object visibility = GetFormFieldDescriptorSettingGeneric(settingType, settingTypeName, dtString, fieldName, DialogFieldSetting.visible.ToString());
                    if (true.Equals(visibility))
                    {
                        all.Add(fieldName);
                        visible.Add(fieldName);
                    }
                    else if (false.Equals(visibility))
                    {
                        all.Add(fieldName);
                        hidden.Add(fieldName);
                    }
                }
                /*
                 * reassign these listsNode in xmlProfile at the end to spare producing empty lists
                 */
                string propName = MakeVisibilityListName(dtString, "");
                XmlNode xmlNode = XmlUtil.GetCreateChildElement(xmlProfilePart, ImplConstants.XmlTagProperty, ImplConstants.XmlAttName, propName);                
                SetValueInXmlNode(xmlNode, all);

                propName = MakeVisibilityListName(dtString, DialogFieldSetting.visible.ToString());
                xmlNode = XmlUtil.GetCreateChildElement(xmlProfilePart, ImplConstants.XmlTagProperty, ImplConstants.XmlAttName, propName);                
                SetValueInXmlNode(xmlNode, visible);

                propName = MakeVisibilityListName(dtString, "hidden");
                xmlNode = XmlUtil.GetCreateChildElement(xmlProfilePart, ImplConstants.XmlTagProperty, ImplConstants.XmlAttName, propName);                
                SetValueInXmlNode(xmlNode, hidden);
            }
        }

        /// <summary>
        /// An UNDEFINED value removes the field's property node, and the field element too once it
        /// is empty. Any other value, including null, creates the nodes as needed and writes the
        /// value.
        /// </summary>
        private void UpdateDialogFieldPropertyXml(XmlNode xmlProfilePart, string dtString, string fieldName, string dfsString, object val)
        {
            if (dfsString.Equals(DialogFieldSetting.visible.ToString()))
            {
                // dealt with in UpdateVisibilityListsXml
                return;
            }
            string propName = MakeDialogFieldSettingName(dtString, dfsString);
            if (val == Value.UNDEFINED)
            {
                XmlNode fieldDefNode = XmlUtil.GetChildElement(xmlProfilePart, ImplConstants.XmlTagPropertyType, ImplConstants.XmlAttName, fieldName);
                if (fieldDefNode != null)
                {
                    XmlNode propNode = XmlUtil.GetChildElement(fieldDefNode, ImplConstants.XmlTagProperty, ImplConstants.XmlAttName, propName);
                    if (propNode != null)
                    {
                        fieldDefNode.RemoveChild(propNode);
                    }
                    RemoveEmptyXmlNode(fieldDefNode);
                }
            }
            else
            {
                XmlNode fieldDefNode = XmlUtil.GetCreateChildElement(xmlProfilePart, ImplConstants.XmlTagPropertyType, ImplConstants.XmlAttName, fieldName);
                XmlNode propNode = XmlUtil.GetCreateChildElement(fieldDefNode, ImplConstants.XmlTagProperty, ImplConstants.XmlAttName, propName);
                SetValueInXmlNode(propNode, val);
            }
        }

        /// <summary>
        /// Walks down the XML along the key, two parts at a time (element type, name), and writes
        /// val into the final property. Elements are created on the way only for defined values.
        /// For UNDEFINED, false or null, existing nodes are looked up and the ones to remove are
        /// queued in toBeDeleted.
        /// </summary>
        private void UpdateProfileSettingXml(XmlNode xmlNode, string keyRest, object val, IList toBeDeleted)
        {
            // The split stops at three parts, so keyParts[2] keeps the rest of the path for the
            // recursive call. Example: "A\a\P\x" gives ["A","a","P\x"].
            string[] keyParts = keyRest.Split (new char[] { PathSep[0] }, 3);
            string elemType = keyParts[0];
            string elemKey = keyParts[1];

            if (elemType.Equals(ImplConstants.XmlTagProperty))
            {
                // An empty property id targets the element itself; val is the new name (used by
                // rename).
                if (elemKey.Equals(""))
                {
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttName, (String) val);
                }
                else if (elemKey.ToLower(CultureInfo.InvariantCulture).Equals("available"))
                {
                    if ((val == null || val.Equals(false) || val == Value.UNDEFINED)  && toBeDeleted != null)
                    {
                        toBeDeleted.Add(xmlNode);
                    }
                }
                else if (val == Value.UNDEFINED)
                {
                    XmlNode cn = XmlUtil.GetChildElement(xmlNode, elemType, ImplConstants.XmlAttName, elemKey);
                    if (toBeDeleted != null)
                    {
                        toBeDeleted.Add(cn);
                    }
                }
                else
                {
                    XmlNode cn = XmlUtil.GetCreateChildElement(xmlNode, elemType, ImplConstants.XmlAttName, elemKey);
                    SetValueInXmlNode(cn, val);
                }
            }
            else
            {
                string settingTypeName = ImplConstants.XmlAttName;
                // An empty name means the element is matched by type alone, not by name attribute.
                if ("".Equals(elemKey))
                {
                    settingTypeName = null;
                }
                // A key ending in the separator is a rename of the element itself. Only an
                // existing element is followed; nothing is created.
                if (keyRest.EndsWith(PathSep))
                {
                    XmlNode cn = XmlUtil.GetChildElement(xmlNode, elemType, settingTypeName, elemKey);
                    if (cn != null)
                    {
                        UpdateProfileSettingXml(cn, keyParts[2], val, toBeDeleted);
                    }
                }
                else if (keyRest.ToLower(CultureInfo.InvariantCulture).EndsWith(PathSep + "available"))
                {
                    if (val == null || val.Equals(false) || val == Value.UNDEFINED)
                    {
                        XmlNode cn = XmlUtil.GetChildElement(xmlNode, elemType, settingTypeName, elemKey);
                        if (cn != null)
                        {
                            UpdateProfileSettingXml(cn, keyParts[2], val, toBeDeleted);
                        }
                    }
                    else
                    {
                        XmlNode cn = XmlUtil.GetCreateChildElement(xmlNode, elemType, settingTypeName, elemKey);
                        UpdateProfileSettingXml(cn, keyParts[2], val, toBeDeleted);
                    }
                }
                else if (val == Value.UNDEFINED)
                {
                    XmlNode cn = XmlUtil.GetChildElement(xmlNode, elemType, settingTypeName, elemKey);
                    if (cn != null)
                    {
                        UpdateProfileSettingXml(cn, keyParts[2], val, toBeDeleted);
                    }
                }
                else
                {
                    XmlNode cn = XmlUtil.GetCreateChildElement(xmlNode, elemType, settingTypeName, elemKey);
                    UpdateProfileSettingXml(cn, keyParts[2], val, toBeDeleted);
                }
            }
        }

        /// <summary>
        /// Parsing the XML level also loads the settings, so later getters find the tables filled.
        /// </summary>
        public override void Load(LoadLevel loadLevel) 
        {
            base.Load(loadLevel);
            if (loadLevel >= LoadLevel.ParseXml)
            {
                InitProfileXml();
            }
        }        

        /// <summary>
        /// Parses the XML defintion of a part of a project.
        /// Overriden children must overwrite this to enable project item object
        /// construction on demand.
        /// </summary>
        public override void ParseXml(XmlNode xmlTransportNode, XmlNode xmlProject, XmlNode xmlEntity)
        {
            // A new parse invalidates every table built from the old XML. InitProfileXml rebuilds
            // them on the next access.
            base.ParseXml(xmlTransportNode, xmlProject, xmlEntity);
            xmlProfileSkeleton = null;
            profileSettings = null;
            formSettings = null;
            profileSettingsMap.Clear();
        }

        /// <summary>
        /// Converts the old boolean 'useWindowsViewer' to 'viewerType': true gives viewerTypeWin,
        /// false gives viewerTypeJava. The old setting is then removed. Any other old value only
        /// removes it. The check compares the target with the Santos version constant.
        /// </summary>
        internal void Convert()
        {
            String fromDMSversion = Project.ProjectFormatVersion;
            String toDMSversion = ImplConstants.DmsPvProjectFormatCurrentVersion;
            if (String.Equals(fromDMSversion, ImplConstants.DmsPvProjectFormatBarcelonaVersion) && String.Equals(toDMSversion, ImplConstants.DmsPvProjectFormatSantosVersion))
            {
                //
                // read ui/list setting "useWindowsViewer"
                //
                String appName = null;
                APPSetting setting = APPSetting.viewerType;
                String settingType = setting.GetType().Name.Replace("Setting", "");
                Object oldVal = GetProfileSettingAbstract(settingType, appName, "useWindowsViewer");
                if (true.Equals(oldVal))
                {
                    SetProfileSetting(appName, setting, "viewerTypeWin");
                }
                else if (false.Equals(oldVal))
                {
                    SetProfileSetting(appName, setting, "viewerTypeJava");
                }
                //
                // remove old setting
                //
                SetProfileSettingAbstract(settingType, appName, "useWindowsViewer", Value.UNDEFINED);
            }
        }

        /// <summary>
        /// Converts the 'useWindowsViewer' application setting of a profile XML to the 'viewerType' setting.
        /// </summary>
        /// <param name="xmlNode">the root node of the profile XML.</param>
        /// <param name="oldVersion">the project format version of the XML.</param>
        /// <param name="newVersion">the project format version to convert to.</param>
        internal void ConvertXml(XmlNode xmlNode, string oldVersion, string newVersion)
        {
            // The XML form of Convert. The property is renamed and retyped in place when its value
            // is true or false, in any case. A property with any other non-null value is removed;
            // one without a value is left.
            if (String.Equals(oldVersion, ImplConstants.DmsPvProjectFormatBarcelonaVersion) && String.Equals(newVersion, ImplConstants.DmsPvProjectFormatSantosVersion))
            {
                string root = ImplConstants.XmlTagRoot.ToLower(CultureInfo.InvariantCulture);
                if (!String.Equals(xmlNode.Name, root))
                {
                    throw new ArgumentException("XmlNode must have the name " + root);
                }
                // Each step may find nothing. The later steps then do nothing, and the XML is left
                // unchanged.
                xmlNode = XmlUtil.GetChildElement(xmlNode, ImplConstants.XmlTagUIProfile);
                if (xmlNode != null)
                {
                    xmlNode = XmlUtil.GetChildElement(xmlNode, ImplConstants.XmlTagAPP);
                }
                if (xmlNode != null)
                {
                    xmlNode = XmlUtil.GetChildElement(xmlNode, ImplConstants.XmlTagProperty, ImplConstants.XmlAttName, "useWindowsViewer");
                }
                if (xmlNode != null)
                {
                    string value = XmlUtil.GetAttributeValue(xmlNode, ImplConstants.XmlAttValue);
                    if (value != null)
                    {
                        string viewerType = null;
                        if (value.ToLower() == "true")
                        {
                            viewerType = "viewerTypeWin";
                        }
                        else if (value.ToLower() == "false")
                        {
                            viewerType = "viewerTypeJava";
                        }
                        if (viewerType != null)
                        {
                            XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttName, APPSetting.viewerType.ToString());
                            XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, viewerType);
                            XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, null);
                            return;
                        }
                        xmlNode.ParentNode.RemoveChild(xmlNode);
                    }
                }
            }
        }
    }
}

/*
 * Converts a UI profile between its in-memory form and an XML document made of nested elements and
 * property nodes. Load fills the profile's two flat dictionaries, ProfileSettings and
 * FormFieldSettings, by walking a deep copy of the profile element, then copies the language,
 * format and application entries into typed profile properties. Save runs the reverse: it refills
 * ProfileSettings from those properties, lets nested serializers write property types and tabs,
 * and rebuilds the profile element from the dictionaries. Dictionary keys are paths whose parts
 * are joined with a backslash. Entity types and entity containers are written only while their
 * available setting holds a field list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Lib.Constants.Profile;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.Project.Serialize
{
    /// <summary>
    /// Each instance keeps the profile-element clone from its latest read, while the form-type
    /// lists and reserved property names are static and shared by all instances.
    /// </summary>
    public class UIProfileXmlSerializer : EntityProjectPartSerializer
    {
        #region Private members

        //XML element and attributes
        public static readonly String XmlTagFormType = "DialogType";
        public static readonly String XmlTagSetting = "property";
        public static readonly String XmlTagNls = "NLS";
        public static readonly String XmlTagApp = "APP";

        /// <summary>
        /// Separates the parts of every settings key, both when keys are built through
        /// XmlUtil.MakePath and when UpdateEntitySettingXml and UpdateProfileSettingXml split them
        /// apart again, so a part that itself held a backslash would shift every part after it.
        /// </summary>
        private static readonly String PathSep = "\\";
        private bool xmlChanged = false;

        /// <summary>
        /// Splits an attribute name into a cluster prefix and the name itself in
        /// CreateAttributeListsWithSortOrder, so Search|a files a under the Search cluster while a
        /// bare name goes to the default cluster.
        /// </summary>
        private static readonly String DmsPrefixSep = "|";

        #region XML tags

        //XML element and attributes
        public static readonly String XmlTagEntityType = "EntityType";
        public static readonly String XmlTagProperty = XmlTagSetting;
        public static readonly String XmlTagDialogType = XmlTagFormType;
        public static readonly String XmlTagPropertyType = "PropertyType";
        public static readonly String XmlAttName = "name";
        public static readonly String XmlAttType = "type";
        public static readonly String XmlAttValue = "value";
        public static readonly String XmlTagValue = "value";
        public static readonly String XmlTagUIProfileTemplate = "GUIProfileTemplate";
        public static readonly String XmlTagEntityContainer = "EntityContainer";
        public static readonly String XmlTagRoot = "Root";
        public static readonly String XmlTagUIProfile = "GUIProfile";
        public static readonly String XmlTagAPP = "APP";

        #endregion
        /// <summary>
        /// Separators and patterns shared by SetValueInXmlNode and GetValueFromXmlNode, so values
        /// are read back with the same layout they were written in, independent of the current
        /// culture.
        /// </summary>
        private static readonly String DateSeparator = "/";
        private static readonly String TimeSeparator = ":";
        private static readonly String DecimalSeparator = ".";
        private static readonly String DateFormatString = "MM/dd/yyyy";
        private static readonly String DateTimeFormatString = "MM/dd/yyyy HH:mm:ss";
        private static readonly String TimeFormatString = "HH:mm:ss";

        /// <summary>
        /// Holds each property name that ReadFormSettingsFromXml consumes, plus the combined list
        /// names built with an empty setting; the static constructor fills it, and
        /// ReadProfileSettingsFromXml skips these names so the same XML entry is not also stored as
        /// a plain profile setting.
        /// </summary>
        private static readonly HashSet<String> FieldDescriptorKeys = new HashSet<String>();

        #endregion

        /// <summary>
        /// Deep copy of the profile element taken by ReadUIProfileFromXml; reading removes the
        /// visibility and field-setting nodes it consumes from this copy and leaves the persistence
        /// document as it was. Each read replaces it.
        /// </summary>
        private XmlNode xmlProfileSkeleton;

		#region Schema profileType class members

        /// <summary>
        /// Form types without notset, filled once by the static constructor; the write path,
        /// SetProfileSettingAbstract and the read path iterate them as the dialog types of an
        /// entity type or an entity container.
        /// </summary>
        private static IList<UIProfileEntityTypeFormType> entityTypeFormTypes;
        private static IList<UIProfileEntityContainerTypeFormType> entityContainerTypeFormTypes;

		#endregion

        /// <summary>
        /// Registers the nested serializers that GetSerializer later hands to Save for property
        /// types and tabs.
        /// </summary>
        public UIProfileXmlSerializer()
            : base("UIProfile")
        {
            AddSerializer(new UIProfileNavigationSerializer());
            AddSerializer(new UIProfileTabsSerializer());
            AddSerializer(new UIProfilePropertyTypesSerializer());
        }

        /// <summary>
        /// Runs after the FieldDescriptorKeys initializer, so the set already exists when it is
        /// filled here. For each form-type name it reserves one name per UIProfileFormFieldSetting
        /// plus the hidden and empty visibility list names; for NewRecord, for example, the empty
        /// setting reserves newRecordAttributes and hidden reserves hiddennewRecordAttributes.
        /// </summary>
        static UIProfileXmlSerializer()
        {
            entityTypeFormTypes = new List<UIProfileEntityTypeFormType>();
            entityContainerTypeFormTypes = new List<UIProfileEntityContainerTypeFormType>();

            IList<String> entityGroupTypes = new List<String>();
            foreach (UIProfileEntityTypeFormType entityTypeFormType in Enum.GetValues(typeof(UIProfileEntityTypeFormType)))
            {
                // notset is left out, so it gets no reserved names and is never written or read as
                // a dialog type.
                if (entityTypeFormType != UIProfileEntityTypeFormType.notset)
                {
                    entityTypeFormTypes.Add(entityTypeFormType);
                    entityGroupTypes.Add(entityTypeFormType.ToString());
                }
            }
            foreach (UIProfileEntityContainerTypeFormType entityContainerTypeFormType in Enum.GetValues(typeof(UIProfileEntityContainerTypeFormType)))
            {
                if (entityContainerTypeFormType != UIProfileEntityContainerTypeFormType.notset)
                {
                    entityContainerTypeFormTypes.Add(entityContainerTypeFormType);
                    entityGroupTypes.Add(entityContainerTypeFormType.ToString());
                }
            }

            //Create a static set of ALL DialogFieldSettings by DialogType names
            foreach (String dfsString in entityGroupTypes)
            {
                foreach (UIProfileFormFieldSetting dfs in Enum.GetValues(typeof(UIProfileFormFieldSetting)))
                {
                    FieldDescriptorKeys.Add(MakeDialogFieldSettingName(dfsString, dfs.ToString()));
                }
                FieldDescriptorKeys.Add(MakeDialogFieldSettingName(dfsString, "hidden"));
                FieldDescriptorKeys.Add(MakeDialogFieldSettingName(dfsString, ""));
            }
        }

        /// <summary>
        /// The profile comes from a web-service entity, from item, or is newly created when item is
        /// null, after entity properties and content are pulled from an XML node. Settings are then
        /// read into the dictionaries and copied into the typed properties.
        /// </summary>
        public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            UIProfileEx uiProfile = item as UIProfileEx;
            if (persistenceObject is WSEntity)
            {
                WSEntity wsEntity = persistenceObject as WSEntity;
                // A web-service entity always builds a new profile, even when item was given, and
                // takes its parent from parentItem.
                uiProfile = new UIProfileEx(wsEntity);
                uiProfile.ParentItem = parentItem as IModelItem;
            }
            else if (persistenceObject is XmlNode)
            {
                XmlNode xmlNodePersistObj = persistenceObject as XmlNode;
                if (uiProfile == null)
                {
                    // A profile with a null identifier is created when no model item was passed,
                    // so an XML node alone is enough to load.
                    uiProfile = new UIProfileEx((String)null);
                }
                ParseEntityPropertiesXml(uiProfile, xmlNodePersistObj);
                ParseContentXml(uiProfile, xmlNodePersistObj);
            }

            // StateLocked is raised around ReadUIProfileFromXml and the property assignments
            // below, and the caller's value is put back once they have all finished.
            bool stateLocked = uiProfile.StateLocked;
            uiProfile.StateLocked = true;
            ReadUIProfileFromXml(uiProfile);

            //Attempt to simplify this structure into primitive elements easier to Release and Define
            IDictionary<String, Object> profileSettings = uiProfile.ProfileSettings;

            //NLS Settings
            {
                // Languages are stored as a dictionary keyed by language, the Hashtable Save
                // builds; only the keys are read back, and an absent setting leaves the list
                // empty.
                var languages = GetProfileSetting(profileSettings, "", NLSSetting.Languages) as IDictionary;
                uiProfile.Languages.Clear();
                if (languages != null)
                    foreach (String lang in languages.Keys)
                        uiProfile.Languages.Add(lang);
                // A selected language stored as anything other than a string reads back as null.
                uiProfile.SelectedLanguage = GetProfileSetting(profileSettings, "", NLSSetting.shortLang) as String;

                // Formatter lists arrive from GetValueFromXmlNode as lists of formatter objects,
                // and only each one's Format string is kept.
                var dateTimeFormatters = GetProfileSetting(profileSettings, "", NLSSetting.DateFormatters) as IList;
                uiProfile.DateFormats.Clear();
                if (dateTimeFormatters != null)
                    foreach (DateFormatter format in dateTimeFormatters)
                        uiProfile.DateFormats.Add(format.Format);
                // The selected format may be a formatter object or, as Save writes it, a plain
                // string; both are accepted, and anything else gives null.
                Object selectedDateFormat = GetProfileSetting(profileSettings, "", NLSSetting.DateFormatter);
                DateFormatter dateTimeFormatter = selectedDateFormat as DateFormatter;
                uiProfile.SelectedDateFormat = dateTimeFormatter != null ? dateTimeFormatter.Format : selectedDateFormat as String;

                var timeFormatters = GetProfileSetting(profileSettings, "", NLSSetting.TimeFormatters) as IList;
                uiProfile.TimeFormats.Clear();
                if (timeFormatters != null)
                    foreach (TimeFormatter format in timeFormatters)
                    uiProfile.TimeFormats.Add(format.Format);
                Object selectedTimeFormat = GetProfileSetting(profileSettings, "", NLSSetting.TimeFormatter);
                TimeFormatter timeFormatter = selectedTimeFormat as TimeFormatter;
                uiProfile.SelectedTimeFormat = timeFormatter != null ? timeFormatter.Format : selectedTimeFormat as String;

                var dateTimeFormatters2 = GetProfileSetting(profileSettings, "", NLSSetting.DateTimeFormatters) as IList;
                uiProfile.DateTimeFormats.Clear();
                if (dateTimeFormatters2 != null)
                    foreach (DateTimeFormatter format in dateTimeFormatters2)
                        uiProfile.DateTimeFormats.Add(format.Format);
                Object selectedDateTimeFormat = GetProfileSetting(profileSettings, "", NLSSetting.DateTimeFormatter);
                DateTimeFormatter dateTimeFormatter2 = selectedDateTimeFormat as DateTimeFormatter;
                uiProfile.SelectedDateTimeFormat = dateTimeFormatter2 != null ? dateTimeFormatter2.Format : selectedDateTimeFormat as String;

                // The grouping and fill flags fall back to false when no decimal or integer
                // formatter is stored.
                DecimalFormatter decimalFormatter = GetProfileSetting(profileSettings, "", NLSSetting.DecimalFormatter) as DecimalFormatter;
                uiProfile.ShowGroupingSeparatorDecimal = decimalFormatter != null ? decimalFormatter.ShowGroupingSeperator : false;

                DecimalFormatter decimalFormatter2 = GetProfileSetting(profileSettings, "", NLSSetting.DecimalFormatter) as DecimalFormatter;
                uiProfile.FillToPrecisionDecimal = decimalFormatter2 != null ? decimalFormatter2.FillToPrecision : false;

                IntegerFormatter integerFormatter = GetProfileSetting(profileSettings, "", NLSSetting.IntegerFormatter) as IntegerFormatter;
                uiProfile.ShowGroupingSeparatorInteger = integerFormatter != null ? integerFormatter.ShowGroupingSeperator : false;

                IntegerFormatter integerFormatter2 = GetProfileSetting(profileSettings, "", NLSSetting.IntegerFormatter) as IntegerFormatter;
                uiProfile.FillToPrecisionInteger = integerFormatter2 != null ? integerFormatter2.FillToPrecision : false;

                Object batchSize = GetProfileSetting(profileSettings, "", APPSetting.fetchLimit);
                uiProfile.FetchLimit = ProfileHelper.CheckType(batchSize, null);

                Object batchLimit = GetProfileSetting(profileSettings, "", APPSetting.batchCount);
                uiProfile.BatchLimit = (Int64)ProfileHelper.CheckType(batchLimit, typeof(Int64));

                Object showCompleteHitList = GetProfileSetting(profileSettings, "", APPSetting.printCompleteHitlist);
                uiProfile.PrintCompleteHitlist = (Boolean)ProfileHelper.CheckType(showCompleteHitList, typeof(Boolean));

                Object show1stPage = GetProfileSetting(profileSettings, "", APPSetting.listOnePage);
                uiProfile.ShowQueryView = (Boolean)ProfileHelper.CheckType(show1stPage, typeof(Boolean));

                Object viewerType = GetProfileSetting(profileSettings, "", APPSetting.viewerType);
                String viewerTypeString = (String)ProfileHelper.CheckType(viewerType, typeof(String));
                if (viewerTypeString != null)
                {
                    // Save writes the viewer as viewerType followed by the enum name; here the
                    // value is lowercased and that prefix stripped before a case-insensitive
                    // Enum.Parse, so viewerTypenotset reads back as notset. A name that matches no
                    // member makes Enum.Parse throw, and an absent setting maps to notset.
                    viewerTypeString = viewerTypeString.ToLower(CultureInfo.InvariantCulture).Replace("viewertype", "");
                    ViewerType viewerTypeEnum = (ViewerType)Enum.Parse(typeof(ViewerType), viewerTypeString, true);
                    uiProfile.ViewerType = viewerTypeEnum;
                }
                else
                {
                    uiProfile.ViewerType = ViewerType.notset;
                }

                Object useAppletJarForIE = GetProfileSetting(profileSettings, "", APPSetting.useAppletJarForIE);
                uiProfile.UseAppletJarForIE = (Boolean)ProfileHelper.CheckType(useAppletJarForIE, typeof(Boolean));

                Object useAppletJarForIEEditable = GetProfileSetting(profileSettings, "", APPSetting.useAppletJarForIEEditable);
                uiProfile.UseAppletJarForIEEditable = (Boolean)ProfileHelper.CheckType(useAppletJarForIEEditable, typeof(Boolean));

                object showAudit = GetProfileSetting(profileSettings, "", APPSetting.showAudit);
                // Only a stored Boolean counts; any other value, an undefined one included, leaves
                // auditing off.
                uiProfile.ShowAudit = showAudit is bool ? (bool)showAudit : false;

                GetProfileSettingNames(SettingType.EntityType, uiProfile);

                uiProfile.StateLocked = stateLocked;

                return uiProfile;
            }
        }

        /// <summary>
        /// If object has all required data, persist the properties
        /// startSave(element, parent);
        /// reset*
        /// save*. Really SET or APPEND data to persist.
        /// finishSave(element);
        /// </summary>
        /// <param name="modelItem"></param>
        /// <param name="parentPersistentObject"></param>
        /// <returns></returns>
        public override object Save(object modelItem, object parentPersistentObject)
        {
            // Refills ProfileSettings from the typed properties in the reverse order of Load. It
            // then either appends a new element under the given parent node, or rewrites the
            // profile inside the part's own document.
            UIProfileEx uiProfile = modelItem as UIProfileEx;
            ProjectEx project = AbstractModelItem.GetParentItemOfType(uiProfile, typeof(IProject)) as ProjectEx;
            // Both dictionaries are emptied before anything is written, so only entries added
            // after this point reach the XML and keys left over from the last load are dropped.
            uiProfile.FormFieldSettings.Clear(); //Reset all FormFieldSettings to avoid unnecessary XML save

            //Attempt to simplify this structure into primitive elements easier to Release and Define
            IDictionary<String, Object> profileSettings = uiProfile.ProfileSettings;
            profileSettings.Clear(); //Reset all ProfileSettings to avoid unnecessary XML save

            Object persistentObject;
            //EntityTypes, EntityContainerTypes & UIProfilePropertyType
            IModelObjectSerializer serializer = GetSerializer("UIProfilePropertyTypes");
            // Property types and tabs are written by the nested serializers before the settings
            // below are built; the tabs serializer receives the profile element from
            // GetPersistenceSubObject, while the property-type serializer receives null.
            persistentObject = GetPersistenceSubObject(uiProfile, "UIProfilePropertyTypes");
            serializer.Save(uiProfile.UIProfilePropertyTypes, persistentObject);

            //Tabs
            serializer = GetSerializer("Tabs");
            persistentObject = GetPersistenceSubObject(uiProfile, "Tabs");
            serializer.Save(uiProfile.Tabs, persistentObject);

            IList lang = null; 

            // NLS Settings
            lang = uiProfile.Languages;
            // Each language becomes both key and value; Hashtable.Add throws if the same language
            // appears twice in the list.
            var tempLang = new Hashtable();
            foreach (String l in lang)
                tempLang.Add(l, l);
            SetProfileNlsSetting(profileSettings, UIProfileNlsSetting.Languages, tempLang);
            SetProfileNlsSetting(profileSettings, UIProfileNlsSetting.shortLang, uiProfile.SelectedLanguage);

            lang = uiProfile.DateFormats;
            // Each format string is wrapped in a formatter so SetValueInXmlNode writes its type
            // name, which GetValueFromXmlNode later uses to rebuild the matching formatter class.
            ArrayList tempDateFormatter = new ArrayList();
            foreach (String l in lang)
                tempDateFormatter.Add(new DateFormatter(l));
            SetProfileNlsSetting(profileSettings, UIProfileNlsSetting.DateFormatters, tempDateFormatter);
            // The selected format is stored as a plain string, a form Load also accepts.
            SetProfileNlsSetting(profileSettings, UIProfileNlsSetting.DateFormatter, uiProfile.SelectedDateFormat);

            lang = uiProfile.TimeFormats;
            ArrayList tempTimeFormatter = new ArrayList();
            foreach (String l in lang)
                tempTimeFormatter.Add(new TimeFormatter(l));
            SetProfileNlsSetting(profileSettings, UIProfileNlsSetting.TimeFormatters, tempTimeFormatter);
            SetProfileNlsSetting(profileSettings, UIProfileNlsSetting.TimeFormatter, uiProfile.SelectedTimeFormat);

            lang = uiProfile.DateTimeFormats;
            ArrayList tempDateTimeFormatter = new ArrayList();
            foreach (String l in lang)
                tempDateTimeFormatter.Add(new DateTimeFormatter(l));
            SetProfileNlsSetting(profileSettings, UIProfileNlsSetting.DateTimeFormatters, tempDateTimeFormatter);
            SetProfileNlsSetting(profileSettings, UIProfileNlsSetting.DateTimeFormatter, uiProfile.SelectedDateTimeFormat);

            Boolean showGroupingSeparatorDecimal = uiProfile.ShowGroupingSeparatorDecimal;
            Boolean fillToPrecisionDecimal = uiProfile.FillToPrecisionDecimal;
            var decimalFormatter = new DecimalFormatter(showGroupingSeparatorDecimal, fillToPrecisionDecimal);
            SetProfileNlsSetting(profileSettings, UIProfileNlsSetting.DecimalFormatter, decimalFormatter);

            Boolean showGroupingSeparatorInteger = uiProfile.ShowGroupingSeparatorInteger;
            Boolean fillToPrecisionInteger = uiProfile.FillToPrecisionInteger;
            var integerFormatter = new IntegerFormatter(showGroupingSeparatorInteger, fillToPrecisionInteger);
            SetProfileNlsSetting(profileSettings, UIProfileNlsSetting.IntegerFormatter, integerFormatter);

            //Application Settings
            SetProfileAppSetting(profileSettings, UIProfileAppSetting.fetchLimit, uiProfile.FetchLimit);
            SetProfileAppSetting(profileSettings, UIProfileAppSetting.batchCount, uiProfile.BatchLimit);
            SetProfileAppSetting(profileSettings, UIProfileAppSetting.printCompleteHitlist, uiProfile.PrintCompleteHitlist);
            SetProfileAppSetting(profileSettings, UIProfileAppSetting.listOnePage, uiProfile.ShowQueryView);
            // Every viewer type, notset included, is written as viewerType plus the enum name, the
            // form Load strips again.
            var viewerType = ((UIProfileEx)uiProfile).ViewerType;
            String viewerString = null;
            switch (viewerType)
            {
                default:
                    viewerString = "viewerType" + viewerType.ToString();
                    SetProfileAppSetting(profileSettings, UIProfileAppSetting.viewerType, viewerString);
                    break;
            }
            SetProfileAppSetting(profileSettings, UIProfileAppSetting.useAppletJarForIE, uiProfile.UseAppletJarForIE);
            SetProfileAppSetting(profileSettings, UIProfileAppSetting.useAppletJarForIEEditable, uiProfile.UseAppletJarForIEEditable);
            
            SetProfileAppSetting(profileSettings, UIProfileAppSetting.showAudit, uiProfile.ShowAudit);

            //EntityTypes & EntityContainerTypes
            ArrayList entityTypes = new ArrayList();
            // The identifiers of all entity types and containers of the owning project are stored
            // as APP lists, so the project has to be reachable through the parent chain.
            foreach (IProjectEntityType ent in project.ProjectEntityTypes)
                entityTypes.Add(ent.Identifier);
            SetProfileAppSetting(profileSettings, UIProfileAppSetting.EntityList, entityTypes);
            ArrayList entityContainers = new ArrayList();
            foreach (IEntityContainerType ent in project.EntityContainerTypes)
                entityContainers.Add(ent.Identifier);
            SetProfileAppSetting(profileSettings, UIProfileAppSetting.EntityContainerList, entityContainers);
            
            // This is necessary for appending new entity profiles
            EntityProjectPart pp = modelItem as EntityProjectPart;
            // With a parent node, a fresh element named by the part's entity type identifier in
            // the serializer namespace is filled by WriteXml and appended, and Save returns
            // without touching the part's own document.
            XmlNode target = (parentPersistentObject as XmlNode);
            if (target != null)
            { //Append child
                XmlDocument owner = CafeXmlUtil.GetDocument(target);
                XmlNode fromNode = owner.CreateElement(pp.EntityTypeIdentifier, EntityProjectPartSerializer.NameSpaceUri); //Starting Element does not use NameSpace Prefix
                WriteXml(modelItem as IEntity, target, fromNode);
                target.AppendChild(fromNode);
                return null;
            }

            //Update XML Content directly
            var persistenceObject = pp.PersistenceObject as XmlDocument;
            // Otherwise the profile element inside the part's document is rebuilt from the
            // dictionaries, and the document is handed back through SetModelXmlContent.
            XmlNode xmlProfilePart = GetXmlNode(pp);
            UpdateProfileXml(xmlProfilePart, uiProfile.Identifier, profileSettings, uiProfile.FormFieldSettings, uiProfile);

            SetModelXmlContent(pp, persistenceObject);

            return null;
        }

        /// <summary>
        /// Only Tabs gets a node, namely the profile element from GetXmlListNode; any other name
        /// yields null.
        /// </summary>
        public override object GetPersistenceSubObject(Object modelObject, String attributeName)
        {
            Object persistenseObject = null;

            IEntity entity = modelObject as IEntity;
            switch (attributeName)
            {
                case "Tabs": 
                    persistenseObject = GetXmlListNode(null, entity);
                    break;

                //EntityTypes, EntityContainerTypes & UIProfilePropertyType outsource its XML Node retrieval
                default: break;
            }
            return persistenseObject;
        }

        #region Profile setting accessor methods
        /// <summary>
        /// The setting type is the enum's type name with Setting removed, so NLSSetting gives NLS
        /// and APPSetting gives APP, matching XmlTagNls and XmlTagApp used by the setters; the name
        /// argument becomes the second key part.
        /// </summary>
        public static object GetProfileSetting(IDictionary<String, Object> profileSettings, String propertyTypeName, PropertyTypeSetting propId)
        {
            return GetProfileSettingAbstract(profileSettings, propId.GetType().Name.Replace("Setting", ""), propertyTypeName, propId.ToString());
        }
        public static object GetProfileSetting(IDictionary<String, Object> profileSettings, String appName, APPSetting propId)
        {
            return GetProfileSettingAbstract(profileSettings, propId.GetType().Name.Replace("Setting", ""), appName, propId.ToString());
        }
        /// <summary>
        /// For the available setting of entity types and containers, a stored field list reports
        /// true and any other defined non-Boolean value reports false, so callers see a flag;
        /// undefined and Boolean values pass through. Every result goes through SaveClone, so a
        /// cloneable stored value, such as a list, comes back as a copy the caller can change
        /// without altering the dictionary.
        /// </summary>
        protected static object GetProfileSettingAbstract(IDictionary<String, Object> profileSettings, String settingType, String settingTypeName, String propId)
        {
            String specialSetting = null;
            if (SettingType.EntityType.ToString().Equals(settingType))
            {
                specialSetting = EntityTypeSetting.available.ToString();
            }
            else if (SettingType.EntityContainerType.ToString().Equals(settingType))
            {
                specialSetting = EntityContainerSetting.available.ToString();
            }

            Object value = GetProfileSettingCommon(profileSettings, settingType, settingTypeName, propId);

            //Special setting?
            if (specialSetting != null && specialSetting.Equals(propId))
            {
                if (value is IEnumerable)
                {
                    value = true;
                }
                else if (!Value.UNDEFINED.Equals(value) && !(value is Boolean))
                {
                    value = false;
                }
            }
            else if (settingType.Equals(XmlTagAPP))
            {
                return SaveClone(value);
            }

            return SaveClone(value);
        }

        /// <summary>
        /// The NLS and APP setters pass no form-field dictionary and no profile, because
        /// SetProfileSettingAbstract needs those only for entity types and containers; their name
        /// part is empty.
        /// </summary>
        public virtual void SetProfileNlsSetting(IDictionary<String, Object> profileSettings, UIProfileNlsSetting nlsSetting, Object value)
        {
            SetProfileSettingAbstract(profileSettings, null, XmlTagNls, "", nlsSetting.ToString(), value, null);
        }
        public virtual void SetProfileAppSetting(IDictionary<String, Object> profileSettings, UIProfileAppSetting appSetting, Object value)
        {
            SetProfileSettingAbstract(profileSettings, null, XmlTagApp, "", appSetting.ToString(), value, null);
        }
        public static object GetProfileSetting(IDictionary<String, Object> profileSettings, String nlsName, NLSSetting propId)
        {
            return GetProfileSettingAbstract(profileSettings, propId.GetType().Name.Replace("Setting", ""), nlsName, propId.ToString());
        }

        public static object GetProfileSetting(IDictionary<String, Object> profileSettings, String entityTypeName, EntityTypeSetting propId)
        {
            return GetProfileSettingAbstract(profileSettings, propId.GetType().Name.Replace("Setting", ""), entityTypeName, propId.ToString());
        }
        public static object GetProfileSetting(IDictionary<String, Object> profileSettings, String entityContainerName, EntityContainerSetting propId)
        {
            return GetProfileSettingAbstract(profileSettings, propId.GetType().Name.Replace("Setting", ""), entityContainerName, propId.ToString());
        }
        #endregion

        #region Special setter methods for ProfileXmlSerializer's UIProfile
        /// <summary>
        /// Updates an XML node for the persistence.
        /// </summary>
        /// <param name="xmlRoot">Root node of a profile XML document.</param>
        /// <param name="uiProfileIdentifier">
        /// Identifier of the profile in case the profile is renamed.
        /// </param>
        /// <param name="profileSettings"></param>
        /// <param name="formFieldSettings"></param>
        /// <param name="uiProfile"></param>
        private void UpdateProfileXml(XmlNode xmlRoot, String uiProfileIdentifier, IDictionary<String, Object> profileSettings, IDictionary<String, Object> formFieldSettings, IUIProfile uiProfile)
        {
            // The old profile element is detached, deep-cloned and stripped of every child and
            // attribute, so the rebuilt element keeps only its name and namespace and is appended
            // as the last child of the root. A profile element has to exist under the root for
            // this to work.
            XmlNode profileNode = XmlUtil.GetChildElement(xmlRoot, ImplConstants.XmlTagUIProfile);
            xmlRoot.RemoveChild(profileNode);
            profileNode = profileNode.CloneNode(true);
            profileNode.RemoveAll();
            xmlRoot.AppendChild(profileNode);

            // Setting the name from the identifier carries a renamed profile into the XML.
            XmlUtil.SetAttributeValue(profileNode, ImplConstants.XmlAttName, uiProfileIdentifier);
            // Nodes that the writers schedule for deletion are collected here and removed only
            // after every setting has been written.
            ArrayList toBeDeleted = new ArrayList();
            foreach (KeyValuePair<String, Object> pair in profileSettings)
            {
                UpdateEntitySettingXml(profileNode, pair.Key.ToString(), pair.Value, toBeDeleted, uiProfile, formFieldSettings);
            }

            DeleteXmlNodes(toBeDeleted);
        }

        /// <summary>
        /// Create a Hashtable consisting of key/ArrayList of type String pairs
        /// from a value and another Object representing all available and all
        /// attributes for an UIProfile setting. The list in the Hashtable with key "" will
        /// contain all String attributes sorted according to the structure of
        /// "allAttributes". All attributes both in "allAttributes" and
        /// "available" will appear in the Hashtable key for the attributes prefix.
        /// </summary>
        /// <param name="settingType">Type of setting (EntityType/EvContType/APP/NLS).</param>
        /// <param name="settingTypeName">Name of a EntityType or EntityContainerType (if applicable).</param>
        /// <param name="allAvailable">All available attributes of the setting.</param>
        /// <param name="allAttributes">
        /// The complete list of a profile setting attribute structure, ordered before
        /// the available attributes.
        /// </param>
        private static Hashtable CreateAttributeListsWithSortOrder(String settingType, String settingTypeName, Object allAvailable, Object allAttributes)
        {
            // Example: allAttributes [Search|a, b] and allAvailable [b, c] give the default
            // cluster [b, c] and the Search cluster [a]. Ordered attributes come first, then
            // available ones not seen yet, and each name appears once per cluster. The default
            // cluster exists even when neither input is enumerable.
            Hashtable clusters = new Hashtable();
            // Mirrors clusters with one set per cluster, used to reject duplicate names without
            // scanning the lists.
            Hashtable track = new Hashtable();
            clusters.Add("", new ArrayList()); //Mandatory to have a default cluster
            if (allAttributes is IEnumerable)
            {
                foreach (String attr in (IEnumerable)allAttributes)
                {
                    String cluster = "";
                    String value = attr;
                    // Only the first separator splits, so a|b|c files b|c under cluster a.
                    int loc = attr.IndexOf(DmsPrefixSep);
                    if (loc >= 0)
                    {
                        cluster = attr.Substring(0, loc);
                        value = attr.Substring(loc + 1);
                    }
                    IList list = (IList)clusters[cluster];
                    if (list == null)
                    {
                        list = new ArrayList();
                        clusters[cluster] = list;
                    }
                    Hashtable clusterTrack = (Hashtable)track[cluster];
                    if (clusterTrack == null)
                    {
                        clusterTrack = new Hashtable();
                        track[cluster] = clusterTrack;
                    }
                    if (!clusterTrack.Contains(value))
                    {
                        clusterTrack.Add(value, null);
                        list.Add(value);
                    }
                }
            }

            if (allAvailable is IEnumerable)
            {
                foreach (String attr in (IEnumerable)allAvailable)
                {
                    String cluster = "";
                    String value = attr;
                    int loc = attr.IndexOf(DmsPrefixSep);
                    if (loc >= 0)
                    {
                        cluster = attr.Substring(0, loc);
                        value = attr.Substring(loc + 1);
                    }
                    IList list = (IList)clusters[cluster];
                    if (list == null)
                    {
                        list = new ArrayList();
                        clusters[cluster] = list;
                    }
                    Hashtable clusterTrack = (Hashtable)track[cluster];
                    if (clusterTrack == null)
                    {
                        clusterTrack = new Hashtable();
                        track[cluster] = clusterTrack;
                    }
                    if (!clusterTrack.Contains(value))
                    {
                        clusterTrack.Add(value, null);
                        list.Add(value);
                    }
                }
            }

            return clusters;
        }

        /// <summary>
        /// Falls back to the default cluster when no cluster carries the dialog type's name, so
        /// unprefixed fields apply to every form type.
        /// </summary>
        private static IEnumerable GetAttributeList(Hashtable allAttributeLists, String key)
        {
            Object o = allAttributeLists[key];
            if (o == null)
            {
                o = allAttributeLists[""];
            }
            return (IEnumerable)o;
        }

        /// <summary>
        /// Reads a dialog-level setting such as the unset flag, and returns Value.UNDEFINED when
        /// the key was never set.
        /// </summary>
        private Object GetFormSettingGeneric(String settingType, String settingTypeName, String dialogType, String propId, IDictionary<String, Object> formFieldSettings)
        {
            String key = MakeFormSettingKey(settingType, settingTypeName, dialogType, propId);
            Object value = (formFieldSettings.ContainsKey(key)) ? formFieldSettings[key] : Value.UNDEFINED;
            return value;
        }

        /// <summary>
        /// Writes val as a type attribute plus either a value attribute or a nested value element,
        /// the layout GetValueFromXmlNode reads back. Any earlier value child is removed first, so
        /// a node switching from a list to a scalar keeps no stale entries.
        /// </summary>
        private void SetValueInXmlNode(XmlNode xmlNode, Object val)
        {
            XmlUtil.RemoveChildElement(xmlNode, ImplConstants.XmlTagValue);
            // Strings and null carry no type attribute, which GetValueFromXmlNode treats as
            // String.
            if ((val == null) || (val is String))
            {
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, null);
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, val);
                return;
            }

            // Dictionaries are tested before general enumerables because a dictionary also
            // enumerates; each entry becomes a property child named by its key, written
            // recursively.
            if ((val is IDictionary) || (val is System.Collections.Specialized.StringDictionary))
            {
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "Dictionary");
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, null);
                XmlNode xmlValue = XmlUtil.CreateChildElement(xmlNode, ImplConstants.XmlTagValue);
                foreach (DictionaryEntry entry in (IEnumerable)val)
                {
                    XmlNode xml = XmlUtil.CreateChildElement(xmlValue, ImplConstants.XmlTagProperty,
                        ImplConstants.XmlAttName, entry.Key.ToString());
                    SetValueInXmlNode(xml, entry.Value);
                }
            }
            else if (val is IEnumerable)
            { //Reordering a String should not be possible
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "Array");
                XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, null);
                XmlNode xmlValue = XmlUtil.CreateChildElement(xmlNode, ImplConstants.XmlTagValue);
                // Array items are named 1, 2, 3 in enumeration order; the reader ignores these
                // names and relies on child order.
                int nr = 1;
                foreach (Object o in (IEnumerable)val)
                {
                    XmlNode xml = XmlUtil.CreateChildElement(xmlValue, ImplConstants.XmlTagProperty,
                        ImplConstants.XmlAttName, (nr++).ToString());
                    SetValueInXmlNode(xml, o);
                }
            }
            else
            {
                if (val is AlraVia.Customization.Model.Project.Xml.SortOrdering)
                {
                    AlraVia.Customization.Model.Project.Xml.SortOrdering so = (AlraVia.Customization.Model.Project.Xml.SortOrdering)val;
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, typeof(AlraVia.Customization.Model.Project.Xml.SortOrdering).Name);
                    // A sort ordering is written as (field,Direction); the reader splits on the
                    // parentheses and the comma and takes the second and third pieces.
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, "(" + so.FieldName + "," + so.Direction.ToString() + ")");
                }
                else if (val is AlraVia.Customization.Model.Project.Xml.AbstractFormatter)
                {
                    // The runtime type name, for example DateFormatter, is written so the reader
                    // can pick the formatter class by its suffix.
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, val.GetType().Name);
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, ((AlraVia.Customization.Model.Project.Xml.AbstractFormatter)val).Format);
                }
                else if (val is Boolean)
                {
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "Boolean");
                    // Boolean text is lowercased to true or false; Boolean.Parse accepts it in any
                    // case when reading.
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, ((Boolean)val).ToString().ToLower());
                }
                else if (val is DateTime)
                {
                    var dateSep = new DateTimeFormatInfo();
                    dateSep.DateSeparator = DateSeparator;
                    dateSep.TimeSeparator = TimeSeparator;
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "DateTime");
                    // Date-times are converted to UTC and written with a literal +0 offset;
                    // parseDateTime strips that offset, applies it in hours and converts the
                    // result back to local time.
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, ((DateTime)val).ToUniversalTime().ToString(DateTimeFormatString + " +0", dateSep));
                }
                else if (val is ModelDate)
                {
                    var dateSep = new DateTimeFormatInfo();
                    dateSep.DateSeparator = DateSeparator;
                    dateSep.TimeSeparator = TimeSeparator;
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "Date");
                    DateTime timeOfDay = (val as ModelDate).DateTime;
                    // A model date keeps only the month, day and year.
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, timeOfDay.ToString(DateFormatString, dateSep));
                }
                else if (val is TimeSpan)
                {
                    var dateSep = new DateTimeFormatInfo();
                    dateSep.DateSeparator = DateSeparator;
                    dateSep.TimeSeparator = TimeSeparator;
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "Time");
                    // The time span becomes a DateTime built from its ticks and is formatted as
                    // HH:mm:ss, so only the part within one day is written: 25 hours becomes
                    // 01:00:00.
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, new DateTime(((TimeSpan)val).Ticks).ToString(TimeFormatString, dateSep));
                }
                else if (val is Int64 || val is Int32 || val is Int16)
                {
                    // All three integer widths share the Integer type and read back as Int64.
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "Integer");
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, val.ToString());
                }
                else if (val is Decimal)
                {
                    // An explicit period separator keeps written decimals independent of the
                    // current culture.
                    var dndS = new NumberFormatInfo();
                    dndS.NumberDecimalSeparator = DecimalSeparator;
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, "Decimal");
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, ((Decimal)val).ToString(dndS));
                }
                else
                {
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttType, null); //Unknown object leaved to default (Integer for numbers, String for the rest)
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttValue, val);
                }
            }
        } //SetValueInXmlNode

        /// <summary>
        /// Updates the format of a DialogField property in the XmlNode for an UIProfile JAR.
        /// </summary>
        /// <param name="xmlProfilePart">
        /// XML element for a profile.
        /// </param>
        /// <param name="dtString">DialogType.toString().</param>
        /// <param name="fieldName">Name of DB attribute.</param>
        /// <param name="dfsString">DialogFieldSetting.toString().</param>
        /// <param name="val">
        /// Object corresponding to the UIElement property representing the the
        /// DialogFieldSetting where a null value leads to deletion of this setting in the XML
        /// structure. IList and array types are supported additionally as
        /// String .
        /// </param>
        private void UpdateDialogFieldPropertyXml(XmlNode xmlProfilePart, String dtString, String fieldName, String dfsString, Object val)
        {
            if (dfsString.Equals(DialogFieldSetting.visible.ToString()))
            {
                //The 'visible' flag will be saved as 'visibleAttributes[dialogtype]' and similar attributes. These
                //will be processed at the EntityType level.
                return;
            }

            // The property name follows MakeDialogFieldSettingName, for example MandatoryGroupNew
            // for the MandatoryGroup setting on NewRecord, and the entry sits under a PropertyType
            // element named after the field.
            String key = MakeDialogFieldSettingName(dtString, dfsString);

            if (val == null)
            {
                //Delete data
                XmlNode parent = XmlUtil.GetChildElement(xmlProfilePart, ImplConstants.XmlTagPropertyType,
                         ImplConstants.XmlAttName, fieldName);
                if (parent != null)
                {
                    XmlNode xmlNd = XmlUtil.GetChildElement(parent, ImplConstants.XmlTagProperty,
                        ImplConstants.XmlAttName, key);
                    if (xmlNd != null)
                    {
                        parent.RemoveChild(xmlNd);
                    }
                    // After the removal, the PropertyType element goes as well if it has no
                    // children and no value attribute; its name attribute alone does not keep it.
                    RemoveEmptyXmlNode(parent);
                }
            }
            else
            {
                //Create/update data in TARGET
                XmlNode parent = XmlUtil.GetCreateChildElement(xmlProfilePart, ImplConstants.XmlTagPropertyType,
                         ImplConstants.XmlAttName, fieldName);
                // Getting or creating both levels lets a field's first setting build its whole
                // branch.
                XmlNode xmlNd = XmlUtil.GetCreateChildElement(parent, ImplConstants.XmlTagProperty,
                         ImplConstants.XmlAttName, key);
                SetValueInXmlNode(xmlNd, val);
            }
        }

        /// <summary>
        /// Updates the format of a Profile setting as it should be in the JAR.
        /// </summary>
        /// <param name="xmlNode">
        /// Element from the JAR file where additional information may require changes.
        /// </param>
        /// <param name="keyRest">
        /// The rest string for the current key which must consits of multiple
        /// levels of XmlTagProperty.name.
        /// </param>
        /// <param name="val">Value of the setting.</param>
        /// <param name="toBeDeleted">
        /// List of XML nodes scheduled for deletion. It should also be possible 
        /// to pass null to perform a direct deletion.
        /// </param>
        private void UpdateProfileSettingXml(XmlNode xmlNode, String keyRest, Object val, IList toBeDeleted)
        {
            String kr = keyRest;
            // Splitting into at most three pieces peels one tag and name pair off the path and
            // leaves the rest whole for the recursive call. For an APP key whose parts are APP, an
            // empty name, property and fetchLimit, the first level gets or creates the APP element
            // without an attribute name, then recurses on property and fetchLimit, which writes
            // the value node.
            String[] arrayKey = kr.Split((PathSep).ToCharArray(), 3);
            String tagName = arrayKey[0];
            String propertyName = arrayKey[1];
            if (tagName.Equals(ImplConstants.XmlTagProperty))
            {
                // An empty name under a property tag renames the current node, using val as its
                // new name attribute.
                if (propertyName.Equals(""))
                {
                    //This is when the value of a property tag itself is overwritten
                    XmlUtil.SetAttributeValue(xmlNode, ImplConstants.XmlAttName, (String)val);
                    return;
                }
                else if (propertyName.ToLower(CultureInfo.InvariantCulture).Equals("available"))
                {
                    //XML:Special for available where nodes with key "available[xxx]" 
                    //    gets removed if the value is false or undefined.
                    if ((val == null || val.Equals(false) || val == Value.UNDEFINED) && toBeDeleted != null)
                    {
                        toBeDeleted.Add(xmlNode);
                        return;
                    }
                }
                else if (val == Value.UNDEFINED)
                {
                    // An undefined value schedules the matching property node for deletion; the
                    // lookup may give null, which DeleteXmlNodes skips.
                    XmlNode nd = XmlUtil.GetChildElement(xmlNode, tagName, ImplConstants.XmlAttName, propertyName);
                    if (toBeDeleted != null)
                    {
                        toBeDeleted.Add(nd);
                        return;
                    }
                }
                else
                {
                    XmlNode nd = XmlUtil.GetCreateChildElement(xmlNode, tagName,
                        ImplConstants.XmlAttName, propertyName);
                    SetValueInXmlNode(nd, val);
                    return;
                }
            }
            else
            {
                String attributeName = ImplConstants.XmlAttName;
                // An empty name part drops the name attribute from the lookup, which is how the
                // nameless NLS and APP elements written with an empty name are addressed.
                if ("".Equals(propertyName))
                {
                    attributeName = null;
                }
                if (keyRest.EndsWith(PathSep))
                {
                    XmlNode nd = XmlUtil.GetChildElement(xmlNode, tagName,
                        attributeName, propertyName);
                    if (nd != null)
                    {
                        UpdateProfileSettingXml(nd, arrayKey[2], val, toBeDeleted);
                    }
                }
                else if (keyRest.ToLower(CultureInfo.InvariantCulture).EndsWith(PathSep + "available"))
                {
                    if (val == null || val.Equals(false) || val == Value.UNDEFINED)
                    {
                        XmlNode nd = XmlUtil.GetChildElement(xmlNode, tagName, attributeName,
                            propertyName);
                        if (nd != null)
                        {
                            UpdateProfileSettingXml(nd, arrayKey[2], val, toBeDeleted);
                        }
                    }
                    else
                    { //Create these elements regardless
                        XmlNode nd = XmlUtil.GetCreateChildElement(xmlNode, tagName, attributeName,
                            propertyName);
                        UpdateProfileSettingXml(nd, arrayKey[2], val, toBeDeleted);
                    }
                }
                else if (val == Value.UNDEFINED)
                {
                    // Undefined values never create elements; they only walk down existing ones to
                    // reach the node to delete.
                    XmlNode nd = XmlUtil.GetChildElement(xmlNode, tagName,
                        attributeName, propertyName);
                    if (nd != null)
                    {
                        UpdateProfileSettingXml(nd, arrayKey[2], val, toBeDeleted);
                    }
                }
                else
                {
                    XmlNode nd = XmlUtil.GetCreateChildElement(xmlNode, tagName,
                        attributeName, propertyName);
                    UpdateProfileSettingXml(nd, arrayKey[2], val, toBeDeleted);
                }
            }
        }

        /// <summary>
        /// Updates the format of the list for 'fieldNames' attributes to be
        /// visible in a DialogType as it should be in XML JAR.
        /// </summary>
        /// <param name="xmlProfilePart"></param>
        /// <param name="settingType"></param>
        /// <param name="settingTypeName"></param>
        /// <param name="dtString">
        /// DialogType.toString() for the Entity/EvCont type.
        /// </param>
        /// <param name="fieldNames">
        /// List of Strings with the attribute names available.
        /// </param> 
        /// <param name="useVisibility"></param>
        /// <param name="formFieldSettings"></param>
        private void UpdateVisibilityListsXml(XmlNode xmlProfilePart, String settingType, String settingTypeName, String dtString, IEnumerable fieldNames, Object useVisibility, IDictionary<String, Object> formFieldSettings)
        {
            String key;
            // The lists are written only when the dialog type's unset flag is true, which
            // ReadFormSettingsFromXml sets when it found such lists; otherwise all three list
            // nodes are removed. For NewRecord with field a visible, b hidden and c undefined:
            // newRecordAttributes holds a and b, visiblenewRecordAttributes holds a,
            // hiddennewRecordAttributes holds b, and c is in none.
            if (true.Equals(useVisibility))
            {
                ArrayList visible = new ArrayList();
                ArrayList visiblenew = new ArrayList();
                ArrayList hidden = new ArrayList();

                foreach (String attrName in fieldNames)
                {
                    Object vis = UIProfileFieldDescriptorSerializer.GetFormFieldDescriptorSettingGeneric(formFieldSettings, settingType, settingTypeName, dtString, attrName, DialogFieldSetting.visible.ToString());
                    if (true.Equals(vis))
                    {
                        visible.Add(attrName);
                        visiblenew.Add(attrName);
                    }
                    else if (false.Equals(vis))
                    {
                        visible.Add(attrName);
                        hidden.Add(attrName);
                    }
                }

                //Save the XmlNodes
                key = MakeVisibilityListName(dtString, "");
                XmlNode parent = XmlUtil.GetCreateChildElement(xmlProfilePart, ImplConstants.XmlTagProperty,
                         ImplConstants.XmlAttName, key);
                SetValueInXmlNode(parent, visible);
                key = MakeVisibilityListName(dtString, DialogFieldSetting.visible.ToString());
                parent = XmlUtil.GetCreateChildElement(xmlProfilePart, ImplConstants.XmlTagProperty,
                         ImplConstants.XmlAttName, key);
                SetValueInXmlNode(parent, visiblenew);
                key = MakeVisibilityListName(dtString, "hidden");
                parent = XmlUtil.GetCreateChildElement(xmlProfilePart, ImplConstants.XmlTagProperty,
                         ImplConstants.XmlAttName, key);
                SetValueInXmlNode(parent, hidden);
            }
            else
            {
                //Undefine data
                String key1 = MakeVisibilityListName(dtString, "");
                XmlUtil.RemoveChildElement(xmlProfilePart, ImplConstants.XmlTagProperty,
                         ImplConstants.XmlAttName, key1);
                key1 = MakeVisibilityListName(dtString, DialogFieldSetting.visible.ToString());
                XmlUtil.RemoveChildElement(xmlProfilePart, ImplConstants.XmlTagProperty,
                         ImplConstants.XmlAttName, key1);
                key1 = MakeVisibilityListName(dtString, "hidden");
                XmlUtil.RemoveChildElement(xmlProfilePart, ImplConstants.XmlTagProperty,
                         ImplConstants.XmlAttName, key1);
            }
        } //UpdateVisibilityListsXml

        /// <summary>
        /// Updates the format of a profile setting as it should be in the XML
        /// file. This will be accomplished by following the logic in method
        /// updateProfileSettingXml(). Notice that an PropertyType setting for
        /// an UIProfile can be handled as a Profile setting only but that an
        /// DialogField is of another class and must be handled separately as it requests
        /// more effective internal storing methods.
        /// </summary>
        /// <param name="xmlProfile">
        /// The root node of an UIProfile specific xml file.
        /// </param> 
        /// <param name="key">
        /// The requested path to change. This is the complete path including
        /// the root node structure.
        /// </param>
        /// <param name="val">Object representating the new value for some kind of setting.</param>
        /// <param name="toBeDeleted">
        /// List of XML nodes scheduled for deletion. Ot should also be possible 
        /// to pass null to perform a direct deletion.
        /// </param>
        /// <param name="uiProfile"></param>
        /// <param name="formFieldSettings"></param>
        private void UpdateEntitySettingXml(XmlNode xmlProfile, String key,
        Object val, IList toBeDeleted,
        IUIProfile uiProfile, IDictionary<String, Object> formFieldSettings)
        {
            // Parts 0, 1 and 3 of the key are the setting type, the entity name and the property
            // name, so keys need at least four parts, the shape MakeProfileSettingKey builds.
            String[] arrayKeyRoot = key.Split((PathSep).ToCharArray());
            String t = arrayKeyRoot[0];
            String n = arrayKeyRoot[1];
            String p = arrayKeyRoot[3];
            IDictionary<String, Object> pss = (uiProfile as UIProfileEx).ProfileSettings;
            IEnumerable dialogTypes = null;
            String enabledSettingName = null;
            String visibleSettingName = null;
            if (SettingType.EntityType.ToString().Equals(t))
            {
                dialogTypes = entityTypeFormTypes;
                enabledSettingName = EntityTypeSetting.available.ToString();
                visibleSettingName = EntityTypeSetting.visiblenewAttributes.ToString();
            }
            else if (SettingType.EntityContainerType.ToString().Equals(t))
            {
                dialogTypes = entityContainerTypeFormTypes;
                enabledSettingName = EntityContainerSetting.available.ToString();
                visibleSettingName = EntityContainerSetting.visiblesaveAttributes.ToString();
            }

            // For entity types and containers, a setting other than available is written only
            // while that entity's available value is neither null, false nor undefined, so
            // settings of a disabled entity are not written.
            if (enabledSettingName != null)
            {
                if (!enabledSettingName.Equals(p))
                {
                    Object availableObj = GetProfileSettingCommon(pss, t, n, enabledSettingName);

                    if ((availableObj != null) && (!false.Equals(availableObj)) && (availableObj != Value.UNDEFINED))
                    { //Only change if the element is available
                        UpdateProfileSettingXml(xmlProfile, key, val, toBeDeleted);
                    }
                    return;
                }
                else if (val != null && !false.Equals(val) && val != Value.UNDEFINED)
                {
                    //Special treatment of the 'enabledSettingName'
                    Object visibleObj = GetProfileSettingCommon(pss, t, n, visibleSettingName);
                    Hashtable dlgattrs = CreateAttributeListsWithSortOrder(t, n, val, visibleObj);
                    // The entity element is fetched or created by tag and name, and all
                    // dialog-type data is written beneath it.
                    XmlNode tNode = XmlUtil.GetCreateChildElement(xmlProfile, t,
                             ImplConstants.XmlAttName, n);
                    foreach (Object av in dialogTypes)
                    {
                        IList attrLst = (IList)GetAttributeList(dlgattrs, av.ToString());

                        //Change additionally visible and hidden flags
                        //The general profile settings are NOT affected.
                        Object visObj = GetFormSettingGeneric(t, n, av.ToString(), DialogSetting.unset.ToString(), formFieldSettings);
                        // The value passed in is the dialog type's unset flag; only true makes the
                        // visibility lists get rewritten.
                        UpdateVisibilityListsXml(tNode, t, n, av.ToString(), attrLst, visObj, formFieldSettings);

                        // Field settings are written in enum order for each field of the cluster,
                        // and a null value removes that field's property node.
                        foreach (UIProfileFormFieldSetting fieldsetting in Enum.GetValues(typeof(UIProfileFormFieldSetting)))
                        {
                            foreach (String fldName in attrLst)
                            {
                                Object sOrder = UIProfileFieldDescriptorSerializer.GetFormFieldDescriptorSettingGeneric(formFieldSettings, t, n, av.ToString(), fldName, fieldsetting.ToString());
                                UpdateDialogFieldPropertyXml(tNode, av.ToString(), fldName, fieldsetting.ToString(), sOrder);
                            }
                        }
                    }
                    return;
                }
            }
            else
            {
                //Special treatment of the 'APP' node
                if (t.Equals(ImplConstants.XmlTagAPP))
                {
                    UpdateProfileSettingXml(xmlProfile, key, val, toBeDeleted);
                    return;
                }
            }

            // Reached for setting types other than entity types and containers, and for a false,
            // null or undefined available value, which UpdateProfileSettingXml turns into a
            // scheduled deletion of the entity element.
            UpdateProfileSettingXml(xmlProfile, key, val, toBeDeleted);
        }

        private void DeleteXmlNodes(IList xmlNodeList)
        {
            // Null entries and nodes already detached are skipped, so a node listed twice is
            // removed once.
            foreach (XmlNode xmlNd in xmlNodeList)
            {
              if (xmlNd != null)
              {
                  XmlNode parent = xmlNd.ParentNode;
                  if (parent != null)
                  {
                      parent.RemoveChild(xmlNd);
                  }
              }
            }
        }
        #endregion

        #region Profile method proxies

        /// <summary>
        /// Return an ICollection of known profile setting names for a setting type.
        /// WARNING: may return null and thus requires evaluation before traversal!
        /// </summary>
        /// <param name="settingType">
        /// The SettingType where SettingType.EntityType means the
        /// setting names for all known EntityType names and
        /// SettingType.EntityContainerType means the setting names
        /// for all known EntityContainerType names.
        /// </param>
        public virtual ICollection<String> GetProfileSettingNames(SettingType settingType, IUIProfile uiProfile)
        {
            ICollection<String> value = null;
            UIProfileEx uiProfileEx = uiProfile as UIProfileEx;
            // Reads ProfileIdentifiers directly; a setting type with no entry gives null through
            // TryGetValue.
            IDictionary<SettingType, ICollection<String>> st2names = uiProfileEx.ProfileIdentifiers;
            st2names.TryGetValue(settingType, out value);
            return value;
        }
        #endregion

        #region XML data retrieval methods

        public XmlNode GetXmlNode(IEntity entity)
        {
            // The element named by the lowercased XmlTagRoot is fetched or created in the entity's
            // persistence document, with the null XmlTemplate passed along.
            XmlDocument persistenceObject = GetCreatePersistenceObject(entity);
            //Template parameter not needed as we unpacked externalized structures (inital writing)
            XmlNode xmlProfilePart = XmlUtil.GetCreateChildElement(persistenceObject, XmlTagRoot.ToLower(CultureInfo.InvariantCulture), XmlTemplate);
            return xmlProfilePart;
        }

        public XmlNode XmlTemplate
        {
            get
            {
                return null; //No template to insert
            }
        }
        #endregion
        #region "All" helper methods in category order

        /// <summary>
        /// Builds a four-part key from the setting type, the setting name, the property tag and the
        /// property id; with the empty name that NLS and APP use, the second part is empty.
        /// </summary>
        private static String MakeProfileSettingKey(String settingType, String settingTypeName, String propId)
        {
            String[] keys = new String[] { settingType, settingTypeName, XmlTagProperty, propId };
            return XmlUtil.MakePath(keys, PathSep);
        }

        /// <summary>
        /// Get the profile setting or undefined value no custom setting is
        /// found.
        /// </summary>
        protected static Object GetProfileSettingCommon(IDictionary<String, Object> profileSettings, String settingType, String settingTypeName, String propId)
        {
            // Missing keys read as Value.UNDEFINED rather than null, so a stored null stays
            // distinct from a setting that was never made.
            String key = MakeProfileSettingKey(settingType, settingTypeName, propId);
            Object value = (profileSettings.ContainsKey(key)) ? profileSettings[key] : Value.UNDEFINED;
            return value;
        }

        private String MakeFormFieldDescriptorSettingKey(String settingType, String settingTypeName,
            String dialogType, String fieldName, String propId)
        {
            // Eight parts: the setting type and name, the dialog-type tag and dialog type, the
            // property-type tag and field name, then the property tag and id.
            String[] keys = new String[] { settingType, settingTypeName,
      XmlTagDialogType, dialogType, XmlTagPropertyType, fieldName,
      XmlTagProperty, propId };
            return XmlUtil.MakePath(keys, PathSep);
        }

        /// <summary>
        /// Tries to clone a value and return a new object if possible or the
        /// object itself if cloning is not supported. Shallow copy.
        /// </summary>
        private static Object SaveClone(Object obj)
        {
            // Only ICloneable values are copied, and how deep depends on their Clone; an ArrayList
            // is copied shallowly, so its items stay shared.
            if (obj is ICloneable)
            {
                return ((ICloneable)obj).Clone();
            }
            return obj;
        }

        /// <summary>
        /// Returns the list to store after adding val, or null when val is already present, which
        /// callers read as no change. A mutable list is extended in place unless copyList is set; a
        /// fixed-size or read-only list, or any other collection, is first copied into an
        /// ArrayList. A single value becomes a two-item list, so a plus b gives [a, b], and an
        /// undefined value gives [b].
        /// </summary>
        private static Object AddToList(Object listAsObject, Object val, Boolean copyList)
        {
            Object tempObject = listAsObject;

            //Make sure value is added to end of list if missing
            if (tempObject is IList && !(tempObject is string))
            {
                IList tempList = (IList)tempObject;
                if (!(tempList.Contains(val)))
                {
                    if ((tempList.IsFixedSize || tempList.IsReadOnly) || copyList)
                    {
                        tempList = new ArrayList(tempList);
                    }
                    // The added value is cloned when cloneable, so later changes to the caller's
                    // object do not reach the stored list.
                    tempList.Add(SaveClone(val));
                    return tempList;
                }
            }
            else if (tempObject is ICollection && !(tempObject is string))
            {
                ICollection tempCollection = (ICollection)tempObject;
                IList tempList = new ArrayList(tempCollection);
                if (!(tempList.Contains(val)))
                {
                    tempList.Add(SaveClone(val));
                    return tempList;
                }
            }
            else
            {
                if (tempObject == Value.UNDEFINED)
                {
                    return new ArrayList(new object[] { SaveClone(val) });
                }
                else if (!(val.Equals(tempObject)))
                {
                    return new ArrayList(
                        new object[] { tempObject, SaveClone(val) });
                    //One single non cloneable object can never be a list!
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the profile setting to a new value and returns true if the
        /// setting has been changed.
        /// </summary>
        protected static Boolean SetProfileSettingCommon(IDictionary<String, Object> profileSettings, String settingType, String settingTypeName, String propId, Object propVal)
        {
            Boolean result = false;
            String key = MakeProfileSettingKey(settingType, settingTypeName, propId);
            Object old = (profileSettings.ContainsKey(key)) ? profileSettings[key] : Value.UNDEFINED;
            // Change is judged with Equals against the old value, which is Value.UNDEFINED when
            // the key is absent. A new list instance therefore counts as changed even with equal
            // items, and null is stored over any non-null old value, including a missing one.
            if ((propVal == null && propVal != old) || (propVal != null && !(propVal.Equals(old))))
            {
                profileSettings[key] = propVal;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Add a profile setting value, if it not already exist, to a profile setting.
        /// </summary>
        public static Boolean AddProfileSettingValueCommon(IDictionary<String, Object> profileSettings, string settingType, string settingTypeName, String propId, Object val)
        {
            Boolean result = false;
            // A Boolean available flag counts as no list, so the first field added replaces the
            // flag with a one-item list.
            Object listAsObject = GetProfileSettingCommon(profileSettings, settingType, settingTypeName, propId);
            // Reset the available flag/setting in case of boolean as result to the object.
            if (propId == "available" && listAsObject is Boolean)
                listAsObject = Value.UNDEFINED;
            // When AddToList extends the stored list in place and returns that same instance,
            // SetProfileSettingCommon sees no change, yet the list already holds the value and
            // true is returned.
            Object toPersist = AddToList(listAsObject, val, false);
            if (toPersist != null)
            {
                SetProfileSettingCommon(profileSettings, settingType, settingTypeName, propId, toPersist);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Sets the format of a DialogField setting.
        /// </summary>
        /// <param name="dialogType"></param>
        /// <param name="fieldName"></param>
        /// <param name="propId"></param>
        /// <param name="propVal"></param>
        /// <param name="entityTypeIdentifier"></param>
        /// <param name="profileSettings"></param>
        /// <param name="formFieldSettings"></param>
        public virtual void SetFormFieldDescriptorSetting(IDictionary<String, Object> profileSettings, IDictionary<String, Object> formFieldSettings, String entityTypeIdentifier, EntityTypeDialogType dialogType, String fieldName, DialogFieldSetting propId, Object propVal)
        {
            // The setting type is the dialog-type enum's type name with
            // ImplConstants.XmlTagDialogType removed; the other key parts are the arguments as
            // strings.
            SetFormFieldDescriptorSettingGeneric(profileSettings, formFieldSettings, dialogType.GetType().Name.Replace(ImplConstants.XmlTagDialogType, ""), entityTypeIdentifier, dialogType.ToString(), fieldName, propId.ToString(), propVal);
        }

        /// <summary>
        /// Stores one field setting under its eight-part key and returns whether the value differed
        /// from the old one. A null for a key never set counts as a change without being stored,
        /// and Value.UNDEFINED is stored as a value rather than removing the key. On a change, any
        /// value other than Value.UNDEFINED, null included, also adds the field to the entity's
        /// available list.
        /// </summary>
        private bool SetFormFieldDescriptorSettingGeneric(IDictionary<String, Object> profileSettings, IDictionary<String, Object> formFieldSettings, String settingType, String settingTypeName, String dialogType, String fieldName, String propId, Object propVal)
        {
            bool result = false;
            String key = MakeFormFieldDescriptorSettingKey(settingType, settingTypeName, dialogType, fieldName, propId);
            Object old = (formFieldSettings.ContainsKey(key)) ? formFieldSettings[key] : Value.UNDEFINED;

            if ((propVal == null && propVal != old) || (propVal != null && !(propVal.Equals(old))))
            {
                if (propVal != null || (propVal == null && formFieldSettings.ContainsKey(key)))
                {
                    formFieldSettings[key] = SaveClone(propVal);
                }
                result = true;

                //Should a DialogField be added to the list of all selected fields for an entityType/entityContainerType?
                if (propVal != Value.UNDEFINED)
                {
                    AddProfileSettingValueCommon(profileSettings, settingType, settingTypeName,
                        "available", fieldName);
                }
            }
            return result;
        }

        /// <summary>
        /// Enabling passes null for every dialog type and field setting, which adds the field to
        /// the available list without storing values; disabling passes Value.UNDEFINED, which marks
        /// each already stored key undefined and leaves the available list alone.
        /// </summary>
        private void SetDialogFieldAvailable(IDictionary<String, Object> profileSettings, IDictionary<String, Object> formFieldSettings, String settingType, String settingTypeName, IEnumerable dialogTypes, String fieldName, Boolean available)
        {
            if (available)
            {
                foreach (Object o in dialogTypes)
                {
                    foreach (UIProfileFormFieldSetting dfs in Enum.GetValues(typeof(UIProfileFormFieldSetting)))
                    {
                        SetFormFieldDescriptorSettingGeneric(profileSettings, formFieldSettings, settingType, settingTypeName, o.ToString(), fieldName, dfs.ToString(), null);
                    }
                }
            }
            else
            {
                foreach (Object o in dialogTypes)
                {
                    foreach (UIProfileFormFieldSetting dfs in Enum.GetValues(typeof(UIProfileFormFieldSetting)))
                    {
                        SetFormFieldDescriptorSettingGeneric(profileSettings, formFieldSettings, settingType, settingTypeName, o.ToString(), fieldName, dfs.ToString(), Value.UNDEFINED);
                    }
                }
            }
        }

        private void SetDialogFieldsAvailable(IDictionary<String, Object> profileSettings, IDictionary<String, Object> formFieldSettings, String settingType, String settingTypeName, IEnumerable dialogTypes, IEnumerable fieldNames, Boolean available)
        {
            // A null field list leaves everything unchanged.
            if (fieldNames != null)
            {
                foreach (String fieldName in fieldNames)
                {
                    SetDialogFieldAvailable(profileSettings, formFieldSettings, settingType, settingTypeName, dialogTypes, fieldName, available);
                }
            }
        }

        /// <summary>
        /// Six parts: the setting type and name, the dialog-type tag and dialog type, then the
        /// property tag and id; used for dialog-level flags such as unset.
        /// </summary>
        private static String MakeFormSettingKey(String settingType, String settingTypeName, String dialogType, String propId)
        {
            String[] keys = new String[] { settingType, settingTypeName, XmlTagDialogType, dialogType, XmlTagProperty, propId };
            return XmlUtil.MakePath(keys, PathSep);
        }

        /// <summary>
        /// Sets the format of a DialogType setting for a specific EntityType and returns true if
        /// the setting has been changed.
        /// </summary>
        /// <param name="dialogType"></param>
        /// <param name="propId"></param>
        /// <param name="propVal"></param>
        /// <param name="formFieldSettings"></param>
        private static Boolean SetFormSettingGeneric(IDictionary<String, Object> formFieldSettings, String settingType, String settingTypeName, String dialogType, String propId, Object propVal)
        {
            Boolean result = false;
            // Same change rule as SetFormFieldDescriptorSettingGeneric, but the available list is
            // never touched.
            String key = MakeFormSettingKey(settingType, settingTypeName, dialogType, propId);
            Object old = (formFieldSettings.ContainsKey(key)) ? formFieldSettings[key] : Value.UNDEFINED;

            if ((propVal == null && propVal != old) || (propVal != null && !(propVal.Equals(old))))
            {
                if (propVal != null || (propVal == null && formFieldSettings.ContainsKey(key)))
                {
                    formFieldSettings[key] = SaveClone(propVal);
                }
                result = true;
            }
            return result;
        }

        #endregion

        #region Profile method implementations (see class hierarchy for documentation)

        /// <summary>
        /// Parses a date-time written by SetValueInXmlNode. The written layout holds no minus sign,
        /// so the last plus or minus starts an hour offset: for a value at 10:00:00 ending in +2,
        /// two hours are subtracted and 08:00:00 is converted from UTC to local time. If a part
        /// fails to parse, or there is no sign and the text fails, DateTime.Parse with the current
        /// culture is the last try and may throw.
        /// </summary>
        private static DateTime parseDateTime(String strDt, String dateSeparator, String timeSeparator)
        {
            Object dtS = null;

            var targTD = new DateTimeFormatInfo();
            targTD.DateSeparator = dateSeparator;
            targTD.TimeSeparator = timeSeparator;

            //Timezone converter must skip the timezone information before the DateTime.parse(String)
            int lDtZone = strDt.LastIndexOfAny(new char[] { '-', '+' });
            if (lDtZone >= 0)
            {
                String noTimeZone = strDt.Substring(0, lDtZone);
                String timeZone = strDt.Substring(lDtZone);
                var tzOffset = 0;
                DateTime? tzDt = null;
                try
                {
                    tzOffset = int.Parse(timeZone);
                    tzDt = DateTime.Parse(noTimeZone, targTD);

                }
                catch (Exception)
                {
                }
                if (tzDt != null)
                {
                    tzDt = ((DateTime)tzDt).AddHours(-tzOffset);
                    dtS = TimeZone.CurrentTimeZone.ToLocalTime((DateTime)tzDt);
                }
            }
            else
            {
                try
                {
                    dtS = DateTime.Parse(strDt, targTD);
                }
                catch (Exception)
                {
                }
            }
            if (dtS == null)
            {
                dtS = DateTime.Parse(strDt); //Last resort exception risk
            }
            return (DateTime)dtS;
        } //parseDateTime

        /// <summary>
        /// Rebuilds a value from the type and value attributes written by SetValueInXmlNode,
        /// choosing a branch by how the type text ends. A missing type, or one ending in String,
        /// returns the raw text, null included; other types parse an absent value as empty text,
        /// and a type that matches no branch returns the raw text.
        /// </summary>
        private Object GetValueFromXmlNode(XmlNode xmlNode)
        {
            String type = XmlUtil.GetAttributeValue(xmlNode, XmlAttType);
            String value = XmlUtil.GetAttributeValue(xmlNode, XmlAttValue);
            Object result = null;
            if (type == null || type.EndsWith("String"))
            {
                result = value;
                //Same behaviour
                return result;
            }
            result = value;
            if (value == null)
            {
                value = "";
            }
            // Only property children count, and a repeated key makes Hashtable.Add throw.
            if (type.EndsWith("Dictionary"))
            {
                IDictionary dict = new Hashtable();
                XmlNode xmlListNode = XmlUtil.GetChildElement(xmlNode, XmlTagValue);
                foreach (XmlNode xml in xmlListNode.ChildNodes)
                {
                    if (xml.Name.Equals(XmlTagProperty))
                    {
                        Object temp = GetValueFromXmlNode(xml);
                        String strKey = XmlUtil.GetAttributeValue(xml, XmlAttName);
                        dict.Add(strKey, temp);
                    }
                }
                result = dict;
            }
            else if (type.EndsWith("Array"))
            {
                // Items come back in child order; the numeric names written on save are ignored.
                IList list = new ArrayList();
                XmlNode xmlListNode = XmlUtil.GetChildElement(xmlNode, XmlTagValue);
                foreach (XmlNode xml in xmlListNode.ChildNodes)
                {
                    if (xml.Name.Equals(XmlTagProperty))
                    {
                        Object temp = GetValueFromXmlNode(xml);
                        list.Add(temp);
                    }
                }
                result = list;
            }
            else if (type.EndsWith("SortOrdering"))
            {
                // Splitting (f,Descending) on the delimiters yields an empty piece, f, Descending
                // and another empty piece, so pieces 1 and 2 are the field and the direction; an
                // unknown direction reads as Ascending.
                String[] valueParts = value.Split(new char[] { '(', ',', ')' });
                if (AlraVia.Customization.Model.Project.Xml.SortingDirection.Ascending.ToString().Equals(valueParts[2]))
                {
                    result = new AlraVia.Customization.Model.Project.Xml.SortOrdering(valueParts[1], AlraVia.Customization.Model.Project.Xml.SortingDirection.Ascending);
                }
                else if (AlraVia.Customization.Model.Project.Xml.SortingDirection.Descending.ToString().Equals(valueParts[2]))
                {
                    result = new AlraVia.Customization.Model.Project.Xml.SortOrdering(valueParts[1], AlraVia.Customization.Model.Project.Xml.SortingDirection.Descending);
                }
                else if (AlraVia.Customization.Model.Project.Xml.SortingDirection.AscendingCaseInsensitive.ToString().Equals(valueParts[2]))
                {
                    result = new AlraVia.Customization.Model.Project.Xml.SortOrdering(valueParts[1], AlraVia.Customization.Model.Project.Xml.SortingDirection.AscendingCaseInsensitive);
                }
                else if (AlraVia.Customization.Model.Project.Xml.SortingDirection.DescendingCaseInsensitive.ToString().Equals(valueParts[2]))
                {
                    result = new AlraVia.Customization.Model.Project.Xml.SortOrdering(valueParts[1], AlraVia.Customization.Model.Project.Xml.SortingDirection.DescendingCaseInsensitive);
                }
                else
                {
                    result = new AlraVia.Customization.Model.Project.Xml.SortOrdering(valueParts[1], AlraVia.Customization.Model.Project.Xml.SortingDirection.Ascending); //Default
                }
            }
            else if (type.EndsWith("Formatter"))
            {
                // DateTimeFormatter also ends with TimeFormatter, so it has to be tested before
                // TimeFormatter; an unrecognised formatter name leaves the raw text as the result.
                if (type.EndsWith("DateFormatter"))
                    result = new AlraVia.Customization.Model.Project.Xml.DateFormatter(value);

                else if (type.EndsWith("DateTimeFormatter"))
                    result = new AlraVia.Customization.Model.Project.Xml.DateTimeFormatter(value);

                else if (type.EndsWith("TimeFormatter"))
                    result = new AlraVia.Customization.Model.Project.Xml.TimeFormatter(value);

                else if (type.EndsWith("IntegerFormatter"))
                    result = new AlraVia.Customization.Model.Project.Xml.IntegerFormatter(value);

                else if (type.EndsWith("DecimalFormatter"))
                    result = new AlraVia.Customization.Model.Project.Xml.DecimalFormatter(value);
            }

            else if (type.EndsWith("Boolean"))
            {
                result = Boolean.Parse(value);
            }
            else if (type.EndsWith("DateTime"))
            {
                // DateTime is tested before Date and Time because both are suffixes of it.
                result = parseDateTime(value, DateSeparator, TimeSeparator);
            }
            else if (type.EndsWith("Date"))
            {
                var dateSep = new DateTimeFormatInfo();
                dateSep.DateSeparator = DateSeparator;
                dateSep.TimeSeparator = TimeSeparator;
                result = new ModelDate(DateTime.Parse(value, dateSep));
            }
            else if (type.EndsWith("Time"))
            {
                // Time text goes to TimeSpan.Parse, which takes the HH:mm:ss form written on save.
                result = TimeSpan.Parse(value);
            }
            else if (type.EndsWith("Integer"))
            {
                // Every Integer reads back as Int64, whatever width was written.
                result = Int64.Parse(value);
            }
            else if (type.EndsWith("Decimal"))
            {
                var ndS = new NumberFormatInfo();
                ndS.NumberDecimalSeparator = DecimalSeparator;
                // Surrounding whitespace is trimmed and a period is taken as the decimal
                // separator.
                String value3 = value.Trim();
                Decimal dec = Decimal.Parse(value3, ndS);
                result = dec;
            }
            return result;
        }

        /// <summary>
        /// Updates an UIProfileEx-object with values from the XML data provided
        /// by the persistence layer.
        /// </summary>
        /// <param name="xmlNode">
        /// Root node of a UIProfile or one of its child nodes.
        /// </param>
        /// <param name="keyPrefix">
        /// The prefix for the current key which must consits of multiple levels
        /// of XmlTagProperty.name.
        /// </param>
        /// <param name="uiProfile"></param>
        private void ReadProfileSettingsFromXml(XmlNode xmlNode, String keyPrefix, IUIProfile uiProfile)
        {
            // Walks an element recursively. Each property child becomes a profile setting whose
            // key joins the prefix, this element's tag and name, the property tag and the property
            // name; any other child recurses with the prefix extended by this element's tag and
            // name. Under an EntityType named X, property p is stored as EntityType, X, property,
            // p, the four-part shape MakeProfileSettingKey builds; a PropertyType child adds its
            // tag and name before property.
            String t = xmlNode.Name;
            String n = XmlUtil.GetAttributeValue(xmlNode, XmlAttName);
            UIProfileEx uiProfileEx = uiProfile as UIProfileEx;
            IDictionary<String, Object> pss = uiProfileEx.ProfileSettings;
            foreach (XmlNode xmlNd in xmlNode.ChildNodes)
            {
                String t2 = xmlNd.Name;
                String n2 = XmlUtil.GetAttributeValue(xmlNd, XmlAttName);
                if (t2.Equals(XmlTagProperty))
                {
                    if (!FieldDescriptorKeys.Contains(n2))
                    {
                        String key;
                        if (keyPrefix.Equals(""))
                        {
                            String[] keys = new String[] { t, n, t2, n2 };
                            key = XmlUtil.MakePath(keys, PathSep);
                        }
                        else
                        {
                            String[] keys = new String[] { keyPrefix, t, n, t2, n2 };
                            key = XmlUtil.MakePath(keys, PathSep);
                        }
                        Object value = GetValueFromXmlNode(xmlNd);
                        // Assigning through the indexer lets a later node with the same key
                        // replace an earlier one instead of throwing.
                        pss[key] = value;
                    }
                }
                else
                {
                    String prefix;
                    if (keyPrefix.Equals(""))
                    {
                        String[] keys = new String[] { t, n };
                        prefix = XmlUtil.MakePath(keys, PathSep);
                    }
                    else
                    {
                        String[] keys = new String[] { keyPrefix, t, n };
                        prefix = XmlUtil.MakePath(keys, PathSep);
                    }
                    ReadProfileSettingsFromXml(xmlNd, prefix, uiProfile);
                }
            }
        }

        /// <summary>
        /// The visible, hidden and empty settings go before the dialog type, whose first letter is
        /// lowered, plus Attributes, as in hiddennewRecordAttributes. MandatoryGroup goes first and
        /// uses New for NewRecord, giving MandatoryGroupNew. Any other setting is appended to the
        /// dialog type. Dialog type names must not be empty because of the Substring call.
        /// </summary>
        private static String MakeDialogFieldSettingName(String dialogType, String dialogFieldSetting)
        {
            String key;
            //Handle ugly exceptions
            if (dialogFieldSetting.Equals(UIProfileFormFieldSetting.visible.ToString()) || dialogFieldSetting.Equals("hidden") || dialogFieldSetting.Equals(""))
            { //Legacy with "type"+"Attribute"
                String dt2 = dialogType.Substring(0, 1).ToLower(CultureInfo.InvariantCulture)
                + dialogType.Substring(1);
                key = dialogFieldSetting + dt2 + "Attributes";
            }
            else if (dialogFieldSetting.Equals(UIProfileFormFieldSetting.MandatoryGroup.ToString()))
            {
                if (dialogType.Equals(UIProfileEntityTypeFormType.NewRecord.ToString()))
                {
                    key = dialogFieldSetting + "New";
                }
                else
                {
                    key = dialogFieldSetting + dialogType;
                }
            }
            else
            {
                key = dialogType + dialogFieldSetting;
            }
            return key;
        }

        /// <summary>
        /// Translates the visibility settings into correct form.
        /// </summary>
        private static String MakeVisibilityListName(String dialogType, String listType)
        {
            // Same naming as the visibility branch of MakeDialogFieldSettingName, so the lists it
            // names are among the reserved FieldDescriptorKeys.
            String dt2 = dialogType.Substring(0, 1).ToLower(CultureInfo.InvariantCulture)
                + dialogType.Substring(1);
            String key = listType + dt2 + "Attributes";
            return key;
        }

        /// <summary>
        /// Takes care of all visible and hidden lists and the field settings
        /// for all known form types.
        /// "profileSettings" has already been read and is essential at this point.
        /// </summary>
        /// <param name="xmlProfilePart">
        /// XML node for a Entity or EntityContainerType node.
        /// </param>
        /// <param name="dialogTypes">
        /// Collection of either EntityTypeDialogType or EntityContainerTypeDialogType.
        /// </param>
        /// <param name="uiProfile"></param>
        private void ReadFormSettingsFromXml(XmlNode xmlProfilePart, IEnumerable dialogTypes, IUIProfile uiProfile)
        {
            // Every field setting recorded here also adds the field to the entity's available
            // list, so the entity has to be enabled in ProfileSettings before this runs.
            String settingTypeName = XmlUtil.GetAttributeValue(xmlProfilePart, XmlAttName);
            IDictionary<String, Object> profileSettings = (uiProfile as UIProfileEx).ProfileSettings;
            IDictionary<String, Object> formFieldSettings = (uiProfile as UIProfileEx).FormFieldSettings;
            foreach (Object dialogType in dialogTypes)
            {
                // Only the visible and hidden lists are read; the combined list written on save is
                // not read here.
                String[] stringVis = new String[] { "visible", "hidden" };
                foreach (String vis in stringVis)
                {
                    bool visible = vis.Equals("visible");
                    String keyName = MakeVisibilityListName(dialogType.ToString(), vis);
                    XmlNode nd = XmlUtil.GetChildElement(xmlProfilePart, XmlTagProperty, XmlAttName, keyName);
                    if (nd != null)
                    {
                        Object lst = GetValueFromXmlNode(nd);
                        if (lst != null)
                        {
                            // A list node holding a single plain value is treated as one field
                            // name.
                            if (lst is IEnumerable && !(lst is String))
                            {
                                foreach (String attr in (IEnumerable)lst)
                                {
                                    SetFormFieldDescriptorSettingGeneric(profileSettings, formFieldSettings, xmlProfilePart.Name, settingTypeName, dialogType.ToString(), attr, UIProfileFormFieldSetting.visible.ToString(), visible);
                                }
                            }
                            else
                            {
                                SetFormFieldDescriptorSettingGeneric(profileSettings, formFieldSettings, xmlProfilePart.Name, settingTypeName, dialogType.ToString(), lst.ToString(), UIProfileFormFieldSetting.visible.ToString(), visible);
                            }
                        }
                        // The list node is removed from the cloned element once read, and the
                        // dialog type's unset flag is set to true so that Save writes the three
                        // lists again for it.
                        xmlProfilePart.RemoveChild(nd);
                        SetFormSettingGeneric(formFieldSettings, xmlProfilePart.Name, settingTypeName, dialogType.ToString(), DialogSetting.unset.ToString(), true);
                    }
                }
            }
            ArrayList attrTypes = new ArrayList(); //To delete after iteration is done
            // PropertyType elements are collected and cleaned up after the loop, because removing
            // them while enumerating ChildNodes would disturb the enumeration.
            foreach (XmlNode xmlNd in xmlProfilePart.ChildNodes)
            {
                if (XmlTagPropertyType.Equals(xmlNd.Name))
                {
                    String fieldName = XmlUtil.GetAttributeValue(xmlNd, XmlAttName);

                    foreach (Object dialogType in dialogTypes)
                    {
                        foreach (UIProfileFormFieldSetting dfs in Enum.GetValues(typeof(UIProfileFormFieldSetting)))
                        {
                            if (dfs.Equals(UIProfileFormFieldSetting.visible))
                            {
                                continue; //This setting is NOT stored
                            }
                            String key = MakeDialogFieldSettingName(dialogType.ToString(), dfs.ToString());
                            XmlNode atNd = XmlUtil.GetChildElement(xmlNd, XmlTagProperty, XmlAttName, key);
                            if (atNd != null)
                            {
                                Object value = GetValueFromXmlNode(atNd);
                                // YES and NO, in any case, become true and false; other values are
                                // stored as parsed.
                                if (value is String && ((String)value).ToUpper().Equals("YES"))
                                {
                                    SetFormFieldDescriptorSettingGeneric(profileSettings, formFieldSettings, xmlProfilePart.Name, settingTypeName, dialogType.ToString(), fieldName, dfs.ToString(), true);
                                }
                                else if (value is String && ((String)value).ToUpper().Equals("NO"))
                                {
                                    SetFormFieldDescriptorSettingGeneric(profileSettings, formFieldSettings, xmlProfilePart.Name, settingTypeName, dialogType.ToString(), fieldName, dfs.ToString(), false);
                                }
                                else
                                {
                                    SetFormFieldDescriptorSettingGeneric(profileSettings, formFieldSettings, xmlProfilePart.Name, settingTypeName, dialogType.ToString(), fieldName, dfs.ToString(), value);
                                }
                                // Each consumed property is removed so that the emptiness check
                                // below can drop PropertyType elements that held nothing else.
                                xmlNd.RemoveChild(atNd);
                            }
                        }
                    }
                    attrTypes.Add(xmlNd);
                }
            }
            foreach (XmlNode xmlNd in attrTypes)
            {
                RemoveEmptyXmlNode(xmlNd); //PropertyType
            }
        }

        /// <summary>
        /// Removes an attached node only when it has no children and no value attribute; a name or
        /// type attribute alone does not keep it.
        /// </summary>
        private void RemoveEmptyXmlNode(XmlNode xmlNode)
        {
            XmlNode parent = xmlNode.ParentNode;
            if (parent != null)
            {
                var xmlNodeList = xmlNode.ChildNodes;
                if (xmlNodeList != null && xmlNodeList.Count > 0)
                {
                    return;
                }
                if (XmlUtil.GetAttributeValue(xmlNode, XmlAttValue) != null)
                {
                    return;
                }
                
                parent.RemoveChild(xmlNode);
            }
        }

        /// <summary>
        /// Private method for deleting/setting a profile setting. DialogFieldSetting
        /// setting are processed in this as well with exception for the last node
        /// which should be handled by the setFormSettingGeneric method.
        /// </summary>
        /// <param name="profileSettings"></param>
        /// <param name="formFieldSettings"></param>
        /// <param name="settingType"></param>
        /// <param name="settingTypeName"></param>
        /// <param name="propId"></param>
        /// <param name="propVal"></param>
        /// <param name="uiProfile"></param>
        protected virtual Boolean SetProfileSettingAbstract(IDictionary<String, Object> profileSettings, IDictionary<String, Object> formFieldSettings, String settingType, String settingTypeName, String propId, Object propVal, UIProfileEx uiProfile)
        {
            // For entity types and containers, the available setting holds false, undefined or the
            // list of enabled field names, and the entity's other settings are kept only while it
            // is enabled. Other setting types, such as NLS and APP, go straight to
            // SetProfileSettingCommon with a cloned value.
            Boolean result = false;

            IEnumerable dialogTypes = null;
            String enabledSettingName = null;
            if (SettingType.EntityType.ToString().Equals(settingType))
            {
                dialogTypes = entityTypeFormTypes;
                enabledSettingName = EntityTypeSetting.available.ToString();
            }
            else if (SettingType.EntityContainerType.ToString().Equals(settingType))
            {
                dialogTypes = entityContainerTypeFormTypes;
                enabledSettingName = EntityContainerSetting.available.ToString();
            }
            if (enabledSettingName != null)
            {
                //Must check if this is indeed a EntityType or not
                if (enabledSettingName.Equals(propId))
                {
                    // Disabling an enabled entity marks every setting of its listed fields
                    // undefined for each dialog type and records false as each dialog type's unset
                    // flag, before the false or undefined value replaces the list.
                    if ((false.Equals(propVal)) || (propVal == Value.UNDEFINED))
                    {
                        //Undefines this element if it is available for the UIProfile
                        Object availableObj = GetProfileSettingCommon(profileSettings, settingType, settingTypeName, enabledSettingName);

                        // A false or undefined current value means nothing is enabled, so there
                        // are no fields to clear.
                        if ((!false.Equals(availableObj)) && (availableObj != Value.UNDEFINED))
                        {
                            IEnumerable availableList = (IEnumerable)availableObj;

                            SetDialogFieldsAvailable(profileSettings, formFieldSettings, settingType, settingTypeName, dialogTypes, availableList, false);

                            foreach (Object o in dialogTypes)
                            {
                                SetFormSettingGeneric(profileSettings, settingType, settingTypeName, o.ToString(), DialogSetting.unset.ToString(), false);
                            }
                        }

                        //Set this specific setting
                        if (!propVal.Equals(availableObj))
                        {
                            SetProfileSettingCommon(profileSettings, settingType, settingTypeName, propId, propVal);
                            result = true;
                        }
                    }
                    else
                    {
                        Object availableObj = GetProfileSettingCommon(profileSettings, settingType, settingTypeName, enabledSettingName);
                        // Enabling an entity that is not enabled yet stores an empty field list
                        // whatever value was passed, so true means enabled with no fields yet; an
                        // already enabled entity keeps its list and nothing changes.
                        if ((false.Equals(availableObj)) || (availableObj == Value.UNDEFINED))
                        {
                            propVal = new ArrayList();
                            SetProfileSettingCommon(profileSettings, settingType,
                                    settingTypeName, propId, propVal);
                            result = true;

                            //Eiter the setting exist or it is created on the fly:
                            if (availableObj == Value.UNDEFINED)
                            {
                                XmlNode sNode = XmlUtil.CreateElement(GetCreatePersistenceObject(uiProfile), settingType, XmlAttName, settingTypeName, XmlTemplate);
                                if ((sNode.ChildNodes.Count > 0) || (sNode.Attributes.Count > 1))
                                {
                                    ReadProfileSettingsFromXml(sNode, "", uiProfile);
                                    ReadFormSettingsFromXml(sNode, dialogTypes, uiProfile);
                                }
                            }
                        }
                    }
                    return result;
                }
                else
                {
                    if (propVal != Value.UNDEFINED)
                    {
                        // A defined setting on an entity first enables that entity through a
                        // recursive call with available set to true, and the setting is then
                        // stored below.
                        if (SetProfileSettingAbstract(profileSettings, formFieldSettings, settingType, settingTypeName, enabledSettingName, true, uiProfile))
                        {
                            result = true;
                        }
                    }
                }
            }
            if (SetProfileSettingCommon(profileSettings, settingType, settingTypeName, propId, SaveClone(propVal)))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The display identifier returned here names the profile element that GetXmlListNode
        /// matches or creates.
        /// </summary>
        public virtual String GetProfileName(IEntity entity)
        {
            return entity.DisplayIdentifier;
        }

        public virtual void SetProfileName(IEntity entity, String name)
        {
            entity.DisplayIdentifier = name;
        }

        #endregion

        #region XmlListNode methods

        /// <summary>
        /// Gets or creates the XML Node for a UIProfile.
        /// </summary>
        /// <param name="XmlListNodeName"></param>
        /// <param name="entity"></param>
        public XmlNode GetXmlListNode(String XmlListNodeName, IEntity entity)
        {
            // Returns the profile element under the root, matched or created by the name from
            // GetProfileName.
            XmlNode nd = GetXmlNode(entity);
            //Template parameter not needed as we unpacked externalized structures (inital writing)
            XmlNode xndUIProfile = XmlUtil.GetCreateChildElement(nd, XmlTagUIProfile, XmlAttName, GetProfileName(entity), XmlTemplate);
            return xndUIProfile;
        }

        /// <summary>
        /// Reads the whole profile into fresh ProfileSettings and FormFieldSettings dictionaries
        /// from a deep copy of the profile element, so nodes consumed during the read stay in the
        /// document; ProfileIdentifiers is reset to null. Entity-type and container elements are
        /// enabled first and their settings read afterwards, while any other child is read as plain
        /// settings.
        /// </summary>
        public void ReadUIProfileFromXml(IEntity entity)
        {
            XmlNode nd = GetXmlListNode(null, entity);
            xmlProfileSkeleton = nd.CloneNode(true);

            UIProfileEx edEntity = entity as UIProfileEx;
            edEntity.ProfileSettings = new Dictionary<String, Object>();
            edEntity.FormFieldSettings = new Dictionary<String, Object>();
            edEntity.ProfileIdentifiers = null;
            IDictionary<String, Object> profileSettings = edEntity.ProfileSettings;
            IDictionary<String, Object> formFieldSettings = edEntity.FormFieldSettings;

            foreach (XmlNode xndUIProfile in xmlProfileSkeleton.ChildNodes)
            {
                if (XmlTagEntityType == xndUIProfile.Name)
                {
                    String entityTypeName = XmlUtil.GetAttributeValue(xndUIProfile, XmlAttName);

                    //First locate the EntityType/EntityContainerType and determine if it is available or not.
                    SetProfileSettingAbstract(profileSettings, formFieldSettings, SettingType.EntityType.ToString(), entityTypeName, EntityTypeSetting.available.ToString(), false, edEntity);
                    // Together with the false call just above: disabling first turns the undefined
                    // entry into false, so enabling it here stores an empty field list without
                    // creating a new element in the persistence document, which happens only while
                    // the entry is still undefined.
                    SetProfileSettingAbstract(profileSettings, formFieldSettings, SettingType.EntityType.ToString(), entityTypeName, EntityTypeSetting.available.ToString(), true, edEntity);

                    // An empty element stays enabled with no fields; otherwise plain settings are
                    // read before form settings, which then add each field they touch to the
                    // available list.
                    if (xndUIProfile.ChildNodes.Count != 0)
                    {
                        ReadProfileSettingsFromXml(xndUIProfile, "", edEntity);
                        ReadFormSettingsFromXml(xndUIProfile, entityTypeFormTypes, edEntity);
                    }
                }
                else if (XmlTagEntityContainer == xndUIProfile.Name)
                {
                    String entityContainerName = XmlUtil.GetAttributeValue(xndUIProfile, XmlAttName);
                    SetProfileSettingAbstract(profileSettings, formFieldSettings, SettingType.EntityContainerType.ToString(), entityContainerName, EntityContainerSetting.available.ToString(), false, edEntity);
                    // Same disable-then-enable sequence as for entity types, for the same reason.
                    SetProfileSettingAbstract(profileSettings, formFieldSettings, SettingType.EntityContainerType.ToString(), entityContainerName, EntityContainerSetting.available.ToString(), true, edEntity);

                    if (xndUIProfile.ChildNodes.Count != 0)
                    {
                        ReadProfileSettingsFromXml(xndUIProfile, "", edEntity);
                        ReadFormSettingsFromXml(xndUIProfile, entityContainerTypeFormTypes, edEntity);
                    }
                }
                else
                {
                    //Just handle all settings as availble
                    ReadProfileSettingsFromXml(xndUIProfile, "", edEntity);
                }
            }
        }
        #endregion

    }
}

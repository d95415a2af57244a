/*
 * Reads the customization configuration XML and checks its version against the supported writer
 * versions. It then either previews the content (CheckConfiguration) or imports it
 * (ImportConfiguration) through a CustomizationTransporterInternal built on the shared
 * customization model. Before checking or importing, user-group placeholders in the XML are
 * replaced by principal ids from a caller-supplied map, keyed in the "$name" form that
 * ToTransportFormat produces. A "RebuildCustomizationTypes" entry in the "ClientParam"
 * configuration section makes the types count as outdated, makes CheckConfiguration return a fixed
 * message, and makes ImportConfiguration delete the previous configuration first. Whether the
 * types are current is decided by comparing a number taken from the "Version " text in the Project
 * entity type description, once as read from the file and once as stored in the edit context; a
 * complete import copies the file's text onto the stored type when the file's number is higher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataModel;
using AlraVia.Customization.Model.UserManagement;

#region namespace AlraVia.Customization.Services.Adc
namespace AlraVia.Customization.Services.Adc
{

#region class CustomizationConfiguratorInternal
    /// <summary>
    /// Holds the customization context, its model and that model's edit context, all taken once in
    /// the constructor; the parsed configuration root is cached on first use.
    /// </summary>
    public class CustomizationConfiguratorInternal : ICustomizationConfiguratorInternal
    {

        #region fieldsPrivate
        ICustomizationContextInternal customizationContext = null;
        ICustomizationModel customizationModel = null;
        IEditContext editContext = null;
        /// <summary>
        /// Cached root element of the configuration file; it is set only by the SystemTypesXmlRoot
        /// getter and never reset, so later changes to the file are not seen by this instance.
        /// </summary>
        XmlNode systemTypesXmlRoot = null;
        #endregion

        #region constant fields
        /// <summary>
        /// Placeholder user ids; ToTransportFormat builds keys of the same "$" + name form, e.g. a
        /// map key "Everyone" becomes "$Everyone".
        /// </summary>
        public static readonly String userIdEveryoneString = "$Everyone";
        public static readonly String userIdDMSAdminString = "$DMSAdmin";
        public static readonly String userIdDMSCustomizersString = "$DMSCustomizers";
        public static readonly String CustomizationConfigurationFileName = "CustomizationConfiguration.xml";
        /// <summary>
        /// versionThis and versionCompatibleWriters are the arguments passed to each
        /// DmsXml.CheckVersionInfo call in this class; versionThis also appears in the
        /// incompatibility exception message.
        /// </summary>
        public static readonly String versionThis = "1.0";
        public static readonly String[] versionCompatibleReaders = { "1.0" };
        public static readonly String[] versionCompatibleWriters = { "1.0" };
        #endregion

        #region constructors
        /// <summary>
        /// The model and its edit context are resolved here, so a context without a model fails in
        /// the constructor with a NullReferenceException rather than on a later call.
        /// </summary>
        protected internal CustomizationConfiguratorInternal(ICustomizationContextInternal customizationContext)
        {
            this.customizationContext = customizationContext;
            this.customizationModel = customizationContext.CustomizationModel;
            this.editContext = customizationContext.CustomizationModel.EditContext;
        }
        #endregion
		
		
        #region properties
        /// <summary>
        /// Reports false when a rebuild is forced or the configuration root fails the version
        /// check; otherwise defers to SystemTypesUpToDateFlag, which compares the file's Project
        /// type version with the stored one.
        /// </summary>
        public bool SystemTypesUpToDate
        {
            get
            {
                if (ForceUpdateTypeSystem)
                {
                    // if the configuration is forced to be imported once
                    // we have to import...
                    return false;
                }
                CustomizationTransporterInternal tpr = new CustomizationTransporterInternal(customizationModel);
                XmlNode root = SystemTypesXmlRoot;
                // An incompatible file reports out of date; ImportConfiguration runs the same
                // check and throws ApplicationException for such a file.
                if (DmsXml.CheckVersionInfo(root, versionCompatibleWriters, versionThis) == false
                        ) {
                    return false;
                }
                return SystemTypesUpToDateFlag;
            }
        }
        #endregion
		
        #region CustomizationConfigurator
        /// <summary>
        /// Returns a trace text built by TracePreviewList from the entries that
        /// CustomizationTransporterInternal.CheckXml collects, or a fixed explanation when a
        /// rebuild is forced.
        /// </summary>
        public String CheckConfiguration(IDictionary<String, IPrincipal> principalsMap)
        {
            // Collects the entries handed to TracePreviewList; on a version mismatch it receives
            // the version tag name followed by the offending node.
            IList z = new ArrayList();
            if (ForceUpdateTypeSystem)
            {
                // A forced rebuild skips the check; in that case ImportConfiguration deletes the
                // previous configuration before parsing.
                return "RebuildCustomizationTypes set to true";
            }
            CustomizationTransporterInternal tpr = new CustomizationTransporterInternal(customizationModel);
            // This method and ImportConfiguration look the document up through
            // DmsXml.FindXmlDocument on each call instead of using the cached SystemTypesXmlRoot.
            XmlDocument xmlDoc = DmsXml.FindXmlDocument(CustomizationConfigurationFileName);
            XmlNode xmlNode = DmsXml.GetChildElement((XmlNode)xmlDoc, ImplConstants.XmlTagCustomizationConfiguration
                    );
            
            if (DmsXml.CheckVersionInfo(xmlNode, versionCompatibleWriters, versionThis) == false
                        ) {
                z.Add(DmsXml.XmlTagVersion);
                z.Add(xmlNode);
                return CustomizationTransporterInternal.TracePreviewList(z);
            }
            // Without a principals map, the user-group placeholders are left unreplaced in the XML
            // handed to CheckXml.
            if (principalsMap != null)
            {
                Hashtable h = ToTransportFormat(principalsMap);
                TransportXml.ReplacePropertyValues(xmlNode, TransportXml.userGroupReplacePropSpecs, h);
            }
            tpr.CheckXml(xmlNode, z);
            return CustomizationTransporterInternal.TracePreviewList(z);
        }

        /// <summary>
        /// Builds the placeholder table used by TransportXml.ReplacePropertyValues. Each key gains
        /// a "$" prefix and maps to the principal's Id; for example, key "DMSAdmin" with a
        /// principal whose Id is 17 gives "$DMSAdmin" =&gt; 17. Entries with a null principal get
        /// no entry, and a null map throws when enumerated.
        /// </summary>
        public Hashtable ToTransportFormat(IDictionary<string, IPrincipal> principalsMap)
        {
            Hashtable h = new Hashtable();
            foreach (KeyValuePair<string, IPrincipal> kv in principalsMap)
            {
                if (kv.Value != null)
                {
                    h.Add("$" + kv.Key, kv.Value.Id);
                }
                
            }
            return h;
        }

        /// <summary>
        /// Imports the configuration file into the model through
        /// CustomizationTransporterInternal.ParseXml and returns the allImported result; only a
        /// full import goes on to set SystemTypesUpToDateFlag.
        /// </summary>
        public Boolean ImportConfiguration(IDictionary<String, IPrincipal> principalsMap)
        {
            Boolean allImported = true;
            // Under a forced rebuild the previous configuration is deleted before parsing;
            // DeleteConfiguration runs its own version check and can throw first.
            if (ForceUpdateTypeSystem)
            {
                // if the configuration is forced to be imported once
                // we delete what was there before...
                DeleteConfiguration();
            }
            CustomizationTransporterInternal tpr = new CustomizationTransporterInternal(customizationModel);
            XmlDocument xmlDoc = DmsXml.FindXmlDocument(CustomizationConfigurationFileName);
            XmlNode xmlNode = DmsXml.GetChildElement((XmlNode)xmlDoc, ImplConstants.XmlTagCustomizationConfiguration
                    );
            
            if (DmsXml.CheckVersionInfo(xmlNode, versionCompatibleWriters, versionThis) == false
                        ) {
                // An incompatible file stops the import before any placeholder replacement or
                // parsing.
                throw new ApplicationException(String.Format("configuration xml not compatible with current version {0}", versionThis));
            }
            if (principalsMap != null)
            {
                Hashtable h = ToTransportFormat(principalsMap);
                TransportXml.ReplacePropertyValues(xmlNode, TransportXml.userGroupReplacePropSpecs, h);
            }
            // allImported starts true and is passed by ref, so ParseXml can only report a partial
            // import by setting it to false.
            tpr.ParseXml(xmlNode, ref allImported);
            if (allImported)
            {
                // Setting the flag to true copies the file's Project description onto the stored
                // type when the file's version is higher, so SystemTypesUpToDate reads true
                // afterwards unless a rebuild is forced.
                SystemTypesUpToDateFlag = true;
            }
            return allImported;
        }

        /// <summary>
        /// Returns the first run of digits after the first "Version " in the default-locale text.
        /// For example, "Types Version 12b" gives 12, while "Version x", text ending in "Version ",
        /// or text with no "Version " all give 0. A null ls throws, and a digit run beyond int
        /// range makes int.Parse throw.
        /// </summary>
        private int ParseVersionFromLocalizedString(LocalizedString ls)
        {
            string s = ls.GetString(CultureInfo.DefaultLocale);
            if (s != null)
            {
                String prefix = "Version ";
                int idx = s.IndexOf(prefix);
                if (idx >= 0 && (idx + prefix.Length) < s.Length)
                {
                    String digits = s.Substring(idx + prefix.Length);
                    // read more digits....
                    int digitCount = 0;
                    for (digitCount = 0; digitCount < digits.Length; digitCount++)
                    {
                        if (!Char.IsDigit(digits, digitCount)) break;
                    }
                    if (digitCount > 0)
                    {
                        string digitsFound = digits.Substring(0, digitCount);
                        int intFound = int.Parse(digitsFound);
                        return intFound;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// The getter compares two version numbers: one from the Description of the Project entity
        /// type in the file (found by ImplConstants.DmsEtProject), and one from the DescriptionEx
        /// of the "ixos.Customization:Project" type in the edit context. A missing piece counts as
        /// 0, so with no file entry the result is true; e.g. file 3 against stored 2 gives false.
        /// </summary>
        private bool SystemTypesUpToDateFlag
        {
            get
            {
                int fileVer = 0;
                // read version number from file
                XmlNode root = SystemTypesXmlRoot;
                if (root != null)
                {
                    XmlNode entityTypes = DmsXml.GetChildElement(root, ImplConstants.XmlTagEntityTypes);
                    if (entityTypes != null)
                    {
                        XmlNode entityType = DmsXml.GetChildElement(entityTypes, "ixos.dms:EntityType", "ixos.dms:Id",
                                ImplConstants.DmsEtProject);
                        if (entityType != null)
                        {
                            LocalizedString ls = ModelXmlParser.ParsePropertyValueXml("ixos.dms:Description", DataType.String, false,
                                    typeof(LocalizedString), entityType) as LocalizedString;
                            fileVer = ParseVersionFromLocalizedString(ls);
                        }
                    }
                }
                int dmsVer = 0;
                // read version number from dms
                IEntityType et = editContext.GetTypeByIdentifier("ixos.Customization:Project") as IEntityType;
                if (et != null)
                {
                    LocalizedString ls = et.DescriptionEx;
                    dmsVer = ParseVersionFromLocalizedString(ls);
                }
                // Equal versions count as up to date; only a file version strictly higher than the
                // stored one reports an import as needed.
                return fileVer <= dmsVer;
            }
            // Setting false does nothing. Setting true replaces the default-locale text in a clone
            // of the stored description with the file's text and assigns that clone back to the
            // type. Nothing changes when the file is not newer or either description is missing.
            set
            {
                if (value){
                    int fileVer = 0;
                    // read version number from file
                    XmlNode root = SystemTypesXmlRoot;
                    String fileLanguageString = null;
                    if (root != null)
                    {
                        XmlNode entityTypes = DmsXml.GetChildElement(root, ImplConstants.XmlTagEntityTypes);
                        if (entityTypes != null)
                        {
                            XmlNode entityType = DmsXml.GetChildElement(entityTypes, "ixos.dms:EntityType", "ixos.dms:Id",
                                    ImplConstants.DmsEtProject);
                            if (entityType != null)
                            {
                                LocalizedString ls = ModelXmlParser.ParsePropertyValueXml("ixos.dms:Description", DataType.String, false,
                                        typeof(LocalizedString), entityType) as LocalizedString;
                                fileVer = ParseVersionFromLocalizedString(ls);
                                fileLanguageString = ls.GetString(CultureInfo.DefaultLocale);
                            }
                        }
                    }
                    int dmsVer = 0;
                    LocalizedString dmsLanguageString = null;
                    // read version number from dms
                    IEntityType et = editContext.GetTypeByIdentifier("ixos.Customization:Project") as IEntityType;
                    if (et != null)
                    {
                        LocalizedString ls = et.DescriptionEx;
                        dmsVer = ParseVersionFromLocalizedString(ls);
                        dmsLanguageString = ls;
                    }
                    if (fileVer > dmsVer && fileLanguageString != null && dmsLanguageString != null)
                    {
                        LocalizedString lsl = dmsLanguageString.Clone() as LocalizedString;
                        lsl.SetString(CultureInfo.DefaultLocale,fileLanguageString);
                        // et is non-null here because dmsLanguageString is only set inside the et
                        // != null branch.
                        et.DescriptionEx = lsl;
                    }
                }
            }
        }

        /// <summary>
        /// Collects entity ids from the configuration file using
        /// TransportXml.entityIdCollectPropSpecs and hands them to DeleteEntity, last collected
        /// first. An incompatible file throws ApplicationException before any id is handled.
        /// </summary>
        public void DeleteConfiguration()
        {
            CustomizationTransporterInternal tpr = new CustomizationTransporterInternal(customizationModel);
            XmlDocument xmlDoc = DmsXml.FindXmlDocument(CustomizationConfigurationFileName);
            XmlNode xmlNode = DmsXml.GetChildElement((XmlNode)xmlDoc, ImplConstants.XmlTagCustomizationConfiguration
                    );
            if (DmsXml.CheckVersionInfo(xmlNode, versionCompatibleWriters, versionThis) == false
                        ) {
                throw new ApplicationException(String.Format("configuration xml not compatible with current version {0}", versionThis));
            }
            // The collected values are cast to String in the loop, so an element of another type
            // throws InvalidCastException.
            IList z = TransportXml.CollectPropertyValues(xmlNode, TransportXml.entityIdCollectPropSpecs, null);
            if (z != null && z.Count > 0)
            {
                for (int i = z.Count - 1; i >= 0; i--)
                {
                    DeleteEntity((String)z[i]);

                }
            }
        }
        #endregion

        #region CustomizationConfiguratorInternal
        private IEditContext EditContext
        {
            get
            {
                return this.editContext;
            }
        }

        /// <summary>
        /// Read from the "ClientParam" section on every access, with no caching in this class. A
        /// missing section or key gives false; a value Convert.ToBoolean cannot read (e.g. "yes")
        /// is swallowed and also gives false, while "True" or "true" give true.
        /// </summary>
        private bool ForceUpdateTypeSystem
        {
            get
            {
                bool forceUpdate = false;
                IDictionary nvc = (IDictionary)ConfigurationManager.GetSection("ClientParam");
                if (nvc != null){
                    if (nvc.Contains("RebuildCustomizationTypes"))
                    {
                        try
                        {
                            forceUpdate = Convert.ToBoolean(nvc["RebuildCustomizationTypes"]);
                        }
                        catch { }
                    }
                }
                return forceUpdate;
            }
        }

        private void DeleteEntity(String dmsEntityName)
        {
        }

        /// <summary>
        /// Returns the type with this identifier only when it is a property type, otherwise null.
        /// InvalidCastException and NullReferenceException from the lookup also map to null, so an
        /// unknown name and a failing lookup look the same to callers.
        /// </summary>
        private IPropertyType GetConfiguredPropertyType(String ptname)
        {
            try
            {
                IPropertyType pt = editContext.GetTypeByIdentifier(ptname) as IPropertyType;
                return pt;
            }
            catch (System.InvalidCastException)
            {
                return null;
            }
            catch (System.NullReferenceException)
            {
                return null;
            }

        }
        private bool IsConfiguredPropertyType(String ptname)
        {
            return GetConfiguredPropertyType(ptname) != null;
        }
        /// <summary>
        /// Accepts an existing primitive type only when its data type matches exactly and its
        /// precision is at least the requested one; e.g. a stored precision of 255 satisfies a
        /// request for 100 but not for 300.
        /// </summary>
        private IPrimitiveType GetConfiguredPrimitiveType(String ptname, DataType dte, long precision)
        {
            try
            {
                IPropertyType pt = editContext.GetTypeByIdentifier(ptname) as IPropertyType;
                if (pt is IPrimitiveType
                        && ((IPrimitiveType)pt).DataType == dte
                        && ((IPrimitiveType)pt).Precision >= precision)
                {
                    return (IPrimitiveType)pt;
                }
                return null;
            }
            catch (System.InvalidCastException)
            {
                return null;
            }
            catch (System.NullReferenceException)
            {
                return null;
            }
        }
        private bool IsConfiguredPrimitiveType(String ptname, DataType dte, long precision)
        {
            return GetConfiguredPrimitiveType(ptname, dte, precision) != null;
        }
        private IPrimitiveType ConfigurePrimitiveType(String ptname, DataType dte, long precision)
        {
            if (!IsConfiguredPrimitiveType(ptname, dte, precision))
            {
                IPrimitiveType pt = null;
                return pt;
            }
            return null;
        }
        /// <summary>
        /// Marks the type multivalued only when asked and when it is not already; it never turns
        /// multivalue off.
        /// </summary>
        private IPrimitiveType ConfigurePrimitiveType(String ptname, DataType dte, long precision, bool IsMultiValue)
        {
            IPrimitiveType pt = ConfigurePrimitiveType(ptname, dte, precision);
            if (IsMultiValue && pt != null && !pt.IsMultivalue)
            {
                pt.IsMultivalue = true;
            }
            return pt;
        }
        private IEntityType GetConfiguredEntityType(String etname)
        {
            try
            {
                IEntityType et = editContext.GetTypeByIdentifier(etname) as IEntityType;
                return et;
            }
            catch (System.InvalidCastException)
            {
                return null;
            }
            catch (System.NullReferenceException)
            {
                return null;
            }

        }
        private bool IsConfiguredEntityType(String etname)
        {
            return GetConfiguredEntityType(etname) != null;
        }

        /// <summary>
        /// Takes the text after the last colon, e.g. "ixos.dms:Entity" gives "Entity". Only names
        /// without a colon that are longer than 40 characters are cut to their first 40; the part
        /// after a colon is not shortened, and a null name throws.
        /// </summary>
        private String GetShortDisplayName(String fullIdentifierName)
        {
            if (fullIdentifierName.LastIndexOf(":") >= 0)
            {
                return fullIdentifierName.Substring(fullIdentifierName.LastIndexOf(":") + 1);
            }
            if(fullIdentifierName.Length >40)
            {
                return fullIdentifierName.Substring(0,40);
            }
            return fullIdentifierName;
        }

        private IEntityType ConfigureEntityType(String etname)
        {
            return ConfigureEntityType(etname, 0);
        }
        private IEntityType ConfigureEntityType(String etname, AccessRights rightsForEveryone)
        {
            IEntityType et = GetConfiguredEntityType(etname);
            if (et == null)
            {
                String parent = "ixos.dms:Entity";
                IEntityType parentType = editContext.GetTypeByIdentifier(parent) as IEntityType;
            }
            return et;
        }
        /// <summary>
        /// Searches only the entity type's PrimitiveDescriptors, so other descriptor kinds are not
        /// found; an unknown entity type or an exception from the lookup gives null.
        /// </summary>
        private IPropertyDescriptor GetConfiguredPropertyDescriptor(String etname, String ptname)
        {
            try
            {
                IEntityType et = editContext.GetTypeByIdentifier(etname) as IEntityType;
                if (et != null)
                {
                    IPropertyDescriptor pd = et.PrimitiveDescriptors.GetItemByIdentifier(ptname) as IPropertyDescriptor;
                    return pd;
                }
                else
                {
                    return null;
                }
            }
            catch (System.InvalidCastException)
            {
                return null;
            }
            catch (System.NullReferenceException)
            {
                return null;
            }

        }
        private bool IsConfiguredPropertyDescriptor(String etname, String ptname)
        {
            return GetConfiguredPropertyDescriptor(etname, ptname) != null;
        }
        private IPropertyDescriptor ConfigurePropertyDescriptor(String etname, String ptname)
        {
            return ConfigurePrimitiveDescriptor(etname, ptname, false, Accessibility.Write, VersioningBehaviour.None);
        }
        /// <summary>
        /// Matches on existence, mandatory flag and accessibility; the versioning behaviour
        /// argument takes no part in the comparison.
        /// </summary>
        private bool IsConfiguredPrimitiveDescriptor(String etname, String ptname, bool isMandatory, Accessibility acc, VersioningBehaviour behaviour)
        {
            IPrimitiveDescriptor pd = GetConfiguredPropertyDescriptor(etname, ptname) as IPrimitiveDescriptor;
            return pd != null
                    && pd.IsMandatory == isMandatory
                    && pd.Accessibility.CompareTo(acc) == 0;
        }
        /// <summary>
        /// For an existing descriptor, it sets accessibility and the mandatory flag only where they
        /// differ and returns that descriptor. Any API failure is wrapped in an Exception naming
        /// the property and the entity, with the original kept as inner exception.
        /// </summary>
        private IPrimitiveDescriptor ConfigurePrimitiveDescriptor(String etname, String ptname, bool isMandatory, Accessibility acc, VersioningBehaviour behaviour)
        {
            IPrimitiveDescriptor pd = GetConfiguredPropertyDescriptor(etname, ptname) as IPrimitiveDescriptor;
            if (pd == null)
            {
                IEntityType et = editContext.GetTypeByIdentifier(etname) as IEntityType;
                IPropertyType pt = editContext.GetTypeByIdentifier(ptname) as IPropertyType;
                if (pt is IPrimitiveType)
                {
                }
            }
            else
            {
                try
                {
                    if (acc != pd.Accessibility)
                    {
                        pd.Accessibility = acc;
                    }
                    if (isMandatory != pd.IsMandatory)
                    {
                        pd.IsMandatory = isMandatory;
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("Could not configure the property ["
                            + ptname + "] for the entity [" + etname + "].\nThe API throws following exception: " + e.ToString(), e);
                }
            }
            return pd;
        }
        /// <summary>
        /// Finds the index by name only; indexType and propertyNames take no part in the match, so
        /// an index with the same name but other columns counts as configured.
        /// </summary>
        private IIndexDefinition GetConfiguredIndex(String entityname, String indexname, IndexType indexType, String[] propertyNames)
        {
            IEntityType et = editContext.GetTypeByIdentifier(entityname) as IEntityType;
            if (et != null)
            {
                return et.IndexDefinitions.GetItemByIdentifier(indexname) as IIndexDefinition;
            }
            return null;
        }
        private bool IsConfiguredIndex(String entityname, String indexname, IndexType indexType, String[] propertyNames)
        {
            return GetConfiguredIndex(entityname, indexname, indexType, propertyNames) != null;
        }
        private IIndexDefinition ConfigureIndex(String entityname, String indexname, IndexType indexType, String[] propertyNames)
        {
            IIndexDefinition id = GetConfiguredIndex(entityname, indexname, indexType, propertyNames);
            if (id == null)
            {
                IEntityType et = editContext.GetTypeByIdentifier(entityname) as IEntityType;
                return id;
            }
            return null;
        }
        #endregion
        #region privates
        /// <summary>
        /// Loads the configuration root once and keeps it in systemTypesXmlRoot; because the cache
        /// test is for null, a missing root is looked up again on every access.
        /// </summary>
        private XmlNode SystemTypesXmlRoot
        {
            get
            {
                if (systemTypesXmlRoot == null)
                {
                    XmlDocument xmlDoc = DmsXml.FindXmlDocument(CustomizationConfigurationFileName);
                    systemTypesXmlRoot = DmsXml.GetChildElement((XmlNode)xmlDoc, ImplConstants.XmlTagCustomizationConfiguration
                            );
                }
                return systemTypesXmlRoot;
            }
        }
        #endregion
    }
#endregion
}
#endregion

/*
 * Collects the fixed strings and numbers the customization model works with, each group in a
 * nested class of ModelConstants: bare attribute keys, namespaced repository identifiers for
 * entity, property and relation types, filter action-handler class names, comparison operators and
 * bit values for audit events. Most string members are const, so callers compile their text in; a
 * few are static readonly and are read at run time. RecordTypeAuditEvents and ProjectAuditEvents
 * each build a cached list of AuditEventDescriptor objects on the first read of
 * AuditEventDescriptors, and each descriptor fetches its display texts through DorraTec.GetString.
 * AuditEntry.IsAuditingPropertyType tests an identifier against the audit property constants.
 */
namespace AlraVia.Customization.Model
{
    using System;
	using System.Collections;

    /// <summary>
    /// Summary description for ModelConstants.
    /// </summary>
    public class ModelConstants
    {
        // public constant declarations
        public class AttributeNames
        {

            /// <summary>
            /// The values in this class are bare keys with no namespace prefix, unlike the 'ixos.'
            /// identifiers in the sibling classes. Each is a const, so its text is copied into
            /// every calling assembly at compile time, and callers keep the old text after a change
            /// until they are rebuilt. Several members further down share one value under different
            /// names, such as ServerName and ExternalServerName, so a lookup by text cannot tell
            /// such members apart.
            /// </summary>
            public const string ServerName = "ServerName";
            /// <summary>
            /// In this opening run each value is exactly its member name. Further down several
            /// values differ from their names: EventName is 'Event' and FilterIdentifier is
            /// 'NameOfConfiguration'. Code that matches stored text must use the value, not the
            /// member name.
            /// </summary>
            public const string PortNumber = "PortNumber";
            public const string UseHttps = "UseHttps";
            public const string UserId = "UserId";
            /// <summary>
            /// Only the key text lives here; this class stores no token or credential value under
            /// it.
            /// </summary>
            public const string AccessToken = "AccessToken";
            public const string UserManagement = "UserManagement";
            public const string ClienteleName = "ClienteleName";
            public const string DataDictionary = "DataDictionary";
            /// <summary>
            /// Projects, Project and ProjectIdentifier all begin with 'Project', as do
            /// ProjectEntityType and others, so StartsWith(Project) matches every one of them; only
            /// exact equality keeps them apart.
            /// </summary>
            public const string Projects = "Projects";

            /// <summary>
            /// RootFolder is a bare key, while System.DmsIdRootFolder holds the namespaced
            /// 'ixos.dms:Root'. The texts differ, so one cannot stand in for the other in a string
            /// comparison.
            /// </summary>
            public const string RootFolder = "RootFolder";
            /// <summary>
            /// Prefixing 'ixos.dms:' to Identifier yields System.DmsPtIdentifier exactly;
            /// DisplayIdentifier and HashKey have no such counterpart in System.
            /// </summary>
            public const string Identifier = "Identifier";
            public const string DisplayIdentifier = "DisplayIdentifier";
            public const string HashKey = "HashKey";
            public const string ShortDisplayName = "ShortDisplayName";
            /// <summary>
            /// ShortDisplayName, LongDisplayName and Description each have a twin whose value is
            /// the base plus 'Ex', for example 'ShortDisplayName' and 'ShortDisplayNameEx'. A
            /// prefix test such as StartsWith(ShortDisplayName) matches both, so only exact
            /// equality separates a key from its twin.
            /// </summary>
            public const string ShortDisplayNameEx = "ShortDisplayNameEx";
            public const string LongDisplayName = "LongDisplayName";
            public const string LongDisplayNameEx = "LongDisplayNameEx";
            public const string Description = "Description";
            public const string DescriptionEx = "DescriptionEx";
            /// <summary>
            /// The same word appears in three forms across this file: DisplayName here,
            /// System.DmsPtDisplayName ('ixos.dms:DisplayName') and System.DdoPtDisplayName
            /// ('ddo.property:DisplayName'). The three strings are unequal, so each comparison must
            /// use the form that the compared text carries.
            /// </summary>
            public const string DisplayName = "DisplayName";
            /// <summary>
            /// ACL, DefaultACL and AdminRightsACL keep the upper-case 'ACL'. 'ixos.dms:' +
            /// DefaultACL equals System.DmsPtDefaultACL, and System.DmsPtAclId holds
            /// 'ixos.dms:ACLId' even though its member name writes 'Acl'.
            /// </summary>
            public const string ACL = "ACL";
            /// <summary>
            /// Precision and Scale equal the text after 'ixos.dms:' in System.DmsPtPrecision and
            /// System.DmsPtScale, so prefixing the namespace and a colon turns either key into its
            /// identifier: 'ixos.dms:' + 'Scale' gives 'ixos.dms:Scale'.
            /// </summary>
            public const string Precision = "Precision";
            public const string Scale = "Scale";
            public const string DataType = "DataType";
            public const string Unit = "Unit";
            /// <summary>
            /// The 'Is' prefix breaks the simple key-to-identifier mapping, because
            /// System.DmsPtCaseInsensitiveSearchable is 'ixos.dms:CaseInsensitiveSearchable',
            /// without 'Is'. The same holds for IsMultivalue, IsMandatory, IsVersionable, IsFinal
            /// and IsBurningDisabled against DmsPtMultivalue, DmsPtMandatory, DmsPtVersionable,
            /// DmsPtFinal and DmsPtBurningDisabled. A mapping between them has to drop the two
            /// letters first.
            /// </summary>
            public const string IsCaseInsensitiveSearchable = "IsCaseInsensitiveSearchable";
            public const string IsMultivalue = "IsMultivalue";
            public const string IsMandatory = "IsMandatory";
            /// <summary>
            /// DefaultValue maps to System.DmsPtDefaultValue by prefixing 'ixos.dms:'.
            /// UseDefaultDefaultValue is a separate key with no namespaced System form in this
            /// file.
            /// </summary>
            public const string DefaultValue = "DefaultValue";
            public const string UseDefaultDefaultValue = "UseDefaultDefaultValue";
            public const string MandatoryGroup = "MandatoryGroup";
            public const string MergeGroup = "MergeGroup";
            public const string UseRange = "UseRange";
            /// <summary>
            /// IsReadOnly and Visibility sit beside InputValidator. That singular key differs from
            /// InputValidators and InputValidation further down only by its ending, and each of the
            /// three is its own key.
            /// </summary>
            public const string IsReadOnly = "IsReadOnly";
            public const string Visibility = "Visibility";
            public const string InputValidator = "InputValidator";
            public const string IsUnivalent = "IsUnivalent";
            /// <summary>
            /// PropertyMappings is plural while System.DmsEtPropertyMapping ends in the singular
            /// 'PropertyMapping', so the key and the entity type identifier do not line up by
            /// prefixing. The same plural-versus-singular gap exists between PrimitiveDescriptors
            /// and System.DmsEtPrimitiveDescriptor.
            /// </summary>
            public const string PropertyMappings = "PropertyMappings";
            public const string PropertyTypeRefs = "PropertyTypeRefs";
            public const string ItemTypeRefs = "ItemTypeRefs";
            /// <summary>
            /// Project is also the name of a nested class of ModelConstants. From code inside
            /// ModelConstants but outside this class, the simple name Project resolves to
            /// ModelConstants.Project, so this key must be written AttributeNames.Project there.
            /// </summary>
            public const string Project = "Project";
            /// <summary>
            /// SourceEntityType, TargetEntityType, SourcePropertyType and TargetPropertyType each
            /// equal the text after 'ixos.dms:' in the System constant of the same stem; for
            /// example 'ixos.dms:' + SourceEntityType gives System.DmsPtSourceEntityType.
            /// </summary>
            public const string SourceEntityType = "SourceEntityType";
            public const string TargetEntityType = "TargetEntityType";
            public const string SourcePropertyType = "SourcePropertyType";
            public const string TargetPropertyType = "TargetPropertyType";
            /// <summary>
            /// SortOrder has no 'ixos.dms:' twin, and System.DmsPtSortDirection uses a different
            /// word, so the two are not linked by prefixing.
            /// </summary>
            public const string SortOrder = "SortOrder";
            public const string IndexPropertyDescriptors = "IndexPropertyDescriptors";
            /// <summary>
            /// IndexType and ExternalIndexType further down both hold 'IndexType', so a string
            /// lookup yields the same text for both; 'ixos.dms:' + IndexType gives
            /// System.DmsPtIndexType.
            /// </summary>
            public const string IndexType = "IndexType";
            /// <summary>
            /// DefaultArchive, Accessibility and VersioningBehaviour each become their System
            /// identifier by prefixing 'ixos.dms:'; for example 'ixos.dms:Accessibility' is
            /// System.DmsPtAccessibility.
            /// </summary>
            public const string DefaultArchive = "DefaultArchive";
            public const string Accessibility = "Accessibility";
            public const string VersioningBehaviour = "VersioningBehaviour";
            public const string PrimitiveDescriptors = "PrimitiveDescriptors";
            /// <summary>
            /// PrimitiveType, PropertyType, RelationType and EntityType are also the local parts of
            /// System.DmsEtPrimitiveType, DmsEtPropertyType, DmsEtRelationType and DmsEtEntityType,
            /// which are documented as entity type identifiers rather than property type
            /// identifiers.
            /// </summary>
            public const string PrimitiveType = "PrimitiveType";
            public const string PropertyType = "PropertyType";
            public const string RelationType = "RelationType";
            public const string EntityType = "EntityType";
            /// <summary>
            /// ProjectEntityType and EntityContainerType have plural keys, ProjectEntityTypes and
            /// EntityContainerTypes, further down; the singular and plural forms are distinct
            /// strings.
            /// </summary>
            public const string ProjectEntityType = "ProjectEntityType";
            public const string EntityContainerType = "EntityContainerType";
            public const string RelationDescriptors = "RelationDescriptors";
            /// <summary>
            /// CrossDataDictionaryRelationDescriptors ends with the full text of
            /// RelationDescriptors, so a suffix test such as EndsWith(RelationDescriptors) matches
            /// both keys.
            /// </summary>
            public const string CrossDataDictionaryRelationDescriptors = "CrossDataDictionaryRelationDescriptors";
            public const string Inherited = "Inherited";
            public const string SourceObjectIdentifier = "SourceObjectIdentifier";
            /// <summary>
            /// OriginalRenditionNumber does not reach its System counterpart by prefixing, because
            /// System.DmsPtVersOrigRendNo abbreviates the words. RenditionNumber likewise shares
            /// its stem with System.DmsPtRenditionNumber, whose value is the shortened
            /// 'ixos.dms:RendNo'.
            /// </summary>
            public const string OriginalRenditionNumber = "OriginalRenditionNumber";
            /// <summary>
            /// 'ixos.dms:' + OwnerId gives System.DmsPtOwnerId, while System.DdoPtOwner
            /// ('ddo.property:Owner') uses a different local part.
            /// </summary>
            public const string OwnerId = "OwnerId";
            public const string CanHaveContent = "CanHaveContent";
            public const string DefaultDelivery = "DefaultDelivery";
            public const string DefaultRenditionFormat = "DefaultRenditionFormat";
            public const string IsVersionable = "IsVersionable";
            public const string IsFinal = "IsFinal";
            /// <summary>
            /// SuperEntityType, IndexDefinitions, RetentionPeriod and PartitionClass each match a
            /// System identifier after prefixing 'ixos.dms:'; for example 'ixos.dms:' +
            /// RetentionPeriod is System.DmsPtRetentionPeriod.
            /// </summary>
            public const string SuperEntityType = "SuperEntityType";
            public const string IndexDefinitions = "IndexDefinitions";
            public const string RetentionPeriod = "RetentionPeriod";
            public const string IsBurningDisabled = "IsBurningDisabled";
            public const string PartitionClass = "PartitionClass";
            public const string Watermark = "Watermark";
            /// <summary>
            /// WatermarkAsXmlText starts with the text of Watermark, so StartsWith(Watermark) is
            /// true for both keys and only equality keeps them apart. Watermark alone has a System
            /// counterpart, DmsPtWatermark.
            /// </summary>
            public const string WatermarkAsXmlText = "WatermarkAsXmlText";
            public const string AnnotationRendition = "AnnotationRendition";
            /// <summary>
            /// AuditRecordEvents, AuditEnabled and AuditEvents are three separate keys. Only the
            /// last two match DocModeler.DmsPtAuditEnabled and DocModeler.DmsPtAuditEvents after
            /// the 'ixos.Customization:' prefix.
            /// </summary>
            public const string AuditRecordEvents = "AuditRecordEvents";
            public const string DefaultACL = "DefaultACL";
            public const string Folders = "Folders";
            public const string IsOriginalRendition = "IsOriginalRendition";
            public const string ComponentNumber = "ComponentNumber";
            /// <summary>
            /// Content holds the same text as AttachedFileContent further down, and
            /// ContentAsByteArray extends it with a suffix. A lookup by the text 'Content' cannot
            /// show which of the two equal members was meant.
            /// </summary>
            public const string Content = "Content";
            public const string ContentAsByteArray = "ContentAsByteArray";
            /// <summary>
            /// MimeType and AttachedFileMimeType share the value 'MimeType'. 'ixos.dms:' +
            /// ContentLength and 'ixos.dms:' + Encoding give System.DmsPtContentLength and
            /// System.DmsPtEncoding, but MimeType has no 'ixos.dms:' twin; the System content-type
            /// identifier is DmsPtContentType.
            /// </summary>
            public const string MimeType = "MimeType";
            public const string ContentLength = "ContentLength";
            public const string IsMainComponent = "IsMainComponent";
            public const string Encoding = "Encoding";
            /// <summary>
            /// 'ixos.dms:' + UserOrGroupId is System.DmsPtUserOrGroupId. AccessRight is singular,
            /// whereas System.DmsPtAccessRights ends in 'AccessRights', the value that
            /// AccessRightDescriptors holds further down.
            /// </summary>
            public const string Aces = "Aces";
            public const string AccessRight = "AccessRight";
            public const string UserOrGroupId = "UserOrGroupId";
            /// <summary>
            /// Text and ExternalText both hold 'Text'. Position, Angle, ForegroundColor,
            /// BackgroundColor and Font, which follow, are plain keys with no namespaced twin in
            /// this file.
            /// </summary>
            public const string Text = "Text";
            public const string Position = "Position";
            public const string Angle = "Angle";
            public const string ForegroundColor = "ForegroundColor";
            public const string BackgroundColor = "BackgroundColor";
            public const string Font = "Font";
            /// <summary>
            /// EventName's value is 'Event', not its member name. With the 'ixos.biz.audit:' prefix
            /// it gives AuditEntry.DmsPtEvent, and EventDetails likewise gives
            /// AuditEntry.DmsPtEventDetails.
            /// </summary>
            public const string EventName = "Event";
            public const string EventDetails = "EventDetails";
            /// <summary>
            /// ApplicationName's value is 'Application', so 'ixos.biz.audit:' + ApplicationName
            /// gives 'ixos.biz.audit:Application'. That does not equal
            /// AuditEntry.DmsPtApplicationName ('ixos.biz.audit:ApplicationName'), so this pair
            /// does not follow the prefix rule that EventName and the next keys follow.
            /// </summary>
            public const string ApplicationName = "Application";
            /// <summary>
            /// ObjectType, ObjectId, Counter, UserName and DomainName each become the AuditEntry
            /// property of the same stem by prefixing 'ixos.biz.audit:'; for example
            /// 'ixos.biz.audit:Counter' is AuditEntry.DmsPtCounter.
            /// </summary>
            public const string ObjectType = "ObjectType";
            public const string ObjectId = "ObjectId";
            public const string Counter = "Counter";
            /// <summary>
            /// UserName shares its value with ExternalUserName further down.
            /// </summary>
            public const string UserName = "UserName";
            public const string DomainName = "DomainName";
            /// <summary>
            /// AuditLinkedEntityTypeId's value 'LinkedEntityType' is also the value of
            /// FilterLinkedEntityType, so the two keys are equal strings. Both differ from
            /// FilterLinkedEntityTypeIdentifier, which is 'LinkedEntityTypeName'.
            /// </summary>
            public const string AuditLinkedEntityTypeId = "LinkedEntityType";
            /// <summary>
            /// 'ixos.biz.audit:' + AuditContextEvents and 'ixos.biz.audit:' + AuditPDMSEvents give
            /// RecordTypeAuditEvents.DmsPtContextEvents and DmsPtPDMSEvents. Those are the two
            /// property identifiers named after the two bit groups in RecordTypeAuditEvents.
            /// </summary>
            public const string AuditContextEvents = "ContextEvents";
            public const string AuditPDMSEvents = "PDMSEvents";
            public const string AuditEnabled = "AuditEnabled";
            public const string AuditEvents = "AuditEvents";
            /// <summary>
            /// DesktopLinkEnabled and ExternalDataDictionariesEnabled match DocModeler identifiers
            /// after 'ixos.Customization:', but DocuLinkFoldersEnabled does not, because
            /// DocModeler.DmsPtDocuLinkEnabled ends in 'DocuLinkEnabled'.
            /// </summary>
            public const string DesktopLinkEnabled = "DesktopLinkEnabled";
            public const string DocuLinkFoldersEnabled = "DocuLinkFoldersEnabled";
            public const string ExternalDataDictionariesEnabled = "ExternalDataDictionariesEnabled";
            /// <summary>
            /// FullCompatibleVersions, ProjectFormatVersion and ProjectType become
            /// DocModeler.DmsPtFullCompatibleVersions, DmsPtProjectFormatVersion and
            /// DmsPtProjectType by prefixing 'ixos.Customization:'.
            /// </summary>
            public const string FullCompatibleVersions = "FullCompatibleVersions";
            public const string ProjectFormatVersion = "ProjectFormatVersion";
            public const string ProjectType = "ProjectType";
            /// <summary>
            /// ApplicationURL and AdminURL keep 'URL' in capitals, while ExternalUrl further down
            /// holds 'Url'. With case-sensitive comparison, these spellings do not match one
            /// another.
            /// </summary>
            public const string ApplicationURL = "ApplicationURL";
            public const string AdminURL = "AdminURL";
            public const string ApplicationRuntimeAccount = "ApplicationRuntimeAccount";
            public const string ApplicationArchiveId = "ApplicationArchiveId";
            public const string ApplicationRootFolderPath = "ApplicationRootFolderPath";
            /// <summary>
            /// IdoModel differs only in letter case from the 'IDOModel' part of
            /// DocModeler.DmsEtIDOModel. A case-sensitive comparison, such as the == used in
            /// AuditEntry.IsAuditingPropertyType, treats 'IdoModel' and 'IDOModel' as different.
            /// </summary>
            public const string IdoModel = "IdoModel";
            public const string InputValidation = "InputValidation";
            public const string ProjectEntityTypes = "ProjectEntityTypes";
            public const string EntityContainerTypes = "EntityContainerTypes";
            public const string QualifierTypes = "QualifierTypes";
            public const string RecordsManagementEnabled = "RecordsManagementEnabled";
            public const string AdminRightsACL = "AdminRightsACL";
            public const string DocuLinkModel = "DocuLinkModel";
            public const string DocuLinkFolders = "DocuLinkFolders";
            /// <summary>
            /// EOModelName, EOModelZip and EOModelXml share the 'EOModel' stem with
            /// DocModeler.DmsEtEOModel, an entity type identifier. The three keys themselves have
            /// no namespaced twins here.
            /// </summary>
            public const string EOModelName = "EOModelName";
            public const string EOModelZip = "EOModelZip";
            public const string EOModelXml = "EOModelXml";
            public const string Loaded = "Loaded";
            /// <summary>
            /// ProjectExternalDataDictionaries and ExternalDataDictionaries further down differ by
            /// the 'Project' prefix, so EndsWith(ExternalDataDictionaries) is true for both.
            /// </summary>
            public const string ProjectExternalDataDictionaries = "ProjectExternalDataDictionaries";
            public const string AttachedConfigurationFiles = "AttachedConfigurationFiles";
            public const string AttachedLocalizationFiles = "AttachedLocalizationFiles";
            public const string ProjectUserGroups = "ProjectUserGroups";
            public const string ProjectEntityTypePermissionProfiles = "ProjectEntityTypePermissionProfiles";
            public const string UIProfiles = "UIProfiles";
            public const string InputValidators = "InputValidators";
            public const string AuditTrailEntries = "AuditTrailEntries";
            /// <summary>
            /// ProjectIdentifier, UserGroupPermissionProfile, ReferencedUserGroup, UIProfile and
            /// PermissionProfileProjectUserGroupMappings are distinct keys. UIProfile differs from
            /// UIProfiles above by one letter and from UIProfileIdentifier further down by a
            /// suffix.
            /// </summary>
            public const string ProjectIdentifier = "ProjectIdentifier";
            public const string UserGroupPermissionProfile = "UserGroupPermissionProfile";
            public const string ReferencedUserGroup = "ReferencedUserGroup";
            public const string UIProfile = "UIProfile";
            public const string PermissionProfileProjectUserGroupMappings = "PermissionProfileProjectUserGroupMappings";
            /* External EntityType changes */
            public const string ReferencedEntityType = "ReferencedEntityType";
            /* Qualifier changes */
            public const string QualifierItem = "QualifierItem";
            /// <summary>
            /// QualifierItemType and QualifierItems both start with the text of QualifierItem, so a
            /// prefix test on QualifierItem matches all three keys.
            /// </summary>
            public const string QualifierItemType = "QualifierItemType";
            public const string QualifierItems = "QualifierItems";
            public const string ExternalEntityTypeIdentifier = "ExternalEntityTypeIdentifier";
            public const string IsClassificationQualifierType = "IsClassificationQualifierType";
            /* Updates for 16.1 */
            public const string Kind = "Kind";
            /// <summary>
            /// AccessRightDescriptors' value 'AccessRights' differs from its member name, and
            /// 'ixos.dms:' + AccessRightDescriptors equals System.DmsPtAccessRights.
            /// </summary>
            public const string AccessRightDescriptors = "AccessRights";
            /// <summary>
            /// Value, ExternalConnectionParameterValue and ExternalValue all hold 'Value', so three
            /// member names map to one text.
            /// </summary>
            public const string Value = "Value";
            /* End - Updates for 16.1 */
            public const string PermissionProfileAccessRightType = "PermissionProfileAccessRightType";
            /// <summary>
            /// The attached-file keys read 'FileName', 'Content' and 'MimeType'. The last two equal
            /// Content and MimeType above, so a stored text cannot show whether it came from the
            /// attached-file members or the plain ones.
            /// </summary>
            public const string AttachedFileName = "FileName";
            public const string AttachedFileContent = "Content";
            public const string AttachedFileMimeType = "MimeType";
            /// <summary>
            /// None of the keys from Versions to Components becomes a System identifier by
            /// prefixing 'ixos.dms:'. System abbreviates instead: DmsPtVersNo is 'ixos.dms:VersNo',
            /// not 'ixos.dms:VersionNumber'.
            /// </summary>
            public const string Versions = "Versions";
            public const string IsWorkingCopy = "IsWorkingCopy";
            public const string IsLocked = "IsLocked";
            public const string HasUnlockRight = "HasUnlockRight";
            public const string HasUndoCheckOutRight = "HasUndoCheckOutRight";
            public const string LockUserId = "LockUserId";
            public const string LockUserName = "LockUserName";
            public const string LockExpiresAt = "LockExpiresAt";
            public const string VersionNumber = "VersionNumber";
            public const string Renditions = "Renditions";
            public const string RenditionNumber = "RenditionNumber";
            public const string MainComponentNumber = "MainComponentNumber";
            public const string MainComponentContentType = "MainComponentContentType";
            public const string Components = "Components";
            public const string Filters = "Filters";
            /// <summary>
            /// Most Filter values drop the 'Filter' prefix, and some use other words: FilterOrder
            /// is 'Order', FilterOperation is 'Operation' and FilterIdentifier is
            /// 'NameOfConfiguration'. Prefixing 'ixos.dms.filter:' to 'Order' gives
            /// System.DmsPtFilterOrder. 'Operation' becomes 'ixos.dms.filter:Operation', not
            /// System.DmsPtFilterOperation ('ixos.dms.filter:TriggerOperation').
            /// </summary>
            public const string FilterOrder = "Order";
            public const string FilterOperation = "Operation";
            public const string FilterIdentifier = "NameOfConfiguration";
            /// <summary>
            /// FilterDescription is the only Filter key whose value keeps the prefix,
            /// 'FilterDescription', while System.DmsPtFilterDescription ends in plain
            /// 'Description'.
            /// </summary>
            public const string FilterDescription = "FilterDescription";
            /// <summary>
            /// FilterActionHandler ('ActionHandler') and FilterDisplayActionHandler
            /// ('DisplayActionHandler') share their words with the ActionHandler and
            /// DisplayActionHandler members of the Filter class.
            /// </summary>
            public const string FilterActionHandler = "ActionHandler";
            public const string FilterDisplayActionHandler = "DisplayActionHandler";
            /// <summary>
            /// Prefixing 'ixos.dms.filter:' to FilterConditions, FilterParameters and
            /// FilterExternalClass gives System.DmsPtFilterConditions, DmsPtFilterParameters and
            /// DmsPtFilterExternalClass.
            /// </summary>
            public const string FilterConditions = "Conditions";
            public const string FilterParameters = "Parameters";
            public const string FilterExternalClass = "ExternalClass";
            /// <summary>
            /// 'LinkedEntityTypeName' begins with 'LinkedEntityType', so
            /// StartsWith(FilterLinkedEntityType) is true for this key's value as well as its own.
            /// </summary>
            public const string FilterLinkedEntityTypeIdentifier = "LinkedEntityTypeName";
            public const string FilterLinkedEntityType = "LinkedEntityType";
            public const string FilterIsAuditFilter = "IsAuditFilter";
            /// <summary>
            /// 'ixos.dms:' + ArchiveId gives System.DmsPtArchiveId; FulltextId and
            /// BatchEditingEnabled have no System twin.
            /// </summary>
            public const string ArchiveId = "ArchiveId";
            public const string FulltextId = "FulltextId";
            public const string BatchEditingEnabled = "BatchEditingEnabled";
            public const string AttachedFormFiles = "AttachedFormFiles";
            /// <summary>
            /// UIProfileIdentifier, TabIdentifier and FormTypeName share member stems with
            /// DocModeler.DmsPtUIProfileIdentifier, DmsPtTabIdentifier and DmsPtFormTypeName. The
            /// values do not follow by prefixing, because those hold 'GUIProfileName', 'TabId' and
            /// 'FormType' after 'ixos.Customization:'.
            /// </summary>
            public const string UIProfileIdentifier = "UIProfileIdentifier";
            public const string TabIdentifier = "TabIdentifier";
            public const string FormTypeName = "FormTypeName";
            /// <summary>
            /// Prefixing 'ixos.Customization:' to ExternalDataDictionaryProvider and
            /// ExternalDataDictionaryImported gives the DocModeler identifiers of the same names.
            /// ReferencedExternalDataDictionary, ExternalDDO and the plural keys have no namespaced
            /// form here.
            /// </summary>
            public const string ReferencedExternalDataDictionary = "ReferencedExternalDataDictionary";
            public const string ExternalDataDictionaryProvider = "ExternalDataDictionaryProvider";
            public const string ExternalDataDictionaryImported = "ExternalDataDictionaryImported";
            public const string ExternalDDO = "ExternalDDO";
            public const string ExternalDataDictionaries = "ExternalDataDictionaries";
            public const string ExternalEntityTypes = "ExternalEntityTypes";
            /// <summary>
            /// Several external repository keys drop the 'External' prefix: ExternalRepository is
            /// 'Repository', ExternalRepositoryProvider is 'Provider', ExternalRepositoryGenerated
            /// is 'Generated' and ExternalConnectionParameterName is 'Name'. 'Repository' is also
            /// the local part of System.DdoPtRepository ('ddo.property:Repository').
            /// </summary>
            public const string ExternalRepository = "Repository";
            public const string ExternalRepositories = "ExternalRepositories";
            public const string ExternalConnectionParameters = "ExternalConnectionParameters";
            public const string ExternalRepositoryProvider = "Provider";
            public const string ExternalRepositoryGenerated = "Generated";
            public const string ExternalConnectionParameterName = "Name";
            public const string ExternalConnectionParameterValue = "Value";
            /// <summary>
            /// From here through ExternalIsPrimaryKey, each value is the member name without
            /// 'External'; for example ExternalConnectString is 'ConnectString'.
            /// </summary>
            public const string ExternalDatabaseConnection = "DatabaseConnection";
            /// <summary>
            /// ExternalServerName and ExternalUserName repeat the values of ServerName and UserName
            /// at the top of the class, so the same text serves both the plain and the external
            /// member.
            /// </summary>
            public const string ExternalServerName = "ServerName";
            public const string ExternalUserName = "UserName";
            /// <summary>
            /// ExternalPassword is only the key text 'Password'; no password value is held in this
            /// class.
            /// </summary>
            public const string ExternalPassword = "Password";
            public const string ExternalDatabaseName = "DatabaseName";
            public const string ExternalDatabaseType = "DatabaseType";
            public const string ExternalDataSource = "DataSource";
            public const string ExternalUrl = "Url";
            public const string ExternalDriver = "Driver";
            public const string ExternalConnectString = "ConnectString";
            /// <summary>
            /// ExternalLanguage is 'Language', the local part of both DocModeler.DmsPtLanguage
            /// ('ixos.Customization:Language') and System.DmsPtLanguage ('ixos.dms:Language'). The
            /// two namespaced forms are unequal strings.
            /// </summary>
            public const string ExternalLanguage = "Language";
            public const string ExternalText = "Text";
            public const string ExternalKey = "Key";
            public const string ExternalValue = "Value";
            public const string ExternalRepositoryDataItems = "RepositoryDataItems";
            public const string ExternalIndexType = "IndexType";
            public const string ExternalIsPrimaryKey = "IsPrimaryKey";
            public const string DocModelerVersion = "DocModelerVersion";
            public const string DocModelerOldVersionsReadAllowed = "DocModelerOldVersionsReadAllowed";
            public const string DocModelerOldVersionsWriteAllowed = "DocModelerOldVersionsWriteAllowed";
            public const string DocuLinkDataType = "DocuLinkDataType";
            /// <summary>
            /// Most DocuLink keys drop their prefix: DocuLinkDisplayNames is 'DisplayNames',
            /// DocuLinkConfigParameters is 'ConfigParameters', and the three filter keys are
            /// 'ValueFilters', 'AncestorFilters' and 'ContextFilters'. DocuLinkDataType and the two
            /// DocuLinkFolder keys keep it. 'DisplayNames' differs from DisplayName above by one
            /// letter.
            /// </summary>
            public const string DocuLinkDisplayNames = "DisplayNames";
            public const string DocuLinkConfigParameters = "ConfigParameters";
            /// <summary>
            /// DocuLinkFolderKeyPropertyTypes inserts 'Key' into DocuLinkFolderPropertyTypes, so
            /// the two share both prefix and suffix; only equality tells them apart.
            /// </summary>
            public const string DocuLinkFolderPropertyTypes = "DocuLinkFolderPropertyTypes";
            public const string DocuLinkFolderKeyPropertyTypes = "DocuLinkFolderKeyPropertyTypes";
            public const string DocuLinkValueFilters = "ValueFilters";
            public const string DocuLinkAncestorFilters = "AncestorFilters";
            public const string DocuLinkContextFilters = "ContextFilters";
            /// <summary>
            /// FilePathName closes the class and, like most keys here, equals its member name.
            /// </summary>
            public const string FilePathName = "FilePathName";
        }

        /// <summary>
        /// Pairs one audit event bit with its group flag and the resource id used to look up its
        /// display texts. Instances are built by the AuditEventDescriptors getters of
        /// RecordTypeAuditEvents and ProjectAuditEvents and held in their cached lists. All fields
        /// are public and writable, so a change made through one reference is seen by every later
        /// reader of that list.
        /// </summary>
        public class AuditEventDescriptor
        {
			/// <summary>
			/// Field initializers run before the constructor body, and the constructor then
			/// reassigns eventResId, eventText and eventDescription, so these initial values are
			/// replaced as soon as an instance is built.
			/// </summary>
			public string eventResId = "";
			/// <summary>
			/// Holds a single bit value from one of the event classes, such as 4 for
			/// EventModifyRecord. Because the values are distinct powers of two, chosen events can
			/// be combined with bitwise OR into one long: 1 | 4 = 5 for create and modify record.
			/// </summary>
			public long eventMask;
			/// <summary>
			/// Record events and context events reuse the same bit values, so 1 is both
			/// EventCreateRecord and EventViewInspectForm. This flag tells which group, and so
			/// which mask, a descriptor's bit belongs to.
			/// </summary>
			public bool isContextEvent;
			public string eventText = "";
			public string eventDescription = "";

			public AuditEventDescriptor(long eventMask, bool isContextEvent, string eventResId)
			{
				this.eventMask = eventMask;
				this.isContextEvent = isContextEvent;
				this.eventResId = eventResId;

				// Display texts are fetched here once through DorraTec.GetString. Each descriptor
				// is constructed once per cached list, so these lookups run on the first read of
				// AuditEventDescriptors and not on later ones.
				this.eventText = DorraTec.GetString(eventResId);
				// The description key is the event id with '.Description' appended, for example
				// 'ModelConstants.RecordTypeAuditEvents.EventCreateRecord.Description'.
				this.eventDescription = DorraTec.GetString(eventResId + ".Description");
			}
        }

        /// <summary>
        /// Holds the entity and property type identifiers of the 'ixos.biz.audit' namespace and a
        /// test for the property ones. The two entity types, DmsEtEntry and DmsEtEventType, are not
        /// part of that test, so IsAuditingPropertyType('ixos.biz.audit:Entry') returns false.
        /// </summary>
        public class AuditEntry
        {
            /// <summary>
            /// 'ixos.biz.audit:Entry' EntityType identifier.
            /// </summary>
            public const string DmsEtEntry = "ixos.biz.audit:Entry";
            /// <summary>
            /// 'ixos.biz.audit:EventType' EntityType identifier.
            /// </summary>
            public const string DmsEtEventType = "ixos.biz.audit:EventType";

            /// <summary>
            /// 'ixos.biz.audit:Event' PropertyType identifier.
            /// </summary>
            public const string DmsPtEvent = "ixos.biz.audit:Event";
            /// <summary>
            /// 'ixos.biz.audit:EventDetails' PropertyType identifier.
            /// </summary>
            public const string DmsPtEventDetails = "ixos.biz.audit:EventDetails";
            /// <summary>
            /// 'ixos.biz.audit:ApplicationName' PropertyType identifier.
            /// </summary>
            public const string DmsPtApplicationName = "ixos.biz.audit:ApplicationName";
            /// <summary>
            /// 'ixos.biz.audit:ObjectType' PropertyType identifier.
            /// </summary>
            public const string DmsPtObjectType = "ixos.biz.audit:ObjectType";
            /// <summary>
            /// 'ixos.biz.audit:ObjectId' PropertyType identifier.
            /// </summary>
            public const string DmsPtObjectId = "ixos.biz.audit:ObjectId";
            /// <summary>
            /// 'ixos.biz.audit:Counter' PropertyType identifier.
            /// </summary>
            public const string DmsPtCounter = "ixos.biz.audit:Counter";
            /// <summary>
            /// 'ixos.biz.audit:UserName' PropertyType identifier.
            /// </summary>
            public const string DmsPtUserName = "ixos.biz.audit:UserName";
            /// <summary>
            /// 'ixos.biz.audit:UserGroupName' PropertyType identifier.
            /// </summary>
            public const string DmsPtUserGroupName = "ixos.biz.audit:UserGroupName";
            /// <summary>
            /// 'ixos.biz.audit:DomainName' PropertyType identifier.
            /// </summary>
            public const string DmsPtDomainName = "ixos.biz.audit:DomainName";
            /// <summary>
            /// 'ixos.biz.audit:Description' PropertyType identifier.
            /// </summary>
            public const string DmsPtDescription = "ixos.biz.audit:Description";

            /// <summary>
            /// Determine whether the specified identifier is one of the Audit properties.
            /// </summary>
            public static bool IsAuditingPropertyType(string identifier)
            {
                // Uses string ==, which is ordinal and case-sensitive and returns false for null
                // without throwing. Ten identifiers pass. 'ixos.biz.audit:Event' returns true,
                // while 'ixos.biz.audit:event' (lower-case e) and 'ixos.biz.audit:Application'
                // return false. A new audit property constant must also be added to this chain, or
                // the test will not recognise it.
                return
                    (identifier == DmsPtEvent)
                    || (identifier == DmsPtEventDetails)
                    || (identifier == DmsPtApplicationName)
                    || (identifier == DmsPtObjectType)
                    || (identifier == DmsPtObjectId)
                    || (identifier == DmsPtCounter)
                    || (identifier == DmsPtUserName)
                    || (identifier == DmsPtUserGroupName)
                    || (identifier == DmsPtDomainName)
                    || (identifier == DmsPtDescription);
            }
        }

        /// <summary>
        /// Defines the record-level audit bits in two groups and lazily builds their descriptor
        /// list. The first group (1 to 1024) and the context group (1 to 128) start from the same
        /// low bits, so a value has meaning only together with its group, which the isContextEvent
        /// flag of each descriptor records. DmsPtContextEvents and DmsPtPDMSEvents are two separate
        /// property identifiers, one named for each group.
        /// </summary>
        public class RecordTypeAuditEvents
        {
            /// <summary>
            /// These identifiers share the 'ixos.biz.audit' namespace with AuditEntry, but
            /// IsAuditingPropertyType does not list them, so it returns false for
            /// DmsPtEntityTypeId, DmsPtContextEvents and DmsPtPDMSEvents.
            /// </summary>
            public const string DmsEtRecordEvents = "ixos.biz.audit:RecordEvents";
            public const string DmsPtEntityTypeId = "ixos.biz.audit:EntityTypeId";
            public const string DmsPtContextEvents = "ixos.biz.audit:ContextEvents";
            public const string DmsPtPDMSEvents = "ixos.biz.audit:PDMSEvents";

            /// <summary>
            /// Cache for the descriptor list, null until the getter first runs. Only the getter
            /// assigns it, and after that the same ArrayList is handed out on every call.
            /// </summary>
            private static ArrayList eventDescriptors = null;
            /// <summary>
            /// Each value is a distinct power of two with its own bit, so several can be OR-ed into
            /// one long: EventCreateRecord | EventModifyRecord | EventVersionControl = 1 | 4 | 8 =
            /// 13, and (13 &amp; EventModifyRecord) != 0 tests for one of them. These are static
            /// readonly rather than const, so they are read at run time and cannot appear as case
            /// labels in a switch.
            /// </summary>
            public static readonly long EventCreateRecord         =    1;
            public static readonly long EventDeleteRecord         =    2;
            public static readonly long EventModifyRecord         =    4;
            public static readonly long EventVersionControl       =    8;
            public static readonly long EventModifyLock           =   16;
            public static readonly long EventAddNote              =   32;
            public static readonly long EventModifyAnnotation     =   64;
            public static readonly long EventModifyClassification =  128;
            /// <summary>
            /// EventModifyRetentionClass and EventModifyHold take bits 256 and 512, between
            /// EventModifyClassification (128) and EventFolderAssignment (1024). A new event in
            /// this group needs an unused bit, and the next one above 1024 is 2048.
            /// </summary>
            public static readonly long EventModifyRetentionClass =  256;
            public static readonly long EventModifyHold           =  512;
            public static readonly long EventFolderAssignment     = 1024;

            // context events
            public static readonly long EventViewInspectForm      = 1;
            /// <summary>
            /// Context-event values restart at 1 and reuse bits already taken in the first group;
            /// for example EventViewContent (2) equals EventDeleteRecord (2). Testing a context
            /// mask against a record constant would give a false match, so each mask must be tested
            /// only with constants of its own group.
            /// </summary>
            public static readonly long EventViewContent          = 2;
            public static readonly long EventDownloadContent      = 4;
            public static readonly long EventViewNotes            = 8;
            public static readonly long EventFollowRelation       = 16;
            /// <summary>
            /// EventCheckSignature jumps to 128, leaving bits 32 and 64 unused in the context
            /// group. OR-ing every context event here gives 1 | 2 | 4 | 8 | 16 | 128 = 159.
            /// </summary>
            public static readonly long EventCheckSignature       = 128;

			/// <summary>
			/// Gets the event descriptors.
			/// </summary>
			/// <value>The event descriptors.</value>
			public static ArrayList AuditEventDescriptors 
			{
				// Builds the list on the first read and returns the cached instance afterwards.
				// Callers share that one ArrayList, so adding, removing or reordering its items
				// changes what every later caller gets. Items come back typed as object and must
				// be cast to AuditEventDescriptor.
				get 
				{
					// The null test is the only guard, so the body below does not run again once
					// the field is set. The texts resolved by DorraTec.GetString on that first
					// pass are the ones kept.
					if(eventDescriptors == null)
					{
						// Entries go in the order written below. Nine record events flagged true
						// occupy indexes 0 to 8 and six context events flagged false occupy 9 to
						// 14, for 15 items. Reordering these calls changes the indexes callers
						// see.
						eventDescriptors = new ArrayList();
						/* P-event descriptors */
						eventDescriptors.Add(new AuditEventDescriptor(EventCreateRecord,         true, "ModelConstants.RecordTypeAuditEvents.EventCreateRecord"));
						// Each resource id spells out the member path as literal text,
						// 'ModelConstants.RecordTypeAuditEvents.' plus the member name. Renaming a
						// member does not change this string, so the lookup key stays as written.
						eventDescriptors.Add(new AuditEventDescriptor(EventDeleteRecord,         true, "ModelConstants.RecordTypeAuditEvents.EventDeleteRecord"));
						eventDescriptors.Add(new AuditEventDescriptor(EventModifyRecord,         true, "ModelConstants.RecordTypeAuditEvents.EventModifyRecord"));
						eventDescriptors.Add(new AuditEventDescriptor(EventVersionControl,       true, "ModelConstants.RecordTypeAuditEvents.EventVersionControl"));
						eventDescriptors.Add(new AuditEventDescriptor(EventModifyLock,           true, "ModelConstants.RecordTypeAuditEvents.EventModifyLock"));
						eventDescriptors.Add(new AuditEventDescriptor(EventAddNote,              true, "ModelConstants.RecordTypeAuditEvents.EventAddNote"));
						eventDescriptors.Add(new AuditEventDescriptor(EventModifyAnnotation,     true, "ModelConstants.RecordTypeAuditEvents.EventModifyAnnotation"));
						eventDescriptors.Add(new AuditEventDescriptor(EventModifyClassification, true, "ModelConstants.RecordTypeAuditEvents.EventModifyClassification"));
						// EventFolderAssignment (1024) follows EventModifyClassification (128)
						// directly in the list, so list order is not bit order and an entry's
						// index does not give its bit.
						eventDescriptors.Add(new AuditEventDescriptor(EventFolderAssignment,     true, "ModelConstants.RecordTypeAuditEvents.EventFolderAssignment"));

						/* C-event descriptors */
						eventDescriptors.Add(new AuditEventDescriptor(EventViewInspectForm,      false, "ModelConstants.RecordTypeAuditEvents.EventViewInspectForm"));
						// The false flag on the six context entries keeps EventViewContent (2)
						// apart from EventDeleteRecord (2), which has the same bit value, in this
						// one list.
						eventDescriptors.Add(new AuditEventDescriptor(EventViewContent,          false, "ModelConstants.RecordTypeAuditEvents.EventViewContent"));
						eventDescriptors.Add(new AuditEventDescriptor(EventDownloadContent,      false, "ModelConstants.RecordTypeAuditEvents.EventDownloadContent"));
						eventDescriptors.Add(new AuditEventDescriptor(EventViewNotes,            false, "ModelConstants.RecordTypeAuditEvents.EventViewNotes"));
						eventDescriptors.Add(new AuditEventDescriptor(EventFollowRelation,       false, "ModelConstants.RecordTypeAuditEvents.EventFollowRelation"));
						eventDescriptors.Add(new AuditEventDescriptor(EventCheckSignature,       false, "ModelConstants.RecordTypeAuditEvents.EventCheckSignature"));
					}
					// Returns the cached list itself rather than a copy.
					return eventDescriptors;
				}
			}
        }

        /// <summary>
        /// Defines the project-level audit bits and lazily builds their descriptor list the same
        /// way as RecordTypeAuditEvents. Every descriptor here is created with isContextEvent
        /// false, so the flag does not split this list into groups. Bits run from 1 to 32768 with
        /// no overlaps inside this class.
        /// </summary>
        public class ProjectAuditEvents
        {
            /// <summary>
            /// This cache is separate from the one in RecordTypeAuditEvents. Each getter creates
            /// its own descriptor objects, so the two lists never share items.
            /// </summary>
            private static ArrayList eventDescriptors = null;
            /// <summary>
            /// Each value is a distinct power of two from 2^0 to 2^15, so all sixteen fit in the
            /// low 16 bits of the long, and OR-ing every one of them gives 65535.
            /// </summary>
            public static readonly long EventAppStartStop         =    1;
            public static readonly long EventUserLoginLogout      =    2;
            public static readonly long EventTimeoutsFailedLogins =    4;
            public static readonly long EventAssignProfiles       =    8;
            public static readonly long EventExecuteQuery         =   16;
            public static readonly long EventOpenWorkingCopies    =   32;
            public static readonly long EventOpenTasks            =   64;
            public static readonly long EventOpenIndexing         =  128;
            public static readonly long EventOpenWorkflows        =  256;
            public static readonly long EventDocuLinkNavigation   =  512;
            public static readonly long EventSendTask             = 1024;
            public static readonly long EventSendEMail            = 2048;
            public static readonly long EventStartWorkflow        = 4096;
            /// <summary>
            /// EventIndexing (8192) and EventOpenIndexing (128) are separate bits; a mask of 8192 |
            /// 128 = 8320 holds both.
            /// </summary>
            public static readonly long EventIndexing             = 8192;

            /// <summary>
            /// EventTasks and EventRenditions continue the doubling after EventIndexing, taking
            /// 16384 and 32768. A further event would need 65536 or higher, still well inside a
            /// long.
            /// </summary>
            public static readonly long EventTasks                = 16384;
            public static readonly long EventRenditions           = 32768;

			/// <summary>
			/// Gets the event descriptors.
			/// </summary>
			/// <value>The event descriptors.</value>
			public static ArrayList AuditEventDescriptors 
			{
				// Follows the record getter's pattern: the list is built on the first read and
				// cached, and the shared ArrayList is returned on each call. It holds 14 entries
				// in the order added below, beginning with EventAppStartStop at index 0.
				get 
				{
					if(eventDescriptors == null)
					{
						// Resource ids here use the 'ModelConstants.ProjectAuditEvents.' stem.
						// EventAppStartStop and EventCreateRecord are both 1, but they still
						// resolve different text keys.
						eventDescriptors = new ArrayList();

						/* C-event descriptors */
						eventDescriptors.Add(new AuditEventDescriptor(EventAppStartStop,         false, "ModelConstants.ProjectAuditEvents.EventAppStartStop"));
						eventDescriptors.Add(new AuditEventDescriptor(EventUserLoginLogout,      false, "ModelConstants.ProjectAuditEvents.EventUserLoginLogout"));
						eventDescriptors.Add(new AuditEventDescriptor(EventTimeoutsFailedLogins, false, "ModelConstants.ProjectAuditEvents.EventTimeoutsFailedLogins"));
						eventDescriptors.Add(new AuditEventDescriptor(EventAssignProfiles,       false, "ModelConstants.ProjectAuditEvents.EventAssignProfiles"));
						eventDescriptors.Add(new AuditEventDescriptor(EventExecuteQuery,         false, "ModelConstants.ProjectAuditEvents.EventExecuteQuery"));
						eventDescriptors.Add(new AuditEventDescriptor(EventOpenWorkingCopies,    false, "ModelConstants.ProjectAuditEvents.EventOpenWorkingCopies"));
						eventDescriptors.Add(new AuditEventDescriptor(EventOpenTasks,            false, "ModelConstants.ProjectAuditEvents.EventOpenTasks"));
						eventDescriptors.Add(new AuditEventDescriptor(EventOpenIndexing,         false, "ModelConstants.ProjectAuditEvents.EventOpenIndexing"));
						// EventDocuLinkNavigation (512) is added right after EventOpenIndexing
						// (128), so in this list too the index and the bit position do not move
						// together.
						eventDescriptors.Add(new AuditEventDescriptor(EventDocuLinkNavigation,   false, "ModelConstants.ProjectAuditEvents.EventDocuLinkNavigation"));
						eventDescriptors.Add(new AuditEventDescriptor(EventSendTask,             false, "ModelConstants.ProjectAuditEvents.EventSendTask"));
						eventDescriptors.Add(new AuditEventDescriptor(EventSendEMail,            false, "ModelConstants.ProjectAuditEvents.EventSendEMail"));
						// EventIndexing (8192) follows EventSendEMail (2048) in the list, and its
						// description is looked up under
						// 'ModelConstants.ProjectAuditEvents.EventIndexing.Description'.
						eventDescriptors.Add(new AuditEventDescriptor(EventIndexing,             false, "ModelConstants.ProjectAuditEvents.EventIndexing"));
						eventDescriptors.Add(new AuditEventDescriptor(EventTasks,                false, "ModelConstants.ProjectAuditEvents.EventTasks"));
						eventDescriptors.Add(new AuditEventDescriptor(EventRenditions,           false, "ModelConstants.ProjectAuditEvents.EventRenditions"));
					}
					return eventDescriptors;
				}
			}
        }

        /// <summary>
        /// Holds identifiers in the 'ixos.biz' and 'ixos.ido' namespaces. DmsNameSpace and
        /// DmsIdoNameSpace hold bare namespace names with no colon, so building an identifier from
        /// them needs one added: DmsIdoNameSpace + ':' + 'ExternalEntity' gives
        /// DmsEtExternalEntityTypeId. The two DocuLink namespace constants already end with a colon
        /// and take a local name directly, so DmsNameSpaceDocuLinkView + 'X' gives
        /// 'ixos.biz.doculink.view:X'.
        /// </summary>
        public class PDMS
        {
            // DMS namespace
            public const string DmsNameSpace = "ixos.biz";
            // IDO namespace
            public const string DmsIdoNameSpace = "ixos.ido";

            /// <summary>
            /// 'ixos.biz.doculink.view:' namespace.
            /// </summary>
            public const string DmsNameSpaceDocuLinkView = "ixos.biz.doculink.view:";

            /// <summary>
            /// 'ixos.biz.doculink.folder:' namespace.
            /// </summary>
            public const string DmsNameSpaceDocuLinkFolder = "ixos.biz.doculink.folder:";

            /// <summary>
            /// 'ixos.biz.lateindexing:ToBeIndexed' EntityType identifier.
            /// </summary>
            public const string DmsEtToBeIndexed = "ixos.biz.lateindexing:ToBeIndexed";

            /// <summary>
            /// 'ixos.biz.docrouting:Inbox' EntityType identifier.
            /// </summary>
            public const string DmsEtInboxEntityTypeId = "ixos.biz.docrouting:Inbox";

            /// <summary>
            /// 'ixos.biz.docrouting:Outbox' EntityType identifier.
            /// </summary>
            public const string DmsEtOutboxEntityTypeId = "ixos.biz.docrouting:Outbox";

            /// <summary>
            /// 'ixos.biz.favorites:Favorites' EntityType identifier.
            /// </summary>
            public const string DmsEtFavoritesEntityTypeId = "ixos.biz.favorites:Favorites";

            /// <summary>
            /// 'ixos.ido:ExternalEntity' EntityType identifier.
            /// </summary>
            public const string DmsEtExternalEntityTypeId = "ixos.ido:ExternalEntity";

            /// <summary>
            /// 'ixos.ido:DefaultEntityContainer' EntityContainerType identifier.
            /// </summary>
            public const string DmsEctDefaultEntityContainerTypeId = "ixos.ido:DefaultEntityContainer";

            /// <summary>
            /// Lives in 'ixos.biz.classification', below DmsNameSpace, while
            /// System.DmsEtClassification uses 'ixos.dms.classification'. The two classification
            /// identifiers are unequal texts.
            /// </summary>
            public const string DmsQtClassification = "ixos.biz.classification:AssignableClassification";

            /// <summary>
            /// 'ixos.biz.docrouting:dueDate' PropertyType identifier.
            /// </summary>
            public const string DmsPtDocRoutingDueDate = "ixos.biz.docrouting:dueDate";
            /// <summary>
            /// 'ixos.biz.docrouting:deliveryDate' PropertyType identifier.
            /// </summary>
            public const string DmsPtDocRoutingDeliveryDate = "ixos.biz.docrouting:deliveryDate";
            /// <summary>
            /// 'ixos.biz.docrouting:subject' PropertyType identifier.
            /// </summary>
            public const string DmsPtDocRoutingSubject = "ixos.biz.docrouting:subject";
            /// <summary>
            /// 'ixos.biz.docrouting:inboxItem' RelationType identifier.
            /// </summary>
            public const string DmsRtDocRoutingInboxItem = "ixos.biz.docrouting:inboxItem";

            /// <summary>
            /// 'ixos.biz.lateindexing:toDocument' RelationType identifier.
            /// </summary>
            public const string DmsRtLateIndexingToDocument = "ixos.biz.lateindexing:toDocument";

            /// <summary>
            /// 'ixos.biz.docrouting:linkedEntity' RelationType unified id.
            /// </summary>
            public const string DmsRtDocRountingLinkedEntity = "ixos.biz.docrouting:linkedEntity";
        }

        /// <summary>
        /// Holds identifiers under 'ixos.Customization:' with a capital C, unlike the lower-case
        /// namespaces elsewhere in this file. Most are const, but DmsPtGUIProfileName,
        /// DmsPtUserGroupId and DmsPtProfileName are static readonly. They are read at run time, so
        /// changing them needs no rebuild of callers, but they cannot be used as case labels,
        /// attribute arguments or other constant expressions.
        /// </summary>
        public class DocModeler
        {
            /// <summary>
            /// 'ixos.Customization:Project' EntityType identifier.
            /// </summary>
            public const string DmsEtCustomizationProject = "ixos.Customization:Project";

            /// <summary>
            /// 'ixos.Customization:ExternalDataDictionary' EntityType identifier.
            /// </summary>
            public const string DmsEtExternalDatabaseDataDictionary = "ixos.Customization:ExternalDataDictionary";

            /// <summary>
            /// 'ixos.Customization:ExternalDataDictionaryId' PropertyType identifier.
            /// </summary>
            public const string DmsPtExternalDataDictionaryId = "ixos.Customization:ExternalDataDictionaryId";

            /// <summary>
            /// 'ixos.Customization:ExternalDataDictionaryProvider' PropertyType identifier.
            /// </summary>
            public const string DmsPtExternalDataDictionaryProvider = "ixos.Customization:ExternalDataDictionaryProvider";

            /// <summary>
            /// 'ixos.Customization:ExternalDataDictionaryImported' PropertyType identifier.
            /// </summary>
            public const string DmsPtExternalDataDictionaryImported = "ixos.Customization:ExternalDataDictionaryImported";

            /// <summary>
            /// 'ixos.Customization:ViewName' PropertyType identifier.
            /// </summary>
            public const string DmsPtDocuLinkViewName = "ixos.Customization:ViewName";

            /// <summary>
            /// Holds the same text as DmsPtGUIProfileName further down, one as const and one as
            /// static readonly, so the two compare equal. The member name says UIProfileIdentifier,
            /// but the value ends in 'GUIProfileName', and AttributeNames.UIProfileIdentifier is
            /// the different text 'UIProfileIdentifier'.
            /// </summary>
            public const string DmsPtUIProfileIdentifier = "ixos.Customization:GUIProfileName";

            /// <summary>
            /// 'ixos.Customization:TabId' PropertyType identifier.
            /// </summary>
            public const string DmsPtTabIdentifier = "ixos.Customization:TabId";

            /// <summary>
            /// 'ixos.Customization:FormType' PropertyType identifier.
            /// </summary>
            public const string DmsPtFormTypeName = "ixos.Customization:FormType";

            /// <summary>
            /// 'ixos.Customization:Language' PropertyType identifier.
            /// </summary>
            public const string DmsPtLanguage = "ixos.Customization:Language";

            /// <summary>
            /// 'ixos.Customization:ProjectName' PropertyType identifier.
            /// </summary>
            public const string DmsPtProjectName = "ixos.Customization:ProjectName";

            /// <summary>
            /// 'ixos.Customization:AuditEnabled' PropertyType identifier.
            /// </summary>
            public const string DmsPtAuditEnabled = "ixos.Customization:AuditEnabled";

            /// <summary>
            /// 'ixos.Customization:AuditEvents' PropertyType identifier.
            /// </summary>
            public const string DmsPtAuditEvents = "ixos.Customization:AuditEvents";

            /// <summary>
            /// 'ixos.Customization:DesktopLinkEnabled' PropertyType identifier.
            /// </summary>
            public const string DmsPtDesktopLinkEnabled = "ixos.Customization:DesktopLinkEnabled";

            /// <summary>
            /// 'ixos.Customization:DocuLinkEnabled' PropertyType identifier.
            /// </summary>
            public const string DmsPtDocuLinkEnabled = "ixos.Customization:DocuLinkEnabled";

            /// <summary>
            /// 'ixos.Customization:ExternalDataDictionariesEnabled' PropertyType identifier.
            /// </summary>
            public const string DmsPtExternalDataDictionariesEnabled = "ixos.Customization:ExternalDataDictionariesEnabled";

            /// <summary>
            /// 'ixos.Customization:FullCompatibleVersions' PropertyType identifier.
            /// </summary>
            public const string DmsPtFullCompatibleVersions = "ixos.Customization:FullCompatibleVersions";

            /// <summary>
            /// 'ixos.Customization:ProjectFormatVersion' PropertyType identifier.
            /// </summary>
            public const string DmsPtProjectFormatVersion = "ixos.Customization:ProjectFormatVersion";

            /// <summary>
            /// 'ixos.Customization:ProjectType' PropertyType identifier.
            /// </summary>
            public const string DmsPtProjectType = "ixos.Customization:ProjectType";

            /// <summary>
            /// 'ixos.Customization:RecordTypeId' PropertyType identifier.
            /// </summary>
            public const string DmsPtRecordTypeId = "ixos.Customization:RecordTypeId";

            /// <summary>
            /// 'ixos.Customization:AdminIndexing' PropertyType identifier.
            /// </summary>
            public const string DmsPtAdminIndexing = "ixos.Customization:AdminIndexing";

            /// <summary>
            /// 'ixos.Customization:ChangePersonalSettings' PropertyType identifier.
            /// </summary>
            public const string DmsPtChangePersonalSettings = "ixos.Customization:ChangePersonalSettings";

            /// <summary>
            /// 'ixos.Customization:PropertyRead' PropertyType identifier.
            /// </summary>
            public const string DmsPtPropertyRead = "ixos.Customization:PropertyRead";

            /// <summary>
            /// 'ixos.Customization:PropertyWrite' PropertyType identifier.
            /// </summary>
            public const string DmsPtPropertyWrite = "ixos.Customization:PropertyWrite";

            /// <summary>
            /// 'ixos.Customization:ContentRead' PropertyType identifier.
            /// </summary>
            public const string DmsPtContentRead = "ixos.Customization:ContentRead";

            /// <summary>
            /// 'ixos.Customization:ContentWrite' PropertyType identifier.
            /// </summary>
            public const string DmsPtContentWrite = "ixos.Customization:ContentWrite";

            /// <summary>
            /// 'ixos.Customization:NoteRead' PropertyType identifier.
            /// </summary>
            public const string DmsPtNoteRead = "ixos.Customization:NoteRead";

            /// <summary>
            /// 'ixos.Customization:NoteWrite' PropertyType identifier.
            /// </summary>
            public const string DmsPtNoteWrite = "ixos.Customization:NoteWrite";

            /// <summary>
            /// 'ixos.Customization:AnnoRead' PropertyType identifier.
            /// </summary>
            public const string DmsPtAnnoRead = "ixos.Customization:AnnoRead";

            /// <summary>
            /// 'ixos.Customization:AnnoWrite' PropertyType identifier.
            /// </summary>
            public const string DmsPtAnnoWrite = "ixos.Customization:AnnoWrite";

            /// <summary>
            /// 'ixos.Customization:Create' PropertyType identifier.
            /// </summary>
            public const string DmsPtCreate = "ixos.Customization:Create";

            /// <summary>
            /// 'ixos.Customization:Dispose' PropertyType identifier.
            /// </summary>
            public const string DmsPtDispose = "ixos.Customization:Dispose";

            /// <summary>
            /// 'ixos.Customization:MailAsAttachment' PropertyType identifier.
            /// </summary>
            public const string DmsPtMailAsAttachment = "ixos.Customization:MailAsAttachment";

            /// <summary>
            /// 'ixos.Customization:MailAsLink' PropertyType identifier.
            /// </summary>
            public const string DmsPtMailAsLink = "ixos.Customization:MailAsLink";

            /// <summary>
            /// 'ixos.Customization:SaveToFile' PropertyType identifier.
            /// </summary>
            public const string DmsPtSaveToFile = "ixos.Customization:SaveToFile";

            /// <summary>
            /// 'ixos.Customization:Print' PropertyType identifier.
            /// </summary>
            public const string DmsPtPrint = "ixos.Customization:Print";

            /// <summary>
            /// 'ixos.Customization:CopyToClipboard' PropertyType identifier.
            /// </summary>
            public const string DmsPtCopyToClipboard = "ixos.Customization:CopyToClipboard";

            /// <summary>
            /// 'ixos.Customization:GUIProfile' EntityType identifier.
            /// </summary>
            public const string DmsEtGUIProfile = "ixos.Customization:GUIProfile";

            /// <summary>
            /// 'ixos.Customization:IDOModel' EntityType identifier.
            /// </summary>
            public const string DmsEtIDOModel = "ixos.Customization:IDOModel";

            /// <summary>
            /// 'ixos.Customization:EOModel' EntityType identifier.
            /// </summary>
            public const string DmsEtEOModel = "ixos.Customization:EOModel";

            /// <summary>
            /// 'ixos.Customization:InputValidation' EntityType identifier.
            /// </summary>
            public const string DmsEtInputValidation = "ixos.Customization:InputValidation";

            /// <summary>
            /// 'ixos.Customization:FunctionalRightProfile' EntityType identifier.
            /// </summary>
            public const string DmsEtFunctionalRightProfile = "ixos.Customization:FunctionalRightProfile";

            /// <summary>
            /// 'ixos.Customization:RecordAccessRightProfile' EntityType identifier.
            /// </summary>
            public const string DmsEtRecordAccessRightProfile = "ixos.Customization:RecordAccessRightProfile";

            /// <summary>
            /// 'ixos.Customization:RecordTypeUserGroupInfo' EntityType identifier.
            /// </summary>
            public const string DmsEtRecordTypeUserGroupInfo = "ixos.Customization:RecordTypeUserGroupInfo";

            /// <summary>
            /// 'ixos.Customization:ADCProperties' EntityType identifier.
            /// </summary>
            public const string DmsEtADCProperties = "ixos.Customization:ADCProperties";

            /// <summary>
            /// 'ixos.Customization:DocRouting' EntityType identifier.
            /// </summary>
            public const string DmsEtDocRouting = "ixos.Customization:DocRouting";

            /// <summary>
            /// 'ixos.Customization:DocuLinkView' EntityType identifier.
            /// </summary>
            public const string DmsEtDocuLinkView = "ixos.Customization:DocuLinkView";

            /// <summary>
            /// 'ixos.Customization:GUIConfig' EntityType identifier.
            /// </summary>
            public const string DmsEtGUIConfig = "ixos.Customization:GUIConfig";

            /// <summary>
            /// 'ixos.Customization:LocalizationInfo' EntityType identifier.
            /// </summary>
            public const string DmsEtLocalizationInfo = "ixos.Customization:LocalizationInfo";

            /// <summary>
            /// 'ixos.Customization:Form' EntityType identifier.
            /// </summary>
            public const string DmsEtAttachedFormFile = "ixos.Customization:Form";

            /// <summary>
            /// 'ixos.Customization:GUIProfileName' PropertyType identifier.
            /// </summary>
            public readonly static string DmsPtGUIProfileName = "ixos.Customization:GUIProfileName";

            /// <summary>
            /// 'ixos.Customization:UserGroupInfo' EntityType identifier.
            /// </summary>
            public const string DmsEtUserGroupInfo = "ixos.Customization:UserGroupInfo";

            /// <summary>
            /// 'ixos.Customization:UserGroupId' PropertyType identifier.
            /// </summary>
            public readonly static string DmsPtUserGroupId = "ixos.Customization:UserGroupId";

            /// <summary>
            /// 'ixos.Customization:ProfileName' PropertyType identifier.
            /// </summary>
            public readonly static string DmsPtProfileName = "ixos.Customization:ProfileName";

            /// <summary>
            /// 'ixos.Customization:FunctionalRightProfileName' PropertyType identifier.
            /// </summary>
            public const string DmsPtFunctionalRightProfileName = "ixos.Customization:FunctionalRightProfileName";

            /// <summary>
            /// 'ixos.Customization:AdministrationUserGroupInfo' EntityType identifier.
            /// </summary>
            public const string DmsEtAdministrationUserGroupInfo = "ixos.Customization:AdministrationUserGroupInfo";

            /// <summary>
            /// 'ixos.Customization:AdministrationRights' PropertyType identifier.
            /// </summary>
            public const string DmsPtAdministrationRights = "ixos.Customization:AdministrationRights";

            /// <summary>
            /// 'ixos.Customization:ProjectId' PropertyType identifier.
            /// </summary>
            public const string DmsPtProjectId = "ixos.Customization:ProjectId";
        }

        /// <summary>
        /// Holds the name given to the default permission profile, a bare name rather than a
        /// namespaced identifier. Inside ModelConstants but outside AttributeNames, the simple name
        /// Project refers to this class.
        /// </summary>
        public class Project
        {

            /// <summary>
            /// Defines a name for the default PermissionProfile.
            /// </summary>
            public const string DefaultPermissionProfileName = "DefaultDocumentProfile";
        }

        /// <summary>
        /// Action Handler used for the DocModeler system
        /// </summary>
        public class Filter
        {
            /// <summary>
            /// Every handler class name here has a display counterpart below. The two match by
            /// class name and differ only in the leading package segment ("ixos." versus
            /// "alravia.").
            /// </summary>
            public const string ActionHandlerAudit          = "ixos.dms.filter.handler.AuditActionHandler.class"; 
            /// <summary>
            /// The values keep the '.class' ending as part of the string, so a name without it does
            /// not match: 'ixos.dms.filter.handler.DummyActionHandler' is not equal to
            /// ActionHandlerDummy.
            /// </summary>
            public const string ActionHandlerDummy          = "ixos.dms.filter.handler.DummyActionHandler.class"; 
            /// <summary>
            /// The fulltext and rendition handlers use the shortened class names
            /// 'FtxtJobActionHandler' and 'RenderJobActionHandler' rather than the member words, so
            /// matching must use these exact texts.
            /// </summary>
            public const string ActionHandlerFulltext       = "ixos.dms.filter.handler.FtxtJobActionHandler.class"; 
            public const string ActionHandlerRenditions     = "ixos.dms.filter.handler.RenderJobActionHandler.class";

            /// <summary>
            /// Converting between the two families swaps the 5-character 'ixos.' for the
            /// 8-character 'alravia.', so each display name is 3 characters longer than its handler
            /// name. 'ixos.dms.filter.handler.AuditActionHandler.class' has 48 characters and its
            /// display twin has 51.
            /// </summary>
            public const string DisplayActionHandlerAudit      = "alravia.dms.filter.handler.AuditActionHandler.class"; 
            public const string DisplayActionHandlerDummy      = "alravia.dms.filter.handler.DummyActionHandler.class"; 
            public const string DisplayActionHandlerFulltext   = "alravia.dms.filter.handler.FtxtJobActionHandler.class"; 
            public const string DisplayActionHandlerRenditions = "alravia.dms.filter.handler.RenderJobActionHandler.class";
        }

        /// <summary>
        /// Holds BPM identifiers. Entity types are the path '/PSDB/dbo$BPM_' plus a name, and
        /// property and relation types add '§' and a member name to that. For example
        /// EtProcessClass + '§sId' gives PtProcessClassId. The '§' is outside ASCII, so if this
        /// file is re-saved in an encoding the compiler reads differently, these constant values
        /// change along with every comparison against them.
        /// </summary>
        public class BPM
        {
            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessClass' EntityType identifier.
            /// </summary>
            public const string EtProcessClass = "/PSDB/dbo$BPM_ProcessClass";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessInstance' EntityType identifier.
            /// </summary>
            public const string EtProcessInstance = "/PSDB/dbo$BPM_ProcessInstance";

            /// <summary>
            /// '/PSDB/dbo$BPM_VInstanceDocument' EntityType identifier.
            /// </summary>
            public const string EtInstanceDocument = "/PSDB/dbo$BPM_VInstanceDocument";

            /// <summary>
            /// '/PSDB/dbo$BPM_Principal§sName' PropertyType identifier.
            /// </summary>
            public const string PtPrincipalName = "/PSDB/dbo$BPM_Principal§sName";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessClass§iPriority' PropertyType identifier.
            /// </summary>
            public const string PtProcessClassPriority = "/PSDB/dbo$BPM_ProcessClass§iPriority";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessClass§iStatus' PropertyType identifier.
            /// </summary>
            public const string PtProcessClassStatus = "/PSDB/dbo$BPM_ProcessClass§iStatus";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessClass§lCreationTime' PropertyType identifier.
            /// </summary>
            public const string PtProcessClassCreationTime = "/PSDB/dbo$BPM_ProcessClass§lCreationTime";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessClass§sDescription' PropertyType identifier.
            /// </summary>
            public const string PtProcessClassDescription = "/PSDB/dbo$BPM_ProcessClass§sDescription";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessClass§sDisplayName' PropertyType identifier.
            /// </summary>
            public const string PtProcessClassDisplayName = "/PSDB/dbo$BPM_ProcessClass§sDisplayName";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessClass§sId' PropertyType identifier.
            /// </summary>
            public const string PtProcessClassId = "/PSDB/dbo$BPM_ProcessClass§sId";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessClass§sName' PropertyType identifier.
            /// </summary>
            public const string PtProcessClassName = "/PSDB/dbo$BPM_ProcessClass§sName";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessClass§sTitle' PropertyType identifier.
            /// </summary>
            public const string PtProcessClassTitle = "/PSDB/dbo$BPM_ProcessClass§sTitle";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessClass§sVersion' PropertyType identifier.
            /// </summary>
            public const string PtProcessClassVersion = "/PSDB/dbo$BPM_ProcessClass§sVersion";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessInstance§iPriority' PropertyType identifier.
            /// </summary>
            public const string PtProcessInstancePriority = "/PSDB/dbo$BPM_ProcessInstance§iPriority";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessInstance§iStatus' PropertyType identifier.
            /// </summary>
            public const string PtProcessInstanceStatus = "/PSDB/dbo$BPM_ProcessInstance§iStatus";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessInstance§lCreationTime' PropertyType identifier.
            /// </summary>
            public const string PtProcessInstanceCreationTime = "/PSDB/dbo$BPM_ProcessInstance§lCreationTime";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessInstance§lEndTime' PropertyType identifier.
            /// </summary>
            public const string PtProcessInstanceEndTime = "/PSDB/dbo$BPM_ProcessInstance§lEndTime";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessInstance§sClassId' PropertyType identifier.
            /// </summary>
            public const string PtProcessInstanceClassId = "/PSDB/dbo$BPM_ProcessInstance§sClassId";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessInstance§sClassName' PropertyType identifier.
            /// </summary>
            public const string PtProcessInstanceClassName = "/PSDB/dbo$BPM_ProcessInstance§sClassName";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessInstance§sId' PropertyType identifier.
            /// </summary>
            public const string PtProcessInstanceId = "/PSDB/dbo$BPM_ProcessInstance§sId";

            /// <summary>
            /// '/PSDB/dbo$BPM_VInstanceDocument§lCreationTime' PropertyType identifier.
            /// </summary>
            public const string PtInstanceDocumentCreationTime = "/PSDB/dbo$BPM_VInstanceDocument§lCreationTime";

            /// <summary>
            /// '/PSDB/dbo$BPM_VInstanceDocument§sDataObjectId' PropertyType identifier.
            /// </summary>
            public const string PtInstanceDocumentDataObjectId = "/PSDB/dbo$BPM_VInstanceDocument§sDataObjectId";

            /// <summary>
            /// '/PSDB/dbo$BPM_VInstanceDocument§sId' PropertyType identifier.
            /// </summary>
            public const string PtInstanceDocumentId = "/PSDB/dbo$BPM_VInstanceDocument§sId";

            /// <summary>
            /// '/PSDB/dbo$BPM_VInstanceDocument§sInstance' PropertyType identifier.
            /// </summary>
            public const string PtInstanceDocumentInstance = "/PSDB/dbo$BPM_VInstanceDocument§sInstance";

            /// <summary>
            /// '/PSDB/dbo$BPM_VInstanceDocument§sName' PropertyType identifier.
            /// </summary>
            public const string PtInstanceDocumentName = "/PSDB/dbo$BPM_VInstanceDocument§sName";

            /// <summary>
            /// '/PSDB/dbo$BPM_WorkItem§sId' PropertyType identifier.
            /// </summary>
            public const string PtWorkItemId = "/PSDB/dbo$BPM_WorkItem§sId";

            /// <summary>
            /// '/PSDB/dbo$BPM_Audit§ProcessInstance' RelationType identifier.
            /// </summary>
            public const string RtAuditProcessInstance = "/PSDB/dbo$BPM_Audit§ProcessInstance";

            /// <summary>
            /// '/PSDB/dbo$BPM_Audit§User' RelationType identifier.
            /// </summary>
            public const string RtAuditUser = "/PSDB/dbo$BPM_Audit§User";

            /// <summary>
            /// '/PSDB/dbo$BPM_Comment§User' RelationType identifier.
            /// </summary>
            public const string RtCommentUser = "/PSDB/dbo$BPM_Comment§User";

            /// <summary>
            /// '/PSDB/dbo$BPM_Comment§WorkItem' RelationType identifier.
            /// </summary>
            public const string RtCommentWorkItem = "/PSDB/dbo$BPM_Comment§WorkItem";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessInstance§Initiator' RelationType identifier.
            /// </summary>
            public const string RtProcessInstanceInitiator = "/PSDB/dbo$BPM_ProcessInstance§Initiator";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessInstance§InstanceDocument' RelationType identifier.
            /// </summary>
            public const string RtProcessInstanceInstanceDocument = "/PSDB/dbo$BPM_ProcessInstance§InstanceDocument";

            /// <summary>
            /// '/PSDB/dbo$BPM_ProcessInstance§ProcessClass' RelationType identifier.
            /// </summary>
            public const string RtProcessInstanceProcessClass = "/PSDB/dbo$BPM_ProcessInstance§ProcessClass";

            /// <summary>
            /// '/PSDB/dbo$BPM_VInstanceDocument§Creator' RelationType identifier.
            /// </summary>
            public const string RtInstanceDocumentCreator = "/PSDB/dbo$BPM_VInstanceDocument§Creator";

            /// <summary>
            /// '/PSDB/dbo$BPM_WorkItem§ProcessInstance' RelationType identifier.
            /// </summary>
            public const string RtWorkItemProcessInstance = "/PSDB/dbo$BPM_WorkItem§ProcessInstance";

            /// <summary>
            /// '/PSDB/dbo$BPM_WorkItem§WorkItemLastUser' RelationType identifier.
            /// </summary>
            public const string RtWorkItemWorkItemLastUser = "/PSDB/dbo$BPM_WorkItem§WorkItemLastUser";

            /// <summary>
            /// '/PSDB/dbo$BPM_WorkItem§WorkItemUser' RelationType identifier.
            /// </summary>
            public const string RtWorkItemWorkItemUser = "/PSDB/dbo$BPM_WorkItem§WorkItemUser";

			/// <summary>
			/// The four DocuLink folder identifiers are bare words without the '/PSDB/dbo$' path,
			/// unlike every other member of this class. 'ProcessClass' and 'ProcessInstance' equal
			/// the tails of EtProcessClass and EtProcessInstance after 'BPM_'.
			/// </summary>
			public const string DocuLinkFolderIdentifierProcessClass = "ProcessClass";

			public const string DocuLinkFolderIdentifierProcessInstance = "ProcessInstance";

			/// <summary>
			/// 'Document' does not match the tail of EtInstanceDocument, which is
			/// 'VInstanceDocument', so it cannot be taken from that identifier by cutting after
			/// 'BPM_'.
			/// </summary>
			public const string DocuLinkFolderIdentifierDocument = "Document";

			/// <summary>
			/// 'Linked' has no BPM entity type of the same tail in this class.
			/// </summary>
			public const string DocuLinkFolderIdentifierLinked = "Linked";

        }

        /// <summary>
        /// Holds identifiers in 'ixos.dms', 'ixos.dms.filter', 'ixos.dms.classification' and
        /// 'ddo.property'. Because this class is named System, the simple name System inside
        /// ModelConstants means this class, not the namespace. A member written there as
        /// System.Int32 would not compile; the namespace must be reached through global::System or
        /// the using directive. DmsNameSpaceVers ('ixos.dms:Vers') is an identifier prefix, so
        /// DmsNameSpaceVers + 'No' gives DmsPtVersNo.
        /// </summary>
        public class System
        {
            // DMS namespace
            public const string DmsNameSpace = "ixos.dms";
            // DMS versioning namespace
            public const string DmsNameSpaceVers = "ixos.dms:Vers";

            /// <summary>
            /// 'ixos.dms:Entity' EntityType identifier.
            /// </summary>
            public const string DmsEtEntity = "ixos.dms:Entity";
            /// <summary>
            /// 'ixos.dms:RMType' EntityType identifier.
            /// </summary>
            public const string DmsEtRMType = "ixos.dms:RMType";

            /// <summary>
            /// 'ixos.dms:Id' PropertyType identifier.
            /// </summary>
            public const string DmsPtId = "ixos.dms:Id";

            /// <summary>
            /// 'ixos.dms:OwnerId' PropertyType identifier.
            /// </summary>
            public const string DmsPtOwnerId = "ixos.dms:OwnerId";

            /// <summary>
            /// 'ixos.dms:VersComment' RelationType identifier.
            /// </summary>
            public const string DmsPtVersComment = "ixos.dms:VersComment";

            /// <summary>
            /// 'ixos.dms:VersCreatedAt' PropertyType identifier.
            /// </summary>
            public const string DmsPtVersCreatedAt = "ixos.dms:VersCreatedAt";

            /// <summary>
            /// 'ixos.dms:VersCreator' RelationType identifier.
            /// </summary>
            public const string DmsPtVersCreator = "ixos.dms:VersCreator";

            /// <summary>
            /// 'ixos.dms:VersLabel' PropertyType identifier.
            /// </summary>
            public const string DmsPtVersLabel = "ixos.dms:VersLabel";

            /// <summary>
            /// 'ixos.dms:VersNo' PropertyType identifier.
            /// </summary>
            public const string DmsPtVersNo = "ixos.dms:VersNo";

            /// <summary>
            /// 'ixos.dms:VersChangeNo' PropertyType identifier.
            /// </summary>
            public const string DmsPtVersChangeNo = "ixos.dms:VersChangeNo";

            /// <summary>
            /// 'ixos.dms:ACLId' PropertyType identifier.
            /// </summary>
            public const string DmsPtAclId = "ixos.dms:ACLId";

            /// <summary>
            /// 'ixos.dms:CheckedOutBy' PropertyType identifier.
            /// </summary>
            public const string DmsPtCheckedOutBy = "ixos.dms:CheckedOutBy";

            /// <summary>
            /// 'ixos.dms:Rendition' EntityType identifier.
            /// </summary>
            public const string DmsEtRendition = "ixos.dms:Rendition";

            /// <summary>
            /// 'ixos.dms:RendNo' PropertyType identifier.
            /// </summary>
            public const string DmsPtRenditionNumber = "ixos.dms:RendNo";

            /// <summary>
            /// 'ixos.dms:RendMainCompNo' PropertyType identifier.
            /// </summary>
            public const string DmsPtRenditionMainContentNumber = "ixos.dms:RendMainCompNo";

            /// <summary>
            /// 'ixos.dms:Component' EntityType identifier.
            /// </summary>
            public const string DmsEtComponent = "ixos.dms:Component";

            /// <summary>
            /// 'ixos.dms:ContentType' PropertyType identifier.
            /// </summary>
            public const string DmsPtContentType = "ixos.dms:ContentType";

            /// <summary>
            /// 'ixos.dms:ContNo' PropertyType identifier.
            /// </summary>
            public const string DmsPtContentNumber = "ixos.dms:ContNo";

            /// <summary>
            /// 'ixos.dms:ContentLength' PropertyType identifier.
            /// </summary>
            public const string DmsPtContentLength = "ixos.dms:ContentLength";

            /// <summary>
            /// 'ixos.dms:Encoding' PropertyType identifier.
            /// </summary>
            public const string DmsPtEncoding = "ixos.dms:Encoding";

            /// <summary>
            /// 'ixos.dms:Language' PropertyType identifier.
            /// </summary>
            public const string DmsPtLanguage = "ixos.dms:Language";

            /// <summary>
            /// 'ixos.dms:Type' EntityType identifier.
            /// </summary>
            public const string DmsEtType = "ixos.dms:Type";

            /// <summary>
            /// 'ixos.dms:Identifier' PropertyType identifier.
            /// </summary>
            public const string DmsPtIdentifier = "ixos.dms:Identifier";

            /// <summary>
            /// 'ixos.dms:ShortDisplayName' PropertyType identifier.
            /// </summary>
            public const string DmsPtShortDisplayName = "ixos.dms:ShortDisplayName";

            /// <summary>
            /// 'ixos.dms:LongDisplayName' PropertyType identifier.
            /// </summary>
            public const string DmsPtLongDisplayName = "ixos.dms:LongDisplayName";

            /// <summary>
            /// 'ixos.dms:Description' PropertyType identifier.
            /// </summary>
            public const string DmsPtDescription = "ixos.dms:Description";

            /// <summary>
            /// 'ixos.dms:PropertyType' EntityType identifier.
            /// </summary>
            public const string DmsEtPropertyType = "ixos.dms:PropertyType";

            /// <summary>
            /// 'ixos.dms:Multivalue' PropertyType identifier.
            /// </summary>
            public const string DmsPtMultivalue = "ixos.dms:Multivalue";

            /// <summary>
            /// 'ixos.dms:PrimitiveType' EntityType identifier.
            /// </summary>
            public const string DmsEtPrimitiveType = "ixos.dms:PrimitiveType";

            /// <summary>
            /// 'ixos.dms:Folder' EntityType identifier.
            /// </summary>
            public const string DmsEtFolder = "ixos.dms:Folder";

            /// <summary>
            /// DmsIdRootFolder's value 'ixos.dms:Root' shares no local part with DmsEtFolder
            /// ('ixos.dms:Folder') or AttributeNames.RootFolder, so neither of those can be derived
            /// from it.
            /// </summary>
            public const string DmsIdRootFolder = "ixos.dms:Root";

            /// <summary>
            /// 'ixos.dms:EntityTypeId' PropertyType identifier.
            /// </summary>
            public const string DmsPtEntityTypeId = "ixos.dms:EntityTypeId";

            /// <summary>
            /// 'ixos.dms:CreatedAt' PropertyType identifier.
            /// </summary>
            public const string DmsPtCreatedAt = "ixos.dms:CreatedAt";

            /// <summary>
            /// 'ixos.dms:LastModifiedAt' PropertyType identifier.
            /// </summary>
            public const string DmsPtLastModifiedAt = "ixos.dms:LastModifiedAt";

            /// <summary>
            /// 'ixos.dms:Creator' PropertyType identifier.
            /// </summary>
            public const string DmsPtCreator = "ixos.dms:Creator";

            /// <summary>
            /// 'ixos.dms:Modifier' PropertyType identifier.
            /// </summary>
            public const string DmsPtModifier = "ixos.dms:Modifier";

            /// <summary>
            /// 'ixos.dms:DisplayName' PropertyType identifier.
            /// </summary>
            public const string DmsPtDisplayName = "ixos.dms:DisplayName";

            /// <summary>
            /// 'ixos.dms:ArchiveId' PropertyType identifier.
            /// </summary>
            public const string DmsPtArchiveId = "ixos.dms:ArchiveId";

            /// <summary>
            /// 'ixos.dms:CaseInsensitiveSearchable' PropertyType identifier.
            /// </summary>
            public const string DmsPtCaseInsensitiveSearchable = "ixos.dms:CaseInsensitiveSearchable";

            /// <summary>
            /// 'ixos.dms:DataType' PropertyType identifier.
            /// </summary>
            public const string DmsPtDataType = "ixos.dms:DataType";

            /// <summary>
            /// 'ixos.dms:DefaultValue' PropertyType identifier.
            /// </summary>
            public const string DmsPtDefaultValue = "ixos.dms:DefaultValue";

            /// <summary>
            /// 'ixos.dms:Mandatory' PropertyType identifier.
            /// </summary>
            public const string DmsPtMandatory = "ixos.dms:Mandatory";

            /// <summary>
            /// 'ixos.dms:VersioningBehaviour' PropertyType identifier.
            /// </summary>
            public const string DmsPtVersioningBehaviour = "ixos.dms:VersioningBehaviour";

            /// <summary>
            /// 'ixos.dms:Accessibility' PropertyType identifier.
            /// </summary>
            public const string DmsPtAccessibility = "ixos.dms:Accessibility";

            /// <summary>
            /// 'ixos.dms:Precision' PropertyType identifier.
            /// </summary>
            public const string DmsPtPrecision = "ixos.dms:Precision";

            /// <summary>
            /// 'ixos.dms:Scale' PropertyType identifier.
            /// </summary>
            public const string DmsPtScale = "ixos.dms:Scale";

            /// <summary>
            /// 'ixos.dms:Unit' PropertyType identifier.
            /// </summary>
            public const string DmsPtUnit = "ixos.dms:Unit";

            /// <summary>
            /// 'ixos.dms:RelationType' EntityType identifier.
            /// </summary>
            public const string DmsEtRelationType = "ixos.dms:RelationType";

            /// <summary>
            /// 'ixos.dms:SourceEntityType' PropertyType identifier.
            /// </summary>
            public const string DmsPtSourceEntityType = "ixos.dms:SourceEntityType";

            /// <summary>
            /// 'ixos.dms:TargetEntityType' PropertyType identifier.
            /// </summary>
            public const string DmsPtTargetEntityType = "ixos.dms:TargetEntityType";

            /// <summary>
            /// 'ixos.dms:PropertyMapping' EntityType identifier.
            /// </summary>
            public const string DmsEtPropertyMapping = "ixos.dms:PropertyMapping";

            /// <summary>
            /// 'ixos.dms:SourcePropertyType' PropertyType identifier.
            /// </summary>
            public const string DmsPtSourcePropertyType = "ixos.dms:SourcePropertyType";

            /// <summary>
            /// 'ixos.dms:TargetPropertyType' PropertyType identifier.
            /// </summary>
            public const string DmsPtTargetPropertyType = "ixos.dms:TargetPropertyType";

            /// <summary>
            /// 'ixos.dms:VersOrigRendNo' PropertyType identifier.
            /// </summary>
            public const string DmsPtVersOrigRendNo = "ixos.dms:VersOrigRendNo";

            /// <summary>
            /// 'ixos.dms:EntityType' EntityType identifier.
            /// </summary>
            public const string DmsEtEntityType = "ixos.dms:EntityType";

            /// <summary>
            /// 'ixos.dms:CanHaveContent' PropertyType identifier.
            /// </summary>
            public const string DmsPtCanHaveContent = "ixos.dms:CanHaveContent";

            /// <summary>
            /// 'ixos.dms:DefaultDelivery' PropertyType identifier.
            /// </summary>
            public const string DmsPtDefaultDelivery = "ixos.dms:DefaultDelivery";

            /// <summary>
            /// 'ixos.dms:DefaultRenditionFormat' PropertyType identifier.
            /// </summary>
            public const string DmsPtDefaultRenditionFormat = "ixos.dms:DefaultRenditionFormat";

            /// <summary>
            /// 'ixos.dms:Versionable' PropertyType identifier.
            /// </summary>
            public const string DmsPtVersionable = "ixos.dms:Versionable";

            /// <summary>
            /// 'ixos.dms:Final' PropertyType identifier.
            /// </summary>
            public const string DmsPtFinal = "ixos.dms:Final";

            /// <summary>
            /// 'ixos.dms:DefaultArchive' PropertyType identifier.
            /// </summary>
            public const string DmsPtDefaultArchive = "ixos.dms:DefaultArchive";

            /// <summary>
            /// 'ixos.dms:DefaultACL' PropertyType identifier.
            /// </summary>
            public const string DmsPtDefaultACL = "ixos.dms:DefaultACL";

            /// <summary>
            /// 'ixos.dms:PropertyDescriptors' RelationType identifier.
            /// </summary>
            public const string DmsPtPropertyDescriptors = "ixos.dms:PropertyDescriptors";

            /// <summary>
            /// 'ixos.dms:SuperEntityType' PropertyType identifier.
            /// </summary>
            public const string DmsPtSuperEntityType = "ixos.dms:SuperEntityType";

            /// <summary>
            /// 'ixos.dms:IndexDefinitions' RelationType identifier.
            /// </summary>
            public const string DmsPtIndexDefinitions = "ixos.dms:IndexDefinitions";

            /// <summary>
            /// 'ixos.dms:RetentionPeriod' PropertyType identifier.
            /// </summary>
            public const string DmsPtRetentionPeriod = "ixos.dms:RetentionPeriod";

            /// <summary>
            /// 'ixos.dms:BurningDisabled' PropertyType identifier.
            /// </summary>
            public const string DmsPtBurningDisabled = "ixos.dms:BurningDisabled";

            /// <summary>
            /// 'ixos.dms:PartitionClass' PropertyType identifier.
            /// </summary>
            public const string DmsPtPartitionClass = "ixos.dms:PartitionClass";

            /// <summary>
            /// 'ixos.dms:Watermark' RelationType identifier.
            /// </summary>
            public const string DmsPtWatermark = "ixos.dms:Watermark";

            /// <summary>
            /// 'ixos.dms:AnnotationRendition' RelationType identifier.
            /// </summary>
            public const string DmsPtAnnotationRendition = "ixos.dms:AnnotationRendition";

            /// <summary>
            /// 'ixos.dms:ReorgPending' PropertyType identifier.
            /// </summary>
            public const string DmsPtReorgPending = "ixos.dms:ReorgPending";

            /// <summary>
            /// 'ixos.dms:DefaultRMType' PropertyType identifier.
            /// </summary>
            public const string DmsPtDefaultRMType = "ixos.dms:DefaultRMType";

            /// <summary>
            /// 'ixos.dms:EntityACE' EntityType identifier.
            /// </summary>
            public const string DmsEtEntityACE = "ixos.dms:EntityACE";

            /// <summary>
            /// 'ixos.dms:UserOrGroupId' PropertyType identifier.
            /// </summary>
            public const string DmsPtUserOrGroupId = "ixos.dms:UserOrGroupId";

            /// <summary>
            /// 'ixos.dms:AccessRights' PropertyType identifier.
            /// </summary>
            public const string DmsPtAccessRights = "ixos.dms:AccessRights";

            /// <summary>
            /// 'ixos.dms:PropertyDescriptor' EntityType identifier.
            /// </summary>
            public const string DmsEtPropertyDescriptor = "ixos.dms:PropertyDescriptor";

            /// <summary>
            /// 'ixos.dms:PropertyTypeId' PropertyType identifier.
            /// </summary>
            public const string DmsPtPropertyTypeId = "ixos.dms:PropertyTypeId";

            /// <summary>
            /// 'ixos.dms:PrimitiveDescriptor' EntityType identifier.
            /// </summary>
            public const string DmsEtPrimitiveDescriptor = "ixos.dms:PrimitiveDescriptor";

            /// <summary>
            /// 'ixos.dms:RelationDescriptor' EntityType identifier.
            /// </summary>
            public const string DmsEtRelationDescriptor = "ixos.dms:RelationDescriptor";

            /// <summary>
            /// 'ixos.dms:SortDirection' PropertyType identifier.
            /// </summary>
            public const string DmsPtSortDirection = "ixos.dms:SortDirection";

            /// <summary>
            /// 'ixos.dms:Localization' EntityType identifier.
            /// </summary>
            public const string DmsEtLocalization = "ixos.dms:Localization";

            /// <summary>
            /// 'ixos.dms:IndexDefinition' EntityType identifier.
            /// </summary>
            public const string DmsEtIndexDefinition = "ixos.dms:IndexDefinition";

            /// <summary>
            /// 'ixos.dms:IndexPropertyDescriptor' EntityType identifier.
            /// </summary>
            public const string DmsEtIndexPropertyDescriptor = "ixos.dms:IndexPropertyDescriptor";

            /// <summary>
            /// 'ixos.dms:IndexId' PropertyType identifier.
            /// </summary>
            public const string DmsPtIndexId = "ixos.dms:IndexId";

            /// <summary>
            /// 'ixos.dms:IndexType' PropertyType identifier.
            /// </summary>
            public const string DmsPtIndexType = "ixos.dms:IndexType";

            /// <summary>
            /// 'ixos.dms:ChangeCounter' PropertyType identifier.
            /// </summary>
            public const string DmsPtChangeCounter = "ixos.dms:ChangeCounter";

            /// <summary>
            /// 'ixos.dms:ChangeNo' PropertyType identifier.
            /// </summary>
            public const string DmsPtChangeNo = "ixos.dms:ChangeNo";

            /// <summary>
            /// 'ixos.dms.filter:TriggerLineEntry' EntityType identifier.
            /// </summary>
            public const string DmsEtFilter = "ixos.dms.filter:TriggerLineEntry";
            
            /// <summary>
            /// 'ixos.dms.filter:Order' PropertyType identifier.
            /// </summary>
            public const string DmsPtFilterOrder = "ixos.dms.filter:Order";

            /// <summary>
            /// 'ixos.dms.filter:TriggerOperation' PropertyType identifier.
            /// </summary>
            public const string DmsPtFilterOperation = "ixos.dms.filter:TriggerOperation";

            /// <summary>
            /// 'ixos.dms.filter:Name' PropertyType identifier.
            /// </summary>
            public const string DmsPtFilterName = "ixos.dms.filter:Name";

            /// <summary>
            /// 'ixos.dms.filter:Description' PropertyType identifier.
            /// </summary>
            public const string DmsPtFilterDescription = "ixos.dms.filter:Description";

            /// <summary>
            /// 'ixos.dms.filter:ActionHandler' PropertyType identifier.
            /// </summary>
            public const string DmsPtFilterActionHandler = "ixos.dms.filter:ActionHandler";

            /// <summary>
            /// 'ixos.dms.filter:Conditions' PropertyType identifier.
            /// </summary>
            public const string DmsPtFilterConditions = "ixos.dms.filter:Conditions";

            /// <summary>
            /// 'ixos.dms.filter:Parameters' PropertyType identifier.
            /// </summary>
            public const string DmsPtFilterParameters = "ixos.dms.filter:Parameters";

            /// <summary>
            /// 'ixos.dms.filter:ExternalClass' PropertyType identifier.
            /// </summary>
            public const string DmsPtFilterExternalClass = "ixos.dms.filter:ExternalClass";

            /// <summary>
            /// 'ixos.dms.filter:TypeName' PropertyType identifier.
            /// </summary>
            public const string DmsPtFilterTypeName = "ixos.dms.filter:TypeName";

            /// <summary>
            /// 'ixos.dms.classification:Class' EntityType identifier.
            /// </summary>
            public const string DmsEtClassification = "ixos.dms.classification:Class";

            /// <summary>
            /// 'ixos.dms:Classes' PropertyType identifier.
            /// </summary>
            public const string DmsPtClassificationClasses = "ixos.dms:Classes";

            /// <summary>
            /// 'ixos.dms.classification:EntityToClass' RelationType identifier.
            /// </summary>
            public const string DmsRtClassificationClasses = "ixos.dms.classification:EntityToClass";

            /// <summary>
            /// 'ixos.dms.classification:ClassName' PropertyType identifier.
            /// </summary>
            public const string DmsPtClassificationClassName = "ixos.dms.classification:ClassName";

            /// <summary>
            /// 'ixos.dms.classification:ParentId' PropertyType identifier.
            /// </summary>
            public const string DmsPtClassificationParentId = "ixos.dms.classification:ParentId";

            /// <summary>
            /// 'ixos.dms.classification:Path' PropertyType identifier.
            /// </summary>
            public const string DmsPtClassificationPath = "ixos.dms.classification:Path";

            /// <summary>
            /// 'ixos.dms:RMTypeName' PropertyType identifier.
            /// </summary>
            public const string DmsPtRMTypeName = "ixos.dms:RMTypeName";

            /// <summary>
            /// 'ixos.dms:RMTypeId' PropertyType identifier.
            /// </summary>
            public const string DmsPtRMTypeId = "ixos.dms:RMTypeId";

            /// <summary>
            /// 'ixos.dms:RMDate' PropertyType identifier.
            /// </summary>
            public const string DmsPtRMDate = "ixos.dms:RMDate";

            /// <summary>
            /// 'ixos.dms:RMTypes' RelationType identifier.
            /// </summary>
            public const string DmsRtRMTypes = "ixos.dms:RMTypes";

            // DDO-namespace
            public const string DdoNameSpace = "ddo.property";

            /// <summary>
            /// 'ddo.property:ContentType' PropertyType identifier.
            /// </summary>
            public const string DdoPtContentType = "ddo.property:ContentType";

            /// <summary>
            /// 'ddo.property:Creator' PropertyType identifier.
            /// </summary>
            public const string DdoPtCreator = "ddo.property:Creator";

            /// <summary>
            /// 'ddo.property:CreationTime' PropertyType identifier.
            /// </summary>
            public const string DdoPtCreationTime = "ddo.property:CreationTime";

            /// <summary>
            /// 'ddo.property:DisplayName' PropertyType identifier.
            /// </summary>
            public const string DdoPtDisplayName = "ddo.property:DisplayName";

            /// <summary>
            /// 'ddo.property:Id' PropertyType identifier.
            /// </summary>
            public const string DdoPtId = "ddo.property:Id";

            /// <summary>
            /// 'ddo.property:ItemType' PropertyType identifier.
            /// </summary>
            public const string DdoPtItemType = "ddo.property:ItemType";

            /// <summary>
            /// 'ddo.property:ModificationTime' PropertyType identifier.
            /// </summary>
            public const string DdoPtModificationTime = "ddo.property:ModificationTime";

            /// <summary>
            /// 'ddo.property:Modifier' PropertyType identifier.
            /// </summary>
            public const string DdoPtModifier = "ddo.property:Modifier";

            /// <summary>
            /// 'ddo.property:Owner' PropertyType identifier.
            /// </summary>
            public const string DdoPtOwner = "ddo.property:Owner";

            /// <summary>
            /// 'ddo.property:Repository' PropertyType identifier.
            /// </summary>
            public const string DdoPtRepository = "ddo.property:Repository";

            /// <summary>
            /// Int32.MaxValue resolves through the using directive rather than as System.Int32,
            /// because System names the enclosing class here. Stored as long it is 2147483647, and
            /// widening is exact. A long comparison against it does not overflow for values just
            /// above the int range, so 2147483648 &gt; MaxLongStringPrecision is true.
            /// </summary>
            public const long MaxLongStringPrecision = Int32.MaxValue;
        }

        /// <summary>
        /// Operator texts in SQL style: not-equal is '&lt;&gt;', not '!=', and Between and Like are
        /// lower-case words, so with case-sensitive comparison 'BETWEEN' does not equal Between.
        /// The two-character operators begin with a one-character one. A parser that checks Less
        /// ('&lt;') before LessEqual or NotEqual would read '&lt;=' as '&lt;', so the longer texts
        /// must be checked first.
        /// </summary>
        public class Operator
        {
            /// <summary>
            /// Equality operator used in filters.
            /// </summary>
            public const string Equal = "=";

            /// <summary>
            /// Greater-than operator.
            /// </summary>
            public const string Greater = ">";

            /// <summary>
            /// Less-than operator.
            /// </summary>
            public const string Less = "<";

            /// <summary>
            /// Greater-equal operator.
            /// </summary>
            public const string GreaterEqual = ">=";

            /// <summary>
            /// Less-equal operator.
            /// </summary>
            public const string LessEqual = "<=";

            /// <summary>
            /// Not-equal operator.
            /// </summary>
            public const string NotEqual = "<>";

            /// <summary>
            /// between operator.
            /// </summary>
            public const string Between = "between";

            /// <summary>
            /// like operator.
            /// </summary>
            public const string Like = "like";
        }
    }
}

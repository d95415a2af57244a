/*
 * Holds the fixed strings shared across the customization library: element and property names
 * under the "ixos.Customization" prefix, release version strings for the project and transport
 * formats, the lists of versions each release accepts, plain XML attribute and tag names, and one
 * list of entity names whose content is to be escaped. Every field is static readonly and is
 * initialised once, in declaration order. Many fields are built from fields declared above them.
 * Moving a field below one that reads it compiles without error, but the reader then sees null, or
 * an array with a null entry.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;

namespace AlraVia.Customization.Lib.Impl {
	public class ImplConstants {
		//constants for XmlTagNames
		public static readonly string DmsNsIxosCustomization = "ixos.Customization";
		/// <summary>
		/// Each name in this group is the prefix, a colon and a local name, so DmsEtForm is
		/// "ixos.Customization:Form". These are static readonly rather than const, so they cannot
		/// serve as switch case labels or attribute arguments; compare them with if/else or a
		/// dictionary instead.
		/// </summary>
		public static readonly string DmsEtADCProperties = DmsNsIxosCustomization + ":ADCProperties";
		public static readonly string DmsEtAdministrationUserGroupInfo = DmsNsIxosCustomization + ":AdministrationUserGroupInfo";
		public static readonly string DmsEtDocRouting = DmsNsIxosCustomization + ":DocRouting";
		public static readonly string DmsEtDocuLinkView = DmsNsIxosCustomization + ":DocuLinkView";
		public static readonly string DmsEtEOModel = DmsNsIxosCustomization + ":EOModel";
		public static readonly string DmsEtGUIConfig = DmsNsIxosCustomization + ":GUIConfig";
		public static readonly string DmsEtGUIProfile = DmsNsIxosCustomization + ":GUIProfile";
		public static readonly string DmsEtIDOModel = DmsNsIxosCustomization + ":IDOModel";
		public static readonly string DmsEtInputValidation = DmsNsIxosCustomization + ":InputValidation";
		public static readonly string DmsEtLocalizationInfo = DmsNsIxosCustomization + ":LocalizationInfo";
		public static readonly string DmsEtForm = DmsNsIxosCustomization + ":Form";
		public static readonly string DmsEtProject = DmsNsIxosCustomization + ":Project";
		public static readonly string DmsEtRecordAccessRightProfile = DmsNsIxosCustomization + ":RecordAccessRightProfile";
		public static readonly string DmsEtRecordTypeUserGroupInfo = DmsNsIxosCustomization + ":RecordTypeUserGroupInfo";

		/// <summary>
		/// This second group is built the same way, so DmsPtTabId is "ixos.Customization:TabId".
		/// Changing DmsNsIxosCustomization renames every field in both groups at once.
		/// </summary>
		public static readonly string DmsPtAdminIndexing = DmsNsIxosCustomization + ":AdminIndexing";
		public static readonly string DmsPtAdministrationRights = DmsNsIxosCustomization + ":AdministrationRights";
		public static readonly string DmsPtAnnoRead = DmsNsIxosCustomization + ":AnnoRead";
		public static readonly string DmsPtAnnoWrite = DmsNsIxosCustomization + ":AnnoWrite";
		public static readonly string DmsPtChangePersonalSettings = DmsNsIxosCustomization + ":ChangePersonalSettings";
		public static readonly string DmsPtContentRead = DmsNsIxosCustomization + ":ContentRead";
		public static readonly string DmsPtContentWrite = DmsNsIxosCustomization + ":ContentWrite";
		public static readonly string DmsPtCopyToClipboard = DmsNsIxosCustomization + ":CopyToClipboard";
		public static readonly string DmsPtCreate = DmsNsIxosCustomization + ":Create";
		public static readonly string DmsPtDispose = DmsNsIxosCustomization + ":Dispose";
		public static readonly string DmsPtDesktopLinkEnabled = DmsNsIxosCustomization + ":DesktopLinkEnabled";
		public static readonly string DmsPtFullCompatibleVersions = DmsNsIxosCustomization + ":FullCompatibleVersions";
		public static readonly string DmsPtProjectFormatVersion = DmsNsIxosCustomization + ":ProjectFormatVersion";
		public static readonly string DmsPtDocuLinkEnabled = DmsNsIxosCustomization + ":DocuLinkEnabled";
		public static readonly string DmsPtLanguage = DmsNsIxosCustomization + ":Language";
		public static readonly string DmsPtTabId = DmsNsIxosCustomization + ":TabId";
		public static readonly string DmsPtFormType = DmsNsIxosCustomization + ":FormType";
		public static readonly string DmsPtMailAsAttachment = DmsNsIxosCustomization + ":MailAsAttachment";
		public static readonly string DmsPtMailAsLink = DmsNsIxosCustomization + ":MailAsLink";
		public static readonly string DmsPtNoteRead = DmsNsIxosCustomization + ":NoteRead";
		public static readonly string DmsPtNoteWrite = DmsNsIxosCustomization + ":NoteWrite";
		public static readonly string DmsPtPrint = DmsNsIxosCustomization + ":Print";
		public static readonly string DmsPtProfileName = DmsNsIxosCustomization + ":ProfileName";
		public static readonly string DmsPtProjectName = DmsNsIxosCustomization + ":ProjectName";
		public static readonly string DmsPtProjectType = DmsNsIxosCustomization + ":ProjectType";
		public static readonly string DmsPtProjectId = DmsNsIxosCustomization + ":ProjectId";
		public static readonly string DmsPtPropertyRead = DmsNsIxosCustomization + ":PropertyRead";
		public static readonly string DmsPtPropertyWrite = DmsNsIxosCustomization + ":PropertyWrite";
		public static readonly string DmsPtRecordTypeId = DmsNsIxosCustomization + ":RecordTypeId";
		public static readonly string DmsPtRecordAccessRightProfileName = DmsNsIxosCustomization + ":RecordAccessRightProfileName";
		public static readonly string DmsPtSaveToFile = DmsNsIxosCustomization + ":SaveToFile";
		public static readonly string DmsPtViewName = DmsNsIxosCustomization + ":ViewName";
		public static readonly string DmsPtAuditEvents = DmsNsIxosCustomization + ":AuditEvents";
		public static readonly string DmsPtAuditEnabled = DmsNsIxosCustomization + ":AuditEnabled";
		public static readonly string DmsPtExternalDataDictionaryId = DmsNsIxosCustomization + ":ExternalDataDictionaryId";
		public static readonly string DmsPtExternalDataDictionariesEnabled = DmsNsIxosCustomization + ":ExternalDataDictionariesEnabled";

		/// <summary>
		/// Null, and not placed in any array in this class.
		/// </summary>
		public static readonly string DmsPvProjectFormatBarcelonaVersion = null;
		public static readonly string DmsPvProjectFormatAlicanteVersion = "6.1";
		/// <summary>
		/// Alicante and IZB hold the same value "6.1", so a string comparison cannot tell them
		/// apart.
		/// </summary>
		public static readonly string DmsPvProjectFormatIZBVersion = "6.1";
		public static readonly string DmsPvProjectFormatTulumVersion = "9.5.5";
		public static readonly string DmsPvProjectFormatMeridaVersion = "9.6";
		public static readonly string DmsPvProjectFormatSantosVersion = "10.0";
		public static readonly string DmsPvProjectFormatSalvadorVersion = "10.0.1";
		public static readonly string DmsPvProjectFormatSaoPauloVersion = "10.2.0";
		public static readonly string DmsPvProjectFormatBrazilVersion = "10.2.1";
		public static readonly string DmsPvProjectFormatSantiagoVersion = "10.5.0";
		public static readonly string DmsPvProjectFormatLimaVersion = "16.1.0";
		/// <summary>
		/// Points at Lima, so it reads "16.1.0". DmsPvTransportFormatCurrentVersion follows the
		/// same chain and reads "16.1.0-T", so moving to a new release means changing both fields.
		/// </summary>
		public static readonly string DmsPvProjectFormatCurrentVersion = DmsPvProjectFormatLimaVersion;
		/// <summary>
		/// Six entries, from Santos "10.0" through Lima "16.1.0", in the same order as
		/// DmsPvProjectFormatCurrentCompatibleVersions. readonly fixes only the reference, so
		/// assigning an element changes it for every user of the field.
		/// </summary>
		public static readonly string[] DmsPvProjectFormatCurrentVersions = new string[] {
			DmsPvProjectFormatSantosVersion,
			DmsPvProjectFormatSalvadorVersion,
			DmsPvProjectFormatSaoPauloVersion,
			DmsPvProjectFormatBrazilVersion,
			DmsPvProjectFormatSantiagoVersion,
			DmsPvProjectFormatLimaVersion
		};
		/// <summary>
		/// The Alicante list holds only "6.1", and the Tulum list adds "9.5.5". From Santos on,
		/// each list starts at Merida "9.6" and adds one release per step, so
		/// DmsPvProjectFormatSantiagoVersions holds six values ending in "10.5.0". Lima has no list
		/// of its own.
		/// </summary>
		public static readonly string[] DmsPvProjectFormatAlicanteVersions = new String[] {DmsPvProjectFormatAlicanteVersion};
		public static readonly string[] DmsPvProjectFormatTulumVersions = new string[] {DmsPvProjectFormatAlicanteVersion, DmsPvProjectFormatTulumVersion};
		public static readonly string[] DmsPvProjectFormatMeridaVersions = new string[] {DmsPvProjectFormatMeridaVersion};
		public static readonly string[] DmsPvProjectFormatSantosVersions = new string[] {DmsPvProjectFormatMeridaVersion, DmsPvProjectFormatSantosVersion};
		public static readonly string[] DmsPvProjectFormatSalvadorVersions = new string[] {DmsPvProjectFormatMeridaVersion, DmsPvProjectFormatSantosVersion, DmsPvProjectFormatSalvadorVersion};
		public static readonly string[] DmsPvProjectFormatSaoPauloVersions = new string[] {DmsPvProjectFormatMeridaVersion, DmsPvProjectFormatSantosVersion, DmsPvProjectFormatSalvadorVersion, DmsPvProjectFormatSaoPauloVersion};
		public static readonly string[] DmsPvProjectFormatBrazilVersions = new string[] {DmsPvProjectFormatMeridaVersion, DmsPvProjectFormatSantosVersion, DmsPvProjectFormatSalvadorVersion, DmsPvProjectFormatSaoPauloVersion, DmsPvProjectFormatBrazilVersion};
		public static readonly string[] DmsPvProjectFormatSantiagoVersions = new string[] {DmsPvProjectFormatMeridaVersion, DmsPvProjectFormatSantosVersion, DmsPvProjectFormatSalvadorVersion, DmsPvProjectFormatSaoPauloVersion, DmsPvProjectFormatBrazilVersion, DmsPvProjectFormatSantiagoVersion};
		/// <summary>
		/// Joins the eight per-release lists and drops duplicates by ordinal string equality;
		/// Merida "9.6" appears in six lists but only once in the result. The result has eight
		/// values: "6.1", "9.5.5", "9.6", "10.0", "10.0.1", "10.2.0", "10.2.1" and "10.5.0". Lima
		/// "16.1.0" is not among them, since it is in none of the inputs. All eight arrays must be
		/// declared above this field, because Concat throws ArgumentNullException on a null source.
		/// </summary>
		public static readonly string[] DmsPvProjectFormatAllVersions = 
			DmsPvProjectFormatAlicanteVersions.Concat(
			DmsPvProjectFormatTulumVersions).Concat(
			DmsPvProjectFormatMeridaVersions).Concat(
			DmsPvProjectFormatSantosVersions).Concat(
			DmsPvProjectFormatSalvadorVersions).Concat(
			DmsPvProjectFormatSaoPauloVersions).Concat(
			DmsPvProjectFormatBrazilVersions).Concat(
			DmsPvProjectFormatSantiagoVersions).Distinct().ToArray<string>();
		/// <summary>
		/// Holds the same six values as DmsPvProjectFormatCurrentVersions, from Santos "10.0" up to
		/// Lima "16.1.0", so Merida "9.6" and every older value is excluded.
		/// </summary>
		public static readonly string[] DmsPvProjectFormatCurrentCompatibleVersions = new string[] {
			DmsPvProjectFormatSantosVersion,
			DmsPvProjectFormatSalvadorVersion,
			DmsPvProjectFormatSaoPauloVersion,
			DmsPvProjectFormatBrazilVersion,
			DmsPvProjectFormatSantiagoVersion,
			DmsPvProjectFormatLimaVersion
		};

		/// <summary>
		/// Null, like the Barcelona project value. IZB is written out as "9.5.1-T" and does not
		/// follow the project IZB value "6.1". Each later transport value is the matching project
		/// value plus "-T", so Tulum becomes "9.5.5-T".
		/// </summary>
		public static readonly string DmsPvTransportFormatAlicanteVersion = null;
		public static readonly string DmsPvTransportFormatIZBVersion = "9.5.1-T";
		public static readonly string DmsPvTransportFormatTulumVersion = DmsPvProjectFormatTulumVersion + "-T";
		public static readonly string DmsPvTransportFormatMeridaVersion = DmsPvProjectFormatMeridaVersion + "-T";
		public static readonly string DmsPvTransportFormatSantosVersion = DmsPvProjectFormatSantosVersion + "-T";
		public static readonly string DmsPvTransportFormatSalvadorVersion = DmsPvProjectFormatSalvadorVersion + "-T";
		public static readonly string DmsPvTransportFormatSaoPauloVersion = DmsPvProjectFormatSaoPauloVersion + "-T";
		public static readonly string DmsPvTransportFormatBrazilVersion = DmsPvProjectFormatBrazilVersion + "-T";
		public static readonly string DmsPvTransportFormatSantiagoVersion = DmsPvProjectFormatSantiagoVersion + "-T";
		/// <summary>
		/// Lima "16.1.0" becomes "16.1.0-T". These concatenations run during initialisation, so
		/// they rely on the project fields above already being set.
		/// </summary>
		public static readonly string DmsPvTransportFormatLimaVersion = DmsPvProjectFormatLimaVersion + "-T";
		public static readonly string DmsPvTransportFormatCurrentVersion = DmsPvTransportFormatLimaVersion;
		/// <summary>
		/// Nine entries, in this order: the project-format Alicante value "6.1" with no suffix,
		/// then IZB "9.5.1-T", then the suffixed values from Tulum "9.5.5-T" to Santiago
		/// "10.5.0-T".
		/// </summary>
		public static readonly string[] DmsPvTransportFormatCurrentVersions = new String[] {
			DmsPvProjectFormatAlicanteVersion,
			DmsPvTransportFormatIZBVersion,
			DmsPvTransportFormatTulumVersion,
			DmsPvTransportFormatMeridaVersion,
			DmsPvTransportFormatSantosVersion,
			DmsPvTransportFormatSalvadorVersion,
			DmsPvTransportFormatSaoPauloVersion,
			DmsPvTransportFormatBrazilVersion,
			DmsPvTransportFormatSantiagoVersion
		};
		/// <summary>
		/// Holds the suffixed counterparts of the project compatible list, "10.0-T" through
		/// "16.1.0-T". A transport version matches an entry here only if it carries the "-T"
		/// suffix.
		/// </summary>
		public static readonly string[] DmsPvTransportFormatCurrentCompatibleVersions = new String[] {
			DmsPvTransportFormatSantosVersion,
			DmsPvTransportFormatSalvadorVersion,
			DmsPvTransportFormatSaoPauloVersion,
			DmsPvTransportFormatBrazilVersion,
			DmsPvTransportFormatSantiagoVersion,
			DmsPvTransportFormatLimaVersion
		};

		/// <summary>
		/// A plain key with no namespace prefix.
		/// </summary>
		public static readonly string DmsKeyProject = "ProjectKey";


		// OT Prefix
		public static readonly string PrjOtAdministrationAcl = "AdministrationAcl";
		public static readonly string PrjOtDmsProjectEntityType = "DmsProjectEntityType";
		public static readonly string PrjOtIdoQualifierType = "IdoQualifierType";
		public static readonly string PrjOtIdoRelationType = "IdoRelationType";
		public static readonly string PrjOtIdoEntityContainerType = "IdoEntityContainerType";
		public static readonly string PrjOtIdoDynamicEntityContainerType = "IdoDynamicEntityContainerType";
		public static readonly string PrjOtPropertyMapping = "PropertyMapping";
		public static readonly string PrjOtProjectItem = "ProjectItem";
		public static readonly string PrjOtWritableProjectItem = "WritableProjectItem";
		public static readonly string PrjOtErrorEntityType = "ErrorEntityType";
		public static readonly string PrjOtErrorPrimitiveType = "ErrorPrimitiveType";
		public static readonly string PrjOtErrorQualifierType = "ErrorQualifierTypeInternal";
		/// <summary>
		/// Names in this block and the next carry no prefix and are used as bare strings, so
		/// PrjPtObjectAdded is exactly "ObjectAdded".
		/// </summary>
		public static readonly string PrjPtObjectAdded = "ObjectAdded";
		public static readonly string PrjPtObjectRemoved = "ObjectRemoved";
		public static readonly string PrjPtObjectChanged = "ObjectChanged";


		/// <summary>
		/// These are bare strings as well, so PrjPtCreated is exactly "Created".
		/// </summary>
		public static readonly string PrjPtCreated = "Created";
		public static readonly string PrjPtDisposed = "Disposed";
		public static readonly string PrjPtModified = "Modified";
		public static readonly string PrjPtIdValues = "IdValues";

		// Xml identifier
		public static readonly string XmlAttAccessibility = "Accessibility";
		/// <summary>
		/// XML names are case-sensitive, and these attribute names keep their exact case.
		/// "casesensitive", "datatype", "datetime", "name", "parameter", "toOne", "type" and
		/// "value" are in lower or camel case, while the rest start with a capital. "parameter" and
		/// "Parameters" are distinct names.
		/// </summary>
		public static readonly string XmlAttApplicationArchiveId = "ApplicationArchiveId";
		public static readonly string XmlAttApplicationRuntimeAccount = "ApplicationRuntimeAccount";
		public static readonly string XmlAttApplicationRootFolderId = "ApplicationRootFolderId";
		public static readonly string XmlAttApplicationRootFolderHintPath = "ApplicationRootFolderHintPath";
		public static readonly string XmlAttApplicationURL="ApplicationURL";
		public static readonly string XmlAttCaseSensitive = "casesensitive";
		public static readonly string XmlAttDataType = "datatype";
		public static readonly string XmlAttDateTime = "datetime";
		public static readonly string XmlAttIdentifier = "Identifier";
		public static readonly string XmlAttInputValidationEnabled = "InputValidationEnabled";
		public static readonly string XmlAttMandatory = "Mandatory";
		public static readonly string XmlAttName = "name";
		public static readonly string XmlAttParameter = "parameter";
		public static readonly string XmlAttParameters = "Parameters";
		public static readonly string XmlAttPrecision = "Precision";
		public static readonly string XmlAttProjectType = "ProjectType";
		public static readonly string XmlAttScale = "Scale";
		public static readonly string XmlAttSuspended = "Suspended";
		public static readonly string XmlAttSupportDesktopLink = "SupportDesktopLink";
		public static readonly string XmlAttToOne = "toOne";
		public static readonly string XmlAttType = "type";
		public static readonly string XmlAttValue = "value";
		public static readonly string XmlAttVersioned = "Versioned";
		public static readonly string XmlAttVersioningBehaviour = "VersioningBehaviour";

		/// <summary>
		/// Tag names also match only on exact case. Some values repeat elsewhere in this class:
		/// XmlTagValue and XmlAttValue are both "value", and XmlTagProjectType equals
		/// XmlAttProjectType. Only the field name shows whether an element or an attribute is
		/// meant.
		/// </summary>
		public static readonly string XmlTagACE = "ACE";
		public static readonly string XmlTagACL = "ACL";
		public static readonly string XmlTagACLs = "ACLs";
		public static readonly string XmlTagAPP = "APP";
		public static readonly string XmlTagBase64 = "Base64";
		public static readonly string XmlTagChild = "Child";
		public static readonly string XmlTagChildren = "Children";
		public static readonly string XmlTagComponent = "Component";
		public static readonly string XmlTagComponents = "Components";
		public static readonly string XmlTagContent = "Content";
		public static readonly string XmlTagCustomizationConfiguration = "CustomizationConfiguration";
		public static readonly string XmlTagCustomizationProject = "CustomizationProject";
		public static readonly string XmlTagCustomizationProjects = "CustomizationProjects";
		public static readonly string XmlTagDefaultACL = "DefaultACL";
		public static readonly string XmlTagDescription = "Description";
		public static readonly string XmlTagDialogType = "DialogType";
		public static readonly string XmlTagDynamicEntityContainerType = "DynamicEntityContainerType";
		public static readonly string XmlTagEncoding = "Encoding";
		public static readonly string XmlTagEntities = "Entities";
		public static readonly string XmlTagEntityContainer = "EntityContainer";
		public static readonly string XmlTagEntityContainerType = "EntityContainerType";
		public static readonly string XmlTagEntityContainerTypes = "EntityContainerTypes";
		public static readonly string XmlTagEntityType = "EntityType";
		public static readonly string XmlTagEntityTypeRef = "EntityTypeRef";
		public static readonly string XmlTagEntityPlaceholder = "EntityPlaceholder";
		public static readonly string XmlTagEntityTypes = "EntityTypes";
		public static readonly string XmlTagEOFTemplate = "EOFTemplate";
		public static readonly string XmlTagEOModelRef = "EOModelRef";
		public static readonly string XmlTagFactories = "Factories";
		public static readonly string XmlTagFactory = "Factory";
		public static readonly string XmlTagFolder = "Folder";
		public static readonly string XmlTagFolders = "Folders";
		/// <summary>
		/// All three fulltext names are lower case, and "fulltext-id" contains a hyphen, which XML
		/// allows in names.
		/// </summary>
		public static readonly string XmlTagFulltext = "fulltext";
		public static readonly string XmlTagFulltextId = "fulltext-id";
		public static readonly string XmlTagFulltextQuery = "ftquery";
		public static readonly string XmlTagHints = "Hints";
		public static readonly string XmlTagIDOTemplate = "IDOTemplate";
		public static readonly string XmlTagIDOModel = "IDOModel";
		public static readonly string XmlTagIDOService = "IDOService";
		public static readonly string XmlTagIndexDefinitions = "IndexDefinitions";
		public static readonly string XmlTagIndexDefinition = "IndexDefinition";
		public static readonly string XmlTagIndexPropertyDescriptors = "IndexPropertyDescriptors";
		public static readonly string XmlTagIndexPropertyDescriptor = "IndexPropertyDescriptor";
		/// <summary>
		/// The input validation names are all lower case: "attributeCheck", "script", "id",
		/// "description" and "body". The template name "InputValidation" matches the local part of
		/// DmsEtInputValidation.
		/// </summary>
		public static readonly string XmlTagInputValidationRoot = "attributeCheck";
		public static readonly string XmlTagInputValidationTemplate = "InputValidation";
		public static readonly string XmlTagInputValidator = "script";
		public static readonly string XmlTagInputValidatorId = "id";
		public static readonly string XmlTagInputValidatorDescription = "description";
		public static readonly string XmlTagInputValidatorBody = "body";
		public static readonly string XmlTagLongDisplayName = "LongDisplayName";
		public static readonly string XmlTagNLS = "NLS";
		public static readonly string XmlTagPlain = "Plain";
		public static readonly string XmlTagPreamble = "Preamble";
		public static readonly string XmlTagPrimitiveDescriptor = "PrimitiveDescriptor";
		public static readonly string XmlTagPrimitiveDescriptors = "PrimitiveDescriptors";
		public static readonly string XmlTagPrimitiveType = "PrimitiveType";
		public static readonly string XmlTagPrimitiveTypes = "PrimitiveTypes";
		public static readonly string XmlTagProject = "Project";
		public static readonly string XmlTagProjectTemplate = "ProjectTemplate";
		public static readonly string XmlTagProjectType = "ProjectType";
		public static readonly string XmlTagProjectTypeInfo = "ProjectTypeInfo";
		public static readonly string XmlTagProperty = "property";
		public static readonly string XmlTagPropertyMapping = "PropertyMapping";
		public static readonly string XmlTagPropertyMappings = "PropertyMappings";
		public static readonly string XmlTagPropertyType = "PropertyType";
		public static readonly string XmlTagPropertyTypeRef = "PropertyTypeRef";
		public static readonly string XmlTagQualifierType = "QualifierType";
		public static readonly string XmlTagQualifierTypeRef = "QualifierTypeRef";
		public static readonly string XmlTagQualifierTypes = "QualifierTypes";
		public static readonly string XmlTagQuery = "query";
		/// <summary>
		/// This field name lacks the XmlTag part even though it sits among the tag names, so search
		/// for it as XmlExternalRecordTypeRef.
		/// </summary>
		public static readonly string XmlExternalRecordTypeRef = "ExternalRecordTypeRef";
		public static readonly string XmlTagRendition = "Rendition";
		public static readonly string XmlTagRenditions = "Renditions";
		public static readonly string XmlTagRelationDescriptor = "RelationDescriptor";
		public static readonly string XmlTagRelationDescriptors = "RelationDescriptors";
		public static readonly string XmlTagRelationType = "RelationType";
		public static readonly string XmlTagRelationTypes = "RelationTypes";
		public static readonly string XmlTagRoot = "Root";
		public static readonly string XmlTagSelect = "select";
		public static readonly string XmlTagShortDisplayName = "ShortDisplayName";
        public static readonly string XmlTagUIProfile = "GUIProfile"; //XML format of entity GUI Profile 
        public static readonly string XmlTagUIProfileTemplate = "GUIProfileTemplate";//XML format of Mirror Entity for GUI Profile
		public static readonly string XmlTagValue = "value";
		public static readonly string XmlTagWhere = "where";

		/// <summary>
		/// A non-generic list holding the single value "ixos.Customization:InputValidation".
		/// ArrayList.Contains compares with Equals, so an equal string built elsewhere still
		/// matches. The field must stay below DmsEtInputValidation, or it would capture null. Only
		/// the reference is readonly, so adding an entry at run time changes the list for every
		/// caller.
		/// </summary>
		public static readonly ArrayList DmsEntityContentToBeEscaped = new ArrayList(new String[] {
			DmsEtInputValidation
		});

		/// <summary>
		/// The constructor is private and empty, so no code outside the class can create an
		/// instance, and every member is reached through the type name.
		/// </summary>
		private ImplConstants() {
		}
	}
}

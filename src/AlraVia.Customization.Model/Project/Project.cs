/*
 * Declares the contract of the project customization model: interfaces for a project and the
 * things it owns, the enumerations they use, and the string constants in the nested Constants
 * namespace. A project exposes typed collections of entity container types, qualifier types, UI
 * profiles, user groups, permission profiles, input validators and attached files. Child items
 * come from Create methods on their owner, such as IProject.CreateQualifierType,
 * IUIProfile.CreateTab and IProjectUserGroup.CreateUserGroupPermissionProfile. Display settings
 * nest from UI profile to tab to field, and each field yields a descriptor for each FormType. No
 * behaviour is given here, only signatures and values.
 */
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Constants;
using AlraVia.Customization.Model.UserManagement;
using System;
using System.Xml;
using System.Collections;
using System.IO;
using System.Collections.Generic;

namespace AlraVia.Customization.Model.Project
{
	#region Interfaces

	public interface IDocuLinkSortOrder : IModelItem
	{
		IDocuLinkFolderPropertyType DocuLinkFolderPropertyType {
			get;
			set;
		}

		DocuLinkSortOrderDirection SortOrderDirection {
			get;
			set;
		}
	}

	/// <summary>
	/// Operator is a plain string and both values are typed object, so nothing here limits the
	/// operators or the value types; consumers must check the runtime types themselves.
	/// </summary>
	public interface IDocuLinkValueFilter : IDocuLinkFilter
	{
		string Operator {
			get;
			set;
		}

		object Value {
			get;
			set;
		}

		object Value2 {
			get;
			set;
		}
	}

	/// <summary>
	/// Only FulltextEnabled and FulltextId can be set; the three Is flags and DocuLinkNode are
	/// get-only, so a container's role can be read but not changed through this interface.
	/// </summary>
	public interface IEntityContainerType : IType
	{
		IModelItemCollection<IEntityType> EntityTypes {
			get;
		}
		IModelItemCollection<IQualifierType> QualifierTypes {
			get;
		}
		IProject Project {
			get;
		}

		bool FulltextEnabled {
			get;
			set;
		}

		string FulltextId {
			get;
			set;
		}
		bool IsDefaultEntityContainerType {
			get;
		}

		bool IsDocuLinkViewEntityContainerType {
			get;
		}
		bool IsDocuLinkFolderEntityContainerType {
			get;
		}
		IDocuLinkNode DocuLinkNode {
			get;
		}
	}

	/// <summary>
	/// The four overloads are chosen by the argument's static type. A bare null argument cannot
	/// pick between the string and interface parameters and fails to compile, so callers must cast
	/// it.
	/// </summary>
	public interface IEntityContainerTypeTab : ITab
	{
		IEntityContainerType ReferencedEntityContainerType {
			get;
		}

		IField CreateEntityContainerTypeField(IPropertyType propertyType);

		IField CreateEntityContainerTypeField(QualifierParameter parameter);

		IField CreateEntityContainerTypeField(string flattenedPropertyTypePath);

		IField CreateEntityContainerTypeField(IDocuLinkPropertyType docuLinkPropertyType);
	}

	public interface IEntityTypeTab : ITab
	{
		IEntityType ReferencedEntityType {
			get;
		}

		IField CreateEntityTypeField(IPropertyDescriptor propertyDescriptor);
	}

	/// <summary>
	/// The four number-format settings are TriState here but plain bool on IUIProfile, so only the
	/// field level has a third UseDefault state. Tab and the format strings can be set, while
	/// FieldType, TabType and PropertyType are get-only.
	/// </summary>
	public interface IField : IModelItem
	{
		FieldType FieldType {
			get;
		}

		ITab Tab {
			get;
			set;
		}

		TabType TabType {
			get;
		}

		IPropertyType PropertyType {
			get;
		}

		string EntityTypeDisplayIdentifier {
			get;
		}

		string DateFormat {
			get;
			set;
		}

		string TimeFormat {
			get;
			set;
		}

		string DateTimeFormat {
			get;
			set;
		}

		TriState ShowGroupingSeparatorDecimal {
			get;
			set;
		}

		TriState FillToPrecisionDecimal {
			get;
			set;
		}

		TriState ShowGroupingSeparatorInteger {
			get;
			set;
		}

		TriState FillToPrecisionInteger {
			get;
			set;
		}

		string PrimitiveTypeToDisplay {
			get;
			set;
		}

		/// <summary>
		/// One descriptor is returned for each FormType value, so visibility and mandatory settings
		/// can differ between form types of the same field.
		/// </summary>
		IFieldDescriptor GetFieldDescriptor(FormType formType);

		IField DefaultProfileField {
			get;
		}
	}

	/// <summary>
	/// DefaultValue is typed object and UseDefaultDefaultValue is a separate bool, so the interface
	/// keeps them as two independent pieces of state rather than deriving one from the other.
	/// </summary>
	public interface IFieldDescriptor : IModelItem
	{
		Visibility Visibility {
			get;
			set;
		}

		TriState IsReadOnly {
			get;
			set;
		}

		TriState IsMandatory {
			get;
			set;
		}

		object DefaultValue {
			get;
			set;
		}

		bool UseDefaultDefaultValue {
			get;
			set;
		}

		string MandatoryGroup {
			get;
			set;
		}

		string MergeGroup {
			get;
			set;
		}

		bool UseRange {
			get;
			set;
		}
	}

	public interface IInputValidator : IModelItem
	{

		string Description {
			get;
			set;
		}

		string Body {
			get;
			set;
		}

		bool IsGlobalFunctionSet {
			get;
		}
	}

	public interface INavigation : IModelItem
	{
		IModelItemCollection<ITab> EntityContainerTypeTabs {
			get;
		}
	}

	public interface IPermissionProfile : IModelItem
	{
		IModelItemCollection<IPermissionProfileAccessRight> AccessRights {
			get;
		}

		bool IsDefaultProfile {
			get;
		}
	}

	/// <summary>
	/// Value is typed object and is not tied to PermissionProfileAccessRightType by this interface;
	/// callers must cast it.
	/// </summary>
	public interface IPermissionProfileAccessRight : IModelItem
	{
		PermissionProfileAccessRightType PermissionProfileAccessRightType {
			get;
			set;
		}

		object Value {
			get;
			set;
		}
	}

	/// <summary>
	/// PermissionProfile can be set but ProjectUserGroup is get-only, so a mapping can be pointed
	/// at another profile but never at another group.
	/// </summary>
	public interface IPermissionProfileProjectUserGroupMapping : IModelItem
	{

		IProjectUserGroup ProjectUserGroup {
			get;
		}
		IPermissionProfile PermissionProfile {
			get;
			set;
		}
	}

	public interface IProject : IType
	{
		ProjectType ProjectType {
			get;
			set;
		}

		string ProjectTypeAsString {
			get;
			set;
		}

		string ArchiveId {
			get;
			set;
		}

		string ApplicationURL {
			get;
			set;
		}

		string AdminURL {
			get;
			set;
		}

		long AuditEvents {
			get;
			set;
		}

		bool AuditEnabled {
			get;
			set;
		}

		IModelItemCollection<IProjectExternalDataDictionary> ProjectExternalDataDictionaries {
			get;
		}

		IModelItemCollection<IProjectEntityType> ProjectEntityTypes {
			get;
		}

		/// <summary>
		/// Both the old and the new identifier are passed in, so the implementation does not have
		/// to read the old name back from the property type.
		/// </summary>
		void RenamePropertyType(IPropertyType propertyType, string identifierOld, string identifierNew);

		IModelItemCollection<IQualifierType> QualifierTypes {
			get;
		}

		IQualifierType CreateQualifierType(string identifier);

		IModelItemCollection<IEntityContainerType> EntityContainerTypes {
			get;
		}

		IEntityContainerType CreateEntityContainerType(string identifier);

		IModelItemCollection<IPermissionProfile> ProjectEntityTypePermissionProfiles {
			get;
		}

		IModelItemCollection<IUIProfile> UIProfiles {
			get;
		}

		IUIProfile CreateUIProfile(string identifier);

		IUIProfile DefaultUIProfile {
			get;
		}

		IPermissionProfile DefaultProjectEntityTypePermissionProfile {
			get;
		}

		IDocuLinkModel DocuLinkModel {
			get;
			set;
		}

		IDocuLinkModel CreateDocuLinkModel();

		IModelItemCollection<IInputValidator> InputValidators {
			get;
		}

		bool Contains(ProjectComponent ProjectComponent);

		IType GetTypeByIdentifier(string identifier);

		/// <summary>
		/// Both get and set address a rendition by a ProjectComponent value plus a string id.
		/// </summary>
		XmlNode GetXmlRendition(ProjectComponent projectComponent, string id);

		/// <summary>
		/// The second overload adds a version string; both report their outcome as a bool.
		/// </summary>
		bool SetXmlRendition(ProjectComponent projectComponent, string id, XmlNode node, bool reload);
		bool SetXmlRendition(ProjectComponent projectComponent, string id, XmlNode node, string strVersion, bool reload);

		string EOModelName {
			get;
			set;
		}

		Stream EOModelZip {
			get;
			set;
		}

		string ApplicationRuntimeAccount {
			get;
			set;
		}

		string ApplicationArchiveId {
			get;
			set;
		}

		string ApplicationRootFolderPath {
			get;
			set;
		}

		bool Loaded {
			get;
		}

		bool Load();

		bool DesktopLinkEnabled {
			get;
			set;
		}

		bool IndexingInboxEnabled {
			get;
		}

		bool TasksEnabled {
			get;
		}

		bool ClassificationEnabled {
			get;
		}

		bool DocuLinkFoldersEnabled {
			get;
			set;
		}

		bool ExternalDataDictionariesEnabled {
			get;
			set;
		}

		bool RecordsManagementEnabled {
			get;
			set;
		}

		IModelItemCollection<IProjectUserGroup> ProjectUserGroups {
			get;
		}


		IProjectUserGroup CreateProjectUserGroup(IGroup group);

		IProjectExternalDataDictionary CreateProjectExternalDataDictionary(IDataDictionary externalDataDictionary);

		IProjectEntityType CreateProjectEntityType(IEntityType entityType);

		IPermissionProfile CreateProjectEntityTypePermissionProfile(string identifier);

		IModelItemCollection<IAttachedConfigurationFile> AttachedConfigurationFiles {
			get;
		}

		IAttachedConfigurationFile GetAttachedConfigurationFile(AttachedConfigurationFileType attachedConfigurationFileType);

		IAttachedConfigurationFile CreateAttachedConfigurationFile(string entityTypeIdentifier, string fileName, string mimeType, Stream content);

		IAttachedConfigurationFile CreateAttachedConfigurationFile(AttachedConfigurationFileType attachedConfigurationFileType);

		IModelItemCollection<IAttachedLocalizationFile> AttachedLocalizationFiles {
			get;
		}

		IAttachedLocalizationFile CreateAttachedLocalizationFile(string languageCode, Stream content);

		IModelItemCollection<IAttachedFormFile> AttachedFormFiles {
			get;
		}

		IAttachedFormFile CreateAttachedFormFile(string uiProfileIdentifier, string tabIdentifier, string formTypeName, Stream content);

		ProjectAdminRights AdminRights {
			get;
		}

		IACL AdminRightsACL {
			get;
			set;
		}

		/// <summary>
		/// Import takes keepAcls but Export does not, so the two calls are not symmetric in their
		/// parameters.
		/// </summary>
		void Import(XmlNode xmlCustomizationModel, bool mapUserIds, bool keepAcls);

		void Export(XmlNode xmlCustomizationModel, bool mapUserIds);
		bool IsWorkable {
			get;
		}
		bool IsConvertible {
			get;
		}
		void Convert();

		string ProjectFormatVersion {
			get;
			set;
		}

		/// <summary>
		/// An untyped IList with a setter; element type and contents are left to the
		/// implementation.
		/// </summary>
		IList FullCompatibleVersions {
			get;
			set;
		}

		string ImportProjectTransportFormatVersion {
			get;
			set;
		}

		bool ImportedFromOldFormat {
			get;
		}

		IInputValidator CreateInputValidator(string identifier);

	}

	/// <summary>
	/// ReferencedEntityType is get-only. Mappings and cross relation descriptors are made through
	/// the Create methods shown here.
	/// </summary>
	public interface IProjectEntityType : IModelItem
	{

		IEntityType ReferencedEntityType {
			get;
		}

		IModelItemCollection<IPermissionProfileProjectUserGroupMapping>
			PermissionProfileProjectUserGroupMappings {
			get;
		}

		IPermissionProfileProjectUserGroupMapping CreatePermissionProfileProjectUserGroupMapping(
			IProjectUserGroup projectUserGroup,
			IPermissionProfile permissionProfile);

		IProjectEntityType GetTargetOfExternalRelation(IRelationType relationType);

		IModelItemCollection<IRelationDescriptor> CrossDataDictionaryRelationDescriptors {
			get;
		}

		IRelationDescriptor CreateCrossDataDictionaryRelationDescriptor(string nameSpace);
	}

	public interface IProjectExternalDataDictionary : IModelItem
	{
		IDataDictionary ReferencedExternalDataDictionary {
			get;
			set;
		}
	}

	public interface IProjectUserGroup : IModelItem
	{
		IGroup ReferencedUserGroup {
			get;
			set;
		}

		IUIProfile UIProfile {
			get;
			set;
		}

		IPermissionProfile UserGroupPermissionProfile {
			get;
			set;
		}

		IPermissionProfile CreateUserGroupPermissionProfile(string identifier);

		IPermissionProfileAccessRight AdminIndexingAllowed {
			get;
			set;
		}

		IPermissionProfileAccessRight ChangeUserSettingsAllowed {
			get;
			set;
		}

		string UIProfileName {
			get;
			set;
		}
	}

	/// <summary>
	/// Items nest through QualifierItems, so a qualifier can form a tree; GetQualifierItems offers
	/// the same walk as a non-generic IEnumerable.
	/// </summary>
	public interface IQualifierItem : IModelItem
	{
		QualifierItemType QualifierItemType {
			get;
			set;
		}

		IModelItemCollection<IQualifierItem> QualifierItems {
			get;
		}

		IEnumerable GetQualifierItems();

		string Value {
			get;
			set;
		}

		/// <summary>
		/// Redeclaring ToString in an interface adds a member that any public ToString, including
		/// the one inherited from object, satisfies.
		/// </summary>
		string ToString();

		IList Parameters {
			get;
		}
	}

	/// <summary>
	/// The new modifier hides any inherited QualifierItem member. A reference typed as
	/// IQualifierType sees this IQualifierItem version, while one typed as the base interface
	/// resolves to the base member.
	/// </summary>
	public interface IQualifierType : IType
	{
		new IQualifierItem QualifierItem {
			get;
			set;
		}

		IQualifierItem CreateQualifierItem();

		/// <summary>
		/// Parse returns object, so callers cast the result. The out warning is assigned on every
		/// return of a C# implementation, so callers check it even when parsing succeeds.
		/// </summary>
		object Parse(string QualifierItemString, IProject project, out string warning);

		IProject Project {
			get;
		}

		IEnumerable<IEntityType> GetEntityTypes();

		IList QualifierParameters {
			get;
		}

		bool IsClassificationQualifierType {
			get;
		}

		string ExternalEntityTypeIdentifier {
			get;
			set;
		}

		string DataDictionaryDisplayName {
			get;
		}

		QualifierTypeKind Kind {
			get;
			set;
		}
	}

	/// <summary>
	/// The two methods convert in opposite directions; only the display direction takes the opening
	/// and closing bracket strings.
	/// </summary>
	public interface IQualifierTypeExternalIdentifierConverter
	{
		string ConvertToDisplayIdentifiers(string conditionText, string openingBrackets, string closingBrackets);

		string ConvertToIdentifiers(string conditionText);
	}

	/// <summary>
	/// Tabs nest through Tabs, and the per-FormType flags come as Get and Set pairs keyed by
	/// FormType. FetchLimit is typed object here and on IUIProfile, so readers must check its
	/// runtime type.
	/// </summary>
	public interface ITab : IModelItem
	{
		IModelItem ReferencedModelItem {
			get;
		}

		IUIProfile UIProfile {
			get;
		}

		IModelItemCollection<IField> Fields {
			get;
		}

		IModelItemCollection<ITab> Tabs {
			get;
		}

		/// <summary>
		/// The same two-flag signature appears on IUIProfile; recursive and bottomUp are
		/// independent, giving four combinations.
		/// </summary>
		IEnumerable<ITab> GetTabs(bool recursive, bool bottomUp);

		bool GetUseDefaultVisibility(FormType formType);

		void SetUseDefaultVisibility(FormType formType, bool useDefaultVisibility);

		bool GetShowFullTextField(FormType formType);

		void SetShowFullTextField(FormType formType, bool showFullTextField);

		void SetAttributesToUseDefault(bool recursive);

		object FetchLimit {
			get;
			set;
		}

		IList HitListSortOrder {
			get;
			set;
		}

		bool CaseInsensitiveSearch {
			get;
			set;
		}

		bool BatchEditingEnabled {
			get;
			set;
		}

		ITab DefaultProfileTab {
			get;
		}
	}

	/// <summary>
	/// Most display defaults here are plain bool or string. IField and IUIProfilePropertyType carry
	/// TriState versions of the four number-format settings.
	/// </summary>
	public interface IUIProfile : IModelItem
	{
		bool IsDefaultProfile {
			get;
		}

		string DisplayName {
			get;
		}

		IList Languages {
			get;
		}

		string SelectedLanguage {
			get;
			set;
		}

		IList DateFormats {
			get;
			set;
		}

		string SelectedDateFormat {
			get;
			set;
		}

		IList TimeFormats {
			get;
			set;
		}

		string SelectedTimeFormat {
			get;
			set;
		}

		IList DateTimeFormats {
			get;
			set;
		}

		string SelectedDateTimeFormat {
			get;
			set;
		}

		bool ShowGroupingSeparatorDecimal {
			get;
			set;
		}

		bool FillToPrecisionDecimal {
			get;
			set;
		}

		bool ShowGroupingSeparatorInteger {
			get;
			set;
		}

		bool FillToPrecisionInteger {
			get;
			set;
		}

		object FetchLimit {
			get;
			set;
		}

		long BatchLimit {
			get;
			set;
		}

		bool PrintCompleteHitlist {
			get;
			set;
		}

		bool ShowQueryView {
			get;
			set;
		}

		ViewerType ViewerType {
			get;
			set;
		}

		bool UseAppletJarForIE {
			get;
			set;
		}

		bool UseAppletJarForIEEditable {
			get;
			set;
		}

		bool ShowAudit {
			get;
			set;
		}

		IModelItemCollection<IUIProfilePropertyType> UIProfilePropertyTypes {
			get;
		}

		IModelItemCollection<ITab> Tabs {
			get;
		}

		ITab CreateTab(IEntityType entityType);

		ITab CreateTab(IEntityContainerType entityContainerType);
		IEnumerable<ITab> GetTabs(bool recursive, bool bottomUp);
		ITab GetTabByName(string identifier);
		/// <summary>
		/// Returns the non-generic collection type, unlike the typed Tabs property.
		/// </summary>
		IModelItemCollection GetParentCollection(ITab tab);

		INavigation Navigation {
			get;
		}

		IUIProfile DefaultUIProfile {
			get;
		}

		IUIProfilePropertyType CreateUIProfilePropertyType(IPropertyType propertyType);

		void EnsureLoaded();
	}

	public interface IUIProfilePropertyType : IModelItem
	{
		IPropertyType PropertyType {
			get;
		}

		string EntityTypeDisplayIdentifier {
			get;
		}

		string DateFormat {
			get;
			set;
		}

		string TimeFormat {
			get;
			set;
		}

		string DateTimeFormat {
			get;
			set;
		}

		TriState ShowGroupingSeparatorDecimal {
			get;
			set;
		}

		TriState FillToPrecisionDecimal {
			get;
			set;
		}

		TriState ShowGroupingSeparatorInteger {
			get;
			set;
		}

		TriState FillToPrecisionInteger {
			get;
			set;
		}

		string PrimitiveTypeIdentifierToDisplay {
			get;
			set;
		}

		IInputValidator InputValidator {
			get;
			set;
		}

		IUIProfilePropertyType DefaultProfileProperty {
			get;
		}
	}

	#endregion

	#region Constants

	#region Enumerations

	/// <summary>
	/// The default value of any enum is 0, so a field that was never assigned matches no named
	/// member. The following members take 2, 3 and 4.
	/// </summary>
	public enum PermissionProfileAccessRightType
	{
		// Must not equal 0!
		StaticBoolean = 1,
		QualifierType,
		ExternalQualifierType,
		BizPlugin
	}

	/// <summary>
	/// Numbering starts at 1, so ProjectUserGroupPermissions is 2 and an unassigned value of 0
	/// matches no member.
	/// </summary>
	public enum PermissionProfileType
	{
		ProjectEntityTypePermissions = 1,
		ProjectUserGroupPermissions
	}

	/// <summary>
	/// These values run 0 to 3 in sequence and are not bit flags. Casting ManageUserGroups (3) to
	/// ProjectAccessRight gives Read or ModifyUIProfiles (1 plus 2), not ManageProjectUserGroups
	/// (4), so the two enums cannot be converted by cast.
	/// </summary>
	public enum ProjectAdminRightType
	{
		FullAccess,
		ReadAccess,
		ModifyGUIProfiles,
		ManageUserGroups
	}

	/// <summary>
	/// Full is -1, which sets all 64 bits of the long, so a test such as (Full and Read) equals
	/// Read holds for every flag. Read combined with ManageProjectUserGroups gives 5, and
	/// HasFlag(None) returns true for any value.
	/// </summary>
	[Flags]
	public enum ProjectAccessRight : long
	{
		Full = -1,
		None = 0,
		Read = 1,
		ModifyUIProfiles = 2,
		ManageProjectUserGroups = 4
	}

	/// <summary>
	/// Values run 0 to 5 in declared order; these select the component in Contains, GetXmlRendition
	/// and SetXmlRendition.
	/// </summary>
	public enum ProjectComponent
	{
		EOModel,
		IDOModel,
		ProjectModel,
		DefaultProfile,
		Profile,
		InputValidation
	}

	/// <summary>
	/// Undefined is pinned to 0, so it is what an unassigned ProjectType holds.
	/// </summary>
	public enum ProjectType
	{
		Undefined = 0,
		Standard = 1,
		Enhanced = 2
	}

	public enum TabType
	{
		EntityType,
		EntityContainer
	}

	/// <summary>
	/// True comes first and is therefore 0, so an unassigned TriState is True, not UseDefault (2).
	/// </summary>
	public enum TriState
	{
		True,
		False,
		UseDefault
	}

	public enum ViewerType
	{
		Java,
		Win,
		Web
	}

	/// <summary>
	/// Hide is 0, so an unassigned Visibility is Hide.
	/// </summary>
	public enum Visibility
	{
		Hide,
		Show,
		Unavailable
	}

	/// <summary>
	/// The boolean members here number BooleanNot 2, BooleanAnd 3 and BooleanOr 4.
	/// QualifierItemOperator numbers them 3, 1 and 2, so a direct integer cast between the two
	/// enums does not map by name.
	/// </summary>
	public enum QualifierItemType
	{
		None,
		Compare,
		BooleanNot,
		BooleanAnd,
		BooleanOr
	}

	/// <summary>
	/// Every value is pinned explicitly from 0 to 16. Reordering the members keeps the numbers, but
	/// changing a number alters what stored integers decode to.
	/// </summary>
	public enum QualifierItemOperator
	{
		Unspecified = 0,
		BooleanAnd = 1,
		BooleanOr = 2,
		BooleanNot = 3,
		Equal = 4,
		Greater = 5,
		GreaterEqual = 6,
		Less = 7,
		LessEqual = 8,
		With = 9,
		In = 10,
		InstanceOf = 11,
		Null = 12,
		Between = 13,
		Like = 14,
		IsDefined = 15,
		Constant = 16
	}


	/// <summary>
	/// Unspecified is 0, the value of an unassigned QualifierTypeKind.
	/// </summary>
	public enum QualifierTypeKind
	{
		Unspecified,
		DynamicPermissions,
		Queries
	}

	#endregion
	#region structural constants

	namespace Constants
	{
		/// <summary>
		/// All of these are const strings, which the compiler copies into every caller. Changing a
		/// value only takes effect in other assemblies once they are rebuilt.
		/// </summary>
		public static class AdminAceConstants
		{
			public const string AccessRight = "AccessRight";
			public const string UserOrGroupId = "UserOrGroupId";
			public const string ProjectAdminPermission = "ProjectAdminPermission";
		}

		public static class AdminAclConstants
		{
			public const string Aces = "Aces";
			/// <summary>
			/// Identifier holds AdminACL, while ProjectConstants.AdminRightsACL holds
			/// AdminRightsACL; the two strings differ.
			/// </summary>
			public const string Identifier = "AdminACL";
		}

		public static class AttachedFileConstants
		{
			public const string MimeType = "MimeType";
			public const string FileName = "FileName";
			public const string Content = "Content";
		}

		public static class AttachedFormFileConstants
		{
			public const string UIProfileIdentifier = "UIProfileIdentifier";
			public const string TabIdentifier = "TabIdentifier";
			public const string FormTypeName = "FormTypeName";
		}

		public static class AttachedLocalizationFileConstants
		{
			public const string LanguageCode = "LanguageCode";
		}

		public static class CrossDataDictionaryPropertyMappingConstants
		{
			public const string PropertyMapping = "PropertyMapping";
		}

		public static class CrossDataDictionaryRelationTypeDescriptorConstants
		{
			public const string CrossDataDictionaryRelationTypeDescriptor = "CrossDataDictionaryRelationTypeDescriptor";
			public const string PropertyMappings = "PropertyMappings";
		}

		public static class DocuLinkFolderConstants
		{
			public const string DocuLinkFolder = "DocuLinkFolder";
		}

		public static class DocuLinkModelConstants
		{
			public const string DocuLinkViews = "DocuLinkViews";
			public const string ConnectionManager = "ConnectionManager";
			public const string SystemConfig = "SystemConfig";
		}

		public static class DocuLinkViewConstants
		{
			public const string DocuLinkView = "DocuLinkView";
			public const string DocuLinkFolders = "DocuLinkFolders";
			public const string DisplayNames = "DisplayNames";
		}

		public static class EntityContainerTypeConstants
		{
			public const string EntityContainerType = "EntityContainerType";
			/// <summary>
			/// The string Project also appears in EntityProjectPartConstants,
			/// PermissionProfileAccessRightConstants, ProjectUserGroupConstants and
			/// QualifierTypeConstants, so a search for the value alone does not show which class a
			/// use belongs to.
			/// </summary>
			public const string Project = "Project";
			public const string FulltextId = "FulltextId";
			public const string EntityTypes = "EntityTypes";
			public const string FulltextEnabled = "FulltextEnabled";
		}

		public static class EntityProjectPartConstants
		{
			public const string Project = "Project";
		}

		public static class IdoModelConstants
		{
			public const string QualifierTypes = "QualifierTypes";
			public const string EntityContainerTypes = "EntityContainerTypes";

			/// <summary>
			/// This value keeps the word Type, while
			/// ProjectEntityTypeConstants.CrossDataDictionaryRelationTypeDescriptors holds the
			/// string without it. The same-named constants are not interchangeable.
			/// </summary>
			public const string CrossDataDictionaryRelationTypeDescriptors =
				"CrossDataDictionaryRelationTypeDescriptors";
		}

		public static class InputValidationConstants
		{
			public const string InputValidators = "InputValidators";
		}

		public static class InputValidatorConstants
		{
			public const string InputValidator = "InputValidator";
			public const string Description = "Description";
			public const string Body = "Body";

			/// <summary>
			/// The value is upper case, so an ordinal comparison does not match a differently cased
			/// string such as Global.
			/// </summary>
			public const string GlobalFunctionSetIdentifier = "GLOBAL";
		}

		public static class PermissionProfileAccessRightConstants
		{
			public const string RawData = "RawData";
			public const string Value = "Value";
			public const string Project = "Project";

			public const string PermissionProfileAccessRightType = "PermissionProfileAccessRightType";
			/// <summary>
			/// Each prefix is three characters ending in a colon. By name, sb, qt and bp line up
			/// with StaticBoolean, QualifierType and BizPlugin. No PermissionProfileAccessRightType
			/// member bears the stored procedure name, and ExternalQualifierType has no prefix
			/// here.
			/// </summary>
			public const string PrefixStaticBoolean = "sb:";
			public const string PrefixQualifierType = "qt:";
			public const string PrefixStoredProcedure = "sp:";
			public const string PrefixBizPlugin = "bp:";
		}

		public static class ProjectAdminPermissionConstants
		{
			public const string AdministrationRights = "AdministrationRights";
			public const string UserGroupId = "UserGroupId";
			public const string FullAccess = "FullAccess";
			public const string ReadAccess = "ReadAccess";
			public const string ModifyGUIProfiles = "ModifyGUIProfiles";
			public const string ManageUserGroups = "ManageUserGroups";
		}

		public static class ProjectConstants
		{
			public const string ProjectTypeAsString = "ProjectTypeAsString";
			public const string ApplicationURL = "ApplicationURL";
			public const string AdminURL = "AdminURL";
			public const string AuditEnabled = "AuditEnabled";
			public const string AuditEvents = "AuditEvents";
			public const string DesktopLinkEnabled = "DesktopLinkEnabled";
			public const string DocuLinkFoldersEnabled = "DocuLinkFoldersEnabled";
			public const string ExternalDataDictionariesEnabled = "ExternalDataDictionariesEnabled";

			public const string ProjectFormatVersion = "ProjectFormatVersion";

			public const string ApplicationRuntimeAccount = "ApplicationRuntimeAccount";
			public const string ApplicationArchiveId = "ApplicationArchiveId";
			public const string ApplicationRootFolderId = "ApplicationRootFolderId";
			public const string ApplicationRootFolderHintPath = "ApplicationRootFolderHintPath";
			public const string ApplicationRootFolderPath = "ApplicationRootFolderPath";
			public const string EOModelName = "EOModelName";
			public const string EOModelZip = "EOModelZip";

			public const string ImportProjectTransportFormatVersion = "ImportProjectTransportFormatVersion";

			public const string ProjectUserGroupPermissionProfiles = "ProjectUserGroupPermissionProfiles";
			public const string ProjectEntityTypePermissionProfiles = "ProjectEntityTypePermissionProfiles";
			public const string ProjectUserGroups = "ProjectUserGroups";
			public const string ProjectAdminPermissions = "ProjectAdminPermissions";
			public const string ProjectExternalDataDictionaries = "ProjectExternalDataDictionaries";
			public const string InputValidation = "InputValidation";
			public const string IdoModel = "IdoModel";
			public const string UIProfiles = "UIProfiles";
			public const string DocuLinkModel = "DocuLinkModel";
			public const string ProjectEntityTypes = "ProjectEntityTypes";

			public const string AdminRightsACL = "AdminRightsACL";
		}

		public static class ProjectEntityTypeConstants
		{
			public const string ProjectEntityType = "ProjectEntityType";
			public const string ReferencedEntityType = "ReferencedEntityType";
			/// <summary>
			/// The value drops the word Type that the constant's name contains; code must use the
			/// constant, not a string built from its name.
			/// </summary>
			public const string CrossDataDictionaryRelationTypeDescriptors = "CrossDataDictionaryRelationDescriptors";
		}

		public static class ProjectExternalDataDictionaryConstants
		{
			public const string ExternalDataDictionaryId = "ExternalDataDictionaryId";
			public const string ReferencedExternalDataDictionary = "ReferencedExternalDataDictionary";
		}

		public static class ProjectUserGroupConstants
		{
			public const string PermissionProfileDisplayIdentifier = "PermissionProfileDisplayIdentifier";
			public const string UIProfileDisplayIdentifier = "UIProfileDisplayIdentifier";
			public const string UserGroupId = "UserGroupId";
			public const string Project = "Project";
			public const string ReferencedUserGroup = "ReferencedUserGroup";
			public const string UIProfile = "UIProfile";
			public const string UserGroupPermissionProfile = "UserGroupPermissionProfile";
			public const string AdminIndexingAllowed = "AdminIndexingAllowed";
			public const string ChangeUserSettingsAllowed = "ChangeUserSettingsAllowed";
		}

		public static class QualifierTypeConstants
		{
			public const string QualifierType = "QualifierType";
			public const string Project = "Project";
			public const string IsClassificationQualifierType = "IsClassificationQualifierType";
		}
	}

	#endregion
	#endregion
}

/*
 * Models a customization project whose data lives in a WS entity source, and keeps every setting
 * as a named attribute in the base model item's attribute store. OnInitAttributes registers those
 * attributes, and the typed properties read and write them through GetAttributeValue and
 * SetAttributeValue. When the base class reads an attribute from its source,
 * OnReadAttributeValueFromSource pulls the project's WS entities from the edit context and turns
 * them into child collections, the IDO model or the input validation. QualifierTypes,
 * EntityContainerTypes and InputValidators are not stored: they are taken from the loaded IdoModel
 * or InputValidation, and AdminRightsACL falls back to a default ACL object. Every constructor
 * calls Init first, so the shared ProjectXmlSerializer is in place before Export or
 * GetXmlRendition asks for it.
 */
using System;
using System.IO;
using System.Resources;
using System.Xml;
using System.Collections.Generic;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.UserManagement;
using AlraVia.Customization.Model.Project;
using AlraVia.WSService;
using AlraVia.Customization.Model.DataDict;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Base.Types;
using AlraVia.Customization.Model.Project.Serialize;
using System.Collections;
using AlraVia.Customization.Model.Project.Xml;

namespace AlraVia.Customization.Model.Project.WS
{
	/// <summary>
	/// Project model item for the WS source; it implements IProject on top of EntityProjectPart,
	/// whose attribute store backs nearly every property below.
	/// </summary>
	public class ProjectEx : EntityProjectPart, IProject
	{
		/// <summary>
		/// Initial value of the ApplicationURL attribute; the parts in angle brackets are left for
		/// the server and project names.
		/// </summary>
		private const string AppUrlTemplate = "http://<application server name>:8080/<project name>/TCP/archive";
		#region Private

		/// <summary>
		/// Resolved once when the type is initialized; the ApplicationRootFolderPath getter returns
		/// it when a root folder id is set but no folder can be found for it.
		/// </summary>
		private static readonly string InvalidRootFolderString = DorraTecWS.GetString("Project.InvalidApplicationRootFolder");
		#endregion Private

		private ProjectAdminRights adminRights;

		/// <summary>
		/// Creates an empty project item; only the item-type serializer is ensured here.
		/// </summary>
		public ProjectEx()
		{
			Init();
		}

		/// <summary>
		/// Builds a new project: the base receives the identifier, the entity type identifier, the
		/// content file name "data.xml" and its MIME type. StateLocked is set to true while the
		/// defaults are written and then put back to its earlier value, so a caller that had it
		/// locked keeps it locked.
		/// </summary>
		public ProjectEx(string identifier, ProjectType projectType)
            : base(identifier, "nordaza.Customization:Project", "data.xml", "text/xml")
		{
			Init();
			bool loaded = StateLocked;
			StateLocked = true;
            
			// DisplayIdentifier starts out equal to the identifier. ProjectType is stored as its
			// WS string form through ProjectTypeAsString.
			DisplayIdentifier = identifier;
			ProjectType = projectType;

			// set the actual project format version
            ProjectFormatVersion = ImplConstants.DmsPvProjectFormatCurrentVersion;

			// build a list of back compatible versions
			FullCompatibleVersions = new ArrayList(Model.ProjectFormatCurrentCompatibleVersions);

			// create defaults
			if (projectType == ProjectType.Standard)
			{
				// Only Standard projects get defaults. The identifier "defaultProfile" is the one
				// DefaultUIProfile looks up, so other project types return null from
				// DefaultUIProfile until a profile with that identifier is added.
				UIProfile uiProfile = new UIProfile("defaultProfile", this);
				UIProfiles.Add(uiProfile);

				IPermissionProfile projectEntityTypePermissionProfile = new ProjectEntityTypePermissionProfile("DefaultDocumentProfile");
				ProjectEntityTypePermissionProfiles.Add(projectEntityTypePermissionProfile);
			}
			StateLocked = loaded;
		}

		/// <summary>
		/// Wraps an entity that already exists in the WS source; no defaults are created, because
		/// the content comes from the entity.
		/// </summary>
		public ProjectEx(WSEntity wsEntity)
			: base(wsEntity)
		{			
			Init();
		}

		/// <summary>
		/// The serializer belongs to ItemType and is shared by all ProjectEx instances. It is set
		/// only when none is present, so a serializer that is already registered is kept.
		/// </summary>
		private void Init()
		{
			//
			// set this class' serializer
			//
            if (null == ItemType.Serializer)
            {
                ItemType.Serializer = new ProjectXmlSerializer();
            }
		}

		/// <summary>
		/// Marks the item as WS-backed; this value is fixed for the class.
		/// </summary>
		public override SourceType SourceType
		{
			get { 
                return SourceType.WS;
            }
		}

		#region IPersistent ()

		/// <summary>
		/// Registers every project attribute after the base attributes. The getters further down
		/// cast the stored values directly, so the initial values given here (false, 0L,
		/// "Standard", new LocalizedString instances) are what keep those casts valid before
		/// anything is saved.
		/// </summary>
		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			AbstractAttribute attribute;

			// The first block carries source names with the "nordaza.Customization:" prefix. The
			// Boolean attributes start at false so the (bool) unboxing in their getters never sees
			// null.
			AddAttribute(attributeCollection, "AuditEnabled", "nordaza.Customization:AuditEnabled", false, true, typeof(Boolean), false, true, Accessibility.ReadWrite, false, false, false, null, true, true);
			// The initial value must be a boxed Int64 (0L): the AuditEvents getter unboxes with
			// (long), and unboxing a boxed Int32 would throw.
			AddAttribute(attributeCollection, "AuditEvents", "nordaza.Customization:AuditEvents", false, true, typeof(Int64), 0L, true, Accessibility.ReadWrite, false, false, false, null, true, true);
			AddAttribute(attributeCollection, "DesktopLinkEnabled", "nordaza.Customization:DesktopLinkEnabled", false, true, typeof(Boolean), false, true, Accessibility.ReadWrite, false, false, false, null, true, true);
			AddAttribute(attributeCollection, "DocuLinkFoldersEnabled", "nordaza.Customization:DocuLinkEnabled", false, true, typeof(Boolean), false, true, Accessibility.ReadWrite, false, false, false, null, true, true);
			AddAttribute(attributeCollection, "ExternalDataDictionariesEnabled", "nordaza.Customization:ExternalDataDictionariesEnabled", false, true, typeof(Boolean), false, true, Accessibility.ReadWrite, false, false, false, null, true, true);
			// Starts as null; the creating constructor fills it with a copy of the model's
			// compatible versions.
			AddAttribute(attributeCollection, "FullCompatibleVersions", "nordaza.Customization:FullCompatibleVersions", false, true, typeof(IList), null, true, Accessibility.ReadWrite, false, false, false, null, true, true);
			AddAttribute(attributeCollection, "ProjectFormatVersion", "nordaza.Customization:ProjectFormatVersion", false, true, typeof(String), null, true, Accessibility.ReadWrite, false, false, false, null, true, true);
			// DisplayIdentifier is registered with Read accessibility and a
			// ProjectIdentifierValidator, unlike its ReadWrite neighbours.
			AddAttribute(attributeCollection, "DisplayIdentifier", "nordaza.Customization:ProjectName", false, true, typeof(String), null, true, Accessibility.Read, false, false, true, new ProjectIdentifierValidator(), true, true);
			// "Standard" is the string form that the ProjectType getter converts back through
			// WSConvert.ToModelProjectType.
			AddAttribute(attributeCollection, "ProjectTypeAsString", "nordaza.Customization:ProjectType", false, true, typeof(String), "Standard", true, Accessibility.ReadWrite, true, false, false, null, true, true);
			
			
			AddAttribute(attributeCollection, "ApplicationURL", "", false, false, typeof(String), AppUrlTemplate, true, Accessibility.ReadWrite, false, true, false, null, true, true);
			AddAttribute(attributeCollection, "AdminURL", "", false, false, typeof(String), "", true, Accessibility.ReadWrite, false, true, false, null, true, true);
		
			//
			// Attributes
			//
            AddAttribute(attributeCollection, "ShortDisplayNameEx", "", false, false, typeof(LocalizedString), new LocalizedString(), true, Accessibility.ReadWrite, false, false, false, null, false, true);
            AddAttribute(attributeCollection, "LongDisplayNameEx", "", false, false, typeof(LocalizedString), new LocalizedString(), true, Accessibility.ReadWrite, false, false, false, null, false, false);
            AddAttribute(attributeCollection, "DescriptionEx", "", false, false, typeof(LocalizedString), new LocalizedString(), true, Accessibility.ReadWrite, false, false, false, null, false, false);

            // The application settings that follow pass an empty source name. Three of them have
            // their own validators: the runtime account, the archive id and the root folder path.
            AddAttribute(attributeCollection, "ApplicationRuntimeAccount", "", false, false, typeof(String), null, true, Accessibility.ReadWrite, false, true, false, new ApplicationRuntimeAccountValidator(), true, true);
			AddAttribute(attributeCollection, "ApplicationArchiveId", "", false, false, typeof(String), null, true, Accessibility.ReadWrite, false, true, false, new ApplicationArchiveIdValidator(), true, true);
            AddAttribute(attributeCollection, "ApplicationRootFolderId", "", false, false, typeof(String), null, true, Accessibility.ReadWrite, false, true, false, null, true, true);
			AddAttribute(attributeCollection, "ApplicationRootFolderHintPath", "", false, false, typeof(String), null, true, Accessibility.ReadWrite, false, true, false, null, true, true);
			AddAttribute(attributeCollection, "ApplicationRootFolderPath", "", false, false, typeof(String), null, true, Accessibility.ReadWrite, false, true, false, new ApplicationRootFolderPathValidator(), true, true);
			
			
            AddAttribute(attributeCollection, "ImportProjectTransportFormatVersion", "", false, false, typeof(String), null, false, Accessibility.ReadWrite, false, true, false, null, true, true);

			// A derived attribute; OnGetDerivedAttributeValue supplies its value, and a default
			// admin ACL is built there when none is set.
			AddDerivedModelItemAttribute(attributeCollection, "AdminRightsACL", typeof(IACL), null, false, true, new AdminRightsACLValidator());
			
			//
			// AttributeTypes
			// 
			attribute = AddAttribute(attributeCollection, "ShortDisplayName", true);
			attribute.IsSystemType = true;
			attribute.IsPersistent = true;
			attribute.InitialValue = String.Empty;
			attribute.Accessibility = Accessibility.ReadWrite;
			attribute.IsMandatory = this is IEntityContainerType;
			attribute.Type = typeof(string);
			GenericModelItemAttributeValidator stringValidator = new GenericModelItemAttributeValidator();
			stringValidator.MaxLength = 40;
			stringValidator.CheckLength = true;
			stringValidator.CheckMandatoryAsWarning = true;
			attribute.Validator = stringValidator;

			// Same pattern as ShortDisplayName, but limited to 80 characters and not mandatory;
			// Description below allows up to 1999.
			attribute = AddAttribute(attributeCollection, "LongDisplayName", true);
			attribute.IsSystemType = true;
			attribute.IsPersistent = true;
			attribute.InitialValue = String.Empty;
			attribute.Accessibility = Accessibility.ReadWrite;
			attribute.Type = typeof(string);
			stringValidator = new GenericModelItemAttributeValidator();
			stringValidator.MaxLength = 80;
			stringValidator.CheckLength = true;
			attribute.Validator = stringValidator;

			attribute = AddAttribute(attributeCollection, "Description", true);
			attribute.IsSystemType = true;
			attribute.IsPersistent = true;
			attribute.InitialValue = String.Empty;
			attribute.Accessibility = Accessibility.ReadWrite;
			attribute.Type = typeof(string);
			stringValidator = new GenericModelItemAttributeValidator();
			stringValidator.MaxLength = 1999;
			stringValidator.CheckLength = true;
			attribute.Validator = stringValidator;

            // EOModelName and EOModelZip are persistent but skip validation; EOModelZip holds a
            // Stream.
            attribute = AddAttribute(attributeCollection, "EOModelName");
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.ReadWrite;
            attribute.Type = typeof(string);
            attribute.EnableValidation = false;

            attribute = AddAttribute(attributeCollection, "EOModelZip");
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = Accessibility.ReadWrite;
            attribute.Type = typeof(Stream);
            attribute.EnableValidation = false;

			// DocuLinkModel uses dynamic persistence and is not persisted as a plain attribute. It
			// is mandatory, and clone or copy operations leave it out.
			attribute = AddModelItemAttribute(attributeCollection, "DocuLinkModel", typeof(IDocuLinkModel), false);
			attribute.PersistenceMode = PersistenceMode.Dynamic;
			attribute.IsPersistent = false;
			attribute.IsMandatory = true;
			attribute.Accessibility = Accessibility.ReadWrite;
			attribute.IsCloneable = false;
			attribute.IsCopyable = false;

			// These three collections are not stored on the project;
			// OnGetDynamicReferenceAttributeValue takes them from IdoModel or InputValidation each
			// time.
			AddDynamicReferenceAttribute(attributeCollection, "QualifierTypes", typeof(IModelItemCollection<IQualifierType>), false);
			AddDynamicReferenceAttribute(attributeCollection, "InputValidators", typeof(IModelItemCollection<IInputValidator>), false);
			AddDynamicReferenceAttribute(attributeCollection, "EntityContainerTypes", typeof(IModelItemCollection<IEntityContainerType>), false);

			// All child collections are keyed by hash key. ProjectEntityTypes uses dynamic
			// persistence and is not handled in OnReadAttributeValueFromSource, so the base class
			// loads it. The others are transient and are filled from the project's WS entities in
			// that method.
			AddGenericModelItemCollectionAttribute(attributeCollection, "UIProfiles", typeof(IUIProfile), PersistenceMode.Transient, ModelItemCollectionKeyMode.HashKey, false, false, true, false, Accessibility.ReadWrite, true, true, true);
			AddGenericModelItemCollectionAttribute(attributeCollection, "ProjectEntityTypes", typeof(IProjectEntityType), PersistenceMode.Dynamic, ModelItemCollectionKeyMode.HashKey, false, false, true, false, Accessibility.ReadWrite, true, true, true);
			AddGenericModelItemCollectionAttribute(attributeCollection, "AttachedConfigurationFiles", typeof(IAttachedConfigurationFile), PersistenceMode.Transient, ModelItemCollectionKeyMode.HashKey, false, false, true, false, Accessibility.ReadWrite, true, true, true);
			AddGenericModelItemCollectionAttribute(attributeCollection, "AttachedLocalizationFiles", typeof(IAttachedLocalizationFile), PersistenceMode.Transient, ModelItemCollectionKeyMode.HashKey, false, false, true, false, Accessibility.ReadWrite, true, true, true);
			AddGenericModelItemCollectionAttribute(attributeCollection, "AttachedFormFiles", typeof(IAttachedFormFile), PersistenceMode.Transient, ModelItemCollectionKeyMode.HashKey, false, false, true, false, Accessibility.ReadWrite, true, true, true);
			AddGenericModelItemCollectionAttribute(attributeCollection, "ProjectEntityTypePermissionProfiles", typeof(IPermissionProfile), PersistenceMode.Transient, ModelItemCollectionKeyMode.HashKey, false, false, true, false, Accessibility.ReadWrite, true, true, false);
			AddGenericModelItemCollectionAttribute(attributeCollection, "ProjectUserGroupPermissionProfiles", typeof(IPermissionProfile), PersistenceMode.Transient, ModelItemCollectionKeyMode.HashKey, false, false, true, false, Accessibility.ReadWrite, true, true, false);
			AddGenericModelItemCollectionAttribute(attributeCollection, "ProjectUserGroups", typeof(IProjectUserGroup), PersistenceMode.Transient, ModelItemCollectionKeyMode.HashKey, false, false, true, false, Accessibility.ReadWrite, true, true, false);
			AddGenericModelItemCollectionAttribute(attributeCollection, "ProjectAdminPermissions", typeof(IProjectAdminPermission), PersistenceMode.Transient, ModelItemCollectionKeyMode.HashKey, false, false, true, false, Accessibility.ReadWrite, true, true, false);
			AddGenericModelItemCollectionAttribute(attributeCollection, "ProjectExternalDataDictionaries", typeof(IProjectExternalDataDictionary), PersistenceMode.Transient, ModelItemCollectionKeyMode.HashKey, false, false, true, false, Accessibility.ReadWrite, true, true, false);
			
			//dynamic attributes
			attribute = AddModelItemAttribute(attributeCollection, "IdoModel", typeof(IIdoModel), false);
			attribute.Accessibility = Accessibility.ReadWrite;
			attribute.IsPersistent = true;
			attribute.Type = typeof(IIdoModel);

			attribute = AddModelItemAttribute(attributeCollection, "InputValidation", typeof(IInputValidation), false);
			attribute.Accessibility = Accessibility.ReadWrite;
			attribute.IsPersistent = true;
			attribute.Type = typeof(IInputValidation);
		}

		#endregion IPersistent ()

		#region IProject

		public override string DisplayIdentifier
		{
			get
			{
				return GetAttributeValue("DisplayIdentifier") as string;
			}
			set
			{
				SetAttributeValue("DisplayIdentifier", value);
			}
		}

		/// <summary>
		/// Stored only as a string. Each get converts ProjectTypeAsString back to the enum, and
		/// each set overwrites that string.
		/// </summary>
		public ProjectType ProjectType
		{
			get
			{
				return WSConvert.ToModelProjectType(ProjectTypeAsString);
			}
			set
			{
				ProjectTypeAsString = WSConvert.ToWSProjectType(value);
			}
		}

		public string ProjectTypeAsString
		{
			get
			{
				return (string)GetAttributeValue("ProjectTypeAsString");
			}
			set
			{
				SetAttributeValue("ProjectTypeAsString", value);
			}
		}

        public string ArchiveId
        {
            get
            {
                return GetAttributeValue("ArchiveId") as string;
            }
            set
            {
                SetAttributeValue("ArchiveId", value);
            }
        }

		/// <summary>
		/// The boolean and long getters cast the stored value directly and depend on the non-null
		/// initial values registered in OnInitAttributes.
		/// </summary>
		public bool AuditEnabled
		{
			get
			{
				return (bool)GetAttributeValue("AuditEnabled");
			}
			set
			{
				SetAttributeValue("AuditEnabled", value);
			}
		}

		public long AuditEvents
		{
			get
			{
				return (long)GetAttributeValue("AuditEvents");
			}
			set
			{
				SetAttributeValue("AuditEvents", value);
			}
		}

		public string ApplicationURL
		{
			get
			{
				return GetAttributeValue("ApplicationURL") as string;
			}
			set
			{
				SetAttributeValue("ApplicationURL", value);
			}
		}

		public string AdminURL
		{
			get
			{
				return GetAttributeValue("AdminURL") as string;
			}
			set
			{
				SetAttributeValue("AdminURL", value);
			}
		}

		public bool DesktopLinkEnabled
		{
			get
			{
				return (bool)GetAttributeValue("DesktopLinkEnabled");
			}
			set
			{
				SetAttributeValue("DesktopLinkEnabled", value);
			}
		}

		public bool DocuLinkFoldersEnabled
		{
			get
			{
				return (bool)GetAttributeValue("DocuLinkFoldersEnabled");
			}
			set
			{
				SetAttributeValue("DocuLinkFoldersEnabled", value);
			}
		}

		public bool ExternalDataDictionariesEnabled
		{
			get
			{
				return (bool)GetAttributeValue("ExternalDataDictionariesEnabled");
			}
			set
			{
				SetAttributeValue("ExternalDataDictionariesEnabled", value);
			}
		}

		public string ProjectFormatVersion
		{
			get
			{
				return GetAttributeValue("ProjectFormatVersion") as string;
			}
			set
			{
				SetAttributeValue("ProjectFormatVersion", value);
			}
		}

		public IList FullCompatibleVersions
		{
			get
			{
				return GetAttributeValue("FullCompatibleVersions") as IList;
			}
			set
			{
				SetAttributeValue("FullCompatibleVersions", value);
			}
		}

		public string ApplicationRuntimeAccount
		{
			get
			{
                return GetAttributeValue("ApplicationRuntimeAccount") as string;
			}
			set
			{
                SetAttributeValue("ApplicationRuntimeAccount", value);
			}
		}

		public string ApplicationArchiveId
		{
			get
			{
                return GetAttributeValue("ApplicationArchiveId") as string;
			}
			set
			{
                SetAttributeValue("ApplicationArchiveId", value);
			}
		}

		/// <summary>
		/// The getter does not read the stored ApplicationRootFolderPath attribute; it derives the
		/// path from ApplicationRootFolderId, with ApplicationRootFolderHintPath as a shortcut. The
		/// setter, by contrast, writes that attribute, where ApplicationRootFolderPathValidator
		/// applies.
		/// </summary>
		public string ApplicationRootFolderPath
		{
			get
			{
				string applicationRootFolderPath = null;

				string applicationRootFolderId = ApplicationRootFolderId;
				string applicationRootFolderHintPath = ApplicationRootFolderHintPath;
				// With no folder id the result is an empty string, not null and not the
				// invalid-folder text.
				if (applicationRootFolderId == null || applicationRootFolderId == string.Empty)
				{
					applicationRootFolderPath = string.Empty;
				}
				else
				{
                    IFolder applicationRootFolder = null;
					// The hint path is tried first through the data dictionary's root folder.
					if (applicationRootFolderHintPath != null && applicationRootFolderHintPath != string.Empty)
					{
						applicationRootFolder = DataDict.RootFolder.GetFolderByPath(applicationRootFolderHintPath);
					}
					// A hint that finds nothing, or finds a folder with another identifier, is
					// ignored, and the folder is then searched by entity id. For example, id "F1"
					// with a hint that resolves to folder "F2" leads to
					// GetFolderFromEntityId("F1").
					if (applicationRootFolder == null || applicationRootFolder.Identifier != applicationRootFolderId)
					{
						applicationRootFolder = this.DataDict.GetFolderFromEntityId(applicationRootFolderId);
					}
					if (applicationRootFolder != null)
					{
						applicationRootFolderPath = applicationRootFolder.Path;
					}
					else
					{
						// A folder id that matches nothing gives the localized invalid-folder
						// message instead of a path.
						applicationRootFolderPath = InvalidRootFolderString;
					}
				}
				return applicationRootFolderPath;
			}
			set
			{
                SetAttributeValue("ApplicationRootFolderPath", value);
			}
		}

		public string ApplicationRootFolderId
		{
			get
			{
                return GetAttributeValue("ApplicationRootFolderId") as string;
			}
			set
			{
                SetAttributeValue("ApplicationRootFolderId", value);
			}
		}

		public string ApplicationRootFolderHintPath
		{
			get
			{
                return GetAttributeValue("ApplicationRootFolderHintPath") as string;
			}
			set
			{
                SetAttributeValue("ApplicationRootFolderHintPath", value);
			}
		}
		#region IProject ()

		/// <summary>
		/// Backed by the derived attribute, so reading it without a stored value returns the
		/// default ACL built in OnGetDerivedAttributeValue.
		/// </summary>
		public Model.DataDict.IACL AdminRightsACL
		{
            get
            {
                return GetAttributeValue("AdminRightsACL") as IACL;
            }
            set
            {
                SetAttributeValue("AdminRightsACL", value);
            }
		}

		public IModelItemCollection<IProjectExternalDataDictionary> ProjectExternalDataDictionaries
		{
			get
			{
				return GetAttributeValue("ProjectExternalDataDictionaries") as IModelItemCollection<IProjectExternalDataDictionary>;
			}
		}

		public IModelItemCollection<IProjectEntityType> ProjectEntityTypes
		{
			get
			{
				return GetAttributeValue("ProjectEntityTypes") as IModelItemCollection<IProjectEntityType>;
			}
		}		

		public void RenamePropertyType(IPropertyType propertyType, string identifierOld, string identifierNew)
		{
			throw new NotImplementedException();
		}

		#endregion IModelItemCollection

		#region IQualifierTypes

		/// <summary>
		/// Comes from the loaded IdoModel through the dynamic reference lookup; null when no
		/// IdoModelEx is loaded.
		/// </summary>
		public IModelItemCollection<IQualifierType> QualifierTypes
		{
			get
			{
				return GetAttributeValue("QualifierTypes") as IModelItemCollection<IQualifierType>;
			}
		}

		public IQualifierType CreateQualifierType(string identifier)
		{
			throw new NotImplementedException();
		}

		#endregion IEntityContainerType

		public IModelItemCollection<IEntityContainerType> EntityContainerTypes
		{
			get
			{
				return GetAttributeValue("EntityContainerTypes") as IModelItemCollection<IEntityContainerType>;
			}
		}

		/// <summary>
		/// Returns a new container type in Created state without adding it to EntityContainerTypes;
		/// the caller adds it where needed.
		/// </summary>
		public IEntityContainerType CreateEntityContainerType(string identifier)
		{
			return new EntityContainerTypeEx(identifier, ModelItemState.Created);
		}


		public IModelItemCollection<IUIProfile> UIProfiles
		{
			get
			{
				return GetAttributeValue("UIProfiles") as IModelItemCollection<IUIProfile>;
			}
		}

		public IUIProfile CreateUIProfile(string identifier)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Looks up the profile with the identifier the creating constructor uses; null when no
		/// such profile is in UIProfiles.
		/// </summary>
		public IUIProfile DefaultUIProfile
		{
			get
			{
				return UIProfiles.GetItemByIdentifier("defaultProfile") as IUIProfile;
			}
		}

		public IPermissionProfile DefaultProjectEntityTypePermissionProfile
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// The getter returns the stored model or null.
		/// </summary>
		public IDocuLinkModel DocuLinkModel
		{
			get
			{
				return GetAttributeValue("DocuLinkModel") as IDocuLinkModel;
			}
			set
			{
				// A new model gets this project as its parent and turns DocuLinkFoldersEnabled on.
				// It is connected to the project only if the project itself is connected.
				if (value != null)
				{
					DocuLinkModel efDocuLinkModel = value as DocuLinkModel;
					efDocuLinkModel.ParentItem = this;
					DocuLinkFoldersEnabled = true;
					if (Connected)
					{
						efDocuLinkModel.Connect(this);
					}
				}
				else
				{
					// The current model is read before the attribute is overwritten at the end, so
					// the old model can still be detached and disconnected here.
					DocuLinkModel efDocuLinkModel = GetAttributeValue("DocuLinkModel") as DocuLinkModel;
					if (efDocuLinkModel != null)
					{
						efDocuLinkModel.ParentItem = null;
						efDocuLinkModel.Disconnect(this);
					}
					DocuLinkFoldersEnabled = false;
				}
				SetAttributeValue("DocuLinkModel", value);
			}
		}

		public IDocuLinkModel CreateDocuLinkModel()
		{
			throw new NotImplementedException();
		}

		public IModelItemCollection<IInputValidator> InputValidators
		{
			get
			{
				return GetAttributeValue("InputValidators") as IModelItemCollection<IInputValidator>;
			}
		}

		/// <summary>
		/// Customization is always reported as present. IdoModel and DefaultUIProfile count as
		/// present when their values are not null, and any other component gives false.
		/// </summary>
		public bool Contains(ProjectComponent projectComponent)
		{
			bool containsProjectComponent = false;
			switch (projectComponent)
			{
				case ProjectComponent.IdoModel:
					containsProjectComponent = IdoModel != null;
					break;
				case ProjectComponent.Customization:
					containsProjectComponent = true;
					break;
				case ProjectComponent.DefaultUIProfile:
					containsProjectComponent = DefaultUIProfile != null;
					break;
			}
			return containsProjectComponent;
		}

		/// <summary>
		/// Searches each project entity type's referenced entity type in turn. It checks the entity
		/// type's own identifier, then its primitive property types, then its relation property
		/// types, and returns the first match or null. Entity types that are null are skipped.
		/// </summary>
		public IType GetTypeByIdentifier(string identifier)
		{
			IType foundType = null;
			foreach (IProjectEntityType projectEntityType in ProjectEntityTypes)
			{
				IEntityType entityType = projectEntityType.ReferencedEntityType;
				if (entityType != null)
				{
					if (entityType.Identifier == identifier)
					{
						foundType = entityType as IType;
						break;
					}

					// The break inside this loop leaves only the loop over descriptors; the check
					// below is what ends the loop over project entity types once something is
					// found.
					foreach (IPrimitiveDescriptor primitiveDescriptor in entityType.PrimitiveDescriptors)
					{
						IPrimitiveType type = primitiveDescriptor.PropertyType as IPrimitiveType;
						if (type.Identifier == identifier)
						{
							foundType = type as IType;
							break;
						}
					}
					if (foundType == null)
					{
						foreach (IRelationDescriptor relationDescriptor in entityType.RelationDescriptors)
						{
							IRelationType type = relationDescriptor.PropertyType as IRelationType;
							if (type.Identifier == identifier)
							{
								foundType = type as IType;
								break;
							}
						}
					}

					if (foundType != null)
					{
						break;
					}
				}
			}
			return foundType;
		}

		/// <summary>
		/// Produces XML only while the project is connected. Each supported component is serialized
		/// by its own item type's serializer through GetCreatePersistenceObject. The result stays
		/// null when the project is disconnected, the component is absent, or the component has no
		/// case here.
		/// </summary>
		public XmlNode GetXmlRendition(ProjectComponent projectComponent, string id)
		{
			XmlNode xmlRendition = null;
			if (Connected)
			{
				switch (projectComponent)
				{
					case ProjectComponent.IdoModel:
						IIdoModel idoModel = IdoModel;
						if (idoModel != null)
						{
							Serialize.EntityProjectPartSerializer serializer = idoModel.ItemType.Serializer as Serialize.EntityProjectPartSerializer;
							XmlDocument xmlDocument = serializer.GetCreatePersistenceObject(idoModel as EntityProjectPart);
							xmlRendition = xmlDocument;
						}
						break;
					case ProjectComponent.Customization:
						Serialize.EntityProjectPartSerializer serializer1 = ItemType.Serializer as Serialize.EntityProjectPartSerializer;
						XmlDocument xmlDocument1 = serializer1.GetCreatePersistenceObject(this);
						xmlRendition = xmlDocument1;
						break;
					case ProjectComponent.DefaultUIProfile:
						IUIProfile currUIProfile = DefaultUIProfile;
						if (currUIProfile != null)
						{
							Serialize.EntityProjectPartSerializer serializer3 = currUIProfile.ItemType.Serializer as Serialize.EntityProjectPartSerializer;
							XmlDocument xmlDocument3 = serializer3.GetCreatePersistenceObject(currUIProfile as EntityProjectPart);
							xmlRendition = xmlDocument3;
						}
						break;
					case ProjectComponent.UIProfile:
						// For UIProfile the id parameter selects the profile in UIProfiles; the
						// other components ignore id.
						IUIProfile currUIProfile2 = UIProfiles[id];
						if (currUIProfile2 != null)
						{
							Serialize.EntityProjectPartSerializer serializer4 = currUIProfile2.ItemType.Serializer as Serialize.EntityProjectPartSerializer;
							XmlDocument currXmlDocument4 = serializer4.GetCreatePersistenceObject(currUIProfile2 as EntityProjectPart);
							xmlRendition = currXmlDocument4;
						}
						break;
					case ProjectComponent.InputValidation:
						IInputValidation currInputValidation = InputValidation;
						if (currInputValidation != null)
						{
							Serialize.EntityProjectPartSerializer serializer5 = currInputValidation.ItemType.Serializer as Serialize.EntityProjectPartSerializer;
							XmlDocument xmlDocument5 = serializer5.GetCreatePersistenceObject(currInputValidation as EntityProjectPart);
							xmlRendition = xmlDocument5;
						}
						break;
				}
			}
			return xmlRendition;
		}

        public bool SetXmlRendition(ProjectComponent projectComponent, string id, XmlNode node, bool reload)
        {
            return true;
        }

		public bool SetXmlRendition(ProjectComponent projectComponent, string id, XmlNode node, string strVersion, bool reload)
		{
			return true;
		}
        #endregion IProject ()

        #region IXmlPersistenceObject
        public string EOModelName
        {
            get
            {
                return GetAttributeValue("EOModelName") as string;
            }
            set
            {
                SetAttributeValue("EOModelName", value);
            }
        }
        public Stream EOModelZip
        {
            get
            {
                return GetAttributeValue("EOModelZip") as Stream;
            }
            set
            {
                SetAttributeValue("EOModelZip", value);
            }
        }
        public bool Loaded
        {
            get
            {
                return true;
            }
        }

        public bool Load()
        {
            throw new NotImplementedException();
        }
		#endregion IXmlPersistenceObject

		/// <summary>
		/// This source has no indexing inbox, tasks, classification or records management; these
		/// read-only flags are fixed at false.
		/// </summary>
		public bool IndexingInboxEnabled
		{
			get
			{
				return false;
			}
		}

		public bool TasksEnabled
		{
			get
			{
				return false;
			}
		}

		public bool ClassificationEnabled
		{
			get
			{
				return false;
			}
		}

		public bool RecordsManagementEnabled
		{
			get
			{
				return false;
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		#region IProject ()

		public IModelItemCollection<IProjectUserGroup> ProjectUserGroups
		{
			get
			{
				return GetAttributeValue("ProjectUserGroups") as IModelItemCollection<IProjectUserGroup>;
			}
		}

		/// <summary>
		/// The new group starts with the default UI profile, which may be null, and is not added to
		/// ProjectUserGroups.
		/// </summary>
		public IProjectUserGroup CreateProjectUserGroup(IGroup group)
		{				
			ProjectUserGroup projectUserGroup = new ProjectUserGroup(group);
			projectUserGroup.UIProfile = DefaultUIProfile;
			return projectUserGroup;
		}

		/// <summary>
		/// Each call gets a fresh GUID as its identifier and refers to the external dictionary by
		/// its HashKey; the item is not added to ProjectExternalDataDictionaries.
		/// </summary>
		public IProjectExternalDataDictionary CreateProjectExternalDataDictionary(IDataDictionary externalDataDictionary)
		{
			ProjectExternalDataDictionaryEx projectExternalDataDictionary = new ProjectExternalDataDictionaryEx(Guid.NewGuid().ToString());
			projectExternalDataDictionary.ExternalDataDictionaryId = externalDataDictionary.HashKey;
			return projectExternalDataDictionary;
		}

		public IProjectEntityType CreateProjectEntityType(IEntityType entityType)
		{
			return new ProjectEntityType(entityType);
		}

		public IPermissionProfile CreateProjectEntityTypePermissionProfile(string identifier)
		{
			throw new NotImplementedException();
		}
#endregion IProject ()

		public IModelItemCollection<IAttachedConfigurationFile> AttachedConfigurationFiles
		{
			get
			{
				return GetAttributeValue("AttachedConfigurationFiles") as IModelItemCollection<IAttachedConfigurationFile>;
			}
		}

		/// <summary>
		/// Maps the type to its fixed file name and returns the first attached file with that exact
		/// FileName, or null when none matches.
		/// </summary>
		public IAttachedConfigurationFile GetAttachedConfigurationFile(AttachedConfigurationFileType attachedConfigurationFileType)
		{
			IAttachedConfigurationFile attachedConfigurationFile = null;

			string fileName = null;
			switch (attachedConfigurationFileType)
			{
				case AttachedConfigurationFileType.ADCProperties:
					fileName = "ADC.properties";
					break;
				case AttachedConfigurationFileType.GUIConfig:
					fileName = "GUIConfig.xml";
					break;
				case AttachedConfigurationFileType.DocRouting:
					fileName = "DocRouting.xml";
					break;
			}

			foreach (IAttachedConfigurationFile currAttachedConfigurationFile in this.AttachedConfigurationFiles)
			{
				if (currAttachedConfigurationFile.FileName == fileName)
				{
					attachedConfigurationFile = currAttachedConfigurationFile;
					break;
				}
			}
			return attachedConfigurationFile;
		}

		/// <summary>
		/// The content is turned into a memory stream through the Convert.ToMemoryStream helper.
		/// The new file is returned without being added to AttachedConfigurationFiles.
		/// </summary>
		public IAttachedConfigurationFile CreateAttachedConfigurationFile(string entityTypeIdentifier, string fileName, string mimeType, Stream content)
		{
			AttachedConfigurationFile attachedConfigurationFile = new AttachedConfigurationFile();
			attachedConfigurationFile.EntityTypeIdentifier = entityTypeIdentifier;
			attachedConfigurationFile.FileName = fileName;
			attachedConfigurationFile.MimeType = mimeType;
			attachedConfigurationFile.Content = AlraVia.Base.Types.Convert.ToMemoryStream(content);
			return attachedConfigurationFile;
		}

		/// <summary>
		/// Picks the entity type identifier, file name and MIME type that match the entries
		/// OnReadAttributeValueFromSource accepts, and returns null for any other type. The content
		/// comes from a template file of the same name in the "templates" folder under the
		/// application base directory. When no such template exists, the content is an empty
		/// stream.
		/// </summary>
		public IAttachedConfigurationFile CreateAttachedConfigurationFile(AttachedConfigurationFileType attachedConfigurationFileType)
		{
			IAttachedConfigurationFile attachedConfigurationFile = null;

			string typeIdentifier = null;
			string fileName = null;
			string fileMimeType = null;
			switch (attachedConfigurationFileType)
			{
				case AttachedConfigurationFileType.ADCProperties:
					typeIdentifier = "nordaza.Customization:ADCProperties";
					fileName = "ADC.properties";
					fileMimeType = "text/plain";
					break;
				case AttachedConfigurationFileType.GUIConfig:
					typeIdentifier = "nordaza.Customization:GUIConfig";
					fileName = "GUIConfig.xml";
					fileMimeType = "text/xml";
					break;
				case AttachedConfigurationFileType.DocRouting:
					typeIdentifier = "nordaza.Customization:DocRouting";
					fileName = "DocRouting.xml";
					fileMimeType = "text/xml";
					break;
			}
			if (!string.IsNullOrEmpty(fileName))
			{
                MemoryStream fileContent = null;
				DirectoryInfo templatesDir = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates"));
				FileInfo templateFile = new FileInfo(Path.Combine(templatesDir.FullName, fileName));
				if (templateFile.Exists) // Take template if available - otherwise create an empty stream...
				{
					using (FileStream fileStream = templateFile.OpenRead())
					{
						// The whole template is read into a buffer sized to the file length and
						// wrapped in a memory stream.
						byte[] buffer = new byte[fileStream.Length];
						fileStream.Read(buffer, 0, (int)fileStream.Length);
						fileContent = new MemoryStream(buffer);
						fileContent.Position = 0;
					}
				}
				else
				{
					fileContent = new MemoryStream();
				}
				attachedConfigurationFile = CreateAttachedConfigurationFile(typeIdentifier, fileName, fileMimeType, fileContent);
			}
			return attachedConfigurationFile;
		}

        public IModelItemCollection<IAttachedLocalizationFile> AttachedLocalizationFiles
        {
            get
            {
                return GetAttributeValue("AttachedLocalizationFiles") as IModelItemCollection<IAttachedLocalizationFile>;
            }
        }

        public IAttachedLocalizationFile CreateAttachedLocalizationFile(string languageCode, Stream content)
        {
            throw new NotImplementedException();
        }

		#region IProject ()
		public IModelItemCollection<IAttachedFormFile> AttachedFormFiles
		{
			get
			{
				return GetAttributeValue("AttachedFormFiles") as IModelItemCollection<IAttachedFormFile>;
			}
		}

		public IAttachedFormFile CreateAttachedFormFile(string uiProfileIdentifier, string tabIdentifier, string formTypeName, Stream content)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Every call returns a new rights object with all four flags set to true.
		/// </summary>
		public ProjectAdminRights AdminRights
		{
			get
			{
				return new ProjectAdminRights(true, true, true, true);
			}			
		}
		#endregion IProject ()

		#region IProject ()

		public void Import(XmlNode xmlCustomizationModel, bool mapUserIds, bool keepAcls)
		{
		}
#endregion IProject ()

		#region IProject ()
		/// <summary>
		/// Exports the project into a xml snippet (as part of a customizationModel)
		/// </summary>
		/// <param name="xmlCustomizationModel">The export snippet</param>
		/// <param name="mapUserIds">true if user ids have to be mapped into the xml snippet, false otherwise</param>
		public void Export(XmlNode xmlCustomizationModel, bool mapUserIds)
		{
			// The project and all attached files are saved into the same entities element, the
			// project first and then the configuration, localization and form files.
			XmlElement el = DmsXml.GetCreateChildElement(xmlCustomizationModel, ImplConstants.XmlTagEntities);
			IModelItemType itemType = AbstractModelItem.GetItemType(typeof(ProjectEx));
			// The project is saved with the serializer registered for the ProjectEx item type.
			// Each attached file below is saved with its own item type's serializer.
			IModelObjectSerializer serializer = itemType.Serializer;
			serializer.Save(this, el);

			foreach (IAttachedConfigurationFile acf in this.AttachedConfigurationFiles)
			{
				IModelItemType itemType1 = acf.ItemType;
				IModelObjectSerializer serializer1 = itemType1.Serializer;
				serializer1.Save(acf, el);
			}
			foreach (IAttachedLocalizationFile alf in this.AttachedLocalizationFiles)
			{
				IModelItemType itemType1 = alf.ItemType;
				IModelObjectSerializer serializer1 = itemType1.Serializer;
				serializer1.Save(alf, el);
			}

			foreach (IAttachedFormFile af in this.AttachedFormFiles)
			{
				IModelItemType itemType1 = af.ItemType;
				IModelObjectSerializer serializer1 = itemType1.Serializer;
				serializer1.Save(af, el);
			}
		}

		public bool IsWorkable
		{
			get
			{
				return true;
			}
		}

		public bool IsConvertible
		{
			get
			{
				return false;
			}
		}

		public void Convert()
		{
			throw new NotImplementedException();
		}

		public string ImportProjectTransportFormatVersion
		{
			get
			{
                return GetAttributeValue("ImportProjectTransportFormatVersion") as string;
			}
			set
			{
                SetAttributeValue("ImportProjectTransportFormatVersion", value);
			}
		}

		/// <summary>
		/// The current transport format version; ImportedFromOldFormat compares the imported
		/// version against it.
		/// </summary>
		public string ExportProjectTransportFormatVersion
		{
			get
			{
                return ImplConstants.DmsPvTransportFormatCurrentVersion;
			}
		}

		/// <summary>
		/// True when the imported transport version comes before the current one in the known
		/// version list. An import version that is null or missing from the list counts as older
		/// whenever the current version is in the list.
		/// </summary>
		public bool ImportedFromOldFormat
		{
			get
			{
				return IsProjectFormatVersionLessThan(ImportProjectTransportFormatVersion, ExportProjectTransportFormatVersion);
			}
		}

		public IInputValidator CreateInputValidator(string identifier)
		{
			throw new NotImplementedException();
		}
#endregion IProject ()
		#region IModelItem ()

		public string SourceText
		{
			get
			{
				throw new NotImplementedException();
			}
		}
		#endregion IModelItem ()

		#region IDataDictItemType ()
		/// <summary>
		/// Reads and writes the text for the current language inside ShortDisplayNameEx. The getter
		/// returns null and the setter does nothing when no LocalizedString is stored.
		/// </summary>
		public string ShortDisplayName
		{
			get
			{
				string displayString = null;
				LocalizedString shortDisplayName = ShortDisplayNameEx as LocalizedString;
				if (shortDisplayName != null)
				{
					displayString = shortDisplayName.GetString(LocalizedString.GetCurrentLanguageName());
				}
				return displayString;
			}
			set
			{
				LocalizedString shortDisplayName = ShortDisplayNameEx as LocalizedString;
				if (shortDisplayName != null)
				{
					shortDisplayName.SetString(LocalizedString.GetCurrentLanguageName(), value);
				}
			}
		}

		/// <summary>
		/// Same per-language access as ShortDisplayName, through LongDisplayNameEx.
		/// </summary>
		public string LongDisplayName
		{
			get
			{
				string displayString = null;
				LocalizedString longDisplayName = LongDisplayNameEx as LocalizedString;
				if (longDisplayName != null)
				{
					displayString = longDisplayName.GetString(LocalizedString.GetCurrentLanguageName());
				}
				return displayString;
			}
			set
			{
				LocalizedString longDisplayName = LongDisplayNameEx as LocalizedString;
				if (longDisplayName != null)
				{
					longDisplayName.SetString(LocalizedString.GetCurrentLanguageName(), value);
				}
			}
		}

		/// <summary>
		/// Same per-language access as ShortDisplayName, through DescriptionEx.
		/// </summary>
		public string Description
		{
			get
			{
				string displayString = null;
				LocalizedString description = DescriptionEx as LocalizedString;
				if (description != null)
				{
					displayString = description.GetString(LocalizedString.GetCurrentLanguageName());
				}
				return displayString;
			}
			set
			{
				LocalizedString description = DescriptionEx as LocalizedString;
				if (description != null)
				{
					description.SetString(LocalizedString.GetCurrentLanguageName(), value);
				}
			}
		}

		/// <summary>
		/// The full localized value behind ShortDisplayName; replacing it replaces the text for
		/// every language at once.
		/// </summary>
		public LocalizedString ShortDisplayNameEx
		{
			get
			{
                return GetAttributeValue("ShortDisplayNameEx") as LocalizedString;
			}
			set
			{
                SetAttributeValue("ShortDisplayNameEx", value);
			}
		}

		public LocalizedString LongDisplayNameEx
		{
			get
			{
                return GetAttributeValue("LongDisplayNameEx") as LocalizedString;
			}
			set
			{
                SetAttributeValue("LongDisplayNameEx", value);
			}
		}

		public LocalizedString DescriptionEx
		{
			get
			{
                return GetAttributeValue("DescriptionEx") as LocalizedString;
			}
			set
			{
                SetAttributeValue("DescriptionEx", value);
			}
		}
		#endregion IDataDictItemType ()
		#region other

		/// <summary>
		/// Orders versions by their position in DmsPvTransportFormatCurrentVersions, not by parsing
		/// them. Each version takes the first index where it matches, or -1 when it is absent. For
		/// example, positions 0 and 2 give true, and equal versions give false. An unknown first
		/// version against a known second one gives true, and two unknown versions give false.
		/// </summary>
		public bool IsProjectFormatVersionLessThan(string projectFormatVersion1, string projectFormatVersion2)
		{
			int index1 = -1;
			int index2 = -1;

			for (int i = 0; i < ImplConstants.DmsPvTransportFormatCurrentVersions.Length; i++)
			{
				string projectVersion = ImplConstants.DmsPvTransportFormatCurrentVersions[i];

				if (index1 == -1)
				{
					if (projectFormatVersion1 == projectVersion)
					{
						index1 = i;
					}
				}
				if (index2 == -1)
				{
					if (projectFormatVersion2 == projectVersion)
					{
						index2 = i;
					}
				}
			}

			return (index1 < index2);
		}

		#endregion other

		#region IXmlPersistenceObject
		/// <summary>
		/// Loads the attributes whose content is stored as separate WS entities of this project.
		/// The entities come from the edit context, which must be an EditContext, through
		/// GetWSProjectEntities keyed by this project's Identifier. Each case filters or delegates
		/// them, and all other attributes go to the base class.
		/// </summary>
		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			object attributeValue = null;
			bool notifyChanged = false;
			EditContext projectSerializer = Model.EditContext as EditContext;
			switch (modelItemAttribute.SourceName)
			{
				case "ProjectUserGroupPermissionProfiles":
				case "ProjectEntityTypePermissionProfiles":
				case "ProjectUserGroups":
				case "ProjectAdminPermissions":
				case "ProjectExternalDataDictionaries":
				case "UIProfiles":
					// The six collection attributes are not filtered here: the whole entity
					// dictionary goes to the serializer that the project serializer registers
					// under the attribute's source name, and that serializer fills the collection.
					IDictionary<string, WSEntity> collectionItems = projectSerializer.GetWSProjectEntities(Identifier, true, true);
					IModelObjectSerializer projectSerializer1 = this.ItemType.Serializer;
					IModelObjectSerializer modelItemCollectionSerializer = projectSerializer1.GetSerializer(modelItemAttribute.SourceName);
					modelItemCollectionSerializer.Load((IModelItem)modelItemCollection, this, collectionItems);
					notifyChanged = true;

                    attributeValue = modelItemCollection;
					break;
				case "AttachedConfigurationFiles":
					// Only entities of the three configuration-file entity types become attached
					// configuration files; all other project entities are skipped.
					foreach (KeyValuePair<string, WSEntity> keyValueEntityPair in projectSerializer.GetWSProjectEntities(Identifier, true, true))
					{
						WSEntity file = keyValueEntityPair.Value;
						if (file.entityTypeIdentifier == "nordaza.Customization:ADCProperties"
							|| file.entityTypeIdentifier == "nordaza.Customization:DocRouting"
							|| file.entityTypeIdentifier == "nordaza.Customization:GUIConfig")
						{
							modelItemCollection.Add(new AttachedConfigurationFileEx(file));
						}
					}
					notifyChanged = true;

					attributeValue = modelItemCollection;
					break;
				case "AttachedLocalizationFiles":
					foreach (KeyValuePair<string, WSEntity> keyValueEntityPair in projectSerializer.GetWSProjectEntities(Identifier, true, true))
					{
						WSEntity file = keyValueEntityPair.Value;
						if (file.entityTypeIdentifier == "nordaza.Customization:LocalizationInfo")
						{
							modelItemCollection.Add(new AttachedLocalizationFileEx(file));
						}
					}
					notifyChanged = true;

                    attributeValue = modelItemCollection;
					break;
				case "AttachedFormFiles":
					foreach (KeyValuePair<string, WSEntity> keyValueEntityPair in projectSerializer.GetWSProjectEntities(Identifier, true, true))
					{
						WSEntity file = keyValueEntityPair.Value;
						if (file.entityTypeIdentifier == "nordaza.Customization:Form")
						{
							modelItemCollection.Add(new AttachedFormFileEx(file));
						}
					}
					notifyChanged = true;
					attributeValue = modelItemCollection;
					break;
				case "IdoModel":
					// Every matching IDOModel entity is wrapped, given this project as parent and
					// loaded by the IdoModelEx serializer. There is no break, so if several match,
					// the last one is returned; with none the value stays null.
					foreach (KeyValuePair<string, WSEntity> keyValueEntityPair in projectSerializer.GetWSProjectEntities(Identifier, true, true))
					{
						WSEntity file = keyValueEntityPair.Value;
						if (file.entityTypeIdentifier == "nordaza.Customization:IDOModel")
						{
							IdoModelEx idoModel = new IdoModelEx(file);
							idoModel.ParentItem = this;
							IModelItemType itemType = AbstractModelItem.GetItemType(typeof(IdoModelEx));
							IModelObjectSerializer modelItemSerializer = itemType.Serializer;
							modelItemSerializer.Load(idoModel, this, null);

                            attributeValue = idoModel;
						}
					}
					break;
				case "InputValidation":
					// Only the first InputValidation entity is used. The input-validation
					// serializer registered on the project serializer builds the value from it.
					foreach (KeyValuePair<string, WSEntity> keyValueEntityPair in projectSerializer.GetWSProjectEntities(Identifier, true, true))
					{
						WSEntity file = keyValueEntityPair.Value;
						if (file.entityTypeIdentifier == "nordaza.Customization:InputValidation")
						{
							IModelObjectSerializer projectItemSerializer = this.ItemType.Serializer;
							IModelObjectSerializer inputValidationSerializer = projectItemSerializer.GetSerializer(modelItemAttribute.SourceName);

							attributeValue = inputValidationSerializer.Load(null, this, file);
							break;
						}
					}
					break;
				default:
					attributeValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}
			// Only the collection cases set this flag, so the loaded collection raises its change
			// notification once, after it is filled.
			if (notifyChanged)
			{
				((IModelItem)modelItemCollection).OnChanged();
			}
			return attributeValue;
		}

		/// <summary>
		/// IdoModel is skipped here; every other attribute is written through the base
		/// implementation.
		/// </summary>
		protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
		{
			switch (modelItemAttribute.SourceName)
			{
				case "IdoModel":
					// the ido model is not written back here
					break;
				default:
					base.OnWriteAttributeValueToSource(modelItemAttribute, value);
					break;
			}
		}
			

		/// <summary>
		/// if project was marked for deletion - its
		/// children will not be saved. They were saved
		/// in step before during delete processing
		/// </summary>
		/// <param name="isControllerModified"></param>
		/// <returns></returns>
		protected override object OnProcessBeforeSave(bool isControllerModified)
		{
			// The project's entity is looked up in the edit context's cache by Identifier. When no
			// entity is cached, base save processing still runs.
			EditContext currEditContext = this.Model.EditContext as EditContext;
			string ProjectIdentifier = Identifier;
			WSEntity currEntity = currEditContext.GetEntityFromCache(ProjectIdentifier);

			//check if marked for deletion
			if (currEntity == null || !currEntity.MarkedForDelete)
			{
				base.OnProcessBeforeSave(isControllerModified);
			}
			// The source object is returned whether or not base processing ran.
			return this.SourceObject;
		}

		/// <summary>
		/// Supplies the value of derived attributes; only AdminRightsACL is handled here, and the
		/// rest go to the base class.
		/// </summary>
		protected override object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)
		{
			object derivedAttributeValue = null;
			switch (((IModelItemAttribute)modelItemAttribute).Name)
			{
				case "AdminRightsACL":
					// A stored value that is a model item is returned as it is.
					derivedAttributeValue = modelItemAttribute.ValueInternal as IModelItem;
					if (derivedAttributeValue == null)
					{
						// We create a default AclItem for the administrator group				
						AdminAclEx adminRightsAcl = new AdminAclEx(ModelItemState.Loaded, this);
						// The default ACL is given this project as parent and marked connected. It
						// is not stored by this method, so each read made while nothing is set
						// gets a new instance.
						adminRightsAcl.ParentItem = this;
						adminRightsAcl.Connected = true;

						derivedAttributeValue = adminRightsAcl;
					}
					break;
				default:
					derivedAttributeValue = base.OnGetDerivedAttributeValue(modelItemAttribute);
					break;
			}
			return derivedAttributeValue;
		}

		/// <summary>
		/// Resolves the three dynamic references from the loaded sub-models. Each gives null when
		/// IdoModel is not an IdoModelEx or InputValidation is not an InputValidationEx.
		/// </summary>
		protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
		{
			IModelItem dynamicReferenceValue = null;
			switch (((IModelItemAttribute)modelItemAttribute).Name)
			{
				case "QualifierTypes":
					IdoModelEx idoModelEx1 = IdoModel as IdoModelEx;
					if (idoModelEx1 != null)
					{
						dynamicReferenceValue = idoModelEx1.QualifierTypes;
					}
					break;
				case "EntityContainerTypes":
					IdoModelEx idoModelEx2 = IdoModel as IdoModelEx;
					if (idoModelEx2 != null)
					{
						dynamicReferenceValue = idoModelEx2.EntityContainerTypes;
					}
					break;
				case "InputValidators":
					InputValidationEx inputValidationEx = InputValidation as InputValidationEx;
					if (inputValidationEx != null)
					{
						dynamicReferenceValue = inputValidationEx.InputValidators;
					}
					break;
				default:
					dynamicReferenceValue = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);
					break;
			}
			return dynamicReferenceValue;
		}
		#endregion IXmlPersistenceObject
		#region IProject ()
		/// <summary>
		/// Read through the attribute store, so the first access loads the model from a matching
		/// IDOModel entity in OnReadAttributeValueFromSource.
		/// </summary>
		public virtual IIdoModel IdoModel
		{
			get
			{
				return GetAttributeValue("IdoModel") as IIdoModel;
			}
			set 
			{
                SetAttributeValue("IdoModel", value);
            }
		}

		/// <summary>
		/// Loaded the same way from the first InputValidation entity; InputValidators is taken from
		/// it.
		/// </summary>
		public virtual IInputValidation InputValidation
		{
			get
			{
				return GetAttributeValue("InputValidation") as IInputValidation;
			}
			set 
			{
                SetAttributeValue("InputValidation", value);
            }
		}

		/// <summary>
		/// Filled by the sub-serializer registered under "ProjectUserGroupPermissionProfiles" when
		/// the base class reads the attribute from its source.
		/// </summary>
		public virtual IModelItemCollection<IPermissionProfile> ProjectUserGroupPermissionProfiles
		{
			get
			{
				return GetAttributeValue("ProjectUserGroupPermissionProfiles") as IModelItemCollection<IPermissionProfile>;
			}
			set 
			{
                SetAttributeValue("ProjectUserGroupPermissionProfiles", value);
            }
		}

		public virtual IModelItemCollection<IPermissionProfile> ProjectEntityTypePermissionProfiles
		{
			get
			{
				return GetAttributeValue("ProjectEntityTypePermissionProfiles") as IModelItemCollection<IPermissionProfile>;
			}
			set 
			{
                SetAttributeValue("ProjectEntityTypePermissionProfiles", value);
            }
		}

		public virtual IModelItemCollection<IProjectAdminPermission> ProjectAdminPermissions
		{
			get
			{
				return GetAttributeValue("ProjectAdminPermissions") as IModelItemCollection<IProjectAdminPermission>;
			}
			set
			{
				SetAttributeValue("ProjectAdminPermissions", value);
			}
		}
        #endregion IProject ()
    }
}

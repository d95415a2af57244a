/*
 * Represents a customization project as a model item whose attribute values are read lazily from,
 * and written back to, a project-internal object (ProjectInternal) and a workspace entity held in
 * the edit context cache. OnInitAttributes declares every attribute.
 * OnReadAttributeValueFromSource builds the sub-item collections (record types, profiles, user
 * groups, attached files and others) from ProjectInternal on first access, and
 * OnWriteAttributeValueToSource pushes edits back. Connect must run before most operations: it
 * binds the cached entity, creates ProjectInternal, writes the attribute values and then connects
 * each sub-item. Disconnect undoes this and disposes ProjectInternal. DocuLink view components are
 * loaded, added and removed through a map from view name to cached entity identifier and a list of
 * writable project items that save XML edits back to their entities.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Xml;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.Project.Adc;
using AlraVia.Customization.Model.Project.Exception;
using AlraVia.Customization.Model.Screening;
using AlraVia.Customization.Model.UserManagement;
using AlraVia.Customization.Model.WS;
using AlraVia.Base.Types;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.WSService;
using AlraVia.WSService.Types;
using AlraVia.WSWorkspace;
using AlraVia.WSWorkspace.Types;
using AlraVia.WSWorkspace.Types.Exceptions;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Constants;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Impl.Adc;
using AlraVia.Customization.Lib.Impl.API;

namespace AlraVia.Customization.Model.Project.WS
{
    using AttributeCollection = AlraVia.Cafe.Model.AttributeCollection;

    /// <summary>
    /// Project of the customization model, backed by a project entity of the workspace.
    /// </summary>
    public class Project : AlraVia.Customization.Model.DataDict.WS.Type, IProject
    {
        /// <summary>
        /// Initial value of the ApplicationURL attribute set in OnInitAttributes. It has the same
        /// host, port and TCP/archive layout that BuildApplicationURL produces and
        /// ParseApplicationURL takes apart.
        /// </summary>
        private const string appURLTemplate = "http://<application server name>:8080/<project name>/TCP/archive";
        private const string appURLProjectNameTemplate = "<project name>";

        /// <summary>
        /// When true, IsConvertible reports false without asking ProjectInternal, which also makes
        /// IsWorkable and OnValidate take their non-convertible paths.
        /// </summary>
        private bool getIsConvertibleFailedOnce = false;
        /// <summary>
        /// When true, the IsWorkable getter caches false instead of asking ProjectInternal. It is
        /// only checked when isWorkable has not been computed yet.
        /// </summary>
        private bool getIsWorkableFailedOnce = false;
        /// <summary>
        /// Cache filled by the AdminRights getter the first time an ACL can be evaluated. The
        /// full-rights fallbacks returned when no ProjectInternal or ACL exists are not stored
        /// here, so those cases are evaluated again on the next read.
        /// </summary>
        private ProjectAdminRights adminRights;
        /// <summary>
        /// Backing field of ProjectInternal. Connect creates it, UpdateFrom can take the source
        /// project's instance, and CleanUp and Copy set it to null. Most reads and writes of
        /// attributes dereference it, so they need a connected project.
        /// </summary>
        private IProjectInternal projectInternal;
        /// <summary>
        /// Tri-state cache for IsWorkable: null means not computed yet. Convert resets it to null
        /// so the next read asks ProjectInternal again.
        /// </summary>
        private bool? isWorkable = null;

        //this should be fine, because a project instance is always used as identity when updating the content of the project
        private IDictionary<string, string> docuLinkViewSourceObjectIdentifiers = new Dictionary<string, string>();
        /// <summary>
        /// Holds the DocuLinkViewProjectItem objects that were registered with ProjectInternal.
        /// LoadComponents adds one per view name only when none with that name is present;
        /// RemoveComponent takes the first match out again.
        /// </summary>
        private ArrayList docuLinkViewProjectItems = new ArrayList();

        /// <summary>
        /// Resource string used as a marker value for ApplicationRootFolderPath.
        /// OnReadAttributeValueFromSource returns it when the stored folder id cannot be resolved,
        /// and ApplicationRootFolderPathValidator reports an error when the value equals it. Being
        /// static, it is resolved once for the type.
        /// </summary>
        private static readonly string invalidRootFolderString = DorraTecWS.GetString("Project.InvalidApplicationRootFolder");


        /// <summary>
        /// Creates an empty project.
        /// </summary>
        public Project()
        {
            this.enableContent = true;
        }

        /// <summary>
        /// Creates a project for an existing project entity.
        /// </summary>
        /// <param name="wsEntity"></param>
        public Project(WSEntity wsEntity) : base(wsEntity, true)
        {
        }


        /// <summary>
        /// Request a new project with the given display identifier and project type
        /// </summary>
        /// <param name="displayIdentifier"></param>
        /// <param name="projectType"></param>
        public Project(string displayIdentifier, ProjectType projectType)
            : base(System.Guid.NewGuid().ToString(), true)
        {
            // The base identifier is a fresh GUID; the project name is kept separately in
            // DisplayIdentifier, whose uniqueness across open and closed projects is checked by
            // ProjectIdentifierValidator.
            this.DisplayIdentifier = displayIdentifier;

            ProjectType = projectType;
            // Only ECMApp projects start with an IDO model, an input validation, a default UI
            // profile and a default document permission profile. Other project types start without
            // them, and Copy later expects IdoModel and InputValidation to be present on the
            // clone.
            if (projectType == ProjectType.ECMApp)
            {
                IdoModel = new IdoModel(Guid.NewGuid().ToString());
                InputValidation = new InputValidation(Guid.NewGuid().ToString());

                // The profile name must stay Profile.Name.DEFAULT, because DefaultUIProfile looks
                // it up by that name and OnValidate reports an ECMApp project without it as
                // invalid.
                IUIProfile defaultGUIProfile = new UIProfile(Profile.Name.DEFAULT, this);
                UIProfiles.Add(defaultGUIProfile);

                // The identifier must match the one DefaultProjectEntityTypePermissionProfile
                // searches for, otherwise that property returns null.
                IPermissionProfile permissionProfile = new PermissionProfile("DefaultDocumentProfile", PermissionProfileType.Document);
                ProjectEntityTypePermissionProfiles.Add(permissionProfile);
            }

            // A new project is stamped with the current format version. The compatible versions
            // are put into a new ArrayList, so adding to or removing from this project's list does
            // not change the list held by the model.
            ProjectFormatVersion = ImplConstants.DmsPvProjectFormatCurrentVersion;
            FullCompatibleVersions = new ArrayList(Model.ProjectFormatCurrentCompatibleVersions);

            // Creates the project's single content component with MIME type text/xml. Copy clears
            // the renditions of a clone and calls this again for the clone.
            CreateSingleComponent("data.xml", "text/xml");
        }


        /// <summary>
        /// Display identifier (project name)
        /// </summary>
        public override string DisplayIdentifier
        {
            // Persisted under the ProjectName source name declared in OnInitAttributes. Changing
            // it on a connected project triggers OnAttributeValueModified, which reports the old
            // name to the customization context.
            get { return GetAttributeValue("DisplayIdentifier") as string; }
            set { SetAttributeValue("DisplayIdentifier", value); }
        }

        public ProjectType ProjectType
        {
            // The direct cast requires the attribute to hold a ProjectType. The source stores a
            // string, which OnReadAttributeValueFromSource, SetAttributeValueBySourceName and
            // setProperty convert through WSConvert before it reaches the attribute.
            get { return (ProjectType)GetAttributeValue("ProjectType"); }
            set { SetAttributeValue("ProjectType", value); }
        }

        public string ProjectTypeAsString
        {
            // String form of ProjectType, converted with WSConvert in both directions, so setting
            // it goes through the ProjectType setter and its attribute.
            get { return AlraVia.Customization.Model.WS.WSConvert.ToWSProjectType(ProjectType); }
            set { ProjectType = AlraVia.Customization.Model.WS.WSConvert.ToModelProjectType(value); }
        }

        /// <summary>
        /// Like the other collection properties, this returns the collection attribute; for a
        /// connected project it is filled from ProjectInternal by OnReadAttributeValueFromSource on
        /// first read.
        /// </summary>
        public IModelItemCollection<IProjectExternalDataDictionary> ProjectExternalDataDictionaries
        {
            get { return GetAttributeValue("ProjectExternalDataDictionaries") as IModelItemCollection<IProjectExternalDataDictionary>; }
        }

        public IModelItemCollection<IProjectEntityType> ProjectEntityTypes
        {
            get { return GetAttributeValue("ProjectEntityTypes") as IModelItemCollection<IProjectEntityType>; }
        }

        public IModelItemCollection<IQualifierType> QualifierTypes
        {
            get { return GetAttributeValue("QualifierTypes") as IModelItemCollection<IQualifierType>; }
        }

        /// <summary>
        /// Creates a qualifier type that is parented to this project but not added to
        /// QualifierTypes; the caller adds it. An empty or null identifier is replaced by a unique
        /// one built from a resource prefix and checked against the existing QualifierTypes, with
        /// the flag false passed to the generator.
        /// </summary>
        public IQualifierType CreateQualifierType(string identifier)
        {
            IQualifierType qualifierType = null;
            if (String.IsNullOrEmpty(identifier))
            {
                string prefix = DorraTecWS.GetString("QualifierType.NewIdentifierPrefix");
                identifier = IdentifierValidator.CreateUniqueIdentifierWithoutNamespace(prefix, false, this.QualifierTypes);
            }

            qualifierType = new QualifierType(identifier);
            qualifierType.ParentItem = this;

            return qualifierType;
        }

        public IModelItemCollection<IEntityContainerType> EntityContainerTypes
        {
            get { return GetAttributeValue("EntityContainerTypes") as IModelItemCollection<IEntityContainerType>; }
        }

        /// <summary>
        /// Unlike the other factory methods, no identifier is generated here: the given identifier
        /// is used as passed, even when empty. The result is parented to this project but not added
        /// to EntityContainerTypes.
        /// </summary>
        public IEntityContainerType CreateEntityContainerType(string identifier)
        {
            IEntityContainerType resultEntityContainerType = new EntityContainerType(identifier);
            resultEntityContainerType.ParentItem = this;

            return resultEntityContainerType;
        }

        public IModelItemCollection<IPermissionProfile> ProjectEntityTypePermissionProfiles
        {
            get { return GetAttributeValue("ProjectEntityTypePermissionProfiles") as IModelItemCollection<IPermissionProfile>; }
        }

        public IModelItemCollection<IUIProfile> UIProfiles
        {
            get { return GetAttributeValue("UIProfiles") as IModelItemCollection<IUIProfile>; }
        }
        /// <summary>
        /// Generates a unique identifier from a resource prefix when none is given, checked against
        /// UIProfiles with the flag true. The profile is built with a back reference to this
        /// project but is not added to UIProfiles.
        /// </summary>
        public IUIProfile CreateUIProfile(string identifier)
        {
            if (String.IsNullOrEmpty(identifier))
            {
                string prefix = DorraTecWS.GetString("UIProfile.NewIdentifierPrefix");
                identifier = IdentifierValidator.CreateUniqueIdentifierWithoutNamespace(prefix, true, UIProfiles);
            }


            return new UIProfile(identifier, this);
        }

        /// <summary>
        /// Returns null when no profile named Profile.Name.DEFAULT exists; OnValidate treats that
        /// as an error for ECMApp projects, and CreateProjectUserGroup passes the null on to the
        /// new group.
        /// </summary>
        public IUIProfile DefaultUIProfile
        {
            get { return UIProfiles.GetItemByIdentifier(Profile.Name.DEFAULT) as IUIProfile; }
        }

        /// <summary>
        /// Looks up the permission profile created by the ECMApp constructor under the same fixed
        /// identifier; null when it was removed or never created.
        /// </summary>
        public IPermissionProfile DefaultProjectEntityTypePermissionProfile
        {
            get { return ProjectEntityTypePermissionProfiles.GetItemByIdentifier("DefaultDocumentProfile") as IPermissionProfile; }
        }

        public virtual IDocuLinkModel DocuLinkModel
        {
            get { return GetAttributeValue("DocuLinkModel") as IDocuLinkModel; }
            set
            {
                // A non-null value must be the concrete DocuLinkModel type, since the result of
                // the cast is dereferenced. The model is parented to this project and the folders
                // flag is switched on before the attribute itself is set.
                if (value != null)
                {
                    DocuLinkModel docuLinkModel = value as DocuLinkModel;
                    docuLinkModel.ParentItem = this;

                    DocuLinkFoldersEnabled = true;
                    // A model assigned while disconnected is not connected here; Connect connects
                    // it later through ConnectDmsSubItem because DocuLinkFoldersEnabled is now
                    // true.
                    if (Connected)
                    {
                        docuLinkModel.Connect(this);
                    }
                }
                else
                {
                    // Clearing detaches the previous model from this project and disconnects it
                    // before the folders flag is turned off, so Disconnect no longer touches it
                    // afterwards.
                    DocuLinkModel oldDocuLinkModel = GetAttributeValue("DocuLinkModel") as DocuLinkModel;
                    if (oldDocuLinkModel != null)
                    {
                        oldDocuLinkModel.ParentItem = null;
                        oldDocuLinkModel.Disconnect(this);
                    }
                    DocuLinkFoldersEnabled = false;
                }
                // The attribute is written last, after the parent, the connection and the folders
                // flag have been brought in line with the new value.
                SetAttributeValue("DocuLinkModel", value);
            }
        }


        /// <summary>
        /// Returns a model that is neither parented nor connected; assigning it through the
        /// DocuLinkModel setter does both.
        /// </summary>
        public IDocuLinkModel CreateDocuLinkModel()
        {
            return new DocuLinkModel();
        }

        public IModelItemCollection<IInputValidator> InputValidators
        {
            get { return GetAttributeValue("InputValidators") as IModelItemCollection<IInputValidator>; }
        }

        public bool Contains(ProjectComponent projectComponent)
        {
            // Every case starts from Connected, so a disconnected project reports false for every
            // component. For example an EOModel with name "" counts as absent, and an unknown
            // component value always yields false.
            bool bResult = Connected;

            switch (projectComponent)
            {
                case ProjectComponent.EOModel:
                    // The EO model counts as present only when its name is neither null nor empty.
                    string strEOModel = ProjectInternal.GetEOModelName();
                    bResult = bResult && strEOModel != null && strEOModel != "";
                    break;
                case ProjectComponent.IDOModel:
                    bResult = bResult && ProjectInternal.GetIDOModelXml() != null;
                    break;
                case ProjectComponent.DefaultUIProfile:
                    bResult = bResult && ProjectInternal.GetUIProfile(Profile.Name.DEFAULT) != null;
                    break;
                case ProjectComponent.ProjectModel:
                    // Project model DB entry must exist anyway if the project is connected ...
                    break;
                default:
                    bResult = false;
                    break;
            }
            return bResult;
        }

        /// <summary>
        /// Search for a type ...
        /// </summary>
        /// <param name="identifier">type identifier ...</param>
        /// <returns></returns>
        public AlraVia.Customization.Model.DataDict.IType GetTypeByIdentifier(string identifier)
        {
            AlraVia.Customization.Model.DataDict.IType findType = null;

            // Searches each project record type in collection order: first the referenced entity
            // type itself, then its primitive property types, then its relation property types.
            // The first match wins; record types without a referenced entity type are skipped.
            foreach (IProjectEntityType projectEntityType in ProjectEntityTypes)
            {
                AlraVia.Customization.Model.DataDict.IEntityType entityType = projectEntityType.ReferencedEntityType;

                if (entityType != null)
                {
                    if (entityType.Identifier == identifier)
                    {
                        findType = entityType;
                        break;
                    }

                    foreach (AlraVia.Customization.Model.DataDict.IPrimitiveDescriptor primitiveDescriptor in entityType.PrimitiveDescriptors)
                    {
                        // Each primitive descriptor's PropertyType is expected to be an
                        // IPrimitiveType, since the identifier of the cast result is read
                        // directly.
                        AlraVia.Customization.Model.DataDict.IPrimitiveType primitiveTypeDescriptor = primitiveDescriptor.PropertyType as AlraVia.Customization.Model.DataDict.IPrimitiveType;
                        if (primitiveTypeDescriptor.Identifier == identifier)
                        {
                            findType = primitiveTypeDescriptor;
                            // This break only leaves the primitive loop; the null check that
                            // follows then skips the relation search and the check after it ends
                            // the outer loop.
                            break;
                        }
                    }

                    if (findType == null)
                    {
                        foreach (AlraVia.Customization.Model.DataDict.IRelationDescriptor relationDescriptor in entityType.RelationDescriptors)
                        {
                            AlraVia.Customization.Model.DataDict.IRelationType relationTypeDescriptor = relationDescriptor.PropertyType as AlraVia.Customization.Model.DataDict.IRelationType;
                            if (relationTypeDescriptor.Identifier == identifier)
                            {
                                findType = relationTypeDescriptor;
                                break;
                            }
                        }
                    }

                    if (findType != null)
                    {
                        break;
                    }
                }
            }

            return findType;
        }

        /// <summary>
        /// Get xml model definition of 'projectComponent' from project object ...
        /// </summary>
        /// <param name="projectComponent">model type ...</param>
        /// <param name="id">component id ...</param>
        /// <returns></returns>
        public XmlNode GetXmlRendition(ProjectComponent projectComponent, string id)
        {
            // Returns null when the project is disconnected, when the component is not stored or
            // when the component value is not handled below.
            XmlNode resultNode = null;

            if (Connected)
            {

                switch (projectComponent)
                {
                    case ProjectComponent.EOModel:
                        resultNode = ProjectInternal.GetEOModelXml();
                        break;

                    case ProjectComponent.IDOModel:
                        resultNode = ProjectInternal.GetIDOModelXml();
                        break;

                    case ProjectComponent.ProjectModel:
                        resultNode = ProjectInternal.GetProjectModelXml();
                        break;

                    case ProjectComponent.DefaultUIProfile:
                        // The default profile is fetched through the UIProfile case with the fixed
                        // id "defaultProfile", the same id CreateAttachedFormFile falls back to.
                        resultNode = GetXmlRendition(ProjectComponent.UIProfile, "defaultProfile");
                        break;

                    case ProjectComponent.UIProfile:
                        // A profile that does not exist yields null instead of being created,
                        // unlike SetXmlRendition, which creates it.
                        if (ProjectInternal.GetUIProfile(id) != null)
                        {
                            resultNode = ProjectInternal.GetUIProfile(id).GetProfileXml();
                        }
                        else
                        {
                            resultNode = null;
                        }
                        break;

                    case ProjectComponent.InputValidation:
                        IInputValidationInternal validation = ProjectInternal.GetInputValidation();
                        if (validation != null)
                        {
                            resultNode = validation.GetXml();
                        }
                        break;

                    default:
                        break;
                }
            }

            return resultNode;
        }

        /// <summary>
        /// Set xml model ...
        /// </summary>
        /// <param name="projectComponent">model type ...</param>
        /// <param name="id">component id ...</param>
        /// <param name="node">xml dom node ...</param>
        /// <param name="reload">reloads subtree attributes / subentities are deleted and added ...</param>
        /// <returns>true, if the xml dom node could be set, false otherweise ...</returns>
        public virtual bool SetXmlRendition(ProjectComponent projectComponent, string id, XmlNode node, bool reload)
        {
            // Uses the current project format version, so callers that have XML in an older format
            // must use the overload that takes a version string.
            return SetXmlRendition(projectComponent, id, node, ImplConstants.DmsPvProjectFormatCurrentVersion, reload);
        }

        public virtual bool SetXmlRendition(ProjectComponent projectComponent, string id, XmlNode node, string strVersion, bool reload)
        {
            // Returns true for every handled component of a connected project and false when
            // disconnected or for an unhandled component. Each case stores the XML first, then
            // reloads dependent attributes when reload is set, and finally increases the change
            // counter.
            bool bResult = false;

            if (Connected)
            {
                switch (projectComponent)
                {
                    case ProjectComponent.EOModel:
                        ProjectInternal.SetEOModelXml(node);
                        if (reload)
                        {
                            // Entity types are reloaded before IDO types because ReloadIDOTypes
                            // walks ProjectEntityTypes to reload their cross-dictionary relation
                            // descriptors.
                            ReloadEntityTypes();
                            ReloadIDOTypes();
                        }
                        IncreaseChangeCounter();
                        bResult = true;
                        break;

                    case ProjectComponent.IDOModel:
                        ProjectInternal.SetIDOModelXml(node);
                        if (reload)
                        {
                            ReloadIDOTypes();
                        }
                        IncreaseChangeCounter();
                        bResult = true;
                        break;

                    case ProjectComponent.ProjectModel:
                        // The project model XML carries the scalar settings and display texts, so
                        // a reload re-reads each of them from the source, including both the
                        // localized Ex form and the plain string form of the names and
                        // description.
                        ProjectInternal.SetProjectModelXml(node, strVersion);
                        if (reload)
                        {
                            ReadAttributeValueFromSource(Attributes["ApplicationURL"]);
                            ReadAttributeValueFromSource(Attributes["AdminURL"]);
                            ReadAttributeValueFromSource(Attributes["ApplicationRuntimeAccount"]);
                            ReadAttributeValueFromSource(Attributes["ApplicationRootFolderPath"]);
                            ReadAttributeValueFromSource(Attributes["ApplicationArchiveId"]);
                            ReadAttributeValueFromSource(Attributes["ShortDisplayNameEx"]);
                            ReadAttributeValueFromSource(Attributes["ShortDisplayName"]);
                            ReadAttributeValueFromSource(Attributes["LongDisplayNameEx"]);
                            ReadAttributeValueFromSource(Attributes["LongDisplayName"]);
                            ReadAttributeValueFromSource(Attributes["DescriptionEx"]);
                            ReadAttributeValueFromSource(Attributes["Description"]);

                            // Only entity types are reloaded for the project model; IDO types are
                            // left as they are.
                            ReloadEntityTypes();
                        }
                        IncreaseChangeCounter();
                        bResult = true;
                        break;

                    case ProjectComponent.DefaultUIProfile:
                        // The default profile is stored through the UIProfile case under the fixed
                        // id "defaultProfile", passing the same version and reload flag.
                        bResult = SetXmlRendition(ProjectComponent.UIProfile, "defaultProfile", node, strVersion, reload);
                        bResult = true;
                        break;

                    case ProjectComponent.UIProfile:
                        // A profile missing from ProjectInternal is created first, so setting XML
                        // for a new id adds a profile rather than failing.
                        if (ProjectInternal.GetUIProfile(id) != null)
                        {
                            ProjectInternal.GetUIProfile(id).SetProfileXml(node, strVersion);
                        }
                        else
                        {
                            ProjectInternal.CreateUIProfile(id);
                            ProjectInternal.GetUIProfile(id).SetProfileXml(node, strVersion);
                        }
                        if (reload)
                        {
                            // ReloadProfiles must come first so that ReloadProfile can find a
                            // newly created profile in UIProfiles; user groups are reloaded
                            // afterwards because each group refers to a UI profile.
                            ReloadProfiles();
                            ReloadProfile(id);
                            ReloadUserGroups();
                        }
                        IncreaseChangeCounter();
                        bResult = true;
                        break;

                    case ProjectComponent.InputValidation:
                        IInputValidationInternal validation = ProjectInternal.GetInputValidation();
                        // The input validation is created on demand when it does not exist yet, so
                        // the XML can always be set.
                        if (validation == null)
                        {
                            validation = ProjectInternal.GetCreateInputValidation();
                        }
                        validation.SetXml(node);

                        if (reload)
                        {
                            ReloadInputValidators();
                        }
                        IncreaseChangeCounter();
                        bResult = true;
                        break;

                    default:
                        break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// EOModelName, EOModelZip and EOModelXml only flow toward ProjectInternal:
        /// OnReadAttributeValueFromSource leaves them null, while writes go to SetEOModelName,
        /// SetEOModelZip and SetEOModelXml.
        /// </summary>
        public string EOModelName
        {
            get { return GetAttributeValue("EOModelName") as string; }
            set { SetAttributeValue("EOModelName", value); }
        }

        public Stream EOModelZip
        {
            get { return GetAttributeValue("EOModelZip") as Stream; }
            set { SetAttributeValue("EOModelZip", value); }
        }

        /// <summary>
        /// Persisted under the dms ArchiveId source name. Writing it also sets the archive id on
        /// the project's GenericEntity and EntityProjectPart entities, and ArchiveIdValidator
        /// rejects null or empty values.
        /// </summary>
        public string ArchiveId
        {
            get { return GetAttributeValue("ArchiveId") as string; }
            set { SetAttributeValue("ArchiveId", value); }
        }

        /// <summary>
        /// Starts as the URL template and is read from and written to
        /// ProjectInternal.ApplicationURL by the source switches.
        /// </summary>
        public virtual string ApplicationURL
        {
            get { return GetAttributeValue("ApplicationURL") as string; }
            set { SetAttributeValue("ApplicationURL", value); }
        }

        public string AdminURL
        {
            get { return GetAttributeValue("AdminURL") as string; }
            set { SetAttributeValue("AdminURL", value); }
        }

        public virtual string ApplicationRuntimeAccount
        {
            get { return GetAttributeValue("ApplicationRuntimeAccount") as string; }
            set { SetAttributeValue("ApplicationRuntimeAccount", value); }
        }

        public virtual string ApplicationArchiveId
        {
            get { return GetAttributeValue("ApplicationArchiveId") as string; }
            set { SetAttributeValue("ApplicationArchiveId", value); }
        }

        /// <summary>
        /// Presented as a folder path but stored in ProjectInternal as a folder id plus a hint
        /// path; the read and write switches translate between the two forms.
        /// </summary>
        public virtual string ApplicationRootFolderPath
        {
            get { return GetAttributeValue("ApplicationRootFolderPath") as string; }
            set { SetAttributeValue("ApplicationRootFolderPath", value); }
        }

        /// <summary>
        /// Declared with CacheValue false and read from ProjectInternal.IsLoaded; without
        /// ProjectInternal it reads false.
        /// </summary>
        public virtual bool Loaded
        {
            get { return (bool)GetAttributeValue("Loaded"); }
        }

        /// <summary>
        /// Clone calls this before copying; here it only returns true.
        /// </summary>
        public virtual bool Load()
        {
            return true;
        }

        public virtual bool DesktopLinkEnabled
        {
            get { return (bool)GetAttributeValue("DesktopLinkEnabled"); }
            set { SetAttributeValue("DesktopLinkEnabled", value); }
        }

        public virtual bool IndexingInboxEnabled
        {
            get
            {
                // Derived rather than stored: the indexing inbox counts as enabled only when both
                // a project record type and a query specification type with the ToBeIndexed
                // identifier exist. ApplicationArchiveIdValidator requires an archive id in that
                // case.
                return ProjectEntityTypes.GetItemByIdentifier("nordaza.biz.lateindexing:ToBeIndexed") != null &&
                    EntityContainerTypes.GetItemByIdentifier("nordaza.biz.lateindexing:ToBeIndexed") != null;
            }
        }

        public virtual bool TasksEnabled
        {
            get
            {
                // Tasks count as enabled only when both the Inbox and the Outbox record types are
                // part of the project.
                return ProjectEntityTypes.GetItemByIdentifier("nordaza.biz.docrouting:Inbox") != null &&
                    ProjectEntityTypes.GetItemByIdentifier("nordaza.biz.docrouting:Outbox") != null;
            }
        }

        public virtual bool ClassificationEnabled
        {
            // Derived from the presence of the classification Class record type; there is no
            // stored attribute behind it.
            get { return ProjectEntityTypes.GetItemByIdentifier("nordaza.dms.classification:Class") != null; }
        }

        /// <summary>
        /// Stored as a long with initial value 0L; the direct cast requires the attribute to hold a
        /// long.
        /// </summary>
        public virtual long AuditEvents
        {
            get { return (long)GetAttributeValue("AuditEvents"); }
            set { SetAttributeValue("AuditEvents", value); }
        }

        public virtual bool AuditEnabled
        {
            get { return (bool)GetAttributeValue("AuditEnabled"); }
            set { SetAttributeValue("AuditEnabled", value); }
        }

        /// <summary>
        /// Set by the DocuLinkModel setter. Connect and Disconnect only handle the DocuLink model
        /// while it is true, and reading DocuLinkModel from the source creates a model when it is
        /// true.
        /// </summary>
        public virtual bool DocuLinkFoldersEnabled
        {
            get { return (bool)GetAttributeValue("DocuLinkFoldersEnabled"); }
            set { SetAttributeValue("DocuLinkFoldersEnabled", value); }
        }

        public virtual bool ExternalDataDictionariesEnabled
        {
            get { return (bool)GetAttributeValue("ExternalDataDictionariesEnabled"); }
            set { SetAttributeValue("ExternalDataDictionariesEnabled", value); }
        }

        public virtual bool RecordsManagementEnabled
        {
            get
            {
                bool recordsManagementEnabled = ProjectEntityTypes.GetItemByIdentifier("nordaza.dms:RMType") != null;

                // The returned value is always the one derived from the presence of the
                // "nordaza.dms:RMType" record type. The stored attribute is only seeded on first
                // read; a later stored value does not change what the getter returns.
                object storedValue = GetAttributeValue("RecordsManagementEnabled");
                // The attribute is declared with a null initial value, so null here means the
                // value has not been seeded yet.
                if (storedValue == null)
                {
                    //remember the derived value without marking the project as modified
                    bool stateLocked = StateLocked;
                    StateLocked = true;
                    SetAttributeValue("RecordsManagementEnabled", recordsManagementEnabled);
                    // Restores the caller's lock state instead of forcing false, so a project that
                    // was already locked stays locked.
                    StateLocked = stateLocked;
                }

                return recordsManagementEnabled;
            }
            // The setter stores into an attribute declared with IsPersistent false in
            // OnInitAttributes; the getter keeps returning the derived value.
            set { SetAttributeValue("RecordsManagementEnabled", value); }
        }

        public virtual IModelItemCollection<IProjectUserGroup> ProjectUserGroups
        {
            get { return GetAttributeValue("ProjectUserGroups") as IModelItemCollection<IProjectUserGroup>; }
        }

        public IProjectUserGroup CreateProjectUserGroup(AlraVia.Customization.Model.UserManagement.IGroup group)
        {
            // The new group gets the default UI profile, which is null when the project has none;
            // the group is not added to ProjectUserGroups.
            ProjectUserGroup projectUserGroup = new ProjectUserGroup(group);
            projectUserGroup.UIProfile = DefaultUIProfile;

            return projectUserGroup;
        }

        public IProjectExternalDataDictionary CreateProjectExternalDataDictionary(AlraVia.Customization.Model.DataDict.IDataDictionary externalDataDictionary)
        {
            // The `as` cast turns a dictionary that is not an IExternalDatabaseDataDictionary into
            // null before it reaches the new item.
            return new ProjectExternalDataDictionary(externalDataDictionary as AlraVia.Customization.Model.DataDict.IExternalDatabaseDataDictionary);
        }

        public IProjectEntityType CreateProjectEntityType(AlraVia.Customization.Model.DataDict.IEntityType entityType)
        {
            return new ProjectEntityType(entityType);
        }

        public IPermissionProfile CreateProjectEntityTypePermissionProfile(string identifier)
        {
            // Same identifier generation as for UI profiles, checked against the existing
            // permission profiles; the new profile is always of type Document and is not added to
            // the collection.
            if (String.IsNullOrEmpty(identifier))
            {
                string prefix = DorraTecWS.GetString("PermissionProfile.NewIdentifierPrefix");
                identifier = IdentifierValidator.CreateUniqueIdentifierWithoutNamespace(prefix, true, ProjectEntityTypePermissionProfiles);
            }

            return new PermissionProfile(identifier, PermissionProfileType.Document);
        }

        public virtual IModelItemCollection<IAttachedConfigurationFile> AttachedConfigurationFiles
        {
            get { return GetAttributeValue("AttachedConfigurationFiles") as IModelItemCollection<IAttachedConfigurationFile>; }
        }

        public virtual IAttachedConfigurationFile GetAttachedConfigurationFile(AlraVia.Customization.Model.Project.AttachedConfigurationFileType attachedConfigurationFileType)
        {
            IAttachedConfigurationFile findAttachedConfigurationFile = null;

            string fileName = null;
            // Maps the file type to its fixed file name; a value not listed leaves the name null,
            // which then matches only a file whose FileName is null.
            switch (attachedConfigurationFileType)
            {
                case AlraVia.Customization.Model.Project.AttachedConfigurationFileType.ADCProperties: { fileName = "ADC.properties"; break; };
                case AlraVia.Customization.Model.Project.AttachedConfigurationFileType.GUIConfig: { fileName = "GUIConfig.xml"; break; };
                case AlraVia.Customization.Model.Project.AttachedConfigurationFileType.DocRouting: { fileName = "DocRouting.xml"; break; };
            }
            // Linear search that returns the first attached configuration file with that name, or
            // null.
            foreach (IAttachedConfigurationFile attachedConfigurationFile in this.AttachedConfigurationFiles)
            {
                if (attachedConfigurationFile.FileName == fileName)
                {
                    findAttachedConfigurationFile = attachedConfigurationFile;
                    break;
                }
            }
            return findAttachedConfigurationFile;
        }

        public virtual IAttachedConfigurationFile CreateAttachedConfigurationFile(string entityTypeIdentifier, string fileName, string mimeType, Stream content)
        {
            AttachedConfigurationFile attachedConfigurationFile = new AttachedConfigurationFile();

            attachedConfigurationFile.EntityTypeIdentifier = entityTypeIdentifier;
            attachedConfigurationFile.FileName = fileName;
            attachedConfigurationFile.MimeType = mimeType;
            // The content is converted to a MemoryStream through Convert.ToMemoryStream before it
            // is stored on the file item.
            attachedConfigurationFile.Content = AlraVia.Base.Types.Convert.ToMemoryStream(content);

            return attachedConfigurationFile;
        }

        public virtual IAttachedConfigurationFile CreateAttachedConfigurationFile(AlraVia.Customization.Model.Project.AttachedConfigurationFileType attachedConfigurationFileType)
        {
            IAttachedConfigurationFile attachedConfigurationFile = null;

            String entityTypeIdentifier = null;
            String fileName = null;
            String mimeType = null;
            MemoryStream content = null;


            // Each file type has a fixed record type identifier, file name and MIME type. A value
            // not listed leaves the file name null, and the method then returns null without
            // creating anything.
            switch (attachedConfigurationFileType)
            {
                case AttachedConfigurationFileType.ADCProperties:
                    {
                        entityTypeIdentifier = "nordaza.Customization:ADCProperties";
                        fileName = "ADC.properties";
                        mimeType = "text/plain";
                        break;
                    }
                case AttachedConfigurationFileType.GUIConfig:
                    {
                        entityTypeIdentifier = "nordaza.Customization:GUIConfig";
                        fileName = "GUIConfig.xml";
                        mimeType = "text/xml";
                        break;
                    }
                case AttachedConfigurationFileType.DocRouting:
                    {
                        entityTypeIdentifier = "nordaza.Customization:DocRouting";
                        fileName = "DocRouting.xml";
                        mimeType = "text/xml";
                        break;
                    }
            }

            if (!String.IsNullOrEmpty(fileName))
            {
                // Get content from the templates folder
                DirectoryInfo templatesDirectoryInfo = new DirectoryInfo(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates"));
                FileInfo templateFileInfo = new FileInfo(System.IO.Path.Combine(templatesDirectoryInfo.FullName, fileName));

                if (templateFileInfo.Exists)
                {
                    using (FileStream stream = templateFileInfo.OpenRead())
                    {
                        // The whole template is buffered into a byte array and wrapped in a
                        // MemoryStream positioned at zero. When no template exists, the file
                        // starts with an empty stream.
                        byte[] resultBytes = new byte[stream.Length];
                        stream.Read(resultBytes, 0, (int)stream.Length);
                        content = new MemoryStream(resultBytes);
                        content.Position = 0;
                    }
                }
                else
                {
                    content = new MemoryStream();
                }

                // Delegates to the explicit overload, so files built from a template go through
                // the same construction as files created directly.
                attachedConfigurationFile = this.CreateAttachedConfigurationFile(entityTypeIdentifier, fileName, mimeType, content);
            }

            return attachedConfigurationFile;
        }

        public virtual IModelItemCollection<IAttachedLocalizationFile> AttachedLocalizationFiles
        {
            get { return GetAttributeValue("AttachedLocalizationFiles") as IModelItemCollection<IAttachedLocalizationFile>; }
        }

        public virtual IAttachedLocalizationFile CreateAttachedLocalizationFile(string languageCode, System.IO.Stream content)
        {
            AttachedLocalizationFile attachedLocalizationFile = new AttachedLocalizationFile();

            // Every localization file shares the LocalizationInfo record type and the file name
            // Localization.txt; only LanguageCode tells them apart.
            attachedLocalizationFile.EntityTypeIdentifier = "nordaza.Customization:LocalizationInfo";
            attachedLocalizationFile.FileName = "Localization.txt";
            attachedLocalizationFile.MimeType = "text/plain";

            attachedLocalizationFile.LanguageCode = languageCode;
            attachedLocalizationFile.Content = AlraVia.Base.Types.Convert.ToMemoryStream(content);

            return attachedLocalizationFile;
        }

        public virtual IModelItemCollection<IAttachedFormFile> AttachedFormFiles
        {
            get { return GetAttributeValue("AttachedFormFiles") as IModelItemCollection<IAttachedFormFile>; }
        }

        public IAttachedFormFile CreateAttachedFormFile(string uiProfileIdentifier, string tabIdentifier, string formTypeName, System.IO.Stream content)
        {
            // Only null falls back to "defaultProfile"; an empty string is kept as given.
            if (uiProfileIdentifier == null)
            {
                uiProfileIdentifier = "defaultProfile";
            }

            AttachedFormFile attachedFormFile = new AttachedFormFile();

            attachedFormFile.EntityTypeIdentifier = "nordaza.Customization:Form";
            attachedFormFile.FileName = "Form.xml";
            attachedFormFile.MimeType = "application/xml";

            attachedFormFile.UIProfileIdentifier = uiProfileIdentifier;
            attachedFormFile.TabIdentifier = tabIdentifier;
            attachedFormFile.FormTypeName = formTypeName;
            attachedFormFile.Content = AlraVia.Base.Types.Convert.ToMemoryStream(content);

            return attachedFormFile;
        }


        public virtual ProjectAdminRights AdminRights
        {
            get
            {
                if (adminRights == null)
                {
                    // Without a connected ProjectInternal, the original source object is tried as
                    // a transient project.
                    IProjectInternal localProjectInternal = ProjectInternal;
                    if (localProjectInternal == null)
                    {
                        //try to use a transient version of the project
                        localProjectInternal = base.OriginalSourceObject as IProjectInternal;
                    }

                    if (localProjectInternal == null)
                    {
                        // With neither a project nor an ACL, full rights are granted; this result
                        // is not cached, so the lookup runs again on the next read.
                        return new ProjectAdminRights(true, true, true, true);
                    }
                    IAdminACLInternal adminACL = localProjectInternal.AdminACL;

                    if (adminACL == null)
                    {
                        return new ProjectAdminRights(true, true, true, true);
                    }

                    // Full admin rights imply the other three rights. Otherwise each is checked
                    // separately; for example a user with only the read right gets (false, true,
                    // false, false). The result is cached for the lifetime of this instance.
                    bool modifySystemConfiguration =
                        localProjectInternal.userHasRight(adminACL, AccessRightsInternal.PROJECT_ADMIN_FULL);

                    bool readAdminRights = modifySystemConfiguration;
                    bool modifyUIProfiles = modifySystemConfiguration;
                    bool manageUserGroups = modifySystemConfiguration;

                    if (modifySystemConfiguration == false)
                    {
                        readAdminRights = localProjectInternal.userHasRight(adminACL, AccessRightsInternal.PROJECT_ADMIN_READ);
                        modifyUIProfiles = localProjectInternal.userHasRight(adminACL, AccessRightsInternal.PROJECT_ADMIN_MODIFY_GUI_PROFILES);
                        manageUserGroups = localProjectInternal.userHasRight(adminACL, AccessRightsInternal.PROJECT_ADMIN_MANAGE_USER_GROUPS);
                    }

                    adminRights = new ProjectAdminRights(modifySystemConfiguration, readAdminRights, modifyUIProfiles, manageUserGroups);
                }

                return adminRights;
            }
        }

        public AlraVia.Customization.Model.DataDict.IACL AdminRightsACL
        {
            // Reading builds a fresh AdminACL wrapper around ProjectInternal.AdminACL;
            // OnWriteAttributeValueToSource ignores writes of this attribute.
            get { return GetAttributeValue("AdminRightsACL") as AlraVia.Customization.Model.DataDict.IACL; }
            set { SetAttributeValue("AdminRightsACL", value); }
        }

        public void Import(XmlNode xmlCustomizationModel, bool mapUserIds, bool keepAcls)
        {
            // Import and Export pass straight to ProjectInternal, so the project must be
            // connected.
            ProjectInternal.Import(xmlCustomizationModel, mapUserIds, keepAcls);
        }

        public void Export(XmlNode xmlCustomizationModel, bool mapUserIds)
        {
            ProjectInternal.Export(xmlCustomizationModel, mapUserIds);
        }


        public bool IsWorkable
        {
            get
            {
                bool result = false;

                // Convertible projects always report false and the cache is left untouched. For
                // other projects the value is computed once: true when there is no ProjectInternal
                // (transient source), false after a recorded failure, otherwise
                // ProjectInternal.IsWorkable.
                if (IsConvertible == false)
                {
                    if (isWorkable == null)
                    {
                        IProjectInternal projectInternalLocal = ProjectInternal;
                        isWorkable = false;
                        if (projectInternalLocal == null)
                        {
                            //src is transient from bpm Data Dictionary
                            isWorkable = true;
                        }
                        else 
                            if (getIsWorkableFailedOnce)
                        {
                            isWorkable = false;
                        }
                        else
                        {
                            isWorkable = projectInternalLocal.IsWorkable;
                        }
                    }

                    // The cached value is kept until Convert resets it to null.
                    result = (bool)isWorkable;
                }

                return result;
            }
        }

        public bool IsConvertible
        {
            get
            {
                // Not cached: each read asks ProjectInternal again, and without ProjectInternal or
                // after a recorded failure the result is false.
                IProjectInternal projectInternalLocal = ProjectInternal;

                bool result = false;
                if ((projectInternalLocal == null) || getIsConvertibleFailedOnce)
                {
                    result = false;
                }
                else
                {
                    result = projectInternalLocal.IsConvertible;
                }

                return result;
            }
        }

        public void Convert()
        {
            // After conversion, the attributes the conversion may change are reloaded from the
            // source, leftover EO model entities are marked for deletion, and every UI profile
            // re-reads its ViewerType.
            ProjectInternal.Convert();
            Attributes["DesktopLinkEnabled"].Reload();
            Attributes["AuditEvents"].Reload();
            Attributes["AuditEnabled"].Reload();
            Attributes["ExternalDataDictionariesEnabled"].Reload();
            Attributes["AdminRightsACL"].Reload();

            // EO model entities without an external data dictionary id are marked for deletion in
            // the project's cache section, identified by this project's identifier.
            foreach(AlraVia.Customization.Model.DataDict.IEntity entity in Model.EditContext.GetProjectEntities(Identifier, true, true))
            {
                if(entity.EntityTypeIdentifier == "nordaza.Customization:EOModel")
                {
                    string eoModelExternalDataDictionaryId = entity.GetAttributeValueBySourceName("nordaza.Customization:ExternalDataDictionaryId") as string;
                    if(eoModelExternalDataDictionaryId == null)
                    {
                        (Model.EditContext as EditContext).MarkEntityInCacheForDelete(entity.Identifier, Identifier);
                    }
                }
            }


            // Each profile's change counter is increased after its ViewerType reload, then the
            // project's own counter and modified state are set so the conversion is saved.
            foreach (UIProfile profile in UIProfiles)
            {
                profile.Attributes["ViewerType"].Reload();
                profile.IncreaseChangeCounter();
            }
            IncreaseChangeCounter();
            SetStateModified();

            // Clears the cached workability so the next IsWorkable read queries the converted
            // project.
            isWorkable = null;
        }

        public string ProjectFormatVersion
        {
            get { return GetAttributeValue("ProjectFormatVersion") as string; }
            set { SetAttributeValue("ProjectFormatVersion", value); }
        }

        public IList FullCompatibleVersions
        {
            get { return GetAttributeValue("FullCompatibleVersions") as IList; }
            set { SetAttributeValue("FullCompatibleVersions", value); }
        }

        public string ImportProjectTransportFormatVersion
        {
            get
            {
                // Null when the project is not connected. The setter ignores the value.
                string importProjectTransportFormatVersion = null;

                if (ProjectInternal != null)
                {
                    importProjectTransportFormatVersion = ProjectInternal.ImportProjectTransportFormatVersion;
                }

                return importProjectTransportFormatVersion;
            }
            set
            {
            }
        }

        public bool ImportedFromOldFormat
        {
            get
            {
                // True only when ProjectInternal exists and reports the import transport format
                // version as lower than the export version.
                return ProjectInternal != null && ProjectInternal.IsProjectFormatVersionLessThan(ProjectInternal.ImportProjectTransportFormatVersion, ProjectInternal.ExportProjectTransportFormatVersion);
            }
        }

        public IInputValidator CreateInputValidator(string identifier)
        {
            // Identifier generation follows CreateQualifierType, checked against InputValidators;
            // the new validator is neither parented nor added.
            if (String.IsNullOrEmpty(identifier))
            {
                string prefix = DorraTecWS.GetString("InputValidator.NewIdentifierPrefix");
                identifier = IdentifierValidator.CreateUniqueIdentifierWithoutNamespace(prefix, false, this.InputValidators);
            }

            IInputValidator inputValidator = new InputValidator(identifier);
            return inputValidator;
        }

        public void RenamePropertyType(AlraVia.Customization.Model.DataDict.IPropertyType propertyType, string identifierOld, string identifierNew)
        {
            // A rename to the same identifier does nothing; otherwise each UI profile updates its
            // own references to the property type.
            if (identifierOld != identifierNew)
            {
                foreach (UIProfile profile in UIProfiles)
                {
                    profile.RenamePropertyType(propertyType, identifierOld, identifierNew);
                }
            }
        }

        protected override bool EntityTypeIdRequiredForNewlyCreated
        {
            get { return true; }
        }

        public override string EntityTypeIdentifier
        {
            get { return "nordaza.Customization:Project"; }
        }

        public override bool ReadOnly
        {
            get
            {
                // A project that is not workable is read-only whatever the base says; since
                // convertible projects are never workable, they stay read-only until Convert runs.
                if (IsWorkable == false)
                {
                    return true;
                }

                return base.ReadOnly;
            }
        }

        public override string TypeText
        {
            get { return DorraTec.GetString("DisplayType.Project"); }
        }

        #region -------------------Attributes

        /// <summary>
        /// Declares every attribute of the project with its source name, type, initial value,
        /// accessibility and validator. The read and write switches below dispatch on these source
        /// names.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // By base class ...
            base.OnInitAttributes(attributeCollection);

            // Name / overwrited ...
            AlraVia.Cafe.Model.AbstractAttribute identifierAttribute = (AlraVia.Cafe.Model.AbstractAttribute)attributeCollection["Identifier"];
            // The inherited GUID identifier loses its validator and is not transported; identity
            // checks go through DisplayIdentifier instead.
            identifierAttribute.Validator = null;
            identifierAttribute.ValueTransportable = false;

            //use displayidentifier, because project identifiers should be unique over all project (ignoring versions)
            identifierAttribute = AddAttribute(attributeCollection, "DisplayIdentifier", "nordaza.Customization:ProjectName");
            // The project name can only be set while the project is newly created and is checked
            // by ProjectIdentifierValidator for format and uniqueness.
            identifierAttribute.IsSystemType = true;
            identifierAttribute.InitialValue = null;
            identifierAttribute.Type = typeof(String);
            identifierAttribute.ValueTransportable = true;
            identifierAttribute.IsPersistent = true;
            identifierAttribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsNewlyCreated;
            identifierAttribute.Validator = new ProjectIdentifierValidator();
            identifierAttribute.EnableWriteThrough = false;

            // The feature flags and version attributes are persistent, system-typed and read-only,
            // with write-through disabled.
            AlraVia.Cafe.Model.AbstractAttribute attribute = AddAttribute(attributeCollection, "AuditEnabled", "nordaza.Customization:AuditEnabled");
            attribute.IsSystemType = true;
            attribute.InitialValue = false;
            attribute.Type = typeof(bool);
            attribute.IsPersistent = true;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.IsMandatory = false;
            attribute.EnableWriteThrough = false;
            attribute = AddAttribute(attributeCollection, "AuditEvents", "nordaza.Customization:AuditEvents");
            attribute.IsSystemType = true;
            attribute.InitialValue = 0L;
            attribute.Type = typeof(long);
            attribute.IsPersistent = true;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.IsMandatory = false;
            attribute.EnableWriteThrough = false;
            attribute = AddAttribute(attributeCollection, "DesktopLinkEnabled", "nordaza.Customization:DesktopLinkEnabled");
            attribute.IsSystemType = true;
            attribute.InitialValue = false;
            attribute.Type = typeof(bool);
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
           attribute.EnableWriteThrough = false;

            // The source name differs from the attribute name; this flag is the only one among the
            // booleans declared mandatory.
            attribute = AddAttribute(attributeCollection, "DocuLinkFoldersEnabled", "nordaza.Customization:DocuLinkEnabled");
            attribute.IsSystemType = true;
            attribute.InitialValue = false;
            attribute.Type = typeof(bool);
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
           attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "ExternalDataDictionariesEnabled", "nordaza.Customization:ExternalDataDictionariesEnabled");
            attribute.IsSystemType = true;
            attribute.InitialValue = false;
            attribute.Type = typeof(bool);
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
           attribute.EnableWriteThrough = false;
            attribute = AddAttribute(attributeCollection, "FullCompatibleVersions", "nordaza.Customization:FullCompatibleVersions");
            attribute.IsSystemType = true;
            attribute.InitialValue = null;
            attribute.Type = typeof(IList);
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "ProjectFormatVersion", "nordaza.Customization:ProjectFormatVersion");
            attribute.IsSystemType = true;
            attribute.InitialValue = null;
            attribute.Type = typeof(String);
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.EnableWriteThrough = false;

            // New projects default to ECMApp; the value is stored as a string and converted by the
            // read and write switches.
            attribute = AddAttribute(attributeCollection, "ProjectType", "nordaza.Customization:ProjectType");
            attribute.IsSystemType = true;
            attribute.InitialValue = ProjectType.ECMApp;
            attribute.Type = typeof(ProjectType);
            attribute.IsPersistent = true;
            attribute.IsMandatory = true;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.EnableWriteThrough = false;

            // Attributes declared without an explicit source name are handled by the matching
            // cases in OnReadAttributeValueFromSource and OnWriteAttributeValueToSource, which
            // route them through ProjectInternal.
            attribute = AddAttribute(attributeCollection, "ApplicationURL");
            attribute.InitialValue = appURLTemplate;
            attribute.Type = typeof(String);
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;

            attribute = AddAttribute(attributeCollection, "AdminURL");
            attribute.InitialValue = "";
            attribute.Type = typeof(String);
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;

            // The validators of the next three attributes depend on other project state:
            // DesktopLinkEnabled, IndexingInboxEnabled and the presence of the Folder record type.
            attribute = AddAttribute(attributeCollection, "ApplicationRuntimeAccount");
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.Type = typeof(String);
            attribute.Validator = new ApplicationRuntimeAccountValidator();

            attribute = AddAttribute(attributeCollection, "ApplicationArchiveId");
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.Type = typeof(String);
            attribute.Validator = new ApplicationArchiveIdValidator();

            attribute = AddAttribute(attributeCollection, "ApplicationRootFolderPath");

            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.Type = typeof(String);
            attribute.Validator = new ApplicationRootFolderPathValidator();

            // IdoModel and InputValidation are single model items read from ProjectInternal; they
            // stay null when the project has none.
            attribute = AddModelItemAttribute(attributeCollection, "IdoModel", typeof(AlraVia.Customization.Model.Project.IIdoModel));
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.IsPersistent = true;
            attribute.Type = typeof(IIdoModel);

            attribute = AddModelItemAttribute(attributeCollection, "InputValidation", typeof(AlraVia.Customization.Model.Project.IInputValidation));
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.IsPersistent = true;
            attribute.Type = typeof(IInputValidation);

            // Validation is disabled for the three EO model attributes.
            attribute = AddAttribute(attributeCollection, "EOModelXml");
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.Type = typeof(XmlNode);
            attribute.EnableValidation = false;

            attribute = AddAttribute(attributeCollection, "EOModelZip");
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.Type = typeof(Stream);
            attribute.EnableValidation = false;

            attribute = AddAttribute(attributeCollection, "EOModelName");
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.Type = typeof(String);
            attribute.EnableValidation = false;

            // The archive id is mandatory and editable only while the project is newly created;
            // ArchiveIdValidator rejects an empty value.
            attribute = AddAttribute(attributeCollection, "ArchiveId", "nordaza.dms:ArchiveId");
            attribute.InitialValue = String.Empty;
            attribute.IsMandatory = true;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsNewlyCreated;
            attribute.Type = typeof(String);
            attribute.Validator = new ArchiveIdValidator();
            attribute.EnableWriteThrough = false;

            attribute = AddModelItemAttribute(attributeCollection, "DocuLinkModel", typeof(AlraVia.Customization.Model.Project.IDocuLinkModel));
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.IsPersistent = true;
            attribute.Type = typeof(IDocuLinkModel);

            #region -------------------ItemCollections

            // Each collection attribute is filled from ProjectInternal by the read switch and
            // connected item by item in Connect.
            AddGenericModelItemCollectionAttribute(attributeCollection, "QualifierTypes", typeof(AlraVia.Customization.Model.Project.IQualifierType));
            AddGenericModelItemCollectionAttribute(attributeCollection, "EntityContainerTypes", typeof(AlraVia.Customization.Model.Project.IEntityContainerType));
            AddGenericModelItemCollectionAttribute(attributeCollection, "InputValidators", typeof(AlraVia.Customization.Model.Project.IInputValidator));
            AddGenericModelItemCollectionAttribute(attributeCollection, "UIProfiles", typeof(AlraVia.Customization.Model.Project.IUIProfile));
            //project instance is not reusable, when disposed! - so do not keep it in the cache ...
            attribute = AddAttribute(attributeCollection, "Loaded");
            attribute.InitialValue = false;
            attribute.IsPersistent = true;
            attribute.IsMandatory = false;
            attribute.CacheValue = false;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsCachedOnly;
            attribute.Type = typeof(bool);
            AddGenericModelItemCollectionAttribute(attributeCollection, "ProjectUserGroups", typeof(AlraVia.Customization.Model.Project.IProjectUserGroup));
            AddGenericModelItemCollectionAttribute(attributeCollection, "ProjectEntityTypePermissionProfiles", typeof(AlraVia.Customization.Model.Project.IPermissionProfile));
            AddGenericModelItemCollectionAttribute(attributeCollection, "ProjectExternalDataDictionaries", typeof(AlraVia.Customization.Model.Project.IProjectExternalDataDictionary));
            AddGenericModelItemCollectionAttribute(attributeCollection, "ProjectEntityTypes", typeof(AlraVia.Customization.Model.Project.IProjectEntityType));
            AddGenericModelItemCollectionAttribute(attributeCollection, "AttachedConfigurationFiles", typeof(AlraVia.Customization.Model.Project.IAttachedConfigurationFile));
            AddGenericModelItemCollectionAttribute(attributeCollection, "AttachedLocalizationFiles", typeof(AlraVia.Customization.Model.Project.IAttachedLocalizationFile));
            AddGenericModelItemCollectionAttribute(attributeCollection, "AttachedFormFiles", typeof(AlraVia.Customization.Model.Project.IAttachedFormFile));
            #endregion

            // Validation goes through AdminRightsACLValidator, which validates the project's
            // current ACL object rather than the passed value.
            attribute = AddModelItemAttribute(attributeCollection, "AdminRightsACL", typeof(AlraVia.Customization.Model.DataDict.IACL));
            attribute.InitialValue = null;
            attribute.IsPersistent = true;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.Type = typeof(AlraVia.Customization.Model.DataDict.IACL);
            attribute.EnableValidation = false;
            attribute.Validator = new AdminRightsACLValidator();

            // Initial value null and not persistent, so the RecordsManagementEnabled getter can
            // tell an unseeded value apart and seed it.
            attribute = AddAttribute(attributeCollection, "RecordsManagementEnabled");
            attribute.InitialValue = null;
            attribute.IsPersistent = false;
            attribute.IsMandatory = false;
            attribute.Accessibility = AlraVia.Cafe.Model.Accessibility.IsReadOnly;
            attribute.Type = typeof(bool);

            // Validation of the inherited ACL attribute is switched off.
            attribute = attributeCollection["ACL"] as AlraVia.Cafe.Model.AbstractAttribute;
            attribute.EnableValidation = false;
        }

        /// <summary>
        /// Validation of attribute 'AdminRightsACL' 
        /// </summary>
        public class AdminRightsACLValidator : AlraVia.Cafe.Model.IModelItemAttributeValidator
        {
            /// <summary>
            /// Ignores the passed value and validates the ACL currently held by the parent project,
            /// which must be an IProject. Any error from ValidateMode.AllPublic keeps its type but
            /// its description is replaced by a project-specific message.
            /// </summary>
            public virtual AlraVia.Cafe.Model.ValidateError Validate(AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute, object value, AlraVia.Cafe.Model.ValidateHint validateHint)
            {
                AlraVia.Cafe.Model.ValidateError resultValidateError = null;

                //validate admin rigths acl object ...
                IProject project = modelItemAttribute.ParentItem as IProject;
                AlraVia.Customization.Model.DataDict.IACL acl = project.AdminRightsACL;
                if (acl != null)
                {
                    resultValidateError = acl.Validate(AlraVia.Cafe.Model.ValidateMode.AllPublic, false);
                    if (resultValidateError != null)
                    {
                        resultValidateError.Description = DorraTecWS.FormatString("Project.ValidationError.AdminRightsACL");
                    }
                }

                return resultValidateError;
            }
        }


        /// <summary>
        /// Validation of attribute 'ApplicationArchiveId'
        /// </summary>
        public class ApplicationArchiveIdValidator : AlraVia.Cafe.Model.IModelItemAttributeValidator
        {
            /// <summary>
            /// An empty or null archive id is only an error while the indexing inbox is enabled;
            /// for example "" with the ToBeIndexed record type and container present fails, while
            /// "" without them passes.
            /// </summary>
            public virtual AlraVia.Cafe.Model.ValidateError Validate(AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute,
                object value, AlraVia.Cafe.Model.ValidateHint validateHint)
            {
                AlraVia.Cafe.Model.ValidateError resultValidateError = null;

                IProject project = modelItemAttribute.ParentItem as IProject;
                string strApplicationArchiveId = value as string;
                if ((strApplicationArchiveId == String.Empty || strApplicationArchiveId == null) &&
                    project.IndexingInboxEnabled == true)
                {
                    resultValidateError = new AlraVia.Cafe.Model.ValidateError(
                        AlraVia.Cafe.Model.ValidateErrorType.ErrorItem, "ApplicationArchiveId",
                        DorraTecWS.GetString("Project.ValidationError.PropertyRequiredForDesktopLink"));
                }
                return resultValidateError;
            }
        }

        /// <summary>
        /// Validation of attribute 'ApplicationRootFolderPath'
        /// </summary>
        public class ApplicationRootFolderPathValidator : AlraVia.Cafe.Model.IModelItemAttributeValidator
        {
            /// <summary>
            /// The path is only checked when the project contains the Folder record type. Null
            /// counts as empty and other values are trimmed, so " /A/B " is checked as "/A/B".
            /// </summary>
            public virtual AlraVia.Cafe.Model.ValidateError Validate(AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute,
                object value, AlraVia.Cafe.Model.ValidateHint validateHint)
            {
                AlraVia.Cafe.Model.ValidateError resultValidateError = null;

                IProject project = modelItemAttribute.ParentItem as IProject;
                // The root folder path is only checked when the project uses the
                // "nordaza.dms:Folder" record type.
                if (project.ProjectEntityTypes.GetItemByIdentifier("nordaza.dms:Folder") != null)
                {
                    String appRootFolderPath = value as string;
                    if (appRootFolderPath == null)
                    {
                        appRootFolderPath = string.Empty;
                    }
                    else
                    {
                        appRootFolderPath = appRootFolderPath.Trim();
                    }
                    // The marker value written by the read switch for an unresolvable folder id
                    // gets its own error, before any path lookup.
                    if (appRootFolderPath == invalidRootFolderString)
                    {
                        resultValidateError = new AlraVia.Cafe.Model.ValidateError(
                            AlraVia.Cafe.Model.ValidateErrorType.ErrorItem, "ApplicationRootFolderPath",
                            DorraTecWS.GetString("Project.ValidationError.InvalidFolderId"));
                    }
                    else
                        if (appRootFolderPath != String.Empty)
                    {
                        // Walks up the parent chain to the customization model and requires that
                        // the trimmed path resolves to a folder in its data dictionary; an empty
                        // path passes.
                        ICustomizationModel customizationModel = AlraVia.Cafe.Model.AbstractModelItem.GetParentItemOfType(project, typeof(ICustomizationModel)) as ICustomizationModel;
                        IDataDictionary dataDictionary = customizationModel.DataDictionary;
                        IFolder folder = dataDictionary.RootFolder.GetFolderByPath(appRootFolderPath);
                        if (folder == null)
                        {
                            resultValidateError = new AlraVia.Cafe.Model.ValidateError(
                                AlraVia.Cafe.Model.ValidateErrorType.ErrorItem, "ApplicationRootFolderPath",
                                DorraTecWS.GetString("Project.ValidationError.InvalidFolderPath"));
                        }
                    }
                }
                return resultValidateError;
            }
        }

        /// <summary>
        /// Validation of attribute 'ApplicationRuntimeAccount'
        /// </summary>
        public class ApplicationRuntimeAccountValidator : AlraVia.Cafe.Model.IModelItemAttributeValidator
        {
            public virtual AlraVia.Cafe.Model.ValidateError Validate(AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute,
                object value, AlraVia.Cafe.Model.ValidateHint validateHint)
            {
                AlraVia.Cafe.Model.ValidateError resultValidateError = null;

                IProject project = modelItemAttribute.ParentItem as IProject;
                string strApplicationRuntimeAccount = value as string;
                // Only an exact empty string fails, and only while the desktop link is enabled; a
                // null account passes.
                if (strApplicationRuntimeAccount == String.Empty && project.DesktopLinkEnabled)
                {
                    resultValidateError = new AlraVia.Cafe.Model.ValidateError(
                        AlraVia.Cafe.Model.ValidateErrorType.ErrorItem, "ApplicationRuntimeAccount",
                        DorraTecWS.GetString("Project.ValidationError.UserRequiredForDesktopLink"));
                }

                return resultValidateError;
            }
        }

        /// <summary>
        /// Validation of attribute 'ArchiveId'
        /// </summary>
        public class ArchiveIdValidator : AlraVia.Cafe.Model.IModelItemAttributeValidator
        {
            public virtual AlraVia.Cafe.Model.ValidateError Validate(AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute,
                object value, AlraVia.Cafe.Model.ValidateHint validateHint)
            {
                AlraVia.Cafe.Model.ValidateError resultValidateError = null;

                // is empty
                string strArchiveId = value as string;
                // Both null and empty values fail.
                if (String.IsNullOrEmpty(strArchiveId))
                {
                    resultValidateError = new AlraVia.Cafe.Model.ValidateError(
                        AlraVia.Cafe.Model.ValidateErrorType.ErrorItem, "ApplicationArchiveId",
                        DorraTecWS.GetString("Project.ValidationError.ArchiveIdEmpty"));
                }

                return resultValidateError;
            }
        }

        #endregion

        #region ---- Project identifier validation

        public class ProjectIdentifierValidator : IdentifierValidator
        {
            public ProjectIdentifierValidator() : base()
            {
                // Accepts either a plain name made of letters, digits, underscore or dollar that
                // does not start with a digit, such as "Sales", or dot-separated namespace parts
                // followed by a colon and a name, such as "corp.hr:Sales". "1abc" is rejected.
                // Namespace checks are turned off.
                RegularExpression = "(^[a-zA-Z_$][a-zA-Z_$0-9]*$|" + "^[a-zA-Z_$][a-zA-Z_$0-9]*" + @"(?:\." + "[a-zA-Z_$][a-zA-Z_$0-9]*)*" + @"\:" + "[a-zA-Z_$][a-zA-Z_$0-9]*$)";
                CheckNamespace = false;
                CheckDisallowedNamespaces=false;
            }

            public override string OnCheckUniqueness(AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute, string identifier, AlraVia.Cafe.Model.IModelItem parentModelItem)
            {
                // An empty result means the name is free. A name already used by an open or closed
                // project is a duplicate unless it belongs to this same item, compared by
                // RuntimeId; a known name with no project found is also reported.
                string result = "";

                if (CustomizationModel.GetModel().OpenAndClosedProjectDisplayIdentifiers.Contains(identifier))
                {
                    AlraVia.Cafe.Model.IModelItem modelItem = CustomizationModel.GetModel().GetProjectByDisplayIdentifier(identifier);
                    if (modelItem == null || modelItemAttribute.ParentItem.RuntimeId != modelItem.RuntimeId)
                    {
                        result = DorraTecWS.FormatString("IdentifierValidator.Exists", identifier);
                    }
                }

                return result;
            }
        }

        #endregion

        /// <summary>
        /// Project item that writes a DocuLink view configuration back to its project entity when modified.
        /// </summary>
        private class DocuLinkViewProjectItem : AlraVia.Customization.Model.Project.Adc.ProjectItemInternal, IWritableProjectItemInternal
        {
            /// <summary>
            /// Wraps a DocuLink view XML document. Any node change, insertion or removal marks the
            /// item modified, and Write saves the document into the view's project entity as its
            /// ViewConfig content.
            /// </summary>
            private XmlDocument xmlDoc;
            private string identifier = string.Empty;

            public DocuLinkViewProjectItem(IProjectInternal project, string identifier, XmlDocument xmlDoc) : base(project)
            {
                this.identifier = identifier;
                this.xmlDoc = xmlDoc;

                // One handler serves all three document events, since each of them only sets
                // IsModified.
                XmlNodeChangedEventHandler changedHandler = new XmlNodeChangedEventHandler(xmlDoc_NodeChanged);
                this.xmlDoc.NodeChanged += changedHandler;
                this.xmlDoc.NodeInserted += changedHandler;
                this.xmlDoc.NodeRemoved += changedHandler;
            }

            public void Write()
            {
                // The project entity is looked up by record type and an id array holding the view
                // name.
                IEntityProjectObjectInternal projectEntity = base.Project.GetProjectEntity("nordaza.Customization:DocuLinkView", new object[] { identifier });

                MemoryStream contentStream = new MemoryStream();
                xmlDoc.Save(contentStream);
                // The stream is rewound after Save so SetContent receives the document from its
                // start, with the full length.
                contentStream.Position = 0;
                projectEntity.SetContent("text/xml", "ViewConfig", contentStream, contentStream.Length);
            }

            public string Identifier
            {
                get { return identifier; }
            }

            private void xmlDoc_NodeChanged(object sender, XmlNodeChangedEventArgs e)
            {
                IsModified = true;
            }
        }

        public override void Connect(AlraVia.Cafe.Model.IModelItem parentModelItem)
        {
            // Only the first call has an effect; the steps run in a fixed order because the
            // collection writes and sub-item connects need SourceObject and ProjectInternal in
            // place.
            if (Connected == false)
            {
                base.Connect(parentModelItem);

                // If the project wasn't loaded yet, only the display identifier was known. Now set
                // the identifier && display name to the uuid.
                {
                    // A project known only by its name gets a GUID identifier, and the display
                    // name is set to that identifier.
                    string identifierLocal = Identifier;
                    if (String.IsNullOrEmpty(identifierLocal))
                    {
                        identifierLocal = Guid.NewGuid().ToString();
                        Identifier = identifierLocal;
                    }
                    DisplayName = Identifier;

                    CustomizationModel customizationModel = Model;

                    EditContext editContext = (customizationModel.EditContext as EditContext);
                    WSEntity entity = editContext.GetEntityFromCache(identifierLocal);

                    // An entity still in the cache is reused: a pending delete mark is cleared and
                    // it is rebound to this item. Otherwise a new source entity is created with
                    // the identifier and added to the Projects cache section.
                    if (entity != null)
                    {
                        if (entity.MarkedForDelete)
                        {
                            entity.Unmark();
                        }
                        //reset modelitem
                        entity.modelItem = this;
                    }
                    else
                    {
                        entity = CreateSourceObjectForCreateUpdate() as WSEntity;
                        entity.identifier = identifierLocal;
                        AddEntityToCache(entity);
                    }

                    SourceObject = entity;

                    // ProjectInternal is created from the display name before
                    // WriteAttributeValuesToSource, because the write switch sends most attributes
                    // to ProjectInternal.
                    IProjectInternal localProjectInternal = Model.CustomizationContextInternal.CreateProject(DisplayIdentifier, Model, this);
                    ProjectInternal = localProjectInternal;

                    WriteAttributeValuesToSource();
                    // IdoModel and InputValidation are connected before the collections that can
                    // refer to them.
                    ConnectDmsSubItem(IdoModel);
                    ConnectDmsSubItem(InputValidation);

                    foreach (IQualifierType qualifierType in QualifierTypes)
                    {
                        CafeLog.WriteMessage(LogType.InfoLevel1, "Connecting qualifier type '" + qualifierType.DisplayIdentifier + "'");
                        ConnectDmsSubItem(qualifierType);
                    }

                    foreach (IPermissionProfile modelItem in ProjectEntityTypePermissionProfiles)
                    {
                        CafeLog.WriteMessage(LogType.InfoLevel1, "Connecting permission profile '" + modelItem.DisplayIdentifier + "'");
                        ConnectDmsSubItem(modelItem);
                    }

                    foreach (IUIProfile uiProfile in UIProfiles)
                    {
                        CafeLog.WriteMessage(LogType.InfoLevel1, "Connecting GUI profile '" + uiProfile.DisplayIdentifier + "'");
                        ConnectDmsSubItem(uiProfile);
                    }

                    foreach (IProjectUserGroup projectUserGroup in ProjectUserGroups)
                    {
                        CafeLog.WriteMessage(LogType.InfoLevel1, "Connecting project user group '" + projectUserGroup.DisplayIdentifier + "'");
                        ConnectDmsSubItem(projectUserGroup);
                    }
                    {
                        // For an existing project entity, all record types already stored in
                        // ProjectInternal are deleted before this model's ProjectEntityTypes are
                        // connected.
                        if (entity.isNew == false)
                        {
                            System.Collections.Generic.ICollection<IProjectPart> existingProjectPartEntityTypes = ProjectInternal.GetProjectEntityTypes();
                            foreach (IProjectPart projectPart in existingProjectPartEntityTypes)
                            {
                                IProjectEntityTypeInternal projectEntityType = (IProjectEntityTypeInternal)projectPart;
                                ProjectInternal.DeleteProjectEntityType(projectEntityType.Identifier);
                            }
                        }

                        foreach (IProjectEntityType modelItem in ProjectEntityTypes)
                        {
                            CafeLog.WriteMessage(LogType.InfoLevel1, "Connecting project record type '" + modelItem.DisplayIdentifier + "'");
                            ConnectDmsSubItem(modelItem);
                        }

                        foreach (IEntityContainerType modelItem in EntityContainerTypes)
                        {
                            CafeLog.WriteMessage(LogType.InfoLevel1, "Connecting query specification type '" + modelItem.DisplayIdentifier + "'");
                            ConnectDmsSubItem(modelItem);
                        }

                        foreach (IAttachedConfigurationFile attachedConfigurationFile in this.AttachedConfigurationFiles)
                        {
                            CafeLog.WriteMessage(LogType.InfoLevel1, "Connecting attached configuration file '" + attachedConfigurationFile.DisplayIdentifier + "'");
                            ConnectDmsSubItem(attachedConfigurationFile);
                        }

                        foreach (IAttachedLocalizationFile attachedLocalizationFile in this.AttachedLocalizationFiles)
                        {
                            CafeLog.WriteMessage(LogType.InfoLevel1, "Connecting attached language file '" + attachedLocalizationFile.DisplayIdentifier + "'");
                            ConnectDmsSubItem(attachedLocalizationFile);
                        }

                        foreach (IAttachedFormFile attachedFormFile in this.AttachedFormFiles)
                        {
                            CafeLog.WriteMessage(LogType.InfoLevel1, "Connecting attached form file '" + attachedFormFile.DisplayIdentifier + "'");
                            ConnectDmsSubItem(attachedFormFile);
                        }

                        foreach (IProjectExternalDataDictionary modelItem in ProjectExternalDataDictionaries)
                        {
                            CafeLog.WriteMessage(LogType.InfoLevel1, "Connecting external data dictionary '" + modelItem.DisplayIdentifier + "'");
                            ConnectDmsSubItem(modelItem);
                        }

                        foreach (IInputValidator modelItem in InputValidators)
                        {
                            CafeLog.WriteMessage(LogType.InfoLevel1, "Connecting input validator '" + modelItem.DisplayIdentifier + "'");
                            ConnectDmsSubItem(modelItem);
                        }

                        // The admin ACL is always passed on, even when null; a null item falls
                        // through to the base method.
                        ConnectDmsSubItem(AdminRightsACL);

                        CafeLog.WriteMessage(LogType.InfoLevel1, "Connecting DocuLink folders");
                        // The DocuLink model is only connected while the folders flag is set,
                        // which the DocuLinkModel setter keeps in step.
                        if (DocuLinkFoldersEnabled)
                        {
                            ConnectDmsSubItem(DocuLinkModel);
                        }
                    }
                }
            }
        }

        public override void Disconnect(AlraVia.Cafe.Model.IModelItem parentModelItem)
        {
            if (Connected)
            {
                // The identifier is captured first because the cache entry is marked for deletion
                // only after base.Disconnect has run.
                string identifierLocal = Identifier;
                // Collections whose state is NotChangeable are skipped; the others have each item
                // disconnected in turn.
                if (InputValidators.State != AlraVia.Cafe.Model.ModelItemState.NotChangeable)
                {
                    foreach (IInputValidator modelItem in InputValidators)
                    {
                        DisconnectDmsSubItem(modelItem);
                    }
                }

                if (ProjectUserGroups.State != AlraVia.Cafe.Model.ModelItemState.NotChangeable)
                {
                    foreach (IProjectUserGroup modelItem in ProjectUserGroups)
                    {
                        DisconnectDmsSubItem(modelItem);
                    }
                }

                if (ProjectExternalDataDictionaries.State != AlraVia.Cafe.Model.ModelItemState.NotChangeable)
                {
                    foreach (IProjectExternalDataDictionary modelItem in ProjectExternalDataDictionaries)
                    {
                        DisconnectDmsSubItem(modelItem);
                    }
                }

                if (ProjectEntityTypes.State != AlraVia.Cafe.Model.ModelItemState.NotChangeable)
                {
                    foreach (IProjectEntityType modelItem in ProjectEntityTypes)
                    {
                        DisconnectDmsSubItem(modelItem);
                    }
                }

                if (EntityContainerTypes.State != AlraVia.Cafe.Model.ModelItemState.NotChangeable)
                {
                    foreach (IEntityContainerType modelItem in EntityContainerTypes)
                    {
                        DisconnectDmsSubItem(modelItem);
                    }
                }

                if (ProjectEntityTypePermissionProfiles.State != AlraVia.Cafe.Model.ModelItemState.NotChangeable)
                {
                    foreach (IPermissionProfile modelItem in ProjectEntityTypePermissionProfiles)
                    {
                        DisconnectDmsSubItem(modelItem);
                    }
                }

                if (QualifierTypes.State != AlraVia.Cafe.Model.ModelItemState.NotChangeable)
                {
                    foreach (IQualifierType modelItem in QualifierTypes)
                    {
                        DisconnectDmsSubItem(modelItem);
                    }
                }

                if (UIProfiles.State != AlraVia.Cafe.Model.ModelItemState.NotChangeable)
                {
                    foreach (IUIProfile modelItem in UIProfiles)
                    {
                        DisconnectDmsSubItem(modelItem);
                    }
                }

                if (this.AttachedConfigurationFiles.State != AlraVia.Cafe.Model.ModelItemState.NotChangeable)
                {
                    foreach (IAttachedConfigurationFile modelItem in this.AttachedConfigurationFiles)
                    {
                        DisconnectDmsSubItem(modelItem);
                    }
                }

                if (this.AttachedLocalizationFiles.State != AlraVia.Cafe.Model.ModelItemState.NotChangeable)
                {
                    foreach (IAttachedLocalizationFile modelItem in this.AttachedLocalizationFiles)
                    {
                        DisconnectDmsSubItem(modelItem);
                    }
                }

                if (this.AttachedFormFiles.State != AlraVia.Cafe.Model.ModelItemState.NotChangeable)
                {
                    foreach (IAttachedFormFile modelItem in this.AttachedFormFiles)
                    {
                        DisconnectDmsSubItem(modelItem);
                    }
                }

                {
                    // Single-item attributes are only disconnected when they were loaded or
                    // modified.
                    AlraVia.Cafe.Model.IModelItemAttribute attribute = Attributes["IdoModel"];
                    if (attribute.Loaded || attribute.Modified)
                    {
                        DisconnectDmsSubItem(IdoModel);
                    }

                    attribute = Attributes["InputValidation"];
                    if (attribute.Loaded || attribute.Modified)
                    {
                        DisconnectDmsSubItem(InputValidation);
                    }

                    if (DocuLinkFoldersEnabled)
                    {
                        attribute = Attributes["DocuLinkModel"];
                        if (attribute.Loaded || attribute.Modified)
                        {
                            DisconnectDmsSubItem(DocuLinkModel);
                        }
                    }

                    // The admin ACL is always disconnected, and ProjectInternal is disposed before
                    // base.Disconnect, so no project-internal call may follow on this instance.
                    DisconnectDmsSubItem(AdminRightsACL);

                    ProjectInternal.dispose();

                    base.Disconnect(parentModelItem);

                    //the project will still be in the cache. remove it to prevent double entries in the listbox in the customization model editor
                    MarkEntityInCacheForDelete(identifierLocal);
                }
            }
        }

        public override void ConnectDmsSubItem(AlraVia.Cafe.Model.IModelItem modelItem)
        {
            // Items of the listed model types connect themselves with this project as parent;
            // container types also register for change events of their referenced items. A
            // DocuLink model uses its own Connect, and anything else, including null, goes to the
            // base method.
            AlraVia.Cafe.Model.AbstractModelItem newModelItem = modelItem as AlraVia.Cafe.Model.AbstractModelItem;

            if ((newModelItem is IdoModel) ||
                (newModelItem is InputValidation) ||
                (newModelItem is ProjectUserGroup) ||
                (newModelItem is PermissionProfile) ||
                (newModelItem is QualifierType) ||
                (newModelItem is EntityContainerType) ||
                (newModelItem is ProjectEntityType) ||
                (newModelItem is UIProfile) ||
                (newModelItem is ProjectExternalDataDictionary) ||
                (newModelItem is AttachedConfigurationFile) ||
                (newModelItem is IInputValidator) ||
                (newModelItem is AdminACL) ||
                (newModelItem is AttachedFile))
            {
                newModelItem.Connect(this);
                if (newModelItem is EntityContainerType)
                {
                    //needed
                    newModelItem.RegisterReferencedModelItemChangedEvent();
                }
            }
            else if (modelItem is IDocuLinkModel)
            {
                (modelItem as DocuLinkModel).Connect(this);
            }
            else
            {
                base.ConnectDmsSubItem(modelItem);
            }
        }

        public override void DisconnectDmsSubItem(AlraVia.Cafe.Model.IModelItem modelItem)
        {
            // Mirrors ConnectDmsSubItem, but items of unlisted types, and null, are not forwarded
            // to the base method.
            AlraVia.Cafe.Model.AbstractModelItem newModelItem = modelItem as AlraVia.Cafe.Model.AbstractModelItem;

            if ((newModelItem is IdoModel) ||
                (newModelItem is InputValidation) ||
                (newModelItem is ProjectUserGroup) ||
                (newModelItem is PermissionProfile) ||
                (newModelItem is QualifierType) ||
                (newModelItem is EntityContainerType) ||
                (newModelItem is ProjectEntityType) ||
                (newModelItem is UIProfile) ||
                (newModelItem is ProjectExternalDataDictionary) ||
                (newModelItem is AttachedConfigurationFile) ||
                (newModelItem is IInputValidator) ||
                (newModelItem is AdminACL) ||
                (newModelItem is AttachedFile))
            {
                newModelItem.Disconnect(this);
                if (newModelItem is EntityContainerType)
                {
                    newModelItem.UnregisterReferencedModelItemChangedEvent();
                }
            }
            else if (modelItem is IDocuLinkModel)
            {
                (modelItem as DocuLinkModel).Disconnect(this);
            }
        }

        /// <summary>
        /// Projects are kept in the Projects section of the edit context cache, which the marking
        /// below uses as well.
        /// </summary>
        protected override void AddEntityToCache(WSEntity wsEntity)
        {
            (Model.EditContext as EditContext).AddEntityToCache(wsEntity, "Projects");
        }

        protected override void MarkEntityInCacheForDelete(string identifier)
        {
            (Model.EditContext as EditContext).MarkEntityInCacheForDelete(identifier, "Projects");
        }


        protected override object OnReadAttributeValueFromSource(AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute,
            AlraVia.Cafe.Model.IModelItemCollection modelItemCollection, AlraVia.Cafe.Model.ReadAttributeValueMode readAttributeValueMode)
        {
            // Dispatches on the source name. Collection cases fill the passed collection and set
            // notifyListeners, so OnChanged is raised once at the end instead of once per item.
            object value = null;

            bool notifyListeners = false;

            switch (modelItemAttribute.SourceName)
            {
                case "ApplicationURL":
                    {
                        // These plain settings dereference ProjectInternal without a null check,
                        // so the project must be connected when they are read.
                        value = ProjectInternal.ApplicationURL;
                        break;
                    }
                case "AdminURL":
                    {
                        value = ProjectInternal.AdminURL;
                        break;
                    }
                case "ApplicationRuntimeAccount":
                    {
                        value = ProjectInternal.ApplicationRuntimeAccount;
                        break;
                    }
                case "ApplicationArchiveId":
                    {
                        value = ProjectInternal.ApplicationArchiveId;
                        break;
                    }
                case "ApplicationRootFolderPath":
                    {
                        string applicationRootFolderId = ProjectInternal.ApplicationRootFolderId;
                        string applicationRootFolderHintPath = ProjectInternal.ApplicationRootFolderHintPath;

                        // A missing folder id reads as "". Otherwise the hint path is tried first
                        // and accepted only if the folder found there has the stored id; for
                        // example a hint "/A/B" that now leads to a folder with another id falls
                        // back to the lookup by id, and its path is returned. Failing both, the
                        // marker string is returned.
                        if (applicationRootFolderId == null || applicationRootFolderId == String.Empty)
                        {
                            value = String.Empty;
                        }
                        else
                        {
                            AlraVia.Customization.Model.DataDict.IFolder appRootFolder = null;
                            if (applicationRootFolderHintPath != null && applicationRootFolderHintPath != String.Empty)
                                appRootFolder = DataDict.RootFolder.GetFolderByPath(applicationRootFolderHintPath);

                            if (appRootFolder == null || ((AlraVia.Cafe.Model.IModelItem)appRootFolder).Identifier != applicationRootFolderId)
                                appRootFolder = DataDict.GetFolderFromEntityId(applicationRootFolderId);

                            if (appRootFolder != null)
                            {
                                value = appRootFolder.Path;
                            }
                            else
                            {
                                value = invalidRootFolderString;
                            }
                        }
                        break;
                    }
                // The dms display name source names return the localized value objects from
                // ProjectInternal as they are, and null when there is no ProjectInternal.
                case "nordaza.dms:ShortDisplayName":
                    {
                        if (ProjectInternal != null)
                        {
                            value = ProjectInternal.ShortDisplayName;
                        }
                        break;
                    }
                case "nordaza.dms:LongDisplayName":
                    {
                        if (ProjectInternal != null)
                        {
                            value = ProjectInternal.LongDisplayName;
                        }
                        break;
                    }
                case "nordaza.dms:Description":
                    {
                        if (ProjectInternal != null)
                        {
                            value = ProjectInternal.Description;
                        }
                        break;
                    }
                case "ShortDisplayName":
                    {
                        // The plain string form uses the current language: the ProjectInternal
                        // value comes first, then the Ex attribute, and without ProjectInternal
                        // the base class reads it. LongDisplayName and Description follow the same
                        // order.
                        if (ProjectInternal == null)
                        {
                            value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                        }
                        else
                        {
                            if (ProjectInternal.ShortDisplayName != null)
                            {
                                value = ProjectInternal.ShortDisplayName.GetString(AlraVia.Cafe.Model.LocalizedString.GetCurrentLanguageName());
                            }
                            else if (ShortDisplayNameEx != null)
                            {
                                value = ShortDisplayNameEx.GetString(AlraVia.Cafe.Model.LocalizedString.GetCurrentLanguageName());
                            }
                        }
                        break;
                    }
                case "LongDisplayName":
                    {
                        if (ProjectInternal == null)
                        {
                            value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                        }
                        else
                        {
                            if (ProjectInternal.LongDisplayName != null)
                            {
                                value = ProjectInternal.LongDisplayName.GetString(AlraVia.Cafe.Model.LocalizedString.GetCurrentLanguageName());
                            }
                            else if (LongDisplayNameEx != null)
                            {
                                value = LongDisplayNameEx.GetString(AlraVia.Cafe.Model.LocalizedString.GetCurrentLanguageName());
                            }
                        }
                        break;
                    }
                case "Description":
                    {
                        if (ProjectInternal == null)
                        {
                            value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                        }
                        else
                        {
                            if (ProjectInternal.Description != null)
                            {
                                value = ProjectInternal.Description.GetString(AlraVia.Cafe.Model.LocalizedString.GetCurrentLanguageName());
                            }
                            else if (DescriptionEx != null)
                            {
                                value = DescriptionEx.GetString(AlraVia.Cafe.Model.LocalizedString.GetCurrentLanguageName());
                            }
                        }
                        break;
                    }
                case "IdoModel":
                    {
                        // The IDO model is wrapped when ProjectInternal has one; otherwise the
                        // attribute stays null.
                        IIdoModelInternal idoModelInternal = ProjectInternal.GetIdoModel();
                        if (idoModelInternal != null)
                        {
                            value = new IdoModel(idoModelInternal);
                        }

                        break;
                    }
                case "InputValidation":
                    {
                        IInputValidationInternal validationInternal = ProjectInternal.GetInputValidation();
                        if (validationInternal != null)
                        {
                            value = new InputValidation(validationInternal);
                        }

                        break;
                    }
                case "AdminRightsACL":
                    {
                        // A new AdminACL wrapper is built on each read from the source.
                        value = new AdminACL((ProjectInternal.AdminACL));
                        break;
                    }
                case "ProjectEntityTypes":
                    {
                        // Caches external dictionaries by display name for this read only, so
                        // several record types from the same external dictionary search
                        // ProjectExternalDataDictionaries once. A name that is not found is not
                        // cached, and the search repeats for the next type.
                        Hashtable dictExternalDataDictionaries = new Hashtable();

                        ICollection<IProjectPart> localProjectEntityTypes = ProjectInternal.GetProjectEntityTypes();

                        foreach(IProjectPart projectPart in localProjectEntityTypes)
                        {
                            IProjectEntityTypeInternal projectEntityTypeInternal = (IProjectEntityTypeInternal)projectPart;

                            ProjectEntityType projectEntityType = new ProjectEntityType(projectEntityTypeInternal);

                            IExternalDatabaseDataDictionary externalDataDictionary = null;
                            string strExternalDDname = ExternalDataDictionariesUtil.ExtractExternalDataDictionaryDisplayName(projectEntityTypeInternal.Identifier, false);
                            // An empty extracted name means the record type does not come from an
                            // external dictionary; ReferencedEntityType is then not set here.
                            if (strExternalDDname != "")
                            {
                                externalDataDictionary = dictExternalDataDictionaries[strExternalDDname] as IExternalDatabaseDataDictionary;

                                if (externalDataDictionary == null)
                                {
                                    AlraVia.Cafe.Model.IModelItemCollection externalDataDictionaryCollection = ProjectExternalDataDictionaries;

                                    foreach (ProjectExternalDataDictionary projectExternalDataDictionary in externalDataDictionaryCollection)
                                    {
                                        if (projectExternalDataDictionary.ReferencedExternalDataDictionary != null &&
                                            (projectExternalDataDictionary.ReferencedExternalDataDictionary as IExternalDatabaseDataDictionary).DisplayName == strExternalDDname)
                                        {
                                            externalDataDictionary = projectExternalDataDictionary.ReferencedExternalDataDictionary as IExternalDatabaseDataDictionary;

                                            dictExternalDataDictionaries.Add(strExternalDDname, externalDataDictionary);
                                            break;
                                        }
                                    }
                                }
                            }

                            if (externalDataDictionary != null)
                            {
                                // The external entity type is looked up by the record type's
                                // identifier; a missing one leaves ReferencedEntityType null.
                                ExternalEntityType referencedEntityType = externalDataDictionary.EntityTypes.GetItemByIdentifier(projectEntityTypeInternal.Identifier) as ExternalEntityType;
                                projectEntityType.ReferencedEntityType = referencedEntityType;
                            }

                            modelItemCollection.Add(projectEntityType);

                            notifyListeners = true;
                        }
                        value = modelItemCollection;
                        break;
                    }
                case "EntityContainerTypes":
                    {
                        foreach (IEntityContainerTypeInternal queryItemInternal in ProjectInternal.getEntityContainerTypes())
                        {
                            EntityContainerType queryItem = new EntityContainerType(queryItemInternal);

                            modelItemCollection.Add(queryItem);

                            notifyListeners = true;
                            //transfer state to the component id it is changeable to write new return value info in some cases
                            if (State == AlraVia.Cafe.Model.ModelItemState.IsChangeable)
                            {
                                queryItem.State = AlraVia.Cafe.Model.ModelItemState.IsChangeable;
                            }
                        }
                        value = modelItemCollection;
                        break;
                    }
                case "QualifierTypes":
                    {
                        foreach (IQualifierTypeInternal qualifierTypeInternal in ProjectInternal.getQualifierTypes())
                        {
                            QualifierType qualifierType = null;
                            // Internal qualifier types that are error items become
                            // PseudoQualifierType objects so they still appear in the list.
                            if (qualifierTypeInternal is AlraVia.Cafe.Model.IErrorItem)
                            {
                                qualifierType = new PseudoQualifierType(qualifierTypeInternal);
                            }
                            else
                            {
                                qualifierType = new QualifierType(qualifierTypeInternal);
                                // Evaluates the QualifierItem getter at load time; the local
                                // variable itself is not used.
                                object qualifierItem = qualifierType.QualifierItem;
                            }
                            modelItemCollection.Add(qualifierType);

                            notifyListeners = true;

                            //transfer state to the component id it is changeable to write new return value info in some cases
                            if (State == AlraVia.Cafe.Model.ModelItemState.IsChangeable)
                            {
                                qualifierType.State = AlraVia.Cafe.Model.ModelItemState.IsChangeable;
                            }
                        }
                        value = modelItemCollection;
                        break;
                    }
                case "InputValidators":
                    {
                        // Without an input validation the collection stays empty.
                        // GetInputValidation is called again for each validator id.
                        if (ProjectInternal.GetInputValidation() != null)
                        {
                            foreach (string strValidatorID in ProjectInternal.GetInputValidation().GetInputValidatorIds())
                            {
                                IInputValidatorInternal validatorInternal = ProjectInternal.GetInputValidation().GetInputValidator(strValidatorID);
                                InputValidator validator = new InputValidator(validatorInternal);
                                modelItemCollection.Add(validator);


                                notifyListeners = true;
                            }
                        }

                        value = modelItemCollection;

                        break;
                    }
                case "UIProfiles":
                    {
                        foreach (IProjectPart projectPart in ProjectInternal.GetUIProfiles())
                        {
                            IUIProfileInternal uiProfileInternal = (IUIProfileInternal)projectPart;

                            // Each profile is built with a back reference to this project, as
                            // UpdateFrom later restores for copied profiles.
                            UIProfile modelItem = new UIProfile(uiProfileInternal, this);

                            modelItemCollection.Add(modelItem);

                            notifyListeners = true;
                        }

                        value = modelItemCollection;
                        break;
                    }
                case "ProjectEntityTypePermissionProfiles":
                    {
                        foreach (IProjectPart projectPart in ProjectInternal.GetRecordAccessRightProfiles())
                        {
                            IProjectEntityTypePermissionProfile projectEntityTypePermissionProfile = (IProjectEntityTypePermissionProfile)projectPart;

                            PermissionProfile modelItem = new PermissionProfile(projectEntityTypePermissionProfile);

                            modelItemCollection.Add(modelItem);

                            notifyListeners = true;
                        }

                        value = modelItemCollection;
                        break;
                    }
                case "ProjectUserGroups":
                    {
                        ICollection<IProjectPart> localProjectUserGroups = ProjectInternal.GetProjectUserGroups();
                        foreach (IProjectPart projectPart in localProjectUserGroups)
                        {
                            IProjectUserGroupInternal projectUserGroupInternal = (IProjectUserGroupInternal)projectPart;
                            ProjectUserGroup modelItem = new ProjectUserGroup(projectUserGroupInternal);

                            modelItemCollection.Add(modelItem);

                            //eager load the ui profile
                            object uiProfile = modelItem.UIProfile;
                        }

                        // Unlike most other collection cases, listeners are notified even when no
                        // user group was loaded.
                        notifyListeners = true;
                        value = modelItemCollection;
                        break;
                    }
                // Attached files ...
                case "AttachedLocalizationFiles":
                    {
                        // Loads every localization entity as an attached file; the same pattern
                        // follows for form files.
                        ICollection<IProjectPart> projectEntitiesLocal = ProjectInternal.GetProjectEntities(AlraVia.Customization.Lib.Constants.Project.EntityTypes.LocalizationInfo.Id);
                        foreach (IProjectPart projectPart in projectEntitiesLocal)
                        {
                            IProjectEntityInternal projectEntityInternal = (IProjectEntityInternal)projectPart;

                            modelItemCollection.Add(new AttachedLocalizationFile(projectEntityInternal));
                        }
                        notifyListeners = true;
                        value = modelItemCollection;
                        break;
                    }
                case "AttachedFormFiles":
                    {
                        ICollection<IProjectPart> projectEntitiesLocal = ProjectInternal.GetProjectEntities("nordaza.Customization:Form");
                        foreach (IProjectPart projectPart in projectEntitiesLocal)
                        {
                            IProjectEntityInternal projectEntityInternal = (IProjectEntityInternal)projectPart;

                            modelItemCollection.Add(new AttachedFormFile(projectEntityInternal));
                        }
                        notifyListeners = true;
                        value = modelItemCollection;
                        break;
                    }
                case "AttachedConfigurationFiles":
                    {
                        IProjectEntityInternal projectEntityInternal = null;

                        // At most three configuration files exist, added in the fixed order
                        // GUIConfig, ADCProperties, DocRouting; a missing one is skipped.
                        projectEntityInternal = ProjectInternal.GetProjectEntity(AlraVia.Customization.Lib.Constants.Project.EntityTypes.GUIConfig.Id, null) as IProjectEntityInternal;

                        if (projectEntityInternal != null)
                        {
                            modelItemCollection.Add(new AttachedConfigurationFile(projectEntityInternal));
                        }

                        projectEntityInternal = ProjectInternal.GetProjectEntity(AlraVia.Customization.Lib.Constants.Project.EntityTypes.ADCProperties.Id, null) as IProjectEntityInternal;

                        if (projectEntityInternal != null)
                        {
                            modelItemCollection.Add(new AttachedConfigurationFile(projectEntityInternal));
                        }

                        projectEntityInternal = ProjectInternal.GetProjectEntity(AlraVia.Customization.Lib.Constants.Project.EntityTypes.DocRouting.Id, null) as IProjectEntityInternal;

                        if (projectEntityInternal != null)
                        {
                            modelItemCollection.Add(new AttachedConfigurationFile(projectEntityInternal));
                        }

                        notifyListeners = true;
                        value = modelItemCollection;
                        break;
                    }
                case "ProjectExternalDataDictionaries":
                    {
                        foreach (IProjectPart projectPart in ProjectInternal.GetExternalDataDictionaries())
                        {
                            IProjectExternalDataDictionaryInternal projectExternalDataDictionaryInternal = (IProjectExternalDataDictionaryInternal)projectPart;

                            {
                                ProjectExternalDataDictionary projectExternalDataDictionary = new ProjectExternalDataDictionary(projectExternalDataDictionaryInternal);

                                modelItemCollection.Add(projectExternalDataDictionary);

                                notifyListeners = true;
                            }
                        }

                        value = modelItemCollection;
                        break;
                    }
                case "Loaded":
                    {
                        bool loaded = false;
                        if (ProjectInternal != null)
                        {
                            // Reads false until a ProjectInternal exists.
                            loaded = ProjectInternal.IsLoaded;
                        }
                        value = loaded;
                        break;
                    }
                case "nordaza.Customization:ProjectType":
                    {
                        // The stored string is read by the base class and then converted to the
                        // ProjectType enum.
                        value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                        value = AlraVia.Customization.Model.WS.WSConvert.ToModelProjectType(value as string);
                        break;
                    }
                case "DocuLinkModel":
                    {
                        //check if there is any content for docu links available. if so, create a DocuLinkModel object
                        ICollection<IProjectPart> docuLinkViewParts = ProjectInternal.GetProjectEntities("nordaza.Customization:DocuLinkView");
                        // A model is created when the folders flag is set or when any DocuLink
                        // view entity exists, even with the flag off.
                        if (DocuLinkFoldersEnabled || docuLinkViewParts.Count > 0)
                        {
                            DocuLinkModel docuLinkModel = new DocuLinkModel(this);
                            docuLinkModel.ParentItem = this;
                            value = docuLinkModel;
                        }
                        else
                        {
                            value = null;
                        }
                        break;
                    }
                // The three EO model attributes read as null from the source.
                case "EOModelXml":
                    {
                        break;
                    }
                case "EOModelZip":
                    {
                        break;
                    }
                case "EOModelName":
                    {
                        break;
                    }
                default:
                    {
                        // All other source names are read by the base class.
                        value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                        break;
                    }
            }


            if (notifyListeners)
            {
                ((AlraVia.Cafe.Model.IModelItem)modelItemCollection).OnChanged();
            }

            return value;
        }

        protected override void OnWriteAttributeValueToSource(AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute, object value)
        {
            // Mirrors the read switch; Loaded and AdminRightsACL writes are dropped, and other
            // unmatched names go to the base class.
            switch (modelItemAttribute.SourceName)
            {
                // Read only ...

                case "Loaded":
                    {
                        break;
                    }

                // Project generation ...
                case "ApplicationURL":
                    {
                        ProjectInternal.ApplicationURL = value as string;
                        break;
                    }
                case "AdminURL":
                    {
                        ProjectInternal.AdminURL = value as string;
                        break;
                    }
                case "ApplicationRuntimeAccount":
                    {
                        ProjectInternal.ApplicationRuntimeAccount = value as string;
                        break;
                    }
                case "ApplicationArchiveId":
                    {
                        ProjectInternal.ApplicationArchiveId = value as string;
                        break;
                    }
                case "ApplicationRootFolderPath":
                    {
                        // Null or blank paths clear both the folder id and the hint path.
                        // Otherwise the trimmed path must resolve to a folder; for example "/A/B"
                        // stores that folder's identifier and path. A path that does not resolve
                        // leaves the stored values unchanged.
                        string appRootFolderPath = value as string;
                        if (appRootFolderPath == null)
                        {
                            appRootFolderPath = String.Empty;
                        }
                        else
                        {
                            appRootFolderPath = appRootFolderPath.Trim();
                        }
                        if (appRootFolderPath == String.Empty)
                        {
                            ProjectInternal.ApplicationRootFolderId = null;
                            ProjectInternal.ApplicationRootFolderHintPath = null;
                        }
                        else
                        {
                            AlraVia.Customization.Model.DataDict.WS.Folder folder = DataDict.RootFolder.GetFolderByPath(appRootFolderPath) as AlraVia.Customization.Model.DataDict.WS.Folder;
                            if (folder != null)
                            {
                                ProjectInternal.ApplicationRootFolderId = folder.Identifier;
                                ProjectInternal.ApplicationRootFolderHintPath = folder.Path;
                            }
                        }
                        break;
                    }

                // EO model ...
                case "EOModelXml":
                    {
                        // EO model values go straight to ProjectInternal with `as` casts, so a
                        // value of another type is passed on as null.
                        ProjectInternal.SetEOModelXml(value as XmlNode);
                        break;
                    }
                case "EOModelZip":
                    {
                        ProjectInternal.SetEOModelZip(value as Stream);
                        break;
                    }
                case "EOModelName":
                    {
                        ProjectInternal.SetEOModelName(value as string);
                        break;
                    }
                case "nordaza.Customization:ProjectType":
                    {
                        // Converted back to the string form before the base class stores it.
                        value = AlraVia.Customization.Model.WS.WSConvert.ToWSProjectType((ProjectType)value);
                        base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                        break;
                    }
                case "AdminRightsACL":
                    {
                        //that seems to be a derived attribute. ignore.
                        break;
                    }

                case "nordaza.dms:ShortDisplayName":
                    {
                        // The dms display name source names are written by copying the current Ex
                        // values onto ProjectInternal through ITypeInternal, not the passed value.
                        if(ProjectInternal != null)
                        {
                            ((AlraVia.Customization.Model.DataDict.ITypeInternal)ProjectInternal).ShortDisplayNameEx = ShortDisplayNameEx;
                        }
                        break;
                    }
                case "nordaza.dms:LongDisplayName":
                    {
                        if (ProjectInternal != null)
                        {
                            ((AlraVia.Customization.Model.DataDict.ITypeInternal)ProjectInternal).LongDisplayNameEx = LongDisplayNameEx;
                        }
                        break;
                    }
                case "nordaza.dms:Description":
                    {
                        if (ProjectInternal != null)
                        {
                            ((AlraVia.Customization.Model.DataDict.ITypeInternal)ProjectInternal).DescriptionEx = DescriptionEx;
                        }
                        break;
                    }
                case "nordaza.dms:ArchiveId":
                    {
                        //base method needs to be called so the value is written properly
                        base.OnWriteAttributeValueToSource(modelItemAttribute, value);

                        //also update the project entities
                        foreach (AlraVia.Customization.Model.DataDict.IEntity entity in this.Model.EditContext.GetProjectEntities(this.Identifier, true, false))
                        {
                            // Both kinds of project entities receive the new archive id; entities
                            // of other kinds are left unchanged.
                            if(entity is GenericEntity)
                            {
                                GenericEntity gEntity = entity as GenericEntity;
                                gEntity.ArchiveId = value as string;
                                continue;
                            }
                            if (entity is EntityProjectPart)
                            {
                                EntityProjectPart eEntity = entity as EntityProjectPart;
                                eEntity.ArchiveId = value as string;
                                continue;
                            }
                        }
                        break;
                    }

                default:
                    {
                        base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                        break;
                    }
            }
        }

        public override void OnAttributeValueModified(AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute, object valueOld, object valueNew)
        {
            // A rename of a connected project reports the old name to the customization context.
            // The first assignment, with a null old value, and renames while disconnected report
            // nothing.
            if (modelItemAttribute.Name == "DisplayIdentifier")
            {
                //use displayidentifier, because project identifiers should be unique over all project (ignoring versions)
                if (Connected && valueOld != null)
                {
                    Model.CustomizationContextInternal.ProjectNameChanged(valueOld as string);
                }
            }
            base.OnAttributeValueModified(modelItemAttribute, valueOld, valueNew);
        }


        public override void SetAttributeValueBySourceName(string sourceName, object value)
        {
            // A string project type is converted before it is stored; when no attribute has that
            // source name, the value is dropped.
            if (sourceName == "nordaza.Customization:ProjectType" && value is string)
            {
                AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute = GetAttributeBySourceName(sourceName);
                if (modelItemAttribute != null)
                {
                    modelItemAttribute.Value = AlraVia.Customization.Model.WS.WSConvert.ToModelProjectType(value as string);
                }
            }
            else
            {
                base.SetAttributeValueBySourceName(sourceName, value);
            }
        }

        public override AlraVia.Cafe.Model.IModelItem Clone(AlraVia.Cafe.Model.CopyMode copyMode, List<string> shallowCloneAttributeNames)
        {
            AlraVia.Cafe.Model.IModelItem newItem = null;

            try
            {
                // Loads the project before cloning, reporting progress at each stage. Any failure
                // is wrapped in a ProjectLoadException stored as LastValidateError and thrown
                // again, which OnValidate and ClearValidated then keep reporting.
                OnProgressFeedback(this, DorraTecWS.GetString("Project.ProgressFeedback.LoadProject"), 0);
                //eager load the full project
                Load();
                OnProgressFeedback(this, DorraTecWS.GetString("Project.ProgressFeedback.CloneProject"), 0);
                newItem = base.Clone(copyMode, shallowCloneAttributeNames);

                OnProgressFeedback(this, DorraTecWS.GetString("Project.ProgressFeedback.Done"), 0);
            }
            catch (System.Exception exception)
            {
                LastValidateError = new AlraVia.Cafe.Model.ValidateError(new ProjectLoadException(exception));
                throw LastValidateError.Exception;
            }

            return newItem;
        }

        public override AlraVia.Cafe.Model.IModelItem Clone(AlraVia.Cafe.Model.CopyMode copyMode)
        {
            // Clones with no attributes restricted to a shallow copy.
            return this.Clone(copyMode, null);
        }

        protected override AlraVia.Cafe.Model.ValidateError OnValidate(AlraVia.Cafe.Model.ValidateMode validateModeDone, AlraVia.Cafe.Model.ValidateMode validateModeToDo)
        {
            AlraVia.Cafe.Model.ValidateError resultValidateError = null;

            // A stored project load error takes priority over all checks. Otherwise an ECMApp
            // project without a default UI profile is invalid, and the error is also written to
            // the log with the project name.
            if ((validateModeToDo & AlraVia.Cafe.Model.ValidateMode.Attributes) != 0)
            {
                //try to read full project first. so it's possible to give more detailed information for the validation error
                if (LastValidateError != null && LastValidateError.Exception is ProjectLoadException)
                {
                    resultValidateError = LastValidateError;
                }
                else
                    if (ProjectType == ProjectType.ECMApp && DefaultUIProfile == null)
                    {
                        resultValidateError = new AlraVia.Cafe.Model.ValidateError(AlraVia.Cafe.Model.ValidateErrorType.Invalid, "", DorraTecWS.FormatString("Project.Validate.DefaultUIProfileMissing"));

                        CafeLog.WriteMessage(LogType.Error, DorraTecWS.FormatString("Project.Validate.ErrorText", DisplayIdentifier, resultValidateError.Description), false);
                    }
            }

            // The base validation only runs when no error was found and the project is not
            // convertible.
            if (resultValidateError == null && IsConvertible == false)
            {
                //this call prevents exceptions if a try-catch block is wrapped around the old validation calls
                resultValidateError = base.OnValidate(validateModeDone, validateModeToDo);
            }

            return resultValidateError;
        }

        public override void ClearValidated(bool recursive)
        {
            // Keeps a load failure from Clone in place, so later validations report it instead of
            // validating again.
            if (LastValidateError != null && LastValidateError.Exception is ProjectLoadException)
            {
                //do not validate again.
                return;
            }

            base.ClearValidated(recursive);
        }

        public override bool UpdateFrom(AlraVia.Cafe.Model.IModelItem item, CopyMode copyMode)
        {
            // After the base copy, references between sub-items are pointed at this project's own
            // instances by identifier. RuntimeId comparisons avoid reassigning when the reference
            // already points at the right instance.
            bool result = base.UpdateFrom(item, copyMode);

            if (ModelHelper.IsClonableAttribute("UIProfiles", this, item))
            {
                //do not connect / disconnect lists here, because the parent collection handles it
                foreach (UIProfile uIProfile in UIProfiles)
                {
                    // Copied profiles get their back reference set to this project.
                    uIProfile.Project = this;
                }
            }

            if (ModelHelper.IsClonableAttribute("ProjectUserGroups", this, item))
            {
                //reset the uiprofiles in this project user group
                foreach (ProjectUserGroup projectUserGroup in ProjectUserGroups)
                {
                    // A group's UI profile is replaced by this project's profile with the same
                    // identifier; a group without a profile, or with an identifier not found here,
                    // keeps its reference.
                    if (projectUserGroup.UIProfile != null)
                    {
                        string projectUserGroupIdentifier = projectUserGroup.UIProfile.Identifier;
                        UIProfile uiProfile = UIProfiles.GetItemByIdentifier(projectUserGroupIdentifier) as UIProfile;
                        if (uiProfile != null && projectUserGroup.UIProfile.RuntimeId != uiProfile.RuntimeId)
                        {
                            projectUserGroup.UIProfile = uiProfile;
                        }
                    }
                }
            }

            if (ModelHelper.IsClonableAttribute("ProjectEntityTypes", this, item))
            {
                foreach (ProjectEntityType projectEntityType in ProjectEntityTypes)
                {
                    // Each group to permission profile mapping of every record type is rebound to
                    // this project's group and profile with matching identifiers.
                    foreach (PermissionProfileProjectUserGroupMapping permissionProfileProjectUserGroupMapping in projectEntityType.PermissionProfileProjectUserGroupMappings)
                    {
                        string projectUserGroupIdentifier = permissionProfileProjectUserGroupMapping.ProjectUserGroup.Identifier;
                        string permissionProfileIdentifier = permissionProfileProjectUserGroupMapping.PermissionProfile.Identifier;

                        ProjectUserGroup projectUserGroup = ProjectUserGroups.GetItemByIdentifier(projectUserGroupIdentifier) as ProjectUserGroup;
                        if (projectUserGroup != null && permissionProfileProjectUserGroupMapping.ProjectUserGroup.RuntimeId != projectUserGroup.RuntimeId)
                        {
                            permissionProfileProjectUserGroupMapping.ProjectUserGroup = projectUserGroup;
                        }

                        PermissionProfile permissionProfile = ProjectEntityTypePermissionProfiles.GetItemByIdentifier(permissionProfileIdentifier) as PermissionProfile;
                        if (permissionProfile != null && permissionProfileProjectUserGroupMapping.PermissionProfile.RuntimeId != permissionProfile.RuntimeId)
                        {
                            permissionProfileProjectUserGroupMapping.PermissionProfile = permissionProfile;
                        }
                    }
                }
            }

            // For shallow and when-deep copies, this project shares the source project's
            // ProjectInternal.
            if (copyMode == CopyMode.CopyShallow || copyMode == CopyMode.CopyWhenDeep)
            {
                ProjectInternal = (item as Project).ProjectInternal;
            }

            return result;
        }

        public override void CleanUp()
        {
            base.CleanUp();

            // Drops ProjectInternal after the base clean-up; later attribute reads and writes that
            // need it will not work.
            ProjectInternal = null;
        }

        public override AlraVia.Cafe.Model.SourceType SourceType
        {
            get { return AlraVia.Cafe.Model.SourceType.DmsData; }
        }

        protected override object OnProcessBeforeSave(bool isControllerModified)
        {
            EditContext editContext = (Model.EditContext as EditContext);

            string identifierLocal = Identifier;

            // Both branches return SourceObject; only the preparation by the base class is skipped
            // when the cached entity is marked for deletion.
            WSEntity entityInCache = editContext.GetEntityFromCache(identifierLocal);

            if (entityInCache != null && entityInCache.MarkedForDelete)
            {
                //do not call base method
                //the entity already has been changed manually in this edit context to mark as deleted
                //the save operation will fail if we work on a stale copy
            }
            else
            {
                base.OnProcessBeforeSave(isControllerModified);
            }
            return SourceObject;
        }

        protected override void OnProcessAfterSave(bool saveSucceeded)
        {
            // On success, the project switches to the entity held in the cache when it differs
            // from its source object, re-reads the ACL, rebuilds the view-name map and resets its
            // state. The base method runs whether or not the save succeeded.
            if (saveSucceeded)
            {
                EditContext editContext = (Model.EditContext as EditContext);

                WSEntity entityFromCache = null;
                editContext.generalEntitiesCache.TryGetValue(Identifier, out entityFromCache);

                WSEntity mySrc = SourceObject as WSEntity;

                if (mySrc != null && entityFromCache != null)
                {
                    if (mySrc != entityFromCache)
                    {
                        //the source Object has changed. (eg. new Object at save).
                        //because the SourceObject is not updated (after save) when the project is newly created
                        SetSourceObjectRecursive(entityFromCache);
                        //read saved acls
                        ((AlraVia.Cafe.Model.IModelItem)ACL).Reload(true);
                        OnChanged();
                    }
                }

                //clean up list. it will be refilled by LoadComponents call DocuLinkModel.LoadConfigurationFiles()
                docuLinkViewSourceObjectIdentifiers.Clear();
                // Rebuilds the view-name map from the DocuLink view entities now in
                // ProjectInternal.
                ICollection<IProjectPart> docuLinkViewParts = ProjectInternal.GetProjectEntities("nordaza.Customization:DocuLinkView");
                foreach (IProjectPart docuLinkViewPart in docuLinkViewParts)
                {
                    ProjectEntityInternal adcEntity = (ProjectEntityInternal)docuLinkViewPart;
                    // The first id value of each view entity is taken as its view name; entities
                    // with a null or empty name are left out of the map.
                    string idValue = ((object[])adcEntity.IdValues)[0] as string;
                    if (!String.IsNullOrEmpty(idValue))
                    {
                        docuLinkViewSourceObjectIdentifiers[idValue] = adcEntity.Entity.Identifier;
                    }
                }

                // Clears the modified state after a successful save.
                ResetState(false);
            }
            base.OnProcessAfterSave(saveSucceeded);
        }

        public override AlraVia.Cafe.Model.IModelItem Copy()
        {
            Project clone = base.Copy() as Project;

            // The clone keeps no persistent identity: identifier and ProjectInternal are cleared
            // and the renditions are replaced by a new data.xml component with MIME type
            // text/plain.
            clone.Identifier = null;

            clone.ProjectInternal = null;

            //invalidate all persistent references and provide new components ids
            clone.Renditions.Clear();

            clone.CreateSingleComponent("data.xml", "text/plain");

            // The clone must hold both an IdoModel and an InputValidation, since the casts are
            // dereferenced. Each gets a new GUID identifier and loses its source object so it is
            // stored as new.
            IdoModel idoModel = clone.IdoModel as IdoModel;
            idoModel.SourceObjectIdentifier = null;
            idoModel.Identifier = System.Guid.NewGuid().ToString();
            idoModel.SourceObject = null;

            InputValidation inputValidation = clone.InputValidation as InputValidation;
            inputValidation.SourceObjectIdentifier = null;
            inputValidation.Identifier = System.Guid.NewGuid().ToString();
            inputValidation.SourceObject = null;

            // Every nested item of the AdcLibAbstractModelItem type loses its source object and
            // source identifier.
            foreach (AlraVia.Cafe.Model.IModelItem projectPart in clone.GetSubItems(AlraVia.Cafe.Model.EnumerationMode.AllChildrenDeep))
            {
                AlraVia.Customization.Model.WS.AdcLibAbstractModelItem subObject = projectPart as AlraVia.Customization.Model.WS.AdcLibAbstractModelItem;
                if (subObject != null)
                {
                    subObject.SourceObjectIdentifier = null;
                    subObject.SourceObject = null;
                }
            }

            // Record types, qualifier types and container types lose their source objects.
            foreach (ProjectEntityType projectRecordType in clone.ProjectEntityTypes)
            {
                projectRecordType.SourceObject = null;
            }

            foreach (QualifierType qualifierType in clone.QualifierTypes)
            {
                qualifierType.SourceObject = null;
            }

            foreach (EntityContainerType queryItem in clone.EntityContainerTypes)
            {
                queryItem.SourceObject = null;
            }

            return clone;
        }
        /// <summary>
        /// Set value on attribute ...
        /// </summary>
        /// <param name="sourceName">attribute name ...</param>
        /// <param name="val">value ...</param>
        public override void setProperty(string sourceName, object val)
        {
            // Same string to enum conversion as SetAttributeValueBySourceName; a source name
            // without an attribute is ignored.
            if(sourceName == "nordaza.Customization:ProjectType")
            {
                val = AlraVia.Customization.Model.WS.WSConvert.ToModelProjectType(val as string);
            }

            AlraVia.Cafe.Model.AbstractAttribute attribute = GetAttributeBySourceName(sourceName) as AlraVia.Cafe.Model.AbstractAttribute;
            if (attribute != null)
                attribute.Value = val;
        }

        /// <summary>
        /// Shared by nearly every read and write switch case; null until Connect and after CleanUp.
        /// </summary>
        public IProjectInternal ProjectInternal
        {
            get { return projectInternal; }
            set { projectInternal = value; }
        }

        public void ReloadProfiles()
        {
            AlraVia.Cafe.Model.AbstractAttribute attribute = Attributes["UIProfiles"] as AlraVia.Cafe.Model.AbstractAttribute;
            // Re-reads the UI profile list from ProjectInternal.
            attribute.Reload();
        }

        public void ReloadUserGroups()
        {
            AlraVia.Cafe.Model.AbstractAttribute attribute = Attributes["ProjectUserGroups"] as AlraVia.Cafe.Model.AbstractAttribute;
            // Re-reads the project user groups from ProjectInternal.
            attribute.Reload();
        }

        public XmlNode EOModelXml
        {
            get { return GetAttributeValue("EOModelXml") as XmlNode; }
            set { SetAttributeValue("EOModelXml", value); }
        }

        public AlraVia.Customization.Model.DataDict.IPrimitiveType GetPrimitiveType(string entityTypeIdentifier, string primitiveTypeIdentifier)
        {
            AlraVia.Customization.Model.DataDict.IPrimitiveType primitiveType = null;

            // Identifiers starting with "ddo.property" are searched among the core primitive
            // descriptors of the global data dictionary, ignoring the entity type; null when none
            // matches.
            if (primitiveTypeIdentifier.StartsWith("ddo.property"))
            {
                CustomizationModel customizationModel = CustomizationModel.GetModel();
                foreach (AlraVia.Customization.Model.DataDict.IPropertyDescriptor primitiveTypeDescriptor in customizationModel.DataDictionary.CorePrimitiveTypeDescriptors)
                {
                    if (primitiveTypeDescriptor.Identifier == primitiveTypeIdentifier)
                    {
                        primitiveType = primitiveTypeDescriptor.PropertyType as AlraVia.Customization.Model.DataDict.IPrimitiveType;
                        break;
                    }
                }
            }
            else
            {
                // Otherwise the record type must be in ProjectEntityTypes with a referenced entity
                // type that has the descriptor, since each lookup result is dereferenced.
                IProjectEntityType projectEntityType = ProjectEntityTypes.GetItemByIdentifier(entityTypeIdentifier) as IProjectEntityType;
                AlraVia.Customization.Model.DataDict.IPropertyDescriptor primitiveTypeDescriptor = projectEntityType.ReferencedEntityType.PrimitiveDescriptors.GetItemByIdentifier(primitiveTypeIdentifier) as AlraVia.Customization.Model.DataDict.IPropertyDescriptor;

                primitiveType = primitiveTypeDescriptor.PropertyType as AlraVia.Customization.Model.DataDict.IPrimitiveType;
            }

            return primitiveType;
        }

        public static bool ParseApplicationURL(string applicationURL, ref bool isHttps, ref string pdmsServerName, ref string pdmsPortNumber)
        {
            bool bSuccess = false;

            string strValue = applicationURL.Trim();
            string strTestHttps = strValue.ToLower();

            if (strTestHttps.StartsWith("http"))
            {
                // isHttps is set as soon as the value starts with "http", even when parsing fails
                // later.
                isHttps = strTestHttps.StartsWith("https");

                // Removes 7 or 8 characters, assuming the scheme is followed by "://".
                strValue = strValue.Remove(0, isHttps ? 8 : 7);

                int nIndex = strValue.IndexOfAny(new char [] {':', '/'});
                if (nIndex != -1)
                {
                    bool bPortFollows = (strValue[nIndex] == ':');

                    string[] buffer = strValue.Split(new char[] { ':', '/' }, 4);
                    if (buffer.Length >= 3)
                    {
                        int i = 0;
                        pdmsServerName = buffer[i++];
                        if (bPortFollows)
                            pdmsPortNumber = buffer[i++];
                        else
                            pdmsPortNumber = "";
                        bSuccess = true;
                    }
                }
            }

            return bSuccess;
        }

        public static string BuildApplicationURL(bool isHttps, string pdmsServerName, string pdmsPortNumber)
        {
            string strResult;
            string strProtocol = isHttps ? "https" : "http";

            if (pdmsPortNumber == "")
            {
                string strFormat = strProtocol + "://{0}/TCP/archive";
                strResult = String.Format(strFormat, pdmsServerName);
            }
            else
            {
                string strFormat = strProtocol + "://{0}:{1}/TCP/archive";
                strResult = String.Format(strFormat, pdmsServerName, pdmsPortNumber);
            }

            return strResult;
        }

        public static string BuildAdminUrlFromApplicationUrl(string applicationUrl)
        {
            string strResult = "";

            string[] buffer = applicationUrl.Split(new char[] {'/'}, 4);
            if (buffer.Length >= 4)
            {
                strResult = buffer[0] + "//" + buffer[2] + "/tcp_config";
            }

            return strResult;
        }

        public virtual IIdoModel IdoModel
        {
            // Null for projects without an IDO model, such as non-ECMApp projects read from a
            // source without one.
            get { return GetAttributeValue("IdoModel") as IIdoModel; }
            set { SetAttributeValue("IdoModel", value); }
        }

        public virtual IInputValidation InputValidation
        {
            get { return GetAttributeValue("InputValidation") as IInputValidation; }
            set { SetAttributeValue("InputValidation", value); }
        }

        internal void RenameEntityType(string identifierOld, string identifierNew)
        {
            // Does nothing when the identifier is unchanged. Otherwise profiles rename their
            // references, and each qualifier type re-reads its QualifierItem so it resolves under
            // the new name.
            if (identifierOld != identifierNew)
            {
                foreach (UIProfile uiProfile in UIProfiles)
                {
                    uiProfile.RenameEntityType(identifierOld, identifierNew);
                }

                foreach (QualifierType qualifierType in QualifierTypes)
                {
                    AlraVia.Cafe.Model.IModelItemAttribute qualifierItemAttribute = qualifierType.Attributes["QualifierItem"];
                    qualifierItemAttribute.Reload();
                }

                {
                    // The record type is looked up under the new identifier, so the model
                    // collection must already use it; its internal identifier is then updated.
                    ProjectEntityType projectEntityType = ProjectEntityTypes.GetItemByIdentifier(identifierNew) as ProjectEntityType;
                    if (projectEntityType != null)
                    {
                        IProjectEntityTypeInternal projectEntityTypeInternal = projectEntityType.ProjectEntityTypeInternal;
                        projectEntityTypeInternal.Identifier = identifierNew;
                    }
                }
            }
        }

        private void ReloadIDOTypes()
        {
            // Reloads qualifier and container types, then each record type's cross-dictionary
            // relation descriptors, which iterates the current ProjectEntityTypes.
            AlraVia.Cafe.Model.AbstractAttribute attribute = Attributes["QualifierTypes"] as AlraVia.Cafe.Model.AbstractAttribute;
            attribute.Reload();

            attribute = Attributes["EntityContainerTypes"] as AlraVia.Cafe.Model.AbstractAttribute;
            attribute.Reload();

            foreach (IProjectEntityType projectEntityType in ProjectEntityTypes)
            {
                AlraVia.Cafe.Model.AbstractAttribute local;
                local = projectEntityType.Attributes["CrossDataDictionaryRelationDescriptors"] as AlraVia.Cafe.Model.AbstractAttribute;
                local.Reload();
            }
        }

        private void ReloadEntityTypes()
        {
            AlraVia.Cafe.Model.AbstractAttribute attribute = Attributes["ProjectEntityTypes"] as AlraVia.Cafe.Model.AbstractAttribute;
            // OnChanged is raised on the collection after its reload, and EOModelXml is then
            // re-read as well.
            attribute.Reload();

            ProjectEntityTypes.OnChanged();

            attribute = Attributes["EOModelXml"] as AlraVia.Cafe.Model.AbstractAttribute;
            attribute.Reload();
        }

        private void ReloadProfile(string id)
        {
            // The profile must exist in UIProfiles, since it is dereferenced. The ids of its
            // navigation container tabs are remembered before the reload replaces the tab objects.
            IUIProfile profile = UIProfiles.GetItemByIdentifier(id) as IUIProfile;

            System.Collections.Generic.IList<string> list = new System.Collections.Generic.List<string>();

            foreach (ITab iTab in profile.Navigation.EntityContainerTypeTabs)
            {
                list.Add(iTab.Identifier);
            }

            foreach (AlraVia.Cafe.Model.AbstractAttribute attribute in profile.Attributes)
            {
                attribute.Reload();
            }

            {
                // Rebuilds the navigation list in its old order from the reloaded tabs; ids with
                // no matching EntityContainerTypeTab are dropped.
                profile.Navigation.EntityContainerTypeTabs.Clear();
                foreach (string identifier in list)
                {
                    ITab qstab = profile.Tabs.GetItemByIdentifier(identifier, typeof(EntityContainerTypeTab)) as ITab;
                    if (qstab != null)
                    {
                        profile.Navigation.EntityContainerTypeTabs.Add(qstab);
                    }
                }
                profile.Navigation.EntityContainerTypeTabs.OnChanged();
            }
        }

        private void ReloadInputValidators()
        {
            AlraVia.Cafe.Model.AbstractAttribute attribute = Attributes["InputValidators"] as AlraVia.Cafe.Model.AbstractAttribute;
            // Re-reads the validators from ProjectInternal.
            attribute.Reload();
        }

        #region ---- Transient Project Implementation

        /// <summary>
        /// Load all project components ...
        /// </summary>
        /// <param name="compTypeName">component type name ...</param>
        /// <returns></returns>
        public virtual Hashtable LoadComponents(string compTypeName)
        {
            OnProgressFeedback(this, "Loading project components ...", 1);

            // Only the "View" type loads anything; "SystemConfig" and other names return an empty
            // table.
            Hashtable rdResult = new Hashtable();

            if (compTypeName.Equals("SystemConfig") == false)
            {
                if (compTypeName.Equals("View"))
                {
                    System.Collections.Generic.ICollection<IProjectPart> docuLinkViewParts = ProjectInternal.GetProjectEntities("nordaza.Customization:DocuLinkView");
                    foreach (IProjectPart docuLinkViewPart in docuLinkViewParts)
                    {
                        IEntityProjectObjectInternal entity = (IEntityProjectObjectInternal)docuLinkViewPart;
                        string viewName = (entity as AlraVia.Cafe.Model.IPropertySetInternal).getProperty("nordaza.Customization:ViewName") as string;
                        AlraVia.Customization.Model.DataDict.IEntityComponent entityComponent = entity.GetModelContent();

                        XmlDocument rdClassification = null;

                        // An entity without content yields an empty document; otherwise the
                        // content is parsed with the DocuLink URL resolver.
                        if (entityComponent == null)
                        {
                            rdClassification = new XmlDocument();
                        }
                        else
                        {
                            rdClassification = new XmlDocument();
                            rdClassification.XmlResolver = AlraVia.Customization.Model.Project.WS.DocuLinkModel.GetXmlUrlResolver();
                            rdClassification.Load(entityComponent.Content);
                        }
                        DocuLinkPersistentLayerComponent docuLinkComponent = new DocuLinkPersistentLayerComponent(rdClassification);
                        // Keyed by view name; Hashtable.Add throws when two view entities share a
                        // name.
                        rdResult.Add(viewName, docuLinkComponent);

                        // A writable item is registered once per view name, so repeated loads do
                        // not add duplicates.
                        bool contains = false;
                        foreach (DocuLinkViewProjectItem docuLinkViewProjectItem in docuLinkViewProjectItems)
                        {
                            if (docuLinkViewProjectItem.Identifier == viewName)
                            {
                                contains = true;
                                break;
                            }
                        }
                        if (contains == false)
                        {
                            //add fake project item to the project to prevent writing the docu link views
                            DocuLinkViewProjectItem projectItem = new DocuLinkViewProjectItem(ProjectInternal, viewName, rdClassification);
                            docuLinkViewProjectItems.Add(projectItem);
                            ProjectInternal.AddProjectItem(projectItem);

                            IProjectEntityInternal projectEntityInternal = entity as IProjectEntityInternal;

                            AlraVia.Customization.Model.DataDict.WS.Entity adcEntity = (projectEntityInternal as IEntityProjectItemInternal).Entity as AlraVia.Customization.Model.DataDict.WS.Entity;
                            // The entity is connected to this project before its cached identifier
                            // is recorded in the view-name map.
                            if(adcEntity.Connected == false)
                            {
                                adcEntity.Connect(this);
                            }

                            WSEntity entityInCache = adcEntity.WSObject as WSEntity;

                            docuLinkViewSourceObjectIdentifiers[viewName] = entityInCache.identifier;
                        }
                    }
                }
            }

            OnProgressFeedback(this, "Loading project components ... done", -1);

            return rdResult;
        }

        /// <summary>
        /// Add component ...
        /// </summary>
        /// <param name="compTypeName">component type ...</param>
        /// <param name="identifier">component identifier ...</param>
        /// <param name="compContent">component content ...</param>
        /// <returns></returns>
        public virtual bool AddComponent(string compTypeName, string identifier, Object compContent)
        {
            if (compTypeName.Equals("SystemConfig") == false)
            {
                if (compTypeName.Equals("View"))
                {
                    IEntityProjectObjectInternal projectEntityInternal = null;
                    string lookupObjectIdentifier = null;
                    WSEntity entity = null;
                    GenericEntity adcEntity = null;
                    // A view already known through the map reuses its cached entity, which must
                    // still be in the cache since its modelItem is dereferenced.
                    if (docuLinkViewSourceObjectIdentifiers.TryGetValue(identifier, out lookupObjectIdentifier))
                    {
                        EditContext editContext = (Model.EditContext as EditContext);
                        entity = editContext.GetEntityFromCache(lookupObjectIdentifier);
                        adcEntity = entity.modelItem as GenericEntity;
                    }

                    if (adcEntity == null)
                    {
                        // A new view gets a new project entity, which is tied to this project,
                        // connected and recorded in the map under its view name.
                        projectEntityInternal = ProjectInternal.CreateProjectEntity("nordaza.Customization:DocuLinkView", identifier) as IEntityProjectObjectInternal;
                        IProjectEntityInternal projectPart = projectEntityInternal as IProjectEntityInternal;
                        adcEntity = (projectPart as IEntityProjectItemInternal).Entity as GenericEntity;

                        adcEntity.ProjectIdentifier = Identifier;

                        adcEntity.Connect(this);

                        WSEntity entityInCache = adcEntity.WSObject as WSEntity;

                        docuLinkViewSourceObjectIdentifiers[identifier] = entityInCache.identifier;
                    }
                    else
                    {
                        // A known view recreates its project entity from the existing entity and
                        // connects it again.
                        projectEntityInternal = ProjectInternal.RecreateProjectEntity("nordaza.Customization:DocuLinkView", new object[] { identifier }, adcEntity) as IEntityProjectObjectInternal;

                        //re-connect the project to the doculink view entity.
                        //replaces the ToBeDeleted flag
                        //and a connected project is required when calling setContent, which calls connect
                        adcEntity.Connect(this);
                    }

                    // set component as content
                    System.IO.MemoryStream mstr = new System.IO.MemoryStream();
                    // compContent must be a DocuLinkPersistentLayerComponent. Its main document is
                    // serialized, rewound and stored as ViewConfig, then wrapped in a new writable
                    // item registered with ProjectInternal.
                    XmlDocument xmlDDM = ((DocuLinkPersistentLayerComponent)compContent).MainComponent;
                    xmlDDM.Save(mstr);
                    mstr.Position = 0;
                    projectEntityInternal.SetContent("text/xml", "ViewConfig", mstr, mstr.Length);

                    DocuLinkViewProjectItem projectItem = new DocuLinkViewProjectItem(ProjectInternal, identifier, xmlDDM);
                    docuLinkViewProjectItems.Add(projectItem);
                    ProjectInternal.AddProjectItem(projectItem);
                }
            }

            return false;
        }

        /// <summary>
        /// Save components ...
        /// </summary>
        /// <param name="compTypeName">component type ...</param>
        /// <returns></returns>
        public virtual bool SaveComponents(string compTypeName)
        {
            return false;
        }

        /// <summary>
        /// Remove component ...
        /// </summary>
        /// <param name="compTypeName">component type ...</param>
        /// <param name="identifier">component identifier ...</param>
        /// <returns></returns>
        public virtual bool RemoveComponent(string compTypeName, string identifier)
        {
            // Only "View" is handled. Returns true only when a registered item with that
            // identifier was found and removed together with its project entity.
            bool bResult = false;

            if (compTypeName.Equals("SystemConfig") == false)
            {
                if (compTypeName.Equals("View"))
                {
                    DocuLinkViewProjectItem removeDocuLinkViewProjectItem = null;
                    
                    // Only the first matching item is removed.
                    foreach (DocuLinkViewProjectItem docuLinkViewProjectItem in docuLinkViewProjectItems)
                    {
                        if (docuLinkViewProjectItem.Identifier == identifier)
                        {
                            removeDocuLinkViewProjectItem = docuLinkViewProjectItem;
                            break;
                        }
                    }
                    
                    if (removeDocuLinkViewProjectItem != null)
                    {
                        docuLinkViewProjectItems.Remove(removeDocuLinkViewProjectItem);
                        ProjectInternal.RemoveProjectItem(removeDocuLinkViewProjectItem);
                        ProjectInternal.DeleteProjectEntity("nordaza.Customization:DocuLinkView", removeDocuLinkViewProjectItem.Identifier);
                        bResult = true;
                    }

                    string lookupObjectIdentifier = null;
                    // The entity recorded for the view is disconnected; its map entry is dropped
                    // only when the entity was never saved, and OnProcessAfterSave rebuilds the
                    // map after a save.
                    if (docuLinkViewSourceObjectIdentifiers.TryGetValue(identifier, out lookupObjectIdentifier))
                    {
                        EditContext editContext = (Model.EditContext as EditContext);
                        AlraVia.WSService.WSEntity entityValue = editContext.GetEntityFromCache(lookupObjectIdentifier);
                        if (entityValue != null)
                        {
                            if (entityValue.isNew)
                            {
                                docuLinkViewSourceObjectIdentifiers.Remove(identifier);
                            }
                            AlraVia.Customization.Model.DataDict.WS.Entity adcEntity = entityValue.modelItem as AlraVia.Customization.Model.DataDict.WS.Entity;
                            adcEntity.Disconnect(this);
                        }
                    }
                }
            }

            return bResult;
        }

        #endregion
    }
}

/*
 * Keeps a customization project as a set of typed parts. projectObjectMaps holds one map per
 * object type, keyed by the id string built from each part's id values. ProjectObjectInfo records,
 * from the static table or from the context's ProjectObjectConfig, tell how each type is created,
 * parsed and attached to a base object. Maps are built lazily on first access and raised to load
 * levels by Load, while ObjectChangedHandler watches every part to re-key renamed parts, drop
 * disposed ones and flag ACL changes. Write stores modified parts, and Import and Export move the
 * whole project through a transport XML tree.
 */
using System;

using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.UserManagement;
using AlraVia.Customization.Services;
using AlraVia.Customization.Services.Adc;
using AlraVia.Customization.UserManagement;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Util;
using System.Xml;
using AlraVia.Customization.Lib;

using System.IO;
using System.Reflection;
using System.Collections;
using System.Configuration;
using System.Collections.Generic;


namespace AlraVia.Customization.Model.Project.Adc {

  /// <summary>
  /// Internal implementation of the IProject interface for Adc repository model version.
  /// </summary>
  public class ProjectInternal : AlraVia.Customization.Model.DataDict.Adc.TypeInternal, IProjectInternal {
    #region Static declarations

    /// <summary>
    /// Shared by every instance. Each Init overload passes it to setEntityType, so a project gets a
    /// null entity type unless this field is assigned before construction.
    /// </summary>
    public static IEntityType myEntityType = null;

    /// <summary>
    /// Static description of the built-in part types. Load and the private Import walk this array
    /// in its order, and the dependent delete and reload helpers scan it for entries whose
    /// BaseObjectTypeName equals a given type, so reordering entries changes load, import and
    /// dependency order. The id name arrays fix the order of id values callers must pass. For
    /// example, the record type user group entry lists the user group id before the record type id.
    /// The IDO model and input validation entries have empty id arrays, so their single part is
    /// found with null or empty id values.
    /// </summary>
    internal static readonly ProjectObjectInfo[] projectObjectInfo = new ProjectObjectInfo[] {
      ProjectObjectInfo.NewXmlProjectObjectInfo(
      ImplConstants.PrjOtErrorQualifierType, typeof(AlraVia.adc.ido.error.ErrorQualifierTypeInternal),
        ImplConstants.DmsEtProject, ImplConstants.XmlTagQualifierTypes, ImplConstants.XmlTagQualifierType,
        new string[] { ImplConstants.XmlAttIdentifier }, ProjectObjectInfo.CreateTypes, null),   
        ProjectObjectInfo.NewEntityProjectObjectInfo(
        ImplConstants.DmsEtProject, typeof(ProjectModelInternal),
        null, ImplConstants.DmsEtProject, new string[] { ImplConstants.DmsPtProjectName }, ProjectObjectInfo.CreateTypes,
        ProjectObjectInfo.ParseTypes),
        ProjectObjectInfo.NewEntityProjectObjectInfo(
        ImplConstants.DmsEtGUIProfile,
        typeof(UIProfileInternal),
        null, ImplConstants.DmsEtGUIProfile, new string[] { ImplConstants.DmsPtProfileName }, ProjectObjectInfo.CreateTypes,
        ProjectObjectInfo.ParseTypes),
        ProjectObjectInfo.NewEntityProjectObjectInfo(ImplConstants.DmsEtEOModel,
        typeof(ProjectExternalDataDictionaryInternal), null, ImplConstants.DmsEtEOModel,
        new string[] { ImplConstants.DmsPtExternalDataDictionaryId }, ProjectObjectInfo.CreateTypes,
        ProjectObjectInfo.ParseTypes),
        ProjectObjectInfo.NewEntityProjectObjectInfo(ImplConstants.DmsEtIDOModel, typeof(IdoModelInternal),
        null, ImplConstants.DmsEtIDOModel, new string[0], ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseTypes),
        ProjectObjectInfo.NewEntityProjectObjectInfo(ImplConstants.DmsEtInputValidation,
        typeof(InputValidationInternal), null, ImplConstants.DmsEtInputValidation,
        new string[0], ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseTypes),
        ProjectObjectInfo.NewXmlProjectObjectInfo(
        ImplConstants.PrjOtIdoRelationType, typeof(AlraVia.Customization.Model.DataDict.Adc.RelationTypeInternal),
        ImplConstants.DmsEtIDOModel, ImplConstants.XmlTagRelationTypes, ImplConstants.XmlTagRelationType,
        new string[] { ImplConstants.XmlAttIdentifier }, ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseXmlTypes),
        ProjectObjectInfo.NewXmlProjectObjectInfo(
        ImplConstants.PrjOtIdoQualifierType, typeof(QualifierTypeInternal),
        ImplConstants.DmsEtIDOModel, ImplConstants.XmlTagQualifierTypes, ImplConstants.XmlTagQualifierType,
        new string[] { ImplConstants.XmlAttIdentifier }, ProjectObjectInfo.CreateTypes,
        ProjectObjectInfo.ParseXmlTypes),
        ProjectObjectInfo.NewXmlProjectObjectInfo(
        ImplConstants.PrjOtIdoDynamicEntityContainerType, typeof(DynamicEntityContainerTypeInternal),
        ImplConstants.DmsEtIDOModel, ImplConstants.XmlTagEntityContainerTypes,
        ImplConstants.XmlTagDynamicEntityContainerType, new string[] { ImplConstants.XmlAttIdentifier },
        ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseXmlTypes),
        ProjectObjectInfo.NewXmlProjectObjectInfo(
        ImplConstants.PrjOtIdoEntityContainerType, typeof(EntityContainerTypeInternal),
        ImplConstants.DmsEtIDOModel, ImplConstants.XmlTagEntityContainerTypes,
        ImplConstants.XmlTagEntityContainerType, new string[] { ImplConstants.XmlAttIdentifier },
        ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseXmlTypes),
        ProjectObjectInfo.NewEntityProjectObjectInfo(
        "nordaza.Customization:FunctionalRightProfile",
        typeof(UserGroupPermissionProfileInternal),
        null, "nordaza.Customization:FunctionalRightProfile", new string[] { ImplConstants.DmsPtProfileName },
        ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseTypes),
        ProjectObjectInfo.NewEntityProjectObjectInfo(
        ImplConstants.DmsEtRecordAccessRightProfile,
        typeof(ProjectEntityTypePermissionProfileInternal),
        null, ImplConstants.DmsEtRecordAccessRightProfile, new string[] { ImplConstants.DmsPtProfileName },
        ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseTypes),
        ProjectObjectInfo.NewXmlProjectObjectInfo(
        ImplConstants.PrjOtDmsProjectEntityType,
        typeof(ProjectEntityTypeInternal),
        ImplConstants.DmsEtProject, ImplConstants.XmlTagEntityTypes, ImplConstants.XmlTagEntityTypeRef,
        new string[] { ImplConstants.XmlAttIdentifier },
        ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseXmlTypes),
        ProjectObjectInfo.NewEntityProjectObjectInfo(
        "nordaza.Customization:UserGroupInfo",
        typeof(ProjectUserGroupInternal),
        null, "nordaza.Customization:UserGroupInfo", new string[] { ModelConstants.DocModeler.DmsPtUserGroupId },
        ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseTypes),
        ProjectObjectInfo.NewEntityProjectObjectInfo(
        ImplConstants.DmsEtRecordTypeUserGroupInfo,
        typeof(PermissionProfileProjectUserGroupMappingInternal),
        null, ImplConstants.DmsEtRecordTypeUserGroupInfo,
        new string[] { ModelConstants.DocModeler.DmsPtUserGroupId, ImplConstants.DmsPtRecordTypeId },
        ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseTypes),
        ProjectObjectInfo.NewEntityProjectObjectInfo(
        ImplConstants.DmsEtAdministrationUserGroupInfo,
        typeof(AdminACEInternal),
        null, ImplConstants.DmsEtAdministrationUserGroupInfo, new string[] { ModelConstants.DocModeler.DmsPtUserGroupId },
        ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseTypes),
        ProjectObjectInfo.NewTypedProjectObjectInfo(
        ImplConstants.PrjOtAdministrationAcl,
        typeof(AdminACLInternal),
        null, ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseTypes)
    };

    /// <summary>
    /// Used by the public Import when keepAcls is set on an existing project. Every node with one
    /// of these names is cut from the incoming XML, including administration user group info nodes,
    /// so the target project's own administration entries are not overwritten.
    /// </summary>
    public static readonly string[] aclNodeNames = {
      ImplConstants.XmlTagACL, "nordaza.dms:ACLId", ImplConstants.DmsEtAdministrationUserGroupInfo,
    };

    /// <summary>
    /// Used by Export to strip ACL nodes from the output. Unlike aclNodeNames it leaves
    /// administration user group info nodes in place, so those still travel with the exported
    /// project.
    /// </summary>
    public static readonly string[] accessRightNodeNames = {
      ImplConstants.XmlTagACL, "nordaza.dms:ACLId"
    };

    public static readonly string[] administrationRightNodeNames = {
      ImplConstants.DmsEtAdministrationUserGroupInfo,
    };

    /// <summary>
    /// Read through the context on every access rather than held by this instance. The
    /// Make...ProjectObjectInfo helpers add entries to this table, so a type registered by one
    /// project is found by any other code reading the same context table.
    /// </summary>
    private System.Collections.Hashtable projectObjectConfig {
      get {
        return CustomizationContext.ProjectObjectConfig;
      }
    }

    #endregion Static declarations

    /// <summary>
    /// Load state of a project object type
    /// </summary>
    private class ProjectLoadInfo {
      public string ObjectType;
      /// <summary>
      /// Highest level this object type has reached. It is only ever raised by
      /// LoadProjectObjectImpls(type, level), and ReloadDependentProjectObjectImpls resets it to
      /// Nothing to force a reload.
      /// </summary>
      public LoadLevel LoadedLevel = LoadLevel.Nothing;
      /// <summary>
      /// Non-Nothing only while a leveled load of this type is running. A nested call asking for
      /// the same or a lower level returns at once instead of recursing, and the finally block in
      /// LoadProjectObjectImpls puts it back to Nothing even on failure.
      /// </summary>
      public LoadLevel LoadingLevel = LoadLevel.Nothing;

      public ProjectLoadInfo(string ObjectType) {
        this.ObjectType = ObjectType;
      }

      /// <summary>
      /// Lets a caller record a type as already loaded to a given level without running a load.
      /// </summary>
      public ProjectLoadInfo(string ObjectType, LoadLevel LoadLevel) {
        this.ObjectType = ObjectType;
        this.LoadedLevel = LoadLevel;
      }
    }

    #region private fields

    /// <summary>
    /// Maps an entity type identifier to the stored entities of that type. It stays null until
    /// CacheProjectRecords builds it. The first build holds only the project entity;
    /// GetProjectRecords later rebuilds it once with all part entities.
    /// </summary>
    private IDictionary<string, ICollection<IEntity>> entitiesMap = null;

    /// <summary>
    /// True once the part entities of the project have been added to entitiesMap.
    /// </summary>
    private bool projectPartsCached = false;

    private CustomizationContextInternal theContext;

    /// <summary>
    /// Lazily filled cache for XmlTemplate; null until the template file is first read.
    /// </summary>
    private System.Xml.XmlNode xmlTemplate;

    /// <summary>
    /// Outer key is the object type, inner key the id string of a part. A missing outer key means
    /// the type has not been loaded yet: LoadProjectObjectImpls(type) builds the map only in that
    /// case, so removing a key is how the code forces a rebuild. The indexer throws
    /// KeyNotFoundException for unloaded types, and most private helpers index it directly, so they
    /// need the type loaded first.
    /// </summary>
    private IDictionary<string, IDictionary<string, IProjectPart>>
      projectObjectMaps = new Dictionary<string, IDictionary<string, IProjectPart>>();

    /// <summary>
    /// Level a project-wide Load is currently working towards. Load uses it to ignore re-entrant
    /// calls for the same or a lower level.
    /// </summary>
    private LoadLevel projectLoadingLevel = LoadLevel.Nothing;

    /// <summary>
    /// Highest level a project-wide Load has completed; Cleanup sets it back to Nothing.
    /// </summary>
    private LoadLevel projectLoadedLevel = LoadLevel.Nothing;

    /// <summary>
    /// Object type to ProjectLoadInfo. Entries are created on demand by MakeProjectLoadInfo and
    /// dropped all at once by Cleanup.
    /// </summary>
    private System.Collections.Hashtable projectLoadInfo = new System.Collections.Hashtable();

    /// <summary>
    /// Set by the right-editing methods and by any change on an AdminACEInternal part. It makes
    /// IsModified true and makes Write push the administration rights onto the entity ACLs of
    /// enhanced projects. Write and Cleanup reset it.
    /// </summary>
    private bool aclChanged = false;

    /// <summary>
    /// Only the constructor that takes a project name sets this. Cleanup uses it to rebuild a
    /// project model that was never stored, through Init(string).
    /// </summary>
    private string creationProjectName = null;

    private ICustomizationModel customizationModel;

    private IProject project;

    /// <summary>
    /// Format version read from the project record of the last transport XML passed to Import. It
    /// is stored before the compatibility check, so it also holds the version of a rejected import.
    /// </summary>
    private string importProjectTransportFormatVersion;

    #endregion private fields

    #region construction
    /// <summary>
    /// Constructs a ProjectInternal
    /// </summary>
    protected internal ProjectInternal(CustomizationContextInternal context,
                                       ICustomizationModel customizationModel, string projectName, IProject project) {
      // The name is not applied here. The project model is parsed from the given project entity,
      // and the name is kept only for a later Cleanup of a newly created project.
      this.theContext = context;
      this.customizationModel = customizationModel;
      this.creationProjectName = projectName;
      this.project = project;

      Init((IEntity)project);
    }

    /// <summary>
    /// Reads whatever setEntityType received during Init, which is myEntityType at that time.
    /// </summary>
    public virtual IEntityType EntityType { get { return getEntityType(); } }

    /// <summary>
    /// Builds a brand-new project model part rather than parsing one. Cleanup calls it when the
    /// current project model was created in this session and has no stored entity to re-read.
    /// </summary>
    private void Init(string projectName) {
      this.aclChanged = false;

      string projectType = ImplConstants.DmsEtProject;

      // The project type's map has to exist before CreateProjectObjectImpl runs, because that
      // method indexes projectObjectMaps directly and would throw KeyNotFoundException otherwise.
      SetProjectObjectMap(projectType, new Dictionary<string, IProjectPart>());

      // Null id values make CreateProjectObjectImpl take the id from the new part's own IdValues
      // after construction.
      ProjectModelInternal projectModel =
        (ProjectModelInternal)CreateProjectObjectImpl(projectType, null);

      projectModel.setProperty(ImplConstants.DmsPtProjectName, projectName);
      // New projects start as "Standard". Write creates an IDO model only for projects of type
      // "Enhanced".
      projectModel.setProperty(ImplConstants.DmsPtProjectType, "Standard");
      // A fresh project always carries the current format version and the current compatible
      // version list, so IsWorkable accepts it straight away.
      projectModel.setProperty(ImplConstants.DmsPtProjectFormatVersion,
                                ImplConstants.DmsPvProjectFormatCurrentVersion);
      projectModel.setProperty(ImplConstants.DmsPtFullCompatibleVersions,
                                new ArrayList(ImplConstants.DmsPvProjectFormatCurrentCompatibleVersions));
      setEntityType(myEntityType);
    }


    /// <summary>
    /// Constructs a ProjectInternal
    /// </summary>
    protected internal ProjectInternal(CustomizationContextInternal context, IPropertySetInternal record) {
      // Only the context is stored. customizationModel and project are not assigned by this
      // constructor, and the project model part is parsed from the given property set.
      this.theContext = context;

      Init(record);
    }

    /// <summary>
    /// Constructs a ProjectInternal
    /// </summary>
    protected internal ProjectInternal(CustomizationContextInternal context,
                                       ICustomizationModel customizationModel, IProject project) {
      this.theContext = context;
      this.customizationModel = customizationModel;
      this.project = project;

      // The project passed in is used as the entity from which the project model part is parsed.
      Init((IEntity)project);
      // false: only the project entity itself is cached now. Part entities are fetched on the
      // first call of GetProjectRecords.
      CacheProjectRecords(false);
    }

    /// <summary>
    /// Same steps as Init(IEntity) but the part is parsed from a property set; the map for the
    /// project type is created first for the same reason as in Init(string).
    /// </summary>
    private void Init(IPropertySetInternal record) {
      this.aclChanged = false;

      string projectType = ImplConstants.DmsEtProject;

      SetProjectObjectMap(projectType, new Dictionary<string, IProjectPart>());

      // No base object is passed, so the new part is registered with ObjectChangedHandler and
      // stored under the id string it reports.
      InitProjectObjectImpl(projectType, null, record);

      setEntityType(myEntityType);
    }

    /// <summary>
    /// Resets the project-model side of the project: ACL flag cleared, project map replaced by an
    /// empty one, project model parsed from the entity. Other object type maps are left as they
    /// are, which is why Cleanup replaces projectObjectMaps before calling it.
    /// </summary>
    private void Init(IEntity entity) {
      this.aclChanged = false;

      string projectType = ImplConstants.DmsEtProject;

      SetProjectObjectMap(projectType, new Dictionary<string, IProjectPart>());

      InitProjectObjectImpl(projectType, null, entity);

      setEntityType(myEntityType);
    }
    #endregion construction

    #region general information

    #region context

    /// <summary>
    /// Explicit interface member returning the same context as the public property, typed as the
    /// interface.
    /// </summary>
    ICustomizationContextInternal IProjectInternal.CustomizationContext { get { return CustomizationContext; } }


    public CustomizationContextInternal CustomizationContext { get { return theContext; } }

    #endregion context

    /// <summary>
    /// The archive id of the project
    /// </summary>
    public string ArchiveId {
      get {
        // Read from the wrapped project, not from the project model part, so no loading is
        // triggered.
        return (string)ProjectModelItem.ArchiveId;
      }
    }

    #endregion general information

    #region operations of Project (global)
    /// <summary>
    /// Store project changes.
    /// </summary>
    virtual public void Write() {
      // Refuses to store a project whose format version this library does not accept, so older
      // projects must go through Convert first. The message includes the current format version
      // and identifier.
      if (! IsWorkable) {
        throw new System.ApplicationException (
            string.Format("not allowed to store a project in incompatible version format '{0}'. convert project {1} before editing or unload it!", ProjectFormatVersion, Identifier));
      }
      // A project marked for disposal is never written. Instead every entity part is disposed
      // through Remove and the method returns, so none of the ACL or store steps below run.
      if (isMarkedForDisposal()) {
        Remove();
        return;
      }

      // get admin ACL on order to detect necessary changes
      if (aclChanged) {
        // Entity level loads every type so all entity parts are present in the maps before the ACL
        // loop runs; without it parts that were never loaded would keep stale ACL entries.
        Load(LoadLevel.Entity);
      }

      // create the ACL
      if (IsNewlyCreated) {
        // A project created in this session always gets its ACLs written on first store, whether
        // or not rights were changed.
        aclChanged = true;
        if (PropertyHandler.EqualsSave(ProjectType, "Enhanced")) {
          // An enhanced project gets an IDO model part if it has none yet, so one is stored
          // together with the new project.
          MakeProjectObjectImpl(ImplConstants.DmsEtIDOModel, null);
        }
      }
      // Makes sure the project model part exists before the write loop. MakeProjectObjectImpl
      // creates it if the map is empty.
      ProjectModelInternal pmi = (ProjectModelInternal)
           MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);

      // Both external data dictionary and IDO model maps are loaded here because
      // GetProjectObjectImpl throws for types that have no map yet.
      LoadProjectObjectImpls(ImplConstants.DmsEtEOModel);
      string EODictionaryName = ImplConstants.DmsEtEOModel;
      ProjectExternalDataDictionaryInternal eoDictionary = (ProjectExternalDataDictionaryInternal)
        GetProjectObjectImpl(EODictionaryName, new object[] { null });
      LoadProjectObjectImpls(ImplConstants.DmsEtIDOModel);
      IdoModelInternal si = (IdoModelInternal)GetProjectObjectImpl(ImplConstants.DmsEtIDOModel, null);
      // The IDO model records which EO model it uses. If the default external data dictionary was
      // renamed, for example from "A" to "B", the IDO model would still say "A" until this block
      // copies "B" into it. Nothing happens when either part is missing or the dictionary is
      // unmodified.
      if (si != null && eoDictionary != null) {
        if (eoDictionary.IsModified) { // only if it is modified make this hack
          string edidu = si.GetEOModelName();
          string edefeo = eoDictionary.GetEOModelName();
          if (!PropertyHandler.EqualsSave(edidu, edefeo)) {
            si.SetEOModelName( edefeo );
          }
        }
      }

      // Built at most once per Write, on the first entity part that needs it, and reused for every
      // later part in the same pass.
      IDictionary<long, AlraVia.Customization.Model.DataDict.AccessRights> accessMap = null;
      // Writable project items come first, then all other non-empty maps; see
      // CreatedOrderedProjectObjectMaps.
      IList<IDictionary<string, IProjectPart>> orderedProjectObjectMaps = CreatedOrderedProjectObjectMaps(projectObjectMaps);
      foreach (IDictionary<string, IProjectPart> projectObjectMap in orderedProjectObjectMaps) {
        // iterate on a holded collection all the time because write may change the objects
        IDictionary<string, IProjectPart> objectMap
          = new Dictionary<string, IProjectPart>(projectObjectMap);
        foreach (IProjectPart projectObject in objectMap.Values) {
          // A part can be an entity part, a writable part, or both. A part that is neither stops
          // the loop for the whole map, relying on all parts of one map sharing one implementation
          // type.
          IEntityProjectObject projectEntity = projectObject as IEntityProjectObject;
          IWritableProjectObject writableProject = projectObject as IWritableProjectObject;
          if (writableProject == null && projectEntity == null) {
            break; // all objects of the same type are either writeable or entity objects
          }

          // ACL manipulation must occur prior to object level, because
          // object level will only be modified if the user has
          // object level administration permissions
          if (projectEntity != null) {
            // only update acl if the user has permissions to modify it, or it
            // is a newly created project
            if (aclChanged || projectObject.IsNewlyCreated) {
              // Only enhanced projects have their entity ACLs rewritten; for standard projects
              // aclChanged has no effect on entity ACLs here.
              if (object.Equals(this.ProjectType, AlraVia.Customization.Lib.Constants.Project.Type.Enhanced)) {
                if (accessMap == null) {
                  // Administration rights from the project's AdminACL are converted once into
                  // plain access rights, keyed by principal id.
                  System.Collections.Generic.IDictionary<long, AccessRightsInternal> rightsMap = AdminACL.GetRights();
                  accessMap = AdminACLInternal.AdministrationRightsToAccessRights(rightsMap);
                }
                // SetAcl changes only the entries that differ, so unchanged ACEs are not touched.
                SetAcl(projectEntity.Entity, accessMap);
              }
            }
          }

          // Parts that have not changed are neither written nor prepared for saving, even when
          // their ACL was just rewritten above.
          if (projectObject.IsModified) {
            if (writableProject != null) {
              writableProject.Write();
            }
            if (projectEntity != null) {
              // process beforeSave
              AbstractModelItem ami = projectEntity.Entity as AbstractModelItem;
              // Before-save processing only runs on model items that are connected; disconnected
              // items skip it.
              if (ami.Connected) {
                ami.ProcessBeforeSave(false);
              }
            }
            if (writableProject != null) {
              // The project model part is written a second time, after ProcessBeforeSave has run
              // on its entity, while every other writable part is written only once.
              if (writableProject is ProjectModelInternal)           // is it the project entity
                writableProject.Write();
            }
          }
        }
      }
      // Cleared only after the whole loop has run; if any write throws, the flag stays set and the
      // next Write rewrites the ACLs again.
      aclChanged = false;
    }

    /// <summary>
    /// the ordering is based on some rolls of thumbs to reorder entity types
    /// created in the same project, especially the export fails if a dependent entity is exported first
    /// </summary>
    /// <param name="projectObjectMaps"></param>
    /// <returns></returns>
    private IList<IDictionary<string, IProjectPart>> CreatedOrderedProjectObjectMaps(IDictionary<string, IDictionary<string, IProjectPart>> projectObjectMaps) {
      IList<IDictionary<string, IProjectPart>> orderedProjectObjectMaps = new List<IDictionary<string, IProjectPart>>();
      // The first pass reads the parameter and the second reads the field. They are the same
      // dictionary when Write calls this.
      foreach (KeyValuePair<string, IDictionary<string, IProjectPart>> projectObjectMap in projectObjectMaps) {
        if (0 < projectObjectMap.Value.Count) {
          foreach (IProjectPart projectPart in projectObjectMap.Value.Values) { // all objects contained in the projectObjectMap are of the same EntitySourcePropertySetType
            if (!(projectPart is WritableProjectItemProjectObject)) {
              // A map whose first part is not a writable project item is left for the second pass.
              break;
            }
            orderedProjectObjectMaps.Add(projectObjectMap.Value);
            // One entry per map is enough; the break stops after inspecting the first part.
            break;
          }
        }
      }
      // exclude all objects in orderedProjectObjectMaps
      foreach (KeyValuePair<string, IDictionary<string, IProjectPart>> projectObjectMap in this.projectObjectMaps) {
        if (0 < projectObjectMap.Value.Count) {
          foreach (IProjectPart projectPart in projectObjectMap.Value.Values) { // all objects contained in the projectObjectMap are of the same EntitySourcePropertySetType
            if (projectPart is WritableProjectItemProjectObject) {
              // Maps already taken in the first pass are skipped so no map is written twice.
              break;
            }
            orderedProjectObjectMaps.Add(projectObjectMap.Value);
            break;
          }
        }
      }
      return orderedProjectObjectMaps;
    }

    /// <summary>
    /// Unloads a project.
    /// </summary>
    public void Unload() {
      // Cleanup runs before the context forgets the project, so handlers are removed and part
      // entities are released while the project is still registered.
      Cleanup();
      theContext.RemoveProject(this);
    }

    /// <summary>
    /// Loads project object (with content)
    /// </summary>
    public void Load() {
      // Parsed level is enough for the typed getters, which all call this level themselves before
      // reading.
      Load(LoadLevel.Parsed); // load only to the minimum level
    }

    /// <summary>
    /// Loads the project to a specific level
    /// </summary>
    /// <param name="loadLevel"></param>
    private void Load(LoadLevel loadLevel) {
      // A request for a level already reached, or already being loaded higher up the call stack,
      // does nothing. This stops re-entry when part loads call back into project accessors.
      if (loadLevel <= projectLoadedLevel) return;
      if (loadLevel <= projectLoadingLevel) return;
      projectLoadingLevel = loadLevel;
      try {
        // Every type in the static table is raised to the requested level, in table order.
        foreach (ProjectObjectInfo projectObject in projectObjectInfo) {
          LoadProjectObjectImpls(projectObject.ObjectType, projectLoadingLevel);
        }

        // load desktop related stuff
        LoadProjectEntities(ImplConstants.DmsEtDocuLinkView, projectLoadingLevel);
        // These desktop entity types are not in the static table; LoadProjectEntities registers a
        // ProjectObjectInfo for each on first use before loading it.
        LoadProjectEntities(ImplConstants.DmsEtADCProperties, projectLoadingLevel);
        LoadProjectEntities(ImplConstants.DmsEtDocRouting, projectLoadingLevel);
        LoadProjectEntities(ImplConstants.DmsEtGUIConfig, projectLoadingLevel);
        LoadProjectEntities(ImplConstants.DmsEtLocalizationInfo, projectLoadingLevel);

        // load attributes
        LoadProjectEntities(ImplConstants.DmsEtForm, projectLoadingLevel);

        // The completed level only ever rises, so a lower Load after a higher one leaves it
        // unchanged.
        if (projectLoadingLevel > projectLoadedLevel) {
          projectLoadedLevel = projectLoadingLevel;
        }
      } finally {
        // Reset even if a type failed to load, so a later Load can try again; projectLoadedLevel
        // keeps its old value in that case.
        projectLoadingLevel = LoadLevel.Nothing;
      }
    }

    /// <summary>
    /// Indicated if the project is loaded
    /// </summary>
    public virtual bool IsLoaded {
      // True once a project-wide Load has completed at Content level or above.
      get => (projectLoadedLevel >= LoadLevel.Content);
    }
    #endregion operations of Project (global)

    #region helper methods to work across other objects

#pragma warning disable 108
    /// <summary>
    /// Creates the entity through the context and then stamps it with the project's archive id,
    /// owner id when one is set, and project id. Only the project entity itself is left unstamped.
    /// The project id stamp is what ImportProjectObjectImpls later matches on when it picks the
    /// entities of one project out of a transport file.
    /// </summary>
    internal IEntity CreateEntity(IEntityType entityType, string componentDisplayName, string componentMimeType,
                                  string projectIdentifier) {
      IEntity entity = CustomizationContext.CreateEntity(entityType, componentDisplayName, componentMimeType,
                                                            projectIdentifier);
      if (!object.Equals(entityType.Identifier, ImplConstants.DmsEtProject)) {
        entity.SetAttributeValueBySourceName("nordaza.dms:ArchiveId", ProjectModelItem.ArchiveId);
        // A project without owner leaves the entity's owner id untouched rather than writing null.
        if (ProjectModelItem.OwnerId != null) {
          entity.SetAttributeValueBySourceName("nordaza.dms:OwnerId", ProjectModelItem.OwnerId);
        }
        entity.SetAttributeValueBySourceName(ImplConstants.DmsPtProjectId, ProjectModelItem.Identifier);
      }

      return entity;
    }

    /// <summary>
    /// Returns the stored entity of every entity part, for Export. Loading to Entity level brings
    /// all part types in, and pending changes are written first so the returned entities match the
    /// in-memory parts.
    /// </summary>
    internal System.Collections.ICollection GetDmsEntities() {
      Load(LoadLevel.Entity);
      if (IsModified) {
        Write();
      }
      ArrayList entities = new ArrayList();
      foreach (KeyValuePair<string, IDictionary<string, IProjectPart>> p in projectObjectMaps) {
        IDictionary<string, IProjectPart> projectObjectMap = p.Value;
        foreach (IProjectPart projectObject in projectObjectMap.Values) {
          IEntityProjectObject projectEntity = projectObject as IEntityProjectObject;
          // A map whose first part is not an entity part is skipped whole, relying on each map
          // holding parts of one implementation type.
          if (projectEntity == null) break;
          entities.Add(projectEntity.Entity);
        }
      }
      return entities;
    }
#pragma warning restore 108

    /// <summary>
    /// Import steps, in order: load, import each table type, import the desktop and form entity
    /// types, parse, fix references, and drop stale access entries. Each Import... call also
    /// disposes existing parts of that type that the XML does not contain, so the project ends up
    /// mirroring the transport file.
    /// </summary>
    private void Import(System.Xml.XmlNode xmlTransportNode, System.Xml.XmlNode xmlProject, bool keepAcls) {
      // Entity level makes every existing part visible, so parts missing from the XML can be found
      // and deleted.
      Load(LoadLevel.Entity); // project existencial issue

      foreach (ProjectObjectInfo projectObject in projectObjectInfo) {
        // With keepAcls the two administration types are not imported at all, so their existing
        // parts are neither replaced nor deleted.
        if (keepAcls && (
          object.Equals(projectObject.ObjectType, ImplConstants.DmsEtAdministrationUserGroupInfo) || 
          object.Equals(projectObject.ObjectType, ImplConstants.PrjOtAdministrationAcl))) {
          // skip administration acls of the new project to keep them if required (keepAcls)
        } else {
          ImportProjectObjects(projectObject.ObjectType, xmlTransportNode, xmlProject);
        }
      }

      // load desktop related stuff
      ImportProjectEntities(ImplConstants.DmsEtDocuLinkView, xmlTransportNode, xmlProject);
      // Same steps as for the table types, but the ProjectObjectInfo for each desktop entity type
      // is registered on demand first.
      ImportProjectEntities(ImplConstants.DmsEtADCProperties, xmlTransportNode, xmlProject);
      ImportProjectEntities(ImplConstants.DmsEtDocRouting, xmlTransportNode, xmlProject);
      ImportProjectEntities(ImplConstants.DmsEtGUIConfig, xmlTransportNode, xmlProject);
      ImportProjectEntities(ImplConstants.DmsEtLocalizationInfo, xmlTransportNode, xmlProject);

      // load attributes
      ImportProjectEntities(ImplConstants.DmsEtForm, xmlTransportNode, xmlProject);

      // Raises every type to Parsed level after the import, so dependent types are read again from
      // the newly imported data.
      Load(LoadLevel.Parsed);

      // Clears user group mappings whose entity type no longer exists after the import.
      UpdatePrjReferences();

      // remove outdated access control entries
      {
        ICollection<IProjectPart> userGroupPermissionProfileCollection =
          GetProjectObjectImpls(ImplConstants.DmsEtRecordTypeUserGroupInfo);
        if (userGroupPermissionProfileCollection != null && userGroupPermissionProfileCollection.Count > 0) {
          // A mapping is cleared when either its entity type or its user group is gone from the
          // project. Clear is applied to the mapping part rather than deleting it from the map
          // here.
          foreach (PermissionProfileProjectUserGroupMappingInternal userGroupPermissionProfile in userGroupPermissionProfileCollection) {
            if (null == GetProjectEntityType(userGroupPermissionProfile.RecordTypeId)) {
              userGroupPermissionProfile.Clear();
              continue;
            }
            if (null == GetProjectUserGroup(userGroupPermissionProfile.UserGroupId)) {
              userGroupPermissionProfile.Clear();
              continue;
            }
          }
        }
      }
    }

    /// <summary>
    /// Brings a transport XML tree into this project. An input without an Entities child is ignored
    /// without error, and input with an Entities child but no project record throws a
    /// CafeException.
    /// </summary>
    public void Import(System.Xml.XmlNode xmlProjectEntities, bool mapUserIds, bool keepAcls) {
      if (xmlProjectEntities == null)
        throw new System.ArgumentNullException("xmlProjectEntities");

      System.Xml.XmlNode xmlTransportNode = DmsXml.GetChildElement(xmlProjectEntities, ImplConstants.XmlTagEntities);

      if (xmlTransportNode != null) {
        System.Xml.XmlElement xmlProject = DmsXml.GetEntityElement(xmlTransportNode, ImplConstants.DmsEtProject);
        if (xmlProject != null) {
          this.importProjectTransportFormatVersion = DmsXml.GetProperty(xmlProject, ImplConstants.DmsPtProjectFormatVersion);
          // The version stored just above stays set even when this check rejects the file.
          if (! IsXmlImportable(xmlProject)) {
            throw new System.NotImplementedException(
              string.Format("cannot import project of incompatible format {0}.", this.importProjectTransportFormatVersion));
          }

          // For an existing project, ACL nodes are cut from the incoming XML, so the target keeps
          // its own ACLs. For a newly created project the nodes stay, because they come in with
          // the project creation.
          if (keepAcls && !IsNewlyCreated) {  // are done by new project creation !
            DeleteXmlNodes(xmlProjectEntities, aclNodeNames);
          }

          // Transport files carry user and group names, and this block turns them into the ids of
          // the current directory before import. The principals table is shared by both passes, so
          // a name resolved in the group pass is not looked up again for users.
          if (mapUserIds) {
            AlraVia.Customization.UserManagement.UserManagementDirectory.ObjectTypeInfo[] infos = null;
            System.Collections.Hashtable principals = new System.Collections.Hashtable();
            System.Collections.ICollection userGroupIds = TransportXml.CollectPropertyValues(xmlProjectEntities, TransportXml.groupCollectPropSpecs, principals);
            if (userGroupIds.Count > 0) {
              if (infos == null) {
                // The directory's object type list is copied at most once per import, and only if
                // some name needs resolving.
                infos = new AlraVia.Customization.UserManagement.UserManagementDirectory.ObjectTypeInfo[Directory.ObjectTypes.Count];
                Directory.ObjectTypes.CopyTo(infos, 0);
              }
              bool done = GetUserGroupIds(userGroupIds, principals, infos);
              // If any group name could not be resolved, properties left with a null value are
              // removed from the XML instead of being imported empty.
              if (!done) {
                TransportXml.DeleteNullValueNodes(xmlProjectEntities, TransportXml.groupReplacePropSpecs, principals);
              }
            }
            System.Collections.ICollection userIds = TransportXml.CollectPropertyValues(xmlProjectEntities, TransportXml.userCollectPropSpecs, principals);
            if (userIds.Count > 0) {
              if (infos == null) {
                infos = new AlraVia.Customization.UserManagement.UserManagementDirectory.ObjectTypeInfo[Directory.ObjectTypes.Count];
                Directory.ObjectTypes.CopyTo(infos, 0);
              }
              // Unresolved user names stay in principals with a null value; the user pass ignores
              // the returned flag.
              GetUserGroupIds(userIds, principals, infos);
            }
            if (principals.Count > 0)
              TransportXml.ReplacePropertyValues(xmlProjectEntities, TransportXml.userGroupReplacePropSpecs, principals);
          }

          // The XML handed on may have been changed above by node removal and name-to-id
          // replacement.
          Import(xmlProjectEntities, xmlProject, keepAcls);
        } else {
          throw new AlraVia.Cafe.Exceptions.CafeException("Project component '" + ImplConstants.DmsEtProject + "' not found in XML node '" + xmlProjectEntities.Name + "'.", CafeExceptionOptions.CONFIGURATION_ERROR);
        }
      }
    }

    /// <summary>
    /// Writes one trace line with the type name, the names, the code page and the Windows code page
    /// of the given encoding.
    /// </summary>
    private void TraceEncoding(string name, System.Text.Encoding encoding) {
      System.Diagnostics.Trace.WriteLine(string.Format("{0}: {1}, {2}, {3}, {4}, {5}, {6}, {7}", name,
        encoding.GetType().Name, encoding.EncodingName, encoding.HeaderName, encoding.BodyName, encoding.WebName, encoding.CodePage, encoding.WindowsCodePage));
    }

    /// <summary>
    /// Writes every entity of the project into the given node and then reshapes the result for
    /// transport. It sets the transport version on the project record, strips access rights,
    /// removes empty sections, rewrites archive, owner and entity ids, and optionally turns numeric
    /// user ids into names. If the project has no entities, nothing is written at all.
    /// </summary>
    public void Export(System.Xml.XmlNode xmlProjectEntities, bool mapUserIds) {
      if (xmlProjectEntities == null)
        throw new System.ArgumentNullException("xmlProjectEntities");

      CustomizationTransporterInternal tf =
        new CustomizationTransporterInternal(CustomizationContext.CustomizationModel);
      // we explicitly don't want to modify following properties
      tf.SetPropertyMapping(ImplConstants.DmsPtProjectFormatVersion, null);
      tf.SetPropertyMapping(ImplConstants.DmsPtFullCompatibleVersions, null);

      // GetDmsEntities may call Write, so exporting a modified project stores it first.
      System.Collections.ICollection entities = GetDmsEntities();

      if (entities != null && entities.Count > 0) {
        tf.SetNameSpaces(xmlProjectEntities);
        foreach (IEntity entity in entities) {
          tf.WriteXml(entity, xmlProjectEntities);
        }
        {
          // The nested blocks only scope the section lookups; each lookup returns the section
          // element that the writes above may have created.
          XmlElement xmlAcl = DmsXml.GetChildElement(xmlProjectEntities, ImplConstants.XmlTagACLs);
          {
            XmlElement xmlPrimitives = DmsXml.GetChildElement(xmlProjectEntities, ImplConstants.XmlTagPrimitiveTypes);
            {
              XmlElement xmlEntities = DmsXml.GetChildElement(xmlProjectEntities, ImplConstants.XmlTagEntityTypes);
              {
                XmlElement xmlRelations = DmsXml.GetChildElement(xmlProjectEntities, ImplConstants.XmlTagRelationTypes);
                {
                  XmlElement xmlEntityRecords = DmsXml.GetChildElement(xmlProjectEntities, ImplConstants.XmlTagEntities);
                  {
                    XmlElement xmlProjectRecords = DmsXml.GetChildElement(xmlProjectEntities, ImplConstants.XmlTagFolders);

                    XmlElement xmlProjectRecord = DmsXml.GetEntityElement(xmlEntityRecords, ImplConstants.DmsEtProject);
                    {
                      // make it editable in the target repository
                      DmsXml.SetProperty(xmlProjectRecord, ImplConstants.DmsPtProjectFormatVersion,
                        ImplConstants.DmsPvTransportFormatCurrentVersion, false);

                      // The compatible version list written here is the transport one, so
                      // IsXmlImportable on the target side can accept the file.
                      DmsXml.SetListValues(xmlProjectRecord, ImplConstants.DmsPtFullCompatibleVersions,
                        ImplConstants.DmsPvTransportFormatCurrentCompatibleVersions, false);

                      // Only ACL nodes are cut; administration user group info nodes stay in the
                      // export.
                      DeleteXmlNodes(xmlProjectEntities, accessRightNodeNames);

                      // Sections that ended up empty are dropped from the transport tree.
                      DmsXml.RemoveEmptyNode(xmlAcl);
                      DmsXml.RemoveEmptyNode(xmlPrimitives);
                      DmsXml.RemoveEmptyNode(xmlEntities);
                      DmsXml.RemoveEmptyNode(xmlRelations);
                      DmsXml.RemoveEmptyNode(xmlEntityRecords);
                      DmsXml.RemoveEmptyNode(xmlProjectRecords);
                      // Each of the three calls collects the values named by the first spec list
                      // and rewrites the properties named by the second spec list from them. This
                      // is applied to archive ids, owner ids and entity ids in turn.
                      CollectAndDeletePropertyValues(xmlProjectEntities,
                        TransportXml.archiveIdCollectPropSpecs, TransportXml.archiveIdReplacePropSpecs);
                      CollectAndDeletePropertyValues(xmlProjectEntities,
                        TransportXml.ownerIdCollectPropSpecs, TransportXml.ownerIdReplacePropSpecs);
                      CollectAndDeletePropertyValues(xmlProjectEntities,
                        TransportXml.entityIdCollectPropSpecs, TransportXml.entityIdReplacePropSpecs);

                      if (mapUserIds) {
                        // Runs last so all numeric user and group ids still present in the tree
                        // become fully qualified names.
                        ReplaceUserGroupNumbers(xmlProjectEntities);
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Collects the property values of the currently specified property set and replaces those values within the current specified xmlNode.
    /// </summary>
    /// <param name="xmlTransportNode"></param>
    /// <param name="collectPropSpecs"></param>
    /// <param name="replacePropSpecs"></param>
    private static void CollectAndDeletePropertyValues(System.Xml.XmlNode xmlTransportNode,
      TransportXml.PropSpec[] collectPropSpecs,
      TransportXml.PropSpec[] replacePropSpecs) {
      // One table serves both steps: values found through collectPropSpecs are the lookup table
      // that ReplacePropertyValues applies through replacePropSpecs. A fresh table per call keeps
      // the three export passes apart.
      System.Collections.Hashtable collectedValues = new System.Collections.Hashtable();

      TransportXml.CollectPropertyValues(xmlTransportNode, collectPropSpecs, collectedValues);
      TransportXml.ReplacePropertyValues(xmlTransportNode, replacePropSpecs, collectedValues);
    }


    /// <summary>
    /// Sets the project from the given XmlNode.
    /// </summary>
    /// <param name="xmlNode"></param>
    /// <exception cref="InvalidOperationException"></exception>
    public void SetProjectTransportXml(System.Xml.XmlNode xmlNode) {
      // Plain import: names are not mapped to ids and incoming ACL nodes are not stripped.
      Import(xmlNode, false, false);
    }

    /// <summary>
    /// Returns an XmlNode representing the project
    /// </summary>
    /// <returns></returns>
    /// <exception cref="InvalidOperationException"></exception>
    public System.Xml.XmlNode GetProjectTransportXml() {
      // The element is created on a fresh document but never appended to it, so the returned node
      // has no parent while its OwnerDocument is that document.
      System.Xml.XmlDocument document = new System.Xml.XmlDocument();
      System.Xml.XmlNode xmlNode = document.CreateElement("ProjectEntities");
      // Export without user id mapping, so numeric ids stay in the returned tree.
      Export(xmlNode, false);
      return xmlNode;
    }

    private static void DeleteXmlNodes(System.Xml.XmlNode xmlNode, string[] xmlNodeNames) {
      // Hashtable.Add throws ArgumentException if a name is listed twice in xmlNodeNames.
      System.Collections.IDictionary nameDict = new System.Collections.Hashtable();
      foreach (string nodeName in xmlNodeNames) {
        nameDict.Add(nodeName, nodeName);
      }
      DeleteXmlNodes(xmlNode, nameDict);
    }

    /// <summary>
    /// Walks the element tree depth first. A child whose name is in nameDict is removed together
    /// with everything below it and is not searched further; any other child is searched
    /// recursively.
    /// </summary>
    private static void DeleteXmlNodes(System.Xml.XmlNode xmlNode, System.Collections.IDictionary nameDict) {
      System.Collections.ICollection childs = DmsXml.GetChildElements(xmlNode);

      if (childs != null && childs.Count >= 0) {
        foreach (System.Xml.XmlNode xmlChild in childs) {
          if (nameDict.Contains(xmlChild.Name)) {
            xmlChild.ParentNode.RemoveChild(xmlChild);
          } else {
            DeleteXmlNodes(xmlChild, nameDict);
          }
        }
      }
    }

    /// <summary>
    /// Resolves textual user or group names to directory ids, filling principals. Names starting
    /// with '-' or a digit are taken as numeric ids and rejected with InvalidOperationException; an
    /// empty name makes identifier[0] throw IndexOutOfRangeException. Returns false when at least
    /// one name could not be resolved.
    /// </summary>
    private static bool GetUserGroupIds(System.Collections.ICollection identifiers, System.Collections.Hashtable principals, AlraVia.Customization.UserManagement.UserManagementDirectory.ObjectTypeInfo[] infos) {
      bool high = true;
      foreach (string identifier in identifiers) {
        // A name stored with a null value by an earlier failed lookup reads as null here too, so
        // it is looked up again.
        if (principals[identifier] == null) {
          if ((identifier[0] == '-') || (identifier[0] >= '0' && identifier[0] <= '9')) {
            throw new System.InvalidOperationException(string.Format("Textual user name or user group name expected: {0}", identifier));
          }
          AlraVia.Customization.UserManagement.Principal pinfo = Directory.CheckUserOrGroup(identifier, Directory.DefaultDomain, infos);
          if (pinfo == null) {
            // Keeps the unresolved name in the table with a null value; DeleteNullValueNodes
            // relies on such entries.
            principals[identifier] = null;
            high = false;
          } else {
            principals[identifier] = pinfo.Id;
          }
        }
      }
      return high;
    }


    /// <summary>
    /// Replaces the numeric user- and user group identifiers with the
    /// textual ones
    /// </summary>
    /// <param name="rootElement">root element to start with</param>
    /// <exception cref="InvalidOperationException">
    /// If an identifier is not numeric
    /// </exception>
    private static void ReplaceUserGroupNumbers(System.Xml.XmlNode rootElement) {
      // Export counterpart of GetUserGroupIds: every numeric id in the tree becomes a fully
      // qualified name. An id must start with '-' or a digit, so "-5" and "42" pass while "a1"
      // throws. Convert.ToInt64 still throws FormatException for text like "4x". An id whose
      // directory name is unknown stops the export with a CafeException.
      System.Collections.ICollection userOrGroupIdentifiers =
        TransportXml.GetUserOrGroupIdentifiers(rootElement);
      System.Collections.Hashtable principals = new System.Collections.Hashtable();
      foreach (string userOrGroupIdentifier in userOrGroupIdentifiers) {
        if (userOrGroupIdentifier[0] != '-') {
          if (userOrGroupIdentifier[0] < '0' || userOrGroupIdentifier[0] > '9') {
            throw new System.InvalidOperationException(string.Format("Numeric user or user group identifier expected: {0}", userOrGroupIdentifier));
          }
        }
        string name = GetUserOrGroupName(System.Convert.ToInt64(userOrGroupIdentifier));
        if (AlraVia.Customization.UserManagement.UserManagementUtil.IsUnknownFullQualifiedName(name)) {
          throw new AlraVia.Cafe.Exceptions.CafeException(string.Format(
            "There was an unknown user or user group detected: {0}.\r\n" +
            "Check the administrative permissions and user groups of the project and delete all unknown users or user groups.",
            userOrGroupIdentifier), CafeExceptionOptions.CONFIGURATION_ERROR);
        }
        principals[userOrGroupIdentifier] = name;
      }
      // Replacement happens only after every id resolved, so a failure leaves the tree unchanged.
      TransportXml.ReplacePropertyValues(rootElement, TransportXml.userGroupReplacePropSpecs, principals);
    }

    /// <summary>
    /// Returns null when the directory has no principal for the id.
    /// </summary>
    private static string GetUserOrGroupName(long id) {
      AlraVia.Customization.UserManagement.Principal pl = Directory.GetPrincipal(id);
      if (pl != null) {
        return AlraVia.Customization.UserManagement.UserManagementUtil.BuildFullQualifiedName(pl);
      }
      return null;
    }

    /// <summary>
    /// Directory lookup by name; 0 stands for not found.
    /// </summary>
    private static long GetUserOrGroupNumber(string name, AlraVia.Customization.UserManagement.UserManagementDirectory.ObjectTypeInfo[] infos) {
      AlraVia.Customization.UserManagement.Principal pl = Directory.CheckUserOrGroup(name, Directory.DefaultDomain, infos);
      if (pl != null) {
        return pl.Id;
      }
      return 0;
    }

    private static AlraVia.Customization.UserManagement.UserManagementDirectory Directory {
      get {
        // Read on every access, so a change of the current directory takes effect on the next
        // lookup.
        return AlraVia.Customization.UserManagement.UserManagementService.CurrentDirectory;
      }
    }

    #endregion helper methods to work across other objects

    #region operations on typed objects in Project

    #region generic object access methods

    /// <summary>
    /// Use this method if an operation (e.g. Copy) with target in an earlier release of a Customization project
    /// is required.
    /// </summary>
    public bool IsConvertible {
      get {
        // True only when the project's version is the Barcelona version or is listed in the
        // all-versions list, and, in addition, the current format version equals the Lima
        // constant. Both checks compare plain constants, so the result depends only on the
        // project's stored version and on those constants.
        string projectFormatVersion = this.ProjectFormatVersion;
        string targetVersion = ImplConstants.DmsPvProjectFormatCurrentVersion;
        if (
             object.Equals(projectFormatVersion, ImplConstants.DmsPvProjectFormatBarcelonaVersion)
          || ListContainsValue(ImplConstants.DmsPvProjectFormatAllVersions, projectFormatVersion)
        ) {
          if (object.Equals(targetVersion, ImplConstants.DmsPvProjectFormatLimaVersion)) {
            return true;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// Use this method if an operation (e.g. Copy) with target in an earlier release of a Customization project
    /// is required.
    /// <b>Throws an exception if conversion is not possible</b>
    /// </summary>
    public void Convert() {
      // Converts the project in place to the current format version. It throws
      // ApplicationException when no branch matches, before any version property is touched.
      string projectFormatVersion = this.ProjectFormatVersion;
      string targetVersion = ImplConstants.DmsPvProjectFormatCurrentVersion;
      System.Collections.IList fullCompatibleVersions = this.FullCompatibleVersions;
      // From the Barcelona version to a current version equal to the Santos constant, the project
      // model is converted, the ACL on the project entity is copied into the administration ACL,
      // and each UI profile is converted.
      if (object.Equals(projectFormatVersion, ImplConstants.DmsPvProjectFormatBarcelonaVersion)
        && object.Equals(targetVersion, ImplConstants.DmsPvProjectFormatSantosVersion)
      ) {
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        projectModel.Convert();

        ((AdminACLInternal)AdminACL).ImportAcl(projectModel.Entity);

        foreach (UIProfileInternal uiProfile in GetUIProfiles()) {
          uiProfile.Convert();
        }
      } else if (ListContainsValue(ImplConstants.DmsPvProjectFormatAllVersions, projectFormatVersion)
        && object.Equals(targetVersion, ImplConstants.DmsPvProjectFormatLimaVersion)
      ) {
        // nothing special to do because barcelona, santos and lima have the same structure
      } else {
        throw new System.ApplicationException (
            string.Format("cannot convert version {0} to version {1}.", projectFormatVersion, targetVersion));
      }
      {
        // Sets both version properties together. If either setter throws, both are restored to
        // their values from before the call. Changes made by the structural conversion above are
        // not rolled back.
        bool success = false;
        try {
          FullCompatibleVersions = new System.Collections.ArrayList(ImplConstants.DmsPvProjectFormatCurrentCompatibleVersions);
          ProjectFormatVersion = targetVersion;
          success = true;
        } finally {
          if (!success) { // roll back
            FullCompatibleVersions = fullCompatibleVersions;
            ProjectFormatVersion = projectFormatVersion;
          }
        }
      }
    }

    /// <summary>
    /// Cache entities stored in the project and all the otherwise existing entities of the project
    /// </summary>
    private void CacheProjectRecords(bool getProjectParts) {
      // Builds entitiesMap once: one empty list for each project part entity type known to the
      // edit context, plus a list holding the project entity. Part entities are added only when
      // getProjectParts is true. An entity whose type is not among the keys makes the dictionary
      // indexer throw KeyNotFoundException.
      if (entitiesMap == null) {
        // create the entities map of pre-customized model entity types
        ProjectModelInternal projectProject = (ProjectModelInternal)GetProjectObjectImpl(ImplConstants.DmsEtProject, null);
        entitiesMap = new Dictionary<string, ICollection<IEntity>>();
        foreach (string entityIdentifier in customizationModel.EditContext.ProjectPartEntityTypeIdentifiers) {
          entitiesMap.Add(entityIdentifier, new List<IEntity>());
        }
        // The project's own entity type gets its list even if the edit context does not name it as
        // a part type.
        entitiesMap.Add("nordaza.Customization:Project", new List<IEntity>());
        // fill the map with entities existing prior to the customization project
        IEntity projectEntity = projectProject.Entity;
        ICollection<IEntity> frp = entitiesMap["nordaza.Customization:Project"];
        frp.Add(projectEntity);
        if (getProjectParts) {
          // fill the map with entities of the project
          foreach (IEntity projectEntityType in customizationModel.EditContext.GetProjectEntities(ProjectId, false, true)) {
            ICollection<IEntity> typedEntity = entitiesMap[projectEntityType.EntityTypeIdentifier];
            typedEntity.Add(projectEntityType);
          }
        }
      }
    }

    /// <summary>
    /// Get entities which were stored in the project
    /// </summary>
    private ICollection<IEntity> GetProjectRecords(string entityTypeIdentifier) {
      // On the first call the map built by the constructor, which holds only the project entity,
      // is discarded and rebuilt with all part entities; later calls read the cache. An identifier
      // with no key returns null.
      ICollection<IEntity> foundEntities = null;
      if (!projectPartsCached) {
        entitiesMap = null;
        CacheProjectRecords(true);
        projectPartsCached = true;
      }
      entitiesMap.TryGetValue(entityTypeIdentifier, out foundEntities);
      return foundEntities;
    }

    public bool KnowsEntity(string identifier) {
      // Returns true at once for the project's own id; any other id is looked up among the
      // project's stored entities.
      bool retval = (identifier == ProjectId);
      if (! retval) {
        // search the entities of the project
        foreach (IEntity projectEntityType in customizationModel.EditContext.GetProjectEntities(ProjectId, true, false)) {
          string foundIdentifier = (string)projectEntityType.GetAttributeValueBySourceName("nordaza.dms:Id");
          if (foundIdentifier == identifier) {
            retval = true;
            break;
          }
        }
      }
      return retval;
    }

    /// <summary>
    /// Changes the Identifier in the project
    /// </summary>
    /// <param name="newObj"></param>
    /// <param name="idName"></param>
    /// <param name="oldId"></param>
    /// <param name="newId"></param>
    private void IdentifierChangedHandler(IPropertySetInternal newObj, string idName, object oldId, object newId) {
      // Keeps references in step when an entity type, entity container type or property type
      // changes its id. It does nothing when the old id is null or when no new id can be found.
      // Without a new id it reads the object's current id property. The type checks run in order
      // and only the first matching branch runs.
      if (oldId == null) {
        return;
      }
      if (newId == null) {
        newId = (string)newObj.getProperty(idName);
      }
      if (newId == null) {
        return;
      }

      // Equal ids, compared with EqualsSave, need no renaming.
      if (!PropertyHandler.EqualsSave(oldId, newId)) {
        if (newObj is IEntityContainerTypeInternal) {
          // rename name of referenced Cafe container type within cus:gui_profile in all profile settings
          ICollection<IProjectPart> profiles = GetProjectObjectImpls(ImplConstants.DmsEtGUIProfile);
          foreach (UIProfileInternal profile in profiles) {
            profile.RenameProfileSetting(SettingType.EntityContainer, (string)oldId, (string)newId);
          }
        } else if (newObj is IEntityType) {
          // update identifier in project
          ProjectEntityTypeInternal projectEntityType = (ProjectEntityTypeInternal)GetProjectEntityType((string)oldId);
          if (projectEntityType != null) {
            projectEntityType.Identifier = (string)newId;
          }
          // rename name of referenced Cafe entity type within cus:gui_profile in all profile settings
          ICollection<IProjectPart> profiles = GetProjectObjectImpls(ImplConstants.DmsEtGUIProfile);
          foreach (UIProfileInternal profile in profiles) {
            profile.RenameProfileSetting(SettingType.EntityType, (string)oldId, (string)newId);
          }
        } else if (newObj is IPropertyType) {
          // rename name of referenced Cafe property type within cus:gui_profile in all profile settings
          ICollection<IProjectPart> profiles = GetProjectObjectImpls(ImplConstants.DmsEtGUIProfile);
          foreach (UIProfileInternal profile in profiles) {
            // Property types are renamed both in profile settings and in dialog fields.
            profile.RenameProfileSetting(SettingType.PropertyType, (string)oldId, (string)newId);
            profile.RenameDialogField ((string) oldId, (string) newId);
          }
        }
      }
    }

    /// <summary>
    /// Changes registration for changed identifier
    /// </summary>
    /// <param name="newObj"></param>
    /// <param name="oldId"></param>
    /// <param name="newId"></param>
    private void IdValuesChangedHandler(IProjectPart newObj, string oldId, string newId) {
      // Re-keys a part after its id values change. For example, a part renamed from "A" to "B" is
      // removed under "A" and stored under "B". Renaming onto an id that another part already
      // holds throws ArgumentException and leaves the map unchanged. A part whose old id is not a
      // key in its map is ignored.
      if (oldId == null) {
        return;
      }
      if (newId == null) {
        // Without an explicit new id, the part's current id values are turned into the key.
        newId = ProjectPart.IdString(newObj.IdValues);
      }
      if (newId == null) {
        return;
      }

      IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[newObj.ProjectObjectInfo.ObjectType];
      if (projectObjectMap != null && projectObjectMap.ContainsKey(oldId)) {
        if (!PropertyHandler.EqualsSave(oldId, newId)) {
          if (projectObjectMap.ContainsKey(newId)) {
            throw new System.ArgumentException(string.Format("tried to rename object {1} of type {0} to an already existing name {2}.",
                                                newObj.GetType().Name, oldId, newId));
          }
          projectObjectMap.Remove(oldId);
          projectObjectMap[newId] = newObj;
        } else {
          // Same id: the entry is stored again under that id.
          projectObjectMap[newId] = newObj;
        }
      }
    }

    /// <summary>
    /// Isolates the project entity from the underlying implementation repository object
    /// </summary>
    /// <param name="disposeObj"></param>
    private void DisposedHandler(IProjectPart disposeObj) {
      // Takes a disposed part out of its map and stops watching it. The project model is never
      // removed, so the project keeps its anchor part even when disposed.
      if (disposeObj is ProjectModelInternal) { // prohibit to remove the project from the projects map anytime
        return;
      }

      string id = ProjectPart.IdString(disposeObj.IdValues);
      IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[disposeObj.ProjectObjectInfo.ObjectType];
      // The part's id must be a key of the map, otherwise the indexer throws KeyNotFoundException.
      // An entry that holds a different instance with the same id is left alone.
      IProjectPart projectObject = projectObjectMap[id];
      if (projectObject == disposeObj) {
        PropertyHandler.DeregisterPropertyChangedHandler(ObjectChangedHandler, disposeObj);
        projectObjectMap.Remove(id);
      }
    }

    /// <summary>
    /// Does manipulation of registrations on property changes of project entities
    /// </summary>
    /// <param name="propertySet"></param>
    /// <param name="key"></param>
    /// <param name="oldVal"></param>
    private void ObjectChangedHandler(IPropertySetInternal propertySet, string key, object oldVal) {
      // Central change hook registered on every part. An id-values change re-keys the part, a
      // disposed flag removes it, an Id change on entities renames references, and any change on
      // an administration ACE marks the ACL as changed. Every change is then forwarded to this
      // project's own listeners, whatever its key.
      if (propertySet is IProjectPart) {
        if (ImplConstants.PrjPtIdValues.Equals(key)) {
          // The old value is the previous id values array, turned into the old key string for the
          // map lookup.
          IdValuesChangedHandler((IProjectPart)propertySet, ProjectPart.IdString((object[])oldVal), null);
        } else if (ImplConstants.PrjPtDisposed.Equals(key)) {
          DisposedHandler((IProjectPart)propertySet);
        }
      }
      if (propertySet is IEntity || propertySet is IEntityInternal) {
        if ("nordaza.dms:Id" == key) {
          IdentifierChangedHandler(propertySet, key, oldVal, null);
        }
      }
      if (propertySet is AdminACEInternal) {
        aclChanged = true;
      }

      FirePropertyChangedEvent(propertySet, key, oldVal);
    }

    #endregion generic object access methods


    #region operations on Project

    /// <summary>
    /// Plain file name; DmsXml.FindXmlDocument decides where it is searched.
    /// </summary>
    internal static String GetXmlTemplateFileName() {
      return "ProjectTemplate.xml";
    }

    public System.Xml.XmlNode XmlTemplate {
      get {
        // Loaded on first access only. If the template has no root element with the expected tag,
        // the cache stays null and the next access reads the file again.
        if (this.xmlTemplate == null) {
          XmlDocument xmldocument = DmsXml.FindXmlDocument(GetXmlTemplateFileName());
          this.xmlTemplate = xmldocument[ImplConstants.XmlTagRoot];
        }
        return this.xmlTemplate;
      }
    }


    /// <summary>
    /// Sets the project from the given XmlNode.
    /// </summary>
    /// <param name="xmlNode"></param>
    /// <exception cref="NotImplementedException"></exception>
    public virtual void SetProjectModelXml(System.Xml.XmlNode xmlNode, string strVersion) {
      // The current version is read as is. The Barcelona version is first converted through the
      // project model, which also reads the desktop link flag from the node. Any other version
      // throws NotImplementedException before anything is read.
      if (!object.Equals(strVersion, ImplConstants.DmsPvProjectFormatCurrentVersion)
        ) { // Convert from older descriptions if necessary
        if (object.Equals(strVersion, ImplConstants.DmsPvProjectFormatBarcelonaVersion)) {
          ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
          projectModel.SetDesktopLinkEnabledFromXml(xmlNode, strVersion);
          projectModel.ConvertXml(xmlNode, strVersion, ImplConstants.DmsPvProjectFormatCurrentVersion);
        } else {
          throw new System.NotImplementedException (
              string.Format("cannot set xml rendition for incompatible version {0}.", strVersion));
        }
      }

      // otherwise read in the standard format
      SetProjectXml(ImplConstants.DmsEtProject, null, xmlNode, false);
    }

    /// <summary>
    /// Returns an XmlNode which contains the project data in XML format
    /// </summary>
    /// <returns></returns>
    /// <exception cref="InvalidOperationException"></exception>
    virtual public System.Xml.XmlNode GetProjectModelXml() {
      ProjectModelInternal projectModel =
        (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
      // MakeProjectObjectImpl creates a project model first if none is in the map, so a result is
      // always returned.
      return projectModel.GetXmlNode();
    }


    /// <summary>
    /// Update after other entities were loaded
    /// </summary>
    private void UpdatePrjReferences() {
      UpdateProjectEntityTypeReferences();
    }

    #endregion operations on Project
    #endregion operations on typed objects in Project


    #region ProjectModel

    #region private and global properties

    /// <summary>
    /// Identifier of this class maps to the display identifier of the wrapped project, while
    /// ProjectId below maps to its Identifier. getProperty and setProperty follow the same split:
    /// the project name property goes to Identifier, the id properties go to ProjectId.
    /// </summary>
    public override string Identifier {
      get => project.DisplayIdentifier;
      set => project.DisplayIdentifier = value;
    }
    public virtual string ProjectId {
      get => project.Identifier;
      set => project.Identifier = value;
    }

    public virtual bool AuditEnabled {
      get => project.AuditEnabled;
      set => project.AuditEnabled = value;
    }
    public virtual long AuditEvents {
      get => project.AuditEvents;
      set => project.AuditEvents = value;
    }

    public virtual bool DesktopLinkEnabled {
      get => project.DesktopLinkEnabled;
      set => project.DesktopLinkEnabled = value;
    }

    public virtual bool DocuLinkEnabled {
      get => project.DocuLinkFoldersEnabled;
      set => project.DocuLinkFoldersEnabled = value;
    }
    public virtual bool ExternalDataDictionariesEnabled {
      get => project.ExternalDataDictionariesEnabled;
      set => project.ExternalDataDictionariesEnabled = value;
    }

    /// <summary>
    /// Pass-through to the wrapped project, without loading. Convert and IsWorkable read and write
    /// these two properties directly.
    /// </summary>
    public System.Collections.IList FullCompatibleVersions {
      get => project.FullCompatibleVersions;
      set => project.FullCompatibleVersions = value;
    }
    public string ProjectFormatVersion {
      get => project.ProjectFormatVersion;
      set => project.ProjectFormatVersion = value;
    }

    /// <summary>
    /// Carried as a string. Write, GetIDOModelXml and IsWorkable compare it with "Enhanced",
    /// "Standard" or the matching constants.
    /// </summary>
    public virtual string ProjectType {
      get => project.ProjectTypeAsString;

      set => project.ProjectTypeAsString = value;
    }

    /// <summary>
    /// The version of the project of the last import.
    /// </summary>
    public string ImportProjectTransportFormatVersion {
      // Only Import changes this value; assignments through the setter are discarded.
      get {
        return this.importProjectTransportFormatVersion;
      }
      set {
      }
    }

    /// <summary>
    /// The version of export.
    /// </summary>
    public string ExportProjectTransportFormatVersion {
      get {
        // Always the current transport version constant; Export writes the same constant into the
        // project record.
        return ImplConstants.DmsPvTransportFormatCurrentVersion;
      }
    }

    /// <summary>
    /// Delivers true if in the tranport format versions the first given versions is older than the second.
    /// </summary>
    /// <param name="projectFormatVersion1"></param>
    /// <param name="projectFormatVersion2"></param>
    /// <returns></returns>
    public bool IsProjectFormatVersionLessThan(string projectFormatVersion1, string projectFormatVersion2) {
      // Compares two versions by their positions in the transport version list, so earlier in the
      // list counts as older. With the list [v1, v2, v3], (v1, v3) gives 0 < 2, true. An unknown
      // version counts as -1, so (unknown, v2) is true while (v2, unknown) and (unknown, unknown)
      // are false.
      int index1 = -1;
      int index2 = -1;
      for (int i = 0; i < ImplConstants.DmsPvTransportFormatCurrentVersions.Length; i++) {
        string transportFormatCurrentVersion = ImplConstants.DmsPvTransportFormatCurrentVersions[i];
        if (-1 == index1) {
          if (projectFormatVersion1 == transportFormatCurrentVersion) {
            index1 = i;
          }
        }
        if (-1 == index2) {
          if (projectFormatVersion2 == transportFormatCurrentVersion) {
            index2 = i;
          }
        }
      }
      return index1 < index2;
    }

    #endregion private and global properties


    /// <summary>
    /// Adds a version to the compatible list only if it is missing. The rebuilt list takes the
    /// Hashtable key order, so the original order of the versions is not kept. An empty or null
    /// list becomes a one-element list.
    /// </summary>
    private void AddFullCompatibleVersion(string strVersion) {
      System.Collections.IList versions = this.FullCompatibleVersions;
      if (versions != null && versions.Count > 0) {
        System.Collections.IDictionary dict = new System.Collections.Hashtable();
        foreach (string version0 in versions) {
          dict[version0] = version0;
        }
        if (!dict.Contains(strVersion)) {
          dict.Add(strVersion, strVersion);
          this.FullCompatibleVersions = new System.Collections.ArrayList(dict.Keys);
        }
      } else {
        this.FullCompatibleVersions = new System.Collections.ArrayList(new string[] { strVersion });
      }
    }

    /// <summary>
    /// Null is treated as an empty list. Items are compared with object.Equals, so strings match by
    /// value.
    /// </summary>
    private static bool ListContainsValue(System.Collections.IEnumerable list, object obj) {
      if (list != null) {
        foreach (object v in list) {
          if (object.Equals(v, obj))
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Return true, if the project is workable with this library version.
    /// Otherwise, if the project has been created by an older version of the library
    /// it may be necessary to convert it, see Convert().
    /// </summary>
    public bool IsWorkable {
      // Accepted when the stored format version is one of the current versions, or when it is the
      // Barcelona version on a Standard project, or when the compatible list contains the current
      // version. Write refuses to store the project in every other case.
      get {
        string projectFormatVersion = this.ProjectFormatVersion;
        if (ListContainsValue(ImplConstants.DmsPvProjectFormatCurrentVersions, projectFormatVersion)) {
          return true;
        }
        string projectType = this.ProjectType;
        if (object.Equals(projectFormatVersion, ImplConstants.DmsPvProjectFormatBarcelonaVersion)
          && object.Equals(projectType, AlraVia.Customization.Lib.Constants.Project.Type.Standard)) {

          return true;
        }
        IEnumerable fullCompatibleVersions = this.FullCompatibleVersions;
        if (ListContainsValue(fullCompatibleVersions, ImplConstants.DmsPvProjectFormatCurrentVersion)) {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// The wrapped project object itself; several properties read it directly without loading
    /// parts.
    /// </summary>
    public IProject ProjectModelItem { get => project; }

    private static bool IsXmlImportable(System.Xml.XmlNode xmlProject) {
      // Importable when the transport file is compatible with the current transport version, or
      // when TransportFormatVersion of its project record equals the Santos constant.
      if (IsXmlCompatible(xmlProject, ImplConstants.DmsPtProjectFormatVersion, ImplConstants.DmsPtFullCompatibleVersions,
          ImplConstants.DmsPvTransportFormatCurrentVersion, ImplConstants.DmsPvTransportFormatCurrentVersions
        )) {
        return true;
      }
      if (object.Equals(TransportFormatVersion(xmlProject), AlraVia.Customization.Lib.Impl.ImplConstants.DmsPvProjectFormatSantosVersion)) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Same three rules as IsWorkable, applied to the property values of a project record in XML,
    /// with the property names and the version list given by the caller.
    /// </summary>
    private static bool IsXmlWorkable(System.Xml.XmlNode xmlProject, string formatVersionPropertyName, string compatibleVersionsPropertyName, 
                                            string currentVersion, System.Collections.IEnumerable formatVersions) {
      string projectFormatVersion = DmsXml.GetProperty(xmlProject, formatVersionPropertyName);
      if (ListContainsValue(formatVersions, projectFormatVersion)) {
        return true;
      }
      string projectType = DmsXml.GetProperty(xmlProject, AlraVia.Customization.Lib.Impl.ImplConstants.DmsPtProjectType);
      if (object.Equals(projectFormatVersion, AlraVia.Customization.Lib.Impl.ImplConstants.DmsPvProjectFormatBarcelonaVersion)
        && object.Equals(projectType, global::AlraVia.Customization.Lib.Constants.Project.Type.Standard)) {

        return true;
      }
      IEnumerable fullCompatibleVersions = DmsXml.GetListValues(xmlProject, compatibleVersionsPropertyName);
      if (ListContainsValue(fullCompatibleVersions, currentVersion)) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Compatible when the record's version equals the current transport version, is in the given
    /// list, or when its compatible list names the current version. string.CompareTo(null) returns
    /// a positive value, so a record without a version property fails the first check without
    /// throwing.
    /// </summary>
    private static bool IsXmlCompatible(System.Xml.XmlNode xmlProject, string formatVersionPropertyName, string compatibleVersionsPropertyName,
                                                  string currentTransportVersion, System.Array formatVersions) {
      string projectFormatVersion = DmsXml.GetProperty(xmlProject, formatVersionPropertyName);
      if (currentTransportVersion.CompareTo(projectFormatVersion) == 0) {
        return true;
      }
      if (ListContainsValue(formatVersions, projectFormatVersion)) {
        return true;
      }
      IEnumerable fullCompatibleVersions = DmsXml.GetListValues(xmlProject, compatibleVersionsPropertyName);
      if (ListContainsValue(fullCompatibleVersions, currentTransportVersion)) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Reports the Alicante transport version for any record that passes IsXmlWorkable against the
    /// Alicante versions, and the record's raw format version otherwise.
    /// </summary>
    internal static String TransportFormatVersion(System.Xml.XmlNode xmlProject) {
      if (IsXmlWorkable(xmlProject,
        ImplConstants.DmsPtProjectFormatVersion, ImplConstants.DmsPtFullCompatibleVersions,
          ImplConstants.DmsPvProjectFormatAlicanteVersion, ImplConstants.DmsPvProjectFormatAlicanteVersions)) {
        return ImplConstants.DmsPvTransportFormatAlicanteVersion;
      }
      return DmsXml.GetProperty(xmlProject, ImplConstants.DmsPtProjectFormatVersion);
    }

    /// <summary>
    /// This and the following string and bool properties forward to the property of the same name
    /// on ProjectModelInternal through reflection. The name comes from the accessor's own method
    /// name minus its four-character "get_" or "set_" prefix, so get_ApplicationURL looks up
    /// ApplicationURL. Renaming one side alone makes GetProperty return null and the call throw
    /// NullReferenceException.
    /// </summary>
    public virtual string ApplicationURL {
      get {
        // Parsed level brings the project model into the map; MakeProjectObjectImpl creates it if
        // it is still missing.
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        PropertyInfo pi = typeof(ProjectModelInternal).GetProperty(MethodInfo.GetCurrentMethod().Name.Substring(4),
                                                                            typeof(string));
        var retVal = pi.GetValue(projectModel, null);
        return (string)retVal;
      }
      set {
        // The setter loads and makes the project model the same way before writing through
        // reflection.
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        PropertyInfo pi = typeof(ProjectModelInternal).GetProperty(MethodInfo.GetCurrentMethod().Name.Substring(4),
                                                                            typeof(string));
        pi.SetValue(projectModel, value, null);
      }
    }

    /// <summary>
    /// Same reflection forwarding: the accessor name minus four characters names the
    /// ProjectModelInternal property.
    /// </summary>
    public virtual string AdminURL {
      get {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        PropertyInfo pi = typeof(ProjectModelInternal).GetProperty(MethodInfo.GetCurrentMethod().Name.Substring(4),
                                                                            typeof(string));
        var retVal = pi.GetValue(projectModel, null);
        return (string)retVal;
      }
      set {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        PropertyInfo pi = typeof(ProjectModelInternal).GetProperty(MethodInfo.GetCurrentMethod().Name.Substring(4),
                                                                            typeof(string));
        pi.SetValue(projectModel, value, null);
      }
    }

    /// <summary>
    /// Forwarded to the ProjectModelInternal property of the same name, found by reflection.
    /// </summary>
    public virtual string ApplicationRuntimeAccount {
      get {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        PropertyInfo pi = typeof(ProjectModelInternal).GetProperty(MethodInfo.GetCurrentMethod().Name.Substring(4),
                                                                            typeof(string));
        var retVal = pi.GetValue(projectModel, null);
        return (string)retVal;
      }
      set {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        PropertyInfo pi = typeof(ProjectModelInternal).GetProperty(MethodInfo.GetCurrentMethod().Name.Substring(4),
                                                                            typeof(string));
        pi.SetValue(projectModel, value, null);
      }
    }

    /// <summary>
    /// Forwarded to the ProjectModelInternal property of the same name, found by reflection.
    /// </summary>
    public virtual string ApplicationArchiveId {
      get {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        PropertyInfo pi = typeof(ProjectModelInternal).GetProperty(MethodInfo.GetCurrentMethod().Name.Substring(4),
                                                                            typeof(string));
        var retVal = pi.GetValue(projectModel, null);
        return (string)retVal;
      }
      set {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        PropertyInfo pi = typeof(ProjectModelInternal).GetProperty(MethodInfo.GetCurrentMethod().Name.Substring(4),
                                                                            typeof(string));
        pi.SetValue(projectModel, value, null);
      }
    }

    /// <summary>
    /// Forwarded to the ProjectModelInternal property of the same name, found by reflection.
    /// </summary>
    public virtual string ApplicationRootFolderId {
      get {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        PropertyInfo pi = typeof(ProjectModelInternal).GetProperty(MethodInfo.GetCurrentMethod().Name.Substring(4),
                                                                            typeof(string));
        var retVal = pi.GetValue(projectModel, null);
        return (string)retVal;
      }
      set {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        PropertyInfo pi = typeof(ProjectModelInternal).GetProperty(MethodInfo.GetCurrentMethod().Name.Substring(4),
                                                                            typeof(string));
        pi.SetValue(projectModel, value, null);
      }
    }

    /// <summary>
    /// Forwarded to the ProjectModelInternal property of the same name, found by reflection.
    /// </summary>
    public virtual string ApplicationRootFolderHintPath {
      get {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        PropertyInfo pi = typeof(ProjectModelInternal).GetProperty(MethodInfo.GetCurrentMethod().Name.Substring(4),
                                                                            typeof(string));
        var retVal = pi.GetValue(projectModel, null);
        return (string)retVal;
      }
      set {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        PropertyInfo pi = typeof(ProjectModelInternal).GetProperty(MethodInfo.GetCurrentMethod().Name.Substring(4),
                                                                            typeof(string));
        pi.SetValue(projectModel, value, null);
      }
    }

    /// <summary>
    /// Forwarded like the string properties, but the lookup asks for a bool property and the result
    /// is unboxed to bool.
    /// </summary>
    public virtual bool InputValidationEnabled {
      get {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        PropertyInfo pi = typeof(ProjectModelInternal).GetProperty(MethodInfo.GetCurrentMethod().Name.Substring(4),
                                                                            typeof(bool));
        var retVal = pi.GetValue(projectModel, null);
        return (bool)retVal;
      }
      set {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        PropertyInfo pi = typeof(ProjectModelInternal).GetProperty(MethodInfo.GetCurrentMethod().Name.Substring(4),
                                                                            typeof(bool));
        pi.SetValue(projectModel, value, null);
      }
    }
    #endregion ProjectModel

    #region IdoModelEntity of Project
    /// <summary>
    /// Returns null when the project has no IDO model; nothing is created.
    /// </summary>
    public IIdoModelInternal GetIdoModel() {
      LoadProjectObjectImpls(ImplConstants.DmsEtIDOModel);
      return GetProjectObjectImpl(ImplConstants.DmsEtIDOModel, null) as IIdoModelInternal;
    }

    /// <summary>
    /// Returns the existing IDO model or makes one. With an entity the model is parsed from it
    /// under a literal object type name; without one, an empty model is created.
    /// </summary>
    public IIdoModelInternal GetCreateIdoModel(IEntity genericEntity) {
      LoadProjectObjectImpls(ImplConstants.DmsEtIDOModel);
      IIdoModelInternal idoModel = GetProjectObjectImpl(ImplConstants.DmsEtIDOModel, null) as IIdoModelInternal;
      if (idoModel == null) {
        if (genericEntity != null) {
          idoModel = (InitProjectObjectImpl("nordaza.Customization:IDOModel", null, genericEntity)) as IIdoModelInternal;
        } else {
          idoModel = CreateProjectObjectImpl(ImplConstants.DmsEtIDOModel, null) as IIdoModelInternal;
        }
      }
      return idoModel;
    }

    /// <summary>
    /// Sets the value from the given XmlNode.
    /// </summary>
    /// <param name="xmlNode"></param>
    public virtual void SetIDOModelXml(System.Xml.XmlNode xmlNode) {
      // Null xmlNode removes the IDO model and its dependent parts, because keepEmptyXml is false
      // here.
      SetProjectXml(ImplConstants.DmsEtIDOModel, null, xmlNode, false);
    }

    /// <summary>
    /// Returns an XmlNode which contains the value in XML format
    /// </summary>
    /// <returns></returns>
    /// <exception cref="InvalidOperationException"></exception>
    virtual public System.Xml.XmlNode GetIDOModelXml() {
      // Standard projects without an IDO model get null. Enhanced projects get a newly created,
      // empty model on read, which then exists in the map and is stored on the next Write.
      LoadProjectObjectImpls(ImplConstants.DmsEtIDOModel);
      IdoModelInternal idoModel = (IdoModelInternal)GetProjectObjectImpl(ImplConstants.DmsEtIDOModel, null);
      if (idoModel != null) {
        return idoModel.GetXmlNode();
      } else {
        if (this.ProjectType.Equals("Enhanced")) {
          // create an - initially empty - ido model for enhanced projects
          idoModel = (IdoModelInternal) CreateProjectObjectImpl(
                                              ImplConstants.DmsEtIDOModel, null);
          return idoModel.GetXmlNode();
        }
      }
      return null;
    }

    public virtual void SetEOModelXml(System.Xml.XmlNode xmlNode) {
      // keepEmptyXml is true, so a null node empties the existing dictionary instead of deleting
      // it.
      SetProjectXml(ImplConstants.DmsEtEOModel, null, xmlNode, true);
    }

    /// <summary>
    /// Returns an XmlNode which contains the value in XML format
    /// </summary>
    /// <returns></returns>
    /// <exception cref="InvalidOperationException"></exception>
    virtual public System.Xml.XmlNode GetEOModelXml() {
      LoadProjectObjectImpls(ImplConstants.DmsEtEOModel);
      // The lookup uses a single null id value, which is how these methods address the default
      // external data dictionary.
      object defaultDD = null;
      ProjectExternalDataDictionaryInternal
        defaultExternalDD = (ProjectExternalDataDictionaryInternal)
          GetProjectObjectImpl(ImplConstants.DmsEtEOModel, new object[] { defaultDD });
      if (defaultExternalDD == null) {
        return null;
      }
      return defaultExternalDD.GetXmlNode();
    }

    /// <summary>
    /// Sets the valueReader of the projectDataDictionary.
    /// </summary>
    /// <param name="eoModel"></param>
    public virtual void SetEOModelZip(System.IO.Stream eoModel) {
      // With a null stream and no default dictionary nothing happens; a non-null stream creates
      // the default dictionary first.
      LoadProjectObjectImpls(ImplConstants.DmsEtEOModel);
      object defaultDD = null;
      ProjectExternalDataDictionaryInternal
        defaultExternalDD = (ProjectExternalDataDictionaryInternal)
          GetProjectObjectImpl(ImplConstants.DmsEtEOModel, new object[] { defaultDD });
      if (defaultExternalDD != null) {
        defaultExternalDD.SetEOModelZip(eoModel);
      } else {
        if (eoModel != null) {
          defaultExternalDD = (ProjectExternalDataDictionaryInternal)
            CreateProjectObjectImpl(ImplConstants.DmsEtEOModel, null);
          defaultExternalDD.SetEOModelZip(eoModel);
        }
      }
    }

    /// <summary>
    /// Returns the project specific data dictionary in a zip ZipInputStream
    /// </summary>
    /// <returns></returns>
    public virtual System.IO.Stream GetEOModelZip() {
      LoadProjectObjectImpls(ImplConstants.DmsEtEOModel);
      object defaultDD = null;
      ProjectExternalDataDictionaryInternal
        defaultExternalDD = (ProjectExternalDataDictionaryInternal)
          GetProjectObjectImpl(ImplConstants.DmsEtEOModel, new object[] { defaultDD });
      if (defaultExternalDD == null) {
        return null;
      }
      return defaultExternalDD.GetEOModelZip();
    }

    /// <summary>
    /// Sets the name of the default project specific data dictionary.
    /// </summary>
    /// <param name="name">name of the project specific data dictionary</param>
    public virtual void SetEOModelName(string name) {
      // A null or empty name never creates a dictionary; a non-empty name creates the default
      // dictionary when none exists yet.
      LoadProjectObjectImpls(ImplConstants.DmsEtEOModel);
      object defaultDD = null;
      ProjectExternalDataDictionaryInternal
       defaultExternalDD = (ProjectExternalDataDictionaryInternal)
          GetProjectObjectImpl(ImplConstants.DmsEtEOModel, new object[] { defaultDD });
      if (defaultExternalDD != null) {
        defaultExternalDD.SetEOModelName(name);
      } else {
        if (name != null && !name.Equals("")) {
          defaultExternalDD = (ProjectExternalDataDictionaryInternal)
            CreateProjectObjectImpl(ImplConstants.DmsEtEOModel, null);
          defaultExternalDD.SetEOModelName(name);
        }
      }
    }

    /// <summary>
    /// Returns the name of the default project specific data dictionary if exists
    /// </summary>
    /// <returns></returns>
    public virtual string GetEOModelName() {
      LoadProjectObjectImpls(ImplConstants.DmsEtEOModel);
      object defaultDD = null;
      ProjectExternalDataDictionaryInternal
        defaultExternalDD = (ProjectExternalDataDictionaryInternal)
          GetProjectObjectImpl(ImplConstants.DmsEtEOModel, new object[] { defaultDD });
      if (defaultExternalDD == null) {
        return null;
      }
      return defaultExternalDD.GetEOModelName();
    }

    /// <summary>
    /// Returns the external data dictionaries without the default one, which has an empty id
    /// string. The collection is a copy of the map's values, so the removal does not touch the map.
    /// The break is required because removing from a List while enumerating it would make the next
    /// step throw InvalidOperationException.
    /// </summary>
    public virtual ICollection<IProjectPart> GetExternalDataDictionaries() {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls(ImplConstants.DmsEtIDOModel);
      ICollection<IProjectPart> externalDataDictionaryCollection = GetProjectObjectImpls(ImplConstants.DmsEtEOModel);
      string externalDataDictionaryIdentifier;
      foreach (ProjectExternalDataDictionaryInternal projectExternalDataDictionary in externalDataDictionaryCollection) {
        externalDataDictionaryIdentifier = ProjectPart.IdString(projectExternalDataDictionary.IdValues);
        if (externalDataDictionaryIdentifier == string.Empty) {
          externalDataDictionaryCollection.Remove(projectExternalDataDictionary);
          break;
        }
      }
      return externalDataDictionaryCollection;
    }

    public virtual IProjectExternalDataDictionaryInternal CreateProjectExternalDataDictionary(string identifier) {
      return RecreateProjectExternalDataDictionary(identifier, null);
    }

    /// <summary>
    /// Creates a new named ProjectExternalDataDictionary for the current project,
    /// or recreates it from the given entity.
    /// Throws if the data dictionary already exists.
    /// </summary>
    /// <param name="identifier">identifier name of the project specific data dictionary</param>
    public IProjectExternalDataDictionaryInternal RecreateProjectExternalDataDictionary(string identifier,
                                                                                        IEntity genericEntity) {
      // Throws NotSupportedException if a dictionary with this identifier exists. When an entity
      // is given, the new part's id comes from the entity, not from identifier, so the check above
      // may look at a different id.
      Load(LoadLevel.Parsed);
      string ProjectObjectTypeName = ImplConstants.DmsEtEOModel;
      object projectExternalDataDictionary = null;
      projectExternalDataDictionary
        = GetProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
      if (projectExternalDataDictionary != null) {
        throw new System.NotSupportedException ("Tried to add already existing "
          + ImplConstants.DmsEtEOModel + " " + identifier + ".");
      }
      if (genericEntity == null) {
        projectExternalDataDictionary
          = CreateProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
      } else {
        projectExternalDataDictionary = InitProjectObjectImpl(ProjectObjectTypeName, null, genericEntity);
      }
      return projectExternalDataDictionary as IProjectExternalDataDictionaryInternal;
    }

    public virtual void DeleteProjectExternalDataDictionary(string identifier) {
      Load(LoadLevel.Parsed);
      string ProjectObjectTypeName = ImplConstants.DmsEtEOModel;
      DeleteProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
    }
    #endregion IdoModelEntity of Project

    #region Entities of Project

    #region UI profiles

    /// <summary>
    /// Returns a copy of the profile map's values, so the caller may add or remove profiles while
    /// iterating it.
    /// </summary>
    public virtual ICollection<IProjectPart> GetUIProfiles() {
      LoadProjectObjectImpls(ImplConstants.DmsEtGUIProfile);
      ICollection<IProjectPart> guiProfileCollection = GetProjectObjectImpls(ImplConstants.DmsEtGUIProfile);
      return guiProfileCollection;
    }

    public virtual IUIProfileInternal GetUIProfile(string profileName) {
      LoadProjectObjectImpls(ImplConstants.DmsEtGUIProfile);
      string ProjectObjectTypeName = ImplConstants.DmsEtGUIProfile;
      object guiProfile = GetProjectObjectImpl(ProjectObjectTypeName, new object[] { profileName });
      // A missing profile gives null; the cast passes null through.
      return (UIProfileInternal)guiProfile;
    }

    public virtual IUIProfileInternal CreateUIProfile(string identifier) {
      return RecreateUIProfile(identifier, null);
    }

    /// <summary>
    /// Without an entity a new profile is created and a duplicate name throws
    /// NotSupportedException; with one, the profile is parsed from the entity and stored under the
    /// id it reports.
    /// </summary>
    public virtual IUIProfileInternal RecreateUIProfile(string identifier, IEntity genericEntity) {
      LoadProjectObjectImpls(ImplConstants.DmsEtGUIProfile);
      string ProjectObjectTypeName = ImplConstants.DmsEtGUIProfile;
      object guiProfile = null;
      if (genericEntity == null) {
        guiProfile = CreateProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
      } else {
        guiProfile = InitProjectObjectImpl(ProjectObjectTypeName, null, genericEntity);
      }
      return guiProfile as IUIProfileInternal;
    }

    public virtual void RemoveUIProfile(string profileName) {
      LoadProjectObjectImpls(ImplConstants.DmsEtGUIProfile);
      string ProjectObjectTypeName = ImplConstants.DmsEtGUIProfile;
      // A missing profile is ignored.
      DeleteProjectObjectImpl(ProjectObjectTypeName, new object[] { profileName });
    }

    #endregion UI profiles

    /// <summary>
    /// Runs the rename of profile settings and dialog fields first, then tells this project's
    /// listeners about the change.
    /// </summary>
    public void RenamePropertyType(AlraVia.Customization.Model.DataDict.IPropertyType propertyType, string oldId, string newId) {
      Load(LoadLevel.Parsed);
      IdentifierChangedHandler(propertyType, "nordaza.dms:Id", oldId, newId);
      FirePropertyChangedEvent(propertyType, "nordaza.dms:Id", oldId);
    }

    #region IEntityType

    /// <summary>
    /// Returns the entity type of each project entity type part, in map order.
    /// </summary>
    public virtual ICollection GetEntityTypes() {
      Load(LoadLevel.Parsed);

      ArrayList entityTypes = new ArrayList();
      ICollection<IProjectPart> projectEntityTypes =
        GetProjectEntityTypes();
      foreach (IProjectEntityTypeInternal projectEntityType in projectEntityTypes) {
        entityTypes.Add(projectEntityType.EntityType);
      }
      return entityTypes;
    }

    public IEntityType GetEntityType(string entityTypeName) {
      return this.GetEntityType(entityTypeName, true, true);
    }

    /// <summary>
    /// Names starting with "/" are resolved as external entity types through the context, names
    /// containing ":" through the edit context, and any other name gives null. For example "x:Doc"
    /// is looked up, while "Doc" returns null without a lookup. loadAll only controls the
    /// project-wide Parsed load; loadRequired is not read.
    /// </summary>
    internal IEntityType GetEntityType(string entityTypeName, bool loadAll, bool loadRequired) {
      IEntityType entityType = null;
      if (loadAll) {
        Load(LoadLevel.Parsed);
      }
      if (entityTypeName.StartsWith("/")) {
        entityType =
          CustomizationContext.GetExternalEntityType(entityTypeName);
      } else if (0 <= entityTypeName.IndexOf(":")) {
        IEditContext ec = customizationModel.EditContext;
        entityType = ec.GetTypeByIdentifier(entityTypeName) as IEntityType;
      }
      return entityType;
    }

    public void RenameEntityType(string oldId, string newId) {
      Load(LoadLevel.Parsed);
      // Equal ids (EqualsSave) need no work.
      if (PropertyHandler.EqualsSave(oldId, newId)) {
        return;
      }
      IEntityType refreshedEntityType = GetEntityType(oldId);
      IEntityType entityType = GetEntityType(newId);
      // After a rename the type may only be found under its new id, so the old id is tried first
      // and the new one second. If neither resolves, nothing is renamed.
      IEntityType invokerEntityType = refreshedEntityType != null ? refreshedEntityType : entityType;
      if (invokerEntityType != null) {
        IdentifierChangedHandler(invokerEntityType, "nordaza.dms:Id", oldId, newId);
        FirePropertyChangedEvent(invokerEntityType, "nordaza.dms:Id", oldId);
      }
    }
    #endregion IEntityType

    #region QualifierType in general

    /// <summary>
    /// Creates a qualifier type under the IDO model and sets its qualifier. An existing identifier
    /// throws NotSupportedException. With recreateCheck the creation skips adding the part to the
    /// IDO model when that model already contains an equal object.
    /// </summary>
    public virtual IQualifierTypeInternal CreateQualifierType(string identifier, IQualifierItemInternal qualifier, bool recreateCheck) {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoQualifierType, LoadLevel.Parsed);
      IProjectPart qualifierType = null;
      qualifierType
        = GetProjectObjectImpl(ImplConstants.PrjOtIdoQualifierType, new object[] { identifier });
      if (qualifierType != null) {
        throw new System.NotSupportedException("tried to create already existing qualifier " + identifier + "!");
      }
      QualifierTypeInternal qualifierTypeInternal = null;
      if (recreateCheck) {
        qualifierTypeInternal
          = (QualifierTypeInternal)CreateProjectObjectImpl(ImplConstants.PrjOtIdoQualifierType,
                                                                          new object[] { identifier }, recreateCheck);
      } else {
        qualifierTypeInternal
          = (QualifierTypeInternal)CreateProjectObjectImpl(ImplConstants.PrjOtIdoQualifierType,
                                                                          new object[] { identifier });
      }
      qualifierTypeInternal.setQualifier(qualifier);
      return qualifierTypeInternal;
    }

    public virtual System.Collections.ICollection getQualifierTypes() {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoQualifierType, LoadLevel.Parsed);

      // A new list is returned, so callers cannot change the map through it.
      List<IProjectPart> qualifierTypeCollection = new List<IProjectPart>();
      IDictionary<string, IProjectPart> typedProjectObjectMap = projectObjectMaps[ImplConstants.PrjOtIdoQualifierType];
      qualifierTypeCollection.AddRange(typedProjectObjectMap.Values);
      return qualifierTypeCollection;
    }

    public virtual IQualifierTypeInternal GetQualifierType(string identifier) {
      Load(LoadLevel.Parsed);
      // load qualifier types of project
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoQualifierType, LoadLevel.Parsed);

      IProjectPart foundQualifierType = null;
      string ProjectObjectTypeName = ImplConstants.PrjOtIdoQualifierType;
      foundQualifierType
        = GetProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
      // Null when the identifier is unknown.
      return (IQualifierTypeInternal)foundQualifierType;
    }

    public virtual void RemoveQualifierType(string identifier) {
      Load(LoadLevel.Parsed);
      // load qualifier types of project
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoQualifierType, LoadLevel.Parsed);

      // The result is discarded; a missing identifier makes the delete below do nothing.
      GetQualifierType(identifier);
      string ProjectObjectTypeName = ImplConstants.PrjOtIdoQualifierType;
      DeleteProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
    }

    #endregion QualifierType in general

    #region EntityContainerType in general

    /// <summary>
    /// Static and dynamic container types share one namespace: the identifier must be free in both
    /// maps, otherwise NotSupportedException is thrown. The new dynamic type starts with no
    /// qualifier type.
    /// </summary>
    public virtual IDynamicEntityContainerTypeInternal CreateDynamicEntityContainerType(string identifier, bool recreateCheck) {
      Load(LoadLevel.Parsed);
      // load entity container type of project
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoEntityContainerType, LoadLevel.Parsed);
      // load dynamic entity container type of cafe
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoDynamicEntityContainerType, LoadLevel.Parsed);

      IProjectPart containerType = null;
      containerType = GetProjectObjectImpl(ImplConstants.PrjOtIdoEntityContainerType,
                                              new object[] { identifier });
      if (containerType != null) {
        throw new System.NotSupportedException("tried to create already existing entity container type " + identifier + "!");
      }
      containerType = GetProjectObjectImpl(ImplConstants.PrjOtIdoDynamicEntityContainerType,
                                              new object[] { identifier });
      if (containerType != null) {
        throw new System.NotSupportedException("tried to create already existing entity container type " + identifier + "!");
      }

      DynamicEntityContainerTypeInternal dynamicEntityContainerType = null;
      if (recreateCheck) {
        dynamicEntityContainerType
          = (DynamicEntityContainerTypeInternal)CreateProjectObjectImpl(ImplConstants.PrjOtIdoDynamicEntityContainerType,
                                                                                  new object[] { identifier }, recreateCheck);
      } else {
        dynamicEntityContainerType
          = (DynamicEntityContainerTypeInternal)CreateProjectObjectImpl(ImplConstants.PrjOtIdoDynamicEntityContainerType,
                                                                                  new object[] { identifier });
      }

      // define member qualifierType to empty
      dynamicEntityContainerType.setQualifierType(null);

      return dynamicEntityContainerType;
    }

    /// <summary>
    /// Mirror of CreateDynamicEntityContainerType: both maps are checked before a static container
    /// type is created, and recreateCheck has the same meaning.
    /// </summary>
    public virtual IEntityContainerTypeInternal CreateEntityContainerType(string identifier, bool recreateCheck) {
      Load(LoadLevel.Parsed);
      // load entity container type of project
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoEntityContainerType, LoadLevel.Parsed);
      // load dynamic entity container type of cafe
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoDynamicEntityContainerType, LoadLevel.Parsed);

      IProjectPart containerType = null;
      containerType = GetProjectObjectImpl(ImplConstants.PrjOtIdoDynamicEntityContainerType,
                                              new object[] { identifier });
      if (containerType != null) {
        throw new System.NotSupportedException("tried to create already existing entity container type " + identifier + "!");
      }
      containerType = GetProjectObjectImpl(ImplConstants.PrjOtIdoEntityContainerType,
                                              new object[] { identifier });
      if (containerType != null) {
        throw new System.NotSupportedException("tried to create already existing entity container type " + identifier + "!");
      }

      EntityContainerTypeInternal entityContainerType = null;
      if (recreateCheck) {
        entityContainerType
          = (EntityContainerTypeInternal)CreateProjectObjectImpl(ImplConstants.PrjOtIdoEntityContainerType,
                                                                               new object[] { identifier }, recreateCheck);
      } else {
        entityContainerType
          = (EntityContainerTypeInternal)CreateProjectObjectImpl(ImplConstants.PrjOtIdoEntityContainerType,
                                                                               new object[] { identifier });
      }

      return entityContainerType;
    }

    public virtual System.Collections.ICollection getEntityContainerTypes() {
      Load(LoadLevel.Parsed);
      // load entity container type of project
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoEntityContainerType, LoadLevel.Parsed);
      // load dynamic entity container type of cafe
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoDynamicEntityContainerType, LoadLevel.Parsed);

      // Static container types come first in the result, followed by dynamic ones.
      List<IProjectPart> containerTypeCollection = new List<IProjectPart>();
      IDictionary<string, IProjectPart> entityContainerTypeProjectObjectMap = projectObjectMaps[ImplConstants.PrjOtIdoEntityContainerType];
      IDictionary<string, IProjectPart> dynamicEntityContainerTypeProjectObjectMap = projectObjectMaps[ImplConstants.PrjOtIdoDynamicEntityContainerType];
      containerTypeCollection.AddRange(entityContainerTypeProjectObjectMap.Values);
      containerTypeCollection.AddRange(dynamicEntityContainerTypeProjectObjectMap.Values);

      return containerTypeCollection;
    }

    public IEntityContainerTypeInternal getEntityContainerType(string identifier) {
      Load(LoadLevel.Parsed);
      // first load entity container type of project
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoEntityContainerType, LoadLevel.Parsed);
      // then load dynamic entity container type of cafe
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoDynamicEntityContainerType, LoadLevel.Parsed);

      // Dynamic container types are searched first, so if both maps held the same identifier the
      // dynamic one would be returned.
      IDictionary<string, IProjectPart> dynamicEntityContainerTypeProjectObjectMap = projectObjectMaps[ImplConstants.PrjOtIdoDynamicEntityContainerType];
      IDictionary<string, IProjectPart> entityContainerTypeProjectObjectMap = projectObjectMaps[ImplConstants.PrjOtIdoEntityContainerType];
      IProjectPart entityContainerType = null;
      if (entityContainerType == null && dynamicEntityContainerTypeProjectObjectMap != null) {
        entityContainerType = GetProjectObjectImpl(ImplConstants.PrjOtIdoDynamicEntityContainerType,
                                                                             new object[] { identifier });
      }
      if (entityContainerType == null && entityContainerTypeProjectObjectMap != null) {
        entityContainerType = GetProjectObjectImpl(ImplConstants.PrjOtIdoEntityContainerType,
                                                                             new object[] { identifier });
      }
      return (IEntityContainerTypeInternal)entityContainerType;
    }

    public void removeEntityContainerType(string identifier) {
      Load(LoadLevel.Parsed);
      // load entity container type of project
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoEntityContainerType, LoadLevel.Parsed);
      // load dynamic entity container type of cafe
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoDynamicEntityContainerType, LoadLevel.Parsed);

      // dynamic container types are internal, do not access them by method removeEntityContainerType
      string ProjectObjectTypeName = ImplConstants.PrjOtIdoDynamicEntityContainerType;
      // The identifier is deleted from both maps; a map without it is left unchanged.
      DeleteProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
      ProjectObjectTypeName = ImplConstants.PrjOtIdoEntityContainerType;
      DeleteProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
    }

    #endregion IEntityContainerType

    #region IRelationType in general

    /// <summary>
    /// An existing relation type throws NotSupportedException. recreate passes the recreate check
    /// on, so an equal object already held by the IDO model is not added twice.
    /// </summary>
    public AlraVia.Customization.Model.DataDict.IRelationTypeInternal CreateRelationType(string identifier, bool recreate) {
      Load(LoadLevel.Parsed);
      // first load relation type of project
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoRelationType, LoadLevel.Parsed);

      IProjectPart relationType = null;
      relationType = GetProjectObjectImpl(ImplConstants.PrjOtIdoRelationType,
                                          new object[] { identifier });
      if (relationType != null) {
        throw new System.NotSupportedException("tried to create already existing relation type " + identifier + "!");
      }

      AlraVia.Customization.Model.DataDict.Adc.RelationTypeInternal relationTypeInternal = null;
      if (recreate) {
        relationTypeInternal
          = (AlraVia.Customization.Model.DataDict.Adc.RelationTypeInternal)CreateProjectObjectImpl(
              ImplConstants.PrjOtIdoRelationType,
              new object[] { identifier }, true);
      } else {
        relationTypeInternal
          = (AlraVia.Customization.Model.DataDict.Adc.RelationTypeInternal)CreateProjectObjectImpl(
              ImplConstants.PrjOtIdoRelationType,
              new object[] { identifier });
      }
      return relationTypeInternal;
    }

    public System.Collections.ICollection getRelationTypes() {
      Load(LoadLevel.Parsed);
      // first load relation type of project
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoRelationType, LoadLevel.Parsed);

      // A fresh list, so the caller may iterate it while relation types are added or removed.
      List<IProjectPart> relationTypeCollection = new List<IProjectPart>();
      IDictionary<string, IProjectPart> typedProjectObjectMap = projectObjectMaps[ImplConstants.PrjOtIdoRelationType];
      relationTypeCollection.AddRange(typedProjectObjectMap.Values);
      return relationTypeCollection;
    }

    public AlraVia.Customization.Model.DataDict.IRelationTypeInternal getRelationType(string identifier) {
      Load(LoadLevel.Parsed);
      // first load relation type of project
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoRelationType, LoadLevel.Parsed);

      IProjectPart relationType = null;
      if (relationType == null) {
        relationType = GetProjectObjectImpl(ImplConstants.PrjOtIdoRelationType,
                                                                             new object[] { identifier });
      }
      // Null when the identifier is unknown.
      return (AlraVia.Customization.Model.DataDict.IRelationTypeInternal)relationType;
    }

    public void removeRelationType(string identifier) {
      Load(LoadLevel.Parsed);
      // first load relation type of project
      LoadProjectObjectImpls(ImplConstants.PrjOtIdoRelationType, LoadLevel.Parsed);

      // The result is discarded; deleting an unknown identifier does nothing.
      getRelationType(identifier);
      string ProjectObjectTypeName = ImplConstants.PrjOtIdoRelationType;
      DeleteProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
    }

    #endregion IRelationType in general

    /// <summary>
    /// Three id property names return ProjectId and the project name returns Identifier, while the
    /// flag properties read the wrapped project directly. The display texts load and read the
    /// project model. Any other name goes to the project model when the project entity type
    /// declares it as a primitive property, and to the base class otherwise.
    /// </summary>
    public override object getProperty(string name) {
      if (name.Equals("nordaza.dms:Identifier")) {
        return ProjectId;
      }
      if (name.Equals("nordaza.dms:Id")) {
        return ProjectId;
      }
      if (name.Equals(ImplConstants.DmsPtProjectId)) {
        return ProjectId;
      }
      if (name.Equals(ImplConstants.DmsPtProjectName)) {
        return Identifier;
      }

      if (name.Equals(ImplConstants.DmsPtDesktopLinkEnabled)) {
        return this.DesktopLinkEnabled;
      }
      if (name.Equals(ImplConstants.DmsPtAuditEvents)) {
        return this.AuditEvents;
      }
      if (name.Equals(ImplConstants.DmsPtAuditEnabled)) {
        return this.AuditEnabled;
      }
      if (name.Equals(ImplConstants.DmsPtExternalDataDictionariesEnabled)) {
        return this.ExternalDataDictionariesEnabled;
      }
      if (name.Equals("Description")) {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        return projectModel.getDescription();
      }
      if (name.Equals("ShortDisplayName")) {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        return projectModel.getShortDisplayName();
      }
      if (name.Equals("LongDisplayName")) {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        return projectModel.getLongDisplayName();
      }
      // The project model is made before the check, so it may be created even for names that end
      // up in the base class.
      ProjectModelInternal projModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
      IEntityType entityType = customizationModel.EditContext.GetTypeByIdentifier(ImplConstants.DmsEtProject) as IEntityType;
      if (entityType != null && entityType.PrimitiveDescriptors.GetItemByIdentifier(name) != null) {
        return projModel.getProperty(name);
      } else {
        return base.getProperty(name);
      }
    }

    /// <summary>
    /// Mirror of getProperty. Values are cast or unboxed to the exact type of the target, so a
    /// boxed int passed for AuditEvents throws InvalidCastException; it must be a long. Names not
    /// matched and not declared on the project entity type fall through to the base class.
    /// </summary>
    public override void setProperty(string name, object val) {
      if (name.Equals("nordaza.dms:Identifier")) {
        ProjectId = (string)val;
        return;
      }
      if (name.Equals("nordaza.dms:Id")) {
        ProjectId = (string)val;
        return;
      }
      if (name.Equals(ImplConstants.DmsPtProjectId)) {
        ProjectId = (string)val;
        return;
      }
      if (name.Equals(ImplConstants.DmsPtProjectName)) {
        Identifier = (string)val;
        return;
      }
      if (name.Equals(ImplConstants.DmsPtDesktopLinkEnabled)) {
        this.DesktopLinkEnabled = (bool)val;
        return;
      }
      if (name.Equals(ImplConstants.DmsPtAuditEvents)) {
        this.AuditEvents = (long)val;
        return;
      }
      if (name.Equals(ImplConstants.DmsPtAuditEnabled)) {
        this.AuditEnabled = (bool)val;
        return;
      }
      if (name.Equals(ImplConstants.DmsPtExternalDataDictionariesEnabled)) {
        this.ExternalDataDictionariesEnabled = (bool)val;
        return;
      }
      if (name.Equals("Description")) {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        projectModel.setDescription((AlraVia.Cafe.Model.LocalizedString)val);
        return;
      }
      if (name.Equals("ShortDisplayName")) {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        projectModel.setShortDisplayName((AlraVia.Cafe.Model.LocalizedString)val);
        return;
      }
      if (name.Equals("LongDisplayName")) {
        Load(LoadLevel.Parsed);
        ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        projectModel.setLongDisplayName((AlraVia.Cafe.Model.LocalizedString)val);
        return;
      }
      ProjectModelInternal projModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
      // Unlike getProperty, the entity type comes from the context here and is not checked for
      // null before use.
      IEntityType entityType = CustomizationContext.GetEntityType(ImplConstants.DmsEtProject);
      if (entityType.PrimitiveDescriptors.GetItemByIdentifier(name) != null) {
        Load(LoadLevel.Parsed);
        projModel.setProperty(name, val);
        return;
      }
      base.setProperty(name, val);
    }
    #endregion operations on Project properties

    /// <summary>
    /// Drops every loaded part and rebuilds the project model from scratch. The old maps are kept
    /// in tmpProjectObjectMaps so their parts can be emptied after the new maps are in place.
    /// Handlers are removed before anything is rebuilt, so emptying the old parts raises no project
    /// events.
    /// </summary>
    private void Cleanup() {
      //unregister handlers and free memory ...
      IDictionary<string, IDictionary<string, IProjectPart>> tmpProjectObjectMaps = projectObjectMaps;

      foreach (KeyValuePair<string, IDictionary<string, IProjectPart>> p in projectObjectMaps) {
        IDictionary<string, IProjectPart> projectObjectMap = p.Value;
        foreach (IProjectPart projectObject in projectObjectMap.Values) {
          //unregister all propertyhandlers for every loaded object
          PropertyHandler.DeregisterPropertyChangedHandler(ObjectChangedHandler, projectObject);
        }
      }
      ClearPropertyChangedHandler();

      projectLoadingLevel = LoadLevel.Nothing;
      projectLoadedLevel = LoadLevel.Nothing;
      // The load state is reset, so the next Load or typed access reads every type again.
      projectLoadInfo = new System.Collections.Hashtable();

      // The project model and its entity are taken before projectObjectMaps is replaced, because
      // the new maps no longer hold them.
      ProjectModelInternal projectModel = (ProjectModelInternal)GetProjectObjectImpl(ImplConstants.DmsEtProject, null);
      IEntity projectEntity = projectModel.Entity;

      if (entitiesMap != null) {
        // The cache is emptied but kept, so CacheProjectRecords does not rebuild it.
        entitiesMap.Clear();
      }
      this.aclChanged = false;

      IDictionary<string, IProjectPart> oldProjectMap = projectObjectMaps[ImplConstants.DmsEtProject];
      projectObjectMaps = new Dictionary<string, IDictionary<string, IProjectPart>>();
      try {
        // A project model created in this session has no stored entity to re-read, so a new one is
        // built from the remembered creation name; otherwise it is parsed again from its entity.
        if (projectModel.IsNewlyCreated) {
          Init(this.creationProjectName);
        } else {
          Init(projectEntity);
        }
        oldProjectMap = null; // success, old map not needed any more
      } finally {
        // Init failed: the old project model is watched again and its project map restored, so
        // isMarkedForDisposal and similar calls still find a project model.
        if (oldProjectMap != null) {
          // re-initialization failed and we have to recover the
          // old project map
          PropertyHandler.RegisterPropertyChangedHandler(ObjectChangedHandler, projectModel);
          projectModel.RegisterProjectChangedHandler(this);
          SetProjectObjectMap(ImplConstants.DmsEtProject, oldProjectMap);
        }
      }

      foreach (KeyValuePair<string, IDictionary<string, IProjectPart>> p in tmpProjectObjectMaps) {
        IDictionary<string, IProjectPart> typedObjectMap = p.Value; ;
        foreach (IProjectPart projectObject in typedObjectMap.Values) {
          if (projectObject is IEntityProjectObject) {
            IEntityProjectObject projectEntity2 = projectObject as IEntityProjectObject;
            // Releasing the entity of each old entity part lets its memory go even if something
            // still holds the part.
            projectEntity2.Entity = null; // Free project entity memory
          }
        }
        typedObjectMap.Clear();
      }

      tmpProjectObjectMaps.Clear();
    }

    /// <summary>
    /// Dispose the project or mark it for disposal.
    /// </summary>
    public override void dispose() {
      // A second call while the project is marked does nothing. The first call disposes the
      // project model and tells the context; the actual removal happens later in Write, through
      // Remove.
      if (!isMarkedForDisposal()) { // dispose only if not marked
        ProjectModelInternal projectModel =
          (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
        projectModel.dispose();
        theContext.ProjectDisposeCalled(this);
      }
    }

    /// <summary>
    /// Removes the project (or marks it for removal)
    /// </summary>
    private void Remove() {
      // Loads every type so every entity part can be disposed, not only the ones loaded so far.
      Load(LoadLevel.Entity); // existential issue

      foreach (KeyValuePair<string, IDictionary<string, IProjectPart>> p in projectObjectMaps) {
        IDictionary<string, IProjectPart> projectObjectMap = p.Value;
        // Iterates a copy because disposing a part can remove it from its map through
        // DisposedHandler.
        foreach (IProjectPart projectObject in new List<IProjectPart>(projectObjectMap.Values)) {
          if (projectObject is IEntityProjectObject) {
            EntityProjectPart ep = projectObject as EntityProjectPart;
            ep.dispose();
          }
        }
      }
    }

    public override bool isMarkedForDisposal() {
      // All three state checks ask the project model part and need its map to exist.
      ProjectModelInternal projectModel = (ProjectModelInternal)GetProjectObjectImpl(ImplConstants.DmsEtProject, null);
      return projectModel.isMarkedForDisposal();
    }

    /// <summary>
    /// Return true, if object was already or marked for disposal
    /// </summary>
    public override bool isDisposed() {
      ProjectModelInternal projectModel = (ProjectModelInternal)GetProjectObjectImpl(ImplConstants.DmsEtProject, null);
      return projectModel.isDisposed();
    }

    /// <summary>
    /// Returns true if the DmsModelEntity has been created new in this session
    /// </summary>
    public override bool IsNewlyCreated {
      get {
        ProjectModelInternal projectModel = (ProjectModelInternal)GetProjectObjectImpl(ImplConstants.DmsEtProject, null);
        return projectModel.IsNewlyCreated;
      }
    }

    /// <summary>
    /// Returns true if the project has been modified (or marked for disposal) since construction
    /// </summary>
    public override bool IsModified {
      // True when any loaded part reports a change, or else when ACL rights were edited; parts
      // that were never loaded are not consulted.
      get {
        foreach (string key in projectObjectMaps.Keys) {
          IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[key];
          foreach (KeyValuePair<string, IProjectPart> p in projectObjectMap) {
            if (p.Value.IsModified) {
              return true;
            }
          }
        }
        return aclChanged;
      }
    }

    #region access control of a project
    #region implementations

    /// <summary>
    /// Widens the requested rights before storing them: bit 1 also sets bit 4, and bit 2 also sets
    /// bit 8. For example 3 is stored as 3 | 4 | 8 = 15, and 4 alone is stored unchanged. The
    /// rights go onto the project entity's ACL, replacing that principal's entry.
    /// </summary>
    public override void addRight(long principalId, AccessRights accessRights) {
      Load(LoadLevel.Parsed);
      ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
      AccessRights normalizedAccess = accessRights;
      if ((accessRights & (AccessRights)1L) != 0) {
        normalizedAccess = normalizedAccess | (AccessRights)4L;
      }
      if ((accessRights & (AccessRights)2L) != 0) {
        normalizedAccess = normalizedAccess | (AccessRights)8L;
      }
      projectModel.Entity.ACL.SetAccessRight(principalId, normalizedAccess);
      this.aclChanged = true;
    }

    public override void clearRights() {
      Load(LoadLevel.Parsed);
      ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
      // Empties every ACE of the project entity; the change is stored on the next Write.
      projectModel.Entity.ACL.Aces.Clear();
      aclChanged = true;
    }

    public override void disposeRight(long principalId) {
      Load(LoadLevel.Parsed);     // existential issue, because setAccess implies load of this object
      ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
      // The complement of the constant is passed as the rights to remove from this principal's
      // entry.
      projectModel.Entity.ACL.RemoveAccessRights(principalId, ~(AccessRights)0x047F8000L);
      this.aclChanged = true;
    }

    /// <summary>
    /// Returns a dictionary of access rights for this object; for a project it is always null.
    /// </summary>
    public override System.Collections.IDictionary getRights() {
      // Always null for a project; single rights are read through getRight.
      return null;
    }

    public override AccessRights getRight(long principalId) {
      // A principal without an ACE on the project entity gets 0.
      AccessRights result = 0;
      ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
      IACE principalAcl = projectModel.Entity.ACL.Aces.GetItemByIdentifier(principalId.ToString()) as IACE;
      if (principalAcl != null) {
        result = principalAcl.AccessRight;
      }
      return result;
    }

    /// <summary>
    /// Sets or adds access rights for principalId; principalId may either mean a user or a group.
    /// </summary>
    public override void setRight(long principalId, AccessRights accessRights) {
      // Same widening as addRight: bit 1 adds bit 4 and bit 2 adds bit 8 before the ACE is set.
      Load(LoadLevel.Parsed);
      ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
      AccessRights normalizedAccess = accessRights;
      if ((accessRights & (AccessRights)1L) != 0) {
        normalizedAccess = normalizedAccess | (AccessRights)4L;
      }
      if ((accessRights & (AccessRights)2L) != 0) {
        normalizedAccess = normalizedAccess | (AccessRights)8L;
      }
      projectModel.Entity.ACL.SetAccessRight(principalId, normalizedAccess);
      this.aclChanged = true;
    }

    /// <summary>
    /// Makes the entity's ACL match the desired rights while touching only the entries that differ.
    /// For example, desired {7: R, 9: RW} and actual {7: R, 11: W} give changes {9: RW, 11: 0}, so
    /// 9 is set, 11 is removed and 7 is left alone. Collecting the changes first keeps the ACE
    /// collection unchanged while it is being enumerated.
    /// </summary>
    private void SetAcl(IEntity entity, IDictionary<long, AccessRights> accessRightsMap) {
      // check the actual rights by the projects ACL model
      IDictionary<long, AccessRights> changeAccessMap
        = new Dictionary<long, AccessRights>();
      foreach (KeyValuePair<long, AccessRights> ardata in accessRightsMap) {
        // add permission if actual permission for this portal user is different
        long principalId = ardata.Key;
        IACE actualACE = entity.ACL.Aces.GetItemByIdentifier(principalId.ToString()) as IACE;
        AccessRights toAccess = ardata.Value;
        if (actualACE == null || (actualACE.AccessRight != toAccess)) {
          // A desired value of 0 also lands here and later removes the entry instead of setting
          // it.
          changeAccessMap[ardata.Key] = toAccess;
        }
      }
      // check whether there is an entry in the ACl which is not turned on
      // in the portal user/group administration as desired permission
      foreach (IACE acl in entity.ACL.Aces) {
        if (!accessRightsMap.ContainsKey(acl.UserOrGroupId)) {
          // Principals on the ACL but absent from the desired map are marked with 0 for removal.
          changeAccessMap[acl.UserOrGroupId] = 0;
        }
      }
      // set up changes
      if (0 < changeAccessMap.Count) {
        foreach (KeyValuePair<long, AccessRights> ardata in changeAccessMap) {
          if (ardata.Value != 0) {
            entity.ACL.SetAccessRight(ardata.Key, ardata.Value);
          } else {
            IACE aclItem
              = (entity.ACL.Aces).GetItemByIdentifier(ardata.Key.ToString()) as IACE;
            if (aclItem != null) {
              entity.ACL.Aces.Remove(aclItem);
            }
          }
        }
      }
    }

    #endregion implementations

    /// <summary>
    /// Returns true if the user currently logged on has the rights specified by accessRights, else returns false.
    /// 
    /// This method is tolerant, it returns true if the logged on user can access the project entity through a
    /// user group according to its access rights and ignores the second parameters of the Cafe members.
    /// </summary>
    public override bool userHasRight(AccessRights accessRights) {
      bool accessGranted = false;
      ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
      IUserInfo userInfo = CustomizationContext.CustomizationModel.UserInfo;
      long userId = userInfo.UserId;
      // The project owner always passes, whatever the ACL says. Without an owner id the ACL
      // decides.
      if (projectModel.getProperty("nordaza.dms:OwnerId") is long ownerId && userId == ownerId) {
        accessGranted = true;
      } else {
        accessGranted = projectModel.Entity.UserHasRight(accessRights);
      }
      return accessGranted;
    }

    /// <summary>
    /// Returns true if the user currently logged on has the rights specified by accessRights, else returns false.
    /// 
    /// This method is tolerant, it returns true if the logged on user can access the project entity through a
    /// user group according to its access rights and ignores the second parameters of the Cafe members.
    /// </summary>
    public bool userHasRight(IAdminACLInternal acl, AccessRightsInternal rights) {
      // Owner first, then the user's own entry in the given ACL, then each of the user's groups.
      // The first one that includes the requested rights grants access.
      ProjectModelInternal projectModel = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
      IUserInfo userInfo = CustomizationContext.CustomizationModel.UserInfo;
      long userId = userInfo.UserId;
      if (userId == (long)projectModel.getProperty("nordaza.dms:OwnerId")) {
        return true;
      }
      IDictionary<long, AccessRightsInternal> rightsMap = acl.GetRights();
      AccessRightsInternal actualRights = AccessRightsInternal.NONE;
      // TryGetValue sets actualRights to null when the user has no entry, so the NONE start value
      // does not survive a miss; the null check covers that case.
      rightsMap.TryGetValue(userId, out actualRights);
      if (actualRights != null && actualRights.Includes(rights)) return true;
      ICollection<long> groupIds = userInfo.GroupIds;
      if (groupIds != null) {
        foreach (long groupId in groupIds) {
          // && short-circuits, so Includes is only called when the group has an entry.
          if (rightsMap.TryGetValue(groupId, out actualRights)
            && actualRights.Includes(rights)
            ) {
            return true;
          }
        }
      }
      return false;
    }
    #endregion access control of a project

    #region persistance of user- and userGroup-profiles

    #region UserGroupProfile
    public ICollection<IProjectPart> GetProjectUserGroups() {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls("nordaza.Customization:UserGroupInfo", LoadLevel.Parsed);

      // iterate on a holded collection all the time because write may change the objects
      ICollection<IProjectPart> projectUserGroupCollection = GetProjectObjectImpls("nordaza.Customization:UserGroupInfo");
      // A copy of the map's values, so callers may change the project while iterating it.
      return projectUserGroupCollection;
    }

    public IProjectUserGroupInternal CreateProjectUserGroup(long identifier) {
      return RecreateProjectUserGroup(identifier, null, null);
    }

    public IProjectUserGroupInternal RecreateProjectUserGroup(long identifier, IEntity entity, IEntity userGroupPermissionProfileEntity) {
      // The permission profile entity is parsed first, so the user group created afterwards can
      // refer to it.
      if (userGroupPermissionProfileEntity != null) {
        CreateUserGroupPermissionProfile(userGroupPermissionProfileEntity);
      }
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls("nordaza.Customization:UserGroupInfo", LoadLevel.Parsed);
      object userProfile=null;
      // Without an entity the group is created under its numeric id, and a duplicate throws
      // NotSupportedException; with one it is parsed from the entity.
      if (entity == null) {
        userProfile =  CreateProjectObjectImpl("nordaza.Customization:UserGroupInfo",
                                                  new object[] { identifier });
      } else {
        userProfile =  InitProjectObjectImpl("nordaza.Customization:UserGroupInfo", null, entity);
      }
      return (ProjectUserGroupInternal)userProfile;
    }

    public IUserGroupPermissionProfileInternal CreateUserGroupPermissionProfile(IEntity entity) {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls("nordaza.Customization:FunctionalRightProfile", LoadLevel.Parsed);
      object userProfile = null;
      userProfile =  InitProjectObjectImpl("nordaza.Customization:FunctionalRightProfile", null, entity);
      return (IUserGroupPermissionProfileInternal) userProfile;
    }

    public IProjectUserGroupInternal GetProjectUserGroup(long identifier) {
      return this.GetProjectUserGroup(identifier, true);
    }

    /// <summary>
    /// loadAll also raises the whole project to Parsed; false only builds the user group map, for
    /// callers running while the project is still being loaded.
    /// </summary>
    internal IProjectUserGroupInternal GetProjectUserGroup(long identifier, bool loadAll) {
      if (loadAll) {
        Load(LoadLevel.Parsed);
        LoadProjectObjectImpls("nordaza.Customization:UserGroupInfo", LoadLevel.Parsed);
      } else {
        LoadProjectObjectImpls("nordaza.Customization:UserGroupInfo");
      }

      string ProjectObjectTypeName = "nordaza.Customization:UserGroupInfo";
      object userProfile = GetProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
      return (ProjectUserGroupInternal)userProfile;
    }

    public void DeleteProjectUserGroup(long identifier) {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls("nordaza.Customization:UserGroupInfo", LoadLevel.Parsed);

      IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[ImplConstants.DmsEtRecordTypeUserGroupInfo];

      // iterate on a holded collection all the time because write may change the objects
      ICollection<IProjectPart> recordTypeUserGroupInfoCollection = GetProjectObjectImpls(ImplConstants.DmsEtRecordTypeUserGroupInfo);

      // Every record type mapping of this group is cleared before the group itself is deleted, so
      // no mapping keeps pointing at the removed group.
      foreach (PermissionProfileProjectUserGroupMappingInternal recordTypeUserGroupPermissionProfile in recordTypeUserGroupInfoCollection) {
        if (Equals(identifier, recordTypeUserGroupPermissionProfile.UserGroupId)) {
          recordTypeUserGroupPermissionProfile.Clear();
        }
      }
      string ProjectObjectTypeName = "nordaza.Customization:UserGroupInfo";
      DeleteProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
    }

    public void DeletePermissionProfileProjectUserGroupMapping(string entityTypeIdentifier, long groupId) {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls(ImplConstants.DmsEtRecordTypeUserGroupInfo, LoadLevel.Parsed);
      ICollection<IProjectPart> recordTypeUserGroupPermissionProfileMappingCollection
        = GetProjectObjectImpls(ImplConstants.DmsEtRecordTypeUserGroupInfo);

      // Only the first mapping matching both group and entity type is disposed, relying on at most
      // one mapping per pair.
      foreach (PermissionProfileProjectUserGroupMappingInternal recordTypeUserGroupPermissionProfileMapping in recordTypeUserGroupPermissionProfileMappingCollection) {
        if (recordTypeUserGroupPermissionProfileMapping.UserGroupId == groupId
          && recordTypeUserGroupPermissionProfileMapping.RecordTypeId == entityTypeIdentifier) {
          DisposeProjectObjectImpl(ImplConstants.DmsEtRecordTypeUserGroupInfo, recordTypeUserGroupPermissionProfileMapping);
          break;
        }
      }
    }

    private ICollection<IProjectPart> GetUserGroupPermissionProfiles() {
      return this.GetUserGroupPermissionProfiles(true);
    }

    /// <summary>
    /// Same loadAll split as GetProjectUserGroup: true raises the whole project to Parsed, false
    /// only builds the profile map.
    /// </summary>
    internal ICollection<IProjectPart> GetUserGroupPermissionProfiles(bool loadAll) {
      if (loadAll) {
        Load(LoadLevel.Parsed);
        LoadProjectObjectImpls("nordaza.Customization:FunctionalRightProfile", LoadLevel.Parsed);
      } else {
        LoadProjectObjectImpls("nordaza.Customization:FunctionalRightProfile");
      }

      return GetProjectObjectImpls("nordaza.Customization:FunctionalRightProfile");
    }

    private IUserGroupPermissionProfileInternal CreateUserGroupPermissionProfile(string identifier) {
      return this.CreateUserGroupPermissionProfile(identifier, true);
    }

    /// <summary>
    /// A profile with an existing identifier makes CreateProjectObjectImpl throw
    /// NotSupportedException.
    /// </summary>
    internal IUserGroupPermissionProfileInternal CreateUserGroupPermissionProfile(string identifier, bool loadAll) {
      if (loadAll) {
        Load(LoadLevel.Parsed);
        LoadProjectObjectImpls("nordaza.Customization:FunctionalRightProfile", LoadLevel.Parsed);
      } else {
        LoadProjectObjectImpls("nordaza.Customization:FunctionalRightProfile");
      }

      string profileObjectType = "nordaza.Customization:FunctionalRightProfile";
      object retVal = CreateProjectObjectImpl(profileObjectType, new object[] { identifier });
      return (UserGroupPermissionProfileInternal)retVal;
    }

    private IUserGroupPermissionProfileInternal GetUserGroupPermissionProfile(string identifier) {
      return this.GetUserGroupPermissionProfile(identifier, true);
    }

    /// <summary>
    /// Null when no profile with that identifier exists.
    /// </summary>
    internal IUserGroupPermissionProfileInternal GetUserGroupPermissionProfile(string identifier, bool loadAll) {
      if (loadAll) {
        Load(LoadLevel.Parsed);
        LoadProjectObjectImpls("nordaza.Customization:FunctionalRightProfile", LoadLevel.Parsed);
      } else {
        LoadProjectObjectImpls("nordaza.Customization:FunctionalRightProfile");
      }

      string profileObjectType = "nordaza.Customization:FunctionalRightProfile";
      object retVal = GetProjectObjectImpl(profileObjectType, new object[] { identifier });
      return (UserGroupPermissionProfileInternal)retVal;
    }

    private void DeleteUserGroupPermissionProfile(string identifier) {
      this.DeleteUserGroupPermissionProfile(identifier, true);
    }

    /// <summary>
    /// Deleting an unknown identifier does nothing.
    /// </summary>
    internal void DeleteUserGroupPermissionProfile(string identifier, bool loadAll) {
      if (loadAll) {
        Load(LoadLevel.Parsed);
        LoadProjectObjectImpls("nordaza.Customization:FunctionalRightProfile", LoadLevel.Parsed);
      } else {
        LoadProjectObjectImpls("nordaza.Customization:FunctionalRightProfile");
      }

      string profileObjectType = "nordaza.Customization:FunctionalRightProfile";
      DeleteProjectObjectImpl(profileObjectType, new object[] { identifier });
    }

    #endregion UserGroupProfile

    #region RecordTypeProfile

    /// <summary>
    /// A new list built from a copy of the map's values, so the caller may change the project while
    /// iterating it.
    /// </summary>
    public ICollection<IProjectPart> GetProjectEntityTypes() {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls(ImplConstants.PrjOtDmsProjectEntityType, LoadLevel.Parsed);
      // all possible entity types
      List<IProjectPart> entityTypes = new List<IProjectPart>();
      ICollection<IProjectPart> projectEntityTypes = GetProjectObjectImpls(ImplConstants.PrjOtDmsProjectEntityType);
      entityTypes.AddRange(projectEntityTypes);
      return entityTypes;
    }

    public IProjectEntityTypeInternal CreateProjectEntityType(string identifier) {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls(ImplConstants.PrjOtDmsProjectEntityType, LoadLevel.Parsed);

      string ProjectObjectTypeName = ImplConstants.PrjOtDmsProjectEntityType;
      object projectEntityType = CreateProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
      return (ProjectEntityTypeInternal)projectEntityType;
    }

    public IProjectEntityTypeInternal GetProjectEntityType(string identifier) {
      return this.GetProjectEntityType(identifier, true);
    }

    /// <summary>
    /// loadAll false avoids the project-wide Load and only builds this type's map; Import's cleanup
    /// goes through the loading overload.
    /// </summary>
    internal IProjectEntityTypeInternal GetProjectEntityType(string identifier, bool loadAll) {
      if (loadAll) {
        Load(LoadLevel.Parsed);
        LoadProjectObjectImpls(ImplConstants.PrjOtDmsProjectEntityType, LoadLevel.Parsed);
      } else {
        LoadProjectObjectImpls(ImplConstants.PrjOtDmsProjectEntityType);
      }

      string ProjectObjectTypeName = ImplConstants.PrjOtDmsProjectEntityType;
      object projectEntityType = GetProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
      if (projectEntityType != null) {
        return (ProjectEntityTypeInternal)projectEntityType;
      }
      return null;
    }

    public void DeleteProjectEntityType(string identifier) {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls(ImplConstants.PrjOtDmsProjectEntityType, LoadLevel.Parsed);

      // manage outdated record type user group profiles
      ICollection<IProjectPart> recordTypeUserGroupInfoCollection
        = GetProjectObjectImpls(ImplConstants.DmsEtRecordTypeUserGroupInfo);

      // Mappings pointing at the deleted entity type are cleared before the type is removed.
      foreach (PermissionProfileProjectUserGroupMappingInternal recordTypeUserGroupPermissionProfile in recordTypeUserGroupInfoCollection) {
        if (Equals(identifier, recordTypeUserGroupPermissionProfile.RecordTypeId)) {
          recordTypeUserGroupPermissionProfile.Clear();
        }
      }

      string ProjectObjectTypeName = ImplConstants.PrjOtDmsProjectEntityType;
      DeleteProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
    }

    /// <summary>
    /// Clears every user group mapping whose entity type cannot be found in the project any more;
    /// both Import and SetProjectXml on the project model call it.
    /// </summary>
    private void UpdateProjectEntityTypeReferences() {
      ICollection<IProjectPart> recordTypeUserGroupCollection = GetProjectObjects(ImplConstants.DmsEtRecordTypeUserGroupInfo, null);
      {
        foreach (PermissionProfileProjectUserGroupMappingInternal recordTypeUserGroupPermissionProfileMapping in recordTypeUserGroupCollection) {
          ProjectEntityTypeInternal projectRecordType =
            (ProjectEntityTypeInternal)this.GetProjectEntityType(recordTypeUserGroupPermissionProfileMapping.RecordTypeId);
          if (projectRecordType == null) {
            recordTypeUserGroupPermissionProfileMapping.Clear();
          }
        }
      }
    }

    #endregion RecordTypeProfile

    #region RecordAccessRightProfile

    public ICollection<IProjectPart> GetRecordAccessRightProfiles() {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls(ImplConstants.DmsEtRecordAccessRightProfile, LoadLevel.Parsed);

      // iterate on a holded collection all the time because write may change the objects
      ICollection<IProjectPart> projectEtAccessRightCollection
        = GetProjectObjectImpls(ImplConstants.DmsEtRecordAccessRightProfile);
      return projectEtAccessRightCollection;
    }

    public IProjectEntityTypePermissionProfile CreateRecordAccessRightProfile(string identifier) {
      return this.RecreateRecordAccessRightProfile(identifier, null);
    }

    /// <summary>
    /// Without an entity the profile is created and a duplicate throws NotSupportedException; with
    /// one it is parsed from the entity.
    /// </summary>
    public IProjectEntityTypePermissionProfile RecreateRecordAccessRightProfile(string identifier, IEntity genericEntity) {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls(ImplConstants.DmsEtRecordAccessRightProfile, LoadLevel.Parsed);
      object accessRightProfile = null;
      if (genericEntity == null) {
        accessRightProfile = CreateProjectObjectImpl(ImplConstants.DmsEtRecordAccessRightProfile,
          new object[] { identifier } );
      } else {
        accessRightProfile = InitProjectObjectImpl(ImplConstants.DmsEtRecordAccessRightProfile, null, genericEntity);
      }
      return (ProjectEntityTypePermissionProfileInternal) accessRightProfile;
    }

    public IProjectEntityTypePermissionProfile GetRecordAccessRightProfile(string identifier) {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls(ImplConstants.DmsEtRecordAccessRightProfile, LoadLevel.Parsed);

      string ProjectObjectTypeName = ImplConstants.DmsEtRecordAccessRightProfile;
      object accessRightProfile = GetProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
      return (ProjectEntityTypePermissionProfileInternal)accessRightProfile;
    }

    public void DeleteRecordAccessRightProfile(string identifier) {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls(ImplConstants.DmsEtRecordAccessRightProfile, LoadLevel.Parsed);

      string ProjectObjectTypeName = ImplConstants.DmsEtRecordAccessRightProfile;
      DeleteProjectObjectImpl(ProjectObjectTypeName, new object[] { identifier });
    }

    /// <summary>
    /// Goes through the mapping of user group and entity type to the profile name, then looks up
    /// that profile. The id values must be in the same order as the mapping's id names: user group
    /// id first, entity type second. Null is returned when there is no mapping or the mapping holds
    /// no profile name.
    /// </summary>
    internal IProjectEntityTypePermissionProfile GetRecordAccessRightProfile(IProjectEntityTypeInternal projectEntityType, IProjectUserGroupInternal projectUserGroup) {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls(ImplConstants.DmsEtRecordTypeUserGroupInfo, LoadLevel.Parsed);

      string ProjectObjectTypeName = ImplConstants.DmsEtRecordTypeUserGroupInfo;
      object retVal = GetProjectObjectImpl(ProjectObjectTypeName, new object[] { projectUserGroup.UserGroupId, projectEntityType.Identifier });
      if (retVal == null) {
        return null;
      }
      PermissionProfileProjectUserGroupMappingInternal recordTypeUserGroupPermissionProfileMapping
        = (PermissionProfileProjectUserGroupMappingInternal)retVal;
      string profileName = recordTypeUserGroupPermissionProfileMapping.RecordAccessRightProfileName;
      if (profileName == null) {
        return null;
      }
      return GetRecordAccessRightProfile(profileName);
    }

    internal IPermissionProfileProjectUserGroupMappingInternal GetRecordTypeUserGroupInfo(string entityTypeIdentifier, string userGroupIdentifier) {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls(ImplConstants.DmsEtRecordTypeUserGroupInfo, LoadLevel.Parsed);
      string ProjectObjectTypeName = ImplConstants.DmsEtRecordTypeUserGroupInfo;
      // Same id order as above: user group identifier first, entity type identifier second.
      object retVal = GetProjectObjectImpl(ProjectObjectTypeName, new object[] { userGroupIdentifier, entityTypeIdentifier });
      return retVal as PermissionProfileProjectUserGroupMappingInternal;
    }

    /// <summary>
    /// Creates or updates the mapping so that it holds the name of the given profile. A null
    /// profile with no mapping returns without creating anything; a null profile with a mapping
    /// keeps the mapping and sets its profile name to null. A missing mapping is parsed from entity
    /// when one is given, or created otherwise.
    /// </summary>
    internal void SetRecordAccessRightProfile(IProjectEntityTypeInternal projectEntityType, IProjectUserGroupInternal projectUserGroup,
                                              IProjectEntityTypePermissionProfile profile, IEntity entity) {
      Load(LoadLevel.Parsed);
      LoadProjectObjectImpls(ImplConstants.DmsEtRecordTypeUserGroupInfo, LoadLevel.Parsed);

      string ProjectObjectTypeName = ImplConstants.DmsEtRecordTypeUserGroupInfo;
      object retVal = GetProjectObjectImpl(ProjectObjectTypeName, new object[] { projectUserGroup.UserGroupId, projectEntityType.Identifier });

      string profileName = null;
      if (profile != null) {
        profileName = profile.ProfileName;
      } else {
        if (retVal == null) {
          return; // no existing filter and filter is null - no need to create anything
        }
      }

      if (retVal == null) {
        if (entity == null) {
          retVal = CreateProjectObjectImpl(ImplConstants.DmsEtRecordTypeUserGroupInfo,
                                                        new object[] { projectUserGroup.UserGroupId, projectEntityType.Identifier });
        } else {
          retVal = InitProjectObjectImpl(ImplConstants.DmsEtRecordTypeUserGroupInfo, null, entity);
        }
      }
      PermissionProfileProjectUserGroupMappingInternal recordTypeUserGroupPermissionProfileMapping
        = (PermissionProfileProjectUserGroupMappingInternal)retVal;
      recordTypeUserGroupPermissionProfileMapping.RecordAccessRightProfileName = profileName;
    }
    #endregion RecordAccessRightProfile

    #endregion persistance of user- and userGroup-profiles

    #region project entities

    #region generic methods

    /// <summary>
    /// Registers the entity type on demand, imports its entities from the XML, and disposes every
    /// existing part of the type that the XML did not contain. When the XML holds none of this
    /// type, the import returns null and all existing parts of the type are disposed.
    /// </summary>
    private void ImportProjectEntities(string EntityTypeName, System.Xml.XmlNode xmlTransportNode, System.Xml.XmlNode xmlProject) {
      MakeEntityProjectObjectInfo(EntityTypeName);
      System.Collections.ICollection entities = ImportProjectObjectImpls(EntityTypeName, xmlTransportNode, xmlProject);
      DeleteProjectObjectImpls(EntityTypeName, null, entities);
    }

    /// <summary>
    /// The entity type is registered in the shared configuration before loading, as
    /// LoadProjectObjectImpls needs its ProjectObjectInfo.
    /// </summary>
    public void LoadProjectEntities(string EntityTypeName, LoadLevel loadLevel) {
      MakeEntityProjectObjectInfo(EntityTypeName);
      LoadProjectObjectImpls(EntityTypeName, loadLevel);
    }

    /// <summary>
    /// A copy of the loaded parts of the given entity type, registered on demand.
    /// </summary>
    public ICollection<IProjectPart> GetProjectEntities(string entityTypeIdentifier) {
      Load(LoadLevel.Parsed);
      MakeEntityProjectObjectInfo(entityTypeIdentifier);
      LoadProjectObjectImpls(entityTypeIdentifier);
      return GetProjectObjectImpls(entityTypeIdentifier);
    }

    /// <summary>
    /// Creates a new BaseProjectObject for the current project.
    /// </summary>
    public IProjectEntityInternal CreateProjectEntity(string entityTypeIdentifier, object[] idValues) {
      return RecreateProjectEntity(entityTypeIdentifier, idValues, null);
    }

    /// <summary>
    /// Without an entity the part is created from idValues, and a duplicate throws
    /// NotSupportedException; with one it is parsed from the entity and stored under the id it
    /// reports.
    /// </summary>
    public IProjectEntityInternal RecreateProjectEntity(string entityTypeIdentifier, object[] idValues, IEntity genericEntity) {
      Load(LoadLevel.Parsed);
      MakeEntityProjectObjectInfo(entityTypeIdentifier);
      LoadProjectObjectImpls(entityTypeIdentifier);
      object projectObject = null;
      if (genericEntity == null) {
        projectObject = CreateProjectObjectImpl(entityTypeIdentifier, idValues);
      } else {
        projectObject = InitProjectObjectImpl(entityTypeIdentifier, null, genericEntity);
      }

      return projectObject as IProjectEntityInternal;
    }

    /// <summary>
    /// Gets the named BaseProjectObject for the current project. 
    /// </summary>
    public IEntityProjectObjectInternal GetProjectEntity(string EntityTypeName, object[] idValues) {
      Load(LoadLevel.Parsed);
      MakeEntityProjectObjectInfo(EntityTypeName);
      LoadProjectObjectImpls(EntityTypeName);

      // Null idValues give the first part in the map, when there is one; a missing part gives
      // null.
      object obj = GetProjectObjectImpl(EntityTypeName, idValues);

      return (IEntityProjectObjectInternal)obj;
    }

    /// <summary>
    /// Deletes the named BaseProjectObject for the current project.
    /// </summary>
    public void DeleteProjectEntity(string EntityTypeName, object[] idValues) {
      Load(LoadLevel.Parsed);
      MakeEntityProjectObjectInfo(EntityTypeName);
      LoadProjectObjectImpls(EntityTypeName);
      // A missing part is ignored.
      DeleteProjectObjectImpl(EntityTypeName, idValues);
    }

    #endregion generic methods


    #region Administration AccessRights

    /// <summary>
    /// Never null: when no administration ACL part exists one is parsed from a null entity and
    /// stored, so the first read of this property adds a part to the project.
    /// </summary>
    public IAdminACLInternal AdminACL {
      get {
        LoadProjectObjectImpls(ImplConstants.PrjOtAdministrationAcl);
        IProjectPart retValItem
          = GetProjectObjectImpl(ImplConstants.PrjOtAdministrationAcl, null);
        if (retValItem == null) {
          retValItem
            = InitProjectObjectImpl(ImplConstants.PrjOtAdministrationAcl, null, (IEntity)null);
        }
        return (AdminACLInternal) retValItem;
      }
    }

    public IAdminACEInternal CreateAdminACE(long userOrGroupId) {
      return this.RecreateAdminACE(userOrGroupId, null);
    }

    /// <summary>
    /// Without an entity the ACE is created for the numeric principal id; with one it is parsed
    /// from it. Changes to ACE parts set aclChanged through ObjectChangedHandler.
    /// </summary>
    public IAdminACEInternal RecreateAdminACE(long userOrGroupId, IEntity genericEntity) {
      LoadProjectObjectImpls(ImplConstants.DmsEtAdministrationUserGroupInfo);
      object adminAce = null;
      if (genericEntity == null) {
        adminAce = CreateProjectObjectImpl(ImplConstants.DmsEtAdministrationUserGroupInfo, 
          new object[] { userOrGroupId } );
      } else {
        adminAce = InitProjectObjectImpl(ImplConstants.DmsEtAdministrationUserGroupInfo, null, genericEntity);
      }
      return adminAce as IAdminACEInternal;
    }

    public void RemoveAdminACE(long userOrGroupId) {
      LoadProjectObjectImpls(ImplConstants.DmsEtAdministrationUserGroupInfo);
      string ProjectObjectTypeName = ImplConstants.DmsEtAdministrationUserGroupInfo;
      // A missing ACE is ignored.
      DeleteProjectObjectImpl(ProjectObjectTypeName, new object[] { userOrGroupId });
    }

    #endregion Administration AccessRights


    #region InputValidationEntity of Project
    public IInputValidationInternal GetInputValidation() {
      LoadProjectObjectImpls(ImplConstants.DmsEtInputValidation);
      // An empty id array is used to address the single input validation part.
      object inputValidation
        = GetProjectObjectImpl(ImplConstants.DmsEtInputValidation, new object[] { });
      return inputValidation as IInputValidationInternal;
    }

    public IInputValidationInternal GetCreateInputValidation() {
      LoadProjectObjectImpls(ImplConstants.DmsEtInputValidation);
      IInputValidationInternal inpValid
        = GetProjectObjectImpl(ImplConstants.DmsEtInputValidation, new object[] { })
          as IInputValidationInternal;
      // Creates the input validation part only if none exists, so repeated calls return the same
      // part.
      if (inpValid == null) {
        inpValid = CreateProjectObjectImpl(ImplConstants.DmsEtInputValidation, null)
                    as IInputValidationInternal;
      }
      return inpValid;
    }

    /// <summary>
    /// Initializes the input validation object for the current project.
    /// </summary>
    public void InitInputValidation() {
      // Parses a part from a null entity and stores it under its reported id, replacing an
      // existing part with the same id in the map.
      InitProjectObjectImpl(ImplConstants.DmsEtInputValidation, null, (IEntity)null);
    }
    #endregion InputValidationEntity of Project

    /// <summary>
    /// Adds a project item to the project.
    /// </summary>
    /// <param name="projectItem"></param>
    public virtual void AddProjectItem(IProjectItemInternal projectItem) {
      // Wraps a project item as a part. Writable items go into their own object type with
      // WritableProjectItemProjectObject, other items into the plain project item type. That split
      // is what CreatedOrderedProjectObjectMaps uses to write writable items first.
      Load(LoadLevel.Parsed);
      string projectObjectTypeName = ImplConstants.PrjOtProjectItem;
      Type implementationType = typeof(ProjectItemProjectPart);
      if (projectItem is IWritableProjectItemInternal) {
        projectObjectTypeName = ImplConstants.PrjOtWritableProjectItem;
        implementationType = typeof(WritableProjectItemProjectObject);
      }
      MakeTypedProjectObjectInfo(projectObjectTypeName, implementationType);
      LoadProjectObjectImpls(projectObjectTypeName);
      // The item is wrapped in a property set because the parse constructor takes a property set,
      // not the item.
      IPropertySetInternal propertySet = new ProjectItemPropertySet(projectItem);
      InitProjectObjectImpl(projectObjectTypeName, null, propertySet);
    }


    /// <summary>
    /// Removes a project item from the project.
    /// </summary>
    /// <param name="projectItem"></param>
    public virtual void RemoveProjectItem(IProjectItemInternal projectItem) {
      Load(LoadLevel.Parsed);
      string projectObjectTypeName = ImplConstants.PrjOtProjectItem;
      Type implementationType = typeof(ProjectItemProjectPart);
      if (projectItem is IWritableProjectItemInternal) {
        projectObjectTypeName = ImplConstants.PrjOtWritableProjectItem;
        implementationType = typeof(WritableProjectItemProjectObject);
      }
      MakeTypedProjectObjectInfo(projectObjectTypeName, implementationType);
      LoadProjectObjectImpls(projectObjectTypeName);
      ICollection<IProjectPart> projectItemProjectPartCollection
        = GetProjectObjectImpls(projectObjectTypeName, null);
      // Matches by reference, so only parts wrapping this very item are disposed.
      foreach (ProjectItemProjectPart projectItemProjectPart in projectItemProjectPartCollection) {
        if (projectItemProjectPart.ProjectItem == projectItem) {
          DisposeProjectObjectImpl(projectObjectTypeName, projectItemProjectPart);
        }
      }
    }





    #region methods specifically for project entities


    /// <summary>
    /// Four cases. With a node and an existing part, the node replaces its XML and the dependent
    /// parts are dropped and rebuilt. With a node and no part, a part is created first. With no
    /// node and an existing part, the dependents are dropped and the part is emptied or deleted
    /// depending on keepEmptyXml. With neither, nothing happens. Project references are refreshed
    /// whenever the project model's XML changed.
    /// </summary>
    private void SetProjectXml(string projectXmlType, object[] idValues, System.Xml.XmlNode xmlNode, bool keepEmptyXml) {
      LoadProjectObjectImpls(projectXmlType);
      XmlEntityProjectPart xmlProjectEntity = (XmlEntityProjectPart)GetProjectObjectImpl(projectXmlType, idValues);
      if (xmlNode != null && xmlProjectEntity != null) {
        xmlProjectEntity.SetXmlNode(xmlNode);
        // Dependents are dropped before the reload so that no part parsed from the old XML
        // survives.
        DeleteDependentProjectObjectImpls(projectXmlType, idValues, false);
        ReloadDependentProjectObjectImpls(projectXmlType, idValues, true);
        if (xmlProjectEntity is ProjectModelInternal) {
          UpdatePrjReferences();
        }
      } else if (xmlNode != null && xmlProjectEntity == null) {
        xmlProjectEntity = (XmlEntityProjectPart)CreateProjectObjectImpl(projectXmlType, idValues);
        xmlProjectEntity.SetXmlNode(xmlNode);
        ReloadDependentProjectObjectImpls(projectXmlType, idValues, true);
      } else if (xmlNode == null && xmlProjectEntity != null) {
        DeleteDependentProjectObjectImpls(projectXmlType, idValues, false);
        if (xmlProjectEntity is ProjectModelInternal) {
          UpdatePrjReferences();
        }
        // Remove to support extra import
        if (keepEmptyXml) {
          // Sets a null node on the part instead of deleting it, so the part itself stays in its
          // map.
          xmlProjectEntity.SetXmlNode(xmlNode);
        } else {
          DeleteProjectObjectImpl(projectXmlType, idValues);
        }
      }
    }

    /// <summary>
    /// For each table entry whose base object type equals baseObjectType, a loaded map has all its
    /// parts disposed; markReload then also removes the map so the next access parses it again. An
    /// unloaded map gets an empty one when markReload is false, so it counts as loaded and empty.
    /// Only the static table is scanned, not runtime-registered types.
    /// </summary>
    private void DeleteDependentProjectObjectImpls(string baseObjectType, object[] idValues, bool markReload) {
      IProjectPart baseProjectObject = this.GetProjectObjectImpl(baseObjectType, idValues);
      if (baseProjectObject != null && baseProjectObject is AlraVia.Customization.Lib.Impl.IBaseProjectObject) {
        foreach (ProjectObjectInfo dependentObjectInfo in projectObjectInfo) {
          if (baseObjectType.Equals(dependentObjectInfo.BaseObjectTypeName)) {
            if (projectObjectMaps.ContainsKey(dependentObjectInfo.ObjectType)) {
              DeleteProjectObjectImpls(dependentObjectInfo.ObjectType, null, null);
              if (markReload) {
                projectObjectMaps.Remove(dependentObjectInfo.ObjectType);
              }
            } else if (!markReload) {
              SetProjectObjectMap(dependentObjectInfo.ObjectType, new Dictionary<string, IProjectPart>());
            }
          }
        }
      }
    }

    /// <summary>
    /// Rebuilds every table type whose base object type equals baseObjectType. forceReload first
    /// drops the map. Types that had load info are reset to Nothing and loaded again to their
    /// previous level, while types without load info stay unloaded until next accessed. Returns
    /// true when at least one such map was missing just before its reload.
    /// </summary>
    private bool ReloadDependentProjectObjectImpls(string baseObjectType, object[] idValues, bool forceReload) {
      bool retVal = false;
      IProjectPart baseProjectObject = this.GetProjectObjectImpl(baseObjectType, idValues);
      if (baseProjectObject != null && baseProjectObject is AlraVia.Customization.Lib.Impl.IBaseProjectObject) {
        foreach (ProjectObjectInfo dependentObjectInfo in projectObjectInfo) {
          if (baseObjectType.Equals(dependentObjectInfo.BaseObjectTypeName)) {
            if (forceReload) {
              projectObjectMaps.Remove(dependentObjectInfo.ObjectType);
            }
            ProjectLoadInfo projectLoadInfo = (ProjectLoadInfo)this.projectLoadInfo[dependentObjectInfo.ObjectType];
            if (projectLoadInfo != null) {
              if (!projectObjectMaps.ContainsKey(dependentObjectInfo.ObjectType)) {
                retVal = true;
              }
              LoadLevel loadedLevel = projectLoadInfo.LoadedLevel;
              projectLoadInfo.LoadedLevel = LoadLevel.Nothing;
              LoadProjectObjectImpls(dependentObjectInfo.ObjectType, loadedLevel);
            }
          }
        }
      }
      return retVal;
    }

    /// <summary>
    /// First registration wins: a type already in the shared configuration keeps its existing info,
    /// even if another implementation type is passed now.
    /// </summary>
    private ProjectObjectInfo MakeTypedProjectObjectInfo(string objectType, Type implementationType) {
      ProjectObjectInfo projectObjectInfo = (ProjectObjectInfo)projectObjectConfig[objectType];
      if (projectObjectInfo == null) {
        projectObjectInfo = ProjectObjectInfo.NewTypedProjectObjectInfo(objectType,
                                                implementationType,
                                                null, null, ProjectObjectInfo.ParseTypes);
        projectObjectConfig[objectType] = projectObjectInfo;
      }
      return projectObjectInfo;
    }

    /// <summary>
    /// The entity type name doubles as the object type. Every such type uses ProjectEntityInternal
    /// as its implementation, and the entry goes into the shared context configuration on first
    /// use.
    /// </summary>
    private ProjectObjectInfo MakeEntityProjectObjectInfo(string EntityTypeName) {
      string objectType = EntityTypeName;
      ProjectObjectInfo projectObjectInfo = (ProjectObjectInfo)projectObjectConfig[objectType];
      if (projectObjectInfo == null) {
        projectObjectInfo = ProjectObjectInfo.NewEntityProjectObjectInfo(objectType, typeof(ProjectEntityInternal),
                                                                              null, EntityTypeName, customizationModel,
                                                                              ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseTypes);
        projectObjectConfig[objectType] = projectObjectInfo;
      }
      return projectObjectInfo;
    }

    /// <summary>
    /// Reads the part's id values from an entity XML element in the order of idNames. Each value is
    /// parsed with the data type and multivalue flag of the matching primitive type from the edit
    /// context; an unknown name is parsed as a single string. For example, the names [user group
    /// id, record type id] give a two-element array in that order.
    /// </summary>
    private object[] IdValuesFromXml(string[] idNames, System.Xml.XmlNode xmlEntity) {
      object[] idValues = null;
      // Only non-empty arrays get ids. A null or empty array gives none.
      if (idNames != null && idNames.Length > 0) {
        idValues = new object[idNames.Length];
        new ModelXmlParser();
        for (int i = 0; i < idValues.Length; i++) {
          string idName = idNames[i];
          AlraVia.Customization.Model.DataDict.DataType dataType = AlraVia.Customization.Model.DataDict.DataType.STRING;
          bool isMultivalue = false;
          AlraVia.Customization.Model.DataDict.IPrimitiveType primitiveType
            = this.customizationModel.EditContext.GetTypeByIdentifier(idName) as AlraVia.Customization.Model.DataDict.IPrimitiveType;
          if (primitiveType != null) {
            dataType = primitiveType.DataType;
            isMultivalue = primitiveType.IsMultivalue;
          }
          object idValue = ModelXmlParser.ParsePropertyValueXml(idName, dataType, isMultivalue, null, xmlEntity);
          idValues[i] = idValue;
        }
      }
      return idValues;
    }

    /// <summary>
    /// True only when the type has a map with at least one part; the indexer throws for a type with
    /// no map.
    /// </summary>
    private bool ExistProjectObjectImpls(string objectType) {
      IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[objectType];
      return projectObjectMap != null && projectObjectMap.Count > 0;
    }

    /// <summary>
    /// Creates a part through the type's create constructor. Precondition: the type's map must
    /// exist, since the indexer throws KeyNotFoundException otherwise. The id is checked before
    /// construction when idValues yield one, and otherwise after construction from the part's own
    /// id values; a clash then disposes the new part and throws NotSupportedException.
    /// </summary>
    private IProjectPart CreateProjectObjectImpl(string objectType, object[] idValues) {
      IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[objectType];
      string id = ProjectPart.IdString(idValues);
      if (id != null && projectObjectMap.ContainsKey(id)) {
        throw new System.NotSupportedException("tried to add already existing "
          + objectType + " " + id.ToString() + "!");
      }
      ProjectObjectInfo oinfo = (ProjectObjectInfo)projectObjectConfig[objectType];
      IBaseProjectObject baseProjectObject = null;
      if (oinfo.BaseObjectTypeName != null) {
        // The base object is made on demand, so creating a dependent part can also create its
        // base, for example the IDO model for a qualifier type.
        baseProjectObject = (IBaseProjectObject)this.MakeProjectObjectImpl(oinfo.BaseObjectTypeName, null);
        if (baseProjectObject == null) {
          string msg = string.Format("could not make base project object {0} for project object {1} {2}!",
            oinfo.BaseObjectTypeName, objectType, id);
          throw new System.Configuration.ConfigurationErrorsException(msg);
        }
      }
      System.Reflection.ConstructorInfo constructor = oinfo.CreateConstructor;
      object retVal
        = constructor.Invoke(new object[] { (ProjectInternal)this, oinfo, baseProjectObject, idValues });
      IProjectPart projectObject = (IProjectPart)retVal;
      if (id == null) {
        id = ProjectPart.IdString(projectObject.IdValues);
        if (projectObjectMap.ContainsKey(id)) {
          projectObject.dispose();
          throw new System.NotSupportedException("tried to add already existing "
            + objectType + " " + id.ToString() + "!");
        }
      }
      // Error items go into the map only: they are neither added to a base object nor watched, and
      // raise no creation event.
      if (projectObject is IErrorItem) {
        // do not connect this to a base object
        projectObjectMap[id] = projectObject;
        return projectObject;
      }
      if (baseProjectObject != null) {
        baseProjectObject.AddObject(projectObject);
      }
      if (this != baseProjectObject) {
        PropertyHandler.RegisterPropertyChangedHandler(ObjectChangedHandler, projectObject);
        //raise event
        ObjectChangedHandler((IPropertySetInternal)projectObject, ImplConstants.PrjPtCreated, false);
      }
      projectObjectMap[id] = projectObject;
      return projectObject;
    }

    /// <summary>
    /// Same steps as the two-argument overload. The only difference is that with recreateCheck an
    /// object the base already contains is not added to it a second time; the part is still
    /// registered and stored in the map.
    /// </summary>
    private IProjectPart CreateProjectObjectImpl(string objectType, object[] idValues, bool recreateCheck) {
      IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[objectType];
      string id = ProjectPart.IdString(idValues);
      if (id != null && projectObjectMap.ContainsKey(id)) {
        throw new System.NotSupportedException("tried to add already existing "
          + objectType + " " + id.ToString() + "!");
      }
      ProjectObjectInfo oinfo = (ProjectObjectInfo)projectObjectConfig[objectType];
      IBaseProjectObject baseProjectObject = null;
      if (oinfo.BaseObjectTypeName != null) {
        baseProjectObject = (IBaseProjectObject)this.MakeProjectObjectImpl(oinfo.BaseObjectTypeName, null);
        if (baseProjectObject == null) {
          string msg = string.Format("could not make base project object {0} for project object {1} {2}!",
            oinfo.BaseObjectTypeName, objectType, id);
          throw new System.Configuration.ConfigurationErrorsException(msg);
        }
      }
      System.Reflection.ConstructorInfo constructor = oinfo.CreateConstructor;
      object retVal
        = constructor.Invoke(new object[] { (ProjectInternal)this, oinfo, baseProjectObject, idValues });
      IProjectPart projectObject = (IProjectPart)retVal;
      if (id == null) {
        id = ProjectPart.IdString(projectObject.IdValues);
        if (projectObjectMap.ContainsKey(id)) {
          projectObject.dispose();
          throw new System.NotSupportedException("tried to add already existing "
            + objectType + " " + id.ToString() + "!");
        }
      }
      if (projectObject is IErrorItem) {
        // do not connect this to a base object
        projectObjectMap[id] = projectObject;
        return projectObject;
      }
      if (baseProjectObject != null) {
        if (!(recreateCheck && baseProjectObject.ContainsObject(projectObject))) {
          baseProjectObject.AddObject(projectObject);
        } else {
          /* ignore equal objects */
        }
      }
      if (this != baseProjectObject) {
        PropertyHandler.RegisterPropertyChangedHandler(ObjectChangedHandler, projectObject);
        //raise event
        ObjectChangedHandler((IPropertySetInternal)projectObject, ImplConstants.PrjPtCreated, false);
      }
      projectObjectMap[id] = projectObject;
      return projectObject;
    }

    /// <summary>
    /// Returns the parts the XML yielded for this type, or null when it has none. The project type
    /// imports the project record itself. Entity-backed types read every element of their entity
    /// type whose project id equals the Id property of the project record. Types without an entity
    /// type are cleared and rebuilt from their base objects.
    /// </summary>
    private ICollection ImportProjectObjectImpls(string objectType, System.Xml.XmlNode xmlTransportNode, System.Xml.XmlNode xmlProject) {
      ProjectObjectInfo projectObjectInfo = (ProjectObjectInfo)projectObjectConfig[objectType];

      if (object.Equals(objectType, ImplConstants.DmsEtProject)) {
        IProjectPart projectObject = ImportProjectObjectImpl(objectType, xmlTransportNode, xmlProject, xmlProject);
        return new object[] { projectObject };
      } else {
        if (projectObjectInfo.EntityTypeName != null) {
          string id = DmsXml.GetProperty(xmlProject, "nordaza.dms:Id");
          System.Xml.XmlNode xmlEntities = DmsXml.GetChildElement(xmlTransportNode, ImplConstants.XmlTagEntities);
          System.Collections.ICollection xmlEntityCollection
            = DmsXml.GetEntityElements(xmlEntities, projectObjectInfo.EntityTypeName, ImplConstants.DmsPtProjectId, id);

          if (xmlEntityCollection != null && xmlEntityCollection.Count > 0) {
            System.Collections.IList projectObjectCollection = new System.Collections.ArrayList();
            foreach (System.Xml.XmlElement xmlEntity in xmlEntityCollection) {
              IProjectPart projectObject = ImportProjectObjectImpl(objectType, xmlTransportNode, xmlProject, xmlEntity);
              projectObjectCollection.Add(projectObject);
            }
            return projectObjectCollection;
          }
          // Null tells the callers that nothing was imported, which makes them dispose every
          // existing part of the type.
          return null; // objects may have been deleted
        } else {
          DeleteProjectObjectImpls(objectType, null, null);
          return InitProjectObjectImpls(objectType);
        }
      }
    }

    /// <summary>
    /// Reuses the part with the same id values when one exists, so an import updates parts in
    /// place; otherwise it creates one. The part must be an EntityProjectPart, since the cast
    /// throws InvalidCastException otherwise.
    /// </summary>
    private IProjectPart ImportProjectObjectImpl(string objectType, System.Xml.XmlNode xmlTransportNode, System.Xml.XmlNode xmlProject, System.Xml.XmlNode xmlEntity) {
      ProjectObjectInfo projectObjectInfo = (ProjectObjectInfo)projectObjectConfig[objectType];
      IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[objectType];
      string[] idNames = projectObjectInfo.IdNames;
      object[] idValues = IdValuesFromXml(idNames, xmlEntity);
      IProjectPart projectObject = this.GetProjectObjectImpl(objectType, idValues);
      if (projectObject == null) {
        projectObject = this.CreateProjectObjectImpl(objectType, idValues);
      }
      EntityProjectPart entityProjectObject = (EntityProjectPart)projectObject;
      entityProjectObject.ParseXml(xmlTransportNode, xmlProject, xmlEntity);
      return projectObject;
    }

    /// <summary>
    /// Replaces the type's map with an empty one, then fills it from one of three sources: nothing
    /// for types without a parse constructor, the source property sets of each base object, or the
    /// project's stored entities of the type's entity type. Returns a copy of the filled map's
    /// values.
    /// </summary>
    private ICollection InitProjectObjectImpls(string objectType) {
      ProjectObjectInfo projectObjectInfo = (ProjectObjectInfo)projectObjectConfig[objectType];
      SetProjectObjectMap(objectType, new Dictionary<string, IProjectPart>());
      if (projectObjectInfo.ParseConstructor == null) {
        // this is a standalone project model, do nothing yet
        return new List<IProjectPart>(projectObjectMaps[objectType].Values);
      }
      if (projectObjectInfo.BaseObjectTypeName != null) {
        // The base type is loaded first so its parts exist to supply the property sets.
        LoadProjectObjectImpls(projectObjectInfo.BaseObjectTypeName);
        ICollection<IProjectPart> baseProjectObjectCollection
          = GetProjectObjectImpls(projectObjectInfo.BaseObjectTypeName, null);
        foreach (IBaseProjectObject baseProjectObject in baseProjectObjectCollection) {
          ICollection sourcePropertySetCollection
            = baseProjectObject.GetSourcePropertySets(projectObjectInfo);
          foreach (IPropertySetInternal projectObjectPropertySet in sourcePropertySetCollection) {
            InitProjectObjectImpl(objectType, baseProjectObject, projectObjectPropertySet);
          }
        }
      } else if (projectObjectInfo.EntityTypeName != null) {
        // GetProjectRecords loads all project part entities on first use, so the first
        // entity-backed type loaded pays that cost.
        ICollection<IEntity> entities = GetProjectRecords(projectObjectInfo.EntityTypeName);
        foreach (IEntity e in entities) {
          InitProjectObjectImpl(objectType, null, e);
        }
      }
      // iterate on a holded collection all the time because write may change the objects
      return new List<IProjectPart>(projectObjectMaps[objectType].Values);
    }

    /// <summary>
    /// Parses a part from a property set through the type's parse constructor and stores it under
    /// the id it reports. A part already stored under the same id is replaced in the map, and the
    /// replaced part keeps its change handler.
    /// </summary>
    private IProjectPart InitProjectObjectImpl(string objectType, IBaseProjectObject baseProjectObject, IPropertySetInternal propertySet) {
      IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[objectType];
      ProjectObjectInfo projectObjectInfo = (ProjectObjectInfo)projectObjectConfig[objectType];
      System.Reflection.ConstructorInfo constructor = projectObjectInfo.ParseConstructor;
      object retVal
        = constructor.Invoke(new object[] { (ProjectInternal)this, projectObjectInfo, baseProjectObject, propertySet });
      IProjectPart projectObject = (IProjectPart)retVal;
      // Parts whose base object is this project are not watched by ObjectChangedHandler.
      if (this != baseProjectObject) {
        PropertyHandler.RegisterPropertyChangedHandler(ObjectChangedHandler, projectObject);
      }
      string id = ProjectPart.IdString(projectObject.IdValues);
      if (projectObjectMap.ContainsKey(id)) {
        // this point is not reached in normal cases
        try {
          ProjectModelInternal projectModel
            = (ProjectModelInternal)GetProjectObjectImpl(ImplConstants.DmsEtProject, null);
          if (projectModel != null) {
            string projectName = (string)projectModel.ProjectName;
          }
          //this point is reached e. g. if implementation doesn't create documents in each case or deterioration
        } catch (System.Exception) {
          //do nothing here because this is a necessary hack
        }
      }
      projectObjectMap[id] = projectObject;
      return projectObject;
    }

    /// <summary>
    /// Same as the property set overload, but the parse constructor receives an entity; a null
    /// entity is passed through to it as is.
    /// </summary>
    private IProjectPart InitProjectObjectImpl(string objectType, IBaseProjectObject baseProjectObject, IEntity entity) {
      IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[objectType];
      ProjectObjectInfo projectObjectInfo = (ProjectObjectInfo)projectObjectConfig[objectType];
      System.Reflection.ConstructorInfo constructor = projectObjectInfo.ParseConstructor;
      object retVal
        = constructor.Invoke(new object[] { (ProjectInternal)this, projectObjectInfo, baseProjectObject, entity });
      IProjectPart projectObject = (IProjectPart)retVal;
      if (this != baseProjectObject) {
        PropertyHandler.RegisterPropertyChangedHandler(ObjectChangedHandler, projectObject);
      }
      string id = ProjectPart.IdString(projectObject.IdValues);
      if (projectObjectMap.ContainsKey(id)) {
        // this point is not reached in normal cases
        try {
          ProjectModelInternal projectModel
            = (ProjectModelInternal)GetProjectObjectImpl(ImplConstants.DmsEtProject, null);
          if (projectModel != null) {
            string projectName = (string)projectModel.ProjectName;
          }
          //this point is reached e. g. if implementation doesn't create documents in each case or deterioration
        } catch (System.Exception) {
          //do nothing here because this is a necessary hack
        }
      }
      projectObjectMap[id] = projectObject;
      return projectObject;
    }

    /// <summary>
    /// Empty map: null. When IdString of idValues is null, the first entry in the dictionary's
    /// enumeration order is returned, which is how single-instance types such as the project model
    /// are read. Otherwise the part is looked up by id string. The type's map must exist, since the
    /// indexer throws otherwise.
    /// </summary>
    private IProjectPart GetProjectObjectImpl(string objectType, object[] idValues) {
      IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[objectType];
      IProjectPart retVal = null;
      if (projectObjectMap.Count >= 1) {
        string id = ProjectPart.IdString(idValues);
        if (id == null) {
          IEnumerator<KeyValuePair<string, IProjectPart>> en = projectObjectMap.GetEnumerator();
          en.MoveNext();
          retVal = en.Current.Value;
        } else {
          projectObjectMap.TryGetValue(id, out retVal);
        }
      }
      return retVal;
    }


    /// <summary>
    /// Null or empty idValues return a copy of the whole map; otherwise only parts whose id values
    /// match the given ones according to ProjectPart.Matches are returned.
    /// </summary>
    private ICollection<IProjectPart> GetProjectObjectImpls(string objectType, object[] idValues) {
      IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[objectType];
      if (idValues == null || idValues.Length <= 0) {
        return new List<IProjectPart> (projectObjectMap.Values);
      } else {
        List<IProjectPart> retList = new List<IProjectPart>();
        foreach (KeyValuePair<string, IProjectPart> p in projectObjectMap) {
          if (ProjectPart.Matches(p.Value.IdValues, idValues)) {
            retList.Add(p.Value);
          }
        }
        return retList;
      }
    }

    private ICollection<IProjectPart> GetProjectObjectImpls(string objectType) {
      IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[objectType];
      if (projectObjectMap != null) {
        // A copy, so callers can create or dispose parts while iterating the result.
        return new List<IProjectPart>(projectObjectMap.Values);
      }
      return new List<IProjectPart>();
    }

    /// <summary>
    /// Get-or-create: loads the map if needed, returns the matching part, and creates it only when
    /// missing.
    /// </summary>
    private IProjectPart MakeProjectObjectImpl(string objectType, object[] idValues) {
      LoadProjectObjectImpls(objectType);
      object projectObject = GetProjectObjectImpl(objectType, idValues);
      if (projectObject == null) {
        projectObject = CreateProjectObjectImpl(objectType, idValues);
      }
      return (IProjectPart)projectObject;
    }

    /// <summary>
    /// Disposes the part only when the map holds this very instance under its id. The id must be a
    /// key, since the indexer throws KeyNotFoundException otherwise. Dispose runs before the entry
    /// is removed.
    /// </summary>
    private void DisposeProjectObjectImpl(string objectType, IProjectPart projectObject) {
      IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[objectType];
      if (projectObjectMap.Count >= 1) {
        string id = ProjectPart.IdString(projectObject.IdValues);
        IProjectPart checkObject = projectObjectMap[id];
        if (checkObject == projectObject) {
          checkObject.dispose();
          projectObjectMap.Remove(id);
        }
      }
    }

    private void DeleteProjectObjectImpl(string objectType, object[] idValues) {
      IProjectPart projectObject = GetProjectObjectImpl(objectType, idValues);
      // An id with no part is ignored.
      if (projectObject != null) {
        DisposeProjectObjectImpl(objectType, projectObject);
      }
    }


    /// <summary>
    /// Disposes every part matching idValues except those whose id string appears in excludeList.
    /// For example parts A, B, C with exclude [B] dispose A and C. A null or empty exclude list
    /// disposes all matches. The work runs over a copy, so disposal cannot disturb the loop.
    /// </summary>
    private void DeleteProjectObjectImpls(string objectType, object[] idValues, System.Collections.ICollection excludeList) {
      IDictionary<string, IProjectPart> projectObjectMap = projectObjectMaps[objectType];
      ICollection<IProjectPart> projectObjects = GetProjectObjectImpls(objectType, idValues);
      if (excludeList != null && excludeList.Count > 0) {
        System.Collections.IDictionary idDict = new System.Collections.Hashtable();
        foreach (IProjectPart excludeObject in excludeList) {
          string id = ProjectPart.IdString(excludeObject.IdValues);
          idDict[id] = excludeObject;
        }
        foreach (IProjectPart projectObject in projectObjects) {
          string id = ProjectPart.IdString(projectObject.IdValues);
          if (!idDict.Contains(id)) {
            DisposeProjectObjectImpl(objectType, projectObject);
          }
        }
      } else {
        foreach (IProjectPart projectObject in projectObjects) {
          DisposeProjectObjectImpl(objectType, projectObject);
        }
      }
    }
    private void LoadProjectObjectImpls(string objectType) {
      // Any existing map counts as loaded, even an empty one; only a missing key triggers the
      // build.
      if (projectObjectMaps.ContainsKey(objectType)) return;
      bool success = false;
      try {
        InitProjectObjectImpls(objectType);
        success = true;
      } finally {
        if (!success) {
          // A half-built map is removed on failure, so the next call retries the whole build
          // instead of seeing a partial map.
          projectObjectMaps.Remove(objectType);
        }
      }
    }

    private ProjectLoadInfo MakeProjectLoadInfo(string objectType) {
      ProjectLoadInfo projectLoadInfo = (ProjectLoadInfo)this.projectLoadInfo[objectType];
      if (projectLoadInfo == null) {
        projectLoadInfo = new ProjectLoadInfo(objectType);
        this.projectLoadInfo[objectType] = projectLoadInfo;
      }
      return projectLoadInfo;
    }

    /// <summary>
    /// Raises one object type to a load level. The project model must already be in its map,
    /// otherwise ApplicationException is thrown. Loadable types build their map and load each part
    /// to the level with progress feedback; other types build their map only when the level is at
    /// least Content. Levels compare by enum order, and a level at or below the loaded or loading
    /// one returns at once.
    /// </summary>
    private void LoadProjectObjectImpls(string objectType, LoadLevel loadLevel) {
      ProjectLoadInfo projectLoadInfo = MakeProjectLoadInfo(objectType);
      if (loadLevel <= projectLoadInfo.LoadedLevel) return;
      if (loadLevel <= projectLoadInfo.LoadingLevel) return;
      ProjectModelInternal projectModel =
        (ProjectModelInternal)GetProjectObjectImpl(ImplConstants.DmsEtProject, null);
      if (projectModel == null) {
        string msg = string.Format("Loading of project triggered before completely initialized. Probably tried to access project properties during construction.");
        throw new System.ApplicationException(msg);
      }

      ProjectObjectInfo projectObjectInfo = (ProjectObjectInfo)projectObjectConfig[objectType];
      projectLoadInfo.LoadingLevel = loadLevel;
      try {
        if (typeof(ILoadableProjectObject).IsAssignableFrom(projectObjectInfo.ImplementationType)) {
          this.LoadProjectObjectImpls(projectObjectInfo.ObjectType);
          ICollection<IProjectPart> loadableProjectObjectCollection = GetProjectObjectImpls(projectObjectInfo.ObjectType);
          int cnt = 0;
          // Progress is reported with 1 at the start, 0 for each part and -1 at the end, and the
          // message counts the parts.
          customizationModel.OnProgressFeedback(customizationModel, "Loading content", 1);
          foreach (ILoadableProjectObject projectObject in loadableProjectObjectCollection) {
            customizationModel.OnProgressFeedback(customizationModel, "Loading content of project entity " + ++cnt + " ... ", 0);
            projectObject.Load(projectLoadInfo.LoadingLevel);
          }
          customizationModel.OnProgressFeedback(customizationModel, "Loading content", -1);
        } else {
          if (projectLoadInfo.LoadingLevel >= LoadLevel.Content) {
            this.LoadProjectObjectImpls(projectObjectInfo.ObjectType);
          }
        }
        // The loaded level only rises, and only after every part finished loading.
        if (projectLoadInfo.LoadingLevel > projectLoadInfo.LoadedLevel) {
          projectLoadInfo.LoadedLevel = projectLoadInfo.LoadingLevel;
        }
      } finally {
        // Reset even on failure, so a later call may retry the same level.
        projectLoadInfo.LoadingLevel = LoadLevel.Nothing;
      }
    }

    #region public methods accepting typed objects
    /// <summary>
    /// Creates a typed object for the current project.
    /// </summary>
    public IProjectPart CreateProjectObject(string objectType, object[] idValues) {
      // Public entry points first raise the type to Parsed, which loads loadable types; the
      // private helpers then work on the loaded map.
      LoadProjectObjectImpls(objectType, LoadLevel.Parsed);
      IProjectPart projectObject = CreateProjectObjectImpl(objectType, idValues);
      return projectObject;
    }

    /// <summary>
    /// Gets the typed object for the current project. 
    /// </summary>
    public IProjectPart GetProjectObject(string objectType, object[] idValues) {
      LoadProjectObjectImpls(objectType, LoadLevel.Parsed);
      IProjectPart projectObject = GetProjectObjectImpl(objectType, idValues);
      return projectObject;
    }

    /// <summary>
    /// This public method will complete the implementation object parsing and
    /// create the object if it is still missing.
    /// </summary>
    public IProjectPart MakeProjectObject(string objectType, object[] idValues) {
      LoadProjectObjectImpls(objectType, LoadLevel.Parsed);
      // Returns the existing part with these id values or creates one.
      IProjectPart projectObject = MakeProjectObjectImpl(objectType, idValues);
      return projectObject;
    }

    /// <summary>
    /// Gets a collection of matching typed objects for the current project. 
    /// </summary>
    public ICollection<IProjectPart> GetProjectObjects(string objectType, object[] idValues) {
      LoadProjectObjectImpls(objectType, LoadLevel.Parsed);
      ICollection<IProjectPart> projectObjects = GetProjectObjectImpls(objectType, idValues);
      return projectObjects;
    }

    /// <summary>
    /// Deletes the matching typed objects of the current project.
    /// </summary>
    public void DeleteProjectObjects(string objectType, object[] idValues) {
      LoadProjectObjectImpls(objectType, LoadLevel.Parsed);
      // Disposes every part matching idValues; null or empty idValues dispose all parts of the
      // type.
      DeleteProjectObjectImpls(objectType, idValues, null);
    }

    /// <summary>
    /// Imports the typed objects of the current project from the given transport XML.
    /// </summary>
    public void ImportProjectObjects(string objectType, System.Xml.XmlNode xmlTransportNode, System.Xml.XmlNode xmlProject) {
      // Imports the type from the transport XML and then disposes every existing part that was not
      // imported, so the type mirrors the file afterwards.
      LoadProjectObjectImpls(objectType, LoadLevel.Parsed);
      System.Collections.ICollection objects = ImportProjectObjectImpls(objectType, xmlTransportNode, xmlProject);
      DeleteProjectObjectImpls(objectType, null, objects);
    }
    #endregion public methods accepting typed objects

    #endregion methods specifically for project entities
    #endregion operations on Project entities

    internal IQualifierTypeInternal GetErrorQualifierType(string identifier) {
      string ProjectObjecTypeName = ImplConstants.PrjOtErrorQualifierType;
      // Get-or-create: an unknown identifier creates a new error qualifier type part rather than
      // returning null.
      return MakeProjectObjectImpl(ProjectObjecTypeName, new object[] { identifier }) as IQualifierTypeInternal;
    }

    private void SetProjectObjectMap(string key, IDictionary<string, IProjectPart> value) {
      // Replaces any existing map for the key without disposing the parts it held.
      projectObjectMaps[key] = value;
    }
  }
}

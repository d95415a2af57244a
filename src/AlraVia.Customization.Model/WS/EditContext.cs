/*
 * Keeps an in-memory cache of entities and types fetched through a WSDmsClient and turns them into
 * model items for an editing session. Server reads follow one path: an XML query through
 * wsService.Query returns records, CreateWSIdentifier reduces each record to its id and version
 * properties, and wsService.GetEntities then fetches the full entities for those identifiers.
 * Fetched entities land in generalEntitiesCache keyed by identifier, while specialEntitiesCaches
 * groups them under a query id, project id or entity type id; the rename, remove and
 * UpdateSpecialEntitiesCache methods keep the two in step. Most type lookups read wsTypesMap
 * directly, so FillWSTypesCache must run before them. Model items are built through the
 * BeforeModelItemCreate event, so subscribers can supply their own object, with GenericEntity as
 * the fallback.
 */
using AlraVia.Cafe;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.IXCafe;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Options;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.Model.Project.Xml.QualifierTypes;
using AlraVia.WSService;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;

namespace AlraVia.Customization.Model.WS
{
    /// <summary>
    /// Holds all cache state for one service connection; none of the dictionaries are locked, so an
    /// instance is meant for use from one thread at a time.
    /// </summary>
    public class EditContext : IEditContext
    {
        /// <summary>
        /// Query that lists every entity of the type entity type; FillWSTypesCache runs it to build
        /// the type map.
        /// </summary>
        private const string AllTypesQueryString = "\r\n              <query version=\"1.0\">\r\n                <with></with>\r\n                <select></select>\r\n                <where>\r\n                  <isa entitytype=\"nordaza.dms:Type\"/>\r\n                </where>\r\n                <order></order>\r\n              </query>";

        /// <summary>
        /// Lists all records of one entity type; the {0} placeholder is filled with string.Format,
        /// so any literal brace added to this text would have to be doubled.
        /// </summary>
        private const string AllRecordsQueryString = "\r\n              <query version=\"1.0\">\r\n                <select/>\r\n                <where>\r\n                  <isa entitytype=\"{0}\"/>\r\n                </where>\r\n              </query>";

        /// <summary>
        /// Finds one entity of type {0} whose Id equals the entityId parameter; GetWSEntity fills
        /// both and expects at most one match.
        /// </summary>
        private const string EntityQueryString = "\r\n              <query version=\"1.0\">\r\n                <select/>\r\n                <where>\r\n                  <and>\r\n                    <isa entitytype=\"{0}\"/>\r\n                    <equal>\r\n                      <property name=\"nordaza.dms:Id\"/>\r\n                      <parameter name=\"entityId\" datatype=\"string\"/>\r\n                    </equal>\r\n                  </and>\r\n                </where>\r\n              </query>";

        /// <summary>
        /// Selects project entities whose format version is null, equals the current-version
        /// parameter, or is found among nine compatible-version parameters, all compared case
        /// sensitively. CreateProjectsQueryData supplies all ten parameter values under exactly
        /// these names.
        /// </summary>
        private const string ProjectsQueryString = "\r\n              <query version=\"1.0\">\r\n                <with>\r\n                </with>\r\n                <select>\r\n                  <properties entitytype=\"nordaza.Customization:Project\"/>\r\n                </select>\r\n                <where>\r\n                  <and>\r\n                    <isa entitytype=\"nordaza.Customization:Project\"/>\r\n                    <or>\r\n                      <isnull>\r\n                        <property name=\"nordaza.Customization:ProjectFormatVersion\"/>\r\n                      </isnull>\r\n                      <equal casesensitive=\"true\">\r\n                        <property name=\"nordaza.Customization:ProjectFormatVersion\"/>\r\n                        <parameter name=\"nordaza.Customization:ProjectFormatVersion\" datatype=\"String\"/>\r\n                      </equal>\r\n                      <in casesensitive=\"true\">\r\n                        <property name=\"nordaza.Customization:FullCompatibleVersions\"/>\r\n                        <parameter name=\"nordaza.Customization:FullCompatibleVersions1\" datatype=\"String\"/>\r\n                        <parameter name=\"nordaza.Customization:FullCompatibleVersions2\" datatype=\"String\"/>\r\n                        <parameter name=\"nordaza.Customization:FullCompatibleVersions3\" datatype=\"String\"/>\r\n                        <parameter name=\"nordaza.Customization:FullCompatibleVersions4\" datatype=\"String\"/>\r\n                        <parameter name=\"nordaza.Customization:FullCompatibleVersions5\" datatype=\"String\"/>\r\n                        <parameter name=\"nordaza.Customization:FullCompatibleVersions6\" datatype=\"String\"/>\r\n                        <parameter name=\"nordaza.Customization:FullCompatibleVersions7\" datatype=\"String\"/>\r\n                        <parameter name=\"nordaza.Customization:FullCompatibleVersions8\" datatype=\"String\"/>\r\n                        <parameter name=\"nordaza.Customization:FullCompatibleVersions9\" datatype=\"String\"/>\r\n                      </in>\r\n                    </or>\r\n                  </and>\r\n                </where>\r\n                <order>\r\n                </order>\r\n              </query>";

        /// <summary>
        /// Fallback project query without any version filter, used when the server has no
        /// format-version type.
        /// </summary>
        private const string ProjectsQueryStringOld = "\r\n              <query version=\"1.0\">\r\n                <select>\r\n                  <properties entitytype=\"nordaza.Customization:Project\"/>\r\n                </select>\r\n                <where>\r\n                  <isa entitytype=\"nordaza.Customization:Project\"/>\r\n                </where>\r\n              </query>";

        /// <summary>
        /// Finds folders whose Parents relationship has an Id equal to the parentId parameter.
        /// </summary>
        private const string ChildFolderQueryString = "<query version=\"1.0\">\r\n                <select/>\r\n                <where>\r\n                  <and>\r\n                    <equal>\r\n                      <relationship name=\"nordaza.dms:Parents\">\r\n                         <property name=\"nordaza.dms:Id\"/>\r\n                      </relationship>\r\n                      <parameter name=\"parentId\" datatype=\"string\"/>\r\n                    </equal>\r\n                    <isa entitytype=\"nordaza.dms:Folder\"/>\r\n                  </and>\r\n                </where>\r\n              </query>";

        /// <summary>
        /// The fifteen entity types that make up a project; ProjectPartEntityTypes resolves them
        /// against the type cache and GetWSProjectEntities queries all of them at once. The public
        /// property hands out this same array instance.
        /// </summary>
        internal static readonly string[] projectPartEntityTypeIdentifiers = new string[]
        {
            "nordaza.Customization:GUIProfile",
            "nordaza.Customization:IDOModel",
            "nordaza.Customization:EOModel",
            "nordaza.Customization:InputValidation",
            "nordaza.Customization:AdministrationUserGroupInfo",
            "nordaza.Customization:UserGroupInfo",
            "nordaza.Customization:FunctionalRightProfile",
            "nordaza.Customization:RecordAccessRightProfile",
            "nordaza.Customization:RecordTypeUserGroupInfo",
            "nordaza.Customization:ADCProperties",
            "nordaza.Customization:DocRouting",
            "nordaza.Customization:DocuLinkView",
            "nordaza.Customization:GUIConfig",
            "nordaza.Customization:LocalizationInfo",
            "nordaza.Customization:Form"
        };

        /// <summary>
        /// Key of the project list inside specialEntitiesCaches, which shares its key space with
        /// project identifiers and entity type identifiers.
        /// </summary>
        private static readonly string ProjectsQueryId = "Projects";

        /// <summary>
        /// Service client used for every query and entity fetch; each call creates its own
        /// authentication object from it.
        /// </summary>
        private WSDmsClient wsService;
        /// <summary>
        /// Type entities keyed by identifier; null until FillWSTypesCache succeeds, and read
        /// without a null check by GetWSTypeFromCache, AddTypeToCache and DeleteTypeFromCache.
        /// </summary>
        private IDictionary<string, WSEntity> wsTypesMap;
        /// <summary>
        /// Lazily built by ProjectPartEntityTypes and never rebuilt, so types added to the type
        /// cache later are not picked up.
        /// </summary>
        private IDictionary<string, IEntityType> projectPartEntityTypes;

        /// <summary>
        /// Named subsets of entities, keyed by query id, project identifier or entity type
        /// identifier. A key can map to null when a query returned nothing, and such a key still
        /// counts as cached.
        /// </summary>
        private IDictionary<string, IDictionary<string, WSEntity>> specialEntitiesCaches = new Dictionary<string, IDictionary<string, WSEntity>>();
        /// <summary>
        /// Main cache of every fetched entity, keyed by entity identifier; the special caches hold
        /// references to the same objects.
        /// </summary>
        public IDictionary<string, WSEntity> generalEntitiesCache = new Dictionary<string, WSEntity>();
        /// <summary>
        /// Records per entity type whether CacheWSEntities already loaded all its records; it turns
        /// true after the server call even if that call found nothing.
        /// </summary>
        public IDictionary<string, bool> isCachedByEntityType = new Dictionary<string, bool>();
        /// <summary>
        /// Used as a set: only the keys matter, values stay null.
        /// </summary>
        private IDictionary<string, object> missingTypesSet = new Dictionary<string, object>();
        /// <summary>
        /// Set of type identifiers listed in the VisibleSystemTypes option; values are always null.
        /// </summary>
        private IDictionary<string, object> visibleSystemTypesSet = new Dictionary<string, object>();
        /// <summary>
        /// Defaults to true when the HideSystemTypes option is absent.
        /// </summary>
        private bool hideSystemTypes = true;

        public event ModelItemProgressFeedbackHandler ProgressFeedback;

        public event BeforeModelItemCreateEventHandler BeforeModelItemCreate;

        public EditContext(WSDmsClient wsService)
        {
            this.wsService = wsService;
            // Reads two client options; when an option is missing, the field default stays in
            // effect. The value must be a boxed bool, since it is cast directly.
            IOption option = OptionManager.GetOption("ClientParam.HideSystemTypes");
            if (option != null)
            {
                hideSystemTypes = (bool)option.Value;
            }
            // Only a StringCollection value is used; any other value type is ignored by the
            // as-cast.
            option = OptionManager.GetOption("ClientParam.VisibleSystemTypes");
            if (option != null)
            {
                StringCollection visibleTypes = option.Value as StringCollection;
                if (visibleTypes != null)
                {
                    foreach (string typeIdentifier in visibleTypes)
                    {
                        visibleSystemTypesSet.Add(typeIdentifier, null);
                    }
                }
            }
        }

        public string[] ProjectPartEntityTypeIdentifiers
        {
            get { return projectPartEntityTypeIdentifiers; }
        }

        /// <summary>
        /// Maps each project part type identifier to its model item, built on first access from the
        /// type cache, so FillWSTypesCache must have run before this property is first read.
        /// </summary>
        public IDictionary<string, IEntityType> ProjectPartEntityTypes
        {
            get
            {
                if (projectPartEntityTypes == null)
                {
                    projectPartEntityTypes = new Dictionary<string, IEntityType>();
                    foreach (string identifier in ProjectPartEntityTypeIdentifiers)
                    {
                        // A type that is missing or has no model item yet is skipped, and since
                        // the map is built only once it stays missing for the rest of the session.
                        WSEntity wsType = GetWSTypeFromCache(identifier);
                        if (wsType != null && wsType.modelItem != null)
                        {
                            projectPartEntityTypes[identifier] = wsType.modelItem as IEntityType;
                        }
                    }
                }
                return projectPartEntityTypes;
            }
        }

        public IDictionary<string, object> MissingTypesSet
        {
            get { return missingTypesSet; }
        }

        public IDictionary<string, object> VisibleSystemTypesSet
        {
            get { return visibleSystemTypesSet; }
        }

        public bool HideSystemTypes
        {
            get { return hideSystemTypes; }
        }

        /// <summary>
        /// Returns the live map itself, so changes made through it are seen by all lookups in this
        /// class.
        /// </summary>
        public IDictionary<string, WSEntity> WSTypesCache
        {
            get { return wsTypesMap; }
        }

        /// <summary>
        /// Returns true when the identifier starts with any of six fixed namespace prefixes; the
        /// test is a plain prefix match, and identifier must not be null.
        /// </summary>
        public bool IsSystemType(string identifier)
        {
            return identifier.StartsWith("nordaza.dms")
                || identifier.StartsWith("nordaza.Customization")
                || identifier.StartsWith("nordaza.PreIndexing")
                || identifier.StartsWith("nordaza.adc")
                || identifier.StartsWith("nordaza.biz")
                || identifier.StartsWith("nordaza.LateIndexing");
        }

        /// <summary>
        /// Returns the project entities, first from the special cache under ProjectsQueryId when
        /// fromCache is set, and from the server only when nothing was found there and fromServer
        /// is set; with both flags false it returns null.
        /// </summary>
        public IDictionary<string, WSEntity> GetWSProjects(bool fromCache, bool fromServer)
        {
            CafeLog.WriteMessage(LogType.Debug, "Getting projects from edit context", new object[0]);
            IDictionary<string, WSEntity> projects = null;
            if (fromCache)
            {
                specialEntitiesCaches.TryGetValue(ProjectsQueryId, out projects);
            }
            // When no project type exists, the query string is null and GetWSEntities returns null
            // without contacting the server.
            if (projects == null && fromServer)
            {
                EditContextQueryData queryData = CreateProjectsQueryData();
                WSSimpleProperty[] parameters = WSConvert.ToWSQueryParameters(queryData.parameters);
                // This overload also stores the result under ProjectsQueryId, so the next call
                // with fromCache finds it.
                projects = GetWSEntities(ProjectsQueryId, queryData.queryString, parameters, false, false);
            }
            return projects;
        }

        /// <summary>
        /// Loads all part entities of one project and attaches a model item to each; the result is
        /// cached under the project identifier itself. Progress feedback is raised with +1 before
        /// and -1 after, so listeners can nest the messages.
        /// </summary>
        public IDictionary<string, WSEntity> GetWSProjectEntities(string projectIdentifier, bool fromCache, bool fromServer)
        {
            OnProgressFeedback("Getting project entities from server...", 1);
            CafeLog.WriteMessage(LogType.Debug, "Getting projects entities for project '" + projectIdentifier + "' ...", new object[0]);
            IDictionary<string, WSEntity> entities = null;
            if (fromCache)
            {
                // A project's parts are cached under its identifier in the same dictionary as
                // query and type caches.
                specialEntitiesCaches.TryGetValue(projectIdentifier, out entities);
            }
            if (entities == null && fromServer)
            {
                // Builds one query over all project part types, ORed together and ANDed with
                // ProjectId equal to projectIdentifier; for example, two part types and id "p1"
                // yield an and over an or of two isa elements and one equal element.
                EditContextQueryData queryData = CreateQueryData(ProjectPartEntityTypes.Keys, "nordaza.Customization:ProjectId", projectIdentifier, true, null, null, false);
                WSSimpleProperty[] parameters = WSConvert.ToWSQueryParameters(queryData.parameters);
                // Model items are not created inside this call; they are built afterwards with
                // content enabled, which replaces any model item set earlier on these entities.
                entities = GetWSEntities(projectIdentifier, queryData.queryString, parameters, false, true);
                if (entities != null)
                {
                    foreach (KeyValuePair<string, WSEntity> pair in entities)
                    {
                        pair.Value.modelItem = CreateEntity(pair.Value, true, false);
                    }
                }
            }
            // The count in the message is 0 when nothing was found.
            OnProgressFeedback("Getting project entities from server done (" + (entities == null ? 0 : entities.Count) + ")", -1);
            return entities;
        }

        /// <summary>
        /// Drops a project's cached parts and the project entity itself from the general cache.
        /// Each part's model item is cleared first, so code still holding the WSEntity no longer
        /// reaches the old model item.
        /// </summary>
        public void RemoveWSProjectEntitiesFromCache(string projectId)
        {
            IDictionary<string, WSEntity> entities = null;
            if (specialEntitiesCaches.TryGetValue(projectId, out entities))
            {
                if (entities != null)
                {
                    foreach (WSEntity wsEntity in entities.Values)
                    {
                        wsEntity.modelItem = null;
                        RemoveEntityFromCache(wsEntity);
                    }
                }
                // Removing the special cache after the loop avoids changing the dictionary while
                // its values are enumerated.
                specialEntitiesCaches.Remove(projectId);
            }
            // The project entity itself is cached under its own identifier in the general cache
            // and is removed separately.
            RemoveEntityFromCache(projectId);
        }

        /// <summary>
        /// Forgets every cached entity of one type so the next CacheWSEntities call reloads them;
        /// nothing happens unless the type was marked as fully cached.
        /// </summary>
        public void RemoveEntitiesFromCache(string entityTypeIdentifier)
        {
            bool isCached = false;
            isCachedByEntityType.TryGetValue(entityTypeIdentifier, out isCached);
            if (isCached)
            {
                // Identifiers are collected first because removing from generalEntitiesCache while
                // enumerating it would throw.
                HashSet<string> identifiers = new HashSet<string>();
                foreach (KeyValuePair<string, WSEntity> pair in generalEntitiesCache)
                {
                    WSEntity wsEntity = pair.Value;
                    if (wsEntity.entityTypeIdentifier == entityTypeIdentifier && wsEntity.identifier != null)
                    {
                        identifiers.Add(wsEntity.identifier);
                    }
                }
                foreach (string identifier in identifiers)
                {
                    generalEntitiesCache.Remove(identifier);
                }
                // The type's special cache and its cached flag go too, so both are rebuilt
                // together on the next load.
                specialEntitiesCaches.Remove(entityTypeIdentifier);
                isCachedByEntityType.Remove(entityTypeIdentifier);
            }
        }

        /// <summary>
        /// Realigns every special cache with generalEntitiesCache after entities there were
        /// replaced or removed, for example after a refetch in CacheWSEntities.
        /// </summary>
        public void UpdateSpecialEntitiesCache()
        {
            foreach (KeyValuePair<string, IDictionary<string, WSEntity>> pair in specialEntitiesCaches)
            {
                IDictionary<string, WSEntity> cache = pair.Value;
                if (cache == null)
                {
                    continue;
                }
                // A copy of the values is iterated because the loop assigns to and removes from
                // the same cache.
                ICollection<WSEntity> entities = new List<WSEntity>(cache.Values);
                foreach (WSEntity wsEntity in entities)
                {
                    WSEntity cachedEntity = null;
                    // When the general cache holds a different object under the same identifier,
                    // the special cache is pointed at that object so both hold the same instance.
                    if (generalEntitiesCache.TryGetValue(wsEntity.identifier, out cachedEntity))
                    {
                        if (wsEntity != cachedEntity)
                        {
                            cache[wsEntity.identifier] = cachedEntity;
                        }
                    }
                    else
                    {
                        // An entity missing from the general cache is dropped unless it is a
                        // project that is not flagged toDeleteAfterCommit; such projects stay
                        // listed. For example, a removed form entity is dropped, a removed project
                        // is kept, and a project marked for deletion after commit is dropped.
                        bool isNoProject = wsEntity.entityTypeIdentifier != "nordaza.Customization:Project";
                        bool isDeletedProject = !isNoProject && wsEntity.toDeleteAfterCommit;
                        if (isNoProject || isDeletedProject)
                        {
                            cache.Remove(wsEntity.identifier);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Child folders are fetched fresh on every call: the null query id keeps the result out of
        /// the special caches, although each folder still goes into the general cache.
        /// </summary>
        public IDictionary<string, WSEntity> GetWSChildFolders(string parentFolderIdentifier)
        {
            CafeLog.WriteMessage(LogType.Debug, "Getting child folders from edit context", new object[0]);
            EditContextQueryData queryData = CreateChildFoldersQueryData(parentFolderIdentifier);
            WSSimpleProperty[] parameters = WSConvert.ToWSQueryParameters(queryData.parameters);
            return GetWSEntities((string)null, queryData.queryString, parameters, false, false);
        }

        /// <summary>
        /// Loads all entities of the filter trigger type through the per-type special cache,
        /// without model items.
        /// </summary>
        public IDictionary<string, WSEntity> GetWSFilters()
        {
            CafeLog.WriteMessage(LogType.Debug, "Getting filters from edit context", new object[0]);
            return GetWSEntitiesFromSpecificCache("nordaza.dms.filter:TriggerLineEntry", false, false);
        }

        /// <summary>
        /// Same per-type caching as GetWSFilters, here passing enableContent as true, which only
        /// has an effect when model items are created.
        /// </summary>
        public IDictionary<string, WSEntity> GetWSExternalDataDictionaries()
        {
            CafeLog.WriteMessage(LogType.Debug, "Getting external data dictionaries from edit context", new object[0]);
            return GetWSEntitiesFromSpecificCache("nordaza.Customization:ExternalDataDictionary", false, true);
        }

        /// <summary>
        /// Loads all type entities from the server and rebuilds wsTypesMap from them. When the
        /// query returns no records, the previous map stays in place and null is returned.
        /// </summary>
        public WSEntity[] FillWSTypesCache()
        {
            WSEntity[] wsTypes = null;
            WSRecord[] wsRecords = GetWSRecordsFromServer(AllTypesQueryString, null, 0);
            if (wsRecords != null)
            {
                wsTypes = GetWSEntitiesFromServer(wsRecords);
                wsTypesMap = new Dictionary<string, WSEntity>();
                foreach (WSEntity wsType in wsTypes)
                {
                    // The properties map is filled before the type is stored, so later lookups
                    // find it ready.
                    wsType.FillWSPropertiesMap();
                    wsTypesMap[wsType.identifier] = wsType;
                }
                // Publishes the map through a static field on WSEntity, so it is shared by every
                // WSEntity and replaced by whichever context fills its cache last.
                WSEntity.wsTypesMap = wsTypesMap;
            }
            return wsTypes;
        }

        /// <summary>
        /// Loads the type cache on first use, then returns the type's model item, or null for a
        /// null or unknown identifier or a type without a model item.
        /// </summary>
        public IType GetTypeByIdentifier(string identifier)
        {
            IType type = null;
            WSEntity wsType = null;
            if (wsTypesMap == null)
            {
                FillWSTypesCache();
            }
            if (identifier != null && wsTypesMap.TryGetValue(identifier, out wsType))
            {
                type = wsType.modelItem as IType;
            }
            return type;
        }

        /// <summary>
        /// Lazy iterator: GetWSProjectEntities, and any server call it makes, runs only when
        /// enumeration starts. Entities whose model item is not an IEntity are skipped.
        /// </summary>
        public IEnumerable<IEntity> GetProjectEntities(string projectIdentifier, bool fromCache, bool fromServer)
        {
            IDictionary<string, WSEntity> wsEntities = GetWSProjectEntities(projectIdentifier, fromCache, fromServer);
            if (wsEntities != null)
            {
                foreach (WSEntity wsEntity in wsEntities.Values)
                {
                    if (wsEntity.modelItem is IEntity)
                    {
                        yield return wsEntity.modelItem as IEntity;
                    }
                }
            }
        }

        /// <summary>
        /// Lazy iterator that fetches the given identifiers in one GetEntities call when
        /// enumeration starts. Model item creation and caching happen per yielded entity, so
        /// stopping early leaves the rest uncached.
        /// </summary>
        public IEnumerable<IEntity> GetEntities(string[] identifiers, bool addToCache, bool enableContent, bool autoCreateAttributes)
        {
            WSIdentifier[] wsIdentifiers = CreateWSIdentifiers(identifiers);
            OTAuthentication authentication = wsService.CreateOTAuthentication();
            WSEntity[] wsEntities = wsService.GetEntities(ref authentication, wsIdentifiers);
            if (wsEntities != null)
            {
                foreach (WSEntity wsEntity in wsEntities)
                {
                    wsEntity.FillWSPropertiesMap();
                    // Any model item already on the WSEntity is replaced by a new one.
                    wsEntity.modelItem = CreateEntity(wsEntity, enableContent, autoCreateAttributes);
                    if (addToCache)
                    {
                        // AddEntityToCache keeps an existing entry with the same identifier, so
                        // the new WSEntity is not cached when one is already there.
                        AddEntityToCache(wsEntity, null);
                    }
                    yield return wsEntity.modelItem as IEntity;
                }
            }
        }

        /// <summary>
        /// Fetches a single entity by identifier directly from the service, bypassing the caches
        /// for the read; returns null when the service returns nothing.
        /// </summary>
        public IEntity GetEntity(string identifier, bool addToCache, bool enableContent, bool autoCreateAttributes)
        {
            IEntity entity = null;
            WSIdentifier[] wsIdentifiers = CreateWSIdentifiers(new string[] { identifier });
            OTAuthentication authentication = wsService.CreateOTAuthentication();
            WSEntity[] wsEntities = wsService.GetEntities(ref authentication, wsIdentifiers);
            // Only the first returned entity is used.
            if (wsEntities != null && 0 < wsEntities.Length)
            {
                WSEntity wsEntity = wsEntities[0];
                wsEntity.FillWSPropertiesMap();
                wsEntity.modelItem = CreateEntity(wsEntity, enableContent, autoCreateAttributes);
                if (addToCache)
                {
                    AddEntityToCache(wsEntity, null);
                }
                entity = wsEntity.modelItem as IEntity;
            }
            return entity;
        }

        /// <summary>
        /// Loads all audit event entities through the per-type special cache, without model items.
        /// </summary>
        public IDictionary<string, WSEntity> GetWSAuditRecordEvents()
        {
            CafeLog.WriteMessage(LogType.Debug, "Getting record audit events from edit context", new object[0]);
            return GetWSEntitiesFromSpecificCache("nordaza.biz.audit:RecordEvents", false, false);
        }

        /// <summary>
        /// Adds the entity to the general cache unless its identifier is already there, and returns
        /// whether it was added. With a specificCacheId it is also put into that special cache,
        /// created when absent or null; Dictionary.Add there throws when that cache already holds
        /// the identifier.
        /// </summary>
        public bool AddEntityToCache(WSEntity wsEntity, string specificCacheId)
        {
            bool added = false;
            if (wsEntity != null)
            {
                // An existing entry wins, so callers that already cached an entity keep that same
                // instance.
                if (!generalEntitiesCache.ContainsKey(wsEntity.identifier))
                {
                    generalEntitiesCache[wsEntity.identifier] = wsEntity;
                    added = true;
                }
                if (!string.IsNullOrEmpty(specificCacheId))
                {
                    IDictionary<string, WSEntity> cache = null;
                    if (!specialEntitiesCaches.TryGetValue(specificCacheId, out cache) || cache == null)
                    {
                        cache = new Dictionary<string, WSEntity>();
                        specialEntitiesCaches[specificCacheId] = cache;
                    }
                    cache.Add(wsEntity.identifier, wsEntity);
                }
            }
            return added;
        }

        /// <summary>
        /// Returns null for a null or empty identifier as well as for an unknown one; only the
        /// general cache is searched.
        /// </summary>
        public WSEntity GetEntityFromCache(string identifier)
        {
            WSEntity wsEntity = null;
            if (!string.IsNullOrEmpty(identifier))
            {
                generalEntitiesCache.TryGetValue(identifier, out wsEntity);
            }
            return wsEntity;
        }

        /// <summary>
        /// Entities not yet on the server are taken out of the caches at once, while existing ones
        /// only get a delete mark and stay cached. An identifier absent from the general cache is
        /// ignored.
        /// </summary>
        public void MarkEntityInCacheForDelete(string identifier, string specificCacheId)
        {
            WSEntity wsEntity = null;
            if (generalEntitiesCache.TryGetValue(identifier, out wsEntity))
            {
                // A new entity is removed from the general cache and, when a specificCacheId is
                // given, from that special cache too, which is itself dropped once empty.
                if (wsEntity.isNew)
                {
                    RemoveEntityFromCache(wsEntity);
                    if (!string.IsNullOrEmpty(specificCacheId))
                    {
                        IDictionary<string, WSEntity> cache = null;
                        if (specialEntitiesCaches.TryGetValue(specificCacheId, out cache) && cache != null)
                        {
                            cache.Remove(identifier);
                            if (cache.Count == 0)
                            {
                                specialEntitiesCaches.Remove(specificCacheId);
                            }
                        }
                    }
                }
                else
                {
                    // The entity stays in both caches; UpdateSpecialEntitiesCache keeps it in
                    // special caches because it is still in the general cache.
                    wsEntity.MarkForDelete();
                }
            }
        }

        /// <summary>
        /// Does nothing when the identifier is not in the general cache.
        /// </summary>
        public void RemoveEntityFromCache(string identifier)
        {
            WSEntity wsEntity = null;
            if (generalEntitiesCache.TryGetValue(identifier, out wsEntity))
            {
                RemoveEntityFromCache(wsEntity);
            }
        }

        /// <summary>
        /// Removes only from the general cache; special caches keep their reference until
        /// UpdateSpecialEntitiesCache drops it.
        /// </summary>
        public void RemoveEntityFromCache(WSEntity wsEntity)
        {
            generalEntitiesCache.Remove(wsEntity.identifier);
        }

        /// <summary>
        /// Moves one entity from its old identifier to its new one in the general cache, every
        /// special cache, the type map and the cached flags, and sets the entity's own identifier
        /// to match.
        /// </summary>
        public void RenameEntityInCaches(string indentifierOld, string identifierNew)
        {
            WSEntity wsEntity = null;
            if (generalEntitiesCache.TryGetValue(indentifierOld, out wsEntity))
            {
                generalEntitiesCache.Remove(indentifierOld);
                generalEntitiesCache[identifierNew] = wsEntity;
                wsEntity.identifier = identifierNew;
            }
            // The same WSEntity object is stored under the new key wherever the old key appears,
            // so all caches end up referring to one instance.
            foreach (KeyValuePair<string, IDictionary<string, WSEntity>> pair in specialEntitiesCaches)
            {
                IDictionary<string, WSEntity> cache = pair.Value;
                if (cache != null && cache.ContainsKey(indentifierOld))
                {
                    // The entity found in the general cache is used, or the special cache's own
                    // entry when the identifier was only in a special cache.
                    WSEntity cachedEntity = wsEntity ?? cache[indentifierOld];
                    cache.Remove(indentifierOld);
                    cache[identifierNew] = cachedEntity;
                    cachedEntity.identifier = identifierNew;
                }
            }
            // Reuses wsEntity as the out variable; TryGetValue sets it to null on a miss. This
            // reads wsTypesMap directly, so the type cache must have been filled.
            if (wsTypesMap.TryGetValue(indentifierOld, out wsEntity))
            {
                wsTypesMap.Remove(indentifierOld);
                wsTypesMap[identifierNew] = wsEntity;
                wsEntity.identifier = identifierNew;
            }
            bool isCached = false;
            // Covers renaming an entity type, whose identifier is also a key of the cached flags.
            if (isCachedByEntityType.TryGetValue(indentifierOld, out isCached))
            {
                isCachedByEntityType.Remove(indentifierOld);
                isCachedByEntityType[identifierNew] = isCached;
            }
        }

        /// <summary>
        /// Ensures all records of one entity type are in the general cache and, when asked, in a
        /// special cache keyed by the type identifier. With refetch set, previously cached entities
        /// are replaced, but their model items move over to the new WSEntity objects, so outside
        /// references to those model items stay valid.
        /// </summary>
        private void CacheWSEntities(string entityTypeIdentifier, bool useSpecificCache, bool createModelItems, bool enableContent, bool autoCreateAttributes, bool refetch, int fetchLimit)
        {
            bool isCached = false;
            isCachedByEntityType.TryGetValue(entityTypeIdentifier, out isCached);
            IDictionary<string, WSEntity> specificCache = null;
            bool createSpecificCache = false;
            // A special cache is only created when none exists under the type key; an existing
            // one, even null, is left as it is.
            if (useSpecificCache && !specialEntitiesCaches.TryGetValue(entityTypeIdentifier, out specificCache))
            {
                createSpecificCache = true;
            }

            IDictionary<string, WSEntity> previousEntities = null;
            // Refetch first removes the type's entities from the general cache, keeping them in
            // previousEntities so their model items can be reused.
            if (isCached && refetch)
            {
                previousEntities = new Dictionary<string, WSEntity>();
                foreach (KeyValuePair<string, WSEntity> pair in generalEntitiesCache)
                {
                    WSEntity cachedEntity = pair.Value;
                    if (cachedEntity.entityTypeIdentifier == entityTypeIdentifier)
                    {
                        previousEntities[cachedEntity.identifier] = cachedEntity;
                    }
                }
                // Removal happens after collecting, since the general cache cannot change while it
                // is enumerated.
                foreach (KeyValuePair<string, WSEntity> pair in previousEntities)
                {
                    generalEntitiesCache.Remove(pair.Key);
                }
                isCached = false;
                isCachedByEntityType[entityTypeIdentifier] = false;
            }

            if (!isCached)
            {
                // Returns null when the type is unknown or still new, in which case the type is
                // still flagged as cached and no entities are added.
                WSEntity[] wsEntities = GetWSEntitiesFromServer(entityTypeIdentifier, fetchLimit);
                isCachedByEntityType[entityTypeIdentifier] = true;
                if (wsEntities != null)
                {
                    foreach (WSEntity wsEntity in wsEntities)
                    {
                        wsEntity.FillWSPropertiesMap();
                        if (previousEntities != null)
                        {
                            WSEntity previousEntity = null;
                            // A refetched entity with a matching identifier takes over the old
                            // model item, which is then pointed at the new WSEntity and reloaded,
                            // so that model item is kept rather than rebuilt.
                            if (previousEntities.TryGetValue(wsEntity.identifier, out previousEntity) && previousEntity.modelItem != null)
                            {
                                wsEntity.modelItem = previousEntity.modelItem;
                                (previousEntity.modelItem as AbstractModelItem).SourceObject = wsEntity;
                                (previousEntity.modelItem as AbstractModelItem).Reload(false);
                            }
                        }
                        // Model items are only created for entities that did not inherit one, so a
                        // refetch keeps the existing instances.
                        if (createModelItems && wsEntity.modelItem == null)
                        {
                            wsEntity.modelItem = CreateEntity(wsEntity, enableContent, autoCreateAttributes);
                        }
                        AddEntityToCache(wsEntity, null);
                    }
                    isCached = true;
                }
                // A new special cache is filled straight from this fetch, or left empty when the
                // server found nothing, and the flag is cleared so the block below does not
                // rebuild it.
                if (createSpecificCache)
                {
                    specificCache = new Dictionary<string, WSEntity>();
                    if (wsEntities != null)
                    {
                        foreach (WSEntity wsEntity in wsEntities)
                        {
                            specificCache[wsEntity.identifier] = wsEntity;
                        }
                    }
                    specialEntitiesCaches[entityTypeIdentifier] = specificCache;
                    createSpecificCache = false;
                }
            }

            // Reached when the type was already cached but had no special cache yet; it is then
            // built from the matching entries of the general cache.
            if (createSpecificCache && isCached)
            {
                specificCache = new Dictionary<string, WSEntity>();
                foreach (KeyValuePair<string, WSEntity> pair in generalEntitiesCache)
                {
                    WSEntity cachedEntity = pair.Value;
                    if (cachedEntity.entityTypeIdentifier == entityTypeIdentifier)
                    {
                        specificCache[cachedEntity.identifier] = cachedEntity;
                    }
                }
                specialEntitiesCaches[entityTypeIdentifier] = specificCache;
            }
        }

        /// <summary>
        /// Lazy iterator: CacheWSEntities runs when enumeration starts, then entities come from the
        /// type's special cache or, without useSpecificCache, from the general cache filtered by
        /// type.
        /// </summary>
        public IEnumerable<WSEntity> GetWSEntities(string entityTypeIdentifier, bool useSpecificCache, bool createModelItems, bool enableContent, bool autoCreateAttributes, bool refetch, int fetchLimit)
        {
            CacheWSEntities(entityTypeIdentifier, useSpecificCache, createModelItems, enableContent, autoCreateAttributes, refetch, fetchLimit);
            if (useSpecificCache)
            {
                IDictionary<string, WSEntity> specificCache = null;
                specialEntitiesCaches.TryGetValue(entityTypeIdentifier, out specificCache);
                // Relies on CacheWSEntities having left a non-null special cache for this type.
                foreach (WSEntity wsEntity in specificCache.Values)
                {
                    yield return wsEntity;
                }
            }
            else
            {
                foreach (KeyValuePair<string, WSEntity> pair in generalEntitiesCache)
                {
                    WSEntity wsEntity = pair.Value;
                    if (wsEntity.entityTypeIdentifier == entityTypeIdentifier)
                    {
                        yield return wsEntity;
                    }
                }
            }
        }

        /// <summary>
        /// Runs a custom query and returns its entities keyed by identifier. With a non-empty
        /// queryId the result is cached under that id, and later calls with the same id return the
        /// cached result without a server call, even when that cached result is null.
        /// </summary>
        public IDictionary<string, WSEntity> GetWSEntities(string queryId, string queryString, WSSimpleProperty[] parameters, bool createModelItems, bool enableContent)
        {
            IDictionary<string, WSEntity> entities = null;
            if (!string.IsNullOrEmpty(queryString))
            {
                // An empty queryId always queries the server.
                if (string.IsNullOrEmpty(queryId) || !specialEntitiesCaches.TryGetValue(queryId, out entities))
                {
                    WSEntity[] wsEntities = GetWSEntitiesFromServer(queryString, parameters);
                    if (wsEntities != null)
                    {
                        entities = new Dictionary<string, WSEntity>();
                        foreach (WSEntity wsEntity in wsEntities)
                        {
                            wsEntity.FillWSPropertiesMap();
                            entities[wsEntity.identifier] = wsEntity;
                        }
                    }
                    // A null result is stored too, which marks the query as done.
                    if (!string.IsNullOrEmpty(queryId))
                    {
                        specialEntitiesCaches[queryId] = entities;
                    }
                    // Every returned entity also goes into the general cache; model items are
                    // created only when createModelItems is set, always without auto-created
                    // attributes.
                    if (entities != null)
                    {
                        foreach (WSEntity wsEntity in entities.Values)
                        {
                            if (createModelItems)
                            {
                                wsEntity.modelItem = CreateEntity(wsEntity, enableContent, false);
                            }
                            AddEntityToCache(wsEntity, null);
                        }
                    }
                }
            }
            return entities;
        }

        /// <summary>
        /// Shared by the filter, data dictionary and audit loaders: loads the whole type once,
        /// without refetch or fetch limit, and returns the special cache for that type.
        /// </summary>
        private IDictionary<string, WSEntity> GetWSEntitiesFromSpecificCache(string entityTypeIdentifier, bool createModelItems, bool enableContent)
        {
            CacheWSEntities(entityTypeIdentifier, true, createModelItems, enableContent, false, false, 0);
            IDictionary<string, WSEntity> entities = null;
            specialEntitiesCaches.TryGetValue(entityTypeIdentifier, out entities);
            return entities;
        }

        /// <summary>
        /// Fetches all records of one type, up to fetchLimit, and returns null when the type is not
        /// in the type cache or is still new. Any failure is rethrown as a ModelException that
        /// carries the original exception and the Log option.
        /// </summary>
        public WSEntity[] GetWSEntitiesFromServer(string entityTypeIdentifer, int fetchLimit)
        {
            WSEntity[] wsEntities = null;
            try
            {
                WSEntityType wsEntityType = GetWSTypeFromCache(entityTypeIdentifer) as WSEntityType;
                // The as-cast also filters out type entries that are not WSEntityType objects.
                if (wsEntityType != null && !wsEntityType.isNew)
                {
                    string queryString = string.Format(AllRecordsQueryString, entityTypeIdentifer);
                    WSRecord[] wsRecords = GetWSRecordsFromServer(queryString, null, fetchLimit);
                    if (wsRecords != null)
                    {
                        wsEntities = GetWSEntitiesFromServer(wsRecords);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ModelException(ex.Message, ex, CafeExceptionOptions.Log);
            }
            return wsEntities;
        }

        /// <summary>
        /// Runs a query with parameters and returns the full entities for the matching records, or
        /// null when there are none; failures are rethrown as ModelException.
        /// </summary>
        public WSEntity[] GetWSEntitiesFromServer(string queryString, WSSimpleProperty[] parameters)
        {
            try
            {
                WSRecord[] wsRecords = GetWSRecordsFromServer(queryString, parameters, 0);
                WSEntity[] wsEntities = null;
                if (wsRecords != null)
                {
                    wsEntities = GetWSEntitiesFromServer(wsRecords);
                }
                return wsEntities;
            }
            catch (Exception ex)
            {
                throw new ModelException(ex.Message, ex, CafeExceptionOptions.Log);
            }
        }

        /// <summary>
        /// Looks in the general cache first when fromCache is set, and queries the server by type
        /// and id only when that finds nothing and fromServer is set.
        /// </summary>
        public WSEntity GetWSEntity(string entityTypeIdentifier, string entityIdentifier, bool fromCache, bool fromServer)
        {
            WSEntity wsEntity = null;
            if (fromCache)
            {
                wsEntity = GetEntityFromCache(entityIdentifier);
            }
            if (wsEntity == null && fromServer)
            {
                // The id goes in as a query parameter, while the type identifier is placed into
                // the query text by string.Format.
                string queryString = string.Format(EntityQueryString, entityTypeIdentifier);
                WSSimpleProperty parameter = new WSSimpleProperty();
                parameter.id = "entityId";
                parameter.value = entityIdentifier;
                WSSimpleProperty[] parameters = new WSSimpleProperty[] { parameter };
                WSRecord[] wsRecords = GetWSRecordsFromServer(queryString, parameters, 0);
                if (wsRecords != null)
                {
                    WSEntity[] wsEntities = GetWSEntitiesFromServer(wsRecords);
                    // Only an exact single match is accepted; zero or several results leave the
                    // method returning null. The accepted entity is added to the general cache.
                    if (wsEntities != null && 1 == wsEntities.Length)
                    {
                        wsEntity = wsEntities[0];
                        wsEntity.FillWSPropertiesMap();
                        AddEntityToCache(wsEntity, null);
                    }
                }
            }
            return wsEntity;
        }

        /// <summary>
        /// Fetches one entity by id straight from the service, without touching any cache or
        /// filling its properties map; returns the first result or null.
        /// </summary>
        public WSEntity GetWSEntity(string entityIdentifier)
        {
            WSEntity wsEntity = null;
            WSIdentifier wsIdentifier = new WSIdentifier();
            wsIdentifier.wsProperties = new WSProperty[1];
            WSSimpleProperty idProperty = new WSSimpleProperty();
            idProperty.value = entityIdentifier;
            idProperty.id = "nordaza.dms:Id";
            wsIdentifier.wsProperties[0] = idProperty;
            OTAuthentication authentication = wsService.CreateOTAuthentication();
            WSEntity[] wsEntities = wsService.GetEntities(ref authentication, new WSIdentifier[] { wsIdentifier });
            if (wsEntities != null && 0 < wsEntities.Length)
            {
                wsEntity = wsEntities[0];
            }
            return wsEntity;
        }

        /// <summary>
        /// Runs one query and returns its records, or null when the result has none, so callers
        /// only need a null check. The query text and every parameter are written to the debug log
        /// first.
        /// </summary>
        private WSRecord[] GetWSRecordsFromServer(string queryString, WSSimpleProperty[] parameters, int fetchLimit)
        {
            CafeLog.WriteMessage(LogType.Debug, "Query =" + queryString, new object[0]);
            if (parameters != null && 0 < parameters.Length)
            {
                foreach (WSSimpleProperty parameter in parameters)
                {
                    CafeLog.WriteMessage(LogType.Debug, "Parameter '" + parameter.id + "' = '" + parameter.value + "'", new object[0]);
                }
            }
            WSRecord[] wsRecords = null;
            OTAuthentication authentication = wsService.CreateOTAuthentication();
            WSQueryResult queryResult = wsService.Query(ref authentication, queryString, parameters, fetchLimit);
            // An empty record array is turned into null as well.
            if (queryResult.wsRecords != null && 0 < queryResult.wsRecords.Length)
            {
                wsRecords = queryResult.wsRecords;
            }
            CafeLog.WriteMessage(LogType.Debug, "Query result count = " + (wsRecords != null ? wsRecords.Length : 0), new object[0]);
            return wsRecords;
        }

        /// <summary>
        /// Second step of every query: builds an identifier for each record and fetches all the
        /// full entities in a single GetEntities call. wsRecords must not be null.
        /// </summary>
        private WSEntity[] GetWSEntitiesFromServer(WSRecord[] wsRecords)
        {
            int count = wsRecords.Length;
            WSIdentifier[] wsIdentifiers = new WSIdentifier[count];
            for (int i = 0; i < count; i++)
            {
                wsIdentifiers[i] = CreateWSIdentifier(wsRecords[i]);
            }
            CafeLog.WriteMessage(LogType.Debug, "Identifiers count = " + wsIdentifiers.Length, new object[0]);
            OTAuthentication authentication = wsService.CreateOTAuthentication();
            WSEntity[] wsEntities = wsService.GetEntities(ref authentication, wsIdentifiers);
            CafeLog.WriteMessage(LogType.Debug, "GetEntities result count = " + (wsEntities != null ? wsEntities.Length : 0), new object[0]);
            return wsEntities;
        }

        /// <summary>
        /// Copies at most four properties, those with the id, version, change and version-change
        /// names, into a four-slot identifier in source order. A record with Id, Name and VersNo
        /// yields [Id, VersNo, null, null]; unused slots stay null.
        /// </summary>
        public static WSIdentifier CreateWSIdentifier(WSRecord wsRecord)
        {
            WSIdentifier wsIdentifier = new WSIdentifier();
            wsIdentifier.wsProperties = new WSProperty[4];
            int count = wsRecord.wsProperties.Length;
            // Two indexes: source walks the record, target advances only on a kept property, and
            // the loop stops once four slots are filled.
            for (int target = 0, source = 0; source < count && target < 4; source++)
            {
                WSProperty property = wsRecord.wsProperties[source];
                if (property.id == "nordaza.dms:Id" || property.id == "nordaza.dms:VersNo" || property.id == "nordaza.dms:ChangeNo" || property.id == "nordaza.dms:VersChangeNo")
                {
                    wsIdentifier.wsProperties[target++] = property;
                }
            }
            return wsIdentifier;
        }

        /// <summary>
        /// Builds an identifier that carries only the Id property, without version information.
        /// </summary>
        public static WSIdentifier CreateWSIdentifier(string identifier)
        {
            WSIdentifier wsIdentifier = new WSIdentifier();
            wsIdentifier.wsProperties = new WSProperty[1];
            WSSimpleProperty idProperty = new WSSimpleProperty();
            idProperty.id = "nordaza.dms:Id";
            idProperty.value = identifier;
            wsIdentifier.wsProperties[0] = idProperty;
            return wsIdentifier;
        }

        /// <summary>
        /// One identifier per input string, in the same order; a null array throws.
        /// </summary>
        public static WSIdentifier[] CreateWSIdentifiers(string[] identifiers)
        {
            WSIdentifier[] wsIdentifiers = new WSIdentifier[identifiers.Length];
            for (int i = 0; i < identifiers.Length; i++)
            {
                wsIdentifiers[i] = CreateWSIdentifier(identifiers[i]);
            }
            return wsIdentifiers;
        }

        /// <summary>
        /// Chooses the project query from the type cache: the versioned query when the
        /// format-version type exists, the old one otherwise, and none at all when the project type
        /// is missing. wsTypesMap must be filled first.
        /// </summary>
        private EditContextQueryData CreateProjectsQueryData()
        {
            EditContextQueryData queryData = new EditContextQueryData();
            queryData.parameters = new Dictionary<string, string>();
            queryData.queryString = ProjectsQueryString;
            if (GetWSTypeFromCache("nordaza.Customization:ProjectFormatVersion") == null)
            {
                queryData.queryString = ProjectsQueryStringOld;
            }
            // This check runs last, so a missing project type overrides both earlier choices.
            if (GetWSTypeFromCache("nordaza.Customization:Project") == null)
            {
                queryData.queryString = null;
            }
            // The ten parameters match the names in ProjectsQueryString; they are also set for the
            // old query, which does not refer to them.
            if (queryData.queryString != null)
            {
                queryData.parameters.Add("nordaza.Customization:ProjectFormatVersion", ImplConstants.DmsPvProjectFormatCurrentVersion);
                queryData.parameters.Add("nordaza.Customization:FullCompatibleVersions1", ImplConstants.DmsPvProjectFormatAlicanteVersion);
                queryData.parameters.Add("nordaza.Customization:FullCompatibleVersions2", ImplConstants.DmsPvProjectFormatTulumVersion);
                queryData.parameters.Add("nordaza.Customization:FullCompatibleVersions3", ImplConstants.DmsPvProjectFormatMeridaVersion);
                queryData.parameters.Add("nordaza.Customization:FullCompatibleVersions4", ImplConstants.DmsPvProjectFormatSantosVersion);
                queryData.parameters.Add("nordaza.Customization:FullCompatibleVersions5", ImplConstants.DmsPvProjectFormatSalvadorVersion);
                queryData.parameters.Add("nordaza.Customization:FullCompatibleVersions6", ImplConstants.DmsPvProjectFormatSaoPauloVersion);
                queryData.parameters.Add("nordaza.Customization:FullCompatibleVersions7", ImplConstants.DmsPvProjectFormatBrazilVersion);
                queryData.parameters.Add("nordaza.Customization:FullCompatibleVersions8", ImplConstants.DmsPvProjectFormatSantiagoVersion);
                queryData.parameters.Add("nordaza.Customization:FullCompatibleVersions9", ImplConstants.DmsPvProjectFormatLimaVersion);
            }
            return queryData;
        }

        /// <summary>
        /// Builds a query from a list of entity types and up to two property conditions. Type
        /// conditions are ORed, the result is ANDed with the property conditions, and each value
        /// becomes a named parameter: a null value gives isnull, a value with % gives like,
        /// anything else gives equal.
        /// </summary>
        private EditContextQueryData CreateQueryData(ICollection<string> entityTypeIdentifiers, string propertyName1, string propertyValue1, bool useValue1, string propertyName2, string propertyValue2, bool useValue2)
        {
            EditContextQueryData queryData = new EditContextQueryData();
            IDictionary<string, string> parameters = new Dictionary<string, string>();
            string select = "";
            string where = "";
            int conditionCount = 0;

            // Empty type identifiers are skipped; a type containing % is matched with like on the
            // entity type id property instead of isa.
            if (entityTypeIdentifiers != null && 0 < entityTypeIdentifiers.Count)
            {
                foreach (string entityTypeIdentifier in entityTypeIdentifiers)
                {
                    if (string.IsNullOrEmpty(entityTypeIdentifier))
                    {
                        continue;
                    }
                    if (0 <= entityTypeIdentifier.IndexOf("%"))
                    {
                        where += string.Format("<like><property name=\"{0}\"/><parameter name=\"{1}\" datatype=\"String\"/></like>", "nordaza.dms:EntityTypeId", "nordaza.dms:EntityTypeId");
                        parameters.Add("nordaza.dms:EntityTypeId", entityTypeIdentifier);
                        conditionCount++;
                    }
                    else
                    {
                        select += "<properties entitytype=\"" + entityTypeIdentifier + "\"/>";
                        where += string.Format("<isa entitytype=\"{0}\"/>", entityTypeIdentifier);
                        conditionCount++;
                    }
                }
                // Several type conditions become one or element, which then counts as a single
                // condition for the and below. Types A and B give <or><isa A/><isa B/></or>.
                if (conditionCount > 1)
                {
                    where = "<or>" + where + "</or>";
                    conditionCount = 1;
                }
            }

            // The property is always added to select, but it only adds a condition when useValue1
            // is true.
            if (propertyName1 != null)
            {
                select += "<property name=\"" + propertyName1 + "\"/>";
                if (useValue1)
                {
                    // The parameter name is the property name, so the two property names must
                    // differ or the second Add throws.
                    if (propertyValue1 == null)
                    {
                        where += string.Format("<isnull><property name=\"{0}\"/></isnull>", propertyName1, propertyValue1);
                    }
                    else if (propertyValue1.IndexOf("%") >= 0)
                    {
                        where += string.Format("<like><property name=\"{0}\"/><parameter name=\"{1}\" datatype=\"String\"/></like>", propertyName1, propertyName1);
                        parameters.Add(propertyName1, propertyValue1);
                    }
                    else
                    {
                        where += string.Format("<equal><property name=\"{0}\"/><parameter name=\"{1}\" datatype=\"String\"/></equal>", propertyName1, propertyName1);
                        parameters.Add(propertyName1, propertyValue1);
                    }
                    conditionCount++;
                }
            }

            if (propertyName2 != null)
            {
                select += "<property name=\"" + propertyName2 + "\"/>";
                if (useValue2)
                {
                    if (propertyValue2 == null)
                    {
                        where += string.Format("<isnull><property name=\"{0}\"/></isnull>", propertyName2, propertyValue2);
                    }
                    else if (propertyValue2.IndexOf("%") >= 0)
                    {
                        where += string.Format("<like><property name=\"{0}\"/><parameter name=\"{1}\" datatype=\"String\"/></like>", propertyName2, propertyName2);
                        parameters.Add(propertyName2, propertyValue2);
                    }
                    else
                    {
                        where += string.Format("<equal><property name=\"{0}\"/><parameter name=\"{1}\" datatype=\"String\"/></equal>", propertyName2, propertyName2);
                        parameters.Add(propertyName2, propertyValue2);
                    }
                    conditionCount++;
                }
            }

            // With one condition it stays bare; with two or three they are wrapped in a single and
            // element.
            if (conditionCount > 1)
            {
                where = "<and>" + where + "</and>";
                conditionCount = 1;
            }

            // A call with no types and no properties still yields a query, with empty select and
            // where elements.
            queryData.queryString = string.Format("<query version=\"1.0\"><select>{0}</select><where>{1}</where></query>", select, where);
            // parameters stays null when no value was added.
            if (0 < parameters.Count)
            {
                queryData.parameters = parameters;
            }
            return queryData;
        }

        /// <summary>
        /// Pairs ChildFolderQueryString with its single parentId parameter.
        /// </summary>
        private EditContextQueryData CreateChildFoldersQueryData(string parentFolderIdentifier)
        {
            EditContextQueryData queryData = new EditContextQueryData();
            queryData.parameters = new Dictionary<string, string>();
            queryData.queryString = ChildFolderQueryString;
            queryData.parameters.Add("parentId", parentFolderIdentifier);
            return queryData;
        }

        /// <summary>
        /// Adds or replaces a type under its identifier; wsTypesMap must already exist.
        /// </summary>
        public void AddTypeToCache(WSEntity wsEntity)
        {
            wsTypesMap[wsEntity.identifier] = wsEntity;
        }

        /// <summary>
        /// Returns null for an unknown identifier; a null identifier or an unfilled type map
        /// throws.
        /// </summary>
        public WSEntity GetWSTypeFromCache(string identifier)
        {
            WSEntity wsType = null;
            wsTypesMap.TryGetValue(identifier, out wsType);
            return wsType;
        }

        /// <summary>
        /// A type that is still new is removed outright; an existing one only gets a delete mark
        /// and stays in the map.
        /// </summary>
        public void DeleteTypeFromCache(string identifier)
        {
            WSEntity wsType = null;
            if (wsTypesMap.TryGetValue(identifier, out wsType))
            {
                if (wsType.isNew)
                {
                    wsTypesMap.Remove(identifier);
                    return;
                }
                wsType.MarkForDelete();
            }
        }

        /// <summary>
        /// Sends a progress message with no model item; indexLevelDiff is +1 when a step starts and
        /// -1 when it ends, as GetWSProjectEntities shows.
        /// </summary>
        private void OnProgressFeedback(string progressFeedbackText, int indexLevelDiff)
        {
            // The delegate is copied first so it cannot become null between the check and the
            // call.
            ModelItemProgressFeedbackHandler handler = ProgressFeedback;
            if (handler != null)
            {
                handler((IModelItem)null, progressFeedbackText, indexLevelDiff);
            }
        }

        /// <summary>
        /// Asks BeforeModelItemCreate subscribers for a model item first, passing GenericEntity as
        /// the default class, and builds a GenericEntity only when none was supplied.
        /// </summary>
        private IModelItem CreateEntity(WSEntity wsEntity, bool enableContent, bool autoCreateAttributes)
        {
            IModelItem modelItem = FireBeforeModelItemCreateEvent(wsEntity, wsEntity.entityTypeIdentifier, typeof(GenericEntity));
            if (modelItem == null)
            {
                modelItem = new GenericEntity(wsEntity, enableContent, autoCreateAttributes);
            }
            return modelItem;
        }

        /// <summary>
        /// Returns null when nobody subscribes. All subscribers share one event object, so the
        /// ModelItem set last is the one used.
        /// </summary>
        private IModelItem FireBeforeModelItemCreateEvent(object sourceObject, string entityTypeIdentifier, System.Type modelItemClass)
        {
            IModelItem modelItem = null;
            BeforeModelItemCreateEventHandler handler = BeforeModelItemCreate;
            if (handler != null)
            {
                BeforeModelItemCreateEvent createEvent = new BeforeModelItemCreateEvent(sourceObject, entityTypeIdentifier, modelItemClass);
                handler(this, createEvent);
                modelItem = createEvent.ModelItem;
            }
            return modelItem;
        }
    }
}

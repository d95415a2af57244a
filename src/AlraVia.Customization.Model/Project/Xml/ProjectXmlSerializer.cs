/*
 * Reads a project from XML into a ProjectEx and writes it back, and keeps lazily filled maps of
 * project parts keyed by object type and then by an id string. The constructor registers child
 * serializers for the project's sub-collections, copies the static object-type configuration into
 * an instance table, and seeds an empty map for the root project type. Load parses the persistence
 * node and then reads display names and attributes from the project's <Project> element; Import
 * does the same and then stamps format versions. Save processes attachments, saves each new or
 * modified exportable sub-item with its own serializer, and then appends the project element.
 * getProperty makes the root object through MakeProjectObjectImpl, which loads the type's map,
 * looks the object up and creates it if absent; the level-guarded Load(LoadLevel) then walks the
 * configured types and a fixed list of entity types.
 */
#region
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.WS;
using AlraVia.Cafe.Model.Impl;
using AlraVia.adc.ido.util;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Adc;

#endregion

namespace AlraVia.Customization.Model.Project.Xml
{
	public class ProjectXmlSerializer : EntityProjectPartSerializer
	{
		#region projectObjectInfo

		/// <summary>
		/// Static configuration with a single entry, for the project root object type backed by
		/// ProjectModelInternal, identified by the project name property; the constructor copies it
		/// into projectObjectConfig keyed by ObjectType.
		/// </summary>
		internal static readonly ProjectObjectInfo[] projectObjectInfo = {
			#region ProjectObjectInfo projectObjectInfo

			ProjectObjectInfo.NewEntityProjectObjectInfo(ImplConstants.DmsEtProject, typeof(ProjectModelInternal), null,
			                                             ImplConstants.DmsEtProject, new[] { ImplConstants.DmsPtProjectName },
			                                             ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseTypes)

			#endregion
		};

		#endregion

		#region ctor

		/// <summary>
		/// Each collection serializer gets a collection name, the serializer for its items and a
		/// qualified type string; the other serializers handle one sub-object each.
		/// </summary>
		public ProjectXmlSerializer()
		{
			AddSerializer(new IdoModelXmlSerializer());
			AddSerializer(new InputValidationSerializer());
			AddSerializer(new ProjectEntityTypesSerializer());
			AddSerializer(new EntityProjectPartCollectionSerializer("ProjectUserGroupPermissionProfiles",
			                                                        new ProjectUserGroupPermissionProfileSerializer(),
			                                                        "nordaza.Customization:FunctionalRightProfile"));
			AddSerializer(new EntityProjectPartCollectionSerializer("ProjectEntityTypePermissionProfiles",
			                                                        new ProjectEntityTypePermissionProfileSerializer(),
			                                                        "nordaza.Customization:RecordAccessRightProfile"));
			AddSerializer(new EntityProjectPartCollectionSerializer("ProjectUserGroups", new ProjectUserGroupSerializer(),
			                                                        "nordaza.Customization:UserGroupInfo"));
			AddSerializer(new EntityProjectPartCollectionSerializer("ProjectAdminPermissions",
			                                                        new ProjectAdminPermissionSerializer(),
			                                                        "nordaza.Customization:AdministrationUserGroupInfo"));
			AddSerializer(new EntityProjectPartCollectionSerializer("ProjectExternalDataDictionaries",
			                                                        new ProjectExternalDataDictionarySerializer(), "nordaza.Customization:EOModel"));
			AddSerializer(new EntityProjectPartCollectionSerializer("UIProfiles", new UIProfileXmlSerializer(), "nordaza.Customization:GUIProfile"));
			AddSerializer(new DocuLinkModelSerializer());
			// Copying into the instance Hashtable lets MakeEntityProjectObjectInfo add entity
			// types per serializer without altering the static array.
			foreach (ProjectObjectInfo pi in projectObjectInfo)
			{
				projectObjectConfig[pi.ObjectType] = pi;
			}
			{
				// Seeding an empty root map means LoadProjectObjectImpls(root type) returns at
				// once, and GetProjectObjectImpl can index the root type before anything is
				// created; the first MakeProjectObjectImpl for the root therefore finds nothing
				// and creates the project.
				String dmsRootObjectName = ImplConstants.DmsEtProject;
				SetProjectObjectMap(dmsRootObjectName, new Dictionary<string, IProjectPart>());
			}
		}
		#endregion

		/// <summary>
		/// Set by Load to the project it last returned.
		/// </summary>
		protected ProjectEx entity;
		private IDictionary<String, ICollection<IEntity>> entitiesMap;
		/// <summary>
		/// Taken from the ancestors of the parent item in Load; MakeEntityProjectObjectInfo passes
		/// it to each new entity type info, so Load has to run before entity types are registered.
		/// </summary>
		private ICustomizationModel customizationModel;

		#region Parsing and saving

		/// <summary>
		/// Chooses what each sub-serializer works on: DocuLinkModel gets the edit context's project
		/// entities for this project's Identifier, ProjectEntityTypes gets the entity types child
		/// of the &lt;Project&gt; element (created when missing), and any other name goes to the
		/// base class. Both named cases expect modelObject to be a ProjectEx.
		/// </summary>
		public override object GetPersistenceSubObject(object modelObject, string attributeName)
		{
			object persistenceSubObject = null;
			var projectEx = modelObject as ProjectEx;
			switch (attributeName)
			{
			case "DocuLinkModel":
				var editContext = CustomizationModel.GetModel().EditContext as EditContext;
				persistenceSubObject = editContext.GetWSProjectEntities(projectEx.Identifier, true, true);
				break;
			case "ProjectEntityTypes":
				persistenceSubObject =
					XmlUtil.GetCreateChildElement(GetXmlNode(projectEx), ImplConstants.XmlTagEntityTypes);
				break;
			default:
				persistenceSubObject = base.GetPersistenceSubObject(modelObject, attributeName);
				break;
			}
			return persistenceSubObject;
		}

		#region load
		private bool xmlChanged;

		public override object Load(IModelItem item, object parentItem,
		                            object persistenceObject, params object[] context)
		{
			// The as cast gives null when parentItem is not an IModelItem.
			customizationModel =
				AbstractModelItem.GetParentItemOfType(parentItem as IModelItem, typeof (ICustomizationModel)) as
				ICustomizationModel;
			// Reuses the ProjectEx passed in; otherwise a new custom project is made with a fresh
			// GUID string as its identifier.
			ProjectEx prjEx = item as ProjectEx;
			if (prjEx == null)
			{
                prjEx = new ProjectEx(Guid.NewGuid().ToString(), ProjectType.Custom);
			}
			#region parse XML
			// Without a persistence object nothing is parsed, but the property reads below still
			// run against the <Project> element that GetXmlNode gets or creates.
			if (persistenceObject != null)
			{
				XmlNode XmlNode = persistenceObject as XmlNode;
				ParseEntityPropertiesXml(prjEx, XmlNode);
				ParseContentXml(prjEx, XmlNode);
			}
			#endregion
			entity = prjEx;

            // These reads come after parsing and take the display names and description from
            // <Project>/<ProjectTypeInfo>/<ProjectType> and the plain strings from attributes of
            // <Project>.
            prjEx.ShortDisplayNameEx = getShortDisplayName(prjEx);
            prjEx.LongDisplayNameEx = getLongDisplayName(prjEx);
            prjEx.DescriptionEx = getDescription(prjEx);
            prjEx.ApplicationURL = GetProjectAttribute("ApplicationURL", prjEx);
            prjEx.AdminURL = GetProjectAttribute("AdminURL", prjEx);
            prjEx.ApplicationRuntimeAccount = GetProjectAttribute("ApplicationRuntimeAccount", prjEx);
            prjEx.ApplicationArchiveId = GetProjectAttribute("ApplicationArchiveId", prjEx);
            prjEx.ApplicationRootFolderHintPath = GetProjectAttribute("ApplicationRootFolderHintPath", prjEx);
			return prjEx;
		}

		public override IModelItem Import(IModelItem item,
										  IModelItem parentItem, object persistenceObject)
		{
			// Load always returns a ProjectEx, so the cast holds here.
			var prj = Load(item, parentItem, persistenceObject) as ProjectEx;
			// The version read from the file must be kept before the next line overwrites
			// ProjectFormatVersion with the current version; swapping them would lose the imported
			// value.
			prj.ImportProjectTransportFormatVersion = prj.ProjectFormatVersion;
            prj.ProjectFormatVersion = ImplConstants.DmsPvProjectFormatCurrentVersion;
            // A new ArrayList copy, so later edits to the project's list leave the shared
            // current-version list alone.
            prj.FullCompatibleVersions = new ArrayList(Constants.ProjectFormatCurrentCompatibleVersions);
			return prj;
		}

		#endregion

		/// <summary>
		/// The order is attachments, then changed sub-items, then the project element. Null is
		/// returned on every path, and the project element is written only when
		/// parentPersistentObject is an XmlNode.
		/// </summary>
		public override object Save(object modelItem, object parentPersistentObject)
		{
			ProjectEx prj = modelItem as ProjectEx;


			#region save xml attachments
			// Configuration, localization and form attachments get the same treatment: only parts
			// in state New or Modified run ProcessBeforeSave(false).
			foreach (EntityProjectPart epp in prj.AttachedConfigurationFiles)
			{
				if (epp.State == ModelItemState.New || epp.State == ModelItemState.Modified)
				{
					epp.ProcessBeforeSave(false);
				}
			}

			foreach (EntityProjectPart epp in prj.AttachedLocalizationFiles)
			{
				if (epp.State == ModelItemState.New || epp.State == ModelItemState.Modified)
				{
					epp.ProcessBeforeSave(false);
				}
			}

			foreach (EntityProjectPart epp in prj.AttachedFormFiles)
			{
				if (epp.State == ModelItemState.New || epp.State == ModelItemState.Modified)
				{
					epp.ProcessBeforeSave(false);
				}
			}
			#endregion

			#region save subobjects
			// Each exportable sub-item found recursively is saved by the serializer of its own
			// item type with no parent node. Its state is taken recursively, and anything other
			// than New or Modified is skipped, as are items that are not EntityProjectParts.
			foreach (IModelItem modelChild in prj.GetSubItems(EnumerationMode.RecursionExportables))
			{
				if (!(modelChild is EntityProjectPart)) continue;
				EntityProjectPart modelObject = modelChild as EntityProjectPart;
				ModelItemState childState = modelObject.GetStateRecursive();
				if (childState != ModelItemState.New && childState != ModelItemState.Modified) continue;
				IModelObjectSerializer serializer = modelObject.ItemType.Serializer;
				serializer.Save(modelChild, null);
			}
			#endregion

			#region write xml

			XmlNode parentNode = parentPersistentObject as XmlNode;
			// A non-XmlNode parent still gets the attachments and sub-items saved above; only the
			// project element is left out.
			if (parentNode == null) return null;
			XmlDocument doc = CafeXmlUtil.GetDocument(parentNode);
			EntityProjectPart projectPart = modelItem as EntityProjectPart;
			// The element is named after the part's EntityTypeIdentifier in this serializer's
			// namespace, filled by WriteXml, and appended to the parent only after it is filled.
			XmlNode pp = doc.CreateElement(projectPart.EntityTypeIdentifier, NameSpaceUri);
			WriteXml(projectPart, parentNode, pp);
			parentNode.AppendChild(pp);
            #endregion
			return null;
		}
		#endregion
		#region ProjectProps

		private String GetProjectAttribute(String name, IEntity entity)
		{
			String value = XmlUtil.GetAttributeValue(GetXmlNode(entity), name);
			return value;
		}

		/// <summary>
		/// Always null, so GetXmlNode creates the &lt;Project&gt; element without a template.
		/// </summary>
		public System.Xml.XmlNode XmlTemplate
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets or creates the entity's persistence document and then its &lt;Project&gt; child;
		/// every property getter in this class reads through this node.
		/// </summary>
		public XmlNode GetXmlNode(IEntity entity)
		{
			XmlDocument propertyXml = GetCreatePersistenceObject(entity);

			XmlNode xmlNodeProject = XmlUtil.GetCreateChildElement(propertyXml, ImplConstants.XmlTagProject, XmlTemplate);

			return xmlNodeProject;
		}

		/// <summary>
		/// Gets an attribute from the &lt;ProjectType> Xml child node of the &lt;Project> Xml node
		/// </summary>
		/// <param name="propertyXmlName"></param>
		/// <param name="className"></param>
		/// <param name="entity"></param>
		/// <returns></returns>
		private Object GetProjectTypeAttribute(String propertyXmlName, String className, IEntity entity)
		{
			// Walks <Project>/<ProjectTypeInfo>/<ProjectType>, creating each missing element,
			// before asking XMLFactory for the named property converted to className.
			XmlNode xmlNodeProjectTypeInfo = XmlUtil.GetCreateChildElement(GetXmlNode(entity), ImplConstants.XmlTagProjectTypeInfo);
			XmlElement xmlNodeProjectType = XmlUtil.GetCreateChildElement(xmlNodeProjectTypeInfo, ImplConstants.XmlTagProjectType);

			Object propertyValue = XMLFactory.extractPropertyFromNode(propertyXmlName, xmlNodeProjectType, className);
			return propertyValue;
		}

		/// <summary>
		/// Gets the LocalizedString value of ShortDisplayName
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		public LocalizedString getShortDisplayName(IEntity entity)
		{
			// The property name comes from the method's own name minus its first three characters:
			// "getShortDisplayName" becomes "ShortDisplayName". Renaming the method changes which
			// XML property is read.
			LocalizedString shortDisplayName = (LocalizedString)GetProjectTypeAttribute(MethodInfo.GetCurrentMethod().Name.Substring(3), "AlraVia.Cafe.Model.LocalizedString", entity);

			return shortDisplayName;
		}

		/// <summary>
		/// Gets the LocalizedString value of LongDisplayName
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		public LocalizedString getLongDisplayName(IEntity entity)
		{
			// "getLongDisplayName" minus "get" gives the property name "LongDisplayName".
			LocalizedString longDisplayName = (LocalizedString)GetProjectTypeAttribute(MethodInfo.GetCurrentMethod().Name.Substring(3), "AlraVia.Cafe.Model.LocalizedString", entity);

			return longDisplayName;
		}

		/// <summary>
		/// Gets the LocalizedString value of Description
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		public LocalizedString getDescription(IEntity entity)
		{
			// "getDescription" minus "get" gives the property name "Description".
			LocalizedString description = (LocalizedString)GetProjectTypeAttribute(MethodInfo.GetCurrentMethod().Name.Substring(3), "AlraVia.Cafe.Model.LocalizedString", entity);

			return description;
		}

		public virtual LocalizedString ShortDisplayName
		{
			get
			{
                // Goes through getProperty, which makes the root project object without loading
                // the project's entities.
                return (LocalizedString)this.getProperty("ShortDisplayName");
			}
		}
		#endregion


		/// <summary>
		/// Called by load type methods to create the project entity model object indexed with its ObjectType, IdString and values
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		private void SetProjectObjectMap (string key, IDictionary<string, IProjectPart> value)
		{
			// Replaces any map already held for the key; InitProjectObjectImpls relies on this to
			// start each type from an empty map.
			projectObjectMaps[key] = value;
		}

		/// <summary>
		/// </summary>
		/// <param name="objectType"></param>
		/// <param name="idValues"></param>
		/// <returns></returns>
		private ICollection<IProjectPart> GetProjectObjectImpls (String objectType, object[] idValues)
		{
			// The Dictionary indexer throws KeyNotFoundException for a type with no map. With no
			// id values every part is returned; otherwise only the parts whose IdValues match
			// according to ProjectPart.Matches. A new list is returned each time, so callers can
			// iterate while the map changes.
			IDictionary<String, IProjectPart> objectsMap = projectObjectMaps[objectType];
			if (idValues == null || idValues.Length <= 0)
			{
				return new List<IProjectPart> (objectsMap.Values);
			}
			List<IProjectPart> objectsMatching = new List<IProjectPart> ();
			foreach (KeyValuePair<string, IProjectPart> poi in objectsMap)
			{
				if (ProjectPart.Matches(poi.Value.IdValues, idValues))
				{
					objectsMatching.Add(poi.Value);
				}
			}
			return objectsMatching;
		}

		internal static void RegisterPropertyChangedHandler(PropertyChangedHandler pch, IPropertyHandler newObj)
		{
			// A null object is skipped, so no handler is attached.
			if (newObj != null)
			{
				newObj.PropertyChangedEvent += pch;
			}
		}

		private void ObjectChangedHandler(IPropertySetInternal propertySet, string key, object oldVal)
		{	// some sub attr has been changed
		}

		/// <summary>
		/// </summary>
		/// <param name="objectType"></param>
		/// <param name="baseProjectObject"></param>
		/// <param name="propertySet"></param>
		/// <returns></returns>
		private IProjectPart InitProjectObjectImpl(string objectType, IBaseProjectObject baseProjectObject,
		                                           IPropertySetInternal propertySet)
		{
			// Builds a part from parsed data with the ParseConstructor of the type's info, passing
			// (this serializer, info, base object, property set). The type's map must already
			// exist; InitProjectObjectImpls creates it first.
			IDictionary<String, IProjectPart> objectsMap = projectObjectMaps[objectType];
			ProjectObjectInfo poin = (ProjectObjectInfo) projectObjectConfig[objectType];
			ConstructorInfo parseConstructor = poin.ParseConstructor;
			IProjectPart newObj = (IProjectPart) parseConstructor.Invoke(new Object[] {this, poin, baseProjectObject, propertySet});
			if (this != baseProjectObject) // avoid cyclic sign up
			{
				RegisterPropertyChangedHandler(ObjectChangedHandler, newObj);
			}
			// The part needs at least one id value: IdString gives null for none, and null cannot
			// be a Dictionary key.
			string idString = IdString(newObj.IdValues);
			if (objectsMap.ContainsKey(idString))
			{ // can happen if project file is XSLT's since the enity is read implicitely when project part is inspected
				try
				{
					ProjectModelInternal rootPart = (ProjectModelInternal) GetProjectObjectImpl(ImplConstants.DmsEtProject, null);
					if (rootPart != null)
					{
						String pname = rootPart.ProjectName;
					}
				}
				catch (Exception)
				{
				}
			}
			// A part with an id string already in the map replaces the earlier one.
			objectsMap[idString] = newObj;
			return newObj;
		}

		private void CacheProjectRecords (bool getProjectParts)
		{
		}

		/// <summary>
		/// Returns the records held for the entity type, or null when entitiesMap has no entry for
		/// it, because TryGetValue leaves entities null.
		/// </summary>
		private ICollection<IEntity> GetProjectRecords (string entityTypeIdentifier)
		{
			ICollection<IEntity> entities = null;
			if (entitiesMap == null)
			{
				CacheProjectRecords (true);
			}
			entitiesMap.TryGetValue (entityTypeIdentifier, out entities);
			return entities;
		}

		/// <summary>
		/// Resets the type's map and fills it in one of three ways. A type without a
		/// ParseConstructor stays empty. A type with a base type gets one part for each source
		/// property set that each base object gives for this info. Otherwise it gets one part for
		/// each record of its entity type. The result is a copy of the map's values.
		/// </summary>
		private ICollection InitProjectObjectImpls (String objectType)
		{
			ProjectObjectInfo poin = (ProjectObjectInfo) projectObjectConfig[objectType];
			SetProjectObjectMap (objectType, new Dictionary<string, IProjectPart> ());
			if (poin.ParseConstructor == null)
			{
				return new List<IProjectPart> (projectObjectMaps[objectType].Values);
			}
			if (poin.BaseObjectTypeName != null)
			{
				// The base type is loaded first so its objects exist. Because this type's map is
				// already set, a chain of base types that leads back here stops in
				// LoadProjectObjectImpls instead of recursing forever.
				LoadProjectObjectImpls (poin.BaseObjectTypeName);
				ICollection<IProjectPart> baseProjectObjects = GetProjectObjectImpls (poin.BaseObjectTypeName, null);
				foreach (IProjectPart baseProjectObject in baseProjectObjects)
				{
					IBaseProjectObject baseParent = (IBaseProjectObject) baseProjectObject;
					ICollection propertySets = baseParent.GetSourcePropertySets (poin);
					foreach (IPropertySetInternal propSetraw in propertySets)
					{
						InitProjectObjectImpl (objectType, baseParent, propSetraw);
					}
				}
			}
			else if (poin.EntityTypeName != null)
			{
				// GetProjectRecords can return null when the entity type has no records. The map
				// then stays empty.
				ICollection<IEntity> logicalObjects = GetProjectRecords (poin.EntityTypeName);
				if (logicalObjects != null)
				{
					foreach (IEntity logicalObject in logicalObjects)
					{
						InitProjectObjectImpl (objectType, null, logicalObject);
					}
				}
			}
			return new List<IProjectPart> (projectObjectMaps[objectType].Values);
		}

		/// <summary>
		/// An existing map key means the type is loaded. If InitProjectObjectImpls throws, the
		/// finally block removes the partly filled map so that a later call tries again instead of
		/// seeing it as loaded.
		/// </summary>
		private void LoadProjectObjectImpls (String objectType)
		{
			if (projectObjectMaps.ContainsKey (objectType))
			{
				return;
			}
			bool commitLoad = false;
			try
			{
				InitProjectObjectImpls (objectType);
				commitLoad = true;
			}
			finally
			{
				if (!commitLoad)
				{
					projectObjectMaps.Remove (objectType);
				}
			}
		}

		public static String IdString (object[] idValues)
		{
			// Null or empty input gives null, which callers treat as "no id". Otherwise the values
			// are joined by XmlUtil.MakePath with "|" as separator and the quote character as the
			// other two arguments.
			return (idValues == null || idValues.Length < 1) ? null : XmlUtil.MakePath (idValues, "|", "\"", "\"");
		}

		/// <summary>
		/// Returns null for an empty map. A null id string takes the first entry the enumerator
		/// yields, which for the root type's single entry is the project itself; otherwise it looks
		/// up the exact id string.
		/// </summary>
		private IProjectPart GetProjectObjectImpl (string objectType, object[] idValues)
		{
			IDictionary<String, IProjectPart> objectsMap = projectObjectMaps[objectType];
			IProjectPart poi = null;
			if (objectsMap.Count >= 1)
			{
				String idString = IdString (idValues);
				if (idString == null)
				{
					IEnumerator<KeyValuePair<string, IProjectPart>> dator = (objectsMap).GetEnumerator();
					dator.MoveNext();
					poi = dator.Current.Value;
				}
				else
				{
					objectsMap.TryGetValue(idString, out poi);
				}
			}
			return poi;
		}

		/// <summary>
		/// Called to create a new project object
		/// </summary>
		/// <param name="objectType">The object unique name</param>
		/// <param name="idValues">Id values</param>
		/// <returns>New project object</returns>
		private IProjectPart CreateProjectObjectImpl (string objectType, object[] idValues)
		{
			// A known id is rejected before anything is constructed. A type with a base type first
			// finds or creates its base object through MakeProjectObjectImpl, which can recurse up
			// the chain of base types.
			IDictionary<String, IProjectPart> objectsMap = projectObjectMaps [objectType];
			String idString = IdString (idValues);
			if (idString != null && objectsMap.ContainsKey(idString))
			{
				throw new System.NotSupportedException("tried to add already existing " + objectType + " " + idString + "!");
			}
			ProjectObjectInfo poin = (ProjectObjectInfo)projectObjectConfig[objectType];
			IBaseProjectObject baseParent = null;
			if (poin.BaseObjectTypeName != null)
			{
				baseParent = (IBaseProjectObject)MakeProjectObjectImpl (poin.BaseObjectTypeName, null);
				if (baseParent == null)
				{
					String msg = String.Format ("could not make base project object {0} for project object {1} {2}!", poin.BaseObjectTypeName, objectType, idString);
					throw new ConfigurationErrorsException (msg);
				}
			}
			ConstructorInfo cr = poin.CreateConstructor;
			Object newObj = cr.Invoke (new Object[] {this, poin, baseParent, idValues});
			IProjectPart newModelObject = (IProjectPart)newObj;
			// When no id values were given, the key comes from the new object's own IdValues. A
			// clash disposes the object before throwing, so it is never stored.
			if (idString == null)
			{	// assure unique key
				idString = IdString (newModelObject.IdValues);
				if (objectsMap.ContainsKey(idString))
				{
					newModelObject.dispose();
					throw new System.NotSupportedException("tried to add already existing " + objectType + " " + idString + "!");
				}
			}
			// Error items are stored without being added to a base parent and without a handler,
			// so they are kept out of the parent structure.
			if (newModelObject is IErrorItem)
			{	// avoid cyclic parents - et were first element
				objectsMap[idString] = newModelObject;
				return newModelObject;
			}
			if (baseParent != null)
			{
				baseParent.AddObject (newModelObject);
			}
			// Registration is skipped when the base parent is this serializer itself.
			if (this != baseParent)
			{
				RegisterPropertyChangedHandler (ObjectChangedHandler, newModelObject);
				ObjectChangedHandler (newModelObject, ImplConstants.PrjPtCreated, false);
			}
			objectsMap[idString] = newModelObject;
			return newModelObject;
		}

		/// <summary>
		/// </summary>
		/// <param name="objectType"></param>
		/// <param name="idValues"></param>
		/// <returns></returns>
		private IProjectPart MakeProjectObjectImpl(String objectType, object[] idValues)
		{
			// Load, then look up, then create: for the root type the first call finds the seeded
			// empty map, gets null and creates the project, and later calls return that first
			// entry.
			LoadProjectObjectImpls(objectType);
			object iProjectPart = GetProjectObjectImpl(objectType, idValues);
			if (iProjectPart == null)
			{
				iProjectPart = CreateProjectObjectImpl(objectType, idValues);
			}
			return (IProjectPart)iProjectPart;
		}

		/// <summary>
		/// Registers a ProjectEntityInternal info for the entity type on first use, with the object
		/// type equal to the entity type name. The Hashtable indexer gives null for a missing key,
		/// which is what triggers creation.
		/// </summary>
		private ProjectObjectInfo MakeEntityProjectObjectInfo (string EntityTypeName)
		{
			string objectType = EntityTypeName;
			ProjectObjectInfo poi = (ProjectObjectInfo)projectObjectConfig[objectType];
			if (poi == null)
			{
				poi = ProjectObjectInfo.NewEntityProjectObjectInfo(objectType, typeof(ProjectEntityInternal),	null, EntityTypeName, this.customizationModel, ProjectObjectInfo.CreateTypes, ProjectObjectInfo.ParseTypes);
				projectObjectConfig[objectType] = poi;
			}
			return poi;
		}

		/// <summary>
		/// Get-or-add for the per-type load state, the same way infos are handled in
		/// MakeEntityProjectObjectInfo.
		/// </summary>
		private ProjectLoadInfo MakeProjectLoadInfo (string objectType)
		{
			ProjectLoadInfo pli = (ProjectLoadInfo)projectLoadInfo[objectType];
			if (pli == null)
			{
				pli = new ProjectLoadInfo (objectType);
				projectLoadInfo[objectType] = pli;
			}
			return pli;
		}

		private ICollection<IProjectPart> GetProjectObjectImpls (String objectType)
		{
			// A copy of all parts held for the type, in the same way as the other overload called
			// with no id values.
			IDictionary<String, IProjectPart> objectsMap = projectObjectMaps[objectType];
			if (objectsMap != null)
			{
				return new List<IProjectPart> (objectsMap.Values);
			}
			return new List<IProjectPart> ();
		}

		/// <summary>
		/// Returns when the type is already loaded, or being loaded, at the requested level or
		/// above, which stops re-entrant calls. The root project must exist first. Loadable
		/// implementation types have each part load itself at the level; other types only get their
		/// map built, and only at LoadEntities or above.
		/// </summary>
		private void LoadProjectObjectImpls (String objectType, LoadLevel loadLevel)
		{
			ProjectLoadInfo pli = MakeProjectLoadInfo (objectType);
			if (loadLevel <= pli.LoadedLevel)
			{
				return;
			}
			if (loadLevel <= pli.LoadingLevel)
			{
				return;
			}
			ProjectModelInternal rootPart = (ProjectModelInternal) GetProjectObjectImpl(ImplConstants.DmsEtProject, null);
			if (rootPart == null)
			{
				String msg = String.Format ("Loading of project triggered before completely initialized. Probably tried to access project properties during construction.");
				throw new ApplicationException (msg);
			}
			// For entity types this info is present only when MakeEntityProjectObjectInfo
			// registered it first, which LoadProjectEntities takes care of.
			ProjectObjectInfo poi = (ProjectObjectInfo) projectObjectConfig[objectType];
			pli.LoadingLevel = loadLevel;
			try
			{
				if (typeof (ILoadableProjectObject).IsAssignableFrom (poi.ImplementationType))
				{
					LoadProjectObjectImpls (poi.ObjectType);
					ICollection<IProjectPart> parts = GetProjectObjectImpls (poi.ObjectType);
					foreach (IProjectPart part in parts)
					{
						ILoadableProjectObject loadablePart = (ILoadableProjectObject) part;
						loadablePart.Load (pli.LoadingLevel);
					}
				}
				else if (pli.LoadingLevel >= LoadLevel.LoadEntities)
				{
					LoadProjectObjectImpls (poi.ObjectType);
				}
				// LoadedLevel is only ever raised, and only after the loading steps have finished
				// without an exception.
				if (pli.LoadingLevel > pli.LoadedLevel)
				{
					pli.LoadedLevel = pli.LoadingLevel;
				}
			}
			finally
			{
				// Cleared even on failure, so a failed load does not block later attempts.
				pli.LoadingLevel = LoadLevel.LoadInitial;
			}
		}

		public void LoadProjectEntities(String EntityTypeName, LoadLevel loadLevel)
		{
			// The info must be registered before LoadProjectObjectImpls reads projectObjectConfig
			// for this type.
			ProjectObjectInfo poi = MakeEntityProjectObjectInfo(EntityTypeName);
			LoadProjectObjectImpls(EntityTypeName, loadLevel);
		}

		/// <summary>
		/// The same level guard applies at project level: every configured type is loaded at the
		/// level, then six entity types in a fixed order. projectLoadedLevel is raised only when
		/// all of them succeed, so a call that fails will be tried again.
		/// </summary>
		private void Load (LoadLevel loadLevel)
		{
			if (loadLevel <= projectLoadedLevel)
			{
				return;
			}
			if (loadLevel <= projectLoadingLevel)
			{
				return;
			}
			projectLoadingLevel = loadLevel;
			try
			{
				foreach (ProjectObjectInfo poin in projectObjectInfo)
				{
					LoadProjectObjectImpls (poin.ObjectType, projectLoadingLevel);
				}
				LoadProjectEntities (ImplConstants.DmsEtDocuLinkView, projectLoadingLevel);
                LoadProjectEntities(ImplConstants.DmsEtADCProperties, projectLoadingLevel);
                LoadProjectEntities(ImplConstants.DmsEtDocRouting, projectLoadingLevel);
                LoadProjectEntities(ImplConstants.DmsEtGUIConfig, projectLoadingLevel);
                LoadProjectEntities(ImplConstants.DmsEtLocalizationInfo, projectLoadingLevel);
                LoadProjectEntities(ImplConstants.DmsEtForm, projectLoadingLevel);
				if (projectLoadingLevel > projectLoadedLevel)
				{
					projectLoadedLevel = projectLoadingLevel;
				}
			}
			finally
			{
				projectLoadingLevel = LoadLevel.LoadInitial;
			}
		}

		/// <summary>
		/// Highest level the whole project has reached; projectLoadingLevel holds the level while
		/// Load(LoadLevel) runs.
		/// </summary>
		private LoadLevel projectLoadedLevel = LoadLevel.LoadInitial;
		private LoadLevel projectLoadingLevel = LoadLevel.LoadInitial;
		/// <summary>
		/// Maps each object type to its ProjectLoadInfo.
		/// </summary>
		private Hashtable projectLoadInfo = new Hashtable ();
		/// <summary>
		/// Maps each object type to its parts keyed by id string; having a key means the type's
		/// objects have been built.
		/// </summary>
		private IDictionary<String, IDictionary<String, IProjectPart>> projectObjectMaps = new Dictionary<String, IDictionary<String, IProjectPart>> ();
		/// <summary>
		/// Maps each object type to its ProjectObjectInfo, holding both the static entries and
		/// entity types added at run time.
		/// </summary>
		private Hashtable projectObjectConfig = new Hashtable ();

		/// <summary>
		/// This function is used by IDO to query a property value. The value is retrieved either in memory or retrieved from the databse
		/// </summary>
		/// <returns>the value of the property</returns>
		public object getProperty(string name)
		{
			// Description and LongDisplayName make the root object, then load all entities.
			// ShortDisplayName reads only the root object, so asking for it stays cheap.
			if (name.Equals("Description"))
			{
				// The root object has to exist before Load(LoadLevel) runs, because
				// LoadProjectObjectImpls throws when it finds no root project.
				ProjectModelInternal prj = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
				Load(LoadLevel.LoadEntities);
				return prj.getDescription();
			}
			if (name.Equals("ShortDisplayName"))
			{   // this one shouldn't trigger loading all of the project
				ProjectModelInternal prj = (ProjectModelInternal)MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
				return prj.getShortDisplayName();
			}
			if (name.Equals("LongDisplayName"))
			{
				ProjectModelInternal prj = (ProjectModelInternal) MakeProjectObjectImpl(ImplConstants.DmsEtProject, null);
				Load(LoadLevel.LoadEntities);
				return prj.getLongDisplayName();
			}
			// Any other property name gives null.
			return null;
		}
		
	}
}

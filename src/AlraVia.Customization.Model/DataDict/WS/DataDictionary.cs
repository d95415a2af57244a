/*
 * Builds and serves the client-side model of a server type system. Init logs on through the web
 * service client, fills the edit context's type cache, and wraps each cached entry as an entity,
 * primitive or relation type in three keyed collections. Almost every lookup and visibility check
 * then delegates to that edit context, so Init must run before them. Saving walks primitive types,
 * relation types, entity types and the root folder in that order before the save, and the
 * sub-items afterwards. Virtual pseudo types and core primitive descriptors are created on first
 * request and kept for reuse.
 */
using AlraVia.Cafe.Model;
using System.Collections.Generic;
using System.Collections;
using System;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.DataDict.WS
{
	/// <summary>
	///     DataDictionary encapsulates the access to an Content Server data dictionary
	/// </summary>
	public class DataDictionary : WSAbstractModelItem, IDataDictionary
	{
		/// <summary>
		/// Web service client set in Init and exposed through DmsService; it is also stored as
		/// SourceObject, which OnProcessBeforeSave returns.
		/// </summary>
		private WSDmsClient dmsService;
		/// <summary>
		/// Becomes true only after Init finishes the whole load; any exception during Init leaves
		/// it false.
		/// </summary>
		private bool initialized;
		private Hashtable cachedFolders = new Hashtable();
		/// <summary>
		/// Taken from the model in Init; until then IsHiddenSystemType, the lookups and the cache
		/// methods all dereference null.
		/// </summary>
		private EditContext editContext;
		/// <summary>
		/// Memo for GetVirtualEntityType, so each virtual identifier maps to a single pseudo type
		/// per dictionary.
		/// </summary>
		IDictionary<string, IEntityType> virtualEntityTypeMap = new Dictionary<string, IEntityType>();

		#region Constructors
		/// <summary>
		/// Registers no attributes; only the field initializers run, so the collection and
		/// RootFolder properties depend on the other constructor.
		/// </summary>
		public DataDictionary()
		{
		}

		public DataDictionary(CustomizationModel model)
		{
			cachedFolders = new Hashtable();
			virtualEntityTypeMap = new Dictionary<string, IEntityType>();

			ParentItem = model;
			// Fixes the identifier to "DataDictionary", read-only and not persisted.
			AddAttribute(attributes, "Identifier").InitialValue = "DataDictionary";
			attributes["Identifier"].IsPersistent = false;
			attributes["Identifier"].Accessibility = Accessibility.ReadOnlyFinalItem;
			AddGenericModelItemCollectionAttribute(attributes, "EntityTypes", typeof (IEntityType), PersistenceMode.Persistent,
			                                       ModelItemCollectionKeyMode.Identifier, false, false, false, false,
			                                       Accessibility.None, true, true, true);
			AddGenericModelItemCollectionAttribute(attributes, "PrimitiveTypes", typeof (IPrimitiveType),
			                                       PersistenceMode.Persistent,
			                                       ModelItemCollectionKeyMode.Identifier, false, false, false, false,
			                                       Accessibility.None, true, true, true);
			AddGenericModelItemCollectionAttribute(attributes, "RelationTypes", typeof (IRelationType),
			                                       PersistenceMode.Persistent,
			                                       ModelItemCollectionKeyMode.Identifier, false, false, false, false,
			                                       Accessibility.None, true, true, true);
			// RootFolder starts null and is filled on demand by OnReadAttributeValueFromSource
			// from the server.
			AddModelItemAttribute(attributes, "RootFolder", typeof (IFolder), false).InitialValue = null;
			attributes["RootFolder"].IsPersistent = true;
			attributes["RootFolder"].Accessibility = Accessibility.ReadOnlyFinalItem;

			State = ModelItemState.None;
		}
		#endregion

		#region Methods, overridables

		public void Init(WSDmsClient wsService, string password)
		{
			var model = Model;

			dmsService = wsService;
			SourceObject = dmsService;
			Connected = true;

			// Login from service
			model.OnProgressFeedback(this, "Connecting to Web Service", 0);
			// create the authentication structure - uee explicit identification
			var authentication = dmsService.CreateOTAuthentication();
			// The access token is stored on the client before GetServerInfo, so the later calls
			// run under this logon.
			var accessToken = dmsService.Logon(ref authentication, 
				model.DomainName, model.UserName, password);
			dmsService.AccessToken = accessToken;

			// Retrieve server info
			model.OnProgressFeedback(this, "Retrieving server info", 0);
			var serverInfo = dmsService.GetServerInfo(ref authentication);
			var serverVersion = serverInfo.wsProperties;

			model.OnProgressFeedback(this, "Retrieving type system", 0);
			editContext = Model.EditContext as EditContext;
			// retrieve the whole type system from the server
			var types = editContext.FillWSTypesCache();

			model.OnProgressFeedback(this, "Processing type system", 0);

			// create entity object graph
			model.OnProgressFeedback(this, "Building type system model", 0);
			// Entries that are none of the three WS type kinds are skipped silently. Visibility
			// follows IsHiddenSystemType, which needs editContext, assigned just above.
			foreach (var wsEntity in types)
				try
				{
					var isHiddenType = IsHiddenSystemType(wsEntity.identifier);
					if (wsEntity is WSEntityType)
					{
						var type = new EntityType(wsEntity as WSEntityType);
						type.ModelItemVisibility = isHiddenType ? ModelItemVisibility.ReadOnlyAccess : ModelItemVisibility.FullAccess;
						EntityTypes.Add(type);
					}
					else if (wsEntity is WSPrimitiveType)
					{
						var type = new PrimitiveType(wsEntity as WSPrimitiveType);
						type.ModelItemVisibility = isHiddenType ? ModelItemVisibility.ReadOnlyAccess : ModelItemVisibility.FullAccess;
						PrimitiveTypes.Add((type));
					}
					else if (wsEntity is WSRelationType)
					{
						var type = new RelationType(wsEntity as WSRelationType);
						type.ModelItemVisibility = isHiddenType ? ModelItemVisibility.ReadOnlyAccess : ModelItemVisibility.FullAccess;
						RelationTypes.Add(type);
					}
				}
				catch (ModelException e)
				{
					// Only ModelException is wrapped, adding the total type count and the failing
					// identifier; other exceptions propagate unchanged. Types added before the
					// failure stay in the collections.
					string msg = "Failed to construct data dictionary based on server data. Got " + types.Length + " types (record types, property types and relationships)"
						+ " from server and an error occurred when constructing type '" + wsEntity.identifier + "'.";
					ModelException mex = new ModelException(msg, e, CafeExceptionOptions.LogAndAlertUser);
					throw mex;
				}

			// reset the model state
			(EntityTypes as IModelItem).ResetState(false);
			(PrimitiveTypes as IModelItem).ResetState(false);
			(RelationTypes as IModelItem).ResetState(false);

			initialized = true;
		}

		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute,
		                                                         IModelItemCollection modelItemCollection,
		                                                         ReadAttributeValueMode readAttributeValueMode)
		{
			object returnValue = null;

			switch (modelItemAttribute.SourceName)
			{
				case "RootFolder":
				{
					// Looks up the root folder entity by folder type and root id. A missing root
					// is logged as a warning and yields a null RootFolder instead of throwing.
					var rootWsEntity = editContext.GetWSEntity("nordaza.dms:Folder", "nordaza.dms:Root", true, true);
					if (rootWsEntity != null)
					{
						returnValue = new Folder(rootWsEntity, this);
					}
					else
					{
						CafeLog.WriteMessage(LogType.Warning, "Root folder could not be loaded.");
					}
					break;
				}
				default:
					returnValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}
			return returnValue;
		}

		
		/// <summary>
		/// Copies the id and version-related properties into a fixed array of four in the record's
		/// own order; slots for absent properties stay null.
		/// </summary>
		public WSIdentifier CreateIdentifier(WSRecord wsRecord)
		{
			var wsIdentifier = new WSIdentifier();
			wsIdentifier.wsProperties = new WSProperty[4];

			var i = 0;
			foreach (var wsProperty in wsRecord.wsProperties)
				if (wsProperty.id == "nordaza.dms:Id")
					wsIdentifier.wsProperties[i++] = wsProperty;
				else if (wsProperty.id == "nordaza.dms:VersNo")
					wsIdentifier.wsProperties[i++] = wsProperty;
				else if (wsProperty.id == "nordaza.dms:ChangeNo")
					wsIdentifier.wsProperties[i++] = wsProperty;
				else if (wsProperty.id == "nordaza.dms:VersChangeNo")
					wsIdentifier.wsProperties[i++] = wsProperty;

			return wsIdentifier;
		}

		/// <summary>
		/// Same as the record overload, but it also accepts ChangeCounter, so the array has five
		/// slots.
		/// </summary>
		public WSIdentifier CreateIdentifier(WSEntity wsEntity)
		{
			var wsIdentifier = new WSIdentifier();
			wsIdentifier.wsProperties = new WSProperty[5];

			var i = 0;
			foreach (var wsProperty in wsEntity.wsProperties)
				if (wsProperty.id == "nordaza.dms:Id")
					wsIdentifier.wsProperties[i++] = wsProperty;
				else if (wsProperty.id == "nordaza.dms:VersNo")
					wsIdentifier.wsProperties[i++] = wsProperty;
				else if (wsProperty.id == "nordaza.dms:ChangeCounter")
					wsIdentifier.wsProperties[i++] = wsProperty;
				else if (wsProperty.id == "nordaza.dms:ChangeNo")
					wsIdentifier.wsProperties[i++] = wsProperty;
				else if (wsProperty.id == "nordaza.dms:VersChangeNo")
					wsIdentifier.wsProperties[i++] = wsProperty;

			return wsIdentifier;
		}
		#endregion

		#region IDataDictionary members
		/// <summary>
		///     Gets the web service dynamic model data implementation
		/// </summary>
		public WSDmsClient DmsService
		{
			get { return dmsService; }
		}

		/// <summary>
		/// The three type checks are independent, and items of any other type are ignored. If
		/// Connect throws, the item is disconnected again and the original exception is rethrown
		/// with its stack intact.
		/// </summary>
		public override void ConnectDmsSubItem(IModelItem item)
		{
			try
			{
				if (item is EntityType)
				{
					var type = item as EntityType;
					type.Connect(this);
				}

				if (item is PrimitiveType)
				{
					var type = item as PrimitiveType;
					type.Connect(this);
				}

				if (item is RelationType)
				{
					var type = item as RelationType;
					type.Connect(this);
				}
			}
			catch (Exception)
			{
				if (item is EntityType)
				{
					var type = item as EntityType;
					type.Disconnect(this);
				}

				if (item is PrimitiveType)
				{
					var type = item as PrimitiveType;
					type.Disconnect(this);
				}

				if (item is RelationType)
				{
					var type = item as RelationType;
					type.Disconnect(this);
				}
				throw;
			}
		}

		/// <summary>
		/// Mirror of ConnectDmsSubItem: a failed Disconnect is undone by reconnecting, and the
		/// original exception is rethrown.
		/// </summary>
		public override void DisconnectDmsSubItem(IModelItem item)
		{
			try
			{
				if (item is EntityType)
				{
					var type = item as EntityType;
					type.Disconnect(this);
				}

				if (item is PrimitiveType)
				{
					var type = item as PrimitiveType;
					type.Disconnect(this);
				}

				if (item is RelationType)
				{
					var type = item as RelationType;
					type.Disconnect(this);
				}
			}
			catch (Exception)
			{
				if (item is EntityType)
				{
					var type = item as EntityType;
					type.Connect(this);
				}

				if (item is PrimitiveType)
				{
					var type = item as PrimitiveType;
					type.Connect(this);
				}

				if (item is RelationType)
				{
					var type = item as RelationType;
					type.Connect(this);
				}
				throw;
			}
		}

		protected override object OnProcessBeforeSave(bool isControllerModified)
		{
			// The foreach casts every element to the concrete class, so an element of another
			// IPrimitiveType class would throw InvalidCastException. The same holds for the two
			// loops below.
			foreach (PrimitiveType iprimType in PrimitiveTypes)
				if (iprimType.State == ModelItemState.CheckedOut || iprimType.State == ModelItemState.New)
					iprimType.ProcessBeforeSave(isControllerModified);

			foreach (RelationType irelType in RelationTypes)
				if (irelType.State == ModelItemState.CheckedOut || irelType.State == ModelItemState.New)
					irelType.ProcessBeforeSave(isControllerModified);

			// Entity types use GetStateRecursive, so a checked-out child also triggers processing;
			// for the other kinds only the item's own state counts.
			foreach (EntityType ientType in EntityTypes)
				if (ientType.GetStateRecursive() == ModelItemState.CheckedOut || ientType.State == ModelItemState.New)
					ientType.ProcessBeforeSave(isControllerModified);

			if (RootFolder is Folder)  {
				var folderDD = RootFolder as Folder;
				folderDD.ProcessBeforeSave(false);
			}

			// Returns the web service client that Init stored as SourceObject.
			return SourceObject;
		}

		protected override void OnProcessAfterSave(bool saveSucceeded)
		{
			base.OnProcessAfterSave(saveSucceeded);
			// Primitive and relation types are processed here first, which is why the sub-item
			// walk below skips them.
			foreach (PrimitiveType iprimType in DataDict.PrimitiveTypes)
				iprimType.ProcessAfterSave(saveSucceeded);

			foreach (RelationType irelType in DataDict.RelationTypes)
				irelType.ProcessAfterSave(saveSucceeded);

			// Checked-out collections only refresh their state, while every other model item gets
			// its own after-save processing.
			foreach (IModelItem subItem in GetSubItems(EnumerationMode.ExpandCollections | EnumerationMode.StepIntoRelations))
				if (subItem is IModelItemCollection)
				{
					var itemCollection = subItem as IModelItemCollection;
					if (itemCollection.State == ModelItemState.CheckedOut)
						itemCollection.RefreshState();
				}
				else
				{
					var itemCollection = subItem as AbstractModelItem;
					if (itemCollection != null && !(subItem is IPrimitiveType) && !(subItem is IRelationType))
						itemCollection.ProcessAfterSave(saveSucceeded);
				}

			// The dictionary is marked CheckedIn whether or not the save succeeded.
			state = ModelItemState.CheckedIn;
		}

		#endregion

		#region EntityType
		public IModelItemCollection<IEntityType> EntityTypes
		{
			get { return GetAttributeValue("EntityTypes") as IModelItemCollection<IEntityType>; }
		}

		/// <summary>
		///     Creates a entity type object and assigns the current DataDictionary
		/// </summary>
		/// <param name="identifier"></param>
		/// <returns></returns>
		public IEntityType CreateEntityType(string identifier)
		{
			// Builds a detached type: nothing is added to EntityTypes, so callers must add it
			// themselves. The same holds for the other Create methods.
			IEntityType entType = new EntityType(identifier);
			var isSystemType = IsHiddenSystemType(identifier);
			entType.ModelItemVisibility = isSystemType ? ModelItemVisibility.ReadOnlyAccess : ModelItemVisibility.FullAccess;
			return entType;
		}

		/// <summary>
		/// Returns a cached pseudo type for the six known names and null for any other name.
		/// RelationType is based on PropertyType, and DynamicEntityContainerType on
		/// EntityContainerType. The first request for RelationType therefore also creates and
		/// caches PropertyType, through the recursive call.
		/// </summary>
		public IEntityType GetVirtualEntityType(string identifier)
		{
			IEntityType baseType = null;

			switch (identifier)
			{
				case "ProjectType":
				case "PropertyType":
				case "QualifierType":
				case "EntityContainerType":
					if (! virtualEntityTypeMap.TryGetValue(identifier, out baseType))
					{
						baseType = new PseudoEntityType(identifier, null);
						virtualEntityTypeMap[identifier] = baseType;
					}
					break;
				case "RelationType":
					if (! virtualEntityTypeMap.TryGetValue(identifier, out baseType))
					{
						baseType = new PseudoEntityType(identifier, GetVirtualEntityType("PropertyType"));
						virtualEntityTypeMap[identifier] = baseType;
					}
					break;
				case "DynamicEntityContainerType":
					if (! virtualEntityTypeMap.TryGetValue(identifier, out baseType))
					{
						baseType = new PseudoEntityType(identifier, GetVirtualEntityType("EntityContainerType"));
						virtualEntityTypeMap[identifier] = baseType;
					}
					break;
			}

			return baseType;
		}
		#endregion

		#region PrimitiveType
		public IModelItemCollection<IPrimitiveType> PrimitiveTypes
		{
			get { return GetAttributeValue("PrimitiveTypes") as IModelItemCollection<IPrimitiveType>; }
		}

		/// <summary>
		///     Creates a primitive type object and assigns the current DataDictionary
		/// </summary>
		/// <param name="identifier"></param>
		/// <returns></returns>
		public IPrimitiveType CreatePrimitiveType(string identifier)
		{
			IPrimitiveType primitiveType = new PrimitiveType(identifier);
			var isSystemType = IsHiddenSystemType(identifier);
			primitiveType.ModelItemVisibility = isSystemType ? ModelItemVisibility.ReadOnlyAccess : ModelItemVisibility.FullAccess;
			return primitiveType;
		}
		#endregion

		#region RelationType
		public IModelItemCollection<IRelationType> RelationTypes
		{
			get { return GetAttributeValue("RelationTypes") as IModelItemCollection<IRelationType>; }
		}

		/// <summary>
		///     Creates a relation type object and assigns the current DataDictionary
		/// </summary>
		/// <param name="identifier"></param>
		/// <returns></returns>
		public IRelationType CreateRelationType(string identifier)
		{
			var relationType = new RelationType(identifier);
			var isSystemType = IsHiddenSystemType(identifier);
			relationType.ModelItemVisibility = isSystemType ? ModelItemVisibility.ReadOnlyAccess : ModelItemVisibility.FullAccess;
			return relationType;
		}
		#endregion

		#region RootFolder
		/// <summary>
		///     Retrieves the root folder
		/// </summary>
		public IFolder RootFolder
		{
			get { return GetAttributeValue("RootFolder") as IFolder; }
		}

		/// <summary>
		///     Creates a new folder object and assigns the current DataDictionary
		/// </summary>
		/// <param name="displayName">The display name of the new folder</param>
		/// <param name="parentFolder">The parent folder where the folder is created. If set to NULL the root folder is used.</param>
		/// <returns></returns>
		public IFolder CreateFolder(string displayName, IFolder parentFolder)
		{
			// Parent folder is required - default to root folder
			if (parentFolder == null)
				parentFolder = RootFolder;

			// A null or empty name gets a unique generated name with the resource prefix, checked
			// against the parent's existing subfolders.
			if (string.IsNullOrEmpty(displayName))
			{
				// Create new display name for the new folder
				string basePrefix = DorraTecWS.GetString("Folder.NewIdentifierPrefix");
				displayName = Entity.EntityDisplayNameValidator.CreateUniqueDisplayName(basePrefix, true, parentFolder.Folders);
			}

			// The folder gets a fresh GUID identifier and a copy of the parent's ACL, but is not
			// attached to the parent here. With no parent and no root folder, the ACL access
			// throws.
			Folder folder = new Folder();
			folder.Identifier = Guid.NewGuid().ToString();
			folder.DisplayName = displayName;
			folder.ACL = parentFolder.ACL.Copy() as IACL;

			return folder;
		}

		public IType GetTypeByIdentifier(string identifier)
		{
			return this.editContext.GetTypeByIdentifier(identifier);
		}

		/// <summary>
		/// Resolution order: the edit context cache, then the negative cache, then the server. A
		/// server miss is recorded in MissingTypesSet, so later calls for the same identifier
		/// return null without contacting the server. A found type is linked back to its WS object
		/// and cached, but it is not added to PrimitiveTypes.
		/// </summary>
		public IPrimitiveType GetPrimitiveTypeByIdentifier(string identifier)
		{
			// retrieve from cache
			IPrimitiveType primType = GetTypeByIdentifier(identifier) as IPrimitiveType;

			if (primType == null)
			{
				if (!editContext.MissingTypesSet.ContainsKey(identifier))
				{
					// load from server
					WSPrimitiveType wsPrimitive = this.editContext.GetWSEntity(identifier) as WSPrimitiveType;
					if (wsPrimitive != null)
					{
						primType = new PrimitiveType(wsPrimitive);
						wsPrimitive.modelItem = primType;

						// replace the WS object in the cache with the new type
						this.editContext.WSTypesCache[identifier] = wsPrimitive;
					}
					else
					{
						// The stored value is null; only the presence of the key matters to the
						// ContainsKey check above.
						this.editContext.MissingTypesSet[identifier] = null;
					}
				}
			}

			return primType;
		}

		/// <summary>
		/// Same resolution as GetPrimitiveTypeByIdentifier, applied to relation types.
		/// </summary>
		public IRelationType GetRelationTypeByIdentifier(string identifier)
		{
			// retrieve from cache
			IRelationType relType = GetTypeByIdentifier(identifier) as IRelationType;

			if (relType == null)
			{
				if (!editContext.MissingTypesSet.ContainsKey(identifier))
				{
					// load from server
					WSRelationType wsRelation = this.editContext.GetWSEntity(identifier) as WSRelationType;
					if (wsRelation != null)
					{
						relType = new RelationType(wsRelation);
						wsRelation.modelItem = relType;

						// replace the WS object in the cache with the new type
						this.editContext.WSTypesCache[identifier] = wsRelation;
					}
					else
					{
						this.editContext.MissingTypesSet[identifier] = null;
					}
				}
			}
			return relType;
		}

		/// <summary>
		/// Hidden only when all three hold. For example, a system type that appears in
		/// VisibleSystemTypesSet stays fully accessible while hiding is on, and no type is hidden
		/// when HideSystemTypes is false.
		/// </summary>
		public bool IsHiddenSystemType(string identifier)
		{
			return editContext.HideSystemTypes
			       && editContext.IsSystemType(identifier)
			       && !editContext.VisibleSystemTypesSet.ContainsKey(identifier);
		}

		/// <summary>
		/// Static, so one collection is shared by every DataDictionary instance, and the first
		/// instance that fills it decides its contents.
		/// </summary>
		static IModelItemCollection<IPrimitiveType> corePrimitiveTypeDescriptors =
			new ModelItemCollection<IPrimitiveType>();

		public IModelItemCollection<IPrimitiveType> CorePrimitiveTypeDescriptors
		{
			get
			{
				// Filled only while empty. If the filter admits no descriptor, the collection
				// stays empty and is rebuilt on every access.
				if (corePrimitiveTypeDescriptors.Count == 0)
				{
					AddCorePrimitiveTypeDescriptor(new CorePrimitiveTypeAndDescriptor("ddo.property:ContentType",
					                                                                  DataType.String));
					AddCorePrimitiveTypeDescriptor(new CorePrimitiveTypeAndDescriptor("ddo.property:Creator",
					                                                                  DataType.String));
					AddCorePrimitiveTypeDescriptor(new CorePrimitiveTypeAndDescriptor("ddo.property:CreationTime",
					                                                                  DataType.DateTime));
					AddCorePrimitiveTypeDescriptor(new CorePrimitiveTypeAndDescriptor("ddo.property:DisplayName",
					                                                                  DataType.String));
					AddCorePrimitiveTypeDescriptor(new CorePrimitiveTypeAndDescriptor("ddo.property:Id",
					                                                                  DataType.String));
					AddCorePrimitiveTypeDescriptor(new CorePrimitiveTypeAndDescriptor("ddo.property:ItemType",
					                                                                  DataType.String));
					AddCorePrimitiveTypeDescriptor(new CorePrimitiveTypeAndDescriptor("ddo.property:ModificationTime",
					                                                                  DataType.DateTime));
					AddCorePrimitiveTypeDescriptor(new CorePrimitiveTypeAndDescriptor("ddo.property:Modifier",
					                                                                  DataType.String));
					AddCorePrimitiveTypeDescriptor(new CorePrimitiveTypeAndDescriptor("ddo.property:Owner",
					                                                                  DataType.String));
					AddCorePrimitiveTypeDescriptor(new CorePrimitiveTypeAndDescriptor("ddo.property:Repository",
					                                                                  DataType.String));
				}
				return corePrimitiveTypeDescriptors;
			}
		}

		private void AddCorePrimitiveTypeDescriptor(IPrimitiveDescriptor corePrimitiveTypeDescriptor)
		{
			// A core descriptor is kept when system types are not hidden or when it is listed as
			// visible. Kept descriptors are marked CheckedIn before they are added.
			if (!editContext.HideSystemTypes
			    || editContext.VisibleSystemTypesSet.ContainsKey(
					((IModelItem)corePrimitiveTypeDescriptor).Identifier))
			{
				((IModelItem)corePrimitiveTypeDescriptor).State = ModelItemState.CheckedIn;
				((IModelItemCollection)corePrimitiveTypeDescriptors).Add((IModelItem)corePrimitiveTypeDescriptor);
			}
		}

		/// <summary>
		/// Any type other than the four interfaces returns null. The errorType argument overrides
		/// the IllegalType passed to each constructor.
		/// </summary>
		public IErrorItem CreateErrorType(string identifier, System.Type type, ErrorItemErrorType errorType)
		{
			IErrorItem errorItem = null;

			if (type == typeof(IEntityType))
			{
				errorItem = new PseudoEntityType(identifier, ErrorItemErrorType.IllegalType);
				errorItem.ErrorType = errorType;
			}
			else if (type == typeof(IPropertyType))
			{
				errorItem = new PseudoPropertyType(identifier, ErrorItemErrorType.IllegalType);
				errorItem.ErrorType = errorType;
			}
			else if (type == typeof(IPrimitiveType))
			{
				errorItem = new PseudoPrimitiveType(identifier, ErrorItemErrorType.IllegalType);
				errorItem.ErrorType = errorType;
			}
			else if (type == typeof(IRelationType))
			{
				errorItem = new PseudoRelationType(identifier, ErrorItemErrorType.IllegalType);
				errorItem.ErrorType = errorType;
			}

			return errorItem;
		}

		public Folder GetFolderFromEntityId(string folderEntityId)
		{
			Folder folder = null;
			// Returns null when the server has no such folder. An existing model item on the WS
			// entity is reused, so repeated calls give the same Folder instance.
			var wsFolder = editContext.GetWSEntity("nordaza.dms:Folder", folderEntityId, true, true);
			if (wsFolder != null)
			{
				if (wsFolder.modelItem == null)
					folder = new Folder(wsFolder);
				else
					folder = wsFolder.modelItem as Folder;
			}
			return folder;
		}

		#endregion

		/// <summary>
		/// Pairs a property type id with a single value for sending to the web service.
		/// </summary>
		public static WSSimpleProperty CreateWSSimpleProperty(string propertyTypeId, string value)
		{
			var wsSingle = new WSSimpleProperty();
			wsSingle.id = propertyTypeId;
			wsSingle.value = value;
			return wsSingle;
		}

		/// <summary>
		/// The values array is assigned as the same reference, not a copy.
		/// </summary>
		public static WSListProperty CreateWSListProperty(string propertyTypeId, string[] values)
		{
			var wsMulti = new WSListProperty();
			wsMulti.id = propertyTypeId;
			wsMulti.values = values;
			return wsMulti;
		}

		#region IDictionary

		public bool Initialized
		{
			get { return initialized; }
		}

		public string DisplayName
		{
			// Always returns an empty name, and Imported below is fixed to false with its setter
			// ignored.
			get { return ""; }
		}

		public bool Imported
		{
			get { return false; }
			set { }
		}

		#endregion

		#region New cache methods
		
		/// <summary>
		/// These cache methods forward to the edit context and so need Init to have run first.
		/// </summary>
		public void AddTypeToCache(WSEntity wsEntity)
		{
			editContext.AddTypeToCache(wsEntity);
		}

		public WSEntity GetWSTypeFromCache(string identifier)
		{
			return editContext.GetWSTypeFromCache(identifier);
		}

		public void DeleteTypeFromCache(string identifier)
		{
			editContext.DeleteTypeFromCache(identifier);
		}
		#endregion
	}
}

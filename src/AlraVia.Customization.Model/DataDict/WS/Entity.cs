/*
 * Wraps a web-service entity record (WSEntity) as an editable model item whose values live in an
 * attribute table built by OnInitAttributes. Plain attributes are read through the base class. The
 * ACL and rendition collection are built from the WSEntity's access-control and rendition arrays
 * in OnReadAttributeValueFromSource. On write, primitive values become modified WS properties. ACL
 * changes are written by the ACL itself, and rendition changes are collected into a map of
 * created, modified and deleted WSRendition objects that CreateSourceObjectForCommit attaches to
 * the outgoing WSEntity. Connect and Disconnect pass on to the ACL and renditions, and rendition
 * handling throughout is gated by the enableContent flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlraVia.Cafe.Model;
using AlraVia.WSService;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WS
{
/// <summary>
/// When enableContent is false, renditions are never filled from the source, written, connected or
/// used for OriginalRendition, so the entity behaves as a property-only record.
/// </summary>
public class Entity: WSAbstractModelItem, IEntity
{
	#region constructors

	public Entity()
	{
	}

	/// <summary>
	/// Leaves enableContent false; the type identifier is copied only when a WSEntity is given,
	/// otherwise the field default stays.
	/// </summary>
	public Entity(WSEntity wsEntity): base(wsEntity, false)
	{
		if (wsEntity != null)
			EntityTypeIdentifier = wsEntity.entityTypeIdentifier;
		InitAttributeTable();
	}

	public Entity(WSEntity wsEntity, bool enableContent): base(wsEntity, false)
	{
		if (wsEntity != null)
			EntityTypeIdentifier = wsEntity.entityTypeIdentifier;
		this.enableContent = enableContent;
		InitAttributeTable();
	}

	/// <summary>
	/// StateLocked is raised around the initial Identifier and OwnerId assignments and then
	/// restored to its prior value rather than simply cleared, so a lock already in force is kept.
	/// OwnerId comes from the current model user.
	/// </summary>
	public Entity(string identifier, bool enableContent): base(false)
	{
		bool stateLockedBeforeInit = StateLocked;
		StateLocked = true;
		
		this.enableContent = enableContent;
		InitAttributeTable();

		SetAttributeValue("Identifier", identifier);
		SetAttributeValue("OwnerId", this.Model.UserInfo.UserId);

		StateLocked = stateLockedBeforeInit;
	}

	public Entity(string identifier, string entityTypeIdentifier, bool enableContent): base(false)
	{
		bool stateLockedBeforeInit = StateLocked;
		StateLocked = true;
		
		// The field is assigned directly; the EntityTypeIdentifier property does the same with no
		// extra logic.
		this.entityTypeIdentifier = entityTypeIdentifier;
		this.enableContent = enableContent;
		InitAttributeTable();
		
		SetAttributeValue("Identifier", identifier);
		SetAttributeValue("OwnerId", this.Model.UserInfo.UserId);

		StateLocked = stateLockedBeforeInit;
	}

	#endregion

	#region IObject Members

	public string getId() {
		return null;
	}

	public string getIdentifier()
	{
		return Identifier;
	}

	#endregion

	#region IPropertySet Members

	/// <summary>
	/// Looks the attribute up by its source name, not its attribute name; unknown names are
	/// silently ignored.
	/// </summary>
	public override void setProperty(string identifier, object value) {
		AbstractAttribute attribute = GetAttributeBySourceName(identifier) as AbstractAttribute;
		if (attribute != null) {
			attribute.Value = value;
		}
	}

	#endregion

	#region IEntity Members

	/// <summary>
	/// Sets the display name for this entity.
	/// </summary>
	public virtual string DisplayName
	{
		get
		{
			// Yields null when the stored value is not a string.
			return GetAttributeValue("DisplayName") as string;
		}

		set
		{
			SetAttributeValue("DisplayName", value);
		}
	}

	/// <summary>
	/// Returns the creation date of this entity.
	/// </summary>
	public DateTime CreatedAt
	{
		get
		{
			return (DateTime)GetAttributeValue("CreatedAt");
		}

		set
		{
			SetAttributeValue("CreatedAt", value);
		}
	}

	/// <summary>
	/// Returns the user identifier of the entity's creator.
	/// </summary>
	public string Creator
	{
		get
		{
			return GetAttributeValue("Creator") as string;
		}

		set
		{
		}
	}

	/// <summary>
	/// Returns the last modification date of this entity.
	/// </summary>
	public DateTime LastModifiedAt
	{
		get
		{
			return (DateTime)GetAttributeValue("LastModifiedAt");
		}

		set
		{
			SetAttributeValue("LastModifiedAt", value);
		}
	}

	/// <summary>
	/// Returns the user identifier of the entity's last modifier.
	/// </summary>
	public string Modifier
	{
		get
		{
			return GetAttributeValue("Modifier") as string;
		}

		set
		{
		}
	}

	/// <summary>
	/// Returns the Access Control List (ACL).
	/// </summary>
	public virtual IACL ACL
	{
		get
		{
			// The ACL attribute is loaded through ReadAclFromSource, not through the generic
			// property mapping.
			return GetAttributeValue("ACL") as IACL;
		}

		set
		{
			SetAttributeValue("ACL", value);
		}
	}

	public IACL CreateAcl()
	{
		// The new ACL is not attached to this entity; the caller must assign it to the ACL
		// property.
		return new ACL();
	}

	/// <summary>
	/// Returns the user identifier of this entities owner.
	/// </summary>
	public virtual object OwnerId
	{
		get
		{
			return GetAttributeValue("OwnerId");
		}

		set
		{
			SetAttributeValue("OwnerId", value);
		}
	}

	public IModelItemCollection<IEntityVersion> Versions
	{
		get
		{
			return null;
		}
	}

	public IModelItemCollection<IEntityRendition> Renditions
	{
		get
		{
			// The collection is filled from the WSEntity only when enableContent is set; see the
			// Renditions case of OnReadAttributeValueFromSource.
			return GetAttributeValue("Renditions") as IModelItemCollection<IEntityRendition>;
		}
	}

	public IEntityRendition OriginalRendition
	{
		get
		{
			// Returns the rendition whose RenditionNumber equals OriginalRenditionNumber, or null
			// when content is disabled, there are no renditions, or none matches. Example:
			// renditions numbered 1 and 2 with OriginalRenditionNumber 2 return the second one.
			IEntityRendition originalIEntityRendition = null;
			if (enableContent && 0 < Renditions.Count)
			{
				// linear search because there will never be many renditions
				long originalRenditionNumber = OriginalRenditionNumber;
				foreach (IEntityRendition ien in Renditions)
				{
					if (ien.RenditionNumber == originalRenditionNumber)
					{
						originalIEntityRendition = ien;
						break;
					}
				}
			}
			return originalIEntityRendition;
		}
	}

	public IEntityRendition CreateRendition()
	{
		// The rendition is not added to Renditions; the caller must add it, as
		// CreateSingleComponent does.
		EntityRendition entityRendition = new EntityRendition();
		return entityRendition;
	}

	#endregion

	#region new style rendition handling

	/// <summary>
	/// Returns the number of the original (main) rendition.
	/// </summary>
	public long OriginalRenditionNumber
	{
		get
		{
			// Exposed read-only here; the attribute has protected accessibility and starts at 1.
			return (long) GetAttributeValue("OriginalRenditionNumber");
		}
	}

	#endregion

	#region IDmsModelItem Members

	public override string EntityTypeIdentifier
	{
		get
		{
			return entityTypeIdentifier;
		}
		set
		{
			entityTypeIdentifier = value;
		}
	}

	public override bool Connected
	{
		get
		{
			// True only when a WSObject exists and it is not marked for delete.
			bool connected = false;
			if (WSObject != null)
			{
				WSEntity wsEntity = WSObject as WSEntity;
				connected = !wsEntity.MarkedForDelete;
			}
			return connected;
		}
	}

	public override bool ReadOnly
	{
		get
		{
			// Because UserHasRight grants everything to new entities, an entity that has not been
			// persisted is never read-only.
			return !UserHasRight(AccessRights.Write);
		}
	}

	public override bool ReadOnlyUI
	{
		get
		{
			return ReadOnly;
		}
	}

	public override bool Deletable
	{
		get
		{
			return UserHasRight(AccessRights.Delete);
		}
	}

	public override bool ConnectedAndPersisted
	{
		get
		{
			// Uses the original source object as a fallback, so an entity stays persisted while a
			// replacement source object is pending.
			WSEntity wsEntity = SourceObjectOrOriginalSourceObject as WSEntity;
			return wsEntity != null && ! wsEntity.isNew;
		}
	}

	public override bool UserHasRight(AccessRights accessRight)
	{
		// Every right is granted when there is no source object or it is still new; otherwise the
		// right's bits are masked against wsUserRights. Example: if the Write bit is set in
		// wsUserRights, asking for Write gives true. A combined flag value passes if any one of
		// its bits is set.
		bool userHasRight = true;
		WSEntity wsEntity = SourceObjectOrOriginalSourceObject as WSEntity;
		if (wsEntity != null && ! wsEntity.isNew)
		{
			userHasRight = (wsEntity.wsUserRights & (long) accessRight) != 0;
		}
		return userHasRight;
	}

	#endregion

	#region implementation of abstract methods

	/// <summary>
	/// Base attributes are registered first, then the system attributes. The source names set here
	/// are the keys that setProperty, OnReadAttributeValueFromSource, OnWriteAttributeValueToSource
	/// and OnAttributeValueModified match against.
	/// </summary>
	protected override void OnInitAttributes(AttributeCollection attributeCollection)
	{
		base.OnInitAttributes(attributeCollection);
		AbstractAttribute attribute = AddAttribute(attributeCollection, "Identifier");		
		attribute.IsSystemType = true;
		attribute.InitialValue = null;
		attribute.Type = typeof(string);
		attribute.ValueTransportable = true;	// value must be transmitted to the business object to set a new identifier (renaming)
		attribute.IsPersistent = true;
		// OnAttributeValueModified detects renames by this exact source name, so changing it would
		// stop cache renaming.
		attribute.SourceName = "nordaza.dms:Id";
		attribute.Accessibility = Accessibility.Private;
		attribute.Validator = new IdentifierValidator();
		attribute.EnableWriteThrough = false;

		// The validator rejects empty or over-long names and slashes, and can also enforce
		// uniqueness.
		attribute = AddAttribute(attributeCollection, "DisplayName", "nordaza.dms:DisplayName");
		attribute.IsSystemType = true;
		attribute.InitialValue = null;
		attribute.Type = typeof(string);
		attribute.ValueTransportable = true;
		attribute.Validator = new EntityDisplayNameValidator();
		attribute.EnableWriteThrough = false;

		// The creation and modification stamps and user ids are read-only and unvalidated, so
		// their values come only from the source object.
		attribute = AddAttribute(attributeCollection, "CreatedAt", "nordaza.dms:CreatedAt");
		attribute.IsSystemType = true;
		attribute.InitialValue = null;
		attribute.ReadOnly = true;
		attribute.Type = typeof(DateTime);
		attribute.EnableValidation = false;

		attribute = AddAttribute(attributeCollection, "Creator", "nordaza.dms:Creator");
		attribute.IsSystemType = true;
		attribute.InitialValue = null;
		attribute.ReadOnly = true;
		attribute.Type = typeof(string);
		attribute.EnableValidation = false;		// default creator is DataDictEntityDefault and must not be changed

		attribute = AddAttribute(attributeCollection, "LastModifiedAt", "nordaza.dms:LastModifiedAt");
		attribute.IsSystemType = true;
		attribute.InitialValue = null;
		attribute.ReadOnly = true;
		attribute.Type = typeof(DateTime);
		attribute.EnableValidation = false;

		attribute = AddAttribute(attributeCollection, "Modifier", "nordaza.dms:Modifier");
		attribute.IsSystemType = true;
		attribute.InitialValue = null;
		attribute.ReadOnly = true;
		attribute.Type = typeof(string);
		attribute.EnableValidation = false;

		// Declared through the IACL interface but typed as the concrete ACL class, which the read,
		// write, connect and commit code casts to.
		attribute = AddModelItemAttribute(attributeCollection, "ACL", typeof(IACL), false);
		attribute.IsSystemType = true;
		attribute.InitialValue = null;
		attribute.IsPersistent = true;
		attribute.Accessibility = Accessibility.ReadOnly;
		attribute.Browsable = false;
		attribute.Type = typeof(ACL);
		attribute.ValueTransportable = true;
		attribute.EnableValidation = false;
		attribute.EnableWriteThrough = false;

		// Typed as long; the constructors fill it from the current user's id.
		attribute = AddAttribute(attributeCollection, "OwnerId", "nordaza.dms:OwnerId");
		attribute.IsSystemType = true;
		attribute.InitialValue = null;
		attribute.IsPersistent = true;
		attribute.Accessibility = Accessibility.ReadOnly;
		attribute.Type = typeof(long);
		// must not use IDNotEmptyValidator for OwnerId because this system type is read-only and has a default value
		attribute.EnableValidation = false;			// don't use IXEntityDefault base class implementation
		attribute.EnableWriteThrough = false;

		// The collection is transient; its content comes from the WSEntity rendition array and
		// goes back through the rendition map rather than as a property.
		AddGenericModelItemCollectionAttribute(attributeCollection, "Renditions", typeof(IEntityRendition),
			PersistenceMode.Transient,
			ModelItemCollectionKeyMode.DictionaryKey, false, false, true, false,
			Accessibility.ReadOnly, false, false, true /*initAttributeValue*/);

		// Defaults to 1, which OriginalRendition uses when the source supplies no value.
		attribute = AddAttribute(attributeCollection, "OriginalRenditionNumber", "nordaza.dms:VersOrigRendNo");
		attribute.IsSystemType = true;
		attribute.IsPersistent = true;
		attribute.Type = typeof(long);
		attribute.InitialValue = 1L;
		attribute.Accessibility = Accessibility.Protected;
	}

	/// <summary>
	/// Dispatches on the source name. The Renditions case fills the supplied collection in place
	/// and returns null. Loaded renditions copy the entity's Init state, or otherwise become Clean,
	/// so freshly read renditions are not treated as modifications by
	/// FillWSRenditionsCreatedModifiedMap.
	/// </summary>
	protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute,
		IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
	{
		object value = null;
		switch(modelItemAttribute.SourceName)
		{
			case "ACL":
				value = ReadAclFromSource(readAttributeValueMode);
				break;

			case "Renditions":
				if (enableContent)
				{
					WSEntity wsEntity = WSObject as WSEntity;
					if (wsEntity.wsRenditions != null)
					{
						foreach (WSRendition wsRendition in wsEntity.wsRenditions)
						{
							EntityRendition entityRendition = new EntityRendition(wsRendition);
							if (State == ModelItemState.Init)
							{
								entityRendition.State = State;
							}
							else
							{
								entityRendition.State = ModelItemState.Clean;
							}
							modelItemCollection.Add(entityRendition);
						}
					}
				}
				break;

			default:
				value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
				break;
		}
		return value;
	}

	/// <summary>
	/// ACL and rendition changes take their own paths; any other attribute is written only if the
	/// data dictionary knows its source name as a primitive type, and unknown names are ignored.
	/// </summary>
	protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
	{
		if (modelItemAttribute.SourceName == "ACL")
		{
			ACL acl = value as ACL;
			if (acl != null)
			{
				acl.WriteAllAttributeValuesToSource();
			}
		}
		// optimize: collect created / modified / persisted delete on add / remove from collection
		else if (modelItemAttribute.SourceName == "Renditions")
		{
			if (enableContent)
			{
				FillWSRenditionsCreatedModifiedMap(Renditions, WSRenditionsCreatedModifiedMap);
			}
		}
		else
		{
			// must not check if this is a property of the base class, othwise SourceObject and SourceObjectPropertiesModified
			// would get out of sync, because a newly created SourceObject would not be registered
			// set iif this is a DorraTec property

			// optimize: create simple / complex properties on demand
			// optimize: set only a certain subset of the validates values into the new sub-object, also for update methods
			PrimitiveType primitiveType = DataDict.GetPrimitiveTypeByIdentifier(modelItemAttribute.SourceName) as PrimitiveType;
			if (primitiveType != null)
			{
				if (primitiveType.IsMultivalue)
				{
					// attributeName is the same as the property key
					WSListProperty wsListProperty = GetCreateWSPropertyModified(modelItemAttribute.SourceName, true) as WSListProperty;

					// optimize: would directly use the list in the ModelItem, but two ArrayLists can't share objects
					// the list must also be empty when the ExecuteAction method of the wsInterfaceObject is called
					if (value != null)
					{
						ArrayList arrayList = value as ArrayList;

						// Each element is converted with the primitive type's data type into a
						// string array. Example: a list of two numbers yields a two-element string
						// array; a null value clears the list.
						string[] values = new string[arrayList.Count];
						for (int i = 0; i < arrayList.Count; i++)
						{
							values[i] = WSConvert.ToWSValue(arrayList[i], primitiveType.DataType);
						}
						wsListProperty.values = values;
					}
					else
					{
						wsListProperty.values = null;
					}
				}
				else
				{
					// Single-valued properties are converted the same way into one string value.
					WSSimpleProperty wsSimpleProperty = GetCreateWSPropertyModified(modelItemAttribute.SourceName, false) as WSSimpleProperty;
					wsSimpleProperty.value = WSConvert.ToWSValue(value, primitiveType.DataType);
				}
			}
		}
	}

	#endregion

	#region IModelItemChangeEvent members

	public override void OnAttributeValueModified(IModelItemAttribute modelItemAttribute, object valueOld, object valueNew)
	{
		// The base runs first. The rename check then needs a non-null old value and an existing
		// SourceObject, so the first assignment of Identifier during construction does not count
		// as a rename.
		base.OnAttributeValueModified(modelItemAttribute, valueOld, valueNew);
		// SourceObject is null during ModelItem.Init state
		if (valueOld != null && SourceObject != null && modelItemAttribute.SourceName == "nordaza.dms:Id")
		{
			string oldEntityIdentifier = valueOld as string;
			string newEntityIdentifier = valueNew as string;
			// Example: renaming "a" to "b" calls RenameEntityInCaches("a", "b"); assigning the
			// same string again is skipped.
			if (oldEntityIdentifier != newEntityIdentifier)
			{
				// remove entities from cache if entity has been renames,
				// because the cache and theirs fast operations may not work anymore
				EditContext editContext = this.Model.EditContext as EditContext;
				editContext.RenameEntityInCaches(oldEntityIdentifier, newEntityIdentifier);
			}
		}
	}

	#endregion

	#region connect / disconnect

	public override void Connect(IModelItem parentModelItem)
	{
		// Repeated calls are no-ops once connected. The base connects first so the entity is
		// connected before the ACL and renditions attach to it.
		if (!Connected)
		{
			base.Connect(parentModelItem);

			// Connect the ACL object as a dms sub-item of the entity
			if (ACL != null)
			{
				ACL acl = ACL as ACL;
				acl.Connect(this);
			}

			if (enableContent)
			{
				foreach (EntityRendition entityRendition in Renditions)
				{
					ConnectDmsSubItem(entityRendition);
				}
			}
		}
	}

	public override void Disconnect(IModelItem parentModelItem)
	{
		// Tears down in reverse order: sub-items first, then the entity itself through the base.
		if (Connected)
		{
			// Disconnect the ACL object as a dms sub-item of the entity
			if (ACL != null)
			{
				ACL acl = ACL as ACL;
				acl.Disconnect(this);
			}

			if (enableContent)
			{
				foreach (EntityRendition entityRendition in Renditions)
				{
					DisconnectDmsSubItem(entityRendition);
				}
			}

			base.Disconnect(parentModelItem);
		}
	}

	public override void ConnectDmsSubItem(IModelItem item)
	{
		// Null items, already connected items and anything other than a rendition are ignored.
		if (item != null)
		{
			if (!item.Connected)
			{
				if (item is IEntityRendition)
				{
					WSAbstractModelItem wsAbstractModelItem = item as WSAbstractModelItem;
					wsAbstractModelItem.Connect(this);
				}
			}
		}
	}

	public override void DisconnectDmsSubItem(IModelItem item)
	{
		// Only connected renditions are disconnected; other item types are ignored.
		if (item.Connected)
		{
			if (item is IEntityRendition)
			{
				WSAbstractModelItem wsAbstractModelItem = item as WSAbstractModelItem;
				wsAbstractModelItem.Disconnect(this);
			}
		}
	}

	#endregion

	#region update / copy

	public override bool UpdateFrom(IModelItem modelItem, CopyMode copyMode)
	{
		// The source must be an IEntity; its type identifier is copied before the base update
		// runs.
		IEntity sourceEntity = modelItem as IEntity;
		EntityTypeIdentifier = sourceEntity.EntityTypeIdentifier;
		return base.UpdateFrom(modelItem, copyMode);
	}
	
	public override IModelItem Copy()
	{
		// The copy is given the current user as owner rather than keeping the source entity's
		// owner.
		IEntity entity = base.Copy() as IEntity;
		entity.OwnerId = this.Model.UserId;
		return entity;
	}

	// optimize: dispose unused source objects (ACL...)
	protected override void ClearModifiedSourceObjectCollections()
	{
		// Dropping the map makes the next rendition write start fresh through the lazy property,
		// and makes CreateSourceObjectForCommit see no rendition changes.
		base.ClearModifiedSourceObjectCollections();
		wsRenditionsCreatedModifiedMap = null;
	}

	// optimize: set the property-source before the collection attribute has been loaded, so exploded content is not loaded from the server
	public override void SetSourceObjectRecursive(object sourceObject)
	{
		// Each incoming WSRendition is matched to an EntityRendition by comparing RenditionNumber
		// as a string with the WS identifier. Example: rendition number 2 matches identifier "2".
		// Unmatched WS renditions are skipped.
		base.SetSourceObjectRecursive(sourceObject);
		WSEntity wsEntity = sourceObject as WSEntity;
		if (wsEntity != null)
		{
			if (enableContent && wsEntity.wsRenditions != null)
			{
				foreach (WSRendition wsRendition in wsEntity.wsRenditions)
				{
					wsRendition.FillWSPropertiesMap();
					foreach (EntityRendition entityRendition in Renditions)
					{
						if (entityRendition.RenditionNumber.ToString() == wsRendition.identifier)
						{
							entityRendition.SetSourceObjectRecursive(wsRendition);
							break;
						}
					}
				}
			}

			// The ACL is updated only if it is already loaded and set, so assigning a source
			// object does not force an ACL load.
			IModelItemAttribute attribute = Attributes["ACL"];
			if (attribute.Loaded && attribute.Value != null)
			{
				(this.ACL as ACL).SetSourceObjectRecursive(wsEntity.wsAccessControls);
			}
		}
	}

	#endregion

	#region renditions helpers

	/// <summary>
	/// Created lazily so the map field can stay null until a rendition write occurs.
	/// </summary>
	private IDictionary<string, WSRendition> WSRenditionsCreatedModifiedMap
	{
		get
		{
			if (wsRenditionsCreatedModifiedMap == null)
			{
				wsRenditionsCreatedModifiedMap = new Dictionary<string, WSRendition>();
			}
			return wsRenditionsCreatedModifiedMap;
		}
	}

	/// <summary>
	/// Linear scan that skips null slots. With setToNullIfFound the matched slot is cleared, so
	/// repeated calls leave only unmatched entries. Example: [r1, r2] searched for "2" returns r2
	/// and leaves [r1, null].
	/// </summary>
	private WSRendition GetWSRendition(WSRendition[] wsRenditions, string identifier, bool setToNullIfFound)
	{
		// linear search because there will never be many renditions
		WSRendition wsRendition = null;
		if (wsRenditions != null)
		{
			for (int i = 0; i < wsRenditions.Length; i++)
			{
				WSRendition wsRenditionElement = wsRenditions[i];
				if (wsRenditionElement != null && wsRenditionElement.identifier == identifier)
				{
					wsRendition = wsRenditionElement;
					if (!setToNullIfFound)
					{
						break;
					}
					wsRenditions[i] = null;
					break;
				}
			}
		}
		return wsRendition;
	}

	/// <summary>
	/// A new ACL is built on a first load (LoadForGet, or the attribute is not yet loaded). On
	/// Reload the existing ACL is refreshed in place. Any other mode on a loaded attribute, or a
	/// missing WSEntity, returns null.
	/// </summary>
	private IACL ReadAclFromSource(ReadAttributeValueMode readAttributeValueMode)
	{
		ACL acl = null;
		WSEntity wsEntity = WSObject as WSEntity;
		if (wsEntity != null)
		{
			IModelItemAttribute modelItemAttributeAcl = Attributes["ACL"];
			if (readAttributeValueMode == ReadAttributeValueMode.LoadForGet || !modelItemAttributeAcl.Loaded)
			{
				acl = new ACL(wsEntity.wsAccessControls);
			}
			else if (readAttributeValueMode == ReadAttributeValueMode.Reload)
			{
				acl = this.ACL as ACL;
				acl.Reload(wsEntity.wsAccessControls);
			}
		}
		return acl;
	}

	/// <summary>
	/// Rebuilds the map from scratch. Originals are copied so that clearing matched slots never
	/// alters the entity's own array; whatever stays unmatched becomes a delete. Example: originals
	/// 1, 2, 3 and current renditions 1 (Clean), 2 (Modified), 4 (Init) give "2" modified, "4"
	/// created, "3" deleted, and no entry for "1".
	/// </summary>
	private void FillWSRenditionsCreatedModifiedMap(IModelItemCollection renditions, IDictionary<string, WSRendition> wsRenditionsCreatedModifiedMap)
	{
		wsRenditionsCreatedModifiedMap.Clear();

		// create copy of source array to extract original renditions
		WSRendition[] originalWSRenditions = null;
		WSEntity wsEntity = SourceObjectOrOriginalSourceObject as WSEntity;
		if (wsEntity != null)
		{
			originalWSRenditions = wsEntity.wsRenditions;
		}
		WSRendition[] copyOfOriginalWSRenditions = null;
		if (originalWSRenditions != null)
		{
			copyOfOriginalWSRenditions = new WSRendition[originalWSRenditions.Length];
			originalWSRenditions.CopyTo(copyOfOriginalWSRenditions, 0);
		}

		// serialize renditions (iteration) and mark present originals
		foreach (EntityRendition entityRendition in renditions)
		{
			string identifier = entityRendition.RenditionNumber.ToString();
			GetWSRendition(copyOfOriginalWSRenditions, identifier, true);
			// optimize buffer: would also be required by WSEntity.SetSource...Recursive() implementation to determine that a WSRendition does not need to be updated
			// because it has been updated before (one call can only create / modify one object)
			if (entityRendition.State == ModelItemState.Init || entityRendition.State == ModelItemState.Modified)
			{
				// Keyed by rendition number, so each rendition appears at most once in the map.
				wsRenditionsCreatedModifiedMap[identifier] = entityRendition.ProcessBeforeSave(false) as WSRendition;
			}
		}
		// mark remaining originals as deleted
		if (originalWSRenditions != null)
		{
			foreach (WSRendition originalWSRendition in copyOfOriginalWSRenditions)
			{
				if (originalWSRendition != null)
				{
					WSAbstractModelItem wsAbstractModelItem = originalWSRendition.modelItem as WSAbstractModelItem;
					// Each leftover original is turned into a delete object by the model item it
					// belongs to.
					wsRenditionsCreatedModifiedMap[originalWSRendition.identifier] = wsAbstractModelItem.CreateSourceObjectForDelete(originalWSRendition) as WSRendition;
				}
			}
		}
	}

	#endregion

	#region service layer using generic storage update and create

	protected override WSPropertySet GetCreateSourceObjectForCreateUpdate()
	{
		// Returns null when there is no SourceObject. An entity still in Init state sends its own
		// source object; otherwise a fresh create/update object is built and linked to the current
		// one.
		WSEntity retEntity = null;
		WSEntity wsEntity = SourceObject as WSEntity;
		if (wsEntity != null)
		{
			if (State == ModelItemState.Init)
			{
				// SourceObject is already up-to-date
				retEntity = wsEntity;
			}
			else
			{
				// called from DmsServerDataProvider.UpdateDmsModelItems() to build the whole context of object to save
				// wsEntityForUpdate not used here, because it will be lost after initialisation
				retEntity = CreateSourceObjectForCreateUpdate() as WSEntity;
				wsEntity.wsEntityForUpdate = retEntity;
			}
		}
		return retEntity;
	}

	/// <summary>
	/// Creates the source object for commit.
	/// </summary>
	/// <returns>The source object for commit.</returns>
	/// <param name="forceCreatePropertiesModified">Indicates if SourceObjectModified should be created when there are no modifications.</param>
	protected override WSPropertySet CreateSourceObjectForCommit(bool forceCreatePropertiesModified)
	{
		WSEntity wsEntity = null;

		ACL acl = ACL as ACL;
		// An ACL counts as changed only in Init or Modified state; a renditions change needs a
		// non-empty map from the last rendition write.
		bool aclChanged = acl != null && (acl.State == ModelItemState.Init || acl.State == ModelItemState.Modified);
		bool renditionsChanged = wsRenditionsCreatedModifiedMap != null && 0 < wsRenditionsCreatedModifiedMap.Count;
		if (aclChanged || renditionsChanged)
		{
			// Creation of the properties-modified object is forced here because the ACL and
			// rendition changes travel on it even when no plain property changed.
			wsEntity = base.CreateSourceObjectForCommit(true) as WSEntity;

			if (aclChanged)
			{
				wsEntity.wsAccessControls = acl.CreateWSAccessControlsModified();
			}

			if (renditionsChanged)
			{
				// Copies the map values in the dictionary's enumeration order into the array sent
				// with the entity.
				WSRendition[] wsRenditions = new WSRendition[wsRenditionsCreatedModifiedMap.Count];
				int i = 0;
				foreach (KeyValuePair<string, WSRendition> keyValuePair in wsRenditionsCreatedModifiedMap)
				{
					wsRenditions[i++] = keyValuePair.Value;
				}
				wsEntity.wsRenditions = wsRenditions;
			}

			// contentToSet is true only when renditions changed, not for ACL-only changes.
			wsEntity.contentToSet = renditionsChanged;
		}
		else
		{
			// Without ACL or rendition changes, the caller's flag decides whether an unchanged
			// object is created.
			wsEntity = base.CreateSourceObjectForCommit(forceCreatePropertiesModified) as WSEntity;
		}

		return wsEntity;
	}

	#endregion

	#region create

	protected void CreateSingleComponent(string displayName, string mimeType)
	{
		// Does nothing once any rendition exists. Otherwise it creates a first rendition and gives
		// it one component with the given display name and MIME type.
		if (Renditions.Count == 0)
		{
			EntityRendition entityRendition = new EntityRendition();
			Renditions.Add(entityRendition);
			EntityComponent entityComponent = entityRendition.CreateComponent(displayName) as EntityComponent;
			entityComponent.MimeType = mimeType;
			entityRendition.Components.Add(entityComponent);
		}
	}

	#endregion

	#region EntityDisplayNameValidator

	/// <summary>
	/// Checks if entity names are not empty (getting empty
	/// from property sheet dialog if not making any changes).
	/// </summary>
	// for use in IXEntity
	public class EntityDisplayNameValidator: IModelItemAttributeValidator
	{
		public EntityDisplayNameValidator()
		{
		}

		/// <summary>
		/// The length rule is skipped for items whose parent source type is Index; otherwise null,
		/// empty or longer-than-128 names fail. Example: 128 characters pass, 129 fail. The later
		/// checks run only while no error has been found.
		/// </summary>
		public ValidateError Validate(IModelItemAttribute modelItemAttribute,
			object value, ValidateHint validateHint)
		{
			ValidateError validateError = null;
			string str = value as string;
			IModelItem modelItemParent = modelItemAttribute.ParentItem;
			if (modelItemParent.SourceType != SourceType.Index)
			{
				if (str == null || str.Length == 0 || 128 < str.Length)
				{
					validateError = new ValidateError(ValidateErrorType.Invalid,
						"DisplayName",
						DorraTecWS.GetString("EntityIdentifierValidator.TooShortTooLong"));
				}
			}
			// A null value skips this check.
			if (validateError == null && str != null && str.IndexOfAny(DisallowedCharacters) != -1)
			{
				validateError = new ValidateError(ValidateErrorType.Invalid,
					"DisplayName", DorraTecWS.FormatString("EntityIdentifierValidator.DisallowedCharacters",
					DisallowedCharactersAsText));
			}
			// Uniqueness is checked only when it is switched on and a message key is set. Other
			// entities in the parent collection are compared by DisplayName, excluding the item
			// with the same RuntimeId.
			if (validateError == null && CheckUniqueness && NotUniqueMessageKey != null)
			{
				IModelItemCollection modelItemCollection = validateHint.ParentModelItem as IModelItemCollection;
				if (modelItemCollection != null)
				{
					foreach (IEntity iEntity in modelItemCollection)
					{
						if (iEntity.DisplayName == str && iEntity.RuntimeId != modelItemAttribute.ParentItem.RuntimeId)
						{
							validateError = new ValidateError(ValidateErrorType.Invalid,
								"DisplayName",
								DorraTecWS.GetString(NotUniqueMessageKey));
						}
					}
				}
			}
			return validateError;
		}

		/// <summary>
		/// Defaults to slash and backslash; DisallowedCharactersAsText is shown in the error
		/// message and is not updated with this array.
		/// </summary>
		private char[] disallowedCharacters = new char[] { '/', '\\' };
		public char[] DisallowedCharacters
		{
			get
			{
				return disallowedCharacters;
			}
			set
			{
				disallowedCharacters = value;
			}
		}

		private string disallowedCharactersAsText = "\\, /";
		public string DisallowedCharactersAsText
		{
			get
			{
				return disallowedCharactersAsText;
			}
			set
			{
				disallowedCharactersAsText = value;
			}
		}

		private bool checkUniqueness = false;
		public bool CheckUniqueness
		{
			get
			{
				return checkUniqueness;
			}
			set
			{
				checkUniqueness = value;
			}
		}

		private string notUniqueMessageKey = null;
		public string NotUniqueMessageKey
		{
			get
			{
				return notUniqueMessageKey;
			}
			set
			{
				notUniqueMessageKey = value;
			}
		}

		/// <summary>
		/// An empty or null prefix falls back to "Identifier". Numbers are tried from 1 until no
		/// entity in the collection uses the name. Example: prefix "Doc" with a blank, and a
		/// collection holding "Doc 1" and "Doc 2", gives "Doc 3".
		/// </summary>
		public static string CreateUniqueDisplayName(string prefix, bool blankAfterPrefix, IModelItemCollection modelItemCollection)
		{
			if (String.IsNullOrEmpty(prefix))
			{
				prefix = "Identifier";
			}
			string displayName;
			int number = 1;
			while (true)
			{
				displayName = prefix;
				if (blankAfterPrefix)
				{
					displayName += " ";
				}
				displayName += number;
				bool alreadyExists = false;
				foreach (IEntity iEntity in modelItemCollection)
				{
					if (iEntity.DisplayName == displayName)
					{
						alreadyExists = true;
						break;
					}
				}
				if (!alreadyExists)
				{
					break;
				}
				number++;
			}
			return displayName;
		}
	}

	#endregion

	#region fields and properties

	/// <summary>
	/// Set only by constructors; gates all rendition reading, writing, connecting and commit
	/// handling.
	/// </summary>
	protected bool enableContent = false;

	/// <summary>
	/// Kept unless the WSEntity constructors or UpdateFrom replace it.
	/// </summary>
	private string entityTypeIdentifier = "nordaza.dms:EntityType";

	// optimize: destroy unused sub objects
	// Key: identifier
	protected IDictionary<string, WSRendition> wsRenditionsCreatedModifiedMap = null;

	#endregion
}
}

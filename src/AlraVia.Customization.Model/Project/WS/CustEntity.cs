/*
 * Wraps a server-side entity (IEntityInternal) as a model item whose attributes map to
 * "nordaza.dms:" property names. OnInitAttributes declares the attribute set, and attribute values
 * move between model and server through OnReadAttributeValueFromSource and
 * OnWriteAttributeValueToSource, which call getProperty and setProperty on the wrapped object. The
 * constructors seed Identifier or EntityType while StateLocked is held. ReadOnly and Deletable
 * treat an item with neither a current nor an original server object as new and editable, and
 * otherwise ask HasDmsRight.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;

namespace AlraVia.Customization.Model.Project.WS

{
	public abstract class CustEntity : AdcLibAbstractModelItem, IEntity
	{
		/// <summary>
		/// Stored only by the two-argument constructor; the other constructors leave it false.
		/// </summary>
		protected bool includeVersions;

		public CustEntity() : base()
		{
		}

		public CustEntity(IEntityInternal dmsEntity) : base(dmsEntity)
		{
			// The previous StateLocked value is saved and later restored rather than reset to
			// false, so a lock held by an outer caller survives this constructor.
			bool lockOld = StateLocked;
			// While locked, EntityType is looked up in DataDict by the server type's Identifier;
			// with a null entity or a null entity type the attribute keeps its initial null.
			StateLocked = true;

			// Set the entity type
			if (dmsEntity != null && dmsEntity.EntityType != null)
				SetAttributeValue("EntityType", DataDict.GetTypeByIdentifier(dmsEntity.EntityType.Identifier));

			StateLocked = lockOld;
		}

		public CustEntity(IEntityInternal dmsEntity, bool includeVersions) : base(dmsEntity)
		{
			// Recorded before the EntityType setup; the rest of the body repeats the
			// single-argument constructor.
			this.includeVersions = includeVersions;

			bool lockOld = StateLocked;
			StateLocked = true;

			// Set the entity type
			if (dmsEntity != null && dmsEntity.EntityType != null)
				SetAttributeValue("EntityType", DataDict.GetTypeByIdentifier(dmsEntity.EntityType.Identifier));

			StateLocked = lockOld;
		}

		public CustEntity(string identifier)
		{
			bool lockOld = StateLocked;
			StateLocked = true;

			// Only Identifier is seeded here, and no server object is passed to the base.
			SetAttributeValue("Identifier", identifier);

			StateLocked = lockOld;
		}

		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			AbstractAttribute attr;
		
			// Identifier and DisplayName are the only attributes here marked ValueTransportable,
			// each with its own validator.
			attr = AddAttribute(attributeCollection, "Identifier", "nordaza.dms:Id");
			attr.IsSystemType = true;
			attr.InitialValue = null;
			attr.Type = typeof(String);
			attr.ValueTransportable = true;
			attr.Validator = new IdentifierValidator();

			attr = AddAttribute(attributeCollection, "DisplayName", "nordaza.dms:DisplayName");
			attr.IsSystemType = true;
			attr.InitialValue = null;
			attr.Type = typeof(String);
			attr.ValueTransportable = true;
			attr.Validator = new DataDict.WS.Entity.EntityDisplayNameValidator();

			// The four audit attributes are read-only with validation off, starting at
			// DateTime.MinValue or an empty string; their source names are exactly the ones
			// OnWriteAttributeValueToSource refuses to write.
			attr = AddAttribute(attributeCollection, "CreatedAt", "nordaza.dms:CreatedAt");
			attr.IsSystemType = true;
			attr.InitialValue = DateTime.MinValue;
			attr.ReadOnly = true;
			attr.Type = typeof(DateTime);
			attr.EnableValidation = false;

			attr = AddAttribute(attributeCollection, "Creator", "nordaza.dms:Creator");
			attr.IsSystemType = true;
			attr.InitialValue = String.Empty;
			attr.ReadOnly = true;
			attr.Type = typeof(String);
			attr.EnableValidation = false;

			attr = AddAttribute(attributeCollection, "LastModifiedAt", "nordaza.dms:LastModifiedAt");
			attr.IsSystemType = true;
			attr.InitialValue = DateTime.MinValue;
			attr.ReadOnly = true;
			attr.Type = typeof(DateTime);
			attr.EnableValidation = false;

			attr = AddAttribute(attributeCollection, "Modifier", "nordaza.dms:Modifier");
			attr.IsSystemType = true;
			attr.InitialValue = String.Empty;
			attr.ReadOnly = true;
			attr.Type = typeof(String);
			attr.EnableValidation = false;

			// OwnerId is persistent but protected, typed Int64 and starting as null.
			attr = AddAttribute(attributeCollection, "OwnerId", "nordaza.dms:OwnerId");
			attr.IsSystemType = true;
			attr.InitialValue = null;
			attr.IsPersistent = true;
			attr.Accessibility = Accessibility.Protected;
			attr.Type = typeof(Int64);
			attr.EnableValidation = false;

			// EntityType is not persistent and is hidden from browsing; the constructors fill it
			// from the server object's type.
			attr = AddModelItemAttribute(attributeCollection, "EntityType", typeof(IEntityType), true);
			attr.IsSystemType = true;
			attr.InitialValue = null;
			attr.IsPersistent = false;
			attr.Accessibility = Accessibility.Protected;
			attr.ReadOnly = true;
			attr.Browsable = false;
			attr.Type = typeof(Customization.Model.DataDict.WS.EntityType);
			attr.EnableValidation = false;

			// Versions is a persistent collection of IEntityVersion keyed by index; the Versions
			// property reads it back.
			AddGenericModelItemCollectionAttribute(attributeCollection, "Versions", typeof(IEntityVersion), PersistenceMode.Persistent, ModelItemCollectionKeyMode.Index,
				false, false, true, false, Accessibility.Public, false, true, true);
		}

		public string getId()
		{
			return null;
		}

		public string getIdentifier()
		{
			return Identifier;
		}

		protected IEntityInternal DmsEntity
		{
			get
			{
				// Null when DmsObject is null or is not an IEntityInternal.
				return DmsObject as IEntityInternal;
			}
		}

		public override string EntityTypeIdentifier
		{
			get 
			{
				return "nordaza.dms:Entity";
			}
		}

		public override bool Connected
		{
			get 
			{
				if (DmsObject != null)
					return true;

				return false;
			}
		}

		public override string Identifier
		{
			get 
			{
				return base.Identifier; 
			}
			set 
			{
				// Setting Identifier also overwrites DisplayName with the same value, so setting
				// "Invoice" gives DisplayName "Invoice"; set DisplayName afterwards if it must
				// differ.
				base.Identifier = value;
				DisplayName = value;
			}
		}

		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			// Every attribute is read from the server object by its SourceName, so this expects
			// DmsEntity to be non-null; with no IEntityInternal behind the item the call throws
			// NullReferenceException.
			return DmsEntity.getProperty(modelItemAttribute.SourceName);
		}

		protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
		{
			// The four audit properties are never written back, whatever value the model holds.
			if (!modelItemAttribute.SourceName.Equals("nordaza.dms:CreatedAt") &&
				!modelItemAttribute.SourceName.Equals("nordaza.dms:Creator") &&
				!modelItemAttribute.SourceName.Equals("nordaza.dms:LastModifiedAt") &&
				!modelItemAttribute.SourceName.Equals("nordaza.dms:Modifier"))
			{
				// An empty list is sent as null rather than as an empty collection: an empty
				// List<string> results in setProperty(name, null).
				if (value is IList && ((IList) value).Count == 0)
					DmsEntity.setProperty(modelItemAttribute.SourceName, null);
				else
					DmsEntity.setProperty(modelItemAttribute.SourceName, value);
			}
		}

		// Entity Properties

		public virtual string DisplayName
		{
			get 
			{ 
				return GetAttributeValue("DisplayName") as String; 
			}

			set 
			{ 
				SetAttributeValue("DisplayName", value); 
			}
		}

		public DateTime CreatedAt
		{
			get 
			{ 
				return (DateTime) GetAttributeValue("CreatedAt"); 
			}

			set 
			{ 
				SetAttributeValue("CreatedAt", value); 
			}
		}

		public string Creator
		{
			get 
			{ 
				return GetAttributeValue("Creator") as String; 
			}

			set 
			{
			}
		}

		public DateTime LastModifiedAt
		{
			get 
			{
				return (DateTime) GetAttributeValue("LastModifiedAt"); 
			}

			set 
			{ 
				SetAttributeValue("LastModifiedAt", value); 
			}
		}

		public string Modifier
		{
			get 
			{
				return GetAttributeValue("Modifier") as String; 
			}

			set 
			{
			}
		}

		public virtual IACL ACL
		{
		   get
		   {
			   return null;
		   }

		   set
		   {
		   }		  
		}

		public IACL CreateAcl()
		{
			return null;
		}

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
				return GetAttributeValue("Versions") as IModelItemCollection<IEntityVersion>;
			}
		}

		public virtual IModelItemCollection<IEntityRendition> Renditions
		{
		   get
		   {
			   return null;
		   }
		}

		public IEntityRendition OriginalRendition
		{
		   get
		   {
			   return null;
		   }
		}

		public IEntityRendition CreateRendition()
		{
			return null;
		}

		public bool UserHasRight(AccessRights accessRight)
		{
			return true;
		}

		public override bool ReadOnly
		{
			get
			{
				// A new object (not connected and not persisted) is not readonly
				if (!ConnectedAndPersisted)
					return false;

				// For an item with a server object, write access comes from HasDmsRight; without
				// the Write right the item is read-only.
				bool canWrite = HasDmsRight(AccessRights.Write);
				return !canWrite;
			}
		}

		public override bool ReadOnlyUI
		{
			// Follows ReadOnly through virtual dispatch, so subclasses that override ReadOnly
			// change this too.
			get	{ return ReadOnly; }
		}

		internal override void ClearRightCache(bool bRecursive)
		{
			// The bRecursive argument is not passed on; the base is always called with false.
			base.ClearRightCache(false);
		}

		public override bool Deletable
		{
			get
			{
				// A new object (not connected and not persisted) is deletable.
				if (!ConnectedAndPersisted)
					return true;

				// A persisted item is deletable only with the Delete right from HasDmsRight.
				bool canDelete = HasDmsRight(AccessRights.Delete);
				return canDelete;
			}
		}

		/// <summary>
		/// True when a current or original server object exists.
		/// </summary>
		public override bool ConnectedAndPersisted
		{
			get
			{
				// DmsObject takes priority: if it is set but is not an IEntityInternal,
				// OriginalDmsObject is not consulted and the result is false.
				IEntityInternal dms = null;
				if (DmsObject != null)
					dms = DmsObject as IEntityInternal;
				else if (OriginalDmsObject != null)
					dms = OriginalDmsObject as IEntityInternal;
				return (dms != null);
			}
		}
	}
}

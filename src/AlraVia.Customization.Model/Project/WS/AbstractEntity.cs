/*
 * Defines a project model item that declares its own attributes and exposes them as IEntity
 * properties. OnInitAttributes registers each attribute by a string key after the base class has
 * registered its own. The properties then read and write the attribute store through those same
 * keys. Some members return fixed values and do not use the store.
 */
using System;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project.WS
{
    public class AbstractEntity : NonEntityProjectPart, IEntity
    {
        #region Constructor
        public AbstractEntity()
        { }

        public AbstractEntity(string identifier, ModelItemState state)
            : base(identifier, state)
        { }
        #endregion

        /// <summary>
        /// The base call runs first, so the inherited attributes already exist before this type
        /// adds Identifier, DisplayName, the metadata attributes, OwnerId, Versions and EntityType
        /// to the same collection.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // Identifier and DisplayName each take a validator, which is passed as the last
            // argument.
            this.AddAttribute(attributeCollection, "Identifier", null, false,
                PersistenceMode.EnumProperty, null, false, Accessibility.ReadOnly, true, true, true,
                new AlraVia.Customization.Model.WS.IdentifierValidator());
            this.AddAttribute(attributeCollection, "DisplayName", null, false,
                PersistenceMode.EnumProperty, null, false, Accessibility.ReadOnly, true, true, true,
                new DataDict.WS.Entity.EntityDisplayNameValidator());
            
            #region Metadata
            // Metadata Attribute definitions of the WS Project
            this.AddAttribute(attributeCollection, "CreatedAt", typeof(DateTime), false,
                PersistenceMode.EnumProperty, DateTime.MinValue, false, Accessibility.Invisible, true, false, true);
            this.AddAttribute(attributeCollection, "Creator", null, false,
                PersistenceMode.EnumProperty, "", false, Accessibility.Invisible, true, false, true);
            this.AddAttribute(attributeCollection, "LastModifiedAt", typeof(DateTime), false,
                PersistenceMode.EnumProperty, DateTime.MinValue, false, Accessibility.Invisible, true, false,
                true);
            this.AddAttribute(attributeCollection, "Modifier", null, false,
                PersistenceMode.EnumProperty, "", false, Accessibility.Invisible, true, false, true);
            #endregion
                        
            // OwnerId is registered with type long and a null default, but its property is typed
            // object. Callers receive whatever value is stored, including null, without a cast.
            this.AddAttribute(attributeCollection, "OwnerId", typeof(long), false,
                PersistenceMode.EnumProperty, null, false, Accessibility.Invisible, true, false, true);

            // Versions is a collection of IEntityVersion items with explicit keys. It is persisted
            // as external keys with internal references, and the Versions property reads it back
            // through the same "Versions" key.
            this.AddGenericModelItemCollectionAttribute(attributeCollection, "Versions", typeof(IEntityVersion),
                PersistenceMode.ExternalKeysInternalReferences, ModelItemCollectionKeyMode.Explicit,
                false, false, true,
                false, Accessibility.ReadOnly, false, true, true);
            this.AddModelItemAttribute(attributeCollection, "EntityType", typeof(IEntityType),
                PersistenceMode.ExternalKeys, Accessibility.Invisible, false, false);
        }

        #region IEntity a.k.a ADKEntity
        public string DisplayName
        {
            // The "as string" cast yields null when the stored value is missing or is not a
            // string, so callers must handle a null display name.
            get { return GetAttributeValue("DisplayName") as string; }
            set { SetAttributeValue("DisplayName", value); }
        }
        public System.DateTime CreatedAt
        {
            get { return (DateTime)GetAttributeValue("CreatedAt"); }
            set { SetAttributeValue("CreatedAt", value); }
        }
        public string Creator
        {
            get { return GetAttributeValue("Creator") as string; }
            set { }
        }
        public System.DateTime LastModifiedAt
        {
            get { return (DateTime)GetAttributeValue("LastModifiedAt"); }
            set { SetAttributeValue("LastModifiedAt", value); }
        }
        public string Modifier
        {
            get { return GetAttributeValue("Modifier") as string; }
            set { }
        }
        public AlraVia.Customization.Model.DataDict.IACL ACL
        {
            get
            {
                throw new System.NotImplementedException();
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        public IACL CreateAcl()
        {
            throw new System.NotImplementedException();
        }
        public object OwnerId
        {
            get { return GetAttributeValue("OwnerId"); }
            set { SetAttributeValue("OwnerId", value); }
        }
        public IEntityType EntityType
        {
            get { throw new NotImplementedException(); }
        }
        public string EntityTypeIdentifier
        {
            // Returns the same constant for every instance. It does not read the EntityType
            // attribute.
            get { return "nordaza.dms:Entity"; }
        }
        public IModelItemCollection<IEntityVersion> Versions 
        {
            get { return GetAttributeValue("Versions") as IModelItemCollection<IEntityVersion>; }
        }
        /// <summary>
        /// Rendition members hold no state and always return null.
        /// </summary>
        public IModelItemCollection<IEntityRendition> Renditions { get { return null; } }
        public IEntityRendition OriginalRendition { get { return null; } }
        public IEntityRendition CreateRendition()
        {
            return null;
        }
        /// <summary>
        /// Grants every requested access right, since it returns true whatever accessRight is
        /// passed.
        /// </summary>
        public bool UserHasRight(AccessRights accessRight)
        {
            return true;
        }
        #endregion IEntity a.k.a ADKEntity
    }
}

using System;
using System.Collections.Generic;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;

using AlraVia.WSService;
using AlraVia.Customization.Model.WS;


namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// object holding database sizing information (used by DBSizingCalculator integration filter)
    /// </summary>
    public class DBSizingInfo : WSAbstractModelItem
    {
        private readonly string AttributeNameEntityTypeInfos        = "EntityTypeInfos";
        private readonly string AttributeNamePropertyTypeInfos      = "PropertyTypeInfos";
        private readonly string AttributeNameIsEntityTypesPreselected  = "IsEntityTypesPreselected";
        private readonly string AttributeNameDatabaseType           = "DatabaseType";

        #region constructor

        /// <summary>
        /// default constructor
        /// </summary>
        public DBSizingInfo() : base()
        {
        }


        /// <summary>
        /// initializes a new instance of the <see cref="DBSizingInfo"/> with the specified Identifier
        /// </summary>
        /// <param name="identifier">The Identifier.</param>
        public DBSizingInfo(string identifier)
            : base(identifier)
        {
        }

        #endregion constructor


        #region InitAttributes
        /// <summary>
        /// Initializes the attributes.
        /// </summary>
        /// <param name="attributeCollection">
        /// The collection of attributes to add.
        /// </param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // The base attributes must be registered first; the entries added here extend that set
            // rather than replace it.
            base.OnInitAttributes(attributeCollection);

            // Identifier is kept as a plain in-memory string so sizing items can be looked up by
            // entity or property type identifier without touching the archive.
            AbstractAttribute attr = AddAttribute(attributeCollection, "Identifier");
            attr.IsPersistent       = false;
            attr.Type               = typeof(string);

            // Both collections hold generic model items keyed by identifier, which is what lets
            // AddEntityTypeInfo and UpdatePropertyTypeInfos detect duplicates.
            AddGenericModelItemCollectionAttribute(attributeCollection, AttributeNameEntityTypeInfos, typeof(DBSizingEntityTypeInfo));
            AddGenericModelItemCollectionAttribute(attributeCollection, AttributeNamePropertyTypeInfos, typeof(DBSizingPropertyTypeInfo));

            // Sizing settings are never persistent; they live only for the duration of the sizing
            // session.
            attr = AddAttribute(attributeCollection, AttributeNameIsEntityTypesPreselected);
            attr.IsPersistent       = false;
            attr.Type               = typeof(bool);
            attr.InitialValue       = false;

            attr = AddAttribute(attributeCollection, AttributeNameDatabaseType);
            attr.IsPersistent       = false;
            attr.Type               = typeof(DatabaseType);
            // New sizing sessions start with SQLServer as the target database until the user picks
            // another type.
            attr.InitialValue       = DatabaseType.SQLServer;
        }
        #endregion InitAttributes


        #region public properties

        /// <summary>
        /// Gets the entity type infos.
        /// </summary>
        /// <value>The entity type infos.</value>
        public IModelItemCollection<DBSizingEntityTypeInfo> EntityTypeInfos
        {
            get
            {
                return GetAttributeValue(AttributeNameEntityTypeInfos) as IModelItemCollection<DBSizingEntityTypeInfo>;
            }
        }


        /// <summary>
        /// Gets the property type infos.
        /// </summary>
        /// <value>The property type infos.</value>
        public IModelItemCollection<DBSizingPropertyTypeInfo> PropertyTypeInfos
        {
            get
            {
                return GetAttributeValue(AttributeNamePropertyTypeInfos) as IModelItemCollection<DBSizingPropertyTypeInfo>;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether this instance is entity types preselected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is entity types preselected; otherwise, <c>false</c>.
        /// </value>
        public bool IsEntityTypesPreselected
        {
            get
            {
                return (bool)GetAttributeValue(AttributeNameIsEntityTypesPreselected);
            }
            set
            {
                SetAttributeValue(AttributeNameIsEntityTypesPreselected, value);
            }
        }


        /// <summary>
        /// Gets or sets the type of the database.
        /// </summary>
        /// <value>The type of the database.</value>
        public DatabaseType DatabaseType
        {
            get
            {
                return (DatabaseType)GetAttributeValue(AttributeNameDatabaseType);
            }
            set
            {
                SetAttributeValue(AttributeNameDatabaseType, value);
            }
        }

        #endregion public properties


        #region public methods

        /// <summary>
        /// Adds the entity type info.
        /// </summary>
        /// <param name="entityType">Type of the entity.</param>
        public void AddEntityTypeInfo( IEntityType entityType )
        {
            // Adding the same entity type twice is a no-op: an existing info with that identifier
            // is kept unchanged, including any counts the user already edited.
            DBSizingEntityTypeInfo entityTypeInfo = EntityTypeInfos.GetItemByIdentifier( entityType.Identifier ) as DBSizingEntityTypeInfo;

            if (null == entityTypeInfo)
            {
                entityTypeInfo = new DBSizingEntityTypeInfo(entityType.Identifier);
                entityTypeInfo.ReferencedEntityType = entityType;

                // A type that is not versionable can only ever have one version, so the version
                // estimate is pinned to 1.
                if (false == entityType.IsVersionable) entityTypeInfo.VersionCount = 1;
                // Types that cannot carry content have no renditions or components, so both
                // estimates are forced to 0.
                if (false == entityType.CanHaveContent)
                {
                    entityTypeInfo.RenditionCount = 0;
                    entityTypeInfo.ComponentCount = 0;
                }

                // Add is followed by OnAdded so listeners on the collection see the new item;
                // calling only Add would leave views out of date.
                EntityTypeInfos.Add(entityTypeInfo);
                EntityTypeInfos.OnAdded(entityTypeInfo);
            }
        }


        /// <summary>
        /// Removes the type of the entity info.
        /// </summary>
        /// <param name="entityType">Type of the entity.</param>
        public void RemoveEntityTypeInfo( IEntityType entityType )
        {
            // Removing a type that was never added finds nothing and does nothing.
            DBSizingEntityTypeInfo entityTypeInfo = EntityTypeInfos.GetItemByIdentifier(entityType.Identifier) as DBSizingEntityTypeInfo;
            if (null != entityTypeInfo)
            {
                EntityTypeInfos.Remove(entityTypeInfo);
                EntityTypeInfos.OnRemoved(entityTypeInfo);
            }
        }

        
        /// <summary>
        /// Updates the property type infos.
        /// </summary>
        public void UpdatePropertyTypeInfos()
        {
            // remove and reinitialize all property type infos
            List<DBSizingPropertyTypeInfo> removeList = new List<DBSizingPropertyTypeInfo>();
            // Items are copied to a separate list first because removing from PropertyTypeInfos
            // while enumerating it would invalidate the enumerator.
            foreach (DBSizingPropertyTypeInfo propertyTypeInfo in PropertyTypeInfos)
            {
                removeList.Add(propertyTypeInfo);
            }
            foreach (DBSizingPropertyTypeInfo propertyTypeInfo in removeList)
            {
                // Every property info is discarded, so user-entered averages are lost on each
                // update and rebuilt from the type definitions.
                PropertyTypeInfos.Remove(propertyTypeInfo);
                PropertyTypeInfos.OnRemoved(propertyTypeInfo);
            }

            // add all primitive fields from entity types
            foreach (DBSizingEntityTypeInfo entityTypeInfo in EntityTypeInfos)
            {
                // ReferencedEntityType is set in AddEntityTypeInfo; an info created any other way
                // without it would fail here.
                IEntityType entityType = entityTypeInfo.ReferencedEntityType;

                foreach (IPrimitiveDescriptor primitiveDescriptor in entityType.PrimitiveDescriptors)
                {
                    IPropertyType primitiveType = primitiveDescriptor.PropertyType;
                    // System properties are excluded from sizing; only customer-defined primitives
                    // get an entry.
                    if (!primitiveType.IsSystemType)
                    {
                        // first check if already in the PropertyTypeInfos...
                        if (null == PropertyTypeInfos.GetItemByIdentifier(primitiveType.Identifier))
                        {
                            DBSizingPropertyTypeInfo propertyTypeInfo = new DBSizingPropertyTypeInfo(primitiveType.Identifier);
                            propertyTypeInfo.PrimitiveType = primitiveDescriptor.PropertyType as IPrimitiveType;
                            // For strings and binary data the declared precision serves as the
                            // initial average length, e.g. a String of precision 255 starts at
                            // 255.
                            if ( (DataType.String == propertyTypeInfo.PrimitiveType.DataType) ||                            
                                (DataType.BinaryData == propertyTypeInfo.PrimitiveType.DataType) )
                            {
                                propertyTypeInfo.AverageStringLength =
                                    propertyTypeInfo.PrimitiveType.Precision;
                            }
                            // Multivalue properties start with an assumed average of 5 values;
                            // single-value ones stay at 0.
                            if( propertyTypeInfo.PrimitiveType.IsMultivalue )
                            {
                                propertyTypeInfo.AverageValueCount = 5;
                            }

                            PropertyTypeInfos.Add(propertyTypeInfo);
                            PropertyTypeInfos.OnAdded(propertyTypeInfo);
                        }
                    }
                }
            }
        }


        #endregion public methods
    }
}

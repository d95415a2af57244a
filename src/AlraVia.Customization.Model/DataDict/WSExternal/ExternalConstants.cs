namespace AlraVia.Customization.Model.DataDict.WSExternal
{
	/// <summary>
	/// Data dictionary constants (external new).
	/// </summary>
	public class ExternalConstants
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public ExternalConstants()
		{
		}

		#region Xml names
		/// <summary>
		/// <see cref="ExternalConstants"/> for all data model wrapper classes.
		/// </summary>
		public class XmlNames
		{
			#region XML node and attribute names.
			/// <summary>
			/// XML attribute names of the identifier and display name.
			/// </summary>
			public const string AttrIdentifier = "identifier";
			public const string AttrDisplayName = "displayname";

			/// <summary>
			/// Node name for the data model element, used to store data model information.
			/// </summary>
			public const string NodeDDO = "DDO";

			/// <summary>
			/// Node name for the repository element
			/// </summary>
			public const string NodeRepository = "Repositories/Repository";

			/// <summary>
			/// Attribute name of the repository identifier
			/// </summary>
			public const string AttrRepositoryIdentifier = "identifier";

			/// <summary>
			/// Attribute name of the repository provider
			/// </summary>
			public const string AttrRepositoryProvider = "provider";

			/// <summary>
			/// Attribute name of the repository generated flag
			/// </summary>
			public const string AttrRepositoryGenerated = "generated";

			/// <summary>
			/// Node name for the ExternalConnectionParameter element
			/// </summary>
			public const string NodeConnectionParameter = "Connection/KeyValue";
			/// <summary>
			/// Attribute holding the connection parameter name, which is also its HashKey.
			/// </summary>
			public const string AttrConnectionParameterName = "key";
			/// <summary>
			/// Attribute holding the connection parameter value.
			/// </summary>
			public const string AttrConnectionParameterValue = "value";

			/// <summary>
			/// Node name for the ExternalDataDictionary element
			/// </summary>
			public const string NodeDataDictionary = "DataDictionaries/DataDictionary";

			/// <summary>
			/// Attribute name of the repository identifier this data dictionary belongs to
			/// </summary>
			public const string AttrRepository = "repository";

			/// <summary>
			/// Node name for the ExternalItemType element
			/// </summary>
			public const string NodeItemType = "ItemTypes/ItemType";

			/// <summary>
			/// Attribute name of the server name
			/// </summary>
			public const string AttrServerName = "server";

			/// <summary>
			/// Attribute name of the user name
			/// </summary>
			public const string AttrUserName = "user";

			/// <summary>
			/// Attribute name of the password
			/// </summary>
			public const string AttrPassword = "password";

			/// <summary>
			/// Attribute name of the database name
			/// </summary>
			public const string AttrDatabaseName = "database";

			/// <summary>
			/// Attribute name of the URL
			/// </summary>
			public const string AttrUrl = "url";

			/// <summary>
			/// Attribute name of the driver
			/// </summary>
			public const string AttrDriver = "driver";

			/// <summary>
			/// Attribute name of the connection string
			/// </summary>
			public const string AttrConnectString = "connectstring";

			/// <summary>
			/// Attribute name of the dialect
			/// </summary>
			public const string AttrDialect = "dialect";

			/// <summary>
			/// Attribute name of the data source
			/// </summary>
			public const string AttrDataSource = "datasource";

			/// <summary>
			/// Attribute value of the dialect (Oracle)
			/// </summary>
			public const string AttrDialectValueOracle = "Oracle";

			/// <summary>
			/// Attribute value of the dialect (SQL Server)
			/// </summary>
			public const string AttrDialectValueSQLServer = "SQLServer";

			/// <summary>
			/// Attribute value of the dialect (other)
			/// </summary>
			public const string AttrDialectValueOther = "Other";

			/// <summary>
			/// Attribute name of the archive identifier 
			/// </summary>
			public const string AttrArchiveId = "archiveId";

			/// <summary>
			/// Is field mandatory
			/// </summary>
			public const string AttrIsMandatory = "mandatory";

			/// <summary>
			/// Attribute name of the default value
			/// </summary>
			public const string AttrDefaultValue = "defaultvalue";

			/// <summary>
			/// Attribute name of the precision
			/// </summary>
			public const string AttrPrecision = "precision";

			/// <summary>
			/// Attribute name of the scale
			/// </summary>
			public const string AttrScale = "scale";

			/// <summary>
			/// Attribute name of the data type
			/// </summary>
			public const string AttrDataType = "datatype";

			/// <summary>
			/// Attribute name of the unit type
			/// </summary>
			public const string AttrUnit = "unit";

			/// <summary>
			/// Attribute name of case sensitivity search flg
			/// </summary>
			public const string AttrIsCaseSensitiveSearchable = "casesensitive";

			/// <summary>
			/// Attribute name of the is multi value flag
			/// </summary>
			public const string AttrIsMultivalue = "multivalue";

			/// <summary>
			/// Attribute name of the to OneFlag 
			/// </summary>
			public const string AttrToOne = "toOne";

			/// <summary>
			/// Attribute name of the versioning behavior attribute.
			/// </summary>
			public const string AttrVersioningBehaviour = "versioningBehaviour";

			/// <summary>
			/// Attribute name of the accessibility property.
			/// </summary>
			public const string AttrAccessibility = "accessibility";

			//=== External new ===

			//node name for the PrimitiveDescriptor element
			public const string NodePrimitiveDescriptor = "PrimitiveDescriptors/PrimitiveDescriptor";

			//node name for the DataType for PrimitiveDescriptor
			public const string NodePrimitiveType = "PrimitiveType";

			//attribute name of the locale
			public const string AttrLanguage = "language";

			//node name for the locales of the name of IPrimitiveDescriptor/IItemType/IPropertyType/IPropertyGroup/IRepository
			public const string NodeShortDisplayName = "ShortDisplayName/Locale";

			//node name for the locales of the long name of IPrimitiveDescriptor/IItemType/IPropertyType/IPropertyGroup/IRepository
			public const string NodeLongDisplayName = "LongDisplayName/Locale";

			//node name for the locales of the description of IPrimitiveDescriptor/IItemType/IPropertyType/IPropertyGroup/IRepository
			public const string NodeDescription = "Description/Locale";

			//attribute name of the key
			public const string AttrKey = "key";

			//attribute name of the value
			public const string AttrValue = "value";

			//node name for the RepositoryData element
			public const string NodeRepositoryData = "RepositoryData/KeyValue";

			//attribute name of the column name in table
			public const string AttrRepositoryDataValueColumn = "column";

			//attribute name of the table name in database
			public const string AttrRepositoryDataValueTable = "table";

			//attribute name of the schema name in database
			public const string AttrRepositoryDataValueSchema = "schema";

			//attribute name of the table type
			public const string AttrRepositoryDataValueTableType = "tabletype";

			//attribute name of the IndexType
			public const string AttrIndexType = "indexType";

			//node name for the IndexDefinitions element
			public const string NodeIndexDefinition = "IndexDefinitions/IndexDefinition";

			//attribute name of the IndexDefinition.sortOrder
			public const string AttrSortOrder = "sortdirection";

			//node name for the IndexPropertyDescriptor element
			public const string NodeIndexPropertyDescriptor = "IndexPropertyDescriptor";

			//attribute name of the PropertyType.isPrimaryKey
			public const string AttrIsPrimaryKey = "isPrimaryKey";

			//node name for the RelationType element
			public const string NodeRelationType = "RelationType";

			//node name for the PropertyMapping element
			public const string NodePropertyMapping = "PropertyMappings/PropertyMapping";
			/// <summary>
			/// Node name for the PropertyTypeRef element inside a PropertyMapping.
			/// </summary>
			public const string NodePropertyTypeRef = "PropertyTypeRef";

			//node name for the ItemTypeRef element
			public const string NodeItemTypeRef = "ItemTypeRef";

			//node name for the RelationDescriptor element
			public const string NodeRelationDescriptor = "RelationDescriptors/RelationDescriptor";

			//attribute name of the DocModelerVersion
			public const string AttrDocModelerVersion = "docModVersion";

			//attribute name of the DocModelerOldVersionsReadAllowed
			public const string AttrDocModelerOldVersionsReadAllowed = "docModOldVersionsReadAllowed";

			//attribute name of the DocModelerOldVersionsWriteAllowed
			public const string AttrDocModelerOldVersionsWriteAllowed = "docModOldVersionsWriteAllowed";
			#endregion
		}
		#endregion

		#region Provider names
		/// <summary>
		/// Provider names used as values of AttrRepositoryProvider.
		/// </summary>
		public class ProviderNames
		{
			public const string Hibernate = "Hibernate";
		}
		#endregion
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Xml;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
	/// <summary>
	/// Represents an external entity type descriptor.
	/// </summary>
	public class ExternalEntityType : XmlModelItem, IEntityType
	{
		/// <summary>
		/// Initializes a new instance of the Type class.
		/// </summary>
		public ExternalEntityType() : base("ItemTypes/ItemType")
		{
			// Empty.
		}

		/// <summary>
		/// Initializes a new instance of the Type class.
		/// </summary>
		/// <param name="nodeName">Name of the type element XML node. The name has to be passed along from the Init method in order to support inheritance.</param>
		/// <param name="node">The XML node that represents the model item.</param>
		public ExternalEntityType(string nodeName, XmlNode node) : base(nodeName, node)
		{
			//  Empty.
		}

		/// <summary>
		/// Initializes a new instance of the Type class.
		/// </summary>
		/// <param name="node">The XML node that represents the model item.</param>
		public ExternalEntityType(XmlNode node) : base("ItemTypes/ItemType", node)
		{
			//  Empty.
		}

		/// <summary>
		/// Called to initialize custom attributes. This method must be overridden by derived model item classes
		/// that implement custom attributes.
		/// </summary>
		/// <param name="attributeCollection">The collection to which the custom attributes are to be added.</param>
		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);
			GenericModelItemAttributeValidator validator = null;

			AbstractAttribute attribute = AddXmlAttribute(attributeCollection, "Identifier", "identifier");
			attribute.Accessibility    = Accessibility.ReadOnly;
			attribute.IsPersistent     = true;
			attribute.InitialValue     = "";
			attribute.Validator        = new ExternalEntityTypeIdentifierValidator();

			attribute               = AddXmlAttribute(attributeCollection, "DisplayName", "displayname");
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.IsPersistent  = true;
			// The placeholder keeps the display name in a form that
			// ExtractEntityTypeParentIdentifier can parse before a real name is assigned.
			attribute.InitialValue  = "[ddo.property:DisplayName]"; //This is a filler value so that ExtractEntityTypeParentIdentifier will work; do not localize.

			attribute              = AddXmlAttribute(attributeCollection, "ShortDisplayName", null);
			attribute.IsPersistent = true;
			attribute.InitialValue = "";
			validator = new GenericModelItemAttributeValidator(); //Validates leading and trailing whites in short and long display names
			// For example "A" and "A b" are valid, while " A" and "A " are rejected; the
			// single-character branch is needed because the last branch requires at least two
			// characters.
			validator.RegularExpression = "(^$)|(^\\S$)|(^[\\S].*[\\S]$)"; //A valid string is either empty, or has no leading and trailing whites; do not localize.
			validator.RegularExpressionMessage = DorraTecWS.GetString("Type.Validate.ShortNameAndLongNameLeadingTrailingWhites");
			attribute.Validator = validator;

			AddGenericXmlModelItemCollection(attributeCollection, "ShortDisplayNameEx", "ShortDisplayName/Locale", typeof(ILocaleString),
				"ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalShortDisplayNameLocaleString", ModelItemCollectionKeyMode.Custom,
				/*allowNullOrEmptyIdentifier*/ false, /*persistEmptyCollection*/ false);

			attribute              = AddXmlAttribute(attributeCollection, "LongDisplayName", null);
			attribute.IsPersistent = true;
			attribute.InitialValue = "";
			validator = new GenericModelItemAttributeValidator(); //Validates leading and trailing whites in short and long display names
			// Same rule as the short display name: empty, or no white space at either end.
			validator.RegularExpression = "(^$)|(^\\S$)|(^[\\S].*[\\S]$)"; //A valid string is either empty, or has no leading and trailing whites; do not localize.
			validator.RegularExpressionMessage = DorraTecWS.GetString("Type.Validate.ShortNameAndLongNameLeadingTrailingWhites");
			attribute.Validator = validator;

			AddGenericXmlModelItemCollection(attributeCollection, "LongDisplayNameEx", "LongDisplayName/Locale", typeof(ILocaleString),
				"ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalLongDisplayNameLocaleString", ModelItemCollectionKeyMode.Custom,
				/*allowNullOrEmptyIdentifier*/ false, /*persistEmptyCollection*/ false);

			attribute              = AddXmlAttribute(attributeCollection, "Description", null);
			attribute.IsPersistent = true;
			attribute.InitialValue = "";

			// Descriptions are keyed by identifier, while the short and long display name locales
			// use the custom key mode.
			AddGenericXmlModelItemCollection(attributeCollection, "DescriptionEx", "Description/Locale", typeof(ILocaleString),
				"ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalDescriptionLocaleString", ModelItemCollectionKeyMode.Identifier,
				/*allowNullOrEmptyIdentifier*/ false, /*persistEmptyCollection*/ false);

            // Descriptor and index collections are written out even when empty, unlike the locale
            // and repository data collections.
            AddGenericXmlModelItemCollection(attributeCollection, "PrimitiveDescriptors", "PrimitiveDescriptors/PrimitiveDescriptor", typeof(IPrimitiveDescriptor),
				"ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalPrimitiveDescriptor", ModelItemCollectionKeyMode.Identifier,
				/*allowNullOrEmptyIdentifier*/ false, /*persistEmptyCollection*/ true);

			AddGenericXmlModelItemCollection(attributeCollection, "RelationDescriptors", "RelationDescriptors/RelationDescriptor", typeof(IRelationDescriptor),
				"ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalRelationDescriptor", ModelItemCollectionKeyMode.Identifier,
				/*allowNullOrEmptyIdentifier*/ false, /*persistEmptyCollection*/ true);

			AddGenericXmlModelItemCollection(attributeCollection, "IndexDefinitions", "IndexDefinitions/IndexDefinition", typeof(IIndexDefinition),
				"ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalIndexDefinition", ModelItemCollectionKeyMode.Identifier,
				/*allowNullOrEmptyIdentifier*/ false, /*persistEmptyCollection*/ true);

            AddGenericXmlModelItemCollection(attributeCollection, "RepositoryDataItems", "RepositoryData/KeyValue", typeof(ExternalRepositoryDataItem),
                "ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalRepositoryDataItem", ModelItemCollectionKeyMode.Identifier,
                /*allowNullOrEmptyIdentifier*/ false, /*persistEmptyCollection*/ false);
		}

		/// <summary>
		/// Gets the source text for this entity type (the external data dictionary display name).
		/// </summary>
		public string SourceText
		{
			get
			{
				return ExternalDataDictionariesUtil.ExtractExternalDataDictionaryDisplayName(this.Identifier, /*addIdentifierPrefix*/ false);
			}
		}

		/// <summary>
		/// Gets or sets the display identifier that can be bound to the property grid.
		/// </summary>
        public override string DisplayIdentifier
        {
            get
            {
                return ExternalDataDictionariesUtil.ExtractExternalEntityTypeDisplayIdentifier(this.Identifier);
            }
            set
            {
                string externalDataDictionaryDisplayName = ExternalDataDictionariesUtil.ExtractExternalDataDictionaryDisplayName(this.Identifier, /*addIdentifierPrefix*/ false);
                // Setting the display identifier keeps the existing data dictionary prefix and
                // replaces only the entity type part of the identifier.
                this.Identifier = ExternalDataDictionariesUtil.CreateEntityTypeIdentifier(externalDataDictionaryDisplayName, value);
            }
        }

		/// <summary>
		/// Gets the identifier of the entity type this item inherits from (super type).
		/// </summary>
		public string EntityTypeIdentifier
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the parent external database DDO. Could return null if the parent has not yet been initialized.
		/// </summary>
		public IExternalDatabaseDataDictionary ExternalDatabaseDataDictionary
		{
			get
			{
				IExternalDatabaseDataDictionary result = null;

				// The walk climbs a fixed chain: collection, ExternalDataDictionary, collection,
				// ExternalDDO, and then its parent. Any link that is missing or of another type
				// ends with null.
				IModelItemCollection parentCollection = ParentItem as IModelItemCollection;
				if (parentCollection != null)
				{
					ExternalDataDictionary externalDataDictionary = parentCollection.ParentItem as ExternalDataDictionary;
					if (externalDataDictionary != null)
					{
						parentCollection = externalDataDictionary.ParentItem as IModelItemCollection;
						if (parentCollection != null)
						{
							ExternalDDO externalDDO = parentCollection.ParentItem as ExternalDDO;
							if (externalDDO != null)
							{
								result = externalDDO.ParentItem as IExternalDatabaseDataDictionary;
							}
						}
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Gets the source/origin of this model item.This is needed for the property grid and designer to decide on writability.
		/// </summary>
		public override SourceType SourceType
		{
			get
			{
				return SourceType.External;
			}
		}

		/// <summary>
		/// This method must be overridden by derived classes to read the attribute value from the source on demand for source
		/// attributes included in the representation. If the source attributes are all immutable, the relation with
		/// the representation breaks and changing the representation will not adjust the source - applies also the other
		/// way around.
		/// The advantage of live representations is that the source is always up-to-date, while the disadvantage is that
		/// XML serialization will not work, which is the typical approach for reading configurations from the file system.
		/// </summary>
		/// <param name="modelItemAttribute">The attribute to read an override the value from.</param>
		/// <param name="modelItemCollection">The collection to which the attribute belongs.</param>
		/// <param name="readAttributeValueMode">Read mode; used to determine if live data is to be read from the underlying
		/// system, for example. For general use (i.e. leaving this parameter out), attributes are always read, leaving
		/// processing to the attribute value semantic attribute. Note that overriding the read attribute method without
		/// overriding the read attribute value method will effectively cause the default and the attribute value
		/// semanticattributes to be ignored.</param>
		/// <returns>The attribute value. If null is being returned, the method in ModelItem is called, which will then
		/// do the lookup in the respective source semantic attribute.</returns>
		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			// This method is executed when the attributes are enumerated, but not necessarily for each and every attribute.

            object value = null;
            switch (modelItemAttribute.SourceName)
            {
                case "ShortDisplayName":
                    {
                        LocalizedString localizedString = this.ShortDisplayNameEx;
                        if (localizedString != null)
                        {
                            // The value shown is the text for the current UI language; if no
                            // localized string exists, the value stays null and the base lookup is
                            // used.
                            value = localizedString.GetString(LocalizedString.GetCurrentLanguageName());
                        }
                    }
                    break;
                case "LongDisplayName":
                    {
                        LocalizedString localizedString = this.LongDisplayNameEx;
                        if (localizedString != null)
                        {
                            value = localizedString.GetString(LocalizedString.GetCurrentLanguageName());
                        }
                    }
                    break;
                case "Description":
                    {
                        LocalizedString localizedString = this.DescriptionEx;
                        if (localizedString != null)
                        {
                            value = localizedString.GetString(LocalizedString.GetCurrentLanguageName());
                        }
                    }
                    break;
                case "PrimitiveDescriptors/PrimitiveDescriptor":
                    value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    // The core property types are merged in only after the base read has filled
                    // the PrimitiveDescriptors collection; before that, the identifier lookup in
                    // AddCorePropertyTypes would find nothing and duplicates could follow.
                    this.AddCorePropertyTypes(); //Include the core properties after the PrimitiveDescriptor collection has been populated.
                    break;
                default:
                    value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

			return value;
		}

		/// <summary>
		/// This method must be overridden by derived classes to place back overridden attribute values into the persistent store for source
		/// attributes included in the representation. If the source attributes are all immutable, the relation with
		/// the representation breaks and changing the representation will not adjust the source - applies also the other
		/// way around.
		/// The advantage of live representations is that the source is always up-to-date, while the disadvantage is that
		/// XML serialization will not work, which is the typical approach for reading configurations from the file system.
		/// </summary>
		/// <param name="modelItemAttribute">The attribute to write the value to.</param>
		/// <param name="value">The value to write.</param>
		protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
		{
			if (modelItemAttribute.SourceName == "ShortDisplayName")
			{
				// The setter reads the whole localized set, changes only the current language, and
				// writes the set back, so the other languages are kept.
				LocalizedString localizedString = this.ShortDisplayNameEx;
                localizedString.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
                this.ShortDisplayNameEx = localizedString;
			}
			else if (modelItemAttribute.SourceName == "LongDisplayName")
			{
				LocalizedString localizedString = this.LongDisplayNameEx;
                localizedString.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
                this.LongDisplayNameEx = localizedString;
			}
			else if (modelItemAttribute.SourceName == "Description")
			{
				LocalizedString localizedString = this.DescriptionEx;
                localizedString.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
                this.DescriptionEx = localizedString;
			}
			else
			{
				base.OnWriteAttributeValueToSource(modelItemAttribute, value);
			}
		}

		/// <summary>
		/// Returns the model items that have a reference to this model item. The model items are determined from the
		/// containing project structure, so this method won't work for purely persistent models. By default, this method
		/// returns null if there are no referencing model items. This method must be overridden by derived classes
		/// to realize connection-type specific implementations.
		/// </summary>
		/// <param name="ignoreProjectDependencies">Indicates if combinations of model items and project should be ignored.
		/// For example, an entity type imported both into project A and project B and used in different relations
		/// in project A and B will show up as two referencing model items, even if project B
		/// is not actually referring to project A.
		/// Represents the 'ignoreProjectDependencies' flag in IModel.CompileModelItemRemovalImpact (PCM) that controls
		/// whether inter-project dependencies are being determined or not.</param>
		/// <returns>A collection of model item that are referencing this model item, or null if this model item
		/// is not referenced from anywhere.</returns>
		public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
		{
			// The collection is keyed by identifier, and the method returns it even when it is
			// empty, never null.
			IModelItemCollection<IModelItem> modelItems = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.Identifier, true);

			//We need to interate through all the external entity types in the project structure
			IModelItemCollection referencingItemCollections = ParentItem as IModelItemCollection;

			// The parent collection holds the sibling entity types of this data dictionary, and
			// this entity type is among them, so self-relations are found here too.
			foreach (IEntityType entityType in referencingItemCollections)//all the external entity types
			{
				foreach (IRelationDescriptor relationDescriptor in entityType.RelationDescriptors)
				{
					IRelationType relationType = relationDescriptor.PropertyType as IRelationType;
					if (relationType.TargetEntityType != null && relationType.TargetEntityType.Identifier == this.Identifier)
					{
						modelItems.Add(relationType);
						// One matching relation is enough to record the referencing entity type's
						// relation, so the scan moves on to the next entity type.
						break;
					}
				}
			}

			//we need to iterate all the projects to find if the external entity types are being used.
			foreach (IProject project in CustomizationModel.GetModel().Projects)
			{
				bool foundExternalEntityType = false;
				foreach (IProjectExternalDataDictionary externalDataDictionary in project.ProjectExternalDataDictionaries)
				{
					// A project counts only if it imports this entity type's external data
					// dictionary and also lists this entity type's full identifier among its
					// project entity types.
					if (externalDataDictionary.DisplayIdentifier == this.SourceText)
					{
						foreach (IProjectEntityType projectEntityType in project.ProjectEntityTypes)
						{
							if (projectEntityType.Identifier == this.Identifier)
							{
								modelItems.Add(project);
								foundExternalEntityType = true;
								break;
							}
						}
					}

					// Each project is added at most once, even if it lists the same data
					// dictionary more than once.
					if (foundExternalEntityType)
					{
						break;
					}
				}
			}

			return modelItems;
		}

		/// <summary>
		/// Gets the type text for a model item - for example 'Document' for EntityType/DocumentType
		/// </summary>
		public override string TypeText
		{
			get
			{
				return DorraTec.GetString("DisplayType.ExternalEntityType");
			}
		}

		public override string ToString()
		{
			return this.DisplayIdentifier;
		}

		public string DisplayName
		{
			get
			{
				return (string)this.GetAttributeValue("DisplayName");
			}
			set
			{
				this.SetAttributeValue("DisplayName", value);
			}
		}

		#region IEntity Members

		public System.DateTime CreatedAt
		{
			get
			{
				return new DateTime();
			}
			set
			{
				//Nothing.
			}
		}

		public string Creator
		{
			get
			{
				return "";
			}
		}

		public System.DateTime LastModifiedAt
		{
			get
			{
				return new DateTime();
			}
			set
			{
				//Nothing.
			}
		}

		public string Modifier
		{
			get
			{
				return "";
			}
		}

		public IACL ACL
		{
			get
			{
				return null;
			}
			set
			{
				//Nothing.
			}
		}

		public IACL CreateAcl()
		{
			return null;
		}

		public object OwnerId
		{
			get
			{
				return null;
			}
			set
			{
				//Nothing
			}
		}

		public IEntityType EntityType
		{
			get
			{
				return null;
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

		#endregion

		#region ILocalizables Members

		public string ShortDisplayName
		{
			get
			{
				return ExternalLocaleString.GetLocalizableText(this, "ShortDisplayNameEx");
			}
			set
			{
				ExternalLocaleString.SetLocalizableText(this, "ShortDisplayName", "ShortDisplayNameEx", value);
			}
		}

		public string LongDisplayName
		{
			get
			{
				return ExternalLocaleString.GetLocalizableText(this, "LongDisplayNameEx");
			}
			set
			{
				ExternalLocaleString.SetLocalizableText(this, "LongDisplayName", "LongDisplayNameEx", value);
			}
		}

		public string Description
		{
			get
			{
				return ExternalLocaleString.GetLocalizableText(this, "DescriptionEx");
			}
			set
			{
				ExternalLocaleString.SetLocalizableText(this, "Description", "DescriptionEx", value);
			}
		}

		public LocalizedString ShortDisplayNameEx
		{
			get
			{
				//Convert <Globalization><Locale> items to LocalizedStrings
				IModelItemCollection<ILocaleString> localeStrings = this.GetAttributeValue("ShortDisplayNameEx") as IModelItemCollection<ILocaleString>;
				LocalizedString localizedString = ExternalLocaleString.ConvertToLocalizedString(localeStrings);
				return localizedString;
			}
			set
			{
				//Convert <Globalization><Locale> items to LocalizedStrings
				IModelItemCollection<ILocaleString> localeStrings = this.GetAttributeValue("ShortDisplayNameEx") as IModelItemCollection<ILocaleString>;
				ExternalShortDisplayNameLocaleString.UpdateExternalLocaleStrings(localeStrings, value);
			}
		}

		public LocalizedString LongDisplayNameEx
		{
			get
			{
				//Convert <Globalization><Locale> items to LocalizedStrings
				IModelItemCollection<ILocaleString> localeStrings = this.GetAttributeValue("LongDisplayNameEx") as IModelItemCollection<ILocaleString>;
				LocalizedString localizedString = ExternalLocaleString.ConvertToLocalizedString(localeStrings);
				return localizedString;
			}
			set
			{
				//Convert <Globalization><Locale> items to LocalizedStrings
				IModelItemCollection<ILocaleString> localeStrings = this.GetAttributeValue("LongDisplayNameEx") as IModelItemCollection<ILocaleString>;
				ExternalLongDisplayNameLocaleString.UpdateExternalLocaleStrings(localeStrings, value);
			}
		}

		public LocalizedString DescriptionEx
		{
			get
			{
				//Convert <Globalization><Locale> items to LocalizedStrings
				IModelItemCollection<ILocaleString> localeStrings = this.GetAttributeValue("DescriptionEx") as IModelItemCollection<ILocaleString>;
				LocalizedString localizedString = ExternalLocaleString.ConvertToLocalizedString(localeStrings);
				return localizedString;
			}
			set
			{
				//Convert <Globalization><Locale> items to LocalizedStrings
				IModelItemCollection<ILocaleString> localeStrings = this.GetAttributeValue("DescriptionEx") as IModelItemCollection<ILocaleString>;
				ExternalDescriptionLocaleString.UpdateExternalLocaleStrings(localeStrings, value);
			}
		}
		#endregion

		#region IType Members

		public IEntityType SuperEntityType
		{
			get
			{
				return null;
			}
			set
			{
				//Nothing.
			}
		}

		#endregion

		#region IEntityType Members

		public IACL DefaultACL
		{
			get
			{
				return null;
			}
			set
			{
				//Nothing.
			}
		}

		public IACL CreateAclFromDefaultAcl()
		{
			return null;
		}

		public string DefaultArchive
		{
			get
			{
				return "";
			}
			set
			{
				//Nothing.
			}
		}

		public bool IsFinal
		{
			get
			{
				return true;
			}
			set
			{
				//Nothing.
			}
		}

		public bool IsVersionable
		{
			get
			{
				return false;
			}
			set
			{
				//Nothing.
			}
		}

		public string DefaultRenditionFormat
		{
			get
			{
				return "";
			}
			set
			{
				//Nothing.
			}
		}

		public DefaultDelivery DefaultDelivery
		{
			get
			{
				return DefaultDelivery.Content;
			}
			set
			{
				//Nothing.
			}
		}

		public bool CanHaveContent
		{
			get
			{
				return false;
			}
			set
			{
				//Nothing.
			}
		}

		public object RetentionPeriod
		{
			get
			{
				return null;
			}
			set
			{
				//Nothing.
			}
		}

		public string DefaultRecordsManagementClassName
		{
			get
			{
				return "";
			}
			set
			{
				//Nothing.
			}
		}

		public bool IsBurningDisabled
		{
			get
			{
				return false;
			}
			set
			{
				//Nothing.
			}
		}

		public string PartitionClass
		{
			get
			{
				return null;
			}
			set
			{
				//Nothing
			}
		}

		public IWatermark Watermark
		{
			get
			{
				return null;
			}
			set
			{
				//Nothing.
			}
		}

		public IWatermark CreateWatermark()
		{
			return null;
		}

		public AnnotationRendition AnnotationRendition
		{
			get
			{
				return AnnotationRendition.None;
			}
			set
			{
				//Nothing.
			}
		}

		public IAuditRecordEvents AuditRecordEvents
		{
			get
			{
				return null;
			}
			set
			{
				//Nothing.
			}
		}

		public IAuditRecordEvents CreateAuditRecordEvents()
		{
			return null;
		}

		public long AuditContextEvents
		{
			get
			{
				return 0;
			}
			set
			{
				//Nothing.
			}
		}

		public long AuditPDMSEvents
		{
			get
			{
				return 0;
			}
			set
			{
				//Nothing.
			}
		}

		public IModelItemCollection<IIndexDefinition> IndexDefinitions
		{
			get
			{
				return this.GetAttributeValue("IndexDefinitions") as IModelItemCollection<IIndexDefinition>;
			}
		}

		public IIndexDefinition CreateIndexDefinition(string identifier)
		{
			IIndexDefinition result = new ExternalIndexDefinition();
			result.Identifier = identifier;
			return result;
		}

		public IModelItemCollection<IPrimitiveDescriptor> PrimitiveDescriptors
		{
			get
			{
				return this.GetAttributeValue("PrimitiveDescriptors") as IModelItemCollection<IPrimitiveDescriptor>;
			}
		}

        public IPrimitiveDescriptor CreatePrimitiveDescriptor(IPrimitiveType primitiveType)
		{
			IPrimitiveDescriptor result = new ExternalPrimitiveDescriptor();                                       
            // The new descriptor is marked New, and the primitiveType argument plays no part here.
            result.State = ModelItemState.New;
			return result;
		}

		public IModelItemCollection<IRelationDescriptor> RelationDescriptors
		{
			get
			{
				return this.GetAttributeValue("RelationDescriptors") as IModelItemCollection<IRelationDescriptor>;
			}
		}

		public IRelationDescriptor CreateRelationDescriptor(IRelationType relationType)
		{
			return null;
		}

		public IModelItemCollection<IFilter> Filters
		{
			get
			{
				return null;
			}
		}

		public IFilter CreateFilter(string identifier)
		{
			return null;
		}

		public IFilter AuditFilter
		{
			get
			{
				return null;
			}
		}

		#endregion

		#region IItem Members

		public ICollection DependentItems
		{
			get
			{
				Hashtable targetEntityTypes = new Hashtable();
				GetTargetEntityTypes(this, targetEntityTypes);
				return targetEntityTypes.Values;
			}
		}

		private void GetTargetEntityTypes(IEntityType entityType, Hashtable targetEntityTypes)
		{
			foreach (IRelationDescriptor relationDescriptor in entityType.RelationDescriptors)
			{
				//Skip inherited descriptors.
				if (relationDescriptor.Inherited)
				{
					continue;
				}

				IRelationType relationType = relationDescriptor.PropertyType as IRelationType;
				IEntityType targetEntityType = relationType.TargetEntityType;

				//Skip the current entity type - no need to serialize into the same XML file.
				if (targetEntityType != null && targetEntityType.RuntimeId != this.RuntimeId)
				{
					// The identifier check stops endless recursion through cyclic relations, since
					// each target entity type is visited only once.
					if (!targetEntityTypes.Contains(targetEntityType.Identifier))
					{
						targetEntityTypes.Add(targetEntityType.Identifier, targetEntityType);
						// Relations of system types are not followed; system types are collected
						// but are never expanded further.
						if (!targetEntityType.IsSystemType)
						{
							GetTargetEntityTypes(targetEntityType, targetEntityTypes);
						}
					}
				}
			}
		}

		#endregion

        /// <summary>
        /// Gets the database repository data.
        /// </summary>
        public IModelItemCollection<ExternalRepositoryDataItem> RepositoryDataItems
        {
            get
            {
                return this.GetAttributeValue("RepositoryDataItems") as IModelItemCollection<ExternalRepositoryDataItem>;
            }
        }

        /// <summary>
        /// Gets or sets the database table name.
        /// </summary>
        public string DatabaseTableName
        {
            get
            {
                string value = "";
                IModelItemCollection<ExternalRepositoryDataItem> externalRepositoryDataItems = this.RepositoryDataItems;
                foreach (ExternalRepositoryDataItem externalRepositoryDataItem in externalRepositoryDataItems)
                {
                    // Repository data is stored as key/value items; the first item keyed "table"
                    // wins, and an empty string is returned when there is none.
                    if (externalRepositoryDataItem.Key == "table")
                    {
                        value = externalRepositoryDataItem.Value;
                        break;
                    }
                }
                return value;
            }
            set
            {
                IModelItemCollection<ExternalRepositoryDataItem> externalRepositoryDataItems = this.RepositoryDataItems;
                ExternalRepositoryDataItem externalRepositoryDataItem = null;
                foreach (ExternalRepositoryDataItem externalRepositoryDataItemTmp in externalRepositoryDataItems)
                {
                    if (externalRepositoryDataItemTmp.Key == "table")
                    {
                        externalRepositoryDataItem = externalRepositoryDataItemTmp;
                        break;
                    }
                }

                // A missing "table" item is created on first assignment, so the getter returns an
                // empty string until then.
                if (externalRepositoryDataItem == null)
                {
                    externalRepositoryDataItem = new  ExternalRepositoryDataItem();
                    externalRepositoryDataItem.Key = "table";
                    externalRepositoryDataItems.Add(externalRepositoryDataItem);
                }

                externalRepositoryDataItem.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the database schema name.
        /// </summary>
        public string DatabaseSchemaName
        {
            get
            {
                string value = "";
                IModelItemCollection<ExternalRepositoryDataItem> externalRepositoryDataItems = this.RepositoryDataItems;
                foreach (ExternalRepositoryDataItem externalRepositoryDataItem in externalRepositoryDataItems)
                {
                    if (externalRepositoryDataItem.Key == "schema")
                    {
                        value = externalRepositoryDataItem.Value;
                        break;
                    }
                }
                return value;
            }
            set
            {
                IModelItemCollection<ExternalRepositoryDataItem> externalRepositoryDataItems = this.RepositoryDataItems;
                ExternalRepositoryDataItem externalRepositoryDataItem = null;
                foreach (ExternalRepositoryDataItem externalRepositoryDataItemTmp in externalRepositoryDataItems)
                {
                    if (externalRepositoryDataItemTmp.Key == "schema")
                    {
                        externalRepositoryDataItem = externalRepositoryDataItemTmp;
                        break;
                    }
                }

                // A missing "schema" item is created on first assignment; the getter returns an
                // empty string until then.
                if (externalRepositoryDataItem == null)
                {
                    externalRepositoryDataItem = new ExternalRepositoryDataItem();
                    externalRepositoryDataItem.Key = "schema";
                    externalRepositoryDataItems.Add(externalRepositoryDataItem);
                }

                externalRepositoryDataItem.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the database table type.
        /// </summary>
        public string DatabaseTableType
        {
            get
            {
                string value = "";
                IModelItemCollection<ExternalRepositoryDataItem> externalRepositoryDataItems = this.RepositoryDataItems;
                foreach (ExternalRepositoryDataItem externalRepositoryDataItem in externalRepositoryDataItems)
                {
                    if (externalRepositoryDataItem.Key == "tabletype")
                    {
                        value = externalRepositoryDataItem.Value;
                        break;
                    }
                }
                return value;
            }
            set
            {
                IModelItemCollection<ExternalRepositoryDataItem> externalRepositoryDataItems = this.RepositoryDataItems;
                ExternalRepositoryDataItem externalRepositoryDataItem = null;
                foreach (ExternalRepositoryDataItem externalRepositoryDataItemTmp in externalRepositoryDataItems)
                {
                    if (externalRepositoryDataItemTmp.Key == "tabletype")
                    {
                        externalRepositoryDataItem = externalRepositoryDataItemTmp;
                        break;
                    }
                }

                // A missing "tabletype" item is created on first assignment; the getter returns an
                // empty string until then.
                if (externalRepositoryDataItem == null)
                {
                    externalRepositoryDataItem = new ExternalRepositoryDataItem();
                    externalRepositoryDataItem.Key = "tabletype";
                    externalRepositoryDataItems.Add(externalRepositoryDataItem);
                }

                externalRepositoryDataItem.Value = value;
            }
        }


        /// <summary>
        /// Returns the DocuLink attributes that are attributed to the entity type.
        /// </summary>
        /// <param name="docuLinkFolder">DocuLinkFolder configuration.</param>
        /// <returns>A collection of DocuLink property types.</returns>
        public IModelItemCollection GetReferencingItem(IDocuLinkNode docuLinkFolder)
        {
            IModelItemCollection<IModelItem> modelItems = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.Identifier, true);
            IModelItemCollection docuLinkFolderPropertyTypes = docuLinkFolder.AllPropertyTypes;

            //Attributed primitive and relation descriptors. Overridden but not newly added.
            foreach (IPrimitiveDescriptor primitiveDescriptor in this.PrimitiveDescriptors)
            {
                IDocuLinkFolderPropertyType primitiveDocuLinkFolderPropertyType = docuLinkFolderPropertyTypes.GetItemByIdentifier(primitiveDescriptor.Identifier) as IDocuLinkFolderPropertyType;
                // Key properties are left out, since only overridden, non-key attributes count as
                // attributed.
                if (primitiveDocuLinkFolderPropertyType != null && !primitiveDocuLinkFolderPropertyType.IsKeyProperty)
                {
                    modelItems.Add(primitiveDocuLinkFolderPropertyType);
                }
            }
            foreach (IRelationDescriptor relationDescriptor in this.RelationDescriptors)
            {
                IDocuLinkFolderPropertyType relationDocuLinkFolderPropertyType = docuLinkFolderPropertyTypes.GetItemByIdentifier(relationDescriptor.Identifier) as IDocuLinkFolderPropertyType;
                if (relationDocuLinkFolderPropertyType != null)
                {
                    modelItems.Add(relationDocuLinkFolderPropertyType);
                }
            }

            //Newly added attributed property types. Very runtime-intensive.
            //Make sure this is the last test done below - it is the most expensive.
            foreach (IDocuLinkFolderPropertyType docuLinkFolderPropertyType in docuLinkFolder.AllPropertyTypes)
            {
                IDocuLinkPropertyType docuLinkPropertyType = docuLinkFolderPropertyType.DocuLinkPropertyType;
                IPropertyType propertyType = docuLinkPropertyType.PropertyType;
                // Only relation types that were newly added are matched by source entity type;
                // existing descriptors were already covered by the identifier lookups above.
                if ((propertyType is IRelationType) && (propertyType.SourceType == SourceType.New))
                {
                    //This code goes against the contractual concept of a property type because we are interested in source entity types only
                    //because the properties of inherited entity types are visible in targeting entity types.
                    IRelationType relationType = propertyType as IRelationType;
                    // The source entity type is compared rather than the target, because inherited
                    // properties also show up on the entity types that target this one.
                    if (relationType.SourceEntityType.Identifier == this.Identifier)
                    {
                        modelItems.Add(docuLinkFolderPropertyType);
                    }
                }
            }

            return modelItems;
        }

        /// <summary>
        /// Creates the primitive descriptors based on the type of the data item--works only for tables, not for views, or any other object (dynamic).
        /// </summary>
        /// <param name="databaseConnection">The database connection.</param>
        /// <param name="tableSchema">The table schema.</param>
        /// <param name="tableName">The table name.</param>
        public void CreateExternalPrimitiveDescriptors(OleDbConnection databaseConnection, string tableSchema, string tableName)
        {
            // The collection is cleared before the connection is checked, so a null or closed
            // connection leaves only the core property types that are added at the end.
            this.PrimitiveDescriptors.Clear();

            if (databaseConnection != null && ConnectionState.Open == databaseConnection.State)
            {
                // The restriction array follows the OLE DB Columns schema order (catalog, schema,
                // table, column); a null entry leaves that part unfiltered, so a null tableSchema
                // matches the table name in every schema.
                DataTable dataTable = databaseConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, tableSchema, tableName, null });
                DataRowCollection result = dataTable.Rows;

                foreach (DataRow dataRow in result)
                {
                    ExternalPrimitiveDescriptor externalPrimitiveDescriptor = ExternalPrimitiveDescriptor.CreateExternalPrimitiveDescriptor(this.Identifier, tableSchema, tableName, dataRow);
                    if (externalPrimitiveDescriptor != null)
                    {
                        this.PrimitiveDescriptors.Add(externalPrimitiveDescriptor);
                    }
                }
            }

            // Core property types are added after the table columns, and only under identifiers
            // that no column descriptor already holds, so a column wins over a core type with the
            // same identifier.
            AddCorePropertyTypes();
        }

        /// <summary>
        /// Gets the primary index.
        /// </summary>
        /// <param name="create">If true, a new index will be added (cannot be rolled back!).</param>
        /// <returns>The primary index, or null if it was not found.</returns>
        public ExternalIndexDefinition GetPrimaryKey(bool create)
        {
            ExternalIndexDefinition primaryIndex = null;

            // Only the first index whose type is PrimaryKey is returned; any further primary-key
            // indexes are ignored.
            foreach (ExternalIndexDefinition indexDefinition in this.IndexDefinitions)
            {
                if (indexDefinition.IndexType == IndexType.PrimaryKey)
                {
                    primaryIndex = indexDefinition;
                    break;
                }
            }

            if (primaryIndex == null)
            {
                if (create)
                {
                    // The new index takes its name from a localized resource string, so its
                    // identifier follows the current UI language.
                    primaryIndex = this.CreateIndexDefinition(DorraTec.GetString("IndexDefinition.PrimaryKeyDefaultName")) as ExternalIndexDefinition;
                    primaryIndex.IndexType = IndexType.PrimaryKey;
                    this.IndexDefinitions.Add(primaryIndex);
                }
            }

            return primaryIndex;
        }

        /// <summary>
        /// Sets the primary key for a type based on a table schema and name.
        /// </summary>
        /// <param name="databaseConnection">The database connection.</param>
        /// <param name="tableSchema">The table schema.</param>
        /// <param name="tableName">The table name.</param>
		public void SetPrimaryKeys(OleDbConnection databaseConnection, string tableSchema, string tableName)
		{
            if (databaseConnection != null && ConnectionState.Open == databaseConnection.State)
            {
                // The restriction array follows the OLE DB Primary_Keys schema order (catalog,
                // schema, table). A table without a primary key returns no rows, and then the
                // existing primary index is left untouched.
                DataTable dataTable = databaseConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new object[] { null, tableSchema, tableName });
                DataRowCollection result = dataTable.Rows;

                string identifier = "";
                ExternalIndexDefinition primaryKeyExternalIndexDefinition = null;
                foreach (DataRow dataRow in result)
                {
                    // The column name is turned into the same property type identifier that the
                    // primitive descriptors carry, so the key column can be matched by identifier;
                    // a key column with no matching descriptor is skipped.
                    identifier = ExternalDataDictionariesUtil.CreatePropertyTypeIdentifier(this.Identifier, tableSchema, tableName, dataRow["COLUMN_NAME"] as string);

                    foreach (ExternalPrimitiveDescriptor pd in this.PrimitiveDescriptors)
                    {
                        if (pd.PropertyType.Identifier == identifier)
                        {
                            ExternalPrimitiveType externalPrimitiveType = pd.PropertyType as ExternalPrimitiveType;
                            externalPrimitiveType.IsPrimaryKey = true;

                            ExternalIndexPropertyDescriptor externalIndexPropertyDescriptor = new ExternalIndexPropertyDescriptor(externalPrimitiveType);

                            externalIndexPropertyDescriptor.Identifier = externalPrimitiveType.Identifier;

                            // The primary index is fetched or created and emptied only when the
                            // first matching key column is found, so a composite key keeps all of
                            // its columns in the order the schema rows return them.
                            if (primaryKeyExternalIndexDefinition == null)
                            {
                                primaryKeyExternalIndexDefinition = this.GetPrimaryKey(true);
                                primaryKeyExternalIndexDefinition.IndexPropertyDescriptors.Clear();
                            }
                            primaryKeyExternalIndexDefinition.IndexPropertyDescriptors.Add(externalIndexPropertyDescriptor);

                            break;
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Sets the primary key for a type based on a primitive descriptor.
        /// </summary>
        /// <param name="externalPrimitiveDescriptor">External primitive descriptor.</param>
        public void SetPrimaryKey(ExternalPrimitiveDescriptor externalPrimitiveDescriptor)
        {
            // Passing true creates the primary index if it is missing, and that addition to
            // IndexDefinitions is not undone if a later step fails.
            ExternalIndexDefinition primaryKeyExternalIndexDefinition = this.GetPrimaryKey(true);

            IModelItemCollectionInternal primaryKeyExternalIndexPropertyDescriptors = primaryKeyExternalIndexDefinition.IndexPropertyDescriptors as IModelItemCollectionInternal;

            // Any earlier key columns are removed first, so after this call the primary key holds
            // exactly the one given column.
            primaryKeyExternalIndexPropertyDescriptors.RemoveAll(false);

            ExternalIndexPropertyDescriptor externalIndexPropertyDescriptor = new ExternalIndexPropertyDescriptor(externalPrimitiveDescriptor.PropertyType as ExternalPrimitiveType);

            externalIndexPropertyDescriptor.Identifier = externalPrimitiveDescriptor.Identifier;

            primaryKeyExternalIndexDefinition.IndexPropertyDescriptors.Add(externalIndexPropertyDescriptor);
        }

        /// <summary>
        /// Changes the prefix of the identifier (prefix of the entity type).
        /// </summary>
        /// <param name="oldDisplayName">The old display name.</param>
        /// <param name="newDisplayName">The new display name.</param>
        /// <returns>True if the identifier was indeed changed, otherwise false.</returns>
        public bool SetExternalDataDictionaryDisplayName(string oldDisplayName, string newDisplayName)
        {
            bool changed = false;

            //Changes the external entity type's identifier; sets changed to true/false whether or not the change was actually made.
            this.Identifier =  ExternalDataDictionariesUtil.ReplaceExternalDataDictionaryDisplayName(this.Identifier, newDisplayName, out changed);

            return changed;
        }

        /// <summary>
        /// Adds the core property types that are not yet contained in the primitive descriptors.
        /// </summary>
        private void AddCorePropertyTypes()
        {
            IModelItemCollection primitiveDescriptors = this.PrimitiveDescriptors;
            // Core descriptors are added by their own identifiers, so existing descriptors with
            // those identifiers are skipped and repeated calls add no duplicates.
            foreach (IPropertyDescriptor pType in ((ICustomizationModel)CustomizationModel.GetModel()).DataDictionary.CorePrimitiveTypeDescriptors)
            {
                IModelItem pd = primitiveDescriptors.GetItemByIdentifier(pType.Identifier);
                if (pd == null)
                {
                    primitiveDescriptors.Add(pType);
                }
            }
        }


        #region Non-driver builds.

        public override Object getProperty(String name)
        {
            return null;
        }

        public override void setProperty(String name, Object val)
        {
        }

        public String getId()
        {
            return null;
        }

        public String getIdentifier()
        {
            return this.Identifier;
        }

        #endregion

        public class ExternalEntityTypeIdentifierValidator : ExternalTypeIdentifierValidator
        {
			public ExternalEntityTypeIdentifierValidator()
			{
				// Allows either a plain name such as "Orders" or a name with one prefix such as
				// "ns:Orders"; both parts must start with a letter or an underscore.
				this.RegularExpression               = @"(^[a-zA-Z_][a-zA-Z0-9_]*$)|(^[a-zA-Z_][a-zA-Z0-9_]*:[a-zA-Z_][a-zA-Z0-9_]*$)"; //Do not localize.
				this.RegularExpressionMessageKey     = "ExternalEntityTypeIdentifierValidator.RegularExpressionMessage";
                this.CheckNamespace = false;
                this.CheckDisallowedNamespaces = false; //In external data dictionaries, you can use any prefix, including DDO!
				this.DuplicateIdentifierMessageKey   = "ExternalEntityTypeIdentifierValidator.Exists";
            }

			protected override string GetIdentifier(object value)
			{
                // Validation runs on the display part of the full identifier, without the external
                // data dictionary prefix.
                return ExternalDataDictionariesUtil.ExtractExternalEntityTypeDisplayIdentifier(value as string);
			}

			protected override bool IsSame(IModelItem modelItem, string identifier, bool isExternalIdentifier, IModelItem externalType)
			{
				IEntityType type = externalType as AlraVia.Customization.Model.IEntityType;
				// The match ignores case using the invariant culture, and an item with the same
				// RuntimeId is never reported as a duplicate of itself.
				return ((isExternalIdentifier && type.Identifier.ToLower(CultureInfo.InvariantCulture) == identifier.ToLower(CultureInfo.InvariantCulture)) ||
					    (!isExternalIdentifier && type.DisplayIdentifier.ToLower(CultureInfo.InvariantCulture) == identifier.ToLower(CultureInfo.InvariantCulture))) &&
						modelItem.RuntimeId != type.RuntimeId;
			}
        }
    }
}

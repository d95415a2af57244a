/*
 * Model item for one external data dictionary kept as an XML node, exposing its entity types as a
 * keyed collection and two private persistent string attributes. Attributes are declared in
 * OnInitAttributes and read or written by name through the base attribute store. The UI read-only
 * state also depends on an enclosing external database dictionary.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
	public class ExternalDataDictionary : XmlModelItem, IExternalDataDictionary
	{
		/// <summary>
		/// The default path selects the DataDictionaries/DataDictionary element; the two-argument
		/// constructor lets callers choose another node name.
		/// </summary>
		public ExternalDataDictionary()
			: base("DataDictionaries/DataDictionary")
		{
		}
		public ExternalDataDictionary(string nodeName, System.Xml.XmlNode node)
			: base(nodeName, node)
		{
		}
		public ExternalDataDictionary(System.Xml.XmlNode node)
			: base("DataDictionaries/DataDictionary", node)
		{
		}

		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			AbstractAttribute attribute;

			base.OnInitAttributes(attributeCollection);

			// Entity types are built from the ItemTypes/ItemType child nodes as ExternalEntityType
			// instances, keyed by object identifier.
			AddGenericXmlModelItemCollection(attributeCollection, "ExternalEntityTypes", "ItemTypes/ItemType", typeof(IEntityType),
				                             "ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalEntityType",
				                             ModelItemCollectionKeyMode.ByObjectIdentifier, false, true);

			// repository
			attribute = AddXmlAttribute(attributeCollection, "Repository", "repository");
			// Kept out of public access but persisted with the item, starting as an empty string;
			// ArchiveId below follows the same settings.
			attribute.Accessibility = Accessibility.Private;
			attribute.IsPersistent = true;
			attribute.InitialValue = "";

			// archive ID
			attribute = AddXmlAttribute(attributeCollection, "ArchiveId", "archiveId");
			attribute.Accessibility = Accessibility.Private;
			attribute.IsPersistent = true;
			attribute.InitialValue = "";

		}

		// properties
		public string Repository
		{
			get { return GetAttributeValue("Repository") as string; }
			set { SetAttributeValue("Repository", value); }
		}
		public string ArchiveId
		{
			get { return GetAttributeValue("ArchiveId") as string; }
			set { SetAttributeValue("ArchiveId", value); }
		}
		public IModelItemCollection<IEntityType> ExternalEntityTypes
		{
			get { return GetAttributeValue("ExternalEntityTypes") as IModelItemCollection<IEntityType>; }
			set { SetAttributeValue("ExternalEntityTypes", value); }
		}

		/// <summary>
		/// returns external database repository generated/migrated flag
		/// </summary>
		public override bool ReadOnlyUI
		{
			get
			{
				bool base_ReadOnlyUI = base.ReadOnlyUI;
				// The parent is checked only when the base is not already read-only. If an
				// enclosing external database dictionary exists, the result follows its
				// repository's Generated value, which must be exactly the string 'true'; with no
				// such parent, the base value false is returned.
				if (base_ReadOnlyUI == false)
				{
					IExternalDatabaseDataDictionary extDataDictionary = GetParentItemOfType(this, typeof(IExternalDatabaseDataDictionary)) as IExternalDatabaseDataDictionary;
					if (extDataDictionary != null)
					{
						return extDataDictionary.ExternalDDO.ExternalRepository.Generated == "true";
					}
				}
				return base_ReadOnlyUI;
			}
		}
	}
}

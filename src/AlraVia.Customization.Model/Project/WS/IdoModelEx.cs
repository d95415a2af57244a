/*
 * Exposes an IDO model project part whose three child collections (cross data dictionary relation
 * descriptors, qualifier types and entity container types) are registered as read-only model item
 * collection attributes and read through a per-type serializer. Each constructor installs an
 * IdoModelXmlSerializer on the item type when none is set, and the read path depends on that
 * serializer. When one of the three collections is read, a sub serializer taken from that type
 * serializer fills it, while other attributes use the base behaviour. Writes skip QualifierTypes
 * and pass everything else to the base class.
 */
using IX = AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.WSService;



namespace AlraVia.Customization.Model.Project.WS
{
    public class IdoModelEx : EntityProjectPart, IIdoModel
    {
        public IdoModelEx()
        {
            this.Init();
        }
        /// <summary>
        /// Passes a fixed item type name, the "data.xml" file name and the "text/xml" content type
        /// to the base along with the identifier.
        /// </summary>
        public IdoModelEx(string identifier) :
            base(identifier, "nordaza.Customization:IDOModel", "data.xml", "text/xml")
        {
            this.Init();
        }

        public IdoModelEx(WSEntity wsEntity) :
            base(wsEntity)
        {
            this.Init();
        }

        private void Init()
        {
            // Only sets the serializer when it is absent, so one already on the item type is kept;
            // OnReadAttributeValueFromSource calls methods on it without a null check.
            if (this.ItemType.Serializer == null)
                this.ItemType.Serializer = new IdoModelXmlSerializer();
        }

        protected override void OnInitAttributes(IX.AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // The first collection persists as a custom attribute, while the other two serialize
            // as IX object elements; all three use StandardKey and READONLY accessibility.
            base.AddGenericModelItemCollectionAttribute(
                attributeCollection,
                "CrossDataDictionaryRelationTypeDescriptors",
                typeof(IRelationDescriptor),
                IX.PersistenceMode.CustomAttribute,
                IX.ModelItemCollectionKeyMode.StandardKey,
                false,
                false,
                true,
                false,
                IX.Accessibility.READONLY,
                true, true, true);

            base.AddGenericModelItemCollectionAttribute(
                attributeCollection,
                "QualifierTypes",
                typeof(IQualifierType),
                IX.PersistenceMode.SerializeAsIxObjectElement,
                IX.ModelItemCollectionKeyMode.StandardKey,
                false,
                false,
                true,
                false,
                IX.Accessibility.READONLY,
                true, true, true);

            base.AddGenericModelItemCollectionAttribute(
                attributeCollection,
                "EntityContainerTypes",
                typeof(IEntityContainerType),
                IX.PersistenceMode.SerializeAsIxObjectElement,
                IX.ModelItemCollectionKeyMode.StandardKey,
                false,
                false,
                true,
                false,
                IX.Accessibility.READONLY,
                true, true, true);
        }

        protected override object OnReadAttributeValueFromSource(
            IX.IModelItemAttribute modelItemAttribute,
            IX.IModelItemCollection modelItemCollection,
            IX.ReadAttributeValueMode readAttributeValueMode)
        {
            object value = null;

            switch (modelItemAttribute.SourceName)
            {
                case "CrossDataDictionaryRelationTypeDescriptors":
                case "QualifierTypes":
                case "EntityContainerTypes":
                    // Get xmlSerializer for this object
                    IModelObjectSerializer classSerializer = this.ItemType.Serializer;

                    // Get and execute sub serializer for the value
                    IModelObjectSerializer subSerializer = classSerializer.GetSerializer(modelItemAttribute.SourceName);
                    // Looks up the persisted sub object named after the attribute, then the sub
                    // serializer loads it into modelItemCollection; value stays null for these
                    // three cases, so the collection is filled in place rather than returned.
                    object subXmlElement = classSerializer.GetPersistenceSubObject(this, modelItemAttribute.SourceName);
                    subSerializer.Load(modelItemCollection, this, subXmlElement);
                    break;

                // Standard fallback
                default:
                    value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return value;
        }

        protected override void OnWriteAttributeValueToSource(IX.IModelItemAttribute modelItemAttribute, object value)
        {
            switch (modelItemAttribute.SourceName)
            {
                // QualifierTypes writes are ignored here, while the other two collection
                // attributes still reach the base write.
                case "QualifierTypes":
                    break;

                //default takes over
                default:
                    base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                    break;
            }
        }

        public IX.IModelItemCollection<IRelationDescriptor> CrossDataDictionaryRelationTypeDescriptors
        {
            // The "as" cast yields null when the stored value is not a collection of this element
            // type.
            get { return GetAttributeValue("CrossDataDictionaryRelationTypeDescriptors") as IX.IModelItemCollection<IRelationDescriptor>; }
        }

        public IX.IModelItemCollection<IQualifierType> QualifierTypes
        {
            get { return GetAttributeValue("QualifierTypes") as IX.IModelItemCollection<IQualifierType>; }
        }

        public IX.IModelItemCollection<IEntityContainerType> EntityContainerTypes
        {
            get { return GetAttributeValue("EntityContainerTypes") as IX.IModelItemCollection<IEntityContainerType>; }
        }

    }
}

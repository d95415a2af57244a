/*
 * Models one property mapping of a relation between external entity types, stored in an XML node
 * at PropertyMappings/PropertyMapping. OnInitAttributes declares two stored XML attributes and a
 * PropertyTypeRefs child collection, plus hidden, non-persistent links to the relation and entity
 * types. The source and target property types are not stored as objects: the collection holds
 * identifiers by position, index 0 for source and index 1 for target. The getters resolve those
 * identifiers against the relation's source or target entity descriptors. Because the relation
 * link is not persisted, UpdateFrom restores it from the item's place in the tree.
 */
using System;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Cafe.Exceptions;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    public class ExternalPropertyMapping : XmlModelItem, IPropertyMapping
    {
        public ExternalPropertyMapping()
            : base("PropertyMappings/PropertyMapping")
        {
        }

        /// <summary>
        /// Sets the in-memory relation and entity links at once; neither is written to XML, since
        /// both attributes are declared non-persistent.
        /// </summary>
        public ExternalPropertyMapping(ExternalRelationType externalRelationType, ExternalEntityType externalEntityType)
            : base("PropertyMappings/PropertyMapping")
        {
            SetAttributeValue("RelationType", externalRelationType);
            SetAttributeValue("EntityType", externalEntityType);
        }

        public ExternalPropertyMapping(XmlNode xmlNode)
            : base("PropertyMappings/PropertyMapping", xmlNode)
        {
        }

        public ExternalPropertyMapping(string nodeName, XmlNode xmlNode)
            : base(nodeName, xmlNode)
        {
        }

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // Model attribute "Identifier" is backed by the XML attribute "identifier", is
            // read-only, and starts as an empty string.
            AbstractAttribute nameAttribute = AddXmlAttribute(attributeCollection, "Identifier", "identifier");
            nameAttribute.Accessibility = Accessibility.ReadOnly;
            nameAttribute.IsPersistent = true;
            nameAttribute.InitialValue = "";

            // The XML attribute is "casesensitive", so it holds case sensitivity, and the property
            // below returns the negation; the default "False" therefore makes
            // IsCaseInsensitiveSearchable read true.
            AbstractAttribute isCaseInsensitiveSearchable = AddXmlAttribute(attributeCollection, "IsCaseInsensitiveSearchable", "casesensitive");
            isCaseInsensitiveSearchable.Accessibility = Accessibility.ReadOnly;
            isCaseInsensitiveSearchable.IsPersistent = true;
            isCaseInsensitiveSearchable.InitialValue = "False";

            // Hidden and not persisted, so this link exists only in memory and has to be
            // re-established after loading or copying, as UpdateFrom does.
            AbstractAttribute relationTypeAttribute = base.AddModelItemAttribute(attributeCollection, "RelationType", typeof(IRelationType), true);
            relationTypeAttribute.InitialValue = null;
            relationTypeAttribute.IsPersistent = false;
            relationTypeAttribute.Accessibility = Accessibility.Hidden;

            AbstractAttribute entityTypeAttribute = base.AddModelItemAttribute(attributeCollection, "EntityType", typeof(IEntityType), true);
            entityTypeAttribute.InitialValue = null;
            entityTypeAttribute.IsPersistent = false;
            entityTypeAttribute.Accessibility = Accessibility.Hidden;

            // Entries are keyed by runtime id, not by identifier, so meaning comes only from
            // position: index 0 is the source, index 1 the target.
            AddGenericXmlModelItemCollection(attributeCollection, "PropertyTypeRefs", "PropertyTypeRef", typeof(ExternalPropertyTypeRef), "ModelWS", "AlraVia.Customization.Model.DataDict.WSExternal.ExternalPropertyTypeRef", ModelItemCollectionKeyMode.ByRuntimeId, false, false);
        }

        public override bool UpdateFrom(IModelItem mItem, CopyMode copyMode)
        {
            bool copied = base.UpdateFrom(mItem, copyMode);

            // The relation is taken from the grandparent, the owner of the collection holding this
            // mapping; if that item is not an IRelationType, the as cast sets the link to null.
            if (ParentItem != null)
            {
                RelationType = ParentItem.ParentItem as IRelationType;
            }

            return copied;
        }

        public IEntityType EntityType
        {
            get { return GetAttributeValue("EntityType") as IEntityType; }
            set { SetAttributeValue("EntityType", value); }
        }

        public IRelationType RelationType
        {
            get { return GetAttributeValue("RelationType") as IRelationType; }
            set { SetAttributeValue("RelationType", value); }
        }

        public IPrimitiveType SourcePropertyType
        {
            // Needs RelationType to be set; yields null when the source entity type is null or no
            // reference exists at index 0.
            get { return GetExternalPropertyTypeFromPropertyTypeRefs(0, RelationType.SourceEntityType); }
            set
            {
                // A null value stores an empty identifier instead of removing the reference, so
                // the slot at index 0 stays in place.
                string sourcePropertyTypeIdentifier = value != null ? value.Identifier : "";
                SourcePropertyTypeIdentifier = sourcePropertyTypeIdentifier;
            }
        }

        public IPrimitiveType TargetPropertyType
        {
            get { return GetExternalPropertyTypeFromPropertyTypeRefs(1, RelationType.TargetEntityType); }
            set
            {
                string targetPropertyTypeIdentifier = value != null ? value.Identifier : "";
                TargetPropertyTypeIdentifier = targetPropertyTypeIdentifier;
            }
        }

        public Boolean IsCaseInsensitiveSearchable
        {
            // Example: stored "False" gives Convert.ToBoolean false, returned as true; setting
            // true stores "False".
            get { return !Convert.ToBoolean(GetAttributeValue("IsCaseInsensitiveSearchable")); }
            set { SetAttributeValue("IsCaseInsensitiveSearchable", (!value).ToString()); }
        }

        public IModelItemCollection<ExternalPropertyTypeRef> PropertyTypeRefs
        {
            get { return GetAttributeValue("PropertyTypeRefs") as IModelItemCollection<ExternalPropertyTypeRef>; }
        }

        /// <summary>
        /// Resolves the reference at the given position to the property type of the matching
        /// primitive descriptor of the given entity type, or null.
        /// </summary>
        private IPrimitiveType GetExternalPropertyTypeFromPropertyTypeRefs(int index, IEntityType entityType)
        {
            IPrimitiveType externalPropertyType = null;

            if (entityType != null)
            {
                IModelItemCollection<ExternalPropertyTypeRef> modelItemCollection = PropertyTypeRefs;

                // Example: with only a source reference, Count is 1, so index 1 fails this check
                // and the target resolves to null.
                if (index < modelItemCollection.Count)
                {
                    ExternalPropertyTypeRef externalPropertyTypeRef = modelItemCollection.GetItemByIndex(index) as ExternalPropertyTypeRef;
                    // Looks the stored identifier up among the entity type's primitive
                    // descriptors; a missing match or a non-external descriptor leaves the result
                    // null.
                    ExternalPrimitiveDescriptor externalPrimitiveDescriptor = entityType.PrimitiveDescriptors.GetItemByIdentifier(externalPropertyTypeRef.Identifier) as ExternalPrimitiveDescriptor;
                    if (externalPrimitiveDescriptor != null)
                        externalPropertyType = externalPrimitiveDescriptor.PropertyType as IPrimitiveType;
                }
            }

            return externalPropertyType;
        }

        private void SetExternalPropertyTypeToPropertyTypeRefs(IPrimitiveType externalPrimitiveType, int index)
        {
            string sourcePropertyTypeIdentifier = externalPrimitiveType != null ? externalPrimitiveType.Identifier : "";
            SourcePropertyTypeIdentifier = sourcePropertyTypeIdentifier;
        }

        public string SourcePropertyTypeIdentifier
        {
            set
            {
                IModelItemCollection<ExternalPropertyTypeRef> modelItemCollection = PropertyTypeRefs;

                if (0 <= modelItemCollection.Count)
                {
                    ExternalPropertyTypeRef externalPropertyTypeRef;

                    // Updates the first reference in place, or creates it when the collection is
                    // empty, so the source identifier always occupies index 0.
                    if (0 < modelItemCollection.Count)
                    {
                        externalPropertyTypeRef = modelItemCollection.GetItemByIndex(0) as ExternalPropertyTypeRef;
                        externalPropertyTypeRef.Identifier = value;
                    }
                    else
                    {
                        externalPropertyTypeRef = new ExternalPropertyTypeRef(value);
                        modelItemCollection.Add(externalPropertyTypeRef);
                    }
                }
            }
        }

        public string TargetPropertyTypeIdentifier
        {
            set
            {
                IModelItemCollection<ExternalPropertyTypeRef> modelItemCollection = PropertyTypeRefs;

                // The target is only written when a source reference already exists: with Count 1
                // a new reference is appended at index 1, and with Count 0 nothing is stored, so
                // the source must be set first.
                if (1 <= modelItemCollection.Count)
                {
                    ExternalPropertyTypeRef externalPropertyTypeRef;

                    if (1 < modelItemCollection.Count)
                    {
                        externalPropertyTypeRef = modelItemCollection.GetItemByIndex(1) as ExternalPropertyTypeRef;
                        externalPropertyTypeRef.Identifier = value;
                    }
                    else
                    {
                        externalPropertyTypeRef = new ExternalPropertyTypeRef(value);
                        modelItemCollection.Add(externalPropertyTypeRef);
                    }
                }
            }
        }
    }
}

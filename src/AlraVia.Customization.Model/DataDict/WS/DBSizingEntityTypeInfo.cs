/*
 * Holds the sizing input for one referenced entity type: an estimated record count plus version,
 * rendition and component counts. All of these are kept as non-persistent attributes of the model
 * item. OnInitAttributes registers each attribute with its type and default, and the typed
 * properties read and write the attributes by the same names. A new instance starts at 1000000
 * records, 5 versions, 1 rendition and 1 component until values are set.
 */
using System;

using AlraVia.Customization.Model.WS;
using AlraVia.WSService;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict.WS
{
	public class DBSizingEntityTypeInfo : WSAbstractModelItem
    {
		/// <summary>
		/// Attribute keys used by both OnInitAttributes and the count properties, so a rename here
		/// reaches both sides at once.
		/// </summary>
		private readonly string AttributeNameEntityCount = "EntityCount";
		private readonly string AttributeNameVersionCount = "VersionCount";
		private readonly string AttributeNameRenditionCount = "RenditionCount";
		private readonly string AttributeNameComponentCount = "ComponentCount";

        public DBSizingEntityTypeInfo()
        { }

		/// <summary>
		/// Sets only Identifier; the referenced type and the counts keep their defaults until they
		/// are assigned.
		/// </summary>
		public DBSizingEntityTypeInfo(string identifier)
        {
			this.Identifier = identifier;
        }

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

			AbstractAttribute attrIdentifier = AddAttribute(attributeCollection, "Identifier");
			attrIdentifier.IsPersistent = false;
			attrIdentifier.Type = typeof(string);

            // The entity type being sized; like every attribute registered here, it is not
            // persistent.
            AbstractAttribute attr = AddModelItemAttribute(attributeCollection, "ReferencedEntityType", typeof(IEntityType), true);
			attr.IsPersistent = false;

			attr = AddAttribute(attributeCollection, this.AttributeNameEntityCount);
			attr.IsPersistent = false;
			attr.Type = typeof(long);
			attr.InitialValue = 1000000L;

			attr = AddAttribute(attributeCollection, this.AttributeNameVersionCount);
			attr.IsPersistent = false;
			attr.Type = typeof(long);
			attr.InitialValue = 5L;

			attr = AddAttribute(attributeCollection, this.AttributeNameRenditionCount);
			attr.IsPersistent = false;
			attr.Type = typeof(long);
			attr.InitialValue = 1L;

			attr = AddAttribute(attributeCollection, this.AttributeNameComponentCount);
			attr.IsPersistent = false;
			attr.Type = typeof(long);
			attr.InitialValue = 1L;
        }

        public override IEntityType EntityType
        {
            get { return base.EntityType; }
        }

        public IEntityType ReferencedEntityType
        {
            get { return GetAttributeValue("ReferencedEntityType") as IEntityType; }
            set { SetAttributeValue("ReferencedEntityType", value); }
        }

		public long EntityCount
		{
			// The cast unboxes the stored object, so the attribute must hold a long. The long
			// literals used as initial values satisfy this; a boxed int stored here would throw
			// InvalidCastException.
			get { return (long)this.GetAttributeValue(AttributeNameEntityCount); }
			set { this.SetAttributeValue(AttributeNameEntityCount, value); }
		}

		public long VersionCount
		{
			get { return (long)this.GetAttributeValue(AttributeNameVersionCount); }
			set { this.SetAttributeValue(AttributeNameVersionCount, value); }
		}

		public long RenditionCount
		{
			get { return (long)this.GetAttributeValue(AttributeNameRenditionCount); }
			set { this.SetAttributeValue(AttributeNameRenditionCount, value); }
		}

		public long ComponentCount
		{
			get { return (long)this.GetAttributeValue(AttributeNameComponentCount); }
			set { this.SetAttributeValue(AttributeNameComponentCount, value); }
		}

		public override string ToString()
		{
			// Requires ReferencedEntityType to be set: the as cast yields null otherwise, and the
			// dereference throws. A type displayed as Invoice with 1000000 records gives "Invoice
			// (1000000 records)".
			return ReferencedEntityType.DisplayIdentifier + " (" + EntityCount + " records)";
		}
    }
}

using System;

using AlraVia.WSService;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// Represents an index property descriptor in a Content Server indexDescriptor.
    /// </summary>
    public class IndexPropertyDescriptor : Model.WS.WSAbstractModelItem, IIndexPropertyDescriptor
    {
        #region Constructors.

        /// <summary>
        /// The default constructor for an index property descriptor.
        /// </summary>
        public IndexPropertyDescriptor()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new IndexPropertyDescriptor based on a WSIndexPropertyDescriptor.
        /// </summary>
        /// <param name="wsIndexPropertyDescriptor">The index property descriptor from Web Services to use as a basis.</param>
        public IndexPropertyDescriptor(WSIndexPropertyDescriptor wsIndexPropertyDescriptor)
            : base(wsIndexPropertyDescriptor)
        {
            // The PropertyType must be read from the DataDictinary.
            SetAttributeValue("PrimitiveType", DataDict.GetPrimitiveTypeByIdentifier(this.Identifier));
        }

        /// <summary>
        /// Initializes a new IndexPropertyDescriptor based on some parameters.
        /// </summary>
        /// <param name="primitiveType">The primitive type for this index property descriptor.</param>
        /// <param name="isCaseInsensitiveSearchable">The IsCaseInsensitiveSearchable value for this index property descriptor.</param>
        public IndexPropertyDescriptor(IPrimitiveType primitiveType, bool isCaseInsensitiveSearchable)
            : base()
        {
            // The identifier is copied from the primitive type, so this descriptor is known by the
            // type it indexes rather than by an identity of its own.
            this.Identifier = primitiveType.Identifier;
            this.IsCaseInsensitiveSearchable = isCaseInsensitiveSearchable;
            // New descriptors start ascending, which matches the initial value set for SortOrder
            // in OnInitAttributes.
            this.SortOrder = IndexPropertyDescriptorSortOrder.Ascending;

            // PrimitiveType only has get accessibility, so it can be set solely through
            // SetAttributeValue.
            SetAttributeValue("PrimitiveType", primitiveType);
        }

        #endregion

        #region IIndexDescriptorProperty Members.

        /// <summary>
        /// Gets the primitive type of this index property descriptor.
        /// </summary>
        public IPrimitiveType PrimitiveType
        {
            get
            {
                return GetAttributeValue("PrimitiveType") as IPrimitiveType;
            }
        }

        /// <summary>
        /// Gets or sets the IsCaseInsensitiveSearchable value for this index property descriptor.
        /// </summary>
        public bool IsCaseInsensitiveSearchable
        {
            get
            {
                // This unboxes directly, so a null attribute value throws here instead of yielding
                // false.
                return (bool)GetAttributeValue("IsCaseInsensitiveSearchable");
            }
            set
            {
                SetAttributeValue("IsCaseInsensitiveSearchable", value);
            }
        }

        /// <summary>
        /// Gets or sets the sort order of this index property descriptor.
        /// </summary>
        public IndexPropertyDescriptorSortOrder SortOrder
        {
            get
            {
                // This unboxes directly, so the stored value must be an
                // IndexPropertyDescriptorSortOrder, which OnReadAttributeValueFromSource makes
                // sure of.
                return (IndexPropertyDescriptorSortOrder)GetAttributeValue("SortOrder");
            }
            set
            {
                SetAttributeValue("SortOrder", value);
            }
        }

        #endregion

        #region Object Overrides.

        public override string EntityTypeIdentifier
        {
            get { return "ixos.dms:IndexPropertyDescriptor"; }
        }

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);
            AbstractAttribute attribute;

            // InitialValue is assigned twice in this block, and the later assignment of null is
            // the one that takes effect.
            attribute = AddAttribute(attributeCollection, "Identifier");
            attribute.InitialValue = string.Empty;
            attribute.Accessibility = Accessibility.Initialize;
            attribute.IsSystemType = true;
            attribute.InitialValue = null;
            attribute.Type = typeof(string);
            attribute.ValueTransportable = true;
            attribute.IsPersistent = true;
            // The identifier is stored on the server as the property type id, and
            // OnWriteAttributeValueToSource never writes it back.
            attribute.SourceName = "ixos.dms:PropertyTypeId";
            attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "IsCaseInsensitiveSearchable", "ixos.dms:CaseInsensitiveSearchable");
            attribute.IsPersistent = true;
            attribute.InitialValue = true;
            attribute.EnableWriteThrough = false;

            // This attribute is not persisted, so its value comes only from the constructors and
            // never from the web service.
            attribute = AddModelItemAttribute(attributeCollection, "PrimitiveType", typeof(IPrimitiveType), true);
            attribute.InitialValue = null;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.Get;
            attribute.EnableWriteThrough = false;

            attribute = AddAttribute(attributeCollection, "SortOrder", "ixos.dms:SortDirection");
            attribute.IsPersistent = true;
            attribute.InitialValue = IndexPropertyDescriptorSortOrder.Ascending;
            attribute.EnableWriteThrough = false;
        }

        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object result = null;

            // The server holds the sort direction as a boolean, so the value is converted here
            // into the ascending or descending enum.
            if (modelItemAttribute.SourceName == "ixos.dms:SortDirection")
            {
                WSSimpleProperty wsSimpleProperty = WSProperties[modelItemAttribute.SourceName] as WSSimpleProperty;
                // If the property is absent the result stays null, and the SortOrder getter would
                // then fail when it unboxes that null.
                if (wsSimpleProperty != null)
                {
                    // The Primitive Type must be read from the DataDictionary to get the DataType.
                    IPrimitiveType primitiveType = Model.DataDictionary.GetPrimitiveTypeByIdentifier(wsSimpleProperty.id);
                    // A true value means ascending and false means descending, which mirrors the
                    // comparison made on write.
                    bool sortAsc = (bool)WSConvert.ToModelValue(wsSimpleProperty, primitiveType.DataType);
                    result = sortAsc ? IndexPropertyDescriptorSortOrder.Ascending : IndexPropertyDescriptorSortOrder.Descending;
                }
            }
            else
            {
                result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
            }
            return result;
        }

        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            if (modelItemAttribute.SourceName == "ixos.dms:CaseInsensitiveSearchable")
            {
                // The value is written as a web service boolean, and the cast assumes the property
                // created for this name is a WSSimpleProperty.
                WSSimpleProperty wsSimpleProperty = GetCreateWSPropertyModified(modelItemAttribute.SourceName, false) as WSSimpleProperty;
                wsSimpleProperty.value = WSConvert.ToWSValue(value, DataType.Boolean);
                return;
            }

            // DMS only knows it as Primitive Type, think of PropertyType field.
            if (modelItemAttribute.SourceName == "ixos.dms:PropertyTypeId")
            {
                return;
            }

            if (modelItemAttribute.SourceName == "ixos.dms:SortDirection")
            {
                WSSimpleProperty wsSimpleProperty = GetCreateWSPropertyModified(modelItemAttribute.SourceName, false) as WSSimpleProperty;
                // Ascending is written as true and Descending as false.
                wsSimpleProperty.value = WSConvert.ToWSValue(IndexPropertyDescriptorSortOrder.Ascending == (IndexPropertyDescriptorSortOrder)value, DataType.Boolean);
                return;
            }

            base.OnWriteAttributeValueToSource(modelItemAttribute, value);
        }

        public override WSPropertySet CreateSourceObject(WSAction[] wsActions)
        {
            WSIndexPropertyDescriptor wsIndexPropertyDescriptor = new WSIndexPropertyDescriptor();
            wsIndexPropertyDescriptor.wsActions = wsActions;
            return wsIndexPropertyDescriptor;
        }

        public override WSPropertySet CreateSourceObjectForCreateUpdate()
        {
            // This assumes the base object always has at least one action; an empty action array
            // would throw here.
            WSIndexPropertyDescriptor wsIndexPropertyDescriptor = base.CreateSourceObjectForCreateUpdate() as WSIndexPropertyDescriptor;
            // For adding index property descriptors, no Create action is allowed!
            if (wsIndexPropertyDescriptor.wsActions[0].wsAction == ActionEnum.Create)
            {
                // The Create action carries the identifier as its only parameter.
                wsIndexPropertyDescriptor.wsActions[0].@params = new string[] { this.Identifier };
            }
            return wsIndexPropertyDescriptor;
        }

        /// <summary>
        /// Needed for Indexes, because Identifier is data type and not really an entity...
        /// </summary>
        protected override bool EntityTypeIdRequiredForNewlyCreated
        {
            // New descriptors need no entity type id, because their identifier names a data type.
            get { return false; }
        }

        #endregion

        #region Class Specific.

        /// <summary>
        /// Gets the source object as WSIndexPropertyDescriptor.
        /// </summary>
        private WSIndexPropertyDescriptor WSIndexPropertyDescriptor
        {
            get
            {
                return WSObject as WSIndexPropertyDescriptor;
            }
        }

        #endregion
    }
}

/*
 * Models a registered cross-data-dictionary relation type as a project model item. Its source and
 * target entity types, property mappings, univalence flag and identifiers live in an attribute
 * collection that is mirrored to an internal relation type object. OnInitAttributes declares those
 * attributes. Connect creates the internal object through the parent ProjectEntityType's source
 * object, pushes the current attribute values into it and then connects each
 * CrossDataDictionaryPropertyMapping. Disconnect undoes these steps in reverse order. Attribute
 * reads and writes are routed by source name through OnReadAttributeValueFromSource and
 * OnWriteAttributeValueToSource to RelationTypeInternal. Stored identifiers carry
 * IdentifierPrefix, which is stripped for display and for uniqueness checks and added back on
 * write.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// This IModelItem is the descriptor for registered CrossDataDictionaryRelationType
    /// </summary>

    [Serializable()]
    public class CrossDataDictionaryRelationTypeDescriptor : CustType, IRelationType, IRelationDescriptor
    {
        /// <summary>
        /// Prefix carried by the stored Identifier. For example, a stored "0Order" is shown as
        /// "Order", and writing "Order" through DisplayIdentifier stores "0Order".
        /// </summary>
        public const string IdentifierPrefix = "0";

        #region Constructors

        /// <summary>
        /// Leaves Project unset. GetEntityType and OnValidate read members of Project, so it must
        /// be assigned before they run.
        /// </summary>
        public CrossDataDictionaryRelationTypeDescriptor()
            : base()
        {
        }

        /// <summary>
        /// Sets the identifier and project for a new item. State is not touched here, unlike in the
        /// ITypeInternal overload.
        /// </summary>
        public CrossDataDictionaryRelationTypeDescriptor(string identifier, IProject project)
            : base(identifier)
        {
            this.Project = project;
        }

        /// <summary>
        /// Wraps an existing internal type and marks the item NotNew. Because of that, Connect
        /// passes true as the second argument of CreateCrossDataDictionaryRelationTypeInternal.
        /// </summary>
        public CrossDataDictionaryRelationTypeDescriptor(ITypeInternal typeInternal, IProject project)
            : base(typeInternal)
        {
            this.Project = project;

            this.State = ModelItemState.NotNew;
        }

        #endregion

        #region public

        public IPropertyMappingInternal CreatePropertyMappingInternal(IPrimitiveType sourcePropertyType, IPrimitiveType targetPropertyType)
        {
            return null;
        }

        public void RemovePropertyMappingInternal(IPropertyMappingInternal propertyMappingInternal)
        {
        }


        /// <summary>
        /// Returns the same object as PropertyMappings, seen through the non-generic ICollection
        /// interface.
        /// </summary>
        public System.Collections.ICollection PropertyMappingsInternal
        {
            get
            {
                return this.PropertyMappings;
            }
        }

        /// <summary>
        /// The new mapping is bound to this descriptor but is not added to PropertyMappings; the
        /// caller has to add it.
        /// </summary>
        public IPropertyMapping CreatePropertyMapping()
        {
            CrossDataDictionaryPropertyMapping propertyMapping = new CrossDataDictionaryPropertyMapping(this);
            return propertyMapping;
        }

        /// <summary>
        /// When read from the source, the value is resolved through GetEntityType against the
        /// project's entity types. It is therefore null when no matching project entity type
        /// exists.
        /// </summary>
        public IEntityType SourceEntityType
        {
            get { return this.GetAttributeValue("SourceEntityType") as IEntityType; }
            set { this.SetAttributeValue("SourceEntityType", value); }
        }

        public IEntityType TargetEntityType
        {
            get { return this.GetAttributeValue("TargetEntityType") as IEntityType; }
            set { this.SetAttributeValue("TargetEntityType", value); }
        }

        /// <summary>
        /// A composition collection. When it is loaded from the source, it gets one
        /// CrossDataDictionaryPropertyMapping for each internal mapping.
        /// </summary>
        public IModelItemCollection<IPropertyMapping> PropertyMappings
        {
            get { return this.GetAttributeValue("PropertyMappings") as IModelItemCollection<IPropertyMapping>; }
            set { this.SetAttributeValue("PropertyMappings", value); }
        }

        /// <summary>
        /// Matches mappings by the identifiers of their source and target property types, not by
        /// reference, and stops at the first match. For example, an existing mapping A→B makes any
        /// other A→B mapping count as contained, while B→A does not.
        /// </summary>
        public bool ContainsPropertyMapping(IPropertyMapping propertyMapping)
        {
            bool containsPropertyMapping = false;

            foreach (IPropertyMapping currentPropertyMapping in this.PropertyMappings)
            {
                if (currentPropertyMapping.SourcePropertyType.Identifier == propertyMapping.SourcePropertyType.Identifier &&
                    currentPropertyMapping.TargetPropertyType.Identifier == propertyMapping.TargetPropertyType.Identifier)
                {
                    containsPropertyMapping = true;
                    break;
                }
            }

            return containsPropertyMapping;
        }

        /// <summary>
        /// The cast unboxes the attribute value. OnInitAttributes gives it an initial value of
        /// false.
        /// </summary>
        public virtual bool IsUnivalent
        {
            get { return (bool)this.GetAttributeValue("IsUnivalent"); }
            set { this.SetAttributeValue("IsUnivalent", value); }
        }

        /// <summary>
        /// Cardinality suffix for display: ":1" when univalent and ":n" otherwise.
        /// </summary>
        public string DisplayIsUnivalent
        {
            get
            {
                if (IsUnivalent)
                    return ":1";
                else
                    return ":n";
            }
        }
        #endregion

        #region IRelationDescriptor Members

        /// <summary>
        /// The descriptor itself serves as the relation's property type, and RelationType casts
        /// this same object to IRelationType.
        /// </summary>
        public IPropertyType PropertyType
        {
            get { return this; }
        }

        public bool Inherited
        {
            get { return false; }
        }

        #endregion

        #region AbstractModusModelItem Overrides/Impl

        /// <summary>
        /// Declared read-only. OnReadAttributeValueFromSource derives the value from Identifier.
        /// </summary>
        [AttributeDefinition("DisplayIdentifier", typeof(string),
            false, false, null, null,
            false, true, Accessibility.ReadOnly)]
        public override string DisplayIdentifier
        {
            get { return this.GetAttributeValue("DisplayIdentifier") as string; }
            set { this.SetAttributeValue("DisplayIdentifier", value); }
        }


        public override SourceType SourceType
        {
            get { return SourceType.XDD; }
        }

        public override string SourceText
        {
            get { return String.Empty; }
        }


        public override string TypeText
        {
            get
            {
                // The display name of the type is looked up by a fixed key through
                // DorraTec.GetString.
                return DorraTec.GetString("DisplayType.CrossDataDictionaryRelationTypeDescriptor");
            }
        }

        #endregion

        #region Base Overrides

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            //id attribute is mandatory and uniqueness must be guaranteed in appropriate scope
            base.OnInitAttributes(attributeCollection);

            // Identifier becomes read-only and is checked by the nested validator for uniqueness
            // within the enclosing project entity type.
            AbstractAttribute abstractAttribute = ( AbstractAttribute ) attributeCollection["Identifier"];
            abstractAttribute.Accessibility = Accessibility.ReadOnly;
            abstractAttribute.Validator = new CrossDataDictionaryRelationTypeDescriptorIdentifierValidator();

            // DisplayIdentifier uses the same validator as Identifier.
            // OnReadAttributeValueFromSource derives it from Identifier, and
            // OnWriteAttributeValueToSource turns a write into an Identifier update.
            abstractAttribute = AddAttribute(attributeCollection, "DisplayIdentifier", true);
            abstractAttribute.CacheValue = false;
            abstractAttribute.EnableWriteThrough = true;
            abstractAttribute.Accessibility = Accessibility.ReadOnly;
            abstractAttribute.Validator = new CrossDataDictionaryRelationTypeDescriptorIdentifierValidator();

            // Switches off validation of DisplayName.
            abstractAttribute = attributeCollection["DisplayName"] as AbstractAttribute;
            abstractAttribute.Validator = null;

            // Project is neither persisted nor validated; only the constructors set it.
            abstractAttribute = AddModelItemAttribute(attributeCollection, "Project", typeof(IProject), true);
            abstractAttribute.IsPersistent = false;
            abstractAttribute.Accessibility = Accessibility.ReadOnly;
            abstractAttribute.EnableValidation = false;

            // Both entity type references start as null and are persisted.
            abstractAttribute = AddModelItemAttribute(attributeCollection, "TargetEntityType", typeof(IEntityType), true);
            abstractAttribute.InitialValue = null;
            abstractAttribute.IsPersistent = true;
            abstractAttribute.Accessibility = Accessibility.ReadOnly;

            abstractAttribute = AddModelItemAttribute(attributeCollection, "SourceEntityType", typeof(IEntityType), true);
            abstractAttribute.InitialValue = null;
            abstractAttribute.IsPersistent = true;
            abstractAttribute.Accessibility = Accessibility.ReadOnly;

            // PropertyMappings is declared as a read-only composition collection of
            // IPropertyMapping.
            AddGenericModelItemCollectionAttribute(attributeCollection, "PropertyMappings", typeof(IPropertyMapping),
                PersistenceMode.Composition, ModelItemCollectionKeyMode.All,
                false, false, true, false,
                Accessibility.ReadOnly, false, true, true);

            // IsUnivalent is persisted and defaults to false.
            abstractAttribute = AddAttribute(attributeCollection, "IsUnivalent");
            abstractAttribute.IsPersistent = true;
            abstractAttribute.InitialValue = false;
            abstractAttribute.CacheValue = false;
            abstractAttribute.Accessibility = Accessibility.ReadOnly;
        }

        public override void Connect(IModelItem parentModelItem)
        {
            // Runs only once per connection; a second call while connected does nothing.
            if( !this.Connected )
            {
                base.Connect(parentModelItem);

                // The parent must be a ProjectEntityType whose SourceObject implements
                // IProjectEntityTypeInternal. The State flag tells the parent whether the relation
                // already existed.
                ProjectEntityType projectEntityType = parentModelItem as ProjectEntityType;
                IProjectEntityTypeInternal projectEntityTypeInternal = projectEntityType.SourceObject as IProjectEntityTypeInternal;
                SourceObject = projectEntityTypeInternal.CreateCrossDataDictionaryRelationTypeInternal(this.Identifier, this.State == ModelItemState.NotNew );
                // Pushes the current attribute values into the newly created internal object
                // before any mappings are connected to it.
                this.WriteAttributeValuesToSource();

                // Mappings are connected last, so that they attach to a descriptor whose internal
                // relation type already exists.
                foreach( IPropertyMapping propertyMapping in this.PropertyMappings )
                {
                    this.ConnectDmsSubItem(propertyMapping);
                }
            }
        }


        public override void Disconnect(IModelItem parentModelItem)
        {
            if (Connected)
            {

                // Mappings are detached first, the reverse of Connect.
                foreach (IPropertyMapping propertyMapping in this.PropertyMappings)
                {
                    this.DisconnectDmsSubItem(propertyMapping);
                }
                ProjectEntityType projectEntityType = parentModelItem as ProjectEntityType;
                IProjectEntityTypeInternal projectEntityTypeInternal = projectEntityType.SourceObject as IProjectEntityTypeInternal;
                // The internal relation type is removed from the parent by Identifier, so
                // Identifier must still equal the one used in Connect.
                projectEntityTypeInternal.RemoveCrossDataDictionaryRelationTypeInternal(Identifier);
                SourceObject = null;

                // The base disconnect runs last, after SourceObject has been cleared.
                base.Disconnect(parentModelItem);
            }
        }

        public override void ConnectDmsSubItem(IModelItem modelItem)
        {
            AbstractModelItem abstractDmsModelItem = modelItem as AbstractModelItem;

            // Items that are already connected, or that are not AbstractModelItem, are skipped.
            // Only CrossDataDictionaryPropertyMapping items are connected, with this descriptor as
            // their parent.
            if (abstractDmsModelItem != null
                && !abstractDmsModelItem.Connected)
            {
                if (abstractDmsModelItem is CrossDataDictionaryPropertyMapping)
                {
                    abstractDmsModelItem.Connect(this);
                }
            }
        }

        public override void DisconnectDmsSubItem(IModelItem modelItem)
        {
            AbstractModelItem abstractDmsModelItem = modelItem as AbstractModelItem;

            // Mirrors ConnectDmsSubItem: only connected CrossDataDictionaryPropertyMapping items
            // are detached.
            if (abstractDmsModelItem != null
                && abstractDmsModelItem.Connected)
            {
                if (abstractDmsModelItem is CrossDataDictionaryPropertyMapping)
                {
                    abstractDmsModelItem.Disconnect(this);
                }
            }
        }

        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object attributeValue = null;

            switch (modelItemAttribute.SourceName)
            {
                case "DisplayIdentifier":
                    {
                        // Strips one leading IdentifierPrefix; for example, "0Order" becomes
                        // "Order". An identifier without the prefix is returned as it is.
                        string displayIdentifier = Identifier;
                        if (displayIdentifier.StartsWith(IdentifierPrefix))
                            displayIdentifier = displayIdentifier.Substring(1);
                        attributeValue = displayIdentifier;
                        break;
                    }
                case "PropertyMappings":
                    {
                        // Wraps each internal mapping in a CrossDataDictionaryPropertyMapping and
                        // adds it to the collection the caller supplied. That same collection
                        // becomes the attribute value.
                        foreach (IPropertyMappingInternal propertyMappingInternal in this.RelationTypeInternal.PropertyMappingsInternal)
                        {
                            IPropertyMapping propertyMapping = new CrossDataDictionaryPropertyMapping(propertyMappingInternal, this);
                            modelItemCollection.Add(propertyMapping);
                            IPropertyType sourcePropertyType = propertyMapping.SourcePropertyType;
                            IPropertyType targetPropertyType = propertyMapping.TargetPropertyType;
                        }
                        attributeValue = modelItemCollection;
                    }
                    break;

                case "nordaza.dms:Id":
                    {
                        // The "nordaza.dms:Id" source name maps to the internal object's
                        // Identifier.
                        attributeValue = this.RelationTypeInternal.Identifier;
                    }
                    break;

                case "SourceEntityType":
                    {
                        // The internal entity type is turned back into a model entity type by
                        // identifier through GetEntityType, which yields null when the project has
                        // no such entity type.
                        attributeValue = this.GetEntityType(this.RelationTypeInternal.SourceEntityType.Identifier);
                    }
                    break;
                case "TargetEntityType":
                    {
                        attributeValue = this.GetEntityType(this.RelationTypeInternal.TargetEntityType.Identifier);
                    }
                    break;
                case "IsUnivalent":
                    {
                        // Read directly from the internal object.
                        attributeValue = this.RelationTypeInternal.IsUnivalent;
                    }
                    break;


                default:
                    {
                        // Any other source name is handled by the base class.
                        attributeValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    }
                    break;
            }
              
            return attributeValue;
        }



        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            switch (modelItemAttribute.SourceName)
            {
                case "DisplayIdentifier":
                    {
                        // Adds the prefix unless the value already has it: "Order" is stored as
                        // "0Order" and "0Order" stays "0Order". A null or non-string value sets
                        // Identifier to null.
                        string identifier = value as string;
                        if (identifier != null && !identifier.StartsWith(IdentifierPrefix))
                            identifier = IdentifierPrefix + value;
                        Identifier = identifier;
                    }
                    break;

                case "nordaza.dms:Id":
                    {
                        this.RelationTypeInternal.Identifier = value as string;
                    }
                    break;

                case "SourceEntityType":
                    {
                        // A value that is not an IEntityType is written as null.
                        this.RelationTypeInternal.SourceEntityType = value as IEntityType;
                    }
                    break;
                case "TargetEntityType":
                    {
                        this.RelationTypeInternal.TargetEntityType = value as IEntityType;
                    }
                    break;
                case "IsUnivalent":
                    {
                        // The value must be a boxed bool; unboxing null throws.
                        this.RelationTypeInternal.IsUnivalent = (bool)value;
                    }
                    break;
             
                default:
                    {
                        base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                    }
                    break;
            }
        }

        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError validateError = null;

            // first validate mapping
            if ((validateModeToDo & ValidateMode.Structure) != 0)
            {
                foreach (IPropertyMapping propertyMapping in this.PropertyMappings)
                {
                    if (propertyMapping.SourcePropertyType == null || propertyMapping.TargetPropertyType == null)
                    {
                        validateError = new ValidateError(ValidateErrorType.Invalid, "", DorraTecWS.FormatString("CrossDataDictionaryRelationTypeDescriptor.Validate.ErrorInMapping", this.DisplayIdentifier)); ;

                        // The log text combines the lower-cased type text (invariant culture),
                        // Identifier, the project's display identifier and the error description.
                        string message = DorraTecWS.FormatString("DmsProjectModelItem.ErrorText.ValidationError",
                        this.TypeText.ToLower(System.Globalization.CultureInfo.InvariantCulture), this.Identifier,
                         this.Project.DisplayIdentifier,
                        validateError.Description);

                        CafeLog.WriteMessage(LogType.Error, message, false );
                        break;
                    }
                }
            }

            // Base validation runs only when the mapping check found no error, so a mapping error
            // is the only error reported.
            if (validateError == null)
            {
                validateError = base.OnValidate(validateModeDone, validateModeToDo);
            }

            return validateError;
        }
        #endregion

        #region Other

        public  IRelationType RelationType
        {
            // Returns this descriptor cast to IRelationType.
            get { return this.PropertyType as IRelationType; }
        }

        #endregion

        #region Private

        private IRelationTypeInternal RelationTypeInternal
        {
            // All attribute reads and writes that target the internal object go through this cast
            // of DmsObject. It is null when DmsObject does not implement IRelationTypeInternal.
            get { return DmsObject as IRelationTypeInternal; }
        }

        //---Business objects----------------------
        private IProject Project
        {
            // A non-persistent attribute that only the constructors set. It is used to resolve
            // entity types and to build log messages.
            get { return this.GetAttributeValue("Project") as IProject; }
            set { SetAttributeValue("Project", value); }
        }


        private IEntityType GetEntityType(string identifier)
        {
            IEntityType entityType = null;
            // Looks up the project entity type by identifier and returns the entity type it
            // references. The result is null when nothing is found or the item is not an
            // IProjectEntityType.
            IProjectEntityType projectEntityType = this.Project.ProjectEntityTypes.GetItemByIdentifier(identifier) as IProjectEntityType;

            if (projectEntityType != null)
            {
                entityType = projectEntityType.ReferencedEntityType;
            }

            return entityType;
        }

        #endregion
        #region FieldDefinitionIdentifierValidator
        /// <summary>
        /// Checks that the identifier is unique within its project entity type
        /// </summary>
        [Serializable()]
        public class CrossDataDictionaryRelationTypeDescriptorIdentifierValidator : IdentifierValidator
        {
            /// <summary>
            /// Validator that the Identifier and DisplayIdentifier attributes use to reject
            /// duplicate identifiers within a project entity type.
            /// </summary>
            public CrossDataDictionaryRelationTypeDescriptorIdentifierValidator()
                : base()
            {
            }

            protected override string GetIdentifier(object value)
            {
                // Strips one leading IdentifierPrefix, so "0Order" becomes "Order".
                // OnCheckUniqueness adds the prefix back before it looks the identifier up.
                string textValue = value as string;
                if (textValue.StartsWith(IdentifierPrefix))
                    textValue = textValue.Substring(1);
                return textValue;
            }


            public override string OnCheckUniqueness(IModelItemAttribute modelItemAttribute, string identifier, IModelItem parentModelItem)
            {
                string errorMessage = "";


                // Searches for the enclosing IProjectEntityType starting from the attribute's
                // parent item and falls back to parentModelItem. If neither has one, no error is
                // reported.
                IModelItem parentItem = modelItemAttribute.ParentItem;
                IProjectEntityType projectEntityType = GetParentItemOfType(parentItem, typeof(IProjectEntityType)) as IProjectEntityType;
                if (projectEntityType == null)
                {
                    projectEntityType = GetParentItemOfType(parentModelItem, typeof(IProjectEntityType)) as IProjectEntityType;
                }
                if (projectEntityType != null)
                {
                    // A match counts as a duplicate only when it is a different item by RuntimeId,
                    // so an item's own identifier never conflicts with itself. The empty string
                    // means the value is valid.
                    IModelItem modelItem = projectEntityType.GetItemByUniqueIdentifier(IdentifierPrefix + identifier, typeof(IRelationType));
                    if (modelItem != null && parentItem.RuntimeId != modelItem.RuntimeId)
                        errorMessage = DorraTecWS.FormatString(DuplicateIdentifierMessageKey, identifier);
                }

                return errorMessage;
            }

        }
        #endregion
    }

}

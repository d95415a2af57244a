/*
 * Defines a project-level relation type that keeps its values in the model item's attribute
 * collection and, once connected, copies them into a relation type created on the parent project
 * entity type's source object. Connect creates that source relation, writes the attributes to it
 * and then connects each property mapping. Disconnect runs the same steps in reverse: mappings
 * first, then the source relation. The identifier is shown through DisplayIdentifier without its
 * leading "0" prefix, and the prefix is added back when DisplayIdentifier is written. Validation
 * reports the first mapping that lacks a source or target property type, and only otherwise runs
 * the base checks.
 */
using System.Collections;
using System.Collections.Generic;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{
    public class CrossDataDictionaryRelationTypeDescriptorEx : AbstractType, IRelationType
    {
        /// <summary>
        /// Prefix that stored identifiers carry and the displayed identifier omits: it is stripped
        /// when DisplayIdentifier is read and prepended when it is written, so entering "abc"
        /// stores "0abc".
        /// </summary>
        public const string IdentifierPrefix = "0";

        public CrossDataDictionaryRelationTypeDescriptorEx()
        {
        }

        public CrossDataDictionaryRelationTypeDescriptorEx(string identifier, ModelItemState state)
            : base(identifier, state)
        {
        }

        /// <summary>
        /// Always the empty string; this type has no source text of its own.
        /// </summary>
        public string SourceText { get { return ""; } }
        /// <summary>
        /// Returns null for any pair of primitive types; the mappings this type holds come from
        /// CreatePropertyMapping.
        /// </summary>
        public IPropertyMappingInternal CreatePropertyMappingInternal(IPrimitiveType sourcePropertyType, IPrimitiveType targetPropertyType)
        {
            return null;
        }
        public void RemovePropertyMappingInternal(IPropertyMappingInternal propertyMappingInternal)
        {

        }
        /// <summary>
        /// Exposes the same collection as PropertyMappings through the non-generic ICollection
        /// interface.
        /// </summary>
        public ICollection PropertyMappingsInternal { get { return PropertyMappings; } }
        /// <summary>
        /// Returns a new mapping constructed with this relation type as its owner.
        /// </summary>
        public IPropertyMapping CreatePropertyMapping()
        {
            CrossDataDictionaryPropertyMapping mapping = new CrossDataDictionaryPropertyMapping(this);
            return mapping;
        }
        public IEntityType SourceEntityType
        {
            get { return GetAttributeValue("SourceEntityType") as IEntityType; }
            set { SetAttributeValue("SourceEntityType", value); }
        }
        public IEntityType TargetEntityType
        {
            get { return GetAttributeValue("TargetEntityType") as IEntityType; }
            set { SetAttributeValue("TargetEntityType", value); }
        }
        public Cafe.Model.IModelItemCollection<IPropertyMapping> PropertyMappings
        {
            get { return GetAttributeValue("PropertyMappings") as Cafe.Model.IModelItemCollection<IPropertyMapping>; }
            set { SetAttributeValue("PropertyMappings", value); }
        }
        /// <summary>
        /// Compares by the identifiers of the source and target property types, not by object
        /// reference. An existing A-&gt;B mapping therefore matches any other A-&gt;B mapping, but
        /// not B-&gt;A. An empty collection yields false.
        /// </summary>
        public bool ContainsPropertyMapping(IPropertyMapping propertyMapping)
        {
            bool result = false;
            foreach (IPropertyMapping otherPropertyMapping in PropertyMappings)
            {
                if (otherPropertyMapping.SourcePropertyType.Identifier == propertyMapping.SourcePropertyType.Identifier &&
                    otherPropertyMapping.TargetPropertyType.Identifier == propertyMapping.TargetPropertyType.Identifier)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        public virtual bool IsUnivalent
        {
            // The cast expects a bool; OnInitAttributes gives the attribute an initial value of
            // false.
            get { return (bool)GetAttributeValue("IsUnivalent"); }
            set { SetAttributeValue("IsUnivalent", value); }
        }
        public string DisplayIsUnivalent
        {
            // Cardinality suffix for display, ":1" when univalent and ":n" otherwise.
            get { return IsUnivalent ? ":1" : ":n"; }
        }

        // ------------------------------------------------------------------------- 
        // - IPropertyDescriptor abstract interface
        // -------------------------------------------------------------------------
        /// <summary>
        /// Returns the property type belonging to this property descriptor.
        /// </summary>
        public IPropertyType PropertyType
        {
            // The descriptor serves as its own property type.
            get { return this; }
        }
        /// <summary>
        /// Signals, whether this property is inherited from a base type.
        /// </summary>
        public bool Inherited
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the identifier the descriptor should have without the prefix.
        /// This is overridden from base class to allow proper entering of the identifier with regard to the prefix.
        /// </summary>
        public override string DisplayIdentifier
        {

            get
            {
                // OnInitAttributes sets this attribute up uncached and write-through, and the
                // DisplayIdentifier cases in the read and write overrides below derive it from
                // Identifier and store it back there.
                return GetAttributeValue("DisplayIdentifier") as string;
            }
            set
            {
                SetAttributeValue("DisplayIdentifier", value);
            }
        }
        /// <summary>
        /// Overridden.
        /// </summary>
        /// <returns></returns>
        public override SourceType SourceType
        {
            // Fixed to business logic for every instance.
            get { return Cafe.Model.SourceType.BusinessLogic; }
        }
        /// <summary>
        /// Overridden.
        /// </summary>
        public override string TypeText
        {
            // Localized type name looked up by resource key; OnValidate uses it, lower-cased, in
            // its log message.
            get { return DorraTec.GetString("DisplayType.CrossDataDictionaryRelationTypeDescriptor"); }
        }

        /// <summary>
        /// Overridden: Initializes attributes
        /// </summary>
        /// <param name="attributeCollection"></param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);
            // Makes the inherited Identifier editable and checks it with the identifier validator
            // nested in the related descriptor class.
            var nameAttribute = (AbstractAttribute)attributeCollection["Identifier"];
            nameAttribute.Accessibility = Accessibility.ReadWrite;
            nameAttribute.Validator = new CrossDataDictionaryRelationTypeDescriptor.CrossDataDictionaryRelationTypeDescriptorIdentifierValidator();
            // overrides the identifier descriptor - we need this to handle prefixes 
            nameAttribute = AddAttribute(attributeCollection, "DisplayIdentifier", true);
            // These settings pair with the DisplayIdentifier cases in
            // OnReadAttributeValueFromSource and OnWriteAttributeValueToSource. They give it the
            // same validator as Identifier.
            nameAttribute.CacheValue = false;
            nameAttribute.EnableWriteThrough = true;
            nameAttribute.Accessibility = Accessibility.ReadWrite;
            nameAttribute.Validator = new CrossDataDictionaryRelationTypeDescriptor.CrossDataDictionaryRelationTypeDescriptorIdentifierValidator();

            // Adjust display name
            nameAttribute = attributeCollection["DisplayName"] as AbstractAttribute;
            // Removes validation from the inherited display name.
            nameAttribute.Validator = null;

            // Source and target entity types are persisted, editable references that start unset.
            nameAttribute = AddModelItemAttribute(attributeCollection, "TargetEntityType", typeof(IEntityType), true);
            nameAttribute.InitialValue = null;
            nameAttribute.IsPersistent = true;
            nameAttribute.Accessibility = Accessibility.ReadWrite;
            nameAttribute = AddModelItemAttribute(attributeCollection, "SourceEntityType", typeof(IEntityType), true);
            nameAttribute.InitialValue = null;
            nameAttribute.IsPersistent = true;
            nameAttribute.Accessibility = Accessibility.ReadWrite;

            // add attribute for all property mappings
            AddGenericModelItemCollectionAttribute(attributeCollection, "PropertyMappings", typeof(IPropertyMapping),
                PersistenceMode.None, ModelItemCollectionKeyMode.Identifier, false, false,
                true, false, Accessibility.ReadWrite, false, true, true);


            // Persisted, uncached flag that starts false; IsUnivalent and DisplayIsUnivalent read
            // it.
            nameAttribute = AddAttribute(attributeCollection, "IsUnivalent");
            nameAttribute.IsPersistent = true;
            nameAttribute.InitialValue = false;
            nameAttribute.CacheValue = false;
            nameAttribute.Accessibility = Accessibility.ReadWrite;
        }

        public override void Connect(IModelItem parentModelItem)
        {
            // The guard turns a repeated Connect into a no-op.
            if (!Connected)
            {
                // Steps run in a fixed order: base Connect, then creating the source relation,
                // then writing the attributes, then connecting the mappings. Mappings are
                // connected only after SourceObject is set.
                base.Connect(parentModelItem);

                // Precondition: the parent is a ProjectEntityType whose source object implements
                // IProjectEntityTypeInternal.
                ProjectEntityType parent = parentModelItem as ProjectEntityType;
                // The source relation is created under this item's Identifier, and the flag passed
                // with it is true only when State is New.
                IProjectEntityTypeInternal sourceDictionaryEntityType = parent.SourceObject as IProjectEntityTypeInternal;
                // Create the cross data dictionary relation type in the source entity type
                SourceObject = sourceDictionaryEntityType.CreateCrossDataDictionaryRelationTypeInternal(Identifier, State == ModelItemState.New ? true : false);
                // Write valid attributes to source

                WriteAttributeValuesToSource();
                // Each mapping goes through ConnectSubItem, which skips mappings that are already
                // connected and items of any other type.
                foreach (IPropertyMapping pm in PropertyMappings)
                {
                    ConnectSubItem(pm);
                }

            }
        }

        public override void Disconnect(IModelItem parentModelItem)
        {
            // Reverses Connect: mappings first, then the source relation is removed by Identifier,
            // SourceObject is cleared, and base Disconnect runs last.
            if (Connected)
            {
                // Disconnect the property mappings
                foreach (IPropertyMapping pm in PropertyMappings)
                {
                    DisconnectSubItem(pm, false);
                }

                ProjectEntityType parent = parentModelItem as ProjectEntityType;
                IProjectEntityTypeInternal sourceOwlEntityType = parent.SourceObject as IProjectEntityTypeInternal;
                // Remove the cross data dictionary relation type from the source entity type
                sourceOwlEntityType.RemoveCrossDataDictionaryRelationTypeInternal(Identifier);

                SourceObject = null;

                // Finalize disconnect
                base.Disconnect(parentModelItem);
            }
        }

        public override void ConnectSubItem(IModelItem modelItem)
        {
            // Only unconnected CrossDataDictionaryPropertyMapping items are connected, with this
            // relation type as their parent; other items are ignored.
            AbstractModelItem subItem = modelItem as AbstractModelItem;
            if (subItem != null && !subItem.Connected)
            {
                if (subItem is CrossDataDictionaryPropertyMapping)
                {
                    subItem.Connect(this);
                }
            }
        }

        public override void DisconnectSubItem(IModelItem modelItem, bool reversible)
        {
            // Only connected CrossDataDictionaryPropertyMapping items are disconnected; the
            // reversible argument is not used here.
            AbstractModelItem subItem = modelItem as AbstractModelItem;
            if (subItem != null && subItem.Connected)
            {
                if (subItem is CrossDataDictionaryPropertyMapping)
                {
                    subItem.Disconnect(this);
                }
            }
        }

        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object result = null;
            switch (modelItemAttribute.SourceName)
            {
                // Strips one leading prefix from Identifier: "0abc" gives "abc", "00abc" gives
                // "0abc", and "abc" is returned unchanged.
                case "DisplayIdentifier":
                    string id = this.Identifier;
                    if (id.StartsWith(IdentifierPrefix))
                        id = id.Substring(IdentifierPrefix.Length);
                    result = id;
                    break;
                default:
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            return result;
        }
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            switch (modelItemAttribute.SourceName)
            {
                case "DisplayIdentifier":
                    // Prepends the prefix unless it is already there: "abc" becomes "0abc" while
                    // "0abc" stays as it is, so a value entered with a leading "0" reads back
                    // without it. A null or non-string value sets Identifier to null.
                    string displayIdentifier = value as string;
                    if (displayIdentifier != null && !displayIdentifier.StartsWith(IdentifierPrefix))
                    {
                        displayIdentifier = IdentifierPrefix + value;
                    }
                    this.Identifier = displayIdentifier;
                    break;
                default:
                    base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                    break;
            }
        }

        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError validateError = null;
            // Mapping checks run only when Details is among the modes still to do.
            if ((validateModeToDo & ValidateMode.Details) != 0)
            {
                // check the integrity of referenced entity / relation types.
                foreach (IPropertyMapping propertyMapping in this.PropertyMappings)
                {
                    // Stops at the first mapping missing either property type. That error is
                    // logged and returned, and base validation is skipped.
                    if (propertyMapping.SourcePropertyType == null || propertyMapping.TargetPropertyType == null)
                    {
                        // Initialize the validate error
                        validateError = new ValidateError(ValidateErrorType.Invalid, "", DorraTecWS.FormatString("CrossDataDictionaryRelationTypeDescriptor.Validate.ErrorInMapping", this.DisplayIdentifier));
                        // The log line holds the lower-cased type text, the full prefixed
                        // Identifier, the project's display identifier and the error description.
                        string message = DorraTecWS.FormatString("DmsProjectModelItem.ErrorText.ValidationError",
                            this.TypeText.ToLower(System.Globalization.CultureInfo.InvariantCulture),
                            this.Identifier, this.Project.DisplayIdentifier, validateError.Description);
                        CafeLog.WriteMessage(LogType.Error, message, false);

                        break; // exit for each
                    }
                }
            }

            // Check for base class errors
            if (validateError == null)
            {
                validateError = base.OnValidate(validateModeDone, validateModeToDo);
            }
            return validateError;
        }

        /// <summary>
        /// PropertyType returns this, so this is the instance itself seen as IRelationType.
        /// </summary>
        public IRelationType RelationType { get { return this.PropertyType as IRelationType; } }

       /// <summary>
       /// Looks up a project entity type by identifier and returns the entity type it references.
       /// Returns null when no item is found or the item is not an IProjectEntityType.
       /// </summary>
       private IEntityType GetEntityType(string identifier)
       {
           IEntityType result = null;
           IProjectEntityType projectEntityType = this.Project.ProjectEntityTypes.GetItemByIdentifier(identifier) as IProjectEntityType;
           if (projectEntityType != null)
           {
               result = projectEntityType.ReferencedEntityType;
           }

           return result;
       }

    }
}

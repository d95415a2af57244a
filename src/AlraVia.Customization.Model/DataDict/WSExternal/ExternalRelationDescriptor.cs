/*
 * Represents one relation of an external record type as an XML-backed model item, with the
 * relation itself held as an ExternalRelationType in the PropertyType attribute. A new descriptor
 * is built by CreateExternalRelationDescriptor, which gives its relation type a numbered
 * identifier that is unused in the entity type's relation descriptors. When the relation type is
 * read from XML, the relation type is attached to its owning entity type, which is taken from the
 * descriptor's grandparent item. Identifier and DisplayIdentifier are forwarded to that relation
 * type, so PropertyType must be set before either is used. Validation checks the source and target
 * entity types and then the property mappings before the base validation runs.
 */
using System;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Cafe.Util;

using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.WS;
using System.Xml;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    /// <summary>
    /// Relation descriptor whose values live as XML attributes, exposed through the
    /// IRelationDescriptor members below.
    /// </summary>
    public class ExternalRelationDescriptor
        : XmlModelItem, IRelationDescriptor
    {
        /// <summary>
        /// Used for new descriptors, which are stored under the
        /// "RelationDescriptors/RelationDescriptor" path.
        /// </summary>
        public ExternalRelationDescriptor()
            : base("RelationDescriptors/RelationDescriptor")
        {
        }
        /// <summary>
        /// Wraps an existing node, passing the node name "IndexPropertyDescriptor" to the base
        /// instead of the path used by the default constructor.
        /// </summary>
        public ExternalRelationDescriptor(XmlNode xmlNode)
            : base("IndexPropertyDescriptor", xmlNode)
        {
        }
        /// <summary>
        /// Lets the caller choose the node name for an existing node.
        /// </summary>
        public ExternalRelationDescriptor(string nodeName, XmlNode xmlNode)
            : base(nodeName, xmlNode)
        {
        }

        #region CreateAndAddRelation
        /// <summary>
        /// Returns a descriptor in state New whose relation type is also New and has
        /// externalEntityType as its source. The descriptor is not added to
        /// externalEntityType.RelationDescriptors here. Uniqueness is checked only against that
        /// collection, so two calls made before either result is added get the same identifier.
        /// </summary>
        public static ExternalRelationDescriptor CreateExternalRelationDescriptor(IEntityType externalEntityType)
        {
            string nameSpace = externalEntityType.Identifier;
            ExternalRelationDescriptor externalRelationDescriptor = new ExternalRelationDescriptor();

            ExternalRelationType externalRelationType = new ExternalRelationType();
            externalRelationType.SourceEntityType = externalEntityType;
            // For example, if the numbers 1 and 2 are already taken in RelationDescriptors, the
            // new relation type gets the identifier ending in 3.
            externalRelationType.Identifier = CreateUniqueNewIdentifier(nameSpace, "NewRelationship",
                externalEntityType.RelationDescriptors);
            externalRelationType.State = ModelItemState.New;

            externalRelationDescriptor.PropertyType = externalRelationType;

            externalRelationDescriptor.State = ModelItemState.New;

            return externalRelationDescriptor;
        }

        /// <summary>
        /// Appends 1, 2, 3 and so on to the namespaced prefix and returns the first result that
        /// GetItemByIdentifier does not find in the collection. A null or empty prefix is replaced
        /// by "Identifier" first.
        /// </summary>
        private static string CreateUniqueNewIdentifier(string nameSpace, string prefix, IModelItemCollection modelItemCollection)
        {
            if (prefix == null || prefix == "")
            {
                prefix = "Identifier";
            }
            string newIdentifier;
            string prefixWithNameSpace = ExternalDataDictionariesUtil.CreatePropertyTypeIdentifier(nameSpace, prefix);
            int number = 1;
            while (true)
            {
                newIdentifier = prefixWithNameSpace + number.ToString();
                if (modelItemCollection.GetItemByIdentifier(newIdentifier) == null)
                {
                    break;
                }
                number++;
            }
            return newIdentifier;
        }
        #endregion

        /// <summary>
        /// Registers four persistent, read-only attributes, each with the XML name it is stored
        /// under and a default value.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);
            AbstractAttribute attrib;
            attrib = AddXmlAttribute(attributeCollection, "Identifier", "identifier");
            attrib.Accessibility = Accessibility.ReadOnly;
            attrib.IsPersistent = true;
            attrib.InitialValue = "";
            // The XML name is "casesensitive" and the stored value is the opposite of the
            // property: the default "False" makes IsCaseInsensitiveSearchable return true.
            attrib = AddXmlAttribute(attributeCollection, "IsCaseInsensitiveSearchable", "casesensitive");
            attrib.Accessibility = Accessibility.ReadOnly;
            attrib.IsPersistent = true;
            attrib.InitialValue = "False";
            // Stores whether sorting is ascending, so the default "True" reads as Ascending.
            attrib = AddXmlAttribute(attributeCollection, "SortOrder", "sortdirection");
            attrib.Accessibility = Accessibility.ReadOnly;
            attrib.IsPersistent = true;
            attrib.InitialValue = "True";
            // PropertyType is read from a nested "RelationType" element as an
            // ExternalRelationType. It starts as null, so PropertyType-dependent members need a
            // loaded or assigned relation type.
            attrib = AddXmlModelItemAttribute(attributeCollection, "PropertyType", "RelationType",
                typeof(ExternalRelationType), "ModelWS",
                "AlraVia.Customization.Model.DataDict.WSExternal.ExternalRelationType");
            attrib.Accessibility = Accessibility.ReadOnly;
            attrib.IsPersistent = true;
            attrib.InitialValue = null;
        }

        /// <summary>
        /// Only the "RelationType" source gets extra handling; every other attribute is read by the
        /// base class unchanged.
        /// </summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute,
            IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object readValue = null;

            // custom handling to initialize sourceentity type explicitly
            switch (modelItemAttribute.SourceName)
            {
                case "RelationType":
                    readValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection,
                        readAttributeValueMode);
                    //next lines are to prevent  "AlraVia.Cafe.Model.ModelItemNotChangeableException: Attribute cannot be set because its model item is read only."

                    StateLocked = true;  // locks the extrelationdescriptors and below
                    ExternalRelationType exttype = readValue as ExternalRelationType;
                    exttype.StateLocked = true; //the dref and the itemreflist
                    exttype.ItemTypeRefs.StateLocked = true;
                    foreach (ExternalItemTypeRef item in exttype.ItemTypeRefs)
                    {
                        item.StateLocked = true;
                    }
                    // The grandparent item is taken as the owning entity type. If the grandparent
                    // is not an IEntityType, SourceEntityType is set to null.
                    exttype.SourceEntityType = this.ParentItem.ParentItem as IEntityType; //will attachto the reference
                    //unlock
                    foreach (ExternalItemTypeRef item in exttype.ItemTypeRefs)
                    {
                        item.StateLocked = false;
                    }
                    exttype.ItemTypeRefs.StateLocked = false;
                    exttype.StateLocked = false;
                    StateLocked = false;
                    break;
                default:
                    readValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection,
                        readAttributeValueMode);
                    break;
            }
            return readValue;
        }
        /// <summary>
        /// Writing "identifier" ignores the value passed in and writes the relation type's
        /// identifier, so the XML always matches PropertyType.
        /// </summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            switch (modelItemAttribute.SourceName)
            {
                case "identifier":
                    base.OnWriteAttributeValueToSource(modelItemAttribute, PropertyType.Identifier);
                    break;
                default:
                    base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                    break;
            }
        }

        /// <summary>
        /// The identifier is owned by the relation type. The setter updates the relation type and
        /// also the descriptor's "Identifier" attribute, so the two do not drift apart.
        /// </summary>
        public override string Identifier
        {
            get { return PropertyType.Identifier; }
            set
            {
                PropertyType.Identifier = value;
                SetAttributeValue("Identifier", value);
            }
        }
        public override string DisplayIdentifier
        {
            get { return PropertyType.DisplayIdentifier; }
            set { PropertyType.DisplayIdentifier = value; }
        }

        /// <summary>
        /// Returns CmodDataDict in every case, regardless of what the XML contains.
        /// </summary>
        public override SourceType SourceType  //use cmod dict for rels
        {
            get { return SourceType.CmodDataDict; }
        }

        #region IRelationDescriptor Members


        public IPropertyType PropertyType
        {
            get { return GetAttributeValue("PropertyType") as IPropertyType; }
            set { SetAttributeValue("PropertyType", value); }
        }

        /// <summary>
        /// Returns null when PropertyType is not an IRelationType; the validation below
        /// dereferences it without a check.
        /// </summary>
        public IRelationType RelationType
        {
            get { return PropertyType as IRelationType; }
        }

        public bool IsCaseInsensitiveSearchable
        {
            // Negates the stored flag. For example, a stored "False" reads as true, and setting
            // true stores "False".
            get { return !Convert.ToBoolean(GetAttributeValue("IsCaseInsensitiveSearchable")); }
            set { SetAttributeValue("IsCaseInsensitiveSearchable", (!value).ToString()); }
        }


        public IndexPropertyDescriptorSortOrder SortOrder
        {
            get
            {
                // A stored "True" gives Ascending and any other value gives Descending. The setter
                // stores "False" for every value except Ascending.
                bool sortAscending = Convert.ToBoolean(GetAttributeValue("SortOrder"));
                if (sortAscending)
                {
                    return IndexPropertyDescriptorSortOrder.Ascending;
                }
                return IndexPropertyDescriptorSortOrder.Descending;
            }
            set
            {
                bool sortAscending = value == IndexPropertyDescriptorSortOrder.Ascending;
                SetAttributeValue("SortOrder", sortAscending.ToString());
            }
        }

        /// <summary>
        /// External relation descriptors are never reported as inherited.
        /// </summary>
        public bool Inherited
        {
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Returns at most one error: the first problem found among the structure checks. The base
        /// validation runs only if those checks found nothing.
        /// </summary>
        protected override ValidateError OnValidate(
            ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError validateError = null;

            ExternalRelationType externalRelationType = RelationType as ExternalRelationType;

            // The structure checks run only when Structure is among the modes still to do.
            if ((validateModeToDo & ValidateMode.Structure) != 0)
            {
                // The message uses the identifier stored on the ExternalRelationType, because the
                // entity type it names could not be resolved. This case is logged as Info, not
                // Error.
                if (RelationType.SourceEntityType == null)
                {
                    // maybe because item types have not (yet) been loaded
                    IEntityType entityType = AbstractModelItem.GetParentItemOfType(this, typeof(IEntityType))
                        as IEntityType;
                    validateError = new ValidateError(
                        ValidateErrorType.Invalid, "",
                        DorraTecWS.FormatString("ExternalRelationType.Validate.SourceEntityTypeMissing",
                            externalRelationType.SourceEntityTypeIdentifier, DisplayIdentifier,
                            entityType.DisplayIdentifier));
                    string logMessage = DorraTecWS.FormatString("ExternalDataDictionary.Validate.ErrorText",
                        entityType.SourceText, validateError.Description);
                    CafeLog.WriteMessage(LogType.Info, logMessage, false);
                }
                else if (RelationType.TargetEntityType == null)
                {
                    // maybe because item types have not (yet) been loaded
                    IEntityType entityType = AbstractModelItem.GetParentItemOfType(this, typeof(IEntityType))
                        as IEntityType;
                    validateError = new ValidateError(
                        ValidateErrorType.Invalid, "",
                        DorraTecWS.FormatString("ExternalRelationType.Validate.TargetEntityTypeMissing",
                            externalRelationType.TargetEntityTypeIdentifier, DisplayIdentifier,
                            entityType.DisplayIdentifier));
                    string logMessage = DorraTecWS.FormatString("ExternalDataDictionary.Validate.ErrorText",
                        entityType.SourceText, validateError.Description);
                    CafeLog.WriteMessage(LogType.Info, logMessage, false);
                }
                else if (RelationType.PropertyMappings.Count == 0) // rel does not ave maps - this is not possible 
                {
                    string logMessage = "Mappings must not be empty in " + LogIdentity + ".";
                    CafeLog.WriteMessage(LogType.Error, logMessage, false);
                    validateError = new ValidateError(
                        ValidateErrorType.Invalid, "",
                        DorraTecWS.GetString("ExternalRelationDescriptor.ValidationError.MissingMappings"));
                }
                else
                {
				   /* loops through all mappings looking for missing source or target property types -  it's not possible to work without these properties */
                    foreach (IPropertyMapping propertyMapping in RelationType.PropertyMappings)
                    {
                        if (propertyMapping.SourcePropertyType == null)
                        {
                            string logMessage = "Source property type is missing in the mappings of " + LogIdentity + ".";
                            CafeLog.WriteMessage(LogType.Error, logMessage, false);
                            validateError = new ValidateError(
                                ValidateErrorType.Invalid, "",
                                DorraTecWS.GetString(
                                    "ExternalRelationDescriptor.ValidationError.SourcePropertyTypeMissing"));
                            break;
                        }
                        if (propertyMapping.TargetPropertyType == null)
                        {
                            string logMessage = "Target property type is missing in the mappings of " + LogIdentity + ".";
                            CafeLog.WriteMessage(LogType.Error, logMessage, false);
                            validateError = new ValidateError(
                                ValidateErrorType.Invalid, "",
                                DorraTecWS.GetString(
                                    "ExternalRelationDescriptor.ValidationError.TargetPropertyTypeMissing"));
                            break;
                        }
                    }
                }
            }
            // Skipped whenever a structure error was found above, so base errors appear only when
            // the relation's own structure is valid.
            if (validateError == null)
            {
                validateError = base.OnValidate(validateModeDone, validateModeToDo);
            }
            return validateError;
        }

        /// <summary>
        /// Builds the relation description used in the Error log messages above. Each lookup is
        /// wrapped in its own try, so a failing DisplayIdentifier or parent lookup leaves
        /// "&lt;Unknown&gt;" in its place instead of throwing during validation.
        /// </summary>
        private string LogIdentity
        {
            get
            {
                string what = "";
                string rel = "<Unknown>";
                string entity = "<Unknown>";
                string rec = "<Unknown>";
                
                try
                {
                    rel = DisplayIdentifier; 
                }
                catch (Exception)
                {
                }

                try
                {
                    IEntityType entityType = AbstractModelItem.GetParentItemOfType(this, typeof(IEntityType)) 
                        as IEntityType;
                    // If there is no entity type among the parents, both the record type name and
                    // the dictionary name stay "<Unknown>".
                    if (entityType != null)
                    {
                        entity = entityType.DisplayIdentifier;
                        rec = entityType.SourceText;
                    }
                }
                catch (Exception)
                {
                }
                // For example, with every lookup failing this yields "external relation type
                // '<Unknown>' of external record type '<Unknown>' in external data dictionary
                // '<Unknown>'".
                what = "external relation type '" + rel +
                       "' of external record type '" + entity + "' in external data dictionary '" + rec + "'";
                return what;
            }
        }
    }
}

/*
 * XML-backed model item for one index of an external record type. It holds an identifier, an index
 * type stored as text, and a child collection of ExternalIndexPropertyDescriptor items. Each time
 * the descriptor collection is read, every descriptor is matched by identifier against the
 * primitive descriptors of the entity type two levels up, and its non-persistent PrimitiveType is
 * filled in from the match. Validation checks that the index has at least one descriptor and that
 * each descriptor got a type, and only then defers to the base validation. The rename helpers
 * rewrite the identifiers of the index and of its descriptors through
 * ExternalDataDictionariesUtil.
 */
using System;
using System.Xml;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.IXException;
using AlraVia.Customization.Model.Xml;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    /// <summary>
    /// Summary description for ExternalIndexDefinition.
    /// </summary>
    public class ExternalIndexDefinition:
        AlraVia.Cafe.Model.Xml.XmlModelItem, IIndexDefinition
    {
		/// <summary>
		/// This is the node path used when no custom node name is passed.
		/// </summary>
		public ExternalIndexDefinition()
        :
			base("IndexDefinitions/IndexDefinition")
		{}

		public ExternalIndexDefinition(XmlNode xmlNode)
			:
			base("IndexDefinitions/IndexDefinition", xmlNode)
		{}

		public ExternalIndexDefinition(string nodeName, XmlNode xmlNode)
			:
			base(nodeName, xmlNode)
		{}

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);
			
            // Identifier and IndexType are read-only, persistent XML attributes that start as
            // empty strings. IndexType holds the text form that the IndexType property converts to
            // and from the enum.
            AbstractAttribute a = AddXmlAttribute(
				attributeCollection, "Identifier", "identifier");
			a.Accessibility = Accessibility.ReadOnly;
			a.IsPersistent = true;
			a.InitialValue = "";
           
            a = AddXmlAttribute(attributeCollection, "IndexType", "indexType");
			a.Accessibility = Accessibility.ReadOnly;
			a.IsPersistent = true;
			a.InitialValue = "";

            // The collection builds its items by the ExternalIndexPropertyDescriptor type name and
            // keys them by local identifier, so a descriptor's identifier is its key within this
            // index.
            AddGenericXmlModelItemCollection(
                attributeCollection, "IndexPropertyDescriptors", 
                "IndexPropertyDescriptor", typeof(IIndexPropertyDescriptor),
                "ModelWS",
                "AlraVia.Customization.Model.DataDict.WSExternal.ExternalIndexPropertyDescriptor",
                ModelItemCollectionKeyMode.LocalIdentifier, false, true);
        }

        protected override object OnReadAttributeValueFromSource(
            IModelItemAttribute modelItemAttribute, 
            IModelItemCollection modelItemCollection,
            ReadAttributeValueMode readAttributeValueMode)
        {
            object myValue = null;

            switch (modelItemAttribute.SourceName)
			{

                // Reading the descriptor collection also resolves each descriptor's primitive
                // type, so callers get descriptors with PrimitiveType set wherever a match exists.
                case "IndexPropertyDescriptor":
					myValue = base.OnReadAttributeValueFromSource(
						modelItemAttribute, modelItemCollection, readAttributeValueMode);

					// The index's grandparent must be an ExternalEntityType; otherwise the cast
					// yields null and the PrimitiveDescriptors access below throws.
					ExternalEntityType parentEntityType = 
						ParentItem.ParentItem as ExternalEntityType;

					IModelItemCollection primitiveDescriptors = 
						parentEntityType.PrimitiveDescriptors;

					// Iterates the collection passed in; every item in it must be an
					// ExternalIndexPropertyDescriptor, or the foreach cast throws.
					foreach (ExternalIndexPropertyDescriptor indexPropertyDescriptor 
                                 in modelItemCollection)
					{
                        string primitiveDescriptorIdentifier =
                            indexPropertyDescriptor.Identifier;

                        // Lookup uses the descriptor's full identifier. For example, a descriptor
                        // with identifier X takes the property type of primitive descriptor X. A
                        // descriptor with no match keeps its current PrimitiveType, and OnValidate
                        // later reports it if that is null.
                        ExternalPrimitiveDescriptor primitiveDescriptor =
                            primitiveDescriptors.GetItemByIdentifier(
                            primitiveDescriptorIdentifier) as ExternalPrimitiveDescriptor;

                        if (primitiveDescriptor != null)
						{
                            // StateLocked is set just before the assignment and cleared right
                            // after, so the derived type is written under the lock and the
                            // descriptor is not left locked.
                            indexPropertyDescriptor.StateLocked = true;

                            indexPropertyDescriptor.PrimitiveType =
								primitiveDescriptor.PropertyType as IPrimitiveType;

                            indexPropertyDescriptor.StateLocked = false; 
						}
					}

					// The value from the base call is discarded in favour of the collection that
					// was just processed.
					myValue = modelItemCollection;
					break;

				default:
					myValue = base.OnReadAttributeValueFromSource(
						modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}

            return myValue;
        }

        #region IValidateableInternal Members
        public override AlraVia.Cafe.Model.SourceType SourceType
        {
            get
            {
                return AlraVia.Cafe.Model.SourceType.Derived;
            }
        }
        #endregion
        
        #region IIndexDefinition Members
        public override string TypeText
        {
            get
            {
                return AlraVia.Customization.Model.DorraTec.GetString(
                    "DisplayType.PrimaryKey");
            }
        }

        public IndexType IndexType
        {
            get
            {
                IndexType indexType;
                // The stored text for a primary key is "Primary Key" with a space. Any other text,
                // including null or an empty string, reads back as Index.
                string value = (string) GetAttributeValue("IndexType");

                switch (value)
                {
                    case "Index":
                        indexType = IndexType.Index;
                        break;

                    case "Primary Key":
                        indexType = IndexType.PrimaryKey;
                        break;

                    case "Key":
                        indexType = IndexType.Key;
                        break;

                    default:
                        indexType = IndexType.Index;
                        break;
                }

                return indexType;
            }
            set
            {
                string indexType;

                // Enum values outside the three known ones are written as "Index", matching the
                // getter's fallback, so a round trip never yields text the getter cannot map.
                switch (value)
                {
                    case IndexType.Index:
                        indexType = "Index";
                        break;

                    case IndexType.PrimaryKey:
                        indexType = "Primary Key";
                        break;

                    case IndexType.Key:
                        indexType = "Key";
                        break;

                    default:
                        indexType = "Index";
                        break;
                }

                SetAttributeValue("IndexType", indexType);
            }
        }

        public IModelItemCollection<IIndexPropertyDescriptor> IndexPropertyDescriptors
        {
            get
            {
                return GetAttributeValue("IndexPropertyDescriptors")
                     as IModelItemCollection<IIndexPropertyDescriptor>;
            }
        }

        /// <summary>
        /// Only the primitive type and its identifier are used here, and the new descriptor is not
        /// added to IndexPropertyDescriptors, so the caller has to add it. A primitive type that is
        /// not an ExternalPrimitiveType is stored as null through the as cast.
        /// </summary>
        public IIndexPropertyDescriptor CreateIndexPropertyDescriptor(
            IPrimitiveType primitiveType, bool isCaseInsensitiveSearchable)
        {
            ExternalIndexPropertyDescriptor indexPropertyDescriptor =
                new ExternalIndexPropertyDescriptor(
                primitiveType as ExternalPrimitiveType);
            
            indexPropertyDescriptor.Identifier = primitiveType.Identifier;
            
            return indexPropertyDescriptor;
        }

        public bool Inherited
        {
            get
            {
                // External record types do not have parents (inheritance),
                // so this value will always return false.
                return false;
            }
        }

        public void SetExternalDataDictionaryDisplayName(
            string externalDataDictionaryDisplayName)
        {
            // The flag reported by the utility is not read; the index identifier is always
            // reassigned with the utility's result.
            bool identifierSet = false;
            
            Identifier = ExternalDataDictionariesUtil.ReplaceExternalDataDictionaryDisplayName(
                Identifier, externalDataDictionaryDisplayName, out identifierSet);
        }

        public bool SetExternalEntityTypeIdentifier(
            string oldExternalEntityTypeIdentifier,
            string newExternalEntityTypeIdentifier)
        {
            // Each descriptor overwrites this flag, so the return value reflects only the last
            // descriptor processed, and it is false when the index has no descriptors.
            bool identifierSet = false;

            IModelItemCollection<IIndexPropertyDescriptor> propertyDescriptors =
                IndexPropertyDescriptors;

            // Every descriptor identifier goes through the replacement; whether anything changes
            // is left to the utility.
            foreach (ExternalIndexPropertyDescriptor propertyDescriptor
                                                 in propertyDescriptors)
            {
                propertyDescriptor.Identifier =
                    ExternalDataDictionariesUtil.ReplaceExternalEntityTypeIdentifier(
                    propertyDescriptor.Identifier, oldExternalEntityTypeIdentifier,
                    newExternalEntityTypeIdentifier, out identifierSet);

                // Mark this index as updated also
                if (propertyDescriptor.State == ModelItemState.Updated)
                {
                    State = ModelItemState.Updated;
                }
            }

            return identifierSet;
        }
        #endregion

        #region Overridden IValidate Methods
        // Validate that the index contains at least one index property,
        // has valid property types, and also invokes the validations
        // of its inherited members.
        protected override ValidateError OnValidate(
            ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError validateError = null;

            if ((validateModeToDo & ValidateMode.ItemExistence) != 0)
            {
                string logMessage = "";

                // An empty descriptor list is an error on its own, and the per-descriptor check
                // below is then skipped.
                if (IndexPropertyDescriptors.Count == 0)
                {
                    logMessage = "Property types list empty in "
                        + LogIdentity + ".";

                    CafeLog.WriteMessage(
                        LogType.ErrorUser, logMessage, false);

                    // Insert new error
                    validateError = new ValidateError(
                        ValidateErrorType.Invalid,
                        "", // attribute
                        DorraTecWS.FormatString(
                        "ExternalPrimitiveDescriptor.ValidationError.MissingPrimitiveTypes",
                        DisplayIdentifier));
                }
                else
                {
                    foreach (IIndexPropertyDescriptor indexPropertyDescrip
                                 in IndexPropertyDescriptors)
                    {
                        if (indexPropertyDescrip.PrimitiveType == null)
                        {
                            // Log the error and stop validating this index. This means
                            // we may not catch all errors in all index property
                            // descriptors, but this should be fine, since we will notify
                            // the user about this error to fix.
                            logMessage = "Property type '"
                                + indexPropertyDescrip.DisplayIdentifier
                                + "' is missing in " + LogIdentity + ".";

                            CafeLog.WriteMessage(
                                LogType.ErrorUser, logMessage, false);

                            // Insert new error
                            validateError = new ValidateError(
                                ValidateErrorType.Invalid,
                                "", // attribute
                                DorraTecWS.FormatString(
                                "ExternalPrimitiveDescriptor.ValidationError.PrimitiveTypeMissing",
                                indexPropertyDescrip.DisplayIdentifier));
                            break;
                        }
                    }
                }
            }

            // Base validation runs only when this index found no problem, so at most one error is
            // returned per call.
            if (validateError == null)
            {
                // Check the validations of our inherited members.
                validateError = 
                    base.OnValidate(validateModeDone, validateModeToDo);
            }

            return validateError;
        }
        #endregion 

        /// <summary>
        /// Builds a readable description for log messages, for example: index 'PK' of external
        /// record type 'Order' in external data dictionary 'Sales'. Any part that cannot be read
        /// stays "&lt;Unknown&gt;".
        /// </summary>
        private string LogIdentity
        {
            get
            {
                string logIdentity = "";
                string indexDesc = "<Unknown>";
                string externalTypeName = "<Unknown>";
                string externalDDName = "<Unknown>";

                // Each lookup has its own try block that swallows exceptions, so a failure in one
                // part leaves the others usable and building the text never throws.
                try
                {
                    indexDesc = DisplayIdentifier;
                }
                catch(Exception)
                {}

                try
                {
                    // Walks up the parent chain to the nearest IEntityType. Its SourceText
                    // supplies the data dictionary name shown in the text.
                    IEntityType externalType =
                        AbstractModelItem.GetParentItemOfType(this, typeof(IEntityType))
                           as IEntityType;

                    if (externalType != null)
                    {
                        externalTypeName = externalType.DisplayIdentifier;
                        externalDDName = externalType.SourceText;
                    }
                }
                catch(Exception)
                {}

                logIdentity = "index '" + indexDesc + "' of external record type '"
                    + externalTypeName + "' in external data dictionary '"
                    + externalDDName + "'";

                return logIdentity;
            }
        }
    }
}

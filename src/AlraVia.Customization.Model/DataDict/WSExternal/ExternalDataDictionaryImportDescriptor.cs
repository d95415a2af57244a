/*
 * Holds the settings of one external data dictionary import as a model item whose values all live
 * in non-persistent attributes, registered in OnInitAttributes and read or written through typed
 * properties. The identifier constructor copies the wizard mode into ImportWizardMode and, for
 * ImportAsUpdate only, into ImportMode as well; any other wizard mode leaves ImportMode at
 * ImportNormally. The nested validator checks the Identifier syntax against a letters, digits and
 * underscore pattern. It then rejects a name already used as DisplayName by an external data
 * dictionary, unless the import is an update whose ExistingDataDictionary is unset or has the same
 * HashKey.
 */
using System;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    /// <summary>
    /// A descriptor for an import of an external data dictionary. 
    /// </summary>
    public class ExternalDataDictionaryImportDescriptor : WSAbstractModelItem, IArchiveStoredItem
    {
        #region Attribute names

        /// <summary>
        /// These names are the keys shared by OnInitAttributes and the property accessors, so
        /// registration and access always use the same string. Instance field initializers run
        /// before the base constructor, so the names are already set if OnInitAttributes is reached
        /// from it.
        /// </summary>
        private readonly string AttributeNameImported = "Imported";
        private readonly string AttributeNameImportMode = "ImportMode";
        private readonly string AttributeNameImportWizardMode = "ImportWizardMode";
        private readonly string AttributeNameArchiveId = "ArchiveId";
        private readonly string AttributeNameImportedDataDictionary = "ImportedDataDictionary";
        private readonly string AttributeNameExistingDataDictionary = "ExistingDataDictionary";
        private readonly string AttributeNameUpdateConnectionParameters = "UpdateConnectionParameters";
        /// <summary>
        /// The key word order differs from the field name; UpdatePDMSConnectionParameters reads and
        /// writes under "PDMSUpdateConnectionParameters".
        /// </summary>
        private readonly string AttributeNameUpdatePDMSConnectionParameters = "PDMSUpdateConnectionParameters";


        #endregion

        #region Constructors
        /// <summary>
        /// Constructor. 
        /// </summary>
        public ExternalDataDictionaryImportDescriptor()
        {
        }

        /// <summary>
        /// Constructor. Sets the identifier. 
        /// </summary>
        public ExternalDataDictionaryImportDescriptor(
            string identifier,
            ExternalDataDictionaryImportMode importWizardMode)
            : base(identifier)
        {
            // Stored unchanged, so Unknown, ImportNormally and ImportAsUpdate are all kept as
            // passed by the wizard.
            this.ImportWizardMode = importWizardMode;

            // Only the update case is copied into ImportMode. With any other wizard mode,
            // ImportMode keeps its registered initial value of ImportNormally.
            if (importWizardMode == ExternalDataDictionaryImportMode.ImportAsUpdate)
            {
                this.ImportMode = ExternalDataDictionaryImportMode.ImportAsUpdate;
            }
        }

        #endregion

        #region Initialization
        /// <summary>
        /// Initializes the attributes. 
        /// </summary>
        /// <param name="attributeCollection">
        /// The attribute collection to be initialized.
        /// </param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // The base registrations run first, and the attributes below are then added to the
            // same collection.
            base.OnInitAttributes(attributeCollection);
            AbstractAttribute abstractAttribute;

            abstractAttribute = AddAttribute(attributeCollection, "Identifier");
            abstractAttribute.IsPersistent = false;
            abstractAttribute.Type = typeof(string);
            abstractAttribute.Accessibility = Accessibility.ReadWrite;
            // Identifier changes now go through the nested validator's syntax check and its
            // uniqueness check against external data dictionaries.
            abstractAttribute.Validator = new ExternalDataDictionaryImportDescriptorIdentifierValidator();

            abstractAttribute = AddAttribute(attributeCollection, "FilePathName");
            abstractAttribute.IsPersistent = false;
            abstractAttribute.Type = typeof(string);
            abstractAttribute.InitialValue = "";
            abstractAttribute.Accessibility = Accessibility.ReadWrite;
            // CheckFilePathName makes this validator check the value as a file path.
            GenericModelItemAttributeValidator checkValidator1 = new GenericModelItemAttributeValidator();
            checkValidator1.CheckFilePathName = true;
            abstractAttribute.Validator = checkValidator1;

            abstractAttribute = AddAttribute(attributeCollection, AttributeNameImported);
            abstractAttribute.IsPersistent = false;
            abstractAttribute.Type = typeof(bool);
            // The bool getter unboxes this value, so it relies on the attribute holding a bool
            // rather than null.
            abstractAttribute.InitialValue = false;
            abstractAttribute.Accessibility = Accessibility.ReadWrite;

            abstractAttribute = AddAttribute(attributeCollection, AttributeNameImportMode);
            abstractAttribute.IsPersistent = false;
            abstractAttribute.Type = typeof(ExternalDataDictionaryImportMode);
            // This is the fallback for the parameterless constructor and for every wizard mode
            // except ImportAsUpdate.
            abstractAttribute.InitialValue = ExternalDataDictionaryImportMode.ImportNormally;
            abstractAttribute.Accessibility = Accessibility.ReadWrite;

            abstractAttribute = AddAttribute(attributeCollection, AttributeNameImportWizardMode);
            abstractAttribute.IsPersistent = false;
            abstractAttribute.Type = typeof(ExternalDataDictionaryImportMode);
            // The value stays Unknown when the parameterless constructor is used, because only the
            // identifier constructor sets it.
            abstractAttribute.InitialValue = ExternalDataDictionaryImportMode.Unknown;
            abstractAttribute.Accessibility = Accessibility.ReadWrite;

            abstractAttribute = AddAttribute(attributeCollection, AttributeNameArchiveId);
            abstractAttribute.IsPersistent = false;
            abstractAttribute.Type = typeof(string);
            abstractAttribute.InitialValue = "";
            abstractAttribute.Accessibility = Accessibility.ReadWrite;
            abstractAttribute.Validator = new GenericModelItemAttributeValidator();

            // The ImportedDataDictionary starts empty and is filled through its property.
            abstractAttribute = AddAttribute(attributeCollection, AttributeNameImportedDataDictionary);
            abstractAttribute.IsPersistent = false;
            abstractAttribute.Type = typeof(IExternalDatabaseDataDictionary);
            abstractAttribute.InitialValue = null;
            abstractAttribute.Accessibility = Accessibility.ReadWrite;

            // The validator compares this dictionary's HashKey with a clashing one, so an update
            // may reuse its own name.
            abstractAttribute = AddAttribute(attributeCollection, AttributeNameExistingDataDictionary);
            abstractAttribute.IsPersistent = false;
            abstractAttribute.Type = typeof(IExternalDatabaseDataDictionary);
            abstractAttribute.InitialValue = null;
            abstractAttribute.Accessibility = Accessibility.ReadWrite;

            abstractAttribute = AddAttribute(attributeCollection, AttributeNameUpdateConnectionParameters);
            abstractAttribute.IsPersistent = false;
            abstractAttribute.Type = typeof(bool);
            // These default to true; the property comments say the viewer and scripting runtime
            // should set them to false.
            abstractAttribute.InitialValue = true;
            abstractAttribute.Accessibility = Accessibility.ReadWrite;

            abstractAttribute = AddAttribute(attributeCollection, AttributeNameUpdatePDMSConnectionParameters);
            abstractAttribute.IsPersistent = false;
            abstractAttribute.Type = typeof(bool);
            abstractAttribute.InitialValue = true;
            abstractAttribute.Accessibility = Accessibility.ReadWrite;
        }
        #endregion

        #region ModelAPI
        /// <summary>
        /// Gets the file path name of the data dictionary that 
        /// shall be imported. 
        /// </summary>
        public string FilePathName
        {
            get
            {
                return (string)GetAttributeValue("FilePathName");
            }
            set
            {
                SetAttributeValue("FilePathName", value);
            }
        }

        /// <summary>
        /// Gets a value indicating if the external data dictionary
        /// has already been imported. 
        /// </summary>
        public bool Imported
        {
            get
            {
                // The unboxing cast throws if the attribute ever holds null instead of a bool.
                return (bool)GetAttributeValue(AttributeNameImported);
            }
            set
            {
                SetAttributeValue(AttributeNameImported, value);
            }
        }

        /// <summary>
        /// Gets or sets the import mode. 
        /// </summary>
        public ExternalDataDictionaryImportMode ImportMode
        {
            get
            {
                // The value is stored as an object, so it is cast back to the enum type registered
                // in OnInitAttributes.
                return (ExternalDataDictionaryImportMode)GetAttributeValue(AttributeNameImportMode);
            }
            set
            {
                SetAttributeValue(AttributeNameImportMode, value);
            }
        }

        /// <summary>
        /// Gets or sets the external data dictionary import mode
        /// as provided by the Import Wizard of the Archive Server.
        /// </summary>
        public ExternalDataDictionaryImportMode ImportWizardMode
        {
            get
            {
                return (ExternalDataDictionaryImportMode)GetAttributeValue(AttributeNameImportWizardMode);
            }
            set
            {
                SetAttributeValue(AttributeNameImportWizardMode, value);
            }
        }

        /// <summary>
        /// Gets or sets the archive id. 
        /// </summary>
        public string ArchiveId
        {
            get
            {
                return (string)GetAttributeValue(AttributeNameArchiveId);
            }
            set
            {
                SetAttributeValue(AttributeNameArchiveId, value);
            }
        }

        /// <summary>
        /// gets the imported external data dictionary. 
        /// </summary>
        public IExternalDatabaseDataDictionary ImportedDataDictionary
        {
            get
            {
                // A null value passes through the interface cast, so callers get null until a
                // dictionary is assigned.
                return (IExternalDatabaseDataDictionary)GetAttributeValue(AttributeNameImportedDataDictionary);
            }
            set
            {
                SetAttributeValue(AttributeNameImportedDataDictionary, value);
            }
        }

        /// <summary>
        /// gets the existing external data dictionary. 
        /// </summary>
        public IExternalDatabaseDataDictionary ExistingDataDictionary
        {
            get
            {
                return (IExternalDatabaseDataDictionary)GetAttributeValue(AttributeNameExistingDataDictionary);
            }
            set
            {
                SetAttributeValue(AttributeNameExistingDataDictionary, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the connection parameters etc shall be updated 
        /// or not. (The value is NOT persistently stored.) 
        /// Should be set at Archive Server Model Viewer and at scripting run time
        /// to false. 
        /// </summary>
        public bool UpdateConnectionParameters
        {
            get
            {
                return (bool)GetAttributeValue(AttributeNameUpdateConnectionParameters);
            }
            set
            {
                SetAttributeValue(AttributeNameUpdateConnectionParameters, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the connection parameters etc shall be updated 
        /// or not. (The value is NOT persistently stored.) 
        /// Should be set at Archive Server Model Viewer and at scripting run time
        /// to false. 
        /// </summary>
        public bool UpdatePDMSConnectionParameters
        {
            get
            {
                return (bool)GetAttributeValue(AttributeNameUpdatePDMSConnectionParameters);
            }
            set
            {
                SetAttributeValue(AttributeNameUpdatePDMSConnectionParameters, value);
            }
        }

        #endregion

        #region ExternalDataDictionaryImportDescriptorIdentifierValidator
        /// <summary>
        /// Validates the identifier of an external data dictionary import. 
        /// </summary>
        public class ExternalDataDictionaryImportDescriptorIdentifierValidator : IdentifierValidator
        {
            public ExternalDataDictionaryImportDescriptorIdentifierValidator()
            {
                // Both namespace checks are turned off because the pattern below admits no ':' or
                // '.', so identifiers never carry a namespace.
                CheckNamespace = false;
                CheckDisallowedNamespaces = false;
                // The first character must be a letter or underscore, followed only by letters,
                // digits or underscores. For example, "Sales_2" passes, while "2Sales" and "a.b"
                // fail. Setting this property also clears the cached Regex, so the new pattern
                // takes effect.
                RegularExpression = "^[a-zA-Z_][a-zA-Z_0-9]*$";
                // This reuses the same message key as the display-name validator of ExternalDDO,
                // so both report syntax errors with one text.
                RegularExpressionMessageKey =
                    "ExternalDDOIdentifierValidator.RegularExpressionMessage";
            }

            /// <summary>
            /// IdentifierValidator.Validate calls this only after the syntax check returns no
            /// message and the hint requests uniqueness. The method returns null when nothing
            /// clashes, and Validate treats both null and "" as valid.
            /// </summary>
            public override string OnCheckUniqueness(
                IModelItemAttribute modelItemAttribute,
                string identifier,
                IModelItem parentModelItem)
            {
                string message = null;

                // This is the descriptor whose Identifier is being validated; its ImportMode and
                // ExistingDataDictionary decide whether a clash is allowed.
                ExternalDataDictionaryImportDescriptor ddImportDescriptor =
                    modelItemAttribute.ParentItem as ExternalDataDictionaryImportDescriptor;

                IExternalDatabaseDataDictionary existingExternalDataDictionary = null;

                // If no collection is found from parentModelItem, name stays "" and no error is
                // reported.
                IModelItemCollection modelItemCollection =
                    AbstractModelItem.GetParentItemOfType(parentModelItem,
                    typeof(IModelItemCollection)) as IModelItemCollection;

                string name = "";

                if (modelItemCollection != null)
                {
                    // The first pass checks whether any external data dictionary in the whole
                    // model already uses this identifier as its DisplayName.
                    foreach (IExternalDatabaseDataDictionary externalDataDictionary in
                        CustomizationModel.GetModel().ExternalDataDictionaries)
                    {
                        if (externalDataDictionary.DisplayName == identifier)
                        {
                            name = identifier;
                            break;
                        }
                    }

                    if (name != "")
                    {
                        // The second pass runs only on a clash and looks for the clashing
                        // dictionary inside the enclosing collection. The foreach casts every
                        // entry to IExternalDatabaseDataDictionary.
                        foreach (IExternalDatabaseDataDictionary externalDataDictionary in
                            modelItemCollection)
                        {
                            if (externalDataDictionary.DisplayName == name)
                            {
                                existingExternalDataDictionary = externalDataDictionary;
                                break;
                            }
                        }
                    }
                }

                // A clash found only in the model but not in the collection leaves existing null,
                // so it passes. If ImportMode is ImportNormally, an error is reported. If
                // ImportMode is ImportAsUpdate with ExistingDataDictionary null, it passes. With
                // equal HashKeys it passes, and with different HashKeys it fails.
                if (existingExternalDataDictionary != null &&
                    (ddImportDescriptor.ImportMode != ExternalDataDictionaryImportMode.ImportAsUpdate ||
                    (ddImportDescriptor.ExistingDataDictionary != null &&
                    ddImportDescriptor.ExistingDataDictionary.HashKey !=
                    existingExternalDataDictionary.HashKey)))
                {
                    // The message names the clashing identifier, which at this point equals the
                    // one being validated.
                    message = DorraTecWS.FormatString(
                        "DmsAbstractModelItem.ValidationError.IdentifierExists",
                        name);
                }

                return message;
            }
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Customization.Model.WS;
using System.Reflection;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    /// <summary>
    /// External Data Dictionary Object as represented from the Model
    /// Viewer. 
    /// </summary>
    public class ExternalDDO : XmlModelItem, IExternalDDO
    {
        #region Constructors
        /// <summary> 
        /// Constructor for a new ExternalDDO.
        /// </summary> 
        public ExternalDDO()
            : base("DDO")
        {
            Init();
        }
        /// <summary> 
        /// Constructor. 
        /// </summary> 
        /// <param name="node"> 
        /// The XML node that shall be used for initializing the
        /// attributes defined for that model item at the time 
        /// the constructor is called. 
        /// </param> 
        /// <remarks> 
        /// The attribute values are read unchecked and unvalidated
        /// from the XML node, i.e. any constraints the attribute 
        /// might have (optional, mandatory, maximum string length...)
        /// are ignored. When calling the ResetState method after 
        /// the construction of the object, the constraints are 
        /// enforced (i.e. the object can be modified in such a way 
        /// that it violates its constraints), but the object will 
        /// still accept the node patterns it had even if they violate
        /// the constraints, until that moment. 
        /// </remarks> 
        public ExternalDDO(XmlNode node)
            : base("DDO", node)
        {
            Init();
        }

        private void Init()
        {
            // The current version is read once per process and shared by all instances, since the
            // field is static.
            if (docModVersionCurrent == "")
            {
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                AssemblyProductAttribute productAssemblyAttribute =
                    (AssemblyProductAttribute)Attribute.GetCustomAttribute(myAssembly,
                    typeof(AssemblyProductAttribute));
                if (productAssemblyAttribute != null)
                {
                    // Takes the last space-separated word of the product name as the version, e.g.
                    // "Doc Modeler 16.1.0" gives "16.1.0"; a single word leaves it empty.
                    char[] delimiterChars = { ' ' };
                    string[] words = productAssemblyAttribute.Product.Split(delimiterChars);
                    if (words.Length >= 2)
                    {
                        docModVersionCurrent = words[words.Length - 1];
                    }
                }
            }
        }
        #endregion

        #region XmlModelItem
        /// <summary> 
        /// Initializes the attributes. 
        /// </summary> 
        /// <param name="attributeCollection"> 
        /// The attribute collection to be initialized. 
        /// </param> 
        protected override void OnInitAttributes(
            AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);
            AbstractAttribute abstractAttribute;

            // DisplayName is not persisted in XML; its setter forwards the value to the parent
            // dictionary.
            abstractAttribute = AddAttribute(attributeCollection, "DisplayName");
            abstractAttribute.IsPersistent = false;
            abstractAttribute.Type = typeof(string);
            abstractAttribute.Accessibility = Accessibility.ReadWrite;
            abstractAttribute.Validator = new ExternalDDOIdentifierValidator();

            abstractAttribute = AddAttribute(attributeCollection, "ArchiveId");
            abstractAttribute.IsPersistent = false;
            abstractAttribute.InitialValue = "";
            abstractAttribute.IsMandatory = true;
            abstractAttribute.Accessibility = Accessibility.ReadOnly;
            abstractAttribute.Type = typeof(string);
            abstractAttribute.Validator = new GenericModelItemAttributeValidator(); ;

            abstractAttribute = AddXmlAttribute(
                attributeCollection, "Identifier", "identifier");
            abstractAttribute.Accessibility = Accessibility.ReadWrite;
            abstractAttribute.IsPersistent = true;
            abstractAttribute.InitialValue = "";

            abstractAttribute = AddXmlAttribute(
                attributeCollection, "DocModelerVersion", "docModVersion");
            abstractAttribute.Accessibility = Accessibility.ReadWrite;
            abstractAttribute.IsPersistent = true;
            abstractAttribute.InitialValue = "";

            abstractAttribute = AddXmlAttribute(
                attributeCollection, "DocModelerOldVersionsReadAllowed",
                "docModOldVersionsReadAllowed");
            abstractAttribute.Accessibility = Accessibility.ReadWrite;
            abstractAttribute.IsPersistent = true;
            abstractAttribute.InitialValue = "";

            abstractAttribute = AddXmlAttribute(
                attributeCollection, "DocModelerOldVersionsWriteAllowed",
                "docModOldVersionsWriteAllowed");
            abstractAttribute.Accessibility = Accessibility.ReadWrite;
            abstractAttribute.IsPersistent = true;
            abstractAttribute.InitialValue = "";

            AddGenericXmlModelItemCollection(attributeCollection, "ExternalRepositories",
                "Repositories/Repository",
                typeof(IExternalRepository), "ModelWS",
                "AlraVia.Customization.Model.DataDict.WSExternal.ExternalRepository",
                ModelItemCollectionKeyMode.AttributeOnly, false, true);

            AddGenericXmlModelItemCollection(attributeCollection, "ExternalDataDictionaries",
                "DataDictionaries/DataDictionary",
                typeof(IExternalDataDictionary), "ModelWS",
                "AlraVia.Customization.Model.DataDict.WSExternal.ExternalDataDictionary",
                ModelItemCollectionKeyMode.AttributeOnly, false, true);
        }

        /// <summary>
        /// Gets a value indicating if the attributes and the attribute values
        /// must not be changed by user interface interaction. 
        /// </summary>
        public override bool ReadOnlyUI
        {
            get
            {
                bool readOnly = base.ReadOnlyUI;

                // The read-only decision from the parent is cached and recomputed only after
                // ResetState clears it.
                if (!readOnlyUIExternalDDO.HasValue)
                {
                    IDataDictionary dataDictionary =
                        AbstractModelItem.GetParentItemOfType(this,
                        typeof(IDataDictionary)) as IDataDictionary;

                    // Without a parent data dictionary, or when that dictionary is imported, the
                    // object is read-only in the UI.
                    readOnlyUIExternalDDO = dataDictionary == null || dataDictionary.Imported;
                }

                // Only both match they are not readonly. 
                return readOnly || readOnlyUIExternalDDO.Value == true;
            }
        }

        private bool? readOnlyUIExternalDDO = null;

        /// <summary>
        /// Resets the internal state by new evaluating the attribute values. 
        /// </summary>
        /// <param name="notify">
        /// Controls if the OnAttributeValueModified event shall be fired. 
        /// </param>
        public override void ResetState(bool notify)
        {
            base.ResetState(notify);

            // Invalidate, so that it is recalculated. 
            readOnlyUIExternalDDO = null;
        }


        /// <summary>
        /// Gets a value indicating if the attributes and the attribute values
        /// must not be changed by user interface interaction. 
        /// If the DDO is only read compatible it shall be readonly at the 
        /// viewer. 
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                // Objects written by a version this build may not write are shown read-only even
                // if everything else allows editing.
                return base.ReadOnly ||
                    !IsWriteCompatible;
            }
        }

        /// <summary>
        /// Sets the version information to the current values. 
        /// </summary>
        public void UpdateVersionInformation()
        {
            // Stamps the object with this build's version and the lists of older versions that may
            // still read and write it.
            this.DocModelerOldVersionsReadAllowed = docModelerOldVersionsReadAllowed;
            this.DocModelerOldVersionsWriteAllowed = docModelerOldVersionsWriteAllowed;
            this.DocModelerVersion = docModVersionCurrent;
        }

        public string DocModelerVersion
        {
            get
            {
                return (string)GetAttributeValue("DocModelerVersion");
            }
            set
            {
                SetAttributeValue("DocModelerVersion", value);
            }
        }

        public string DocModelerOldVersionsReadAllowed
        {
            get
            {
                return (string)GetAttributeValue("DocModelerOldVersionsReadAllowed");
            }
            set
            {
                SetAttributeValue("DocModelerOldVersionsReadAllowed", value);
            }
        }

        public string DocModelerOldVersionsWriteAllowed
        {
            get
            {
                return (string)GetAttributeValue("DocModelerOldVersionsWriteAllowed");
            }
            set
            {
                SetAttributeValue("DocModelerOldVersionsWriteAllowed", value);
            }
        }

        public bool IsReadCompatible
        {
            get
            {
                // Compatible if unversioned, the same version, a stored version this build
                // accepts, or if the stored object lists this build; the trailing comma keeps
                // "10.0.1" from matching "10.0.10".
                return DocModelerVersion == "" ||
                    DocModelerVersion == docModVersionCurrent ||
                    docModelerOldVersionsReadAllowed.Contains(DocModelerVersion + ",") ||
                    DocModelerOldVersionsReadAllowed.Contains(docModVersionCurrent + ",");
            }
        }

        public bool IsWriteCompatible
        {
            get
            {
                // Same rule as read compatibility but against the write lists, so e.g. "10.0.0" is
                // readable by the DDO list yet not writable by it.
                return DocModelerVersion == "" ||
                    DocModelerVersion == docModVersionCurrent ||
                    docModelerOldVersionsWriteAllowed.Contains(DocModelerVersion + ",") ||
                    DocModelerOldVersionsWriteAllowed.Contains(docModVersionCurrent + ",");
            }
        }

        #endregion

        #region ExternalDDO

        public IModelItemCollection<IExternalRepository> ExternalRepositories
        {
            get
            {
                return GetAttributeValue("ExternalRepositories") as
                    IModelItemCollection<IExternalRepository>;
            }
            set
            {
                SetAttributeValue("ExternalRepositories", value);
            }
        }

        public IModelItemCollection<IExternalDataDictionary> ExternalDataDictionaries
        {
            get
            {
                return GetAttributeValue("ExternalDataDictionaries") as
                    IModelItemCollection<IExternalDataDictionary>;
            }
            set
            {
                SetAttributeValue("ExternalDataDictionaries", value);
            }
        }

        /// <summary>
        /// Gets or sets the identifier of the artificial Data Dictionary object.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return (string)GetAttributeValue("DisplayName");
            }
            set
            {
                // The parent is only updated when its name differs, which stops the two setters
                // from calling each other endlessly.
                SetAttributeValue("DisplayName", value);
                IExternalDatabaseDataDictionary notify =
                    this.ParentItem as IExternalDatabaseDataDictionary;
                if (notify != null && notify.DisplayName != value)
                {
                    notify.DisplayName = value;
                }
            }
        }

        /// <summary>
        /// Identifies the data dictionary in user interface.
        /// </summary>
        public override string DisplayIdentifier
        {
            get
            {
                return DisplayName;
            }
        }

        #endregion

        #region ArchiveStoredItem

        /// <summary>
        /// Gets the archive ID of the Data Dictionary Object.
        /// </summary>
        public virtual string ArchiveId
        {
            get
            {
                return (string)GetAttributeValue("ArchiveId");
            }
            set
            {
                SetAttributeValue("ArchiveId", value);
            }
        }

        /// <summary>
        /// Handles specific settings if attributes are modified.
        /// </summary>
        /// <param name="modelItemAttribute"></param>
        /// <param name="valueOld"></param>
        /// <param name="valueNew"></param>
        public override void OnAttributeValueModified(
            IModelItemAttribute modelItemAttribute, object valueOld, object valueNew)
        {
            // The archive id is copied down to the contained dictionary while its state is locked,
            // and the previous lock value is restored afterwards.
            if (modelItemAttribute.Name == "ArchiveId" &&
                this.ExternalDataDictionary != null)
            {
                bool oldLockValue = this.ExternalDataDictionary.StateLocked;
                this.ExternalDataDictionary.StateLocked = true;
                this.ExternalDataDictionary.ArchiveId = valueNew as string;
                this.ExternalDataDictionary.StateLocked = oldLockValue;
            }
            base.OnAttributeValueModified(modelItemAttribute, valueOld, valueNew);
        }

        #endregion

        /// <summary>
        /// Gets the Data Dictionary of the Description Object.
        /// </summary>
        public IExternalDataDictionary ExternalDataDictionary
        {
            get
            {
                ExternalDataDictionary externalDataDictionary = null;
                IModelItemCollection externalDataDictionaries = ExternalDataDictionaries;
                // Only a single contained dictionary is expected; GetSingleItem is used once the
                // collection is not empty, and an empty collection yields null.
                if (externalDataDictionaries.Count > 0)
                {
                    externalDataDictionary =
                        (ExternalDataDictionary)externalDataDictionaries.GetSingleItem();
                }
                return externalDataDictionary;
            }
        }

        /// <summary>  
        /// Gets the entity types contained
        /// in the external data dictionary object. <br/>
        /// If no external data dictionary is defined yet, <code>null</code>
        /// is returned.
        /// </summary>  
        public IModelItemCollection<IEntityType> EntityTypes
        {
            get
            {
                IModelItemCollection<IEntityType> entityTypes = null;
                IExternalDataDictionary externalDataDictionary = ExternalDataDictionary;
                if (externalDataDictionary != null)
                {
                    entityTypes = externalDataDictionary.ExternalEntityTypes;
                }
                return entityTypes;
            }
        }

        public IExternalRepository ExternalRepository
        {
            get
            {
                ExternalRepository externalRepository = null;
                IModelItemCollection externalRepositories = ExternalRepositories;
                if (externalRepositories.Count > 0)
                {
                    externalRepository =
                        (ExternalRepository)externalRepositories.GetSingleItem();
                }
                return externalRepository;
            }
        }

        /// <summary> 
        /// Returns all items that mandatorily reference this item. 
        /// </summary> 
        /// <param name="ignoreProjectDependencies">
        /// If true, dependencies to the configuration are also returned. 
        /// </param>
        /// <returns> 
        /// A collection of items that mandatorily reference this item. 
        /// </returns> 
        public override IModelItemCollection GetReferencingItems(
            bool ignoreProjectDependencies)
        {
            IModelItemCollection referencingItems = null;
            // When nested, dependencies are those of the parent, so this object is treated as part
            // of its parent.
            if (ParentItem != null)
            {
                referencingItems = ParentItem.GetReferencingItems(ignoreProjectDependencies);
            }
            else
            {
                referencingItems = base.GetReferencingItems(ignoreProjectDependencies);
            }
            return referencingItems;
        }

        private static string docModVersionCurrent = "";
        /// <summary>
        /// Each list ends with a comma so that a version followed by "," matches whole entries
        /// only.
        /// </summary>
        private static string docModelerOldVersionsReadAllowed = "10.0.0,10.0.1,10.2.0,10.2.1,10.5.0,16.1.0,";
        private static string docModelerOldVersionsWriteAllowed = "10.2.0,10.2.1,10.5.0,16.1.0,";

        #region ExternalDDOIdentifierValidator
        /// <summary>
        /// Validates the display name of an external data dictionary object. 
        /// </summary>
        public class ExternalDDOIdentifierValidator : IdentifierValidator
        {
            public ExternalDDOIdentifierValidator()
            {
                CheckNamespace = false;
                CheckDisallowedNamespaces = false;
                RegularExpression = "^[a-zA-Z_][a-zA-Z_0-9]*$";
                RegularExpressionMessageKey =
                    "ExternalDDOIdentifierValidator.RegularExpressionMessage";
            }

            public override string OnCheckUniqueness(
                IModelItemAttribute modelItemAttribute,
                string identifier,
                IModelItem parentModelItem)
            {
                string message = null;

                IDataDictionary existingExternalDataDictionary = null;

                IModelItemCollection modelItemCollection =
                    AbstractModelItem.GetParentItemOfType(parentModelItem,
                    typeof(IModelItemCollection)) as IModelItemCollection;

                string name = "";

                if (modelItemCollection != null)
                {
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

                // Any existing dictionary with this display name is a clash unless it is the
                // parent item being edited, compared by RuntimeId.
                if (name != "")
                {
                    if (existingExternalDataDictionary == null ||
                        parentModelItem.RuntimeId !=
                        existingExternalDataDictionary.RuntimeId)
                    {
                        message = DorraTecWS.FormatString(
                            "DmsAbstractModelItem.ValidationError.IdentifierExists",
                            name);
                    }
                }

                return message;
            }
        }
        #endregion
    }
}

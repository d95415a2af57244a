/*
 * Models a DocuLink folder node as an attribute-backed model item that can be created fresh or
 * read from an XML node. OnInitAttributes declares the schema, and every property then reads and
 * writes through GetAttributeValue and SetAttributeValue under the attribute names declared there.
 * The connector is built from ConnectionProfile and ConfigParameters and cached in a
 * non-persistent attribute. It is rebuilt lazily after Reload clears it. Validation uses that
 * connector's entity types to warn when a project entity's primary key is not among the folder's
 * property types. A nested validator limits display-name checks to connected folders that have
 * subfolders.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{
    public class DocuLinkFolder : AbstractDocuLinkNode, IDocuLinkFolder
    {
        #region new

        /// <summary>
        /// Creates a folder with no parent. Unlike the parent-taking constructor, it builds no
        /// connector and sets no fetch limit, so FetchLimit reads 0 until one is set.
        /// </summary>
        public DocuLinkFolder()
            : base("nodetype")
        {
        }

        /// <summary>
        /// ParentItem is assigned before the connector is built. The connector is then stored
        /// eagerly, and FetchLimit starts at 100, which is stored as a boxed long because it is
        /// non-zero.
        /// </summary>
        public DocuLinkFolder(IModelItem parentItem)
            : base("nodetype")
        {
            this.ParentItem = parentItem;

            // initialize connector
            // need it with key of every datatype on creation
            Connector = GetConnector();

            FetchLimit = 100;
        }

        #endregion

        #region from XML node

        /// <summary>
        /// Loads the folder from an existing XML node. No connector is built here; the Connector
        /// getter creates it on first access.
        /// </summary>
        public DocuLinkFolder(XmlNode node)
            : base("nodetype", node)
        {
        }

        #endregion

        #region required methods of AbstractModelItem

        /// <summary>
        /// Declares every attribute this folder stores: its XML attribute or element name, whether
        /// it persists, its validator, and how each child collection is keyed. The property
        /// accessors below depend on the exact attribute names used here.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // BEGIN Scheme defintion
            AbstractAttribute abstractAttribute;

            // xml file, attributes
            abstractAttribute = AddXmlAttribute(attributeCollection, "Identifier", "id");
            // The identifier is written back to the XML "id" attribute and is checked by a node
            // identifier validator with a shortened maximum length.
            abstractAttribute.IsPersistent = true;
            DocuLinkNodeIdentifierValidator docuLinkFolderIdentifierValidator = new DocuLinkNodeIdentifierValidator();
            // The stored identifier is prefixed with "nordaza.biz.doculink.folder:", so the usable
            // length shrinks by that prefix's length to keep the full identifier within the
            // validator's maximum.
            docuLinkFolderIdentifierValidator.MaximumLength -= "nordaza.biz.doculink.folder:".Length;
            abstractAttribute.Validator = docuLinkFolderIdentifierValidator;

            // DisplayNames is not added here; it is fetched from the collection the base call
            // filled, and only its validator is replaced with the folder-specific one defined at
            // the end of this class.
            abstractAttribute = attributeCollection["DisplayNames"] as AbstractAttribute;
            abstractAttribute.Validator = new DocuLinkFolderDisplayNameValidator();

            abstractAttribute = AddXmlAttribute(attributeCollection, "Class", "class");
            abstractAttribute.IsPersistent = true;
            // The connection profile is stored as an identifier in "systemid" and resolved through
            // the given lookup expression, with the stored identifier substituted for {0}.
            abstractAttribute = AddXmlModelItemRefAttribute(attributeCollection, "ConnectionProfile", "systemid",
                typeof(DocuLinkConnectionProfile),
                "Model.SystemConfig.ConnectionProfiles.GetItemByIdentifier({0})");
            abstractAttribute.IsPersistent = true;
            // Configuration parameters are read from "attribute" elements and keyed by Identifier.
            // GetConnector passes them to the connection manager together with the profile.
            AddGenericXmlModelItemCollection(attributeCollection, "ConfigParameters", "attribute",
                typeof(IDocuLinkConfigParameter), "ModelWS",
                "AlraVia.Customization.Model.Project.WS.DocuLinkConfigParameter",
                ModelItemCollectionKeyMode.Identifier, false, true);
            // The connector is held as a non-persistent attribute, so it lives only in memory as a
            // cache and is never written to XML.
            abstractAttribute = AddModelItemAttribute(attributeCollection, "Connector",
                typeof(IDocuLinkConnector), false);
            abstractAttribute.IsPersistent = false;

            // FetchLimit maps to "maxrows". Its null initial value means "not set", which the
            // FetchLimit getter reports as 0.
            abstractAttribute = AddXmlAttribute(attributeCollection, "FetchLimit", "maxrows", true);
            abstractAttribute.Type = typeof(long);
            abstractAttribute.InitialValue = null;

            // sort order attribute collection
            abstractAttribute = AddXmlModelItemAttribute(attributeCollection, "SortOrder", "orderby",
                typeof(IDocuLinkSortOrder), "ModelWS",
                "AlraVia.Customization.Model.Project.WS.DocuLinkSortOrder");
            abstractAttribute.IsPersistent = true;
            IDocuLinkSortOrder docuLinkSortOrder = new DocuLinkSortOrder();
            docuLinkSortOrder.State = ModelItemState.New;
            abstractAttribute.InitialValue = docuLinkSortOrder;

            // Regular and key property types share the same item class but use different element
            // names ("property" and "keyproperty"). Both collections are keyed by LocalName.
            AddGenericXmlModelItemCollection(attributeCollection, "DocuLinkFolderPropertyTypes", "property",
                typeof(IDocuLinkFolderPropertyType), "ModelWS",
                "AlraVia.Customization.Model.Project.WS.DocuLinkFolderPropertyType",
                ModelItemCollectionKeyMode.LocalName, false, true);

            // Key property types are kept apart from regular ones.
            // GetAllDocuLinkFolderPropertyTypes, AllPropertyTypes and OnValidate each look in both
            // collections.
            AddGenericXmlModelItemCollection(attributeCollection, "DocuLinkFolderKeyPropertyTypes", "keyproperty",
                typeof(IDocuLinkFolderPropertyType), "ModelWS",
                "AlraVia.Customization.Model.Project.WS.DocuLinkFolderPropertyType",
                ModelItemCollectionKeyMode.LocalName, false, true);

            // The three filter collections are keyed by Identifier. AllFilters and
            // ValueAndContextFilters merge them into a new collection that uses the same key mode.
            AddGenericXmlModelItemCollection(attributeCollection, "ValueFilters", "valuefilter",
                typeof(IDocuLinkValueFilter), "ModelWS",
                "AlraVia.Customization.Model.Project.WS.DocuLinkValueFilter",
                ModelItemCollectionKeyMode.Identifier, false, true);

            AddGenericXmlModelItemCollection(attributeCollection, "AncestorFilters", "ancestorfilter",
                typeof(IDocuLinkAncestorFilter), "ModelWS",
                "AlraVia.Customization.Model.Project.WS.DocuLinkAncestorFilter",
                ModelItemCollectionKeyMode.Identifier, false, true);

            AddGenericXmlModelItemCollection(attributeCollection, "ContextFilters", "contextfilter",
                typeof(IDocuLinkContextFilter), "ModelWS",
                "AlraVia.Customization.Model.Project.WS.DocuLinkContextFilter",
                ModelItemCollectionKeyMode.Identifier, false, true);

            // END scheme definition
        }

        #endregion

        #region methods of interface IDocuLinkFolder

        /// <summary>
        /// Class name of the DocuLink record manager.
        /// </summary>
        public virtual string Class
        {
            // Returns null when no class name is stored. IsStaticFolder compares this value
            // against a fixed class name.
            get { return this.GetAttributeValue("Class") as string; }
            set { this.SetAttributeValue("Class", value); }
        }

        /// <summary>
        /// Associated DocuLink connection profile object.
        /// </summary>
        public virtual IDocuLinkConnectionProfile ConnectionProfile
        {
            get
            {
                return (this.GetAttributeValue("ConnectionProfile") as IDocuLinkConnectionProfile);
            }
            set
            {
                this.SetAttributeValue("ConnectionProfile", value);
            }
        }

        /// <summary>
        /// ConfigParameters
        /// DocuLink folder dependent configuration parameters.
        /// </summary>
        public virtual IModelItemCollection<IDocuLinkConfigParameter> ConfigParameters
        {
            get { return (this.GetAttributeValue("ConfigParameters") as IModelItemCollection<IDocuLinkConfigParameter>); }
        }

        /// <summary>
        /// queries the associated DocuLink folder object for available datatypes
        /// </summary>
        public virtual IDocuLinkConnector Connector
        {
            get
            {
                // Lazily builds the connector on first read and caches it in the non-persistent
                // attribute. Reload clears that attribute, so the next read builds a fresh
                // connector from the current profile and parameters.
                IDocuLinkConnector connector = GetAttributeValue("Connector") as IDocuLinkConnector;
                if (connector == null)
                {
                    connector = GetConnector();
                    SetAttributeValue("Connector", connector);
                }
                return connector;
            }
            set
            {
                SetAttributeValue("Connector", value);
            }
        }

        /// <summary>
        /// FetchLimit
        /// Number of Entities to fetch at once from the record manager.
        /// </summary>
        public virtual long FetchLimit
        {
            get
            {
                // A null attribute value, meaning no "maxrows" was stored, is reported as 0. A
                // stored value must be a boxed long for the cast to succeed.
                object value = GetAttributeValue("FetchLimit");
                if (value != null)
                    return (long)value;
                else
                    return 0;
            }
            set
            {
                // A value of 0 is stored as null, so 0 and "unset" are the same. For example,
                // setting 0 clears the attribute, and reading it back yields 0 from the null
                // branch; setting 100 stores a boxed 100L.
                SetAttributeValue("FetchLimit", value == 0 ? null : (object)value);
            }
        }

        /// <summary>
        /// SortOrder
        /// Sort order collection supported by the record manager.
        /// </summary>
        public virtual IDocuLinkSortOrder SortOrder
        {
            get { return (this.GetAttributeValue("SortOrder") as IDocuLinkSortOrder); }
            set { this.SetAttributeValue("SortOrder", value); }
        }

        #region filter collections and methods

        /// <summary>
        /// ValueFilters
        /// DocuLink record manager supported filter parameters.
        /// </summary>
        public virtual IModelItemCollection<IDocuLinkValueFilter> ValueFilters
        {
            get { return this.GetAttributeValue("ValueFilters") as IModelItemCollection<IDocuLinkValueFilter>; }
        }

        /// <summary>
        /// Returns a new filter that is not attached to ValueFilters. The caller must add it to the
        /// collection for it to belong to this folder.
        /// </summary>
        public IDocuLinkValueFilter CreateDocuLinkValueFilter()
        {
            DocuLinkValueFilter docuLinkValueFilter = new DocuLinkValueFilter();
            return docuLinkValueFilter;
        }

        /// <summary>
        /// Ancestor filters are a collection of filters for treating ancestor folders as special columns
        /// </summary>
        public virtual IModelItemCollection<IDocuLinkAncestorFilter> AncestorFilters
        {
            get { return this.GetAttributeValue("AncestorFilters") as IModelItemCollection<IDocuLinkAncestorFilter>; }
        }

        /// <summary>
        /// Returns a detached ancestor filter; adding it to AncestorFilters is left to the caller.
        /// </summary>
        public IDocuLinkAncestorFilter CreateDocuLinkAncestorFilter()
        {
            DocuLinkAncestorFilter newAncestorFilter = new DocuLinkAncestorFilter();
            return newAncestorFilter;
        }

        /// <summary>
        /// ContextFilters
        /// DocuLink record manager supported context Qis parameters.
        /// Context Qis are generated by the context folder.
        /// </summary>
        public virtual IModelItemCollection<IDocuLinkContextFilter> ContextFilters
        {
            get { return this.GetAttributeValue("ContextFilters") as IModelItemCollection<IDocuLinkContextFilter>; }
        }

        /// <summary>
        /// Returns a detached context filter; the caller adds it to ContextFilters if needed.
        /// </summary>
        public IDocuLinkContextFilter CreateDocuLinkContextFilter()
        {
            DocuLinkContextFilter newContextFilter = new DocuLinkContextFilter();
            return newContextFilter;
        }

        /// <summary>
        /// AllFilters: Collection of Value, Ancestor and Context filters
        /// </summary>
        public IModelItemCollection<IDocuLinkFilter> AllFilters
        {
            get
            {
                // A new identifier-keyed collection is built on every read, holding value,
                // ancestor and context filters in that order. Adding or removing items in the
                // result therefore does not change the three source collections.
                ModelItemCollectionKeyMode modelItemCollectionKeyModeIdentifier =
                    ModelItemCollectionKeyMode.Identifier;

                ModelItemCollection<IDocuLinkFilter> modelItemCollection =
                    new ModelItemCollection<IDocuLinkFilter>(modelItemCollectionKeyModeIdentifier, true);

                modelItemCollection.Add(ValueFilters);
                modelItemCollection.Add(AncestorFilters);
                modelItemCollection.Add(ContextFilters);

                return modelItemCollection;
            }
        }

        /// <summary>
        /// ValueAndContextFilters: Collection of Value and Context filters
        /// </summary>
        public IModelItemCollection<IDocuLinkFilter> ValueAndContextFilters
        {
            get
            {
                // Like AllFilters, but without ancestor filters, and likewise rebuilt on every
                // read.
                ModelItemCollectionKeyMode modelItemCollectionKeyModeIdentifier =
                    ModelItemCollectionKeyMode.Identifier;

                ModelItemCollection<IDocuLinkFilter> modelItemCollection =
                    new ModelItemCollection<IDocuLinkFilter>(modelItemCollectionKeyModeIdentifier, true);

                modelItemCollection.Add(ValueFilters);
                modelItemCollection.Add(ContextFilters);

                return modelItemCollection;
            }
        }

        #endregion

        #region folder property types

        /// <summary>
        /// DocuLinkFolderPropertyTypes
        /// Defines the visible DocuLink record manager's property types within this DocuLink folder.
        /// </summary>
        public virtual IModelItemCollection<IDocuLinkFolderPropertyType> DocuLinkFolderPropertyTypes
        {
            get { return (this.GetAttributeValue("DocuLinkFolderPropertyTypes") as IModelItemCollection<IDocuLinkFolderPropertyType>); }
        }

        /// <summary>
        /// DocuLinkFolderKeyPropertyTypes
        /// Defines the key DocuLink record manager's property types within this DocuLink folder.
        /// </summary>
        public virtual IModelItemCollection<IDocuLinkFolderPropertyType> DocuLinkFolderKeyPropertyTypes
        {
            get { return (this.GetAttributeValue("DocuLinkFolderKeyPropertyTypes") as IModelItemCollection<IDocuLinkFolderPropertyType>); }
        }

        public virtual IEnumerable<IDocuLinkFolderPropertyType> GetAllDocuLinkFolderPropertyTypes()
        {
            // Yields lazily, regular property types first and key property types second. A lookup
            // that stops at the first match therefore prefers a regular entry over a key entry
            // with the same identifier.
            foreach (IDocuLinkFolderPropertyType docuLinkFolderPropertyType in this.DocuLinkFolderPropertyTypes)
                yield return docuLinkFolderPropertyType;
            foreach (IDocuLinkFolderPropertyType docuLinkFolderPropertyType in this.DocuLinkFolderKeyPropertyTypes)
                yield return docuLinkFolderPropertyType;
        }

        public IDocuLinkFolderPropertyType GetDocuLinkFolderPropertyTypeByIdentifier(string identifier)
        {
            // Linear search over both property type collections using ordinal string equality. It
            // returns the first match, or null when nothing matches or the identifier is null and
            // no item has a null identifier.
            IDocuLinkFolderPropertyType result = null;

            foreach (IDocuLinkFolderPropertyType docuLinkFolderPropertyType in GetAllDocuLinkFolderPropertyTypes())
            {
                if (docuLinkFolderPropertyType.Identifier == identifier)
                {
                    result = docuLinkFolderPropertyType;
                    break;
                }
            }

            return result;
        }

        public virtual IDocuLinkFolderPropertyType CreateDocuLinkFolderPropertyType(IDocuLinkPropertyType docuLinkPropertyType, bool isKeyPropertyType)
        {
            IDocuLinkFolderPropertyType docuLinkFolderPropertyType = null;
            // The "keyproperty" element name matches the source name of the
            // DocuLinkFolderKeyPropertyTypes collection, so a key type is serialized like the ones
            // in that collection. The new item is not added to either collection here.
            if (isKeyPropertyType)
            {
                docuLinkFolderPropertyType = new DocuLinkFolderPropertyType("keyproperty");
            }
            else
            {
                docuLinkFolderPropertyType = new DocuLinkFolderPropertyType();
            }
            docuLinkFolderPropertyType.DocuLinkPropertyType = docuLinkPropertyType;
            return docuLinkFolderPropertyType;
        }

        public override IModelItemCollection<IDocuLinkFolderPropertyType> AllPropertyTypes
        {
            get
            {
                // Builds a new identifier-keyed collection, key property types first, then regular
                // ones. Its State is whichever of the two source collection states compares
                // greater. For example, if only the key collection's State is greater, the merged
                // collection takes that state.
                ModelItemCollectionKeyMode modelItemCollectionKeyModeIdentifier = ModelItemCollectionKeyMode.Identifier;
                ModelItemCollection<IDocuLinkFolderPropertyType> modelItemCollection = new ModelItemCollection<IDocuLinkFolderPropertyType>(modelItemCollectionKeyModeIdentifier, true);
                modelItemCollection.Add(DocuLinkFolderKeyPropertyTypes);
                modelItemCollection.Add(DocuLinkFolderPropertyTypes);
                modelItemCollection.State = (DocuLinkFolderKeyPropertyTypes.State > DocuLinkFolderPropertyTypes.State ? DocuLinkFolderKeyPropertyTypes.State : DocuLinkFolderPropertyTypes.State);
                return modelItemCollection;
            }
        }

        #endregion

        public override string TypeText
        {
            // Localized display name of this node type. OnValidate lower-cases it with the
            // invariant culture when building log messages.
            get { return DorraTecWS.GetString("DisplayType.DocuLinkFolder"); }
        }


        /// <summary>
        /// replaces property identifiers by their display identifiers in the specified text
        /// </summary>
        public string ReplaceIdentifiersByDisplayIdentifiers(string shortDisplayName)
        {
            // Splits the text into plain and bracketed parameter segments and rebuilds it piece by
            // piece. Plain segments are copied unchanged.
            System.Collections.IEnumerable parametrizedTextEnumerable =
                new ParametrizedTextIterator(shortDisplayName, "[", "]");

            string result = "";
            bool isParameterTextFilled;
            foreach ( ParametrizedTextIterator.IteratorItem iteratorItem in parametrizedTextEnumerable)
            {
                if (iteratorItem.isParameter)
                {
                    // A parameter is replaced only when a folder property type with that
                    // identifier exists and its underlying property type is a
                    // DocuLinkPropertyType. Otherwise the iterator's parameter text is appended
                    // unchanged. For example, with "[A]-[B]", where A's display identifier is
                    // "Alpha" and B is unknown, the result is "Alpha-" followed by B's parameter
                    // text.
                    isParameterTextFilled = false;
                    IDocuLinkFolderPropertyType docuLinkFolderPropertyType =
                        GetDocuLinkFolderPropertyTypeByIdentifier(iteratorItem.text);
                    if (docuLinkFolderPropertyType != null)
                    {
                        DocuLinkPropertyType docuLinkPropertyType =
                            (docuLinkFolderPropertyType.DocuLinkPropertyType as DocuLinkPropertyType);
                        if (docuLinkPropertyType != null)
                        {
                            result += docuLinkPropertyType.PropertyType.DisplayIdentifier;
                            isParameterTextFilled = true;
                        }
                    }
                    if (!isParameterTextFilled)
                        result += iteratorItem.text;
                }
                else
                    result += iteratorItem.text;
            }
            return result;
        }

        #region IsStaticFolder

        public bool IsStaticFolder
        {
            // Ordinal comparison against one fixed record manager class name; a null or
            // differently cased Class gives false. Static folders skip connector-based validation
            // and get a different empty-name error message.
            get { return Class == "com.nordaza.dc.recordmanager.OneStaticRecordManager"; }
        }

        #endregion

        #region IsConnected

        public bool IsConnected
        {
            get
            {
                // Reading Connector can create and cache a connector as a side effect. The folder
                // counts as connected only when a connector exists and its last validation
                // recorded no error.
                return (Connector != null && Connector.LastValidateError == null);
            }
        }

        #endregion

        #region HasNonStaticParentFolders

        //if any grand parent exists which is not of type one static record
        public bool HasNonStaticParentFolders
        {
            get
            {
                // Walks every ancestor, not just the direct parent, skipping items that are not
                // folders. It returns true at the first folder that is not static and false once
                // the chain ends.
                IModelItem parentItem = this.ParentItem;
                while (parentItem != null)
                {
                    if (parentItem is DocuLinkFolder && !(parentItem as DocuLinkFolder).IsStaticFolder)
                    {
                        return true;
                    }
                    parentItem = parentItem.ParentItem;
                }
                return false;
            }
        }

        #endregion

        #region Path

        public string Path
        {
            get
            {
                // The parent folder is looked up two levels up, at ParentItem.ParentItem, and the
                // path is built recursively. For example, parent path "/a" with identifier "b"
                // gives "/a/b", a parent path of "/" gives "/b", and a folder with no folder there
                // gets "/" + Identifier.
                string path = this.Identifier;
                IDocuLinkFolder parentDocuLinkFolder = this.ParentItem.ParentItem as DocuLinkFolder;
                if (parentDocuLinkFolder is DocuLinkFolder)
                {
                    string parentFolderPath = (parentDocuLinkFolder as DocuLinkFolder).Path;
                    if (parentFolderPath.EndsWith("/"))
                        path = parentFolderPath + path;
                    else
                        path = parentFolderPath + "/" + path;
                }
                else
                {
                    path = "/" + this.Identifier;
                }
                return path;
            }
        }
        #endregion

        /// <summary>
        /// Returns docu link folder which has the specified id
        /// </summary>
        public IDocuLinkFolder GetParentFolderByIdentifier(string folderId)
        {
            // Checks this folder first, then recurses through the same two-levels-up parent chain
            // as Path. It returns the first folder whose identifier matches, or null when the
            // chain ends without a match.
            IDocuLinkFolder docuLinkFolder = this;
            if (docuLinkFolder.Identifier == folderId)
                return docuLinkFolder;
            if (docuLinkFolder.ParentItem.ParentItem is IDocuLinkFolder)
                return (docuLinkFolder.ParentItem.ParentItem as IDocuLinkFolder).GetParentFolderByIdentifier(folderId);
            return null;
        }

        #endregion

        #region Reload

        public override void Reload(bool forceLoad)
        {
            // Clearing the cached connector first makes the next Connector read rebuild it from
            // the reloaded profile and parameters.
            SetAttributeValue("Connector", null);

            // force reload of all attributes if state is initialized or attribute is loaded
            foreach (IModelItemAttribute modelItemAttribute in attributes)
            {
                // With forceLoad every attribute is reloaded; otherwise only those already loaded
                // are. The "DocuLinkFolders" attribute is always excluded, so this call does not
                // reload subfolders.
                if (forceLoad || modelItemAttribute.Loaded)
                {
                    if (!modelItemAttribute.Name.Equals("DocuLinkFolders"))
                    {
                        modelItemAttribute.Reload();
                    }
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Queries the associated DocuLink folder object for available datatypes
        /// </summary>
        private IDocuLinkConnector GetConnector()
        {
            // Builds a connector from the current connection profile and config parameters through
            // the model's connection manager. The constructor and the lazy Connector getter both
            // use it.
            return Model.ConnectionManager.CreateConnector(ConnectionProfile, ConfigParameters);
        }

        #endregion

        #region method for attribute "AncestorFilters"

        /// <summary>
        /// registers the changed events of the ancestor filters read from source
        /// </summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute,
            IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object sourceValue = null;
            // Only attributes whose source name is "ancestorfilter" get extra handling; all others
            // are read by the base implementation unchanged.
            switch (modelItemAttribute.SourceName)
            {
                case "ancestorfilter":
                    sourceValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    // After the base read, each ancestor filter subscribes to change events of the
                    // item it references. Every entry is cast to the concrete
                    // DocuLinkAncestorFilter type, and the passed collection itself is returned.
                    foreach (DocuLinkAncestorFilter docuLinkAncestorFilter in modelItemCollection)
                    {
                        docuLinkAncestorFilter.RegisterReferencedModelItemChangedEvent();
                    }
                    sourceValue = modelItemCollection;
                    break;
                default:
                    sourceValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection,
                        readAttributeValueMode);
                    break;
            }
            return sourceValue;
        }

        #endregion

        #region method for unregistering the changed handler

        public override void UnregisterReferencedModelItemChangedEvent()
        {
            IModelItemAttribute connectionProfileAttribute = Attributes["ConnectionProfile"];
            // The handler is detached only when the ConnectionProfile attribute has already been
            // loaded and holds a profile. An unread profile reference is therefore not touched.
            if (connectionProfileAttribute != null && connectionProfileAttribute.Loaded && ConnectionProfile != null)
            {
                IModelItem modelItem = ConnectionProfile;
                modelItem.Changed -= referencedModelItemChangedHandler;
            }
        }

        #endregion

        protected override void OnReferencedModelItemChanged(IModelItem modelItem, ChangeMode changeMode)
        {
            // After base handling, a changed connection profile is assigned to ConnectionProfile
            // again, so the folder's attribute is set anew through SetAttributeValue.
            base.OnReferencedModelItemChanged(modelItem, changeMode);
            if (modelItem is IDocuLinkConnectionProfile)
            {
                this.ConnectionProfile = modelItem as IDocuLinkConnectionProfile;
            }
        }

        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError validateError = null;

            // static check only
            if ((validateModeToDo & ValidateMode.ValidateLocal) != 0)
            {
                // Static folders are validated only by the base implementation; the
                // connector-based checks below are skipped for them.
                if (IsStaticFolder) return base.OnValidate(validateModeDone, validateModeToDo);

                bool logAndSkipValidating = false;

                // Checks only project-sourced entity types. On the first primary key that is in
                // neither the regular nor the key property types, it creates a warning, logs it
                // with the project's display identifier, and stops both loops through
                // logAndSkipValidating.
                foreach (IEntityType entityType in this.Connector.EntityContainerType.EntityTypes)
                {
                    if (entityType.SourceType == SourceType.Project)
                    {
                        foreach (IPrimitiveDescriptor primitiveDescriptor in entityType.PrimitiveDescriptors)
                        {
                            IPrimitiveType primitiveType = primitiveDescriptor.PropertyType as IPrimitiveType;
                            if (primitiveType.IsPrimaryKey)
                            {
                                if (DocuLinkFolderPropertyTypes.GetItemByIdentifier(primitiveType.Identifier) == null &&
                                    DocuLinkFolderKeyPropertyTypes.GetItemByIdentifier(primitiveType.Identifier) == null)
                                {

                                    // The warning names the key property, the entity type and this
                                    // folder, and becomes this method's result in place of base
                                    // validation.
                                    validateError = new ValidateError(ValidateErrorType.Warning, "",
                                        DorraTecWS.FormatString(
                                        "DocuLinkFolder.Validate.ExternalIndexIncomplete",
                                        primitiveType.DisplayIdentifier, entityType.DisplayIdentifier, Identifier));

                                    IProject project = AbstractModelItem.GetParentItemOfType(this, typeof(IProject)) as IProject;
                                    string message = DorraTecWS.FormatString("DmsProjectModelItem.ErrorText.ValidationError",
                                        TypeText.ToLower(CultureInfo.InvariantCulture), Identifier,
                                        (project as IModelItem).DisplayIdentifier, validateError.Description);
                                    CafeLog.WriteMessage(LogType.FileAndConsole, message, false);

                                    logAndSkipValidating = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (logAndSkipValidating)
                        break;
                }
                //for n-ary relationships the external index has to be incomplete
                //always logAndSkip if only n-ary property is specified
                if (!logAndSkipValidating && Connector.EntityContainerType.EntityTypes.Count == 0)
                {
                    validateError = new ValidateError(ValidateErrorType.Warning, "",
                        DorraTecWS.FormatString("DocuLinkFolder.Validate.NoEntityType", Identifier));

                    IProject project = AbstractModelItem.GetParentItemOfType(this, typeof(IProject)) as IProject;
                    string message = DorraTecWS.FormatString("DmsProjectModelItem.ErrorText.ValidationError",
                        TypeText.ToLower(CultureInfo.InvariantCulture), Identifier,
            (project as IModelItem).DisplayIdentifier, validateError.Description);
                    CafeLog.WriteMessage(LogType.FileAndConsole, message, false);

                    logAndSkipValidating = true;
                }
            }

            // default
            if (validateError == null)
                validateError = base.OnValidate(validateModeDone, validateModeToDo);

            return validateError;
        }

        /// <summary>
        /// Restricts the base display-name check to some folders and chooses the error message
        /// according to whether the folder is static.
        /// </summary>
        public class DocuLinkFolderDisplayNameValidator : DocuLinkNodeDisplayNameValidator
        {
            public override ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
            {
                ValidateError validateError = null;
                DocuLinkFolder docuLinkFolder = modelItemAttribute.ParentItem as DocuLinkFolder;
                // Display names are validated only for a connected folder that has at least one
                // subfolder. In every other case this returns null, meaning no error.
                bool doValidate = docuLinkFolder.Connected
                    && (0 < docuLinkFolder.DocuLinkFolders.Count);
                if (doValidate)
                    validateError = base.Validate(modelItemAttribute, value, validateHint);
                return validateError;
            }

            protected override ValidateError CreateValidateError(AbstractDocuLinkNode docuLinkNode)
            {
                DocuLinkFolder docuLinkFolder = docuLinkNode as DocuLinkFolder;
                // Both cases report an Invalid error on "DisplayNames". Static folders get the
                // "name empty" text and all other folders the "display name empty" text.
                if (docuLinkFolder.IsStaticFolder)
                    return new ValidateError(ValidateErrorType.Invalid, "DisplayNames",
                        DorraTecWS.GetString("DocuLinkFolderDisplayNameValidator.NameEmpty"));
                return new ValidateError(ValidateErrorType.Invalid, "DisplayNames",
                    DorraTecWS.GetString("DocuLinkFolderDisplayNameValidator.DisplayNameEmpty"));

            }
        }

    }

}

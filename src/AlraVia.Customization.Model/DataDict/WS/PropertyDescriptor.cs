/*
 * Serves as the abstract base for descriptors that attach a property type to an entity type and
 * are backed by a web-service object. Whenever a PropertyType is set, the descriptor's identifier
 * is read from it, and the identifier is never written to the server. Other attributes are written
 * only when their source name matches a primitive type in the data dictionary. Whether the
 * descriptor is read-only and deletable follows from whether its property type is a system type.
 * GetReferencingItems finds docu-link folders in projects that use the owning entity type, and
 * create requests carry the identifier as the action parameter.
 */
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;
using System;
using System.Linq;

namespace AlraVia.Customization.Model.DataDict.WS
{
    public abstract class PropertyDescriptor : WSAbstractModelItem, IPropertyDescriptor
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// Required by the server
        /// </summary>
        public PropertyDescriptor()
        {
        }
        /// <summary>
        /// Constructor used to create a PropertyDescriptor from its web service object.
        /// </summary>
        /// <param name="wsPropertyDescriptor"></param>
        public PropertyDescriptor(WSPropertyDescriptor wsPropertyDescriptor) : base(wsPropertyDescriptor) { }

        /// <summary>
        /// Constructor used to create a temporary PropertyDescriptor, without any parent given
        /// </summary>
        /// <param name="propertyType"></param>
        public PropertyDescriptor(IPropertyType propertyType)
        {
            // A temporary descriptor starts from a property type alone, and its identifier is then
            // read through that type.
            PropertyType = propertyType;
        }

        #endregion

        #region Properties

        /// <summary>
        /// PropertyType is held as a non-persistent model-item attribute. When it is set, the
        /// Identifier attribute takes its value from here.
        /// </summary>
        public IPropertyType PropertyType
        {
            get
            {
                return GetAttributeValue("PropertyType") as IPropertyType;
            }
            set
            {
                SetAttributeValue("PropertyType", value);
            }
        }

        public override bool ReadOnly
        {
            get
            {
                // Descriptors of system property types are always read-only, and therefore not
                // deletable, whatever the base class reports.
                return (PropertyType != null && PropertyType.IsSystemType) || base.ReadOnly;
            }
        }

        public override bool Deletable
        {
            get
            {
                return !ReadOnly;
            }
        }

        public override string EntityTypeIdentifier
        {
            get { return "ixos.dms:PropertyDescriptor"; }
        }

        public override string DisplayIdentifier
        {
            get
            {
                string retVal = base.DisplayIdentifier;
                // The getter shows "ixos." identifiers as "alravia.". For example,
                // "ixos.dms:Name" is shown as "alravia.dms:Name"; Substring(5) drops "ixos.".
                if (MaskIxosInIdentifiers)
                {
                    if (retVal != null)
                    {
                        if (retVal.StartsWith("ixos."))
                        {
                            retVal = "alravia." + retVal.Substring(5);
                        }
                    }
                }
                return retVal;
            }
            set
            {
                string ident = Identifier;
                string val = value;
                if (MaskIxosInIdentifiers)
                {
                    if (!string.IsNullOrEmpty(ident) && !string.IsNullOrEmpty(val))
                    {
                        // Reverses the getter's masking, but only when the real identifier starts
                        // with "ixos.". Substring(8) drops "alravia.", so "alravia.dms:Name"
                        // becomes "ixos.dms:Name" again.
                        if (ident.StartsWith("ixos.") && val.StartsWith("alravia."))
                        {
                            val = "ixos." + val.Substring(8);
                        }
                    }
                }
                base.DisplayIdentifier = val;
            }
        }

        #endregion

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute modelItemAttribute;

            // Identifier is a persistent, read-only string stored under the PropertyTypeId source
            // name. Its effective initial value is null, because the later assignment replaces
            // string.Empty.
            modelItemAttribute = AddAttribute(attributeCollection, "Identifier", true);
            modelItemAttribute.InitialValue = string.Empty;
            modelItemAttribute.Accessibility = Accessibility.ReadOnly;
            modelItemAttribute.IsSystemType = true;
            modelItemAttribute.InitialValue = null;
            modelItemAttribute.Type = typeof(string);
            modelItemAttribute.ValueTransportable = true;
            modelItemAttribute.IsPersistent = true;
            modelItemAttribute.SourceName = "ixos.dms:PropertyTypeId";

            // Inherited is a plain bool attribute that starts as false and has no source name set
            // here.
            modelItemAttribute = AddAttribute(attributeCollection, "Inherited");
            modelItemAttribute.IsSystemType = false;
            modelItemAttribute.InitialValue = false;
            modelItemAttribute.Type = typeof(bool);

            modelItemAttribute = AddModelItemAttribute(attributeCollection, "PropertyType", typeof(IPropertyType), true);
            modelItemAttribute.InitialValue = null;
            modelItemAttribute.IsPersistent = false;
            modelItemAttribute.Accessibility = Accessibility.Mutable;
        }

        /// <summary>
        /// Both the attribute name and its source name resolve to the property type's identifier
        /// when a property type is known. The stored server value is used only when no property
        /// type is set.
        /// </summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object result = null;
            switch (modelItemAttribute.SourceName)
            {
                case "Identifier":
                case "ixos.dms:PropertyTypeId":
                    if (PropertyType != null)
                    {
                        result = PropertyType.Identifier;
                    }
                    else
                    {
                        result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    }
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
                case "Identifier":
                    //Identifier hat not to be written on server; write will cause error.
                    break;
                case "ixos.dms:PropertyTypeId":
                    //do not write the directly to the server; the appropriate ixos.dms:DataType will be written
                    break;
                default:
                    // Any other attribute is written only if its source name is the identifier of
                    // a primitive type that has a DataType server property. The value is converted
                    // with that type's data type into a modified web-service property. Attributes
                    // that do not match are not written at all.
                    PrimitiveType propType = DataDict.GetPrimitiveTypeByIdentifier(modelItemAttribute.SourceName) as PrimitiveType;
                    if (propType != null)
                    {
                        WSSimpleProperty typeProperty = propType.WSProperties["ixos.dms:DataType"] as WSSimpleProperty;
                        if (typeProperty != null)
                        {
                            WSSimpleProperty wSSimpleProperty = GetCreateWSPropertyModified(modelItemAttribute.SourceName, false) as WSSimpleProperty;
                            wSSimpleProperty.value = WSConvert.ToWSValue(value, propType.DataType);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Collects items that depend on this descriptor in a collection keyed by identifier. When
        /// ignoreProjectDependencies is true, the result is empty. Otherwise open projects are
        /// loaded first, and then every project that has docu-link folders enabled and contains the
        /// owning entity type is searched.
        /// </summary>
        public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
        {
            if (!ignoreProjectDependencies)
            {
                this.Model.LoadOpenProjects();
            }
            IModelItemCollection<IModelItem> returnItems = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.ItemIdentifier, true);
            IEntityType entityType = this.ParentItem.ParentItem as IEntityType;
            if (!ignoreProjectDependencies)
            {
                foreach (AlraVia.Customization.Model.Project.IProject project in Model.Projects)
                {
                    if (project.DocuLinkFoldersEnabled)
                    {
                        if (project.ProjectEntityTypes.GetItemByIdentifier(entityType.Identifier) != null)
                        {
                            // A folder counts when it has a connector whose container includes the
                            // owning entity type and it defines a folder property type with this
                            // descriptor's identifier.
                            foreach (AlraVia.Customization.Model.Project.IDocuLinkFolder folder in project.DocuLinkModel.GetDocuLinkFoldersRecursive(false))
                            {
                                if (folder.Connector != null)
                                {
                                    AlraVia.Customization.Model.Project.IEntityContainerType entityContainerType = folder.Connector.EntityContainerType;
                                    if (entityContainerType.EntityTypes.GetItemByIdentifier(entityType.Identifier) != null)
                                    {
                                        if (folder.GetDocuLinkFolderPropertyTypeByIdentifier(this.Identifier) != null)
                                        {
                                            returnItems.Add(folder);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            return returnItems;
        }

        /// <summary>
        /// The single identity entry is the PropertyTypeId source name, which is the same name the
        /// Identifier attribute maps to.
        /// </summary>
        protected override string[] IdentityPropertyTypeIdentifiers
        {
            get { return identityPropertyTypeIdentifiers; }
        }

        /// <summary>
        /// For a Create action only, the first action's parameters are replaced by the identifier;
        /// for example, creating a descriptor with identifier X sends params [X]. Updates keep the
        /// parameters the base built. The code reads wsActions[0], so at least one action must be
        /// present.
        /// </summary>
        public override WSPropertySet CreateSourceObjectForCreateUpdate()
        {
            WSPropertyDescriptor wsPropertyDescriptor = base.CreateSourceObjectForCreateUpdate() as WSPropertyDescriptor;
            if (wsPropertyDescriptor.wsActions[0].wsAction == WSActionEnum.Create)
            {
                wsPropertyDescriptor.wsActions[0].@params = new string[] { Identifier };
            }
            return wsPropertyDescriptor;
        }

        #region Properties

        public bool Inherited
        {
            get
            {
                return (bool)GetAttributeValue("Inherited");
            }
            set
            {
                SetAttributeValue("Inherited", value);
            }
        }

        #endregion

        #region C# Data
        /// <summary>
        /// This array is shared by all instances and is returned itself by
        /// IdentityPropertyTypeIdentifiers.
        /// </summary>
        private static readonly string[] identityPropertyTypeIdentifiers = new String[] { "ixos.dms:PropertyTypeId" };
        #endregion
    }
}

/*
 * Defines the model items that describe DocuLink connector configuration: a connection profile, a
 * connection, the parameter type definitions a connector offers, and the parameters that hold a
 * value for one such type. A DocuLinkConnectionProfile stores its identifier and a reference to
 * connector info, which is resolved through the model's connection manager. Each
 * DocuLinkConfigParameter points at a DocuLinkConfigParameterType by name and holds a value for
 * it. It resolves that type through its parent chain back to the profile's connector info. For
 * property grids, DocuLinkConfigParameterDescriptor reads and writes the parameter's value and
 * takes its editing type from the referenced type's DocuLinkDataType, while
 * DocuLinkConfigParameterConverter passes values through unchanged.
 */
using System;
using System.Text;
using System.Xml;
using AlraVia.Cafe.Model;
using System.ComponentModel;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Cafe.Model.Designer;
using System.Windows.Forms;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Util;
using AlraVia.Adc.WS.Subscriber;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{
    #region DocuLinkConfigParameter

    /// <summary>
    /// An XML-backed "attribute" element that pairs a reference to a config parameter type with a
    /// value for it. Its identity, hash key and editing type are all derived from where it sits and
    /// what it references, not from its own data.
    /// </summary>
    [TypeConverter(typeof(DocuLinkConfigParameterConverter))]
    public class DocuLinkConfigParameter : XmlModelItem, IDocuLinkConfigParameter
    {
        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public DocuLinkConfigParameter()
            : base("attribute")
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DocuLinkConfigParameter(XmlNode node)
            : base("attribute", node)
        {
        }

        /// <summary>
        /// Registers the two persisted attributes. Property is stored as a name and resolved to a
        /// type object, while Value is stored as given.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // Base attributes are registered first so the ones added below extend them.
            base.OnInitAttributes(attributeCollection);

            // Reused for each attribute so its flags can be set right after it is added.
            AbstractAttribute attribute;

            // Property
            attribute = AddXmlModelItemRefAttribute(attributeCollection, "Property", "name",
                typeof(IDocuLinkConfigParameterType),
                "ParentItem.ParentItem.ConnectionProfile.ConnectorInfo.ConfigProperties.GetItemByIdentifier({0})");
            // The lookup path climbs two ParentItem steps to the owner of ConnectionProfile, then
            // looks the type up by identifier in the connector's ConfigProperties, with {0} as the
            // placeholder for the stored name. The parameter must therefore sit two levels below
            // that owner for the reference to resolve.
            attribute.IsPersistent = true;

            // Value is typed as object because its real type depends on the referenced parameter
            // type's DocuLinkDataType.
            attribute = AddXmlAttribute(attributeCollection, "Value", "value");
            attribute.Type = typeof(object);
            attribute.IsPersistent = true;
            // A new parameter starts with an empty string rather than null.
            attribute.InitialValue = string.Empty;

        }
        #endregion

        #region IXmlModelItem Member

        /// <summary>
        /// Get the hash key of the item
        /// </summary>
        public override string HashKey
        {
            // The key is recomputed on every call from the current position in the parent, so it
            // changes when earlier siblings are inserted or removed.
            get
            {
                // The parent must be a model item collection. For example, the third parameter in
                // its collection gets the key from IndexOf, turned into text.
                IModelItemCollection collection = this.ParentItem as IModelItemCollection;
                return collection.IndexOf(this).ToString();
            }
        }


        /// <summary>
        /// Get the identifier of the config parameter which is the identifier of the property.
        /// </summary>
        public override string Identifier
        {
            // Always derived from the referenced type, so Property must be set before the
            // identifier is read.
            get { return this.Property.Identifier; }
            // Assignments are ignored on purpose, because the identifier cannot differ from the
            // referenced type's identifier.
            set { }
        }

        #endregion

        #region IDocuLinkConfigParameter Member

        /// <summary>
        /// Get or set the property
        /// </summary>
        public virtual IDocuLinkConfigParameterType Property
        {
            // Returns null when the stored attribute value is not a config parameter type.
            get { return this.GetAttributeValue("Property") as IDocuLinkConfigParameterType; }
            set { this.SetAttributeValue("Property", value); }
        }

        /// <summary>
        /// Get or set the value of the config parameter.
        /// </summary>
        public virtual object Value
        {
            // Returns the raw stored object, with no conversion to the referenced type's data
            // type.
            get { return this.GetAttributeValue("Value"); }
            set { this.SetAttributeValue("Value", value); }
        }

                #endregion

        #region IPropertyDescriptorProvider Member

        /// <summary>
        /// Get the property descriptor
        /// </summary>
        /// <returns></returns>
        public override PropertyDescriptor GetPropertyDescriptor()
        {
            // A fresh descriptor is created on each call, and it wraps this instance so that edits
            // go straight to Value.
            return new DocuLinkConfigParameterDescriptor(this);
        }
        #endregion

        #region IModelItem Member

        /// <summary>
        /// Get the type text.
        /// </summary>
        public override string TypeText
        {
            // The display text is a localized resource looked up by a fixed key.
            get { return DorraTecWS.GetString("DisplayType.DocuLinkConfigParameter"); }
        }
        #endregion
    }
    #endregion


    #region DocuLinkConfigParameterConverter

    /// <summary>
    /// Converter for the DocuLinkConfigParameter class
    /// </summary>
    public class DocuLinkConfigParameterConverter : TypeConverter
    {
        /// <summary>
        /// Returns a collection of standard values for the data type this type converter is designed for
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Returning null together with false below means no drop-down list is offered, so the
            // value is edited freely.
            return null;
        }

        /// <summary>
        /// Determines if the list of standard values returned from GetStandardValues is an exclusive list.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// Determines if this object supports a standard set of values that can 
        /// be picked from a list
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// Checks whether this converter can convert an object of the given type
        /// to the type of this converter, using the specified context
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type type)
        {
            // Every source type is accepted, because ConvertFrom does no real conversion.
            return true;
        }

        /// <summary>
        /// Converts the given value object to the type of this converter, using the 
        /// specified context and culture information
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo cultureInfo, object obj)
        {
            // The input is handed back unchanged. Any check or typing of the value is left to the
            // descriptor's PropertyType and the caller.
            return obj;
        }

        /// <summary>
        /// Return the property item
        /// </summary>
        private DocuLinkConfigParameter GetParameter(ITypeDescriptorContext context)
        {
            // Without a context there is no descriptor to ask, so null is returned.
            if (context != null)
            {
                // Expects the context's property descriptor to be a ModelItemDescriptor, which is
                // what DocuLinkConfigParameterDescriptor derives from.
                ModelItemDescriptor descriptor = context.PropertyDescriptor as ModelItemDescriptor;
                return descriptor.ModelItem as DocuLinkConfigParameter;
            }

            return null;
        }
    }
    #endregion


    #region DocuLinkConfigParameterDescriptor

    /// <summary>
    /// Property descriptor of the DocuLinkConfigParameter class. This descriptor is used in the object explorer.
    /// </summary>
    public class DocuLinkConfigParameterDescriptor : ModelItemDescriptor
    {
        /// <summary>
        /// Constructor. 
        /// </summary>
        public DocuLinkConfigParameterDescriptor(IModelItem modelItem)
            : base(modelItem)
        {
        }

        /// <summary>
        /// Get the config parameter
        /// </summary>
        private DocuLinkConfigParameter ConfigParameter
        {
            // Null when the wrapped item is not a DocuLinkConfigParameter; the members below
            // assume that it is.
            get { return this.ModelItem as DocuLinkConfigParameter; }
        }

        #region PropertyDescriptor Member

        /// <summary>
        /// Get the property converter
        /// </summary>
        public override System.ComponentModel.TypeConverter Converter
        {
            // A new converter is returned on each access. It holds no state, so separate instances
            // behave the same.
            get { return new DocuLinkConfigParameterConverter(); }
        }

        /// <summary>
        /// Get the value of the config parameter.
        /// </summary>
        public override object GetValue(object component)
        {
            // The component argument is ignored. The value always comes from the wrapped
            // parameter.
            return this.ConfigParameter.Value;
        }

        /// <summary>
        /// Get the property type.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                // Requires the parameter's Property to be resolved, since the data type comes from
                // the referenced parameter type.
                DocuLinkDataType docuLinkDataType = this.ConfigParameter.Property.DocuLinkDataType;
                // The editing type is chosen per parameter, so two parameters of the same class
                // can show different editors depending on the data type of their referenced type.
                return DocuLinkDataTypeUtil.ConvertDocuLinkDataTypeToType(docuLinkDataType);
            }
        }

        /// <summary>
        /// Set the value of the config parameter.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            // Writes through to the model item without converting to PropertyType, relying on the
            // pass-through converter.
            this.ConfigParameter.Value = value;
        }

        /// <summary>
        /// Always editable, whatever the referenced type's own accessibility settings are.
        /// </summary>
        public override Boolean IsReadOnly
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
    #endregion


    #region DocuLinkConfigParameterType

    /// <summary>
    /// A docu link config parameter property
    /// </summary>
    public class DocuLinkConfigParameterType : XmlModelItem, IDocuLinkConfigParameterType
    {
        //Special parameter value used for property settings on directory/query node level
        public const string ParameterTypeNameEntityContainerType="QuerySpecificationType";
        /// <summary>
        /// Like the constant above, these are fixed parameter type names for settings made on
        /// directory or query node level.
        /// </summary>
        public const string ParameterTypeNameDistinctProperty="DistinctProperty";
        public const string ParameterTypeNameInternalDistinctFetchLimit="InternalDistinctFetchLimit";
        public const string ParameterTypeNameShowOnlyAsFolder="ShowOnlyAsFolder";

        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        /// <remarks>This method is required for object creation in Net Designer API!</remarks>
        public DocuLinkConfigParameterType()
            : base("propertydef")
        {
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public DocuLinkConfigParameterType(string id, CafeException ex)
            : base(id)
        {
            // The identifier is set explicitly so that the item can be found by id.
            this.Identifier = id;
            // The item carries the given exception as its last validation error from the moment it
            // is created.
            this.LastValidateError = new ValidateError(ex);
        }

        /// <summary>
        /// Init attributes
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // Only Identifier and Length are persisted below. All other attributes are
            // runtime-only and start from the defaults given here.
            base.OnInitAttributes(attributeCollection);

            // Shared variable so each attribute's flags can be set after it is added.
            AbstractAttribute attribute;
            // Identifier
            attribute = AddXmlAttribute(attributeCollection, "Identifier", "id");
            // Read-only in the designer, because the identifier is what DocuLinkConfigParameter
            // uses to look this type up.
            attribute.Accessibility = Accessibility.Read;
            attribute.IsPersistent = true;

            // Length
            attribute = AddXmlAttribute(attributeCollection, "Length", "length");
            attribute.Accessibility = Accessibility.Read;
            attribute.IsPersistent = true;
            // The initial value must be a boxed long, written as 0L, because the Length getter
            // unboxes with a long cast. A plain int 0 would fail that cast.
            attribute.InitialValue = 0L;

            // Value
            attribute = AddXmlAttribute(attributeCollection, "Value", "value");
            attribute.Accessibility = Accessibility.ReadWrite;
            // Value and Description are the only ReadWrite attributes, and neither is saved.
            attribute.IsPersistent = false;
            attribute.InitialValue = null;

            // DocuLinkDataType
            attribute = AddXmlAttribute(attributeCollection, "DocuLinkDataType", "type");
            attribute.Accessibility = Accessibility.Read;
            attribute.IsPersistent = false;
            // New types default to String, which decides the editing type of parameters that
            // reference them.
            attribute.InitialValue = DocuLinkDataType.String;

            // IsPassword
            attribute = AddXmlAttribute(attributeCollection, "IsPassword", "isPassword");
            attribute.Accessibility = Accessibility.Read;
            attribute.IsPersistent = false;
            // Boolean defaults are boxed bools so the getters' bool casts succeed.
            attribute.InitialValue = false;

            // IsKeyfield
            attribute = AddXmlAttribute(attributeCollection, "IsKeyfield", "isKeyfield");
            attribute.Accessibility = Accessibility.Read;
            attribute.IsPersistent = false;
            attribute.InitialValue = false;

            // Position
            attribute = AddXmlAttribute(attributeCollection, "Position", "position");
            attribute.Accessibility = Accessibility.Read;
            attribute.IsPersistent = false;
            // As with Length, 0L keeps the getter's long cast valid.
            attribute.InitialValue = 0L;

            // ValueHelpOrder
            attribute = AddXmlAttribute(attributeCollection, "ValueHelpOrder", "ValueHelpOrder");
            attribute.Accessibility = Accessibility.Read;
            attribute.IsPersistent = false;
            // The XML name here matches the attribute name exactly, unlike the camel-cased names
            // used elsewhere.
            attribute.InitialValue = 0L;

            // IsMandatory
            attribute = AddXmlAttribute(attributeCollection, "IsMandatory", "isMandatory");
            attribute.Accessibility = Accessibility.Read;
            attribute.IsPersistent = false;
            // Types default to mandatory and persistent until the data read in says otherwise.
            attribute.InitialValue = true;

            // IsPersistent
            attribute = AddXmlAttribute(attributeCollection, "IsPersistent", "isPersistent");
            attribute.Accessibility = Accessibility.Read;
            attribute.IsPersistent = false;
            attribute.InitialValue = true;

            // Description
            attribute = AddXmlAttribute(attributeCollection, "Description", "description");
            attribute.Accessibility = Accessibility.ReadWrite;
            attribute.IsPersistent = false;
            // Each type gets its own LocalizedString instance as its starting description.
            attribute.InitialValue = new LocalizedString();
        }
        #endregion

        #region IDocuLinkConfigParameterType Member

        /// <summary>
        /// Get or set the data type
        /// </summary>
        public DocuLinkDataType DocuLinkDataType
        {
            // Unboxes directly, so the stored value must be a DocuLinkDataType.
            get { return (DocuLinkDataType)this.GetAttributeValue("DocuLinkDataType"); }
            set { this.SetAttributeValue("DocuLinkDataType", value); }
        }

        /// <summary>
        /// Get or set the identifier of the item.
        /// </summary>
        public override string Identifier
        {
            // Null when no identifier is stored.
            get { return this.GetAttributeValue("Identifier") as string; }
            set { this.SetAttributeValue("Identifier", value); }
        }

        /// <summary>
        /// Get or set the length of the proeprty value
        /// </summary>
        public long Length
        {
            // Throws if the stored value is not a boxed long, which is why the initial value is
            // 0L.
            get { return (long)this.GetAttributeValue("Length"); }
            set { this.SetAttributeValue("Length", value); }
        }

        /// <summary>
        /// Get or set the position of the property.
        /// </summary>
        public long Position
        {
            // Same unboxing rule as Length.
            get { return (long)this.GetAttributeValue("Position"); }
            set { this.SetAttributeValue("Position", value); }
        }

        /// <summary>
        /// Get or set the value help order of the property.
        /// </summary>
        public long ValueHelpOrder
        {
            // Same unboxing rule as Length.
            get { return (long)this.GetAttributeValue("ValueHelpOrder"); }
            set { this.SetAttributeValue("ValueHelpOrder", value); }
        }

        /// <summary>
        /// Get or set a flag indicating whether the property is a password field
        /// </summary>
        public bool IsPassword
        {
            // Unboxes to bool, matching the boolean initial value.
            get { return (bool)this.GetAttributeValue("IsPassword"); }
            set { this.SetAttributeValue("IsPassword", value); }
        }

        /// <summary>
        /// Get or set a flag indicating whether the property is a key field.
        /// </summary>
        public bool IsKeyfield
        {
            // Unboxes to bool, matching the boolean initial value.
            get { return (bool)this.GetAttributeValue("IsKeyfield"); }
            set { this.SetAttributeValue("IsKeyfield", value); }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value
        {
            // Not persisted, so any value set here is lost on reload.
            get { return this.GetAttributeValue("Value"); }
            set { this.SetAttributeValue("Value", value); }
        }

        /// <summary>
        /// Get or set a flag indicating whether the property is a mandatory field.
        /// </summary>
        public bool IsMandatory
        {
            // Unboxes to bool, matching the initial value true.
            get { return (bool)this.GetAttributeValue("IsMandatory"); }
            set { this.SetAttributeValue("IsMandatory", value); }
        }

        /// <summary>
        /// Get or set a flag indicating whether the property is persistent (also saved on server).
        /// </summary>
        public bool IsPersistent
        {
            // Describes the parameter type itself and is separate from the attribute's own
            // IsPersistent flag.
            get { return (bool)this.GetAttributeValue("IsPersistent"); }
            set { this.SetAttributeValue("IsPersistent", value); }
        }

        /// <summary>
        /// Get or set the description.
        /// </summary>
        public LocalizedString Description
        {
            // Cast to LocalizedString, matching the instance created at initialization.
            get { return (LocalizedString)this.GetAttributeValue("Description"); }
            set { this.SetAttributeValue("Description", value); }
        }

        /// <summary>
        /// Create a new config parameter. This is used for ADC 5.1 project identifiers.
        /// The method isn't required, but exists for compatibility til ADC5.6 and 5.5 projects.
        /// </summary>
        /// <returns></returns>
        public IDocuLinkConfigParameter CreateConfigParameter()
        {
            // The new parameter is not added to any collection. A caller must insert it before
            // HashKey can be read.
            DocuLinkConfigParameter configParameter = new DocuLinkConfigParameter();
            // Assigns the type object directly instead of resolving it through the lookup path.
            configParameter.Property = this;

            // Value keeps its initial empty string.
            return configParameter;
        }
        #endregion
    }
    #endregion


    #region DocuLinkConnection

    /// <summary>
    /// The docu link connection item contains a connector dlq and the required config properties.
    /// </summary>
    public class DocuLinkConnection : AbstractModelItem, IDocuLinkConnection
    {
        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public DocuLinkConnection()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="connectorInfo">The connector information</param>
        public DocuLinkConnection(IDocuLinkConnectorInfo connectorInfo)
        {
        }

        /// <summary>
        /// Get the hash key.
        /// </summary>
        public override string HashKey
        {
            // As with the config parameter, the key is the current index in the parent collection.
            get
            {
                // The parent must be a model item collection for the key to be computed.
                IModelItemCollection collection = this.ParentItem as IModelItemCollection;
                return collection.IndexOf(this).ToString();
            }
        }
        /// <summary>
        /// Init attributes.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // Base attributes come first, then ConnectorInfo is added.
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attribute;

            // ConnectorInfo
            attribute = base.AddModelItemAttribute(attributeCollection, "ConnectorInfo", typeof(IDocuLinkConnectorInfo), true);
            // Starts with no connector. Because the attribute is not persistent and is read-only,
            // it must be supplied in code through the ConnectorInfo setter.
            attribute.InitialValue = null;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.Read;
        }
        #endregion

        #region IDocuLinkConnection Member

        /// <summary>
        /// Get or set the connector info
        /// </summary>
        public virtual IDocuLinkConnectorInfo ConnectorInfo
        {
            // Null until a connector info is assigned.
            get { return this.GetAttributeValue("ConnectorInfo") as IDocuLinkConnectorInfo; }
            set { this.SetAttributeValue("ConnectorInfo", value); }
        }
        #endregion
    }
    #endregion


    #region DocuLinkConnectionProfile

    /// <summary>
    /// The doculink connection profile contains a connector dlp and the required config properties.
    /// </summary>
    public class DocuLinkConnectionProfile : XmlModelItem, IDocuLinkConnectionProfile
    {
        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public DocuLinkConnectionProfile()
            : base("system")
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DocuLinkConnectionProfile(XmlNode node)
            : base("system", node)
        {
        }

        /// <summary>
        /// Init attributes.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // An XML "system" element that holds the identifier and the connector class. Base
            // attributes are registered first.
            base.OnInitAttributes(attributeCollection);

            // Reused for both attributes below.
            AbstractAttribute attribute;

            // Identifier
            attribute = AddXmlAttribute(attributeCollection, "Identifier", "id");
            // The identifier is saved and checked against the pattern that follows.
            attribute.IsPersistent = true;
            // The pattern allows a letter or underscore first and then letters, digits or
            // underscores. For example, "Main_1" passes, while "1Main" and "my-profile" fail.
            IdentifierValidator validator = new IdentifierValidator();
            //
            // Note: IXExplorer does not allow hyphens in identifiers. Although ADC 5.5 allows hypens in the identifier,
            //       this is no longer a valid identifier pattern.
            //
            validator.RegularExpression = @"^[a-zA-Z_][a-zA-Z_0-9]*$";
            // Only the pattern is checked, with no namespace rules applied.
            validator.CheckNamespace = false;
            validator.CheckDisallowedNamespaces = false;
            // Attaches the configured validator so that every identifier value is checked.
            attribute.Validator = validator;

            // ConnectorInfo
            attribute = AddXmlModelItemRefAttribute(attributeCollection, "ConnectorInfo", "class", typeof(IDocuLinkConnectorInfo),
                "Model.ConnectionManager.GetConnectorInfo({0})");
            // The connector is saved in the "class" XML attribute and resolved through the model's
            // connection manager with that value as {0}.
            attribute.IsPersistent = true;
        }
        #endregion

        #region IDocuLinkConnectionProfile Member

        /// <summary>
        /// Get or set the connector
        /// </summary>
        public virtual IDocuLinkConnectorInfo ConnectorInfo
        {
            // Null when the stored class cannot be resolved to connector info, which OnValidate
            // reports as an error.
            get { return this.GetAttributeValue("ConnectorInfo") as IDocuLinkConnectorInfo; }
            set { this.SetAttributeValue("ConnectorInfo", value); }
        }

        #endregion

        #region IXmlModelItem Member

        /// <summary>
        /// Read the attribute value from source
        /// </summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            // Only a source named "attribute" is handled here. Every other source is read by the
            // base class.
            object result = null;
            switch (modelItemAttribute.SourceName)
            {
                // The base call fills the passed collection and its return value is discarded. The
                // collection itself then becomes the attribute value.
                case "attribute":
                    base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    result = modelItemCollection;
                    break;
                default:
                    // For other sources, the base class result is passed through unchanged.
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return result;
        }
        #endregion

        #region IModelItem Member

        /// <summary>
        /// Gets the all items which are referring to current item
        /// </summary>
        /// <param name="ignoreProjectDependencies">
        /// true if you like to ignore project dependencies; otherwise, false.
        /// </param>
        public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
        {
            // Gathers every folder, in any view of the owning model, whose connection profile is
            // this instance.
            IModelItemCollection<IModelItem> usageItems = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.Name, true);

            // Requires the profile to be inside a model. If Model is null, this loop throws.
            foreach (IDocuLinkView view in this.Model.DocuLinkViews)
            {
                // Each view is passed in as a node, so the view itself is also checked if it is a
                // folder.
                GetReferencingItems(view, usageItems);
            }

            return usageItems;
        }


        /// <summary>
        /// Gets the referenced items of a folder.
        /// </summary>
        private void GetReferencingItems(IDocuLinkNode folder, IModelItemCollection items)
        {
            // Only folders carry a connection profile, so other nodes are only walked through.
            if (folder is IDocuLinkFolder)
            {
                // The comparison is by reference, so another profile with the same identifier does
                // not match.
                if ((folder as IDocuLinkFolder).ConnectionProfile == this)
                {
                    items.Add(folder);
                }
            }
            // Searches depth first through all nested folders, so folders at any depth are found.
            foreach (IDocuLinkFolder folder2 in folder.DocuLinkFolders)
            {
                GetReferencingItems(folder2, items);
            }
        }
        #endregion

        /// <summary>
        /// Get the model
        /// </summary>
        public IDocuLinkModel Model
        {
            // Walks up the parent chain until it reaches a model. It returns null when the profile
            // is not inside one.
            get
            {
                IModelItem item = this;
                while (item != null && !(item is IDocuLinkModel))
                {
                    item = item.ParentItem;
                }

                return item as IDocuLinkModel;
            }
        }
        #region Format relevant code

        /// <summary>
        /// Returns a string containing the name of the current design item
        /// </summary>
        public override string ToString()
        {
            // Shows the identifier, which is null if no identifier has been set yet.
            return this.Identifier;
        }


        /// <summary>
        /// Validate
        /// </summary>
        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError error = null;

            // The connector check runs only when object validation is requested.
            if ((validateModeToDo & ValidateMode.Object) != 0)
            {
                // A missing or unresolved connector is the only error this class detects itself.
                if (this.ConnectorInfo == null)
                {
                    // An empty string is passed as the second argument, and the general error
                    // message becomes the description used in the log text.
                    error = new ValidateError(ValidateErrorType.Invalid, "", this.CreateGeneralErrorMessage());

                    // The log message needs both an owning project and an owning node. Their
                    // identifiers are read without a null check, so the profile must be inside
                    // both.
                    IProject project = GetParentItemOfType(this, typeof(IProject)) as IProject;
                    IDocuLinkNode node = GetParentItemOfType(this, typeof(IDocuLinkNode)) as IDocuLinkNode;
                    // The type text is lowercased with the invariant culture, so the result does
                    // not depend on the user's locale.
                    string message = DorraTecWS.FormatString("DocuLinkConnectionProfile.ErrorText.ValidationError",
                        this.TypeText.ToLower(System.Globalization.CultureInfo.InvariantCulture), node.Identifier,
                        project.DisplayIdentifier,
                        error.Description);
                    // The error is logged to the model error list as well as returned.
                    CafeLog.WriteMessage(LogType.ListModelErrors, message, false);
                }
            }

            // Base validation runs only when no connector error was found. A missing connector
            // therefore hides any errors the base class would report.
            if (error == null)
            {
                error = base.OnValidate(validateModeDone, validateModeToDo);
            }

            return error;
        }
        #endregion
    }
    #endregion
}

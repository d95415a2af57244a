namespace AlraVia.Customization.Model.Project.WS
{
    using System;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;

    using AlraVia.Customization.Model;
    using AlraVia.Cafe.Layout.Param.Model;
    using AlraVia.Cafe.Model;
    using AlraVia.Cafe.Util;
    using AlraVia.Customization.Model.WS;

    /// <summary>
    /// Model class for input validators.
    /// </summary>
    public class InputValidator : AdcLibAbstractModelItem, IInputValidator
    {
        #region Constants

        /// <summary>
        /// Name of the global function set.
        /// </summary>
        public static readonly string NameOfGlobalFunctionSet = "GLOBAL";

        /// <summary>
        /// Regular expression for valid identifiers.
        /// </summary>
        private static readonly Regex identifierRegEx = new Regex("^[a-zA-Z_][a-zA-Z_0-9]*$", RegexOptions.Compiled);

        /// <summary>
        /// Used only when the template file is missing; its first line is what
        /// GetCheckFunctionHeader cuts into the header.
        /// </summary>
        private const string InitialFunctionBodyFallback =
            "function checkValue(fieldId, value, language, containerTypeId, viewName, hints) {\n" +
            "    var ret = '';\n" +
            "    return ret;\n" +
            "}";

        private const string AttrNameDescription = "Description";
        private const string AttrNameBody = "Body";

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the InputValidator class.
        /// </summary>
        public InputValidator()
        {
        }

        /// <summary>
        /// Initializes a new instance of the InputValidator class.
        /// Constructs a new edit mode InputValidator object.
        /// </summary>
        /// <param name="inputValidatorInternal">Internal input validator object.</param>
        public InputValidator(IInputValidatorInternal inputValidatorInternal)
            : base(inputValidatorInternal)
        {
            // Runs after the base constructor has loaded attributes, so the global set's
            // identifier is already known when it is locked.
            this.Init();
        }

        /// <summary>
        /// Initializes a new instance of the InputValidator class.
        /// </summary>
        /// <param name="identifier">The identifier of the Input Validator object.</param>
        public InputValidator(string identifier)
        {
            this.Identifier = identifier;
            this.Description = string.Empty;
            // The template file is read from disk every time a validator is built by identifier.
            this.Body = GetCheckFunctionTemplate();
            this.Init();
        }

        /// <summary>
        /// Sets read only attributes.
        /// </summary>
        private void Init()
        {
            // Only the global function set gets a read-only identifier; others stay editable under
            // the identifier validator.
            if (this.IsGlobalFunctionSet)
            {
                AbstractAttribute attrib = this.Attributes["Identifier"] as AbstractAttribute;

                // Disallow change of identifier for global function set
                if (attrib != null)
                {
                    attrib.ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Gets the Input Validator header. This is the header without the appended '{' character of
        /// the function definition in the body.
        /// </summary>
        /// <returns>Input Validator header.</returns>
        public static string GetCheckFunctionHeader()
        {
            string functionHeader = string.Empty;

            string functionCheckTemplate = GetCheckFunctionTemplate();

            // Find function header
            int nFunctionIndex = functionCheckTemplate.IndexOf("function");

            // A template without the word "function" gives an empty header.
            if (nFunctionIndex != -1)
            {
                // Takes text from "function" up to the next newline, then trims braces, spaces and
                // line endings. For the fallback this is "function checkValue(fieldId, value,
                // language, containerTypeId, viewName, hints)". A template with no newline after
                // "function" gives -1 here and Substring throws.
                int nEndMarker = functionCheckTemplate.IndexOf('\n', nFunctionIndex);
                functionHeader = functionCheckTemplate.Substring(nFunctionIndex, nEndMarker - nFunctionIndex);
                functionHeader = functionHeader.Trim('\r', '\n', ' ', '{', '}');
            }

            return functionHeader;
        }

        /// <summary>
        /// Gets the Input Validator template.
        /// </summary>
        /// <returns>Input Validator file contents that was read from disk or a default function.</returns>
        public static string GetCheckFunctionTemplate()
        {
            string functionCheckTemplate = string.Empty;
            DirectoryInfo dirInfoTemplate = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates"));
            string templatePath = Path.Combine(dirInfoTemplate.FullName, "CheckFunctionTemplate.js");
            // A template file that exists but is empty gives an empty string, not the fallback.
            FileStream fsCheckFunctionTemplate = File.Exists(templatePath) ? File.OpenRead(templatePath) : null;
            if (fsCheckFunctionTemplate != null)
            {
                try
                {
                    // Reads in 1024-byte chunks and decodes each chunk separately, so a multi-byte
                    // UTF-8 character split across a chunk boundary is not decoded as one
                    // character.
                    byte[] data = new byte[1024];
                    UTF8Encoding encoding = new UTF8Encoding(true);
                    int size = fsCheckFunctionTemplate.Read(data, 0, data.Length);
                    while (size > 0)
                    {
                        functionCheckTemplate += encoding.GetString(data, 0, size);
                        size = fsCheckFunctionTemplate.Read(data, 0, data.Length);
                    }
                }
                finally
                {
                    try
                    {
                        // Errors from closing are swallowed so they cannot replace the result or
                        // an exception from the read.
                        fsCheckFunctionTemplate.Close();
                    }
                    catch (Exception)
                    {
                        // => suppress error
                    }
                }
            }
            else
            {
                functionCheckTemplate = InitialFunctionBodyFallback;
            }

            return functionCheckTemplate;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the DMS input validator object.
        /// </summary>
        /// <value>The input validator.</value>
        protected IInputValidatorInternal InputValidatorInternal
        {
            get
            {
                return this.DmsObject as IInputValidatorInternal;
            }
        }

        /// <summary>
        /// Gets or sets the Description property of InputValidator object.
        /// </summary>
        /// <value>The description.</value>
        public virtual string Description
        {
            get
            {
                return this.GetAttributeValue(AttrNameDescription) as string;
            }

            set
            {
                this.SetAttributeValue(AttrNameDescription, value);
            }
        }

        /// <summary>
        /// Gets or sets the Body property of InputValidator object.
        /// </summary>
        /// <value>The body text.</value>
        public virtual string Body
        {
            get
            {
                return this.GetAttributeValue(AttrNameBody) as string;
            }

            set
            {
                this.SetAttributeValue(AttrNameBody, value);
            }
        }

        /// <summary>
        /// Gets the text which identifies this object. This text will be used in the UIProfiles for displaying and sorting.
        /// </summary>
        /// <value>The display identifier.</value>
        /// <seealso cref="IModelItem.DisplayIdentifier" />
        public override string DisplayIdentifier
        {
            get
            {
                if (this.Identifier == NameOfGlobalFunctionSet)
                {
                    return DorraTecWS.GetString("InputValidator.GlobalFunctionSetDisplayIdentifier");
                }
                else
                {
                    return base.DisplayIdentifier;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is the global function set.
        /// </summary>
        public virtual bool IsGlobalFunctionSet
        {
            get
            {
                // Compares exactly and case-sensitively; "global" is not the global set. Throws
                // when Identifier is null.
                return this.Identifier.Equals(NameOfGlobalFunctionSet);
            }
        }

        #endregion

        #region Implements AdcLibAbstractModelItem

        /// <summary>
        /// Initializes the attributes.
        /// </summary>
        /// <param name="attributeCollection">The attribute collection that should be filled.</param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attr = base.AddAttribute(attributeCollection, "Identifier");
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;
            attr.InitialValue = string.Empty;

            // Identifiers must start with a letter or underscore, then letters, digits or
            // underscores, at most 40 characters; namespace checks are off.
            IdentifierValidator identifierValidator = new IdentifierValidator();
            identifierValidator.CheckNamespace = false;
            identifierValidator.CheckDisallowedNamespaces = false;
            identifierValidator.RegularExpression = "^[a-zA-Z_][a-zA-Z_0-9]*$";
            identifierValidator.MaximumLength = 40;
            attr.Validator = identifierValidator;

            attr = base.AddAttribute(attributeCollection, AttrNameDescription);
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;
            attr.InitialValue = string.Empty;

            attr = base.AddAttribute(attributeCollection, AttrNameBody);
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;
            attr.InitialValue = string.Empty;
        }

        /// <summary>
        /// Called to read an attribute value from the source entity.
        /// </summary>
        /// <param name="modelItemAttribute">The specific attribute object.</param>
        /// <param name="modelItemCollection">Defined as additional storage place for attribute info building. What really comes back should be returned.</param>
        /// <param name="readAttributeValueMode">Defines the read attribute values mode (FromSource, FromCache, or Invalidate).</param>
        /// <returns>The attribute value that was read from source.</returns>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object readValue = null;

            switch (modelItemAttribute.SourceName)
            {
                case "Identifier":
                    // Unlike InputValidation, these handlers do not check for a missing internal
                    // object, so they require a connected item.
                    readValue = this.InputValidatorInternal.Id;
                    break;

                case AttrNameDescription:
                    readValue = this.InputValidatorInternal.Description;
                    break;

                case AttrNameBody:
                    readValue = this.InputValidatorInternal.Body;
                    break;

                default:
                    readValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return readValue;
        }

        /// <summary>
        /// Called to write an attribute value to the source entity.
        /// </summary>
        /// <param name="modelItemAttribute">The specific attribute object.</param>
        /// <param name="value">The value to be written to the data model.</param>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            if (modelItemAttribute.SourceName.Equals("Identifier"))
            {
                this.InputValidatorInternal.Id = value as string;
            }
            else if (modelItemAttribute.SourceName.Equals(AttrNameDescription))
            {
                this.InputValidatorInternal.Description = value as string;
            }
            else if (modelItemAttribute.SourceName.Equals(AttrNameBody))
            {
                this.InputValidatorInternal.Body = value as string;
            }
            else
            {
                base.OnWriteAttributeValueToSource(modelItemAttribute, value);
            }
        }

        /// <summary>
        /// Connects this instance with the source application and sets the parent.
        /// </summary>
        /// <param name="parentModelItem">The new parent model object.</param>
        public override void Connect(IModelItem parentModelItem)
        {
            if (!this.Connected)
            {
                base.Connect(parentModelItem);

                Project p = this.Project as Project;
                IProjectInternal projInternal = p.ProjectInternal;

                // Creates the server-side validator with the values already held in the
                // attributes, so they must be set before Connect.
                this.DmsObject = projInternal.GetInputValidation().CreateInputValidator(
                    this.Identifier,
                    this.Description,
                    this.Body,
                    true);
            }
        }

        /// <summary>
        /// Removes the object from the main tree as sub item.
        /// </summary>
        /// <param name="parentModelItem">The old parent model object.</param>
        public override void Disconnect(IModelItem parentModelItem)
        {
            if (this.Connected)
            {
                Project p = this.Project as Project;
                IProjectInternal projInternal = p.ProjectInternal;
                // Removes by the current identifier; the server validator is found only if the
                // identifier has not diverged from the one it was created with.
                projInternal.GetInputValidation().RemoveInputValidator(this.Identifier);

                this.DmsObject = null;

                base.Disconnect(parentModelItem);
            }
        }

        /// <summary>
        /// Returns the content of this instance.
        /// </summary>
        /// <returns>Identifier of this instance.</returns>
        public override string ToString()
        {
            return this.Identifier;
        }

        /// <summary>
        /// Gets a collection of items that are referencing this object.
        /// </summary>
        /// <param name="ignoreProjectDependencies">Takes references only from model items in the same project into account if true.</param>
        /// <returns>Collection of model items that are referencing this model item.</returns>
        public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
        {
            IModelItemCollection<IModelItem> referringItems = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.UseIdentifier, true);

            // Get all Propery types.
            foreach (IUIProfile p in this.Project.UIProfiles)
            {
                foreach (IUIProfilePropertyType ptype in p.UIProfilePropertyTypes)
                {
                    // Check reference by input validator.
                    IInputValidator valid = ptype.InputValidator;

                    // References are matched by runtime identity, not by identifier, so an item
                    // with the same name but another instance does not count.
                    if (valid != null && valid.RuntimeId == this.RuntimeId)
                    {
                        referringItems.Add(ptype);
                    }
                }
            }

            return referringItems;
        }

        #endregion
    }
}

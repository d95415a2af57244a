/*
 * Represents one access right of a permission profile as a single string, RawData. The string is a
 * three-character type prefix followed by a payload. The right's type and value are not stored
 * separately: both are derived attributes computed from RawData when read, and setting either one
 * rewrites RawData. Qualifier values are resolved against the qualifier types of the owning
 * project. That project is found as a dynamic reference by walking up the parent items.
 */
using System;
using System.Linq;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;


namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Access right of a permission profile, stored as prefixed raw data.
    /// </summary>
    public class PermissionProfileAccessRightEx : AbstractModelItem, IPermissionProfileAccessRight
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public PermissionProfileAccessRightEx()
        {
        }

        /// <summary>
        /// Constructor used to construct a PermissionProfileAccessRightEx object
        /// </summary>
        /// <param name="identifier">Identifier for the object</param>
        /// <param name="permissionProfileAccessRightType">type of right contained - can be any of the different right types</param>
        /// <param name="rawData">String containing value of access right</param>
        public PermissionProfileAccessRightEx(string identifier, PermissionProfileAccessRightType permissionProfileAccessRightType, string rawData)
        {
            // RawData is assigned last and carries its own prefix, so it decides the type that is
            // read back. Passing Qualifier with "sb:true" reads back as SimpleBoolean.
            Identifier = identifier;
            PermissionProfileAccessRightType = permissionProfileAccessRightType;
            RawData = rawData;
        }
        #endregion

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attribute;
            // The identifier is read-only and not persistent, whereas RawData is declared
            // persistent.
            attribute = AddAttribute(attributeCollection, "Identifier");
            attribute.InitialValue = string.Empty;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.ReadOnly;

            attribute = AddAttribute(attributeCollection, "RawData");
            attribute.Type = typeof(string);
            attribute.IsPersistent = true;
            attribute.InitialValue = null;
            attribute.Accessibility = Accessibility.Mutable;

            // Value and PermissionProfileAccessRightType have no storage of their own; the
            // derived-value overrides map them onto RawData. Project is resolved on demand by
            // OnGetDynamicReferenceAttributeValue.
            AddDerivedAttribute(attributeCollection, "Value", typeof(Object), null, false, false, null);
            AddDerivedAttribute(attributeCollection, "PermissionProfileAccessRightType", typeof(PermissionProfileAccessRightType), null, false, false, null);
            AddDynamicReferenceAttribute(attributeCollection, "Project", typeof(IProject), false);

        }

        #region Public Properties
        public PermissionProfileAccessRightType PermissionProfileAccessRightType
        {
            get
            {
                return (PermissionProfileAccessRightType)GetAttributeValue("PermissionProfileAccessRightType");
            }
            set
            {
                SetAttributeValue("PermissionProfileAccessRightType", value);
            }
        }

        public Object Value
        {
            get
            {
                return GetAttributeValue("Value");
            }
            set
            {
                SetAttributeValue("Value", value);
            }
        }

        public string RawData
        {
            get
            {
                return (string)GetAttributeValue("RawData");
            }
            set
            {
                SetAttributeValue("RawData", value);
            }
        }
        #endregion

        protected override object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            object returnObject = null;
            switch (modelItemAttribute.Name) // attribute name
            {
                // retrieve the value of attributes at runtime. All these values will be initialised from the RawData property, so this can
                // be initialised appropriately in the source file
                case "PermissionProfileAccessRightType":
                    // The type defaults to SimpleBoolean when RawData is shorter than three
                    // characters or has an unknown prefix. For example, "qt:Q1" gives Qualifier
                    // and "xx:1" gives SimpleBoolean.
                    PermissionProfileAccessRightType accessRightType = PermissionProfileAccessRightType.SimpleBoolean;
                    // determine whether SimpleBoolean(sb),Qualifier(qt),SPfile(sp) or blueprint(bp)
                    string rawData = RawData;
                    if (rawData.Length >= 3)
                    {
                        string prefix = rawData.Substring(0, 3);
                        if (prefix == "sb:") accessRightType = PermissionProfileAccessRightType.SimpleBoolean;
                        else if (prefix == "qt:") accessRightType = PermissionProfileAccessRightType.Qualifier;
                        else if (prefix == "sp:") accessRightType = PermissionProfileAccessRightType.SPFile;
                        else if (prefix == "bp:") accessRightType = PermissionProfileAccessRightType.Blueprint;
                    }
                    returnObject = accessRightType;
                    break;
                case "Value":
                    // value is just the RawData minus the identifier at the beginning (inclduing the : symbol)
                    string rawDataValue = RawData;
                    // Only the sb:, qt: and bp: prefixes produce a value. An sp: entry or any
                    // other prefix reads as null.
                    if (rawDataValue.StartsWith("sb:")) // data is a bool
                    {
                        string s = rawDataValue.Substring(3);
                        // bool.Parse accepts "true" and "false" in any letter case, so "sb:True"
                        // written by the setter reads back as true. Any other text throws a
                        // FormatException.
                        returnObject = bool.Parse(s);
                    }
                    else if (rawDataValue.StartsWith("qt:")) // data is a qualifier type
                    {
                        string s = rawDataValue.Substring(3);
                        // The qualifier is looked up by identifier among the project's qualifier
                        // types. The identifier is everything after "qt:".
                        returnObject = this.Project.QualifierTypes.GetItemByIdentifier(s);
                    }
                    else if (rawDataValue.StartsWith("bp:")) // data is a blueprint path
                    {
                        returnObject = rawDataValue.Substring(3);
                    }
                    break;
                default:
                    returnObject = base.OnGetDerivedAttributeValue(modelItemAttribute);
                    break;
            }
            return returnObject;
        }

        /// <summary>
        /// Keeps RawData the single source of truth. Changing the type swaps only the prefix, while
        /// changing the value rewrites the prefix and payload together.
        /// </summary>
        protected override void OnSetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute, object value)
        {
            switch (modelItemAttribute.Name)
            {
                // update the raw data based on changing content based on the Value and PermissionProfileAccessRightType properties
                case "PermissionProfileAccessRightType":
                    PermissionProfileAccessRightType accessRightType = (PermissionProfileAccessRightType)value;
                    string newIdentifier = null;
                    switch (accessRightType)
                    {
                        case PermissionProfileAccessRightType.SimpleBoolean:
                            newIdentifier = "sb:";
                            break;
                        case PermissionProfileAccessRightType.Qualifier:
                            newIdentifier = "qt:";
                            break;
                        case PermissionProfileAccessRightType.SPFile:
                            newIdentifier = "sp:";
                            break;
                        case PermissionProfileAccessRightType.Blueprint:
                            newIdentifier = "bp:";
                            break;
                        default:
                            break;
                    }
                    // The payload after the first three characters is kept, so with RawData
                    // "sb:true", setting Qualifier gives "qt:true". Empty, null or too-short
                    // RawData gives just the new prefix. A type not listed above leaves no prefix,
                    // so "sb:true" becomes "true".
                    string existingData = "";
                    string val = RawData;
                    if (!string.IsNullOrEmpty(val))
                    {
                        if (val.Length >= 3) existingData = RawData.Substring(3);
                    }
                    RawData = newIdentifier + existingData;
                    break;
                case "Value":
                    // The value's runtime type picks the prefix. A bool becomes "sb:True" or
                    // "sb:False" through ToString, and a qualifier type is stored by its
                    // identifier. Any string is stored as a blueprint path, never as an sp: entry.
                    // Null or values of other types leave RawData unchanged.
                    if (value is bool)
                    {
                        RawData = ("sb:" + value.ToString());
                    }
                    else if (value is IQualifierType)
                    {
                        IQualifierType qt = value as IQualifierType;
                        RawData = "qt:" + qt.Identifier;
                    }
                    else if (value is string)
                    {
                        RawData = "bp:" + (value as string);
                    }
                    break;
                default:
                    base.OnSetDerivedAttributeValue(modelItemAttribute, value);
                    break;
            }
        }

        protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            IModelItem returnItem = null;
            switch (modelItemAttribute.Name)
            {
                case "Project": // aquire the value at initialisation time
                    // A project assigned directly to the attribute is used first. Otherwise the
                    // nearest parent item of type IProject is used.
                    returnItem = modelItemAttribute.ValueInternal as IModelItem;
                    if (returnItem == null)
                    {
                        returnItem = AbstractModelItem.GetParentItemOfType(this, typeof(IProject));
                    }
                    break;
                default:
                    returnItem = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);
                    break;
            }
            return returnItem;
        }

        /// <summary>
        /// Read-only view of the dynamic reference; the qualifier lookup in Value depends on it.
        /// </summary>
        public IProject Project
        {
            get
            {
                return GetAttributeValue("Project") as IProject;
            }
        }

    }


}

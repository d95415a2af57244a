/*
 * Represents one access-right entry of a permission profile as model attributes that are backed by
 * an underlying dynamic-right object held in DmsObject. Reading Value or
 * PermissionProfileAccessRightType derives both from the runtime type of DmsObject: a static
 * boolean, a plug-in identifier, or a qualifier type looked up in the project. Writing Value
 * builds a new dynamic-right object from the current type and hands this right to the
 * PermissionProfile two parent levels up. Validation requires a Value and passes on any stored
 * validation error of a referenced model item.
 */
using System;
using System.Text;
using System.Diagnostics.CodeAnalysis;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Right;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{
    public class PermissionProfileAccessRight : Customization.Model.WS.AdcLibAbstractModelItem, IPermissionProfileAccessRight
    {
        public PermissionProfileAccessRight()
            : base()
        {
        }

        /// <summary>
        /// Without a wrapped dynamic right, Value and type start from the initial values set in
        /// OnInitAttributes until they are written.
        /// </summary>
        public PermissionProfileAccessRight(string identifier)
        {
            SetAttributeValue("Identifier", identifier);
        }

        /// <summary>
        /// Wraps an existing dynamic right, so Value and type are later derived from it in
        /// OnReadAttributeValueFromSource.
        /// </summary>
        public PermissionProfileAccessRight(IDynamicRightInternal dmsRight, string identifier)
            : base(dmsRight)
        {
            SetAttributeValue("Identifier", identifier);
        }

        /// <summary>
        /// The cast expects the attribute to hold an enum value; a new item starts at
        /// StaticBoolean.
        /// </summary>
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

        // either bool or BizPlugin or 
        // AttributeExpression or AttributeFunction
        public object Value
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

        #region IModelItem Members

        /// <summary>
        /// Known right identifiers are shown by their access-right display name; any other
        /// identifier is shown unchanged.
        /// </summary>
        public override string DisplayIdentifier
        {
            get
            {
                return GetDisplayIdentifier(Identifier);
            }
        }
        #endregion

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attr;

            // Identifier could be set in constructor
            attr = AddAttribute(attributeCollection, "Identifier");
            // Identifier is a non-persistent key starting empty, so the constructors are what give
            // it a real value.
            attr.InitialValue = string.Empty;
            attr.IsPersistent = false;
            attr.Accessibility = Accessibility.KeyAttribute;

            attr = AddAttribute(attributeCollection, "PermissionProfileAccessRightType");
            attr.IsPersistent = true;
            // A new right defaults to a static boolean of true; both Type and Value must be set
            // before saving.
            attr.InitialValue = PermissionProfileAccessRightType.StaticBoolean;
            attr.Accessibility = Accessibility.RequiredForSave;

            attr = AddAttribute(attributeCollection, "Value");
            attr.IsPersistent = true;
            attr.InitialValue = true;
            attr.Accessibility = Accessibility.RequiredForSave;
        }

        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object value = null;
            // Value and type are not read from stored data but derived from the class of
            // DmsObject.
            switch (modelItemAttribute.SourceName)
            {
                case "Value":
                    // Checks StaticBoolean, then BizPlugin, then qualifier type; if DmsObject
                    // matches none of them, Value stays null.
                    if (DmsObject is StaticBoolean)
                    {
                        value = (DmsObject as StaticBoolean).Value;
                    }
                    else if (DmsObject is BizPlugin)
                    {
                        value = (DmsObject as BizPlugin).getIdentifier();
                    }
                    else if (DmsObject is IQualifierTypeInternal)
                    {
                        // Returns the project's model item for the qualifier identifier, or null
                        // when the lookup result is not an IQualifierType.
                        IQualifierType qualifierTypeRef = Project.QualifierTypes.GetItemByIdentifier((DmsObject as IQualifierTypeInternal).getIdentifier()) as IQualifierType;
                        value = qualifierTypeRef;
                    }
                    break;
                case "PermissionProfileAccessRightType":
                    // Priority have to be kept in sync with OMS side code
                    if (DmsObject is StaticBoolean)
                    {
                        value = PermissionProfileAccessRightType.StaticBoolean;
                    }
                    else if (DmsObject is BizPlugin)
                    {
                        value = PermissionProfileAccessRightType.BizPlugin;
                    }
                    else if (DmsObject is IQualifierTypeInternal)
                    {
                        IQualifierTypeInternal qualifierType = DmsObject as IQualifierTypeInternal;
                        IQualifierType qualifierTypeRef = Project.QualifierTypes.GetItemByIdentifier(qualifierType.getIdentifier()) as IQualifierType;
                        // A project qualifier type with Custom source maps to AttributeFunction;
                        // any other qualifier, including one not found in the project, maps to
                        // AttributeExpression.
                        if (qualifierTypeRef != null && qualifierTypeRef.SourceType.Equals(SourceType.Custom))
                        {
                            value = PermissionProfileAccessRightType.AttributeFunction;
                        }
                        else
                        {
                            value = PermissionProfileAccessRightType.AttributeExpression;
                        }
                    }
                    break;
                default:
                    value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return value;
        }

        /// <summary>
        /// Writes nothing for attributes other than Value and PermissionProfileAccessRightType, and
        /// does not call the base for them.
        /// </summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            if (modelItemAttribute.SourceName.Equals("Value") || modelItemAttribute.SourceName.Equals("PermissionProfileAccessRightType"))
            {
                IDynamicRightInternal dmsObject = null;

                PermissionProfileAccessRightType permissionProfileAccessRightType;
                // Writing only the type builds no object, so dmsObject stays null and DmsObject is
                // unchanged until Value is next written.
                if (modelItemAttribute.SourceName.Equals("PermissionProfileAccessRightType"))
                {
                    // Use the actual value of the attribute.
                    permissionProfileAccessRightType = (PermissionProfileAccessRightType)value;
                }
                else
                {
                    // The current type attribute decides how the incoming value is read, so the
                    // type should be set before Value; with type BizPlugin and value "X", a
                    // BizPlugin for "X" is created.
                    permissionProfileAccessRightType = PermissionProfileAccessRightType;

                    switch (permissionProfileAccessRightType)
                    {
                        case PermissionProfileAccessRightType.StaticBoolean:
                            // The cast throws if the value is not a bool.
                            dmsObject = new StaticBoolean((bool)value);
                            break;
                        case PermissionProfileAccessRightType.BizPlugin:
                            dmsObject = new BizPlugin(value as string);
                            break;
                        default:
                            // For expression and function types the value must be a model item
                            // whose DmsObject is a dynamic right; otherwise nothing is written.
                            if (value is AdcLibAbstractModelItem)
                            {
                                dmsObject = (value as AdcLibAbstractModelItem).DmsObject as IDynamicRightInternal;
                            }
                            break;
                    }
                }

                // The profile is expected two levels up; DmsObject is replaced first so
                // WriteDynamicRight sees the new object.
                if (dmsObject != null)
                {
                    DmsObject = dmsObject;
                    (ParentItem.ParentItem as PermissionProfile).WriteDynamicRight(this);
                }
            }
        }

        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError error = null;

            // Value checks run only when normal validation is requested.
            if ((validateModeToDo & ValidateMode.DoNormalValidation) != 0)
            {
                IModelItemAttribute attrib = Attributes["Value"];
                Object attrValue = attrib.Value;
                // A null Value, for example when DmsObject matched no known right type, is
                // reported as an invalid assignment.
                if (attrValue == null)
                {
                    error = new ValidateError(ValidateErrorType.Invalid, "Value", DorraTecWS.GetString("PermissionProfileAccessRight.ValidationError.InvalidRightAssignment"));
                }
                else if (attrValue is AbstractModelItem)
                {
                    // if Value is AttributeExpression or AttributeFunction
                    // Do validation for those
                    AbstractModelItem modelItem = attrValue as AbstractModelItem;
                    // Relies on the referenced item's last validation result instead of validating
                    // it again, so its error must already be current.
                    if (modelItem.LastValidateError != null)
                    {
                        error = new ValidateError(ValidateErrorType.Invalid, "Value", modelItem.LastValidateError.Description);
                    }
                }
            }

            // Base validation runs only when Value passed, so at most one error is returned.
            if (error == null)
            {
                error = base.OnValidate(validateModeDone, validateModeToDo);
            }

            return error;
        }

        public override string ToString()
        {
            // Yields the type's display name, a colon, and then the referenced item's identifier
            // or the value's text, such as "<type name>:True".
            string prefix = DorraTec.GetDisplayNameForEnumValue(PermissionProfileAccessRightType) + ":";
            return (prefix + (Value is IModelItem ? (Value as IModelItem).Identifier : Value.ToString()));
        }

        /// <summary>
        /// Maps right identifier strings to access-right display names; an unknown or null
        /// identifier is returned as it came in.
        /// </summary>
        public static string GetDisplayIdentifier(string accessRight)
        {
            string ret = accessRight;

            // For example "Dispose" yields the DELETE display name and "SaveToFile" the SAVEAS
            // one.
            switch (accessRight)
            {
                case "PropertyRead":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.READTAG);
                    break;
                case "PropertyWrite":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.WRITETAG);
                    break;
                case "ContentRead":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.READ);
                    break;
                case "ContentWrite":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.WRITE);
                    break;
                case "NoteRead":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.READNOTE);
                    break;
                case "NoteWrite":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.WRITENOTE);
                    break;
                case "AnnoRead":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.READANNOTATION);
                    break;
                case "AnnoWrite":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.WRITEANNOTATION);
                    break;
                case "Create":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.CREATE);
                    break;
                case "Dispose":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.DELETE);
                    break;
                case "MailAsAttachment":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.MAILATTACHEMENT);
                    break;
                case "MailAsLink":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.MAILLINK);
                    break;
                case "SaveToFile":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.SAVEAS);
                    break;
                case "Print":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.PRINT);
                    break;
                case "CopyToClipboard":
                    ret = AccessRightsUtil.GetDisplayName(AccessRights.COPYTOCLIPBOARD);
                    break;
            }

            return ret;
        }
    }
}

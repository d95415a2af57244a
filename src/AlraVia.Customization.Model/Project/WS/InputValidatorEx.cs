/*
 * Defines a project part for an input validator whose Identifier, Description and Body are
 * registered as persistent, read-only attributes that start as empty strings. The Description and
 * Body properties read and write those attributes by name, so their names must match the ones
 * registered in OnInitAttributes. IsGlobalFunctionSet is derived from the identifier.
 */
using System;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.IX;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{
    public class InputValidatorEx: NonEntityProjectPart,
        IInputValidator
    {
        #region Constructor

        public InputValidatorEx()
        {
        }

        #endregion

        #region NonEntityProjectPart

        protected override void OnInitAttributes(
            AttributeCollection attributeCollection)
        {
            // The base registers its attributes before these three are added.
            base.OnInitAttributes(attributeCollection);

            // identifier
            AbstractAttribute attribute = base.AddAttribute(
                attributeCollection, "Identifier");

            attribute.IsPersistent = true;
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.InitialValue =
                String.Empty;

            IdentifierValidator identifierValidator =
                new IdentifierValidator();
            // Namespace checks are turned off, so only the pattern and the length limit apply to
            // the identifier.
            identifierValidator.CheckNamespace = false;
            identifierValidator.CheckDisallowedNamespaces = false;
            // The identifier must start with a letter or underscore, followed by letters, digits
            // or underscores: "_Check2" passes, while "2Check" and "my-check" fail.
            identifierValidator.RegularExpression =
                "^[a-zA-Z_][a-zA-Z_0-9]*$";
            // The limit is 40 characters, so a 41-character name is rejected even if it matches
            // the pattern.
            identifierValidator.MaximumLength = 40;

            attribute.Validator = identifierValidator;

            // description
            attribute = base.AddAttribute(
                attributeCollection, "Description");

            attribute.IsPersistent = true;
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.InitialValue =
                String.Empty;

            // body
            attribute = base.AddAttribute(
                attributeCollection,
                "Body");

            attribute.IsPersistent = true;
            attribute.Accessibility = Accessibility.ReadOnly;
            attribute.InitialValue =
                String.Empty;
        }

        #endregion

        #region IInputValidator

        public string Description
        {
            get
            {
                // The as cast returns null instead of throwing when the stored value is not a
                // string.
                return GetAttributeValue("Description") as string;
            }

            set
            {
                SetAttributeValue(
                    "Description", value);
            }
        }

        public string Body
        {
            get
            {
                return GetAttributeValue("Body") as string;
            }

            set
            {
                SetAttributeValue("Body", value);
            }
        }
        public bool IsGlobalFunctionSet
        {
            get
            {
                // The comparison is exact and case-sensitive, so "GLOBAL" matches but "Global"
                // does not.
                return this.Identifier == "GLOBAL";
            }
        }
            #endregion
    }
}

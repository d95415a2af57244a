using System;
using AlraVia.Cafe.Model;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Text;

namespace AlraVia.Customization.Model.WS
{
    /// <summary>
    /// The IdentifierValidator for DDOs. 
    /// </summary>
    public class IdentifierValidator : IModelItemAttributeValidator
    {

        /// <summary>
        /// Validates the syntax and uniqueness of the identifier. 
        /// </summary>
        /// <param name="modelItemAttribute">
        /// The attribute that uses this validator. 
        /// </param>
        /// <param name="value">
        /// The new value that shall be validated. 
        /// </param>
        /// <param name="validateHint">
        /// Hints that should be considered during the validation.
        /// </param>
        /// <returns>
        /// A ValidateError if validation failed.
        /// Otherwise null. 
        /// </returns>
        public virtual ValidateError Validate(
            IModelItemAttribute modelItemAttribute,
            object value, ValidateHint validateHint)
        {
            ValidateError validateError = null;
            // When disabled, the validator always returns null, so every value is accepted.
            if (Enabled)
            {
                string message = null;

                // Determine the (potentially) new identifier. 
                if (value == null)
                {
                    // A null value produces an error only if a message text exists for the key;
                    // with no text the null is accepted.
                    message = DorraTecWS.GetString("IdentifierWithNamespaceValidator.Null");
                    if (!String.IsNullOrEmpty(message))
                    {
                        validateError = new ValidateError(
                            ValidateErrorType.Errors,
                            modelItemAttribute.Name, message);
                    }
                }
                else
                {
                    // Values that are not strings become null here, and OnCheckSyntax would then
                    // throw on the IndexOf call.
                    string newIdentifier = GetIdentifier(value);

                    // Check the syntax of the new identifier if so desired. 
                    message = OnCheckSyntax(modelItemAttribute, newIdentifier);

                    // Check that the new identifier is unique if so desired. 
                    if (CheckUniqueness && 
                        validateHint != null && 
                        validateHint.CheckUniqueness &&
                        String.IsNullOrEmpty(message))
                    {
                        message = OnCheckUniqueness(modelItemAttribute,
                            newIdentifier,
                            validateHint.ParentModelItem);
                    }

                    if (!String.IsNullOrEmpty(message))
                    {
                        // Any failure from the syntax or uniqueness step is reported with the
                        // Exists code, not just duplicates.
                        validateError = new ValidateError(
                            ValidateErrorType.Errors,
                            modelItemAttribute.Name,
                            ValidateErrorCode.Exists,
                            message);
                    }
                }
            }
            return validateError;
        }

        /// <summary>
        /// Gets the identifer from the raw value. 
        /// This implementation assumes that the raw value is a string. 
        /// </summary>
        /// <param name="value">
        /// The raw value. 
        /// </param>
        /// <returns>
        /// The derived identifier. 
        /// </returns>
        protected virtual string GetIdentifier(
            object value)
        {
            return value as string;
        }

        /// <summary>
        /// Gets or sets a value indicating if the validation is enabled
        /// at all (true) or not (false). 
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the syntax shall be checked
        /// for presence of blanks. 
        /// </summary>
        public bool CheckBlanks
        {
            get
            {
                return checkBlanks;
            }
            set
            {
                checkBlanks = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the syntax shall be checked
        /// for presence of namespaces. 
        /// </summary>
        public bool CheckNamespace
        {
            get
            {
                return checkNamespace;
            }
            set
            {
                checkNamespace = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating of the uniqueness shall be checked. 
        /// </summary>
        public bool CheckUniqueness
        {
            get
            {
                return checkUniqueness;
            }
            set
            {
                checkUniqueness = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating of the disallowed namespaces 
        /// shall be checked. 
        /// </summary>
        public bool CheckDisallowedNamespaces
        {
            get
            {
                return checkDisallowedNamespaces;
            }
            set
            {
                checkDisallowedNamespaces = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating of the regular expression 
        /// shall be checked.
        /// </summary>
        public bool CheckRegularExpression
        {
            get
            {
                return checkRegularExpression;
            }
            set
            {
                checkRegularExpression = value;
            }
        }

        /// <summary>
        /// Gets a list with namespaces that are disallowed anywhere
        /// inside the identifier.
        /// </summary>
        public List<string> DisallowedNamespaces
        {
            get
            {
                return disallowedNamespaces;
            }
        }

        /// <summary>
        /// Gets or sets the maximum length of the name. 
        /// If set to 0 a name of unlimited length is permitted. 
        /// </summary>
        public int MaximumLength
        {
            get
            {
                return maximumLength;
            }
            set
            {
                maximumLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the characters that are permitted in a
        /// name displayed at the UI. 
        /// </summary>
        public string AllowedCharacters
        {
            get
            {
                return allowedCharacters;
            }
            set
            {
                allowedCharacters = value;
            }
        }

        /// <summary>
        /// Gets or sets the regular expression as string that 
        /// shall be used as check. 
        /// </summary>
        public string RegularExpression
        {
            get
            {
                return regularExpression;
            }
            set
            {
                regularExpression = value;
                // Clearing the cached Regex forces it to be rebuilt from the new pattern on the
                // next access.
                Regex = null;
            }
        }

        /// <summary>
        /// Gets or sets the key into the customization messages that
        /// points to a message describing the syntax as used
        /// by the regular expression. 
        /// </summary>
        public string RegularExpressionMessageKey
        {
            get
            {
                return regularExpressionMessageKey;
            }
            set
            {
                regularExpressionMessageKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the key  to be used for formatting the
        /// duplicate identifier message. 
        /// </summary>
        public string DuplicateIdentifierMessageKey
        {
            get
            {
                return duplicateIdentifierMessageKey;
            }
            set
            {
                duplicateIdentifierMessageKey = value;
            }
        }

        /// <summary>
        /// This method must be overridden to check the identifier. 
        /// This implementation checks the syntax. 
        /// </summary>
        /// <param name="modelItemAttribute">
        /// The model item attribute that points to this validator. 
        /// </param>
        /// <param name="identifier">
        /// The identifier to be checked. 
        /// </param>
        /// <returns>
        /// The error message. "" if the marker is valid. 
        /// </returns>
        public virtual string OnCheckSyntax(
            IModelItemAttribute modelItemAttribute, string identifier)
        {
            // Checks run in a fixed order and only the first failing rule produces a message:
            // empty, blanks, namespace, disallowed namespaces, pattern, length.
            string message = "";
            CustomizationModel customizationModel = CustomizationModel.GetModel();

            // position is the first colon; a namespace is present only if the colon is neither
            // first nor last, e.g. "a:b" passes, ":b" and "a:" fail.
            int position = identifier.IndexOf(':');

            if (identifier == "")
            {
                message = DorraTecWS.GetString(
                    "IdentifierWithNamespaceValidator.Empty");
            }
            else if (CheckBlanks && identifier.Contains(" "))
            {
                message = DorraTecWS.GetString(
                    "IdentifierWithNamespaceValidator.Blanks");
            }
            else if (CheckNamespace &&
                (position <= 0 || position == (identifier.Length - 1)))
            {
                message =
                    DorraTecWS.GetString(
                    "IdentifierWithNamespaceValidator.NoNamespace");
            }
            else if (CheckDisallowedNamespaces &&
                UsesDisallowedNamespace(modelItemAttribute,
                identifier))
            {
                message = CreateDisallowedNamespaceMessage(
                    disallowedNamespaces);
            }
            else if (CheckRegularExpression && !Regex.Match(identifier).Success)
            {
                // Without a specific message key the generic message lists AllowedCharacters,
                // which describes the default pattern.
                if (String.IsNullOrEmpty(RegularExpressionMessageKey))
                {
                    message = DorraTecWS.FormatString(
                        "IdentifierWithNamespaceValidator.IllegalCharacters",
                        AllowedCharacters);
                }
                else
                {
                    message = DorraTecWS.GetString(RegularExpressionMessageKey);
                }
            }
            else if (0 < MaximumLength && MaximumLength < identifier.Length)
            {
                message =
                    DorraTecWS.FormatString("IdentifierWithNamespaceValidator.TooLong",
                    MaximumLength);
            }

            return message;
        }

        /// <summary>
        /// This method must be overridden to check the uniqueness of the identifier. 
        /// This implementation checks for uniqueness of the identifier within the 
        /// model item collection. The check excludes the model item that contains
        /// the considered identifier. The model item collection is then just 
        /// one level above. Override this method to change the check for 
        /// uniqueness of an identifier. 
        /// </summary>
        /// <param name="modelItemAttribute">
        /// The model item attribute that points to this validator. 
        /// </param>
        /// <param name="identifier">
        /// The identifier to be checked. 
        /// </param>
        /// <param name="parentModelItem">
        /// The parent model item of the item to be checked. 
        /// </param>
        /// <returns>
        /// The error message. "" if the marker is valid. 
        /// </returns>
        public virtual string OnCheckUniqueness(
            IModelItemAttribute modelItemAttribute,
            string identifier,
            IModelItem parentModelItem)
        {
            string message = "";

            if (parentModelItem != null)
            {
                IModelItemCollection modelItemCollection =
                    parentModelItem as IModelItemCollection;

                if (modelItemCollection != null)
                {
                    // A match on the item that owns the attribute itself, compared by RuntimeId,
                    // is not a duplicate, so renaming to the same identifier passes.
                    IModelItem modelItem = modelItemCollection.GetItemByIdentifier(identifier);

                    if (modelItem != null &&
                        modelItemAttribute.ParentItem.RuntimeId !=
                        modelItem.RuntimeId)
                    {
                        message = DorraTecWS.FormatString(DuplicateIdentifierMessageKey,
                            identifier);
                    }
                }
            }
            return message;
        }

        private Regex Regex
        {
            get
            {
                // The Regex is built lazily and cached; RegexOptions.Compiled makes creation
                // costly but later matches faster.
                if (regex == null && !String.IsNullOrEmpty(RegularExpression))
                {
                    // Create automatically. 
                    regex = new Regex(RegularExpression, RegexOptions.Compiled);
                }
                return regex;
            }
            set
            {
                regex = value;
            }
        }

        /// <summary>
        /// Checks, if identifier uses disallowed Namespace. 
        /// </summary>
        private bool UsesDisallowedNamespace(
            IModelItemAttribute modelItemAttribute,
            string identifier)
        {
            bool usesDisallowedNamespace = false;
            
            // Reserved prefixes are enforced only on writable attributes of items that are neither
            // New nor Unchanged.
            if (!modelItemAttribute.ReadOnly &&
                modelItemAttribute.ParentItem.State != ModelItemState.New &&
                modelItemAttribute.ParentItem.State != ModelItemState.Unchanged)
            {
                foreach (string disallowedNamespace in disallowedNamespaces)
                {
                    // The match is a case-sensitive prefix test, so a reserved name appearing
                    // later in the identifier is not detected.
                    if (identifier.StartsWith(disallowedNamespace))
                    {
                        usesDisallowedNamespace = true;
                        break;
                    }
                }
            }

            return usesDisallowedNamespace;
        }

        private string CreateDisallowedNamespaceMessage(
            List<string> disallowedNamespaces)
        {
            string message =
                DorraTecWS.GetString(
                "IdentifierWithNamespaceValidator.DisallowedNamespaces");
            bool first = true;
            // Produces the base text followed by the list, e.g. " 'nordaza.dms', 'ddo.property'."
            // for two entries.
            foreach (string systemNamespace in disallowedNamespaces)
            {
                if (!first)
                {
                    message += ",";
                }

                message += " '" + systemNamespace + "'";
                first = false;
            }

            message += ".";
            return message;
        }

        /// <summary>
        /// Creates a unique identifier. 
        /// </summary>
        /// <param name="prefix">
        /// prefix to be used in addition to a number
        /// to generate a unique identifier. 
        /// If empty string the prefix "Identifier is used. 
        /// </param>
        /// <param name="blankAfterPrefix">
        /// If true a blank is inserted after the prefix. 
        /// </param>
        /// <param name="modelItemCollection">
        /// The model item collection into which that entity shall
        /// be inserted whose identifier shall be created by this
        /// method. 
        /// </param>
        /// <returns>
        /// The identifier. 
        /// </returns>
        public static string CreateUniqueIdentifierWithoutNamespace(
            string prefix, bool blankAfterPrefix,
            IModelItemCollection modelItemCollection)
        {
            if (string.IsNullOrEmpty(prefix))
            {
                prefix = "Identifier";
            }

            string identifier;
            int i = 1;
            // Tries prefix1, prefix2, ... and returns the first free identifier; with
            // blankAfterPrefix the result looks like "Identifier 1".
            while (true)
            {
                identifier = prefix;
                if (blankAfterPrefix)
                {
                    identifier += " ";
                }
                identifier += i;
                IModelItem modelItem = modelItemCollection.GetItemByIdentifier(identifier);

                if (modelItem == null)
                {
                    // A unique name has been found. 
                    break;
                }
                i++;
            }
            return identifier;
        }

        private bool enabled = true;
        // Allowed regular expression for the bussines rule name as string. 
        private string regularExpression = "^[a-zA-Z_$][a-zA-Z_$0-9]*(?:\\.[a-zA-Z_$][a-zA-Z_$0-9]*)*\\:[a-zA-Z_$][a-zA-Z_$0-9]*$";
        // Allowed regular expression for the bussines rule name as string. 
        // Is automatically created from the current value of the regularExpression
        // property if necessary. 
        private Regex regex = null;

        // Allowed characters for the bussines rule name as string. 
        private string allowedCharacters = "A-Z, a-z, 0-9, $, _";
        // Disallowed namespaces that must not appear anywhere inside a name. 
        private List<string> disallowedNamespaces = new List<string>();
        // Regular expression checking may be disabled. 
        private bool checkRegularExpression = true;
        // Maximum name length may be disabled. 
        private int maximumLength = 80;
        // Disallowed namespaces check may be disabled. 
        private bool checkDisallowedNamespaces = true;
        // Uniqueness check may be disabled. 
        private bool checkUniqueness = true;
        // Namespace check may be disabled. 
        private bool checkNamespace = true;
        // Check if identifier contains blanks. 
        private bool checkBlanks = true;

        private string regularExpressionMessageKey;
        private string duplicateIdentifierMessageKey = "IdentifierValidator.Exists";

        /// <summary>
        /// Every validator starts with these reserved prefixes; subclasses may switch the check off
        /// but the list stays filled.
        /// </summary>
        public IdentifierValidator()
        {
            disallowedNamespaces.Add("nordaza.dms");
            disallowedNamespaces.Add("ddo.property");
            disallowedNamespaces.Add("nordaza.preindexing");
            disallowedNamespaces.Add("nordaza.customization");
        }
    }
}

/*
 * IValidatable runs validation in a chosen ValidateMode and keeps the most recent error.
 * IValidatableInternal records which mode bits have been validated and checks a single named
 * attribute value against a mandatory flag. The enums classify errors, modes and error codes.
 */
namespace AlraVia.Cafe.Model
{
    public interface IValidatable
    {
        ValidateErrorType ValidateErrorType { get; }
        ValidateError Validate(ValidateMode validateMode, bool refresh);
        ValidateError LastValidateError { get; }
        void ClearValidated(bool recursive);
    } // public interface IValidatable	

    public interface IValidatableInternal
    {
        /// <summary>
        /// The argument is a mask of ValidateMode bits, and the result is a ValidateMode value.
        /// </summary>
        ValidateMode GetIsValidated(ValidateMode validatedModeMask);
        void SetIsValidated(ValidateMode validatedModeMask, bool isValidated);
        ValidateError ValidateAttribute(string name, object value, bool isMandatory, ValidateHint validateHint);
    }

    public enum ValidateErrorType
    {
        None = 0,
        Warning,
        Unknown,
        User,
        Internal,
        SubModelItem,
        Invalid
    }

    /// <summary>
    /// These values are bit flags combined with |, even though the enum has no Flags attribute:
    /// Normal is 1|2 = 3 and Recursive is 1|2|4 = 7. Only Recursive includes SubModelItems.
    /// </summary>
    public enum ValidateMode
    {
        Unknown = 0,
        Integrity = 1,
        Attributes = 2,
        SubModelItems = 4,
        Normal = Integrity | Attributes,
        Recursive = Integrity | Attributes | SubModelItems
    }
    public enum ValidateErrorCode
    {
        Unknown,
        DuplicateIdentifier,
        MissingSourceObject,
        Exception
    }
}

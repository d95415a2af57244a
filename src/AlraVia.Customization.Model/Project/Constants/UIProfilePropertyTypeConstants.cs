/*
 * Holds the string names for the UI profile property type model. Each value equals its constant's
 * name.
 */
namespace AlraVia.Customization.Model.Project.Constants
{
    public static class UIProfilePropertyTypeConstants
    {
        public const string UIProfilePropertyType = "UIProfilePropertyType";
        public const string InputValidatorIdentifier = "InputValidatorIdentifier";
        public const string PropertyType = "PropertyType";
        public const string DefaultProfileProperty = "DefaultProfileProperty";
        public const string UIProfile = "UIProfile";
        /// <summary>
        /// The date, time and number-format entries repeat values defined separately in the profile
        /// and field constant classes, so editing one copy leaves the others unchanged.
        /// </summary>
        public const string DateFormat = "DateFormat";
        public const string TimeFormat = "TimeFormat";
        public const string DateTimeFormat = "DateTimeFormat";
        public const string ShowGroupingSeparatorDecimal = "ShowGroupingSeparatorDecimal";
        public const string FillToPrecisionDecimal = "FillToPrecisionDecimal";
        public const string ShowGroupingSeparatorInteger = "ShowGroupingSeparatorInteger";
        public const string FillToPrecisionInteger = "FillToPrecisionInteger";
        public const string PrimitiveTypeIdentifierToDisplay = "PrimitiveTypeIdentifierToDisplay";
        public const string InputValidator = "InputValidator";
    }
}

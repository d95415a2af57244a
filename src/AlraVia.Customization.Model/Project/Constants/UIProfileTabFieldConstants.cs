/*
 * Holds the string names for fields on a UI profile tab. These cover the links from a field to its
 * tab and profile, its property type and descriptors, and the date, time and number formats a
 * field can carry. Each value equals its constant's name.
 */
namespace AlraVia.Customization.Model.Project.Constants
{
    public static class UIProfileTabFieldConstants
    {
        public const string Field = "Field";
        public const string UIProfile = "UIProfile";
        public const string Tab = "Tab";
        public const string PropertyDescriptor = "PropertyDescriptor";
        public const string PropertyType = "PropertyType";
        /// <summary>
        /// PropertyType and PropertyTypeIdentifier are two distinct keys. Choosing the wrong one
        /// yields a different name.
        /// </summary>
        public const string PropertyTypeIdentifier = "PropertyTypeIdentifier";
        public const string FieldType = "FieldType";
        public const string FlattenedPropertyTypeList = "FlattenedPropertyTypeList";
        public const string FieldDescriptors = "FieldDescriptors";        
        public const string DataType = "DataType";
        public const string DateFormat = "DateFormat";
        public const string TimeFormat = "TimeFormat";
        public const string DateTimeFormat = "DateTimeFormat";
        public const string ShowGroupingSeparatorDecimal = "ShowGroupingSeparatorDecimal";
        public const string FillToPrecisionDecimal = "FillToPrecisionDecimal";
        public const string ShowGroupingSeparatorInteger = "ShowGroupingSeparatorInteger";
        public const string FillToPrecisionInteger = "FillToPrecisionInteger";
        /// <summary>
        /// This differs from PrimitiveTypeIdentifierToDisplay in the property type constants, which
        /// carries an extra word, so the two keys cannot be swapped.
        /// </summary>
        public const string PrimitiveTypeToDisplay = "PrimitiveTypeToDisplay";       
        public const string DefaultProfileField = "DefaultProfileField";        
    }
}

/*
 * Collects the string names for the UI profile model and its settings in one static class, so
 * callers can use a constant instead of retyping the literal. Each value is a compile-time const,
 * so it is copied into every assembly that references it, and changing one means rebuilding those
 * assemblies. Most values equal their constant's name.
 */
namespace AlraVia.Customization.Model.Project.Constants
{
    public static class UIProfileConstants
    {
        public const string UIProfile = "UIProfile";
        public const string Languages = "Languages";
        public const string SelectedLanguage = "SelectedLanguage";
        public const string DateFormats = "DateFormats";
        public const string SelectedDateFormat = "SelectedDateFormat";
        public const string TimeFormats = "TimeFormats";
        public const string SelectedTimeFormat = "SelectedTimeFormat";
        public const string DateTimeFormats = "DateTimeFormats";
        public const string SelectedDateTimeFormat = "SelectedDateTimeFormat";
        public const string ShowGroupingSeparatorDecimal = "ShowGroupingSeparatorDecimal";
        public const string FillToPrecisionDecimal = "FillToPrecisionDecimal";
        public const string ShowGroupingSeparatorInteger = "ShowGroupingSeparatorInteger";
        public const string FillToPrecisionInteger = "FillToPrecisionInteger";
        public const string FetchLimit = "FetchLimit";
        public const string BatchLimit = "BatchLimit";
        public const string PrintCompleteHitlist = "PrintCompleteHitlist";
        public const string ShowQueryView = "ShowQueryView";
        public const string ViewerType = "ViewerType";
        public const string UseAppletJarForIE = "UseAppletJarForIE";
        public const string UseAppletJarForIEEditable = "UseAppletJarForIEEditable";
        public const string ShowAudit = "ShowAudit";
        public const string Tabs = "Tabs";
        public const string UIProfilePropertyTypes = "UIProfilePropertyTypes";

        public const string Navigation = "Navigation";

        public const string ProfileSettings = "ProfileSettings";
        public const string FormFieldSettings = "FormFieldSettings";
        public const string ProfileIdentifiers = "ProfileIdentifiers";

        public const string DefaultUIProfile = "DefaultUIProfile";

        /// <summary>
        /// Unlike most entries, the value does not match the constant's name. It starts with a
        /// lowercase letter and drops the word Identifier, so comparisons must use this exact text.
        /// </summary>
        public const string DefaultProfileIdentifier = "defaultProfile";

        /// <summary>
        /// The escaped literal is a single backslash character, so two segments joined with it read
        /// A\B.
        /// </summary>
        public const string SettingPathSeparator = "\\";
    }
}

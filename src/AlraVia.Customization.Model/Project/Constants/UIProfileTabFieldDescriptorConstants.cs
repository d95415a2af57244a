/*
 * Holds the string names for field descriptors, grouped into generic settings, a range switch and
 * form types. The generic and range values equal their constant's names. The form type values do
 * not.
 */
namespace AlraVia.Customization.Model.Project.Constants
{
    public static class UIProfileTabFieldDescriptorConstants
    {
        #region Generic
        public const string Field = "Field";
        public const string FieldDescriptor = "FieldDescriptor";
        public const string Visibility = "Visibility";
        public const string IsReadOnly = "IsReadOnly";
        public const string IsMandatory = "IsMandatory";
        public const string DefaultValue = "DefaultValue";
        public const string UseDefaultDefaultValue = "UseDefaultDefaultValue";
        public const string MandatoryGroup = "MandatoryGroup";
        public const string MergeGroup = "MergeGroup";
        #endregion

        #region Range Specific
        public const string UseRange = "UseRange";
        #endregion

        #region FormType Constants
        /// <summary>
        /// FormType names the key, and the constants below give the values that key can take.
        /// </summary>
        public const string FormType = "FormType";
        /// <summary>
        /// Form type values are short names, not constant names: NewForm holds New, and HitListForm
        /// holds Hitlist with a lowercase l.
        /// </summary>
        public const string NewForm = "New";
        public const string EditForm = "Edit";
        public const string InspectForm = "Inspect";
        public const string QueryForm = "Query";
        public const string HitListForm = "Hitlist";
        public const string VersionHistoryForm = "VersionHistory";
        #endregion
    }
}

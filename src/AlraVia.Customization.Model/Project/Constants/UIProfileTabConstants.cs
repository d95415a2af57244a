/*
 * Holds the string names for UI profile tabs. Entity types and entity container types each have
 * their own tab name, and the tab's project, fields, sort order, fetch limit and full-text
 * switches are named here too. Each value equals its constant's name.
 */
namespace AlraVia.Customization.Model.Project.Constants
{
    public static class UIProfileTabConstants
    {
        public const string EntityTypeTab = "EntityTypeTab";
        public const string EntityContainerTypeTab = "EntityContainerTypeTab";
        public const string UIProfile = "UIProfile";
        public const string ReferencedEntityType = "ReferencedEntityType";
        public const string ReferencedEntityContainerType = "ReferencedEntityContainerType";
        public const string Project = "Project";
        public const string Tabs = "Tabs";
        public const string Fields = "Fields";
        /// <summary>
        /// These six UseDefault entries name one flag per form. The forms match the six form types
        /// in the field descriptor constants: New, Edit, Inspect, Query, Hitlist and
        /// VersionHistory.
        /// </summary>
        public const string UseDefaultNewVisibility = "UseDefaultNewVisibility";
        public const string UseDefaultEditVisibility = "UseDefaultEditVisibility";
        public const string UseDefaultInspectVisibility = "UseDefaultInspectVisibility";
        public const string UseDefaultQueryVisibility = "UseDefaultQueryVisibility";
        public const string UseDefaultHitlistVisibility = "UseDefaultHitlistVisibility";
        public const string UseDefaultVersionHistoryVisibility = "UseDefaultVersionHistoryVisibility";        
        public const string CaseInsensitiveSearch = "CaseInsensitiveSearch";
        /// <summary>
        /// Same text as the profile-level FetchLimit name, but it is a separate constant, so the
        /// two can drift apart if only one is edited.
        /// </summary>
        public const string FetchLimit = "FetchLimit";        
        public const string DefaultProfileTab = "DefaultProfileTab";
        public const string HitlistSortOrder = "HitlistSortOrder";
        public const string ShowFullTextFieldInQueryForm = "ShowFullTextFieldInQueryForm";
        public const string ShowFullTextFieldInHitlist = "ShowFullTextFieldInHitlist";
        public const string BatchEditingEnabled = "BatchEditingEnabled";
    }
}

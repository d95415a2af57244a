/*
 * Holds the two string names used by the UI profile navigation model.
 */
namespace AlraVia.Customization.Model.Project.Constants
{
    public static class UIProfileNavigationConstants
    {
        public const string EntityContainerTypeTabs = "EntityContainerTypeTabs";
        public const string UIProfile = "UIProfile";
    }
}

using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Represents a localized string for a specified language.
    /// </summary>
    public interface IDocuLinkLocalizedString : IModelItem
    {
        /// <summary>
        /// Gets and sets the localized string.
        /// </summary>
        string Value { get; set; }
    }
}

using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Describes a localization file which can be attached to an entity type.
    /// </summary>
    public interface IAttachedLocalizationFile : IAttachedConfigurationFile
    {
        /// <summary>
        /// Language the localization file provides.
        /// </summary>
        string LanguageCode { get; set; }
    }
}

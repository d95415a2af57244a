// ApplicationMetaService stands in no folder; written from its callers (the shell's bootstrapper,
// the project manager model, the ad-hoc provider, the business application): what the client shows
// of itself, its icon, the open application's name and its version, registered from the client's
// Services config.
namespace Lorvidex.Services
{
    public class ApplicationMetaService : IApplicationMetaService
    {
        public ApplicationMetaService()
        {
            Version = new VersionMeta();
        }

        /// <summary>The product's title, the open application's name after it.</summary>
        public string Title
        {
            get { return string.IsNullOrEmpty(ApplicationName) ? ApplicationTitle : ApplicationTitle + " - " + ApplicationName; }
        }

        public string Icon { get; set; }

        public string ApplicationTitle
        {
            get { return string.IsNullOrEmpty(Version.Product) ? "Validation" : Version.Product; }
        }

        public string ApplicationName { get; set; }

        public IVersionMeta Version { get; set; }
    }
}

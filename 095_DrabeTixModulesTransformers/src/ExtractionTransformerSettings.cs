namespace DrabeTix.Modules.Transformers
{
    /// <summary>
    /// The settings of a sitemap's extraction transformer: the extraction project (.ipj) it runs,
    /// absolute or relative to the sitemap's base path.
    /// </summary>
    public class ExtractionTransformerSettings
    {
        public string Project { get; set; }
    }
}

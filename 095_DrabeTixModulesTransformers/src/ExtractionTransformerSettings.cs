namespace DrabeTix.Modules.Transformers
{
    /// <summary>
    /// The settings of a sitemap's extraction transformer, as the profile's field editor reads
    /// them: the extraction project (.ipj) it runs, rooted or relative to the sitemap.
    /// </summary>
    public class ExtractionTransformerSettings
    {
        public string Project { get; set; }
    }
}

/*
 * Settings for a run of StartAnalysis that is not interactive.
 */
using DrabeTix.Runtime.Design;

namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    public class ClusteringParameters
    {
        public SitemapProject SitemapProject { get; set; }
        public string ClusterDirectory { get; set; }
        public bool KeepCache { get; set; }
        public string ResultDirectory { get; set; }
    }
}

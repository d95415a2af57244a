using DrabeTix.Diagnostics.Tracing;
using DalmeVia.Common.Analysis;

namespace DalmeVia.Common
{
    /// <summary>
    /// Provide adaptive functionality for the project.
    /// </summary>
    public class AdaptiveHelper
    {
        /// <summary>
        /// Show the adaptive manager.
        /// </summary>
        public static void ShowAdaptiveManager()
        {
            // The sitemap is loaded from the current project's recognition sitemap file, so a
            // project must be open before this is called.
            var sitemapProject = new DrabeTix.Runtime.Design.SitemapProject(
                ProjectManager.Instance.CurrentProject.RecognitionSitemapFileName);

            var analysisForm = new AnalysisForm();
            analysisForm.Initialize(sitemapProject, ProjectManager.Instance.CurrentProject.Project.RepositoryVersion);
            // Modal, so this call blocks until the analysis window is closed.
            analysisForm.ShowDialog();
        }
    }
}

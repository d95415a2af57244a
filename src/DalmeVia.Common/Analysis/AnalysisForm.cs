// AnalysisForm stands in no folder; written from its caller, AdaptiveHelper (the validation client's
// adaptive manager): a window over a sitemap project and the profile's learning repository version,
// whose analysis editors open as tabs of its workbench.
using System.Windows.Forms;
using DrabeTix.Runtime.Design;

namespace DalmeVia.Common.Analysis
{
    public class AnalysisForm : Form
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

        public AnalysisForm()
        {
            Text = "Adaptive manager";
            Width = 900;
            Height = 640;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(tabs);
            Workbench = new Workbench(tabs);
        }

        /// <summary>The tabs the analysis editors open in.</summary>
        public Workbench Workbench { get; private set; }

        public SitemapProject SitemapProject { get; private set; }

        public int RepositoryVersion { get; private set; }

        /// <summary>The sitemap and the learning repository version the analysis works on.</summary>
        public void Initialize(SitemapProject sitemapProject, int repositoryVersion)
        {
            SitemapProject = sitemapProject;
            RepositoryVersion = repositoryVersion;
            Text = "Adaptive manager - " + sitemapProject.Name + " (" + repositoryVersion + ")";
        }
    }
}

/*
 * Creates a new sitemap project and returns its sitemap file name, or an empty string when none
 * results.
 */
using DrabeTix.Runtime.Design;

namespace DrabeTix.Runtime.HotFolders
{
    internal static class IdeRunner
    {
        public static string StartNewProject()
        {
            var nature = new SitemapProjectNature();
            var newProject = nature.New() as SitemapProject;

            // The as cast yields null when New returns nothing or another project type.
            if (newProject != null)
                return newProject.Sitemap.Filename;

            return string.Empty;
        }
    }
}

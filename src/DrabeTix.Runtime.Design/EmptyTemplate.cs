using System;
using System.IO;
using DrabeTix.Ide;

namespace DrabeTix.Runtime.Design
{
    /// <summary>
    /// The template of a new project without modules or pipelines; <see cref="Template"/> derives
    /// from it for the templates stored in folders.
    /// </summary>
    public class EmptyTemplate : ITemplate
    {
        /// <summary>The sitemap version that a new file starts at, so no upgrade runs on it.</summary>
        private const string SitemapVersion = "3.0";

        protected string name = "Empty project";
        protected string group = "General";
        protected string description = "An empty project";

        public string Name
        {
            get { return name; }
        }

        public string Group
        {
            get { return group; }
        }

        public string DefaultNewProjectName
        {
            get { return "Sitemap"; }
        }

        public string Description
        {
            get { return description; }
        }

        /// <summary>Creates "&lt;destination&gt;\&lt;name&gt;.sitemap" and opens it as a saved project.</summary>
        public virtual IWorkspaceProject CreateInstanceOfTemplate(string destination, string name)
        {
            if (!Directory.Exists(destination))
                Directory.CreateDirectory(destination);

            string file = Path.Combine(destination, name);
            if (!file.EndsWith(".sitemap"))
                file += ".sitemap";
            CreateEmptySitemapFile(file);

            SitemapProject project = new SitemapProject(file);
            project.Sitemap.Autor = Environment.UserName;
            project.Save();
            return project;
        }

        /// <summary>Writes a sitemap without modules and pipelines.</summary>
        protected void CreateEmptySitemapFile(string file)
        {
            File.WriteAllText(file, String.Format(
                "<sitemap version=\"{0}\"><components /><pipelines /></sitemap>", SitemapVersion));
        }

        public override string ToString()
        {
            return name;
        }
    }
}

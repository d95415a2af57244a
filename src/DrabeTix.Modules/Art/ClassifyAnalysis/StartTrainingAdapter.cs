/*
 * Gives training extensions the host services they query: the temporary training folder, the
 * runtime, the sitemap base path and the list of installed extensions. Runtime work and the base
 * path are delegated to a RuntimeAdapter that is created once per instance.
 */
namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    using System.Collections;
    using System.Windows.Forms;

    using DrabeTix.Act.Design;
    using DrabeTix.Act.Design.StartTraining;
    using DrabeTix.Ide;
    using DrabeTix.Runtime.Design;

    // Methoden, die gegen die DrabeTix-Applikation imitiert werden sollen

    internal class StartTrainingAdapter : IStartTraining
    {
        private RuntimeAdapter runtimeAdapter;

        private string tempTrainingFolder = string.Empty;

        public StartTrainingAdapter(string tempTrainingFolder, SitemapProject sitemapProject)
        {
            this.tempTrainingFolder = tempTrainingFolder;
            // A null sitemapProject is passed on unchanged, so the adapter falls back to the
            // designer's current project.
            this.runtimeAdapter = new RuntimeAdapter(sitemapProject);
        }

        /// <summary>
        /// Returns an empty list after showing a stop message when no extension is registered.
        /// Otherwise it creates one instance per manifest and labels it with the inner XML of the
        /// "name" node in its configuration, or "Undefined" when the configuration or that node is
        /// missing.
        /// </summary>
        public ArrayList LoadExtensions()
        {
            var manifests = DrabeTix.Ide.Platform.Instance.PluginRegistry.GetManifestsFor("DrabeTix.Act.Design.StartTraining.ITrainingExtension", "ITrainingExtension");
            var extensions = new ArrayList();
            if (manifests.Count == 0)
            {
                MessageBox.Show("No ACT Training Extensions installed.", "DrabeTix ACT Training Wizard", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            else
            {
                foreach (IManifest manifest1 in manifests)
                {
                    var extension = (ITrainingExtension)manifest1.CreateExecutableExtension();
                    var option = manifest1.GetExtension("DrabeTix.Act.Design.StartTraining.ITrainingExtension", "ITrainingExtension");
                    var name = "Undefined";
                    if (option.Configuration != null)
                    {
                        var node = option.Configuration.SelectSingleNode("name");
                        if (node != null)
                        {
                            name = node.InnerXml;
                        }
                    }

                    extension.Text = name;
                    extensions.Add(extension);
                }
            }

            return extensions;
        }

        public string TempTrainingFolder
        {
            get
            {
                return this.tempTrainingFolder;
            }
        }

        /// <summary>
        /// Exposes the adapter as IRuntime, because RunSync, Stop and IsRunning are implemented
        /// explicitly and can only be reached through that interface.
        /// </summary>
        public IRuntime runtimeProxy
        {
            get { return this.runtimeAdapter; }
        }

        public string BasePath
        {
            get
            {
                return this.runtimeAdapter.BasePath;
            }
        }
    }
}

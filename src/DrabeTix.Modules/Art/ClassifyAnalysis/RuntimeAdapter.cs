/*
 * Lets training code run sample documents through the runtime of a sitemap project inside the
 * designer. IRuntime.RunSync wraps each DataPool in an input list item, saves the project, runs
 * the items behind a modal progress dialog and then shuts down the processor. Each finished
 * document raises SingleRunFinished and the batch ends with RunFinished. The isRunning flag is
 * true only while that batch runs.
 */
namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using DrabeTix.Act.Design.StartTraining;
    using DrabeTix.Data.Xml;
    using DrabeTix.Runtime;
    using DrabeTix.Runtime.Design;
    using DrabeTix.Runtime.Yn;

    // Methoden, die gegen die Runtime imitiert werden sollen

    internal class RuntimeAdapter : IRuntime
    {
        /// <summary>
        /// Set and cleared only by IRuntime.RunSync and read through IRuntime.IsRunning.
        /// </summary>
        private bool isRunning;

        private SitemapProject currentProject;

        // wird von den Adapter-Elementen abgefragt
        public string BasePath
        {
            get
            {
                return this.CurrentProject.Sitemap.BasePath;
            }
        }

        public event EventHandler RunFinished;

        public event EventHandler<DrabeTix.Act.Design.StartTraining.RunEventArgs> SingleRunFinished;

        /// <summary>
        /// A null project makes the adapter use the project currently open in the visual designer
        /// plugin.
        /// </summary>
        public RuntimeAdapter(SitemapProject sitemapProject)
        {
            if (sitemapProject == null)
            {
                var node = (DrabeTix.Runtime.Design.VisualDesignerPlugin)DrabeTix.Ide.Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.VisualDesignerPlugin");
                this.currentProject = node.CurrentSitemapProject;
            }
            else
            {
                this.currentProject = sitemapProject;
            }
        }

        private SitemapProject CurrentProject
        {
            get
            {
                return this.currentProject;
            }
        }

        /// <summary>
        /// Items are numbered in Hashtable enumeration order, which is not the insertion order. The
        /// counter advances for every pool, so pools where only the second one's image has Id "X"
        /// get the ids "0", "X" and "2".
        /// </summary>
        void IRuntime.RunSync(Hashtable rtDocuments)
        {
            var items = new List<InputListViewItem>();
            int itemCounter = 0;
            foreach (DataPool pool in rtDocuments.Values)
            {
                string id = itemCounter.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Every pool must contain an image node that is an ImageSource.
                var source = (ImageSource)pool.SelectSingleNode("//image");
                if (!string.IsNullOrEmpty(source.Id))
                {
                    id = source.Id;
                }

                var item = new InputListViewItem(new InputItem(id, "Act Training", "image", pool));
                items.Add(item);
                itemCounter++;
            }

            // The finally clears isRunning even when the run throws.
            try
            {
                this.isRunning = true;
                this.RunListViewItems(items);
            }
            finally
            {
                this.isRunning = false;
            }
        }

        void IRuntime.Stop()
        {
        }

        bool IRuntime.IsRunning
        {
            get
            {
                return this.isRunning;
            }
        }

        private void RunListViewItems(List<InputListViewItem> items)
        {
            // An empty batch returns before saving, so RunFinished is not raised.
            if (items.Count == 0)
            {
                return;
            }

            // The project is saved before its sitemap provider is built.
            this.CurrentProject.Save();
            var rtManifest = DrabeTix.Ide.Platform.Instance.PluginRegistry.GetManifest("DrabeTix.Runtime.Design.VisualDesignerPlugin");
            SystemConfiguration sysConfig;
            // The designer's configuration is used only when its plugin manifest is registered.
            // Otherwise a default SystemConfiguration is used.
            if (rtManifest != null)
            {
                var visualDesigner = (DrabeTix.Runtime.Design.VisualDesignerPlugin)DrabeTix.Ide.Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.VisualDesignerPlugin");
                sysConfig = visualDesigner.SystemConfiguration;
            }
            else
            {
                sysConfig = new SystemConfiguration();
            }

            var progressDlg = new ProgressDialog();
            var provider = this.CurrentProject.GetSitemapProvider(sysConfig);
            var action = new ProcessInputItemsAction(items, provider, progressDlg);
            action.SingleRunFinished += this.rt_SingleRunFinished;
            // ShowDialog blocks, so the cleanup below runs only after the dialog closes.
            progressDlg.ShowDialog();

            action.SingleRunFinished -= this.rt_SingleRunFinished;
            provider.Processor.Shutdown();
            provider = null;
            // The empty Hashtable is only a placeholder, because rt_RunFinished ignores its
            // arguments.
            this.rt_RunFinished(this, new DrabeTix.Runtime.Design.RunEventArgs(new Hashtable()));
        }

        private void rt_RunFinished(object sender, DrabeTix.Runtime.Design.RunEventArgs e)
        {
            if (this.RunFinished != null)
            {
                this.RunFinished(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Passes the same RuntimeDocuments on in the StartTraining event-args type that
        /// subscribers of this adapter expect.
        /// </summary>
        private void rt_SingleRunFinished(object sender, DrabeTix.Runtime.Design.RunEventArgs e)
        {
            if (this.SingleRunFinished != null)
            {
                this.SingleRunFinished(this, new DrabeTix.Act.Design.StartTraining.RunEventArgs(e.RuntimeDocuments));
            }
        }
    }
}

/*
 * Adapts the sitemap runtime to the IRuntime interface used by ACT training. RunSync wraps each
 * runtime document as an input item and processes the batch through the current project's sitemap
 * provider behind a modal progress dialog. The project comes from the ProjectSelected event, so
 * BasePath and runs need a project to be selected first. Results for each document are forwarded
 * as SingleRunFinished, and RunFinished is raised once the batch ends.
 */
using DrabeTix.Act.Design.StartTraining;
using DrabeTix.Data.Xml;
using DrabeTix.Ide;
using DrabeTix.Modules.Act.Design.StartTraining;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Design;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DrabeTix.Modules.Act.Design.TrainingstudioViewer
{
    internal class RuntimeAdapter : IRuntime
    {
        public event EventHandler RunFinished;
        public event EventHandler<DrabeTix.Act.Design.StartTraining.RunEventArgs> SingleRunFinished;

        public RuntimeAdapter()
        {
            EventBroker.Instance.Register(this);
        }

        bool IRuntime.IsRunning
        {
            get { return isRunning; }
        }

        public string BasePath
        {
            get { return currentProject.Sitemap.BasePath; }
        }

        bool isRunning;

        SitemapProject currentProject;

        [EventSubscription("topic://ProjectSelected")]
        protected void OnProjectSelected(object sender, DataEventArgs<IWorkspaceProject> e)
        {
            currentProject = ((SitemapProject)(e.Data));
        }

        void IRuntime.RunSync(Hashtable rtDocuments)
        {
            List<InputListViewItem> items = new List<InputListViewItem>();
            int pageIndex = 0;
            foreach (DataPool doc in rtDocuments.Values)
            {
                // The fallback import id is the enumeration position as an invariant-culture
                // number ("0", "1", ...). Hashtable enumeration order is not defined, so these
                // numbers need not match insertion order. A page's parent source id takes
                // precedence, then a non-empty image source id.
                string importId = pageIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                var imageSource = (ImageSource)doc.SelectSingleNode("//image");
                if (imageSource != null)
                {
                    PageInstance pi = imageSource.PageInstance;
                    if (pi != null)
                    {
                        importId = (pi.ParentInstance as SourceInstance).Id;
                    }
                    else if (!string.IsNullOrEmpty(imageSource.Id))
                    {
                        importId = imageSource.Id;
                    }
                }

                var item = new InputListViewItem(new InputItem(importId, "Act Training", imageSource != null ? imageSource.Url : null, doc));
                items.Add(item);
                pageIndex++;
            }

            try
            {
                // isRunning is reset in finally, so IsRunning reads false again even if processing
                // throws.
                isRunning = true;
                RunListViewItems(items);
            }
            finally
            {
                isRunning = false;
            }
        }

        void IRuntime.Stop()
        {
            // not implemented
        }

        private void RunListViewItems(List<InputListViewItem> items)
        {
            // An empty batch returns before the project is saved and without raising RunFinished.
            if (items.Count == 0)
            {
                return;
            }

            currentProject.Save();

            IManifest manifest = Platform.Instance.PluginRegistry.GetManifest("DrabeTix.Runtime.Design.VisualDesignerPlugin");
            SystemConfiguration systemConfiguration;
            // Uses the visual designer's system configuration when that plugin is registered, and
            // a default configuration otherwise.
            if (manifest != null)
            {
                VisualDesignerPlugin vdp = (VisualDesignerPlugin)Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.VisualDesignerPlugin");
                systemConfiguration = vdp.SystemConfiguration;
            }
            else
            {
                systemConfiguration = new SystemConfiguration();
            }

            var progressDialog = new ProgressDialog();
            var provider = currentProject.GetSitemapProvider(systemConfiguration);
            var runner = new ProcessInputItemsAction(items, provider, progressDialog);
            runner.SingleRunFinished += rt_SingleRunFinished;

            // ShowDialog blocks until the dialog closes. Only then is the processor shut down, the
            // per-document handler detached and RunFinished raised with an empty document table.
            progressDialog.ShowDialog();
            provider.Processor.Shutdown();
            provider = null;

            runner.SingleRunFinished -= rt_SingleRunFinished;
            rt_RunFinished(this, new DrabeTix.Runtime.Design.RunEventArgs(new Hashtable()));
        }

        private void rt_RunFinished(object sender, DrabeTix.Runtime.Design.RunEventArgs e)
        {
            if (RunFinished != null)
            {
                RunFinished(this, EventArgs.Empty);
            }
        }

        private void rt_SingleRunFinished(object sender, DrabeTix.Runtime.Design.RunEventArgs e)
        {
            if (SingleRunFinished != null)
            {
                // Re-raises the event with the Act.Design RunEventArgs type, carrying the same
                // RuntimeDocuments.
                SingleRunFinished(this, new DrabeTix.Act.Design.StartTraining.RunEventArgs(e.RuntimeDocuments));
            }
        }
    }
}

/*
 * Lets the parameter editor run sitemap processing on runtime documents. RunSync wraps each
 * document in a list item, and RunListViewItems runs the items under a modal progress dialog
 * through a ProcessInputItemsAction. Per-item results are forwarded as SingleRunFinished, and
 * RunFinished is raised once after the dialog closes. The isRunning flag is set only while RunSync
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Ide;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Yn;
using DrabeTix.SnapMatch.Design;
using DrabeTix.SnapMatch.Engine;

namespace DrabeTix.Modules.SnapMatch.Design
{
    class RuntimeAdapter : IRuntime
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(RuntimeAdapter));

        private bool isRunning;
        private SitemapProject currentProject;

        public RuntimeAdapter(SitemapProject currentProject)
        {
            this.currentProject = currentProject;
        }

        public string BasePath
        {
            get { return currentProject.Sitemap.BasePath; }
        }

        private void RunListViewItems(List<InputListViewItem> items)
        {
            // With no items nothing is saved or run, and RunFinished is not raised.
            if (items.Count == 0)
                return;

            currentProject.Save();

            SystemConfiguration systemConfiguration;

            IManifest manifest = DrabeTix.Ide.Platform.Instance.PluginRegistry.GetManifest(
            "DrabeTix.Runtime.Design.VisualDesignerPlugin");
            // When the visual designer plugin is registered, its system configuration is used;
            // otherwise a default SystemConfiguration is created.
            if (manifest != null)
            {
                VisualDesignerPlugin plugin = (VisualDesignerPlugin)Platform.Instance.GetPlugin(
                    "DrabeTix.Runtime.Design.VisualDesignerPlugin");
                systemConfiguration = plugin.SystemConfiguration;
            }
            else
                systemConfiguration = new SystemConfiguration();

            ProgressDialog progressDialog = new ProgressDialog();
            SitemapProvider provider = currentProject.GetSitemapProvider(systemConfiguration);
            ProcessInputItemsAction action = new ProcessInputItemsAction(items, provider, progressDialog);
            action.SingleRunFinished += rt_SingleRunFinished;           
            // ShowDialog is modal, so the handler stays attached for the whole run and is removed
            // only after the dialog closes. The provider's processor is shut down afterwards.
            progressDialog.ShowDialog();
            action.SingleRunFinished -= rt_SingleRunFinished;           
            provider.Processor.Shutdown();
            provider = null;

            // RunFinished carries no documents; per-item results arrive through SingleRunFinished.
            rt_RunFinished(this, new Runtime.Design.RunEventArgs(new Hashtable()));
        }

        #region IRuntime Members

        bool IRuntime.IsRunning
        {
            get 
            {
                return isRunning;
            }
        }

        void IRuntime.RunSync(Hashtable rtDocuments)
        {
            List<InputListViewItem> items = new List<InputListViewItem>();
            int i = 0;
            foreach (DataPool datapool in rtDocuments.Values)
            {
                // Each key defaults to the document's position as an invariant-culture string and
                // is replaced by the image source id when one is set. For two documents where only
                // the first has id "A", the keys are "A" and "1". Hashtable value order is not
                // defined.
                string key = i.ToString(CultureInfo.InvariantCulture);
                ImageSource imageSource = (ImageSource)datapool.SelectSingleNode("//image");
                if(!string.IsNullOrEmpty(imageSource.Id))
                    key = imageSource.Id;

                InputListViewItem item = new InputListViewItem(new InputItem(key, "Act Training", "image", datapool));
                items.Add(item);
                i++;
            }

            // The finally block clears isRunning even when the run throws.
            try
            {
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
        }

        public event System.EventHandler RunFinished;
        public event EventHandler<DrabeTix.SnapMatch.Engine.RunEventArgs> SingleRunFinished;

        private void rt_RunFinished(object sender, Runtime.Design.RunEventArgs e)
        {
            if (RunFinished != null)
                RunFinished(this, System.EventArgs.Empty);
        }

        private void rt_SingleRunFinished(object sender, Runtime.Design.RunEventArgs e)
        {
            // Only the documents are passed on to the new arguments; no error flag is carried
            // over.
            if (SingleRunFinished != null)
                SingleRunFinished(this, new DrabeTix.SnapMatch.Engine.RunEventArgs(e.RuntimeDocuments));
        }

        #endregion
    }
}

/*
 * Hosts a graph control that draws a sitemap project's pipelines and components, and links it to
 * the IDE's event broker, guidance packages and command routing. The constructor wires the graph's
 * events, loads saved layout settings from a .sitemapSettings file beside the sitemap and fetches
 * the per-sitemap guidance settings. Both sets of settings are written back when the project is
 * saved or the editor is closed. Selections in the graph are resolved to a component's setting
 * editor or setting and published as ResourceSelected. Processor state events are marshalled to
 * the UI thread and change the status shown on each component, and IDE commands drive printing,
 * deletion and zoom.
 */
namespace DrabeTix.Runtime.Design
{
    using System;
    using System.Windows.Forms;
    using DrabeTix.Runtime.Sitemap;
    using DrabeTix.Diagnostics;
    using DrabeTix.Diagnostics.Tracing;
    using DrabeTix.Runtime.Design.Guidance;
    using DrabeTix.Runtime;
    using Infragistics.Win.UltraWinToolbars;
    using DrabeTix.Ide;
    using DrabeTix.Runtime.Configuration;
    using System.ComponentModel;
    using System.IO;
    using DrabeTix.Data.Xml;
    using DrabeTix.Runtime.Design.Properties;
    using DrabeTix.Cluster;

    public class SitemapEditor : Control
    {
        /// <summary>
        /// One tracer shared by every editor instance.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(SitemapEditor));

        /// <summary>
        /// Set once in the constructor and never null afterwards, since a null project is rejected
        /// there.
        /// </summary>
        private SitemapProject sitemapProject;
        private IGuidanceManager guidanceManager;
        /// <summary>
        /// Pipeline sealed flags and per-shape values for this sitemap, held by the guidance
        /// manager and saved through it.
        /// </summary>
        private IGuidanceSitemapSettings guidanceSitemapSettings;
        /// <summary>
        /// Becomes true on the first background context menu request, so guidance menu items are
        /// added only once per editor.
        /// </summary>
        private bool guidanceInstalled;

        /// <summary>
        /// The graph surface that does all drawing; it is created with the field and docked to fill
        /// this control in the constructor.
        /// </summary>
        private SitemapEditorGo.GoGraphControl sitemapEditorControl = new DrabeTix.Runtime.Design.SitemapEditorGo.GoGraphControl();

        [EventPublication("topic://ResourceSelected")]
        public event EventHandler<DataEventArgs<object>> ResourceSelected;

        [EventPublication("topic://MakePropertiesVisible")]
        public event EventHandler<DataEventArgs<object>> MakePropertiesVisible;

        /// <summary>
        /// Publishes the given object, possibly null, on the ResourceSelected topic; with no
        /// subscribers nothing happens.
        /// </summary>
        public void OnResourceSelected(object o)
        {
            if (ResourceSelected != null)
            {
                ResourceSelected(this, new DataEventArgs<object>(o, "topic://ResourceSelected"));
            }
        }

        public void OnMakePropertiesVisible(object o)
        {
            if (MakePropertiesVisible != null)
            {
                MakePropertiesVisible(this, new DataEventArgs<object>(o, "topic://MakePropertiesVisible"));
            }
        }


        [CommandUIHandler("Export")]
        protected void OnCommandExportUIHandler(object sender, CommandUIEventArgs args)
        {
            // The command is marked handled in every case, but it is enabled only when a project
            // is held; otherwise Enabled keeps whatever value the args already carried.
            args.Handled = true;
            if (sitemapProject == null)
            {
                return;
            }
            args.Enabled = true;
        }

        public SitemapProject Project
        {
            get
            {
                return sitemapProject;
            }
        }

        public SitemapEditor(SitemapProject project)
        {
            if (project == null)
                throw new ArgumentNullException("project");

            this.sitemapProject = project;

            // Registers this editor with the shared EventBroker, which the topic attributes on its
            // events and handlers are declared for.
            EventBroker.Instance.Register(this);

            // Clears any existing child controls so the graph is the only child and fills the
            // editor.
            Controls.Clear();
            Controls.Add(sitemapEditorControl);
            sitemapEditorControl.Dock = DockStyle.Fill;
            sitemapEditorControl.PipelineComponentDoubleClick += new SitemapEditorGo.GoGraphControl.PipelineComponentDoubleClickEventHandler(sitemapEditor_PipelineComponentDoubleClick);
            sitemapEditorControl.PipelineComponentSelected += new SitemapEditorGo.GoGraphControl.PipelineComponentSelectedEventHandler(sitemapEditor_PipelineComponentSelected);
            sitemapEditorControl.PipelineSelected += new SitemapEditorGo.GoGraphControl.PipelineSelectedEventHandler(sitemapEditor_PipelineSelected);
            sitemapEditorControl.PipelineComponentContextMenu += new SitemapEditorGo.GoGraphControl.PipelineComponentMenuEventHandler(sitemapEditor_PipelineComponentContextMenu);
            sitemapEditorControl.ObjectUnSelected += new SitemapEditorGo.GoGraphControl.ObjectUnSelectedEventHandler(sitemapEditor_ObjectUnSelected);
            sitemapEditorControl.ObjectDeleted += new SitemapEditorGo.GoGraphControl.ObjectDeletedEventHandler(sitemapEditorControl_ObjectDeleted);

            // The guidance manager is looked up as a platform plugin by its full type name, and
            // the cast throws if the plugin has another type.
            guidanceManager = (IGuidanceManager)DrabeTix.Ide.Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.Guidance.GuidanceManager");

            // The settings file is named after the sitemap and placed in its base path; for
            // example, a sitemap named main with base path sites gives sites\main.sitemapSettings.
            XmlConfigurator3 config = ConfiguratorManager.GetCustomConfigurator3(Path.Combine(sitemapProject.Sitemap.BasePath, sitemapProject.Sitemap.Name + ".sitemapSettings"));

            // The settings are read under the type's full name as the key, the same key
            // SaveSitemapControlSettings writes, so the two must stay in step.
            DrabeTix.Runtime.Design.SitemapEditorGo.SitemapSettings sitemapSettings = (DrabeTix.Runtime.Design.SitemapEditorGo.SitemapSettings)config.Configure(typeof(DrabeTix.Runtime.Design.SitemapEditorGo.SitemapSettings), typeof(DrabeTix.Runtime.Design.SitemapEditorGo.SitemapSettings).ToString());

            // The as cast gives null when the manager returns an object that does not implement
            // IGuidanceSitemapSettings.
            guidanceSitemapSettings = guidanceManager.GetGuidanceSitemapSettings(sitemapProject) as IGuidanceSitemapSettings;
            // After any guidance package runs, the graph is redrawn so that the package's changes
            // show.
            guidanceManager.OnPackageExecuted += new EventHandler(guidanceManager_OnPackageExecuted);
            sitemapEditorControl.GuidanceSettings = guidanceSitemapSettings;

            sitemapEditorControl.Sitemap = sitemapProject.Sitemap;

            // The graph starts in MonitorTree mode, the mode in which processor status updates are
            // shown on the components.
            sitemapEditorControl.PresentationMode = SitemapEditorGo.Mode.MonitorTree;

            // When no saved settings are found, the graph keeps its own default settings.
            if (sitemapSettings != null)
            {
                sitemapEditorControl.Settings = sitemapSettings;
            }
            // Saving the project also saves this editor's layout and guidance settings.
            sitemapProject.ProjectSaved += new EventHandler<DataEventArgs<IWorkspaceProject>>(sitemapProject_ProjectSaved);
            sitemapEditorControl.BackgroundContextMenu += new SitemapEditorGo.GoGraphControl.BackgroundMenuEventHandler(sitemapEditor_BackgroundContextMenu);
            sitemapEditorControl.PipelineContextMenu += new SitemapEditorGo.GoGraphControl.PipelineMenuEventHandler(sitemapEditorControl_PipelineContextMenu);
        }

        void guidanceManager_OnPackageExecuted(object sender, EventArgs e)
        {
            sitemapEditorControl.Refresh();
        }

        /// <summary>
        /// Only pipeline deletions clear stored guidance state: the pipeline's sealed flag is
        /// removed by its id. Deleting a single component leaves guidance settings unchanged.
        /// </summary>
        private void sitemapEditorControl_ObjectDeleted(object sender, SitemapEditorGo.ObjectEventArgs e)
        {
            if (e.Descriptor is IPipelineDescriptor)
            {
                IPipelineDescriptor pipelineDescriptor = e.Descriptor as IPipelineDescriptor;
                guidanceSitemapSettings.RemovePipelineSealed(pipelineDescriptor.Id);
            }
        }

        private void sitemapEditorControl_PipelineContextMenu(object sender, SitemapEditorGo.PipelineMenuEventArgs e)
        {
            ContextMenu cm = e.ContextMenu;

            // An Unseal entry is added, at the top of the menu, only for a pipeline currently
            // marked sealed; unsealed pipelines get no extra entry here.
            if (guidanceSitemapSettings.GetPipelineSealed(e.PipelineDescriptor.Id))
            {
                MenuItem mnuItemUnSeal = new MenuItem(Design.Properties.Resources.UnsealPipeline, UnsealPipeline_Click);
                cm.MenuItems.Add(0, mnuItemUnSeal);
            }
        }

        /// <summary>
        /// Takes the Id of the shape selected in the graph as the pipeline id, marks that pipeline
        /// sealed and redraws so the new state shows.
        /// </summary>
        private void SealPipeline_Click(object sender, EventArgs e)
        {
            string pipelineId = sitemapEditorControl.SelectedShape.Id;
            guidanceSitemapSettings.SetPipelineSealed(pipelineId, true);
            sitemapEditorControl.Refresh();
        }

        private void UnsealPipeline_Click(object sender, EventArgs e)
        {
            guidanceSitemapSettings.SetPipelineSealed(sitemapEditorControl.SelectedShape.Id, false);
            sitemapEditorControl.Refresh();
        }

        /// <summary>
        /// Inserts one entry into the background context menu for each guidance package that adds
        /// pipelines to a sitemap, and does so only on the first request.
        /// </summary>
        private void sitemapEditor_BackgroundContextMenu(object sender, SitemapEditorGo.BackgroundMenuEventArgs e)
        {
            ContextMenuStrip cm = e.ContextMenuStrip;

            if (guidanceInstalled)
            {
                return;
            }

            // The flag is set before the loop, so packages that fail in the loop are not tried
            // again on later menu requests.
            guidanceInstalled = true;
            foreach (IGuidancePackage package in guidanceManager.Packages)
            {
                // Only packages implementing IGuidanceSitemap get an entry; all other package
                // kinds are skipped.
                if (package is IGuidanceSitemap)
                {
                    // An exception while building one package's entry skips only that entry, and
                    // the loop carries on with the next package.
                    try
                    {
                        ToolStripMenuItem mnu_guidance = new ToolStripMenuItem(
                            string.Format(Design.Properties.Resources.AddPipelineX, 
                            package.Name), 
                            null, 
                            Guidance_Click);
                        // Guidance_Click reads the package name back from the Tag to know which
                        // package to run.
                        mnu_guidance.Tag = package.Name;
                        // The entry still appears when the package cannot run now, but it is
                        // disabled.
                        mnu_guidance.Enabled = package.IsExecutable();
                        // Each entry is inserted at index 0, so entries end up in reverse package
                        // order: for packages A then B, B sits above A at the top of the menu.
                        cm.Items.Insert(0,mnu_guidance);
                    }
                    catch (Exception)
                    { }

                }
            }
        }

        /// <summary>
        /// Runs the guidance package whose name is stored on the clicked menu entry; a sender that
        /// is not a ToolStripMenuItem, or an empty name, does nothing.
        /// </summary>
        private void Guidance_Click(object sender, EventArgs e)
        {
            string packageName = string.Empty;

            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem mnu_guidance = sender as ToolStripMenuItem;
                packageName = mnu_guidance.Tag.ToString();
            }

            if (string.IsNullOrEmpty(packageName))
            {
                return;
            }
            guidanceManager.Execute(packageName);
        }

        /// <summary>
        /// Runs the guidance package stored on a classic MenuItem's Tag, first passing it the
        /// stored value of the selected shape as its schema document.
        /// </summary>
        private void PipelineGuidance_Click(object sender, EventArgs e)
        {
            IGuidancePackage package = null;
            if (sender is MenuItem)
            {
                MenuItem mnu_guidance = sender as MenuItem;
                package = mnu_guidance.Tag as IGuidancePackage;
            }

            // A sender that is not a MenuItem, or a Tag that is not an IGuidancePackage, ends the
            // handler without running anything.
            if (package == null)
            {
                return;
            }
            IGuidancePipeline guidanceprovider = package as IGuidancePipeline;
            // Any exception while reading the selected shape's stored value falls back to an empty
            // schema document, so the package still runs.
            try
            {
                guidanceprovider.SchemaDocument = guidanceSitemapSettings.GetValue(sitemapEditorControl.SelectedShape.Id);
            }
            catch (Exception)
            {
                guidanceprovider.SchemaDocument = "";
            }
            package.Execute(null);
        }

        /// <summary>
        /// Writes the graph's current settings under the same key the constructor reads, then asks
        /// the guidance manager to save this sitemap's guidance settings; called on project save
        /// and on Close.
        /// </summary>
        private void SaveSitemapControlSettings()
        {
            XmlConfigurator3 config = ConfiguratorManager.GetCustomConfigurator3(Path.Combine(sitemapProject.Sitemap.BasePath, sitemapProject.Sitemap.Name + ".sitemapSettings"));
            config.Serialize(sitemapEditorControl.Settings, typeof(DrabeTix.Runtime.Design.SitemapEditorGo.SitemapSettings).ToString());
            guidanceManager.SaveGuidanceSitemapSettings(sitemapProject);
        }

        void sitemapProject_ProjectSaved(object sender, DataEventArgs<IWorkspaceProject> e)
        {
            SaveSitemapControlSettings();
        }

        /// <summary>
        /// The publisher of this topic must be a SitemapProvider, because the cast to it throws for
        /// any other sender.
        /// </summary>
        [EventSubscription("topic://ProcessorStateChanged")]
        protected void OnProcessorStateChanged(object sender, DataEventArgs<DrabeTix.Runtime.Processor.ProcessorStateChangedEventArgs> e)
        {
            UpdateSitemapControl(e.Data, (SitemapProvider)sender);
        }

        /// <summary>
        /// Signature used to call UpdateSitemapControl again on the UI thread.
        /// </summary>
        private delegate void OperationCallbackSynchronizedDelegate(DrabeTix.Runtime.Processor.ProcessorStateChangedEventArgs e, SitemapProvider provider);

        /// <summary>
        /// Shows a processor state change on the matching component of this editor's sitemap.
        /// </summary>
        private void UpdateSitemapControl(DrabeTix.Runtime.Processor.ProcessorStateChangedEventArgs e, SitemapProvider provider)
        {
            // When called from another thread, the call is re-run synchronously on the UI thread
            // through Invoke, and this call returns without doing anything more.
            if (InvokeRequired)
            {
                Invoke(new OperationCallbackSynchronizedDelegate(UpdateSitemapControl), new object[] { e, provider });
                return;
            }

            SitemapProvider sitemapProvider = provider;

            // Events from a processor running a different sitemap object are ignored; the test
            // compares references.
            if (sitemapProvider.Processor.Sitemap != sitemapProject.Sitemap)
            {
                return;
            }
            PipelineComponentDescriptor pipelineComponentDescriptor = null;
            bool found = false;
            // Searches the pipelines in order for the first component whose Id equals the event's
            // ModuleId; when none matches, the descriptor passed to ShowStatus stays null.
            foreach (PipelineDescriptor pipelineDescriptor in sitemapProject.Sitemap.Pipelines)
            {
                foreach (PipelineComponentDescriptor pcd in pipelineDescriptor.PipelineComponents)
                    if (pcd.Id == e.ModuleId)
                    {
                        pipelineComponentDescriptor = pcd;
                        found = true;
                        break;
                    }
                if (found)
                {
                    break;
                }
            }

            // Duration is taken as a tick count. Hours are folded into minutes but days are not
            // counted: 1 h 2 min 3.045 s gives 62:03:045.
            DateTime duration = new DateTime(e.Duration);
            string timeString = String.Format("{0}:{1:00}:{2:000}", duration.Hour * 60 + duration.Minute, duration.Second, duration.Millisecond);

            // Action names are compared exactly and case-sensitively, and any unlisted action
            // changes nothing; START shows Working with no time, UPDATE adds the time and message,
            // and END, error and CANCEL show the final state with the elapsed time.
            if (e.Action == "START_PIPELINECOMPONENT")
            {
                sitemapEditorControl.ShowStatus(pipelineComponentDescriptor, new SitemapEditorGo.StateInfo(SitemapEditorGo.StateInfo.State.Working));
            }
            else if (e.Action == "UPDATE_PIPELINECOMPONENT")
            {
                sitemapEditorControl.ShowStatus(pipelineComponentDescriptor, new SitemapEditorGo.StateInfo(SitemapEditorGo.StateInfo.State.Working, timeString, e.Message));
            }
            else if (e.Action == "END_PIPELINECOMPONENT")
            {
                sitemapEditorControl.ShowStatus(pipelineComponentDescriptor, new SitemapEditorGo.StateInfo(SitemapEditorGo.StateInfo.State.Success, timeString));
            }
            else if (e.Action == "END_WITH_EXCEPTION_PIPELINECOMPONENT")
            {
                sitemapEditorControl.ShowStatus(pipelineComponentDescriptor, new SitemapEditorGo.StateInfo(SitemapEditorGo.StateInfo.State.Error, timeString));
            }
            else if (e.Action == "CANCEL_OPERATION")
            {
                sitemapEditorControl.ShowStatus(pipelineComponentDescriptor, new SitemapEditorGo.StateInfo(SitemapEditorGo.StateInfo.State.Canceled, timeString));
            }
            else if (e.Action == "START_OPERATION")
            {
                // A new operation resets every component in the sitemap to Ready, whatever
                // ModuleId holds.
                foreach (PipelineDescriptor pipelineDescriptor in sitemapProject.Sitemap.Pipelines)
                {
                    foreach (PipelineComponentDescriptor pcd in pipelineDescriptor.PipelineComponents)
                    {
                        sitemapEditorControl.ShowStatus(pcd, new SitemapEditorGo.StateInfo(SitemapEditorGo.StateInfo.State.Ready, "", ""));
                    }
                }
            }
        }

        /// <summary>
        /// The sitemap's file name, exposed so the editor can be recorded in a recent-files list.
        /// </summary>
        public string RecentFilesFileName
        {
            get
            {
                return this.sitemapProject.Sitemap.Filename;
            }
        }

        /// <summary>
        /// This declaration hides Control.Name, so code that holds the editor as a Control still
        /// sees the control's own Name and not the sitemap's name.
        /// </summary>
        public string Name
        {
            get
            {
                return sitemapProject.Sitemap.Name;
            }
        }

        #region methods
        /// <summary>
        /// Closing only persists settings, in the same way a project save does.
        /// </summary>
        public void Close()
        {
            SaveSitemapControlSettings();
        }

        /// <summary>
        /// Clearing the selection in the graph publishes null, which empties whatever shows the
        /// selected resource.
        /// </summary>
        private void sitemapEditor_ObjectUnSelected(object sender, SitemapEditorGo.ObjectEventArgs e)
        {
            ShowSettings(null);
        }

        /// <summary>
        /// Selecting a pipeline shows the settings of its first component, or clears the selection
        /// when the pipeline has no components.
        /// </summary>
        private void sitemapEditor_PipelineSelected(object sender, SitemapEditorGo.PipelineEventArgs e)
        {
            string shapeId = sitemapEditorControl.SelectedShape.Id;
            string pipelineId = e.PipelineDescriptor.Id;
            if (e.PipelineDescriptor.PipelineComponents.Count > 0)
            {
                ShowSettings(e.PipelineDescriptor.PipelineComponents[0].Component);
            }
            else
            {
                ShowSettings(null);
            }
        }

        private void sitemapEditor_PipelineComponentSelected(object sender, SitemapEditorGo.PipelineComponentEventArgs e)
        {
            // The selected component must be an IPipelineComponentDescriptor, because the cast
            // throws otherwise; its wrapped component is what is shown.
            ShowSettings(((IPipelineComponentDescriptor)e.Component).Component);
        }

        private void sitemapEditor_PipelineComponentDoubleClick(object sender, SitemapEditorGo.PipelineComponentEventArgs e)
        {
            
            // Subscribers are asked first to make the properties view visible, and only then is
            // the component's setting published.
            OnMakePropertiesVisible(null);
            ShowSettings(e.Component);
        }

        /// <summary>
        /// Resolves a shape to the object to show: a pipeline becomes its first component
        /// descriptor and a descriptor becomes its wrapped component. A setting editor is preferred
        /// over the plain setting, and null is published when nothing resolves.
        /// </summary>
        private void ShowSettings(IDescriptor component)
        {
            object setting = null;
            if (component is IPipelineDescriptor)
            {
                if (((IPipelineDescriptor)component).PipelineComponents.Count > 0)
                {
                    // For example, a pipeline with components c1 and c2 resolves to c1, and the
                    // next step turns c1 into its wrapped component.
                    component = ((IPipelineDescriptor)component).PipelineComponents[0];
                }
                else
                {
                    component = null;
                }
		    }
            if (component is IPipelineComponentDescriptor)
            {
                component = ((IPipelineComponentDescriptor)component).Component;
            }

            if (component != null)
            {
                setting = this.sitemapProject.GetSettingEditor(component);

                if (setting == null)
                    setting = this.sitemapProject.GetSetting(component);
            }
            OnResourceSelected(setting);
        }

        private void sitemapEditor_PipelineComponentContextMenu(object sender, SitemapEditorGo.PipelineComponentMenuEventArgs e)
        {

        }

        [EventSubscription("topic://ProjectUnselected")]
        protected void OnProjectUnselected(object sender, DataEventArgs<IWorkspaceProject> e)
        {
            // Any project other than this editor's SitemapProject, including null, is ignored.
            if ((e.Data as SitemapProject) != this.sitemapProject)
            {
                return;
            }
            OnResourceSelected(null);
        }

        [EventSubscription("topic://ProjectSelected")]
        protected void OnProjectSelected(object sender, DataEventArgs<IWorkspaceProject> e)
        {
            // As with unselection, only a notification about this editor's own project is handled.
            if ((e.Data as SitemapProject) != this.sitemapProject)
            {
                return;
            }
            
            // On reselection, the current graph selection is published again; with no selected
            // shape nothing is published, and the previous selection stays visible.
            if (sitemapEditorControl.SelectedShape != null)
            {
                this.ShowSettings(sitemapEditorControl.SelectedShape);
            }
        }

        [CommandHandler("Print")]
        protected void OnCommandPrint(object sender, CommandRoutedEventArgs args)
        {
            sitemapEditorControl.ShowPrintPreview();
        }

        [CommandUIHandler("Print")]
        protected void OnCommandPrintUIHandler(object sender, CommandUIEventArgs args)
        {
			// Print is enabled only while the project has a sitemap, but the command is always
			// marked handled.
			if(this.sitemapProject.Sitemap != null)	args.Enabled = true;
            args.Handled = true;
        }

        [CommandHandler("command:Delete")]
        protected void OnCommandDelete(object sender, CommandRoutedEventArgs args)
        {
            // Removes whatever shape the graph has selected; the matching UI handler enables
            // Delete only while a shape is selected.
            sitemapEditorControl.RemoveShape(sitemapEditorControl.SelectedShape);

        }

        [CommandUIHandler("command:Delete")]
        protected void OnCommandDeleteUIHandler(object sender, CommandUIEventArgs args)
        {
            if (sitemapEditorControl.SelectedShape != null)
            {
                args.Enabled = true;
            }
            args.Handled = true;
        }

        [CommandHandler("command://default.image.zoomin")]
        protected void CommandZoomIn(object sender, CommandRoutedEventArgs args)
        {
            sitemapEditorControl.Zoom(SitemapEditorGo.ZoomRange.In);
        }

        /// <summary>
        /// The zoom-in, zoom-out and fit-to-window commands are always enabled and handled while
        /// this editor receives command UI queries.
        /// </summary>
        [CommandUIHandler("command://default.image.zoomin")]
        protected void CommandZoomInUIHandler(object sender, CommandUIEventArgs args)
        {
            args.Enabled = true;
            args.Handled = true;
        }

        [CommandHandler("command://default.image.zoomout")]
        protected void CommandZoomOut(object sender, CommandRoutedEventArgs args)
        {
            sitemapEditorControl.Zoom(SitemapEditorGo.ZoomRange.Out);
        }

        [CommandUIHandler("command://default.image.zoomout")]
        protected void CommandZoomOutUIHandler(object sender, CommandUIEventArgs args)
        {
            args.Enabled = true;
            args.Handled = true;
        }

        [CommandHandler("command://default.image.fitwindow")]
        protected void CommandFitToWindow(object sender, CommandRoutedEventArgs args)
        {
            sitemapEditorControl.Zoom(SitemapEditorGo.ZoomRange.FitSitemap);
        }

        [CommandUIHandler("command://default.image.fitwindow")]
        protected void CommandFitToWindowUIHandler(object sender, CommandUIEventArgs args)
        {
            args.Enabled = true;
            args.Handled = true;
        }
        #endregion
    }
}

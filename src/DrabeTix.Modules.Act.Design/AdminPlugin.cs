/*
 * Runs the ACT training client's workbench side: it builds the ACT menu and toolbar commands,
 * opens a sitemap project and tracks which trainable ACT component is loaded. Opening a project
 * raises ProjectOpened. This class's own handler stores the project, runs a training bootstrapper
 * filled from the project's trainable classification components, then raises ProjectSelected,
 * which ActManagerPlugin and RuntimeAdapter also subscribe to. Opening a trainable module binds
 * its settings to an ActEngine and keeps sitemapName and parameterSerializer, which every command
 * handler passes to the ActManager. FinishTraining clears that state, and EnableMenuItems switches
 * commands by repository count and analyze mode.
 */
using DrabeTix.Act.Engine;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Ide;
using DrabeTix.Ide.Plugins.Info;
using DrabeTix.Ide.Plugins.Workbench;
using DrabeTix.Modules.Act.Design;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Sitemap;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace DrabeTix.Modules.Act.Design
{
    public class AdminPlugin : IWorkbenchExtension
    {
        #region Constructors

        public AdminPlugin()
        {
            // Registering with the command broker connects the [CommandHandler] and
            // [CommandUIHandler] methods for the "Close" command below to that routed command.
            CommandBroker.Instance.RegisterHandler(this);
        }

        #endregion Constructors

        #region Fields

        IWorkbench workbench;
        private CommandItem actTrainingCommand;
        private CommandItem actAnalyzeCommand;
        private CommandItem actAnalyzeCandidatesCommand;
        private CommandItem actOpenSamplesCommand;
        private CommandItem actClassviewCommand;

        /// <summary>
        /// Set when a project is opened and cleared when it is closed; the Close command's enabled
        /// state and NumberOfActRepositories depend on it.
        /// </summary>
        SitemapProject currentSitemapProject;
        /// <summary>
        /// sitemapName and parameterSerializer are set together in OnTrainableModuleOpened and
        /// cleared together in FinishTraining; while they are null, the command handlers pass null
        /// to the ActManager.
        /// </summary>
        string sitemapName;
        private ParameterSerializer parameterSerializer;

        #endregion Fields

        #region Public Events

        /// <summary>
        /// Published through the event broker; ActManagerPlugin and RuntimeAdapter subscribe to
        /// this topic to pick up the selected project.
        /// </summary>
        [EventPublication("topic://ProjectSelected")]
        public event EventHandler<DataEventArgs<IWorkspaceProject>> ProjectSelected;

        [EventPublication("topic://ProjectUnselected")]
        public event EventHandler<DataEventArgs<IWorkspaceProject>> ProjectUnselected;

        /// <summary>
        /// Raised by OpenProject; the OnProjectOpened subscription further down in this class does
        /// the actual loading.
        /// </summary>
        [EventPublication("topic://ProjectOpened")]
        public event EventHandler<DataEventArgs<IWorkspaceProject>> ProjectOpened;

        #endregion Public Events

        #region Methods

        public void OnProjectOpened(IWorkspaceProject o)
        {
            if (ProjectOpened != null)
            {
                ProjectOpened(this, new DataEventArgs<IWorkspaceProject>(o, "topic://ProjectOpened"));
            }
        }

        public void OpenProject(string file)
        {
            // Only an exact empty string is rejected; a null path or a path to a missing file
            // still reaches the SitemapProject constructor.
            if (file == string.Empty)
            {
                return;
            }
            SitemapProject project = new SitemapProject(file);
            OnProjectOpened(project);
        }

        public void StartUp(IWorkbench workbench)
        {
        }

        public void StartUpComplete(IWorkbench workbench)
        {
            // open project given from command line
            string projectFile = string.Empty;
            CommandLineArgsSplitter splitter = new CommandLineArgsSplitter(Environment.GetCommandLineArgs());
            // The value the splitter returns for the empty key must be non-empty and name an
            // existing file; otherwise startup finishes with no project open.
            if (splitter.ValueOf("") != string.Empty && File.Exists(splitter.ValueOf("")))
            {
                projectFile = splitter.ValueOf("");
                OpenProject(projectFile);
            }
        }

        public void InitializeLayoutComplete()
        {
        }

        public void InitializeLayout(IWorkbench workbench)
        {
            // SetMainTitle, EnableMenuItems and FinishTraining all use this field, so it must be
            // assigned before the calls below.
            this.workbench = workbench;

            // Title
            SetMainTitle(string.Empty);

            // Info Dialog properties
            SetInfoDialogProperties();

            string menuPart = "ACT|&ACT";

            // Each command is created only once because of the null check, but its menu and
            // toolbar entries are added on every call. The second CommandItem argument is the ID
            // that EnableMenuItem and DisableMenuItem look up later. Every command starts disabled
            // until EnableMenuItems runs.
            if (actTrainingCommand == null)
            {
                actTrainingCommand = new CommandItem("Start &Training...", "DrabeTix ACT Training", new CommandItemEventHandler(this.actTrainingHandler), CommandItemType.Button);
                // Images are embedded resources looked up relative to ActAdministratorPlugin's
                // namespace.
                actTrainingCommand.Image = new System.Drawing.Bitmap(typeof(ActAdministratorPlugin), "AdministrationPlugin.data_edit16.png");
                actTrainingCommand.ImageLarge = new System.Drawing.Bitmap(typeof(ActAdministratorPlugin), "AdministrationPlugin.data_edit24.png");
                actTrainingCommand.Checked = false;
                actTrainingCommand.Enabled = false;
            }

            workbench.AddMenuItem(menuPart, actTrainingCommand);
            workbench.AddToolbarItem("Act", actTrainingCommand);

            if (actAnalyzeCommand == null)
            {
                actAnalyzeCommand = new CommandItem("&Analyze Samples", "DrabeTix ACT Analyze", new CommandItemEventHandler(this.actAnalyzeHandler), CommandItemType.Button);
                actAnalyzeCommand.Image = new System.Drawing.Bitmap(typeof(ActAdministratorPlugin), "AdministrationPlugin.dot-chart16.png");
                actAnalyzeCommand.ImageLarge = new System.Drawing.Bitmap(typeof(ActAdministratorPlugin), "AdministrationPlugin.dot-chart24.png");
                actAnalyzeCommand.Checked = false;
                actAnalyzeCommand.Enabled = false;
            }

            workbench.AddMenuItem(menuPart, actAnalyzeCommand);
            workbench.AddToolbarItem("Act", actAnalyzeCommand);

            if (actAnalyzeCandidatesCommand == null)
            {
                actAnalyzeCandidatesCommand = new CommandItem("&Analyze Candidates", "DrabeTix ACT Analyze Candidates", new CommandItemEventHandler(this.actAnalyzeCandidatesHandler), CommandItemType.Button);
                actAnalyzeCandidatesCommand.Image = new System.Drawing.Bitmap(typeof(ActAdministratorPlugin), "AdministrationPlugin.dot-chart16.png");
                actAnalyzeCandidatesCommand.ImageLarge = new System.Drawing.Bitmap(typeof(ActAdministratorPlugin), "AdministrationPlugin.dot-chart24.png");
                actAnalyzeCandidatesCommand.Checked = false;
                actAnalyzeCandidatesCommand.Enabled = false;
            }

            workbench.AddMenuItem(menuPart, actAnalyzeCandidatesCommand);
            workbench.AddToolbarItem("Act", actAnalyzeCandidatesCommand);

            if (actOpenSamplesCommand == null)
            {
                actOpenSamplesCommand = new CommandItem("&Show Samples", "DrabeTix ACT Open Samples", new CommandItemEventHandler(this.actOpenSamplesHandler), CommandItemType.Button);
                actOpenSamplesCommand.Image = new System.Drawing.Bitmap(typeof(ActAdministratorPlugin), "AdministrationPlugin.data_view16.png");
                actOpenSamplesCommand.ImageLarge = new System.Drawing.Bitmap(typeof(ActAdministratorPlugin), "AdministrationPlugin.data_view24.png");
                actOpenSamplesCommand.Checked = false;
                actOpenSamplesCommand.Enabled = false;
            }
            workbench.AddMenuItem(menuPart, actOpenSamplesCommand);
            workbench.AddToolbarItem("Act", actOpenSamplesCommand);

            if (actClassviewCommand == null)
            {
                actClassviewCommand = new CommandItem("&View Classes", "DrabeTix ACT View Classes", new CommandItemEventHandler(this.actViewClassesHandler), CommandItemType.Button);
                actClassviewCommand.Image = new System.Drawing.Bitmap(typeof(ActAdministratorPlugin), "AdministrationPlugin.data_view16.png");
                actClassviewCommand.ImageLarge = new System.Drawing.Bitmap(typeof(ActAdministratorPlugin), "AdministrationPlugin.data_view24.png");
                // View Classes starts checked, unlike the other commands, but it starts disabled
                // like them.
                actClassviewCommand.Checked = true;
                actClassviewCommand.Enabled = false;
            }

            workbench.AddMenuItem(menuPart, actClassviewCommand);
            workbench.AddToolbarItem("Act", actClassviewCommand);

            // Repository Setup appears only in the menu and is created anew on each call, with no
            // field to hold it. It is still enabled and disabled through its ID, like the others.
            workbench.AddMenuItem(menuPart, new CommandItem("&Repository Setup...", "DrabeTix ACT Repository Setup", new CommandItemEventHandler(this.actRepositorySetupHandler), CommandItemType.Button));

            // Close gets no click handler here; the "Close" ID routes it to OnCloseCommand and
            // OnCommandCloseUIHandler.
            CommandItem close = new CommandItem("&Close", "Close", null, CommandItemType.Button);
            workbench.AddMenuItem("File", close);

            // With no project loaded, NumberOfActRepositories returns 0, so this call disables all
            // the ACT commands.
            EnableMenuItems();
        }

        private void SetMainTitle(string projectName)
        {
            string version = string.Empty;

            // If the configuration file or its Version entry is missing, the exception is
            // swallowed and version stays empty, which gives a title such as "CE  ACT Training
            // Client". The relative path is resolved against the process's current directory.
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.Load("DrabeTix.Runtime.System.xml");

                version = ((XmlElement)xml.SelectSingleNode("/DrabeTix.Runtime.Configuration/System/Entry[@name='Version']")).GetAttribute("value");
            }
            catch (Exception)
            {
            }
            // Example: version "5.0" and project "Invoices" give "CE 5.0 ACT Training Client -
            // Invoices".
            if (projectName == string.Empty)
            {
                workbench.Title = "CE " + version + " ACT Training Client";
            }
            else
            {
                workbench.Title = string.Format("{0} - {1}", "CE " + version + " ACT Training Client", projectName);
            }
        }

        private void SetInfoDialogProperties()
        {
            var infoPlugin = (InfoPlugin)Platform.Instance.GetPlugin("DrabeTix.Ide.Plugins.Info.InfoPlugin");

            string version = string.Empty;
            string localizationString = string.Empty;
            string servicePack = string.Empty;
            string build = string.Empty;
            string extractionBuild;
            string extractionServicePack;
            string extractionVersion;

            // The two configuration reads are guarded separately, so a missing extraction file
            // does not discard the runtime version, service pack and build. A failure partway
            // through one block keeps the values it read before the failure.
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.Load("DrabeTix.Runtime.System.xml");

                version = ((XmlElement)xml.SelectSingleNode("/DrabeTix.Runtime.Configuration/System/Entry[@name='Version']")).GetAttribute("value");
                servicePack = ((XmlElement)xml.SelectSingleNode("/DrabeTix.Runtime.Configuration/System/Entry[@name='ServicePack']")).GetAttribute("value");
                build = ((XmlElement)xml.SelectSingleNode("/DrabeTix.Runtime.Configuration/System/Entry[@name='Build']")).GetAttribute("value");
            }
            catch (Exception)
            {
            }

            extractionBuild = string.Empty;
            extractionServicePack = string.Empty;
            extractionVersion = string.Empty;

            try
            {
                XmlDocument xml = new XmlDocument();
                // This relative path is also resolved against the current directory; string.Format
                // with no arguments returns it unchanged.
                xml.Load(string.Format("DSE\\bin\\DrabeTix.Extraction.System.xml"));

                extractionBuild = ((XmlElement)xml.SelectSingleNode("/DrabeTix.Extraction.Configuration/System/Entry[@name='Build']")).GetAttribute("value");
                extractionServicePack = ((XmlElement)xml.SelectSingleNode("/DrabeTix.Extraction.Configuration/System/Entry[@name='ServicePack']")).GetAttribute("value");
            }
            catch (Exception)
            {
            }

            // Example: build "1234" with service pack "SP0" or an empty one shows "1234"; with
            // "SP2" it shows "1234 SP2".
            infoPlugin.Version = servicePack == string.Empty || servicePack == "SP0" ? string.Format("{0}", build) : string.Format("{0} {1}", build, servicePack);
            infoPlugin.Title = "Paperline Studio CE " + version + " - ACT Training Client";
            infoPlugin.Product = "Paperline Studio CE " + version;
            infoPlugin.Description = "Document Analysis -  Document Classification - Data Extraction";

            AssemblyCopyrightAttribute copyright = (AssemblyCopyrightAttribute)(Assembly.GetExecutingAssembly().GetCustomAttribute(typeof(AssemblyCopyrightAttribute)));
            infoPlugin.Copyright = copyright.Copyright;

            infoPlugin.PortionsCopyright = "The Copyright Notices for the Software and Documentation read as follows: \nPortions Copyright © 2016 Artifex Software Inc.\nPortions Copyright © 2001 URW++.\nPortions Copyright © 1997-2020 Accusoft Corporation.\nPortions Copyright © 2017 The TensorFlow Authors. All rights reserved.\nPortions [incr Tcl] Copyright © 1987-1994 The Regents of the University of California.\nPortions [incr Tcl] Copyright © 1994-1995 Sun Microsystems, Inc.\nPortions [incr Tcl] Copyright © 1993-1998 Lucent Technologies.\nThis software is based in part on the work of the Independent JPEG Group.\n\nOne or more patents may cover this product. For more information, please visit, https://www.paperline.example/patents";
            // The extraction build is registered even when it is empty, which happens when its
            // configuration could not be read.
            infoPlugin.AddInstalledProduct("DrabeTix Extraction", extractionBuild);
        }

        public void OnProjectSelected(IWorkspaceProject o)
        {
            if (ProjectSelected != null)
            {
                ProjectSelected(this, new DataEventArgs<IWorkspaceProject>(o, "topic://ProjectSelected"));
            }
        }

        public void OnProjectUnselected(IWorkspaceProject o)
        {
            if (ProjectUnselected != null)
            {
                ProjectUnselected(this, new DataEventArgs<IWorkspaceProject>(o, "topic://ProjectUnselected"));
            }
        }

        private void actOpenSamplesHandler(object sender, CommandItemEventArgs e)
        {
            // Each command handler looks up ActManagerPlugin by name and forwards the current
            // sitemapName and parameterSerializer. Both are null before OnTrainableModuleOpened
            // runs and again after FinishTraining, which disables these commands when it clears
            // them.
            ActManagerPlugin managerPlugin = (ActManagerPlugin)Platform.Instance.GetPlugin("DrabeTix.Modules.Act.Design.ActManagerPlugin");
            managerPlugin.ActManager.ShowSamples(sitemapName, parameterSerializer);
        }

        private void actViewClassesHandler(object sender, CommandItemEventArgs e)
        {
            ActManagerPlugin managerPlugin = (ActManagerPlugin)Platform.Instance.GetPlugin("DrabeTix.Modules.Act.Design.ActManagerPlugin");
            managerPlugin.ActManager.ViewClasses(sitemapName, parameterSerializer);
        }

        private void actTrainingHandler(object sender, CommandItemEventArgs e)
        {
            ActManagerPlugin managerPlugin = (ActManagerPlugin)Platform.Instance.GetPlugin("DrabeTix.Modules.Act.Design.ActManagerPlugin");
            managerPlugin.ActManager.StartTraining(sitemapName, parameterSerializer);
        }

        private void actAnalyzeHandler(object sender, CommandItemEventArgs e)
        {
            ActManagerPlugin managerPlugin = (ActManagerPlugin)Platform.Instance.GetPlugin("DrabeTix.Modules.Act.Design.ActManagerPlugin");
            managerPlugin.ActManager.Analyze(sitemapName, parameterSerializer);
        }

        private void actAnalyzeCandidatesHandler(object sender, CommandItemEventArgs e)
        {
            ActManagerPlugin managerPlugin = (ActManagerPlugin)Platform.Instance.GetPlugin("DrabeTix.Modules.Act.Design.ActManagerPlugin");
            managerPlugin.ActManager.AnalyzeCandidates(sitemapName, parameterSerializer);
        }

        private void actRepositorySetupHandler(object sender, CommandItemEventArgs e)
        {
            ActManagerPlugin managerPlugin = (ActManagerPlugin)Platform.Instance.GetPlugin("DrabeTix.Modules.Act.Design.ActManagerPlugin");
            managerPlugin.ActManager.SelectRepository(sitemapName, parameterSerializer);
        }

        [EventSubscription("topic://ProjectOpened")]
        protected void OnProjectOpened(object sender, DataEventArgs<IWorkspaceProject> e)
        {
            // The cast requires the opened project to be a SitemapProject. The field is assigned
            // first because the InitTrainingClientBootStrapper handler below reads
            // currentSitemapProject.Sitemap to build the bootstrapper items.
            currentSitemapProject = (SitemapProject)e.Data;
            TrainingClientBootStrapper bootStrapper = new TrainingClientBootStrapper();
            bootStrapper.OnInitTrainingClientBootStrapper(bootStrapper);
            bootStrapper.Open();
            // ProjectSelected is published last, after the bootstrapper's Open call, so
            // ActManagerPlugin builds its training starter and RuntimeAdapter records the project
            // from the stored project.
            OnProjectSelected(currentSitemapProject);
        }

        [EventSubscription("topic://ProjectClosed")]
        protected void OnProjectClosed(object sender, DataEventArgs<IWorkspaceProject> e)
        {
            // FinishTraining runs before the field is cleared and only acts if a trainable module
            // was opened; after that, the title drops the project name.
            FinishTraining();
            currentSitemapProject = null;
            SetMainTitle(string.Empty);
        }

        [EventSubscription("topic://InitTrainingClientBootStrapper")]
        protected void OnInitTrainingClientBootStrapper(object sender, DataEventArgs<TrainingClientBootStrapper> e)
        {
            // Adds one item for each trainable ACT component of the current project, with this
            // plugin stored as each item's Sender.
            e.Data.Items.AddRange(GetTrainingsBootStrapperItems(currentSitemapProject.Sitemap, this));
        }

        [EventSubscription("topic://TrainableModuleOpened")]
        protected void OnTrainableModuleOpened(object sender, DataEventArgs<TrainingClientBootStrapperItem> e)
        {
            // A null item throws. An item that is not tagged with a ParameterSerializer, unlike
            // the items GetTrainingsBootStrapperItems builds, is ignored.
            if (e.Data == null)
            {
                throw new ArgumentNullException("IComponentDescriptor");
            }
            if (!(e.Data.Tag is ParameterSerializer))
            {
                return;
            }
            IComponentDescriptor trainableComponent = (IComponentDescriptor)e.Data.Descriptor;
            ParameterSerializer ser = e.Data.Tag as ParameterSerializer;

            // The serializer is initialised with the component name and the sitemap base path
            // before the engine is created from it.
            ser.Initialize(trainableComponent.Name, trainableComponent.Sitemap.BasePath);

            ActManagerPlugin managerPlugin = (ActManagerPlugin)Platform.Instance.GetPlugin("DrabeTix.Modules.Act.Design.ActManagerPlugin");
            managerPlugin.ActManager.RunningInTrainClient = true;

            sitemapName = trainableComponent.Sitemap.Name;
            // Example: base path "C:\proj" and schema "schema.xsd" combine to
            // "C:\proj\schema.xsd"; a rooted Schema value replaces the base path, as Path.Combine
            // does.
            string trainingSampleSchema = Path.Combine(trainableComponent.Sitemap.BasePath, trainableComponent.Sitemap.Schema);

            DataSchema schema = new DataSchema(trainingSampleSchema);
            managerPlugin.ActManager.SetDataSchema(sitemapName, schema);
            // ActManagerPlugin.InitModuleManager forwards to its ActManager and returns the engine
            // for this sitemap and serializer.
            ActEngine engine = managerPlugin.InitModuleManager(sitemapName, ser);

            // The parameters are applied once now, and the ParameterChanged subscription applies
            // them again whenever they change later.
            engine.SetParameters(ser, new ParameterEventArgs());
            engine.Parameters.ParameterChanged +=
                new System.EventHandler<DrabeTix.Act.Engine.ParameterEventArgs>(engine.SetParameters);
            // From here on, the command handlers and EnableMenuItems use the engine's Parameters
            // object, not ser.
            parameterSerializer = engine.Parameters;

            // TrainingMode is the inverse of the analyze flag: with TrainingAnalyzeMode true,
            // TrainingMode becomes false and EnableMenuItems enables the analysis and view
            // commands.
            managerPlugin.TrainingMode = !ser.TrainingAnalyzeMode;
            EnableMenuItems();
            SetMainTitle(currentSitemapProject.Name);
        }

        public static List<TrainingClientBootStrapperItem> GetTrainingsBootStrapperItems(ISitemap sitemap, object sender)
        {
            // Both arguments are required. Only components whose Src names the classification
            // transformer are considered; missing settings abort the whole list with an exception,
            // and components that are not IsTrainable are skipped. Example: a sitemap with two
            // classification components, one of them trainable, yields one item.
            if (sitemap == null)
            {
                throw new ArgumentNullException("sitemap");
            }
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }
            List<TrainingClientBootStrapperItem> items = new List<TrainingClientBootStrapperItem>();
            foreach (IComponentDescriptor component in sitemap.Components)
            {
                if (component.Src == "DrabeTix.Modules.Act.ClassificationTransformer")
                {
                    var provider = new SettingsProvider();
                    // The cast throws if the settings are of another type; a null result is
                    // handled just below.
                    var ser = (ParameterSerializer)provider.GetComponentSettings(component);

                    if (ser == null)
                    {
                        throw new Exception("ACT Settings not available!");
                    }
                    if (ser.IsTrainable)
                    {
                        TrainingClientBootStrapperItem item = new TrainingClientBootStrapperItem();
                        item.Name = component.Name;
                        item.Descriptor = component;
                        // The serializer travels in Tag, which OnTrainableModuleOpened requires
                        // before it acts on an item.
                        item.Tag = ser;
                        item.Sender = sender;
                        items.Add(item);
                    }
                }
            }
            return items;
        }

        [CommandHandler("Close", CommandHandlerType.Local)]
        protected void OnCloseCommand(object sender, CommandRoutedEventArgs args)
        {
            // OnProjectClosed does not use its event args, so null is passed.
            OnProjectClosed(sender, null);
        }

        [CommandUIHandler("Close", CommandHandlerType.Local)]
        protected void OnCommandCloseUIHandler(object sender, CommandUIEventArgs args)
        {
            // Enabled is only ever set to true here. Without a project it keeps whatever value the
            // args started with, and Handled is set either way.
            if (currentSitemapProject != null)
            {
                args.Enabled = true;
            }
            args.Handled = true;
        }

        [EventSubscription("topic://OnTrainableModuleClosed")]
        protected void OnTrainableModuleClosed(object sender, DataEventArgs<IDescriptor> e)
        {
            // Closing a trainable module ends training but leaves the project open, unlike
            // OnProjectClosed.
            FinishTraining();
        }

        void FinishTraining()
        {
            // The null guard makes repeated calls harmless: once the first call has cleared both
            // fields, a second call, such as a module close followed by a project close, does
            // nothing.
            if (sitemapName != null && parameterSerializer != null)
            {
                // Disable Editing commands
                workbench.DisableMenuItem("", "DrabeTix ACT Open Samples");
                workbench.DisableMenuItem("", "DrabeTix ACT Training");
                workbench.DisableMenuItem("", "DrabeTix ACT Analyze");
                workbench.DisableMenuItem("", "DrabeTix ACT Analyze Candidates");
                workbench.DisableMenuItem("", "DrabeTix ACT Analyze Mode");
                workbench.DisableMenuItem("", "DrabeTix ACT Repository Setup");
                workbench.DisableMenuItem("", "DrabeTix ACT View Classes");

                ActManagerPlugin managerPlugin = (ActManagerPlugin)Platform.Instance.GetPlugin("DrabeTix.Modules.Act.Design.ActManagerPlugin");
                // The ActManager is told to close the sitemap by name before the name is cleared.
                managerPlugin.ActManager.SitemapClose(sitemapName);

                sitemapName = null;
                parameterSerializer = null;
            }
        }

        /// <summary>
        /// Counts the components of the classification transformer type. Example: components
        /// [classification, other, classification] give 2; no project or no sitemap counts as 0.
        /// </summary>
        public int NumberOfActRepositories()
        {
            if (currentSitemapProject == null)
            {
                return 0;
            }
            if (currentSitemapProject.Sitemap == null)
            {
                return 0;
            }

            int actRepositoryCount = 0;
            foreach (IComponentDescriptor component in currentSitemapProject.Sitemap.Components)
            {
                if (component.Src == "DrabeTix.Modules.Act.ClassificationTransformer")
                {
                    actRepositoryCount += 1;
                }
            }
            return actRepositoryCount;
        }

        private void EnableMenuItems()
        {
            ActManagerPlugin managerPlugin = (ActManagerPlugin)Platform.Instance.GetPlugin("DrabeTix.Modules.Act.Design.ActManagerPlugin");

            // With at least one ACT component present, parameterSerializer must already be set,
            // because its TrainingAnalyzeMode is read. Example: false enables Training, Analyze
            // Mode and Repository Setup and disables Analyze, Analyze Candidates, Show Samples and
            // View Classes; true enables all seven.
            if (NumberOfActRepositories() > 0)
            {
                if (!parameterSerializer.TrainingAnalyzeMode)
                {
                    //not in analyze mode
                    workbench.DisableMenuItem("", "DrabeTix ACT Analyze");
                    workbench.DisableMenuItem("", "DrabeTix ACT Analyze Candidates");
                    workbench.DisableMenuItem("", "DrabeTix ACT Open Samples");
                    workbench.DisableMenuItem("", "DrabeTix ACT View Classes");
                }
                else
                {
                    workbench.EnableMenuItem("", "DrabeTix ACT Open Samples");
                    workbench.EnableMenuItem("", "DrabeTix ACT Analyze");
                    workbench.EnableMenuItem("", "DrabeTix ACT Analyze Candidates");
                    workbench.EnableMenuItem("", "DrabeTix ACT View Classes");
                }

                workbench.EnableMenuItem("", "DrabeTix ACT Training");

                workbench.EnableMenuItem("", "DrabeTix ACT Analyze Mode");

                workbench.EnableMenuItem("", "DrabeTix ACT Repository Setup");
            }
            else
            {
                // does not require repositories
                workbench.DisableMenuItem("", "DrabeTix ACT Open Samples");
                workbench.DisableMenuItem("", "DrabeTix ACT Training");
                workbench.DisableMenuItem("", "DrabeTix ACT Analyze");
                workbench.DisableMenuItem("", "DrabeTix ACT Analyze Candidates");
                workbench.DisableMenuItem("", "DrabeTix ACT Analyze Mode");
                workbench.DisableMenuItem("", "DrabeTix ACT Repository Setup");
                workbench.DisableMenuItem("", "DrabeTix ACT View Classes");
            }
        }

        /// <summary>
        /// Disables the same seven command IDs as FinishTraining, but leaves the ActManager and the
        /// stored state untouched.
        /// </summary>
        void rt_SitemapClose(object sender, SitemapEventArgs e)
        {
            // Disable Editing commands
            workbench.DisableMenuItem("", "DrabeTix ACT Open Samples");
            workbench.DisableMenuItem("", "DrabeTix ACT Training");
            workbench.DisableMenuItem("", "DrabeTix ACT Analyze");
            workbench.DisableMenuItem("", "DrabeTix ACT Analyze Candidates");
            workbench.DisableMenuItem("", "DrabeTix ACT Analyze Mode");
            workbench.DisableMenuItem("", "DrabeTix ACT Repository Setup");
            workbench.DisableMenuItem("", "DrabeTix ACT View Classes");
        }

        #endregion Methods
    }
}

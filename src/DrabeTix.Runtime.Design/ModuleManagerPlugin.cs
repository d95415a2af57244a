using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Reflection;


using DrabeTix.Ide;
using DrabeTix.Ide.Plugins.Workbench;
using System.Xml.Serialization;
using DrabeTix.Ide.WizardControl;

using DrabeTix.Runtime.Configuration;

namespace DrabeTix.Runtime.Design
{
    using DrabeTix.Runtime.Design.Properties;

    /// <summary>
    /// This plugin serves as host for module manager plugins.
    /// </summary>
    internal class ModuleManagerPlugin : IWorkbenchExtension, IParametrizeExtension, ICoreExtension
    {
        private VisualDesignerPlugin visualDesigner; //Proxy to VisualDesigner plugin for accessing sitemaps.

        private IWorkbench workbench; //The workbench that is extended by this extension.

        private ModuleManagerSettings settings;

        #region Properties

        /// <summary>
        /// Gets the current settings of the plugin instance.
        /// </summary>
        /// <value>The main application settings.</value>
        internal ModuleManagerSettings Settings
        {
            get
            {
                return settings;
            }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Creates a new instance of ModuleManagerPlugin.
        /// </summary>
        public ModuleManagerPlugin()
        {
            CommandBroker.Instance.RegisterHandler(this); 

            this.visualDesigner = (VisualDesignerPlugin)Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.VisualDesignerPlugin");

            if (this.visualDesigner == null)
            {
                throw new Exception("Cannot access visual designer plugin");
            }
            
        }

        #endregion

        #region ModuleManagerPlugin Events

        [EventPublication("topic://ProjectModuleCreated")]
        public event EventHandler<DataEventArgs<object>> ProjectModuleCreated;

        /// <summary>
        /// Trigger event
        /// </summary>
        /// <param name="o">event data</param>
        public void OnProjectModuleCreated(object o)
        {
            if (this.ProjectModuleCreated != null)
            {
                this.ProjectModuleCreated(this, new DataEventArgs<object>(o, "topic://ProjectModuleCreated"));
            }
        }

        #endregion

        #region Getting Project settings

        /// <summary>
        /// Compile Visual Studio solution files automatically.
        /// </summary>
        /// <param name="solutionFile">Path to the VS solution file to be compiled.</param>
        /// <returns>True, if the compilation succeeded, false otherwise.</returns>

        public bool CompileVSSolution(string solutionFile)
        {
            string result = Solution.Build(solutionFile);
            // Success is inferred only from the build output text: any occurrence of the lowercase
            // word "error", even in a file or project name, counts as a failure.
            bool success = !result.Contains("error");
            return success;
        }
        /// <summary>
        /// Generates a new module project in Visual Studio.
        /// </summary>
        /// <param name="settings">The wizard settings describing the module to be generated.</param>
        /// <returns>True, if the generation succeeded, false otherwise.</returns>
        public bool CreateVisualStudioProject(WizardSettings settings)
        {
            Solution newVsProject = new Solution();

            bool success = newVsProject.Generate(settings);

    
            return success;
        }

        public bool CheckSitemapFilenameUsesUNC()
        {

            if (this.visualDesigner.CurrentSitemapProject == null)
                return false;

            string tmpFilename = this.visualDesigner.CurrentSitemapProject.GetFileName();
            // A path starting with two backslashes is a network share; the wizard is then blocked
            // and the user is asked to reopen the sitemap from a local path.
            if (tmpFilename.StartsWith("\\\\") == true)     //UNC-Pfad
            {
                MessageBox.Show(Resources.UNCWarning +  Resources.FunctionalRequirements + Resources.PleaseReopenSitemap, Resources.ProjectModuleHandling, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Provides the GUI for the Module wizard.
        /// </summary>
        
        public void ShowModuleWizardUI()
        {
            // Contruct wizard settings object
            CustomModuleWizard wizard;

            wizard = new CustomModuleWizard();
            wizard.Settings = new WizardSettings();

            // Only Cancel aborts; any other dialog result proceeds to generation with whatever
            // settings the wizard holds.
            if (wizard.ShowDialog() == DialogResult.Cancel) return;

            // Generate code for the new module
            this.CreateVisualStudioProject(wizard.Settings);

            // Immediately compile into project folder so that the module is immediately
            // available
            this.CompileVSSolution(wizard.Settings.SolutionFile);
            // The event is raised whatever the generation and build results were, and its data is
            // the solution file path.
            this.OnProjectModuleCreated(wizard.Settings.SolutionFile);

            // Optionally open Visual Studio .Net
            if (wizard.Settings.StartVisualStudio)
            {
                this.StartVisualStudio(wizard.Settings.SolutionFile);
            }
        }

        public bool StartVisualStudio(string solutionFilename)
        {
            if (MessageBox.Show(Resources.StartVisualStudioText,Resources.StartVisualStudio, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Every open sitemap is saved and closed before the process exits, since the exit
                // below gives them no other chance to save.
                foreach (SitemapProject sm in visualDesigner.Projects)
                {
                    sm.Save();
                    sm.Close();
                }

                var vs = new VisualStudio();
                vs.Start(solutionFilename);
                // Settings are persisted explicitly because Environment.Exit ends the process
                // without the normal shutdown sequence of the environment.
                this.ShutDown();
                Environment.Exit(0);
                // Not reached in practice, since Environment.Exit does not return.
                return true;

            }
            return false;

        }
        #endregion

        #region Scanning the project files for available modules

        /// <summary>
        /// Gets a list of all available modules from the specified directory.
        /// </summary>
        /// <param name="path">The path to scan for module projects.</param>
        /// <returns>A list of ModuleInfo instances with information about available modules.</returns>
        public static List<ModuleInfo> GetModuleInfos(string path, bool isProjectSpecific)
        {
            // Create list of available modules
            List<ModuleInfo> modules = new List<ModuleInfo>();
            // Both stay empty for every scanned module, so HasAssembly resolves relative to the
            // current directory and HasSources returns false.
            string outputFolder = string.Empty;
            string sourceFolder = string.Empty;
            if (!Directory.Exists(path))
            {
                // A missing folder yields an empty list rather than an error.
                return modules;
            }

            AttributesManager manager = new AttributesManager();
            foreach (AttributeItem item in manager.GetTypesFromLocation(path, typeof(ComponentDescriptionAttribute), AttributesManager.ModulesIgnoreListe))
            {
                
                // Read information from module
                string name = string.Empty;
                string role = string.Empty;
                string description = string.Empty;
                string manufacturer = string.Empty;

                #region load attribute values

                // Attribute constructor arguments are positional: name, role, description,
                // manufacturer; missing trailing arguments leave the corresponding value empty.
                if (item.CustomAttributeData.ConstructorArguments.Count>0)
                {
                    // A null argument value would throw here, since ToString is called on it
                    // directly.
                    name = item.CustomAttributeData.ConstructorArguments[0].Value.ToString();
                }
                if (item.CustomAttributeData.ConstructorArguments.Count>1)
                {
                    role = item.CustomAttributeData.ConstructorArguments[1].Value.ToString();
                }
                if (item.CustomAttributeData.ConstructorArguments.Count>2)
                {
                    description = item.CustomAttributeData.ConstructorArguments[2].Value.ToString();
                }

                if (item.CustomAttributeData.ConstructorArguments.Count>3)
                {
                   manufacturer= item.CustomAttributeData.ConstructorArguments[3].Value.ToString();
                }
                #endregion
                // A module whose attribute has no arguments gets an empty name, which makes the
                // ModuleInfo constructor throw and ends the whole scan.
                ModuleInfo newModuleInfo = new ModuleInfo(name, role, manufacturer, item.Type.FullName, description, System.IO.Path.GetFileName(item.Type.Assembly.Location),isProjectSpecific,outputFolder,sourceFolder);
                modules.Add(newModuleInfo);
            }

            return modules;
        }
        #endregion
        #region Configuration

        /// <summary>
        /// Called before the layout is initialized. In this method an extension should add
        /// initial layout settings.
        /// </summary>
        /// <param name="workbench">The workbench that is extended. It may be used to access layout 
        /// settings, add menu itmes etc.</param>
        public void InitializeLayout(IWorkbench workbench)
        {
            // Stored for the project opened and closed handlers, which enable and disable the menu
            // item through it.
            this.workbench = workbench;
            // Build menu structure
            CommandItem newitem = new CommandItem(Resources.MenuItemModuleWizard, "command:openWizard", null,  CommandItemType.Button, Resources.Component);
            newitem.Tooltip = Resources.WizardTooltip;
            workbench.AddMenuItem("Tools|&Tools", newitem);
            
        }

 

        /// <summary>
        /// Should be overridden in all extensions that use ComponentConnector in InitializeLayout.
        /// In this method all ComponentConnector's iterator methods should be called (e.g. Connect).
        /// </summary>
        public void InitializeLayoutComplete()
        {
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Called at startup time: here an extension should restore its settings and create its dynamic
        /// controls according to the settings.
        /// </summary>
        /// <param name="workbench">The workbench that is extended. It may be used to access layout 
        /// settings, add menu itmes etc.</param>
        /// <remarks>There are two forms of settings: application settings and layout settings. The latter 
        /// one is only 
        /// loaded, if the corresponding control is open and the layout should be restored. In contrast
        /// to this the application settings are always loaded.</remarks>
        public void StartUp(IWorkbench workbench)
        {
            // A fresh settings object is created first so that defaults remain in place when
            // loading fails.
            this.settings = new ModuleManagerSettings();

            try
            {
                XmlConfigurator configurator = ConfiguratorManager.GetLocalUserConfigurator();
                
                // Settings are keyed by the full type name, so renaming or moving this class
                // leaves previously saved settings behind.
                configurator.Configure(this.settings, this.GetType().ToString());
   
            }
            catch
            {
                // No configuration information exists: Ignore Exception
            }

            // Called after the configuration attempt, whether or not loading succeeded.
            Paths.Init();
        }

        /// <summary>
        /// Called after startup.
        /// </summary>
        /// <param name="workbench">The workbench that is extended. It may be used to access layout 
        /// settings, add menu itmes etc.</param>
        public void StartUpComplete(IWorkbench workbench)
        {
        }

        #endregion

        #region Command Handlers

        [CommandHandler("command:openWizard", CommandHandlerType.Global)]
        protected void OnCommandOpenWizard(object sender, CommandRoutedEventArgs args)
        {
            this.ShowModuleWizardUI();
        }

        [CommandUIHandler("command:openWizard", CommandHandlerType.Global)]
        protected void OnCommandOpenWizardUIHandler(object sender, CommandUIEventArgs args)
        {
            // Marked handled unconditionally; the command stays enabled only while a sitemap
            // project is current, which also keeps the UNC check and save logic from running
            // without one.
            args.Handled = true;
            if (this.visualDesigner != null)
            {
                if (this.visualDesigner.CurrentSitemapProject != null)
                {
                    args.Enabled = true;
                }
            }
        }

        [EventSubscription("topic://ProjectClosed")]
        protected void OnProjectClosed(object sender, DataEventArgs<IWorkspaceProject> e)
        {
            this.workbench.DisableMenuItem("Tools", "Wizard");
        }

        [EventSubscription("topic://ProjectOpened")]
        protected void OnProjectOpened(object sender, DataEventArgs<IWorkspaceProject> e)
        {
            this.workbench.EnableMenuItem("Tools", "Wizard");
        }

        [EventSubscription("topic://ProjectSelected")]
        protected void OnProjectSelected(object sender, DataEventArgs<IWorkspaceProject> e)
        {

        }

        private void OnWizardClick(object sender, CommandItemEventArgs e)
        {

        }

        #endregion

   
        #region IExtension Members

        /// <summary>
        /// The extension is about to be closed.
        /// </summary>
        public void Closed()
        {
            // Nothing to do here.
        }

        /// <summary>
        /// The environment is about to be closed.
        /// </summary>
        public void EnvironmentIsClosing()
        {
            // Nothing to do here.
        }

        #endregion

        #region IParametrizeExtension Members

        /// <summary>
        /// Gets the settings of this plugin.
        /// </summary>
        /// <param name="name">The name of the required property.</param>
        /// <param name="group">Further classification of parametrization properties.</param>
        /// <returns>The settings of the plugin.</returns>
        public object GetParametrization(string name, string group)
        {
            // The same settings instance is returned whatever name or group is requested, so
            // callers edit the live object.
            return this.settings;
        }
        #endregion

        #region IExtension Members

        /// <summary>
        /// Called, if the environment wants to close. If any work must be cancelled, if the environment shouldn't be
        /// closed due to some reasons this method returns false, otherwise true.
        /// </summary>
        /// <returns>
        /// True, if the environment has requested to be closed, false, if it has cancelled the shutdown.
        /// </returns>
        public bool RequestShutDown()
        {
            return true;
        }

        /// <summary>
        /// Called if the environment has closed.
        /// </summary>
        public void ShutDown()
        {
            XmlConfigurator configurator = ConfiguratorManager.GetLocalUserConfigurator();

            // Saved under the same key used when loading in StartUp; this runs on normal shutdown
            // and also from StartVisualStudio just before the process exits.
            configurator.Serialize(this.settings, this.GetType().ToString());

        }

        #endregion

        #region ICoreExtension Members

        /// <summary>
        ///  Second stage of startup.
        /// </summary>
        /// <param name="host"></param>
        public void StartUp(ICore host)
        {
            
        }

        #endregion
    }
}

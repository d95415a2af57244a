/*
 * Drives Unity-based composite startup by overriding the base bootstrapper steps.
 * ConfigureContainer loads three configuration files in a fixed order into a shared list. It
 * applies each file's Services section to the container, then runs the base configuration. It then
 * turns command-line switches into named string registrations and a role stored in ProjectManager.
 * GetModuleCatalog merges the Modules sections of the same list. CreateShell and InitializeModules
 * both read the stored role: Unattended gets no window, and the shell's Closing and Closed
 * handlers delegate to the ShellApplication that InitializeModules creates.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Windows;
using System.IO;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.Configuration;
using Lorvidex.Tracing;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.UnityExtensions;
using Microsoft.Practices.Composite.Presentation.Regions;
using Lorvidex.Data;
using System.ComponentModel;
using DrabeTix.Localization;
using Lorvidex.Services;
using Lorvidex.Controls;
using Lorvidex.ProgramBase;
using DalmeVia.Common;

namespace Lorvidex.Shell
{
    public class Bootstrapper : UnityBootstrapper
    {
        /// <summary>
        /// Logger
        /// </summary>
        public readonly TracingLogger logger = new TracingLogger();

        /// <summary>
        /// The resolved shell.
        /// </summary>
        private Window shell;

        /// <summary>
        /// Created in InitializeModules; the shell's Closing and Closed handlers dereference it.
        /// </summary>
        private ShellApplication shellApplication;

        /// <summary>
        /// Cleared in CreateContainer, filled by LoadConfig, then read by ConfigureContainer and
        /// GetModuleCatalog in list order.
        /// </summary>
        private List<Configuration> configurations = new List<Configuration>();

        /// <summary>
        /// Handed by App to the exception dialog when an error is reported.
        /// </summary>
        public IModuleCatalog Catalog { get; }

        protected override IUnityContainer CreateContainer()
        {
            // Starts each container build from an empty list, so configurations loaded earlier are
            // not applied twice.
            this.configurations.Clear();

            return base.CreateContainer();
        }

        protected override void ConfigureContainer()
        {
            IUnityContainer container = this.Container;
            if (container != null)
            {
                // Published before any registration, so code that reaches the container through
                // RootService during configuration gets this instance.
                Lorvidex.Services.RootService.Instance = container;

                //just created
                container.RegisterType<Lorvidex.Services.ApplicationConfiguration,
                                       Lorvidex.Services.ApplicationConfiguration>(new ContainerControlledLifetimeManager());

                // order of running must be as given
                LoadConfig(@"Lorvidex.DalmeVia.Advanced.Client.Services.config");
                LoadConfig(@"Lorvidex.DalmeVia.Advanced.Client.Services.DCS.config");
                LoadConfig(@"Lorvidex.DalmeVia.Advanced.Client.Services.Development.config");

                // Files are applied to the same container in load order, so a later file's mapping
                // for the same type and name replaces an earlier one.
                foreach (System.Configuration.Configuration configuration in this.configurations)
                {
                    ConfigureContainer(container, configuration);
                }
            }

            // Runs after the files are loaded, so the module catalog it obtains from
            // GetModuleCatalog is built from their Modules sections.
            base.ConfigureContainer();

            ProgramBase.Option roleSwitch = new ProgramBase.Option("role", "Run current user with given role.", "string");
            ProgramBase.Option applicationSwitch = new ProgramBase.Option("app", "Run current user with given application.", "string");
            ProgramBase.Option poolSwitch = new ProgramBase.Option("pool", "Run current user with given pool.", "string");
            ProgramBase.Option modeSwitch = new ProgramBase.Option("mode", "Run specified mode.", "string");
            ProgramBase.Option sdpSwitch = new ProgramBase.Option("sdp", "Single document processing.", "string");
            ProgramBase.Option[] options = new ProgramBase.Option[]
            {
            roleSwitch,
            applicationSwitch,
            poolSwitch,
            modeSwitch,
            sdpSwitch
            };
            // Each recognised switch becomes a Setting whose Option is one of the five instances
            // above; settings with a null Option are skipped by every check below.
            Switches parser = new Switches("", options);
            Setting[] switches = parser.GetSwitches(App.Args);

            // Admin is used when no role switch is given or its value matches none of the three
            // names.
            DalmeVia.Common.Role role = Role.Admin;
            bool sdpSwitchOn = false;

            // A switch given twice is handled in order, so its last value wins for both the role
            // and the named registration.
            foreach (Setting setting in switches)
            {
                if (setting.Option != null && setting.Option.Equals(roleSwitch))
                {
                    // The raw value is registered even when it matches no known role name.
                    container.RegisterInstance<string>("System.UseRole", setting.Value);

                    if (string.Equals("User", setting.Value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Only the User value changes the home prefix and sets InitUserRole; the
                        // comparison ignores case, so "user" also matches.
                        ProjectManager.HomePrefix = "_User";
                        role = Role.User;
                        ProjectManager.InitUserRole = true;
                    }
                    if (string.Equals("Admin", setting.Value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        role = Role.Admin;
                    }
                    if (string.Equals("Unattended", setting.Value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        role = Role.Unattended;
                    }
                }
                if (setting.Option != null && setting.Option.Equals(applicationSwitch))
                {
                    container.RegisterInstance<string>("System.UseApplication", setting.Value);
                }
                if (setting.Option != null && setting.Option.Equals(poolSwitch))
                {
                    container.RegisterInstance<string>("System.UsePool", setting.Value);
                }
                if (setting.Option != null && setting.Option.Equals(modeSwitch))
                {
                    container.RegisterInstance<string>("System.UseMode", setting.Value);
                }
                // Only the switch's presence counts; its value is ignored.
                if (setting.Option != null && setting.Option.Equals(sdpSwitch))
                {
                    sdpSwitchOn = true;
                }
            }
            
            DrabeTix.Localization.CultureManager cm = DrabeTix.Localization.CultureManager.Instance;
            CultureInfo temp = cm.CurrentCultureTmp;
            // Every role except User has its pending culture forced to en-US before the switch; a
            // User keeps the culture CultureManager already held.
            if (role != Role.User)
            {
                cm.CurrentCultureTmp = new CultureInfo("en-US");
            }
            ProjectManager.Culture = cm.CurrentCulture.Name;
            cm.SwitchToCurrentCulture();

            // A non-empty pool overrides the role switch for Admin and User: for example, an Admin
            // switch plus a pool ends as User, and System.UseRole is re-registered as "User".
            // Unattended keeps its role.
            if (!string.IsNullOrEmpty(ServicesExtensions.TryResolve<string>(container, "System.UsePool")) && role != Role.Unattended)
            {
                // hier wird angenommen, daß es für Manage einen gültigen Konditionalen Pool gibt
                container.RegisterInstance<string>("System.UseRole", "User");
                role = Role.User;
            }

            // Stored globally here because CreateShell and InitializeModules read the role later.
            ProjectManager.Instance.Role = role;
            ProjectManager.Instance.SingleDocumentProcessing = sdpSwitchOn;
        }

        /// <summary>
        /// Lets the base class load the modules first, then sets tracing, the role-specific icon
        /// and the shell coordinator.
        /// </summary>
        protected override void InitializeModules()
        {
            base.InitializeModules();

            // Configure and watch changes to the configuration file.
            DrabeTix.Diagnostics.Tracing.TraceConfigurator.ConfigureAndWatch("rda.traceconfig");

            IApplicationMetaService metaservice = this.Container.Resolve<IApplicationMetaService>();

            // Admin gets the customize icon and every other role the validate icon; the window
            // icon is set only when a main window exists, which is not the case in Unattended
            // mode.
            if (ProjectManager.Instance.Role == Role.Admin)
            {
                string icon = "pack://application:,,,/Lorvidex.DalmeVia.Advanced.Infrastructure.ResourceCabinet;component/48/app_icc_customize48_b24.png";
                metaservice.Icon = icon;
                Uri iconUri = new Uri(icon, UriKind.RelativeOrAbsolute);
                if (Application.Current.MainWindow != null)
                    Application.Current.MainWindow.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);
            }
            else
            {
                string icon = "pack://application:,,,/Lorvidex.DalmeVia.Advanced.Infrastructure.ResourceCabinet;component/48/app_icc_validate48_b24.png";
                metaservice.Icon = icon;
                Uri iconUri = new Uri(icon, UriKind.RelativeOrAbsolute);
                if (Application.Current.MainWindow != null)
                    Application.Current.MainWindow.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);
            }

            // Create the application coordinator
            this.shellApplication = new ShellApplication(this.Container);
            // A terminate request from the coordinator shuts down the whole WPF application.
            this.shellApplication.TerminateRequest += new EventHandler<EventArgs>(shellApplication_TerminateRequest);

            // Registered before Startup, so anything resolved while modules start can obtain this
            // coordinator from the container.
            this.Container.RegisterInstance<ShellApplication>(this.shellApplication);

            // Process all modules
            this.shellApplication.Startup();

            // TryResolve can return null, and the result is registered as the ProjectManager
            // service either way.
            var projectManager = this.Container.TryResolve<ProjectManagerModel>();
            this.shellApplication.ServiceManager.RegisterService(@"ProjectManager", projectManager);

            // Finish the shell related settings
            if (this.shell != null)
            {
                // The shell is null in Unattended mode, so no data context is set there.
                this.shell.DataContext = this.shellApplication;
            }
            var role = ProjectManager.Instance.Role;
        }

        void shellApplication_TerminateRequest(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Adds adapters for three custom control types on top of the base mappings, so regions can
        /// be declared on them.
        /// </summary>
        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            RegionAdapterMappings result = base.ConfigureRegionAdapterMappings();
            if (result != null)
            {
                result.RegisterMapping(typeof(FlowPanel), this.Container.Resolve<FlowPanelRegionAdapter>());
                result.RegisterMapping(typeof(LegacyContentControl), this.Container.Resolve<LegacyContentControlRegionAdapter>());
                result.RegisterMapping(typeof(LegacyContentUserControl), this.Container.Resolve<LegacyContentUserControlRegionAdapter>());
            }

            return result;
        }

        /// <summary>
        /// Returns null for Unattended, so no window exists in that mode. Otherwise,
        /// ApplicationConfiguration is loaded before the shell is shown. The window comes from
        /// ShellService if it provides one, or is a plain Window otherwise.
        /// </summary>
        protected override DependencyObject CreateShell()
        {
            if (ProjectManager.Instance.Role == Role.Unattended)
            {
                return null;
            }
            
            System.Windows.Forms.Application.EnableVisualStyles();
            this.Container.Resolve<ApplicationConfiguration>().Load();

            ShellService shellService = this.Container.TryResolve<ShellService>();
            if (shellService != null)
            {
                this.shell = shellService.Shell;
            }
            if (this.shell == null)
            {
                this.shell = new Window();
            }

            RootService.SetServices(this.shell, this.Container);
            // Closing consults the coordinator to allow or veto the close; Closed saves the
            // configuration and exits the coordinator.
            this.shell.Closing += new CancelEventHandler(ShellClosing);
            this.shell.Closed += new EventHandler(ShellClosed);
            this.shell.Show();

            return this.shell;
        }



        /// <summary>
        /// Merges the Modules sections of all loaded files, in load order, into one store that
        /// backs the configuration catalog; files without the section are skipped by AddSection.
        /// </summary>
        protected override IModuleCatalog GetModuleCatalog()
        {
            CompositeModuleConfigurationStore store = new CompositeModuleConfigurationStore();
            foreach (System.Configuration.Configuration configuration in this.configurations)
            {
                ModulesConfigurationSection section = (ModulesConfigurationSection)configuration.GetSection("Modules");
                store.AddSection(section);
            }

            ConfigurationModuleCatalog result = new ConfigurationModuleCatalog();
            result.Store = store;

            return result;
        }

        protected override ILoggerFacade LoggerFacade
        {
            get { return this.logger; }
        }

        /// <summary>
        /// Keeps only the text after the last dot of each declared dependency, so "A.B.Orders"
        /// gives "Orders" and a name without dots is kept whole.
        /// </summary>
        protected static string[] GetDependencies(Type moduleType)
        {
            List<string> dependencyNames = new List<string>();
            object[] dependencies = moduleType.GetCustomAttributes(typeof(ModuleDependencyAttribute), true);
            foreach (object dependency in dependencies)
            {
                ModuleDependencyAttribute moduleDependency = dependency as ModuleDependencyAttribute;
                string[] name = moduleDependency.ModuleName.Split('.');
                if (name.Length > 0)
                {
                    dependencyNames.Add(name[name.Length - 1]);
                }
            }

            return dependencyNames.ToArray();
        }

        /// <summary>
        /// Opens the named file as a mapped exe configuration and appends it to the shared list;
        /// ConfigureContainer and GetModuleCatalog later read the list in the order files were
        /// added.
        /// </summary>
        protected void LoadConfig(string name)
        {
            ExeConfigurationFileMap configFileMap = new ExeConfigurationFileMap();
            configFileMap.ExeConfigFilename = name;
            System.Configuration.Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);

            if (configuration != null)
            {
                this.configurations.Add(configuration);
            }
        }

        /// <summary>
        /// Applies only the default container of the file's Services section; a file without that
        /// section, or without a default container, changes nothing.
        /// </summary>
        protected void ConfigureContainer(IUnityContainer container, System.Configuration.Configuration config)
        {
            if (config == null)
            {
                return;
            }

            UnityConfigurationSection section = (UnityConfigurationSection)config.GetSection("Services");
            if (section != null)
            {
                if (section.Containers.Default != null)
                {
                    section.Containers.Default.Configure(container);
                }
            }
        }

        /// <summary>
        /// Saves the configuration before the coordinator exits.
        /// </summary>
        private void ShellClosed(object sender, EventArgs e)
        {
            this.shellApplication.Services.Resolve<ApplicationConfiguration>().Save();
            
            this.shellApplication.Exit();
        }

        private void ShellClosing(object sender, CancelEventArgs e)
        {
            // Vetoes the window close whenever the coordinator reports it cannot exit yet.
            if (this.shellApplication.CanExit == false)
            {
                e.Cancel = true;
            }
        }
    }
}

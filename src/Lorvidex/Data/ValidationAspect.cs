/*
 * Wires the data-entry aspect into the shell. The constructor subscribes to role changes and to
 * the project manager's activated, closing and closed events, and OnTerminating removes those same
 * four handlers. OnRunning adds ribbon groups, and OnSelectionChanged shows or hides a single
 * ValidationControl in the MainContent region, bound to the BusinessApplication property. The
 * first role change either logs in to SAP and rebuilds the project list, or checks that the server
 * home can be reached. Project events then create, guard and clear the data provider, handing it
 * the SAP connector that the constructor already created.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Lorvidex.Aspects;
using Lorvidex.Controls;
using Lorvidex.Services;
using Lorvidex.Data;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using DalmeVia.Common;
using System.Collections.Generic;

namespace Lorvidex.Data
{
    /// <summary>
    /// Data-entry aspect. It places the validation view in MainContent, adds the ribbon groups,
    /// signs in to SAP on the first role change, and manages the data provider across the project
    /// lifecycle.
    /// </summary>
    public class ValidationAspect : Aspect
    {
        #region Fields
        /// <summary>
        /// Set once the Application tab has been found and its groups added. While it is true,
        /// PrepareRibbon returns at once.
        /// </summary>
        private bool ribbonInitialized = false;
        private readonly IRegionManager regions;
        private ValidationControl control;
        private BusinessApplication businessApplication;
        private IUnityContainer services;
        /// <summary>
        /// True until the first CurrentRoleChanged event, which clears it so the startup checks run
        /// only once per aspect.
        /// </summary>
        private bool boot;
        private IRoleService roleService;
        /// <summary>
        /// Backing field for SapConnectorValidation. HasSapConnectorValidation and
        /// Instance_ProjectActivated read this field instead of the property, so they never create
        /// a connector themselves.
        /// </summary>
        private SapConnectorValidation sapConnectorValidation = null;
        #endregion

        #region Constructors
        /// <summary>
        /// The region manager is kept for OnSelectionChanged. The project manager model only
        /// receives the connector here and is not stored.
        /// </summary>
        public ValidationAspect(IUnityContainer services, AspectManager parent, IRegionManager regions, ProjectManagerModel projectManagerModel)
            : base(services, parent)
        {
            this.regions = regions;
            this.services = services;
            boot = true;
            roleService = Services.Resolve<IRoleService>();
            // Each handler subscribed here and in the next lines has a matching removal in
            // OnTerminating, so a new subscription needs its removal added there too.
            roleService.CurrentRoleChanged += roleService_CurrentRoleChanged;
            DalmeVia.Common.ProjectManager.Instance.ProjectActivated += Instance_ProjectActivated;
            DalmeVia.Common.ProjectManager.Instance.ProjectClosing += Instance_ProjectClosing;
            DalmeVia.Common.ProjectManager.Instance.ProjectClosed += Instance_ProjectClosed;
            // Reading the property here creates the SAP connector, so HasSapConnectorValidation is
            // true from construction onward.
            projectManagerModel.SapConnectorValidation = SapConnectorValidation;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Undoes the constructor's subscriptions before the base class terminates, so neither the
        /// role service nor the shared ProjectManager instance calls into a terminated aspect.
        /// </summary>
        protected override void OnTerminating()
        {
            roleService.CurrentRoleChanged -= roleService_CurrentRoleChanged;
            DalmeVia.Common.ProjectManager.Instance.ProjectActivated -= Instance_ProjectActivated;
            DalmeVia.Common.ProjectManager.Instance.ProjectClosing -= Instance_ProjectClosing;
            DalmeVia.Common.ProjectManager.Instance.ProjectClosed -= Instance_ProjectClosed;

            base.OnTerminating();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Created lazily from ApplicationConfiguration on first read.
        /// </summary>
        public SapConnectorValidation SapConnectorValidation { 
            // Reading this property creates the connector on demand. Assigning null through the
            // setter lets the next read build a fresh one from configuration.
            get {
                if (sapConnectorValidation == null)
                {
                    var config = services.Resolve<ApplicationConfiguration>();
                    sapConnectorValidation = new SapConnectorValidation(config);
                }
                return sapConnectorValidation;
            }
            set{
                sapConnectorValidation = value;
            }
        }

        /// <summary>
        /// Reports whether a connector exists without creating one, unlike the
        /// SapConnectorValidation getter.
        /// </summary>
        public bool HasSapConnectorValidation {
            get { return sapConnectorValidation != null; }
        }

        public override string Caption
        {
            get
            {
                // The caption text comes from the localized resources of this assembly.
                return Lorvidex.Data.Properties.Resources.DataEntry;
            }
        }

        public override string IconPath
        {
            get
            {
                // A WPF pack URI into the resources of another referenced assembly.
                return "pack://application:,,,/Lorvidex.DalmeVia.Advanced.Infrastructure.ResourceCabinet;component/48/data_input.png";
            }
        }

        public override bool IsAccessible
        {
            get
            {
                // Accessible unconditionally, and no role is checked here.
                return true;
            }
        }

        public override int Order
        {
            get
            {
                return 20;
            }
        }

        public override void OnRunning()
        {
            base.OnRunning();

            var ribbonService = Services.Resolve<RibbonService>();
            // When no ribbon exists at this point, nothing is prepared and no RibbonChanging
            // handler is attached, so the groups are never added later.
            if (ribbonService.Ribbon != null)
            {
                PrepareRibbon();
                // The ribbon is prepared again on every ribbon change, but the ribbonInitialized
                // flag makes later calls no-ops once the application tab has been found.
                ribbonService.RibbonChanging += delegate
                {
                    PrepareRibbon();
                };
            }
        }

        public BusinessApplication BusinessApplication
        {
            get
            {
                // The shared instance is preferred. A new one is created only while none exists.
                businessApplication = BusinessApplication.Instance;
                if (businessApplication == null)
                {
                    businessApplication = new BusinessApplication(Services, this);
                }

                return businessApplication;
            }
        }


        #endregion

        #region Helper Methods

        /// <summary>
        /// Adds the tools group to the General tab, and the setup, validation, document, invoice
        /// items, image and layout groups to the Application tab. Each group is taken from
        /// application resources by key and skipped when that key is absent.
        /// </summary>
        private void PrepareRibbon()
        {
            // Groups are added at most once, because adding the same RibbonGroup resource twice
            // would duplicate it.
            if (ribbonInitialized)
            {
                return;
            }

            var ribbonService = Services.Resolve<RibbonService>();
            if (ribbonService.Ribbon != null)
            {
                var tabGeneral = ribbonService.FindElement("RibbonTabItemGeneral") as Infragistics.Windows.Ribbon.RibbonTabItem;

                if (tabGeneral != null)
                {
                    if (Application.Current.Resources.Contains("RibbonGroupTools"))
                    {
                        var groupTools = Application.Current.Resources["RibbonGroupTools"] as Infragistics.Windows.Ribbon.RibbonGroup;
                        // The Contains check keeps the tools group from being added twice. The
                        // General tab can exist on a call where the Application tab does not, and
                        // in that case ribbonInitialized stays false and this part runs again.
                        if (!tabGeneral.RibbonGroups.Contains(groupTools))
                        {
                            tabGeneral.RibbonGroups.Add(groupTools);
                        }
                    }
                }

                var tab = ribbonService.FindElement("RibbonTabItemApplication") as Infragistics.Windows.Ribbon.RibbonTabItem;

                if (tab != null)
                {
                    if (Application.Current.Resources.Contains("RibbonGroupSetup"))
                    {
                        var group = Application.Current.Resources["RibbonGroupSetup"] as Infragistics.Windows.Ribbon.RibbonGroup;
                        tab.RibbonGroups.Add(group);
                    }

                    if (Application.Current.Resources.Contains("RibbonGroupValidation"))
                    {
                        var group = Application.Current.Resources["RibbonGroupValidation"] as Infragistics.Windows.Ribbon.RibbonGroup;
                        tab.RibbonGroups.Add(group);
                    }

                    if (Application.Current.Resources.Contains("RibbonGroupDocument"))
                    {
                        var group = Application.Current.Resources["RibbonGroupDocument"] as Infragistics.Windows.Ribbon.RibbonGroup;
                        tab.RibbonGroups.Add(group);
                    }

                    if (Application.Current.Resources.Contains("RibbonGroupInvoiceItems"))
                    {
                        var group = Application.Current.Resources["RibbonGroupInvoiceItems"] as Infragistics.Windows.Ribbon.RibbonGroup;
                        tab.RibbonGroups.Add(group);
                    }

                    if (Application.Current.Resources.Contains("RibbonGroupImage"))
                    {
                        var group = Application.Current.Resources["RibbonGroupImage"] as Infragistics.Windows.Ribbon.RibbonGroup;
                        tab.RibbonGroups.Add(group);
                    }

                    if (Application.Current.Resources.Contains("RibbonGroupLayout"))
                    {
                        var group = Application.Current.Resources["RibbonGroupLayout"] as Infragistics.Windows.Ribbon.RibbonGroup;
                        tab.RibbonGroups.Add(group);
                    }

                    // Set only inside the Application-tab branch, so a ribbon without that tab
                    // makes PrepareRibbon retry on each RibbonChanging.
                    ribbonInitialized = true;
                }
            }
        }

        #endregion

        #region Interface methods

        /// <summary>
        /// Runs on every selection change. Selecting the aspect creates the control on first use
        /// and activates it. Deselecting it deactivates the control, but only while the region
        /// still holds it as a view.
        /// </summary>
        protected override void OnSelectionChanged()
        {
            base.OnSelectionChanged();

            IRegion region;
            // The view is handled only once the MainContent region exists.
            if (!regions.Regions.TryGetValue("MainContent", out region))
            {
                return;
            }

            if (IsSelected)
            {
                // The control is created once and reused, and later selections only re-activate
                // it.
                if (control == null)
                {
                    // Binding through the BusinessApplication property also fills the
                    // businessApplication field.
                    control = new ValidationControl() { DataContext = BusinessApplication };
                    region.Add(control);
                }
                region.Activate(control);
            }
            else if (control != null)
            {
                if (region.Views.Contains(control))
                {
                    region.Deactivate(control);
                }
            }
        }
        #endregion

		/// <summary>
		/// Handles only the first role change. A User logs in to SAP and gets a fresh project list.
		/// Any other role only has the server home verified: Admin sees a message, and other roles
		/// get an exception.
		/// </summary>
		void roleService_CurrentRoleChanged(object sender, EventArgs e)
		{
            // Only the first role change runs the startup checks.
            if (boot)
            {
                boot = false;

                if (roleService.CurrentRole == Role.User) // Only relevant in Dataentry - SAP is not relevant in archive.
                {
                    // If the SAP login fails, the main window is closed and the startup stops.
                    var ok = SapConnectorValidation.Login(true);
                    if (!ok)
                    {
                        // Shutdown Validation
                        Window window = Application.Current.MainWindow;
                        if (window != null)
                        {
                            window.Close();
                        }
                        return;
                    }

                        try
                        {
                            // Called before the project list is rebuilt. Any exception from this
                            // call or from the rebuild skips the remaining steps and is shown in a
                            // message box with the exception text.
                            SapConnectorValidation.GetApplications();

                            ProjectManagerModel projectManagerModel =
                                Services.Resolve<ProjectManagerModel>();
                            // The project list is rebuilt from the in-use descriptors, sorted with
                            // PMComparer, and replaced as a new collection so bindings see the
                            // change.
                            projectManagerModel.Projects.Clear();

                            List<ProjectModel> projectsModels = new List<ProjectModel>();

                            foreach (ProjectDescriptor projectDescriptor in DalmeVia.Common.ProjectManager.Instance.ProjectDescriptors)
                            {
                                // Only descriptors marked in use become project models.
                                if (projectDescriptor.IsInUse == false) continue;
                                ProjectModel projectModel = new ProjectModel(Services, projectManagerModel, projectDescriptor);
                                projectsModels.Add(projectModel);
                            }

                            projectsModels.Sort(new PMComparer());

                            projectManagerModel.Projects = new ObservableCollection<ProjectModel>(projectsModels);

                            projectManagerModel.UpdateUI();
                        }
                        catch (Exception machineNameException)
                        {
                            string message = "Cannot get applications from SAP: " + machineNameException.Message;
                            Services.Resolve<IMessageBoxService>().Show(message, "Import",
                            MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
				}
                else
                {
                    // Reached for every role other than User, Admin included.
                    if (!DispatchHelper.ServerHomeIsAvailable())
                    {
                        string url = string.Empty;
                        try
                        {
                            // If reading the URL throws, the error text takes the URL's place in
                            // the message, so the report is still shown or thrown.
                            url = DispatchHelper.GetProjectsHome();
                        }
                        catch (Exception ex)
                        {
                            url = "Error while receiving server home: " + ex.Message;
                        }
                        string message = "ICC server not present or profile folder not accessable.\nURL: "+url;

                        IMessageBoxService messageBox = Services.Resolve<IMessageBoxService>();
                        if (roleService.CurrentRole == Role.Admin)
                        {
                            messageBox.Show(message, "Startup", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                        else
                        {
                            // Outside Administration, a missing server is fatal. Administration
                            // only sees a message.
                            throw new Exception(message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the provider here lets Instance_ProjectActivated create a new one for the next
        /// project, since it only creates a provider when DataProvider is null.
        /// </summary>
        void Instance_ProjectClosed(object sender, ProjectEventArgs e)
        {
            BusinessApplication.ClearDataProvider();
        }

        void Instance_ProjectClosing(object sender, ProjectCloseEventArgs e)
        {
            // A close is cancelled only when the business application refuses it.
            e.Cancel = false;
            if (!BusinessApplication.CanCloseProject())
            {
                e.Cancel = true;
            }
        }

        void Instance_ProjectActivated(object sender, ProjectEventArgs e)
        {
            // A provider is created only when none is set. ProjectClosed clears it.
            if (BusinessApplication.DataProvider == null)
            {
                // CreateProvider can return null. In that case DataProvider stays null until a
                // later activation.
                IDataProvider dataProvider = services.Resolve<DataProviderService>().CreateProvider();
                if (dataProvider != null)
                {
                    // The SAP connector is shared only if it has already been created. The
                    // application type is set to the inverse of the project's ICC flag.
                    if((dataProvider is SapFlowDataProvider) && sapConnectorValidation != null)
                    {
                        (dataProvider as SapFlowDataProvider).SapConnectorValidation = sapConnectorValidation;
                        (dataProvider as SapFlowDataProvider).SapConnectorValidation.SetApplicationType(!e.ProjectDescriptor.Project.ApplicationStrategy.ICCApplication);
                    }

                    // ChangeDataProvider runs for any provider that is not null, whether it is
                    // SAP-based or not.
                    BusinessApplication.ChangeDataProvider(dataProvider);
                }
            }
        }
    }
}

/*
 * Home aspect that builds the ribbon's application and server tabs on the first role change and
 * provides About and Help commands. The constructor subscribes to role changes, which
 * OnTerminating removes, and the onBoot flag limits the toolbar build to one run. PrepareToolbar
 * registers two workspace groups with the WorkspaceManager and sorts workspaces into them by Id.
 * It creates a radio button bound to IsActive for each shown workspace, then wraps each group in a
 * RibbonTabItemAdapter, which keeps tab selection and group IsSelected in step. ShowHelp turns the
 * application version into a six-digit string and opens a help URL built from it.
 */
using System;
using System.ComponentModel;
using Lorvidex.Aspects;
using Lorvidex.Services;
using Infragistics.Windows.Ribbon;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using DalmeVia.Common;
using System.Windows.Automation;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Lorvidex.Data
{
    public class StartPageAspect : Aspect
    {
        #region Members
        private readonly IRoleService roleService;
        private ProjectManagerModel projectManagerModel;
        #endregion

        #region Aspect Overrides
        public DelegateCommand<object> ShowAboutCommand { get; private set; }
        public DelegateCommand<object> ShowHelpCommand { get; private set; }



        /// <summary>
        /// Its IsIccUser flag hides the server group and tab, removes the server workspaces and
        /// selects the help document.
        /// </summary>
        public BusinessApplication BusinessApplication { get; private set; }


        /// <summary>
        /// True until the first role change; guards PrepareToolbar so it runs once.
        /// </summary>
        bool onBoot = true;
        

        public StartPageAspect(IUnityContainer services, AspectManager parent, ProjectManagerModel projectManagerModel, BusinessApplication businessApplication )
            : base(services, parent)
        {
            this.projectManagerModel = projectManagerModel;
            BusinessApplication = businessApplication;
            State = ViewModelState.Visible;

            // Resolved from the container; the subscription is removed in OnTerminating.
            roleService = Services.Resolve<IRoleService>();
            roleService.CurrentRoleChanged += OnCurrentRoleChanged;
            
            this.ShowAboutCommand = new DelegateCommand<object>(
                e => ShowAbout(),
                e => CanShowAbout()
            );

            this.ShowHelpCommand = new DelegateCommand<object>(
                e => ShowHelp(),
                e => CanShowHelp()
            );
        }

        public override string Caption
        {
            get
            {
                return "Home";
            }
        }

        public override bool IsAccessible
        {
            get
            {
                return true;
            }
        }

        public IApplicationMetaService Meta
        {
            get
            {
                // Resolved on every access; ShowHelp reads it several times.
                return Services.Resolve<IApplicationMetaService>();
            }
        }

        

        public override void OnRunning()
        {
            base.OnRunning();

            // Makes this aspect reachable under the name "StartPageAspect" through the shell's
            // service manager once it is running.
            this.Services.Resolve<Lorvidex.ShellApplication>().ServiceManager.RegisterService("StartPageAspect", this);
        }

        protected override void OnTerminating()
        {
            if ( roleService != null )
            {
                // Detaches so a terminated aspect no longer reacts to role changes.
                roleService.CurrentRoleChanged -= OnCurrentRoleChanged;
            }

            base.OnTerminating();
        }

        #endregion

        #region RoleService

        void OnCurrentRoleChanged(object sender, EventArgs e)
        {
            // Only the first role change builds the toolbar. Later changes, including a switch to
            // or from an ICC user, do not rebuild it.
            if (this.onBoot == true)
            {
                onBoot = false;
                PrepareToolbar();
            }
        }
        #endregion

        #region Private Methods

        private void PrepareToolbar()
        {
            var service = Services.Resolve<RibbonService>();
            XamRibbon ribbon = service.Ribbon;
            // onBoot is already false here, so without a ribbon the toolbar is never built by a
            // later role change.
            if (ribbon == null)
                return;

            

            
            RibbonGroup viewGroupGeneral = new RibbonGroup() { Caption = Lorvidex.Properties.Resources.Server, Name = "viewGroupGeneral" };
            // For ICC users the server group is collapsed, and so is its tab further down.
            if (this.BusinessApplication.IsIccUser == true)
            {
                viewGroupGeneral.Visibility = System.Windows.Visibility.Collapsed;
            }

            RibbonGroup viewGroupApplication = new RibbonGroup() { Caption = Lorvidex.Properties.Resources.BatchView, Name = "viewGroupApplication" };

            
            WorkspaceManager manager = Services.Resolve<WorkspaceManager>();

            
            // Both groups are registered with the manager before any workspace is assigned to
            // them.
            WorkspaceGroup groupApplication = new WorkspaceGroup(Services) { Caption = Lorvidex.Properties.Resources.ApplicationTab, ID = WorkspaceGroupID.Application };
            manager.WorkspaceGroups.Add(groupApplication);

            
            WorkspaceGroup workspcaceGroupGeneral = new WorkspaceGroup(Services) { Caption = Lorvidex.Properties.Resources.GeneralTab, ID = WorkspaceGroupID.General };

            manager.WorkspaceGroups.Add(workspcaceGroupGeneral);

            RibbonTabItem ribbonTabItem;
            RibbonTabItem ribbonTabItemApplication;
            foreach (Workspace workspaceItem in manager.Workspaces)
            {
                //Remove Home and Documents Page from Main UI
                if (workspaceItem.IdEquals("HomeWorkspace"))
                    continue;

                // Skipped workspaces get neither a group entry nor a button.
                if (workspaceItem.IdEquals("DocumentsWorkspace"))
                    continue;

                // For ICC users the three server workspaces are dropped entirely, while
                // SystemWorkspace is still handled below.
                if ( this.BusinessApplication.IsIccUser == true)
                {
                    if (workspaceItem.IdEquals("ClusterWorkspace"))
                        continue;

                    if (workspaceItem.IdEquals("HotSpotWorkspace"))
                        continue;

                    if (workspaceItem.IdEquals("JobsWorkspace"))
                        continue;
                }
                #region RibbonTab Group Server
                // Group membership is what the tab adapters and workspace groups select on,
                // separate from the buttons built below.
                if (workspaceItem.IdEquals("ClusterWorkspace") || workspaceItem.IdEquals("HotSpotWorkspace") || workspaceItem.IdEquals("JobsWorkspace") || workspaceItem.IdEquals("SystemWorkspace"))
                {
                    workspcaceGroupGeneral.Workspaces.Add(workspaceItem);
                }
                #endregion

                #region RibbonTabGroup Application
                if (workspaceItem.IdEquals("DocumentsWorkspace") || workspaceItem.IdEquals("FieldsWorkspace"))
                    groupApplication.Workspaces.Add(workspaceItem);
                #endregion


                // Fields joins the application group but gets no radio button.
                if (workspaceItem.IdEquals("FieldsWorkspace"))
                    continue;

                // The workspace becomes the DataContext so the IsActive binding below resolves
                // against it.
                RadioButtonTool radioButtonTool = new RadioButtonTool
                {
                    DataContext = workspaceItem
                };

                RibbonGroup.SetMaximumSize(radioButtonTool, RibbonToolSizingMode.ImageAndTextLarge);

                radioButtonTool.LargeImage = workspaceItem.ToolbarIcon;
                radioButtonTool.Caption = workspaceItem.Caption;
                radioButtonTool.ToolTip = workspaceItem.Caption;
                radioButtonTool.SetValue(AutomationProperties.NameProperty, workspaceItem.Caption);
                radioButtonTool.Focusable = true;

                var binding = new System.Windows.Data.Binding("IsActive");
                
                
                // IsChecked binds two-way by default in WPF, so the button shows the active
                // workspace and clicking it writes IsActive.
                radioButtonTool.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, binding);

                // A workspace with an Id outside these lists gets a button that is added to no
                // group.
                if (workspaceItem.IdEquals("ClusterWorkspace") || workspaceItem.IdEquals("HotSpotWorkspace") || workspaceItem.IdEquals("JobsWorkspace") || workspaceItem.IdEquals("SystemWorkspace"))
                    viewGroupGeneral.Items.Add(radioButtonTool);

                if (workspaceItem.IdEquals("DocumentsWorkspace") || workspaceItem.IdEquals("FieldsWorkspace"))
                    viewGroupApplication.Items.Add(radioButtonTool);
            }

            // The general tab wraps the server workspace group; it is collapsed for ICC users.
            ribbonTabItem = new RibbonTabItemAdapter(workspcaceGroupGeneral) { Header = workspcaceGroupGeneral.Caption, Name = "RibbonTabItemGeneral" };

            ribbonTabItem.RibbonGroups.Add(viewGroupGeneral);
            if (this.BusinessApplication.IsIccUser == true)
            {
                ribbonTabItem.Visibility = System.Windows.Visibility.Collapsed;
            }


            ribbonTabItemApplication = new RibbonTabItemAdapter(groupApplication) { Header = groupApplication.Caption, Name = "RibbonTabItemApplication" };

            


            // The application tab is added before the general tab, so it appears first.
            ribbon.Tabs.Add(ribbonTabItemApplication);
            ribbon.Tabs.Add(ribbonTabItem);


            // Notifies the ribbon service's listeners after the tabs have been added.
            service.RaiseChangingEvent();
        }
        #endregion

        #region RibbonTabItemAdapter Class
        /// <summary>
        /// Mirrors selection both ways: selecting the tab sets the group's IsSelected, and a group
        /// change selects or deselects the tab.
        /// </summary>
        public class RibbonTabItemAdapter : RibbonTabItem
        {
            private readonly WorkspaceGroup group;
            /// <summary>
            /// True while this adapter writes group.IsSelected, so the PropertyChanged that the
            /// write raises is not echoed back onto the tab.
            /// </summary>
            private bool selfOperation = false;

            public RibbonTabItemAdapter(WorkspaceGroup group)
            {
                this.group = group;
                this.group.PropertyChanged += OnGroupPropertyChanged;
            }

            protected override void OnSelected(System.Windows.RoutedEventArgs e)
            {
                base.OnSelected(e);

                try
                {
                    selfOperation = true;
                    group.IsSelected = true;
                }
                finally
                {
                    selfOperation = false;
                }
            }

            protected override void OnUnselected(System.Windows.RoutedEventArgs e)
            {
                base.OnUnselected(e);

                try
                {
                    selfOperation = true;
                    group.IsSelected = false;
                }
                finally
                {
                    selfOperation = false;
                }
            }

            private void OnGroupPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Reacts only to IsSelected changes made elsewhere that differ from the tab's
                // current state.
                if ("IsSelected" == e.PropertyName && !selfOperation && IsSelected != group.IsSelected)
                {
                    IsSelected = group.IsSelected;
                }
            }
        }
        #endregion

        #region Command Implementation

        

        private void ShowAbout()
        {
            AboutDialog dialog = new AboutDialog();
            // The dialog binds against this aspect, so it can read members such as Meta.
            dialog.DataContext = this;
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            dialog.ShowDialog();
        }

        private bool CanShowAbout()
        {
            return true;
        }

        private bool CanRunAsUser()
        {
            return true;
        }

        /// <summary>
        /// show Help and use Online Help System
        /// </summary>
        private void ShowHelp()
        {
            string customerID = Lorvidex.Properties.Settings.Default.CustomerID;
            if (customerID == null)
            {
                // A missing customer ID is passed to the URL builder as an empty string.
                customerID = "";
            }

            string rootPath = Lorvidex.Properties.Settings.Default.RootPath;
            if (string.IsNullOrEmpty(rootPath))
            {
                // Used when no root path is configured.
                rootPath = "http://helpdocs.example/mapperpi";
            }

            string lng = DrabeTix.Localization.CultureManager.Instance.CurrentCulture.TwoLetterISOLanguageName;

            // Prepare Url
            List<String> documenPaths = new List<String>();

            // Convert version
            int major = Int32.Parse(Meta.Version.Version.Substring(0, 2));
            // Expects two major digits, one separator, then the minor part. For example, "12.03"
            // gives major 12 and minor 3.
            int minor = Int32.Parse(Meta.Version.Version.Substring(3));

            int sp = 0;
            if (!String.IsNullOrEmpty(Meta.Version.ServicePack))
            {
                Regex re = new Regex("^Update([0-9]+)$");
                // "Update4" becomes "4", so sp is 4. A value that does not match the pattern is
                // left as is, and Int32.Parse throws unless it is all digits.
                sp = Int32.Parse(re.Replace(Meta.Version.ServicePack, "$1"));
            }

            // Each part is padded to two digits. For example, 12, 3 and 4 give "120304".
            string version = String.Format("{0:00}{1:00}{2:00}", major, minor, sp);

            SelbeVan.URLEncoder urlEncoder = new SelbeVan.URLEncoder();
            // The document key depends on IsIccUser; the other arguments are the same for both.
            if (this.BusinessApplication.IsIccUser == true)
            {
                urlEncoder.AddDocument(ref documenPaths, "cpie-h-ugd", version, "index", true, false, lng);
            }
            else
            {
                urlEncoder.AddDocument(ref documenPaths, "cpbc-h-cgd", version, "index", true, false, lng);
            }

            string url = urlEncoder.CreateOFHUrl(rootPath, documenPaths, customerID, "ofh1", lng, true);

            // Opening the URL through Process.Start hands it to the system's default handler.
            System.Diagnostics.Process.Start(url);
        }

        private bool CanShowHelp()
        {
            return true;
        }
        #endregion
    }
}

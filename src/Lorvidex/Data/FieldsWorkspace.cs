/*
 * Hosts the fields part of data entry as a workspace and backs its view with layout, filter and
 * configuration settings plus three project-related commands. Layout values are read from and
 * written to the current field layout of a lazily resolved LayoutService. That service's
 * layout-change event triggers a style refresh and repositions the fields of the selected
 * document. Command availability depends on the project manager's current project, on whether data
 * is open and on a flow provider's connection state. It is checked again when projects are
 * activated or closed and when the view is shown or hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Lorvidex.Controls;
using Lorvidex.Services;
using DrabeTix.Localization;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.UnityExtensions;
using Microsoft.Practices.Unity;

using Lorvidex.Data.Properties;
namespace Lorvidex.Data
{
    public class FieldsWorkspace : Workspace
    {
        private FieldsView control = null;

        /// <summary>
        /// Validation aspect
        /// </summary>
        private readonly ValidationAspect aspect;

        /// <summary>
        /// Resolved the first time LayoutService is read, which also subscribes to its
        /// FieldLayoutChanged event at that point.
        /// </summary>
        private LayoutService layoutService=null;

        /// <summary>
        /// Resolved the first time DataProviderService is read and cached after that.
        /// </summary>
        private DataProviderService dataProviderService = null;

        private DalmeVia.Common.ProjectManager projectManager = null;

        public DelegateCommand<object> ApplicationSettingsCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> ApplicationAdaptiveCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> ScriptingCommand
        {
            get;
            private set;
        }

        public FieldsWorkspace(IUnityContainer services, ValidationAspect aspect)
            : base(services, aspect)
        {
            UIManager.Register("RibbonTab.DataEntry", Visibility.Visible);
            UIManager.Register("RibbonTab.DataEntry.Fields", Visibility.Visible);

            this.aspect = aspect;

            // The settings and adaptive commands check their availability again before acting.
            this.ApplicationSettingsCommand = new DelegateCommand<object>(d => this.ApplicationSettings(), d => this.CanApplicationSettings());
            this.ApplicationAdaptiveCommand = new DelegateCommand<object>(d => this.ApplicationAdaptive(), d => this.CanApplicationAdaptive());
            this.ScriptingCommand = new DelegateCommand<object>(d => { Scripting(); }, d => CanScripting());


            // Both project events only trigger a command refresh, so the commands enable and
            // disable as projects open and close; when no manager is resolved, nothing is
            // subscribed.
            projectManager = Services.Resolve<DalmeVia.Common.ProjectManager>();

            if (projectManager != null)
            {
                projectManager.ProjectActivated += new DalmeVia.Common.ProjectManager.ProjectHandler(projectManager_ProjectActivated);
            }
            if (projectManager != null)
            {
                projectManager.ProjectClosed += new DalmeVia.Common.ProjectManager.ProjectHandler(projectManager_ProjectClosed);
            }

        }

        public override string Id
        {
            get
            {
                return "FieldsWorkspace";
            }
        }

        private void projectManager_ProjectClosed(object sender, DalmeVia.Common.ProjectEventArgs e)
        {
            RaiseCommandUpdate();
        }

        private void projectManager_ProjectActivated(object sender, DalmeVia.Common.ProjectEventArgs e)
        {
            RaiseCommandUpdate();
        }

        public override void SetFocus()
        {
        }

        public override string Caption
        {
            get
            {
                return Lorvidex.Data.Properties.Resources.Fields;
            }
        }

        public override void Run()
        {
            base.Run();

            control = new FieldsView()
            {
                Focusable=false,
                DataContext = this
            };
        }

        public override void Show()
        {
            base.Show();

            // Commands are refreshed only when the view was actually added, which needs Run to
            // have created it and a content region to exist.
            if ((ContentRegion != null) && (control != null))
            {
                ContentRegion.Add(control);
                ContentRegion.Activate(control);
                RaiseCommandUpdate();
            }
        }

        public override void Hide()
        {
            base.Hide();

            if ((ContentRegion != null) && (control != null))
            {
                ContentRegion.Remove(control);
                RaiseCommandUpdate();
            }
        }

        protected override void OnTerminating()
        {
            base.OnTerminating();

            // DataContext is cleared before removal so the terminated view no longer binds to this
            // workspace; setting control to null afterwards makes later Show and Hide calls leave
            // the region alone.
            if (control != null && ContentRegion != null)
            {
                control.DataContext = null;
                ContentRegion.Remove(control);
            }
            control = null;
        }

        public BusinessApplication Application
        {
            get
            {
                return aspect.BusinessApplication;
            }
        }

        /// <summary>
        /// Shortcut to the global image control 
        /// </summary>
        public ImageControlService ImageControlService
        {
            get
            {
                return Services.TryResolve<ImageControlService>();
            }
        }
        /// <summary>
        /// Shortcut to the layout service 
        /// </summary>
        public LayoutService LayoutService
        {
            get
            {
                if (layoutService == null)
                {
                    // Because the result is cached, the event handler is attached only once for
                    // this workspace.
                    layoutService = Services.TryResolve<LayoutService>();
                    layoutService.FieldLayoutChanged += layoutService_FieldLayoutChanged;
                }
                return layoutService;
            }
        }
        /// <summary>
        /// Shortcut to the data provider service 
        /// </summary>
        public DataProviderService DataProviderService
        {
            get
            {
                if (dataProviderService == null)
                {
                    dataProviderService = Services.TryResolve<DataProviderService>();
                }
                return dataProviderService;
            }
        }

        private void layoutService_FieldLayoutChanged(object sender, EventArgs e)
        {
            // FieldsViewLayout is announced again so the view fetches the new style, and the
            // selected document's fields are repositioned for the new layout.
            SendPropertyChanged("FieldsViewLayout");
            this.RefreshFieldArrangement();
        }

        #region commands

        private bool CanApplicationSettings() {
            // Disabled when there is no current project or when data is open; otherwise enabled
            // for any provider that is not a FlowDataProvider, and for a flow provider only while
            // it is connected.
            if (projectManager.CurrentProject == null || Application.DataRoot != null) {
                return false;
            }
            FlowDataProvider dataProvider = DataProviderService.CurrentProvider as FlowDataProvider;
            if (dataProvider == null) {
                return true;
            }
            return dataProvider.State == FlowDataProviderState.Connected;
        }

        private void ApplicationSettings() {
            if (!CanApplicationSettings()) {
                return;
            }
            ProjectBaseBCC.Project currentProject = this.projectManager.CurrentProject.Project;
            if (Application.DataRoot == null) {
                // With no data open, the first output channel's properties dialog is shown. OK
                // saves the project; any other result closes the project, reloads the same
                // descriptor and makes it current again. A project with no output channels only
                // gets a warning message.
                if (currentProject.OutputChannels.Count > 0) {
                    DalmeVia.Common.OutputChannel outputChannel = currentProject.OutputChannels[0];
                    if (outputChannel.Strategy.OpenPropertiesDialog(outputChannel) == DialogResult.OK) {
                        currentProject.Save(true);
                    } else {
                        DalmeVia.Common.ProjectDescriptor lastSelectedProject = this.projectManager.CurrentProject;
                        this.projectManager.CloseCurrentProject();

                        lastSelectedProject.ReloadProject();
                        this.projectManager.SetCurrentProject(lastSelectedProject);
                    }
                } else {
                    System.Windows.MessageBox.Show(Lorvidex.Data.Properties.Resources.NoOutputChannelDefined, Lorvidex.Data.Properties.Resources.ApplicationSettings, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                return;
            }
            string name = Application.DataRoot.SelectedDocument.DocumentType.Name;
            foreach (DalmeVia.Common.OutputChannel outputChannel in currentProject.OutputChannels) {
                if (outputChannel.Name == name) {
                    if (outputChannel.Strategy.OpenPropertiesDialog(outputChannel) == DialogResult.OK) {
                        currentProject.Save(true);
                        Application.RefreshCurrentData();
                    } else {
                        DalmeVia.Common.ProjectDescriptor lastSelectedProject2 = this.projectManager.CurrentProject;
                        this.projectManager.CloseCurrentProject();

                        lastSelectedProject2.ReloadProject();
                        this.projectManager.SetCurrentProject(lastSelectedProject2);
                    }
                    return;
                }
            }
        }

        private bool CanApplicationAdaptive() {
            // The adaptive and scripting commands need only a current project.
            if (projectManager.CurrentProject == null) {
                return false;
            }
            return true;
        }

        private void ApplicationAdaptive() {
            if (!CanApplicationAdaptive()) {
                return;
            }
            DalmeVia.Common.AdaptiveHelper.ShowAdaptiveManager();
        }

        /// <summary>
        /// Can switch to scripting 
        /// </summary>
        private bool CanScripting() {
            if (projectManager.CurrentProject == null) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Switch to scripting 
        /// </summary>
        private void Scripting() {
            if (!CanScripting()) {
            }
        }
        #endregion

        protected bool IsActiveView
        {
            get
            {
                return false; 
            }
        }

        public Style FieldsViewLayout
        {
            get
            {
                FieldViewLayout fieldViewLayout = LayoutService.CurrentFieldLayout;
                // Reading the style also raises a ColumnCount change, so the column-count binding
                // refreshes whenever the style is read. The style is found in the view's resources
                // by the layout's resource key, so Run must have created the view first.
                SendPropertyChanged("ColumnCount");
                return (Style)control.FindResource(fieldViewLayout.ResourceKey);
            }
        }

        public int ColumnCount
        {
            get
            {
                return LayoutService.CurrentFieldLayout.FieldColumns;
            }
            set
            {
                // Only a real change rearranges the fields and announces FieldsWindowSize and
                // ColumnCount.
                if (LayoutService.CurrentFieldLayout.FieldColumns != value)
                {
                    LayoutService.CurrentFieldLayout.FieldColumns = value;
                    this.RefreshFieldArrangement();
                    SendPropertyChanged("FieldsWindowSize");
                    SendPropertyChanged("ColumnCount");
                }
            }
        }
        private void RefreshFieldArrangement()
        {
            // If the application, the data root or the selected document is missing, nothing is
            // repositioned.
            if (this.Application == null)
            {
                return;
            }
            if (this.Application.DataRoot == null)
            {
                return;
            }
            if (this.Application.DataRoot.SelectedDocument == null)
            {
                return;
            }
            this.Application.DataRoot.SelectedDocument.RefreshFieldPositions();
        }
        public GridLength FieldsWindowSize
        {
            get
            {
                // Window sizes always come from whichever layout is current when the property is
                // read or written.
                return LayoutService.CurrentFieldLayout.FieldsWindowSize;
            }
            set
            {
                LayoutService.CurrentFieldLayout.FieldsWindowSize = value;
            }
        }

        public GridLength BelravelWindowSize
        {
            get
            {
                return LayoutService.CurrentFieldLayout.BelravelWindowSize;
            }
            set
            {
                LayoutService.CurrentFieldLayout.BelravelWindowSize = value;
            }
        }

        public bool ColumnCountVisible
        {
            get
            {
                
                // Backed by the layout's FieldsVisible flag, which is why switching layouts
                // announces this property again.
                return LayoutService.CurrentFieldLayout.FieldsVisible;
            }
            set
            {
                LayoutService.CurrentFieldLayout.FieldsVisible = value;
            }
        }

        public FieldViewLayout CurrentFieldLayout
        {
            get
            {
                return LayoutService.CurrentFieldLayout;
            }
            set
            {
                // Layouts are compared by Name, so assigning a different object with the same name
                // as the current layout changes nothing and raises no notifications.
                if (LayoutService.CurrentFieldLayout.Name != value.Name)
                {

                    LayoutService.CurrentFieldLayout = value;
                    SendPropertyChanged("CurrentFieldLayoutName");
                    SendPropertyChanged("CurrentFieldLayout");
                    SendPropertyChanged("ColumnCountVisible");
                }

            }
        }

        public string CurrentFieldLayoutName
        {
            get
            {
                return LayoutService.CurrentFieldLayout.Name;
            }
            set
            {
                LayoutService.CurrentFieldLayout.Name = value;
            }
        }

        /// <summary>
        /// Flag if thumbnails area is to be shown
        /// </summary>
        public bool ThumbnailsVisible
        {
            get
            {
                // The configuration is read on each access, with true as the default when no value
                // is stored.
                return Services.Resolve<ApplicationConfiguration>().GetValue<bool>("DataEntry.ThumbnailsVisible", true);
            }
            set
            {
                Services.Resolve<ApplicationConfiguration>().SetValue("DataEntry.ThumbnailsVisible", value);

                SendPropertyChanged("ThumbnailsVisible");
            }
        }

        /// <summary>
        /// Gets or sets the field filter. A field filter determines (de)activation of the fields
        /// based on the selected thumbnail entry.
        /// </summary>
        public IFieldFilter CurrentFieldFilter
        {
            get
            {
                return LayoutService.CurrentFilter;
            }
            set
            {
                // The filter is held by the LayoutService; both the filter and its name are
                // announced again because CurrentFieldFilterName reads through it.
                LayoutService.CurrentFilter = value;
                SendPropertyChanged("CurrentFieldFilterName");
                SendPropertyChanged("CurrentFieldFilter");
            }
        }

        public string CurrentFieldFilterName
        {
            get
            {
                return LayoutService.CurrentFilter.Name;
            }
        }

        protected void RaiseCommandUpdate()
        {
            // Each command of this workspace queries its can-execute delegate again.
            ApplicationSettingsCommand.RaiseCanExecuteChanged();
            ApplicationAdaptiveCommand.RaiseCanExecuteChanged();
            ScriptingCommand.RaiseCanExecuteChanged();
        }
    }
}

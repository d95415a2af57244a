/*
 * Presents the project manager to the UI: it wraps a resolved ProjectManager, keeps an
 * ObservableCollection of ProjectModel wrappers, and exposes commands whose handlers mostly check
 * their matching Can… method before acting. Imports and the connection refresh change the
 * underlying descriptors, then clear and refill Projects from
 * ProjectManager.Instance.ProjectDescriptors, keeping only in-use ones. The imports also re-mark
 * the imported project as current and save. UpdateUI is the central refresh: it re-queries command
 * availability and raises change notifications for derived properties, which rescan Projects on
 * every read. The ad-hoc validation model is held outside Projects and takes precedence as
 * CurrentProject until a successful close drops it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Threading;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using DalmeVia.Common;
using Lorvidex.Services;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Base;
using Project = ProjectBaseBCC.Project;

namespace Lorvidex.Data
{
    public class ProjectManagerModel : ViewModel, IProjectManagerModel
    {
        /// <summary>
        /// Source of the current role for IsUserMode, which gates SAPConnection.
        /// </summary>
        private RoleService roleService;

        public DelegateCommand<object> NewProjectWizardCommand { get; private set; }
        public DelegateCommand<object> CloseProjectCommand { get; private set; }
        public DelegateCommand<object> SAPConnectionCommand { get; private set; }
        public DelegateCommand<object> AdHocValidationCommand { get; private set; }
        public DelegateCommand<object> EditProjectSettingsCommand { get; private set; }
        public DelegateCommand<object> DebugCommand { get; private set; }
        public DelegateCommand<object> ExportProjectToSAPCommand { get; private set; }
        public DelegateCommand<object> ImportProjectFromSAPCommand { get; private set; }
        public DelegateCommand<object> ExportProjectToFileCommand { get; private set; }
        public DelegateCommand<object> ImportProjectFromFileCommand { get; private set; }
        /// <summary>
        /// Assigned from outside after construction; some members below null-check it and others
        /// read it directly, so it must be set before those are used.
        /// </summary>
        public SapConnectorValidation SapConnectorValidation { get; set; }

        /// <summary>
        /// Resolves both managers, subscribes to the project manager's events, builds the commands
        /// and fills Projects with one model per descriptor in Model.ProjectDescriptors; unlike the
        /// later rebuilds, this includes descriptors not in use, which IsUsed filters out
        /// afterwards.
        /// </summary>
        public ProjectManagerModel(IUnityContainer services, RoleService roleService)
            : base(services)
        {
            this.roleService = roleService;

            Model = services.Resolve<ProjectManager>();
            WorkspaceManager = services.Resolve<WorkspaceManager>();

            #region Wire up Events

            // Runs after the field initializer of allowBobInvoice, so this value replaces it;
            // false is the fallback passed to TryResolve.
            allowBobInvoice = services.TryResolve<bool>("enableNewBobInvoice", false);
         
            // The same handlers are removed in OnTerminating; removing with a fresh delegate works
            // because delegate equality compares target and method.
            Model.ProjectActivated += new ProjectManager.ProjectHandler(OnProjectActivated);
            Model.ProjectsSaved += new ProjectManager.ProjectsSavedHandler(OnProjectsSaved);

            #endregion

            // Each command pairs an action with its Can… predicate; a predicate is re-queried when
            // its CanExecuteChanged is raised, which UpdateUI does for four of these commands and
            // the HasSelectedDocument setter does for SAPConnectionCommand.
            NewProjectWizardCommand = new DelegateCommand<object>(e => this.NewProjectWizard(), e => this.CanNewProjectWizard());
            CloseProjectCommand = new DelegateCommand<object>(e => this.CloseProject(), e => this.CanCloseProject());
            SAPConnectionCommand = new DelegateCommand<object>(e => this.SAPConnection(), e => this.CanSAPConnection());
            AdHocValidationCommand = new DelegateCommand<object>(e => this.AdHocValidation(), e => this.CanAdHocValidation());
            EditProjectSettingsCommand = new DelegateCommand<object>(e => this.EditProjectSettings(), e => this.CanEditProjectSettings());
            DebugCommand = new DelegateCommand<object>(e => this.ShowDebugStuff(), e => this.CanShowDebugStuff());
            ExportProjectToSAPCommand = new DelegateCommand<object>(e => this.ExportProjectToSAP(), e => this.CanExportProjectToSAP());
            ImportProjectFromSAPCommand = new DelegateCommand<object>(e => this.ImportProjectFromSAP(), e => this.CanImportProjectFromSAP());
            ExportProjectToFileCommand = new DelegateCommand<object>(e => this.ExportProjectToFile(), e => this.CanExportProjectToFile());
            ImportProjectFromFileCommand = new DelegateCommand<object>(e => this.ImportProjectFromFile(), e => this.CanImportProjectFromFile());

            var projectModels = new List<ProjectModel>();
            foreach (ProjectDescriptor desc in Model.ProjectDescriptors)
            {
                ProjectModel projectModel = new ProjectModel(Services, this, desc);
                projectModels.Add(projectModel);
            }

            // sortiere die Projektliste nach Namen .
            projectModels.Sort(new PMComparer());

            // The collection is created once here; the methods in this class later clear and
            // refill this same instance rather than replacing it, and models added later are
            // appended without re-sorting.
            Projects = new ObservableCollection<ProjectModel>(projectModels);
        }

        /// <summary>
        /// Detaches from the project manager's events so it stops calling back into this view model
        /// after termination.
        /// </summary>
        protected override void OnTerminating()
        {
            Model.ProjectActivated -= new ProjectManager.ProjectHandler(OnProjectActivated);
            Model.ProjectsSaved -= new ProjectManager.ProjectsSavedHandler(OnProjectsSaved);
            base.OnTerminating();
        }

        /// <summary>
        /// Returns true when name is null (after closing the current project) or when a used model
        /// has exactly that name; Equals is case-sensitive, so "Alpha" does not match "alpha" even
        /// though the list sort ignores case. Returns false with nothing changed if no used model
        /// matches.
        /// </summary>
        public bool SelectProject(string name)
        {
            if (name == null)
            {
                CloseProject();
                return true;
            }

            foreach (ProjectModel tmp in Projects)
            {
                if (name.Equals(tmp.Name) && tmp.IsUsed)
                {
                    // Loads the project on demand the first time it is selected; an already loaded
                    // one is only flagged current.
                    if (tmp.Descriptor.ProjectNotLoaded)
                    {
                        tmp.Open();
                    }
                    tmp.IsCurrent = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same case-sensitive match over used models as SelectProject, but null or empty names
        /// give false and nothing is opened or selected.
        /// </summary>
        public bool IsProjectName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            foreach (ProjectModel tmp in Projects)
            {
                if (name.Equals(tmp.Name) && tmp.IsUsed)
                {
                    return true;
                }
            }
            return false;
        }

        public ObservableCollection<ProjectModel> Projects { get; set; }

        public bool LoginNotCompleted
        {
            get
            {
                // Reads SapConnectorValidation directly, so it must be assigned before this is
                // bound or read.
                return SapConnectorValidation.LoginNotCompleted;
            }
        }

        public bool IsUserMode
        {
            get
            {
                return roleService.CurrentRole == Role.User;
            }
        }

        public ProjectManager Model { get; }

        public WorkspaceManager WorkspaceManager { get; }

        /// <summary>
        /// The ad-hoc model wins because it is never added to Projects; otherwise the first model
        /// flagged IsCurrent is returned, or null if none is.
        /// </summary>
        public ProjectModel CurrentProject
        {
            get
            {
                if (adhocModel != null)
                    return adhocModel;

                foreach (ProjectModel tmp in Projects)
                {
                    if (tmp.IsCurrent)
                    {
                        return tmp;
                    }
                }

                return null;
            }
        }

        public bool HasUsedProjects
        {
            get
            {
                foreach (ProjectModel tmp in Projects)
                {
                    if (tmp.IsUsed)
                        return true;
                }
                return false;
            }
        }

        public int UsedProjectCount
        {
            get
            {
                int count = 0;
                foreach (ProjectModel tmp in Projects)
                {
                    if (tmp.IsUsed)
                        count++;
                }
                return count;
            }
        }

        /// <summary>
        /// True only when the manager has a current project and Projects holds at least one used
        /// and at least one visible model; those two tests scan Projects, so the ad-hoc model alone
        /// does not satisfy them.
        /// </summary>
        public bool HasActiveProject
        {
            get { return Model.CurrentProject != null && HasUsedProjects && HasVisibleProjects; }
        }

        public bool HasVisibleProjects
        {
            get
            {
                foreach (ProjectModel tmp in Projects)
                {
                    if (tmp.IsProjectVisible)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Closes any current project first and aborts if that fails. After the modal wizard, a
        /// returned project not already listed is added, all projects are saved and the new one is
        /// selected by name; if the wizard leaves Project null, only the UI is refreshed.
        /// </summary>
        public void NewProjectWizard()
        {
            if (!CanNewProjectWizard())
                return;

            if (CurrentProject != null)
            {
                if (!CloseProjectInternal())
                    return;
            }

            NewInvoiceProjectWizard wizard = new NewInvoiceProjectWizard(allowBobInvoice) as NewInvoiceProjectWizard;

            wizard.ShowDialog();

            if (wizard.Project != null)
            {
                // FindModel matches by Id among used models, so a wizard result whose Id is
                // already listed is not added a second time.
                if (FindModel(wizard.Project) == null)
                {
                    // add the new project to the list
                    ProjectModel projectModel = new ProjectModel(Services, this, wizard.Project);
                    Projects.Add(projectModel);
                }

                Model.Save();

                SelectProject(wizard.Project.Name);
            }

            UpdateUI();
        }

        /// <summary>
        /// Passed to the new-project wizard; the constructor overwrites this initial value with the
        /// container value.
        /// </summary>
        private bool allowBobInvoice = false;

        public bool CanNewProjectWizard()
        {
            return true;
        }

        public void EditProjectSettings()
        {
            if (!CanEditProjectSettings())
                return;
            System.Windows.Forms.MessageBox.Show("Zappas kann doch gar nicht vorkommen Meldung");
        }

        public bool CanEditProjectSettings()
        {
            return CurrentProject != null;
        }

        public void ExportProjectToSAP()
        {
            if (!CanExportProjectToSAP())
                return;
            
            new SapConfigurationHelper().ExportToSap();
        }

        public bool CanExportProjectToSAP()
        {
            return true;
        }

        public void ExportProjectToFile()
        {
            if (!CanExportProjectToFile())
                return;

            ImportExport imExport = new ImportExport();
            imExport.ExportProjectToFile(null);
        }

        public bool CanExportProjectToFile()
        {
            return true;
        }

        /// <summary>
        /// After the modal import wizard, the list is rebuilt from the singleton's descriptors, the
        /// imported project is re-marked current if it can be found, and everything is saved and
        /// refreshed.
        /// </summary>
        public void ImportProjectFromSAP()
        {
            if (!CanImportProjectFromSAP())
                return;

            ImportProjectWizard wizard = new ImportProjectWizard();

            // modal import dialog
            wizard.ShowDialog();

            // Every existing model is dropped here, including the current one, so current state is
            // re-established below from the imported name.
            Projects.Clear();

            foreach (ProjectDescriptor desc in ProjectManager.Instance.ProjectDescriptors)
            {
                // Projects was just cleared, so FindModel only sees models added earlier in this
                // loop: of two in-use descriptors sharing Id "A", only the first gets a model,
                // while descriptors with an empty Id are always added.
                if (FindModel(desc) == null && desc.IsInUse)
                {
                    // this is true when after import a new application type has been installed.
                    ProjectModel projectModel = new ProjectModel(Services, this, desc);
                    Projects.Add(projectModel);
                }
            }

            // correct the activated application, as it may have changed (happens in export)
            if (wizard.ImportedProjectName != null)
            {
                // Only if the name resolves to a descriptor that has a listed used model is the
                // open project closed and that model flagged current; otherwise the state the
                // import left is kept.
                ProjectDescriptor descrip = ProjectManager.Instance.GetProjectDescriptorByName(wizard.ImportedProjectName);
                if (descrip != null)
                {
                    ProjectModel model = FindModel(descrip);
                    if (model != null)
                    {
                        ProjectManager.Instance.CloseCurrentProject();
                        model.IsCurrent = true;
                    }
                }
            }

            Model.Save();
            UpdateUI();
        }

        public bool CanImportProjectFromSAP()
        {
            return true;
        }

        /// <summary>
        /// Same rebuild, re-selection and save as ImportProjectFromSAP, with the imported name
        /// taken from ImportExport instead of the wizard.
        /// </summary>
        public void ImportProjectFromFile()
        {
            if (!CanImportProjectFromFile())
                return;

            ImportExport imExport = new ImportExport();
            imExport.ImportProjectFromFile();

            Projects.Clear();

            foreach (ProjectDescriptor desc in ProjectManager.Instance.ProjectDescriptors)
            {
                if (FindModel(desc) == null && desc.IsInUse)
                {
                    // this is true when after import a new application type has been installed.
                    ProjectModel projectModel = new ProjectModel(Services, this, desc);
                    Projects.Add(projectModel);
                }
            }

            // correct the activated application, as it may have changed (happens in export)
            if (imExport.ImportedProjectName != null)
            {
                ProjectDescriptor descrip = ProjectManager.Instance.GetProjectDescriptorByName(imExport.ImportedProjectName);
                if (descrip != null)
                {
                    ProjectModel model = FindModel(descrip);
                    if (model != null)
                    {
                        ProjectManager.Instance.CloseCurrentProject();
                        model.IsCurrent = true;
                    }
                }
            }

            Model.Save();
            UpdateUI();
        }

        public bool CanImportProjectFromFile()
        {
            return true;
        }

        public void ShowDebugStuff()
        {
            if (!CanShowDebugStuff())
                return;
        }

        public ProjectDescriptor GetCloudDescriptor(String profileID)
        { 
            ProjectDescriptor prd = null;
            foreach (ProjectModel pr in Projects)
            {
                ApplicationType appType = pr.Strategy.ApplicationType;
            }
            return prd;
        }

        public bool CanShowDebugStuff()
        {
            return true;
        }

        /// <summary>
        /// Ignores CloseProjectInternal's result, so the UI is refreshed whether or not closing
        /// succeeded.
        /// </summary>
        public void CloseProject()
        {
            CloseProjectInternal();
            UpdateUI();
        }

        /// <summary>
        /// Returns false when nothing is current, or when the manager throws while closing, in
        /// which case model flags, application name and ad-hoc state stay as they were. On success
        /// it unflags the current model, clears the application name and drops the ad-hoc model.
        /// </summary>
        public bool CloseProjectInternal()
        {
            if (!CanCloseProject())
                return false;

            if (CurrentProject != null)
            {
                try
                {
                    Model.CloseCurrentProject();
                }
                catch (Exception)
                {
                    return false;
                }
                // CurrentProject is recomputed here; while an ad-hoc session is held it returns
                // the ad-hoc model, so that model is the one unflagged, before adhocModel is
                // cleared below.
                if (CurrentProject != null)
                    CurrentProject.IsCurrent = false;
            }
            Services.Resolve<IApplicationMetaService>().ApplicationName = null;

            adhocModel = null;
            // AdHocSelectedColor depends on adhocModel, so its binding is notified right after the
            // reset.
            SendPropertyChanged("AdHocSelectedColor");

            return true;
        }

        public bool CanCloseProject()
        {
            return CurrentProject != null;
        }

        /// <summary>
        /// ReLogin is evaluated first on every call, even when the role is not User; the body runs
        /// only if it succeeds and the role is User. Unlike the imports, this path neither saves
        /// nor re-selects a project.
        /// </summary>
        public void SAPConnection()
        {
            if (!SapConnectorValidation.ReLogin() || !IsUserMode)
                return;

            try
            {
                // if project is active, close it
                if (ProjectManager.Instance.CurrentProject != null)
                {
                    ProjectManager.Instance.CloseCurrentProject();
                }

                // de-select all projects
                foreach (ProjectDescriptor desc in ProjectManager.Instance.ProjectDescriptors)
                {
                    // Every descriptor is reset so that only those whose IsInUse is true after
                    // GetApplications get a model in the rebuild below.
                    desc.IsInUse = false;
                }

                SapConnectorValidation.GetApplications();

                // remove project models that do not exist anymore
                Projects.Clear();

                // create models for all project descriptors
                foreach (ProjectDescriptor desc in ProjectManager.Instance.ProjectDescriptors)
                {
                    if (desc.IsInUse)
                    {
                        ProjectModel projectModel = new ProjectModel(Services, this, desc);
                        Projects.Add(projectModel);
                    }
                }

                UpdateUI();
            }
            catch (Exception e1)
            {
                string messtxtsap = "Cannot get applications from SAP: " + e1.Message;

                // Any failure in the block ends here; changes made before the throw, such as a
                // closed project, reset IsInUse flags or an already cleared list, are kept and
                // UpdateUI is not called.
                Services.Resolve<IMessageBoxService>().Show(messtxtsap, "Import", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private bool hasSelectedDocument = false;
        /// <summary>
        /// The setter raises CanExecuteChanged on every assignment, even an unchanged value, so
        /// SAPConnectionCommand is re-evaluated against CanSAPConnection.
        /// </summary>
        public bool HasSelectedDocument { get { return hasSelectedDocument; } set { hasSelectedDocument = value; SAPConnectionCommand.RaiseCanExecuteChanged(); } }
        public bool CanSAPConnection()
        {
            return !HasSelectedDocument;
        }

        /// <summary>
        /// Runs the first strategy whose Name equals name exactly against a new Project built from
        /// an empty descriptor; with no match nothing runs.
        /// </summary>
        private void ExecuteAppTypeStrategy(string name)
        {
            foreach (BaseApplicationStrategy apptype in StrategyManager.ApplicationTypeStrategies)
            {
                if (apptype.Name == name)
                {
                    Project proj = new Project(new ProjectDescriptor());

                    apptype.Execute(proj);
                    break;
                }
            }
        }


        /// <summary>
        /// Model of the ad-hoc session; kept outside Projects, set by AdHocValidation and cleared
        /// by a successful CloseProjectInternal, and read by CurrentProject and AdHocSelectedColor.
        /// </summary>
        private ProjectModel adhocModel = null;

        /// <summary>
        /// Closes an active project (aborting if that fails), takes a free descriptor from the
        /// manager and reconfigures its project as an ad-hoc application. It then makes that
        /// descriptor the manager's current project, announces activation and renames the model for
        /// display. UpdateUI is not called, so command availability is not re-queried here.
        /// </summary>
        public void AdHocValidation()
        {
            // if project active, close project
            if (HasActiveProject)
            {
                if (!CloseProjectInternal())
                    return;
            }

            //Get AdHoc descriptor
            ProjectDescriptor apd = ProjectManager.Instance.GetFreeProjectDescriptor();

            Project pr = apd.Project;

            pr.OutputChannels.Clear();
            // The info's ScenarioID and ProfileID feed GetBobApplication below, and its
            // ApplicationName becomes the descriptor name.
            ApplicationInfoSAP appinfo = new ApplicationInfoSAP(null, "AdHocApplication", "", "", "", 0, ApplicationType.adhoc);

            apd.Info = appinfo;
            apd.Name = appinfo.ApplicationName;

            pr.OutputChannels.Clear();
            // The returned application's output channel becomes the project's only channel and the
            // application becomes its strategy, whose adhoc type OpenEnabled checks.
            BobApplicationBase app = ProjectManager.Instance.GetBobApplication(appinfo.ScenarioID, null, 0, 0, appinfo.ProfileID);
            app.ApplicationType = ApplicationType.adhoc;
            pr.OutputChannels.Add(app.outputChannel);
            pr.ApplicationStrategy = app;

            ProjectModel projectModel = new ProjectModel(Services, this, apd);
            // Assigned before activation is announced, so CurrentProject already returns the
            // ad-hoc model to anything reacting to the event.
            adhocModel = projectModel;
            ProjectManager.Instance.CurrentProject = apd;
            ProjectManager.Instance.OnProjectActivated(new ProjectEventArgs(apd));
            IApplicationMetaService ameta = Services.Resolve<IApplicationMetaService>();

            // ApplicationName is set directly from the renamed model because the ad-hoc model is
            // not in Projects, where OnProjectActivated looks it up.
            projectModel.Name = "Workplace Validation";
            ameta.ApplicationName = projectModel.Name;
            projectModel.SendPropertyChanged("IsCurrent");


            // Notifies bindings that depend on the ad-hoc state by name.
            SendPropertyChanged("CurrentProject");
            SendPropertyChanged("ViewPolling");
            SendPropertyChanged("IsWaitingForData");

            SendPropertyChanged("AdHocSelectedColor");
            SendPropertyChanged("OpenEnabled");
        }

        // keep the background color 
        public SolidColorBrush AdHocSelectedColor
        {
            get
            {
                // Builds a new brush on each read: LightBlue while an ad-hoc session is held,
                // Transparent otherwise; both places that change adhocModel raise this property's
                // change.
                SolidColorBrush bcolor = new SolidColorBrush(Colors.Transparent);
                if (adhocModel != null)
                {
                    bcolor = new SolidColorBrush(Colors.LightBlue);
                }
                return bcolor;
            }
        }

        public bool OpenEnabled
        {
            get
            {
                // False only while the manager's current project has the adhoc application type,
                // so opening is blocked during ad-hoc validation; with no current project it is
                // true.
                bool enable = true;
                if (ProjectManager.Instance.CurrentProject != null)
                {
                    if (ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ApplicationType == ApplicationType.adhoc)
                    {
                        enable = false;
                    }
                }
                return enable;
            }
        }

        public bool CanAdHocValidation()
        {
            // Yields false while SapConnectorValidation is unassigned, so the command can be
            // created and queried before it is set.
            if (SapConnectorValidation != null && SapConnectorValidation.AdHocInstalled)
            {
                return true;
            }
            return false;
        }

        private ProjectModel FindNextFreeModel()
        {
            foreach (ProjectModel tmp in Projects)
            {
                if (!tmp.IsUsed)
                    return tmp;
            }
            return null;
        }

        /// <summary>
        /// Matches by Id among used models only; a null descriptor or one with a null or empty Id
        /// never matches, so such descriptors are never treated as already listed.
        /// </summary>
        private ProjectModel FindModel(ProjectDescriptor desc)
        {
            if (desc == null)
                return null;

            foreach (ProjectModel tmp in Projects)
            {
                if (tmp.IsUsed && !String.IsNullOrEmpty(desc.Id) && desc.Id.Equals(tmp.Id))
                {
                    return tmp;
                }
            }
            return null;
        }

        /// <summary>
        /// Makes the first used, non-current model other than currentProject current and stops.
        /// Example: with A passed in, B unused and C used, C becomes current; if no model
        /// qualifies, the manager's current project is closed.
        /// </summary>
        internal void ActivateProject(ProjectModel currentProject)
        {
            foreach (ProjectModel tmp in Projects)
            {
                if (currentProject != null && currentProject.Equals(tmp))
                    continue;

                if (!tmp.IsCurrent && tmp.IsUsed)
                {
                    tmp.IsCurrent = true;
                    UpdateUI();
                    return;
                }
            }
            Model.CloseCurrentProject();
            UpdateUI();
        }

        /// <summary>
        /// Derived properties here have no change tracking of their own, so this raises
        /// CanExecuteChanged on four commands and notifies each by name, then passes false to every
        /// listed model's UpdateUI.
        /// </summary>
        public void UpdateUI()
        {
            NewProjectWizardCommand.RaiseCanExecuteChanged();
            CloseProjectCommand.RaiseCanExecuteChanged();
            EditProjectSettingsCommand.RaiseCanExecuteChanged();
            AdHocValidationCommand.RaiseCanExecuteChanged();

            SendPropertyChanged("NewProjectWizardCommand");
            SendPropertyChanged("CloseProjectCommand");
            SendPropertyChanged("AdHocValidationCommand");

            SendPropertyChanged("HasUsedProjects");
            SendPropertyChanged("HasVisibleProjects");
            SendPropertyChanged("HasActiveProject");
            SendPropertyChanged("UsedProjectCount");
            
            SendPropertyChanged("Projects");
            SendPropertyChanged("DocCount");
            SendPropertyChanged("AppType");
            SendPropertyChanged("OpenEnabled");
            foreach (ProjectModel pr in Projects)
            {
                pr.UpdateUI(false);
            }
        }
        #region Event handling - Invoked by project manager
        /// <summary>
        /// Shows the name of the used listed model whose Id matches the activated descriptor, or
        /// clears the name when none matches.
        /// </summary>
        private void OnProjectActivated(object sender, ProjectEventArgs e)
        {
            IApplicationMetaService ameta = Services.Resolve<IApplicationMetaService>();
            ProjectModel projectModel = FindModel(e.ProjectDescriptor);
            if (projectModel != null)
            {
                ameta.ApplicationName = projectModel.Name;
            }
            else
            {
                ameta.ApplicationName = null;
            }

            UpdateUI();
        }

        /// <summary>
        /// Does nothing without a current project; otherwise re-publishes its name, which may be
        /// the ad-hoc model's, and refreshes.
        /// </summary>
        private void OnProjectsSaved(object sender, ProjectsEventArgs e)
        {
            if (CurrentProject == null)
                return;

            Services.Resolve<IApplicationMetaService>().ApplicationName = CurrentProject.Name;

            UpdateUI();
        }
        #endregion

        public string ApplicationImage
        {
            get
            {
                // Reads the role from Model, not from roleService as IsUserMode does; User gets
                // the first icon, every other role the second.
                if (Model.Role == Role.User) 
                    return "pack://application:,,,/Lorvidex.DalmeVia.Advanced.Infrastructure.ResourceCabinet;component/32/app_icc_validate32_b24_t_tb1.png";
                else 
                    return "pack://application:,,,/Lorvidex.DalmeVia.Advanced.Infrastructure.ResourceCabinet;component/32/app_icc_customize32_b24_t_tb1.png";
            }
        }

        /// <summary>
        /// Does nothing while SapConnectorValidation is unassigned; otherwise refreshes its counts,
        /// then notifies DocCount on every listed model.
        /// </summary>
        public void RefreshDocCount()
        {
            if(SapConnectorValidation != null)
            {
                SapConnectorValidation.RefreshActivitiesCount();

                foreach (ProjectModel pr in Projects)
                {
                    pr.SendPropertyChanged("DocCount");
                }
            }
        }

        /// <summary>
        /// Starts the keep-alive call on a new thread so the caller is not blocked; it starts only
        /// with a non-empty regid and CheckDocAliveApi set, and the lambda reads regid again when
        /// the thread runs.
        /// </summary>
        public void KeepDocumentAlive()
        {
            if (SapConnectorValidation != null)
            {
                if(!string.IsNullOrEmpty(SapConnectorValidation.regid) && SapConnectorValidation.CheckDocAliveApi)
                {
                    Thread mythread = new Thread(() =>
                    {
                        SapConnectorValidation.KeepDocumentAlive(SapConnectorValidation.regid, "");
                    });
                    mythread.Start();
                }
            }
        }
    }
    
}

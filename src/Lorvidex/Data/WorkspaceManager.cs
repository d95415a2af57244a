/*
 * Coordinates the shell's workspaces: WorkspaceManager registers itself in the Unity container,
 * listens for role changes, and on each one tears down and rebuilds its workspace list from the
 * container. Rebuilt workspaces are registered under their full type name, which is the key
 * SetActiveItem looks up by name or by Type. Assigning ActiveWorkspace hides the old workspace,
 * shows the new one, raises ActiveItemChanged, sends IsActive notifications for both and passes
 * the new value to every WorkspaceGroup. Workspace is the abstract base for each screen; its
 * IsActive reads and writes through the manager it resolves from the container.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Lorvidex.Properties;
using Lorvidex.Services;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;

namespace Lorvidex.Data
{
    /// <summary>
    /// WorkspaceManager
    /// </summary>
    public class WorkspaceManager : ViewModel
    {
        /// <summary>
        /// Workspaces
        /// </summary>
        public ObservableCollection<Workspace> Workspaces { get; }

        /// <summary>
        /// WorkspaceGroups
        /// </summary>
        public ObservableCollection<WorkspaceGroup> WorkspaceGroups { get; }

        /// <summary>
        /// WorkspaceSwitcher
        /// </summary>
        public WorkspaceSwitcher WorkspaceSwitcher => Services.Resolve<WorkspaceSwitcher>();

        /// <summary>
        /// View model for the active workspace.
        /// </summary>
        public Workspace ActiveWorkspace
        {
            get => selectedWorkspace;
            set
            {
                // The old value is captured before the field is overwritten so it can still be
                // hidden and reported. Assigning the current workspace again gives old == new, so
                // the same workspace is hidden, shown again and reported as both old and new.
                var oldWorkspace = selectedWorkspace;
                selectedWorkspace = value;
                if (oldWorkspace != null)
                {
                    oldWorkspace.Hide();
                }

                if (selectedWorkspace != null)
                {
                    selectedWorkspace.Show();
                }

                // With no subscribers the event field is null, so it is skipped.
                if (ActiveItemChanged != null)
                {
                    ActiveItemChanged(this, new ActiveItemChangedEventArgs(oldWorkspace, selectedWorkspace));
                }

                // These notifications come after the field changed, so a binding that re-reads
                // IsActive compares against the new ActiveWorkspace and gets the new state.
                if (oldWorkspace != null)
                {
                    oldWorkspace.SendPropertyChanged("IsActive");
                }

                if (selectedWorkspace != null)
                {
                    selectedWorkspace.SendPropertyChanged("IsActive");
                }

                SendPropertyChanged("ActiveWorkspace");

                // Every group is told, even when value is null.
                foreach (var workspaceGroup in WorkspaceGroups)
                {
                    workspaceGroup.SetActiveWorkspace(value);
                }

            }
        }

        /// <summary>
        /// CanSetActiveItem
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool CanSetActiveItem(string name)
        {
            // The name is a container registration name, which RefreshWorkspaces sets to the
            // workspace's full type name; a null result makes the command unavailable.
            var workspace = Services.TryResolve<Workspace>(name, null);
            if (workspace == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// SetActiveItem
        /// </summary>
        /// <param name="name"></param>
        public void SetActiveItem(string name)
        {
            // An unregistered name is ignored and the current selection is kept.
            var workspace = Services.TryResolve<Workspace>(name, null);
            if (workspace != null)
            {
                ActiveWorkspace = workspace;
            }
        }

        /// <summary>
        /// SetActiveItem
        /// </summary>
        /// <param name="type"></param>
        public void SetActiveItem(Type type)
        {
            // Uses the same full-type-name key as the string overload; a null type throws
            // NullReferenceException here.
            var workspace = Services.TryResolve<Workspace>(type.FullName, null);
            if (workspace != null)
            {
                ActiveWorkspace = workspace;
            }
        }

        /// <summary>
        /// CanSetFocus
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public bool CanSetFocus(object arg)
        {
            // Focus can only be set when some workspace is active.
            if (ActiveWorkspace == null) { return false; }
            return true;
        }

        /// <summary>
        /// SetFocus
        /// </summary>
        /// <param name="arg"></param>
        public void SetFocus(object arg)
        {
            // Direct callers get the same guard as the command path.
            if (!CanSetFocus(arg)) { return; }
            if (ActiveWorkspace != null)
            {
                ActiveWorkspace.SetFocus();
            }
        }

        /// <summary>
        /// SetActiveItem
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void SetActiveItem<T>() { SetActiveItem(typeof(T)); }

        /// <summary>
        /// ActiveItemChanged
        /// </summary>
        public event EventHandler<ActiveItemChangedEventArgs> ActiveItemChanged;

        /// <summary>
        /// SetActiveItemCommand
        /// </summary>
        public DelegateCommand<string> SetActiveItemCommand { get; internal set; }

        /// <summary>
        /// SetFocusCommand
        /// </summary>
        public DelegateCommand<object> SetFocusCommand { get; internal set; }


        /// <summary>
        /// Backing field for ActiveWorkspace; only the ActiveWorkspace setter writes it.
        /// </summary>
        private Workspace selectedWorkspace;
        private readonly IRoleService roleService;
        public ShellApplication shellApplication;
        /// <summary>
        /// True until the first role change, which picks the start workspace.
        /// </summary>
        private bool onBoot = true;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="services"></param>
        /// <param name="shellApplication"></param>
        public WorkspaceManager(IUnityContainer services, ShellApplication shellApplication) : base(services, shellApplication)
        {
            Logger.Log(string.Format("{0} creating", this.GetType().FullName), Microsoft.Practices.Composite.Logging.Category.Debug, Microsoft.Practices.Composite.Logging.Priority.None);
            this.shellApplication = shellApplication;
            // Registered before the role service is resolved and the handler attached, so code
            // that resolves WorkspaceManager, such as Workspace.IsActive, finds this instance.
            Services.RegisterInstance<WorkspaceManager>(this);
            roleService = Services.Resolve<IRoleService>();
            // Role changes drive every rebuild of the workspace list; OnTerminating removes this
            // handler.
            roleService.CurrentRoleChanged += OnCurrentRoleChanged;

            SetActiveItemCommand = new DelegateCommand<string>(this.SetActiveItem, this.CanSetActiveItem);
            SetFocusCommand = new DelegateCommand<object>(this.SetFocus, this.CanSetFocus);
            // If the main window does not exist yet, no Ctrl+F9 binding is added.
            if (Application.Current.MainWindow != null)
            {
                // Ctrl+F9 anywhere in the main window runs SetFocusCommand, which forwards focus
                // to the active workspace.
                Application.Current.MainWindow.InputBindings.Add(new KeyBinding(this.SetFocusCommand, new KeyGesture(Key.F9, ModifierKeys.Control)));
            }

            Workspaces = new ObservableCollection<Workspace>();
            WorkspaceGroups = new ObservableCollection<WorkspaceGroup>();
            Services.RegisterInstance<WorkspaceManager>(this);
            // Construction hooks run only after both collections exist, and the state becomes
            // Loaded after they finish.
            ConstructionStrategy.DoConstruction(this);
            State = ViewModelState.Loaded;
            Logger.Log(string.Format("{0} created", this.GetType().FullName), Microsoft.Practices.Composite.Logging.Category.Debug, Microsoft.Practices.Composite.Logging.Priority.None);
        }

        /// <summary>
        /// Startup
        /// </summary>
        public void Startup()
        {
            // Reading the property resolves WorkspaceSwitcher from the container; the result is
            // not kept.
            var switcher = this.WorkspaceSwitcher;
        }

        /// <summary>
        /// RefreshWorkspaces
        /// </summary>
        public void RefreshWorkspaces()
        {
            // Old workspaces are terminated before the list is cleared, so none is left running
            // after the rebuild.
            foreach (var w in Workspaces)
            {
                w.Terminate();
            }

            Workspaces.Clear();
            // Each resolved workspace is registered under its concrete type and, as a named
            // Workspace, under its full type name. Those names are what SetActiveItem and
            // OnCurrentRoleChanged use to find the current instance.
            var workspaces = Services.ResolveAll<Workspace>();
            foreach (var workspace in workspaces)
            {
                Services.RegisterInstance(workspace.GetType(), workspace);
                Services.RegisterInstance<Workspace>(workspace.GetType().FullName, workspace);
                Workspaces.Add(workspace);
            }

            // Run is called in a separate pass, after every workspace has been registered and
            // added to the collection.
            foreach (var w in Workspaces)
            {
                w.Run();
            }
        }

        /// <summary>
        /// OnActivated
        /// </summary>
        protected override void OnActivated()
        {
            // Base activation runs only while the manager is not yet ready.
            if (IsReady) { return; }
            base.OnActivated();
        }

        /// <summary>
        /// OnTerminating
        /// </summary>
        protected override void OnTerminating()
        {
            // Workspaces are terminated and the handler detached first, so a later role change
            // cannot rebuild the list during teardown.
            foreach (var w in Workspaces)
            {
                w.Terminate();
            }
            roleService.CurrentRoleChanged -= OnCurrentRoleChanged;
            Logger.Log(string.Format("{0} terminating", this.GetType().FullName), Microsoft.Practices.Composite.Logging.Category.Debug, Microsoft.Practices.Composite.Logging.Priority.None);
            base.OnTerminating();
            // Construction-strategy teardown runs after the base class has terminated.
            ConstructionStrategy.DoTerminating(this);
            Logger.Log(string.Format("{0} terminated", this.GetType().FullName), Microsoft.Practices.Composite.Logging.Category.Debug, Microsoft.Practices.Composite.Logging.Priority.None);
        }

        /// <summary>
        /// Raised by the role service. Every role change tears down and rebuilds the workspace
        /// list, but the initial selection is made only on the first call. Later role changes select
        /// the rebuilt workspace of the previously chosen type, or clear the selection if none exists.
        /// </summary>
        private void OnCurrentRoleChanged(object sender, EventArgs e)
        {
            // Remake list of workspaces
            RefreshWorkspaces();

            // Make a selection
            if (onBoot)
            {
                // Cleared before selecting, so every later role change takes the branch that keeps
                // the previous choice.
                onBoot = false;
                // The start workspace depends on IsIccUser; if that type name is not registered,
                // nothing is selected.
                if (shellApplication.IsIccUser)
                {
                    SetActiveItem("Lorvidex.Data.HomeWorkspace");
                }
                else
                {
                    SetActiveItem("Lorvidex.Data.Server.LogsWorkspace");
                }
            }
            else if (selectedWorkspace != null)
            {
                // previous is the instance RefreshWorkspaces just terminated; looking it up by
                // type selects the rebuilt instance of that type if one is registered.
                var previous = selectedWorkspace;
                SetActiveItem(previous.GetType());
                // If the lookup failed, selectedWorkspace still holds the old instance, which is
                // no longer in Workspaces, so the selection is cleared. If the container handed
                // back the same object and it is still listed, it stays selected.
                if (selectedWorkspace == previous && !Workspaces.Contains(previous))
                {
                    ActiveWorkspace = null;
                }
            }
        }

        /// <summary>
        /// Forces the active tab of the right side in the home screen to a match with the given WorkspaceGroupID.
        /// </summary>
        /// <param name="id">ID of the tab you wish to be active</param>
        public void SetActiveTab(WorkspaceGroupID id)
        {
            // Only the first group with a matching ID is selected; other groups are not changed
            // here.
            foreach (WorkspaceGroup workspaceGroup in WorkspaceGroups)
            {
                if(workspaceGroup.ID == id)
                {
                    workspaceGroup.IsSelected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the current active tab of the right side in the home screen.
        /// </summary>
        /// <returns>ID of current active tab</returns>
        public WorkspaceGroupID GetActiveTab()
        {
            // Returns the first selected group's ID; with no groups or none selected, General is
            // returned.
            foreach (WorkspaceGroup workspaceGroup in WorkspaceGroups)
            {
                if( workspaceGroup.IsSelected )
                {
                    return workspaceGroup.ID;
                }
            }
            return WorkspaceGroupID.General;
        }

        /// <summary>
        /// Read-only pass-throughs that expose resource strings for binding.
        /// </summary>
        public string ApplicationNotFoundText
        {
            get
            {
                return Lorvidex.Properties.Resources.ApplicationNotFound;
            }
        }

        public string ApplicationNotFoundTitle
        {
            get
            {
                return Lorvidex.Properties.Resources.OpenApplication;
            }
        }

        public string WorklistText
        {
            get
            {
                return Lorvidex.Properties.Resources.WorklistText;
            }
        }
    }

    /// <summary>
    /// Workspace
    /// </summary>
    public abstract class Workspace : ViewModel
    {
        /// <summary>
        /// UIManager
        /// </summary>
        public UIManager UIManager { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="services"></param>
        /// <param name="parent"></param>
        public Workspace(IUnityContainer services, ViewModel parent) : base(services, parent)
        {
            // Each workspace owns its own UIManager, built from the same container.
            UIManager = new UIManager(services);
        }

        /// <summary>
        /// Id
        /// </summary>
        public abstract string Id { get; }

        /// <summary>
        /// Returns true if the given string equals the Id, ignoring case.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public bool IdEquals(string s)
        {
            // The comparison is culture-sensitive; two nulls compare equal, and a null against a
            // non-null Id does not.
            return string.Equals(Id, s, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// IsActive
        /// </summary>
        public bool IsActive
        {
            get
            {
                // The manager is resolved on every read, so it must already be registered in the
                // container.
                var workspaceManager = Services.Resolve<WorkspaceManager>();
                var isActive = this == workspaceManager.ActiveWorkspace;
                return isActive;
            }
            set
            {
                // The assigned value is not read: any assignment makes this workspace the active
                // one.
                var workspaceManager = Services.Resolve<WorkspaceManager>();
                workspaceManager.ActiveWorkspace = this;
            }
        }

        /// <summary>
        /// Caption
        /// </summary>
        public abstract string Caption { get; }

        /// <summary>
        /// ToolbarIcon
        /// </summary>
        public virtual ImageSource ToolbarIcon
        {
            get
            {
                // A new BitmapImage is built from a fixed pack URI on every read; subclasses
                // override this property to supply their own icon.
                var image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri(@"pack://application:,,,/Lorvidex.DalmeVia.Advanced.Infrastructure.ResourceCabinet;component/48/project_selection.png");                
                image.EndInit();
                return image;
            }
        }

        /// <summary>
        /// Run
        /// </summary>
        public virtual void Run()
        {
        }

        /// <summary>
        /// Show
        /// </summary>
        public virtual void Show()
        {
        }

        /// <summary>
        /// Hide
        /// </summary>
        public virtual void Hide()
        {
        }

        /// <summary>
        /// SetFocus
        /// </summary>
        public virtual void SetFocus()
        {
        }

        /// <summary>
        /// ContentRegion
        /// </summary>
        public IRegion ContentRegion
        {
            get
            {
                // Returns null when no region manager resolves or no region named "MainContent"
                // exists.
                IRegion region = null;
                var regionManager = Services.Resolve<IRegionManager>();
                if (regionManager != null)
                {
                    regionManager.Regions.TryGetValue("MainContent", out region);
                }
                return region;
            }
        }
    }

    /// <summary>
    /// Resolved from the container by WorkspaceManager; both methods are empty virtual hooks for
    /// subclasses.
    /// </summary>
    public class WorkspaceSwitcher
    {
        public virtual void ActivateDataEntry()
        {

        }

        public virtual void ActiveStartScreen()
        {

        }
    }

    /// <summary>
    /// WorkspaceGroupID
    /// </summary>
    public enum WorkspaceGroupID
    {
        /// <summary>
        /// General
        /// </summary>
        General = 0,
        /// <summary>
        /// Application
        /// </summary>
        Application = 1
    }
}

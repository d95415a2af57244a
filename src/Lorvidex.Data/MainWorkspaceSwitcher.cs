/*
 * Remembers the last data-entry workspace the user left, and chooses a project and start workspace
 * when the role or active project changes. The constructor subscribes to three events:
 * active-workspace changes, role changes and project activation. The finalizer unsubscribes them.
 * When the active item changes, the workspace being left is cached if it is the fields or
 * documents workspace registered in the container; ActivateDataEntry switches back to it. On a
 * role change with a current role, a project is selected once, either from the
 * "System.UseApplication" container entry or from the single project marked as used. Project
 * activation then shows either the home workspace or the fields workspace.
 */
using System;
using Lorvidex.Services;
using Microsoft.Practices.Unity;
using DalmeVia.Common;

namespace Lorvidex.Data
{
    public class MainWorkspaceSwitcher : WorkspaceSwitcher
    {
        #region Members
        /// <summary>
        /// Last data-entry workspace that was left. It stays null until one has been left, and
        /// ActivateDataEntry reads it.
        /// </summary>
        Workspace lastWorkspace;
        ShellApplication application;
        private readonly IRoleService roleService;

        private ProjectManagerModel projectManager;
        /// <summary>
        /// Set at the end of OnCurrentRoleChanged, so project auto-selection runs at most once.
        /// </summary>
        private bool useApplicationProcessed = false;
        #endregion

        #region Constructor/Destructor
        public MainWorkspaceSwitcher(ShellApplication application, ProjectManagerModel projectManager, IRoleService roleService)
        {
            this.application = application;
            this.roleService = roleService;
            this.projectManager = projectManager;
            // These subscriptions are removed only in the finalizer below.
            application.WorkspaceManager.ActiveItemChanged += OnActiveItemChanged;
            this.roleService.CurrentRoleChanged += OnCurrentRoleChanged;
            this.projectManager.Model.ProjectActivated += OnProjectActivated;
        }

        ~MainWorkspaceSwitcher()
        {
            if (application != null && application.WorkspaceManager != null)
            {
                application.WorkspaceManager.ActiveItemChanged -= OnActiveItemChanged;
            }

            if (roleService != null)
            {
                roleService.CurrentRoleChanged -= OnCurrentRoleChanged;
            }

            if (projectManager != null && projectManager.Model != null)
            {
                projectManager.Model.ProjectActivated -= OnProjectActivated;
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// The application's container; IsDataEntry and OnCurrentRoleChanged resolve named entries
        /// from it.
        /// </summary>
        public IUnityContainer Services { get { return application.Services; } }
        #endregion

        #region Event handler
        private void OnActiveItemChanged(object sender, ActiveItemChangedEventArgs e)
        {
            // Caches the outgoing workspace rather than the new one, so ActivateDataEntry can
            // return to where the user was.
            CacheDataEntryItem(e.OldWorkspace);
        }

        private void OnCurrentRoleChanged(object sender, EventArgs e)
        {
            if (roleService.HasCurrentRole && useApplicationProcessed == false)
            {
                // The return below skips the flag assignment at the end, so after a cancelled
                // login a later role change tries the selection again.
                if (roleService.CurrentRole == Role.Anonymous && projectManager.LoginNotCompleted == true)
                {
                    // the Dialog for login is not accepted by the user.
                    return;
                }

                // Falls back to an empty string when no such entry is registered, which leads to
                // the IsUsed scan below.
                var useApplication = this.Services.TryResolve<string>("System.UseApplication", string.Empty);
                if (string.IsNullOrEmpty(useApplication) == false)
                {
                    var useApplications = useApplication.Split('\t');
                    // The whole entry string is passed to SelectProject; if it fails, the warning
                    // text is formatted with that same string.
                    if (!projectManager.SelectProject(useApplication))
                    {
                        var applicationNotFoundText = string.Format(projectManager.WorkspaceManager.ApplicationNotFoundText, useApplication);
                        var applicationNotFoundTitle = projectManager.WorkspaceManager.ApplicationNotFoundTitle;
                        System.Windows.Forms.MessageBox.Show(applicationNotFoundText, applicationNotFoundTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    // Selects a project only when exactly one is marked IsUsed. For example, with
                    // A (used), B and C (used), A is picked, then reset to "" at C, and nothing is
                    // selected.
                    useApplication = "";
                    foreach (ProjectModel project in projectManager.Projects)
                    {
                        if (project.IsUsed && useApplication == "")
                        {
                            // einziger Project ist auf UsedOn
                            useApplication = project.Name;
                        } else if (project.IsUsed)
                        {
                            // es gibt mehr als ein UsedOn Project
                            useApplication = "";
                            break;
                        }
                    }
                    // Unlike the explicit entry above, a failed selection here shows no warning.
                    if (useApplication.Length > 0)
                    {
                        projectManager.SelectProject(useApplication);
                    }

                }
            }

            // Also reached when there is no current role, so such an event still uses up the
            // one-time selection.
            useApplicationProcessed = true;
        }

        private void OnProjectActivated(object sender, ProjectEventArgs e)
        {
            // No current project falls back to the home workspace; otherwise the fields workspace
            // is shown.
            if (projectManager.CurrentProject == null)
            {
                application.WorkspaceManager.SetActiveItem<HomeWorkspace>();
            }
            else
            {
                this.ActivateICCStartScreen();
            }
        }
        #endregion

        #region WorkspaceSwitcher Methods
        public override void ActivateDataEntry()
        {
            // Does nothing until a data-entry workspace has been left at least once.
            if (lastWorkspace != null)
            {
                application.WorkspaceManager.ActiveWorkspace = lastWorkspace;
            }
        }

        public override void ActiveStartScreen()
        {
            
        }

        public void ActivateICCStartScreen()
        {
            application.WorkspaceManager.SetActiveItem<FieldsWorkspace>();
        }
        #endregion

        #region Private Methods
        bool IsDataEntry(Workspace item)
        {
            if (item == null)
            {
                return false;
            }

            // Compares by reference against the instances resolved under these two names, so only
            // those exact instances count as data entry.
            if (item == Services.TryResolve<Workspace>("Lorvidex.Data.FieldsWorkspace")
                || item == Services.TryResolve<Workspace>("Lorvidex.Data.DocumentsWorkspace"))

                return true;

            return false;
        }

        void CacheDataEntryItem(Workspace item)
        {
            if (item == null)
            {
                return;
            }

            // Other workspaces leave the cache unchanged. Going from Fields to Home to Cluster
            // still returns to Fields.
            if (IsDataEntry(item))
            {
                lastWorkspace = item;
            }
        }


        #endregion
    }
}

/*
 * Holds the current user and current role as a bindable view model and lets subscribers veto a
 * role switch before it is applied. Construction hands the instance to the base construction
 * strategy and queues PrepareService. When the internal system user is configured, PrepareService
 * assigns the project's role as current user on the dispatcher, and that assignment drives the
 * CurrentRole setter and its events. A few per-role settings are kept as plain fields, and only
 * SAPValiInCust announces its changes.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

using Microsoft.Practices.Unity;

using Lorvidex.Data;

namespace Lorvidex.Services
{
    public class RoleService: ViewModel, INotifyPropertyChanged, IRoleService
    {
        #region public events

        public event EventHandler<EventArgs> CurrentRoleChanged;
        public event EventHandler<CurrentRoleChangingEventArgs> CurrentRoleChanging;
        public event EventHandler<EventArgs> RolePropertiesChanged;

        #endregion

        #region private fields
        private string errorMessage;
        private DalmeVia.Common.Role currentRole;
        private DalmeVia.Common.Role currentUser;
        private bool hasCurrentRole = false;
        #endregion

        #region constructors

        public RoleService(IUnityContainer services)
            : base(services, null)
        {
            base.ConstructionStrategy.DoConstruction(this);
            // PrepareService does not run inline here; it is queued through the strategy, so
            // callers may see no current user right after construction.
            base.ConstructionStrategy.QueueUserWorkItem(PrepareService);
        }

        #endregion

        #region properties

        /// <summary>
        /// Gibt an ob Process Flow aktiv ist.
        /// </summary>
        public bool UseFlow
        {
            get
            {
                // Resolved on every read, not cached; PrepareService raises PropertyChanged for
                // this property after connecting, so bindings read it again.
                return Services.TryResolve<bool>("System.UseFlow", true);
            }
        }

        /// <summary>
        /// Gets or sets the current role.
        /// If a CurrentRoleChanging handler cancels the change, the CurrentRole property keeps the previous value.
        /// </summary>
        public DalmeVia.Common.Role CurrentRole
        {
            get { return currentRole; }
            set
            {
                // Set before the changing event is raised, so HasCurrentRole becomes true even
                // when a handler cancels the switch.
                hasCurrentRole = true;
                if (CurrentRoleChanging != null)
                {
                    CurrentRoleChangingEventArgs args = new CurrentRoleChangingEventArgs(currentRole, value);
                    CurrentRoleChanging(this, args);
                    if (args.Cancel)
                    {
                        // A binding may already show the rejected value; raising the notification
                        // again at ApplicationIdle on the calling thread's dispatcher makes
                        // listeners read back the role that was kept.
                        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new ThreadStart(() =>
                        {
                            SendPropertyChanged("CurrentRole");
                        }));
                        return;
                    }
                }
                // The field changes first, then PropertyChanged is raised, then
                // CurrentRoleChanged, so handlers of either event see the new value.
                currentRole = value;
                SendPropertyChanged("CurrentRole");
                if (CurrentRoleChanged != null)
                    CurrentRoleChanged(this, EventArgs.Empty);
            }
        }

        public DalmeVia.Common.Role CurrentUser
        {
            get { return currentUser; }
            internal set
            {
                HasCurrentUser = true;
                currentUser = value;

                // This goes through the CurrentRole setter, so a CurrentRoleChanging handler can
                // cancel it; CurrentUser is then set while CurrentRole keeps the earlier role.
                CurrentRole = currentUser;

                SendPropertyChanged("CurrentUser");
                SendPropertyChanged("HasCurrentUser");
            }
        }

        public bool HasCurrentUser { get; private set; }

        public bool HasCurrentRole { get { return hasCurrentRole; } }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage
        {
            get { return errorMessage; }
            internal set
            {
                errorMessage = value;
                SendPropertyChanged("ErrorMessage");
            }
        }

        protected void PrepareService(object state)
        {
            string method = "PrepareService";

            bool registerCurrentUserAsAdmin = Services.TryResolve<bool>("UserManagement.RegisterCurrentUserAsAdmin", false);

            bool useInternalUser = Services.TryResolve<bool>("UserManagement.UseInternalSystemUser", false);
            // When this flag resolves false, the method ends without setting a user or a state.
            if (useInternalUser)
            {
                LogDebug(method, "Use internal user. Ignores flow connection!");
                // The user and the state are assigned through the dispatcher at ContextIdle rather
                // than directly in this method, so the CurrentRole events and property
                // notifications are raised there.
                base.ConstructionStrategy.BeginInvoke(Dispatcher, DispatcherPriority.ContextIdle, new ThreadStart(() =>
                {
                    CurrentUser = DalmeVia.Common.ProjectManager.Instance.Role;
                    State = ViewModelState.Connected;
                    SendPropertyChanged("UseFlow");
                }));
                return;
            }
        }

        #endregion

        #region Properties

        private bool sapValiInCust;
        private bool clickToSubmit;
        private int tabKey;
        private bool deactivatePolling;


        /// <summary>
        /// Gets or Sets ClickToSubmit.
        /// </summary>
        public bool ClickToSubmit
        {
            get { return clickToSubmit; }
            set { clickToSubmit = value; }
        }


        public int TabKey
        {
            get { return tabKey; }
            set { tabKey = value; }
        }

        public bool SAPValiInCust
        {
            get
            {
                return sapValiInCust;
            }
            set
            {
                // Unlike the other three settings, this one raises RolePropertiesChanged, and only
                // when the value actually differs.
                if (sapValiInCust != value)
                {
                    sapValiInCust = value;
                    if (RolePropertiesChanged != null)
                        RolePropertiesChanged(this, new EventArgs());
                }
            }
        }

        public bool DeactivatePolling
        {
            get { return deactivatePolling; }
            set { deactivatePolling = value; }
        }
        #endregion

        #region private methods
        private bool NoUserIsAdmin()
        {
            return false;
        }

        private void LogDebug(string method, string message)
        {
            // Example: "Lorvidex.Services.RoleService::PrepareService: Use internal user. Ignores
            // flow connection!".
            string text = string.Format("{0}::{1}: {2}", this.GetType().FullName, method, message);
            Logger.Log(text, Microsoft.Practices.Composite.Logging.Category.Debug, Microsoft.Practices.Composite.Logging.Priority.None);
        }

        #endregion
    }
}

/*
 * Root view model of the shell. The constructor builds the service, workspace and aspect managers
 * on the shared container, copies persisted user settings into the role service, subscribes to
 * role changes, creates the commands and runs the construction strategy. Startup is a separate
 * step: it collects and starts client modules, then the workspace manager, then the aspects. The
 * role flags are derived either from RoleService.CurrentRole or from ProjectManager.Instance.Role,
 * and are re-announced when the role changes. Termination tears down the strategy, aspects,
 * project manager and modules, and finally unsubscribes from role changes.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using Lorvidex.Aspects;
using Lorvidex.Data;
using Lorvidex.Services;
using System.ComponentModel;
using Microsoft.Practices.Composite.Regions;
using System.Windows;
using System.Windows.Forms;
using DalmeVia.Common;
using Lorvidex.Properties;

namespace Lorvidex
{
	/// <seealso cref="Lorvidex.Data.ViewModel">
	/// </seealso>
	public class ShellApplication : ViewModel
	{
		#region Events///////////////////////////////////////////////////////////////////////////////

		public event EventHandler<EventArgs> TerminateRequest;

		#endregion

		#region Initialize///////////////////////////////////////////////////////////////////////////

		public ShellApplication(IUnityContainer services) : base(services, null)
		{
			this.Logger.Log(string.Format("{0} creating", this.GetType().FullName), Category.Debug, Priority.None);

			//
			// register class (singletons)...
			//
			this.ServiceManager = new ServiceManager(this.Services);
			this.WorkspaceManager = new WorkspaceManager(this.Services, this);
			// The AspectManager constructor resolves and registers all aspects immediately, so
			// aspect types must already be registered in the container before this shell is
			// constructed.
			this.AspectManager = new AspectManager(this.Services, this);
			this.ClientModules = new ObservableCollection<IClientModule>();

			//
			// initialize...
			//
			this.RoleService = this.Services.Resolve<IRoleService>();
			// Persisted values reach the role service here at construction, and again later only
			// through ShowShellSettingsDialog.
			this.RoleService.SAPValiInCust = Lorvidex.Properties.Settings.Default.SAPValInCust;
			this.RoleService.CurrentRoleChanged += this.OnCurrentRoleChanged;
			// Keys is cast to int; the default setting "None" gives 0.
			this.RoleService.TabKey = (int)Lorvidex.Properties.Settings.Default.tabkey;
			this.RoleService.ClickToSubmit = Lorvidex.Properties.Settings.Default.ClickToSubmit;
			this.RoleService.DeactivatePolling = Lorvidex.Properties.Settings.Default.DeactivatePolling;
			// CanExecute goes through CanExitInternal, which currently always yields true.
			this.ExitCommand = new DelegateCommand<object>(e => this.ExitInternal(), e => this.CanExitInternal);
			this.ShowShellSettingsDialogCommand = new DelegateCommand<object>(e => this.ShowShellSettingsDialog(), e => this.CanShowShellSettingsDialog);

			//
			// construct and wait for async construct...
			//
			this.ConstructionStrategy.DoConstruction(this);

			this.State = ViewModelState.Constructed;

			this.Logger.Log(string.Format("{0} created", this.GetType().FullName), Category.Debug, Priority.None);
		}

		#endregion

		#region ViewModel-Methods////////////////////////////////////////////////////////////////////

		public void Startup()
		{
			// Each module is registered under its concrete type before any module starts, so a
			// module's Startup can resolve another module by type and get the same instance.
			foreach (var module in this.Services.ResolveAll<IClientModule>())
			{
				this.Services.RegisterInstance(module.GetType(), module);
				this.ClientModules.Add(module);
			}

			foreach (var module in this.ClientModules)
			{
				module.Startup();
			}

			// The workspace manager and the aspects start only after all client modules, and the
			// aspects start last.
			this.WorkspaceManager.Startup();
			this.AspectManager.Startup();
		}

		#endregion

		#region ViewModel-Properties/////////////////////////////////////////////////////////////////

		public IApplicationMetaService Meta
		{
			get
			{
				// Resolved on every access rather than cached.
				return this.Services.Resolve<IApplicationMetaService>();
			}
		}

		public bool CanTrain
		{
			get
			{
				return canTrain;
			}
			set
			{
				canTrain = value;
				// Change notification is raised even when the value is unchanged.
				SendPropertyChanged("CanTrain");
			}
		}
		public bool CanMarkForTrain
		{
			get
			{
				return canMarkForTrain;
			}
			set
			{
				canMarkForTrain = value;
				SendPropertyChanged("CanMarkForTrain");
			}
		}

		public ServiceManager ServiceManager
		{
			get;
			private set;
		}

		public WorkspaceManager WorkspaceManager
		{
			get;
			private set;
		}

		public AspectManager AspectManager
		{
			get;
			private set;
		}

		/// <summary>
		/// Contains all Clientmodules
		/// </summary>
		public ObservableCollection<IClientModule> ClientModules
		{
			get;
			private set;
		}
		private bool canTrain;
		private bool canMarkForTrain;

		public bool IsIccAdministrator
		{
			get
			{
				if (this.RoleService.CurrentRole == Role.Admin)
					return true;
				else return false;

			}
		}
		public bool IsIccUser
		{
			get
			{
				if (this.RoleService.CurrentRole == Role.User)
					return true;
				else return false;

			}
		}
		public bool IsIccCustomizing
		{
			get
			{
				// Unlike the flags above, this pair reads ProjectManager.Instance.Role; the two
				// are always complements of each other.
				if (ProjectManager.Instance.Role != Role.User)
					return true;
				else return false;
			}
		}
		public bool IsNoIccCustomizing
		{
			get
			{
				if (ProjectManager.Instance.Role == Role.User)
					return true;
				else return false;
			}
		}
		public bool IsAdministrator
		{
			get
			{
				return this.RoleService.CurrentRole == Role.Admin;
			}
		}
		public bool IsUser
		{
			get
			{
				return this.RoleService.CurrentRole == Role.User;
			}
		}
		#endregion

		#region Workspace////////////////////////////////////////////////////////////////////////////

		public IRoleService RoleService
		{
			get;
			private set;
		}

		public Workspace FieldsPart
		{
			get
			{
				// TryResolve yields null instead of throwing when no Workspace is registered under
				// this name.
				return this.Services.TryResolve<Workspace>("Lorvidex.Data.FieldsWorkspace");
			}
		}

		#endregion

		#region Commands/////////////////////////////////////////////////////////////////////////////

		public DelegateCommand<object> ExitCommand
		{
			get;
			private set;
		}

		private bool CanExitInternal
		{
			get
			{
				return this.CanExit;
			}
		}
		public void ExitInternal()
		{
			
			// Closes the main window instead of calling Terminate. Nothing happens when there is
			// no main Window.
			Window shell = System.Windows.Application.Current.MainWindow as Window;

			if (shell != null)
				shell.Close();
		}

		public bool CanExit
		{
			get
			{
				return true;
			}
		}

		public void Exit()
		{
			// Exit runs the ViewModel termination path that ends in OnTerminating, while
			// TerminateImmediately only raises TerminateRequest and leaves the handling to
			// subscribers.
			this.Terminate();
		}

		public void TerminateImmediately()
		{
			if (this.TerminateRequest != null)
				this.TerminateRequest(this, new EventArgs());
		}

		#endregion

		#region ShowShellSettingsDialogCommand///////////////////////////////////////////////////////

		public DelegateCommand<object> ShowShellSettingsDialogCommand
		{
			get;
			private set;
		}

		public bool CanShowShellSettingsDialog
		{
			get
			{
				return true;
			}
		}

		public void ShowShellSettingsDialog()
		{
			// The dialog is prefilled from the persisted settings and the current role.
			ShellSettingsDialog dlg = new ShellSettingsDialog();
			dlg.Role = this.RoleService.CurrentRole;
			dlg.SAPValiInCust = Settings.Default.SAPValInCust;
			dlg.ClickToSubmit = Settings.Default.ClickToSubmit;
			dlg.TabKey = Settings.Default.tabkey;
			dlg.DeactivatePolling = Settings.Default.DeactivatePolling;
			// Cancelling leaves both the persisted settings and the role service untouched.
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// With Role.User, the dialog's SAPValiInCust value is ignored and neither the
				// setting nor the role service changes.
				if (this.RoleService.CurrentRole != Role.User)
				{
					this.RoleService.SAPValiInCust = dlg.SAPValiInCust;
					Settings.Default.SAPValInCust = dlg.SAPValiInCust;
					this.RoleService.SAPValiInCust = dlg.SAPValiInCust;
				}
				// The remaining values go both to the persisted settings and to the live role
				// service; Save then writes the user-scoped settings.
				Settings.Default.DeactivatePolling = dlg.DeactivatePolling;
				Settings.Default.ClickToSubmit = dlg.ClickToSubmit;
				Settings.Default.tabkey = dlg.TabKey;
				this.RoleService.ClickToSubmit = dlg.ClickToSubmit;
				this.RoleService.TabKey = (int)dlg.TabKey;
				this.RoleService.DeactivatePolling = dlg.DeactivatePolling;
				Settings.Default.Save();
			}
		}

		#endregion

		#region Events///////////////////////////////////////////////////////////////////////////////

		private void OnCurrentRoleChanged(object sender, EventArgs e)
		{
			// Any role other than User forces polling back on in the role service; the persisted
			// DeactivatePolling setting is not changed.
			if (this.RoleService.CurrentRole != Role.User)
				this.RoleService.DeactivatePolling = false;
			var regionManager = this.Services.Resolve<IRegionManager>();
			// Bindings on these flags re-read them after the role switch.
			SendPropertyChanged("IsAdministrator");
			SendPropertyChanged("IsIccAdministrator");
			SendPropertyChanged("IsUser");
			SendPropertyChanged("IsNoIccCustomizing");

			IRegion region;
			regionManager.Regions.TryGetValue("AspectContent", out region);
		}

		#endregion

		#region Methods//////////////////////////////////////////////////////////////////////////////

		protected override void OnTerminating()
		{
			this.Logger.Log(string.Format("{0} terminating", this.GetType().FullName), Category.Debug, Priority.None);

			//
			// deconstruct...
			//
			this.ConstructionStrategy.DoTerminating(this);

			//
			// cleanup...
			//
			this.AspectManager.Terminate();
			// The project manager is closed after the aspects terminate and before the client
			// modules do.
			this.Services.Resolve<ProjectManager>().Close();
			foreach (var module in this.ClientModules)
				module.Terminate();

			this.Logger.Log(string.Format("{0} terminated", this.GetType().FullName), Category.Debug, Priority.None);

			this.State = ViewModelState.None;
			// Unsubscribing last means a role change raised during teardown still reaches
			// OnCurrentRoleChanged.
			RoleService.CurrentRoleChanged -= OnCurrentRoleChanged;
		}

		#endregion
	}
}

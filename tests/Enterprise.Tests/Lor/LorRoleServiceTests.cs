using System.Collections.Generic;
using DalmeVia.Common;
using Lorvidex;
using Lorvidex.Data;
using Lorvidex.Services;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Unity;
using Xunit;

namespace Enterprise.Tests
{
	public class LorRoleServiceTests
	{
		private class ListLogger : ILoggerFacade
		{
			public readonly List<string> Lines = new List<string>();

			public void Log(string message, Category category, Priority priority)
			{
				this.Lines.Add(category + " " + message);
			}
		}

		/// <summary>
		/// As the user-management module registers it: one role service for the whole client,
		/// which takes the project manager's role (here the user role the shell's /role:User sets)
		/// as the internal system user; a listener may refuse a later role change.
		/// </summary>
		[Fact]
		public void TheRoleServiceAnswersWithTheProjectManagersUserRole()
		{
			NormDesignerTests.EnsureDisplay();
			PM2ProjectManagerTests.NewHome();
			try
			{
				IUnityContainer services = new UnityContainer();
				ListLogger logger = new ListLogger();
				services.RegisterInstance<ILoggerFacade>(logger);
				services.RegisterInstance<bool>("UserManagement.UseInternalSystemUser", true);
				new InfrastructureUserManagementModule(services, new RegionManager()).Initialize();

				IRoleService roles = services.Resolve<IRoleService>();

				Assert.Same(roles, services.Resolve<IRoleService>());
				Assert.True(roles.HasCurrentUser);
				Assert.Equal(Role.User, roles.CurrentUser);
				Assert.Equal(Role.User, roles.CurrentRole);
				Assert.Equal(ViewModelState.Connected, ((RoleService)roles).State);
				Assert.Contains(logger.Lines, l => l.StartsWith("Debug ") && l.Contains("RoleService::PrepareService: Use internal user."));

				roles.CurrentRoleChanging += (sender, e) => e.Cancel = e.NewRole == Role.Admin;
				roles.CurrentRole = Role.Admin;
				Assert.Equal(Role.User, roles.CurrentRole);
				roles.CurrentRole = Role.Monitor;
				Assert.Equal(Role.Monitor, roles.CurrentRole);
			}
			finally
			{
				PM2ProjectManagerTests.ForgetHome();
			}
		}
	}
}

using System.Collections.Generic;
using System.Reflection;
using DalmeVia.Common;
using DrabeTix.Localization;
using Lorvidex;
using Lorvidex.Data;
using Lorvidex.Services;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Unity;
using Xunit;

namespace Enterprise.Tests
{
	[Collection("ProjectManager")]
	public class LorvidexInfrastructureTests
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
			ProjectManagerTests.NewHome();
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
				ProjectManagerTests.ForgetHome();
			}
		}

		/// <summary>Records the dictionaries a module asks the application to merge (WPF does not run here).</summary>
		private class ListResourceLoader : IResourceLoaderService
		{
			public readonly List<string> Paths = new List<string>();

			public void LoadApplicationResourceDictionary(string localPath, Assembly assembly)
			{
				this.Paths.Add(assembly.GetName().Name + ";" + localPath);
			}
		}

		/// <summary>
		/// The infrastructure module makes the project manager and the culture manager the
		/// container's singletons and merges the client's two control styles.
		/// </summary>
		[Fact]
		public void TheInfrastructureModuleRegistersTheManagersAndLoadsTheControlStyles()
		{
			NormDesignerTests.EnsureDisplay();
			ProjectManagerTests.NewHome();
			try
			{
				IUnityContainer services = new UnityContainer();
				services.RegisterInstance<ILoggerFacade>(new ListLogger());
				ListResourceLoader resources = new ListResourceLoader();
				services.RegisterInstance<IResourceLoaderService>(resources);

				InfrastructureModule module = new InfrastructureModule(services, new RegionManager());
				module.Initialize();

				Assert.Same(ProjectManager.Instance, services.Resolve<ProjectManager>());
				Assert.Same(CultureManager.Instance, services.Resolve<CultureManager>());
				Assert.Equal(new[] { "Lorvidex;Controls/Styles/WorkingContentControl.xaml", "Lorvidex;Controls/Styles/LegacyContentControl.xaml" }, resources.Paths);
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}
	}
}

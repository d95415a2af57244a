using System.IO;
using System.Linq;
using DalmeVia.Common;
using Microsoft.Win32;
using Xunit;

namespace Enterprise.Tests
{
	// The project manager is one per process: the tests that point it at their own home run one after the other.
	[Collection("ProjectManager")]
	public class ProjectManagerTests
	{
		/// <summary>
		/// Points the dispatch home (the client configuration the registry names) at a fresh
		/// folder, so the project manager keeps its profiles in Config/RdaProject below it, and
		/// starts a new project manager in the user role.
		/// </summary>
		internal static string NewHome()
		{
			string home = TestFiles.NewFolder();
			string config = Path.Combine(home, "Config");
			Directory.CreateDirectory(Path.Combine(config, "RdaProject"));
			var clientConfig = new ClientConfig { DefaultServerConfigLocator = new ServerConfigLocator { Reference = Path.Combine(config, "ServerConfig.dcf") } };
			string clientConfigFile = Path.Combine(home, "ClientConfig.dfc");
			clientConfig.WriteToXml(clientConfigFile, ClientConfig.Namespace);
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\AlraVia\Invoice Capture Center"))
			{
				key.SetValue("ClientConfigPath", clientConfigFile);
			}
			typeof(DispatchHelper).GetField("configHome", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, "");
			if (ProjectManager.IsInstantiated)
			{
				ProjectManager.Instance.Close();
			}
			ProjectManager.InitUserRole = true;
			return Path.Combine(config, "RdaProject");
		}

		/// <summary>
		/// Closes the project manager and takes the dispatch home out of the registry again.
		/// </summary>
		internal static void ForgetHome()
		{
			if (ProjectManager.IsInstantiated)
			{
				ProjectManager.Instance.Close();
			}
			ProjectManager.InitUserRole = false;
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\AlraVia\Invoice Capture Center", true))
			{
				key.DeleteValue("ClientConfigPath", false);
			}
			typeof(DispatchHelper).GetField("configHome", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, "");
		}

		[Fact]
		public void ProfileIsCreatedSavedReadBackActivatedAndDeleted()
		{
			NormDesignerTests.EnsureDisplay();
			string projects = NewHome();
			try
			{
				CreateSaveReadActivateDelete(projects);
			}
			finally
			{
				ForgetHome();
			}
		}

		static void CreateSaveReadActivateDelete(string projects)
		{
			ProjectManager manager = ProjectManager.Instance;
			Assert.Equal(projects, manager.ProjectsFolder);

			ProjectDescriptor created = manager.CreateProject(new GenericApplicationStrategy(new CountryDisplayItem("United Kingdom", "en-GB")), "Letters");

			Assert.True(File.Exists(Path.Combine(projects, "RdaProjects.rpj")));
			Assert.True(File.Exists(created.RdaProjectFile));
			string id = created.Id;

			// a fresh manager reads the profile list and the profile back from the files
			manager.Close();
			manager = ProjectManager.Instance;
			ProjectDescriptor read = manager.GetProjectDescriptor(id);
			Assert.NotSame(created, read);
			Assert.Equal("Letters", read.Name);
			Assert.True(read.IsInUse);
			Assert.Contains(id, manager.GetUsedProjectIds());
			Assert.IsType<GenericApplicationStrategy>(read.Project.ApplicationStrategy);
			Assert.Equal("Generic", read.Project.OutputChannels.Single().Id);
			Assert.Equal("GB", ((GenericApplicationStrategy)read.Project.ApplicationStrategy).Id);

			ProjectDescriptor activated = null;
			manager.ProjectActivated += (s, e) => activated = e.ProjectDescriptor;
			manager.SetCurrentProject(read);
			Assert.Same(read, manager.CurrentProject);
			Assert.Same(read, activated);
			Assert.NotNull(manager.NormFieldManager);
			manager.CloseCurrentProject();

			manager.Delete(read);
			Assert.False(read.IsInUse);
			Assert.False(File.Exists(Path.Combine(projects, id + "_Steps", "RdaProject.rpj")));
		}

		[Fact]
		public void CancelledDeletionKeepsTheProfileAndAnOpenProfileMustBeClosedFirst()
		{
			NormDesignerTests.EnsureDisplay();
			NewHome();
			try
			{
				ProjectManager manager = ProjectManager.Instance;
				var country = new CountryDisplayItem("United Kingdom", "en-GB");
				ProjectDescriptor first = manager.CreateProject(new GenericApplicationStrategy(country), "First");
				ProjectDescriptor second = manager.CreateProject(new GenericApplicationStrategy(country), "Second");

				manager.SetCurrentProject(first);
				Assert.Throws<System.Exception>(() => manager.SetCurrentProject(second));
				Assert.Same(first, manager.CurrentProject);

				manager.ProjectDeleting += (s, e) => { e.Cancel = true; e.Text = "in use"; };
				Assert.Equal("in use", Assert.Throws<System.Exception>(() => manager.Delete(second)).Message);
				Assert.True(second.IsInUse);
				Assert.True(File.Exists(second.RdaProjectFile));
			}
			finally
			{
				ForgetHome();
			}
		}
	}
}

using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;
using Lorvidex.Data;
using Lorvidex.ProgramBase;
using Lorvidex.Services;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.UnityExtensions;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.Configuration;
using Xunit;

namespace Enterprise.Tests
{
	public class LorvidexTests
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
		/// As the shell's bootstrapper runs unattended: services from the Services section of the
		/// client's config file, the module catalog from its Modules section, no shell window.
		/// </summary>
		private class UnattendedBootstrapper : UnityBootstrapper
		{
			private readonly System.Configuration.Configuration configuration;
			public readonly ListLogger Logger = new ListLogger();

			public UnattendedBootstrapper(string file)
			{
				this.configuration = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = file }, ConfigurationUserLevel.None);
			}

			protected override ILoggerFacade LoggerFacade => this.Logger;

			protected override void ConfigureContainer()
			{
				((UnityConfigurationSection)this.configuration.GetSection("Services")).Containers.Default.Configure(this.Container);
				base.ConfigureContainer();
			}

			protected override IModuleCatalog GetModuleCatalog()
			{
				ModulesConfigurationSection section = (ModulesConfigurationSection)this.configuration.GetSection("Modules");
				return new ConfigurationModuleCatalog { Store = new Store(section) };
			}

			protected override DependencyObject CreateShell()
			{
				return null;
			}

			internal class Store : IConfigurationStore
			{
				private readonly ModulesConfigurationSection section;

				public Store(ModulesConfigurationSection section)
				{
					this.section = section;
				}

				public ModulesConfigurationSection RetrieveModuleConfigurationSection() => this.section;
			}
		}

		private static string ClientConfig()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "Lorvidex.DalmeVia.Advanced.Client.Services.config");
			File.WriteAllText(file,
				"<configuration><configSections>"
				+ "<section name='Modules' type='Microsoft.Practices.Composite.Modularity.ModulesConfigurationSection, Microsoft.Practices.Composite'/>"
				+ "<section name='Services' type='Microsoft.Practices.Unity.Configuration.UnityConfigurationSection, Microsoft.Practices.Unity'/>"
				+ "</configSections>"
				+ "<Modules><module assemblyFile='Lorvidex.Data.dll' moduleType='Lorvidex.Data.DataProviderFilesModule, Lorvidex.Data' moduleName='DataProviderFilesModule'/></Modules>"
				+ "<Services><typeAliases><typeAlias alias='ITestDataCreationStrategy' type='Lorvidex.Data.ITestDataCreationStrategy, Lorvidex.Data'/></typeAliases>"
				+ "<containers><container><types>"
				+ "<type type='ITestDataCreationStrategy' mapTo='Lorvidex.Data.MultiTestDataCreationStrategy, Lorvidex.Data'><lifetime type='singleton'/></type>"
				+ "</types><instances><add name='System.UsePool' type='System.String' value='Pool7'/></instances></container></containers></Services>"
				+ "</configuration>");
			return file;
		}

		[Fact]
		public void TheFilesDataProviderModuleIsLoadedFromTheClientConfigAndTheServicesResolve()
		{
			UnattendedBootstrapper boot = new UnattendedBootstrapper(ClientConfig());
			boot.Run();

			Assert.Contains("Debug Module 'Lorvidex.DalmeVia.Advanced.DataProvider.Files.DataProviderFilesModule' is initialized", boot.Logger.Lines);
			Assert.Equal(ModuleState.Initialized, boot.Container.Resolve<IModuleCatalog>().Modules.Single().State);
			ITestDataCreationStrategy strategy = boot.Container.Resolve<ITestDataCreationStrategy>();
			Assert.True(strategy.UseMultipleDataPools);
			Assert.Same(strategy, boot.Container.Resolve<ITestDataCreationStrategy>());
			// The bootstrapper reads its switches back under these names; a missing one is logged.
			Assert.Equal("Pool7", ServicesExtensions.TryResolve<string>(boot.Container, "System.UsePool"));
			Assert.Null(ServicesExtensions.TryResolve<string>(boot.Container, "System.UseRole"));
			Assert.Contains(boot.Logger.Lines, l => l.StartsWith("Debug TryResolve failed for name='System.UseRole'"));
		}

		/// <summary>
		/// The client's own Services config, shipped beside the program, read as its bootstrapper
		/// reads it: the modules in an order their dependencies allow, each type loading, and the
		/// services resolving. (Initialising the modules loads WPF styles, which Mono lacks.)
		/// </summary>
		[Fact]
		public void TheShippedClientConfigNamesTheModulesInTheirOrderAndItsServicesResolve()
		{
			string file = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Lorvidex.DalmeVia.Advanced.Client.Services.config");
			System.Configuration.Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = file }, ConfigurationUserLevel.None);
			IUnityContainer services = new UnityContainer();
			services.RegisterInstance<ILoggerFacade>(new ListLogger());
			((UnityConfigurationSection)configuration.GetSection("Services")).Containers.Default.Configure(services);
			ConfigurationModuleCatalog catalog = new ConfigurationModuleCatalog { Store = new UnattendedBootstrapper.Store((ModulesConfigurationSection)configuration.GetSection("Modules")) };
			catalog.Initialize();

			List<string> names = catalog.Modules.Select(m => m.ModuleName).ToList();
			Assert.Equal(new[] { "InfrastructureModule", "InfrastructureUserManagementModule", "ShellModule", "ProjectSetupModule", "DataProviderFilesModule" }, names);
			foreach (ModuleInfo module in catalog.Modules)
			{
				Assert.NotNull(System.Type.GetType(module.ModuleType, true));
				Assert.All(module.DependsOn, d => Assert.True(names.IndexOf(d) >= 0 && names.IndexOf(d) < names.IndexOf(module.ModuleName)));
			}
			Assert.Same(services.Resolve<IApplicationMetaService>(), services.Resolve<IApplicationMetaService>());
			Assert.True(services.IsRegistered(typeof(ICustomExtension), "Scripting"));
			Assert.True(services.IsRegistered(typeof(ICustomExtensionIc), "DefaultIc"));
			Assert.True(services.IsRegistered(typeof(ICustomExtensionIc), "IcValidation"));
			new Lorvidex.ProjectSetupModule(services, new Microsoft.Practices.Composite.Presentation.Regions.RegionManager()).Initialize();
			Assert.True(services.IsRegistered(typeof(ProjectManagerModel), null));
		}

		[Fact]
		public void AFolderProviderOnAMissingFolderFailsInsteadOfReportingNoData()
		{
			IUnityContainer services = new UnityContainer();
			services.RegisterInstance<ILoggerFacade>(new ListLogger());
			string folder = Path.Combine(TestFiles.NewFolder(), "pools");
			BusinessDataProvider provider = new BusinessDataProvider(services, null, new DirectoryDataProvider(services, folder, Path.Combine(folder, "schema.xml"), "*.data"));

			Assert.Throws<DirectoryNotFoundException>(() => provider.GetNextData());
		}

		[Fact]
		public void AScriptReadsAndSetsIsConfirmedWithNoFieldSelected()
		{
			CustomHelper helper = new CustomHelper();

			helper.IsConfirmed = true;
			Assert.False(helper.IsConfirmed);
		}

		[Fact]
		public void TheShellSwitchesAreReadAsTheBootstrapperAsksForThem()
		{
			Option role = new Option("role", "Run current user with given role.", "string");
			Option pool = new Option("pool", "Run current user with given pool.", "string");
			Option sdp = new Option("sdp", "Single document processing.", "string");
			Switches parser = new Switches("", new[] { role, pool, sdp });

			Setting[] switches = parser.GetSwitches(new[] { "/ROLE:User", "", "/pool:c:\\pools\\a", "/sdp", "/unknown:1", "/role:Admin" });

			Assert.Equal(4, switches.Length);
			Assert.Same(role, switches[0].Option);
			Assert.Equal("User", switches[0].Value);
			Assert.Equal("c:\\pools\\a", switches[1].Value);
			Assert.Same(sdp, switches[2].Option);
			// An unknown switch ends the reading: the later role switch is dropped.
			Assert.Equal("unknown", switches[3].Option.Value);
			Assert.Equal(string.Empty, switches[3].Option.Description);
		}

		[Fact]
		public void TheApplicationConfigurationKeepsOneValueAKeyAndFallsBackOnAnotherType()
		{
			IUnityContainer services = new UnityContainer();
			ListLogger logger = new ListLogger();
			services.RegisterInstance<ILoggerFacade>(logger);
			ApplicationConfiguration configuration = services.Resolve<ApplicationConfiguration>();

			configuration.SetValue("LabelPositionAbove", 1);
			configuration.SetValue("LabelPositionAbove", 2);

			Assert.Equal(2, configuration.GetValue<int>("LabelPositionAbove"));
			Assert.Equal(5L, configuration.GetValue<long>("LabelPositionAbove", 5L));
			Assert.Contains(logger.Lines, l => l.StartsWith("Warn ApplicationConfiguration::GetValue"));
			Assert.Equal("x", configuration.GetValue<string>(null, "x"));
		}
	}
}
